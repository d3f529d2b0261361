/*
 * Hides the popup when the first event of its child PFXAnimation fires, finding and caching that
 * component on first use.
 */
using UnityEngine;

public class PUIPopupBonus : PUIBase
{
	PFXAnimation m_fxAnimation;
	public PFXAnimation fxAnimation {
		get
		{
			if (null == m_fxAnimation)
				m_fxAnimation = GetComponentInChildren<PFXAnimation>();
			return m_fxAnimation;
		}
	}

	public override void Awake()
	{
		base.Awake();
		fxAnimation.cbEvents[0] = OnAniEnd;
	}

	public void OnAniEnd()
	{
        gameObject.SetActive(false);
	}
}
