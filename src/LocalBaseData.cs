/*
 * Base for records serialized as one string of values, each followed by m_cSepVal. A writer calls
 * ResetWork and then the PushData overloads in a fixed order; a reader calls SetStringData and
 * then pops in that same order, advancing the cursor m_nCurVal. Arrays are written as their length
 * followed by their elements. Every new object takes the next ID from a static counter shared by
 * all subclasses.
 */
using System.Globalization;

/*
 * ローカルセーブデータ基盤
 */
public class LocalBaseData {
	// 一意のIDを割り振る
	protected	static	int		s_nUniqueId	= 10000;

	protected	string	m_cSepVal		= SaveDataMgr.s_cSepVal;

	protected	int			m_nCurVal;
	protected	string		m_oStrData;
	protected	string[]	m_oaStrValue;

	public	int		m_nId;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public	LocalBaseData() {
		// The first object created gets 10000, the next 10001.
		m_nId	= s_nUniqueId++;

		ResetWork();
	}

	/// <summary>
	/// セパレータ文字を設定
	/// </summary>
	public	void	SetSepVal( string sep ) {
		m_cSepVal = sep;
	}

	/// <summary>
	/// データからロード
	/// </summary>
	public	virtual	bool	LoadDataString( string strData ) {
		return false;
	}

	/// <summary>
	/// データへ変換
	/// </summary>
	public	virtual	string	GetDataString() {
		return string.Empty;
	}


	protected void	ResetWork() {
		m_nCurVal		= 0;
		m_oStrData		= string.Empty;
		m_oaStrValue	= new string[0];
	}

	protected void		SetStringData( string strData ) {
		m_nCurVal = 0;
		m_oaStrValue = strData.Split( m_cSepVal.ToCharArray() );
	}

	protected void		PushData( bool flag ) {
		// Every value ends with the separator, so PushData(3) then PushData(true) gives "3,1,"; on
		// Split the trailing separator yields one extra empty piece that the pops never reach.
		m_oStrData += ( flag ? 1 : 0 ) + m_cSepVal;
	}
	protected void		PushData( int val ) {
		m_oStrData += val + m_cSepVal;
	}
	protected void		PushData( float val ) {
		// Invariant culture writes 1.5 as "1.5"; a comma decimal would collide with the default
		// "," separator.
		m_oStrData += val.ToString( CultureInfo.InvariantCulture ) + m_cSepVal;
	}
	protected void		PushData( string str ) {
		if( null != str ) {
			m_oStrData += str + m_cSepVal;
		}
		else {
			// Null is written as an empty value, so it reads back as an empty string, not null.
			m_oStrData += string.Empty + m_cSepVal;
		}
	}
	protected void		PushData( int[] aVal ) {
		if( null != aVal ) {
			PushData( aVal.Length );
			for( int i = 0; i < aVal.Length; i++ ) {
				PushData( aVal[i] );
			}
		}
		else {
			PushData( 0 );
		}
	}
	/// <summary>
	/// Writes the outer length and then each inner array with its own length: {{1,2},{}} gives
	/// "2,2,1,2,0,".
	/// </summary>
	protected void		PushData( int[][] aaVal ) {
		if( null != aaVal ) {
			PushData( aaVal.Length );
			for( int i = 0; i < aaVal.Length; i++ ) {
				PushData( aaVal[i] );
			}
		}
		else {
			PushData( 0 );
		}
	}
	protected void		PushData( string[] aStr ) {
		if( null != aStr ) {
			PushData( aStr.Length );
			for( int i = 0; i < aStr.Length; i++ ) {
				PushData( aStr[i] );
			}
		}
		else {
			PushData( 0 );
		}
	}

	protected int		PopInt() {
		string		str = m_oaStrValue[m_nCurVal++];
		// int.Parse throws on a non-integer piece, and popping past the last piece throws on the
		// array index.
		return int.Parse( str );
	}
	protected float		PopFloat() {
		string		str = m_oaStrValue[m_nCurVal++];
		return float.Parse( str, CultureInfo.InvariantCulture );
	}
	protected string	PopString() {
		return m_oaStrValue[m_nCurVal++];
	}
	/// <summary>
	/// Reads the length written by PushData(int[]) and then that many ints.
	/// </summary>
	protected int[]		PopIntArray() {
		int nNum = PopInt();
		int[] aReturn = new int[nNum];
		for( int i = 0; i < nNum; i++ ) {
			aReturn[i] = PopInt();
		}
		return aReturn;
	}
	protected string[]	PopStringArray() {
		int nNum = PopInt();
		string[] aReturn = new string[nNum];
		for( int i = 0; i < nNum; i++ ) {
			aReturn[i] = PopString();
		}
		return aReturn;
	}
}
