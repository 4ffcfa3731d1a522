/*
 * Lets Lua scripts create ItemTable.ItemData rows and read their fields. OpenLib builds a library
 * table of getters plus New and makes the table its own __index. Each getter needs the wrapped row
 * as self in slot 1, then pushes one value as its single result. Integer fields go out as Lua
 * integers, and string fields become nil when null.
 */
using UnityEngine;
using System;
using UniLua;

public sealed class LuaBind_ItemData : SELLEVIK.Zenbevan.Script.ICpLuaModule
{
	/// <summary>
	/// The library name matches the "ItemData" label that __New attaches to pushed instances.
	/// </summary>
	public string Name
	{
		get { return "ItemData"; }
	}
	
	public Type OriginalType
	{
		get { return typeof(ItemTable.ItemData); }
	}
	

	/// <summary>
	/// New temporaily
	/// </summary>
	public int OpenLib(UniLua.ILuaState lua) {
		// Maps Lua-visible names to the C# functions. Getters are meant for colon calls such as
		// item:Get_Price(), which pass the item in slot 1.
		NameFuncPair[] funcs = {
			new NameFuncPair("Get_ItemId", Get_ItemId),
			new NameFuncPair("Get_Type", Get_Type),
			new NameFuncPair("Get_Name", Get_Name),
			new NameFuncPair("Get_Description", Get_Description),
			new NameFuncPair("Get_Price", Get_Price),
			new NameFuncPair("Get_Value", Get_Value),
			new NameFuncPair("Get_ExValue1", Get_ExValue1),
			new NameFuncPair("Get_MaxNum", Get_MaxNum),
			new NameFuncPair("Get_Version", Get_Version),
			new NameFuncPair("New", __New),
		};


		lua.L_NewLib(funcs);
		// Storing the duplicated table as its own __index lets the library act as a metatable
		// whose missing-key lookups fall back to these functions. The table stays on the stack and
		// is the one value returned.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	
	/// <summary>
	/// New function
	/// </summary>
	public static int __New( UniLua.ILuaState lua )
	{
		// Creates a fresh row with default field values and takes no arguments from Lua.
		var instance = new ItemTable.ItemData();
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance( lua, "ItemData", instance );
		return 1;
	}

	
	//static methods.




	//data member Get_ItemId.
	private static int Get_ItemId( UniLua.ILuaState lua )
	{
		// A non-table slot 1, as from a dot call without self, raises a Lua error before the cast.
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_ItemId is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as ItemTable.ItemData;
		// The arguments are left on the stack and the integer is pushed above them. Returning 1
		// makes Lua take only this top value.
		lua.PushInteger( obj.ItemId );
		return 1;
	}



	//data member Get_Type.
	private static int Get_Type( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_Type is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as ItemTable.ItemData;
		lua.PushInteger( obj.Type );
		return 1;
	}



	//data member Get_Name.
	private static int Get_Name( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_Name is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as ItemTable.ItemData;
		// A null name becomes nil, so scripts can test for a missing name rather than receiving a
		// string; Get_Description does the same.
		if( obj.Name == null ) lua.PushNil(); else lua.PushString( obj.Name );
		return 1;
	}



	//data member Get_Description.
	private static int Get_Description( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_Description is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as ItemTable.ItemData;
		if( obj.Description == null ) lua.PushNil(); else lua.PushString( obj.Description );
		return 1;
	}



	//data member Get_Price.
	private static int Get_Price( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_Price is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as ItemTable.ItemData;
		lua.PushInteger( obj.Price );
		return 1;
	}



	//data member Get_Value.
	private static int Get_Value( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_Value is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as ItemTable.ItemData;
		lua.PushInteger( obj.Value );
		return 1;
	}



	//data member Get_ExValue1.
	private static int Get_ExValue1( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_ExValue1 is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as ItemTable.ItemData;
		lua.PushInteger( obj.ExValue1 );
		return 1;
	}



	//data member Get_MaxNum.
	private static int Get_MaxNum( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_MaxNum is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as ItemTable.ItemData;
		lua.PushInteger( obj.MaxNum );
		return 1;
	}



	//data member Get_Version.
	private static int Get_Version( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Get_Version is function not static.");

		var obj = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua,1) as ItemTable.ItemData;
		lua.PushInteger( 0 );
		return 1;
	}

}
