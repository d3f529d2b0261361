/*
 * Builds a lookup of booster definitions from CSV rows. The constructor registers OnCallback with
 * the GCSVParser base through SetCallback. Each call turns one row's column-to-value map into a
 * PBooster, stored under an item type read from its prefab name. Get then looks boosters up by
 * that type.
 */
using System.Collections.Generic;

public class PBoosterCsv : GCSVParser 
{
	private Dictionary<PItemManager.E_TYPE, PBooster> m_hashList = new Dictionary<PItemManager.E_TYPE, PBooster>();

	public PBoosterCsv() {
		SetCallback(OnCallback);
	}

	public void OnCallback(Dictionary<string, string> hashValue)
	{
		PBooster pBooster = new PBooster();

		pBooster.prefab = GetItem_Str(hashValue, "item");
		pBooster.count	= GetItem_Int(hashValue, "itemQty");
		pBooster.price  = GetItem_Int(hashValue, "berryQty");
		pBooster.desc   = GetItem_Str(hashValue, "itemDesc");
		pBooster.name   = GetItem_Str(hashValue, "name");
		pBooster.descEn = GetItem_Str(hashValue, "itemDesc_en");
		pBooster.descJp = GetItem_Str(hashValue, "itemDesc_jp");
		pBooster.descCn = GetItem_Str(hashValue, "itemDesc_cn");
		pBooster.descBr = GetItem_Str(hashValue, "itemDesc_br");
		pBooster.descThai = GetItem_Str(hashValue, "itemDesc_thai");

		// The type is the integer after the first '-' in the prefab value: "name-5" gives type 5.
		// A prefab with no '-' throws here. A second row with the same type makes Add throw.
		PItemManager.E_TYPE type = (PItemManager.E_TYPE)GValueParse.IntParse(pBooster.prefab.Split('-')[1]);

		m_hashList.Add(type, pBooster);
	}

	/// <summary>
	/// Returns null when no row had this type.
	/// </summary>
	public PBooster Get(PItemManager.E_TYPE type) {
		PBooster ret = null;
		if (m_hashList.TryGetValue(type, out ret)) {
			return ret;
		}
		return null;
	}
}
