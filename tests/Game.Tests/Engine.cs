using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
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
	// scenes registered as the console player does it; the settings are restored afterwards. A seed fixes the
	// server's draws.
	public static void WithServer(Action<GameServer> _body, int? _seed = null)
	{
		Clear();
		string savedURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		string savedDataPath = EngineHost.DataPath;
		string dataPath = Path.Combine(Path.GetTempPath(), "GameTests." + Guid.NewGuid().ToString("N"));
		GameServer server = Server = new GameServer(null, _seed);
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
	// _prepare gives the account what a test needs through the server's packets before the login.
	public static void WithWorldMap(bool _withDailyReward, Action<GameServer, WorldMapPanelManager> _body, Action<Func<string[], JsonElement>> _prepare = null, int? _seed = null)
	{
		WithServer(server =>
		{
			string account = server.Handle(new Dictionary<string, string> { { "header", "tSetNewAccount" }, { "deviceid", "device1" }, { "nickname", "Runner01" } });
			string seq = between(account, "\"accseq\":\"", "\"");
			string certKey = between(account, "\"certkey\":\"", "\"");
			if (!_withDailyReward)
				send(server, seq, certKey, "tGetAccountInfo");
			_prepare?.Invoke(packet => send(server, seq, certKey, packet));
			PlayerPrefs.SetString("DeviceID", "device1");
			PlayerPrefs.SetString("AccountSeq", seq);

			EngineHost.LoadScene("LoginScene");
			RunUntil(() => WorldMapGUIManager.Instance != null && WorldMapGUIManager.Instance.Indicator_User.GUIText_Nickname.GetText() == "Runner01", 900);
			RunUntil(() => WorldMapGUIManager.Instance.PopupPanelManager.HasOpenedPanel() == _withDailyReward, 60);
			_body(server, WorldMapGUIManager.Instance.PopupPanelManager);
		}, _seed);
	}

	// The server's own state of the account being prepared (for what no packet sets).
	public static Account PreparedAccount(Func<string[], JsonElement> _packet)
	{
		return Server.FindAccount(_packet(new[] { "tGetAccountInfo" }).GetProperty("accseq").GetString());
	}

	// A packet of the account logged in on the world map (header, then names and values): its reply's first entry.
	public static JsonElement Send(GameServer _server, params string[] _packet)
	{
		return send(_server, UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), _packet);
	}

	static JsonElement send(GameServer _server, string _seq, string _certKey, params string[] _packet)
	{
		string reply = AskAs(_server, new[] { _seq, _certKey }, _packet[0], _packet[1..]);
		return JsonDocument.Parse(reply).RootElement.GetProperty(_packet[0])[0];
	}

	// The server's reply to a packet of the account logged in (names and values after the header).
	public static string Ask(GameServer _server, string _header, params string[] _pairs)
	{
		return AskAs(_server, new[] { UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey() }, _header, _pairs);
	}

	// The same for another account (seq, cert key).
	public static string AskAs(GameServer _server, string[] _account, string _header, params string[] _pairs)
	{
		Dictionary<string, string> fields = new Dictionary<string, string> { { "header", _header }, { "accseq", _account[0] }, { "certkey", _account[1] } };
		for (int i = 0; i + 1 < _pairs.Length; i += 2)
			fields[_pairs[i]] = _pairs[i + 1];
		return _server.Handle(fields);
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
