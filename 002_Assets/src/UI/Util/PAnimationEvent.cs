/*
 * Forwards an animation's end event to the optional cbEnd callback, doing nothing when none is
 * set.
 */
using UnityEngine;

public class PAnimationEvent : PUIBase {

	public System.Action cbEnd = null;

	public void OnEndOfAnimation() {
		if (cbEnd == null) {
			return;
		}

		cbEnd();
	}
}
