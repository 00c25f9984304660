using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects by id, on EFFECT_CHANNEL sources taken in turn, and the background music
/// on one looping source; the clips are Resources/Sounds/&lt;id&gt;. Effects are skipped while
/// PreferenceManager.EnableEffectSound is off, and the music is muted while EnableBGM is off. Kept
/// across scene loads.
/// </summary>
public class SoundManager : DispatcherObject
{
	private const int EFFECT_CHANNEL = 8;
	private const string PATH_SOUNDS = "Sounds/";

	public static SoundManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Looked up lazily in the scene; stays null until a SoundManager exists.
				m_instance = FindObjectOfType<SoundManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static SoundManager m_instance;

	private AudioSource m_bgmSource;
	private AudioSource[] m_effectSourceList;
	private int m_nextEffectChannel;
	private string m_bgmName;
	private Dictionary<string, AudioClip> m_clipList;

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

	private void Update()
	{
		// The music follows the option at once. A muted track goes on playing, so turning the
		// music back on resumes it where it is.
		m_bgmSource.mute = !isEnableBGM();
	}

	#endregion

	/// <summary>
	/// Each effect takes the next channel, cutting off the oldest one when all eight are busy.
	/// </summary>
	public void PlayEffect(string _id)
	{
		if (!isEnableEffectSound())
			return;

		AudioClip clip = getClip(_id);
		if (clip == null)
			return;

		AudioSource source = m_effectSourceList[m_nextEffectChannel];
		m_nextEffectChannel = (m_nextEffectChannel + 1) % EFFECT_CHANNEL;

		source.Stop();
		source.clip = clip;
		source.volume = GameVariables.SOUND_VOLUMN_EFFECT_SCALE;
		source.Play();
	}

	/// <summary>
	/// Starts the track (GameVariables.SOUND_BGM_WORLD_MAP, SOUND_BGM_GAME) from the beginning,
	/// unless it is the one already playing.
	/// </summary>
	public void PlayBGM(string _name)
	{
		if (_name == m_bgmName)
			return;

		m_bgmName = _name;

		m_bgmSource.Stop();
		m_bgmSource.clip = getClip(_name);
		m_bgmSource.mute = !isEnableBGM();
		m_bgmSource.Play();
	}

	private void initialize()
	{
		m_bgmSource = gameObject.AddComponent<AudioSource>();
		m_bgmSource.loop = true;
		m_bgmSource.volume = GameVariables.SOUND_VOLUMN_BGM_SCALE;

		m_effectSourceList = new AudioSource[EFFECT_CHANNEL];
		for (int i = 0; i < EFFECT_CHANNEL; i++)
		{
			m_effectSourceList[i] = gameObject.AddComponent<AudioSource>();
		}

		m_nextEffectChannel = 0;
		m_bgmName = string.Empty;
		m_clipList = new Dictionary<string, AudioClip>();
	}

	/// <summary>
	/// Loaded once per id; a missing clip is remembered as null and plays nothing.
	/// </summary>
	private AudioClip getClip(string _id)
	{
		AudioClip clip;
		if (!m_clipList.TryGetValue(_id, out clip))
		{
			clip = Resources.Load(PATH_SOUNDS + _id) as AudioClip;
			m_clipList.Add(_id, clip);
		}
		return clip;
	}

	// With no PreferenceManager yet, sound and music are on, as they are by default.
	private bool isEnableEffectSound()
	{
		return PreferenceManager.Instance == null || PreferenceManager.Instance.EnableEffectSound;
	}

	private bool isEnableBGM()
	{
		return PreferenceManager.Instance == null || PreferenceManager.Instance.EnableBGM;
	}
}
