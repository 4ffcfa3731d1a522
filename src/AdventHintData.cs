/*
 * Holds the hint data for one stage. AdventhintSetAdvice fills it from a server JSON object: the
 * advice ids, title and text, enemy skill ids, recommended monsters and artifacts, the board
 * string, three advice skill slots and the attribute-break settings. Party entries are kept in
 * m_partyData, with one list per HintGroup. setMonsterData turns one monster JSON object into an
 * AdventHintPartyData, and the group list getters return the stored lists themselves.
 * hintDataClear resets only part of the state: the ids, description, enemy skills and recommended
 * monsters, and it empties every party list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdventHintData
{
    /// <summary>
    /// ステータスＤＢテーブルより
    /// </summary>
    public enum HintGroup
    {
        SINGLE = 1,
        MULTI = 2,
        OTHER = 3
    }

    /// <summary>
    /// The values are distinct powers of two, so they can be combined in viewFlags as a bitmask.
    /// For example, a viewBit of 5 means MONSTER_MANAGE | WIKI.
    /// </summary>
    public enum ViewFlags
    {
        MONSTER_MANAGE = 1,									// モンスター管理
        GACHA = 2,											// ガチャひきにいこう
        WIKI = 4,											// 図鑑
        VIDEO = 8,											// ふくめじ
        RECOMMEND_PARTY = 16,								// おすすめPT
    }

    /// <summary>
    /// Holds one advice skill slot, built from an "adviceSkill1" to "adviceSkill3" object by
    /// AdventhintSetAdvice.
    /// </summary>
    private class AdviceSkill {
        public string name;
        public string description;
        public int iconId;
        public int[] monsterIds;
    }
    /// <summary>
    /// Always has three entries after construction. A null entry means that slot was absent from
    /// the last parsed advice, and the GetAdviceSkill getters then return their fallback values.
    /// </summary>
    private AdviceSkill[] m_adviceSkills;

    // response_GET_HINT_STATUSのパラメータ
    public const string STATUS = "status";
    public const string DECK_DATA = "deckData";
    public const string USER_MULTI_STATUS = "userMultiPlayStatusId";

    public const string USER_ID = "userId";
    public const string DECK_NUM = "deckNum";
    public const string LAST_ROOM_ID = "lastRoomId";
    // 一人プレイ属性.
    public const string NICK_NAME = "nickName";
    public const string POSITION = "position";

    public const string USER_MONSTER_ID = "userMonsterId";  //獲得時のみ.
    public const string USER_MONSTER_DATA = "userMonsterData";
    public const string MONSTER_ID = "monsterId";
    public const string SKIN_ID = "skinId";
    public const string LEVEL = "level";
                                                       
    public const string LEVEL_LIMIT_PLUS = "levelLimitPlus";
    public const string EX = "ex";
    public const string LEVEL_EX = "levelEx";               //現在のレベルになるまでの経験値
    public const string NEXT_LEVEL_EX = "nextLevelEx";      //次のレベルに必要な経験値

    public const string HP = "hp";
    public const string ATTACK = "attack";
                                                       
    /// <summary>
    /// Stored as an int. AdventHintPartyData.Unlock treats any value above zero as unlocked.
    /// </summary>
    public const string ABILITY_UNLOCK_FLAG = "abilityUnlockFlg1";		//アビリティ開放フラグ.
    public const string SOULS = "souls";
    public const string STATUS_FLAGS = "statusFlgs";
    public const string RIBBONFLG = "ribbonFlg";
    /// <summary>
    /// Read as an int by setMonsterData and turned into a bool. Any value above zero becomes
    /// ExUnlock true.
    /// </summary>
    public const string EX_UNLOCK = "exAbilityUnlockFlg";

    //リソース名
    public string title { get; set; }

    //リソース説明
    public string description { get; set; }

    //編成番号
    public int worldAdviceId { get; set; }

    //エネミースキル
    public int ememySkillId1 { get; set; }
    /// <summary>
    /// Each enemy skill id is read with a default of 0 when its key is missing.
    /// </summary>
    public int ememySkillId2 { get; set; }
    public int ememySkillId3 { get; set; }
    public int ememySkillId4 { get; set; }
    public int ememySkillId5 { get; set; }
    
    //盤面
    public string puzzleBoard { get; private set; }

    // 推奨モンスター
    public int[] recommendMonsterIds { get; set; }

    // 推奨アーティファクト
    public int[] ArtifactIds { get; set; }

    // 属性ドロップ破壊
    public int breakAttribute { get; private set; }
    /// <summary>
    /// These four fields are always written together. A missing "break" object resets all of them.
    /// </summary>
    public int breakWidth { get; private set; }
    public int breakHeight { get; private set; }
    public string breakPuzzleParam { get; private set; }

    public int gimmickTipsId { get; set; }

    //ホールダ
    public AdventHintData()
    {
        //リソース格納数に依存.
        m_adviceSkills = new AdviceSkill[3];

        // Field initializers run before the constructor body, so m_partyData already exists here.
        // It is empty, so the clear loop does nothing on construction.
        hintDataClear();

        // This zero board only lasts until the first AdventhintSetAdvice call. That call
        // overwrites it, with an empty string if "puzzleBoardForm" is missing.
        puzzleBoard = "0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0_0";
        // Starts as an empty array so that readers can iterate it before any parse. hintDataClear
        // does not reset it.
        ArtifactIds = new int[0];
    }

    //編成データフィールド
    public Dictionary<HintGroup, List<AdventHintPartyData>> m_partyData = new Dictionary<HintGroup, List<AdventHintPartyData> >();  

    //一人助言.
    public List<AdventHintPartyData> singlePartyList
    {
		get
		{
			// Reading the property adds the key on first use, so it never returns null. Every
			// later read returns the same stored list, so changes made through it persist.
			if( m_partyData.ContainsKey(  HintGroup.SINGLE ) == false )
			{
				m_partyData.Add(  HintGroup.SINGLE,new List<AdventHintPartyData>() );
			}
			return m_partyData[ HintGroup.SINGLE ];
		}
	}
    //アドバイスデータ獲得.
    public List<AdventHintPartyData> multiPartyList
    {
		get
		{
			// Works the same way as singlePartyList, but for the MULTI group.
			if( m_partyData.ContainsKey(  HintGroup.MULTI ) == false )
			{
				m_partyData.Add(  HintGroup.MULTI,new List<AdventHintPartyData>() );
			}
			return m_partyData[ HintGroup.MULTI ];
		}
	}

    //指定したクループを獲得.
    public List<AdventHintPartyData> GetPartyList( HintGroup group )
    {
        // Works the same way for any group, including OTHER. Asking for a group creates an empty
        // list under that key.
        if ( m_partyData.ContainsKey( group ) == false )
        {
            m_partyData.Add( group, new List<AdventHintPartyData>() );
        }
        return m_partyData[ group ];
    }

    //ホールダのクリア
    public void hintDataClear()
    {
        // Leaves title, puzzleBoard, ArtifactIds, the break fields, the advice skills, viewFlags
        // and gimmickTipsId unchanged.
        worldAdviceId = 0;

        stageId = 0;
        description = string.Empty;

        ememySkillId1 = 0;
        ememySkillId2 = 0;
        ememySkillId3 = 0;
        ememySkillId4 = 0;
        ememySkillId5 = 0;

        recommendMonsterIds = new int[0];

        // Lists are emptied in place and their keys are kept, so list references handed out
        // earlier stay valid and become empty. m_partyData is public, so a null value may be
        // present, and such entries are skipped.
        foreach( KeyValuePair< HintGroup,List< AdventHintPartyData > > pair in m_partyData )
        {
            if( pair.Value != null )
            {
                pair.Value.Clear();
            }
        }
    }

    private AdviceSkill adviceSkill(int slot)
    {
        // A slot outside 0..2, or a slot with no skill, yields null. For example, slot 3 returns
        // null, so GetAdviceSkillName(3) returns an empty string.
        return (m_adviceSkills != null && slot >= 0 && slot < m_adviceSkills.Length) ? m_adviceSkills[slot] : null;
    }
    public string GetAdviceSkillName(int slot)
    {
        return (adviceSkill(slot) != null) ? adviceSkill(slot).name : string.Empty;
    }
    public string GetAdviceSkillDescription(int slot)
    {
        // Unlike the name getter, this falls back to null, not an empty string.
        return (adviceSkill(slot) != null) ? adviceSkill(slot).description : null;
    }
    public int GetAdviceSkillIconId(int slot)
    {
        // Falls back to -1, whereas a present skill with no "iconId" holds 0. This lets callers
        // tell an absent slot from a missing icon.
        return (adviceSkill(slot) != null) ? adviceSkill(slot).iconId : -1;
    }
    public int[] GetSuggestMonsters(int slot) {
        // The fallback is a new array of four zeros on each call. A present slot returns its
        // stored array itself, so changing the result changes the stored data.
        return (adviceSkill(slot) != null) ? adviceSkill(slot).monsterIds : new int[4];
    }

    private int _viewFlags = 0;
    public int stageId { get; set; }
    /// <summary>
    /// AdventhintSetAdvice writes the backing field directly from "viewBit".
    /// </summary>
    public int viewFlags
    {
        get { return _viewFlags; }
        set { _viewFlags = value; }
    }

    //AdventHintPartyDataにパラメータを登録する.
    public AdventHintPartyData setMonsterData( JSONObject monsterData )
    {
        // A null input still produces an entry, with every number 0 and ExUnlock false.
        bool bEnableData = true;
        if(monsterData==null)
        {
            bEnableData = false;
        }
        // The new entry is only returned; it is not added to any party list here.
        AdventHintPartyData npsData = new AdventHintPartyData();
        npsData.userMonsterId = bEnableData ? monsterData.GetInt(USER_MONSTER_ID, 0) : 0;
        npsData.userId        = bEnableData ? monsterData.GetInt(USER_ID, 0) : 0;
        npsData.monsterId     = bEnableData ? monsterData.GetInt(MONSTER_ID, 0) : 0;
        npsData.skinId        = bEnableData ? monsterData.GetInt(SKIN_ID, 0) : 0;
        npsData.level         = bEnableData ? monsterData.GetInt(LEVEL, 0) : 0;
        npsData.levelLimitPlus= bEnableData ? monsterData.GetInt(LEVEL_LIMIT_PLUS, 0) : 0;
        npsData.ex           = bEnableData ? monsterData.GetInt(EX, 0) : 0;
        npsData.levelEx       = bEnableData ? monsterData.GetInt(LEVEL_EX, 0) : 0;
        npsData.nextLevelEx   = bEnableData ? monsterData.GetInt(NEXT_LEVEL_EX, 0) : 0;
        npsData.hp            = bEnableData ? monsterData.GetInt(HP, 0) : 0;
        npsData.attack        = bEnableData ? monsterData.GetInt(ATTACK, 0) : 0;
        npsData.abilityUnlockFlg1  = bEnableData ? monsterData.GetInt(ABILITY_UNLOCK_FLAG, 0) : 0;
        npsData.souls              = bEnableData ? monsterData.GetInt(SOULS, 0) : 0;
        npsData.statusFlgs         = bEnableData ? monsterData.GetInt(STATUS_FLAGS, 0) : 0;
        // Any positive value counts as unlocked. For example, 2 gives true and 0 gives false.
        npsData.ExUnlock           = bEnableData ? (monsterData.GetInt(EX_UNLOCK, 0)>0) : false;

        // ribbonFlg is read only when the field exists; otherwise it stays 0.
        if( monsterData != null && monsterData.HasField( RIBBONFLG ) )
        {
            npsData.ribbonFlg = bEnableData ? monsterData.GetInt(RIBBONFLG, 0) : 0;
        }
        else
        {
            npsData.ribbonFlg = 0;
        }

        return npsData;
    }


    // advice情報の抜き出し
    public void AdventhintSetAdvice( JSONObject jsonAdvice )
    {
        //イベントID
        worldAdviceId = jsonAdvice.GetInt( "worldAdviceId",0 );
        // Every scalar below has a default, so each call replaces all advice values from the
        // previous call. The party lists are not touched.
        stageId = jsonAdvice.GetInt( "stageId",0 );
        _viewFlags = jsonAdvice.GetInt( "viewBit",0 );

        //アドバイスタイトル
        title = jsonAdvice.GetString( "title", string.Empty );

        //アドバイスリソース
        description = jsonAdvice.GetString( "description", string.Empty );

        //敵スキルIDの取得
        ememySkillId1 = jsonAdvice.GetInt("ememySkillId1",0);
        ememySkillId2 = jsonAdvice.GetInt("ememySkillId2",0);
        ememySkillId3 = jsonAdvice.GetInt("ememySkillId3",0);
        ememySkillId4 = jsonAdvice.GetInt("ememySkillId4",0);
        ememySkillId5 = jsonAdvice.GetInt("ememySkillId5",0);
        // Replaces the empty arrays set by the constructor and hintDataClear.
        recommendMonsterIds = jsonAdvice.GetIntArray("recommendMonsterIds");
        ArtifactIds = jsonAdvice.GetIntArray("artifactIds");

        //盤面データ
        puzzleBoard = jsonAdvice.GetString( "puzzleBoardForm", string.Empty );
        // Defaults to 0 when "gimmickTipsId" is missing.
        gimmickTipsId = jsonAdvice.GetInt("gimmickTipsId", 0);

        // アドバイススキル
        {
            // Slots 0, 1 and 2 map to "adviceSkill1", "adviceSkill2" and "adviceSkill3".
            JSONObject adviceSkill = jsonAdvice.GetJSONObject("adviceSkill1");
            if(adviceSkill != null){
                // A new object is created on each parse, so earlier references to a slot keep the
                // old values.
                m_adviceSkills[0] = new AdviceSkill();
                m_adviceSkills[0].name        = adviceSkill.GetString("name",string.Empty);
                m_adviceSkills[0].description = adviceSkill.GetString("description",string.Empty);
                m_adviceSkills[0].iconId      = adviceSkill.GetInt("iconId",0);
                m_adviceSkills[0].monsterIds  = adviceSkill.GetIntArray("monsterIds");
            }else{
                // Clearing the slot stops a skill from an earlier parse from showing when this
                // advice has none.
                m_adviceSkills[0] = null;
            }
            
            adviceSkill = jsonAdvice.GetJSONObject("adviceSkill2");
            if(adviceSkill != null){
                m_adviceSkills[1] = new AdviceSkill();
                m_adviceSkills[1].name        = adviceSkill.GetString("name",string.Empty);
                m_adviceSkills[1].description = adviceSkill.GetString("description",string.Empty);
                m_adviceSkills[1].iconId      = adviceSkill.GetInt("iconId",0);
                m_adviceSkills[1].monsterIds  = adviceSkill.GetIntArray("monsterIds");
            }else{
                m_adviceSkills[1] = null;
            }

            adviceSkill = jsonAdvice.GetJSONObject("adviceSkill3");            
            if(adviceSkill != null){
                m_adviceSkills[2] = new AdviceSkill();
                m_adviceSkills[2].name        = adviceSkill.GetString("name",string.Empty);
                m_adviceSkills[2].description = adviceSkill.GetString("description",string.Empty);
                m_adviceSkills[2].iconId      = adviceSkill.GetInt("iconId",0);
                m_adviceSkills[2].monsterIds  = adviceSkill.GetIntArray("monsterIds");
            }else{
                m_adviceSkills[2] = null;
            }
        }

        // 属性ドロップ破壊
        JSONObject jsonBreak = jsonAdvice.GetJSONObject("break");
        // When "break" is absent, all four fields return to 0 or an empty string, so no earlier
        // break settings remain.
        if (jsonBreak != null)
        {
            breakAttribute = jsonBreak.GetInt("attribute", 0);
            breakWidth = jsonBreak.GetInt("width", 0);
            breakHeight = jsonBreak.GetInt("height", 0);
            breakPuzzleParam = jsonBreak.GetString("puzzleParam", string.Empty);
        }
        else
        {
            breakAttribute = 0;
            breakWidth = 0;
            breakHeight = 0;
            breakPuzzleParam = string.Empty;
        }
    }
}
