/*
 * A pooled floating damage number: Create takes one from the pool, sets its value and plays its
 * tweens, and OnEndAnimation hands it back.
 */
using UnityEngine;

public class PUIDamageCount : PUIBase
{
	public UILabel uiLabelValue;

	UITweener[] m_tweener;

	public override void Awake()
	{
		base.Awake();

		m_tweener = GetComponentsInChildren<UITweener>();
	}

	public void OnEndAnimation()
	{
		GSingletonMono<GPoolManager>.Inst.Delete(gameObject);
	}

	public static PUIDamageCount Create(Transform tmParent, int nValue)
	{
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Zombie/DamageCount", tmParent);
		PUIDamageCount ui = go.GetComponent<PUIDamageCount>();

		ui.uiLabelValue.text = nValue.ToString();

		// Each tween is rewound first, because a pooled instance may have played it on an earlier
		// use.
		for (int i = 0; i < ui.m_tweener.Length; ++i)
		{
			ui.m_tweener[i].ResetToBeginning();
			ui.m_tweener[i].PlayForward();
		}

		go.SetActive(true);
		return ui;
	}
}
