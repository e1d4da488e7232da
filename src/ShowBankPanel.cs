/*
 * Logs each in-app product's id, consumable flag, title, description, price and store ids to the
 * console; nothing is shown on screen.
 */
using UnityEngine;

public class ShowBankPanel : MonoBehaviour {

	public void GetProducts()
	{

		
		foreach (UM_InAppProduct tpl in UM_InAppPurchaseManager.InAppProducts) {
			Debug.Log("Id: " + tpl.id );
			Debug.Log("IsConsumable: " + tpl.IsConsumable);
			Debug.Log("Title: " + tpl.Title );
			Debug.Log("Description: " + tpl.Description);
			Debug.Log("Price: " + tpl.ActualPrice);
			Debug.Log("IOSId: " + tpl.IOSId);
			Debug.Log("AndroidId: " + tpl.AndroidId);
		}
	}
}
