/*
 * Popup holding one message and one optional callback, which OnOpen runs at most once and OnClose
 * drops.
 */
using UnityEngine;


// HUD 활동 알림 (실험실/배틀존 열림 등): 메시지와 [열기] 버튼
public class PUIPopupNotification : PUIBase
{
	public UILabel uiLabelMsg;		//set by inspector

	private System.Action m_cbOpen;

	public void Init(string msg, System.Action cbOpen)
	{
		uiLabelMsg.text = msg;
		m_cbOpen = cbOpen;
	}

	//Override
	public override void OnEnable()
	{
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

#region UI Event Listener
	public void OnOpen()
	{
		// The callback is cleared and the popup hidden before it runs, so a second click does
		// nothing and the callback may reopen the popup with a new Init.
		System.Action cbOpen = m_cbOpen;
		m_cbOpen = null;

		gameObject.SetActive(false);
		if (null != cbOpen)
		{
			cbOpen();
		}
	}
	public void OnClose()
	{
		m_cbOpen = null;
		gameObject.SetActive(false);
	}
#endregion
}
