/*
 * Runs one level of a match-3 board as a coroutine state machine. Each E_STATE value has a private
 * On…State coroutine that does its work, writes the next value into m_eState and calls _NextState,
 * which looks up the next handler by name and starts it. Input callbacks and outside calls such as
 * ChangeBlockState only change fields and the state; coroutines that poll m_eState, such as the
 * Idle handler, pick up the change. Slots travel through shared lists: m_listCheck holds slots to
 * scan or refill, m_listMatch holds slots to clear, and special-block coroutines add their blast
 * area to m_listCheck and register in m_hashCoroutine so BlockDelete can wait for them. A normal
 * move runs Idle, BlockDragBegin, then BlockCheck, BlockDelete and BlockMoving in a loop until
 * nothing matches, and ClearCheck then spends the turn and picks Idle, Success or Failure.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;



/// <summary>
/// Singleton component reached through GSingletonMono; Init or Reset must run after PBlockManager
/// has a map, because Init reads map.limit and the mission arrays from it.
/// </summary>
public class PPlayManager : GSingletonMono<PPlayManager>
{
	/// <summary>
	/// States of the play loop. Every value except Total needs a private instance coroutine named
	/// On&lt;Value&gt;State, because _NextState finds handlers by that name; Total is the value
	/// before Init and has no handler.
	/// </summary>
	public enum E_STATE
	{
		Start,
		Idle,
		BlockDragBegin,
		BlockDragEnd,
		BlockCheck,
		BlockDelete,
		BlockMoving,
		ClearCheck,
		Success,
		Failure,
		UseItem,

		Total
	}

	/// <summary>
	/// A special block waiting to be created once deletions finish: listSlot starts with the slot
	/// the match search began from and continues with the matched slots, eSpecial is the kind and
	/// nValue the item value handed to the new block.
	/// </summary>
	public struct S_Special
	{
		public List<PBlockSlot>		listSlot;
		public PBlockItem.E_SPECIAL	eSpecial;
		public int					nValue;
	}


	/// <summary>
	/// Starts at Total so nothing counts as Idle before Init; the public setter does not call
	/// _NextState, so writing it only takes effect where a running handler polls the state.
	/// </summary>
	private PPlayManager.E_STATE m_eState = PPlayManager.E_STATE.Total;
	public PPlayManager.E_STATE state
	{
		get { return m_eState; }
		set { m_eState = value; }
	}

	/// <summary>
	/// m_slotSelect is the slot pressed in Idle and m_slotDrag the neighbour it is swapped with;
	/// both stay set from the swap until BlockDelete or the swap-back clears them, and BlockCheck
	/// reads "both set" as "this pass follows a player swap".
	/// </summary>
	private PBlockSlot																								m_slotSelect = null;
	private PBlockSlot																								m_slotDrag = null;

	/// <summary>
	/// Slots whose items changed and must be scanned, refilled or moved; special blasts append
	/// their ranges to it and BlockCheck clears it after scanning.
	/// </summary>
	private List<PBlockSlot>																						m_listCheck			= new List<PBlockSlot>();
	private List<PBlockSlot>																						m_listMatch			= new List<PBlockSlot>();
	/// <summary>
	/// Slots deleted while a match animation still runs; _EndAnimationMatchItem waits until each
	/// has lost its item.
	/// </summary>
	private List<PBlockSlot>																						m_listMatchAni		= new List<PBlockSlot>();
	/// <summary>
	/// Slots already hit by DeleteNearBlock in this deletion pass, so each neighbour is hit at most
	/// once; they are moved into m_listCheck at the end of BlockDelete.
	/// </summary>
	private List<PBlockSlot>																						m_listDeleteNear	= new List<PBlockSlot>();
	/// <summary>
	/// Special blocks to spawn after the current deletions, filled by _AddSpecialData and consumed
	/// by BlockDelete.
	/// </summary>
	private List<PPlayManager.S_Special>																			m_listSpecial		= new List<PPlayManager.S_Special>();
	/// <summary>
	/// Seed bottles that scatter seeds at the end of BlockDelete.
	/// </summary>
	private List<PBlockSlot>																						m_listSeedBottle	= new List<PBlockSlot>();

	private GCryptValue<int>																						m_cvMoveLimit		= null;
	/// <summary>
	/// Moves left; the setter forwards the new count to the moves HUD only when the value actually
	/// changes.
	/// </summary>
	public int moveLimit
	{
		get
		{
			if(null == m_cvMoveLimit)	{ m_cvMoveLimit = new GCryptValue<int>(); }

			return m_cvMoveLimit.value;
		}
		set
		{
			if(null == m_cvMoveLimit)	{ m_cvMoveLimit = new GCryptValue<int>(); }

			if(m_cvMoveLimit.value != value)
			{
				m_cvMoveLimit.value = value;
				GSingletonMono<PUIManager>.Inst.hudMoves.SetMoves(value);
			}
		}
	}

	private GCryptValue<int>																						m_cvCombo = null;
	/// <summary>
	/// Number of cascades in the current move: reset to 0 in Idle and raised in BlockCheck only for
	/// passes without a pending swap.
	/// </summary>
	public int combo
	{
		get
		{
			if(null == m_cvCombo)	{ m_cvCombo = new GCryptValue<int>(); }

			return m_cvCombo.value;
		}
		set
		{
			if(null == m_cvCombo)	{ m_cvCombo = new GCryptValue<int>(); }

			if(m_cvCombo.value != value)	{ m_cvCombo.value = value; }
		}
	}

	private GCryptValue<int>																						m_cvScore = null;
	/// <summary>
	/// Like moveLimit, the HUD is told only on a change, which is why Init writes -1 before 0.
	/// </summary>
	public int score
	{
		get
		{
			if(null == m_cvScore)	{ m_cvScore = new GCryptValue<int>(); }

			return m_cvScore.value;
		}
		set
		{
			if(null == m_cvScore)	{ m_cvScore = new GCryptValue<int>(); }

			if(m_cvScore.value != value)
			{
				m_cvScore.value = value;
				GSingletonMono<PUIManager>.Inst.hudMoves.SetScore(value);
			}
		}
	}

	/// <summary>
	/// Remaining count for each of the three mission slots; Init fills them from the map (0 for
	/// EMission.NONE) and _IsCompleteMission treats all of them at 0 or below as done.
	/// </summary>
	private GCryptValue<int>[]																						m_cvMissionCnt	= new GCryptValue<int> [3];
	/// <summary>
	/// Running special-block coroutines keyed by m_nCoroutineIndex; each removes its own key when
	/// it ends, and BlockDelete waits until the dictionary is empty.
	/// </summary>
	private Dictionary<int, Coroutine>																				m_hashCoroutine	= new Dictionary<int, Coroutine>();
	/// <summary>
	/// Slots with an arrow pet still in flight; BlockDelete waits until RemoveArrowPet has taken
	/// all of them out.
	/// </summary>
	private List<PBlockSlot>																						m_listSlotArrow	= new List<PBlockSlot>();

	/// <summary>
	/// Handle of the hint loop; OnHint sets it back to null on exit, and OnIdleState waits for that
	/// before dispatching the next state.
	/// </summary>
	private Coroutine																								m_coroutineHint			= null;
	/// <summary>
	/// Only ever increases, so each special coroutine gets a fresh key.
	/// </summary>
	private int																										m_nCoroutineIndex		= 0;
	/// <summary>
	/// Pause between deletions in BlockDelete; set after a unicorn is swapped with another special.
	/// </summary>
	private float																									m_fDeleteDelay			= 0f;
	/// <summary>
	/// True from a player swap until the next ClearCheck, which then spends a move and runs the
	/// turn-based board updates.
	/// </summary>
	private bool																									m_IsUpdateTurn			= false;
	private GCryptValue<bool>																						m_cvSuccess				= null;
	/// <summary>
	/// Set when the bonus phase starts in OnSuccessState; from then on ClearCheck routes back to
	/// Success instead of Idle.
	/// </summary>
	public bool success
	{
		get
		{
			if(null == m_cvSuccess)	{ m_cvSuccess = new GCryptValue<bool>(); }

			return m_cvSuccess.value;
		}
		set
		{
			if(null == m_cvSuccess)	{ m_cvSuccess = new GCryptValue<bool>(); }

			m_cvSuccess.value = value;
		}
	}

	/// <summary>
	/// m_IsFailure holds an out-of-moves failure until the board stops cascading; m_IsCheckMoving
	/// makes BlockCheck go to BlockMoving even when nothing matched.
	/// </summary>
	private bool													m_IsFailure				= false;
	private bool													m_IsCheckMoving			= false;
	/// <summary>
	/// Special slots still to be fired one by one during the success phase.
	/// </summary>
	private List<PBlockSlot>										m_listSuccess			= new List<PBlockSlot>();
	private bool													m_IsEnablePopupZombie	= true;
	public bool isMovesAds = true;

	/// <summary>
	/// Resets the board, the random skills and the mission HUD, then rebuilds play state through
	/// Init.
	/// </summary>
	public void Reset()
	{
		GSingletonMono<PBlockManager>.Inst.Reset();
		GSingletonMono<PRandomSkillManager>.Inst.Reset();
		GSingletonMono<PUIManager>.Inst.hudMission.Init();

		Init();
	}

	public void Init()
	{
		// Release stops every coroutine of this component, including a running state handler, so
		// no old handler keeps calling _NextState after the restart.
		Release();

		this.m_slotSelect										= null;
		this.m_slotDrag											= null;
		this.success											= false;
		this.m_IsFailure										= false;
		this.m_IsEnablePopupZombie								= true;
		// The score setter notifies the HUD only on a change, so passing through -1 makes the HUD
		// show 0 even when the score already was 0.
		this.score												= -1;
		this.score												= 0;
		this.combo												= 0;
		this.moveLimit											= GSingletonMono<PBlockManager>.Inst.map.limit;

		// Walks the three counters and reads the map's mission arrays at the same index, so those
		// arrays need at least three entries.
		for(int i=0, iMax=m_cvMissionCnt.Length; i<iMax; i++)
		{
			if(null == m_cvMissionCnt[i])	{ m_cvMissionCnt[i] = new GCryptValue<int>(); }

			if(EMission.NONE == GSingletonMono<PBlockManager>.Inst.map.missionType[i])	{ m_cvMissionCnt[i].value = 0; }
			else																		{ m_cvMissionCnt[i].value = GSingletonMono<PBlockManager>.Inst.map.missionCnt[i]; }
		}

		// Dispatching Start here begins the whole state chain.
		this.m_eState = PPlayManager.E_STATE.Start;
		_NextState();
	}

	/// <summary>
	/// Decrements every mission slot of the given type whose count is still positive and sends the
	/// new count to the HUD; counts stop at 0, and a type listed in two slots lowers both.
	/// </summary>
	public void UpdateMission(EMission eMission)
	{
		for(int i=0, iMax=GSingletonMono<PBlockManager>.Inst.map.missionType.Length; i<iMax; i++)
		{
			if(eMission == GSingletonMono<PBlockManager>.Inst.map.missionType[i] && 0 < m_cvMissionCnt[i].value)
			{
				m_cvMissionCnt[i].value--;
				GSingletonMono<PUIManager>.Inst.hudMission.Complete(i, m_cvMissionCnt[i].value);
			}
		}
	}

	/// <summary>
	/// Empties the per-pass lists and stops all coroutines of this component, state handlers and
	/// effects alike.
	/// </summary>
	public void Release()
	{
		m_listCheck.Clear();
		m_listMatch.Clear();
		m_listMatchAni.Clear();
		m_listDeleteNear.Clear();
		m_listSpecial.Clear();
		m_hashCoroutine.Clear();
		m_listSuccess.Clear();
		base.StopAllCoroutines();

		m_coroutineHint			= null;
		m_IsCheckMoving			= false;
	}

	/// <summary>
	/// Queues a slot for scanning without duplicates and switches to BlockCheck without starting
	/// it; the handler currently waiting on m_eState, such as OnIdleState, dispatches it.
	/// </summary>
	public void ChangeBlockState(PBlockSlot blockSlot)
	{
		if(false == m_listCheck.Contains(blockSlot))	{ m_listCheck.Add(blockSlot); }
		this.m_eState = PPlayManager.E_STATE.BlockCheck;
	}

	/// <summary>
	/// Hits the item at (x, y) once per deletion pass: missing slots, slots already queued in
	/// m_listCheck and slots already hit are skipped, and the hit slot is queued for checking at
	/// the end of BlockDelete.
	/// </summary>
	public void DeleteNearBlock(int x, int y)
	{
		PBlockSlot targetSlot = GSingletonMono<PBlockManager>.Inst.FindSlot(x, y);
		if(null == targetSlot || false != m_listCheck.Contains(targetSlot) || false != m_listDeleteNear.Contains(targetSlot))	{ return; }
		targetSlot.DeleteItem(0, false, true);
		m_listDeleteNear.Add(targetSlot);
	}

	/// <summary>
	/// Returns true, and forgets the list, only once every slot in m_listMatchAni has lost its
	/// item; an empty list counts as finished.
	/// </summary>
	private bool _EndAnimationMatchItem()
	{
		for(int i=0, iMax=m_listMatchAni.Count; i<iMax; i++)
		{
			if(null != m_listMatchAni[i].item)	{ return false; }
		}

		m_listMatchAni.Clear();
		return true;
	}

	/// <summary>
	/// Normal and Total produce nothing. The origin slot goes first, then each slot the match
	/// search appended from index nOffset on, without duplicates: if m_listMatch grew from 4 to 8
	/// entries, nOffset is 4 and indices 4 to 7 follow the origin.
	/// </summary>
	private void _AddSpecialData(int x, int y, PBlockItem.E_SPECIAL eSpecial, int nValue, List<PBlockSlot> listMatch, int nOffset)
	{
		if(PBlockItem.E_SPECIAL.Normal == eSpecial || PBlockItem.E_SPECIAL.Total == eSpecial)	{ return; }

		PPlayManager.S_Special special							= new PPlayManager.S_Special();
		special.eSpecial										= eSpecial;
		special.nValue											= nValue;
		special.listSlot										= new List<PBlockSlot>();
		special.listSlot.Add(GSingletonMono<PBlockManager>.Inst.FindSlot(x, y));
		for(int i=nOffset, iMax=listMatch.Count; i<iMax; i++)
		{
			if(false == special.listSlot.Contains(listMatch[i]))	{ special.listSlot.Add(listMatch[i]); }
		}

		m_listSpecial.Add(special);
	}

	/// <summary>
	/// All counters at 0 or below means every mission is done; unused mission slots were set to 0
	/// in Init.
	/// </summary>
	private bool _IsCompleteMission()
	{
		for(int i=0; i<m_cvMissionCnt.Length; i++)
		{
			if(0 < m_cvMissionCnt[i].value)	{ return false; }
		}

		return true;
	}

	/// <summary>
	/// Ignored outside Idle; a press stores the item's slot and a release clears it.
	/// </summary>
	public void OnPressItem(PBlockItem item, bool isDown)
	{
		if(PPlayManager.E_STATE.Idle != m_eState)	{ return; }

		if(isDown)	{ this.m_slotSelect = item.slot; }
		else		{ this.m_slotSelect = null; }
	}

	/// <summary>
	/// Picks the neighbour along the drag's larger axis, with a tie counting as horizontal; a
	/// positive drag.y lowers the row index. E.g. a drag of (0.3, -2) from slot (4, 4) is vertical
	/// with negative y, so it targets (4, 5).
	/// </summary>
	public void OnDragItem(PBlockItem item, Vector2 drag)
	{
		if(PPlayManager.E_STATE.Idle != m_eState)	{ return; }
		if(null == m_slotSelect)					{ this.m_slotSelect = null; return; }

		int	x			= m_slotSelect.x;
		int	y			= m_slotSelect.y;

		if(Mathf.Abs(drag.x) < Mathf.Abs(drag.y))
		{
			if(0f < drag.y)	{ y -= 1; }
			else			{ y += 1; }
		}
		else
		{
			if(0f < drag.x)	{ x += 1; }
			else			{ x -= 1; }
		}

		// The swap begins only when GetEnableSwapItem returns a slot; OnIdleState sees the new
		// state and dispatches it.
		this.m_slotDrag										= GSingletonMono<PBlockManager>.Inst.GetEnableSwapItem(m_slotSelect.x, m_slotSelect.y, x, y);
		if(null != m_slotDrag)								{ m_eState = PPlayManager.E_STATE.BlockDragBegin; }
	}

	/// <summary>
	/// Registers a slot whose arrow pet is in flight; null is ignored.
	/// </summary>
	public void AddArrowPet(PBlockSlot slot)
	{
		if(null == slot)		{ return; }
		m_listSlotArrow.Add(slot);
	}

	public void RemoveArrowPet(PBlockSlot slot)
	{
		if(null == slot)		{ return; }
		// A slot left empty is queued so the board refills it.
		if(null == slot.item && false == m_listCheck.Contains(slot))	{ m_listCheck.Add(slot); }
		m_listSlotArrow.Remove(slot);
	}

	/// <summary>
	/// Duplicates are ignored, so a bottle scatters seeds once per BlockDelete pass.
	/// </summary>
	public void AddSeedBottle(PBlockSlot slot)
	{
		if(false == m_listSeedBottle.Contains(slot))
		{
			Debug.Log(string.Format("AddSeedBottle slot x={0} y={1}", slot.x, slot.y));
			m_listSeedBottle.Add(slot);
		}
	}

	/// <summary>
	/// Cycles hint animations while the state stays Idle: after HINT_START_DELAY it plays the Hint
	/// motion on each slot of the chosen hint, holds for HINT_WAIT_DELAY, stops the motion and
	/// starts over. A hint with a slot that lost its item is dropped and another is picked at
	/// random; the loop ends when none remain or the state leaves Idle.
	/// </summary>
	private System.Collections.IEnumerator OnHint(List<List<PBlockSlot>> listHints)
	{
		float fTime		= 0f;
		// listHints is not empty here, because OnIdleState starts this loop only when hints exist.
		int nSel		= Random.Range(0, listHints.Count);

		while(PPlayManager.E_STATE.Idle == m_eState)
		{
			List<PBlockSlot> listHint = listHints[nSel];

			fTime = 0f;
			while(PPlayManager.E_STATE.Idle == m_eState)
			{
				fTime = fTime + Time.deltaTime;
				if(PConfig.HINT_START_DELAY		<= fTime)
				{
					for(int i=0, iMax=listHint.Count; i<iMax; i++)
					{
						// Items earlier in this hint have already started the Hint motion; the
						// HintStop pass below still reaches them because listHint keeps pointing
						// at the dropped list.
						if(null == listHint[i].item)
						{
							listHints.RemoveAt(nSel);
							nSel = Random.Range(0, listHints.Count);
							break;
						}
						else	{ listHint[i].item.motion = PBlockItem.E_MOTION.Hint; }
					}
					break;
				}
				yield return null;
			}

			fTime = 0f;
			while(PPlayManager.E_STATE.Idle == m_eState)
			{
				fTime = fTime + Time.deltaTime;
				if(PConfig.HINT_WAIT_DELAY		<= fTime)	{ break; }
				yield return null;
			}

			for(int i=0, iMax=listHint.Count; i<iMax; i++)	{ if(null != listHint[i].item)	{ listHint[i].item.motion = PBlockItem.E_MOTION.HintStop; } }

			// After the last hint is dropped, Random.Range returned 0 on the empty list, so the
			// loop must end here before listHints[nSel] is read again.
			if(0 == listHints.Count)	{ break; }

			fTime = 0f;
		}

		// Clearing the handle lets OnIdleState finish its wait.
		m_coroutineHint = null;
	}

	/// <summary>
	/// Fires a special item at most once: null slots, empty slots and items whose
	/// enableSpecialDelete is already false are ignored, and the flag is cleared before the effect
	/// starts. A zero nValue falls back to the item's own value when that is not zero.
	/// </summary>
	public void DeleteSpcialBlock(PBlockSlot slot, int nValue, PBlockItem.E_SPECIAL eSpecial, bool IsBomb)
	{
		if(null == slot || null == slot.item || false == slot.item.enableSpecialDelete)	{ return; }
		if(0 == nValue)	{ if(0 != slot.item.value)	{ nValue = slot.item.value; } }

		slot.item.enableSpecialDelete = false;
		_StartCoroutineSpecialBlock(slot, nValue, eSpecial, IsBomb);
	}

	/// <summary>
	/// Starts the coroutine for the kind and registers it under a new key. StartCoroutine runs the
	/// coroutine up to its first yield before returning, so the blast range is already in
	/// m_listCheck when Add runs, and since every one of these yields before removing its key, the
	/// removal never comes before the Add. IsBomb selects the combined-swap variants; Unicorn
	/// exists only without it, and other kinds start nothing.
	/// </summary>
	private void _StartCoroutineSpecialBlock(PBlockSlot slot, int nValue, PBlockItem.E_SPECIAL eSpecial, bool IsBomb)
	{
		if(true == IsBomb)
		{
			switch(eSpecial)
			{
			case PBlockItem.E_SPECIAL.Horz:		m_nCoroutineIndex++;		m_hashCoroutine.Add(m_nCoroutineIndex, base.StartCoroutine(OnHorzBombDeleteBlock(slot, nValue, m_nCoroutineIndex)));		break;
			case PBlockItem.E_SPECIAL.Vert:		m_nCoroutineIndex++;		m_hashCoroutine.Add(m_nCoroutineIndex, base.StartCoroutine(OnVertBombDeleteBlock(slot, nValue, m_nCoroutineIndex)));		break;
			case PBlockItem.E_SPECIAL.Bomb:		m_nCoroutineIndex++;		m_hashCoroutine.Add(m_nCoroutineIndex, base.StartCoroutine(OnBombBombDeleteBlock(slot, nValue, m_nCoroutineIndex)));		break;
			}
		}
		else
		{
			switch(eSpecial)
			{
			case PBlockItem.E_SPECIAL.Horz:		m_nCoroutineIndex++;		m_hashCoroutine.Add(m_nCoroutineIndex, base.StartCoroutine(OnHorzDeleteBlock(slot, nValue, m_nCoroutineIndex)));		break;
			case PBlockItem.E_SPECIAL.Vert:		m_nCoroutineIndex++;		m_hashCoroutine.Add(m_nCoroutineIndex, base.StartCoroutine(OnVertDeleteBlock(slot, nValue, m_nCoroutineIndex)));		break;
			case PBlockItem.E_SPECIAL.Bomb:		m_nCoroutineIndex++;		m_hashCoroutine.Add(m_nCoroutineIndex, base.StartCoroutine(OnBombDeleteBlock(slot, nValue, m_nCoroutineIndex)));		break;
			case PBlockItem.E_SPECIAL.Unicorn:	m_nCoroutineIndex++;		m_hashCoroutine.Add(m_nCoroutineIndex, base.StartCoroutine(OnUnicornDeleteBlock(slot, nValue, m_nCoroutineIndex)));	break;
			}
		}
	}

	/// <summary>
	/// Clears the source's row. Slots are appended to m_listCheck outward from the source, so
	/// indices nBegin to nEnd-1 are this blast's own range, deleted one by one with
	/// ROCKET_DELETE_DELAY between them; the coroutine then waits until every deleted item's
	/// aniMatch is false.
	/// </summary>
	private System.Collections.IEnumerator OnHorzDeleteBlock(PBlockSlot slotSrc, int nValue, int nCoroutinIndex)
	{
		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Pet (Rocket)");
		List<PBlockItem>	listAniItem	= new List<PBlockItem>();
		int					nBegin		= m_listCheck.Count;
		int					x			= slotSrc.x;
		int					y			= slotSrc.y;

		// The source item's current value replaces the argument while the item still exists.
		nValue = (null != slotSrc.item) ? slotSrc.item.value : nValue;

		PFXAnimation.Create(string.Format("Prefabs/Fx/Block/Rocket/Fx-Block-{0}-Hor", nValue), slotSrc.tmCache, null);

		for(int i=0; i<GSingletonMono<PBlockManager>.Inst.map.width; i++)
		{
			// At i = 0 both x1 and x2 equal x, so the source is added once and the duplicate check
			// skips it the second time.
			int x1 = x + i;
			int x2 = x - i;

			if(GSingletonMono<PBlockManager>.Inst.map.width > x1)
			{
				PBlockSlot slot1 = GSingletonMono<PBlockManager>.Inst.FindSlot(x1, y);
				if(null != slot1 && false == m_listCheck.Contains(slot1))	 { m_listCheck.Add(slot1); }
			}

			if(0 <= x2)
			{
				PBlockSlot slot2 = GSingletonMono<PBlockManager>.Inst.FindSlot(x2, y);
				if(null != slot2 && false == m_listCheck.Contains(slot2))	 { m_listCheck.Add(slot2); }
			}
		}
		int	nEnd		= m_listCheck.Count;

		yield return null;

		// Only newly queued slots score: n slots at combo c give n times SCORE_BLOCK_NORMAL plus
		// the ceiling of that amount times c times SCORE_COMBO_RATE, so at combo 0 there is no
		// bonus.
		int nScore = (nEnd - nBegin) * PConfig.SCORE_BLOCK_NORMAL;
		nScore += Mathf.CeilToInt(nScore * (this.combo * PConfig.SCORE_COMBO_RATE));
		this.score += nScore;
		PFXScore.Create(slotSrc.tmCache, nScore);

		// The second bound keeps the index inside m_listCheck if the list was cleared or shortened
		// during the waits.
		for(int i=nBegin; (i<nEnd && i<m_listCheck.Count); i++)
		{
			if(true == m_listCheck[i].DeleteItem(nValue, false, false))	{ listAniItem.Add(m_listCheck[i].item); }
			yield return new WaitForSeconds(PConfig.ROCKET_DELETE_DELAY);
		}

		while(0 < listAniItem.Count)
		{
			if(false == listAniItem[0].aniMatch)	{ listAniItem.RemoveAt(0); }
			else													{ yield return null; }
		}

		// Removing the key lets BlockDelete move on once all blasts are done.
		if(0 <= nCoroutinIndex)	{ m_hashCoroutine.Remove(nCoroutinIndex); }
	}

	/// <summary>
	/// Rocket combined with a bomb: clears three rows (the source row and one on each side) in the
	/// same outward order. Here nValue is used as passed, and the loop pauses only when the
	/// absolute index i is a multiple of 3, so the pause pattern shifts with nBegin.
	/// </summary>
	private System.Collections.IEnumerator OnHorzBombDeleteBlock(PBlockSlot slotSrc, int nValue, int nCoroutinIndex)
	{
		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Pet (Rocket Bomb)");
		List<PBlockItem>	listAniItem	= new List<PBlockItem>();
		int					nBegin		= m_listCheck.Count;
		int					x			= slotSrc.x;

		PFXAnimation.Create(string.Format("Prefabs/Fx/Block/Bomb_Rocket/Fx-Block-{0}-HorB", nValue), slotSrc.tmCache, null);

		for(int i=0; i<GSingletonMono<PBlockManager>.Inst.map.width; i++)
		{
			for(int nOffset = -1; nOffset <= 1; nOffset++)
			{
				int x1 = x + i;
				int x2 = x - i;

				if(GSingletonMono<PBlockManager>.Inst.map.width > x1)
				{
					PBlockSlot slot1 = GSingletonMono<PBlockManager>.Inst.FindSlot(x1, slotSrc.y + nOffset);
					if(null != slot1 && false == m_listCheck.Contains(slot1))	 { m_listCheck.Add(slot1); }
				}

				if(0 <= x2)
				{
					PBlockSlot slot2 = GSingletonMono<PBlockManager>.Inst.FindSlot(x2, slotSrc.y + nOffset);
					if(null != slot2 && false == m_listCheck.Contains(slot2))	 { m_listCheck.Add(slot2); }
				}
			}
		}
		int	nEnd		= m_listCheck.Count;

		yield return null;

		int nScore = (nEnd - nBegin) * PConfig.SCORE_BLOCK_NORMAL;
		nScore += Mathf.CeilToInt(nScore * (this.combo * PConfig.SCORE_COMBO_RATE));
		this.score += nScore;
		PFXScore.Create(slotSrc.tmCache, nScore);

		for(int i=nBegin; i<nEnd; i++)
		{
			if(true == m_listCheck[i].DeleteItem(nValue, false, false))
				listAniItem.Add(m_listCheck[i].item);
			if(0 == i%3)
				yield return new WaitForSeconds(PConfig.ROCKET_DELETE_DELAY);
		}

		while(0 < listAniItem.Count)
		{
			if(false == listAniItem[0].aniMatch)	{ listAniItem.RemoveAt(0); }
			else																		{ yield return null; }
		}

		if(0 <= nCoroutinIndex)	{ m_hashCoroutine.Remove(nCoroutinIndex); }
	}

	/// <summary>
	/// Column version of OnHorzDeleteBlock, walking y up and down from the source; nValue is used
	/// as passed, not taken from the source item.
	/// </summary>
	private System.Collections.IEnumerator OnVertDeleteBlock(PBlockSlot slotSrc, int nValue, int nCoroutinIndex)
	{
		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Pet (Rocket)");
		List<PBlockItem>	listAniItem	= new List<PBlockItem>();
		int					nBegin		= m_listCheck.Count;
		int					x			= slotSrc.x; 
		int					y			= slotSrc.y;

		PFXAnimation.Create(string.Format("Prefabs/Fx/Block/Rocket/Fx-Block-{0}-Ver", nValue), slotSrc.tmCache, null);

		for(int i=0; i<GSingletonMono<PBlockManager>.Inst.map.height; i++)
		{
			int y1 = y + i;
			int y2 = y - i;

			if(GSingletonMono<PBlockManager>.Inst.map.height > y1)
			{
				PBlockSlot slot1 = GSingletonMono<PBlockManager>.Inst.FindSlot(x, y1);
				if(null != slot1 && false == m_listCheck.Contains(slot1))	 { m_listCheck.Add(slot1); }
			}

			if(0 <= y2)
			{
				PBlockSlot slot2 = GSingletonMono<PBlockManager>.Inst.FindSlot(x, y2);
				if(null != slot2 && false == m_listCheck.Contains(slot2))	 { m_listCheck.Add(slot2); }
			}
		}
		int	nEnd			= m_listCheck.Count;

		yield return null;

		int nScore = (nEnd - nBegin) * PConfig.SCORE_BLOCK_NORMAL;
		nScore += Mathf.CeilToInt(nScore * (this.combo * PConfig.SCORE_COMBO_RATE));
		this.score += nScore;
		PFXScore.Create(slotSrc.tmCache, nScore);

		for(int i=nBegin; (i<nEnd && i<m_listCheck.Count); i++)
		{
			if(true == m_listCheck[i].DeleteItem(nValue, false, false))	{ listAniItem.Add(m_listCheck[i].item); }
			yield return new WaitForSeconds(PConfig.ROCKET_DELETE_DELAY);
		}

		while(0 < listAniItem.Count)
		{
			if(false == listAniItem[0].aniMatch)	{ listAniItem.RemoveAt(0); }
			else																		{ yield return null; }
		}

		if(0 <= nCoroutinIndex)	{ m_hashCoroutine.Remove(nCoroutinIndex); }
	}

	/// <summary>
	/// Column version of the combined rocket: three columns around the source, with the same pause
	/// on every index divisible by 3.
	/// </summary>
	private System.Collections.IEnumerator OnVertBombDeleteBlock(PBlockSlot slotSrc, int nValue, int nCoroutinIndex)
	{
		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Pet (Rocket Bomb)");
		List<PBlockItem>	listAniItem	= new List<PBlockItem>();
		int					nBegin		= m_listCheck.Count;
		int					y			= slotSrc.y;

		PFXAnimation.Create(string.Format("Prefabs/Fx/Block/Bomb_Rocket/Fx-Block-{0}-VerB", nValue), slotSrc.tmCache, null);

		for(int i=0; i<GSingletonMono<PBlockManager>.Inst.map.height; i++)
		{
			for(int nOffset = -1; nOffset <= 1; nOffset++)
			{
				int y1 = y + i;
				int y2 = y - i;

				if(GSingletonMono<PBlockManager>.Inst.map.height > y1)
				{
					PBlockSlot slot1 = GSingletonMono<PBlockManager>.Inst.FindSlot(slotSrc.x + nOffset, y1);
					if(null != slot1 && false == m_listCheck.Contains(slot1))	 { m_listCheck.Add(slot1); }
				}

				if(0 <= y2)
				{
					PBlockSlot slot2 = GSingletonMono<PBlockManager>.Inst.FindSlot(slotSrc.x + nOffset, y2);
					if(null != slot2 && false == m_listCheck.Contains(slot2))	 { m_listCheck.Add(slot2); }
				}
			}
		}
		int	nEnd			= m_listCheck.Count;

		yield return null;

		int nScore = (nEnd - nBegin) * PConfig.SCORE_BLOCK_NORMAL;
		nScore += Mathf.CeilToInt(nScore * (this.combo * PConfig.SCORE_COMBO_RATE));
		this.score += nScore;
		PFXScore.Create(slotSrc.tmCache, nScore);

		for(int i=nBegin; i<nEnd; i++)
		{
			if(true == m_listCheck[i].DeleteItem(nValue, false, false))	{ listAniItem.Add(m_listCheck[i].item); }
			if(0 == i%3)																		{ yield return new WaitForSeconds(PConfig.ROCKET_DELETE_DELAY); }
		}

		while(0 < listAniItem.Count)
		{
			if(false == listAniItem[0].aniMatch)	{ listAniItem.RemoveAt(0); }
			else																		{ yield return null; }
		}

		if(0 <= nCoroutinIndex)	{ m_hashCoroutine.Remove(nCoroutinIndex); }
	}

	/// <summary>
	/// Clears the 3x3 square around the source in one frame, with no delay between deletions;
	/// positions where FindSlot returns null are skipped.
	/// </summary>
	private System.Collections.IEnumerator OnBombDeleteBlock(PBlockSlot slotSrc, int nValue, int nCoroutinIndex)
	{
		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Pet (Bomb Explore)");
		List<PBlockItem>	listAniItem	= new List<PBlockItem>();
		int					nBegin		= m_listCheck.Count;

		PFXAnimation.Create("Prefabs/Fx/Block/Bomb/Fx-Bomb", slotSrc.tmCache, null);

		for(int y=slotSrc.y-1; y<=slotSrc.y+1; y++)
		{
			for(int x=slotSrc.x-1; x<=slotSrc.x+1; x++)
			{
				PBlockSlot slot = GSingletonMono<PBlockManager>.Inst.FindSlot(x, y);
				if(null != slot && false == m_listCheck.Contains(slot))	 { m_listCheck.Add(slot); }
			}
		}
		int	nEnd		= m_listCheck.Count;

		yield return null;

		int nScore = (nEnd - nBegin) * PConfig.SCORE_BLOCK_NORMAL;
		nScore += Mathf.CeilToInt(nScore * (this.combo * PConfig.SCORE_COMBO_RATE));
		this.score += nScore;
		PFXScore.Create(slotSrc.tmCache, nScore);

		for(int i=nBegin; i<nEnd; i++)
		{
			if(true == m_listCheck[i].DeleteItem(nValue, false, false))	{ listAniItem.Add(m_listCheck[i].item); }
		}

		while(0 < listAniItem.Count)
		{
			if(false == listAniItem[0].aniMatch)	{ listAniItem.RemoveAt(0); }
			else																		{ yield return null; }
		}

		if(0 <= nCoroutinIndex)	{ m_hashCoroutine.Remove(nCoroutinIndex); }
	}

	/// <summary>
	/// Two bombs: queues the 3x3 square and then the 5x5 square, so inner slots come first in
	/// m_listCheck and are deleted first.
	/// </summary>
	private System.Collections.IEnumerator OnBombBombDeleteBlock(PBlockSlot slotSrc, int nValue, int nCoroutinIndex)
	{
		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Pet (Bomb Explore)");
		List<PBlockItem>	listAniItem	= new List<PBlockItem>();
		int					nBegin		= m_listCheck.Count;

		PFXAnimation.Create("Prefabs/Fx/Block/Bomb/Fx-Bomb_Bomb", slotSrc.tmCache, null);
		int nSelDelay = 0;

		for(int i=0; i<=1; i++)
		{
			int before = m_listCheck.Count;
			for(int y=slotSrc.y-i-1; y<=slotSrc.y+i+1; y++)
			{
				for(int x=slotSrc.x-i-1; x<=slotSrc.x+i+1; x++)
				{
					PBlockSlot slot = GSingletonMono<PBlockManager>.Inst.FindSlot(x, y);
					if(null != slot && false == m_listCheck.Contains(slot))	 { m_listCheck.Add(slot); }
				}
			}

			// nSelDelay ends as the index of the last slot added by the last ring that added any:
			// on an open board with 9 then 16 new slots it is nBegin+24, and if the outer ring
			// adds nothing it is nBegin+8. The delete loop pauses BOMB_BOMB_DELAY right after that
			// slot.
			if(before != m_listCheck.Count)	{ nSelDelay = m_listCheck.Count - 1; }
		}
		int	nEnd		= m_listCheck.Count;

		yield return null;

		int nScore = (nEnd - nBegin) * PConfig.SCORE_BLOCK_NORMAL;
		nScore += Mathf.CeilToInt(nScore * (this.combo * PConfig.SCORE_COMBO_RATE));
		this.score += nScore;
		PFXScore.Create(slotSrc.tmCache, nScore);

		for(int i=nBegin; i<nEnd; i++)
		{
			if(true == m_listCheck[i].DeleteItem(nValue, false, false))	{ listAniItem.Add(m_listCheck[i].item); }
			if(nSelDelay == i)											{ yield return new WaitForSeconds(PConfig.BOMB_BOMB_DELAY); }
		}

		while(0 < listAniItem.Count)
		{
			if(false == listAniItem[0].aniMatch)	{ listAniItem.RemoveAt(0); }
			else																		{ yield return null; }
		}

		if(0 <= nCoroutinIndex)	{ m_hashCoroutine.Remove(nCoroutinIndex); }
	}

	/// <summary>
	/// Two unicorns: queues every occupied slot except the source and those already queued, raises
	/// each one's wait count and sends it an effect at UNICORN_DELETE_ALL_DELAY intervals, waits
	/// until PBlockManager reports no waiting slot, then deletes the source. It is not registered
	/// in m_hashCoroutine; BlockCheck waits on it directly.
	/// </summary>
	private System.Collections.IEnumerator OnUnicornUnicornDeleteBlock(PBlockSlot slotSrc)
	{
		int	nBegin			= m_listCheck.Count;

		for(int y=0; y<GSingletonMono<PBlockManager>.Inst.map.height; y++)
		{
			for(int x=0; x<GSingletonMono<PBlockManager>.Inst.map.width; x++)
			{
				PBlockSlot slot = GSingletonMono<PBlockManager>.Inst.FindSlot(x, y);
				if(null == slot)							{ continue; }
				if(slotSrc == slot)							{ continue; }
				if(null == slot.item)						{ continue; }
				if(true == m_listCheck.Contains(slot))		{ continue; }

				m_listCheck.Add(slot);
			}
		}
		int	nEnd			= m_listCheck.Count;

		yield return null;

		int nScore = (nEnd - nBegin) * PConfig.SCORE_BLOCK_NORMAL;
		nScore += Mathf.CeilToInt(nScore * (this.combo * PConfig.SCORE_COMBO_RATE));
		this.score += nScore;
		PFXScore.Create(slotSrc.tmCache, nScore);

		for(int i=nBegin; i<nEnd; i++)
		{
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Pet (Unicorn Thunder)");
			m_listCheck[i].wait++;
			// The first target gets the full animation and the rest a bullet effect, all aimed
			// from the source slot.
			if(i == nBegin)	{ PFXAnimation.Create("Prefabs/Fx/Block/Unicorn/Fx-Unicorn-0", slotSrc.tmCache, m_listCheck[i]); }
			else			{ PFXBullet.Create("Prefabs/Fx/Block/Unicorn/Fx-Unicorn-1", slotSrc.tmCache, m_listCheck[i]); }
			yield return new WaitForSeconds(PConfig.UNICORN_DELETE_ALL_DELAY);
		}

		while(GSingletonMono<PBlockManager>.Inst.IsSlotWait())	{ yield return null; }
		slotSrc.DeleteItem(0, true, false);
	}

	private System.Collections.IEnumerator OnUnicornDeleteBlock(PBlockSlot slotSrc, int nValue, int nCoroutinIndex)
	{
		// A zero value picks a random item value from 1 to map.petCount; with petCount 5 the range
		// is 1 to 5.
		if(0 == nValue)	{ nValue = Random.Range(0, GSingletonMono<PBlockManager>.Inst.map.petCount) + 1; }

		int					nBegin			= m_listCheck.Count;
		// Queues every slot holding a normal item of that value, skipping empty and already queued
		// slots, then scores and strikes them like the other blasts.
		List<PBlockSlot>	listSameNormalItem	= GSingletonMono<PBlockManager>.Inst.GetSameNormalItem(nValue, true);

		for(int i=0, iMax=listSameNormalItem.Count; i<iMax; i++)
		{
			if(null == listSameNormalItem[i].item)					{ continue; }
			if(true == m_listCheck.Contains(listSameNormalItem[i]))	{ continue; }

			m_listCheck.Add(listSameNormalItem[i]);
		}
		int nEnd = m_listCheck.Count;

		yield return null;

		int nScore = (nEnd - nBegin) * PConfig.SCORE_BLOCK_NORMAL;
		nScore += Mathf.CeilToInt(nScore * (this.combo * PConfig.SCORE_COMBO_RATE));
		this.score += nScore;
		PFXScore.Create(slotSrc.tmCache, nScore);

		for(int i=nBegin; i<nEnd; i++)
		{
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Pet (Unicorn Thunder)");
			m_listCheck[i].wait++;
			if(i == nBegin)	{ PFXAnimation.Create("Prefabs/Fx/Block/Unicorn/Fx-Unicorn-0", slotSrc.tmCache, m_listCheck[i]); }
			else			{ PFXBullet.Create("Prefabs/Fx/Block/Unicorn/Fx-Unicorn-1", slotSrc.tmCache, m_listCheck[i]); }
			yield return new WaitForSeconds(PConfig.UNICORN_DELETE_BLOCK_DELAY);
		}

		while(GSingletonMono<PBlockManager>.Inst.IsSlotWait())	{ yield return null; }

		// Taking the source out of m_listMatch keeps BlockDelete from deleting it a second time;
		// nCoroutinIndex is -1 when BlockCheck runs this directly, and then nothing is
		// unregistered.
		m_listMatch.Remove(slotSrc);
		slotSrc.DeleteItem(nValue, true, false);
		if(0 <= nCoroutinIndex)	{ m_hashCoroutine.Remove(nCoroutinIndex); }
	}

	/// <summary>
	/// Unicorn swapped with another special: each item of the other block's value gets an effect
	/// carrying that special's map type and is added to m_listMatch, so BlockDelete removes them
	/// afterwards; the unicorn is deleted once no slot waits.
	/// </summary>
	private System.Collections.IEnumerator OnUnicornChangeBlock(PBlockSlot slotSrc, int nValue, PMapData.E_TYPE eMapType)
	{
		List<PBlockSlot> listSameNormalItem = GSingletonMono<PBlockManager>.Inst.GetSameNormalItem(nValue, true);

		for(int i=0, iMax=listSameNormalItem.Count; i<iMax; i++)
		{
			if(null == listSameNormalItem[i].item)	{ continue; }
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Pet (Unicorn Rocket Thunder)");
			listSameNormalItem[i].wait++;
			if(i == 0)	{ PFXAnimation.Create("Prefabs/Fx/Block/Unicorn_Bomb_Rocket/Fx-Unicorn_Bomb_Rocket-0", slotSrc.tmCache, listSameNormalItem[i], (int)eMapType); }
			else		{ PFXBullet.Create("Prefabs/Fx/Block/Unicorn_Bomb_Rocket/Fx-Unicorn_Bomb_Rocket-1", slotSrc.tmCache, listSameNormalItem[i], (int)eMapType); }
			if(false == m_listMatch.Contains(listSameNormalItem[i]))	{ m_listMatch.Add(listSameNormalItem[i]); }
			yield return new WaitForSeconds(PConfig.UNICORN_CHANGE_BLOCK_DELAY);
		}

		while(GSingletonMono<PBlockManager>.Inst.IsSlotWait())	{ yield return null; }

		m_listMatch.Remove(slotSrc);
		slotSrc.DeleteItem(nValue, true, false);
	}

	/// <summary>
	/// Shows the tutorial when the map asks for one and then the mission popup, waiting for each to
	/// close, and after one more second queues every slot so the first scan handles matches present
	/// at the start.
	/// </summary>
	private System.Collections.IEnumerator OnStartState()
	{
		if(false == GSingletonMono<PBlockManager>.Inst.IsInMonsterBlock())	{ m_IsEnablePopupZombie = false; }

		if(true == GSingletonMono<PBlockManager>.Inst.map.header.tutorial)
		{
			int nStageID = GSingletonMono<PWorldMapManager>.Inst.GetStageID(GSingletonMono<PWorldMapManager>.Inst.playStageIndex);
			PUIPopupTutorial uiPopupTutorial = GSingletonMono<PTutorialManager>.Inst.Show(nStageID);
			if(null != uiPopupTutorial)	{ while(uiPopupTutorial.gameObject.activeSelf)	{ yield return null; } }
		}

		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Mission (Show)");
		GSingletonMono<PUIManager>.Inst.uiPopupMission.Create();
		while(GSingletonMono<PUIManager>.Inst.uiPopupMission.gameObject.activeSelf)	{ yield return null; }
		yield return new WaitForSeconds(1.0f);

		for(int i=0; i<GSingletonMono<PBlockManager>.Inst.slots.Length; i++)
		{
			if(null == GSingletonMono<PBlockManager>.Inst.slots[i])	{ continue; }
			m_listCheck.Add(GSingletonMono<PBlockManager>.Inst.slots[i]);
		}
		yield return null;

		this.m_eState = PPlayManager.E_STATE.BlockCheck;
		_NextState();
	}

	/// <summary>
	/// Clears the swap slots and combo, then looks for possible moves. With none, the board is
	/// reshuffled when PBlockManager allows it and the level fails otherwise; after a reshuffle
	/// every slot is queued and scanned again.
	/// </summary>
	private System.Collections.IEnumerator OnIdleState()
	{
		GSingletonMono<PBlockManager>.Inst.IdleBlockTwinkle(20);

		this.m_slotSelect			= null;
		this.m_slotDrag				= null;
		this.combo					= 0;

		List<List<PBlockSlot>>	listHints	= null;
		bool					IsReset		= false;
		listHints = GSingletonMono<PBlockManager>.Inst.SearchHint();
		if(0 == listHints.Count)
		{
			if(true == GSingletonMono<PBlockManager>.Inst.IsEnableResetAllItem())
			{
				GSingletonMono<PUIManager>.Inst.popupNoMoreMatch.SetActive(true);
				yield return new WaitForSeconds(PConfig.POPUP_NO_MORE_MATCH_RESET_DELAY);
				GSingletonMono<PBlockManager>.Inst.ResetAllItem();
				yield return new WaitForSeconds(PConfig.POPUP_NO_MORE_MATCH_CLOSE_TIME);
				GSingletonMono<PUIManager>.Inst.popupNoMoreMatch.SetActive(false);
				IsReset = true;
			}
			else	{ this.m_eState = PPlayManager.E_STATE.Failure; }
		}

		if(true == IsReset)
		{
			for(int i=0; i<GSingletonMono<PBlockManager>.Inst.slots.Length; i++)
			{
				if(null == GSingletonMono<PBlockManager>.Inst.slots[i])						{ continue; }
				// DeleteArrive returning true on any slot makes BlockCheck pass through
				// BlockMoving even if nothing matches.
				if(GSingletonMono<PBlockManager>.Inst.slots[i].DeleteArrive())				{ m_IsCheckMoving = true; }
				if(false == m_listCheck.Contains(GSingletonMono<PBlockManager>.Inst.slots[i]))	{ m_listCheck.Add(GSingletonMono<PBlockManager>.Inst.slots[i]); }
			}

			this.m_eState = PPlayManager.E_STATE.BlockCheck;
		}
		else if(0 < listHints.Count)
		{
			// With hints, this handler waits until something else changes m_eState (OnDragItem,
			// ChangeBlockState or a write to state) and the hint loop, which polls the same state,
			// has exited, then dispatches whatever state was set.
			m_coroutineHint = base.StartCoroutine(OnHint(listHints));
			while(PPlayManager.E_STATE.Idle == m_eState)	{ yield return null; }
			while(m_coroutineHint != null)	{ yield return null; }
		}

		_NextState();
	}

	/// <summary>
	/// Animates the pressed and dragged items toward each other's slot positions, swaps them in the
	/// grid and waits until both items report enabled false before ending the move; both slots are
	/// then queued and the move marked as a spent turn.
	/// </summary>
	private System.Collections.IEnumerator OnBlockDragBeginState()
	{
		GSingletonMono<GSoundManager>.Inst.Add("Sounds/PetMatch (Swap)");
		// Targets are set before PBlockSlot.Swap; after it each item sits in the other slot, so
		// the wait below watches the swapped items.
		this.m_slotSelect.item.swiching			= true;
		this.m_slotSelect.item.targetPos		= this.m_slotDrag.tmCache.localPosition;
		this.m_slotDrag.item.swiching			= true;
		this.m_slotDrag.item.targetPos			= this.m_slotSelect.tmCache.localPosition;
		PBlockSlot.Swap(this.m_slotSelect, this.m_slotDrag);

		while(this.m_slotSelect.item.enabled || this.m_slotDrag.item.enabled)	{ yield return null; }
		this.m_slotSelect.EndMovingItem();
		this.m_slotDrag.EndMovingItem();

		m_listCheck.Add(m_slotSelect);
		m_listCheck.Add(m_slotDrag);
		m_IsUpdateTurn = true;

		this.m_eState = PPlayManager.E_STATE.BlockCheck;
		_NextState();
	}

	/// <summary>
	/// Reached from BlockCheck when the swap made no match: after BLOCK_DRAG_RETURN_DELAY the same
	/// swap runs again to put both items back, no turn is spent and play returns to Idle.
	/// </summary>
	private System.Collections.IEnumerator OnBlockDragEndState()
	{
		yield return new WaitForSeconds(PConfig.BLOCK_DRAG_RETURN_DELAY);

		GSingletonMono<GSoundManager>.Inst.Add("Sounds/PetMatch (Fail)");
		this.m_slotSelect.item.swiching				= true;
		this.m_slotSelect.item.targetPos			= this.m_slotDrag.tmCache.localPosition;
		this.m_slotDrag.item.swiching				= true;
		this.m_slotDrag.item.targetPos				= this.m_slotSelect.tmCache.localPosition;
		PBlockSlot.Swap(this.m_slotSelect, this.m_slotDrag);

		while(this.m_slotSelect.item.enabled || this.m_slotDrag.item.enabled)	{ yield return null; }
		this.m_slotSelect.EndMovingItem();
		this.m_slotDrag.EndMovingItem();

		this.m_slotSelect		= null;
		this.m_slotDrag			= null;
		this.m_IsUpdateTurn		= false;
		this.m_eState			= PPlayManager.E_STATE.Idle;
		_NextState();
	}

	/// <summary>
	/// MakeRandomItem runs first on every pass. When both swap slots are set, swaps involving a
	/// unicorn or two specials are resolved here instead of by a match scan (IsCheck false);
	/// otherwise each queued slot with an item is scanned, matches are scored and the queue is
	/// emptied.
	/// </summary>
	private System.Collections.IEnumerator OnBlockCheckState()
	{
		GSingletonMono<PBlockManager>.Inst.MakeRandomItem();

		if(0 < m_listCheck.Count)
		{
			bool	IsCheck		= true;

			if(null != m_slotSelect && null != m_slotDrag)
			{
				if(PBlockItem.E_SPECIAL.Unicorn == m_slotSelect.item.special || PBlockItem.E_SPECIAL.Unicorn == m_slotDrag.item.special)
				{
					// Unicorn with unicorn: one is deleted right away and the other clears the
					// whole board before the pass continues.
					if(PBlockItem.E_SPECIAL.Unicorn == m_slotSelect.item.special && PBlockItem.E_SPECIAL.Unicorn == m_slotDrag.item.special)
					{
						m_slotSelect.item.enableSpecialDelete	= false;
						m_slotDrag.item.enableSpecialDelete		= false;
						m_slotSelect.DeleteItem(0, true, false);
						yield return base.StartCoroutine(OnUnicornUnicornDeleteBlock(m_slotDrag));
						this.m_slotSelect = null;
						this.m_slotDrag = null;
						IsCheck = false;
					}
					else if(PBlockItem.E_TYPE.Special == m_slotSelect.item.type && PBlockItem.E_TYPE.Special == m_slotDrag.item.type)
					{
						PBlockSlot	slotNormal		= null;
						PBlockSlot	slotSpecial		= null;

						if(PBlockItem.E_SPECIAL.Unicorn == m_slotSelect.item.special)
						{
							slotNormal = m_slotDrag;
							slotSpecial = m_slotSelect;
						}
						else
						{
							slotNormal = m_slotSelect;
							slotSpecial = m_slotDrag;
						}

						m_listCheck.Remove(slotNormal);
						slotSpecial.item.enableSpecialDelete = false;
						m_listMatch.Add(slotSpecial);
						yield return base.StartCoroutine(OnUnicornChangeBlock(slotSpecial, slotNormal.item.value, slotNormal.item.mapType));

						m_fDeleteDelay = PConfig.DELETE_SPECIAL_BLOCK_DELAY;
						this.m_slotSelect = null;
						this.m_slotDrag = null;
						IsCheck = false;
					}
					else
					{
						PBlockSlot	slotNormal		= null;
						PBlockSlot	slotSpecial		= null;

						if(PBlockItem.E_SPECIAL.Unicorn == m_slotSelect.item.special)
						{
							slotNormal = m_slotDrag;
							slotSpecial = m_slotSelect;
						}
						else
						{
							slotNormal = m_slotSelect;
							slotSpecial = m_slotDrag;
						}
						// Unicorn with one of these object items: both lists are emptied, so with
						// the swap slots still set the pass falls through to BlockDragEnd and the
						// swap is undone.
						if(slotNormal.item.mapType == PMapData.E_TYPE.CARROT || slotNormal.item.mapType == PMapData.E_TYPE.VACCINE ||
							slotNormal.item.mapType == PMapData.E_TYPE.SEED || slotNormal.item.mapType == PMapData.E_TYPE.SEED_BOTTLE || slotNormal.item.mapType == PMapData.E_TYPE.VIRUS_BOTTLE)
						{
							m_listMatch.Clear();
							m_listCheck.Clear();
						}
						else
						{
							// Unicorn with a normal item: the unicorn clears every item of that
							// item's value.
							m_listCheck.Remove(slotNormal);
							slotSpecial.item.enableSpecialDelete = false;
							m_listMatch.Add(slotSpecial);
							yield return base.StartCoroutine(OnUnicornDeleteBlock(slotSpecial, slotNormal.item.value, -1));

							this.m_slotSelect = null;
							this.m_slotDrag = null;
							IsCheck = false;
						}
					}
				}
				else if(PBlockItem.E_TYPE.Special == m_slotSelect.item.type && PBlockItem.E_TYPE.Special == m_slotDrag.item.type)
				{
					// Two bombs: the dragged one fires the 5x5 combined blast, and the other is
					// disarmed and only deleted as a match.
					if(PBlockItem.E_SPECIAL.Bomb == m_slotSelect.item.special && PBlockItem.E_SPECIAL.Bomb == m_slotDrag.item.special)
					{
						m_listMatch.Add(m_slotSelect);
						m_listMatch.Add(m_slotDrag);
						this.m_slotSelect.item.enableSpecialDelete = false;
						this.DeleteSpcialBlock(this.m_slotDrag, this.m_slotDrag.item.value, PBlockItem.E_SPECIAL.Bomb, true);
						this.m_slotSelect = null;
						this.m_slotDrag = null;
						IsCheck = false;
					}
					else if((PBlockItem.E_SPECIAL.Bomb == m_slotSelect.item.special && PBlockItem.E_SPECIAL.Bomb != m_slotDrag.item.special) ||
							(PBlockItem.E_SPECIAL.Bomb != m_slotSelect.item.special && PBlockItem.E_SPECIAL.Bomb == m_slotDrag.item.special))
					{
						PBlockSlot bombSlot;
						PBlockSlot otherSlot;
						if(PBlockItem.E_SPECIAL.Bomb == m_slotSelect.item.special)
						{
							bombSlot = m_slotSelect;
							otherSlot = m_slotDrag;
						}
						else
						{
							bombSlot = m_slotDrag;
							otherSlot = m_slotSelect;
						}

						m_listMatch.Add(m_slotSelect);
						m_listMatch.Add(m_slotDrag);
						this.m_slotSelect.item.enableSpecialDelete = false;
						this.DeleteSpcialBlock(this.m_slotDrag, this.m_slotDrag.item.value, otherSlot.item.special, true);
						this.m_slotSelect = null;
						this.m_slotDrag = null;
						IsCheck = false;
					}
					else
					{
						// Two specials without a bomb are deleted as a plain match, and the swap
						// slots stay set so DeleteArrive runs on them below.
						m_listMatch.Add(m_slotSelect);
						m_listMatch.Add(m_slotDrag);
						IsCheck = false;
					}
				}
			}

			if(true == IsCheck && 0 < m_listCheck.Count)
			{
				for(int i=0, iMax=m_listCheck.Count; i<iMax; i++)
				{
					if(null == m_listCheck[i].item)	{ continue; }

					int				nMatchCount		= 0;
					int	before = m_listMatch.Count;
					// SearchSameItem appends matched slots to m_listMatch and reports the special
					// this match earns; before marks where this search's slots begin.
					PBlockItem.E_SPECIAL	eSpecial		= GSingletonMono<PBlockManager>.Inst.SearchSameItem(m_listCheck[i].x, m_listCheck[i].y, m_listMatch, out nMatchCount);
					_AddSpecialData(m_listCheck[i].x, m_listCheck[i].y, eSpecial, m_listCheck[i].item.value, m_listMatch, before);

					// Score is the matched count times SCORE_BLOCK_NORMAL, plus a flat bonus for
					// the special earned, plus the combo share of the count part only; e.g. a
					// 4-match earning a rocket at combo 2 gives 4N + rocket bonus + ceil(4N * 2 *
					// SCORE_COMBO_RATE), where N is SCORE_BLOCK_NORMAL.
					if(3 <= nMatchCount)
					{
						// calc
						int		nScore		= 0;

						switch(eSpecial)
						{
						case PBlockItem.E_SPECIAL.Horz:		nScore = PConfig.SCORE_BLOCK_SPECIAL_ROCKET;	break;
						case PBlockItem.E_SPECIAL.Vert:		nScore = PConfig.SCORE_BLOCK_SPECIAL_ROCKET;	break;
						case PBlockItem.E_SPECIAL.Bomb:		nScore = PConfig.SCORE_BLOCK_SPECIAL_BOMB;	break;
						case PBlockItem.E_SPECIAL.Unicorn:	nScore = PConfig.SCORE_BLOCK_SPECIAL_UNICORN;	break;
						}

						int nMatchScore = nMatchCount * PConfig.SCORE_BLOCK_NORMAL;
						nMatchScore = nMatchScore + nScore + Mathf.CeilToInt(nMatchScore * (this.combo * PConfig.SCORE_COMBO_RATE));
						this.score += nMatchScore;

						// effect
						if(before != m_listMatch.Count)
						{
							// The score popup appears on a random slot from this search's own
							// matches.
							int nSel = Random.Range(before, m_listMatch.Count);
							PFXScore.Create(m_listMatch[nSel].tmCache, nMatchScore);
						}
					}
				}

				m_listCheck.Clear();
			}
		}

		// Anything to delete leads to BlockDelete, and queued slots count too, which covers
		// combined swaps that queued blast ranges without scanning; otherwise a pending swap is
		// undone in BlockDragEnd, a m_IsCheckMoving request goes to BlockMoving, and anything else
		// ends in ClearCheck.
		if(0 < m_listMatch.Count || 0 < m_listCheck.Count)
		{
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/PetMatch (Match)");
			m_eState = PPlayManager.E_STATE.BlockDelete;

			// Combo counts cascades only: the player's own swap keeps both swap slots set until
			// BlockDelete clears them, so its first match does not raise combo. Voice lines play
			// at combos 2, 4 and 6, and from 3 on a combo sound plays whose number is capped at 9.
			if(null == m_slotDrag && null == m_slotSelect)
			{
				combo++;
				string strSound = string.Empty;
				switch(combo)
				{
				case 2:	strSound = PConfig.SOUND_VOICE_2_COMBO[Random.Range(0, PConfig.SOUND_VOICE_2_COMBO.Length)];	break;
				case 4:	strSound = PConfig.SOUND_VOICE_4_COMBO[Random.Range(0, PConfig.SOUND_VOICE_2_COMBO.Length)];	break;
				case 6:	strSound = PConfig.SOUND_VOICE_6_COMBO[Random.Range(0, PConfig.SOUND_VOICE_2_COMBO.Length)];	break;
				}
				if(false == string.IsNullOrEmpty(strSound))	{ GSingletonMono<GSoundManager>.Inst.Add(strSound); }

				if(3 <= combo)
				{
					int nIndex = Mathf.Min(9, combo);
					GSingletonMono<GSoundManager>.Inst.Add("Sounds/PetMatch (Combo)-" + nIndex.ToString());
				}
			}
			else
			{
				// A swap that matched: both swap slots get DeleteArrive.
				m_slotSelect.DeleteArrive();
				m_slotDrag.DeleteArrive();
			}
		}
		else if(null != m_slotSelect && null != m_slotDrag)	{ m_eState = PPlayManager.E_STATE.BlockDragEnd; }
		else if (m_IsCheckMoving)							{ m_eState = PPlayManager.E_STATE.BlockMoving; m_IsCheckMoving = false; }
		else												{ m_eState = PPlayManager.E_STATE.ClearCheck; }

		yield return null;

		_NextState();
	}

	/// <summary>
	/// Deletes the matched slots, then waits in turn for match animations, special coroutines and
	/// arrow pets, scatters seeds, spawns the specials earned in this pass and queues every touched
	/// slot before handing over to BlockMoving.
	/// </summary>
	private System.Collections.IEnumerator OnBlockDeleteState()
	{
		if(0 < m_listMatch.Count)
		{
			for(int i=0, iMax=m_listMatch.Count; i<iMax; i++)
			{
				// Empty slots pass value 0; every matched slot is queued so it is refilled and
				// rescanned.
				int nValue = (null == m_listMatch[i].item) ? 0 : m_listMatch[i].item.value;

				if(true == m_listMatch[i].DeleteItem(nValue, false, false))	{ m_listMatchAni.Add(m_listMatch[i]); }

				if(false == m_listCheck.Contains(m_listMatch[i]))	{ m_listCheck.Add(m_listMatch[i]); }

				if(null != m_listMatch[i].item)	{ PFXAnimation.Create("Prefabs/Fx/Block/Fx-PetMatching", m_listMatch[i].tmCache, null); }

				// While m_fDeleteDelay is positive each deletion waits that long; from index
				// DELETE_BLOCK_DEC_DELAY_COUNT on it shrinks by DELETE_BLOCK_DEC_DELAY per slot,
				// and the waits stop once it reaches zero or below.
				if(0f < m_fDeleteDelay)
				{
					yield return new WaitForSeconds(m_fDeleteDelay);
					if(PConfig.DELETE_BLOCK_DEC_DELAY_COUNT <= i)	{ m_fDeleteDelay -= PConfig.DELETE_BLOCK_DEC_DELAY; }
				}
			}
			m_listMatch.Clear();

			// Clearing the swap slots here makes later passes of the same move count as cascades
			// for the combo.
			m_slotSelect = null;
			m_slotDrag = null;
		}

		while(false == _EndAnimationMatchItem())	{ yield return null; }
		// Any special coroutine registered by now, including ones started during the deletions
		// above, must finish before specials and refills are handled.
		while(0 < m_hashCoroutine.Count)			{ yield return null; }

		if(0 < m_listSeedBottle.Count)
		{
			for(int i=0, iMax=m_listSeedBottle.Count; i<iMax; i++)
			{
				List<PBlockSlot> listSlots = GSingletonMono<PBlockManager>.Inst.FindSeedEnableSlot(m_listSeedBottle[i].x, m_listSeedBottle[i].y);
				// Each bottle places 1 to 3 seeds, fewer when FindSeedEnableSlot returns fewer
				// slots; each seed starts offset to the bottle's position and moves to its slot.
				int nCount = Random.Range(0, 3) + 1;
				nCount = Mathf.Min(listSlots.Count, nCount);
				for(int j=0; j<nCount; j++)
				{
					listSlots[j].DeleteItemPool();
					PBlockItem seed = PBlockItem.Create(listSlots[j], PMapData.E_TYPE.SEED, m_listSeedBottle[i].tmCache.localPosition - listSlots[j].tmCache.localPosition);
					seed.targetPos = listSlots[j].tmCache.localPosition;
				}
			}
			m_listSeedBottle.Clear();
		}

		while(0 < m_listSlotArrow.Count)	{ yield return null; }

		if(0 < m_listSpecial.Count)
		{
			for(int i=0, iMax=m_listSpecial.Count; i<iMax; i++)
			{
				PMapData.E_TYPE mapType = PMapData.E_TYPE.TOTAL;
				switch(m_listSpecial[i].eSpecial)
				{
				case PBlockItem.E_SPECIAL.Horz:		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Block (Rocket Pet)");	mapType = PMapData.E_TYPE.Special_Horz;		break;
				case PBlockItem.E_SPECIAL.Vert:		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Block (Rocket Pet)");	mapType = PMapData.E_TYPE.Special_Vert;		break;
				case PBlockItem.E_SPECIAL.Bomb:		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Block (Bomb Pet)");		mapType = PMapData.E_TYPE.Special_Bomb;		break;
				case PBlockItem.E_SPECIAL.Unicorn:	GSingletonMono<GSoundManager>.Inst.Add("Sounds/Block (Unicorn)");		mapType = PMapData.E_TYPE.Special_Unicorn;	break;
				}
				// If any slot in the list is empty, the new special is created in the first empty
				// one and queued; only when all are occupied is the first slot's item converted
				// instead.
				if(PMapData.E_TYPE.TOTAL != mapType)
				{
					if(0 < m_listSpecial[i].listSlot.Count)
					{
						bool IsChange = true;

						for(int j=0, jMax=m_listSpecial[i].listSlot.Count; j<jMax; j++)
						{
							if(null == m_listSpecial[i].listSlot[j].item)
							{
								PBlockItem.Create(m_listSpecial[i].listSlot[j], mapType, Vector3.zero, m_listSpecial[i].nValue);
								if(false == m_listCheck.Contains(m_listSpecial[i].listSlot[j]))	{ m_listCheck.Add(m_listSpecial[i].listSlot[j]); }
								IsChange = false;
								break;
							}
						}

						if(true == IsChange)	{ GSingletonMono<PBlockManager>.Inst.ChangeItem(m_listSpecial[i].listSlot[0].item, mapType, m_listSpecial[i].nValue); }
					}
				}
			}
			m_listSpecial.Clear();
		}

		if(0 < m_listDeleteNear.Count)
		{
			// Slots hit by DeleteNearBlock join the queue so they are refilled as well.
			for(int i=0, iMax=m_listDeleteNear.Count; i<iMax; i++)	{ if(false == m_listCheck.Contains(m_listDeleteNear[i]))	{ m_listCheck.Add(m_listDeleteNear[i]); } }
			m_listDeleteNear.Clear();
		}

		m_eState = PPlayManager.E_STATE.BlockMoving;
		_NextState();
	}

	/// <summary>
	/// Calls UpdateSlotMovingItem once per frame until it returns false, then rescans; BlockCheck,
	/// BlockDelete and BlockMoving repeat this way until a scan finds nothing.
	/// </summary>
	private System.Collections.IEnumerator OnBlockMovingState()
	{
		while(GSingletonMono<PBlockManager>.Inst.UpdateSlotMovingItem(m_listCheck))	{ yield return null; }

		this.m_eState = PPlayManager.E_STATE.BlockCheck;
		_NextState();
	}

	/// <summary>
	/// Ends the settling loop; nCheckCount records the queue size so the end of this handler can
	/// tell whether turn processing queued new slots.
	/// </summary>
	private System.Collections.IEnumerator OnClearCheckState()
	{
		int nCheckCount = m_listCheck.Count;

		// Only after a player swap: a bomb counter that went off (UpdateBombCount returns its
		// effect) fails the level once the effect ends; otherwise objects that move each turn
		// advance and may ask for BlockMoving.
		if(m_IsUpdateTurn)
		{
			PFXAnimation fxAnimation = null;
			if(null != (fxAnimation = GSingletonMono<PBlockManager>.Inst.UpdateBombCount()))
			{
				while(fxAnimation.gameObject.activeInHierarchy)	{ yield return null; }
				m_eState = PPlayManager.E_STATE.Failure;
			}
			else
			{
				if(true == GSingletonMono<PBlockManager>.Inst.SetTurnMovingItem())	{ GSingletonMono<GSoundManager>.Inst.Add("Sounds/Object (MovingWalk)"); }

				m_IsCheckMoving = GSingletonMono<PBlockManager>.Inst.UpdateTurnMovingItem(m_listCheck);
				while(false == GSingletonMono<PBlockManager>.Inst.IsEndMovingItem())	{ yield return null; }
			}
		}

		if(PPlayManager.E_STATE.Failure != m_eState)
		{
			if(true == _IsCompleteMission())	{ this.m_eState = PPlayManager.E_STATE.Success; }
			else
			{
				// Random skills get their turn and the handler waits until they and every waiting
				// slot are done.
				GSingletonMono<PRandomSkillManager>.Inst.OnMatched();
				while(true == GSingletonMono<PRandomSkillManager>.Inst.wait)	{ yield return null; }

				while(GSingletonMono<PBlockManager>.Inst.IsSlotWait())	{ yield return null; }

				// A spent turn runs ProcessTurn and lowers moveLimit; reaching 0 only sets
				// m_IsFailure, so a board that still has to settle goes back to BlockCheck first,
				// fails on a later ClearCheck, and still wins if a cascade completes the missions
				// meanwhile.
				if(m_IsUpdateTurn)
				{
					if(true == GSingletonMono<PBlockManager>.Inst.ProcessTurn(m_listCheck))	{ m_IsCheckMoving = true; }
					while(false == GSingletonMono<PBlockManager>.Inst.IsEndMovingItem())	{ yield return null; }
					while(GSingletonMono<PBlockManager>.Inst.IsSlotWait())				{ yield return null; }

					this.moveLimit--;
					if(0 >= this.moveLimit)	{ m_IsFailure = true; }
				}

				if(nCheckCount != m_listCheck.Count || true == m_IsCheckMoving)			{ m_eState = PPlayManager.E_STATE.BlockCheck; }
				else if(true == m_IsFailure)											{ m_eState = PPlayManager.E_STATE.Failure; m_IsFailure = false; }
				else																	{ m_eState = PPlayManager.E_STATE.Idle; }
			}

			// Once the bonus phase has set success, every settled board returns to Success.
			if(true == success)	{ this.m_eState = PPlayManager.E_STATE.Success; }
		}

		// Clearing the flag means only the first ClearCheck after a swap spends a move.
		this.m_IsUpdateTurn = false;
		_NextState();
	}

	/// <summary>
	/// Bonus phase: each remaining move turns a random normal item into a special, then special
	/// slots are fired one at a time, each through BlockDelete and the settling loop, which
	/// ClearCheck sends back here because success is set; when none are left the level-clear result
	/// follows.
	/// </summary>
	private System.Collections.IEnumerator OnSuccessState()
	{
		GSingletonMono<PBlockManager>.Inst.GetSpecialAllItem(m_listSuccess);
		if(0 < moveLimit)
		{
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Fx-Bonus");
			GSingletonMono<PUIManager>.Inst.uiPopupBonus.gameObject.SetActive(true);
			while(GSingletonMono<PUIManager>.Inst.uiPopupBonus.gameObject.activeSelf)	{ yield return null; }
			List<PFXAnimation> listFx = new List<PFXAnimation>();

			float fDelay = PConfig.BONUS_CHANGE_INIT_DELAY;
			// The delay between conversions shrinks by BONUS_CHANGE_DEC_DELAY per move but never
			// below BONUS_CHANGE_MIN_DELAY, and it stops early when no normal item is left; each
			// conversion spends a move, so later returns here skip the bonus.
			for(int i=moveLimit; i>0; i--)
			{
				yield return new WaitForSeconds(fDelay);

				PBlockItem item = GSingletonMono<PBlockManager>.Inst.GetRandomItemNormal(true);
				if(null == item)	{ break; }
				// Random.Range excludes its upper bound for integers, so Special_Unicorn itself is
				// never passed.
				listFx.Add(PFXAnimation.Create("Prefabs/Fx/Bonus/Fx BonusBlock Show", item.slot.tmCache, item.slot, Random.Range((int)PMapData.E_TYPE.Special_Horz, (int)PMapData.E_TYPE.Special_Unicorn)));
				m_listSuccess.Add(item.slot);
				GSingletonMono<GSoundManager>.Inst.Add("Sounds/Pet (BonusBlock Show)");

				moveLimit--;
				fDelay = fDelay - PConfig.BONUS_CHANGE_DEC_DELAY;
				fDelay = Mathf.Max(fDelay, PConfig.BONUS_CHANGE_MIN_DELAY);
			}

			while(0 < listFx.Count)
			{
				if(false == listFx[0].gameObject.activeInHierarchy)	{ listFx.RemoveAt(0); }
				else																	{ yield return null; }
			}
		}

		// With no special left the level is cleared: the grade comes from the score and the map
		// header's score and step values, and in the strawberry event the current event stage is
		// marked cleared and another scene is loaded instead of showing the clear popup.
		if(0 == m_listSuccess.Count)
		{
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Level Clear");
			int nStageID = GSingletonMono<PWorldMapManager>.Inst.GetStageID(GSingletonMono<PWorldMapManager>.Inst.playStageIndex);
			int nGrade = PUserManager.GetGrade(this.score, GSingletonMono<PBlockManager>.Inst.map.header.score, GSingletonMono<PBlockManager>.Inst.map.header.step);
            if (!GSingletonMono<PGameEventManager>.Inst.CheckStrawBerryLevel)
            {
                GSingletonMono<PUIManager>.Inst.uiPopupLevelClear.Init(nStageID, this.score, nGrade);
            }
            else
            {
				for (int i = 0; i < GSingletonMono<PGameEventManager>.Inst.StrawberryClearList.Length; i++)
				{
					if (GSingletonMono<PWorldMapManager>.Inst.eventStageIndex == GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[i].Name)
						GSingletonMono<PGameEventManager>.Inst.StrawberryClearList[i].IsClearStrawberry = 1;
				}

                GSingletonMono<PUserManager>.Inst.StageFailed = false;
                UnityEngine.SceneManagement.SceneManager.LoadScene("Admob");
            }
		}
		else
		{
			// One random special is queued for deletion per visit; success stays true so the chain
			// comes back here.
			int nSel = Random.Range(0, m_listSuccess.Count);
			m_listMatch.Add(m_listSuccess[nSel]);

			this.m_IsUpdateTurn = false;
			this.success = true;
			m_eState = PPlayManager.E_STATE.BlockDelete;

			_NextState();
		}
	}

	/// <summary>
	/// The out-of-moves popup shows first when no moves remain. If the state was switched back to
	/// Idle while it was open, play resumes through _NextState; otherwise the level-fail popup
	/// shows and no further state is started.
	/// </summary>
	private System.Collections.IEnumerator OnFailureState()
	{
		if(0 == moveLimit)
		{
			GSingletonMono<PUIManager>.Inst.uiPopupOutOfMoves.gameObject.SetActive(true);
			while(GSingletonMono<PUIManager>.Inst.uiPopupOutOfMoves.gameObject.activeSelf)	{ yield return null; }
		}

		if(this.state != E_STATE.Idle)
		{
			GSingletonMono<PUIManager>.Inst.uiPopupLevelFail.Show();
			while(GSingletonMono<PUIManager>.Inst.uiPopupLevelFail.gameObject.activeSelf)	{ yield return null; }
		}
		else	{ _NextState(); }
	}

	private System.Collections.IEnumerator OnUseItemState()
	{
		// Applies the booster chosen in uiPopupBoosterChoice to its selected slot, which must hold
		// an item. nValue is read before any change, so the Unicorn booster targets the item's
		// original value even after the item becomes a unicorn.
		int nValue = GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect.item.value;

		switch(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.type)
		{
		// Pet delete: the slot is queued and play moves on once the effect object deactivates.
		case PItemManager.E_TYPE.PetDelete:
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Booster-0 (Helly)");
			m_listCheck.Add(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect);
			PFXBoosterPetDelete fxPetDelete = PFXBoosterPetDelete.Create(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect);
			while(fxPetDelete.gameObject.activeSelf)	{ yield return null; }
			m_eState = PPlayManager.E_STATE.BlockMoving;
		break;

		// Position change: both slots are queued and two effects run in opposite directions;
		// BlockMoving follows, which then leads to a scan.
		case PItemManager.E_TYPE.ChangePos:
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Booster-1 (Switch)");
			yield return new WaitForSeconds(PConfig.BOOSTER_CHANGE_FX_DELAY);
			GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect.fxWarp = false;
			GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotChange.fxWarp = false;
			m_listCheck.Add(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect);
			m_listCheck.Add(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotChange);
			PFXBoosterChangePos fxSelect = PFXBoosterChangePos.Create(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect, GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotChange);
			PFXBoosterChangePos fxChange = PFXBoosterChangePos.Create(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotChange, GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect);
			while(fxSelect.gameObject.activeSelf || fxChange.gameObject.activeSelf)	{ yield return null; }
			m_eState = PPlayManager.E_STATE.BlockMoving;
		break;

		// Cross: a row blast and a column blast from the same slot, both registered, so
		// BlockDelete waits for both.
		case PItemManager.E_TYPE.Cross:
			_StartCoroutineSpecialBlock(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect, nValue, PBlockItem.E_SPECIAL.Horz, false);
			_StartCoroutineSpecialBlock(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect, nValue, PBlockItem.E_SPECIAL.Vert, false);
			m_eState = PPlayManager.E_STATE.BlockDelete;
		break;

		case PItemManager.E_TYPE.Bomb:
			_StartCoroutineSpecialBlock(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect, nValue, PBlockItem.E_SPECIAL.Bomb, false);
			m_eState = PPlayManager.E_STATE.BlockDelete;
		break;

		// The coroutine is started directly instead of through DeleteSpcialBlock, and
		// enableSpecialDelete is cleared afterwards so DeleteSpcialBlock ignores the new unicorn.
		case PItemManager.E_TYPE.Unicorn:
			GSingletonMono<PBlockManager>.Inst.ChangeItem(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect.item, PMapData.E_TYPE.Special_Unicorn, 0);
			_StartCoroutineSpecialBlock(GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect, nValue, PBlockItem.E_SPECIAL.Unicorn, false);
			GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect.item.enableSpecialDelete = false;
			m_eState = PPlayManager.E_STATE.BlockDelete;
		break;
		}

		yield return null;
		_NextState();
	}

	/// <summary>
	/// Dispatches by name: "On" + state + "State" must be a private instance method returning an
	/// IEnumerator. A renamed state or handler makes GetMethod return null and Invoke throw, and
	/// Total has no handler. Handlers run as coroutines of this component, so Release's
	/// StopAllCoroutines also stops the state machine.
	/// </summary>
	private void _NextState()
	{
		string strMethodName = "On" + m_eState.ToString() + "State";
		MethodInfo method = this.GetType().GetMethod(strMethodName, BindingFlags.NonPublic | BindingFlags.Instance);
		base.StartCoroutine((System.Collections.IEnumerator)method.Invoke(this, null));
	}
}
