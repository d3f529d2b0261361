/*
 * Flies a booster helper from the booster choice popup's start point to a chosen slot, removes
 * that slot's block, then flies to the popup's end point and returns itself to the pool. OnPlay
 * runs two _OnMove legs in sequence, and each waits for the leg to finish through a nested
 * StartCoroutine. Create must assign slot before OnPlay starts.
 */
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------
// 부스터 : 911 헬기 - 화면 밖에서 날아와 선택한 블럭을 데려가고, 다시 날아가면 꺼진다.
//------------------------------------------------------------------------
public class PFXBoosterPetDelete : MonoBehaviour
{
	public const string PATH = "Prefabs/Fx/Booster/Fx-Booster-0 (Helly)";

	//! 대상 슬롯
	public PBlockSlot slot { get; set; }

	IEnumerator OnPlay()
	{
		Transform tm = transform;
		PUIPopupBoosterChoice uiPopupBoosterChoice = GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice;

		// 날아와서
		Vector3 vBegin = uiPopupBoosterChoice.GetStartPos().position;
		yield return StartCoroutine(_OnMove(tm, vBegin, slot.tmCache.position, PConfig.BOOSTER_PET_DELETE_BLOCK_MOVING_SPEED));

		// 블럭을 데려간다
		if (null != slot.item)
		{
			// The value is captured before the first delete so that a second call can use it after
			// the item may have changed.
			int nValue = slot.item.value;
			// A second DeleteItem call, with its second argument true, follows only when the first
			// call returns true and the slot still holds an item.
			if (slot.DeleteItem(nValue, false, false) && null != slot.item)
			{
				slot.DeleteItem(nValue, true, false);
			}
		}

		// 날아간다
		Vector3 vEnd = uiPopupBoosterChoice.GetEndPos().position;
		yield return StartCoroutine(_OnMove(tm, tm.position, vEnd, PConfig.BOOSTER_PET_DELETE_END_MOVING_SPEED));

		slot = null;
		GSingletonMono<GPoolManager>.Inst.Delete(gameObject);
	}

	IEnumerator _OnMove(Transform tm, Vector3 vFrom, Vector3 vTo, float fSpeed)
	{
		float fRate = 0.0f;
		tm.position = vFrom;
		while (fRate < 1.0f)
		{
			// The speed is a fraction of the leg per second, not a distance, so a speed of 2 takes
			// half a second for any length; the last frame may push the rate past 1, but Lerp
			// clamps and ends exactly on vTo.
			fRate += Time.deltaTime * fSpeed;
			tm.position = Vector3.Lerp(vFrom, vTo, fRate);
			yield return null;
		}
	}

	//! 생성
	public static PFXBoosterPetDelete Create(PBlockSlot slot)
	{
		// The helper is parented under the HUD transform rather than the board.
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(PATH, GSingletonMono<PUIManager>.Inst.tmHud);
		PFXBoosterPetDelete fx = go.GetComponent<PFXBoosterPetDelete>();
		if (null == fx)
		{
			fx = go.AddComponent<PFXBoosterPetDelete>();
		}

		fx.slot = slot;
		fx.StartCoroutine(fx.OnPlay());
		return fx;
	}
};//class PFXBoosterPetDelete : MonoBehaviour
