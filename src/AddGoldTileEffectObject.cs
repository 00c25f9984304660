/*
 * Shows a coin tile effect: Awake hides every coin child, and PlayEffect caches the transform and
 * shows the coins again. The private tween methods form an iTween chain, linked by oncomplete
 * messages that iTween sends by name to this object. spinIn leads to spin, each finished spin
 * starts tweenUp and another spin, and tweenUp leads to tweenDown. onUpdateShow grows the z scale
 * and raises the local y in step with a 0 to 1 value, and relies on m_transform set in PlayEffect.
 */
using UnityEngine;
using System.Collections;

public class AddGoldTileEffectObject : BaseTileEffectObject
{
	/// <summary>
	/// Coins are hidden in Awake and shown in PlayEffect; a null entry makes either loop throw.
	/// </summary>
	public GameObject[] CoinObjList;

	/// <summary>
	/// Despite the Z in the names, onUpdateShow interpolates local y between these, and tweenDown
	/// returns the object to DEST_POSITION_Z on y.
	/// </summary>
	private const float START_POSITION_Z = 0.05f;
	private const float DEST_POSITION_Z  = 0.30f;

	/// <summary>
	/// Set only in PlayEffect; onUpdateShow dereferences it, so that callback must not run before
	/// PlayEffect.
	/// </summary>
	private Transform m_transform;

//=========================================================
// protected functions
//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		
		foreach(GameObject gameObj in CoinObjList)
		{
			gameObj.gameObject.SetActive(false);
		}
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
	}

//=========================================================
// public functions
//---------------------------------------------------------
	public override void PlayEffect()
	{
		m_transform = gameObject.transform;
		foreach(GameObject gameObj in CoinObjList)
		{
			gameObj.gameObject.SetActive(true);
		}
	}
	
	
//=========================================================
// private functions
//---------------------------------------------------------
	private void show()
	{
	}

	/// <summary>
	/// Adds one full turn around z over 0.5s, then iTween sends onCompleteSpinIn, which begins
	/// spin.
	/// </summary>
	private void spinIn()
	{
		Hashtable tweenData = new Hashtable();
		tweenData.Add("amount", new Vector3(0, 0, 360));
		tweenData.Add("time", 0.5f);
		tweenData.Add("easetype", iTween.EaseType.easeInSine);
		tweenData.Add("oncomplete", "onCompleteSpinIn");
		iTween.RotateAdd(gameObject, tweenData);
	}

	/// <summary>
	/// Five turns (1800 degrees) over 2.5s, easing out. On completion, onCompleteSpin calls spin
	/// again, so spinning repeats until the tween is stopped.
	/// </summary>
	private void spin()
	{
		Hashtable tweenData = new Hashtable();
		tweenData.Add("amount", new Vector3(0, 0, 1800));
		tweenData.Add("time", 2.5f);
		tweenData.Add("easetype", iTween.EaseType.easeOutQuad);
		tweenData.Add("oncomplete", "onCompleteSpin");
		iTween.RotateAdd(gameObject, tweenData);
	}

	/// <summary>
	/// Moves to local (0, 0.55, 0), overshooting with easeOutBack; onCompleteTweenUp then drops it
	/// back through tweenDown.
	/// </summary>
	private void tweenUp()
	{
		Hashtable tweenData = new Hashtable();
		tweenData.Add("position", new Vector3(0.0f, 0.55f, 0.0f));
		tweenData.Add("islocal", true);
		tweenData.Add("time", 0.25f);
		tweenData.Add("easetype", iTween.EaseType.easeOutBack);
		tweenData.Add("oncomplete", "onCompleteTweenUp");
		iTween.MoveTo(gameObject, tweenData);
	}

	/// <summary>
	/// Has no oncomplete, so the hop ends here at rest height DEST_POSITION_Z on local y.
	/// </summary>
	private void tweenDown()
	{
		Hashtable tweenData = new Hashtable();
		tweenData.Add("position", new Vector3(0.0f, DEST_POSITION_Z, 0.0f));
		tweenData.Add("islocal", true);
		tweenData.Add("time", 0.2f);
		tweenData.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(gameObject, tweenData);
	}

	/// <summary>
	/// Example: with a parent z scale of 2.5 and _value 0.5, parentScale is 7.5 / 2.5 = 3, so the z
	/// scale becomes 1.5 and y becomes 0.05 + 0.25 * 0.5 = 0.175.
	/// </summary>
	private void onUpdateShow(float _value)
	{
		float parentScale = 7.5f;
		if (transform.parent != null)
		{
			// Dividing by the parent's z scale keeps parent z times local z equal to 7.5 * _value.
			// A parent z of 0 gives an infinite scale.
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
	
	private void onCompleteSpinIn()
	{
		spin();
	}
	
	/// <summary>
	/// Starting the hop and the next spin together makes the coin bounce once per five-turn spin.
	/// </summary>
	private void onCompleteSpin()
	{
		tweenUp();
		spin();
	}
}
