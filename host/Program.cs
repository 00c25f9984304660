// The console player: does Unity's part for the game (scenes, frames) and reads one command per line.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static int Main()
	{
		// LoginScene carries the persistent managers.
		EngineHost.RegisterScene("LoginScene", typeof(StringManager));
		EngineHost.RegisterScene("WorldMapScene");
		EngineHost.RegisterScene("GameScene");
		EngineHost.LoadScene("LoginScene");
		EngineHost.Step();

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] args = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (args.Length == 0) continue;
			try
			{
				if (!Run(args)) break;
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		return 0;
	}

	// Runs one command; false means stop.
	static bool Run(string[] args)
	{
		switch (args[0] + "/" + args.Length)
		{
			case "wait/2":
				EngineHost.Run(float.Parse(args[1], CultureInfo.InvariantCulture));
				return true;
			case "show/1":
				foreach (GameObject root in EngineHost.Roots())
					if (root.activeInHierarchy) Show(root.transform, 0);
				return true;
			case "show/2":
				GameObject found = GameObject.Find(args[1].Contains("/") ? args[1] : "/" + args[1]);
				if (found == null) Console.WriteLine("error: no active object at " + args[1]);
				else Show(found.transform, 0);
				return true;
			case "key/2" when args[1] == "escape":
				EngineHost.KeyDown(KeyCode.Escape);
				EngineHost.Step();
				return true;
			case "offline/2" when args[1] == "on" || args[1] == "off":
				EngineHost.Offline = args[1] == "on";
				return true;
			case "quit/1":
				return false;
			default:
				Console.WriteLine("error: unknown command: " + string.Join(" ", args));
				return true;
		}
	}

	static void Show(Transform t, int depth)
	{
		Console.WriteLine(new string(' ', depth * 2) + t.gameObject.name);
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i), depth + 1);
	}
}
