// The scenes the player builds (player/scenes/*.scene): the intro loads to its buttons, Start opens the Map with the HUD
// showing the user's hearts, strawberries and clovers, level 1's node opens its popup, whose play loads the Level scene;
// what was spent is saved and read back by the next start.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneTests : SceneTest
{
	const string HUD = "UI Root (2D)/Panel (HUD)/HUD/Top/";

	static PUserManager User { get { return GSingletonMono<PUserManager>.Inst; } }

	[Fact]
	public void Intro_Start_OpensTheMapWithTheUsersCounters_AndLevel1OpensItsPopup()
	{
		IntroToMap(() => { User.Heart = 3; User.Berry = 77; User.Clover = 12; });

		Assert.Equal("[b]3[/b]", Shown(HUD + "Heart/Label (Count)"));
		Assert.Equal("[b]77[b]", Shown(HUD + "Strawberry/Label (Count)"));
		Assert.Equal("12", Shown(HUD + "Clover/Label (Count)"));
		// the navi stands on the level to play, the map has its nodes numbered
		Assert.NotNull(Active(LEVEL1 + "/Navi(Clone)"));
		Assert.Equal("10", Shown("UI Root (2D)/Map-1(Clone)/Panel_LevelNode/Location/Theme1/Level-10/Label (Level)"));

		Assert.True(UICamera.Tap(Active(LEVEL1)));
		EngineLoop.Frame();
		PUIPopupLevel popup = GSingletonMono<PWorldMapUIManager>.Inst.uiPopupLevel;
		Assert.True(popup.gameObject.activeInHierarchy);
		Assert.Equal(1, popup.stageID);
		// Stage id 1 sits at index 0: index = id - 1.
		Assert.Equal(0, popup.stageIndex);
		Assert.Same(popup.transform.parent, Active("UI Root (2D)/Panel (Popup)/Popup").transform);
		Assert.DoesNotContain("Exception:", m_log.ToString());
	}

	[Fact]
	public void PlayingLevel1_SpendsAHeart_AndTheNextStartShowsWhatWasSaved()
	{
		IntroToMap();
		int hearts = User.Heart;
		Assert.Equal("[b]" + hearts + "[/b]", Shown(HUD + "Heart/Label (Count)"));

		UICamera.Tap(Active(LEVEL1));
		EngineLoop.Frame();
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupLevel.OnPlay();
		EngineLoop.Frames(3);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Assert.Equal(hearts - 1, User.Heart);
		// the event data crossed from the intro into the level: one manager, loaded from the saved data
		Assert.Equal(5, GSingletonMono<PGameEventManager>.Inst.StrawberryClearList.Length);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PGameEventManager>());

		// Quit must save before the reset. Reload reads that file for the new process.
		Application.Quit();			// saves
		EngineLoop.Reset();
		PlayerPrefs.Reload();
		NewProcess();

		IntroToMap();
		Assert.Equal(hearts - 1, User.Heart);
		Assert.Equal("[b]" + (hearts - 1) + "[/b]", Shown(HUD + "Heart/Label (Count)"));
	}

	// a heart comes back each 30 minutes: a start after the saved timer ran out gives the heart due at the expiry and one
	// for each whole 30 minutes past it, then waits 30 minutes
	[Theory]
	[InlineData(2, 1, 3)]
	[InlineData(1, 70, 4)]
	public void Hearts_AStartAfterTheTimerRanOut_GivesTheHeartsDue_AndWaitsForTheNext(int saved, int minutesAgo, int hearts)
	{
		// An expiry minutes ago. Saved 2, 1 minute ago: the heart due at expiry gives 3. Saved 1,
		// 70 minutes ago: 1 at expiry and 2 for the 60 whole minutes past it gives 4. The leftover
		// 10 minutes are dropped.
		PRemainTime expired = new PRemainTime();
		expired.Reset(0, -minutesAgo, 0);
		GCryptPlayerPrefs.SetInt("pvz_usr_heart", saved);
		GCryptPlayerPrefs.SetString("pvz_usr_strHeartExpiredTime", expired.ToString());
		IntroToMap();
		Assert.Equal(hearts, User.Heart);
		EngineLoop.Frames(10);
		Assert.Equal("[b]" + hearts + "[/b]", Shown(HUD + "Heart/Label (Count)"));
		// The timer starts a full 30 minutes again. The range leaves room for the time the start
		// and the 10 frames take.
		Assert.InRange(User.HeartExpireSec, 1700, 1800);
	}

	// the event dates are given month first: read so under a day-first culture, with the map's event buttons shown for them
	[Fact]
	public void EventDates_AreReadMonthFirst_UnderADayFirstCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// en-GB parses dates day first; the end date must still come out as 31 December.
		CultureInfo.CurrentCulture = new CultureInfo("en-GB");
		try
		{
			IntroToMap();
			Assert.Equal(new DateTime(2027, 12, 31), GSingletonMono<PGameEventManager>.Inst.HeratEvent.EndTime);
			foreach (string button in new[] { "Events", "EventLevel", "Exchange" })
				Assert.NotNull(Active("UI Root (2D)/Panel (HUD)/HUD/Right/Grid/" + button));
			AssertNothingThrown();
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	// the map's options: music, sound and push go off (kept by the next start) and on; not signed in, Save to the cloud fails;
	// signed in, Save, then with the saved data wiped, Load and its OK bring the saved values back
	[Fact]
	public void MapOptions_SaveCloudThenLoadCloud_BringsBackTheSavedValues()
	{
		const string OPTION = "Option (Map)(Clone)/";
		IntroToMap(() => User.Berry = 77);
		Click("UI Root (2D)/Panel (HUD)/HUD/Bottom/Option");
		Click(OPTION + "Button (BGM)");
		Click(OPTION + "Button (SFX)");
		Click(OPTION + "Button (Push)");
		Assert.True(User.bgmMute && User.sfxMute && !User.push);
		Click(OPTION + "Button (Save Cloud)");
		// Not signed in: the save fails and offers Retry.
		Assert.NotNull(Active("Cloud Save_Load(Clone)/Fail/Button (Retry)"));
		Click("Cloud Save_Load(Clone)/Button (OK)");

		// The prefs are kept, so the options must still be off after the start.
		Restart(false);
		Click("UI Root (2D)/Panel (HUD)/HUD/Bottom/Option");
		foreach (string button in new[] { "BGM", "SFX", "Push" })
			Assert.NotNull(Active(OPTION + "Button (" + button + ")/Off"));
		Click(OPTION + "Button (SFX)");
		Assert.Null(Active(OPTION + "Button (SFX)/Off"));
		Assert.False(User.sfxMute);

		VoxelBusters.NativePlugins.LocalUser.SetSignedIn(true);
		try
		{
			int bombs = GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Bomb);
			Click(OPTION + "Button (Save Cloud)");
			EngineLoop.Frames(2);
			Assert.NotNull(Active("Cloud Save_Load(Clone)/goCloudSuccess"));
			var cloud = PlayerPrefs.ReadFile(Path.Combine(m_dir, "cloud.txt"));
			foreach (string key in new[] { "pvz_usr_berry", "pvz_usr_m_nWorldmapID", "pvz_btz_activity", "pvz_item_m_nAmount", "pvz_lab_listStatus",
				"pvz_quest_dic", "pvz_shop_listVipStatus", "pvz_mail_seq", "pvz_tutorial" })
				Assert.True(cloud.ContainsKey(key), key);

			// The wipe deletes the saved prefs, so a new start has the 50 berries seen here, not
			// the 77 saved to the cloud.
			Restart(true);
			Assert.Equal(50, User.Berry);
			// A bomb added after the wipe must be gone once the cloud data is loaded.
			GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Bomb, 1);
			Click("UI Root (2D)/Panel (HUD)/HUD/Bottom/Option");
			string file = Path.Combine(m_dir, "cloud.txt");
			File.Move(file, file + ".kept");
			// A directory in the file's place makes the read fail, so the load shows Fail. The
			// file is put back before Retry.
			Directory.CreateDirectory(file);						// the cloud is not reached: the load fails
			Click(OPTION + "Button (Load Cloud)");
			EngineLoop.Frames(2);
			Directory.Delete(file);
			File.Move(file + ".kept", file);
			Click("Cloud Save_Load(Clone)/Fail/Button (Retry)");	// asks the cloud again
			EngineLoop.Frames(2);
			Click("Cloud Save_Load(Clone)/Button (OK)");			// reloads the map
			EngineLoop.Frames(2);
			Assert.Equal(77, User.Berry);
			Assert.Equal(bombs, GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Bomb));
			Assert.NotNull(Active(LEVEL1));
			Assert.DoesNotContain("Exception:", m_log.ToString());
		}
		finally { VoxelBusters.NativePlugins.LocalUser.SetSignedIn(false); }
	}

	// the game stopped and started again (its saved data wiped first, or kept)
	void Restart(bool wipe)
	{
		Application.Quit();			// saves
		EngineLoop.Reset();
		// Deleted before Reload, so the reload finds no saved data.
		if (wipe) File.Delete(Path.Combine(m_dir, "playerprefs.txt"));
		PlayerPrefs.Reload();
		NewProcess();
		IntroToMap();
	}

	// the map's notice closes; an event entry shows that event's rewards (the scene's PGameEventManager data), infinity heart none
	[Fact]
	public void MapNoticeCloses_EventListDetailShowsTheEventsRewards_InfinityHeartShowsNone()
	{
		IntroToMap();
		Click("UI Root (2D)/Panel (HUD)/HUD/Bottom/GameNotice");
		Click("GameNotice(Clone)/Button (Close)");
		Assert.Null(Active("GameNotice(Clone)"));

		Click("UI Root (2D)/Panel (HUD)/HUD/Right/Grid/Events");
		Click("Events(Clone)/Grid/GameEvent (Level Clear)");
		EventReward first = GSingletonMono<PGameEventManager>.Inst.EL[0].reward[0];
		Assert.Equal(first.rewardCount.ToString(), Shown("Events (Detail)(Clone)/Rewards/Reward-0/Count"));

		Click("Events (Detail)(Clone)/Button (Close)");
		Click("Events(Clone)/Grid/GameEvent (Infinity Heart)");
		Assert.NotNull(Active("Events (Detail)(Clone)"));
		Assert.Null(Active("Events (Detail)(Clone)/Rewards"));
		Assert.DoesNotContain("Exception:", m_log.ToString());
	}

	// the intro's language buttons: the texts follow the choice, and the next start reads the quests in that language
	[Fact]
	public void Language_ChosenInTheIntro_ChangesTheTextsAndTheNextStartReadsItsQuests()
	{
		Player.Start("Intro");
		Assert.NotNull(RunUntilShown(START));
		// The quest table is read at start, so its language is checked after a restart.
		// Localization changes at once.
		Assert.Equal("pets of kind 1", GSingletonMono<PCsvManager>.Inst.csvQuest.Get(0).desc);
		Click("UI Root (2D)/Panel (Intro)/Buttons/Language");
		Click("UI Root (2D)/Panel (Popup upper)/Popup/ChangeLanguage(Clone)/Languages/Japanese");
		Assert.Null(Active("UI Root (2D)/Panel (Popup upper)/Popup/ChangeLanguage(Clone)"));
		Assert.Equal("Japanese", User.MyLanguage);
		Assert.Equal("ペットを1匹選んでね。", Localization.Get("BC_onepet"));

		Application.Quit();			// saves
		EngineLoop.Reset();
		PlayerPrefs.Reload();
		NewProcess();

		Player.Start("Intro");
		Assert.NotNull(RunUntilShown(START));
		Assert.Equal("ペット1", GSingletonMono<PCsvManager>.Inst.csvQuest.Get(0).desc);
		Assert.Equal("ペットを1匹選んでね。", Localization.Get("BC_onepet"));
	}

	// the back key: in a level it opens the pause menu and closes it again; a map → level → map trip pops the
	// back-key stack in turn (what a scene change destroys pops only what was open)
	[Fact]
	public void Escape_OpensAndClosesThePauseMenu_AndARoundTripPopsTheBackStackInTurn()
	{
		IntroToMap();
		Click(LEVEL1);
		Click("UI Root (2D)/Panel (Popup)/Popup/Level(Clone)/Button (Play)");
		Assert.NotNull(RunUntilShown("UI Root (2D)/Panel (HUD)/Anchor (Top)/Moves", 60));
		// 60 more frames before the first Escape.
		EngineLoop.Frames(60);

		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(2);
		PUIPopupOption pause = GSingletonMono<PUIManager>.Inst.uiPopupOption;
		Assert.True(pause.gameObject.activeInHierarchy);
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(2);
		Assert.False(pause.gameObject.activeInHierarchy);

		// A third Escape opens the pause menu again; its Map button leaves the level.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(2);
		Click("UI Root (2D)/Panel (Popup)/Popup/Option(Clone)/Button (Map)");
		Assert.NotNull(RunUntilShown(LEVEL1, 120));
		// A pop that finds the back-key stack out of step logs this text.
		Assert.DoesNotContain("Esc:Pop() ERR", m_log.ToString());
	}
}
