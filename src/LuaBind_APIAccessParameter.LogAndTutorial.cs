/*
 * Exposes the fields of an APIAccessParameter object to Lua scripts as pairs of getter and setter
 * functions that follow the Lua C-function convention: read arguments from the stack, push any
 * results, and return how many were pushed. Every function expects the object's table as argument
 * 1, so scripts must call them with method syntax. Getters push one value and return 1. Setters
 * read argument 2, write it into the field and return 0. The functions keep no state of their own;
 * each call resolves its target object from the stack again.
 */
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed partial class LuaBind_APIAccessParameter : ICpLuaModule
{
    /// <summary>
    /// Template for every getter below: check that argument 1 is a table, turn it back into the
    /// APIAccessParameter it wraps, push the field's current value, and return 1 so Lua receives
    /// exactly that one result.
    /// </summary>
    private static int Get_m_nActivityLogCategory( ILuaState lua)
    {
        // Argument 1 is a table only when the function is called on an instance with method
        // syntax, so a call with no receiver fails here with this message instead of reading a
        // field.
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_nActivityLogCategory is function not static.");
        }

        // The table at stack index 1 stands for a C# object, and ToInstance gives that object back
        // so its field can be read directly.
        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_nActivityLogCategory);
        
        // The return value is the number of Lua results, which matches the single PushInteger
        // above.
        return 1;
        
    }

    /// <summary>
    /// Template for every setter below: the stack holds the instance at index 1 and the new value
    /// at index 2, and nothing is pushed back, so the function returns 0.
    /// </summary>
    private static int Set_m_nActivityLogCategory(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_nActivityLogCategory is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        // The Lua value at index 2 is converted to an integer before the assignment, so a script
        // passing a Lua number sets the field directly.
        self.m_nActivityLogCategory = lua.ToInteger( 2);
        
        // Zero results: in Lua the call evaluates to nothing, so the new value is read back only
        // through the matching getter.
        return 0;
        
    }

    private static int Get_m_nActivityLogType( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_nActivityLogType is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_nActivityLogType);
        
        return 1;
        
    }

    private static int Set_m_nActivityLogType(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_nActivityLogType is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_nActivityLogType = lua.ToInteger( 2);
        
        return 0;
        
    }

    private static int Get_m_nTutorialStep( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_nTutorialStep is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_nTutorialStep);
        
        return 1;
        
    }

    private static int Set_m_nTutorialStep(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_nTutorialStep is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_nTutorialStep = lua.ToInteger( 2);
        
        return 0;
        
    }

    /// <summary>
    /// Unlike the neighbouring fields, this one is read and written as an unsigned 64-bit value
    /// through PushUInt64 and ToUInt64.
    /// </summary>
    private static int Get_m_nAdditionalTutorialStep( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_nAdditionalTutorialStep is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        // PushUInt64 is used because the field is unsigned 64-bit, and PushInteger would not match
        // that type.
        lua.PushUInt64(self.m_nAdditionalTutorialStep);
        
        return 1;
        
    }

    private static int Set_m_nAdditionalTutorialStep(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_nAdditionalTutorialStep is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        // ToUInt64 mirrors the getter's PushUInt64, so a value written from Lua and read back
        // keeps the unsigned 64-bit form.
        self.m_nAdditionalTutorialStep = lua.ToUInt64( 2);
        
        return 0;
        
    }

    /// <summary>
    /// Same integer getter pattern as above, applied to the guerrilla dungeon id field.
    /// </summary>
    private static int Get_m_nGuerrilaDungeonId( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_nGuerrilaDungeonId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_nGuerrilaDungeonId);
        
        return 1;
        
    }

    private static int Set_m_nGuerrilaDungeonId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_nGuerrilaDungeonId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_nGuerrilaDungeonId = lua.ToInteger( 2);
        
        return 0;
        
    }

    /// <summary>
    /// Same integer getter pattern, for the version field.
    /// </summary>
    private static int Get_m_version( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_version is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_version);
        
        return 1;
        
    }

    private static int Set_m_version(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_version is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_version = lua.ToInteger( 2);
        
        return 0;
        
    }

    /// <summary>
    /// m_anarizeData is the only string field in this group, so its getter has to handle a missing
    /// value.
    /// </summary>
    private static int Get_m_anarizeData( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_anarizeData is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        // A null C# string is pushed as Lua nil, so a script can test the result against nil
        // instead of getting an empty or invalid string.
        if (self.m_anarizeData == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.m_anarizeData);
        }
        
        return 1;
        
    }

    private static int Set_m_anarizeData(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_anarizeData is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        // Following Lua's string-conversion rules, nil at index 2 becomes null here. Example:
        // calling the setter with nil stores null, and the getter above then pushes nil again, so
        // the value round-trips unchanged.
        self.m_anarizeData = lua.ToString( 2);
        
        return 0;
        
    }

    /// <summary>
    /// Same integer getter pattern, for the prize id field.
    /// </summary>
    private static int Get_m_prizeId( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_prizeId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_prizeId);
        
        return 1;
        
    }

    private static int Set_m_prizeId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_prizeId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_prizeId = lua.ToInteger( 2);
        
        return 0;
        
    }

    private static int Get_m_prizeCategory( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_prizeCategory is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_prizeCategory);
        
        return 1;
        
    }

    private static int Set_m_prizeCategory(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_prizeCategory is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_prizeCategory = lua.ToInteger( 2);
        
        return 0;
        
    }

    private static int Get_m_stageId( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_stageId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_stageId);
        
        return 1;
        
    }

    private static int Set_m_stageId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_stageId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_stageId = lua.ToInteger( 2);
        
        return 0;
        
    }

    /// <summary>
    /// Same integer getter pattern, for the reserve status field.
    /// </summary>
    private static int Get_m_reserveStatus( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_reserveStatus is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_reserveStatus);
        
        return 1;
        
    }

    private static int Set_m_reserveStatus(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_reserveStatus is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_reserveStatus = lua.ToInteger( 2);
        
        return 0;
        
    }

    private static int Get_m_reserveItemId( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_reserveItemId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_reserveItemId);
        
        return 1;
        
    }

    private static int Set_m_reserveItemId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_reserveItemId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_reserveItemId = lua.ToInteger( 2);
        
        return 0;
        
    }

    /// <summary>
    /// Same integer getter pattern, for the shop VIP card merchant stage id field.
    /// </summary>
    private static int Get_m_nShopVipCardMerchantInfoStageId( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_nShopVipCardMerchantInfoStageId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_nShopVipCardMerchantInfoStageId);
        
        return 1;
        
    }

    private static int Set_m_nShopVipCardMerchantInfoStageId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_nShopVipCardMerchantInfoStageId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        self.m_nShopVipCardMerchantInfoStageId = lua.ToInteger( 2);
        
        return 0;
        
    }

    /// <summary>
    /// Same integer getter pattern, for the merchant popup view id, which is the last field exposed
    /// in this group.
    /// </summary>
    private static int Get_m_nMerchantPopupViewId( ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Get_m_nMerchantPopupViewId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        lua.PushInteger(self.m_nMerchantPopupViewId);
        
        return 1;
        
    }

    private static int Set_m_nMerchantPopupViewId(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {   return lua.L_Error("Set_m_nMerchantPopupViewId is function not static.");
        }

        APIAccessParameter self = CpLuaStackControl.ToInstance(lua, 1 ) as APIAccessParameter;
        
        // As with the other setters, the assignment goes straight to the field, and the value's
        // range is not checked here.
        self.m_nMerchantPopupViewId = lua.ToInteger( 2);
        
        return 0;
        
    }

}
