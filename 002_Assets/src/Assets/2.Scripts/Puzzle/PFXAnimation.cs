using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------
// 애니메이션 이펙트 : 켜지면 자기 애니메이션(Show)을 재생하고, 애니메이션 이벤트로
//   OnAnimationEvent0~3 : cbEvents[n] 호출 (0 번 이벤트에서 대상 슬롯 처리)
//   OnAnimationDestroy  : 이펙트 제거 (풀로 반환, 꺼짐)
// 대상 슬롯(slot)과 값(value)이 있으면 0 번 이벤트 때 슬롯의 블럭을 value 의 PMapData.E_TYPE 으로 바꾼다.
//------------------------------------------------------------------------
public class PFXAnimation : MonoBehaviour
{
	//! 이벤트 때 대상 슬롯에 하는 일
	public enum E_HIT
	{
		Change,		/// value 의 PMapData.E_TYPE 으로 변경 (0 이면 변경 없음)
		Delete,		/// 블럭 삭제 (유니콘 번개)
		Zombie,		/// 좀비 공격 (value = PBlockItem.E_ATTACK)
	}

	public const int MAX_EVENT = 4;
	public const string ANI_SHOW = "Show";

	//! 이벤트 때 대상 슬롯에 하는 일 (프리팹 설정)
	public E_HIT hit = E_HIT.Change;

	//! 이펙트 이동 루트
	public GameObject goRoot;

	//! 애니메이션 이벤트 콜백 (cbEvents[0] 이 첫 이벤트)
	System.Action[] m_cbEvents;
	public System.Action[] cbEvents
	{
		get
		{
			if (null == m_cbEvents)
			{
				m_cbEvents = new System.Action[MAX_EVENT];
			}
			return m_cbEvents;
		}
	}

	//! 발사체가 도착했을 때 재생할 트리거
	public string aniTrigger { get; set; }

	//! 발사체 프리팹 (있으면 첫 이벤트 때 대상 슬롯으로 발사)
	public string bullet { get; set; }

	//! 대상 슬롯
	public PBlockSlot slot { get; set; }

	//! 값 (PMapData.E_TYPE, 좀비는 PBlockItem.E_ATTACK)
	public int value { get; set; }

	Transform m_tmCache;
	public Transform tmCache
	{
		get
		{
			if (null == m_tmCache)
			{
				m_tmCache = transform;
			}
			return m_tmCache;
		}
	}

	Animator m_animator;
	public Animator animator
	{
		get
		{
			if (null == m_animator)
			{
				m_animator = GetComponentInChildren<Animator>();
			}
			return m_animator;
		}
	}

	protected virtual void Awake()
	{
		if (null == goRoot)
		{
			goRoot = gameObject;
		}
	}

	protected virtual void OnEnable()
	{
		if (null != goRoot && goRoot != gameObject)
		{
			goRoot.transform.localPosition = Vector3.zero;
		}
		StartCoroutine(OnPlay());
	}

	//! 재생 (생성한 쪽이 값을 다 넣은 다음 프레임)
	protected virtual IEnumerator OnPlay()
	{
		yield return null;
		PlayAnimation();
	}

	protected void PlayAnimation()
	{
		// 애니메이션이 없는 이펙트는 바로 끝난다
		if (null == animator)
		{
			OnAnimationEvent0();
			OnAnimationDestroy();
			return;
		}

		if (string.IsNullOrEmpty(aniTrigger) || false == string.IsNullOrEmpty(bullet))
		{
			animator.Play(ANI_SHOW);
		}
		else
		{
			animator.SetTrigger(aniTrigger);
		}
	}

	#region Animation Event
	public void OnAnimationEvent0()
	{
		_Fire(0);
		_Hit();
	}

	public void OnAnimationEvent1()
	{
		_Fire(1);
	}

	public void OnAnimationEvent2()
	{
		_Fire(2);
	}

	public void OnAnimationEvent3()
	{
		_Fire(3);
	}

	//! 이펙트 제거
	public void OnAnimationDestroy()
	{
		// 대상에 닿기 전에 지워지면 슬롯 대기만 푼다
		_ReleaseSlot();
		StopAllCoroutines();
		GSingletonMono<GPoolManager>.Inst.Delete(gameObject);
	}
	#endregion

	void _Fire(int n)
	{
		if (null != cbEvents[n])
		{
			cbEvents[n]();
		}
	}

	//! 대상 슬롯 처리
	void _Hit()
	{
		if (null == slot)
		{
			return;
		}

		// 발사체가 대신 날아가서 처리
		if (false == string.IsNullOrEmpty(bullet))
		{
			PFXBullet fxBullet = PFXBullet.Create(bullet, tmCache.parent, slot, value);
			fxBullet.hit = hit;
			fxBullet.aniTrigger = aniTrigger;
			slot = null;
			return;
		}

		PBlockSlot target = slot;
		_ReleaseSlot();
		Apply(target, hit, value);
	}

	void _ReleaseSlot()
	{
		if (null == slot)
		{
			return;
		}

		if (0 < slot.wait)
		{
			slot.wait--;
		}
		slot = null;
	}

	//! 슬롯의 블럭 처리
	public static void Apply(PBlockSlot target, E_HIT eHit, int nValue)
	{
		if (null == target || null == target.item)
		{
			return;
		}

		PBlockItem item = target.item;
		switch (eHit)
		{
		case E_HIT.Change:
			if (0 != nValue)
			{
				GSingletonMono<PBlockManager>.Inst.ChangeItem(item, (PMapData.E_TYPE)nValue, item.value);
			}
			break;

		case E_HIT.Delete:
			target.DeleteItem(item.value, false, false);
			break;

		case E_HIT.Zombie:
			switch ((PBlockItem.E_ATTACK)nValue)
			{
			// 얼음으로 만든다
			case PBlockItem.E_ATTACK.Ice:
				if (PBlockItem.E_TYPE.Monser != item.type && false == item.isIce)
				{
					GSingletonMono<PBlockManager>.Inst.ChangeItem(item, PMapData.E_TYPE.ICE, 0);
				}
				break;

			// 감염 : 좀비로 변하기 시작
			case PBlockItem.E_ATTACK.Change:
				if (PBlockItem.E_TYPE.Monser != item.type && null == item.changeProgress)
				{
					PBlockChangeProgress.Create(item);
				}
				break;

			// 좀비 체력 회복
			case PBlockItem.E_ATTACK.Heal:
				if (PBlockItem.E_TYPE.Monser == item.type)
				{
					item.hp = item.maxHP;
				}
				break;
			}
			break;
		}
	}

	//! 이펙트 생성
	public static PFXAnimation Create(string path, Transform tmParent, PBlockSlot slot = null, int nValue = 0)
	{
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(path, tmParent);
		PFXAnimation fx = go.GetComponent<PFXAnimation>();
		if (null == fx)
		{
			fx = go.AddComponent<PFXAnimation>();
		}

		fx.Init(slot, nValue);
		return fx;
	}

	protected void Init(PBlockSlot target, int nValue)
	{
		for (int i = 0; i < cbEvents.Length; ++i)
		{
			cbEvents[i] = null;
		}

		aniTrigger = string.Empty;
		bullet = string.Empty;
		slot = target;
		value = nValue;
	}
};//class PFXAnimation : MonoBehaviour
