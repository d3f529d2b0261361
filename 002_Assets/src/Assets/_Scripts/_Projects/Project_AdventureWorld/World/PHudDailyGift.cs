/*
 * Opens the daily gift popup by activating its object when the button is clicked.
 */
using UnityEngine;

public class PHudDailyGift : PUIBase
{
    #region cb

	public void OnClick()
	{
		PWorldMapUIManager.Inst.uiPopupDailyGift.gameObject.SetActive(true);
    }

    #endregion
}
