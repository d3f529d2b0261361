// World-map popup of the nut exchange, driven through its own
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
