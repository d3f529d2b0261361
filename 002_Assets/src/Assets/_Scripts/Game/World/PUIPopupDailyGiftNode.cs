/*
 * Shows one day's slot in the daily gift popup, driven by the entry at index pos in the user's
 * daily gift status list and its row in the daily gift CSV table. Init picks one of three panels
 * (locked, release, received) and, for an open gift, fills in the name, icon, countdown and either
 * the clover button or the free button. FixedUpdate re-reads the stored expiry each tick until the
 * countdown ends. OnClover pays clover to end the wait early. OnFree sends the item to the mail
 * box. Both write the status back to the user manager and set its changed flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PUIPopupDailyGiftNode : PUIBase
{
    public UILabel lbDay;

    public GameObject tmLock;

    public GameObject tmRelease;

    public UILabel lbNameAndCount;

    public Transform tmIcon;

    public UIProgressBar progress;

    public UILabel lbRemainTime;

    public GameObject btnFree;

    public GameObject btnClover;

    public UILabel lbCloverCount;

    public GameObject tmRecved;

    /// <summary>
    /// Icon made by PItemManager.MakeBoosterIcon under tmIcon; OnDisable hands it back to the pool
    /// manager.
    /// </summary>
    private GameObject goIcon;

    /// <summary>
    /// When set, a newly started countdown uses Reset(0, 0, 5) instead of the CSV's remainTime.
    /// </summary>
    public bool debug = false;

    private PDailyGift csv;

    private PDailyGiftStatus status;

    /// <summary>
    /// Set only at the end of Init for an open, unrewarded gift; FixedUpdate does nothing until
    /// then.
    /// </summary>
    private bool init = false;

    private PRemainTime remainTime = new PRemainTime();

    /// <summary>
    /// Index into listDailyGiftStatus, used to write the modified status back to the same slot.
    /// </summary>
    private int pos;

    /// <summary>
    /// Set once the countdown reaches zero or clover is paid; it stops FixedUpdate and keeps the
    /// button swap from repeating.
    /// </summary>
    private bool timeout = false;

    // 아이콘을 수거하여 풀에 돌려줌
    private void OnDisable()
    {
        if( null != goIcon )
        {
            GSingletonMono<GPoolManager>.Inst.Delete( goIcon );
            goIcon = null;
        }
    }

    // 씬에 배치된 대상들을 멤버 변수에 연결시켜줌
    private void LinkPrefab()
    {
        // These child paths must match the prefab hierarchy. A missing child makes Find return
        // null and the chained call throws.
        lbDay = transform.Find( "Sprite (Calendar)/Label (Day)" ).GetComponent<UILabel>();
        tmLock = transform.Find( "Gift Lock" ).gameObject;

        tmRelease = transform.Find( "Gift Release" ).gameObject;
        lbNameAndCount = transform.Find( "Gift Release/Label (Gift)" ).GetComponent<UILabel>();
        tmIcon = transform.Find( "Gift Release/Location (Item)" );
        progress = transform.Find( "Gift Release/Progress" ).GetComponent<UIProgressBar>();
        lbRemainTime = transform.Find( "Gift Release/Label (RemainTime)" ).GetComponent<UILabel>();
        btnFree = transform.Find( "Gift Release/Button (GetItem) Free" ).gameObject;
        btnClover = transform.Find( "Gift Release/Button (GetItem) ByClover" ).gameObject;
        lbCloverCount = transform.Find( "Gift Release/Button (GetItem) ByClover/Label (Clover Count)" ).GetComponent<UILabel>();

        tmRecved = transform.Find( "Gift Recieved" ).gameObject;
    }

    // 씬에 배치된 대상들의 이벤트를 바인딩
    private void LinkEvent()
    {
        var trigger01 = btnFree.GetComponent<UIEventTrigger>();
        // The handlers are bound by method name, so renaming OnFree or OnClover silently breaks
        // the buttons.
        GSingletonMono<PWorldMapUIManager>.Inst.SetClickEvent( trigger01, new EventDelegate( this, "OnFree" ), null, null );

        var trigger02 = btnClover.GetComponent<UIEventTrigger>();
        GSingletonMono<PWorldMapUIManager>.Inst.SetClickEvent( trigger02, new EventDelegate( this, "OnClover" ), null, null );
    }

    public override void Awake()
    {
        base.Awake();
        // LinkPrefab must run first because LinkEvent reads btnFree and btnClover.
        LinkPrefab();
        LinkEvent();
    }

    public void Init( int pos )
    {
        this.pos = pos;
        this.timeout = false;

        // Every panel and button is reset first, so a node that is initialised again shows no
        // state left from a previous call.
        tmLock.SetActive( false );
        tmRelease.SetActive( true );
        tmRecved.SetActive( false );
        btnFree.SetActive( false );
        btnClover.SetActive( false );

        // Days past the end of the status list are shown as locked, with no CSV lookup.
        if( pos >= GSingletonMono<PUserManager>.Inst.listDailyGiftStatus.Count )
        {
            tmLock.SetActive( true );
            tmRelease.SetActive( false );
            tmRecved.SetActive( false );
            return;
        }

        this.status = GSingletonMono<PUserManager>.Inst.listDailyGiftStatus[pos];
        this.csv = GSingletonMono<PCsvManager>.Inst.csvDailyGift.Get( status.csvSeq );

        // A claimed gift shows only the received panel; with init still unset, FixedUpdate stays
        // idle.
        if( status.rewarded )
        {
            tmRelease.SetActive( false );
            tmRecved.SetActive( true );
            return;
        }

        // Any language not listed here falls back to the English description.
        switch( Localization.language )
        {
        case "Korean": SetNameAndCount( csv.desc, csv.count ); break;
        case "Japanese": SetNameAndCount( csv.descJp, csv.count ); break;
        case "Chinese": SetNameAndCount( csv.descCn, csv.count ); break;
        case "Portuguese": SetNameAndCount( csv.descBr, csv.count ); break;
        case "Thai": SetNameAndCount( csv.descThai, csv.count ); break;
        default: SetNameAndCount( csv.descEn, csv.count ); break;
        }

        SetIcon( csv.itemType );

        // If Attach reports false for the stored expiry, a fresh countdown starts. Its string form
        // is saved in the status so later ticks and saves resume from it.
        if( false == remainTime.Attach( status.expireTime ) )
        {
            if( debug )
            {
                remainTime.Reset( 0, 0, 5 );
            }
            else
            {
                remainTime.Reset( 0, csv.remainTime, 0 );
            }

            status.expireTime = remainTime.ToString();
        }

        // The total is csv.remainTime * 60 seconds, e.g. remainTime 10 gives 600, matching the
        // minute slot passed to Reset.
        SetRemainTime( remainTime.GetRemainSeconds(), csv.remainTime * 60 );

        if( 0 >= remainTime.GetRemainSeconds() )
        {
            btnFree.SetActive( true );
        }
        else
        {
            btnClover.SetActive( true );
        }

        SetCloverCount( csv.clover );

        init = true;
    }

    private void SetNameAndCount( string itemName, int count )
    {
        lbNameAndCount.text = string.Format( "{0} x{1}", itemName, count );
    }

    private void SetIcon( PItemManager.E_TYPE itemType )
    {
        goIcon = PItemManager.MakeBoosterIcon( itemType, tmIcon );
    }

    private void FixedUpdate()
    {
        if( false == init )
        {
            return;
        }

        if( true == timeout )
        {
            return;
        }

        if( null == status )
        {
            return;
        }

        if( true == status.rewarded )
        {
            return;
        }

        // Attaching every tick makes the display follow the stored expiry string rather than a
        // local counter.
        remainTime.Attach( status.expireTime );

        UpdateTime( remainTime.GetRemainSeconds() );
    }

    public void UpdateTime( int remainSec )
    {
        // Fires only on the first tick at or below zero, swapping the clover button for the free
        // button.
        if( 0 >= remainSec && false == timeout )
        {
            timeout = true;

            btnClover.SetActive( false );
            btnFree.SetActive( true );
        }

        SetRemainTime( remainSec, csv.remainTime * 60 );
    }

    private void SetRemainTime( int sec, int total )
    {
        // For example, sec 125 with total 600 shows "02:05", and the bar is (600 - 125) / 600 ≈
        // 0.79.
        lbRemainTime.text = string.Format( "{0:00}:{1:00}", sec / 60, sec % 60 );
        progress.value = (float)(total - sec) / (float)total;
    }

    private void SetCloverCount( int count )
    {
        lbCloverCount.text = string.Format( "x{0}", count );
    }

    public void OnClover()
    {
        // 클로버 부족
        if( GSingletonMono<PUserManager>.Inst.Clover < csv.clover )
        {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughClover.gameObject.SetActive( true );
            return;
        }

        // Paying clover only zeroes the wait; the item is still claimed through OnFree.
        GSingletonMono<PUserManager>.Inst.Clover -= csv.clover;

        SetRemainTime( 0, csv.remainTime * 60 );
        remainTime.Reset( 0, 0, 0 );
        timeout = true;
        btnClover.SetActive( false );
        btnFree.SetActive( true );

        // The zeroed time is stored so that Init later finds the wait over and shows the free
        // button.
        status.expireTime = remainTime.ToString();

        GSingletonMono<PUserManager>.Inst.listDailyGiftStatus[pos] = status;
        GSingletonMono<PUserManager>.Inst.changed = true;
    }

    public void OnFree()
    {
        tmRelease.SetActive( false );
        tmRecved.SetActive( true );

        // Marking rewarded stops FixedUpdate and makes Init show the received panel next time.
        status.rewarded = true;

        // The reward goes to the mail box rather than straight to the inventory.
        GSingletonMono<PMailBoxManager>.Inst.Add( PMailBoxManager.E_TYPE.E_DAILY_GIFT, csv.itemType, csv.count, 0 );

        GSingletonMono<PUserManager>.Inst.listDailyGiftStatus[pos] = status;
        GSingletonMono<PUserManager>.Inst.changed = true;
    }
}
