/*
 * Drives the popup entry for one lab slot, identified by seq. Awake adds four state views (lock,
 * pending, finish, fail) and wires their button callbacks back into this node. Init must run after
 * Awake to load the slot's table row and pass localized text and timing to the views. FixedUpdate
 * then polls PLabManager every physics step and shows only the view matching the slot's status.
 * The callbacks spend currency and change status through PLabManager, and the next FixedUpdate
 * shows the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class PUIPopupLabNode : PUIBase {
	//------------------------------------------------------------
	PUILabLock uiLock;
	PUILabPending uiPending;
	PUILabFinish uiFinish;
	PUILabFail uiFail;

	Transform tmRelease;
	Transform tmNew;
	UILabel lbCount;

	int seq;
	PLab csv;

	List<GameObject> listStatus = new List<GameObject>();
    //------------------------------------------------------------
	public override void Awake() {
		base.Awake();

		uiLock = transform.Find("Lock").gameObject.AddComponent<PUILabLock>();
		uiPending = transform.Find("Release/Laboratory (Pending)").gameObject.AddComponent<PUILabPending>();
		uiFinish = transform.Find("Release/Laboratory (Finish)").gameObject.AddComponent<PUILabFinish>();
		uiFail = transform.Find("Release/Laboratory (Fail)").gameObject.AddComponent<PUILabFail>();
		tmRelease = transform.Find("Release");
		tmNew = transform.Find("Release/New Release");
		lbCount = transform.Find("Release/Counter/Label (LabItem) Qty").GetComponent<UILabel>();

		uiLock.cbUnlock = OnUnlock;
		uiPending.cbGetNow = OnGetNow;
		uiPending.cbPendingTimeout = OnPendingTimeOut;
		uiFinish.cbReceive = OnReceive;
		uiFail.cbRetry = OnRetry;

		// Insertion order matters: FixedUpdate casts each list index to PLabStatus.E_TYPE, so
		// index 0 is lock, 1 pending, 2 finish and 3 fail.
		listStatus.Add(uiLock.gameObject);
		listStatus.Add(uiPending.gameObject);
		listStatus.Add(uiFinish.gameObject);
		listStatus.Add(uiFail.gameObject);
	}
	//------------------------------------------------------------
	public void Init(int seq) {
		this.seq = seq;

		// If the row or status is missing, Init returns early and the views keep whatever they
		// held before.
		csv = GSingletonMono<PCsvManager>.Inst.csvLab.Get(seq);
		if (null == csv) {
			Debug.LogError($"PUIPopupLabNode:Init() seq={seq} null == csv");
			return;
		}

		var status = GSingletonMono<PLabManager>.Inst.Get(seq);
		if (null == status) {
			Debug.LogError($"PUIPopupLabNode:Init() seq={seq} null == status");
			return;
		}

		uiLock.Init(PConfig.LAB_UNLOCK_BERRY);
		lbCount.text = string.Format("{0}", csv.count);

		switch (Localization.language) {
			case "Korean":
				// The table stores minutes and the pending view takes seconds, so 30 minutes
				// becomes 1800.
				uiPending.Init(csv.desc, csv.min * 60, csv.clover);
				uiFinish.Init(csv.desc);
				uiFail.Init(csv.desc);
					break;
			case "Japanese":
				uiPending.Init(csv.descJp, csv.min * 60, csv.clover);
				uiFinish.Init(csv.descJp);
				uiFail.Init(csv.descJp);
					break;
			case "Chinese":
				uiPending.Init(csv.descCn, csv.min * 60, csv.clover);
				uiFinish.Init(csv.descCn);
				uiFail.Init(csv.descCn);
					break;
			case "Portuguese":
				uiPending.Init(csv.descBr, csv.min * 60, csv.clover);
				uiFinish.Init(csv.descBr);
				uiFail.Init(csv.descBr);
					break;
			case "Thai":
				uiPending.Init(csv.descThai, csv.min * 60, csv.clover);
				uiFinish.Init(csv.descThai);
				uiFail.Init(csv.descThai);
					break;
			// Any language not listed above, English included, uses descEn.
			default:
				uiPending.Init(csv.descEn, csv.min * 60, csv.clover);
				uiFinish.Init(csv.descEn);
				uiFail.Init(csv.descEn);
					break;
		}
	}
	//------------------------------------------------------------
	void FixedUpdate() {
		PLabStatus status = GSingletonMono<PLabManager>.Inst.Get(seq);
		// The Release branch, which holds the pending, finish and fail views and the counter, is
		// hidden while the slot is locked.
		tmRelease.gameObject.SetActive(!status.isLock());
		tmNew.gameObject.SetActive(status.isNew);

		// This activates at most one view: the one whose index equals the status type. A type
		// outside 0 to 3 hides all four.
		for (int i = 0; i < listStatus.Count; ++i) {
			if (status.type == (PLabStatus.E_TYPE)i) {
				listStatus[i].SetActive(true);
			} else {
				listStatus[i].SetActive(false);
			}
		}

		// The countdown is refreshed only while pending, using the manager's remaining seconds for
		// this seq.
		if (PLabStatus.E_TYPE.PENDING == status.type) {
			uiPending.UpdateTime(GSingletonMono<PLabManager>.Inst.GetRemainSeconds(seq));
		}
	}
	//------------------------------------------------------------
	void ResetTime() {
		GSingletonMono<PLabManager>.Inst.ResetTime(seq);
		uiPending.Reset();
	}
	//------------------------------------------------------------
	void Update() {
		if (Input.GetKeyDown(KeyCode.Alpha1)) {
			// Number key 1 adds exactly one unlock's worth of Berry, and key 2 adds 10 Clover.
			GSingletonMono<PUserManager>.Inst.Berry += PConfig.LAB_UNLOCK_BERRY;
		} else if (Input.GetKeyDown(KeyCode.Alpha2)) {
			GSingletonMono<PUserManager>.Inst.Clover += 10;
		}
	}
	//------------------------------------------------------------
	void OnRetry() {
		GSingletonMono<PLabManager>.Inst.SetStatus(seq, PLabStatus.E_TYPE.PENDING, true);
	}
	//------------------------------------------------------------
	void OnReceive() {
		// The reward is queued to the mailbox before the mailbox popup opens, and the slot then
		// restarts as pending.
		RewardToMailBox();
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupCheckMailBox.gameObject.SetActive(true);
		GSingletonMono<PLabManager>.Inst.SetStatus(seq, PLabStatus.E_TYPE.PENDING, true);
	}
	//------------------------------------------------------------
	void RewardToMailBox() {
		GSingletonMono<PQuestManager>.Inst.AddCount("Contents", "Lab", 1);

        // The item type comes from the row's prefab name, and the quantity is the same csv.count
        // shown in the counter label.
        var type = PItemManager.GetTypeByPrefabName(csv.prefab);
		GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LAB, type, csv.count);
	}
	//------------------------------------------------------------
	void OnUnlock() {
		// Berry is deducted only when the balance covers the cost. Otherwise only the not-enough
		// popup opens and the status is unchanged.
		if (GSingletonMono<PUserManager>.Inst.Berry < PConfig.LAB_UNLOCK_BERRY) {
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughBerry.gameObject.SetActive(true);
			return;
		}

		GSingletonMono<PUserManager>.Inst.Berry -= PConfig.LAB_UNLOCK_BERRY;
		GSingletonMono<PLabManager>.Inst.SetStatus(seq, PLabStatus.E_TYPE.PENDING, true);
	}
	//------------------------------------------------------------
	void OnGetNow() {
		// Paying csv.clover skips the remaining wait and moves the slot straight to FINISH, here
		// with false as the third argument.
		if (GSingletonMono<PUserManager>.Inst.Clover < csv.clover) {
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughClover.gameObject.SetActive(true);
			return;
		}

		GSingletonMono<PUserManager>.Inst.Clover -= csv.clover;
		GSingletonMono<PLabManager>.Inst.SetStatus(seq, PLabStatus.E_TYPE.FINISH, false);
	}
	//------------------------------------------------------------
	void OnPendingTimeOut() {
	}
	//------------------------------------------------------------
}
