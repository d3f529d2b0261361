/*
 * Drives the quest HUD button, which has no level lock. Each FixedUpdate checks for new quests
 * after a world-map level change and refreshes the badge counter when GetBadgeCount changes. A
 * click opens and initializes the quest popup.
 */
using UnityEngine;

public class PHudQuest : PUIBase
{
    public bool isNotiCountShow;

    private int cacheLv = -1;
    private int cacheCount = -1;


    #region common

    public override void Awake()
    {
        base.Awake();

        int count = PQuestManager.Inst.GetBadgeCount();
        ShowCount(count);
    }

    void FixedUpdate()
    {
        CheckNewNode();

        int count =PQuestManager.Inst.GetBadgeCount();
        if (cacheCount != count)
            ShowCount(count);
    }
    
    void ShowCount(int count)
    {
        cacheCount = count;
        PWorldMapUIManager.Inst.hudQuestCount.gameObject.SetActive(0 < count);
        PWorldMapUIManager.Inst.hudQuestCount.SetCount(count);
        isNotiCountShow = 0 < count;
    }

	private bool isShow()
	{
		return true;
	}

	#endregion

	#region private

	private bool CheckNewNode()
	{
		// cacheLv starts at -1, so the first tick runs the check. After that it runs only when the
		// level differs from the last level checked.
		if (cacheLv == PWorldMapManager.Inst.Lv)
			return false;

		// This returns before cacheLv is updated, so a level change seen while a notification is
		// open is retried on a later tick.
		if (PWorldMapUIManager.Inst.uiPopupNotification.gameObject.activeSelf)
			return false;
		cacheLv = PWorldMapManager.Inst.Lv;

		// cacheLv is already recorded here, so when there are no new quests the check stays quiet
		// until the next level change.
		if (0 >= PQuestManager.Inst.CheckNewQuest())
			return false;
		

        PWorldMapUIManager.Inst.uiPopupLevel.gameObject.SetActive(false);
        PLabManager.Inst.ClearNewNode();

        PWorldMapUIManager.Inst.uiPopupQuestNotify.gameObject.SetActive(true);
		return true;
	}

	private void cbOpen()
    {
        PWorldMapUIManager.Inst.uiPopupLevel.gameObject.SetActive(false);
        PWorldMapUIManager.Inst.uiPopupQuest.gameObject.SetActive(true);
        PWorldMapUIManager.Inst.uiPopupQuest.Init();
    }
    #endregion

    #region cb

    public void OnClick()
    {
        cbOpen();
    }

    #endregion
}
