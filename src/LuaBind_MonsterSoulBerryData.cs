/*
 * Exposes MonsterSoulBerryData records to UniLua scripts: an id, a name, a description, a rank, a
 * soul value, an attribute and a tribe. OpenLib builds one table of getters plus New and sets it
 * as its own __index. Each getter takes the record as argument 1, unwraps it through
 * CpLuaStackControl.ToInstance and pushes one value. The two string fields, Name and Description,
 * become nil when null, integer fields go through PushInteger, and Get_Version reports 0.
 */
#pragma warning disable 0164
#pragma warning disable 0219

using System;
using UnityEngine;

using SELLEVIK.Zenbevan.Script;
using UniLua;

using static MonsterSoulBerryTable;

public sealed class LuaBind_MonsterSoulBerryData : ICpLuaModule
{
	public LuaBind_MonsterSoulBerryData()
	{
	}

	/* ------------------------------------------------------------- *
	 * ICpLuaModule Member
	 * ------------------------------------------------------------- */

	/// モジュール名
	public string Name
	{
		get
		{
			return "MonsterSoulBerryData";
		}
	}

	/// オリジナル型
	public Type OriginalType
	{
		get
		{
			return typeof (MonsterSoulBerryData);
		}
	}

	/// モジュールクラスの初期化
	public int OpenLib ( ILuaState lua )
	{
		// Eight getters and New are registered. Only New works without a record argument.
		NameFuncPair[] define = new NameFuncPair[]
		{
			new NameFuncPair( "Get_MonsterSoulBerryId"    , Get_MonsterSoulBerryId ) ,
			new NameFuncPair( "Get_Name"    , Get_Name ) ,
			new NameFuncPair( "Get_Description"    , Get_Description ) ,
			new NameFuncPair( "Get_Rank"    , Get_Rank ) ,
			new NameFuncPair( "Get_Soul"    , Get_Soul ) ,
			new NameFuncPair( "Get_Attribute"    , Get_Attribute ) ,
			new NameFuncPair( "Get_Tribe"    , Get_Tribe ) ,
			new NameFuncPair( "Get_Version"    , Get_Version ) ,
			new NameFuncPair( "New" , __New ) ,
		} ;

		// Makes the function table and stores a copy of it as its own __index. Through a
		// metatable, keys a record lacks then find these functions.
		lua.L_NewLib( define );
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );

		// Leaves exactly one value, the library table, as the result.
		return 1;
	}

	/// インスタンス作成関数
	public static int __New ( ILuaState lua )
	{
		// The name string here must match Name for the pushed record to be tagged with this
		// module.
		CpLuaStackControl.PushInstance( lua, "MonsterSoulBerryData", new MonsterSoulBerryData() );
		return 1;
	}
	private static int Get_MonsterSoulBerryId ( ILuaState lua )
	{
		// Guards against dot-call syntax: when argument 1 is not a table, L_Error raises a Lua
		// error with the function's name.
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_MonsterSoulBerryId is function not static." ) ;
		}
		MonsterSoulBerryData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterSoulBerryData;
		lua.PushInteger( data.MonsterSoulBerryId ) ;
		return 1 ;
	}
	private static int Get_Name ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Name is function not static." ) ;
		}
		MonsterSoulBerryData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterSoulBerryData;
		// Null becomes nil for scripts, and an empty Name is still pushed as a string.
		if ( data.Name == null )
		{
			lua.PushNil() ;
		}
		else
		{
			lua.PushString( data.Name ) ;
		}
		return 1 ;
	}
	private static int Get_Description ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Description is function not static." ) ;
		}
		MonsterSoulBerryData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterSoulBerryData;
		// Description follows the same null-to-nil rule as Name.
		if ( data.Description == null )
		{
			lua.PushNil() ;
		}
		else
		{
			lua.PushString( data.Description ) ;
		}
		return 1 ;
	}
	private static int Get_Rank ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Rank is function not static." ) ;
		}
		MonsterSoulBerryData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterSoulBerryData;
		lua.PushInteger( data.Rank ) ;
		return 1 ;
	}
	private static int Get_Soul ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Soul is function not static." ) ;
		}
		MonsterSoulBerryData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterSoulBerryData;
		// Soul is pushed as an integer unchanged.
		lua.PushInteger( data.Soul ) ;
		return 1 ;
	}
	private static int Get_Attribute ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Attribute is function not static." ) ;
		}
		MonsterSoulBerryData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterSoulBerryData;
		lua.PushInteger( data.Attribute ) ;
		return 1 ;
	}
	private static int Get_Tribe ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Tribe is function not static." ) ;
		}
		MonsterSoulBerryData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterSoulBerryData;
		lua.PushInteger( data.Tribe ) ;
		return 1 ;
	}
	private static int Get_Version ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Version is function not static." ) ;
		}
		MonsterSoulBerryData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterSoulBerryData;
		// Pushes 0 for any record.
		lua.PushInteger( 0 ) ;
		return 1 ;
	}
}
