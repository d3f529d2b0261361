// World-map popups of the level start, driven through their own handlers (the methods their buttons call) to what
// they change in the managers.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapLevelPopupTests : GameTest
{
	public MapLevelPopupTests()
	{
		EngineLoop.sceneBuilder = null;		// scenes are not built here: a load only names the scene
		SceneManager.LoadNow("Map");
		// what the Map (and Intro) scene holds for the popups: their two parents
		PrefabView.Spawn(PrefabView.Build("Panel (Popup)/Popup :\nPanel (Popup upper)/Popup :", "UI Root (2D)"));
		// the infinity-heart event of the scene's PGameEventManager: no event day
		Events.HeratEvent = new InfinityHeart { StartDate = "2000-01-01", EndDate = "2000-01-31" };
		Events.HeratEvent.TargetDays.AddRange(new[] { 1, 2, 3 });
		// An empty list, so no strawberry level counts as cleared.
		Events.StrawberryClearList = new StraweberryClear[0];
		GSingletonMono<PWorldMapManager>.Inst.enabled = false;	// no map loaded in these tests
	}

	static PWorldMapUIManager UI { get { return GSingletonMono<PWorldMapUIManager>.Inst; } }
	static PUserManager User { get { return GSingletonMono<PUserManager>.Inst; } }
	static PGameEventManager Events { get { return GSingletonMono<PGameEventManager>.Inst; } }

	[Fact]
	public void Level_PlayUsesAHeartSetsThePlayStageAndLoadsTheLevelScene()
	{
		EngineLoop.Frames(1);
		User.Heart = 3;
		Events.CheckStrawBerryLevel = true;	// a strawberry level was played before

		// Stage id 12 at map index 11: the label shows the id, and playStageIndex takes the index.
		UI.uiPopupLevel.Init(12, 11, false);
		Assert.True(UI.uiPopupLevel.gameObject.activeSelf);
		Assert.Equal("Level 12", UI.uiPopupLevel.uiLabelLevel.text);

		UI.uiPopupLevel.OnPlay();
		EngineLoop.Frame();

		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Assert.Equal(2, User.Heart);
		Assert.Equal(11, GSingletonMono<PWorldMapManager>.Inst.playStageIndex);
		Assert.False(Events.CheckStrawBerryLevel);
	}

	[Fact]
	public void Level_InfinityHeartDayPlaysWithoutUsingAHeart()
	{
		EngineLoop.Frames(1);
		User.Heart = 2;
		// OnHeart turns the infinity heart on although the dates give no event day. The hearts
		// stay at 2.
		Events.HeratEvent.OnHeart = true;

		UI.uiPopupLevel.Init(3, 2, false);
		UI.uiPopupLevel.OnPlay();
		EngineLoop.Frame();

		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Assert.Equal(2, User.Heart);
		Assert.Equal(2, GSingletonMono<PWorldMapManager>.Inst.playStageIndex);
	}
}
