/*
 * Exposes MonsterExperienceData records, which pair an experience type and level with an
 * experience amount, to UniLua scripts. OpenLib builds one table of getters plus New and makes it
 * its own __index. Every getter reads argument 1 as the record and pushes one integer. Get_Version
 * gives 0.
 */
#pragma warning disable 0164
#pragma warning disable 0219

using System;
using UnityEngine;

using SELLEVIK.Zenbevan.Script;
using UniLua;

using static MonsterExperienceTable;

public sealed class LuaBind_MonsterExperienceData : ICpLuaModule
{
	public LuaBind_MonsterExperienceData()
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
			return "MonsterExperienceData";
		}
	}

	/// オリジナル型
	public Type OriginalType
	{
		get
		{
			return typeof (MonsterExperienceData);
		}
	}

	/// モジュールクラスの初期化
	public int OpenLib ( ILuaState lua )
	{
		// New creates records. Every other entry reads a field from the record passed as argument
		// 1.
		NameFuncPair[] define = new NameFuncPair[]
		{
			new NameFuncPair( "Get_MonsterExperienceId"    , Get_MonsterExperienceId ) ,
			new NameFuncPair( "Get_ExperienceType"    , Get_ExperienceType ) ,
			new NameFuncPair( "Get_Level"    , Get_Level ) ,
			new NameFuncPair( "Get_ExperienceNum"    , Get_ExperienceNum ) ,
			new NameFuncPair( "Get_Version"    , Get_Version ) ,
			new NameFuncPair( "New" , __New ) ,
		} ;

		// Builds the function table, then stores a copy of it under its own __index key. Lookups
		// through it as a metatable then fall back to these functions.
		lua.L_NewLib( define );
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );

		return 1;
	}

	/// インスタンス作成関数
	public static int __New ( ILuaState lua )
	{
		// Pushes a new record tagged with the module name from Name.
		CpLuaStackControl.PushInstance( lua, "MonsterExperienceData", new MonsterExperienceData() );
		return 1;
	}
	private static int Get_MonsterExperienceId ( ILuaState lua )
	{
		// A first argument that is not a table means the getter was called without a record.
		// L_Error then raises a Lua error naming the function.
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_MonsterExperienceId is function not static." ) ;
		}
		MonsterExperienceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterExperienceData;
		lua.PushInteger( data.MonsterExperienceId ) ;
		return 1 ;
	}
	private static int Get_ExperienceType ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_ExperienceType is function not static." ) ;
		}
		MonsterExperienceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterExperienceData;
		lua.PushInteger( data.ExperienceType ) ;
		return 1 ;
	}
	private static int Get_Level ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Level is function not static." ) ;
		}
		MonsterExperienceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterExperienceData;
		lua.PushInteger( data.Level ) ;
		return 1 ;
	}
	private static int Get_ExperienceNum ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_ExperienceNum is function not static." ) ;
		}
		MonsterExperienceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterExperienceData;
		// ExperienceNum goes to Lua as an integer through PushInteger.
		lua.PushInteger( data.ExperienceNum ) ;
		return 1 ;
	}
	private static int Get_Version ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Version is function not static." ) ;
		}
		MonsterExperienceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterExperienceData;
		// Always 0, whatever record is given.
		lua.PushInteger( 0 ) ;
		return 1 ;
	}
}
