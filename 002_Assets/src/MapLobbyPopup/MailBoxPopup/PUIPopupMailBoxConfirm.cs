/*
 * Shows a mail-box confirmation message. When it is closed, by button or escape key, it hides
 * itself and then runs the onConfirm callback the caller supplied.
 */
using UnityEngine;

public class PUIPopupMailBoxConfirm : PUIBase {
	//--------------------------------------------------------
	public UILabel lbMsg;
	public System.Action onConfirm = null;
	//--------------------------------------------------------
	public void Init(bool isGetAll = false) {
		// The default false shows the received text, which is what the mail node uses; true shows
		// the confirm text.
		if(isGetAll) {
			lbMsg.text = Localization.Get("PopMail_confirm");
		}
		else {
			lbMsg.text = Localization.Get("PopMail_recieved");
		}
	}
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
	public void OnClose() {
        // Hiding first runs OnDisable, so the escape registration is popped before the callback
        // runs.
        gameObject.SetActive(false);
		if(null != onConfirm)
			onConfirm();
	}
	//--------------------------------------------------------
}
