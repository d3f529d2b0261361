/*
 * Shows and hides the booster bag by moving it on or off screen instead of deactivating it,
 * pushing and popping its escape entry by hand.
 */
using UnityEngine;
public class PUIPopupBoosterBag : PUIBase {
	//---
	public void OnShow() {
		base.OnEnable();
		gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}

	public void OnClose() {
		gameObject.transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
}
