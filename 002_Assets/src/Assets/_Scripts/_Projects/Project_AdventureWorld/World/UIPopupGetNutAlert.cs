/*
 * Nut exchange result popup; while enabled it is pushed on PEscapeManager with "OnClose".
 */
using UnityEngine;

// 밤 교환 완료 : 낸 밤과 받을 베리 (베리는 우편함으로 간다)
public class UIPopupGetNutAlert : PUIBase
{
    public UILabel lbNut;
    public UILabel lbBerry;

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
    /// Only writes the two counts; the popup is not activated here.
    /// </summary>
    public void Init(int nut, int berry)
    {
        lbNut.text = nut.ToString();
        lbBerry.text = berry.ToString();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
