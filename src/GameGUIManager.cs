using System.Collections;
using UnityEngine;

/// <summary>
/// The root of GameScene's interface: the panels (GamePanelManager) and the HUD that GameManager
/// drives during a run (score, waves and stars, distance, combo, fever, notes, banners, the HP
/// and the time left, the option icons), and the objects of the four control schemes, of which
/// CreateController shows the one the player chose.
/// </summary>
public class GameGUIManager : DispatcherObject
{
	public static GameGUIManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Looked up lazily in the scene; stays null outside GameScene.
				m_instance = FindObjectOfType<GameGUIManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static GameGUIManager m_instance;

	private const float DAMAGE_EFFECT_TIME = 0.6f;

	public GamePanelManager PopupPanelManager;
	public TimeCounter Time_Counter;

	// The HUD.
	public DistanceGauge Gauge_Distance;
	public DistanceCounter Counter_Distance;
	public ComboIndicator Indicator_Combo;
	public FeverIndicator Indicator_Fever;
	public NoteIndicator Indicator_Note;
	public SpeedChangeIndicator Indicator_SpeedChange;
	public MissionBriefIndicator Indicator_MissionBrief;
	public EnemySkillIndicator Indicator_EnemySkill;
	public DamageEffectText Text_DamageEffect;
	public RandomBoxCounter Counter_RandomBox;
	public TouchGuide Guide_Touch;
	public OptionIcon[] OptionIconList;
	public ProgressBar ProgressBar_HP;
	public SpriteText Text_RemainTime;

	// The controls: the button scheme's two pads, the console buttons, the console slider, the
	// slide scheme's trail.
	public SimpleSprite Image_ButtonLeft;
	public SimpleSprite Image_ButtonRight;
	public UIButton Button_Left;
	public UIButton Button_Right;
	public UIButton Button_Jump;
	public SimpleSprite Image_BorderLeft;
	public SimpleSprite Image_BorderRight;
	public SimpleSprite Image_ControlAim;
	public GameObject Obj_SlideTrail;

//=========================================================
// public functions
//---------------------------------------------------------
	/// <summary>
	/// The HUD at the start of a run: empty counters, no banner, the option icons of the run's
	/// options, and no control shown yet.
	/// </summary>
	public void Initialize(int _optionCount)
	{
		Time_Counter.Initialize();
		Gauge_Distance.Initialize();
		Counter_Distance.Initialize();
		Indicator_Combo.Initialize();
		Indicator_Fever.Initialize();
		Indicator_Note.Initialize();
		Indicator_SpeedChange.Initialze();
		Indicator_MissionBrief.Initialize();
		Indicator_EnemySkill.Initialize();
		Counter_RandomBox.Initialize();
		Counter_RandomBox.SetVisible(GameDataManager.Instance.Mode == SelveLin.GameMode.Stage);
		Text_DamageEffect.gameObject.SetActive(false);

		for (int i = 0; i < OptionIconList.Length; i++)
		{
			OptionIconList[i].gameObject.SetActive(i < _optionCount);
		}

		foreach (Component control in new Component[] { Image_ButtonLeft, Image_ButtonRight, Button_Left, Button_Right, Button_Jump,
			Image_BorderLeft, Image_BorderRight, Image_ControlAim })
		{
			control.gameObject.SetActive(false);
		}
		Obj_SlideTrail.SetActive(false);
	}

	/// <summary>
	/// The controller of PreferenceManager.UserControl over this screen's halves, initialized (its
	/// objects shown).
	/// </summary>
	public IUXController CreateController()
	{
		Rect leftArea = new Rect(0f, 0f, Screen.width * 0.5f, Screen.height);
		Rect rightArea = new Rect(Screen.width * 0.5f, 0f, Screen.width * 0.5f, Screen.height);

		IUXController controller;
		switch (PreferenceManager.Instance.UserControl)
		{
			case ControlType.Slide:
				controller = new UXSlideController(Obj_SlideTrail);
				break;
			case ControlType.ConsoleButton:
				controller = new UXConsoleButtonController(Button_Left, Button_Right, Button_Jump);
				break;
			case ControlType.AttendartsButton:
				controller = new UXConsoleController(leftArea, rightArea, Image_BorderLeft, Image_BorderRight, Image_ControlAim, Button_Jump);
				break;
			default:
				controller = new UXButtonController(leftArea, rightArea, Image_ButtonLeft, Image_ButtonRight);
				break;
		}
		controller.Initialize();

		return controller;
	}

	public void SetHP(float _hp, float _maxHP)
	{
		ProgressBar_HP.SetPercent(_hp / _maxHP * 100f);
	}

	public void SetRemainTime(float _remainTime)
	{
		Text_RemainTime.Text = Mathf.CeilToInt(_remainTime).ToString();
	}

	/// <summary>
	/// "- n" (a damage) or "+ n" (a recharge) floats down over the hero and goes.
	/// </summary>
	public void ShowHPChange(int _value)
	{
		Text_DamageEffect.gameObject.SetActive(true);
		if (_value < 0)
			Text_DamageEffect.SetDamage(-_value);
		else
			Text_DamageEffect.SetRecharge(_value);

		iTween.Stop(Text_DamageEffect.gameObject);
		Text_DamageEffect.AddEventListener("complete", onCompleteDamageEffect);

		Hashtable param = new Hashtable();
		param.Add("from", 0f);
		param.Add("to", 1f);
		param.Add("time", DAMAGE_EFFECT_TIME);
		param.Add("onupdate", "onUpdateEffect");
		param.Add("oncomplete", "onCompleteEffect");
		iTween.ValueTo(Text_DamageEffect.gameObject, param);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onCompleteDamageEffect(BaseEvent _event)
	{
		Text_DamageEffect.RemoveEventListener("complete", onCompleteDamageEffect);
		Text_DamageEffect.gameObject.SetActive(false);
	}
}
