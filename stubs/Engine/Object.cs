// Stand-in for UnityEngine's Object: fake null, names, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType;
// also UnityException and the RequireComponent / SerializeField attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		// A component shares its GameObject's name, as in Unity.
		public string name
		{
			get { return this is Component c ? c.gameObject.name : m_name; }
			set { if (this is Component c) c.gameObject.name = value; else m_name = value ?? ""; }
		}

		// Unity's fake null: a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.m_destroyed, bn = b is null || b.m_destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Clones a GameObject with its hierarchy, or the GameObject of a component (returning the matching
		// component of the clone); other objects are copied field by field.
		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Fill.Clone(go, new Dictionary<Object, Object>());
			if (original is Component c)
			{
				var map = new Dictionary<Object, Object>();
				Fill.Clone(c.gameObject, map);
				return map[c];
			}
			var other = (Object)original.MemberwiseClone();
			other.m_name = original.m_name + "(Clone)";
			return other;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj == null || Engine.PendingDestroy.Contains(obj)) return;
			Engine.PendingDestroy.Add(obj);
		}

		// Marks the root of the object's hierarchy to survive scene loads.
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go is not null) go.transform.root.gameObject.m_persistent = true;
		}

		// The first live component (or GameObject) of type T on an active object.
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T g) return g;
				foreach (Component c in go.m_components)
					if (c is T t && !c.m_destroyed) return t;
			}
			return null;
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	// Components listed here are added first whenever the engine adds the marked component.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponentAttribute : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponentAttribute(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponentAttribute(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponentAttribute(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	// A non-public field the engine treats like a public one (filled, copied by Instantiate).
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
