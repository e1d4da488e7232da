/*
 * Shows the lock picture on this paint button while UnlcokedPaint at PaintID is false, checked at
 * Start and whenever SetBtState is called again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaintBtStateSwitcher : MonoBehaviour {

	public int PaintID;
	public Image LockPic;
	// Use this for initialization
	void Start () {
		SetBtState ();
	}

	public void SetBtState()
	{
		if (GlobalsSingleton.Instance.UnlcokedPaint [PaintID]) 
		{
			LockPic.gameObject.SetActive (false);
		} else {
			LockPic.gameObject.SetActive (true);
		}
	}

}
