// A level played from its map file to clear: from the intro and the map, level 1 (Map/1.txt) loaded by
// PScenePlay/PBlockManager, swaps made as the player's `drag` makes them, through PPlayManager's states to Level Clear,
// the progress kept in PWorldMapManager/PUserManager, and Level Clear's buttons tapped as the player's `click`.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests : SceneTest
{
	const string CLEAR = "Level Clear(Clone)/";

	public PlayTests()
	{
		// The seed fixes the board's pets and drops, so the hints, swaps and clear repeat from run
		// to run.
		UnityEngine.Random.InitState(1);
	}

	static PPlayManager Play { get { return GSingletonMono<PPlayManager>.Inst; } }
	static PBlockManager Board { get { return GSingletonMono<PBlockManager>.Inst; } }
	static PWorldMapManager WorldMap { get { return GSingletonMono<PWorldMapManager>.Inst; } }
	static PGameEventManager Events { get { return GSingletonMono<PGameEventManager>.Inst; } }

	// runs frames until the play waits for a swap (Idle) or has ended
	internal static void RunUntilSettled(int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			EngineLoop.Frame();
			if (Play.state == PPlayManager.E_STATE.Idle || Play.state == PPlayManager.E_STATE.Failure) return;
			// Success alone does not return. Frames run on until Level Clear shows, through the
			// bonus. After maxFrames it returns silently, and callers check the state.
			if (Play.state == PPlayManager.E_STATE.Success && GSingletonMono<PUIManager>.Inst.uiPopupLevelClear.gameObject.activeSelf) return;
		}
	}

	/// <summary>
	/// {0} is the world, {1} the stage id.
	/// </summary>
	internal const string NODE = "UI Root (2D)/Map-{0}(Clone)/Panel_LevelNode/Location/Theme{0}/Level-{1}";

	// from the map: the level's node (of world 1 unless another is named), then its popup's Play; the Level scene starts
	internal static void EnterLevel(int stageID, int world = 1)
	{
		Click(string.Format(NODE, world, stageID));
		Click("Level(Clone)/Button (Play)");
		EngineLoop.Frame();
	}

	// a swap the board's hint shows (one of the mission's pets if asked), dragged as the player does: the last slot of the
	// hint moves next to the others (into the line of the two alike, or onto the special it goes with); then frames until
	// the play settles
	internal static void Swap(bool mission = false)
	{
		// OrderBy is stable: hints with a mission pet come first, the rest keep the search order.
		// With no hint at all, First() throws before Assert.Fail is reached.
		List<PBlockSlot> hint = Board.SearchHint().OrderBy(h => mission && Board.map.missionType.Contains((EMission)h[0].item.value) ? 0 : 1).First();
		PBlockSlot from = hint[hint.Count - 1];
		foreach (var (dx, dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
		{
			PBlockSlot to = Board.FindSlot(from.x + dx, from.y + dy);
			// A two-slot hint moves onto hint[0], the special. A three-slot hint must land in line
			// with the other two.
			if (null == to || (2 == hint.Count ? to != hint[0] : !InLine(hint[0], hint[1], to))) continue;
			UICamera.Drag(from.item.gameObject, new Vector2(40 * dx, -40 * dy));		// screen y is up
			RunUntilSettled();
			return;
		}
		Assert.Fail("no swap in the hint");
	}

	static bool InLine(params PBlockSlot[] s)
	{
		var xs = s.Select(a => a.x).Distinct().ToList();
		var ys = s.Select(a => a.y).Distinct().ToList();
		// Three distinct cells in one row or column spanning 2, e.g. x 2, 3, 4 at one y; a gap
		// such as 2, 3, 5 fails.
		return (1 == xs.Count && 3 == ys.Count && 2 == ys.Max() - ys.Min()) || (1 == ys.Count && 3 == xs.Count && 2 == xs.Max() - xs.Min());
	}

	// the level entered is played by swaps (pets of the mission first) to Level Clear; the swaps it took
	static int PlayToClear()
	{
		RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);
		int swaps = 0;
		// The cap of 20 is level 1's move limit. The loop ends as soon as the play leaves Idle.
		for (; PPlayManager.E_STATE.Idle == Play.state && swaps < 20; swaps++)
		{
			int moves = Play.moveLimit;
			Swap(true);
			// Checked only while still Idle: after the clearing swap the bonus spends the moves
			// left.
			if (PPlayManager.E_STATE.Idle == Play.state)
				Assert.Equal(moves - 1, Play.moveLimit);		// a swap that matched used a move
		}
		Assert.True(GSingletonMono<PUIManager>.Inst.uiPopupLevelClear.gameObject.activeSelf, "Level Clear did not show after " + swaps + " swaps, state " + Play.state);
		return swaps;
	}

	[Fact]
	public void Level1_PlayedFromTheMapToClear_StoresTheClearedStageAndItsStars_NextGoesBackToTheMap()
	{
		IntroToMap();
		int clover = GSingletonMono<PUserManager>.Inst.Clover;
		EnterLevel(1);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		int stageID = WorldMap.GetStageID(WorldMap.playStageIndex);
		Assert.Equal(1, stageID);

		// the board is built from Map/1.txt: a 7x7 board of 5 pets, 20 moves, 10 pets of kind 1 to clear
		Assert.Equal(7, Board.map.width);
		Assert.Equal(20, Play.moveLimit);
		Assert.Equal(5, Board.map.petCount);
		Assert.Equal(EMission.PET1, Board.map.missionType[0]);
		Assert.Equal("20", GSingletonMono<PUIManager>.Inst.hudMoves.lbMoves.text);
		Assert.Equal("10", GSingletonMono<PUIManager>.Inst.hudMission.lbCount[0].text);

		int clears = Events.LevelClear;
		int swaps = PlayToClear();
		Assert.Equal(clears + 1, Events.LevelClear);		// the level-clear event counts the first clear

		// the mission is done (its HUD count checked off): the bonus ran and Level Clear shows the score and its stars
		Assert.True(GSingletonMono<PUIManager>.Inst.hudMission.isClearAll());
		Assert.False(GSingletonMono<PUIManager>.Inst.hudMission.lbCount[0].enabled);
		Assert.Equal(0, Play.moveLimit);		// the moves left became bonus blocks
		Assert.True(swaps < 20);
		// At least the first star step, a percent of the map's score: e.g. score 1000 and step[0]
		// 50 give 500.
		Assert.True(Play.score >= Board.map.score * Board.map.step[0] / 100);
		int grade = PUserManager.GetGrade(Play.score, Board.map.header.score, Board.map.header.step);
		Assert.InRange(grade, 1, 3);

		// progress: the stage is cleared with its grade, the next stage is open, the clovers of the grade are given
		Assert.Equal(grade, WorldMap.GetStageClearGrade(stageID));
		Assert.Equal(1, WorldMap.GetStageClearCount(stageID));
		// Index 1 is stage 2's, the next one open.
		Assert.Equal(1, WorldMap.nowStageIndex);
		// Grade 1 gives no clover, grade 3 gives two.
		Assert.Equal(clover + grade - 1, GSingletonMono<PUserManager>.Inst.Clover);

		// Next: back on the map, the level's node shows its stars
		Click(CLEAR + "Button (Next)");
		Assert.NotNull(RunUntilShown(LEVEL1 + "/Level Rating on Map-" + grade + "(Clone)"));
		Assert.Equal("Map", SceneManager.GetActiveScene().name);
		// the green land is drawn up to the navi's level 1 (200), grows by level 2's rise (Map-1: nodes 150 apart), then the
		// navi walks on to level 2: the land a new start draws
		UISprite land = Active("UI Root (2D)/Map-1(Clone)/Panel_BG/Bg/Ground (Green)/Sprite (Green Land)").GetComponent<UISprite>();
		Assert.InRange(land.height, 200, 200 + 150 - 1);
		Assert.NotNull(RunUntilShown(string.Format(NODE, 1, 2) + "/Navi(Clone)"));
		Assert.Equal(200 + 150, land.height);
		Assert.DoesNotContain("Exception", m_log.ToString());
	}

	// Level Clear's other buttons: the package offers sell for berries (or say there are too few), Share asks to
	// connect Facebook, Restart plays the level again for a heart
	[Fact]
	public void LevelClear_PackageOffersSellForBerries_ShareAsksForFacebook_RestartPlaysAgain()
	{
		IntroToMap();
		EnterLevel(1);
		PlayToClear();
		PUserManager user = GSingletonMono<PUserManager>.Inst;

		// Package 1 costs 30 here: 29 berries need "1" more.
		user.Berry = 29;
		Click(CLEAR + "Button (Package-1)");
		Assert.Equal("1", Shown("NotEnough (BerryForShop)(Clone)/uiLabelNeed"));
		Click("NotEnough (BerryForShop)(Clone)/Button (Close)");
		Assert.Null(Active("Package Purchase (InGame)(Clone)"));

		user.Berry = 60;
		int bombs = GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Bomb);
		Click(CLEAR + "Button (Package-2)");
		// 60 - 54 = 6.
		Assert.Equal("54", Shown("Package Purchase (InGame)(Clone)/uiLabelBerry"));
		Click("Package Purchase (InGame)(Clone)/Button (Buy)");
		Assert.Equal(6, user.Berry);
		Assert.Equal(bombs + 3, GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Bomb));	// package B: 3 bombs among its boosters
		Assert.Null(Active("Package Purchase (InGame)(Clone)"));
		Click("Confirm (ItemPurchase)(Clone)/Button (OK)");
		Assert.Null(Active("Confirm (ItemPurchase)(Clone)"));

		Click(CLEAR + "Button (Share)");
		Assert.NotNull(Active("FB Need Connection(Clone)"));
		Click("FB Need Connection(Clone)/Button (Cancel)");

		int hearts = user.Heart;
		Click(CLEAR + "Button (Restart)");
		// Without the trailing slash the path names the popup itself.
		Assert.Null(Active(CLEAR.TrimEnd('/')));
		Assert.Equal(hearts - 1, user.Heart);
		RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);
		Assert.Equal(20, Play.moveLimit);

		int clears = Events.LevelClear;
		PlayToClear();
		Assert.Equal(clears, Events.LevelClear);		// a second clear of the stage is not counted again
		Assert.DoesNotContain("Exception", m_log.ToString());
	}
}
