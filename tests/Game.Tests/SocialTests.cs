using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// Friends, mail, daily quests, records and the daily roulette, tapped through their panels on the world map against
// the server stand-in; what the game scene and other players would send goes to the server as their own packets.
public class SocialTests
{
	[Fact]
	public void APendingRequestIsAcceptedThenTheFriendsProfileShowsAndDeleteEndsTheFriendship()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			string[] other = newPlayer(server, "Runner02");
			Engine.AskAs(server, other, "tSetRequestFriend", "friendaccseq", UserDataManager.Instance.GetAccountSeq(), "request", "1");
			FriendPanel friend = panels.Panel_Friend;
			FriendListPanel friends = (FriendListPanel)friend.TabPanelList[0], pending = (FriendListPanel)friend.TabPanelList[1];

			Engine.Tap(WorldMapGUIManager.Instance.Button_Friend);
			Engine.Tap(friend.RadioButtonList[1]);
			Engine.RunUntil(() => pending.IsOpended() && pending.Button_FriendItemList[0].IsEnable());
			Assert.Equal("Runner02(Lv 1)", pending.Button_FriendItemList[0].GUIText_Nickname.GetText());

			// The accept, its question, confirm and result; the lists reload with the new friend.
			Engine.Tap(pending.Button_FriendItemList[0].Button_Accept);
			Engine.RunUntil(() => pending.Panel_Warning.IsOpended());
			Assert.Equal("Accept this request?", pending.Panel_Warning.GUIText_Message.GetText());
			confirm(pending.Panel_Warning, "You are now friends.");
			Engine.Tap(friend.RadioButtonList[0]);
			Engine.RunUntil(() => friends.IsOpended() && friends.Button_FriendItemList[0].IsEnable());
			Assert.Equal("Runner02(Lv 1)", friends.Button_FriendItemList[0].GUIText_Nickname.GetText());

			// The row opens the friend's profile; once it is closed, the selected friend can be deleted.
			FriendInfoPanel profile = (FriendInfoPanel)panels.Panel_FriendInfo;
			Engine.Tap(friends.Button_FriendItemList[0]);
			Engine.RunUntil(() => profile.IsOpended());
			Assert.Equal("Runner02 (Lv 1)", profile.GUIText_Nickname.GetText());
			Engine.Tap(profile.Button_Close);
			Engine.Tap(friends.Button_DeleteFriend);
			confirm(friends.Panel_Warning, "Request canceled.");
			Engine.RunUntil(() => friends.IsOpended() && !friends.Button_FriendItemList[0].IsEnable());

			Assert.False(friends.Button_FriendItemList[0].IsEnable());
			Assert.DoesNotContain("Runner01", Engine.AskAs(server, other, "tGetFriendList"));
		});
	}

	[Fact]
	public void TheSearchTabSendsAFriendRequestToTheAccountNumberTyped()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			string[] other = newPlayer(server, "Runner02");
			SearchFriendPanel search = (SearchFriendPanel)panels.Panel_Friend.TabPanelList[2];

			Engine.Tap(WorldMapGUIManager.Instance.Button_Friend);
			Engine.Tap(panels.Panel_Friend.RadioButtonList[2]);
			Engine.RunUntil(() => search.IsOpended());
			EZHost.Type(search.Textfield_AccountID.gameObject, other[0]);
			Engine.Tap(search.Button_Request);
			confirm(search.Panel_Warning, "Friend request sent.");

			// The other player now has this one's request waiting.
			Assert.Contains("Runner01", Engine.AskAs(server, other, "tGetFriendList"));
		});
	}

	[Fact]
	public void AClaimedMailGivesItsRewardAndTheListReloads()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			Engine.Ask(server, "tSetCoupon", "code", "WELCOME");
			LetterPanel letters = openLetters(panels);
			Assert.Equal("Diamond 10 ea", letters.Panel_LetterItemList[0].GUIText_Message.GetText());
			int diamonds = UserDataManager.Instance.GetDiamondCount();

			Engine.Tap(letters.Panel_LetterItemList[0].Button_Confirm);
			Engine.RunUntil(() => letters.GetRemainLetterCount() == 0);

			Assert.Equal(diamonds + 10, UserDataManager.Instance.GetDiamondCount());
			Assert.Equal("x 0", letters.GUIText_Count.GetText());
		});
	}

	[Fact]
	public void InTheTutorialTheBackKeyLeavesTheMailboxAndItsRowsUp()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			Engine.Ask(server, "tSetCoupon", "code", "WELCOME");
			LetterPanel letters = panels.Panel_Letter;
			panels.OpenLetterPanel(true);
			Engine.RunUntil(() => letters.IsOpended() && letters.Panel_LetterItemList[0].IsOpended());
			EngineHost.KeyDown(KeyCode.Escape);
			EngineHost.Run(1f);
			Assert.True(letters.IsOpended() && letters.Panel_LetterItemList[0].IsOpended());
		});
	}

	// Past the cap the server answers -1 and grants the mail in full, as LetterPanel books it with the cap message.
	[Fact]
	public void AnHourglassMailPastTheCapShowsTheCapMessageAndBothSidesCountItInFull()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			Engine.Ask(server, "tSetCoupon", "code", "HOURGLASS");
			LetterPanel letters = openLetters(panels);
			int stars = UserDataManager.Instance.GetStarCount();

			Engine.Tap(letters.Panel_LetterItemList[0].Button_Confirm);
			Engine.RunUntil(() => panels.Panel_MessagePopup.IsOpended());
			Assert.Equal("You can hold up to 30 Hourglass.", panels.Panel_MessagePopup.GUIText_Message2.GetText());
			Engine.Tap(panels.Panel_MessagePopup.Button_Confirm);
			WorldMapGoodsCounter counter = WorldMapGUIManager.Instance.Counter_Star;
			Engine.RunUntil(() => letters.GetRemainLetterCount() == 0 && counter.Text_ExtraGoods2.GetText() == (stars + 5 - 30).ToString());

			// The counter shows what is past the cap apart: "30 +5".
			Assert.Equal(new[] { "30", "+", (stars + 5 - 30).ToString() }, new[] { counter.Text_Goods.GetText(), counter.Text_ExtraGoods.GetText(), counter.Text_ExtraGoods2.GetText() });
			Assert.Equal(stars + 5, UserDataManager.Instance.GetStarCount());
			Assert.Equal(stars + 5, number(Engine.Ask(server, "tGetAccountInfo"), "star"));
		});
	}

	[Fact]
	public void ADailyQuestShowsItsProgressAndTheCountdownAndItsClaimMailsTheReward()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// Two endless runs, as the game scene reports them, finish "Play endless mode 2 times".
			for (int i = 0; i < 2; i++)
				Engine.Ask(server, "tSetInfinityResult", "playseq", start(server, "Infinite"), "score", "100");
			DailyQuestPanel quests = panels.Panel_DailyQuest;

			Engine.Tap(WorldMapGUIManager.Instance.Button_DailyQuest);
			Engine.RunUntil(() => quests.GUIText_QuestValueList[1].GetText() != "");
			Assert.Equal("Play endless mode 2 times", quests.GUIText_QuestDescList[1].GetText());
			Assert.Equal(new[] { "0 / 3", "2 / 2" }, new[] { quests.GUIText_QuestValueList[0].GetText(), quests.GUIText_QuestValueList[1].GetText() });
			Assert.False(quests.Button_RequestRewardList[0].IsEnable());
			Match left = Regex.Match(quests.GUIText_RemainTime.GetText(), @"^(\d\d)hours (\d\d)minutes$");
			Assert.InRange(int.Parse(left.Groups[1].Value) * 60 + int.Parse(left.Groups[2].Value) - (DateTime.Today.AddDays(1) - DateTime.Now).TotalMinutes, -2, 1);

			Engine.Tap(quests.Button_RequestRewardList[1]);
			Engine.RunUntil(() => panels.Panel_MessagePopup.IsOpended());
			Assert.Equal("Reward received!", panels.Panel_MessagePopup.GUIText_Message2.GetText());
			Engine.Tap(panels.Panel_MessagePopup.Button_Confirm);
			Engine.RunUntil(() => quests.Label_CompleteCompensateList[1].gameObject.activeSelf);

			Assert.False(quests.Button_RequestRewardList[1].gameObject.activeSelf);
			Assert.Contains("\"itemid\":10004,\"count\":50", Engine.Ask(server, "tGetMailBoxList"));
		});
	}

	[Fact]
	public void TheRecordsShowOnBothPagesAndGooglePlayAsksToSignIn()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			Engine.Ask(server, "tSetStageResult", "playseq", start(server, "Stage"), "zone", "1", "stage", "1", "starcount", "1", "gold", "1234");
			Engine.Ask(server, "tSetInfinityResult", "playseq", start(server, "Infinite"), "score", "5000", "gold", "300", "wave", "4");
			AccumulatePanel records = ((AchievementPanel)panels.Panel_Achievement).Panel_Accumulate;

			Engine.Tap(WorldMapGUIManager.Instance.Button_Achievement);
			Engine.RunUntil(() => records.IsOpended());
			Assert.Equal(new[] { ": 5,000", ": 300", ": 4 Wave", ": 1", ": 300" }, new[] { records.GUIText_Value_1.GetText(), records.GUIText_Value_2.GetText(),
				records.GUIText_Value_3.GetText(), records.GUIText_Value_4.GetText(), records.GUIText_Value_5.GetText() });
			Engine.Tap(records.Button_PrevPage);
			Assert.Equal(new[] { " : 1,234", " : 1,234" }, new[] { records.GUIText_Value_2.GetText(), records.GUIText_Value_3.GetText() });

			// Sign-in never succeeds here: the Google Play button asks for it.
			Engine.Tap(records.Button_GooglePlayAchievements);
			Engine.RunUntil(() => panels.Panel_MessagePopup.IsOpended());
			Assert.Equal(StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_GOOGLEPLUS_SIGN_IN), panels.Panel_MessagePopup.GUIText_Message2.GetText());

			// The second tab: the outfit collection.
			Engine.Tap(panels.Panel_MessagePopup.Button_Confirm);
			AchievementPanel achievement = (AchievementPanel)panels.Panel_Achievement;
			Engine.Tap(achievement.Button_ClothCollection);
			Engine.RunUntil(() => achievement.Panel_ClothCollection.IsOpended(), 120);
			Assert.True(achievement.Panel_ClothCollection.IsOpended());
		});
	}

	[Fact]
	public void TheDailyRouletteLandsOnTheWonRewardAndGivesIt()
	{
		Engine.WithWorldMap(true, (server, panels) =>
		{
			RoulettePanel roulette = panels.Panel_Roulette;
			Engine.RunUntil(() => roulette.IsOpended(), 120);
			// The wheel has no close button: the back key leaves it up, only its spin closes it.
			EngineHost.KeyDown(KeyCode.Escape);
			EngineHost.Run(1f);
			Assert.True(roulette.IsOpended());
			Engine.Tap(roulette.Button_Start);
			Engine.RunUntil(() => roulette.Panel_Compensation.IsOpended(), 600);

			// The board turned 45 degrees a slot to the slot showing the won reward's icon.
			int slot = Mathf.RoundToInt(roulette.Image_RouletteBoard.transform.eulerAngles.z / 45f) % 8;
			Assert.Equal(icon(roulette.Panel_Compensation.Image_Slot.gameObject), icon(roulette.Obj_SlotList[slot]));
			// The server drew and booked the reward with the account load; ItemUtility gave the same on the client.
			string account = Engine.Ask(server, "tGetAccountInfo");
			Assert.Equal(new[] { number(account, "gold"), number(account, "diamond"), number(account, "star"), number(account, "friendpoint"),
				number(account, "runematerial"), number(account, "10011"), number(account, "10013"), number(account, "10101") },
				new[] { UserDataManager.Instance.GetGoldCount(), UserDataManager.Instance.GetDiamondCount(), UserDataManager.Instance.GetStarCount(),
				UserDataManager.Instance.GetFriendPoint(), UserDataManager.Instance.GetRuneUpgradeMaterialCount(), UserDataManager.Instance.GetItemCountByID(10011),
				UserDataManager.Instance.GetItemCountByID(10013), UserDataManager.Instance.GetClothMaterialCount(SelveLin.ClothMaterialType.RedFebric) });
		});
	}

	// The friend warning's question confirmed, then its result, which reads as given, confirmed.
	static void confirm(FriendsWarningPanel _warning, string _result)
	{
		Engine.RunUntil(() => _warning.IsOpended());
		Engine.Tap(_warning.Button_Confirm);
		Engine.RunUntil(() => _warning.IsOpended() && !_warning.Button_Cancel.gameObject.activeSelf);
		Assert.Equal(_result, _warning.GUIText_Message.GetText());
		Engine.Tap(_warning.Button_Confirm);
	}

	static LetterPanel openLetters(WorldMapPanelManager _panels)
	{
		Engine.Tap(WorldMapGUIManager.Instance.Button_Letter);
		Engine.RunUntil(() => _panels.Panel_Letter.GetRemainLetterCount() > 0 && _panels.Panel_Letter.Panel_LetterItemList[0].IsOpended());
		return _panels.Panel_Letter;
	}

	// The icon frame shown by the item image under the object.
	static Vector2 icon(GameObject _holder)
	{
		return _holder.transform.GetChild(0).GetComponent<SimpleSprite>().lowerLeftPixel;
	}

	// Another player's account (seq, cert key), made through the server's packets as the game makes one.
	internal static string[] newPlayer(GameServer _server, string _nickname)
	{
		string reply = _server.Handle(new Dictionary<string, string> { { "header", "tSetNewAccount" }, { "deviceid", _nickname }, { "nickname", _nickname } });
		return new[] { Regex.Match(reply, "\"accseq\":\"(\\w+)\"").Groups[1].Value, Regex.Match(reply, "\"certkey\":\"(\\w+)\"").Groups[1].Value };
	}

	// A run started for this player in the mode (stage 1-1 for Stage), as the world map starts one: its play seq.
	static string start(GameServer _server, string _mode)
	{
		return Regex.Match(Engine.Ask(_server, "tSetGameStart", "mode", _mode, "zone", "1", "stage", "1", "charindex", "1"), "\"playseq\":\"(\\w+)\"").Groups[1].Value;
	}

	static int number(string _json, string _key) { return int.Parse(Regex.Match(_json, "\"" + _key + "\":(\\d+)").Groups[1].Value); }
}
