/*
 * Stores a timed event as a kind (activity or result) and a number of seconds. It uses the same
 * lazily created GCryptValue holders and the same '&'-joined string format for list conversion.
 * SetActivity and SetResult set both fields together, and isActivity checks the kind.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class PEventTime
{
	public enum TYPE
	{
		/// <summary>
		/// Numbering starts at 1, so a fresh instance, whose stored value is 0, is neither kind and
		/// isActivity returns false.
		/// </summary>
		E_ACTIVITY_DEC = 1, 
		E_RESULT,
	}

	private GCryptValue<int> m_cvType;	
	private GCryptValue<int> m_cvAfterSec;

	#region PROPERTY
	public TYPE type
	{
		get
		{
			if (m_cvType == null) m_cvType = new GCryptValue<int>();
			return (TYPE) m_cvType.value;
		}
		set
		{
			if (m_cvType == null) m_cvType = new GCryptValue<int>();
			m_cvType.value = (int) value;
		}
	}

	public int afterSec
	{
		get
		{
			if (m_cvAfterSec == null) m_cvAfterSec = new GCryptValue<int>();
			return m_cvAfterSec.value;
		}
		set
		{
			if (m_cvAfterSec == null) m_cvAfterSec = new GCryptValue<int>();
			m_cvAfterSec.value = value;
		}
	}
	#endregion
	

	public void SetActivity(int sec)
	{
		type = TYPE.E_ACTIVITY_DEC;
		afterSec = sec;
	}

	public void SetResult(int sec)
	{
		type = TYPE.E_RESULT;
		afterSec = sec;
	}

	public bool isActivity()
	{
		return type == TYPE.E_ACTIVITY_DEC;
	}

	///////////////////////////////////////////////////////
	public override string ToString()
	{
		return string.Format("Type={0} Sec={1}", type, afterSec);
	}

	private static string _Value2String(PEventTime data)
	{
		return string.Format("{0}&{1}", data.type, data.afterSec);
	}

	private static PEventTime _String2Value(string str)
	{
		PEventTime data = new PEventTime();
		string[] v = str.Split('&');
		// Reads the kind by name, e.g. "E_RESULT&30" gives E_RESULT with 30 seconds. Enum.Parse
		// also accepts a numeric text such as "2".
		data.type = (TYPE)System.Enum.Parse(typeof(TYPE), v[0]);
		data.afterSec = GValueParse.IntParse(v[1]);
		return data;
	}

	public static void String2Value(List<PEventTime> listDst, IList listSrc)
	{
		listDst.Clear();
		if (listSrc == null) return;
		for (int i = 0; i < listSrc.Count; i++) listDst.Add(_String2Value((string)listSrc[i]));
	}

	public static List<string> Value2String(List<PEventTime> listSrc)
	{
		List<string> listDst = new List<string>();
		for (int i = 0; i < listSrc.Count; i++) listDst.Add(_Value2String(listSrc[i]));
		return listDst;
	}
}
