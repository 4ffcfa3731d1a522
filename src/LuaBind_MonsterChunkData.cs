/*
 * Exposes MonsterChunkTable.MonsterChunkData to UniLua scripts as a library named
 * MonsterChunkData. OpenLib builds a table of getters plus a New constructor and sets that table
 * as its own __index, so when it serves as a metatable, lookups of missing keys fall through to
 * these functions. Each getter takes the instance table as argument 1, recovers the wrapped object
 * through CpLuaStackControl.ToInstance, pushes one field and returns one result.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_MonsterChunkData : ICpLuaModule
{
    public LuaBind_MonsterChunkData()
    {
    }

    /// <summary>
    /// Library name; __New passes the same string to PushInstance, so the two must be changed
    /// together.
    /// </summary>
    public string Name
    {
        get
        {
            return "MonsterChunkData";
        }
    }

    public Type OriginalType
    {
        get
        {
            return typeof(MonsterChunkTable.MonsterChunkData);
        }
    }

    public int OpenLib(ILuaState lua)
    {
		// Each pair maps a Lua-visible key to a static handler; New is the only entry that does
		// not check argument 1.
		var array = new NameFuncPair[]
		{
			new NameFuncPair("Get_MonsterChunkId", Get_MonsterChunkId),
			new NameFuncPair("Get_SortId", Get_SortId),
			new NameFuncPair("Get_Name", Get_Name),
			new NameFuncPair("Get_Description", Get_Description),
			new NameFuncPair("Get_MonsterId", Get_MonsterId),
			new NameFuncPair("Get_NeedNum", Get_NeedNum),
			new NameFuncPair("Get_Version", Get_Version),
			new NameFuncPair("New", __New),
		};
		lua.L_NewLib(array);

        // Copies the library table to the top, then SetField stores that copy into the original at
        // index -2 under __index, so the table refers to itself.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // The library table is left on the stack as the single result.
        return 1;
    }

    /// <summary>
    /// Pushes a default-constructed MonsterChunkData under the library name and ignores any Lua
    /// arguments.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(
            lua,
            "MonsterChunkData",
            new MonsterChunkTable.MonsterChunkData());

        return 1;
    }

    static int Get_MonsterChunkId(ILuaState lua)
    {
        // Argument 1 must be a table, as when a script calls obj:Get_MonsterChunkId(); a dot call
        // without self raises a Lua error.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterChunkId is function not static.");
        }

        var _MonsterChunkData = CpLuaStackControl.ToInstance(
            lua, 1) as MonsterChunkTable.MonsterChunkData;
        // Integer fields are pushed as Lua integers.
        lua.PushInteger(_MonsterChunkData.MonsterChunkId);
        
        return 1;
    }
    static int Get_SortId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_SortId is function not static.");
        }

        var _MonsterChunkData = CpLuaStackControl.ToInstance(
            lua, 1) as MonsterChunkTable.MonsterChunkData;
        lua.PushInteger(_MonsterChunkData.SortId);
        
        return 1;
    }
    static int Get_Name(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Name is function not static.");
        }

        var _MonsterChunkData = CpLuaStackControl.ToInstance(
            lua, 1) as MonsterChunkTable.MonsterChunkData;
        // A null string is pushed as nil instead of being passed to PushString.
        if (_MonsterChunkData.Name == null)
		{
			lua.PushNil();
		}
		else
	        lua.PushString(_MonsterChunkData.Name);
        
        return 1;
    }
    static int Get_Description(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Description is function not static.");
        }

        var _MonsterChunkData = CpLuaStackControl.ToInstance(
            lua, 1) as MonsterChunkTable.MonsterChunkData;
        // Same null-to-nil handling as Get_Name.
        if (_MonsterChunkData.Description == null)
		{
			lua.PushNil();
		}
		else
	        lua.PushString(_MonsterChunkData.Description);
        
        return 1;
    }
    static int Get_MonsterId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_MonsterId is function not static.");
        }

        var _MonsterChunkData = CpLuaStackControl.ToInstance(
            lua, 1) as MonsterChunkTable.MonsterChunkData;
        lua.PushInteger(_MonsterChunkData.MonsterId);
        
        return 1;
    }
    static int Get_NeedNum(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_NeedNum is function not static.");
        }

        var _MonsterChunkData = CpLuaStackControl.ToInstance(
            lua, 1) as MonsterChunkTable.MonsterChunkData;
        lua.PushInteger(_MonsterChunkData.NeedNum);
        
        return 1;
    }
    static int Get_Version(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_Version is function not static.");
        }

        var _MonsterChunkData = CpLuaStackControl.ToInstance(
            lua, 1) as MonsterChunkTable.MonsterChunkData;
        lua.PushInteger(0);
        
        return 1;
    }
}
