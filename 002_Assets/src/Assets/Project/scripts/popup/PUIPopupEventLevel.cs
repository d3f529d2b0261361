/*
 * Event-level popup that registers OnClose with the escape stack while shown and pops it when
 * hidden.
 */
using UnityEngine;

public class PUIPopupEventLevel : PUIBase
{
	public override void Awake()
	{
		base.Awake();
	}

   public override void OnEnable()
	{
		base.OnEnable();
		PEscapeManager.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		PEscapeManager.Inst.Pop(gameObject);
	}

	public void OnClose()
	{
		GSingletonMono<PWorldMapUIManager>.Inst.uiPopupEventLevel.gameObject.SetActive(false);
	}
}
