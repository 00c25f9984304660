/*
 * Pops a gift box tile out of the board and hops its box and ribbon. PlayEffect caches the
 * transform and runs a 0.1s value tween that grows the z scale and raises the tile through
 * onUpdateShow. When it completes, tweenUp lifts the box and ribbon children, and the box's
 * completion calls tweenDown to drop them back. spin loops the box around z and calls tweenUp at
 * the end of each cycle. Reset restores the flat, lowered state and needs PlayEffect to have run.
 */
using UnityEngine;
using System.Collections;

public class RandomBoxTileEffectObject : BaseTileEffectObject
{
	public GameObject RibbonObject;
	public GameObject BoxObject;

	/// <summary>
	/// The Z in the names aside, onUpdateShow moves local y through this range.
	/// </summary>
	private const float START_POSITION_Z = 0.18f;
	private const float DEST_POSITION_Z  = 0.42f;
	
	private Transform m_transform;
	
//=========================================================
// protected functions
//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		
	}
	
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void Destroy()
	{
		iTween.Stop (gameObject);
	}

//=========================================================
// public functions
//---------------------------------------------------------
	public override void PlayEffect()
	{
		m_transform = gameObject.transform;
		
		show();
	}
	
	public override void Reset()
	{
		base.Reset();
		
		Vector3 scale = m_transform.localScale;
		scale.z = 0.0f;
		m_transform.localScale = scale;
		
		Vector3 pos = m_transform.localPosition;
		pos.y = START_POSITION_Z;
		m_transform.localPosition = pos;
	}
	
//=========================================================
// private functions
//---------------------------------------------------------
	private void show()
	{
		{
			// Starts flat and at the lower height, so the grow-in begins from nothing.
			Vector3 scale = m_transform.localScale;
			scale.z = 0.0f;
			m_transform.localScale = scale;
			
			Vector3 pos = m_transform.localPosition;
			pos.y = START_POSITION_Z;
			m_transform.localPosition = pos;
		}
		
		{
			Hashtable tweenData = new Hashtable();
			tweenData.Add("from", 0);
			tweenData.Add("to", 1);
			tweenData.Add("time", 0.1f);
			tweenData.Add("easetype", iTween.EaseType.linear);
			tweenData.Add("onupdate", "onUpdateShow");
			tweenData.Add("oncomplete", "onCompleteShow");
			iTween.ValueTo(gameObject, tweenData);
		}
	}

	/// <summary>
	/// The box turns five times (1800 degrees) over 2.5s, looping. oncompletetarget sends
	/// onCompleteSpin to this object rather than to the box.
	/// </summary>
	private void spin()
	{
		Hashtable tweenData = new Hashtable();
		tweenData.Add("amount", new Vector3(0, 0, 1800));
		tweenData.Add("time", 2.5f);
		tweenData.Add("easetype", iTween.EaseType.easeOutQuad);
		tweenData.Add("looptype", iTween.LoopType.loop);
		tweenData.Add("oncompletetarget", gameObject);
		tweenData.Add("oncomplete", "onCompleteSpin");
		iTween.RotateAdd(BoxObject.gameObject, tweenData);
	}
	
	private void tweenUp()
	{
		Hashtable tweenData = new Hashtable();
		// The box lifts to local z -0.07 and the ribbon to -0.1, both in 0.25s. Only the box tween
		// reports completion, to this object, which then calls tweenDown.
		tweenData.Add("position", new Vector3(0f, 0f, -0.07f));
		tweenData.Add("islocal", true);
		tweenData.Add("time", 0.25f);
		tweenData.Add("easetype", iTween.EaseType.easeOutBack);
		tweenData.Add("oncompletetarget", gameObject);
		tweenData.Add("oncomplete", "onCompleteTweenUp");
		iTween.MoveTo(BoxObject.gameObject, tweenData);
		
		Hashtable tweenData2 = new Hashtable();
		tweenData2.Add("position", new Vector3(0f, 0f, -0.1f));
		tweenData2.Add("islocal", true);
		tweenData2.Add("time", 0.25f);
		tweenData2.Add("easetype", iTween.EaseType.easeOutBack);
		iTween.MoveTo(RibbonObject.gameObject, tweenData2);
	}
	
	private void tweenDown()
	{
		Hashtable tweenData = new Hashtable();
		// The same settings return both box and ribbon to their local origin over 0.2s.
		tweenData.Add("position", new Vector3(0.0f, 0, 0));
		tweenData.Add("islocal", true);
		tweenData.Add("time", 0.2f);
		tweenData.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(BoxObject.gameObject, tweenData);
		iTween.MoveTo(RibbonObject.gameObject, tweenData);
	}
	
	/// <summary>
	/// Example: a parent z scale of 1.5 gives 7.5 / 1.5 = 5. At _value 1 the z scale is 5 and y is
	/// 0.42; at 0.5 they are 2.5 and 0.18 + 0.24 * 0.5 = 0.30.
	/// </summary>
	private void onUpdateShow(float _value)
	{
		float parentScale = 7.5f;
		if (transform.parent != null)
		{
			parentScale /= m_transform.parent.localScale.z;
		}
		
		Vector3 scale = m_transform.localScale;
		scale.z = parentScale * _value;
		m_transform.localScale = scale;
		
		Vector3 pos = m_transform.localPosition;
		pos.y = START_POSITION_Z + (DEST_POSITION_Z - START_POSITION_Z) * _value;
		m_transform.localPosition = pos;
		
	}
	
	private void onCompleteShow()
	{
		tweenUp();
	}
	
	private void onCompleteTweenUp()
	{
		tweenDown();
	}
	
	private void onCompleteSpin()
	{
		tweenUp();
	}
}
