/*
 * Loads battle-zone result messages into a win list and a lose list, taking each row's text from
 * the column for the language active at load time. Callers pick a message in two steps.
 * GetRandomMsgSeq draws an index for one list, then GetRandomMsg returns that entry.
 */
using System.Collections.Generic;
using UnityEngine;
using GBVR;

public class PBattleZoneMessageCsv : GCSVParser
{      
    List<string> listWin = new List<string>();
    List<string> listLose = new List<string>();

    //==========================================================
    public PBattleZoneMessageCsv()
    {
        SetCallback( OnCallback );
    }

    public void OnCallback( Dictionary<string, string> hashValue )
    {
        int result = GetItem_Int( hashValue, "result" );

        string desc = string.Empty;

        // langZ
        switch( Localization.language )
        {
            case "Korean":
                desc = GetItem_Str( hashValue, "desc" );
                break;

            case "Japanese":
                desc = GetItem_Str( hashValue, "descJp" );
                break;

            case "Chinese":
                desc = GetItem_Str( hashValue, "descCn" );
                break;

            case "Portuguese":
                desc = GetItem_Str( hashValue, "descBr" );
                break;

            case "Thai":
                desc = GetItem_Str( hashValue, "descThai" );
                break;

            default:
                desc = GetItem_Str( hashValue, "descEn" );
                break;
        }



        // Only result 0 counts as a loss; every other value, negative ones included, goes to the
        // win list.
        if (result == 0) listLose.Add(desc);
        else listWin.Add(desc);
    }

    /// <summary>
    /// seq is used directly as an index, so it should come from GetRandomMsgSeq called with the
    /// same isWin.
    /// </summary>
    public string GetRandomMsg(bool isWin, int seq)
    {
        if( isWin )
        {
            return listWin[seq];
        }
        else
        {
            return listLose[seq];
        }
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its maximum, so the index runs from 0 to Count - 1 of
    /// the chosen list.
    /// </summary>
    public int GetRandomMsgSeq(bool isWin)
    {
        if (isWin)
        {
            return Random.Range(0,listWin.Count);
        }
        else
        {
            return Random.Range(0,listLose.Count);
        }
    }
}
