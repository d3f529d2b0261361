using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------
// 발사체 이펙트 : 생성 위치에서 대상 슬롯까지 날아간 다음 PFXAnimation 처럼 재생한다.
// (도착 트리거 aniTrigger 가 있으면 그 트리거, 없으면 Show)
//------------------------------------------------------------------------
public class PFXBullet : PFXAnimation
{
	protected override IEnumerator OnPlay()
	{
		yield return null;

		if (null != slot)
		{
			Vector3 vSrc = tmCache.position;
			float fTime = 0.0f;
			float fEndTime = GetMovingTime(tmCache.parent, slot);

			while (fTime < fEndTime)
			{
				fTime += Time.deltaTime;
				if (null == slot)
				{
					break;
				}
				tmCache.position = Vector3.Lerp(vSrc, slot.tmCache.position, fTime / fEndTime);
				yield return null;
			}

			if (null != slot)
			{
				tmCache.position = slot.tmCache.position;
			}
		}

		// 도착
		PlayAnimation();
	}

	//! 슬롯 거리 (블럭 수) 만큼의 이동 시간
	public static float GetMovingTime(Transform tmFrom, PBlockSlot target)
	{
		float fBlocks = 1.0f;
		PBlockSlot slotFrom = (null == tmFrom) ? null : tmFrom.GetComponent<PBlockSlot>();
		if (null != slotFrom && null != target)
		{
			fBlocks = Mathf.Max(1.0f, Vector2.Distance(new Vector2(slotFrom.x, slotFrom.y), new Vector2(target.x, target.y)));
		}
		return fBlocks * PConfig.BULLET_MOVING_SPEED;
	}

	//! 발사체 생성
	public static PFXBullet Create(string path, Transform tmParent, PBlockSlot slot, int nMapType = 0)
	{
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(path, tmParent);
		PFXBullet fx = go.GetComponent<PFXBullet>();
		if (null == fx)
		{
			fx = go.AddComponent<PFXBullet>();
		}

		fx.Init(slot, nMapType);
		return fx;
	}
};//class PFXBullet : PFXAnimation
