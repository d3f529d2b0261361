// World-map popups of the level start, options and event rewards, driven through their own handlers
// (the methods their buttons call) to what they change in the managers.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapATests : GameTest
{
	public MapATests()
	{
		EngineLoop.sceneBuilder = null;		// scenes are not built here: a load only names the scene
		SceneManager.LoadNow("Map");
		// what the Map (and Intro) scene holds for the popups: their two parents
		PrefabView.Spawn(PrefabView.Build("Panel (Popup)/Popup :\nPanel (Popup upper)/Popup :", "UI Root (2D)"));
		// the infinity-heart event of the scene's PGameEventManager: no event day
		Events.HeratEvent = new InfinityHeart { StartDate = "2000-01-01", EndDate = "2000-01-31" };
		Events.HeratEvent.TargetDays.AddRange(new[] { 1, 2, 3 });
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
		Events.HeratEvent.OnHeart = true;

		UI.uiPopupLevel.Init(3, 2, false);
		UI.uiPopupLevel.OnPlay();
		EngineLoop.Frame();

		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Assert.Equal(2, User.Heart);
		Assert.Equal(2, GSingletonMono<PWorldMapManager>.Inst.playStageIndex);
	}

	[Fact]
	public void AppOption_TogglesChangeTheUserSettings()
	{
		PUIPopupAppOption option = UI.uiPopupAppOption;
		option.gameObject.SetActive(true);
		Assert.False(option.goSfxOff.activeSelf);

		option.OnClickSFX();
		option.OnClickBGM();
		option.OnClickPush();

		Assert.True(User.sfxMute);
		Assert.True(GSingletonMono<GSoundManager>.Inst.sfxMute);
		Assert.True(User.bgmMute);
		Assert.False(User.push);
		Assert.True(option.goSfxOff.activeSelf);
		Assert.True(option.goPushOff.activeSelf);

		option.OnClickSFX();
		Assert.False(User.sfxMute);
		Assert.False(option.goSfxOff.activeSelf);
	}

	static RewardList[] Slots(Component popup)
	{
		var slots = new RewardList[4];
		for (int i = 0; i < slots.Length; i++)
		{
			var go = new GameObject("Reward-" + i);
			go.transform.parent = popup.transform;
			slots[i] = new RewardList
			{
				Icon = go.AddComponent<UISprite>(),
				textLabel = new GameObject("Count").AddComponent<UILabel>(),
				CountSprite = new GameObject("CountBg"),
			};
		}
		return slots;
	}

	[Fact]
	public void CheckEvent_OpensTheLevelClearRewardThenTheClearedStrawberryLevelsReward()
	{
		var levelClear = new EventList { ClearCount = 3, StartDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"),
			EndDate = DateTime.Now.AddDays(2).ToString("yyyy-MM-dd"), StartTime = DateTime.Now.AddDays(-1), EndTime = DateTime.Now.AddDays(2) };
		levelClear.reward = new[] { new EventReward { rewardtype = RewardType.Item_Heart, rewardCount = 2 },
			new EventReward(), new EventReward(), new EventReward() };
		var flower = new EventList { ClearCount = 5, StartDate = levelClear.StartDate, EndDate = levelClear.EndDate,
			StartTime = levelClear.StartTime, EndTime = levelClear.EndTime };
		flower.reward = levelClear.reward;
		Events.EL.Add(levelClear);
		Events.EL.Add(flower);
		Events.LevelClear = 3;
		Events.GetFlower = 4;
		var berryRewards = new[] { new EventReward { rewardtype = RewardType.Item_StarwBerry, rewardCount = 7 } };
		Events.StrawberryClearList = new[] {
			new StraweberryClear { Name = "Event-A", Rewards = berryRewards },
			new StraweberryClear { Name = "Event-B", Rewards = berryRewards } };
		Events.StrawberryClearList[1].IsClearStrawberry = 1;
		UI.uiPopupRewardLevelClear.Rewardlist = Slots(UI.uiPopupRewardLevelClear);
		UI.uiPopupRewardStrawberryLevel_B.Rewardlist = Slots(UI.uiPopupRewardStrawberryLevel_B);

		PCheckEvent check = new GameObject("CheckEvent").AddComponent<PCheckEvent>();
		check.CheckEvent();

		Assert.True(UI.uiPopupRewardLevelClear.gameObject.activeSelf);
		Assert.Equal("Heart", UI.uiPopupRewardLevelClear.Rewardlist[0].Icon.spriteName);
		Assert.False(UI.uiPopupRewardGetFlower.gameObject.activeSelf);		// 4 of 5 flowers
		Assert.False(UI.uiPopupRewardStrawberryLevel_B.gameObject.activeSelf);	// one at a time

		UI.uiPopupRewardLevelClear.OnGet();
		Assert.True(Events.IsRewardLevelClear);
		EngineLoop.Frames(2);

		Assert.True(UI.uiPopupRewardStrawberryLevel_B.gameObject.activeSelf);
		Assert.Equal("Event-B", UI.uiPopupRewardStrawberryLevel_B.Name);
		Assert.Equal("7", UI.uiPopupRewardStrawberryLevel_B.Rewardlist[0].textLabel.text);
		Assert.False(UI.uiPopupRewardStrawberryLevel_A.gameObject.activeSelf);
	}
}
