// Stand-in for UnityEngine's Debug: the Log calls print to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + (message ?? "Null")); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + (message ?? "Null")); }
	}
}
