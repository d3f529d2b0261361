using UnityEngine;
// TCoin 부족 : 닫거나 탭조이 오퍼월에서 TCoin 을 모은다
public class PUIPopupNotEnoughTCoin : PUIBase {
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
	public void OnOfferWall() {
		gameObject.SetActive(false);
		GSingletonMono<GTapJoyManager>.Inst.ShowPlacement(PConfig.TAPJOY_OFFERWALL, null);
	}
}
