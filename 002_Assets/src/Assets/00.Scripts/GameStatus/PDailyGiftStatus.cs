/*
 * Holds one daily-gift record: a rewarded flag, an expire-time string and a sequence number, each
 * kept in a GCryptValue. It also converts lists of these records to and from strings. Each record
 * becomes one "rewarded&expireTime&csvSeq" string, and the reverse direction splits on '&' to
 * rebuild it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PDailyGiftStatus
{
	/// <summary>
	/// Every getter and setter below creates its wrapper on first touch. Reading before any write
	/// therefore returns whatever a fresh GCryptValue holds.
	/// </summary>
	private GCryptValue<bool> m_cvRewarded;
	public bool rewarded {
		get {
			if (m_cvRewarded == null) {
				m_cvRewarded = new GCryptValue<bool>();
			}
			return m_cvRewarded.value;
		}
		set {
			if (m_cvRewarded == null) {
				m_cvRewarded = new GCryptValue<bool>();
			}
			m_cvRewarded.value = value;
		}
	}

	private GCryptValue<string> m_cvExpireTime;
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

	private GCryptValue<int> m_cvCSVSeq;
	public int csvSeq {
		get {
			if (m_cvCSVSeq == null) {
				m_cvCSVSeq = new GCryptValue<int>();
			}
			return m_cvCSVSeq.value;
		}
		set {
			if (m_cvCSVSeq == null) {
				m_cvCSVSeq = new GCryptValue<int>();
			}
			m_cvCSVSeq.value = value;
		}
	}

	private static string _Value2String (PDailyGiftStatus data) {
		// For example, rewarded true, expireTime "T" and csvSeq 3 give "True&T&3". expireTime must
		// contain no '&', because _String2Value splits on every '&'.
		return string.Format("{0}&{1}&{2}", data.rewarded, data.expireTime, data.csvSeq);
	}

	private static PDailyGiftStatus _String2Value (string str) {
		PDailyGiftStatus data = new PDailyGiftStatus();
		// The string needs at least three '&'-separated parts, or the indexing below throws.
		string[] leaf  = str.Split('&');
		data.rewarded  = GValueParse.BoolParse(leaf[0]);
		data.expireTime  = leaf[1];
		data.csvSeq     = GValueParse.IntParse(leaf[2]);
		return data;
	}

	public static void String2Value(List<PDailyGiftStatus> listDst, IList listSrc) {
		// The destination is cleared before the null check, so a null source leaves an empty list.
		listDst.Clear();
		if (null == listSrc) {
			return;
		}
		for (int i = 0; i < listSrc.Count; ++i) {
			// Each source element must be a string, or the cast throws.
			listDst.Add(_String2Value((string)listSrc[i]));
		}
	}

	public static List<string> Value2String(List<PDailyGiftStatus> listSrc) {
		List<string> ret = new List<string>();
		for (int i = 0; i < listSrc.Count; ++i) {
			ret.Add(_Value2String(listSrc[i]));
		}
		return ret;
	}
}
