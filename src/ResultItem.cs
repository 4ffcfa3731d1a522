/*
 * Turns one drop or reward record from a finished stage into a result entry that holds the asset,
 * the count, a reward type and the localized texts shown in the result list. Both constructors
 * copy the record's fields and then call InitRewardType, InitRewardDiscription,
 * InitItemRewardMessage and InitSubName in that order. The order matters because the later methods
 * switch on the rewardType that InitRewardType derives from the prize category and prize id. After
 * construction the object is read through properties, and the monster-related ones parse a
 * fixed-width 12-character icon string again on every access. GetRewardType and SetRewardSprite
 * are static, so callers can use them without an instance.
 */
using UnityEngine;

public class ResultItem {
    /// <summary>
    /// Added to the prize id of EVENT prizes, so ids 1 to 3 give 401 to 403, which are
    /// REWARD_SKILL_COUNT, REWARD_SKILL_BONUS and REWARD_ALL_SKILL.
    /// </summary>
    private const int REWARD_SKILL_MASK = 400;
    /// <summary>
    /// Added to the prize id of SOLO_TOWER prizes, so ids 1, 2 and 3 give 801, 802 and 803, which
    /// are REWARD_TRY, REWARD_SPEED_CLEAR and REWARD_SCORE_CLEAR.
    /// </summary>
    private const int REWARD_SOLO_TOWER_MASK = 800;
    /// <summary>
    /// Added to the prize id of GUILD_RAID prizes, so id 1 gives 1301, which is
    /// REWARD_GUILD_RAID_SOLO.
    /// </summary>
    public const int REWARD_GUILD_RAID_MASK = 1300;
    /// <summary>
    /// Added to the prize id of ENCOUNTER prizes, so ids 1 and 2 give 1401 and 1402, the two
    /// encounter challenge types.
    /// </summary>
    public const int REWARD_ENCOUNTER_MASK = 1400;
    /// <summary>
    /// Added to the prize id of CAVE prizes, so ids 1 and 2 give REWARD_CAVE_TOTAL_SCORE (1801) and
    /// REWARD_CAVE_SINGLE_SCORE (1802).
    /// </summary>
    public const int REWARD_CAVE_MASK = 1800;

    /// <summary>
    /// The icon info string must have exactly this length. For any other length, every monster
    /// property returns its empty value (0, false or NONE) before any substring is taken.
    /// </summary>
    private const int MONSTER_ICON_INFO_LENGTH = 12;

    /// <summary>
    /// Holds the full message for the item list, built by InitItemRewardMessage. The public
    /// DisplayName setter can replace it afterwards.
    /// </summary>
    private string displayName;
    /// <summary>
    /// Holds the short reward label built by InitRewardDiscription and exposed through
    /// RewardDiscription.
    /// </summary>
    private string rewardName;
    private string subName;
    private int assetId;
    /// <summary>
    /// Event drops always store TREASURE_EVENT here. Reward records cast their own integer category
    /// instead.
    /// </summary>
    private AssetData.CATEGORY assetCategory;
    /// <summary>
    /// The count used in messages. For fishing-style drops the constructor moves the original value
    /// into Size and sets this to 1.
    /// </summary>
    private int num;
    /// <summary>
    /// Only the event-drop constructor fills this, from totalNum. Reward records leave it at 0, so
    /// IsUpdateRecord is always false for them.
    /// </summary>
    private int max;
    /// <summary>クエストイベント、降臨イベント時のステージID、ソロタワーの現在階、ソウルコンプリートの所持数などが入る</summary>
    private int m_prizeId;
    /// <summary>報酬タイプのカテゴリ</summary>
    private PRIZE_CATEGORY m_prizeCategory;
    /// <summary>報酬タイプ</summary>
    private REWARD_TYPE rewardType;
    /// <summary>
    /// Copied only from event drops; reward records set it to 0.
    /// </summary>
    int eventId;
    ///<summary>リボン情報</summary> 
    private int ribbonType;
    ///<summary>リボン情報</summary> 
    private int ribbonId;
    /// <summary>
    /// ドロップ率(%)
    /// </summary>
    private int bonusRate;
    /// <summary>
    ///  ドロップ率の由来
    /// </summary>
    private int bonusType;

    /** 任意値リボンがrbonType、値がexValue**/
    private int exValue;
        
    /// <summary>管理画面からの上書きメッセージ</summary>
    private string overrideMsg;
    
    /// <summary>
    /// A fixed-width digit string. Position 0 is the source category, 1 to 4 the monster id, 5 and
    /// 6 the soul count, 7 a state digit and 8 to 11 the skin id, as read by the properties below.
    /// </summary>
    private string m_monsterIconInfoStr;
 
    /// <summary>
    /// Builds an entry from an event drop. The asset category is forced to TREASURE_EVENT and the
    /// event-specific bonus rate, bonus type and totalNum are kept. A non-empty unit format turns
    /// the entry into a fishing-style catch before the text is built.
    /// </summary>
    public ResultItem( DungeonEventDropData _dungeonEventData )
    {
        assetId = _dungeonEventData.itemId;
        assetCategory = AssetData.CATEGORY.TREASURE_EVENT;
        num = _dungeonEventData.num;
        max = _dungeonEventData.totalNum;
        m_prizeCategory = (PRIZE_CATEGORY)_dungeonEventData.prizeCategory;
        m_prizeId = _dungeonEventData.prizeId;
        displayName = string.Empty;
        rewardName = string.Empty;
        subName = string.Empty;
        rewardType = REWARD_TYPE.NONE;
        eventId = _dungeonEventData.eventId;
        bonusRate = _dungeonEventData.bonusRate;
        bonusType = _dungeonEventData.bonusType;
        ribbonType = (int)ResultItem.RIBBON_TYPE.NONE;
        exValue = 0;
        overrideMsg = _dungeonEventData.overrideMsg;
        m_monsterIconInfoStr = _dungeonEventData.monsterIconInfoStr;
        // ItemName, UnitFormat and WeaponId are assigned before the fishing check because that
        // branch reads all three.
        this.ItemName = _dungeonEventData.itemName;
        this.UnitFormat = _dungeonEventData.unitFormat;
        this.WeaponId = _dungeonEventData.weaponId;
        this.WeaponSoul = _dungeonEventData.weaponSoul;
        // With a unit format the count becomes a size. For example, num 35 with a format such as
        // "{0}cm" sets Size to 35 and num to 1, and passes "35cm" and the item name into the
        // TEXT_COMMON1 pattern. Because num is 1 and the category is TREASURE_EVENT, the later
        // message gets no count suffix.
        if( !string.IsNullOrEmpty( this.UnitFormat ) ){
            this.IsFishing = true;
            this.Size = this.num;
            this.num = 1;
            this.ItemName = string.Format(
                UIManager.LocalizeKey("TEXT_COMMON1"),
                string.Format( this.UnitFormat, this.Size ),
                this.ItemName
            );
            // A catch that carries a positive weapon id is marked with the weapon bonus ribbon.
            // Otherwise the ribbon stays NONE.
            if( 0 < this.WeaponId ) {
                ribbonType = (int)ResultItem.RIBBON_TYPE.WEAPON_BONUS;
            }
        }

        // InitRewardType must come first because the next three calls read rewardType. ItemName is
        // passed in because the TREASURE_EVENT branch of InitItemRewardMessage keeps the name it
        // receives rather than looking one up.
        InitRewardType();
        InitRewardDiscription();
        InitItemRewardMessage( ItemName );
        InitSubName();
    }
    
    /// <summary>
    /// Builds an entry from a reward record, which carries its own asset category, ribbon data,
    /// exValue and icon string. It sets no fishing data, so IsFishing stays false and Size,
    /// WeaponId and WeaponSoul stay 0.
    /// </summary>
    public ResultItem(DungeonRewardData _dungeonRewardData)
    {
        assetId = _dungeonRewardData.assetId;
        assetCategory = (AssetData.CATEGORY)_dungeonRewardData.assetCategory;
        num = _dungeonRewardData.num;
        m_prizeCategory = (PRIZE_CATEGORY)_dungeonRewardData.prizeCategory;
        m_prizeId = _dungeonRewardData.prizeId;
        displayName = string.Empty;
        rewardName = string.Empty;
        subName = string.Empty;
        rewardType = REWARD_TYPE.NONE;
        max = 0;
        eventId = 0;
        // Reward records have no drop rate of their own, so the rate defaults to 100 and the bonus
        // source to 0.
        bonusRate = 100;
        bonusType = 0;
        ribbonType = _dungeonRewardData.ribbonType;
        ribbonId = _dungeonRewardData.ribbonId;
        exValue = _dungeonRewardData.exValue;
        overrideMsg = _dungeonRewardData.overrideMsg;
        m_monsterIconInfoStr = _dungeonRewardData.monsterIconInfoStr;
        // Same call order as the other constructor. InitItemRewardMessage gets no name here, and
        // every category except TREASURE_EVENT looks up or builds its own.
        InitRewardType();
        InitRewardDiscription();
        InitItemRewardMessage();
        InitSubName();
    }

    /// <summary>
    /// Chooses the result badge for a reward type. It returns true only when it assigned a sprite
    /// name. For every other type it returns false and leaves the sprite unchanged, so the caller
    /// decides what to show.
    /// </summary>
    public static bool SetRewardSprite(REWARD_TYPE type, UISprite _sprite)
    {
        switch (type)
        {
            case ResultItem.REWARD_TYPE.REWARD_MULTI_PLAY:          // みんなで
			case ResultItem.REWARD_TYPE.REWARD_HOST:                // オーナー報酬
			case ResultItem.REWARD_TYPE.REWARD_MULTI_ONLY:          // 二人以上クリア
			case ResultItem.REWARD_TYPE.REWARD_MULTI_HOST_ONLY:     // 二人以上のオーナー報酬
			case ResultItem.REWARD_TYPE.REWARD_MULTI_GUEST_ONLY:    // 二人以上のゲスト
			{
	            _sprite.spriteName = "result_multi";
	            break;
			}

            case ResultItem.REWARD_TYPE.REWARD_SOUL:       // ソウル報酬
            {
                _sprite.spriteName = "result_Soulbonus";
	            break;
			}

			case ResultItem.REWARD_TYPE.REWARD_BEGINNER_SP:   // 初クリア支援ボーナス
            {
                _sprite.spriteName = "result_Beginner";
		            break;
			}

            case ResultItem.REWARD_TYPE.REWARD_SOLO_ONLY:                   // 単独限定
            case ResultItem.REWARD_TYPE.REWARD_SPECIAL:                     // クリア条件報酬
            case ResultItem.REWARD_TYPE.REWARD_REQUIREMENT:                 // チャレンジ報酬
            {
                _sprite.spriteName = "result_Solo";
		            break;
			}

			default:
				return false;
		}
		
        return true;
	}

    public int AssetId
    {
        get { return assetId; }
    }

    public AssetData.CATEGORY AssetCategory
    {
        get { return assetCategory; }
    }

    public REWARD_TYPE RewardType
    {
        get { return rewardType; }
    }

    public int Num
    {
        get { return num; }
    }

    public int Max
    {
        get { return max; }
    }

    public int EventId
    {
        get { return eventId; }
    }

    /// <summary>
    /// Changes only the stored count. DisplayName was built during construction with the old count
    /// and is not rebuilt here.
    /// </summary>
    public void SetNum(int _num)
    {
        num = _num;
    }
    public int PrizeId
    {
        get { return m_prizeId; }
    }
    /// <summary>モンスターアイコンからソウルの値を取り出して返す</summary>
    public int MonsterSouls
    {
        get {
            if (m_monsterIconInfoStr == null)
            {
                return 0;
            }
            if (m_monsterIconInfoStr.Length != MONSTER_ICON_INFO_LENGTH)
            {
                return 0;
            }
            // Characters 5 and 6 hold the soul count, so "05" gives 5. A non-digit character makes
            // int.Parse throw a FormatException.
            int souls = int.Parse(m_monsterIconInfoStr.Substring(5, 2));
            // A stored "00" is read as 100, because two digits cannot hold that value.
            if (souls == 0)
            {
                souls = 100;
            }
            return souls;
        }
    }
    /// <summary>モンスターアイコンからモンスターIDを取り出して返す</summary>
    public int MonsterID
    {
        get {
            if (m_monsterIconInfoStr == null)
            {
                return 0;
            }
            if (m_monsterIconInfoStr.Length != MONSTER_ICON_INFO_LENGTH)
            {
                return 0;
            }
            // Characters 1 to 4 hold the monster id, so "0123" gives 123.
            int monsterID = int.Parse(m_monsterIconInfoStr.Substring(1, 4));
            return monsterID;
        }
    }
    /// <summary>モンスターアイコンから覚醒済みフラグを取り出して返す</summary>
    public bool IsArousal
    {
        get
        {
            if (m_monsterIconInfoStr == null)
            {
                return false;
            }
            if (m_monsterIconInfoStr.Length != MONSTER_ICON_INFO_LENGTH)
            {
                return false;
            }
            // Character 7 is a single digit passed to IsMState with the AWAKE flag. ExUnlock tests
            // the same digit with EXABI, so one digit carries both states.
            return UserMonster.IsMState(int.Parse(m_monsterIconInfoStr.Substring(7, 1)), UserMonster.MSTATE_BF.AWAKE);
        }
    }
    /// <summary>モンスターアイコンからEXアビ開放済みフラグを取り出して返す</summary>
    public bool ExUnlock
    {
        get
        {
            if (m_monsterIconInfoStr == null)
            {
                return false;
            }
            if (m_monsterIconInfoStr.Length != MONSTER_ICON_INFO_LENGTH)
            {
                return false;
            }
            // Reads the same state digit as IsArousal but tests the EXABI flag.
            return UserMonster.IsMState(int.Parse(m_monsterIconInfoStr.Substring(7, 1)), UserMonster.MSTATE_BF.EXABI);
        }
    }
    /// <summary>モンスターアイコンからスキンのIDを取り出して返す</summary>
    public int MonsterSkinID
    {
        get
        {
            if (m_monsterIconInfoStr == null)
            {
                return 0;
            }
            if (m_monsterIconInfoStr.Length != MONSTER_ICON_INFO_LENGTH)
            {
                return 0;
            }
            // Characters 8 to 11 hold the skin id as four digits.
            int skinId = int.Parse(m_monsterIconInfoStr.Substring(8, 4));
            return skinId;
        }
    }
    /// <summary>モンスターアイコンから元であるカテゴリを取り出して返す</summary>
    public AssetData.CATEGORY SourceAssetCategory
    {
        get
        {
            if (m_monsterIconInfoStr == null)
            {
                return AssetData.CATEGORY.NONE;
            }
            if (m_monsterIconInfoStr.Length != MONSTER_ICON_INFO_LENGTH)
            {
                return AssetData.CATEGORY.NONE;
            }
            // Character 0 selects the source. 1 means MONSTER and 2 means WEAPON, and any other
            // digit also falls back to MONSTER. Only a missing or wrong-length string yields NONE.
            int sourceAssetCategory = int.Parse(m_monsterIconInfoStr.Substring(0, 1));
            switch (sourceAssetCategory)
            {
                case 1:
                    return AssetData.CATEGORY.MONSTER;
                case 2:
                    return AssetData.CATEGORY.WEAPON;
                default:
                    return AssetData.CATEGORY.MONSTER;
            }
        }
    }
    /// <summary>ソウル数が上限を超えているかどうか</summary>
    public bool IsSoulBurst
    {
        // Compares the parsed soul count with the master-data limit for the parsed monster id.
        // When the icon string is missing or malformed, both values read as 0.
        get { return MonsterSouls > masterDataManager.Instance.getSoulLimit(MonsterID); }
    }
    /// <summary>リボン情報を返す</summary>
    public int RibbonType
    {
        get { return ribbonType; }
    }
    /// <summary>リボンID</summary>
    public int RibbonId
    {
        get {return ribbonId;}
    }
    /// <summary>報酬タイプのカテゴリを返す</summary>
    public PRIZE_CATEGORY PrizeCategory
    {
        get { return m_prizeCategory; }
    }
    /// <summary>条件のパーセント</summary>
    public int BonusRate
    {
        get { return bonusRate; }
        // Writable, so callers can change the rate after construction. The generated texts do not
        // read it.
        set { bonusRate = value; }
    }
    /// <summary>条件の由来</summary>
    public int BonusType
    {
        get { return bonusType; }
        set { bonusType = value; }
    }
    /// <summary>ドロップメッセージを返す</summary>
    public string DisplayName
    {
        get { return displayName; }
        // A caller can assign a replacement message after InitItemRewardMessage has built one.
        set { displayName = value; }
    }
    /// <summary>オーバーライドされている場合テキストが設定されている</summary>
    public string OverrideMessage
    {
        get { return overrideMsg; }
    }
    /// <summary>報酬名を返す</summary>
    public string RewardDiscription
    {
        get { return rewardName; }
        // A caller can replace the label built by InitRewardDiscription.
        set { rewardName = value; }
    }
     /// <summary>サブネームを返す</summary>
    public string SubName
    {
        get { return subName; }
        set { subName = value; }
    }
    public string ItemName
    {
        get;
        private set;
    }
    /// <summary>
    /// The original count of a fishing-style drop, moved here from num. It stays 0 for all other
    /// entries.
    /// </summary>
    public int Size
    {
        get;
        private set;
    }
    /// <summary>
    /// A format string with one placeholder for Size. Any non-empty value marks the event drop as a
    /// catch.
    /// </summary>
    public string UnitFormat
    {
        get;
        private set;
    }
    /// <summary>
    /// Set only in the event-drop constructor, and only when UnitFormat is non-empty.
    /// </summary>
    public bool IsFishing
    {
        get;
        private set;
    }
    /// <summary>
    /// True only for catches whose record carried a positive totalNum. Reward-record entries always
    /// have max 0.
    /// </summary>
    public bool IsUpdateRecord
    {
         get{ return IsFishing && 0 < max; }
    }
    /// <summary>
    /// Read from event drops. A positive value on a catch sets the WEAPON_BONUS ribbon.
    /// </summary>
    public int WeaponId
    {
        get;
        private set;
    }
    public int WeaponSoul
    {
        get;
        private set;
    }
    /// <summary>結果にて表示しないかどうか</summary>
    public bool HiddenAtResult
    {
        get
        {
            // Nine asset categories are always hidden from the result list, whatever their reward
            // type or count.
            if (AssetCategory == AssetData.CATEGORY.MONSTER_EXP)
            {
                return true;
            }
            if (AssetCategory == AssetData.CATEGORY.USER_EXP)
            {
                return true;
            }
            if (AssetCategory == AssetData.CATEGORY.ABILITY)
            {
                return true;
            }
            if (AssetCategory == AssetData.CATEGORY.MANA_LEVELUP)
            {
                return true;
            }
            if (AssetCategory == AssetData.CATEGORY.MAX_STAMINA)
            {
                return true;
            }
            if (AssetCategory == AssetData.CATEGORY.DECK_EXTEND)
            {
                return true;
            }
            if (AssetCategory == AssetData.CATEGORY.GRADE_FRAME)
            {
                return true;
            }
            if (AssetCategory == AssetData.CATEGORY.ARTIFACT_SLOT)
            {
                return true;
            }
            if (AssetCategory == AssetData.CATEGORY.EX_ABILITY)
            {
                return true;
            }
            // A soul-luck prize without an asset is hidden when the soul count is 0 or 1. A
            // missing or wrong-length icon string reads as 0, so it is hidden too, while "00"
            // reads as 100 and is shown.
            if (PrizeCategory == PRIZE_CATEGORY.SOUL_LUCK
                && AssetCategory == AssetData.CATEGORY.NONE
                && MonsterSouls <=  1)
            {
                return true;
            }
            return false;
        }
    }
    
    /// <summary>
    /// クリア報酬の際のアイテムリストに表示される報酬メッセージ生成
    /// </summary>
    private void InitItemRewardMessage(string itemName="")
    {
        // The first switch settles the item name by category. The itemName argument survives only
        // for TREASURE_EVENT, and every other branch overwrites it. MONSTER_CHUNK and NONE set
        // displayName themselves and return before the reward-type wording is applied.
        switch (assetCategory)
        {
            case AssetData.CATEGORY.TREASURE_EVENT:
                break;
            case AssetData.CATEGORY.MONSTER_CHUNK:
                // Looks up the chunk record for its sort id and converts the chunk asset id into
                // the monster whose name is shown.
                MonsterChunkTable.MonsterChunkData monsterChunkData = MasterDataAssets.GetMonsterChunkRecord(assetId);
                int monsterId = masterDataManager.Instance.monsterChunkIdToMonsterId(assetId);
                monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
                string addText = string.Empty;
                // Four reward types put a localized source phrase and a line break before the
                // chunk message. All other types get no prefix.
                if (rewardType == REWARD_TYPE.REWARD_SOUL)
                {
                    addText = UIManager.LocalizeKey("STAGE_CLEAR_ITEM_BY_SOUL", "ソウル報酬で");
                    addText += "\n";
                }
                else if (rewardType == REWARD_TYPE.REWARD_ABILITY)
                {
                    addText = UIManager.LocalizeKey("STAGE_CLEAR_ITEM_BY_ABILITY", "アビリティ報酬で");
                    addText += "\n";
                }
                else if (rewardType == REWARD_TYPE.REWARD_SEASONAL)
                {
                    addText = UIManager.LocalizeKey("STAGE_CLEAR_ITEM_BY_SEASONAL");
                    addText += "\n";
                }
                else if (rewardType == REWARD_TYPE.REWARD_ELEMENTAL_CARD_DROP)
                {
                    addText = UIManager.LocalizeKey("STAGE_CLEAR_ITEM_BY_ELEMENTAL_CARD_DROP", "エレメンタルカード報酬で");
                    addText += "\n";
                }
                string rewardFormat = UIManager.LocalizeKey("RESULT_ITEM_TEXT", "{0} かけら{1} を \\n{2}つ 手に入れた");
                // Fills the pattern with the monster name, the localized piece name for the sort
                // id (the sort id itself if no text exists) and the count. For example, sort id 2
                // looks up MONSTER_PIECE_NUMBER_NAME_2 with the fallback "2".
                itemName = addText + string.Format(rewardFormat, monsterMasterData.MonsterName, UIManager.LocalizeKey("MONSTER_PIECE_NUMBER_NAME_" + monsterChunkData.SortId, ""+monsterChunkData.SortId), num);
                displayName = itemName;
                return;
            
            case AssetData.CATEGORY.ARTIFACT:
            {
                ArtifactMasterCache artifactMaster = Singleton<ArtifactManager>.Instance.GetArtifactMaster(assetId);

                // If no artifact master exists for the id, an empty name is inserted into the
                // pattern rather than skipping the entry.
                if (artifactMaster != null)
                {
                    itemName = artifactMaster.Name;
                }
                else
                {
                    itemName = string.Empty;
                }

                string rewardKey = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_ARTIFACT", "アビリティカード「{0}」");
                itemName = UIUtil.Format(rewardKey, itemName);
                break;
            }

            case AssetData.CATEGORY.WEAPON:
            {
                WeaponMasterCache weaponMaster = Singleton<WeaponManager>.Instance.GetWeaponMaster(assetId);

                // If no weapon master exists for the id, an empty name is used, just as for
                // artifacts.
                if (weaponMaster != null)
                {
                    itemName = weaponMaster.FirstWpnName;
                }
                else
                {
                    itemName = string.Empty;
                }

                string rewardKey = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_WEAPON", "武器「{0}」");
                itemName = UIUtil.Format(rewardKey, itemName);
                break;
            }

            case AssetData.CATEGORY.TITLE:
            {
                string rewardKey = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_TITLE", "称号「{0}」");
                // Titles and skins take their names from the generic asset-name lookup, wrapped in
                // a category-specific pattern.
                itemName = UIUtil.Format(rewardKey, AssetData.GetAssetName(assetCategory, assetId));
                break;
            }

            case AssetData.CATEGORY.MONSTER_SKIN:
            {
                string rewardKey = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_SKIN", "スキン「{0}」");
                itemName = UIUtil.Format(rewardKey, AssetData.GetAssetName(assetCategory, assetId));
                break;
            }

            case AssetData.CATEGORY.NONE:
                // A record with no asset means the drop failed. Only the localized failure word is
                // stored and no count or reward wording is added.
                displayName = UIManager.LocalizeKey("DROP_FAILED", "失敗");
                return;

            default:
                // Any other category uses the generic name lookup as it is.
                itemName = AssetData.GetAssetName(assetCategory, assetId);
                break;
        }

        // 詳細化したRewardType毎
        string format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_DROP", "{0}を{1}手に入れた");
        // Picks the sentence pattern by reward type. Types not listed here, such as NONE, PRESENT
        // or the skill types, keep the plain drop pattern set just above.
        switch (rewardType)
        {
            case ResultItem.REWARD_TYPE.REWARD_CLEAR:
            case ResultItem.REWARD_TYPE.REWARD_ENEMY_DROP:
                // Clear and enemy-drop rewards of MATERIAL items use the plain drop wording. Every
                // other category gets the wording that names the clear reward.
                if (assetCategory == AssetData.CATEGORY.MATERIAL)
                {
                    format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_DROP", "{0}を{1}手に入れた");
                }
                else
                {
                    format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_CLEAR", "クリア報酬で{0}を{1}手に入れた");
                }
                break;
            case ResultItem.REWARD_TYPE.REWARD_NO_CONTINUE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_NO_CONTINUE", "ノーコン報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_FIRST_CLEAR:
                format = UIManager.LocalizeKey("STAGE_CLEAR_FIRST_CLEAR", "初回クリア報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ALL_PARTY_BACK:
                format = UIManager.LocalizeKey("STAGE_CLEAR_ALL_PARTY_BACK", "全員生還報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_MULTI_PLAY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_MULTI_PLAY", "みんなでプレイ報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_FIRST_GROUP_UP:
                format = UIManager.LocalizeKey("STAGE_CLEAR_FIRST_GROUP_UP", "初顔合わせ報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_HOST:
                format = UIManager.LocalizeKey("STAGE_CLEAR_HOST", "オーナー報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_DROP:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_DROP", "{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SINGLE:
                // This pattern and both score patterns take three placeholders, with the floor or
                // score first. The final formatting step passes three arguments only for those
                // types.
                format = UIManager.LocalizeKey("STAGE_CLEAR_SINGLE", "{0}階クリア報酬で{1}を{2}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SOUL:
                format = UIManager.LocalizeKey("STAGE_CLEAR_SOUL", "ソウル報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_BEGINNER_SP:
                format = UIManager.LocalizeKey("STAGE_CLEAR_BEGINNER_SP", "初クリア支援ボーナスで{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SOLO_NO_CONTINUE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_SOLO_NO_CONTINUE", "ひとりでノーコンボーナスで{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_BROTHER_BONUS:
                format = UIManager.LocalizeKey("STAGE_CLEAR_BROTHER_BONUS", " フレンドボーナスで{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SOLO_ONLY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_SOLO_ONLY", "ひとりで専用報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_MULTI_ONLY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_MULTI_ONLY", "みんなで専用報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_MULTI_HOST_ONLY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_MULTI_HOST_ONLY", "みんなでホスト報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_MULTI_GUEST_ONLY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_MULTI_GUEST_ONLY", "みんなでゲスト報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SPECIAL:
                format = UIManager.LocalizeKey("STAGE_CLEAR_SPECIAL", "クリア条件達成報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_REQUIREMENT:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REQUIREMENT", "チャレンジ報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ABILITY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_ABILITY", "アビリティ報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_TRY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_TRY", "挑戦報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SPEED_CLEAR:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_SPEED_CLEAR", "最速攻略報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SCORE_CLEAR:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_SCORE_CLEAR", "{0}スコア達成報酬で{1}を{2}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ARENA_PLAYER:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_ARENA_PLAYER_CLEAR", "プレイヤーバトル報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_BATTLE_ARENA:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_ARENA_CLEAR", "アリーナバトル報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SEASONAL:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_SEASONAL");
                break;
            case ResultItem.REWARD_TYPE.REWARD_GUILD_RAID_SOLO:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_GUILD_RAID_SOLO", "個人スコア報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ENCOUNTER_CHALLENGE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_ENCOUNTER", "チャレンジ報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ENCOUNTER_EXTRA_CHALLENGE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_ENCOUNTER_EXTRA", "チャレンジ追加報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ELEMENTAL_CARD_DROP:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_ELEMENTAL_CARD_DROP", "エレメンタルカード報酬で{0}を{1}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_CAVE_TOTAL_SCORE:
                // The cave patterns format the score themselves with "#,0", so the raw integer is
                // passed to them later.
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_CAVE_TOTAL_SCORE", "累計{0:#,0}スコア達成報酬で{1}を{2}手に入れた");
                break;
            case ResultItem.REWARD_TYPE.REWARD_CAVE_SINGLE_SCORE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_REWARD_CAVE_SINGLE_SCORE", "{0:#,0}スコア達成報酬で{1}を{2}手に入れた");
                break;
        }

        //管理画面からオーバーライド指定がある場合
        if (!string.IsNullOrEmpty(overrideMsg))
        {
            // An override message replaces the whole pattern. It must use the same placeholder
            // layout as the reward type, with {0} the item and {1} the count, or three slots for
            // floor and score types.
            format = overrideMsg;
        }

        string numStr = string.Empty;

        // Game money puts the amount in front of the name with thousands separators, for example
        // 12345 becomes "12,345" followed by the name. The count slot then stays empty.
        if (assetCategory == AssetData.CATEGORY.GAME_MONEY)
        {
            numStr = string.Empty;
            itemName = string.Format("{0}{1}", string.Format("{0:#,##0}", num), itemName);
        }
        else if (num > 1 || assetCategory == AssetData.CATEGORY.STAR_PIECE)
        {
            // Counts above 1 get a counter suffix, and star pieces get one even when the count is
            // 1. Monsters use their own counter word. A count of 1 for other categories leaves the
            // slot empty.
            numStr = string.Format(UIManager.LocalizeKey("ITEM_NUM", "{0}つ"), num);
            if (assetCategory == AssetData.CATEGORY.MONSTER)
            {
                numStr = string.Format(UIManager.LocalizeKey("MONSTER_NUM", "{0}体"), num);
            }
        }

        // 報酬名をDisplayNameに設定
        // 各例であるソウル、クエストイベント、ソロタワーの際周りで個別処理
        if (rewardType == ResultItem.REWARD_TYPE.REWARD_SINGLE)
        {
            // Solo prizes insert the prize id first. GetRewardType maps the SOLO category to this
            // type, and the prize id fills the first slot.
            displayName = string.Format(format, m_prizeId, itemName, numStr);
        }
        else if (rewardType == ResultItem.REWARD_TYPE.REWARD_SCORE_CLEAR)
        {
            // The score is formatted here with "#,##0" before insertion, so 1500000 appears as
            // "1,500,000".
            displayName = string.Format(format, exValue.ToString("#,##0"), itemName, numStr);
        }
        else if (rewardType == ResultItem.REWARD_TYPE.REWARD_CAVE_TOTAL_SCORE ||
            rewardType == ResultItem.REWARD_TYPE.REWARD_CAVE_SINGLE_SCORE)
        {
            // The raw exValue is passed because the cave patterns apply their own numeric format.
            displayName = string.Format(format, exValue, itemName, numStr);
        }
        else
        {
            // All remaining types fill just the item name and the count.
            displayName = string.Format(format, itemName, numStr);
        }
    }

    /// <summary>
    /// Builds the short reward label from rewardType alone, so InitRewardType must have run first.
    /// Floor and cave labels are filled with their numbers inside the switch, and the score label
    /// is filled after it.
    /// </summary>
    private void InitRewardDiscription()
    {
        // Serves as the label for any type that reaches the default branch below.
        string format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_REWARD_CLEAR", "クリア報酬");

        switch (rewardType)
        {
            case ResultItem.REWARD_TYPE.REWARD_CLEAR:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_REWARD_CLEAR", "クリア報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_NO_CONTINUE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_NO_CONTINUE", "ノーコン報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_FIRST_CLEAR:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_FIRST_CLEAR", "初回クリア報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ALL_PARTY_BACK:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_ALL_PARTY_BACK", "全員生還報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_MULTI_PLAY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_MULTI_PLAY", "みんなでプレイ報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_FIRST_GROUP_UP:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_FIRST_GROUP_UP", "初顔合わせ報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_HOST:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_HOST", "オーナー報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_DROP:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_REWARD_DROP", "クリア報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SINGLE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_SINGLE", "{0}階クリア報酬");
                // The floor number comes from m_prizeId, so prize id 12 fills the pattern with 12.
                format = string.Format(format, m_prizeId);
                break;
            case ResultItem.REWARD_TYPE.REWARD_SOUL:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_SOUL", "ソウルボーナス報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_BEGINNER_SP:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_BEGINNER_SP", "初クリア支援ボーナス");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SOLO_NO_CONTINUE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_SOLO_NO_CONTINUE", "ひとりでノーコン報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_BROTHER_BONUS:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_BROTHER_BONUS", "フレンド報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SOLO_ONLY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_SOLO_ONLY", "ひとりで専用報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_MULTI_ONLY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_MULTI_ONLY", "みんなで専用報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_MULTI_HOST_ONLY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_MULTI_HOST_ONLY", "みんなでオーナー報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_MULTI_GUEST_ONLY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_MULTI_GUEST_ONLY", "みんなでゲスト報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SPECIAL:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_SPECIAL", "クリア条件達成報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_REQUIREMENT:
                format = UIManager.LocalizeKey("TAG_REQUIREMENT_REWARD", "チャレンジ報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ENEMY_DROP:
                format = UIManager.LocalizeKey("STAGE_REWARD_TYPE_ENEMY_DROP", "撃破報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ABILITY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_ABILITY", "アビリティ報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_TRY:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_TRY", "挑戦報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SPEED_CLEAR:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_SPEED_CLEAR", "最速攻略報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SCORE_CLEAR:
                // Left unformatted here and filled with the separated exValue after the switch.
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_SCORE_CLEAR", "{0}スコア達成報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ARENA_PLAYER:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_ARENA_PLAYER", "プレイヤーバトル報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_BATTLE_ARENA:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_ARENA_ARENA", "アリーナバトル報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_SEASONAL:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_SEASONAL");
                break;
            case ResultItem.REWARD_TYPE.REWARD_GUILD_RAID_SOLO:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_GUILD_RAID_SOLO", "個人ダメージスコア報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ENCOUNTER_CHALLENGE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_ENCOUNTER", "チャレンジ報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ENCOUNTER_EXTRA_CHALLENGE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_ENCOUNTER_EXTRA", "チャレンジ追加報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_ELEMENTAL_CARD_DROP:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_ELEMENTAL_CARD", "エレメンタルカード報酬");
                break;
            case ResultItem.REWARD_TYPE.REWARD_CAVE_TOTAL_SCORE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_CAVE_TOTAL_SCORE", "累計{0:#,0}スコア達成報酬");
                // Cave labels format exValue through the pattern's own "#,0" specifier.
                format = string.Format(format, exValue);
                break;
            case ResultItem.REWARD_TYPE.REWARD_CAVE_SINGLE_SCORE:
                format = UIManager.LocalizeKey("STAGE_CLEAR_DISC_CAVE_SINGLE_SCORE", "{0:#,0}スコア達成報酬");
                format = string.Format(format, exValue);
                break;
            default:
                // Types without a label, such as NONE, PRESENT or the skill types, keep the
                // default clear label and only log a warning.
                Debug.LogWarning("存在しない報酬タイプ");
                break;
        }

        // Only the score type still has an empty slot at this point. Floor and cave labels were
        // already formatted.
        if (rewardType == ResultItem.REWARD_TYPE.REWARD_SCORE_CLEAR)
        {
            rewardName = string.Format(format, exValue.ToString("#,##0"));
        }
        else
        {
            rewardName = format;
        }
    }

    /// <summary>
    /// アイテム名の下に表示されるサブネームを設定する
    /// </summary>
    private void InitSubName()
    {
        // Resets the sub-name first, so every category except MONSTER_CHUNK ends with an empty
        // string.
        subName = string.Empty;
        switch (assetCategory)
        {
            case AssetData.CATEGORY.STAR_PIECE://スターピースは無し
                break;
            case AssetData.CATEGORY.ITEM://お宝は無し
                break;
            case AssetData.CATEGORY.TREASURE_EVENT://お宝イベントは無し
                break;
            case AssetData.CATEGORY.MONSTER://モンスターは無し
                break;
            case AssetData.CATEGORY.MONSTER_CHUNK:
                MonsterChunkTable.MonsterChunkData monsterChunkData = MasterDataAssets.GetMonsterChunkRecord(assetId);
                // Shows the localized piece name for the chunk's sort id, falling back to the sort
                // id as text.
                subName = UIManager.LocalizeKey("MONSTER_PIECE_NUMBER_NAME_" + monsterChunkData.SortId, ""+monsterChunkData.SortId);
                break;
            case AssetData.CATEGORY.MATERIAL:
                break;
            default:
                // Categories not listed, including WEAPON, ARTIFACT and NONE, keep the empty
                // sub-name and log a warning.
                Debug.LogWarning("予期せぬアセットカテゴリ:" + assetCategory);
                break;
        }
    }
    /// <summary>
    /// クエストの報酬カテゴリ（prizeCategory）とprizeIdからリソース上のタイプを得る
    /// </summary>
    public static REWARD_TYPE GetRewardType(int _prizeCategory, int _prizeId)
    {
        // Maps a prize category and prize id to a reward type. Some categories take a fixed type,
        // QUEST uses the id as the type, and masked categories add the id to a base value. The
        // result is returned and no state is changed.
        REWARD_TYPE rewardType = ResultItem.REWARD_TYPE.NONE;
        switch (_prizeCategory)
        {
            case (int)ResultItem.PRIZE_CATEGORY.QUEST:
                // Quest prize ids are reward type values already, so id 4 becomes
                // REWARD_FIRST_CLEAR. An id with no member still casts, and then it reaches the
                // default branches of the text builders.
                rewardType = (REWARD_TYPE)_prizeId;
                break;
            case (int)ResultItem.PRIZE_CATEGORY.SOUL_LUCK:
                rewardType = ResultItem.REWARD_TYPE.REWARD_SOUL;
                break;
            case (int)ResultItem.PRIZE_CATEGORY.SOLO:
                rewardType = ResultItem.REWARD_TYPE.REWARD_SINGLE;
                break;
            case (int)ResultItem.PRIZE_CATEGORY.EVENT:
                // Example: event prize id 2 gives 400 + 2 = 402, which is REWARD_SKILL_BONUS.
                rewardType = (REWARD_TYPE)(ResultItem.REWARD_SKILL_MASK + _prizeId);
                break;
            case (int)ResultItem.PRIZE_CATEGORY.ARENA:
                rewardType = ResultItem.REWARD_TYPE.REWARD_BATTLE_ARENA;
                break;
            case (int)ResultItem.PRIZE_CATEGORY.SPECIAL:
                // Special prize id 1 is the solo no-continue bonus. Every other id is treated as a
                // clear-condition reward.
                if (_prizeId == 1)
                {
                    rewardType = ResultItem.REWARD_TYPE.REWARD_SOLO_NO_CONTINUE;
                }
                else
                {
                    rewardType = ResultItem.REWARD_TYPE.REWARD_SPECIAL;
                }
                break;
            case (int)ResultItem.PRIZE_CATEGORY.ABILITY:
                rewardType = ResultItem.REWARD_TYPE.REWARD_ABILITY;
                break;
            case (int)ResultItem.PRIZE_CATEGORY.SOLO_TOWER:
                // Example: tower prize id 3 gives 803, which is REWARD_SCORE_CLEAR. Its text is
                // filled from exValue rather than the floor.
                rewardType = (REWARD_TYPE)(ResultItem.REWARD_SOLO_TOWER_MASK + _prizeId);
                break;
            case (int)ResultItem.PRIZE_CATEGORY.REQUIREMENT_REWARD:
                rewardType = ResultItem.REWARD_TYPE.REWARD_REQUIREMENT;
                break;
            case (int)ResultItem.PRIZE_CATEGORY.ARENA_WITH_PLAYER:
                rewardType = ResultItem.REWARD_TYPE.REWARD_ARENA_PLAYER;
                break;
            case (int)ResultItem.PRIZE_CATEGORY.SEASONAL:
                rewardType = ResultItem.REWARD_TYPE.REWARD_SEASONAL;
                break;
            case (int)ResultItem.PRIZE_CATEGORY.GUILD_RAID:
                rewardType = (REWARD_TYPE)(ResultItem.REWARD_GUILD_RAID_MASK + _prizeId);
                break;
            case (int)ResultItem.PRIZE_CATEGORY.ENCOUNTER:
                rewardType = (REWARD_TYPE)(ResultItem.REWARD_ENCOUNTER_MASK + _prizeId);
                break;
            case (int)ResultItem.PRIZE_CATEGORY.ELEMENTAL_CARD_DROP:
                rewardType = ResultItem.REWARD_TYPE.REWARD_ELEMENTAL_CARD_DROP;
                break;
            case (int)ResultItem.PRIZE_CATEGORY.CAVE:
                rewardType = (REWARD_TYPE)(ResultItem.REWARD_CAVE_MASK + _prizeId);
                break;
            case (int)ResultItem.PRIZE_CATEGORY.NONE:
                rewardType = ResultItem.REWARD_TYPE.NONE;
                break;
            default:
                // Unknown integers are logged as errors and treated as NONE rather than throwing.
                Debug.LogError("存在しないprize category " + _prizeCategory);
                rewardType = ResultItem.REWARD_TYPE.NONE;
                break;
        }
        return rewardType;
    }
    /// <summary>
    /// クエストの報酬カテゴリ（prizeCategory）とprizeIdからリソース上のタイプを得る
    /// </summary>
    private void InitRewardType()
    {
        // Stores the mapping for this entry. The other Init methods depend on this value, so it
        // must run first.
        rewardType = GetRewardType((int)m_prizeCategory, m_prizeId);
    }    
    
    public void Play()
    {
	}

    // クエストにおける報酬の種類
    public enum PRIZE_CATEGORY
    {
        NONE = 0,
        QUEST = 1,              // クリア
        SOUL_LUCK = 2,          // ソウルコンプリート
        SOLO = 3,               // 順位
        EVENT = 4,              // イベント（降臨特別ボーナス）
        ARENA = 5,              // アリーナ
        SPECIAL = 6,            // クリア条件報酬
        ABILITY = 7,            // アビリティ
        SOLO_TOWER = 8,         // ソロタワー階層
        REQUIREMENT_REWARD = 10,    // クリア条件報酬
        ARENA_WITH_PLAYER = 11, // プレイヤー対戦
        SEASONAL = 12,          // 季節イベント
        GUILD_RAID = 13,        // ギルドレイド
        ENCOUNTER = 14,         // エンカウント
        ELEMENTAL_CARD_DROP = 17,//エレメンタルカードドロップ
        CAVE = 18,              // cave
    }

    /// <summary>
    /// Values are grouped in ranges whose bases match the mask constants above, so a masked prize
    /// id lands on 401 to 403, 801 to 803, 1301, 1401 to 1402 or 1801 to 1802. Quest prize ids are
    /// cast to these values directly.
    /// </summary>
    public enum REWARD_TYPE
    {
        NONE                        = 0,    // 不定
        REWARD_CLEAR                = 1,    // クリア報酬(降臨報酬も含めてこれ)
        REWARD_NO_CONTINUE          = 3,    // ノーコン報酬
        REWARD_FIRST_CLEAR          = 4,    // 初回クリア報酬
        REWARD_ALL_PARTY_BACK       = 5,    // 全員生還報酬
        REWARD_MULTI_PLAY           = 6,    // みんなでプレイ報酬
        REWARD_FIRST_GROUP_UP       = 7,    // 初顔合わせ報酬
        REWARD_HOST                 = 8,    // オーナー報酬
        REWARD_BEGINNER_SP          = 10,   // 初クリア支援ボーナス
        REWARD_SOLO_NO_CONTINUE     = 11,   // ひとりでノーコンボーナス
        REWARD_BROTHER_BONUS        = 12,   // フレンドボーナス

        REWARD_DEFIND               = 50,   // 定義済み報酬

        REWARD_SOLO_ONLY            = 54,   // ひとりで専用
        REWARD_MULTI_ONLY           = 55,   // 二人以上クリア報酬
        REWARD_MULTI_HOST_ONLY      = 56,   // 二人以上でのクリアオーナー報酬
        REWARD_MULTI_GUEST_ONLY     = 57,   // 二人以上でのクリアゲスト報酬

        REWARD_PRESENT          = 100,  // プレゼント
        REWARD_DROP             = 101,  // ドロップ報酬
        REWARD_SINGLE           = 102,  // 単体報酬
        REWARD_SOUL             = 103,  // ソウル達成報酬
        REWARD_ABILITY          = 104,  // アビリティ達成報酬
        REWARD_SEASONAL         = 105,  // 季節イベント報酬

        REWARD_SKILL_COUNT      = 401,  // スキルカウント報酬
        REWARD_SKILL_BONUS      = 402,  // スキルカウントボーナス報酬
        REWARD_ALL_SKILL        = 403,  // スキルアビリティ時の全体報酬

        REWARD_BATTLE_ARENA     = 501,  // アリーナの報酬
        REWARD_ARENA_PLAYER     = 502,  // プレイヤー対戦の報酬
  
        REWARD_SPECIAL          = 600,  // クリア条件報酬
        REWARD_REQUIREMENT      = 601,  // チャレンジ報酬
        REWARD_ENEMY_DROP       = 700,  // 撃破報酬

        REWARD_TRY              = 801,  //挑戦報酬
        REWARD_SPEED_CLEAR      = 802,  //最速攻略報酬
        REWARD_SCORE_CLEAR      = 803,  //スコア達成報酬

        REWARD_GUILD_RAID_SOLO  = 1301, // ギルドレイド

        REWARD_ENCOUNTER_CHALLENGE      = 1401,
        REWARD_ENCOUNTER_EXTRA_CHALLENGE= 1402,
    
        REWARD_ELEMENTAL_CARD_DROP      = 1701,//エレメンタルカードドロップ報酬

        REWARD_CAVE_TOTAL_SCORE         = 1801,//cave累計スコア報酬
        REWARD_CAVE_SINGLE_SCORE        = 1802,//caveスコア報酬
    }

    /// <summary>
    /// The event-drop constructor sets only NONE or WEAPON_BONUS. Reward records copy any integer
    /// from the server, so a value may have no member here.
    /// </summary>
    public enum RIBBON_TYPE
    {
        NONE       = 0,

        BOOST                        = 1,   // ブースト
        TRIBE_BOOST                  = 2,   // 種族ブースト
        GUILD_BOOST                  = 3,   // ギルドブースト
        DROP_GAUGE_BONUS             = 4,   // ドロップゲージボーナス
        DROP_BEGINNER_CAMPAIGN       = 5,   // 初心者特別報酬
        DROP_BEGINNER_CAMPAIGN_LARGE = 6,   // 初心者特別大型報酬
        DROP_CAMPAIGN                = 7,   // ドロップキャンペーン
        DROP_CAMPAIGN_LARGE          = 8,   // ドロップキャンペーン大型
        WEAPON_BONUS                 = 9,   // 武器スカウトボーナス
    
        RESULT_RIBBON_TYPE_TW_VIP            = 101 ,
        RESULT_RIBBON_TYPE_TW_USEITEM        = 104 ,
        RESULT_RIBBON_TYPE_TW_VIP_USEITEM    = 105 ,
        
    }
}
