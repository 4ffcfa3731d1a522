/*
 * Exposes the fields of a WorldChallengeTable.WorldChallengeData row to Lua scripts as read-only
 * getter functions plus a constructor. OpenLib registers every getter and "New" in one library
 * table whose __index points at the table itself, so that table can serve as the method lookup for
 * instances. Each getter expects the instance as its first argument (method-call syntax,
 * obj:Get_X()), unwraps it through CpLuaStackControl.ToInstance, pushes one value and returns 1.
 * Integer fields go out through PushInteger, and string fields become nil when they are null.
 * __New builds a default instance and pushes it under the same "WorldChallengeData" name that Name
 * returns.
 */
using UnityEngine;
using UniLua;
using System;
using System.Runtime.CompilerServices;
using SELLEVIK.Zenbevan.Script;

/// <summary>
/// Binds WorldChallengeData to Lua through the ICpLuaModule contract; it keeps no state of its own,
/// so every method works only on the Lua stack it is handed.
/// </summary>
public sealed class LuaBind_WorldChallengeData : ICpLuaModule
{
    public LuaBind_WorldChallengeData()
    {
    }

    /// <summary>
    /// Name of the Lua library; __New pushes instances with this same literal string, so the two
    /// must be kept in step when renaming.
    /// </summary>
    public string Name
    {
        get { return "WorldChallengeData"; }
    }

    /// <summary>
    /// The C# type this module binds; every getter casts the unwrapped instance to it.
    /// </summary>
    public Type OriginalType
    {
        get { return typeof(WorldChallengeTable.WorldChallengeData); }
    }

    /// <summary>
    /// Builds the library table and leaves it on top of the stack; the return value 1 tells the
    /// caller that exactly one result was pushed.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Lua-visible names mapped to handlers; each getter's script name matches its C# method,
        // while the constructor is exposed as "New" rather than "__New".
        var define = new NameFuncPair[]
        {
            new NameFuncPair("Get_WorldChallengeId", Get_WorldChallengeId),
			new NameFuncPair("Get_WorldStageId", Get_WorldStageId),
			new NameFuncPair("Get_WorldChallengePatternId1", Get_WorldChallengePatternId1),
			new NameFuncPair("Get_WorldChallengePatternName1", Get_WorldChallengePatternName1),
			new NameFuncPair("Get_WorldChallengePatternValue1", Get_WorldChallengePatternValue1),
			new NameFuncPair("Get_WorldChallengePatternId2", Get_WorldChallengePatternId2),
			new NameFuncPair("Get_WorldChallengePatternName2", Get_WorldChallengePatternName2),
			new NameFuncPair("Get_WorldChallengePatternValue2", Get_WorldChallengePatternValue2),
			new NameFuncPair("Get_WorldChallengePatternId3", Get_WorldChallengePatternId3),
			new NameFuncPair("Get_WorldChallengePatternName3", Get_WorldChallengePatternName3),
			new NameFuncPair("Get_WorldChallengePatternValue3", Get_WorldChallengePatternValue3),
			new NameFuncPair("Get_PrizeCategory1", Get_PrizeCategory1),
			new NameFuncPair("Get_PrizeValue1", Get_PrizeValue1),
			new NameFuncPair("Get_PrizeNum1", Get_PrizeNum1),
			new NameFuncPair("Get_PrizeCategory2", Get_PrizeCategory2),
			new NameFuncPair("Get_PrizeValue2", Get_PrizeValue2),
			new NameFuncPair("Get_PrizeNum2", Get_PrizeNum2),
			new NameFuncPair("Get_Version", Get_Version),
			new NameFuncPair("New", __New),
        };

        // Creates a new table holding every entry of define and pushes it onto the stack.
        lua.L_NewLib(define);
        // Duplicates the table so that SetField below consumes the copy and the original stays on
        // the stack to be returned.
        lua.PushValue(-1);
        // With the copy on top, the table sits at -2, so this sets table.__index = table; when the
        // table is used as a metatable, method calls on instances resolve to the getters
        // registered above.
        lua.SetField(-2, "__index");

        return 1;
    }

	/// <summary>
	/// Lua constructor: reads no arguments, creates a default-constructed WorldChallengeData,
	/// pushes it wrapped as an instance and returns 1 for that single result.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "WorldChallengeData", new WorldChallengeTable.WorldChallengeData());
		return 1;
	}

	/// <summary>
	/// Every getter in this class follows the same steps: check that argument 1 is a table, unwrap
	/// it to the C# row, push one field and return 1 as the result count.
	/// </summary>
	private static int Get_WorldChallengeId(ILuaState lua)
    {
        // Argument 1 must be the instance table, which obj:Get_WorldChallengeId() supplies; a dot
        // call with no arguments, such as WorldChallengeData.Get_WorldChallengeId(), has no table
        // at index 1 and fails here.
        if (lua.IsTable(1) == false)
        {
            // Raises a Lua error with this message instead of reading any field.
            return lua.L_Error("Get_WorldChallengeId is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.WorldChallengeId);
        return 1;
    }
	
	private static int Get_WorldStageId(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldStageId is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.WorldStageId);
        return 1;
    }
	
	private static int Get_WorldChallengePatternId1(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldChallengePatternId1 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.WorldChallengePatternId1);
        return 1;
    }
	
	/// <summary>
	/// String fields are handled differently from the integer ones: a null value is turned into nil
	/// before pushing.
	/// </summary>
	private static int Get_WorldChallengePatternName1(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldChallengePatternName1 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        
        // A null name reaches Lua as nil, while an empty string is still pushed as "", so scripts
        // can tell the two cases apart.
        if (self.WorldChallengePatternName1 == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.WorldChallengePatternName1);
        }
    
        return 1;
    }
	
	/// <summary>
	/// Despite the name, this field is a string and is pushed with PushString, not as a number.
	/// </summary>
	private static int Get_WorldChallengePatternValue1(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldChallengePatternValue1 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        
        // Same null-to-nil rule as the pattern names; a script doing arithmetic on this value gets
        // a string, not an integer.
        if (self.WorldChallengePatternValue1 == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.WorldChallengePatternValue1);
        }
    
        return 1;
    }
	
	private static int Get_WorldChallengePatternId2(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldChallengePatternId2 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.WorldChallengePatternId2);
        return 1;
    }
	
	private static int Get_WorldChallengePatternName2(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldChallengePatternName2 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        
        // Same null-to-nil rule as slot 1.
        if (self.WorldChallengePatternName2 == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.WorldChallengePatternName2);
        }
    
        return 1;
    }
	
	private static int Get_WorldChallengePatternValue2(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldChallengePatternValue2 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        
        // Same null-to-nil rule as slot 1; the value stays a string in Lua.
        if (self.WorldChallengePatternValue2 == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.WorldChallengePatternValue2);
        }
    
        return 1;
    }
	
	private static int Get_WorldChallengePatternId3(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldChallengePatternId3 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.WorldChallengePatternId3);
        return 1;
    }
	
	private static int Get_WorldChallengePatternName3(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldChallengePatternName3 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        
        // Same null-to-nil rule as slots 1 and 2.
        if (self.WorldChallengePatternName3 == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.WorldChallengePatternName3);
        }
    
        return 1;
    }
	
	private static int Get_WorldChallengePatternValue3(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_WorldChallengePatternValue3 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        
        // Same null-to-nil rule; the value reaches Lua as a string or nil.
        if (self.WorldChallengePatternValue3 == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(self.WorldChallengePatternValue3);
        }
    
        return 1;
    }
	
	/// <summary>
	/// The six prize getters (category, value, count for slots 1 and 2) all push their field as an
	/// integer, so none of them can return nil.
	/// </summary>
	private static int Get_PrizeCategory1(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_PrizeCategory1 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.PrizeCategory1);
        return 1;
    }
	
	private static int Get_PrizeValue1(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_PrizeValue1 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.PrizeValue1);
        return 1;
    }
	
	private static int Get_PrizeNum1(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_PrizeNum1 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.PrizeNum1);
        return 1;
    }
	
	private static int Get_PrizeCategory2(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_PrizeCategory2 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.PrizeCategory2);
        return 1;
    }
	
	private static int Get_PrizeValue2(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_PrizeValue2 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.PrizeValue2);
        return 1;
    }
	
	private static int Get_PrizeNum2(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_PrizeNum2 is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        lua.PushInteger(self.PrizeNum2);
        return 1;
    }
	
	/// <summary>
	/// Passes the same table check as the other getters but reads no field of the row.
	/// </summary>
	private static int Get_Version(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Version is function not static.");
        }
        
        WorldChallengeTable.WorldChallengeData self = CpLuaStackControl.ToInstance(lua, 1) as WorldChallengeTable.WorldChallengeData;
        // Always returns the integer 0, for every instance.
        lua.PushInteger(0);
        return 1;
    }
}
