/*
 * Exposes BrotherAbilityTable.BrotherAbilityData to Lua scripts as a library of read-only getters
 * plus a constructor. OpenLib builds the library table, which also serves as its own __index
 * target. New wraps a fresh C# object through CpLuaStackControl.PushInstance. Each getter takes
 * that wrapped object as argument 1, unwraps it with ToInstance and pushes one field.
 */
using System;
using UniLua;

public sealed class LuaBind_BrotherAbilityData : SELLEVIK.Zenbevan.Script.ICpLuaModule {
    public LuaBind_BrotherAbilityData() {
    }

    public string Name {
        get {
            return "BrotherAbilityData";
        }
    }

    public Type OriginalType {
        get {
            return typeof(BrotherAbilityTable.BrotherAbilityData);
        }
    }

    /// <summary>
    /// Registers the five functions in a new table. It then duplicates the table and stores the
    /// copy under the table's own __index key, so an instance whose metatable is this table
    /// resolves method names to these functions. SetField pops the copy, which leaves the table as
    /// the one returned value.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua) {
        UniLua.NameFuncPair[] funcs = new NameFuncPair[5];
        funcs[0] = new NameFuncPair("Get_BrotherAbilityId", new CSharpFunctionDelegate(LuaBind_BrotherAbilityData.Get_BrotherAbilityId));
        funcs[1] = new NameFuncPair("Get_BrotherAbilityGroupId", new CSharpFunctionDelegate(LuaBind_BrotherAbilityData.Get_BrotherAbilityGroupId));
        funcs[2] = new NameFuncPair("Get_Name", new CSharpFunctionDelegate(LuaBind_BrotherAbilityData.Get_Name));
        funcs[3] = new NameFuncPair("Get_AbilityId", new CSharpFunctionDelegate(LuaBind_BrotherAbilityData.Get_AbilityId));
        funcs[4] = new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_BrotherAbilityData.__New));
        lua.L_NewLib(funcs);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Takes no arguments, creates an empty data object and pushes it wrapped under the same string
    /// the Name property returns.
    /// </summary>
    public static int __New(UniLua.ILuaState lua) {
        SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "BrotherAbilityData", new BrotherAbilityTable.BrotherAbilityData());
        return 1;
    }

    private static int Get_AbilityId(UniLua.ILuaState lua) {
        // Argument 1 must be the wrapped instance, as in obj:Get_AbilityId(). Calling through the
        // library without a table raises a Lua error with this message.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_AbilityId is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityTable.BrotherAbilityData).AbilityId);
        return 1;
    }

    private static int Get_BrotherAbilityGroupId(UniLua.ILuaState lua) {
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_BrotherAbilityGroupId is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityTable.BrotherAbilityData).BrotherAbilityGroupId);
        return 1;
    }

    private static int Get_BrotherAbilityId(UniLua.ILuaState lua) {
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_BrotherAbilityId is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityTable.BrotherAbilityData).BrotherAbilityId);
        return 1;
    }

    private static int Get_Name(UniLua.ILuaState lua) {
        string attr;
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_Name is function not static.", new object[0]);
        }
        attr = (SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityTable.BrotherAbilityData).Name;
        // A null C# string reaches Lua as nil instead of being passed to PushString.
        if (attr == null) {
            ((ILuaAPI) lua).PushNil();
        } else {
            ((ILuaAPI) lua).PushString(attr);
        }
        return 1;
    }
}
