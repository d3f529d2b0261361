/*
 * Builds a table of where each world map begins in the overall stage numbering, and answers map
 * lookups from that table. It loads the map prefabs Map-1, Map-2 and so on until one is missing.
 * Map IDs are 1-based, while stage indexes start at 0 and run on across maps. Load must run before
 * the first use of hashStartIndex, which caches the table on first access and does not rebuild it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class PWorldMapData : MonoBehaviour
{
    public List<int>
    listStartIndex
    {
        get { return this.m_listStartIndex; }
    }
    /// <summary>
    /// The key is the map ID (list position plus one), and the value is that map's first stage
    /// index.
    /// </summary>
    Dictionary<int, int>
    hashStartIndex
    {
        get
        {
            if ( null == this.m_hashStartIndex )
            {
                this.m_hashStartIndex = new Dictionary<int, int>();
                for ( int i = 0, nCnt = this.m_listStartIndex.Count ; i < nCnt ; i ++ )
                {
                    this.m_hashStartIndex[i+1] = this.m_listStartIndex[i];
                }
            }

            return this.m_hashStartIndex;
        }
    }
    Dictionary<int, int>
        m_hashStartIndex;
    [SerializeField]
    List<int>
        m_listStartIndex = new List<int>();

    public void
    Load()
    {
        Transform   traSubPart = null;
        int         nThemeIndex = 1;
        int         nMapID = 1;
        PUIWorldmap prefabUI = null;
        int         nMapSize = 0;

        // Each map's start is the total node count of all earlier maps. With 20 nodes in Map-1 and
        // 30 in Map-2, the list becomes [0, 20].
        while ( null != (prefabUI = Resources.Load<PUIWorldmap>("Prefabs/Worldmap/Map-"+nMapID)) )
        {
            this.m_listStartIndex.Add(nMapSize);

            nThemeIndex = prefabUI.themeIndex;
            // Counts the children of consecutively numbered Theme panels, beginning at the
            // prefab's themeIndex, and stops at the first missing number.
            while ( null != (traSubPart = prefabUI.transform.Find("Panel_LevelNode/Location/Theme"+nThemeIndex)) )
            {
                nMapSize += traSubPart.childCount;
                nThemeIndex ++;
            }

            nMapID++;
        }
    }

    //  맵 아이디로 해당 맵이 시작되면 시작되는 GStage 인덱스 얻어오기
    public int
    GetStartIdex(int mapID)
    {
        // An unknown mapID throws KeyNotFoundException.
        return hashStartIndex[mapID];
    }

    public int
    GetNaviMapID(int index)
    {
        // Returns the map whose range holds index. With starts [0, 20, 50], index 25 gives 2 and
        // index 60 gives 3. An index below the first start, or an empty list, gives 1.
        for(int i = 0, cnt = this.m_listStartIndex.Count; i < cnt; i++)
        {
            if(this.m_listStartIndex[i] <= index && (i + 1 == cnt || this.m_listStartIndex[i+1] > index))
            {
                return i+1;
            }
        }

        return 1;
    }

    public bool
    IsCompleteMap(int mapID, int stageIndex)
    {
        // For integers, start-1 < stageIndex is the same test as stageIndex >= start, so this
        // gives the same answer as IsNextMap. The last map has no successor, so this returns false
        // for it.
        if(this.hashStartIndex.ContainsKey(mapID+1) && this.hashStartIndex[mapID+1] - 1 < stageIndex)
        {
            return true;
        }

        return false;
    }

    public bool
    IsNextMap(int mapID, int stageIndex)
    {
        if(this.hashStartIndex.ContainsKey(mapID+1) && stageIndex >= this.hashStartIndex[mapID+1])
        {
            return true;
        }

        return false;
    }

    public bool
    HasMap(int mapID)
    {
        if(this.hashStartIndex.ContainsKey(mapID))
        {
            return true;
        }

        return false;
    }
}
