/// <summary>
/// Exposes the static lookups of MasterDataAssets to Lua as a library of functions, along with two
/// entry points that add or fetch the component on a GameObject. OpenLib registers every wrapper
/// into one table whose __index points back at that table, and leaves the table on the Lua stack as
/// its single result. Each wrapper follows the same order: read its arguments from stack slots 1,
/// 2, 3 and so on, clear the stack with SetTop(0), call the matching MasterDataAssets method, then
/// push at most one value and return that count. Single records go through
/// CpLuaStackControl.PushInstance with a type-name string, and collections go through PushArray.
/// Most collection wrappers push nil when the lookup returns null.
/// </summary>
public sealed class LuaBind_MasterDataAssets : SELLEVIK.Zenbevan.Script.ICpLuaModule
{
	/// <summary>
	/// Matches the type-name string that __New and __GetComponent pass to PushInstance, so changing
	/// one without the others makes them differ.
	/// </summary>
	public string Name
	{
		get
		{
			return "MasterDataAssets";
		}
	}

	/// <summary>
	/// The C# type this module wraps: the wrappers below call its static methods, and __New and
	/// __GetComponent use it as the component type.
	/// </summary>
	public System.Type OriginalType
	{
		get
		{
			return typeof(MasterDataAssets);
		}
	}

	/// <summary>
	/// Builds the library table for Lua and returns 1 because exactly one value, the table, is left
	/// on the stack for the caller.
	/// </summary>
	public int OpenLib(UniLua.ILuaState lua)
	{
		// Pairs each Lua-visible name with its static wrapper, and scripts call the Lua name, so
		// renaming an entry breaks scripts even if the C# method stays the same. "New" and
		// "GetComponent" map to __New and __GetComponent, and getMonsterChunkCount keeps its
		// lower-case first letter on both sides.
		UniLua.NameFuncPair[] l =
		{
			new UniLua.NameFuncPair("GetTitleById", GetTitleById),
			new UniLua.NameFuncPair("GetFrameById", GetFrameById),
			new UniLua.NameFuncPair("GetAllFrames", GetAllFrames),
			new UniLua.NameFuncPair("GetFrameConditionById", GetFrameConditionById),
			new UniLua.NameFuncPair("GetAllFrameConditionByFrame", GetAllFrameConditionByFrame),
			new UniLua.NameFuncPair("GetMonsterRebirthDataListArray", GetMonsterRebirthDataListArray),
			new UniLua.NameFuncPair("GetBrotherAbilityArray", GetBrotherAbilityArray),
			new UniLua.NameFuncPair("GetBrotherMappingDataArray", GetBrotherMappingDataArray),
			new UniLua.NameFuncPair("GetRebirthMonsterFromStageId", GetRebirthMonsterFromStageId),
			new UniLua.NameFuncPair("GetMonsterRecordWithCategoryAndEvolutionStep", GetMonsterRecordWithCategoryAndEvolutionStep),
			new UniLua.NameFuncPair("GetMonsterRecordsByCategoryArray", GetMonsterRecordsByCategoryArray),
			new UniLua.NameFuncPair("GetMonsterRecord", GetMonsterRecord),
			new UniLua.NameFuncPair("GetMonsterRecordWithMaterial", GetMonsterRecordWithMaterial),
			new UniLua.NameFuncPair("GetMonsterActionSkillRecord", GetMonsterActionSkillRecord),
			new UniLua.NameFuncPair("GetWorldStageMasterByDungeonID", GetWorldStageMasterByDungeonID),
			new UniLua.NameFuncPair("GetWorldArea", GetWorldArea),
			new UniLua.NameFuncPair("GetWorldStageChunkItemByCategoryArray", GetWorldStageChunkItemByCategoryArray),
			new UniLua.NameFuncPair("GetWorldStageChunkItemArray", GetWorldStageChunkItemArray),
			new UniLua.NameFuncPair("GetWorldStageChunkReverseLookupArray", GetWorldStageChunkReverseLookupArray),
			new UniLua.NameFuncPair("GetMonsterChunkRecord", GetMonsterChunkRecord),
			new UniLua.NameFuncPair("GetMonsterChunkCollectionDataArray", GetMonsterChunkCollectionDataArray),
			new UniLua.NameFuncPair("getMonsterChunkCount", getMonsterChunkCount),
			new UniLua.NameFuncPair("GetAbilityRecord", GetAbilityRecord),
			new UniLua.NameFuncPair("GetSoulAbilityRecord", GetSoulAbilityRecord),
			new UniLua.NameFuncPair("GetSoulAbilityData", GetSoulAbilityData),
			new UniLua.NameFuncPair("GetAllAbilityGrowthRecordByGroupIdArray", GetAllAbilityGrowthRecordByGroupIdArray),
			new UniLua.NameFuncPair("GetAllAbilityGrowthRecordByMonsterId", GetAllAbilityGrowthRecordByMonsterId),
			new UniLua.NameFuncPair("GetNextAbilityGrowthRecord", GetNextAbilityGrowthRecord),
			new UniLua.NameFuncPair("GetAbilityRecordBySearchGrpId", GetAbilityRecordBySearchGrpId),
			new UniLua.NameFuncPair("GetEvolutionMaterialRecord", GetEvolutionMaterialRecord),
			new UniLua.NameFuncPair("GetMessageRecord", GetMessageRecord),
			new UniLua.NameFuncPair("GetFountainData", GetFountainData),
			new UniLua.NameFuncPair("GetBannerDataByGeneralMngId", GetBannerDataByGeneralMngId),
			new UniLua.NameFuncPair("GetBannerDataByType", GetBannerDataByType),
			new UniLua.NameFuncPair("GetConstantNumber", GetConstantNumber),
			new UniLua.NameFuncPair("GetStageChallengeData", GetStageChallengeData),
			new UniLua.NameFuncPair("GetTipsData", GetTipsData),
			new UniLua.NameFuncPair("GetTipsListArray", GetTipsListArray),
			new UniLua.NameFuncPair("GetTipsStageData", GetTipsStageData),
			new UniLua.NameFuncPair("GetWorldAdviceResultALLArray", GetWorldAdviceResultALLArray),
			new UniLua.NameFuncPair("GetWorldAdviceResultData", GetWorldAdviceResultData),
			new UniLua.NameFuncPair("GetMonsterSeed", GetMonsterSeed),
			new UniLua.NameFuncPair("GetSeedGroupTable", GetSeedGroupTable),
			new UniLua.NameFuncPair("GetSeedGroupForMonsterArray", GetSeedGroupForMonsterArray),
			new UniLua.NameFuncPair("GetMonsterStone", GetMonsterStone),
			new UniLua.NameFuncPair("GetStoneGroupForMaterialArray", GetStoneGroupForMaterialArray),
			new UniLua.NameFuncPair("LoadMonsterGrepMaster", LoadMonsterGrepMaster),
			new UniLua.NameFuncPair("GetMonsterBerry", GetMonsterBerry),
			new UniLua.NameFuncPair("GetBerryGroupArray", GetBerryGroupArray),
			new UniLua.NameFuncPair("GetArtifact", GetArtifact),
			new UniLua.NameFuncPair("GetStageIdFromBossIdAndTypeAndDifficulty", GetStageIdFromBossIdAndTypeAndDifficulty),
			new UniLua.NameFuncPair("GetItemData", GetItemData),
			new UniLua.NameFuncPair("New", __New),
			new UniLua.NameFuncPair("GetComponent", __GetComponent),
		};
		// Creates a table holding every pair above and pushes it, so the table sits at stack index
		// -1.
		lua.L_NewLib(l);
		// Duplicates the table reference so that SetField can consume the copy while the original
		// stays on the stack as the return value.
		lua.PushValue(-1);
		// Pops the copy and stores it as the table's own __index field, so that if the table
		// serves as a metatable, missing keys on a value fall through to these functions.
		lua.SetField(-2, "__index");
		return 1;
	}

	/// <summary>
	/// Argument 1 must be a GameObject, because the as-cast yields null for anything else and
	/// AddComponent cannot then be called. The stack is not cleared here, and returning 1 hands Lua
	/// only the instance pushed on top.
	/// </summary>
	private static int __New(UniLua.ILuaState lua)
	{
		var gameObject = lua.ToObject(1) as UnityEngine.GameObject;
		var ret = gameObject.AddComponent<MasterDataAssets>();
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MasterDataAssets", ret);
		return 1;
	}

	/// <summary>
	/// Takes the same argument as __New, but fetches the existing component instead of adding one.
	/// Unity's GetComponent yields null when the object has none, and that null is passed to
	/// PushInstance unchanged.
	/// </summary>
	public static int __GetComponent(UniLua.ILuaState lua)
	{
		var gameObject = lua.ToObject(1) as UnityEngine.GameObject;
		var ret = gameObject.GetComponent<MasterDataAssets>();
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MasterDataAssets", ret);
		return 1;
	}

	private static int GetTitleById(UniLua.ILuaState lua)
	{
		// Lua argument 1 becomes the id, and, as in standard Lua, a missing or non-numeric
		// argument reads as 0, so GetTitleById() looks up id 0.
		var id = lua.ToInteger(1);
		// Must come after every argument read, because it empties the stack. Afterwards the pushed
		// result is the only value, and return 1 hands exactly that back to Lua; every later
		// wrapper keeps this order.
		lua.SetTop(0);
		var ret = MasterDataAssets.GetTitleById(id);
		// Whatever GetTitleById returns, null included, goes straight to PushInstance under the
		// label "TitleData".
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "TitleData", ret);
		return 1;
	}

	private static int GetFrameById(UniLua.ILuaState lua)
	{
		var id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetFrameById(id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "FrameData", ret);
		return 1;
	}

	private static int GetAllFrames(UniLua.ILuaState lua)
	{
		// Takes no arguments, but still clears the stack so that values a script passes anyway are
		// not left beneath the result.
		lua.SetTop(0);
		var ret = MasterDataAssets.GetAllFrames();
		// A null collection reaches Lua as nil rather than as an empty table, so scripts must test
		// for nil before iterating.
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetFrameConditionById(UniLua.ILuaState lua)
	{
		var id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetFrameConditionById(id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "FrameConditionData", ret);
		return 1;
	}

	/// <summary>
	/// Returns every frame condition tied to one frame id and follows the same nil-for-null rule as
	/// GetAllFrames.
	/// </summary>
	private static int GetAllFrameConditionByFrame(UniLua.ILuaState lua)
	{
		var id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetAllFrameConditionByFrame(id);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	/// <summary>
	/// The monster id is read as an integer, and a null list becomes Lua nil, as in the other array
	/// wrappers.
	/// </summary>
	private static int GetMonsterRebirthDataListArray(UniLua.ILuaState lua)
	{
		var monsterId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterRebirthDataListArray(monsterId);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetBrotherAbilityArray(UniLua.ILuaState lua)
	{
		var monsterId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetBrotherAbilityArray(monsterId);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetBrotherMappingDataArray(UniLua.ILuaState lua)
	{
		var brotherAbilityGrp_id = lua.ToInteger(1);
		var lv = lua.ToInteger(2);
		var grp_lv = lua.ToInteger(3);
		lua.SetTop(0);
		// Arguments map by position, so GetBrotherMappingDataArray(5, 10, 2) passes
		// brotherAbilityGrp_id 5, lv 10 and grp_lv 2. Leaving out the last argument passes grp_lv
		// as 0.
		var ret = MasterDataAssets.GetBrotherMappingDataArray(brotherAbilityGrp_id, lv, grp_lv);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetRebirthMonsterFromStageId(UniLua.ILuaState lua)
	{
		var worldStageId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetRebirthMonsterFromStageId(worldStageId);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterData", ret);
		return 1;
	}

	private static int GetMonsterRecordWithCategoryAndEvolutionStep(UniLua.ILuaState lua)
	{
		// Category comes first and evolution step second, so swapping them in a script queries a
		// different record without any error.
		var monsterCategory = lua.ToInteger(1);
		var evolutionStep = lua.ToInteger(2);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterRecordWithCategoryAndEvolutionStep(monsterCategory, evolutionStep);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterData", ret);
		return 1;
	}

	private static int GetMonsterRecordsByCategoryArray(UniLua.ILuaState lua)
	{
		var category_id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterRecordsByCategoryArray(category_id);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	/// <summary>
	/// Takes the same single integer and uses the same "MonsterData" label as
	/// GetMonsterRecordWithMaterial below; only the MasterDataAssets method called differs.
	/// </summary>
	private static int GetMonsterRecord(UniLua.ILuaState lua)
	{
		var monsterCategory = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterRecord(monsterCategory);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterData", ret);
		return 1;
	}

	private static int GetMonsterRecordWithMaterial(UniLua.ILuaState lua)
	{
		var monsterCategory = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterRecordWithMaterial(monsterCategory);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterData", ret);
		return 1;
	}

	private static int GetMonsterActionSkillRecord(UniLua.ILuaState lua)
	{
		// The integer named type is passed unchanged to GetMonsterActionSkillRecord, and the
		// result is labelled "MonsterActionSkillData".
		var type = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterActionSkillRecord(type);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterActionSkillData", ret);
		return 1;
	}

	private static int GetWorldStageMasterByDungeonID(UniLua.ILuaState lua)
	{
		var dungen_id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetWorldStageMasterByDungeonID(dungen_id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "WorldStageData", ret);
		return 1;
	}

	private static int GetWorldArea(UniLua.ILuaState lua)
	{
		var worldStageId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetWorldArea(worldStageId);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "WorldAreaData", ret);
		return 1;
	}

	private static int GetWorldStageChunkItemByCategoryArray(UniLua.ILuaState lua)
	{
		// Stage id comes first and category second here, whereas
		// GetWorldStageChunkReverseLookupArray below takes category first and chunk id second.
		var worldStageId = lua.ToInteger(1);
		var category = lua.ToInteger(2);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetWorldStageChunkItemByCategoryArray(worldStageId, category);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetWorldStageChunkItemArray(UniLua.ILuaState lua)
	{
		var worldStageId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetWorldStageChunkItemArray(worldStageId);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetWorldStageChunkReverseLookupArray(UniLua.ILuaState lua)
	{
		// Category comes first and chunk_id second, the reverse of the category position in
		// GetWorldStageChunkItemByCategoryArray.
		var category = lua.ToInteger(1);
		var chunk_id = lua.ToInteger(2);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetWorldStageChunkReverseLookupArray(category, chunk_id);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetMonsterChunkRecord(UniLua.ILuaState lua)
	{
		// Pushes a single record labelled "MonsterChunkData" for one chunk group id, with no nil
		// branch of its own.
		var MonsterChunkGroupId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterChunkRecord(MonsterChunkGroupId);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterChunkData", ret);
		return 1;
	}

	private static int GetMonsterChunkCollectionDataArray(UniLua.ILuaState lua)
	{
		var MonsterId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterChunkCollectionDataArray(MonsterId);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int getMonsterChunkCount(UniLua.ILuaState lua)
	{
		// The argument is read as an integer under the name undisclosue and passed through as is.
		var undisclosue = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.getMonsterChunkCount(undisclosue);
		// The count comes back to Lua as a plain number through PushInteger, not as a wrapped
		// instance.
		lua.PushInteger(ret);
		return 1;
	}

	private static int GetAbilityRecord(UniLua.ILuaState lua)
	{
		var dungen_id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetAbilityRecord(dungen_id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "AbilityData", ret);
		return 1;
	}

	/// <summary>
	/// Shares the "AbilityData" label with GetAbilityRecord, and takes the monster category first
	/// and the level second.
	/// </summary>
	private static int GetSoulAbilityRecord(UniLua.ILuaState lua)
	{
		var monsterCategory = lua.ToInteger(1);
		var lv = lua.ToInteger(2);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetSoulAbilityRecord(monsterCategory, lv);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "AbilityData", ret);
		return 1;
	}

	private static int GetSoulAbilityData(UniLua.ILuaState lua)
	{
		// The result is labelled "AbilityGrowthData", the same label GetNextAbilityGrowthRecord
		// uses.
		var grep_id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetSoulAbilityData(grep_id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "AbilityGrowthData", ret);
		return 1;
	}

	/// <summary>
	/// Returns every growth record in one ability group, or nil when the lookup returns null.
	/// </summary>
	private static int GetAllAbilityGrowthRecordByGroupIdArray(UniLua.ILuaState lua)
	{
		var abilityGrpId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetAllAbilityGrowthRecordByGroupIdArray(abilityGrpId);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetAllAbilityGrowthRecordByMonsterId(UniLua.ILuaState lua)
	{
		var monsterId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetAllAbilityGrowthRecordByMonsterId(monsterId);
		// Unlike the other array wrappers, the returned collection is converted with ToArray
		// before PushArray receives it.
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret.ToArray());
		return 1;
	}

	private static int GetNextAbilityGrowthRecord(UniLua.ILuaState lua)
	{
		// Takes the growth id and then the level, both by position, and MasterDataAssets alone
		// decides which record counts as next.
		var abilityGrowthId = lua.ToInteger(1);
		var lv = lua.ToInteger(2);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetNextAbilityGrowthRecord(abilityGrowthId, lv);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "AbilityGrowthData", ret);
		return 1;
	}

	private static int GetAbilityRecordBySearchGrpId(UniLua.ILuaState lua)
	{
		// The search group id is passed unchanged, and the result shares the "AbilityData" label
		// with the other ability lookups.
		var search_grp_id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetAbilityRecordBySearchGrpId(search_grp_id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "AbilityData", ret);
		return 1;
	}

	private static int GetEvolutionMaterialRecord(UniLua.ILuaState lua)
	{
		var materialCategory = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetEvolutionMaterialRecord(materialCategory);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MaterialData", ret);
		return 1;
	}

	private static int GetMessageRecord(UniLua.ILuaState lua)
	{
		// The key is a string read with ToString, and, as in standard Lua, a numeric argument
		// arrives in its string form.
		var key = lua.ToString(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMessageRecord(key);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MessageData", ret);
		return 1;
	}

	private static int GetFountainData(UniLua.ILuaState lua)
	{
		var id = lua.ToInteger(1);
		lua.SetTop(0);
		// Passes the integer id straight through, and the result is labelled "FountainData".
		var ret = MasterDataAssets.GetFountainData(id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "FountainData", ret);
		return 1;
	}

	private static int GetBannerDataByGeneralMngId(UniLua.ILuaState lua)
	{
		// Looks up a banner by general_mng_id, while GetBannerDataByType below looks one up by
		// type. Both push under the same "BannerData" label.
		var general_mng_id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetBannerDataByGeneralMngId(general_mng_id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "BannerData", ret);
		return 1;
	}

	private static int GetBannerDataByType(UniLua.ILuaState lua)
	{
		var type = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetBannerDataByType(type);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "BannerData", ret);
		return 1;
	}

	private static int GetConstantNumber(UniLua.ILuaState lua)
	{
		// Uses the same string-key pattern as GetMessageRecord. The result is a record labelled
		// "ConstantNumberData", not a bare Lua number.
		var key = lua.ToString(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetConstantNumber(key);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "ConstantNumberData", ret);
		return 1;
	}

	private static int GetStageChallengeData(UniLua.ILuaState lua)
	{
		var stageId = lua.ToInteger(1);
		lua.SetTop(0);
		// The label "WorldChallengeData" is not derived from the method name, so renaming the
		// method leaves it unchanged.
		var ret = MasterDataAssets.GetStageChallengeData(stageId);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "WorldChallengeData", ret);
		return 1;
	}

	private static int GetTipsData(UniLua.ILuaState lua)
	{
		var id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetTipsData(id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "TipsData", ret);
		return 1;
	}

	private static int GetTipsListArray(UniLua.ILuaState lua)
	{
		// Takes four positional arguments, the last one a boolean. ToBoolean treats only nil and
		// false as false, so GetTipsListArray(1, 0, 2) passes is_open as false, while passing 0 as
		// the fourth argument gives true because 0 is truthy in Lua.
		var reaction = lua.ToInteger(1);
		var is_trap = lua.ToInteger(2);
		var attackAudioSe = lua.ToInteger(3);
		var is_open = lua.ToBoolean(4);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetTipsListArray(reaction, is_trap, attackAudioSe, is_open);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetTipsStageData(UniLua.ILuaState lua)
	{
		// Stage id comes first and tips id second, and the result uses the same "TipsData" label
		// as GetTipsData.
		var stageId = lua.ToInteger(1);
		var tipsId = lua.ToInteger(2);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetTipsStageData(stageId, tipsId);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "TipsData", ret);
		return 1;
	}

	private static int GetWorldAdviceResultALLArray(UniLua.ILuaState lua)
	{
		// Takes no arguments, like GetAllFrames, and pushes nil when the full list is null.
		lua.SetTop(0);
		var ret = MasterDataAssets.GetWorldAdviceResultALLArray();
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetWorldAdviceResultData(UniLua.ILuaState lua)
	{
		var strengthTableGroupId = lua.ToInteger(1);
		lua.SetTop(0);
		// The strength table group id selects one result, labelled "WorldAdviceResultData".
		var ret = MasterDataAssets.GetWorldAdviceResultData(strengthTableGroupId);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "WorldAdviceResultData", ret);
		return 1;
	}

	private static int GetMonsterSeed(UniLua.ILuaState lua)
	{
		var monsterId = lua.ToInteger(1);
		lua.SetTop(0);
		// The monster id is passed straight through, and the record is labelled
		// "MonsterSoulPieceData", a name not derived from the method name.
		var ret = MasterDataAssets.GetMonsterSeed(monsterId);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterSoulPieceData", ret);
		return 1;
	}

	private static int GetSeedGroupTable(UniLua.ILuaState lua)
	{
		var groupId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetSeedGroupTable(groupId);
		// The only wrapper that pushes through PushTable, and the result reaches it without a null
		// test.
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushTable(lua, ret);
		return 1;
	}

	private static int GetSeedGroupForMonsterArray(UniLua.ILuaState lua)
	{
		var groupId = lua.ToInteger(1);
		// Group id comes first and monster id second, and a null result becomes Lua nil.
		var monsterId = lua.ToInteger(2);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetSeedGroupForMonsterArray(groupId, monsterId);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetMonsterStone(UniLua.ILuaState lua)
	{
		var monsterId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterStone(monsterId);
		// The label "MonsterEvolutionPieceData" differs from the method name GetMonsterStone, so
		// keep the two apart when renaming either one.
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterEvolutionPieceData", ret);
		return 1;
	}

	private static int GetStoneGroupForMaterialArray(UniLua.ILuaState lua)
	{
		var quest_group_id = lua.ToInteger(1);
		lua.SetTop(0);
		// Takes the quest group id, the same argument that GetBerryGroupArray below takes.
		var ret = MasterDataAssets.GetStoneGroupForMaterialArray(quest_group_id);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int LoadMonsterGrepMaster(UniLua.ILuaState lua)
	{
		lua.SetTop(0);
		MasterDataAssets.LoadMonsterGrepMaster();
		// Pushes nothing and returns 0, so the Lua call evaluates to no values.
		return 0;
	}

	private static int GetMonsterBerry(UniLua.ILuaState lua)
	{
		// Reads grep_id, the same argument name that GetSoulAbilityData uses, and pushes a record
		// labelled "MonsterSoulBerryData".
		var grep_id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetMonsterBerry(grep_id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "MonsterSoulBerryData", ret);
		return 1;
	}

	private static int GetBerryGroupArray(UniLua.ILuaState lua)
	{
		var quest_group_id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetBerryGroupArray(quest_group_id);
		if (ret == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushArray(lua, ret);
		return 1;
	}

	private static int GetArtifact(UniLua.ILuaState lua)
	{
		// The artifact id is passed unchanged, and the record is labelled "ArtifactData".
		var artifactId = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetArtifact(artifactId);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "ArtifactData", ret);
		return 1;
	}

	private static int GetStageIdFromBossIdAndTypeAndDifficulty(UniLua.ILuaState lua)
	{
		var bossId = lua.ToInteger(1);
		var stageType = lua.ToInteger(2);
		var DifficultyID = lua.ToInteger(3);
		lua.SetTop(0);
		// Arguments are boss id, stage type and difficulty in that order, so
		// GetStageIdFromBossIdAndTypeAndDifficulty(7, 1, 3) queries boss 7, type 1, difficulty 3.
		// Despite the method name, the result is pushed as a "WorldStageData" instance, not an
		// integer.
		var ret = MasterDataAssets.GetStageIdFromBossIdAndTypeAndDifficulty(bossId, stageType, DifficultyID);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "WorldStageData", ret);
		return 1;
	}

	private static int GetItemData(UniLua.ILuaState lua)
	{
		// A missing argument reads as 0, so GetItemData() looks up item 0.
		var item_id = lua.ToInteger(1);
		lua.SetTop(0);
		var ret = MasterDataAssets.GetItemData(item_id);
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "ItemData", ret);
		return 1;
	}
}
