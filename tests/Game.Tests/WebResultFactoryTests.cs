/*
 * Checks WebResultFactory's converters from decoded server replies into game data objects. Each
 * reply maps a packet name to an array of entries. The tests cover error fields, balance replies,
 * list replies, the prepare-mode bundle and single-record replies, each with the result for a null
 * reply. Values arrive as numbers in some entries and as strings in others, and both are expected
 * to parse the same way.
 */
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using Xunit;

// The replies are JSON as the server sends it, decoded the way WebManager decodes it.
public class WebResultFactoryTests
{
	/// <summary>
	/// Lets the test JSON use single quotes inside C# strings; every single quote becomes a double
	/// quote before decoding, so no value can contain an apostrophe.
	/// </summary>
	static Hashtable Reply(string _json)
	{
		return (Hashtable)MiniJSON.jsonDecode(_json.Replace('\'', '"'));
	}

	[Fact]
	public void ErrorCodeAndMessageComeFromTheEntryAndDefaultToSuccess()
	{
		// Two entries under one packet: the first has a numeric error and a message, the second
		// has its error as a string and no message.
		Hashtable reply = Reply("{'tGetFriendList':[{'error':-50,'message':'try later'},{'error':'-3'}]}");

		Assert.Equal(-50, WebResultFactory.GetErrorCode(reply, "tGetFriendList"));
		Assert.Equal("try later", WebResultFactory.GetErrorMessage(reply, "tGetFriendList"));
		// The optional third argument picks the entry by index, and the string "-3" still parses
		// to the number.
		Assert.Equal(-3, WebResultFactory.GetErrorCode(reply, "tGetFriendList", 1));
		Assert.Equal(string.Empty, WebResultFactory.GetErrorMessage(reply, "tGetFriendList", 1));
		// A missing reply, packet or entry reads as success with no message.
		Assert.Equal(0, WebResultFactory.GetErrorCode(null, "tGetFriendList"));
		Assert.Equal(0, WebResultFactory.GetErrorCode(reply, "tGetCurrency"));
		Assert.Equal(0, WebResultFactory.GetErrorCode(reply, "tGetFriendList", 2));
		Assert.Equal(string.Empty, WebResultFactory.GetErrorMessage(null, "tGetFriendList"));
	}

	[Fact]
	public void GoodsRepliesGiveTheBalancesAndMinusOneForWhatIsMissing()
	{
		// Diamond arrives as a string and gold as a number; of the three cloth material keys, 99
		// is left out of the material map.
		Hashtable reply = Reply("{'tSetBuyClothMat':[{'error':0,'diamond':'85','gold':1200,'clothmaterial':{'10101':3,'10104':'7','99':1}}]}");
		AccountGoodsInfo goods = WebResultFactory.CreateAccountInfoList(reply, "tSetBuyClothMat");

		Assert.Equal(85, goods.Diamond);
		Assert.Equal(1200, goods.Gold);
		Assert.Equal(-1, goods.Star);
		Assert.Equal(-1, goods.FriendPoint);
		Assert.Equal(-1, goods.RewardID);
		Assert.Equal(new Dictionary<ClothMaterialType, int> { { ClothMaterialType.RedFebric, 3 }, { ClothMaterialType.PurpleFebric, 7 } }, goods.ClothMaterialList);

		Hashtable purchase = Reply("{'tSetBuyStoreItem':[{'error':0,'gold':10,'diamond':20,'star':30}]}");
		Assert.Equal(30, WebResultFactory.CreatePurchaseInfo(purchase).GoodsInfo.Star);

		AccountGoodsInfo none = WebResultFactory.CreateAccountInfoList(null, "tGetCurrency");
		Assert.Equal(-1, none.Diamond);
		Assert.Equal(-1, none.FriendPoint);
		Assert.Empty(none.ClothMaterialList);
		Assert.Equal(-1, WebResultFactory.CreatePurchaseInfo(null).GoodsInfo.Gold);
		// For a null reply the VIP remaining time is 0, not -1.
		Assert.Equal(0, WebResultFactory.CreateVIPExpireDayPerSec(null));
	}

	[Fact]
	public void ListRepliesGiveTheirEntriesAndEmptyListsForNull()
	{
		Hashtable gacha = Reply("{'tGetGachaResult':[{'error':0,'rewards':[{'rewardid':30001,'count':1,'seq':77,'grade':2},{'rewardid':10003,'count':500}]}]}");
		List<RewardInfo> rewards = WebResultFactory.CreateGachaResultInfo(gacha);
		Assert.Equal(2, rewards.Count);
		Assert.Equal(30001, rewards[0].RewardID);
		Assert.Equal(77, rewards[0].Seq);
		// Grade 2 in a reward reads as RuneGrade.B, and the second reward, which has no seq or
		// grade, still keeps its count.
		Assert.Equal(RuneGrade.B, rewards[0].Grade);
		Assert.Equal(500, rewards[1].Count);

		Hashtable mail = Reply("{'tGetMailBoxList':[{'error':0,'mails':[{'seq':'9000000001','itemid':10004,'count':3,'sender':'GM','title':'Hi','validtime':'2030-01-02 03:04:05'}]}]}");
		MailInfo letter = WebResultFactory.CreateMailBoxInfoList(mail)[0];
		// The mail seq is beyond int range, so it is parsed from its string into a long.
		Assert.Equal(9000000001L, letter.Seq);
		Assert.Equal("GM", letter.SenderNickname);
		Assert.Equal(new System.DateTime(2030, 1, 2, 3, 4, 5), letter.ValidTime);

		Hashtable friends = Reply("{'tGetFriendList':[{'error':0,'friends':[{'accseq':'12','nickname':'Ann','character':3,'type':'Friend','runegrade':3}]},{'error':0,'friends':[{'accseq':'13','type':3}]}]}");
		// Each entry of the friend packet yields its own list, so the result is a list of lists;
		// type arrives as the name "Friend" in one entry and as the number 3 in the other.
		List<List<AccountFriendInfo>> friendLists = WebResultFactory.CreateFriendInfoList(friends);
		Assert.Equal(CharacterName.Orcu, friendLists[0][0].SelectedCharacter);
		Assert.Equal(FriendRelationShipType.Friend, friendLists[0][0].Type);
		Assert.Equal(RuneGrade.A, friendLists[0][0].FriendRuneGrade);
		Assert.Equal(FriendRelationShipType.Accepting, friendLists[1][0].Type);

		Hashtable rune = Reply("{'tSetRune':[{'error':1,'runes':[{'seq':5,'id':30002,'grade':1,'level':4,'suboptid':12,'suboptvalue':1.5}]}]}");
		// The rune reply's error 1 still yields the rune, and the result is keyed by the rune's
		// seq, 5.
		UserRuneInfo refined = WebResultFactory.CreateUserRuneInfo(rune)[5];
		Assert.Equal(4, refined.RefineLevel);
		Assert.Equal(1.5f, refined.SubOptionInfoList[0].Value);

		Hashtable coupons = Reply("{'tGetCouponMSG':[{'error':0,'coupons':[{'name':'A','description':'a'},{'name':'B','description':'b'}]}]}");
		// Each coupon fills two numbered slots, name then description, counting from 1 across all
		// coupons.
		Assert.Equal(new Dictionary<int, string> { { 1, "A" }, { 2, "a" }, { 3, "B" }, { 4, "b" } }, WebResultFactory.CreateCouponMessageList(coupons));

		Assert.Empty(WebResultFactory.CreateGachaResultInfo(null));
		Assert.Empty(WebResultFactory.CreateStageRewardList(null));
		Assert.Empty(WebResultFactory.CreateMailBoxInfoList(null));
		Assert.Empty(WebResultFactory.CreateUserRuneInfo(null));
		Assert.Empty(WebResultFactory.CreateCouponMessageList(null));
		Assert.Equal(2, WebResultFactory.CreateFriendInfoList(null).Count);
		Assert.Empty(WebResultFactory.CreateFriendInfoList(null)[1]);
		Assert.Empty(WebResultFactory.CreateAccountDailyQuestInfo(null).UserDailyQuestInfoList);
	}

	[Fact]
	public void PrepareDataHoldsFriendsBoxedCountsAndRankingsEvenForNull()
	{
		Hashtable reply = Reply("{'tGetPrepareMode':[{'error':0,'randomfriend':{'accseq':'40','nickname':'Rnd'},'friends':[{'accseq':'41','useabletime':'2000-01-01 00:00:00'}]," +
			"'freeremain':2,'diafriend':'3','friendrank':[{'accseq':'41','score':900}],'toprank':[{'accseq':'1','score':5000},{'accseq':'2','score':4000}]}]}");
		// In Infinite mode the bundle has five parts in a fixed order: random friend, friends,
		// counts, friend ranking, top ranking.
		ArrayList data = WebResultFactory.CreatePrepareData(reply, GameMode.Infinite);

		Assert.Equal(5, data.Count);
		Assert.Equal("Rnd", ((List<AccountFriendInfo>)data[0])[0].Nickname);
		Assert.Equal("41", ((List<AccountFriendInfo>)data[1])[0].FriendAccountSeq);
		Dictionary<string, object> counts = (Dictionary<string, object>)data[2];
		// The counts dictionary holds boxed values, so they are unboxed with (int); diafriend came
		// in as the string "3" and is stored as an int.
		Assert.Equal(2, (int)counts["freeremain"]);
		Assert.Equal(3, (int)counts["diafriend"]);
		Assert.True(((List<InfinityRankInfo>)data[3])[0].IsFriend);
		Assert.Equal(5000, ((List<InfinityRankInfo>)data[4])[0].Score);

		ArrayList empty = WebResultFactory.CreatePrepareData(null, GameMode.Stage);
		// Stage mode drops the two ranking lists, leaving three parts; with a null reply the
		// friend lists are empty and freeremain is -1.
		Assert.Equal(3, empty.Count);
		Assert.Empty((List<AccountFriendInfo>)empty[0]);
		Assert.Empty((List<AccountFriendInfo>)empty[1]);
		Assert.Equal(-1, (int)((Dictionary<string, object>)empty[2])["freeremain"]);
		Assert.Equal(5, WebResultFactory.CreatePrepareData(null, GameMode.Infinite).Count);
	}

	[Fact]
	public void SingleRecordRepliesGiveTheirFieldsAndDefaultsForNull()
	{
		Hashtable rank = Reply("{'tGetInfinityRank':[{'error':0,'highscore':12000,'accumscore':40000,'rank':'7','maxgold':350,'rankpercent':12.5}]}");
		AccountInfinityRankInfo rankInfo = WebResultFactory.CreateUserInfinityRankInfo(rank);
		Assert.Equal(12000, rankInfo.HighScore);
		Assert.Equal(7, rankInfo.Rank);
		// rankpercent is read as a float into RankPerPercent, and rank sent as the text "7" parses
		// to 7.
		Assert.Equal(12.5f, rankInfo.RankPerPercent);

		Hashtable nickname = Reply("{'tSetChangeNickName':[{'error':0,'nickname':'Newbie','diamond':90}]}");
		AccountGameInfo changed = WebResultFactory.CreateChangedNicknameInfo(nickname);
		Assert.Equal("Newbie", changed.Nickname);
		Assert.Equal(90, changed.LevelInfo.Diamond);

		Hashtable achievement = Reply("{'tGetAchievement':[{'error':0,'stagemaxgold':10,'infinitymaxwave':6,'infinityaccumgold':99}]}");
		UserAccumAchievementInfo accum = WebResultFactory.CreateAchievementInfo(achievement);
		Assert.Equal(10, accum.StageMaxGold);
		Assert.Equal(6, accum.InfinityMaxWave);
		Assert.Equal(99, accum.InfinityAccumGold);

		Hashtable quests = Reply("{'tGetDailyQuest':[{'error':0,'nowtime':'2030-05-06 07:08:09','quests':[{'id':3,'value':2,'received':1},{'id':1,'value':0,'received':false}]}]}");
		AccountDailyQuestInfo daily = WebResultFactory.CreateAccountDailyQuestInfo(quests);
		Assert.Equal(new System.DateTime(2030, 5, 6, 7, 8, 9), daily.NowTime);
		// The quest map keeps the reply's order, 3 then 1, rather than sorting by id.
		Assert.Equal(new List<int> { 3, 1 }, new List<int>(daily.UserDailyQuestInfoList.Keys));
		// received is sent as 1 here and as false in the next entry; the 1 reads as true.
		Assert.True(daily.UserDailyQuestInfoList[3].IsReceipted);

		Assert.Equal("ABC-123", WebResultFactory.CreateGetCouponSerial(Reply("{'tGetCouponSerial':[{'error':0,'serial':'ABC-123'}]}")));
		Assert.Equal(86400, WebResultFactory.CreateVIPExpireDayPerSec(Reply("{'tGetVIPExpire':[{'error':0,'vipremainsec':86400}]}")));

		// For a null reply these single-record converters give 0 for numbers and string.Empty for
		// text, unlike the -1 used in goods replies.
		Assert.Equal(0, WebResultFactory.CreateUserInfinityRankInfo(null).HighScore);
		Assert.Equal(string.Empty, WebResultFactory.CreateChangedNicknameInfo(null).Nickname);
		Assert.Equal(0, WebResultFactory.CreateAchievementInfo(null).InfinityPlayCount);
		Assert.Equal(string.Empty, WebResultFactory.CreateGetCouponSerial(null));
	}
}
