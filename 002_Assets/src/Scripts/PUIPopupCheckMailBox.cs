/*
 * Mailbox popup that, on close by button or escape, calls CheckEvent on the PCheckEvent of the
 * scene object named CheckEvent, then hides itself.
 */
using UnityEngine;
public class PUIPopupCheckMailBox : PUIBase {
	private GameObject CheckEvent;
	//---
	public override void Awake() {
		base.Awake();
		CheckEvent = GameObject.Find("CheckEvent");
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
		CheckEvent.GetComponent<PCheckEvent>().CheckEvent();
		gameObject.SetActive(false);
	}
}
