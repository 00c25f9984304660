/*
 * Thrusts a spear tile up from the board, then keeps it pumping. PlayEffect caches the transform
 * and grows the z scale from 0.1 to 1.0 in 0.1s through onUpdateShow. onCompleteShow then starts a
 * looping z-scale ping-pong. Reset restores the low scale and needs PlayEffect to have run.
 */
using UnityEngine;
using System.Collections;

public class SpearTileEffectObject : BaseTileEffectObject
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
			tweenData.Add("from", 0);
			tweenData.Add("to", 1);
			tweenData.Add("time", 0.1f);
			tweenData.Add("easetype", iTween.EaseType.linear);
			tweenData.Add("onupdate", "onUpdateShow");
			tweenData.Add("oncomplete", "onCompleteShow");
			iTween.ValueTo(gameObject, tweenData);
		}
	}
	
	private void onUpdateShow(float _value)
	{
		Vector3 scale = m_transform.localScale;
		// Example: _value 0.5 gives 0.1 + 0.9 * 0.5 = 0.55, and the tween ends at 1.0.
		scale.z = 0.1f + (1.0f - 0.1f) * _value;
		m_transform.localScale = scale;
		
	}
	
	private void onCompleteShow()
	{
		Hashtable tweenData = new Hashtable();
		// After a 0.1s delay, the z scale ping-pongs between 1.0 and 0.1 every 0.2s until stopped.
		tweenData.Add("z", 0.1f);
		tweenData.Add("time", 0.2f);
		tweenData.Add("delay", 0.1f);
		tweenData.Add("looptype", iTween.LoopType.pingPong);
		tweenData.Add("easetype", iTween.EaseType.easeOutQuart);
		iTween.ScaleTo(gameObject, tweenData);
	}
}
