/*
 * Parses one CSV text and hands each non-blank data row to a subclass callback as a
 * case-insensitive dictionary from column name to text. A subclass registers the callback with
 * SetCallback before Parse runs. SplitRows handles quoting and line breaks, Parse pairs the fields
 * with the header names, and the GetItem helpers read typed values out of a row, with defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

// one csv table: the first row names the columns, every other row goes to the callback as column name -> text
public abstract class GCSVParser
{
	private Action<Dictionary<string, string>> m_callback = null;
	private bool m_bLoaded = false;

	public bool isLoaded { get { return m_bLoaded; } }

	protected void SetCallback(Action<Dictionary<string, string>> callback)
	{
		m_callback = callback;
	}

	// "" when the column is missing
	public string GetItem_Str(Dictionary<string, string> hashValue, string key)
	{
		string value;
		if (null == hashValue || null == key || !hashValue.TryGetValue(key, out value) || null == value)
			return string.Empty;

		return value;
	}

	// 0 when the column is missing, empty or not a number
	public int GetItem_Int(Dictionary<string, string> hashValue, string key)
	{
		return GValueParse.IntParse(GetItem_Str(hashValue, key));
	}

	public float GetItem_Float(Dictionary<string, string> hashValue, string key)
	{
		float value;
		// Invariant culture, so a decimal comma from the device locale is never used; empty or
		// unparsable text gives 0.
		if (!float.TryParse(GetItem_Str(hashValue, key).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return 0f;

		return value;
	}

	// parses the whole text, one callback call per data row; returns the row count
	public int Parse(string text)
	{
		// Set first so that even null or empty text counts as loaded; GCSVManager.Load checks
		// isLoaded to move on to the next table.
		m_bLoaded = true;

		List<List<string>> rows = SplitRows(text);
		if (0 == rows.Count)
			return 0;

		List<string> header = rows[0];
		for (int i = 0; i < header.Count; ++i)
			header[i] = header[i].Trim();

		int nCount = 0;
		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (_IsEmpty(row))
				continue;

			Dictionary<string, string> hashValue = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			// Fields past the header are dropped, and a short row leaves its last columns absent,
			// so GetItem_Str gives "" for them; a blank or repeated header name keeps only its
			// first column.
			for (int c = 0; c < header.Count && c < row.Count; ++c)
			{
				if (string.IsNullOrEmpty(header[c]) || hashValue.ContainsKey(header[c]))
					continue;
				hashValue.Add(header[c], row[c]);
			}

			++nCount;
			if (null != m_callback)
				m_callback(hashValue);
		}

		return nCount;
	}

	// rows of fields; quoted fields may hold commas, line breaks and doubled quotes
	private static List<List<string>> SplitRows(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		if (string.IsNullOrEmpty(text))
			return rows;

		int pos = 0;
		// Skips a leading byte order mark so it does not stick to the first header name.
		if ('\uFEFF' == text[0])
			pos = 1;

		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool bQuoted = false;
		bool bAny = false;		// something read on this line

		for (; pos < text.Length; ++pos)
		{
			char c = text[pos];
			if (bQuoted)
			{
				if ('"' == c)
				{
					// Inside quotes a doubled quote is one literal quote; a single quote ends
					// quoting but the field goes on, so a"b"c reads as abc.
					if (pos + 1 < text.Length && '"' == text[pos + 1])
					{
						field.Append('"');
						++pos;
					}
					else
					{
						bQuoted = false;
					}
				}
				else
				{
					field.Append(c);
				}
				continue;
			}

			switch (c)
			{
				case '"':
					bQuoted = true;
					bAny = true;
					break;

				case ',':
					row.Add(field.ToString());
					field.Length = 0;
					bAny = true;
					break;

				case '\r':
				case '\n':
					if ('\r' == c && pos + 1 < text.Length && '\n' == text[pos + 1])
						++pos;
					// bAny makes an empty last field count, so "x," gives the fields x and "",
					// while a blank line adds no row at all.
					if (bAny || 0 < field.Length)
						row.Add(field.ToString());
					if (0 < row.Count)
						rows.Add(row);
					row = new List<string>();
					field.Length = 0;
					bAny = false;
					break;

				default:
					field.Append(c);
					bAny = true;
					break;
			}
		}

		if (bAny || 0 < field.Length)
			row.Add(field.ToString());
		if (0 < row.Count)
			rows.Add(row);

		return rows;
	}

	private static bool _IsEmpty(List<string> row)
	{
		for (int i = 0; i < row.Count; ++i)
		{
			if (!string.IsNullOrEmpty(row[i]) && 0 < row[i].Trim().Length)
				return false;
		}
		return true;
	}
}
