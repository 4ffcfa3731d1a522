/*
 * Lets UniLua scripts read MonsterRebirthRelationData records, which tie a base monster category
 * to a needed category with a target type, an index, a relation string and a need type and value.
 * OpenLib registers the getters and New in one table that doubles as its own __index. Each getter
 * expects the record as argument 1, unwraps it with CpLuaStackControl.ToInstance and pushes one
 * value. Relation is the only string field and comes back as nil when null. Unlike the other
 * record bindings, no Get_Version is registered.
 */
#pragma warning disable 0164
#pragma warning disable 0219

using System;
using UnityEngine;

using SELLEVIK.Zenbevan.Script;
using UniLua;

using static MonsterRebirthRelationTable;

public sealed class LuaBind_MonsterRebirthRelationData : ICpLuaModule
{
	public LuaBind_MonsterRebirthRelationData()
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
			return "MonsterRebirthRelationData";
		}
	}

	/// オリジナル型
	public Type OriginalType
	{
		get
		{
			return typeof (MonsterRebirthRelationData);
		}
	}

	/// モジュールクラスの初期化
	public int OpenLib ( ILuaState lua )
	{
		// Eight getters plus New. Adding a getter means writing its handler and listing it here,
		// or Lua will not see it.
		NameFuncPair[] define = new NameFuncPair[]
		{
			new NameFuncPair( "Get_MonsterRebirthRelationId"    , Get_MonsterRebirthRelationId ) ,
			new NameFuncPair( "Get_BaseMonsterCategoryId"    , Get_BaseMonsterCategoryId ) ,
			new NameFuncPair( "Get_TargetType"    , Get_TargetType ) ,
			new NameFuncPair( "Get_NeedMonsterCategoryId"    , Get_NeedMonsterCategoryId ) ,
			new NameFuncPair( "Get_Idx"    , Get_Idx ) ,
			new NameFuncPair( "Get_Relation"    , Get_Relation ) ,
			new NameFuncPair( "Get_NeedType"    , Get_NeedType ) ,
			new NameFuncPair( "Get_NeedValue"    , Get_NeedValue ) ,
			new NameFuncPair( "New" , __New ) ,
		} ;

		// L_NewLib creates the table of these functions on top of the stack.
		lua.L_NewLib( define );
		// The copy becomes the table's own __index, so the table can act as a metatable that
		// resolves method names to these functions.
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );

		// One result: the library table.
		return 1;
	}

	/// インスタンス作成関数
	public static int __New ( ILuaState lua )
	{
		// Creates an empty record and pushes it under the name Name returns.
		CpLuaStackControl.PushInstance( lua, "MonsterRebirthRelationData", new MonsterRebirthRelationData() );
		return 1;
	}
	private static int Get_MonsterRebirthRelationId ( ILuaState lua )
	{
		// Scripts must call obj:Get_MonsterRebirthRelationId(); without the record as argument 1
		// the call fails with a Lua error.
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_MonsterRebirthRelationId is function not static." ) ;
		}
		MonsterRebirthRelationData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterRebirthRelationData;
		lua.PushInteger( data.MonsterRebirthRelationId ) ;
		return 1 ;
	}
	private static int Get_BaseMonsterCategoryId ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_BaseMonsterCategoryId is function not static." ) ;
		}
		MonsterRebirthRelationData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterRebirthRelationData;
		lua.PushInteger( data.BaseMonsterCategoryId ) ;
		return 1 ;
	}
	private static int Get_TargetType ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_TargetType is function not static." ) ;
		}
		MonsterRebirthRelationData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterRebirthRelationData;
		lua.PushInteger( data.TargetType ) ;
		return 1 ;
	}
	private static int Get_NeedMonsterCategoryId ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_NeedMonsterCategoryId is function not static." ) ;
		}
		MonsterRebirthRelationData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterRebirthRelationData;
		lua.PushInteger( data.NeedMonsterCategoryId ) ;
		return 1 ;
	}
	private static int Get_Idx ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Idx is function not static." ) ;
		}
		MonsterRebirthRelationData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterRebirthRelationData;
		// Idx is pushed as stored, with no offset for Lua's one-based indexing.
		lua.PushInteger( data.Idx ) ;
		return 1 ;
	}
	private static int Get_Relation ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_Relation is function not static." ) ;
		}
		MonsterRebirthRelationData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterRebirthRelationData;
		// A null Relation is pushed as nil so scripts can test it with "if not"; an empty string
		// still counts as true in Lua.
		if ( data.Relation == null )
		{
			lua.PushNil() ;
		}
		else
		{
			lua.PushString( data.Relation ) ;
		}
		return 1 ;
	}
	private static int Get_NeedType ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_NeedType is function not static." ) ;
		}
		MonsterRebirthRelationData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterRebirthRelationData;
		lua.PushInteger( data.NeedType ) ;
		return 1 ;
	}
	private static int Get_NeedValue ( ILuaState lua )
	{
		if ( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "Get_NeedValue is function not static." ) ;
		}
		MonsterRebirthRelationData data = CpLuaStackControl.ToInstance( lua, 1 ) as MonsterRebirthRelationData;
		// NeedValue is pushed as an integer, with no lookup keyed on NeedType.
		lua.PushInteger( data.NeedValue ) ;
		return 1 ;
	}
}
