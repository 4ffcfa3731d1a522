/*
 * Loads the game's data tables as ScriptableObjects into one lazily created singleton that
 * survives scene loads. Tables are keyed by type, so a file name such as "monster_m" and a type
 * name such as "MonsterTable" reach the same entry. GetTableType maps names to types for every
 * load path, and each load goes through AssetManager, whose callback stores the result and, for
 * the message table, rebuilds a SearchKey lookup. Full loads walk TableList in order and then set
 * a flag that AreTablesLoaded combines with a counter of pending async loads. Init must run before
 * any load or GetTable, which the Instance getter ensures.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Zenbevan.Script;

[CpLuaClass]
public sealed class DataAssetManager : MonoBehaviour {
    /// <summary>
    /// Keyed by Type rather than by name, so a table loaded under either of its names replaces the
    /// single entry; null until Init runs.
    /// </summary>
    private Dictionary<System.Type, ScriptableObject> m_TableList;

    /// <summary>
    /// Filled only by LoadMessageDictionary; callers of GetMessageLookup hold this same instance,
    /// so they see it cleared and refilled when the message table reloads.
    /// </summary>
    private Dictionary<string, MessageTable.MessageData> m_messageLookup = new Dictionary<string, MessageTable.MessageData>();
    /// <summary>
    /// Set only after a whole TableList pass finishes; single-table loads never set it.
    /// </summary>
    private bool m_initialTablesLoaded;
    /// <summary>
    /// Counts LoadTable_Async calls whose completion callback has not yet run.
    /// </summary>
    private int m_workingTables = 0;

    /// <summary>
    /// Prefix for every load and delete path; setBasePath changes it for later calls only, and
    /// tables already in m_TableList stay as they are.
    /// </summary>
    private string BASE_PATH = "DataBaseAsset/";

    //table list
    //this listing really should be in data parser class, should be a reference from that class
	public static string[] TableList = 
	{ 
		"ability_m", 
		"ability_growth_m", 
		"artifact_m", 
		"artifact_experience_m", 
		"banner_m", 
		"brother_ability_mapping_m", 
		"brother_ability_m",
		"constant_number_m", 
		"fountain_m",
 		"frame_m", 
		"frame_condition_m",		
		"genre_grep_m",
		"item_m", 
		"material_m", 
		"message_m",
		"monster_m", 
		"monster_skin_m", 
		"monster_skin_detail_m",
 		"monster_action_skill_m", 
		"monster_chunk_m",
		"monster_evolution_piece_m", 
		"monster_evolution_piece_group_m",
		"monster_experience_m",
		"monster_rebirth_relation_m",
		"monster_soul_berry_m",
		"monster_soul_berry_group_m",
		"monster_soul_piece_m", 
		"monster_soul_piece_group_m",
		"tips_m", 
		"title_m", 
		"world_advice_result_m",
		"user_enhance_m", 
		"user_experience_m", 
		"weapon_m", 
		"weapon_action_skill_m",
		"weapon_growth_m", 
		"wiki_ability_genre_m",
		"wiki_skill_genre_m", 
		"world_area_m", 
		"world_challenge_m",
		"world_lecture_m", 
		"world_stage_m", 
		"world_stage_chunk_m",
		"vip_m"
	};

	private static DataAssetManager _instance = null;
	private static readonly System.Object padlock = new System.Object();
	
	[CpLuaIgnoreBind]
	public static DataAssetManager Instance
	{
		get
		{
			// The lock makes concurrent first calls create only one GameObject; Init runs right
			// after AddComponent, so m_TableList exists before the instance is returned.
			lock (padlock)
			{
				if(_instance == null)
				{
					GameObject tObj = new GameObject("SINGLETON::DataAssetManager");
					// Keeps the holder object alive across scene loads, so loaded tables persist.
					DontDestroyOnLoad(tObj);
					_instance = tObj.AddComponent<DataAssetManager>();
					_instance.Init();
				}
				return _instance;
			}
		}
	}
	
	public DataAssetManager GetInstance()
	{
		return Instance;
	}

    /// <summary>
    /// Loads all of the messages in an alphabetically-searchable dictionary form.
    /// </summary>
    private void LoadMessageDictionary()
    {
        // Cleared first so that a reload drops keys from the previous message table.
        m_messageLookup.Clear();
        MessageTable messageTable = (MessageTable)GetTable("MessageTable");
        
        foreach (var message in messageTable.GetAllData)
        {
            // Nulls and empty keys are skipped, and for a repeated SearchKey the first message
            // wins; two messages keyed "a" leave only the earlier one.
            if (message != null && !String.IsNullOrEmpty( message.SearchKey) && !m_messageLookup.ContainsKey(message.SearchKey))
            {
                m_messageLookup.Add(message.SearchKey, message);
            }
            else
            {
            }
        }
    }

    [CpLuaIgnoreBind]
    public Dictionary<string, MessageTable.MessageData> GetMessageLookup()
    {
        return m_messageLookup;
    }

    [CpLuaIgnoreBind]
    public void setBasePath(string path)
    {
        BASE_PATH = path;
    }

    [CpLuaIgnoreBind]
    public void Init()
    {
        m_TableList = new Dictionary<System.Type,ScriptableObject>();
    }

    public ScriptableObject GetTable(string tableName)
    {
        // Either name form works: "message_m" and "MessageTable" return the same object, and a
        // known table that is not loaded yet gives null.
        Type tableType = GetTableType(tableName);
        if (m_TableList.ContainsKey(tableType))
        {
            return m_TableList[tableType];
        }

        return null;
    }

    public bool AreTablesLoaded()
    {
        // Example: after a full pass with two LoadTable calls still running, the counter is 2, and
        // this returns false until both callbacks have run.
        return (m_initialTablesLoaded && m_workingTables <= 0);
    }

    /// <summary>
    /// Loads all data tables synchronously
    /// </summary>
    [CpLuaIgnoreBind]
    public void LoadAllTables_Sync()
    {
        foreach (string table in TableList)
        {
            // Each entry becomes its type's ToString() text, and that text, not the file name, is
            // used as the asset path and name; an entry with no case in GetTableType makes
            // ToString() throw on null.
            LoadTableSync(GetTableType(table).ToString());
        }

        m_initialTablesLoaded = true;
    }

    IEnumerator _LoadAllTables_Async()
    {
        foreach (string table in TableList)
        {
            // Tables load one after another; reloadIfExists false skips any already in
            // m_TableList, and forceLocal false leaves the choice to the APIAgent check.
            yield return StartCoroutine(LoadTable_Async(GetTableType(table).ToString(), "", false, false));
        }

        m_initialTablesLoaded = true;
    }

    /// <summary>
    /// Async load table method. you may append a path onto the connection string in altPath. This is intended for language output
    /// E.g. message_m is at Streaming/DataBaseAsset/message_m but EN output is at Streaming/DataBaseAsset/EN/message_m. The api
    /// requires tables at data/EN/message_m in its ab output
    /// </summary>
    /// <param name="table"></param>
    /// <param name="altPath"></param>
    /// <returns></returns>
    [CpLuaIgnoreBind]
    public IEnumerator LoadTable_Async(string table, string altPath = "", bool forceLocal = false, bool reloadIfExists = true)
    {
        Type type = GetTableType(table);
        // An unknown name ends the coroutine here, before the counter is touched.
        if (type == null)
        {
            yield break;  // Fail gracefully instead of throwing an exception inside a coroutine.
        }

        // If we don't want to reload a table which is already loaded and it is, just give up here.
        if (!reloadIfExists && m_TableList.ContainsKey(type))
        {
            yield break;
        }

        // When the agent reports no asset bundle use, the load is forced local whatever the
        // argument says; with no agent, the argument stands.
        if (APIAgent.Instance != null && !APIAgent.Instance.IsUseAssetBundle)
        {
            forceLocal = true;
        }
        
		// Incremented only after the early exits and decremented only inside the callback, so
		// skipped loads leave the count alone.
		m_workingTables++;
		
		Debug.Log("starting table load for : " + table);
		// altPath is joined as raw text, so it needs its own trailing separator: "EN/" rather than
		// "EN".
		yield return StartCoroutine(AssetManager.LoadEncryptedObjectAsync(BASE_PATH + altPath + table, table, type, (data) =>
		{
            Debug.Log("asset manager returned object for " + GetTableType(table));
			// Stores under the type, so a load by file name overwrites one made by type name; a
			// result that is not a ScriptableObject is stored as null.
			m_TableList[GetTableType(table)] = data as ScriptableObject;

            if (GetTableType(table) == typeof(MessageTable))
            {
                // Rebuilt only after the new table is stored, because LoadMessageDictionary reads
                // it back through GetTable.
                LoadMessageDictionary();
            }
			m_workingTables--;
        }, forceLocal));

        // Holds the coroutine open until the end of the current frame before it completes.
        yield return new WaitForEndOfFrame();
    }

    [CpLuaIgnoreBind]
    public void LoadTable(string table)
    {
        // Starts the load without waiting, with reloadIfExists left true, so a table that is
        // already loaded is fetched again.
        StartCoroutine(LoadTable_Async(table));
    }

    /// <summary>
    /// Loads a table (datafile) synchronously
    /// </summary>
    /// <param name="table"></param>
    [CpLuaIgnoreBind]
    public void LoadTableSync(string table)
    {
		//load objects
        Type type = GetTableType(table);
        // Unlike the async path, this uses no altPath, always passes false as the last argument
        // regardless of APIAgent, and never changes m_workingTables.
        AssetManager.LoadEncryptedObject(BASE_PATH + table, table, type, delegate(UnityEngine.Object data)
        {
            Debug.Log("asset manager returned object for " + GetTableType(table));
            // Same storage rule as the async callback: keyed by type, a result that is not a
            // ScriptableObject is stored as null, and the message lookup is rebuilt afterwards.
            m_TableList[GetTableType(table)] = data as ScriptableObject;
            
            if (GetTableType(table) == typeof(MessageTable))
            {
                LoadMessageDictionary();
            }
        }, false);
    }

    [CpLuaIgnoreBind]
    public void DeleteTable(string table, string altPath = "")
    {
    	Debug.Log("DeleteTable : " + table);
        // Deletes only the file; any copy already in m_TableList stays until replaced.
        AssetManager.DeleteFile(BASE_PATH + altPath + table);
    }
	
	[CpLuaIgnoreBind]
	public static Type GetTableType(string tableName)
	{
		// Each table answers to two names, its TableList file name and its type name, and anything
		// else falls through to null; a new table needs a case here as well as a TableList entry.
		switch(tableName)
		{
		case "monster_m": case "MonsterTable":											return typeof(MonsterTable);
		case "monster_skin_m": case "MonsterSkinTable":									return typeof(MonsterSkinTable);
		case "monster_skin_detail_m": case "MonsterSkinDetailTable":					return typeof(MonsterSkinDetailTable);
		case "monster_action_skill_m": case "MonsterActionSkillTable":					return typeof(MonsterActionSkillTable);
		case "monster_experience_m": case "MonsterExperienceTable":						return typeof(MonsterExperienceTable);
		case "world_area_m": case "WorldAreaTable":										return typeof(WorldAreaTable);
		case "world_stage_m": case "WorldStageTable":									return typeof(WorldStageTable);
		case "user_enhance_m": case "UserEnhanceTable":									return typeof(UserEnhanceTable);
		case "user_experience_m": case "UserExperienceTable":							return typeof(UserExperienceTable);
		case "material_m": case "MaterialTable":										return typeof(MaterialTable);
		case "monster_chunk_m": case "MonsterChunkTable":								return typeof(MonsterChunkTable);
		case "ability_m": case "AbilityTable":											return typeof(AbilityTable);
		case "ability_growth_m": case "AbilityGrowthTable":								return typeof(AbilityGrowthTable);
		case "artifact_m": case "ArtifactTable":										return typeof(ArtifactTable);
		case "artifact_experience_m": case "ArtifactExperienceTable":					return typeof(ArtifactExperienceTable);
		case "message_m": case "MessageTable":											return typeof(MessageTable);
		case "world_stage_chunk_m": case "WorldStageChunkTable":						return typeof(WorldStageChunkTable);
		case "fountain_m": case "FountainTable":										return typeof(FountainTable);
		case "frame_condition_m": case "FrameConditionTable":							return typeof(FrameConditionTable);
		case "frame_m": case "FrameTable":												return typeof(FrameTable);
		case "constant_number_m": case "ConstantNumberTable":							return typeof(ConstantNumberTable);
		case "tips_m": case "TipsTable":												return typeof(TipsTable);
		case "title_m": case "TitleTable":												return typeof(TitleTable);
		case "world_advice_result_m": case "WorldAdviceResultTable":					return typeof(WorldAdviceResultTable);
		case "monster_evolution_piece_m": case "MonsterEvolutionPieceTable":			return typeof(MonsterEvolutionPieceTable);
		case "monster_evolution_piece_group_m": case "MonsterEvolutionPieceGroupTable":	return typeof(MonsterEvolutionPieceGroupTable);
		case "monster_soul_berry_m": case "MonsterSoulBerryTable":						return typeof(MonsterSoulBerryTable);
		case "monster_soul_berry_group_m": case "MonsterSoulBerryGroupTable":			return typeof(MonsterSoulBerryGroupTable);
		case "monster_soul_piece_m": case "MonsterSoulPieceTable":						return typeof(MonsterSoulPieceTable);
		case "monster_soul_piece_group_m": case "MonsterSoulPieceGroupTable":			return typeof(MonsterSoulPieceGroupTable);
		case "world_lecture_m": case "WorldLectureTable":								return typeof(WorldLectureTable);
		case "world_challenge_m": case "WorldChallengeTable":							return typeof(WorldChallengeTable);
		case "monster_rebirth_relation_m": case "MonsterRebirthRelationTable":			return typeof(MonsterRebirthRelationTable);
		case "brother_ability_m": case "BrotherAbilityTable":							return typeof(BrotherAbilityTable);
		case "brother_ability_mapping_m": case "BrotherAbilityMappingTable":			return typeof(BrotherAbilityMappingTable);
		case "item_m": case "ItemTable":												return typeof(ItemTable);
		case "banner_m": case "BannerTable":											return typeof(BannerTable);
		case "weapon_m": case "WeaponTable":											return typeof(WeaponTable);
		case "weapon_action_skill_m": case "WeaponActionSkillTable":					return typeof(WeaponActionSkillTable);
		case "weapon_growth_m": case "WeaponGrowthTable":								return typeof(WeaponGrowthTable);
		case "wiki_ability_genre_m": case "WikiAbilityGenreTable":						return typeof(WikiAbilityGenreTable);
		case "wiki_skill_genre_m": case "WikiSkillGenreTable":							return typeof(WikiSkillGenreTable);
		case "genre_grep_m": case "GenreGrepTable":										return typeof(GenreGrepTable);
		case "vip_m": case "VipTable":													return typeof(VipTable);
		}
		return null;
	}
}
