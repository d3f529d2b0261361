using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PUIPopupDonPushLogin : PUIBase
{
}
