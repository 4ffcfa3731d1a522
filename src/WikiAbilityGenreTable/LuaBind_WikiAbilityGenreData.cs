/*
 * Makes WikiAbilityGenreTable.WikiAbilityGenreData readable from Lua through UniLua. OpenLib
 * builds a table with a New constructor and five getters, and sets that table as its own __index.
 * New passes a default object to CpLuaStackControl.PushInstance under the name
 * WikiAbilityGenreData. Each getter expects a table in argument 1, turns it back into the object
 * with CpLuaStackControl.ToInstance and pushes one field.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using static WikiAbilityGenreTable;
public sealed class LuaBind_WikiAbilityGenreData : global::SELLEVIK.Zenbevan.Script.ICpLuaModule
{
    public LuaBind_WikiAbilityGenreData()
    {
        
    }
    public string Name 
    {
        get { return "WikiAbilityGenreData"; } 
    }
    public Type OriginalType 
    {
        get { return typeof(WikiAbilityGenreTable.WikiAbilityGenreData);}
    }
    /// <summary>
    /// Leaves the library table on the stack and returns 1, the count of results handed back to
    /// Lua.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] memberFuncs = new NameFuncPair[]
        {
             new NameFuncPair("Get_WikiAbilityGenreId",Get_WikiAbilityGenreId),
            new NameFuncPair("Get_Name",Get_Name),
            new NameFuncPair("Get_ParentId",Get_ParentId),
            new NameFuncPair("Get_Priority",Get_Priority),
            new NameFuncPair("Get_RelationFlg",Get_RelationFlg),
            new NameFuncPair("New",__New),
        };
        
        lua.L_NewLib(memberFuncs);
        // Setting __index to the table itself lets tables that use it as their metatable find
        // getters by name; SetField consumes the pushed copy.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        
        return 1;
    }
    /// <summary>
    /// Lua arguments are ignored, so the new object has default field values.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        var NewObj = new WikiAbilityGenreTable.WikiAbilityGenreData();
        CpLuaStackControl.PushInstance(lua, "WikiAbilityGenreData", NewObj);
        return 1;
    }
    private static int Get_WikiAbilityGenreId (ILuaState lua)
    {
         // A non-table first argument, as in a dot call without the object, raises a Lua error
         // before any field is read.
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_WikiAbilityGenreId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiAbilityGenreTable.WikiAbilityGenreData;
        lua.PushInteger(_self.WikiAbilityGenreId);
         return 1;
    }
    private static int Get_Name (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_Name is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiAbilityGenreTable.WikiAbilityGenreData;
        // Lua gets nil for a null name and the string otherwise.
        if (_self.Name == null) {
            lua.PushNil();
        }
        else {
            lua.PushString(_self.Name);
        }
         return 1;
    }
    private static int Get_ParentId (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_ParentId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiAbilityGenreTable.WikiAbilityGenreData;
        lua.PushInteger(_self.ParentId);
         return 1;
    }
    private static int Get_Priority (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_Priority is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiAbilityGenreTable.WikiAbilityGenreData;
        lua.PushInteger(_self.Priority);
         return 1;
    }
    private static int Get_RelationFlg (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_RelationFlg is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiAbilityGenreTable.WikiAbilityGenreData;
        // The flag is pushed as a number, so even 0 is truthy in a Lua condition.
        lua.PushInteger(_self.RelationFlg);
         return 1;
    }

}
