using UnityEngine;

/// <summary>
/// The bonus pop-up shown when a drift zone or a point trigger pays.
/// </summary>
public class plus100 : MonoBehaviour {

	public CanvasGroup Cg;

	void Awake () {
		if (Cg == null)
			Cg = GetComponent<CanvasGroup>();
		Cg.alpha = 0f;
	}

	public void ShowPlus100 () {
		Tools3WG.ShowThenHideCanvasGroup(Cg, 0.5f, 0.2f, 0f);
	}
}
