/*
 * Holds shop state: a fixed list of packages and a fixed list of VIP boosters, both built in
 * Awake, plus a status list with one expiry date per VIP item. It also keeps the sequence numbers
 * of first-purchase discounts already bought. Load and Save follow the same pattern as the other
 * managers: cloud or local encrypted prefs, with a `changed` flag that lets a local Save be
 * skipped when nothing changed. BuyPackageItem extends the expiry of every VIP item, IncDay
 * extends a single item by a fixed number of days, and BuyFirst records a one-time purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary> 상점 정보 관리 </summary>
public class PShopManager : GSingletonMono<PShopManager>
{
    #region 패키지
    /// <summary>
    /// Filled by InitPackage from Awake; each package's index equals its position in this list.
    /// </summary>
    public List<PPackage> listPackage = new List<PPackage>();
    #endregion

    #region 유료 상점
    public List<PVipItem> listVip = new List<PVipItem>();
    private List<PVipStatus> m_listVipStatus = new List<PVipStatus>();
    /// <summary>
    /// The getter pads the status list until it matches listVip, so status i always pairs with
    /// listVip[i]. For example, with 6 VIP items and 4 loaded statuses, entries 4 and 5 are
    /// appended with an empty date. It only appends and never trims.
    /// </summary>
    public List<PVipStatus> listVipStatus { get { while (m_listVipStatus.Count < listVip.Count) m_listVipStatus.Add(new PVipStatus(listVip[m_listVipStatus.Count].prefabName, string.Empty)); return m_listVipStatus; } }
    #endregion

    #region 할인 구매 여부
    /// <summary>
    /// Holds the seq values of first purchases already made, each stored in an encrypted value
    /// holder.
    /// </summary>
    private List<GCryptValue<int>> m_listFirst = new List<GCryptValue<int>>();
    #endregion

    #region 변경된 사항이 있습니까?
    public bool changed { get; set; }
    #endregion

    #region Awake
    /// <summary>
    /// Builds the package list and the VIP list once, after the base singleton Awake runs.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        InitPackage();
        InitVip();
    }
    #endregion

    #region 로드, 세이브	
    /// <summary> 로드 </summary>
    /// <param name="cloud">true=클라우드, false=로컬</param>
    public void Load(bool cloud)
    {
        if (cloud)
        {
            PCommon.String2List(m_listFirst, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_shop_listFirst", string.Empty)); // 할인 구매 여부
            // Loads into the raw list, so any padding happens later, through the listVipStatus
            // getter.
            PVipStatus.String2Value(m_listVipStatus, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetList("pvz_shop_listVipStatus")); // 유료 상점 상태 변수
            changed = true;
        }
        else
        {
            PCommon.String2List(m_listFirst, GCryptPlayerPrefs.GetString("pvz_shop_listFirst", string.Empty)); // 할인 구매 여부
            PVipStatus.String2Value(m_listVipStatus, GCryptPlayerPrefs.GetList("pvz_shop_listVipStatus")); // 유료 상점 상태 변수
            changed = false;
        }
    }

    /// <summary> 세이브 </summary>
    /// <param name="cloud">true=클라우드, false=로컬</param>
    public bool Save(bool cloud)
    {
        if (cloud)
        {
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_shop_listFirst", PCommon.List2String(m_listFirst)); // 할인 구매 여부
            // Saves through the padded getter, so the stored list has one entry for every VIP
            // item.
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetList("pvz_shop_listVipStatus", PVipStatus.Value2String(listVipStatus)); // 유료 상점 상태 변수
        }
        else
        {
            // With nothing changed, the local write is skipped and the method returns false.
            if (!changed) return false;

            GCryptPlayerPrefs.SetString("pvz_shop_listFirst", PCommon.List2String(m_listFirst)); // 할인 구매 여부
            GCryptPlayerPrefs.SetList("pvz_shop_listVipStatus", PVipStatus.Value2String(listVipStatus)); // 유료 상점 상태 변수
            changed = false;
        }
        return true;
    }
    #endregion

    #region PPackage 초기화
    /// <summary>
    /// Each package takes listPackage.Count as its index before it is added, so the order of the
    /// blocks below sets the indices 0 to 3.
    /// </summary>
    private void InitPackage()
    {
        PPackage package;

        // PPackage-A
        package = new PPackage("Package-A", 47, listPackage.Count);
        package.Add("Slot (0)", PItemManager.E_TYPE.PetDelete, 3);
        package.Add("Slot (1)", PItemManager.E_TYPE.ChangePos, 3);
        package.Add("Slot (2)", PItemManager.E_TYPE.MoveInc, 3);
        listPackage.Add(package);

        // PPackage-B
        package = new PPackage("Package-B", 83, listPackage.Count);
        package.Add("Slot (0)", PItemManager.E_TYPE.ChangePos, 3);
        package.Add("Slot (1)", PItemManager.E_TYPE.Bomb, 3);
        package.Add("Slot (2)", PItemManager.E_TYPE.Heart, 5);
        listPackage.Add(package);

        // PPackage-C
        package = new PPackage("Package-C", 135, listPackage.Count);
        package.Add("Slot (0)", PItemManager.E_TYPE.ChangePos, 3);
        package.Add("Slot (1)", PItemManager.E_TYPE.Cross, 5);
        package.Add("Slot (2)", PItemManager.E_TYPE.Bomb, 10);
        listPackage.Add(package);

        // PPackage-D
        package = new PPackage("Package-D", 416, listPackage.Count);
        package.Add("Slot (0)", PItemManager.E_TYPE.ChangePos, 10);
        package.Add("Slot (1)", PItemManager.E_TYPE.Cross, 10);
        package.Add("Slot (2)", PItemManager.E_TYPE.Bomb, 10);
        package.Add("Slot (3)", PItemManager.E_TYPE.Unicorn, 5);
        listPackage.Add(package);
    }
    #endregion

    #region PVipItem 초기화
    /// <summary>
    /// The first argument matches the item's position in the list, and listVipStatus relies on that
    /// position to pair statuses with items.
    /// </summary>
    private void InitVip()
    {
        listVip.Add(new PVipItem(0, "Booster-0", "911헬기", PItemManager.E_TYPE.PetDelete, 2, 14, 20, 20));
        listVip.Add(new PVipItem(1, "Booster-1", "자리교체", PItemManager.E_TYPE.ChangePos, 2, 14, 20, 20));
        listVip.Add(new PVipItem(2, "Booster-2", "이동물약", PItemManager.E_TYPE.MoveInc, 4, 17, 15, 24));
        listVip.Add(new PVipItem(3, "Booster-3", "십자로켓", PItemManager.E_TYPE.Cross, 3, 34, 10, 48));
        listVip.Add(new PVipItem(4, "Booster-4", "폭탄", PItemManager.E_TYPE.Bomb, 3, 17, 34, 48));
        listVip.Add(new PVipItem(5, "Booster-5", "유니콘", PItemManager.E_TYPE.Unicorn, 3, 50, 5, 72));
    }
    #endregion

    #region 기능구현
    /// <summary>
    /// For each VIP item: an expired date, or one that cannot be attached, restarts from now with
    /// the item's day value; otherwise that many days are added to the existing expiry. Each item
    /// is logged.
    /// </summary>
    public void BuyPackageItem()
    {
        for (int i = 0; i < listVipStatus.Count; ++i )
        {
            PVipStatus vipStatus = listVipStatus[i];
            PRemainTime now = new PRemainTime();
            
            bool isExpire = false;
            // Attach returning false, for example on the empty date of a padded entry, is treated
            // the same as an expired date.
            if (!now.Attach(vipStatus.expireDate) || now.IsExpired()) isExpire = true;

            if (isExpire) now.ResetDay(listVip[i].day);
            else now.AddDay(listVip[i].day);

            vipStatus.expireDate = now.ToString();
            changed = true;
            Debug.Log(string.Format("PShopManager:BuyPackageItem() n={0} date={1} exp={2}", i, vipStatus.expireDate, isExpire));
        }
    }

    // 이걸로 구매 복원 테스트
    public void IncDay(int seq)
    {
        // Extends one item by a fixed 5 days using the same rule as BuyPackageItem. seq indexes
        // both lists directly, so it must be below listVip.Count.
        PRemainTime now = new PRemainTime();
        PVipItem vipItem = listVip[seq];
        PVipStatus vipStatus = listVipStatus[seq];
        bool isExpire = false;
        if (!now.Attach(vipStatus.expireDate) || now.IsExpired()) isExpire = true;
        if (isExpire) now.ResetDay(5);
        else now.AddDay(5);
        // The old date is kept only for the log line.
        string bef = vipStatus.expireDate;
        vipStatus.expireDate = now.ToString();
        changed = true;
        Debug.Log(string.Format("PShopManager:IncDay seq={0} bef={1} aft={2} is={3}", seq, bef, vipStatus.expireDate, isExpire));
    }

    /// <summary> 첫구입 이라면 </summary>
    /// <param name="seq">6, 8, 10</param>
    public bool BuyFirst(int seq)
    {
        // 이미 구매했다면.
        if (isAlreadyBuyFirst(seq)) return false;
        // 결제되었다.
        m_listFirst.Add(new GCryptValue<int>(seq));
        // A seq is added only when it is not already present, so each first purchase is recorded
        // once through this path.
        changed = true;
        return true;
    }

    /// <summary>
    /// A linear search over the decrypted values; an empty list returns false.
    /// </summary>
    public bool isAlreadyBuyFirst(int seq)
    {
        for (int i = 0; i < m_listFirst.Count; ++i)
        {
            if (m_listFirst[i].value == seq)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
