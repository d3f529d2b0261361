// Stand-in for the AdColony SDK (namespace AdColony): configuring the app and its zones is recorded; no ad is
// requested or shown. Nothing reaches a network.
using UnityEngine;

namespace AdColony
{
	public static class Ads
	{
		public static string AppId { get; private set; }
		public static string[] ZoneIds { get; private set; }

		public static void Configure(string appId, params string[] zoneIds)
		{
			AppId = appId;
			ZoneIds = zoneIds;
			Debug.Log("AdColony: configured app '" + appId + "' with " + (null == zoneIds ? 0 : zoneIds.Length) + " zones");
		}
	}
}
