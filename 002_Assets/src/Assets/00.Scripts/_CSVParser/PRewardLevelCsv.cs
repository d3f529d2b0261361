/*
 * Loads weighted reward entries from CSV and picks one at random. OnCallback is registered with
 * the GCSVParser base. It stores each row's running percentage total, so the entries' ratios rise
 * from the first row to the last. GetRandom draws in 0..100 and returns the first entry whose
 * cumulative ratio reaches the draw.
 */
using System.Collections.Generic;
using UnityEngine;

public class PRewardLevel {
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
	
	private GCryptValue<string> m_cvName;
	public string name {
		get {
			if (m_cvName == null) {
				m_cvName = new GCryptValue<string>();
			}
			return m_cvName.value;
		}
		set {
			if (m_cvName == null) {
				m_cvName = new GCryptValue<string>();
			}
			m_cvName.value = value;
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
	
	public override string ToString() {
		return string.Format("prefab={0},name={1},ratio={2},itemType={3}",
			prefab,
			name,
			ratio,
			itemType
		);
	}
}

public class PRewardLevelCsv : GCSVParser 
{
	/// <summary>
	/// The running sum is never reset, so rows loaded again into the same instance keep adding to
	/// it.
	/// </summary>
	private float accRatio = 0;

	private List<PRewardLevel> list = new List<PRewardLevel>();
	
	public PRewardLevelCsv() {
		SetCallback(OnCallback);
	}
	
	public void OnCallback(Dictionary<string, string> hashValue)
	{
		PRewardLevel data = new PRewardLevel();
		data.prefab	= GetItem_Str(hashValue,   "item");
		data.name	= GetItem_Str(hashValue,   "name");
		float ratio		= GetItem_Float(hashValue, "percentage");
		accRatio		= accRatio + ratio;
		// Percentages 10, 40 and 50 give ratios of 10, 50 and 100.
		data.ratio		= accRatio;
		// Here the type column is cast straight to the enum, not derived from the prefab name.
		data.itemType	= (PItemManager.E_TYPE)GetItem_Int(hashValue, "type");
		list.Add(data);
	}

	public PRewardLevel GetRandom() {
		float random = Random.Range(0f, 100f);
		for (int i=0; i<list.Count; ++i) {
			if (random <= list[i].ratio) {
				return list[i];
			}
		}
		// This handles draws above the final total. It needs at least one loaded row, or the index
		// becomes -1.
		return list[list.Count-1];
	}
}
