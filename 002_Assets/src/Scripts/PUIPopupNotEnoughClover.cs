/*
 * Clover shortage popup; while enabled it is pushed on PEscapeManager with "OnClose", and popped
 * on disable.
 */
using UnityEngine;
// 클로버 부족 안내
public class PUIPopupNotEnoughClover : PUIBase {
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
}
