/*
 * Holds one player's monster-related state and answers queries about it: owned monsters,
 * materials, seeds, berries, stones, parties, party icons and skins. SetMonsterList merges
 * incoming monsters into the main dictionary, keeps the entries it replaced in a cache, and
 * rebuilds the MonsterId and MonsterCategoryId indexes from master data; GetUserMonsterData,
 * HaveMonster, getMonsterByCategory and RemarkEventMonster read only those indexes. Two dirty
 * flags are raised by list and party changes and lowered only by their Set...Clean methods. Static
 * Parse methods turn JSON sections into collections that are then handed to the setters.
 * UserMonsterSkin groups the player's skins by monster category, UserSkinInfoForMonster filters
 * one category's skins by evolution step, and UserMonsterSkinData checks a single skin against
 * MonsterSkinData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// モンスター一覧データ
/// </summary>
public class UserMonster {
	/// <summary>
	/// Starts as an empty UserMonsterSkin whose dictionary and list are null; every skin query
	/// below returns null, 0 or false in that state, so it is usable before real skin JSON is
	/// loaded.
	/// </summary>
	public UserMonsterSkin userMonsterSkin = new UserMonsterSkin();
	/// <summary>
	/// Main owned-monster store, keyed by the key the caller supplies to SetMonsterList;
	/// SetMonsterList only adds or replaces entries and never removes any.
	/// </summary>
	private Dictionary<int, userMonsterData> m_userMonsterDataList;
	/// <summary>
	/// Holds the previous value of each key that the most recent SetMonsterList call replaced; it
	/// is cleared at the start of every call, so it never spans more than one update.
	/// </summary>
	private Dictionary<int, userMonsterData> m_userMonsterDataListCache;

	/// <summary>
	/// Returns the field itself, so entries a caller adds through it are not indexed by MonsterId
	/// or category until the next SetMonsterList.
	/// </summary>
	public Dictionary<int, userMonsterData> GetUserMonsterDataList()
	{
		return m_userMonsterDataList;
	}

	/// <summary>
	/// Starts true so the first reader treats the list as unsorted; only SetMonsterListClean lowers
	/// it.
	/// </summary>
	private bool m_dirty = true;// モンスター追加で、カテゴリごとにソートするときに見る
	private bool m_partyDirty = true;// モンスターのステータスが更新されたときに再生成するときにみるです。

	/// <summary>
	/// Rebuilt from the whole main dictionary in SetMonsterList; if two entries share a MonsterId,
	/// the one enumerated last wins.
	/// </summary>
	private Dictionary<int, userMonsterData> m_userMonsterDataByMonsterId;
	/// <summary>
	/// One entry per MonsterCategoryId taken from master data, last enumerated wins; monsters whose
	/// master data is missing are left out of this index.
	/// </summary>
	private Dictionary<int, userMonsterData> m_userMonsterDataByMonsterCategory;

	/// <summary>
	/// モンスター情報取得
	/// </summary>
	public userMonsterData GetUserMonsterData(int monsterId) {
		// Looks up by MonsterId through the index, not by the main dictionary key that
		// getMonsterData uses; null when no owned monster has that id.
		if (m_userMonsterDataByMonsterId.ContainsKey(monsterId)) {
			return m_userMonsterDataByMonsterId[monsterId];
		}

		return null;
	}

	/// <summary>
	/// 進化可能なモンスター一覧の更新
	/// </summary>
	public void UpdateEvolvableUserMonster()
	{
		// ※初期化
		foreach (var element in m_userMonsterDataList) {
			// Every flag is cleared first so a monster whose material has been used up does not
			// keep a stale true.
			userMonsterData target = element.Value;
			target.IsEvolvable = false;
		}

		// ※進化可能か確認
		foreach (var element in m_userMonsterDataList) {
			userMonsterData target = element.Value;
			// Evolvable means the master record's MaterialId is held with a positive count, as
			// hasMaterial decides.
			var masterData = masterDataManager.Instance.getMonsterMasterData(target.MonsterId);
			if(masterData == null) {
				// 何故か見つからなくなったら打ち切り
				Debug.LogWarning("MonsterId:"+target.MonsterId+"がnull");
				// Returning here leaves every monster not yet reached at the false set by the
				// first loop, in dictionary enumeration order.
				return;
			}
			if (hasMaterial(masterData.MaterialId) == true) {
				target.IsEvolvable = true;
			}
		}
	}
	
	public bool IsMonsterListDirty {
		get { return m_dirty; }
	}
	
	public void SetMonsterListClean() {
		m_dirty = false;
	}
	

	public bool IsMonsterPartyDirty {
		get { return m_partyDirty; }
	}
	
	public void SetMonsterPartyClean(){
		m_partyDirty = false;
	}
	
	public Dictionary<int, userMaterialData> GetUserMaterialDataList()
	{
		// Returns the stored dictionary itself; hasMaterial, isEvolvable and
		// UpdateEvolvableUserMonster all read it.
		return m_materialDataList;
	}
	
	public void SetUserMaterialDataList(Dictionary<int, userMaterialData> list)
	{
		// Replaces the whole dictionary; IsEvolvable flags already set on monsters are not
		// recomputed until UpdateEvolvableUserMonster runs again.
		this.m_materialDataList = list;
	}
	
	
	/// <summary>
	/// モンスター一覧を更新
	/// </summary>
	/// <param name="_data">リストを更新</param>
	public void SetMonsterList(Dictionary<int, userMonsterData> _data)
	{
		// Both flags go up because any monster change can alter sorting and party contents.
		m_dirty = true;
		m_partyDirty = true;
		// The cache and both indexes are emptied before the merge, so they describe only this
		// call's result.
		m_userMonsterDataListCache.Clear ();
		m_userMonsterDataByMonsterId.Clear ();
		m_userMonsterDataByMonsterCategory.Clear ();

		// 更新数が多いので新規に作り直すより更新にする
		foreach (int key in _data.Keys) {
			// Example: list {1:A, 2:B} and _data {2:B2, 3:C} give list {1:A, 2:B2, 3:C} and cache
			// {2:B}; key 1 is kept although _data omits it.
			if (m_userMonsterDataList.ContainsKey (key)) {
				m_userMonsterDataListCache [key] = m_userMonsterDataList [key];
			}
			m_userMonsterDataList [key] = _data [key];
		}

		// reset cache
		foreach (KeyValuePair<int, userMonsterData> element in m_userMonsterDataList)
		{
			// The indexes are rebuilt over the whole merged list, not just _data, so monsters from
			// earlier calls stay findable.
			m_userMonsterDataByMonsterId[element.Value.MonsterId] = element.Value;

			var monsterMasterData = masterDataManager.Instance.getMonsterMasterData(element.Value.MonsterId);
			// A monster with no master data stays in the MonsterId index but not the category
			// index, so HaveMonster reports false for it.
			if (monsterMasterData != null) {
				m_userMonsterDataByMonsterCategory[monsterMasterData.MonsterCategoryId] = element.Value;
			}
		}
	}

	public int getMonsterDataNum(){
		return m_userMonsterDataList.Count;
	}

	/// <summary>
	/// モンスターの有無
	/// </summary>
	/// <returns>bool true=ある、false=ない</returns>
	/// <param name="monsterId"><see cref="int"/></param>
	public bool HaveMonster(int monsterId) {
		// Ownership is judged by category: any owned monster in the same MonsterCategoryId as
		// monsterId counts, and an id unknown to master data gives false.
		var monsterMasterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
		if(monsterMasterData == null){
			return false;
		}

		userMonsterData ret = getMonsterByCategory(monsterMasterData.MonsterCategoryId);
		return ret != null;
	}

	/**
	 * モンスター情報取得
	 */
	public userMonsterData getMonsterData(int _id)
	{
		// Uses the main dictionary key, which may differ from MonsterId; GetUserMonsterData
		// searches by MonsterId.
		if(m_userMonsterDataList.ContainsKey(_id) == true){
			return m_userMonsterDataList[_id];
		}
		return null;
	}

	public Dictionary<int, userMonsterData> GetUserMonsterCacheDataList(){
		return m_userMonsterDataListCache;
	}

	/**
	 * モンスターリスト取得（ステータスから）
	 */
	public List<userMonsterData> GetUserMonsterListByStatus(int _statusid)
	{
		// Linear scan that builds a new list on every call; it is empty, never null, when no
		// status matches.
		List<userMonsterData> ret = new List<userMonsterData> ();
		foreach (int key in m_userMonsterDataList.Keys) {
			if(m_userMonsterDataList[key].MonsterStatus==_statusid){
				ret.Add(m_userMonsterDataList[key]);
			}
		}
		return ret;
	}

	// モンスターカテゴリidからユーザー情報の取得
	public userMonsterData getMonsterByCategory(int monsterCategoryId) {
		if (m_userMonsterDataByMonsterCategory.ContainsKey(monsterCategoryId)) {
			return m_userMonsterDataByMonsterCategory[monsterCategoryId];
		}

		return null;
	}

	/// <summary>
	/// EventMonsterかどうかをチェック
	/// </summary>
	/// <param name="eventMonsterList">イベントのチェック用IDリスト</param>
	public void RemarkEventMonster (List<int> eventMonsterList)
	{
		// ※初期化
		foreach (var element in m_userMonsterDataList) {
			// All IsEvent flags are reset first so only ids in the current list end up marked.
			userMonsterData target = element.Value;
			target.IsEvent = false;
		}

		for (int i = 0; i < eventMonsterList.Count; i++)
		{
			// Ids are matched by MonsterId through the index; ids not owned are skipped and
			// repeated ids just set the same flag twice.
			userMonsterData target = GetUserMonsterData(eventMonsterList[i]);
			if (target != null)
			{
				target.IsEvent = true;
			}
		}
	}

    public void debugMonsterListLog ()
    {
    }

    public void debugMaterialListLog ()
    {
    }

	public void addMonsterPartyData(userMonsterPartyData _data)
	{
		m_partyDirty = true;
		// No check for an existing DeckId; with duplicates, getMonsterPartyData returns the
		// earliest added.
		monsterPartyDataList.Add (_data);
	}
	
	public void SetPartyData(List< userMonsterPartyData> _data)
	{
		m_partyDirty = true;
		// Keeps the caller's list reference; a null here makes the later party loops throw.
		this.monsterPartyDataList=_data;
	}
	
	public userMonsterPartyData getMonsterPartyData(int _id)
	{
		// Linear search by DeckId returning the first match, or null when none matches.
		for (int i = 0; i<monsterPartyDataList.Count; i++) {
			if(monsterPartyDataList [i].DeckId==_id){
				return monsterPartyDataList[i];
			}
		}
		return null;
	}
	
	public void updateMonsterPartyData(int id, int[] umIds){
		
		// Only the first party with a matching DeckId is updated, and the dirty flag rises only
		// when one is found.
		foreach (userMonsterPartyData data in monsterPartyDataList) {
			if(data.DeckId == id)
			{
				m_partyDirty = true;
				data.SetParty(umIds);
				break;
			}
		}
	}

    public void debugMonsterPartyListLog ()
    {
    }

    public bool hasMaterial (int _id)
    {
        // Zero or negative ids always count as not held, so a master record with MaterialId 0
        // never makes a monster evolvable.
        if (_id <= 0)
            return false;
        // A positive count is required; ParseMaterialDataList gives every listed id a count of 1,
        // so parsed materials always pass.
        if (m_materialDataList.ContainsKey (_id) && m_materialDataList [_id].MaterialNum > 0) {
            return true;
        }
        return false;
    }

	/// <summary>
	/// 進化できるモンスターかどうかのチェック
	/// </summary>
	/// <returns><c>true</c>, 進化可能なら<c>true</c>, なければ<c>false</c>.</returns>
	/// <param name="monsterId">Material identifier.</param>
    public bool isEvolvable(int monsterId)
    {
        // モンスター情報が存在しなければまず進化できない
        var umd = GetUserMonsterData (monsterId);
        // Ownership is checked through the MonsterId index before material, so unowned monsters
        // report false even if the material is held.
        if(umd == null) {
            return false;
        }

        // 進化用素材があるか確認
        var masterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
        if (masterData == null) {
            return false;
        }
        if (hasMaterial (masterData.MaterialId)) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Replaced wholesale by SetSeedDataList; GetSeedData searches it linearly.
    /// </summary>
    private List<userSeedData> m_seedDataList = new List<userSeedData>();
    public void SetSeedDataList( List<userSeedData> data )
    {       
        m_seedDataList = data;
    }
    
    public List<userSeedData> GetSeedDataList()
    {
        return m_seedDataList;
    }

    private List<userBerryData> m_berryDataList = new List<userBerryData>();
    public void SetBerryDataList( List<userBerryData> data )
    {
        m_berryDataList = data; 
    }
    
    public List<userBerryData> GetBerryDataList()
    {
        return m_berryDataList;
    }
    
    /// <summary>
    /// 種のデータの取得
    /// </summary>
    /// <returns>The seed data.</returns>
    /// <param name="seedID">Seed I.</param>
    public userSeedData GetSeedData(int seedID)
    {
        // First entry with a matching SeedID wins; null when none matches.
        for( int i = 0 ; i < m_seedDataList.Count ; i++ )
        {
            if( m_seedDataList[i].SeedID == seedID )
            {
                return m_seedDataList[i];
            }
        }
        
        return null;
    }

    public userBerryData GetBerryData(int berryID)
    {
        for( int i = 0 ; i < m_berryDataList.Count ; i++ )
        {
            // First entry with a matching BerryID wins; null when none matches.
            if( m_berryDataList[i].BerryID == berryID )
            {
                return m_berryDataList[i];
            }
        }
        
        return null;
    }
    
    public userStoneData GetStoneData(int stoneID)
    {
        // Reads the public stoneDataList field, which has no setter method unlike seeds and
        // berries.
        for( int i = 0 ; i < stoneDataList.Count ; i++ )
        {
            if( stoneDataList[i].StoneID == stoneID )
            {
                return stoneDataList[i];
            }
        }
        
        return null;
    }
    
    public List<userStoneData> stoneDataList = new List<userStoneData>();

    /// <summary>
    /// Builds a map from monster id to its ordered chunk entries from the userMonsterChunkList
    /// section; a missing, null or empty section gives an empty map.
    /// </summary>
    public static Dictionary<int, List<UserMonsterChunkData>> ParseChunkDataList(JSONObject json)
    {
        Dictionary<int, List<UserMonsterChunkData>> ret = new Dictionary<int, List<UserMonsterChunkData>> ();

        JSONObject monsterChunkListJson = json.GetJSONObject ("userMonsterChunkList");
        if (monsterChunkListJson != null && !monsterChunkListJson.IsNull && monsterChunkListJson.keys != null && monsterChunkListJson.keys.Count > 0) {
            // Each JSON key is a monster id in text form; Int32.Parse below throws if a key is not
            // numeric.
            foreach (string monsterId in monsterChunkListJson.keys) {
                JSONObject monsterChunkJson = monsterChunkListJson.GetJSONObject (monsterId);
                if (monsterChunkJson != null && !monsterChunkJson.IsNull) {
                    List<UserMonsterChunkData> chunkGroup = new List<UserMonsterChunkData>();
                    int[] monsterChunkIds = monsterChunkJson.GetIntArray ("monsterChunkIds");
                    int[] nums = monsterChunkJson.GetIntArray ("nums");
                    int[] needNums = monsterChunkJson.GetIntArray ("needNums");
                    for (int j=0; j<monsterChunkIds.Length; j++) {
                        int num = 0;
                        int needNum = 1;
                        // nums and needNums are used only when their length equals
                        // monsterChunkIds; otherwise each entry falls back to num 0 and needNum 1.
                        // Example: ids [10,11], nums [3], needNums [5,6] give (10, sort 1, need 5,
                        // num 0) and (11, sort 2, need 6, num 0).
                        if (needNums != null && needNums.Length == monsterChunkIds.Length) {
                            needNum = needNums [j];
                        }
                        if (nums != null && nums.Length == monsterChunkIds.Length) {
                            num = nums [j];
                        }
                        UserMonsterChunkData userMonsterChunkData = new UserMonsterChunkData (monsterChunkIds [j], (j + 1), needNum, num);//listの初めは1から始まるので+1
                        chunkGroup.Add (userMonsterChunkData);
                    }
                    ret.Add (System.Int32.Parse (monsterId), chunkGroup);
                }
            }
        }

        return ret;
    }

	
    /// <summary>
    /// The local dictionary shares the field's name but is a new, separate object returned to the
    /// caller.
    /// </summary>
    public static Dictionary<int,userMaterialData> ParseMaterialDataList(JSONObject mainJson)
    {
		Dictionary<int,userMaterialData> m_materialDataList = new Dictionary<int, userMaterialData>();
        JSONObject jsonMat = mainJson.GetJSONObject ("userMaterialList");
        if (jsonMat != null) {
            int[] ids = jsonMat.GetIntArray ("materialIds");
            if (ids != null) {
                for (int i = 0; i < ids.Length; i++) {
                    userMaterialData data = new userMaterialData ();
                    data.MaterialId = ids [i];
					// The JSON carries only ids, so each listed material gets count 1; a repeated
					// id makes Dictionary.Add throw.
					data.MaterialNum = 1;
					m_materialDataList.Add(data.MaterialId, data);
                }
            }
        }
		return m_materialDataList;
    }

    /// <returns>The seed data list.</returns>
    /// <param name="mainJson">Main json.</param>
    public static List<userSeedData> ParseSeedDataList(JSONObject mainJson)
    {
        // Seedデータの生成
        List<userSeedData> list = new List<userSeedData>();
        JSONObject jsonSeed = mainJson.GetJSONObject("userMonsterSoulPieceList");
        if (jsonSeed != null)
        {
            var seeds = jsonSeed.GetIntArray ("monsterSoulPieceIds");
            var nums = jsonSeed.GetIntArray ("nums");
            // Unlike chunk parsing there is no fallback: both arrays must exist with equal length,
            // or the result is an empty list.
            if (seeds != null && nums != null && seeds.Length == nums.Length)
            {
                for (int i = 0; i < seeds.Length; i++)
                {
                    var seedData = new userSeedData ();
                    seedData.SeedID = seeds [i];
                    seedData.SeedCount = nums [i];
                    list.Add (seedData);
                }
            }
        }
        return list;
    }

    /// <returns>The stone data list.</returns>
    /// <param name="mainJson">Main json.</param>
    public static List<userStoneData> ParseStoneDataList(JSONObject mainJson)
    {
        List<userStoneData> list = new List<userStoneData>();
        JSONObject jsonStone = mainJson.GetJSONObject("userMonsterEvolutionPieceList");
        if (jsonStone != null)
        {
            var stones = jsonStone.GetIntArray ("monsterEvolutionPieceIds");
            var nums = jsonStone.GetIntArray ("nums");
            // Same rule as seeds: missing or mismatched arrays give an empty list rather than
            // partial data.
            if (stones != null && nums != null && stones.Length == nums.Length)
            {
                for (int i = 0; i < stones.Length; i++)
                {
                    var stoneData = new userStoneData ();
                    stoneData.StoneID = stones [i];
                    stoneData.StoneCount = nums [i];
                    list.Add (stoneData);
                }
            }
        }
        return list;
    }

    /// <returns>The berry data list.</returns>
    /// <param name="mainJson">Main json.</param>
    public static List<userBerryData> ParseBerryDataList(JSONObject mainJson)
    {
        // Berryデータ
        List<userBerryData> list = new List<userBerryData>();
        JSONObject jsonBerry = mainJson.GetJSONObject("userMonsterSoulBerryList");
        if (jsonBerry != null)
        {
            var berries = jsonBerry.GetIntArray ("monsterSoulBerryIds");
            var nums = jsonBerry.GetIntArray ("nums");
            // Same rule as seeds and stones: both arrays must be present and equal in length.
            if (berries != null && nums != null && berries.Length == nums.Length)
            {
                for (int i = 0; i < berries.Length; i++)
                {
                    var berryData = new userBerryData ();
                    berryData.BerryID = berries [i];
                    berryData.BerryCount = nums [i];
                    list.Add (berryData);
                }
            }
        }
        return list;
    }


    public List< userMonsterPartyData> monsterPartyDataList = new List<userMonsterPartyData>();
    public int monsterPartyDefaultNo = 0;

    public List<userMonsterPartyData> monsterEndlessPartyDataList = new List<userMonsterPartyData>();

    public userMonsterPartyData monsterColosseumLeagueAttackPartyData = new userMonsterPartyData();
    public userMonsterPartyData monsterColosseumLeagueDefensePartyData = new userMonsterPartyData();

    private Dictionary<int,userMaterialData> m_materialDataList = new Dictionary<int, userMaterialData> ();

    public Dictionary< int, List<UserMonsterChunkData> > monsterChunkDataList = new Dictionary< int, List<UserMonsterChunkData> >();

    public monsterEvolutionInfo[] evolutionInfos;
    public List<int> monsterNewList = new List<int>();

    public Dictionary<int, AssetData> m_monsterEvolutionSoulList = new Dictionary<int, AssetData>();

    // 限界突破で必要なデータ
    public MonsterArousalNeedData ArousalNeedData = null;

    /// <summary>
    /// Grows on demand in SetPartyGrpIconId; slots never set hold 0.
    /// </summary>
    public int[] partyGrpIconIds = new int[0];

    /// <summary>
    /// Re-creates every collection the field initializers already made; the four monster
    /// dictionaries are created only here.
    /// </summary>
    public UserMonster() {
        m_userMonsterDataList = new Dictionary<int, userMonsterData>();
        m_userMonsterDataListCache = new Dictionary<int, userMonsterData>();
        m_userMonsterDataByMonsterId = new Dictionary<int, userMonsterData>();
        m_userMonsterDataByMonsterCategory = new Dictionary<int, userMonsterData>();
        monsterPartyDataList = new List<userMonsterPartyData>();
        monsterPartyDefaultNo = 0;
        monsterEndlessPartyDataList = new List<userMonsterPartyData>();
        monsterColosseumLeagueAttackPartyData = new userMonsterPartyData ();
        monsterColosseumLeagueDefensePartyData = new userMonsterPartyData ();
        m_materialDataList = new Dictionary<int, userMaterialData> ();
        monsterChunkDataList = new Dictionary< int, List<UserMonsterChunkData> >();
        m_seedDataList = new List<userSeedData> ();
        stoneDataList = new List<userStoneData> ();
        m_berryDataList = new List<userBerryData> ();
        m_monsterEvolutionSoulList = new Dictionary<int, AssetData> ();

        partyGrpIconIds = new int[0];
    }

    /// <summary>
    /// Example: with length 2 and _grpIdx 4, a new array of 5 is made, slots 0 and 1 are copied, 2
    /// and 3 stay 0, and slot 4 gets _iconId; a negative index throws on the final assignment.
    /// </summary>
    public void SetPartyGrpIconId(int _grpIdx, int _iconId){
        // 指定箇所が存在しない場合(新規作成、追加時)
        if (partyGrpIconIds.Length <= _grpIdx) {
            int[] newPartyGrpIconIds = new int[_grpIdx+1];
            for (int i = 0; i < partyGrpIconIds.Length; i++) {
                newPartyGrpIconIds[i] = partyGrpIconIds[i];
            }
            partyGrpIconIds = newPartyGrpIconIds;
        }

        partyGrpIconIds [_grpIdx] = _iconId;
    }

    /// <summary>
    /// Bit flags meant to be tested against a combined state integer with IsMState.
    /// </summary>
    public enum MSTATE_BF {
        AWAKE = 0x0001,
        EXABI = 0x0002,
    }

    /// <summary>
    /// リバースのステータスと比較
    /// </summary>
    /// <returns>The m state.</returns>
    /// <param name="_monsterStateBf">_monster state bf.</param>
    /// <param name="_mbf">_mbf.</param>
    static public bool IsMState(int _monsterStateBf, MSTATE_BF _mbf)
    {
        // Example: a state of 3 has both AWAKE and EXABI set; a state of 2 tests false for AWAKE
        // and true for EXABI.
        if ((_monsterStateBf & ((int)_mbf)) == 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 限界突破のパターン
    /// </summary>
    public enum FORCE_AROUSAL_TYPE {
        BY_CRYSTAL = 1,         // 龍玉により限界突破
        BY_FREE_CAMPAIGN = 2,   // フリーキャンペーン
        BY_AROUSAL_ITEM = 3,    // 限界突破アイテムにより限界突破
    };

    /// <summary>
    /// 輪廻転生で必要なステータス種別
    /// </summary>
    public enum REBIRTH_STATE {
        NONE                = 0,    // だめ
        NEED_REQUIREMENTS   = 1,    // 足りない項目がある
        CAN_BATTLE          = 2,    // 対戦できれば成功
        CAN_EVOLVE          = 3,    // 進化できれば成功
        COMPLETE            = 4,    // 最終形体の場合
        /// <summary>
        /// NORMAL has the same value as NONE, so comparisons treat the two as one state.
        /// </summary>
        NORMAL = NONE,
    }

    /// <summary>
    /// 輪廻転生で必要な項目の種別
    /// </summary>
    public enum REBIRTH_REQ_TYPE {
        SOUL    = 1,// ソウル数
        LEVEL   = 2,// レベル
        EVOLVE  = 3,// 進化
        ITEM    = 4,// 要求アイテム
    };

    /// <summary>
    /// 輪廻転生に要求されるアイテムが必要なカテゴリを返す
    /// </summary>
    /// <returns>The rebirth req item category.</returns>
    /// <param name="reqType">Req type.</param>
    static public AssetData.CATEGORY GetRebirthReqAssetCategory(REBIRTH_REQ_TYPE reqType)
    {
        // 必要素材を見る
        switch (reqType) {
        // The first three requirement types all point to monster assets, only ITEM points to
        // items, and any other value falls through to NONE.
        case REBIRTH_REQ_TYPE.SOUL:
        case REBIRTH_REQ_TYPE.LEVEL:
        case REBIRTH_REQ_TYPE.EVOLVE:
            return AssetData.CATEGORY.MONSTER;
        case REBIRTH_REQ_TYPE.ITEM:
            return AssetData.CATEGORY.ITEM;
        }
        // ここにはこないはず
        return AssetData.CATEGORY.NONE;
    }
}

/// <summary>
/// One chunk slot of a monster: its id, its 1-based position in the parsed order, the needed count
/// and the current count.
/// </summary>
public class UserMonsterChunkData {
	public UserMonsterChunkData() {
    	monsterChunkId = 0;
    	sortId = 0;
    	needNum = 0;
    	num = 0;
    }

    public UserMonsterChunkData(int _monsterChunkId, int _sortId, int _needNum, int _num) {
    	monsterChunkId = _monsterChunkId;
    	sortId = _sortId;
    	needNum = _needNum;
    	num = _num;
    }

	public int monsterChunkId{get;private set;}
	
	public int sortId{get;private set;}
	
	public int needNum{get;private set;}
	
	public int num{get;private set;}
    
    /// <summary>
    /// The only mutator after construction; it adds without clamping, so num may exceed needNum or
    /// drop below zero.
    /// </summary>
    public void addNum(int _num) {
        num += _num;
    }
}

// ユーザーが持っているモンスタースキン情報
public class UserMonsterSkin
{
    public UserMonsterSkin() {}
    
    /// <summary>
    /// A null json, a missing userSkinList, or any of the five arrays missing or of a different
    /// length than userSkinIds leaves the dictionary and list null.
    /// </summary>
    public UserMonsterSkin(JSONObject json)
    {
        if(json == null) {
            return;
        }
        JSONObject userSkinJson = json.GetJSONObject("userSkinList");
        if(userSkinJson == null) {
            return;
        }
        int[] userSkinIds = userSkinJson.GetIntArray("userSkinIds");
        int[] monsterCategories = userSkinJson.GetIntArray("monsterCategories");
        int[] skinIds = userSkinJson.GetIntArray("skinIds");
        int[] userMonsterIds = userSkinJson.GetIntArray("userMonsterIds");
        int[] vers = userSkinJson.GetIntArray("vers");
        
        if(userSkinIds == null || userSkinIds.Length == 0) {
            return;
        }
        if(monsterCategories == null || monsterCategories.Length != userSkinIds.Length) {
            return;
        }
        if(skinIds == null || skinIds.Length != userSkinIds.Length) {
            return;
        }
        if(userMonsterIds == null || userMonsterIds.Length != userSkinIds.Length) {
            return;
        }
        if(vers == null || vers.Length != userSkinIds.Length) {
            return;
        }
        
        var dict = new Dictionary<int, UserSkinInfoForMonster>();
        var list = new List<UserMonsterSkinData>();
        for(int i = 0 ; i < userSkinIds.Length ; i++)
        {
            UserMonsterSkinData userSkinData = new UserMonsterSkinData(userSkinIds[i],
                                                                       monsterCategories[i],
                                                                       skinIds[i],
                                                                       userMonsterIds[i],
                                                                       vers[i]);
            // Skins are grouped by monster category, so each category's UserSkinInfoForMonster may
            // hold several skins.
            if(dict.ContainsKey(userSkinData.monsterCategoryId))
            {
                UserSkinInfoForMonster info = dict[userSkinData.monsterCategoryId];
                info.UserMonsterSkinDataList.Add(userSkinData);
            }
            else
            {
                UserSkinInfoForMonster info = new UserSkinInfoForMonster();
                info.UserMonsterSkinDataList.Add(userSkinData);
                dict.Add(userSkinData.monsterCategoryId, info);
            }
            
            list.Add(userSkinData);
        }
        // Both properties are assigned only after every row is built, so a partial parse never
        // becomes visible.
        m_userSkinDict = dict;
        UserSkinList = list;
    }

    public Dictionary<int, UserSkinInfoForMonster> m_userSkinDict
    {
        get; private set;
    }

    public List<UserMonsterSkinData> UserSkinList
    {
        get; private set;
    }

    /// <summary>
    /// Returns null when no skins were parsed; Dictionary.Add throws if two skins produce the same
    /// AssetBundleName.
    /// </summary>
    public Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict()
    {
        if(m_userSkinDict == null) {
            return null;
        }
        
        Dictionary<string, AssetBundleVersionInfo> dict = new Dictionary<string, AssetBundleVersionInfo>();
        
        foreach(KeyValuePair<int, UserSkinInfoForMonster> pair in m_userSkinDict)
        {
            // Default skins and skins unknown to master data yield null and are skipped.
            foreach(UserMonsterSkinData data in pair.Value.UserMonsterSkinDataList)
            {
                AssetBundleVersionInfo info = data.CreateAssetBundleInfo();
                if(info != null) {
                    dict.Add(info.AssetBundleName, info);
                }
            }
        }
        
        return dict;
    }
    
    public bool ExistsSkinForMonster(userMonsterData userMonster)
    {
        // True only when the monster's category has at least one non-default skin equippable at
        // its current evolution step.
        UserSkinInfoForMonster skins = GetUserSkinInfoForMonster(userMonster);
        if(skins == null) {
            return false;
        }
       
        List<UserMonsterSkinData> list = skins.SkinListOnlyCanEquipWithoutDefault(userMonster);
        if(list == null) {
            return false;
        }
        
        return list.Count > 0;
    }
    
    public int SkinIdForMonster(userMonsterData userMonster)
    {
        // 0 is returned whenever nothing applies; skinId 0 is what IsDefault treats as the default
        // skin.
        int ret = 0;

        UserSkinInfoForMonster skinInfo = GetUserSkinInfoForMonster(userMonster);
        if(skinInfo == null) {
            return ret;
        }
        
        // The selected skin is the first in the category whose userMonsterId is positive.
        MonsterSkinData skin = MonsterSkinData.GetSkinData(skinInfo.SelectedSkinId);
        if(skin == null) {
            return ret;
        }

        // 現在の進化段階に装備可能かチェック
        int evolutionStep = userMonster.EvolutionStep;
        // A selected skin that is not equippable at the current evolution step falls back to 0
        // rather than being returned.
        if(skin.CanEquip(evolutionStep) == false) {
            return ret;
        }
        
        return skinInfo.SelectedSkinId;
    }
    
    public UserSkinInfoForMonster GetUserSkinInfoForMonster(userMonsterData userMonster)
    {
        // The category comes from the monster's master record, so a monster without it has no skin
        // info.
        if(userMonster == null) {
            return null;
        }
        if(userMonster.MonsterMaster == null) {
            return null;
        }
        
        
        int monsterCategoryId = userMonster.MonsterMaster.MonsterCategoryId;
        int evolutionStep = userMonster.EvolutionStep;
        
        if(m_userSkinDict == null) {
            return null;
        }
        if(m_userSkinDict.ContainsKey(monsterCategoryId) == false) {
            return null;
        }
        return m_userSkinDict[monsterCategoryId];
    }

    public UserMonsterSkinData GetUserSkin(int monsterSkinId)
    {
        if (UserSkinList == null) {
            return null;
        }

        // Searches every category and returns the first entry with that skinId, or null.
        return UserSkinList.Find (x => x.skinId == monsterSkinId);
    }
}

// ユーザーが持っている各モンスターのスキン一覧
public class UserSkinInfoForMonster
{
    public UserSkinInfoForMonster()
    {
        UserMonsterSkinDataList = new List<UserMonsterSkinData>();
    }
    
    public List<UserMonsterSkinData> UserMonsterSkinDataList
    {
        get; private set;
    }
    
    /// <summary>
    /// 0 when no skin has a positive userMonsterId, the same value IsDefault uses.
    /// </summary>
    public int SelectedSkinId {
        get {
            UserMonsterSkinData userSkin = SelectedSkin;
            if(userSkin == null) {
                return 0;
            }
            return userSkin.skinId;
        }
    }
    
    public UserMonsterSkinData SelectedSkin {
        get {
            if(UserMonsterSkinDataList == null) {
                return null;
            }
            if(UserMonsterSkinDataList.Count == 0) {
                return null;
            }
            
            // First entry whose userMonsterId is positive, or null when none is.
            return UserMonsterSkinDataList.Find(x => x.userMonsterId > 0);
        }
    }

    public UserMonsterSkinData UserSkinForSkinId(int skinId)
    {
        if (UserMonsterSkinDataList == null) {
            return null;
        }

        return UserMonsterSkinDataList.Find (x => x.skinId == skinId);
    }

    public List<UserMonsterSkinData> SkinListWithDefault(userMonsterData umd)
    {
        List<UserMonsterSkinData> list = new List<UserMonsterSkinData>();

        // A synthetic default (DontHave true, skinId 0) is added only when the list has no real
        // skinId 0 entry; it is added without the equip filter.
        if (UserMonsterSkinDataList.Find (x => x.skinId == 0) == null) {
            list.Add(UserMonsterSkinData.CreateDefault());
        }

        foreach(UserMonsterSkinData userSkinData in UserMonsterSkinDataList)
        {
            // A real skinId 0 entry always passes CanEquip; other skins must pass the master-data
            // step check.
            if(userSkinData.CanEquip(umd.EvolutionStep)) {
                list.Add(userSkinData);
            }
        }

        return list;
    }

    public List<UserMonsterSkinData> SkinListOnlyCanEquipWithoutDefault(userMonsterData umd)
    {
        List<UserMonsterSkinData> list = new List<UserMonsterSkinData>();
        
        foreach(UserMonsterSkinData userSkinData in UserMonsterSkinDataList)
        {
            // Default entries are excluded here, unlike SkinListWithDefault.
            if(userSkinData.IsDefault == false && userSkinData.CanEquip(umd.EvolutionStep)) {
                list.Add(userSkinData);
            }
        }

        return list;
    }

    public List<UserMonsterSkinData> SkinListForLeader(int evoStep)
    {
        List<UserMonsterSkinData> list = new List<UserMonsterSkinData>();
        foreach(UserMonsterSkinData userSkinData in UserMonsterSkinDataList)
        {
            // Default entries are kept for every evolution step.
            if (userSkinData.IsDefault) {
                list.Add(userSkinData);
                continue;
            }

            if(userSkinData.CanEquip(evoStep) == false) {
                continue;
            }
            
            MonsterSkinData skinData = userSkinData.SkinData;
            
            if(skinData == null) {
                continue;
            }
            
            // A non-default skin must also pass IsMaxEvoInSameImg for this step in the skin master
            // data.
            if(skinData.IsMaxEvoInSameImg(evoStep) == false) {
                continue;
            }
            
            list.Add(userSkinData);
        }
        return list;
    }
}

public class UserMonsterSkinData
{
    public UserMonsterSkinData(int userMonsterSkinId,
                               int monsterCategoryId,
                               int skinId,
                               int userMonsterId,
                               int abVersion)
    {
        this.userMonsterSkinId = userMonsterSkinId;
        this.monsterCategoryId = monsterCategoryId;
        this.skinId = skinId;
        this.userMonsterId = userMonsterId;
        this.abVersion = abVersion;
    }
    
    private UserMonsterSkinData () { }
    
    public int userMonsterSkinId {
        get; private set;
    }
    
    public int monsterCategoryId {
        get; private set;
    }
    
    public int skinId {
        get; private set;
    }
    
    public int userMonsterId {
        get; private set;
    }
    
    public int abVersion {
        get; private set;
    }

    /// <summary>
    /// Only CreateDefault sets this; skins built from JSON always report false.
    /// </summary>
    public bool DontHave
    {
        get; private set;
    }
    
    public MonsterSkinData SkinData
    {
        get {
            // Each access looks the skin up again; CanEquip may call it twice.
            return MonsterSkinData.GetSkinData(skinId);
        }
    }
    
    public bool IsDefault
    {
        get {
            return skinId == 0;
        }
    }
    
    public bool CanEquip(int evoStep)
    {
        // The synthetic default from CreateDefault always fails here, even though its skinId is 0.
        if(DontHave) {
            return false;
        }
        
        if(skinId == 0) {
            return true;
        }
        
        // スキンが見つからない場合もあり得る（データ更新前にゲームを開始した場合）
        if(SkinData == null) {
            return false;
        }
        
        return SkinData.CanEquip(evoStep);
    }

    public static UserMonsterSkinData CreateDefault()
    {
        // The private constructor leaves skinId at 0, so the result is IsDefault with DontHave
        // set.
        return new UserMonsterSkinData () {
            DontHave = true
        };
    }
    
    public AssetBundleVersionInfo CreateAssetBundleInfo()
    {
        // Default and unknown skins have no bundle; otherwise the stored abVersion is passed to
        // the master data.
        if(skinId == 0) {
            return null;
        }
        
        MonsterSkinData data = MonsterSkinData.GetSkinData(skinId);
        if(data == null) {
            return null;
        }
        
        return data.CreateAssetBundleInfo(abVersion);
    }
}
