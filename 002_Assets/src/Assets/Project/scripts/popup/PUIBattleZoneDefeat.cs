/*
 * Popup shown after a battle-zone defeat. Init stores the status sequence and callback, shows the
 * new marker from the status and picks a random message for it. OnConfirm removes that status from
 * the manager, then runs the callback if one was given.
 */
using UnityEngine;

public class PUIBattleZoneDefeat : PUIBase
{
	public Transform tmNew;
	public UILabel lbMsg;

	private System.Action cbConfirm;
	private int seq = -1;

	// Use this for initialization
	public void Init(int seq, PBattleZoneStatus status, System.Action cbConfirm)
	{
		this.seq = seq;
		this.cbConfirm = cbConfirm;
		tmNew.gameObject.SetActive(status.isNew);
		lbMsg.text = GSingletonMono<PCsvManager>.Inst.csvBattlezoneMsg.GetRandomMsg(false, status.csvMsgSeq);
	}

	public void OnConfirm()
	{
		GSingletonMono<PBattleZoneManager>.Inst.RemoveStatus(seq);
		if (null != cbConfirm)
			cbConfirm();
	}
}
