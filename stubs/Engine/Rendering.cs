// Stand-in for UnityEngine's Texture, Texture2D, Material, Renderer and Collider: blank art that keeps its size,
// name and texture slots, and the components the scripts reach through the renderer/collider shortcuts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal const int PlaceholderSize = 128;  // the size of a blank placeholder (art from Resources, fields)

		internal int m_width = PlaceholderSize, m_height = PlaceholderSize;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
	}

	public class Material : Object
	{
		readonly Dictionary<int, Texture> m_textures = new Dictionary<int, Texture>();

		internal Material() { }

		// A copy with the same name and textures.
		public Material(Material source)
		{
			name = source.name;
			foreach (var slot in source.m_textures) m_textures[slot.Key] = slot.Value;
		}

		public void SetTexture(int nameID, Texture value) { m_textures[nameID] = value; }
	}

	public class Renderer : Component
	{
		Material m_shared, m_instance;

		// A blank "Default-Material" until one is set.
		public Material sharedMaterial
		{
			get { return m_shared ??= new Material { name = "Default-Material" }; }
			set { m_shared = value; m_instance = null; }
		}

		// The material set on the renderer, or null (for the host's show).
		internal Material SetMaterial { get { return m_shared; } }

		// As in Unity, the first read replaces the material with this renderer's own copy, "<name> (Instance)".
		public Material material
		{
			get
			{
				if (m_instance == null)
				{
					Material shared = sharedMaterial;
					m_shared = m_instance = new Material(shared) { name = shared.name + " (Instance)" };
				}
				return m_instance;
			}
			set { sharedMaterial = value; }
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_isTrigger;

		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
	}
}
