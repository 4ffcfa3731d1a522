/*
 * Makes MonsterEvolutionPieceData records readable from UniLua scripts through a module of getters
 * plus a New constructor. OpenLib puts every function into one table that is also its own __index.
 * Each getter takes the wrapped record as argument 1, unwraps it with CpLuaStackControl.ToInstance
 * and pushes one field back. Integer fields go out through PushInteger, a null Name becomes nil,
 * and Get_Version always answers 0. The module keeps no state between calls.
 */
#pragma warning disable 0164
#pragma warning disable 0219

using System;
using UnityEngine;

using SELLEVIK.Zenbevan.Script;
using UniLua;

using static MonsterEvolutionPieceTable;

public sealed class LuaBind_MonsterEvolutionPieceData : ICpLuaModule
{
	public LuaBind_MonsterEvolutionPieceData()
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
			return "MonsterEvolutionPieceData";
		}
	}

	/// オリジナル型
	public Type OriginalType
	{
		get
		{
			return typeof (MonsterEvolutionPieceData);
		}
	}

	/// モジュールクラスの初期化
	public int OpenLib ( ILuaState lua )
	{
		// Each pair binds a Lua-visible name to a static handler; New is the only entry that needs
		// no record.
		NameFuncPair[] define = new NameFuncPair[]
		{
			new NameFuncPair( "Get_MonsterEvolutionPieceId"    , Get_MonsterEvolutionPieceId ) ,
			new NameFuncPair( "Get_Name"    , Get_Name ) ,
			new NameFuncPair( "Get_Rank"    , Get_Rank ) ,
			new NameFuncPair( "Get_Attribute"    , Get_Attribute ) ,
			new NameFuncPair( "Get_Tribe"    , Get_Tribe ) ,
			new NameFuncPair( "Get_ExchangeCrystalNum"    , Get_ExchangeCrystalNum ) ,
			new NameFuncPair( "Get_Version"    , Get_Version ) ,
			new NameFuncPair( "New" , __New ) ,
		} ;

		// L_NewLib leaves a new table holding these functions on top of the stack.
		lua.L_NewLib( define );
		// Storing a copy of the table as its own __index lets it serve as a metatable, so a key a
		// record lacks is looked up among these functions.
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );

		// One Lua result: the library table still on the stack.
		return 1;
	}

	/// インスタンス作成関数
	public static int __New ( ILuaState lua )
	{
		// Wraps a freshly constructed record under the same literal that Name returns, so the two
		// strings should change together.
		CpLuaStackControl.PushInstance( lua, "MonsterEvolutionPieceData", new MonsterEvolutionPieceData() );
		return 1;
	}
	private static int Get_MonsterEvolutionPieceId ( ILuaState lua )
	{
		// Argument 1 must be the record's table, so scripts call
		// obj:Get_MonsterEvolutionPieceId(); any other first argument raises a Lua error through
		// L_Error.
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_MonsterEvolutionPieceId is function not static." ) ;
		}
		MonsterEvolutionPieceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceData;
		lua.PushInteger( data.MonsterEvolutionPieceId ) ;
		return 1 ;
	}
	private static int Get_Name ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Name is function not static." ) ;
		}
		MonsterEvolutionPieceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceData;
		// A null Name reaches Lua as nil, while an empty string stays a string.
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
	private static int Get_Rank ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Rank is function not static." ) ;
		}
		MonsterEvolutionPieceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceData;
		lua.PushInteger( data.Rank ) ;
		return 1 ;
	}
	private static int Get_Attribute ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Attribute is function not static." ) ;
		}
		MonsterEvolutionPieceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceData;
		lua.PushInteger( data.Attribute ) ;
		return 1 ;
	}
	private static int Get_Tribe ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Tribe is function not static." ) ;
		}
		MonsterEvolutionPieceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceData;
		lua.PushInteger( data.Tribe ) ;
		return 1 ;
	}
	private static int Get_ExchangeCrystalNum ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_ExchangeCrystalNum is function not static." ) ;
		}
		MonsterEvolutionPieceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceData;
		lua.PushInteger( data.ExchangeCrystalNum ) ;
		return 1 ;
	}
	private static int Get_Version ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Version is function not static." ) ;
		}
		MonsterEvolutionPieceData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceData;
		// Pushes 0 whichever record is passed.
		lua.PushInteger( 0 ) ;
		return 1 ;
	}
}
