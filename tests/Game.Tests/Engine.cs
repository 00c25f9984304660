using System;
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

	// The server stand-in on a free port for the game (GAME_SERVER_URL), a fresh player data folder and the
	// scenes registered as the console player does it; the settings are restored afterwards.
	public static void WithServer(Action<GameServer> _body)
	{
		Clear();
		string savedURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		string savedDataPath = EngineHost.DataPath;
		string dataPath = Path.Combine(Path.GetTempPath(), "GameTests." + Guid.NewGuid().ToString("N"));
		GameServer server = new GameServer();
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
}
