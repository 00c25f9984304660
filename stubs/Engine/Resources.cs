// Stand-in for UnityEngine's Resources and TextAsset: data files come from the Resources folder next to the
// program; prefabs (Prefabs/..., and any path that is not a file) are blank GameObjects outside the scene, with
// the components the host registered for them (LoadAll finds those that carry a type);
// the art folders give blank Texture2D / Material placeholders named after the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_bytes = new byte[0];

		public byte[] bytes { get { return m_bytes; } }

		// UTF-8 text; a byte-order mark is dropped.
		public string text { get { return new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd(); } }

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		// Resources folders that hold art, with the type of their blank placeholders.
		static readonly (string folder, Type type)[] s_art =
		{
			("EnemiesImage/", typeof(Texture2D)), ("HelpTextures/", typeof(Texture2D)), ("Clothes/", typeof(Texture2D)), ("Sounds/", typeof(AudioClip)),
			("EnemiesPosterMaterials/", typeof(Material)), ("TileMaterials/", typeof(Material)),
		};

		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			if (s_loaded.TryGetValue(path, out Object cached)) return cached;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object found = path.StartsWith("Prefabs/") ? null : LoadText(path);
			if (found is null)
				foreach (var art in s_art)
					if (path.StartsWith(art.folder)) { found = (Object)Activator.CreateInstance(art.type, true); found.name = name; }
			if (found is not null) return s_loaded[path] = found;
			var prefab = new GameObject(name, null, true);
			if (EngineHost.s_prefabs.TryGetValue(path, out Type[] components))
				foreach (Type t in components) prefab.AddComponent(t);
			return s_loaded[path] = prefab;
		}

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset)) return LoadText(path) as T;
			Object o = Load(path);
			if (typeof(Component).IsAssignableFrom(typeof(T))) return (o as GameObject)?.GetComponent(typeof(T)) as T;
			return o as T;
		}

		// The registered prefabs under the folder that carry a T, in path order.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return EngineHost.s_prefabs.Where(p => p.Key.StartsWith(path + "/") && p.Value.Any(typeof(T).IsAssignableFrom))
				.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => Load<T>(p.Key)).ToArray();
		}

		// The file Resources/<path>.<any extension> (the name matched ignoring case), or null.
		static TextAsset LoadText(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase));
			if (file is null) return null;
			return new TextAsset { name = name, m_bytes = File.ReadAllBytes(file) };
		}

		internal static void Forget() { s_loaded.Clear(); }
	}
}
