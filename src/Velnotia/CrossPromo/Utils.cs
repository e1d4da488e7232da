using System;
using System.IO;
using UnityEngine;

namespace Velnotia.CrossPromo
{
	/// <summary>
	/// Helpers of the cross promotion: descriptor colours and the promo icon kept on disk.
	/// </summary>
	public static class Utils
	{
		// "RRGGBB" or "RRGGBBAA", with or without a leading '#'; a missing colour gives white.
		public static Color HexStrToColor(string hex)
		{
			if (string.IsNullOrEmpty(hex))
				return new Color(1f, 1f, 1f, 1f);

			hex = hex.TrimStart('#');
			float r = Convert.ToByte(hex.Substring(0, 2), 16) / 255f;
			float g = Convert.ToByte(hex.Substring(2, 2), 16) / 255f;
			float b = Convert.ToByte(hex.Substring(4, 2), 16) / 255f;
			float a = hex.Length >= 8 ? Convert.ToByte(hex.Substring(6, 2), 16) / 255f : 1f;
			return new Color(r, g, b, a);
		}

		public static string GetImagePath()
		{
			return Path.Combine(Application.persistentDataPath, "crosspromo_icon.png");
		}

		public static Sprite GetPromoSprite()
		{
			byte[] bytes = File.ReadAllBytes(GetImagePath());
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(bytes);
			return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}
	}
}
