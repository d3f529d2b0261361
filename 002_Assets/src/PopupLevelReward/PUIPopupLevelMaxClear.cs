/*
 * Notice popup whose confirm button only hides it; no escape-key handler is registered.
 */
using UnityEngine;

public class PUIPopupLevelMaxClear : PUIBase {
	//--------------------------------------------------------
	public void OnConfirm() {
		gameObject.SetActive(false);
	}
	//--------------------------------------------------------
}
