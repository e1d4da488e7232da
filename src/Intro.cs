/*
 * Runs the startup scene. It loads the ES2 save into GlobalsSingleton, or writes a fresh save if
 * none exists. After three seconds it sends a new-or-returning analytics event, configures
 * language, tracking, resolution, frame rate and input, then opens Home muted.
 */
using UnityEngine;
using System.Collections;
using SA.Analytics.Google;
using UnityEngine.SceneManagement;


public class Intro : MonoBehaviour
{
	string SaveSlot;
	public bool FirstRun = true;
		void Start () {

		SaveSlot = MyGlobals.SaveSlot;
		// Writing the current state when no save exists means the slot is present from the first
		// run onward.
		if (ES2.Exists(SaveSlot) ) {
			Debug.Log("La Sauvegarde existe ");
			ES2.Load<GlobalsSingleton>(SaveSlot);
			FirstRun = false;
		}else{
			Debug.Log("La Sauvegarde N'existe pas ! ");
			ES2.Save<GlobalsSingleton>(GlobalsSingleton.Instance,SaveSlot);
			FirstRun = true;
		}

		StartCoroutine("loadscene");

	}
	IEnumerator loadscene () {
		yield return new WaitForSeconds(3);

		if (FirstRun) {
			Manager.Client.SendEventHit("User" , "New" , string.Empty );
			FirstRun = true;
		}else{
			// Only returning players increment the play count, and it is sent as the event action.
			GlobalsSingleton.Instance.NbPlay ++;
			Manager.Client.SendEventHit("User Returning for : " , GlobalsSingleton.Instance.NbPlay.ToString() , string.Empty );
		}

		PlayerLanguage.SetPlayerLanguage();

		Manager.StartTracking ();
		// Screens wider than 1920 render at about 60 percent: 2560x1440 becomes 1542x867 after the
		// int casts, fullscreen at 40 Hz.
		if (Screen.width > 1920) {
			Screen.SetResolution((int) (Screen.width/1.66f) , (int) (Screen.height/1.66f), true,40);
		}


		RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
		InappSingleton.Instance.init();

		PlayServiceManager psm = PlayServiceManager.Instance;

		PlusButtonManager pbm = PlusButtonManager.Instance;
		Application.targetFrameRate = 40;
		Debug.Log("Fin intro");
		SceneManager.LoadScene("Home");
		// LoadScene completes on the next frame, so this still runs. Home then opens muted until
		// HomeManager restores sound.
		AudioListener.volume =0;
	}
}
