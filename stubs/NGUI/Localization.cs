// Stand-in for NGUI: Localization. Reads Resources "Localization" (002_Assets/Resources/Localization.csv): the first row
// is KEY and one column per language name, each further row a key and its texts (quoted fields may hold commas,
// quotes doubled, and line breaks). `language` (kept in PlayerPrefs) picks the column; Get(key) gives that text, else the English text,
// else the key itself.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	const string Fallback = "English";

	static TextAsset s_asset;
	static string[] s_languages = new string[0];
	static readonly Dictionary<string, string[]> s_table = new Dictionary<string, string[]>();
	static readonly HashSet<string> s_warned = new HashSet<string>();
	// kept in PlayerPrefs ("Language"), so the next start has the chosen language from its first use
	public static string language
	{
		get { return PlayerPrefs.GetString("Language", Fallback); }
		set { PlayerPrefs.SetString("Language", string.IsNullOrEmpty(value) ? Fallback : value); }
	}

	public static string Get(string key) { return Get(key, true); }

	public static string Get(string key, bool warnIfMissing)
	{
		if (string.IsNullOrEmpty(key)) return key;
		Load();
		string[] row;
		if (s_table.TryGetValue(key, out row))
		{
			string v = Column(row, language);
			if (string.IsNullOrEmpty(v)) v = Column(row, Fallback);
			if (!string.IsNullOrEmpty(v)) return v;
		}
		else if (warnIfMissing && s_warned.Add(key)) Debug.LogWarning("Localization key not found: '" + key + "'");
		return key;
	}

	static string Column(string[] row, string lang)
	{
		int i = Array.IndexOf(s_languages, lang);
		return i >= 0 && i < row.Length ? row[i] : null;
	}

	// (Re)reads the file when Resources gives another asset (first use, or another resources folder).
	static void Load()
	{
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (ReferenceEquals(asset, s_asset)) return;
		s_asset = asset;
		s_table.Clear();
		s_languages = new string[0];
		if (asset == null) return;
		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0) return;
		List<string> head = rows[0];
		s_languages = new string[Math.Max(0, head.Count - 1)];
		for (int i = 1; i < head.Count; i++) s_languages[i - 1] = head[i].Trim();
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row.Count == 0) continue;
			string key = row[0].Trim();
			if (key.Length == 0) continue;
			var values = new string[s_languages.Length];
			for (int i = 1; i < row.Count && i - 1 < values.Length; i++) values[i - 1] = row[i].Replace("\\n", "\n");
			s_table[key] = values;
		}
	}

	// CSV as spreadsheets write it: fields split by commas, a quoted field may hold commas, doubled quotes and line breaks.
	static List<List<string>> ParseCsv(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
					else quoted = false;
				}
				else field.Append(c);
				continue;
			}
			if (c == '"' && field.Length == 0) { quoted = true; any = true; }
			else if (c == ',') { row.Add(field.ToString()); field.Clear(); any = true; }
			else if (c == '\r') { }
			else if (c == '\n')
			{
				if (any || field.Length > 0) row.Add(field.ToString());
				if (row.Count > 0) rows.Add(row);
				row = new List<string>();
				field.Clear();
				any = false;
			}
			else { field.Append(c); any = true; }
		}
		if (any || field.Length > 0) row.Add(field.ToString());
		if (row.Count > 0) rows.Add(row);
		return rows;
	}
}
