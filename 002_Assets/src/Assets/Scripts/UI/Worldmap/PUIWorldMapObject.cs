/*
 * Shows one world-map object in either its default or its cleared look. Awake takes child 0 as the
 * default look and child 1 as the cleared look, with an optional Animator and ParticleSystem under
 * child 1. SetClear toggles between the two looks.
 */
using UnityEngine; 

public class PUIWorldMapObject : PUIBase {
    GameObject m_goDefault;
    GameObject m_goClear;
    Animator m_animatorClear;
    ParticleSystem m_particle;
    string m_strTrigger = string.Empty;

    public override void Awake() {
        base.Awake();

        Transform tm = transform;
        m_goDefault = tm.GetChild(0).gameObject;
        m_goClear = tm.GetChild(1).gameObject;
        m_animatorClear = m_goClear.GetComponentInChildren<Animator>();
        m_particle = m_goClear.GetComponentInChildren<ParticleSystem>();
    }

    public override void OnEnable() {
        base.OnEnable();
        // Replays the remembered trigger each time the object is enabled. This returns a cleared
        // object that was set without animation to the "MapObj Stay" state after re-enabling.
        if (null != m_animatorClear && !string.IsNullOrEmpty(m_strTrigger))
            m_animatorClear.SetTrigger(m_strTrigger);
    }

    public void SetClear(bool IsClear, bool IsAnimation) {
        if (IsClear) {
            m_goDefault.SetActive(false);
            m_goClear.SetActive(true);
            // With animation, only the particle plays and m_strTrigger stays as it was, so
            // OnEnable replays whatever trigger was stored before.
            if (IsAnimation) {
                if (null != m_particle) {
                    m_particle.Play();
                }
            }
            else {
                if (null != m_animatorClear) {
                    m_strTrigger = "MapObj Stay";
                    m_animatorClear.SetTrigger(m_strTrigger);
                }
            }
        }
        else {
            m_goDefault.SetActive(true);
            m_goClear.SetActive(false);
        }
    }
}
