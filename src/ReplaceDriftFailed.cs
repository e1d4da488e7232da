/*
 * When an object tagged Player enters this trigger, shows the no-bonus message and asks
 * GameManager to replace the drift-here object.
 */
using UnityEngine;


public class ReplaceDriftFailed : MonoBehaviour {

	private GameManager gm;
	private nobonus nb;
	// Use this for initialization
	void Start () {
		gm = FindObjectOfType<GameManager> ();
		nb = FindObjectOfType<nobonus> ();
	}
	
	void OnTriggerEnter (Collider other) {
	if (other.gameObject.tag == "Player")
		{
			nb.ShowNoBonus();
			gm.ReplaceDriftHereObject();
		}
	}
}
