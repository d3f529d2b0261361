/*
 * Shows the quest list in one of two modes: quests still in progress, or quests whose reward has
 * been taken. ShowComponent stores the mode, returns the old nodes to the pool, switches which
 * scroll widgets and grid are visible, sets the status label, then rebuilds the nodes from the
 * quest table. Each node gets OnClose and ShowComponent as callbacks, so it can close the popup or
 * rebuild the list. The escape-key handler is pushed on enable and popped on disable.
 */
using System.Collections.Generic;
using UnityEngine;


public class PUIPopupQuest : PUIBase
{
	public UIGrid gridDoing;
	public UIGrid gridComplete;
	public UILabel lbStatus;
	public Transform tmDragList;
	public Transform tmPanelList;
	public Transform tmScrollList;
	public Transform tmDragRDone;
	public Transform tmPanelDone;
	public Transform tmScrollDone;

	/// <summary>
	/// True while the rewarded list is shown; OnCompleteList flips it.
	/// </summary>
	bool isComplete = false;
	/// <summary>
	/// Holds every node built for the current list, so CleanNode can Term each one and return it to
	/// the pool before a rebuild.
	/// </summary>
	List<PUIPopupQuestNode> listNode = new List<PUIPopupQuestNode>();


	//Override
	public override void OnEnable()
	{
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	public void Init()
	{
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupQuestNotify.gameObject.SetActive(false);
		// The popup always opens on the in-progress list.
		ShowComponent(false);
		GSingletonMono<PTutorialManager>.Inst.Show(2, "Quest");
	}
	void ShowComponent(bool isComplete)
	{
		this.isComplete = isComplete;
		// Clearing first keeps nodes from the previous mode from piling up in the grids.
		CleanNode();

		tmDragList.gameObject.SetActive(!isComplete);
		tmPanelList.gameObject.SetActive(!isComplete);
		tmScrollList.gameObject.SetActive(!isComplete);

		tmDragRDone.gameObject.SetActive(isComplete);
		tmPanelDone.gameObject.SetActive(isComplete);
		tmScrollDone.gameObject.SetActive(isComplete);
		
		gridDoing.gameObject.SetActive(!isComplete);
		gridComplete.gameObject.SetActive(isComplete);
		// In rewarded mode the pending key is used, and in progress mode the done key.
		lbStatus.text = isComplete ? Localization.Get("PopQuest_pending") : Localization.Get("PopQuest_done");
		MakeNodeList(isComplete);
	}

#region UI Event Listener
	public void OnClose()
	{
		CleanNode();
		gameObject.SetActive(false);
	}
	public void OnCompleteList()
	{
		isComplete = !isComplete;
		ShowComponent(isComplete);
	}
#endregion

#region Make Node
	void CleanNode()
	{
		for (int i = 0; i < listNode.Count; ++i)
		{
			// Term runs before Delete so the node's pooled icon goes back to the pool as well.
			listNode[i].Term();
			GSingletonMono<GPoolManager>.Inst.Delete(listNode[i].gameObject);
		}
		listNode.Clear();
	}
	void MakeNode(PQuest csv, PQuestStatus status, Transform tmParent)
	{
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Popup/Worldmap/Quest List", tmParent);
		if (null == go)
		{
			Debug.LogError(string.Format("PUIPopupQuest:MakeNode() not found prefab"));
			return;
		}

		Transform tm = go.transform;
		tm.parent = tmParent;
		tm.localPosition = Vector3.zero;
		tm.localScale = Vector3.one;
		go.SetActive(true);

		PUIPopupQuestNode node = go.GetComponent<PUIPopupQuestNode>();
		// ShowComponent is passed as the refresh callback, so a node that hands out its reward can
		// rebuild this list.
		node.Init(csv, status, OnClose, ShowComponent);
		listNode.Add(node);
	}
	void MakeNodeList(bool isComplete)
	{
		List<PQuest> list = GSingletonMono<PCsvManager>.Inst.csvQuest.list;
		for (int i = 0; i < list.Count; ++i)
		{
			PQuest csv = list[i];
			// Quests above the world map level are skipped: at Lv 5, a quest with lv 6 is hidden
			// and one with lv 5 is shown.
			if (GSingletonMono<PWorldMapManager>.Inst.Lv < csv.lv)
			{
				continue;
			}

			PQuestStatus status = GSingletonMono<PQuestManager>.Inst.Get(csv.seq);
			// A quest appears only in the list whose mode matches its isRewared flag.
			if (isComplete != status.isRewared)
			{
				continue;
			}

			MakeNode(csv, status, isComplete ? gridComplete.transform : gridDoing.transform);
		}

		// Only the grid that just received nodes is laid out again.
		if (isComplete)
		{
			gridComplete.Reposition();
		}
		else
		{
			gridDoing.Reposition();
		}
	}
#endregion
}
