/*
 * Shows a step sprite on an obstacle box, or plays its shaking animation and watches it until it
 * finishes, then hides the sprite and disables itself.
 */
using UnityEngine;

public class PObstacleBox : MonoBehaviour
{
    public Animator
    animator
    {
        get
        {
            // Found in the children on first use, then cached, so later reads skip the search.
            if ( null == this.m_animator )
                this.m_animator = this.GetComponentInChildren<Animator>();

            return this.m_animator;
        }
    }

    public bool
    step
    {
        set
        {
            // Setting true shows the sprite with the component disabled, so Update never hides it;
            // setting false re-enables the Update watcher.
            if ( value )
            {
                this.enabled = false;
                uiSpriteStep.gameObject.SetActive(value);
            }
            else
            {
                this.enabled = true;
                this.animator.SetTrigger("Box2Step Shaking");
            }
        }
    }
    Animator
        m_animator;
    public UISprite
        uiSpriteStep;

    private void
    Update()
    {
        // During a transition the current state info would still describe the state being left, so
        // the check waits.
        if ( this.animator.IsInTransition(0) )
            return;

        AnimatorStateInfo   stateCur = this.animator.GetCurrentAnimatorStateInfo(0);

        // normalizedTime reaches 1 once the state has played through; for example 0.5 means
        // halfway, so the sprite stays.
        if ( 1.0f <= stateCur.normalizedTime )
        {
            this.uiSpriteStep.gameObject.SetActive(false);

            this.enabled = false;
        }
    }
}
