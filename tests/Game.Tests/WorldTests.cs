// The rest of the world through the player's scenes, by taps and drags as the player makes them: levels 11 and 12 (time
// bombs, a zombie that fires), world 2 behind "End of world", the world navi, the battle zone at level 21 and MaxLevelClear
// at the last clear; the map's chestnut exchange, Tapjoy coins and test panel; the intro's loading bar and AdColony ids.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
	static PWorldMapManager WorldMap { get { return GSingletonMono<PWorldMapManager>.Inst; } }
	static PWorldMapUIManager UI { get { return GSingletonMono<PWorldMapUIManager>.Inst; } }
	static PUserManager User { get { return GSingletonMono<PUserManager>.Inst; } }
	static PPlayManager Play { get { return GSingletonMono<PPlayManager>.Inst; } }
	static PBlockManager Board { get { return GSingletonMono<PBlockManager>.Inst; } }

	const string NODE = PlayTests.NODE;
	const string NAVI = "UI Root (2D)/Panel (HUD)/HUD/Right/Grid/WorldNavi";
	const string TEST_PANEL = "UI Root (2D)/Panel (Test)/TestEditLevel/";

	public WorldTests()
	{
		// A fixed seed makes the boards and the swaps repeat from run to run.
		Random.InitState(5);
	}

	// the level's node on the map, then its popup's Play; the board settles
	static void OpenLevel(int world, int level)
	{
		PlayTests.EnterLevel(level, world);
		PlayTests.RunUntilSettled();
	}

	// swaps for the mission until Level Clear, then its Close back to the map
	static void PlayToClear()
	{
		// At most 30 swaps, so a board that never clears ends the loop and the assert below fails.
		for (int swaps = 0; PPlayManager.E_STATE.Idle == Play.state && swaps < 30; swaps++)
			PlayTests.Swap(true);
		Assert.NotNull(Active("Level Clear(Clone)"));
		Click("Level Clear(Clone)/Button (Close)");
		EngineLoop.Frames(5);
	}

	static PBlockTimeBomb[] TimeBombs()
	{
		return Active("UI Root (2D)/Panel (Slot)").GetComponentsInChildren<PBlockTimeBomb>();
	}

	[Fact]
	public void Level11_ItsTimeBombsCountDownAtEachSwap_AndItIsClearedBySwaps()
	{
		// The stage index counts cleared levels: 10 makes level 11 the one to play, and its clear
		// moves it to 11.
		IntroToMap(() => WorldMap.nowStageIndex = 10);
		OpenLevel(1, 11);
		// Counts are keyed by the bomb objects, so after a swap only bombs that existed before are
		// compared.
		Dictionary<PBlockTimeBomb, int> counts = TimeBombs().ToDictionary(b => b, b => int.Parse(b.uiLabelCount.text));
		Assert.NotEmpty(counts);

		PlayTests.Swap();
		// A swap may remove bombs or add new ones; First picks one that was there before.
		PBlockTimeBomb bomb = TimeBombs().First(counts.ContainsKey);
		// One swap lowers its count by one, e.g. "5" becomes "4".
		Assert.Equal((counts[bomb] - 1).ToString(), bomb.uiLabelCount.text);

		PlayToClear();
		Assert.Equal(11, WorldMap.nowStageIndex);
		Assert.DoesNotContain("Exception", m_log.ToString());
	}

	// zombie 2 fires its skull at a pet, which starts turning; level 12 cleared, the last of world 1, opens End of world,
	// whose Next moves to world 2; the HUD's world navi goes back to world 1 and on to world 2
	[Fact]
	public void Level12_AZombieInfectsAPet_ItsClearLeadsToWorld2_AndTheNaviSwitchesWorlds()
	{
		IntroToMap(() => WorldMap.nowStageIndex = 11);
		OpenLevel(1, 12);
		// Swaps stop once any pet has started turning, at most 10 swaps.
		for (int swaps = 0; swaps < 10 && !Board.slots.Any(s => null != s && null != s.item && null != s.item.changeProgress); swaps++)
			PlayTests.Swap();
		Assert.Contains(Board.slots, s => null != s && null != s.item && null != s.item.changeProgress);

		PlayToClear();
		RunUntilShown("End of world(Clone)/Button (Next)");
		Click("End of world(Clone)/Button (Next)");
		// World 2 opens at level 13, with the navi marker on that node.
		Assert.NotNull(RunUntilShown(string.Format(NODE, 2, 13) + "/Navi(Clone)", 10));

		Click(NAVI);
		Click("Worldmap Navi(Clone)/1");
		Assert.NotNull(RunUntilShown(string.Format(NODE, 1, 12), 10));
		// Only the shown world's nodes exist, so world 2's node is gone while world 1 shows.
		Assert.Null(Active(string.Format(NODE, 2, 13)));
		Click(NAVI);
		Click("Worldmap Navi(Clone)/2");
		Assert.NotNull(RunUntilShown(string.Format(NODE, 2, 13), 10));
		Assert.DoesNotContain("Exception", m_log.ToString());
	}

	// level 21 reached: the battle zone's notice, whose Open opens it; level 21, the last of the last world,
	// cleared: MaxLevelClear
	[Fact]
	public void Level21_ReachedOpensTheBattleZone_AndItsClearShowsMaxLevelClear()
	{
		IntroToMap(() => { WorldMap.nowStageIndex = 20; PLabManager.Inst.isOpenPopup = true; });	// the lab's notice was seen at its level
		// With index 20, End of world is already up when the map opens.
		Click("End of world(Clone)/Button (Next)");
		EngineLoop.Frames(3);
		Assert.True(UI.uiPopupNotification.gameObject.activeSelf);
		Assert.Equal(Localization.Get("PopBattle_open"), UI.uiPopupNotification.uiLabelMsg.text);
		Click("HUD Activity (Notification)(Clone)/Button (Open)");
		Click("Tutorial-21-BattleZone(Clone)/Button (Skip)");
		Click("BattleZone(Clone)/Button (Close)");

		OpenLevel(2, 21);
		PlayToClear();
		RunUntilShown("Level (MaxLevelClear)(Clone)/Button (Confirm)");
		Click("Level (MaxLevelClear)(Clone)/Button (Confirm)");
		Assert.False(UI.uiPopupLevelMaxClear.gameObject.activeSelf);
		Assert.DoesNotContain("Exception", m_log.ToString());
	}

	[Fact]
	public void Exchange_TooFewChestnutsSaysNotEnough_EnoughSendsBerriesToTheMailBox()
	{
		// 10 chestnuts: fewer than Btn12 asks for, enough for Btn6.
		IntroToMap(() => User.Chestnut = 10);
		Click("UI Root (2D)/Panel (HUD)/HUD/Right/Grid/Exchange");
		Click("Exchange(Clone)/Btn12");
		Assert.Equal("10", Shown("NotEnough (Nut)(Clone)/Label (MyNut)"));
		Assert.Equal(10, User.Chestnut);
		Assert.Empty(GSingletonMono<PMailBoxManager>.Inst.dic);

		Click("NotEnough (Nut)(Clone)/Button (OK)");
		Click("Exchange(Clone)/Btn6");
		// Btn6 takes 6 chestnuts, 10 → 4, and mails 3 berries.
		Assert.Equal(4, User.Chestnut);
		PMail mail = Assert.Single(GSingletonMono<PMailBoxManager>.Inst.dic.Values);
		Assert.Equal(PItemManager.E_TYPE.Berry, mail.itemType);
		Assert.Equal(3, mail.count);
		Assert.Equal("3", Shown("Check MailBox for Exchange(Clone)/Label (Berry)"));
		Click("Check MailBox for Exchange(Clone)/Button (OK)");
		Assert.False(UI.uiPopupGetNutAlert.gameObject.activeSelf);
	}

	[Fact]
	public void TCoin_ShowsTheTapjoyBalance_AndItsTapOpensTheOfferwall()
	{
		IntroToMap();
		GTapJoyManager tapjoy = GSingletonMono<GTapJoyManager>.Inst;
		tapjoy.AddPlacement("OfferWall");		// as the intro's connection does; the stand-in keeps the connection of an earlier test
		tapjoy.AwardCurrency(1200);
		EngineLoop.Frames(2);
		Assert.InRange(tapjoy.currencyBalance, 1200, int.MaxValue);		// the stand-in's balance lasts the process
		// "n0" adds group separators under the current culture, e.g. 1200 → "1,200".
		Assert.Equal(tapjoy.currencyBalance.ToString("n0"), Shown("UI Root (2D)/Panel (HUD)/HUD/Top/TCoin/Label (Count)"));

		Click("UI Root (2D)/Panel (HUD)/HUD/Top/TCoin");
		Assert.Contains("placement 'OfferWall' shown", m_log.ToString());
	}

	[Fact]
	public void TestPanel_AddsAHeartAnd50Berries_ClearsTheCurrentLevel_AndOpensTheStorePage()
	{
		IntroToMap();
		int hearts = User.Heart, berries = User.Berry;
		Click(TEST_PANEL + "Heart");
		Click(TEST_PANEL + "Berry");
		Assert.Equal(hearts + 1, User.Heart);
		Assert.Equal(berries + 50, User.Berry);

		Click(TEST_PANEL + "Clear Level");
		// From a fresh start, clearing level 1 moves the index 0 → 1.
		Assert.Equal(1, WorldMap.nowStageIndex);
		// A clear's grade lies between 1 and 3.
		Assert.InRange(WorldMap.GetStageClearGrade(1), 1, 3);
		Assert.NotNull(RunUntilShown(string.Format(NODE, 1, 2) + "/Navi(Clone)"));

		Click(TEST_PANEL + "Review");
		// The store page's URL ends in the app's identifier.
		Assert.EndsWith(Application.identifier, Application.lastOpenedURL);
	}

	[Fact]
	public void Intro_TheLoadingBarFillsFrom0_AndAdColonyGetsItsIds()
	{
		Player.Start("Intro");
		// Read right after Start, before any frame has run the loading.
		Assert.Equal(0f, Active("UI Root (2D)/Panel (Intro)/Loading/Bar").GetComponent<UIProgressBar>().value);
		Assert.Equal("YOUR_ADCOLONY_APP_ID", GSingletonMono<AdcolonyManager>.Inst.uIDAppID);
		Assert.Equal("YOUR_ADCOLONY_ZONE_ID_1", GSingletonMono<AdcolonyManager>.Inst.uIDZoneID_1);

		RunUntilShown(START);
		Assert.Equal(1f, Active("UI Root (2D)/Panel (Intro)/Loading/Bar").GetComponent<UIProgressBar>().value);
	}
}
