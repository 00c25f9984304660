// Host-facing side of the engine stand-in (not a Unity API): scenes, the frame loop, input feeding and settings
// for the console player and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;

		static readonly Dictionary<string, Type[]> s_scenes = new Dictionary<string, Type[]>();
		static readonly Dictionary<(Type, string), Type[]> s_fields = new Dictionary<(Type, string), Type[]>();
		static readonly Dictionary<(Type, string), object> s_values = new Dictionary<(Type, string), object>();
		static readonly Dictionary<(Type, string), string> s_names = new Dictionary<(Type, string), string>();
		static readonly Dictionary<(Type, string), string[]> s_links = new Dictionary<(Type, string), string[]>();
		internal static readonly Dictionary<string, Type[]> s_prefabs = new Dictionary<string, Type[]>();
		static string s_pendingScene;
		static AsyncOperation s_pendingOp;
		static int s_pendingFrame;
		static string s_dataPath;

		// Application.internetReachability is NotReachable while true.
		public static bool Offline { get; set; }

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		// The player's data folder (PlayerPrefs); by default "PlayerData" next to the program.
		public static string DataPath
		{
			get { return s_dataPath ?? Path.Combine(AppContext.BaseDirectory, "PlayerData"); }
			set { s_dataPath = value; PlayerPrefs.Forget(); }
		}

		// A scene: on load each type gets a root GameObject named after it, carrying that component (filled).
		public static void RegisterScene(string name, params Type[] rootComponents) { s_scenes[name] = rootComponents; }

		// Scene content (what Unity's scene and prefab files say): the field `field` of an `owner` component (or of a
		// subclass) holds a component of the given concrete class; an array field holds one entry per class given, in
		// order; with none the field is left empty (the script finds its object itself; an array has no entries). As
		// "Child.Field" (or "Array[i].Field") it is the field of the component the owner holds in its field Child.
		public static void RegisterField(Type owner, string field, params Type[] content) { s_fields[(owner, field)] = content; }

		// A "Child.Field" of an `owner` that holds objects of the owner's own: those of its field `sources[0]`, or, an
		// array, one entry per field given (references across the scene, as a radio group's buttons placed elsewhere in
		// the panel); it has none of its own.
		public static void RegisterLink(Type owner, string field, params string[] sources)
		{
			s_fields[(owner, field)] = Type.EmptyTypes;
			s_links[(owner, field)] = sources;
		}

		internal static IEnumerable<(string field, string[] sources)> Links(Type owner)
		{
			return s_links.Where(l => l.Key.Item1.IsAssignableFrom(owner)).Select(l => (l.Key.Item2, l.Value));
		}

		// The components a Resources prefab carries (path as given to Resources.Load).
		public static void RegisterPrefab(string path, params Type[] components) { s_prefabs[path] = components; }

		// A value field's setting in the scene (an enum, a number ...) for `owner` components and subclasses; as
		// "Child.Field" (or "Array[i].Field") it is the field of the component held in the owner's field Child.
		public static void RegisterValue(Type owner, string field, object value) { s_values[(owner, field)] = value; }

		// The name of the object the scene holds in an `owner`'s field, where it is not the field's name (scripts find
		// the object by it).
		public static void RegisterName(Type owner, string field, string name) { s_names[(owner, field)] = name; }

		internal static string ObjectName(Type owner, string field)
		{
			for (Type t = owner; t is not null; t = t.BaseType)
				if (s_names.TryGetValue((t, field), out string name)) return name;
			return field;
		}

		internal static bool FieldValue(Type owner, string field, out object value)
		{
			for (Type t = owner; t is not null; t = t.BaseType)
				if (s_values.TryGetValue((t, field), out value)) return true;
			value = null;
			return false;
		}

		// The registered content of a field, or null.
		internal static Type[] FieldContent(Type owner, string field)
		{
			for (Type t = owner; t is not null; t = t.BaseType)
				if (s_fields.TryGetValue((t, field), out Type[] content)) return content;
			return null;
		}

		// Loads a registered scene now (destroying what is not DontDestroyOnLoad).
		public static void LoadScene(string name)
		{
			if (!s_scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered.");
			Load(name);
		}

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (!s_scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			s_pendingScene = name;
			s_pendingOp = op;
			s_pendingFrame = Time.frameCount + (op is null ? 0 : 1);
		}

		static void Load(string name)
		{
			Engine.FlushDestroys();
			foreach (GameObject go in Engine.Objects.ToArray())
				if (go.transform.m_parent is null && !go.m_persistent) Engine.DestroyNow(go);
			Engine.FlushDestroys();
			Application.loadedLevelName = name;
			Engine.BeginCreate();
			try
			{
				foreach (Type t in s_scenes[name]) new GameObject(t.Name).AddComponent(t);
			}
			finally { Engine.EndCreate(); }
			// The load ends its frame: what the scene's Awakes destroyed is gone before the next frame's Start.
			Engine.FlushDestroys();
		}

		// One frame: time and input advance; messages from the Android side (pay SDK answers) arrive; Start for
		// new behaviours, Update, Invoke, coroutines; end-of-frame destruction; then a pending scene load.
		public static void Step()
		{
			Time.frameCount++;
			Time.s_time += FrameTime * Time.timeScale;
			Input.NextFrame();
			AndroidBridge.Deliver();
			Engine.Frame();
			if (s_pendingScene is not null && Time.frameCount >= s_pendingFrame)
			{
				string name = s_pendingScene;
				AsyncOperation op = s_pendingOp;
				s_pendingScene = null;
				s_pendingOp = null;
				Load(name);
				if (op is not null) op.isDone = true;
			}
		}

		// Runs frames for the given seconds of frame time (stops early once Application.Quit was called).
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		// A finger's touch (finger 0 unless given) at a screen point (pixels, origin bottom-left); each fed event of a
		// finger takes one frame, the fingers' events apply side by side. A touch between Began and Ended is held.
		public static void TouchBegin(float x, float y, int finger = 0) { Input.Feed(finger, TouchPhase.Began, new Vector2(x, y)); }
		public static void TouchMove(float x, float y, int finger = 0) { Input.Feed(finger, TouchPhase.Moved, new Vector2(x, y)); }
		public static void TouchEnd(float x, float y, int finger = 0) { Input.Feed(finger, TouchPhase.Ended, new Vector2(x, y)); }

		// The key reads as down (Input.GetKeyDown) during the next frame.
		public static void KeyDown(KeyCode key) { Input.FeedKey(key); }

		// The scene's root objects (active or not), in creation order.
		public static GameObject[] Roots() { return Engine.Objects.Where(g => g.transform.m_parent is null).ToArray(); }

		// Destroys every object (persistent ones too) and resets time, scenes, input, settings, cached prefs and the
		// billing stand-in (pending SDK answers dropped; payments unpaid again).
		public static void Clear()
		{
			Engine.Reset();
			Resources.Forget();
			s_scenes.Clear();
			s_fields.Clear();
			s_values.Clear();
			s_names.Clear();
			s_prefabs.Clear();
			s_pendingScene = null;
			s_pendingOp = null;
			Application.loadedLevelName = "";
			Time.s_time = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Reset();
			Offline = false;
			QuitRequested = false;
			PlayerPrefs.Forget();
			Billing.Reset();
		}
	}
}
