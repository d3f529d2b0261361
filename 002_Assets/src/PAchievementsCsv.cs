/*
 * Loads achievement rows and groups them by achievement type, keeping each group's rows in file
 * order. Each row's type column is cast straight to E_TYPE and used as a dictionary key, and its
 * target and gid columns go into an S_Data. GetData returns the whole group for one type.
 */
using System.Collections.Generic;
using UnityEngine;
using GBVR;

public class PAchievementsCsv : GCSVParser
{
    public enum E_TYPE
    {
        StageClear,
        Flower,
        Lap,
        Quest,
        Total,
    }

    /// <summary>
    /// A struct whose two properties keep their values in GCryptValue wrappers, created on first
    /// access; a default S_Data starts with both wrappers null.
    /// </summary>
    public struct S_Data
    {
        private GCryptValue<int> cvTarget;
        private GCryptValue<string> cvGlobalID;

        public int nTarget
        {
            get
            {
                if (cvTarget == null)
                {
                    cvTarget = new GCryptValue<int>();
                }
                return cvTarget.value;
            }

            set
            {
                if (cvTarget == null)
                {
                    cvTarget = new GCryptValue<int>();
                }
                cvTarget.value = value;
            }
        }

        public string strGlobalID
        {
            get
            {
                if (cvGlobalID == null)
                {
                    cvGlobalID = new GCryptValue<string>();
                }
                return cvGlobalID.value;
            }

            set
            {
                if(cvGlobalID == null)
                {
                    cvGlobalID = new GCryptValue<string>();
                }
                cvGlobalID.value = value;
            }
        }
    }

    Dictionary<E_TYPE, List<S_Data>> m_hashList = new Dictionary< E_TYPE, List<S_Data> >();

    //==========================================================
    public PAchievementsCsv()
    {
        SetCallback( OnCallback );
    }

    public void OnCallback( Dictionary<string, string> hashValue )
    {
        S_Data newData;
        newData = new S_Data();

        // The cast accepts any int, including one with no named member, so such rows still form a
        // group under that value.
        E_TYPE eType        = (E_TYPE)GetItem_Int( hashValue, "type" );
        newData.nTarget     = GetItem_Int( hashValue, "target" );
        newData.strGlobalID = GetItem_Str( hashValue, "gid" );

        List<S_Data> rList = null;
        // The first row of a type creates and stores its list, and later rows of the same type are
        // appended to that list.
        if( m_hashList.TryGetValue( eType, out rList ) == false )
        {
            rList = new List<S_Data>();
            m_hashList.Add( eType, rList );
        }
        rList.Add( newData );
    }

    /// <summary>
    /// Returns the stored list itself, so callers share the parsed data. A type with no rows gives
    /// null, not an empty list.
    /// </summary>
    public List<S_Data> GetData( E_TYPE type )
    {
        List<S_Data> rList = null;
        if( m_hashList.TryGetValue( type, out rList ) == true )
        {
            return rList;
        }

        return null;
    }

}
