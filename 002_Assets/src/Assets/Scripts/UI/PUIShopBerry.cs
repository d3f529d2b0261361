/*
 * Sells four berry packs through in-app billing and credits the berries once the store reports
 * success. Awake fills the price labels from the billing manager. Each OnBuy handler stores the
 * pack size in amount, turns on goCollider and starts the purchase with OnBillingBuyCB as the
 * callback. On success the callback adds the berries, shows the confirmation popup and reports a
 * fixed-price transaction to Unity Analytics. The pack size is kept on this object between Buy and
 * the callback, so only one purchase can be pending at a time.
 */
using UnityEngine; 
using VoxelBusters.NativePlugins;
using UnityEngine.Analytics;

public class PUIShopBerry : PUIBase {
    /// <summary>
    /// Created on first use by either accessor, so reading amount before any OnBuy returns the
    /// GCryptValue default.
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

    public UILabel lbPrice10;
    public UILabel lbPrice30;
    public UILabel lbPrice70;
    public UILabel lbPrice120;
    public GameObject goCollider;

    public override void Awake() {
        base.Awake();

        // A label keeps its prefab text when GetProduct returns null for its product id.
        BillingProduct product = null;
        if (null != (product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct("berry10")))
            lbPrice10.text = product.LocalizedPrice; 
        if (null != (product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct("berry30")))
            lbPrice30.text = product.LocalizedPrice; 
        if (null != (product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct("berry70")))
            lbPrice70.text = product.LocalizedPrice;
        if (null != (product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct("berry120")))
            lbPrice120.text = product.LocalizedPrice;

        // goCollider stays active only from an OnBuy call until OnBillingBuyCB runs.
        goCollider.SetActive(false);
    }

    public void OnBuy10() {
        goCollider.SetActive(true);
        // Set before Buy so the callback credits the matching pack. A second OnBuy before the
        // callback replaces it.
        amount = 10;
        GSingletonMono<VELROBEXBillingManager>.Inst.Buy("berry10", OnBillingBuyCB);
    }

    public void OnBuy30() {
        goCollider.SetActive(true);
        amount = 30;
        GSingletonMono<VELROBEXBillingManager>.Inst.Buy("berry30", OnBillingBuyCB);
    }
    public void OnBuy70() {
        goCollider.SetActive(true);
        amount = 70;
        GSingletonMono<VELROBEXBillingManager>.Inst.Buy("berry70", OnBillingBuyCB);
    }
    public void OnBuy120() {
        goCollider.SetActive(true);
        amount = 120;
        GSingletonMono<VELROBEXBillingManager>.Inst.Buy("berry120", OnBillingBuyCB);
    }

    /// <summary>
    /// Adds count to PUserManager.Berry and opens the purchase confirmation popup. OnBillingBuyCB
    /// passes the stored pack size, for example 30 after OnBuy30.
    /// </summary>
    public void cbReward(int count) {
        GSingletonMono<PUserManager>.Inst.Berry += count;

        GSingletonMono<PWorldMapUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive(true);
    }

    public void igaPurchaseTracking(int count)
    {
        GSingletonMono<PUserManager>.Inst.Berry += count;

        GSingletonMono<PWorldMapUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive(true);
    }

    void OnBillingBuyCB(VELROBEXBillingManager.E_BILLING_RESULT eResult, BillingTransaction billing) {
        if (eResult == VELROBEXBillingManager.E_BILLING_RESULT.Success) {
            cbReward(amount);

            // Only the four pack sizes are reported. Any other amount still credits berries but
            // sends no analytics event.
            switch (amount)
            {
                case 10:
                    Analytics.Transaction("10 Berry", 3000.00m, "KRW");
                    break;

                case 30:
                    Analytics.Transaction("30 Berry", 8900.00m, "KRW");
                    break;

                case 70:
                    Analytics.Transaction("70 Berry", 17900.00m, "KRW");
                    break;

                case 120:
                    Analytics.Transaction("120 Berry", 27900.00m, "KRW");
                    break;
            }

            BillingProduct product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct(billing.ProductIdentifier);
        }
        // Runs for every result, so a failed or cancelled purchase also turns goCollider off.
        goCollider.SetActive(false);
    }
}
