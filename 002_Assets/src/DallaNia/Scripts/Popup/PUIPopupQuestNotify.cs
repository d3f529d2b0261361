/*
 * Asks whether to open the quest popup. On Yes it hides itself, activates the quest popup and then
 * calls its Init; the escape key acts as No.
 */
using UnityEngine;


public class PUIPopupQuestNotify : PUIBase
{
	//Override
	public override void OnEnable()
	{
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnNo");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

#region UI Event Listener
	public void OnYes()
	{
		gameObject.SetActive(false);
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupQuest.gameObject.SetActive(true);
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupQuest.Init();
	}
	public void OnNo()
	{
		gameObject.SetActive(false);
	}
#endregion
}
