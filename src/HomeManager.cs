/*
 * Drives the home menu by swapping CanvasGroup panels. Most Show methods follow the same order:
 * refresh the cash, upgrade-point and ticket labels, set the orbit camera distance, hide every
 * panel in HiddeableCanvasGroup, play the white flash, open the target panel, show only the
 * selected truck and reapply its saved color. The bank is the exception, opening over whatever is
 * on screen. Awake mutes audio and restores it after a delay. LoadGame also restores audio before
 * leaving for level selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.CodeDom;
using SA.Analytics.Google;
using UnityEngine.Analytics;

public class HomeManager : MonoBehaviour {
	public CanvasGroup Fader;
	public Text PlayerCash;
	public Text PlayerUpgradePoint;
	public Text PlayerTickets;
	public WhiteFlash Wf;

	/// <summary>
	/// Every panel HideAllCG closes before a screen opens; a panel left out of this array stays
	/// visible across screen switches.
	/// </summary>
	public CanvasGroup[] HiddeableCanvasGroup;
	public CanvasGroup GarageCG;
	public CanvasGroup HomeCG;
	public CanvasGroup PaintJobCG;
	public CanvasGroup BankCG;
	public CanvasGroup CarSelectionCG;
	public CanvasGroup RimSelectionCG;
	public CanvasGroup GiftCanvasCG;
	public CanvasGroup PhotoGraphCG;
	public CanvasGroup MoteurCG;
	public CanvasGroup SettingsCG;
	public CanvasGroup LootAndWheelCG;
	public CanvasGroup WheelCG;
	public CanvasGroup LootCG;
	public CanvasGroup DailyRewardCG;


	public SmoothOrbitCam SmCam;
	public CarChooser _carchooser;
	public GameObject InterieurCamera;

	AN_PlusButton PlusButton;

	public FortuneWheelManager wheelManager;
	public LootManager LootManager;
	public AudioSource[] AllAudioSources;

	/// <summary>
	/// Runs from Awake, so only Buttons active at that moment get a green highlight;
	/// FindObjectsOfType skips inactive objects, and buttons enabled later keep their own colors.
	/// </summary>
	public void SwitchBtHighlightedColor () {
		Button[] allBt = Object.FindObjectsOfType<Button>();
		foreach (Button b in allBt) {
			ColorBlock cb = b.colors;
			cb.highlightedColor = Color.green;
			b.colors = cb;
		}
	}

	/// <summary>
	/// Sound is restored first so the level scene does not inherit the zero volume set in Awake if
	/// the player leaves within 1.25 seconds.
	/// </summary>
	public void LoadGame () {
		ReactivateSounds();
		Tools3WG.ShowMeThatFuckingCanvas(Fader,true);
		SceneManager.LoadScene("LevelSelection");
		
	}
	/// <summary>
	/// Undoes both layers of muting: the global listener volume and the per-source mute flag on
	/// each entry of AllAudioSources.
	/// </summary>
	void ReactivateSounds () {
		AudioListener.volume = 1f;
		for (int i=0 ; i<AllAudioSources.Length;i++) {
			AllAudioSources[i].mute = false;
		}
	}

	void Awake () {
		AudioListener.volume = 0f;
		// The home scene starts silent, and this restores sound 1.25 seconds later.
		Invoke("ReactivateSounds",1.25f);
		SwitchBtHighlightedColor();
	}


	/// <summary>
	/// Resets the label to zero, then DOTween scrambles numeral characters until it settles on the
	/// current cash after time seconds. Each Display call also saves progress, so a Show method
	/// that refreshes all three counters saves three times.
	/// </summary>
	public void DisplayPlayerCash (float time = 1.5f) {
		PlayerCash.text = "0 $";
		PlayerCash.DOText(GlobalsSingleton.Instance.PlayerCash+" $",time,false,ScrambleMode.Numerals);
		GlobalsSingleton.Instance.SaveProgress();
	}
	public void DisplayPlayerPoints () {
		PlayerUpgradePoint.text ="0";
		PlayerUpgradePoint.DOText(GlobalsSingleton.Instance.UpgradePointsAvailable.ToString(),1.5f,false,ScrambleMode.Numerals);
		GlobalsSingleton.Instance.SaveProgress();
	}
	public void DisplayPlayerTickets () {
		PlayerTickets.text ="0";
		PlayerTickets.DOText(GlobalsSingleton.Instance.TicketsAvailable.ToString(),1.5f,false,ScrambleMode.Numerals);
		GlobalsSingleton.Instance.SaveProgress();
	}

	void Start () {

		PlusButtonManager.Instance.SetPlusBtnTopRight(true);
		AdsManager.Instance.ShowInterScrenBanner();
		GlobalsSingleton.Instance.mygamemode = GlobalsSingleton.GameMode.history;
		Debug.Log("Player Is Speaking :"+Application.systemLanguage);
		// Replaces any WhiteFlash assigned in the inspector with the first one found in the scene;
		// DoWhiteFlash relies on it.
		Wf = FindObjectOfType<WhiteFlash>();


		DisplayPlayerCash();
		DisplayPlayerPoints();
		DisplayPlayerTickets();

		// Clearing the flag before opening the panel keeps later Start calls in this run from
		// reopening the daily reward while the flag stays false.
		if (GlobalsSingleton.Instance.firstLaunch) {
			GlobalsSingleton.Instance.firstLaunch = false;
			ShowDailyReward();
		}
	}
	/// <summary>
	/// The camera distance here is 4. Home uses 6 and the photo view 3; all other screens leave the
	/// distance as it was.
	/// </summary>
	public void ShowGarage () {
		DisplayPlayerCash();
		DisplayPlayerPoints();
		DisplayPlayerTickets();
		SmCam.distance = 4f;
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(GarageCG,true);
		_carchooser.HideAllCars();
		_carchooser.ShowOneCar(GlobalsSingleton.Instance.SelectedTruck);
		ForceSavedColor();
		
	}
	public void ShowSettings () {
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(SettingsCG,true);
		
	}
	public void ShowLootAndWheel () {
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(LootAndWheelCG,true);
		
	}
	public void ShowDailyReward () {
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(DailyRewardCG,true);
		
	}
	public void CloseDailyReward () {
		ShowHome();
		
	}
	
	public void CloseLootAndWheel () {
		ShowHome();
		
	}
	public void ShowLoot () {
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(LootCG,true);
		
	}
	public void ShowWheel () {
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(WheelCG,true);
		
	}
	public void ShowHome () {
		DisplayPlayerCash();
		DisplayPlayerPoints();
		DisplayPlayerTickets();
		SmCam.distance = 6f;
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(HomeCG,true);
		_carchooser.HideAllCars();
		_carchooser.ShowOneCar(GlobalsSingleton.Instance.SelectedTruck);
		ForceSavedColor();
	}
	/// <summary>
	/// Garage sub-screens open GarageCG as well as their own panel, so both stay visible together
	/// after HideAllCG.
	/// </summary>
	public void ShowPaintJob () {
		DisplayPlayerCash();
		DisplayPlayerPoints();
		DisplayPlayerTickets();
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(GarageCG,true);
		Tools3WG.ShowMeThatFuckingCanvas(PaintJobCG,true);
		_carchooser.HideAllCars();
		_carchooser.ShowOneCar(GlobalsSingleton.Instance.SelectedTruck);
		ForceSavedColor();
	}
	public void ShowCarSelection () {
		DisplayPlayerCash();
		DisplayPlayerPoints();
		DisplayPlayerTickets();
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(GarageCG,true);
		Tools3WG.ShowMeThatFuckingCanvas(CarSelectionCG,true);
		_carchooser.HideAllCars();
		_carchooser.ShowOneCar(GlobalsSingleton.Instance.SelectedTruck);
		ForceSavedColor();
	}
	public void ShowRimSelection () {
		DisplayPlayerCash();
		DisplayPlayerPoints();
		DisplayPlayerTickets();
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(GarageCG,true);
		Tools3WG.ShowMeThatFuckingCanvas(RimSelectionCG,true);
		_carchooser.HideAllCars();
		_carchooser.ShowOneCar(GlobalsSingleton.Instance.SelectedTruck);
		ForceSavedColor();
	}
	public void ShowMotorJob () {
		DisplayPlayerCash();
		DisplayPlayerPoints();
		DisplayPlayerTickets();
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(GarageCG,true);
		Tools3WG.ShowMeThatFuckingCanvas(MoteurCG,true);
		_carchooser.HideAllCars();
		_carchooser.ShowOneCar(GlobalsSingleton.Instance.SelectedTruck);
		// The gauges are set after the panel is shown and the selected truck is made visible. A
		// MotorJob component must be present in the scene.
		FindObjectOfType<MotorJob>().SetJauges();

		ForceSavedColor();
	}
	public void ShowPhotoGraph () {
		SmCam.distance = 3f;
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(PhotoGraphCG,true);
		
	}
	public void ForceSavedColor () {
		FindObjectOfType<ChangeCarColors>().ForceSelectedColor();
	}
	/// <summary>
	/// This is ignored while the wheel is spinning, so the player cannot leave mid-spin; CloseLoot
	/// guards the loot panel the same way.
	/// </summary>
	public void CloseWheel () {
		if (wheelManager.IsStarted()) {
			return;
		}
		ShowHome();
	}
	public void CloseLoot () {
		if (LootManager.isStarted) {
			return;
		}
		ShowHome();
	}

	/// <summary>
	/// ShowBank does not call HideAllCG, so closing the bank only hides BankCG and the screen
	/// beneath stays as it was. The counters refresh to reflect any purchase, and an analytics
	/// event records the close.
	/// </summary>
	public void CloseBank () {
		DisplayPlayerCash();
		DisplayPlayerPoints();
		DisplayPlayerTickets();
		Manager.Client.SendEventHit("Bank","Closed",string.Empty);
		Tools3WG.HideMeThatFuckingCanvas(BankCG,true);
	}
	public void ShowBank () {
		DisplayPlayerCash();
		DisplayPlayerPoints();
		DisplayPlayerTickets();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(BankCG,true);
	}
	public void ShowGiftPanel () {
		HideAllCG();
		DoWhiteFlash();
		Tools3WG.ShowMeThatFuckingCanvas(GiftCanvasCG,true);
	}
	void HideAllCG () {
		foreach (CanvasGroup CG in HiddeableCanvasGroup) {
			Tools3WG.HideMeThatFuckingCanvas(CG,true);
		}
	}
	public void DoWhiteFlash () {
		Wf.DoWitheFlashNow();
	}
	public void GoToBrateDor () {
		Application.OpenURL("https://www.youtube.com/channel/CHANNEL_ID?sub_confirmation=1");
	}
	public void QuittApp () {
		Application.Quit();
	}
}
