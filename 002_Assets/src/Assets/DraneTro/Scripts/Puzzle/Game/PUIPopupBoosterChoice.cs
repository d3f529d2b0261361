/*
 * A popup that collects board targets for the chosen booster and then spends it. Assigning type
 * sets the hint text. Assigning slotSelect uses the item at once, except for a position swap,
 * which stores a first slot and waits for a second. _UseItem moves play into the item-use state,
 * consumes the booster, refreshes the item slot that opened the popup, and plays the hide
 * animation, whose end event deactivates the popup. Awake gathers the effect start and end points
 * that GetStartPos and GetEndPos pick from at random.
 */
using UnityEngine;

public class PUIPopupBoosterChoice : PUIBase
{
	public UILabel uiLabelDesc;

	PUIItemSlot m_uiItemSlot;
	public PUIItemSlot uiItemSlot {
		get { return m_uiItemSlot; }
		set { m_uiItemSlot = value; }
	}

	PItemManager.E_TYPE m_eType;
	public PItemManager.E_TYPE type {
		get { return m_eType; }
		set
		{
			// Clears the warp effect of a half-chosen swap before the booster changes.
			_ResetFX();

			m_eType = value;
			if (m_eType == PItemManager.E_TYPE.ChangePos)
				uiLabelDesc.text = Localization.Get("BC_twopet", true);
			else
				uiLabelDesc.text = Localization.Get("BC_onepet", true);
		}
	}

	PBlockSlot m_slotSelect;
	PBlockSlot m_slotChange;

	Animator m_animator;
	public Animator animator {
		get
		{
			if (null == m_animator)
				m_animator = GetComponentInChildren<Animator>();
			return m_animator;
		}
	}
	PAnimationEvent m_aniEvent;
	public PAnimationEvent aniEvent {
		get
		{
			if (null == m_aniEvent)
			{
				m_aniEvent = GetComponentInChildren<PAnimationEvent>();
				// The first access wires the animation end callback, so the null check in
				// OnClickClose also makes the popup deactivate once the hide animation ends.
				m_aniEvent.cbEnd = OnEndAnimation;
			}
			return m_aniEvent;
		}
	}

	Transform[] m_tmFXStartPos;
	Transform[] m_tmFXEndPos;

	public PBlockSlot slotSelect 
	{
		get { return m_slotSelect; }
		set
		{
			if (type != PItemManager.E_TYPE.ChangePos)
			{
				m_slotSelect = value;
				_UseItem();
			}
			else
			{
				// A position swap needs two slots: the first is held with its warp effect on, and
				// the second triggers the use.
				if (null == m_slotSelect)
				{
					m_slotSelect = value;
					m_slotSelect.fxWarp = true;
				}
				else
				{
					m_slotChange = value;
					m_slotChange.fxWarp = true;
					_UseItem();
				}
			}
		}
	}
	public PBlockSlot slotChange { get { return m_slotChange; } }
		
	public override void Awake()
	{
		base.Awake();

		// The effect points are read once from fixed HUD paths, and every child of each holder is
		// a candidate.
		Transform tmParent = GameObject.Find("Panel (HUD)/Fx-Booster/Booster-0 (Start)").transform;
		m_tmFXStartPos = new Transform[tmParent.childCount];
		for (int i = 0; i < m_tmFXStartPos.Length; ++i)
			m_tmFXStartPos[i] = tmParent.GetChild(i);

		tmParent = GameObject.Find("Panel (HUD)/Fx-Booster/Booster-0 (Fin)").transform;
		m_tmFXEndPos = new Transform[tmParent.childCount];
		for (int i = 0; i < m_tmFXEndPos.Length; ++i)
			m_tmFXEndPos[i] = tmParent.GetChild(i);		
	}

	#region MonoBehaviour
	public override void OnEnable()
	{
		base.OnEnable();

		// Each opening starts with no slots chosen.
		m_slotSelect = null;
		m_slotChange = null;
		// While open, OnClickClose is the escape action; OnDisable removes it.
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClickClose");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	#endregion


	#region Input

	public void OnClickClose()
	{
		if (null != aniEvent)
			animator.SetTrigger("Booster Guide Hide");
		_ResetFX();
	}
	#endregion

	public Transform GetStartPos()
	{
		// The integer Random.Range excludes its upper bound, so n stays within the child indices,
		// for example 0 to 2 for three children.
		int n = Random.Range(0, m_tmFXStartPos.Length);
		return m_tmFXStartPos[n];
	}

	public Transform GetEndPos()
	{
		int n = Random.Range(0, m_tmFXEndPos.Length);
		return m_tmFXEndPos[n];
	}

	#region Logic

	void OnEndAnimation()
	{
		gameObject.SetActive(false);
	}

	void _UseItem()
	{
		// Returns early while an item is already in use, so a further selection does not consume
		// another booster.
		if (GSingletonMono<PPlayManager>.Inst.state == PPlayManager.E_STATE.UseItem)
			return;

		GSingletonMono<PPlayManager>.Inst.state = PPlayManager.E_STATE.UseItem;

		GSingletonMono<PItemManager>.Inst.Use(type);
		uiItemSlot.UpdateAmount();
		OnClickClose();
	}

	void _ResetFX()
	{
		// Only a lone first swap slot loses its warp effect. Once both slots are chosen, the use
		// has already begun and both effects stay on.
		if (null != m_slotSelect && null == m_slotChange)
			m_slotSelect.fxWarp = false;
	}
	#endregion
}
