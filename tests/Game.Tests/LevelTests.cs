// In a level: the bonus popout and the effects that act on their animation's event (LevelTests: only the HUD objects
// the level classes find, a board set up in place); the level's buttons tapped as the player's `click`, from the intro
// through the map into the level (LevelButtonTests): booster slots and their purchase, Out Of Moves, Level Fail,
// the pause menu, level 2's tutorial.
using System;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	const string HUD =
		"Camera : Camera, UICamera\n" +
		"Panel (Popup)/Popup :\n" +
		"Panel (Popup upper)/Popup :\n" +
		"Panel (HUD) :\n" +
		"Panel (Slot) :\n";

	public LevelTests()
	{
		// what the Level scene holds for these classes: the popup parents, the HUD, the board's parent
		PrefabView.Spawn(PrefabView.Build(HUD, "UI Root (2D)"));
	}

	static PUIManager UI { get { return GSingletonMono<PUIManager>.Inst; } }

	[Fact]
	public void BonusPopout_ClosesWhenItsAnimationEventComes()
	{
		PUIPopupBonus bonus = UI.uiPopupBonus;
		bonus.gameObject.SetActive(true);
		EngineLoop.Frames(1);
		Assert.True(bonus.gameObject.activeSelf);

		EngineLoop.Frames(Animator.EventDelayFrames + 2);
		Assert.False(bonus.gameObject.activeSelf);		// what OnSuccessState waits for

		bonus.gameObject.SetActive(true);				// shown again at the next clear
		EngineLoop.Frames(Animator.EventDelayFrames + 3);
		Assert.False(bonus.gameObject.activeSelf);
		AssertNothingThrown();
	}

	// a one-row board of three pets, built here rather than read from a level file
	static PBlockSlot[] Board()
	{
		PMapData map = GSingletonMono<PBlockManager>.Inst.map;
		map.width = 3;
		map.height = 1;
		map.petCount = 3;
		map.data = new PMapData.E_TYPE[] { PMapData.E_TYPE.BLOCK, PMapData.E_TYPE.BLOCK, PMapData.E_TYPE.BLOCK };
		map.createItem = new bool[3];
		map.missionType = new EMission[3];
		GSingletonMono<PBlockManager>.Inst.LoadSlot();
		PBlockSlot[] slots = GSingletonMono<PBlockManager>.Inst.slots;
		for (int i = 0; i < slots.Length; ++i)
			PBlockItem.Create(slots[i], PMapData.E_TYPE.BLOCK, Vector3.zero, i + 1);
		return slots;
	}

	[Fact]
	public void Effects_ActOnTheirTargetSlotWhenTheirAnimationEventComes()
	{
		PBlockSlot[] slots = Board();

		// the bonus at a clear: the pet becomes a special, and the effect ends
		PFXAnimation bonus = PFXAnimation.Create("Prefabs/Fx/Bonus/Fx BonusBlock Show", slots[1].tmCache, slots[1], (int)PMapData.E_TYPE.Special_Bomb);
		EngineLoop.Frames(1);
		Assert.Equal(PMapData.E_TYPE.BLOCK, slots[1].item.mapType);		// not before the event
		EngineLoop.Frames(Animator.EventDelayFrames + 2);
		Assert.Equal(PMapData.E_TYPE.Special_Bomb, slots[1].item.mapType);
		Assert.False(bonus.gameObject.activeInHierarchy);

		// a zombie's heal: its bullet flies to the hurt zombie, restores it and lets the board go on
		PBlockItem zombie = slots[2].item;
		zombie.type = PBlockItem.E_TYPE.Monser;
		zombie.maxHP = 3;
		zombie.hp = 1;
		slots[2].wait++;
		PFXAnimation attack = PFXAnimation.Create("Prefabs/Fx/Zombie/Zombie-1/Fx-Zombie-0", slots[0].tmCache, slots[2], (int)PBlockItem.E_ATTACK.Heal);
		attack.aniTrigger = "ZombieBullet(HP) Arrived";
		attack.bullet = "Prefabs/Fx/Zombie/Zombie-3/Fx-ZombieBullet (HP)";
		EngineLoop.Wait(1f);
		Assert.Equal(3, zombie.hp);
		Assert.False(GSingletonMono<PBlockManager>.Inst.IsSlotWait());
		Assert.False(attack.gameObject.activeInHierarchy);

		// the unicorn's thunder: the slot it holds is let go once the pet there is hit
		slots[0].wait++;
		PFXBullet thunder = PFXBullet.Create("Prefabs/Fx/Block/Unicorn/Fx-Unicorn-1", slots[2].tmCache, slots[0]);
		EngineLoop.Wait(1f);
		Assert.False(GSingletonMono<PBlockManager>.Inst.IsSlotWait());
		Assert.False(thunder.gameObject.activeInHierarchy);
		AssertNothingThrown();
	}
}

public class LevelButtonTests : SceneTest
{
	const string ITEM = "UI Root (2D)/Panel (HUD)/Anchor (Bottom)/Item/Item-";
	const string OPTION = "UI Root (2D)/Panel (HUD)/Anchor (Top)/Option";
	const string MOVES = "UI Root (2D)/Panel (HUD)/Anchor (Top)/Moves/lbMoves";
	const string PURCHASE = "Bosster Purchase (InGame)(Clone)/";
	const string NOT_ENOUGH = "NotEnough (BerryForShop)(Clone)/";
	const string OUT_OF_MOVES = "Out Of Moves(Clone)/";
	const string TUTORIAL = "Tutorial-2(Clone)/";

	public LevelButtonTests()
	{
		UnityEngine.Random.InitState(1);
	}

	static PPlayManager Play { get { return GSingletonMono<PPlayManager>.Inst; } }
	static PUserManager User { get { return GSingletonMono<PUserManager>.Inst; } }

	// from the intro through the map (the stages before it cleared) into the level, until its board waits for a swap
	void EnterLevel(int stageID)
	{
		IntroToMap(() => GSingletonMono<PWorldMapManager>.Inst.nowStageIndex = stageID - 1);
		PlayTests.EnterLevel(stageID);
		PlayTests.RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);
	}

	// the last move is played: PPlayManager's failure state offers more moves
	static void RunOutOfMoves()
	{
		Play.moveLimit = 1;
		PlayTests.Swap();
		Assert.NotNull(RunUntilShown(OUT_OF_MOVES + "Button (Close)"));
		Assert.Equal(0, Play.moveLimit);
	}

	[Fact]
	public void BoosterSlot_EmptyOpensThePurchase_BerriesFillIt_TooFewSayNotEnough_OwnedOpensTheGuide()
	{
		EnterLevel(3);		// Map/3.txt: its first slot holds the 911 helicopter (removes a pet)
		PBooster booster = GSingletonMono<PCsvManager>.Inst.csvBooster.Get(PItemManager.E_TYPE.PetDelete);
		Assert.Equal("0", Shown(ITEM + "0/uiLabelAmount"));

		Click(ITEM + "0");
		Assert.Equal(booster.price.ToString(), Shown(PURCHASE + "uiLabelBerry"));
		Click(PURCHASE + "Button (Close)");
		Assert.Null(Active(PURCHASE + "Button (Close)"));

		User.Berry = booster.price - 1;
		Click(ITEM + "0");
		Click(PURCHASE + "Button (Buy)");
		Assert.Equal("1", Shown(NOT_ENOUGH + "uiLabelNeed"));
		Assert.Equal(booster.price - 1, User.Berry);
		Click(NOT_ENOUGH + "Button (Close)");

		User.Berry = booster.price + 5;
		Click(PURCHASE + "Button (Buy)");
		Assert.Equal(5, User.Berry);
		Assert.Equal(booster.count.ToString(), Shown(ITEM + "0/uiLabelAmount"));
		Assert.Null(Active(PURCHASE + "Button (Buy)"));

		// owned: the slot's tap opens the booster guide (choose the pet it works on)
		Click(ITEM + "0");
		Assert.True(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.gameObject.activeSelf);
		AssertNothingThrown();
	}

	[Fact]
	public void OutOfMoves_BuyingAddsMovesForBerries_TooFewSayNotEnough()
	{
		EnterLevel(1);
		User.Berry = PConfig.ADD_MOVE_BERRY - 1;
		RunOutOfMoves();

		Click(OUT_OF_MOVES + "Button (Buy)");
		Assert.Equal((PConfig.ADD_MOVE_BERRY - 1).ToString(), Shown(NOT_ENOUGH + "uiLabelBerry"));
		Assert.Equal("1", Shown(NOT_ENOUGH + "uiLabelNeed"));
		Assert.Equal(0, Play.moveLimit);
		Click(NOT_ENOUGH + "Button (Close)");

		User.Berry = PConfig.ADD_MOVE_BERRY + 3;
		Click(OUT_OF_MOVES + "Button (Buy)");
		Assert.Equal(3, User.Berry);
		Assert.Equal(PConfig.ADD_MOVE.ToString(), Shown(MOVES));
		Assert.Null(Active(OUT_OF_MOVES + "Button (Buy)"));
		PlayTests.RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);		// play goes on instead of failing
		AssertNothingThrown();
	}

	[Fact]
	public void OutOfMoves_FreeMovesAreGivenOncePerLevel()
	{
		EnterLevel(1);
		RunOutOfMoves();
		Click(OUT_OF_MOVES + "Button (Free)");
		Assert.Equal(PConfig.ADD_MOVE_FREE, Play.moveLimit);
		PlayTests.RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);

		RunOutOfMoves();
		Assert.Null(Active(OUT_OF_MOVES + "Button (Free)"));
		AssertNothingThrown();
	}

	[Fact]
	public void OutOfMoves_GivingUpFailsTheLevel_RetryPlaysItAgainForAHeart_CloseGoesToTheMap()
	{
		EnterLevel(1);
		int hearts = User.Heart;
		RunOutOfMoves();
		Click(OUT_OF_MOVES + "Button (Close)");
		Assert.NotNull(RunUntilShown("Level Fail(Clone)/Button (Retry)", 5));

		Click("Level Fail(Clone)/Button (Retry)");
		Assert.Null(Active("Level Fail(Clone)"));
		Assert.Equal(hearts - 1, User.Heart);
		PlayTests.RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);
		Assert.Equal(20, Play.moveLimit);

		RunOutOfMoves();
		Click(OUT_OF_MOVES + "Button (Close)");
		Assert.NotNull(RunUntilShown("Level Fail(Clone)/Button (Close)", 5));
		Click("Level Fail(Clone)/Button (Close)");
		Assert.NotNull(RunUntilShown(LEVEL1));
		Assert.True(User.StageFailed);
		AssertNothingThrown();
	}

	[Fact]
	public void PauseMenu_ContinuesTheLevel_RestartsItForAHeart_LeavesForTheMap()
	{
		EnterLevel(1);
		Click(OPTION);
		Assert.Equal(0f, Time.timeScale);
		Click("Option(Clone)/Button (Continue)");
		Assert.Null(Active("Option(Clone)"));
		Assert.Equal(1f, Time.timeScale);

		PlayTests.Swap();
		Assert.Equal(19, Play.moveLimit);
		int hearts = User.Heart;
		Click(OPTION);
		Click("Option(Clone)/Button (Restart)");
		Assert.Equal(hearts - 1, User.Heart);
		PlayTests.RunUntilSettled();
		Assert.Equal(20, Play.moveLimit);

		Click(OPTION);
		Click("Option(Clone)/Button (Map)");
		Assert.NotNull(RunUntilShown(LEVEL1));
		Assert.Equal(1f, Time.timeScale);
		AssertNothingThrown();
	}

	// on an infinity-heart day a player without hearts plays: the level starts and restarts with no heart
	[Fact]
	public void InfinityHeartDay_WithoutHearts_TheLevelStartsAndRestarts()
	{
		IntroToMap(() => User.Heart = 0);
		GSingletonMono<PGameEventManager>.Inst.HeratEvent.OnHeart = true;
		PlayTests.EnterLevel(1);
		PlayTests.RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);
		PlayTests.Swap();
		Click(OPTION);
		Click("Option(Clone)/Button (Restart)");
		PlayTests.RunUntilSettled();
		Assert.Equal(20, Play.moveLimit);
		Assert.Equal(0, User.Heart);
		AssertNothingThrown();
	}

	// Map/2.txt sets its tutorial: Prefabs/Tutorial/Tutorial-2 shows at the start, once
	[Fact]
	public void Tutorial_Level2ShowsItsStepsAtTheStart_ConfirmPlaysOn_ItDoesNotShowAgain()
	{
		IntroToMap(() => GSingletonMono<PWorldMapManager>.Inst.nowStageIndex = 1);
		PlayTests.EnterLevel(2);
		Assert.NotNull(RunUntilShown(TUTORIAL + "Step-1", 5));
		Assert.Null(Active(TUTORIAL + "Step-2"));
		Click(TUTORIAL + "Button (Next)");
		Assert.Null(Active(TUTORIAL + "Step-1"));
		Assert.NotNull(Active(TUTORIAL + "Step-2"));
		Assert.Null(Active(TUTORIAL + "Button (Confirm)"));
		Click(TUTORIAL + "Button (Next)");
		Click(TUTORIAL + "Button (Confirm)");
		Assert.Null(Active("Tutorial-2(Clone)"));
		PlayTests.RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);

		// seen: the level played again starts without it
		Click(OPTION);
		Click("Option(Clone)/Button (Restart)");
		PlayTests.RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);
		Assert.Null(Active("Tutorial-2(Clone)"));
		AssertNothingThrown();
	}
}
