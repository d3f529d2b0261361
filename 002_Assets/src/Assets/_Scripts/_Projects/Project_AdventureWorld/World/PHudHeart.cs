/*
 * Keeps the heart count and recharge time labels in sync with PUserManager on each fixed step,
 * redrawing only when a value changes. When the view starts with no hearts left, it opens the
 * heart shop with inGameContinue set to false. OnShop opens the same shop on demand.
 */
using UnityEngine;

public class PHudHeart : PUIBase
{
	public UILabel lbCount;
	public UILabel lbChargeTime;

	public GameObject moreBtn;

	private string cacheTime;
	/// <summary>
	/// Starts at -1, which does not match any real count, so the first UpdateCount always writes
	/// the label.
	/// </summary>
	private int cacheCount = -1;


	#region common

    private void Start()
    {
        CheckStageFailedAndNotEnoughHeart();
    }

    private void CheckStageFailedAndNotEnoughHeart()
    {
        // Any positive heart count returns early; the shop opens automatically only at zero or
        // below.
        if (0 < PUserManager.Inst.Heart)
            return;

        // The flag is set before activation and Init, so the shop is set up for world map use
        // rather than continuing a stage.
        PWorldMapUIManager.Inst.uiPopupHeartShop.inGameContinue = false;
        PWorldMapUIManager.Inst.uiPopupHeartShop.gameObject.SetActive(true);
        PWorldMapUIManager.Inst.uiPopupHeartShop.Init();
    }

	private void FixedUpdate()
	{
		UpdateCount();
		UpdateTime();
	}
    
    private void UpdateCount()
	{
        var cur = PUserManager.Inst.Heart;
		if (cacheCount == cur)
			return;
		cacheCount = cur;

		lbCount.text = string.Format("[b]{0}[/b]", cur);
	}

	private void UpdateTime()
	{
		var cur = PUserManager.Inst.HeartExpiredTime;
		if (cacheTime == cur)
			return;
		cacheTime = cur;

		// The expiry time arrives as a ready-formatted string and is shown as it is.
		lbChargeTime.text = cur;
	}

	#endregion

	#region cb
	
	public void OnShop()
	{
		PWorldMapUIManager.Inst.uiPopupHeartShop.gameObject.SetActive(true);
		PWorldMapUIManager.Inst.uiPopupHeartShop.Init();
	}

	#endregion
}
