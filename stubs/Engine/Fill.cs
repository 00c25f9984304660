// Stand-in for Unity's deserialisation of scenes and prefabs: new components get their fields filled
// (blank child objects, references to game scripts above, art placeholders), and Instantiate clones
// hierarchies copying the serialised fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Fill
	{
		internal const int ArrayLength = 16;  // blank entries per array field: above the highest index the scripts use
		const int MaxDepth = 12;              // last guard against endless nesting (stand-in types included)

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		// The component being made as its owner holds it (owner type, field name), for "Child.Field" registrations.
		static (Type owner, string path) s_holder;

		// Serialised fields, as Unity picks them: public or [SerializeField], not [NonSerialized], not readonly.
		internal static FieldInfo[] Fields(Type type)
		{
			if (s_fields.TryGetValue(type, out FieldInfo[] found)) return found;
			var list = new List<FieldInfo>();
			for (Type t = type; t is not null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						list.Add(f);
			return s_fields[type] = list.ToArray();
		}

		internal static bool Creatable(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(Transform) && t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) is not null;
		}

		// AddComponent: required components first, then the component, then its fields. Awake waits for the batch end.
		internal static Component Add(GameObject go, Type type, int depth)
		{
			if (type == typeof(Transform)) return go.transform;
			if (!Creatable(type)) { Debug.LogError("AddComponent: '" + type + "' cannot be added."); return null; }
			foreach (RequireComponentAttribute r in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req is not null && go.Find(req) is null && Creatable(req)) Add(go, req, depth);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			FillFields(c, depth);
			// After its fields: the objects a component refers to wake before it (the scene's parts before their owner).
			Engine.Created(c);
			return c;
		}

		static void FillFields(Component c, int depth)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				Type t = f.FieldType;
				// A setting for this object (the holder's "Child.Field") comes before one for its class.
				if (EngineHost.FieldValue(s_holder.owner, s_holder.path + "." + f.Name, out object value) || EngineHost.FieldValue(c.GetType(), f.Name, out value))
				{
					f.SetValue(c, value);
					continue;
				}
				if (t.IsValueType || f.GetValue(c) is not null) continue;
				Type[] content = EngineHost.FieldContent(s_holder.owner, s_holder.path + "." + f.Name) ?? EngineHost.FieldContent(c.GetType(), f.Name);
				// Registered empty: a field stays null, an array has no entries (Unity never leaves a serialised array null).
				if (content is not null && content.Length == 0 && !t.IsArray) continue;
				if (t.IsArray && t.GetArrayRank() == 1 && Fillable(t.GetElementType()))
				{
					int n = content?.Length ?? ArrayLength;
					Array a = Array.CreateInstance(t.GetElementType(), n);
					for (int i = 0; i < n; i++) a.SetValue(Make(c, content?[i] ?? t.GetElementType(), f.Name + "[" + i + "]", f.Name + "[" + i + "]", depth), i);
					f.SetValue(c, a);
				}
				else if (Fillable(t)) f.SetValue(c, Make(c, content?[0] ?? t, EngineHost.ObjectName(c.GetType(), f.Name), f.Name, depth));
			}
			foreach (var (path, sources) in EngineHost.Links(c.GetType()))
			{
				string[] names = path.Split('.');
				object child = Field(c, names[0]);
				if (child is null) continue;
				FieldInfo target = child.GetType().GetField(names[1]);
				if (sources.Length == 1)
				{
					target.SetValue(child, Field(c, sources[0]));
					continue;
				}
				Array a = Array.CreateInstance(target.FieldType.GetElementType(), sources.Length);
				for (int i = 0; i < sources.Length; i++) a.SetValue(Field(c, sources[i]), i);
				target.SetValue(child, a);
			}
		}

		static object Field(object o, string name) { return Array.Find(Fields(o.GetType()), f => f.Name == name)?.GetValue(o); }

		static bool Fillable(Type t) { return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && t != typeof(TextAsset); }

		// `path` is the owner's field (with its index) that will hold the object, `name` the object's name.
		static object Make(Component owner, Type t, string name, string path, int depth)
		{
			GameObject go = owner.gameObject;
			if (t == typeof(GameObject)) return new GameObject(name, go.transform, false);
			if (t == typeof(Transform)) return new GameObject(name, go.transform, false).transform;
			if (typeof(Component).IsAssignableFrom(t))
			{
				Component near = Nearby(owner, t);
				if (near is not null) return near;
				if (!Creatable(t) || depth >= MaxDepth) return null;
				var holder = s_holder;
				s_holder = (owner.GetType(), path);
				try { return Add(new GameObject(name, go.transform, false), t, depth + 1); }
				finally { s_holder = holder; }
			}
			// Art (textures, materials ...): a blank placeholder.
			if (t.IsAbstract || t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) is null) return null;
			var art = (Object)Activator.CreateInstance(t, true);
			art.name = name;
			return art;
		}

		// A game script (not a stand-in type) of the wanted type on the owner's object or above it.
		static Component Nearby(Component owner, Type t)
		{
			for (Transform p = owner.transform; p is not null; p = p.m_parent)
				foreach (Component c in p.gameObject.m_components)
					if (!ReferenceEquals(c, owner) && t.IsInstanceOfType(c) && c.GetType().Assembly != typeof(Fill).Assembly) return c;
			return null;
		}

		// ---- Instantiate

		// Clones the hierarchy; references into it are remapped through `map` (original -> clone).
		internal static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			Engine.BeginCreate();
			try
			{
				GameObject root = CloneTree(src, null, map);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = src.transform.position;
				root.transform.localRotation = src.transform.rotation;
				foreach (var pair in map)
					if (pair.Key is Component c && c is not Transform)
						foreach (FieldInfo f in Fields(c.GetType()))
							if (Copyable(f.FieldType)) f.SetValue(pair.Value, Copy(f.GetValue(c), map));
				return root;
			}
			finally { Engine.EndCreate(); }
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(g.name, parent, false) { m_active = g.m_active, m_fromPrefab = g.m_fromPrefab };
			copy.transform.localPosition = g.transform.localPosition;
			copy.transform.localRotation = g.transform.localRotation;
			copy.transform.localScale = g.transform.localScale;
			map[g] = copy;
			map[g.transform] = copy.transform;
			foreach (Component c in g.m_components)
			{
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_gameObject = copy;
				if (c is Behaviour b) ((Behaviour)cc).m_enabled = b.m_enabled;
				copy.m_components.Add(cc);
				Engine.Created(cc);
				map[c] = cc;
			}
			foreach (Transform child in g.transform.m_children)
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		// What Unity serialises: values, strings, object references, and arrays / lists of those.
		static bool Copyable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]);
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case Object o:
					return map.TryGetValue(o, out Object m) ? m : o;
				case Array a:
					Array b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), map), i);
					return b;
				case IList l when !(v is string):
					var n = (IList)Activator.CreateInstance(v.GetType());
					foreach (object x in l) n.Add(Copy(x, map));
					return n;
				default:
					return v;
			}
		}
	}
}
