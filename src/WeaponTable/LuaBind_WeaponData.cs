/*
 * Gives Lua scripts read-only access to WeaponTable.WeaponData through UniLua. OpenLib registers a
 * New constructor and ten field getters in one library table that also serves as its own __index.
 * Scripts create an object with New, which hands a default WeaponData to
 * CpLuaStackControl.PushInstance, and then read fields with colon calls. Every getter checks that
 * argument 1 is a table, recovers the WeaponData with CpLuaStackControl.ToInstance, pushes exactly
 * one value and returns 1.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using static WeaponTable;
public sealed class LuaBind_WeaponData : global::SELLEVIK.Zenbevan.Script.ICpLuaModule
{
    public LuaBind_WeaponData()
    {
        
    }
    /// <summary>
    /// This string and the one passed to PushInstance in __New are identical.
    /// </summary>
    public string Name 
    {
        get { return "WeaponData"; } 
    }
    public Type OriginalType 
    {
        get { return typeof(WeaponTable.WeaponData);}
    }
    public int OpenLib(ILuaState lua)
    {
        // Each Lua-visible name matches its C# method, except New, which maps to __New.
        NameFuncPair[] memberFuncs = new NameFuncPair[]
        {
             new NameFuncPair("Get_WeaponId",Get_WeaponId),
            new NameFuncPair("Get_Name",Get_Name),
            new NameFuncPair("Get_Description",Get_Description),
            new NameFuncPair("Get_CategoryId",Get_CategoryId),
            new NameFuncPair("Get_Rarity",Get_Rarity),
            new NameFuncPair("Get_Attribute",Get_Attribute),
            new NameFuncPair("Get_MonsterCategoryId",Get_MonsterCategoryId),
            new NameFuncPair("Get_SoulItemGroupId",Get_SoulItemGroupId),
            new NameFuncPair("Get_MovieUrl",Get_MovieUrl),
            new NameFuncPair("Get_ReleaseFlg",Get_ReleaseFlg),
            new NameFuncPair("New",__New),
        };
        
        // L_NewLib creates a fresh table, fills it with these pairs and leaves it on top of the
        // stack.
        lua.L_NewLib(memberFuncs);
        // Pushing a second reference and assigning it to the table's own __index lets tables with
        // this metatable resolve getters by name; SetField pops that reference.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        
        return 1;
    }
    /// <summary>
    /// Any Lua arguments are ignored, so the object starts with WeaponData's default values.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        var NewObj = new WeaponTable.WeaponData();
        CpLuaStackControl.PushInstance(lua, "WeaponData", NewObj);
        return 1;
    }
    private static int Get_WeaponId (ILuaState lua)
    {
         // Rejects calls whose first argument is not a table, such as a dot call with no receiver,
         // by raising a Lua error.
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_WeaponId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        // Integer fields are pushed with PushInteger and need no null check, unlike the string
        // getters.
        lua.PushInteger(_self.WeaponId);
         return 1;
    }
    private static int Get_Name (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_Name is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        // Null text is pushed as nil, so Lua sees no string; Description and MovieUrl follow the
        // same pattern.
        if (_self.Name == null) {
            lua.PushNil();
        }
        else {
            lua.PushString(_self.Name);
        }
         return 1;
    }
    private static int Get_Description (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_Description is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        if (_self.Description == null) {
            lua.PushNil();
        }
        else {
            lua.PushString(_self.Description);
        }
         return 1;
    }
    private static int Get_CategoryId (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_CategoryId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        lua.PushInteger(_self.CategoryId);
         return 1;
    }
    private static int Get_Rarity (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_Rarity is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        lua.PushInteger(_self.Rarity);
         return 1;
    }
    private static int Get_Attribute (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_Attribute is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        lua.PushInteger(_self.Attribute);
         return 1;
    }
    private static int Get_MonsterCategoryId (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_MonsterCategoryId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        lua.PushInteger(_self.MonsterCategoryId);
         return 1;
    }
    private static int Get_SoulItemGroupId (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_SoulItemGroupId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        lua.PushInteger(_self.SoulItemGroupId);
         return 1;
    }
    private static int Get_MovieUrl (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_MovieUrl is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        if (_self.MovieUrl == null) {
            lua.PushNil();
        }
        else {
            lua.PushString(_self.MovieUrl);
        }
         return 1;
    }
    private static int Get_ReleaseFlg (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_ReleaseFlg is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WeaponTable.WeaponData;
        // The flag reaches Lua as an integer, so scripts must compare it with a number; even 0
        // counts as true in a Lua condition.
        lua.PushInteger(_self.ReleaseFlg);
         return 1;
    }

}
