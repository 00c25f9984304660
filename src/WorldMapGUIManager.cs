using System;
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

/// <summary>
/// The root of WorldMapScene. On entry it plays the world map's BGM and loads the data tables
/// (DBManager) behind the loading panel, then shows the home screen from UserDataManager: the
/// user indicator, the gold, diamond and hourglass counters, the VIP board, the hero viewer and
/// the mode selector. Then it opens, one after another, what the account holds for this entry:
/// the cut scene of a new account, the daily roulette and the notices. The menu buttons open
/// their panels; the mode selector leads to the stage select and the start panels, whose "game
/// start" sends the start packet and loads GameScene. The back key with no panel open asks to
/// quit.
/// </summary>
public class WorldMapGUIManager : DispatcherObject
{
	public static WorldMapGUIManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Looked up lazily in the scene; stays null outside WorldMapScene.
				m_instance = FindObjectOfType<WorldMapGUIManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static WorldMapGUIManager m_instance;

	private const string BGM_NAME = "BGM_WorldMap";
	private const string NEXT_SCENE = "GameScene";
	private const string PACKET_GAME_START = "tSetGameStart";

	public WorldMapPanelManager PopupPanelManager;
	public UserIndicator Indicator_User;
	public VIPIndicator Indicator_VIP;
	public CharacterSelector Selector_Character;
	public GameSelector Selector_Game;
	public WorldMapGoodsCounter Counter_Gold;
	public WorldMapGoodsCounter Counter_Diamond;
	public WorldMapGoodsCounter Counter_Star;
	public GameObject UIGroup_Text;

	// The menus.
	public BaseUIButton Button_Shop;
	public BaseUIButton Button_Gacha;
	public AlarmableUIButton Button_Letter;
	public AlarmableUIButton Button_Friend;
	public BaseUIButton Button_Achievement;
	public BaseUIButton Button_Option;
	public BaseUIButton Button_DailyQuest;
	public BaseUIButton Button_EventShop;
	public BaseUIButton Button_Coupon;
	public BaseUIButton Button_Help;

	private GameMode m_selectedMode;
	private int m_selectedZone;
	private int m_selectedStage;

	private bool m_isHomeShown;
	// What opens when the open panel has closed: the entry's panels, or the panel a choice leads to.
	private Queue<Action> m_nextOpenList = new Queue<Action>();

//=========================================================
// Common Interface
//---------------------------------------------------------
	private void Start()
	{
		m_isHomeShown = false;
		m_selectedMode = GameDataManager.Instance.Mode;
		m_selectedZone = GameDataManager.Instance.ZoneNumber;
		m_selectedStage = GameDataManager.Instance.StageNumber;

		SoundManager.Instance.PlayBGM(BGM_NAME);

		PopupPanelManager.AddEventListener("close", onClosePanel);
		PopupPanelManager.AddEventListener(BaseEvent.SELECTED, onSelectedStage);
		PopupPanelManager.AddEventListener("game start", onGameStart);
		PopupPanelManager.AddEventListener(SelectEvent.ANSWER, onAnswerQuit);
		PopupPanelManager.AddEventListener("change", onFailedGuide);
		PopupPanelManager.AddEventListener("update", onFailedGuide);
		PopupPanelManager.Panel_CharacterInfo.AddEventListener("close", onCloseCharacterInfo);

		Selector_Game.AddEventListener(BaseEvent.SELECTED, onSelectedGameMode);
		Selector_Game.AddEventListener(BaseEvent.START, onSelectedGameMode);
		Selector_Game.Button_RankGuide.AddEventListener(BaseEvent.SELECTED, onSelectedMenu);
		Selector_Character.AddEventListener("prev", onChangeCharacter);
		Selector_Character.AddEventListener("next", onChangeCharacter);
		Indicator_VIP.AddEventListener(BaseEvent.SELECTED, onSelectedMenu);

		foreach (BaseUIButton button in getMenuButtons())
			button.AddEventListener(BaseEvent.SELECTED, onSelectedMenu);

		setVisibleHome(false);

		StartCoroutine(loadDB());
	}

	private void Update()
	{
		if (m_isHomeShown && Input.GetKeyDown(KeyCode.Escape) && !PopupPanelManager.HasOpenedPanel() && !PopupPanelManager.HasOpenedHelpPanel())
			PopupPanelManager.OpenQuitPanel();
	}

	public override void OnDestroy()
	{
		if (DBManager.Instance != null)
		{
			DBManager.Instance.RemoveEventListener(ProgressEvent.PROGRESS, onProgressDB);
			DBManager.Instance.RemoveEventListener(BaseEvent.COMPLETE, onCompleteDB);
		}
		endRequest();

		base.OnDestroy();
	}

//=========================================================
// public functions
//---------------------------------------------------------
	// Each sets UserDataManager's count and animates its counter by the change.
	public void ChangeGold(int _delta)
	{
		UserDataManager.Instance.SetGoldCount(UserDataManager.Instance.GetGoldCount() + _delta);
		Counter_Gold.ChangeGoods(_delta);
	}

	public void ChangeDiamond(int _delta)
	{
		UserDataManager.Instance.SetDiamondCount(UserDataManager.Instance.GetDiamondCount() + _delta);
		Counter_Diamond.ChangeGoods(_delta);
	}

	public void ChangeStar(int _delta)
	{
		UserDataManager.Instance.SetStarCount(UserDataManager.Instance.GetStarCount() + _delta);
		Counter_Star.ChangeGoods(_delta);
	}

	public void SetLetterButtonAlarm(bool _value)
	{
		Button_Letter.SetAlram(_value, true);
	}

	public void SetFriendButtonAlarm(bool _value)
	{
		Button_Friend.SetAlram(_value, true);
	}

	public void SetSelectedMode(GameMode _mode)
	{
		m_selectedMode = _mode;
	}

	public void SetSelectedZoneAndStage(int _zone, int _stage)
	{
		m_selectedZone = _zone;
		m_selectedStage = _stage;
	}

	/// <summary>
	/// The GUIText overlays (drawn over every panel) are hidden while the web view shows.
	/// </summary>
	public void SetVisibleExtraGUITexts(bool _value)
	{
		Indicator_User.SetVisible(_value);
		Counter_Gold.SetVisible(_value);
		Counter_Diamond.SetVisible(_value);
		Counter_Star.SetVisible(_value);
		Selector_Game.GUIText_InfinityHighScore.SetVisible(_value);
		Selector_Game.GUIText_InfinityRanking.SetVisible(_value);
		Selector_Character.CharacterTooltip.SetVisible(_value);
	}

	/// <summary>
	/// The VIP time left in seconds (tGetVIPExpire), shown in whole days on the VIP board.
	/// </summary>
	public void UpdateVIPExpire(int _remainSeconds)
	{
		UserDataManager.Instance.SetRemainVIPDay((_remainSeconds + 86399) / 86400);
		Indicator_VIP.UpdateVIPExpire();
	}

//=========================================================
// private functions : entry
//---------------------------------------------------------
	private IEnumerator loadDB()
	{
		// The panels start (and reset) in this first frame; the loading panel comes in after them.
		yield return null;

		PopupPanelManager.OpenLoadingPanel();
		DBManager.Instance.AddEventListener(ProgressEvent.PROGRESS, onProgressDB);
		DBManager.Instance.AddEventListener(BaseEvent.COMPLETE, onCompleteDB);
		DBManager.Instance.LoadDB();
	}

	private void showHome()
	{
		UserDataManager user = UserDataManager.Instance;
		LevelInfo levelInfo = DBManager.Instance.GetLevelInfoByLevel(user.GetLevel());
		List<RewardInfo> levelUpList = user.GetLevelUpRewardList();

		// After a run the bar fills by the exp gained, from empty on a level-up.
		int exp = user.GetExp() - levelInfo.AccumulationExp;
		int maxExp = Math.Max(1, levelInfo.Exp);
		int shownExp = (levelUpList.Count > 0) ? 0 : Math.Max(0, exp - user.GetGainedExp());
		Indicator_User.SetLevel(user.GetLevel());
		Indicator_User.SetNickname(user.GetNickName());
		Indicator_User.SetExp(shownExp, maxExp);
		if (exp > shownExp)
			Indicator_User.ChangeExp(exp - shownExp, maxExp);

		Counter_Gold.SetGoods(user.GetGoldCount());
		Counter_Diamond.SetGoods(user.GetDiamondCount());
		Counter_Star.SetGoods(user.GetStarCount());

		SetLetterButtonAlarm(user.GetMailCount() > 0);
		SetFriendButtonAlarm(user.GetFriendRequestCount() > 0);
		// The event shop's ten-pack is sold once.
		if (user.IsTenPackPurchased())
			PopupPanelManager.Panel_EventShop.DisableTenPackPage();

		setVisibleHome(true);
		Indicator_VIP.UpdateVIPExpire();
		Selector_Game.InitializeUI();
		updateCharacter();

		m_isHomeShown = true;

		if (user.IsNewAccount())
		{
			user.SetNewAccount(false);
			m_nextOpenList.Enqueue(PopupPanelManager.OpenCutScene);
		}
		if (user.GetDailyReward().RewardID > 0)
		{
			RewardInfo reward = user.GetDailyReward();
			user.SetDailyReward(new RewardInfo());
			m_nextOpenList.Enqueue(delegate { PopupPanelManager.OpenRoulettePanel(reward); });
		}
		foreach (string[] notice in user.GetNoticeList())
		{
			string[] shown = notice;
			m_nextOpenList.Enqueue(delegate { PopupPanelManager.OpenNoticePanel(shown[0], shown[1]); });
		}
		user.GetNoticeList().Clear();

		showGameResult();
		openNext();
	}

	/// <summary>
	/// Back from a run: the level-up effect and rewards, the characters the run unlocked, and
	/// after a stage not cleared the failed guide.
	/// </summary>
	private void showGameResult()
	{
		UserDataManager user = UserDataManager.Instance;
		if (user.GetLevelUpRewardList().Count > 0)
		{
			// The server mails the level-ups' rewards.
			Selector_Character.ShowLevelUpEffect();
			SetLetterButtonAlarm(true);
		}
		foreach (RewardInfo reward in user.GetLevelUpRewardList())
		{
			RewardInfo shown = reward;
			m_nextOpenList.Enqueue(delegate { PopupPanelManager.OpenLevelUpPanel(shown.RewardID, shown.Count); });
		}
		foreach (int charID in GameDataManager.Instance.LockedCharIDList)
		{
			CharInfo charInfo = DBManager.Instance.GetCharInfoByID(charID);
			if (isUnlocked(charInfo))
				m_nextOpenList.Enqueue(delegate { PopupPanelManager.OpenUnlockPopupPanel(charInfo.Name); });
		}
		GameDataManager.Instance.LockedCharIDList.Clear();
		if (user.IsFailedStage())
		{
			Selector_Character.ShowFailedEffect();
			m_nextOpenList.Enqueue(PopupPanelManager.OpenFailedGuidePanel);
		}
		user.ClearGameResult();
	}

	/// <summary>
	/// A character's unlock condition (CharDB lock type and value), as the cloth panel reads it.
	/// </summary>
	private bool isUnlocked(CharInfo _charInfo)
	{
		UserDataManager user = UserDataManager.Instance;
		switch (_charInfo.UnlockType)
		{
			case CharacterUnlockType.ZoneClear:
				return user.GetClearStageInfo(_charInfo.UnlockValue, 3).StarCount >= DBManager.Instance.GetStageInfoList(_charInfo.UnlockValue, 3).Count;
			case CharacterUnlockType.MinimunLevel:
				return user.GetLevel() >= _charInfo.UnlockValue;
			case CharacterUnlockType.CharacterCount:
				return user.GetCharacterNameList().Count >= _charInfo.UnlockValue;
			case CharacterUnlockType.RuneCount:
				return user.GetUserRuneCount(RuneType.None) >= _charInfo.UnlockValue;
			case CharacterUnlockType.RuneRefineCount:
				return user.GetRuneRefineCount() >= _charInfo.UnlockValue;
		}
		return true;
	}

	private void setVisibleHome(bool _value)
	{
		Indicator_User.SetVisible(_value);
		Counter_Gold.SetVisible(_value);
		Counter_Diamond.SetVisible(_value);
		Counter_Star.SetVisible(_value);
		Selector_Character.SetVisible(_value);
		Selector_Character.SetEnable(_value);
		Selector_Game.SetVisible(_value);
		Selector_Game.SetEnable(_value);
		foreach (BaseUIButton button in getMenuButtons())
			button.SetEnable(_value);
		if (_value == false)
			Indicator_VIP.SetVisible(false);
	}

	/// <summary>
	/// The selected hero in the viewer, with its worn outfit and rune.
	/// </summary>
	private void updateCharacter()
	{
		Selector_Character.UpdateCharacterInfo();

		CharacterName name = UserDataManager.Instance.GetSelectedCharacterName();
		Selector_Character.ChangeShowCharacterByName(name);
		Selector_Character.ChangeCharacterCloth(DBManager.Instance.GetClothInfoByID(UserDataManager.Instance.GetWearingClothIDByCharacter(name)).ImageID);
		Selector_Character.ChangeRune(UserDataManager.Instance.GetWearingRuneInfoByCharacter(name));
	}

	private BaseUIButton[] getMenuButtons()
	{
		return new BaseUIButton[] { Button_Shop, Button_Gacha, Button_Letter, Button_Friend, Button_Achievement, Button_Option,
			Button_DailyQuest, Button_EventShop, Button_Coupon, Button_Help };
	}

	/// <summary>
	/// WorldMapPanelManager opens nothing over an open panel: the open one is closed first and the
	/// next one opens on its "close".
	/// </summary>
	private void openAfterClose(Action _open)
	{
		m_nextOpenList.Enqueue(_open);
		if (PopupPanelManager.HasOpenedPanel())
			PopupPanelManager.ClosePanel();
		else
			openNext();
	}

	private void openNext()
	{
		if (m_nextOpenList.Count > 0 && !PopupPanelManager.HasOpenedPanel())
			m_nextOpenList.Dequeue()();
	}

//=========================================================
// private functions : the game start
//---------------------------------------------------------
	/// <summary>
	/// The choices for GameScene: mode, zone and stage with their waves and enemies, and the
	/// tables the run reads. The start panel has set the friend and the items.
	/// </summary>
	private void fillGameData()
	{
		GameDataManager gameData = GameDataManager.Instance;
		gameData.Mode = m_selectedMode;
		gameData.ZoneNumber = m_selectedZone;
		gameData.StageNumber = m_selectedStage;

		List<StageInfo> waves = (m_selectedMode == GameMode.Stage) ? DBManager.Instance.GetStageInfoList(m_selectedZone, m_selectedStage) : new List<StageInfo>();
		gameData.StageIDList = new int[waves.Count];
		gameData.EnemyIDList = new int[waves.Count];
		gameData.StageInfoList = waves;
		// The endless run meets every enemy in turn.
		gameData.NpcList = (m_selectedMode == GameMode.Stage) ? new Dictionary<int, NPCInfo>() : new Dictionary<int, NPCInfo>(DBManager.Instance.GetNPCList());
		for (int i = 0; i < waves.Count; i++)
		{
			gameData.StageIDList[i] = waves[i].ID;
			gameData.EnemyIDList[i] = waves[i].NPC_ID;
			gameData.NpcList[waves[i].NPC_ID] = DBManager.Instance.GetNPCInfoByID(waves[i].NPC_ID);
		}
		if (waves.Count > 0)
			gameData.FormCount = waves[0].FormCount;

		gameData.ItemList = new Dictionary<int, ItemInfo>(DBManager.Instance.GetItemList());
		gameData.RuneList = new Dictionary<int, RuneInfo>(DBManager.Instance.GetRuneList());
		gameData.ClothList = new Dictionary<int, ClothInfo>(DBManager.Instance.GetClothList());
		gameData.CharList = new Dictionary<int, CharInfo>(DBManager.Instance.GetCharList());
		gameData.NoteList = new Dictionary<int, TileNoteInfo>(DBManager.Instance.GetNoteList());

		gameData.LockedCharIDList.Clear();
		foreach (CharInfo charInfo in gameData.CharList.Values)
			if (!isUnlocked(charInfo))
				gameData.LockedCharIDList.Add(charInfo.ID);
	}

	/// <summary>
	/// A start panel opens with no friend and no item chosen.
	/// </summary>
	private void resetGameChoice()
	{
		GameDataManager gameData = GameDataManager.Instance;
		gameData.UsingItemList.Clear();
		gameData.IsUseFriend = false;
		gameData.IsRandomFriend = false;
		gameData.FriendAccountSeq = string.Empty;
		gameData.FriendNickname = string.Empty;
		gameData.ZoneNumber = m_selectedZone;
		gameData.StageNumber = m_selectedStage;
	}

	private void sendGameStart()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupPanelManager.OpenDiscardNetwork();
			return;
		}

		GameDataManager gameData = GameDataManager.Instance;
		WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.AddEventListener(WebManager.COMPLETE, onCompleteGameStart);
		WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetGameStart(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(),
			gameData.Mode, gameData.ZoneNumber, gameData.StageNumber, CharacterUtility.ConvertCharacterNameToIndex(UserDataManager.Instance.GetSelectedCharacterName()),
			gameData.UsingItemList, gameData.FriendAccountSeq, gameData.IsRandomFriend), false, false);
	}

	private void endRequest()
	{
		if (WebManager.Instance == null)
			return;
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(WebManager.COMPLETE, onCompleteGameStart);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onProgressDB(BaseEvent _event)
	{
		PopupPanelManager.SetLoadingPercent(((ProgressEvent)_event).GetCurrent());
	}

	private void onCompleteDB(BaseEvent _event)
	{
		DBManager.Instance.RemoveEventListener(ProgressEvent.PROGRESS, onProgressDB);
		DBManager.Instance.RemoveEventListener(BaseEvent.COMPLETE, onCompleteDB);
	}

	private void onClosePanel(BaseEvent _event)
	{
		if (m_isHomeShown == false)
		{
			// The loading panel has faded out at 100.
			showHome();
			return;
		}

		openNext();
	}

	/// <summary>
	/// The outfit tab has hidden the hero and the rune tab the user indicator: the home screen shows
	/// them again with the character, outfit and rune now chosen.
	/// </summary>
	private void onCloseCharacterInfo(BaseEvent _event)
	{
		setVisibleHome(true);
		updateCharacter();
	}

	private void onSelectedMenu(BaseEvent _event)
	{
		GameObject target = _event.GetTarget();
		if (target == Button_Shop.gameObject || target == Indicator_VIP.gameObject)
			PopupPanelManager.OpenShopPanel();
		else if (target == Button_Gacha.gameObject)
			PopupPanelManager.OpenGachaPanel();
		else if (target == Button_Letter.gameObject)
			PopupPanelManager.OpenLetterPanel(!UserDataManager.Instance.IsCompleteTutorial());
		else if (target == Button_Friend.gameObject)
			PopupPanelManager.OpenFriendPanel();
		else if (target == Button_Achievement.gameObject)
			PopupPanelManager.OpenAchievementPanel();
		else if (target == Button_Option.gameObject)
			PopupPanelManager.OpenOptionPanel();
		else if (target == Button_DailyQuest.gameObject)
			PopupPanelManager.OpenDailyQuestPanel();
		else if (target == Button_EventShop.gameObject)
			PopupPanelManager.OpenEventShopPanel();
		else if (target == Button_Coupon.gameObject)
			PopupPanelManager.OpenCouponPanel();
		else if (target == Button_Help.gameObject)
			PopupPanelManager.OpenHelpPanel();
		else if (target == Selector_Game.Button_RankGuide.gameObject)
			PopupPanelManager.OpenCompensationGuidePanel();
	}

	private void onSelectedGameMode(BaseEvent _event)
	{
		resetGameChoice();
		if (_event.GetEventType() == BaseEvent.START)
			PopupPanelManager.OpenStartInfinityPanel();
		else
			PopupPanelManager.OpenStageSelect();
	}

	/// <summary>
	/// The stage select's choice: the start panel of the stage's first wave, once the stage
	/// select has closed.
	/// </summary>
	private void onSelectedStage(BaseEvent _event)
	{
		List<StageInfo> waves = DBManager.Instance.GetStageInfoList(m_selectedZone, m_selectedStage);
		if (waves.Count == 0)
			return;

		int stageID = waves[0].ID;
		foreach (StageInfo wave in waves)
			stageID = Math.Min(stageID, wave.ID);

		resetGameChoice();
		openAfterClose(delegate { PopupPanelManager.OpenStartStagePanel(stageID, !UserDataManager.Instance.IsCompleteTutorial()); });
	}

	private void onGameStart(BaseEvent _event)
	{
		fillGameData();
		sendGameStart();
	}

	private void onCompleteGameStart(BaseEvent _event)
	{
		endRequest();

		Hashtable data = WebManager.Instance.GetHashtableResultData();
		int code = WebResultFactory.GetErrorCode(data, PACKET_GAME_START);
		if (data != null && code == 0)
		{
			UserDataManager.Instance.SetPlaySeq(WebResultFactory.CreatePlaySeq(data));
			AccountGoodsInfo goods = WebResultFactory.CreateAccountInfoList(data, PACKET_GAME_START);
			if (goods.Gold >= 0) UserDataManager.Instance.SetGoldCount(goods.Gold);
			if (goods.Diamond >= 0) UserDataManager.Instance.SetDiamondCount(goods.Diamond);
			if (goods.Star >= 0) UserDataManager.Instance.SetStarCount(goods.Star);
			// The reply has no item counts: as the server, one of each item used is taken when one is held
			// (else the item's gold was charged).
			foreach (int itemID in GameDataManager.Instance.UsingItemList)
				if (UserDataManager.Instance.GetItemCountByID(itemID) > 0)
					UserDataManager.Instance.AddItem(itemID, -1);

			SceneLoader.Instance.LoadLevelAsync(NEXT_SCENE);
		}
		else
		{
			PopupPanelManager.OpenWarningPanel(WebResultFactory.GetErrorMessage(data, PACKET_GAME_START));
		}
	}

	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveAllEventListener();
		PopupPanelManager.OpenDiscardNetwork();
	}

	private void onAnswerQuit(BaseEvent _event)
	{
		if (((SelectEvent)_event).GetAnswer() == SelectEvent.VALUE_YES)
			Application.Quit();
		else
			PopupPanelManager.ClosePanel();
	}

	/// <summary>
	/// The failed guide's "change" leads to the rune panel, its "update" to the character panel.
	/// </summary>
	private void onFailedGuide(BaseEvent _event)
	{
		if (_event.GetTarget() != PopupPanelManager.Panel_FailedGuide.gameObject)
			return;

		if (_event.GetEventType() == "change")
			PopupPanelManager.OpenRunePanel();
		else
			openAfterClose(delegate { PopupPanelManager.OpenCharacterPanel(false); });
	}

	private void onChangeCharacter(BaseEvent _event)
	{
		List<CharacterName> nameList = UserDataManager.Instance.GetCharacterNameList();
		if (nameList.Count <= 1)
			return;

		int step = (_event.GetEventType() == "next") ? 1 : -1;
		int index = nameList.IndexOf(UserDataManager.Instance.GetSelectedCharacterName());
		UserDataManager.Instance.SetSelectCharacterByName(nameList[(index + step + nameList.Count) % nameList.Count]);
		updateCharacter();
	}
}
