/*
 * Starts a play scene: it adds the in-game background track, picks the stage to load, and then
 * initializes the block, UI, play and random skill managers in that order. OnDisable tears these
 * down again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PScenePlay : MonoBehaviour
{
    void
    Start()
    {
        GSingletonMono<GSoundManager>.Inst.AddBGM("Sounds/Bgm/Bgm(InGame)");

        // Without a world map manager, the CheckLevel and CheckEventLevel values set in the
        // inspector are used unchanged.
        if(true == GSingletonMono<PWorldMapManager>.IsValid())
        {
            CheckLevel = GSingletonMono<PWorldMapManager>.Inst.GetStageID(GSingletonMono<PWorldMapManager>.Inst.playStageIndex);
            CheckEventLevel = GSingletonMono<PWorldMapManager>.Inst.eventStageIndex;
        }

        // berryLevelCheck forces the event level. Otherwise the event manager's strawberry flag
        // chooses between the numeric stage ID and the event level string.
        if(berryLevelCheck == false)
        {
            if(!GSingletonMono<PGameEventManager>.Inst.CheckStrawBerryLevel)
                GSingletonMono<PBlockManager>.Inst.Init(CheckLevel);
            else
                GSingletonMono<PBlockManager>.Inst.Init(CheckEventLevel);
        }
        else
        {
            GSingletonMono<PBlockManager>.Inst.Init(CheckEventLevel);
        }

        GSingletonMono<PUIManager>.Inst.Init();
        GSingletonMono<PPlayManager>.Inst.Init();
        GSingletonMono<PRandomSkillManager>.Inst.Init();

        GSingletonMono<GAdmobManager>.Inst.HideBanner();

    }

    void
    Update()
    {
    }

    void
    OnDisable()
    {
        // hudMission is destroyed only if it exists; the play and random skill managers are
        // released after it.
        if ( null != GSingletonMono<PUIManager>.Inst.hudMission )
            GSingletonMono<PUIManager>.Inst.hudMission.Destory();

        GSingletonMono<PPlayManager>.Inst.Release();
        GSingletonMono<PRandomSkillManager>.Inst.Release();
    }

    public int CheckLevel;

    [Header("For testing berry level")]
    public bool berryLevelCheck;
    public string CheckEventLevel = string.Empty;
}
