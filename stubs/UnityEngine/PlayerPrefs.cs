// Stand-in for the Unity engine: PlayerPrefs as a real key/value store kept in one file
// (folder from GAME_PREFS_DIR, default ~/.petzombie), written by Save().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		internal static string Folder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".petzombie");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		internal static string FilePath { get { return Path.Combine(Folder, "playerprefs.txt"); } }

		// One line a key: the key and its typed value ("s:" and the text: the game keeps only strings), both base64 so any text survives.
		internal static Dictionary<string, string> ReadFile(string path)
		{
			var d = new Dictionary<string, string>();
			if (!File.Exists(path)) return d;
			foreach (string line in File.ReadAllLines(path))
			{
				int tab = line.IndexOf('\t');
				if (tab < 0) continue;
				d[Decode(line.Substring(0, tab))] = Decode(line.Substring(tab + 1));
			}
			return d;
		}
		internal static void WriteFile(string path, IEnumerable<KeyValuePair<string, string>> d)
		{
			var sb = new StringBuilder();
			foreach (var p in d) sb.Append(Encode(p.Key)).Append('\t').Append(Encode(p.Value)).Append('\n');
			File.WriteAllText(path, sb.ToString());
		}
		static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
		static string Decode(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }

		static Dictionary<string, string> Values { get { return s_values ?? (s_values = ReadFile(FilePath)); } }
		// Drops the keys held in memory and reads the file again (a fresh start of the program).
		internal static void Reload() { s_values = null; }
		internal static IEnumerable<KeyValuePair<string, string>> All { get { return Values; } }
		public static void SetString(string key, string value) { Values[key] = "s:" + (value ?? ""); }
		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		/// <summary>
		/// Only Save writes the file here, whereas Unity also writes prefs on its own when the
		/// application quits.
		/// </summary>
		public static void Save() { WriteFile(FilePath, Values); }
	}
}
