using UnityEngine;
using System;

// a value kept obscured in memory: XOR with a random key per instance, read and written through .value
// the game keeps int, bool and float (as their bits) and string (char by char)
[Serializable]
public class GCryptValue<T>
{
	private static readonly System.Random s_rand = new System.Random();

	[SerializeField] private int m_nKey = 0;
	[SerializeField] private int m_nCrypt = 0;
	[SerializeField] private string m_strCrypt = null;

	public GCryptValue()
	{
		_Set(default(T));
	}

	public GCryptValue(T value)
	{
		_Set(value);
	}

	public T value
	{
		get { return _Get(); }
		set { _Set(value); }
	}

	// =========================
	// 1..0x7F a char: keeps surrogate pairs whole
	private char _CharKey(int i)
	{
		int n = (m_nKey >> ((i & 3) * 8)) & 0x7F;
		return (char)(0 == n ? 0x5A : n);
	}

	private string _XorString(string str)
	{
		if (null == str)
			return null;

		char[] array = str.ToCharArray();
		for (int i = 0; i < array.Length; ++i)
			array[i] = (char)(array[i] ^ _CharKey(i));

		return new string(array);
	}

	private void _Set(T v)
	{
		lock (s_rand)
		{
			m_nKey = s_rand.Next(1, int.MaxValue);
		}

		object obj = v;
		if (typeof(T) == typeof(string))
			m_strCrypt = _XorString((string)obj);
		else if (obj is bool)
			m_nCrypt = ((bool)obj ? 1 : 0) ^ m_nKey;
		else if (obj is float)
			m_nCrypt = BitConverter.SingleToInt32Bits((float)obj) ^ m_nKey;
		else
			m_nCrypt = Convert.ToInt32(obj) ^ m_nKey;
	}

	private T _Get()
	{
		if (typeof(T) == typeof(string))
			return (T)(object)_XorString(m_strCrypt);

		int bits = m_nCrypt ^ m_nKey;
		if (typeof(T) == typeof(bool))
			return (T)(object)(0 != bits);
		if (typeof(T) == typeof(float))
			return (T)(object)BitConverter.Int32BitsToSingle(bits);

		return (T)(object)bits;
	}
}
