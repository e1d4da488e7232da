/*
 * Drives one track's lock state on the level selection screen, using id as the index into the
 * global per-track tables. Start wires the buy and video buttons to LevelSelectionManager for that
 * id and then calls CheckBtNow. CheckBtNow shows either the select button or the lock overlay with
 * the remaining video count and the price, and can be called again after an unlock.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckLockLevels : MonoBehaviour {

	public int id;

	public GameObject LockCG;
	public GameObject BtSelect;
	public GameObject BtBuy;
	public GameObject BtVideo;

	public Text NumberToUnlock;
	public Text PriceToUnlock;

	public LevelSelectionManager lvlselection;

	// Use this for initialization
	void Start () {
		
		// The lambdas read the id field when clicked rather than copying it at Start.
		BtBuy.GetComponent<Button>().onClick.AddListener(() => {
			lvlselection.TryToBuyTrack(id);
		});

		BtVideo.GetComponent<Button>().onClick.AddListener(() => {
			lvlselection.UnlockTrackWithVideo(id);
		});

		CheckBtNow ();
	}


	public void CheckBtNow()
	{
		
		NumberToUnlock.text = GlobalsSingleton.Instance.VideoToWatchToUnlockMap[id].ToString ();

		// A track counts as unlocked once its remaining video count is zero or less; the count
		// text is written in both cases.
		if (GlobalsSingleton.Instance.VideoToWatchToUnlockMap [id] <= 0) {
		
			BtSelect.gameObject.SetActive (true);
			LockCG.gameObject.SetActive (false);

			BtBuy.gameObject.SetActive (false);
			BtVideo.gameObject.SetActive (false);
		} else {
		
			// The price text is set only while the track is locked; a TrackCost of 2000 shows
			// "2000 $".
			PriceToUnlock.text = GlobalsSingleton.Instance.TrackCost [id] + " $";

			BtSelect.gameObject.SetActive (false);
			LockCG.gameObject.SetActive (true);
			BtBuy.gameObject.SetActive (true);
			BtVideo.gameObject.SetActive (true);

		}

	}



}
