/*
 * Tracks booster counts and maps item types to names and icon prefabs. Booster counts live in a
 * list indexed by E_TYPE and saved as one string, locally through GCryptPlayerPrefs or to the
 * cloud service; Heart, Clover, Berry and Chestnut are passed through to PUserManager instead. The
 * static helpers turn display or prefab names into an E_TYPE and an E_TYPE into a pooled icon,
 * with Total standing for no item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PItemManager : GSingletonMono<PItemManager> {
	public enum E_TYPE {
		PetDelete					,
		ChangePos					,
		MoveInc						,
		Cross						,
		Bomb						,
		Unicorn						,
		Heart,
		Clover,
		Berry,
		Chestnut,
		Total						,
	};

	List<GCryptValue<int>> m_listAmount = new List<GCryptValue<int>>();

	[NonSerialized]
	bool m_changed = false;
	public bool changed { get { return m_changed; } set { m_changed = value; } }

	/// <summary>
	/// Pads the list with zero-valued entries up to Total, so any index below Total is valid even
	/// if the stored list was shorter.
	/// </summary>
	List<GCryptValue<int>> listAmount {get {
		while((int)E_TYPE.Total > m_listAmount.Count)
			m_listAmount.Add(new GCryptValue<int>());
		return m_listAmount;
	}}

	public void Load(bool cloud) {
		if(cloud) {
			PCommon.String2List(m_listAmount	, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_item_m_nAmount"	, string.Empty));
			// Marked changed so the next local Save writes the cloud data to local storage; a
			// local load clears the flag instead.
			m_changed = true;
		} else {
			PCommon.String2List(m_listAmount	, GCryptPlayerPrefs.GetString("pvz_item_m_nAmount"		, string.Empty));
			m_changed = false;
		}
	}

	/// <summary>
	/// The cloud path writes every time. The local path writes only when something changed since
	/// the last local save or cloud load, and returns false when it skips.
	/// </summary>
	public bool Save(bool cloud) {
		if(cloud) {
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_item_m_nAmount"	, PCommon.List2String(listAmount));
		} else {
			if(!m_changed)
				return false;
			
			GCryptPlayerPrefs.SetString("pvz_item_m_nAmount"		, PCommon.List2String(listAmount));
			m_changed = false;
		}

		return true;
	}

	public void Add(E_TYPE eType, int nAmount) {
		switch(eType) {
			case E_TYPE.Heart: 			GSingletonMono<PUserManager>.Inst.Heart 		+= nAmount; break;
			case E_TYPE.Clover: 		GSingletonMono<PUserManager>.Inst.Clover 		+= nAmount; break;
			case E_TYPE.Berry: 			GSingletonMono<PUserManager>.Inst.Berry 		+= nAmount; break;
			case E_TYPE.Chestnut: 		GSingletonMono<PUserManager>.Inst.Chestnut 		+= nAmount; break;
			// Any type other than the four currencies above lands in its own list slot.
			default: {int n = (int)eType; listAmount[n].value += nAmount; m_changed = true; } break;
		}
	}

	public bool Use(E_TYPE eType) {
		int n = (int)eType;
		// Returns false without change at zero or below; otherwise spends exactly one.
		if(0 >= listAmount[n].value)
			return false;

		listAmount[n].value--;
		m_changed = true;
		return true;
	}

	public int GetAmount(E_TYPE eType) {
		int n = (int)eType;
		return listAmount[n].value;
	}

	/// <summary>
	/// An unmatched name and the first case both give Total; no name here maps to PetDelete,
	/// ChangePos or Chestnut.
	/// </summary>
	public static E_TYPE GetTypeByName(string desc) {
		switch(desc) {
			case "꽝": return E_TYPE.Total;
			case "유니콘": return E_TYPE.Unicorn;
			case "딸기": return E_TYPE.Berry;
			case "십자로켓": return E_TYPE.Cross;
			case "하트": return E_TYPE.Heart;
			case "클로버": return E_TYPE.Clover;
			case "폭탄": return E_TYPE.Bomb;
			case "이동물약": return E_TYPE.MoveInc;
		}
		return E_TYPE.Total;
	}
		
	public static E_TYPE GetTypeByPrefabName(string prefabName) {
		switch(prefabName) {
			case "Booster-0": return E_TYPE.PetDelete;
			case "Booster-1": return E_TYPE.ChangePos;
			case "Booster-2": return E_TYPE.MoveInc;
			case "Booster-3": return E_TYPE.Cross;
			case "Booster-4": return E_TYPE.Bomb;
			case "Booster-5": return E_TYPE.Unicorn;
			case "Item-Clover": return E_TYPE.Clover;
			case "Item-Heart": return E_TYPE.Heart;
			case "Item-Strawberry": return E_TYPE.Berry;
			case "Item-Chestnut": return E_TYPE.Chestnut;
		}
		return E_TYPE.Total;
	}

	public static string GetPrefabNameByType(E_TYPE type) {
		string prefabName = null;
		switch(type) {
			case E_TYPE.PetDelete:	{prefabName = "Prefabs/Booster/Booster-0";} break;
			case E_TYPE.ChangePos:	{prefabName = "Prefabs/Booster/Booster-1";} break;
			case E_TYPE.MoveInc:	{prefabName = "Prefabs/Booster/Booster-2";} break;	
			case E_TYPE.Cross:	{prefabName = "Prefabs/Booster/Booster-3";} break;
			case E_TYPE.Bomb:	{prefabName = "Prefabs/Booster/Booster-4";} break;
			case E_TYPE.Unicorn:	{prefabName = "Prefabs/Booster/Booster-5";} break;

			case E_TYPE.Heart: 			{prefabName = "Prefabs/Booster/Item-Heart";} break;
			case E_TYPE.Clover: 		{prefabName = "Prefabs/Booster/Item-Clover";} break;
			case E_TYPE.Berry: 			{prefabName = "Prefabs/Booster/Item-Strawberry";} break;
			case E_TYPE.Chestnut: 		{prefabName = "Prefabs/Booster/Item-Chestnut";} break;

			// Total gets an icon of its own, so a no-item result still shows something.
			case E_TYPE.Total: 			{prefabName = "Prefabs/Booster/Item-Skull";} break;
		}
		return prefabName;
	}
		
	public static GameObject MakeBoosterIcon(E_TYPE type, Transform holder) {
		string prefabName = GetPrefabNameByType(type);
		// This is null only for a value outside E_TYPE, since every member has a path above.
		if(null == prefabName)
			return null;

		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(prefabName, holder);
		if(null == go) {
			Debug.LogError(string.Format("PItemManager:MakeBoosterIcon type={0} not found prefab", type));
			return null;
		}

		// Reparents and resets the transform so the icon sits at the holder's origin at unit scale
		// whatever transform the pool handed back, then activates it.
		Transform tr = go.transform;
		tr.parent = holder;
		tr.localPosition = Vector3.zero;
		tr.localScale = Vector3.one;
		go.SetActive(true);
		return go;
	}
}
