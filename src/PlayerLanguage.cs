/*
 * Sets the game's localization language from the device's system language and reports the choice
 * as an analytics event. Each case of the switch pairs a supported language with a LangCode and a
 * short code string for the event.
 */
using UnityEngine;
using SA.GoogleDoc;
using System.Collections.Generic;
using SA.Android.Toast;

public class PlayerLanguage 
{

	private static Dictionary<string,int> ix;

	public PlayerLanguage () {

	}

	/// <summary>
	/// The system language is read on each call, so a later call follows a change of device
	/// language.
	/// </summary>
	public static void SetPlayerLanguage(){
		// ToString gives the enum member name, such as "ChineseSimplified", and the cases compare
		// against that name.
		string playerlang = Application.systemLanguage.ToString();
		string gaCode= string.Empty;
		switch (playerlang) {
		case "Arabic": Localization.SetLanguage(LangCode.Ar); gaCode ="ar"; break;
		case "Bulgarian": Localization.SetLanguage(LangCode.bg);gaCode ="bg"; break;
		case "Czech": Localization.SetLanguage(LangCode.cs);gaCode ="cs"; break;
		case "Danish": Localization.SetLanguage(LangCode.da);gaCode ="da"; break;
		case "Dutch": Localization.SetLanguage(LangCode.nl);gaCode ="nl"; break;
		case "English": Localization.SetLanguage(LangCode.en);gaCode ="en"; break;
		case "Finnish": Localization.SetLanguage(LangCode.fi);gaCode ="fi"; break;
		case "French": Localization.SetLanguage(LangCode.fr);gaCode ="fr"; break;
		case "German": Localization.SetLanguage(LangCode.de);gaCode ="de"; break;
		case "Greek": Localization.SetLanguage(LangCode.el);gaCode ="el"; break;
		case "Hebrew": Localization.SetLanguage(LangCode.iw);gaCode ="iw"; break;
		case "Indonesian": Localization.SetLanguage(LangCode.id);gaCode ="id"; break;
		case "Italian": Localization.SetLanguage(LangCode.it);gaCode ="it"; break;
		case "Japanese": Localization.SetLanguage(LangCode.ja);gaCode ="jp"; break;
		case "Korean": Localization.SetLanguage(LangCode.ko);gaCode ="ko"; break;
		case "Norwegian": Localization.SetLanguage(LangCode.no);gaCode ="no"; break;
		case "Polish": Localization.SetLanguage(LangCode.pl);gaCode ="pn"; break;
		case "Portuguese": Localization.SetLanguage(LangCode.pt);gaCode ="pt"; break;
		case "Romanian": Localization.SetLanguage(LangCode.ro);gaCode ="ro"; break;
		case "Russian": Localization.SetLanguage(LangCode.ru);gaCode ="ru"; break;
		case "SerboCroatian": Localization.SetLanguage(LangCode.sr);gaCode ="sr"; break;
		case "Slovak": Localization.SetLanguage(LangCode.sk);gaCode ="sk"; break;
		case "Spanish": Localization.SetLanguage(LangCode.es);gaCode ="es"; break;
		case "Swedish": Localization.SetLanguage(LangCode.sv);gaCode ="sv"; break;
		case "Thai": Localization.SetLanguage(LangCode.th);gaCode ="th"; break;
		case "Turkish": Localization.SetLanguage(LangCode.tr);gaCode ="tr"; break;
		case "Ukrainian": Localization.SetLanguage(LangCode.uk);gaCode ="uk"; break;
		case "Vietnamese": Localization.SetLanguage(LangCode.vi);gaCode ="vi"; break;
		case "ChineseSimplified": Localization.SetLanguage(LangCode.zhCN);gaCode ="zhCN"; break;
		case "ChineseTraditional": Localization.SetLanguage(LangCode.zhTW);gaCode ="zhTW"; break;
		case "Hungarian": Localization.SetLanguage(LangCode.hu);gaCode ="hu"; break;
		// Any name without a case, such as Unknown or a language not listed above, falls here and
		// uses English.
		default:Localization.SetLanguage(LangCode.en);gaCode ="en"; break;
		}

		// Each call sends one analytics event, with the chosen code as its second argument.
		SA.Analytics.Google.Manager.Client.SendEventHit("User Language: ",gaCode, string.Empty,-1,false);

		Debug.Log ("Game language Changed to : "+gaCode);
	}



}
