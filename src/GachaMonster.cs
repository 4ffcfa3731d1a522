using System.Collections.Generic;


/// <summary>
/// ガチャの排出モンスター基本情報クラス
/// </summary>
public class GachaMonster
{
	/// <summary>
	/// モンスターのID
	/// </summary>
	public int monsterId;

	/// <summary>
	/// 図鑑登録でそうかどうか
	/// </summary>
	public bool isCollection;

	/// <summary>消滅リボン表示フラグ</summary>
	public bool ribbonFlg;
	/// <summary>消滅リボン種別</summary>
	public int ribbonId;
	/// <summary>消滅リボン固定アセット使用フラグ</summary>
	public bool ribbonImg;

	/// <summary>
	/// ピックアップ状態
	/// </summary>
	public PICKUP_STATUS pickup;

	/// <summary>
	/// ピックアップの状態敵列挙型
	/// </summary>
	public enum PICKUP_STATUS
	{
		/// <summary>
		/// ピックアップなし
		/// </summary>
		PICKUP_OFF = 0,

		/// <summary>
		/// ピックアップ有（表示する)
		/// </summary>
		PICKUP_ON = 1,

		/// <summary>
		/// ピックアップ有（表示しない)
		/// </summary>
		PICKUO_DELETED = 2
	};

	/// <summary>
	/// ガチャ結果区分
	/// </summary>
	public GachaData.ResultType resultType;

	/// <summary>
	/// 当たり回数
	/// </summary>
	public int hitCount;

	/// <summary>
	/// 魂ゲット数（当たり回数と同じはず	
	/// </summary>
	public int addSouls;

	/// <summary>
	/// 魂最大数
	/// </summary>
	public int maxSoul;

	/// <summary>
	/// 匂わせ演出フラグ
	/// </summary>
	public bool feint;

	/// <summary>
	/// 一緒に排出するアセットの情報
	/// </summary>
	public List<GachaSetAsset> setAssetList;

	/// <summary>
	/// アセット種別
	/// </summary>
	public AssetData.CATEGORY assetCategory = AssetData.CATEGORY.MONSTER;

	/// <summary>
	/// 一緒に排出するアセットの情報
	/// </summary>
	public class GachaSetAsset
	{
		/// <summary>
		/// Id of an asset given out with the main result; its meaning depends on assetCategory.
		/// </summary>
		public int assetId;
		public AssetData.CATEGORY assetCategory;

		public GachaSetAsset()
		{
			assetId = 0;
			assetCategory = AssetData.CATEGORY.MONSTER;
		}
	}

	/// <summary>
	/// レア度を取得する
	/// </summary>
	public int GetRarity()
	{
		// monsterId holds a weapon master id when the category is WEAPON.
		if( assetCategory == AssetData.CATEGORY.MONSTER )
		{
			monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData( monsterId );
			if( monsterData != null ){
				return monsterData.Rare;
			}
		}
		else if( assetCategory == AssetData.CATEGORY.WEAPON )
		{
			WeaponMasterCache weaponData = Singleton<WeaponManager>.Instance.GetWeaponMaster( monsterId );
			if( weaponData != null ){
				return weaponData.Rarity;
			}
		}

		// Unknown ids or other categories report rarity 1, while GachaHistoryListItem.Rarity
		// reports 0 in the same case.
		return 1;
	}
}
