/*
 * Keeps a list of LocalUserData records and stores it in PlayerPrefs as a count plus one string of
 * records joined by SaveDataMgr.s_cSepObj, whose character differs from the "," used inside each
 * record. LoadData checks both keys, clears the list, splits the string and rejects a count
 * mismatch before building each record.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * 端末ゲームセーブデータ：プレイヤーユーザ管理
 */
public class LocalUserMgr {
	public	const string KEY_USER_DATA_SIZE		= "ld_UserDataSize";
	public	const string KEY_USER_DATA_ARRAY	= "ld_UserDataArray";

	private List<LocalUserData>		m_oListUser;

	/// <summary>
	/// 初期化
	/// </summary>
	public	LocalUserMgr() {
		m_oListUser	= new List<LocalUserData>();
	}

	/// <summary>
	/// データの保存
	/// </summary>
	public	bool	SaveData() {
		int		nDataNum	= 0;
		string	strData		= string.Empty;

		// 配列数確定
		nDataNum		= m_oListUser.Count;

		// データ整形 #####################################
		foreach( LocalUserData item in m_oListUser ) {
			strData += item.GetDataString();
			strData += SaveDataMgr.s_cSepObj;
		}
		if( 0 < strData.Length ) {
			// Trims the single trailing separator, so records "x" and "y" are stored as "x@y".
			strData	= strData.Substring( 0, strData.Length - 1 );
		}

		// 保存 #####################################

		// 配列数
		PlayerPrefs.SetInt( KEY_USER_DATA_SIZE, nDataNum );
		// データ
		PlayerPrefs.SetString( KEY_USER_DATA_ARRAY, strData );

		return true;
	}

	/// <summary>
	/// データのロード
	/// </summary>
	public	bool	LoadData() {
		// 未保持
		if( !PlayerPrefs.HasKey( KEY_USER_DATA_SIZE ) ) {
			return false;
		}

		// 未保持
		if( !PlayerPrefs.HasKey( KEY_USER_DATA_ARRAY ) ) {
			return false;
		}

		m_oListUser.Clear();

		// データロード #####################################

		int				nDataNum		= PlayerPrefs.GetInt( KEY_USER_DATA_SIZE );
		string			strData			= PlayerPrefs.GetString( KEY_USER_DATA_ARRAY );

		// 破損した可能性がある
		string[]		aStrData		= strData.Split( SaveDataMgr.s_cSepObj.ToCharArray() );
		// Saving an empty list stores "", which splits into one piece, so that count of 0 fails
		// here with the list already cleared.
		if( nDataNum != aStrData.Length ) {
			return false;
		}

		// 設定
		for( int i = 0; i < nDataNum; i++ ) {
			// The constructor runs its full setup first; LoadDataString then overwrites only the
			// serialized fields.
			LocalUserData		userData	= new LocalUserData( string.Empty, 1 );
			// データ破損の可能性あり
			if( !userData.LoadDataString( aStrData[i] ) ) {
				return false;
			}
			m_oListUser.Add( userData );
		}

		return true;
	}

	/// <summary>
	/// ユーザ配列戻す
	/// </summary>
	public	List<LocalUserData>		GetUserList() {
		// Returns the live list, so changes a caller makes are what SaveData writes.
		return m_oListUser;
	}

}
