/*
 * Exposes WeaponGrowthTable.WeaponGrowthData to Lua scripts through UniLua as a library with a New
 * constructor and read-only getters. OpenLib registers the functions in one table that is also its
 * own __index. New passes a fresh object to CpLuaStackControl.PushInstance. Each getter requires a
 * table as its first argument, recovers the object from it with CpLuaStackControl.ToInstance and
 * pushes one field.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using static WeaponGrowthTable;
public sealed class LuaBind_WeaponGrowthData : global::SELLEVIK.Zenbevan.Script.ICpLuaModule
{
    public LuaBind_WeaponGrowthData()
    {
        
    }
    public string Name 
    {
        get { return "WeaponGrowthData"; } 
    }
    public Type OriginalType 
    {
        get { return typeof(WeaponGrowthTable.WeaponGrowthData);}
    }
    /// <summary>
    /// Returns 1 because the library table stays on the stack as the module's only result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] memberFuncs = new NameFuncPair[]
        {
             new NameFuncPair("Get_WeaponGrowthId",Get_WeaponGrowthId),
            new NameFuncPair("Get_WeaponId",Get_WeaponId),
            new NameFuncPair("Get_Soul",Get_Soul),
            new NameFuncPair("Get_WeaponName",Get_WeaponName),
            new NameFuncPair("Get_WeaponSkillId",Get_WeaponSkillId),
            new NameFuncPair("New",__New),
        };
        
        lua.L_NewLib(memberFuncs);
        // Storing a copy of the table in its own __index field lets tables that use it as their
        // metatable find the getters by name; SetField pops the copy.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        
        return 1;
    }
    /// <summary>
    /// Builds an object with default field values and ignores any Lua arguments; the name given to
    /// PushInstance matches Name.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        var NewObj = new WeaponGrowthTable.WeaponGrowthData();
        CpLuaStackControl.PushInstance(lua, "WeaponGrowthData", NewObj);
        return 1;
    }
    private static int Get_WeaponGrowthId (ILuaState lua)
    {
         // A call with no receiver, such as a dot call without arguments, fails this check and
         // raises a Lua error.
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_WeaponGrowthId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponGrowthTable.WeaponGrowthData;
        lua.PushInteger(_self.WeaponGrowthId);
         return 1;
    }
    private static int Get_WeaponId (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_WeaponId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponGrowthTable.WeaponGrowthData;
        lua.PushInteger(_self.WeaponId);
         return 1;
    }
    private static int Get_Soul (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_Soul is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponGrowthTable.WeaponGrowthData;
        lua.PushInteger(_self.Soul);
         return 1;
    }
    private static int Get_WeaponName (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_WeaponName is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponGrowthTable.WeaponGrowthData;
        // A null string reaches Lua as nil.
        if (_self.WeaponName == null) {
            lua.PushNil();
        }
        else {
            lua.PushString(_self.WeaponName);
        }
         return 1;
    }
    private static int Get_WeaponSkillId (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_WeaponSkillId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponGrowthTable.WeaponGrowthData;
        lua.PushInteger(_self.WeaponSkillId);
         return 1;
    }

}
