/*
 * Drives the world-map popup that lists game events. While it is enabled it is registered with the
 * escape manager, and a detail request sends a fixed event key to the shared event-details popup,
 * which it fills with text, a title image and a reward list.
 */
using UnityEngine;

public class PUIPopupEventList : PUIBase
{
    public GameObject Grid;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // The grid component is switched back on every time the popup opens, whatever state it was
        // left in.
        Grid.GetComponent<UIGrid>().enabled = true;

        // The string must match the public OnClose method below. OnDisable pops the same
        // gameObject, so each opening is paired with one removal.
        GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
    }

    void OnDisable()
    {
        GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
    }

    public void OnClose()
    {
        GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventList.gameObject.SetActive(false);
    }
    public void OnClickDetail(string currentEvent)
    {
        // Keys are exact strings, and any other value opens nothing. Level Clear pairs EventInfo_1
        // with item list 0, Get Flower pairs EventInfo_3 with list 1, and Infinity Heart uses
        // EventInfo_2 with no reward list.
        switch (currentEvent)
        {
            case "GameEvent (Level Clear)":
                // The details popup is activated before its content is set, so its OnEnable runs
                // before the description, title and list are filled in.
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.gameObject.SetActive(true);
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.SetEventDesc(Localization.Get("EventInfo_1"),Localization.Get("Event1_period"));
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.SetTitleImg(currentEvent);
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.showItemList(0);
                break;
            case "GameEvent (Get Flower)":
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.gameObject.SetActive(true);
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.SetEventDesc(Localization.Get("EventInfo_3"), Localization.Get("Event3_period"));
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.SetTitleImg(currentEvent);
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.showItemList(1);
                break;
            case "GameEvent (Infinity Heart)":
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.gameObject.SetActive(true);
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.SetEventDesc(Localization.Get("EventInfo_2"),Localization.Get("Event2_period"));
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.SetTitleImg(currentEvent);
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventDetails.NoRewardList();
                break;
        }
    }

}
