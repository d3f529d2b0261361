/*
 * Mirrors the user's clover count into a label. The text is rewritten only when the value changes,
 * and "n0" adds the current culture's group separators, so 12345 shows as 12,345.
 */
using Utility;
using UnityEngine;

public class PHudClover : PUIBase
{
	public UILabel lbCount;

	private int cacheCount = -1;


	#region common

	private void FixedUpdate()
	{
        var cur = PUserManager.Inst.Clover;
		if (cacheCount == cur)
			return;
		cacheCount = cur;

		lbCount.text = cur.ToString("n0");
	}

	#endregion
}
