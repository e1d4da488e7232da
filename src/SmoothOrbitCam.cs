using UnityEngine;

/// <summary>
/// Home camera orbiting the car; HomeManager sets its distance per menu.
/// </summary>
public class SmoothOrbitCam : MonoBehaviour {

	public float distance = 6f;
}
