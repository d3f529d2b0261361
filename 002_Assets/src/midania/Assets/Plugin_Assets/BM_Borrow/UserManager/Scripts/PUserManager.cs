/*
 * Keeps the player's currencies, hearts, daily gift state and settings, and moves them to and from
 * the cloud service or GCryptPlayerPrefs through Load and Save. Most values sit in GCryptValue
 * wrappers that are created on first access, and each setter raises `changed` only when the stored
 * value really differs. Hearts regenerate on a timer held in m_remainTime. FixedUpdate adds one
 * heart each time the period expires, and the HeartExpiredTime setter credits hearts for time that
 * passed while the game was closed. Every change to the heart count cancels the pending local
 * notification and schedules a new one for when hearts would be full again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PUserManager : GSingletonMono<PUserManager>
{
	/// <summary>
	/// The wrapper fields start null and are created in both getter and setter, so reads before
	/// Load return the wrapper's default instead of throwing.
	/// </summary>
	private GCryptValue<int> m_cvClover;
	private GCryptValue<int> m_cvHeart;
	private GCryptValue<int> m_cvBerry;
	private GCryptValue<int> m_cvChestnut;
	private GCryptValue<float> m_cvNutPoint;
	private GCryptValue<int> m_cvdailyGiftCnt;
	private GCryptValue<string> m_cvDailyGift;
	private GCryptValue<int> m_cvLabComplteCnt;
	/// <summary>
	/// The language is kept as a plain string, not in a GCryptValue wrapper.
	/// </summary>
	private string m_cvMyLanguage = "English";

	private bool m_IsBGMMute;
	private bool m_IsSFXMute;
	private bool m_IsPush = true;
	private bool m_IsNutTime = true;

	public List<PDailyGiftStatus> listDailyGiftStatus = new List<PDailyGiftStatus>();

	private PRemainTime m_remainTime = new PRemainTime();

	private bool m_stageFailed;

	/// <summary>
	/// Dirty flag raised by the setters. Save(false) writes nothing while it is false and clears it
	/// after writing.
	/// </summary>
	public bool changed
	{
		get;
		set;
	}
	public bool bgmMute
	{
		get
		{
			return m_IsBGMMute;
		}
		set
		{
			if(m_IsBGMMute != value)
			{
				m_IsBGMMute = value;
				// Keeps the sound manager in step, so loading the setting also applies it.
				GSingletonMono<GSoundManager>.Inst.bgmMute = value;
				changed = true;
			}
		}
	}
	public bool sfxMute
	{
		get
		{
			return m_IsSFXMute;
		}
		set
		{
			if(m_IsSFXMute != value)
			{
				m_IsSFXMute = value;
				GSingletonMono<GSoundManager>.Inst.sfxMute = value;
				// The option popup is only updated while it is shown, so its toggle matches a
				// change made from elsewhere.
				if(GSingletonMono<PWorldMapUIManager>.Inst.uiPopupAppOption.gameObject.activeSelf)
				{
					GSingletonMono<PWorldMapUIManager>.Inst.uiPopupAppOption.sfxMute = value;
				}
				changed = true;
			}
		}
	}
	public bool push
	{
		get
		{
			return m_IsPush;
		}
		set
		{
			if(m_IsPush != value)
			{
				m_IsPush = value;
				changed = true;
			}
		}
	}
	public bool nutTime
	{
		get
		{
			return m_IsNutTime;
		}
		set
		{
			if(m_IsNutTime != value)
			{
				m_IsNutTime = value;
				changed = true;
			}
		}
	}
	public int Clover
	{
		get
		{
			if(null == m_cvClover)
				m_cvClover = new GCryptValue<int>();
			return m_cvClover.value;
		}
		set
		{
			if(null == m_cvClover)
				m_cvClover = new GCryptValue<int>();

			// Negative results are clamped, e.g. spending 10 with 4 left stores 0. The flag is
			// raised only if the clamped value differs.
			int nValue = Mathf.Max( 0, value );
			if(m_cvClover.value != nValue)
			{
				m_cvClover.value = nValue;
				changed = true;
			}
		}
	}
	public int Heart
	{
		get
		{
			if(null == m_cvHeart)
				m_cvHeart = new GCryptValue<int>();
			return m_cvHeart.value;
		}
		set
		{
			if(null == m_cvHeart)
				m_cvHeart = new GCryptValue<int>();


			// Update Time if heart was full
			if(PConfig.MAX_HEART <= m_cvHeart.value && value < PConfig.MAX_HEART)
			{
				// Leaving the full state starts a fresh refill period, so regeneration counts from
				// this moment and not from an older timestamp.
				m_remainTime.Reset(0, 0, PConfig.HEART_REFILL_TIME_SEC);		// 30 min.
				changed = true;
			}

			int nValue = Mathf.Max(0, value);
			if(m_cvHeart.value != nValue)
			{
				m_cvHeart.value = nValue;
				changed = true;

				// The old notification is always cancelled before rescheduling, so at most the
				// latest schedule set here stays pending.
				_RemoveNotification();
				if(PConfig.MAX_HEART > nValue)
				{
					// The current period covers the next heart, and each further missing heart
					// adds one full period. With a maximum of 5 and nValue 2, cnt is 2, so the
					// alert fires after the remaining seconds plus two refill periods.
					int cnt = PConfig.MAX_HEART - nValue - 1;
					_AddNotification( m_remainTime.GetRemainSeconds() + (PConfig.HEART_REFILL_TIME_SEC * cnt) );
				}
			}
		}
	}
	public string HeartExpiredTime
	{
		get
		{
			// At full hearts a localized label is shown instead of a countdown.
			if(PConfig.MAX_HEART <= Heart)
				return Localization.Get("Manager_heart");

			return m_remainTime.ToFormatString(false, true, true);
		}
		set
		{
			// A string that cannot be attached, such as the null default from Load, falls back to
			// a fresh full period.
			if(false == m_remainTime.Attach(value))
			{
				m_remainTime.Reset(0, 0, PConfig.HEART_REFILL_TIME_SEC);		// 30 min.
				changed = true;
				return;
			}

			// The restored period has not run out yet, so the timer is kept and no hearts are
			// added.
			if(false == m_remainTime.IsExpired())
			{
				changed = true;
				return;
			}

			// 마지막 체크 시각으로부터 30분 이상 지났다면 하트 1개 회복
			int nHeartAdded = 1 + m_remainTime.GetPastSeconds() / PConfig.HEART_REFILL_TIME_SEC;
			// Example: with a 1800-second period and 4000 past seconds, 1 + 4000/1800 gives 3
			// hearts. The Min below caps the total at the maximum, and going through Heart
			// reschedules the notification.
			m_remainTime.Reset(0, 0, PConfig.HEART_REFILL_TIME_SEC);		// 30 min.
			if(PConfig.MAX_HEART > Heart)
			{
				Heart = Mathf.Min( PConfig.MAX_HEART, Heart + nHeartAdded );
			}
			changed = true;
		}
	}
	public int HeartExpireSec
	{
		get
		{
			// At full hearts a whole period is reported, because no countdown is running.
			if(PConfig.MAX_HEART <= Heart)
				return PConfig.HEART_REFILL_TIME_SEC;

			return m_remainTime.GetRemainSeconds();
		}
	}
	public int Berry
	{
		get
		{
			if(null == m_cvBerry)
				m_cvBerry = new GCryptValue<int>();
			return m_cvBerry.value;
		}
		set
		{
			if(null == m_cvBerry)
				m_cvBerry = new GCryptValue<int>();

			int nValue = Mathf.Max( 0, value );
			if(m_cvBerry.value != nValue)
			{
				m_cvBerry.value = nValue;
				changed = true;
			}
		}
	}
	/// <summary>
	/// Read-once flag: the getter returns the value and clears it, so a second read gives false.
	/// </summary>
	public bool StageFailed
	{
		get
		{
			bool b = m_stageFailed;
			m_stageFailed = false;
			return b;
		}
		set
		{
			m_stageFailed = value;
		}
	}
	public int Chestnut
	{
		get
		{
			if(null == m_cvChestnut)
				m_cvChestnut = new GCryptValue<int>();
			return m_cvChestnut.value;
		}
		set
		{
			if(null == m_cvChestnut)
				m_cvChestnut = new GCryptValue<int>();

			int nValue = Mathf.Max( 0, value );
			if(m_cvChestnut.value != nValue)
			{
				m_cvChestnut.value = nValue;
				changed = true;
			}
		}
	}
	public float NutPoint
	{
		get
		{
			if(null == m_cvNutPoint)
				m_cvNutPoint = new GCryptValue<float>();
			return m_cvNutPoint.value;
		}
		set
		{
			if(null == m_cvNutPoint)
				m_cvNutPoint = new GCryptValue<float>();

			float fValue = Mathf.Max(0, value);
			// Compared exactly as floats, so any tiny difference marks the data changed.
			if(m_cvNutPoint.value != fValue)
			{
				m_cvNutPoint.value = fValue;
				changed = true;
			}
		}
	}
	public string MyLanguage
	{
		get { return m_cvMyLanguage; }
		set { if(m_cvMyLanguage != value) { m_cvMyLanguage = value; changed = true; } }
	}
	/// <summary>
	/// Heart is loaded before HeartExpiredTime so that offline regeneration adds to the loaded
	/// count. The cloud path does not load the mute or push settings and ends with changed true, so
	/// the next local Save writes the cloud values. The local path clears the flag because the
	/// setters raised it while loading.
	/// </summary>
	public void Load(bool cloud)
	{
		if(cloud)
		{
			Clover = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_usr_clover", PConfig.INIT_CLOVER);
			Heart = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_usr_heart", PConfig.INIT_HEART);
			Berry = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_usr_berry", PConfig.INIT_BERRY);
			Chestnut = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_usr_chestnut", PConfig.INIT_CHESTNUT);
			NutPoint = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetFloat("pvz_usr_nutpoint", PConfig.INIT_NUTPOINT);
			MyLanguage = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_usr_strMyLanguage", "English");
			DailyGiftCnt = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_usr_dailyGiftCnt", 0);
			StrDailyGift = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_usr_strDailyGift", null);
			PDailyGiftStatus.String2Value(listDailyGiftStatus, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetList("pvz_usr_listDailyGiftStatus") );
			labComplteCnt = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_usr_lapComplteCnt", 0);
			HeartExpiredTime = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_usr_strHeartExpiredTime", null);
			changed = true;
		}
		else
		{
			Clover = GCryptPlayerPrefs.GetInt("pvz_usr_clover", PConfig.INIT_CLOVER);
			Heart = GCryptPlayerPrefs.GetInt("pvz_usr_heart", PConfig.INIT_HEART);
			Berry = GCryptPlayerPrefs.GetInt("pvz_usr_berry", PConfig.INIT_BERRY);
			Chestnut = GCryptPlayerPrefs.GetInt("pvz_usr_chestnut", PConfig.INIT_CHESTNUT);
			NutPoint = GCryptPlayerPrefs.GetFloat("pvz_usr_nutpoint", PConfig.INIT_NUTPOINT);
			MyLanguage = GCryptPlayerPrefs.GetString("pvz_usr_strMyLanguage", "English");
			DailyGiftCnt = GCryptPlayerPrefs.GetInt("pvz_usr_dailyGiftCnt", 0);
			StrDailyGift = GCryptPlayerPrefs.GetString("pvz_usr_strDailyGift", null);
			PDailyGiftStatus.String2Value(listDailyGiftStatus, GCryptPlayerPrefs.GetList("pvz_usr_listDailyGiftStatus") );
			bgmMute = GCryptPlayerPrefs.GetBool("pvz_usr_bgm", false);
			sfxMute = GCryptPlayerPrefs.GetBool("pvz_usr_sfx", false);
			push = GCryptPlayerPrefs.GetBool("pvz_usr_push", true);
			labComplteCnt = GCryptPlayerPrefs.GetInt("pvz_usr_lapComplteCnt", 0);
			HeartExpiredTime = GCryptPlayerPrefs.GetString("pvz_usr_strHeartExpiredTime", null);
			changed = false;
		}
   }

    /// <summary>
    /// Returns false only for a local save with nothing changed. A cloud save always writes,
    /// returns true and leaves `changed` as it was. The timer is stored as m_remainTime's string,
    /// which the HeartExpiredTime setter reads back on Load.
    /// </summary>
    public bool Save(bool cloud)
    {
        if (cloud)
        {
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_usr_clover", Clover);
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_usr_heart", Heart);
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_usr_berry", Berry);
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_usr_chestnut", Chestnut);
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetFloat("pvz_usr_nutpoint", NutPoint);
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_usr_strMyLanguage", MyLanguage);
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_usr_dailyGiftCnt", DailyGiftCnt);
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_usr_strDailyGift", StrDailyGift);
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetList("pvz_usr_listDailyGiftStatus", PDailyGiftStatus.Value2String(listDailyGiftStatus));
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_usr_lapComplteCnt", labComplteCnt);
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_usr_strHeartExpiredTime", m_remainTime.ToString());
        }
        else
        {
            if (false == changed)
                return false;

            GCryptPlayerPrefs.SetInt("pvz_usr_clover", Clover);
            GCryptPlayerPrefs.SetInt("pvz_usr_heart", Heart);
            GCryptPlayerPrefs.SetInt("pvz_usr_berry", Berry);
            GCryptPlayerPrefs.SetInt("pvz_usr_chestnut", Chestnut);
            GCryptPlayerPrefs.SetFloat("pvz_usr_nutpoint", NutPoint);
            GCryptPlayerPrefs.SetString("pvz_usr_strMyLanguage", MyLanguage);
            GCryptPlayerPrefs.SetInt("pvz_usr_dailyGiftCnt", DailyGiftCnt);
            GCryptPlayerPrefs.SetString("pvz_usr_strDailyGift", StrDailyGift);
            GCryptPlayerPrefs.SetList("pvz_usr_listDailyGiftStatus", PDailyGiftStatus.Value2String(listDailyGiftStatus));
            GCryptPlayerPrefs.SetBool("pvz_usr_bgm", bgmMute);
            GCryptPlayerPrefs.SetBool("pvz_usr_sfx", sfxMute);
            GCryptPlayerPrefs.SetBool("pvz_usr_push", push);
            GCryptPlayerPrefs.SetInt("pvz_usr_lapComplteCnt", labComplteCnt);
            GCryptPlayerPrefs.SetString("pvz_usr_strHeartExpiredTime", m_remainTime.ToString() );
            changed = false;
        }
        return true;
	}
	public static int GetGrade(int score, int maxScore, int[] step)
	{
		// The percentage is truncated, e.g. 599 of 1000 gives 59.
		int scorePercent = (int)((float)score / (float)maxScore * 100);

		// Checks thresholds from step[2] down, so the highest one reached wins and step needs at
		// least three entries. Example: 75% with steps {30, 60, 90} fails 90, passes 60 and
		// returns grade 2. Below step[0] the result is 0.
		for (int i = 2; i >= 0; i--)
		{
			if (scorePercent >= step[i])
			{
				return i+1;
			}
		}
		return 0;
	}
	// 일일 선물 누적 개수
	public int DailyGiftCnt
	{
		get
		{
			// Unlike the currency setters, this count is stored without clamping.
			if(null == m_cvdailyGiftCnt)
				m_cvdailyGiftCnt = new GCryptValue<int>();
			return m_cvdailyGiftCnt.value;
		}
		set
		{
			if(null == m_cvdailyGiftCnt)
				m_cvdailyGiftCnt = new GCryptValue<int>();

			if(m_cvdailyGiftCnt.value != value)
			{
				m_cvdailyGiftCnt.value = value;
				changed = true;
			}
		}
	}
	// 오늘 일일 선물을 출석 했었는지 확인
	public string StrDailyGift
	{
		get
		{
			if(null == m_cvDailyGift)
				m_cvDailyGift = new GCryptValue<string>();
			return m_cvDailyGift.value;
		}
		set
		{
			if(null == m_cvDailyGift)
				m_cvDailyGift = new GCryptValue<string>();

			if(m_cvDailyGift.value != value)
			{
				m_cvDailyGift.value = value;
				changed = true;
			}
		}
	}
	// 레이블 클리어 횟수
	public int labComplteCnt
	{
		get
		{
			if(null == m_cvLabComplteCnt)
				m_cvLabComplteCnt = new GCryptValue<int>();
			return m_cvLabComplteCnt.value;
		}
		set
		{
			if(null == m_cvLabComplteCnt)
				m_cvLabComplteCnt = new GCryptValue<int>();

			if(m_cvLabComplteCnt.value != value)
			{
				m_cvLabComplteCnt.value = value;
				changed = true;
			}
		}
	}
	public override void Awake()
	{
		// A new refill period starts only when hearts are below the maximum.
		base.Awake();

		StageFailed = false;
		InitHeartExpiredTime();
	}
	private void FixedUpdate()
	{
		// Polls the timer on every physics step.
		UpdateHeartExpiredTime();
	}
	private void InitHeartExpiredTime()
	{
		if(PConfig.MAX_HEART <= Heart)
		{
			return;
		}

		m_remainTime.Reset(0, 0, PConfig.HEART_REFILL_TIME_SEC);
	}
	private void UpdateHeartExpiredTime()
	{
		// Adds at most one heart per expiry. Longer gaps are credited by the HeartExpiredTime
		// setter when Load runs.
		if(PConfig.MAX_HEART <= Heart)
			return;

		if(false == m_remainTime.IsExpired())
		{
			return;
		}
		// 30분 후의 시간으로 갱신
		m_remainTime.Reset(0, 0, PConfig.HEART_REFILL_TIME_SEC);

		// 하트 1개 회복하기
		Heart++;
	}

	#region Notification

	public void Notification()
	{
		// Schedules for the remaining seconds of the current period only, and does not cancel a
		// previously scheduled notification first.
		if(PConfig.MAX_HEART <= Heart)
			return;

		_AddNotification( m_remainTime.GetRemainSeconds() );
	}

	private void _AddNotification(long fireAfterSec)
	{
		// Nothing is scheduled while push is turned off, but the heart setter still cancels the
		// old notification.
		if(true == GSingletonMono<PUserManager>.Inst.push)
		{
			string notiId = GSingletonMono<VELROBEXNotificationManager>.Inst.Add(string.Empty, string.Empty
				, Localization.Get("UserManager_endcharging"), Localization.Get("UserManager_endcharging"), Localization.Get("UserManager_fullheart"), string.Empty, fireAfterSec );
			
			// The returned id is kept under a fixed key, so _RemoveNotification can find and
			// cancel it, even after a restart since the prefs are saved right away.
			GCryptPlayerPrefs.SetString( _GetPlayerPrefsID(), notiId );
			GCryptPlayerPrefs.Save();

			Debug.LogWarning("PUserManager::_AddNotification= time=" + System.DateTime.Now.AddSeconds(fireAfterSec).ToString() );
		}
	}

	private void _RemoveNotification()
	{
		// With no stored id nothing is cancelled. The stored id is left in place after removal.
		string notiId = GCryptPlayerPrefs.GetString( _GetPlayerPrefsID(), string.Empty );
		if(false == string.IsNullOrEmpty(notiId))
		{
			GSingletonMono<VELROBEXNotificationManager>.Inst.Remove( notiId );
		}

		Debug.LogWarning("PUserManager::_RemoveNotification");
	}

	private string _GetPlayerPrefsID()
	{
		return "HeartNotification";
	}

	#endregion Notification
}
