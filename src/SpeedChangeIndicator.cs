/*
 * Slides a speed-up sprite in from the left edge of the screen, holds it, slides it back out and
 * then raises COMPLETE. Initialze must run first to cache the sprite's transform and hide it.
 * IndicateSpeedChange(false) then starts a chain of two iTween value tweens on this object, whose
 * per-frame and completion callbacks are found by method name.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 速度変化の通知
/// </summary>
public class SpeedChangeIndicator : DispatcherObject
{
    private const iTween.EaseType FADE_IN_EASE = iTween.EaseType.easeOutBack;
    private const iTween.EaseType FADE_OUT_EASE = iTween.EaseType.easeInBack;
    private const float TOTAL_FADE_TIME = 1.5f;
    private const float FADE_IN_RATIO = 0.5f;
    private const float STAY_RATIO = 0.3f;
    private const float FADE_OUT_RATIO = 0.2f;

    public SimpleSprite Image_SpeedUp;

    private Transform m_transformSpeedUp;

	public SpeedChangeIndicator() : base()
    {
    }

	public override void Awake()
    {
        base.Awake();
    }

	private void Start()
	{
    }
	
	private void Update()
	{
	}

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialze()
    {
        m_transformSpeedUp = Image_SpeedUp.transform;

        Image_SpeedUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// 速度の増減を表示
    /// </summary>
    /// <param name="_isDown">True:減少,false:増加</param>
    public void IndicateSpeedChange(bool _isDown)
    {
        // Stopping any running tween first makes a new request restart the sequence from
        // off-screen instead of overlapping the previous one.
        iTween.Stop(gameObject);

        if (_isDown)
        {
        }
        else
        {
            Vector3 posUp = m_transformSpeedUp.localPosition;
            // Places the sprite just past the left edge: on a 1080-wide screen with a 200-wide
            // sprite, x = -(540 + 100) = -640.
            posUp.x = (Screen.width * 0.5f + Image_SpeedUp.width * 0.5f) * -1.0f;
            m_transformSpeedUp.localPosition = posUp;

            Image_SpeedUp.gameObject.SetActive(true);


            Hashtable param = new Hashtable();
            param.Add("from", 0);
            param.Add("to", 1);
            param.Add("time", 0.75f);
            param.Add("easetype", iTween.EaseType.easeOutBack);
            param.Add("onupdate", "onUpdateFadeIn");
            param.Add("oncomplete", "onCompleteFadeIn");

            iTween.ValueTo(gameObject, param);
       }
    }

    private void setImageAlpha(float _alpha)
    {
        Color imageColor = Image_SpeedUp.Color;
        imageColor.a = _alpha;

        Image_SpeedUp.SetColor(imageColor);
    }

    private void onUpdateFadeIn(float _value)
    {
        // Alpha rises from 0.35 to 1 while the sprite moves right by 1.25 widths; in the example
        // above x ends at -640 + 250 = -390.
        setImageAlpha(0.35f + 0.65f * _value);

        Vector3 posUp = m_transformSpeedUp.localPosition;
        posUp.x = (Screen.width * 0.5f + Image_SpeedUp.width * 0.5f) * -1.0f + Image_SpeedUp.width * 1.25f * _value;

        m_transformSpeedUp.localPosition = posUp;
    }

    private void onCompleteFadeIn()
    {
        setImageAlpha(1.0f);

        Hashtable param = new Hashtable();
        param.Add("from", 0);
        param.Add("to", 1);
        // The sprite stays on screen for 1.5 * 0.3 = 0.45 s, then the slide-out tween runs for 0.3
        // s.
        param.Add("delay", TOTAL_FADE_TIME * STAY_RATIO);
        param.Add("time", STAY_RATIO);
        param.Add("easetype", iTween.EaseType.easeInBack);
        param.Add("onupdate", "onUpdateFadeOut");
        param.Add("oncomplete", "onCompleteFadeOut");

        iTween.ValueTo(gameObject, param);
    }

    private void onUpdateFadeOut(float _value)
    {
        // This reduces to 1 - value, so the sprite fades from opaque to transparent while it
        // retraces its slide back off-screen.
        setImageAlpha((0.65f - _value) + 0.35f);

        Vector3 posUp = m_transformSpeedUp.localPosition;
        posUp.x = (Screen.width * 0.5f + Image_SpeedUp.width * 0.5f) * -1.0f + Image_SpeedUp.width * 1.25f * (1.0f - _value);

        m_transformSpeedUp.localPosition = posUp;
    }

    private void onCompleteFadeOut()
    {
        Image_SpeedUp.gameObject.SetActive(false);

        DispatchEvent(new BaseEvent(BaseEvent.COMPLETE)); 
    }
    
}
