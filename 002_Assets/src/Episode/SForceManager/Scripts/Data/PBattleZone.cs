/*
 * Holds one battle-zone entry: a sequence number, an item type, a prefab name, a default
 * description with five language variants, a count and a ratio. Each property keeps its value in a
 * GCryptValue wrapper rather than a plain field, and both accessors create that wrapper on first
 * use. So an object built with the parameterless constructor can be read or written in any order
 * with no null check. PBattleZoneCsv builds these objects row by row, and its weighted random pick
 * relies on seq and ratio.
 */
using UnityEngine;

public class PBattleZone
{
    #region var

    /// <summary>
    /// Every backing field starts as null and no constructor fills it, so whichever accessor of the
    /// matching property runs first creates the wrapper.
    /// </summary>
    GCryptValue<int> m_cvSeq;
    GCryptValue<int> m_cvType;
    GCryptValue<string> m_cvPrefab;
    GCryptValue<string> m_cvDesc;
    GCryptValue<int> m_cvCount;
    GCryptValue<float> m_cvRatio;

    //langZ
    GCryptValue<string> m_cvDescEn;
    GCryptValue<string> m_cvDescJp;
    GCryptValue<string> m_cvDescCn;
    GCryptValue<string> m_cvDescBr;
    GCryptValue<string> m_cvDescThai;
    #endregion

    /// <summary>
    /// A read before any write creates a wrapper and returns whatever a new GCryptValue&lt;int&gt;
    /// holds. PBattleZoneCsv assigns list.Count just before adding the item, so seq equals the
    /// item's index in that list.
    /// </summary>
    public int seq
    {
        get
        {
            if (m_cvSeq == null)
            {
                m_cvSeq = new GCryptValue<int>();
            }
            return m_cvSeq.value;
        }

        set
        {
            if (m_cvSeq == null)
            {
                m_cvSeq = new GCryptValue<int>();
            }
            m_cvSeq.value = value;
        }
    }

    /// <summary>
    /// The enum is stored as its int value and cast back on every read. C# lets any int be cast to
    /// PItemManager.E_TYPE, so a value with no named member still comes back without error.
    /// </summary>
    public PItemManager.E_TYPE type
    {
        get
        {
            if (m_cvType == null)
            {
                m_cvType = new GCryptValue<int>();
            }
            return (PItemManager.E_TYPE)m_cvType.value;
        }
        set
        {
            if (m_cvType == null)
            {
                m_cvType = new GCryptValue<int>();
            }
            m_cvType.value = (int)value;
        }
    }

    /// <summary>
    /// In PBattleZoneCsv, type is derived from this name through PItemManager.GetTypeByPrefabName,
    /// so prefab must be assigned before type there.
    /// </summary>
    public string prefab
    {
        get
        {
            if (m_cvPrefab == null)
            {
                m_cvPrefab = new GCryptValue<string>();
            }
            return m_cvPrefab.value;
        }
        set
        {
            if (m_cvPrefab == null)
            {
                m_cvPrefab = new GCryptValue<string>();
            }
            m_cvPrefab.value = value;
        }
    }

    public string desc
    {
        get
        {
            if (m_cvDesc == null)
            {
                m_cvDesc = new GCryptValue<string>();
            }
            return m_cvDesc.value;
        }
        set
        {
            if (m_cvDesc == null)
            {
                m_cvDesc = new GCryptValue<string>();
            }
            m_cvDesc.value = value;
        }
    }

    //===================================================================

    public string descEn
    {
        get
        {
            if (m_cvDescEn == null)
            {
                m_cvDescEn = new GCryptValue<string>();
            }
            return m_cvDescEn.value;
        }
        set
        {
            if (m_cvDescEn == null)
            {
                m_cvDescEn = new GCryptValue<string>();
            }
            m_cvDescEn.value = value;
        }
    }

    /// <summary>
    /// descJp, descCn, descBr and descThai repeat the lazy pattern of descEn. PBattleZoneCsv sets
    /// only desc, so after parsing these variants still hold the new-wrapper value.
    /// </summary>
    public string descJp
    {
        get
        {
            if (m_cvDescJp == null)
            {
                m_cvDescJp = new GCryptValue<string>();
            }
            return m_cvDescJp.value;
        }
        set
        {
            if (m_cvDescJp == null)
            {
                m_cvDescJp = new GCryptValue<string>();
            }
            m_cvDescJp.value = value;
        }
    }

    public string descCn
    {
        get
        {
            if (m_cvDescCn == null)
            {
                m_cvDescCn = new GCryptValue<string>();
            }
            return m_cvDescCn.value;
        }
        set
        {
            if (m_cvDescCn == null)
            {
                m_cvDescCn = new GCryptValue<string>();
            }
            m_cvDescCn.value = value;
        }
    }

    public string descBr
    {
        get
        {
            if (m_cvDescBr == null)
            {
                m_cvDescBr = new GCryptValue<string>();
            }
            return m_cvDescBr.value;
        }
        set
        {
            if (m_cvDescBr == null)
            {
                m_cvDescBr = new GCryptValue<string>();
            }
            m_cvDescBr.value = value;
        }
    }

    public string descThai
    {
        get
        {
            if (m_cvDescThai == null)
            {
                m_cvDescThai = new GCryptValue<string>();
            }
            return m_cvDescThai.value;
        }
        set
        {
            if (m_cvDescThai == null)
            {
                m_cvDescThai = new GCryptValue<string>();
            }
            m_cvDescThai.value = value;
        }
    }

    public int count
    {
        get
        {
            if (m_cvCount == null)
            {
                m_cvCount = new GCryptValue<int>();
            }
            return m_cvCount.value;
        }
        set
        {
            if (m_cvCount == null)
            {
                m_cvCount = new GCryptValue<int>();
            }
            m_cvCount.value = value;
        }
    }

    /// <summary>
    /// Holds a running total, not the row's own share. With percentages 30, 50 and 20, the three
    /// rows get 30, 80 and 100, so the last row's ratio is the sum of all percentages.
    /// </summary>
    public float ratio
    {
        get
        {
            if (m_cvRatio == null)
            {
                m_cvRatio = new GCryptValue<float>();
            }
            return m_cvRatio.value;
        }
        set
        {
            if (m_cvRatio == null)
            {
                m_cvRatio = new GCryptValue<float>();
            }
            m_cvRatio.value = value;
        }
    }

    /// <summary>
    /// Only seq, prefab, desc, count and ratio are printed, with ratio showing the running total;
    /// type and the language variants are left out.
    /// </summary>
    public override string ToString()
    {
        return string.Format( "seq={0},prefab={1},desc={2},count={3},ratio={4}", seq, prefab, desc, count, ratio);
    }
}
