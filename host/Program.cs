// The console player: does Unity's part for the game (scenes, frames) and reads one command per line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program
{
	// Where each finger put down with `down` is held.
	static readonly Dictionary<int, Vector2> s_fingers = new Dictionary<int, Vector2>();

	static int Main()
	{
		Scenes.Register();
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
		if (args[0] == "text" && args.Length >= 2)
		{
			EZHost.Type(At(args[1]), string.Join(" ", args, 2, args.Length - 2));
			EngineHost.Step();
			return true;
		}
		switch (args[0] + "/" + args.Length)
		{
			case "wait/2":
				EngineHost.Run(F(args[1]));
				return true;
			case "show/1":
				Console.WriteLine("[" + Application.loadedLevelName + "]");
				foreach (GameObject root in EngineHost.Roots())
					if (root.activeInHierarchy) Show(root.transform, 0);
				return true;
			case "show/2":
				Show(At(args[1]).transform, 0);
				return true;
			case "tap/2":
				EZHost.Tap(At(args[1]));
				EngineHost.Step();
				return true;
			case "press/2":
				EZHost.Press(At(args[1]));
				EngineHost.Step();
				return true;
			case "touch/3":
				Touch(F(args[1]), F(args[2]), F(args[1]), F(args[2]), 0);
				return true;
			case "swipe/5":
				Touch(F(args[1]), F(args[2]), F(args[3]), F(args[4]), 3);
				return true;
			case "down/4":
				// Finger F goes down at X Y in the next frame run and stays down until `up F`.
				s_fingers[int.Parse(args[1])] = new Vector2(F(args[2]), F(args[3]));
				EngineHost.TouchBegin(F(args[2]), F(args[3]), int.Parse(args[1]));
				return true;
			case "up/2":
				if (!s_fingers.Remove(int.Parse(args[1]), out Vector2 at)) throw new InvalidOperationException("finger " + args[1] + " is not down");
				EngineHost.TouchEnd(at.x, at.y, int.Parse(args[1]));
				return true;
			case "key/2" when args[1] == "escape":
				EngineHost.KeyDown(KeyCode.Escape);
				EngineHost.Step();
				return true;
			case "offline/2" when args[1] == "on" || args[1] == "off":
				EngineHost.Offline = args[1] == "on";
				return true;
			case "device/1":
			case "device/2":
				// The game starts again as on another phone, whose PlayerPrefs are in PlayerData-NAME (alone: the first one's).
				EngineHost.Clear();
				EngineHost.DataPath = Path.Combine(AppContext.BaseDirectory, args.Length == 2 ? "PlayerData-" + args[1] : "PlayerData");
				Scenes.Register();
				EngineHost.LoadScene("LoginScene");
				EngineHost.Step();
				return true;
			case "quit/1":
				return false;
			default:
				Console.WriteLine("error: unknown command: " + string.Join(" ", args));
				return true;
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// The active object at a path from a scene root.
	static GameObject At(string path)
	{
		GameObject found = GameObject.Find(path.Contains("/") ? path : "/" + path);
		if (found == null) throw new InvalidOperationException("no active object at " + path);
		return found;
	}

	// Touch 0 begins at (x1, y1), makes `moves` even steps, ends at (x2, y2): one frame per event.
	static void Touch(float x1, float y1, float x2, float y2, int moves)
	{
		EngineHost.TouchBegin(x1, y1);
		for (int i = 1; i <= moves; i++)
			EngineHost.TouchMove(x1 + (x2 - x1) * i / (moves + 1), y1 + (y2 - y1) * i / (moves + 1));
		EngineHost.TouchEnd(x2, y2);
		for (int i = 0; i < moves + 2; i++) EngineHost.Step();
	}

	static void Show(Transform t, int depth)
	{
		Console.WriteLine(new string(' ', depth * 2) + t.gameObject.name + EZHost.Describe(t.gameObject));
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf && Visible(t.GetChild(i))) Show(t.GetChild(i), depth + 1);
	}

	// A panel not brought in yet sits at zero scale.
	static bool Visible(Transform t)
	{
		return t.localScale.x != 0f && t.localScale.y != 0f;
	}
}
