/*
 * Exposes the fields of WorldAreaTable.WorldAreaData to Lua as a module named "WorldAreaData".
 * OpenLib registers "New" plus one getter per field in a table whose "__index" is that table
 * itself. Each getter requires a table as its first argument and resolves it to the C# instance
 * via CpLuaStackControl.ToInstance. It then pushes one value: an integer for the id, type,
 * priority and stage id fields, and a string or nil for Name, OpenTime and CloseTime.
 */
using System;
using SELLEVIK.Zenbevan.Script;
using UniLua;


/// <summary>
/// Name and OriginalType tie the Lua module name "WorldAreaData" to the C# type the getters read.
/// </summary>
public sealed class LuaBind_WorldAreaData: ICpLuaModule
{
	public LuaBind_WorldAreaData() {}

	public string Name
	{
		get { return "WorldAreaData"; }
	}

	public Type OriginalType
	{
		get { return typeof(WorldAreaTable.WorldAreaData); }
	}

	public int OpenLib( ILuaState lua )
	{
		// Each string is the key scripts use; "New" maps to __New, and the other keys match their
		// C# method names.
		var funcs = new NameFuncPair[]
		{
			new NameFuncPair( "Get_WorldAreaId", Get_WorldAreaId ),
			new NameFuncPair( "Get_Type", Get_Type ),
			new NameFuncPair( "Get_Priority", Get_Priority ),
			new NameFuncPair( "Get_Name", Get_Name ),
			new NameFuncPair( "Get_OpenTime", Get_OpenTime ),
			new NameFuncPair( "Get_CloseTime", Get_CloseTime ),
			new NameFuncPair( "Get_PrerequisiteStageIds", Get_PrerequisiteStageIds ),
			new NameFuncPair( "Get_ViewStageIds", Get_ViewStageIds ),
			new NameFuncPair( "Get_Version", Get_Version ),
			new NameFuncPair( "New", __New ),
		 };
		
		// Creates the module table with every pair stored in it, on top of the stack.
		lua.L_NewLib( funcs );
		
		// The duplicate is consumed by SetField(-2, "__index"), leaving one table whose __index
		// refers to itself, ready to act as a metatable.
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	public static int __New( ILuaState lua )
	{
		// Pushes a default-constructed instance under the same string the Name property returns.
		CpLuaStackControl.PushInstance( lua, "WorldAreaData", new WorldAreaTable.WorldAreaData() );
		return 1;
	}
	
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_WorldAreaId( ILuaState lua )
	{
		// Rejects calls whose first argument is not a table, such as a dot call with no receiver,
		// by raising a Lua error.
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_WorldAreaId is function not static." );
		}
		
		// The as-cast yields null instead of throwing when the resolved object is some other type.
		WorldAreaTable.WorldAreaData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAreaTable.WorldAreaData;
		
		lua.PushInteger( self.WorldAreaId );
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_Type( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_Type is function not static." );
		}
		
		WorldAreaTable.WorldAreaData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAreaTable.WorldAreaData;
		
		lua.PushInteger( self.Type );
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_Priority( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_Priority is function not static." );
		}
		
		WorldAreaTable.WorldAreaData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAreaTable.WorldAreaData;
		
		// Priority is returned as a plain integer; any ordering between areas is left to the
		// caller.
		lua.PushInteger( self.Priority );
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_Name( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_Name is function not static." );
		}
		
		WorldAreaTable.WorldAreaData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAreaTable.WorldAreaData;
		
		// self.Name is the data object's field and is unrelated to this module's Name property.
		// Null is mapped to nil.
		if ( self.Name == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.Name );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_OpenTime( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_OpenTime is function not static." );
		}
		
		WorldAreaTable.WorldAreaData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAreaTable.WorldAreaData;
		
		// OpenTime is handed over as its stored string, not converted to a number, or nil when
		// null.
		if ( self.OpenTime == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.OpenTime );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_CloseTime( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_CloseTime is function not static." );
		}
		
		WorldAreaTable.WorldAreaData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAreaTable.WorldAreaData;
		
		// CloseTime is treated like OpenTime: the string is returned as is, or nil when absent.
		if ( self.CloseTime == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( self.CloseTime );
		}
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_PrerequisiteStageIds( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_PrerequisiteStageIds is function not static." );
		}
		
		WorldAreaTable.WorldAreaData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAreaTable.WorldAreaData;
		
		// PrerequisiteStageIds is pushed with PushInteger, so Lua receives a single integer here
		// rather than a list.
		lua.PushInteger( self.PrerequisiteStageIds );
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_ViewStageIds( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_ViewStageIds is function not static." );
		}
		
		WorldAreaTable.WorldAreaData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAreaTable.WorldAreaData;
		
		// ViewStageIds is likewise a single integer on the Lua side.
		lua.PushInteger( self.ViewStageIds );
		return 1;
	}
	
	[MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
	private static int Get_Version( ILuaState lua )
	{
		if ( ! lua.IsTable( 1 ) )
		{
			return lua.L_Error( "Get_Version is function not static." );
		}
		
		WorldAreaTable.WorldAreaData self = CpLuaStackControl.ToInstance( lua, 1 ) as WorldAreaTable.WorldAreaData;
		
		lua.PushInteger( 0 );
		return 1;
	}
	
}
