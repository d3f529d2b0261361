// World-map popups tapped as the player's `click` from the intro: the heart, strawberry and item shops and the store's answer
// (unpaid unless the test pays), the event rewards handed out on the map, and Exit Game's Facebook share.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class MapPopupTests : SceneTest
{
	const string HUD = "UI Root (2D)/Panel (HUD)/HUD/";
	const string SHOP = "Item Shop(Clone)/";

	static PUserManager User { get { return GSingletonMono<PUserManager>.Inst; } }
	static int Amount(PItemManager.E_TYPE type) { return GSingletonMono<PItemManager>.Inst.GetAmount(type); }

	public override void Dispose()
	{
		// AnswerPaid is static and outlives the test, so it is reset for the next one.
		Billing.AnswerPaid = false;
		base.Dispose();
	}

	[Fact]
	public void HeartShop_SellsHeartsForBerries_TooFewSayNotEnough()
	{
		IntroToMap(() => { User.Heart = 2; User.Berry = 25; });
		Click(HUD + "Top/Heart/More");
		// 25 berries are fewer than 60: refused, and the hearts are unchanged.
		Click("Heart Shop(Clone)/Heart 3");					// 60 berries
		Assert.NotNull(Active("NotEnough (Berry)(Clone)"));
		Assert.Equal(2, User.Heart);

		Click("NotEnough (Berry)(Clone)/Button (Close)");
		Click("Heart Shop(Clone)/Heart 1");					// 20 berries
		Assert.Equal(3, User.Heart);
		// 25 - 20 = 5, and a buy closes the shop.
		Assert.Equal(5, User.Berry);
		Assert.Null(Active("Heart Shop(Clone)"));
	}

	// the strawberry shop's buy and an IAP package's tap end unpaid with nothing granted; paid only when the test says so
	[Fact]
	public void StoreShops_TapsEndUnpaidWithNothingGranted_UnlessTheStorePays()
	{
		IntroToMap(() => User.Berry = 40);
		int unicorns = Amount(PItemManager.E_TYPE.Unicorn);
		Click(HUD + "Top/Strawberry/Shop");
		Click("Strawberry Shop(Clone)/Shop (Berry)/Berry 30");
		Click(HUD + "Right/Grid/Shop");
		Click(SHOP + "Tab (Package IAP)");
		Click(SHOP + "Package (IAP)/Grid/Package-D/Button (Add Package)");
		// Two frames let the store's answer arrive.
		EngineLoop.Frames(2);
		Assert.Equal(40, User.Berry);
		Assert.Equal(unicorns, Amount(PItemManager.E_TYPE.Unicorn));
		Assert.Null(Active(SHOP + "Package (IAP)/goCollider"));		// not waiting for the store any more

		Billing.AnswerPaid = true;
		// 40 + 30 = 70 berries, and package D's 5 unicorns are granted only now.
		Click(SHOP + "Package (IAP)/Grid/Package-D/Button (Add Package)");
		Click("Strawberry Shop(Clone)/Shop (Berry)/Berry 30");
		EngineLoop.Frames(2);
		Assert.Equal(unicorns + 5, Amount(PItemManager.E_TYPE.Unicorn));
		Assert.Equal(70, User.Berry);
	}

	// the item shop opens on boosters and its tabs switch; berries buy a booster and a package, or say NotEnough;
	// Escape closes the purchase's confirm before the shop behind it
	[Fact]
	public void ItemShop_TabsSwitch_BerriesBuyBoostersAndPackages_EscapeClosesTheConfirmFirst()
	{
		IntroToMap(() => User.Berry = 63);
		int bombs = Amount(PItemManager.E_TYPE.Bomb), moves = Amount(PItemManager.E_TYPE.MoveInc);
		Click(HUD + "Right/Grid/Shop");
		// 63 - 16 = 47 exactly, so Package-B at 83 is refused and Package-A at 47 leaves 0.
		Click(SHOP + "Booster/Scroll View/Grid/Booster-4/Button (Add Booster)");	// 폭탄 16 berries
		Assert.Equal(47, User.Berry);
		Assert.Equal(bombs + 1, Amount(PItemManager.E_TYPE.Bomb));

		Click(SHOP + "Tab (Package)");
		Assert.Null(Active(SHOP + "Booster"));
		Click(SHOP + "Package/Grid/Package-B/Button (Add Package)");		// 83 berries: too few
		Assert.NotNull(Active("NotEnough (Berry)(Clone)"));
		Click("NotEnough (Berry)(Clone)/Button (Close)");
		Click(SHOP + "Package/Grid/Package-A/Button (Add Package)");		// 47 berries: 3 x PetDelete, ChangePos, MoveInc
		Assert.Equal(0, User.Berry);
		Assert.Equal(moves + 3, Amount(PItemManager.E_TYPE.MoveInc));
		Assert.NotNull(Active("Confirm (ItemPurchase)(Clone)"));

		// Escape closes only the topmost popup; three frames let each press be handled.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(3);
		Assert.Null(Active("Confirm (ItemPurchase)(Clone)"));
		Assert.NotNull(Active("Item Shop(Clone)"));
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(3);
		Assert.Null(Active("Item Shop(Clone)"));
	}

	// the level-clear event's goal reached (its tenth clear) and a strawberry level cleared: on the map each reward shows
	// in turn, and Get sends it to the mail box
	[Fact]
	public void EventRewards_ShowOnTheMapInTurn_GetSendsThemToTheMailBox()
	{
		PGameEventManager events = null;
		IntroToMap(() => {
			events = GSingletonMono<PGameEventManager>.Inst;
			// LevelClear at 10 reaches the goal. IsClearStrawberry 1 is a cleared level whose
			// reward is not yet taken, and Get turns it to 2.
			events.LevelClear = 10;
			events.StrawberryClearList[0].IsClearStrawberry = 1;
		});
		const string LEVEL_CLEAR = "Event (Reward) Level Clear(Clone)/";
		Assert.Equal("Strawberry", Active(LEVEL_CLEAR + "Rewards/Reward-3/Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("10", Shown(LEVEL_CLEAR + "Rewards/Reward-3/Count"));
		Assert.Null(Active("Strawberry Level-A (Reward)(Clone)"));			// one at a time

		Click(LEVEL_CLEAR + "Button (Get)");
		// Values is a view of the dictionary, not a copy, so the Assert.Single below sees the mail
		// added after it was taken.
		var mails = GSingletonMono<PMailBoxManager>.Inst.dic.Values;
		Assert.Equal(4, mails.Count(m => PMailBoxManager.E_TYPE.E_LEVELCLEAR == m.rewardType));
		Assert.True(events.IsRewardLevelClear);

		Assert.Equal("10", Shown("Strawberry Level-A (Reward)(Clone)/Rewards/Reward-0/Count"));
		Click("Strawberry Level-A (Reward)(Clone)/Button (Get)");
		PMail berries = Assert.Single(mails, m => PMailBoxManager.E_TYPE.E_STRAWBERRYLEVEL == m.rewardType);
		Assert.Equal(10, berries.count);
		Assert.Equal(2, events.StrawberryClearList[0].IsClearStrawberry);
		Assert.DoesNotContain("Exception:", m_log.ToString());
	}

	// Exit Game's Share (Escape on the intro): logged out it asks to connect, and a cancelled log-in leaves it so;
	// with GAME_FACEBOOK_LOGIN=ok connecting says connected, and Share then says shared
	[Fact]
	public void ExitGameShare_AsksToConnectWhileLoggedOut_ConnectedItShares()
	{
		Player.Start("Intro");
		RunUntilShown(START);
		// Escape on the intro opens Exit Game.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(2);
		// The log-in's answer is read from GAME_FACEBOOK_LOGIN: cancel leaves the player logged
		// out.
		Environment.SetEnvironmentVariable("GAME_FACEBOOK_LOGIN", "cancel");
		try
		{
			Click("Exit Game(Clone)/Button (Share)");
			Click("FB Need Connection(Clone)/Button (OK)");
			Assert.Null(Active("FB Connected(Clone)"));

			Environment.SetEnvironmentVariable("GAME_FACEBOOK_LOGIN", "ok");
			Click("Exit Game(Clone)/Button (Share)");
			Click("FB Need Connection(Clone)/Button (OK)");
			Click("FB Connected(Clone)/Button (OK)");
			Assert.Null(Active("FB Shared(Clone)"));
			Click("Exit Game(Clone)/Button (Share)");
			Click("FB Shared(Clone)/Button (OK)");
			Assert.Null(Active("FB Shared(Clone)"));
			Assert.DoesNotContain("Exception:", m_log.ToString());
		}
		finally
		{
			// Both the variable and the static access token outlive the test, so they are cleared
			// even when an assert fails.
			Environment.SetEnvironmentVariable("GAME_FACEBOOK_LOGIN", null);
			typeof(Facebook.Unity.FB).GetField("s_accessToken", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);	// logged out
		}
	}
}
