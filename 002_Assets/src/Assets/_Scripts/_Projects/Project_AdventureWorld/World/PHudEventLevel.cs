/*
 * Shows the event-level HUD button only while the local clock lies inside the StartTime–EndTime
 * window. The check runs once at Start. A click opens the event-level popup.
 */
using UnityEngine;
using System;

public class PHudEventLevel : MonoBehaviour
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
        PWorldMapUIManager.Inst.uiPopupEventLevel.gameObject.SetActive(true);
    }

    #endregion

    private void CheckDate()
    {
        // Both strings are parsed with the invariant culture, so they must use an invariant date
        // format, and a malformed string throws here.
        StartDate = Convert.ToDateTime(StartTime, System.Globalization.CultureInfo.InvariantCulture);
        EndDate = Convert.ToDateTime(EndTime, System.Globalization.CultureInfo.InvariantCulture);

        DateTime current = System.DateTime.Now;

        int compare1 = System.DateTime.Compare(current, StartDate);
        // Both ends are inclusive: a current time equal to StartDate or EndDate keeps the button
        // visible.
        if (compare1 < 0)
        {
            gameObject.SetActive(false);
        }
        int compare2 = System.DateTime.Compare(current, EndDate);
        if (compare2 > 0)
        {
            gameObject.SetActive(false);
        }

    }
}
