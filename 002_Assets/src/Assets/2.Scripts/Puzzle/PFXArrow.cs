/*
 * Spawns a pooled arrow effect, waits ARROW_DELAY, flies it to a target block slot, then removes
 * that slot's item, tells the play manager the arrow pet for that slot is finished and returns
 * itself to the pool. Create sets target before it starts the OnFly coroutine. Flight time grows
 * with the grid distance between the parent's slot and the target.
 */
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------
// 화살 팻의 화살 : 잠시 뒤 대상 좀비까지 날아가 데미지를 주고 사라진다.
//------------------------------------------------------------------------
public class PFXArrow : MonoBehaviour
{
	public const string PATH = "Prefabs/Fx/Block/Fx-Arrow";

	//! 대상 슬롯
	public PBlockSlot target { get; set; }

	IEnumerator OnFly()
	{
		yield return new WaitForSeconds(PConfig.ARROW_DELAY);

		Transform tm = transform;
		Vector3 vSrc = tm.position;
		float fTime = 0.0f;
		// The duration is fixed at launch, but each frame lerps toward the target's current
		// position.
		float fEndTime = _GetMovingTime(tm.parent, target);

		while (fTime < fEndTime)
		{
			fTime += Time.deltaTime;
			tm.position = Vector3.Lerp(vSrc, target.tmCache.position, fTime / fEndTime);
			yield return null;
		}
		tm.position = target.tmCache.position;

		// 명중 : 데미지
		PBlockSlot slot = target;
		// The local copy keeps the slot for the hit, while clearing the property means a reused
		// pooled instance starts with no target.
		target = null;
		if (null != slot.item)
		{
			slot.DeleteItem(0, false, true);
		}
		GSingletonMono<PPlayManager>.Inst.RemoveArrowPet(slot);

		GSingletonMono<GPoolManager>.Inst.Delete(gameObject);
	}

	static float _GetMovingTime(Transform tmFrom, PBlockSlot slot)
	{
		float fBlocks = 1.0f;
		PBlockSlot slotFrom = (null == tmFrom) ? null : tmFrom.GetComponent<PBlockSlot>();
		if (null != slotFrom)
		{
			// From slot (0,0) to (3,4) the distance is 5, giving 5 * ARROW_MOVING_SPEED seconds;
			// adjacent or identical slots clamp to 1 block.
			fBlocks = Mathf.Max(1.0f, Vector2.Distance(new Vector2(slotFrom.x, slotFrom.y), new Vector2(slot.x, slot.y)));
		}
		return fBlocks * PConfig.ARROW_MOVING_SPEED;
	}

	//! 생성 : 대상이 없으면 null
	public static PFXArrow Create(Transform tmParent, PBlockSlot slot)
	{
		// Nothing is spawned for a missing slot or an empty slot.
		if (null == slot || null == slot.item)
		{
			return null;
		}

		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(PATH, tmParent);
		PFXArrow fx = go.GetComponent<PFXArrow>();
		if (null == fx)
		{
			fx = go.AddComponent<PFXArrow>();
		}

		fx.target = slot;
		fx.StartCoroutine(fx.OnFly());
		return fx;
	}
};//class PFXArrow : MonoBehaviour
