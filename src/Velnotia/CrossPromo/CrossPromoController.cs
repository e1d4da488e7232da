/*
 * Fetches a JSON promo descriptor from DescriptorUrl, reads the Android app entry and its colour
 * settings, and passes its frequency and delay to ServerManager. If the descriptor is enabled, it
 * downloads the app icon to a file and shows PromoWindow, whose buttons open a store link. Awake
 * starts the chain: DownloadJsonDescriptor, then HandleResponse, which calls ParseResponse and
 * parseItem and then runs downloadImage through CoroutineWithData to get its success flag. The
 * static AdShown flag is shared by all instances and stops a second download while one is running
 * or after a promo has been shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using SimpleJSON;
using System;
using System.Globalization;
using System.IO;

namespace Velnotia.CrossPromo
{
	public class CrossPromoController : MonoBehaviour
	{
		/// <summary>
		/// Set to true before the request is sent and reset to false when the descriptor or the
		/// image download fails, so a later Awake can try again.
		/// </summary>
		public static bool AdShown = false;

		public string DescriptorUrl;
		public bool LogOn = true;

		public GameObject PromoWindow;
		public Button PlayBtn;
		public Button OkBtn;
		public Image PromoImage;
		public Image FrameImage;
		public Image NewTextImage;
		public Image PlayBtnText;

		private const string KEY_ENABLED = "IsEnabled";
		private const string KEY_IOS = "-iOS";
		private const string KEY_ANDROID = "-Android";
		private const string KEY_APP_PREFIX = "App";
		private const string KEY_APP_TITLE = "AppTitle";
		private const string KEY_IMAGE_URL = "IconUrl";
		private const string KEY_ID = "Id";
		private const string KEY_FRAME_COLOR = "FrameColor";
		private const string KEY_NEW_TEXT_COLOR = "NewTextColor";
		private const string KEY_PLAY_BTN_COLOR = "PlayBtnColor";
		private const string KEY_TEXT_BTN_COLOR = "PlayBtnTextColor";
		private const string KEY_FREQ = "Freq";
		private const string KEY_AGRMODE = "AgrMode";
		private const string KEY_CURADNET = "CurAdNet";
		private const string KEY_DLAY = "Dlay";

		/// <summary>
		/// The four colours come from top-level hex strings, and App comes from the
		/// platform-specific entry.
		/// </summary>
		private class CrossPromoDescriptor
		{
			public bool IsEnabled { get; set; }

			public Color FrameColor { get; set; }

			public Color NewTextColor { get; set; }

			public Color PlayBtnColor { get; set; }

			public Color PlayBtnTextColor { get; set; }

			public AppItem App { get; set; }

		}

		public class AppItem
		{
			public string AppTitle { get; set; }
			public string IconUrl { get; set; }
			public string Id { get; set; }
			public string AppUrl { get; set; }
			public int Freq { get; set; }
			public string AgrMode { get; set; }
			public string CurAdNet { get; set; }
			public float Dlay { get; set; }

			public AppItem()
			{
			}

			public void Print()
			{
				Debug.Log("Title: " + AppTitle + ", icon url: " + IconUrl + ", id: " + Id + ", app url: " + AppUrl + ", frequence: " + Freq + ", aggressive mode: " + AgrMode + ", regie: " + CurAdNet + ", delay: " + Dlay);
			}
		}

		public static AppItem appItem;

		void Awake()
		{
			if (AdShown == false)
			{
				StartCoroutine(DownloadJsonDescriptor());
			}

		}

		private IEnumerator DownloadJsonDescriptor()
		{
			AdShown = true;
			WWW www = new WWW(DescriptorUrl);
			yield return www;

			if (www.error != null)
			{
				AdShown = false;
				Debug.LogError("CrossPromo: WWW error: " + www.error);
			}
			else
			{
				if (LogOn)
					Debug.Log("CrossPromo: Descriptor downloaded");
				yield return StartCoroutine(HandleResponse(www.text));
			}
		}

		private IEnumerator HandleResponse(string responseJson)
		{
			CrossPromoDescriptor descriptor = ParseResponse(responseJson);

			// These settings are applied before IsEnabled is checked, so they take effect even
			// when the promo window is turned off.
			ServerManager.Frequence = descriptor.App.Freq;
			ServerManager.Delayvar = descriptor.App.Dlay;

			if (descriptor.IsEnabled == true)
			{
				appItem = descriptor.App;

				descriptor.App.Print();


				// downloadImage first yields its WWW and then a bool, so once cd.coroutine
				// finishes, cd.result holds that final bool.
				CoroutineWithData cd = new CoroutineWithData(this, downloadImage(descriptor.App.IconUrl));
				yield return cd.coroutine;

				bool success = (bool)cd.result;
				if (success == false) {
					Debug.LogError("CrossPromo: Failded to load image");
					AdShown = false;
				}
				else {
					UnityEngine.Events.UnityAction btnACtion = getBtnAction(descriptor.App.Id);

					PromoWindow.SetActive(true);
					// Both buttons get the same action, which opens the store page for
					// descriptor.App.Id.
					PlayBtn.onClick.AddListener(btnACtion);
					OkBtn.onClick.AddListener(btnACtion);
					PromoImage.sprite = Utils.GetPromoSprite();

					FrameImage.color = descriptor.FrameColor;
					NewTextImage.color = descriptor.NewTextColor;
					PlayBtn.image.color = descriptor.PlayBtnColor;
					PlayBtnText.color = descriptor.PlayBtnTextColor;
				}

			}

			else if (LogOn)
				Debug.Log("CrossPromo: promo window disabled on server");

			yield return null;
		}


		private CrossPromoDescriptor ParseResponse(string json)
		{

			// Only the Android key is used, so the app entry is read from "App" + "-Android" =
			// "App-Android".
			string os = KEY_ANDROID;

			CrossPromoDescriptor descriptor = new CrossPromoDescriptor();

			JSONNode node = JSON.Parse(json);

			descriptor.IsEnabled = node[KEY_ENABLED].AsBool;

			string app = KEY_APP_PREFIX + os;
			descriptor.App = parseItem(node[app]);

			descriptor.FrameColor = Utils.HexStrToColor((string)node[KEY_FRAME_COLOR]);
			descriptor.NewTextColor = Utils.HexStrToColor((string)node[KEY_NEW_TEXT_COLOR]);
			descriptor.PlayBtnColor = Utils.HexStrToColor((string)node[KEY_PLAY_BTN_COLOR]);
			descriptor.PlayBtnTextColor = Utils.HexStrToColor((string)node[KEY_TEXT_BTN_COLOR]);

			return descriptor;
		}

		/// <summary>
		/// Freq and Dlay arrive as strings. int.Parse throws if Freq is missing or not a number.
		/// Dlay is parsed with the invariant culture, so "1.5" gives 1.5 on every device locale.
		/// </summary>
		private static AppItem parseItem(JSONNode node)
		{

			AppItem item = new AppItem()
			{
				AppTitle = (string)node[KEY_APP_TITLE],
				IconUrl = (string)node[KEY_IMAGE_URL],
				Id = (string)node[KEY_ID],
				Freq = int.Parse((string)node[KEY_FREQ]),
				AgrMode = (string)node[KEY_AGRMODE],
				Dlay = float.Parse((string)node[KEY_DLAY], CultureInfo.InvariantCulture),
				CurAdNet = (string)node[KEY_CURADNET]
			};

			return item;
		}
		/// <summary>
		/// Run advances the target coroutine by hand and yields each of its values again. Unity
		/// still waits on yielded objects such as WWW, and result keeps the last value yielded.
		/// </summary>
		private class CoroutineWithData
		{
			public object result;
			private IEnumerator target;
			public Coroutine coroutine { get; private set; }

			public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
			{
				this.target = target;
				this.coroutine = owner.StartCoroutine(Run());
			}

			private IEnumerator Run()
			{
				while (target.MoveNext())
				{
					result = target.Current;
					yield return result;
				}
			}
		}

		/// <summary>
		/// Yields false on a network error. On success it writes the raw bytes to
		/// Utils.GetImagePath() and then yields true. HandleResponse sets the promo sprite only
		/// after this yields true.
		/// </summary>
		private IEnumerator downloadImage(string url)
		{
			WWW www = new WWW(url);
			yield return www;

			if (www.error != null)
			{
				Debug.LogError("CrossPromo: WWW error: " + www.error);

				yield return false;
			}
			else
			{
				File.WriteAllBytes(Utils.GetImagePath(), www.bytes);

				yield return true;
			}
		}

		private UnityEngine.Events.UnityAction getBtnAction(string id)
		{

			return () =>
			{

				String linkUrl = "market://details?id=" + id;

				Application.OpenURL(linkUrl);
			};
		}
	}
}
