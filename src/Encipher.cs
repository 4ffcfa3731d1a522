/*
 * Decrypts Base64 text encrypted with AES-128 in CBC mode with PKCS7 padding into a UTF-8 string,
 * using the key and IV fixed in the constants below.
 */
using System;
using System.IO;
using System.Security.Cryptography;

public class Encipher
{
	/// <summary>
	/// Used as UTF-8 bytes, so each must encode to exactly 16 bytes to fit the 128-bit sizes set in
	/// Decrypt.
	/// </summary>
	const string AesIV = @"YOUR_AES_IV_16BY";
	const string AesKey = @"YOUR_AES_KEY_16B";

	public Encipher()
	{
	}

	/// <summary>
	/// 復号
	/// </summary>
	/// <param name="cryptText">暗号化された文字列</param>
	/// <returns>復号された文字列</returns>
	public static string Decrypt( string cryptText )
	{
		var rijndael = new RijndaelManaged();
		rijndael.BlockSize = 128;
		rijndael.KeySize = 128;
		rijndael.Padding = PaddingMode.PKCS7;
		rijndael.Mode = CipherMode.CBC;
		rijndael.Key = System.Text.Encoding.UTF8.GetBytes( AesKey );
		rijndael.IV = System.Text.Encoding.UTF8.GetBytes( AesIV );

		var decryptor = rijndael.CreateDecryptor();

		var encryptedBytes = Convert.FromBase64String( cryptText );
		// The ciphertext length always suffices, since PKCS7 strips 1 to 16 bytes: 32 encrypted
		// bytes yield at most 31.
		var bytes = new Byte[encryptedBytes.Length];

		var mStream = new MemoryStream( encryptedBytes );
		var cStream = new CryptoStream( mStream, decryptor, CryptoStreamMode.Read );
		int length = cStream.Read( bytes, 0, bytes.Length );
		// .NET の CryptoStream は一度に全部を返さないことがあるので、終わりまで読む
		int read = length;
		while( read > 0 )
		{
			read = cStream.Read( bytes, length, bytes.Length - length );
			length += read;
		}
		cStream.Close();
		mStream.Close();

		return System.Text.Encoding.UTF8.GetString( bytes, 0, length );
	}
}
