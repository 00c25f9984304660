// Stand-in for UnityEngine's Transform: the hierarchy, with local values stored and world values derived.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_position;
		Quaternion m_rotation = Quaternion.identity;
		Vector3 m_scale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_position; } set { m_position = value; } }
		public Quaternion localRotation { get { return m_rotation; } set { m_rotation = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
		public Vector3 localEulerAngles { get { return m_rotation.eulerAngles; } set { m_rotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_parent is null ? m_position : m_parent.TransformPoint(m_position); }
			set { m_position = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent is null ? m_rotation : m_parent.rotation * m_rotation; }
			set { m_rotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		// Product of the scales up the hierarchy (rotation ignored, as Unity's approximation does).
		public Vector3 lossyScale { get { return m_parent is null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = m_rotation * Vector3.Scale(m_scale, p) + m_position;
			return m_parent is null ? w : m_parent.TransformPoint(w);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_parent is not null) p = m_parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(m_rotation) * (p - m_position);
			return new Vector3(Div(p.x, m_scale.x), Div(p.y, m_scale.y), Div(p.z, m_scale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// Rotation about a local axis, in degrees.
		public void Rotate(Vector3 axis, float angle) { m_rotation = m_rotation * Quaternion.AngleAxis(angle, axis); }

		// Setting the parent keeps the world pose, as in Unity.
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		public Transform root { get { return m_parent is null ? this : m_parent.root; } }

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (newParent is not null && newParent.m_destroyed) newParent = null;
			if (ReferenceEquals(m_parent, newParent)) return;
			for (Transform t = newParent; t is not null; t = t.m_parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a transform under itself."); return; }

			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;

			m_parent?.m_children.Remove(this);
			m_parent = newParent;
			newParent?.m_children.Add(this);

			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
				m_scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (gameObject.activeInHierarchy != wasActive) Engine.RefreshTree(gameObject);
		}

		public int childCount { get { return m_children.Count; } }
		/// <summary>
		/// Here an index out of range throws the list's ArgumentOutOfRangeException, unlike Unity,
		/// which throws a UnityException for a child index out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }

		// A child by name, or a path of names joined by '/' (inactive children included, as in Unity).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children)
					if (c.gameObject.name == part) { next = c; break; }
				if (next is null) return null;
				t = next;
			}
			return t;
		}
	}
}
