/*
 * Makes this object visible only when GiftList marks gift wichone as already given; calling
 * CheckStrike again refreshes it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public class StrikedGift : MonoBehaviour {
	public int wichone;
	public bool AllreadyGifted;

	// Use this for initialization
	void Start () {
		CheckStrike ();
	}
	
	public void CheckStrike()
	{
		AllreadyGifted = GlobalsSingleton.Instance.GiftList [wichone];
		if (AllreadyGifted) {
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false);
		}

	}
}
