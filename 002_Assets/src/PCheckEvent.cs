using System;
using UnityEngine;

// 월드맵의 "CheckEvent" 오브젝트: 받을 수 있는 이벤트 보상이 있으면 보상 팝업을 띄운다 (PGameEventManager 의 조건)
//  - 레벨 클리어 이벤트 (EL[0]): 기간 중, LevelClear >= ClearCount, 아직 받지 않음
//  - 꽃 모으기 이벤트 (EL[1]): 기간 중, GetFlower >= ClearCount, 아직 받지 않음
//  - 딸기 레벨 A~E: 클리어(1) 했고 아직 보상(2) 받지 않음
// 한 번에 하나씩: 띄운 보상 팝업이 닫히면 다음 보상을 확인한다
public class PCheckEvent : MonoBehaviour
{
    GameObject m_goOpened;

    void Start()
    {
        // 맵에 들어올 때 (레벨에서 돌아왔을 때)
        CheckEvent();
    }

    void Update()
    {
        if (null != m_goOpened && !m_goOpened.activeSelf)
        {
            m_goOpened = null;
            CheckEvent();
        }
    }

    public void CheckEvent()
    {
        if (null != m_goOpened && m_goOpened.activeSelf)
            return;

        m_goOpened = null;

        PGameEventManager eventMgr = GSingletonMono<PGameEventManager>.Inst;
        PWorldMapUIManager uiMgr = GSingletonMono<PWorldMapUIManager>.Inst;

        // 레벨 클리어 이벤트
        if (IsEventOpen(0) && !eventMgr.IsRewardLevelClear && eventMgr.LevelClear >= eventMgr.EL[0].ClearCount)
        {
            PUIPopupRewardLevelClear popup = uiMgr.uiPopupRewardLevelClear;
            popup.Rewards = eventMgr.EL[0].reward;
            Open(popup.gameObject);
            popup.ListChange();
            return;
        }

        // 꽃 모으기 이벤트
        if (IsEventOpen(1) && !eventMgr.IsRewardGetFlower && eventMgr.GetFlower >= eventMgr.EL[1].ClearCount)
        {
            PUIPopupRewardGetFlower popup = uiMgr.uiPopupRewardGetFlower;
            popup.Rewards = eventMgr.EL[1].reward;
            Open(popup.gameObject);
            popup.ListChange();
            return;
        }

        // 딸기 레벨
        if (null == eventMgr.StrawberryClearList)
            return;

        for (int i = 0; i < eventMgr.StrawberryClearList.Length; i++)
        {
            if (1 != eventMgr.StrawberryClearList[i].IsClearStrawberry)
                continue;

            PUIPopupRewardStrawberryLevelClear popup = GetStrawberryRewardPopup(i);
            if (null == popup)
                continue;

            popup.Rewards = eventMgr.StrawberryClearList[i].Rewards;
            Open(popup.gameObject);
            popup.ListChange();
            return;
        }
    }

    bool IsEventOpen(int index)
    {
        PGameEventManager eventMgr = GSingletonMono<PGameEventManager>.Inst;
        if (index >= eventMgr.EL.Count || null == eventMgr.EL[index].reward)
            return false;

        DateTime now = DateTime.Now;
        return DateTime.Compare(now, eventMgr.EL[index].StartTime) > 0 && DateTime.Compare(now, eventMgr.EL[index].EndTime) < 0;
    }

    void Open(GameObject go)
    {
        m_goOpened = go;
        go.SetActive(true);
    }

    PUIPopupRewardStrawberryLevelClear GetStrawberryRewardPopup(int index)
    {
        switch (index)
        {
            case 0: return GSingletonMono<PWorldMapUIManager>.Inst.uiPopupRewardStrawberryLevel_A;
            case 1: return GSingletonMono<PWorldMapUIManager>.Inst.uiPopupRewardStrawberryLevel_B;
            case 2: return GSingletonMono<PWorldMapUIManager>.Inst.uiPopupRewardStrawberryLevel_C;
            case 3: return GSingletonMono<PWorldMapUIManager>.Inst.uiPopupRewardStrawberryLevel_D;
            case 4: return GSingletonMono<PWorldMapUIManager>.Inst.uiPopupRewardStrawberryLevel_E;
        }
        return null;
    }
}
