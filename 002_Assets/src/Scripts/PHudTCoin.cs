using UnityEngine;
public class PHudTCoin : PUIBase {
	public UILabel lbCount; //set by inspector

	/// <summary>
	/// Starts at -1 so the first tick writes the label, unless the balance is also -1.
	/// </summary>
	int cacheCount = -1;
	//---
	void FixedUpdate() {
		int count = GSingletonMono<GTapJoyManager>.Inst.currencyBalance;
		if (cacheCount == count)
			return; //no change

		//registope change
		cacheCount = count;
		
		lbCount.text = count.ToString("n0"); //format = #,#
	}

	// event handlers
	public void OnClickTapjoyAd() {
		GSingletonMono<GTapJoyManager>.Inst.ShowPlacement(PConfig.TAPJOY_OFFERWALL, null);
	}
}
