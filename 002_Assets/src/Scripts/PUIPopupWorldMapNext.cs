/*
 * Closes itself on Next or Close. Next then loads the map numbered one past the current world, but
 * only if the loaded map data holds that map.
 */
using UnityEngine;
// [703] 월드의 끝: 다음 월드로 이동
public class PUIPopupWorldMapNext : PUIBase {
	//---
	public override void OnEnable() {
		base.OnEnable();

		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	// event handlers
	public void OnNext() {
		gameObject.SetActive(false);

		int nextMapID = GSingletonMono<PWorldMapManager>.Inst.worldMapID + 1;
		PWorldMapData data = GSingletonMono<PWorldMapManager>.Inst.worldMapData;
		// If world 3 is current, map 4 loads only when present; otherwise the popup just closes.
		if(null == data || !data.HasMap(nextMapID))
			return;

		GSingletonMono<PWorldMapUIManager>.Inst.uiWorldMapLoading.ChangeMap(nextMapID);
	}
	public void OnClose() {
		gameObject.SetActive(false);
	}
}
