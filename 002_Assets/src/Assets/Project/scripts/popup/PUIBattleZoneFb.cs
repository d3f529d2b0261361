/*
 * Builds three friend-invite slots from child objects. Each fixed step, it sets their icons from
 * the manager's Facebook count and play state.
 */
using UnityEngine;
using System.Collections.Generic;

public class PUIBattleZoneFb : PUIBase
{
	private List<PUIBattleZoneFbFriend> listFB = new List<PUIBattleZoneFbFriend>();

	public override void Awake()
	{
		base.Awake();
		for (int i = 1; i <= 3; i++)
		{
			// Children FB Friend-1 to FB Friend-3 must exist, and each slot's pos is 1-based.
			PUIBattleZoneFbFriend pUI = transform.Find(string.Format("FB Friend-{0}", i)).gameObject.AddComponent<PUIBattleZoneFbFriend>();
			pUI.pos = i;
			listFB.Add(pUI);
		}
	}

	void FixedUpdate()
	{
		int notInivte = 3 - GSingletonMono<PBattleZoneManager>.Inst.facebookCount;
		for (int i = 0; i < listFB.Count; i++)
		{
			// The first 3 minus facebookCount slots stay uninvited; with a count of 1, slots 0 and
			// 1 show FB and slot 2 shows Invited.
			bool bNotInvite = notInivte-- > 0;
			if (GSingletonMono<PBattleZoneManager>.Inst.IsPlay)
			{
				listFB[i].tmBtnAdd.gameObject.SetActive(false);
				listFB[i].tmFB.gameObject.SetActive(bNotInvite);
				listFB[i].tmInvited.gameObject.SetActive(!bNotInvite);
			}
			else
			{
				listFB[i].tmBtnAdd.gameObject.SetActive(bNotInvite);
				listFB[i].tmFB.gameObject.SetActive(bNotInvite);
				listFB[i].tmInvited.gameObject.SetActive(!bNotInvite);
			}
		}
	}
}
