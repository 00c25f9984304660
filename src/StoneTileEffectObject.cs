/*
 * Raises a stone tile with a shake. PlayEffect caches the transform, flattens the z scale, and
 * starts a delayed scale-up to (1, 1, 1) alongside a fast, looping side-to-side shake. When the
 * scale-up ends, onCompleteShow stops all tweens and centers the stone. Reset restores the
 * flattened, offset start and needs PlayEffect to have run.
 */
using UnityEngine;
using System.Collections;

public class StoneTileEffectObject : BaseTileEffectObject
{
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
		scale.z = 0.1f;
		m_transform.localScale = scale;
		
		Vector3 pos = m_transform.localPosition;
		pos.x = -0.025f;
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
			// Scales all three axes to 1, not only z, over 0.55s after a 0.15s delay; its
			// completion is what ends the shake.
			tweenData.Add("scale", new Vector3( 1.0f, 1.0f, 1.0f));
			tweenData.Add("time", 0.55f);
			tweenData.Add("delay", 0.15f);
			tweenData.Add("easetype", iTween.EaseType.easeOutQuart);
			tweenData.Add("oncomplete", "onCompleteShow");
			iTween.ScaleTo(gameObject, tweenData);
		}

		{
			Vector3 pos = m_transform.localPosition;
			pos.x = -0.025f;
			m_transform.localPosition = pos;
		}
		
		{
			Hashtable tweenData = new Hashtable();
			// Shakes local x between -0.025 and 0.025 every 0.025s, running until onCompleteShow.
			tweenData.Add("x", 0.025f);
			tweenData.Add("islocal", true);
			tweenData.Add("time", 0.025f);
			tweenData.Add("looptype", iTween.LoopType.pingPong);
			tweenData.Add("easetype", iTween.EaseType.easeInOutQuint);
			iTween.MoveTo(gameObject, tweenData);
		}
	}

	private void onCompleteShow()
	{
		// Stopping every tween on this object ends the looping shake, and x is then set to 0.
		iTween.Stop(gameObject);
		
		Vector3 pos = m_transform.localPosition;
		pos.x = 0.0f;
		m_transform.localPosition = pos;
	}
}
