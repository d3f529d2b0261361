using UnityEngine;

// 인게임 베리 부족 : 가진 베리와 모자란 베리를 보여 주고, 닫거나 딸기 상점으로 간다
public class PUIPopupNotEnoughBerryForShop : PUIBase
{
	public UILabel uiLabelBerry;
	public UILabel uiLabelNeed;

	#region MonoBehaviour
	public override void OnEnable()
	{
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	#endregion

	// berry : 가진 베리, diff : 가진 베리 - 가격 (모자라면 음수)
	public void Init(int berry, int diff)
	{
		uiLabelBerry.text = berry.ToString();
		uiLabelNeed.text = Mathf.Abs(diff).ToString();
	}

	#region Input
	public void OnClose()
	{
		gameObject.SetActive(false);
	}

	public void OnShop()
	{
		gameObject.SetActive(false);
		GSingletonMono<PWorldMapUIManager>.Inst.uiPoupStrawberryShop.gameObject.SetActive(true);
	}
	#endregion
}
