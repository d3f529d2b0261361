/*
 * Opens the roulette popup and asks PTutorialManager to show the "Roulette" tutorial with argument
 * 1.
 */
using UnityEngine;

public class PHudRoulette : PUIBase
{
    #region cb

	public void OnClick()
	{
		PWorldMapUIManager.Inst.uiPopupRoulette.gameObject.SetActive(true);
		PTutorialManager.Inst.Show(1, "Roulette");
    }

    #endregion
}
