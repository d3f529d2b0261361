/*
 * Plays the pet's attack trigger on the Animator cached in Awake, and relays the attack animation
 * event to the PRandomSkillManager singleton's OnAttack.
 */
using UnityEngine;

public class PRandomSkillPetAni : MonoBehaviour
{
    public void
    PlayAniAttack()
    {
        this.ani.SetTrigger("RndSkill Pet Attack");
    }


    // Animation Modules

    //  공격
    public void
    OnAttack()
    {
        Debug.LogWarning("PRandomSkillPetAni:OnAttack()");
        GSingletonMono<PRandomSkillManager>.Inst.OnAttack();
    }

    void
    Awake()
    {
        this.ani = this.GetComponent<Animator>();
    }

    Animator
        ani;
}
