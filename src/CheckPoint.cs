/*
 * A trigger that marks one checkpoint of a lap, with GameManager.CheckPoints ordered so that each
 * index matches an id. On the first "Player" contact a checkpoint deactivates itself and activates
 * the next one, and the last checkpoint reactivates index 0. Passing id 0 starts the lap timer the
 * first time and reports a finished lap on every later pass.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {

	public int id;

	GameManager _gm;
	public bool active = true;

	// Use this for initialization
	void Start () {
		_gm = FindObjectOfType<GameManager> ();
	}

	void OnTriggerEnter(Collider col)
	{
		if (!active)
			return;
		
		if (col.tag == "Player") {
			
			active = false;
			Debug.Log ("id = " + id + " gm_checkpints count = " + _gm.CheckPoints.Count);

			if (id == 0 && !_gm.hasStartedLapTime) {
				Debug.Log ("first point ever");
				_gm.StartLapTime ();
				_gm.CheckPoints [id + 1].active = true;
			} else if (id == 0 && _gm.hasStartedLapTime) {
				Debug.Log ("new lap : first point again");
				_gm.CheckPoints [id + 1].active = true;
				_gm.LapFinished ();
			} 

			// Every checkpoint except the last activates the one after it. For id 0 this repeats
			// the activation done above.
			if (id < _gm.CheckPoints.Count - 1) {
				_gm.CheckPoints [id + 1].active = true;

			} 

			if (id == _gm.CheckPoints.Count - 1) {
				Debug.Log ("last point before 0");
				_gm.CheckPoints [0].active = true;

			} 


		}

	}
}
