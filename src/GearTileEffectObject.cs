/*
 * Raises a gear tile out of the board while its gear sprites spin, then slides the gears.
 * PlayEffect caches the transform, starts a looping spin on each gear and runs a 0.5s value tween
 * that lifts the tile through onUpdateShow. When that tween completes, each gear moves right with
 * a staggered start. The first gear's arrival triggers a coroutine that sets the first three gears
 * ping-ponging, a quarter second apart. Reset lowers the tile and needs PlayEffect to have run.
 */
using UnityEngine;
using System.Collections;

public class GearTileEffectObject : BaseTileEffectObject
{
	/// <summary>
	/// processGears addresses indexes 0 to 2, so the list needs at least three gears.
	/// </summary>
	public SimpleSprite[] Image_GearList;
	
	/// <summary>
	/// Despite the Z naming, this is the local y range for the rise in onUpdateShow.
	/// </summary>
	private const float START_POSITION_Z = -0.1f;
	private const float DEST_POSITION_Z  =  0.05f;
	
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
	
	/// <summary>
	/// Stops tweens on this object and on each gear, since the spins and slides run on the gears'
	/// own objects.
	/// </summary>
	void Destroy()
	{
		iTween.Stop (gameObject);
		foreach (SimpleSprite simpleSprite in Image_GearList)
		{
			iTween.Stop (simpleSprite.gameObject);
		}
	}

//=========================================================
// public functions
//---------------------------------------------------------
	public override void PlayEffect()
	{
		base.PlayEffect();
		m_transform = gameObject.transform;
		
		show();
	}

	public override void Reset()
	{
		base.Reset();

		Vector3 pos = m_transform.localPosition;
		pos.y = START_POSITION_Z;
		m_transform.localPosition = pos;
	}
	
//=========================================================
// private functions
//---------------------------------------------------------
	private void show()
	{
		spinGears();
		{
			Vector3 pos = m_transform.localPosition;
			pos.y = START_POSITION_Z;
			m_transform.localPosition = pos;
		}
		
		{
			Hashtable tweenData = new Hashtable();
			tweenData.Add("from", 0);
			tweenData.Add("to", 1);
			tweenData.Add("time", 0.5f);
			tweenData.Add("easetype", iTween.EaseType.easeOutBack);
			tweenData.Add("onupdate", "onUpdateShow");
			tweenData.Add("oncomplete", "onCompleteShow");
			iTween.ValueTo(gameObject, tweenData);
		}
	}

	private void spinGears()
	{
		Hashtable tweenData = new Hashtable();
		// Two clockwise turns around z per second, looping forever; the one Hashtable is passed to
		// every gear.
		tweenData.Add("amount", new Vector3(0, 0, -720));
		tweenData.Add("time", 1.0f);
		tweenData.Add("looptype", iTween.LoopType.loop);
		tweenData.Add("easetype", iTween.EaseType.linear);
		foreach (SimpleSprite imagePanel in Image_GearList)
		{
			iTween.RotateAdd(imagePanel.gameObject, tweenData);
		}
	}

	private void moveToRight()
	{
		for (int n = 0; n < Image_GearList.Length; ++ n)
		{
			Hashtable tweenData = new Hashtable();
			tweenData.Add("x", 0.17f);
			tweenData.Add("islocal", true);
			// Staggers the starts: with three gears they begin at 0, 0.25 and 0.5s.
			tweenData.Add("delay", 0.25f * n);
			tweenData.Add("time", 0.5f);
			tweenData.Add("easetype", iTween.EaseType.easeOutQuad);
			if (n == 0)
			{
				// The tween runs on the gear, so the target must be this object for moveToLeft to
				// be found; only gear 0 gets it, so the callback fires once.
				tweenData.Add("oncompletetarget", gameObject);
				tweenData.Add("oncomplete", "moveToLeft");
			}
			iTween.MoveTo(Image_GearList[n].gameObject, tweenData);
		}
	}
	
	private void moveToLeft()
	{
		StartCoroutine(processGears());
	}

	/// <summary>
	/// Starts gears 0, 1 and 2 ping-ponging toward local x -0.17, a quarter second apart and with
	/// shared settings; each loops until stopped.
	/// </summary>
	IEnumerator processGears()
	{
		Hashtable tweenData = new Hashtable();
		tweenData.Add("x", -0.17f);
		tweenData.Add("islocal", true);
		tweenData.Add("time", 0.5f);
		tweenData.Add("easetype", iTween.EaseType.easeInOutQuad);
		tweenData.Add("looptype", iTween.LoopType.pingPong);
		iTween.MoveTo(Image_GearList[0].gameObject, tweenData);
		yield return new WaitForSeconds(0.25f);

		iTween.MoveTo(Image_GearList[1].gameObject, tweenData);
		yield return new WaitForSeconds(0.25f);
		
		iTween.MoveTo(Image_GearList[2].gameObject, tweenData);
	}
	
	private void movesGear()
	{
		moveToRight();
	}
	
	/// <summary>
	/// easeOutBack overshoots, so _value briefly passes 1. At 0.5, y is -0.1 + 0.15 * 0.5 = -0.025;
	/// at 1 it is 0.05.
	/// </summary>
	private void onUpdateShow(float _value)
	{
		Vector3 pos = m_transform.localPosition;
		pos.y = START_POSITION_Z + (DEST_POSITION_Z - START_POSITION_Z) * _value;
		m_transform.localPosition = pos;
		
	}
	
	private void onCompleteShow()
	{
		movesGear();
	}
	
}
