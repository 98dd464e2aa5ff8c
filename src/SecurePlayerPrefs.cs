/*
 * Stores strings and bools in PlayerPrefs, encrypted with DESEncryption. Each value sits under the
 * uppercase hex MD5 of the caller's key. Reads hash the key the same way and decrypt with the same
 * password. A missing key or a failed decryption yields an empty string.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;
 
public static class SecurePlayerPrefs
{
	
	const string privateKey ="YOUR_PRIVATE_KEY";
	
	public static void SetString (string key, string value, string password=privateKey)
	{
		
		var desEncryption = new DESEncryption ();
		string hashedKey = GenerateMD5 (key);
		string encryptedText = desEncryption.Encrypt(value, password);	
		
		PlayerPrefs.SetString (hashedKey, encryptedText);

	}

	public static string GetString (string key,string password=privateKey)
	{
		string val;
		string hashedKey = GenerateMD5 (key);
		if (PlayerPrefs.HasKey (hashedKey)) {
			DESEncryption desEncryption	= new DESEncryption();
			string encryptedText = PlayerPrefs.GetString(hashedKey);
			// The result of TryDecrypt is not checked; on failure val is already empty, and that
			// is what the method returns.
			desEncryption.TryDecrypt(encryptedText, password, out val);
		} else {
			val = string.Empty;
		}
		
		return val;
	}
	
	/// <summary>
	/// This overload has no default password, so callers must pass the same one that was used to
	/// write the value.
	/// </summary>
	public static string GetString (string key, string defaultValue,string password)
	{
		if (HasKey(key))
			return GetString(key,password);
		else
			return defaultValue;
		
	}

	public static bool HasKey (string key)
	{

		string hashedKey = GenerateMD5 (key);
		return PlayerPrefs.HasKey (hashedKey);
	}

	public static void SetBool (string key, bool value)
	{

		SetString (key,value.ToString(),privateKey);
	}

	public static bool GetBool (string key)
	{

		bool flag;
		// A missing key, or any text other than "True" or "False" as written by SetBool, leaves
		// flag false.
		bool.TryParse(GetString (key,privateKey), out flag);
		
		
		return flag;
	}

	private static string GenerateMD5 (string text)
	{
		var md5 = MD5.Create ();
		byte[] input = Encoding.UTF8.GetBytes (text);
		byte[] hash = md5.ComputeHash( input);
		
		StringBuilder sb = new StringBuilder ();
		for (int i=0; i<hash.Length; i++) {
			// X2 gives two uppercase hex digits per byte, so the 16-byte MD5 hash becomes a
			// 32-character key.
			sb.Append (hash [i].ToString ("X2"));
		}
		return sb.ToString ();
	}
	
	
		
}
