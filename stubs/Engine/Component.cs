// Stand-in for UnityEngine's Component and Behaviour: the link to the GameObject, GetComponent, enabled.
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
