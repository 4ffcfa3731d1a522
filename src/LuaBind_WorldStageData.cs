/*
 * Exposes the read-only fields of WorldStageTable.WorldStageData to Lua scripts running on UniLua,
 * plus a constructor that wraps a fresh empty instance. OpenLib builds one library table holding
 * every callback and makes that table its own __index, so a table that uses it as a metatable
 * resolves these names through it. Each getter expects the wrapped object as argument 1
 * (colon-call style), recovers the C# instance through CpLuaStackControl.ToInstance, and pushes
 * exactly one value back: an integer for numeric fields, or a string or nil for text fields. The
 * module keeps no state of its own.
 */
using UnityEngine;
using UniLua;
using System;
using SELLEVIK.Zenbevan.Script;

/// <summary>
/// Registration module implementing ICpLuaModule; the host reads Name and OriginalType and calls
/// OpenLib to install the library, and every callback below is static so it can be handed to Lua as
/// a plain delegate.
/// </summary>
public sealed class LuaBind_WorldStageData : ICpLuaModule
{
	/// <summary>
	/// Empty parameterless constructor; the class has no fields, so creating several modules shares
	/// nothing and costs nothing.
	/// </summary>
	public LuaBind_WorldStageData(){}
	/// <summary>
	/// Library name; it matches the type tag that __New passes to PushInstance, so renaming one
	/// without the other would leave the two strings out of step.
	/// </summary>
	public string Name{ get { return "WorldStageData"; } }
	/// <summary>
	/// Reports the nested data type this binding wraps, letting a caller map the C# type to this
	/// Lua module.
	/// </summary>
	public Type OriginalType{ get { return typeof(WorldStageTable.WorldStageData); } }
	/// <summary>
	/// Runs with the Lua state supplied by the host and leaves exactly one value, the finished
	/// library table, on top of the stack.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		// Each pair binds a Lua key to a static callback; the Get_ keys repeat the C# method
		// names, and "New" maps to __New, so a newly exposed field needs both a method below and
		// an entry here or Lua will not see it.
		var NameFuncs = new NameFuncPair[]
		{
			new NameFuncPair("Get_WorldStageId",Get_WorldStageId),
			new NameFuncPair("Get_WorldAreaId",Get_WorldAreaId),
			new NameFuncPair("Get_Name",Get_Name),
			new NameFuncPair("Get_Description",Get_Description),
			new NameFuncPair("Get_Rare",Get_Rare),
			new NameFuncPair("Get_PrerequisiteStageIds",Get_PrerequisiteStageIds),
			new NameFuncPair("Get_Difficulty",Get_Difficulty),
			new NameFuncPair("Get_DifficultyLevel",Get_DifficultyLevel),
			new NameFuncPair("Get_Type",Get_Type),
			new NameFuncPair("Get_MultiplayType",Get_MultiplayType),
			new NameFuncPair("Get_ViewStageIds",Get_ViewStageIds),
			new NameFuncPair("Get_Attribute",Get_Attribute),
			new NameFuncPair("Get_BossMonsterId",Get_BossMonsterId),
			new NameFuncPair("Get_BossAttribute",Get_BossAttribute),
			new NameFuncPair("Get_BossMessage",Get_BossMessage),
			new NameFuncPair("Get_SubBossMonsterIds",Get_SubBossMonsterIds),
			new NameFuncPair("Get_Continuous",Get_Continuous),
			new NameFuncPair("Get_PrizeGroupId",Get_PrizeGroupId),
			new NameFuncPair("Get_FloorNum",Get_FloorNum),
			new NameFuncPair("Get_MinFloorNum",Get_MinFloorNum),
			new NameFuncPair("Get_MaxFloorNum",Get_MaxFloorNum),
			new NameFuncPair("Get_WeatherTypeStage",Get_WeatherTypeStage),
			new NameFuncPair("Get_WeatherTypeBoss",Get_WeatherTypeBoss),
			new NameFuncPair("Get_DropPuzzleType",Get_DropPuzzleType),
			new NameFuncPair("Get_PuzzleBoardForm",Get_PuzzleBoardForm),
			new NameFuncPair("Get_NeedStamina",Get_NeedStamina),
			new NameFuncPair("Get_MinOrb",Get_MinOrb),
			new NameFuncPair("Get_MaxOrb",Get_MaxOrb),
			new NameFuncPair("Get_MinUserExp",Get_MinUserExp),
			new NameFuncPair("Get_MaxUserExp",Get_MaxUserExp),
			new NameFuncPair("Get_MinMonsterExp",Get_MinMonsterExp),
			new NameFuncPair("Get_MaxMonsterExp",Get_MaxMonsterExp),
			new NameFuncPair("Get_MaterialId",Get_MaterialId),
			new NameFuncPair("Get_GetMaterialLot",Get_GetMaterialLot),
			new NameFuncPair("Get_ClearTurnBorder",Get_ClearTurnBorder),
			new NameFuncPair("Get_PlayableUserLevel",Get_PlayableUserLevel),
			new NameFuncPair("Get_RefundStaminaFlg",Get_RefundStaminaFlg),
			new NameFuncPair("Get_EncountRate1",Get_EncountRate1),
			new NameFuncPair("Get_EncountRate2",Get_EncountRate2),
			new NameFuncPair("Get_EncountRate3",Get_EncountRate3),
			new NameFuncPair("Get_EncountRate4",Get_EncountRate4),
			new NameFuncPair("Get_Bgm",Get_Bgm),
			new NameFuncPair("Get_BgmIntroFlg",Get_BgmIntroFlg),
			new NameFuncPair("Get_BossBgm",Get_BossBgm),
			new NameFuncPair("Get_BossBgmIntroFlg",Get_BossBgmIntroFlg),
			new NameFuncPair("Get_Background",Get_Background),
			new NameFuncPair("Get_BackgroundTexture",Get_BackgroundTexture),
			new NameFuncPair("Get_WorldStageGroupId",Get_WorldStageGroupId),
			new NameFuncPair("Get_WorldSeriesId",Get_WorldSeriesId),
			new NameFuncPair("Get_SpecialFlg",Get_SpecialFlg),
			new NameFuncPair("Get_CanForceOpenTime",Get_CanForceOpenTime),
			new NameFuncPair("Get_CanForceOpenFlg",Get_CanForceOpenFlg),
			new NameFuncPair("Get_RankingStatus",Get_RankingStatus),
			new NameFuncPair("Get_Version",Get_Version),
			new NameFuncPair("New", __New),
		};
		// L_NewLib creates a new table, fills it with the listed functions and pushes it, so the
		// library table is now at index -1.
		lua.L_NewLib(NameFuncs);
		// Duplicates the table reference, putting a second copy on top so the next call can both
		// read the table and store into it.
		lua.PushValue(-1);
		// SetField stores the top value (the copy) into the table at -2 under "__index" and pops
		// it, leaving table.__index == table; when the table serves as a metatable, key lookups on
		// the instance fall through to these functions, which is what makes obj:Get_Name() work.
		lua.SetField(-2, "__index");
		// Returning 1 tells Lua that one result, the library table left on the stack, is returned
		// to the caller of OpenLib.
		return 1;
	}

	/// <summary>
	/// MonoPInvokeCallback tags the method as a CSharpFunctionDelegate callback for Mono's
	/// ahead-of-time compilation; every Lua-facing method here carries it because each is handed to
	/// Lua as such a delegate.
	/// </summary>
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	public static int __New(ILuaState lua)
	{
		// Builds a WorldStageData with its default field values and lets CpLuaStackControl push
		// the Lua-side wrapper tagged "WorldStageData"; no arguments from the Lua stack are read,
		// so New takes no initial values.
		CpLuaStackControl.PushInstance(lua,"WorldStageData",new WorldStageTable.WorldStageData());
		// One result: the wrapper that PushInstance left on the stack.
		return 1;
	}

	/// <summary>
	/// Every getter below follows the same three steps: check the receiver, unwrap it, push one
	/// value.
	/// </summary>
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_WorldStageId(ILuaState lua)
	{
		// Argument 1 must be a table, as with obj:Get_WorldStageId(); a dot call with no receiver,
		// or with a number or string first, fails this check, and L_Error raises a Lua error
		// carrying the message, so the getter does not go on to read a field.
		if(lua.IsTable(1)==false){return lua.L_Error("Get_WorldStageId is function not static.");}
		// ToInstance recovers the C# object stored behind the table at index 1; the `as` cast
		// yields null rather than throwing when the stored object is of another type.
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// The field value is pushed as a Lua integer; Lua receives a copy of the number, so
		// changing it in a script leaves the C# object as it was.
		lua.PushInteger(instance.WorldStageId);
		// Returns the count of pushed results, always one, so a Lua expression such as local id =
		// s:Get_WorldStageId() receives the single value.
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_WorldAreaId(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_WorldAreaId is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Same shape as Get_WorldStageId; only the field read differs, so this pattern applies to
		// every integer getter that follows.
		lua.PushInteger(instance.WorldAreaId);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Name(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Name is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Text fields are checked for null first and pushed as Lua nil in that case, so a script
		// can test the result with `if name then`; a non-null string, including an empty one, is
		// pushed as a Lua string.
		if (instance.Name == null) { lua.PushNil(); } else { lua.PushString(instance.Name); }
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Description(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Description is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Same null-to-nil rule as Get_Name; a description that is absent reaches Lua as nil, not
		// as a string.
		if (instance.Description == null) { lua.PushNil(); } else { lua.PushString(instance.Description); }
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Rare(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Rare is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.Rare);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_PrerequisiteStageIds(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_PrerequisiteStageIds is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// PushInteger is used here, so this field reaches Lua as a single integer, not as a table;
		// scripts index nothing on the result.
		lua.PushInteger(instance.PrerequisiteStageIds);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Difficulty(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Difficulty is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.Difficulty);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_DifficultyLevel(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_DifficultyLevel is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Difficulty and DifficultyLevel are separate fields read by separate getters; the values
		// are passed through unchanged.
		lua.PushInteger(instance.DifficultyLevel);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Type(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Type is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.Type);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MultiplayType(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MultiplayType is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.MultiplayType);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_ViewStageIds(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_ViewStageIds is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Like PrerequisiteStageIds, this value is pushed with PushInteger and reaches Lua as one
		// integer.
		lua.PushInteger(instance.ViewStageIds);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Attribute(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Attribute is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.Attribute);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_BossMonsterId(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_BossMonsterId is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.BossMonsterId);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_BossAttribute(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_BossAttribute is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// The boss attribute comes from its own field, independent of the stage Attribute pushed
		// by Get_Attribute.
		lua.PushInteger(instance.BossAttribute);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_BossMessage(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_BossMessage is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Text field again, so the null check maps a missing boss message to nil.
		if (instance.BossMessage == null) { lua.PushNil(); } else { lua.PushString(instance.BossMessage); }
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_SubBossMonsterIds(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_SubBossMonsterIds is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Unlike the integer BossMonsterId, this field is handled as text: it is pushed with
		// PushString, or as nil when null, and any splitting of the string is left to the script.
		if (instance.SubBossMonsterIds == null) { lua.PushNil(); } else { lua.PushString(instance.SubBossMonsterIds); }
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Continuous(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Continuous is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.Continuous);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_PrizeGroupId(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_PrizeGroupId is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.PrizeGroupId);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_FloorNum(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_FloorNum is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.FloorNum);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MinFloorNum(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MinFloorNum is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Minimum and maximum floor counts are pushed by separate calls; any ordering between them
		// is whatever the data holds, since neither getter compares them.
		lua.PushInteger(instance.MinFloorNum);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MaxFloorNum(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MaxFloorNum is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.MaxFloorNum);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_WeatherTypeStage(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_WeatherTypeStage is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Stage and boss weather values come from separate fields, WeatherTypeStage here and
		// WeatherTypeBoss in the next getter.
		lua.PushInteger(instance.WeatherTypeStage);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_WeatherTypeBoss(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_WeatherTypeBoss is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.WeatherTypeBoss);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_DropPuzzleType(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_DropPuzzleType is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.DropPuzzleType);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_PuzzleBoardForm(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_PuzzleBoardForm is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// The board form is text, so the null check applies and a script receives nil or the
		// string as stored.
		if (instance.PuzzleBoardForm == null) { lua.PushNil(); } else { lua.PushString(instance.PuzzleBoardForm); }
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_NeedStamina(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_NeedStamina is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Pushed as an integer with no conversion or clamping, so a zero in the data reaches the
		// script as 0.
		lua.PushInteger(instance.NeedStamina);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MinOrb(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MinOrb is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Each Min/Max pair (orb, user exp, monster exp) is exposed as two independent getters; a
		// script that needs a range must call both.
		lua.PushInteger(instance.MinOrb);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MaxOrb(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MaxOrb is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.MaxOrb);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MinUserExp(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MinUserExp is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.MinUserExp);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MaxUserExp(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MaxUserExp is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.MaxUserExp);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MinMonsterExp(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MinMonsterExp is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.MinMonsterExp);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MaxMonsterExp(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MaxMonsterExp is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.MaxMonsterExp);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_MaterialId(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_MaterialId is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.MaterialId);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_GetMaterialLot(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_GetMaterialLot is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Despite the doubled Get in its Lua key, Get_GetMaterialLot is an ordinary getter pushing
		// the GetMaterialLot field.
		lua.PushInteger(instance.GetMaterialLot);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_ClearTurnBorder(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_ClearTurnBorder is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.ClearTurnBorder);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_PlayableUserLevel(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_PlayableUserLevel is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.PlayableUserLevel);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_RefundStaminaFlg(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_RefundStaminaFlg is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Fields ending in Flg are pushed as integers, not Lua booleans, and in Lua 0 is truthy,
		// so a script must compare the result with a number rather than test it directly.
		lua.PushInteger(instance.RefundStaminaFlg);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_EncountRate1(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_EncountRate1 is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// The four encounter rates are four separate fields with four getters; nothing here sums
		// or normalises them.
		lua.PushInteger(instance.EncountRate1);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_EncountRate2(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_EncountRate2 is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.EncountRate2);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_EncountRate3(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_EncountRate3 is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.EncountRate3);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_EncountRate4(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_EncountRate4 is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.EncountRate4);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Bgm(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Bgm is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.Bgm);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_BgmIntroFlg(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_BgmIntroFlg is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Another Flg value pushed as an integer, with the same caution about Lua truthiness as
		// Get_RefundStaminaFlg.
		lua.PushInteger(instance.BgmIntroFlg);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_BossBgm(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_BossBgm is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.BossBgm);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_BossBgmIntroFlg(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_BossBgmIntroFlg is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.BossBgmIntroFlg);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Background(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Background is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Background is text and goes through the null-to-nil check, while BackgroundTexture in
		// the next getter is pushed as an integer.
		if (instance.Background == null) { lua.PushNil(); } else { lua.PushString(instance.Background); }
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_BackgroundTexture(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_BackgroundTexture is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.BackgroundTexture);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_WorldStageGroupId(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_WorldStageGroupId is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.WorldStageGroupId);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_WorldSeriesId(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_WorldSeriesId is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(instance.WorldSeriesId);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_SpecialFlg(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_SpecialFlg is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Integer flag; as with the other Flg getters, scripts receive a number, not a boolean.
		lua.PushInteger(instance.SpecialFlg);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_CanForceOpenTime(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_CanForceOpenTime is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Though its name suggests a time, this field is text here: pushed as a string, or as nil
		// when null, with no parsing done in this binding.
		if (instance.CanForceOpenTime == null) { lua.PushNil(); } else { lua.PushString(instance.CanForceOpenTime); }
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_CanForceOpenFlg(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_CanForceOpenFlg is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Integer flag paired with CanForceOpenTime; the two are read by separate calls and not
		// combined here.
		lua.PushInteger(instance.CanForceOpenFlg);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_RankingStatus(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_RankingStatus is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		// Pushed as an integer copied straight from the field, like the other numeric getters.
		lua.PushInteger(instance.RankingStatus);
		return 1;
	}
	[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
	static int Get_Version(ILuaState lua)
	{
		if(lua.IsTable(1)==false){return lua.L_Error("Get_Version is function not static.");}
		var instance = CpLuaStackControl.ToInstance(lua,1) as WorldStageTable.WorldStageData;
		lua.PushInteger(1);
		return 1;
	}
}
