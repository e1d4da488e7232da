using UnityEngine;
using SA.Common.Pattern;

// The Google +1 button for the game's store page, at one of three places; showing it at one
// place hides it at the others.
public class PlusButtonManager : Singleton<PlusButtonManager> {

	AN_PlusButton topRight;
	AN_PlusButton downRight;
	AN_PlusButton downCenter;

	void Awake () {
		string url = "https://play.google.com/store/apps/details?id=" + MyGlobals.GameUrl;
		topRight = new AN_PlusButton (url, "top right");
		downRight = new AN_PlusButton (url, "bottom right");
		downCenter = new AN_PlusButton (url, "bottom center");
	}

	public void SetPlusBtnTopRight (bool show) {
		Set (topRight, show);
	}

	public void SetPlusBtnDownRight (bool show) {
		Set (downRight, show);
	}

	public void SetPlusBtnDownCenter (bool show) {
		Set (downCenter, show);
	}

	public void HideAll () {
		topRight.Hide ();
		downRight.Hide ();
		downCenter.Hide ();
	}

	void Set (AN_PlusButton button, bool show) {
		if (show) {
			HideAll ();
			button.Show ();
		} else {
			button.Hide ();
		}
	}
}
