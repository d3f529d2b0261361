/*
 * Test handlers that add hearts or berries to the user and mark the current world map stage
 * cleared with a random grade.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestEditLevel : PUIBase {

	public void OnClickHeart() {
		GSingletonMono<PUserManager>.Inst.Heart = GSingletonMono<PUserManager>.Inst.Heart + 1;
	}

	public void OnClickBerry() {
		GSingletonMono<PUserManager>.Inst.Berry = GSingletonMono<PUserManager>.Inst.Berry + 50;
	}

	public void OnClearLevel() {

		// The stage ID is looked up from playStageIndex on the next line, so that index must be
		// set first.
		GSingletonMono<PWorldMapManager>.Inst.playStageIndex = GSingletonMono<PWorldMapManager>.Inst.nowStageIndex;
		// The integer form of Random.Range excludes its upper bound, so the grade is 1, 2 or 3.
		GSingletonMono<PWorldMapManager>.Inst.UpdateStageClearGrade(GSingletonMono<PWorldMapManager>.Inst.GetStageID(GSingletonMono<PWorldMapManager>.Inst.playStageIndex), Random.Range(1, 4));
		GSingletonMono<PWorldMapManager>.Inst.nowStageIndex++;

		// Init is called only after the grade and the advanced stage index are both in place.
		GSingletonMono<PWorldMapManager>.Inst.Init();
	}
}
