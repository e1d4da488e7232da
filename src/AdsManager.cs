using UnityEngine;
using UnityEngine.Advertisements;
using SA.GoogleDoc;
using SA.Common.Pattern;

// Banners, interstitials and the rewarded-video guard, run as ServerManager's fetched settings
// say: the network (CurrentAdNetwork), how often (ModeAgressif, Frequence), after what delay
// (Delayvar) and whether Home shows one (HomeAd).
public class AdsManager : Singleton<AdsManager> {

	// Set while a rewarded video is loading or playing, so a second request is ignored.
	public bool TryingToWatchVideo;
	// Which screen asked for the video: 0 motor, 1 rims, 2 paint, 3 level selection, 4 race.
	public int RewardedAdLocation;

	bool interstitialLoaded;
	int lastGameWithAd = -1;

	bool UsesUnityAds () {
		return ServerManager.Instance.CurrentAdNetwork == "unity";
	}

	// Aggressive mode shows one after every game, otherwise every Frequence games.
	bool InterstitialDue () {
		if (ServerManager.Instance.ModeAgressif == "1")
			return true;
		return ServerManager.Frequence > 0 && GlobalsSingleton.Instance.NBGamePlayed % ServerManager.Frequence == 0;
	}

	public void ShowBannerNow () {
		AndroidAdMobController.Instance.ShowBanner ();
	}

	public void BannerHide () {
		AndroidAdMobController.Instance.HideBanner ();
	}

	// Called when a race starts: AdMob preloads the interstitial the race's end will show.
	public void CheckLoadingAd () {
		if (InterstitialDue () && !UsesUnityAds () && !interstitialLoaded) {
			AndroidAdMobController.Instance.LoadInterstitialAd ();
			interstitialLoaded = true;
		}
	}

	// Called when the end panel is up: the interstitial comes Delayvar seconds later, once per game.
	public void CheckShowingAd () {
		int played = GlobalsSingleton.Instance.NBGamePlayed;
		if (!InterstitialDue () || played == lastGameWithAd)
			return;
		lastGameWithAd = played;
		Invoke ("ShowInterstitial", ServerManager.Delayvar);
	}

	// The Home screen's interstitial.
	public void ShowInterScrenBanner () {
		if (ServerManager.Instance.HomeAd)
			ShowInterstitial ();
	}

	// Leaving the end panel (restart): no banner and no pending interstitial.
	public void DestroyInterScreenBanner () {
		CancelInvoke ("ShowInterstitial");
		BannerHide ();
	}

	void ShowInterstitial () {
		if (UsesUnityAds ()) {
			if (Advertisement.IsReady ("video"))
				Advertisement.Show ("video");
			return;
		}
		if (!interstitialLoaded)
			AndroidAdMobController.Instance.LoadInterstitialAd ();
		AndroidAdMobController.Instance.ShowInterstitialAd ();
		interstitialLoaded = false;
	}

	public void FailedToLoadUnityAds () {
		TryingToWatchVideo = false;
		AndroidToast.ShowToastNotification (Localization.GetLocalizedString ("novideo"));
	}
}
