/*
 * Three seconds after start, calls KillOrStartEngine on this object's car controller.
 */
using UnityEngine;

public class KillEngine : MonoBehaviour {

	public RCC_CarControllerV3 car;

	void Start () {
		car = GetComponent<RCC_CarControllerV3>();
		Invoke("StopNow" , 3f);
	}
	private void StopNow () {
		car.KillOrStartEngine();
	}
}
