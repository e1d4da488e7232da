/*
 * Runs the paint screen: it previews a color on every car body, shows unlock buttons for locked
 * colors, and unlocks a color either for 500 cash or through a rewarded video. Start tints the
 * swatch Images from the global color list, refreshes the paint buttons and previews the saved
 * selection. ChangeColorTo does the main work: it paints, makes the color the selection only when
 * it is unlocked, saves, and refreshes the buttons and the equipped marker. Both unlock paths mark
 * CurrentlyShowedPaint unlocked and then call ChangeColorTo again. For AdMob, ShowRewardedAd waits
 * for the load event, HandleOnRewardedVideoLoaded attaches the reward and close handlers, and
 * RewardPlayer or CancelReward detaches them again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class ChangeCarColors : MonoBehaviour {

	public BodyPainter[] AllBodys;
	/// <summary>
	/// Index into GlobalsSingleton Colors and UnlcokedPaint of the color being previewed. It
	/// differs from SelectedColor while a locked color is shown, and it is the color that the buy
	/// and reward paths unlock.
	/// </summary>
	public int CurrentlyShowedPaint;

	public GameObject UnlockBT;
	public GameObject UnlockByCash;
	public Image[] Images;

	public PaintBtStateSwitcher[] AllPaintsBT;

	EquipedPaintIndicator epi;


	// Use this for initialization
	void Start () {

		epi = FindObjectOfType<EquipedPaintIndicator>();

		int i = 0;

		AllPaintsBT = FindObjectsOfType<PaintBtStateSwitcher> ();

		CurrentlyShowedPaint = GlobalsSingleton.Instance.SelectedColor;

		// Swatches are tinted by position, so Images[k] gets Colors[k]; Images must not hold more
		// entries than Colors.
		foreach (Image im in Images) {
			im.color = GlobalsSingleton.Instance.Colors [i];
			i++;
		}

		ChangeallBts ();

		ChangeColorTo (CurrentlyShowedPaint);
	}

	/// <summary>
	/// Repaints every body with the committed SelectedColor, which drops any preview of a locked
	/// color.
	/// </summary>
	public void ForceSelectedColor()
	{
		foreach (BodyPainter bp in AllBodys) {

			bp.PaintItNow (GlobalsSingleton.Instance.Colors [GlobalsSingleton.Instance.SelectedColor]);
		}
	}

	public void ChangeallBts()
	{
		foreach (PaintBtStateSwitcher PS in AllPaintsBT) {
			PS.SetBtState ();
		}
	}

	public void ChangeColorTo(int col)
	{
		CurrentlyShowedPaint = col;
		foreach (BodyPainter bp in AllBodys) {
		
			bp.PaintItNow (GlobalsSingleton.Instance.Colors [col]);
		}

		// Only an unlocked color becomes SelectedColor. A locked color stays a preview, so the
		// earlier selection is what SaveProgress keeps.
		if (GlobalsSingleton.Instance.UnlcokedPaint [col]) {
		
			UnlockBT.SetActive (false);
			UnlockByCash.SetActive (false);

			GlobalsSingleton.Instance.SelectedColor = col;
		} else {

			// While IsOnTv is set, the video unlock button stays hidden and only the cash button
			// is offered.
			if (!GlobalsSingleton.Instance.IsOnTv) {
				// The running shake is killed by its id before a new one starts, so repeated
				// clicks do not stack shakes on the same button.
				DOTween.Kill ("BtShake");
				UnlockBT.transform.DOShakeScale (0.25f, 1f, 5, 90f, true).SetId ("BtShake");
				UnlockBT.SetActive (true);
			}
			DOTween.Kill ("BtShakeB");
			UnlockByCash.transform.DOShakeScale (0.25f, 1f, 5, 90f, true).SetId ("BtShakeB");
			UnlockByCash.SetActive (true);

		}

        GlobalsSingleton.Instance.SaveProgress();

		ChangeallBts ();
		epi.SetPositionToPaint();


	}

	public void TryToBuyWithDDS()
	{
		// The price is 500. With 1200 cash the player pays and keeps 700; with 499 nothing happens
		// and no message is shown.
		if (GlobalsSingleton.Instance.PlayerCash >= 500)
		{
			GlobalsSingleton.Instance.PlayerCash -= 500;
			GlobalsSingleton.Instance.UnlcokedPaint [CurrentlyShowedPaint] = true;
            GlobalsSingleton.Instance.SaveProgress();
            // Calling ChangeColorTo after the unlock makes the preview the SelectedColor, hides
            // both unlock buttons and refreshes the buttons and marker.
            ChangeColorTo(CurrentlyShowedPaint);
			FindObjectOfType<HomeManager> ().DisplayPlayerCash (1.5f);
			// Gives UI selection back to the paint button whose PaintID matches the unlocked
			// color; a button with that PaintID is expected in AllPaintsBT.
			System.Array.Find (AllPaintsBT, bt => bt.PaintID == CurrentlyShowedPaint).gameObject.GetComponent<Button>().Select();
		}
	}

    /// <summary>
    /// The type and amount arguments are not read; any reward unlocks whatever CurrentlyShowedPaint
    /// is at that moment. HandleShowResult also calls this with placeholder arguments.
    /// </summary>
    void RewardPlayer(string type, int amount)
    {
        Debug.Log("REWARDED ");
        GlobalsSingleton.Instance.UnlcokedPaint[CurrentlyShowedPaint] = true;
        GlobalsSingleton.Instance.SaveProgress();

        ChangeColorTo(CurrentlyShowedPaint);

        // *************** Analytics Catch EVENT ******************
        SA.Analytics.Google.Manager.Client.SendEventHit("Video", "unlock paint with video", string.Empty, -1, false);

        AdsManager.Instance.TryingToWatchVideo = false;

        // Detaching here makes the reward one-shot, so a later video cannot unlock a different
        // preview through a leftover handler.
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= RewardPlayer;
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= CancelReward;
    }

    public void ShowRewardedAd()
    {
        // TryingToWatchVideo blocks a second request while one is loading or playing. It is
        // cleared only by RewardPlayer or CancelReward.
        if (AdsManager.Instance.TryingToWatchVideo)
        {
            return;
        }

        AdsManager.Instance.TryingToWatchVideo = true;
        AdsManager.Instance.RewardedAdLocation = 2;

        AndroidToast.ShowToastNotification(SA.GoogleDoc.Localization.GetLocalizedString("loading"));

        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;

        // Leftover reward and close handlers are removed before loading, so they are attached once
        // only, in HandleOnRewardedVideoLoaded.
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= RewardPlayer;
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= CancelReward;

        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo();
    }

    void HandleOnRewardedVideoLoaded()
    {
        // The load handler detaches itself, so each ShowRewardedAd shows at most one video.
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded -= HandleOnRewardedVideoLoaded;

        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded += RewardPlayer;
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed += CancelReward;

        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.ShowRewardedVideo();


    }
    void CancelReward()
    {
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= RewardPlayer;
        SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= CancelReward;

        AdsManager.Instance.TryingToWatchVideo = false;
    }


    /// <summary>
    /// This Unity Ads path neither checks nor sets TryingToWatchVideo. If the "rewardedVideo"
    /// placement is not ready, only the loading toast appears.
    /// </summary>
    public void ShowUnityRewardedAd()
    {

        AndroidToast.ShowToastNotification(SA.GoogleDoc.Localization.GetLocalizedString("loading"));

        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);

        }
    }

    /// <summary>
    /// Finished unlocks through RewardPlayer, Skipped clears the flag through CancelReward, and
    /// Failed hands off to AdsManager.
    /// </summary>
    void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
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
