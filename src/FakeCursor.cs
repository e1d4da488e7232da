/*
 * Snaps this object to another GameObject's position, as EventSystemSender does every frame.
 */
using UnityEngine;

public class FakeCursor : MonoBehaviour {


	public void PlaceThis(GameObject go)
	{
		transform.position = go.transform.position;
	}
}
