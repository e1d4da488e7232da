/*
 * Keeps one persistent connection to the game service. At start it connects, copies the player's
 * name and loads the top times of the nine circuits into GlobalsSingleton.BestLapTimes; it also
 * submits level scores and times. The static Instance uses the object already in the scene, or
 * else instantiates a prefab from Resources. A leaderboard request made while disconnected sets a
 * flag and starts a connect, and OnPlayerConnected opens the leaderboards once connected. All
 * top-score loads share one subscription to the static scores-loaded event, counted by
 * pendingTopScores.
 */
using UnityEngine;
using SA.Common.Pattern;
using System.Collections.Generic;
using System;

public class PlayServiceManager : MonoBehaviour
{
    private static PlayServiceManager m_Instance = null;
    public static PlayServiceManager Instance
    {
        // Resolved on first use: the scene's existing object first, then a copy of the Resources
        // prefab named PlayServiceManager; the result is cached in m_Instance.
        get
        {
            if (m_Instance == null)
            {
                m_Instance = (PlayServiceManager)GameObject.FindObjectOfType(typeof(PlayServiceManager));
                if(m_Instance == null)
                {
                    PlayServiceManager prefabInstance=Resources.Load("PlayServiceManager", typeof(PlayServiceManager)) as PlayServiceManager;
                    m_Instance=(UnityEngine.Object.Instantiate(prefabInstance) as PlayServiceManager);
                }
            }
            return m_Instance;
        }
    }

	bool wantsToSeeLeaderboardsWhileDisconnected = false;
    int pendingTopScores = 0;
    string leaderBoardId= "LeaderBoardSample_1";
    string leaderBoardId2 = "LeaderBoardSample_2";
    /// <summary>
    /// Entry n of each list is the leaderboard for level n, so levelId must run from 0 to 8.
    /// </summary>
    List<string> leaderboardLevelIds = new List<string> { "circuit1", "circuit2", "circuit3", "circuit4", "circuit5", "circuit6", "circuit7", "circuit8", "circuit9" };
    List<string> leaderboardLevelTimeIds = new List<string> { "circuitTime1", "circuitTime2", "circuitTime3", "circuitTime4", "circuitTime5", "circuitTime6", "circuitTime7", "circuitTime8", "circuitTime9" };
    
    

    // Use this for initialization
    void Start()
    {
        // Keeps this object across scene loads, together with the event handlers it registers
        // below.
        DontDestroyOnLoad(this);


		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
		// When the service is already connected, OnPlayerConnected runs here directly instead of
		// waiting for the connected event.
		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
					OnPlayerConnected ();
		} else {
				UM_GameServiceManager.Instance.Connect ();
		}

    }

	void OnPlayerConnected() {

		if (UM_GameServiceManager.Instance.Player != null) {
				GlobalsSingleton.Instance.nickName = UM_GameServiceManager.Instance.Player.Name;

		}


		LoadAllTopScores ();


		// if player wants to see the leaderboards while being disconnected, show him leaderboards now
		if (wantsToSeeLeaderboardsWhileDisconnected) {
				wantsToSeeLeaderboardsWhileDisconnected = false;
				ShowLeaderboards ();
		}

		
	}

	public void ShowLeaderboards()
    {
		// When not connected, the request is remembered and replayed by OnPlayerConnected once the
		// connection succeeds; a disconnect clears it.
		if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
			wantsToSeeLeaderboardsWhileDisconnected = true;
			UM_GameServiceManager.Instance.Connect();
		} else {
			UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
		}
    }

    public void ShowLeaderboardTimes(int levelId)
    {
        UM_GameServiceManager.Instance.ShowLeaderBoardUI(Instance.leaderboardLevelTimeIds[levelId]);
    }

    public void SubmitLevelScore(int levelId,long hiScore)
    {
        UM_GameServiceManager.Instance.SubmitScore(Instance.leaderboardLevelIds[levelId], hiScore);
    }

    public void SubmitLevelTime(int levelId, float time)
    {
        //time is in game float seconds, convert to long miliseconds
        long miliTime = (long)(time * 1000);
        // Example: 42.5 s is submitted as 42500; the cast drops any fraction of a millisecond.
        UM_GameServiceManager.Instance.SubmitScore(Instance.leaderboardLevelTimeIds[levelId], miliTime);
    }
    

    void OnPlayerDisconnected() {
		Debug.Log ("Player disconnected from google play");
		wantsToSeeLeaderboardsWhileDisconnected = false;
	}

	void LoadAllTopScores()
    {
        // BestLapTimes needs one entry per circuit, nine here, before this loop runs. OnTopLoaded
        // fills slot a.
        for (int a = 0; a<Instance.leaderboardLevelTimeIds.Count; a++)
        {
            GlobalsSingleton.Instance.BestLapTimes[a].Clear();
            LoadTopScore(a);
        }
    }

    void LoadTopScore(int levelId)
    {
        // One subscription serves every pending request. OnTopLoaded counts each result, success
        // or failure, and the last one removes it.
        if (pendingTopScores++ == 0)
            UM_GameServiceManager.ActionScoresListLoaded += OnTopLoaded;
        // Requests the ten best all-time public scores from this circuit's time leaderboard.
        UM_GameServiceManager.Instance.LoadTopScores(leaderboardLevelTimeIds[levelId], 10, UM_TimeSpan.ALL_TIME, UM_CollectionType.PUBLIC);
    }


    void OnTopLoaded(UM_LeaderboardResult res)
    {

        // The counter drops before the success check, so failed loads also count toward removing
        // the handler.
        if (--pendingTopScores == 0)
            UM_GameServiceManager.ActionScoresListLoaded -= OnTopLoaded;

        if (res.IsSucceeded)
        {

            List<UM_Score> scores = res.Leaderboard.GetScoresList(UM_TimeSpan.ALL_TIME, UM_CollectionType.PUBLIC);

            // Maps the result back to its circuit slot; a leaderboard id that is not in the time
            // list gives -1 and the result is ignored.
            int index = GetLeadIndex(res.Leaderboard.Id);
            if (index == -1)
            {
                return;
            }

            List<float> time = new List<float>();
            for (int i = 0; i < scores.Count; i++)
            {
                // Scores are held in milliseconds; 42500 becomes 42.5 seconds, the unit that
                // SubmitLevelTime started from.
                time.Add(scores[i].LongScore/1000f);
            }

            // Replaces the list that LoadAllTopScores cleared, so a failed load leaves that
            // circuit's entry empty.
            GlobalsSingleton.Instance.BestLapTimes[index] = time;
        }
        else
        {
            Debug.Log("Load top score fail: " + res.Error.Code + " / " + res.Error.Description); ;

        }
    }

    /// <summary>
    /// Searches the time ids in order; the position found is the circuit index.
    /// </summary>
    int GetLeadIndex(string leadId)
    {
        for (int i = 0; i < Instance.leaderboardLevelTimeIds.Count; i++)
        {
            if (Instance.leaderboardLevelTimeIds[i] == leadId)
                return i;
        }
        return -1;
    }
}
