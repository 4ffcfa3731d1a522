/*
 * Serves master-data lookups for the shared manager: named integer constants from the constant
 * number table, monster, action skill and world stage records held in dictionaries filled by the
 * add methods, and event information searched in worldQuestData. Every constant goes through
 * GetMasterConst, which caches only values it actually finds, so a lookup made before the table is
 * loaded returns the caller's default and is tried again on the next call. Numbered constants
 * NAME_1, NAME_2, ... are read in order until the first missing index. Init in the other part
 * calls the clear methods and empties the constant cache before master data is loaded again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// masterDataManager のマスターデータ部分.
/// MasterDataAssets が読み込んだモンスター・スキル・ステージ・講座のマスターを保持して引く.
/// 大文字の定数はマスター定数(constant_number_m)を同じ名前で引く.
/// </summary>
public partial class masterDataManager
{
	#region constant number

	/// <summary>
	/// Keyed by the full constant name, including any suffix, and holding only values found in the
	/// table; Init empties it.
	/// </summary>
	private Dictionary<string, int> m_constNumberCache = new Dictionary<string, int>();

	/// <summary>
	/// マスター定数を名前で引く. マスターがまだ無い場合や定数が無い場合は defaultValue.
	/// 見つかった値だけキャッシュする.
	/// </summary>
	private int GetMasterConst( string name, int defaultValue )
	{
		int value;
		// A cache hit returns at once, so a constant changed in a reloaded master is only seen
		// after Init clears this cache.
		if( m_constNumberCache.TryGetValue( name, out value ) )
		{
			return value;
		}
		// While the table is not loaded, the default is returned and nothing is cached, so the
		// same name is looked up again once the table arrives.
		if( DataAssetManager.Instance.GetTable( "ConstantNumberTable" ) == null )
		{
			return defaultValue;
		}
		ConstantNumberTable.ConstantNumberData data = MasterDataAssets.GetConstantNumber( name );
		if( data == null )
		{
			return defaultValue;
		}
		// Only found values are stored; a name missing from the master is queried again on every
		// call and keeps returning the caller's default.
		m_constNumberCache[ name ] = data.Value;
		return data.Value;
	}

	/// <summary>
	/// 連番のマスター定数(NAME_1, NAME_2, ...)を、途切れるところまで順に引く.
	/// </summary>
	private List<int> GetMasterConstList( string name )
	{
		List<int> list = new List<int>();
		// The loop has no upper bound and stops at the first gap: if NAME_1, NAME_2 and NAME_4
		// exist, the result holds two values and NAME_4 is never read.
		for( int i = 1; ; i++ )
		{
			// int.MinValue serves as the not-found marker, so any ordinary stored value, including
			// 0 and negatives, keeps the list going.
			int value = GetMasterConst( name + "_" + i, int.MinValue );
			if( value == int.MinValue ) { break; }
			list.Add( value );
		}
		return list;
	}

	/// <summary>
	/// Converts each integer to float one element at a time; when no NAME_1 exists, the result is a
	/// zero-length array.
	/// </summary>
	private float[] GetMasterConstFloatArray( string name )
	{
		List<int> list = GetMasterConstList( name );
		float[] result = new float[ list.Count ];
		for( int i = 0; i < list.Count; i++ )
		{
			result[ i ] = list[ i ];
		}
		return result;
	}

	/// <summary>
	/// マスター定数を引く. suffix は番号付きの定数(スロット番号など)の番号部分.
	/// マスターが無い場合は 0.
	/// </summary>
	public int GetConstNumber( CONST_ID id, string suffix = "" )
	{
		// The suffix is appended with no separator, so the caller must include any underscore:
		// DECK_EXTEND_CRYSTAL with suffix "_2" reads DECK_EXTEND_CRYSTAL_2. Renaming a CONST_ID
		// member changes which constant is read.
		return GetMasterConst( id.ToString() + suffix, 0 );
	}

	/// <summary>
	/// Each of these properties goes through the cache on every access and yields 0 when the table
	/// is missing or the name is absent.
	/// </summary>
	public int ARENA_TUTORIAL_START_PROGRESS { get { return GetMasterConst( "ARENA_TUTORIAL_START_PROGRESS", 0 ); } }
	public int ATTACK_RISE { get { return GetMasterConst( "ATTACK_RISE", 0 ); } }
	public int ATTACK_RISE_SOUL_BURST { get { return GetMasterConst( "ATTACK_RISE_SOUL_BURST", 0 ); } }
	public int HP_RISE { get { return GetMasterConst( "HP_RISE", 0 ); } }
	public int HP_RISE_SOUL_BURST { get { return GetMasterConst( "HP_RISE_SOUL_BURST", 0 ); } }
	/// <summary>バトル読み込みの最短待ち秒(遷移パラメータ minWaitTime は float で読まれる).</summary>
	public float BATTLE_LOAD_WAIT_TIME { get { return GetMasterConst( "BATTLE_LOAD_WAIT_TIME", 0 ); } }
	public int CONFIRM_MULTI_BTN_RATE_TOP { get { return GetMasterConst( "CONFIRM_MULTI_BTN_RATE_TOP", 0 ); } }
	public int CONFIRM_MULTI_BTN_RATE_PUBLIC { get { return GetMasterConst( "CONFIRM_MULTI_BTN_RATE_PUBLIC", 0 ); } }
	public int CONFIRM_MULTI_BTN_RATE_BROTHER { get { return GetMasterConst( "CONFIRM_MULTI_BTN_RATE_BROTHER", 0 ); } }
	public int CONTINUE_CRYSTAL { get { return GetMasterConst( "CONTINUE_CRYSTAL", 0 ); } }
	public int CRYSTAL_RATE { get { return GetMasterConst( "CRYSTAL_RATE", 0 ); } }
	public int DECK_EXTEND_CRYSTAL { get { return GetMasterConst( "DECK_EXTEND_CRYSTAL", 0 ); } }
	public int DROP_BOOSTER_MULTIPLIER { get { return GetMasterConst( "DROP_BOOSTER_MULTIPLIER", 0 ); } }
	public int EXP_BIG_RESULT { get { return GetMasterConst( "EXP_BIG_RESULT", 0 ); } }
	/// <summary>ソウル上限. これを超えるとソウルバースト.</summary>
	public int LIMIT_OVERLAPS { get { return GetMasterConst( "LIMIT_OVERLAPS", 99 ); } }
	/// <summary>転生演出のBGM音量. マスターは百分率.</summary>
	public float REBIRTH_ANIMATION_BGM_VOLUME { get { return GetMasterConst( "REBIRTH_ANIMATION_BGM_VOLUME", 100 ) / 100f; } }
	public int REBIRTH_COND_DOWN_MAX { get { return GetMasterConst( "REBIRTH_COND_DOWN_MAX", 0 ); } }
	public int REBIRTH_REQUIREMENT_MIN_SOUL { get { return GetMasterConst( "REBIRTH_REQUIREMENT_MIN_SOUL", 0 ); } }
	/// <summary>
	/// The integer constant is widened to float, so fractional seconds cannot be expressed in the
	/// master.
	/// </summary>
	public float RESERVED_ANNOUNCE_DURATION { get { return GetMasterConst( "RESERVED_ANNOUNCE_DURATION", 0 ); } }
	public int RESERVED_ANNOUNCE_REMAINING_START { get { return GetMasterConst( "RESERVED_ANNOUNCE_REMAINING_START", 0 ); } }
	public int RESERVED_ANNOUNCE_REMAINING_END { get { return GetMasterConst( "RESERVED_ANNOUNCE_REMAINING_END", 0 ); } }
	public int SOUL_BURST_ITEM_ID { get { return GetMasterConst( "SOUL_BURST_ITEM_ID", 0 ); } }
	public int TRANS_TUTO_PARTY_INDEX { get { return GetMasterConst( "TRANS_TUTO_PARTY_INDEX", 0 ); } }
	public int TRANS_TUTO_PRESENT_MONSTER { get { return GetMasterConst( "TRANS_TUTO_PRESENT_MONSTER", 0 ); } }

	/// <summary>マルチプレイのかけら獲得倍率(百分率). 呼ぶたびに新しい配列を返す.</summary>
	public float[] CHUNK_MULTI_RATE { get { return GetMasterConstFloatArray( "CHUNK_MULTI_RATE" ); } }

	/// <summary>素材ドロップのレア度しきい値(降順). 呼ぶたびに新しい配列を返す.</summary>
	public float[] MATERIAL_DROP_RARITY_RATE { get { return GetMasterConstFloatArray( "MATERIAL_DROP_RARITY_RATE" ); } }

	/// <summary>初期パーティのモンスターID.</summary>
	public List<int> GetStartMonsters()
	{
		// Builds a new list on each call, read from START_MONSTER_1 onward until the first missing
		// index.
		return GetMasterConstList( "START_MONSTER" );
	}

	/// <summary>バトルのコアレベルのしきい値(昇順). 無ければ空.</summary>
	public int[] GetBattleCoreLevelValueByType( gb2Puzzle._PZL_TYPE type )
	{
		// The key embeds the numeric puzzle type, so for a type value of 2 the constants read are
		// BATTLE_CORE_LEVEL_2_1, BATTLE_CORE_LEVEL_2_2 and so on; an empty array means none exist.
		return GetMasterConstList( "BATTLE_CORE_LEVEL_" + (int)type ).ToArray();
	}

	/// <summary>
	/// 全パーティグループを合わせたパーティ枠の数(最後のグループの使えない枠を含む).
	/// </summary>
	public int TotalDeckPartyMax
	{
		get
		{
			// The total is rounded up to a whole number of groups, for example 10 slots with 4 per
			// group gives (10 + 3) / 4 = 3 groups, that is 12.
			int total = MonsterManager.DeckNumTotalMax;
			int byGroup = GetConstNumber( CONST_ID.DECK_PARTY_MAX_BY_GROUP );
			// A missing or non-positive group size returns the raw total and also keeps the
			// division below from dividing by zero.
			if( byGroup <= 0 ) { return total; }
			return ( ( total + byGroup - 1 ) / byGroup ) * byGroup;
		}
	}

	#endregion

	#region monster

	/// <summary>
	/// Keyed by MonsterId; a public field, so other code may read or replace it directly.
	/// </summary>
	public Dictionary<int, monsterMasterData> monsterMasterDataList = new Dictionary<int, monsterMasterData>();
	public Dictionary<int, MonsterSkinData> monsterSkinDataList;

	public void clearMonsterMasterList()
	{
		// A new dictionary replaces the old one instead of clearing it, so anyone still holding
		// the old reference keeps its contents.
		monsterMasterDataList = new Dictionary<int, monsterMasterData>();
	}

	public void addMonsterMasterList( monsterMasterData data )
	{
		// Indexer assignment, so a second record with the same MonsterId replaces the first
		// without an error.
		monsterMasterDataList[ data.MonsterId ] = data;
	}

	public monsterMasterData getMonsterMasterData( int monsterId )
	{
		monsterMasterData data;
		// On a miss TryGetValue leaves data null, which is what the caller receives.
		monsterMasterDataList.TryGetValue( monsterId, out data );
		return data;
	}

	/// <summary>
	/// 同じカテゴリのモンスターを進化段階順に返す.
	/// </summary>
	public List<monsterMasterData> getMonsterMasterDataListByMonsterCategoryId( int categoryId )
	{
		List<monsterMasterData> list = new List<monsterMasterData>();
		// Scans every monster on each call; cost grows with the size of the master.
		foreach( monsterMasterData data in monsterMasterDataList.Values )
		{
			if( data.MonsterCategoryId == categoryId ) { list.Add( data ); }
		}
		// Ascending EvolutionStep; List.Sort is not stable, so monsters sharing a step have no
		// fixed order.
		list.Sort( ( a, b ) => a.EvolutionStep.CompareTo( b.EvolutionStep ) );
		return list;
	}

	public monsterMasterData getEvolutionMonsterMasterData( int categoryId, int evolutionStep )
	{
		foreach( monsterMasterData data in monsterMasterDataList.Values )
		{
			// Returns the first match in dictionary enumeration order; null when no monster has
			// this category and step.
			if( data.MonsterCategoryId == categoryId && data.EvolutionStep == evolutionStep ) { return data; }
		}
		return null;
	}

	/// <summary>
	/// カテゴリの最終進化段階. カテゴリが無ければ 0.
	/// </summary>
	public int getMaxStepMonsterMasterData( int categoryId )
	{
		// Starting at 0 means steps of 0 or less never raise the maximum, and a category with no
		// monsters yields 0.
		int maxStep = 0;
		foreach( monsterMasterData data in monsterMasterDataList.Values )
		{
			if( data.MonsterCategoryId == categoryId && data.EvolutionStep > maxStep ) { maxStep = data.EvolutionStep; }
		}
		return maxStep;
	}

	/// <summary>
	/// カテゴリの最終進化のモンスター. returnData は戻り値でモンスターを受け取る呼び出しの区別.
	/// </summary>
	public monsterMasterData getMaxStepMonsterMasterData( int categoryId, bool returnData )
	{
		// Chains the step lookup with getEvolutionMonsterMasterData, so a category with no
		// monsters ends in null.
		return getEvolutionMonsterMasterData( categoryId, getMaxStepMonsterMasterData( categoryId ) );
	}

	/// <summary>
	/// 進化素材IDに対応するモンスター.
	/// </summary>
	public monsterMasterData getMaterialMonsterMasterData( int materialId )
	{
		foreach( monsterMasterData data in monsterMasterDataList.Values )
		{
			// First monster in enumeration order whose MaterialId matches; null when none does.
			if( data.MaterialId == materialId ) { return data; }
		}
		return null;
	}

	/// <summary>
	/// 転生ステージに対応する転生モンスター.
	/// </summary>
	public monsterMasterData getRebirthMonsterMasterDataFromStageId( int stageId )
	{
		foreach( monsterMasterData data in monsterMasterDataList.Values )
		{
			if( data.RebirthStageId == stageId ) { return data; }
		}
		return null;
	}

	/// <summary>
	/// かけらIDからモンスターID. かけらが無ければ 0.
	/// </summary>
	public int monsterChunkIdToMonsterId( int chunkId )
	{
		MonsterChunkTable.MonsterChunkData data = MasterDataAssets.GetMonsterChunkRecord( chunkId );
		// A chunk id absent from the chunk table maps to 0, which callers must treat as no
		// monster.
		return data != null ? data.MonsterId : 0;
	}

	/// <summary>
	/// ソウル上限. 全モンスター共通で LIMIT_OVERLAPS.
	/// </summary>
	public int getSoulLimit( int monsterId = 0 )
	{
		// monsterId is not used; every monster shares the LIMIT_OVERLAPS cap, 99 when the constant
		// is missing.
		return LIMIT_OVERLAPS;
	}

	/// <summary>
	/// ソウル数によるHP上昇量. 上限までは1ソウルごとに HP_RISE、上限を超えたら HP_RISE_SOUL_BURST を加える.
	/// </summary>
	public int getRiseHp( int soul, int monsterId )
	{
		return GetRise( soul, monsterId, HP_RISE, HP_RISE_SOUL_BURST );
	}

	/// <summary>
	/// ソウル数による攻撃力上昇量. 上限までは1ソウルごとに ATTACK_RISE、上限を超えたら ATTACK_RISE_SOUL_BURST を加える.
	/// </summary>
	public int getRiseAttack( int soul, int monsterId )
	{
		return GetRise( soul, monsterId, ATTACK_RISE, ATTACK_RISE_SOUL_BURST );
	}

	private int GetRise( int soul, int monsterId, int rise, int burstRise )
	{
		// Zero or negative soul gives no bonus without reading the constants.
		if( soul <= 0 ) { return 0; }
		int limit = getSoulLimit( monsterId );
		// Soul up to the cap is multiplied by the per-soul rise, and the burst rise is added once
		// when soul exceeds the cap, however far: with cap 99 and rise 5, soul 50 gives 250 and
		// soul 120 gives 495 plus burstRise.
		int value = Math.Min( soul, limit ) * rise;
		if( soul > limit ) { value += burstRise; }
		return value;
	}

	public AbilityTable.AbilityData getSoulAbilityMasterData( int soulAbilityGroupId, int soul )
	{
		return MasterDataAssets.GetSoulAbilityRecord( soulAbilityGroupId, soul );
	}

	/// <summary>
	/// ソウルを addSoul 加えた時に魂アビリティが新しく解放されるか.
	/// </summary>
	public bool isAbilityUnlocked( int soulAbilityGroupId, int oldSoul, int addSoul )
	{
		// Adding no soul can never unlock anything.
		if( addSoul <= 0 ) { return false; }
		AbilityTable.AbilityData before = getSoulAbilityMasterData( soulAbilityGroupId, oldSoul );
		AbilityTable.AbilityData after = getSoulAbilityMasterData( soulAbilityGroupId, oldSoul + addSoul );
		// With no ability at the new soul count, nothing was unlocked.
		if( after == null ) { return false; }
		// Unlocked when there was no ability before or the ability id changed: if ability A starts
		// at 10 soul and B at 30, going from 25 to 35 returns true, from 12 to 20 returns false.
		return before == null || before.AbilityId != after.AbilityId;
	}

	/// <summary>
	/// 特殊アビリティが所持モンスターで解放済みか(所持モンスターの特殊アビリティと一致する).
	/// </summary>
	public bool IsSecretAbilityUnlocked( int monsterId, int abilityId )
	{
		if( abilityId <= 0 ) { return false; }
		// The monster must be owned before its master data is checked at all.
		if( !MonsterManager.hasMonsterByMonsterID( monsterId, true ) ) { return false; }
		monsterMasterData data = getMonsterMasterData( monsterId );
		// Only SecretAbilityId1 is compared; a null master record means not unlocked.
		return data != null && data.SecretAbilityId1 == abilityId;
	}

	#endregion

	#region action skill

	private Dictionary<int, actionSkillMasterData> m_actionSkillMasterDataList = new Dictionary<int, actionSkillMasterData>();

	public void clearActionSkillMasterList()
	{
		m_actionSkillMasterDataList = new Dictionary<int, actionSkillMasterData>();
	}

	public void addActionSkillMasterList( actionSkillMasterData data )
	{
		// Keyed by SkillID; a duplicate id replaces the earlier record.
		m_actionSkillMasterDataList[ data.SkillID ] = data;
	}

	public actionSkillMasterData getActionSkillMasterData( int skillId )
	{
		actionSkillMasterData data;
		m_actionSkillMasterDataList.TryGetValue( skillId, out data );
		return data;
	}

	#endregion

	#region brother

	public List<BrotherAbilityTable.BrotherAbilityData> GetBrotherAbilityData( int abilityGroupId )
	{
		return MasterDataAssets.GetBrotherAbility( abilityGroupId );
	}

	/// <summary>
	/// 絆アビリティの対応表から、人数・種類数・属性の並び(kinds)が一致する行を返す. 無ければ null.
	/// </summary>
	public BrotherAbilityMappingTable.BrotherAbilityMappingData GetBrotherAbilityMappingData( int brotherNum, int guestNum, int kindNum, int[] kinds )
	{
		// Narrows candidates by member, guest and kind counts before comparing the attribute
		// columns.
		List<BrotherAbilityMappingTable.BrotherAbilityMappingData> list = MasterDataAssets.GetBrotherMappingData( brotherNum, guestNum, kindNum );
		foreach( BrotherAbilityMappingTable.BrotherAbilityMappingData data in list )
		{
			// The five attribute columns are compared position by position with kinds, so order
			// matters.
			int[] attributes = { data.Attribute1, data.Attribute2, data.Attribute3, data.Attribute4, data.Attribute5 };
			bool match = true;
			for( int i = 0; i < attributes.Length; i++ )
			{
				// Missing positions count as 0: kinds {1, 3} matches a row whose attributes are 1,
				// 3, 0, 0, 0; entries past the fifth are never compared.
				int kind = ( i < kinds.Length ) ? kinds[ i ] : 0;
				if( attributes[ i ] != kind ) { match = false; break; }
			}
			// The first matching row in the list order returned by the master wins.
			if( match ) { return data; }
		}
		return null;
	}

	#endregion

	#region world stage

	/// <summary>
	/// Keyed by WorldStageID; filled by addWorldStageMasterList and replaced by
	/// clearWorldStageMasterList.
	/// </summary>
	private Dictionary<int, WorldStageMasterData> m_worldStageMasterDataList = new Dictionary<int, WorldStageMasterData>();
	/// <summary>
	/// Maps a stage id to all lectures added for it, in the order they were added.
	/// </summary>
	private Dictionary<int, List<WorldLectureMasterData>> m_worldLectureMasterDataList = new Dictionary<int, List<WorldLectureMasterData>>();

	public void clearWorldStageMasterList()
	{
		m_worldStageMasterDataList = new Dictionary<int, WorldStageMasterData>();
	}

	public void addWorldStageMasterList( WorldStageMasterData data )
	{
		m_worldStageMasterDataList[ data.WorldStageID ] = data;
	}

	public WorldStageMasterData getWorldStageMasterData( int worldStageId )
	{
		WorldStageMasterData data;
		m_worldStageMasterDataList.TryGetValue( worldStageId, out data );
		return data;
	}

	/// <summary>
	/// ボスモンスター・ステージ種別・難易度からステージを引く.
	/// </summary>
	public WorldStageMasterData getWorldStageMasterDataFromBossId( int bossMonsterId, int stageType, int difficulty )
	{
		WorldStageTable.WorldStageData data = MasterDataAssets.GetStageIdFromBossIdAndTypeAndDifficulty( bossMonsterId, stageType, difficulty );
		// A stage found in the table but not added to this manager's dictionary still gives null.
		return data != null ? getWorldStageMasterData( data.WorldStageId ) : null;
	}

	public void clearWorldLectureMasterDataList()
	{
		m_worldLectureMasterDataList = new Dictionary<int, List<WorldLectureMasterData>>();
	}

	/// <summary>
	/// 講座をステージIDごとにまとめる. 1ステージに複数の講座がありうる.
	/// </summary>
	public void addWorldLectureMasterList( int stageId, WorldLectureMasterData data )
	{
		List<WorldLectureMasterData> list;
		// The per-stage list is created on the first lecture for that stage and appended to
		// afterwards.
		if( !m_worldLectureMasterDataList.TryGetValue( stageId, out list ) )
		{
			list = new List<WorldLectureMasterData>();
			m_worldLectureMasterDataList.Add( stageId, list );
		}
		list.Add( data );
	}

	/// <summary>
	/// ステージに講座モンスターがいるか.
	/// </summary>
	public bool hasLectureMonster( int stageId )
	{
		List<WorldLectureMasterData> list;
		if( !m_worldLectureMasterDataList.TryGetValue( stageId, out list ) ) { return false; }
		foreach( WorldLectureMasterData data in list )
		{
			// Lectures with a null or empty monster list do not count.
			if( data.LectureMonsterList != null && data.LectureMonsterList.Count > 0 ) { return true; }
		}
		return false;
	}

	private Dictionary<int, WorldDungeonFloorMessageMasterData> m_worldDungeonFloorMessageMasterDataList = new Dictionary<int, WorldDungeonFloorMessageMasterData>();
	/// <summary>
	/// Maps a dungeon floor id to its message ids; each id is resolved through
	/// getWorldDungeonFloorMessageMasterData.
	/// </summary>
	private Dictionary<int, int[]> m_worldDungeonFloorMessageIds = new Dictionary<int, int[]>();

	/// <summary>
	/// フロアのメッセージID. 無ければ空.
	/// </summary>
	public int[] getWorldDungeonFloorMessageIdsByWorldDungeonFloorId( int worldDungeonFloorId )
	{
		int[] ids;
		// A miss gives a fresh empty array so callers can loop without a null check; a hit returns
		// the stored array itself.
		if( !m_worldDungeonFloorMessageIds.TryGetValue( worldDungeonFloorId, out ids ) ) { return new int[0]; }
		return ids;
	}

	public WorldDungeonFloorMessageMasterData getWorldDungeonFloorMessageMasterData( int messageId )
	{
		WorldDungeonFloorMessageMasterData data;
		m_worldDungeonFloorMessageMasterDataList.TryGetValue( messageId, out data );
		return data;
	}

	/// <summary>
	/// 天候アイコンのスプライト名. 天候なしは null.
	/// </summary>
	public string getWeatherIconSpriteName( WEATHER weather )
	{
		if( weather == WEATHER.NONE ) { return null; }
		// "D2" zero-pads the numeric weather value to two digits, so SNOW, value 1, becomes
		// Icon_Weather_01.
		return "Icon_Weather_" + ( (int)weather ).ToString( "D2" );
	}

	#endregion

	#region world event

	private static WorldEventInfo FindEventByStageId( Dictionary<int, WorldEventInfo> dict, int worldStageId )
	{
		if( dict == null ) { return null; }
		// Two passes so that an event whose main stage is this stage takes precedence over another
		// event that merely lists the stage among its difficulties.
		foreach( WorldEventInfo info in dict.Values )
		{
			if( info != null && info.WorldStageId == worldStageId ) { return info; }
		}
		foreach( WorldEventInfo info in dict.Values )
		{
			if( info != null && info.GetDifficultyInfoByStageId( worldStageId ) != null ) { return info; }
		}
		return null;
	}

	/// <summary>
	/// ステージIDからイベント情報を探す(通常・塔・アストライア、includeSchedule なら予定イベントも).
	/// </summary>
	public WorldEventInfo getWorldEventInfo( int worldStageId, bool includeSchedule = false )
	{
		if( worldQuestData == null ) { return null; }
		// Searched in the order normal, tower, astral, and then scheduled events only when
		// includeSchedule is set; the first hit wins.
		WorldEventInfo info = FindEventByStageId( worldQuestData.worldEventInfo, worldStageId );
		if( info == null ) { info = FindEventByStageId( worldQuestData.worldEventInfoInTower, worldStageId ); }
		if( info == null ) { info = FindEventByStageId( worldQuestData.worldEventInfoInAstral, worldStageId ); }
		if( info == null && includeSchedule ) { info = FindEventByStageId( worldQuestData.worldEventScheduleInfo, worldStageId ); }
		return info;
	}

	/// <summary>
	/// イベントIDからイベント情報を探す.
	/// </summary>
	public WorldEventInfo getWorldEventInfoByEventId( int worldEventId )
	{
		if( worldQuestData == null ) { return null; }
		// Scheduled events are not searched here, unlike getWorldEventInfo with includeSchedule.
		Dictionary<int, WorldEventInfo>[] dicts = { worldQuestData.worldEventInfo, worldQuestData.worldEventInfoInTower, worldQuestData.worldEventInfoInAstral };
		foreach( Dictionary<int, WorldEventInfo> dict in dicts )
		{
			if( dict == null ) { continue; }
			foreach( WorldEventInfo info in dict.Values )
			{
				if( info != null && info.WorldEventId == worldEventId ) { return info; }
			}
		}
		return null;
	}

	/// <summary>
	/// ステージのバナー画像を持つイベント情報. バナーが無ければ null.
	/// </summary>
	public WorldEventInfo getWorldEventInfoForBanner( int worldStageId )
	{
		WorldEventInfo info = getWorldEventInfo( worldStageId, true );
		// Includes scheduled events, so a banner can be shown for an event that has not started;
		// an empty path counts as no banner.
		if( info == null || string.IsNullOrEmpty( info.BannerFilePath ) ) { return null; }
		return info;
	}

	/// <summary>
	/// 開催中のイベントからおすすめ度を計算し、おすすめがあるものを worldRecommendEventInfo に集める.
	/// </summary>
	public void SetWorldRecommendEventInfo()
	{
		Dictionary<int, WorldEventInfo> recommend = new Dictionary<int, WorldEventInfo>();
		if( worldQuestData.worldEventInfo != null )
		{
			foreach( KeyValuePair<int, WorldEventInfo> pair in worldQuestData.worldEventInfo )
			{
				WorldEventInfo info = pair.Value;
				if( info == null ) { continue; }
				// Resets the previous result before SetRocommendPriority so values from an earlier
				// run do not linger.
				info.RecommendPriority = 0;
				info.RecommendType = WorldEventInfo.RECOMMEND_PRIORITY.TYPE_NONE;
				info.SetRocommendPriority();
				if( info.RecommendType != WorldEventInfo.RECOMMEND_PRIORITY.TYPE_NONE )
				{
					// Kept under the same key it has in worldEventInfo.
					recommend[ pair.Key ] = info;
				}
			}
		}
		// The whole dictionary is replaced, so events that stopped qualifying drop out.
		worldQuestData.worldRecommendEventInfo = recommend;
	}

	/// <summary>
	/// ステージのおすすめイベント情報. おすすめでなければ null.
	/// </summary>
	public WorldEventInfo getWorldRecommendEventInfo( int worldStageId )
	{
		// Uses the same two-pass stage search over the dictionary built by the last
		// SetWorldRecommendEventInfo call.
		return FindEventByStageId( worldQuestData.worldRecommendEventInfo, worldStageId );
	}

	#endregion
}
