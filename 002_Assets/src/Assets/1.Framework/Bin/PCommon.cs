/*
 * Converts between plain collections and collections of GCryptValue wrappers, and turns
 * GCryptValue lists and dictionaries into flat strings and back. List strings put '@' between
 * elements. Dictionary strings put a space between entries and '@' between key and value, so
 * String2Dic reads back what Dic2String writes for the matching types. The Value2Crypt methods
 * fill a caller-supplied ref collection: they clear it if it exists and allocate one if it is
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public class PCommon
{
	// crypt dic to value dic
	public static Dictionary<TKey, TValue> Crypt2Value<TKey, TValue>(Dictionary<TKey, GCryptValue<TValue>> list)
	{
		// A null source yields an empty dictionary rather than null; the same holds for the list
		// overload below.
		var newDic = new Dictionary<TKey, TValue>();

		if (list != null)
		{
			foreach (var item in list)
			{
				newDic[item.Key] = item.Value.value;
			}
		}

		return newDic;
	}

	// crypt list to value list
	public static List<TValue> Crypt2Value<TValue>(List<GCryptValue<TValue>> list)
	{
		var newList = new List<TValue>();

		if (list != null)
		{
			foreach (var item in list)
			{
				newList.Add(item.value);
			}
		}

		return newList;
	}

	// value dic to crypt dic
	public static void Value2Crypt<TKey, TValue>(Dictionary<TKey, TValue> list, ref Dictionary<TKey, GCryptValue<TValue>> result)
	{
		// The existing result is cleared rather than replaced, so other holders of the same
		// reference see the new contents.
		if (result == null)
			result = new Dictionary<TKey, GCryptValue<TValue>>();
		else
			result.Clear();

		if (list != null)
		{
			foreach (var item in list)
			{
				result[item.Key] = new GCryptValue<TValue>(item.Value);
			}
		}
	}

	// value list to crypt list
	public static void Value2Crypt<TValue>(List<TValue> list, ref List<GCryptValue<TValue>> result)
	{
		if (result == null)
			result = new List<GCryptValue<TValue>>();
		else
			result.Clear();

		if (list != null)
		{
			foreach (var item in list)
			{
				result.Add(new GCryptValue<TValue>(item));
			}
		}
	}

	// List to string
	public static string List2String(List<GCryptValue<int>> listSrc)
	{
		string str = string.Empty;
		// Example: values 3, 5, 7 give "3@5@7"; an empty list gives an empty string, which
		// String2List turns back into an empty list.
		for (int i = 0; i < listSrc.Count; ++i)
		{
			if (0 < i)
				str += "@";

			str += listSrc[i].value.ToString();
		}
		return str;
	}

	// string to list
	public static void String2List(List<GCryptValue<int>> listSrc, string data)
	{
		// Clearing comes first, so null or empty data leaves the list empty instead of keeping old
		// entries.
		listSrc.Clear();
		if (string.IsNullOrEmpty(data))
			return;

		// Each '@'-separated piece becomes one element through GValueParse.IntParse, so "3@5@7"
		// adds three entries in order.
		string[] split = data.Split('@');
		for (int i = 0; i < split.Length; ++i)
		{
			listSrc.Add( new GCryptValue<int>(GValueParse.IntParse(split[i])) );
		}
	}

	// dic to string
	public static string Dic2String<TKey, TValue>(Dictionary<TKey, GCryptValue<TValue>> listSrc)
	{
		string str = string.Empty;
		int nCount = 0;
		foreach (KeyValuePair<TKey, GCryptValue<TValue>> j in listSrc)
		{
			if (0 < nCount)
				str += " ";

			// Example: entries {1:10, 2:20} give "1@10 2@20", in the dictionary's enumeration
			// order.
			str += string.Format("{0}@{1}", j.Key, j.Value.value);
			nCount++;
		}
		return str;
	}

	// string to dic
	public static void String2Dic(Dictionary<int, GCryptValue<int>> listSrc, string data)
	{
		listSrc.Clear();
		if (string.IsNullOrEmpty(data))
			return;

		// Entries are split on spaces and then on '@'. Dictionary.Add throws on a repeated key, so
		// "1@10 1@20" fails partway, after the first entry is already added.
		string[] split = data.Split(' ');
		for (int i = 0; i < split.Length; ++i)
		{
			string[] pair = split[i].Split('@');
			listSrc.Add(GValueParse.IntParse(pair[0]), new GCryptValue<int>(GValueParse.IntParse(pair[1])));
		}
	}

	public static void String2Dic(Dictionary<int, GCryptValue<bool>> listSrc, string data)
	{
		listSrc.Clear();
		if (string.IsNullOrEmpty(data))
			return;

		string[] split = data.Split(' ');
		for (int i = 0; i < split.Length; ++i)
		{
			string[] pair = split[i].Split('@');
			listSrc.Add(GValueParse.IntParse(pair[0]), new GCryptValue<bool>(GValueParse.BoolParse(pair[1])));
		}
	}

	public static void String2Dic(Dictionary<string, GCryptValue<bool>> listSrc, string data)
	{
		listSrc.Clear();
		if (string.IsNullOrEmpty(data))
			return;

		string[] split = data.Split(' ');
		for (int i = 0; i < split.Length; ++i)
		{
			string[] pair = split[i].Split('@');
			listSrc.Add(pair[0], new GCryptValue<bool>(GValueParse.BoolParse(pair[1])));
		}
	}
}
