/*
 * Lets Lua scripts read the fields of WikiSkillGenreTable.WikiSkillGenreData through UniLua.
 * OpenLib registers New and five getters in a table that is also its own __index. New builds a
 * default object and passes it to CpLuaStackControl.PushInstance under the name
 * WikiSkillGenreData. The getters take a table in argument 1, convert it back with
 * CpLuaStackControl.ToInstance and push one field each.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using static WikiSkillGenreTable;
public sealed class LuaBind_WikiSkillGenreData : global::SELLEVIK.Zenbevan.Script.ICpLuaModule
{
    public LuaBind_WikiSkillGenreData()
    {
        
    }
    public string Name 
    {
        get { return "WikiSkillGenreData"; } 
    }
    public Type OriginalType 
    {
        get { return typeof(WikiSkillGenreTable.WikiSkillGenreData);}
    }
    public int OpenLib(ILuaState lua)
    {
        // Lua names match the C# getters one to one; only New points at __New.
        NameFuncPair[] memberFuncs = new NameFuncPair[]
        {
             new NameFuncPair("Get_WikiSkillGenreId",Get_WikiSkillGenreId),
            new NameFuncPair("Get_Name",Get_Name),
            new NameFuncPair("Get_ParentId",Get_ParentId),
            new NameFuncPair("Get_Priority",Get_Priority),
            new NameFuncPair("Get_RelationFlg",Get_RelationFlg),
            new NameFuncPair("New",__New),
        };
        
        // L_NewLib leaves the filled table on top of the stack. The next two calls store a copy
        // under the table's own __index key, so tables that use it as their metatable resolve
        // getters, and SetField pops the copy.
        lua.L_NewLib(memberFuncs);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        
        return 1;
    }
    public static int __New(ILuaState lua)
    {
        // Any arguments passed to New are ignored.
        var NewObj = new WikiSkillGenreTable.WikiSkillGenreData();
        CpLuaStackControl.PushInstance(lua, "WikiSkillGenreData", NewObj);
        return 1;
    }
    private static int Get_WikiSkillGenreId (ILuaState lua)
    {
         // Calling without a table as the first argument, for example a dot call that omits the
         // object, raises a Lua error.
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_WikiSkillGenreId is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiSkillGenreTable.WikiSkillGenreData;
        lua.PushInteger(_self.WikiSkillGenreId);
         return 1;
    }
    private static int Get_Name (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_Name is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiSkillGenreTable.WikiSkillGenreData;
        // A null name is pushed as nil instead of a string.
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
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiSkillGenreTable.WikiSkillGenreData;
        lua.PushInteger(_self.ParentId);
         return 1;
    }
    private static int Get_Priority (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_Priority is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiSkillGenreTable.WikiSkillGenreData;
        lua.PushInteger(_self.Priority);
         return 1;
    }
    private static int Get_RelationFlg (ILuaState lua)
    {
         if (!lua.IsTable(1))
        {
            return lua.L_Error( "Get_RelationFlg is function not static." );
        }
        var _self = CpLuaStackControl.ToInstance(lua ,  1) as WikiSkillGenreTable.WikiSkillGenreData;
        // RelationFlg arrives as a number, and Lua treats 0 as true in conditions.
        lua.PushInteger(_self.RelationFlg);
         return 1;
    }

}
