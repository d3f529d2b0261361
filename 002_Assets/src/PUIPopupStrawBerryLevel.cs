/*
 * Backs one strawberry event level entry on the world map. Start maps the setLevel object's name
 * to an entry of the event manager's StrawberryClearList and shows either that entry's first
 * reward count or CLEAR!. OnGo starts the level only while the entry is still unplayed, and goes
 * through the heart shop when the player has no hearts and no free-heart event. ChangeLevelScene
 * then spends a heart and loads the Level scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;


[System.Serializable]
public class StrawBerryLevel {
    public string Level;
}

public class PUIPopupStrawBerryLevel : MonoBehaviour
{
    [Header("Berry Level Set (no need type)"), SerializeField]
    public StrawBerryLevel BerryLevel;

    public UILabel rewardBerryQty;
    GCryptValue<bool> m_BerryLevelEnable;
    public GameObject setLevel;

    /// <summary>
    /// Index into StrawberryClearList set by SetLevel, from 0 for A to 4 for E. changeClearedLevel
    /// and OnGo read it.
    /// </summary>
    [Header("0: not played, 1: Cleared 2: Rewarded")]
    public int checkLevelClear; 

    PMapData m_map = new PMapData();

    void Start()
    {
        SetLevel(setLevel.name);
    }

    void changeClearedLevel()
    {
        // Values 1 and 2 both pass this check, so a level that is cleared but not yet rewarded
        // also shows CLEAR! in place of its reward count.
        if (GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[checkLevelClear].IsClearStrawberry >= 1)
        {
            rewardBerryQty.text = "CLEAR!";
        }
    }
    
    public void SetLevel(string lvName)
    {
        // For example, setLevel named "Event Level-C" with a first reward count of 3 sets index 2
        // and the label "x3". An unlisted name writes a placeholder level name and keeps the
        // current index.
        switch (lvName)
        {
            case "Event Level-A":
                BerryLevel.Level = GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[0].Name;
                rewardBerryQty.text = "x"+GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[0].Rewards[0].rewardCount.ToString();
                checkLevelClear = 0;
                break;
            case "Event Level-B":
                BerryLevel.Level = GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[1].Name;
                rewardBerryQty.text = "x"+GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[1].Rewards[0].rewardCount.ToString();
                checkLevelClear = 1;
                break;
            case "Event Level-C":
                BerryLevel.Level = GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[2].Name;
                rewardBerryQty.text = "x" + GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[2].Rewards[0].rewardCount.ToString();
                checkLevelClear = 2;
                break;
            case "Event Level-D":
                BerryLevel.Level = GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[3].Name;
                rewardBerryQty.text = "x" + GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[3].Rewards[0].rewardCount.ToString();
                checkLevelClear = 3;
                break;
            case "Event Level-E":
                BerryLevel.Level = GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[4].Name;
                rewardBerryQty.text = "x" + GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[4].Rewards[0].rewardCount.ToString();
                checkLevelClear = 4;
                break;
            default:
                BerryLevel.Level = "Need to add at code!!";
                break;
        }
        changeClearedLevel();
    }

    public void OnGo()
    {
        // Only an entry in state 0 starts a level. Cleared or rewarded entries make this call do
        // nothing.
        if(GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[checkLevelClear].IsClearStrawberry == 0)
        {
            GSingletonMono<PGameEventManager>.Inst.CheckStrawBerryLevel = true;
            string stageIndex = string.Format("Map/{0}", BerryLevel.Level);

            // With no hearts and no free-heart event, the heart shop opens with ChangeLevelScene
            // as its callback. This path returns without setting updateScrollPos.
            if (GSingletonMono<PUserManager>.Inst.Heart <= 0 && !GSingletonMono<PGameEventManager>.Inst.HeratEvent.OnHeart)
            {
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupHeartShop.gameObject.SetActive(true);
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupHeartShop.Init(() =>
                {
                    ChangeLevelScene();
                });
                return;
                }
                GSingletonMono<PWorldMapManager>.Inst.updateScrollPos = true;

                ChangeLevelScene();
        }
    }

    void ChangeLevelScene()
    {
        // A heart is spent only when the free-heart event is off. The stage name is handed to the
        // world-map manager before the Level scene loads.
        if(!GSingletonMono<PGameEventManager>.Inst.HeratEvent.OnHeart)
        {
            GSingletonMono<PUserManager>.Inst.Heart--;
        }
        GSingletonMono<PWorldMapManager>.Inst.eventStageIndex = BerryLevel.Level;
        SceneManager.LoadScene("Level");
    }

    /// <summary>
    /// The encrypted value is created on the first get or set, so either accessor can be called
    /// first.
    /// </summary>
    public bool IsBerryLevelEnable
    {
        get
        {
            if (m_BerryLevelEnable == null)
            {
                m_BerryLevelEnable = new GCryptValue<bool>();
            }

            return m_BerryLevelEnable.value;
        }

        set
        {
            if (m_BerryLevelEnable == null)
            {
                m_BerryLevelEnable = new GCryptValue<bool>();
            }

            m_BerryLevelEnable.value = value;
        }
    }
}
