/*
 * Empty popup class; it adds nothing to what PUIBase provides.
 */
using UnityEngine;
using UnityEngine.UI;

public class PUIPopupDonPushRanking : PUIBase
{
}
