/*
 * Binds soul-piece group records to Lua as a library of getters plus a constructor. OpenLib fills
 * the table and makes it its own __index, so an instance pushed by New under
 * "MonsterSoulPieceGroupData" resolves Get_ calls through it. Every getter follows the same order:
 * check that argument 1 is a table, unwrap the C# record from it, push one integer and return 1.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;

public sealed class LuaBind_MonsterSoulPieceGroupData : ICpLuaModule
{
	public LuaBind_MonsterSoulPieceGroupData()
	{
	}

	public string Name
	{
		get
		{
			return "MonsterSoulPieceGroupData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] nfuncs = new NameFuncPair[]
		{
			new NameFuncPair("Get_MonsterSoulPieceGroupId", Get_MonsterSoulPieceGroupId),
			new NameFuncPair("Get_GroupId", Get_GroupId),
			new NameFuncPair("Get_Souls", Get_Souls),
			new NameFuncPair("Get_MonsterSoulPieceId", Get_MonsterSoulPieceId),
			new NameFuncPair("Get_Num", Get_Num),
			new NameFuncPair("Get_Version", Get_Version),
			new NameFuncPair("New", __New)
		};
		lua.L_NewLib(nfuncs);
		// Copy of the table for the __index assignment; SetField pops it, so only the original
		// remains when OpenLib returns 1.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "MonsterSoulPieceGroupData", new MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData());
		return 1;
	}

	static int Get_MonsterSoulPieceGroupId(ILuaState lua)
	{
		object self;
		// Rejects calls that lack an instance in slot 1, which is what a dot-call rather than a
		// colon-call produces.
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_MonsterSoulPieceGroupId is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData).MonsterSoulPieceGroupId);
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
		lua.PushInteger((self as MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData).GroupId);
		return 1;
	}

	static int Get_Souls(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_Souls is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		// Souls goes out through PushInteger like the id fields, so Lua receives a plain number.
		lua.PushInteger((self as MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData).Souls);
		return 1;
	}

	static int Get_MonsterSoulPieceId(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_MonsterSoulPieceId is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData).MonsterSoulPieceId);
		return 1;
	}

	static int Get_Num(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_Num is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData).Num);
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
		// Version is the literal 0 for every record, whatever the record holds.
		lua.PushInteger(0);
		return 1;
	}
}
