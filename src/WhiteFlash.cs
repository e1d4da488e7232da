using UnityEngine;
using DG.Tweening;

/// <summary>
/// Full screen white flash played on menu changes: shown at once, then faded out.
/// </summary>
public class WhiteFlash : MonoBehaviour {

	public CanvasGroup FlashCG;
	public float FadeTime = 0.4f;

	void Awake () {
		if (FlashCG == null)
			FlashCG = GetComponent<CanvasGroup>();
		FlashCG.alpha = 0f;
		// The flash never catches taps meant for the menu below.
		FlashCG.blocksRaycasts = false;
	}

	public void DoWitheFlashNow () {
		// A new flash restarts the fade instead of running beside the previous one.
		DOTween.Kill("WhiteFlash");
		FlashCG.alpha = 1f;
		FlashCG.DOFade(0f, FadeTime).SetId("WhiteFlash");
	}
}
