/*
 * Sells four item bundles for real money. Awake binds each PShopManager package button to
 * OnPackage, writes the item quantities and fills the four price labels from the billing manager.
 * OnPackage maps the bundle's prefabName to a code from 1 to 4 and a store product id, stores the
 * code in amount and starts the purchase. On success, OnBillingBuyCB passes the code to cbReward,
 * which grants a fixed item set, and then reports the sale to Unity Analytics. goCollider stays on
 * from the request until the callback runs.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.Analytics;

public class PUIShopPackageIap : PUIBase {
    /// <summary>
    /// Created on first access by either accessor. It holds the code of the package whose purchase
    /// is pending.
    /// </summary>
    GCryptValue<int> m_cvAmount;
    public int amount {
        get {
            if (m_cvAmount == null) {
                m_cvAmount = new GCryptValue<int>();
            }
            return m_cvAmount.value;
        }
        set {
            if (m_cvAmount == null) {
                m_cvAmount = new GCryptValue<int>();
            }
            m_cvAmount.value = value;
        }
    }

    // Package-A
    // Package-B
    // Package-C
    // Package-D
    public UILabel lbPricePackA;
    public UILabel lbPricePackB;
    public UILabel lbPricePackC;
    public UILabel lbPricePackD;
    public GameObject goCollider;

    public override void Awake() {
        base.Awake();
        for (int i = 0; i < GSingletonMono<PShopManager>.Inst.listPackage.Count; ++i) {
            PPackage pack = GSingletonMono<PShopManager>.Inst.listPackage[i];
            AssignPackageToControl(pack);
        }

        BillingProduct product = null;
        // When GetProduct returns null, the label keeps its prefab text.
        if (null != (product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct("package_a")))
            lbPricePackA.text = product.LocalizedPrice; 
        if (null != (product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct("package_b")))
            lbPricePackB.text = product.LocalizedPrice; 
        if (null != (product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct("package_c")))
            lbPricePackC.text = product.LocalizedPrice;
        if (null != (product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct("package_d")))
            lbPricePackD.text = product.LocalizedPrice;
    }

    void AssignPackageToControl(PPackage pack)
    {
        // Only the item counts are written here. The price labels are filled in Awake from the
        // store products.
        UIEventTrigger evtTrigger = transform.Find(string.Format("Grid/{0}/Button (Add Package)", pack.prefabName)).GetComponent<UIEventTrigger>();
        GSingletonMono<PWorldMapUIManager>.Inst.SetClickEvent(evtTrigger, new EventDelegate(this, "OnPackage"), pack);
        for (int i = 0; i < pack.items.Count; ++i) {
            string path = string.Format("Grid/{0}/Grid (Slot)/{1}/Label (Booter Qty)", pack.prefabName, pack.items[i].prefabName);
            UILabel lbCount = transform.Find(path).GetComponent<UILabel>();
            lbCount.text = pack.items[i].count.ToString();
        }
    }

    public void OnPackage(PPackage pack) {
        // A prefabName outside Package-A to Package-D matches no case, so nothing starts and
        // goCollider stays off.
        switch (pack.prefabName) {
            case "Package-A":
                goCollider.SetActive(true);
                // Each OnPackage call overwrites this, so a second request before the callback
                // changes what the first success grants.
                amount = 1;
                GSingletonMono<VELROBEXBillingManager>.Inst.Buy("package_a", OnBillingBuyCB);
                break;

            case "Package-B":
                goCollider.SetActive(true);
                amount = 2;
                GSingletonMono<VELROBEXBillingManager>.Inst.Buy("package_b", OnBillingBuyCB);
                break;

            case "Package-C":
                goCollider.SetActive(true);
                amount = 3;
                GSingletonMono<VELROBEXBillingManager>.Inst.Buy("package_c", OnBillingBuyCB);
                break;

            case "Package-D":
                goCollider.SetActive(true);
                amount = 4;
                GSingletonMono<VELROBEXBillingManager>.Inst.Buy("package_d", OnBillingBuyCB);
                break;
        }
    }

    /// <summary>
    /// The granted items come from this switch, keyed by code, and not from the pack.items shown in
    /// the labels. For example, code 2 adds 3 ChangePos, 3 Bomb and 5 Heart. BuyPackageItem and the
    /// popup run for any code, including one with no case.
    /// </summary>
    public void cbReward(int count) {
        GSingletonMono<PShopManager>.Inst.BuyPackageItem();
        switch (count) {
            case 1:
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.PetDelete, 3);
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.ChangePos, 3);
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.MoveInc, 3);
                break;

            case 2:
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.ChangePos, 3);
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Bomb, 3);
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Heart, 5);
                break;

            case 3:
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.ChangePos, 3);
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Cross, 5);
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Bomb, 10);
                break;

            case 4:
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.ChangePos, 10);
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Cross, 10);
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Bomb, 10);
                GSingletonMono<PItemManager>.Inst.Add(PItemManager.E_TYPE.Unicorn, 5);
                break;
        }
        GSingletonMono<PWorldMapUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive(true);
    }

    void OnBillingBuyCB(VELROBEXBillingManager.E_BILLING_RESULT eResult, BillingTransaction billing) {
        if (eResult == VELROBEXBillingManager.E_BILLING_RESULT.Success) {
            cbReward(amount);
            // A code outside 1 to 4 grants nothing in cbReward and reports no analytics event
            // here.
            switch (amount)
            {
                case 1:
                    Analytics.Transaction("Packaga-A", 21000.00m, "KRW");
                    break;

                case 2:
                    Analytics.Transaction("Packaga-B", 43000.00m, "KRW");
                    break;

                case 3:
                    Analytics.Transaction("Packaga-C", 70000.00m, "KRW");
                    break;

                case 4:
                    Analytics.Transaction("Packaga-D", 100000.00m, "KRW");
                    break;
            }

            BillingProduct product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct(billing.ProductIdentifier);
        }
        // Runs for every result, so a failure or cancel also turns goCollider off.
        goCollider.SetActive(false);
    }
}
