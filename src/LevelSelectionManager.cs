/*
 * Drives the level-selection screen. It switches between canvas groups for mode choice, track
 * list, multiplayer and bank, shows the player's cash, upgrade points and tickets from
 * GlobalsSingleton, and loads the game scenes. Modes and tracks are unlocked either by paying cash
 * or by watching rewarded videos. The AdMob video path checks and sets
 * AdsManager.Instance.TryingToWatchVideo so that a second request is refused while one is pending.
 * unlockTrackOrModeByVideo, currentModeVideo and currentTrackVideo remember what the pending video
 * unlocks until its reward arrives.
 */
using System.Collections.Generic;
using DG.Tweening;
using SA.Common.Pattern;
using Unitycoding.UIWidgets;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class LevelSelectionManager : MonoBehaviour {

    public CanvasGroup ModeSelectionPanel, TrackPanel, MultiPanel;

    public CanvasGroup FirstCanvasToSee;
    /// <summary>
    /// HideallCanvas hides each entry here before a single panel is shown, so a panel left out of
    /// this array stays visible when the screen switches.
    /// </summary>
    public CanvasGroup[] AllCanvas;

    /// <summary>
    /// Shown just before a scene load or delayed launch as a cover, and hidden at Start.
    /// </summary>
    public CanvasGroup Loader;

    public CanvasGroup ConstantePanel;

    public CanvasGroup BankCG;

    public Text PlayerCash, PlayerUpgradePoint, PlayerTickets;

    public WhiteFlash Wf;

    Unitycoding.UIWidgets.MessageBox messageBox;

    //checklock game triggers
    private int SelectedLevel = 0;
    /// <summary>
    /// Indexed by track id, the same index used for UnlockedTrack, VideoToWatchToUnlockMap and
    /// TrackCost. CheckBtNow is called on an entry after each change to that track's unlock state,
    /// so its button can refresh.
    /// </summary>
    public List<CheckLockLevels> levelsLockedChecker = new List<CheckLockLevels>();
    /// <summary>
    /// Indexed by mode id, matching UnlockedMode and VideoToWatchToUnlockMode. Entries are
    /// refreshed with CheckBtNow after a purchase or a video reward.
    /// </summary>
    public List<checklockMode> ModeLokcs = new List<checklockMode>();

    //best scores fields
    public List<Text> BestScoresTxts = new List<Text>();

    /// <summary>
    /// 0 means the pending video unlocks a mode and 1 means a track. The Unlock...WithVideo methods
    /// set it, and HandleOnRewardedVideoLoaded and HandleShowResult read it to choose the reward
    /// handler.
    /// </summary>
    public int unlockTrackOrModeByVideo;

    /// <summary>
    /// Hold the mode or track id between the video request and its reward, because the reward
    /// callbacks carry no id of their own.
    /// </summary>
    int currentModeVideo;
    int currentTrackVideo;

    // Use this for initialization
    void Start() {

        // Every canvas is hidden, including the loader, and then only the first panel is shown.
        // Each counter starts an animated count-up from zero.
        PlusButtonManager.Instance.SetPlusBtnDownRight(true);
        RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
        HideallCanvas();
        Tools3WG.HideMeThatFuckingCanvas(Loader, true);
        Tools3WG.ShowMeThatFuckingCanvas(FirstCanvasToSee, true);
        DisplayPlayerCash();
        DisplayPlayerPoints();
        DisplayPlayerTickets();
    }

    public void GoHome() {

        // The loader is shown before the synchronous LoadScene, so it covers the screen while the
        // switch happens.
        PlusButtonManager.Instance.HideAll();
        Tools3WG.ShowMeThatFuckingCanvas(Loader, true);
        SceneManager.LoadScene("Home");
    }

    public void DisplayPlayerCash() {

        // Setting "0 $" first makes DOText roll the digits up from zero over 1.5 s. For example,
        // with 2500 cash the label scrambles from "0 $" to "2500 $". Progress is saved on every
        // call, so each display refresh also writes progress.
        PlayerCash.text = "0 $";
        PlayerCash.DOText(string.Format("{0} $", GlobalsSingleton.Instance.PlayerCash), 1.5f, false, ScrambleMode.Numerals);
        GlobalsSingleton.Instance.SaveProgress();
    }

    public void DisplayPlayerPoints() {

        PlayerUpgradePoint.text = "0";
        PlayerUpgradePoint.DOText(GlobalsSingleton.Instance.UpgradePointsAvailable.ToString(), 1.5f, false,
                                  ScrambleMode.Numerals);
        GlobalsSingleton.Instance.SaveProgress();
    }

    public void DisplayPlayerTickets() {

        PlayerTickets.text = "0";
        PlayerTickets.DOText(GlobalsSingleton.Instance.TicketsAvailable.ToString(), 1.5f, false, ScrambleMode.Numerals);
        GlobalsSingleton.Instance.SaveProgress();
    }


    public void SelectTrack(int id) {
        // Locked tracks are ignored. For an unlocked one, the id is stored and the loader is
        // shown, and LaunchGame runs one second later. LaunchGame is invoked by its name string,
        // so renaming that method breaks the launch.
        if(GlobalsSingleton.Instance.UnlockedTrack[id]) {
            GlobalsSingleton.Instance.SelectedLevel = id;
            Tools3WG.ShowMeThatFuckingCanvas(Loader, true);
            Invoke("LaunchGame", 1f);
        }
    }

    /// <summary>
    /// Handles the reward for a mode video. It decrements the remaining-video count for
    /// currentModeVideo and asks that mode's button to re-check. It then removes itself and
    /// CancelReward, so one video counts once and closing the ad afterwards does not run
    /// CancelReward. The string and int parameters are ignored and exist to fit the OnRewarded
    /// event.
    /// </summary>
    void VideoModeReward(string a, int b) {
        DoWhiteFlash();

        GlobalsSingleton.Instance.VideoToWatchToUnlockMode[currentModeVideo]--;
        SA.Analytics.Google.Manager.Client.SendEventHit("Video", "Video left to unlock mode_" + currentModeVideo + " : " + GlobalsSingleton.Instance.VideoToWatchToUnlockMode[currentModeVideo], string.Empty);
        ModeLokcs[currentModeVideo].CheckBtNow();
        GlobalsSingleton.Instance.SaveProgress();
        AdsManager.Instance.TryingToWatchVideo = false;
        AndroidAdMobController.Instance.OnRewarded -= VideoModeReward;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;
    }

    /// <summary>
    /// Refuses to start while any video is pending. It records the mode id and kind 0, then
    /// subscribes only to the loaded event. The reward and close handlers are removed first so that
    /// leftovers from an earlier attempt cannot stack. They are attached again in
    /// HandleOnRewardedVideoLoaded.
    /// </summary>
    public void UnlockModeWithVideo(int num) {
        if(AdsManager.Instance.TryingToWatchVideo) {
            return;
        }
        AdsManager.Instance.TryingToWatchVideo = true;
        AdsManager.Instance.RewardedAdLocation = 3;
        Debug.Log("Try to unlock with video reward " + num);
        currentModeVideo = num;
        AndroidToast.ShowToastNotification(SA.GoogleDoc.Localization.GetLocalizedString("loading"));
        unlockTrackOrModeByVideo = 0;
        AndroidAdMobController.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
        AndroidAdMobController.Instance.OnRewarded -= VideoModeReward;     
        AndroidAdMobController.Instance.OnRewarded -= VideoTrackReward;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;
        AndroidAdMobController.Instance.LoadRewardedVideo();
    }

    /// <summary>
    /// The price is the static checklockMode.ModePrice, shared by every mode. With 3000 cash and a
    /// price of 2000, the mode unlocks and cash drops to 1000. Clearing the video count keeps the
    /// video path consistent with the purchase. Both branches flash, and a shortfall opens the
    /// no-money message box.
    /// </summary>
    public void TryToBuyMode(int id) {
        if(GlobalsSingleton.Instance.PlayerCash >= checklockMode.ModePrice) {
            DoWhiteFlash();
            GlobalsSingleton.Instance.VideoToWatchToUnlockMode[id] = 0;
            GlobalsSingleton.Instance.UnlockedMode[id] = true;
            GlobalsSingleton.Instance.PlayerCash -= checklockMode.ModePrice;
            GlobalsSingleton.Instance.SaveProgress();
            DisplayPlayerCash();
            ModeLokcs[id].CheckBtNow();
        }
        else {
            DoWhiteFlash();
            ShowNoEnoughMoney();
        }
    }

    /// <summary>
    /// Decrements the videos left for currentTrackVideo and unlocks the track once the count
    /// reaches zero or below. For example, a track needing 3 videos unlocks on the third reward,
    /// when the count goes from 1 to 0. It then refreshes the track button, saves, clears the
    /// pending flag, and detaches itself and CancelReward.
    /// </summary>
    void VideoTrackReward(string a, int b) {
        DoWhiteFlash();

        GlobalsSingleton.Instance.VideoToWatchToUnlockMap[currentTrackVideo]--;
        SA.Analytics.Google.Manager.Client.SendEventHit("Video", "Video left to unlock track_" + currentTrackVideo + " : " + GlobalsSingleton.Instance.VideoToWatchToUnlockMap[currentTrackVideo], string.Empty);
        if (GlobalsSingleton.Instance.VideoToWatchToUnlockMap[currentTrackVideo] <= 0) {
            GlobalsSingleton.Instance.UnlockedTrack[currentTrackVideo] = true;
        }
        levelsLockedChecker[currentTrackVideo].CheckBtNow();
        GlobalsSingleton.Instance.SaveProgress();
        AdsManager.Instance.TryingToWatchVideo = false;
        AndroidAdMobController.Instance.OnRewarded -= VideoTrackReward;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;
    }

    /// <summary>
    /// Follows the same sequence as UnlockModeWithVideo, but records a track id and kind 1.
    /// </summary>
    public void UnlockTrackWithVideo(int num) {
        if (AdsManager.Instance.TryingToWatchVideo) {
            return;
        }
        AdsManager.Instance.TryingToWatchVideo = true;
        AdsManager.Instance.RewardedAdLocation = 3;
        Debug.Log("watching video to unlock track " + num);
        currentTrackVideo = num;
        AndroidToast.ShowToastNotification(SA.GoogleDoc.Localization.GetLocalizedString("loading"));
        unlockTrackOrModeByVideo = 1;
        AndroidAdMobController.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
        AndroidAdMobController.Instance.OnRewarded -= VideoModeReward;              
        AndroidAdMobController.Instance.OnRewarded -= VideoTrackReward;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;
        AndroidAdMobController.Instance.LoadRewardedVideo();
    }


    /// <summary>
    /// The cost comes per track from TrackCost[id]. With 5000 cash and a cost of 1200, the track
    /// unlocks and cash becomes 3800. The remaining-video count is zeroed, and the button is
    /// refreshed after the save.
    /// </summary>
    public void TryToBuyTrack(int id) {
        if(GlobalsSingleton.Instance.PlayerCash >= GlobalsSingleton.Instance.TrackCost[id]) {
            DoWhiteFlash();
            GlobalsSingleton.Instance.VideoToWatchToUnlockMap[id] = 0;
            GlobalsSingleton.Instance.UnlockedTrack[id] = true;
            GlobalsSingleton.Instance.PlayerCash -= GlobalsSingleton.Instance.TrackCost[id];
            GlobalsSingleton.Instance.SaveProgress();
            DisplayPlayerCash();
            levelsLockedChecker[id].CheckBtNow();
        }
        else {
            DoWhiteFlash();
            ShowNoEnoughMoney();
        }
    }

    /// <summary>
    /// This is the Unity Ads path. The loading toast appears even when no ad is ready, and then
    /// nothing else happens. It does not check or set TryingToWatchVideo. The reward kind is
    /// whatever unlockTrackOrModeByVideo was last set to.
    /// </summary>
    public void ShowUnityRewardedAd() {
        AndroidToast.ShowToastNotification(SA.GoogleDoc.Localization.GetLocalizedString("loading"));
        if (Advertisement.IsReady("rewardedVideo")) {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Finished grants the mode or track reward according to unlockTrackOrModeByVideo. Skipped runs
    /// CancelReward to clear the handlers and the flag. Failed is handed to AdsManager.
    /// </summary>
    void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                if (unlockTrackOrModeByVideo == 1) {
                    VideoTrackReward("a", 0);
                }
                else if (unlockTrackOrModeByVideo == 0) {
                    VideoModeReward("a", 0);
                }
                AdsManager.Instance.TryingToWatchVideo = false;
                break;
            case ShowResult.Skipped:
                CancelReward();
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                AdsManager.Instance.FailedToLoadUnityAds();
                break;
        }
    }

    /// <summary>
    /// A one-shot handler: it unsubscribes itself so that later loads do not re-show a video. The
    /// matching reward handler and CancelReward are attached before ShowRewardedVideo, so both
    /// events are caught during playback.
    /// </summary>
    private void HandleOnRewardedVideoLoaded() {
        AndroidAdMobController.Instance.OnRewardedVideoLoaded -= HandleOnRewardedVideoLoaded;
        if (unlockTrackOrModeByVideo == 1) {
            AndroidAdMobController.Instance.OnRewarded += VideoTrackReward;
        }
        else if(unlockTrackOrModeByVideo == 0) {
            AndroidAdMobController.Instance.OnRewarded += VideoModeReward;
        }
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed += CancelReward;
        AndroidAdMobController.Instance.ShowRewardedVideo();
    }

    /// <summary>
    /// Detaches both reward handlers and itself, then clears the pending flag so a new video
    /// request can start. Removing a handler that is not subscribed leaves a C# event unchanged, so
    /// calling this at any time is harmless.
    /// </summary>
    void CancelReward() {
        AndroidAdMobController.Instance.OnRewarded -= VideoModeReward;       
        AndroidAdMobController.Instance.OnRewarded -= VideoTrackReward;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;
        AdsManager.Instance.TryingToWatchVideo = false;
    }

    /// <summary>
    /// Looks up the widget named "MessageBox" on every call. It shows the localized texts with NO
    /// and OK buttons and routes the pressed label to OnMessageBoxResult.
    /// </summary>
    public void ShowNoEnoughMoney() {
        string title = SA.GoogleDoc.Localization.GetLocalizedString("nocashshort");
        string message = SA.GoogleDoc.Localization.GetLocalizedString("gomoneyshop");
        Sprite icon = null;
        messageBox = UIUtility.Find<Unitycoding.UIWidgets.MessageBox>("MessageBox");
        string[] buttons = new string[2] { "NO", "OK"};
        messageBox.Show(title, message, icon, OnMessageBoxResult, buttons);
    }
    
    /// <summary>
    /// Only the label "OK" opens the bank; any other result is logged as a cancel. The bank opens
    /// on whichever LevelSelectionManager FindObjectOfType returns.
    /// </summary>
    void OnMessageBoxResult(string result) {
        if (result == "OK") {
            SA.Analytics.Google.Manager.Client.SendEventHit("Bank", "Showed", string.Empty);
            FindObjectOfType<LevelSelectionManager>().ShowBank();
        }
        else {
            SA.Analytics.Google.Manager.Client.SendEventHit("Bank", "Canceled", string.Empty);
        }
    }

    /// <summary>
    /// All three counters are redisplayed because the bank may have changed any of them. Each
    /// redisplay also saves progress.
    /// </summary>
    public void CloseBank() {
        DisplayPlayerCash();
        DisplayPlayerPoints();
        DisplayPlayerTickets();
        SA.Analytics.Google.Manager.Client.SendEventHit("Bank", "Closed", string.Empty);
        Tools3WG.HideMeThatFuckingCanvas(BankCG, true);
    }

    public void ShowBank() {
        DisplayPlayerCash();
        DoWhiteFlash();
        Tools3WG.ShowMeThatFuckingCanvas(BankCG, true);
    }

    public void ShowTrackSelection() {
        HideallCanvas();
        Tools3WG.ShowMeThatFuckingCanvas(TrackPanel, true);
    }

    private void HideallCanvas() {
        foreach(var c in AllCanvas) {
            Tools3WG.HideMeThatFuckingCanvas(c, true);
        }
    }

    public void LaunchGame() {
        SceneManager.LoadScene("GameScene");
    }

    public void ShowMultiPanel() {
        HideallCanvas();
        Tools3WG.ShowMeThatFuckingCanvas(MultiPanel, true);
    }

    /// <summary>
    /// Photon is disconnected first, and the multiplayer scene loads one second later through
    /// LaunchMultiDelay, which is invoked by its name string.
    /// </summary>
    public void LaunchMulti() {
        PhotonNetwork.Disconnect();
        Invoke("LaunchMultiDelay", 1f);
    }

    //for Unity bug: launcher a custom game with no trigger game mode before a multi
    public void LaunchInfinityMode() {
        // Sets the infinity mode and loads GameScene at once, without the loader or track
        // selection.
        GlobalsSingleton.Instance.mygamemode = GlobalsSingleton.GameMode.infinity;
        SceneManager.LoadScene("GameScene");
    }

    public void LaunchMultiDelay() {
        Tools3WG.ShowMeThatFuckingCanvas(Loader, true);
        SceneManager.LoadScene("MultiGameScene");
    }

    /// <summary>
    /// Each of the three launch methods sets the game mode, fills the best-result labels and opens
    /// the track list. Only LaunchTimeLapsMode fills lap times instead of scores.
    /// </summary>
    public void LauchFreeMode() {
        GlobalsSingleton.Instance.mygamemode = GlobalsSingleton.GameMode.freeride;
        FillBestScoreTxt();
        ShowTrackSelection();
    }

    public void LaunchTimeLapsMode() {
        GlobalsSingleton.Instance.mygamemode = GlobalsSingleton.GameMode.timelaps;
        FillBestScoreTxt(true);
        ShowTrackSelection();
    }

    public void LaunchClassicMode() {
        GlobalsSingleton.Instance.mygamemode = GlobalsSingleton.GameMode.classic;
        FillBestScoreTxt();
        ShowTrackSelection();
    }

    public void Back() {
        HideallCanvas();
        Tools3WG.ShowMeThatFuckingCanvas(FirstCanvasToSee, true);
    }

    public void DoWhiteFlash() {
        Wf.DoWitheFlashNow();
    }

    //besttimes  bool to know if we fill in time or score
    public void FillBestScoreTxt(bool times = false) {
        for (int i = 0; i < BestScoresTxts.Count; i++) {
            if (times) {
                if (GlobalsSingleton.Instance.PersonalBestLapTimes[i] == string.Empty) {
                    BestScoresTxts[i].text = "-";
                }
                else {
                    BestScoresTxts[i].text = Tools3WG.FormatSecondToMs(float.Parse(GlobalsSingleton.Instance.PersonalBestLapTimes[i]));
                }
            }
            else {
                if (GlobalsSingleton.Instance.PersonalBestScores[i] == string.Empty) {
                    BestScoresTxts[i].text = "-";
                }
                else {
                    BestScoresTxts[i].text = GlobalsSingleton.Instance.PersonalBestScores[i];
                }
            }
        }
    }

    public void CommentTheGame() {
        GlobalsSingleton.Instance.RateGame();
    }
}
