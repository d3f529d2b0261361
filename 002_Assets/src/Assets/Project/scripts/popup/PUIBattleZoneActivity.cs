/*
 * Shows the battle zone activity as lit bars. It re-reads the manager's value each fixed step and
 * redraws only when that value changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PUIBattleZoneActivity : PUIBase
{
	public List<GameObject> listBar = new List<GameObject>();

	private int cacheActivity = -1;

	public void SetValue(int _val)
	{
		// Clamped to 0..5, so a value of 7 lights five bars.
		int val = Mathf.Min(5, Mathf.Max(0, _val));
		for (int i = 0; i < listBar.Count; i++)
		{
			if (i < val)
				listBar[i].SetActive(true);
			else
				listBar[i].SetActive(false);
		}
	}

	void FixedUpdate()
	{
		if (cacheActivity == GSingletonMono<PBattleZoneManager>.Inst.activity)
			return;
		cacheActivity = GSingletonMono<PBattleZoneManager>.Inst.activity;
		SetValue(cacheActivity);
	}
}
