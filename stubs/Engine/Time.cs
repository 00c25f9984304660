// Stand-in for UnityEngine's Time and Screen: a fixed frame step and a fixed screen size.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time;  // game (scaled) time, accumulated in double

		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get { return EngineHost.FrameTime * timeScale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}
}
