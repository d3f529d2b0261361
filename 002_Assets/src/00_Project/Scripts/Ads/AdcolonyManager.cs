/*
 * Holds the AdColony app ID and two zone IDs and passes all three to AdColony.Ads.Configure
 * whenever the app ID is assigned. Zone IDs are read only at that moment, so changing a zone ID
 * later has no effect until the app ID is set again.
 */
using UnityEngine;

public class AdcolonyManager : GSingletonMono<AdcolonyManager>
{
    string m_strAppID = null;
    string m_strZoneID_1 = null;
    string m_strZoneID_2 = null;

    // 앱 ID 가 정해지면 (존 ID 다음에) SDK 설정
    public string uIDAppID
    {
        get { return m_strAppID; }
        set
        {
            m_strAppID = value;
            Configure();
        }
    }

    public string uIDZoneID_1
    {
        get { return m_strZoneID_1; }
        set { m_strZoneID_1 = value; }
    }

    public string uIDZoneID_2
    {
        get { return m_strZoneID_2; }
        set { m_strZoneID_2 = value; }
    }

    public override void Awake()
    {
        base.Awake();
    }

    void Configure()
    {
        // A null or empty app ID returns without calling the SDK, so clearing uIDAppID leaves any
        // earlier configuration as it was.
        if (string.IsNullOrEmpty(m_strAppID))
        {
            return;
        }

        AdColony.Ads.Configure(m_strAppID, m_strZoneID_1, m_strZoneID_2);
    }
}
