using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Cipher shared with the server: requests, replies and the master-data bundles are encoded with
/// it. AES-256 in CBC mode with PKCS7 padding; the 32-byte key is the SHA-256 of the key string.
/// encode puts a fresh random 16-byte IV in front of the cipher text, and decode reads it back,
/// so the same input decodes to the same bytes every time.
/// </summary>
public class Mcrypt
{
	public const string ReqestCryptKey = "rD8SeKoqTqQBSOKRnYo0aALG0PjvJmCY";
	public const string ResponseCryptKey = "hQfQ6Xt1CYbUf4QE2fxP6pC5A3OuuPcB";
	public const string MasterDataCryptKey = "nivcuY1pJTmoNLmMAyk42LWS4CKELOb9";

	const int IV_SIZE = 16;

	public byte[] encode(byte[] data, string key)
	{
		using (Aes aes = CreateAes(key))
		{
			aes.GenerateIV();
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				byte[] body = encryptor.TransformFinalBlock(data, 0, data.Length);
				byte[] result = new byte[IV_SIZE + body.Length];
				Buffer.BlockCopy(aes.IV, 0, result, 0, IV_SIZE);
				Buffer.BlockCopy(body, 0, result, IV_SIZE, body.Length);
				return result;
			}
		}
	}

	/// <summary>
	/// Throws CryptographicException when the data was not encoded with this key.
	/// </summary>
	public byte[] decode(byte[] data, string key)
	{
		if (data == null || data.Length < IV_SIZE * 2)
		{
			throw new CryptographicException("Mcrypt : decode : data too short");
		}
		using (Aes aes = CreateAes(key))
		{
			byte[] iv = new byte[IV_SIZE];
			Buffer.BlockCopy(data, 0, iv, 0, IV_SIZE);
			aes.IV = iv;
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				return decryptor.TransformFinalBlock(data, IV_SIZE, data.Length - IV_SIZE);
			}
		}
	}

	static Aes CreateAes(string key)
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		using (SHA256 sha = SHA256.Create())
		{
			aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
		}
		return aes;
	}
}
