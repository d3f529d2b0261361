/*
 * Opens the option popup by activating its object when clicked.
 */
using UnityEngine;

public class PHudOption : PUIBase
{
	public void OnClick()
	{
		GSingletonMono<PUIManager>.Inst.uiPopupOption.gameObject.SetActive(true);
	}
}
