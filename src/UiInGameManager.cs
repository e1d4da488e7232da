using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-race HUD: the score and the timer. GameManager points TimeLeft at the text of the running mode.
/// </summary>
public class UiInGameManager : MonoBehaviour {

	public Text TimeLeft;
	public Text Score;

	public void UpdateScore (string score) {
		Score.text = score;
	}

	public void UpdateTimer (string time) {
		TimeLeft.text = time;
	}
}
