/*
 * Declares no members, so everything it does comes from PUIBase.
 */
using UnityEngine;
public class PUIPopupNoResponse : PUIBase {
}
