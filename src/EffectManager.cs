using UnityEngine;

/// <summary>
/// Makes the effects by id: a copy of the prefab Resources/Prefabs/Effects/&lt;id&gt;, left with its
/// clone name ("&lt;id&gt;(Clone)", which ComboIndicator looks for). The caller parents it, listens
/// for "complete" and plays it. Kept across scene loads; the effects themselves are not.
/// </summary>
public class EffectManager : DispatcherObject
{
	private const string PATH_EFFECTS = "Prefabs/Effects/";

	public static EffectManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Looked up lazily in the scene; stays null until an EffectManager exists.
				m_instance = FindObjectOfType<EffectManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static EffectManager m_instance;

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

		DontDestroyOnLoad(gameObject);
	}

	#endregion

	/// <summary>
	/// The BaseEffect of a new copy of the effect, or null when there is no such prefab or it
	/// carries no BaseEffect (the copy is then destroyed).
	/// </summary>
	public BaseEffect CreateEffect(string _id)
	{
		GameObject prefab = Resources.Load(PATH_EFFECTS + _id) as GameObject;
		if (prefab == null)
			return null;

		GameObject effectObj = Instantiate(prefab) as GameObject;
		BaseEffect effect = effectObj.GetComponent<BaseEffect>();
		if (effect == null)
			Destroy(effectObj);

		return effect;
	}
}
