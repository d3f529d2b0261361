/*
 * Singleton that builds one bottom AdMob banner when it wakes and loads an ad into it; HideBanner
 * hides that banner but keeps the object.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class GAdmobManager : GSingletonMono<GAdmobManager>
{
    const string BANNER_UNIT_ID = "ca-app-pub-0000000000000000/0000000000";

    BannerView m_bannerView = null;

    public override void Awake()
    {
        base.Awake();

        RequestBanner();
    }

    void RequestBanner()
    {
        // Keeps a repeated call from creating a second banner while one exists.
        if (null != m_bannerView)
        {
            return;
        }

        m_bannerView = new BannerView(BANNER_UNIT_ID, AdSize.Banner, AdPosition.Bottom);
        m_bannerView.LoadAd(new AdRequest());
    }

    public void HideBanner()
    {
        if (null != m_bannerView)
        {
            m_bannerView.Hide();
        }
    }
}
