/*
 * Builds a driving track from prefab tiles, starting with a departure tile at the origin. Each new
 * tile is instantiated at, and parented under, the end marker of the previous one. A small state
 * machine alternates straight tiles with turns and draws turn tiles from per-direction bags
 * without repeats. DeleteOldRoads trims the four oldest tiles, moves RoadCloser to the new start
 * and generates four more, keeping the track length steady.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfiniteTrackGeneratorCustom : MonoBehaviour
{
	/// <summary>
	/// The number of tiles laid per GenerateRaceTrack call. DeleteOldRoads overwrites it with 4, so
	/// each refill adds as many tiles as it removed.
	/// </summary>
	public int NumberOfTiles = 40;
	public GameObject[] StraightTrackTiles;
	public GameObject[] LeftTrackTiles;
	public GameObject[] RightTrackTiles;
	
	public GameObject DepartTile;

	public Transform RoadCloser;

	public GameObject CompleteTrack;

	private int straightLastDirCount;
	private bool leftDirBeforeStraight;
	private bool rightDirBeforeStraight;
	private string LastDirection = string.Empty;
	/// <summary>
	/// This is the end marker of the newest tile; the next tile is placed at it and becomes its
	/// child.
	/// </summary>
	private GameObject LastTileEndPos;
	private Quaternion LastTileEndRot;

	public int leftRightCompleted;
	[SerializeField]
	private int nbRoads;

	public GameObject Trigger;
	public GameObject PointTrigger;

	private GameManager gm;

	private bool firstTime = true;

	/// <summary>
	/// The car is prepared only after the track exists; without a GameManager the track is still
	/// built.
	/// </summary>
	private void Start()
	{
		GenerateRaceTrack();
		gm = FindObjectOfType<GameManager>();
		if (gm) {
			gm.PrepareCar();
		}

	}

	/// <summary>
	/// These are the indices not yet drawn in the current round for each turn direction; a list is
	/// refilled only once it is empty.
	/// </summary>
	public List<int> validLeftChoice = new List<int>();
	public List<int> validRightChoice = new List<int>();

	void ResetLeftChoiceList () {
		validLeftChoice.Clear();
		for (int i=0 ; i<LeftTrackTiles.Length ; i++) {
			validLeftChoice.Add(i);
		}
	}
	void ResetRightChoiceList () {
		validRightChoice.Clear();
		for (int i=0 ; i<RightTrackTiles.Length ; i++) {
			validRightChoice.Add(i);
		}
	}

	/// <summary>
	/// Draws without replacement. With 3 left tiles, a draw from {0,1,2} might give 1, the next
	/// comes from {0,2}, and the list is refilled only after all three are used. LeftTrackTiles
	/// must hold at least one prefab, since an empty refill leaves nothing to index.
	/// </summary>
	int GetLeftRandom () {
		if (validLeftChoice.Count == 0) {
			ResetLeftChoiceList();
		}
		int idLeft = validLeftChoice[Random.Range(0,validLeftChoice.Count)];
		validLeftChoice.Remove(idLeft);
		return idLeft;

	}

	int GetRightRandom () {
		if (validRightChoice.Count == 0) {
			ResetRightChoiceList();
		}
		int idRight = validRightChoice[Random.Range(0,validRightChoice.Count)];
		validRightChoice.Remove(idRight);
		return idRight;

	}
	private List<GameObject> roads = new List<GameObject> ();
	/// <summary>
	/// nbRoads counts the tiles added here and is read before the increment. A nonzero even count
	/// adds a point trigger, and a nonzero multiple of 8 also adds a trigger: the 9th call (count
	/// 8) gets both, while the 3rd call (count 2) gets only a point trigger. Every object is
	/// parented under objparent, so the track forms one nested chain.
	/// </summary>
	public GameObject AddOneTile (GameObject Tile,GameObject objparent,Quaternion rot)
	{
			if (nbRoads != 0 && nbRoads % 8 == 0) {
				GameObject go = Instantiate(Trigger,objparent.transform.position,rot) as GameObject;
				go.transform.SetParent(objparent.transform);
				go.transform.localRotation = new Quaternion(0,-178,0,0);
			}
				if (nbRoads != 0 && nbRoads % 2 == 0) {
					GameObject GoHerePoint = Instantiate(PointTrigger,objparent.transform.position,rot) as GameObject;
					GoHerePoint.transform.SetParent(objparent.transform);
					GoHerePoint.transform.localRotation = new Quaternion(0,-178,0,0);
				}
			nbRoads++;

			GameObject go1 = Instantiate(Tile,objparent.transform.position,rot) as GameObject;
			go1.transform.SetParent(objparent.transform);
			go1.transform.localRotation = new Quaternion(0,-178,0,0);
			roads.Add(go1);
			return go1;
	}

	/// <summary>
	/// Requires at least five entries in roads. Because tiles are nested, roads[4] is first moved
	/// under CompleteTrack; otherwise destroying the four oldest tiles would take it and every
	/// later tile with them. RoadCloser then sits at its origin as the new start.
	/// </summary>
	public void DeleteOldRoads () {
		int roadNumMax = 4;
		roads[roadNumMax].transform.SetParent(CompleteTrack.transform);
		RoadCloser.SetParent(roads[roadNumMax].transform);
		RoadCloser.localPosition = Vector3.zero;
		RoadCloser.localRotation = Quaternion.Euler(Vector3.zero);

		for (int i = 0; i < roadNumMax; i++) {
			Destroy(roads[i]);
		}
		// Destroy takes effect at the frame's end, so the four entries are dropped by position.
		roads.RemoveRange(0, roadNumMax);
		NumberOfTiles = roadNumMax;
		GenerateRaceTrack();
	}
	public void DeleteTrack () {
		if (CompleteTrack != null)
			DestroyImmediate(CompleteTrack);
	}

	public void GenerateRaceTrack()
	{
		// The first call builds the root object, the departure tile and the choice bags. Later
		// calls only extend the track from the last end marker.
		if (firstTime) {
			firstTime = false;

			
			if (CompleteTrack != null) {
				DeleteTrack();
			}
			CompleteTrack = new GameObject ();
			CompleteTrack.transform.position = Vector3.zero;
			CompleteTrack.name ="Complete Track";

			GameObject go = Instantiate(DepartTile,Vector3.zero,Quaternion.identity) as GameObject;
			go.transform.SetParent(CompleteTrack.transform);
			 LastTileEndPos = go.GetComponent<TileTrackInfo>().End.gameObject;
			 LastTileEndRot = go.GetComponent<TileTrackInfo>().End.transform.localRotation;
			LastDirection = go.GetComponent<TileTrackInfo>().myDirection.ToString();

		roads.Add(go);
		RoadCloser.SetParent(roads[0].transform);
		RoadCloser.localPosition = Vector3.zero;


		ResetLeftChoiceList();
		ResetRightChoiceList();
		}



		// A coin flip, repeated on every call, picks which way the next turn after a straight
		// goes.
		if (Random.Range(0,2) == 0) {
				leftDirBeforeStraight = true;
			rightDirBeforeStraight = false;
		}else{
			leftDirBeforeStraight = false;
			rightDirBeforeStraight = true;
		}

		// After a left or right tile, its flag is set and a straight follows. After a straight, a
		// set left flag adds a right turn and a set right flag adds a left turn, so turns
		// alternate sides when each prefab's direction matches its array. If both flags are set,
		// one pass adds a right tile and then a left tile. A direction string other than these
		// three adds nothing in that pass.
		for (int i = 0; i < NumberOfTiles; i++)
		{
			switch(LastDirection)
			{
				case "straight":
					if (leftDirBeforeStraight)
					{
						leftDirBeforeStraight = false;

						GameObject goRight = AddOneTile(RightTrackTiles[GetRightRandom()],LastTileEndPos,LastTileEndRot);
						LastTileEndPos = goRight.GetComponent<TileTrackInfo>().End.gameObject;
						LastTileEndRot = goRight.GetComponent<TileTrackInfo>().End.transform.localRotation;
						LastDirection = goRight.GetComponent<TileTrackInfo>().myDirection.ToString();
					}
					if (rightDirBeforeStraight)
					{
						rightDirBeforeStraight = false;
						GameObject goLeft = AddOneTile(LeftTrackTiles[GetLeftRandom()],LastTileEndPos,LastTileEndRot);
						LastTileEndPos = goLeft.GetComponent<TileTrackInfo>().End.gameObject;
						LastTileEndRot = goLeft.GetComponent<TileTrackInfo>().End.transform.localRotation;
						LastDirection = goLeft.GetComponent<TileTrackInfo>().myDirection.ToString();
					}
				break;
				case "left":
					leftDirBeforeStraight = true;

					GameObject goStraight = AddOneTile(StraightTrackTiles[Random.Range(0,StraightTrackTiles.Length)],LastTileEndPos,LastTileEndRot);
					LastTileEndPos = goStraight.GetComponent<TileTrackInfo>().End.gameObject;
					LastTileEndRot = goStraight.GetComponent<TileTrackInfo>().End.transform.localRotation;
					LastDirection = goStraight.GetComponent<TileTrackInfo>().myDirection.ToString();
				break;
				case "right":
					rightDirBeforeStraight = true;

					GameObject goStraight1 = AddOneTile(StraightTrackTiles[Random.Range(0,StraightTrackTiles.Length)],LastTileEndPos,LastTileEndRot);
					LastTileEndPos = goStraight1.GetComponent<TileTrackInfo>().End.gameObject;
					LastTileEndRot = goStraight1.GetComponent<TileTrackInfo>().End.transform.localRotation;
					LastDirection = goStraight1.GetComponent<TileTrackInfo>().myDirection.ToString();
				break;
			}
		}
	}
}
