using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mode card, as CheckLockLevels for tracks. A mode is unlocked once bought or once its remaining
/// video count reaches zero; otherwise the lock overlay, price and buy/video buttons show.
/// </summary>
public class checklockMode : MonoBehaviour {

	public int id;

	public GameObject LockCG;
	public GameObject BtSelect;
	public GameObject BtBuy;
	public GameObject BtVideo;

	public Text NumberToUnlock;
	public Text PriceToUnlock;

	public LevelSelectionManager lvlselection;

	// The fixed price of every mode, which LevelSelectionManager.TryToBuyMode charges.
	public const int ModePrice = 8000;

	void Start () {

		BtBuy.GetComponent<Button>().onClick.AddListener(() => {
			lvlselection.TryToBuyMode(id);
		});

		BtVideo.GetComponent<Button>().onClick.AddListener(() => {
			lvlselection.UnlockModeWithVideo(id);
		});

		CheckBtNow ();
	}

	public void CheckBtNow()
	{
		NumberToUnlock.text = GlobalsSingleton.Instance.VideoToWatchToUnlockMode [id].ToString ();

		// Bought, or no video left to watch.
		if (GlobalsSingleton.Instance.UnlockedMode [id] || GlobalsSingleton.Instance.VideoToWatchToUnlockMode [id] <= 0) {

			BtSelect.SetActive (true);
			LockCG.SetActive (false);
			BtBuy.SetActive (false);
			BtVideo.SetActive (false);
		} else {

			PriceToUnlock.text = ModePrice + " $";

			BtSelect.SetActive (false);
			LockCG.SetActive (true);
			BtBuy.SetActive (true);
			BtVideo.SetActive (true);
		}
	}
}
