/*
 * Options popup: on opening it copies the user's BGM, SFX and push settings into three "off"
 * markers. Each click flips its setting in PUserManager and redraws the marker. The cloud buttons
 * move the shared cloud service popup from Proceed to Success or Fail. While enabled it is pushed
 * on PEscapeManager with "OnClose".
 */
using UnityEngine;
// [203] 월드맵 옵션: 배경음/효과음/푸시 설정, 클라우드 저장/불러오기
public class PUIPopupAppOption : PUIBase {
	public GameObject goBgmOff; //set by inspector
	public GameObject goSfxOff; //set by inspector
	public GameObject goPushOff; //set by inspector

	//properties
	// PUserManager.sfxMute 가 바뀌면 열려있는 옵션 창에 표시
	public bool sfxMute {
		// Reads and writes only the marker, not PUserManager, so setting it changes the display
		// alone.
		get {
			return goSfxOff.activeSelf;
		}
		set {
			goSfxOff.SetActive(value);
		}
	}

	//---
	public override void OnEnable() {
		base.OnEnable();

		goBgmOff.SetActive(GSingletonMono<PUserManager>.Inst.bgmMute);
		goSfxOff.SetActive(GSingletonMono<PUserManager>.Inst.sfxMute);
		// Inverted: the marker is on when push is off.
		goPushOff.SetActive(!GSingletonMono<PUserManager>.Inst.push);

		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	// cloud
	public void SaveCloud() {
		PUIPopupCloudService popup = _OpenCloudService(PUIPopupCloudService.E_TYPE.Save);
		// A false return means the save never started, so the popup shows Fail at once; otherwise
		// OnCloudCB sets the result later.
		if(!GSingletonMono<PStorage>.Inst.SaveCloud(OnCloudCB)) {
			popup.state = PUIPopupCloudService.E_STATE.Fail;
		}
	}
	public void LoadCloud() {
		PUIPopupCloudService popup = _OpenCloudService(PUIPopupCloudService.E_TYPE.Load);
		if(!GSingletonMono<PStorage>.Inst.LoadCloud(OnCloudCB)) {
			popup.state = PUIPopupCloudService.E_STATE.Fail;
		}
	}
	PUIPopupCloudService _OpenCloudService(PUIPopupCloudService.E_TYPE eType) {
		PUIPopupCloudService popup = GSingletonMono<PWorldMapUIManager>.Inst.uiPopupCloudService;
		popup.type = eType;
		popup.state = PUIPopupCloudService.E_STATE.Proceed;
		popup.gameObject.SetActive(true);
		return popup;
	}
	void OnCloudCB(bool success) {
		// Writes the popup held by PWorldMapUIManager, the same one _OpenCloudService opened.
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupCloudService.state = success ? PUIPopupCloudService.E_STATE.Success : PUIPopupCloudService.E_STATE.Fail;
	}

	// event handlers
	public void OnClickBGM() {
		GSingletonMono<PUserManager>.Inst.bgmMute = !GSingletonMono<PUserManager>.Inst.bgmMute;
		goBgmOff.SetActive(GSingletonMono<PUserManager>.Inst.bgmMute);
	}
	public void OnClickSFX() {
		GSingletonMono<PUserManager>.Inst.sfxMute = !GSingletonMono<PUserManager>.Inst.sfxMute;
		sfxMute = GSingletonMono<PUserManager>.Inst.sfxMute;
	}
	public void OnClickPush() {
		GSingletonMono<PUserManager>.Inst.push = !GSingletonMono<PUserManager>.Inst.push;
		goPushOff.SetActive(!GSingletonMono<PUserManager>.Inst.push);
	}
	public void OnClose() {
		gameObject.SetActive(false);
	}
}
