/*
 * Reacts to the car's trigger contacts by tag: water ends the game, point triggers score 100, and
 * new-road markers make the track generator drop old roads.
 */
using UnityEngine;

public class CarTrigger : MonoBehaviour {

    private InfiniteTrackGeneratorCustom trackGenerator;
    private GameManager gm;
    private plus100 pl100;

	void Start () 
    {
        gm = FindObjectOfType<GameManager>();
        pl100 = FindObjectOfType<plus100>();
	}

    public void SetTrackGenerator(InfiniteTrackGeneratorCustom itg)
    {
        trackGenerator = itg;
    }
	
	void OnTriggerEnter (Collider other) {

	    // Once the game is over, every contact is ignored.
	    if (gm && gm.IsGameOver)
	    {
	        return;
	    }

	    if(other.tag=="NewRoad" && trackGenerator)
        {
            Debug.Log("new road");
			trackGenerator.DeleteOldRoads();
		}

	    if (other.tag == "Water")
	    {
	        gm.GameFinished();
	    }

	    if (other.tag=="PointTrigger")
        {
            if (pl100)
            {
                pl100.ShowPlus100();
            }
			gm.AddScore(100);
			gm.UpdateScoreUI();
			// The trigger is destroyed so the same point cannot be scored twice.
			Destroy(other.gameObject);
		}
		
	}
}
