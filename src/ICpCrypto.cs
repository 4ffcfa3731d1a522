/// <summary>
/// @~English Interface of Encrypt / decrypt class.
/// </summary>
public interface ICpCrypto
{
	/// <summary>
	/// @~English Encrypts the byte array.
	/// </summary>
	/// <param name="data">@~English Data</param>
	/// <returns>
	/// @~English Encrypted data
	/// </returns>
	byte[] Encrypt(byte[] data);

	/// <summary>
	/// @~English Decryption processing of byte array.
	/// </summary>
	/// <param name="data">@~English Data</param>
	/// <returns>
	/// @~English Decrypted data
	/// </returns>
	byte[] Decrypt(byte[] data);

	/// <summary>
	/// @~English Encrypts the text.
	/// </summary>
	/// <param name="text">@~English Text</param>
	/// <returns>
	/// @~English Encrypted data
	/// </returns>
	byte[] EncryptText(string text);

	/// <summary>
	/// @~English Decrypts text data.
	/// </summary>
	/// <param name="data">@~English Data</param>
	/// <returns>
	/// @~English Decrypted data
	/// </returns>
	string DecryptText(byte[] data);
}
