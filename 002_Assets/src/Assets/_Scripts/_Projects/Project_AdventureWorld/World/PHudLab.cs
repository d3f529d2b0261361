/*
 * Drives the lab HUD button, which unlocks at PConfig.LAB_OPEN_LV. Each FixedUpdate may raise a
 * one-time unlock notification, then a notification for new lab nodes. It also re-toggles the icon
 * when the lock state flips and refreshes the badge when the badge count changes. Both
 * notifications use the shared notification popup with cbOpen as the callback, which opens the lab
 * and a tutorial step chosen by level. Awake draws the badge right away, so it is correct before
 * the first tick.
 */
using UnityEngine;

public class PHudLab : PUIBase
{
    public GameObject sub;
    public GameObject notOpen;

    bool cacheShow = false;
    public bool isNotiCountShow;
    int cacheCount = -1;


    #region common

    public override void Awake()
    {
        base.Awake();

        ShowIcon();

        int count = PLabManager.Inst.GetBadgeCount();
        ShowCount(count);
    }

	private void FixedUpdate()
    {
        // Order matters: CheckPopup can activate the notification popup first. CheckNewNode's
        // activeSelf test then holds the new-node message back until that popup closes.
        CheckPopup();
        CheckNewNode();

        if (cacheShow != isShow())
            ShowIcon();

        if (!cacheShow)
            notOpen.SetActive(true);

        int count = PLabManager.Inst.GetBadgeCount();
        if (cacheCount != count)
            ShowCount(count);
    }
    #endregion

    #region cb

    public void OnTouched()
    {
        cbOpen();
    }
    #endregion

    #region private

    private void ShowIcon()
    {
        cacheShow = isShow();

        sub.SetActive(cacheShow);
        notOpen.SetActive(false);
    }

    private void ShowCount(int count)
    {
        cacheCount = count;
        PWorldMapUIManager.Inst.hudLabCount.gameObject.SetActive(0 < count);
        PWorldMapUIManager.Inst.hudLabCount.SetCount(count);
        isNotiCountShow = 0 < count;
    }

    private bool isShow()
    {
        return PWorldMapManager.Inst.Lv >= PConfig.LAB_OPEN_LV;
    }

    private bool CheckPopup()
    {
        if (!isShow())
            return false;

        if (PLabManager.Inst.isOpenPopup)
            return false;

        PLabManager.Inst.isOpenPopup = true;

        PWorldMapUIManager.Inst.uiPopupLevel.gameObject.SetActive(false);
        PWorldMapUIManager.Inst.uiPopupNotification.gameObject.SetActive(true);
        PWorldMapUIManager.Inst.uiPopupNotification.Init(Localization.Get("PopLab_lookaround"), cbOpen);
        return true;
    }

    private bool CheckNewNode()
    {
        if (!isShow())
            return false;

        // IsNewNode returns a count, and zero or less means nothing new.
        if (0 >= PLabManager.Inst.IsNewNode())
            return false;

        if (PWorldMapUIManager.Inst.uiPopupNotification.gameObject.activeSelf)
            return false;

        PWorldMapUIManager.Inst.uiPopupLevel.gameObject.SetActive(false);
        // The new nodes are cleared before the message shows, so it appears once per batch even if
        // the player dismisses it without opening the lab.
        PLabManager.Inst.ClearNewNode();

        PWorldMapUIManager.Inst.uiPopupNotification.gameObject.SetActive(true);
        PWorldMapUIManager.Inst.uiPopupNotification.Init(Localization.Get("PopLab_checkout"), cbOpen);
        return true;
    }

    private void cbOpen()
    {
        PWorldMapUIManager.Inst.uiPopupLevel.gameObject.SetActive(false);
        PWorldMapUIManager.Inst.uiPopupNotification.gameObject.SetActive(false);
        PWorldMapUIManager.Inst.uiPopupLab.gameObject.SetActive(true);

        // At level 6 or higher, tutorial step 6 is requested; below level 6, step 4.
        if (PWorldMapManager.Inst.Lv >= 6)
            PTutorialManager.Inst.Show(6, "Lab");
        else
            PTutorialManager.Inst.Show(4, "Lab");
    }
    #endregion
}
