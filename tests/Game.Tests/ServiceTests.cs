// The game's service wrappers over the device stand-ins: the Tapjoy currency balance, kept notifications and achievements.
using TapjoyUnity;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class ServiceTests : GameTest
{
	public override void Dispose()
	{
		LocalUser.SetSignedIn(false);
		base.Dispose();
	}

	[Fact]
	public void TapJoy_BalanceFollowsAwardAndSpend()
	{
		GTapJoyManager tapjoy = GSingletonMono<GTapJoyManager>.Inst;
		bool? connectError = null;
		tapjoy.InitSDK("TAPJOY_SDK_KEY", error => connectError = error);
		Assert.True(tapjoy.connected);
		// The callback may never run: null passes, only a reported error fails.
		Assert.NotEqual(true, connectError);
		Tapjoy.GetCurrencyBalance();	// the balance kept by the SDK stand-in

		int before = tapjoy.currencyBalance;
		tapjoy.AwardCurrency(25);
		Assert.Equal(before + 25, tapjoy.currencyBalance);
		Assert.False(tapjoy.reqCurrency);

		tapjoy.SpendCurrency(10);
		// 25 awarded and 10 spent: before + 15.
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
		Achievement found = null;
		services.LoadAchievements(error => found = services.FindAchievement("test_achievement"));	// what its callback finds
		// The progress of 1 reported above is expected back as 100 percent.
		Assert.Equal(100.0, found.PercentageCompleted);
		Assert.Contains("test_achievement 100%", GameServices.Describe());
		Assert.Contains("Leardboard 1234", GameServices.Describe());
	}
}
