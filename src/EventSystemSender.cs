/*
 * Each frame, moves the FakeCursor onto the EventSystem's currently selected object so it follows
 * UI selection; the select and pointer callbacks only log.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemSender : MonoBehaviour,IPointerEnterHandler,ISelectHandler {

	public EventSystem csys;


	public FakeCursor fk;

	// Use this for initialization
	public void Start () {
		
	}
	
	public void OnSelect (BaseEventData eventData)
	{
		Debug.Log ("Selected :  " + eventData.selectedObject);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		Debug.Log ("Pointer Entered" + eventData.button);
	}

	void Update()
	{
		if (csys.currentSelectedGameObject != null) {

			fk.PlaceThis (csys.currentSelectedGameObject);
		}
	}
}
