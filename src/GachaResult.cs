/*
 * Parses one gacha draw result from a server JSON object into read-only properties for the hit
 * item, the duplicate ("stand") item, the player's resulting owned item, soul-overflow rewards and
 * an optional nested result. While parsing, the constructor registers a download entry for each
 * monster or weapon asset bundle it meets in the shared asset bundle dictionary on
 * masterDataManager, skipping file names already present. After construction, rarity and attribute
 * are looked up from master data on first use and cached. The description, ball shape and result
 * icon are derived from the hit category.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

//################################################################################
//!
//!	ガチャの結果が格納されたクラス
//!	@attention HitMonster	当たり	最終的にもらえるやつ 星3を3体食べさせて 星4になるタイプとか
//!	@attention StandMonster	被り	星3とか
//!
//################################################################################
public class GachaResult
{
    /// <summary>
    /// Cache for GetHitRarity. A value of -1 means it has not been looked up yet, and any value of
    /// zero or more is returned as is.
    /// </summary>
    private int m_rarity = -1;
    /// <summary>
    /// Cache for GetHitAttribute, using the same -1 sentinel.
    /// </summary>
    private int m_attribute = -1;
	/// <summary>
	/// Private parameterless constructor, so code outside this class can only create instances
	/// through the JSON constructor.
	/// </summary>
	private GachaResult()
	{
	}

    /// <summary>
    /// Icon kind shown for a result, chosen by GetIconType from a monster or weapon action type.
    /// </summary>
    public enum ResultIconType
    {
        NONE = 0,
        //キャラ新規
        NEW,
        //ソウル追加
        SOUL_ADD,
        //マナ獲得(ゲストキャラの時に来ます)
        MANA_GET,
        //ソウルMAX
        SOUL_MAX,
        //他素材獲得
        ITEM_GET,
        //ソウル素材獲得
        SOUL_ITEM,
    }

    /// <summary>
    /// Server action codes for monster results, starting at 1. GetIconType casts the raw actionType
    /// to this enum and maps each value to a ResultIconType.
    /// </summary>
    public enum MonsterActionType
    {
        kNew = 1,//新規
        kSoul,//ソウル追加
        kMana,//マナ獲得
        kSoulMax,//ソウルMAX
        kItem,//アイテム
        kSoulItem,//ソウルアイテム
    }

    /// <summary>
    /// Reads each section independently. A missing hitMonsterData, standMonsterData or
    /// userMonsterData object leaves the matching properties at their type's default value.
    /// </summary>
    public GachaResult(JSONObject json)
    {
        // Integer flags from the server count as true only when greater than zero, so a missing
        // key reads as false.
        this.m_fixedFlag = (json.GetInt("fixedFlg", 0) > 0);
        //kNew = 1,//新規
        //kSoul,//ソウル追加
        //kMana,//マナ獲得
        //kSoulMax,//ソウルMAX
        //kItem,//アイテム
        //kSoulItem,//ソウルアイテム
        this.m_actionType = json.GetInt("actionType", 0);

        // 判定
        this.m_feint = (json.GetInt("feint", 0) > 0);

        // Defaults to -1 when the key is absent.
        this.m_recommendLv = json.GetInt("recommendLv", -1);

        // ガチャで出現したモンスターのマスター
        JSONObject hit = json.GetJSONObject("hitMonsterData");
        if (hit != null)
        {
            this.m_hitMonsterId = hit.GetInt("monsterId", 0);
            // A missing assetCategoryId falls back to 1, and a missing soul also falls back to 1.
            // The category decides which kind of download entry is registered below.
            this.m_hitAssetCategory = (AssetData.CATEGORY)hit.GetInt("assetCategoryId", 1);
            this.m_hitMonsterLv = hit.GetInt("lv", 0);
            this.m_hitMonsterSoul = hit.GetInt("soul", 1);

            // hashAndroid, when present, overwrites the legacy hash because it is read second.
            // With neither key present, the hash stays null.
            string hash = null;
            if (hit.HasField("hash"))
            {
                // The legacy key is still used, but each time it appears an error is logged along
                // with the whole object.
                UnityEngine.Debug.LogError("Weapon asset for GachaResult using OLD hash.  Use hashAndroid and hashIos");
                UnityEngine.Debug.LogError(hit.ToString());
                hash = hit.GetString("hash", string.Empty);
            }
            if (hit.HasField("hashAndroid"))
            {
                hash = hit.GetString("hashAndroid", string.Empty);
            }
            int ver = hit.GetInt("ver", 0);

            if (m_hitAssetCategory == AssetData.CATEGORY.MONSTER)
            {
                response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData arg;
                arg
                    = new response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData();

                // The bundle path embeds the ID zero-padded to four digits; for example, ID 12
                // becomes Images/QuestMonster/monster_0012.unity3d.
                arg.OutPath = "Images/QuestMonster/monster_" + this.m_hitMonsterId.ToString("D4") + ".unity3d";
                arg.Version = ver;
                arg.Hash = hash;
                arg.HasResolution = true;

                this.AddMonsterDownloadAssetData(arg);
            }
            else if (m_hitAssetCategory == AssetData.CATEGORY.WEAPON)
            {
                // Weapon bundles are built by the response helper from hash, version and ID rather
                // than from an explicit path.
                this.AddWeaponDownloadAssetData(
                    hash,
                    ver,
                    m_hitMonsterId);

            }

			// Extra rewards are parsed from the hit object itself, so this property stays unset
			// when hitMonsterData is absent.
			this.m_hitExtraRewardOverall = ExtraRewardOverall.CreateExtraRewardsByJson(hit);
        }

        // 被ったモンスターのマスター
        JSONObject stand = json.GetJSONObject("standMonsterData");
        // The duplicate item goes through the same hash and download steps as the hit, but its
        // level and soul are not read.
        if (stand != null)
        {
            this.m_standMonsterId = stand.GetInt("monsterId", 0);
            this.m_standAssetCategory = (AssetData.CATEGORY)stand.GetInt("assetCategoryId", 1);

			string standHash = null;
			if (stand.HasField("hash"))
			{
				UnityEngine.Debug.LogError("monster asset for GachaResult using OLD hash.  Use hashAndroid and hashIos");
				UnityEngine.Debug.LogError(stand.ToString());
				standHash = stand.GetString("hash", string.Empty);
			}
			if (stand.HasField("hashAndroid"))
			{
				standHash = stand.GetString("hashAndroid", string.Empty);
			}
			int standVer = stand.GetInt("ver", 0);

			if (m_standAssetCategory == AssetData.CATEGORY.MONSTER)
			{
				response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData arg;
				arg
					= new response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData();

				arg.OutPath = "Images/QuestMonster/monster_" + this.m_standMonsterId.ToString("D4") + ".unity3d";
				arg.Version = standVer;
				arg.Hash = standHash;
				arg.HasResolution = true;

				this.AddMonsterDownloadAssetData(arg);
			}
			else if (m_standAssetCategory == AssetData.CATEGORY.WEAPON)
			{
				this.AddWeaponDownloadAssetData(
					standHash,
					standVer,
					m_standMonsterId);

			}
		}

        // The player's owned item after the draw. Which soul fields are read depends on its
        // category.
        JSONObject userMonster = json.GetJSONObject("userMonsterData");
        if (userMonster != null)
        {
            this.m_userMonsterId = userMonster.GetInt("userMonsterId", 0);

            this.m_userItemAssetCategory = (AssetData.CATEGORY)userMonster.GetInt("assetCategoryId", 1);

            this.m_userMonsterLv = userMonster.GetInt("lv", 1);

            // Monster results carry one soul value and set the previous value to -1. Weapon
            // results carry both after and before values. Any other category leaves both soul
            // properties at 0.
            switch (m_userItemAssetCategory)
            {
                case AssetData.CATEGORY.MONSTER:
                    this.m_userMonsterSoul = userMonster.GetInt("soul", 1);
                    this.m_userMonsterSoulOld = -1;
                    break;
                case AssetData.CATEGORY.WEAPON:
                    this.m_userMonsterSoul = userMonster.GetInt("afterSoul", 1);
                    this.m_userMonsterSoulOld = userMonster.GetInt("beforeSoul", -1);
                    break;
            }
        }

        // SoulOverItems stays null unless soulOver is a JSON array. An empty array yields an empty
        // list.
        JSONObject jsonSoulOver = json.GetJSONObject("soulOver");
        SoulOverItems = null;
        if (jsonSoulOver != null && jsonSoulOver.IsArray)
        {
            SoulOverItems = new List<AssetData>();
            for (int i = 0; i < jsonSoulOver.Count; i++)
            {
                // Each entry is an integer triple indexed by IDX_SOUL_OVER: category, value and
                // count.
                int[] data = jsonSoulOver.GetIntArray(i);

				int aCategory = data[(int)IDX_SOUL_OVER.ASSETCATEGORY];
                int aVal = data[(int)IDX_SOUL_OVER.ASSETVAL];
                int aNum = data[(int)IDX_SOUL_OVER.ASSETNUM];
                
                // An entry whose category is not a defined AssetData.CATEGORY is logged and
                // dropped rather than added.
                if (Enum.IsDefined(typeof(AssetData.CATEGORY), aCategory))
                {
                    AssetData asset = new AssetData((AssetData.CATEGORY)aCategory, aVal, aNum);

                    // The reason text names the hit item, not the entry itself, so it relies on
                    // the hit fields parsed above.
                    asset.Description = UIUtil.Format(
                        UIManager.LocalizeKey("PRIZE_SOULOVER_REASON_MONSTER", "{0}取得で獲得"),
                        AssetData.GetAssetName((int)m_hitAssetCategory, this.m_hitMonsterId, 1));
                    SoulOverItems.Add(asset);
                }
                else
                {
                    UnityEngine.Debug.LogError("GachaResult irregular aCategory=" + aCategory);
                }
            }
        }
		
		// When setAsset is present and non-empty, only its first element is parsed. It goes
		// recursively through this same constructor, which also registers its download entries.
		this.m_setAsset = null;
		JSONObject setAsset = json.GetJSONObject("setAsset");
		if (!UIUtil.JSON_IsNull(setAsset) && !UIUtil.JSON_IsEmpty(setAsset))
		{
			this.m_setAsset = new GachaResult(setAsset[0]);
		}
    }
	/// <summary>
	/// ソウルオーバー結果のインデックス
	/// </summary>
    public enum IDX_SOUL_OVER
	{
		/// <summary>
		/// Positions within each soulOver triple. MAX equals the triple length, 3.
		/// </summary>
		ASSETCATEGORY = 0,
		ASSETVAL,
		ASSETNUM,

		MAX,
	}

    /// <summary>
    /// The server's fixedFlg, read as a boolean.
    /// </summary>
    public bool m_fixedFlag { get; private set; } // 当たりかどうか
    /// <summary>
    /// Raw server action code. Pass it to GetIconType to get the matching icon.
    /// </summary>
    public int m_actionType { get; private set; }

    public bool m_feint { get; private set; }     // 判定

    public int m_hitMonsterId { get; private set; }

    /// <summary>
    /// アセットカテゴリ(モンスターorウェポン)
    /// </summary>
    public AssetData.CATEGORY m_hitAssetCategory { get; private set; }

    public int m_hitMonsterLv { get; private set; }

    public int m_hitMonsterSoul { get; private set; }

    public int m_standMonsterId { get; private set; }

    /// <summary>
    /// アセットカテゴリ
    /// </summary>
    public AssetData.CATEGORY m_standAssetCategory { get; private set; }

    public int m_userMonsterId { get; private set; }

    public int m_userMonsterLv { get; private set; }

    /// <summary>
    /// m_userItemAssetCategory == AssetType.MONSTERの場合のソウル開放ステータス
    /// soulOverオブジェクトを使用します
    /// モンスターやウェポンの今のソウル
    /// </summary>
    public int m_userMonsterSoul { get; private set; }

    /// <summary>
    /// m_userItemAssetCategory == AssetType.WEAPONの場合のソウル開放ステータス
    /// </summary>
    public int m_userMonsterSoulOld { get; private set; }

    /// <summary>
    /// 当たったものとか、食ったモンスターのアセットタイプ
    /// </summary>
    public AssetData.CATEGORY m_userItemAssetCategory { get; private set; }

    /// <summary>
    /// ソウルオーバーで得られるアセットの配列
    /// </summary>
    public List<AssetData> SoulOverItems { get; private set; }

    /// <summary>
    /// 推奨レベル
    /// </summary>
    public int m_recommendLv { get; private set; }

    /// <summary>
    /// 当たりの追加報酬
    /// </summary>
	public ExtraRewardOverall m_hitExtraRewardOverall { get; private set; }

	/// <summary>
	///	封入アイテム参照用
	/// </summary>
	public GachaResult	m_setAsset	{ get; private set; }


    /// <summary>
    /// ダウンロードアセット情報追加
    /// </summary>
    /// <param name="_arg">response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData.</param>
    private void AddMonsterDownloadAssetData(response_GET_ASSET_BUNDLE_INFO_ITEM_MINI.ArgData _arg)
    {
        response_GET_ASSET_BUNDLE_INFO_ITEM_MINI resItem
            = new response_GET_ASSET_BUNDLE_INFO_ITEM_MINI(_arg);

        if (resItem != null)
        {
            AssetBundleVersionInfo ver = resItem.CreateAssetBundleVersionInfo();
            // Adds an entry only when the version info exists, the shared dictionary exists and
            // the file name is new. The first registration of a file therefore wins, and drawing
            // the same item twice does not hit a duplicate-key exception.
            if (ver != null
                && masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo != null
                && !masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo.ContainsKey(ver.FileName))
            {
                masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo.Add(ver.FileName, ver);
            }
        }
    }

    private void AddWeaponDownloadAssetData(string hash, int ver, int weaponId)
    {
        // Follows the same registration rule as the monster path. If the weapon response is null,
        // nothing is added.
        response_GET_ASSET_BUNDLE_INFO_ITEM resItem = response_GET_ASSET_BUNDLE_INFO_ITEM.CreateWeapon(hash, ver, weaponId);

        if (resItem != null)
        {
            AssetBundleVersionInfo verInfo = resItem.CreateAssetBundleVersionInfo();
            if (verInfo != null
                && masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo != null
                && !masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo.ContainsKey(verInfo.FileName))
            {
                masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo.Add(verInfo.FileName, verInfo);
            }
        }
    }

    #region レアリティ取得
    /// <summary>
    /// Looks up the hit's rarity once and caches it. Monsters use the monster master's Rare and
    /// weapons use the weapon master's Rarity, with 1 when the master entry is missing; any other
    /// category yields 0.
    /// </summary>
    public int GetHitRarity()
    {
        
        if (this.m_rarity < 0)
        {
            this.m_rarity = 1;
            if (this.m_hitAssetCategory == AssetData.CATEGORY.MONSTER)
            {
                //モンスター
                monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(this.m_hitMonsterId);

                if (mmd != null)
                {
                    this.m_rarity = mmd.Rare;
                }
            }
            else if (this.m_hitAssetCategory == AssetData.CATEGORY.WEAPON)
            {
                //ウェポン

                WeaponMasterCache mmd = Singleton<WeaponManager>.Instance.GetWeaponMaster(this.m_hitMonsterId);

                if (mmd != null)
                {
                    this.m_rarity = mmd.Rarity;
                }
            }
            else
            {
                this.m_rarity = 0;
            }
        }
        return this.m_rarity;
    }
    #endregion

    #region 属性の取得
    /// <summary>
    /// Cached like GetHitRarity, but falls back to 1 in every case without a master entry,
    /// including categories that are neither monster nor weapon.
    /// </summary>
    public int GetHitAttribute()
    {
        if (this.m_attribute < 0)
        {
            this.m_attribute = 1;
            if (this.m_hitAssetCategory == AssetData.CATEGORY.MONSTER)
            {
                //モンスター
                monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(this.m_hitMonsterId);

                if (mmd != null)
                {
                    this.m_attribute = mmd.Attribute;
                }
            }
            else if (this.m_hitAssetCategory == AssetData.CATEGORY.WEAPON)
            {
                //ウェポン

                WeaponMasterCache mmd = Singleton<WeaponManager>.Instance.GetWeaponMaster(this.m_hitMonsterId);

                if (mmd != null)
                {
                    this.m_attribute = mmd.Attribute;
                }
            }

        }
        return this.m_attribute;
    }
    #endregion

    #region 説明文
    /// <summary>
    /// Not cached, so each call queries master data. Monsters return their explanation, and weapons
    /// return the action-skill description of the growth entry for the hit soul level. Any other
    /// category, or a missing master entry, returns an empty string.
    /// </summary>
    public string GetDescription()
    {
        if (this.m_hitAssetCategory == AssetData.CATEGORY.MONSTER)
        {
            monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(this.m_hitMonsterId);

            if (mmd != null)
            {
                return mmd.Explanation;
            }
        }
        else if (this.m_hitAssetCategory == AssetData.CATEGORY.WEAPON)
        {
            // A soul level of 0 or below is raised to 1 before the growth lookup; for example, the
            // 0 left when hitMonsterData is absent looks up level 1.
            int soul = this.m_hitMonsterSoul;
            if (this.m_hitMonsterSoul <= 0)
            {
                soul = 1;
            }

            WeaponGrowthMasterCache mmd = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster(this.m_hitMonsterId, soul);

            if (mmd != null)
            {
                WeaponActionSkillMasterCache mmd2
                    = mmd.SkillMaster;

                return mmd2.Description;
            }
        }
        return string.Empty;
    }
    #endregion

    /// <summary>
    /// ガチャボールの形を取得(ボール or ボックス)
    /// </summary>
    /// <returns>ガチャボールの形</returns>
    public GachaBallShape GetGachaBallShape()
    {
        // ボールか判定
        if (m_hitAssetCategory == AssetData.CATEGORY.MONSTER)
        {
            return GachaBallShape.BALL;
        }

        // ボックスか判定
        if (m_hitAssetCategory == AssetData.CATEGORY.WEAPON)
        {
            return GachaBallShape.BOX;
        }

        // Categories other than monster and weapon fall back to the ball shape.
        return GachaBallShape.BALL;
    }


    /// <summary>
    /// アイコンタイプをactionTypeから取得する
    /// </summary>
    /// <param name="actionType"></param>
    /// <returns></returns>
    public ResultIconType GetIconType(int actionType, AssetData.CATEGORY category = AssetData.CATEGORY.NONE)
    {
        // When no category is passed, the hit category is used. Passing one explicitly interprets
        // the action code against that category instead.
        if (category == AssetData.CATEGORY.NONE)
        {
            category = this.m_hitAssetCategory;
        }

        ResultIconType iconType = ResultIconType.NONE;

        switch (category)
        {
            case AssetData.CATEGORY.MONSTER:
                {
                   

                    // For example, actionType 2 on a monster casts to kSoul and gives SOUL_ADD.
                    switch ((MonsterActionType)actionType)
                    {
                        case MonsterActionType.kNew:
                            iconType = ResultIconType.NEW;
                            break;
                        case MonsterActionType.kSoul:
                            iconType = ResultIconType.SOUL_ADD;
                            break;
                        case MonsterActionType.kMana:
                            iconType = ResultIconType.MANA_GET;
                            break;
                        case MonsterActionType.kSoulMax:
                            iconType = ResultIconType.SOUL_MAX;
                            break;
                        case MonsterActionType.kItem:
                            iconType = ResultIconType.ITEM_GET;
                            break;
                        case MonsterActionType.kSoulItem:
                            iconType = ResultIconType.SOUL_ITEM;
                            break;
                    }
                }
                break;
            case AssetData.CATEGORY.WEAPON:
                {
                    // Weapon codes are interpreted with ExtraRewardWeapon.ActionType instead of
                    // MonsterActionType.
                    switch ((ExtraRewardWeapon.ActionType)actionType)
                    {
                        case ExtraRewardWeapon.ActionType.NONE:
                            iconType = ResultIconType.NONE;
                            break;
                        case ExtraRewardWeapon.ActionType.NEW:
                            iconType = ResultIconType.NEW;
                            break;
                        case ExtraRewardWeapon.ActionType.SOULUP:
                            iconType = ResultIconType.SOUL_ADD;
                            break;
                        // 武器のソウルが満タン
                        case ExtraRewardWeapon.ActionType.SOULMAX:
                            iconType = ResultIconType.SOUL_MAX;
                            break;
                        // 満タンだったので代わりにアイテムを入手した
                        case ExtraRewardWeapon.ActionType.SOULMAXOVERITEM:
                            iconType = ResultIconType.ITEM_GET;
                            break;
                    }
                }
                break;

            // Any category other than monster or weapon is shown as an item, whatever the
            // actionType.
            default:
                iconType = ResultIconType.ITEM_GET;
                break;
        }

        // A code with no matching case leaves the icon as NONE.
        return iconType;
    }




    //-------------------------------------------------------------------------------
    #region デバッグログ
    /// <summary>
    /// データログを出力
    /// </summary>
    [Conditional("DEBUG_GACHA_RESULT")] 
    private void _DebugLog(object message)
    {
        // Because of the Conditional attribute, calls to this method are removed unless
        // DEBUG_GACHA_RESULT is defined.
        UnityEngine.Debug.Log("<color=yellow>[GachaResult]" + message + "</color>");
    }
    #endregion
}
