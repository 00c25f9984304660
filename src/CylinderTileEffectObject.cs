/*
 * Grows a cylinder tile along z from 0 to 1 in 0.1s when PlayEffect runs, by feeding a linear
 * value tween into onUpdateShow. Reset flattens it again.
 */
using UnityEngine;
using System.Collections;

public class CylinderTileEffectObject : BaseTileEffectObject
{
	/// <summary>
	/// Set in PlayEffect; Reset and onUpdateShow dereference it.
	/// </summary>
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
	}
	
//=========================================================
// private functions
//---------------------------------------------------------
	private void show()
	{
		{
			// Starts flat at z scale 0 so the tween grows it from nothing.
			Vector3 scale = m_transform.localScale;
			scale.z = 0.0f;
			m_transform.localScale = scale;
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
	/// The linear 0.1s tween maps straight to scale: _value 0.5 sets z scale 0.5, ending at exactly
	/// 1.
	/// </summary>
	private void onUpdateShow(float _value)
	{
		Vector3 scale = m_transform.localScale;
		scale.z = _value;
		m_transform.localScale = scale;
		
	}
	
	private void onCompleteShow()
	{
	}
}
