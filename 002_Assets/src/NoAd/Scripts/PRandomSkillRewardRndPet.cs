/*
 * Plays the pet-changing effect trigger and relays its animation event to PRandomSkillManager; the
 * Animator is cached in Awake, so ChangeAni needs Awake to have run.
 */
using UnityEngine;

public class PRandomSkillRewardRndPet : MonoBehaviour
{

    public void
    ChangeAni()
    {
        this.ani.SetTrigger("Fx RndSkill ChangingPet");
    }


    //  투명한 상태변동시 블록 변경
    public void
    OnEvent()
    {
        Debug.LogWarning("PRandomSkillRewardRndPet:OnEvent()");
        GSingletonMono<PRandomSkillManager>.Inst.OnRewardRndPet();
    }

    void
    Awake()
    {
        this.ani = this.GetComponent<Animator>();
    }

    Animator
        ani;
}
