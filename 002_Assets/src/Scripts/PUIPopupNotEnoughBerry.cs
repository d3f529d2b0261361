/*
 * Berry shortage popup; while enabled it is pushed on PEscapeManager with "OnClose".
 */
using UnityEngine;
// 베리 부족 : 닫거나 딸기 상점으로 간다
public class PUIPopupNotEnoughBerry : PUIBase {
	//---
	public override void OnEnable() {
		base.OnEnable();

		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	// event handlers
	public void OnClose() {
		gameObject.SetActive(false);
	}
	public void OnShop() {
		// Hides itself first, then opens the strawberry shop popup.
		gameObject.SetActive(false);
		GSingletonMono<PWorldMapUIManager>.Inst.uiPoupStrawberryShop.gameObject.SetActive(true);
	}
}
