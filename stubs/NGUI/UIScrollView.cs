// Stand-in for NGUI: UIPanel (clip region and offset), UIScrollView (moves its panel), UIDragScrollView (hands drags on
// its object to a scroll view) and SpringPanel (springs a panel to a position over a few frames).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	[SerializeField] Clipping mClipping = Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	// The region seen through the panel: centre x, y and size z, w. A panel that does not clip sees the whole screen.
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping == Clipping.None) return new Vector4(0f, 0f, Screen.width, Screen.height);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);

	// NGUI's scroll view needs a panel on its object (RequireComponent): one is added if the object has none.
	public UIPanel panel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p : gameObject.AddComponent<UIPanel>();
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}
	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	// Moves the content by this much: the panel's object moves, its clip offset the other way (the view stays put).
	public void MoveRelative(Vector3 relative)
	{
		UIPanel p = panel;
		p.cachedTransform.localPosition += relative;
		Vector2 co = p.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		p.clipOffset = co;
	}

	// A drag by delta, kept to the directions the scroll view moves in.
	internal void DragBy(Vector2 delta)
	{
		if (!enabled) return;
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		if (movement == Movement.Custom) delta = new Vector2(delta.x * customMovement.x, delta.y * customMovement.y);
		else
		{
			if (!canMoveHorizontally) delta.x = 0f;
			if (!canMoveVertically) delta.y = 0f;
		}
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
	}
}

public class UIDragScrollView : MonoBehaviour
{
	// Kept outside the serialized fields (a blank one is not wired in); copies point into the copy. When unset, the
	// scroll view above this object is used, as NGUI finds it.
	UIScrollView mScroll;
	public UIScrollView scrollView
	{
		get
		{
			if (mScroll == null) mScroll = GetComponentInParent<UIScrollView>();
			return mScroll;
		}
		set { mScroll = value; }
	}

	internal override void OnAfterClone(Component source, Dictionary<object, object> map)
	{
		mScroll = NGUIStandIn.Remap(((UIDragScrollView)source).mScroll, map);
	}

	void OnDrag(Vector2 delta)
	{
		UIScrollView sv = scrollView;
		if (enabled && sv != null) sv.DragBy(delta);
	}
}

public class SpringPanel : MonoBehaviour
{
	public static SpringPanel current;

	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		t.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null)
		{
			Vector3 moved = after - before;
			Vector2 co = p.clipOffset;
			co.x -= moved.x;
			co.y -= moved.y;
			p.clipOffset = co;
		}
		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				current = this;
				try { onFinished(); }
				finally { current = null; }
			}
		}
	}

	// Springs the object (a panel) to the local position with this strength; reuses the object's SpringPanel.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
