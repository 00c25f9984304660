// Stand-in for Unity's native player loop: live objects, message callbacks by name, creation batches,
// activation, Invoke, coroutines and end-of-frame destruction. Driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the live objects, behaviours, pending Invokes and coroutines in static lists, finds
	/// callbacks by name through reflection and caches each lookup, and logs any exception a
	/// callback throws instead of passing it on. Components made between BeginCreate and EndCreate
	/// get Awake and OnEnable only when the outermost batch closes, and Refresh reruns that check
	/// whenever activation or enabled changes. Each Frame runs Start for enabled behaviours not yet
	/// started, then Update, then due Invokes and coroutines, and last destroys what was queued;
	/// unlike Unity, it calls no FixedUpdate or LateUpdate. Reset destroys every root object and
	/// empties all lists.
	/// </summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();         // scene objects, creation order
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>(); // scene behaviours, creation order
		internal static readonly List<Object> PendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour target, string name, double due)> Invokes = new List<(MonoBehaviour, string, double)>();

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

		// ---- methods by name: the most derived declaration wins, private and base-class ones included

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found is null && t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters) { found = m; break; }
			return s_methods[key] = found;
		}

		// SendMessage's choice: a one-parameter method accepting the value, else a parameterless one.
		internal static MethodInfo FindMessageTarget(Type type, string name, object value)
		{
			MethodInfo one = FindMethod(type, name, 1), none = FindMethod(type, name, 0);
			bool fits = one is not null && (value is null ? !one.GetParameters()[0].ParameterType.IsValueType
				: one.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (value is null) return none ?? (fits ? one : null);
			return fits ? one : none;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			return null;
		}

		// The exception and the frame that threw it (the reflection frames below it are left out).
		internal static void LogException(Exception e)
		{
			string at = e.StackTrace?.Split('\n')[0].Trim();
			Debug.LogError(e.GetType().FullName + ": " + e.Message + (at is null ? "" : " " + at));
		}

		internal static void Call(MonoBehaviour b, string callback)
		{
			MethodInfo m = FindMethod(b.GetType(), callback, 0);
			if (m is not null) Invoke(b, m, null);
		}

		// ---- creation batches: every field of a new subtree is filled before any Awake in it

		static int s_depth;
		static List<Component> s_created = new List<Component>();

		internal static void BeginCreate() { s_depth++; }

		internal static void Created(Component c)
		{
			if (c is MonoBehaviour b && !c.gameObject.m_isAsset) Behaviours.Add(b);
			s_created.Add(c);
		}

		internal static void EndCreate()
		{
			if (--s_depth > 0) return;
			List<Component> batch = s_created;
			s_created = new List<Component>();
			foreach (Component c in batch)
				if (c is MonoBehaviour b) Refresh(b);
		}

		// Brings a behaviour's callbacks in line with its state: Awake on first activation, then OnEnable/OnDisable.
		internal static void Refresh(MonoBehaviour b)
		{
			if (b.m_destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.m_awoken) { b.m_awoken = true; Call(b, "Awake"); }
			if (b.m_destroyed) return;
			active = b.gameObject.activeInHierarchy;
			if (!active) StopCoroutines(b);
			bool on = active && b.m_enabled;
			if (on == b.m_on) return;
			b.m_on = on;
			Call(b, on ? "OnEnable" : "OnDisable");
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour b) Refresh(b);
			foreach (Transform child in go.transform.m_children.ToArray())
				RefreshTree(child.gameObject);
		}

		// ---- destruction

		internal static void FlushDestroys()
		{
			while (PendingDestroy.Count > 0)
			{
				Object[] batch = PendingDestroy.ToArray();
				PendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.m_destroyed) return;
			if (o is GameObject go)
			{
				var tree = new List<GameObject>();
				Subtree(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_components.ToArray())
						if (c is MonoBehaviour b && b.m_on && !b.m_destroyed) { b.m_on = false; Call(b, "OnDisable"); }
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_components.ToArray()) Release(c);
					g.m_destroyed = true;
					Objects.Remove(g);
				}
				go.transform.m_parent?.m_children.Remove(go.transform);
				go.transform.m_parent = null;
			}
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour b && b.m_on) { b.m_on = false; Call(b, "OnDisable"); }
				Release(c);
				c.gameObject.m_components.Remove(c);
			}
			else o.m_destroyed = true;
		}

		static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.transform.m_children) Subtree(t.gameObject, into);
		}

		static void Release(Component c)
		{
			if (c.m_destroyed) return;
			if (c is MonoBehaviour b)
			{
				if (b.m_awoken) Call(b, "OnDestroy");
				Behaviours.Remove(b);
				Invokes.RemoveAll(i => ReferenceEquals(i.target, b));
				StopCoroutines(b);
			}
			c.m_destroyed = true;
		}

		// ---- Invoke

		internal static void AddInvoke(MonoBehaviour b, string name, float delay)
		{
			Invokes.Add((b, name, Time.s_time + delay));
		}

		internal static void RunInvokes()
		{
			foreach (var inv in Invokes.OrderBy(i => i.due).ToArray())
			{
				if (inv.due > Time.s_time + 1e-6 || !Invokes.Remove(inv) || inv.target.m_destroyed) continue;
				MethodInfo m = FindMethod(inv.target.GetType(), inv.name, 0);
				if (m is null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.name + " couldn't be called.");
				else Invoke(inv.target, m, null);
			}
		}

		// ---- coroutines: null or any other value waits a frame; WaitForSeconds waits game time;
		// an IYieldInstruction waits while keepWaiting; an exception ends the coroutine.

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine is null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, name = name };
			Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.frame = Time.frameCount;
			co.resumeAt = -1;
			co.waitFor = null;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) co.done = true;
			if (co.done) { Coroutines.Remove(co); return; }
			object y = co.routine.Current;
			if (y is WaitForSeconds w) co.resumeAt = Time.s_time + w.seconds;
			else if (y is IYieldInstruction i) co.waitFor = i;
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine co in Coroutines.ToArray())
			{
				if (co.done) { Coroutines.Remove(co); continue; }
				if (co.frame == Time.frameCount) continue;
				if (co.resumeAt >= 0 && Time.s_time + 1e-6 < co.resumeAt) continue;
				if (co.waitFor is not null && co.waitFor.keepWaiting) continue;
				Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine co in Coroutines)
				if (ReferenceEquals(co.owner, b)) co.done = true;
		}

		// ---- one frame

		internal static void Frame()
		{
			foreach (MonoBehaviour b in Behaviours.ToArray())
				if (!b.m_destroyed && b.m_on && !b.m_started) { b.m_started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Behaviours.ToArray())
				if (!b.m_destroyed && b.m_on && b.m_started) Call(b, "Update");
			RunInvokes();
			RunCoroutines();
			FlushDestroys();
		}

		internal static void Reset()
		{
			foreach (GameObject go in Objects.ToArray())
				if (go.transform.m_parent is null) DestroyNow(go);
			Objects.Clear();
			Behaviours.Clear();
			PendingDestroy.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			s_depth = 0;
			s_created = new List<Component>();
		}
	}
}
