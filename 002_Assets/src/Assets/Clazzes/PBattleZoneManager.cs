/*
 * Runs a timed battle session whose state lives in encrypted values and is saved locally or to a
 * cloud store under the same keys. StartBattle sets a countdown from a base time plus invites and
 * queues timed events. FixedUpdate fires the events that are due: each one either lowers activity
 * or adds a random win or loss result. Play ends when the countdown expires. Setters and list
 * edits raise changed, which lets a local Save skip writes when nothing changed, and a local
 * notification marks the end time.
 */
using System.Collections.Generic;
using UnityEngine;

public class PBattleZoneManager : GSingletonMono<PBattleZoneManager> {
	/// <summary>
	/// Each encrypted value is created by its property on first read or write, so the field stays
	/// null until then.
	/// </summary>
	private GCryptValue<int>	m_cvActivity;
	private GCryptValue<bool>	m_cvPlay;
	private GCryptValue<bool>	m_cvOpenPopup;
	private GCryptValue<int>	m_cvFacebookCount;
	/// <summary>
	/// Each pending event is due a number of seconds after startTime. Activity events and battle
	/// events are added in two separate runs, so the list is not in time order, and FixedUpdate
	/// scans all of it.
	/// </summary>
	private List<PEventTime>		m_listEvent = new List<PEventTime>();		// 하나 소진되면 지운다..
	/// <summary>
	/// Results in the order they were made; GetStatus and RemoveStatus address them by list
	/// position.
	/// </summary>
	private List<PBattleZoneStatus>	m_listStatus = new List<PBattleZoneStatus>();
	private PRemainTime		startTime = new PRemainTime();
	private PRemainTime		timer = new PRemainTime();

	public PBattleZoneManager() {
	}

	/// <summary>
	/// Dirty flag, set whenever state really changes and cleared by a local Save or a local Load.
	/// </summary>
	public bool changed { get; set; }

	public int activity {
		get {
			if (null == m_cvActivity) {
				m_cvActivity = new GCryptValue<int>();
			}
			return m_cvActivity.value;
		}
		set {
			if (null == m_cvActivity) {
				m_cvActivity = new GCryptValue<int>();
			}
			// The value is compared first, so writing the same value does not mark the manager
			// dirty.
			if (m_cvActivity.value != value) {
				m_cvActivity.value = value;
				changed = true;
			}
		}
	}
	public int facebookCount {
		get {
			if (null == m_cvFacebookCount) {
				m_cvFacebookCount= new GCryptValue<int>();
			}
			return m_cvFacebookCount.value;
		}
		set {
			if (null == m_cvFacebookCount) {
				m_cvFacebookCount= new GCryptValue<int>();
			}
			if (m_cvFacebookCount.value != value) {
				m_cvFacebookCount.value = value;
				changed = true;
			}
		}
	}
	public bool IsPlay {
		get {
			if (null == m_cvPlay) {
				m_cvPlay = new GCryptValue<bool>();
			}
			return m_cvPlay.value;
		}
		set {
			if (null == m_cvPlay) {
				m_cvPlay = new GCryptValue<bool>();
			}
			if (m_cvPlay.value != value) {
				m_cvPlay.value = value;
				changed = true;
			}
		}
	}
	public bool isOpenPopup {
		get {
			if (null == m_cvOpenPopup) {
				m_cvOpenPopup= new GCryptValue<bool>();
			}
			return m_cvOpenPopup.value;
		}
		set {
			if (null == m_cvOpenPopup) {
				m_cvOpenPopup= new GCryptValue<bool>();
			}
			if (m_cvOpenPopup.value != value) {
				m_cvOpenPopup.value = value;
				changed = true;
			}
		}
	}

	//=============================================================================
	public void Load(bool cloud) {
		// A cloud load ends with changed set to true, so the next local Save copies the cloud data
		// into local storage. A local load clears the flag because storage already matches.
		if (cloud) {
			isOpenPopup	= GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetBool("pvz_btz_isOpenPopup", false);
			PEventTime.String2Value( m_listEvent, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetList ("pvz_btz_listEvent") );
			PBattleZoneStatus.String2Value( m_listStatus, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetList ("pvz_btz_list") );
			activity	= GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_btz_activity", PConfig.BATTLEZONE_ACTIVITY_DEFAULT);
			IsPlay		= GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetBool("pvz_btz_isPlay", false);
			startTime.Attach(GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_btz_startTime", null));
			timer.Attach(GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_btz_timer", null));
			facebookCount = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_btz_facebookCount", 0);
			changed = true;
		} else {
			isOpenPopup	= GCryptPlayerPrefs.GetBool("pvz_btz_isOpenPopup", false);
			PEventTime.String2Value( m_listEvent, GCryptPlayerPrefs.GetList ("pvz_btz_listEvent") );
			PBattleZoneStatus.String2Value( m_listStatus, GCryptPlayerPrefs.GetList ("pvz_btz_list") );
			activity	= GCryptPlayerPrefs.GetInt("pvz_btz_activity", PConfig.BATTLEZONE_ACTIVITY_DEFAULT);
			IsPlay		= GCryptPlayerPrefs.GetBool("pvz_btz_isPlay", false);
			startTime.Attach(GCryptPlayerPrefs.GetString("pvz_btz_startTime", null));
			timer.Attach(GCryptPlayerPrefs.GetString("pvz_btz_timer", null));
			facebookCount = GCryptPlayerPrefs.GetInt("pvz_btz_facebookCount", 0);
			changed = false;
		}
	}
	/// <summary>
	/// Returns false only when a local save is skipped because nothing changed. A cloud save writes
	/// every time and leaves changed as it is, so a later local save still runs.
	/// </summary>
	public bool Save(bool cloud) {
		if (cloud) {
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetBool("pvz_btz_isOpenPopup", isOpenPopup);
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetList("pvz_btz_listEvent", PEventTime.Value2String(m_listEvent) );
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetList("pvz_btz_list", PBattleZoneStatus.Value2String(m_listStatus) );
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_btz_activity", activity);
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetBool("pvz_btz_isPlay", IsPlay);
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_btz_startTime", startTime.ToString() );
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_btz_timer", timer.ToString() );
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_btz_activity", activity);
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_btz_facebookCount", facebookCount);
		} else {
			if (!changed) {
				return false;
			}
			GCryptPlayerPrefs.SetBool("pvz_btz_isOpenPopup", isOpenPopup);
			GCryptPlayerPrefs.SetList("pvz_btz_listEvent", PEventTime.Value2String(m_listEvent));
			GCryptPlayerPrefs.SetList("pvz_btz_list", PBattleZoneStatus.Value2String(m_listStatus));
			GCryptPlayerPrefs.SetInt("pvz_btz_activity", activity);
			GCryptPlayerPrefs.SetBool("pvz_btz_isPlay", IsPlay);
			GCryptPlayerPrefs.SetString("pvz_btz_startTime", startTime.ToString());
			GCryptPlayerPrefs.SetString("pvz_btz_timer", timer.ToString());
			GCryptPlayerPrefs.SetInt("pvz_btz_facebookCount", facebookCount);
			changed = false;
		}

		return true;
	}

	//=============================================================================
	public void StartBattle() {
		// Ignored while a session runs, so a repeated call cannot restart the timer.
		if (IsPlay) {
			return;
		}
		IsPlay = true;
		m_listEvent.Clear();
		activity = PConfig.BATTLEZONE_ACTIVITY_DEFAULT;
		// If the base were 3600 seconds with 600 added per invite, two invites would give an
		// endTime of 4800.
		int endTime = PConfig.BATTLEZONE_TIME+facebookCount*PConfig.BATTLEZONE_TIME_ADD_BY_INVITE;
		timer.Reset(0, 0, endTime);
		startTime.Reset(0, 0, 0);
		Debug.Log("BZ endTime=" + endTime);

		_AddNotification( timer.GetRemainSeconds() );

		// There is one activity event per full interval inside the session. Integer division drops
		// a partial last interval: with endTime 4800 and an interval of 1000, four events fall due
		// at 1000, 2000, 3000 and 4000.
		int count1 = endTime / PConfig.BATTLEZONE_ACTIVITY_DEC;
		for (int i = 1; i <= count1; ++i) {
			PEventTime o = new PEventTime();
			o.SetActivity(PConfig.BATTLEZONE_ACTIVITY_DEC*i);
			m_listEvent.Add(o);
		}

		// Battle results are queued the same way, one per full battle interval.
		int count2 = endTime / PConfig.BATTLEZONE_BATTLE_TIME;
		for (int i = 1; i <= count2; ++i) {
			PEventTime o = new PEventTime();
			o.SetResult(PConfig.BATTLEZONE_BATTLE_TIME*i);
			m_listEvent.Add(o);
		}

		changed = true;
	}

	public void AddInvite(int pos) {
		Debug.Log("PBtzManager:AddInvite pos=" + pos);
		// Invites only lengthen the next session, because endTime is fixed inside StartBattle.
		facebookCount++;
	}

	public string GetRemainBattleTime() {
		if (!IsPlay) {
			return "00:00";
		}
		return timer.ToFormatString(false, true, true);
	}

	//=============================================================================
	void FixedUpdate() {
		if (!IsPlay) {
			return;
		}

		{
			int i = 0;
			// i advances only when the event is kept, because RemoveAt moves the next event into
			// slot i. Several due events can fire in one step.
			while (i < m_listEvent.Count) {
				PEventTime data = m_listEvent[i];
				if (data.afterSec <= startTime.GetPastSeconds()) {
					if (data.isActivity()) {
						// Activity is clamped at zero, so isWin never indexes the rate table below
						// zero.
						activity = Mathf.Max(0, activity-1);
					} else {
						AddBattleResult();
					}
					m_listEvent.RemoveAt(i);
					changed = true;
				} else {
					++i;
				}
			}
		}

		// On expiry the unfired events are dropped and EndOfPlay resets play, invites and
		// activity, then cancels the notification.
		if (timer.IsExpired()) {
			m_listEvent.Clear();
			// 이걸 넣지 않으면 활성도 설정이 안됨..
			timer.Reset(0,0,20*60+1);			// +1 을 넣는 이유는..만료되는 시간이 다른 이벤트들이 들어
			EndOfPlay();
			Debug.Log("PBattleZoneManager:FixedUpdate() timerEnd.IsExpired () isPlay=" + IsPlay);
			changed = true;
		}
	}

	void EndOfPlay() {
		Debug.Log("PBattleZoneManager;EndOfPlay");
		IsPlay = false;
		facebookCount = 0;
		activity = PConfig.BATTLEZONE_ACTIVITY_DEFAULT;
		_RemoveNotification();
	}

	void AddBattleResult() {
		PBattleZoneStatus data = new PBattleZoneStatus();
		data.isNew = true;
		data.isWin = isWin();
		data.csvMsgSeq = GSingletonMono<PCsvManager>.Inst.csvBattlezoneMsg.GetRandomMsgSeq(data.isWin);
		if (data.isWin) {
			// A win gets a random reward type and count; a loss keeps the defaults.
			PBattleZone csv = GSingletonMono<PCsvManager>.Inst.csvBattlezone.GetRandom();
			data.type = csv.type;
			data.count = csv.count;
		}

		m_listStatus.Add(data);
		changed = true;
	}

	bool isWin() {
		// Range(0, 100) returns 0 to 99, and the roll wins when it is at most the rate for the
		// current activity. A rate of 30 therefore wins on 31 of the 100 values.
		return UnityEngine.Random.Range(0, 100) <= PConfig.BATTLEZONE_ACTIVITY_RATE[ activity ];
	}

	//=============================================================================
	public void HideNew() {
		for (int i = m_listStatus.Count-1; i >= 0; --i) {
			m_listStatus[i].isNew = false;
		}
		changed = true;
	}
	/// <summary>
	/// Counts the results still flagged new, which stays so until HideNew clears them all.
	/// </summary>
	public int GetNewCount() {
		int count = 0;
		for (int i = m_listStatus.Count-1; i >= 0; --i) {
			if (!m_listStatus[i].isNew) {
				continue;
			}
			++count;
		}
		return count;
	}

	/// <summary>
	/// nSeq is a list position, so removing one result shifts the later ones down by one.
	/// </summary>
	public void RemoveStatus(int nSeq) {
		m_listStatus.RemoveAt(nSeq);
		changed = true;
	}
	public PBattleZoneStatus GetStatus(int nSeq) {
		return m_listStatus[nSeq];
	}
	public int GetStatusCount() {
		return m_listStatus.Count;
	}

	// ON게임 시작시 call
	public void Notification() {
		// Schedules the notification again from the time left on the timer, but only during play.
		if (!IsPlay) {
			return;
		}

		_AddNotification( timer.GetRemainSeconds() );
	}

	void _AddNotification(long fireAfterSec) {
		// When the user's push setting is off, nothing is scheduled and any earlier notification
		// is left alone.
		if (!GSingletonMono<PUserManager>.Inst.push) {
			return;
		}
		// The earlier notification is cancelled first, so the stored id refers to the newest one.
		_RemoveNotification();
		string idNoti = GSingletonMono<VELROBEXNotificationManager>.Inst.Add(
			string.Empty,
			string.Empty,
			Localization.Get("BattleManager_result", true),
			Localization.Get("BattleManager_notice", true),
			Localization.Get("BattleManager_check", true),
			string.Empty,
			fireAfterSec
		);
		// StatusBar 에 뜬 Noti 를 제거하기 위해 사용..
		GCryptPlayerPrefs.SetString(_GetPlayerPrefsID(), idNoti);
		// Written out at once, because this key is not part of Save and its changed check.
		GCryptPlayerPrefs.Save();

		Debug.LogWarning ("PBattleZoneManager::_AddNotification= time=" + System.DateTime.Now.AddSeconds(fireAfterSec).ToString());
	}

	void _RemoveNotification() {
		// The id is empty when nothing has been stored, and in that case no removal is made.
		string idNoti = GCryptPlayerPrefs.GetString( _GetPlayerPrefsID(), string.Empty );
		if (!string.IsNullOrEmpty(idNoti)) {
			GSingletonMono<VELROBEXNotificationManager>.Inst.Remove(idNoti);
		}

		Debug.LogWarning ("PBattleZoneManager::_RemoveNotification=");
	}

	string _GetPlayerPrefsID() {
		// One fixed key is shared by add and remove, so they find the same stored id.
		return "BattleZoneNotification";
	}
}
