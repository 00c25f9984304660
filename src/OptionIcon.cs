/*
 * A sprite icon that picks a frame by option ID, can be cropped vertically by a fraction, and can
 * blink. Awake records the sprite's original size, lower-left pixel and pixel dimensions, and
 * SetPercent crops against these. Alarm runs a 0.4-second fade and shrink. onCompleteAlarm
 * restores the icon and schedules Alarm again after 0.1 seconds, so the blink repeats until
 * SetPercent cancels the pending invoke and stops the tween.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SimpleSprite))]
public class OptionIcon : DispatcherObject
{
	private int m_optionID;
	private float m_percent;
	private Vector2 m_originSize;
	private Vector2 m_originPixelDimentions;
	private Vector2 m_originLowerLeftPixel;

	private SimpleSprite m_sprite;

	// Functions
	public override void Awake()
	{
        base.Awake();

		initialize();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetOptionID(int _optionID)
	{
		if( m_optionID != _optionID )
		{
			m_optionID = _optionID;
			updateIcon();
		}
	}

	public int GetOptionID()
	{
		return m_optionID;
	}

	public void Alarm()
	{
		Hashtable param = new Hashtable();
		param.Add("from", 0);
		param.Add("to", 1);
		param.Add("time", 0.4f);
		param.Add("onupdate", "onUpdateAlarm");
		param.Add("oncomplete", "onCompleteAlarm");
		
		// No callback target is given, so iTween sends onUpdateAlarm and onCompleteAlarm to this
		// object.
		iTween.ValueTo(gameObject, param);
	}

	public void SetPercent(float _percent)
	{
		// Cancelling the invoke and stopping a running tween ends the blink loop, and restoreIcon
		// undoes any partial fade and shrink.
		CancelInvoke("Alarm");

		if( gameObject.GetComponent<iTween>() != null )
		{
			iTween.Stop(gameObject);

			restoreIcon();
		}

		// Passing the current fraction again skips the crop, but the blink is still stopped.
		if( m_percent != _percent )
		{
			m_percent = _percent;

			// m_percent is a fraction that starts at 1.0. With an original height and pixel height
			// of 100, lower-left y of 100 and a percent of 0.4, the size height becomes 40,
			// lower-left y becomes 100-100+40 = 40, and the pixel height becomes 40.
			float beginY = m_originSize.y * m_percent;
			m_sprite.SetSize(m_originSize.x, beginY);

			Vector2 lowerLeftPixel = m_sprite.lowerLeftPixel;
			Vector2 pixelDimension = m_sprite.pixelDimensions;
			float offsetY = m_originPixelDimentions.y * m_percent;

			lowerLeftPixel.y = m_originLowerLeftPixel.y - m_originPixelDimentions.y + offsetY;
			m_sprite.SetLowerLeftPixel(lowerLeftPixel);

			pixelDimension.y = offsetY;
			m_sprite.SetPixelDimensions(pixelDimension);
		}
	}

	public float GetPercent()
	{
		return m_percent;
	}

	void initialize()
	{
		m_optionID = 0;
		m_percent = 1.0f;

		m_sprite = gameObject.GetComponent<SimpleSprite>();
		m_originSize = new Vector2(m_sprite.width, m_sprite.height);
		m_originLowerLeftPixel = m_sprite.lowerLeftPixel;
		m_originPixelDimentions = m_sprite.pixelDimensions;
	}

	/// <summary>
	/// Only IDs 2, 4, 5, 6 and 8 select columns 0 to 4; any other ID keeps the current x. Storing x
	/// in m_originLowerLeftPixel keeps later crops on the chosen frame.
	/// </summary>
	void updateIcon()
	{
		Vector2 pixelDimension = m_sprite.pixelDimensions;
		Vector2 lowerLeftPixel = m_sprite.lowerLeftPixel;

		switch( m_optionID )
		{
		case 2:
			lowerLeftPixel.x = pixelDimension.x * 1 - pixelDimension.x;
			break;

		case 4:
			lowerLeftPixel.x = pixelDimension.x * 2 - pixelDimension.x;
			break;

		case 5:
			lowerLeftPixel.x = pixelDimension.x * 3 - pixelDimension.x;
			break;
			
		case 6:
			lowerLeftPixel.x = pixelDimension.x * 4 - pixelDimension.x;
			break;

		case 8:
			lowerLeftPixel.x = pixelDimension.x * 5 - pixelDimension.x;
			break;
		}

		m_originLowerLeftPixel.x = lowerLeftPixel.x;
		m_sprite.SetLowerLeftPixel(lowerLeftPixel);
	}

	void restoreIcon()
	{
		// Resets to alpha 1 and an x and y scale of 1, not to stored values.
		Color color = m_sprite.Color;
		color.a = 1.0f;
		m_sprite.SetColor(color);

		Vector3 scale = transform.localScale;
		scale.x = 1.0f;
		scale.y = 1.0f;
		transform.localScale = scale;
	}

	// Events
	void onUpdateAlarm(float _value)
	{
		Color color = m_sprite.Color;
		// At _value 1 the alpha is 0.4 and the scale is 0.75.
		color.a = 1 - 0.6f * _value;
		m_sprite.SetColor(color);

		Vector3 scale = transform.localScale;
		scale.x = 1 - 0.25f * _value;
		scale.y = 1 - 0.25f * _value;
		transform.localScale = scale;
	}

	void onCompleteAlarm()
	{
		restoreIcon();

		Invoke("Alarm", 0.1f);
	}
}
