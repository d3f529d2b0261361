// Stand-in for the Google Mobile Ads (AdMob) SDK (namespace GoogleMobileAds.Api): a banner view that loads,
// shows and hides nothing but keeps whether it would be shown. Nothing reaches a network.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Bottom
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public int Width { get; private set; }
		public int Height { get; private set; }

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	public class AdRequest
	{
	}

	public class BannerView
	{
		public string AdUnitId { get; private set; }
		public bool IsShown { get; private set; }

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			AdUnitId = adUnitId;
		}

		// a loaded banner is shown
		public void LoadAd(AdRequest request)
		{
			IsShown = true;
		}

		public void Hide()
		{
			IsShown = false;
		}
	}
}
