/*
 * Offers the six boosters at first-purchase prices, each one once. Init tags every entry with its
 * list index in seq, then fills and binds its slot under "First Purchase Goods". It shows the slot
 * only if PShopManager reports that index as not yet bought. OnBooster charges berries, grants the
 * item, records the purchase by seq and hides the slot. CheckPurchaseAll swaps the goods grid for
 * the "Purchase All" panel once every index is recorded.
 */
using UnityEngine; 
using System.Collections.Generic;

public class PUIShopFirst : PUIBase {
    private Transform tmCloseItemAll;
    private Transform tmGrid;

    private List<PBoosterItem> listBooster = new List<PBoosterItem>();
    public UIGrid grid;
    public override void Awake()
    {
        base.Awake();
        // The panel starts hidden and the grid shown. CheckPurchaseAll at the end of Init may swap
        // them straight away.
        tmCloseItemAll = transform.Find("Purchase All").transform;
        tmCloseItemAll.gameObject.SetActive(false);
        tmGrid = transform.Find("First Purchase Goods").transform;
        tmGrid.gameObject.SetActive(true);
        Init();
    }

    void Init()
    {
        listBooster.Add(new PBoosterItem("Booster-0", "911헬기", PItemManager.E_TYPE.PetDelete, 1, 5));
        listBooster.Add(new PBoosterItem("Booster-1", "자리교체", PItemManager.E_TYPE.ChangePos, 1, 5));
        listBooster.Add(new PBoosterItem("Booster-2", "이동물약", PItemManager.E_TYPE.MoveInc, 1, 3));
        listBooster.Add(new PBoosterItem("Booster-3", "십자로켓", PItemManager.E_TYPE.Cross, 1, 8));
        listBooster.Add(new PBoosterItem("Booster-4", "폭탄", PItemManager.E_TYPE.Bomb, 1, 8));
        listBooster.Add(new PBoosterItem("Booster-5", "유니콘", PItemManager.E_TYPE.Unicorn, 1, 12));


        for (int i = 0; i < listBooster.Count; ++i) {
            PBoosterItem item = listBooster[i];
            // PShopManager's first-purchase records are looked up by this index, so the list order
            // decides which booster each record belongs to.
            item.seq = i;
            SetBoosterInfo(item.prefabName, item.count, item.berry);
            SetClickTrigger(item);

            // True when index i has not been bought yet, so only unbought boosters get a visible
            // slot.
            bool isAlreadyBuyFirst = !GSingletonMono<PShopManager>.Inst.isAlreadyBuyFirst(i);
            SetVisiable(item.prefabName, isAlreadyBuyFirst);           
        }

        CheckPurchaseAll();

    }

    void SetBoosterInfo(string prefabName, int count, int berry)
    {
        UILabel lbCount = transform.Find(string.Format("First Purchase Goods/Scroll View/Grid/{0}/Slot/Label (Booter Qty)", prefabName)).GetComponent<UILabel>();
        lbCount.text = count.ToString();
        UILabel lbBerry = transform.Find(string.Format("First Purchase Goods/Scroll View/Grid/{0}/Button (Add Booster)/Label (Need Berry)", prefabName)).GetComponent<UILabel>();
        lbBerry.text = berry.ToString();
    }

    void SetClickTrigger(PBoosterItem item)
    {
        UIEventTrigger evtTrigger = transform.Find(string.Format("First Purchase Goods/Scroll View/Grid/{0}/Button (Add Booster)", item.prefabName)).GetComponent<UIEventTrigger>();
        GSingletonMono<PWorldMapUIManager>.Inst.SetClickEvent(evtTrigger, new EventDelegate(this, "OnBooster"), item);
    }

    void SetVisiable(string prefabName, bool isShow)
    {
        GameObject goBooster = transform.Find(string.Format("First Purchase Goods/Scroll View/Grid/{0}", prefabName)).gameObject;
        goBooster.SetActive(isShow);
    }

    public void OnBooster(PBoosterItem item)
    {
        if (GSingletonMono<PUserManager>.Inst.Berry < item.berry) {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughBerry.gameObject.SetActive(true);
            return;
        }
        GSingletonMono<PUserManager>.Inst.Berry -= item.berry;
        GSingletonMono<PItemManager>.Inst.Add(item.type, item.count);
        GSingletonMono<PWorldMapUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive(true);

        PBooster data = GSingletonMono<PCsvManager>.Inst.csvBooster.Get(item.type);
        // The purchase is recorded only when csvBooster has a row for the type. The slot below is
        // hidden in either case. On the next Awake its visibility is read back from PShopManager.
        if (null != data) {
            GSingletonMono<PShopManager>.Inst.BuyFirst(item.seq);
        }

        SetVisiable(item.prefabName, false);
        // Found by scene path rather than through the grid field. Setting repositionNow makes
        // UIGrid lay out the remaining slots again so the hidden one leaves no gap.
        GameObject goUIGrid = GameObject.Find("First Purchase Goods/Scroll View/Grid");
        goUIGrid.GetComponent<UIGrid>().repositionNow = true;

        CheckPurchaseAll();
    }

    void CheckPurchaseAll()
    {
        // Returns at the first unbought index. For example, if indices 0 to 4 are bought and 5 is
        // not, the panels stay as they are.
        for (int i = 0; i < listBooster.Count;i++)
        {            

            bool isAlreadyBuyFirst = !GSingletonMono<PShopManager>.Inst.isAlreadyBuyFirst(i);
            if (isAlreadyBuyFirst)
                return;
        }

        tmCloseItemAll.gameObject.SetActive(true);
        tmGrid.gameObject.SetActive(false);
    }
}
