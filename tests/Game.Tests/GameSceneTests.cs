/*
 * Drives the game scene through the engine host. WithRun enters a stage or an endless run from the
 * world map and records the game's start, pause and fever events in order. It waits out the
 * count-down, then hands the game, its GUI and the event list to the test body. SetLane rewrites
 * the middle lane ahead of the hero so a test decides what the hero meets next, and Many builds
 * the tile arrays it takes. The tests feed touches, keys and time, then check the hero's position,
 * hit points, score, combo, fever background, pause panel and scene changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using SelveLin;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
	// Stage 1-1 (or an endless run) started from the world map with the given control, up to the end of the
	// count-down; the run's events are recorded. _prepare readies the account as Engine.WithWorldMap's does.
	internal static void WithRun(GameMode _mode, ControlType _control, Action<GameManager, GameGUIManager, List<string>> _body, Action<Func<string[], JsonElement>> _prepare = null)
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// The control type is set while still on the world map, before either start button is
			// tapped.
			PreferenceManager.Instance.UserControl = _control;
			// A stage goes through the stage start panel. An endless run taps the selector's
			// infinity button and waits for its own start panel first.
			if (_mode == GameMode.Stage)
			{
				WorldMapTests.openStageStart(panels);
				Engine.Tap(panels.Panel_GameStart.Button_GameStart);
			}
			else
			{
				Engine.Tap(WorldMapGUIManager.Instance.Selector_Game.Button_InfinityStart);
				Engine.RunUntil(() => panels.Panel_InfinityStart.IsOpended(), 120);
				Engine.Tap(panels.Panel_InfinityStart.Button_GameStart);
			}
			// The game's manager only exists once the game scene has loaded, so the listeners
			// below can't be added any earlier.
			Engine.RunUntil(() => GameManager.Instance != null, 300);

			GameManager game = GameManager.Instance;
			List<string> events = new List<string>();
			// Listeners go on before the count-down ends, so the first "game start" is caught;
			// each entry is the event's type name, in firing order.
			foreach (string type in new[] { "game start", "game pause", "fever start", "fever finish" })
				game.AddEventListener(type, e => events.Add(e.GetEventType()));
			Engine.RunUntil(() => game.GetGameState() == GameState.Game, 900);
			// The body begins with the state at GameState.Game, so its inputs act on a running
			// hero.
			_body(game, GameGUIManager.Instance, events);
		}, _prepare);
	}

	// The tiles of the middle lane from the given row on, as the wall holding each row shows them (the rows
	// shown at the start).
	internal static void SetLane(GameManager _game, int _firstRow, params TileType[] _types)
	{
		// Row indices wrap around the walls, so with 12 walls row 13 writes wall 1. TileList[1] is
		// the middle lane.
		for (int i = 0; i < _types.Length; i++)
			_game.WallList[(_firstRow + i) % _game.WallList.Length].TileList[1].SetTileType(_types[i]);
	}

	/// <summary>
	/// A count of zero gives an empty array, and SetLane then changes nothing.
	/// </summary>
	internal static TileType[] Many(TileType _type, int _count)
	{
		TileType[] types = new TileType[_count];
		Array.Fill(types, _type);
		return types;
	}

	[Fact]
	public void AStageLoadsItsWavesCountsDownAndWithoutInputTheHeroFalls()
	{
		WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			// With the count-down over, the loading bar is full and the count-down text is empty;
			// the last argument compares to three decimal places.
			Assert.Equal(100f, ((LoadingPanel)gui.PopupPanelManager.Panel_Loading).Progress_Loading.GetPercent(), 3);
			Assert.Equal(string.Empty, ((CountDownPanel)gui.PopupPanelManager.Panel_CountDown).Text_CountDown.Text);
			Assert.Equal(new[] { "game start" }, events);
			Assert.Equal(GameVariables.MIN_SPEED, game.GetMoveSpeed());
			Assert.Equal("45", gui.Text_RemainTime.Text);
			// The first wave's three prompts leave the row's last two slots hidden.
			Assert.Equal(0f, gui.Indicator_Note.NoteList[3].GetScale());

			// Stage 1-1's first wave has a hole in the middle lane three rows on.
			Engine.RunUntil(() => game.GetGameState() == GameState.Finish, 900);
			// With no input at all, the run ends in a fall while still on wave 0.
			Assert.Equal(EndType.Fall, game.GetEndType());
			Assert.Equal(0, game.GetCurrentWave());
		});
	}

	[Fact]
	public void ASwipeChangesLaneAndJumpsAndAHeldButtonPadMovesLeftAndASecondFingerJumps()
	{
		WithRun(GameMode.Stage, ControlType.Slide, (game, gui, events) =>
		{
			Transform hero = game.gameObject.GetComponentsInChildren<BaseCharacter>()[0].transform;
			// A swipe of 60 to the right, drifting 5 down, counts as a move one lane right, to x =
			// 1.
			EngineHost.TouchBegin(200, 200);
			EngineHost.TouchMove(260, 205);
			EngineHost.TouchEnd(260, 205);
			Engine.RunUntil(() => hero.localPosition.x == 1f, 30);
			Assert.Equal(1f, hero.localPosition.x);

			// The upward swipe jumps while the finger is still down, before TouchEnd.
			EngineHost.TouchBegin(200, 200);
			EngineHost.TouchMove(200, 260);
			Engine.RunUntil(() => hero.localPosition.y > 0.5f, 10);
			Assert.True(hero.localPosition.y > 0.5f);
			EngineHost.TouchEnd(200, 260);
		});

		WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			Transform hero = game.gameObject.GetComponentsInChildren<BaseCharacter>()[0].transform;
			// Twelve normal tiles from row 1 cover the hole ahead, so the hero can't fall during
			// the checks.
			SetLane(game, 1, Many(TileType.Normal, 12));
			// A held touch at x = 10, on the left half, moves the hero to lane -1.
			EngineHost.TouchBegin(10, 100);
			Engine.RunUntil(() => hero.localPosition.x == -1f, 30);
			Assert.Equal(-1f, hero.localPosition.x);

			// The finger slides onto the right half and lifts there; pressed there again, it moves back.
			EngineHost.TouchMove(900, 100);
			EngineHost.TouchEnd(900, 100);
			EngineHost.TouchBegin(900, 100);
			Engine.RunUntil(() => hero.localPosition.x == 0f, 30);
			Assert.Equal(0f, hero.localPosition.x);

			// A second finger, while the first is held, jumps.
			EngineHost.TouchBegin(900, 100, 1);
			Engine.RunUntil(() => hero.localPosition.y > 0.5f, 10);
			Assert.True(hero.localPosition.y > 0.5f);
		});
	}

	[Fact]
	public void AHitVibratesThePhoneOnlyWithTheVibrationOptionOn()
	{
		WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			// The vibration shows up only as console output here, so Console.Out is captured for
			// the length of the checks.
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				// Two traps three rows apart give two separate hits, one for each half of the
				// test.
				SetLane(game, 1, TileType.Trap, TileType.Normal, TileType.Normal, TileType.Trap);
				Engine.RunUntil(() => gui.ProgressBar_HP.GetValue() < 1f, 60);
				Assert.Contains("Handheld.Vibrate", output.ToString());

				PreferenceManager.Instance.EnableVibrate = false;
				// The buffer is emptied so the second check sees only output written after
				// vibration was turned off.
				output.GetStringBuilder().Clear();
				// The bar holds HP as a fraction of the maximum, so a full bar reads 1.
				float hp = gui.ProgressBar_HP.GetValue();
				Engine.RunUntil(() => gui.ProgressBar_HP.GetValue() < hp, 60);
				Assert.True(gui.ProgressBar_HP.GetValue() < hp);
				Assert.DoesNotContain("Handheld.Vibrate", output.ToString());
			}
			finally { Console.SetOut(console); }
		});
	}

	[Fact]
	public void AStarScoresAndHealsATrapHurtsAndEightStarsStartTheFever()
	{
		WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			// The trap on row 1 is met before the silver star on row 2.
			SetLane(game, 1, TileType.Trap, TileType.SilverStar);
			Engine.RunUntil(() => gui.Text_DamageEffect.gameObject.activeSelf, 60);
			Assert.Equal("- " + GameVariables.DAMAGE_TRAP, gui.Text_DamageEffect.GetComponent<SpriteText>().Text);
			float hp = gui.ProgressBar_HP.GetValue();
			Assert.True(hp < 1f);
			// The maximum is worked out from the first hit: if DAMAGE_TRAP were 10 and the bar
			// read 0.9, the maximum would be 10 / 0.1 = 100.
			float maxHP = GameVariables.DAMAGE_TRAP / (1f - hp);

			Engine.RunUntil(() => game.GetBaseScore() > 0, 60);
			Assert.Equal(10, game.GetBaseScore());
			// The star heals DAMAGE_STAR as a share of that maximum: with 100 and a heal of 5, 0.9
			// becomes 0.95.
			Assert.Equal(hp + GameVariables.DAMAGE_STAR / maxHP, gui.ProgressBar_HP.GetValue(), 3);
			Assert.Equal("1", gui.Indicator_Combo.Text_ComboCount.Text);

			// The silver star was the first of the fever's stars; the lane ahead is then cleared of holes.
			SetLane(game, 3, Many(TileType.GoldStar, GameVariables.FEVER_TILE_COUNT - 1));
			Engine.RunUntil(() => events.Contains("fever start"), 120);
			Assert.True(game.Background.Image_FeverBackground.gameObject.activeSelf);
			Assert.Equal(GameVariables.FEVER_TILE_COUNT.ToString(), gui.Indicator_Combo.Text_ComboCount.Text);
			// Rows 11 to 23 are written after the fever has begun.
			SetLane(game, 11, Many(TileType.Normal, 13));

			// The limit grows with FEVER_BASE_TIME, at 30 steps per unit plus 10; a base time of 5
			// allows 160.
			Engine.RunUntil(() => events.Contains("fever finish"), 30 * (int)GameVariables.FEVER_BASE_TIME + 10);
			Assert.False(game.Background.Image_FeverBackground.gameObject.activeSelf);
		});
	}

	[Fact]
	public void TheBackKeyPausesTheRunContinueResumesItAndQuitLeavesIt()
	{
		WithRun(GameMode.Stage, ControlType.Button, (game, gui, events) =>
		{
			// Normal tiles keep the hero alive across the pause and resume.
			SetLane(game, 1, Many(TileType.Normal, 12));
			// Escape is only pressed once the start's popups have closed.
			Engine.RunUntil(() => !gui.PopupPanelManager.HasOpenedPanel(), 60);
			EngineHost.KeyDown(KeyCode.Escape);
			Engine.RunUntil(() => gui.PopupPanelManager.Panel_Pause.IsOpended(), 60);
			Assert.True(game.IsPause());
			string distance = gui.Counter_Distance.Text_Distance.Text;
			// A second of engine time passes while paused, and the distance text must stay the
			// same.
			EngineHost.Run(1f);
			Assert.Equal(distance, gui.Counter_Distance.Text_Distance.Text);

			Engine.Tap(((PausePanel)gui.PopupPanelManager.Panel_Pause).Button_Continue);
			Engine.RunUntil(() => !game.IsPause(), 60);
			Assert.False(game.IsPause());
			// Resuming fires "game start" again, so the list shows start, pause, start.
			Assert.Equal(new[] { "game start", "game pause", "game start" }, events);
			EngineHost.Run(1f);
			Assert.NotEqual(distance, gui.Counter_Distance.Text_Distance.Text);

			// Paused again, "quit" leaves the run for the world map.
			EngineHost.KeyDown(KeyCode.Escape);
			Engine.RunUntil(() => gui.PopupPanelManager.Panel_Pause.IsOpended(), 60);
			Engine.Tap(((PausePanel)gui.PopupPanelManager.Panel_Pause).Button_Quit);
			// Quitting from the pause panel loads WorldMapScene.
			Engine.RunUntil(() => Application.loadedLevelName == "WorldMapScene", 120);
			Assert.Equal("WorldMapScene", Application.loadedLevelName);
		});
	}
}
