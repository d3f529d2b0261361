/*
 * Relays an animation event from the move-count reward effect to the PRandomSkillManager
 * singleton.
 */
using UnityEngine;

public class PRandomSkillRewardAddMoveCount : MonoBehaviour
{
    //  이펙트 점수 시점
    public void
    OnEvent()
    {
        Debug.LogWarning("PRandomSkillRewardAddMoveCount:OnEvent()");
        GSingletonMono<PRandomSkillManager>.Inst.OnRewardAddMoveCount();
    }
}
