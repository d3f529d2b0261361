/*
 * Typed PlayerPrefs wrappers that turn every value into text, pass it through _Encode before
 * storing it and through _Decode after reading it. Each getter goes through _GetRaw, which gives
 * null for a missing or unreadable entry, and then falls back to its default. Lists and
 * dictionaries are turned to and from a small JSON-like text by hand-written writer and reader
 * helpers, which throw FormatException on malformed text; GetList and GetDictionary catch it and
 * return null. Setters only change PlayerPrefs in memory until Save writes them out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

// PlayerPrefs with obscured values: the key stays plain, the value text is XORed with a stream made from the key and kept as base64.
// lists and dictionaries of strings are kept as a JSON array / object of strings.
public class GCryptPlayerPrefs
{
	private const string SALT = "GCryptPlayerPrefs";

	// =========================
	public static void SetInt(string key, int value)
	{
		// Invariant culture on both sides, so a value saved under one locale parses under another.
		_SetRaw(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		string str = _GetRaw(key);
		int value;
		if (null == str || !int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			return defaultValue;

		return value;
	}

	public static void SetFloat(string key, float value)
	{
		// The "R" round-trip format keeps enough digits for GetFloat to get back the same float.
		_SetRaw(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static float GetFloat(string key, float defaultValue = 0f)
	{
		string str = _GetRaw(key);
		float value;
		if (null == str || !float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return defaultValue;

		return value;
	}

	public static void SetBool(string key, bool value)
	{
		_SetRaw(key, value ? "1" : "0");
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		string str = _GetRaw(key);
		// Anything other than exactly "1" or "0", including a missing or unreadable key, gives
		// defaultValue.
		if ("1" == str)
			return true;
		if ("0" == str)
			return false;

		return defaultValue;
	}

	// null is kept as no value: GetString then gives its default
	public static void SetString(string key, string value)
	{
		if (null == value)
		{
			PlayerPrefs.DeleteKey(key);
			return;
		}

		_SetRaw(key, value);
	}

	public static string GetString(string key, string defaultValue = "")
	{
		string str = _GetRaw(key);
		return null == str ? defaultValue : str;
	}

	// list of strings (each item is written as its text); null when the key is missing
	public static void SetList(string key, IList list)
	{
		_SetRaw(key, List2Text(list));
	}

	public static IList GetList(string key)
	{
		string str = _GetRaw(key);
		if (null == str)
			return null;

		try
		{
			return Text2List(str);
		}
		catch (FormatException e)
		{
			Debug.LogWarning(string.Format("GCryptPlayerPrefs.GetList({0}) bad data: {1}", key, e.Message));
			return null;
		}
	}

	// the text a list is kept as (also the cloud's)
	public static string List2Text(IList list)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append('[');
		if (null != list)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				if (0 < i)
					sb.Append(',');
				// Items go through _ToText, so numbers use invariant culture and a null item is
				// written as null and read back as null; GetList gives back strings, not the
				// original item types.
				_WriteJsonString(sb, _ToText(list[i]));
			}
		}
		sb.Append(']');
		return sb.ToString();
	}

	public static IList Text2List(string str)
	{
		int pos = 0;
		List<object> list = new List<object>();
		_SkipSpace(str, ref pos);
		_Expect(str, ref pos, '[');
		_SkipSpace(str, ref pos);
		// An empty array returns at once; otherwise items are read until no comma follows, and
		// then the closing bracket must come or FormatException is thrown.
		if (pos < str.Length && ']' == str[pos])
			return list;

		while (true)
		{
			list.Add(_ReadJsonString(str, ref pos));
			_SkipSpace(str, ref pos);
			if (pos < str.Length && ',' == str[pos])
			{
				++pos;
				continue;
			}
			_Expect(str, ref pos, ']');
			return list;
		}
	}

	// dictionary whose keys and values are written as their text; read back as Dictionary<string, object> of strings, null when the key is missing
	public static void SetDictionary(string key, IDictionary dic)
	{
		_SetRaw(key, Dic2Text(dic));
	}

	public static IDictionary GetDictionary(string key)
	{
		string str = _GetRaw(key);
		if (null == str)
			return null;

		try
		{
			return Text2Dic(str);
		}
		catch (FormatException e)
		{
			Debug.LogWarning(string.Format("GCryptPlayerPrefs.GetDictionary({0}) bad data: {1}", key, e.Message));
			return null;
		}
	}

	// the text a dictionary is kept as (also the cloud's)
	public static string Dic2Text(IDictionary dic)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append('{');
		if (null != dic)
		{
			int nCount = 0;
			foreach (DictionaryEntry entry in dic)
			{
				if (0 < nCount++)
					sb.Append(',');
				_WriteJsonString(sb, _ToText(entry.Key));
				sb.Append(':');
				_WriteJsonString(sb, _ToText(entry.Value));
			}
		}
		sb.Append('}');
		return sb.ToString();
	}

	public static IDictionary Text2Dic(string str)
	{
		int pos = 0;
		Dictionary<string, object> dic = new Dictionary<string, object>();
		_SkipSpace(str, ref pos);
		_Expect(str, ref pos, '{');
		_SkipSpace(str, ref pos);
		if (pos < str.Length && '}' == str[pos])
			return dic;

		while (true)
		{
			_SkipSpace(str, ref pos);
			string k = _ReadJsonString(str, ref pos);
			_SkipSpace(str, ref pos);
			_Expect(str, ref pos, ':');
			// A null key is stored as the empty string because Dictionary keys cannot be null; a
			// repeated key keeps its last value.
			dic[k ?? string.Empty] = _ReadJsonString(str, ref pos);
			_SkipSpace(str, ref pos);
			if (pos < str.Length && ',' == str[pos])
			{
				++pos;
				continue;
			}
			_Expect(str, ref pos, '}');
			return dic;
		}
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	// =========================
	private static void _SetRaw(string key, string value)
	{
		PlayerPrefs.SetString(key, _Encode(key, value));
	}

	// decoded text, or null when missing or not ours
	private static string _GetRaw(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return null;

		// The key is also the seed of the XOR stream, so a stored value is tied to the key it was
		// written under.
		return _Decode(key, PlayerPrefs.GetString(key, null));
	}

	private static byte[] _Stream(string key, int length)
	{
		// xorshift seeded by a FNV-1a hash of salt + key
		uint h = 2166136261;
		string seed = SALT + (key ?? string.Empty);
		for (int i = 0; i < seed.Length; ++i)
		{
			h ^= seed[i];
			h *= 16777619;
		}
		// xorshift starting from zero stays zero forever, so a zero hash is swapped for a fixed
		// nonzero seed.
		if (0 == h)
			h = 0x9E3779B9;

		byte[] stream = new byte[length];
		for (int i = 0; i < length; ++i)
		{
			h ^= h << 13;
			h ^= h >> 17;
			h ^= h << 5;
			// Only the low 8 bits of each state step become a stream byte.
			stream[i] = (byte)h;
		}
		return stream;
	}

	private static string _Encode(string key, string value)
	{
		byte[] data = Encoding.UTF8.GetBytes(value);
		byte[] stream = _Stream(key, data.Length);
		// XOR is its own inverse, so _Decode runs the same loop over the base64-decoded bytes to
		// get the UTF-8 text back.
		for (int i = 0; i < data.Length; ++i)
			data[i] ^= stream[i];

		return Convert.ToBase64String(data);
	}

	private static string _Decode(string key, string str)
	{
		if (null == str)
			return null;

		try
		{
			byte[] data = Convert.FromBase64String(str);
			byte[] stream = _Stream(key, data.Length);
			for (int i = 0; i < data.Length; ++i)
				data[i] ^= stream[i];

			// The throwing UTF8Encoding rejects invalid byte sequences, so bad base64 or bytes
			// that do not decode under this key land in the catch and read as null instead of as
			// garbled text.
			return new UTF8Encoding(false, true).GetString(data);
		}
		catch (Exception)
		{
			Debug.LogWarning(string.Format("GCryptPlayerPrefs: value of '{0}' is not readable", key));
			return null;
		}
	}

	private static string _ToText(object obj)
	{
		if (null == obj)
			return null;

		return Convert.ToString(obj, CultureInfo.InvariantCulture);
	}

	// ---- JSON strings ----
	private static void _WriteJsonString(StringBuilder sb, string str)
	{
		if (null == str)
		{
			sb.Append("null");
			return;
		}

		sb.Append('"');
		for (int i = 0; i < str.Length; ++i)
		{
			char c = str[i];
			switch (c)
			{
				case '"':	sb.Append("\\\""); break;
				case '\\':	sb.Append("\\\\"); break;
				case '\n':	sb.Append("\\n"); break;
				case '\r':	sb.Append("\\r"); break;
				case '\t':	sb.Append("\\t"); break;
				default:
					if (c < 0x20)
						sb.AppendFormat("\\u{0:x4}", (int)c);
					else
						sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}

	private static void _SkipSpace(string str, ref int pos)
	{
		while (pos < str.Length && char.IsWhiteSpace(str[pos]))
			++pos;
	}

	private static void _Expect(string str, ref int pos, char c)
	{
		_SkipSpace(str, ref pos);
		// Skips whitespace first, then throws FormatException with the position when the character
		// is not there, for example "']' expected at 5".
		if (pos >= str.Length || str[pos] != c)
			throw new FormatException(string.Format("'{0}' expected at {1}", c, pos));
		++pos;
	}

	private static string _ReadJsonString(string str, ref int pos)
	{
		_SkipSpace(str, ref pos);
		// A bare null literal reads back as null, matching how _WriteJsonString writes a null
		// item.
		if (pos + 4 <= str.Length && string.CompareOrdinal(str, pos, "null", 0, 4) == 0)
		{
			pos += 4;
			return null;
		}

		_Expect(str, ref pos, '"');
		StringBuilder sb = new StringBuilder();
		while (true)
		{
			if (pos >= str.Length)
				throw new FormatException("unterminated string");

			char c = str[pos++];
			if ('"' == c)
				return sb.ToString();

			if ('\\' != c)
			{
				sb.Append(c);
				continue;
			}

			if (pos >= str.Length)
				throw new FormatException("bad escape");

			char e = str[pos++];
			switch (e)
			{
				case 'n':	sb.Append('\n'); break;
				case 'r':	sb.Append('\r'); break;
				case 't':	sb.Append('\t'); break;
				case 'b':	sb.Append('\b'); break;
				case 'f':	sb.Append('\f'); break;
				case 'u':
					if (pos + 4 > str.Length)
						throw new FormatException("bad escape");
					// Four hex digits become one UTF-16 char; non-hex digits make int.Parse throw
					// FormatException, which GetList and GetDictionary catch.
					sb.Append((char)int.Parse(str.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					pos += 4;
					break;
				// Any other escaped character stands for itself, so \" and \\ decode to a quote
				// and a backslash.
				default:	sb.Append(e); break;
			}
		}
	}
}
