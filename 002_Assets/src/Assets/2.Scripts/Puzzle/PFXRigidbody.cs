using UnityEngine;

//------------------------------------------------------------------------
// 튕겨 나가며 떨어지는 이펙트 : 켜져 있는 동안 떨어지고, deleteTime 이 지나면 스스로 사라진다.
// (좀비 블럭은 꺼 둔 채로 붙어 있다가 죽을 때 켜진다)
//------------------------------------------------------------------------
public class PFXRigidbody : MonoBehaviour
{
	public const float GRAVITY = 2000.0f;

	//! 제거 시간
	public float deleteTime = 2.0f;

	float m_fTime;
	Vector3 m_vVelocity;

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

	void OnEnable()
	{
		m_fTime = 0.0f;
		m_vVelocity = new Vector3(Random.Range(-200.0f, 200.0f), Random.Range(400.0f, 700.0f), 0.0f);
	}

	void Update()
	{
		float dt = Time.deltaTime;

		m_fTime += dt;
		m_vVelocity.y -= GRAVITY * dt;
		tmCache.localPosition += m_vVelocity * dt;

		if (deleteTime <= m_fTime)
		{
			enabled = false;
			GSingletonMono<GPoolManager>.Inst.Delete(gameObject);
		}
	}

	//! 생성
	public static PFXRigidbody Create(string path, Transform tmParent, float fDeleteTime)
	{
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(path, tmParent);
		PFXRigidbody fx = go.GetComponent<PFXRigidbody>();
		if (null == fx)
		{
			fx = go.AddComponent<PFXRigidbody>();
		}

		fx.deleteTime = fDeleteTime;
		fx.enabled = false;
		fx.enabled = true;
		return fx;
	}
};//class PFXRigidbody : MonoBehaviour
