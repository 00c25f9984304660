/*
 * Keeps at most one world-map panel open at a time and forwards its events to this dispatcher's
 * listeners. Each Open method prepares a panel and passes it to openPanel, which records it as the
 * current panel, subscribes to its close and opened events and brings it in. Most Open methods do
 * nothing while another panel is open. A few instead store a name in m_nextOpeningPanelName and
 * dismiss the current panel; onClosePanel runs on that panel's close event, frees the slot and
 * then opens the queued panel. The help panel has its own flag and can come in over another panel.
 */
using UnityEngine;


public class WorldMapPanelManager : DispatcherObject
{
	#region CONSTANT
	/// <summary>
	/// Keys stored in m_nextOpeningPanelName. onClosePanel compares the stored name against them to
	/// choose which panel to open after the current one closes, and any other non-empty value is
	/// cleared without opening anything.
	/// </summary>
	public const string PANEL_ACHIEVEMENT		 = "achievement";
	public const string PANEL_GACHA 			= "gacha";
	public const string PANEL_SHOP 				= "shop";
	public const string PANEL_NAME_WARNING 		= "warning";
	public const string PANEL_MESSAGE			= "message";
	public const string PANEL_OPTION			= "option";
	public const string PANEL_CUT_SCENE			= "cutscene";
	public const string PANEL_DISCARD_NETWORK	= "discard network";
	public const string PANEL_RUNE				= "rune";
	#endregion
	/// <summary>
	/// Panels left unassigned here are loaded from Resources in initialize. Panels that have no
	/// loader there, such as Panel_Blind, Panel_Quit, Panel_Warning and Panel_Notice, must be
	/// assigned, because initialize reads gameObject on every one of them.
	/// </summary>
	public BasePanel 					Panel_Achievement;
	public BasePanel 					Panel_CompensationGuide;
	public BasePanel 					Panel_CutScene;
	public BasePanel 					Panel_FailedGuide;
	public FriendPanel 					Panel_Friend;
	public GachaPanel 					Panel_Gacha;
	public HelpPanel					Panel_Help;
	public LetterPanel					Panel_Letter;
	public LevelUpPanel					Panel_LevelUp;
	public BasePanel 					Panel_Loading;
	public BasePanel 					Panel_Option;
	public RoulettePanel				Panel_Roulette;
	public StageSelectPanel				Panel_StageSelect;
	public TutorialMessagePanel			Panel_TutorialMessage;
	public EventShopPanel				Panel_EventShop;
	public CharacterInfoPanel			Panel_CharacterInfo;
	public DailyQuestPanel				Panel_DailyQuest;
	public ShopPanel					Panel_Shop;
	public GameStartPanel				Panel_GameStart;
	public InfinityGameStartPanel		Panel_InfinityStart;
	public BasePanel					Panel_Coupon;
	public BasePanel					Panel_DataLoading;
	public BasePanel					Panel_Blind;
	public QuitPanel					Panel_Quit;
	public FriendsWarningPanel			Panel_FriendsWarning;
	public WebViewPanel					Panel_WebView;
	public DiscardNetworkPanel			Panel_DiscardNetwork;
	public WarningPanel					Panel_Warning;
	public MessagePopupPanel			Panel_MessagePopup;
	public BasePanel					Panel_FriendInfo;
	public CharacterUnlockAlarmPanel	Panel_UnlockPanel;
	public NoticePanel					Panel_Notice;

	/// <summary>
	/// Set by openPanel and cleared by onClosePanel. Nearly every Open method checks it before
	/// doing anything. m_openedPanel still holds the last panel after a close.
	/// </summary>
	bool					m_hasOpenedPanel;
	/// <summary>
	/// Help has its own flag, set in OpenHelpPanel and cleared in onCloseHelpPanel, so it neither
	/// blocks nor is blocked by the main panel slot.
	/// </summary>
	bool					m_hasOpenedHelpPanel;
	/// <summary>
	/// Name of the panel to open after the current one closes, or empty when nothing is queued. The
	/// queuing Open methods and onCancelToShopPanel set it, and the end of onClosePanel consumes
	/// and resets it.
	/// </summary>
	string					m_nextOpeningPanelName;
	BasePanel				m_openedPanel;


	#region UNITY EVENT FUNCTIONS
	/// <summary>
	/// Panels are created and activated here in Awake, so they exist before Start methods elsewhere
	/// can call the Open methods.
	/// </summary>
	public override void Awake ()
	{
		base.Awake ();
		initialize ();
	}
	void Start ()
	{
	}

	void Update ()
	{
	}
	#endregion

	/// <summary>
	/// Sends the current panel down the normal close path. The close listener is re-added first
	/// because OpenStartStagePanel removes it for tutorials. Without it, onClosePanel would not run
	/// and the slot would stay marked as open.
	/// </summary>
	public void ClosePanel()
	{
		if(m_hasOpenedPanel)
		{
			if(!m_openedPanel.HasEventListener("close", onClosePanel))
				m_openedPanel.AddEventListener("close", onClosePanel);
			m_openedPanel.Dismiss();
		}
	}

	// Enable Panel
	public void OpenLoadingPanel()
	{
		if(!m_hasOpenedPanel)
			openPanel(Panel_Loading);
	}

	public void OpenDataLoadingPanel()
	{
		if(!m_hasOpenedPanel)
			openPanel(Panel_DataLoading);
	}
	
	public void OpenBlindPanel()
	{
		if(!m_hasOpenedPanel)
			openPanel(Panel_Blind);
	}
	
	/// <summary>
	/// The tab is set after openPanel. A negative _tabIndex leaves the shop on whatever tab it
	/// already shows.
	/// </summary>
	public void OpenShopPanel(int _tabIndex=0)
	{
		if(!m_hasOpenedPanel)
		{
			// Hides the user's experience percent text while the shop is up. onClosePanel shows it
			// again whenever any panel closes.
			WorldMapGUIManager.Instance.Indicator_User.GUIText_ExpPercent.SetVisible(false);
			openPanel(Panel_Shop);
			if(_tabIndex >= 0)
				Panel_Shop.SetTabIndex(_tabIndex);
		}
	}
	
	public void OpenQuitPanel()
	{
		if(!m_hasOpenedPanel)
		{
			// onEvent forwards the answer and then removes this listener, so it fires once per
			// open.
			Panel_Quit.AddEventListener(SelectEvent.ANSWER, onEvent);
			openPanel(Panel_Quit);
		}
	}

	public void OpenAchievementPanel()
	{
		if(!m_hasOpenedPanel)
			openPanel(Panel_Achievement);
	}

	public void OpenCharacterPanel(bool _isClothTab=true)
	{
		if(!m_hasOpenedPanel)
		{
			// true selects tab 1 and false selects tab 0. OpenRunePanel uses tab 2 of the same
			// panel.
			int tabIndex = 0;
			if(_isClothTab)
				tabIndex = 1;
			Panel_CharacterInfo.SetTabIndex(tabIndex);
			WorldMapGUIManager.Instance.Indicator_User.GUIText_ExpPercent.SetVisible(false);
			// A cancel here goes to onCancelToShopPanel, which dismisses this panel and queues the
			// shop, to open on tab 1.
			Panel_CharacterInfo.AddEventListener("cancel", onCancelToShopPanel);
			openPanel(Panel_CharacterInfo);
		}
	}

	public void OpenOptionPanel()
	{
		if(!m_hasOpenedPanel)
			openPanel(Panel_Option);
	}
	
	public void OpenLetterPanel(bool _istutorial=false)
	{
		if(!m_hasOpenedPanel)
		{
			Panel_Letter.CheckTutorial(_istutorial);
			openPanel(Panel_Letter);
		}
	}

	public void OpenGachaPanel()
	{
		if(!m_hasOpenedPanel)
		{
			Panel_Gacha.AddEventListener("cancel", onCancelToShopPanel);
			openPanel(Panel_Gacha);
		}
	}

	public void OpenStartStagePanel( int _stageID, bool _isTutorial=false )
	{
		if(!m_hasOpenedPanel == true )
		{
			Panel_GameStart.SetStageInfo( _stageID, _isTutorial );
			// Once a game starts, onGameStart removes the game start and cancel listeners from
			// both start panels.
			Panel_GameStart.AddEventListener("game start", onGameStart);
			Panel_GameStart.AddEventListener("cancel", onCancelToShopPanel);
			openPanel(Panel_GameStart);

			// The close listener is removed for tutorials. If the panel then dismisses itself,
			// m_hasOpenedPanel stays true until ClosePanel re-adds the listener and dismisses it.
			if( _isTutorial == true ) 
			{
				m_openedPanel.RemoveEventListener("close", onClosePanel);			
			}
		}
	}

	public void OpenStartInfinityPanel()
	{
		if(!m_hasOpenedPanel)
		{
			Panel_InfinityStart.AddEventListener("game start", onGameStart);
			Panel_InfinityStart.AddEventListener("cancel", onCancelToShopPanel);
			openPanel(Panel_InfinityStart);
		}
	}

	public void OpenRoulettePanel( SelveLin.RewardInfo _rewardInfo )
	{
		if(!m_hasOpenedPanel == true )
		{
			Panel_Roulette.SetRewardInfo( _rewardInfo );
			openPanel(Panel_Roulette);
		}
	}

	public void OpenFriendPanel()
	{
		if(!m_hasOpenedPanel)
			openPanel(Panel_Friend);
	}

	public void OpenWebView(string _url)
	{
		if(!m_hasOpenedPanel == true )
		{
			// Extra GUI texts are hidden for the web view. onClosePanel restores them when the web
			// view is the panel that closes.
			WorldMapGUIManager.Instance.SetVisibleExtraGUITexts(false);
			Panel_WebView.SetURL( _url );
			openPanel(Panel_WebView);
		}
	}

	public void OpenCompensationGuidePanel()
	{
		if(!m_hasOpenedPanel)
			openPanel(Panel_CompensationGuide);
	}

	public void OpenDailyQuestPanel()
	{
		if(!m_hasOpenedPanel)
			openPanel(Panel_DailyQuest);
	}

	public void OpenStageSelect()
	{
		if( !m_hasOpenedPanel )
		{
			Panel_StageSelect.AddEventListener("selected", onEvent);
			openPanel(Panel_StageSelect);
		}
	}

	/// <summary>
	/// Unlike most Open methods, this one does not give up when a panel is open. It queues itself
	/// and dismisses the current panel, and onClosePanel calls it again once the slot is free.
	/// </summary>
	public void OpenDiscardNetwork()
	{
		if(!m_hasOpenedPanel)
			openPanel(Panel_DiscardNetwork);
		else
		{
			m_nextOpeningPanelName = PANEL_DISCARD_NETWORK;
			m_openedPanel.Dismiss();
		}
	}

	public void OpenCutScene()
	{
		if(!m_hasOpenedPanel)
		{
			// The text UI group is switched off for the cut scene, and onClosePanel turns it back
			// on.
			WorldMapGUIManager.Instance.UIGroup_Text.SetActive(false);
			openPanel(Panel_CutScene);
		}
	}

	/// <summary>
	/// The queued name opens the cut scene once the current panel closes. The one-shot opened
	/// handler then queues the option panel for when the cut scene closes. If no panel is open,
	/// ClosePanel does nothing and the name stays queued until some later close.
	/// </summary>
	public void OpenCutSceneFromOption()
	{
		m_nextOpeningPanelName = PANEL_CUT_SCENE;
		Panel_CutScene.AddEventListener("opened", onOpenedCutScenePanelFromOption);
		ClosePanel();
	}

	public void OpenWarningPanel(string _message="")
	{
		if(!m_hasOpenedPanel)
		{
			Panel_Warning.SetAddedMessage(_message);
			openPanel(Panel_Warning);
		}
		else
		{
			// The message argument is not kept on this path: the queued reopen calls
			// OpenWarningPanel with its empty default.
			m_nextOpeningPanelName = PANEL_NAME_WARNING;
			m_openedPanel.Dismiss();
		}
	}

	public void OpenLevelUpPanel( int _rewardID, int _rewardCount=1 )
	{
		if(!m_hasOpenedPanel)
		{
			Panel_LevelUp.SetInfo( _rewardID, _rewardCount );
			openPanel(Panel_LevelUp);
		}
	}
	
	public void OpenUnlockPopupPanel( string _unlockItemName )
	{
		if(!m_hasOpenedPanel)
		{
			Panel_UnlockPanel.SetUnlockItemName(_unlockItemName);
			openPanel(Panel_UnlockPanel);
		}
	}

	public void OpenFailedGuidePanel()
	{
		if(!m_hasOpenedPanel)
		{
			Panel_FailedGuide.AddEventListener("change", onEvent);
			Panel_FailedGuide.AddEventListener("update", onEvent);
			openPanel(Panel_FailedGuide);
		}
	}

	/// <summary>
	/// The message is stored on the popup before the open check. When a panel is already open,
	/// onClosePanel can then read it back through GetMessage, GetTitle and IsOnlyConfirm and reopen
	/// the popup with the same content.
	/// </summary>
	public void OpenMessagePopupPanel( string _message, string _title="", bool _isOnlyConfirm = false )
	{
		Panel_MessagePopup.SetMessage(_message, _title, _isOnlyConfirm, false);

		if(!m_hasOpenedPanel)
		{
			// onEvent removes each of these listeners after it fires once, and onClosePanel
			// removes any that are left.
			Panel_MessagePopup.AddEventListener("confirm", onEvent);
			Panel_MessagePopup.AddEventListener("cancel", onEvent);
			openPanel(Panel_MessagePopup);
		}
		else
		{
			m_nextOpeningPanelName = PANEL_MESSAGE;
			m_openedPanel.Dismiss();
		}
	}

	/// <summary>
	/// Bypasses openPanel and the main slot. It brings the help panel in directly, even over an
	/// open panel, and refuses a second open until onCloseHelpPanel clears the flag.
	/// </summary>
	public void OpenHelpPanel()
	{
		if( !m_hasOpenedHelpPanel )
		{
			SelveLin.PanelType type = SelveLin.PanelType.Main;
			if( m_hasOpenedPanel == true )
			{
			}

			Panel_Help.AddEventListener("close", onCloseHelpPanel);
			Panel_Help.SetPanelType( type );
			Panel_Help.BringIn();

			m_hasOpenedHelpPanel = true;
		}
	}

	public void OpenNoticePanel( string _message, string _url="" )
	{
		if( !m_hasOpenedPanel )
		{
			Panel_Notice.SetMessage(_message, _url);
			openPanel(Panel_Notice);
		}
	}

	/// <summary>
	/// -1 keeps the event shop on its current page. Any other index is passed to SetPage before the
	/// shop opens.
	/// </summary>
	public void OpenEventShopPanel(int _pageIndex=-1)
	{
		if( !m_hasOpenedPanel == true )
		{
			if(_pageIndex != -1)
				Panel_EventShop.SetPage(_pageIndex);

			openPanel(Panel_EventShop);
		}
	}

	/// <summary>
	/// Opens tab 2 of the character info panel, turns off the rune alarm button and hides the whole
	/// user indicator. When a panel is already open, it queues itself the same way
	/// OpenDiscardNetwork does.
	/// </summary>
	public void OpenRunePanel()
	{
		if(!m_hasOpenedPanel)
		{
			Panel_CharacterInfo.AddEventListener("cancel", onCancelToShopPanel);
			WorldMapGUIManager.Instance.Indicator_User.GUIText_ExpPercent.SetVisible(false);
			Panel_CharacterInfo.SetTabIndex(2); // Rune Panel
			openPanel(Panel_CharacterInfo);
			WorldMapGUIManager.Instance.Selector_Character.TurnOffAlarmRuneButton();
			WorldMapGUIManager.Instance.Indicator_User.SetVisible(false);
		}
		else
		{
			m_nextOpeningPanelName = PANEL_RUNE;
			m_openedPanel.Dismiss();
		}
	}

	public void OpenCouponPanel()
	{
		if( !m_hasOpenedPanel )
			openPanel(Panel_Coupon);
	}

	public void SetLoadingPercent( float _percent )
	{
		// Works only while the loading panel is the open one, so progress sent at any other time
		// is dropped.
		if(m_hasOpenedPanel && m_openedPanel == Panel_Loading )
			(m_openedPanel as LoadingPanel).SetPercent( _percent );
	}

	// Get Functions
	public bool HasOpenedPanel(){return m_hasOpenedPanel;}
	public bool HasOpenedHelpPanel(){return m_hasOpenedHelpPanel;}

	public bool IsCharacterShowing()
	{
		bool isShow = false;

		return isShow;
	}
	#region PRIVATE_METHOD
	/// <summary>
	/// Each unassigned panel is instantiated from its prefab under Resources/Prefabs/Panels and
	/// parented to this object. The prefab name matches the field except for Panel_GameStart, which
	/// loads Panel_StageGameStart, and Panel_InfinityStart, which loads Panel_InfinityGameStart.
	/// </summary>
	void initialize()
	{
		m_hasOpenedPanel = false;
		m_hasOpenedHelpPanel = false;

		if(Panel_Achievement == null)
		{
			Panel_Achievement = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Achievement")) as GameObject).GetComponent<BasePanel>();
			Panel_Achievement.transform.parent = this.gameObject.transform;
		}

		if(Panel_CompensationGuide == null)
		{
			Panel_CompensationGuide = (Instantiate(Resources.Load("Prefabs/Panels/Panel_CompensationGuide")) as GameObject).GetComponent<BasePanel>();
			Panel_CompensationGuide.transform.parent = this.gameObject.transform;
		}

		if(Panel_CutScene == null)
		{
			Panel_CutScene = (Instantiate(Resources.Load("Prefabs/Panels/Panel_CutScene")) as GameObject).GetComponent<BasePanel>();
			Panel_CutScene.transform.parent = this.gameObject.transform;
		}

		if(Panel_FailedGuide == null)
		{
			Panel_FailedGuide = (Instantiate(Resources.Load("Prefabs/Panels/Panel_FailedGuide")) as GameObject).GetComponent<BasePanel>();
			Panel_FailedGuide.transform.parent = this.gameObject.transform;
		}

		if(Panel_Friend == null)
		{
			Panel_Friend = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Friend")) as GameObject).GetComponent<FriendPanel>();
			Panel_Friend.transform.parent = this.gameObject.transform;
		}

		if(Panel_Gacha == null)
		{
			Panel_Gacha = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Gacha")) as GameObject).GetComponent<GachaPanel>();
			Panel_Gacha.transform.parent = this.gameObject.transform;
		}

		if(Panel_Help == null)
		{
			Panel_Help = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Help")) as GameObject).GetComponent<HelpPanel>();
			Panel_Help.transform.parent = this.gameObject.transform;
		}
		
		if(Panel_Letter == null)
		{
			Panel_Letter = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Letter")) as GameObject).GetComponent<LetterPanel>();
			Panel_Letter.transform.parent = this.gameObject.transform;
		}

		if(Panel_LevelUp == null)
		{
			Panel_LevelUp = (Instantiate(Resources.Load("Prefabs/Panels/Panel_LevelUp")) as GameObject).GetComponent<LevelUpPanel>();
			Panel_LevelUp.transform.parent = this.gameObject.transform;
		}

		if(Panel_Loading == null)
		{
			Panel_Loading = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Loading")) as GameObject).GetComponent<BasePanel>();
			Panel_Loading.transform.parent = this.gameObject.transform;
		}
		
		if(Panel_Option == null)
		{
			Panel_Option = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Option")) as GameObject).GetComponent<BasePanel>();
			Panel_Option.transform.parent = this.gameObject.transform;
		}

		if(Panel_Roulette == null)
		{
			Panel_Roulette = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Roulette")) as GameObject).GetComponent<RoulettePanel>();
			Panel_Roulette.transform.parent = this.gameObject.transform;
		}

		if(Panel_StageSelect == null)
		{
			Panel_StageSelect = (Instantiate(Resources.Load("Prefabs/Panels/Panel_StageSelect")) as GameObject).GetComponent<StageSelectPanel>();
			Panel_StageSelect.transform.parent = this.gameObject.transform;
		}

		if(Panel_TutorialMessage == null)
		{
			Panel_TutorialMessage = (Instantiate(Resources.Load("Prefabs/Panels/Panel_TutorialMessage")) as GameObject).GetComponent<TutorialMessagePanel>();
			Panel_TutorialMessage.transform.parent = this.gameObject.transform;
		}

		if(Panel_EventShop == null)
		{
			Panel_EventShop = (Instantiate(Resources.Load("Prefabs/Panels/Panel_EventShop")) as GameObject).GetComponent<EventShopPanel>();
			Panel_EventShop.transform.parent = this.gameObject.transform;
		}

		if(Panel_CharacterInfo == null)
		{
			Panel_CharacterInfo = (Instantiate(Resources.Load("Prefabs/Panels/Panel_CharacterInfo")) as GameObject).GetComponent<CharacterInfoPanel>();
			Panel_CharacterInfo.transform.parent = this.gameObject.transform;
		}

		if(Panel_DailyQuest == null)
		{
			Panel_DailyQuest = (Instantiate(Resources.Load("Prefabs/Panels/Panel_DailyQuest")) as GameObject).GetComponent<DailyQuestPanel>();
			Panel_DailyQuest.transform.parent = this.gameObject.transform;
		}

		if(Panel_Shop == null)
		{
			Panel_Shop = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Shop")) as GameObject).GetComponent<ShopPanel>();
			Panel_Shop.transform.parent = this.gameObject.transform;
		}

		if(Panel_GameStart == null)
		{
			Panel_GameStart = (Instantiate(Resources.Load("Prefabs/Panels/Panel_StageGameStart")) as GameObject).GetComponent<GameStartPanel>();

			Panel_GameStart.transform.parent = this.gameObject.transform;
		}

		if(Panel_InfinityStart == null)
		{
			Panel_InfinityStart = (Instantiate(Resources.Load("Prefabs/Panels/Panel_InfinityGameStart")) as GameObject).GetComponent<InfinityGameStartPanel>();

			Panel_InfinityStart.transform.parent = this.gameObject.transform;
		}

		if(Panel_Coupon == null)
		{
			Panel_Coupon = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Coupon")) as GameObject).GetComponent<BasePanel>();
			Panel_Coupon.transform.parent = this.gameObject.transform;
		}

		// Every panel object is activated here, whether it came from the scene or from the loader
		// above.
		Panel_Blind.gameObject.SetActive(true);
		Panel_DataLoading.gameObject.SetActive(true);
		Panel_MessagePopup.gameObject.SetActive(true);
		Panel_Achievement.gameObject.SetActive(true);
		Panel_CompensationGuide.gameObject.SetActive(true);
		Panel_CutScene.gameObject.SetActive(true);
		Panel_FailedGuide.gameObject.SetActive(true);
		Panel_Friend.gameObject.SetActive(true);
		Panel_Gacha.gameObject.SetActive(true);
		Panel_Help.gameObject.SetActive(true);
		Panel_Letter.gameObject.SetActive(true);
		Panel_LevelUp.gameObject.SetActive(true);
		Panel_Loading.gameObject.SetActive(true);
		Panel_Option.gameObject.SetActive(true);
		Panel_Roulette.gameObject.SetActive(true);
		Panel_StageSelect.gameObject.SetActive(true);
		Panel_TutorialMessage.gameObject.SetActive(true);
	    Panel_EventShop.gameObject.SetActive(true);
		Panel_CharacterInfo.gameObject.SetActive(true);
		Panel_DailyQuest.gameObject.SetActive(true);
		Panel_Shop.gameObject.SetActive(true);
		Panel_GameStart.gameObject.SetActive(true);
		Panel_InfinityStart.gameObject.SetActive(true);
		Panel_Coupon.gameObject.SetActive(true);
		Panel_Quit.gameObject.SetActive(true);
		Panel_WebView.gameObject.SetActive(true);
		Panel_DiscardNetwork.gameObject.SetActive(true);
		Panel_FriendsWarning.gameObject.SetActive(true);
		Panel_Warning.gameObject.SetActive(true);
		Panel_FriendInfo.gameObject.SetActive(true);
		Panel_UnlockPanel.gameObject.SetActive(true);
		Panel_Notice.gameObject.SetActive(true);

		// Empty means no panel is queued, which is the value onClosePanel tests against.
		m_nextOpeningPanelName = string.Empty;
	}

	/// <summary>
	/// The flag and the current panel are set before BringIn, so any Open call made while this
	/// panel comes in is already refused. The opened event goes to onEvent, which forwards it and
	/// then drops that listener. The final dispatch tells this manager's listeners that a panel
	/// opened.
	/// </summary>
	void openPanel(BasePanel _panel)
	{
		m_hasOpenedPanel = true;
		m_openedPanel = _panel;

		m_openedPanel.AddEventListener("close", onClosePanel);
		m_openedPanel.AddEventListener("opened", onEvent);
		m_openedPanel.BringIn();

		DispatchEvent(new BaseEvent("open", this.gameObject));
	}
	#endregion

	#region CALLBACK_METHOD
	void onCloseHelpPanel(BaseEvent _event)
	{
		// Clears only the help flag and leaves the main slot untouched.
		Panel_Help.RemoveEventListener("close", onCloseHelpPanel);
		m_hasOpenedHelpPanel = false;
	}

	/// <summary>
	/// Runs on the current panel's close event. It undoes what the matching Open method changed,
	/// such as extra listeners and hidden GUI. It then shows the experience text again, frees the
	/// slot and dispatches close before any queued panel opens, so listeners see close and then
	/// open.
	/// </summary>
	void onClosePanel(BaseEvent _event)
	{
		if( m_openedPanel == Panel_StageSelect )
			m_openedPanel.RemoveEventListener("selected", onEvent);
		else if( m_openedPanel == Panel_CutScene )
			WorldMapGUIManager.Instance.UIGroup_Text.SetActive(true);
		else if( m_openedPanel == Panel_WebView )
			WorldMapGUIManager.Instance.SetVisibleExtraGUITexts(true);
		else if( m_openedPanel == Panel_FailedGuide )
		{
			m_openedPanel.RemoveEventListener("update", onEvent);
			m_openedPanel.RemoveEventListener("change", onEvent);
		}
		else if( m_openedPanel == Panel_MessagePopup )
		{
			m_openedPanel.RemoveEventListener("confirm", onEvent);
			m_openedPanel.RemoveEventListener("cancel", onEvent);
		}

		WorldMapGUIManager.Instance.Indicator_User.GUIText_ExpPercent.SetVisible(true);

		m_openedPanel.RemoveEventListener("close", onClosePanel);
		m_hasOpenedPanel = false;

		DispatchEvent(new BaseEvent("close", this.gameObject));

		// Check if opening another panel
		if( m_nextOpeningPanelName != string.Empty )
		{
			if(m_nextOpeningPanelName == PANEL_ACHIEVEMENT)
				OpenAchievementPanel();
			else if(m_nextOpeningPanelName == PANEL_GACHA)
				OpenGachaPanel();
			else if(m_nextOpeningPanelName == PANEL_SHOP)
				OpenShopPanel(1);
			else if(m_nextOpeningPanelName == PANEL_NAME_WARNING)
				OpenWarningPanel();
			else if(m_nextOpeningPanelName == PANEL_MESSAGE)
				OpenMessagePopupPanel(Panel_MessagePopup.GetMessage(), Panel_MessagePopup.GetTitle(), Panel_MessagePopup.IsOnlyConfirm());
			else if(m_nextOpeningPanelName == PANEL_CUT_SCENE)
				OpenCutScene();
			else if(m_nextOpeningPanelName == PANEL_OPTION)
				OpenOptionPanel();
			else if(m_nextOpeningPanelName == PANEL_DISCARD_NETWORK)
				OpenDiscardNetwork();
			else if(m_nextOpeningPanelName == PANEL_RUNE)
				OpenRunePanel();

			m_nextOpeningPanelName = string.Empty;
		}
	}

	/// <summary>
	/// One-shot handler that removes itself and queues the option panel to follow the cut scene.
	/// </summary>
	void onOpenedCutScenePanelFromOption(BaseEvent _event)
	{
		Panel_CutScene.RemoveEventListener("opened", onOpenedCutScenePanelFromOption);
		m_nextOpeningPanelName = PANEL_OPTION;
	}

	void onGameStart(BaseEvent _event)
	{
		// Forwards the game start event and then detaches the start and cancel handlers from both
		// start panels, whichever one was open. The close listener stays in place, so onClosePanel
		// still runs.
		DispatchEvent(_event);
		Panel_GameStart.RemoveEventListener("game start", onGameStart);
		Panel_GameStart.RemoveEventListener("cancel", onCancelToShopPanel);
		Panel_InfinityStart.RemoveEventListener("game start", onGameStart);
		Panel_InfinityStart.RemoveEventListener("cancel", onCancelToShopPanel);
	}

	void onCancelToShopPanel(BaseEvent _event)
	{
		// On either start panel, the game start listener is removed before closing. The cancel
		// event is then forwarded, the shop is queued and the current panel is dismissed, so
		// onClosePanel opens the shop on tab 1.
		if(m_openedPanel == Panel_GameStart || m_openedPanel == Panel_InfinityStart)
		{
			m_openedPanel.RemoveEventListener("game start", onGameStart);
		}
		DispatchEvent(_event);
		m_nextOpeningPanelName = PANEL_SHOP;
		m_openedPanel.Dismiss();
	}

	void onEvent(BaseEvent _event)
	{
		// Forwards any panel event to this manager's listeners. Event types other than selection,
		// prev and next are treated as one-shot, and their listener is removed from the current
		// panel. Those three stay subscribed, so each one is forwarded every time it fires.
		if(	_event.GetEventType() != "selection" &&
			_event.GetEventType() != "prev" &&
			_event.GetEventType() != "next" )
		{
			m_openedPanel.RemoveEventListener(_event.GetEventType(), onEvent);
		}
		DispatchEvent(_event);
	}
	#endregion
}
