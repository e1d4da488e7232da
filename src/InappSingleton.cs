/*
 * Connects to the in-app billing client, copies store descriptions and localized prices into the
 * configured product list and onto on-screen shop items, and grants rewards when a purchase
 * succeeds. Call init first; only a successful connection fills in products and subscribes the
 * purchase-finished handler, while failures are just logged and sent to analytics. A successful
 * purchase adds cash, tickets and sometimes upgrade points to the global player state, then
 * refreshes or closes whichever home or level-selection screens are loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InappSingleton : MonoBehaviour 
{
	private static InappSingleton m_Instance = null;
	public static InappSingleton Instance 
	{
		get 
		{ 
			//If instance is null assign it to the one
			if (m_Instance == null)
			{
				// Prefers an instance already in the scene; only if none exists is the prefab
				// loaded from Resources and instantiated.
				m_Instance = FindObjectOfType(typeof(InappSingleton)) as InappSingleton;
				if (m_Instance == null)
				{
					InappSingleton prefab_reference = Resources.Load("InappSingleton",typeof(InappSingleton)) as InappSingleton;
					m_Instance = Instantiate(prefab_reference) as InappSingleton;
				}
			}
			
			return m_Instance;  
		}
	}
	
	void Start ()
	{
		// Keeps this object across scene loads so the billing handlers subscribed on it keep
		// running.
		DontDestroyOnLoad(this);
	}

	public AudioClip CashSound;

	[Serializable]
	public class BankProduct 
	{
		public string id;
		public string description;
		public string price;
		public string currency_code;
		public Text LabelPrice;
		public float Reward;
		public int TicketReward;
	}

	/// <summary>
	/// Entries are matched to store products and shop items by id; Reward and TicketReward are what
	/// a purchase grants.
	/// </summary>
	public List<BankProduct> BankProducts = new List<BankProduct>();

	public void AssignBankProducts()
	{
		SA.Analytics.Google.Manager.Client.SendEventHit("Inapp", "Inited", string.Empty, -1, false);
		// Configured products with no matching store id keep their existing description and price.
		foreach(UM_InAppProduct P in UM_InAppPurchaseManager.InAppProducts)
		{
			foreach(BankProduct BP in BankProducts)
			{
				if(P.id == BP.id)
				{
					BP.description = P.Description;
					BP.price = P.LocalizedPrice;
					BP.currency_code = "";
				}
			}
		}

		// Checking inapp UI elements
		InapItem[] inapps = FindObjectsOfType<InapItem>();
		// Every shop item in the loaded scenes whose id matches a configured product gets that
		// product's text.
		for(int i = 0; i < inapps.Length; ++i)
		{
			foreach(BankProduct BP in BankProducts)
			{
				if(inapps[i].id == BP.id)
				{
					inapps[i].Description.text = BP.description;
					inapps[i].Price.text = BP.price;
					inapps[i].currency_code = BP.currency_code;
					Debug.Log("currency code = " + BP.currency_code);
				}
			}
		}
	}

	public void AssignCallBack()
	{
		// Each call adds another subscription; here it is reached from the successful connection
		// handler.
		UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
	}

	public void TryToBuy(string id)
	{
		UM_InAppPurchaseManager.instance.Purchase(id);
	}

	private void OnPurchaseFlowFinishedAction (UM_PurchaseResult result) 
	{
		if(result.isSuccess)
		{
			Debug.Log ("Inapp Purchased" + result.product.id);
			RetriewReward(result.product.id);
			SA.Analytics.Google.Manager.Client.SendTransactionHit(result.product.id, String.Empty, result.product.CurrencyCode, float.Parse(result.product.ActualPrice), 0, 0);
			UM_ExampleStatusBar.text = "Product " + result.product.id + " purchase Success";
		}else
		{
			SA.Analytics.Google.Manager.Client.SendEventHit("Inapp", "Purcahse Failed", string.Empty, -1, false);
			UM_ExampleStatusBar.text = "Product " + result.product.id + " purchase Failed";
		}
	}

	public void RetriewReward(string id)
	{
		// The id must exist in BankProducts, as Find returns null when nothing matches.
		BankProduct BP = InappSingleton.Instance.BankProducts.Find(myid => myid.id == id);
		Debug.Log("J'ajoute : " + BP.Reward + " $ et " + BP.TicketReward + "tickets au compte joueur pour l'achat de " + BP.id);
		// Reward is truncated by the int cast, so 2.9 grants 2 cash.
		GlobalsSingleton.Instance.PlayerCash += (int)BP.Reward;
		GlobalsSingleton.Instance.TicketsAvailable += BP.TicketReward;
		if(BP.id == "moneypackd")
		{
			GlobalsSingleton.Instance.UpgradePointsAvailable += 30;
		}
		HomeManager hm = FindObjectOfType<HomeManager>();
		if(hm)
		{
			hm.DisplayPlayerCash(1.5f);
			hm.DisplayPlayerPoints();
			hm.DisplayPlayerTickets();
			hm.CloseBank();
		}

		LevelSelectionManager lsm = FindObjectOfType<LevelSelectionManager>();
		if(lsm)
		{
			lsm.CloseBank();
		}

		AudioSource.PlayClipAtPoint(CashSound, Vector3.zero);
	}

	public void init()
	{
		UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
		UM_InAppPurchaseManager.Client.Connect ();
	}

	void OnBillingConnectFinishedAction (UM_BillingConnectionResult result) 
	{
		// Unsubscribing makes this handler run once for each init call.
		UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
		
		if(result.isSuccess) 
		{
			AssignBankProducts();
			AssignCallBack();
			Debug.Log ("Connected");
			SA.Analytics.Google.Manager.Client.SendEventHit("Inapp", "Connected", string.Empty, -1, false);
		} else 
		{
			SA.Analytics.Google.Manager.Client.SendEventHit("Inapp", "Failed to Connect", string.Empty, -1, false);
			Debug.Log ("Failed to connect");
		}
		
	}
}
