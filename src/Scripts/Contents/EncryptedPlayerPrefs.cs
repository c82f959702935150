/*
 * Saves and reads PlayerPrefs strings and ints, passing each value through MUtil.AESEncrypt256 on
 * write and MUtil.Decrypt256 on read, under a key hashed from the caller's key; ints are stored as
 * their decimal text.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// PlayerPrefs whose values are stored encrypted (MUtil) under an obscured key.
public static class EncryptedPlayerPrefs
{
	static string ObscuredKey(string key)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("renlano.prefs." + key));
		// The first 12 bytes of the SHA-256 hash become 24 upper-case hex digits, so every stored
		// key is "ep_" plus 24 characters, and the same caller key always maps to the same stored
		// key.
		return "ep_" + Convert.ToHexString(hash, 0, 12);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(ObscuredKey(key), MUtil.AESEncrypt256(value));
	}

	public static string GetString(string key, string defaultValue = "")
	{
		string stored = PlayerPrefs.GetString(ObscuredKey(key), null);
		return stored == null ? defaultValue : MUtil.Decrypt256(stored);
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		int value;
		// A key that is missing reads as null, and TryParse fails on null and on non-numeric text,
		// so both cases return defaultValue.
		return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
	}
}
