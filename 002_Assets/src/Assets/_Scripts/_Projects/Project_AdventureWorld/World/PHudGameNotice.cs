/*
 * Handles the game notice button and its "!" badge. The shared isShowNotificaion flag on
 * PWorldMapUIManager decides whether ShowCount may show the badge.
 */
using UnityEngine;

public class PHudGameNotice : PUIBase
{
    string notiText = "[b]![/b]";
    #region cb

    public void OnClick()
    {
        PWorldMapUIManager.Inst.uiPopupGameNotice.gameObject.SetActive(true);
        PWorldMapUIManager.Inst.noticeCount.gameObject.SetActive(false);

        // Clearing the flag means later ShowCount calls keep the badge hidden until something sets
        // the flag again.
        PWorldMapUIManager.Inst.isShowNotificaion = false;

    }

    public void ShowCount()
    {
        if(PWorldMapUIManager.Inst.isShowNotificaion)
        {
            PWorldMapUIManager.Inst.noticeCount.gameObject.SetActive(true);
            PWorldMapUIManager.Inst.noticeCount.SetCount(notiText);
        }
      
    }

    #endregion
}
