/*
 * Set success before enabling, because OnEnable reads it once to pick the shown panel and the
 * escape handler.
 */
using UnityEngine;

public class PUIPopupFBConnetCheck : PUIBase
{
	public bool success { get; set; }
	public GameObject goSuccess;
	public GameObject goFailed;

	public override void OnEnable()
	{
		base.OnEnable();
		if (success)
		{
			goSuccess.SetActive(true);
			goFailed.SetActive(false);
			PEscapeManager.Inst.Push(gameObject, "OnClickLoginSuccess");
		}
		else
		{
			goSuccess.SetActive(false);
			goFailed.SetActive(true);
			PEscapeManager.Inst.Push(gameObject, "OnClickLoginFailed");
		}
	}
	/// <summary>
	/// Pops whichever handler OnEnable pushed.
	/// </summary>
	void OnDisable()
	{
		PEscapeManager.Inst.Pop(gameObject);
	}

	/// <summary>
	/// Both handlers just hide the popup.
	/// </summary>
	public void OnClickLoginSuccess()
	{
		gameObject.SetActive(false);
	}

	public void OnClickLoginFailed()
	{
		gameObject.SetActive(false);
	}
}
