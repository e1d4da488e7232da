/*
 * Mirrors the slider's current value into the text label as a string.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SliderTxtVal : MonoBehaviour
{
	public Text Txt;
	public Slider Sld;

	public void UpdateTxt()
    {
        Txt.text = Sld.value.ToString();
    }
}
