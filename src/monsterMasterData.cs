/*
 * Holds one monster's read-only master record, built by makeInstance from a
 * MonsterTable.MonsterData row. When makeInstance gets an evolveMap, it appends each new record to
 * a per-category list in that map, so every record of one category ends up sharing a single list
 * in call order. SetNextEvolveMonster must then run on each record with that same map: it attaches
 * the shared list, finds the next entry and fixes the last evolution id. The evolution-step
 * queries search that attached list, so before linking they log an error and return null or 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * monsterマスターデータ
 */
public class monsterMasterData
{
    /// <summary>
    /// What a conditional ability raises.
    /// </summary>
    public enum ABILITY_CONDITION_TYPE
    {
        CONDITION_TYPE_HPANDATK,
        CONDITION_TYPE_HP,
        CONDITION_TYPE_ATTACK,
    }

    /// <summary>
    /// Bits of dropPosition; the places that MonsterDropPosition names keep its bits.
    /// </summary>
    public enum DropPosition
    {
        /// <summary>
        /// These four take their values from MonsterDropPosition; the five after them sit on bits 8
        /// to 12, e.g. GACHA_A is 512, so a dropPosition value can be tested with a bitwise AND.
        /// </summary>
        ARENA = (int)MonsterDropPosition.BattleArena,
        CHAMPIONSHIP = (int)MonsterDropPosition.Championship,
        CHUNK = (int)MonsterDropPosition.Flagment,
        DIVINE_PALACE = (int)MonsterDropPosition.DivinePalace,
        EVOLUTION = 1 << 8,
        GACHA_A = 1 << 9,
        GACHA_B = 1 << 10,
        LOGIN = 1 << 11,
        SECRET = 1 << 12,
    }

    #region Enum
    public enum MONSTER_GENDER
    {
        UNSET		= -1,	// 未設定
        NONE		= 0,	// 中性
        MALE		= 1,	// 男性
        FEMALE		= 2,	// 女性
        BOTH		= 3,	// 男女両方

    }
    public enum MONSTER_ATTRIBUTE
    {
        ATTRIBUTE_NONE 		= 0,// 属性無し
        ATTRIBUTE_RED		= 1,// 属性赤
        ATTRIBUTE_BLUE		= 2,// 属性青
        ATTRIBUTE_GREEN		= 3,// 属性緑
        ATTRIBUTE_YELLOW	= 4,	// 属性黄
        ATTRIBUTE_PURPLE	= 5,	// 属性紫
        /// <summary>
        /// ATTRIBUTE_MAX equals ATTRIBUTE_PURPLE (5), so it marks the last of the five colours;
        /// TUTORIAL, FAIRY and BERRY_MAX lie above that bound.
        /// </summary>
        ATTRIBUTE_MAX		= 5,	// 属性：MAX
        ATTRIBUTE_TUTORIAL  = 6,	// 属性：チュートリアル
        ATTRIBUTE_FAIRY     = 7,    // 属性：ティアラ
        ATTRIBUTE_BERRY_MAX	= 99,	// シードの最大（スキルPt用）
        /// <summary>
        /// NONE is a second name for 0, so two members of this enum share that value.
        /// </summary>
        NONE = ATTRIBUTE_NONE,
    }

    public enum MONSTER_TRIBE
    {
        TRIBE_NONE 						= 0,// 部族無し
        TRIBE_BEAST						= 1,// 獣タイプ
        TRIBE_SPIRIT	  				= 2,// 精霊タイプ
        TRIBE_DRAGON	  					= 3,// 竜タイプ
        TRIBE_DEVIL 						= 4,// 悪魔タイプ
        TRIBE_GOD							= 5,// 神タイプ
        TRIBE_HUMAN	  				= 6,// 人タイプ
        TRIBE_IMMORTALITY	  		= 7,// 不死タイプ
        TRIBE_NATURE  					= 8,// 自然タイプ
        TRIBE_EVOLUTION				= 9,// 進化タイプ				(進化素材には登録できない）
        TRIBE_ENHANCE					= 10,// 強化タイプ				(進化素材には登録できない）
        TRIBE_SALE							= 11,// 売却タイプ				(進化素材には登録できない）
        TRIBE_SKILL                       = 12,// スキル強化タイプ		(進化素材、強化素材には登録できない）
        TRIBE_SKILL_RATE                = 13,// スキル発動率記タイプ	(進化素材、強化素材には登録できない）
        TRIBE_LIMIT						  = 14,		// 限界突破タイプ		(進化素材、強化素材、売却素材には登録できない)
        /// <summary>
        /// These aliases bound the range 0 to 8; tribes 9 to 14 lie above TRIBE_DECK_UPPER.
        /// </summary>
        TRIBE_DECK_LOWER				= TRIBE_NONE,	    // デッキの限界値
        TRIBE_DECK_UPPER				= TRIBE_NATURE,// デッキの限界値
        NONE = TRIBE_NONE,
    }

    /**
     * [INGAME]進化元基準のサイズ
     */
    public enum _MONSTER_SCALE
    {
        SCALE_SMALL				= 1,	/**< 小					*/
        SCALE_MIDDLE 			= 2,	/**< 中					*/
        SCALE_BIG				= 3,	/**< 大					*/
        SCALE_SPECIAL_BIG		= 4		/**< 大サイズの特別 	*/
    }

    public enum MONSTER_DROP_TYPE
    {
        /// <summary>
        /// Each member is a single bit, from 0x1 up to 0x20000, so several drop types can be OR-ed
        /// into one int.
        /// </summary>
        Evolution                    = 0x1,
        Quest                        = 0x2,
        Events                       = 0x4,
        Chunk                        = 0x8,
        GachaA                       = 0x10,
        GachaB                       = 0x20,
        LogIn                        = 0x40,
        Crystal                      = 0x80,     // クリスタル
        Collaboration                = 0x100,    // コラボ
        SingleEvent                  = 0x200,    // 単体イベント
        Arena                        = 0x400,    // 闘技場
        ClearingHouse                = 0x800,    // 宝箱召喚
        ClearingHouseAllowSeed       = 0x1000,   // ↑種しか受け付けない
        DivinePalace                 = 0x2000 ,   // 神の宮殿
        Championship                 = 0x4000,    // 王者決定戦
        Underground                  = 0x8000,    // 地底
        Mysterious                   = 0x10000,   // 秘境
        Encounter                    = 0x20000,   // 遭遇
    }

    public enum REBIRTH_STAGE_SPECIAL_BIT
    {
        UNUSE_DIFFICULTY_CHANGE		= 1 << 0,		// 難易度変更スキルを使わない
    };
    #endregion

    #region Constant
    /// <summary>
    /// This is the same 0 that EvolutionAfterID and EvolutionBeforeID return when no such monster
    /// is found.
    /// </summary>
    public const int ID_NONE 				= 0;
    public const int RARE_MAX 				= 7;
    public const int SOUL_RANGE_LV1 		= 10;
    public const int SOUL_RANGE_LV2 		= 30;
    public const int SOUL_RANGE_LV3 		= 99;

    public const int SOUL_SLASH_LV1 	= 10;
    public const int SOUL_SLASH_LV2 	= 30;

    public const int MONSTER_DROP_TYPE_MAX = 16;
    #endregion

    #region Field
    private int monster_id;
    private int monster_collection_id;
    private int monster_category_id;
    private string monster_name;
    private string explanation;
    private string short_explanation;
    private int evolution_step;
    private int evolution_type;
    private int rare;
    /// <summary>
    /// Written only through the private BaseRare setter in makeInstance.
    /// </summary>
    int m_baseRare;
    private int max_level;
    private int attribute;
    private int attribute_sub;
    private int rebirth_stage_id;
    private int stage_status_bit;
    private int rebirth_ability_id;
    private int ex_ability_id;
    private int tribe;
    private int gender;
    private int secret_ability_id1;
    private int hp;
    private int hp_max;
    private int attack;
    private int attack_max;
    private int expTableID;
    private int price;
    private int size;
    private int focus_point_x;
    private int focus_point_y;
    private bool release_flg;
    private int soul_ability_group_id;
    private int soul_burst_status;
    private int soul_burst_use_num;

    /// <summary>
    /// makeInstance fills this only when it gets no evolveMap; with a map, SetNextEvolveMonster
    /// sets it from the last entry of the category list.
    /// </summary>
    private int last_evolution_monster_id;
    private bool premiumFlg;

    /// <summary>
    /// Filled once by SetNextEvolveMonster; null when this record is last in its list or the
    /// fallback lookup finds nothing.
    /// </summary>
    monsterMasterData next_evolve_monster;
    /// <summary>
    /// Set on the first SetNextEvolveMonster call so that later calls do nothing, whichever
    /// argument they pass.
    /// </summary>
    bool next_evolve_monster_check;
    /// <summary>
    /// One list shared by every record of the category, in the order makeInstance added them; stays
    /// null if linking ran without the map.
    /// </summary>
    List<monsterMasterData> m_evolveList;
    /// <summary>
    /// -1 means not computed yet; otherwise an index into m_evolveList cached by
    /// LastEvolveMonsterExcludeRebirth.
    /// </summary>
    int m_lastEvolveIdxExcludeRebirth = -1;
    #endregion

    #region Constructor
    private monsterMasterData(){}
    #endregion

    #region Property
    public int MonsterId			{ get { return monster_id;					} }
    public int MonsterCollectionId	{ get { return monster_collection_id;		} }
    public int MonsterCategoryId	{ get { return monster_category_id;			} }
    public string MonsterName		{ get { return monster_name;				} }
    public string Explanation		{ get { return explanation;					} }

    /// <summary>
    /// Falls back to explanation when the short text is null or empty; makeInstance always empties
    /// short_explanation, so records it builds return explanation, with its "\n" sequences already
    /// turned into line breaks.
    /// </summary>
    public string ShortExplanation	{ get { return short_explanation != null && 0 < short_explanation.Length ? short_explanation : explanation ;				} }


    public int EvolutionStep		{ get { return evolution_step;				} }
    public int EvolutionType		{ get { return evolution_type;				} }
    public int Rare					{ get { return rare;						} }
    public int BaseRare
    {
        get{ return m_baseRare;}
        private set{ m_baseRare = value;}
    }
    public int MaxLevel				{ get { return max_level;					} }
    public int Attribute			{ get { return attribute;					} }
    public int AttributeSub			{ get { return attribute_sub;				} }
    public int RebirthStageId		{ get { return rebirth_stage_id;			} }
    int StageStatusBit              { get { return stage_status_bit;            } }
    public int RebirthAbilityId		{ get { return rebirth_ability_id;			} }
    public int ExAbilityId			{ get { return ex_ability_id;          	    } }
    public int Tribe				{ get { return tribe;						} }
    public int Gender				{ get { return gender;						} }
    public int MaterialId			{ get; private set; }
    /// <summary>
    /// Picks the highest numbered slot that is positive: slot 3 = 0, slot 2 = 45, slot 1 = 12 gives
    /// 45; when slots 3 and 2 are both non-positive, slot 1 is returned whatever its value.
    /// </summary>
    public int ActionSkillId		{ get { return ActionSkillId3 > 0 ? ActionSkillId3 : (ActionSkillId2 > 0 ? ActionSkillId2 : ActionSkillId1);  } }
    public int ActionSkillId1       { get; private set; }
    public int ActionSkillId2       { get; private set; }
    public int ActionSkillId3       { get; private set; }
    public int AbilityId            { get; private set; }
    public int SecretAbilityId1		{ get { return secret_ability_id1;			} }
    public int Hp					{ get { return hp;							} }
    public int HpMax				{ get { return hp_max;						} }
    public int Attack				{ get { return attack;						} }
    public int AttackMax			{ get { return attack_max;					} }
    public int ExpTableID			{ get { return expTableID;					} }
    public int Price				{ get { return price;						} }
    public int Size					{ get { return size;						} }
    public int FocusPointX			{ get { return focus_point_x;				} }
    public int FocusPointY			{ get { return focus_point_y;				} }
    public bool ReleaseFlg			{ get { return release_flg;					} }
    public int SoulAbilityGroupId	{ get { return soul_ability_group_id;		} }
    public int SoulBurstStatus		{ get { return soul_burst_status;			} }
    /// <summary>
    /// True only when SoulBurstStatus is nonzero and SoulBurstUseNum is positive, since
    /// SoulBurstCount is 0 whenever the status is 0.
    /// </summary>
    public bool CanSoulBurst		{ get { return SoulBurstCount > 0;			} }
    /// <summary>
    /// For example status 5 and use num 3 give 3, while status 0 and use num 3 give 0.
    /// </summary>
    public int SoulBurstCount		{ get { return SoulBurstStatus == 0 ? 0 : SoulBurstUseNum;        } }
    public int SoulLimitWithBurst
    {
        get
        {
            // The burst status is added on top of the base soul limit, e.g. a limit of 99 with
            // status 10 gives 109.
            int soulLimit = masterDataManager.Instance.getSoulLimit(MonsterId);
            return soulLimit + SoulBurstStatus;
        }
    }
    public int SoulBurstUseNum		{ get { return soul_burst_use_num;			} }
    public int LastEvolutionMonsterId { get { return last_evolution_monster_id; } }

    public int SoulPieceGroupId { get; private set; }

    public int dropPosition { get; private set; } // ドロップ場所


    /// <summary>
    /// Asks MonsterManager on each read, by category, so nothing is cached here.
    /// </summary>
    public bool IsSeasonal			{ get { return Singleton<MonsterManager>.Instance.IsSeasonal(this.MonsterCategoryId); } }

	public bool PremiumFlg			{ get { return premiumFlg;					} }

    /**
     * 次の進化段のモンスターID
     */
    public int EvolutionAfterID
    {
        get
        {
            // Searches the attached category list for step + 1, e.g. step 2 looks for step 3;
            // returns 0 when no entry has that step or the list is not attached.
            int estep = evolution_step + 1;
            monsterMasterData dt = GetMonsterByEvolveStep( estep );
            if ( dt != null )
            {
                return dt.MonsterId;
            }

            return 0;
        }
    }

    /**
     * 前の進化段のモンスターID
     */
    public int EvolutionBeforeID
    {
        get
        {
            // Same search for step - 1; the first step of a category has no earlier entry and
            // yields 0.
            int estep = evolution_step - 1;
            monsterMasterData dt = GetMonsterByEvolveStep( estep );
            if ( dt != null )
            {
                return dt.MonsterId;
            }

            return 0;
        }
    }

    public monsterMasterData NextEvolveMonster
    {
        get
        {
            // Passing null means linking happens here only if it never ran; in that case the flag
            // is set, the masterDataManager fallback is used, and a later call with the map can no
            // longer attach m_evolveList.
            SetNextEvolveMonster( null );

            return next_evolve_monster;
        }
    }

    public monsterMasterData LastEvolveMonsterExcludeRebirth
    {
        get
        {
            if( m_evolveList == null )
            {
                Debug.LogError( "Am_evolveList is null mid=" + MonsterId );
                return null;
            }

            // The index is computed once and reused on later reads.
            if( m_lastEvolveIdxExcludeRebirth >= 0 )
            {
                return m_evolveList[ m_lastEvolveIdxExcludeRebirth ];
            }

            var idx = m_evolveList.Count - 1;

            var evolution = m_evolveList[ idx ];
            // The last list entry is the answer unless it has a rebirth stage; e.g. in a
            // four-entry list whose last entry has RebirthStageId 7, index 2 is returned and
            // cached.
            if( evolution.RebirthStageId<=0 )
            {
                m_lastEvolveIdxExcludeRebirth = idx;
                return evolution;
            }

            --idx;
            m_lastEvolveIdxExcludeRebirth = idx;
            return m_evolveList[ idx ];
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// Linear scan of the shared list that returns the first entry with the matching EvolutionStep,
    /// or null.
    /// </summary>
    public monsterMasterData GetMonsterByEvolveStep( int estep )
    {
        if( m_evolveList == null )
        {
            Debug.LogError( "Bm_evolveList is null mid=" + MonsterId );
            return null;
        }

        for( int i = 0; i < m_evolveList.Count; i++ )
        {
            if( m_evolveList[ i ].EvolutionStep == estep )
            {
                return m_evolveList[ i ];
            }
        }

        return null;
    }

    /// <summary>
    /// Only the first call per instance has any effect, because of next_evolve_monster_check.
    /// </summary>
    public void SetNextEvolveMonster( Dictionary<int,List<monsterMasterData>> evolveMap )
    {
        if( !next_evolve_monster_check )
        {
            next_evolve_monster_check = true;

            // With the category present, the entry after this monster in list order becomes next;
            // for a list A, B, C, record B gets C, record C gets null, and all three get C's id as
            // last evolution.
            if( evolveMap != null
            && evolveMap.ContainsKey( MonsterCategoryId ) )
            {
                var evolveList = evolveMap[ MonsterCategoryId ];
                for( int i = 0; i < evolveList.Count; i++ )
                {
                    if( evolveList[ i ].MonsterId == monster_id )
                    {
                        if( i + 1 < evolveList.Count )
                        {
                            next_evolve_monster = evolveList[ i + 1 ];
                        }
                        else
                        {
                            next_evolve_monster = null;
                        }

                        break;
                    }
                }
                last_evolution_monster_id = evolveList[evolveList.Count -1].MonsterId;
                m_evolveList = evolveList;
            }
            else
            {
                // Without the map or the category, the next monster is looked up by category and
                // step + 1, and m_evolveList stays null.
                next_evolve_monster = masterDataManager.Instance.getEvolutionMonsterMasterData( monster_category_id, evolution_step + 1 );
            }
        }
    }

    public bool UnuseDifficultyChange
    {
        get
        {
            // Tests bit 0 of the stage status bits, so any odd value makes this true.
            return ( StageStatusBit & ( int )REBIRTH_STAGE_SPECIAL_BIT.UNUSE_DIFFICULTY_CHANGE ) > 0;
        }
    }

    /// <summary>
    /// Copies one table row into a new record; flags become true for any nonzero value,
    /// evolution_type is always 0, and with a map the record is appended to its category list,
    /// which is created on first use.
    /// </summary>
    public static monsterMasterData makeInstance(MonsterTable.MonsterData data,Dictionary<int,List<monsterMasterData>> evolveMap)
    {
        monsterMasterData dt = new monsterMasterData();
        dt.monster_id = data.MonsterId;
        dt.monster_collection_id = data.MonsterCollectionId;
        dt.monster_category_id = data.MonsterCategoryId;
        dt.monster_name = data.MonsterName;
        dt.explanation = data.MonsterDescription;
        dt.short_explanation = data.MonsterDescription;
        dt.MaterialId = data.MaterialId;
        dt.evolution_step = data.EvolutionStep;
        dt.evolution_type = 0;
        dt.rare = data.Rare;
        dt.BaseRare = data.BaseRare;
        dt.max_level = data.MaxLevel;
        dt.attribute = data.Attribute;
        dt.tribe = data.Tribe;
        dt.gender = data.Gender;
        dt.ActionSkillId1 = data.MonsterActionSkillId1;
        dt.ActionSkillId2 = data.MonsterActionSkillId2;
        dt.ActionSkillId3 = data.MonsterActionSkillId3;
        dt.hp = data.Hp;
        dt.hp_max = data.HpMax;
        dt.attack = data.Attack;
        dt.attack_max = data.AttackMax;
        dt.expTableID = data.ExperienceType;
        dt.price = data.Price;
        dt.size = data.Size;
        dt.focus_point_x = data.FocusPointX;
        dt.focus_point_y = data.FocusPointY;
        dt.soul_ability_group_id = data.SoulAbilityGroupId;
        dt.soul_burst_status = data.SoulBurstStatus;
        dt.soul_burst_use_num = data.SoulBurstUseNum;
        dt.AbilityId = data.AbilityId;
        dt.secret_ability_id1 = data.SecretAbilityId1;
        dt.dropPosition = data.DropPosition;
        dt.attribute_sub = data.AttributeSub;
        dt.rebirth_stage_id = data.RebirthStageId;
        dt.stage_status_bit = data.StageStatusBit;
        dt.rebirth_ability_id = data.RebirthAbilityId;
        dt.ex_ability_id = data.ExAbilityId;
        dt.SoulPieceGroupId = data.SoulPieceGroupId;
        dt.release_flg = (data.ReleaseFlg == 0 ) ? false : true;
        // Turns each literal backslash-n pair into a real newline; MonsterDescription must be
        // non-null for this call.
        dt.explanation = dt.explanation.Replace("\\n", "\n");
        dt.premiumFlg = (data.PremiumFlg == 0) ? false : true;

        // Because this empties the short text, ShortExplanation falls back to the converted
        // explanation.
        dt.short_explanation = string.Empty;

        if( evolveMap == null )
        {
            // With no map to collect the category, the last evolution id comes from MonsterManager
            // instead.
            dt.last_evolution_monster_id = MonsterManager.GetLastEvolutionMonsterIDByCategory(data.MonsterCategoryId);
        }
        else
        {
            if( !evolveMap.ContainsKey( dt.monster_category_id ) )
            {
                evolveMap.Add( dt.monster_category_id, new List<monsterMasterData>() );
            }
            List<monsterMasterData> mlist = evolveMap[ dt.monster_category_id ];
            mlist.Add( dt );
        }
        return dt;
    }
    public void DumpLog(int i)
    {
    }
    #endregion
}
