/*
 * Exposes BrotherAbilityMappingTable.BrotherAbilityMappingData to Lua as a table of integer
 * getters and a New constructor. It follows the same pattern as the BrotherAbilityData binding:
 * OpenLib returns a library table that is its own __index, New pushes a wrapped
 * default-constructed object, and every getter reads one integer field from the instance passed as
 * argument 1. The getters share no state, and none of them change the object. Only ten fields are
 * readable from Lua, and nothing here writes them.
 */
using System;
using UniLua;

public sealed class LuaBind_BrotherAbilityMappingData : SELLEVIK.Zenbevan.Script.ICpLuaModule {
    public LuaBind_BrotherAbilityMappingData() {
    }

    public string Name {
        get {
            return "BrotherAbilityMappingData";
        }
    }

    public Type OriginalType {
        get {
            return typeof(BrotherAbilityMappingTable.BrotherAbilityMappingData);
        }
    }

    /// <summary>
    /// The array is sized for exactly eleven entries, ten getters plus New, so adding a getter
    /// means growing it and filling the new slot. After L_NewLib leaves the table on the stack,
    /// PushValue(-1) copies it, and SetField(-2, "__index") stores that copy into the original
    /// table and pops it. The table then stands at the top as the single result.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua) {
        UniLua.NameFuncPair[] funcs = new NameFuncPair[11];
        funcs[0] = new NameFuncPair("Get_BrotherAbilityMappingId", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_BrotherAbilityMappingId));
        funcs[1] = new NameFuncPair("Get_BrotherAbilityGroupId", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_BrotherAbilityGroupId));
        funcs[2] = new NameFuncPair("Get_BrotherNum", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_BrotherNum));
        funcs[3] = new NameFuncPair("Get_GuestsNum", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_GuestsNum));
        funcs[4] = new NameFuncPair("Get_KindNum", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_KindNum));
        funcs[5] = new NameFuncPair("Get_Attribute1", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_Attribute1));
        funcs[6] = new NameFuncPair("Get_Attribute2", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_Attribute2));
        funcs[7] = new NameFuncPair("Get_Attribute3", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_Attribute3));
        funcs[8] = new NameFuncPair("Get_Attribute4", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_Attribute4));
        funcs[9] = new NameFuncPair("Get_Attribute5", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.Get_Attribute5));
        funcs[10] = new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_BrotherAbilityMappingData.__New));
        lua.L_NewLib(funcs);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    /// <summary>
    /// Ignores any arguments and pushes one wrapped instance. The name string passed to
    /// PushInstance equals the value of Name, so both must change together if the module is
    /// renamed.
    /// </summary>
    public static int __New(UniLua.ILuaState lua) {
        SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance(lua, "BrotherAbilityMappingData", new BrotherAbilityMappingTable.BrotherAbilityMappingData());
        return 1;
    }

    private static int Get_Attribute1(UniLua.ILuaState lua) {
        // Rejects a call whose first argument is not a table, such as a dot call with no instance.
        // L_Error raises the error, and its return value is handed back only to satisfy the
        // delegate signature.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_Attribute1 is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).Attribute1);
        return 1;
    }

    private static int Get_Attribute2(UniLua.ILuaState lua) {
        // Same guard as the other getters; the only difference is which field gets pushed.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_Attribute2 is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).Attribute2);
        return 1;
    }

    private static int Get_Attribute3(UniLua.ILuaState lua) {
        // Attribute3 is read as an integer and pushed unchanged, with no range check or
        // conversion.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_Attribute3 is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).Attribute3);
        return 1;
    }

    private static int Get_Attribute4(UniLua.ILuaState lua) {
        // The error text names this getter, so a Lua stack trace identifies which accessor was
        // called wrongly.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_Attribute4 is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).Attribute4);
        return 1;
    }

    private static int Get_Attribute5(UniLua.ILuaState lua) {
        // Attribute5 is the last of the five numbered attributes; there is no indexed accessor, so
        // Lua reads each one by its own name.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_Attribute5 is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).Attribute5);
        return 1;
    }

    private static int Get_BrotherAbilityGroupId(UniLua.ILuaState lua) {
        // This getter has the same name as the one in the BrotherAbilityData binding, but it reads
        // the mapping object's own field.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_BrotherAbilityGroupId is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).BrotherAbilityGroupId);
        return 1;
    }

    private static int Get_BrotherAbilityMappingId(UniLua.ILuaState lua) {
        // The returned 1 tells Lua that exactly one value, the pushed integer, is the result.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_BrotherAbilityMappingId is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).BrotherAbilityMappingId);
        return 1;
    }

    private static int Get_BrotherNum(UniLua.ILuaState lua) {
        // As with every getter here, the instance comes from ToInstance on stack slot 1, and the
        // field is pushed through PushInteger.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_BrotherNum is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).BrotherNum);
        return 1;
    }

    private static int Get_GuestsNum(UniLua.ILuaState lua) {
        // GuestsNum is passed through exactly as stored; a default-constructed object from New
        // yields whatever value that constructor leaves.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_GuestsNum is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).GuestsNum);
        return 1;
    }

    private static int Get_KindNum(UniLua.ILuaState lua) {
        // The final getter follows the same pattern: check for a table, unwrap the instance, push
        // one integer and return one.
        if (!((ILuaAPI) lua).IsTable(1)) {
            return ((ILuaAuxLib) lua).L_Error("Get_KindNum is function not static.", new object[0]);
        }
        ((ILuaAPI) lua).PushInteger((SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance(lua, 1) as BrotherAbilityMappingTable.BrotherAbilityMappingData).KindNum);
        return 1;
    }
}
