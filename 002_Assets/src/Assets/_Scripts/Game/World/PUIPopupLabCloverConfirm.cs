/*
 * Shows a localized message with the caller's text inserted, runs cbYes on yes, and hides itself
 * on either answer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PUIPopupLabCloverConfirm : PUIBase
{
    public System.Action cbYes;

    public UILabel lbMsg;

    public void Init( string desc )
    {
        lbMsg.text = string.Format( Localization.Get( "PopLab_needclover", true ), desc );
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Registered while enabled so that escape invokes OnNo; OnDisable pops it again.
        GSingletonMono<PEscapeManager>.Inst.Push( this.gameObject, "OnNo" );
    }

    private void OnDisable()
    {
        GSingletonMono<PEscapeManager>.Inst.Pop( this.gameObject );
    }

    public void OnYes()
    {
        // cbYes may be unset; the popup closes regardless.
        if( null != cbYes )
        {
            cbYes();
        }

        this.gameObject.SetActive( false );
    }

    public void OnNo()
    {
        this.gameObject.SetActive( false );
    }

}
