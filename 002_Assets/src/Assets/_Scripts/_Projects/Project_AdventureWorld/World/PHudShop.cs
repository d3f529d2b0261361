/*
 * Opens the item shop popup by activating its object when the button is clicked.
 */
using UnityEngine;

public class PHudShop : PUIBase
{
    #region cb

	public void OnClick()
	{
		PWorldMapUIManager.Inst.uiPopupItemShop.gameObject.SetActive(true);
    }

    #endregion
}
