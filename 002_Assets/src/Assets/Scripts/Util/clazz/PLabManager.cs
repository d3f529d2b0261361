/*
 * Tracks LAB_NODE_COUNT lab nodes, each kept at the same index in three lists: a saved status, a
 * countdown timer and its CSV row. Load fills statuses from cloud or encrypted prefs and attaches
 * each timer to its saved expiry, while Save copies timer state back before writing. FixedUpdate
 * settles expired pending nodes with a random roll against the row's ratio. SetStatus keeps the
 * completion counter, achievements and local notifications in step, and the changed flag decides
 * whether a local save writes anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using VELROBEXCloudService;

public class PLabManager : GSingletonMono<PLabManager> {
	/// <summary>
	/// Created on first use by the isOpenPopup accessors; the setter marks changed only when the
	/// value actually differs.
	/// </summary>
	GCryptValue<bool> m_cvOpenPopup;

	List<PLabStatus> listStatus = new List<PLabStatus>();
	List<PRemainTime> listTimer = new List<PRemainTime>();
	List<PLab> listCsv = new List<PLab>();

	/// <summary>
	/// Set by edits and by cloud loads, cleared by local Load and local Save.
	/// </summary>
	public bool changed { get; set;}
	public bool isOpenPopup { get { if(null == m_cvOpenPopup) m_cvOpenPopup = new GCryptValue<bool>(); return m_cvOpenPopup.value; } set { if(null == m_cvOpenPopup) m_cvOpenPopup = new GCryptValue<bool>(); if(m_cvOpenPopup.value != value) { m_cvOpenPopup.value = value; changed = true; } } }

	public override void Awake() {
		base.Awake();

		for(int i=0; i<PConfig.LAB_NODE_COUNT; ++i) {
			listStatus.Add(new PLabStatus());
			listTimer.Add(new PRemainTime());
			listCsv.Add(GSingletonMono<PCsvManager>.Inst.csvLab.Get(i));
		}
	}

	public void Load(bool cloud) {
		if(cloud) {
			isOpenPopup = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetBool("pvz_lab_isOpenPopup"	, false);
			PLabStatus.String2Value(listStatus		, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetList("pvz_lab_listStatus"));
			for(int i=0; i<PConfig.LAB_NODE_COUNT; ++i) {
				PRemainTime t = listTimer[i];
				// Pads listStatus up to LAB_NODE_COUNT so every timer has a status to attach to.
				if(i >= listStatus.Count)
					listStatus.Add(new PLabStatus());
				t.Attach(listStatus[i].expireTime);				
			}
			// Marks cloud data as changed so the next local Save copies it into prefs.
			changed = true;
		} else {
			isOpenPopup = GCryptPlayerPrefs.GetBool("pvz_lab_isOpenPopup"	, false);
			PLabStatus.String2Value(listStatus		, GCryptPlayerPrefs.GetList("pvz_lab_listStatus"));
			for(int i=0; i<PConfig.LAB_NODE_COUNT; ++i) {
				PRemainTime t = listTimer[i];
				if(i >= listStatus.Count)
					listStatus.Add(new PLabStatus());
				t.Attach(listStatus[i].expireTime);				
			}
			changed = false;
		}
	}

	/// <summary>
	/// Returns false only when a local save is skipped because nothing changed; cloud saves always
	/// write and leave changed as it is.
	/// </summary>
	public bool 	Save(bool cloud) {
		if(cloud) {
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetBool("pvz_lab_isOpenPopup"	, isOpenPopup);
			for(int i=0; i<PConfig.LAB_NODE_COUNT; ++i) {
				PRemainTime t = listTimer[i];
				// Refreshes each expireTime from its live timer before serializing.
				listStatus[i].expireTime = t.ToString();
			}
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetList("pvz_lab_listStatus"		, PLabStatus.Value2String(listStatus));
		} else {
			if(!changed)
				return false;
			
			GCryptPlayerPrefs.SetBool("pvz_lab_isOpenPopup"	, isOpenPopup);
			for(int i=0; i<PConfig.LAB_NODE_COUNT; ++i) {
				PRemainTime t = listTimer[i];
				listStatus[i].expireTime = t.ToString();
			}
			GCryptPlayerPrefs.SetList("pvz_lab_listStatus"		, PLabStatus.Value2String(listStatus));
			changed = false;
		}

		return true;
	}

	public PLabStatus Get(int n) {
		// Returns null past the end; a negative n still throws from the list indexer.
		if(listStatus.Count <= n)
			return null;
		
		return listStatus[n];
	}

	public PRemainTime GetTimer(int n) {
		return listTimer[n];
	}

	public int GetBadgeCount() {
		int count = 0;
		for(int i=0; i<listStatus.Count; ++i) {
			if(!listStatus[i].isEnd())
				continue;

			count++;
		}

		return count;
	}

	/// <summary>
	/// Starts every node the world map level has reached, e.g. at Lv 5 a row with lv 3 that is
	/// locked and not yet new goes PENDING with a fresh timer, while a row with lv 7 is skipped.
	/// Returns how many started.
	/// </summary>
	public int IsNewNode() {
		int count = 0;
		for(int i=0; i<listStatus.Count; ++i) {
			PLab csv = listCsv[i];
			if(GSingletonMono<PWorldMapManager>.Inst.Lv < csv.lv)
				continue;
			
			PLabStatus status = listStatus[i];
			if(!status.isLock())
				continue;
			
			if(status.isNew)
				continue;
			
			Debug.Log(string.Format("PLabManager:IsNewNode() n={0} type={1} new={2}",i, status.type, status.isNew));
			status.type = PLabStatus.E_TYPE.PENDING;
			status.isNew = true;
			this.ResetTime(i);
			count++;
		}
		return count;
	}

	public void ClearNewNode() {
		for(int i=0; i<listStatus.Count; ++i) {
			PLab csv = listCsv[i];
			// Only clears the flag on level-eligible nodes.
			if(GSingletonMono<PWorldMapManager>.Inst.Lv < csv.lv)
				continue;
			
			PLabStatus status = listStatus[i];
			status.isNew = false;
		}
	}

	void FixedUpdate() {
		for(int i=0; i<listStatus.Count; ++i) {
			PLabStatus status = listStatus[i];
			if(PLabStatus.E_TYPE.PENDING != status.type)
				continue;

			PRemainTime timer = listTimer[i];
			if(!timer.IsExpired())
				continue;

			PLab csv = listCsv[i];
			// The roll lies in [0, 100] and ratio acts as a percent chance, so ratio 30 gives
			// FINISH on 25.4 and FAIL on 71.0. A settled node is no longer PENDING and is not
			// rolled again.
			float per = UnityEngine.Random.Range(0f, 100f);
			if(per <= csv.ratio) { // 성공
				SetStatus(i, PLabStatus.E_TYPE.FINISH);
			} else {
				SetStatus(i, PLabStatus.E_TYPE.FAIL);
			}
		}
	}

	public int GetRemainSeconds(int n) {
		return listTimer[n].GetRemainSeconds();
	}

	/// <summary>
	/// resetTime restarts the timer before the PENDING notification is scheduled, so that
	/// notification uses the new remaining seconds.
	/// </summary>
	public void SetStatus(int n, PLabStatus.E_TYPE type, bool resetTime = false) {
		if(PLabStatus.E_TYPE.FINISH == type) {
			GSingletonMono<PUserManager>.Inst.labComplteCnt++;
			GSingletonMono<PAchievementsManager>.Inst.UpdateProgress(PAchievementsCsv.E_TYPE.Lap, GSingletonMono<PUserManager>.Inst.labComplteCnt);
			_RemoveNotification(n);
		}
		listStatus[n].type = type;
		if(resetTime)
			this.ResetTime(n);

		if(PLabStatus.E_TYPE.PENDING == type)
			_AddNotification(n, listTimer[n].GetRemainSeconds());

		changed = true;
	}

	public void ResetTime(int n) {
		// Mirrors the restarted timer into expireTime so a later save or read sees the new
		// deadline.
		listTimer[n].Reset(0, listCsv[n].min, 0);
		listStatus[n].expireTime = listTimer[n].ToString();
	}

	/// <summary>
	/// Schedules a notification for each node that is neither ended nor locked.
	/// </summary>
	public void Notification() {
		for(int i=0,max=listTimer.Count; i<max; ++i) {
			if(listStatus[i].isEnd() || listStatus[i].isLock()) 
				continue;
			
			_AddNotification(i, listTimer[i].GetRemainSeconds());
		}
	}

	void _AddNotification(int idx, long fireAfterSec) {
		// Does nothing when the user has push disabled.
		if(!GSingletonMono<PUserManager>.Inst.push)
			return;

		string idNotification = GSingletonMono<VELROBEXNotificationManager>.Inst.Add(string.Empty, string.Empty
			, Localization.Get("LabManager_notice", true)
			, Localization.Get("LabManager_done", true)
			, Localization.Get("LabManager_get", true)
			, string.Empty, fireAfterSec);
		
		// Stores the notification id per node so _RemoveNotification can cancel it, and saves
		// prefs at once.
		GCryptPlayerPrefs.SetString(_GetPlayerPrefsID(idx), idNotification);
		GCryptPlayerPrefs.Save();
		Debug.LogWarning("PLabManager::_AddNotification=" + idx + " time=" + DateTime.Now.AddSeconds(fireAfterSec));
	}

	void _RemoveNotification(int idx) {
		string idNotification = GCryptPlayerPrefs.GetString(_GetPlayerPrefsID(idx), string.Empty);
		if(!string.IsNullOrEmpty(idNotification))
			GSingletonMono<VELROBEXNotificationManager>.Inst.Remove(idNotification);
	
		Debug.LogWarning("PLabManager::_RemoveNotification=" + idx);
	}

	/// <summary>
	/// Node 2 maps to "LapNotification2".
	/// </summary>
	string _GetPlayerPrefsID(int idx) {
		return "LapNotification"+idx;
	}
}
