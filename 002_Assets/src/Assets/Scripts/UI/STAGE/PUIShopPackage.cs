/*
 * Sells item bundles for berries. Awake walks PShopManager.listPackage and, for each bundle, binds
 * the button under "Grid/<prefabName>" to OnPackage. It also writes the bundle's berry price and
 * each item's quantity into the slot labels. OnPackage grants every item in the bundle when the
 * balance covers the price.
 */
using UnityEngine; 

public class PUIShopPackage : PUIBase {
    public override void Awake() {
        base.Awake();
        for (int i = 0; i < GSingletonMono<PShopManager>.Inst.listPackage.Count; ++i) {
            PPackage pack = GSingletonMono<PShopManager>.Inst.listPackage[i];
            AssignPackageToControl(pack);
        }
    }

    void AssignPackageToControl(PPackage pack)
    {
        UIEventTrigger evtTrigger = transform.Find(string.Format("Grid/{0}/Button (Add Package)", pack.prefabName)).GetComponent<UIEventTrigger>();
        GSingletonMono<PWorldMapUIManager>.Inst.SetClickEvent(evtTrigger, new EventDelegate(this, "OnPackage"), pack);
        UILabel lbBerry = transform.Find(string.Format("Grid/{0}/Button (Add Package)/Label (Need Berry)", pack.prefabName)).GetComponent<UILabel>();
        lbBerry.text = pack.berry.ToString();

        for (int i = 0; i < pack.items.Count; ++i) {
            // Each item needs a child named after its own prefabName under the bundle's "Grid
            // (Slot)".
            string path = string.Format("Grid/{0}/Grid (Slot)/{1}/Label (Booter Qty)", pack.prefabName, pack.items[i].prefabName);
            UILabel lbCount = transform.Find(path).GetComponent<UILabel>();
            lbCount.text = pack.items[i].count.ToString();
        }
    }

    public void OnPackage(PPackage pack)
    {
        // A short balance only opens the not-enough-berry popup, and nothing is charged or
        // granted.
        if (GSingletonMono<PUserManager>.Inst.Berry < pack.berry) {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughBerry.gameObject.SetActive(true);
        }
        else {
            GSingletonMono<PUserManager>.Inst.Berry -= pack.berry;
            for (int i = 0; i < pack.items.Count; ++i) {
                PPackageItem item = pack.items[i];
                GSingletonMono<PItemManager>.Inst.Add(item.type, item.count);
            }
            // Called after the items are added and with no arguments, so it is not told which
            // bundle was bought.
            GSingletonMono<PShopManager>.Inst.BuyPackageItem();
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive(true);
        }
    }
}
