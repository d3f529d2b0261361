using UnityEngine;
using System;
using System.Globalization;

// a value kept obscured in memory: XOR with a random key per instance, read and written through .value
// numbers, bool, char and enums keep their bits in m_lCrypt, strings and other types keep their chars in m_strCrypt
[Serializable]
public class GCryptValue<T>
{
	private enum E_KIND
	{
		BITS,		// integral, bool, char, enum
		FLOAT,
		DOUBLE,
		STRING,
		TEXT,		// any other IConvertible: kept as its invariant text
		OTHER,		// not convertible to text: kept as is
	}

	private static readonly E_KIND s_eKind = _GetKind();
	private static readonly System.Random s_rand = new System.Random();

	[SerializeField] private int m_nKey = 0;
	[SerializeField] private long m_lCrypt = 0;
	[SerializeField] private string m_strCrypt = null;
	[NonSerialized] private T m_other;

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
	private static E_KIND _GetKind()
	{
		Type type = typeof(T);
		if (type.IsEnum)
			return E_KIND.BITS;

		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean:
			case TypeCode.Char:
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
				return E_KIND.BITS;
			case TypeCode.Single:
				return E_KIND.FLOAT;
			case TypeCode.Double:
				return E_KIND.DOUBLE;
			case TypeCode.String:
				return E_KIND.STRING;
		}

		if (typeof(IConvertible).IsAssignableFrom(type))
			return E_KIND.TEXT;

		return E_KIND.OTHER;
	}

	private static int _NewKey()
	{
		lock (s_rand)
		{
			int nKey = 0;
			while (0 == nKey)
				nKey = s_rand.Next(int.MinValue, int.MaxValue);
			return nKey;
		}
	}

	private long _LongKey()
	{
		return ((long)m_nKey << 32) | (uint)(m_nKey * -1640531535);
	}

	// 1..0x7F: keeps surrogate pairs whole
	private char _CharKey(int i)
	{
		if (0 == m_nKey)
			return (char)0;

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
		m_nKey = _NewKey();
		m_lCrypt = 0;
		m_strCrypt = null;
		m_other = default(T);

		object obj = v;
		switch (s_eKind)
		{
			case E_KIND.BITS:
			{
				long bits;
				if (obj is bool)		bits = (bool)obj ? 1 : 0;
				else if (obj is char)	bits = (char)obj;
				else if (obj is ulong)	bits = unchecked((long)(ulong)obj);
				else					bits = Convert.ToInt64(obj, CultureInfo.InvariantCulture);
				m_lCrypt = bits ^ _LongKey();
			}
			break;

			case E_KIND.FLOAT:
				m_lCrypt = BitConverter.SingleToInt32Bits((float)obj) ^ _LongKey();
				break;

			case E_KIND.DOUBLE:
				m_lCrypt = BitConverter.DoubleToInt64Bits((double)obj) ^ _LongKey();
				break;

			case E_KIND.STRING:
				m_strCrypt = _XorString((string)obj);
				break;

			case E_KIND.TEXT:
				m_strCrypt = null == obj ? null : _XorString(Convert.ToString(obj, CultureInfo.InvariantCulture));
				break;

			default:
				m_other = v;
				break;
		}
	}

	private T _Get()
	{
		Type type = typeof(T);
		switch (s_eKind)
		{
			case E_KIND.BITS:
			{
				long bits = m_lCrypt ^ _LongKey();
				if (type.IsEnum)
					return (T)Enum.ToObject(type, bits);

				object obj;
				switch (Type.GetTypeCode(type))
				{
					case TypeCode.Boolean:	obj = 0 != bits; break;
					case TypeCode.Char:		obj = (char)bits; break;
					case TypeCode.SByte:	obj = (sbyte)bits; break;
					case TypeCode.Byte:		obj = (byte)bits; break;
					case TypeCode.Int16:	obj = (short)bits; break;
					case TypeCode.UInt16:	obj = (ushort)bits; break;
					case TypeCode.Int32:	obj = (int)bits; break;
					case TypeCode.UInt32:	obj = (uint)bits; break;
					case TypeCode.UInt64:	obj = unchecked((ulong)bits); break;
					default:				obj = bits; break;
				}
				return (T)obj;
			}

			case E_KIND.FLOAT:
				return (T)(object)BitConverter.Int32BitsToSingle((int)(m_lCrypt ^ _LongKey()));

			case E_KIND.DOUBLE:
				return (T)(object)BitConverter.Int64BitsToDouble(m_lCrypt ^ _LongKey());

			case E_KIND.STRING:
				return (T)(object)_XorString(m_strCrypt);

			case E_KIND.TEXT:
			{
				string str = _XorString(m_strCrypt);
				if (null == str)
					return default(T);
				try
				{
					return (T)Convert.ChangeType(str, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					return default(T);
				}
			}

			default:
				return m_other;
		}
	}
}
