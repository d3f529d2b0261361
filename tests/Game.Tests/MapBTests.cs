// World-map popups of the shops, daily gift, lab, battle zone, mail box and nut exchange, driven through their own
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

	static Dictionary<string, string> Row(params string[] kv)
	{
		var d = new Dictionary<string, string>();
		for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
		return d;
	}

	[Fact]
	public void DailyGift_TakingTodaysGiftSendsItsRewardToTheMailBox()
	{
		PDailyGiftCsv csv = GSingletonMono<PCsvManager>.Inst.csvDailyGift;
		if (null == csv.Get(0))
			csv.OnCallback(Row("desc", "십자로켓", "descEn", "Cross", "item", "Booster-3", "itemQty", "2", "percentage", "100", "clover", "3", "remainTime", "30"));
		User.Clover = 100;

		PUIPopupDailyGift popup = UI.uiPopupDailyGift;
		popup.gameObject.SetActive(true);
		Assert.Single(User.listDailyGiftStatus);						// today's gift
		PDailyGiftStatus status = User.listDailyGiftStatus[0];
		PDailyGift gift = csv.Get(status.csvSeq);

		PUIPopupDailyGiftNode[] nodes = popup.grid.GetComponentsInChildren<PUIPopupDailyGiftNode>();
		Assert.Equal(PUIPopupDailyGift.DAY_COUNT, nodes.Length);
		Assert.True(nodes[1].tmLock.activeSelf);						// tomorrow
		if (nodes[0].btnClover.activeSelf)
		{
			Click(nodes[0], "Gift Release/Button (GetItem) ByClover");	// skip the wait with clovers
			Assert.Equal(100 - gift.clover, User.Clover);
		}
		Assert.True(nodes[0].btnFree.activeSelf);
		Click(nodes[0], "Gift Release/Button (GetItem) Free");

		Assert.True(status.rewarded);
		PMail mail = Assert.Single(GSingletonMono<PMailBoxManager>.Inst.dic.Values);
		Assert.Equal(PMailBoxManager.E_TYPE.E_DAILY_GIFT, mail.rewardType);
		Assert.Equal(gift.itemType, mail.itemType);
		Assert.Equal(gift.count, mail.count);

		popup.OnClose();
		popup.gameObject.SetActive(true);								// the same day: no second gift
		Assert.Single(User.listDailyGiftStatus);
		Assert.True(popup.grid.GetComponentsInChildren<PUIPopupDailyGiftNode>()[0].tmRecved.activeSelf);
	}

	[Fact]
	public void Lab_RetryingAFailedSlotStartsItAgainInTheLabManager()
	{
		PLabCsv csv = GSingletonMono<PCsvManager>.Inst.csvLab;
		for (int i = 0; i < PConfig.LAB_NODE_COUNT; ++i)
			if (null == csv.Get(i))
				csv.OnCallback(Row("prefab", "Booster-0", "desc", "헬기", "descEn", "Heli", "count", "1", "min", "10", "clover", "3", "lv", "1", "percentage", "50"));
		PLabManager lab = GSingletonMono<PLabManager>.Inst;
		lab.SetStatus(2, PLabStatus.E_TYPE.FAIL);

		PUIPopupLab popup = UI.uiPopupLab;
		popup.gameObject.SetActive(true);
		EngineLoop.Frames(1);
		PUIPopupLabNode[] nodes = popup.grid.GetComponentsInChildren<PUIPopupLabNode>();
		Assert.Equal(PConfig.LAB_NODE_COUNT, nodes.Length);
		Assert.True(nodes[2].transform.Find("Release/Laboratory (Fail)").gameObject.activeSelf);

		Click(nodes[2], "Release/Laboratory (Fail)/Button (Retry)");
		Assert.Equal(PLabStatus.E_TYPE.PENDING, lab.Get(2).type);
		Assert.InRange(lab.GetRemainSeconds(2), 1, csv.Get(2).min * 60);
	}

	[Fact]
	public void BattleZone_StartingABattleSpendsCloversAndPutsTheManagerInPlay()
	{
		PBattleZoneManager bz = GSingletonMono<PBattleZoneManager>.Inst;
		User.Clover = PConfig.BATTLEZONE_START_BY_CLOVER - 1;
		PUIPopupBattleZone popup = UI.uiPopupBattleZone;
		popup.gameObject.SetActive(true);

		popup.OnStart();
		Assert.False(bz.IsPlay);
		Assert.True(UI.uiPopupNotEnoughClover.gameObject.activeSelf);

		User.Clover += 1 + PConfig.BATTLEZONE_ACITIVTY_INC_BY_CLOVER;
		popup.OnStart();
		Assert.True(bz.IsPlay);
		Assert.Equal(PConfig.BATTLEZONE_ACITIVTY_INC_BY_CLOVER, User.Clover);
		Assert.Equal("20:01", bz.GetRemainBattleTime());
		Assert.False(popup.btnStart.activeSelf);

		bz.activity = 3;
		popup.OnActivity();
		Assert.Equal(4, bz.activity);
		Assert.Equal(0, User.Clover);
	}

	[Fact]
	public void MailBox_ReceivingAMailGivesItsRewardAndRemovesIt()
	{
		PMailBoxManager mails = GSingletonMono<PMailBoxManager>.Inst;
		mails.Add(PMailBoxManager.E_TYPE.E_QUEST, PItemManager.E_TYPE.Berry, 7);
		mails.Add(PMailBoxManager.E_TYPE.E_LAB, PItemManager.E_TYPE.Unicorn, 2);
		User.Berry = 1;

		PUIPopupMailBox popup = UI.uiPopupMailBox;
		popup.gameObject.SetActive(true);
		PUIPopupMailBoxNode[] nodes = popup.grid.GetComponentsInChildren<PUIPopupMailBoxNode>();
		Assert.Equal(2, nodes.Length);
		Assert.False(popup.goEmpty.activeSelf);

		nodes[0].OnGet();
		Assert.Equal(8, User.Berry);
		Assert.Single(mails.dic);
		UI.uiPopupMailBoxConfirm.OnClose();								// the list follows
		Assert.Single(popup.grid.GetComponentsInChildren<PUIPopupMailBoxNode>());

		popup.OnGetAll();
		Assert.Empty(mails.dic);
		Assert.Equal(2, GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Unicorn));
		Assert.True(popup.goEmpty.activeSelf);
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
