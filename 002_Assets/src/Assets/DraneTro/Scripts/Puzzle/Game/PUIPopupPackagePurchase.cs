/*
 * Sells one package's boosters for a discounted berry price. Init stores a 1-based package number
 * and the price. OnBuy validates the package, checks the balance, deducts the price, adds every
 * item in the package, notifies the shop manager, closes the popup and opens the purchase
 * confirmation. Init must be called before OnBuy.
 */
using UnityEngine;

// 인게임 패키지 구매 (레벨 클리어 프로모션) : 베리로 패키지의 부스터를 산다
public class PUIPopupPackagePurchase : PUIBase
{
	public UILabel uiLabelBerry;

	/// <summary>
	/// Until Init runs this is 0, which OnBuy rejects.
	/// </summary>
	int m_nPackage;
	int m_nPrice;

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

	// package : 1 부터 (PShopManager.listPackage 순서), price : 할인된 베리
	public void Init(int package, int price)
	{
		m_nPackage = package;
		m_nPrice = price;

		uiLabelBerry.text = price.ToString();
	}

	#region Input
	public void OnBuy()
	{
		// Package 1 maps to index 0; package 0, or a number past the end of the list, closes the
		// popup without charging.
		int nIndex = m_nPackage - 1;
		if (0 > nIndex || GSingletonMono<PShopManager>.Inst.listPackage.Count <= nIndex)
		{
			OnClose();
			return;
		}

		int nBerry = GSingletonMono<PUserManager>.Inst.Berry;
		// A shortfall opens the not-enough-berry popup with the missing amount, and this popup
		// stays open.
		if (nBerry < m_nPrice)
		{
			GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.gameObject.SetActive(true);
			GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.Init(nBerry, nBerry - m_nPrice);
			return;
		}

		GSingletonMono<PUserManager>.Inst.Berry -= m_nPrice;

		PPackage pack = GSingletonMono<PShopManager>.Inst.listPackage[nIndex];
		for (int i = 0; i < pack.items.Count; ++i)
		{
			PPackageItem item = pack.items[i];
			GSingletonMono<PItemManager>.Inst.Add(item.type, item.count);
		}
		// The shop manager is notified only after every item has been granted.
		GSingletonMono<PShopManager>.Inst.BuyPackageItem();

		// This popup closes first, and then the confirmation popup opens.
		OnClose();
		GSingletonMono<PUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive(true);
	}

	public void OnClose()
	{
		gameObject.SetActive(false);
	}
	#endregion
}
