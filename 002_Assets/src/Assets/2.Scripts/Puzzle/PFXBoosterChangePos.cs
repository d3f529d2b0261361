using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------
// 부스터 : 자리 교체 - 한 슬롯의 블럭을 다른 슬롯으로 옮기고, 끝나면 꺼진다.
// (두 슬롯에 하나씩 만들어 서로 바꾼다)
//------------------------------------------------------------------------
public class PFXBoosterChangePos : MonoBehaviour
{
	public const string PATH = "Prefabs/Fx/Booster/Fx-Booster-1 (Change)";

	PBlockItem m_item;
	PBlockSlot m_slotTo;

	IEnumerator OnPlay()
	{
		Transform tm = transform;
		Vector3 vFrom = tm.position;
		Vector3 vTo = m_slotTo.tmCache.position;

		float fRate = 0.0f;
		while (fRate < 1.0f)
		{
			fRate += Time.deltaTime * PConfig.BOOSTER_CHANGE_POS_MOVING_SPEED;
			tm.position = Vector3.Lerp(vFrom, vTo, fRate);
			if (null != m_item)
			{
				m_item.tmCache.position = tm.position;
			}
			yield return null;
		}

		// 도착 : 블럭 자리 교체
		if (null != m_item)
		{
			m_slotTo.item = m_item;
			m_item.slot = m_slotTo;
			m_item.ChangeParent(m_slotTo.tmCache);
		}

		m_item = null;
		m_slotTo = null;
		GSingletonMono<GPoolManager>.Inst.Delete(gameObject);
	}

	//! 생성 : from 의 블럭을 to 로 옮긴다
	public static PFXBoosterChangePos Create(PBlockSlot from, PBlockSlot to)
	{
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(PATH, from.tmCache);
		PFXBoosterChangePos fx = go.GetComponent<PFXBoosterChangePos>();
		if (null == fx)
		{
			fx = go.AddComponent<PFXBoosterChangePos>();
		}

		fx.m_item = from.item;
		fx.m_slotTo = to;
		fx.StartCoroutine(fx.OnPlay());
		return fx;
	}
};//class PFXBoosterChangePos : MonoBehaviour
