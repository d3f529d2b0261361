/*
 * Nut shortage popup; while enabled it is pushed on PEscapeManager with "OnClose".
 */
using UnityEngine;

// 밤(Nut)이 모자라 교환하지 못함 : 가진 밤의 수를 보여준다
public class UIPopupNotEnoughNut : PUIBase
{
    public UILabel lbMyNut;

    public override void OnEnable()
    {
        base.OnEnable();

        PEscapeManager.Inst.Push(gameObject, "OnClose");
    }

    void OnDisable()
    {
        PEscapeManager.Inst.Pop(gameObject);
    }

    /// <summary>
    /// Only sets the label; the popup is not activated here.
    /// </summary>
    public void Init(int myNut)
    {
        lbMyNut.text = myNut.ToString();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
