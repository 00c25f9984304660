using SelveLin;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local mirror of the player's server account: session, profile, balances, characters,
/// clothes, runes, stage and endless records. Filled at login (SetLoginData, then SetAccountData
/// with the tGetAccountInfo reply) and kept in step by the screens after each reply.
/// </summary>
public class UserDataManager : DispatcherObject
{
	public static UserDataManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<UserDataManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static UserDataManager m_instance;

	public const string ACCOUNT_PACKET = "tGetAccountInfo";
	private const string DEVICE_ID_PREF = "DeviceID";

	// session
	private string m_accountSeq = string.Empty;
	private string m_certificationKey = string.Empty;
	private string m_deviceID = string.Empty;
	private string m_playSeq = string.Empty;

	// profile and flags
	private string m_nickname = string.Empty;
	private bool m_isFreeChangeNickname;
	private int m_level = 1;
	private int m_exp;
	private bool m_isCompleteTutorial;
	private bool m_isUsedIAP;
	private bool m_isTenPackPurchased;
	private int m_remainVIPDay;

	// what the world map shows once: the cut scene of a new account, the day's roulette reward,
	// the notices ({ message, url }), and the alarms of unread mail and friend requests
	private bool m_isNewAccount;
	private RewardInfo m_dailyReward;
	private List<string[]> m_noticeList = new List<string[]>();
	private int m_mailCount;
	private int m_friendRequestCount;
	// and after a run: the exp it gained, the rewards of its level-ups, a stage not cleared
	private int m_gainedExp;
	private List<RewardInfo> m_levelUpRewardList = new List<RewardInfo>();
	private bool m_isFailedStage;

	// balances
	private int m_gold;
	private int m_diamond;
	private int m_star;
	private int m_friendPoint;
	private int m_runeUpgradeMaterial;
	private DateTime m_lastHourglassRechargeTime = DateTime.Now;
	private Dictionary<ClothMaterialType, int> m_clothMaterialList = new Dictionary<ClothMaterialType, int>();
	private Dictionary<int, int> m_itemList = new Dictionary<int, int>();
	private int m_compensationGold;
	private int m_compensationDiamond;
	private int m_compensationStar;

	// characters and clothes (a character with RefineLevel 0 is only previewed, not owned)
	private Dictionary<CharacterName, UserCharInfo> m_characterList = new Dictionary<CharacterName, UserCharInfo>();
	private Dictionary<CharacterName, int> m_wearingClothList = new Dictionary<CharacterName, int>();
	private CharacterName m_selectedCharacter = CharacterName.Goblie;
	private List<int> m_clothIDList = new List<int>();
	private Dictionary<int, int> m_clothGradeList = new Dictionary<int, int>();

	// runes, in list order
	private List<long> m_runeSeqList = new List<long>();
	private Dictionary<long, UserRuneInfo> m_runeList = new Dictionary<long, UserRuneInfo>();
	private Dictionary<CharacterName, long> m_wearingRuneList = new Dictionary<CharacterName, long>();
	private int m_runeRefineCount;
	private Dictionary<RuneGrade, Dictionary<int, RuneRefineInfo>> m_runeRefineInfoList = new Dictionary<RuneGrade, Dictionary<int, RuneRefineInfo>>();

	// stages
	private Dictionary<int, UserClearStageInfo> m_clearStageList = new Dictionary<int, UserClearStageInfo>();
	private int m_lastPlayZone = -1;
	private int m_lastPlayStage = -1;

	// endless mode
	private UserInfinityRecordInfo m_infinityRecord;
	private int m_accumulateScoreByInfinity;
	private int m_infinityMaxGold;

	// the friend for the next game
	private string m_randomFriendAccountSeq = string.Empty;
	private string m_randomFriendNickname = string.Empty;
	private bool m_isUseWaitingFriend;

	public UserDataManager()
	{
	}

//=========================================================
// Common Interface
//---------------------------------------------------------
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

//=========================================================
// login and account load
//---------------------------------------------------------
	// The tGetLogin or tSetNewAccount reply: accseq, certkey (and nickname when given). False when
	// the reply has no account.
	public bool SetLoginData(Hashtable _data, string _packet)
	{
		AccountGameInfo gameInfo = WebResultFactory.CreateAccountGameInfo(_data, _packet);
		AccountSessionInfo sessionInfo = WebResultFactory.CreateAccountSessionInfo(_data, _packet);
		if (WebResultFactory.GetErrorCode(_data, _packet) != 0 || gameInfo.AccSeq == string.Empty) return false;

		m_accountSeq = gameInfo.AccSeq;
		m_certificationKey = sessionInfo.CertificationKey;
		m_isNewAccount = (_packet == "tSetNewAccount");
		if (gameInfo.Nickname != string.Empty) m_nickname = gameInfo.Nickname;
		return true;
	}

	// The tGetAccountInfo reply (WebResultFactory, "login and account load"). Replaces the whole
	// account; false (and nothing changed) when the reply has no account entry or an error.
	public bool SetAccountData(Hashtable _data)
	{
		if (WebResultFactory.GetEntry(_data, ACCOUNT_PACKET, 0) == null || WebResultFactory.GetErrorCode(_data, ACCOUNT_PACKET) != 0)
			return false;

		AccountGameInfo gameInfo = WebResultFactory.CreateAccountGameInfo(_data, ACCOUNT_PACKET);
		Hashtable entry = WebResultFactory.GetEntry(_data, ACCOUNT_PACKET, 0);

		if (gameInfo.AccSeq != string.Empty) m_accountSeq = gameInfo.AccSeq;
		m_nickname = gameInfo.Nickname;
		m_isFreeChangeNickname = gameInfo.IsFreeChangeNickname;
		m_isCompleteTutorial = gameInfo.IsCompleteTutorial;
		m_isUsedIAP = gameInfo.IsUsedIAP;
		m_isTenPackPurchased = gameInfo.IsPurchasedTenPack;
		m_remainVIPDay = WebResultFactory.ReadInt(entry, "vipremainday", 0);
		m_dailyReward = WebResultFactory.CreateDailyRewardInfo(_data);
		m_noticeList = WebResultFactory.CreateNoticeList(_data);
		m_mailCount = WebResultFactory.ReadInt(entry, "mailcount", 0);
		m_friendRequestCount = WebResultFactory.ReadInt(entry, "friendrequestcount", 0);
		m_runeRefineCount = gameInfo.RuneRefineCount;

		AccountGoodsInfo goods = gameInfo.LevelInfo;
		m_level = goods.Level;
		m_exp = goods.Exp;
		m_gold = goods.Gold;
		m_diamond = goods.Diamond;
		m_star = goods.Star;
		m_friendPoint = goods.FriendPoint;
		m_runeUpgradeMaterial = goods.RuneUpgradeMaterialCount;
		m_lastHourglassRechargeTime = goods.LastHourglassRechargeTime;
		m_clothMaterialList = new Dictionary<ClothMaterialType, int>(goods.ClothMaterialList);

		int[] itemCounts = { gameInfo.Item1Count, gameInfo.Item2Count, gameInfo.Item3Count, gameInfo.Item4Count, gameInfo.Item5Count,
			gameInfo.Item6Count, gameInfo.Item7Count, gameInfo.Item8Count, gameInfo.Item9Count, gameInfo.Item10Count };
		m_itemList.Clear();
		for (int i = 0; i < itemCounts.Length; i++) m_itemList[WebResultFactory.ACCOUNT_ITEM_IDS[i]] = itemCounts[i];

		m_characterList.Clear();
		m_wearingClothList.Clear();
		m_selectedCharacter = CharacterName.None;
		foreach (AccountCharacterInfo character in WebResultFactory.CreateAccountCharacterInfoList(_data))
		{
			if (character.Name == CharacterName.None) continue;
			UserCharInfo info = new UserCharInfo();
			info.CharName = character.Name;
			info.RefineLevel = Math.Max(1, character.RefineGrade);
			m_characterList[character.Name] = info;
			if (character.ClothID > 0) m_wearingClothList[character.Name] = character.ClothID;
			if (character.IsUsed) m_selectedCharacter = character.Name;
		}
		if (m_selectedCharacter == CharacterName.None)
			m_selectedCharacter = (m_characterList.Count > 0) ? GetCharacterNameList()[0] : CharacterName.Goblie;

		m_clothIDList.Clear();
		m_clothGradeList.Clear();
		foreach (AccountClothInfo cloth in WebResultFactory.CreateAccountClothInfoList(_data))
		{
			if (cloth.ClothID <= 0) continue;
			if (!m_clothGradeList.ContainsKey(cloth.ClothID)) m_clothIDList.Add(cloth.ClothID);
			m_clothGradeList[cloth.ClothID] = cloth.RefineGrade;
			CharacterName owner = (cloth.CharName != CharacterName.None) ? cloth.CharName : characterOfCloth(cloth.ClothID);
			if (cloth.IsUsed) m_wearingClothList[owner] = cloth.ClothID;
		}

		m_runeSeqList.Clear();
		m_runeList.Clear();
		m_wearingRuneList.Clear();
		foreach (AccountRuneInfo rune in WebResultFactory.CreateAccountRuneInfoList(_data))
		{
			UserRuneInfo info = new UserRuneInfo(rune.RuneID, rune.Grade, rune.RefineLevel, false);
			info.SubOptionInfoList = rune.SubOptionList;
			if (!m_runeList.ContainsKey(rune.Seq)) m_runeSeqList.Add(rune.Seq);
			m_runeList[rune.Seq] = info;
			if (rune.CharName != CharacterName.None) m_wearingRuneList[rune.CharName] = rune.Seq;
		}

		m_clearStageList.Clear();
		foreach (AccountStageInfo stage in WebResultFactory.CreateAccountStageInfoList(_data))
			SetClearStageInfo(stage.Zone, stage.Stage, stage.StarCount);
		m_lastPlayZone = WebResultFactory.ReadInt(entry, "lastplayzone", -1);
		m_lastPlayStage = WebResultFactory.ReadInt(entry, "lastplaystage", -1);

		AccountInfinityRankInfo infinity = WebResultFactory.CreateAccountInfinityInfo(_data);
		m_infinityRecord = new UserInfinityRecordInfo(infinity.HighScore, infinity.Rank, infinity.RankPerPercent);
		m_accumulateScoreByInfinity = infinity.AccumulateScore;
		m_infinityMaxGold = infinity.MaxGold;

		m_runeRefineInfoList = WebResultFactory.CreateRuneRefineInfoList(_data);

		m_playSeq = string.Empty;
		m_compensationGold = m_compensationDiamond = m_compensationStar = 0;
		return true;
	}

	// A run's result reply (tSetStageResult or tSetInfinityResult; the run is GameDataManager's):
	// the balances, level and exp, the stage's best stars or the endless record, and what the
	// world map shows of the run.
	public void SetGameResultData(Hashtable _data, string _packet, bool _isFailedStage)
	{
		AccountGoodsInfo goods = WebResultFactory.CreateAccountInfoList(_data, _packet);
		m_gainedExp = Math.Max(0, goods.Exp - m_exp);
		if (goods.Level >= 0) m_level = goods.Level;
		if (goods.Exp >= 0) m_exp = goods.Exp;
		if (goods.Gold >= 0) m_gold = goods.Gold;
		m_levelUpRewardList = WebResultFactory.CreateLevelUpRewardList(_data, _packet);
		m_isFailedStage = _isFailedStage;

		GameDataManager gameData = GameDataManager.Instance;
		if (gameData.Mode == GameMode.Stage)
		{
			SetClearStageInfo(gameData.ZoneNumber, gameData.StageNumber, WebResultFactory.ReadInt(WebResultFactory.GetEntry(_data, _packet, 0), "starcount", 0));
			m_lastPlayZone = gameData.ZoneNumber;
			m_lastPlayStage = gameData.StageNumber;
			return;
		}
		AccountInfinityRankInfo infinity = WebResultFactory.CreateUserInfinityRankInfo(_data, _packet);
		RecordingInfinityInfo(GameDifficulty.Diamond, infinity.HighScore, infinity.Rank, infinity.RankPerPercent);
		m_accumulateScoreByInfinity = infinity.AccumulateScore;
		m_infinityMaxGold = infinity.MaxGold;
	}

//=========================================================
// session
//---------------------------------------------------------
	public string GetAccountSeq() { return m_accountSeq; }

	public string GetCertificationKey() { return m_certificationKey; }

	// This device's id: made once and kept in PlayerPrefs.
	public string GetDeviceID()
	{
		if (m_deviceID == string.Empty)
		{
			m_deviceID = PlayerPrefs.GetString(DEVICE_ID_PREF, string.Empty);
			if (m_deviceID == string.Empty)
			{
				m_deviceID = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(DEVICE_ID_PREF, m_deviceID);
			}
		}
		return m_deviceID;
	}

	// The current run's id, from the game-start reply.
	public string GetPlaySeq() { return m_playSeq; }
	public void SetPlaySeq(string _playSeq) { m_playSeq = _playSeq ?? string.Empty; }

//=========================================================
// profile and flags
//---------------------------------------------------------
	public string GetNickName() { return m_nickname; }
	public void SetNickName(string _nickname) { m_nickname = _nickname ?? string.Empty; }

	public bool IsFreeChangeNickname() { return m_isFreeChangeNickname; }
	public void SetFreeChangeNickname(bool _value) { m_isFreeChangeNickname = _value; }

	public int GetLevel() { return m_level; }

	// The exp gathered since the account began (LevelInfo.AccumulationExp counts from there).
	public int GetExp() { return m_exp; }

	public bool IsCompleteTutorial() { return m_isCompleteTutorial; }

	public void CheckUsedIAP() { m_isUsedIAP = true; }

	public bool IsTenPackPurchased() { return m_isTenPackPurchased; }
	public void SetTenPackPurchased(bool _value) { m_isTenPackPurchased = _value; }

	// Days of VIP left; 0 when none.
	public int GetRemainVIPDay() { return m_remainVIPDay; }
	public void SetRemainVIPDay(int _day) { m_remainVIPDay = Math.Max(0, _day); }

	public bool IsNewAccount() { return m_isNewAccount; }
	public void SetNewAccount(bool _value) { m_isNewAccount = _value; }

	// RewardID 0 when there is none (or it was shown).
	public RewardInfo GetDailyReward() { return m_dailyReward; }
	public void SetDailyReward(RewardInfo _reward) { m_dailyReward = _reward; }

	public List<string[]> GetNoticeList() { return m_noticeList; }

	public int GetMailCount() { return m_mailCount; }
	public int GetFriendRequestCount() { return m_friendRequestCount; }

	public int GetGainedExp() { return m_gainedExp; }
	public List<RewardInfo> GetLevelUpRewardList() { return m_levelUpRewardList; }
	public bool IsFailedStage() { return m_isFailedStage; }

	// The world map has shown the run.
	public void ClearGameResult()
	{
		m_gainedExp = 0;
		m_levelUpRewardList.Clear();
		m_isFailedStage = false;
	}

//=========================================================
// balances
//---------------------------------------------------------
	public int GetGoldCount() { return m_gold; }
	public void SetGoldCount(int _count) { m_gold = _count; }

	public int GetDiamondCount() { return m_diamond; }
	public void SetDiamondCount(int _count) { m_diamond = _count; }

	// Hourglasses (stamina).
	public int GetStarCount() { return m_star; }
	public void SetStarCount(int _count) { m_star = _count; }

	public int GetFriendPoint() { return m_friendPoint; }
	public void AddFriendPoint(int _delta)
	{
		m_friendPoint = Mathf.Clamp(m_friendPoint + _delta, 0, GameVariables.MAX_FRIEND_POINT);
	}

	public int GetRuneUpgradeMaterialCount() { return m_runeUpgradeMaterial; }
	public void SetRuneUpgradeMaterialCount(int _count) { m_runeUpgradeMaterial = _count; }

	public int GetClothMaterialCount(ClothMaterialType _type)
	{
		return m_clothMaterialList.ContainsKey(_type) ? m_clothMaterialList[_type] : 0;
	}

	public void AddClothMaterial(ClothMaterialType _type, int _count)
	{
		m_clothMaterialList[_type] = Mathf.Clamp(GetClothMaterialCount(_type) + _count, 0, GameVariables.MAX_CLOTH_MATERIAL_COUNT);
	}

	public void ConsumeClothMaterial(ClothMaterialType _type, int _count)
	{
		m_clothMaterialList[_type] = Math.Max(0, GetClothMaterialCount(_type) - _count);
	}

	public int GetItemCountByID(int _itemID)
	{
		return m_itemList.ContainsKey(_itemID) ? m_itemList[_itemID] : 0;
	}

	public void AddItem(int _itemID, int _count)
	{
		m_itemList[_itemID] = Mathf.Clamp(GetItemCountByID(_itemID) + _count, 0, GameVariables.MAX_ITEM_COUNT);
	}

	// Amounts granted in GameScene (chests), for the world map's counters on return.
	public void SetCompensationGoldCount(int _count) { m_compensationGold = _count; }
	public void SetCompensationDiamondCount(int _count) { m_compensationDiamond = _count; }
	public void SetCompensationStarCount(int _count) { m_compensationStar = _count; }

//=========================================================
// characters
//---------------------------------------------------------
	// Owned (and previewed) characters in index order.
	public List<CharacterName> GetCharacterNameList()
	{
		List<UserCharInfo> infoList = new List<UserCharInfo>(m_characterList.Values);
		infoList.Sort(new Sort.SortByDESCCharacterNameIndex_UserCharInfo());
		List<CharacterName> result = new List<CharacterName>();
		foreach (UserCharInfo info in infoList) result.Add(info.CharName);
		return result;
	}

	public bool HasCharacterByName(CharacterName _name)
	{
		return m_characterList.ContainsKey(_name);
	}

	// RefineLevel 0 when the character is not owned.
	public UserCharInfo GetUserCharacterInfoByName(CharacterName _name)
	{
		if (m_characterList.ContainsKey(_name)) return m_characterList[_name];
		UserCharInfo info = new UserCharInfo();
		info.CharName = _name;
		return info;
	}

	// A character refined (bought at level 1) through the character tab.
	public void SetCharacterRefineLevel(CharacterName _name, int _refineLevel)
	{
		UserCharInfo info = GetUserCharacterInfoByName(_name);
		info.RefineLevel = _refineLevel;
		m_characterList[_name] = info;
	}

	public void RemoveCharacter(CharacterName _name)
	{
		m_characterList.Remove(_name);
		m_wearingClothList.Remove(_name);
		m_wearingRuneList.Remove(_name);
		if (m_selectedCharacter == _name)
		{
			List<CharacterName> names = GetCharacterNameList();
			m_selectedCharacter = (names.Count > 0) ? names[0] : CharacterName.Goblie;
		}
	}

	public CharacterName GetSelectedCharacterName() { return m_selectedCharacter; }

	// A character the player does not own can be selected without owning it (the outfit tab then
	// shows its lock); CharacterInfoPanel restores the selection it opened with when it closes.
	public void SetSelectCharacterByName(CharacterName _name)
	{
		if (_name == CharacterName.None) return;
		m_selectedCharacter = _name;
	}

//=========================================================
// clothes
//---------------------------------------------------------
	public List<int> GetUserClothIDList() { return new List<int>(m_clothIDList); }

	public bool HasClothByID(int _clothID) { return m_clothGradeList.ContainsKey(_clothID); }

	// A first cloth of a character makes the character owned.
	public void AddClothByID(int _clothID, int _grade)
	{
		if (!m_clothGradeList.ContainsKey(_clothID)) m_clothIDList.Add(_clothID);
		m_clothGradeList[_clothID] = _grade;

		CharacterName owner = characterOfCloth(_clothID);
		if (owner == CharacterName.None) return;
		UserCharInfo info = GetUserCharacterInfoByName(owner);
		if (info.RefineLevel < 1)
		{
			info.RefineLevel = 1;
			m_characterList[owner] = info;
		}
	}

	public void RemoveClothByID(int _clothID)
	{
		m_clothIDList.Remove(_clothID);
		m_clothGradeList.Remove(_clothID);
		CharacterName owner = characterOfCloth(_clothID);
		if (m_wearingClothList.ContainsKey(owner) && m_wearingClothList[owner] == _clothID) m_wearingClothList.Remove(owner);
	}

	public int GetUserClothRefineGradeByClothID(int _clothID)
	{
		return m_clothGradeList.ContainsKey(_clothID) ? m_clothGradeList[_clothID] : 0;
	}

	// The worn cloth, or the character's first cloth (1000 + index * 100 + 1) when none is set.
	public int GetWearingClothIDByCharacter(CharacterName _name)
	{
		if (m_wearingClothList.ContainsKey(_name)) return m_wearingClothList[_name];
		return 1000 + CharacterUtility.ConvertCharacterNameToIndex(_name) * 100 + 1;
	}

	public void SetWearingClothIDByCharacter(CharacterName _name, int _clothID)
	{
		m_wearingClothList[_name] = _clothID;
	}

//=========================================================
// runes
//---------------------------------------------------------
	public void AddRune(int _runeID, RuneGrade _grade, int _refineLevel, long _seq, bool _isNew, int _subOptionID, float _subOptionValue)
	{
		UserRuneInfo info = new UserRuneInfo(_runeID, _grade, _refineLevel, _isNew);
		if (_subOptionID > 0) info.SubOptionInfoList.Add(new OptionValueInfo(_subOptionID, _subOptionValue, 0f, 0f));
		if (!m_runeList.ContainsKey(_seq)) m_runeSeqList.Add(_seq);
		m_runeList[_seq] = info;
	}

	// A worn rune stays worn: an improve or upgrade replaces it by removing and adding it under the
	// same seq, and only unworn runes are extracted or used as material.
	public void RemoveRuneBySeq(long _seq)
	{
		m_runeSeqList.Remove(_seq);
		m_runeList.Remove(_seq);
	}

	// ID 0 when there is no such rune.
	public UserRuneInfo GetUserRuneInfoBySeq(long _seq)
	{
		return m_runeList.ContainsKey(_seq) ? m_runeList[_seq] : emptyRune();
	}

	public UserRuneInfo GetUserRuneInfoByIndex(int _index, RuneType _type)
	{
		return GetUserRuneInfoBySeq(GetUserRuneSeqByIndex(_index, _type));
	}

	// The seq of the _index-th rune of the type (None = all) in list order; -1 when out of range.
	public long GetUserRuneSeqByIndex(int _index, RuneType _type)
	{
		List<long> seqList = runeSeqListByType(_type);
		return (_index >= 0 && _index < seqList.Count) ? seqList[_index] : -1;
	}

	public int GetUserRuneIndexBySeq(long _seq, RuneType _type)
	{
		return runeSeqListByType(_type).IndexOf(_seq);
	}

	// The index of the character's worn rune among the runes of the type; -1 when none.
	public int GetUserRuneIndexByCharacter(CharacterName _name, RuneType _type)
	{
		long seq = GetUserRuneSeqByCharacter(_name);
		return (seq > 0) ? GetUserRuneIndexBySeq(seq, _type) : -1;
	}

	public int GetUserRuneCount(RuneType _type)
	{
		return runeSeqListByType(_type).Count;
	}

	public int GetUserRuneCountByID(int _runeID, RuneGrade _grade)
	{
		int count = 0;
		foreach (UserRuneInfo info in m_runeList.Values)
			if (info.ID == _runeID && info.Grade == _grade) count++;
		return count;
	}

	// -1 when the character wears no rune.
	public long GetUserRuneSeqByCharacter(CharacterName _name)
	{
		return m_wearingRuneList.ContainsKey(_name) ? m_wearingRuneList[_name] : -1;
	}

	public UserRuneInfo GetWearingRuneInfoByCharacter(CharacterName _name)
	{
		long seq = GetUserRuneSeqByCharacter(_name);
		return (seq > 0) ? GetUserRuneInfoBySeq(seq) : emptyRune();
	}

	// A seq of 0 or less takes the rune off; a rune is worn by one character at a time.
	public void SetWearingRuneByCharacter(CharacterName _name, long _seq)
	{
		if (_seq <= 0)
		{
			m_wearingRuneList.Remove(_name);
			return;
		}
		CharacterName wearer = GetWornCharacterByRuneSeq(_seq);
		if (wearer != CharacterName.None) m_wearingRuneList.Remove(wearer);
		m_wearingRuneList[_name] = _seq;
	}

	public CharacterName GetWornCharacterByRuneSeq(long _seq)
	{
		foreach (KeyValuePair<CharacterName, long> pair in m_wearingRuneList)
			if (pair.Value == _seq) return pair.Key;
		return CharacterName.None;
	}

	// Orders the runes by type (descending), then by rune id.
	public void SortingUserRuneInfoList()
	{
		Sort.SortByDESCRuneType_RuneInfo comparer = new Sort.SortByDESCRuneType_RuneInfo();
		List<long> ordered = new List<long>(m_runeSeqList);
		ordered.Sort(delegate(long _x, long _y)
		{
			int result = comparer.Compare(runeInfoOf(m_runeList[_x].ID), runeInfoOf(m_runeList[_y].ID));
			return (result != 0) ? result : m_runeSeqList.IndexOf(_x).CompareTo(m_runeSeqList.IndexOf(_y));
		});
		m_runeSeqList = ordered;
	}

	public bool HasNewRune()
	{
		foreach (UserRuneInfo info in m_runeList.Values)
			if (info.IsNew) return true;
		return false;
	}

	public void UncheckNewRunes()
	{
		foreach (long seq in m_runeSeqList)
		{
			UserRuneInfo info = m_runeList[seq];
			info.IsNew = false;
			m_runeList[seq] = info;
		}
	}

	public int GetRuneRefineCount() { return m_runeRefineCount; }
	public void IncreaseRuneRefineCount() { m_runeRefineCount++; }

	// The refine table row of the account load; all zero when the table has no such row.
	public RuneRefineInfo GetRuneRefineInfo(RuneGrade _grade, int _refineLevel)
	{
		if (m_runeRefineInfoList.ContainsKey(_grade) && m_runeRefineInfoList[_grade].ContainsKey(_refineLevel))
			return m_runeRefineInfoList[_grade][_refineLevel];
		return new RuneRefineInfo();
	}

//=========================================================
// stages
//---------------------------------------------------------
	// StarCount 0 for a stage never cleared.
	public UserClearStageInfo GetClearStageInfo(int _zone, int _stage)
	{
		int key = stageKey(_zone, _stage);
		return m_clearStageList.ContainsKey(key) ? m_clearStageList[key] : new UserClearStageInfo(_zone, _stage, 0);
	}

	// Keeps the best star count of the stage.
	private void SetClearStageInfo(int _zone, int _stage, int _starCount)
	{
		if (_starCount <= GetClearStageInfo(_zone, _stage).StarCount) return;
		m_clearStageList[stageKey(_zone, _stage)] = new UserClearStageInfo(_zone, _stage, _starCount);
	}

	public int GetClearStageCount()
	{
		return m_clearStageList.Count;
	}

	// The highest zone with a cleared stage; 1 when none.
	public int GetClearLastZoneNumber()
	{
		return GetLastClearZoneNumber();
	}

	// The last cleared stage (highest zone, then stage); zone 1 stage 1 when none.
	public int GetLastClearZoneNumber()
	{
		int key = lastClearKey();
		return (key > 0) ? key / 100 : 1;
	}

	public int GetLastClearStageNumber()
	{
		int key = lastClearKey();
		return (key > 0) ? key % 100 : 1;
	}

	// -1 when nothing was played yet.
	public int GetLastPlayZoneNumber() { return m_lastPlayZone; }
	public int GetLastPlayStageNumber() { return m_lastPlayStage; }

//=========================================================
// endless mode
//---------------------------------------------------------
	// Only the Diamond difficulty is played, so there is one record.
	public UserInfinityRecordInfo GetInfinityRecordByDifficulty(GameDifficulty _difficulty)
	{
		return m_infinityRecord;
	}

	public UserInfinityRecordInfo GetInfinityRecordByHighScore()
	{
		return m_infinityRecord;
	}

	public void RecordingInfinityInfo(GameDifficulty _difficulty, int _highScore, int _rank, float _rankPercent)
	{
		m_infinityRecord = new UserInfinityRecordInfo(_highScore, _rank, _rankPercent);
	}

	public int GetAccumulateScoreByInfinity() { return m_accumulateScoreByInfinity; }
	public void SetAccumulateScoreByInfinity(int _score) { m_accumulateScoreByInfinity = _score; }

	public void SetInfinityMaxGold(int _gold) { m_infinityMaxGold = _gold; }

//=========================================================
// the friend for the next game
//---------------------------------------------------------
	public void SetRandomFriend(string _accountSeq, string _nickname)
	{
		m_randomFriendAccountSeq = _accountSeq ?? string.Empty;
		m_randomFriendNickname = _nickname ?? string.Empty;
	}

	// True when the chosen friend is still waiting (used recently) and costs diamonds.
	public void SetUseWaitingFriend(bool _value) { m_isUseWaitingFriend = _value; }

//=========================================================
// private functions
//---------------------------------------------------------
	private static UserRuneInfo emptyRune()
	{
		return new UserRuneInfo(0, 0, 0, false);
	}

	// Cloth IDs are 1000 + character index * 100 + n.
	private static CharacterName characterOfCloth(int _clothID)
	{
		int index = (_clothID - 1000) / 100;
		return Enum.IsDefined(typeof(CharacterName), index) ? CharacterUtility.ConvertIndexToCharacterName(index) : CharacterName.None;
	}

	private static int stageKey(int _zone, int _stage)
	{
		return _zone * 100 + _stage;
	}

	private int lastClearKey()
	{
		int last = 0;
		foreach (KeyValuePair<int, UserClearStageInfo> pair in m_clearStageList)
			if (pair.Value.StarCount > 0 && pair.Key > last) last = pair.Key;
		return last;
	}

	private List<long> runeSeqListByType(RuneType _type)
	{
		if (_type == RuneType.None) return new List<long>(m_runeSeqList);
		List<long> result = new List<long>();
		foreach (long seq in m_runeSeqList)
			if (runeInfoOf(m_runeList[seq].ID).Type == _type) result.Add(seq);
		return result;
	}

	// The rune's table row (type and id): DBManager's on the world map, else the copy GameDataManager
	// carries; type None when neither has the rune.
	private static RuneInfo runeInfoOf(int _runeID)
	{
		DBManager db = DBManager.Instance;
		if (db != null)
		{
			RuneInfo dbInfo = db.GetRuneInfoByID(_runeID);
			if (dbInfo.ID > 0) return dbInfo;
		}
		GameDataManager gameData = GameDataManager.Instance;
		if (gameData != null && gameData.RuneList != null && gameData.RuneList.ContainsKey(_runeID))
			return gameData.RuneList[_runeID];
		RuneInfo info = new RuneInfo();
		info.ID = _runeID;
		info.Type = RuneType.None;
		return info;
	}
}
