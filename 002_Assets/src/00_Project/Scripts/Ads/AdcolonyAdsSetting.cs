/*
 * In Awake, copies the Android AdColony app ID and two zone IDs from the inspector fields into the
 * AdcolonyManager singleton.
 */
using UnityEngine;

public class AdcolonyAdsSetting : MonoBehaviour
{
    public string aosAppID;
    public string aosZoneID_1;
    public string aosZoneID_2;

    public string iosAppID;
    public string iosZoneID_1;
    public string iosZoneID_2;

	void Awake ()
    {
        GSingletonMono<AdcolonyManager>.Inst.uIDZoneID_1 = aosZoneID_1;
        GSingletonMono<AdcolonyManager>.Inst.uIDZoneID_2 = aosZoneID_2;
        GSingletonMono<AdcolonyManager>.Inst.uIDAppID = aosAppID;
	}
}
