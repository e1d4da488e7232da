/*
 * Captures the screen into a texture, shows it in this object's Image and lets the player share it
 * with a localized title and message. TakeScreenShotNow hides the home canvas and starts
 * MakeScreenShot. When the capture is done, MakeScreenShot shows the home canvas again and reveals
 * the Photo canvas. The share methods send the texture from the last capture.
 */
using UnityEngine;
using System.Collections;
using SA.Android.Toast;
using SA.GoogleDoc;
using UnityEngine.UI;

public class ScreenShotHolder : MonoBehaviour {
	public RectTransform rct;
	public Texture2D screenshot;
	public CanvasGroup HomeCanvas;
	public CanvasGroup Photo;

	public string Message;
	public string Title;
	public string afterMessage;

	// Use this for initialization
	void Start () {
		rct = GetComponent<RectTransform>();
		Message = Localization.GetLocalizedString ("photosharetxt");
		Title = Localization.GetLocalizedString ("photosharelabel");
		// This text is added after Message in every share call; MyGlobals.GameUrl supplies the
		// store id.
		afterMessage = " https://play.google.com/store/apps/details?id=" + MyGlobals.GameUrl+ " by @developer";
	}

	public void TakeScreenShotNow()
	{
		Tools3WG.HideMeThatFuckingCanvas(HomeCanvas,true);
		StartCoroutine ("MakeScreenShot");

	}

	public void HideSharePic()
	{
		Tools3WG.HideMeThatFuckingCanvas(Photo,true);

	}

	//screenshot
	public void ShareByFacebook()
	{
		AndroidToast.ShowToastNotification(Localization.GetLocalizedString("loading"));
		Debug.Log ("Facebook Share");

		SA.Analytics.Google.Manager.Client.SendEventHit("Sharing Home","Facebook", string.Empty,-1,false);

		// screenshot stays null until MakeScreenShot has run at least once.
		AndroidSocialGate.StartShareIntent (Title, Message + afterMessage, screenshot, "facebook.katana");

	}

	public void ShareByTwitter()
	{
		AndroidToast.ShowToastNotification(Localization.GetLocalizedString("loading"));
		SA.Analytics.Google.Manager.Client.SendEventHit("Sharing Home","Twitter", string.Empty,-1,false);
		Debug.Log ("Twitter Share");

		AndroidSocialGate.StartShareIntent (Title, Message+afterMessage, screenshot, "twi");

	}

	public void ShareByGplus()
	{
		AndroidToast.ShowToastNotification(Localization.GetLocalizedString("loading"));
		Debug.Log ("Native Share");
		SA.Analytics.Google.Manager.Client.SendEventHit("Sharing Home","Native", string.Empty,-1,false);
		AndroidSocialGate.StartGooglePlusShare (Title+ " " + Message+afterMessage ,screenshot);
	}


	IEnumerator MakeScreenShot()
	{
		// Pixels can only be read after rendering finishes, so the capture waits for the end of
		// the frame.
		yield return new WaitForEndOfFrame ();
		int width = Screen.width;
		int height = Screen.height;
		// Each capture makes a new full-screen RGB24 texture with no mipmaps.
		screenshot = new Texture2D (width, height, TextureFormat.RGB24, false);
		screenshot.ReadPixels (new Rect (0,0,width,height),0,0);

		screenshot.Apply ();
		Debug.Log ("Fin ScreenShot");

		Tools3WG.ShowMeThatFuckingCanvas(HomeCanvas,true);

		// The rect covers the whole texture, and the 0.5, 0.5 pivot centers the sprite.
		GetComponent<Image> ().overrideSprite = Sprite.Create (screenshot, new Rect (0, 0, width, height), new Vector2 (0.5f, 0.5f));

		Tools3WG.ShowMeThatFuckingCanvas(Photo,true);

	}
	
}
