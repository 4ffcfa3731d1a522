//----------------------------------------------------------------------
// モンスター管理クラス
//----------------------------------------------------------------------

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public partial class MonsterManager : Singleton<MonsterManager> {
	/// <summary>
	/// モンスター自分か他のプレーヤーかの種別.
	/// </summary>
	///
	public enum MYMONSTER_TYPE
	{
		/// <summary>
		/// 何でもない/不明.
		/// </summary>
		NONE = 0,				///< なにもない/未定義（チュートリアル時はこれ）

		/// <summary>
		/// 自分.
		/// </summary>
		///
		MYMON = 1,				///< 自分所有
		
		/// <summary>
		/// 助っ人.
		/// </summary>
		///
		SECOND_MON = 3			///< 助っ人モンスター
	}

	public enum DECK_EXTEND_RESPONSE
	{
		STATUS_ERROR,
		STATUS_SUCCESS,
		STATUS_CONNECTING,
		STATUS_STANDBY
	}

	public enum FROM_PARTY_EDIT {
		FROM_QUEST,
		FROM_MONSTER_CAMP
	}

	//PARTYに表示するならPartyListSceneView.csの_sortBehaviourも変更すること
	public enum MONSTER_SORT_BEHAVIOUR
	{
		SORT_BEHAVIOUR_LEVEL = 0,
		SORT_BEHAVIOUR_RARITY,
		SORT_BEHAVIOUR_HP,
		SORT_BEHAVIOUR_ATTACK,
		SORT_BEHAVIOUR_ATTRIBUTE,
		SORT_BEHAVIOUR_SKILL,
		SORT_BEHAVIOUR_ACQUISITION,
		SORT_BEHAVIOUR_SPECIES,
		SORT_BEHAVIOUR_SOUL,
		SORT_BEHAVIOUR_AROUSAL,
		SORT_BEHAVIOUR_KAKUSEI_RECOMMEND,
		SORT_BEHAVIOUR_SEASONAL,
		SORT_BEHAVIOUR_DEFAULT,
		SORT_BEHAVIOUR_EXCELLENT,
		SORT_BEHAVIOUR_NUMBER,
		SORT_BEHAVIOUR_BATTLEPOINT,
		SORT_BEHAVIOUR_RANK,
		SORT_BEHAVIOUR_ID,
		/// <summary>
		/// The short names are aliases with the same values as the SORT_BEHAVIOUR members, so, for
		/// example, COST equals SORT_BEHAVIOUR_SPECIES (7) and the two compare equal. A switch
		/// cannot list an alias and its original as separate cases.
		/// </summary>
		LEVEL = SORT_BEHAVIOUR_LEVEL,
		RARITY = SORT_BEHAVIOUR_RARITY,
		HP = SORT_BEHAVIOUR_HP,
		ATTACK = SORT_BEHAVIOUR_ATTACK,
		ATTRIBUTE = SORT_BEHAVIOUR_ATTRIBUTE,
		ACQUISITION = SORT_BEHAVIOUR_ACQUISITION,
		COST = SORT_BEHAVIOUR_SPECIES,
		SOUL = SORT_BEHAVIOUR_SOUL,
		AWAKEN_RATE = SORT_BEHAVIOUR_AROUSAL,
		SEASONAL = SORT_BEHAVIOUR_SEASONAL,
	}

	public enum MATERIAL_TYPE
	{
		NORMAL,
		REBIRTH,
	}

	public enum MONSTER_ATTRIBUTE
	{
		NONE = 0,	///< モンスター属性: なし
		FIRE,		///< モンスター属性: 火
		WATER,		///< モンスター属性: 水
		GRASS,		///< モンスター属性: 木
		LIGHT,		///< モンスター属性: 光
		DARK,		///< モンスター属性: 闇
		/// <summary>
		/// INVALID follows DARK, so it takes the value 6, one past the last real attribute.
		/// </summary>
		INVALID,
	}

    //絞り込みのフリーワード絞り込み
    private static bool IsGrepFreeWord(UIMonsterData _uiMonster) {
        // The master record of the monster's current form supplies the category id and evolution
        // step that bound the chain of forms searched below.
        monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(_uiMonster.data.MonsterId);
        List<monsterMasterData> monsterDataList = new List<monsterMasterData>();
        int lastEvolutionStep = masterDataManager.Instance.getMaxStepMonsterMasterData(monsterData.MonsterCategoryId);

        //変身先のモンスターマスタを取得
        for (int i = monsterData.EvolutionStep; i <= lastEvolutionStep; i++)
        {
            // Collects every form from the current step up to the category's highest step and
            // skips steps that have no record. For example, a step-2 monster in a category whose
            // max step is 4 yields up to three records, for steps 2, 3 and 4, so earlier forms are
            // never searched.
            monsterMasterData mData = masterDataManager.Instance.getEvolutionMonsterMasterData(monsterData.MonsterCategoryId, i);
            if (mData != null) {
                monsterDataList.Add(mData);
            }
        }

        // When this view setting is on, skill and ability descriptions are matched as well as
        // names; otherwise only names count.
        bool isEnableOption = Singleton<MonsterManager>.Instance.ViewSettingFreeWordOption;

        //モンスターの名前で絞り込み
        if (monsterData.MonsterName.Contains(m_GrepFreeWord)) return true;

        // Each of the three action-skill slots is checked in turn. The first form in the chain
        // whose slot id resolves to a skill record supplies the text, and a hit in any slot
        // returns true at once.
        actionSkillMasterData actionSkillData = null;
        //アクションスキルで絞り込み
        foreach (var data in monsterDataList)
        {
            actionSkillData = masterDataManager.Instance.getActionSkillMasterData(data.ActionSkillId1);
            if (actionSkillData != null) break;
        }
        if (actionSkillData != null) {
			if (actionSkillData.SkillName.Contains(m_GrepFreeWord) || (isEnableOption && actionSkillData.SkillDescription.Contains(m_GrepFreeWord))) {
                return true;
            }
        }

		foreach (var data in monsterDataList) {
			actionSkillData = masterDataManager.Instance.getActionSkillMasterData(data.ActionSkillId2);
			if (actionSkillData != null) break;
		}
        if (actionSkillData != null) {
			if (actionSkillData.SkillName.Contains(m_GrepFreeWord) || (isEnableOption && actionSkillData.SkillDescription.Contains(m_GrepFreeWord))) {
				return true;
			}
		}

		foreach (var data in monsterDataList) {
			actionSkillData = masterDataManager.Instance.getActionSkillMasterData(data.ActionSkillId3);
			if (actionSkillData != null) break;
		}
        if (actionSkillData != null)
        {
            if (actionSkillData.SkillName.Contains(m_GrepFreeWord) || (isEnableOption && actionSkillData.SkillDescription.Contains(m_GrepFreeWord))) {
                return true;
            }
        }

        //アビリティ(AbilityId)で絞り込み
        AbilityTable.AbilityData abilityData = null;
        // The regular and rebirth abilities follow the same first-hit-along-the-chain rule as the
        // action skills. The secret and Ex abilities are read from the current form alone.
        foreach (var data in monsterDataList) {
            abilityData = MasterDataAssets.GetAbilityRecord(data.AbilityId);
            if (abilityData != null) break;
        }
        if (abilityData != null) {
			if (abilityData.Name.Contains(m_GrepFreeWord) || (isEnableOption && abilityData.Description.Contains(m_GrepFreeWord))) {
				return true;
			}
		}

        //変身アビリティ(SecretAbilityId1)で絞り込み
        abilityData = MasterDataAssets.GetAbilityRecord(monsterData.SecretAbilityId1);
        if (abilityData != null) {
			if (abilityData.Name.Contains(m_GrepFreeWord) || (isEnableOption && abilityData.Description.Contains(m_GrepFreeWord))) {
				return true;
			}
		}

        //強化進化アビリティ(RebirthAbilityId)で絞り込み
        foreach (var data in monsterDataList) {
            abilityData = MasterDataAssets.GetAbilityRecord(data.RebirthAbilityId);
            if (abilityData != null) break;
        }
        if (abilityData != null) {
			if (abilityData.Name.Contains(m_GrepFreeWord) || (isEnableOption && abilityData.Description.Contains(m_GrepFreeWord))) {
				return true;
			}
		}

        //Exアビリティ(ExAbilityId)で絞り込み
        abilityData = MasterDataAssets.GetAbilityRecord(monsterData.ExAbilityId);
        if (abilityData != null) {
			if (abilityData.Name.Contains(m_GrepFreeWord) || (isEnableOption && abilityData.Description.Contains(m_GrepFreeWord))) {
				return true;
			}
		}

        //ソウルクロス(SoulAbilityGroupId)で絞り込み
		//ソウルクロスのアビリティは所持しているLVに依存する
        int soulGroupId = monsterData.SoulAbilityGroupId;

        // The soul ability is chosen by the group id together with the monster's held Souls count,
        // so the same monster can match a different ability name as its soul level changes.
        abilityData = masterDataManager.Instance.getSoulAbilityMasterData(soulGroupId, _uiMonster.data.Souls);
		if (abilityData != null){
            if(abilityData.Name.Contains(m_GrepFreeWord) || (isEnableOption && abilityData.Description.Contains(m_GrepFreeWord))){
                return true;
            }
        }
        // Reaching here means the word matched no name and, with the option on, no description.
        // Matching is case-sensitive because string.Contains compares ordinally.
        return false;

    }

    //データマスタから取ってきて補完する
    private static bool SetSkillGrepDatas(UIMonsterData _uiMonster) {
        // Returns false without touching the monster's lists if either the current form or its
        // final form has no master record.
        monsterMasterData monsterdata = masterDataManager.Instance.getMonsterMasterData(_uiMonster.data.MonsterId);
        if(monsterdata == null)//見つからない
            return false;

        monsterMasterData lastEvolutionMonsterdata = masterDataManager.Instance.getMonsterMasterData(monsterdata.LastEvolutionMonsterId);
        if (lastEvolutionMonsterdata == null)//見つからない
            return false;

        // Each of the three action skills owns two search-group ids, so the search array holds six
        // entries laid out as pairs.
        int actionSkillNum = 3;
        int searchGroupNum = 2;

        int[] setActionSkillId = new int[actionSkillNum];
        int[] setSearchId = new int[actionSkillNum * searchGroupNum];
        int[] setFormNum = new int[actionSkillNum];

        // Action-skill and search slots start at -1 so that slots without a record stay marked
        // empty; the form array is left at 0.
        for (int j = 0; j < setActionSkillId.Length; j++) {
            setActionSkillId[j] = -1;
        }

        for (int j = 0; j < setSearchId.Length; j++) {
            setSearchId[j] = -1;
        }

        // Skill records are taken from the final evolution rather than the current form, so the
        // search data is the same at every step of a category.
        IEnumerable<MonsterActionSkillTable.MonsterActionSkillData> datas = MasterDataAssets.GetMonsterActionSkillRecords(lastEvolutionMonsterdata.ActionSkillId1, lastEvolutionMonsterdata.ActionSkillId2, lastEvolutionMonsterdata.ActionSkillId3);
        if (datas == null) {
            return false;
        }

        int count = 0;
        // Records fill slots in the order the lookup yields them. The n-th record writes its
        // search groups to indices 2n and 2n+1; for example, the second record (count 1) fills
        // indices 2 and 3.
        foreach (MonsterActionSkillTable.MonsterActionSkillData data in datas) {
            setActionSkillId[count] = data.MonsterActionSkillId;
            setSearchId[count * searchGroupNum] = data.SearchGroup1;
            setSearchId[count * searchGroupNum + 1] = data.SearchGroup2;
            setFormNum[count] = data.MonsterActionSkillPuzzleParamGroupId;
            count++;
        }

        // The three arrays replace any lists previously stored on the monster data.
        _uiMonster.data.ActionSkillAllIdList = setActionSkillId;
        _uiMonster.data.SkillSearchIDList = setSearchId;
        _uiMonster.data.SkillFormList = setFormNum;

        return true;
    }

    /// <summary>
    /// 覚醒おすすめのモンスター一覧を返す
    /// </summary>
    public static List<UIMonsterData> GetKakuseiRecommendList()
    {
        List<UIMonsterData> kakuseiRecommendList = new List<UIMonsterData>();					//返す奴

        // Four ability slots are tracked per monster (regular, soul, secret and rebirth), each
        // with two search-group ids.
        int grepNum = 4; //抑制効果の種類　フィルタリング間で共通なので定数に
        int searchGroupNum = 2;

        
        //絞り込みの結果取得
        for (int i = 0; i < MonsterManager.Instance.monsterDataList.Count; i++)
        {
            // Walks the manager's owned monster list. Entries that are null, or whose current or
            // final master record is missing, are skipped, and so are monsters whose current
            // form's SecretAbilityId1 is already unlocked.
            UIMonsterData monster = MonsterManager.Instance.monsterDataList[i];
            if (monster == null)
                continue;

            monsterMasterData monsterdata = masterDataManager.Instance.getMonsterMasterData(monster.data.MonsterId);
            if (monsterdata == null)//見つからない
                continue;

            monsterMasterData lastEvolutionMonsterdata = masterDataManager.Instance.getMonsterMasterData(monsterdata.LastEvolutionMonsterId);
            if (lastEvolutionMonsterdata == null)//見つからない
                continue;
            //強化進化アビ取得済みはスキップ
            if (MonsterManager.IsAbilityUnlocked(monster.data, monsterdata.SecretAbilityId1)) {
                continue;
            }
			// 初期段階のレア度が足りないものはスキップ
			var monsterMasterRareData = MasterDataAssets.GetMonsterRecordWithCategoryAndEvolutionStep(monsterdata.MonsterCategoryId, 1);
			// The rarity test uses the step-1 form of the category, so an evolved monster still
			// needs a base rarity of at least m_recommendedMonsterGrep. A category with no step-1
			// record is skipped.
			if (monsterMasterRareData == null || monsterMasterRareData.Rare < m_recommendedMonsterGrep)
			{
				continue;
			}

            int abilityMaxNum = grepNum;
            // Type slot k pairs with search indices 2k and 2k+1: 0 is the regular ability, 1 the
            // soul ability, 2 the secret ability and 3 the rebirth ability. Type slots with no
            // ability keep -1.
            int[] setGrepNum_1 = new int[abilityMaxNum];
            int[] setSearchId_1 = new int[abilityMaxNum * searchGroupNum];

            //アビリティのタイプと検索IDの初期化
            for (int k = 0; k < setGrepNum_1.Length; k++)
            {
                setGrepNum_1[k] = -1;
            }

            for (int k = 0; k < grepNum; k++)
            {
                setSearchId_1[k] = -1;
            }
			// The arrays are built once per monster from its final form and cached on the monster
			// data. Later calls reuse the cached arrays, so a master-data change is not reflected
			// until AbilityCategoryList is cleared.
			if (monster.data != null && monster.data.AbilityCategoryList == null) {
				if (lastEvolutionMonsterdata.AbilityId > 0) {
						AbilityTable.AbilityData abilityData = MasterDataAssets.GetAbilityRecord(lastEvolutionMonsterdata.AbilityId);
						if (abilityData != null) {
							setGrepNum_1[0] = abilityData.Type;
							setSearchId_1[0] = abilityData.SearchGroup1;
							setSearchId_1[1] = abilityData.SearchGroup2;
						}
				}

				// The soul slot uses the ability id from the group's soul data, and its type is
				// stored only when that id is positive.
				var abilityGrowthData = MasterDataAssets.GetSoulAbilityData(lastEvolutionMonsterdata.SoulAbilityGroupId);
				if (abilityGrowthData != null) {
					int abilityId = abilityGrowthData.AbilityId;
					AbilityTable.AbilityData abilityData = MasterDataAssets.GetAbilityRecord(abilityId);
					if (abilityData != null) {
						setGrepNum_1[1] = abilityId > 0 ? abilityData.Type : -1;
						setSearchId_1[2] = abilityData.SearchGroup1;
						setSearchId_1[3] = abilityData.SearchGroup2;
					}
				}

				// The secret ability is looked up even for an id of 0 or below, but its type is
				// stored only when the id is positive.
				AbilityTable.AbilityData secretAbilityData = MasterDataAssets.GetAbilityRecord(lastEvolutionMonsterdata.SecretAbilityId1);
				if (secretAbilityData != null) {
					setGrepNum_1[2] = lastEvolutionMonsterdata.SecretAbilityId1 > 0 ? secretAbilityData.Type : -1;
					setSearchId_1[4] = secretAbilityData.SearchGroup1;
					setSearchId_1[5] = secretAbilityData.SearchGroup2;
				}

				if(lastEvolutionMonsterdata.RebirthAbilityId > 0){
					AbilityTable.AbilityData abilityData = MasterDataAssets.GetAbilityRecord(lastEvolutionMonsterdata.RebirthAbilityId);
					if (abilityData != null) {
						setGrepNum_1[3] = abilityData.Type;
						setSearchId_1[6] = abilityData.SearchGroup1;
						setSearchId_1[7] = abilityData.SearchGroup2;
					}
				}
				monster.data.AbilityCategoryList = setGrepNum_1;
				monster.data.AbiSearchIDList = setSearchId_1;
			}
			else {
				setGrepNum_1 = monster.data.AbilityCategoryList;
				setSearchId_1 = monster.data.AbiSearchIDList;
			}

			// With a filter set, a monster is kept when its secret-ability type (slot 2) equals a
			// filter entry, and it is added once for each matching entry. With no filter, every
			// monster that passed the checks above is kept.
			if (m_recommendMonsterAbilityTypesForFilter != null && m_recommendMonsterAbilityTypesForFilter.Length > 0)
			{
				for (int k = 0; k < m_recommendMonsterAbilityTypesForFilter.Length; k++)
				{
					
						if (setGrepNum_1 != null && setGrepNum_1.Length > 2 && setGrepNum_1[2] == m_recommendMonsterAbilityTypesForFilter[k])
						{
								kakuseiRecommendList.Add(monster);
						}
				}
			}
			else
			{
				kakuseiRecommendList.Add(monster);
			}
		}

		return kakuseiRecommendList;
    }

    /// <summary>
    /// 性別の名前を返す
    /// </summary>
    ///
    public static string GetGenderName(int _gender)
    {
        // ID: SEX_MALE, SEX_FEMALE, SEX_UNKNOWN, SEX_NONE
        string genderName = "SEX_";
        // Builds a localization key from the gender code (for example, 2 gives SEX_FEMALE) and
        // returns its localized text. Any code outside 0 to 3 logs an error and returns an empty
        // string without localizing.
        switch(_gender) {
            case 1: genderName += "MALE"; break;  // 男
            case 2: genderName += "FEMALE"; break;  // 女
            case 3: genderName += "UNKNOWN"; break;  // その他
            case 0: genderName += "NONE"; break;  // 無性
            default: Debug.LogError("irregular gender " + _gender); return string.Empty;
        }

        return UIManager.LocalizeKey(genderName);
    }

    /// <summary>
    /// 性別アイコン名を返す
    /// </summary>
    ///
    public static string GetGenderIconName(int _gender)
    {
        // Pads the code to at least three digits: 7 gives icon_007, and 1234 gives icon_1234.
        return String.Format("icon_{0:D3}", _gender);
    }

    /// <summary>
    /// 効果の表記方法を登録する
    /// </summary>
    public static void SetGrepAbiDispTypes(GREP_ABI_DISP_TYPE _grepType, int[] _abilityTypes)
    {
        // Null or empty input leaves the table unchanged. Otherwise each listed ability type is
        // mapped to the given display type and overwrites any earlier registration, so the last
        // call for a type wins.
        if (_abilityTypes == null || _abilityTypes.Length <= 0) {
            return;
        }

        for (int i = 0; i < _abilityTypes.Length; i++) {
            if (s_grepAbiDispTypes.ContainsKey(_abilityTypes[i])) {
                s_grepAbiDispTypes[_abilityTypes[i]] = _grepType;
            } else {
                s_grepAbiDispTypes.Add(_abilityTypes[i], _grepType);
            }
        }
    }

    /// <summary>
    /// 変換に定義された抑制効果の表記方法を返す
    /// </summary>
    public static GREP_ABI_DISP_TYPE GetGrepAbiDispType(int _abilityType)
    {
        // Types never registered through SetGrepAbiDispTypes fall back to NONE.
        if (s_grepAbiDispTypes.ContainsKey(_abilityType)) {
            return s_grepAbiDispTypes[_abilityType];
        }

        return GREP_ABI_DISP_TYPE.NONE;
    }

    public enum GREP_ABI_DISP_TYPE
    {
        NONE = 0,           //表記しないよ
        ADDFIX = 1,         //固定数値
        PERCENT = 2,         //パーセント
    }
	#region シーズナルイベント関連
	public bool IsSeasonalValid
	{
		get
		{
			// True when the current master-data time lies inside any loaded term, with both ends
			// inclusive; with no terms loaded it is false.
			foreach(var term in SeasonalDicByTerm)
			{
				var t = term.Key;
				int now = (int)masterDataManager.Instance.NowTime;
				if(t.StartTime <= now && now <= t.EndTime)
					return true;
			}
			return false;
		}
	}
	public Dictionary<int, MonsterPowerUp> SeasonalPowerUpDic {
		get {
			// Builds a new dictionary on every read, holding the power-up of each category whose
			// term is currently valid. Categories outside their term are left out rather than
			// mapped to a default.
			Dictionary<int,MonsterPowerUp> _retDic = new Dictionary<int, MonsterPowerUp>();
			foreach(var monster in SeasonalDicByCategory ){
				var seasonal = monster.Value;
				if(seasonal.Term.IsValid)
					_retDic[seasonal.MonsterCategoryId] = MonsterPowerUp.GetSeasonalPowerUp(seasonal.MonsterCategoryId);
			}
			return _retDic;
		}
	}

	/// <summary>
	/// The backing dictionary is returned directly, so callers share the same instance that
	/// SetSeasonalMonsterList clears and refills.
	/// </summary>
	public Dictionary<SeasonalTerm, List<SeasonalMonsterCategory>> SeasonalDicByTerm {
		get {
			return _SeasonalDicByTerm;
		}
	}

	public Dictionary<int, SeasonalMonsterCategory> SeasonalDicByCategory {
		get {
			return _SeasonalDicByCategory;
		}
	}

	/// <summary>
	/// Returned directly, like the seasonal dictionaries; SetSeasonalSlayerMonsterList clears and
	/// refills this same instance.
	/// </summary>
	public Dictionary<EventData.EVENT_TYPE, Dictionary<SeasonalTerm, List<SeasonalMonsterCategory>>> SlayerDicByTerm{
		get {
			return _SlayerDicByTerm;
		}
	}

	public Dictionary<EventData.EVENT_TYPE, Dictionary<int, SeasonalMonsterCategory>> SlayerByCategory{
		get{
			return _SlayerDicByCategory;
		}
	}

	/// <summary>
	/// Read from the limitNum field of the last usable seasonal monster response, and 0 when that
	/// field is absent.
	/// </summary>
	public int LimitNum{ get { return m_limitNum; } }

	public bool IsSeasonal(int monsterCategoryId)
	{
        // A category counts as seasonal only while it has a non-null entry and the current time
        // lies within that entry's term.
        if (!SeasonalDicByCategory.ContainsKey(monsterCategoryId))
            return false;

        if (SeasonalDicByCategory[monsterCategoryId] == null)
            return false;

        return SeasonalDicByCategory[monsterCategoryId].Term.IsValid;
	}

    public bool HasSlayerDic(EventData.EVENT_TYPE eventType)
    {
        // True only when an entry for the event type exists and holds at least one category.
        if (SlayerByCategory == null)
            return false;

        if (!SlayerByCategory.ContainsKey(eventType))
            return false;

        return SlayerByCategory[eventType].Count > 0;
    }

	public void SetSeasonalMonsterList(JSONObject json)
	{
		// A null or empty response keeps the previous seasonal data. A usable one first clears
		// both dictionaries, so a response without a monster list leaves them empty while LimitNum
		// keeps its old value.
		if (json == null || json.IsEmpty)
			return;

		// タームの合致しているモンスター一覧
		SeasonalDicByTerm.Clear();
		SeasonalDicByCategory.Clear();

		var list = json.GetJSONObject("monster");
		if (list == null || list.IsEmpty)
			return;

		foreach (var j in list.list) {
			if (j == null || j.IsEmpty)
				continue;

			var data = new SeasonalMonsterCategory(j);
			// Entries are grouped by term. Equal start and end times give an equal SeasonalTerm
			// key, so categories that share a time window end up in one list.
			if (SeasonalDicByTerm.ContainsKey(data.Term)) {
				SeasonalDicByTerm[data.Term].Add(data);
			} else {
				SeasonalDicByTerm[data.Term] = new List<SeasonalMonsterCategory>() { data };
			}

			// If a category id repeats, the later entry replaces the earlier one here, while both
			// stay in their term lists.
			SeasonalDicByCategory[data.MonsterCategoryId] = data;
		}

		m_limitNum = json.GetInt("limitNum", 0);
	}

	public void SetSeasonalExInfo(JSONObject reqJson, JSONObject resJson)
	{
		if(reqJson == null || resJson == null)
			return;

		// The stage id comes from the request. A missing or non-positive id stores nothing, and a
		// repeated id replaces the earlier info.
		int stageId = reqJson.GetInt("stageId", 0);
		if (stageId <= 0 )
			return;
		
		if(m_SeasonalExDict == null)
			m_SeasonalExDict = new Dictionary<int, SeasonalExInfo> ();

		// Passing false makes SeasonalExInfo read the stage key pair from the response.
		SeasonalExInfo info = new SeasonalExInfo(resJson, false);
		if(m_SeasonalExDict.ContainsKey(stageId))
			m_SeasonalExDict[stageId] = info;
		else
			m_SeasonalExDict.Add(stageId, info);
	}

	public void SetSeasonalSlayerMonsterList(JSONObject json)
	{
		if (json == null || json.IsEmpty)
			return;

		SlayerDicByTerm.Clear ();
		SlayerByCategory.Clear ();

		foreach(var key in json.keys){
			int keyInt = 0;
			// Each top-level key is read as an event-type number; a key that does not parse
			// becomes 0 and is cast the same way.
			int.TryParse (key, out keyInt);
			EventData.EVENT_TYPE eventType = (EventData.EVENT_TYPE)keyInt;

			// Each key gets fresh dictionaries that replace whatever was stored for that event
			// type.
			var dicByTerm = new Dictionary<SeasonalTerm, List<SeasonalMonsterCategory>> ();
			var dicByCategory = new Dictionary<int, SeasonalMonsterCategory> ();

			foreach (var j in json[key].list) {
				if (j == null || j.IsEmpty)
					continue;

				var data = new SeasonalMonsterCategory(j);
				if (dicByTerm.ContainsKey(data.Term)) {
					dicByTerm[data.Term].Add(data);
				} else {
					dicByTerm[data.Term] = new List<SeasonalMonsterCategory>() { data };
				}

				dicByCategory[data.MonsterCategoryId] = data;
			}

			SlayerDicByTerm [eventType] = dicByTerm;
			SlayerByCategory [eventType] = dicByCategory;
		}
	}

	public int[] GetSeasonalExMonsterList(int _stageId, SeasonalExInfo.TYPE _type)
	{
		int[] retList = null;

		// Returns null when nothing was stored for the stage or the stored info lacks the
		// requested array, so callers must check for null.
		if(m_SeasonalExDict == null)
			return retList;

		if(!m_SeasonalExDict.ContainsKey(_stageId))
			return retList;

		if(m_SeasonalExDict[_stageId].GetArray(_type) != null)
			retList = m_SeasonalExDict [_stageId].GetArray(_type);

		return retList;
	}

	public void SetSeasonalExEvent(JSONObject reqJson, JSONObject resJson){
		if(reqJson == null || resJson == null)
			return;

		// Keyed by the category id sent as mCId in the request. A missing or non-positive id
		// stores nothing, and true makes SeasonalExInfo read the event key pair.
		int monsterCategoryId = reqJson.GetInt("mCId", 0);
		if (monsterCategoryId <= 0 )
			return;

		if(m_SeasonalExEventDict == null)
			m_SeasonalExEventDict = new Dictionary<int, SeasonalExInfo> ();

		SeasonalExInfo info = new SeasonalExInfo(resJson, true);
		if(m_SeasonalExEventDict.ContainsKey(monsterCategoryId))
			m_SeasonalExEventDict[monsterCategoryId] = info;
		else
			m_SeasonalExEventDict.Add(monsterCategoryId, info);
	}

	public int[] GetSeasonalExEvent(int _monsterCategoryId, SeasonalExInfo.TYPE _type)
	{
		int[] retList = null;

		// Follows the same null rules as GetSeasonalExMonsterList, but looks up by category id in
		// the event dictionary.
		if(m_SeasonalExEventDict == null)
			return retList;

		if(!m_SeasonalExEventDict.ContainsKey(_monsterCategoryId))
			return retList;

		if(m_SeasonalExEventDict[_monsterCategoryId].GetArray(_type) != null)
			retList = m_SeasonalExEventDict [_monsterCategoryId].GetArray(_type);

		return retList;
	}
	#endregion

    /// <summary>
    /// monsterCategoryIdListのそれぞれのmonsterCategoryIdをmonserIdに変換する
    /// </summary>
    public List<int> CreateFinalEvolveListFromCategory(int[] _categoryList, bool _own = true) {
        // Produces one monster id per category that resolves, in input order. When _own is true,
        // an owned monster of that category supplies its own id at whatever step it is; otherwise,
        // or when none is owned, the id of the highest-step master record is used. Categories with
        // neither are dropped, so the result can be shorter than the input.
        List<int> returnValue = new List<int>();
        for (int i = 0; i < _categoryList.Length; i++) {
            if (_own) {
                userMonsterData monsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(_categoryList[i]);
                if (monsterData != null) {
                    returnValue.Add(monsterData.MonsterId);
                    continue;
                }
            }
            monsterMasterData data = masterDataManager.Instance.getMaxStepMonsterMasterData(_categoryList[i], true);
            if (data != null && data.MonsterId > 0) {
                returnValue.Add(data.MonsterId);
            }
        }
        return returnValue;
    }
}
