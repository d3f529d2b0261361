/*
 * Asks whether to quit the app, and offers a Facebook share. The escape key is mapped to OnNo
 * while the popup is shown. Sharing needs a Facebook connection, and only a completed share opens
 * the shared popup.
 */
using UnityEngine;
public class PUIPopupAppClose : PUIBase {
	//---
	public override void OnEnable() {
		base.OnEnable();

		// Escape now calls OnNo; OnDisable pops this entry, so any deactivation, not just OnNo,
		// undoes the push.
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnNo");
	}
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	// event handlers
	public void OnYes() {
		Application.Quit();
	}
	public void OnNo() {
		gameObject.SetActive(false);
	}

	public void OnClickShare() {
		if(GSingletonMono<GFaceBookManager>.Inst.connected) {
			// Localization.language picks the share title and description; Thai and any unmatched
			// language get the English text.
			switch(Localization.language) {
			case "Portuguese" :
				GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID" ,"Pet vs. Zombie 2 : Virus do zombi","Você precisa ser estressado para jogar?" ,"https://share.example/game" ,OnFaceBookShareCB); //P, BR
				break;
			case "Japanese" :
				GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID" ,"ペット対ゾンビ2 : ゾンビウイルス","あなたはゲームをするためにストレスを感じる必要がありますか?" ,"https://share.example/game" ,OnFaceBookShareCB); //日本語
				break;
			case "Korean" :
				GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID" ,"펫vs.좀비2 : 좀비 바이러스","게임하는데 스트레스 받을 필요 있나요?!" ,"https://share.example/game" ,OnFaceBookShareCB); //한국어
				break;
			case "Chinese" :
				GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID" ,"宠物与僵尸2 : 僵尸病毒" ,"你需要强调玩游戏吗?" ,"https://share.example/game",OnFaceBookShareCB ); //中国
				break;
			case "Thai" :
				GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID" ,"Pet vs. Zombie 2 : Zombie Virus" ,"Do you need to be stressed to play game?" ,"https://share.example/game",OnFaceBookShareCB); //タイ
				break;
			default :
				GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID" ,"Pet vs. Zombie 2 : Zombie Virus" ,"Do you need to be stressed to play game?" ,"https://share.example/game",OnFaceBookShareCB);
				break;
			}
		}
		else {
			// Without a Facebook connection, nothing is shared and the connection popup opens
			// instead.
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupFBNeedConnection.gameObject.SetActive(true);
		}
	}
	void OnFaceBookShareCB(string postID, string error, bool IsCancelled) {
		// A share that was cancelled or reported any non-empty error ends silently.
		if (IsCancelled || !string.IsNullOrEmpty(error))
			return ;
		else {
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupFBShared.gameObject.SetActive(true);
		}
	}
}
