// Stand-in for UnityEngine's Input (one touch and the back key, fed by EngineHost), Touch, TouchPhase, KeyCode.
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
		static Touch? s_touch;
		static readonly Queue<(TouchPhase phase, Vector2 at)> s_events = new Queue<(TouchPhase, Vector2)>();
		static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_pending = new HashSet<KeyCode>();

		public static int touchCount { get { return s_touch.HasValue ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index != 0 || !s_touch.HasValue) throw new ArgumentException("Index out of bounds.");
			return s_touch.Value;
		}

		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }

		internal static void Feed(TouchPhase phase, Vector2 at) { s_events.Enqueue((phase, at)); }
		internal static void FeedKey(KeyCode key) { s_pending.Add(key); }

		// At the start of a frame: an ended touch goes away, a held one turns stationary, then one fed event applies.
		internal static void NextFrame()
		{
			if (s_touch.HasValue)
			{
				Touch t = s_touch.Value;
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) s_touch = null;
				else s_touch = new Touch { position = t.position, phase = TouchPhase.Stationary };
			}
			if (s_events.Count > 0)
			{
				var (phase, at) = s_events.Dequeue();
				if (phase == TouchPhase.Began) s_touch = new Touch { position = at, phase = TouchPhase.Began };
				else if (s_touch.HasValue) s_touch = new Touch { position = at, deltaPosition = at - s_touch.Value.position, phase = phase };
			}
			s_down = s_pending;
			s_pending = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			s_touch = null;
			s_events.Clear();
			s_down.Clear();
			s_pending.Clear();
		}
	}
}
