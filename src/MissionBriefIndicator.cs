/*
 * Plays a mission announcement. The brief slides in from the right while its text fades in, then
 * slides out to the left while fading out, and finally dispatches COMPLETE. StartBrief sets up
 * either the text or the last-wave image and starts the first iTween value tween. That tween's
 * completion callback starts the second. iTween finds these callbacks by method name, so renaming
 * them breaks the chain.
 */
using UnityEngine;
using System.Collections;

public class MissionBriefIndicator : DispatcherObject
{
	//-------------------- Constant Variables

	private const iTween.EaseType FADE_IN_EASE = iTween.EaseType.easeOutExpo;
	private const iTween.EaseType FADE_OUT_EASE = iTween.EaseType.easeInExpo;
	private const float FADE_TIME = 1.25f;

	//--------------------- Variables

	public GameObject Obj_Brief;

	public SimpleSprite Image_Wave;
	public SimpleSprite Image_Last;

	public SpriteText Text_MissionBrief;

	private float m_textOutBorderPosX;
	private Transform m_transformObj;

	//-------------------- Override Methods

	public override void Awake()
	{
		base.Awake();

		m_transformObj = Obj_Brief.transform;
	}

	void Start()
	{

	}

	void Update()
	{

	}

	//-------------------- Public Methods

	public void Initialize()
	{
		Text_MissionBrief.Text = string.Empty;
		Image_Last.gameObject.SetActive(false);

		setTextAlpha(0.0f);
	}

	public void StartBrief(string _mission)
	{
		Vector3 wavePos = Image_Wave.transform.localPosition;

		if(_mission == "last")
		{
			Text_MissionBrief.Text = string.Empty;
			Image_Last.gameObject.SetActive(true);
			
			m_textOutBorderPosX = Screen.width / 2 + (Image_Last.width + Image_Wave.width);

			wavePos.x = Image_Last.width * 0.6666667f;
		}
		else
		{
			Image_Last.gameObject.SetActive(false);

			Text_MissionBrief.Text = _mission;

			// For ordinary text, the wave image sits half the text's width left of center.
			wavePos.x = Text_MissionBrief.GetWidth(_mission) * -0.5f;
		}

		Image_Wave.transform.localPosition = wavePos;

		// This is the slide distance: half the screen width plus two wave widths. A 1280-wide
		// screen with a 100-wide wave gives 640 + 200 = 840.
		m_textOutBorderPosX = Screen.width / 2 + Image_Wave.width * 2;

		m_transformObj.localPosition = new Vector3(m_textOutBorderPosX, 0f , -1f);
		setTextAlpha(0.0f);
		
		// The 1.5 s base is divided by speed/3 once move speed exceeds 3. Speed 6 gives 0.75 s:
		// 0.3 s for the fade-in and 0.45 s for the fade-out.
		float time = 1.5f / (GameManager.Instance.GetMoveSpeed() > 3.0f ? GameManager.Instance.GetMoveSpeed() / 3.0f : 1.0f );
		
		Hashtable hash = new Hashtable();
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("time", time * 0.4f);
		hash.Add("easetype", iTween.EaseType.easeOutExpo);
		hash.Add("onupdate", "onUpdateFadeIn");
		hash.Add("oncomplete", "onCompleteFadeIn");

		iTween.ValueTo(gameObject, hash);
	}

    //-------------------- Private Methods

    private void setTextAlpha(float _a)
    {
		Color textColor = Text_MissionBrief.Color;
		textColor.a = _a;

		Text_MissionBrief.SetColor(textColor);
    }

	//------------------- Callback Methods
	
	private void onUpdateFadeIn(float _value)
	{
		setTextAlpha(_value);

		// _value runs from 0 to 1, moving X from the slide distance down to 0 as alpha rises.
		float textPosX = (1.0f-_value) * m_textOutBorderPosX;
		
		m_transformObj.localPosition = new Vector3(textPosX, 0f, -1f);
	}

	private void onCompleteFadeIn()
	{
		setTextAlpha(1.0f);
		
		float time = 1.5f / (GameManager.Instance.GetMoveSpeed() > 3.0f ? GameManager.Instance.GetMoveSpeed() / 3.0f : 1.0f );
		
		Hashtable hash = new Hashtable();
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("time", time * 0.6f);
		hash.Add("easetype", iTween.EaseType.easeInExpo);
		hash.Add("onupdate", "onUpdateFadeOut");
		hash.Add("oncomplete", "onCompleteFadeOut");
		
		iTween.ValueTo(gameObject, hash);
	}
	
	private void onUpdateFadeOut(float _value)
	{
		setTextAlpha(1 - _value);
		
		// X goes from 0 to minus the slide distance, so the brief leaves on the opposite side from
		// where it entered.
		float textPosX = _value*-1f * m_textOutBorderPosX;
		
		m_transformObj.localPosition = new Vector3(textPosX, 0f, -1f);
	}

	private void onCompleteFadeOut()
	{
		DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, gameObject));
	}
}
