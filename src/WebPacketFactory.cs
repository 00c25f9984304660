using SelveLin;
using System.Collections.Generic;

/// <summary>
/// Builds the request packets WebManager posts. A packet is a set of form fields: "header" (the
/// packet name), "accseq" and "certkey" (empty before login), then the fields below. Values are
/// strings: numbers in invariant digits, bools as "1"/"0", enums by name (e.g. "Stage"), lists as
/// comma-separated numbers.
/// </summary>
public static class WebPacketFactory
{
	public const string HEADER = "header";
	public const string ACCOUNT_SEQ = "accseq";
	public const string CERTIFICATION_KEY = "certkey";

//=========================================================
// login and account (names chosen here; src does not name them)
//---------------------------------------------------------
	// tSetNewAccount: deviceid, nickname. Creates the account; reply accseq, certkey.
	public static Dictionary<string, string> CreateSetNewAccount(string _accSeq, string _certKey, string _deviceID, string _nickname)
	{
		Dictionary<string, string> packet = create("tSetNewAccount", _accSeq, _certKey);
		packet.Add("deviceid", _deviceID);
		packet.Add("nickname", _nickname);
		return packet;
	}

	// tGetLogin: deviceid, userid, password (the last two empty for the device login). Reply
	// accseq, certkey.
	public static Dictionary<string, string> CreateGetLogin(string _accSeq, string _certKey, string _deviceID, string _userID = "", string _password = "")
	{
		Dictionary<string, string> packet = create("tGetLogin", _accSeq, _certKey);
		packet.Add("deviceid", _deviceID);
		packet.Add("userid", _userID);
		packet.Add("password", _password);
		return packet;
	}

	// tGetAccountInfo: no fields. Reply: the whole account (WebResultFactory.CreateAccountData).
	public static Dictionary<string, string> CreateGetAccountInfo(string _accSeq, string _certKey)
	{
		return create("tGetAccountInfo", _accSeq, _certKey);
	}

//=========================================================
// game start, result and continue (names chosen here)
//---------------------------------------------------------
	// tSetGameStart: mode (Stage/Infinite), zone, stage, charindex, items (item IDs chosen before
	// the run), friendaccseq (empty when no friend), randomfriend. Charges the start; reply
	// playseq and the balances.
	public static Dictionary<string, string> CreateSetGameStart(string _accSeq, string _certKey, GameMode _mode, int _zone, int _stage, int _charIndex, List<int> _itemIDList, string _friendAccSeq, bool _isRandomFriend)
	{
		Dictionary<string, string> packet = create("tSetGameStart", _accSeq, _certKey);
		packet.Add("mode", _mode.ToString());
		packet.Add("zone", str(_zone));
		packet.Add("stage", str(_stage));
		packet.Add("charindex", str(_charIndex));
		packet.Add("items", list(_itemIDList));
		packet.Add("friendaccseq", _friendAccSeq ?? string.Empty);
		packet.Add("randomfriend", flag(_isRandomFriend));
		return packet;
	}

	// tSetStageResult: playseq, zone, stage, starcount (waves cleared), gold (coins picked up),
	// exp. Reply: the balances, level and exp after the run.
	public static Dictionary<string, string> CreateSetStageResult(string _accSeq, string _certKey, string _playSeq, int _zone, int _stage, int _starCount, int _gold, int _exp)
	{
		Dictionary<string, string> packet = create("tSetStageResult", _accSeq, _certKey);
		packet.Add("playseq", _playSeq ?? string.Empty);
		packet.Add("zone", str(_zone));
		packet.Add("stage", str(_stage));
		packet.Add("starcount", str(_starCount));
		packet.Add("gold", str(_gold));
		packet.Add("exp", str(_exp));
		return packet;
	}

	// tSetInfinityResult: playseq, score, gold, wave, exp. Reply: the balances and the infinity
	// record (high score, rank).
	public static Dictionary<string, string> CreateSetInfinityResult(string _accSeq, string _certKey, string _playSeq, int _score, int _gold, int _wave, int _exp)
	{
		Dictionary<string, string> packet = create("tSetInfinityResult", _accSeq, _certKey);
		packet.Add("playseq", _playSeq ?? string.Empty);
		packet.Add("score", str(_score));
		packet.Add("gold", str(_gold));
		packet.Add("wave", str(_wave));
		packet.Add("exp", str(_exp));
		return packet;
	}

	// tSetContinue: playseq. Charges the continue diamonds; reply diamond (the balance).
	public static Dictionary<string, string> CreateSetContinue(string _accSeq, string _certKey, string _playSeq)
	{
		Dictionary<string, string> packet = create("tSetContinue", _accSeq, _certKey);
		packet.Add("playseq", _playSeq ?? string.Empty);
		return packet;
	}

//=========================================================
// account and options
//---------------------------------------------------------
	// tGetCouponSerial: no fields. Reply serial (the cross-promotion coupon serial).
	public static Dictionary<string, string> CreateGetCouponSerial(string _accSeq, string _certKey)
	{
		return create("tGetCouponSerial", _accSeq, _certKey);
	}

	// tSetChangeNickName: nickname.
	public static Dictionary<string, string> CreateSetChangeNickname(string _accSeq, string _certKey, string _nickname)
	{
		Dictionary<string, string> packet = create("tSetChangeNickName", _accSeq, _certKey);
		packet.Add("nickname", _nickname ?? string.Empty);
		return packet;
	}

	// tSetInitAccount: deviceid. Wipes the account.
	public static Dictionary<string, string> CreateSetInitAccount(string _accSeq, string _certKey, string _deviceID)
	{
		Dictionary<string, string> packet = create("tSetInitAccount", _accSeq, _certKey);
		packet.Add("deviceid", _deviceID ?? string.Empty);
		return packet;
	}

	// tSetGAccInfo: socialid (the Google+ user id).
	public static Dictionary<string, string> CreateSetGooglePlusAccountInfo(string _accSeq, string _certKey, string _socialID)
	{
		Dictionary<string, string> packet = create("tSetGAccInfo", _accSeq, _certKey);
		packet.Add("socialid", _socialID ?? string.Empty);
		return packet;
	}

//=========================================================
// collection and shop
//---------------------------------------------------------
	// tGetAchievement: no fields.
	public static Dictionary<string, string> CreateGetAchievement(string _accSeq, string _certKey)
	{
		return create("tGetAchievement", _accSeq, _certKey);
	}

	// tSetCharacter: charindex, selected (1 = make it the played character), clothid (worn
	// cloth), goodstype (ETC: no purchase; Gold/Diamond: refine paid with it).
	public static Dictionary<string, string> CreateSetCharacter(string _accSeq, string _certKey, int _charIndex, bool _isSelected, int _clothID, GoodsType _goodsType)
	{
		Dictionary<string, string> packet = create("tSetCharacter", _accSeq, _certKey);
		packet.Add("charindex", str(_charIndex));
		packet.Add("selected", flag(_isSelected));
		packet.Add("clothid", str(_clothID));
		packet.Add("goodstype", _goodsType.ToString());
		return packet;
	}

	// tSetCloth: charindex, clothid, grade. Crafts the cloth.
	public static Dictionary<string, string> CreateSetCloth(string _accSeq, string _certKey, int _charIndex, int _clothID, int _grade)
	{
		Dictionary<string, string> packet = create("tSetCloth", _accSeq, _certKey);
		packet.Add("charindex", str(_charIndex));
		packet.Add("clothid", str(_clothID));
		packet.Add("grade", str(_grade));
		return packet;
	}

	// tSetBuyClothMat: goodstype (paid with; Diamond), charindex, itemid (the fabric item).
	public static Dictionary<string, string> CreateSetBuyClothMaterial(string _accSeq, string _certKey, GoodsType _goodsType, int _charIndex, int _fabricItemID)
	{
		Dictionary<string, string> packet = create("tSetBuyClothMat", _accSeq, _certKey);
		packet.Add("goodstype", _goodsType.ToString());
		packet.Add("charindex", str(_charIndex));
		packet.Add("itemid", str(_fabricItemID));
		return packet;
	}

	// tSetBuyStoreItem: itemid (StoreDB item), purchasetype (Cash/Diamond).
	public static Dictionary<string, string> CreateSetBuyStoreItem(string _accSeq, string _certKey, int _itemID, PurchaseDBType _purchaseType)
	{
		Dictionary<string, string> packet = create("tSetBuyStoreItem", _accSeq, _certKey);
		packet.Add("itemid", str(_itemID));
		packet.Add("purchasetype", _purchaseType.ToString());
		return packet;
	}

	// tGetVIPExpire: no fields.
	public static Dictionary<string, string> CreateGetVIPExpire(string _accSeq, string _certKey)
	{
		return create("tGetVIPExpire", _accSeq, _certKey);
	}

	// tGetCurrency: no fields.
	public static Dictionary<string, string> CreateGetCurrency(string _accSeq, string _certKey)
	{
		return create("tGetCurrency", _accSeq, _certKey);
	}

	// tGetGachaResult: gachatype (5 friend point, 6 diamond), count (1 or 5).
	public static Dictionary<string, string> CreateGetGachaResult(string _accSeq, string _certKey, int _gachaType, int _count)
	{
		Dictionary<string, string> packet = create("tGetGachaResult", _accSeq, _certKey);
		packet.Add("gachatype", str(_gachaType));
		packet.Add("count", str(_count));
		return packet;
	}

	// tGetCouponMSG: sdkindex (1 default/YT, 2 Idongjugerji, 3 MM, 4 JS).
	public static Dictionary<string, string> CreateGetCouponMessage(string _accSeq, string _certKey, int _sdkIndex)
	{
		Dictionary<string, string> packet = create("tGetCouponMSG", _accSeq, _certKey);
		packet.Add("sdkindex", str(_sdkIndex));
		return packet;
	}

	// tSetCoupon: code.
	public static Dictionary<string, string> CreateSetCoupon(string _accSeq, string _certKey, string _code)
	{
		Dictionary<string, string> packet = create("tSetCoupon", _accSeq, _certKey);
		packet.Add("code", _code ?? string.Empty);
		return packet;
	}

	// tGetDailyQuest: no fields.
	public static Dictionary<string, string> CreateGetDailyQuest(string _accSeq, string _certKey)
	{
		return create("tGetDailyQuest", _accSeq, _certKey);
	}

	// tSetRequestReward: rewardtype (Quest), id (the quest id).
	public static Dictionary<string, string> CreateSetRequestReward(string _accSeq, string _certKey, RewardType _rewardType, int _id)
	{
		Dictionary<string, string> packet = create("tSetRequestReward", _accSeq, _certKey);
		packet.Add("rewardtype", _rewardType.ToString());
		packet.Add("id", str(_id));
		return packet;
	}

	// tGetMailBoxList: no fields.
	public static Dictionary<string, string> CreateGetMailBoxList(string _accSeq, string _certKey)
	{
		return create("tGetMailBoxList", _accSeq, _certKey);
	}

	// tGetReceiveMail: mailseq.
	public static Dictionary<string, string> CreateGetReceiveMail(string _accSeq, string _certKey, long _mailSeq)
	{
		Dictionary<string, string> packet = create("tGetReceiveMail", _accSeq, _certKey);
		packet.Add("mailseq", str(_mailSeq));
		return packet;
	}

//=========================================================
// runes, friends and play preparation
//---------------------------------------------------------
	// tSetRune: runeseq, materialseq (0 = none), charindex, type (EQUIP/IMPROVE), equip (1 = wear
	// on charindex, 0 = take off), failcount, tutorial. EQUIP = equip or release; IMPROVE with
	// materialseq > 0 = improve; IMPROVE with materialseq 0 = grade upgrade.
	public static Dictionary<string, string> CreateSetRune(string _accSeq, string _certKey, long _runeSeq, long _materialRuneSeq, int _charIndex, RuneImproveType _type, bool _isEquip, int _failCount, bool _isTutorial)
	{
		Dictionary<string, string> packet = create("tSetRune", _accSeq, _certKey);
		packet.Add("runeseq", str(_runeSeq));
		packet.Add("materialseq", str(_materialRuneSeq));
		packet.Add("charindex", str(_charIndex));
		packet.Add("type", _type.ToString());
		packet.Add("equip", flag(_isEquip));
		packet.Add("failcount", str(_failCount));
		packet.Add("tutorial", flag(_isTutorial));
		return packet;
	}

	// tSetRuneExtract: runeseq.
	public static Dictionary<string, string> CreateSetRuneExtract(string _accSeq, string _certKey, long _runeSeq)
	{
		Dictionary<string, string> packet = create("tSetRuneExtract", _accSeq, _certKey);
		packet.Add("runeseq", str(_runeSeq));
		return packet;
	}

	// tGetFriendList: all (the caller's flag; it passes 0).
	public static Dictionary<string, string> CreateGetFriendList(string _accSeq, string _certKey, bool _all = false)
	{
		Dictionary<string, string> packet = create("tGetFriendList", _accSeq, _certKey);
		packet.Add("all", flag(_all));
		return packet;
	}

	// tSetRequestFriend: friendaccseq, request (1 = ask, 0 = cancel or delete).
	public static Dictionary<string, string> CreateSetRequestFriend(string _accSeq, string _certKey, string _friendAccSeq, bool _request)
	{
		Dictionary<string, string> packet = create("tSetRequestFriend", _accSeq, _certKey);
		packet.Add("friendaccseq", _friendAccSeq ?? string.Empty);
		packet.Add("request", flag(_request));
		return packet;
	}

	// tSetAcceptFriend: friendaccseq, accept (1 = accept, 0 = deny).
	public static Dictionary<string, string> CreateSetAcceptFriend(string _accSeq, string _certKey, string _friendAccSeq, bool _accept)
	{
		Dictionary<string, string> packet = create("tSetAcceptFriend", _accSeq, _certKey);
		packet.Add("friendaccseq", _friendAccSeq ?? string.Empty);
		packet.Add("accept", flag(_accept));
		return packet;
	}

	// tGetPrepareMode: mode (Stage/Infinite).
	public static Dictionary<string, string> CreateGetPrepareMode(string _accSeq, string _certKey, GameMode _mode)
	{
		Dictionary<string, string> packet = create("tGetPrepareMode", _accSeq, _certKey);
		packet.Add("mode", _mode.ToString());
		return packet;
	}

	// tGetInfinityRank: no fields.
	public static Dictionary<string, string> CreateGetInfinityRank(string _accSeq, string _certKey)
	{
		return create("tGetInfinityRank", _accSeq, _certKey);
	}

//=========================================================
// game scene
//---------------------------------------------------------
	// tGetStageReward: stage, zone, count (chests picked up), playseq.
	public static Dictionary<string, string> CreateGetStageReward(string _accSeq, string _certKey, int _stage, int _zone, int _gettingItemCount, string _playSeq)
	{
		Dictionary<string, string> packet = create("tGetStageReward", _accSeq, _certKey);
		packet.Add("stage", str(_stage));
		packet.Add("zone", str(_zone));
		packet.Add("count", str(_gettingItemCount));
		packet.Add("playseq", _playSeq ?? string.Empty);
		return packet;
	}

	// tSetFriendlyPoint: point.
	public static Dictionary<string, string> CreateSetFriendlyPoint(string _accSeq, string _certKey, int _point)
	{
		Dictionary<string, string> packet = create("tSetFriendlyPoint", _accSeq, _certKey);
		packet.Add("point", str(_point));
		return packet;
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private static Dictionary<string, string> create(string _packetName, string _accSeq, string _certKey)
	{
		Dictionary<string, string> packet = new Dictionary<string, string>();
		packet.Add(HEADER, _packetName);
		packet.Add(ACCOUNT_SEQ, _accSeq ?? string.Empty);
		packet.Add(CERTIFICATION_KEY, _certKey ?? string.Empty);
		return packet;
	}

	private static string str(long _value)
	{
		return _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	private static string flag(bool _value)
	{
		return _value ? "1" : "0";
	}

	private static string list(List<int> _values)
	{
		if (_values == null) return string.Empty;
		List<string> parts = new List<string>();
		foreach (int value in _values) parts.Add(str(value));
		return string.Join(",", parts.ToArray());
	}
}
