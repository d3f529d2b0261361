/*
 * Notice popup with no logic of its own; while enabled it is pushed on PEscapeManager with
 * "OnClose", and it is popped on disable.
 */
using UnityEngine;

// [702] 게임 공지 (HUD 공지 버튼)
public class PUIPopupGameNotice : PUIBase
{
    public override void OnEnable()
    {
        base.OnEnable();

        GSingletonMono<PEscapeManager>.Inst.Push( this.gameObject, "OnClose" );
    }

    private void OnDisable()
    {
        GSingletonMono<PEscapeManager>.Inst.Pop( this.gameObject );
    }

    public void OnClose()
    {
        gameObject.SetActive( false );
    }
}
