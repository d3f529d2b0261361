using UnityEngine;
// 딸기(베리) 상점 : 결제는 안에 든 PUIShopBerry 가 한다
public class PUIPopupStrawberryShop : PUIBase {
	public PUIShopBerry uiShopBerry; //set by inspector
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
		// 결제 중에는 닫지 않는다
		if (uiShopBerry.goCollider.activeSelf)
			return;

		gameObject.SetActive(false);
	}
}
