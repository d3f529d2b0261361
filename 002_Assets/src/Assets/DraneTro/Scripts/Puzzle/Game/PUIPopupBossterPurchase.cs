/*
 * In-game popup that sells one booster type for berries. Setting type fills the labels from the
 * Booster csv row. OnBuy reads the row again, checks the berry balance, deducts the price, adds
 * the booster count to the item manager and refreshes the linked item slot. While active, the
 * popup registers with the escape manager.
 */
using UnityEngine;

// 인게임 부스터 구매 : 베리로 부스터를 사서 슬롯에 넣는다 (가격과 수량은 Booster.csv)
public class PUIPopupBossterPurchase : PUIBase
{
	public UILabel uiLabelName;
	public UILabel uiLabelCount;
	public UILabel uiLabelBerry;

	PUIItemSlot m_uiItemSlot;
	public PUIItemSlot uiItemSlot {
		get { return m_uiItemSlot; }
		set { m_uiItemSlot = value; }
	}

	/// <summary>
	/// The type starts as Total; the labels change only when a caller assigns type.
	/// </summary>
	PItemManager.E_TYPE m_eType = PItemManager.E_TYPE.Total;
	public PItemManager.E_TYPE type {
		get { return m_eType; }
		set
		{
			m_eType = value;

			PBooster booster = GSingletonMono<PCsvManager>.Inst.csvBooster.Get(value);
			// With no csv row the labels keep their previous text, even though m_eType has already
			// changed.
			if (null == booster)
				return;

			uiLabelName.text = booster.name;
			uiLabelCount.text = string.Format("x{0}", booster.count);
			uiLabelBerry.text = booster.price.ToString();
		}
	}

	#region MonoBehaviour
	public override void OnEnable()
	{
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	#endregion

	#region Input
	public void OnBuy()
	{
		PBooster booster = GSingletonMono<PCsvManager>.Inst.csvBooster.Get(type);
		if (null == booster)
		{
			// With no csv row for the type, the popup closes without charging.
			OnClose();
			return;
		}

		int nBerry = GSingletonMono<PUserManager>.Inst.Berry;
		// With 30 berries and a price of 50, the shortage popup shows 30 and 20 (diff -20), and
		// this popup stays open.
		if (nBerry < booster.price)
		{
			GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.gameObject.SetActive(true);
			GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.Init(nBerry, nBerry - booster.price);
			return;
		}

		// The price is deducted before the boosters are added.
		GSingletonMono<PUserManager>.Inst.Berry -= booster.price;
		GSingletonMono<PItemManager>.Inst.Add(type, booster.count);

		if (null != uiItemSlot)
			uiItemSlot.UpdateAmount();

		OnClose();
	}

	public void OnClose()
	{
		gameObject.SetActive(false);
	}
	#endregion
}
