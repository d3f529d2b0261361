/*
 * Relays the zombie's appear-finished animation event to the PRandomSkillManager singleton.
 */
using UnityEngine;

public class PRandomSkillZombieAni : MonoBehaviour
{
    //  등장 완료
    public void
    OnAppearDone()
    {
        Debug.LogWarning("PRandomSkillZombieAni:OnAppearDone()");
        GSingletonMono<PRandomSkillManager>.Inst.OnAppearDone();
    }
}
