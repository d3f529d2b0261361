using UnityEngine;
using System.Collections.Generic;

// csv tables to load from Resources (TextAsset): Load() loads one pending table per call
public class GCSVManager
{
	private class Entry
	{
		public GCSVParser parser;
		public string path;
	}

	private List<Entry> m_list = new List<Entry>();

	public void Add(GCSVParser parser, string path)
	{
		if (null == parser)
			return;

		Entry entry = _Find(parser);
		if (null == entry)
		{
			entry = new Entry();
			entry.parser = parser;
			m_list.Add(entry);
		}
		entry.path = path;
	}

	// loads the next pending table; true while tables remain to load
	public bool Load()
	{
		for (int i = 0; i < m_list.Count; ++i)
		{
			if (m_list[i].parser.isLoaded)
				continue;

			_Load(m_list[i]);
			break;
		}

		for (int i = 0; i < m_list.Count; ++i)
		{
			if (!m_list[i].parser.isLoaded)
				return true;
		}
		return false;
	}

	// loads that table now if it was added and not loaded yet; true when it is loaded
	public bool Load(GCSVParser parser)
	{
		if (null == parser)
			return false;

		if (parser.isLoaded)
			return true;

		Entry entry = _Find(parser);
		if (null == entry)
			return false;

		_Load(entry);
		return true;
	}

	// =========================
	private Entry _Find(GCSVParser parser)
	{
		for (int i = 0; i < m_list.Count; ++i)
		{
			if (m_list[i].parser == parser)
				return m_list[i];
		}
		return null;
	}

	private void _Load(Entry entry)
	{
		TextAsset asset = Resources.Load(entry.path) as TextAsset;
		if (null == asset)
		{
			Debug.LogError(string.Format("GCSVManager: csv '{0}' not found", entry.path));
			entry.parser.Parse(null);
			return;
		}

		int nCount = entry.parser.Parse(asset.text);
		Debug.Log(string.Format("GCSVManager: '{0}' {1} rows", entry.path, nCount));
	}
}
