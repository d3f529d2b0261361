/*
 * Shows the in-progress state of a lab item, with a countdown label, a progress bar and a "get
 * now" clover button. Init sets the total time. The owner then feeds the remaining seconds to
 * UpdateTime, which calls cbPendingTimeout once when time runs out. "Get now" goes through the
 * shared clover confirm popup, and cbGetNow runs only after a yes there.
 */
using Utility;
using UnityEngine;

public class PUILabPending : PUIBase
{
	public System.Action cbGetNow = null;
	public System.Action cbPendingTimeout = null;

	// cache
	private UILabel lbMsg;
	private UILabel lbRemainTime;
	private UIProgressBar progress;
	private UILabel lbClover;
	private string itemName;

	/// <summary>
	/// Guards the timeout callback so it fires once; Reset clears it so the next countdown can fire
	/// again.
	/// </summary>
	private bool timeout = false;
	/// <summary>
	/// total and sec both start at 60 and are replaced by Init. The bar fills as sec drops toward
	/// zero.
	/// </summary>
	private int total = 60;
	private int sec = 60;


	#region common

	public override void Awake()
	{
		base.Awake();

		// label
		lbMsg = transform.Find("Label (Making Msg)").GetComponent<UILabel>();
		lbRemainTime = transform.Find("Progress/Label (Time)").GetComponent<UILabel>();

		// progress
		progress = transform.Find("Progress").GetComponent<UIProgressBar>();

		// button
		lbClover = transform.Find("Button (GetNow)/Label (GetNow)").GetComponent<UILabel>();
		UIEventTrigger evtGetNow = transform.Find("Button (GetNow)").GetComponent<UIEventTrigger>();
		PWorldMapUIManager.Inst.SetClickEvent(evtGetNow, new EventDelegate(this, "OnGetNow"));
    }

	#endregion

	#region interface

	public void Init(string itemName, int totalTimeSec, int clover)
	{
		this.itemName = itemName;
		lbMsg.text = string.Format(Localization.Get("LabPending"), itemName);

		total = totalTimeSec;
		sec = totalTimeSec;
		// Minutes and seconds are each padded to two digits, so 125 seconds shows as "02:05".
		lbRemainTime.text = string.Format("{0:00}:{1:00}", sec / 60, sec % 60);
		// Init sets sec equal to total, so the bar starts at 0.
		progress.value = (float)(total - sec) / total;

		lbClover.text = string.Format("x{0}", clover.ToString());
	}

    /// <summary>
    /// Init does not clear the timeout flag, so the owner calls Reset when a new countdown should
    /// be able to time out again.
    /// </summary>
    public void Reset()
    {
        timeout = false;
    }

	public void UpdateTime(int remainSec)
	{
		// On the first non-positive value the callback fires and the label is left unchanged. Once
		// the flag is set, later values skip this branch and are drawn like any other.
		if (remainSec <= 0 && !timeout)
		{
			timeout = true;
			if (cbPendingTimeout != null)
				cbPendingTimeout();

			return;
		}

		sec = remainSec;
		lbRemainTime.text = string.Format("{0:00}:{1:00}", sec / 60, sec % 60);
		// With total 125, UpdateTime(50) gives (125 - 50) / 125 = 0.6 and shows "00:50".
		progress.value = (float)(total - sec) / total;
	}

	#endregion

	#region cb

	public void OnGetNow()
	{
		// cbYes is set before the popup is initialized and shown, so confirming always reaches
		// this panel's OnConfirm.
		PWorldMapUIManager.Inst.uiPopupLabCloverConfirm.cbYes = OnConfirm;
        PWorldMapUIManager.Inst.uiPopupLabCloverConfirm.Init(itemName);
		PWorldMapUIManager.Inst.uiPopupLabCloverConfirm.gameObject.SetActive(true);
	}

	private void OnConfirm()
	{
		if (cbGetNow != null)
			cbGetNow();
	}

	#endregion
}
