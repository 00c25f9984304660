// Stand-in for UnityEngine's GameObject: components, activation, Find, SendMessage, the renderer/collider shortcuts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_persistent;  // DontDestroyOnLoad (set on roots)
		internal bool m_isAsset;     // a Resources prefab: outside the scene, never active, no callbacks
		internal bool m_fromPrefab;  // instantiated from a prefab: GetComponent<T> adds a missing T
		readonly Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null, false) { }

		internal GameObject(string name, Transform parent, bool asset)
		{
			this.name = name;
			m_isAsset = asset || (parent is not null && parent.gameObject.m_isAsset);
			m_fromPrefab = m_isAsset || (parent is not null && parent.gameObject.m_fromPrefab);
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (parent is not null) m_transform.SetParent(parent, false);
			if (!m_isAsset) Engine.Objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || m_isAsset || !m_active) return false;
				Transform p = m_transform.m_parent;
				return p is null || p.gameObject.activeInHierarchy;
			}
		}

		// Fires Awake (first activation), OnEnable and OnDisable through the subtree.
		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Engine.BeginCreate();
			try { return Fill.Add(this, componentType, 0); }
			finally { Engine.EndCreate(); }
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		// The first component assignable to the type; on a prefab instance a missing one is added.
		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			if (c is null && m_fromPrefab && !type.IsAbstract && !m_destroyed && Fill.Creatable(type))
				c = AddComponent(type);
			return c;
		}

		// Unity 4's shortcuts; a missing component is added (the scene's renderers and colliders are not loaded).
		public Renderer renderer { get { return GetOrAdd<Renderer>(); } }
		public Collider collider { get { return GetOrAdd<Collider>(); } }
		internal T GetOrAdd<T>() where T : Component { return Find(typeof(T)) as T ?? (m_destroyed ? null : AddComponent<T>()); }

		internal Component Find(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var found = new List<T>();
			Collect(m_transform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.m_components)
				if (c is T x) found.Add(x);
			foreach (Transform child in t.m_children.ToArray())
				Collect(child, includeInactive, found);
		}

		// An active object by name, or by path from a root ("Root/Child/Leaf"; "/Root" is a root only), the path
		// going through the active objects of each name.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool path = name.Contains('/');
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy || go.name != parts[0]) continue;
				if (!path) return go;
				if (go.m_transform.m_parent is not null) continue;
				GameObject found = FindActive(go.m_transform, parts, 1);
				if (found is not null) return found;
			}
			return null;
		}

		static GameObject FindActive(Transform t, string[] parts, int next)
		{
			if (next == parts.Length) return t.gameObject;
			foreach (Transform child in t.m_children)
			{
				GameObject found = child.gameObject.activeInHierarchy && child.gameObject.name == parts[next] ? FindActive(child, parts, next + 1) : null;
				if (found is not null) return found;
			}
			return null;
		}

		// Calls the named method (private ones included) on every MonoBehaviour of this object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (c is not MonoBehaviour b || b.m_destroyed) continue;
				var m = Engine.FindMessageTarget(b.GetType(), methodName, value);
				if (m is null) continue;
				received = true;
				Engine.Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
