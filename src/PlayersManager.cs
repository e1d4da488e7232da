/*
 * Runs a two-player networked driving match over Photon. Spawn slots and nicknames are stored as
 * player custom properties. Once the room is full, the master client assigns spawns and schedules
 * a reset and then the start. Every client then moves through a string state machine ("",
 * "waiting", "inMatch", "EndMatch") timed by the shared PhotonNetwork.time. OnGUI turns "waiting"
 * into "inMatch" when the launch time passes, and Update counts down to "EndMatch" and settles the
 * result once through the over flag. Rematch requests travel as RPCs between the two clients, and
 * the master client restarts the cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

public static class SpawnIdExtensions {
    /// <summary>
    /// Sends a table holding only the spawn key, so the player's other custom properties are left
    /// as they are and the value is synced to the room.
    /// </summary>
    public static void SetSpawnId(this PhotonPlayer player, int spawnId) {
        ExitGames.Client.Photon.Hashtable myCustomProperties = new ExitGames.Client.Photon.Hashtable();
        myCustomProperties[PunPlayerSpawnId.PlayerSpawnIdProp] = spawnId;
        player.SetCustomProperties(myCustomProperties);
    }

    /// <summary>
    /// Returns 0 when the property was never set, so an unassigned player uses the first spawn
    /// slot. The cast relies on SetSpawnId having stored an int.
    /// </summary>
    public static int GetSpawnId(this PhotonPlayer player) {
        object spawnId;
        if (player.customProperties.TryGetValue(PunPlayerSpawnId.PlayerSpawnIdProp, out spawnId)) {
            return (int)spawnId;
        } else {
            return 0;
        }
    }
}

/// <summary>
/// Only carries the property key shared by the spawn extensions; the component has no behavior of
/// its own.
/// </summary>
public class PunPlayerSpawnId : MonoBehaviour {
    public const string PlayerSpawnIdProp = "spawnId";
}




public static class NickNameExtensions {
    public static void SetNickName(this PhotonPlayer player, string val) {
        ExitGames.Client.Photon.Hashtable myCustomProperties = new ExitGames.Client.Photon.Hashtable();
        myCustomProperties[PunPlayerNickName.PlayerProp] = val;
        player.SetCustomProperties(myCustomProperties);
    }

    /// <summary>
    /// Falls back to "Guest" when no nickname was set, the same text GetOtherName gives when no
    /// other player is in the room.
    /// </summary>
    public static string GetNickName(this PhotonPlayer player) {
        object nickName;
        if (player.customProperties.TryGetValue(PunPlayerNickName.PlayerProp, out nickName)) {
            return (string) nickName;
        } else {
            return "Guest";
        }
    }
}

public class PunPlayerNickName : MonoBehaviour {
    public const string PlayerProp = "nickName";
}





public class PlayersManager : Photon.MonoBehaviour {

    public Transform PlayerTr;
    public Text TotalScore;
    /// <summary>
    /// Photon network time at which the countdown ends, set by the StartMatch RPC.
    /// </summary>
    public float launchTime;
    public float startMatchTime;
    /// <summary>
    /// Seconds in PhotonNetwork.time, set in OnGUI to the start time plus MatchTime.
    /// </summary>
    public float endMatchTime;
    /// <summary>
    /// Keeps the end-of-match work in Update to one run per match; ResetGameSettings clears it.
    /// </summary>
    bool over = false;
    public GameObject TimeLeftObj;
    public Text TimeLeftTxt;
    public GameObject ResultObj;
    public Text ResultTxt;
    public GameObject CountDownObj;
    public Text CountDownTxt;
    public GameObject ScoreObj;
    public Text ScoreTxt;
    public GameObject OtherName;
    public Text OtherNameTxt;
    public GameObject OtherScore;
    public Text OtherScoreTxt;
    public GameObject RematchObj;
    public Text RematchTxt;
    public GameObject RematchAnswer;

    public List<Transform> PlayerSpawns = new List<Transform>();
    /// <summary>
    /// "" before a match is scheduled, then "waiting" during the countdown, "inMatch", and
    /// "EndMatch".
    /// </summary>
    public string state = string.Empty;
    /// <summary>
    /// The room is closed and a match scheduled only when the player count equals this value.
    /// </summary>
    private int MaxPlayers = 2;
    public float MatchTime = 90f;

    public IGameManager _gm;

    public bool win = false;
    /// <summary>
    /// Set once both spawn points are found, which stops the per-frame lookup in Update.
    /// </summary>
    public bool spawnFound = false;
    public bool hasWaitMessage = false;

    /// <summary>
    /// Rematch flags. They are set by button handlers and RPCs, and all are cleared by
    /// ResetGameSettings.
    /// </summary>
    public bool otherQuit = false;
    public bool isAskedForInvite = false;
    public bool isInviteDeclined = false;
    public bool hasRefusedInvite = false;
    public bool hasAskForInvite = false;
    public Color successColor;
    public Color failColor;

    public GameObject CarCam;
    public GameObject StartCam;

    void Start()
    {
        // Each lookup is by scene object name; if the object is missing, the field keeps its
        // inspector value.
        FindGameObjectAndText("Result", ref ResultObj, ref ResultTxt);
        FindGameObjectAndText("TimeLeft", ref TimeLeftObj, ref TimeLeftTxt);
        FindGameObjectAndText("CountDown", ref CountDownObj, ref CountDownTxt);
        FindGameObjectAndText("TotalPoints", ref ScoreObj, ref ScoreTxt);
        FindGameObjectAndText("OtherName", ref OtherName, ref OtherNameTxt);
        FindGameObjectAndText("OtherScore", ref OtherScore, ref OtherScoreTxt);
        FindGameObjectAndText("Result", ref ResultObj, ref ResultTxt);
        FindGameObjectAndText("Rematch", ref RematchObj, ref RematchTxt);
        if(RematchTxt)
        {
            RematchTxt.text = string.Empty;
        }
        RematchAnswer = GameObject.Find("RematchAnswer");
        if(RematchAnswer)
        {
            RematchAnswer.SetActive(false);
        }
        GlobalsSingleton.Instance.mygamemode = GlobalsSingleton.GameMode.multiplayer;
        // Because the mode is assigned just before this check, _gm is looked up as the
        // MultiGameManager.
        if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.multiplayer)
            _gm = FindObjectOfType(typeof(MultiGameManager)) as MultiGameManager;
        else
            _gm = FindObjectOfType(typeof(GameManager)) as GameManager;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.X))
        {
            // Buffered, so a client that joins later also runs the reset when it arrives.
            photonView.RPC("ResetPositionAndStopCar", PhotonTargets.AllBuffered);
        }
        // Retries every frame until both spawn objects exist. The list order makes "PlayerStart"
        // slot 0 and "PlayerStartB" slot 1, matching the spawn ids the master assigns by player
        // index.
        if (PlayerSpawns.Count == 0 && !spawnFound)
        {
            GameObject Spawns1 = GameObject.Find("PlayerStart");
            GameObject Spawns2 = GameObject.Find("PlayerStartB");
            if (Spawns1 && Spawns2)
            {
                spawnFound = true;
                PlayerSpawns.Add(Spawns1.transform);
                PlayerSpawns.Add(Spawns2.transform);
            }
            else
            {
                spawnFound = false;
            }
        }

        // Shows the waiting text once while no match is scheduled. ResetGameSettings clears the
        // flag so it shows again before a rematch.
        if (!hasWaitMessage && state == string.Empty)
        {
            hasWaitMessage = true;
            ResultTxt.text = SA.GoogleDoc.Localization.GetLocalizedString("waitoppenent");
        }

            if (state == "inMatch")
            {
                // Example: timeLeft 75.4 gives numMinutes 1 and numSec 15, shown as "1:15". A
                // negative value skips the update, so the text stays at its last value.
                float timeLeft = endMatchTime - (float)PhotonNetwork.time;

                int numMinutes = Mathf.FloorToInt(timeLeft / 60);
                int numSec = Mathf.FloorToInt(timeLeft - numMinutes * 60);
                if(timeLeft >= 0)
                    TimeLeftTxt.text = string.Format("{0:0}:{1:00}", numMinutes, numSec);

                if (PhotonNetwork.time >= endMatchTime)
                {
                    state = "EndMatch";
                }
            }

        // Only the master sends StopCar, so the buffered RPC is queued once. Each client still
        // judges the result and reports it to _gm locally.
        if (state == "EndMatch" && !over)
        {
            over = true;
            if(PhotonNetwork.isMasterClient)
                photonView.RPC("StopCar", PhotonTargets.AllBuffered);
            CheckWinner();
            _gm.GameFinished(win);
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            photonView.RPC("ResetPosition", PhotonTargets.AllBuffered);
        }
    }

    void OnGUI()
    {
        // OnGUI can run several times per frame. Switching to "inMatch" is what stops this block
        // from repeating.
        if (state == "waiting")
        {
            // The "0" format rounds, e.g. launchTime 105 at time 101.6 shows "3".
            CountDownTxt.text = (launchTime - PhotonNetwork.time).ToString("0");
            if (PhotonNetwork.time >= launchTime && state != "inMatch")
            {
                PhotonNetwork.player.SetScore(0);
                _gm.TotalScore = 0;
                ScoreTxt.text = "0";
                ResultTxt.text = string.Empty;
                state = "inMatch";
                Debug.Log("match starts");
                CountDownTxt.text = string.Empty;
                startMatchTime = (float)PhotonNetwork.time;
                endMatchTime = (float)PhotonNetwork.time + MatchTime;
                // mytime equals MatchTime here, so the default 90 shows "1:30".
                float mytime = endMatchTime - startMatchTime;
                int numMinutes = Mathf.FloorToInt(mytime / 60);
                int numSec = Mathf.FloorToInt(mytime - numMinutes * 60);
                TimeLeftTxt.text = string.Format("{0:0}:{1:00}", numMinutes, numSec);
                // Only the master sends StartCar, so a single buffered call reaches every client.
                if (PhotonNetwork.isMasterClient)
                    photonView.RPC("StartCar", PhotonTargets.AllBuffered);
            }
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("player " + player.name + " is here");
        if (PhotonNetwork.isMasterClient)
        {
            // Spawn ids are reassigned by position in playerList on every join, so the ids are 0
            // and 1 when the room holds two players.
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                PhotonPlayer p = PhotonNetwork.playerList[i];
                p.SetSpawnId(i);
                Debug.Log("cur player  = " + (i + 1) + " / " + MaxPlayers );
            }

            // The state check keeps a join during a running or starting match from scheduling it
            // again.
            if (state != "waiting" && state != "inMatch" && PhotonNetwork.playerList.Length == MaxPlayers)
            {
                GameObject myFaderObj = GameObject.Find("Loader");
                CanvasGroup myFaderCg = myFaderObj.GetComponent<CanvasGroup>();
                // Makes the loader invisible while it still blocks input; the fade in
                // ResetPositionAndStopCar turns raycast blocking off.
                myFaderCg.alpha = 0;
                myFaderCg.interactable = true;
                myFaderCg.blocksRaycasts = true;

                // Closing and hiding the room stops further joins once it is full.
                PhotonNetwork.room.open = false;
                PhotonNetwork.room.visible = false;
                // Reset runs after 2 s and the start after 3 s. StartMatch then adds 5 s of
                // countdown, so cars get control about 8 s after the room fills.
                Invoke("ResetPosAndStopCarForAll", 2f);
                Invoke("StartMatchForAll", 3f);
            }
        }
        else
        {
            GameObject myFaderObj = GameObject.Find("Loader");
            CanvasGroup myFaderCg = myFaderObj.GetComponent<CanvasGroup>();
            myFaderCg.alpha = 0;
            myFaderCg.interactable = true;
            myFaderCg.blocksRaycasts = true;
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Debug.Log("player " + player.name + " is out");
        // Once the match has ended, a leaving opponent changes nothing; the result is already
        // counted.
        if(state == "EndMatch")
        {
            return;
        }
        otherQuit = true;
        // The match ends here: no pending start runs, and neither the end-of-match work in Update
        // nor leaving the scene counts it again.
        state = "EndMatch";
        over = true;
        CancelInvoke("ResetPosAndStopCarForAll");
        CancelInvoke("StartMatchForAll");
        // Sent to All without buffering, since the match is already over on this client.
        photonView.RPC("StopCar", PhotonTargets.All);
        ResultTxt.text = "You win : your opponent left";
        _gm.GameFinished(true);
        // Counted here, and because over is already true, Update does not count a second result.
        GlobalsSingleton.Instance.winNbMulti++;
        GlobalsSingleton.Instance.SaveProgress();
    }

    /// <summary>
    /// The opponent leaving takes priority. A pending invite from the other player is accepted
    /// rather than answered with a counter-invite. Otherwise one invite is sent, and none after a
    /// decline.
    /// </summary>
    public void AskForRevenge()
    {
        if (otherQuit)
        {
            SetRematchTxt(SA.GoogleDoc.Localization.GetLocalizedString("rematch_opponent_left"), failColor);
            return;
        }

        if(isAskedForInvite)
        {
            // accept
            AcceptRevenge();
            return;
        }
        if(hasAskForInvite)
        {
            return;
        }
        if(isInviteDeclined)
        {
            return;
        }
        hasAskForInvite = true;
        SetRematchTxt(SA.GoogleDoc.Localization.GetLocalizedString("rematch_invite_sended"), successColor);
        photonView.RPC("OtherWantsToRematch", PhotonTargets.Others);
    }

    void SetRematchTxt(string txt, Color color)
    {
        RematchTxt.text = string.Empty;
        RematchTxt.color = color;
        RematchTxt.text = txt;
    }

    /// <summary>
    /// Asks the master client to run Rematch. If the local client is the master, the RPC runs
    /// locally.
    /// </summary>
    public void AcceptRevenge()
    {
        if(otherQuit)
        {
            SetRematchTxt(SA.GoogleDoc.Localization.GetLocalizedString("rematch_opponent_left"), failColor);
            return;
        }
        RematchAnswer.SetActive(false);
        photonView.RPC("Rematch", PhotonTargets.MasterClient);
    }

    /// <summary>
    /// Clears only the local invite flag; the inviter learns of the decline through
    /// OpponentHasDeclinedRevenge.
    /// </summary>
    public void DeclineRevenge()
    {
        isAskedForInvite = false;
        RematchAnswer.SetActive(false);
        photonView.RPC("OpponentHasDeclinedRevenge", PhotonTargets.Others);
    }

    [PunRPC]
    public void Rematch()
    {
        photonView.RPC("ResetGameSettings", PhotonTargets.AllBuffered);
        Invoke("ResetPosAndStopCarForAll", 2f);
        Invoke("StartMatchForAll", 3f);
    }

    [PunRPC]
    void ResetGameSettings()
    {
        hasWaitMessage = false;
        otherQuit = false;
        isAskedForInvite = false;
        isInviteDeclined = false;
        hasRefusedInvite = false;
        hasAskForInvite = false;
        over = false;
        state = string.Empty;
        _gm.GameRestart();
    }

    [PunRPC]
    void OpponentHasDeclinedRevenge()
    {
        isInviteDeclined = true;
        SetRematchTxt(SA.GoogleDoc.Localization.GetLocalizedString("rematch_opponent_decline"), failColor);
    }

    [PunRPC]
    void OtherWantsToRematch()
    {
        isAskedForInvite = true;
        SetRematchTxt(SA.GoogleDoc.Localization.GetLocalizedString("rematch_invite_received"), successColor);
        RematchAnswer.SetActive(true);
    }

    void ResetPosAndStopCarForAll()
    {
        photonView.RPC("ResetPositionAndStopCar", PhotonTargets.AllBuffered);
    }

    [PunRPC]
    void StopCar()
    {
        Debug.Log("StopCar Called trying to find : " + PhotonNetwork.playerName);
        GameObject localPlayerObj = GameObject.Find(PhotonNetwork.playerName);

        if (localPlayerObj)
        {
            RCC_CarControllerV3 RCC = localPlayerObj.GetComponent<RCC_CarControllerV3>();
            if (RCC)
            {
                RCC.canControl = false;
            }
        }
    }

    [PunRPC]
    void StartCar()
    {
        CarCam.SetActive(true);
        StartCam.SetActive(false);
        Debug.Log("StartCar Called trying to find : " + PhotonNetwork.playerName);
        GameObject localPlayerObj = GameObject.Find(PhotonNetwork.playerName);

        if (localPlayerObj)
        {
            OtherNameTxt.text = GetOtherName();
            ResetPlayersScore();
            OtherScoreTxt.text = "0";

            RCC_CarControllerV3 RCC = localPlayerObj.GetComponent<RCC_CarControllerV3>();
            if (RCC)
            {
                RCC.canControl = true;
            }
            
            
        } // end if gameObj
    }

    [PunRPC]
    void ResetPositionAndStopCar()
    {
        StartCam.SetActive(true);
        CarCam.SetActive(false);
        Debug.Log("ResetPosition Called trying to find : " + PhotonNetwork.playerName);
        PhotonNetwork.player.SetScore(0);
        _gm.TotalScore = 0;
        ScoreTxt.text = "0";

        GameObject playerObj = GameObject.Find(PhotonNetwork.playerName);
        if (playerObj)
        {
            PlayerTr = playerObj.GetComponent<Transform>();
        }
        
        if (PlayerTr) {
            GameObject theFaderObj = GameObject.Find("Loader");
            CanvasGroup FaderCg = theFaderObj.GetComponent<CanvasGroup>();
            Tools3WG.ShowThenHideCanvasGroup(FaderCg, 1, 0.3f, 0);
            FaderCg.DOFade(1, 0.3f).OnComplete(() =>
            {
                RCC_CarControllerV3 RCC = playerObj.GetComponent<RCC_CarControllerV3>();
                if (RCC)
                {
                    RCC.canControl = false;
                }
                Rigidbody rb = playerObj.GetComponent<Rigidbody>();
                rb.velocity = Vector3.zero;
                // The slot comes from the synced spawn id, 0 when none was set.
                int mySpawn = PhotonNetwork.player.GetSpawnId();
                if (PlayerSpawns != null)
                {
                    PlayerTr.position = PlayerSpawns[mySpawn].position;
                    PlayerTr.rotation = PlayerSpawns[mySpawn].localRotation;
                }
                else
                {
                    Debug.LogError("ok probleme");
                }

                Sequence s = DOTween.Sequence();
                s.InsertCallback(0.5f, () => {
                    PlayerTr.rotation = PlayerSpawns[mySpawn].localRotation;
                    OtherNameTxt.text = GetOtherName();
                    OtherScoreTxt.text = "0";
                });
                s.InsertCallback(1f, () => {
                    PhotonNetwork.player.SetScore(0);
                    _gm.TotalScore = 0;
                    ScoreTxt.text = "0";
                });

                FaderCg.DOFade(0, 1.3f).SetDelay(1f).OnComplete(() =>
                {
                    // The score is zeroed again after the fade, in case an update arrived during
                    // the sequence.
                    PhotonNetwork.player.SetScore(0);
                    _gm.TotalScore = 0;
                    ScoreTxt.text = "0";
                    FaderCg.interactable = false;
                    FaderCg.blocksRaycasts = false; 
                });
            });
            
        } 
    }

    [PunRPC]
    void ResetPositionAndStartCar()
    {
        Debug.Log("ResetPositionAndStartCar Called trying to find : " + PhotonNetwork.playerName);
        GameObject localPlayerObj = GameObject.Find(PhotonNetwork.playerName);
        if (localPlayerObj)
        {
            PlayerTr = localPlayerObj.GetComponent<Transform>();
        }

        if (PlayerTr)
        {
            Rigidbody rb = localPlayerObj.GetComponent<Rigidbody>();
            rb.velocity = Vector3.zero;
            int mySpawn = PhotonNetwork.player.GetSpawnId();
            PlayerTr.position = PlayerSpawns[mySpawn].position;
            PlayerTr.rotation = PlayerSpawns[mySpawn].localRotation;

            RCC_CarControllerV3 RCC = localPlayerObj.GetComponent<RCC_CarControllerV3>();
            if (RCC)
            {
                RCC.canControl = true;
            }
        }
    }

    [PunRPC]
    void ResetPosition()
    {
        Debug.Log("ResetPositionAndStopCar Called trying to find : " + PhotonNetwork.playerName);
        GameObject localPlayerObj = GameObject.Find(PhotonNetwork.playerName);
        if (localPlayerObj)
        {
            Debug.Log("ok got gameobject");
            PlayerTr = localPlayerObj.GetComponent<Transform>();
        }

        if (PlayerTr)
        {
            Debug.Log("ok got transform");
            int mySpawn = PhotonNetwork.player.GetSpawnId();
            PlayerTr.position = PlayerSpawns[mySpawn].position;
        }
    }

    void StartMatchForAll()
    {
        // The launch time is five seconds ahead in shared network time, so every client ends the
        // countdown at the same moment whatever the RPC delay.
        photonView.RPC("StartMatch", PhotonTargets.AllBuffered, (float)(PhotonNetwork.time + 5));
    }

    [PunRPC]
    void StartMatch(float time)
    {
        // OnGUI reads launchTime and this state to drive the countdown.
        launchTime = time;
        state = "waiting";
    }

    /// <summary>
    /// Element 0 is the player and element 1 the changed properties, matched by their text
    /// containing "score". Only the opponent's score is shown here, and nothing changes outside a
    /// running match.
    /// </summary>
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        if (state != "inMatch")
            return;
        PhotonPlayer player = (PhotonPlayer) playerAndUpdatedProps[0];
        var changedProps = playerAndUpdatedProps[1].ToString();

        if (player == PhotonNetwork.player)
        {
            if (changedProps.Contains("score"))
            {
            }
        }
        else
        {
            if (changedProps.Contains("score"))
            {
                OtherScoreTxt.text = player.GetScore().ToString();
            }
        }
    }

    /// <summary>
    /// The highest score wins. Since the comparison is strict, a tie goes to the earlier player in
    /// playerList: with scores 3 and 3, the first sets curScore to 3 and the second is not greater.
    /// Starting at -1 lets a score of 0 still win. Update ignores the returned text.
    /// </summary>
    public string CheckWinner()
    {
        string txt = string.Empty;
        win = false;
        PhotonPlayer winner = null;
        PhotonPlayer otherPlayer = null;
        int curScore = -1;
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            int score = PhotonNetwork.playerList[i].GetScore();
            if (score > curScore)
            {
                curScore = score;
                winner = PhotonNetwork.playerList[i];
            }
            if (PhotonNetwork.playerList[i] != PhotonNetwork.player)
            {
                otherPlayer = PhotonNetwork.playerList[i];
            }
        }

        if (winner == PhotonNetwork.player)
        {
            win = true;
            txt = "You win : ";
            if(PhotonNetwork.player != null)
                txt += PhotonNetwork.player.GetScore();
            if (otherPlayer != null)
                txt = txt + " - " + otherPlayer.GetScore();

            // Each client records its own win or loss and saves it.
            GlobalsSingleton.Instance.winNbMulti++;
            GlobalsSingleton.Instance.SaveProgress();
        }
        else
        {
            txt = "You lose : ";
            if (PhotonNetwork.player != null)
                txt += PhotonNetwork.player.GetScore();
            if (otherPlayer != null)
                txt = txt + " - " + otherPlayer.GetScore();

            GlobalsSingleton.Instance.loseNbMulti++;
            GlobalsSingleton.Instance.SaveProgress();
        }
        return txt;
    }

    /// <summary>
    /// Not buffered, so only players currently in the room move.
    /// </summary>
    public void ResetPosForAll()
    {
        Debug.Log("resetPosforall called");
        photonView.RPC("ResetPosition", PhotonTargets.All);
    }

    /// <summary>
    /// The text reference is left unchanged when the object is not found.
    /// </summary>
    void FindGameObjectAndText(string objName, ref GameObject obj, ref Text text)
    {
        obj = GameObject.Find(objName);
        if (obj)
        {
            text = obj.GetComponent<Text>();
        }
    }

    /// <summary>
    /// Zeroes every player's score, including the opponent's, on each client that runs StartCar.
    /// </summary>
    void ResetPlayersScore()
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            PhotonPlayer p = PhotonNetwork.playerList[i];
            p.SetScore(0);
        }
    }

    /// <summary>
    /// Returns the first player in the list that is not the local one.
    /// </summary>
    string GetOtherName()
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            PhotonPlayer p = PhotonNetwork.playerList[i];
            if(p != PhotonNetwork.player)
            {
                return p.GetNickName();
            }
        }

        return "Guest";
    }
}
