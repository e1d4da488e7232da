using UnityEngine;

/// <summary>
/// The pop-up shown when a drift zone is crossed without drifting.
/// </summary>
public class nobonus : MonoBehaviour {

	public CanvasGroup Cg;

	void Awake () {
		if (Cg == null)
			Cg = GetComponent<CanvasGroup>();
		Cg.alpha = 0f;
	}

	public void ShowNoBonus () {
		Tools3WG.ShowThenHideCanvasGroup(Cg, 0.5f, 0.2f, 0f);
	}
}
