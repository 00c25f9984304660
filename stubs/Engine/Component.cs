// Stand-in for UnityEngine's Component and Behaviour: the link to the GameObject, GetComponent, the renderer and
// collider shortcuts, enabled.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }

		// Unity 4's shortcuts (see GameObject).
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Collider collider { get { return m_gameObject.collider; } }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		// Toggling fires OnEnable / OnDisable while the object is active.
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour b) Engine.Refresh(b);
			}
		}
	}
}
