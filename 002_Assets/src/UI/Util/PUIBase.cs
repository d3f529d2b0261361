using UnityEngine;

// base of the game's UI scripts (huds, popups, nodes)
public class PUIBase : MonoBehaviour {

	public virtual void Awake() {
	}

	public virtual void OnEnable() {
	}
}
