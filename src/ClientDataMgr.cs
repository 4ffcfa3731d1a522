/*
 * Keeps the client's integer settings and flags in one static list of ClientDataItem entries keyed
 * by DATA_ID, and stores them in PlayerPrefs as a version, an item count and one string of item
 * data joined by SaveDataMgr.s_cSepObj. LoadAll rebuilds the list from those keys and then FixAll
 * adds defaults for any listed ID that is missing, while ResetAll applies the same defaults to an
 * empty list. The getters and setters search the list linearly by TargetId, and the setters append
 * an entry when none exists. SaveAll writes only when some item reports a change. A transfer code
 * and its limit are kept under separate keys, outside the item list.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * クライアント保持データ
 */
public class ClientDataMgr {
	/// <summary>
	/// Values of DATA_ID.START_UP_STATE.
	/// </summary>
	public enum START_UP_STATES
	{
		/// <summary>
		/// TITLE has the implicit value 0 and GAME 1, so reordering these members changes what each
		/// stored integer maps to.
		/// </summary>
		TITLE,
		GAME,
	}

	/// <summary>
	/// Written by SaveAll and compared by LoadAll0; raising it makes every earlier saved item list
	/// be rejected, so a load falls back to the defaults from FixAll.
	/// </summary>
	public const int DATA_VERSION = 99;

	/********************************************************/
	// CONST
	/********************************************************/

	// データバージョン
	private	const string	KEY_CLIENT_DATA_VERSION	= "cd_DataVersion";		// クライアントデータバージョン					(PerUser)
	/// <summary>
	/// Holds the item count; LoadAll0 rejects the data when it differs from the number of pieces
	/// the stored string splits into.
	/// </summary>
	private	const string	KEY_CLIENT_DATA_NUM		= "cd_DataNum";			// クライアントデータ配列サイズ					(PerUser)
	private	const string	KEY_CLIENT_DATA_ARRAY	= "cd_DataArray";		// クライアントデータ配列						(PerUser)

	// ゲーム引継ぎコード
	private	const string	KEY_CLIENT_DATA_TRANSFER_CODE	= "cd_TransferCode";	// ゲームデータ引継ぎコード
	/// <summary>
	/// Both transfer keys are removed by ClearAll, and also by LoadTransferInfo once the limit no
	/// longer passes the CalcTimeString check.
	/// </summary>
	private	const string	KEY_CLIENT_DATA_TRANSFER_LIMIT	= "cd_TransferLimit";	// ゲームデータ引継ぎコード発行制限


	// 追加Key
	public	const string	KEY_PER_USER_KEY		= "PerUserKey";

	public	const string	KEY_UUID				= "uuid";

	public	const string	KEY_LAST_LOGIN			= "LastLoginTime";				// 前回ログイン時間

	public	const string	KEY_TUTORIAL_CHECK_POINT	= "CheckPoint";				// チュートリアルのチェックポイント

	public	const string	KEY_EVENT_TOWER_HOW_TO	= "TowerForceHowTo";			// イベント塔TOPの操作方法表示状態

	public	const string	KEY_SOLO_TOWER_HOW_TO	= "SoloTowerForceHowTo";

	public	const string	KEY_CLOUD_BITFLAG		= "CloudBf";					// クラウド必要情報 対象ビット保存

	public	const string	KEY_DEV_API_ROOT_URL	= "DEV_API_ROOT_URL";			// デバック用 API_ROOT_URL 保存先

	public	const string	KEY_MESSAGE_FORCE_VER	= "MessageForceVer";			// 強制お知らせ確認済みバージョン

	public	const string	KEY_STAMINA_REFUND_VIEWFLG	= "StaminaRefundViewFlg";	// スタミナ返還表示フラグ

	public	const string	KEY_LOGIN_BONUS_COIN_USE_ALERTFLG	= "KEY_LOGIN_BONUS_COIN_USE_ALERTFLG" ;		// ログインボーナスコイン使用警告フラグ

	public const string   KEY_GOOGLE_AUTO_LOGIN = "GoogleAutoLogin";

	public const string KEY_DIVINE_PREVIOUS_MONSTERS = "DIVINE_PREVIOUS_MONSTERS";

	/// <summary>
	/// Each member's integer value is stored as an item's TargetId, so renumbering a member
	/// detaches entries saved under the old number, and a new member needs a value no other member
	/// uses.
	/// </summary>
	public enum DATA_ID {
		OPTION_BGM			= 10000,				//!< BGMボリューム
		OPTION_SE			= 10001,				//!< SEボリューム
		OPTION_ATTRIBUTE	= 10002,				//!< 属性
		OPTION_SKILL		= 10003,				//!< スキル
		PUSH_UPDATE			= 10004,				//!< プッシュ通知(お知らせ)
		PUSH_EVENT			= 10005,				//!< プッシュ通知(クエスト)
		PUSH_LIFE			= 10006,				//!< プッシュ通知(スタミナ)
		PUZZLE_SPEED		= 10007,
		PUSH_RECIEVE_FRIEND_REQUEST	= 10008,
		PUSH_RECIEVE_PROFILE_COMMENT	= 10009,
		IS_VIEW_COLLECTION	= 10010,

		IS_DROP_BOOST		= 10011,
		PUSH_MANA_WELL		= 10012,
		PUSH_BROTHER_MULTI_CALL	= 10013,
		PUSH_CHAMPIONSHIP	= 10014,
		PUSH_GLOBAL_ANNOUNCEMENT=10015,
		OTHER_GUILD_INVITE	= 10016,

		TUTORIAL_BATTLE_PIECE_POISON	= 20000,		//!< 戦闘チュートリアル用&フラグ 盤面 毒
		TUTORIAL_BATTLE_PIECE_PARALYSIS	= 20001,		//!< 戦闘チュートリアル用&フラグ 盤面 麻痺
		TUTORIAL_BATTLE_PIECE_BRAINWASHING	= 20002,		//!< 戦闘チュートリアル用&フラグ 盤面 洗脳
		TUTORIAL_BATTLE_CORE_ATTACK		= 20003,		//!< 戦闘チュートリアル用&フラグ コア 攻撃
		TUTORIAL_BATTLE_CORE_BARRIER	= 20004,		//!< 戦闘チュートリアル用&フラグ コア バリア
		TUTORIAL_BATTLE_CORE_HEAL		= 20005,		//!< 戦闘チュートリアル用&フラグ コア 自動回復
		TUTORIAL_LIFE_EMPTY_FIRSTIME	= 20006,		//!< スタミナ0時のチュートリアル用フラグ
		TUTORIAL_BATTLE_ATTACK_AREA 	= 20007,		//!< 攻撃範囲
		TUTORIAL_BATTLE_CORE_SILENCE 	= 20008,		//!< コア 強制終了
		TUTORIAL_BATTLE_AUTO_BUTTON  	= 20009,
		UTORIAL_BATTLE_CORE_COLOR_SEALED = 20010,		//!< 色封印
		UTORIAL_BATTLE_CORE_COLOR_CHANGE = 20011,		//!< 色変化
		TUTORIAL_BATTLE_WEATHER		 	= 20012,		//!< 天候
		TUTORIAL_BATTLE_AUTO_BUTTON_OFF	= 20013,
		TUTORIAL_BATTLE_GIMMICK_HELP 	= 20014,		//!< ギミックヘルプ
		TUTORIAL_BATTLE_FLOOR_GIMMICK_VOLCANO = 20015,		//!< 火山
		TUTORIAL_BATTLE_FLOOR_GIMMICK_WATER_FLOW = 20016,	//!< 水流
		TUTORIAL_BATTLE_FLOOR_GIMMICK_WIND_STORM = 20017,	//!< 風嵐
		TUTORIAL_BATTLE_FLOOR_GIMMICK_MIRROR = 20018,		//!< 鏡
		TUTORIAL_BATTLE_FLOOR_GIMMICK_CURSE = 20019,		//!< 呪い
		TUTORIAL_BATTLE_FLOOR_GIMMICK_MUSHROOM = 20020,		//!< キノコ
		TUTORIAL_BATTLE_FLOOR_GIMMICK_FAIRY = 20021,		//!< 妖精
		TUTORIAL_BATTLE_FLOOR_GIMMICK_BOOK = 20022,			//!< 本

		LATEST_NEW_FOR_INFORMATION	= 30000,			//!< お知らせ表示の確認済み日時
		LATEST_NEW_FOR_COMMENT		= 30001,			//!< プロフィールコメント表示の確認済み日時

		EVENT_ID			= 40000,				//!< 開催されていたイベントID

		WORLD_ENTERED		= 50000,				//!< 各ワールドマップ突入カウント

		SYSTEM_AGREEMENT 	= 90000,				//!< システム同意事項

		API_PROFILE_COMMENT_DONE = 90001,			//!< プロフィールコメントAPI実行済み
		API_LEADER_MONSTER_DONE  = 90002,			//!< リーダーモンスター変更API実行済み

		START_UP_STATE		= 90003,			//!< 起動状態
		START_UP_STATE_COUNT  = 90004,
		AGE_VERIFICATION	= 90005,			// 年齢認証

		OPTION_PERFORMANCE  = 90006,			//!< 演出カット

		FIRST_DOWNLOAD_COMPLETE = 90007,		// 初回DL完了済み
		REVIEW_REQUESTED	= 90008,
		RETRY_GACHA_FIXED	= 90009,
		IS_LOBI_REC			= 90010,
		IS_LOBI_MIC			= 90011,
		IS_BATTLE_AREAN_OPEN_EFFECT	= 90012,			// アリーナ開放演出
		AREENA_END_TIME				= 90013,			// アリーナ終了タイミング
		SEED_EVENT_OPEN_TIME		= 90014,
		ANDROID_PUSH_VERIFICATION	= 90015,
		RETWEET_SUCCESS_ID			= 90016,
		IS_USE_TOWER_ITEM			= 90017,
		TOWER_FEVER_COUNT			= 90018,
		DIVINE_PALACE_BEFORE_TROPHIES = 90019,
		DIVINE_PALACE_SEEN_HOWTO  = 90020,
		DIVINE_PALACE_PREVIOUS_SERIES_REWARD = 90021,
		PREVIOUS_DEFEATED_BOSS = 90022,
		DIVINE_PALACE_HAS_SERIES_REWARD = 90023,
		GARGOYLE_RANKING_TUTORIAL = 90024,
		ANNIVERSARY_BEFORE_FIRST_DOWNLOAD = 90025,
		MOVIE_GACHA_BEFORE_FIRST_DOWNLOAD = 90026,
		OPTION_SAFEMODE = 90027,
	}

	/********************************************************/
	// STATIC MEMBER
	/********************************************************/
	private	static	int		s_nVerData	= 0;						// バージョンデータ

	/********************************************************/
	// STATIC DATA
	/********************************************************/
	// 保持データ
	private	static	List<ClientDataItem>		s_oListClientData	= new List<ClientDataItem>();


	/********************************************************/
	// STATIC ACCESSOR
	/********************************************************/

	/// <summary>
	/// 変更検知
	/// </summary>
	public	static	bool	CheckModified() {
		// Stops at the first modified item; an empty list gives false.
		foreach( ClientDataItem item in s_oListClientData ) {
			if( item.IsModified ) {
				return true;					// 変更箇所あり
			}
		}
		return false;							// 変更箇所なし
	}

	/// <summary>
	/// 保存
	/// </summary>
	public	static	bool	SaveAll() {
		// 変更箇所がなければ、保存しない
		if( !CheckModified() ) {
			// Nothing has changed since the last save or load, so the stored keys are left as they
			// are and success is reported.
			return true;
		}

		// バージョン保存
		PlayerPrefs.SetInt( KEY_CLIENT_DATA_VERSION, DATA_VERSION );

		int			nDataNum		= 0;
		string		strStorageData	= string.Empty;
		{
			// 配列数確定
			nDataNum	= s_oListClientData.Count;

			// データ整形 #####################################
			foreach( ClientDataItem item in s_oListClientData ) {
				// Each item string is followed by the object separator, so items "a" and "b" give
				// "a@b@" before trimming.
				strStorageData += item.GetDataString();
				strStorageData += SaveDataMgr.s_cSepObj;
				// Modification flags are cleared while the string is built, before the PlayerPrefs
				// writes below.
				item.ClearModified();
			}
			if( 0 < strStorageData.Length ) {
				// Drops exactly one character, the trailing separator, so "a@b@" becomes "a@b";
				// this matches the one-character separator. An item string that itself contains
				// that character would split into extra pieces and fail the count check on load.
				strStorageData	= strStorageData.Substring( 0, strStorageData.Length - 1 );
		}
		}

		// 保存 #####################################

		// 配列数
		PlayerPrefs.SetInt( KEY_CLIENT_DATA_NUM, nDataNum );
		// データ
		PlayerPrefs.SetString( KEY_CLIENT_DATA_ARRAY, strStorageData );

		return true;
	}

	/// <summary>
	/// ロード
	/// </summary>
	public	static	bool	LoadAll() {
		bool Return = LoadAll0();
		// FixAll runs even when loading fails, so every ID it lists is present afterwards; the
		// return value only reports whether the saved list was read.
		FixAll();
		return Return;
	}
	/// <summary>
	/// Returns false without touching the list while a key is missing or the version differs; once
	/// the list is cleared, a later failure keeps the items parsed so far.
	/// </summary>
	static	private	bool	LoadAll0() {
		// 未保持
		if( !PlayerPrefs.HasKey( KEY_CLIENT_DATA_VERSION ) ) {
			return false;
		}

		// 未保持
		if( !PlayerPrefs.HasKey( KEY_CLIENT_DATA_NUM ) ) {
			return false;
		}

		// 未保持
		if( !PlayerPrefs.HasKey( KEY_CLIENT_DATA_ARRAY ) ) {
			return false;
		}

		int			dataVersion		= PlayerPrefs.GetInt( KEY_CLIENT_DATA_VERSION );
		// 異なるバージョンなので、保持しない
		if( dataVersion != DATA_VERSION ) {
			return false;
		}

		// Cleared only after the version check, so an outdated save leaves the items already in
		// memory.
		s_oListClientData.Clear();

		// データロード #####################################

		int				nDataNum		= PlayerPrefs.GetInt( KEY_CLIENT_DATA_NUM );
		string			strData			= PlayerPrefs.GetString( KEY_CLIENT_DATA_ARRAY );

		// 破損した可能性がある
		string[]		aStrData		= strData.Split( SaveDataMgr.s_cSepObj.ToCharArray() );
		// An empty stored string still splits into one empty piece, so a saved count of 0 never
		// matches; a count of 2 needs exactly one separator, as in "a@b".
		if( nDataNum != aStrData.Length ) {
			return false;
		}

		// 設定
		for( int i = 0; i < nDataNum; i++ ) {
			// Items are added in stored order; a piece that ClientDataItem cannot read stops the
			// loop and returns false.
			ClientDataItem		oInfo	= new ClientDataItem();
			// データ破損の可能性あり
			if( !oInfo.LoadDataString( aStrData[i] ) ) {
				return false;
			}
			s_oListClientData.Add( oInfo );
		}

		return true;
	}

	/// <summary>
	/// クリア
	/// </summary>
	public	static	void	ResetAll() {
		// Discards the in-memory items without touching PlayerPrefs; FixAll then recreates only
		// the IDs it lists, so every other ID reads as absent.
		s_oListClientData.Clear();
		FixAll();
	}

	/// <summary>
	/// FIX
	/// </summary>
	static	private	void	FixAll() {
		// デフォルト値設定
		SetDefaultIfNotExist( DATA_ID.OPTION_BGM, 100 );					// BGMボリューム
		// Only an ID that is already present is skipped, so a loaded value wins over these
		// defaults; after ResetAll, GetClientData(OPTION_SE) returns 100.
		SetDefaultIfNotExist( DATA_ID.OPTION_SE, 100 );						// SEボリューム
		// Bool defaults go through the bool overload and are stored as 1 or 0.
		SetDefaultIfNotExist( DATA_ID.OPTION_ATTRIBUTE, true );				// 属性
		SetDefaultIfNotExist( DATA_ID.OPTION_SKILL, true );					// スキル
		SetDefaultIfNotExist( DATA_ID.OPTION_PERFORMANCE, 4 );				// 演出カット
		SetDefaultIfNotExist( DATA_ID.PUSH_UPDATE, true );					// プッシュ通知(お知らせ)
		SetDefaultIfNotExist( DATA_ID.PUSH_EVENT, true );					// プッシュ通知(クエスト)
		SetDefaultIfNotExist( DATA_ID.PUSH_LIFE, true );					// プッシュ通知(スタミナ)
		SetDefaultIfNotExist( DATA_ID.PUSH_MANA_WELL, true );				// プッシュ通知(マナの泉)
		SetDefaultIfNotExist( DATA_ID.PUSH_BROTHER_MULTI_CALL, true );		// プッシュ通知(マルチ救援要請)
		SetDefaultIfNotExist( DATA_ID.PUSH_CHAMPIONSHIP, true );			// プッシュ通知(闘技大会)
		SetDefaultIfNotExist( DATA_ID.PUSH_GLOBAL_ANNOUNCEMENT, true );		// プッシュ通知(GLOBAL)
		SetDefaultIfNotExist( DATA_ID.OTHER_GUILD_INVITE, true );			// 他ギルドからの勧誘
		SetDefaultIfNotExist( DATA_ID.PUZZLE_SPEED, 1 );					// パズル速度
		SetDefaultIfNotExist( DATA_ID.PUSH_RECIEVE_FRIEND_REQUEST, false );	// 友達申請受信の通知
		SetDefaultIfNotExist( DATA_ID.PUSH_RECIEVE_PROFILE_COMMENT, true );	// プロフィールコメント受信の通知

		SetDefaultIfNotExist( DATA_ID.IS_DROP_BOOST, false );				// ドロップブースト ON:true OFF:false

		// チュートリアル戦
		SetDefaultIfNotExist( DATA_ID.TUTORIAL_BATTLE_PIECE_POISON,			false );	// 盤面チュートリアル 毒
		SetDefaultIfNotExist( DATA_ID.TUTORIAL_BATTLE_PIECE_PARALYSIS,		false );	// 盤面チュートリアル 麻痺
		SetDefaultIfNotExist( DATA_ID.TUTORIAL_BATTLE_PIECE_BRAINWASHING,	false );	// 盤面チュートリアル 洗脳
		SetDefaultIfNotExist( DATA_ID.TUTORIAL_BATTLE_CORE_ATTACK,			false );	// コアチュートリアル 攻撃
		SetDefaultIfNotExist( DATA_ID.TUTORIAL_BATTLE_CORE_BARRIER,			false );	// コアチュートリアル バリア
		SetDefaultIfNotExist( DATA_ID.TUTORIAL_BATTLE_CORE_HEAL,			false );	// コアチュートリアル 自動回復
		SetDefaultIfNotExist( DATA_ID.TUTORIAL_BATTLE_CORE_SILENCE,			false );	// コアチュートリアル 強制終了

		// IDs with no line here, such as START_UP_STATE, stay absent until they are set, so reads
		// return the caller's default.
		SetDefaultIfNotExist( DATA_ID.EVENT_ID,								0 );		// イベント情報
		SetDefaultIfNotExist( DATA_ID.LATEST_NEW_FOR_INFORMATION,   0);					// お知らせ確認時間
		SetDefaultIfNotExist( DATA_ID.LATEST_NEW_FOR_COMMENT,   	0);					// プロフィール用メッセージ確認時間

		SetDefaultIfNotExist( DATA_ID.SYSTEM_AGREEMENT,   	    false);					// システム同意

		SetDefaultIfNotExist( DATA_ID.API_PROFILE_COMMENT_DONE,	false );				// プロフィールコメントAPI完了フラグ
		SetDefaultIfNotExist( DATA_ID.API_LEADER_MONSTER_DONE,	false );				// リーダー変更API完了フラグ
	
	}


	/// <summary>
	/// クライアント情報初期値設定
	/// </summary>
	static	private	void	SetDefaultIfNotExist( DATA_ID dataId, int val ) {
		// The first match ends the search, so an ID already present, whether loaded or set
		// earlier, keeps its value.
		foreach( ClientDataItem oInfo in s_oListClientData ) {
			// 存在する
			if( oInfo.TargetId == (int)dataId ) {
				return;
			}
		}

		// 指定IDのデータが存在しない場合は、初期値で作成する
		ClientDataItem	oNewInfo	= new ClientDataItem();
		oNewInfo.TargetId	= (int)dataId;
		oNewInfo.SetVal( val );
		s_oListClientData.Add( oNewInfo );
	}
	/// <summary>
	/// クライアント情報初期値設定
	/// </summary>
	static	public	void	SetDefaultIfNotExist( DATA_ID dataId, bool flag ) {
		// Public bool form of the private int overload: true is stored as 1, false as 0.
		SetDefaultIfNotExist( dataId, flag ? 1 : 0 );
	}

	/// <summary>
	/// クライアント情報取得
	/// </summary>
	static	public	int		GetClientData( DATA_ID dataId, int defaultValue = 0 ) {
		// A missing ID returns defaultValue without adding an entry, so repeated reads never
		// create items.
		foreach( ClientDataItem oInfo in s_oListClientData ) {
			// 存在する
			if( oInfo.TargetId == (int)dataId ) {
				return oInfo.GetVal();
			}
		}

		// 存在しないので、初期値を返す
		return defaultValue;
	}

	/// <summary>
	/// クライアント情報設定
	/// </summary>
	static	public	bool	SetClientData( DATA_ID dataId, int val ) {
		foreach( ClientDataItem oInfo in s_oListClientData ) {
			// 存在する
			if( oInfo.TargetId == (int)dataId ) {
				// For an existing ID the result is whatever SetVal reports; a new ID always
				// returns true.
				return oInfo.SetVal( val );
			}
		}

		// 指定IDのデータが存在しない場合は、初期値で作成する
		ClientDataItem	oNewInfo	= new ClientDataItem();
		oNewInfo.TargetId	= (int)dataId;
		oNewInfo.SetVal( val );
		s_oListClientData.Add( oNewInfo );

		return true;
	}

	/// <summary>
	/// クライアント情報取得ヘルパー
	/// </summary>
	static	public	bool	CheckClientFlag( DATA_ID dataId ) {
		foreach( ClientDataItem oInfo in s_oListClientData ) {
			// 存在する
			if( oInfo.TargetId == (int)dataId ) {
				// Any nonzero value counts as set, so 4 reads as true; a missing ID reads as
				// false.
				return oInfo.GetVal() != 0;
			}
		}

		// 存在しないので、初期値を返す
		return false;
	}

	/// <summary>
	/// クライアント情報設定ヘルパー
	/// </summary>
	static	public	bool	SetClientFlag( DATA_ID dataId, bool flag ) {
		foreach( ClientDataItem oInfo in s_oListClientData ) {
			// 存在する
			if( oInfo.TargetId == (int)dataId ) {
				// Stores the flag as 1 or 0, the same encoding that CheckClientFlag and the bool
				// default overload use.
				return oInfo.SetVal( flag ? 1 : 0 );
			}
		}

		// 指定IDのデータが存在しない場合は、初期値で作成する
		ClientDataItem	oNewInfo	= new ClientDataItem();
		oNewInfo.TargetId	= (int)dataId;
		oNewInfo.SetVal( flag ? 1 : 0 );
		s_oListClientData.Add( oNewInfo );

		return true;
	}


	/// <summary>
	/// 保存データをクリア
	/// </summary>
	static	public	void	ClearAll() {
		// Deletes every key this class writes, then ResetAll rebuilds the defaults in memory;
		// nothing is written back to PlayerPrefs here.
		PlayerPrefs.DeleteKey( KEY_CLIENT_DATA_VERSION );
		PlayerPrefs.DeleteKey( KEY_CLIENT_DATA_NUM );
		PlayerPrefs.DeleteKey( KEY_CLIENT_DATA_ARRAY );
		PlayerPrefs.DeleteKey( KEY_CLIENT_DATA_TRANSFER_CODE );
		PlayerPrefs.DeleteKey( KEY_CLIENT_DATA_TRANSFER_LIMIT );
		ResetAll();
	}


	/// <summary>
	/// 保持している引継ぎ情報の保存
	/// </summary>
	static	public	bool	SaveTransferInfo( string code, string limit ) {
		// A null or empty code or limit leaves any stored transfer info unchanged and returns
		// false.
		if( null == code
		||        0 >= code.Length ) {
			return false;
		}
		if( null == limit
		||        0 >= limit.Length ) {
			return false;
		}
		
		PlayerPrefs.SetString( KEY_CLIENT_DATA_TRANSFER_CODE, code );
		PlayerPrefs.SetString( KEY_CLIENT_DATA_TRANSFER_LIMIT, limit );
		return true;
	}
	/// <summary>
	/// 保持している引継ぎ情報取得
	/// </summary>
	static	public	bool	LoadTransferInfo( out string code, out string limit ) {
		// PlayerPrefs.GetString yields an empty string for a missing key, so with nothing stored
		// the limit passed to the check is empty.
		code	= PlayerPrefs.GetString( KEY_CLIENT_DATA_TRANSFER_CODE );
		limit	= PlayerPrefs.GetString( KEY_CLIENT_DATA_TRANSFER_LIMIT );

		// 発行可能の場合のみ、取得した情報を返す
		if( CalcTimeString.IsBefore( limit ) ) {
			// When IsBefore accepts the limit, both stored strings are returned as read.
			return true;
		}

		// 発行できない場合は、保存していた引継ぎ情報を削除する
		code	= string.Empty;
		limit	= string.Empty;
		// Otherwise both outputs are emptied and the stored pair is deleted, so a later call finds
		// nothing.
		PlayerPrefs.DeleteKey( KEY_CLIENT_DATA_TRANSFER_CODE );
		PlayerPrefs.DeleteKey( KEY_CLIENT_DATA_TRANSFER_LIMIT );

		return false;
	}


}
