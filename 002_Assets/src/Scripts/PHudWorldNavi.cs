/*
 * Opens the world navigation popup when clicked.
 */
using UnityEngine;
public class PHudWorldNavi : PUIBase {
	// event handlers
	public void OnClick() {
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupWorldNavi.gameObject.SetActive(true);
	}
}
