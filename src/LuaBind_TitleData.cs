/*
 * Gives Lua read access to a TitleTable.TitleData record in the same shape as the other bindings.
 * OpenLib returns a self-indexing library table, and New pushes a freshly constructed record named
 * TitleData. Each Get_ function reads one field from the instance passed as its first argument.
 * TitleId, Type, Value, BandId, FrameType and FrameColor are pushed as integers, and Name,
 * SimpleName and Description are pushed as strings or as nil.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_TitleData : ICpLuaModule
{
	public string Name
	{
		get { return "TitleData"; }
	}

	public Type OriginalType
	{
		get { return typeof(TitleTable.TitleData); }
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] reg = 
		{
			new NameFuncPair("Get_TitleId", Get_TitleId),
			new NameFuncPair("Get_Type", Get_Type),
			new NameFuncPair("Get_Value", Get_Value),
			new NameFuncPair("Get_Name", Get_Name),
			new NameFuncPair("Get_SimpleName", Get_SimpleName),
			new NameFuncPair("Get_Description", Get_Description),
			new NameFuncPair("Get_BandId", Get_BandId),
			new NameFuncPair("Get_FrameType", Get_FrameType),
			new NameFuncPair("Get_FrameColor", Get_FrameColor),
			new NameFuncPair("New", __New),
		};

		lua.L_NewLib(reg);
		// Setting __index to the table itself lets method-call syntax on an instance resolve to
		// these getters.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		return 1;
	}

	public static int __New(ILuaState lua)
	{
		// The name passed to PushInstance is the same string that Name returns.
		var obj = new TitleTable.TitleData();
		CpLuaStackControl.PushInstance(lua, "TitleData", obj);
		return 1;
	}
			private static int Get_TitleId(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			// L_Error raises a Lua error, so the return only satisfies the C# signature; the
			// getter never reads a field when slot one is not a table.
			return lua.L_Error("Get_TitleId is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TitleTable.TitleData;
			// Each getter returns 1 because it leaves exactly one value on the stack above its
			// arguments.
			lua.PushInteger(obj.TitleId);
			return 1;
			}

			private static int Get_Type(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_Type is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TitleTable.TitleData;
			lua.PushInteger(obj.Type);
			return 1;
			}

			private static int Get_Value(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_Value is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TitleTable.TitleData;
			lua.PushInteger(obj.Value);
			return 1;
			}

			private static int Get_Name(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_Name is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TitleTable.TitleData;
			// Null maps to nil, so a title without a name reads as nil in Lua rather than as a
			// string.
			if(obj.Name == null)
			{
			lua.PushNil();
			}
			else
			{
			lua.PushString(obj.Name);
			}
			return 1;
			}

			private static int Get_SimpleName(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_SimpleName is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TitleTable.TitleData;
			if(obj.SimpleName == null)
			{
			lua.PushNil();
			}
			else
			{
			lua.PushString(obj.SimpleName);
			}
			return 1;
			}

			private static int Get_Description(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_Description is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TitleTable.TitleData;
			if(obj.Description == null)
			{
			lua.PushNil();
			}
			else
			{
			lua.PushString(obj.Description);
			}
			return 1;
			}

			private static int Get_BandId(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_BandId is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TitleTable.TitleData;
			lua.PushInteger(obj.BandId);
			return 1;
			}

			private static int Get_FrameType(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_FrameType is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TitleTable.TitleData;
			lua.PushInteger(obj.FrameType);
			return 1;
			}

			private static int Get_FrameColor(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_FrameColor is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TitleTable.TitleData;
			lua.PushInteger(obj.FrameColor);
			return 1;
			}
}
