/*
 * Holds a berry-priced package's sequence number, prefab name and price, each in its own
 * GCryptValue that is created lazily on first get or set, plus the ordered slot items built up by
 * Add.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 베리로 사는 패키지 상품 (PShopManager.listPackage) : 슬롯마다 부스터 종류와 개수
public class PPackage {
	GCryptValue<int> m_cvSeq = null;
	public int	seq {
		get {
			// A package made with the empty constructor reads whatever a fresh GCryptValue holds,
			// instead of hitting a null field.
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

	// 슬롯 순서대로
	public List<PPackageItem> items = new List<PPackageItem>();

	// ==============================
	public PPackage() {

	}

	/// <summary>
	/// The values go through the property setters, so each one is stored in its own GCryptValue.
	/// </summary>
	public PPackage(string prefabName, int berry, int seq) {
		this.prefabName = prefabName;
		this.berry = berry;
		this.seq = seq;
	}

	/// <summary> 슬롯 추가 </summary>
	/// <param name="slot">슬롯 오브젝트 이름 (Grid (Slot) 아래)</param>
	public void Add(string slot, PItemManager.E_TYPE type, int count) {
		// Slot names are not checked for duplicates; each call appends, so items keep the order of
		// the calls.
		items.Add(new PPackageItem(slot, type, count));
	}
}
