// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs): a small working replacement over
// UnityEngine.PlayerPrefs. Each value is stored through PlayerPrefs under its own key as the game hands it in: ints,
// floats and strings as such, bools as 0/1, the other types as invariant text (byte arrays as Base64).
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
		public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
		public static void Save() { PlayerPrefs.Save(); }

		/// <summary>
		/// Values and keys go to PlayerPrefs in plain form, so entries written here and entries
		/// written through PlayerPrefs directly are one store and can be read either way.
		/// Anti-Cheat Toolkit instead encrypts what it stores, so its entries cannot be read back
		/// through plain PlayerPrefs.
		/// </summary>
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }

		public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
		public static float GetFloat(string key, float defaultValue = 0f) { return PlayerPrefs.GetFloat(key, defaultValue); }

		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }

		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0 : defaultValue; }

		public static void SetUInt(string key, uint value) { SetText(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static uint GetUInt(string key, uint defaultValue = 0) { uint v; return uint.TryParse(GetText(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }

		public static void SetLong(string key, long value) { SetText(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static long GetLong(string key, long defaultValue = 0) { long v; return long.TryParse(GetText(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }

		public static void SetDouble(string key, double value) { SetText(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static double GetDouble(string key, double defaultValue = 0) { double v; return double.TryParse(GetText(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }

		/// <summary>Stored as the colour's RGBA bytes packed in one number.</summary>
		public static void SetColor(string key, Color32 value)
		{
			SetUInt(key, (uint)(value.r << 24 | value.g << 16 | value.b << 8 | value.a));
		}

		public static Color32 GetColor(string key) { return GetColor(key, default(Color32)); }

		public static Color32 GetColor(string key, Color32 defaultValue)
		{
			if (GetText(key) == null)
			{
				return defaultValue;
			}
			uint lPacked = GetUInt(key);
			return new Color32((byte)(lPacked >> 24), (byte)(lPacked >> 16), (byte)(lPacked >> 8), (byte)lPacked);
		}

		public static void SetByteArray(string key, byte[] value) { SetText(key, Convert.ToBase64String(value ?? new byte[0])); }

		/// <summary>A missing key gives defaultLength bytes of defaultValue.</summary>
		public static byte[] GetByteArray(string key, byte defaultValue = 0, int defaultLength = 0)
		{
			string lText = GetText(key);
			if (lText != null)
			{
				try
				{
					return Convert.FromBase64String(lText);
				}
				catch (FormatException)
				{
				}
			}
			byte[] lDefault = new byte[defaultLength];
			for (int i = 0; i < defaultLength; i++)
			{
				lDefault[i] = defaultValue;
			}
			return lDefault;
		}

		private static void SetText(string key, string text) { PlayerPrefs.SetString(key, text); }
		private static string GetText(string key) { return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, null) : null; }
	}
}
