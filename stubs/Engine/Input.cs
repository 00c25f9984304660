// Stand-in for UnityEngine's Input (touches by finger id and the back key, fed by EngineHost), Touch, TouchPhase, KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		static readonly List<Touch> s_touches = new List<Touch>();
		static readonly List<(int finger, TouchPhase phase, Vector2 at)> s_events = new List<(int, TouchPhase, Vector2)>();
		static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_pending = new HashSet<KeyCode>();

		public static int touchCount { get { return s_touches.Count; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_touches.Count) throw new ArgumentException("Index out of bounds.");
			return s_touches[index];
		}

		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }

		internal static void Feed(int finger, TouchPhase phase, Vector2 at) { s_events.Add((finger, phase, at)); }
		internal static void FeedKey(KeyCode key) { s_pending.Add(key); }

		// At the start of a frame: ended touches go away (the later ones move down an index), held ones turn
		// stationary, then the first fed event of each finger applies.
		internal static void NextFrame()
		{
			s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < s_touches.Count; i++)
				s_touches[i] = new Touch { fingerId = s_touches[i].fingerId, position = s_touches[i].position, phase = TouchPhase.Stationary };
			var fed = new HashSet<int>();
			for (int e = 0; e < s_events.Count; e++)
			{
				var (finger, phase, at) = s_events[e];
				if (!fed.Add(finger)) continue;
				s_events.RemoveAt(e--);
				int i = s_touches.FindIndex(t => t.fingerId == finger);
				if (phase == TouchPhase.Began)
				{
					Touch began = new Touch { fingerId = finger, position = at, phase = TouchPhase.Began };
					if (i >= 0) s_touches[i] = began;
					else s_touches.Add(began);
				}
				else if (i >= 0) s_touches[i] = new Touch { fingerId = finger, position = at, deltaPosition = at - s_touches[i].position, phase = phase };
			}
			s_down = s_pending;
			s_pending = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			s_touches.Clear();
			s_events.Clear();
			s_down.Clear();
			s_pending.Clear();
		}
	}
}
