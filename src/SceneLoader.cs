using System.Collections;
using UnityEngine;

/// <summary>
/// The game's one scene switch ("LoginScene", "WorldMapScene", "GameScene"). LoadLevelAsync starts
/// Application.LoadLevelAsync; a request while a scene is still loading is ignored. Kept across
/// scene loads.
/// </summary>
public class SceneLoader : DispatcherObject
{
	public static SceneLoader Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Looked up lazily in the scene; stays null until a SceneLoader exists.
				m_instance = FindObjectOfType<SceneLoader>();
			}
			return m_instance;
		}
		private set { }
	}
	private static SceneLoader m_instance;

	private bool m_isLoading;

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

		m_isLoading = false;

		DontDestroyOnLoad(gameObject);
	}

	#endregion

	public void LoadLevelAsync(string _sceneName)
	{
		if (m_isLoading)
			return;

		StartCoroutine(loadLevel(_sceneName));
	}

	private IEnumerator loadLevel(string _sceneName)
	{
		m_isLoading = true;

		AsyncOperation operation = Application.LoadLevelAsync(_sceneName);
		// Unity gives no operation for a scene that is not in the build.
		if (operation != null)
		{
			yield return operation;
		}

		m_isLoading = false;
	}
}
