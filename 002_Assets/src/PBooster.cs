/*
 * Holds one booster entry: a prefab name, a count, a price, a display name, a default description
 * and five language variants. Every property wraps its value in a GCryptValue that the getter or
 * setter creates while it is still null. So a new PBooster can be read or written in any order.
 * The class has only property accessors and ToString, and no parsing or lookup happens here.
 */
using UnityEngine;
using GBVR;

public class PBooster
{
    #region var

    /// <summary>
    /// These fields begin as null and are filled only through their properties. The first accessor
    /// call for a property creates its wrapper.
    /// </summary>
    GCryptValue<string> m_cvPrefab;
    GCryptValue<int> m_cvCount;
    GCryptValue<int> m_cvPrice;
    GCryptValue<string> m_cvDesc;
    GCryptValue<string> m_cvName;
    
    //langZ
    GCryptValue<string> m_cvDescEn;
    GCryptValue<string> m_cvDescJp;
    GCryptValue<string> m_cvDescCn;
    GCryptValue<string> m_cvDescBr;
    GCryptValue<string> m_cvDescThai;
    #endregion
    /// <summary>
    /// prefab is not linked to any other field here; unlike PBattleZone, no type is derived from
    /// it.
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

    /// <summary>
    /// A read before any write returns the value a new GCryptValue&lt;int&gt; holds, and price
    /// below behaves the same way.
    /// </summary>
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
    /// price is a plain int with no range or sign check in this class.
    /// </summary>
    public int price
    {
        get
        {
            if (m_cvPrice == null)
            {
                m_cvPrice = new GCryptValue<int>();
            }
            return m_cvPrice.value;
        }
        set
        {
            if (m_cvPrice == null)
            {
                m_cvPrice = new GCryptValue<int>();
            }
            m_cvPrice.value = value;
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

    public string name
    {
        get
        {
            if (m_cvName == null)
            {
                m_cvName = new GCryptValue<string>();
            }
            return m_cvName.value;
        }
        set
        {
            if (m_cvName == null)
            {
                m_cvName = new GCryptValue<string>();
            }
            m_cvName.value = value;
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
    /// descJp, descCn, descBr and descThai follow the same lazy pattern as descEn and are
    /// independent of desc, so setting one leaves the others unchanged.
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

    /// <summary>
    /// Prints only prefab, count, price and desc; name and the five language variants do not
    /// appear.
    /// </summary>
    public override string ToString()
    {
        return string.Format("prefab={0},count={1},price={2},desc={3}", prefab, count, price, desc);
    }
}
