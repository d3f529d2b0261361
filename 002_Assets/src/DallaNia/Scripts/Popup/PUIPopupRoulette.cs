/*
 * Roulette popup that charges 10 clover per spin, picks a random roulette entry and plays its
 * animation trigger. When the animation-end event fires, the result popup is shown, a spin is
 * counted toward quests and any item is mailed. isPlayAnimation blocks both closing and another
 * spin while the animation plays.
 */
using UnityEngine;


public class PUIPopupRoulette : PUIBase
{
	private Animator m_animator;
	private PAnimationEvent m_aniEvent;
	public Animator animator
	{
		get 
		{
			if (null == m_animator)
			{
				m_animator = GetComponentInChildren<Animator>();
			}
			return m_animator;
		}
	}
	public PAnimationEvent aniEvent
	{
		get 
		{
			if (null == m_aniEvent)
			{
				m_aniEvent = GetComponentInChildren<PAnimationEvent>();
				// The end callback is hooked up only on the first lookup; Awake reads this
				// property, so it is wired at startup.
				m_aniEvent.cbEnd = OnEndAnimation;
			}
			return m_aniEvent;
		}
	}

	public UILabel spinClover;

	PRoulette picked;
	bool isPlayAnimation = false;


	//Override
	public override void Awake()
	{
		base.Awake();
		aniEvent.enabled = true;
	}
	public override void OnEnable()
	{
		base.OnEnable();

		// The shown cost matches the 10 clover taken in OnSpin.
		spinClover.text = string.Format ("[b]-{0}[/b]", 10);
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

#region UI Event Listener
	public void OnClose()
	{
		if (isPlayAnimation)
		{
			return;
		}
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupRoulette.gameObject.SetActive(false);
	}
	public void OnSpin()
	{
		if (isPlayAnimation)
		{
			return;
		}

		// With 10 clover a spin leaves 0; with 9 the not-enough-clover popup opens and nothing is
		// charged.
		if (10 <= GSingletonMono<PUserManager>.Inst.Clover)
		{
			GSingletonMono<PUserManager>.Inst.Clover -= 10;
			PlayAni();
		}
		else
		{
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughClover.gameObject.SetActive(true);
		}
	}
#endregion

	void PlayAni()
	{
		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Roulette (Spin)");
		isPlayAnimation = true;
		// The pick is kept in a field because ShowResult reads it only after the animation ends.
		picked = GSingletonMono<PCsvManager>.Inst.csvRoulette.GetRandom();
		animator.SetTrigger(picked.ani);
	}
	void OnEndAnimation()
	{
		isPlayAnimation = false;
		ShowResult();
	}
	void ShowResult()
	{
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupRouletteResult.gameObject.SetActive(true);
		string localDesc = picked.desc;
		switch (Localization.language)
		{
			case "Korean":
				localDesc = picked.kr;
				break;
			case "Japanese":
				localDesc = picked.jp;
				break;
			case "Chinese":
				localDesc = picked.cn;
				break;
			case "Portuguese":
				localDesc = picked.br;
				break;
			case "Thai":
				localDesc = picked.thai;
				break;
			// Any language not listed falls back to the English text.
			default:
				localDesc = picked.en;
				break;
		}
		// The first argument is true only when the entry's count is above zero.
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupRouletteResult.Init(0 < picked.count, picked.type, localDesc, picked.count);

		// Every finished spin counts toward quests, even one with no item.
		GSingletonMono<PQuestManager>.Inst.AddCount("Contents", "Spin", 1);
		// An entry of type Total sends nothing to the mailbox.
		if (PItemManager.E_TYPE.Total == picked.type)
		{
			return;
		}
		RewardToMailBox();
	}
	void RewardToMailBox()
	{
		GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_ROULETTE, picked.type, picked.count);
	}
}
