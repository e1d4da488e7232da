/*
 * Runs one race session. Start picks the input mode, sky and fog for the selected level, then
 * starts the LoadMap coroutine. That coroutine additively loads the track scene, gathers its path
 * points and checkpoints, and calls PrepareCar to spawn the car and set up the panel for the
 * current game mode. Classic mode counts LevelTime down once per second and ends through
 * GameFinished; timelaps mode times laps in Update between StartLapTime and LapFinished calls and
 * ends after NbLaps laps. GameFinished pays TotalScore into the player's cash and shows the end
 * panel, after which a rewarded video can pay the score a second time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;
using SA.Common.Pattern;

public class GameManager : IGameManager
{
	/// <summary>
	/// Seconds left in classic mode; TimerDecreaser lowers it by one each second and ends the game
	/// once it falls below 1.
	/// </summary>
	public int LevelTime = 90;
	/// <summary>
	/// Laps in a timelaps race; timeLapsTxt needs at least this many entries, since LapFinished
	/// writes one per lap.
	/// </summary>
	public int NbLaps = 5;

	public RCC_Camera CarCam; 
	public RCC_CarControllerV3 Car;
	 GameObject TheCar;

	public Material[] SkyBoxes;
	public Material InifiniteSkyBoxes;

	public Color[] FogColor;

	public TextMesh EndScoreTxt;
	public StandaloneInputModule stdalone;
    public ScreenShotHolder _ScreenShot;
	bool useGamePad;

	/// <summary>
	/// Each finished lap's time in seconds, in order; CheckIfBestScore reads it and the end panel
	/// receives the whole list.
	/// </summary>
	[SerializeField]
	List<float> savedTimesLap=new List<float>();

	/// <summary>
	/// Filled by LoadMap in the order of the CheckPoints object's children, so each checkpoint's id
	/// equals its index here.
	/// </summary>
	public List<CheckPoint> CheckPoints=new List<CheckPoint>();
	public List<Text> timeLapsTxt= new List<Text>();
	/// <summary>
	/// Filled from the Spline object's children; ReplaceDriftHereObject cycles through them in
	/// order.
	/// </summary>
	public List<Transform> PathPoints=new List<Transform>();
	public GameObject DriftHereObj;

	UiInGameManager _uigame;
	public CanvasGroup Fader;
    public bool hasStartedLapTime;

	/// <summary>
	/// Zero-based count of finished laps, so the lap label shows currentLap + 1.
	/// </summary>
	int currentLap=0;
	float currentTimeLap;

	/// <summary>
	/// Set once the timelaps result is paid; it stops Update's lap clock and blocks any second
	/// payout.
	/// </summary>
	bool lapTimeModeFinished;


	/// <summary>
	/// Results of CheckIfBestScore, read by GameFinished right after the call.
	/// </summary>
	bool inTop;
	float bestScore;

	int nbCheckPoints;

	public CanvasGroup LapTxtCg;
	public Text LapTxt;
	public GameObject CheckPointContainer;

	public AudioSource LapCrossSound;

	public CanvasGroup TimeLapsInGamePanel;
	public CanvasGroup ClassicInGamePanel;

	int curLapIndex;

	public CanvasGroup DriftPointVisualCg;

	public Text ClassicTimeLeftTxt;
	public Text TimeLapsTimeLeftTxt;

	public GameObject DoubleScoreVideoBt;

	public GameObject Pointcontainer;
	/// <summary>
	/// Index of the next path point for the drift marker; it wraps to 0 past the last point.
	/// </summary>
	int CurrentPointOnPath;
	/// <summary>
	/// Set once fewer than 3 seconds remain in classic mode; nothing here clears it.
	/// </summary>
	bool IsRecording;

	void Start () {
		PlusButtonManager.Instance.HideAll();

		Tools3WG.ShowMeThatFuckingCanvas(Fader, true);

		// A connected joystick forces the keyboard controller type below, overriding the mobile
		// choice, and keeps the UI input module active so the pad can drive menus.
		if (Input.GetJoystickNames().Length>0)
		{
			useGamePad=true;
			AndroidToast.ShowToastNotification("GamePad Detected Play with it");
			stdalone.forceModuleActive=true;
		}else
		{
			useGamePad=false;
		}


		if(GlobalsSingleton.Instance.isMobile)
		{
			RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Mobile;
		}else
		{
			RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
		}

		if (useGamePad)		
		{
			RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
		}

		// Both arrays are indexed by the selected level, so each needs an entry for every level.
		RenderSettings.skybox = SkyBoxes [GlobalsSingleton.Instance.SelectedLevel];
		RenderSettings.fogColor = FogColor [GlobalsSingleton.Instance.SelectedLevel];

		_uigame=FindObjectOfType<UiInGameManager>();

		System.GC.Collect ();

        StartCoroutine("LoadMap");
	}

	IEnumerator LoadMap()
	{
		
        // Level 2 loads "Map_2"; infinity mode uses "InfinityMap" instead. The scene is added, so
        // this scene's managers and UI stay loaded.
        string map = "Map_" + GlobalsSingleton.Instance.SelectedLevel;
        if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.infinity)
        {
            map = "InfinityMap";
        }

        AsyncOperation async = SceneManager.LoadSceneAsync(map, LoadSceneMode.Additive);

		// Resumes only once the scene has loaded, so the Find calls below can see its objects.
		yield return async;


		GameObject startCam=GameObject.Find("StartLineCamera");
		if (startCam){
			startCam.SetActive(false);
		}

		// Path points, checkpoints and the car are set up here only when the mode is not infinity.
		if (GlobalsSingleton.Instance.mygamemode != GlobalsSingleton.GameMode.infinity) {

			Pointcontainer =GameObject.Find("Spline");
		

		if(Pointcontainer!=null) {
			foreach (Transform child in Pointcontainer.transform)
            {
                    PathPoints.Add(child);
            }
		}

			CheckPointContainer =GameObject.Find("CheckPoints");

			int i=0;
		if(CheckPointContainer!=null) {
			// Every checkpoint starts inactive; PrepareCar activates the first one in timelaps
			// mode.
			foreach (Transform child in CheckPointContainer.transform)
			{
				CheckPoints.Add(child.GetComponent<CheckPoint>());
				CheckPoints[i].id = i;
				CheckPoints [i].active = false;
				i++;
			}
			nbCheckPoints=i;

		}


			PrepareCar ();

		}
	}

	void Update () {

		// Only timelaps mode does per-frame work: it counts lap time once StartLapTime has run and
		// until the result is paid.
		if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.timelaps) {
				if(!hasStartedLapTime)
					return;


			if(lapTimeModeFinished)
				return;


            // Escape only logs the stored best lap times for each level.
            if (Input.GetKeyDown(KeyCode.Escape))
            {


                Debug.Log("count first dim = " + GlobalsSingleton.Instance.BestLapTimes.Count);
                Debug.Log("count second dim = " + GlobalsSingleton.Instance.BestLapTimes[GlobalsSingleton.Instance.SelectedLevel].Count);


                for (int i = 0; i < GlobalsSingleton.Instance.BestLapTimes.Count; i++)
                {

                    Debug.Log("level " + i);
                    for (int j = 0; j < GlobalsSingleton.Instance.BestLapTimes[i].Count; j++)
                    {
                        Debug.Log("time " + GlobalsSingleton.Instance.BestLapTimes[i][j]);
                    }

                }

            }




					// Time accumulates frame by frame; LapFinished reads it and resets it.
					currentTimeLap+=Time.deltaTime;
					_uigame.UpdateTimer(Tools3WG.FormatSecondToMs(currentTimeLap));

					
			return;

		}


	}


	public void ReplaceDriftHereObject()
	{
		// Wraps the index so the marker loops around the path; PathPoints must hold at least one
		// point.
		if (CurrentPointOnPath > PathPoints.Count - 1)
			CurrentPointOnPath = 0;

		DriftHereObj.transform.position = PathPoints [CurrentPointOnPath].transform.position;
		DriftHereObj.transform.localRotation = PathPoints [CurrentPointOnPath].transform.localRotation;
		float offset = -2.0f;
		RaycastHit hitk;
		// Casts from 200 units above the point straight down for up to 500 units, then sinks the
		// marker 2 units below the hit. A point at y 10 over ground at y 5 ends at y 3; with no
		// hit the marker keeps the path point's height.
		if (Physics.Raycast(new Vector3(DriftHereObj.transform.position.x, DriftHereObj.transform.position.y+200, DriftHereObj.transform.position.z), -Vector3.up, out hitk, 500)) {
			DriftHereObj.transform.position = new Vector3(DriftHereObj.transform.position.x, hitk.point.y + offset, DriftHereObj.transform.position.z);
		}
		CurrentPointOnPath ++;


	}

	public void PrepareCar()
	{
		//AdMob
		GlobalsSingleton.Instance.NBGamePlayed++;
		GlobalsSingleton.Instance.SaveProgress();
		AdsManager.Instance.CheckLoadingAd();

		//Analytics
		int played=GlobalsSingleton.Instance.NBGamePlayed;
        SA.Analytics.Google.Manager.Client.SendEventHit("Playing", "mode: " + GlobalsSingleton.Instance.mygamemode.ToString() + ", circuit:" + GlobalsSingleton.Instance.SelectedLevel + ", NbGamePlayed: " + played, string.Empty, -1, false);

		int CarTruckId = GlobalsSingleton.Instance.SelectedTruck;
		GameObject startPos = GameObject.Find ("PlayerStart");

		// Loads the prefab "cars/Car_" plus the selected truck id at the pose of the object named
		// PlayerStart, which the track scene must contain.
		TheCar= Instantiate (Resources.Load ("cars/Car_" + CarTruckId),startPos.transform.position, startPos.transform.rotation) as GameObject;
		Car = TheCar.GetComponent<RCC_CarControllerV3> ();
		CarCam = FindObjectOfType<RCC_Camera> ();
		CarCam.SetPlayerCar (TheCar);

		FindObjectOfType<AutoRadio>().StartMusicNow(Car.transform);

		// The classic panel is shown by default; the timelaps branch swaps it out.
		ClassicInGamePanel.alpha=1;
		_uigame.TimeLeft=ClassicTimeLeftTxt;

		if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.classic)
			InvokeRepeating("TimerDecreaser",1.0f,1.0f);
		else if(GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.freeride)
			_uigame.UpdateTimer("--:--");
		else if(GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.timelaps) {
			_uigame.TimeLeft=TimeLapsTimeLeftTxt;
			DriftPointVisualCg.alpha=0;
			TimeLapsInGamePanel.alpha=1;
		ClassicInGamePanel.alpha=0;

				LapTxtCg.alpha=1;
			// With currentLap 0 and NbLaps 5 this shows "LAP 1 / 5".
			LapTxt.text="LAP " + (currentLap + 1) + " / " + NbLaps;
					CheckPoints [0].active = true;

			_uigame.UpdateTimer(Tools3WG.FormatSecondToMs(0));


		}else if(GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.infinity)
		{
			RenderSettings.skybox = InifiniteSkyBoxes;

			// The car gets a trigger component, linked to the scene's track generator when one
			// exists.
			var laptrigg = TheCar.AddComponent<CarTrigger> ();

			var singletonTrack = FindObjectOfType<InfiniteTrackGeneratorCustom> ();
			if (singletonTrack)
				laptrigg.SetTrackGenerator (singletonTrack);

			_uigame.UpdateTimer(Tools3WG.FormatSeconds(0));

		}

		// The loading fader is hidden only after the car and UI are ready.
		Tools3WG.HideMeThatFuckingCanvas(Fader, true);

		// Level 3 in classic mode gets no drift marker.
		if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.classic && GlobalsSingleton.Instance.SelectedLevel != 3)
			ReplaceDriftHereObject();



	}


	public void StartLapTime()
	{


			// Zeroes and starts the lap clock that Update advances; later laps restart when
			// LapFinished zeroes currentTimeLap.
			currentTimeLap=0f;
		_uigame.UpdateTimer(Tools3WG.FormatSecondToMs(0));
					hasStartedLapTime=true;
		LapCrossSound.Play();
	}

	public void LapFinished()
	{
			// Stores the lap and writes its time into that lap's slot before the lap counter moves
			// on.
			savedTimesLap.Add(currentTimeLap);
				timeLapsTxt[currentLap].text=Tools3WG.FormatSecondToMs(currentTimeLap);
		
				currentLap++;
				currentTimeLap=0f;


		// With NbLaps 5, finishing the fifth lap makes currentLap 5 and ends the race.
		if (currentLap > NbLaps - 1)
				{
				//FINISH
					GameFinished();

				}else
				{
					if (LapTxt)
					{
						LapTxt.text="LAP " + (currentLap + 1) + " / " + NbLaps;

						// Pulses the label up to 1.2 scale over one second, then back to normal
						// over another.
						LapTxt.transform.DOScale(1.2f, 1).OnComplete(()=>{
							LapTxt.transform.DOScale(1f, 1);
						});
					}
					
				}

		LapCrossSound.Play();




	}

	public void TimerDecreaser()
	{

		LevelTime--;

		if (LevelTime < 3 && !IsRecording) {
			IsRecording = true;
		}

		// At zero the car loses control and the wheel camera takes over. The repeating tick is
		// cancelled, and the game ends three seconds later.
		if (LevelTime < 1) {
			IsGameOver = true;
			CarCam.ForceWheelCamera ();
			CancelInvoke ("TimerDecreaser");
			Invoke ("GameFinished", 3.0f);
			Car.canControl = false;
		}

		_uigame.UpdateTimer(Tools3WG.FormatSeconds(LevelTime));


	}

	public void UpdateScoreUI()
	{
		if(_uigame)
			_uigame.UpdateScore (TotalScore.ToString());
	}

	/// <summary>
	/// Handles each mode in its own block. Each adds TotalScore to cash and saves.
	/// Timelaps grants 8000 only for a top-ten lap, and its lapTimeModeFinished guard stops a
	/// second run.
	/// </summary>
	public void GameFinished()
	{

		// Stops the engine first when it is still running.
		if(Car && Car.engineRunning)
		{
			Car.KillOrStartEngine();
		}

		if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.infinity) {
			IsGameOver = true;
			EndScoreTxt.gameObject.SetActive (true);
			EndScoreTxt.text = TotalScore + " $";
			Debug.Log ("Show End Game Panel");
			FindObjectOfType<EndGamePanelUI>().EndGameSequence(TotalScore);
       
            _ScreenShot.TakeScreenShotNow();
			GlobalsSingleton.Instance.PlayerCash +=TotalScore;
			GlobalsSingleton.Instance.SaveProgress();

			stdalone.forceModuleActive=true;
		}
		if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.timelaps ) {




			if(lapTimeModeFinished==false)
			{
				// CheckIfBestScore fills inTop and bestScore, which the payout and saves below
				// rely on.
				CheckIfBestScore();
					if (inTop) {
						Debug.Log("bestscore = " + bestScore);
						TotalScore = 8000;
					} else {
						TotalScore = 0;
					}

				lapTimeModeFinished=true;
				GlobalsSingleton.Instance.PlayerCash += TotalScore;
				GlobalsSingleton.Instance.SaveProgress();



				

				EndScoreTxt.gameObject.SetActive (true);
				EndScoreTxt.text = TotalScore + " $";
				Debug.Log ("Show End Game Panel");
					// The best lap time, not the cash reward, is recorded and submitted here.
					GlobalsSingleton.Instance.CheckNewBestTime(GlobalsSingleton.Instance.SelectedLevel, bestScore);
				SubmitTime (bestScore);
					FindObjectOfType<EndGamePanelUI>().EndTimeLapsGameSequence(TotalScore, inTop, savedTimesLap);

				stdalone.forceModuleActive=true;
			}
		}
		if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.classic) {

			EndScoreTxt.gameObject.SetActive (true);
			EndScoreTxt.text = TotalScore + " $";
			Debug.Log ("Show End Game Panel");
			FindObjectOfType<EndGamePanelUI>().EndGameSequence(TotalScore);
			_ScreenShot.TakeScreenShotNow();
			GlobalsSingleton.Instance.PlayerCash += TotalScore;
			GlobalsSingleton.Instance.SaveProgress();

			SubmitScore(TotalScore);
			GlobalsSingleton.Instance.CheckNewBestScore(GlobalsSingleton.Instance.SelectedLevel, TotalScore);

			stdalone.forceModuleActive=true;

		}
	}

	void CheckIfBestScore()
	{

		// A run ranks if the level has fewer than 10 stored times, or if any finished lap is
		// faster than any stored time. With stored times 30 to 75 in steps of 5, a lap of 40 beats
		// 45 and ranks.
		inTop = false;
		bestScore = 0;
		for (int i = 0; i < savedTimesLap.Count; i++) {

			if (inTop)
				break;
				
			if (GlobalsSingleton.Instance.BestLapTimes [GlobalsSingleton.Instance.SelectedLevel].Count < 10) {
				inTop = true;			
				break;
			}
			
			
			for (int j = 0; j < GlobalsSingleton.Instance.BestLapTimes[GlobalsSingleton.Instance.SelectedLevel].Count; j++) {
				if (savedTimesLap [i] < GlobalsSingleton.Instance.BestLapTimes[GlobalsSingleton.Instance.SelectedLevel] [j]) {
					inTop = true;
					break;
				}
				
			}
			if (inTop)
				break;
		}


		
		if(inTop)
			Debug.Log("in top 10 : getting the best lap");
		else
			Debug.Log("not in top 10 : nothing to do");
			
		
	
		// Takes the fastest finished lap; savedTimesLap must hold at least one time.
		float savedBestLap = savedTimesLap [0];
		for (int i = 0; i < savedTimesLap.Count; i++) {
			if (savedTimesLap [i] < savedBestLap)
				savedBestLap = savedTimesLap [i];
		}
		bestScore = savedBestLap;
	}

	public void RestartLevel()
	{
		AdsManager.Instance.DestroyInterScreenBanner();
		Tools3WG.ShowMeThatFuckingCanvas(Fader, true);
		// Reloads the current scene, restarting the whole session.
		SceneManager.LoadScene (Application.loadedLevel);
	}


	public void SubmitScore(int hiScore)
	{
		PlayServiceManager.Instance.SubmitLevelScore(GlobalsSingleton.Instance.SelectedLevel, hiScore);
	}

	public void SubmitTime(float time)
	{
		PlayServiceManager.Instance.SubmitLevelTime(GlobalsSingleton.Instance.SelectedLevel, time);
	}

	public void ShowCurrentTimeLeaderboard()
	{
		PlayServiceManager.Instance.ShowLeaderboardTimes(GlobalsSingleton.Instance.SelectedLevel);
	}

	public void WatchRewardVideo()
	{
		DoubleScoreWithVideo ();
	}

	/// <summary>
	/// Hides the button, pays the extra reward, ends the attempt and drops both handlers so one
	/// video pays only once.
	/// </summary>
	private void RewardPlayer(string reward, int amount){


		DoubleScoreVideoBt.SetActive(false);
		DoubleScore();
	

		AdsManager.Instance.TryingToWatchVideo = false;
		
		Singleton<AndroidAdMobController>.Instance.OnRewarded -= RewardPlayer;
		
		Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= CancelReward;
		
	}

	void DoubleScoreWithVideo()
	{
			Debug.Log("Try to double score with video reward ");
			// Ignores the request while another video attempt is running.
			if (AdsManager.Instance.TryingToWatchVideo)
				return;

		AdsManager.Instance.TryingToWatchVideo=true;
		AdsManager.Instance.RewardedAdLocation = 4;
		
		AndroidToast.ShowToastNotification(SA.GoogleDoc.Localization.GetLocalizedString("loading"));
		
		Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
		
		// Drops handlers left from an earlier attempt so the reward cannot fire twice; they are
		// subscribed again only after the video has loaded.
		Singleton<AndroidAdMobController>.Instance.OnRewarded -= RewardPlayer;
		Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed  -= CancelReward;
		
		
		Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo();
		
	}

	void HandleOnRewardedVideoLoaded()
	{
		// Unsubscribes itself so a later load does not show the video again.
		Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded -= HandleOnRewardedVideoLoaded;

		Singleton<AndroidAdMobController>.Instance.OnRewarded += RewardPlayer;
		Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed += CancelReward;
		Singleton<AndroidAdMobController>.Instance.ShowRewardedVideo();

	}

	void CancelReward()
	{
		
		Singleton<AndroidAdMobController>.Instance.OnRewarded -= RewardPlayer;
		Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= CancelReward;
		
		AdsManager.Instance.TryingToWatchVideo = false;
	}

	void DoubleScore()
	{
		// GameFinished already paid TotalScore, so adding it once more doubles the payout: a score
		// of 1200 shows 2400 and adds another 1200.
		int NewTotalScore=(TotalScore*2);
		FindObjectOfType<EndGamePanelUI>().DisplayDoubleScore(NewTotalScore);

		GlobalsSingleton.Instance.PlayerCash +=TotalScore;
		GlobalsSingleton.Instance.SaveProgress();

	}




	public void ShowUnityRewardedAd()
	{
		AndroidToast.ShowToastNotification(SA.GoogleDoc.Localization.GetLocalizedString("loading"));

		// When no ad is ready, only the loading toast appears.
		if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
		{
			var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
			UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
		}
	}
	private void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
	{
		switch (result)
		{
		case UnityEngine.Advertisements.ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");

			// A finished ad pays through the same path as the other video flow; a skip ends the
			// attempt without a reward.
			RewardPlayer("ok",0);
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
