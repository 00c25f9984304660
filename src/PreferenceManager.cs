using SelveLin;
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs: app language, sound effects, music, vibration,
/// controls and the tutorial reached, plus the build's version text (the BuildDate resource). A
/// setting is written to PlayerPrefs when it is set. Kept across scene loads.
/// </summary>
public class PreferenceManager : DispatcherObject
{
	// PlayerPrefs keys.
	private const string KEY_APP_LANGUAGE = "AppLanguage";
	private const string KEY_EFFECT_SOUND = "EnableEffectSound";
	private const string KEY_BGM = "EnableBGM";
	private const string KEY_VIBRATE = "EnableVibrate";
	private const string KEY_USER_CONTROL = "UserControl";
	private const string KEY_TUTORIAL_NUMBER = "TutorialNumber";

	public static PreferenceManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Looked up lazily in the scene; stays null until a PreferenceManager exists.
				m_instance = FindObjectOfType<PreferenceManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static PreferenceManager m_instance;

	private Language m_appLanguage;
	private bool m_isEnableEffectSound;
	private bool m_isEnableBGM;
	private bool m_isEnableVibrate;
	private ControlType m_userControl;
	private int m_tutorialNumber;
	private string m_projectVersion;

	#region Common Interface

	public override void Awake()
	{
		base.Awake();

		// A second manager (LoginScene loaded again) leaves the first one in charge.
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		initialize();

		DontDestroyOnLoad(gameObject);
	}

	#endregion

	/// <summary>
	/// English unless the prefs say otherwise.
	/// </summary>
	public Language AppLanguage
	{
		get { return m_appLanguage; }
	}

	public bool EnableEffectSound
	{
		get { return m_isEnableEffectSound; }
		set
		{
			m_isEnableEffectSound = value;
			PlayerPrefs.SetInt(KEY_EFFECT_SOUND, value ? 1 : 0);
		}
	}

	/// <summary>
	/// SoundManager mutes the music while this is off.
	/// </summary>
	public bool EnableBGM
	{
		get { return m_isEnableBGM; }
		set
		{
			m_isEnableBGM = value;
			PlayerPrefs.SetInt(KEY_BGM, value ? 1 : 0);
		}
	}

	public bool EnableVibrate
	{
		get { return m_isEnableVibrate; }
		set
		{
			m_isEnableVibrate = value;
			PlayerPrefs.SetInt(KEY_VIBRATE, value ? 1 : 0);
		}
	}

	public ControlType UserControl
	{
		get { return m_userControl; }
		set
		{
			m_userControl = value;
			PlayerPrefs.SetInt(KEY_USER_CONTROL, (int)value);
		}
	}

	/// <summary>
	/// The tutorial the player is on (0 before any).
	/// </summary>
	public int TutorialNumber
	{
		get { return m_tutorialNumber; }
	}

	/// <summary>
	/// The text of the BuildDate resource, or empty when there is none.
	/// </summary>
	public string ProjectVersion
	{
		get { return m_projectVersion; }
	}

	private void initialize()
	{
		// Sound, music and vibration are on and the controls are buttons until the player
		// changes them.
		m_appLanguage = (Language)PlayerPrefs.GetInt(KEY_APP_LANGUAGE, (int)Language.English);
		m_isEnableEffectSound = PlayerPrefs.GetInt(KEY_EFFECT_SOUND, 1) != 0;
		m_isEnableBGM = PlayerPrefs.GetInt(KEY_BGM, 1) != 0;
		m_isEnableVibrate = PlayerPrefs.GetInt(KEY_VIBRATE, 1) != 0;
		m_userControl = (ControlType)PlayerPrefs.GetInt(KEY_USER_CONTROL, (int)ControlType.Button);
		m_tutorialNumber = PlayerPrefs.GetInt(KEY_TUTORIAL_NUMBER, 0);

		TextAsset buildDate = Resources.Load(GameVariables.FILE_BUILD_DATE) as TextAsset;
		m_projectVersion = buildDate != null ? buildDate.text.Trim() : string.Empty;
	}
}
