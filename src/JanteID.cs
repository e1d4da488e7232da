/*
 * Keeps one rim model active only while its id equals the requested id. JanteSwitcher calls
 * SwitchJanteNow on every instance, and Start applies the saved rim in every scene except build
 * index 1.
 */
using UnityEngine;

public class JanteID : MonoBehaviour {
	public int ThisJanteId;

	void Start () {
		if (Application.loadedLevel != 1) {
			SwitchJanteNow(GlobalsSingleton.Instance.SelectedJante);
		}
	}
	public void SwitchJanteNow (int id) {
		if (id == ThisJanteId) {
			gameObject.SetActive(true);
		}else{
			gameObject.SetActive(false);
		}
	}
}
