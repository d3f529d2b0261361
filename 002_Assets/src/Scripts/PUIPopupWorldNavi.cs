using UnityEngine;
// [703] 월드 네비게이션: 도달한 월드를 골라 그 월드 맵으로 이동
public class PUIPopupWorldNavi : PUIBase {
	//---
	public override void OnEnable() {
		base.OnEnable();

		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	// 월드가 열렸는지: 그 월드의 첫 스테이지까지 진행했을 때
	public bool IsOpen(int mapID) {
		PWorldMapData data = GSingletonMono<PWorldMapManager>.Inst.worldMapData;
		if(null == data || !data.HasMap(mapID))
			return false;

		return data.GetStartIdex(mapID) <= GSingletonMono<PWorldMapManager>.Inst.nowStageIndex;
	}

	// event handlers
	public void OnClickWorld(string strMapID) {
		int mapID = GValueParse.IntParse(strMapID);
		if(!IsOpen(mapID))
			return;

		gameObject.SetActive(false);

		if(GSingletonMono<PWorldMapManager>.Inst.worldMapID == mapID)
			return;

		GSingletonMono<PWorldMapUIManager>.Inst.uiWorldMapLoading.ChangeMap(mapID);
	}
	public void OnClose() {
		gameObject.SetActive(false);
	}
}
