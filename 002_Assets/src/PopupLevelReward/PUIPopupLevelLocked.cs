/*
 * Locked level popup showing a stage number; while enabled it is pushed on PEscapeManager with
 * "OnClose".
 */
using UnityEngine;

// [203] 잠긴 레벨(보스 스테이지 자물쇠) 팝업
public class PUIPopupLevelLocked : PUIBase {
	public UILabel uiLabelLevel;		//set by inspector
	//--------------------------------------------------------
	public override void OnEnable() {
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	//--------------------------------------------------------
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	//--------------------------------------------------------
	public void Init(int nStageID) {
		// The stage number fills placeholder {0} of the localized "PopLevel_lv" text, and Init
		// opens the popup itself.
		uiLabelLevel.text = string.Format(Localization.Get("PopLevel_lv", true), nStageID);
		gameObject.SetActive(true);
	}
	//--------------------------------------------------------
	public void OnClose() {
		gameObject.SetActive(false);
	}
	//--------------------------------------------------------
}
