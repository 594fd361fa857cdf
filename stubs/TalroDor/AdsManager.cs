// Stand-in for the ads plugin's network (TalroDor.Ads.AdsManager): no ads are served; each request
// writes one line saying what a player would see.
using UnityEngine;

namespace TalroDor.Ads
{
	public class AdsManager : MonoBehaviour
	{
		public ADIDS adIds;
		public bool bannerShown;

		public void ShowBanner()
		{
			bannerShown = true;
			Debug.Log("Ads: banner shown");
		}

		public void DestroyBanner()
		{
			bannerShown = false;
			Debug.Log("Ads: banner removed");
		}

		public void ShowInterstitial()
		{
			Debug.Log("Ads: interstitial shown and closed");
		}
	}
}
