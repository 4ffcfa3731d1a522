/*
 * Wraps AES in CBC mode with PKCS7 padding, deriving both key and IV from a password and salt
 * through PBKDF2, and converts UTF-8 text to ciphertext and back. The parameterless constructor
 * builds those inputs from device values, so its output decrypts only where the same values come
 * back.
 */
using System.Text;
using System.Security.Cryptography;

public sealed class CpAesCrypto : ICpCrypto
{
	public const int kDefaultAesKeyLength = 256;
	public CpAesCrypto( string password, string salt, int iteration, int key_length )
	{
		InitAesManaged( password, salt, iteration, key_length );
	}
	public CpAesCrypto()
	{
		CpSha512Hash hash = new CpSha512Hash();
		string password = hash.ComputeHash( NpDeviceInfoController.GetGuid() + UnityEngine.SystemInfo.deviceName, false );
		string salt = hash.ComputeHash( NpDeviceInfoController.GetGuid() + UnityEngine.SystemInfo.graphicsDeviceName, false );
		// Example: 4 processors give 4 * 2500 + 5000 = 15000 iterations; a different processor
		// count yields a different key.
		int iteration = UnityEngine.SystemInfo.processorCount * 2500 + 5000;
		InitAesManaged( password, salt, iteration, kDefaultAesKeyLength );
	}
	public byte[] Encrypt( byte[] data )
	{
		return aes_managed_.CreateEncryptor().TransformFinalBlock( data, 0, data.Length );
	}
	public byte[] Decrypt( byte[] data )
	{
		return aes_managed_.CreateDecryptor().TransformFinalBlock( data, 0, data.Length );
	}
	public byte[] EncryptText( string text )
	{
		return Encrypt( Encoding.UTF8.GetBytes( text ) );
	}
	public string DecryptText( byte[] data )
	{
		return Encoding.UTF8.GetString( Decrypt( data ) );
	}
	private void InitAesManaged( string password, string salt, int iteration, int key_length )
	{
		aes_managed_ = new AesManaged();
		aes_managed_.Mode = CipherMode.CBC;
		aes_managed_.Padding = PaddingMode.PKCS7;
		aes_managed_.KeySize = key_length;
		aes_managed_.BlockSize = 128;

		Rfc2898DeriveBytes deriver =
			new Rfc2898DeriveBytes( password, Encoding.UTF8.GetBytes( salt ), iteration );
		aes_managed_.Key = deriver.GetBytes( aes_managed_.KeySize / 8 );
		// Reset restarts the derived stream before the IV is taken; removing it changes the IV,
		// and data encrypted earlier no longer decrypts.
		deriver.Reset();
		aes_managed_.IV = deriver.GetBytes( aes_managed_.BlockSize / 8 );
	}
	private AesManaged aes_managed_;
}
