// The game's service wrappers over the device/store stand-ins: a berry purchase (unpaid unless the test pays),
// saving to and loading from the cloud file, the Tapjoy currency balance, kept notifications and achievements.
using System;
using System.IO;
using TapjoyUnity;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class ServiceTests : GameTest
{
	public ServiceTests()
	{
		// what the Map scene holds for the popups: their two parents; the scene's event manager with no strawberry levels
		PrefabView.Spawn(PrefabView.Build("Panel (Popup)/Popup :\nPanel (Popup upper)/Popup :", "UI Root (2D)"));
		GSingletonMono<PGameEventManager>.Inst.StrawberryClearList = new StraweberryClear[0];
	}

	public override void Dispose()
	{
		Billing.AnswerPaid = false;
		LocalUser.SetSignedIn(false);
		base.Dispose();
	}

	static PUserManager User { get { return GSingletonMono<PUserManager>.Inst; } }

	[Fact]
	public void BerryShop_PurchaseIsUnpaidUnlessTheTestPays()
	{
		PUIPopupStrawberryShop popup = GSingletonMono<PWorldMapUIManager>.Inst.uiPoupStrawberryShop;
		popup.gameObject.SetActive(true);
		PUIShopBerry shop = popup.uiShopBerry;
		Assert.Equal("\u20a93,000", shop.lbPrice10.text);
		Assert.Equal("\u20a927,900", shop.lbPrice120.text);

		User.Berry = 40;
		shop.OnBuy10();
		Assert.True(shop.goCollider.activeSelf);	// waiting for the store
		EngineLoop.Frames(2);
		Assert.False(shop.goCollider.activeSelf);
		Assert.Equal(40, User.Berry);

		Billing.AnswerPaid = true;
		shop.OnBuy30();
		EngineLoop.Frames(2);
		Assert.Equal(70, User.Berry);
		Assert.False(shop.goCollider.activeSelf);
	}

	[Fact]
	public void CloudSave_StoresEveryManagersKeysAndTheirLoadBringsThemBack()
	{
		PStorage storage = GSingletonMono<PStorage>.Inst;
		storage.Load();	// as the intro does
		Assert.False(storage.SaveCloud(null));	// not signed in: no cloud

		LocalUser.SetSignedIn(true);
		User.Berry = 77;
		User.MyLanguage = "Korean";
		GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Bomb, 4);
		int bombs = GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Bomb);

		bool? saved = null;
		Assert.True(storage.SaveCloud(ok => saved = ok));
		EngineLoop.Frames(2);
		Assert.True(saved);
		var file = PlayerPrefs.ReadFile(Path.Combine(m_dir, "cloud.txt"));
		foreach (string key in new[] { "pvz_usr_berry", "pvz_usr_m_nWorldmapID", "pvz_btz_activity", "pvz_item_m_nAmount", "pvz_lab_listStatus",
			"pvz_quest_dic", "pvz_shop_listVipStatus", "pvz_mail_seq", "pvz_tutorial" })
			Assert.True(file.ContainsKey(key), key);

		User.Berry = 5;
		User.MyLanguage = "English";
		GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Bomb, 1);

		// what PStorage.LoadCloud does, for the managers that need no world map: synchronise, then load from the cloud
		VELROBEXCloudServiceManager cloud = GSingletonMono<VELROBEXCloudServiceManager>.Inst;
		bool? synced = null;
		cloud.callbackSynchronise = ok => synced = ok;
		cloud.Init();
		cloud.isEnabledCloudService = true;
		cloud.Synchronise();
		EngineLoop.Frames(2);
		Assert.True(synced);
		User.Load(true);
		GSingletonMono<PItemManager>.Inst.Load(true);
		Assert.Equal(PConfig.LAB_NODE_COUNT, cloud.GetList("pvz_lab_listStatus").Count);
		cloud.isEnabledCloudService = false;

		Assert.Equal(77, User.Berry);
		Assert.Equal("Korean", User.MyLanguage);
		Assert.Equal(bombs, GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Bomb));
	}

	[Fact]
	public void TapJoy_BalanceFollowsAwardAndSpend()
	{
		GTapJoyManager tapjoy = GSingletonMono<GTapJoyManager>.Inst;
		bool? connectError = null;
		tapjoy.InitSDK("TAPJOY_SDK_KEY", error => connectError = error);
		Assert.True(tapjoy.connected);
		Assert.NotEqual(true, connectError);
		Tapjoy.GetCurrencyBalance();	// the balance kept by the SDK stand-in

		int before = tapjoy.currencyBalance;
		tapjoy.AwardCurrency(25);
		Assert.Equal(before + 25, tapjoy.currencyBalance);
		Assert.False(tapjoy.reqCurrency);

		tapjoy.SpendCurrency(10);
		Assert.Equal(before + 15, tapjoy.currencyBalance);
	}

	[Fact]
	public void Notifications_AndAchievements_AreKeptAndPrinted()
	{
		VELROBEXNotificationManager notification = GSingletonMono<VELROBEXNotificationManager>.Inst;
		string id = notification.Add(string.Empty, string.Empty, "Lab", "Lab done", "Get it", string.Empty, 3600);
		Assert.Contains(id, NotificationService.Describe());
		notification.Remove(id);
		Assert.DoesNotContain(id, NotificationService.Describe());

		VELROBEXGameServicesManager services = GSingletonMono<VELROBEXGameServicesManager>.Inst;
		Assert.False(services.authenticated);
		LocalUser.SetSignedIn(true);
		services.ReportProgressWithGlobalID("test_achievement", 1, null);
		services.ReportScoreWithGlobalID("Leardboard", 1234, null);
		services.LoadAchievements(null);
		Assert.Equal(100.0, services.FindAchievement("test_achievement").PercentageCompleted);
		Assert.Contains("test_achievement 100%", GameServices.Describe());
		Assert.Contains("Leardboard 1234", GameServices.Describe());
	}
}
