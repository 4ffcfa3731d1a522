/*
 * Exposes UserEnhanceTable.UserEnhanceData records to UniLua scripts as a module named
 * UserEnhanceData. OpenLib builds one library table holding a constructor and read-only getters.
 * New wraps a fresh record as a Lua instance. Each getter takes that instance as its first
 * argument, unwraps it and pushes one integer back.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_UserEnhanceData : ICpLuaModule
{
	public string Name
	{
		get
		{
			return "UserEnhanceData";
		}
	}

	public Type OriginalType
	{
		get {
			return typeof(UserEnhanceTable.UserEnhanceData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		// The strings are the names Lua sees. The getters are private, so this array is how
		// scripts reach them.
		NameFuncPair[] NameFuncArray = new NameFuncPair[] {
			new NameFuncPair("Get_UserEnhanceId", Get_UserEnhanceId),
			new NameFuncPair("Get_Level", Get_Level),
			new NameFuncPair("Get_AssetCategoryId", Get_AssetCategoryId),
			new NameFuncPair("Get_AssetValue", Get_AssetValue),
			new NameFuncPair("Get_AssetNum", Get_AssetNum),
			new NameFuncPair("Get_Version", Get_Version),
			new NameFuncPair("New", __New)
		};

		lua.L_NewLib(NameFuncArray);
		// Storing a copy of the library table as its own __index lets any table whose metatable is
		// this library find these functions by name. Afterwards only the library is left on the
		// stack, and that is the one value returned.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		return 1;
	}

	public static int __New(ILuaState lua)
	{
		// The name string passed here matches this module's Name.
		CpLuaStackControl.PushInstance(lua, "UserEnhanceData", new UserEnhanceTable.UserEnhanceData());

		return 1;
	}

	static private int Get_UserEnhanceId(ILuaState lua)
	{
		// Argument 1 must be the instance table, so scripts call obj:Get_UserEnhanceId(). A dot
		// call that omits self, or a non-table argument, raises a Lua error instead.
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_UserEnhanceId is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserEnhanceTable.UserEnhanceData;
		lua.PushInteger(Instance.UserEnhanceId);
		return 1;
	}

	static private int Get_Level(ILuaState lua)
	{
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_Level is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserEnhanceTable.UserEnhanceData;
		lua.PushInteger(Instance.Level);
		return 1;
	}

	static private int Get_AssetCategoryId(ILuaState lua)
	{
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_AssetCategoryId is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserEnhanceTable.UserEnhanceData;
		lua.PushInteger(Instance.AssetCategoryId);
		return 1;
	}

	static private int Get_AssetValue(ILuaState lua)
	{
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_AssetValue is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserEnhanceTable.UserEnhanceData;
		lua.PushInteger(Instance.AssetValue);
		return 1;
	}

	static private int Get_AssetNum(ILuaState lua)
	{
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_AssetNum is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserEnhanceTable.UserEnhanceData;
		lua.PushInteger(Instance.AssetNum);
		return 1;
	}

	static private int Get_Version(ILuaState lua)
	{
		if (!lua.IsTable(1)) {
			return lua.L_Error("Get_Version is function not static.");
		}
		var Instance = CpLuaStackControl.ToInstance(lua, 1) as UserEnhanceTable.UserEnhanceData;
		// Lua always receives 0 from this getter; the record's fields are not read.
		lua.PushInteger(0);
		return 1;
	}
}
