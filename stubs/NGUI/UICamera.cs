// Stand-in for NGUI: UICamera (the UI cameras in use; Tap/Drag hand the player's touches to objects as NGUI's
// events) and UIRoot (the UI roots in use).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static readonly List<UICamera> list = new List<UICamera>();

	public static UICamera first { get { return list.Count > 0 ? list[0] : null; } }

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	/// <summary>
	/// The list stays in enable order here, whereas NGUI sorts its camera list by camera depth.
	/// </summary>
	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// Stand-in only: a tap on the object, as NGUI's click: "OnClick" to it (UIButton, UIEventTrigger and
	// UIButtonMessage there pass it on, scripts with OnClick get it). False if the object is not active.
	public static bool Tap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Notify(go, "OnClick", null);
		return true;
	}

	// Stand-in only: press, drag by delta, release on the object, as NGUI sends them ("OnPress" true, "OnDragStart",
	// "OnDrag" with the delta, "OnDragEnd", "OnPress" false; a drag is no click).
	public static bool Drag(GameObject go, Vector2 delta)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Notify(go, "OnPress", true);
		Notify(go, "OnDragStart", null);
		Notify(go, "OnDrag", delta);
		Notify(go, "OnDragEnd", null);
		Notify(go, "OnPress", false);
		return true;
	}
}

public class UIRoot : MonoBehaviour
{
	public static readonly List<UIRoot> list = new List<UIRoot>();

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
}
