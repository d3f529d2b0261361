/*
 * Parses battle-zone rows into PBattleZone objects in file order, indexed by position, and picks
 * one at random, weighted by each row's percentage column.
 */
using System.Collections.Generic;
using UnityEngine;
using GBVR;

public class PBattleZoneCsv : GCSVParser
{
    float accRatio;

    List<PBattleZone> list = new List<PBattleZone>();

    public PBattleZoneCsv()
    {
        SetCallback(OnCallback);
    }

    public void OnCallback(Dictionary<string, string> hashValue)
    {
        PBattleZone item = new PBattleZone();

        item.seq = list.Count;
        item.prefab = GetItem_Str(hashValue, "prefab");
        item.type = PItemManager.GetTypeByPrefabName(item.prefab);
        item.desc = GetItem_Str(hashValue, "desc");
        item.count = GetItem_Int(hashValue, "count");

        float ratio = GetItem_Float(hashValue, "percentage");
        accRatio += ratio;
        item.ratio = accRatio;

        list.Add(item);
    }

    public PBattleZone Get(int seq)
    {
        // A negative or too-large seq gives null instead of an exception.
        if(list.Count <= seq || 0 > seq ) return null;

        return list[seq];
    }

    /// <summary>
    /// 랜덤으로 추출한 PBattleZone
    /// </summary>
    /// <returns>The random.</returns>
    public PBattleZone GetRandom()
    {
        // Unity's float Random.Range includes both ends, so the roll runs from 0 to 100 and is
        // compared with the running totals. With totals 30, 80 and 100, a roll of 45 picks the
        // second row. If every total is below the roll, the loop finds nothing and the last row is
        // returned.
        float ratio = Random.Range(0.0f, 100.0f);

        for (int i = 0; i < list.Count; i++)
        {
            if (ratio <= list[i].ratio)
            {
                return list[i];
            }
        }
        return list[list.Count - 1];
    }
}
