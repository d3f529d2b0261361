/*
 * Shows the locked state of a lab panel, with the berry cost printed on its unlock button.
 * Clicking the button does not unlock straight away. It puts OnConfirm into the shared unlock
 * confirm popup and shows the popup, and only a yes in that popup calls cbUnlock.
 */
using UnityEngine;

public class PUILabLock : PUIBase
{
    public System.Action cbUnlock = null;

    // cache
    private UILabel lbCostBerry;


    #region common

    public override void Awake()
    {
        base.Awake();

        // label
        lbCostBerry = transform.Find("Button (LabRelease)/Label (BerryQty)").GetComponent<UILabel>();

        // button
        UIEventTrigger evtUnlock = transform.Find("Button (LabRelease)").GetComponent<UIEventTrigger>();
        // The click is bound through a method name given as a string, so OnUnlockByBerry must keep
        // this exact name.
        PWorldMapUIManager.Inst.SetClickEvent(evtUnlock, new EventDelegate(this, "OnUnlockByBerry"));
    }

    #endregion

    #region interface

    public void Init(int costBerry)
    {
        // The cost is shown with an "x" prefix, so 30 appears as "x30".
        lbCostBerry.text = string.Format("x{0}", costBerry);
    }

    #endregion

    #region cb

    public void OnUnlockByBerry()
    {
        // cbYes is replaced on every click, so the most recent panel to open the shared popup is
        // the one that gets the confirmation.
        PWorldMapUIManager.Inst.uiPopupLabUnlockConfirm.cbYes = OnConfirm;
        PWorldMapUIManager.Inst.uiPopupLabUnlockConfirm.gameObject.SetActive(true);
    }

    private void OnConfirm()
    {
        if (cbUnlock != null)
            cbUnlock();
    }

    #endregion
}
