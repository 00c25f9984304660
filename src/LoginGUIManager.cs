using System;
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

/// <summary>
/// The root of LoginScene. It runs the start-up: the logo splash, the pay SDK's start-up, the
/// login of this device's account or a new account through the nickname panel, then the data
/// loading (the account into UserDataManager) and the world map. The string table goes into
/// StringManager from the start, while the logo shows, and the login waits for it, so every later
/// panel finds its texts. A lost network opens the discard-network panel, which quits the app
/// here. Server refusals show the warning panel and then try the step again.
/// </summary>
public class LoginGUIManager : DispatcherObject
{
	public static LoginGUIManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Looked up lazily in the scene; stays null outside LoginScene.
				m_instance = FindObjectOfType<LoginGUIManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static LoginGUIManager m_instance;

	// The account made on this device; its device ID is UserDataManager's.
	private const string PREF_ACCOUNT_SEQ = "AccountSeq";

	private const string STRING_DB = "StringDB";
	private const string NEXT_SCENE = "WorldMapScene";

	private const string PACKET_LOGIN = "tGetLogin";
	private const string PACKET_NEW_ACCOUNT = "tSetNewAccount";
	private const string PACKET_ACCOUNT_INFO = "tGetAccountInfo";

	private enum LoginStep
	{
		Logo,
		Login,
		Nickname,
		DataLoading,
		Finished,
		DiscardNetwork,
	}

	public LoginPanelManager PopupPanelManager;

	private LoginStep m_step;

	private bool m_isLogoClosed;
	private bool m_isSDKReady;
	private bool m_isStringLoaded;

	// The pay SDK object ChinaSDKMgr made; null when it made none.
	private DispatcherObject m_sdk;
	// The SDK object whose start-up has ended: it lives on when this scene is loaded again.
	private static DispatcherObject s_startedSDK;

	private CSVParser m_csvParser;
	private StringDBParser m_stringParser;

	// What the open panel's "close" means, and the panel to open once the open one has closed.
	private Action m_onPanelClosed;
	private Action m_nextOpen;
	// The nickname panel dismisses itself a second after it sent a valid name.
	private bool m_isPanelClosingItself;

//=========================================================
// Common Interface
//---------------------------------------------------------
	private void Start()
	{
		m_step = LoginStep.Logo;
		m_isLogoClosed = false;
		m_isStringLoaded = false;

		PopupPanelManager.AddEventListener("opened", onOpenedPanel);
		PopupPanelManager.AddEventListener("update", onUpdatePanel);
		PopupPanelManager.AddEventListener("change", onUpdatePanel);
		PopupPanelManager.AddEventListener("confirm", onAnswerPanel);
		PopupPanelManager.AddEventListener("cancel", onAnswerPanel);
		PopupPanelManager.AddEventListener("close", onClosePanel);

		listenSDK();
		loadStringDB();

		StartCoroutine(openLogo());
	}

	public override void OnDestroy()
	{
		if (m_sdk != null)
		{
			m_sdk.RemoveEventListener(BaseEvent.COMPLETE, onCompleteSDK);
			m_sdk.RemoveEventListener(BaseEvent.CLOSE, onFailSDK);
			m_sdk.RemoveEventListener(BaseEvent.CANCEL, onFailSDK);
		}

		base.OnDestroy();
	}

//=========================================================
// private functions : the steps
//---------------------------------------------------------
	private IEnumerator openLogo()
	{
		// The panels start (and reset) in this same first frame; the logo comes in after them.
		yield return null;

		openPanel(PopupPanelManager.OpenLogoPanel, onCloseLogo);
	}

	/// <summary>
	/// The SDK's start-up begins in its own Start and ends in "complete" (or "close" when it
	/// fails). With no SDK object (its class is not in the game), or one that has started already
	/// (this scene loaded again), there is nothing to wait for.
	/// </summary>
	private void listenSDK()
	{
		m_sdk = null;
		if (ChinaSDKMgr.Instance != null)
		{
			GameObject sdkObject = GameObject.Find(ChinaSDKMgr.Instance.SDK_Kind.ToString());
			if (sdkObject != null)
				m_sdk = sdkObject.GetComponent<DispatcherObject>();
		}

		m_isSDKReady = (m_sdk == null || m_sdk == s_startedSDK);
		if (m_isSDKReady == false)
		{
			m_sdk.AddEventListener(BaseEvent.COMPLETE, onCompleteSDK);
			m_sdk.AddEventListener(BaseEvent.CLOSE, onFailSDK);
			m_sdk.AddEventListener(BaseEvent.CANCEL, onFailSDK);
		}
	}

	private void loadStringDB()
	{
		TextAsset csv = Resources.Load(GameVariables.PATH_DB + STRING_DB) as TextAsset;
		if (csv == null)
		{
			Debug.LogError("LoginGUIManager: the string table " + GameVariables.PATH_DB + STRING_DB + " is missing.");
			onLoadedStringDB();
			return;
		}

		m_csvParser = new CSVParser(csv);
		m_csvParser.AddEventListener(BaseEvent.COMPLETE, onCompleteParseCSV);
		m_csvParser.Parse();
	}

	/// <summary>
	/// After the logo, the SDK's start-up and the string table: the stored account logs in by
	/// this device's ID; a device without one makes a new account.
	/// </summary>
	private void tryLogin()
	{
		if (m_step != LoginStep.Logo || m_isLogoClosed == false || m_isSDKReady == false || m_isStringLoaded == false)
			return;

		login();
	}

	private void login()
	{
		m_step = LoginStep.Login;

		if (PlayerPrefs.HasKey(PREF_ACCOUNT_SEQ))
		{
			sendToWeb(WebPacketFactory.CreateGetLogin(string.Empty, string.Empty, UserDataManager.Instance.GetDeviceID()), onCompleteLogin);
		}
		else
		{
			openNickname(NickNameWarningType.Valid);
		}
	}

	private void openNickname(NickNameWarningType _type)
	{
		m_step = LoginStep.Nickname;

		// Closed with no name (the back key), the panel comes back: there is no game without an account.
		openPanel(delegate { PopupPanelManager.OpenNickNamePanel(_type); }, delegate { openNickname(NickNameWarningType.Valid); });
	}

	private void requestNewAccount()
	{
		sendToWeb(WebPacketFactory.CreateSetNewAccount(string.Empty, string.Empty, UserDataManager.Instance.GetDeviceID(), UserDataManager.Instance.GetNickName()), onCompleteNewAccount);
	}

	/// <summary>
	/// The account loads once the data-loading panel is in ("opened").
	/// </summary>
	private void openDataLoading()
	{
		m_step = LoginStep.DataLoading;

		openPanel(PopupPanelManager.OpenDataLoadingPanel, null);
	}

	private void requestAccountInfo()
	{
		sendToWeb(WebPacketFactory.CreateGetAccountInfo(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey()), onCompleteAccountInfo);
	}

	/// <summary>
	/// The server's message (or none); once the warning closes the failed step runs again.
	/// </summary>
	private void openWarning(string _message, Action _retry)
	{
		openPanel(delegate { PopupPanelManager.OpenWarningPanel(_message); }, _retry);
	}

	private void openDiscardNetwork()
	{
		m_step = LoginStep.DiscardNetwork;

		openPanel(PopupPanelManager.OpenDiscardNetworkPanel, null);
	}

//=========================================================
// private functions : panels and packets
//---------------------------------------------------------
	/// <summary>
	/// LoginPanelManager opens nothing over an open panel, so the open one is closed first (the
	/// nickname panel closes by itself after a valid name) and the new one opens on its "close".
	/// _onClosed runs when the new panel closes with nothing queued after it.
	/// </summary>
	private void openPanel(Action _open, Action _onClosed)
	{
		if (PopupPanelManager.HasOpenedPanel())
		{
			m_nextOpen = delegate { openPanel(_open, _onClosed); };
			if (m_isPanelClosingItself == false)
				PopupPanelManager.ClosePanel();
			return;
		}

		m_onPanelClosed = _onClosed;
		_open();
	}

	/// <summary>
	/// Checks the network before the send; one of _onComplete or the network error follows.
	/// </summary>
	private void sendToWeb(Dictionary<string, string> _packet, EventListener _onComplete)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			openDiscardNetwork();
			return;
		}

		WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.AddEventListener(WebManager.COMPLETE, _onComplete);
		WebManager.Instance.SendToWeb(_packet, false, false);
	}

	private void endRequest(EventListener _onComplete)
	{
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(WebManager.COMPLETE, _onComplete);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onCloseLogo()
	{
		m_isLogoClosed = true;
		tryLogin();
	}

	private void onCompleteSDK(BaseEvent _event)
	{
		m_sdk.RemoveEventListener(BaseEvent.COMPLETE, onCompleteSDK);
		m_sdk.RemoveEventListener(BaseEvent.CLOSE, onFailSDK);
		m_sdk.RemoveEventListener(BaseEvent.CANCEL, onFailSDK);

		s_startedSDK = m_sdk;
		m_isSDKReady = true;
		tryLogin();
	}

	/// <summary>
	/// A failed start-up does not hold the login: the SDK is needed for purchases only.
	/// </summary>
	private void onFailSDK(BaseEvent _event)
	{
		Debug.LogWarning("LoginGUIManager: the pay SDK did not start (" + _event.GetEventType() + ").");
		onCompleteSDK(_event);
	}

	private void onCompleteParseCSV(BaseEvent _event)
	{
		m_csvParser.RemoveEventListener(BaseEvent.COMPLETE, onCompleteParseCSV);

		m_stringParser = new StringDBParser(m_csvParser.GetData() as string[,]);
		m_stringParser.AddEventListener(BaseEvent.COMPLETE, onCompleteParseStringDB);
		m_stringParser.Parse();
	}

	private void onCompleteParseStringDB(BaseEvent _event)
	{
		m_stringParser.RemoveEventListener(BaseEvent.COMPLETE, onCompleteParseStringDB);

		foreach (StringDataInfo info in m_stringParser.GetData())
			StringManager.Instance.AddStringData(info.Index, info.Type, info.StringData);

		onLoadedStringDB();
	}

	private void onLoadedStringDB()
	{
		m_csvParser = null;
		m_stringParser = null;
		m_isStringLoaded = true;

		tryLogin();
	}

	private void onOpenedPanel(BaseEvent _event)
	{
		if (m_step == LoginStep.DataLoading && _event.GetTarget() == PopupPanelManager.Panel_DataLoading.gameObject)
			requestAccountInfo();
	}

	/// <summary>
	/// The nickname panel took a valid name ("update"; "change" on its Google+ path) and saved it
	/// in UserDataManager; the server makes the account.
	/// </summary>
	private void onUpdatePanel(BaseEvent _event)
	{
		if (m_step != LoginStep.Nickname || _event.GetTarget() != PopupPanelManager.Panel_Nickname.gameObject)
			return;

		m_isPanelClosingItself = true;
		m_onPanelClosed = null;
		requestNewAccount();
	}

	/// <summary>
	/// A message popup leaves its closing to its owner.
	/// </summary>
	private void onAnswerPanel(BaseEvent _event)
	{
		PopupPanelManager.ClosePanel();
	}

	private void onClosePanel(BaseEvent _event)
	{
		Action next = m_nextOpen;
		Action closed = m_onPanelClosed;
		m_nextOpen = null;
		m_onPanelClosed = null;
		m_isPanelClosingItself = false;

		if (next != null)
			next();
		else if (closed != null)
			closed();
	}

	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveAllEventListener();

		openDiscardNetwork();
	}

	/// <summary>
	/// No account on the server for this device (NOT_LOGIN) means a new one.
	/// </summary>
	private void onCompleteLogin(BaseEvent _event)
	{
		endRequest(onCompleteLogin);

		Hashtable result = WebManager.Instance.GetHashtableResultData();
		int errorCode = WebResultFactory.GetErrorCode(result, PACKET_LOGIN);

		if (errorCode == (int)Errors.OK && UserDataManager.Instance.SetLoginData(result, PACKET_LOGIN))
		{
			openDataLoading();
		}
		else if (errorCode == (int)Errors.NOT_LOGIN)
		{
			PlayerPrefs.DeleteKey(PREF_ACCOUNT_SEQ);
			openNickname(NickNameWarningType.Valid);
		}
		else
		{
			openWarning(WebResultFactory.GetErrorMessage(result, PACKET_LOGIN), login);
		}
	}

	/// <summary>
	/// A taken name (NICK_EXIST) or one the server refuses (INVALID_WORD) reopens the nickname
	/// panel with that warning.
	/// </summary>
	private void onCompleteNewAccount(BaseEvent _event)
	{
		endRequest(onCompleteNewAccount);

		Hashtable result = WebManager.Instance.GetHashtableResultData();
		int errorCode = WebResultFactory.GetErrorCode(result, PACKET_NEW_ACCOUNT);

		if (errorCode == (int)Errors.OK && UserDataManager.Instance.SetLoginData(result, PACKET_NEW_ACCOUNT))
		{
			PlayerPrefs.SetString(PREF_ACCOUNT_SEQ, UserDataManager.Instance.GetAccountSeq());
			openDataLoading();
		}
		else if (errorCode == (int)Errors.NICK_EXIST)
		{
			openNickname(NickNameWarningType.Duplicate);
		}
		else if (errorCode == (int)Errors.INVALID_WORD)
		{
			openNickname(NickNameWarningType.InvalidWords);
		}
		else
		{
			openWarning(WebResultFactory.GetErrorMessage(result, PACKET_NEW_ACCOUNT), delegate { openNickname(NickNameWarningType.Valid); });
		}
	}

	/// <summary>
	/// A refused account load starts the login again once the warning closes.
	/// </summary>
	private void onCompleteAccountInfo(BaseEvent _event)
	{
		endRequest(onCompleteAccountInfo);

		Hashtable result = WebManager.Instance.GetHashtableResultData();

		if (UserDataManager.Instance.SetAccountData(result))
		{
			m_step = LoginStep.Finished;
			SceneLoader.Instance.LoadLevelAsync(NEXT_SCENE);
		}
		else
		{
			openWarning(WebResultFactory.GetErrorMessage(result, PACKET_ACCOUNT_INFO), login);
		}
	}
}
