/*
 * Share confirmation popup; OK, also reachable by escape, adds one to the share quest count before
 * hiding.
 */
using UnityEngine;

public class PUIPopupFBShared : PUIBase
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
		GSingletonMono<PQuestManager>.Inst.AddCount("Contents", "Share", 1);
		gameObject.SetActive(false);
	}
}
