// Stand-in for UnityEngine's Application (reachability, scene loading, Quit, OpenURL, dataPath),
// NetworkReachability, AsyncOperation and Handheld (vibration).
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static NetworkReachability internetReachability
		{
			get { return EngineHost.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static string loadedLevelName { get; internal set; } = "";

		// The load happens at the end of the current frame.
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, null); }

		// The load happens at the end of the next frame; the operation is then done.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			EngineHost.RequestLoad(name, op);
			return op;
		}

		public static void Quit() { EngineHost.QuitRequested = true; }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		// The folder of the program, which holds the Resources folder.
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, '/'); } }
	}

	public static class Handheld
	{
		// The phone vibrates: printed.
		public static void Vibrate() { Console.WriteLine("Handheld.Vibrate"); }
	}

	public sealed class AsyncOperation : IYieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		bool IYieldInstruction.keepWaiting { get { return !isDone; } }
	}
}
