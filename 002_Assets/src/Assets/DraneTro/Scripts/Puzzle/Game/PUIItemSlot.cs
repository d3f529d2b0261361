/*
 * A booster button on the game HUD. Setting type swaps in the booster's icon and shows either its
 * owned count or a buy marker, or locks the slot when the booster table has no entry. A click is
 * accepted only while play is idle. It uses the move booster at once, sends other boosters to the
 * choice popup, or opens the purchase popup when none are owned. Those popups receive this slot so
 * they can refresh its count afterwards.
 */
using UnityEngine;

public class PUIItemSlot : PUIBase
{
	// 인스펙터
	public GameObject goAmount;
	public GameObject goBuy;
	public GameObject goLock;
	public UILabel uiLabelAmount;
	public Collider colliderButton;

	// 변수
	GameObject m_goIcon;
	PItemManager.E_TYPE m_eType = PItemManager.E_TYPE.Total;

	// 프로퍼티
	public PItemManager.E_TYPE type
	{
		set
		{
			// The previous icon is destroyed first, so assigning type again does not stack icons.
			if (null != m_goIcon)
				Destroy(m_goIcon);

			m_eType = value;

			PBooster booster = GSingletonMono<PCsvManager>.Inst.csvBooster.Get(value);
			// A null entry from the booster table makes the slot locked and unclickable.
			if (booster != null)
			{
				colliderButton.enabled = true;
				goLock.SetActive(false);
				UpdateAmount();

				m_goIcon = Instantiate(Resources.Load("Prefabs/Booster/" + booster.prefab)) as GameObject;
				Transform tm = m_goIcon.transform;
				tm.parent = transform;
				tm.localPosition = Vector3.zero;
				tm.localRotation = Quaternion.identity;
				tm.localScale = Vector3.one;
			}
			else
			{
				colliderButton.enabled = false;
				goAmount.SetActive(false);
				goBuy.SetActive(false);
				goLock.SetActive(true);
			}
		}
	}

	// 버튼 인풋
	public void OnClickItem()
	{
		if (GSingletonMono<PPlayManager>.Inst.state != PPlayManager.E_STATE.Idle)
			return;

		// A click on any slot while the choice popup is open only closes that popup.
		if (GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.gameObject.activeSelf)
		{
			GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.OnClickClose();
		}
		else
		{
			if (0 < GSingletonMono<PItemManager>.Inst.GetAmount(m_eType))
			{
				// The move booster needs no board target, so it is spent here instead of going
				// through the choice popup.
				if (m_eType == PItemManager.E_TYPE.MoveInc)
				{
					PFXBoosterMoveInc.Create();
					GSingletonMono<PItemManager>.Inst.Use(m_eType);
					UpdateAmount();
				}
				else
				{
					GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.type = m_eType;
					GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.uiItemSlot = this;
					GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.gameObject.SetActive(true);
				}
			}
			else
			{
				GSingletonMono<PUIManager>.Inst.uiPopupBossterPurchase.uiItemSlot = this;
				GSingletonMono<PUIManager>.Inst.uiPopupBossterPurchase.type = m_eType;
				GSingletonMono<PUIManager>.Inst.uiPopupBossterPurchase.gameObject.SetActive(true);
			}
		}			
	}	

	public void UpdateAmount()
	{
		int nAmount = GSingletonMono<PItemManager>.Inst.GetAmount(m_eType);
		// A count of zero or less shows the buy marker instead of the amount.
		if (0 < nAmount)
		{
			goAmount.SetActive(true);
			goBuy.SetActive(false);
		}
		else
		{
			goAmount.SetActive(false);
			goBuy.SetActive(true);
		}
		uiLabelAmount.text = nAmount.ToString();
	}
}
