/*
 * Shows a rim button's lock icon exactly when that rim is not marked unlocked in GlobalsSingleton;
 * it refreshes at start and whenever JanteSwitcher calls SetLock after an unlock.
 */
using UnityEngine;
using UnityEngine.UI;

public class JanteButtonID : MonoBehaviour {
	public int JanteNum;
	public Image LockPic;

	void Start () {
		SetLock();
	}
	public  void SetLock () {
		if (GlobalsSingleton.Instance.UnlockedJante[JanteNum]) {
			LockPic.gameObject.SetActive(false);
		}else{
			LockPic.gameObject.SetActive(true);
		}
	}
}
