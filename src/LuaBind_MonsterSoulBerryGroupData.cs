/*
 * Exposes berry-group records to Lua as a library table of getters plus a constructor. OpenLib
 * builds the table and makes it its own __index, so an instance pushed under
 * "MonsterSoulBerryGroupData" resolves method calls through it. New pushes a freshly constructed
 * record. Each getter expects that instance as argument 1, so Lua callers must use colon syntax.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;

public sealed class LuaBind_MonsterSoulBerryGroupData : ICpLuaModule
{
	public LuaBind_MonsterSoulBerryGroupData()
	{
	}

	public string Name
	{
		get
		{
			return "MonsterSoulBerryGroupData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] nfuncs = new NameFuncPair[]
		{
			new NameFuncPair("Get_MonsterSoulBerryGroupId", Get_MonsterSoulBerryGroupId),
			new NameFuncPair("Get_GroupId", Get_GroupId),
			new NameFuncPair("Get_MonsterSoulBerryId", Get_MonsterSoulBerryId),
			new NameFuncPair("Get_Version", Get_Version),
			new NameFuncPair("New", __New)
		};
		lua.L_NewLib(nfuncs);
		// Duplicate the library table so one copy can be stored as its own __index while the
		// original stays on the stack as the single return value.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "MonsterSoulBerryGroupData", new MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData());
		return 1;
	}

	static int Get_MonsterSoulBerryGroupId(ILuaState lua)
	{
		object self;
		// Argument 1 must be the instance table; a dot-call passes no instance and raises a Lua
		// error here before any unwrapping happens.
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_MonsterSoulBerryGroupId is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData).MonsterSoulBerryGroupId);
		return 1;
	}

	static int Get_GroupId(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_GroupId is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData).GroupId);
		return 1;
	}

	static int Get_MonsterSoulBerryId(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_MonsterSoulBerryId is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData).MonsterSoulBerryId);
		return 1;
	}

	static int Get_Version(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_Version is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		// Every record reports version 0, independent of its fields; the table check above still
		// applies, so misuse fails like the other getters.
		lua.PushInteger(0);
		return 1;
	}
}
