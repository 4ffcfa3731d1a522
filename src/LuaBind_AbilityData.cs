/*
 * Builds a Lua library named AbilityData that lets scripts create AbilityTable.AbilityData records
 * and read their fields. OpenLib fills a table with named functions, makes that table its own
 * __index, and leaves it on the stack as the module's single result, so any value that uses this
 * table as its metatable finds the getters by method lookup. __New wraps a new default-constructed
 * record for Lua. Every other function is a getter that takes the instance as argument 1 and
 * pushes one value. No setters are registered, so scripts can read these fields through this
 * binding but cannot change them.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_AbilityData : ICpLuaModule
{

    /// <summary>
    /// Library name. It is the same string that __New passes to PushInstance, which ties new
    /// instances to this module.
    /// </summary>
    public string Name
    {
        get { return "AbilityData"; }
    }
    
    /// <summary>
    /// The C# type this module binds: the nested AbilityData class inside AbilityTable.
    /// </summary>
    public Type OriginalType
    {
        get { return typeof(AbilityTable.AbilityData); }
    }
    
    #region Open
    
    /// <summary>
    /// Creates the library table and returns 1, following the Lua convention that a library opener
    /// leaves its table as the single result.
    /// </summary>
    public int OpenLib( ILuaState lua )
    {
        // Nineteen entries: eighteen field getters plus New, which builds instances. Each string
        // is the name a script calls.
        NameFuncPair[] define_funcs = 
        {

            new NameFuncPair("Get_AbilityId" ,Get_AbilityId),
            new NameFuncPair("Get_Name" ,Get_Name),
            new NameFuncPair("Get_Description" ,Get_Description),
            new NameFuncPair("Get_AbilityGroupId" ,Get_AbilityGroupId),
            new NameFuncPair("Get_Rank" ,Get_Rank),
            new NameFuncPair("Get_Type" ,Get_Type),
            new NameFuncPair("Get_Attribute" ,Get_Attribute),
            new NameFuncPair("Get_Tribe" ,Get_Tribe),
            new NameFuncPair("Get_ConditionType" ,Get_ConditionType),
            new NameFuncPair("Get_TriggerType" ,Get_TriggerType),
            new NameFuncPair("Get_TriggerId" ,Get_TriggerId),
            new NameFuncPair("Get_IconId" ,Get_IconId),
            new NameFuncPair("Get_AnimationLevel" ,Get_AnimationLevel),
            new NameFuncPair("Get_EffectValue" ,Get_EffectValue),
            new NameFuncPair("Get_ArenaEffectValue" ,Get_ArenaEffectValue),
            new NameFuncPair("Get_OptionValue" ,Get_OptionValue),
            new NameFuncPair("Get_SearchGroup1" ,Get_SearchGroup1),
            new NameFuncPair("Get_SearchGroup2" ,Get_SearchGroup2),
            new NameFuncPair("New", __New),

        };

        // L_NewLib creates a table holding every pair and pushes it, so the stack is now [lib].
        lua.L_NewLib( define_funcs );
        // Duplicating the table gives [lib, lib]. SetField consumes the top copy, and the original
        // stays behind as the return value.
        lua.PushValue( -1 );
        // Stores lib.__index = lib and pops the copy, leaving [lib]. Without this step, method
        // lookups on instances would not reach these functions.
        lua.SetField( -2, "__index" );


        return 1;
    }

    /// <summary>
    /// Lua constructor: takes no arguments, pushes one wrapped record, and returns 1 so the script
    /// receives it.
    /// </summary>
    public static int __New( ILuaState lua )
    {
        // The new record has only the default field values of AbilityData, and the name
        // AbilityData links the wrapped object to this module's function table.
        CpLuaStackControl.PushInstance(lua, "AbilityData", new AbilityTable.AbilityData());

        return 1;
    }

    
    #endregion

    
    /// <summary>
    /// Template for every getter below: reject calls without an instance table, recover the
    /// AbilityData object, push one field, and return 1.
    /// </summary>
    private static int Get_AbilityId( ILuaState lua )
    {
        // A table at argument 1 means the function was called with method syntax on an instance,
        // and any other call ends here with this error.
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_AbilityId is function not static.");
        }

        // ToInstance converts the Lua table back into the C# object it stands for, and the as cast
        // types it as AbilityData.
        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.AbilityId);
        
        return 1;
        
    }
    
    private static int Get_Name( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_Name is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        // Name is a string, so a null value is pushed as nil rather than as a string, and Lua
        // callers can test for nil.
        if (self.Name == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.Name);
        }
        
        return 1;
        
    }
    
    private static int Get_Description( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_Description is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        // Description follows the same null-to-nil rule as Name, and these two fields are the only
        // strings in this record.
        if (self.Description == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.Description);
        }
        
        return 1;
        
    }
    
    private static int Get_AbilityGroupId( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_AbilityGroupId is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.AbilityGroupId);
        
        return 1;
        
    }
    
    private static int Get_Rank( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_Rank is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.Rank);
        
        return 1;
        
    }
    
    private static int Get_Type( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_Type is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        // Same integer getter pattern as AbilityId, for the Type field.
        lua.PushInteger(self.Type);
        
        return 1;
        
    }
    
    private static int Get_Attribute( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_Attribute is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.Attribute);
        
        return 1;
        
    }
    
    private static int Get_Tribe( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_Tribe is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.Tribe);
        
        return 1;
        
    }
    
    private static int Get_ConditionType( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_ConditionType is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.ConditionType);
        
        return 1;
        
    }
    
    private static int Get_TriggerType( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_TriggerType is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.TriggerType);
        
        return 1;
        
    }
    
    private static int Get_TriggerId( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_TriggerId is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        // Same integer getter pattern, for the trigger id.
        lua.PushInteger(self.TriggerId);
        
        return 1;
        
    }
    
    private static int Get_IconId( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_IconId is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.IconId);
        
        return 1;
        
    }
    
    private static int Get_AnimationLevel( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_AnimationLevel is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.AnimationLevel);
        
        return 1;
        
    }
    
    private static int Get_EffectValue( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_EffectValue is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        // EffectValue is pushed as a Lua integer, as is ArenaEffectValue below.
        lua.PushInteger(self.EffectValue);
        
        return 1;
        
    }
    
    private static int Get_ArenaEffectValue( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_ArenaEffectValue is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.ArenaEffectValue);
        
        return 1;
        
    }
    
    private static int Get_OptionValue( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_OptionValue is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.OptionValue);
        
        return 1;
        
    }
    
    private static int Get_SearchGroup1( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_SearchGroup1 is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        lua.PushInteger(self.SearchGroup1);
        
        return 1;
        
    }
    
    /// <summary>
    /// SearchGroup2 is the last getter in the registration table, and it follows the same integer
    /// pattern.
    /// </summary>
    private static int Get_SearchGroup2( ILuaState lua )
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_SearchGroup2 is function not static.");
        }

        AbilityTable.AbilityData self = CpLuaStackControl.ToInstance(lua, 1 ) as AbilityTable.AbilityData;
        
        // Pushes the field as a Lua integer, which makes it the single result counted by the
        // return below.
        lua.PushInteger(self.SearchGroup2);
        
        return 1;
        
    }

}
