using UnityEngine;
using TalroDor.Ads;

/// <summary>
/// Persistent front for the ads plugin: shows the interstitial that GameManager asks for between
/// levels and removes the banner once the game is bought.
/// </summary>
public class AdsManagerPersonal : MonoBehaviour {

	public static AdsManagerPersonal instance
	{
		get;
		private set;
	}

	// Set once the interstitial has closed; TutorialManager holds the level until then.
	public bool adShown;

	void Awake () {
		// Kept across scenes like GameManager; the copy in a reloaded menu removes itself.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	public void ShowAd (int level) {
		Singleton<AdsManager>.instance.ShowInterstitial ();
		// The plugin's interstitial has closed by the time the call returns.
		adShown = true;
	}

	public void DisableBannerAds () {
		Singleton<AdsManager>.instance.DestroyBanner ();
	}
}
