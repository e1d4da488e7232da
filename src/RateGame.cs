/*
 * After a star rating, opens one of two URLs (the first for four or five stars, the second
 * otherwise) and then hides the rating panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateGame : MonoBehaviour {

	public CanvasGroup PanelRateCg;
	string goodNoteUrl= "market://details?id=com.example.driftgame";
	string badNoteUrl= "http://developer.example/#contact";

	public void RateGameWithStars(int starNb){
		if (starNb > 3) {
			Application.OpenURL(goodNoteUrl);
		} else {
			Application.OpenURL(badNoteUrl);
		}
		Tools3WG.HideMeThatFuckingCanvas(PanelRateCg,false);

	}

}
