/*
 * Parses a PvP battle start response for either an arena battle or a guild-war battle and turns it
 * into a DungeonStartData. The constructor first runs setArenaParam or setGuildWarParam, chosen by
 * battle type, and then setCommonParam for the stage, board, coefficient, background and gimmick
 * values. Every step appends asset bundle items to one shared list, which
 * CreateAssetBundleVersionInfoDict later collapses by file name. CreateDungeonStartData copies the
 * parsed values into a new result. It should get the same battle type the constructor got, because
 * each branch reads only the fields that the matching parser filled.
 */
using System.Collections.Generic;

//=========================================================================
// PvPのバトルスタートレスポンス
//=========================================================================

public class response_PVP_GAME_START : responseBase 
{
    /// <summary>
    /// 対戦タイプ
    /// </summary>
    public enum BATTLE_TYPE
    {
        /// <summary>
        /// The numeric values matter: ARENA is 0 and GUILD_WAR is 1, and the constructor defaults
        /// to ARENA.
        /// </summary>
        ARENA = 0,      // アリーナ
        GUILD_WAR,      // ギルド戦
    };
    /// <summary>
    /// Filled only on the arena path.
    /// </summary>
    private int m_arenaBattleId;
    private int m_FirstTurnLobbyID = 0;

    /// <summary>
    /// Has one slot for each roomUserListDetail entry, in the same order; a slot stays null when
    /// that entry has no userData.
    /// </summary>
    private response_PVP_GAME_USER_DATA[] m_PvPUserData;
    /// <summary>
    /// Keyed by user id; a user without userData gets no entry here or in the artifact dictionary.
    /// </summary>
    Dictionary<int, response_PVP_START_DECK_MONSTER[]> m_AllUserDeckData = new Dictionary<int, response_PVP_START_DECK_MONSTER[]>();
    Dictionary<int, BattleArtifactData[]> m_AllUserArtifactData = new Dictionary<int, BattleArtifactData[]>();
   
    // ギルド戦関連
    private int m_guildWarbattleEndUxTime = 0;
    
    // ギルド戦の味方プレイヤーと敵プレイヤーのデータ
    private response_GUILD_WAR_PLAYER_DATA              m_guildWarPlayerData;
    /// <summary>
    /// Has one element for each enemyInfo entry, in order; it stays null when enemyInfo is missing
    /// or empty.
    /// </summary>
    private response_GUILD_WAR_PLAYER_DATA[]        m_guildWarEnemyPlayerData;

    // ゲーム共通パラメータ
    private int m_randomSeed;
    private string m_stageName;
    private string m_backgroundTexture = string.Empty;
    private int m_backgroundId;
    private int m_turnLimit;
    private int m_pieceCoefficient = 0;
    private int m_comboCoefficient = 0;
    private int m_attackCoefficientNormal = 0;
    private int m_attackCoefficientBad = 0;
    private int m_attackCoefficientGood = 0;
    private int m_turnChangeType = 0;
    private int m_firstRefresh = 0;
    private int m_firstRefreshBoarderNum = 0;
    private int m_firstRefreshNum = 0;
    private int m_battleLimitTurn = 0;
    private int m_reversal = 0;
    private int m_reversalValue1 = 0;
    private int m_reversalValue2 = 0;
    private string m_Puzzle_board_form = string.Empty;
    private int m_abilityHpCoefficient = 0;
    private response_WORLD_START_DUNGEON_BGM m_bgm = new response_WORLD_START_DUNGEON_BGM();
    private int m_weatherType = 0;
    /// <summary>
    /// Keeps the raw pieceCall array; the five values that follow are copied from its first five
    /// slots.
    /// </summary>
    private int[] callList;
    private int callFire = 0;
    private int callWater = 0;
    private int callGlass = 0;
    private int callLight = 0;
    private int callDark = 0;
    // ステージ属性
    private int stageAttribute = 0;   
    // ステージ属性値
    private int stageAttributeValue = 0;
    private response_WORLD_START_DUNGEON_STAGE_GIMMICK[] m_Gimmick;

    //-------------------------------------------------------------
    // アセットバンドルのバージョン管理用
    //-------------------------------------------------------------
    private List<response_GET_ASSET_BUNDLE_INFO_ITEM> m_assetBundleVersionList = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();
    /// <summary>
    /// Returns the live list, so anything a caller adds to it also shows up in
    /// CreateAssetBundleVersionInfoDict.
    /// </summary>
    public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundleVersionList {
        get {
            return m_assetBundleVersionList;
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_PVP_GAME_START(JSONObject json, BATTLE_TYPE isBattleType = BATTLE_TYPE.ARENA)
    {
        if (json == null)
        {
            // A null JSON leaves every field at its initializer value, so the gimmick array stays
            // null and no assets are collected.
            return;
        }

        if (isBattleType == BATTLE_TYPE.ARENA)
        {
            setArenaParam(json);
        }
        else if (BATTLE_TYPE.GUILD_WAR == isBattleType)
        {
            setGuildWarParam(json);
        }

        // Runs after the battle-type step, so the player and deck assets come before the bgm and
        // background assets in the shared list.
        setCommonParam(json);
    }
    
    void setArenaParam(JSONObject json)
    {
        m_arenaBattleId = json.GetInt("arenaBattleId", 0);
        // A missing firstTurnRoomId reads as 0.
        m_FirstTurnLobbyID = json.GetInt("firstTurnRoomId", 0);

        JSONObject userListJson = json.GetJSONObject("roomUserListDetail");
        if (userListJson != null && userListJson.IsArray == true && userListJson.Count > 0)
        {
            m_PvPUserData = new response_PVP_GAME_USER_DATA[userListJson.Count];
            for (int i = 0; i < userListJson.Count; i++)
            {
                JSONObject userData = userListJson[i].GetJSONObject("userData");
                if (userData != null)
                {
                    m_PvPUserData[i] = new response_PVP_GAME_USER_DATA(userData);
                }
                JSONObject jsonDeck = userListJson[i].GetJSONObject("deckData");
                response_PVP_START_DECK_MONSTER[] DeckMonster = null;
                // A deck that is not a non-empty array becomes an empty deck array, so the deck
                // that gets stored is never null.
                if (jsonDeck.IsArray == true && jsonDeck.Count > 0)
                {
                    DeckMonster = new response_PVP_START_DECK_MONSTER[jsonDeck.Count];
                    for (int deckdata = 0; deckdata < jsonDeck.Count; deckdata++)
                    {
                        // Arena deck elements wrap the monster in a userMonsterData object, unlike
                        // the guild-war player data.
                        JSONObject userList = jsonDeck[deckdata].GetJSONObject("userMonsterData");
                        DeckMonster[deckdata] = new response_PVP_START_DECK_MONSTER(userList);

						foreach( var asset in DeckMonster[deckdata].assetBundle ){
							assetBundleVersionList.Add( asset );
						}
                    }
                }
                else
                {
                    DeckMonster = new response_PVP_START_DECK_MONSTER[0];
                }

                if (userData != null && DeckMonster != null)
                {
                    // Dictionary.Add throws ArgumentException if two entries share a UserID.
                    m_AllUserDeckData.Add(m_PvPUserData[i].UserID, DeckMonster);
                }

                // 戦闘人形データ
                List<BattleArtifactData> artifactDatas = BattleArtifactData.CreateListByJson(userListJson[i], false);
                // Artifacts are stored only when the user has userData and CreateListByJson
                // returned a list.
                if (userData != null && artifactDatas != null)
                {
                    m_AllUserArtifactData.Add(m_PvPUserData[i].UserID, artifactDatas.ToArray());
                }
            }
        }
    }

    void setGuildWarParam(JSONObject json)
    {
        // The battle end time is kept as the raw int from battleEndUT, or 0 if that key is
        // missing.
        m_guildWarbattleEndUxTime = json.GetInt("battleEndUT", 0);

        JSONObject playerInfoJson = json.GetJSONObject("playerInfo");
        // The player data is only built when playerInfo exists; otherwise m_guildWarPlayerData
        // stays null.
        if (playerInfoJson != null)
        {
            m_guildWarPlayerData = new response_GUILD_WAR_PLAYER_DATA(playerInfoJson);

			foreach( var asset in m_guildWarPlayerData.assetBundle ){
				assetBundleVersionList.Add( asset );
			}
        }

        JSONObject playerEnemyInfoJson = json.GetJSONObject("enemyInfo");
        if (playerEnemyInfoJson != null && playerEnemyInfoJson.IsArray && playerEnemyInfoJson.Count > 0)
        {
            m_guildWarEnemyPlayerData = new response_GUILD_WAR_PLAYER_DATA[playerEnemyInfoJson.Count];
            for (int i = 0; i < playerEnemyInfoJson.Count; ++i)
            {
                // Each enemy is parsed by the same player class as the local player, and its
                // assets are appended right after it.
                m_guildWarEnemyPlayerData[i] = new response_GUILD_WAR_PLAYER_DATA(playerEnemyInfoJson[i]);

				foreach( var asset in m_guildWarEnemyPlayerData[i].assetBundle ){
					assetBundleVersionList.Add( asset );
				}
            }
        }
    }

    void setCommonParam(JSONObject json)
    {
        m_randomSeed = json.GetInt("seedId", 0);
        m_stageName = json.GetString("stageName", string.Empty);
        m_turnLimit = json.GetInt("turnLimit", 0);
        m_pieceCoefficient = json.GetInt("pieceCoefficient", 0);
        m_comboCoefficient = json.GetInt("comboCoefficient", 0);
        m_attackCoefficientNormal = json.GetInt("attackCoefficientNormal", 0);
        m_attackCoefficientBad = json.GetInt("attackCoefficientBad", 0);
        m_attackCoefficientGood = json.GetInt("attackCoefficientGood", 0);
        m_turnChangeType = json.GetInt("turnChangeType", 0);
        m_firstRefresh = json.GetInt("firstRefresh", 0);
        m_firstRefreshBoarderNum = json.GetInt("firstRefreshBoarderNum", 0);
        m_firstRefreshNum = json.GetInt("firstRefreshNum", 0);
        m_battleLimitTurn = json.GetInt("battleLimitTurn", 0);
        m_reversal = json.GetInt("reversal", 0);
        m_reversalValue1 = json.GetInt("reversalValue1", 0);
        m_reversalValue2 = json.GetInt("reversalValue2", 0);
        m_Puzzle_board_form = json.GetString("puzzleBoardForm", string.Empty);
        m_abilityHpCoefficient = json.GetInt("abilityHpCoefficient", 0);
        m_weatherType = json.GetInt("weatherType", 0);

        JSONObject bgmJson = json.GetJSONObject("bgm");
        // The ToString check filters out a JSON null value; if it fails, m_bgm stays the empty
        // instance from its initializer.
        if (bgmJson != null && bgmJson.ToString() != "null")
        {
            m_bgm = new response_WORLD_START_DUNGEON_BGM(bgmJson);

			foreach( var asset in m_bgm.assetBundle ){
				assetBundleVersionList.Add( asset );}
        }

        JSONObject backgroundJson = json.GetJSONObject("background");
        if (backgroundJson != null)
        {
            m_backgroundId = backgroundJson.GetInt("backgroundId", 0);
            m_backgroundTexture = backgroundJson.GetString("backgroundTexture", string.Empty);
			JSONObject assetJson = null;
			{
				assetJson = backgroundJson.GetJSONObject("assetbundle");}
			// The background's assetbundle object, when present, becomes one more entry in the
			// shared asset list.
			if(assetJson != null){assetBundleVersionList.Add( new response_GET_ASSET_BUNDLE_INFO_ITEM(assetJson, false, 0) );}
        }



        callList = json.GetIntArray("pieceCall");
        // Slots 0 to 4 map to fire, water, glass, light and dark in that order; for example, [2,
        // 0, 1] sets fire to 2, water to 0 and glass to 1, and leaves light and dark at 0. Slots
        // past the fifth are ignored.
        for (int i = 0; i < callList.Length; i++)
        {
            if (i == 0)
            {
                callFire = callList[0];
            }
            else if (i == 1)
            {
                callWater = callList[1];
            }
            else if (i == 2)
            {
                callGlass = callList[2];
            }
            else if (i == 3)
            {
                callLight = callList[3];
            }
            else if (i == 4)
            {
                callDark = callList[4];
            }
        }

        stageAttribute = json.GetInt("stageAttribute", 0);
        stageAttributeValue = json.GetInt("stageAttributeValue", 0);

        // ギミック情報はここ
        JSONObject jGimmick = json.GetJSONObject("stageGimmick");
        // Anything that is not a non-empty array gives an empty gimmick array, so
        // CreateDungeonStartData can loop over it without a null check.
        if (jGimmick != null && jGimmick.ToString() != "null" && jGimmick.IsArray && jGimmick.Count > 0)
        {
            m_Gimmick = new response_WORLD_START_DUNGEON_STAGE_GIMMICK[jGimmick.Count];
            for (int g = 0; g < jGimmick.Count; g++)
            {
                m_Gimmick[g] = new response_WORLD_START_DUNGEON_STAGE_GIMMICK(jGimmick[g]);
            }
        }
        else
        {
            m_Gimmick = new response_WORLD_START_DUNGEON_STAGE_GIMMICK[0];
        }
    }

    /// <summary>
    /// 戦闘開始用のリザルトデータを作る
    /// </summary>
    /// <returns></returns>
    public DungeonStartData CreateDungeonStartData(BATTLE_TYPE isBattleType = BATTLE_TYPE.ARENA)
    {
        // Each call builds a new result from the fields parsed earlier; nothing here changes the
        // parsed data.
        DungeonStartData dungeonStart = new DungeonStartData();
        
        if (isBattleType == BATTLE_TYPE.ARENA)
        {
            dungeonStart.ArenaBattleId = m_arenaBattleId;
        }
        else if (BATTLE_TYPE.GUILD_WAR == isBattleType)
        {
            dungeonStart.GuildWarBattleEndUxTime = m_guildWarbattleEndUxTime;

            // Reads the player's user data, deck and artifacts as stored, so all of them come from
            // the playerInfo object parsed earlier.
            dungeonStart.PlayerInfo = m_guildWarPlayerData.UserData.CreateBattlePlayerInfo();
            DungeonDeckMonster[] deckMonsters = new DungeonDeckMonster[m_guildWarPlayerData.Deck.Length];
            for (int i = 0; i < m_guildWarPlayerData.Deck.Length; ++i)
            {
                deckMonsters[i] = m_guildWarPlayerData.Deck[i].CreateDungeonDeckMonster();
            }
            dungeonStart.DeckMonsters = deckMonsters;

            dungeonStart.DeckArtifacts = m_guildWarPlayerData.ArtifactDatas;

            // The three enemy arrays share their index, so slot i of the player info, decks and
            // artifacts all refer to the i-th enemyInfo entry.
            BattlePlayerInfo[] enemies = new BattlePlayerInfo[m_guildWarEnemyPlayerData.Length];
            DungeonDeckMonster[][] deckMonstersArray = new DungeonDeckMonster[m_guildWarEnemyPlayerData.Length][];
            BattleArtifactData[][] BattleArtifactsArray = new BattleArtifactData[m_guildWarEnemyPlayerData.Length][];
            for (int i = 0; i < m_guildWarEnemyPlayerData.Length; ++i)
            {
                enemies[i] = m_guildWarEnemyPlayerData[i].UserData.CreateBattlePlayerInfo();
                deckMonstersArray[i] = new DungeonDeckMonster[m_guildWarEnemyPlayerData[i].Deck.Length];
                for (int j = 0; j < m_guildWarEnemyPlayerData[i].Deck.Length; ++j)
                {
                    deckMonstersArray[i][j] = m_guildWarEnemyPlayerData[i].Deck[j].CreateDungeonDeckMonster();
                }
                // The artifact array is passed by reference, not copied, and it can be null for an
                // enemy with no artifact list.
                BattleArtifactsArray[i] = m_guildWarEnemyPlayerData[i].ArtifactDatas;
            }
            dungeonStart.GuildWarEnemyPlayerInfo = enemies;
            dungeonStart.GuildWarEnemyDeckMonsters = deckMonstersArray;
            dungeonStart.GuildWarEnemyDeckArtifacts = BattleArtifactsArray;
        }

        dungeonStart.RandomSeed = m_randomSeed;
        dungeonStart.stageName = m_stageName;
        dungeonStart.TurnLimit = m_turnLimit;
        dungeonStart.PieceCoefficient = m_pieceCoefficient;
        dungeonStart.ComboCoefficient = m_comboCoefficient;
        dungeonStart.AttackCoefficientNormal = m_attackCoefficientNormal;
        dungeonStart.AttackCoefficientBad = m_attackCoefficientBad;
        dungeonStart.AttackCoefficientGood = m_attackCoefficientGood;
        dungeonStart.TurnChangeType = m_turnChangeType;
        dungeonStart.FirstRefresh = m_firstRefresh;
        dungeonStart.FirstRefreshBoarderNum = m_firstRefreshBoarderNum;
        dungeonStart.FirstRefreshNum = m_firstRefreshNum;
        dungeonStart.BattleLimitTurn = m_battleLimitTurn;
        dungeonStart.Reversal = m_reversal;
        dungeonStart.ReversalValue1 = m_reversalValue1;
        dungeonStart.ReversalValue2 = m_reversalValue2;
        dungeonStart.puzzleBoardForm = m_Puzzle_board_form;
        dungeonStart.AbilityHpCoefficient = m_abilityHpCoefficient;

        dungeonStart.backgroundId = m_backgroundId;
        dungeonStart.backgroundTexture = m_backgroundTexture;

        // m_bgm is never null, because it has a field initializer and is only replaced by a parsed
        // instance.
        dungeonStart.bgm = this.m_bgm.CreateDungeonBgmData();

        dungeonStart.WeatherType = this.m_weatherType;
        dungeonStart.CallFire = this.callFire;
        dungeonStart.CallWater = this.callWater;
        dungeonStart.CallGlass = this.callGlass;
        dungeonStart.CallLight = this.callLight;
        dungeonStart.CallDark = this.callDark;

        dungeonStart.StageAttribute = this.stageAttribute;
        dungeonStart.StageAttributeValue = this.stageAttributeValue;

        // Builds one gimmick data entry for each parsed gimmick, in the same order; an empty
        // gimmick array gives an empty result.
        DungeonGimmickData[] gdata = new DungeonGimmickData[this.m_Gimmick.Length];
        for (int i = 0; i < this.m_Gimmick.Length; i += 1)
        {
        	gdata[i] = this.m_Gimmick[i].CreateDungeonGimmickData();
        }
        dungeonStart.GimmickData = gdata;

        return dungeonStart;
    }

    /// <summary>
    /// ユーザー情報を取得する
    /// </summary>
    /// <returns></returns>
    public response_PVP_GAME_USER_DATA[] PvPUserData
    {
        get { return m_PvPUserData; }
    }

    public response_WORLD_START_DUNGEON_STAGE_GIMMICK[] GimmickData {
        get {
            return m_Gimmick;
        }
    }

	/// <summary>
	/// Builds a new dictionary on each call; null list entries are skipped, and for repeated file
	/// names the first entry in list order wins and later ones are dropped.
	/// </summary>
	public Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict(){
		Dictionary<string, AssetBundleVersionInfo> result
			= new Dictionary<string, AssetBundleVersionInfo>();
		for( int i=0; i<this.assetBundleVersionList.Count; ++i ){
			if( this.assetBundleVersionList[i] != null ){
				AssetBundleVersionInfo assetBundleInfo = this.assetBundleVersionList[i].CreateAssetBundleVersionInfo();
                if (result.ContainsKey(assetBundleInfo.FileName) == false)
                {
                    result.Add(assetBundleInfo.FileName, assetBundleInfo);
                }
			}
		}
		return result;
	}
    
    /// <summary>
    /// Arena only: the firstTurnRoomId value, or 0 if it is missing.
    /// </summary>
    public int FirstTurnLobbyID
    {
        get { return m_FirstTurnLobbyID; }
    }

    public Dictionary<int, response_PVP_START_DECK_MONSTER[]> AllUserDeckData
    {
        get { return m_AllUserDeckData; }
    }

    public Dictionary<int, BattleArtifactData[]> AllUserArtifactData
    {
        get { return m_AllUserArtifactData; }
    }
}
