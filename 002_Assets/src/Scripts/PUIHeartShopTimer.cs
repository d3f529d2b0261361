using UnityEngine;
public class PUIHeartShopTimer : PUIBase {
	public UISprite[] spr; //set by inspector

	//---
	void FixedUpdate() {
		UpdateHeartSprite();
	}

	//internal methods
	void UpdateHeartSprite() {
		int secExpire = GSingletonMono<PUserManager>.Inst.HeartExpireSec;
		
		int secBar = (int)(60.0f * 30.0f / (float)spr.Length);
		int iBar = (int)((float)(60.0f * 30.0f - GSingletonMono<PUserManager>.Inst.HeartExpireSec) / (float)secBar);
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
