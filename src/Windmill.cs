using UnityEngine;
using System.Collections;

public class Windmill : BackgroundActiveObject {

	/////////////////////////////////////////////
	// unity event methods
	/////////////////////////////////////////////

	/////////////////////////////////////////////
	// public methods
	/////////////////////////////////////////////
	
	public override void Active() {
		base.Active();

		Hashtable tween = new Hashtable();
		// An amount of -720 degrees on z turns the sails two full turns clockwise in each loop.
		tween.Add("amount", new Vector3(0, 0, -720));
		tween.Add("islocal", true);
		// The integer Random.Range excludes 8, so this always gives 7 seconds.
		tween.Add("time", Random.Range(7, 8));
		tween.Add("easetype", iTween.EaseType.linear);
		tween.Add("looptype", iTween.LoopType.loop);

		iTween.RotateAdd(this.gameObject, tween);
	}
	
	public override void Inactive() {
		base.Inactive();
		
		// Stopping the tween leaves the sails at whatever angle they had reached.
		iTween.Stop(this.gameObject);
	}
	
	/////////////////////////////////////////////
	// private methods
	/////////////////////////////////////////////

	/////////////////////////////////////////////
	// event receiver methods
	/////////////////////////////////////////////

}
