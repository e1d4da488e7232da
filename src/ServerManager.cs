/*
 * Fetches a remote promo configuration on start and wires every PromoBt-tagged button to it.
 * GetDistantConfig splits the response on "###" into the promo URL, picture, ad network, delay and
 * frequency fields. loadDistantPromoPic then downloads the picture, and UpdateBtPromo sets each
 * button's click handler and sprite. A failed or malformed response falls back to inspector
 * defaults and a bundled picture.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Globalization;

public class ServerManager : MonoBehaviour 
{
    public GameObject[] BtPromo;

    public int GameID;
	public static string AutoPromoMarketUrl;
    private string ServerPath = "http://promo-server.example/adz/_call.php?game=";
	private string calneroPath = "http://promo-server.example/adz/_call.php?game=";
    private string aldarioPath = "http://crosspromo-server.example/crosspromo/_call.php?game=";
    //This URL is not the final URL
    //Make sure you add the GameID at the end afster & game=

	public static string AutoPromoPicture;

	public string CurrentAdNetwork;
    public string ModeAgressif;
    public static float Delayvar;
    public bool HomeAd;

	public string defaultAdNetwork;
	public string defaultMarketUrl;

	[HideInInspector]
	public Texture defaultTexture;

	public static WWW loadedtexture;
	[HideInInspector]
	public Texture2D TextureToShow;

	private static ServerManager m_Instance;

	public static int Frequence=3;

	public static string twitterUrl="https://twitter.com/examplegames";
	public static string facebookUrl="https://www.facebook.com/ExampleGames";

	public static ServerManager Instance {

		get {
			
			// Uses the scene's ServerManager if there is one, otherwise instantiates the
			// ServerManager prefab from Resources.
			if (m_Instance == null) {

				m_Instance = FindObjectOfType (typeof(ServerManager)) as ServerManager;

				if (m_Instance == null) {
					ServerManager instanceRef = Resources.Load ("ServerManager", typeof(ServerManager)) as ServerManager;
					m_Instance = Instantiate<ServerManager> (instanceRef);
				}
			}

			return m_Instance;
		}

	}

	public void Create () {
		
	}

	void Start () {
		// Kept across scene loads so the fetched config persists; OnLevelWasLoaded re-applies it
		// to each new scene's buttons.
		DontDestroyOnLoad (gameObject);
		UpdateInfo ();
	}

	public static bool hasNetwork=true;


	public static string gameUrl="http://bit.ly/example";
	public static string marketURl="market://details?id=com.examplestudio.foresttrucksimulator";

	public void UpdateInfo(){
		StartCoroutine ("GetDistantConfig");
	}

	/// <summary>
	/// Points every PromoBt button at the static gameUrl with the getitongoogleimage sprite from
	/// Resources, ignoring the fetched config.
	/// </summary>
	public void UpdateBtGoogleLink(){
		Button btCurrentPlay = null;
	    Image imagebt = null;
		BtPromo = GameObject.FindGameObjectsWithTag ("PromoBt");
		for (int i = 0; i < BtPromo.Length; i++) {
			if (BtPromo[i] != null) {
				btCurrentPlay = BtPromo [i].GetComponent<Button> ();
				imagebt = BtPromo [i].GetComponent<Image> ();
			}

			if (btCurrentPlay != null) {

				// Listeners are removed first so repeated refreshes never stack several URL
				// openings on one click.
				btCurrentPlay.onClick.RemoveAllListeners ();
				btCurrentPlay.onClick.AddListener (
					() => {
						Application.OpenURL (gameUrl);
					}
				);
			}

			Texture2D tmptext = Resources.Load ("getitongoogleimage") as Texture2D;

			if (imagebt != null && tmptext!=null) {				
				imagebt.sprite = Sprite.Create (tmptext, new Rect (0, 0, tmptext.width, tmptext.height), new Vector2 (0.5f, 0.5f));
			}
		}
	}

    public void UpdateBtPromo()
	{
	    Button btCurrentPlay = null;
	    Image imagebt = null;
	    BtPromo = GameObject.FindGameObjectsWithTag("PromoBt");
	    for (int i = 0; i < BtPromo.Length; i++)
	    {
	        if (BtPromo != null)
	        {
	            btCurrentPlay = BtPromo[i].GetComponent<Button>();
	            imagebt = BtPromo[i].GetComponent<Image>();
	        }
	        if (btCurrentPlay != null)
	        {
	            btCurrentPlay.onClick.RemoveAllListeners();
	            btCurrentPlay.onClick.AddListener(
	                () => { Application.OpenURL(AutoPromoMarketUrl); }
	                );
	        }

	        // Until a picture is loaded TextureToShow is null and the sprite stays as it was; the
	        // click handler reads AutoPromoMarketUrl when clicked, not now.
	        if (imagebt != null && TextureToShow!=null)
	        {
	            imagebt.sprite = Sprite.Create(TextureToShow, new Rect(0, 0, TextureToShow.width, TextureToShow.height), new Vector2(0.5f, 0.5f));
	        }
	    }
	}


	IEnumerator GetDistantConfig(){
		WWW www = new WWW (ServerPath + GameID);
		//www is object that contains the datas gets by the php page
	    yield return www;
        //we wait for every datas from php page are fully loaded by www

		string [] arr = null;
		// A GameID of 0 skips parsing entirely and lands in the fallback branch.
		if (www.error == null && GameID!=0) {
            string ts = www.text;
            arr = ts.Split(new string[] {"###"},System.StringSplitOptions.None);
		}

		float delay = 0f;
		int frequence = 0;
		System.Uri promoUri;
		// Needs at least eight fields: field 1 an absolute URI, field 5 an invariant-culture float
		// and field 6 an int; field 0 is never read. For example, fields 5 to 7 of "2.5", "3" and
		// "0" give Delayvar 2.5, Frequence 3 and HomeAd false.
		if (arr != null && arr.Length > 7
		    && System.Uri.TryCreate(arr[1], System.UriKind.Absolute, out promoUri)
		    && float.TryParse(arr[5], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out delay)
		    && int.TryParse(arr[6], out frequence)) {
		    hasNetwork = true;

		    var debuglog = string.Empty;
		    for (int i = 0; i < arr.Length; i++)
		    {
		        debuglog += i + " : " + arr[i]+" ,";
		    }
		    AutoPromoMarketUrl = arr[1];
			AutoPromoPicture = arr[2];

            CurrentAdNetwork = arr[3];
            ModeAgressif = arr[4];
		    Delayvar = delay;
		    Frequence = frequence;
            // Only the exact text "0" turns HomeAd off; any other value turns it on.
            if (arr[7] == "0")
            {
                HomeAd = false;
               
            }
            else
            {
                HomeAd=true;
            }

		    StartCoroutine("loadDistantPromoPic");
		} else {
		    hasNetwork = false;
			// Fallback: the inspector defaults, mode "1", delay 0.75, frequency 1 and the
			// DefaultPromoPicture resource, applied to the buttons at once.
			AutoPromoMarketUrl = Instance.defaultMarketUrl;
			CurrentAdNetwork = Instance.defaultAdNetwork;
			ModeAgressif = "1";
			Delayvar = 0.75f;
		    Frequence = 1;
		    TextureToShow = Resources.Load("DefaultPromoPicture") as Texture2D;
		    UpdateBtPromo();
		    
        }
	}

    IEnumerator loadDistantPromoPic()
	{
		loadedtexture = new WWW("http://" + AutoPromoPicture);
        yield return loadedtexture;
		if (loadedtexture.error == null) 
		{
			TextureToShow =loadedtexture.texture;
			
		} else {
			// A failed download uses the bundled DefaultPromoPicture instead; the buttons are
			// refreshed either way.
			TextureToShow = Resources.Load("DefaultPromoPicture") as Texture2D;
		}
		UpdateBtPromo();
	}

	public void OnDestroy()
	{
	}

    public void OnLevelWasLoaded()
	{
	    UpdateBtPromo();
	}
}
