/*
 * Gives UniLua scripts read access to MonsterEvolutionPieceGroupData records, which link a group
 * id and a piece id with a count. OpenLib registers the getters and New in one table that is its
 * own __index. Each getter takes the record as argument 1, unwraps it through
 * CpLuaStackControl.ToInstance and pushes one integer. Get_Version always pushes 0.
 */
#pragma warning disable 0164
#pragma warning disable 0219

using System;
using UnityEngine;

using SELLEVIK.Zenbevan.Script;
using UniLua;

using static MonsterEvolutionPieceGroupTable;

public sealed class LuaBind_MonsterEvolutionPieceGroupData : ICpLuaModule
{
	public LuaBind_MonsterEvolutionPieceGroupData()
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
			return "MonsterEvolutionPieceGroupData";
		}
	}

	/// オリジナル型
	public Type OriginalType
	{
		get
		{
			return typeof (MonsterEvolutionPieceGroupData);
		}
	}

	/// モジュールクラスの初期化
	public int OpenLib ( ILuaState lua )
	{
		// Five getters and New; Get_MonsterEvolutionPieceId here reads the piece id stored in a
		// group row.
		NameFuncPair[] define = new NameFuncPair[]
		{
			new NameFuncPair( "Get_MonsterEvolutionPieceGroupId"    , Get_MonsterEvolutionPieceGroupId ) ,
			new NameFuncPair( "Get_GroupId"    , Get_GroupId ) ,
			new NameFuncPair( "Get_MonsterEvolutionPieceId"    , Get_MonsterEvolutionPieceId ) ,
			new NameFuncPair( "Get_Num"    , Get_Num ) ,
			new NameFuncPair( "Get_Version"    , Get_Version ) ,
			new NameFuncPair( "New" , __New ) ,
		} ;

		// The new table of functions is duplicated and set as its own __index. Missing keys on an
		// object that uses it as a metatable then resolve to these functions.
		lua.L_NewLib( define );
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );

		// Returns the single library table left on the stack.
		return 1;
	}

	/// インスタンス作成関数
	public static int __New ( ILuaState lua )
	{
		// The type name given to PushInstance matches Name, and the new record is handed to Lua.
		CpLuaStackControl.PushInstance( lua, "MonsterEvolutionPieceGroupData", new MonsterEvolutionPieceGroupData() );
		return 1;
	}
	private static int Get_MonsterEvolutionPieceGroupId ( ILuaState lua )
	{
		// Rejects calls that lack the record as argument 1, such as Module.Get_GroupId() without a
		// colon, by raising a Lua error.
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_MonsterEvolutionPieceGroupId is function not static." ) ;
		}
		MonsterEvolutionPieceGroupData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceGroupData;
		lua.PushInteger( data.MonsterEvolutionPieceGroupId ) ;
		return 1 ;
	}
	private static int Get_GroupId ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_GroupId is function not static." ) ;
		}
		MonsterEvolutionPieceGroupData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceGroupData;
		lua.PushInteger( data.GroupId ) ;
		return 1 ;
	}
	private static int Get_MonsterEvolutionPieceId ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_MonsterEvolutionPieceId is function not static." ) ;
		}
		MonsterEvolutionPieceGroupData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceGroupData;
		lua.PushInteger( data.MonsterEvolutionPieceId ) ;
		return 1 ;
	}
	private static int Get_Num ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Num is function not static." ) ;
		}
		MonsterEvolutionPieceGroupData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceGroupData;
		// Pushes the stored Num unchanged.
		lua.PushInteger( data.Num ) ;
		return 1 ;
	}
	private static int Get_Version ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Version is function not static." ) ;
		}
		MonsterEvolutionPieceGroupData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterEvolutionPieceGroupData;
		// The value is the constant 0, not a field of the record.
		lua.PushInteger( 0 ) ;
		return 1 ;
	}
}
