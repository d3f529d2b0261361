// The scenes the player builds (player/scenes/*.scene): the intro loads to its buttons, Start opens the Map with the HUD
// showing the user's hearts, strawberries and clovers, level 1's node opens its popup, whose play loads the Level scene;
// what was spent is saved and read back by the next start.
using System;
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

		Application.Quit();			// saves
		EngineLoop.Reset();
		PlayerPrefs.Reload();
		NewProcess();

		IntroToMap();
		Assert.Equal(hearts - 1, User.Heart);
		Assert.Equal("[b]" + (hearts - 1) + "[/b]", Shown(HUD + "Heart/Label (Count)"));
	}

	// the map's options: save to the cloud, change the berries, load from the cloud: the saved berries come back
	[Fact]
	public void MapOptions_SaveCloudThenLoadCloud_BringsBackTheSavedValues()
	{
		IntroToMap();
		VoxelBusters.NativePlugins.LocalUser.SetSignedIn(true);
		try
		{
			PUIPopupAppOption option = GSingletonMono<PWorldMapUIManager>.Inst.uiPopupAppOption;
			option.gameObject.SetActive(true);
			User.Berry = 77;
			option.SaveCloud();
			EngineLoop.Frames(2);

			User.Berry = 5;
			option.LoadCloud();
			EngineLoop.Frames(2);
			Assert.Equal(77, User.Berry);
			Assert.DoesNotContain("Exception:", m_log.ToString());
		}
		finally { VoxelBusters.NativePlugins.LocalUser.SetSignedIn(false); }
	}

	// the map's events: a detail shows that event's rewards (the scene's PGameEventManager data); infinity heart has none
	[Fact]
	public void EventList_DetailShowsTheEventsRewards_InfinityHeartShowsNone()
	{
		IntroToMap();
		PWorldMapUIManager ui = GSingletonMono<PWorldMapUIManager>.Inst;
		ui.uiPopupEventList.gameObject.SetActive(true);
		ui.uiPopupEventList.OnClickDetail("GameEvent (Level Clear)");
		PUIPopupEventDetails details = ui.uiPopupEventDetails;
		Assert.True(details.gameObject.activeSelf);
		Assert.True(details.goRewardList.activeSelf);
		EventReward first = GSingletonMono<PGameEventManager>.Inst.EL[0].reward[0];
		Assert.Equal(first.rewardCount.ToString(), details.lbRewardCounts[0].text);

		ui.uiPopupEventList.OnClickDetail("GameEvent (Infinity Heart)");
		Assert.False(details.goRewardList.activeSelf);
		Assert.DoesNotContain("Exception:", m_log.ToString());
	}

	// the intro's language buttons: the texts follow the choice, and the next start reads the quests in that language
	[Fact]
	public void Language_ChosenInTheIntro_ChangesTheTextsAndTheNextStartReadsItsQuests()
	{
		Player.Start("Intro");
		Assert.NotNull(RunUntilShown(START));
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
		EngineLoop.Frames(60);

		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(2);
		PUIPopupOption pause = GSingletonMono<PUIManager>.Inst.uiPopupOption;
		Assert.True(pause.gameObject.activeInHierarchy);
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(2);
		Assert.False(pause.gameObject.activeInHierarchy);

		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(2);
		pause.OnGotoMap();
		Assert.NotNull(RunUntilShown(LEVEL1, 120));
		Assert.DoesNotContain("Esc:Pop() ERR", m_log.ToString());
	}
}
