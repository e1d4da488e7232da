/*
 * Lets the player preview rims and unlock locked ones with a 1500-cash payment or a rewarded
 * video. The video can come from AdMob or Unity Ads. A preview records the rim in SelectedJante,
 * and both unlock paths act on that rim. The AdMob path attaches its reward and close handlers
 * only after the video loads, and detaches them once either fires.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SA.GoogleDoc;
using UnityEngine.Advertisements;
using SA.Analytics.Google;

public class JanteSwitcher : MonoBehaviour
{
	public JanteID[] allJante;
	
	public WhiteFlash Wf;
	public AudioSource DrillSound;
	public GameObject UnlockJanteRewardBt;
	public GameObject UnlockJanteByCash;
	/// <summary>
	/// This is the rim being previewed and may be locked, whereas GlobalsSingleton.SelectedJante
	/// only ever receives unlocked ids.
	/// </summary>
	private int SelectedJante;
	public JanteButtonID[] AllJanteButtons;
	
	void Start()
	{
		allJante = FindObjectsOfType<JanteID>();
		AllJanteButtons = FindObjectsOfType<JanteButtonID>();
		Wf = FindObjectOfType<WhiteFlash>();
		
		PreviewJante(GlobalsSingleton.Instance.SelectedJante);
		FindObjectOfType<CarChooser>().SeeCarsNow();
		
		FindObjectOfType<EquipedRimIndicator>().SetEquipedJantePos();
	}
	
	/// <summary>
	/// Unlocks the previewed rim, then previews it again so it becomes the saved selection. It
	/// detaches both ad handlers so a later ad cannot grant a second unlock.
	/// </summary>
	void RewardPlayer (string a,int b)
	{ // unlock this jante with video
		GlobalsSingleton.Instance.UnlockedJante[SelectedJante] = true;
		GlobalsSingleton.Instance.SaveProgress();
		SetJanteBt();
		PreviewJante(SelectedJante);
		FindObjectOfType<HomeManager>().DisplayPlayerCash();
		System.Array.Find(AllJanteButtons, bt => bt.JanteNum == SelectedJante).gameObject.GetComponent<Button>().Select();
		Manager.Client.SendEventHit("Video" , "unlock jante with video" , string.Empty );
		AdsManager.Instance.TryingToWatchVideo = false ;
		
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= RewardPlayer;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= CancelReward;
	}
	
	public void ShowRewardedAd()
	{ // unlock this jante with video
		// TryingToWatchVideo blocks a second request while one is pending; RewardPlayer and
		// CancelReward clear it.
		if ( AdsManager.Instance.TryingToWatchVideo ) return;
		AdsManager.Instance.TryingToWatchVideo = true;
		AdsManager.Instance.RewardedAdLocation  = 1;
		
		AndroidToast.ShowToastNotification( Localization.GetLocalizedString("loading" ) );
		
		
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
		// Leftover reward and close handlers are removed here; HandleOnRewardedVideoLoaded
		// reattaches them only once the video is ready.
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= RewardPlayer;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= CancelReward;
		
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo();
	}
	
	void HandleOnRewardedVideoLoaded(){
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded -= HandleOnRewardedVideoLoaded;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded += RewardPlayer;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed += CancelReward;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.ShowRewardedVideo();
	}
	
	/// <summary>
	/// Releases the pending flag so another ad can be requested, without unlocking anything.
	/// </summary>
	void CancelReward () {
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= RewardPlayer;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= CancelReward;
		AdsManager.Instance.TryingToWatchVideo = false ;
	}
	
	public void TryToBuyWithDDS()
	{
		// Costs 1500 cash: with 2000 the player keeps 500 and the rim unlocks, while with 1499
		// nothing changes.
		if (GlobalsSingleton.Instance.PlayerCash >= 1500)
		{
			GlobalsSingleton.Instance.PlayerCash -= 1500;
			GlobalsSingleton.Instance.UnlockedJante[SelectedJante] = true;
			GlobalsSingleton.Instance.SaveProgress();
			SetJanteBt();
			PreviewJante(SelectedJante);
			FindObjectOfType<HomeManager>().DisplayPlayerCash();
			System.Array.Find(AllJanteButtons, bt => bt.JanteNum == SelectedJante).gameObject.GetComponent<Button>().Select();
		}
	}
	void SetJanteBt()
	{
		foreach(JanteButtonID jbt in AllJanteButtons)
		{
			jbt.SetLock();
		}
	}
	
	/// <summary>
	/// A locked rim can still be previewed. Its model switches on, but the saved selection keeps
	/// the last unlocked rim and the unlock buttons appear. Killing each shake tween by id first
	/// stops repeated taps from stacking shakes, and the reward button stays hidden when IsOnTv is
	/// set.
	/// </summary>
	public void PreviewJante(int id)
	{
		SelectedJante = id;
		
		if (GlobalsSingleton.Instance.UnlockedJante[id])
		{
			Debug.Log("Déja débloqué ");
			UnlockJanteRewardBt.SetActive(false);
			UnlockJanteByCash.SetActive(false);
			GlobalsSingleton.Instance.SelectedJante = id;
		}
		else
		{
			if (!GlobalsSingleton.Instance.IsOnTv) {
				UnlockJanteRewardBt.SetActive(true);
				DOTween.Kill("BtShake");
				UnlockJanteRewardBt.transform.DOShakeScale(0.25f, 1, 5, 90, true).SetId("BtShake") ;
			}
				
				UnlockJanteByCash.SetActive(true);
				DOTween.Kill("BtShakeB");
				UnlockJanteByCash.transform.DOShakeScale(0.25f, 1, 5, 90, true).SetId("BtShakeB") ;
				
		}
		
		DrillSound.Play();
		foreach(JanteID ji in allJante)
		{
			ji.SwitchJanteNow(id);
		}
		
		GlobalsSingleton.Instance.SaveProgress();
		
		FindObjectOfType<EquipedRimIndicator>().SetEquipedJantePos();
	}
	

	
			public void ShowUnityRewardedAd()
		{ // unlock this jante with video

			AndroidToast.ShowToastNotification( Localization.GetLocalizedString("loading" ) );
			// When no Unity ad is ready, only the loading toast appears.
			if (Advertisement.IsReady ("rewardedVideo"))
			{
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show ("rewardedVideo", options);
			}
		}
			/// <summary>
			/// A finished ad grants the rim through the same RewardPlayer path as AdMob, while a
			/// skipped ad unlocks nothing.
			/// </summary>
			void HandleShowResult (ShowResult result) {
						switch(result)
						{
							case ShowResult.Finished:
								Debug.Log ("The ad was successfully shown.");
					RewardPlayer("ok" , 0);
					AdsManager.Instance.TryingToWatchVideo  = false;
					
					break;
				case ShowResult.Skipped:
					CancelReward();
					Debug.Log ("The ad was skipped before reaching the end.");
					break;
				case ShowResult.Failed:
					AdsManager.Instance.FailedToLoadUnityAds();
					break;
			}
		}
}
