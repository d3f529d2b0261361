/*
 * Level reward popup. lv is set by the caller, and confirming by button or escape key mails a
 * random level reward tagged with that lv, adds one to the level reward quest count and hides the
 * popup.
 */
using UnityEngine;

public class PUIPopupLevelReward : PUIBase {
	//--------------------------------------------------------
	public int lv {
		get;
		set;
	}
	//--------------------------------------------------------
	public override void OnEnable() {
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnConfirm");
	}
	//--------------------------------------------------------
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	//--------------------------------------------------------
	public void OnConfirm() {
		// When the reward table returns null, no mail is sent, but the quest count still goes up
		// by one.
		PRewardLevel item = PCsvManager.Inst.csvRewardLevel.GetRandom();
		if (null != item) {
			GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_REWARD_LV, item.itemType, 1, lv);
		}
		PQuestManager.Inst.AddCount("Level", "Reward", 1);

		gameObject.SetActive(false);
	}
	//--------------------------------------------------------
}
