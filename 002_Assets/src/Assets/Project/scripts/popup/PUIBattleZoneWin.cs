/*
 * Shows one battle zone reward from a status entry. Init fills the labels and the booster icon,
 * and Term returns the icon to the pool. OnReceive mails the reward, counts the quest, opens the
 * mailbox notice and removes the status.
 */
using UnityEngine;

public class PUIBattleZoneWin : PUIBase
{
	public Transform tmNew;
	public UILabel lbMsg;
	public UILabel lbCount;
	public Transform tmIcon;

	private GameObject goIcon;
	private System.Action cbConfirm;
	private PBattleZoneStatus status;
	private int seq = -1;

	// Use this for initialization
	public void Init(int seq, PBattleZoneStatus status, System.Action cbConfirm)
	{
		this.seq = seq;
		this.status = status;
		this.cbConfirm = cbConfirm;
		tmNew.gameObject.SetActive(status.isNew);
		lbMsg.text = GSingletonMono<PCsvManager>.Inst.csvBattlezoneMsg.GetRandomMsg(true, status.csvMsgSeq);
		goIcon = PItemManager.MakeBoosterIcon(status.type, tmIcon);
		lbCount.text = status.count.ToString();
	}

	/// <summary>
	/// Call this before reuse or teardown, so the pooled icon made in Init goes back to the pool.
	/// </summary>
	public void Term()
	{
		GSingletonMono<GPoolManager>.Inst.Delete(goIcon);
		goIcon = null;
	}

	public void OnReceive()
	{
		GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_BATTLEZONE, status.type, status.count, 0);
		GSingletonMono<PQuestManager>.Inst.AddCount("Contents", "BattleZone", 1);
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupCheckMailBox.gameObject.SetActive(true);
		GSingletonMono<PBattleZoneManager>.Inst.RemoveStatus(seq);
		if (null != cbConfirm)
			cbConfirm();
	}
}
