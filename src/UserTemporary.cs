/*
 * Holds transient per-session values that screens and network handlers pass to one another through
 * public fields. These include power-up results, party number lists, PvP and friend-shake ids,
 * profile targets, the tutorial step and master-data and asset-bundle version state. The
 * constructor calls Clear, which resets most of these and calls ClearVersionError so that both
 * version groups are reset as well. The version part follows a set-then-check cycle: a
 * Set*VersionError call raises a flag and records a version, CheckErrorForUpdateScene reports
 * whether either flag is up, and the Clear* methods lower them again.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザーの一時データ
/// </summary>
public class UserTemporary{
	
	//	モンスター強化
	public response_MONSTER_POWER_UP		m_nPowerUpResult;
	/// <summary>
	/// Clear does not reset this field, m_SocketTimeData, m_nWorldDungeonBattleFloorReached or
	/// m_saveMailAddressResult, so their values persist across a Clear call.
	/// </summary>
	public string							m_sSocketUrl			= "";
	public bool								m_bIsUserPartyCostOver;
	public int								m_nUserMonsterIdAfterFusion	= 0;
	
	//	Compass
	public string							m_oStrCompassSupoortUrl	= "";
	
	public SocketTimeData					m_SocketTimeData;		//	SocketTime
	
	//  Monster
	public int[]                            m_naMonsterPartyNos;
	/// <summary>
	/// Clear sets this to null along with m_naMonsterPartyNos, so readers see null until both are
	/// assigned again.
	/// </summary>
	public int[][]                          m_naaMonsterPartys;
	public int                              m_nMonsterPartyDefaultNo            = 0;

	//  Monster
	public int[]                            m_naMonsterEndlessPartyNos;
	public int[][]                          m_naaMonsterEndlessPartys;

	//  Monster
	public int[]                            m_naMonsterColosseumPartyNos;

	/// <summary>
	/// Reset to 0 by both ClearAssetBundleVersionError and ClearAssetBundleError.
	/// </summary>
	public int                              DownloadBarCount{get;set;}					// ゲーム中にダウンロードしているものを見せる

	public int								m_nWorldRewardStarNum									= 0;
	public int								m_nWorldDungeonBattleFloorReached;//ワールドダンジョンの中from battleMainで使用

	
	//  PVP
	public bool                             m_bPvpSearchFriend                  = false;
	public int                              m_nPvpSearchId                      = 0;
	public int                              m_nPvpUserId                        = 0;
	public int								m_nPvpHistoryId						= 0;
	
	public int                              m_nFriendResponseType               = 0;
	public int                              m_nFriendShakeId                    = 0;
	public int                              m_nColosseumResponseType				  = 0;
	public int                              m_nColosseumShakeId						  = 0;
	public int								m_nShakeMonsterShakeId              = 0;
	public int                              m_nProfileTargetUserId              = 0;
	public int                              m_nProfileFavoriteSetUpdateType     = 0;
	public int                              m_nProfileFavoriteMonsterId         = 0;
	public bool                             m_bProfilePlayerAsOther             = false;             
	
	//  TUTORIAL
	public int                              m_nTutorialStep                     = 0;

	//  VERSION
	public bool                             m_bMasterDataVersionError           = false;
	public bool                             m_bAssetBundleVersionError          = false;
	public int                              m_nMasterDataVersion                = 0;
	public int                              m_nAssetBundleVersion               = 0;

	/// <summary>
	/// The two dictionaries and the two current-info references are set to null by the matching
	/// Clear*VersionError method, and the asset-bundle pair is also cleared by
	/// ClearAssetBundleError.
	/// </summary>
	public Dictionary<string, MasterDataVersionInfo >  m_oDictMasterDataInfo;
	public Dictionary<string, AssetBundleVersionInfo > m_oDictAssetBundleInfo;
	public MasterDataVersionInfo                       m_oCurMasterDataVersionInfo;
	public AssetBundleVersionInfo                      m_oCurAssetBundleVersionInfo;

	//  AddressBook
	public int                              m_saveMailAddressResult;

	/// <summary> コンストラクタ </summary>
	public UserTemporary()
	{
		// Running Clear here puts every field it covers at its reset value, whether or not the
		// declaration has an initializer.
		Clear();
	}

	/// <summary> クリア </summary>
	public void Clear()
	{
		m_nPowerUpResult               = null;
		m_bIsUserPartyCostOver         = false;
		m_nUserMonsterIdAfterFusion	   = 0;
		m_oStrCompassSupoortUrl		   = "";

		// バトル用パーティー情報
		m_naMonsterPartyNos            = null;
		m_naaMonsterPartys             = null;

		// 無限ダンジョンバトル用パーティー情報
		m_naMonsterEndlessPartyNos     = null;
		m_naaMonsterEndlessPartys      = null;

		// コロシアムバトル用パーティー情報
		m_naMonsterColosseumPartyNos   = null;

		// バトル用パーティー番号
		m_nMonsterPartyDefaultNo       = 0;
		m_nWorldRewardStarNum		   = 0;

		// PVP
		m_bPvpSearchFriend     = false;
		m_nPvpSearchId         = 0;
		m_nPvpUserId           = 0;
		m_nPvpHistoryId	       = 0;
		m_nFriendResponseType  = 0;
		m_nFriendShakeId       = 0;
		m_nShakeMonsterShakeId = 0;
		m_nProfileTargetUserId = 0;
		m_nProfileFavoriteSetUpdateType = 0;
		m_nProfileFavoriteMonsterId     = 0;
		m_bProfilePlayerAsOther 		= false;
		// TUTORIAL
		// メインから飛んできた時以外は０にする.UIReleaseGuideから飛んできた時はUIReleaseGuideが初期化をかける
		m_nTutorialStep = 0;
		//VsColosseum
		m_nColosseumShakeId             = 0;
		m_nColosseumResponseType        = 0;
		// Version情報
		ClearVersionError();
	}

	/// <summary> バージョン情報のクリア </summary>
	public void ClearVersionError()
	{
		// Runs the master-data clear and then the asset-bundle clear, so this also resets
		// DownloadBarCount.
		ClearMasterDataVersionError();
		ClearAssetBundleVersionError();
	}

	/// <summary> マスターデータのバージョン情報のクリア </summary>
	public void ClearMasterDataVersionError()
	{
		m_bMasterDataVersionError   = false;
		m_nMasterDataVersion        = 0;
		m_oDictMasterDataInfo		= null;
		m_oCurMasterDataVersionInfo = null;
	}

	/// <summary> アセットバンドルのバージョン情報のクリア </summary>
	public void ClearAssetBundleVersionError()
	{
		m_bAssetBundleVersionError        = false;
		m_nAssetBundleVersion             = 0;
		m_oDictAssetBundleInfo            = null;
		m_oCurAssetBundleVersionInfo      = null;
		DownloadBarCount = 0;
	}

	/// <summary>
	/// Unlike ClearAssetBundleVersionError, this keeps m_nAssetBundleVersion, so
	/// GetAssetBundleVersion still returns the last version set after the flag is lowered.
	/// </summary>
	public void ClearAssetBundleError()
	{
		m_bAssetBundleVersionError        = false;
		m_oDictAssetBundleInfo            = null;
		m_oCurAssetBundleVersionInfo      = null;
		DownloadBarCount = 0;
	}

	/// <summary> マスターデータのバージョン情報のセットアップ </summary>
	public void SetMasterDataVersionError(int version)
	{
		// Only the flag drives CheckErrorForUpdateScene; the version stays readable through
		// GetMasterDataVersion until a master-data clear resets it to 0.
		m_bMasterDataVersionError = true;
		m_nMasterDataVersion      = version;
	}

	/// <summary> アセットバンドルのバージョン情報のセットアップ </summary>
	public void SetAssetBundleVersionError(int version)
	{
		// The recorded version survives ClearAssetBundleError but is reset to 0 by
		// ClearAssetBundleVersionError.
		m_bAssetBundleVersionError = true;
		m_nAssetBundleVersion      = version;
	}

	/// <summary> マスターデータのバージョンの取得 </summary>
	public int GetMasterDataVersion()
	{
		return m_nMasterDataVersion;
	}

	/// <summary> アセットバンドルデータのバージョンの取得 </summary>
	public int GetAssetBundleVersion()
	{
		return m_nAssetBundleVersion;
	}

	/// <summary> バージョンエラーがあるかの確認 </summary>
	public bool CheckErrorForUpdateScene()
	{
		// Either flag alone gives true; the result is false only after both flags have been
		// lowered, for example by ClearVersionError.
		if (m_bMasterDataVersionError)  {return true;}
		if (m_bAssetBundleVersionError) {return true;}

		return false;
	}

	/// <summary> マスタデータの情報をログ表示 </summary>
	public void debugMasterDataInfoDictionaryLog()
	{
	}

	/// <summary> アセットバンドルの情報をログ表示 </summary>
	public void debugAssetBundleInfoDictionaryLog()
	{
	}
}
