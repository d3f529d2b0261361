/*
 * Holds one mail entry (sequence number, reward type, item type, count and level) in GCryptValue
 * wrappers that each property creates on first use. It turns dictionaries of mails into '&'-joined
 * strings and back. The five fields are written in a fixed order, and _String2Value reads tokens 0
 * to 4 in that same order, with both enum types written and parsed by name. On load, each mail is
 * keyed by its parsed seq rather than by its source key.
 */
using System.Collections.Generic;

public class PMail {
	private GCryptValue<int>  m_cvSeq;
	private GCryptValue<int>  m_cvRewardType;
	private GCryptValue<int>  m_cvItemType;
	private GCryptValue<int>  m_cvCount;
	private GCryptValue<int>  m_cvLevel;

	//==============================================================
	public PMail() {
	}

	//==============================================================
	public int seq {
		get {
			if (m_cvSeq == null) {
				m_cvSeq = new GCryptValue<int>();
			}
			return m_cvSeq.value;
		}
		set {
			if (m_cvSeq == null) {
				m_cvSeq = new GCryptValue<int>();
			}
			m_cvSeq.value = value;
		}
	}

	public PMailBoxManager.E_TYPE rewardType {
		get {
			if (m_cvRewardType == null) {
				m_cvRewardType = new GCryptValue<int>();
			}
			return (PMailBoxManager.E_TYPE)m_cvRewardType.value;
		}
		set {
			if (m_cvRewardType == null) {
				m_cvRewardType = new GCryptValue<int>();
			}
			m_cvRewardType.value = (int)value;
		}
	}

	public PItemManager.E_TYPE itemType {
		get {
			if (m_cvItemType == null) {
				m_cvItemType = new GCryptValue<int>();
			}
			return (PItemManager.E_TYPE)m_cvItemType.value;
		}
		set {
			if (m_cvItemType == null) {
				m_cvItemType = new GCryptValue<int>();
			}
			m_cvItemType.value = (int)value;
		}
	}

	public int count {
		get {
			if (m_cvCount == null) {
				m_cvCount = new GCryptValue<int>();
			}
			return m_cvCount.value;
		}
		set {
			if (m_cvCount == null) {
				m_cvCount = new GCryptValue<int>();
			}
			m_cvCount.value = value;
		}
	}

	public int lv {
		get {
			if (m_cvLevel == null) {
				m_cvLevel = new GCryptValue<int>();
			}
			return m_cvLevel.value;
		}
		set {
			if (m_cvLevel == null) {
				m_cvLevel = new GCryptValue<int>();
			}
			m_cvLevel.value = value;
		}
	}

	//==============================================================
	static private string _Value2String(PMail data) {
		return string.Format( "{0}&{1}&{2}&{3}&{4}"
			, data.seq
			, data.rewardType
			, data.itemType
			, data.count
			, data.lv
		);
	}

	static private PMail _String2Value(string str) {
		PMail data = new PMail ();
		string[] tkn = str.Split('&');
		data.seq		= GValueParse.IntParse(tkn[0]);
		data.rewardType = (PMailBoxManager.E_TYPE)System.Enum.Parse(typeof(PMailBoxManager.E_TYPE), tkn[1]);
		data.itemType	= (PItemManager.E_TYPE)System.Enum.Parse(typeof(PItemManager.E_TYPE), tkn[2]);
		data.count		= GValueParse.IntParse(tkn[3]);
		data.lv			= GValueParse.IntParse(tkn[4]);
		return data;
	}

	static public void String2Value(Dictionary<int,PMail> listDst, System.Collections.IDictionary listSrc) {
		// The destination is cleared first, so a null source leaves it empty.
		listDst.Clear();
		if (null == listSrc) {
			return;
		}
		// This cast needs the source to be a Dictionary<string,object> whose values are strings;
		// any other IDictionary throws InvalidCastException.
		System.Collections.Generic.Dictionary<string,System.Object> map = (System.Collections.Generic.Dictionary<string,System.Object>)listSrc;
		foreach (System.Collections.Generic.KeyValuePair<string,System.Object> pair in map) {
			PMail data = _String2Value((string)pair.Value);
			// Dictionary.Add throws ArgumentException if two entries parse to the same seq.
			listDst.Add(data.seq, data);
		}
	}

	static public Dictionary<int,string> Value2String(Dictionary<int,PMail> listSrc) {
		Dictionary<int,string> list = new Dictionary<int,string>();
		foreach (System.Collections.Generic.KeyValuePair<int,PMail> pair in listSrc) {
			// The output keeps the input dictionary's keys, which are not compared with each
			// mail's seq.
			list.Add(pair.Key, _Value2String(pair.Value));
		}
		return list;
	}
}
