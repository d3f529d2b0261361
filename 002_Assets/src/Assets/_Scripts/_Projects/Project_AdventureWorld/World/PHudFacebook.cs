/*
 * Shares a localized game link to Facebook when the Facebook manager reports a connection, and
 * otherwise opens a popup asking the player to connect. The Localization language name picks the
 * title and description. Thai and any unlisted language use the English text. OnFaceBookShareCB
 * runs after the share and opens the success popup only when the share was neither cancelled nor
 * failed.
 */
using UnityEngine;

public class PHudFacebook : PUIBase
{
    #region cb

    public void OnClick()
    {
        if (GFaceBookManager.Inst.connected)
        {
            // Matching uses the exact language-name strings, so a name spelled any other way falls
            // through to the default case.
            switch (Localization.language)
            {
                case "Korean":
                    // Every case passes the same share link, image address and callback; only the
                    // title and description differ.
                    GFaceBookManager.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID", "펫vs.좀비2 : 좀비 바이러스", "게임하는데 스트레스 받을 필요 있나요?!", "https://share.example/game", OnFaceBookShareCB);
                    break;
                case "Japanese":
                    GFaceBookManager.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID", "ペット対ゾンビ2 : ゾンビウイルス", "あなたはゲームをするためにストレスを感じる必要がありますか?", "https://share.example/game", OnFaceBookShareCB);
                    break;
                case "Chinese":
                    GFaceBookManager.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID", "宠物与僵尸2 : 僵尸病毒", "你需要强调玩游戏吗?", "https://share.example/game", OnFaceBookShareCB);
                    break;
                case "Portuguese":
                    GFaceBookManager.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID", "Pet vs. Zombie 2 : Virus do zombi", "Você precisa ser estressado para jogar?", "https://share.example/game", OnFaceBookShareCB);
                    break;
                case "Thai":
                    GFaceBookManager.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID", "Pet vs. Zombie 2 : Zombie Virus", "Do you need to be stressed to play game?", "https://share.example/game", OnFaceBookShareCB);
                    break;
                default:
                    GFaceBookManager.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID", "Pet vs. Zombie 2 : Zombie Virus", "Do you need to be stressed to play game?", "https://share.example/game", OnFaceBookShareCB);
                    break;
            }
        }
        else
        {
            PWorldMapUIManager.Inst.uiPopupFBNeedConnection.gameObject.SetActive(true);
        }
    }

    private void OnFaceBookAppInviteCB(string error, bool IsCancelled)
    {

    }

    private void OnFaceBookShareCB(string postID, string error, bool IsCancelled)
    {
        // A null or empty error counts as success, and postID is not read.
        if (IsCancelled || !string.IsNullOrEmpty(error))
        {
            return;
        }
        PWorldMapUIManager.Inst.uiPopupFBShared.gameObject.SetActive(true);
    }
    #endregion
}
