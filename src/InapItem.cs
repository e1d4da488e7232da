/*
 * Fills one bank button from the InappSingleton product whose id matches this item's id, copying
 * its price with currency code, its description and its reward. A tap hands that same id to
 * InappSingleton to attempt the purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using SA.Analytics.Google;


public class InapItem : MonoBehaviour {
	public Text Description;
	public Text Price;

	public string currency_code;
	public string id;
	public float Reward;

	void Start () {
		// The lookup happens once in Start, so the id must match a BankProducts entry by then.
		var TheProductSelected = InappSingleton.Instance.BankProducts.Find ( (InappSingleton.BankProduct myid) => myid.id == id);

		Price.text = TheProductSelected.price+" "+TheProductSelected.currency_code;
		Description.text  = TheProductSelected.description;
		Reward  = TheProductSelected.Reward;

	}

	public void TryToBuyThisItem () {
		InappSingleton.Instance.TryToBuy(id);
	}
}
