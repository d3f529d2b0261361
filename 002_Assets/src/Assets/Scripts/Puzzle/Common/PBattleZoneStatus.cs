/*
 * Holds one battle-zone result: new-record flag, win flag, message sequence, item type and count.
 * It converts lists of these to and from strings of the form new&win&seq&type&count. Every
 * property creates its GCryptValue holder on first get or set, so a fresh instance reads false, 0
 * or an E_TYPE cast from 0. String2Value clears the destination list first and leaves it empty
 * when the source is null.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class PBattleZoneStatus
{
	private GCryptValue<bool> m_cvIsNew;		// 신기록 여부 (지도에는 표시됨)
	private GCryptValue<bool> m_cvIsWin;			// 승패여부
	private GCryptValue<int> m_cvCSVMsgSeq;		// 전투지역에서 승리한 텍스트
	private GCryptValue<int> m_cvType;			// 지정된 보석만 클리어시 한함
	private GCryptValue<int> m_cvCount;

	#region PROPERTY
	public bool isNew
	{
		get
		{
			if (m_cvIsNew == null) m_cvIsNew = new GCryptValue<bool>();
			return m_cvIsNew.value;
		}
		set
		{
			if (m_cvIsNew == null) m_cvIsNew = new GCryptValue<bool>();
			m_cvIsNew.value = value;
		}
	}

	public bool isWin
	{
		get
		{
			if (m_cvIsWin == null) m_cvIsWin = new GCryptValue<bool>();
			return m_cvIsWin.value;
		}
		set
		{
			if (m_cvIsWin == null) m_cvIsWin = new GCryptValue<bool>();
			m_cvIsWin.value = value;
		}
	}
	
	public int csvMsgSeq
	{
		get
		{
			if (m_cvCSVMsgSeq == null) m_cvCSVMsgSeq = new GCryptValue<int>();
			return m_cvCSVMsgSeq.value;
		}
		set
		{
			if (m_cvCSVMsgSeq == null) m_cvCSVMsgSeq = new GCryptValue<int>();
			m_cvCSVMsgSeq.value = value;
		}
	}

	public PItemManager.E_TYPE type
	{
		get
		{
			if (m_cvType == null) m_cvType = new GCryptValue<int>();
			return (PItemManager.E_TYPE)m_cvType.value;
		}
		set
		{
			if (m_cvType == null) m_cvType = new GCryptValue<int>();
			m_cvType.value = (int)value;
		}
	}
	
	public int count
	{
		get
		{
			if (m_cvCount == null) m_cvCount = new GCryptValue<int>();
			return m_cvCount.value;
		}
		set
		{
			if (m_cvCount == null) m_cvCount = new GCryptValue<int>();
			m_cvCount.value = value;
		}
	}
	#endregion


	///////////////////////////////////////////////////////

	private static string _Value2String(PBattleZoneStatus data)
	{
		//new&win&seq&type&count
		return string.Format("{0}&{1}&{2}&{3}&{4}"
			, data.isNew
			, data.isWin
			, data.csvMsgSeq
			, data.type
			, data.count);
	}

	/// <summary>
	/// Expects at least five '&amp;'-separated fields in the order _Value2String writes them, and
	/// fewer fields throw on indexing. type is parsed by enum name, which matches the name
	/// string.Format writes for it.
	/// </summary>
	private static PBattleZoneStatus _String2Value(string str)
	{
		PBattleZoneStatus data = new PBattleZoneStatus();
		string[] v = str.Split('&');
		data.isNew = GValueParse.BoolParse(v[0]);
		data.isWin = GValueParse.BoolParse(v[1]);
		data.csvMsgSeq = GValueParse.IntParse(v[2]);
		data.type = (PItemManager.E_TYPE)System.Enum.Parse(typeof(PItemManager.E_TYPE), v[3]);
		data.count = GValueParse.IntParse(v[4]);
		return data;
	}

	public static void String2Value(List<PBattleZoneStatus> listDst, IList listSrc)
	{
		listDst.Clear();
		if (listSrc == null) return;
		// Each element must be a string, and any other element fails the cast.
		for (int i = 0; i < listSrc.Count; i++) listDst.Add(_String2Value((string)listSrc[i]));
	}

	public static List<string> Value2String(List<PBattleZoneStatus> listSrc)
	{
		List<string> listDst = new List<string>();
		// The output keeps the order of listSrc, so passing the result to String2Value rebuilds
		// the same sequence.
		for (int i = 0; i < listSrc.Count; i++) listDst.Add(_Value2String(listSrc[i]));
		return listDst;
	}
}
