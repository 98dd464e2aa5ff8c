/*
 * Encrypts and decrypts strings with DES under a key derived from a password. Encrypt makes a
 * random IV, derives an 8-byte key with Rfc2898DeriveBytes salted by that IV, writes the IV
 * unencrypted ahead of the ciphertext, and Base64-encodes the whole buffer. TryDecrypt reads the
 * first 8 bytes back as the IV and salt, derives the same key again, and decrypts the remaining
 * bytes to text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class DESEncryption : IEncryption
{
	/// <summary>
	/// Both methods use this count, and the key only matches when encryption and decryption use the
	/// same value.
	/// </summary>
	private const int Iterations = 1000;
	
	public string Encrypt(string plainText, string password)
	{
		if (plainText == null)
		{
			throw new ArgumentNullException("plainText");
		}
		if (string.IsNullOrEmpty(password))
		{
			throw new ArgumentNullException("password");
		}
		var desEncryption = new DESCryptoServiceProvider();
        desEncryption.GenerateIV();
        var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, desEncryption.IV, Iterations);
        var key = rfc2898DeriveBytes.GetBytes(8);
        using (var memoryStream = new MemoryStream())
        {
            using (var cryptoStream = new CryptoStream(memoryStream, desEncryption.CreateEncryptor(key, desEncryption.IV), CryptoStreamMode.Write))
            {
                // The IV goes straight into the underlying stream before any cipher bytes, so it
                // becomes the plain 8-byte prefix that TryDecrypt reads.
                memoryStream.Write(desEncryption.IV, 0, desEncryption.IV.Length);
                var plainTextAsByte = Encoding.UTF8.GetBytes(plainText);
                cryptoStream.Write(plainTextAsByte, 0, plainTextAsByte.Length);
                // This pads and emits the last block before ToArray, so the returned buffer holds
                // the complete ciphertext.
                cryptoStream.FlushFinalBlock();
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }
	}

	public bool TryDecrypt(string cipherText, string password, out string plainText)
	{
		// Null or empty input reports failure with an empty result instead of throwing.
		if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
		{
			plainText = string.Empty;
			return false;
		}
		try
		{
			var cipherTextAsByte = Convert.FromBase64String(cipherText);
			using (var memoryStream = new MemoryStream(cipherTextAsByte))
			{
				var desEncryption = new DESCryptoServiceProvider();
			    var iv = new byte[8];
                memoryStream.Read(iv,0,iv.Length);
			    var rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, iv, Iterations);
                var key = rfc2898DeriveBytes.GetBytes(8);
				
				using (var cryptoStream = new CryptoStream(memoryStream, desEncryption.CreateDecryptor(key, iv), CryptoStreamMode.Read))
				{
					using (var streamReader = new StreamReader(cryptoStream))
					{
						plainText = streamReader.ReadToEnd();
						return true;
					}
				}
			}
		}
		catch (Exception e)
		{
			// Any failure here, such as bad Base64 or a decryption error, is logged and reported
			// as false with an empty result.
			Console.WriteLine(e);
			plainText = string.Empty;
			return false;
		}	
	}
}
