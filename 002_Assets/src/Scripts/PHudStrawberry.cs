/*
 * Shows the user's berry count in a label, checking it each physics step and redrawing only on
 * change; OnShop opens the strawberry shop popup.
 */
using UnityEngine;
public class PHudStrawberry : PUIBase {
	public UILabel lbCount; //set by inspector

	/// <summary>
	/// -1 makes the first FixedUpdate always draw.
	/// </summary>
	int cacheCount = -1;
	//---
	void FixedUpdate() {
		int count = GSingletonMono<PUserManager>.Inst.Berry;
		if (cacheCount == count)
			return; //no change
		
		//registope change
		cacheCount = count;

		SetCount(count);
	}

	public void SetCount(int count) {
		lbCount.text = string.Format("[b]{0}[b]", count.ToString("n0")); //format = #,#
	}

	public void OnShop() {
		GSingletonMono<PWorldMapUIManager>.Inst.uiPoupStrawberryShop.gameObject.SetActive(true);
	}
}
