/*
 * Hashes UTF-8 text with SHA-512 and can render the 64-byte digest as hex.
 */
using System.Text;
using System.Security.Cryptography;

public sealed class CpSha512Hash
{
	public CpSha512Hash()
	{
		sha_ = SHA512.Create();
	}
	public string ComputeHash( string text, bool big )
	{
		byte[] hash = ComputeHash( text );
		// Two hex digits per byte give 128 characters; big selects uppercase.
		string format = big == true ? "X2" : "x2";
		StringBuilder builder = new StringBuilder();
		for( int i = 0; i != hash.Length; i++ )
		{
			builder.Append( hash[i].ToString( format ) );
		}
		return builder.ToString();
	}
	public byte[] ComputeHash( string text )
	{
		return sha_.ComputeHash( Encoding.UTF8.GetBytes( text ) );
	}
	private SHA512 sha_;
}
