/*
 * Gives Lua read access to soul-piece records: OpenLib registers one getter per field plus New,
 * and sets the library table as its own __index so instances pushed under "MonsterSoulPieceData"
 * find these functions. Each getter takes the instance as argument 1, checks that it is a table,
 * unwraps the record via CpLuaStackControl.ToInstance and pushes one value. Numeric fields go out
 * as Lua integers, the name as a string or nil, and the version as a fixed 0.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;

public sealed class LuaBind_MonsterSoulPieceData : ICpLuaModule
{
	public LuaBind_MonsterSoulPieceData()
	{
	}

	public string Name
	{
		get
		{
			return "MonsterSoulPieceData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(MonsterSoulPieceTable.MonsterSoulPieceData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] nfuncs = new NameFuncPair[]
		{
			new NameFuncPair("Get_MonsterSoulPieceId", Get_MonsterSoulPieceId),
			new NameFuncPair("Get_Name", Get_Name),
			new NameFuncPair("Get_Rank", Get_Rank),
			new NameFuncPair("Get_Attribute", Get_Attribute),
			new NameFuncPair("Get_Tribe", Get_Tribe),
			new NameFuncPair("Get_WorldId", Get_WorldId),
			new NameFuncPair("Get_Version", Get_Version),
			new NameFuncPair("New", __New)
		};
		lua.L_NewLib(nfuncs);
		lua.PushValue(-1);
		// Pops the duplicate pushed above and stores it as the table's own __index, leaving the
		// library table on top for the return of 1.
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		// The record is built by the parameterless constructor; nothing on the stack is read, so
		// arguments passed to New have no effect.
		CpLuaStackControl.PushInstance(lua, "MonsterSoulPieceData", new MonsterSoulPieceTable.MonsterSoulPieceData());
		return 1;
	}

	static int Get_MonsterSoulPieceId(ILuaState lua)
	{
		object self;
		// Called with dot syntax, argument 1 is not the instance table and L_Error raises a Lua
		// error naming this function.
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_MonsterSoulPieceId is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulPieceTable.MonsterSoulPieceData).MonsterSoulPieceId);
		return 1;
	}

	static int Get_Name(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_Name is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		// A null name is pushed as nil; only a non-null string reaches PushString.
		if((self as MonsterSoulPieceTable.MonsterSoulPieceData).Name == null) 
		{
			lua.PushNil();
		} 
		else 
		{
			lua.PushString((self as MonsterSoulPieceTable.MonsterSoulPieceData).Name);
		}
		return 1;
	}

	static int Get_Rank(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_Rank is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulPieceTable.MonsterSoulPieceData).Rank);
		return 1;
	}

	static int Get_Attribute(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_Attribute is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulPieceTable.MonsterSoulPieceData).Attribute);
		return 1;
	}

	static int Get_Tribe(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_Tribe is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulPieceTable.MonsterSoulPieceData).Tribe);
		return 1;
	}

	static int Get_WorldId(ILuaState lua)
	{
		object self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("Get_WorldId is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1);
		lua.PushInteger((self as MonsterSoulPieceTable.MonsterSoulPieceData).WorldId);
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
		// Constant 0 for every record, independent of the fields set on it.
		lua.PushInteger(0);
		return 1;
	}
}
