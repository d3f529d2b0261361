/*
 * Loads daily-gift rows from CSV into a list and picks one at random by weight. OnCallback is
 * registered with the GCSVParser base and builds one PDailyGift per row. The row's position
 * becomes its seq, and its percentage is added to a running total. Because each entry stores the
 * cumulative total, GetRandom can take one draw in 0..100 and return the first entry whose total
 * reaches it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each value sits in a GCryptValue that its getter or setter creates on first use.
/// </summary>
public class PDailyGift {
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

	/// <summary>
	/// The enum is stored as its int value and cast back on read.
	/// </summary>
	private GCryptValue<int> m_cvItemType;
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

	/// <summary>
	/// PDailyGiftCsv fills this with the running sum of percentages up to and including this row,
	/// not the row's own share.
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

	private GCryptValue<int> m_cvRemainTime;
	public int remainTime {
		get {
			if (m_cvRemainTime == null) {
				m_cvRemainTime = new GCryptValue<int>();
			}
			return m_cvRemainTime.value;
		}
		set {
			if (m_cvRemainTime == null) {
				m_cvRemainTime = new GCryptValue<int>();
			}
			m_cvRemainTime.value = value;
		}
	}

	/// <summary>
	/// Only the prefab, count, ratio, clover and remainTime fields are printed.
	/// </summary>
	public override string ToString() {
		return string.Format("prefab={0},count={1},ratio={2},clover={3},remainTime={4}",
			prefab,
			count,
			ratio,
			clover,
			remainTime
		);
	}
}

public class PDailyGiftCsv : GCSVParser {
	/// <summary>
	/// This total lives as long as the parser instance and is never reset. Rows loaded again into
	/// the same instance keep adding to the earlier sum.
	/// </summary>
	private float accRatio = 0;

	private List<PDailyGift> list = new List<PDailyGift>();

	public PDailyGiftCsv() {
		SetCallback(OnCallback);
	}

	public void OnCallback(Dictionary<string, string> hashValue)
	{
		PDailyGift data = new PDailyGift();
		// seq is the list size before the Add below, so it equals this row's index and Get(seq)
		// returns this row.
		data.seq	   	= list.Count;
		data.desc	   	= GetItem_Str(hashValue, "desc");
		data.descEn		= GetItem_Str(hashValue, "descEn");
		data.descJp		= GetItem_Str(hashValue, "descJp");
		data.descCn		= GetItem_Str(hashValue, "descCn");
		data.descBr		= GetItem_Str(hashValue, "descBr");
		data.descThai	= GetItem_Str(hashValue, "descThai");
		data.prefab		= GetItem_Str(hashValue, "item");
		// The item type is derived from the prefab name through PItemManager rather than read from
		// a column.
		data.itemType	= PItemManager.GetTypeByPrefabName(data.prefab);
		data.count		= GetItem_Int(hashValue,   "itemQty");
		float ratio		= GetItem_Float(hashValue, "percentage");
		// Percentages 50, 30 and 20 give ratios of 50, 80 and 100.
		accRatio		= accRatio + ratio;
		data.ratio		= accRatio;
		data.clover		= GetItem_Int(hashValue,   "clover");
		data.remainTime	= GetItem_Int(hashValue,   "remainTime");
		list.Add(data);
	}

	public PDailyGift Get(int seq) {
		// Negative or too-large indexes return null instead of throwing.
		if (list.Count <= seq || 0 > seq) {
			return null;
		}
		return list[seq];
	}

	public PDailyGift GetRandom() {
		// Unity's float Random.Range includes both ends, so the draw lies in [0, 100].
		float random = Random.Range(0f, 100f);
		for (int i=0; i<list.Count; ++i) {
			// With ratios 50, 80 and 100, a draw of 65 fails 50 and passes 80, so the second row
			// is returned.
			if (random <= list[i].ratio) {
				return list[i];
			}
		}
		// This is reached when the draw exceeds the last cumulative total, which happens if the
		// percentages sum to less than 100. At least one row must be loaded, since an empty list
		// makes this index -1.
		return list[list.Count-1];
	}
}
