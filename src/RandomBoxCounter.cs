/*
 * Shows a count as "x N" beside a gift box image, with a pop animation when the count changes.
 * SetCount stores the value and scales up to 1.25 over 0.08 seconds. Only when that finishes does
 * onCompleteTweenUp update the text and scale back to 1 over 0.025 seconds. Initialize writes the
 * current count without animating.
 */
using System.Collections;
using UnityEngine;

public class RandomBoxCounter : BaseUIObject 
{
	public SimpleSprite Image_GiftBox;
	public SpriteText Text_Count;

	private int m_count;
	
	// Functions
	public override void Awake()
	{
        base.Awake();

		m_count = 0;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void SetVisible(bool _value)
	{
		base.SetVisible(_value);

		Image_GiftBox.gameObject.SetActive(_value);
		Text_Count.gameObject.SetActive(_value);
	}

	public void Initialize()
	{
		updateCount();
	}

	public void SetCount( int _count )
	{
		// An unchanged count neither restarts the pop nor touches the text.
		if( m_count != _count )
		{
			m_count = _count;

			// Stopping the earlier tween means its onCompleteTweenUp never runs, so quick changes
			// show only the newest count once its scale-up ends.
			iTween.Stop(gameObject);

			Hashtable param = new Hashtable();
			param.Add("scale", new Vector3(1.25f, 1.25f, 1.0f));
			param.Add("time", 0.08f);
			param.Add("easetype", iTween.EaseType.easeOutBack);
			param.Add("oncomplete", "onCompleteTweenUp");
			
			iTween.ScaleTo(gameObject, param);
		}
	}

	// Events
	void updateCount()
	{
		Text_Count.Text = "x " + m_count.ToString();
	}

	void onCompleteTweenUp()
	{
		// The text changes at the peak of the pop, before the scale-down starts.
		updateCount();

		Hashtable param = new Hashtable();
		param.Add("scale", new Vector3(1.0f, 1.0f, 1.0f));
		param.Add("time", 0.025f);
		param.Add("easetype", iTween.EaseType.linear);
		param.Add("oncomplete", "onCompleteTweenDown");
		
		iTween.ScaleTo(gameObject, param);
	}

	void onCompleteTweenDown()
	{
		// restore scale
		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
}
