// Stand-in for NGUI: UITweener and TweenPosition. A tween runs for `duration` (after `delay`) in the frames' time,
// moving from `from` to `to`; at its end it turns itself off, calls onFinished and sends callWhenFinished to eventReceiver.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public string callWhenFinished;

	// Kept outside the serialized fields (a blank one is not wired in); copies point into the copy.
	GameObject mEventReceiver;
	public GameObject eventReceiver { get { return mEventReceiver; } set { mEventReceiver = value; } }

	float mStartTime = -1f;

	internal override void OnAfterClone(Component source, Dictionary<object, object> map)
	{
		mEventReceiver = NGUIStandIn.Remap(((UITweener)source).mEventReceiver, map);
	}

	void Update()
	{
		if (mStartTime < 0f) mStartTime = Time.time + delay;
		if (Time.time < mStartTime) return;

		float factor = duration > 0f ? (Time.time - mStartTime) / duration : 1f;
		OnUpdate(Mathf.Clamp01(factor));
		if (factor < 1f) return;

		enabled = false;
		current = this;
		EventDelegate.Execute(onFinished);
		if (mEventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			mEventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		current = null;
	}

	protected abstract void OnUpdate(float factor);

	public void PlayForward()
	{
		mStartTime = -1f;
		enabled = true;
	}

	// Back to the start: the start value is applied at once.
	public void ResetToBeginning()
	{
		mStartTime = -1f;
		OnUpdate(0f);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = from + (to - from) * factor; }
}
