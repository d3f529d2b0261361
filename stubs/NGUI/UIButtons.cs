// Stand-in for NGUI: the click receivers UIEventTrigger, UIButton and UIButtonMessage. Each gets "OnClick" (UICamera.Tap
// sends it to the tapped object) through its own OnClick method and passes it on.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	// The receiver: kept outside the serialized fields (a blank one is not wired in); copies point into the copy.
	GameObject mTarget;
	public GameObject target { get { return mTarget; } set { mTarget = value; } }
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	internal override void OnAfterClone(Component source, Dictionary<object, object> map)
	{
		mTarget = NGUIStandIn.Remap(((UIButtonMessage)source).mTarget, map);
	}

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	// Sends functionName (with this object as the argument) to the target, or to this object when none is set.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = mTarget != null ? mTarget : gameObject;
		if (includeChildren)
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
