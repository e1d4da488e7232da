/*
 * Collects drift points for the player's car and adds them to the score. Each frame in which the
 * RCC controller reports driftingNow, points grow at PointToAddPerCycle per second and are
 * mirrored to DriftPointsVisual. Once drifting stops, delayBetweenDrift seconds must pass before
 * UpdateDriftStatus adds the rounded points through the game manager chosen by game mode, then
 * resets.
 */
using UnityEngine;


public class DriftIndicator : MonoBehaviour {

	public RCC_CarControllerV3 car;

	public float PointToAddPerCycle = 40f;

	public float TotalDriftPoints;
	public float CurrentDriftPoints;

	public float delayBetweenDrift = 0.5f;
	public float nextDrift;

	public bool AsFinishedDrifting;
	public bool HasDrifted;
	public bool CancelCurrentDrift;
	public bool IsStarted;

	public DriftPointsVisual driftvisual;
	UiInGameManager _uigame;


	public IGameManager _gm;

	// Use this for initialization
	void Start () {

        if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.multiplayer)
        {
            _gm = FindObjectOfType<MultiGameManager>();
        }
        else
        {
            _gm = FindObjectOfType<GameManager>();
        }
        
		_uigame = FindObjectOfType<UiInGameManager> ();

		driftvisual = GameObject.Find ("DriftVisualContainer").GetComponent<DriftPointsVisual> ();
		car = GetComponent<RCC_CarControllerV3> ();

		driftvisual.Started = true;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (car.driftingNow) {

			driftvisual.IsDrifting = true;

			// At 40 points per second, a 1.5 s drift collects 60 points; the display rounds up.
			CurrentDriftPoints += PointToAddPerCycle * Time.deltaTime;
			driftvisual.ActualDrift = Mathf.Ceil(CurrentDriftPoints);
			AsFinishedDrifting = false;
			HasDrifted = true;
		}
		else if(!AsFinishedDrifting){
			AsFinishedDrifting = true;
			// If drifting resumes before this time, AsFinishedDrifting is cleared, so the points
			// keep adding to the same drift.
			nextDrift = Time.time + delayBetweenDrift;
		}

		if (AsFinishedDrifting && HasDrifted) {

			if (Time.time > nextDrift) {
				HasDrifted = false;
				UpdateDriftStatus ();
			}
		}

	}

	public void CancelTheCurrentDrift()
	{
		driftvisual.CancelTheDrift ();
		// HasDrifted stays set, so the pending addition still runs and adds 0.
		CurrentDriftPoints = 0;
	}

	public void UpdateDriftStatus()
	{
		float score = Mathf.Ceil(CurrentDriftPoints);
		_gm.AddScore ((int)score);
		_uigame.UpdateScore (_gm.TotalScore.ToString());
		CurrentDriftPoints = 0f;
		driftvisual.IsDrifting = false;
		nextDrift = Time.time + delayBetweenDrift;
		CancelCurrentDrift = false;
	}

}
