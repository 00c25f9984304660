/*
 * Places a colored tile at a raised height and holds tween steps for spinning and hopping it.
 * PlayEffect only sets the local y. The other methods chain through iTween oncomplete messages and
 * Invoke: spinIn leads to spin, and tweenDown leads to a delayed tweenUp. OnDestroy cancels
 * pending invokes and tweens.
 */
using UnityEngine;
using System.Collections;

public class ColorTileEffectObject : BaseTileEffectObject
{
	// Use this for initialization
	void Start ()
	{
	
	}

	/// <summary>
	/// After the base call clears listeners, CancelInvoke drops any delayed tweenUp queued by
	/// onCompleteTweenDown, and iTween.Stop halts running tweens.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		CancelInvoke();
		iTween.Stop (gameObject);
	}

//=========================================================
// public functions
//---------------------------------------------------------
	public override void PlayEffect()
	{
		show();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void show()
	{
		{
			// Snaps local y to 0.25, the same height tweenUp targets.
			Vector3 pos = transform.localPosition;
			pos.y = 0.25f;
			transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Half turn around z over 0.3s, after which onCompleteSpinIn starts spin.
	/// </summary>
	private void spinIn()
	{
		Hashtable tweenData = new Hashtable();
		tweenData.Add("amount", new Vector3(0, 0, 180));
		tweenData.Add("time", 0.3f);
		tweenData.Add("easetype", iTween.EaseType.easeInSine);
		tweenData.Add("oncomplete", "onCompleteSpinIn");
		iTween.RotateAdd(gameObject, tweenData);
	}

	private void spin()
	{
		Hashtable tweenData = new Hashtable();
		tweenData.Add("amount", new Vector3(0, 0, 0));
		tweenData.Add("time", 0f);
		tweenData.Add("looptype", iTween.LoopType.loop);
		tweenData.Add("easetype", iTween.EaseType.linear);
		iTween.RotateAdd(gameObject, tweenData);
	}

	private void onCompleteShow()
	{
		tweenUp ();
	}

	private void onCompleteSpinIn()
	{
		spin();
	}

	/// <summary>
	/// Eases to local y 0.25 over 0.35s with an overshoot; its completion handler is empty, so the
	/// chain ends here.
	/// </summary>
	private void tweenUp()
	{
		Hashtable tweenData = new Hashtable ();
		float position = 0.25f;
		tweenData.Add ("y", position);
		tweenData.Add ("time", 0.35f);
		tweenData.Add ("islocal", true);
		tweenData.Add ("easetype", iTween.EaseType.easeOutBack);
		tweenData.Add ("oncomplete", "onCompleteTweenUp");
		iTween.MoveTo (gameObject, tweenData);
	}
	
	/// <summary>
	/// Rises to local y 0.35 with a bounce ease, and when done schedules tweenUp 0.5s later.
	/// </summary>
	private void tweenDown()
	{
		Hashtable tweenData = new Hashtable ();
		float position = 0.35f;
		tweenData.Add ("y", position);
		tweenData.Add ("time", 0.55f);
		tweenData.Add ("islocal", true);
		tweenData.Add ("easetype", iTween.EaseType.easeOutBounce);
		tweenData.Add ("oncomplete", "onCompleteTweenDown");
		iTween.MoveTo (gameObject, tweenData);
	}
	
	private void onCompleteTweenUp()
	{
	}

	private void onCompleteTweenDown()
	{
		Invoke ("tweenUp", 0.5f);
	}
}
