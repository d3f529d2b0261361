/*
 * Popup where hearts are bought with berries. It shows fixed prices and the heart recharge time
 * from the user manager, and registers with the escape manager while open so Back closes it. When
 * inGameContinue is set, closing the popup reopens the level-fail popup. Buying in that mode
 * spends one heart and resets play.
 */
using UnityEngine;

public class PUIPopupHeartShop : PUIBase
{
    public UILabel lbChargeTime;

    /// <summary>
    /// Last recharge string shown, so the label is reformatted only when the value changes.
    /// </summary>
    string cacheTime;

    [Header( "Heart Prices" )]
    public UILabel heartPrice1;
    public UILabel heartPrice3;
    public UILabel heartPrice5;
    public UILabel heartPrice8;

    // 인게임에서 하트가 없을때 광고 보고 하트 충전한 경우 처리
    public bool inGameContinue { get; set; }

    public System.Action cbAfterAd;

    public void Init( System.Action cb = null )
    {
        this.cbAfterAd = cb;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // These labels must match the berry costs passed to AddHearts in OnBuy.
        heartPrice1.text = "20";
        heartPrice3.text = "60";
        heartPrice5.text = "100";
        heartPrice8.text = "144";

        // Back routes to OnClose while open; OnDisable pops the same entry.
        GSingletonMono<PEscapeManager>.Inst.Push( this.gameObject, "OnClose" );
    }

    private void OnDisable()
    {
        GSingletonMono<PEscapeManager>.Inst.Pop( this.gameObject );
    }

    private void FixedUpdate()
    {
        UpdateTime();
    }

    void UpdateTime()
    {
        var time = GSingletonMono<PUserManager>.Inst.HeartExpiredTime;
        if( cacheTime == time )
        {
            return;
        }

        cacheTime = time;
        lbChargeTime.text = string.Format( Localization.Get( "HS_charging", true ), time );
    }

    public void OnClose()
    {
        gameObject.SetActive( false );

        // Closing during an in-game continue returns the player to the level-fail popup.
        if( true == inGameContinue )
        {
            GSingletonMono<PUIManager>.Inst.uiPopupLevelFail.Show();
            inGameContinue = false;
        }
    }

    public void OnBuy( string itemName )
    {
        // Any name not listed adds no hearts.
        switch( itemName )
        {
        case "Heart 1":
            AddHearts( 20, 1 );
            break;
        case "Heart 3":
            AddHearts( 60, 3 );
            break;
        case "Heart 5":
            AddHearts( 100, 5 );
            break;
        case "Heart 8":
            AddHearts( 144, 8 );
            break;
        }

        // In-game continue mode spends one heart right away to restart the level, then leaves the
        // mode.
        if( true == inGameContinue )
        {
            GSingletonMono<PUserManager>.Inst.Heart--;

            GSingletonMono<PPlayManager>.Inst.Reset();

            inGameContinue = false;
        }
    }

    public void AddHearts( int berry, int heart )
    {
        // With too few berries, the not-enough-berry popup opens and the shop stays open.
        if( berry > GSingletonMono<PUserManager>.Inst.Berry )
        {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupNotEnoughBerry.gameObject.SetActive( true );
            return;
        }

        GSingletonMono<PUserManager>.Inst.Berry -= berry;
        GSingletonMono<PUserManager>.Inst.Heart += heart;

        // After a successful purchase the shop closes and the purchase confirmation popup opens.
        gameObject.SetActive( false );

        GSingletonMono<PWorldMapUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive( true );
    }
}
