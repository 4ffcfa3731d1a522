/*
 * Exposes WorldStageChunkTable.WorldStageChunkData to UniLua scripts as a library named
 * "WorldStageChunkData", with a constructor and one read-only getter per integer field. OpenLib
 * builds the library table and makes it its own __index, so a table whose metatable is this
 * library finds the getters through method-call syntax. Each getter checks that argument 1 is a
 * table, unwraps the wrapped instance and pushes one field as an integer.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_WorldStageChunkData : ICpLuaModule
{
    #region ICpLuaModule

    public string Name { get { return "WorldStageChunkData"; } }
    public Type OriginalType { get { return typeof(global::WorldStageChunkTable.WorldStageChunkData); } }
    
    public int OpenLib(ILuaState lua)
    {
        // Each pair maps a Lua-visible name to its handler, and "New" maps to the static
        // constructor __New.
        var reg = new NameFuncPair[]
        {
            new NameFuncPair("Get_WorldStageChunkId", Get_WorldStageChunkId),
            new NameFuncPair("Get_WorldStageId", Get_WorldStageId),
            new NameFuncPair("Get_AssetCategory", Get_AssetCategory),
            new NameFuncPair("Get_AssetValue", Get_AssetValue),
            new NameFuncPair("Get_AssetNum", Get_AssetNum),
            new NameFuncPair("Get_Lot", Get_Lot),
            new NameFuncPair("New", __New),
        };
        
        lua.L_NewLib(reg);
        
        // Duplicates the new library table so that SetField below consumes the copy, leaving
        // lib.__index = lib with the original still on the stack.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        
        // One result: the library table left on top of the stack.
        return (1);
    }
    
    #endregion
    
    #region C# to Lua メソッド呼び出し

    public static int __New(ILuaState lua)
    {
        var instance = new global::WorldStageChunkTable.WorldStageChunkData();
        // Wraps the default-constructed object under the library name, leaving it as the single
        // return value.
        lua.PushInstance("WorldStageChunkData", instance);
        return (1);
    }

    private static int Get_WorldStageChunkId(ILuaState lua)
    {
        // Argument 1 must be the self table, so a dot call without an instance, such as
        // WorldStageChunkData.Get_WorldStageChunkId(), raises a Lua error.
        if ( false == lua.IsTable(1) ) { return (lua.L_Error("Get_WorldStageChunkId is function not static.")); }
        var self = lua.ToInstance(1) as global::WorldStageChunkTable.WorldStageChunkData;
        lua.PushInteger(self.WorldStageChunkId);
        return (1);
    }

    private static int Get_WorldStageId(ILuaState lua)
    {
        if ( false == lua.IsTable(1) ) { return (lua.L_Error("Get_WorldStageId is function not static.")); }
        var self = lua.ToInstance(1) as global::WorldStageChunkTable.WorldStageChunkData;
        lua.PushInteger(self.WorldStageId);
        return (1);
    }

    private static int Get_AssetCategory(ILuaState lua)
    {
        if ( false == lua.IsTable(1) ) { return (lua.L_Error("Get_AssetCategory is function not static.")); }
        var self = lua.ToInstance(1) as global::WorldStageChunkTable.WorldStageChunkData;
        lua.PushInteger(self.AssetCategory);
        return (1);
    }

    private static int Get_AssetValue(ILuaState lua)
    {
        if ( false == lua.IsTable(1) ) { return (lua.L_Error("Get_AssetValue is function not static.")); }
        var self = lua.ToInstance(1) as global::WorldStageChunkTable.WorldStageChunkData;
        lua.PushInteger(self.AssetValue);
        return (1);
    }

    private static int Get_AssetNum(ILuaState lua)
    {
        if ( false == lua.IsTable(1) ) { return (lua.L_Error("Get_AssetNum is function not static.")); }
        var self = lua.ToInstance(1) as global::WorldStageChunkTable.WorldStageChunkData;
        lua.PushInteger(self.AssetNum);
        return (1);
    }

    private static int Get_Lot(ILuaState lua)
    {
        if ( false == lua.IsTable(1) ) { return (lua.L_Error("Get_Lot is function not static.")); }
        var self = lua.ToInstance(1) as global::WorldStageChunkTable.WorldStageChunkData;
        lua.PushInteger(self.Lot);
        return (1);
    }

    #endregion
}
