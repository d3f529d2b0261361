//------------------------------------------------------------------------
using System.Collections.Generic;

using UnityEngine;

//------------------------------------------------------------------------
public class PBlockTimeBomb : MonoBehaviour
{
    //! 카운트
    public UILabel uiLabelCount;

    //! 카운트
    int m_nCount;
    /// <summary>
    /// Setting a different value clamps it to zero or more and refreshes the label; reaching zero
    /// spawns the clear effect on the item's slot. Setting the same value does nothing.
    /// </summary>
    public int count
    {
        get { return m_nCount; }
        set
        {
            if (m_nCount != value)
            {
                m_nCount = Mathf.Max(0, value);
                uiLabelCount.text = m_nCount.ToString();

                if (0 >= m_nCount)
                {
                    // 타임 붐 클리어
                    fxAnimation = PFXAnimation.Create("Prefabs/Fx/Obstacles/Fx-Obstacle TimeBomb", item.slot.tmCache, item.slot, 0);
                }
            }
        }
    }

    //! Item
    public PBlockItem item { get; set; }

    //! FXAnimation
    public PFXAnimation fxAnimation { get; set; }

	/// <summary>
	/// Shared by all bombs: g_nCount tracks enabled bombs, so one sound serves them all.
	/// </summary>
	static GSound g_sound;
	static int g_nCount = 0;

	void OnEnable()
	{
		g_nCount++;
		if (1 <= g_nCount && null == g_sound)
		{
			g_sound = GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (TimeBomb)", true, null, 0);
		}
	}
	
	void OnDisable()
	{
		if (0 < g_nCount)
		{
			g_nCount--;
			// The sound is removed only when the last enabled bomb is disabled.
			if (0 == g_nCount && null != g_sound)
			{
				GSingletonMono<GSoundManager>.Inst.Remove(g_sound);
				g_sound = null;
			}
		}
	}

    //! TimeBomb
    public static PBlockTimeBomb Create(PBlockItem item, int nMin, int nMax)
    {
        GameObject gameObject = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Obstacles/Obstacle (TimeBomb)", item.tmCache);

        PBlockTimeBomb timeBomb = gameObject.GetComponent<PBlockTimeBomb>();
        // nMax + 1 makes the integer range inclusive, e.g. (3, 5) yields 3, 4 or 5.
        timeBomb.count = Random.Range(nMin, nMax + 1);
        timeBomb.item = item;
        timeBomb.fxAnimation = null;

        // Links the bomb and item both ways, so the item can reach its bomb and the bomb can reach
        // the slot.
        item.timeBomb = timeBomb;
        gameObject.SetActive(true);
        return timeBomb;
    }
};//class PBlockTimeBomb : MonoBehaviour
