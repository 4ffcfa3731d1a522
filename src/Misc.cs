/*
 * Static text and array helpers: copying int arrays, turning "|" markers into line breaks,
 * replacing brace markers with NGUI or TextMesh colour tags, inserting thousands separators and
 * swapping JSON-breaking characters for full-width ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Misc
{
	private const int TEXT_TYPE_NGUI = 0;
	private const int TEXT_TYPE_TEXT_MESH = 1;

	private static string s_oStrColorChangeStart = "{";
	private static string s_oStrColorChangeEnd = "}";
	
	private static string s_oStrReturnCode = "\n";
	private static string s_oStrReturnKeyWord = "|";
	private static string s_oStrReturnkeyWordW = "｜";

	private static Dictionary<string/*encode*/, string/*decode*/> s_oDictEncodeList = new Dictionary<string, string> {
		{ "\"", "”" },
		{ "\\", "＼" }
	};


	/// <summary>
	/// Copies element by element into a new array; a null argument throws.
	/// </summary>
	public static int[] DuplicateData( int[] aData )
	{
		int[] aNewData = new int[aData.Length];
		for( int i=0; i<aData.Length; i++ )
		{
			aNewData[i] = aData[i];
		}
		
		return aNewData;
	}
	/// <summary>
	/// Deep copy: each inner array is copied too, so later edits on either side do not reach the
	/// other; a null inner array throws.
	/// </summary>
	public static int[][] DuplicateData( int[][] aaData )
	{
		int[][] aaNewData = new int[aaData.Length][];
		for( int i=0; i<aaData.Length; i++ )
		{
			aaNewData[i] = DuplicateData( aaData[i] );
		}
		
		return aaNewData;
	}


	public static string AdjustReturnKeyWord( string str )
	{
		// Existing newlines are removed first so that only the markers produce breaks; "A|B\nC"
		// becomes "A", a newline, then "BC".
		str = str.Replace( s_oStrReturnCode, string.Empty );
		
		str = str.Replace( s_oStrReturnKeyWord, s_oStrReturnCode );
		str = str.Replace( s_oStrReturnkeyWordW, s_oStrReturnCode );
		
		return str;
	}

	public static string DecodeUnicode( string str )
	{
		//文末に\が来ると、エスケープ処理失敗する。
		return Regex.Unescape( str );
	}

	/// <summary>
	/// An unknown type leaves both tags empty, so the braces are simply removed. With NGUI and
	/// "FF0000", "Get {3} more" becomes "Get [FF0000]3[-] more".
	/// </summary>
	public static string AdjustKeywardColor( string str, int type, string color )
	{
		string strColorChangeStart = string.Empty;
		string strColorChangeEnd = string.Empty;
		switch( type )
		{
		case TEXT_TYPE_NGUI:
			{
				strColorChangeStart = "[" + color + "]";
				strColorChangeEnd = "[-]";

			}break;
		case Misc.TEXT_TYPE_TEXT_MESH:
			{
				strColorChangeStart = "<color=#" + color + ">";
				strColorChangeEnd = "</color>";

			}break;
		}

		str = str.Replace( s_oStrColorChangeStart, strColorChangeStart );
		str = str.Replace( s_oStrColorChangeEnd, strColorChangeEnd );

		return str;
	}
	

	public static string AdjustKeywardColorForNgui( string str, string color = "FF0000" )
	{
		return AdjustKeywardColor( str, TEXT_TYPE_NGUI, color );
	}

	public static string AdjustKeywardColorForTextMesh( string str, string color = "FF0000" )
	{
		return AdjustKeywardColor( str, TEXT_TYPE_TEXT_MESH, color );
	}


	/// <summary>
	/// Scans from the right counting consecutive digits; a fourth digit in a run gets a comma
	/// before it and restarts the count at 1, while any other character resets it. "1234567"
	/// becomes "1,234,567".
	/// </summary>
	public static string AdjustCommaForNumberString( string str )
	{
		string strWork = string.Empty;
		int cntForComma = 0;

		char[] chars = str.ToCharArray();
		for( int i=chars.Length - 1; i>=0; i-- )
		{
			if( chars[i] >= '0' && chars[i] <= '9' )
			{
				if( cntForComma >= 3 )
				{
					strWork = "," + strWork;

					cntForComma = 1;
				}
				else
				{
					cntForComma++;
				}
			}
			else
			{
				cntForComma = 0;
			}

			strWork = chars[i] + strWork;
		}

		return strWork;
	}

	/// <summary>
	/// Replaces the double quote and backslash with full-width forms so the text can sit inside a
	/// JSON string literal.
	/// </summary>
	public static string EncodeForJsonString( string str )
	{
		foreach( KeyValuePair<string, string> e in s_oDictEncodeList ) {
			str = str.Replace( e.Key, e.Value );
		}
		return str;
	}
	public static string DecodeForJsonString( string str )
	{
		return str;
	}

}
