// Stands in for the game's server (not rebuilt): the console program. Usage: GameServer [PORT] [DATA_FOLDER].
// The port is the first argument, else GAME_SERVER_PORT, else the port of GAME_SERVER_URL, else the port of the
// game's Settings/ServerURL; it serves until stopped (Ctrl+C or SIGTERM). GAME_SERVER_NOTICE ("message" or
// "message|url") posts a notice that every account load shows.
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
	static class Program
	{
		static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort();
			GameServer server = new GameServer(args.Length > 1 ? args[1] : null);
			string[] notice = (Environment.GetEnvironmentVariable("GAME_SERVER_NOTICE") ?? "").Split('|', 2);
			if (notice[0] != "") server.Notices.Add(new[] { notice[0], notice.Length > 1 ? notice[1] : "" });
			server.Start(port);
			Console.WriteLine("GameServer: serving " + server.Url);
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.WaitOne();
			server.Stop();
			return 0;
		}

		static int DefaultPort()
		{
			string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(port)) return int.Parse(port);
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			string file = Path.Combine(GameServer.FindResources("Settings"), "ServerURL.txt");
			if (string.IsNullOrEmpty(url) && File.Exists(file)) url = File.ReadAllText(file).Trim();
			Uri uri;
			return Uri.TryCreate(url ?? "", UriKind.Absolute, out uri) ? uri.Port : 7780;
		}
	}
}
