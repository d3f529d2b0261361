/*
 * Displays one mail entry. Init shows a localized description chosen by reward type, the count and
 * a pooled booster icon. OnGet grants the reward and deletes the mail, then opens the shared
 * confirm popup, whose close runs this node's onComplete. Term hands the icon back to the pool.
 */
using UnityEngine;

public class PUIPopupMailBoxNode : PUIBase {
	//--------------------------------------------------------
	public Transform tmIcon;
	public UILabel lbDesc;
	public UILabel lbCount;
	public System.Action onComplete;
	//--------------------------------------------------------
	PMail mail;
	GameObject goIcon;
	//--------------------------------------------------------
	public void Init(PMail mail) {
		this.mail = mail;
		lbDesc.text = GetMessage(mail.rewardType);
		lbCount.text = mail.count.ToString();
		// The icon is kept so that Term can return it to the pool manager.
		goIcon = PItemManager.MakeBoosterIcon(mail.itemType, tmIcon);
	}
	//--------------------------------------------------------
	public void Term() {
		// With no icon held this returns at once; clearing goIcon afterwards means a second call
		// deletes nothing.
		if(null == goIcon)
			return;

		GSingletonMono<GPoolManager>.Inst.Delete(goIcon);
		goIcon = null;
	}
	//--------------------------------------------------------
	string GetMessage(PMailBoxManager.E_TYPE rewardType) {
		string output = string.Empty;
		// Each reward type maps to its own localization key, and types not listed fall back to the
		// no-title text. Only the level reward fills in a value.
		switch(mail.rewardType) {
			case PMailBoxManager.E_TYPE.E_REWARD_LV:
			// string.Format puts mail.lv into the localized text's placeholder; for example, a
			// mail with lv 5 fills {0} with 5.
			output = string.Format(Localization.Get("PopMail_rewards"), mail.lv);
			break;
			case PMailBoxManager.E_TYPE.E_DAILY_GIFT:
			output = Localization.Get("PopMail_dailycheck");
			break;
			case PMailBoxManager.E_TYPE.E_QUEST:
			output = Localization.Get("PopMail_quest");
			break;
			case PMailBoxManager.E_TYPE.E_ROULETTE:
			output = Localization.Get("PopMail_roullete");
			break;
			case PMailBoxManager.E_TYPE.E_LAB:
			output = Localization.Get("PopMail_lab");
			break;
			case PMailBoxManager.E_TYPE.E_BATTLEZONE:
			output = Localization.Get("PopMail_win");
			break;
			case PMailBoxManager.E_TYPE.E_COUPON:
			output = Localization.Get("PopMail_booking");
			break;
			case PMailBoxManager.E_TYPE.E_HUNGRY_COUPON:
			output = Localization.Get("PopMail_coupon");
			break;
			case PMailBoxManager.E_TYPE.E_LEVELCLEAR:
			output = Localization.Get("EventReward_1");
			break;
			case PMailBoxManager.E_TYPE.E_GETFLOWER:
			output = Localization.Get("EventReward_3");
			break;
			case PMailBoxManager.E_TYPE.E_STRAWBERRYLEVEL:
			output = Localization.Get("EventLv Clear");
			break;
			case PMailBoxManager.E_TYPE.E_EXCHANGE:
			output = Localization.Get("MailBoxAlert_Exchange");
			break;
			case PMailBoxManager.E_TYPE.E_CROSSADSREWARD:
			output = Localization.Get("MailBoxAlert_CrossAdsReward");
			break;
			default:
			output = Localization.Get("PopMail_nonetitle");
			break;
		}
		return output;
	}
	//--------------------------------------------------------
	public void OnGet() {
		// The reward is applied and the mail deleted before the popup appears, so the grant does
		// not wait on the player closing it.
		ApplyReward();
		// Activating first runs the popup's OnEnable, which registers its escape handler. Passing
		// onComplete on means closing the popup notifies whoever owns this node, and Init with no
		// argument shows the received text.
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupMailBoxConfirm.gameObject.SetActive(true);
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupMailBoxConfirm.onConfirm = onComplete;
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupMailBoxConfirm.Init();
    }
	//--------------------------------------------------------
	public void ApplyReward() {
		// Heart, Clover and Berry are added straight to the user's totals; every other item type
		// goes to the item manager with the mail's count.
		switch(mail.itemType) {
			case PItemManager.E_TYPE.Heart:
			GSingletonMono<PUserManager>.Inst.Heart += mail.count;
			break;
			case PItemManager.E_TYPE.Clover:
			GSingletonMono<PUserManager>.Inst.Clover += mail.count;
			break;
			case PItemManager.E_TYPE.Berry:
			GSingletonMono<PUserManager>.Inst.Berry += mail.count;
			break;
			default:
			GSingletonMono<PItemManager>.Inst.Add(mail.itemType, mail.count);
			break;
		}

		// The mail is removed by its seq after the grant, whichever branch ran.
		GSingletonMono<PMailBoxManager>.Inst.Del(mail.seq);
	}
	//--------------------------------------------------------
}
