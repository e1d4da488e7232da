using UnityEngine;
using UnityEngine.UI;

public class TrackId : MonoBehaviour {

	public int id;
	public Image LockPick;
	public GameObject BuyTrackBt;


	// Use this for initialization
	void Start () {
		SetTrackLock ();
	}
	
	/// <summary>
	/// The lock picture and buy button are shown together whenever UnlockedTrack is false at id.
	/// </summary>
	public void SetTrackLock()
	{
		if (GlobalsSingleton.Instance.UnlockedTrack [id]) {
			LockPick.gameObject.SetActive (false);
			BuyTrackBt.gameObject.SetActive (false);
		} else {
			LockPick.gameObject.SetActive (true);
			BuyTrackBt.gameObject.SetActive (true);
		}
	}
}
