/*
 * Shows the mail box alert count as a badge and opens the mail box popup on click. The count is
 * polled from PMailBoxManager on each fixed step. The badge is updated only when the count
 * changes.
 */
using UnityEngine;

public class PHudMail : PUIBase
{
	private int cacheCount = -1;


	#region common

	public override void Awake()
    {
        base.Awake();

        // The badge is switched on, and the first FixedUpdate then runs at once, so it hides or
        // fills the badge before the first frame.
        PWorldMapUIManager.Inst.hudMailCount.gameObject.SetActive(true);
        FixedUpdate();
    }

	void FixedUpdate()
	{
		var cur = PMailBoxManager.Inst.AlertCount();
        if (cacheCount == cur)
			return;
		cacheCount = cur;

		// A count of zero hides the badge; any positive count shows it with that number.
		PWorldMapUIManager.Inst.hudMailCount.gameObject.SetActive(0 < cur);
        if (0 < cur)
            PWorldMapUIManager.Inst.hudMailCount.SetCount(cur);
	}

    #endregion

    #region cb

    public void OnClick()
    {
        PWorldMapUIManager.Inst.uiPopupMailBox.gameObject.SetActive(true);
    }
    #endregion
}
