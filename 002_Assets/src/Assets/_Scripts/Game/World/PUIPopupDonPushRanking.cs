using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PUIPopupDonPushRanking : PUIBase
{
}
