/*
 * Shows the rewards for clearing a level and hands them to the player through the mailbox. A
 * caller sets Rewards, then calls ListChange to fill the matching display slots. While the popup
 * is active, it is registered with the escape manager under the handler name "OnGet". OnGet mails
 * each reward, marks the level-clear reward as taken, saves, and hides the popup. Hiding the popup
 * runs OnDisable, which removes the escape registration.
 */
using UnityEngine;

[System.Serializable]
public class RewardList {
    public UILabel textLabel;
    public UISprite Icon;
    public GameObject CountSprite;
}

public class PUIPopupRewardLevelClear : PUIBase
{
    /// <summary>
    /// Not serialized, so it is filled at runtime rather than in the inspector. Its length sets the
    /// loop count in both ListChange and OnGet.
    /// </summary>
    [System.NonSerialized]
    public EventReward[] Rewards;

    /// <summary>
    /// Filled in the inspector. It must hold at least as many slots as Rewards, or indexing
    /// Rewardlist[i] throws IndexOutOfRangeException.
    /// </summary>
    public RewardList[] Rewardlist;
 
    GameObject CheckEvent;

    public override void Awake()
    {
        base.Awake();
        CheckEvent = GameObject.Find("CheckEvent");
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // This push is paired with the Pop in OnDisable, so each showing of the popup adds exactly
        // one entry and removes it again.
        GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnGet");
    }

    void OnDisable()
    {
        // This also runs when OnGet deactivates the popup, so the entry pushed in OnEnable is
        // cleared after the rewards are claimed.
        GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
    }

    /// <summary>
    /// Picks each slot's look from its reward type. None hides the count and label and shows a
    /// chained box. Every other listed type shows its count and its own icon. For example, Booster2
    /// with rewardCount 3 sets the label to "3" and the icon to "Item-2". A type with no case
    /// leaves its slot as it was.
    /// </summary>
    public void ListChange()
    {
        for (int i = 0; i < Rewards.Length; i++)
        {
            switch (Rewards[i].rewardtype)
            {
                // An empty reward shows a locked box with no count.
                case RewardType.None:
                    Rewardlist[i].CountSprite.SetActive(false);
                    Rewardlist[i].textLabel.gameObject.SetActive(false);
                    Rewardlist[i].Icon.spriteName = "ItemBox-Chain";
                    break;
                case RewardType.Booster0:
                    Rewardlist[i].CountSprite.SetActive(true);
                    Rewardlist[i].textLabel.gameObject.SetActive(true);
                    Rewardlist[i].textLabel.text = Rewards[i].rewardCount.ToString();
                    Rewardlist[i].Icon.spriteName = "Item-0";
                    break;
                case RewardType.Booster1:
                    Rewardlist[i].CountSprite.SetActive(true);
                    Rewardlist[i].textLabel.gameObject.SetActive(true);
                    Rewardlist[i].textLabel.text = Rewards[i].rewardCount.ToString();
                    Rewardlist[i].Icon.spriteName = "Item-1";
                    break;
                case RewardType.Booster2:
                    Rewardlist[i].CountSprite.SetActive(true);
                    Rewardlist[i].textLabel.gameObject.SetActive(true);
                    Rewardlist[i].textLabel.text = Rewards[i].rewardCount.ToString();
                    Rewardlist[i].Icon.spriteName = "Item-2";
                    break;
                case RewardType.Booster3:
                    Rewardlist[i].CountSprite.SetActive(true);
                    Rewardlist[i].textLabel.gameObject.SetActive(true);
                    Rewardlist[i].textLabel.text = Rewards[i].rewardCount.ToString();
                    Rewardlist[i].Icon.spriteName = "Item-3";
                    break;
                case RewardType.Booster4:
                    Rewardlist[i].CountSprite.SetActive(true);
                    Rewardlist[i].textLabel.gameObject.SetActive(true);
                    Rewardlist[i].textLabel.text = Rewards[i].rewardCount.ToString();
                    Rewardlist[i].Icon.spriteName = "Item-4";
                    break;
                case RewardType.Booster5:
                    Rewardlist[i].CountSprite.SetActive(true);
                    Rewardlist[i].textLabel.gameObject.SetActive(true);
                    Rewardlist[i].textLabel.text = Rewards[i].rewardCount.ToString();
                    Rewardlist[i].Icon.spriteName = "Item-5";
                    break;
                case RewardType.Item_Clover:
                    Rewardlist[i].CountSprite.SetActive(true);
                    Rewardlist[i].textLabel.gameObject.SetActive(true);
                    Rewardlist[i].textLabel.text = Rewards[i].rewardCount.ToString();
                    Rewardlist[i].Icon.spriteName = "Cloverleaf";
                    break;
                case RewardType.Item_Heart:
                    Rewardlist[i].CountSprite.SetActive(true);
                    Rewardlist[i].textLabel.gameObject.SetActive(true);
                    Rewardlist[i].textLabel.text = Rewards[i].rewardCount.ToString();
                    Rewardlist[i].Icon.spriteName = "Heart";
                    break;
                case RewardType.Item_StarwBerry:
                    Rewardlist[i].CountSprite.SetActive(true);
                    Rewardlist[i].textLabel.gameObject.SetActive(true);
                    Rewardlist[i].textLabel.text = Rewards[i].rewardCount.ToString();
                    Rewardlist[i].Icon.spriteName = "Strawberry";
                    break;
            }
        }
    }
    /// <summary>
    /// Rewards are not granted directly: each one is queued in the mailbox as a level-clear entry,
    /// with its type mapped to an item type. For example, Booster4 maps to Bomb.
    /// </summary>
    public void OnGet()
    {
        for (int i = 0; i < Rewards.Length; i++)
        {
            switch (Rewards[i].rewardtype)
            {
                // Empty rewards add nothing to the mailbox.
                case RewardType.None:
                    break;
                case RewardType.Booster0:
                    // The reward count is passed through unchanged, and the last argument is
                    // always 0 for these entries.
                    GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LEVELCLEAR, PItemManager.E_TYPE.PetDelete, Rewards[i].rewardCount, 0);
                    break;
                case RewardType.Booster1:
                    GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LEVELCLEAR, PItemManager.E_TYPE.ChangePos, Rewards[i].rewardCount, 0);
                    break;
                case RewardType.Booster2:
                    GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LEVELCLEAR, PItemManager.E_TYPE.MoveInc, Rewards[i].rewardCount, 0);
                    break;
                case RewardType.Booster3:
                    GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LEVELCLEAR, PItemManager.E_TYPE.Cross, Rewards[i].rewardCount, 0);
                    break;
                case RewardType.Booster4:
                    GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LEVELCLEAR, PItemManager.E_TYPE.Bomb, Rewards[i].rewardCount, 0);
                    break;
                case RewardType.Booster5:
                    GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LEVELCLEAR, PItemManager.E_TYPE.Unicorn, Rewards[i].rewardCount, 0);
                    break;
                case RewardType.Item_Clover:
                    GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LEVELCLEAR, PItemManager.E_TYPE.Clover, Rewards[i].rewardCount, 0);
                    break;
                case RewardType.Item_Heart:
                    GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LEVELCLEAR, PItemManager.E_TYPE.Heart, Rewards[i].rewardCount, 0);
                    break;
                case RewardType.Item_StarwBerry:
                    GSingletonMono<PMailBoxManager>.Inst.Add(PMailBoxManager.E_TYPE.E_LEVELCLEAR, PItemManager.E_TYPE.Berry, Rewards[i].rewardCount, 0);
                    break;
            }
        }
        // The flag is set only after every reward has been queued, and before the save below, so
        // the saved state records the reward as taken.
        GSingletonMono<PGameEventManager>.Inst.IsRewardLevelClear = true;

        GSingletonMono<PGameEventManager>.Inst.Save(false);
        // Flushes the stored preferences after the event manager has saved its state.
        GCryptPlayerPrefs.Save();

        // The popup is closed through the instance held by the world map UI manager; deactivating
        // it triggers OnDisable.
        GSingletonMono<PWorldMapUIManager>.Inst.uiPopupRewardLevelClear.gameObject.SetActive(false);
    }
}
