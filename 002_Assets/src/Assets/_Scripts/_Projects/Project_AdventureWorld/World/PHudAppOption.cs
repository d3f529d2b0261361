/*
 * Opens the app option popup by activating its object when this HUD button is clicked.
 */
using UnityEngine;

public class PHudAppOption : PUIBase
{
    #region cb

    public void OnClick()
    {
        PWorldMapUIManager.Inst.uiPopupAppOption.gameObject.SetActive(true);
    }

    #endregion
}
