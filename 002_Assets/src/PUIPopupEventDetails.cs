/*
 * Event detail popup: callers set the text and title sprite, and showItemList fills fixed icon
 * slots from an event's rewards in PGameEventManager.EL, hiding the whole list when that event has
 * none. While enabled it is pushed on PEscapeManager with "OnClose".
 */
using UnityEngine;

// [003] 이벤트 상세: 설명, 기간, 타이틀 이미지, 이벤트 보상 목록 (PGameEventManager.EL)
public class PUIPopupEventDetails : PUIBase
{
    public UILabel lbDesc;
    public UILabel lbPeriod;
    public UISprite sprTitle;
    public GameObject goRewardList;

    public UISprite[] sprRewardIcons;
    public UILabel[] lbRewardCounts;

    public override void OnEnable()
    {
        base.OnEnable();

        GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
    }

    void OnDisable()
    {
        GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
    }

    public void SetEventDesc(string desc, string period)
    {
        lbDesc.text = desc;
        lbPeriod.text = period;
    }

    // 이벤트 이름의 타이틀 스프라이트 ("GameEvent (Level Clear)" ...)
    public void SetTitleImg(string currentEvent)
    {
        // The event name is used as the sprite name as it is, so it has to match an existing
        // sprite.
        sprTitle.spriteName = currentEvent;
    }

    // 이벤트(EL[index])의 보상 목록
    public void showItemList(int index)
    {
        PGameEventManager eventMgr = GSingletonMono<PGameEventManager>.Inst;
        // An index past EL or a null reward array hides the list instead of showing empty slots.
        if (index >= eventMgr.EL.Count || null == eventMgr.EL[index].reward)
        {
            NoRewardList();
            return;
        }

        EventReward[] rewards = eventMgr.EL[index].reward;

        goRewardList.SetActive(true);
        // The loop walks the slots, not the rewards: with 3 rewards and 5 slots, slots 3 and 4
        // show the chain box without a count, and rewards past the last slot are not shown.
        // lbRewardCounts needs at least as many entries as sprRewardIcons.
        for (int i = 0; i < sprRewardIcons.Length; i++)
        {
            if (i >= rewards.Length || null == rewards[i] || RewardType.None == rewards[i].rewardtype)
            {
                lbRewardCounts[i].gameObject.SetActive(false);
                sprRewardIcons[i].spriteName = "ItemBox-Chain";
                continue;
            }

            lbRewardCounts[i].gameObject.SetActive(true);
            lbRewardCounts[i].text = rewards[i].rewardCount.ToString();
            sprRewardIcons[i].spriteName = GetIconName(rewards[i].rewardtype);
        }
    }

    // 보상이 없는 이벤트 (무한 하트)
    public void NoRewardList()
    {
        goRewardList.SetActive(false);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps a reward type to its icon sprite; None and any unlisted value give the chain box.
    /// </summary>
    static string GetIconName(RewardType type)
    {
        switch (type)
        {
            case RewardType.Booster0: return "Item-0";
            case RewardType.Booster1: return "Item-1";
            case RewardType.Booster2: return "Item-2";
            case RewardType.Booster3: return "Item-3";
            case RewardType.Booster4: return "Item-4";
            case RewardType.Booster5: return "Item-5";
            case RewardType.Item_Clover: return "Cloverleaf";
            case RewardType.Item_Heart: return "Heart";
            case RewardType.Item_StarwBerry: return "Strawberry";
        }
        return "ItemBox-Chain";
    }
}
