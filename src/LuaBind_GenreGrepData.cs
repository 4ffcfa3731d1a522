/*
 * Lets Lua scripts create GenreGrepTable.GenreGrepData rows and read their fields. OpenLib
 * registers a library table holding a getter per field plus New. Each getter takes the wrapped row
 * as self in slot 1 and pushes one field value as its single result.
 */
using UnityEngine;
using System;
using UniLua;

public sealed class LuaBind_GenreGrepData : SELLEVIK.Zenbevan.Script.ICpLuaModule
{
	/// <summary>
	/// The library name matches the "GenreGrepData" label that __New gives to pushed instances.
	/// </summary>
	public string Name
	{
		get { return "GenreGrepData"; }
	}
	
	public Type OriginalType
	{
		get { return typeof(GenreGrepTable.GenreGrepData); }
	}
	

	/// <summary>
	/// New temporaily
	/// </summary>
	public int OpenLib(UniLua.ILuaState lua) {
		// Maps Lua-visible names to the C# functions. Getters are meant for colon calls such as
		// row:Get_Name(), which put the row in slot 1.
		NameFuncPair[] funcs = {
			new NameFuncPair("Get_GenreGrepId", Get_GenreGrepId),
			new NameFuncPair("Get_Type", Get_Type),
			new NameFuncPair("Get_ArvalBytype", Get_ArvalBytype),
			new NameFuncPair("Get_Name", Get_Name),
			new NameFuncPair("Get_Sort", Get_Sort),
			new NameFuncPair("New", __New),
		};


		lua.L_NewLib(funcs);
		// Duplicating the table and storing the copy as its own __index lets the library serve as
		// a metatable whose missing-key lookups fall back to these functions. The table stays on
		// the stack as the one result.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	
	/// <summary>
	/// New function
	/// </summary>
	public static int __New( UniLua.ILuaState lua )
	{
		var instance = new GenreGrepTable.GenreGrepData();
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance( lua, "GenreGrepData", instance );
		return 1;
	}

	
	//static methods.




	//data member Get_GenreGrepId.
	private static int Get_GenreGrepId( UniLua.ILuaState lua )
	{
		// A non-table slot 1, as from a dot call without self, raises a Lua error instead of
		// reaching the cast.
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_GenreGrepId is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as GenreGrepTable.GenreGrepData;
		// The stack is not cleared first, so the integer is pushed above the arguments. Returning
		// 1 hands Lua only this top value.
		lua.PushInteger( obj.GenreGrepId );
		return 1;
	}



	//data member Get_Type.
	private static int Get_Type( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_Type is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as GenreGrepTable.GenreGrepData;
		lua.PushInteger( obj.Type );
		return 1;
	}



	//data member Get_ArvalBytype.
	private static int Get_ArvalBytype( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_ArvalBytype is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as GenreGrepTable.GenreGrepData;
		// A null string becomes Lua nil rather than a string value; Get_Name does the same.
		if( obj.ArvalBytype == null ) lua.PushNil(); else lua.PushString( obj.ArvalBytype );
		return 1;
	}



	//data member Get_Name.
	private static int Get_Name( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_Name is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as GenreGrepTable.GenreGrepData;
		if( obj.Name == null ) lua.PushNil(); else lua.PushString( obj.Name );
		return 1;
	}



	//data member Get_Sort.
	private static int Get_Sort( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_Sort is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as GenreGrepTable.GenreGrepData;
		lua.PushInteger( obj.Sort );
		return 1;
	}

}
