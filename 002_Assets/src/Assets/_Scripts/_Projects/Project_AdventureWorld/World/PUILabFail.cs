/*
 * Shows the failed state of a lab panel, with a localized message and a retry button. The retry
 * button is wired in Awake and calls whatever cbRetry the owner has set.
 */
using UnityEngine;

public class PUILabFail : PUIBase
{
	public System.Action cbRetry = null;

	// cache
	private UILabel lbMsg;


	#region common

	public override void Awake()
	{
		base.Awake();

		// label
		lbMsg = transform.Find("Label (Fail Msg)").GetComponent<UILabel>();

		// button
		UIEventTrigger evtRetry = transform.Find("Button (Retry)").GetComponent<UIEventTrigger>();
		// The delegate names OnRetry by string, so renaming that method breaks the click binding
		// without any compile error.
		PWorldMapUIManager.Inst.SetClickEvent(evtRetry, new EventDelegate(this, "OnRetry"));
	}

	#endregion

	#region interface

	public void Init(string desc)
	{
		// The "LabFail" localized template gets desc as its {0} argument.
		lbMsg.text = string.Format(Localization.Get("LabFail"), desc);
	}

	#endregion

	#region cb

	public void OnRetry()
	{
		if (cbRetry != null)
			cbRetry();
	}

	#endregion
}
