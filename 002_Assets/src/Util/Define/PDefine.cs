/*
 * Item and VIP status records whose fields each sit in a GCryptValue wrapper that is created
 * lazily on first get or set. PVipItem builds on PBoosterItem, and PPackageItem holds a smaller
 * set of fields. PVipStatus pairs a prefab name with an expiry string, checks expiry through
 * PRemainTime, and turns lists into "prefab&expiry" strings and back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PBoosterItem {
	/// <summary>
	/// Every property here creates its wrapper on first access, so reading a field on a new object
	/// never meets a null wrapper and returns the wrapper's default.
	/// </summary>
	GCryptValue<int> m_cvSeq = null;
	public int	seq {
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

	GCryptValue<string> m_cvPrefab = null;
	public string prefabName {
		get {
			if (m_cvPrefab == null) {
				m_cvPrefab = new GCryptValue<string>();
			}
			return m_cvPrefab.value;
		}

		set {
			if (m_cvPrefab == null) {
				m_cvPrefab = new GCryptValue<string>();
			}
			m_cvPrefab.value = value;
		}
	}

	GCryptValue<string> m_cvItemName = null;
	public string itemName {
		get {
			if (m_cvItemName == null) {
				m_cvItemName = new GCryptValue<string>();
			}
			return m_cvItemName.value;
		}

		set {
			if (m_cvItemName == null) {
				m_cvItemName = new GCryptValue<string>();
			}
			m_cvItemName.value = value;
		}
	}

	GCryptValue<int> m_cvType = null;
	/// <summary>
	/// The enum is stored as its int and cast back on read, so any stored int comes back as that
	/// cast, even if it is not a defined member.
	/// </summary>
	public PItemManager.E_TYPE type {
		get {
			if (m_cvType == null) {
				m_cvType = new GCryptValue<int>();
			}
			return (PItemManager.E_TYPE)m_cvType.value;
		}

		set {
			if (m_cvType == null) {
				m_cvType = new GCryptValue<int>();
			}
			m_cvType.value = (int)value;
		}
	}

	GCryptValue<int> m_cvCount = null;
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

	GCryptValue<int> m_cvBerry = null;
	public int berry {
		get {
			if (m_cvBerry == null) {
				m_cvBerry = new GCryptValue<int>();
			}
			return m_cvBerry.value;
		}

		set {
			if (m_cvBerry == null) {
				m_cvBerry = new GCryptValue<int>();
			}
			m_cvBerry.value = value;
		}
	}

	GCryptValue<string> m_cvDesc = null;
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

	// =========================
	public PBoosterItem() {

	}

	/// <summary>
	/// desc defaults to null, and seq is not set here, so it keeps the wrapper's default.
	/// </summary>
	public PBoosterItem(string prefabName, string itemName, PItemManager.E_TYPE type, int count, int berry, string desc = null) {
		this.prefabName = prefabName;
		this.itemName = itemName;
		this.type = type;
		this.count = count;
		this.berry = berry;
		this.desc = desc;
	}

	public override string ToString() {
		// For itemName "Bomb", count 3 and berry 10, this gives "Bomb cnt=3 berry=10".
		return string.Format("{0} cnt={1} berry={2}", itemName, count, berry);
	}
}

public class PPackageItem {
	GCryptValue<string> m_cvPrefab = null;
	public string prefabName {
		get {
			if (m_cvPrefab == null) {
				m_cvPrefab = new GCryptValue<string>();
			}
			return m_cvPrefab.value;
		}

		set {
			if (m_cvPrefab == null) {
				m_cvPrefab = new GCryptValue<string>();
			}
			m_cvPrefab.value = value;
		}
	}

	GCryptValue<int> m_cvType = null;
	public PItemManager.E_TYPE type {
		get {
			if (m_cvType == null) {
				m_cvType = new GCryptValue<int>();
			}
			return (PItemManager.E_TYPE)m_cvType.value;
		}

		set {
			if (m_cvType == null) {
				m_cvType = new GCryptValue<int>();
			}
			m_cvType.value = (int)value;
		}
	}

	GCryptValue<int> m_cvCount = null;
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

	// ==============================
	public PPackageItem() {
		
	}
	
	public PPackageItem(string prefabName, PItemManager.E_TYPE type, int count) {
		this.prefabName = prefabName;
		this.type = type;
		this.count = count;
	}
}

public class PVipItem : PBoosterItem {
	GCryptValue<int> m_cvClover = null;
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

	GCryptValue<int> m_cvDay = null;
	public int day {
		get {
			if (m_cvDay == null) {
				m_cvDay = new GCryptValue<int>();
			}
			return m_cvDay.value;
		}
		
		set {
			if (m_cvDay == null) {
				m_cvDay = new GCryptValue<int>();
			}
			m_cvDay.value = value;
		}
	}

	public PVipItem() {

	}

	/// <summary>
	/// Unlike the base constructor, this one also sets seq, and it always leaves desc null.
	/// </summary>
	public PVipItem(int seq, string prefabName, string itemName, PItemManager.E_TYPE type, int count, int berry, int day, int clover) {
		this.seq = seq;
		this.prefabName = prefabName;
		this.itemName = itemName;
		this.type = type;
		this.count = count;
		this.berry = berry;
		this.desc = null;
		this.day = day;
		this.clover = clover;
	}
}

public class PVipStatus {
	GCryptValue<string> m_cvPrefab = null;
	GCryptValue<string> m_cvExpireDate = null;

	public string prefabName {
		get {
			if (m_cvPrefab == null) {
				m_cvPrefab = new GCryptValue<string>();
			}
			return m_cvPrefab.value;
		}

		set {
			if (m_cvPrefab == null) {
				m_cvPrefab = new GCryptValue<string>();
			}
			m_cvPrefab.value = value;
		}
	}

	public string expireDate {
		get {
			if (m_cvExpireDate == null) {
				m_cvExpireDate = new GCryptValue<string>();
			}
			return m_cvExpireDate.value;
		}

		set {
			if (m_cvExpireDate == null) {
				m_cvExpireDate = new GCryptValue<string>();
			}
			m_cvExpireDate.value = value;
		}
	}

	// ==============================
	public PVipStatus() {
		
	}
	
	public PVipStatus(string prefabName, string expireDate) {
		this.prefabName = prefabName;
		this.expireDate = expireDate;
	}

	public bool IsExpired() {
		PRemainTime time = new PRemainTime();
		// A missing or unreadable expireDate, where Attach returns false, counts as expired.
		if (time.Attach(expireDate) == false) {
			return true;
		}
		
		return time.IsExpired();
	}

	public string GetRemainDay() {
		PRemainTime time = new PRemainTime();
		// Gives an empty string when the expiry cannot be read, instead of a day count.
		if (time.Attach(expireDate) == false) {
			return string.Empty;
		}
		
		return time.ToDayString();
	}

	// ==============================
	static private string _Value2String(PVipStatus data) {
		// Joins the two fields with '&': prefabName "a" with expireDate "b" gives "a&b".
		return string.Format("{0}&{1}", data.prefabName, data.expireDate);
	}

	static private PVipStatus _String2Value(string str) {
		PVipStatus data = new PVipStatus();

		// Only the first two parts are used, so a prefabName that contains '&' splits in the wrong
		// place, and a string with no '&' makes array[1] throw IndexOutOfRangeException.
		string[] array = str.Split('&');
		data.prefabName = array[0];
		data.expireDate = array[1];

		return data;
	}

	// ==============================
	static public void String2Value(List<PVipStatus> listDst, IList listSrc) {
		// The destination is cleared first, so a null source leaves it empty; every element has to
		// be a string, or the cast throws InvalidCastException.
		listDst.Clear();
		if (listSrc == null) {
			return;
		}

		for (int i = 0; i < listSrc.Count; i++) {
			listDst.Add(_String2Value((string)listSrc[i]));
		}
	}

	static public List<string> Value2String(List<PVipStatus> listSrc) {
		List<string> listRtn = new List<string>();
		// Keeps the source order, so String2Value rebuilds the same list from the result.
		for (int i = 0; i < listSrc.Count; i++) {
			listRtn.Add(_Value2String(listSrc[i]));
		}

		return listRtn;
	}
}
