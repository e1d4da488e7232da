/*
 * Upgrades the selected truck's acceleration and top speed with upgrade points, one point per
 * level up to level 9. Each level is shown as gauge fill, and the remaining points appear in the
 * local label and in HomeManager when one exists. The level arrays are indexed by
 * GlobalsSingleton.SelectedTruck. Extra points come from a rewarded video through AdMob events or
 * Unity Ads. The AdMob path checks and sets the shared AdsManager.TryingToWatchVideo flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class MotorJob : MonoBehaviour {
    public Image AccelJauge, MaxSpeedJauge;
    public Text UpgradPointsAvailable;
    HomeManager hm;
	// Use this for initialization
	void Start () {
        hm = FindObjectOfType<HomeManager>();
        SetJauges();
        SetPoints();
	}
	
    public void SetPoints() {        
        UpgradPointsAvailable.text = GlobalsSingleton.Instance.UpgradePointsAvailable.ToString();
        if (hm) {
            hm.DisplayPlayerPoints();
        }
    }

    /// <summary>
    /// Fill is level divided by 9. For example, level 3 gives about 0.333 and level 9 gives a full
    /// gauge.
    /// </summary>
    public void SetJauges() {
        AccelJauge.fillAmount = GlobalsSingleton.Instance.CarAccelUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck]/9f;
        MaxSpeedJauge.fillAmount = GlobalsSingleton.Instance.CarSpeedUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck]/9f;
    }

    /// <summary>
    /// Needs at least one point and a level below 9. It spends the point, raises the level and
    /// saves before refreshing the gauges and counters.
    /// </summary>
    public void TryToAddAccel() {
        // Level 9 fills the gauge and is the last one.
        if(GlobalsSingleton.Instance.UpgradePointsAvailable > 0 && GlobalsSingleton.Instance.CarAccelUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck] < 9) {
            GlobalsSingleton.Instance.UpgradePointsAvailable--;
            GlobalsSingleton.Instance.CarAccelUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck]++;
            GlobalsSingleton.Instance.SaveProgress();
            SetJauges();
            SetPoints();
        }
    }

    /// <summary>
    /// Applies the same rule to the speed level: one point per level, capped at 9.
    /// </summary>
    public void TryToAddSpeed() {
        if (GlobalsSingleton.Instance.UpgradePointsAvailable > 0 && GlobalsSingleton.Instance.CarSpeedUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck] < 9) {
            GlobalsSingleton.Instance.UpgradePointsAvailable--;
            GlobalsSingleton.Instance.CarSpeedUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck]++;
            GlobalsSingleton.Instance.SaveProgress();
            SetJauges();
            SetPoints();
        }
    }

    /// <summary>
    /// Grants one point and detaches itself and CancelReward, so one video gives exactly one point.
    /// The parameters are ignored and exist to fit the OnRewarded event.
    /// </summary>
    void RewardPlayer(string a, int b) {
        GlobalsSingleton.Instance.UpgradePointsAvailable++;
        SetJauges();
        SetPoints();
        GlobalsSingleton.Instance.SaveProgress();
        SA.Analytics.Google.Manager.Client.SendEventHit("Video", "unlock upgrade point with video", string.Empty);
        // This handler clears the pending flag itself.
        AdsManager.Instance.TryingToWatchVideo = false;
        AndroidAdMobController.Instance.OnRewarded -= RewardPlayer;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;
    }

    /// <summary>
    /// Refuses to start while any video is pending. It subscribes only to the loaded event, after
    /// removing leftover reward and close handlers so they cannot be attached twice.
    /// </summary>
    public void ShowRewardedAd() {
        if (AdsManager.Instance.TryingToWatchVideo) {
            return;
        }
        AdsManager.Instance.TryingToWatchVideo = true;
        AdsManager.Instance.RewardedAdLocation = 0;
        AndroidToast.ShowToastNotification(SA.GoogleDoc.Localization.GetLocalizedString("loading"));
        AndroidAdMobController.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
        AndroidAdMobController.Instance.OnRewarded -= RewardPlayer;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;
        AndroidAdMobController.Instance.LoadRewardedVideo();
    }

    /// <summary>
    /// A one-shot handler: it unsubscribes itself and attaches the reward and close handlers before
    /// showing the video.
    /// </summary>
    private void HandleOnRewardedVideoLoaded() {
        AndroidAdMobController.Instance.OnRewardedVideoLoaded -= HandleOnRewardedVideoLoaded;
        AndroidAdMobController.Instance.OnRewarded += RewardPlayer;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed += CancelReward;
        AndroidAdMobController.Instance.ShowRewardedVideo();
    }

    /// <summary>
    /// Detaches both handlers and clears the pending flag so a new request can start. Removing a
    /// handler that is not subscribed changes nothing.
    /// </summary>
    void CancelReward() {
        AndroidAdMobController.Instance.OnRewarded -= RewardPlayer;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;
        AdsManager.Instance.TryingToWatchVideo = false;
    }


    /// <summary>
    /// This is the Unity Ads path. If no ad is ready, only the toast appears. It does not touch
    /// TryingToWatchVideo.
    /// </summary>
    public void ShowUnityRewardedAd() {
        AndroidToast.ShowToastNotification(SA.GoogleDoc.Localization.GetLocalizedString("loading"));
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo")) {
            var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Finished grants a point through RewardPlayer, Skipped runs CancelReward, and Failed is
    /// handed to AdsManager.
    /// </summary>
    void HandleShowResult(UnityEngine.Advertisements.ShowResult result) {
        switch (result) {
            case UnityEngine.Advertisements.ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                RewardPlayer("ok", 0);
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                CancelReward();
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                AdsManager.Instance.FailedToLoadUnityAds();
                break;
        }
    }

}
