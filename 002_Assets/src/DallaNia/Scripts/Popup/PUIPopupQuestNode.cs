using System;
using UnityEngine;


public class PUIPopupQuestNode : PUIBase
{
	public UILabel lbDesc;
	public Transform tmIcon;
	public UISlider progress;
	public UILabel lbCount;
	public UILabel lbCloverCount;
	public Transform tmPending;
	public Transform tmBtnGet;
	public Transform tmBtnPending;
	public Transform tmRecved;
	public UILabel lbRecvedDesc;

	PQuest csv;
	PQuestStatus status;
	Action cbClose;
	Action<bool> cbRefresh;
	GameObject goQuestIcon;


	public void Init(PQuest csv, PQuestStatus status, Action cbClose, Action<bool> cbRefresh)
	{
		this.csv = csv;
		this.status = status;
		this.cbClose = cbClose;
		this.cbRefresh = cbRefresh;

		string desc = csv.ToString();
		lbDesc.text = lbRecvedDesc.text = desc;

		tmRecved.gameObject.SetActive(status.isRewared);
		tmPending.gameObject.SetActive(!status.isRewared);
		if (status.isRewared)
		{
			return;
		}

		bool isDone = (csv.count <= status.count);
		tmBtnGet.gameObject.SetActive(isDone);
		tmBtnPending.gameObject.SetActive(!isDone);

		goQuestIcon = MakeQuestIcon();
		lbCount.text = string.Format("{0}/{1}", status.count, csv.count);
		lbCloverCount.text = string.Format("x{0}", csv.clover);
		progress.value = Mathf.Min(1.0f, (float)(status.count) / (float)(csv.count));
	}
	public void Term()
	{
		if (null == goQuestIcon)
		{
			return;
		}
		GSingletonMono<GPoolManager>.Inst.Delete(goQuestIcon);
		goQuestIcon = null;
	}


	GameObject MakeQuestIcon()
	{
		string prefabName = csv.GetPrefabName();
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(prefabName, tmIcon);
		if (null == go)
		{
			Debug.LogError(string.Format("PUIPopupQuestNode:MakeIcon csv={0}", csv.GetPrefabName()));
			return null;
		}

		Transform tm = go.transform;
		tm.parent = tmIcon;
		tm.localPosition = Vector3.zero;
		tm.localScale = Vector3.one;
		go.SetActive(true);

		return go;
	}

#region UI Event Listener
	public void OnGet()
	{
		GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_QUEST, PItemManager.E_TYPE.Clover, csv.clover);

		status.isRewared = true;
		GSingletonMono<PQuestManager>.Inst.changed = true;
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupCheckMailBox.gameObject.SetActive(true);

		if (null != cbRefresh)
		{
			cbRefresh(false);
		}
	}
	public void OnPending()
	{
		if (null != cbClose)
		{
			cbClose();
		}
	}

	void Update()
	{
#if UNITY_EDITOR
		if (Input.GetKeyUp(KeyCode.Alpha1))
		{
			GSingletonMono<PQuestManager>.Inst.AddCount("Level", "Flower", 1);
		}
		else if (Input.GetKeyUp(KeyCode.Alpha2))
		{
			GSingletonMono<PQuestManager>.Inst.AddCount("Pet", "1", 10);
		}
#endif
	}
#endregion
}
