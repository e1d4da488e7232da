/*
 * Applies the saved player settings held in GlobalsSingleton and updates the matching switcher
 * buttons. Start calls ApplySettings, which passes each stored value through the same setters the
 * buttons call, so those setters write back the value they were given. Music volume goes through
 * the audio mixer, resolution changes only while isinGame, and low quality levels switch off the
 * listed objects and behaviours.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SettingsManager : MonoBehaviour {

	public AudioMixer _audiomixer;
	public bool isinGame;
	public GameObject[] ObjectToDesactivateInGame;
	public MonoBehaviour[] MonoBehaviourToDesactiveInGame;

	//specific Buttons References
	public SwitcherButton ScreenResBt;
	public SwitcherButton GraphicQuaBt;
	public SwitcherButton ControlTypBt;
	public SwitcherButton ControlSensBt;
	public SwitcherButton MusicBT;
	private bool goingHome;
	public bool musicon = true;
	//functions
	public void GoHome(){
		// This guard makes repeated presses start only one scene load.
		if (goingHome)
			return;
		goingHome = true;
		// Progress is saved before the Home scene starts loading.
		GlobalsSingleton.Instance.SaveProgress ();
		GlobalsSingleton.Instance.StartCoroutine ("LoadGameScene","Home");
	}

	public void ShowSettings(){
		Tools3WG.ShowMeThatFuckingCanvas(gameObject.GetComponent<CanvasGroup>(),true);
	}

	public void CloseSettings(){
		Tools3WG.HideMeThatFuckingCanvas(gameObject.GetComponent<CanvasGroup>(),true);
	}

	public void Start(){

		ApplySettings ();
	}
	
	public void ApplySettings(){
		
		DesactiveEffect ();
		
		// A negative stored Music value means muted: -80 dB on the mixer and option 0. Any other
		// value sets the volume to 0 dB and selects option 1.
		if (GlobalsSingleton.Instance.Music < 0) {
			_audiomixer.SetFloat ("MusicVolume", -80.0f);
			MusicBT.SwitchToMe(0);
			
		} else {
			_audiomixer.SetFloat ("MusicVolume", 0.0f);
			MusicBT.SwitchToMe(1);
		
		}
		
		// Any resolution other than mid is shown and applied as full.
		if (GlobalsSingleton.Instance.myscreenres == GlobalsSingleton.screenresolution.mid) {
			
			ScreenResBt.SwitchToMe(0);
			
			SetScreenResolution (0);
		} else {
			
			ScreenResBt.SwitchToMe(1);
			
			SetScreenResolution (1);
		}
		
		
		// The quality level is also the button index, so GraphicQuaBt needs at least level + 1
		// images.
		GraphicQuaBt.SwitchToMe (GlobalsSingleton.Instance.qualitylevel);
		SetGraphicsQuality (GlobalsSingleton.Instance.qualitylevel);

		
		
		// The control type's index is its switcher option: 0 touch, 1 tilt, 2 wheel.
		ControlTypBt.SwitchToMe ((int)GlobalsSingleton.Instance.mycontrol);
		SetControlType ((int)GlobalsSingleton.Instance.mycontrol);
		
		// Only exact matches count: a stored sensitivity other than 1, 1.5 or 3 leaves the
		// sensitivity button and the RCC value unchanged.
		if (GlobalsSingleton.Instance.controlesensivity == 1f) {
			ControlSensBt.SwitchToMe(0);
			SetControlSensivity(0);
		}
		
		
		if (GlobalsSingleton.Instance.controlesensivity == 1.5f) {
			ControlSensBt.SwitchToMe(1);
			SetControlSensivity(1);
		}
		
		
		if (GlobalsSingleton.Instance.controlesensivity == 3f) {
			ControlSensBt.SwitchToMe(2);
			SetControlSensivity(2);
		}
	}
	
	
	/// <summary>
	/// Takes a mixer volume in dB and saves it; the next ApplySettings treats any negative value as
	/// muted.
	/// </summary>
	public void SetMusic(float b){
		_audiomixer.SetFloat("MusicVolume", b);
		GlobalsSingleton.Instance.Music = b;
		GlobalsSingleton.Instance.SaveProgress ();
		
	}
	
	public void SetScreenResolution(int num){
		switch (num) {
		case 0 :
			
			GlobalsSingleton.Instance.myscreenres = GlobalsSingleton.screenresolution.mid;
			
			if (isinGame) {
				// Mid divides the default resolution by 1.6, so 1920x1080 becomes 1200x675.
				Screen.SetResolution (Mathf.RoundToInt (GlobalsSingleton.Instance.DefaultResolution.x / 1.6f), Mathf.RoundToInt (GlobalsSingleton.Instance.DefaultResolution.y / 1.6f), true);
			}
			break;
			
		case 1 :
			
			GlobalsSingleton.Instance.myscreenres = GlobalsSingleton.screenresolution.full;
			
			if (isinGame) {
				Screen.SetResolution ((int)GlobalsSingleton.Instance.DefaultResolution.x, (int)GlobalsSingleton.Instance.DefaultResolution.y, true);
			}
			break;
			
		}
	}

	public void DesactiveEffect(){

		// Levels 0 and 1 turn the listed objects and behaviours off; higher levels turn them back
		// on.
		if (GlobalsSingleton.Instance.qualitylevel <=1) {

			foreach(GameObject g in ObjectToDesactivateInGame){
				g.SetActive(false);
			}

			foreach(MonoBehaviour k in MonoBehaviourToDesactiveInGame){
				k.enabled = false;
			}

		} else {
			foreach(GameObject g in ObjectToDesactivateInGame){
				g.SetActive(true);
			}
			
			foreach(MonoBehaviour k in MonoBehaviourToDesactiveInGame){
				k.enabled = true;
			}

		}

	}

	public void SetGraphicsQuality(int num){
		GlobalsSingleton.Instance.qualitylevel = num;
		// Passing true also applies the quality level's expensive changes, such as anti-aliasing.
		QualitySettings.SetQualityLevel(num, true);
		DesactiveEffect ();
	}

	//Game controls settings
	public void SetControlType(int num){

		// Only tilt turns on accelerometer steering; numbers other than 0 to 2 leave both settings
		// unchanged.
		switch (num) {
		case 0 :

			RCC_Settings.Instance.useAccelerometerForSteering = false;
			GlobalsSingleton.Instance.mycontrol = GlobalsSingleton.controletype.touch;

			break;

		case 1 :
			
			RCC_Settings.Instance.useAccelerometerForSteering = true;
			GlobalsSingleton.Instance.mycontrol = GlobalsSingleton.controletype.tilt;

			
			break;
		case 2 :
			
			RCC_Settings.Instance.useAccelerometerForSteering = false;
			GlobalsSingleton.Instance.mycontrol = GlobalsSingleton.controletype.wheel;

			
			break;
		}
		
	}

	public void SetControlSensivity(int num){
		// Maps the button index to an RCC sensitivity of 2, 3 or 6 and saves it as 1, 1.5 or 3,
		// the values ApplySettings reads back.
		switch (num) {
		case 0 :
			GlobalsSingleton.Instance.controlesensivity = 1f;
			RCC_Settings.Instance.UIButtonSensitivity=2f;
			
			break;
			
		case 1 :
			GlobalsSingleton.Instance.controlesensivity = 1.5f;
			RCC_Settings.Instance.UIButtonSensitivity=3f;
			
			break;
			
		case 2 :
			GlobalsSingleton.Instance.controlesensivity = 3f;
			RCC_Settings.Instance.UIButtonSensitivity=6f;
			
			break;
		}

	}

}
