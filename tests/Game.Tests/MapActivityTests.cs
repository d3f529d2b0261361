// The map's daily gift, roulette, lab, battle zone, mail box, activity notice and map tutorials, tapped through the Map
// scene as the player's `click` (HUD buttons, the booster bag, the popups' own buttons).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MapActivityTests : SceneTest
{
	/// <summary>
	/// Paths of the map HUD and of the booster bag's grid. Buttons are tapped by their full object
	/// path.
	/// </summary>
	const string HUD = "UI Root (2D)/Panel (HUD)/HUD/";
	const string BAG = "UI Root (2D)/Panel (BoosterBag)/BoosterBag/Animation/Grid/";
	const string NOT_ENOUGH_CLOVER = "NotEnough (Clover)(Clone)";

	static PUserManager User { get { return GSingletonMono<PUserManager>.Inst; } }
	static PMailBoxManager Mails { get { return GSingletonMono<PMailBoxManager>.Inst; } }

	// the user's progress: stage id is the one to play (its map index is id - 1, known to the map even past Map-1)
	static void ReachStage(int id)
	{
		PWorldMapManager map = GSingletonMono<PWorldMapManager>.Inst;
		// The stage table is private, so it is reached by reflection. If the field is renamed,
		// GetField gives null and GetValue throws here.
		var ids = (Dictionary<int, int>)typeof(PWorldMapManager).GetField("m_hashStageID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(map);
		ids[id - 1] = id;
		map.nowStageIndex = id - 1;
		// Two frames pass so the map can react to the new index; the activity notice test reads
		// its label right after this.
		EngineLoop.Frames(2);
	}

	[Fact]
	public void DailyGift_PaidInCloversOrTakenFree_RefusedTheSameDay_AndCloses()
	{
		const string DAY1 = "Daily Gift(Clone)/Grid/Daily Gift (Day)(Clone)/";
		// The clovers are set inside IntroToMap's callback, before the map is shown.
		IntroToMap(() => User.Clover = 10);
		Click(HUD + "Right/Grid/DailyGift");
		// Assert.Single both checks that exactly one gift is offered today and gives its csv row.
		PDailyGift gift = GSingletonMono<PCsvManager>.Inst.csvDailyGift.Get(Assert.Single(User.listDailyGiftStatus).csvSeq);

		// Paying in clovers takes gift.clover from the 10 set above.
		Click(DAY1 + "Gift Release/Button (GetItem) ByClover");		// no wait: paid in clovers
		Assert.Equal(10 - gift.clover, User.Clover);
		Click(DAY1 + "Gift Release/Button (GetItem) Free");
		// Taking the gift puts exactly one mail in the box, carrying the gift's item type and
		// count.
		PMail mail = Assert.Single(Mails.dic.Values);
		Assert.Equal(PMailBoxManager.E_TYPE.E_DAILY_GIFT, mail.rewardType);
		Assert.Equal(gift.itemType, mail.itemType);
		Assert.Equal(gift.count, mail.count);

		Click("Daily Gift(Clone)/Button (Close)");
		Assert.Null(Active("Daily Gift(Clone)"));
		// A second open on the same day adds no status, and the day shows as received rather than
		// released.
		Click(HUD + "Right/Grid/DailyGift");							// the same day: no second gift
		Assert.Single(User.listDailyGiftStatus);
		Assert.NotNull(Active(DAY1 + "Gift Recieved"));
		Assert.Null(Active(DAY1 + "Gift Release"));
	}

	[Fact]
	public void Roulette_SpinsForClovers_ShowsThePrizeOrTheEmptyResult_NotEnoughWithoutClovers()
	{
		const string RESULT = "Roulette (Result)(Clone)/";
		IntroToMap(() => User.Clover = 20);
		Click(HUD + "Right/Grid/Roulette");
		// The roulette's tutorial shows on the first open and is skipped here.
		Click("Tutorial-1-Roulette(Clone)/Button (Skip)");
		// The seed fixes the spin's outcome: 5 gives a prize here, while 1 below gives nothing.
		UnityEngine.Random.InitState(5);								// a prize
		Click("Roulette(Clone)/Button (Spin)");
		// Each spin costs 10 clovers: 20 becomes 10, then 0, so the third spin meets Not Enough.
		Assert.Equal(10, User.Clover);
		Assert.NotNull(RunUntilShown(RESULT + "Get Item/Label (Msg)"));
		Assert.Null(Active(RESULT + "Empty Item"));
		Assert.Equal(PMailBoxManager.E_TYPE.E_ROULETTE, Assert.Single(Mails.dic.Values).rewardType);
		Click(RESULT + "Button (Close)");

		UnityEngine.Random.InitState(1);								// nothing
		Click("Roulette(Clone)/Button (Spin)");
		Assert.NotNull(RunUntilShown(RESULT + "Empty Item"));
		Assert.Null(Active(RESULT + "Get Item"));
		// The empty result adds no mail; the box still holds only the first prize.
		Assert.Single(Mails.dic);
		Click(RESULT + "Button (Close)");

		Click("Roulette(Clone)/Button (Spin)");							// no clovers left
		Assert.NotNull(Active(NOT_ENOUGH_CLOVER));
		Click(NOT_ENOUGH_CLOVER + "/Button (Close)");
		Click("Roulette(Clone)/Button (Close)");
		Assert.Null(Active("Roulette(Clone)"));
		Assert.Equal(0, User.Clover);
	}

	[Fact]
	public void Lab_ALockedSlotAsksBeforeItsRelease_GetNowAsksForClovers_TheFinishedResearchGoesToTheMailBox()
	{
		const string SLOT = "Lab(Clone)/Grid/Lab (2)/";		// the first two slots are open from level 4
		PLabManager lab = GSingletonMono<PLabManager>.Inst;
		// Berries are exactly the unlock price, so releasing the slot leaves 0.
		IntroToMap(() => { User.Berry = PConfig.LAB_UNLOCK_BERRY; User.Clover = 10; });
		ReachStage(4);
		Click(HUD + "Top/BoosterBag");
		Click(BAG + "Lab/sub");

		Click(SLOT + "Lock/Button (LabRelease)");
		// Saying No leaves the slot locked.
		Click("Confirm (Lab) Slot Release(Clone)/Button (No)");
		Assert.Equal(PLabStatus.E_TYPE.LOCK, lab.Get(2).type);
		Click(SLOT + "Lock/Button (LabRelease)");
		Click("Confirm (Lab) Slot Release(Clone)/Button (Yes)");
		Assert.Equal(PLabStatus.E_TYPE.PENDING, lab.Get(2).type);
		Assert.Equal(0, User.Berry);

		PLab csv = GSingletonMono<PCsvManager>.Inst.csvLab.Get(2);
		Click(SLOT + "Release/Laboratory (Pending)/Button (GetNow)");
		// The question is the localized text with the lab row's English description filled in.
		Assert.Equal(string.Format(Localization.Get("PopLab_needclover"), csv.descEn), Shown("Confirm (Lab)(Clone)/Label (Msg)"));
		Click("Confirm (Lab)(Clone)/Button (Yes)");
		Assert.Equal(PLabStatus.E_TYPE.FINISH, lab.Get(2).type);
		Assert.Equal(10 - csv.clover, User.Clover);

		// One frame passes after the research finishes, before the Finish view's button is tapped.
		EngineLoop.Frame();
		Click(SLOT + "Release/Laboratory (Finish)/Button (Recieve)");
		PMail mail = Assert.Single(Mails.dic.Values);
		Assert.Equal(PMailBoxManager.E_TYPE.E_LAB, mail.rewardType);
		Assert.Equal(PItemManager.GetTypeByPrefabName(csv.prefab), mail.itemType);
		Assert.NotNull(Active("Check MailBox(Clone)"));
		Assert.Equal(PLabStatus.E_TYPE.PENDING, lab.Get(2).type);		// the next research starts

		// The failed state is set directly, then a frame passes before Retry is tapped.
		lab.SetStatus(1, PLabStatus.E_TYPE.FAIL);
		EngineLoop.Frame();
		Click("Lab(Clone)/Grid/Lab (1)/Release/Laboratory (Fail)/Button (Retry)");
		Assert.Equal(PLabStatus.E_TYPE.PENDING, lab.Get(1).type);
		Click("Lab(Clone)/Button (Close)");
		Assert.Null(Active("Lab(Clone)"));
	}

	[Fact]
	public void BattleZone_StartsForClovers_ItsResultsAreReceivedOrConfirmed_AndItCloses()
	{
		const string ZONE = "BattleZone(Clone)/";
		PBattleZoneManager bz = GSingletonMono<PBattleZoneManager>.Inst;
		// the saved results of earlier battles: one won (20 berries), one lost
		GCryptPlayerPrefs.SetList("pvz_btz_list", new List<string> { "True&True&0&Berry&20", "True&False&0&Heart&0" });
		// One clover short of the start price, so the first Start is refused and Not Enough is
		// closed.
		IntroToMap(() => User.Clover = PConfig.BATTLEZONE_START_BY_CLOVER - 1);
		ReachStage(21);
		Click(HUD + "Top/BoosterBag");
		Click(BAG + "BattleZone/sub");

		Click(ZONE + "Button (Start)");
		Assert.False(bz.IsPlay);
		Click(NOT_ENOUGH_CLOVER + "/Button (Close)");
		// One more clover makes the start price, and the rest is exactly the activity cost. Start
		// leaves that amount, and the Activity tap spends it, taking activity from 3 to 4 and
		// clovers to 0.
		User.Clover += 1 + PConfig.BATTLEZONE_ACITIVTY_INC_BY_CLOVER;
		Click(ZONE + "Button (Start)");
		Assert.True(bz.IsPlay);
		Assert.Equal(PConfig.BATTLEZONE_ACITIVTY_INC_BY_CLOVER, User.Clover);
		Assert.Null(Active(ZONE + "Button (Start)"));
		bz.activity = 3;
		Click(ZONE + "Button (Activity)");
		Assert.Equal(4, bz.activity);
		Assert.Equal(0, User.Clover);

		// The won result's Receive sends its 20 berries to the mail box.
		Click(ZONE + "Result/Grid/BattleZone Win(Clone)/Button (Receive)");
		PMail mail = Assert.Single(Mails.dic.Values);
		Assert.Equal(PMailBoxManager.E_TYPE.E_BATTLEZONE, mail.rewardType);
		Assert.Equal(PItemManager.E_TYPE.Berry, mail.itemType);
		Assert.Equal(20, mail.count);
		Click("Check MailBox(Clone)/Button (Close)");
		Click(ZONE + "Result/Grid/BattleZone Defeat(Clone)/Button (OK)");
		// Once the win is received and the defeat confirmed, no results are left.
		Assert.Equal(0, bz.GetStatusCount());
		Click(ZONE + "Button (Close)");
		Assert.Null(Active("BattleZone(Clone)"));
	}

	[Fact]
	public void MailBox_MailsAreTakenOneByOneOrAllAtOnce_AndTheBoxCloses()
	{
		const string BOX = "MailBox(Clone)/";
		// Both mails and the single berry are set before the map opens.
		IntroToMap(() =>
		{
			Mails.Add(PMailBoxManager.E_TYPE.E_QUEST, PItemManager.E_TYPE.Berry, 7);
			Mails.Add(PMailBoxManager.E_TYPE.E_LAB, PItemManager.E_TYPE.Unicorn, 2);
			User.Berry = 1;
		});
		Click(HUD + "Bottom/Mail");
		Assert.Equal(2, Active(BOX + "Grid").GetComponentsInChildren<PUIPopupMailBoxNode>().Length);

		// The first node is the quest mail of 7 berries, so 1 berry becomes 8.
		Click(BOX + "Grid/MailBox List(Clone)/Button (Get)");			// the first: 7 berries
		Assert.Equal(8, User.Berry);
		Click("Confirm (MailBox)(Clone)/Button (OK)");					// the list follows
		Assert.Single(Active(BOX + "Grid").GetComponentsInChildren<PUIPopupMailBoxNode>());

		Click(BOX + "Button (Get All)");
		Assert.Empty(Mails.dic);
		// Get All takes the remaining lab mail and adds its 2 unicorns to the items.
		Assert.Equal(2, GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Unicorn));
		Click("Confirm (MailBox)(Clone)/Button (OK)");
		Assert.NotNull(Active(BOX + "Empty"));
		Click(BOX + "Button (Close)");
		Assert.Null(Active("MailBox(Clone)"));
	}

	[Fact]
	public void ActivityNotice_AtLevel4_OpensTheLabWithItsTutorial()
	{
		const string NOTICE = "HUD Activity (Notification)(Clone)/";
		IntroToMap();
		// Before stage 4 is reached, no notice is shown.
		Assert.Null(Active(NOTICE + "Label (Msg)"));
		ReachStage(4);

		Assert.Equal(Localization.Get("PopLab_lookaround"), Shown(NOTICE + "Label (Msg)"));
		Click(NOTICE + "Button (Open)");
		Assert.Null(Active("HUD Activity (Notification)(Clone)"));
		Assert.NotNull(Active("Lab(Clone)"));
		Assert.NotNull(Active("Tutorial-4-Lab(Clone)/Step-1"));
	}

	// Step-1 shows first, Next turns to each next step, then the confirm; OK closes it; it does not show again
	static void ShowsItsStepsOnce(string tutorial, int steps, string open)
	{
		string t = tutorial + "(Clone)/";
		Click(open);
		for (int i = 1; i <= steps; i++)
		{
			Assert.NotNull(Active(t + "Step-" + i));
			Assert.Null(Active(t + "Step-" + (i - 1)));
			Assert.Null(Active(t + "Step-" + (i + 1)));
			// The confirm stays hidden until after the last Next.
			Assert.Null(Active(t + "Confirm"));
			Click(t + "Button (Next)");
		}
		Click(t + "Confirm/Button (OK)");
		Assert.Null(Active(tutorial + "(Clone)"));
		// Tapping open again must not bring the tutorial back.
		Click(open);
		Assert.Null(Active(tutorial + "(Clone)"));
	}

	[Fact]
	public void MapTutorials_EachShowsItsStepsOnce_AndStaysSeenAfterARestart()
	{
		IntroToMap();
		ShowsItsStepsOnce("Tutorial-1-Roulette", 2, HUD + "Right/Grid/Roulette");
		// Quit saves; the loop reset, the prefs reload and NewProcess then stand for the app
		// starting again, so the seen flag must come from the saved prefs.
		Application.Quit();			// saves
		EngineLoop.Reset();
		PlayerPrefs.Reload();
		NewProcess();
		IntroToMap();
		Click(HUD + "Right/Grid/Roulette");
		Assert.Null(Active("Tutorial-1-Roulette(Clone)"));

		// Each later tutorial needs its own stage reached before its bag button opens it.
		ReachStage(2);
		ShowsItsStepsOnce("Tutorial-2-Quest", 2, BAG + "Quest");
		ReachStage(6);
		ShowsItsStepsOnce("Tutorial-6-Lab", 1, BAG + "Lab/sub");
		ReachStage(21);
		ShowsItsStepsOnce("Tutorial-21-BattleZone", 3, BAG + "BattleZone/sub");
		// No exception may have been logged across the restart and the three tutorials.
		Assert.DoesNotContain("Exception", m_log.ToString());
	}
}
