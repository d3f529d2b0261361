/*
 * Gates the nut-exchange HUD button by the StartTime–EndTime window once at Start. The same check
 * also sets the nut event state on the user manager. A click opens the exchange popup.
 */
using UnityEngine;
using System;

public class PHudExchange : PUIBase
{
	public string StartTime;
	private DateTime StartDate;

	public string EndTime;
	private DateTime EndDate;

	void Start()
	{
		CheckDate();
	}


	#region cb

	public void OnClick()
	{
		PWorldMapUIManager.Inst.uiPopupExchange.gameObject.SetActive(true);
    }

	#endregion

	private void CheckDate()
	{
		StartDate = Convert.ToDateTime(StartTime, System.Globalization.CultureInfo.InvariantCulture);
		EndDate = Convert.ToDateTime(EndTime, System.Globalization.CultureInfo.InvariantCulture);

		DateTime current = System.DateTime.Now;

		int compare1 = System.DateTime.Compare(current, StartDate);
		int compare2 = System.DateTime.Compare(current, EndDate);
        // Outside the window, with the endpoints counted as inside, the button hides, NutPoint and
        // Chestnut reset to zero and nutTime turns off. Inside the window, nutTime turns on.
        if (compare1 < 0 || compare2 > 0)
        {
            gameObject.SetActive(false);
            PUserManager.Inst.NutPoint = 0f;
            PUserManager.Inst.Chestnut = 0;
            PUserManager.Inst.nutTime = false;
        }
        else
        {
            PUserManager.Inst.nutTime = true;
        }
	}
}
