/*
 * Exposes an array of item slot UI elements on a HUD object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PHudItemSlots : PUIBase {

	public PUIItemSlot[] uiItemSlot;
}
