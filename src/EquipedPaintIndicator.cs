/*
 * Places this marker 30 units above the paint button at index SelectedColor, so allPaintBts must
 * be in color order.
 */
using UnityEngine;

public class EquipedPaintIndicator : MonoBehaviour {

	public PaintBtStateSwitcher[] allPaintBts;

	// Use this for initialization
	void Start () {
		SetPositionToPaint ();
	}

	public void SetPositionToPaint()
	{
		transform.position = allPaintBts [GlobalsSingleton.Instance.SelectedColor].transform.position + new Vector3 (0, 30, 0);
	}
}
