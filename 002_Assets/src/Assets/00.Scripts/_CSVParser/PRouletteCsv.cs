/*
 * Turns each row of a roulette table into a PRoulette and picks one at random, weighted by
 * probability. The base parser calls OnCallback once per row, and that method reads the named
 * columns into a new PRoulette, storing each value in a GCryptValue wrapper. The "Prob" column is
 * not stored as is. Each row keeps the running total of all probabilities so far, which lets
 * GetRandom walk the list in load order and stop at the first entry whose running total covers the
 * drawn number.
 */
using System.Collections.Generic;
using UnityEngine;

public class PRoulette {
	/// <summary>
	/// Every property creates its wrapper the first time it is read or written, so a new PRoulette
	/// returns the wrapper's default value instead of failing on null.
	/// </summary>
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

	private GCryptValue<string> m_cvKR;
	public string kr {
		get {
			if (m_cvKR == null) {
				m_cvKR = new GCryptValue<string>();
			}
			return m_cvKR.value;
		}
		set {
			if (m_cvKR == null) {
				m_cvKR = new GCryptValue<string>();
			}
			m_cvKR.value = value;
		}
	}

	private GCryptValue<string> m_cvEN;
	public string en {
		get {
			if (m_cvEN == null) {
				m_cvEN = new GCryptValue<string>();
			}
			return m_cvEN.value;
		}
		set {
			if (m_cvEN == null) {
				m_cvEN = new GCryptValue<string>();
			}
			m_cvEN.value = value;
		}
	}

	private GCryptValue<string> m_cvJP;
	public string jp {
		get {
			if (m_cvJP == null) {
				m_cvJP = new GCryptValue<string>();
			}
			return m_cvJP.value;
		}
		set {
			if (m_cvJP == null) {
				m_cvJP = new GCryptValue<string>();
			}
			m_cvJP.value = value;
		}
	}

	private GCryptValue<string> m_cvCN;
	public string cn {
		get {
			if (m_cvCN == null) {
				m_cvCN = new GCryptValue<string>();
			}
			return m_cvCN.value;
		}
		set {
			if (m_cvCN == null) {
				m_cvCN = new GCryptValue<string>();
			}
			m_cvCN.value = value;
		}
	}

	private GCryptValue<string> m_cvBR;
	public string br {
		get {
			if (m_cvBR == null) {
				m_cvBR = new GCryptValue<string>();
			}
			return m_cvBR.value;
		}
		set {
			if (m_cvBR == null) {
				m_cvBR = new GCryptValue<string>();
			}
			m_cvBR.value = value;
		}
	}

	private GCryptValue<string> m_cvTHAI;
	public string thai {
		get {
			if (m_cvTHAI == null) {
				m_cvTHAI = new GCryptValue<string>();
			}
			return m_cvTHAI.value;
		}
		set {
			if (m_cvTHAI == null) {
				m_cvTHAI = new GCryptValue<string>();
			}
			m_cvTHAI.value = value;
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

	private GCryptValue<string> m_cvAni;
	public string ani {
		get {
			if (m_cvAni == null) {
				m_cvAni = new GCryptValue<string>();
			}
			return m_cvAni.value;
		}
		set {
			if (m_cvAni == null) {
				m_cvAni = new GCryptValue<string>();
			}
			m_cvAni.value = value;
		}
	}

	private GCryptValue<int> m_cvType;
	/// <summary>
	/// The enum is held in the wrapper as an int and cast both ways.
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

	public override string ToString() {
		// Seq is argument {5} even though it is printed first; the locale strings are not
		// included.
		return string.Format("ROULETTE Settle: seq={5},desc={0},count={1},ratio={2},ani={3},type={4}",
			desc,
			count,
			ratio,
			ani,
			type,
			seq
		);
	}
}

public class PRouletteCsv : GCSVParser {
	/// <summary>
	/// Running total of "Prob" across every row this instance parses. Nothing here resets it, so
	/// rows from a second load would keep adding to the old total.
	/// </summary>
	private float accRatio = 0;
	private int seq;

	private List<PRoulette> list = new List<PRoulette>();
	public PRouletteCsv() {
		seq = 0;
		// Registers the row handler; each call passes a map from column name to cell text.
		SetCallback(OnCallback);
	}

	public void OnCallback(Dictionary<string, string> hashValue)
	{
		PRoulette data = new PRoulette();
		// Post-increment numbers rows from 0 in load order.
		data.seq = seq++;
		data.desc      = GetItem_Str(hashValue, "Goods");
		data.count     = GetItem_Int(hashValue, "Qty");		float ratio     = GetItem_Float(hashValue, "Prob");
		// For example, Prob values 30, 50 and 20 give stored ratios of 30, 80 and 100.
		accRatio = accRatio+ratio;
		data.ratio     = accRatio;
		data.ani       = GetItem_Str(hashValue, "Ani");
		data.kr        = GetItem_Str(hashValue, "KR");
		data.en        = GetItem_Str(hashValue, "EN");
		data.jp        = GetItem_Str(hashValue, "JP");
		data.cn        = GetItem_Str(hashValue, "CN");
		data.br        = GetItem_Str(hashValue, "BR");
		data.thai      = GetItem_Str(hashValue, "THAI");
		// The item type is looked up from the "Goods" name, not read from a column of its own.
		data.type      = PItemManager.GetTypeByName(data.desc);
		list.Add(data);
	}

	public PRoulette GetRandom() {
		// With ratios of 30, 80 and 100, a draw of 65 skips the first entry and returns the
		// second. A draw of exactly 30 returns the first entry, because the test uses <=.
		float random = Random.Range(0f, 100f);
		for (int i=0; i<list.Count; ++i) {
			if (random <= list[i].ratio) {
				return list[i];
			}
		}
		// This is reached only when the draw is above the last running total, for example when the
		// probabilities add up to less than 100. The remaining range then goes to the last row.
		return list[list.Count-1];
	}
}
