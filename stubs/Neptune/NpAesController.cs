// Stand-in for Neptune's NpAesController: encrypts short texts for the app's saved values with
// AES-256-CBC under this install's key (NpLocalDbController.createKey); the text is base64 of a
// random IV followed by the cipher text.
using System;
using System.Security.Cryptography;
using System.Text;

public static class NpAesController
{
	static byte[] Key
	{
		get { return SHA256.HashData(Encoding.UTF8.GetBytes(NpLocalDbController.createKey())); }
	}

	public static string EncryptRJ256(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text ?? string.Empty), aes.IV);
			byte[] result = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(result, 0);
			cipher.CopyTo(result, aes.IV.Length);
			return Convert.ToBase64String(result);
		}
	}

	/// <summary>The plain text, or an empty string for a text that this key didn't encrypt.</summary>
	public static string DecryptRJ256(string text)
	{
		if (string.IsNullOrEmpty(text)) return string.Empty;
		try
		{
			byte[] data = Convert.FromBase64String(text);
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				byte[] iv = data.AsSpan(0, 16).ToArray();
				return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16).ToArray(), iv));
			}
		}
		catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
		{
			return string.Empty;
		}
	}
}
