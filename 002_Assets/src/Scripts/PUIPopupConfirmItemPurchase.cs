using UnityEngine;
// 구매 완료 안내 (월드맵의 상점들, 인게임의 부스터/패키지 구매가 띄움)
public class PUIPopupConfirmItemPurchase : PUIBase {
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
