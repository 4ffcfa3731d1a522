/*
 * Exposes WorldLectureTable.WorldLectureData to Lua: a lecture id, a stage id and eight monster
 * slots, each a monster id paired with a level, all read back as integers. OpenLib registers the
 * getters and a "New" constructor in one table whose __index is the table itself, letting it act
 * as the method lookup for instances. Every getter must be called on an instance
 * (obj:Get_Level3()); it unwraps argument 1 with CpLuaStackControl.ToInstance, pushes one integer
 * and returns 1. There are no string fields here, so every getter pushes an integer, never nil.
 */
using UnityEngine;
using UniLua;
using System;
using System.Runtime.CompilerServices;
using SELLEVIK.Zenbevan.Script;

/// <summary>
/// Stateless ICpLuaModule for WorldLectureData; all work happens on the Lua stack passed into each
/// call.
/// </summary>
public sealed class LuaBind_WorldLectureData : ICpLuaModule
{
    public LuaBind_WorldLectureData()
    {
    }

    /// <summary>
    /// Library name; __New uses the same literal when pushing instances, so both must change
    /// together.
    /// </summary>
    public string Name
    {
        get { return "WorldLectureData"; }
    }

    /// <summary>
    /// The C# type every getter casts the unwrapped instance to.
    /// </summary>
    public Type OriginalType
    {
        get { return typeof(WorldLectureTable.WorldLectureData); }
    }

    /// <summary>
    /// Leaves one table on the stack and returns 1 to report that single result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        // Monster and level getters are listed in pairs for slots 1 through 8; the numeric suffix
        // is the slot number shared by each pair.
        var define = new NameFuncPair[]
        {
            new NameFuncPair("Get_WorldLectureId", Get_WorldLectureId),
			new NameFuncPair("Get_StageId", Get_StageId),
			new NameFuncPair("Get_MonsterId1", Get_MonsterId1),
			new NameFuncPair("Get_Level1", Get_Level1),
			new NameFuncPair("Get_MonsterId2", Get_MonsterId2),
			new NameFuncPair("Get_Level2", Get_Level2),
			new NameFuncPair("Get_MonsterId3", Get_MonsterId3),
			new NameFuncPair("Get_Level3", Get_Level3),
			new NameFuncPair("Get_MonsterId4", Get_MonsterId4),
			new NameFuncPair("Get_Level4", Get_Level4),
			new NameFuncPair("Get_MonsterId5", Get_MonsterId5),
			new NameFuncPair("Get_Level5", Get_Level5),
			new NameFuncPair("Get_MonsterId6", Get_MonsterId6),
			new NameFuncPair("Get_Level6", Get_Level6),
			new NameFuncPair("Get_MonsterId7", Get_MonsterId7),
			new NameFuncPair("Get_Level7", Get_Level7),
			new NameFuncPair("Get_MonsterId8", Get_MonsterId8),
			new NameFuncPair("Get_Level8", Get_Level8),
			new NameFuncPair("New", __New),
        };

        // Creates a table holding every entry of define and pushes it.
        lua.L_NewLib(define);
        // Pushes a second reference so SetField consumes it and the table itself remains as the
        // return value.
        lua.PushValue(-1);
        // The table is at -2 after the duplicate, so this sets table.__index = table, which lets
        // instances find the getters when the table is their metatable.
        lua.SetField(-2, "__index");

        return 1;
    }

	/// <summary>
	/// Lua constructor: reads no arguments, pushes a default-constructed WorldLectureData wrapped
	/// as an instance and returns 1.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "WorldLectureData", new WorldLectureTable.WorldLectureData());
		return 1;
	}

	/// <summary>
	/// Each getter checks that argument 1 is a table, unwraps it to the C# row, pushes one integer
	/// field and returns 1.
	/// </summary>
	private static int Get_WorldLectureId(ILuaState lua)
    {
        // Only method-call syntax passes the instance at index 1; a dot call without arguments
        // finds no table and fails here.
        if (lua.IsTable(1) == false)
        {
            // Raises a Lua error with this message instead of reading a field.
            return lua.L_Error("Get_WorldLectureId is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.WorldLectureId);
        return 1;
    }
	
	private static int Get_StageId(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_StageId is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.StageId);
        return 1;
    }
	
	/// <summary>
	/// Slot 1 monster id; its level is read by the separate Get_Level1 call, so a script needs two
	/// calls per slot.
	/// </summary>
	private static int Get_MonsterId1(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_MonsterId1 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.MonsterId1);
        return 1;
    }
	
	/// <summary>
	/// Level for slot 1, pushed as an integer just like the id.
	/// </summary>
	private static int Get_Level1(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Level1 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.Level1);
        return 1;
    }
	
	private static int Get_MonsterId2(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_MonsterId2 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.MonsterId2);
        return 1;
    }
	
	private static int Get_Level2(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Level2 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.Level2);
        return 1;
    }
	
	private static int Get_MonsterId3(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_MonsterId3 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.MonsterId3);
        return 1;
    }
	
	private static int Get_Level3(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Level3 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.Level3);
        return 1;
    }
	
	private static int Get_MonsterId4(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_MonsterId4 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.MonsterId4);
        return 1;
    }
	
	private static int Get_Level4(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Level4 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.Level4);
        return 1;
    }
	
	/// <summary>
	/// Slots 5 to 8 repeat the same pattern; only the field read changes.
	/// </summary>
	private static int Get_MonsterId5(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_MonsterId5 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.MonsterId5);
        return 1;
    }
	
	private static int Get_Level5(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Level5 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.Level5);
        return 1;
    }
	
	private static int Get_MonsterId6(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_MonsterId6 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.MonsterId6);
        return 1;
    }
	
	private static int Get_Level6(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Level6 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.Level6);
        return 1;
    }
	
	private static int Get_MonsterId7(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_MonsterId7 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.MonsterId7);
        return 1;
    }
	
	private static int Get_Level7(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Level7 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.Level7);
        return 1;
    }
	
	private static int Get_MonsterId8(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_MonsterId8 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.MonsterId8);
        return 1;
    }
	
	/// <summary>
	/// Last slot's level; adding a ninth slot needs a new getter here and a new entry in OpenLib's
	/// table.
	/// </summary>
	private static int Get_Level8(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_Level8 is function not static.");
        }
        
        WorldLectureTable.WorldLectureData self = CpLuaStackControl.ToInstance(lua, 1) as WorldLectureTable.WorldLectureData;
        lua.PushInteger(self.Level8);
        return 1;
    }
}
