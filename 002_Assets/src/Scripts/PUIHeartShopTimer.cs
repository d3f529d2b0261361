/*
 * Each fixed update, lights heart sprites in proportion to elapsed refill time and greys the rest.
 */
using UnityEngine;
public class PUIHeartShopTimer : PUIBase {
	public UISprite[] spr; //set by inspector

	//---
	void FixedUpdate() {
		UpdateHeartSprite();
	}

	//internal methods
	void UpdateHeartSprite() {
		int secBar = (int)(PConfig.HEART_REFILL_TIME_SEC / (float)spr.Length);
		// E.g. refill 300 s, 5 sprites: secBar 60; 130 s left gives 170/60 = 2 lit.
		int iBar = (int)((float)(PConfig.HEART_REFILL_TIME_SEC - GSingletonMono<PUserManager>.Inst.HeartExpireSec) / (float)secBar);
		for(int i = 0; i < spr.Length; i++) {
			if(i < iBar) {
				spr[i].spriteName = "Heart-Small";
			}
			else {
				spr[i].spriteName = "Heart-Small-(Grey)";
			}
		}
	}
}
