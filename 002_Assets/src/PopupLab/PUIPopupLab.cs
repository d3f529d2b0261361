/*
 * Lab popup that builds PConfig.LAB_NODE_COUNT slot nodes on first opening and keeps them, then on
 * every opening calls Init on each node with its slot index. While enabled it is pushed on
 * PEscapeManager with "OnClose".
 */
using System.Collections.Generic;
using UnityEngine;

// 실험실 : PConfig.LAB_NODE_COUNT 개의 실험 슬롯 (슬롯의 상태는 PLabManager, 각 노드가 스스로 갱신)
public class PUIPopupLab : PUIBase {
	//------------------------------------------------------------
	const string NODE_PREFAB = "Prefabs/Popup/WorldMap/Lab List";

	public UIGrid grid;

	List<PUIPopupLabNode> listNode = new List<PUIPopupLabNode>();
	//------------------------------------------------------------
	public override void OnEnable() {
		base.OnEnable();

		MakeNodeList();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	//------------------------------------------------------------
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	//------------------------------------------------------------
	public void OnClose() {
		gameObject.SetActive(false);
	}
	//------------------------------------------------------------
	// 노드는 처음 열 때 만들고, 열 때마다 표의 내용을 다시 넣는다
	void MakeNodeList() {
		// Creation runs only while the list is empty, so if a prefab fails partway, later openings
		// keep the partial list.
		if (0 == listNode.Count) {
			for (int i = 0; i < PConfig.LAB_NODE_COUNT; ++i) {
				GameObject go = Instantiate(Resources.Load(NODE_PREFAB)) as GameObject;
				PUIPopupLabNode node = null == go ? null : go.GetComponent<PUIPopupLabNode>();
				if (null == node) {
					Debug.LogError("PUIPopupLab:MakeNodeList() not found prefab");
					return;
				}

				Transform tm = go.transform;
				tm.parent = grid.transform;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				// Names are zero-based, e.g. "Lab (0)" for the first slot, the same index its Init
				// receives.
				go.name = string.Format("Lab ({0})", i);
				go.SetActive(true);
				listNode.Add(node);
			}
			grid.Reposition();
		}

		for (int i = 0; i < listNode.Count; ++i) {
			listNode[i].Init(i);
		}
	}
	//------------------------------------------------------------
}
