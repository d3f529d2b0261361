/*
 * Asks the player to connect Facebook. OK hides it and starts a login, while escape or Cancel just
 * hides it; a successful login opens the connected notice.
 */
using UnityEngine;

public class PUIPopupFBNeedConnection : PUIBase
{
	public override void OnEnable()
	{
		base.OnEnable();
		PEscapeManager.Inst.Push(gameObject, "OnCancel");
	}
	void OnDisable()
	{
		PEscapeManager.Inst.Pop(gameObject);
	}

	public void OnClickOk()
	{
		gameObject.SetActive(false);
		GFaceBookManager.Inst.Login(new GFaceBookManager.func(OnFaceBookLoginCB), true);
	}

	public void OnCancel()
	{
		gameObject.SetActive(false);
	}

	private void OnFaceBookLoginCB(string error, bool IsCancelled)
	{
		// Cancelled or failed logins show nothing.
		if (IsCancelled || (null != error && !string.Empty.Equals(error)))
		{

		}
		else
		{
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupFBConnected.gameObject.SetActive(true);
		}
	}
}
