/*
 * Exposes UserExperienceTable.UserExperienceData records to UniLua scripts as a module named
 * UserExperienceData. OpenLib registers a constructor and integer getters in one library table
 * that is also its own __index. New pushes a fresh record as an instance. The getters read fields
 * from an instance passed as their first argument.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_UserExperienceData : ICpLuaModule
{
	public string Name
	{
		get
		{
			return "UserExperienceData";
		}
	}

	public Type OriginalType
	{
		get {
			return typeof(UserExperienceTable.UserExperienceData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] NameFuncArray = new NameFuncPair[] {
			new NameFuncPair("Get_UserExperienceId", Get_UserExperienceId),
			new NameFuncPair("Get_Level", Get_Level),
			new NameFuncPair("Get_ExperienceNum", Get_ExperienceNum),
			new NameFuncPair("Get_Version", Get_Version),
			new NameFuncPair("New", __New)
		};

		// L_NewLib fills a new table from the array. The next two calls make that table its own
		// __index, so it can serve as the instances' metatable.
		lua.L_NewLib(NameFuncArray);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "UserExperienceData", new UserExperienceTable.UserExperienceData());

		return 1;
	}

	static private int Get_UserExperienceId(ILuaState lua)
	{
		// Like every getter here, this one needs colon-call syntax so that the instance table is
		// argument 1. Anything else raises a Lua error.
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_UserExperienceId is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserExperienceTable.UserExperienceData;
		lua.PushInteger(Instance.UserExperienceId);
		return 1;
	}

	static private int Get_Level(ILuaState lua)
	{
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_Level is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserExperienceTable.UserExperienceData;
		lua.PushInteger(Instance.Level);
		return 1;
	}

	static private int Get_ExperienceNum(ILuaState lua)
	{
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_ExperienceNum is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserExperienceTable.UserExperienceData;
		lua.PushInteger(Instance.ExperienceNum);
		return 1;
	}

	static private int Get_Version(ILuaState lua)
	{
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_Version is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserExperienceTable.UserExperienceData;
		// The constant 0 is pushed whatever the instance holds; the cast result is not used.
		lua.PushInteger(0);
		return 1;
	}
}
