/*
 * Shop popup that keeps exactly one of four tab objects active; each opening starts on the booster
 * tab, and while enabled it stays pushed on PEscapeManager together with the method name
 * "OnClose".
 */
using UnityEngine;

// 아이템 상점 : 부스터 / 첫구매 할인 / 베리 패키지 / 결제 패키지 탭
public class PUIPopupItemShop : PUIBase {
    public PUIShopBooster uiShopBooster;
    public PUIShopFirst uiShopFirst;
    public PUIShopPackage uiShopPackage;
    public PUIShopPackageIap uiShopPackageIap;

    public override void OnEnable() {
        base.OnEnable();
        ShowTab(uiShopBooster);
        GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
    }

    void OnDisable() {
        GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
    }

    // 보여줄 탭만 켠다 (탭의 Awake 는 처음 켜질 때 돈다)
    void ShowTab(PUIBase uiTab) {
        // Each tab is compared with uiTab, so a tab that is none of these four leaves all of them
        // hidden.
        uiShopBooster.gameObject.SetActive(uiShopBooster == uiTab);
        uiShopFirst.gameObject.SetActive(uiShopFirst == uiTab);
        uiShopPackage.gameObject.SetActive(uiShopPackage == uiTab);
        uiShopPackageIap.gameObject.SetActive(uiShopPackageIap == uiTab);
    }

    #region UI Event Listener
    /// <summary>
    /// The name pushed to PEscapeManager also points here, so a refused close applies to that route
    /// as well.
    /// </summary>
    public void OnClose() {
        // 결제 중에는 닫지 않는다
        if (uiShopPackageIap.gameObject.activeSelf && uiShopPackageIap.goCollider.activeSelf)
            return;

        gameObject.SetActive(false);
    }

    public void OnTabBooster() {
        ShowTab(uiShopBooster);
    }

    public void OnTabFirst() {
        ShowTab(uiShopFirst);
    }

    public void OnTabPackage() {
        ShowTab(uiShopPackage);
    }

    public void OnTabPackageIap() {
        ShowTab(uiShopPackageIap);
    }
    #endregion
}
