// Stand-in for the mobile ads plug-in: no ad network is reached. An interstitial loads blank and logs when it is shown.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Show() { Debug.Log("interstitial ad " + adUnitId + " shown (blank)"); }
		public void Destroy() { loaded = false; }
	}
}
