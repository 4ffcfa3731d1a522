/*
 * Describes one owned or displayed monster on top of MonsterBaseForSort, which supplies the id,
 * user id, level, souls and level-limit bonus used here. Most derived values query
 * masterDataManager on each read instead of storing master data, while RebirthState is cached per
 * frame and IsRebirthable and SecAbiPercentInteger keep their first computed value in fields. The
 * CreateUserMonsterData overloads build instances from multiplayer, PvP, party-hint and
 * gb2PlayerUnit data or from raw values, and several delegate to the int overload. GetPowerUpData
 * projects a preview of the same monster after evolution, levelling, soul and unlock boosts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * ユーザーモンスターデータ
 */
public class userMonsterData : MonsterBaseForSort
{
    public const int SKILL_SEARCH_GRP_NUM = 2;
    public const int ABI_SEARCH_GRP_NUM = 2;

    /// <summary>
    /// Stored in tenths of a percent: a parsed "100%" gives 1000, so an awakened monster at 1010
    /// ranks above any parsed value up to 100.9%.
    /// </summary>
    public const int MAX_SECABI_PERCENT_INT = 1010; //101.0%

    #region Field
    private int ex;
    /// <summary>
    /// Time.frameCount of the last RebirthState computation; starts at 0.
    /// </summary>
    private int rebirthStateFrame;
    private UserMonster.REBIRTH_STATE rebirth_state;
    private int [] m_skillSearchIDList;
    private int[] ability_id_list;
    private int m_ExAbilityId;
    private int[] m_abilityCategoryList;
    private int[] m_abiSearchIDList;
    private bool unlock;
    private bool m_exUnlock;
    private string secretAbilityPercent;
    protected int	sort_weight;
    protected int	sphereId;
    protected int   monsterStatus;

    private bool isEvent;
    private bool isEvolvable;

    /// <summary>
    /// Starts true and is only read and written through RebirthCheckDirty here.
    /// </summary>
    private bool rebirth_check_dirty_flag = true;

    /// <summary>
    /// -1 means not computed, 0 means no, 1 means yes; it is public, so a caller can reset it to -1
    /// to force a new check.
    /// </summary>
    public int m_rebirthable = -1;
    /// <summary>
    /// -1 means not computed yet; any value of 0 or more is returned as is by SecAbiPercentInteger.
    /// </summary>
    private int m_iSecAbiPercent = -1;

    #endregion Field

    #region Constructor
    public userMonsterData()
    {
        ex = 0;
    }

    public userMonsterData(userMonsterData data)
    {
        Copy(data);
    }
    #endregion Constructor

    #region Property
    public int Exp
    {
        get{ return ex;}
        set{ ex = value;}
    }

    public bool RebirthCheckDirty
    {
        get
        {
            return rebirth_check_dirty_flag;
        }
        set
        {
            rebirth_check_dirty_flag = value;
        }
    }

    public UserMonster.REBIRTH_STATE RebirthState
    {
        get
        {
            // A new RebirthModel is built at most once per frame; a value assigned through the
            // setter survives only while the getter has already run in the current frame,
            // otherwise the next read replaces it.
            if( rebirthStateFrame != Time.frameCount )
            {
                RebirthModel model = new RebirthModel(this.MonsterMaster.MonsterCategoryId);
                rebirth_state = model.RebirthState;
                rebirthStateFrame = Time.frameCount;
            }

            return rebirth_state;
        }
        set
        {
            rebirth_state = value;
        }
    }

    public bool IsRebirthable
    {
        get
        {
            // Rebirthable means the last evolution of this monster's category has a positive
            // RebirthAbilityId; missing master data for either record gives 0, and the result is
            // cached.
            if( m_rebirthable < 0 )
            {
                monsterMasterData md = masterDataManager.Instance.getMonsterMasterData( monster_id );
                if( md == null )
                {
                    m_rebirthable = 0;
                }
                else
                {
                    monsterMasterData lastMd = masterDataManager.Instance.getMonsterMasterData( md.LastEvolutionMonsterId );
                    if( lastMd == null )
                    {
                        m_rebirthable = 0;
                    }
                    else
                    {
                        m_rebirthable = lastMd.RebirthAbilityId>0 ? 1:0;
                    }
                }
            }

            return m_rebirthable == 0 ? false : true;
        }
    }

    public int LevelExp
    {
        get
        {
            // Total experience needed to reach the current level, from CalcMonster.
            return CalcMonster.CalcExp( this.monster_id, this.level );
        }
    }
    public int NextLevelExp
    {
        get
        {
            if ( this.IsLevelMax == true )
            {
                CalcMonster.CalcExp( this.monster_id, this.level );
            }

            // Total experience needed to reach the next level.
            return CalcMonster.CalcExp( this.monster_id, this.level + 1 );
        }
    }

    public int ExpForNextLevel
    {
        get
        {
            if ( this.IsLevelMax == true )	// レベルMAX？
            {
                return 0;
            }
            int next = this.NextLevelExp;
            // For example, a next-level total of 500 and ex of 320 leave 180; ex at or past 500
            // gives 0.
            if ( next > ex )
            {
                return next - ex;
            }

            return 0;
        }
    }

    // Lv1 + 1 == 200 Lvから進んだ量(1 or 200)
    public int ExpFromLevel
    {
        get
        {
            if ( this.IsLevelMax == true )	// レベルMAX？
            {
                return 0;
            }
            int levelExp = this.LevelExp;
            // Progress inside the current level, e.g. a level total of 200 and ex of 320 give 120.
            if ( ex > levelExp )
            {
                return ex - levelExp;
            }

            return 0;
        }
    }


    public int ExpBaseForNextLevel
    {
        get
        {
            if ( this.IsLevelMax == true )	// レベルMAX？
            {
                return 1;
            }
            int levelExp = this.LevelExp;
            int nextLevelExp = this.NextLevelExp;

            // The width of the current level, e.g. 200 to 500 gives 300; at max level or with a
            // non-positive width it is 1, so it is never 0 when used as a divisor.
            if ( nextLevelExp > levelExp )
            {
                return nextLevelExp - levelExp;
            }

            return 1;
        }
    }

    public int LevelMax
    {
        get{

            monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData( monster_id );
            if(masterData != null){

                // The master cap raised by the inherited levelLimitPlus; with no master data
                // LevelMax is 0, so IsLevelMax holds for any level of 0 or more.
                return masterData.MaxLevel + levelLimitPlus;
            }

            return 0;
        }
    }

    public bool IsLevelMax
    {
        get
        {
            return level >= LevelMax;
        }
    }

    public bool IsSoulMax
    {
        get
        {
            // Compares against the base soul limit only, without the burst bonus.
            return Souls >= masterDataManager.Instance.getSoulLimit( monster_id );
        }
    }

    public bool IsSoulBurst
    {
        get
        {
            // Needs souls strictly above the base limit; being exactly at it counts as IsSoulMax
            // but not as burst.
            return CanSoulBurst && Souls > masterDataManager.Instance.getSoulLimit( monster_id );
        }
    }
    
    public bool CanSoulBurst
    {
        get
        {
            return MonsterMaster != null ? MonsterMaster.CanSoulBurst : false;
        }
    }
    
    public int SoulBurstCount
    {
        get
        {
            return MonsterMaster != null ? MonsterMaster.SoulBurstCount : 0;
        }
    }
    
    public int SoulLimitWithBurst
    {
        get
        {
            // Gives the same sum as monsterMasterData.SoulLimitWithBurst but falls back to the
            // base limit when no master data exists.
            monsterMasterData md = masterDataManager.Instance.getMonsterMasterData(monster_id);
            if (md != null)
            {
                return masterDataManager.Instance.getSoulLimit(monster_id) + md.SoulBurstStatus;
            }
            return masterDataManager.Instance.getSoulLimit(monster_id);
        }
    }

    public int EvolutionAfterID
    {
        get
        {
            monsterMasterData md = masterDataManager.Instance.getMonsterMasterData( monster_id );
            if( md != null){
                return md.EvolutionAfterID;
            }
            return 0;
        }

    }

    public int EvolutionStep
    {
        get{

            monsterMasterData md = masterDataManager.Instance.getMonsterMasterData( monster_id );
            if( md != null){
                return md.EvolutionStep;
            }
            return 0;
        }
    }

    public int ActionSkillId
    {
        get
        {
            monsterMasterData md = masterDataManager.Instance.getMonsterMasterData( monster_id );
            // The master's ActionSkillId already chose slot 3, 2 or 1; that id is then resolved
            // through the action skill master to its SkillID.
            if( md != null && md.ActionSkillId > 0)
            {
                actionSkillMasterData skillMaster = masterDataManager.Instance.getActionSkillMasterData ( md.ActionSkillId );
                return skillMaster.SkillID;
            }
            return 0;
        }
    }

    public int[] ActionSkillIdList{ get; set;}

    public int[] ActionSkillAllIdList { get; set; }

    public int[] SkillSearchIDList
    {
        get
        {
            return m_skillSearchIDList;
        }
        set
        {
            m_skillSearchIDList = value;
        }
    }

    public int[] AbilityIdList
    {
        get{ return ability_id_list;}
        set{ ability_id_list = value;}
    }

    public int ExAbilityId{get{ return m_ExAbilityId; }set{ m_ExAbilityId = value;} }
    public int[] AbilityCategoryList
    {
        get
        {
            return m_abilityCategoryList;
        }
        set 
        {
            m_abilityCategoryList = value;
        }
    }
    public int[] AbiSearchIDList 
    {
        get
        {
            return m_abiSearchIDList;
        }
        set
        {
            m_abiSearchIDList = value;
        }
    }
    /// <summary>
    /// m_abiSearchIDList holds ABI_SEARCH_GRP_NUM (2) ids per ability category slot, so slot k uses
    /// indices 2k and 2k+1, e.g. slot 1 checks indices 2 and 3; the array must be set and long
    /// enough.
    /// </summary>
    public bool IsIncludeAbiSearchGrp( int _abilityCategoryListIdx, List<int> _searchGrpList )
    {
        return (
            _searchGrpList.Contains( m_abiSearchIDList[ _abilityCategoryListIdx * ABI_SEARCH_GRP_NUM + 0 ] ) ||
            _searchGrpList.Contains( m_abiSearchIDList[ _abilityCategoryListIdx * ABI_SEARCH_GRP_NUM + 1 ] )
        );
    }

    public int[] SkillFormList{ get; set;}



    
    public bool UnlockKamone
    {
        get
        {
            if( MonsterMaster == null)
            {
                return false;
            }
            else
            {
                // Asks MonsterManager whether this monster counts as having the master's
                // SecretAbilityId1 unlocked; false when no master data exists.
                return MonsterManager.IsAbilityUnlocked( this, MonsterMaster.SecretAbilityId1 );
            }
        }
    }

    public bool Unlock
    {
        get{ return unlock;}
        set{ unlock = value;}
    }
    public bool ExUnlock
    {
        // Reads true whenever an ex ability id is assigned, even after the flag has been set to
        // false.
        get{ return m_exUnlock || ExAbilityId > 0; }
        set{ m_exUnlock = value; }
    }

    public string SecretAbilityPercent
    {
        get{ return secretAbilityPercent;}
        set{ secretAbilityPercent = value;}
    }

    /// <summary>
    /// 進化後個体値(小数点第一位までを整数)取得
    /// デフォルトは0
    /// </summary>
    /// <value>The sec abi percent integer.</value>
    public int SecAbiPercentInteger
    {
        get
        {
            //修正前の計算結果キャッシュがあった
            if (m_iSecAbiPercent >= 0)
            {
                return m_iSecAbiPercent;
            }

            monsterMasterData md = masterDataManager.Instance.getMonsterMasterData( this.MonsterId );

            //覚醒してたら100%を返す
            if( md != null && MonsterManager.IsAbilityUnlocked( this, md.SecretAbilityId1 ) )
            {
                m_iSecAbiPercent = MAX_SECABI_PERCENT_INT; 
                this.secretAbilityPercent = "100%";

                return m_iSecAbiPercent;
            }

            //新規キャッシュをとる 
            float fSecAbiPercent;
            // The "%" sign is stripped and the rest is parsed with the current culture's number
            // format; "87.5%" becomes 87.5 and then 875.
            if( !string.IsNullOrEmpty( this.SecretAbilityPercent ) 
                && float.TryParse( this.SecretAbilityPercent.Replace( "%", string.Empty ), out fSecAbiPercent ) )
            {
                // The cast truncates, so 87.46 becomes 874.6 and then 874; empty or unparseable
                // text gives 0, which is cached as well.
                m_iSecAbiPercent =  (int) (fSecAbiPercent * 10);
            }
            else
            {
                m_iSecAbiPercent = 0 ;
            }

            return m_iSecAbiPercent;
        }
    }
    public int SortWeight
    {
        get{ return sort_weight;}
        set{ sort_weight = value;}
    }
    public int SphereID
    {
        get{ return sphereId;}
        set{ sphereId = value;}
    }


    public int MonsterStatus
    {
        get{ return monsterStatus;}
        set{ monsterStatus = value;}
    }

    /**
     * MonsterMasterへのアクセス
     */
    public monsterMasterData MonsterMaster
    {
        // Looked up on every access and may be null when the id has no master data.
        get{
            return masterDataManager.Instance.getMonsterMasterData(MonsterId);
        }
    }


    public userMonsterData GetPowerUpData(MonsterPowerUp powerUp)
    {
        if (powerUp == null)
        {
            return null;
        }

        // Without master data the same instance is returned, not a copy.
        if (this.MonsterMaster == null)
        {
            return this;
        }
        
        // Takes the larger of the current step and the power-up step, e.g. current 2 with max 3
        // gives 3, and current 4 stays 4.
        int estep = this.EvolutionStep >= powerUp.MaxEvolutionStep ? this.EvolutionStep : powerUp.MaxEvolutionStep;
        monsterMasterData nm = masterDataManager.Instance.getEvolutionMonsterMasterData(this.MonsterMaster.MonsterCategoryId, estep);
        
        int nlv = powerUp.IsLevelUp ? nm.MaxLevel : this.Level;
        int soulLimit=  masterDataManager.Instance.getSoulLimit(nm.MonsterId);
        // Souls already above the target's limit are kept (e.g. 105 over a limit of 99); otherwise
        // IsSoulUp raises them to the limit and anything else keeps them.
        int nsoul = this.Souls > soulLimit ? this.Souls : powerUp.IsSoulUp ? masterDataManager.Instance.getSoulLimit(nm.MonsterId) : this.Souls;
        bool unlock = powerUp.IsUnlock;
        // Also counts as unlocked when the current ability list already holds the current master's
        // secret ability.
        if (!unlock && this.AbilityIdList != null)
        {
            foreach (int abilityId in this.AbilityIdList)
            {
                if (abilityId == this.MonsterMaster.SecretAbilityId1)
                {
                    unlock = true;
                }
            }
        }
        // False when the current master has no ex ability; otherwise true if the power-up grants
        // it, or if the monster already holds that exact ex ability.
        bool exunlock = (MonsterMaster.ExAbilityId == 0) ? false: powerUp.IsExUnlock ? true : (ExAbilityId == MonsterMaster.ExAbilityId);
        // The int overload runs with _isOther false, so abilities are set only by the lines below;
        // the skill id array is shared with this instance, not copied.
        var pum = CreateUserMonsterData(nm.MonsterId, nlv, nsoul, unlock, exunlock);
        pum.UserMonsterId = this.UserMonsterId;
        pum.ActionSkillIdList = this.ActionSkillIdList;
        if (unlock)
        {
            // The preview's ability list becomes a single entry, the target's secret ability.
            pum.AbilityIdList = new int[] { nm.SecretAbilityId1 };
        }
        if (exunlock)
        {
            // The ex ability id comes from the current master, not from nm.
            pum.ExAbilityId = MonsterMaster.ExAbilityId;
        }
        return pum;
    }

    public bool IsEvent
    {
        get{ return isEvent;}
        set{ isEvent = value;}
    }
    public bool IsEvolvable
    {
        get{ return isEvolvable;}
        set{ isEvolvable = value;}
    }

    public int MonsterSkinId
    {
        get
        {
            // An override wins even when it is 0; otherwise unsaved monsters (UserMonsterId of 0
            // or less) and missing skin data both give 0.
            if (OverrideSkinId != null)
            {
                return OverrideSkinId.Value;
            }

            if (UserMonsterId <= 0)
            {
                return 0;
            }
            if (masterDataManager.Instance.userMonster.userMonsterSkin == null)
            {
                return 0;
            }
            return masterDataManager.Instance.userMonster.userMonsterSkin.SkinIdForMonster(this);
        }
    }

    public bool SkinChanged
    {
        get
        {
            return this.MonsterSkinId > 0;
        }
    }

    public int? OverrideSkinId { get; set; }

    public bool HasSkins
    {
        get
        {
            if (masterDataManager.Instance.userMonster.userMonsterSkin == null)
            {
                return false;
            }
            return masterDataManager.Instance.userMonster.userMonsterSkin.ExistsSkinForMonster(this);
        }
    }

    public bool IsRental{ get; set; }
    public bool IsOthers{ get; set; }
    public BattleWeaponData OverrideWeaponData{ get; set; }

    #endregion Property

    public void ForceSetAbilities( bool isAwake )
    {
        // A fresh array of POSITION.SIZE slots, all 0 until filled; with no master data every slot
        // stays 0.
        int [] newAbilities = new int[ (int)AbilityCheckResult.POSITION.SIZE ];
        monsterMasterData md = masterDataManager.Instance.getMonsterMasterData( MonsterId );
        if( md != null )
        {
            newAbilities[ (int)AbilityCheckResult.POSITION.EE_ALL ] = md.AbilityId;

            int ai = (int)AbilityCheckResult.POSITION.KAKUSEI_ABI;
            if ( isAwake )
            {
                // The awakened slot is filled only when isAwake; otherwise it stays 0.
                newAbilities[ ai ] = md.SecretAbilityId1;
                ++ai;
            }
        }
        // Replaces the whole list, discarding any abilities set before.
        AbilityIdList = newAbilities;
    }
    #region Method

    /// <summary>
    /// The Unlock flag is left false here; awakening shows only as the secret ability in the
    /// ability list.
    /// </summary>
    public static userMonsterData CreateUserMonsterData( MultiUserMonsterData data )
    {
        userMonsterData memberMonsterData = new userMonsterData();
        memberMonsterData.MonsterId 	= data.monsterId;
        memberMonsterData.UserMonsterId 	= data.userMonsterId;
        memberMonsterData.OverrideSkinId = data.skinId;
        memberMonsterData.Level 			= data.level;
        memberMonsterData.Exp   			= data.ex;
        memberMonsterData.Souls 			= data.souls;

        memberMonsterData.IsEvent = false;
        memberMonsterData.IsEvolvable = false;

        monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData(memberMonsterData.MonsterId);

        // Same slot layout as ForceSetAbilities: normal ability at EE_ALL, secret ability at
        // KAKUSEI_ABI when unlocked.
        int[] abiIdList = new int[ (int) AbilityCheckResult.POSITION.SIZE];

        if (masterData != null)
        {
            // 通常能力
            abiIdList[ (int)AbilityCheckResult.POSITION.EE_ALL ] = masterData.AbilityId;

            int ai = (int)AbilityCheckResult.POSITION.KAKUSEI_ABI;
            if (data.abilityUnlockFlg1 != 0)
            {
                // 覚醒能力
                abiIdList[ ai ] = masterData.SecretAbilityId1;
                ++ai;
            }

            if( data.ExAbilityUnlock )
            {
                memberMonsterData.ExAbilityId = masterData.ExAbilityId;
            }
        }

        memberMonsterData.AbilityIdList = abiIdList;

        // Starts empty so that SecAbiPercentInteger parses to 0 unless the data supplies a
        // percent.
        memberMonsterData.secretAbilityPercent = string.Empty;
        if (string.IsNullOrEmpty(data.secretAbilityPercent) == false)
        {
            memberMonsterData.SecretAbilityPercent = data.secretAbilityPercent;
        }

        return memberMonsterData;
    }

    /// <summary>
    /// PvP enemies get user id 0, no experience, no skin override and never an ex ability.
    /// </summary>
    public static userMonsterData CreateUserMonsterData( PvPInfomation.LobbyInfo.PvPEnemyMonsterData data )
    {
        userMonsterData memberMonsterData = new userMonsterData();
        memberMonsterData.MonsterId 	= data.MonsterID;
        memberMonsterData.UserMonsterId = 0;
        memberMonsterData.Level 			= data.Lv;
        memberMonsterData.Exp   			= 0;
        memberMonsterData.Souls 			= data.Soul;

        memberMonsterData.IsEvent = false;
        memberMonsterData.IsEvolvable = false;

        monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData( memberMonsterData.MonsterId );

        int[] abiIdList = new int[ (int) AbilityCheckResult.POSITION.SIZE];

        if (masterData != null)
        {
            // 通常能力
            abiIdList[ (int)AbilityCheckResult.POSITION.EE_ALL ] = masterData.AbilityId;

            int ai = (int)AbilityCheckResult.POSITION.KAKUSEI_ABI;

            // 覚醒
            if( data.IsArousal)
            {
                abiIdList[ ai ] = masterData.SecretAbilityId1;
                ++ai;
            }
        }

        memberMonsterData.AbilityIdList = abiIdList;

        memberMonsterData.secretAbilityPercent = string.Empty;

        return memberMonsterData;
    }

    public static userMonsterData CreateUserMonsterData(AdventHintPartyData data)
    {
        // Runs with _isOther false, so AbilityIdList stays null and only the Unlock and ExUnlock
        // flags carry the unlock state.
        return CreateUserMonsterData(data.monsterId, data.level, data.souls, data.Unlock, data.ExUnlock, data.skinId);
    }

    public static userMonsterData CreateUserMonsterData( gb2PlayerUnit data, bool isOther=true )
    {
        // isOther defaults to true, so the abilities are filled from master data in the int
        // overload.
        return CreateUserMonsterData( data.monsterID, data.monsterLv, data.soul, data.checkArousal(), data.checkLearnExAbility(), data.monsterSkinID, isOther );
    }

    /// <summary>
    /// モンスターデータ生成  今後はこのデータのみ使用する
    /// </summary>
    /// <returns>The user monster data.</returns>
    /// <param name="_monsterId">_monster identifier.</param>
    /// <param name="_lv">_lv.</param>
    /// <param name="_soul">_soul.</param>
    /// <param name="unlock">If set to <c>true</c> unlock.</param>
    public static userMonsterData CreateUserMonsterData( int _monsterId, int _lv, int _soul, bool unlock = false, bool _exUnlock = false, int? _monsterSkinId=null, bool _isOther=false )
    {
        userMonsterData memberMonsterData = new userMonsterData();
        memberMonsterData.MonsterId 	= _monsterId;
        memberMonsterData.UserMonsterId 	= 0;
        memberMonsterData.Level 			= _lv;
        memberMonsterData.Exp   			= 0;
        memberMonsterData.Souls 			= _soul;

        memberMonsterData.IsEvent = false;
        memberMonsterData.IsEvolvable = false;

        memberMonsterData.Unlock = unlock;
        memberMonsterData.ExUnlock = _exUnlock;
        memberMonsterData.OverrideSkinId = _monsterSkinId;
        memberMonsterData.IsOthers = _isOther;

        // Only other players' monsters get ability arrays here; for the rest AbilityIdList stays
        // null.
        if( _isOther )
        {
            monsterMasterData md = masterDataManager.Instance.getMonsterMasterData( memberMonsterData.MonsterId );
            memberMonsterData.ForceSetAbilities( memberMonsterData.Unlock );
            // md is dereferenced when ExUnlock is set, so master data must exist for the id.
            memberMonsterData.ExAbilityId = memberMonsterData.ExUnlock ? md.ExAbilityId : 0;
        }

        return memberMonsterData;
    }


    public void Copy(userMonsterData data)
    {
        // Base fields are copied first; the two arrays are shared by reference, not cloned.
        base.Copy(data);
        ex = data.Exp;
        ActionSkillIdList = data.ActionSkillIdList;
        ability_id_list = data.AbilityIdList;
        sort_weight = data.SortWeight;
        sphereId = data.SphereID;
        this.IsEvent = data.IsEvent;
        this.IsEvolvable = data.IsEvolvable;
        this.SecretAbilityPercent = data.SecretAbilityPercent;
        // Fields not copied here, such as Unlock, the ExUnlock flag, OverrideSkinId,
        // MonsterStatus, the search-id arrays and the cached values, keep what this instance
        // already held, which are new-instance defaults when called from the copy constructor.
        ExAbilityId = data.ExAbilityId;
    }

    public void DumpLog(int i)
    {
    }

    #endregion Method
}
