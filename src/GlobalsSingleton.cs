/*
 * Holds the player's wallet, unlocks, per-car and per-circuit records and settings as public
 * fields on one object that survives scene loads. The first access to Instance finds or creates
 * the object, and Awake keeps the first copy and destroys any later one. Nothing is written to
 * disk until SaveProgress stores the whole component in MyGlobals.SaveSlot. The gift and
 * best-record methods call it themselves as soon as they change a field. Per-car arrays have 8
 * entries, per-rim 6 and per-circuit 9, matching the counts in Scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's saved state and the settings, kept across scenes. ES2 saves every public field
/// except firstLaunch.
/// </summary>
public class GlobalsSingleton : MonoBehaviour {

	private static GlobalsSingleton m_Instance = null;
	public static GlobalsSingleton Instance
	{
		get
		{
			// Lookup is lazy and looks first for an object already in the scene. When none exists,
			// a new one starts with the default field values shown here. AddComponent runs that
			// object's Awake at once, while m_Instance is still null, so Awake adopts it and marks
			// it DontDestroyOnLoad. The assignment then stores the same object again.
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<GlobalsSingleton>();
				if (m_Instance == null)
				{
					m_Instance = new GameObject("GlobalsSingleton").AddComponent<GlobalsSingleton>();
				}
			}
			return m_Instance;
		}
	}

	public enum GameMode { history, classic, freeride, timelaps, infinity, multiplayer }
	public enum screenresolution { mid, full }
	public enum controletype { touch, tilt, wheel }

	// Cash paid once for each social gift (twitter, facebook, gplus, youtube, musician).
	const int GiftReward = 1000;

	//wallet
	public int PlayerCash = 1000;
	public int UpgradePointsAvailable = 0;
	public int TicketsAvailable = 1;

	//selection
	public int SelectedTruck = 0;
	public int SelectedColor = 0;
	public int SelectedJante = 0;
	public int SelectedLevel = 0;
	public GameMode mygamemode = GameMode.history;

	//cars
	public bool[] UnlockedTruck = { true, false, false, false, false, false, false, false };
	public int[] TruckCost = { 0, 5000, 10000, 15000, 25000, 35000, 50000, 75000 };
	public float[] CarsTorque = { 1500f, 1700f, 1900f, 2100f, 2300f, 2500f, 2750f, 3000f };
	public float[] CarsMaxSpeed = { 180f, 190f, 200f, 210f, 220f, 230f, 245f, 260f };
	/// <summary>
	/// Every car starts at upgrade level 0 for both acceleration and speed.
	/// </summary>
	public int[] CarAccelUpgradeLevel = new int[8];
	public int[] CarSpeedUpgradeLevel = new int[8];

	//paints and rims
	public Color[] Colors = {
		new Color(1f, 1f, 1f, 1f),		//white
		new Color(0.1f, 0.1f, 0.1f, 1f),	//black
		new Color(0.85f, 0.05f, 0.05f, 1f),	//red
		new Color(0.05f, 0.25f, 0.85f, 1f),	//blue
		new Color(1f, 0.85f, 0f, 1f),		//yellow
		new Color(0.1f, 0.7f, 0.2f, 1f),	//green
		new Color(1f, 0.5f, 0f, 1f),		//orange
		new Color(0.5f, 0f, 0.8f, 1f)		//purple
	};
	/// <summary>
	/// Uses the same index as Colors, so paint 0 (white) is the one owned at the start.
	/// </summary>
	public bool[] UnlcokedPaint = { true, false, false, false, false, false, false, false };
	public bool[] UnlockedJante = { true, false, false, false, false, false };

	//circuits
	public bool[] UnlockedTrack = { true, false, false, false, false, false, false, false, false };
	public int[] TrackCost = { 0, 2000, 4000, 6000, 8000, 10000, 12000, 15000, 20000 };
	/// <summary>
	/// Remaining videos per circuit. Circuit 0 needs none because it starts unlocked.
	/// </summary>
	public int[] VideoToWatchToUnlockMap = { 0, 3, 3, 3, 3, 3, 3, 3, 3 };
	/// <summary>
	/// One text entry per circuit, and an empty string means no record yet, as the Check methods
	/// below expect.
	/// </summary>
	public List<string> PersonalBestScores = new List<string> { "", "", "", "", "", "", "", "", "" };
	public List<string> PersonalBestLapTimes = new List<string> { "", "", "", "", "", "", "", "", "" };
	/// <summary>
	/// Nine empty lists of lap times, one per circuit.
	/// </summary>
	public List<List<float>> BestLapTimes = new List<List<float>> {
		new List<float>(), new List<float>(), new List<float>(),
		new List<float>(), new List<float>(), new List<float>(),
		new List<float>(), new List<float>(), new List<float>()
	};

	//mode cards of the level selection: 0 time laps, 1 infinity, 2 multiplayer
	public bool[] UnlockedMode = { false, false, false };
	/// <summary>
	/// checklockMode treats a count of 0 or less as unlocked, so a mode opens once three videos are
	/// counted down, even if it was never bought.
	/// </summary>
	public int[] VideoToWatchToUnlockMode = { 3, 3, 3 };

	//gifts: 0 twitter, 1 facebook, 2 gplus, 3 youtube, 4 musician
	public bool[] GiftList = new bool[5];

	//settings
	public float Music = 0f;
	public int qualitylevel = 2;
	public screenresolution myscreenres = screenresolution.full;
	public controletype mycontrol = controletype.touch;
	public float controlesensivity = 1f;
	public Vector2 DefaultResolution = new Vector2(1920, 1080);

	//counters
	public int NbPlay = 0;
	/// <summary>
	/// AdsManager uses this count for interstitial timing. With Frequence 3, games 3, 6 and 9 are
	/// due, and a Frequence of 0 turns the counted mode off.
	/// </summary>
	public int NBGamePlayed = 0;
	public int winNbMulti = 0;
	public int loseNbMulti = 0;

	//multiplayer
	public string nickName = "Player";
	public bool RegionEnabled = false;
	/// <summary>
	/// Only Network.SelectRegion changes this value. Its Back method resets it to the picker's
	/// first entry (eu).
	/// </summary>
	public CloudRegionCode ChosenRegion = CloudRegionCode.eu;

	//device
	public bool isMobile = true;
	public bool IsOnTv = false;

	// Per run: true until the first Home of this launch.
	[System.NonSerialized]
	public bool firstLaunch = true;

	void Awake () {
		// Keeps the first instance. A later copy, for example one placed in a scene that is loaded
		// again, destroys itself, and the return stops it from replacing m_Instance or being kept
		// alive.
		if (m_Instance != null && m_Instance != this) {
			Destroy(gameObject);
			return;
		}
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Writes every serialised field at once, so a field changed without a later call here is not
	/// stored.
	/// </summary>
	public void SaveProgress () {
		ES2.Save(this, MyGlobals.SaveSlot);
	}

	/// <summary>
	/// An iterator, so the body runs only when the enumerator is advanced, as StartCoroutine does.
	/// A plain call loads nothing. Once started, the scene load is requested on the first step and
	/// the coroutine ends.
	/// </summary>
	public IEnumerator LoadGameScene (string sceneName) {
		SceneManager.LoadScene(sceneName);
		yield break;
	}

	public void GoToTwitter () {
		Application.OpenURL(ServerManager.twitterUrl);
		GiveGift(0);
	}

	public void GoToFB () {
		Application.OpenURL(ServerManager.facebookUrl);
		GiveGift(1);
	}

	public void GotoGgPlus () {
		Application.OpenURL("https://plus.google.com/+ExampleGames");
		GiveGift(2);
	}

	public void GoToYoutube () {
		Application.OpenURL("https://www.youtube.com/user/ExampleGames");
		GiveGift(3);
	}

	public void GotoMusician () {
		Application.OpenURL("https://soundcloud.com/example-musician");
		GiveGift(4);
	}

	// Each gift pays only the first time its page is opened.
	void GiveGift (int id) {
		// The page opens on every call, but the cash is paid once per id. For example, a first
		// GoToFB takes PlayerCash from 1000 to 2000, sets GiftList[1] and saves, while a second
		// call only opens the page.
		if (GiftList[id])
			return;
		GiftList[id] = true;
		PlayerCash += GiftReward;
		SaveProgress();
	}

	public void RateGame () {
		Application.OpenURL("market://details?id=" + MyGlobals.GameUrl);
	}

	// Scores are kept as text; an empty entry means no record yet.
	public void CheckNewBestScore (int level, int score) {
		// The first score of a level is always kept. After that only a strictly higher score
		// counts: with "1200" stored, 1500 replaces it and 1200 does not. level must be 0 to 8.
		if (PersonalBestScores[level] == string.Empty || score > int.Parse(PersonalBestScores[level])) {
			PersonalBestScores[level] = score.ToString();
			SaveProgress();
		}
	}

	public void CheckNewBestTime (int level, float time) {
		// Lower is better for lap times. With "62.5" stored, 61.8 replaces it and saves, while
		// 62.5 or more leaves it.
		if (PersonalBestLapTimes[level] == string.Empty || time < float.Parse(PersonalBestLapTimes[level])) {
			PersonalBestLapTimes[level] = time.ToString();
			SaveProgress();
		}
	}
}
