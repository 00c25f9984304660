using SelveLin;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads the decoded server replies. A reply is { "<packet>": [ { "error": code, "message": text,
/// ...fields }, ... ] }; numbers may come as JSON numbers or numeric strings, bools as true/false
/// or 1/0, dates as "yyyy-MM-dd HH:mm:ss" (or Unix seconds), enums by number or name. Every
/// parser takes the whole reply, accepts null (or a missing entry or field) and then gives empty
/// lists and default values: -1 for the balances of AccountGoodsInfo, 0 elsewhere.
/// The reply fields each parser reads are listed above it.
/// </summary>
public static class WebResultFactory
{
	public const string ERROR = "error";
	public const string MESSAGE = "message";

//=========================================================
// error helpers
//---------------------------------------------------------
	// "error" of entry _index; 0 when the reply or the entry is missing.
	public static int GetErrorCode(Hashtable _data, string _packet, int _index = 0)
	{
		return ReadInt(GetEntry(_data, _packet, _index), ERROR, 0);
	}

	// "message" of entry _index; empty when missing.
	public static string GetErrorMessage(Hashtable _data, string _packet, int _index = 0)
	{
		return ReadString(GetEntry(_data, _packet, _index), MESSAGE, string.Empty);
	}

//=========================================================
// goods
//---------------------------------------------------------
	// Entry 0 of _packet: level, exp, gold, star, diamond, friendpoint, rewardid, rewardcount,
	// seq, runeclass, accumplaycount, runematerial, hourglasstime, servertime, and clothmaterial
	// ({ "<fabric item id 10101..10104>": count }). Missing counts are -1, RuneClass C.
	public static AccountGoodsInfo CreateAccountInfoList(Hashtable _data, string _packet)
	{
		return ReadGoods(GetEntry(_data, _packet, 0));
	}

	// tSetBuyStoreItem entry 0: the goods fields of CreateAccountInfoList (gold, diamond, star).
	public static UserPurchaseInfo CreatePurchaseInfo(Hashtable _data)
	{
		return new UserPurchaseInfo(ReadGoods(GetEntry(_data, "tSetBuyStoreItem", 0)));
	}

	// tGetVIPExpire entry 0: vipremainsec (seconds of VIP left; 0 when none).
	public static int CreateVIPExpireDayPerSec(Hashtable _data)
	{
		return Math.Max(0, ReadInt(GetEntry(_data, "tGetVIPExpire", 0), "vipremainsec", 0));
	}

//=========================================================
// account and options
//---------------------------------------------------------
	// tGetCouponSerial entry 0: serial.
	public static string CreateGetCouponSerial(Hashtable _data)
	{
		return ReadString(GetEntry(_data, "tGetCouponSerial", 0), "serial", string.Empty);
	}

	// tSetChangeNickName entry 0: nickname, diamond (the balance after the change; -1 missing).
	public static AccountGameInfo CreateChangedNicknameInfo(Hashtable _data)
	{
		Hashtable entry = GetEntry(_data, "tSetChangeNickName", 0);
		AccountGameInfo info = new AccountGameInfo();
		info.Nickname = ReadString(entry, "nickname", string.Empty);
		info.LevelInfo.Diamond = ReadInt(entry, "diamond", -1);
		return info;
	}

	// tGetAchievement entry 0: stagemaxgold, stageaccumgold, stageplaycount, infinityhighscore,
	// infinitymaxgold, infinitymaxwave, infinityplaycount, infinityaccumgold.
	public static UserAccumAchievementInfo CreateAchievementInfo(Hashtable _data)
	{
		Hashtable entry = GetEntry(_data, "tGetAchievement", 0);
		return new UserAccumAchievementInfo(ReadInt(entry, "stagemaxgold", 0), ReadInt(entry, "stageaccumgold", 0),
			ReadInt(entry, "stageplaycount", 0), ReadInt(entry, "infinityhighscore", 0), ReadInt(entry, "infinitymaxgold", 0),
			ReadInt(entry, "infinitymaxwave", 0), ReadInt(entry, "infinityplaycount", 0), ReadInt(entry, "infinityaccumgold", 0));
	}

	// tGetCouponMSG entry 0: coupons [ { name, description } ] -> keys 1, 2 (first coupon's name
	// and description), 3, 4 ...
	public static Dictionary<int, string> CreateCouponMessageList(Hashtable _data)
	{
		Dictionary<int, string> result = new Dictionary<int, string>();
		int key = 1;
		foreach (Hashtable coupon in ReadList(GetEntry(_data, "tGetCouponMSG", 0), "coupons"))
		{
			result[key++] = ReadString(coupon, "name", string.Empty);
			result[key++] = ReadString(coupon, "description", string.Empty);
		}
		return result;
	}

	// tGetDailyQuest entry 0: nowtime, quests [ { id, value (progress), received } ] in display
	// order.
	public static AccountDailyQuestInfo CreateAccountDailyQuestInfo(Hashtable _data)
	{
		Hashtable entry = GetEntry(_data, "tGetDailyQuest", 0);
		AccountDailyQuestInfo info = new AccountDailyQuestInfo(entry != null, false);
		info.NowTime = ReadDate(entry, "nowtime", DateTime.Now);
		foreach (Hashtable quest in ReadList(entry, "quests"))
		{
			UserDailyQuestInfo questInfo = new UserDailyQuestInfo();
			questInfo.ID = ReadInt(quest, "id", 0);
			questInfo.ProgressingValue = ReadInt(quest, "value", 0);
			questInfo.IsReceipted = ReadBool(quest, "received", false);
			info.UserDailyQuestInfoList[questInfo.ID] = questInfo;
		}
		return info;
	}

	// tGetMailBoxList entry 0: mails [ { seq, itemid, count, grade, sender, title, validtime } ].
	public static List<MailInfo> CreateMailBoxInfoList(Hashtable _data)
	{
		List<MailInfo> result = new List<MailInfo>();
		foreach (Hashtable mail in ReadList(GetEntry(_data, "tGetMailBoxList", 0), "mails"))
		{
			result.Add(new MailInfo(ReadLong(mail, "seq", 0), ReadInt(mail, "itemid", 0), ReadInt(mail, "count", 0),
				ReadGrade(mail, "grade"), ReadString(mail, "sender", string.Empty), ReadString(mail, "title", string.Empty),
				ReadDate(mail, "validtime", DateTime.Now)));
		}
		return result;
	}

//=========================================================
// rewards and runes
//---------------------------------------------------------
	// tGetGachaResult entry 0: rewards [ { rewardid, count, seq, grade } ].
	public static List<RewardInfo> CreateGachaResultInfo(Hashtable _data)
	{
		return ReadRewards(GetEntry(_data, "tGetGachaResult", 0));
	}

	// tGetStageReward entry 0: rewards [ { rewardid, count, seq, grade } ] (the chests).
	public static List<RewardInfo> CreateStageRewardList(Hashtable _data)
	{
		return ReadRewards(GetEntry(_data, "tGetStageReward", 0));
	}

	// tSetRune entry 0: runes [ { seq, id, grade, level, suboptid, suboptvalue } ] (the new state
	// of the refined rune).
	public static Dictionary<long, UserRuneInfo> CreateUserRuneInfo(Hashtable _data)
	{
		Dictionary<long, UserRuneInfo> result = new Dictionary<long, UserRuneInfo>();
		foreach (Hashtable rune in ReadList(GetEntry(_data, "tSetRune", 0), "runes"))
			result[ReadLong(rune, "seq", 0)] = ReadRune(rune);
		return result;
	}

//=========================================================
// friends and play preparation
//---------------------------------------------------------
	// tGetFriendList entry 0 and entry 1: friends [ friend ] (see ReadFriend); entry 0 holds the
	// friends, entry 1 the pending requests. Gives [friends, pending].
	public static List<List<AccountFriendInfo>> CreateFriendInfoList(Hashtable _data)
	{
		List<List<AccountFriendInfo>> result = new List<List<AccountFriendInfo>>();
		for (int i = 0; i < 2; i++)
		{
			List<AccountFriendInfo> list = new List<AccountFriendInfo>();
			foreach (Hashtable friend in ReadList(GetEntry(_data, "tGetFriendList", i), "friends"))
				list.Add(ReadFriend(friend));
			result.Add(list);
		}
		return result;
	}

	// tGetPrepareMode entry 0: randomfriend (a friend, or absent/empty when none), friends
	// [ friend ], freeremain (-1 hides the count), diafriend; for Infinite also friendrank
	// [ rank ] and toprank [ rank ] (see ReadRank). Gives [random friend list (0 or 1), friends,
	// { "freeremain": int, "diafriend": int }] plus [friend ranking, top ranking] for Infinite.
	public static ArrayList CreatePrepareData(Hashtable _data, GameMode _mode)
	{
		Hashtable entry = GetEntry(_data, "tGetPrepareMode", 0);
		ArrayList result = new ArrayList();

		List<AccountFriendInfo> randomFriend = new List<AccountFriendInfo>();
		Hashtable random = (entry != null) ? entry["randomfriend"] as Hashtable : null;
		if (random != null && ReadString(random, "accseq", string.Empty) != string.Empty)
			randomFriend.Add(ReadFriend(random));
		result.Add(randomFriend);

		List<AccountFriendInfo> friends = new List<AccountFriendInfo>();
		foreach (Hashtable friend in ReadList(entry, "friends")) friends.Add(ReadFriend(friend));
		result.Add(friends);

		Dictionary<string, object> counts = new Dictionary<string, object>();
		counts["freeremain"] = ReadInt(entry, "freeremain", -1);
		counts["diafriend"] = ReadInt(entry, "diafriend", 0);
		result.Add(counts);

		if (_mode == GameMode.Infinite)
		{
			result.Add(ReadRanks(entry, "friendrank", true));
			result.Add(ReadRanks(entry, "toprank", false));
		}
		return result;
	}

	// Entry 0 of _packet (tGetInfinityRank, tSetInfinityResult): highscore, accumscore, rank,
	// maxgold, rankpercent.
	public static AccountInfinityRankInfo CreateUserInfinityRankInfo(Hashtable _data, string _packet = "tGetInfinityRank")
	{
		Hashtable entry = GetEntry(_data, _packet, 0);
		return new AccountInfinityRankInfo(ReadInt(entry, "highscore", 0), ReadInt(entry, "accumscore", 0),
			ReadInt(entry, "rank", 0), ReadInt(entry, "maxgold", 0), ReadFloat(entry, "rankpercent", 0f));
	}

//=========================================================
// login and account load (tGetLogin, tSetNewAccount, tGetAccountInfo)
//---------------------------------------------------------
	// Entry 0 of _packet (tGetLogin or tSetNewAccount): certkey.
	public static AccountSessionInfo CreateAccountSessionInfo(Hashtable _data, string _packet)
	{
		return new AccountSessionInfo(ReadString(GetEntry(_data, _packet, 0), "certkey", string.Empty));
	}

	// Entry 0 of _packet: accseq, nickname, friendcount, review, freenickname, tutorial, usediap,
	// tenpack, runerefinecount, servertime, items ({ "<item id>": count } for 10011..10019 and
	// 10029, Item1Count..Item10Count), and the goods fields of CreateAccountInfoList as LevelInfo
	// (missing counts 0 here). Login replies fill AccSeq and Nickname only.
	public static AccountGameInfo CreateAccountGameInfo(Hashtable _data, string _packet = "tGetAccountInfo")
	{
		Hashtable entry = GetEntry(_data, _packet, 0);
		Dictionary<int, int> items = ReadCounts(entry, "items");
		AccountGameInfo info = new AccountGameInfo(ReadString(entry, "accseq", string.Empty), ReadString(entry, "nickname", string.Empty),
			ReadInt(entry, "friendcount", 0), ReadBool(entry, "review", false), ReadBool(entry, "freenickname", false),
			ReadBool(entry, "tutorial", false), ReadBool(entry, "usediap", false), ReadBool(entry, "tenpack", false),
			ReadInt(entry, "level", 1), ReadInt(entry, "exp", 0), ReadInt(entry, "gold", 0), ReadInt(entry, "star", 0),
			ReadInt(entry, "diamond", 0), ReadInt(entry, "accumplaycount", 0), ReadInt(entry, "friendpoint", 0),
			ReadInt(entry, "runerefinecount", 0), ReadInt(entry, "runematerial", 0));
		int[] itemCounts = new int[ACCOUNT_ITEM_IDS.Length];
		for (int i = 0; i < ACCOUNT_ITEM_IDS.Length; i++)
			itemCounts[i] = items.ContainsKey(ACCOUNT_ITEM_IDS[i]) ? items[ACCOUNT_ITEM_IDS[i]] : 0;
		info.Item1Count = itemCounts[0]; info.Item2Count = itemCounts[1]; info.Item3Count = itemCounts[2];
		info.Item4Count = itemCounts[3]; info.Item5Count = itemCounts[4]; info.Item6Count = itemCounts[5];
		info.Item7Count = itemCounts[6]; info.Item8Count = itemCounts[7]; info.Item9Count = itemCounts[8];
		info.Item10Count = itemCounts[9];
		info.ServerTime = ReadDate(entry, "servertime", info.ServerTime);
		info.LevelInfo.LastHourglassRechargeTime = ReadDate(entry, "hourglasstime", info.LevelInfo.LastHourglassRechargeTime);
		info.LevelInfo.ServerTime = info.ServerTime;
		info.LevelInfo.ClothMaterialList = ReadClothMaterials(entry, "clothmaterial");
		return info;
	}

	// The items AccountGameInfo.Item1Count..Item10Count count, in that order.
	public static readonly int[] ACCOUNT_ITEM_IDS = { 10011, 10012, 10013, 10014, 10015, 10016, 10017, 10018, 10019, 10029 };

	// tGetAccountInfo entry 0: characters [ { char (index), used (the selected one), refine,
	// clothid (worn), material } ].
	public static List<AccountCharacterInfo> CreateAccountCharacterInfoList(Hashtable _data)
	{
		List<AccountCharacterInfo> result = new List<AccountCharacterInfo>();
		foreach (Hashtable character in ReadList(GetEntry(_data, "tGetAccountInfo", 0), "characters"))
		{
			result.Add(new AccountCharacterInfo(ReadEnum(character, "char", CharacterName.None), ReadBool(character, "used", false),
				ReadInt(character, "refine", 0), ReadInt(character, "clothid", 0), ReadInt(character, "material", 0)));
		}
		return result;
	}

	// tGetAccountInfo entry 0: clothes [ { clothid, char, grade, used } ].
	public static List<AccountClothInfo> CreateAccountClothInfoList(Hashtable _data)
	{
		List<AccountClothInfo> result = new List<AccountClothInfo>();
		foreach (Hashtable cloth in ReadList(GetEntry(_data, "tGetAccountInfo", 0), "clothes"))
		{
			result.Add(new AccountClothInfo(ReadInt(cloth, "clothid", 0), ReadEnum(cloth, "char", CharacterName.None),
				ReadInt(cloth, "grade", 1), ReadBool(cloth, "used", false)));
		}
		return result;
	}

	// tGetAccountInfo entry 0: runes [ { seq, id, grade, level, suboptid, suboptvalue, char (the
	// wearer's index, 0 = none) } ].
	public static List<AccountRuneInfo> CreateAccountRuneInfoList(Hashtable _data)
	{
		List<AccountRuneInfo> result = new List<AccountRuneInfo>();
		foreach (Hashtable rune in ReadList(GetEntry(_data, "tGetAccountInfo", 0), "runes"))
		{
			AccountRuneInfo info = new AccountRuneInfo(-1, ReadInt(rune, "id", 0), ReadGrade(rune, "grade"), ReadInt(rune, "level", 0),
				ReadEnum(rune, "char", CharacterName.None));
			info.Seq = ReadLong(rune, "seq", -1);
			info.SubOptionList = ReadRune(rune).SubOptionInfoList;
			result.Add(info);
		}
		return result;
	}

	// tGetAccountInfo entry 0: stages [ { zone, stage, star } ].
	public static List<AccountStageInfo> CreateAccountStageInfoList(Hashtable _data)
	{
		List<AccountStageInfo> result = new List<AccountStageInfo>();
		foreach (Hashtable stage in ReadList(GetEntry(_data, "tGetAccountInfo", 0), "stages"))
			result.Add(new AccountStageInfo(ReadInt(stage, "zone", 0), ReadInt(stage, "stage", 0), ReadInt(stage, "star", 0)));
		return result;
	}

	// tGetAccountInfo entry 0: infinity { highscore, accumscore, rank, maxgold, rankpercent }.
	public static AccountInfinityRankInfo CreateAccountInfinityInfo(Hashtable _data)
	{
		Hashtable entry = GetEntry(_data, "tGetAccountInfo", 0);
		Hashtable infinity = (entry != null) ? entry["infinity"] as Hashtable : null;
		return new AccountInfinityRankInfo(ReadInt(infinity, "highscore", 0), ReadInt(infinity, "accumscore", 0),
			ReadInt(infinity, "rank", 0), ReadInt(infinity, "maxgold", 0), ReadFloat(infinity, "rankpercent", 0f));
	}

	// tGetAccountInfo entry 0: runerefine [ { grade, level, gold, material, rate, failfix, fp } ]
	// (the refine table: cost and odds of refining a rune of that grade at that refine level).
	public static Dictionary<RuneGrade, Dictionary<int, RuneRefineInfo>> CreateRuneRefineInfoList(Hashtable _data)
	{
		Dictionary<RuneGrade, Dictionary<int, RuneRefineInfo>> result = new Dictionary<RuneGrade, Dictionary<int, RuneRefineInfo>>();
		foreach (Hashtable row in ReadList(GetEntry(_data, "tGetAccountInfo", 0), "runerefine"))
		{
			RuneGrade grade = ReadGrade(row, "grade");
			if (!result.ContainsKey(grade)) result[grade] = new Dictionary<int, RuneRefineInfo>();
			result[grade][ReadInt(row, "level", 0)] = new RuneRefineInfo(ReadInt(row, "gold", 0), ReadInt(row, "material", 0),
				ReadFloat(row, "rate", 0f), ReadFloat(row, "failfix", 0f), ReadInt(row, "fp", 0));
		}
		return result;
	}

	// tGetAccountInfo entry 0: dailyreward { rewardid, count, seq, grade } on the day's first
	// load (already granted by the server); RewardID 0 when none.
	public static RewardInfo CreateDailyRewardInfo(Hashtable _data)
	{
		Hashtable reward = (GetEntry(_data, "tGetAccountInfo", 0) ?? new Hashtable())["dailyreward"] as Hashtable;
		return (reward == null) ? new RewardInfo() : ReadReward(reward);
	}

	// tGetAccountInfo entry 0: notices [ { message, url } ].
	public static List<string[]> CreateNoticeList(Hashtable _data)
	{
		List<string[]> result = new List<string[]>();
		foreach (Hashtable notice in ReadList(GetEntry(_data, "tGetAccountInfo", 0), "notices"))
			result.Add(new string[] { ReadString(notice, "message", string.Empty), ReadString(notice, "url", string.Empty) });
		return result;
	}

	// Entry 0 of _packet (tSetStageResult, tSetInfinityResult): levelup [ { level, rewardid,
	// count } ] (each level the run gained, in order, with its reward).
	public static List<RewardInfo> CreateLevelUpRewardList(Hashtable _data, string _packet)
	{
		List<RewardInfo> result = new List<RewardInfo>();
		foreach (Hashtable levelUp in ReadList(GetEntry(_data, _packet, 0), "levelup"))
			result.Add(new RewardInfo(0f, ReadInt(levelUp, "rewardid", 0), ReadInt(levelUp, "count", 0), -1, RuneGrade.C));
		return result;
	}

	// tSetGameStart entry 0: playseq (the run's id for its result packets).
	public static string CreatePlaySeq(Hashtable _data)
	{
		return ReadString(GetEntry(_data, "tSetGameStart", 0), "playseq", string.Empty);
	}

//=========================================================
// readers shared with UserDataManager (account load) and the login code
//---------------------------------------------------------
	// Entry _index of reply[_packet], or null.
	public static Hashtable GetEntry(Hashtable _data, string _packet, int _index = 0)
	{
		if (_data == null || _packet == null) return null;
		ArrayList entries = _data[_packet] as ArrayList;
		if (entries == null || _index < 0 || _index >= entries.Count) return null;
		return entries[_index] as Hashtable;
	}

	private static string ReadString(Hashtable _entry, string _key, string _default)
	{
		if (_entry == null || _entry[_key] == null) return _default;
		object value = _entry[_key];
		if (value is double) return ((double)value).ToString(CultureInfo.InvariantCulture);
		return value.ToString();
	}

	private static long ReadLong(Hashtable _entry, string _key, long _default)
	{
		if (_entry == null || _entry[_key] == null) return _default;
		object value = _entry[_key];
		if (value is bool) return ((bool)value) ? 1 : 0;
		double number;
		if (value is double) number = (double)value;
		else if (!double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return _default;
		return (long)Math.Round(number);
	}

	public static int ReadInt(Hashtable _entry, string _key, int _default)
	{
		long value = ReadLong(_entry, _key, _default);
		if (value > int.MaxValue) return int.MaxValue;
		if (value < int.MinValue) return int.MinValue;
		return (int)value;
	}

	private static float ReadFloat(Hashtable _entry, string _key, float _default)
	{
		if (_entry == null || _entry[_key] == null) return _default;
		object value = _entry[_key];
		if (value is double) return (float)(double)value;
		float number;
		return float.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : _default;
	}

	private static bool ReadBool(Hashtable _entry, string _key, bool _default)
	{
		if (_entry == null || _entry[_key] == null) return _default;
		object value = _entry[_key];
		if (value is bool) return (bool)value;
		string text = value.ToString().Trim().ToLowerInvariant();
		if (text == "true") return true;
		if (text == "false") return false;
		return ReadLong(_entry, _key, _default ? 1 : 0) != 0;
	}

	private static DateTime ReadDate(Hashtable _entry, string _key, DateTime _default)
	{
		if (_entry == null || _entry[_key] == null) return _default;
		object value = _entry[_key];
		DateTime date;
		if (!(value is double) && DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
		long seconds = ReadLong(_entry, _key, long.MinValue);
		if (seconds == long.MinValue) return _default;
		return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
	}

	// The list _key of the entry, its objects only; empty when missing.
	private static List<Hashtable> ReadList(Hashtable _entry, string _key)
	{
		List<Hashtable> result = new List<Hashtable>();
		ArrayList list = (_entry != null) ? _entry[_key] as ArrayList : null;
		if (list == null) return result;
		foreach (object item in list)
			if (item is Hashtable) result.Add((Hashtable)item);
		return result;
	}

	// A grade by number (1 C, 2 B, 3 A) or name; C when missing.
	private static RuneGrade ReadGrade(Hashtable _entry, string _key)
	{
		return ReadEnum(_entry, _key, RuneGrade.C);
	}

	public static T ReadEnum<T>(Hashtable _entry, string _key, T _default) where T : struct
	{
		if (_entry == null || _entry[_key] == null) return _default;
		object value = _entry[_key];
		T named;
		if (!(value is double) && Enum.TryParse<T>(value.ToString(), true, out named)) return named;
		long number = ReadLong(_entry, _key, long.MinValue);
		if (number == long.MinValue) return _default;
		return (T)Enum.ToObject(typeof(T), number);
	}

	// Goods fields (see CreateAccountInfoList).
	private static AccountGoodsInfo ReadGoods(Hashtable _entry)
	{
		AccountGoodsInfo info = new AccountGoodsInfo(-1, -1, -1, -1, -1, -1, -1);
		info.Level = ReadInt(_entry, "level", -1);
		info.Exp = ReadInt(_entry, "exp", -1);
		info.Gold = ReadInt(_entry, "gold", -1);
		info.Star = ReadInt(_entry, "star", -1);
		info.Diamond = ReadInt(_entry, "diamond", -1);
		info.FriendPoint = ReadInt(_entry, "friendpoint", -1);
		info.RewardID = ReadInt(_entry, "rewardid", -1);
		info.RewardCount = ReadInt(_entry, "rewardcount", -1);
		info.Seq = ReadInt(_entry, "seq", -1);
		info.RuneClass = ReadGrade(_entry, "runeclass");
		info.AccumulatePlayCount = ReadInt(_entry, "accumplaycount", -1);
		info.RuneUpgradeMaterialCount = ReadInt(_entry, "runematerial", -1);
		info.LastHourglassRechargeTime = ReadDate(_entry, "hourglasstime", info.LastHourglassRechargeTime);
		info.ServerTime = ReadDate(_entry, "servertime", info.ServerTime);
		info.ClothMaterialList = ReadClothMaterials(_entry, "clothmaterial");
		return info;
	}

	// { "<fabric item id>": count } -> the four fabrics (item 10101 is RedFebric ... 10104
	// PurpleFebric); only the fabrics present.
	private static Dictionary<ClothMaterialType, int> ReadClothMaterials(Hashtable _entry, string _key)
	{
		Dictionary<ClothMaterialType, int> result = new Dictionary<ClothMaterialType, int>();
		Hashtable table = (_entry != null) ? _entry[_key] as Hashtable : null;
		if (table == null) return result;
		foreach (DictionaryEntry pair in table)
		{
			int itemID;
			if (!int.TryParse(pair.Key.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out itemID)) continue;
			int type = itemID - 10100;
			if (type < (int)ClothMaterialType.RedFebric || type > (int)ClothMaterialType.PurpleFebric) continue;
			result[(ClothMaterialType)type] = ReadInt(table, pair.Key.ToString(), 0);
		}
		return result;
	}

	// { "<item id>": count } -> counts by item id.
	private static Dictionary<int, int> ReadCounts(Hashtable _entry, string _key)
	{
		Dictionary<int, int> result = new Dictionary<int, int>();
		Hashtable table = (_entry != null) ? _entry[_key] as Hashtable : null;
		if (table == null) return result;
		foreach (DictionaryEntry pair in table)
		{
			int id;
			if (int.TryParse(pair.Key.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
				result[id] = ReadInt(table, pair.Key.ToString(), 0);
		}
		return result;
	}

	// A rune: id, grade, level, isnew, suboptid, suboptvalue (a sub option only when suboptid > 0).
	private static UserRuneInfo ReadRune(Hashtable _rune)
	{
		UserRuneInfo info = new UserRuneInfo(ReadInt(_rune, "id", 0), ReadGrade(_rune, "grade"), ReadInt(_rune, "level", 0), ReadBool(_rune, "isnew", false));
		int optionID = ReadInt(_rune, "suboptid", 0);
		if (optionID > 0) info.SubOptionInfoList.Add(new OptionValueInfo(optionID, ReadFloat(_rune, "suboptvalue", 0f), 0f, 0f));
		return info;
	}

	// A friend: accseq, nickname, character (index), level, charrefine, clothid, clothgrade,
	// runeid, runegrade, runelevel, type (FriendRelationShipType by number or name), lastactivity,
	// useabletime (when a used friend is free again; earlier than now = free).
	private static AccountFriendInfo ReadFriend(Hashtable _friend)
	{
		AccountFriendInfo info = new AccountFriendInfo(ReadString(_friend, "accseq", string.Empty), ReadInt(_friend, "level", 0),
			ReadString(_friend, "nickname", string.Empty), ReadEnum(_friend, "character", CharacterName.None),
			ReadInt(_friend, "charrefine", 0), ReadInt(_friend, "clothid", 0), ReadInt(_friend, "clothgrade", 0),
			ReadInt(_friend, "runeid", 0), ReadInt(_friend, "runelevel", 0), ReadEnum(_friend, "type", FriendRelationShipType.None));
		info.FriendRuneGrade = ReadGrade(_friend, "runegrade");
		info.LastActivityDateTime = ReadDate(_friend, "lastactivity", info.LastActivityDateTime);
		info.UseableDateTime = ReadDate(_friend, "useabletime", DateTime.MinValue);
		return info;
	}

	// A ranking row: accseq, nickname, level, charrefine, clothid, clothgrade, runeid, runegrade,
	// runelevel, score.
	private static InfinityRankInfo ReadRank(Hashtable _rank, bool _isFriend)
	{
		return new InfinityRankInfo(ReadString(_rank, "accseq", string.Empty), ReadString(_rank, "nickname", string.Empty), _isFriend,
			ReadInt(_rank, "level", 0), ReadInt(_rank, "charrefine", 0), ReadInt(_rank, "clothid", 0), ReadInt(_rank, "clothgrade", 0),
			ReadInt(_rank, "runeid", 0), ReadGrade(_rank, "runegrade"), ReadInt(_rank, "runelevel", 0), ReadInt(_rank, "score", 0));
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private static List<RewardInfo> ReadRewards(Hashtable _entry)
	{
		List<RewardInfo> result = new List<RewardInfo>();
		foreach (Hashtable reward in ReadList(_entry, "rewards")) result.Add(ReadReward(reward));
		return result;
	}

	private static RewardInfo ReadReward(Hashtable _reward)
	{
		return new RewardInfo(ReadFloat(_reward, "rate", 0f), ReadInt(_reward, "rewardid", 0), ReadInt(_reward, "count", 0),
			ReadInt(_reward, "seq", -1), ReadGrade(_reward, "grade"));
	}

	private static List<InfinityRankInfo> ReadRanks(Hashtable _entry, string _key, bool _isFriend)
	{
		List<InfinityRankInfo> result = new List<InfinityRankInfo>();
		foreach (Hashtable rank in ReadList(_entry, _key)) result.Add(ReadRank(rank, _isFriend));
		return result;
	}
}
