/*
 * Holds a track tile's name, turn direction, angle, and start and end transforms.
 */
using UnityEngine;

public class TileTrackInfo : MonoBehaviour {

	public string Myname;

	[System.Serializable]
	public enum Direction
	{
		straight,
		left,
		right
	}

	public float angle;
	public Direction myDirection;

	public Transform	Depart;
	public Transform	End;


}
