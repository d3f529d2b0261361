/*
 * Sets up the world map on Start by queuing its background music, initialising the UI manager
 * before the map manager, and enabling the HUD grid; the map manager is enabled and disabled along
 * with this component.
 */
using UnityEngine;

public class PSceneWorldMap : MonoBehaviour
{
    public GameObject rightHudGrid;

    void
    Awake()
    {
    }

    void
        Start()
    {
        Debug.Log("PSceneWorldMap:Start()");
        GSingletonMono<GSoundManager>.Inst.AddBGM("Sounds/Bgm/Bgm(Worldmap)");
        GSingletonMono<PWorldMapUIManager>.Inst.Init();
        GSingletonMono<PWorldMapManager>.Inst.Init();
        rightHudGrid.GetComponent<UIGrid>().enabled = true;
    }

    void
    OnEnable()
    {
        GSingletonMono<PWorldMapManager>.Inst.enabled = true;
    }

    void
    OnDisable()
    {
        GSingletonMono<PWorldMapManager>.Inst.enabled = false;
    }

    [Header("Date for iOS Coupon Btn Activation")]
    public string iOSCouponStartDay;
}
