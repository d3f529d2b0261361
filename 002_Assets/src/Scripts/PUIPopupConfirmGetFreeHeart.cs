using UnityEngine;
/// <summary>
/// Confirm popup that runs the callback given to Init, if any, when closed by button or escape,
/// then hides itself; the callback stays set for later shows.
/// </summary>
public class PUIPopupConfirmGetFreeHeart : PUIBase {
	System.Action cbCallback = null;
	//---
	public void Init(System.Action cbCallback) {
		this.cbCallback = cbCallback;
	}

	public override void OnEnable() {
		base.OnEnable();

		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	// event handlers
	public void OnClose() {
		if (null != cbCallback) cbCallback();

		gameObject.SetActive(false);
	}
}
