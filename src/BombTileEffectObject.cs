/*
 * Grows a bomb tile out of the board while it shakes. PlayEffect caches the transform and starts
 * two tweens at once. One is a 0.5s value tween that drives the z scale from 0.1 to 1.0 through
 * onUpdateShow; the other is a fast, looping side-to-side shake. When the value tween ends,
 * onCompleteShow stops all tweens on the object and centers it. Reset restores the starting scale
 * and offset and needs PlayEffect to have run.
 */
using UnityEngine;
using System.Collections;

public class BombTileEffectObject : BaseTileEffectObject
{
	private const float START_POSITION_Z = 0.0f;
	private const float DEST_POSITION_Z  = 0.15f;
	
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
	
	/// <summary>
	/// Restores the pre-show state (z scale 0.1, x offset 0.075) without stopping tweens. It
	/// dereferences m_transform, so PlayEffect must have run first.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		
		Vector3 scale = m_transform.localScale;
		scale.z = 0.1f;
		m_transform.localScale = scale;
		
		Vector3 pos = m_transform.localPosition;
		pos.x = 0.075f;
		m_transform.localPosition = pos;
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void show()
	{
		{
			Vector3 scale = m_transform.localScale;
			scale.z = 0.1f;
			m_transform.localScale = scale;
		}
		
		{
			Hashtable tweenData = new Hashtable();
			// Feeds 0 to 1 into onUpdateShow over 0.5s, while the shake below runs alongside.
			tweenData.Add("from", 0);
			tweenData.Add("to", 1);
			tweenData.Add("time", 0.5f);
			tweenData.Add("easetype", iTween.EaseType.linear);
			tweenData.Add("onupdate", "onUpdateShow");
			tweenData.Add("oncomplete", "onCompleteShow");
			iTween.ValueTo(gameObject, tweenData);
		}

		{
			Vector3 pos = m_transform.localPosition;
			pos.x = 0.075f;
			m_transform.localPosition = pos;
		}
		
		{
			Hashtable tweenData = new Hashtable();
			// Ping-pongs local x between 0.075 and -0.075 every 0.05s, a shake that lasts until
			// onCompleteShow stops it.
			tweenData.Add("x", -0.075f);
			tweenData.Add("islocal", true);
			tweenData.Add("time", 0.05f);
			tweenData.Add("easetype", iTween.EaseType.easeInOutQuint);
			tweenData.Add("looptype", iTween.LoopType.pingPong);
			iTween.MoveTo(gameObject, tweenData);
		}
	}

	/// <summary>
	/// Example: _value 0.5 gives 0.1 + 0.9 * 0.5 = 0.55, and at 1 the z scale reaches 1.0.
	/// </summary>
	private void onUpdateShow(float _value)
	{
		Vector3 scale = m_transform.localScale;
		scale.z = 0.1f + (1.0f - 0.1f) * _value;
		m_transform.localScale = scale;
		
	}
	
	private void onCompleteShow()
	{
		// Stopping every iTween on this object is what ends the looping shake; x is then set to 0.
		iTween.Stop(gameObject);
		
		Vector3 pos = m_transform.localPosition;
		pos.x = 0.0f;
		m_transform.localPosition = pos;
	}
}
