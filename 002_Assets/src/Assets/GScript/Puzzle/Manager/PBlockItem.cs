/*
 * Holds the state and behavior of one puzzle-board piece: ordinary pets, special boosters, special
 * pets, obstacles and zombies. The static Create pulls a prefab from the pool by map type, parents
 * it under a PBlockSlot, and sets up HP, turn period, counters and board or grill flags. At
 * runtime the targetPos setter starts movement, and Update moves the piece toward its slot each
 * frame until it arrives, then reparents it. ProcessTurn runs zombie turns. Delete applies one hit
 * and returns true only when the piece itself should be removed. Many steps report to shared
 * singletons (PBlockManager, PPlayManager, PQuestManager, GPoolManager, GSoundManager), so call
 * order affects quest and mission counts.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 퍼즐 블럭 정보
/// </summary>
public class PBlockItem : MonoBehaviour
{
	#region enum
	/// <summary>
	/// 블럭 타입
	/// </summary>
	public enum E_TYPE
	{
		/// <summary>
		/// Delete uses this to decide how mission progress is counted: Normal goes through the pet
		/// switch, Special through the booster switch, and Monser pieces report nothing there.
		/// </summary>
		Normal,
		Monser,
		Special,
		Total,
	}

	/// <summary>
	/// 블럭 타입(팻블럭 전용)
	/// </summary>
	public enum E_PET
	{
		/// <summary>
		/// These values are read only inside Delete's Normal branch. Bubble, Overlap and Random
		/// count nothing; Arrow fires at a monster; Shield adds a quest count; any other value
		/// falls to the default per-number pet count.
		/// </summary>
		Bubble,
		Arrow,
		Shield,
		Overlap,
		Random,
		Virus,
		VirusBottle,
		Vaccine,
		SeedBottle,
		Seed,
		Total,
	}

	/// <summary>
	/// 몬스터 공격 타입
	/// </summary>
	public enum E_ATTACK
	{
		/// <summary>
		/// ProcessTurn casts the block number to this enum, so a zombie's value picks its attack: 0
		/// freezes, 1 changes, 2 heals. Any other value matches no case and the zombie does not
		/// attack.
		/// </summary>
		Ice,
		Change,
		Heal,
		Total,
	}

	/// <summary>
	/// 특수 타입
	/// </summary>
	public enum E_SPECIAL
	{
		/// <summary>
		/// Delete reports mission progress only for Horz, Vert and Bomb, by offsetting from a base
		/// mission by the block number. Normal and Unicorn report nothing.
		/// </summary>
		Normal,		/// 일반
		Horz, 		/// 줄 지우는 부스터(가로)
		Vert,		/// 줄 지우는 부스터(세로)
		Bomb,		/// 폭탄 부스터
		Unicorn,	/// 유니콘 부스터
		Total,
	}

	/// <summary>
	/// 블럭 애니메이션 타입
	/// </summary>
	public enum E_MOTION
	{
		/// <summary>
		/// Each value maps to a fixed animator trigger name in the motion setter. Renaming a
		/// trigger in the animator controller breaks that mapping without any error.
		/// </summary>
		Twinkle,
		Arrived,
		Hint,
		HintStop,
		Match,
		OverlapCountDown,
		RandomCountDown,
		ZombieDie,
		ZombieDamage,
		ZombieIceMaking,
		Total,
	}
	#endregion enum

	#region public variable
	/// <summary>
	/// The block number. It selects the prefab variant in Create, the icon sprite in
	/// ChangeRandomItem, the attack kind for zombies, and the mission offset in Delete.
	/// </summary>
	public int								value					= 0;		/// 블럭 번호
	public E_TYPE							type					= E_TYPE.Total; /// 타입
	public E_SPECIAL						special					= E_SPECIAL.Total;	/// 특수 타입
	public E_PET							pet						= E_PET.Total;	/// 블럭 타입(팻블럭 전용)
	/// <summary>
	/// ProcessTurn lets a zombie act only after this many turns have passed since it last acted.
	/// Create copies it from the map header.
	/// </summary>
	public int								turnTotal				= 0;			/// 몬스터 턴 수
	public UISprite							uiSpriteIcon			= null;			/// 아이콘 이미지
	public UISprite							uiSpriteEye				= null;			/// 눈 이미지
	public PBlockItemHP						blockItemHP				= null;			/// 몬스터 체력
	public PBlockItemDamage					blockItemDamage			= null;			/// 몬스터 데미지
	/// <summary>
	/// overlapCount and randomCount both write to this one label and to the mark, so whichever was
	/// set last is what shows.
	/// </summary>
	public UILabel							uiLabelCount			= null;			/// overlap/Random 수
	public GameObject						goOverlapMark			= null;			/// overlapMark
	#endregion public variable

	#region private variable

	private Transform						m_tmCache				= null;		/// Transform 캐시
	private Animator						m_animator				= null;
	/// <summary>
	/// Created only on demand through fxRigidBody. Create forces that for zombies. Delete and
	/// isEnabled test the field itself, so a piece that never touched the property has no delete
	/// animation.
	/// </summary>
	private PFXRigidbody					m_fxRigidBody			= null;		/// Delete 애니메이션
	/// <summary>
	/// Non-null exactly when the piece has a grill. The grill getter reports that, and ChangeParent
	/// moves this object along with the block.
	/// </summary>
	private GameObject						m_goGrill				= null;		/// Grill 오브젝트
	private PObstacleBox					m_obstacleBox			= null;		/// 상자2스텝 정보
	private GCryptValue<int>				m_cvHP					= null;			/// 체력
	private GCryptValue<int>				m_cvMaxHP				= null;			/// Max 체력
	private GCryptValue<int>				m_cvOverlapCount		= null;			/// 겹쳐서 나오는 수
	private GCryptValue<int>				m_cvRandomCount			= null;			/// 랜덤으로 나오는 수
	private GCryptValue<int>				m_cvTurnCount			= null;
	/// <summary>
	/// Distance left over when the last frame overshot the target. Update adds it to the next
	/// frame's step, so fast pieces keep their pace across successive moves.
	/// </summary>
	private float							m_fMovement				= 0.0f;		/// 목표까지의 기존 거리에서 더한 이동치
	/// <summary>
	/// The target is stored relative to the slot's local position, not in the parent's space. The
	/// targetPos setter subtracts the slot position, and warp resets it to zero.
	/// </summary>
	private Vector3							m_vTargetPos			= Vector3.zero; /// 이동할 목표치
	private bool							m_IsMoveState			= false;
	#endregion

	#region property
	/// <summary>
	/// The map cell type the piece was created from. Most capability checks (isBox, isIce, the
	/// enable properties, Delete) branch on this rather than on type.
	/// </summary>
	public PMapData.E_TYPE					mapType								{ get; set; }
	public PBlockSlot						slot								{ get; set; }
	public int								attackRate							{ get; set; }
	/// <summary>
	/// ProcessTurn draws a number from 0 to 99. Values below movingRate move the zombie, and values
	/// below movingRate plus attackRate attack. For ZOMBIE2 (30 and 60): 0–29 move, 30–89 attack,
	/// 90–99 do nothing.
	/// </summary>
	public int								movingRate							{ get; set; }
	public int								specialValue						{ get; set; }
	public float							speed								{ get; set; }
	public bool								warp								{ get; set; }
	public bool								enableSpecialDelete					{ get; set; }
	public bool								aniMatch							{ get; set; }
	/// <summary>
	/// Filled in from outside. ProcessTurn advances its count every turn, even for pieces with no
	/// HP, and Reset returns its object to the pool.
	/// </summary>
	public PBlockChangeProgress				changeProgress						{ get; set; }
	public PBlockTimeBomb					timeBomb							{ get; set; }
	public bool								swiching							{ get; set; }		/// 스위칭 블럭 여부

	/// <summary>
	/// Caches the Transform on first read, because Update and the fill calculation read it every
	/// frame.
	/// </summary>
	public Transform tmCache {
		get {
			if(null == m_tmCache) {
				m_tmCache = base.transform;
			}
			return m_tmCache;
		}
	}

	public Animator animator {
		get {
			if(null == m_animator) {
				m_animator = GetComponentInChildren<Animator>();
			}
			return m_animator;
		}
	}

	/// <summary>
	/// Reading this property adds a PFXRigidbody component if none is cached, so even a read
	/// creates one. Use m_fxRigidBody directly to test whether it exists.
	/// </summary>
	public PFXRigidbody fxRigidBody {
		get {
			if(null == m_fxRigidBody) {
				m_fxRigidBody = gameObject.AddComponent<PFXRigidbody>();
			}
			return m_fxRigidBody;
		}
	}

	/// <summary>
	/// Setting true pulls a grill object from the pool and reparents it to the slot rather than the
	/// block, so it stays put while the block moves. Setting false returns it to the pool. Repeated
	/// sets with the same value do nothing.
	/// </summary>
	public bool grill {
		get {
			return null != m_goGrill;
		}
		set
		{
			if(value)
			{
				if(null == m_goGrill)
				{
					m_goGrill = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Puzzle/Obstacles/Obstacle (Grill)", tmCache);

				    Transform tm = m_goGrill.transform;
				    tm.parent = slot.tmCache;
				    tm.localPosition = Vector3.zero;
				    tm.localScale = Vector3.one;

					m_goGrill.SetActive(true);
				}
			}
			else if(null != m_goGrill)
			{
				GSingletonMono<GPoolManager>.Inst.Delete(m_goGrill);
				m_goGrill = null;
			}
		}
	}

	public PObstacleBox obstacleBox {
		get {
			if(null == m_obstacleBox) {
				m_obstacleBox = gameObject.GetComponent<PObstacleBox>();
			}
			return m_obstacleBox;
		}
	}

	/// <summary>
	/// 상자 인지 여부
	/// </summary>
	public bool isBox {
		get {
			// BOARD_BOX and BOARD_2BOX count as boxes too, so they get box blocking and box break
			// handling while the slot also keeps its board flag.
			return  (mapType == PMapData.E_TYPE.BOX) || 
					(mapType == PMapData.E_TYPE.BOX2) || 
					(mapType == PMapData.E_TYPE.BOARD_BOX) || 
					(PMapData.E_TYPE.BOARD_2BOX == mapType);
		}
	}

	/// <summary>
	/// 얼음 인지 여부
	/// </summary>
	public bool isIce {
		get {
			return  PMapData.E_TYPE.ICE == mapType;
		}
	}

	/// <summary>
	/// 드랍 이동 가능 상태 true 가능/ false 불가능
	/// </summary>
	public bool enableDropMoving {
		// A piece with HP left also stays put, so zombies and two-step boxes that are still intact
		// never fall.
		get {
			if(true == grill || true == isIce || true == isBox || 
				0 < hp || type == PBlockItem.E_TYPE.Monser || 
				mapType == PMapData.E_TYPE.ROCK)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// 입력 이동 가능 상태 true 가능/ false 불가능
	/// </summary>
	public bool enableInputMoving {
		get {
			// Same blocks as drop movement, plus VIRUS, which may fall but cannot be swapped by
			// the player. OnPress checks this before forwarding a press.
			if(true == grill || true == isIce || true == isBox || 
				0 < hp || type == PBlockItem.E_TYPE.Monser || 
				mapType == PMapData.E_TYPE.ROCK ||
				mapType == PMapData.E_TYPE.VIRUS)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// 부스터 이동 가능 상태 true 가능/ false 불가능
	/// </summary>
	public bool enableBoosterMoving {
		get {
			// This is the strictest of the movement checks. It also excludes carrots, vaccine and
			// virus bottles, and OnClick uses it to decide whether a booster can target this slot.
			if(true == grill || true == isIce || true == isBox || 0 < hp || 
				type == PBlockItem.E_TYPE.Monser ||  
				mapType == PMapData.E_TYPE.ROCK ||
				mapType == PMapData.E_TYPE.CARROT ||
				mapType == PMapData.E_TYPE.VACCINE ||
				mapType == PMapData.E_TYPE.VIRUS_BOTTLE ||
				mapType == PMapData.E_TYPE.VIRUS)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// 매칭 가능 상태 true 가능/ false 불가능
	/// </summary>
	public bool enableMatching {
		get {
			// Unlike the movement checks, a grill or remaining HP does not block matching. Only
			// the cell type matters here.
			if(true == isIce || true == isBox ||
				mapType == PMapData.E_TYPE.VIRUS_BOTTLE || mapType == PMapData.E_TYPE.VIRUS ||
				mapType == PMapData.E_TYPE.VACCINE ||
				mapType == PMapData.E_TYPE.ROCK ||
				mapType == PMapData.E_TYPE.SEED_BOTTLE || mapType == PMapData.E_TYPE.SEED ||
				mapType == PMapData.E_TYPE.CARROT)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// 즉시 파괴되는 장애물인 지 / 다른 효과에 의해 파괴되지 않는 장애물
	/// </summary>
	public bool isImmediately {
		get {
			// These types skip HP, ice and box handling in Delete. Any hit removes them at once,
			// with their own effect and sound.
			if(mapType == PMapData.E_TYPE.VIRUS_BOTTLE || mapType == PMapData.E_TYPE.VIRUS ||
				mapType == PMapData.E_TYPE.SEED_BOTTLE)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 타겟 위치 값 설정
	/// </summary>
	public Vector3 targetPos {
		// Converts the absolute target to a slot-relative offset and enables the component, so
		// Update resumes moving. The fill amount is refreshed at once, so the icon is clipped
		// correctly before the first frame of movement.
		set {
			m_vTargetPos = value - slot.tmCache.localPosition;
			enabled = true;
			moveState = true;

			_UpdateFillAmount();
		}
	}

	/// <summary>
	/// 블럭 모션
	/// </summary>
	public E_MOTION motion {
		// Does nothing if no child Animator exists. Match also sets aniMatch so other code can
		// tell that the match animation has started.
		set {
			if(null == animator) {
				return;
			}

			switch(value) {
			case E_MOTION.Twinkle : animator.SetTrigger("Twinkle"); break;
			case E_MOTION.Arrived : animator.SetTrigger("Arrived"); break;
			case E_MOTION.Hint : animator.SetTrigger("Hint"); break;
			case E_MOTION.HintStop : animator.SetTrigger("HintStop"); break;
			case E_MOTION.Match :
				aniMatch = true;
				animator.SetTrigger("Match");
				break;
			case E_MOTION.OverlapCountDown : animator.SetTrigger("Overlap CountDown"); break;
			case E_MOTION.RandomCountDown : animator.SetTrigger("Random CountDown"); break;
			case E_MOTION.ZombieDie : animator.SetTrigger("Zombie-Die"); break;
			case E_MOTION.ZombieDamage : animator.SetTrigger("Zombie-Damage"); break;
			case E_MOTION.ZombieIceMaking : animator.SetTrigger("Zombie-IceMaking"); break;
			}
		}
	}

	/// <summary>
	/// 체력
	/// </summary>
	public int hp {
		// The backing value is created lazily, so reading hp on a fresh piece gives the default
		// (0) and not null.
		get {
			if(null == m_cvHP) {
				m_cvHP = new GCryptValue<int>();
			}
			return m_cvHP.value;
		}
		set {
			if(null == m_cvHP) {
				m_cvHP = new GCryptValue<int>();
			}

			// The new value is capped at maxHP. For example, with maxHP 5, setting 8 stores 5. The
			// HP bar, the animator parameter and the low-HP voice update only when a blockItemHP
			// is assigned.
			if(m_cvHP.value != value) {
				m_cvHP.value = Mathf.Min(value, maxHP);
				if(null != blockItemHP) {
					// Fraction of HP left. With 1 of 10 left, fHP is 0.1, the animator gets 10,
					// and because 0.1 is at or below the threshold the voice clip plays.
					float fHP = (float)m_cvHP.value / (float)maxHP;
					blockItemHP.hp = fHP;
					animator.SetInteger("HP", (int)(fHP * 100.0f));

					if(0.1f >= fHP) {
						GSingletonMono<GSoundManager>.Inst.Add("Sounds/Voice (haha)", false, null, 0.0f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Max 체력
	/// </summary>
	public int maxHP {
		get {
			if(null == m_cvMaxHP) {
				m_cvMaxHP = new GCryptValue<int>();
			}
			return m_cvMaxHP.value;
		}
		set {
			if(null == m_cvMaxHP) {
				m_cvMaxHP = new GCryptValue<int>();
			}

			// Changing the maximum also refills hp to the new value. Create relies on this when it
			// assigns zombie and two-step box HP. Setting the same value again leaves hp alone.
			if(m_cvMaxHP.value != value) {
				m_cvMaxHP.value = value;
				hp = value;
			}
		}
	}

	/// <summary>
	/// 겹쳐서 나오는 수
	/// </summary>
	public int overlapCount {
		set {
			if(null == m_cvOverlapCount) {
				m_cvOverlapCount = new GCryptValue<int>();
			}

			// Counts above 1 show the number and the mark; 1 or less only hides the mark and
			// leaves the label text as it was.
			if(m_cvOverlapCount.value != value) {
				m_cvOverlapCount.value = value;
				if (1 < value)
				{
					if (null != uiLabelCount)
					{
						uiLabelCount.text = value.ToString();
					}

					if (null != goOverlapMark)
					{
						goOverlapMark.gameObject.SetActive(true);
					}
				}
				else if (null != goOverlapMark)
				{
					goOverlapMark.gameObject.SetActive(false);
				}
			}
		}
		get {
			if(null == m_cvOverlapCount) {
				m_cvOverlapCount = new GCryptValue<int>();
			}
			return m_cvOverlapCount.value;
		}
	}

	/// <summary>
	/// 랜덤으로 나오는 수
	/// </summary>
	public int randomCount {
		set {
			if(null == m_cvRandomCount) {
				m_cvRandomCount = new GCryptValue<int>();
			}

			if(m_cvRandomCount.value != value) {
				m_cvRandomCount.value = value;
				if (1 < value)
				{
					if (null != uiLabelCount)
					{
						uiLabelCount.text = value.ToString();
					}

					if (null != goOverlapMark)
					{
						goOverlapMark.gameObject.SetActive(true);
					}
				}
				else if (null != goOverlapMark)
				{
					goOverlapMark.gameObject.SetActive(false);
				}
			}
		}
		get {
			if(null == m_cvRandomCount) {
				m_cvRandomCount = new GCryptValue<int>();
			}
			return m_cvRandomCount.value;
		}
	}

	/// <summary>
	/// TURN 카운터
	/// </summary>
	public int turnCount {
		set {
			if(null == m_cvTurnCount) {
				m_cvTurnCount = new GCryptValue<int>();
			}

			// Unlike the other counters this one has no display. ProcessTurn uses it as the tick
			// counter toward turnTotal.
			if(m_cvTurnCount.value != value) {
				m_cvTurnCount.value = value;
			}
		}
		get {
			if(null == m_cvTurnCount) {
				m_cvTurnCount = new GCryptValue<int>();
			}
			return m_cvTurnCount.value;
		}
	}

	/// <summary>
	/// 이동을 위한 상태값
	/// </summary>
	public bool moveState {
		set {
			m_IsMoveState = value;
		}
		get {
			return m_IsMoveState;
		}
	}

	/// <summary>
	/// 활성화 상태
	/// </summary>
	public bool isEnabled {
		get {
			// Counts as busy while it is still moving (component enabled) or while its delete
			// animation is running.
			return base.enabled || (null != m_fxRigidBody && m_fxRigidBody.enabled);
		}
	}
	#endregion

	#region cycle
	/// <summary>
	/// 갱신
	/// </summary>
	private void Update() {

		// 목표
		if( false == swiching && warp && ( slot.tmCache != tmCache.parent ) )
		{
			ChangeParent(slot.tmCache);
			// Starts the piece one block height above the slot with a target of zero, so it drops
			// in from just above.
			tmCache.localPosition = new Vector3(0.0f, PConfig.BLOCK_HEIGHT, 0.0f);
			m_vTargetPos = Vector3.zero;
		}

		float dt = Time.deltaTime;
		Vector3 v = tmCache.localPosition;
		Vector3 dif = m_vTargetPos - v;
		float d = dif.magnitude;
		// Step length for this frame. Speed grows each frame (see below), so falls accelerate
		// until ResetMovingSpeed is called.
		float r = speed * dt;

		// Adds the surplus left from overshooting on the previous move, then clears it so it is
		// used only once.
		if(0.0f < m_fMovement) {
			r += m_fMovement;
			m_fMovement = 0.0f;
		}

		// An overshoot ends the move. For example, speed 10 and dt 0.1 give r = 1; with d = 0.4
		// the piece lands exactly, 0.6 is saved, and the component turns itself off.
		if(r > d) {
			m_fMovement += r - d;
			r = d;

			enabled = false;
		}

		v += dif.normalized * r;

		tmCache.localPosition = v;

		speed += PConfig.ITEM_MOVING_ACC * dt;

		// 목표가 되면 변경
		if(false == enabled) {
			ChangeParent(slot.tmCache);
		}

		_UpdateFillAmount();
	}

	/// <summary>
	/// 초기화
	/// </summary>
	private void Awake() {
		aniMatch = false;
	}
	#endregion

	#region public method
	/// <summary>
	/// 초기화
	/// </summary>
	public void Reset() {
		// Returns pooled state to defaults. The grill is returned to the pool, counters are
		// cleared (which also hides the overlap mark), and attached extras are released.
		enabled = false;
		aniMatch = false;
		grill = false;
		swiching = false;
		overlapCount = 0;
		randomCount = 0;

		// Pairs with the AddSpecialPetCount calls in Create, so the manager's tally of special
		// pieces drops when this one is reset.
		GSingletonMono<PBlockManager>.Inst.RemoveSpecialPetCount(mapType);

		if(null != changeProgress) {
			GSingletonMono<GPoolManager>.Inst.Delete(changeProgress.gameObject);
			changeProgress = null;
		}

		if(null != timeBomb) {
			// A time bomb still attached at reset is counted toward the TimeBomb quest before its
			// object goes back to the pool.
			GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "TimeBomb", 1);
			GSingletonMono<GPoolManager>.Inst.Delete(timeBomb.gameObject);
			timeBomb = null;
		}

		if(null != uiSpriteIcon)
		{
			uiSpriteIcon.type = UIBasicSprite.Type.Simple;
        }
	}

	/// <summary>
	/// 이동 가속도 초기화
	/// </summary>
	public void ResetMovingSpeed() {
		// Restores the base speed and drops any saved overshoot, so the next move starts fresh.
		speed = PConfig.ITEM_MOVING_SPEED;
		m_fMovement = 0.0f;
	}

	/// <summary>
	/// 턴 처리
	/// </summary>
	public bool ProcessTurn(List<PBlockSlot> listCheck) {

		// Progress advances every turn before any other check, even for pieces without HP.
		if(null != changeProgress) {
			changeProgress.count++;
		}

		// 체력이 비어 있으면 처리하지 않음
		if(0 >= hp) {
			return false;
		}

		// With turnTotal 3, turns 1 and 2 return early. On turn 3 the count reaches 3, the piece
		// acts, and the counter resets to 0.
		turnCount++;
		if(turnTotal > turnCount) {
			return false;
		}

		bool bMoved = false;
		turnCount = 0;

		if(E_TYPE.Monser == type) {

			// One draw from 0 to 99 decides between moving and attacking, so the two rates split a
			// single range and are not separate chances.
			int rand = Random.Range(0, 100);

			// 몬스터 Random Moving
			if(rand < movingRate) {
				GSingletonMono<PBlockManager>.Inst.MovingRandomItem(slot, listCheck);
				bMoved = true;
			}

			// 몬스터 공격
			else if(rand < movingRate + attackRate){

				PBlockItem item = null;
				string aniHit = string.Empty;
				string bullet = string.Empty;

				switch((E_ATTACK)value)
				{
				case E_ATTACK.Ice :
					item  = GSingletonMono<PBlockManager>.Inst.GetRandomItemNormal(true);
					GSingletonMono<GSoundManager>.Inst.Add("Sounds/Zombie (Attack)", false, null, 0.0f);
					break;

				case E_ATTACK.Change :
					item  = GSingletonMono<PBlockManager>.Inst.GetRandomItemNormal(true);
					aniHit = "ZombieBullet Arrived";
					bullet = "Prefabs/Fx/Zombie/Zombie-2/Fx-ZombieBullet (Skull)";
					GSingletonMono<GSoundManager>.Inst.Add("Sounds/Zombie (Attack)2", false, null, 0.0f);
					break;

				case E_ATTACK.Heal:
					item = GSingletonMono<PBlockManager>.Inst.GetRandomItemMonster();
					GSingletonMono<GSoundManager>.Inst.Add("Sounds/Zombie (Attack)3", false, null, 0.0f);

					if(null != item) {
						// A heal is dropped if it would target the zombie itself or a monster
						// already at full HP. The sound has already played, though.
						if(this == item || item.hp == item.maxHP) {
							item = null;
						} else {
							aniHit = "ZombieBullet(HP) Arrived";
							bullet = "Prefabs/Fx/Zombie/Zombie-3/Fx-ZombieBullet (HP)";	
						}
					}
					break;
				}

				if(null != item) {
					motion = E_MOTION.ZombieIceMaking;

					// Raises the target slot's wait count before launching the effect, so that
					// slot is held while the projectile travels. The effect is given the block
					// number to pick its attack.
					item.slot.wait++;
					PFXAnimation fx = PFXAnimation.Create("Prefabs/Fx/Zombie/Zombie-1/Fx-Zombie-0", slot.tmCache, item.slot, value);
					fx.aniTrigger = aniHit;
					fx.bullet = bullet;
				}
			}
		}
		return bMoved;
	}

	/// <summary>
	/// Change Random Item
	/// </summary>
	public void ChangeRandomItem() {

		// Candidates are every pet number from 1 to petCount except the current one. With petCount
		// 5 and value 3 the list is 1, 2, 4, 5. After Create sets value to 0, every number is a
		// candidate.
		List<int> listPet = new List<int>();

		for(int i = 1; i < GSingletonMono<PBlockManager>.Inst.map.petCount + 1; ++i) {
			if(value == i) { continue; }
			listPet.Add(i);
		}

		// The icon and closed-eye sprites are renamed from the chosen number, and value is updated
		// to match.
		int rand = listPet[Random.Range(0, listPet.Count)];
		uiSpriteIcon.spriteName = "Pet" + rand.ToString();
		uiSpriteEye.spriteName = "Pet" + rand.ToString() + "-CloseEye";

		value = rand;
	}

	/// <summary>
	/// Press Event
	/// </summary>
	private void OnPress(bool isDown) {
		// Presses are ignored for pieces the player cannot swap, so the play manager never starts
		// a drag on them.
		if(false == enableInputMoving) { return; }
		GSingletonMono<PPlayManager>.Inst.OnPressItem(this, isDown);
	}

	/// <summary>
	/// Click Event (Booster Touch)
	/// </summary>
	private void OnClick() {
		if(false == enableBoosterMoving) { return; }

		// Touching a piece only records the slot while the booster choice popup is open. At any
		// other time the click is ignored.
		if( GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.gameObject.activeSelf )
		{
			GSingletonMono<PUIManager>.Inst.uiPopupBoosterChoice.slotSelect = slot;
		}
	}

	/// <summary>
	/// Drag Event
	/// </summary>
	private void OnDrag(Vector2 drag) {
		// Drags are forwarded without the movement check that presses use. The play manager
		// receives them whether or not a press was accepted.
		GSingletonMono<PPlayManager>.Inst.OnDragItem(this, drag);
	}
	#endregion public method

	#region static
	/// <summary>
	/// Item 생성
	/// </summary>
	public static PBlockItem Create(PBlockSlot slot, PMapData.E_TYPE eType, Vector3 vPos, int nValue = 0) {

		// Returns null for a missing slot and for NONE cells, and no pool object is taken in
		// either case.
		if(null == slot) { return null; }

		string path = string.Empty;
		// A zero nValue means a random pet: Random.Range's integer form excludes its upper bound,
		// so petCount 6 gives 1 to 6.
		int value	= 0 == nValue ? Random.Range(1, GSingletonMono<PBlockManager>.Inst.map.petCount + 1) : nValue;

		switch(eType) {
		// 빈블럭
		case PMapData.E_TYPE.NONE :
			return null;

		case PMapData.E_TYPE.ROCK :
			path = "Prefabs/Puzzle/Puzzle Object/P-Object (Rock)";
			break;
		case PMapData.E_TYPE.VIRUS :
			path = "prefabs/Puzzle/Obstacles/Obstacle (Virus)";
			break;	
		case PMapData.E_TYPE.VIRUS_BOTTLE :
			path = "prefabs/Puzzle/Obstacles/Obstacle (VirusBottle)";
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;
		case PMapData.E_TYPE.VACCINE :
			path = "prefabs/Puzzle/Obstacles/Obstacle (Vaccine)";
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;

		// 장애물 : 얼음
		case PMapData.E_TYPE.ICE :
			path = "Prefabs/Puzzle/Obstacles/Obstacle (Ice)";
			break;

		// 장애물 : 상자, 상자2D
		case PMapData.E_TYPE.BOARD_BOX :
		case PMapData.E_TYPE.BOX :
			path = "Prefabs/Puzzle/Obstacles/Obstacle (Box)";
			break;

		case PMapData.E_TYPE.BOARD_2BOX :
		case PMapData.E_TYPE.BOX2 :
			path = "Prefabs/Puzzle/Obstacles/Obstacle (Box2Step)";
			break;

		// 장애물 : 판, 불판
		case PMapData.E_TYPE.BOARD :
		case PMapData.E_TYPE.BOARD_GRILL :
		case PMapData.E_TYPE.GRILL :
		case PMapData.E_TYPE.BLOCK :
			path = "Prefabs/Puzzle/Block/Block-" + value.ToString();
			break;

		// 좀비
		case PMapData.E_TYPE.ZOMBIE1 : path = "Prefabs/Puzzle/Zombie/Zombie-1"; break;
		case PMapData.E_TYPE.ZOMBIE2 : path = "Prefabs/Puzzle/Zombie/Zombie-2"; break;
		case PMapData.E_TYPE.ZOMBIE3 : path = "Prefabs/Puzzle/Zombie/Zombie-3"; break;

		// 가짜 판
		case PMapData.E_TYPE.BoardEmptyBlock:
			path = "Prefabs/Puzzle/Object/Empty";
			break;

		// 보스 블럭 : 가짜 팻 블럭
		case PMapData.E_TYPE.BlockEmptyNormal:
			path = "Prefabs/Puzzle/Block/Block-" + value.ToString();
			break;

		// 보스 블럭 : 보스 공격 블럭
		case PMapData.E_TYPE.Block_BossAttack1:
			path = "Prefabs/Puzzle/Object/BossDamage";
			break;

		// 특수
		case PMapData.E_TYPE.Special_Horz : path = "Prefabs/Puzzle/Block/Block-" + value.ToString() + "-Hor"; break;
		case PMapData.E_TYPE.Special_Vert : path = "Prefabs/Puzzle/Block/Block-" + value.ToString() + "-Ver"; break;
		case PMapData.E_TYPE.Special_Bomb : path = "Prefabs/Puzzle/Block/Block-" + value.ToString() + "-Bomb"; break;
		case PMapData.E_TYPE.Special_Unicorn : path = "Prefabs/Puzzle/Block/Unicorn"; break;

		// 특수 팻
		case PMapData.E_TYPE.SPET1 :
			path = "Prefabs/Puzzle/Block/Block-S-Bubble";
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;
		case PMapData.E_TYPE.SPET2 :
			path = "Prefabs/Puzzle/Block/Block-S-Arrow";
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;
		case PMapData.E_TYPE.SPET3 :
			path = "Prefabs/Puzzle/Block/Block-S-Shield";
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;
		case PMapData.E_TYPE.SPET4 :
			path = "Prefabs/Puzzle/Block/Block-S-Overlap-" + value.ToString();
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;
		case PMapData.E_TYPE.SPET5 :
			path = "Prefabs/Puzzle/Block/Block-S-Random";
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;

		case PMapData.E_TYPE.SEED_BOTTLE :
			path = "Prefabs/Puzzle/Obstacles/Obstacle (SeedBottle)";
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;
		case PMapData.E_TYPE.SEED :
			path = "Prefabs/Puzzle/Obstacles/Obstacle (Seed)";
			break;
		case PMapData.E_TYPE.CARROT :
			path = "Prefabs/Puzzle/Puzzle Object/P-Object (Carrot)";
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;

		// 폭탄
		case PMapData.E_TYPE.BOMB :
			path = "Prefabs/Puzzle/Block/Block-" + value.ToString();
			GSingletonMono<PBlockManager>.Inst.AddSpecialPetCount(eType);
			break;
		}

		// The pooled object is parented under the slot. A component is added if the prefab lacks
		// one, so obstacle prefabs still work as board pieces.
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(path, slot.tmCache);
		PBlockItem item = go.GetComponent<PBlockItem>();
		if(null == item) {
			item = go.AddComponent<PBlockItem>();
		}
		item.mapType = eType;

		item.tmCache.localPosition = vPos;
		// Clears state a pooled object may carry over: grill, movement and turn counter. maxHP 0
		// also forces hp down to 0 whenever the previous maximum differed.
		item.grill = false;
		item.slot = slot;
		item.ResetMovingSpeed();
		item.moveState = false;
		item.turnCount = 0;

		item.maxHP = 0;
		item.enableSpecialDelete = true;
		// Registers the piece in its slot before the type-specific setup, since grill placement
		// and the board flag rely on slot being set.
		slot.item = item;

		if(null != item.uiSpriteIcon) {
			item.uiSpriteIcon.enabled = true;
		}

		switch(eType) {
		// 판
		case PMapData.E_TYPE.BOARD :
			slot.board = true;
			break;

		// 상자
		case PMapData.E_TYPE.BOX :
			item.maxHP = 0;
			break;

		// 판 + 상자
		case PMapData.E_TYPE.BOARD_BOX :
			item.maxHP = 0;
			slot.board = true;
			break;

		// 불판
		case PMapData.E_TYPE.GRILL :
			item.grill = true;
			break;

		// 불판 + 판
		case PMapData.E_TYPE.BOARD_GRILL :
			slot.board = true;
			item.grill = true;
			break;
			
		// [보스 배틀]
		// 블럭 : 빈 판
		case PMapData.E_TYPE.BoardEmptyBlock :
			slot.board = true;
			break;
			
		// [보스 배틀]
		// 블럭 : 보스전투용 팻 블럭
		case PMapData.E_TYPE.BlockEmptyNormal:
			slot.board = true;
			break;
		
		// 상자 2단계 : 1체력 인지 확인
		case PMapData.E_TYPE.BOX2 :
			// An HP of 1 marks a two-step box. The first hit takes that point and shows the
			// damaged step; a second hit breaks it.
			item.maxHP = 1;
			if(null != item.obstacleBox) {
				item.obstacleBox.step = true;
			}
			break;

		// 판 + 상자2스텝
		case PMapData.E_TYPE.BOARD_2BOX :
			item.maxHP = 1;
			slot.board = true;

			if(null != item.obstacleBox) {
				item.obstacleBox.step = true;
			}
			break;

		// 좀비 : 체력 변경이 가능하도록 처리
		case PMapData.E_TYPE.ZOMBIE1 :
			// Reading fxRigidBody here creates the delete animation component, and it stays
			// disabled until Delete kills the zombie.
			item.fxRigidBody.deleteTime = PConfig.FX_ZOMBIE_DELETE_TIME;
			item.fxRigidBody.enabled = false;
			item.attackRate = 80;
			item.movingRate = 0;
			break;

		case PMapData.E_TYPE.ZOMBIE2 :
			item.fxRigidBody.deleteTime = PConfig.FX_ZOMBIE_DELETE_TIME;
			item.fxRigidBody.enabled = false;
			item.attackRate = 60;
			item.movingRate = 30;
			break;

		case PMapData.E_TYPE.ZOMBIE3 :
			item.fxRigidBody.deleteTime = PConfig.FX_ZOMBIE_DELETE_TIME;
			item.fxRigidBody.enabled = false;
			item.attackRate = 30;
			item.movingRate = 30;
			break;

		case PMapData.E_TYPE.SPET4 :
			// Random.Range(2, 9) gives 2 to 8, which is always above 1, so the count label and
			// mark always show.
			item.overlapCount = Random.Range(2, 9);
			break;

		case PMapData.E_TYPE.SPET5 :
			item.value = 0;
			item.randomCount = Random.Range(2, 9);
			item.ChangeRandomItem();
			break;

		case PMapData.E_TYPE.BOMB:
			// Gives 0 or 1, so about half of bomb cells get a time bomb with a timer bounded by
			// the map's limits.
			int bombType = Random.Range(0, 2);
			if(bombType == 1) {
				PBlockTimeBomb.Create(item, GSingletonMono<PBlockManager>.Inst.map.bombTimer.bombTimerMin, GSingletonMono<PBlockManager>.Inst.map.bombTimer.bombTimerMax);
			}

			break;
		}

		// Disabled so Update does not move the piece until a target is given, then activated.
		item.enabled = false;
		item.gameObject.SetActive(true);

		switch(eType) {
		case PMapData.E_TYPE.ZOMBIE1 :
			// Zombie HP is assigned only after activation, so the maxHP setter's hp update drives
			// the HP bar and animator on an active object. The index selects the zombie tier.
			item.maxHP = GSingletonMono<PBlockManager>.Inst.map.header.zomebieHP[0];
			item.turnTotal = GSingletonMono<PBlockManager>.Inst.map.header.zombiePeriod[0];
			break;

		case PMapData.E_TYPE.ZOMBIE2 :
			item.maxHP = GSingletonMono<PBlockManager>.Inst.map.header.zomebieHP[1];
			item.turnTotal = GSingletonMono<PBlockManager>.Inst.map.header.zombiePeriod[1];
			break;

		case PMapData.E_TYPE.ZOMBIE3 :
			item.maxHP = GSingletonMono<PBlockManager>.Inst.map.header.zomebieHP[2];
			item.turnTotal = GSingletonMono<PBlockManager>.Inst.map.header.zombiePeriod[2];
			break;
		}

		return item;
	}

	/// <summary>
	/// 블럭 제거
	/// </summary>
	public bool Delete(bool IsNear) {
		// Rocks ignore every hit and stay on the board.
		if(mapType == PMapData.E_TYPE.ROCK) {
			return false;
		}

		// 바이러스 종류는 제거 효과를 가지면 즉시 제거된다.
		if(isImmediately) {
			switch(mapType) {
			case PMapData.E_TYPE.VIRUS :
				GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "Virus", 1);
				GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (Virus Break)", false, null, 0.0f);
				PFXRigidbody.Create("Prefabs/Fx/Obstacles/Fx Obstacle Virus", slot.tmCache, PConfig.FX_VIRUS_DELETE_TIME);
				break;
			case PMapData.E_TYPE.VIRUS_BOTTLE :
				GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (Bottle Break)", false, null, 0.0f);
				PFXRigidbody.Create("Prefabs/Fx/Obstacles/Fx Obstacle VirusBottle", slot.tmCache, PConfig.FX_VIRUS_BOTTLE_DELETE_TIME);
				break;
			case PMapData.E_TYPE.SEED_BOTTLE :
				GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (Bottle Break)", false, null, 0.0f);
				PFXRigidbody.Create("Prefabs/Fx/Obstacles/Fx Obstacle SeedBottle", slot.tmCache, PConfig.FX_SEED_BOTTLE_DELETE_TIME);
				break;
			}
			return true;
		}

		// 체력이 있으면 체력 삭감
		if(0 < hp) {
			// A hit on a piece with HP only takes one point and never removes it, so the method
			// returns false here even when HP reaches 0.
			--hp;

			if(null != blockItemDamage) {
				switch(mapType) {
				case PMapData.E_TYPE.ZOMBIE1 : GSingletonMono<GSoundManager>.Inst.Add("Sounds/Zombie (Damage)", false, null, 0.0f); break;
				case PMapData.E_TYPE.ZOMBIE2 : GSingletonMono<GSoundManager>.Inst.Add("Sounds/Zombie (Damage)2", false, null, 0.0f); break;
				case PMapData.E_TYPE.ZOMBIE3 : GSingletonMono<GSoundManager>.Inst.Add("Sounds/Zombie (Damage)3", false, null, 0.0f); break;
				}

				blockItemDamage.SetDamage(1);

				if(0 == hp) {
					GSingletonMono<GSoundManager>.Inst.Add("Sounds/Zombie (Die)", false, null, 0.0f);

					switch(mapType) {
					case PMapData.E_TYPE.ZOMBIE1 :
						GSingletonMono<PQuestManager>.Inst.AddCount("Zombie", "1", 1);
						GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.ZOMBIE1);
						break;
					case PMapData.E_TYPE.ZOMBIE2 :
						GSingletonMono<PQuestManager>.Inst.AddCount("Zombie", "2", 1);
						GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.ZOMBIE2);
						break;
					case PMapData.E_TYPE.ZOMBIE3 :
						GSingletonMono<PQuestManager>.Inst.AddCount("Zombie", "3", 1);
						GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.ZOMBIE3);
						break;
					}

					// On death the slot is freed straight away and the delete animation starts, so
					// the slot can refill while the zombie animates out.
					if(null != m_fxRigidBody) {
						slot.item = null;
						fxRigidBody.enabled = true;
					}

					motion = E_MOTION.ZombieDie;
				} else {
					motion = E_MOTION.ZombieDamage;
				}
			}

			// 상자 2스텝 인지 확인
			if(true == (mapType == PMapData.E_TYPE.BOX2 || mapType == PMapData.E_TYPE.BOARD_2BOX)) {
				if(null != obstacleBox) {
					obstacleBox.step = false;
					PFXRigidbody.Create("Prefabs/Fx/Obstacles/Fx Obstacle Box2Step-1", slot.tmCache, PConfig.FX_BOX_STEP_DELETE_TIME);
				}
			}
			return false;
		}

		// 장애물 : 얼음
		if(isIce) {
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (Ice Break)", false, null, 0.0f);
			GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "Ice", 1);
			GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.ICE);
			PFXAnimation.Create("Prefabs/Fx/Obstacles/Fx Obstacle Ice", slot.tmCache);
			return true;
		}

		// 장애물 : 박스
		if(isBox) {
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (Box Break)", false, null, 0.0f);
			// 상자2 인 경우
			if(1 == maxHP) {
				GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "Box2Step", 1);
				GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.BOX2);
			// 상자일 경우
			} else {
				GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "Box", 1);
				GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.BOX);
			}

			PFXRigidbody.Create("Prefabs/Fx/Obstacles/Fx Obstacle Box", slot.tmCache, PConfig.FX_BOX_DELETE_TIME);
			return true;
		}

		// 근처 블럭일 경우
		if(IsNear) {
			return false;
		}

		// 불판 제거
		if(grill) {
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (Grill Break)", false, null, 0.0f);
			GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "Grill", 1);
			GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.GRILL);
			grill = false;
			PFXAnimation.Create("Prefabs/Fx/Obstacles/Fx Obstacle Grill", slot.tmCache);
			return false;
		}

		// 판 제거
		if(slot.board) {
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (Board Break)", false, null, 0.0f);
			GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "Board", 1);
			GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.BOARD);
			slot.board = false;
			PFXRigidbody.Create("Prefabs/Fx/Obstacles/Fx Obstacle Board", slot.tmCache, PConfig.FX_BOARD_DELETE_TIME);
		}

		// 물방울
		if(slot.water) {
			GSingletonMono<GSoundManager>.Inst.Add("Sounds/Obstacle (Bubble Break)", false, null, 0.0f);
			GSingletonMono<PQuestManager>.Inst.AddCount("Obstacle", "Bubble", 1);
			GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.BUBBLE);
			slot.water = false;
			PFXAnimation.Create("Prefabs/Fx/Obstacles/Fx Obstacle Bubble", slot.tmCache);
		}

		// 파괴되지 않는 블락
		if(mapType == PMapData.E_TYPE.VACCINE || mapType == PMapData.E_TYPE.CARROT) {
			return false;
		}

		switch(type) {
		case PBlockItem.E_TYPE.Normal:
			switch(pet) {
			case PBlockItem.E_PET.Bubble: break;
			case PBlockItem.E_PET.Arrow:
				PBlockItem item = GSingletonMono<PBlockManager>.Inst.GetRandomItemMonster();
				if(null != item && null != PFXArrow.Create(slot.tmCache, item.slot)) {
					GSingletonMono<GSoundManager>.Inst.Add("Sounds/Pet (Bullet)", false, null, 0.0f);
					GSingletonMono<PPlayManager>.Inst.AddArrowPet(item.slot);
				}

				GSingletonMono<PQuestManager>.Inst.AddCount("Pet", "Arrow", 1);
				break;

			case PBlockItem.E_PET.Shield: GSingletonMono<PQuestManager>.Inst.AddCount("Pet", "Shield", 1); break;
			case PBlockItem.E_PET.Overlap: break;
			case PBlockItem.E_PET.Random: break;
			default:
				// The default case covers the plain pet numbers. The mission is offset from PET1
				// by the number, so value 3 picks the member two places after PET1.
				GSingletonMono<PQuestManager>.Inst.AddCount("Pet", value.ToString(), 1);
				GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.PET1 + value - 1);
				break;
			}
			break;

		case PBlockItem.E_TYPE.Special:
			switch(special) {
			case E_SPECIAL.Horz: GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.ROCKET_PET_H1 + value - 1); break;
			case E_SPECIAL.Vert: GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.ROCKET_PET_V1 + value - 1); break;
			case E_SPECIAL.Bomb: GSingletonMono<PPlayManager>.Inst.UpdateMission(EMission.BOMB_PET1 + value - 1); break;
			}
			break;
		}
		return true;
	}
	#endregion static

	#region private method
	/// <summary>
	/// 블럭 부모 설정
	/// </summary>
	public void ChangeParent(Transform tmParent) {
		// Moves the grill with the block, so both end up centered on the same parent.
		_SetParent(gameObject, tmParent);
		_SetParent(m_goGrill, tmParent);
	}
	
	/// <summary>
	/// 부모 변경
	/// </summary>
	private void _SetParent(GameObject go, Transform tmParent) {
		if(null == go) {
			return;
		}
		
		Transform tm = go.transform;
		tm.parent = tmParent;
		tm.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// 아이콘 채우기 비율 계산
	/// </summary>
	private void _UpdateFillAmount() {

		if(null == uiSpriteIcon) {
			return;
		}

		// The block's icon is clipped only when the piece lies straight above its target, that is,
		// during a vertical fall. In every other case, including arrival, where the offset is zero
		// and so is its y, the fill stays 1.
		float fAmount = 1.0f <= (tmCache.localPosition - m_vTargetPos).normalized.y ? GSingletonMono<PBlockManager>.Inst.GetBlockFillAmount(this) : 1.0f;
		// A full fill switches back to the plain sprite. Anything less uses a vertical fill, so
		// only part of the icon shows while it enters.
		if(1.0f <= fAmount)
		{
    		uiSpriteIcon.type = UIBasicSprite.Type.Simple;
		}
		else
		{
            uiSpriteIcon.type = UIBasicSprite.Type.Filled;
            uiSpriteIcon.fillDirection = UIBasicSprite.FillDirection.Vertical;
        }
        uiSpriteIcon.fillAmount = fAmount;
	}
	#endregion
}
