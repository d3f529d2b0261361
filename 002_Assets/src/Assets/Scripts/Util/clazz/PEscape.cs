using UnityEngine;

// one entry of PEscapeManager's stack: the popup the Escape key closes, and the message sent to it (null: just hide it)
public class PEscape {
	public GameObject go = null;
	/// <summary>
	/// Name of the message SendMessage delivers to go; null or empty hides go instead.
	/// </summary>
	public string func = null;
}
