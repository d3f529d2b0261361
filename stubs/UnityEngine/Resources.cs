// Stand-in for the Unity engine: Resources.Load reads 002_Assets/Resources (case-insensitive): text files give a
// TextAsset, .prefab view files give a GameObject; a missing path gives null, except art under Prefabs/ (a blank placeholder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
	}

	public static class Resources
	{
		static string s_root;
		static Dictionary<string, string> s_index;
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		// GAME_RESOURCES_DIR, else 002_Assets/Resources found above the program's folder.
		public static string Root
		{
			get
			{
				if (s_root != null) return s_root;
				string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				if (string.IsNullOrEmpty(dir))
					for (string d = AppContext.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
						if (Directory.Exists(Path.Combine(d, "002_Assets", "Resources"))) { dir = Path.Combine(d, "002_Assets", "Resources"); break; }
				return s_root = dir ?? "";
			}
			set { s_root = value; s_index = null; s_cache.Clear(); }
		}

		static Dictionary<string, string> Index
		{
			get
			{
				if (s_index != null) return s_index;
				s_index = new Dictionary<string, string>();
				if (Directory.Exists(Root))
					foreach (string f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
					{
						string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
						s_index[rel.ToLowerInvariant()] = f;
					}
				return s_index;
			}
		}

		internal static string FindFile(string path, params string[] exts)
		{
			string f;
			foreach (string e in exts)
				if (Index.TryGetValue((path + e).ToLowerInvariant(), out f)) return f;
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			Object asset = LoadAsset(path, type);
			if (typeof(Component).IsAssignableFrom(type)) return (asset as GameObject)?.GetComponent(type);
			return asset != null && type.IsInstanceOfType(asset) ? asset : null;
		}

		static Object LoadAsset(string path, Type type)
		{
			string key = path.ToLowerInvariant();
			Object o;
			if (s_cache.TryGetValue(key, out o) && o) return o;
			string file;
			// Unity's Resources.Load gives null for any path it cannot find. Here, a missing path
			// under Prefabs/ that is asked for as Object or GameObject gives a blank object
			// instead, so code that null-checks such a load never sees null in this stub.
			if (type == typeof(TextAsset) || (file = FindFile(path, ".prefab")) == null)
			{
				file = FindFile(path, ".txt", ".csv", ".bytes", ".json", ".xml");
				if (file != null) o = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
				else if (key.StartsWith("prefabs/") && (type == typeof(Object) || type == typeof(GameObject)))
					o = PrefabView.Blank(Path.GetFileName(path));
			}
			else o = PrefabView.Load(file);
			if (o != null) s_cache[key] = o;
			return o;
		}
	}
}
