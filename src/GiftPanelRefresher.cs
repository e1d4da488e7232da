/*
 * Each social gift button opens its destination through GlobalsSingleton and calls Refresh one
 * second later. Refresh redisplays the player's cash through the HomeManager found at Start and
 * has every StrikedGift in Strikes re-check its strike.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftPanelRefresher : MonoBehaviour {
		HomeManager hm;

		public List<StrikedGift> Strikes=new List<StrikedGift>();
		void Start () {

			hm = FindObjectOfType<HomeManager>();
		}
	public void Refresh()
	{
		
		if (hm)
			hm.DisplayPlayerCash(1.50f);

			foreach (StrikedGift s in Strikes) {

					s.CheckStrike();				
			}
		

	}


	public void TwitterGift()
	{
		
		GlobalsSingleton.Instance.GoToTwitter();
	
		Invoke("Refresh",1.0f);


	}

	public void FacebookGift()
	{
		GlobalsSingleton.Instance.GoToFB();

		Invoke("Refresh",1.0f);
	}

	public void GplusGift()
	{
		GlobalsSingleton.Instance.GotoGgPlus();

		Invoke("Refresh",1.0f);
	}

	public void YoutubeGift()
	{
		GlobalsSingleton.Instance.GoToYoutube();
		
		Invoke("Refresh",1.0f);
	}	
	public void MusicianGift()
	{
		GlobalsSingleton.Instance.GotoMusician();
		
		Invoke("Refresh",1.0f);
	}
}
