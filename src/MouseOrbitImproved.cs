/*
 * Orbits the object around target under mouse control. Horizontal and vertical motion change the
 * yaw x and pitch y, and the scroll wheel changes the distance. Each LateUpdate places the object
 * on the sphere around the target, pulled closer when geometry blocks the line of sight. Start
 * seeds the angles from the current rotation and freezes any rigidbody's rotation so physics does
 * not turn it.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour
{
	public Transform target;

	private Rigidbody rigidbody;

	/// <summary>
	/// Yaw and pitch in degrees, fed to Quaternion.Euler as (y, x, 0).
	/// </summary>
	private float x = 0.0f;
	private float y = 0.0f;

	public float distance = 5.0f;
	
	public float xSpeed = 120.0f;
	public float ySpeed = 120.0f;
	
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;

	public float distanceMin = .5f;
	public float distanceMax = 15f;
		
	void Start ()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;

		rigidbody = GetComponent<Rigidbody> ();

		if (rigidbody != null)
			rigidbody.freezeRotation = true;
	}
	
	void LateUpdate ()
	{
		if (target)
		{
			// Yaw is also scaled by distance, so a farther camera sweeps faster for the same mouse
			// motion. Pitch has no such scaling.
			x += Input.GetAxis ("Mouse X") * xSpeed * distance * 0.02f;
			y -= Input.GetAxis ("Mouse Y") * ySpeed * 0.02f;
			
			y = ClampAngle (y, yMinLimit, yMaxLimit);
			
			Quaternion rotation = Quaternion.Euler (y, x, 0);
			
			// Each scroll unit moves the camera 5 units, clamped to the configured range. For
			// example, with distance 5 and a scroll of 0.1, the distance becomes 4.5.
			distance = Mathf.Clamp (distance - Input.GetAxis ("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
			
			RaycastHit hit;
			float camDistance = distance;

			// Pulls the camera in, for this frame only, to whatever lies between the target and
			// where the camera would stand.
			if (Physics.Linecast (target.position, rotation * new Vector3 (0.0f, 0.0f, -distance) + target.position, out hit))
				camDistance = hit.distance;
			
			Vector3 negDistance = new Vector3 (0.0f, 0.0f, -camDistance);
			
			Vector3 position = rotation * negDistance + target.position;
			
			transform.rotation = rotation;
			transform.position = position;
		}
	}

	/// <summary>
	/// Wraps the angle by 360 once, only when it is beyond ±360, and then clamps it. For example,
	/// -370 becomes -10, and 400 becomes 40, which stays within a range of -20 to 80.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;

		if (angle > 360)
			angle -= 360;

		return Mathf.Clamp (angle, min, max);
	}
}
