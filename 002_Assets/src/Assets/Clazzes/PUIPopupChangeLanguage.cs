using UnityEngine;

// 언어 변경 팝업 (인트로): 게임이 지원하는 언어 중 하나를 PUserManager.MyLanguage 로 고른다
public class PUIPopupChangeLanguage : PUIBase {
	// Localization 언어 이름 (PCsvManager 의 Quest csv, 팝업들의 언어별 처리와 같은 이름)
	public static readonly string[] LANGUAGES = { "English", "Korean", "Japanese", "Chinese", "Portuguese", "Thai" };

	//==============================================================
	public override void OnEnable() {
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	//==============================================================
	// event handlers
	public void OnClickLanguage(string language) {
		if (System.Array.IndexOf(LANGUAGES, language) < 0) {
			Debug.LogWarning("PUIPopupChangeLanguage:OnClickLanguage() unknown language=" + language);
			return;
		}

		GSingletonMono<PUserManager>.Inst.MyLanguage = language;
		Localization.language = language;

		gameObject.SetActive(false);
	}
	public void OnClose() {
		gameObject.SetActive(false);
	}
}
