/*
 * Mailbox popup that lists each mail in PMailBoxManager as a pooled node, sorted by key, and shows
 * goEmpty when there are none. MakeNodeList always clears and rebuilds the whole list. This
 * happens on open, when a node completes, around Get All, and on confirmation.
 */
using System.Collections.Generic;
using UnityEngine;

// 우편함 : PMailBoxManager 의 우편마다 PUIPopupMailBoxNode 하나, 하나씩 또는 모두 받기
public class PUIPopupMailBox : PUIBase {
	//--------------------------------------------------------
	const string NODE_PREFAB = "Prefabs/Popup/Worldmap/MailBox List";

	public UIGrid grid;
	public GameObject goEmpty;	// 우편이 없을 때
	//--------------------------------------------------------
	List<PUIPopupMailBoxNode> listNode = new List<PUIPopupMailBoxNode>();
	//--------------------------------------------------------
	public override void OnEnable() {
		base.OnEnable();
		MakeNodeList();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	//--------------------------------------------------------
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	//--------------------------------------------------------
	public void OnClose() {
		CleanNode();
		gameObject.SetActive(false);
	}
	//--------------------------------------------------------
	public void OnGetAll() {
		MakeNodeList();		// 이미 받은 우편은 빼고
		// With no mail, Get All returns before any reward is applied and the confirmation popup
		// stays closed.
		if(0 == listNode.Count)
			return;

		for(int i = 0; i < listNode.Count; ++i)
			listNode[i].ApplyReward();
		// Rebuilding after the rewards shows the manager's mail as it stands once they are
		// applied.
		MakeNodeList();

		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupMailBoxConfirm.gameObject.SetActive(true);
		// A plain assignment, so it replaces any handler set earlier.
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupMailBoxConfirm.onConfirm = MakeNodeList;
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupMailBoxConfirm.Init(true);
	}
	//--------------------------------------------------------
	void CleanNode() {
		for(int i = 0; i < listNode.Count; ++i) {
			listNode[i].Term();
			GSingletonMono<GPoolManager>.Inst.Delete(listNode[i].gameObject);
		}
		listNode.Clear();
	}
	//--------------------------------------------------------
	// 받은 순서대로 (seq 오름차순)
	void MakeNodeList() {
		CleanNode();

		// Keys are copied and sorted because dictionary order is not defined; keys 7, 3, 5 give
		// nodes in the order 3, 5, 7.
		List<int> listSeq = new List<int>(GSingletonMono<PMailBoxManager>.Inst.dic.Keys);
		listSeq.Sort();
		for(int i = 0; i < listSeq.Count; ++i) {
			PMail mail = GSingletonMono<PMailBoxManager>.Inst.dic[listSeq[i]];
			GameObject go = GSingletonMono<GPoolManager>.Inst.Add(NODE_PREFAB, grid.transform);
			PUIPopupMailBoxNode node = go.GetComponent<PUIPopupMailBoxNode>();
			if(null == node) {
				Debug.LogError("PUIPopupMailBox:MakeNodeList() not found prefab");
				GSingletonMono<GPoolManager>.Inst.Delete(go);
				// A prefab without the node component stops the build; goEmpty and the grid then
				// use only the nodes made so far.
				break;
			}

			node.Init(mail);
			node.onComplete = MakeNodeList;
			listNode.Add(node);
		}

		goEmpty.SetActive(0 == listNode.Count);
		grid.Reposition();
	}
	//--------------------------------------------------------
}
