/*
 * Shows the battle zone: the remaining time, the start or activity button, and a list of battle
 * results from PBattleZoneManager. UpdateView runs on enable and on every FixedUpdate, and
 * rebuilds the result list only when the status count differs from the cached count. Rows come
 * from pooled win or defeat prefabs; each row gets its index and MakeResultList as a callback.
 * OnClose marks results as seen and returns the rows to the pool. Start and activity cost clovers,
 * and a shortfall opens the not-enough-clover popup.
 */
using UnityEngine;
using System.Collections.Generic;

// 전장 : 클로버로 전투를 시작하면 PBattleZoneManager 가 시간마다 활동도를 깎고 전투 결과를 쌓는다.
// 활동도(PUIBattleZoneActivity), 페이스북 초대(PUIBattleZoneFb), 결과 목록(PUIBattleZoneWin / PUIBattleZoneDefeat)
public class PUIPopupBattleZone : PUIBase
{
	private const string WIN_PREFAB = "Prefabs/Popup/WorldMap/BattleZone Win";
	private const string DEFEAT_PREFAB = "Prefabs/Popup/WorldMap/BattleZone Defeat";

	public PUIBattleZoneActivity uiActivity;
	public PUIBattleZoneFb uiFb;
	public UIGrid gridResult;
	public UILabel lbRemainTime;
	public GameObject btnStart;		// 전투 중이 아닐 때
	public GameObject btnActivity;	// 전투 중일 때 (클로버로 활동도 올리기)

	private List<PUIBattleZoneWin> listWin = new List<PUIBattleZoneWin>();
	private List<PUIBattleZoneDefeat> listDefeat = new List<PUIBattleZoneDefeat>();
	/// <summary>
	/// The value -1 matches no count, so the first UpdateView after enabling always rebuilds the
	/// list.
	/// </summary>
	private int cacheStatusCount = -1;

	public override void OnEnable()
	{
		base.OnEnable();

		cacheStatusCount = -1;
		UpdateView();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}

	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	void FixedUpdate()
	{
		// The manager is polled, so changes in time, play state and results appear without any
		// event.
		UpdateView();
	}

	private void UpdateView()
	{
		PBattleZoneManager manager = GSingletonMono<PBattleZoneManager>.Inst;
		lbRemainTime.text = manager.GetRemainBattleTime();
		btnStart.SetActive(!manager.IsPlay);
		btnActivity.SetActive(manager.IsPlay);

		if (cacheStatusCount != manager.GetStatusCount())
			MakeResultList();
	}

	#region UI Event Listener

	public void OnClose()
	{
		GSingletonMono<PBattleZoneManager>.Inst.HideNew();
		// The rows go back to the pool on close; reopening rebuilds them because OnEnable resets
		// the cache.
		CleanResult();
		gameObject.SetActive(false);
	}

	public void OnStart()
	{
		if (GSingletonMono<PBattleZoneManager>.Inst.IsPlay)
			return;

		if (GSingletonMono<PUserManager>.Inst.Clover < PConfig.BATTLEZONE_START_BY_CLOVER)
		{
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughClover.gameObject.SetActive(true);
			return;
		}

		GSingletonMono<PUserManager>.Inst.Clover -= PConfig.BATTLEZONE_START_BY_CLOVER;
		GSingletonMono<PBattleZoneManager>.Inst.StartBattle();
		// The view refreshes at once, so the buttons swap in the same click.
		UpdateView();
	}

	public void OnActivity()
	{
		PBattleZoneManager manager = GSingletonMono<PBattleZoneManager>.Inst;
		// Activity can be raised only during a battle and while below BATTLEZONE_ACTIVITY_DEFAULT,
		// by one point per payment.
		if (!manager.IsPlay || PConfig.BATTLEZONE_ACTIVITY_DEFAULT <= manager.activity)
			return;

		if (GSingletonMono<PUserManager>.Inst.Clover < PConfig.BATTLEZONE_ACITIVTY_INC_BY_CLOVER)
		{
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughClover.gameObject.SetActive(true);
			return;
		}

		GSingletonMono<PUserManager>.Inst.Clover -= PConfig.BATTLEZONE_ACITIVTY_INC_BY_CLOVER;
		manager.activity++;
	}

	#endregion

	#region Result List

	private void CleanResult()
	{
		for (int i = 0; i < listWin.Count; ++i)
		{
			// Win rows get Term before pooling; defeat rows are pooled directly.
			listWin[i].Term();
			GSingletonMono<GPoolManager>.Inst.Delete(listWin[i].gameObject);
		}
		listWin.Clear();

		for (int i = 0; i < listDefeat.Count; ++i)
			GSingletonMono<GPoolManager>.Inst.Delete(listDefeat[i].gameObject);
		listDefeat.Clear();
	}

	// 결과의 순번(seq)은 목록의 위치이므로, 하나를 처리하면 목록을 다시 만든다
	private void MakeResultList()
	{
		CleanResult();

		PBattleZoneManager manager = GSingletonMono<PBattleZoneManager>.Inst;
		cacheStatusCount = manager.GetStatusCount();
		// Rows are added from the last status to the first; for example, a count of 3 adds indexes
		// 2, 1 and 0.
		for (int i = cacheStatusCount - 1; i >= 0; --i)
		{
			PBattleZoneStatus status = manager.GetStatus(i);
			GameObject go = GSingletonMono<GPoolManager>.Inst.Add(status.isWin ? WIN_PREFAB : DEFEAT_PREFAB, gridResult.transform);
			if (status.isWin)
			{
				PUIBattleZoneWin ui = go.GetComponent<PUIBattleZoneWin>();
				// Passing MakeResultList lets a row rebuild the list after it handles its result,
				// because the remaining indexes shift.
				ui.Init(i, status, MakeResultList);
				listWin.Add(ui);
			}
			else
			{
				PUIBattleZoneDefeat ui = go.GetComponent<PUIBattleZoneDefeat>();
				ui.Init(i, status, MakeResultList);
				listDefeat.Add(ui);
			}
		}

		// The grid is repositioned once, after all rows have been added.
		gridResult.Reposition();
	}

	#endregion
}
