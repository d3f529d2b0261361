/*
 * Lets the player spend berries on single boosters from a fixed list of six. Init, run from Awake,
 * writes each entry's quantity and berry price into its slot under "Scroll
 * View/Grid/<prefabName>". It also binds that slot's button to OnBooster, with the entry as the
 * argument. OnBooster checks the balance, deducts the price and adds the booster to the item
 * store.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class PUIShopBooster : PUIBase {
    private List<PBoosterItem> listBooster = new List<PBoosterItem>();
    public override void Awake()
    {
        base.Awake();
        Init();
    }

    void Init()
    {
        listBooster.Add(new PBoosterItem("Booster-0", "911헬기", PItemManager.E_TYPE.PetDelete, 1, 10));
        listBooster.Add(new PBoosterItem("Booster-1", "자리교체", PItemManager.E_TYPE.ChangePos, 1, 10));
        listBooster.Add(new PBoosterItem("Booster-2", "이동물약", PItemManager.E_TYPE.MoveInc, 1, 6));
        listBooster.Add(new PBoosterItem("Booster-3", "십자로켓", PItemManager.E_TYPE.Cross, 1, 16));
        listBooster.Add(new PBoosterItem("Booster-4", "폭탄", PItemManager.E_TYPE.Bomb, 1, 16));
        listBooster.Add(new PBoosterItem("Booster-5", "유니콘", PItemManager.E_TYPE.Unicorn, 1, 24));

        for (int i=0; i<listBooster.Count; ++i) {
            PBoosterItem item = listBooster[i];
            SetBoosterInfo(item.prefabName, item.count, item.berry);
            SetClickTrigger(item);
        }
    }

    /// <summary>
    /// The prefab needs a child at each built path. Transform.Find returns null otherwise, and the
    /// GetComponent call on it then throws.
    /// </summary>
    void SetBoosterInfo(string prefabName, int count, int berry)
    {
        UILabel lbCount = transform.Find(string.Format("Scroll View/Grid/{0}/Slot/Label (Booter Qty)", prefabName)).GetComponent<UILabel>();
        lbCount.text = count.ToString();
        UILabel lbBerry = transform.Find(string.Format("Scroll View/Grid/{0}/Button (Add Booster)/Label (Need Berry)", prefabName)).GetComponent<UILabel>();
        lbBerry.text = berry.ToString();
    }

    void SetClickTrigger(PBoosterItem item)
    {
        UIEventTrigger evtTrigger = transform.Find(string.Format("Scroll View/Grid/{0}/Button (Add Booster)", item.prefabName)).GetComponent<UIEventTrigger>();
        // SetClickEvent is given this item, so OnBooster receives the entry of the slot that was
        // clicked.
        GSingletonMono<PWorldMapUIManager>.Inst.SetClickEvent(evtTrigger, new EventDelegate(this, "OnBooster"), item);
    }

    public void OnBooster(PBoosterItem item)
    {
        // With 16 berries, a Bomb costing 16 passes. With 15, only the not-enough-berry popup
        // opens and nothing is charged.
        if (GSingletonMono<PUserManager>.Inst.Berry < item.berry)
        {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughBerry.gameObject.SetActive(true);
            return;
        }
        GSingletonMono<PUserManager>.Inst.Berry -= item.berry;
        GSingletonMono<PItemManager>.Inst.Add(item.type, item.count);

        // The confirmation popup opens only when csvBooster has a row for the type. The berries
        // are charged and the item granted either way.
        PBooster data = GSingletonMono<PCsvManager>.Inst.csvBooster.Get(item.type);
        if (null != data)
        {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive(true);
        }
    }
}
