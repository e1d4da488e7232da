using UnityEngine;

/// <summary>
/// Region picker of the multiplayer panel: the one place that sets ChosenRegion, which
/// MultiGameManager connects to when region mode is on.
/// </summary>
public class Network : MonoBehaviour {

	// Picker entries in button order; the first is the default.
	public CloudRegionCode[] Regions = { CloudRegionCode.eu, CloudRegionCode.us, CloudRegionCode.asia };

	public void SelectRegion (int num) {
		GlobalsSingleton.Instance.ChosenRegion = Regions[num];
		GlobalsSingleton.Instance.SaveProgress();
		Debug.Log("Region selected: " + Regions[num]);
	}

	// Region mode turned off: the picker goes back to its default region.
	public void Back () {
		SelectRegion(0);
	}
}
