/*
 * Shows a damage count above a randomly chosen child of this object, using the child list that
 * Awake caches once.
 */
using UnityEngine;
using System.Collections.Generic;
public class PBlockItemDamage : MonoBehaviour
{
    Transform[] m_tmChild;
    List<GameObject> m_listDamage = new List<GameObject>();
    // Use this for initialization
    void Awake()
    {
        Transform tm = transform;
        m_tmChild = new Transform[tm.childCount];
        for (int i = 0; i < tm.childCount; ++i)
        {
            m_tmChild[i] = tm.GetChild(i);
        }
    }

    public void SetDamage(int nDamage)
    {
        int nMin = 0;
        int nMax = m_tmChild.Length;

        // The integer Random.Range excludes nMax, so the index runs from 0 to Length - 1.
        int nindex = Random.Range(nMin, nMax);
        PUIDamageCount.Create(m_tmChild[nindex], nDamage);
    }
}
