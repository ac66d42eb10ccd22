/*
 * Stores each value as Base64 text of Mcrypt-encoded UTF-8 bytes under the unchanged key, and
 * reverses that on read. Ints and floats pass through the string pair as invariant-culture text,
 * so a missing, undecodable or unparsable value returns the caller's default.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with the values encoded (Mcrypt, then Base64). Keys are stored as they are, so
/// PlayerPrefs.HasKey finds them. A value that does not decode reads as the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
	const string CryptKey = "0XxIljwcXDNcRlQR5JdpbswGShygOZcH";

	public static void SetString(string key, string value)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
		// Mcrypt puts a fresh random IV in front of the cipher text, so writing the same value
		// twice stores different text.
		PlayerPrefs.SetString(key, Convert.ToBase64String(new Mcrypt().encode(bytes, CryptKey)));
	}

	public static string GetString(string key, string defaultValue = "")
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		try
		{
			// FromBase64String throws FormatException on text that isn't Base64; decode throws
			// CryptographicException on data shorter than 32 bytes.
			byte[] bytes = new Mcrypt().decode(Convert.FromBase64String(PlayerPrefs.GetString(key)), CryptKey);
			return Encoding.UTF8.GetString(bytes);
		}
		catch (FormatException)
		{
			return defaultValue;
		}
		catch (CryptographicException)
		{
			return defaultValue;
		}
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		int value;
		// A null default makes a missing or undecodable value fail TryParse, so defaultValue is
		// returned.
		if (int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defaultValue;
	}

	public static void SetFloat(string key, float value)
	{
		// The "R" format writes enough digits for GetFloat to parse back the same float.
		SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static float GetFloat(string key, float defaultValue = 0f)
	{
		float value;
		if (float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defaultValue;
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}
}
