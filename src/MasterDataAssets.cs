/*
 * Loads game master data from the table assets held by DataAssetManager and answers lookups
 * against those tables. The Load methods each read one table, or a small group of tables, and turn
 * the rows into cached master objects through their makeInstance or CreateInstance factories. They
 * then hand the results to masterDataManager, CalcMonster, CalcUser, ArtifactManager,
 * WeaponManager or MonsterManager, and LoadAllMasterDataFromAssets runs them in a fixed sequence.
 * The Get methods scan a table with LINQ on every call and return either the first match (or null)
 * or a freshly built list. Most list getters marked CpLuaIgnoreBind have an unmarked twin that
 * returns the same rows as an array. The one piece of static state, m_stageLookup, is built by
 * LoadStageData and read by GetWorldStageMasterByDungeonID, so stage loading must run before that
 * lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;

/// <summary>
/// Static-only helper: every member is static, so the MonoBehaviour base is not used by the shown
/// code.
/// </summary>
[CpLuaClass]
public class MasterDataAssets : MonoBehaviour
{
	/// <summary>
	/// WorldStageId to raw stage row, rebuilt from scratch by each LoadStageData call and null
	/// before the first one. Rows are stored with the indexer, so if two rows share an ID the later
	/// row wins instead of throwing.
	/// </summary>
	public static Dictionary<int,WorldStageTable.WorldStageData> m_stageLookup = null;

	/// <summary>
	/// Runs every bulk loader once, in the order listed. Each loader either clears its target list
	/// before refilling it or replaces its target wholesale, so calling this again reloads the data
	/// instead of appending duplicates.
	/// </summary>
	[CpLuaIgnoreBind]
	public static void LoadAllMasterDataFromAssets(){
		LoadMonsterData ();
		LoadMonsterSkinData();
		LoadMonsterActionData ();
		LoadMonsterExperienceData ();
		LoadUserEnhanceData ();
		LoadUserExperienceData ();
		LoadStageData ();
		LoadLectureData ();
		LoadArtifactData ();
		LoadArtifactExperienceData ();
		LoadMonsterGrepMaster();
		LoadWeaponDataOverall();
	}

	#region monster data
	[CpLuaIgnoreBind]
	public static void LoadMonsterData(){
		// Tables are fetched by string name and cast to their concrete type; a name mapped to a
		// different table type fails the cast with InvalidCastException.
		MonsterTable monsterTable = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
		IEnumerable<MonsterTable.MonsterData> dataList = from x in monsterTable.GetAllData
			select x;
		// The monster list is emptied first so a reload does not keep entries from an earlier
		// load.
		masterDataManager.Instance.clearMonsterMasterList ();

		// The grouping dictionary is created only when the OPTIMIZE_LOAD_MONSTER_DATA flexible
		// flag is on; otherwise null is passed to makeInstance and SetNextEvolveMonster below.
		Dictionary<int, List<monsterMasterData>> posterizeCheckList = null;
		if (masterDataManager.Instance.isEnableFlexibleBf(masterDataManager.FC_FLEXIBLE_BF.OPTIMIZE_LOAD_MONSTER_DATA)){
			posterizeCheckList = new Dictionary<int,List<monsterMasterData>>();
		}
		foreach (MonsterTable.MonsterData data in dataList){
			// Each row also receives the shared grouping dictionary, which is the only way it gets
			// filled in the shown code.
			monsterMasterData masterData = monsterMasterData.makeInstance(data, posterizeCheckList);
			masterDataManager.Instance.addMonsterMasterList(masterData);
		}
		if (posterizeCheckList != null) {
			// 進化段階順に並べる
			foreach (KeyValuePair<int, List<monsterMasterData>> newLine in posterizeCheckList) {
				// Ascending by EvolutionStep: the comparer returns a.EvolutionStep minus
				// b.EvolutionStep, so steps 3 and 1 give 2 and the step-1 entry is placed first.
				newLine.Value.Sort (delegate(monsterMasterData a, monsterMasterData b) {
					return a.EvolutionStep - b.EvolutionStep;
				});
			}
		}

		// 進化先情報をマスタの読み込みが終わった時点でまとめて補完する
		Dictionary<int, monsterMasterData> dataListForSet = masterDataManager.Instance.monsterMasterDataList;
		// Next-evolution links are set in a second pass, after every row has been added, so each
		// monster can be matched against the complete list. The grouping dictionary, or null when
		// the flag is off, is passed along.
		foreach (KeyValuePair<int, monsterMasterData> data in dataListForSet) {
			data.Value.SetNextEvolveMonster(posterizeCheckList);
		}
		// Only drops this method's reference to the grouping dictionary.
		posterizeCheckList = null;	// done.
	}

	[CpLuaIgnoreBind]
	public static void LoadMonsterSkinData()
	{
		MonsterSkinTable monsterSiknTable = (MonsterSkinTable)DataAssetManager.Instance.GetTable("MonsterSkinTable");
		MonsterSkinDetailTable monsterSkinDetailTable = (MonsterSkinDetailTable)DataAssetManager.Instance.GetTable("MonsterSkinDetailTable");
		// Both tables are copied into lists so the detail rows can be searched repeatedly with
		// FindAll.
		List<MonsterSkinTable.MonsterSkinData> monsterSiknList = new List<MonsterSkinTable.MonsterSkinData>(monsterSiknTable.GetAllData);
		List<MonsterSkinDetailTable.MonsterSkinDetailData> monsterSkinDetailList = new List<MonsterSkinDetailTable.MonsterSkinDetailData>(monsterSkinDetailTable.GetAllData);

		// If either table is empty the method returns early and monsterSkinDataList keeps whatever
		// it held before.
		if (monsterSiknList.Count == 0) return;
		if (monsterSkinDetailList.Count == 0) return;

		var masterDataDic = new Dictionary<int, MonsterSkinData>();
		foreach (var skinData in monsterSiknList) {
			// Each skin gets every detail row with the same MonsterSkinId. FindAll scans the whole
			// detail list once per skin, so the cost is skins times detail rows.
			var monsterSkinData = MonsterSkinData.CreateInstance (
				                      skinData,
				                      monsterSkinDetailList.FindAll (x => x.MonsterSkinId == skinData.MonsterSkinId)
			                      );
			// Skins for which CreateInstance returns null are left out of the dictionary.
			if (monsterSkinData != null) {
				// Dictionary.Add throws ArgumentException if two skin rows share a MonsterSkinId.
				masterDataDic.Add (skinData.MonsterSkinId, monsterSkinData);
			}
		}
		// The whole dictionary is swapped in with one assignment, so readers see either the old
		// set or the complete new one.
		masterDataManager.Instance.monsterSkinDataList = masterDataDic;
	}


	[CpLuaIgnoreBind]
	public static void LoadMonsterActionData(){
		MonsterActionSkillTable monsterActionSkillTable = (MonsterActionSkillTable)DataAssetManager.Instance.GetTable("MonsterActionSkillTable");
		IEnumerable<MonsterActionSkillTable.MonsterActionSkillData> dataList = from x in monsterActionSkillTable.GetAllData
			select x;
		// Cleared before refilling, as with the monster list.
		masterDataManager.Instance.clearActionSkillMasterList ();
		foreach (MonsterActionSkillTable.MonsterActionSkillData data in dataList){
			actionSkillMasterData masterData = actionSkillMasterData.makeInstance(data);
			masterDataManager.Instance.addActionSkillMasterList (masterData);
		}
	}

	[CpLuaIgnoreBind]
	public static void LoadMonsterExperienceData(){
		MonsterExperienceTable monsterExperienceTable = (MonsterExperienceTable)DataAssetManager.Instance.GetTable("MonsterExperienceTable");
		IEnumerable<MonsterExperienceTable.MonsterExperienceData> dataList = from x in monsterExperienceTable.GetAllData
			select x;
		// Rows keep table order; the finished array replaces the experience master held by
		// CalcMonster.
		List<MonsterExperienceMasterData> masterDataList = new List<MonsterExperienceMasterData> ();
		foreach (MonsterExperienceTable.MonsterExperienceData data in dataList){
			MonsterExperienceMasterData masterData = MonsterExperienceMasterData.makeInstance(data);
			masterDataList.Add(masterData);
		}
		MonsterExperienceMasterData[] masterDatas = masterDataList.ToArray();
		CalcMonster.SetMonsterExperienceMaster(masterDatas);
	}
	#endregion	// end of monster

	#region user data
	[CpLuaIgnoreBind]
	public static void LoadUserEnhanceData(){
		// Same read, convert and hand-off pattern as LoadMonsterExperienceData, feeding CalcUser.
		UserEnhanceTable userEnhanceTable = (UserEnhanceTable)DataAssetManager.Instance.GetTable("UserEnhanceTable");
		IEnumerable<UserEnhanceTable.UserEnhanceData> dataList = from x in userEnhanceTable.GetAllData
			select x;
		List<UserEnhanceMasterData> masterDataList = new List<UserEnhanceMasterData> ();
		foreach (UserEnhanceTable.UserEnhanceData data in dataList){
			UserEnhanceMasterData masterData = UserEnhanceMasterData.makeInstance(data);
			masterDataList.Add(masterData);
		}
		UserEnhanceMasterData[] masterDatas = masterDataList.ToArray();
		CalcUser.SetUserEnhanceMaster(masterDatas);
	}

	[CpLuaIgnoreBind]
	public static void LoadUserExperienceData(){
		// Same pattern again, producing the user experience master for CalcUser.
		UserExperienceTable userExperienceTable = (UserExperienceTable)DataAssetManager.Instance.GetTable("UserExperienceTable");
		IEnumerable<UserExperienceTable.UserExperienceData> dataList = from x in userExperienceTable.GetAllData
			select x;
		List<UserExperienceMasterData> masterDataList = new List<UserExperienceMasterData> ();
		foreach (UserExperienceTable.UserExperienceData data in dataList){
			UserExperienceMasterData masterData = UserExperienceMasterData.makeInstance(data);
			masterDataList.Add(masterData);
		}
		UserExperienceMasterData[] masterDatas = masterDataList.ToArray();
		CalcUser.SetUserExperienceMaster(masterDatas);
	}
	#endregion	// end of user


	#region stage data
	[CpLuaIgnoreBind]
	public static void LoadStageData(){
		WorldStageTable worldStageTable = (WorldStageTable)DataAssetManager.Instance.GetTable("WorldStageTable");
		IEnumerable<WorldStageTable.WorldStageData> dataList = from x in worldStageTable.GetAllData
			select x;
		// The master list and m_stageLookup are rebuilt together in one loop, so after this call
		// both hold the same set of stages.
		masterDataManager.Instance.clearWorldStageMasterList ();
		m_stageLookup = new Dictionary<int, WorldStageTable.WorldStageData> ();
		foreach (WorldStageTable.WorldStageData data in dataList){
			WorldStageMasterData masterData = WorldStageMasterData.makeInstance(data);
			masterDataManager.Instance.addWorldStageMasterList (masterData);
			// Keeps the raw row rather than the master object, which is the type
			// GetWorldStageMasterByDungeonID returns.
			m_stageLookup [data.WorldStageId] = data;
		}
	}

	[CpLuaIgnoreBind]
	public static void LoadLectureData(){
		WorldLectureTable worldLectureTable = (WorldLectureTable)DataAssetManager.Instance.GetTable("WorldLectureTable");
		IEnumerable<WorldLectureTable.WorldLectureData> dataList = from x in worldLectureTable.GetAllData
		select x;
		// Lectures are cleared, then added under their StageId, so one stage can collect several
		// lecture entries.
		masterDataManager.Instance.clearWorldLectureMasterDataList ();
		foreach (WorldLectureTable.WorldLectureData data in dataList){
			WorldLectureMasterData masterData = WorldLectureMasterData.makeInstance(data);
			masterDataManager.Instance.addWorldLectureMasterList (data.StageId, masterData);
		}
	}
	#endregion	// end of stage


	/// <summary>
	/// Linear scan of the title table on each call. The foreach returns the first matching row in
	/// table order, and null when nothing matches; most single-record getters below follow this
	/// pattern.
	/// </summary>
	public static TitleTable.TitleData GetTitleById(int titleId){
		TitleTable titleTable = (TitleTable)DataAssetManager.Instance.GetTable("TitleTable");
		IEnumerable<TitleTable.TitleData> dataList = from x in titleTable.GetAllData
			where x.TitleId == titleId
				select x;
		
		foreach (TitleTable.TitleData data in dataList){
			return data;
		}
		return null;
	}

	public static FrameTable.FrameData GetFrameById(int frameId){
		FrameTable frameTable = (FrameTable)DataAssetManager.Instance.GetTable("FrameTable");
		IEnumerable<FrameTable.FrameData> dataList = from x in frameTable.GetAllData
			where x.FrameId == frameId
				select x;
		
		foreach (FrameTable.FrameData data in dataList){
			return data;
		}
		return null;
	}

	/// <summary>
	/// Copies every frame row, in table order, into a new array on each call.
	/// </summary>
	public static FrameTable.FrameData[] GetAllFrames(){
		FrameTable frameTable = (FrameTable)DataAssetManager.Instance.GetTable("FrameTable");
		IEnumerable<FrameTable.FrameData> dataList = from x in frameTable.GetAllData
			select x;
		var result = new List<FrameTable.FrameData> ();
		foreach (FrameTable.FrameData data in dataList){
			result.Add(data);
		}
		return result.ToArray ();
	}


	/// <summary>
	/// First condition row with this FrameConditionId, or null.
	/// </summary>
	public static FrameConditionTable.FrameConditionData GetFrameConditionById(int frameConditionId){
		FrameConditionTable frameConditionTable = (FrameConditionTable)DataAssetManager.Instance.GetTable("FrameConditionTable");
		IEnumerable<FrameConditionTable.FrameConditionData> dataList = from x in frameConditionTable.GetAllData
			where x.FrameConditionId == frameConditionId
				select x;
		
		foreach (FrameConditionTable.FrameConditionData data in dataList){
			return data;
		}
		return null;
	}

	/// <summary>
	/// All condition rows belonging to one frame, in table order; an unknown frameId gives an empty
	/// array.
	/// </summary>
	public static FrameConditionTable.FrameConditionData[] GetAllFrameConditionByFrame(int frameId){
		FrameConditionTable frameConditionTable = (FrameConditionTable)DataAssetManager.Instance.GetTable("FrameConditionTable");
		IEnumerable<FrameConditionTable.FrameConditionData> dataList = from x in frameConditionTable.GetAllData
			where x.FrameId == frameId
				select x;
		var result = new List<FrameConditionTable.FrameConditionData> ();
		foreach (FrameConditionTable.FrameConditionData data in dataList){
			result.Add(data);
		}
		return result.ToArray ();
	}



	#region rebirth
	/// <summary>
	/// Array form of GetMonsterRebirthDataList, returning the same rows.
	/// </summary>
	public static MonsterRebirthRelationTable.MonsterRebirthRelationData[] GetMonsterRebirthDataListArray(int monsterCategory)
	{
		return GetMonsterRebirthDataList(monsterCategory).ToArray ();
	}
	
	[CpLuaIgnoreBind]
	public static List<MonsterRebirthRelationTable.MonsterRebirthRelationData> GetMonsterRebirthDataList(int monsterCategory)
	{
		MonsterRebirthRelationTable monsterRebirthRelations = 
			(MonsterRebirthRelationTable)DataAssetManager.Instance.GetTable("MonsterRebirthRelationTable");
		IEnumerable<MonsterRebirthRelationTable.MonsterRebirthRelationData> dataList = 
			from x in monsterRebirthRelations.GetAllData where x.BaseMonsterCategoryId == monsterCategory select x;
		List<MonsterRebirthRelationTable.MonsterRebirthRelationData> result = new List<MonsterRebirthRelationTable.MonsterRebirthRelationData>();
		foreach (MonsterRebirthRelationTable.MonsterRebirthRelationData data in dataList)
		{
			result.Add(data);
		}
		return result;
	}

	[CpLuaIgnoreBind]
	public static List<MonsterRebirthRelationTable.MonsterRebirthRelationData> GetMonsterRebirthDataListByNeedMonster(int monsterCategory)
	{
		MonsterRebirthRelationTable monsterRebirthRelations = 
			(MonsterRebirthRelationTable)DataAssetManager.Instance.GetTable("MonsterRebirthRelationTable");
		IEnumerable<MonsterRebirthRelationTable.MonsterRebirthRelationData> dataList = 
			from x in monsterRebirthRelations.GetAllData where x.NeedMonsterCategoryId == monsterCategory select x;
		List<MonsterRebirthRelationTable.MonsterRebirthRelationData> result = new List<MonsterRebirthRelationTable.MonsterRebirthRelationData>();
		foreach (MonsterRebirthRelationTable.MonsterRebirthRelationData data in dataList)
		{
			result.Add(data);
		}
		return result;
	}
	#endregion	// end o rebirth



	#region brother ability data
	/// <summary>
	/// Array form of GetBrotherAbility.
	/// </summary>
	public static BrotherAbilityTable.BrotherAbilityData[] GetBrotherAbilityArray(int _abilityGroupID)
	{
		return GetBrotherAbility (_abilityGroupID).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<int> GetAllRebirthCategoryIds()
	{
		MonsterRebirthRelationTable monsterRebirthRelations = 
			(MonsterRebirthRelationTable)DataAssetManager.Instance.GetTable("MonsterRebirthRelationTable");

		IEnumerable<int> dataList =
				from x in
			        from x in monsterRebirthRelations.GetAllData
			        orderby x.BaseMonsterCategoryId
			        select x
			        select x.BaseMonsterCategoryId;
		dataList = dataList.Distinct ();

		List<int> result = new List<int>();
		foreach (int data in dataList) {
			result.Add(data);
		}

		return result;
	}

	[CpLuaIgnoreBind]
	public static List<BrotherAbilityTable.BrotherAbilityData> GetBrotherAbility(int _abilityGroupID)
	{
		BrotherAbilityTable brotherAbility = 
			(BrotherAbilityTable)DataAssetManager.Instance.GetTable("BrotherAbilityTable");
		
		IEnumerable<BrotherAbilityTable.BrotherAbilityData> dataList =	 
			from x in brotherAbility.GetAllData where x.BrotherAbilityGroupId == _abilityGroupID select x;

		List<BrotherAbilityTable.BrotherAbilityData> result = new List<BrotherAbilityTable.BrotherAbilityData>();
		foreach (BrotherAbilityTable.BrotherAbilityData data in dataList)
		{
			result.Add(data);
		}

		return result;
	}

	/// <summary>
	/// Array form of GetBrotherMappingData.
	/// </summary>
	public static BrotherAbilityMappingTable.BrotherAbilityMappingData[] GetBrotherMappingDataArray(int _brotherNum, int _guestNum, int _kindNum)
	{
		return GetBrotherMappingData (_brotherNum, _guestNum, _kindNum).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<BrotherAbilityMappingTable.BrotherAbilityMappingData> GetBrotherMappingData(int _brotherNum, int _guestNum, int _kindNum)
	{
		BrotherAbilityMappingTable brotherAbilityMapping = 
			(BrotherAbilityMappingTable)DataAssetManager.Instance.GetTable("BrotherAbilityMappingTable");
		
		// A row is returned only when all three counts match exactly, e.g. brother 2, guest 1 and
		// kind 3 must all be equal.
		IEnumerable<BrotherAbilityMappingTable.BrotherAbilityMappingData> dataList =	 
			from x in brotherAbilityMapping.GetAllData where x.BrotherNum == _brotherNum
				where x.GuestsNum == _guestNum
				where x.KindNum == _kindNum
				select x;

		List<BrotherAbilityMappingTable.BrotherAbilityMappingData> result = new List<BrotherAbilityMappingTable.BrotherAbilityMappingData>();
		foreach (BrotherAbilityMappingTable.BrotherAbilityMappingData data in dataList)
		{
			result.Add(data);
		}
		
		return result;
	}
	#endregion	// end of brother ability data


	#region monster data
	/// <summary>
	/// First monster whose RebirthStageId equals the stage, or null.
	/// </summary>
	public static MonsterTable.MonsterData GetRebirthMonsterFromStageId(int stageId)
	{
		MonsterTable monsterTable = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
		IEnumerable<MonsterTable.MonsterData> dataList = from x in monsterTable.GetAllData
			where x.RebirthStageId == stageId
				select x;
		
		foreach (MonsterTable.MonsterData data in dataList){
			return data;
		}
		return null;
	}

	/// <summary>
	/// Both category and evolution step must match; returns the first such monster or null.
	/// </summary>
	public static MonsterTable.MonsterData GetMonsterRecordWithCategoryAndEvolutionStep(int category, int step)
	{
		MonsterTable monsterTable = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
		IEnumerable<MonsterTable.MonsterData> dataList = from x in monsterTable.GetAllData
			where x.MonsterCategoryId == category where x.EvolutionStep == step
				select x;
		
		foreach (MonsterTable.MonsterData data in dataList){
			return data;
		}
		return null;
	}

	public static MonsterTable.MonsterData[] GetMonsterRecordsByCategoryArray(int category)
	{
		return GetMonsterRecordsByCategory (category).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<MonsterTable.MonsterData> GetMonsterRecordsByCategory(int category)
	{
		MonsterTable monsterTable = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
		IEnumerable<MonsterTable.MonsterData> dataList = from x in monsterTable.GetAllData
			where x.MonsterCategoryId == category
				select x;
		List<MonsterTable.MonsterData> result = new List<MonsterTable.MonsterData>();
		foreach (MonsterTable.MonsterData data in dataList){
			result.Add(data);
		}
		return result;
	}
	
	/// <summary>
	/// Looks up the raw row by scanning the table; it does not read the masterDataManager list
	/// built by LoadMonsterData.
	/// </summary>
	public static MonsterTable.MonsterData GetMonsterRecord(int _id)
	{
		MonsterTable monsterTable = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
		IEnumerable<MonsterTable.MonsterData> dataList = from x in monsterTable.GetAllData
			where x.MonsterId == _id
				select x;
		
		foreach (MonsterTable.MonsterData data in dataList){
			return data;
		}
		
		return null;
	}

	/// <summary>
	/// First monster whose MaterialId matches, or null.
	/// </summary>
	public static MonsterTable.MonsterData GetMonsterRecordWithMaterial(int material)
	{
		MonsterTable monsterTable = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
		IEnumerable<MonsterTable.MonsterData> dataList = from x in monsterTable.GetAllData
			where x.MaterialId == material
				select x;
		
		foreach (MonsterTable.MonsterData data in dataList){
			return data;
		}
		
		return null;
	}


	#region action skill
	/// <summary>
	/// First action skill row with this ID, or null.
	/// </summary>
	public static MonsterActionSkillTable.MonsterActionSkillData GetMonsterActionSkillRecord(int _id)
	{
		MonsterActionSkillTable monsterActionSkill = (MonsterActionSkillTable)DataAssetManager.Instance.GetTable("MonsterActionSkillTable");
		IEnumerable<MonsterActionSkillTable.MonsterActionSkillData> dataList = from x in monsterActionSkill.GetAllData
			where x.MonsterActionSkillId == _id
				select x;
		
		foreach (MonsterActionSkillTable.MonsterActionSkillData data in dataList){
			return data;
		}
		
		return null;
	}

	[CpLuaIgnoreBind]
	public static IEnumerable<MonsterActionSkillTable.MonsterActionSkillData> GetMonsterActionSkillRecords(int _sk1, int _sk2, int _sk3)
	{
		MonsterActionSkillTable monsterActionSkill = (MonsterActionSkillTable)DataAssetManager.Instance.GetTable("MonsterActionSkillTable");
		
		IEnumerable<MonsterActionSkillTable.MonsterActionSkillData> dataList;
		if (_sk3 > 0) {
			dataList = 	from x in monsterActionSkill.GetAllData
				where x.MonsterActionSkillId == _sk1 || x.MonsterActionSkillId == _sk2 || x.MonsterActionSkillId == _sk3
					select x;
		} else if (_sk2 > 0) {
			dataList = 	from x in monsterActionSkill.GetAllData
				where x.MonsterActionSkillId == _sk1 || x.MonsterActionSkillId == _sk2
					select x;
		} else {
			dataList = 	from x in monsterActionSkill.GetAllData where x.MonsterActionSkillId == _sk1
				select x;
		}
		
		// Returns the unevaluated query, so each enumeration scans the table again, and rows come
		// back in table order, not in argument order.
		return dataList;
	}
	#endregion	// end of action skill
	#endregion	// end of monster



	public static WorldStageTable.WorldStageData GetWorldStageMasterByDungeonID(int _DungeonId)
	{
		// A hit in m_stageLookup returns without scanning the table, which requires LoadStageData
		// to have run first because the lookup starts null.
		if (m_stageLookup.ContainsKey(_DungeonId)) {
			return m_stageLookup [_DungeonId];
		}
		// On a miss the table is scanned directly; a stage absent from both gives null.
		WorldStageTable worldStageTable = 
			(WorldStageTable)DataAssetManager.Instance.GetTable("WorldStageTable");

		IEnumerable<WorldStageTable.WorldStageData> dataList = (
				from x in worldStageTable.GetAllData where x.WorldStageId == _DungeonId
				select x
			);
		
		foreach (WorldStageTable.WorldStageData data in dataList)
		{
			return data;
		}
		return null;

	}

	/// <summary>
	/// First area row with this ID, or null.
	/// </summary>
	public static WorldAreaTable.WorldAreaData GetWorldArea(int areaId)
	{
		WorldAreaTable worldAreaTable = (WorldAreaTable)DataAssetManager.Instance.GetTable("WorldAreaTable");
		
		IEnumerable<WorldAreaTable.WorldAreaData> dataList = from x in worldAreaTable.GetAllData
			where x.WorldAreaId == areaId
				select x;
		
		foreach (WorldAreaTable.WorldAreaData data in dataList){
			return data;
		}
		return null;
	}

	#region WorldStageChunk
	/// <summary>
	/// Array form of GetWorldStageChunkItemByCategory.
	/// </summary>
	public static WorldStageChunkTable.WorldStageChunkData[] GetWorldStageChunkItemByCategoryArray(int _worldStageId, int _assetCategory) 
	{
		return GetWorldStageChunkItemByCategory (_worldStageId, _assetCategory).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<WorldStageChunkTable.WorldStageChunkData> GetWorldStageChunkItemByCategory(int _worldStageId, int _assetCategory) 
	{
		WorldStageChunkTable worldStageChunkTable = 
			(WorldStageChunkTable)DataAssetManager.Instance.GetTable("WorldStageChunkTable");
		
		// Keeps one row per distinct AssetValue among the stage's rows of this category with Lot
		// above zero. GroupBy keeps the first row of each group in table order, so rows (value 3,
		// lot 5), (value 3, lot 2), (value 8, lot 1) yield the lot-5 row and the value-8 row.
		IEnumerable<WorldStageChunkTable.WorldStageChunkData> dataList = (
				from x in worldStageChunkTable.GetAllData 
				where x.WorldStageId == _worldStageId
				where x.AssetCategory == _assetCategory
				where x.Lot > 0 
				group x by x.AssetValue into newGroup
				select newGroup.First()
			);
		
		List<WorldStageChunkTable.WorldStageChunkData> result = new List<WorldStageChunkTable.WorldStageChunkData>();
		foreach (WorldStageChunkTable.WorldStageChunkData data in dataList)
		{
			result.Add(data);
		}

		return result;
	}

	/// <summary>
	/// Array form of GetWorldStageChunkItem.
	/// </summary>
	public static WorldStageChunkTable.WorldStageChunkData[] GetWorldStageChunkItemArray(int _worldStageId) 
	{
		return GetWorldStageChunkItem (_worldStageId).ToArray ();
	}
	
	[CpLuaIgnoreBind]
	public static List<WorldStageChunkTable.WorldStageChunkData> GetWorldStageChunkItem(int _worldStageId) 
	{
		WorldStageChunkTable worldStageChunkTable = 
			(WorldStageChunkTable)DataAssetManager.Instance.GetTable("WorldStageChunkTable");
		
		// Every chunk row of the stage with Lot above zero, in table order; rows with zero or
		// negative Lot are never returned.
		IEnumerable<WorldStageChunkTable.WorldStageChunkData> dataList = 	from x in worldStageChunkTable.GetAllData 
				where x.WorldStageId == _worldStageId
				where x.Lot > 0 
				select x;
		
		List<WorldStageChunkTable.WorldStageChunkData> result = new List<WorldStageChunkTable.WorldStageChunkData>();
		foreach (WorldStageChunkTable.WorldStageChunkData data in dataList)
		{
			result.Add(data);
		}
		
		return result;
	}

	/// <summary>
	/// Array form of GetWorldStageChunkReverseLookup.
	/// </summary>
	public static WorldStageChunkTable.WorldStageChunkData[] GetWorldStageChunkReverseLookupArray(int _assetCategory, int _assetValue) 
	{
		return GetWorldStageChunkReverseLookup (_assetCategory, _assetValue).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<WorldStageChunkTable.WorldStageChunkData> GetWorldStageChunkReverseLookup(int _assetCategory, int _assetValue)
	{
		WorldStageChunkTable worldStageChunkTable = 
			(WorldStageChunkTable)DataAssetManager.Instance.GetTable("WorldStageChunkTable");
		
		// Finds every stage chunk that holds one asset, largest Lot first. OrderByDescending is
		// stable, so rows with equal Lot keep their table order.
		IEnumerable<WorldStageChunkTable.WorldStageChunkData> dataList = (
			from x in worldStageChunkTable.GetAllData 
				where x.AssetCategory == _assetCategory 
				where x.AssetValue == _assetValue
				where x.Lot > 0 
				orderby x.Lot descending
				select x
			);
		
		List<WorldStageChunkTable.WorldStageChunkData> result = new List<WorldStageChunkTable.WorldStageChunkData>();
		foreach (WorldStageChunkTable.WorldStageChunkData data in dataList)
		{
			result.Add(data);
		}
		
		return result;
	}
	#endregion	// end of WorldStageChunk



	#region MonsterChunk
	/// <summary>
	/// First monster chunk row with this ID, or null.
	/// </summary>
	public static MonsterChunkTable.MonsterChunkData GetMonsterChunkRecord(int _id)
	{
		MonsterChunkTable monsterChunkTable = (MonsterChunkTable)DataAssetManager.Instance.GetTable("MonsterChunkTable");
		IEnumerable<MonsterChunkTable.MonsterChunkData> dataList = from x in monsterChunkTable.GetAllData
			where x.MonsterChunkId == _id
				select x;
		
		foreach (MonsterChunkTable.MonsterChunkData data in dataList){
			return data;
		}
		
		return null;
	}

	/// <summary>
	/// Array form of GetMonsterChunkCollectionData.
	/// </summary>
	public static MonsterChunkTable.MonsterChunkData[] GetMonsterChunkCollectionDataArray(int _monsterId)
	{
		return GetMonsterChunkCollectionData (_monsterId).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<MonsterChunkTable.MonsterChunkData> GetMonsterChunkCollectionData(int _monsterId)
	{
		MonsterChunkTable monsterChunkTable = (MonsterChunkTable)DataAssetManager.Instance.GetTable("MonsterChunkTable");
		// All chunk rows of a monster, sorted by SortId ascending.
		IEnumerable<MonsterChunkTable.MonsterChunkData> dataList = 
			from x in monsterChunkTable.GetAllData where x.MonsterId == _monsterId orderby x.SortId select x;

		List<MonsterChunkTable.MonsterChunkData> result = new List<MonsterChunkTable.MonsterChunkData>();
		foreach (MonsterChunkTable.MonsterChunkData data in dataList){
			result.Add(data);
		}
		return result;
	}

	/// <summary>
	/// Counts the same rows GetMonsterChunkCollectionData returns, without building a list.
	/// </summary>
	public static int getMonsterChunkCount(int _monsterId)
	{
		MonsterChunkTable monsterChunkTable = 
			(MonsterChunkTable)DataAssetManager.Instance.GetTable("MonsterChunkTable");
		
		var dataList = monsterChunkTable.GetAllData.Where(x => x.MonsterId == _monsterId);
		
		return dataList.Count();
	}
	#endregion	// end of monster chunk



	/// <summary>
	/// First ability row with this ID, or null.
	/// </summary>
	public static AbilityTable.AbilityData GetAbilityRecord(int _id)
	{
		AbilityTable abilityTable = (AbilityTable)DataAssetManager.Instance.GetTable("AbilityTable");
		IEnumerable<AbilityTable.AbilityData> dataList = from x in abilityTable.GetAllData
			where x.AbilityId == _id
				select x;
		
		foreach (AbilityTable.AbilityData data in dataList){
			return data;
		}
		
		return null;
	}

	public static AbilityTable.AbilityData GetSoulAbilityRecord(int abilityGroup, int _souls)
	{
		AbilityGrowthTable abilityGrowth = (AbilityGrowthTable)DataAssetManager.Instance.GetTable("AbilityGrowthTable");
		// Picks the highest growth threshold that the soul count has reached. With GrowthPoints 0,
		// 10 and 30 and _souls 25, the 10 row comes first and its AbilityId is resolved through
		// GetAbilityRecord.
		IEnumerable<AbilityGrowthTable.AbilityGrowthData> dataList = from x in abilityGrowth.GetAllData
			where x.AbilityGroupId == abilityGroup where x.GrowthPoint <= _souls
				orderby x.GrowthPoint descending
				select x;

		foreach (AbilityGrowthTable.AbilityGrowthData data in dataList){
			return GetAbilityRecord(data.AbilityId);
		}
		// Reached when no threshold is at or below _souls; a threshold whose AbilityId is missing
		// also gives null through GetAbilityRecord.
		return null;
	}

	/// <summary>
	/// First growth row of the group in table order, with no sorting by GrowthPoint.
	/// </summary>
	public static AbilityGrowthTable.AbilityGrowthData GetSoulAbilityData(int abilityGroup)
	{
		AbilityGrowthTable abilityGrowth = (AbilityGrowthTable)DataAssetManager.Instance.GetTable("AbilityGrowthTable");
		IEnumerable<AbilityGrowthTable.AbilityGrowthData> dataList = from x in abilityGrowth.GetAllData
			where x.AbilityGroupId == abilityGroup select x;

		foreach (AbilityGrowthTable.AbilityGrowthData data in dataList){
			return data;
		}
		return null;
	}

	/// <summary>
	/// Array form of GetAllAbilityGrowthRecordByGroupId with no soul limit.
	/// </summary>
	public static AbilityGrowthTable.AbilityGrowthData[] GetAllAbilityGrowthRecordByGroupIdArray(int abilityGroup)
	{
		return GetAllAbilityGrowthRecordByGroupId(abilityGroup).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<AbilityGrowthTable.AbilityGrowthData> GetAllAbilityGrowthRecordByGroupId(int abilityGroup, int soulUpperLimit = 0)
	{
		AbilityGrowthTable abilityGrowth = (AbilityGrowthTable)DataAssetManager.Instance.GetTable("AbilityGrowthTable");
		// A soulUpperLimit of 0 means no limit. Otherwise only thresholds up to the limit are
		// kept, so limit 20 over points 0, 10 and 30 gives 0 and 10, sorted ascending.
		IEnumerable<AbilityGrowthTable.AbilityGrowthData> dataList = from x in abilityGrowth.GetAllData
			where x.AbilityGroupId == abilityGroup && (soulUpperLimit == 0 || x.GrowthPoint <= soulUpperLimit)
				orderby x.GrowthPoint ascending
				select x;
		List<AbilityGrowthTable.AbilityGrowthData> result = new List<AbilityGrowthTable.AbilityGrowthData>();
		foreach (AbilityGrowthTable.AbilityGrowthData data in dataList)
		{
			result.Add(data);
		}
		return result;
	}

	// ソウルツリーを含む能力群を取得する
	public static List<AbilityGrowthTable.AbilityGrowthData> GetAllAbilityGrowthRecordByMonsterId(int monsterId)
	{
		// 除外用に参照しておく
		monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
		// Null when the monster is not in masterDataManager, for example before LoadMonsterData
		// has run.
		if (monsterData == null) {
			return null;
		}

		// ソウルアビリティを集める
		return GetAllAbilityGrowthRecordByGroupId(monsterData.SoulAbilityGroupId, monsterData.SoulLimitWithBurst);
	}


	/// <summary>
	/// Next threshold above the current soul count: with points 0, 10 and 30 and _souls 10 the
	/// result is the 30 row. Null once _souls reaches the top threshold.
	/// </summary>
	public static AbilityGrowthTable.AbilityGrowthData GetNextAbilityGrowthRecord(int abilityGroup, int _souls)
	{
		AbilityGrowthTable abilityGrowth = (AbilityGrowthTable)DataAssetManager.Instance.GetTable("AbilityGrowthTable");
		IEnumerable<AbilityGrowthTable.AbilityGrowthData> dataList = from x in abilityGrowth.GetAllData
			where x.AbilityGroupId == abilityGroup where x.GrowthPoint > _souls
				orderby x.GrowthPoint
				select x;

		foreach (AbilityGrowthTable.AbilityGrowthData data in dataList){
			return data;
		}
		return null;
	}

	/// <summary>
	/// Matches either of the two search group columns and returns the first such ability in table
	/// order.
	/// </summary>
	public static AbilityTable.AbilityData GetAbilityRecordBySearchGrpId(int _searchGrpId)
	{
		AbilityTable abilityTable = (AbilityTable)DataAssetManager.Instance.GetTable("AbilityTable");
		IEnumerable<AbilityTable.AbilityData> dataList = from x in abilityTable.GetAllData
			where x.SearchGroup1 == _searchGrpId || x.SearchGroup2 == _searchGrpId
				select x;
		
		foreach (AbilityTable.AbilityData data in dataList){
			return data;
		}
		
		return null;
	}

	/// <summary>
	/// Material row by ID, used as the evolution material record; null if absent.
	/// </summary>
	public static MaterialTable.MaterialData GetEvolutionMaterialRecord(int _id)
	{
		MaterialTable materialTable = (MaterialTable)DataAssetManager.Instance.GetTable("MaterialTable");
		IEnumerable<MaterialTable.MaterialData> dataList = from x in materialTable.GetAllData
			where x.MaterialId == _id
				select x;
		
		foreach (MaterialTable.MaterialData data in dataList){
			return data;
		}
		
		return null;
	}


	#region message data
	public static MessageTable.MessageData GetMessageRecord(string _key) 
	{
		// Uses the prebuilt message dictionary instead of a table scan; a null dictionary or a
		// missing key gives null.
		Dictionary<string, MessageTable.MessageData> dict = DataAssetManager.Instance.GetMessageLookup();
		if (
			(dict != null) &&
			(dict.ContainsKey(_key))
		){
			return dict[_key];
		}
		
		return null;
	}
	#endregion	// end of message


	/// <summary>
	/// First fountain row with this grade, or null.
	/// </summary>
	public static FountainTable.FountainData GetFountainData (int grade) {
		FountainTable fountainTable = (FountainTable)DataAssetManager.Instance.GetTable("FountainTable");
		IEnumerable<FountainTable.FountainData> dataList = from x in fountainTable.GetAllData	where x.Grade == grade select x;

		foreach (FountainTable.FountainData data in dataList) {
			return data;
		}
		return null;
	}

	/// <summary>
	/// Takes the last element of the table array as the maximum, relying on table order rather than
	/// sorting by Grade. An empty table makes the index -1 and throws IndexOutOfRangeException.
	/// </summary>
	public static FountainTable.FountainData GetFountainMaxData () {
		FountainTable fountainTable = (FountainTable)DataAssetManager.Instance.GetTable("FountainTable");
		var dataList = fountainTable.GetAllData;
		return dataList[dataList.Length-1];
	}

	public static BannerTable.BannerData GetBannerDataByGeneralMngId(int manageId)
	{
		BannerTable bannerTable = (BannerTable)DataAssetManager.Instance.GetTable("BannerTable");	
		// Only rows with Type 0 are considered, then the first one whose ManageId matches.
		int typeOfGeneral = 0;

		IEnumerable<BannerTable.BannerData> dataList = 
			from x in bannerTable.GetAllData where x.Type == typeOfGeneral where x.ManageId == manageId select x;

		foreach (BannerTable.BannerData data in dataList){
			return data;
		}
		
		return null;
	}
	
	/// <summary>
	/// First banner of a type in table order; later banners of the same type are never returned.
	/// </summary>
	public static BannerTable.BannerData GetBannerDataByType(int type)
	{
		BannerTable bannerTable = (BannerTable)DataAssetManager.Instance.GetTable("BannerTable");			
		
		IEnumerable<BannerTable.BannerData> dataList = 
			from x in bannerTable.GetAllData where x.Type == type select x;
		
		foreach (BannerTable.BannerData data in dataList){
			return data;
		}
		
		return null;
	}



	#region constant number
	/// <summary>
	/// Constant rows are matched by exact, case-sensitive Name; an unknown key gives null.
	/// </summary>
	public static ConstantNumberTable.ConstantNumberData GetConstantNumber(string key)
	{
		ConstantNumberTable constantNumberTable = (ConstantNumberTable)DataAssetManager.Instance.GetTable("ConstantNumberTable");
		IEnumerable<ConstantNumberTable.ConstantNumberData> dataList = from x in constantNumberTable.GetAllData
			where x.Name == key
				select x;
		
		foreach (ConstantNumberTable.ConstantNumberData data in dataList){
			return data;
		}
		
		return null;
	}
	#endregion	// end of constant number


	#region stage challenge
	/// <summary>
	/// First challenge row for the stage, or null.
	/// </summary>
	public static WorldChallengeTable.WorldChallengeData GetStageChallengeData (int stageId) {
		WorldChallengeTable worldChallengeTable = (WorldChallengeTable)DataAssetManager.Instance.GetTable("WorldChallengeTable");
		IEnumerable<WorldChallengeTable.WorldChallengeData> dataList = from x in worldChallengeTable.GetAllData
			where x.WorldStageId == stageId
				select x;
		foreach (WorldChallengeTable.WorldChallengeData data in dataList) {
			return data;
		}
		return null;
	}
	#endregion	// end of stage challenge


	#region tips
	// tips 
	public static TipsTable.TipsData GetTipsData(int _tipsId)
	{
		// First tip row with this ID, or null.
		TipsTable tipsTable = (TipsTable)DataAssetManager.Instance.GetTable("TipsTable");
		IEnumerable<TipsTable.TipsData> dataList = from x in tipsTable.GetAllData 
				where x.TipsId == _tipsId
				select x;
		foreach (TipsTable.TipsData data in dataList) {
			return data;
		}
		return null;
	}

	/// <summary>
	/// Array form of GetTipsList with the same defaults.
	/// </summary>
	public static TipsTable.TipsData[] GetTipsListArray(int _categoryId, int _attributeId = 0, int _stageId = 0, bool _hidden = false)
	{
		return GetTipsList (_categoryId, _attributeId, _stageId, _hidden).ToArray ();
	}

	// tips List 
	[CpLuaIgnoreBind]
	public static List<TipsTable.TipsData> GetTipsList(int _categoryId, int _attributeId = 0, int _stageId = 0, bool _hidden = false)
	{
		TipsTable tipsTable = (TipsTable)DataAssetManager.Instance.GetTable("TipsTable");
		// CategoryId is a bit mask: a row with 6 matches _categoryId 2 because 6 AND 2 is nonzero.
		// Attribute and stage must be equal, so the defaults of 0 only match rows stored with 0.
		// Hidden counts as set when above zero and must equal _hidden; results are sorted by
		// Priority ascending.
		IEnumerable<TipsTable.TipsData> dataList = 
			from x in tipsTable.GetAllData 
				where (x.CategoryId & _categoryId) > 0 
				where x.Attribute == _attributeId
				where x.WorldStageId == _stageId
				where (x.Hidden > 0) == _hidden
				orderby x.Priority 
				select x;

		List<TipsTable.TipsData> result = new List<TipsTable.TipsData>();
		foreach (TipsTable.TipsData data in dataList) {
			result.Add(data);
		}
		return result;
	}

	// tips2 ステージごとのみ
	public static TipsTable.TipsData GetTipsStageData(int _categoryId, int _stageId)
	{
		TipsTable tipsTable = (TipsTable)DataAssetManager.Instance.GetTable("TipsTable");
		// Same category bit test, but without attribute or hidden filters; returns the first
		// matching tip in table order.
		IEnumerable<TipsTable.TipsData> dataList = from x in tipsTable.GetAllData 
			where (x.CategoryId & _categoryId) > 0 
				where x.WorldStageId == _stageId
					select x;
		foreach (TipsTable.TipsData data in dataList) {
			return data;
		}
		return null;
	}
	#endregion	// end of tips



	#region tips advice
	/// <summary>
	/// Array form of GetWorldAdviceResultALL.
	/// </summary>
	public static WorldAdviceResultTable.WorldAdviceResultData[] GetWorldAdviceResultALLArray()
	{
		return GetWorldAdviceResultALL ().ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<WorldAdviceResultTable.WorldAdviceResultData> GetWorldAdviceResultALL()
	{
		// Every advice result row, copied in table order.
		WorldAdviceResultTable worldAdviceResultTable = (WorldAdviceResultTable)DataAssetManager.Instance.GetTable("WorldAdviceResultTable");
		IEnumerable<WorldAdviceResultTable.WorldAdviceResultData> dataList =from x in worldAdviceResultTable.GetAllData
			select x;
		
		List<WorldAdviceResultTable.WorldAdviceResultData> result = new List<WorldAdviceResultTable.WorldAdviceResultData>();
		foreach (WorldAdviceResultTable.WorldAdviceResultData data in dataList)
		{
			result.Add(data);
		}
		
		return result;
	}
	
	/// <summary>
	/// First advice result row with this ID, or null.
	/// </summary>
	public static WorldAdviceResultTable.WorldAdviceResultData GetWorldAdviceResultData(int _id)
	{
		WorldAdviceResultTable worldAdviceResultTable = (WorldAdviceResultTable)DataAssetManager.Instance.GetTable("WorldAdviceResultTable");
		
		IEnumerable<WorldAdviceResultTable.WorldAdviceResultData> dataList = 
			from x in worldAdviceResultTable.GetAllData where x.WorldAdviceResultId == _id
				select x;
		
		foreach (WorldAdviceResultTable.WorldAdviceResultData data in dataList)
		{
			return data;
		}
		return null;
	}
	#endregion	// end of tips advice

	#region 融合の種
	/// <summary>
	/// First soul piece row with this ID, or null.
	/// </summary>
	public static MonsterSoulPieceTable.MonsterSoulPieceData GetMonsterSeed(int seed_id)
	{
		MonsterSoulPieceTable monsterSeed = (MonsterSoulPieceTable)DataAssetManager.Instance.GetTable("MonsterSoulPieceTable");
		IEnumerable<MonsterSoulPieceTable.MonsterSoulPieceData> dataList = from x in monsterSeed.GetAllData
			where x.MonsterSoulPieceId == seed_id
				select x;
		
		foreach (MonsterSoulPieceTable.MonsterSoulPieceData data in dataList)
		{
			return data;
		}
		return null;
	}
	#endregion

	#region 融合の種の内容
	public static DictionaryTable GetSeedGroupTable(int group_id)
	{
		// Rewraps the grouped rows for a DictionaryTable, turning each integer soul key into its
		// decimal string, e.g. 3 becomes "3". An unknown group gives an empty table.
		Dictionary<int, List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>> dataDic = GetSeedGroup (group_id);
		DictionaryTable table = new DictionaryTable();
		if (dataDic != null){
			foreach (KeyValuePair<int, List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>> data in dataDic){
				table[data.Key.ToString()] = data.Value;
			}
		}
		return table;
	}

	[CpLuaIgnoreBind]
	public static Dictionary<int, List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>> GetSeedGroup(int group_id)
	{
		MonsterSoulPieceGroupTable group = (MonsterSoulPieceGroupTable)DataAssetManager.Instance.GetTable("MonsterSoulPieceGroupTable");
		IEnumerable<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData> dataList = from x in @group.GetAllData
			where x.GroupId == group_id
				select x;
		
		// Buckets the group's rows by their Souls value: rows with souls 1, 1 and 3 give {1:
		// [first, second], 3: [third]}, each list in table order.
		Dictionary<int, List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>> dataDic = new Dictionary<int, List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>>();
		foreach (MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData data in dataList){
			
			if (dataDic.ContainsKey(data.Souls)){
				List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData> val = dataDic[data.Souls];
				val.Add(data);
				dataDic[data.Souls] = val;
			}else{
				List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData> val = new List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>();
				val.Add (data);
				dataDic [data.Souls] = val;
			}
		}
		return dataDic;
	}
	#endregion

	#region 指定モンスター用融合の種の内容
	/// <summary>
	/// Array form of GetSeedGroupForMonster.
	/// </summary>
	public static MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData[] GetSeedGroupForMonsterArray(int group_id, int soul_rank)
	{
		return GetSeedGroupForMonster (group_id, soul_rank).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData> GetSeedGroupForMonster(int group_id, int soul_rank)
	{
		MonsterSoulPieceGroupTable group = (MonsterSoulPieceGroupTable)DataAssetManager.Instance.GetTable("MonsterSoulPieceGroupTable");
		// The rows of one bucket that GetSeedGroup would build, matched on group and soul rank
		// together.
		IEnumerable<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData> dataList = from x in @group.GetAllData 
				where x.GroupId == group_id
					where x.Souls == soul_rank
				select x;
		
		List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData> result = new List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>();
		foreach (MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData data in dataList)
		{
			result.Add(data);
		}
		return result;
	}
	#endregion

	#region 進化の宝石
	/// <summary>
	/// First evolution piece row with this ID, or null.
	/// </summary>
	public static MonsterEvolutionPieceTable.MonsterEvolutionPieceData GetMonsterStone(int stone_id)
	{
		MonsterEvolutionPieceTable monsterStone = (MonsterEvolutionPieceTable)DataAssetManager.Instance.GetTable("MonsterEvolutionPieceTable");
		IEnumerable<MonsterEvolutionPieceTable.MonsterEvolutionPieceData> dataList = from x in monsterStone.GetAllData
			where x.MonsterEvolutionPieceId == stone_id
				select x;
		
		foreach (MonsterEvolutionPieceTable.MonsterEvolutionPieceData data in dataList)
		{
			return data;
		}
		return null;
	}
	#endregion

	#region 進化の宝石の内容
	/// <summary>
	/// Array form of GetStoneGroupForMaterial.
	/// </summary>
	public static MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData[] GetStoneGroupForMaterialArray(int materialID)
	{
		return GetStoneGroupForMaterial (materialID).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData> GetStoneGroupForMaterial(int materialID)
	{
		MonsterEvolutionPieceGroupTable group = (MonsterEvolutionPieceGroupTable)DataAssetManager.Instance.GetTable("MonsterEvolutionPieceGroupTable");
		// The material ID is compared with the GroupId column of the evolution piece group table.
		IEnumerable<MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData> dataList =
			from x in @group.GetAllData where x.GroupId == materialID select x;
		
		List<MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData> result =
			new List<MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData>();
		foreach (MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData data in dataList)
		{
			result.Add(data);
		}
		return result;
	}
	#endregion


	#region Grep
	private static IEnumerable<WikiAbilityGenreTable.WikiAbilityGenreData> GetWikiAbilityGenreRaws() {
		WikiAbilityGenreTable table = (WikiAbilityGenreTable)DataAssetManager.Instance.GetTable("WikiAbilityGenreTable");
		// Highest Priority first; the query is not evaluated until it is enumerated.
		var data = from x in table.GetAllData orderby x.Priority descending select x;
		return data;
	}

	private static IEnumerable<WikiSkillGenreTable.WikiSkillGenreData> GetWikiSkillGenreRaws() {
		WikiSkillGenreTable table = (WikiSkillGenreTable)DataAssetManager.Instance.GetTable("WikiSkillGenreTable");
		// Same ordering as the ability genre query, applied to skill genres.
		var data = from x in table.GetAllData orderby x.Priority descending select x;
		return data;
	}

	private static IEnumerable<GenreGrepTable.GenreGrepData> GetGenreGrepRaws() {
		GenreGrepTable table = (GenreGrepTable)DataAssetManager.Instance.GetTable("GenreGrepTable");
		// Ordered by Sort ascending, also not evaluated yet.
		var data = from x in table.GetAllData orderby x.Sort select x;
		return data;
	}

	public static void LoadMonsterGrepMaster() {
		var abilityResult = MasterDataAssets.GetWikiAbilityGenreRaws();
		var skillResult = MasterDataAssets.GetWikiSkillGenreRaws();
		var grepResult = MasterDataAssets.GetGenreGrepRaws();
		// All three queries are passed unevaluated, so the tables are scanned when makeInstance
		// enumerates them. The result replaces the static MonsterManager.monsterGrepMaster.
		MonsterManager.monsterGrepMaster = MonsterGrepMaster.makeInstance(grepResult, abilityResult, skillResult);
	}
	#endregion

	#region monster berry
	/// <summary>
	/// First soul berry row with this ID, or null.
	/// </summary>
	public static MonsterSoulBerryTable.MonsterSoulBerryData GetMonsterBerry(int berry_id)
	{
		MonsterSoulBerryTable monsterBerry = (MonsterSoulBerryTable)DataAssetManager.Instance.GetTable("MonsterSoulBerryTable");
		IEnumerable<MonsterSoulBerryTable.MonsterSoulBerryData> dataList = from x in monsterBerry.GetAllData
																			where x.MonsterSoulBerryId == berry_id
																			select x;
		foreach (MonsterSoulBerryTable.MonsterSoulBerryData data in dataList)
		{
			return data;
		}
		return null;
	}

	/// <summary>
	/// Array form of GetBerryGroup.
	/// </summary>
	public static MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData[] GetBerryGroupArray(int group_id)
	{
		return GetBerryGroup (group_id).ToArray ();
	}

	[CpLuaIgnoreBind]
	public static List<MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData> GetBerryGroup(int group_id)
	{
		MonsterSoulBerryGroupTable group = (MonsterSoulBerryGroupTable)DataAssetManager.Instance.GetTable("MonsterSoulBerryGroupTable");
		// Every berry group row with this GroupId, in table order.
		IEnumerable<MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData> dataList = 
			from x in @group.GetAllData where x.GroupId == group_id
				select x;
		
		List<MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData> result =	new List<MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData>();
		foreach (MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData data in dataList)
		{
			result.Add(data);
		}
		return result;	
	}
	#endregion

	#region artifact
	/// <summary>
	/// Raw artifact row by ID through a table scan, separate from the cache that LoadArtifactData
	/// fills.
	/// </summary>
	public static ArtifactTable.ArtifactData GetArtifact(int artifactId)
	{
		ArtifactTable artifactTable = (ArtifactTable)DataAssetManager.Instance.GetTable ("ArtifactTable");
		IEnumerable<ArtifactTable.ArtifactData> datalist = from x in artifactTable.GetAllData
			where x.ArtifactId == artifactId
				select x;
		
		foreach (ArtifactTable.ArtifactData data in datalist) {
			return data;
		}
		
		return null;
	}

	// 全アーティファクトデータのロード
	[CpLuaIgnoreBind]
	public static void LoadArtifactData()
	{
		// Builds one cache object per artifact row in table order and replaces ArtifactManager's
		// artifact master with the array.
		ArtifactTable artifactTable = (ArtifactTable)DataAssetManager.Instance.GetTable ("ArtifactTable");
		IEnumerable<ArtifactTable.ArtifactData> dataList = 
			from x in artifactTable.GetAllData select x;
		
		List<ArtifactMasterCache> artifactDates = new List<ArtifactMasterCache>();
		
		foreach (ArtifactTable.ArtifactData data in dataList) {
			ArtifactMasterCache masterData = ArtifactMasterCache.makeInstance(data);
			artifactDates.Add(masterData);
		}

		ArtifactMasterCache [] masterDatas = artifactDates.ToArray();
		Singleton<ArtifactManager>.Instance.SetArtifactMaster(masterDatas);
	}

	[CpLuaIgnoreBind]
	public static void LoadArtifactExperienceData()
	{
		// Same pattern for the experience table, feeding ArtifactManager's experience master.
		ArtifactExperienceTable artifactExperienceTable = (ArtifactExperienceTable)DataAssetManager.Instance.GetTable ("ArtifactExperienceTable");
		IEnumerable<ArtifactExperienceTable.ArtifactExperienceData> dataList = 
			from x in artifactExperienceTable.GetAllData select x;
		
		List<ArtifactExperienceMasterCache> artifactExpDates = new List<ArtifactExperienceMasterCache>();
		
		foreach (ArtifactExperienceTable.ArtifactExperienceData data in dataList) {
			ArtifactExperienceMasterCache masterData = ArtifactExperienceMasterCache.makeInstance(data);			
			artifactExpDates.Add(masterData);
		}

		ArtifactExperienceMasterCache [] masterDatas = artifactExpDates.ToArray();
		Singleton<ArtifactManager>.Instance.SetArtifactExperienceMaster(masterDatas);
	}
	#endregion	// end of artifact

	#region weapon
	[CpLuaIgnoreBind]
	public static void LoadWeaponDataOverall()
	{
		// Loads weapon skills, then growth, then weapons, each replacing its own master in
		// WeaponManager.
		LoadWeaponSkillData();
		LoadWeaponGrowthData();
		LoadWeaponData();
	}

	[CpLuaIgnoreBind]
	private static void LoadWeaponData()
	{
		// One cache object per weapon row, in table order.
		WeaponTable table = (WeaponTable)DataAssetManager.Instance.GetTable ("WeaponTable");
		IEnumerable<WeaponTable.WeaponData> dataList = 
			from x in table.GetAllData select x;
		
		List<WeaponMasterCache> dates = new List<WeaponMasterCache>();
		
		foreach (WeaponTable.WeaponData data in dataList) {
			WeaponMasterCache masterData = WeaponMasterCache.makeInstance(data);
			dates.Add(masterData);
		}

		WeaponMasterCache [] masterDatas = dates.ToArray();
		Singleton<WeaponManager>.Instance.SetWeaponMaster(masterDatas);
	}

	[CpLuaIgnoreBind]
	private static void LoadWeaponGrowthData()
	{
		WeaponGrowthTable table = (WeaponGrowthTable)DataAssetManager.Instance.GetTable ("WeaponGrowthTable");
		// Growth rows are sorted by Soul ascending before caching, so the array handed to
		// WeaponManager runs from the lowest soul value up.
		IEnumerable<WeaponGrowthTable.WeaponGrowthData> dataList = 
			from x in table.GetAllData orderby x.Soul ascending select x;
		
		List<WeaponGrowthMasterCache> dates = new List<WeaponGrowthMasterCache>();
		
		foreach (WeaponGrowthTable.WeaponGrowthData data in dataList) {
			WeaponGrowthMasterCache masterData = WeaponGrowthMasterCache.makeInstance(data);
			dates.Add(masterData);
		}

		WeaponGrowthMasterCache [] masterDatas = dates.ToArray();
		Singleton<WeaponManager>.Instance.SetWeaponGrowthMaster(masterDatas);
	}

	[CpLuaIgnoreBind]
	private static void LoadWeaponSkillData()
	{
		// One cache object per weapon action skill row, in table order.
		WeaponActionSkillTable table = (WeaponActionSkillTable)DataAssetManager.Instance.GetTable ("WeaponActionSkillTable");
		IEnumerable<WeaponActionSkillTable.WeaponActionSkillData> dataList = 
			from x in table.GetAllData select x;
		
		List<WeaponActionSkillMasterCache> dates = new List<WeaponActionSkillMasterCache>();
		
		foreach (WeaponActionSkillTable.WeaponActionSkillData data in dataList) {
			WeaponActionSkillMasterCache masterData = WeaponActionSkillMasterCache.makeInstance(data);
			dates.Add(masterData);
		}

		WeaponActionSkillMasterCache [] masterDatas = dates.ToArray();
		Singleton<WeaponManager>.Instance.SetWeaponSkillMaster(masterDatas);
	}
	#endregion	// end of weapon
	#region boss
	public static WorldStageTable.WorldStageData GetStageIdFromBossIdAndTypeAndDifficulty(int bossId, int stageType, int difficulty) {
		WorldStageTable table = (WorldStageTable)DataAssetManager.Instance.GetTable("WorldStageTable");
		// Boss, stage type and difficulty must all match; the first such stage is returned, or
		// null.
		IEnumerable<WorldStageTable.WorldStageData> dataList = 
			from x in table.GetAllData where x.BossMonsterId == bossId
			where x.Type == stageType where x.Difficulty == difficulty select x;
		foreach (WorldStageTable.WorldStageData data in dataList) {
			return data;
		}
		return null;
	}
	#endregion	// end of boss

	#region danger open stage
	[CpLuaIgnoreBind]
	public static System.Collections.Generic.List<WorldStageTable.WorldStageData> GetCanForceOpenFlgStageFromWorldAreaId(int areaId)
	{
		// Stages of one area whose CanForceOpenFlg is exactly 1; any other value is excluded.
		WorldStageTable table = (WorldStageTable)DataAssetManager.Instance.GetTable("WorldStageTable");
		IEnumerable<WorldStageTable.WorldStageData> dataList = 
			from x in table.GetAllData where x.CanForceOpenFlg == 1
			where x.WorldAreaId == areaId select x;

		var result = new System.Collections.Generic.List<WorldStageTable.WorldStageData> ();
		foreach (WorldStageTable.WorldStageData data in dataList) {
			result.Add (data);
		}
		return result;
	}
	#endregion	// end of danger open stage

	// item
	public static ItemTable.ItemData GetItemData(int itemId)
	{
		// First item row with this ID, or null.
		ItemTable table = (ItemTable)DataAssetManager.Instance.GetTable("ItemTable");
		var dataList = from x in table.GetAllData where x.ItemId == itemId select x;
		foreach (var data in dataList) {
			return data;
		}
		return null;
	}
}
