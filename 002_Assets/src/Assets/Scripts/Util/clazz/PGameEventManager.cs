/*
 * Holds the live event data set up in the scene: dated event entries, a weekly heart event and
 * per-level strawberry clears, plus counters for level clears, flowers and claimed rewards. Start
 * keeps only the first instance across scenes, parses each date string into its DateTime and
 * decides whether the heart event is on today. Save and Load copy the counters and strawberry
 * flags to and from GCryptPlayerPrefs under keys suffixed with EventCount, so each event keeps its
 * own progress.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class EventList
{
	public EventList()
	{
		EventRewardPopup = null;
		StartDate = "01-01-2017";
		EndDate = "01-31-2017";
		Type = EType.None;
		ClearCount = 0;
		// Allocates four reward slots; the entries themselves start as null.
		reward = new EventReward[4];
	}
	public GameObject EventRewardPopup;
	public EType Type;
	public string StartDate;
	/// <summary>
	/// Filled by PGameEventManager.Start from StartDate with invariant culture; EndTime is filled
	/// from EndDate the same way.
	/// </summary>
	public DateTime StartTime;
	public string EndDate;
	public DateTime EndTime;

	public int ClearCount;
	[SerializeField]
	public EventReward[] reward;
}
[Serializable]
public class EventReward
{
	public RewardType rewardtype;
	public int rewardCount;
}

[Serializable]
public class InfinityHeart
{
	public InfinityHeart() {
		
	}
	public string StartDate;
	public DateTime StartTime;
	public string EndDate;
	public DateTime EndTime;

	public bool OnHeart;

	/// <summary>
	/// Must hold at least three seed days of the month before Start runs, because Start reads
	/// entries 0 to 2 and appends every later weekly repeat of each.
	/// </summary>
	public List<int> TargetDays = new List<int>(3);
}

[Serializable]
public class StraweberryClear
{
	public string Name;
	[SerializeField]
	public GCryptValue<int> isClear;
	public EventReward[] Rewards;

	[NonSerialized]
	bool m_changed = false;
	public StraweberryClear()
	{

	}
	public bool changed { get { return m_changed; } set { m_changed = value; } }
	/// <summary>
	/// Both accessors create isClear on first use, so a missing value reads as 0; the setter clamps
	/// negatives to 0 and sets changed only when the stored value actually differs.
	/// </summary>
	public int IsClearStrawberry	{ get { if(null == isClear) isClear = new GCryptValue<int>(); return isClear.value; }
									  set { if(null == isClear) isClear = new GCryptValue<int>(); int data = Mathf.Max(0, value); if(isClear.value != data) { isClear.value = data; m_changed = true; } } }
}

public class PGameEventManager : GSingletonMono<PGameEventManager> {
	[SerializeField] public List<EventList> EL = new List<EventList>(); 
	[SerializeField] public InfinityHeart HeratEvent;
	[SerializeField] public StraweberryClear[] StrawberryClearList;

	public string EventCount;

	public GCryptValue<int> m_LevelClearCount;
	public GCryptValue<int> m_GetFlowerCount;
	public GCryptValue<bool> m_IsRewardLevelClear;
	public GCryptValue<bool> m_IsRewardGetFlower;
	public GCryptValue<int> m_IsClearStrawberry;

	public bool CheckStrawBerryLevel = false;

	[NonSerialized]
	bool m_changed = false;

	public bool changed { get { return m_changed; } set { m_changed = value; } }
	void Start()
	{
		// A later copy destroys itself before touching any data, so the date parsing and heart
		// check below run only for the surviving instance.
		if (this != GSingletonMono<PGameEventManager>.Inst) { Destroy(gameObject); return; } DontDestroyOnLoad(gameObject);	// 씬의 이벤트 데이터는 처음 것 하나만 씬을 넘어 유지
		for(int i = 0; i < EL.Count; i++)
		{
			EL[i].StartTime = Convert.ToDateTime(EL[i].StartDate, System.Globalization.CultureInfo.InvariantCulture);
			EL[i].EndTime = Convert.ToDateTime(EL[i].EndDate, System.Globalization.CultureInfo.InvariantCulture);

			Debug.Log("Start Date " + EL[i].StartTime.ToString());
			Debug.Log("End Date " + EL[i].EndTime.ToString());
		}

		// 윈터 하트 이벤트
		HeratEvent.StartTime = Convert.ToDateTime(HeratEvent.StartDate, System.Globalization.CultureInfo.InvariantCulture);
		HeratEvent.EndTime = Convert.ToDateTime(HeratEvent.EndDate, System.Globalization.CultureInfo.InvariantCulture);
		Debug.Log("Day : " + HeratEvent.StartTime.Day);
		Debug.Log("Start Date " + HeratEvent.StartTime.ToString());
		Debug.Log("End Date " + HeratEvent.EndTime.ToString());

		DateTime now = System.DateTime.Now;

		// Each of the three loops extends one seed day by whole weeks until it passes EndTime's
		// day of month. Appended days go after index 2, so the seeds read by the loops never
		// shift. Example: seeds 3, 5, 6 and an end day of 20 add 10, 17, then 12, 19, then 13, 20
		// (20 is not past 20), and the sort gives 3, 5, 6, 10, 12, 13, 17, 19, 20.
		for(int i = 1; i <= HeratEvent.EndTime.Day; i++)
		{
			int day = HeratEvent.TargetDays[0] + (7 * i);
			if(day > HeratEvent.EndTime.Day)
				break;

			HeratEvent.TargetDays.Add(day);
		}
		for(int i = 1; i <= HeratEvent.EndTime.Day; i++)
		{
			int day = HeratEvent.TargetDays[1] + (7 * i);
			if(day > HeratEvent.EndTime.Day)
				break;

			HeratEvent.TargetDays.Add(day);
		}
		for(int i = 1; i <= HeratEvent.EndTime.Day; i++)
		{
			int day = HeratEvent.TargetDays[2] + (7 * i);
			if(day > HeratEvent.EndTime.Day)
				break;

			HeratEvent.TargetDays.Add(day);
		}

		HeratEvent.TargetDays.Sort();

		// Both bounds are strict, and the match below compares only the day of the month, not the
		// month. Inside the window with no matching day, OnHeart keeps whatever value it already
		// had.
		if(DateTime.Compare(now, HeratEvent.StartTime) > 0 && DateTime.Compare(now, HeratEvent.EndTime) < 0)
		{
			// StartTime 시간보다 now시간이 더 클때만 실행된다
			for(int i = 0; i < HeratEvent.TargetDays.Count; i++)
			{
				if(now.Day == HeratEvent.TargetDays[i])
				{
					HeratEvent.OnHeart = true;
				}
			}
		}
		else
			HeratEvent.OnHeart = false;
	}

	/// <summary>
	/// Counters are read through the properties, which create missing GCryptValue holders.
	/// Strawberry flags are keyed by array index, so reordering StrawberryClearList moves saved
	/// flags onto other entries. m_changed is not reset here.
	/// </summary>
	public void Save(bool cloud)
	{
		GCryptPlayerPrefs.SetInt("pvz_event_levelClear_" + EventCount, LevelClear);
		GCryptPlayerPrefs.SetInt("pvz_event_getFlower_" + EventCount, GetFlower);
		GCryptPlayerPrefs.SetBool("pvz_event_isRewardLevelClear_" + EventCount, IsRewardLevelClear);
		GCryptPlayerPrefs.SetBool("pvz_event_isRewardGetFlower_" + EventCount, IsRewardGetFlower);

		for(int i = 0; i < StrawberryClearList.Length; i++)
		{
			GCryptPlayerPrefs.SetInt("pvz_event_level_e_" + EventCount + "_" + i.ToString(), StrawberryClearList[i].IsClearStrawberry);
		}
	}

	public void Load(bool cloud)
	{
		// Each read passes the current value as the default, so a key that was never saved leaves
		// that counter as it is.
		LevelClear = GCryptPlayerPrefs.GetInt("pvz_event_levelClear_" + EventCount, LevelClear);
		GetFlower = GCryptPlayerPrefs.GetInt("pvz_event_getFlower_" + EventCount, GetFlower);
		IsRewardLevelClear = GCryptPlayerPrefs.GetBool("pvz_event_isRewardLevelClear_" + EventCount, IsRewardLevelClear);
		IsRewardGetFlower = GCryptPlayerPrefs.GetBool("pvz_event_isRewardGetFlower_" + EventCount, IsRewardGetFlower);

		for(int i = 0; i < StrawberryClearList.Length; i++)
		{
			StrawberryClearList[i].IsClearStrawberry = GCryptPlayerPrefs.GetInt("pvz_event_level_e_" + EventCount + "_" + i.ToString(), StrawberryClearList[i].IsClearStrawberry);
		}
	}
		
	public int LevelClear {
		get { if(null == m_LevelClearCount) m_LevelClearCount = new GCryptValue<int>(); return m_LevelClearCount.value; }
		// Negative values are stored as 0, and changed is set only on a real change; the bool
		// setters below store unconditionally and never set changed.
		set { if(null == m_LevelClearCount) m_LevelClearCount = new GCryptValue<int>(); int data = Mathf.Max(0, value); if(m_LevelClearCount.value != data) { m_LevelClearCount.value = data; m_changed = true; } } }
	public int GetFlower {
		get { if(null == m_GetFlowerCount) m_GetFlowerCount = new GCryptValue<int>(); return m_GetFlowerCount.value; }
		set { if(null == m_GetFlowerCount) m_GetFlowerCount = new GCryptValue<int>(); int data = Mathf.Max(0, value); if(m_GetFlowerCount.value != data) { m_GetFlowerCount.value = data; m_changed = true; } } }
	public bool IsRewardLevelClear {
		get { if(null == m_IsRewardLevelClear) m_IsRewardLevelClear = new GCryptValue<bool>(); return m_IsRewardLevelClear.value; }
		set { if(null == m_IsRewardLevelClear) m_IsRewardLevelClear = new GCryptValue<bool>(); m_IsRewardLevelClear.value = value; } }
	public bool IsRewardGetFlower {
		get { if(null == m_IsRewardGetFlower) m_IsRewardGetFlower = new GCryptValue<bool>(); return m_IsRewardGetFlower.value; }
		set { if(null == m_IsRewardGetFlower) m_IsRewardGetFlower = new GCryptValue<bool>(); m_IsRewardGetFlower.value = value; } }
	public int IsClearStrawberry	{ get { if(null == m_IsClearStrawberry) m_IsClearStrawberry = new GCryptValue<int>(); return m_IsClearStrawberry.value; }
		set { if(null == m_IsClearStrawberry) m_IsClearStrawberry = new GCryptValue<int>(); int data = Mathf.Max(0, value); if(m_IsClearStrawberry.value != data) { m_IsClearStrawberry.value = data; m_changed = true; } } }
}
