using UnityEngine;

/// <summary>
/// The fortune wheel of the home screen; HomeManager keeps its panel open while it spins.
/// </summary>
public class FortuneWheelManager : MonoBehaviour {

	bool isStarted;

	public bool IsStarted () {
		return isStarted;
	}
}
