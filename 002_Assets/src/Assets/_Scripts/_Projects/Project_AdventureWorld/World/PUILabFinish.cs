/*
 * Shows the finished state of a lab panel, with a localized message and a receive button. The
 * button is wired in Awake to OnReceive, which calls the owner's cbReceive if one is set. Init
 * must run after Awake so that lbMsg exists.
 */
using UnityEngine;

public class PUILabFinish : PUIBase
{
	public System.Action cbReceive = null;

	// cache
	private UILabel lbMsg;


	#region common

	public override void Awake()
	{
		base.Awake();

		// label
		lbMsg = transform.Find("Label (Recieve Msg)").GetComponent<UILabel>();

		// button
		UIEventTrigger evtReceive = transform.Find("Button (Recieve)").GetComponent<UIEventTrigger>();
		// The delegate names "OnReceive" by string, so that method name must stay in step with it.
		PWorldMapUIManager.Inst.SetClickEvent(evtReceive, new EventDelegate(this, "OnReceive"));
	}

	#endregion

	#region interface

	public void Init(string desc)
	{
		lbMsg.text = string.Format(Localization.Get("LabFinish"), desc);
	}

	#endregion

	#region cb

	public void OnReceive()
	{
		if (cbReceive != null)
			cbReceive();
	}

	#endregion
}
