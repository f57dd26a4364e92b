using System;
using System.Security.Cryptography;
using System.Text;

namespace EvneDor.Store.Core
{
	/// <summary>
	/// Keeps store values (product ids, amounts) obfuscated in memory: the UTF-8 text XORed with a
	/// random key, as base64. Without a key (a package never encrypted) values pass unchanged.
	/// </summary>
	public static class StoreDataEncrypter
	{
		private const string KEY_CHARACTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		public static string RandomKey_String(int lLength)
		{
			byte[] lBytes = RandomNumberGenerator.GetBytes(lLength);
			StringBuilder lKey = new StringBuilder(lLength);
			for (int i = 0; i < lLength; i++)
			{
				lKey.Append(KEY_CHARACTERS[lBytes[i] % KEY_CHARACTERS.Length]);
			}
			return lKey.ToString();
		}

		public static string Encrypt(string lValue, string lKey)
		{
			if (lValue == null || string.IsNullOrEmpty(lKey))
			{
				return lValue;
			}
			return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(lValue), lKey));
		}

		public static string Decrypt(string lValue, string lKey)
		{
			if (lValue == null || string.IsNullOrEmpty(lKey))
			{
				return lValue;
			}
			return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(lValue), lKey));
		}

		private static byte[] Xor(byte[] lBytes, string lKey)
		{
			byte[] lKeyBytes = Encoding.UTF8.GetBytes(lKey);
			for (int i = 0; i < lBytes.Length; i++)
			{
				lBytes[i] ^= lKeyBytes[i % lKeyBytes.Length];
			}
			return lBytes;
		}
	}
}
