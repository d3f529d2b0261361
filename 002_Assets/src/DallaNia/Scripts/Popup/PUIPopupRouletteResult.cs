/*
 * Shows the outcome of a roulette spin: Init switches between the won and empty panels and places
 * a pooled booster icon, and OnClose hides the popup and returns that icon to the pool.
 */
using UnityEngine;


public class PUIPopupRouletteResult : PUIBase
{
	public UILabel lbMsg;
	public GameObject goGetItem;
	public GameObject goEmptyItem;
	public Transform tmIcon;
	GameObject goIcon;

	//Override
	public override void OnEnable()
	{
		base.OnEnable();
		// While this popup is shown, the Escape key calls OnClose; OnDisable removes that entry.
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

#region UI Event Listener
	public void OnClose()
	{
		gameObject.SetActive(false);
		if (null != goIcon)
		{
			GSingletonMono<GPoolManager>.Inst.Delete(goIcon);
			goIcon = null;
		}
	}
#endregion

	public void Init(bool isSuccess, PItemManager.E_TYPE type, string itemName, int count)
	{
		goGetItem.SetActive(isSuccess);
		goEmptyItem.SetActive(!isSuccess);
		goIcon = PItemManager.MakeBoosterIcon(type, tmIcon);
		if (isSuccess)
		{
			lbMsg.text = string.Format(Localization.Get("PopRoulette_result"), itemName, count);
		}
	}
}
