/*
 * Animated cloud that, while active, drifts from just past the right screen edge to just past the
 * left on a repeating linear tween.
 */
using UnityEngine;
using System.Collections;

public class Cloud : BackgroundActiveObject {

	/////////////////////////////////////////////
	// unity event methods
	/////////////////////////////////////////////

	/////////////////////////////////////////////
	// public methods
	/////////////////////////////////////////////
	
	public override void Active() {
		base.Active();
		
		Vector3 pos = transform.localPosition;
		// A 960-pixel-wide screen and a 200-wide sprite start at x = 480 + 100 = 580 and tween to
		// −580; the halved screen width uses integer division.
		pos.x = Screen.width / 2 + m_sprite.width / 2f;
		transform.localPosition = pos;

		Hashtable tween = new Hashtable();
		tween.Add("x", Screen.width / -2 - m_sprite.width / 2f);
		tween.Add("islocal", true);
		// Integer Random.Range excludes its upper bound, so each pass takes 18 to 24 seconds.
		tween.Add("time", Random.Range(18, 25));
		tween.Add("easetype", iTween.EaseType.linear);
		tween.Add("looptype", iTween.LoopType.loop);
		tween.Add("oncomplete", "onCompleteTween");

		iTween.MoveTo(gameObject, tween);
	}
	
	public override void Inactive() {
		base.Inactive();
		
		// Stops the tween so a hidden cloud no longer moves.
		iTween.Stop(this.gameObject);
	}
	
	/////////////////////////////////////////////
	// private methods
	/////////////////////////////////////////////

	/////////////////////////////////////////////
	// event receiver methods
	/////////////////////////////////////////////

	private void onCompleteTween() {
		// Restarting through Active resets the start position and picks a new duration.
		Active();
	}
}
