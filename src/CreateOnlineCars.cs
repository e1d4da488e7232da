/*
 * Turns each car in the list into a networked vehicle by adding a Photon view, the car sync
 * component and the player setup script.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateOnlineCars : MonoBehaviour {

	public List<GameObject>cars= new List<GameObject> ();

	public void CreateCars(){

        for (int i = 0; i < cars.Count; i++)
        {
            CreateCar(cars[i]);
        }

    }


	public void CreateCar(GameObject newVehicle)
	{
		PhotonView photonView = newVehicle.AddComponent<PhotonView>();
		RCC_PhotonNetwork rccPhoton = newVehicle.AddComponent<RCC_PhotonNetwork>();
		
		photonView.ObservedComponents = new List<Component>();
		photonView.ObservedComponents.Add(rccPhoton);
		// The view observes only the sync component and sends its updates unreliably, and only
		// when values change.
		photonView.synchronization = ViewSynchronization.UnreliableOnChange;

		newVehicle.AddComponent<InitPhotonPlayer> ();

    }

}
