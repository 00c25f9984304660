using System;
using System.Collections.Generic;
using System.IO;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time, each from a cleared engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Engine
{
	public static void Clear()
	{
		EngineHost.Clear();
	}

	// Runs frames until the condition holds, or at most the given number of frames.
	public static void RunUntil(Func<bool> _done, int _maxFrames = 300)
	{
		for (int i = 0; i < _maxFrames && !_done(); i++)
			EngineHost.Step();
	}

	// The server of the running WithServer.
	public static GameServer Server { get; private set; }

	// The server stand-in on a free port for the game (GAME_SERVER_URL), a fresh player data folder and the
	// scenes registered as the console player does it; the settings are restored afterwards.
	public static void WithServer(Action<GameServer> _body)
	{
		Clear();
		string savedURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		string savedDataPath = EngineHost.DataPath;
		string dataPath = Path.Combine(Path.GetTempPath(), "GameTests." + Guid.NewGuid().ToString("N"));
		GameServer server = Server = new GameServer();
		server.Start();
		try
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			EngineHost.DataPath = dataPath;
			Scenes.Register();
			_body(server);
		}
		finally
		{
			server.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", savedURL);
			Clear();
			EngineHost.DataPath = savedDataPath;
			if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
		}
	}

	// An account the server made for this device, logged in from LoginScene as the console player does it and
	// taken to the world map's home screen. The day's roulette reward is drawn beforehand unless it is to show.
	public static void WithWorldMap(bool _withDailyReward, Action<GameServer, WorldMapPanelManager> _body)
	{
		WithServer(server =>
		{
			string account = server.Handle(new Dictionary<string, string> { { "header", "tSetNewAccount" }, { "deviceid", "device1" }, { "nickname", "Runner01" } });
			string seq = between(account, "\"accseq\":\"", "\"");
			if (!_withDailyReward)
				server.Handle(new Dictionary<string, string> { { "header", "tGetAccountInfo" }, { "accseq", seq }, { "certkey", between(account, "\"certkey\":\"", "\"") } });
			PlayerPrefs.SetString("DeviceID", "device1");
			PlayerPrefs.SetString("AccountSeq", seq);

			EngineHost.LoadScene("LoginScene");
			RunUntil(() => WorldMapGUIManager.Instance != null && WorldMapGUIManager.Instance.Indicator_User.GUIText_Nickname.GetText() == "Runner01", 900);
			RunUntil(() => WorldMapGUIManager.Instance.PopupPanelManager.HasOpenedPanel() == _withDailyReward, 60);
			_body(server, WorldMapGUIManager.Instance.PopupPanelManager);
		});
	}

	static string between(string _text, string _before, string _after)
	{
		int start = _text.IndexOf(_before) + _before.Length;
		return _text.Substring(start, _text.IndexOf(_after, start) - start);
	}

	public static void Tap(BaseUIButton _button)
	{
		AutoSpriteControlBase control = _button.GetComponent<AutoSpriteControlBase>();
		RunUntil(() => control.controlIsEnabled && !control.IsHidden(), 300);
		EZHost.Tap(_button.gameObject);
	}
}
