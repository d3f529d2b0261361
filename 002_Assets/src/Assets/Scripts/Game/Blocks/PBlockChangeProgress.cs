/*
 * Drives a ten-step progress bar attached to a block item. Create takes one from the pool, resets
 * it, links it both ways with the item and shows it, and reaching ten plays an effect and a sound
 * on the item's slot.
 */
using UnityEngine;

public class PBlockChangeProgress : MonoBehaviour
{
	public UIProgressBar 	uiProgressBar;

	private int		m_nCount	= 0;

	public PBlockItem	item		{ get; set; }
				// 필드 이동처리하기위해 잠시 외부에서 액세스하도록


	public int count
	{
		get
		{
			return m_nCount;
		}
		set
		{
			m_nCount = Mathf.Min(value, 10);
			float fPer = (float)m_nCount / 10.0f;
			uiProgressBar.value = Mathf.Clamp01(fPer);

			if (10 <= m_nCount)
			{
				// effect
				PFXAnimation.Create("Prefabs/Fx/Bonus/Fx BonusBlock Show", item.slot.tmCache, item.slot, Random.Range(31, 34));
				GSingletonMono<GSoundManager>.Inst.Add("Sounds/Pet (Infected)", false, null, 0f);
			}
		}
	}

	public static PBlockChangeProgress Create(PBlockItem item)
	{
		GameObject go 			= GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Zombie/ChangingPet ProgressBar", item.tmCache);
		PBlockChangeProgress obj	= go.GetComponent<PBlockChangeProgress>();
		// This runs before item is assigned and only works because a count of zero never enters
		// the branch that reads item.slot.
		obj.count			= 0;
		obj.item			= item;

		item.changeProgress		= obj;

		go.SetActive(true);

		return obj;
	}
}
