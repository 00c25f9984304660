// Stand-in for UnityEngine's Camera: the viewport rect, and Camera.main / allCameras. Three default cameras
// stand in for the ones the game's scenes have; they are made on first use as persistent root objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static readonly string[] DefaultNames = { "Main Camera", "Camera 1", "Camera 2" };
		static readonly List<Camera> s_cameras = new List<Camera>();  // every camera made, in creation order
		static readonly Camera[] s_defaults = new Camera[DefaultNames.Length];

		[SerializeField] Rect m_rect = new Rect(0f, 0f, 1f, 1f);

		Camera() { s_cameras.Add(this); }

		// The normalised viewport.
		public Rect rect { get { return m_rect; } set { m_rect = value; } }

		// The first default camera.
		public static Camera main { get { return allCameras[0]; } }

		// The default cameras, then every other enabled camera on an active object.
		public static Camera[] allCameras
		{
			get
			{
				for (int i = 0; i < s_defaults.Length; i++)
				{
					if (s_defaults[i] != null) continue;
					var go = new GameObject(DefaultNames[i]);
					Object.DontDestroyOnLoad(go);
					s_defaults[i] = go.AddComponent<Camera>();
				}
				s_cameras.RemoveAll(c => c.m_destroyed);
				return s_defaults.Concat(s_cameras.Where(c => !s_defaults.Contains(c) && c.enabled && c.gameObject.activeInHierarchy)).ToArray();
			}
		}
	}
}
