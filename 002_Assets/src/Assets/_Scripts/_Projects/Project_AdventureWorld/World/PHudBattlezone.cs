/*
 * Drives the battle-zone HUD button from the world-map level. FixedUpdate polls on every physics
 * tick. It may raise a one-time unlock notification, re-toggles the icon when the lock state
 * flips, and updates the badge counter when the new-item count changes. The cached flag and count
 * limit UI calls to actual changes. cacheCount starts at -1, so a first count of zero or more
 * counts as a change.
 */
using UnityEngine;

public class PHudBattlezone : PUIBase
{
	public GameObject sub;
	public GameObject notOpen;

	private bool cacheShow = false;
    public bool isNotiCountShow;
    private int cacheCount = -1;


    #region common

    public override void Awake()
	{
		base.Awake();

		ShowIcon();
        int count = PBattleZoneManager.Inst.GetNewCount();
    }
    
    private void FixedUpdate()
	{
        CheckPopup();

		if (cacheShow != isShow())
			ShowIcon();

		// ShowIcon hides notOpen, so while the zone is locked this switches it back on every tick.
		if (!cacheShow)
			notOpen.SetActive(true);

		int count = PBattleZoneManager.Inst.GetNewCount();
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
        PWorldMapUIManager.Inst.hudBattleZoneCount.gameObject.SetActive(0 < count);
        PWorldMapUIManager.Inst.hudBattleZoneCount.SetCount(count);
        isNotiCountShow = 0 < count;
    }

	private bool isShow()
	{
		return PWorldMapManager.Inst.Lv >= PConfig.BATTLEZONE_OPEN_LV;
	}

	private void CheckPopup()
	{
		if (PWorldMapManager.Inst.Lv < PConfig.BATTLEZONE_OPEN_LV)
			return;

		// The shown-once flag lives on the manager, not on this HUD, so a recreated HUD does not
		// repeat the unlock popup.
		if (PBattleZoneManager.Inst.isOpenPopup)
			return;

		PBattleZoneManager.Inst.isOpenPopup = true;

        PWorldMapUIManager.Inst.uiPopupLevel.gameObject.SetActive(false);
        PWorldMapUIManager.Inst.uiPopupNotification.gameObject.SetActive(true);
        PWorldMapUIManager.Inst.uiPopupNotification.Init(Localization.Get("PopBattle_open"), cbOpen);
	}

	private void cbOpen()
	{
        PWorldMapUIManager.Inst.uiPopupLevel.gameObject.SetActive(false);
        PWorldMapUIManager.Inst.uiPopupNotification.gameObject.SetActive(false);
        PWorldMapUIManager.Inst.uiPopupBattleZone.gameObject.SetActive(true);

		// cbOpen serves both the tap handler and the notification callback, so either path opens
		// the same popup and tutorial step.
		PTutorialManager.Inst.Show(21, "BattleZone");
	}

	#endregion
}
