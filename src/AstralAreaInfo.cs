/*
 * Holds the settings of one astral map area as a mutable record that callers fill in after
 * construction. The constructor starts every number at 0, every string empty, both asset bundle
 * entries null and the type as SPIRIT. Each property reads or writes its field directly with no
 * validation.
 */
using UnityEngine;


/**
 * @brief アストラルマップの各エリア情報を格納する
 */
public class AstralAreaInfo
{
	int				worldAreaId;
	string			worldAreaName;
	int				bonusTribe;
	int				bonusTribeValue;
	int				bonusHandicapTribeValue;
	int				unlockWeaponId;
	int				bossMonsterId;
	string			infoUrl;

	public AstralMapDataManager.ASTRAL_TYPE		AstralType;
	public response_GET_ASSET_BUNDLE_INFO_ITEM	AssetBundleInfoImage;
	public response_GET_ASSET_BUNDLE_INFO_ITEM	AssetBundleInfoData;


	//! コンストラクタ
	public AstralAreaInfo()
	{
		// Strings start empty rather than null, so WorldAreaName and InfoUrl read as null only if
		// a caller assigns null.
		worldAreaId				= 0;
		worldAreaName			= string.Empty;
		bonusTribe				= 0;
		bonusTribeValue			= 0;
		bonusHandicapTribeValue	= 0;
		unlockWeaponId			= 0;
		bossMonsterId			= 0;
		infoUrl					= string.Empty;

		// An area whose type is never assigned is treated as SPIRIT.
		AstralType				= AstralMapDataManager.ASTRAL_TYPE.SPIRIT;
		// Both asset bundle entries stay null until a caller assigns them, so readers see null for
		// an area without bundle data.
		AssetBundleInfoImage		= null;
		AssetBundleInfoData			= null;
	}

	//================================================================================
	// プロパティ
	//================================================================================

	/**
	 * @brief エリアID
	 */
	public int		WorldAreaId
	{
		get { return this.worldAreaId; }
		set { this.worldAreaId = value; }
	}

	/**
	 * @brief エリア名称
	 */
	public string	WorldAreaName
	{
		get { return this.worldAreaName; }
		set { this.worldAreaName = value; }
	}

	/**
	 * @brief 報酬部族
	 */
	public int	BonusTribe
	{
		get { return this.bonusTribe; }
		set { this.bonusTribe = value; }
	}

	/**
	 * @brief 報酬部族値
	 */
	public int		BonusTribeValue
	{
		get { return this.bonusTribeValue; }
		set { this.bonusTribeValue = value; }
	}

	/**
	 * @brief ハンデ報酬部族値
	 */
	public int		BonusHandicapTribeValue
	{
		get { return this.bonusHandicapTribeValue; }
		set { this.bonusHandicapTribeValue = value; }
	}

	/**
	 * @brief 開放武器ID
	 */
	public int		UnlockWeaponId
	{
		get { return this.unlockWeaponId; }
		set { this.unlockWeaponId = value; }
	}

	/**
	 * @brief ボスモンスターID
	 */
	public int		BossMonsterId
	{
		get { return this.bossMonsterId; }
		set { this.bossMonsterId = value; }
	}

	/**
	 * @brief 追加情報ファイルURL
	 */
	public string		InfoUrl
	{
		get { return this.infoUrl; }
		set { this.infoUrl = value; }
	}
}
