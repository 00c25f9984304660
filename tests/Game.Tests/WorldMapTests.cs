using System;
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class WorldMapTests
{
	[Fact]
	public void TheWorldMapLoadsItsTablesToAHundredThenShowsTheAccountAndTheDaysRoulette()
	{
		Engine.WithWorldMap(true, (server, panels) =>
		{
			WorldMapGUIManager worldMap = WorldMapGUIManager.Instance;
			// The float overload of Assert.Equal compares to 3 decimal places. Gold is checked
			// against a fixed 3000, while diamonds and stars are checked against whatever
			// UserDataManager holds.
			Assert.Equal(100f, ((LoadingPanel)panels.Panel_Loading).Progress_Loading.GetPercent(), 3);
			Assert.Equal("Runner01", worldMap.Indicator_User.GUIText_Nickname.GetText());
			Assert.Equal("1", worldMap.Indicator_User.Text_Level.Text);
			Assert.Equal("3000", worldMap.Counter_Gold.Text_Goods.GetText());
			Assert.Equal(UserDataManager.Instance.GetDiamondCount().ToString(), worldMap.Counter_Diamond.Text_Goods.GetText());
			Assert.Equal(UserDataManager.Instance.GetStarCount().ToString(), worldMap.Counter_Star.Text_Goods.GetText());
			// With no endless score yet, the high score shows "--".
			Assert.Equal("--", worldMap.Selector_Game.GUIText_InfinityHighScore.GetText());

			// The account load drew the day's reward: the roulette comes up once, with it.
			Engine.RunUntil(() => panels.Panel_Roulette.IsOpended(), 120);
			Assert.True(panels.Panel_Roulette.IsOpended());
			Assert.Equal(0, UserDataManager.Instance.GetDailyReward().RewardID);
		});
	}

	[Fact]
	public void AMenuButtonOpensItsPanelAndTheBackKeyOnTheHomeScreenAsksToQuit()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			Engine.Tap(WorldMapGUIManager.Instance.Button_Letter);
			Engine.RunUntil(() => panels.Panel_Letter.IsOpended(), 120);
			Assert.True(panels.Panel_Letter.IsOpended());

			// The first Escape closes the letter panel; the second, with no panel left open,
			// brings up the quit panel instead.
			EngineHost.KeyDown(KeyCode.Escape);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);
			EngineHost.KeyDown(KeyCode.Escape);
			Engine.RunUntil(() => panels.Panel_Quit.IsOpended(), 120);
			Engine.Tap(panels.Panel_Quit.Button_Quit);
			// Tapping Quit sets EngineHost.QuitRequested, which the test waits up to 30 frames
			// for.
			Engine.RunUntil(() => EngineHost.QuitRequested, 30);
			Assert.True(EngineHost.QuitRequested);
		});
	}

	internal static void openStageStart(WorldMapPanelManager _panels)
	{
		Engine.Tap(WorldMapGUIManager.Instance.Selector_Game.Button_StageStart);
		Engine.RunUntil(() => _panels.Panel_StageSelect.IsOpended(), 120);
		// Takes the first poster on the current page, which the stage-start test shows to be zone
		// 1, stage 1.
		Engine.Tap(_panels.Panel_StageSelect.Page_Current.Button_PosterList[0]);
		Engine.RunUntil(() => _panels.Panel_GameStart.IsOpended(), 120);
	}

	// The held shield taken along is booked by the server and the client alike.
	[Fact]
	public void AStageChosenAndStartedSendsTheStartPacketAndLoadsGameScene()
	{
		// The callback gives the account one item 10011; item slot 0 on the start panel takes it
		// along, so both server and client end at zero.
		Engine.WithWorldMap(false, (server, panels) =>
		{
			openStageStart(panels);
			Engine.Tap(panels.Panel_GameStart.Button_ItemList[0]);
			Engine.Tap(panels.Panel_GameStart.Button_GameStart);
			Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 300);
			Account account = server.FindAccount(UserDataManager.Instance.GetAccountSeq());
			Assert.Equal(0, account.Count(10011));
			Assert.Equal(0, UserDataManager.Instance.GetItemCountByID(10011));
			Assert.Equal(account.Gold, UserDataManager.Instance.GetGoldCount());

			Assert.Equal("GameScene", Application.loadedLevelName);
			Assert.Equal(SelveLin.GameMode.Stage, GameDataManager.Instance.Mode);
			Assert.Equal(1, GameDataManager.Instance.ZoneNumber);
			Assert.Equal(1, GameDataManager.Instance.StageNumber);
			Assert.NotEmpty(GameDataManager.Instance.StageIDList);
			// The run the server started is the one the results will name.
			string playSeq = UserDataManager.Instance.GetPlaySeq();
			Assert.NotEqual(string.Empty, playSeq);
			string continued = server.Handle(new Dictionary<string, string> { { "header", "tSetContinue" }, { "accseq", UserDataManager.Instance.GetAccountSeq() },
				{ "certkey", UserDataManager.Instance.GetCertificationKey() }, { "playseq", playSeq } });
			Assert.Contains("\"error\":0", continued);
		}, packet => Engine.PreparedAccount(packet).Items[10011] = 1);
	}

	// A VIP's friend, though used within the hour, is shown free and the server charges nothing for the call.
	[Fact]
	public void AVIPsFriendCallCostsNothing()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			int diamonds = UserDataManager.Instance.GetDiamondCount();
			openStageStart(panels);
			// Slot 0 of the friend list is Solo (see the paging test), so slot 1 is the first
			// friend, Runner02.
			Engine.Tap(panels.Panel_GameStart.Button_FriendList[1]);
			Assert.Equal("Runner02", panels.Panel_GameStart.GUIText_FriendNameList[1].GetText());
			// String 12 is what the diamond cost shows for this free call, and the diamond counts
			// on both sides stay unchanged after the start.
			Assert.Equal(StringManager.Instance.GetData(12), panels.Panel_GameStart.GUIText_ConsumeDiamond.GetText());
			Engine.Tap(panels.Panel_GameStart.Button_GameStart);
			Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 300);

			Assert.Equal(diamonds, server.FindAccount(UserDataManager.Instance.GetAccountSeq()).Diamond);
			Assert.Equal(diamonds, UserDataManager.Instance.GetDiamondCount());
		}, packet =>
		{
			Account account = Engine.PreparedAccount(packet);
			Account friend = Engine.Server.FindAccount(SocialTests.newPlayer(Engine.Server, "Runner02")[0]);
			account.Friends.Add(friend.Seq);
			friend.Friends.Add(account.Seq);
			// A friend usable again only in 30 minutes is still waiting, and would otherwise cost
			// diamonds; VipUntil a day ahead makes the account a VIP.
			account.FriendUsable[friend.Seq] = DateTime.Now.AddMinutes(30);
			account.VipUntil = DateTime.Now.AddDays(1);
		});
	}

	// Solo, the random friend and five friends page four at a time; a waiting friend chosen on page 2 is the one
	// taken along, and an item tapped back on page 1 still shows and charges its diamond.
	[Fact]
	public void TheStartPanelPagesItsFriendsFourAtATimeAndTakesAndChargesTheOneChosenOnPageTwo()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			GameStartPanel start = panels.Panel_GameStart;
			// An inactive name slot shows as "-", so an empty fourth slot on page 2 reads
			// "Runner04,Runner05,Runner06,-".
			Func<string> names = () => string.Join(",", Array.ConvertAll(start.GUIText_FriendNameList, t => t.gameObject.activeInHierarchy ? t.GetText() : "-"));
			int diamonds = UserDataManager.Instance.GetDiamondCount();
			openStageStart(panels);
			// Page 1: Solo, then Runner07 (not a friend, so the random friend), then friends
			// Runner02 and Runner03.
			Assert.Equal("Solo,Runner07,Runner02,Runner03", names());
			Engine.Tap(start.Button_NextPage);
			Assert.Equal("Runner04,Runner05,Runner06,-", names());
			// Slot 1 on page 2 is Runner05, the friend marked as waiting.
			Engine.Tap(start.Button_FriendList[1]);
			Engine.Tap(start.Button_PrevPage);
			Engine.Tap(start.Button_ItemList[0]);
			// The item's cost shows as "X 01", and the server then takes one diamond in all.
			Assert.Equal("X 01", start.GUIText_ConsumeDiamond.GetText());
			Engine.Tap(start.Button_GameStart);
			Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 300);
			Assert.Equal("Runner05", GameDataManager.Instance.FriendNickname);
			Assert.Equal(diamonds - 1, server.FindAccount(UserDataManager.Instance.GetAccountSeq()).Diamond);
		}, packet =>
		{
			Account account = Engine.PreparedAccount(packet);
			// Runner02 to Runner06 become friends, Runner07 stays a stranger for the random slot,
			// and only Runner05 is left waiting 30 minutes.
			for (int n = 2; n <= 7; n++)
			{
				string seq = SocialTests.newPlayer(Engine.Server, "Runner0" + n)[0];
				if (n < 7) account.Friends.Add(seq);
				if (n == 5) account.FriendUsable[seq] = DateTime.Now.AddMinutes(30);
			}
		});
	}

	[Fact]
	public void PastTheTutorialTheStageStartPanelAndTheMailboxWithMailLeftCloseToAWorkingHomeScreen()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// Runner02, the random friend at first, is only a friend when the panel opens again.
			string friend = SocialTests.newPlayer(server, "Runner02")[0];
			GUITextDelegator[] names = panels.Panel_GameStart.GUIText_FriendNameList;
			openStageStart(panels);
			Assert.Equal("Runner02", names[1].GetText());
			Engine.Tap(panels.Panel_GameStart.Button_Close);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);
			// Becoming a friend on the server only shows when the panel is opened again, and then
			// Runner02 still fills slot 1 alone, with slot 2 hidden, not shown twice.
			server.FindAccount(UserDataManager.Instance.GetAccountSeq()).Friends.Add(friend);
			openStageStart(panels);
			Assert.Equal("Runner02", names[1].GetText());
			Assert.False(names[2].gameObject.activeInHierarchy);
			Engine.Tap(panels.Panel_GameStart.Button_Close);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);
			Engine.Tap(WorldMapGUIManager.Instance.Button_Shop);
			Engine.RunUntil(() => panels.Panel_Shop.IsOpended(), 120);
			Assert.True(panels.Panel_Shop.IsOpended());
			EngineHost.KeyDown(KeyCode.Escape);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);

			// The coupon is asked of the server directly; the wait below relies on it leaving
			// mail, so the letter panel opens with its first letter item.
			Engine.Ask(server, "tSetCoupon", "code", "WELCOME");
			Engine.Tap(WorldMapGUIManager.Instance.Button_Letter);
			Engine.RunUntil(() => panels.Panel_Letter.GetRemainLetterCount() > 0 && panels.Panel_Letter.Panel_LetterItemList[0].IsOpended());
			EngineHost.KeyDown(KeyCode.Escape);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);
			Assert.False(panels.Panel_Letter.IsOpended());
		});
	}

	[Fact]
	public void TheEndlessStartPanelClosesByCloseAndTheBackKeyAndTooLittleGoldForAnItemOpensTheDiamondShopThenReopensWithNoItemChosen()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			InfinityGameStartPanel start = panels.Panel_InfinityStart;
			// Opened, then a second for its friend ranks to come in.
			Action open = () =>
			{
				Engine.Tap(WorldMapGUIManager.Instance.Selector_Game.Button_InfinityStart);
				Engine.RunUntil(() => start.IsOpended(), 120);
				EngineHost.Run(1f);
			};
			// Runner02 shows once: as the random friend, then, opened again, as the friend it has become.
			string friend = SocialTests.newPlayer(server, "Runner02")[0];
			// The same round is run twice: once closing by the Close button, once by Escape. After
			// the first round Runner02 is added as a friend, so the second round checks it still
			// shows only once.
			foreach (Action close in new Action[] { () => Engine.Tap(start.Button_Close), () => EngineHost.KeyDown(KeyCode.Escape) })
			{
				open();
				Assert.Equal("Runner02", start.GUIText_FriendNameList[1].GetText());
				Assert.False(start.GUIText_FriendNameList[2].gameObject.activeInHierarchy);
				close();
				Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);
				Assert.False(start.IsOpended());
				server.FindAccount(UserDataManager.Instance.GetAccountSeq()).Friends.Add(friend);
			}

			// Only the client's gold is set to zero; with it, the chosen item cannot be paid for
			// and starting opens the shop at tab 1.
			UserDataManager.Instance.SetGoldCount(0);
			open();
			Engine.Tap(start.Button_ItemList[0]);
			Engine.Tap(start.Button_GameStart);
			Engine.RunUntil(() => panels.Panel_Shop.TabPanelList[1].IsOpended(), 300);
			Assert.True(panels.Panel_Shop.TabPanelList[1].IsOpended());

			// Opened again, the panel has no item chosen: the start takes the hourglasses and no gold.
			EngineHost.KeyDown(KeyCode.Escape);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);
			open();
			Account account = server.FindAccount(UserDataManager.Instance.GetAccountSeq());
			int gold = account.Gold, hourglasses = account.Star;
			Engine.Tap(start.Button_GameStart);
			Engine.RunUntil(() => Application.loadedLevelName == "GameScene", 300);
			// After reopening, no item is chosen, so the start takes 5 hourglasses (Star) and
			// leaves gold as it was.
			Assert.Equal((gold, hourglasses - 5), (account.Gold, account.Star));
		}, packet => Engine.PreparedAccount(packet).Items.Clear());   // no item held from the day's reward
	}

	[Fact]
	public void ASwipeTurnsTheHeroWhichSpringsBackAndPagesTheStageSelectToTheNextZone()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			Transform hero = UnityEngine.Object.FindObjectOfType<UICharacter>().transform;
			// Dragging left by 300 turns the hero from 180 to 210 degrees; within 90 frames it
			// springs back to 180.
			swipe(600f, 300f);
			Assert.Equal(210f, hero.eulerAngles.y, 1);
			Engine.RunUntil(() => Mathf.Abs(hero.eulerAngles.y - 180f) < 0.01f, 90);
			Assert.Equal(180f, hero.eulerAngles.y, 1);

			Engine.Tap(WorldMapGUIManager.Instance.Selector_Game.Button_StageStart);
			Engine.RunUntil(() => panels.Panel_StageSelect.IsOpended(), 120);
			// On the stage select, a longer left drag moves to the second and last page.
			swipe(700f, 260f);
			Engine.RunUntil(() => panels.Panel_StageSelect.GUIText_Paging.GetText() == "2 / 2", 60);
			Assert.Equal("2 / 2", panels.Panel_StageSelect.GUIText_Paging.GetText());
		});
	}

	// A sideways drag over the upper half of the screen, as the console player's swipe.
	static void swipe(float _fromX, float _toX)
	{
		EngineHost.TouchBegin(_fromX, 480f);
		for (int i = 1; i <= 3; i++)
			EngineHost.TouchMove(_fromX + (_toX - _fromX) * i / 4, 480f);
		EngineHost.TouchEnd(_toX, 480f);
		EngineHost.Run(5 * EngineHost.FrameTime);
	}

	// The rank guide's rank rows show gold (10001) and diamonds (10002) as its score rows do.
	[Fact]
	public void TheRankGuideShowsEachRanksGoldAndDiamonds()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			CompensationGuidePanel guide = (CompensationGuidePanel)panels.Panel_CompensationGuide;
			Engine.Tap(WorldMapGUIManager.Instance.Selector_Game.Button_RankGuide);
			Engine.RunUntil(() => guide.IsOpended(), 120);
			// Rank 1 shows 5,000 gold and 30 diamonds; score row 1 shows its gold with a " G"
			// suffix.
			Assert.Equal(new[] { "5,000", "30", "1,000 G" },
				new[] { guide.GUIText_RankGoldList[0].GetText(), guide.GUIText_RankDiamondList[0].GetText(), guide.GUIText_ScoreGoldList[0].GetText() });
		});
	}

	[Fact]
	public void TheEndlessStartIsRefusedWithoutFiveHourglassesAndOpensTheShop()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// Four hourglasses are one short of the five the endless start needs.
			UserDataManager.Instance.SetStarCount(4);
			Engine.Tap(WorldMapGUIManager.Instance.Selector_Game.Button_InfinityStart);
			Engine.RunUntil(() => panels.Panel_InfinityStart.IsOpended(), 120);
			Engine.Tap(panels.Panel_InfinityStart.Button_GameStart);
			Engine.RunUntil(() => panels.Panel_Shop.IsOpended(), 300);

			Assert.True(panels.Panel_Shop.IsOpended());
			Assert.Equal("WorldMapScene", Application.loadedLevelName);
			// The refused start leaves the scene unchanged and no play sequence.
			Assert.Equal(string.Empty, UserDataManager.Instance.GetPlaySeq());
		});
	}
}
