// World-map popups of the shops and nut exchange, driven through their own
// handlers (the methods their buttons call) to what they change in the managers.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class MapBTests : GameTest
{
	public MapBTests()
	{
		// what the Map scene holds for the popups: their two parents
		PrefabView.Spawn(PrefabView.Build("Panel (Popup)/Popup :\nPanel (Popup upper)/Popup :", "UI Root (2D)"));
	}

	static PWorldMapUIManager UI { get { return GSingletonMono<PWorldMapUIManager>.Inst; } }
	static PUserManager User { get { return GSingletonMono<PUserManager>.Inst; } }

	static void Click(Component popup, string path)
	{
		Transform tm = popup.transform.Find(path);
		Assert.NotNull(tm);
		EventDelegate.Execute(tm.GetComponent<UIEventTrigger>().onClick);
	}

	[Fact]
	public void ItemShop_BoosterAndPackageBoughtWithBerriesMoveBerriesAndItems()
	{
		User.Berry = 57;
		PUIPopupItemShop shop = UI.uiPopupItemShop;
		shop.gameObject.SetActive(true);
		int bombs = GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Bomb);

		Click(shop, "Booster/Scroll View/Grid/Booster-4/Button (Add Booster)");	// 폭탄 16 berries
		Assert.Equal(41, User.Berry);
		Assert.Equal(bombs + 1, GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Bomb));

		shop.OnTabPackage();
		Assert.False(shop.uiShopBooster.gameObject.activeSelf);
		Click(shop, "Package/Grid/Package-B/Button (Add Package)");		// 83 berries: too few
		Assert.True(UI.uiPopupNotEnoughBerry.gameObject.activeSelf);
		Assert.Equal(41, User.Berry);

		UI.uiPopupNotEnoughBerry.OnClose();
		User.Berry += 6;
		Click(shop, "Package/Grid/Package-A/Button (Add Package)");		// 47 berries: 3 x PetDelete, ChangePos, MoveInc
		Assert.Equal(0, User.Berry);
		Assert.Equal(3, GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.MoveInc));
		Assert.True(UI.uiPopupConfirmItemPurchase.gameObject.activeSelf);
	}

	[Fact]
	public void ConfirmPurchase_EscapeClosesTheConfirmBeforeTheShopBehindIt()
	{
		User.Berry = 100;
		PUIPopupItemShop shop = UI.uiPopupItemShop;
		shop.gameObject.SetActive(true);
		shop.OnTabPackage();
		Click(shop, "Package/Grid/Package-A/Button (Add Package)");
		Assert.True(UI.uiPopupConfirmItemPurchase.gameObject.activeSelf);

		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(3);
		Assert.False(UI.uiPopupConfirmItemPurchase.gameObject.activeSelf);
		Assert.True(shop.gameObject.activeSelf);

		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(3);
		Assert.False(shop.gameObject.activeSelf);
	}

	[Fact]
	public void NutExchange_TooFewNutsWarnsAndEnoughSendsBerriesToTheMailBox()
	{
		User.Chestnut = 10;
		NutExchange exchange = UI.uiPopupExchange;
		exchange.gameObject.SetActive(true);

		exchange.Btn12();
		Assert.True(UI.uiPopupNotenoughNut.gameObject.activeSelf);
		Assert.Equal("10", UI.uiPopupNotenoughNut.lbMyNut.text);
		Assert.Equal(10, User.Chestnut);
		Assert.Empty(GSingletonMono<PMailBoxManager>.Inst.dic);

		UI.uiPopupNotenoughNut.OnClose();
		exchange.Btn6();
		Assert.Equal(4, User.Chestnut);
		PMail mail = Assert.Single(GSingletonMono<PMailBoxManager>.Inst.dic.Values);
		Assert.Equal(PItemManager.E_TYPE.Berry, mail.itemType);
		Assert.Equal(3, mail.count);
		Assert.True(UI.uiPopupGetNutAlert.gameObject.activeSelf);
		Assert.Equal("3", UI.uiPopupGetNutAlert.lbBerry.text);
	}
}
