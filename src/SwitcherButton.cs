/*
 * Highlights one option of a button group: every image gets FadedColor, then image i gets
 * SelectedColor. An out-of-range i throws after the fading is done.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SwitcherButton : MonoBehaviour {
	
	public Color FadedColor;
	public Color SelectedColor;
	public List<string> BtState = new List<string>();
	public List<Image> Imgs = new List<Image>();

	public void SwitchToMe(int i)
	{
		foreach (Image btImg in Imgs) {
			btImg.color = FadedColor;
		}

		Imgs [i].color = SelectedColor;


	}
		

}
