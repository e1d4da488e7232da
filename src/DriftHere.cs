/*
 * A zone that rewards drifting through it: a drifting player gets 50 added to TotalScore and the
 * plus100 feedback, otherwise nobonus feedback shows.
 */
using UnityEngine;

public class DriftHere : MonoBehaviour {

	GameManager gm;
	DriftPointsVisual dr;
	UiInGameManager ui;

	IGameManager ig;

	plus100 pl100;
	nobonus nb;

	// Use this for initialization
	void Start () {
		gm = FindObjectOfType<GameManager> ();
		dr = FindObjectOfType<DriftPointsVisual>();
		ui = FindObjectOfType<UiInGameManager> ();

		ig = FindObjectOfType<IGameManager> ();

		pl100 = FindObjectOfType<plus100> ();
		nb = FindObjectOfType<nobonus> ();
	}

	void OnTriggerEnter(Collider other)
	{
		
		if (other.gameObject.tag == "Player") {
		
			if (dr.IsDrifting) {

				ig.TotalScore += 50;
				pl100.ShowPlus100 ();
			} else {

				nb.ShowNoBonus ();
			}

			// The zone is replaced on every player entry, whether or not a bonus was given.
			gm.ReplaceDriftHereObject ();

		}

	}
}
