// A level played from its map file to clear: scene Level built by the player, level 1 (Map/1.txt) loaded by
// PScenePlay/PBlockManager, swaps made as the player's `drag` makes them (OnPress/OnDrag/OnPress on a block),
// through PPlayManager's states to Level Clear and the progress kept in PWorldMapManager/PUserManager.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayTests : GameTest
{
	public PlayTests()
	{
		UnityEngine.Random.InitState(1);
	}

	static PPlayManager Play { get { return GSingletonMono<PPlayManager>.Inst; } }
	static PBlockManager Board { get { return GSingletonMono<PBlockManager>.Inst; } }
	static PWorldMapManager WorldMap { get { return GSingletonMono<PWorldMapManager>.Inst; } }

	// runs frames until the play waits for a swap (Idle) or has ended
	static void RunUntilSettled(int maxFrames = 3000)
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

	[Fact]
	public void Level1_PlayedFromItsMapFileToClear_StoresTheClearedStageAndItsStars()
	{
		// the world map's level popup has chosen the first stage (PUIPopupLevel.ChangeLevelScene)
		PGameEventManager events = GSingletonMono<PGameEventManager>.Inst;
		events.CheckStrawBerryLevel = false;
		events.HeratEvent = new InfinityHeart { StartDate = "2000-01-01", EndDate = "2000-01-31" };	// no infinity-heart day
		events.HeratEvent.TargetDays.AddRange(new[] { 1, 2, 3 });
		WorldMap.playStageIndex = 0;
		WorldMap.nowStageIndex = 0;
		int stageID = WorldMap.GetStageID(WorldMap.playStageIndex);
		Assert.Equal(1, stageID);
		int clover = GSingletonMono<PUserManager>.Inst.Clover;

		Player.output = TextWriter.Null;
		Player.Start("Level");
		Assert.Equal("Level", SceneManager.GetActiveScene().name);

		// the board is built from Map/1.txt: a 7x7 board of 5 pets, 20 moves, 10 pets of kind 1 to clear
		Assert.Equal(7, Board.map.width);
		Assert.Equal(20, Play.moveLimit);
		Assert.Equal(5, Board.map.petCount);
		Assert.Equal(EMission.PET1, Board.map.missionType[0]);
		Assert.Equal("20", GSingletonMono<PUIManager>.Inst.hudMoves.lbMoves.text);
		Assert.Equal("10", GSingletonMono<PUIManager>.Inst.hudMission.lbCount[0].text);

		RunUntilSettled();
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);

		int swaps = 0;
		while (PPlayManager.E_STATE.Idle == Play.state && swaps < 20)
		{
			PBlockSlot from;
			Vector2 drag;
			Assert.True(FindSwap(1, out from, out drag), "no swap on the board");
			GameObject block = from.item.gameObject;
			int moves = Play.moveLimit;

			// the player's `drag`: press, drag, release on the block
			block.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			EngineLoop.Frame();
			block.SendMessage("OnDrag", drag, SendMessageOptions.DontRequireReceiver);
			EngineLoop.Frame();
			block.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			RunUntilSettled();
			swaps++;

			if (PPlayManager.E_STATE.Idle == Play.state)
				Assert.Equal(moves - 1, Play.moveLimit);		// a swap that matched used a move
		}

		// the mission is done (its HUD count checked off): the bonus ran and Level Clear shows the score and its stars
		Assert.True(GSingletonMono<PUIManager>.Inst.hudMission.isClearAll());
		Assert.False(GSingletonMono<PUIManager>.Inst.hudMission.lbCount[0].enabled);
		Assert.Equal(0, Play.moveLimit);		// the moves left became bonus blocks
		PUIPopupLevelClear clear = GSingletonMono<PUIManager>.Inst.uiPopupLevelClear;
		Assert.True(clear.gameObject.activeSelf, "Level Clear did not show after " + swaps + " swaps, state " + Play.state);
		Assert.True(swaps < 20);
		Assert.True(Play.score >= Board.map.score * Board.map.step[0] / 100);
		int grade = PUserManager.GetGrade(Play.score, Board.map.header.score, Board.map.header.step);
		Assert.InRange(grade, 1, 3);

		// progress: the stage is cleared with its grade, the next stage is open, the clovers of the grade are given
		Assert.Equal(grade, WorldMap.GetStageClearGrade(stageID));
		Assert.Equal(1, WorldMap.GetStageClearCount(stageID));
		Assert.Equal(1, WorldMap.nowStageIndex);
		Assert.Equal(clover + grade - 1, GSingletonMono<PUserManager>.Inst.Clover);
		Assert.DoesNotContain("Exception", m_log.ToString());
	}
}
