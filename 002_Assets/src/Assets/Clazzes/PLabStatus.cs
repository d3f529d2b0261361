/*
 * Holds one lab entry's state (a type of lock, pending, finish or fail, a new flag and an expiry
 * string) in GCryptValue wrappers, and turns lists of entries into '&'-joined strings and back.
 * Each property creates its wrapper on first get or set, so reading a field never meets a null
 * wrapper. _Value2String writes type, isNew and expireTime in that order, and _String2Value reads
 * tokens 0 to 2 in the same order, so the two must change together.
 */
using System.Collections.Generic;

public class PLabStatus {
	public enum E_TYPE {
		LOCK,
		PENDING,
		FINISH,
		FAIL,
	}

	private GCryptValue<int>  m_cvType;
    private GCryptValue<bool> m_cvNew;
	private GCryptValue<string> m_cvExpireTime;

	//==============================================================
	public PLabStatus() {
		// Going through the setters means all three wrappers exist from construction.
		type = E_TYPE.LOCK;
        isNew = false;
		expireTime = string.Empty;
	}

	//==============================================================
	public E_TYPE type {
		get {
			if (m_cvType == null) {
				m_cvType = new GCryptValue<int>();
			}
			return (E_TYPE)m_cvType.value;
		}
		set {
			if (m_cvType == null) {
				m_cvType = new GCryptValue<int>();
			}
			m_cvType.value = (int)value;
		}
	}

    public bool isNew {
        get {
            if (m_cvNew == null) {
                m_cvNew = new GCryptValue<bool>();
            }
            return m_cvNew.value;
        }
        set {
            if (m_cvNew == null) {
                m_cvNew = new GCryptValue<bool>();
            }
            m_cvNew.value = value;
        }
    }

	public string expireTime {
		get {
			if (m_cvExpireTime == null) {
				m_cvExpireTime = new GCryptValue<string>();
			}
			return m_cvExpireTime.value;
		}
		set {
			if (m_cvExpireTime == null) {
				m_cvExpireTime = new GCryptValue<string>();
			}
			m_cvExpireTime.value = value;
		}
	}

	//==============================================================
	public bool isLock() {
		return (E_TYPE.LOCK == type);
	}

	public bool isEnd() {
		// FINISH and FAIL both count as ended, while LOCK and PENDING do not.
		return (E_TYPE.FINISH == type || E_TYPE.FAIL == type);
	}

	//==============================================================
	static private string _Value2String(PLabStatus data) {
		// Example: a pending, new entry with expiry T gives "PENDING&True&T", because the enum is
		// written by its name.
		return string.Format( "{0}&{1}&{2}"
			, data.type
            , data.isNew
			, data.expireTime
		);
	}

	static private PLabStatus _String2Value(string str) {
		PLabStatus data = new PLabStatus ();
		string[] tkn = str.Split('&');
		// Enum.Parse takes the enum name written above, so renaming an E_TYPE member makes stored
		// strings with the old name unreadable.
		data.type		= (PLabStatus.E_TYPE)System.Enum.Parse(typeof(PLabStatus.E_TYPE), tkn[0]);
        data.isNew      = GValueParse.BoolParse(tkn[1]);
		data.expireTime	= tkn[2];
		return data;
	}

	static public void String2Value(List<PLabStatus> listDst, System.Collections.IList listSrc) {
		// The destination is cleared first, so a null source leaves it empty.
		listDst.Clear();
		if (null == listSrc) {
			return;
		}
		for (int i = 0; i < listSrc.Count; ++i) {
			listDst.Add(_String2Value((string)listSrc[i]));
		}
	}
	static public List<string> Value2String(List<PLabStatus> listSrc) {
		List<string> list = new List<string>();
		for (int i = 0; i < listSrc.Count; ++i) {
			list.Add(_Value2String( listSrc[i] ));
		}
		return list;
	}
}
