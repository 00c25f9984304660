/*
 * Shows the login screen's overlay panels one at a time, tracked by m_hasOpenedPanel and
 * m_openedPanel. Each Open method except OpenWarningPanel does nothing while a panel is open.
 * Otherwise it sets up its panel and passes it to openPanel, which subscribes to the panel's
 * events, brings it in and dispatches "open". The panel's "close" event reaches onClosePanel,
 * which clears the flag and dispatches "close". Its other events are forwarded once each through
 * onEvent. Awake runs initialize first, so the account panel exists and every panel is active
 * before any Open call.
 */
using System;
using UnityEngine;

public class LoginPanelManager: DispatcherObject
{
	public BasePanel Panel_Blind;
	public NicknamePanel Panel_Nickname;
	public BasePanel Panel_DataLoading;
	public DiscardNetworkPanel	Panel_DiscardNetwork;
	public WarningPanel	Panel_Warning;
	public MessagePopupPanel	Panel_MessagePopup;
	public LogoPanel	Panel_Logo;
	public AccountPanel Panel_Account;
	
	/// <summary>
	/// True from openPanel until the current panel's "close" event, and checked by every Open
	/// method except the warning one.
	/// </summary>
	private bool m_hasOpenedPanel = false;

	/// <summary>
	/// Not cleared on close, so it keeps pointing at the last panel shown.
	/// </summary>
	private BasePanel m_openedPanel = null;
	
	public override void Awake()
	{
		base.Awake();
		initialize();
	}
	
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ClosePanel()
	{
		if(m_hasOpenedPanel)
		{
			// Only asks the panel to leave, and the flag stays set until the panel's "close" event
			// reaches onClosePanel.
			m_openedPanel.Dismiss();
		}
	}

#region Blind
	public void OpenBlindPanel()
	{
		if(m_hasOpenedPanel == false)
		{
			openPanel(Panel_Blind);
		}
	}
#endregion

#region Nickname
	public void OpenNickNamePanel(SelveLin.NickNameWarningType _type)
	{
		if(m_hasOpenedPanel == false)
		{
			Panel_Nickname.SetValidate(_type);
			openPanel(Panel_Nickname);
		}
	}
#endregion
	
#region Data Loading
	public void OpenDataLoadingPanel()
	{
		if(m_hasOpenedPanel == false)
		{
			openPanel(Panel_DataLoading);
		}
	}
#endregion
	
#region DiscardNetwork
	public void OpenDiscardNetworkPanel()
	{
		if(m_hasOpenedPanel == false)
		{
			openPanel(Panel_DiscardNetwork);
		}
	}
#endregion
	
#region warning
	public void OpenWarningPanel(string _message="")
	{
		Panel_Warning.SetAddedMessage(_message);
		if(m_hasOpenedPanel)
		{
			// The warning panel replaces any open panel, and unhooking that panel's close listener
			// keeps its later close from clearing the flag the warning panel now holds.
			m_openedPanel.RemoveEventListener("close", onClosePanel);
		}
		openPanel(Panel_Warning);
	}
#endregion
	
#region MessagePopup
	public void OpenMessagePopupPanel(string _message, string _title, bool _isOnlyConfirm = false)
	{
		if(m_hasOpenedPanel == false)
		{
			Panel_MessagePopup.AddEventListener("confirm", onEvent);
			Panel_MessagePopup.AddEventListener("cancel", onEvent);
			Panel_MessagePopup.SetMessage(_message, _title, _isOnlyConfirm, false);
			
			openPanel(Panel_MessagePopup);
		}
	}
#endregion
	
#region logo
	public void OpenLogoPanel()
	{
		if(m_hasOpenedPanel == false)
		{
			openPanel(Panel_Logo);
		}
	}
#endregion

#region Account
	public void OpenAccountPanel(bool _showRegistration = false)
	{
		if(m_hasOpenedPanel == false)
		{
			// True selects tab 0 and false selects tab 1.
			Panel_Account.SetTabIndex(_showRegistration ? 0 : 1);
			openPanel(Panel_Account);
		}
	}

#endregion

	public bool HasOpenedPanel()
	{
		return m_hasOpenedPanel;
	}
	
#region Private Functions
	private void initialize()
	{
		m_hasOpenedPanel = false;
		
		if(Panel_Account == null)
		{
			// When no account panel is assigned, one is loaded from Resources, instantiated and
			// parented under this object.
			Panel_Account = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Panels/Panel_Account")) as GameObject).GetComponent<AccountPanel>();
			Panel_Account.transform.parent = gameObject.transform;
		}
		
		
		// All eight panels are activated here, before any of them is brought in.
		Panel_Blind.gameObject.SetActive(true);
		Panel_Nickname.gameObject.SetActive(true);
		Panel_DataLoading.gameObject.SetActive(true);
		Panel_DiscardNetwork.gameObject.SetActive(true);
		Panel_Warning.gameObject.SetActive(true);
		Panel_MessagePopup.gameObject.SetActive(true);
		Panel_Logo.gameObject.SetActive(true);
		Panel_Account.gameObject.SetActive(true);
	}
	
	private void openPanel(BasePanel _panel)
	{
		m_hasOpenedPanel = true;
		m_openedPanel = _panel;
		m_openedPanel.AddEventListener("close", onClosePanel);
		m_openedPanel.AddEventListener("opened", onEvent);
		m_openedPanel.AddEventListener("update", onEvent);
		m_openedPanel.AddEventListener("change", onEvent);
		
		m_openedPanel.BringIn();
		
		DispatchEvent(new BaseEvent("open", this.gameObject));
	}
	
	private void onClosePanel(BaseEvent _event)
	{
		m_openedPanel.RemoveEventListener("close", onClosePanel);
		
		m_hasOpenedPanel = false;
		
		DispatchEvent(new BaseEvent("close", gameObject));
	}

	private void onEvent(BaseEvent _event)
	{
		// Each forwarded listener fires once, removing itself for this event type before the event
		// is dispatched unchanged to this manager's own listeners.
		m_openedPanel.RemoveEventListener(_event.GetEventType(), onEvent);
		
		DispatchEvent(_event);
	}
#endregion
}
