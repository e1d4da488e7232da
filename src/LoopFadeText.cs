/*
 * Endlessly fades the attached Text to full opacity and back to its starting alpha, taking 0.75
 * seconds each way.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoopFadeText : MonoBehaviour {
    Text ThisText;

	// Use this for initialization
	void Start () {
        ThisText = GetComponent<Text>();
        ThisText.DOFade(1f, 0.75f).SetLoops(-1, LoopType.Yoyo);
	}
}
