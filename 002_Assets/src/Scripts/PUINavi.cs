/*
 * Wraps a navigator prefab loaded from Resources, lazily caching its child Animator and transform
 * and turning motion changes into animator triggers.
 */
using UnityEngine;
public class PUINavi : PUIBase {
	public enum E_MOTION {
		MoveLeft,
		MoveRight,
		Arrived,

		Total
	}

	Animator m_animator = null;
	Transform m_tmCache = null;
	/// <summary>
	/// Starts at Total so the first real motion always differs and fires its trigger.
	/// </summary>
	E_MOTION m_eMotion = E_MOTION.Total;

	public int nowStageIndex { get; set; }

	public Animator animator {
		get {
			if(null == m_animator)
				m_animator = GetComponentInChildren<Animator>();
			return m_animator;
		}
	}

	public E_MOTION motion {
		set {
			// Setting the current motion again fires no trigger; Total is stored but triggers
			// nothing.
			if(m_eMotion != value) {
				m_eMotion = value;
				switch(value) {
					case E_MOTION.MoveLeft: animator.SetTrigger("Navi Move (Left)"); break;
					case E_MOTION.MoveRight: animator.SetTrigger("Navi Move (Right)"); break;
					case E_MOTION.Arrived: animator.SetTrigger("Navi Arrived"); break;
				}
			}
		}
	}

	public Transform tmCache {
		get {
			if(null == m_tmCache)
				m_tmCache = transform;
			return m_tmCache;
		}
	}

	//---
	public static PUINavi Create() {
		GameObject goNavi = Object.Instantiate(Resources.Load("Prefabs/Worldmap/Navi")) as GameObject;
		return goNavi.AddComponent<PUINavi>();
	}
}
