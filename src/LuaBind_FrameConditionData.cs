/*
 * Gives Lua read access to the fields of FrameConditionTable.FrameConditionData records. New
 * pushes an empty wrapped record. Each Get_ function checks that its first argument is a table,
 * unwraps the record and pushes one field value. Five getters push integers, and Get_Description
 * pushes a string or nil.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
public sealed class LuaBind_FrameConditionData : ICpLuaModule
{
	private static NameFuncPair[] __function_array = new NameFuncPair[]{		new NameFuncPair("Get_FrameConditionId", Get_FrameConditionId)  ,		new NameFuncPair("Get_FrameId", Get_FrameId)  ,		new NameFuncPair("Get_FrameConditionType", Get_FrameConditionType)  ,		new NameFuncPair("Get_Description", Get_Description)  ,		new NameFuncPair("Get_ConditionValue", Get_ConditionValue)  ,		new NameFuncPair("Get_SortId", Get_SortId)  ,
		new NameFuncPair("New", __New)
	};

	public string Name {
		get {
			return "FrameConditionData";
		}
	}

	public Type OriginalType {
		get {
			// This nested record type is what the getters cast the unwrapped instance to.
			return typeof( FrameConditionTable.FrameConditionData );
		}
	}

	public int OpenLib(ILuaState lua)
	{
		lua.L_NewLib(__function_array);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return  1;
	}

	public static int __New(ILuaState lua) {
		 CpLuaStackControl.PushInstance( lua, "FrameConditionData", new FrameConditionTable.FrameConditionData() );
		return 1;
	}	

	private static int Get_FrameConditionId(ILuaState lua) {
		// Guards against a call without self. The message names the function, so the error shows
		// which call failed.
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error("Get_FrameConditionId is function not static.");
		}

		FrameConditionTable.FrameConditionData insInstance = CpLuaStackControl.ToInstance( lua, 1 ) as FrameConditionTable.FrameConditionData;
		// The stack is not cleared here, so the receiver stays below the pushed value. Returning 1
		// hands back only the top value, which is the field.
		lua.PushInteger( insInstance.FrameConditionId );
		return 1;
	}

	private static int Get_FrameId(ILuaState lua) {
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error("Get_FrameId is function not static.");
		}

		FrameConditionTable.FrameConditionData insInstance = CpLuaStackControl.ToInstance( lua, 1 ) as FrameConditionTable.FrameConditionData;
		lua.PushInteger( insInstance.FrameId );
		return 1;
	}

	private static int Get_FrameConditionType(ILuaState lua) {
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error("Get_FrameConditionType is function not static.");
		}

		FrameConditionTable.FrameConditionData insInstance = CpLuaStackControl.ToInstance( lua, 1 ) as FrameConditionTable.FrameConditionData;
		// FrameConditionType is pushed as a plain integer, not as a name, so Lua compares it with
		// numbers.
		lua.PushInteger( insInstance.FrameConditionType );
		return 1;
	}

	private static int Get_Description(ILuaState lua) {
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error("Get_Description is function not static.");
		}

		FrameConditionTable.FrameConditionData insInstance = CpLuaStackControl.ToInstance( lua, 1 ) as FrameConditionTable.FrameConditionData;
		// A null Description becomes nil instead of being passed to PushString, so Lua can test it
		// with a plain nil check.
		if( insInstance.Description == null ) {
			lua.PushNil();
		}else {
		lua.PushString( insInstance.Description );
		}
		return 1;
	}

	private static int Get_ConditionValue(ILuaState lua) {
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error("Get_ConditionValue is function not static.");
		}

		FrameConditionTable.FrameConditionData insInstance = CpLuaStackControl.ToInstance( lua, 1 ) as FrameConditionTable.FrameConditionData;
		lua.PushInteger( insInstance.ConditionValue );
		return 1;
	}

	private static int Get_SortId(ILuaState lua) {
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error("Get_SortId is function not static.");
		}

		FrameConditionTable.FrameConditionData insInstance = CpLuaStackControl.ToInstance( lua, 1 ) as FrameConditionTable.FrameConditionData;
		lua.PushInteger( insInstance.SortId );
		return 1;
	}
}
