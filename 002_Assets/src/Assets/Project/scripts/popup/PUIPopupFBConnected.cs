/*
 * Facebook connected notice; escape or OK hides it, and hiding pops its escape entry.
 */
using UnityEngine;

public class PUIPopupFBConnected : PUIBase
{
	public override void OnEnable()
	{
		base.OnEnable();
		PEscapeManager.Inst.Push(gameObject, "OnClickOk");
	}
	void OnDisable()
	{
		PEscapeManager.Inst.Pop(gameObject);
	}

	public void OnClickOk()
	{
		gameObject.SetActive(false);
	}
}
