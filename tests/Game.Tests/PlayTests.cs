// A level played from its map file to clear: from the intro and the map, level 1 (Map/1.txt) loaded by
// PScenePlay/PBlockManager, swaps made as the player's `drag` makes them, through PPlayManager's states to Level Clear,
// the progress kept in PWorldMapManager/PUserManager, and Level Clear's buttons tapped as the player's `click`.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests : SceneTest
{
	const string CLEAR = "Level Clear(Clone)/";

	public PlayTests()
	{
		UnityEngine.Random.InitState(1);
	}

	static PPlayManager Play { get { return GSingletonMono<PPlayManager>.Inst; } }
	static PBlockManager Board { get { return GSingletonMono<PBlockManager>.Inst; } }
	static PWorldMapManager WorldMap { get { return GSingletonMono<PWorldMapManager>.Inst; } }

	// runs frames until the play waits for a swap (Idle) or has ended
	internal static void RunUntilSettled(int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			EngineLoop.Frame();
			if (Play.state == PPlayManager.E_STATE.Idle || Play.state == PPlayManager.E_STATE.Failure) return;
			if (Play.state == PPlayManager.E_STATE.Success && GSingletonMono<PUIManager>.Inst.uiPopupLevelClear.gameObject.activeSelf) return;
		}
	}

	static int ValueAt(int[,] v, int x, int y)
	{
		return (0 > x || 0 > y || v.GetLength(0) <= x || v.GetLength(1) <= y) ? 0 : v[x, y];
	}

	static bool MakesLine(int[,] v, int x, int y)
	{
		int n = v[x, y];
		if (0 == n) return false;
		int h = 1, w = 1;
		for (int i = x - 1; ValueAt(v, i, y) == n; i--) h++;
		for (int i = x + 1; ValueAt(v, i, y) == n; i++) h++;
		for (int j = y - 1; ValueAt(v, x, j) == n; j--) w++;
		for (int j = y + 1; ValueAt(v, x, j) == n; j++) w++;
		return 3 <= h || 3 <= w;
	}

	// a swap of two normal pets that makes a line, read from the board's slots; pets of the mission first
	static bool FindSwap(int wanted, out PBlockSlot from, out Vector2 drag)
	{
		int w = Board.map.width, h = Board.map.height;
		var v = new int[w, h];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
			{
				PBlockSlot s = Board.FindSlot(x, y);
				v[x, y] = (null != s && null != s.item && PBlockItem.E_TYPE.Normal == s.item.type && s.item.enableInputMoving) ? s.item.value : 0;
			}
		from = null;
		drag = Vector2.zero;
		bool found = false;
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				foreach (var d in new[] { (1, 0), (0, 1) })
				{
					int dx = x + d.Item1, dy = y + d.Item2;
					if (dx >= w || dy >= h || 0 == v[x, y] || 0 == ValueAt(v, dx, dy) || v[x, y] == v[dx, dy]) continue;
					(v[x, y], v[dx, dy]) = (v[dx, dy], v[x, y]);
					bool line = MakesLine(v, x, y) || MakesLine(v, dx, dy);
					bool mission = line && ((MakesLine(v, x, y) && v[x, y] == wanted) || (MakesLine(v, dx, dy) && v[dx, dy] == wanted));
					(v[x, y], v[dx, dy]) = (v[dx, dy], v[x, y]);
					if (!line || (found && !mission)) continue;
					from = Board.FindSlot(x, y);
					drag = d.Item1 == 1 ? new Vector2(40, 0) : new Vector2(0, -40);		// right, or down (screen y up)
					found = true;
					if (mission) return true;
				}
		return found;
	}

	// from the map: the level's node, then its popup's Play; the Level scene starts
	internal static void EnterLevel(int stageID)
	{
		Click(LEVEL1.Substring(0, LEVEL1.Length - 1) + stageID);
		Click("Level(Clone)/Button (Play)");
		EngineLoop.Frame();
	}

	// the player's `drag` of a swap that makes a line (pets of kind `wanted` first), then frames until the play settles
	internal static void Swap(int wanted = 0)
	{
		PBlockSlot from;
		Vector2 drag;
		Assert.True(FindSwap(wanted, out from, out drag), "no swap on the board");
		UICamera.Drag(from.item.gameObject, drag);
		RunUntilSettled();
	}

	// the level entered is played by swaps (pets of kind 1 first) to Level Clear; the swaps it took
	static int PlayToClear()
	{
		RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);
		int swaps = 0;
		for (; PPlayManager.E_STATE.Idle == Play.state && swaps < 20; swaps++)
		{
			int moves = Play.moveLimit;
			Swap(1);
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

		int swaps = PlayToClear();

		// the mission is done (its HUD count checked off): the bonus ran and Level Clear shows the score and its stars
		Assert.True(GSingletonMono<PUIManager>.Inst.hudMission.isClearAll());
		Assert.False(GSingletonMono<PUIManager>.Inst.hudMission.lbCount[0].enabled);
		Assert.Equal(0, Play.moveLimit);		// the moves left became bonus blocks
		Assert.True(swaps < 20);
		Assert.True(Play.score >= Board.map.score * Board.map.step[0] / 100);
		int grade = PUserManager.GetGrade(Play.score, Board.map.header.score, Board.map.header.step);
		Assert.InRange(grade, 1, 3);

		// progress: the stage is cleared with its grade, the next stage is open, the clovers of the grade are given
		Assert.Equal(grade, WorldMap.GetStageClearGrade(stageID));
		Assert.Equal(1, WorldMap.GetStageClearCount(stageID));
		Assert.Equal(1, WorldMap.nowStageIndex);
		Assert.Equal(clover + grade - 1, GSingletonMono<PUserManager>.Inst.Clover);

		// Next: back on the map, the level's node shows its stars
		Click(CLEAR + "Button (Next)");
		Assert.NotNull(RunUntilShown(LEVEL1 + "/Level Rating on Map-" + grade + "(Clone)"));
		Assert.Equal("Map", SceneManager.GetActiveScene().name);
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

		user.Berry = 29;
		Click(CLEAR + "Button (Package-1)");
		Assert.Equal("1", Shown("NotEnough (BerryForShop)(Clone)/uiLabelNeed"));
		Click("NotEnough (BerryForShop)(Clone)/Button (Close)");
		Assert.Null(Active("Package Purchase (InGame)(Clone)"));

		user.Berry = 60;
		int bombs = GSingletonMono<PItemManager>.Inst.GetAmount(PItemManager.E_TYPE.Bomb);
		Click(CLEAR + "Button (Package-2)");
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
		Assert.Null(Active(CLEAR.TrimEnd('/')));
		Assert.Equal(hearts - 1, user.Heart);
		RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);
		Assert.Equal(20, Play.moveLimit);
		Assert.DoesNotContain("Exception", m_log.ToString());
	}
}
