/*
 * Loads quest rows from CSV into a public list. Each PQuest carries its type, subType, counts and
 * a message format. IsEqual matches a quest by its type and subType pair. ToString fills the
 * message format with desc and count. GetPrefabName builds an icon resource path from type and
 * subType.
 */
using System.Collections.Generic;

public class PQuest {
	private GCryptValue<int> m_cvSeq;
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

	private GCryptValue<string> m_cvType;
	public string type {
		get {
			if (m_cvType == null) {
				m_cvType = new GCryptValue<string>();
			}
			return m_cvType.value;
		}
		set {
			if (m_cvType == null) {
				m_cvType = new GCryptValue<string>();
			}
			m_cvType.value = value;
		}
	}

	private GCryptValue<string> m_cvSubType;
	public string subType {
		get {
			if (m_cvSubType == null) {
				m_cvSubType = new GCryptValue<string>();
			}
			return m_cvSubType.value;
		}
		set {
			if (m_cvSubType == null) {
				m_cvSubType = new GCryptValue<string>();
			}
			m_cvSubType.value = value;
		}
	}

	private GCryptValue<string> m_cvDesc;
	public string desc {
		get {
			if (m_cvDesc == null) {
				m_cvDesc = new GCryptValue<string>();
			}
			return m_cvDesc.value;
		}
		set {
			if (m_cvDesc == null) {
				m_cvDesc = new GCryptValue<string>();
			}
			m_cvDesc.value = value;
		}
	}

	private GCryptValue<int> m_cvCount;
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

	private GCryptValue<int> m_cvClover;
	public int clover {
		get {
			if (m_cvClover == null) {
				m_cvClover = new GCryptValue<int>();
			}
			return m_cvClover.value;
		}
		set {
			if (m_cvClover == null) {
				m_cvClover = new GCryptValue<int>();
			}
			m_cvClover.value = value;
		}
	}

	private GCryptValue<int> m_cvLevel;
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

	/// <summary>
	/// This format string is stored as a plain field, unlike the wrapped values above.
	/// </summary>
	public string fmt;

	public bool IsEqual(string type, string subType) {
		// The comparison is ordinal string equality, so case matters and two nulls count as equal.
		if(this.type != type) {
			return false;
		}
		if (this.subType != subType) {
			return false;
		}
		return true;
	}

	public override string ToString() {
		// desc fills {0} and count fills {1}. A fmt of "{0} x{1}" with desc "Jump" and count 3
		// gives "Jump x3". A null fmt throws.
		return string.Format(fmt, desc, count);
	}

	public string GetPrefabName() {
		// For example, type "A" and subType "2" give "Prefabs/Quest Icon/QuestIcon (A)-2".
		return string.Format("Prefabs/Quest Icon/QuestIcon ({0})-{1}", type, subType);
	}
}

public class PQuestCsv : GCSVParser {
	public List<PQuest> list = new List<PQuest>();
	
	public PQuestCsv() {
		SetCallback(OnCallback);
	}
	
	public void OnCallback(Dictionary<string, string> hashValue)
	{
		PQuest data	= new PQuest();
		// seq comes from the CSV column, not the row position. Get indexes by position, so the two
		// agree only when the file's seq values run 0, 1, 2 and so on, in order.
		data.seq	= GetItem_Int(hashValue, "seq");
		data.type	= GetItem_Str(hashValue, "type");
		data.subType	= GetItem_Str(hashValue, "sub_type");
		data.desc	= GetItem_Str(hashValue, "desc");
		data.count	= GetItem_Int(hashValue, "count");
		data.clover	= GetItem_Int(hashValue, "clover");
		data.lv		= GetItem_Int(hashValue, "lv");
		data.fmt	= GetItem_Str(hashValue, "message");
		list.Add(data);
	}

	/// <summary>
	/// An out-of-range index throws rather than returning null.
	/// </summary>
	public PQuest Get(int seq) {
		return list[seq];
	}
}
