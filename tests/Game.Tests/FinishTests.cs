using System.Collections.Generic;
using SelveLin;
using Xunit;

public class FinishTests
{
	// The run goes on with no hole or trap under the hero's middle lane until it ends.
	static void RunToEnd(GameManager _game)
	{
		Engine.RunUntil(() =>
		{
			foreach (Wall wall in _game.WallList)
				if (TileUtility.IsHole(wall.TileList[1]) || wall.TileList[1].GetTileType() == TileType.Trap)
					wall.TileList[1].SetTileType(TileType.Normal);
			return _game.GetGameState() == GameState.Finish;
		}, 3600);
	}

	// The server's own view of the account (its tGetAccountInfo reply).
	static string ServerAccount()
	{
		return Engine.Ask(Engine.Server, "tGetAccountInfo");
	}

	// The finish panel's close, once its count-up is done, sends the result.
	static void CloseFinish(BasePanel _finish)
	{
		Engine.RunUntil(() => _finish.IsOpended(), 120);
		Engine.Tap(_finish.Button_Close);
	}

	// The finish screen tells the tutorial only to an account still in it, whose message comes over it; then the finish
	// panel's close, a chest opened, and the world map's level-up panel.
	static void ToLevelUpAfterChests(GamePanelManager _panels, bool _inTutorial = false)
	{
		Engine.RunUntil(() => _panels.Panel_TutorialMessage.IsOpended() || _panels.Panel_Finish.IsOpended(), 120);
		Engine.RunUntil(() => _panels.Panel_TutorialMessage.IsOpended(), 30);
		Assert.Equal(_inTutorial, _panels.Panel_TutorialMessage.IsOpended());
		if (_inTutorial) Engine.Tap(_panels.Panel_TutorialMessage.Button_Confirm);
		CloseFinish(_panels.Panel_Finish);

		CompensationPanel chests = (CompensationPanel)_panels.Panel_Compensation;
		Engine.Tap(chests.Button_TreasureList[0]);
		Engine.Tap(chests.Button_Close);
		Engine.RunUntil(() => WorldMapGUIManager.Instance != null && WorldMapGUIManager.Instance.PopupPanelManager.Panel_LevelUp.IsOpended(), 600);
	}

	[Fact]
	public void AClearedStageSendsItsResultOpensItsChestsAndTheWorldMapShowsTheLevelGained()
	{
		GameSceneTests.WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			GamePanelManager panels = gui.PopupPanelManager;
			GameSceneTests.SetLane(game, 1, GameSceneTests.Many(TileType.GoldStar, 12));
			RunToEnd(game);
			Assert.Equal(EndType.Success, game.GetEndType());
			Assert.Equal(1, game.GetGettingItemCount());

			ToLevelUpAfterChests(panels);

			// The account as the server computed it: stage 1-1's two stars, the run's gold, the exp past level 2 (the
			// first level-up's reward shows first).
			UserDataManager user = UserDataManager.Instance;
			WorldMapGUIManager worldMap = WorldMapGUIManager.Instance;
			string account = ServerAccount();
			Assert.Contains("\"zone\":1,\"stage\":1,\"star\":2", account);
			Assert.Contains("\"level\":" + user.GetLevel() + ",\"exp\":" + user.GetExp() + ",\"gold\":" + user.GetGoldCount() + ",", account);
			Assert.True(user.GetLevel() > 1);
			Assert.Equal(user.GetLevel().ToString(), worldMap.Indicator_User.Text_Level.Text);
			Assert.Equal(user.GetGoldCount().ToString(), worldMap.Counter_Gold.Text_Goods.GetText());
			Assert.Equal("X 5", worldMap.PopupPanelManager.Panel_LevelUp.GUIText_RewardCount.GetText());
		});
	}

	[Fact]
	public void ARunThatLevelsTheAccountToACharactersUnlockLevelTellsItOnTheWorldMap()
	{
		GameSceneTests.WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			GameSceneTests.SetLane(game, 1, GameSceneTests.Many(TileType.GoldStar, 12));
			RunToEnd(game);
			ToLevelUpAfterChests(gui.PopupPanelManager, true);

			// Level 5's reward first, then Orcu (locked until level 5) is told.
			WorldMapPanelManager panels = WorldMapGUIManager.Instance.PopupPanelManager;
			Assert.Equal(5, UserDataManager.Instance.GetLevel());
			Engine.Tap(panels.Panel_LevelUp.Button_Confirm);
			Engine.RunUntil(() => panels.Panel_UnlockPanel.IsOpended(), 300);
			Assert.Equal("Orcu", panels.Panel_UnlockPanel.GUIText_UnlockItemName.GetText());
		}, packet =>
		{
			// An earlier run of stage 1-1 left the account, still in the tutorial, one exp short of level 5.
			Engine.PreparedAccount(packet).Tutorial = 0;
			string playSeq = packet(new[] { "tSetGameStart", "mode", "Stage", "zone", "1", "stage", "1", "charindex", "1" }).GetProperty("playseq").GetString();
			packet(new[] { "tSetStageResult", "playseq", playSeq, "zone", "1", "stage", "1", "starcount", "0", "gold", "0", "exp", "999" });
		});
	}

	[Fact]
	public void AFailedStageBringsTheFailedGuideUpOnTheWorldMap()
	{
		GameSceneTests.WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			// Stage 1-1's first hole drops the hero.
			Engine.RunUntil(() => game.GetGameState() == GameState.Finish, 900);
			CloseFinish(gui.PopupPanelManager.Panel_Finish);
			Engine.RunUntil(() => WorldMapGUIManager.Instance != null && WorldMapGUIManager.Instance.PopupPanelManager.Panel_FailedGuide.IsOpended(), 600);

			WorldMapPanelManager panels = WorldMapGUIManager.Instance.PopupPanelManager;
			Assert.True(panels.Panel_FailedGuide.IsOpended());
			Assert.Contains("\"zone\":1,\"stage\":1,\"star\":0", ServerAccount());
			Engine.Tap(((FailedGuidePanel)panels.Panel_FailedGuide).Button_UpgradeCharacter);
			Engine.RunUntil(() => panels.Panel_CharacterInfo.IsOpended(), 120);
			Assert.True(panels.Panel_CharacterInfo.IsOpended());
		});
	}

	[Fact]
	public void ADeathIsContinuedWithDiamondsOrFreeWithTheFriendAndWithoutAContinueTheRunEnds()
	{
		GameSceneTests.WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			ContinuePanel panel = gui.PopupPanelManager.Panel_Continue;
			GameSceneTests.SetLane(game, 1, GameSceneTests.Many(TileType.Trap, 14));
			Engine.RunUntil(() => panel.IsOpended(), 600);
			Assert.Equal(LabelType.Button_Cancel, panel.Button_FreeOrCancel.Type_Label);
			int diamonds = UserDataManager.Instance.GetDiamondCount();   // the day's reward may have added some
			Engine.Tap(panel.Button_Diamond);
			Engine.RunUntil(() => !game.IsPause(), 600);

			// The server took the 5 diamonds; half the HP is back and the run goes on after a count-down.
			Assert.Contains("\"diamond\":" + UserDataManager.Instance.GetDiamondCount() + ",", ServerAccount());
			Assert.Equal(diamonds - 5, UserDataManager.Instance.GetDiamondCount());
			Assert.Equal(GameVariables.CONTINUE_HP_SCALE_BY_FRIEND_OR_ITEM, gui.ProgressBar_HP.GetValue(), 3);
			Assert.Equal(GameState.Game, game.GetGameState());
			Assert.Equal(new[] { "game start", "game pause", "game start" }, events);
		});

		GameSceneTests.WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			// A friend taken along continues once for free; too few diamonds keep the diamond button off.
			ContinuePanel panel = gui.PopupPanelManager.Panel_Continue;
			GameDataManager.Instance.FriendAccountSeq = "friend";
			UserDataManager.Instance.SetDiamondCount(GameVariables.CONTINUE_CONSUME_DIAMOND - 1);
			GameSceneTests.SetLane(game, 1, GameSceneTests.Many(TileType.Trap, 14));
			Engine.RunUntil(() => panel.IsOpended(), 600);
			Assert.False(panel.Button_Diamond.IsEnable());
			Engine.Tap(panel.Button_FreeOrCancel);
			Engine.RunUntil(() => !game.IsPause(), 600);
			Assert.True(GameDataManager.Instance.IsUseFriend);

			// Then the count-down of the continue panel ends the run.
			GameSceneTests.SetLane(game, 0, GameSceneTests.Many(TileType.Trap, game.WallList.Length));
			Engine.RunUntil(() => panel.IsOpended(), 600);
			Assert.Equal(LabelType.Button_Cancel, panel.Button_FreeOrCancel.Type_Label);
			Engine.RunUntil(() => game.GetGameState() == GameState.Finish, 60 * GameVariables.CONTINUE_START_COUNT_DOWN + 60);
			Assert.Equal(EndType.Die, game.GetEndType());
		});
	}

	[Fact]
	public void AnEndlessRunEndsInItsFinishAndTheWorldMapShowsTheNewBestScore()
	{
		GameSceneTests.WithRun(GameMode.Infinite, ControlType.Button, (game, gui, events) =>
		{
			GameSceneTests.SetLane(game, 1, TileType.GoldStar, TileType.Hole);
			Engine.RunUntil(() => game.GetGameState() == GameState.Finish, 600);
			int score = game.GetBaseScore() + game.GetBonusScore();
			InfinityFinishPanel finish = (InfinityFinishPanel)gui.PopupPanelManager.Panel_InfinityFinish;
			Engine.RunUntil(() => finish.Image_Stamp_HighScore.gameObject.activeSelf, 600);
			Assert.True(finish.Image_Stamp_HighScore.gameObject.activeSelf);
			CloseFinish(finish);
			Engine.RunUntil(() => WorldMapGUIManager.Instance != null && WorldMapGUIManager.Instance.Selector_Game.GUIText_InfinityHighScore.GetText() == score.ToString(), 600);

			Assert.Equal(score.ToString(), WorldMapGUIManager.Instance.Selector_Game.GUIText_InfinityHighScore.GetText());
			Assert.Contains("\"highscore\":" + score + ",", ServerAccount());
			Assert.Equal(1, UserDataManager.Instance.GetInfinityRecordByHighScore().Ranking);
		});
	}
}
