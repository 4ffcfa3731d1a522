/*
 * Gives Lua read access to the fields of a TipsTable.TipsData record. OpenLib builds one library
 * table whose __index points to itself and returns it. New pushes a fresh record under the name
 * TipsData, and every Get_ function expects such an instance as its first argument, converts it
 * back with ToInstance and pushes one value. Integer fields go out through PushInteger, while the
 * string fields SearchKey, ImagePath and Description reach Lua as nil when they are null.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_TipsData : ICpLuaModule
{
	public string Name
	{
		get { return "TipsData"; }
	}

	public Type OriginalType
	{
		get { return typeof(TipsTable.TipsData); }
	}

	/// <summary>
	/// Each pair binds a Lua-visible name to its handler, so renaming an entry changes the name
	/// scripts must call.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] reg = 
		{
			new NameFuncPair("Get_TipsId", Get_TipsId),
			new NameFuncPair("Get_CategoryId", Get_CategoryId),
			new NameFuncPair("Get_Attribute", Get_Attribute),
			new NameFuncPair("Get_WorldStageId", Get_WorldStageId),
			new NameFuncPair("Get_SearchKey", Get_SearchKey),
			new NameFuncPair("Get_ImagePath", Get_ImagePath),
			new NameFuncPair("Get_IconId", Get_IconId),
			new NameFuncPair("Get_NextTipsId", Get_NextTipsId),
			new NameFuncPair("Get_Priority", Get_Priority),
			new NameFuncPair("Get_SkillType", Get_SkillType),
			new NameFuncPair("Get_Description", Get_Description),
			new NameFuncPair("Get_Hidden", Get_Hidden),
			new NameFuncPair("New", __New),
		};

		// L_NewLib leaves the new table on the stack; PushValue copies it and SetField pops the
		// copy into the table's __index field, so one table remains on the stack as the single
		// returned value.
		lua.L_NewLib(reg);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		return 1;
	}

	public static int __New(ILuaState lua)
	{
		// The record is built with the parameterless constructor, so its getters report whatever
		// that constructor leaves in the fields.
		var obj = new TipsTable.TipsData();
		CpLuaStackControl.PushInstance(lua, "TipsData", obj);
		return 1;
	}
			private static int Get_TipsId(ILuaState lua)
			{
			// A call without an instance table in slot one, such as TipsData.Get_TipsId() written
			// with a dot and no self, raises a Lua error here instead of reaching ToInstance.
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_TipsId is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			lua.PushInteger(obj.TipsId);
			return 1;
			}

			private static int Get_CategoryId(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_CategoryId is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			lua.PushInteger(obj.CategoryId);
			return 1;
			}

			private static int Get_Attribute(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_Attribute is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			lua.PushInteger(obj.Attribute);
			return 1;
			}

			private static int Get_WorldStageId(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_WorldStageId is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			lua.PushInteger(obj.WorldStageId);
			return 1;
			}

			private static int Get_SearchKey(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_SearchKey is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			// A null string is pushed as nil, so Lua code can test the field with a plain nil
			// check.
			if(obj.SearchKey == null)
			{
			lua.PushNil();
			}
			else
			{
			lua.PushString(obj.SearchKey);
			}
			return 1;
			}

			private static int Get_ImagePath(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_ImagePath is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			if(obj.ImagePath == null)
			{
			lua.PushNil();
			}
			else
			{
			lua.PushString(obj.ImagePath);
			}
			return 1;
			}

			private static int Get_IconId(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_IconId is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			lua.PushInteger(obj.IconId);
			return 1;
			}

			private static int Get_NextTipsId(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_NextTipsId is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			lua.PushInteger(obj.NextTipsId);
			return 1;
			}

			private static int Get_Priority(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_Priority is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			lua.PushInteger(obj.Priority);
			return 1;
			}

			private static int Get_SkillType(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_SkillType is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			lua.PushInteger(obj.SkillType);
			return 1;
			}

			private static int Get_Description(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_Description is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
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

			private static int Get_Hidden(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("Get_Hidden is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as TipsTable.TipsData;
			// Hidden goes out through PushInteger like the other numeric fields, so Lua receives a
			// number rather than a boolean.
			lua.PushInteger(obj.Hidden);
			return 1;
			}
}
