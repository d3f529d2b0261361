/*
 * Runs a pet-versus-zombie side minigame next to the block board. Init picks a random pet, sets
 * the zombie's HP from the map data and spawns both prefabs under HUD anchors; Release and Reset
 * tear this down and rebuild it. Matched blocks of the pet's number build a combo, and OnMatched
 * starts the pet attack. OnAttack then applies the damage, and a zombie at zero HP triggers
 * Reward. The random-pet reward flies an effect to a board block and later turns that block into a
 * special pet item, sharing its state through the fields at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary> 랜덤 스킬 </summary>
public class PRandomSkillManager : GSingletonMono<PRandomSkillManager>
{
    #region 변수
    /// <summary> 펫 번호 </summary>
    public int petId { get; set; }
    #region 대기처리 (모션이 끝나는 처리를 기다립니다.)
    /// <summary>
    /// Set true from OnMatched until OnAttack, and for the whole reward flight in GotoDestPet;
    /// Release clears it.
    /// </summary>
    public bool wait { get; set; }
    #endregion
    #endregion

    #region RandomSkill Transform
    private Transform tmRandomSkill;
    /// <summary> RandomSkill pet Transform </summary>
    private Transform tmPet;
    /// <summary> RandomSkill zombie Transform </summary>
    private Transform tmZombie;
    /// <summary> RandomSkill Damage Transform </summary>
    private Transform tmDamage;
    /// <summary> RandomSkill Fx Transform </summary>
    private Transform tmFX;
    #endregion

    #region 알맹이 클래스
    /// <summary>
    /// Created in MakeInstances and destroyed and nulled in Release, so both are null between
    /// Release and the next Init.
    /// </summary>
    private PRandomSkillZombie zombie;
    private PRandomSkillPetAni pet;
    #endregion

    #region 데미지
    /// <summary>
    /// Each backing GCryptValue is created lazily on first read or write, so these properties can
    /// be touched before Init without a null reference.
    /// </summary>
    private GCryptValue<int> m_cvDamage;
    private int damage
    {
        get { if (m_cvDamage == null) m_cvDamage = new GCryptValue<int>(); return m_cvDamage.value; }
        set { if (m_cvDamage == null) m_cvDamage = new GCryptValue<int>(); m_cvDamage.value = value; }
    }
    #endregion

    #region 동시매칭 개수 (디폴트, 모두 1)
    /// <summary>
    /// Number of matched blocks equal to petId since the last OnMatched; it is cleared back to 0
    /// after each attack and on Init.
    /// </summary>
    private GCryptValue<int> m_cvComboCount;
    private int comboCount
    {
        get { if (m_cvComboCount == null) m_cvComboCount = new GCryptValue<int>(); return m_cvComboCount.value; }
        set { if (m_cvComboCount == null) m_cvComboCount = new GCryptValue<int>(); m_cvComboCount.value = value; }
    }
    #endregion

    #region 좀비 MaxHP, HP
    private GCryptValue<int> m_cvZombieMaxHP;
    public int zombieMaxHP
    {
        get { if (m_cvZombieMaxHP == null) m_cvZombieMaxHP = new GCryptValue<int>(); return m_cvZombieMaxHP.value; }
        set { if (m_cvZombieMaxHP == null) m_cvZombieMaxHP = new GCryptValue<int>(); m_cvZombieMaxHP.value = value; }
    }
    /// <summary>
    /// Lowered by OnAttack and clamped at 0, and refilled to zombieMaxHP by Init and OnAppearDone.
    /// </summary>
    private GCryptValue<int> m_cvZombieHP;
    public int zombieHP
    {
        get { if (m_cvZombieHP == null) m_cvZombieHP = new GCryptValue<int>(); return m_cvZombieHP.value; }
        set { if (m_cvZombieHP == null) m_cvZombieHP = new GCryptValue<int>(); m_cvZombieHP.value = value; }
    }
    #endregion

    #region 초기화 (시작했을때, 그리고 갯수가 차서 리셋(지운 다음 생성)했을때)
    /// <summary> 초기화 (시작했을때, 그리고 갯수가 차서 리셋(지운 다음 생성)했을때) </summary>
    public void Init()
    {
        Debug.LogWarning("PRandomSkillManager:Init()");
        // Turns Update back on after Release disabled it.
        enabled = true;
        // 펫 슬롯 정보
        petId = UnityEngine.Random.Range(1, PBlockManager.Inst.map.petCount + 1);

        // HP 설정 wait
        wait = false;
        // HP comes from the current map, so Reset after a kill spawns a fresh zombie at full HP.
        zombieMaxHP = PBlockManager.Inst.map.rndSkillZombieHP;
        zombieHP = zombieMaxHP;
        comboCount = 0;

        Debug.LogWarning("PRandomSkillManager:Init() zombieHP=" + zombieMaxHP);

        // 트랜스폼 지정
        AssignTransform();
        // 인스턴스 생성
        MakeInstances();
    }
    #endregion

    #region 해제 (스테이지 완료시 필드 지울 때)
    public void Release()
    {
        // Stops a GotoDestPet flight in progress, so it cannot touch fxRewardRndPet after it is
        // nulled below.
        StopAllCoroutines();

        enabled = false;

        if (null != zombie)
        {
            Destroy(zombie.gameObject);
            zombie = null;
        }

        if (null != pet)
        {
            Destroy(pet.gameObject);
            pet = null;
        }

        if (null != m_fxAnimation)
        {
            // Only an effect that is still active is destroyed; the reference is dropped either
            // way.
            if (m_fxAnimation.gameObject.activeSelf) m_fxAnimation.OnAnimationDestroy();
            m_fxAnimation = null;
        }

        if (null != fxRewardRndPet)
        {
            if (fxRewardRndPet.gameObject.activeSelf) fxRewardRndPet.OnAnimationDestroy();
            fxRewardRndPet = null;
        }
        wait = false;
        isRewarding = false;
    }

    /// <summary> 리셋 (재생성) </summary>
    public void Reset()
    {
        // Release must run first so the old zombie and pet are destroyed before Init spawns new
        // ones.
        Release();
        Init();
    }
    #endregion

    #region 트랜스폼 지정
    private void AssignTransform()
    {
        // 랜덤 스킬 트랜스폼
        tmRandomSkill = GameObject.Find("UI Root (2D)/Panel (HUD)/Anchor (Bottom)/Random Skill").transform;
        // 펫 트랜스폼
        tmPet = GameObject.Find("UI Root (2D)/Panel (HUD)/Anchor (Bottom)/Random Skill/Location (RandomSkill Pet)").transform;
        if (null == tmPet) Debug.LogError("PRandomSkillManager:AssignTransform() null == tmPet");
        // 좀비 트랜스폼
        tmZombie = GameObject.Find("UI Root (2D)/Panel (HUD)/Anchor (Bottom)/Random Skill/Location (RandomSkill Zombie)").transform;
        if (null == tmZombie) Debug.LogError("PRandomSkillManager:AssignTransform() null == tmZombie");
        // 데미지 트랜스폼
        tmDamage = GameObject.Find("UI Root (2D)/Panel (HUD)/Anchor (Bottom)/Random Skill/Location (RandomSkill Zombie Damage)").transform;
        if (null == tmDamage) Debug.LogError("PRandomSkillManager:AssignTransform() null == tmDamage");
        tmFX = GameObject.Find("UI Root (2D)/Panel (HUD)/Anchor (Bottom)/Random Skill/Location (RndSkill Fx)").transform;
        if (null == tmFX) Debug.LogError("PRandomSkillManager:AssignTransform() null == tmFX");
    }
    #endregion

    #region 인스턴스 생성
    private void MakeInstances()
    {
        GameObject goZombie = MakeInstance("Prefabs/RandomSkill/Zombie", tmZombie);
        zombie = goZombie.GetComponent<PRandomSkillZombie>();

        GameObject goPet = MakeInstance(string.Format("Prefabs/RandomSkill/Pet-{0}", petId), tmPet);
        // The PRandomSkillPetAni component sits on the prefab's child named "Animation", not on
        // its root.
        pet = goPet.transform.Find("Animation").GetComponent<PRandomSkillPetAni>();
    }

    private GameObject MakeInstance(string path, Transform tmParent)
    {
        // 인스턴스
        GameObject go = Instantiate(Resources.Load(path)) as GameObject;
        Transform t = go.transform;
        // Parenting comes before the position and scale resets, so zero position and unit scale
        // are relative to the anchor.
        t.parent = tmParent;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        return go;
    }
    #endregion

    #region 블럭 매칭
    /// <summary> 블럭이 매칭되었다. </summary>
    public void AddMatched(int nValue)
    {
        // A value of 0 never counts toward the combo.
        if (nValue == 0) return;
        // Example: with petId 3, matching three blocks of value 3 raises comboCount to 3.
        if (petId == nValue) comboCount++;
    }

    /// <summary> 3개 이상 매칭이 되었다. </summary>
    public void OnMatched()
    {
        // Nothing happens without a pet-matching block or once the zombie is already dead.
        if (comboCount == 0) return;
        if (0 >= zombieHP) return;
        // Random.Range(1, 4) gives 1 to 3, so a combo of 2 deals 3 to 5 damage.
        damage = UnityEngine.Random.Range(1, 4) + comboCount;
        wait = true;
        Debug.Log("this.wait=" + wait);

        // The combo is cleared after the attack starts; the damage already stored is applied later
        // in OnAttack.
        pet.PlayAniAttack();
        comboCount = 0;
    }
    #endregion

    #region 좀비 그릴 때
    private PFXAnimation m_fxAnimation;
    /// <summary> 끝났다 </summary>
    public void OnAttack()
    {
        // 대기 끝.
        wait = false;
        Debug.Log("this.wait=" + wait);
        // 펫 공격 완료

        // 피격 사운드
        GSoundManager.Inst.Add("Sounds/RndSkill (Pet Attack)", false);

        // FX
        m_fxAnimation = PFXAnimation.Create("Prefabs/Fx/RandomSkill/Fx RndSkill (Zombie Damage)", tmFX, null, 0);
        // 데미지 표시
        PUIDamageCount.Create(tmDamage, damage);
        // 좀비 HP 다운
        zombieHP = Mathf.Max(0, zombieHP - damage);
        zombie.UpdateHP(zombieMaxHP, zombieHP);
        // 죽었다.
        if (0 < zombieHP)
        {
            zombie.PlayAni(PRandomSkillZombie.ANI.DAMAGE);
        }
        else
        {
            Debug.LogWarning("PRandomSkillManager Dead");
            zombie.PlayAni(PRandomSkillZombie.ANI.DEAD);
            // Reward runs in the same call as the death animation; its isRewarding guard blocks a
            // second reward while one is in progress.
            Reward();
        }
    }
    #endregion

    #region 좀비 등장할 때
    void Update()
    {
        // Holding the A key calls OnMatched every frame; after the first attack the combo is 0, so
        // later calls return early.
        if (Input.GetKey(KeyCode.A))
        {
            OnMatched();
            return;
        }
    }

    /// <summary> 좀비 등장할 때 </summary>
    public void OnAppearDone()
    {
        Debug.LogWarning("PRandomSkillManager:OnAppearDone()");
        // HP 설정
        zombieHP = zombieMaxHP;
        zombie.UpdateHP(zombieMaxHP, zombieHP);
    }
    #endregion

    #region 보상
    private void Reward()
    {
        // 이미 보상을 받으러 갔다면 리턴한다.
        if (isRewarding) return;
        // Set before either branch, so overlapping kills cannot start a second reward until a
        // completion callback or a failure path clears it.
        isRewarding = true;

        // 보상값 : 0(이동횟수 증가) 또는 1(랜덤펫)
        int n = UnityEngine.Random.Range(1, 2);
        if (n == 0)
        {
            // 보상 : 이동횟수 증가
            GSoundManager.Inst.Add("Sounds/RandomSkill (Add Moves)", false);
            // The extra move itself is granted later in OnRewardAddMoveCount, which also clears
            // isRewarding.
            PFXAnimation.Create("Prefabs/Fx/RandomSkill/Fx RndSkill (AddMoves)", tmFX, null, 0);
        }
        else
        {
            fxRewardRndPet = PFXAnimation.Create("Prefabs/Fx/RandomSkill/Fx RndSkill (RndPet)", tmFX, null, 0);
            GSoundManager.Inst.Add("Sounds/RndSkill (Pet Changing)", false);

            // 보상 : 랜덤펫

            // 보드판 펫 중에 하나를 지정합니다.
            List<PBlockSlot> listSlot = PBlockManager.Inst.GetSameNormalItem(petId, false);
            // When no candidate exists, the flag is cleared and no reward is given.
            if (0 >= listSlot.Count)
            {
                Debug.LogWarning("PRandomSkillManager:Reward() not found same normal item");
                isRewarding = false;
                return;
            }
            int nSlotIndex = UnityEngine.Random.Range(0, listSlot.Count);

            // 선택 된 펫에게 펫을 보내는 이미터 트랜스폼, 목적지 지정
            PBlockSlot slot = listSlot[nSlotIndex];
            if (null == slot.item)
            {
                Debug.LogWarning("PRandomSkillManager:Reward() not found slot.item");
                isRewarding = false;
                return;
            }

            rewardBlockItem = slot.item;
            // Holds the target slot during the flight and change animation; OnRewardRndPet
            // decrements it again.
            rewardBlockItem.slot.wait++;
            rewardSrc = tmFX.transform.position;
            rewardDst = rewardBlockItem.tmCache.position;
            // The flight length is fixed here, and GotoDestPet uses it to decide how long the
            // flight lasts.
            distance = Vector3.Distance(rewardSrc, rewardDst);
            StartCoroutine(GotoDestPet());
        }
    }

    /// <summary> 펫에게 갈 때 </summary>
    private IEnumerator GotoDestPet()
    {
        // 보드판에 있는 펫이 다른 펫으로 변하는 동안 매치랑을 보류한다.
        float startTime = 0f;
        // Example: a distance of 4 at a speed of 2 gives a 2 second flight.
        float endTime = distance / PConfig.RANDOM_SKILL_REWARD_RND_PET_SPEED; // 펫에게 날라가는 스피드
        wait = true;
        Debug.Log("this.wait=" + wait);
        while (true)
        {
            // 거리 비례값
            float progress = Mathf.Clamp01(startTime / endTime);
            fxRewardRndPet.goRoot.transform.position = Vector3.Lerp(rewardSrc, rewardDst, progress);
            startTime += Time.deltaTime;
            // The break check comes after the yield, so the frame at progress 1 still places the
            // effect exactly on the target.
            yield return null;
            // 이동완료
            if (1f <= progress) break;
        }
        // 펫 변경 애니메이션
        PRandomSkillRewardRndPet ani = fxRewardRndPet.GetComponent<PRandomSkillRewardRndPet>();
        ani.ChangeAni();
        // The target block stays hidden until OnRewardRndPet turns it back on as the new item.
        rewardBlockItem.gameObject.SetActive(false);
        wait = false;
        Debug.Log("this.wait=" + wait);
    }

    // <summary> 보상 : 이동횟수 증가 </summary>
    public void OnRewardAddMoveCount()
    {
        Debug.LogWarning("PRandomSkillManager:OnRewardAddMoveCount()");
        // Clears isRewarding and ends the add-moves reward.
        PPlayManager.Inst.moveLimit++;
        isRewarding = false;
    }

    // <summary> 보상 : 랜덤펫 </summary>
    public void OnRewardRndPet()
    {
        Debug.LogWarning("PRandomSkillManager:OnRewardRndPet()");
        // The +1 makes PetSpecialLast itself a possible result, because the integer upper bound is
        // exclusive.
        PMapData.E_TYPE e = (PMapData.E_TYPE)UnityEngine.Random.Range((int)PMapData.E_TYPE.PetSpecialFirst, (int)PMapData.E_TYPE.PetSpecialLast + 1);
        rewardBlockItem.gameObject.SetActive(true);
        // Balances the increment made in Reward, and comes before ChangeItem and the block-state
        // update.
        rewardBlockItem.slot.wait--;
        PBlockManager.Inst.ChangeItem(rewardBlockItem, e, petId);
        PPlayManager.Inst.ChangeBlockState(rewardBlockItem.slot);
        fxRewardRndPet.OnAnimationDestroy();
        fxRewardRndPet = null;
        isRewarding = false;
    }
    #endregion

    #region 기능구현
    /// <summary>
    /// Reward state shared from Reward through GotoDestPet to OnRewardRndPet; isRewarding stays
    /// true until a completion callback or a failed lookup clears it.
    /// </summary>
    Vector3 rewardSrc;
    Vector3 rewardDst;
    PBlockItem rewardBlockItem;
    float distance;
    PFXAnimation fxRewardRndPet;
    bool isRewarding;
    #endregion
}
