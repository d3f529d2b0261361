/*
 * Represents one cell of the puzzle board as a MonoBehaviour. It holds the cell's grid
 * coordinates, the PBlockItem resting in it, and a set of obstacle and effect overlays; each
 * overlay's bool property spawns a pooled prefab under the slot on true and returns it to
 * GPoolManager on false. UpdateSlotMovingItem refills an empty slot: it either spawns a new item
 * or pulls a resting item from the search slot or a diagonal neighbour, then recurses into the
 * emptied source. Turn moving works in two phases: SetTurnMovingItem stages items in their
 * destination slots, and UpdateTurnMovingItem moves them in, so no slot's item is overwritten
 * before it has been read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// block move event
public class PBlockSlot : MonoBehaviour
{
	/// <summary>
	/// Result of UpdateSlotMovingItem. Moving means an item has just been assigned to drop into
	/// this slot; Wait means an item here or at the source is still active; None means nothing to
	/// do.
	/// </summary>
	public enum E_STATE
	{
		None,
		Wait,
		Moving,
		Total
	};

	public BoxCollider boxCollider;

	public int x { get; set; } 			//!< x Position
	public int y { get; set; } 			//!< y Position

	/// <summary>
	/// Grid coordinates this slot pulls falling items from. _GetSearchSlot looks at this cell
	/// directly, or at its left and right neighbours when crossing.
	/// </summary>
	public int searchSlotX { get; set; } 	//!< x Position (search)
	public int searchSlotY { get; set; } 	//!< y Position (search)

	/// <summary>
	/// slotTurnMoving is the destination of this slot's item during turn moving. itemTurnMoving is
	/// the item staged here by the source slot's SetTurnMovingItem.
	/// </summary>
	public PBlockSlot slotTurnMoving { get; set; }
	public PBlockItem itemTurnMoving { get; set; }

    public bool createItem { get; set; }	//!< create item flag
    /// <summary>
    /// Read by _GetSearchSlot. enableTop gates straight pulls into a non-warp slot. A diagonal
    /// source must have enableBottom plus the side facing this slot.
    /// </summary>
    public bool enableTop { get; set; }		//!< enable top flag
    public bool enableBottom { get; set; }	//!< enable bottom flag
    public bool enableLeft { get; set; }	//!< enable left flag
    public bool enableRight { get; set; }	//!< enable right flag

	/// <summary>
	/// Set when the warp-out overlay is created. It makes _GetSearchSlot use the straight search
	/// regardless of enableTop or crossing, and it is copied into every item that enters this slot.
	/// </summary>
	bool m_IsWarp;

    Transform m_tmCache;
    /// <summary>
    /// Created lazily so Create can position the slot through tmCache right after AddComponent.
    /// </summary>
    public Transform tmCache			//!< transform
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

    public PBlockItem item				//!< block item
    {
        get
        {
            return m_item;
        }
        set
        {
            // The setter acts only when the item changes. moving then mirrors the new item's
            // enableDropMoving, or becomes false when the item is cleared. Reassigning the same
            // item does not refresh moving.
            if (m_item != value)
            {
                m_item = value;
				if (null == m_item)
				{
					moving = false;
				}
				else
				{
					// 설정
					moving = m_item.enableDropMoving;					
				}
            }
        }
    }
	PBlockItem m_item;

	GameObject m_goBoard;
	GameObject m_goWater;
	GameObject m_goShield;
	GameObject m_goFXSOS;
	GameObject m_goFXWarp;
	GameObject m_goArrive;
	GameObject m_goWarpIn;
	GameObject m_goWarpOut;
	GameObject m_goTurnMoving;

	public bool moving { get; set; }		//!< moving flag
	public int wait { get; set; }			//!< wait flag

	public bool board						//!< board flag
	{
		get { return null != m_goBoard; }
		set
		{
			// board and water delete any existing overlay before adding a fresh one, so setting
			// true twice replaces the object. The other overlays keep an existing object instead.
			if (value)
			{
				GSingletonMono<GPoolManager>.Inst.Delete(m_goBoard);
				// The parent is passed to Add and set again here, and local position and scale are
				// reset so the overlay sits centred on the slot at unit size.
				m_goBoard = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Obstacles/Obstacle (Board)", tmCache);
				Transform transform = m_goBoard.transform;
				transform.parent = tmCache;
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
				
                m_goBoard.SetActive(true);
			}
			else if (null != m_goBoard)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goBoard);
				m_goBoard = null;
			}
		}
	}
	
	public bool water						//!< water flag
	{
		get { return null != m_goWater; }
		set
		{
			if (value)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goWater);
                m_goWater = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Obstacles/Obstacle (Bubble)", tmCache);
				Transform transform = m_goWater.transform;
				transform.parent = tmCache;
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;

                m_goWater.SetActive(true);
			}
			else if (null != m_goWater)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goWater);
				m_goWater = null;
			}
		}
	}

	public bool shield						//!< shield flag
	{
		get { return null != m_goShield; }
		set
		{
			if (value)
			{
                if (null == m_goShield)
                {
                    m_goShield = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Obstacles/Obstacle (Shield)", tmCache);
                    Transform transform = m_goShield.transform;
                    transform.parent = tmCache;
                    transform.localPosition = Vector3.zero;
                    transform.localScale = Vector3.one;
                    m_goShield.SetActive(true);
                }
			}
			else if (null != m_goShield)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goShield);
				m_goShield = null;
			}
		}
	}

	public bool fxSOS						//!< fxSOS flag
	{
		get { return null != m_goFXSOS; }
		set
		{
			if (value)
			{
                if (null == m_goFXSOS)
                {
                    m_goFXSOS = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Fx/Booster/Fx-Booster-0 (SOS)", tmCache);
                    Transform transform = m_goFXSOS.transform;
                    transform.parent = tmCache;
                    transform.localPosition = Vector3.zero;
                    transform.localScale = Vector3.one;

                    m_goFXSOS.SetActive(true);
                }
			}
			else if (null != m_goFXSOS)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goFXSOS);
				m_goFXSOS = null;
			}
		}
	}

	public bool fxWarp						//!< fxWarp flag
	{
		get { return null != m_goFXWarp; }
		set
		{
			if (value)
			{
                if (null == m_goFXWarp)
                {
                    m_goFXWarp = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Fx/Booster/Fx-Booster-1 (Warp)", tmCache);
                    Transform transform = m_goFXWarp.transform;
                    transform.parent = tmCache;
                    transform.localPosition = Vector3.zero;
                    transform.localScale = Vector3.one;

                    m_goFXWarp.SetActive(true);
                }
			}
			else if (null != m_goFXWarp)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goFXWarp);
				m_goFXWarp = null;
			}
		}
	}

	public bool missionArrive				//!< missionArrive flag
	{
		get { return null != m_goArrive; }
		set
		{
			if (value)
			{
                if (null == m_goArrive)
                {
                    m_goArrive = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Puzzle Object/P-Object (Target FIN)", tmCache);
                    Transform transform = m_goArrive.transform;
                    transform.parent = tmCache;
                    transform.localPosition = Vector3.zero;
                    transform.localScale = Vector3.one;

                    m_goArrive.SetActive(true);
                }
			}
			else if (null != m_goArrive)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goArrive);
				m_goArrive = null;
			}
		}
	}

	/// <summary>
	/// warpIn, warpOut and turnMoving are set-only; unlike the other overlays, they have no getter.
	/// </summary>
	public bool warpIn						//!< warpIn flag
	{
		set
		{
			if (value)
			{
                if (null == m_goWarpIn)
                {
                    m_goWarpIn = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Puzzle Object/P-Object (Warp) In", tmCache);
                    Transform transform = m_goWarpIn.transform;
                    transform.parent = tmCache;
                    transform.localPosition = Vector3.zero;
                    transform.localScale = Vector3.one;

                    m_goWarpIn.SetActive(true);
                }
			}
			else if (null != m_goWarpIn)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goWarpIn);
				m_goWarpIn = null;
			}
		}
	}

	public bool warpOut						//!< warpOut flag
	{
		set
		{
			if (value)
			{
                if (null == m_goWarpOut)
                {
                    m_goWarpOut = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Puzzle Object/P-Object (Warp) Out", tmCache);
                    Transform transform = m_goWarpOut.transform;
                    transform.parent = tmCache;
                    transform.localPosition = Vector3.zero;
                    transform.localScale = Vector3.one;

                    m_goWarpOut.SetActive(true);

					m_IsWarp = true;
                }
			}
			else if (null != m_goWarpOut)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goWarpOut);
				m_goWarpOut = null;
			}
		}
	}

	public bool turnMoving					//!< turnMoving flag
	{
		set
		{
			if (value)
			{
                if (null == m_goTurnMoving)
                {
					string strPath = string.Empty;
					// The prefab points toward slotTurnMoving, which must be set before this
					// property is set true. Example: x=2 with target x=3 gives Right. With equal
					// x, a larger target y gives Down, because Create places rows at -y; otherwise
					// it gives Up.
					if (x != slotTurnMoving.x)
					{
						if (x < slotTurnMoving.x)
						{
							strPath = "Prefabs/Puzzle/Puzzle Object/P-Object (MovingWalk) Right";
						}
						else
						{
							strPath = "Prefabs/Puzzle/Puzzle Object/P-Object (MovingWalk) Left";
						}
					}
					else if (y < slotTurnMoving.y)
					{
						strPath = "Prefabs/Puzzle/Puzzle Object/P-Object (MovingWalk) Down";
					}
					else
					{
						strPath = "Prefabs/Puzzle/Puzzle Object/P-Object (MovingWalk) Up";
					}

                    m_goTurnMoving = GSingletonMono<GPoolManager>.Inst.Add(strPath, tmCache);
                    Transform transform = m_goTurnMoving.transform;
                    transform.parent = tmCache;
                    transform.localPosition = Vector3.zero;
                    transform.localScale = Vector3.one;

                    m_goTurnMoving.SetActive(true);
                }
			}
			else if (null != m_goTurnMoving)
			{
                GSingletonMono<GPoolManager>.Inst.Delete(m_goTurnMoving);
				m_goTurnMoving = null;
			}
		}
	}

    //! Update moving item
	public E_STATE UpdateSlotMovingItem(bool IsCross)
    {
        // check empty
        if (null == item)
        {
			// check item cerate flag
			if (createItem)
			{
				// A new item gets the pet type chosen by PBlockManager and the offset (0,
				// BLOCK_HEIGHT, 0). Its targetPos is set to this slot's own position so it drops
				// into place.
				item = PBlockItem.Create(this, GSingletonMono<PBlockManager>.Inst.GetCreatePetType(), new Vector3(0, PConfig.BLOCK_HEIGHT, 0), 0);
				item.warp = m_IsWarp;
				
				item.targetPos = tmCache.localPosition;
				return E_STATE.Moving;
			}

			bool IsCrossSlot = false;			
			// Diagonal pulling is allowed only when the caller asks for it and PBlockManager
			// reports no line-moving block at this cell.
			bool IsCrossEnable = IsCross ? !GSingletonMono<PBlockManager>.Inst.IsLineMovingBlock(x, y) : false;

			// get search item
			PBlockSlot search = _GetSearchSlot(IsCrossEnable, out IsCrossSlot);
            // check null
            if (null != search && null != search.item)
            {                
                // check active
                if (search.item.enabled == false)
                {
					// The hand-off happens only when the source item is disabled; an enabled
					// source item yields Wait. The item moves here, the source is cleared, and the
					// item is retargeted to this slot.
					item = search.item;
					search.item = null;
					
					item.targetPos = tmCache.localPosition;
					item.slot = this;
					item.warp = m_IsWarp;
					
					// Recursing with IsCross false lets the emptied source refill straight from
					// its own search slot, or spawn an item, so the refill travels up the column
					// within one call.
					search.UpdateSlotMovingItem(false);
                    return E_STATE.Moving;
                }
                else
                {                   
					return E_STATE.Wait;
                }
            }			
        }

        // Reached when this slot already held an item or no source item was found. An enabled item
        // is treated as still moving and yields Wait.
        if (null != item)
        {
            // check moving active
            if (item.enabled)
			{
				return E_STATE.Wait;
			}
        }

        return E_STATE.None;
    }

	/// <summary>
	/// Clears only board, water, shield, fxSOS and fxWarp. The arrive, warp and turn-moving
	/// overlays, the item and m_IsWarp are left as they are.
	/// </summary>
	public void Reset()
	{
		board = false;
		water = false;
		shield = false;
		fxSOS = false;
		fxWarp = false;
	}

	/// <summary>
	/// Returns true only for an item that was in moveState. That item is switched to the Arrived
	/// motion with its speed reset, and switching is cleared in every case.
	/// </summary>
	public bool EndMovingItem()
	{
		if (null == item)
			return false;

		item.swiching = false;
		if (item.moveState)
		{
			item.moveState = false;
			item.motion = PBlockItem.E_MOTION.Arrived;
			item.ResetMovingSpeed();
			return true;
		}
		return false;		
	}

	public bool SetTurnMovingItem()
	{
		if (null == slotTurnMoving)
		{
			return false;
		}
		// Phase one copies the reference only. This slot keeps its item until its own
		// UpdateTurnMovingItem call replaces it.
		slotTurnMoving.itemTurnMoving = item;
		return true;
	}

	public bool UpdateTurnMovingItem(List<PBlockSlot> listCheck)
	{
		if (null == slotTurnMoving)
		{
			return false;
		}
		// Phase two takes the staged item, which may be null and leaves the slot empty. listCheck
		// collects each updated slot at most once.
		item = itemTurnMoving;
		itemTurnMoving = null;

		if (null != item)
		{
			item.targetPos = tmCache.localPosition;
			item.slot = this;
		}
		if (listCheck.Contains(this) == false)
		{
			listCheck.Add(this);
		}
		return true;
	}

	// get search slot
    PBlockSlot _GetSearchSlot(bool IsCross, out bool IsCrossSlot)
    {
        PBlockSlot ret = null;
		IsCrossSlot = false;
		// Crossing tries the left neighbour of the search cell first, then the right one. Example:
		// search cell (3,1) tries (2,1), which needs enableRight and enableBottom, then (4,1),
		// which needs enableLeft and enableBottom. IsCrossSlot becomes true even when neither
		// qualifies.
		if (IsCross && m_IsWarp == false)
        {
            if (ret == null)
            {
                if (null != (ret = _GetEnableSlotSearchSlot(searchSlotX - 1, searchSlotY)))
                {
                    if (false == ret.enableRight || false == ret.enableBottom)
                    {
                        ret = null;
                    }
                }

                if (ret == null)
                {
                    if (null != (ret = _GetEnableSlotSearchSlot(searchSlotX + 1, searchSlotY)))
                    {
                        if (false == ret.enableLeft || false == ret.enableBottom)
                        {
                            ret = null;
                        }
                    }
                }
				IsCrossSlot = true;
            }			
        }		
		else if( m_IsWarp || (m_IsWarp == false && enableTop) )
		{
			ret = _GetEnableSlotSearchSlot(searchSlotX, searchSlotY);
		}
        return ret;
    }

	public bool DeleteArrive()
	{
		if (null == item)
			return false;

		if (false == missionArrive)
		{
			return false;
		}
		
		// Only VACCINE and SEED items on an arrive slot are collected. Each one adds a quest
		// count, updates its mission, plays a sound, lowers the special pet count and goes back to
		// the pool. Other types stay and return false.
		switch (item.mapType)
		{
		case PMapData.E_TYPE.VACCINE:
			
			GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "Vaccine", 1);
			GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.VACCINE);
			break;
		case PMapData.E_TYPE.SEED:
			
			GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "Seed", 1);
			GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.SEED);
			break;
		default:
			return false;
		}

		GSingletonMono<GSoundManager>.Inst.Add("Sounds/MissionObject (GET)", false, null, 0);
		GSingletonMono<PBlockManager>.Inst.RemoveSpecialPetCount(item.mapType);
        GSingletonMono<GPoolManager>.Inst.Delete(item.gameObject);

		item = null;
		return true;		
	}

	public void DeleteItemPool()
	{
		// check empty
		if (null == item)
			return ;
		
		// The item is reset before it goes back to the pool, and the slot is emptied.
		item.Reset();
        GSingletonMono<GPoolManager>.Inst.Delete(item.gameObject);
		
		item = null;
	}

	public bool DeleteItem(int nValue, bool IsImmediately, bool IsNear)
	{
		// check empty
		if (null == item)
			return false;

		// Only a direct deletion (IsNear false) hits the four orthogonal neighbours through
		// DeleteNearBlock, so near-hits do not spread further from this method.
		if (IsNear == false)
		{
			GSingletonMono<PPlayManager>.Inst.DeleteNearBlock(x - 1, y);
			GSingletonMono<PPlayManager>.Inst.DeleteNearBlock(x + 1, y);
			GSingletonMono<PPlayManager>.Inst.DeleteNearBlock(x, y - 1);
			GSingletonMono<PPlayManager>.Inst.DeleteNearBlock(x, y + 1);
		}

		// item delete check
		if (IsImmediately || item.Delete(IsNear))
		{
			// check
			if (IsImmediately || item.isBox || item.isIce || item.isImmediately)
			{
				// get type
				PMapData.E_TYPE type = item.mapType;			
				
				// random skill
				GSingletonMono<PRandomSkillManager>.Inst.AddMatched(item.value);
				
				// delete pool
				DeleteItemPool();
				
				// The type was read before DeleteItemPool cleared the item. SPET1 leaves a water
				// bubble, SPET3 a shield, and VIRUS_BOTTLE spawns a virus in the same slot; VIRUS
				// updates its mission and SEED_BOTTLE is reported to PPlayManager. Every path here
				// returns false.
				switch (type)
				{
					// check water
				case PMapData.E_TYPE.SPET1:
					water = true;
					GSingletonMono<PQuestManager>.Inst.AddCount("Pet", "Bubble", 1);
					break;
					
					// check shield
				case PMapData.E_TYPE.SPET3:
					shield = true;			
					GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.SHIELD);
					break;
					
					// check virus bottles
				case PMapData.E_TYPE.VIRUS_BOTTLE:
					PBlockItem.Create(this, PMapData.E_TYPE.VIRUS, Vector3.zero, 0);
					break;
					
					// check virus
				case PMapData.E_TYPE.VIRUS:
					GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.VIRUS);
					break;

				case PMapData.E_TYPE.SEED_BOTTLE:
					GSingletonMono<PPlayManager>.Inst.AddSeedBottle(this);
					break;
				}
				return false;
			}

			// 2016.03.24
			// special slot check
			PBlockItem.E_SPECIAL special = item.special;
			// Total marks a normal item. A special item triggers its effect through PPlayManager;
			// except for Unicorn, the item is checked for null again and returned to the pool,
			// while a Unicorn stays in the slot.
			if (special != PBlockItem.E_SPECIAL.Total)
			{
                GSingletonMono<PPlayManager>.Inst.DeleteSpcialBlock(this, nValue, item.special, false);

                if(special != PBlockItem.E_SPECIAL.Unicorn)
                {
                    if (null != item)
                    {
                        GSingletonMono<GPoolManager>.Inst.Delete(item.gameObject);
                        item = null;
                    }
                }
				return false;
			}
			
			// check over count
			if (1 < item.overlapCount)
			{
				item.overlapCount--;
				item.motion = PBlockItem.E_MOTION.OverlapCountDown;
				return false;
			}
			
			// check random count
			if (1 < item.randomCount)
			{
				item.randomCount--;
				item.motion = PBlockItem.E_MOTION.RandomCountDown;
				return false;
			}
			
			// The only true result. The item plays its Match motion and is still in the slot when
			// this returns.
			item.motion = PBlockItem.E_MOTION.Match;
			return true;
		}
		return false;		
	}

	PBlockSlot _GetEnableSlotSearchSlot(int x, int y)
	{
		PBlockSlot ret = GSingletonMono<PBlockManager>.Inst.FindSlot(x, y);
		
		// check empty slot
		if (null == ret || null == ret.item || ( null != ret.item && ret.item.enableDropMoving == false))
			return null;

		return ret;		
	}
	
	/// <summary>
	/// Rows grow downward: slot (2,3) sits at (2*BLOCK_WIDTH, -3*BLOCK_HEIGHT). New slots are open
	/// on all four sides, are not warp, and have nothing staged.
	/// </summary>
	public static PBlockSlot Create(bool isMoving, Transform tmParent, int x, int y, bool IsCreateItem, int nSearchSlotX, int nSearchSlotY)				//!< 슬롯 생성
	{
		GameObject obj = new GameObject(string.Format("Slot_{0}_{1}", x, y));
		PBlockSlot ret = obj.AddComponent<PBlockSlot>();
		
		ret.x = x;
		ret.y = y;
		
		ret.tmCache.parent = tmParent;
		ret.tmCache.localPosition = new Vector3(x * PConfig.BLOCK_WIDTH, -y * PConfig.BLOCK_HEIGHT);
		ret.tmCache.localScale = Vector3.one;

		ret.moving = isMoving;
		ret.createItem = IsCreateItem;
        ret.itemTurnMoving = null;
        
        ret.enableTop = true;
        ret.enableBottom = true;
        ret.enableLeft = true;
        ret.enableRight = true;

		ret.searchSlotX = nSearchSlotX;
		ret.searchSlotY = nSearchSlotY;

		ret.m_IsWarp = false;

        ret.gameObject.SetActive(true);
		return ret;
	}

	public static void Swap(PBlockSlot lhs, PBlockSlot rhs)
	{
		// Exchanges items through the setter, so moving is refreshed on both slots, then points
		// each item back to its new slot. Both slots must hold items, since slot is set on each.
		PBlockItem item = lhs.item;
		lhs.item = rhs.item;
		rhs.item = item;

		lhs.item.slot = lhs;
		rhs.item.slot = rhs;
	}

}//class PBlockSlot : MonoBehaviour
