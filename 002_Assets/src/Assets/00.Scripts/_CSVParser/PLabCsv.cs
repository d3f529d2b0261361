/*
 * Loads lab rows from CSV into a list of PLab records, one per row, in file order. The constructor
 * registers OnCallback with the GCSVParser base. Each call copies the row's columns into a new
 * PLab: the prefab, several localized descriptions, count, min, clover, lv and percentage. Get
 * returns a record by its position in that list.
 */
using System.Collections.Generic;

/// <summary>
/// Each property below keeps its value in a GCryptValue that the getter or setter creates on first
/// access. A value read before it is set comes from a fresh wrapper.
/// </summary>
public class PLab {
	private GCryptValue<string> m_cvPrefab;
	public string prefab {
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

	private GCryptValue<string> m_cvDescEn;
	public string descEn {
		get {
			if (m_cvDescEn == null) {
				m_cvDescEn = new GCryptValue<string>();
			}
			return m_cvDescEn.value;
		}
		set {
			if (m_cvDescEn == null) {
				m_cvDescEn = new GCryptValue<string>();
			}
			m_cvDescEn.value = value;
		}
	}

	private GCryptValue<string> m_cvDescJp;
	public string descJp {
		get {
			if (m_cvDescJp == null) {
				m_cvDescJp = new GCryptValue<string>();
			}
			return m_cvDescJp.value;
		}
		set {
			if (m_cvDescJp == null) {
				m_cvDescJp = new GCryptValue<string>();
			}
			m_cvDescJp.value = value;
		}
	}


	private GCryptValue<string> m_cvDescCn;
	public string descCn {
		get {
			if (m_cvDescCn == null) {
				m_cvDescCn = new GCryptValue<string>();
			}
			return m_cvDescCn.value;
		}
		set {
			if (m_cvDescCn == null) {
				m_cvDescCn = new GCryptValue<string>();
			}
			m_cvDescCn.value = value;
		}
	}

	private GCryptValue<string> m_cvDescBr;
	public string descBr {
		get {
			if (m_cvDescBr == null) {
				m_cvDescBr = new GCryptValue<string>();
			}
			return m_cvDescBr.value;
		}
		set {
			if (m_cvDescBr == null) {
				m_cvDescBr = new GCryptValue<string>();
			}
			m_cvDescBr.value = value;
		}
	}

	private GCryptValue<string> m_cvDescThai;
	public string descThai {
		get {
			if (m_cvDescThai == null) {
				m_cvDescThai = new GCryptValue<string>();
			}
			return m_cvDescThai.value;
		}
		set {
			if (m_cvDescThai == null) {
				m_cvDescThai = new GCryptValue<string>();
			}
			m_cvDescThai.value = value;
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
	
	private GCryptValue<int> m_cvMin;
	public int min {
		get {
			if (m_cvMin == null) {
				m_cvMin = new GCryptValue<int>();
			}
			return m_cvMin.value;
		}
		set {
			if (m_cvMin == null) {
				m_cvMin = new GCryptValue<int>();
			}
			m_cvMin.value = value;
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
	/// Unlike the daily-gift and reward-level rows, this holds the row's own percentage exactly as
	/// read. No running total is kept.
	/// </summary>
	private GCryptValue<float> m_cvRatio;
	public float ratio {
		get {
			if (m_cvRatio == null) {
				m_cvRatio = new GCryptValue<float>();
			}
			return m_cvRatio.value;
		}
		set {
			if (m_cvRatio == null) {
				m_cvRatio = new GCryptValue<float>();
			}
			m_cvRatio.value = value;
		}
	}
	
	/// <summary>
	/// The localized descriptions are left out; only the base desc is printed.
	/// </summary>
	public override string ToString() {
		return string.Format("prefab={0},desc={1},count={2},min={3},clover={4},lv={5},ratio={6}",
			prefab,
			desc,
			count,
			min,
			clover,
			lv,
			ratio
		);
	}
}

public class PLabCsv : GCSVParser {
	private List<PLab> list = new List<PLab>();
	
	public PLabCsv() {
		SetCallback(OnCallback);
	}
	
	public void OnCallback(Dictionary<string, string> hashValue)
	{
		PLab data = new PLab();
		// The prefab column here is named "prefab", whereas the booster, daily-gift and
		// reward-level tables read theirs from "item".
		data.prefab   = GetItem_Str(hashValue, "prefab");
		data.desc     = GetItem_Str(hashValue, "desc");
		data.count    = GetItem_Int(hashValue, "count");
		data.min	  = GetItem_Int(hashValue, "min");
		data.clover   = GetItem_Int(hashValue, "clover");
		data.lv       = GetItem_Int(hashValue, "lv");
		data.ratio    = GetItem_Float(hashValue, "percentage");
		data.descEn		= GetItem_Str(hashValue, "descEn");
		data.descJp		= GetItem_Str(hashValue, "descJp");
		data.descCn		= GetItem_Str(hashValue, "descCn");
		data.descBr		= GetItem_Str(hashValue, "descBr");
		data.descThai	= GetItem_Str(hashValue, "descThai");
		
		// Rows are appended in the order the callback receives them, so that order fixes each
		// row's index for Get.
		list.Add(data);
	}
	
	/// <summary>
	/// There is no range check: an index outside 0..Count-1 throws ArgumentOutOfRangeException from
	/// the list.
	/// </summary>
	public PLab Get(int seq) {
		return list[seq];
	}
}
