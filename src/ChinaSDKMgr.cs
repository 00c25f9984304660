using System;
using UnityEngine;

/// <summary>
/// Chooses the pay SDK of the Chinese release and starts it. The choice is a setting: the text
/// resource Settings/ChinaSDK, overridden by the environment variable GAME_CHINA_SDK, holding one
/// SDK name (CHINA_SDK). It is always one of the four SDKs: an empty, missing or unknown setting
/// gives MMPaySDK, since with no SDK GoodsShopPanel's default branch would grant goods unpaid.
/// The chosen SDK runs on a persistent object named after its class, whose Start does the SDK's
/// start-up. The manager also keeps the shop index of the purchase in progress.
/// </summary>
public class ChinaSDKMgr : DispatcherObject
{
	public static ChinaSDKMgr Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<ChinaSDKMgr>();
			}
			return m_instance;
		}
		private set { }
	}
	private static ChinaSDKMgr m_instance;

	public const string SETTING_RESOURCE = "Settings/ChinaSDK";
	public const string SETTING_ENVIRONMENT = "GAME_CHINA_SDK";
	public const CHINA_SDK DEFAULT_SDK = CHINA_SDK.MMPaySDK;

	private bool m_isKindRead = false;
	private CHINA_SDK m_sdkKind = DEFAULT_SDK;
	private int m_index = 0;

	/// <summary>
	/// The selected SDK. Read from the setting on first use, so a panel that asks before this
	/// manager's Awake already gets the setting.
	/// </summary>
	public CHINA_SDK SDK_Kind
	{
		get
		{
			if (!m_isKindRead)
			{
				m_sdkKind = ReadSetting();
				m_isKindRead = true;
			}
			return m_sdkKind;
		}
	}

//=========================================================
// Common Interface
//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		// A second manager (the login scene loaded again) leaves the first one and its SDK in charge.
		ChinaSDKMgr first = Instance;
		if (first != null && first != this)
		{
			Destroy(gameObject);
			return;
		}
		m_instance = this;

		DontDestroyOnLoad(gameObject);
		createSDK();
	}

//=========================================================
// public functions
//---------------------------------------------------------
	// The shop index of the item being bought (GoodsShopPanel).
	public void SetIndex(int _index) { m_index = _index; }
	public int GetIndex() { return m_index; }

	/// <summary>
	/// Starts the selected SDK's payment of a store item as GoodsShopPanel does: the SDK's item
	/// index is the shop index less 4; JSPaySDK takes the item id and its price. Returns the SDK,
	/// whose answer ("complete" when paid, "close" or "cancel") comes in a later frame.
	/// </summary>
	public DispatcherObject Pay(int _index, SelveLin.StoreDBInfo _storeInfo)
	{
		SetIndex(_index);
		switch (SDK_Kind)
		{
			case CHINA_SDK.IdongjugerjiSDK:
				IdongjugerjiSDK.Instance.Pay(_index - 4);
				return IdongjugerjiSDK.Instance;
			case CHINA_SDK.YTPaySDK:
				YTPaySDK.Instance.Pay(_index - 4);
				return YTPaySDK.Instance;
			case CHINA_SDK.JSPaySDK:
				JSPaySDK.Instance.Pay(_storeInfo.ItemID, _storeInfo.CostCash);
				return JSPaySDK.Instance;
			default:
				MMPaySDK.Instance.Pay("YOUR_MM_PAYCODE_PREFIX" + (_index - 4));
				return MMPaySDK.Instance;
		}
	}

	/// <summary>
	/// GAME_CHINA_SDK when set, else the text of Settings/ChinaSDK: an SDK name, compared ignoring
	/// case and surrounding blanks. Anything else is DEFAULT_SDK.
	/// </summary>
	private static CHINA_SDK ReadSetting()
	{
		string text = Environment.GetEnvironmentVariable(SETTING_ENVIRONMENT);
		string source = SETTING_ENVIRONMENT;
		if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
		{
			TextAsset setting = Resources.Load<TextAsset>(SETTING_RESOURCE);
			text = (setting != null) ? setting.text : string.Empty;
			source = SETTING_RESOURCE;
		}
		text = text.Trim();

		foreach (CHINA_SDK kind in Enum.GetValues(typeof(CHINA_SDK)))
		{
			if (string.Equals(kind.ToString(), text, StringComparison.OrdinalIgnoreCase))
				return kind;
		}

		Debug.LogWarning("ChinaSDKMgr: " + source + " '" + text + "' names no pay SDK; using " + DEFAULT_SDK + ".");
		return DEFAULT_SDK;
	}

//=========================================================
// private functions
//---------------------------------------------------------
	/// <summary>
	/// The SDK object is a root object named after the SDK class, carrying that component. It is
	/// kept across scenes from here on, before its own Start says so. The class is found by name
	/// (each CHINA_SDK member is named after its class).
	/// </summary>
	private void createSDK()
	{
		string sdkName = SDK_Kind.ToString();
		Type sdkType = typeof(ChinaSDKMgr).Assembly.GetType(sdkName);
		if (sdkType == null || !typeof(DispatcherObject).IsAssignableFrom(sdkType))
		{
			Debug.LogError("ChinaSDKMgr: the pay SDK class " + sdkName + " is not in the game.");
			return;
		}

		GameObject existing = GameObject.Find(sdkName);
		if (existing != null && existing.GetComponent(sdkType) != null)
			return;

		GameObject sdkObject = new GameObject(sdkName);
		DontDestroyOnLoad(sdkObject);
		sdkObject.AddComponent(sdkType);
	}
}
