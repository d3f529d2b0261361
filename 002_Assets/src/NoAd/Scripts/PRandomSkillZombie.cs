/*
 * Plays a zombie's damage or death trigger and fills its HP bar; each ANI value indexes aniName,
 * so the enum and array orders must match.
 */
using UnityEngine;
using UnityEngine.UI;

public class PRandomSkillZombie : MonoBehaviour
{
    public enum ANI
    {
        DAMAGE  = 0,
        DEAD,
    }

    public void
    PlayAni(ANI aniType)
    {
        this.animator.SetTrigger(this.aniName[(int)aniType]);
    }

    //  HP 갱신
    public void
    UpdateHP(int maxHP, int hp)
    {
        // For example hp 30 of maxHP 120 fills the bar to 0.25.
        this.progHP.value = (float)hp / (float)maxHP;
    }

    string[]
        aniName = new string[] {
            "RndSkill Zombie Damage",
            "RndSkill Zombie Die", 
        };

    public Animator
        animator;
    public UIProgressBar
        progHP;
}
