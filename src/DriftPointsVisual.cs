/*
 * Shows the live drift counter. Objects is active only while DriftIndicator sets IsDrifting, and
 * the text follows ActualDrift unless the game is over. Nothing updates until Started is set, and
 * the game manager, chosen by mode, is looked up again each frame while it is missing.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DriftPointsVisual : MonoBehaviour {

	public Transform TargetCam;
	public bool Started;

	public bool IsDrifting;

	public GameObject Objects;

	public Text DriftText;
	public float ActualDrift;
	public Transform TextContainer;

	public IGameManager _gm;

	void Start()
	{
        if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.multiplayer)
        {
            _gm = FindObjectOfType<MultiGameManager>();
        }
        else
        {
            _gm = FindObjectOfType<GameManager>();
        }
        		
	}

	public void CancelTheDrift()
	{
		// While still drifting and not game over, the next Update overwrites this message with
		// ActualDrift.
		DriftText.text = "Crashed !\n No Drift Points";
	}

	// Update is called once per frame
	void Update () {

		if (!Started)
			return;

        if(_gm == null)
        {

            if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.multiplayer)
            {
                _gm = FindObjectOfType<MultiGameManager>();
            }
            else
            {
                _gm = FindObjectOfType<GameManager>();
            }

        }

		if (IsDrifting) {

			Objects.gameObject.SetActive (true);
			
            if (_gm && !_gm.IsGameOver)
            {
                DriftText.text = ActualDrift.ToString();
            }
		} else {
		
			Objects.gameObject.SetActive (false);
		}
	}
}
