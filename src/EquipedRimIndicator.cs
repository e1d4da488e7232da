/*
 * Places this marker 30 units above the rim button at index SelectedJante, so AllJanteBts must be
 * in rim order.
 */
using UnityEngine;

public class EquipedRimIndicator : MonoBehaviour {

	public JanteButtonID[] AllJanteBts;

	// Use this for initialization
	void Start () {
		SetEquipedJantePos ();
	}

	public void SetEquipedJantePos()
	{
		transform.position =  AllJanteBts [GlobalsSingleton.Instance.SelectedJante].transform.position + new Vector3(0,30,0);
	}
}
