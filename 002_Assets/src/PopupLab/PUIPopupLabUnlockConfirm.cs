/*
 * Yes/no confirmation for a lab unlock. Yes runs cbYes and then hides the popup, while No and the
 * escape key only hide it.
 */
using UnityEngine;

public class PUIPopupLabUnlockConfirm : PUIBase {
	//--------------------------------------------------------
	public System.Action cbYes;
	//--------------------------------------------------------
	public override void OnEnable() {
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnNo");
	}
	//--------------------------------------------------------
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	//--------------------------------------------------------
	public void OnYes() {
		// The callback runs while the popup is still active; hiding afterwards triggers OnDisable
		// and pops the escape entry.
		if (null != cbYes) {
			cbYes();
		}

		gameObject.SetActive(false);
	}
	//--------------------------------------------------------
	public void OnNo() {
		gameObject.SetActive(false);
	}
	//--------------------------------------------------------
}
