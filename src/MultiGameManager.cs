/*
 * Runs a timed online race. On start it counts the game, picks the input mode and loads the map
 * additively. It then connects to Photon and, through the lobby and room callbacks, spawns the
 * local car. A 15-second watchdog in Update disconnects and reloads the scene if the lobby is not
 * reached in time. When the per-second timer reaches zero, control stops and GameFinished tweens
 * the score display and adds the score to saved cash. A rewarded video can then add the same
 * amount again, and leaving mid-match counts as a loss before disconnecting.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

using UnityEngine.SceneManagement;
using SA.Common.Pattern;
using SA.Analytics;
using SA.GoogleDoc;

using SA.Analytics.Google;

using UnityEngine.UI;

public class MultiGameManager : IGameManager
{

    public RCC_Camera CarCam;

    public RCC_CarControllerV3 Car;

    GameObject TheCar;

    public TextMesh EndScoreTxt;

    public int LevelTime = 90;

    public UnityEngine.EventSystems.StandaloneInputModule stdalone;

    public Material[] SkyBoxes;
    public Color[] FogColor;

    bool useGamePad;

    private UiInGameManager _uigame;

    public CanvasGroup Fader;

    PlayersManager pm;

    /// <summary>
    /// Seconds allowed between ConnectToServer and OnJoinedLobby before Update gives up.
    /// </summary>
    float timeoutLimit = 15f;

    float connectionTime;

    bool isConnecting;

    public GameObject HomeBtInLoading;

    public CanvasGroup DisconnectPanelCg;
    public Text DiscoTxt;

    public GameObject DoubleScoreVideoBt;

    private void Start()
    {

        PlusButtonManager.Instance.HideAll();

        GlobalsSingleton.Instance.NBGamePlayed++;

        GlobalsSingleton.Instance.SaveProgress();

        int nbGameSaved = GlobalsSingleton.Instance.NBGamePlayed;

        Manager.Client.SendEventHit("Playing", "mode: " + GlobalsSingleton.Instance.mygamemode.ToString() + ", circuit:" + GlobalsSingleton.Instance.SelectedLevel + ", NbGamePlayed: " + nbGameSaved, "", -1, false);

        Tools3WG.ShowMeThatFuckingCanvas(Fader, true);

        // Any connected joystick forces the keyboard controller type below, overriding the mobile
        // setting, and keeps the UI input module active.
        if (Input.GetJoystickNames().Length > 0)
        {
            useGamePad = true;
            AndroidToast.ShowToastNotification("GamePad Detected Play with it");
            stdalone.forceModuleActive = true;

        }
        else
            useGamePad = false;

        if (GlobalsSingleton.Instance.isMobile)
        {
            RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
        } else
        {
            RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
        }

        if (useGamePad)
        {
            RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
        }


        HomeBtInLoading.SetActive(true);

        // Only the first skybox and the first fog colour are used.
        RenderSettings.skybox = SkyBoxes[0];
        RenderSettings.fogColor = FogColor[0];

        _uigame = FindObjectOfType<UiInGameManager>();

        System.GC.Collect();

        // The map loads first so that PlayerStart and the start camera exist before connecting;
        // LoadMap calls ConnectToServer when it is done.
        StartCoroutine("LoadMap");

        DiscoTxt.text = Localization.GetLocalizedString("lost_connection");

    }

    

    private void Update()
    {

        // On timeout the reload 1 second later restarts the whole scene, including the map load
        // and the connection.
        if (isConnecting)
        {
            connectionTime += Time.deltaTime;

            if (connectionTime > timeoutLimit)
            {
                isConnecting = false;
                PhotonNetwork.Disconnect();
                Invoke("ReloadLevel", 1f);
            }
        }
    }

    public override void AddScore(int score)
    {
        TotalScore += score;
        // The score also goes to the Photon player's score, which is shared with the room.
        PhotonNetwork.player.AddScore(score);
    }

    IEnumerator LoadMap()
    {
        // The level is always reset to 0, so only Map_0 is loaded, additively on top of this
        // scene.
        GlobalsSingleton.Instance.SelectedLevel = 0;
        AsyncOperation async = Application.LoadLevelAdditiveAsync("Map_" + 0);
        yield return async;
        Debug.Log("Loading complete");

        pm = FindObjectOfType<PlayersManager>();
        pm.StartCam = GameObject.Find("StartLineCamera");
        pm.StartCam.SetActive(false);

        ConnectToServer();
    }

    public void PrepareCar()
    {
        int truckIndex = GlobalsSingleton.Instance.SelectedTruck;

        GameObject SpawnPoint = GameObject.Find("PlayerStart");
        // Loads the car from Resources without networking, unlike SpawnMyVehicle, and starts the
        // one-second countdown.
        TheCar = Instantiate(Resources.Load("cars/Car_" + truckIndex), SpawnPoint.transform.position, SpawnPoint.transform.rotation) as GameObject;
        Car = TheCar.GetComponent<RCC_CarControllerV3>();

        CarCam = FindObjectOfType<RCC_Camera>();
        CarCam.SetPlayerCar(TheCar);

        FindObjectOfType<AutoRadio>().StartMusicNow(Car.transform);

        InvokeRepeating("TimerDecreaser", 1f, 1f);

        Tools3WG.HideMeThatFuckingCanvas(Fader, true);
    }

    bool IsRecording;
    public void TimerDecreaser()
    {
        // Called once per second; with LevelTime at 90 the game ends on the 90th call, when the
        // value reaches 0.
        LevelTime--;

        if (LevelTime < 3)
        {
            if (!IsRecording) {
                IsRecording = true;
            }
        }

        if (LevelTime < 1)
        {
            // At zero the car loses control, the repeat is cancelled and GameFinished runs 3
            // seconds later through a DOTween sequence.
            IsGameOver = true;
            CarCam.ForceWheelCamera();
            CancelInvoke("TimerDecreaser");
            DOTween.Sequence().InsertCallback(3, () => GameFinished());
            Car.canControl = false;
        }

        _uigame.UpdateTimer(Tools3WG.FormatSeconds(LevelTime));
    }

    public void SetEndScoreTxt()
    {
        EndScoreTxt.text = TotalScore + " $";
    }

    public override void GameFinished(bool win = false)
    {
        // TotalScore is zeroed and tweened back up over 2 seconds so the end text counts up. A win
        // adds a 500 bonus: a score of 200 animates from 0 to 700, and 700 is added to cash.
        int temptotalscore = TotalScore;
        TotalScore = 0;
        EndScoreTxt.gameObject.SetActive(true);
        SetEndScoreTxt();

        if (win)
        {
            int toReach = temptotalscore + 500;

            DOTween.To(() => TotalScore, x => TotalScore = x, toReach, 2f)
                .OnUpdate(SetEndScoreTxt)
                .OnComplete(delegate
                {
                    SetEndScoreTxt();
                    Debug.Log("Show End Game Panel");

                    FindObjectOfType<EndGamePanelUI>().EndGameSequence(TotalScore, true);
                    GlobalsSingleton.Instance.PlayerCash += TotalScore;
                    GlobalsSingleton.Instance.SaveProgress();
                    stdalone.forceModuleActive = true;
                });
        } else
        {
            int toReach = temptotalscore;

            DOTween.To(() => TotalScore, x => TotalScore = x, toReach, 2f)
                .OnUpdate(SetEndScoreTxt)
                .OnComplete(delegate
                {
                    SetEndScoreTxt();
                    Debug.Log("Show End Game Panel");

                    FindObjectOfType<EndGamePanelUI>().EndGameSequence(TotalScore, false);
                    GlobalsSingleton.Instance.PlayerCash += TotalScore;
                    // Cash is clamped at 0 in case the score that was added was negative.
                    if (GlobalsSingleton.Instance.PlayerCash < 0)
                    {
                        GlobalsSingleton.Instance.PlayerCash = 0;
                    }
                    GlobalsSingleton.Instance.SaveProgress();
                    stdalone.forceModuleActive = true;
                });


        }

    }

    public override void GameRestart()
    {
        // Turns off the forced input module that the end sequence switched on.
        stdalone.forceModuleActive = false;
        EndScoreTxt.gameObject.SetActive(false);

        FindObjectOfType<EndGamePanelUI>().HideNow();
    }

    public void RestartLevel()
    {

        AdsManager.Instance.DestroyInterScreenBanner();

        Tools3WG.ShowMeThatFuckingCanvas(Fader, true);

        // Leaving while the players manager reports inMatch counts as a multiplayer loss.
        if (pm != null)
        {
            if (pm.state == "inMatch")
            {

                GlobalsSingleton.Instance.loseNbMulti++;
                GlobalsSingleton.Instance.SaveProgress();

            }
        }
            

        // The scene load is delayed 1 second after disconnecting.
        PhotonNetwork.Disconnect();
        Invoke("ReloadLevel", 1f);
    }

    private void ReloadLevel()
    {
        SceneManager.LoadScene("MultiGameScene");
    }

    private void LoadHome()
    {
        SceneManager.LoadScene("Home");
    }

    public void GoHome()
    {
        AdsManager.Instance.BannerHide();

        PlusButtonManager.Instance.HideAll();

        if (pm != null)
        {
            if (pm.state == "inMatch")
            {

                GlobalsSingleton.Instance.loseNbMulti++;
                GlobalsSingleton.Instance.SaveProgress();

            }
        }

        PhotonNetwork.Disconnect();

        Invoke("LoadHome", 1f);

    }

    private void ConnectToServer()
    {
        print("Connecting To Photon Server");

        isConnecting = true;

        // Both connect calls pass the same game version string, which Photon uses to keep only
        // matching clients together.
        if (GlobalsSingleton.Instance.RegionEnabled)
        {
            PhotonNetwork.ConnectToRegion(GlobalsSingleton.Instance.ChosenRegion, "RCC V3.0b");
        } else
        {
            PhotonNetwork.ConnectUsingSettings("RCC V3.0b");
        }
            

    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Photon callback: reaching the lobby stops the timeout and joins any open room, falling back
    /// to OnPhotonRandomJoinFailed.
    /// </summary>
    private void OnJoinedLobby()
    {
        isConnecting = false;

        HomeBtInLoading.SetActive(false);

        print("Joined Lobby");
        print("cur region = " + PhotonNetwork.networkingPeer.CloudRegion);

        PhotonNetwork.JoinRandomRoom();


    }

    private void OnPhotonRandomJoinFailed()
    {
        print("Joining to random room has failed!, Creating new room...");
        // A null name lets the server generate one; the creator then gets OnJoinedRoom just like a
        // joiner.
        PhotonNetwork.CreateRoom(null);


    }

    private void OnJoinedRoom()
    {
        print("Joined Room");
        SpawnMyVehicle();



    }

    private void OnDisconnectedFromPhoton()
    {
        Debug.Log("on disconnected from photon");

        Tools3WG.ShowMeThatFuckingCanvas(DisconnectPanelCg, true);

    }

    void SpawnMyVehicle()
    {
        int truckIndex = GlobalsSingleton.Instance.SelectedTruck;

        GameObject SpawnPoint = GameObject.Find("PlayerStart");

        // PhotonNetwork.Instantiate loads the prefab from Resources under Vehicles and creates the
        // car on every client in the room; only this client owns it.
        GameObject _car = PhotonNetwork.Instantiate("Vehicles/Car_" + truckIndex, SpawnPoint.transform.position, SpawnPoint.transform.rotation, 0);

        PhotonView photonView = _car.GetComponent<PhotonView>();

        _car.name = "Player_" + photonView.ownerId;

        FindObjectOfType<AutoRadio>().StartMusicNow(_car.transform);

        Tools3WG.HideMeThatFuckingCanvas(Fader, true);
    }

    public void SetPlayerName(string name)
    {
        // Names containing reserved words in three casings are replaced, and one exact name maps
        // to a fixed admin label.
        if (name.Contains("admin") || name.Contains("Admin") || name.Contains("ADMIN") || name.Contains("bonecracker") || name.Contains("BoneCracker") || name.Contains("BONECRACKER"))
        {
            name = "FOOL";
        }

        if (name != "bcg")
        {
            PhotonNetwork.playerName = name;
        } else
        {
            PhotonNetwork.playerName = "Master BoneCracker (Admin)";
        }
    }

    public void WatchRewardVideo()
    {
        DoubleScoreWithVideo();
    }

    void RewardPlayer(string a, int b)
    {
        // On reward the button hides and both reward handlers are detached, so a later video
        // cannot reward twice.
        DoubleScoreVideoBt.SetActive(false);

        DoubleScore();

        AndroidAdMobController.Instance.OnRewarded -= RewardPlayer;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;
    }

    void DoubleScoreWithVideo()
    {
        Debug.Log("Try to double score with video reward ");

        // The shared flag blocks a second request while one is pending; CancelReward clears it.
        if (AdsManager.Instance.TryingToWatchVideo)
            return;
        

        AdsManager.Instance.TryingToWatchVideo = true;

        AndroidToast.ShowToastNotification(Localization.GetLocalizedString("loading"));

        AndroidAdMobController.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
        // Reward handlers are removed first so repeated attempts never stack them; they are added
        // only once the video has loaded.
        AndroidAdMobController.Instance.OnRewarded -= RewardPlayer;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;

        AndroidAdMobController.Instance.LoadRewardedVideo();
    }

    private void HandleOnRewardedVideoLoaded()
    {
        // Unsubscribing here keeps the loaded handler firing once per request.
        AndroidAdMobController.Instance.OnRewardedVideoLoaded -= HandleOnRewardedVideoLoaded;

        AndroidAdMobController.Instance.OnRewarded += RewardPlayer;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed += CancelReward;

        AndroidAdMobController.Instance.ShowRewardedVideo();
    }

    void CancelReward()
    {
        AndroidAdMobController.Instance.OnRewarded -= RewardPlayer;
        AndroidAdMobController.Instance.OnRewardedVideoAdClosed -= CancelReward;

        AdsManager.Instance.TryingToWatchVideo = false;
    }

    void DoubleScore()
    {
        // After GameFinished, TotalScore holds the final amount. For example, 700 is shown as 1400
        // and another 700 goes to cash, which already received the first 700.
        int score = TotalScore + TotalScore;
        FindObjectOfType<EndGamePanelUI>().DisplayDoubleScore(score);

        GlobalsSingleton.Instance.PlayerCash += TotalScore;
        GlobalsSingleton.Instance.SaveProgress();
    }
}
