/*
 * Exposes the fields of WorldAdviceResultTable.WorldAdviceResultData to Lua as a module named
 * "WorldAdviceResultData". OpenLib builds one table that holds a constructor and one getter per
 * field, and sets the table's "__index" to the table itself. Each getter takes the object as its
 * first argument, as with Lua's colon call syntax. It recovers the C# instance through
 * CpLuaStackControl.ToInstance and pushes exactly one value back. Numeric fields come back as Lua
 * integers, and text fields come back as strings, or nil when the C# value is null.
 */
using System;
using SELLEVIK.Zenbevan.Script;
using UniLua;


/// <summary>
/// Name and OriginalType pair the Lua-facing module name with the C# type whose instances the
/// getters read.
/// </summary>
public sealed class LuaBind_WorldAdviceResultData: ICpLuaModule
{
	public LuaBind_WorldAdviceResultData() {}

	public string Name
	{
		get { return "WorldAdviceResultData"; }
	}

	public Type OriginalType
	{
		get { return typeof(WorldAdviceResultTable.WorldAdviceResultData); }
	}

	public int OpenLib( ILuaState lua )
	{
		// The first string in each pair is the key scripts look up, so __New is reached as "New"
		// while each getter keeps its own name.
		var funcs = new NameFuncPair[]
		{
			new NameFuncPair( "Get_WorldAdviceResultId", Get_WorldAdviceResultId ),
			new NameFuncPair( "Get_Type", Get_Type ),
			new NameFuncPair( "Get_Title", Get_Title ),
			new NameFuncPair( "Get_SubTitle", Get_SubTitle ),
			new NameFuncPair( "Get_Description", Get_Description ),
			new NameFuncPair( "Get_ButtonText", Get_ButtonText ),
			new NameFuncPair( "Get_RecommendMonsterIds", Get_RecommendMonsterIds ),
			new NameFuncPair( "Get_AbilityIconIds", Get_AbilityIconIds ),
			new NameFuncPair( "Get_MovieUrl", Get_MovieUrl ),
			new NameFuncPair( "Get_WikiUrl", Get_WikiUrl ),
			new NameFuncPair( "Get_LowLevel", Get_LowLevel ),
			new NameFuncPair( "Get_HighLevel", Get_HighLevel ),
			new NameFuncPair( "New", __New ),
		 };
		
		// Creates a new table, stores each name/function pair in it and leaves the table on top of
		// the Lua stack.
		lua.L_NewLib( funcs );
		
		// Duplicates the table so SetField can consume the copy: SetField(-2, "__index") stores it
		// into the original. When this table serves as a metatable, lookups of missing keys then
		// resolve to these functions.
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );
		// One result, the module table still on the stack, is returned to Lua.
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	public static int __New( ILuaState lua )
	{
		// Builds an instance with default field values and pushes it under the same string that
		// Name returns; the pushed object is the single return value.
		CpLuaStackControl.PushInstance( lua, "WorldAdviceResultData", new WorldAdviceResultTable.WorldAdviceResultData() );
		return 1;
	}
	
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_WorldAdviceResultId( ILuaState lua )
	{
		// Index 1 is the receiver. A dot call with no object, or any non-table first argument,
		// raises a Lua error here instead of reaching ToInstance.
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_WorldAdviceResultId is function not static." );
		}
		
		// ToInstance maps the Lua table back to its C# object. The as-cast gives null rather than
		// throwing when the object is of another type.
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		// Pushed as a Lua integer; like every getter here, it returns one value.
		lua.PushInteger( self.WorldAdviceResultId );
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_Type( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_Type is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		lua.PushInteger( self.Type );
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_Title( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_Title is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		// A null string becomes nil, so null never reaches PushString and scripts can test the
		// result for truthiness.
		if ( self.Title == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.Title );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_SubTitle( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_SubTitle is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		if ( self.SubTitle == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.SubTitle );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_Description( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_Description is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		if ( self.Description == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.Description );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_ButtonText( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_ButtonText is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		if ( self.ButtonText == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.ButtonText );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_RecommendMonsterIds( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_RecommendMonsterIds is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		// RecommendMonsterIds reaches Lua as a single string, not as a Lua table of ids; it is nil
		// when unset.
		if ( self.RecommendMonsterIds == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.RecommendMonsterIds );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_AbilityIconIds( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_AbilityIconIds is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		// AbilityIconIds is handled the same way: one string, or nil when unset.
		if ( self.AbilityIconIds == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.AbilityIconIds );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_MovieUrl( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_MovieUrl is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		// MovieUrl is returned unchanged as text, or nil when null.
		if ( self.MovieUrl == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.MovieUrl );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_WikiUrl( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_WikiUrl is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		// WikiUrl follows the same null-to-nil rule as the other text fields.
		if ( self.WikiUrl == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.WikiUrl );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_LowLevel( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_LowLevel is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		// LowLevel is read on its own. A script that needs both bounds calls this getter and
		// Get_HighLevel separately.
		lua.PushInteger( self.LowLevel );
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_HighLevel( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_HighLevel is function not static." );
		}
		
		WorldAdviceResultTable.WorldAdviceResultData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAdviceResultTable.WorldAdviceResultData;
		
		// HighLevel is pushed as an integer without reference to LowLevel.
		lua.PushInteger( self.HighLevel );
		return 1;
	}
	
}
