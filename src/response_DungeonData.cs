/*
 * Parses the dungeon-start JSON into response objects and turns them into runtime dungeon data.
 * response_WORLD_START_MULTI_DUNGEON reads the worldStartInfo object: deck monsters, floors with
 * their enemies, BGM entries, progress, ability, event and battle-info sections. It also collects
 * the asset-bundle entries these sections carry into one list. CreateDungeonStartData then builds
 * a DungeonStartData by calling each child's Create method, and CreateAssetBundleVersionInfoDict
 * turns the collected list into versions keyed by file name. The smaller classes each read one
 * JSON object, use 0 or string.Empty for missing keys, and copy their fields into a matching data
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One monster AI pattern row. Every int falls back to 0 when its key is missing, so a missing key
/// and an explicit 0 look the same to the consumer.
/// </summary>
public class response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_PATTERN : responseBase
{
	public int							firstFlg;
	public int							type;
	public int							minHpRange;
	public int							maxHpRange;
	public int							priority;
	public int							rate;
	public int							attackTargetType;
	public int							optionType;
	public int							optionNum;
	public int							partyNum;
	public int							enemyNum;
	public int							targetMonsterId;
	public int							worldEnemyAiSkillId;
	public int							continueActAiSkillId1;
	public int							continueActAiSkillId2;

	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_PATTERN( JSONObject json )
	{
		firstFlg				= json.GetInt( "firstFlg", 0 );
		type					= json.GetInt( "type", 0 );
		minHpRange				= json.GetInt( "minHpRange", 0 );
		maxHpRange				= json.GetInt( "maxHpRange", 0 );
		priority				= json.GetInt( "priority", 0 );
		rate					= json.GetInt( "rate", 0 );
		attackTargetType		= json.GetInt( "attackTargetType", 0 );
		optionType				= json.GetInt( "optionType", 0 );
		optionNum				= json.GetInt( "optionNum", 0 );
		partyNum				= json.GetInt( "partyNum", 0 );
		enemyNum				= json.GetInt( "enemyNum", 0 );
		targetMonsterId			= json.GetInt( "targetMonsterId", 0 );
		worldEnemyAiSkillId		= json.GetInt( "worldEnemyAiSkillId", 0 );
		// The JSON keys are continueAction1SkillId and continueAction2SkillId, not names that
		// match the fields, so a rename on either side must keep this mapping.
		continueActAiSkillId1   = json.GetInt("continueAction1SkillId", 0);
		continueActAiSkillId2	= json.GetInt("continueAction2SkillId", 0);	
	}

	/// <summary>
	/// Each call returns a new DungeonFloorMonsterAIPattern with every field copied one to one.
	/// </summary>
	public DungeonFloorMonsterAIPattern CreateDungeonFloorMonsterAIPattern()
	{
		return new DungeonFloorMonsterAIPattern
		{
			FirstFlg				= firstFlg,
			Type					= type,
			MinHpRange				= minHpRange,
			MaxHpRange				= maxHpRange,
			Priority				= priority,
			Rate					= rate,
			AttackTargetType		= attackTargetType,
			OptionType				= optionType,
			OptionNum				= optionNum,
			PartyNum				= partyNum,
			EnemyNum				= enemyNum,
			TargetMonsterId			= targetMonsterId,
			WorldEnemyAiSkillId		= worldEnemyAiSkillId,
			ContinueActAiSkillId1	= continueActAiSkillId1,
			ContinueActAiSkillId2	= continueActAiSkillId2
		};
	}
}

/// <summary>
/// One AI skill row. Ints default to 0 and the two strings default to string.Empty when their keys
/// are missing.
/// </summary>
public class response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_SKILL : responseBase
{
	public int							worldEnemyAiSkillId;                     
	public string						name;                         
	public int							type;                       
	public int							attribute;                       
	public int							tribe;                   
	public int							range_type;                        
	public int							target_enemyId;                             
	public int							num;          
	public int							turn;                      
	public int							point;                       
	public int							hp;                   
	public int							skillNameViewFlg;          
	public int							optionValue1;                          
	public int							optionValue2;                          
	public int							animationId;
	public string puzzleBoardForm;

	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_SKILL( JSONObject json )
	{
		worldEnemyAiSkillId		= json.GetInt( "worldEnemyAiSkillId", 0 );
		name					= json.GetString( "name", string.Empty );
		type					= json.GetInt( "type", 0 );
		attribute				= json.GetInt( "attribute", 0 );
		tribe					= json.GetInt( "tribe", 0 );
		// The JSON keys rangeType and targetEnemyId are camel case, while the fields they fill use
		// underscores. The mapping lives only in these two lines.
		range_type				= json.GetInt( "rangeType", 0 );
		target_enemyId			= json.GetInt( "targetEnemyId", 0 );
		num						= json.GetInt( "num", 0 );
		turn					= json.GetInt( "turn", 0 );
		point					= json.GetInt( "point", 0 );
		hp						= json.GetInt( "hp", 0 );
		skillNameViewFlg		= json.GetInt( "skillNameViewFlg", 0 );
		optionValue1			= json.GetInt( "optionValue1", 0 );
		optionValue2			= json.GetInt( "optionValue2", 0 );
		animationId				= json.GetInt( "animationId", 0 );

		puzzleBoardForm = json.GetString("puzzleBoardForm", string.Empty);
	}
	
	
	/// <summary>
	/// Copies every parsed field one to one into a new DungeonFloorMonsterAISkill, including the
	/// puzzleBoardForm string.
	/// </summary>
	public DungeonFloorMonsterAISkill CreateDungeonFloorMonsterAISkill()
	{
		return new DungeonFloorMonsterAISkill
		{
			WorldEnemyAiSkillId		= worldEnemyAiSkillId,
			Name					= name,
			Type					= type,
			Attribute				= attribute,
			Tribe					= tribe,
			Range_type				= range_type,
			Target_EnemyId			= target_enemyId,
			Num						= num,
			Turn					= turn,
			Point					= point,
			Hp						= hp,
			SkillNameViewFlg		= skillNameViewFlg,
			OptionValue1			= optionValue1,
			OptionValue2			= optionValue2,
			AnimationId				= animationId,
			PuzzleBoardForm			= puzzleBoardForm,
		};
	}
}

/// <summary>
/// One AI danger row: an HP range plus a type and a point value.
/// </summary>
public class response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_DANGER : responseBase
{
	public int							minHpRange;                         
	public int							maxHpRange;                         
	public int							type;                       
	public int							point;                       
	
	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_DANGER( JSONObject json )
	{
		minHpRange				= json.GetInt( "minHpRange", 0 );
		maxHpRange				= json.GetInt( "maxHpRange", 0 );
		// type and point are read from the angryType and angryPoint keys, not from keys named like
		// the fields.
		type					= json.GetInt( "angryType", 0 );
		point					= json.GetInt( "angryPoint", 0 );
	}
	
	
	public DungeonFloorMonsterAIDanger CreateDungeonFloorMonsterAIDanger()
	{
		return new DungeonFloorMonsterAIDanger
		{
			MinHpRange				= minHpRange,
			MaxHpRange				= maxHpRange,
			Type					= type,
			Point					= point,
		};
	}
}

/// <summary>
/// One AI break row: attribute, board size, puzzle parameter string, point and turn.
/// </summary>
public class response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_BREAK : responseBase
{
	public int							attribute;                       
	public int							width;                         
	public int							heigth;                         
	public string						puzzleParam;
	public int							point;                       
	public int							turn;
	
	public response_WORLD_START_DUNGEON_FLOOR_MONSTER_AI_BREAK( JSONObject json )
	{
		attribute				= json.GetInt( "attribute", 0 );
		width					= json.GetInt( "width", 0 );
		// The field heigth is filled from the height key and copied to the Height property of the
		// data object.
		heigth					= json.GetInt( "height", 0 );
		puzzleParam				= json.GetString( "puzzleParam", string.Empty );
		point					= json.GetInt( "point", 0 );
		turn					= json.GetInt( "turn", 0 );
	}
	
	
	public DungeonFloorMonsterAIBreak CreateDungeonFloorMonsterAIBreak()
	{
		return new DungeonFloorMonsterAIBreak
		{
			Attribute				= attribute,
			Width					= width,
			Height					= heigth,
			PuzzleParam				= puzzleParam,
			Point					= point,
			Turn					= turn,
		};
	}
}

/**
 * @brief	ダンジョンBGM情報
 */
public class response_WORLD_START_DUNGEON_BGM : responseBase
{
	/// <summary>
	/// These timing fields are private and leave the class only through CreateDungeonBgmData.
	/// Asset-bundle data leaves through the public assetBundle list.
	/// </summary>
	private int							bgmId;
	private float						start;				//!< BGM開始時間
	private float						end;					//!< BGM終了時間
	private float						loop;				//!< BGMループ開始時間
	public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundle = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();					
														
	/** コンストラクタ */
	public response_WORLD_START_DUNGEON_BGM()
	{
		// The parameterless constructor uses -1 for the id and all times, while the JSON
		// constructor uses 0 for missing keys. So -1 marks an object that was never filled from
		// JSON, and its assetBundle list stays empty.
		bgmId = -1;
		start = -1.0f;
		end = -1.0f;
		loop = -1.0f;
	}

	public response_WORLD_START_DUNGEON_BGM( JSONObject json )
	{
		bgmId				= json.GetInt( "bgmId", 0 );
		start				= json.GetFloat( "start", 0.0f );
		end					= json.GetFloat( "end", 0.0f );
		loop				= json.GetFloat( "loop", 0.0f );
		
		// Every JSON-built instance adds exactly one entry to assetBundle, built from whatever the
		// assetbundle lookup returns.
		var assetbundle = json.GetJSONObject( "assetbundle" );
		assetBundle.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundle));
	}

	public DungeonBgmData CreateDungeonBgmData()
	{
		// DungeonBgmData takes its values by position in the order id, start, end, loop, so
		// reordering these arguments would swap timings.
		return new DungeonBgmData(bgmId, start, end, loop);
	}
}

/// <summary>
/// One unlockable ability entry, read from the abilityId and rate keys with 0 for missing keys.
/// </summary>
public class response_WORLD_START_DUNGEON_UNLOCK_ABILITY : responseBase
{
	private int							abilityId;
	private int							rate;

	public response_WORLD_START_DUNGEON_UNLOCK_ABILITY(JSONObject json)
	{
		abilityId = json.GetInt("abilityId", 0);
		rate =		json.GetInt("rate", 0);
	}

	/// <summary>
	/// Builds ability data from abilityId and rate.
	/// </summary>
	public DungeonUnlockAbilityData CreateDungeonUnlockAbilityData()
	{
		return new DungeonUnlockAbilityData(abilityId, rate);
	}
}
/// <summary>
/// One stage gimmick entry: type, target count, effect value and turn count.
/// </summary>
public class response_WORLD_START_DUNGEON_STAGE_GIMMICK : responseBase
{
	public int						type;				//!< ギミックタイプ
	public int						num;				//!< ギミック対象数
	public int						point;				//!< ギミック効果値
	public int						turn;				//!< ギミック効果ターン数
							
	/** コンストラクタ */
	public response_WORLD_START_DUNGEON_STAGE_GIMMICK( JSONObject json )
	{
		type		= json.GetInt( "type", 0 );
		num			= json.GetInt( "num", 0 );
		// point is read from the value key, not from a point key.
		point		= json.GetInt( "value", 0 );
		turn		= json.GetInt( "turn", 0 );
	}

	public DungeonGimmickData CreateDungeonGimmickData()
	{
		return new DungeonGimmickData
		{
			Type		= type,
			Num			= num,
			Point		= point,
			Turn		= turn,
		};
	}
}

/**
 * @brief	ダンジョン開始情報
 */
public class response_WORLD_START_MULTI_DUNGEON : responseBase
{
	public int						clearBorderTurn;		//!< クリアボーダーターン
	public int						continuous;				//!< 連戦フラグ
	public bool						treasureBox;			//!< 宝箱ダンジョンフラグ
	public int						expView;				//!< 獲得経験値表示判別フラグ
	public int						randomSeed;				//!< ランダムシード値
	public bool						isEnableGuestSingle;	//!< クリア後シングルでの再挑戦が可能か
	public bool						isGuestSingleRequire;	//!< クリア後、サインインなしでシングルを遊んでみるのボタンを表示するか
	public bool						sendLog;				//!< 送信有無
	public int						continueDropRatio;		//!<連戦ドロップ率
	/// <summary>
	/// Read from the bossLastBgmBorder key and passed unchanged into
	/// DungeonStartData.BossLastBgmBorder.
	/// </summary>
	public int bossLastBgmBorder;
	public int						eventItemUse;
	
	/// <summary>
	/// Set to false on entry and to true only after eventId is read. It stays false when
	/// worldStartInfo is missing. It is already true while the call counts, weather and battle-info
	/// sections below are still being parsed.
	/// </summary>
	public bool isFinishLoadData;

	private string					backgroundTexture = string.Empty;
	private int						backgroundId;			//!< 背景ID
	/// <summary>
	/// Empty when the JSON has no usable deck array. Non-null only after worldStartInfo was found.
	/// </summary>
	public response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER[]			deck;					//!< デッキモンスター
	public response_WORLD_START_MULTI_DUNGEON_FLOOR[]					dungeonFloor;					//!< ダンジョンフロア

	private EventSettingInfoData eventSettingInfoData;
	private int						eventId;				//!< イベントID

	// 兄弟用コール数
	private int[] callList;
	private int callFire;
	private int callWater;
	private int callGlass;
	private int callLight;
	private int callDark;
	
	/// <summary>
	/// Floor-progress map keyed by the integer form of each JSON key. The same instance is handed
	/// to DungeonStartData, not a copy.
	/// </summary>
	private Dictionary<int, int>		dungeonProgress = new Dictionary<int, int>();
	
	/// <summary>
	/// Keyed by the integer value of each JSON key. Converted entry by entry in
	/// CreateDungeonStartData.
	/// </summary>
	public Dictionary<int, response_WORLD_START_MULTI_DUNGEON_UNLOCK_ABILITY> unlockAbilityMonster = new Dictionary<int, response_WORLD_START_MULTI_DUNGEON_UNLOCK_ABILITY>();

	//!< ギミックコンテンツが存在する場合の情報格納配列
	public response_WORLD_START_DUNGEON_STAGE_GIMMICK[] gimmickData;

	// 兄弟用能力のID(アビリティ表示用)
	private int brotherAbility;

	// 兄弟能力の名前
	private string brotherAbilityName;

	// 兄弟能力のIDLIST
	private int[] brotherAbilityIdList;

	//!< ゲームオーバー時のヒント
	private string gameOverHint;

	// マップ天気タイプ
	private int weatherType;
	// BOSS天気タイプ
	private int bossWeatherType;

	//!< 所持装備情報
	private BattleArtifactData[] m_battleArtifactDatas;

	//!< BOXダンジョンのルーレットスキル
	private Dictionary<int, List<int>> dungeonEnemySkill;

	//!< コントロールパネル(クエスト)
	private int m_ctrlQuestSettingBf;

	//!< コントロールパネル(ステージ)
	private int m_ctrlStageSettingBf;

	//!< コントロールパネル(BOSS)
	private int m_ctrlBossSettingBf;
	
	/// <summary>
	/// Filled from eventSkillPointInfo. The list instance itself is handed to DungeonStartData.
	/// </summary>
	private List<EventSkillPatternData>	eventSkillPatternList = new List<EventSkillPatternData>();

	/// <summary>
	/// エピソード戦専用コンテンツ
	/// </summary>
	private int m_extraEpisodeMonsterCategoryId;

	//!< 遭遇戦情報
	private BattleEncounterInfo m_encounterInfo;

	//!< ギルドレイド情報
	private BattleGuildRaidInfo m_guildRaidInfo;

	//!< 襲名特性情報
	private List<BattlePossessionKillerMonsterInfo> m_possessionKillerMonsterList = new List<BattlePossessionKillerMonsterInfo>();

	//!< 特性解放情報
	private BattleBreakInfo m_battleBreakInfo;
	
	// AssetBundle情報
	public List<response_GET_ASSET_BUNDLE_INFO_ITEM>	assetBundleVersionList = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();

	/// <summary>
	/// These four BGM fields start as non-null objects from the parameterless constructor.
	/// CreateDungeonStartData can therefore call CreateDungeonBgmData on each one even when the
	/// JSON lacks that BGM, and receives that class's fallback values.
	/// </summary>
	private response_WORLD_START_MULTI_DUNGEON_BGM bgm = new response_WORLD_START_MULTI_DUNGEON_BGM();
	private response_WORLD_START_MULTI_DUNGEON_BGM bossBgm = new response_WORLD_START_MULTI_DUNGEON_BGM();			//!< ボスBGM
	private response_WORLD_START_MULTI_DUNGEON_BGM bossLastBgm = new response_WORLD_START_MULTI_DUNGEON_BGM();		//!< ダンジョンラスボスBGM
	private response_WORLD_START_MULTI_DUNGEON_BGM episodeBossBgm = new response_WORLD_START_MULTI_DUNGEON_BGM();	//!< エピソードラスボスBGM

	/** コンストラクタ */
	public response_WORLD_START_MULTI_DUNGEON( JSONObject json )
	{
		// This resets the shared soloTowerScoreData on the master data manager before any JSON
		// check runs, so it also happens when worldStartInfo turns out to be missing.
		masterDataManager.Instance.worldQuestData.soloTowerScoreData = new SoloTowerScoreData();
		isFinishLoadData = false;
		// seedId is read from the outer object, before json is replaced by its worldStartInfo
		// child. Moving this line below the next one would read from the wrong object.
		randomSeed	= json.GetInt( "seedId", 0 );

		// From here on, json refers to worldStartInfo. When it is missing, the constructor returns
		// with deck, dungeonFloor and most other fields at their defaults and isFinishLoadData
		// false.
		json = json[ "worldStartInfo" ];
		if ( json == null )
		{
			return;
		}
		clearBorderTurn		= json.GetInt( "clearBorderTurn", 0 );
		continuous			= json.GetInt( "continuous", 0 );
		// Any positive value counts as true, so 2 is treated like 1. sendLog below uses the same
		// rule.
		treasureBox			= json.GetInt( "treasureBox", 0 ) > 0;
		expView				= json.GetInt( "expView", 0 );
		// Any non-zero value enables single play. A missing key reads as 0 and gives false.
		isEnableGuestSingle = json.GetInt( "isEnableSingle", 0 ) == 0 ? false : true;
		sendLog				= json.GetInt("sendLog", 0) > 0;
		continueDropRatio	= json.GetInt("continueDropRatio", 0);
		bossLastBgmBorder	= json.GetInt("bossLastBgmBorder", 0);
		eventItemUse		= json.GetInt("eventItemUse", 0);

		// ボーグ大復活キャンペーン中かどうか
		int borg_campaign_bonus = json.GetInt("borgCampaignBonus", 1);
		// Written straight to the global GameManager. The value is 1 when the key is missing.
		GameManager.instance.BorgCampaignBonus = borg_campaign_bonus;

		// The default here is 1, so this flag is true unless the server sends 0 explicitly.
		isGuestSingleRequire = json.GetInt( "isSingleRequire", 1) == 0 ? false : true;	//<<< 指定されている場合のみその値に

		// ダンジョンで解放されている特性のリスト
		Debug.Log("------------------------Start unlockAbilityMonster---------------------");
		var jsUnlockAbilityMonster = json.GetJSONObject("unlockAbilityMonster");

		// Each key is parsed with int.Parse. A non-numeric key throws, and two keys with the same
		// integer value (such as "1" and "01") make Add throw.
		if (jsUnlockAbilityMonster.keys != null)
		{
			foreach (string key in jsUnlockAbilityMonster.keys)
			{
				var tmp = new response_WORLD_START_MULTI_DUNGEON_UNLOCK_ABILITY(jsUnlockAbilityMonster.GetJSONObject(key));
				unlockAbilityMonster.Add(int.Parse(key), tmp);
			}

		}

		// デッキ情報
		Debug.Log("-------------------------Start loading deck--------------------------");
		var jsDeck = json.GetJSONObject( "deck" );
		// A deck is built only from a non-empty array. Otherwise deck becomes a zero-length array,
		// so the Length loops in CreateDungeonStartData still work.
		if ( jsDeck.IsArray && jsDeck.Count > 0 )
		{
			deck = new response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER[ jsDeck.Count ];
			for ( int i = 0; i < jsDeck.Count; i++ )
			{
				deck[ i ] = new response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER( jsDeck[ i ] );

				// Each deck monster's own asset list, which includes its weapon entry, is appended
				// to the shared list in deck order.
				foreach (response_GET_ASSET_BUNDLE_INFO_ITEM assetBundle in deck[i].assetBundle)
				{
					Debug.Log(">>>>>>>>>Adding to Assetbundle list");
					assetBundleVersionList.Add(assetBundle);
				}
			}
		}
		else
		{
			deck = new response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER[ 0 ];
		}

		// 装備情報
		var battleArtifactDatas = BattleArtifactData.CreateListByJson(json, false);
		// Stored as an array and later handed to DungeonStartData.DeckArtifacts as this same
		// array.
		m_battleArtifactDatas = battleArtifactDatas.ToArray();

		// フロア情報
		Debug.Log("-------------------------Start loading Floors--------------------------");
		var jsDungeaonFloor = json.GetJSONObject( "dungeonFloor" );
		// Floors are built only when IsProperArray accepts the value for floorNum. Otherwise
		// dungeonFloor becomes a zero-length array.
		if ( jsDungeaonFloor.IsProperArray( "floorNum" ) )
		{			
			dungeonFloor = new response_WORLD_START_MULTI_DUNGEON_FLOOR[ jsDungeaonFloor.Count ];
			for ( int i = 0; i < jsDungeaonFloor.Count; i++ )
			{
				dungeonFloor[ i ] = new response_WORLD_START_MULTI_DUNGEON_FLOOR( jsDungeaonFloor[ i ] );

				// Each floor contributes one asset entry per enemy, gathered in that floor's
				// constructor.
				foreach (response_GET_ASSET_BUNDLE_INFO_ITEM assetBundle in dungeonFloor[i].assetBundle)
				{
					assetBundleVersionList.Add(assetBundle);
				}
			}
		}
		else
		{
			dungeonFloor = new response_WORLD_START_MULTI_DUNGEON_FLOOR[ 0 ];
		}

		// ダンジョンフロア進行状況	
		Debug.Log("-----------------------Start dungeonProgress-------------------------");
		var jsDungeonProgress = json.GetJSONObject( "dungeonProgress" );
		// Add throws if two keys parse to the same integer.
		if ( jsDungeonProgress != null && jsDungeonProgress.keys != null )
		{
			foreach ( string key in jsDungeonProgress.keys )
			{
				// ここでdungeonProgress.clear()はいらない。EXPのUIが更新されなくなる
				dungeonProgress.Add( int.Parse( key ), jsDungeonProgress.GetInt( key, 0 ) );
			}
		}
		
		// 背景
		Debug.Log("-----------------------Start loading background-----------------------");
		var jsBackground = json.GetJSONObject( "background" );
		// Without a background object, backgroundId stays 0 and backgroundTexture stays
		// string.Empty.
		if ( jsBackground != null )
		{
			backgroundId		= jsBackground.GetInt( "backgroundId", 0 );
			backgroundTexture	= jsBackground.GetString( "backgroundTexture", string.Empty );

			// assetbundle
			var assetbundle = jsBackground.GetJSONObject( "assetbundle" );
			if ( assetbundle != null )
			{
				assetBundleVersionList.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundle));
			}
		}
		
		// 背景音楽
		Debug.Log("-----------------------Start loading BGM------------------------------");
		var jsBgm = json.GetJSONObject( "bgm" );
		// The ToString() comparison also rejects an object that prints as null. In that case bgm
		// keeps its default object and adds no asset entries.
		if ( jsBgm != null && jsBgm.ToString() != "null" )
		{
			bgm = new response_WORLD_START_MULTI_DUNGEON_BGM( jsBgm );

			foreach (response_GET_ASSET_BUNDLE_INFO_ITEM assetBundle in bgm.assetBundle)
			{
				assetBundleVersionList.Add(assetBundle);
			}

		}

		// ボス背景音楽
		var jsBossBgm = json.GetJSONObject( "bossBgm" );
		// Same acceptance rule as bgm. When rejected, bossBgm keeps its default object.
		if ( jsBossBgm != null && jsBossBgm.ToString() != "null" )
		{
			bossBgm = new response_WORLD_START_MULTI_DUNGEON_BGM( jsBossBgm );

			foreach (response_GET_ASSET_BUNDLE_INFO_ITEM assetBundle in bossBgm.assetBundle)
			{
				assetBundleVersionList.Add(assetBundle);
			}
		}

		// ボス最終戦BGM
		var jsBossLastBgm = json.GetJSONObject("bossLastBgm");
		if (jsBossLastBgm != null && jsBossLastBgm.ToString() != "null")
		{
			bossLastBgm = new response_WORLD_START_MULTI_DUNGEON_BGM(jsBossLastBgm);

			foreach (response_GET_ASSET_BUNDLE_INFO_ITEM assetBundle in bossLastBgm.assetBundle)
			{
				assetBundleVersionList.Add(assetBundle);
			}
		}

		// エピソード最終戦BGM
		var jsEpisodeBossBgm = json.GetJSONObject("episodeBossBgm");
		// Unlike the other BGMs, the episode boss BGM also has to be non-empty before it is
		// parsed.
		if (jsEpisodeBossBgm != null && jsEpisodeBossBgm.ToString() != "null" && !jsEpisodeBossBgm.IsEmpty)
		{
			episodeBossBgm = new response_WORLD_START_MULTI_DUNGEON_BGM(jsEpisodeBossBgm);

			foreach (response_GET_ASSET_BUNDLE_INFO_ITEM assetBundle in episodeBossBgm.assetBundle)
			{
				assetBundleVersionList.Add(assetBundle);
			}
		}

		// バトルイベントスキル抽選情報を格納
		var jsEventSkillPointInfo = json.GetJSONObject("eventSkillPointInfo");
		// Entries are added only when IsProperArray accepts the value for puzzleParam. Otherwise
		// the list stays empty.
		if (jsEventSkillPointInfo != null && jsEventSkillPointInfo.IsProperArray("puzzleParam"))
		{
			for (int i = 0; i < jsEventSkillPointInfo.Count; ++i)
			{
				eventSkillPatternList.Add(new EventSkillPatternData(jsEventSkillPointInfo[i]));
			}
		}

		if (json.HasField("eventSettingInfo"))
		{
			// EventSettingInfoData is built from the whole worldStartInfo object, not from the
			// eventSettingInfo child. Without that key the field stays null.
			eventSettingInfoData = new EventSettingInfoData(json);
		}	
		
		eventId				= json.GetInt( "eventId", 0 );

		isFinishLoadData = true;
		
		// 通常兄弟系コール回数取得
		callList = json.GetIntArray("pieceCall");

		// Index 0 goes to fire, 1 to water, 2 to glass, 3 to light and 4 to dark. For example,
		// pieceCall [3,0,2] gives fire 3, water 0 and glass 2, while light and dark stay 0.
		// Entries past index 4 are ignored.
		for (int i = 0; i < callList.Length; i++)
		{
			if (i == 0)
			{
				callFire = callList[i];
			}		
			else if (i == 1)
			{
				callWater = callList[i];
			}		
			else if (i == 2)
			{
				callGlass = callList[i];
			}		
			else if (i == 3)
			{
				callLight = callList[i];
			}		
			else if (i == 4)
			{
				callDark = callList[i];
			}			
		}

		brotherAbility     = json.GetInt("brotherAbility", 0);
		brotherAbilityName = json.GetString("brotherAbilityName", string.Empty);

		brotherAbilityIdList = json.GetIntArray("brotherAbilityIdList");
		gameOverHint = json.GetString("hint", string.Empty);

		// マップ天気タイプ
		weatherType = json.GetInt("weatherType", 0);
		// This key starts with a capital B, unlike weatherType above.
		bossWeatherType = json.GetInt("BossWeatherType", 0);

		//スキルID
		dungeonEnemySkill = new Dictionary<int, List<int>>();
		var jsDungeonEnemySkill = json.GetJSONObject("dungeonEnemySkill");
		// Example: {"0":[5],"3":[],"4":[7,8]} keeps only 4 → [7,8]. Empty arrays are skipped, keys
		// at or below 0 are dropped, and a duplicate integer key makes Add throw.
		if (jsDungeonEnemySkill != null && jsDungeonEnemySkill.keys != null)
		{
			foreach (string key in jsDungeonEnemySkill.keys)
			{
				int [] ids = jsDungeonEnemySkill.GetIntArray( key );
				if (ids.Length <= 0) continue;

				var list = new List<int>();
				for (int i = 0; i < ids.Length; ++i)
				{
					list.Add(ids[i]);
				}
				// int.Parse throws on a non-numeric key.
				int I = int.Parse(key);
				if (list.Count > 0 && I > 0)
				{
					dungeonEnemySkill.Add(I, list);
				}
			}

		}

		// コントロールパネル(クエスト)
		m_ctrlQuestSettingBf = json.GetInt("ctrlQuestSettingBf", 0);

		// コントロールパネル(ステージ)
		m_ctrlStageSettingBf = json.GetInt("ctrlStageSettingBf", 0);

		// コントロールパネル(BOSS)
		m_ctrlBossSettingBf  = json.GetInt("ctrlBossBattleSettingBf", 0);

		// エピソード専用モンスター
		m_extraEpisodeMonsterCategoryId = json.GetInt("extraEpisodeMonsterCategoryId", 0);

		// 遭遇戦情報
		var encounter_info = json.GetJSONObject("encounterInfo");
		// When the section is missing, empty or prints as null, the info object is still built,
		// with null as input, so the field is never null. The same pattern is used for
		// guildRaidInfo and breakInfo.
		if (encounter_info != null && encounter_info.ToString() != "null" && !encounter_info.IsEmpty)
		{
			m_encounterInfo = new BattleEncounterInfo(encounter_info);
		}
		else
		{
			m_encounterInfo = new BattleEncounterInfo(null);
		}

		// ギルドレイド情報
		var guild_raid_info = json.GetJSONObject("guildRaidInfo");
		if (guild_raid_info != null && guild_raid_info.ToString() != "null" && !guild_raid_info.IsEmpty)
		{
			m_guildRaidInfo = new BattleGuildRaidInfo(guild_raid_info);
		}
		else
		{
			m_guildRaidInfo = new BattleGuildRaidInfo(null);
		}

		// 襲名特性情報
		m_possessionKillerMonsterList.Clear();
		// The list is cleared first and then filled in JSON order. Each entry must be an array
		// element.
		var possession_killer_monster_list = json.GetJSONObject("possessionKillerMonsterList");
		if ((possession_killer_monster_list != null) && (possession_killer_monster_list.ToString() != "null") && possession_killer_monster_list.IsArray )
		{
			for (int i = 0; i < possession_killer_monster_list.Count; ++i)
			{
				m_possessionKillerMonsterList.Add(new BattlePossessionKillerMonsterInfo(possession_killer_monster_list[i]));

				// Each killer monster's assetList entries go straight into the shared list, not
				// into a per-monster list.
				var assetList = possession_killer_monster_list[i].GetJSONObject("assetList");
				if ((assetList != null) && (assetList.ToString() != "null") && assetList.IsArray)
				{
					for (int j = 0; j < assetList.Count; ++j)
					{
						assetBundleVersionList.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetList[j]));
					}
				}
			}
		}

		// 特性解放情報
		var break_info = json.GetJSONObject("breakInfo");
		if (break_info != null && break_info.ToString() != "null" && !break_info.IsEmpty)
		{
			m_battleBreakInfo = new BattleBreakInfo(break_info);
		}
		else
		{
			m_battleBreakInfo = new BattleBreakInfo(null);
		}

		// A flat array of extra battle assets, appended last. Duplicates are resolved later, when
		// the dictionary is built.
		var battle_all_asset_list = json.GetJSONObject("battleAssetBundleList");
		if ((battle_all_asset_list != null) && (battle_all_asset_list.ToString() != "null") && battle_all_asset_list.IsArray)
		{
			for (int i = 0; i < battle_all_asset_list.Count; ++i)
			{
				assetBundleVersionList.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(battle_all_asset_list[i]));
			}
		}
	}

	/// <summary>
	/// Builds a new DungeonStartData. deck and dungeonFloor must be non-null, which holds once the
	/// constructor found worldStartInfo. Deck monsters, floors and unlock abilities are converted
	/// into new objects. dungeonProgress, the event skill list, artifacts, dungeonEnemySkill, the
	/// killer list and the info objects are shared by reference, so changes on either side are
	/// visible to both.
	/// </summary>
	public DungeonStartData CreateDungeonStartData()
	{
		var data = new DungeonStartData();
		data.ClearBorderTurn	= clearBorderTurn;
		data.Continuous			= continuous;
		data.treasureBox		= treasureBox;
		data.ExpView			= expView;
		data.RandomSeed			= randomSeed;

		data.backgroundId		= backgroundId;
		data.backgroundTexture	= backgroundTexture;
		data.dungeonProgress	= dungeonProgress;

		// Each call goes through the BGM object's own CreateDungeonBgmData, whether it came from
		// JSON or from the default.
		data.bgm				= bgm.CreateDungeonBgmData();
		data.bossBgm			= bossBgm.CreateDungeonBgmData();
		data.bossLastBgm		= bossLastBgm.CreateDungeonBgmData();
		data.episodeBossBgm		= episodeBossBgm.CreateDungeonBgmData();

		data.eventId			= eventId;

		data.sendLog				= sendLog;

		data.ContinueDropRatio      = continueDropRatio;
		data.BossLastBgmBorder      = bossLastBgmBorder;
		data.EventItemUse			= eventItemUse;
		
		data.DeckArtifacts = m_battleArtifactDatas;

		// Converted in index order, so DeckMonsters keeps the JSON deck order.
		var deckMonster = new DungeonDeckMonster[ deck.Length ];
		for ( int i = 0; i < deck.Length; i++ )
		{
			deckMonster[ i ] = deck[ i ].CreateDungeonDeckMonster();
		}
		data.DeckMonsters = deckMonster;
		
		var floorInfos = new DungeonFloor[ dungeonFloor.Length ];
		for ( int i = 0; i < dungeonFloor.Length; i++ )
		{
			floorInfos[ i ] = dungeonFloor[ i ].CreateDungeonFloor();
		}
		data.Floors = floorInfos;

		// Each call builds a new dictionary with the same integer keys, converting each value
		// through CreateDungeonUnlockAbilityData.
		Dictionary<int, DungeonUnlockAbilityData> convert = new Dictionary<int, DungeonUnlockAbilityData>();
		foreach (int key in unlockAbilityMonster.Keys)
			convert.Add(key, unlockAbilityMonster[key].CreateDungeonUnlockAbilityData());
			
		data.unlockAbilityList = convert;
		
		data.eventSkillPatternList	= eventSkillPatternList;	
		data.eventSettingInfoData	= eventSettingInfoData;
		
		data.CallFire				= callFire;
		data.CallWater				= callWater;
		data.CallGlass				= callGlass;
		data.CallLight				= callLight;
		data.CallDark				= callDark;
		
		data.BrotherAbility	 = brotherAbility;
		data.BrotherAbilityName = brotherAbilityName;

		data.BrotherAbilityIdList = brotherAbilityIdList;
		data.GameOverHint = gameOverHint;

		data.WeatherType = weatherType;
		data.BossWeatherType = bossWeatherType;

		//スキルID
		data.DungeonEnemySkill = dungeonEnemySkill;

		// コントロールパネル(クエスト)
		data.CtrlQuestSettingBf = m_ctrlQuestSettingBf;

		// コントロールパネル(ステージ)
		data.CtrlStageSettingBf = m_ctrlStageSettingBf;

		// コントロールパネル(BOSS)
		data.CtrlBossSettingBf  = m_ctrlBossSettingBf;

		// エピソード専用モンスター
		data.ExtraEpisodeMonsterCategoryId = m_extraEpisodeMonsterCategoryId;

		// 遭遇戦情報
		data.EncounterInfo = m_encounterInfo;

		// ギルドレイド情報
		data.GuildRaidInfo = m_guildRaidInfo;

		// 襲名特性情報
		data.PossessionKillerMonsterList = m_possessionKillerMonsterList;
		
		// 特性解放情報
		data.BattleBreakInfo = m_battleBreakInfo;

		// コラボスコアバトル情報
		data.CollaboScoreStageInfo = null;
		
		// CollaboScoreStageInfo is set to null just above, since nothing in this response fills
		// it.
		return data;
	}
	
	/// <summary>
	/// Null items are skipped, and the first entry for a file name wins. For example, if a deck
	/// monster and a floor both list file "a", only the deck monster's entry is kept, because deck
	/// entries are appended earlier in the constructor. The order of assetBundleVersionList
	/// therefore decides which version is used.
	/// </summary>
	public Dictionary<string,AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict()
	{
		var dict = new Dictionary<string,AssetBundleVersionInfo>();
		for (int i = 0; i < assetBundleVersionList.Count; ++i)
		{
			if (assetBundleVersionList[i] != null)
			{
				var info = assetBundleVersionList[i].CreateAssetBundleVersionInfo();
				
				if (!dict.ContainsKey(info.FileName))
					dict.Add(info.FileName, info);
			}
		}
		return dict;
	}
}

/**
 * @brief	ダンジョンデッキモンスター情報
 */
public class response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER : responseBase
{
	/// <summary>
	/// Fields of one deck monster as parsed from JSON. Ints default to 0 and the nickname defaults
	/// to string.Empty.
	/// </summary>
	public int						ownerUserId;		//!< オーナーUserID
	public int						userMonsterId;		//!< ユーザーモンスターID
	public int						monsterId;			//!< モンスターID
	public int						skinId;				//!< スキンID
	public int						level;				//!< 現在のモンスターレベル
	public int						brother;			//!< 兄弟マーク
	public int						beginner;			//!< 初心者マーク
	public int						hp;					//!< 現在のモンスターHP
	public int						attack;				//!< 現在のモンスターAttack
	public int[]					actionSkillIdList;	//!< アクションスキルIDリスト
	public string					ownerUserNickName;	//!< ニックネーム
	public int						maxLevel;			//!< 限界突破Lvの上限値									
	public int						magic;				//!< ギルド魔法
	public int						souls;				//!< 魂
	public int[]					abilityIdList;		//!< 特性IDリスト
	public BattleWeaponData weaponData = null;			//!< 武器情報
	public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundle = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();

	/** コンストラクタ */
	public response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER( JSONObject json )
	{
		ownerUserId			= json.GetInt( "ownerUserId", 0 );
		ownerUserNickName	= json.GetString( "ownerUserName", string.Empty );

		userMonsterId		= json.GetInt( "userMonsterId", 0 );
		monsterId			= json.GetInt( "monsterId", 0 );
		skinId				= json.GetInt( "skinId", 0 );
		level				= json.GetInt( "level", 0 );
		brother				= json.GetInt( "brotherFlg", 0 );
		beginner			= json.GetInt( "beginnerFlg", 0 );
		hp					= json.GetInt( "hp", 0 );
		attack				= json.GetInt( "attack", 0 );
		// The two id lists come from GetIntArray and are passed on as the same arrays.
		actionSkillIdList	= json.GetIntArray( "actionSkillIdList" );
		maxLevel			= json.GetInt( "maxLevel", 0 );	
		magic				= json.GetInt("magic", 0);
		souls				= json.GetInt("souls", 0);
		abilityIdList		= json.GetIntArray( "abilityIdList" );

		// Asset items are added only for a non-empty array that does not print as null.
		var assetList = json.GetJSONObject("assetList");
		if (assetList != null && assetList.ToString() != "null" )
		{
			if (assetList.IsArray && assetList.Count > 0)
			{
				for (int i = 0; i < assetList.Count; ++i)
				{
					assetBundle.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetList[i]));
				}
			}
		}

		// 装備武器情報取得
		weaponData = BattleWeaponData.CreateByJson(json);
		// When a weapon is present, its asset entry, if there is one, is added after the assetList
		// items.
		if (weaponData != null)
		{
			// 装備武器のアセットバンドル情報取得
			response_GET_ASSET_BUNDLE_INFO_ITEM assetWeaponData = BattleWeaponData.CreateAssetBundleInfo(json, weaponData.WeaponId);
			if (assetWeaponData != null)
			{
				assetBundle.Add(assetWeaponData);
			}
		}
	}
	
	/// <summary>
	/// Copies the parsed values into a new DungeonDeckMonster. souls goes to Soul and abilityIdList
	/// to AbilityId, and both id arrays and weaponData are shared by reference.
	/// </summary>
	public DungeonDeckMonster CreateDungeonDeckMonster()
	{
		return new DungeonDeckMonster
		{
			OwnerUserId		= ownerUserId,
			UserMonsterId	= userMonsterId,
			MonsterId		= monsterId,
			SkinId			= skinId,
			Level			= level,
			Brother			= brother,
			Beginner		= beginner,
			Hp				= hp,
			Attack			= attack,
			Soul			= souls,
			AbilityId		= abilityIdList,
			ActionSkillIdList = actionSkillIdList,
			WeaponData		= weaponData
		};
	}
}


/**
 * @brief	ダンジョンフロア情報
 */
public class response_WORLD_START_MULTI_DUNGEON_FLOOR : responseBase
{
	/// <summary>
	/// One floor as parsed from JSON: ids and type, enemy list, missions, gimmick and the floor's
	/// asset entries.
	/// </summary>
	public int						floorId;				//!< フロアID
	public int						floorNum;				//!< フロア数
	public int						floorType;				//!< フロアタイプ
	public int						exp;					//!< 獲得経験値
	public string puzzle_board_form;
	public response_WORLD_START_DUNGEON_FLOOR_MONSTER[]		enemy;					//!< フロアモンスター
	public List<BattleFloorMission>		battleFloorMissionList = new List<BattleFloorMission>();
	public BattleFloorGimmick		battleFloorGimmick;		//!< フロアギミックデータ
	public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundle = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();

	/** コンストラクタ */
	public response_WORLD_START_MULTI_DUNGEON_FLOOR( JSONObject json )
	{
		floorId		= json.GetInt( "floorId", 0 );
		floorNum	= json.GetInt( "floorNum", 0 );
		floorType	= json.GetInt( "floorType", 0 );
		exp			= json.GetInt( "exp", 0 );
		puzzle_board_form = json.GetString( "puzzleBoardForm", string.Empty );

		var jsEnemies = json.GetJSONObject( "enemy" );
		// Each enemy adds exactly one asset entry, built from its assetbundle child, so
		// assetBundle has one item per enemy.
		if ( jsEnemies.IsProperArray( "monsterId" ) )
		{
			enemy = new response_WORLD_START_DUNGEON_FLOOR_MONSTER[ jsEnemies.Count ];
			
			for ( int i = 0; i < jsEnemies.Count; i++ )
			{
				enemy[ i ] = new response_WORLD_START_DUNGEON_FLOOR_MONSTER( jsEnemies[ i ] );
				
				var assetbundle	= jsEnemies[i].GetJSONObject( "assetbundle" );
		        assetBundle.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetbundle));
			}
		}
		else
		{
			// An empty array keeps the Length loop in CreateDungeonFloor working when there are no
			// enemies.
			enemy = new response_WORLD_START_DUNGEON_FLOOR_MONSTER[ 0 ];
		}

		// フロアミッション情報を格納
		battleFloorMissionList.Clear();
		var floor_mission = json.GetJSONObject("floorMission");
		// Missions are read by index only when the value is present, non-empty and does not print
		// as null. Otherwise the list stays empty.
		if (floor_mission != null && floor_mission.ToString() != "null" && !floor_mission.IsEmpty)
		{
			for (int i = 0; i < floor_mission.Count; ++i)
			{
				battleFloorMissionList.Add(new BattleFloorMission(floor_mission[i]));
			}
		}
		

		// ギミック情報
		var gimmickData = json.GetJSONObject("gimmick");
		// null is passed when no gimmick is present, so battleFloorGimmick is never null after
		// construction.
		if ( gimmickData != null && gimmickData.ToString() != "null" && !gimmickData.IsEmpty )
		{
			battleFloorGimmick = new BattleFloorGimmick( gimmickData );
		}
		else
		{
			battleFloorGimmick = new BattleFloorGimmick( null );
		}

	}
	
	
	/// <summary>
	/// Builds a DungeonFloor with start and end message ids taken from master data. The same floor
	/// id always gives the same split.
	/// </summary>
	public DungeonFloor CreateDungeonFloor()
	{
		var data = new DungeonFloor();
		data.FloorId		= floorId;				// フロアID
		data.FloorNo		= floorNum;				// フロア数
		// The int is cast to DungeonFloor.TYPE without a range check, so a value the enum does not
		// define passes through as-is.
		data.FloorType		= (DungeonFloor.TYPE)floorType;			// フロアタイプ
		data.Exp			= exp;			// 獲得経験値
		data.Puzzle_board_form = puzzle_board_form;

		
		// All message ids linked to this floor id. Their master records decide which of them are
		// start and which are end messages.
		var texts = masterDataManager.Instance.getWorldDungeonFloorMessageIdsByWorldDungeonFloorId( floorId );

		int count1 = 0;
		int count2 = 0;

		// The first pass only counts type 1 and type 2 messages, so the arrays can be sized
		// exactly. Missing records and other types are skipped here and in the second pass alike.
		// If the two passes used different filters, the writes below would run past the array
		// bounds.
		for (var i = 0; i < texts.Length; ++i)
		{
			WorldDungeonFloorMessageMasterData data2 = masterDataManager.Instance.getWorldDungeonFloorMessageMasterData( texts[i] );
			if( data2 == null ) continue;
			if (data2.Type == 1)
			{
				++count1;
			}
			else if (data2.Type == 2)
			{
				++count2;
			}
		}

		int index1 = 0;
		int index2 = 0;

		var start	= new int[count1];
		var end		= new int[count2];
		// The second pass fills in id order. For example, ids [10,11,12] with types 1, 2, 1 give
		// start [10,12] and end [11].
		for (var i = 0; i < texts.Length; ++i)
		{
			WorldDungeonFloorMessageMasterData data2 = masterDataManager.Instance.getWorldDungeonFloorMessageMasterData(texts[i]);
			if (data2 == null) continue;
			if (data2.Type == 1)
			{
				start[index1++] = texts[i];
			}
			else if (data2.Type == 2)
			{
				end[index2++] = texts[i];
			}
		}

		data.StartMessageIds	= start;
		data.EndMessageIds		= end;
		

		var monsters = new DungeonFloorMonster[ enemy.Length ];
		for ( int i = 0; i < enemy.Length; i++ )
		{
			monsters[ i ] = enemy[ i ].CreateDungeonFloorMonster();
			// FloorNo on each monster is overwritten with this floor's number, whatever the
			// monster object carried before.
			monsters[ i ].FloorNo = floorNum;
		}
		data.Monsters = monsters;

		// The mission list and the gimmick object are handed over by reference, not copied.
		data.BattleFloorMissionList = battleFloorMissionList;

		// ギミックデータを格納
		data.BattleFloorGimmickInfo = battleFloorGimmick;
		
		return data;
	}
}
