/*
 * Exposes the ScreenSplash component to Lua. OpenLib registers a table of functions that serves as
 * its own __index. New and GetComponent attach or look up the component on a GameObject and push
 * it as an instance, and the two instance methods take that instance as their first argument.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_ScreenSplash : ICpLuaModule
{
	public string Name
	{
		get { return "ScreenSplash"; }
	}

	public Type OriginalType
	{
		get { return typeof(ScreenSplash); }
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] reg = 
		{
			new NameFuncPair("OnBack", OnBack),
			new NameFuncPair("ShowNoPathModal", ShowNoPathModal),
			new NameFuncPair("New", __New),
			new NameFuncPair("GetComponent", __GetComponent),
		};

		lua.L_NewLib(reg);
		// Duplicating the table and storing the copy as its own __index means a table whose
		// metatable is this library resolves these functions.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		return 1;
	}

	private static int __New(ILuaState lua)
	{
		var parent = lua.ToObject(1) as GameObject;
		var obj = parent.AddComponent<ScreenSplash>();
		CpLuaStackControl.PushInstance(lua, "ScreenSplash", obj);
		return 1;
	}

	public static int __GetComponent(ILuaState lua)
	{
		var self = lua.ToObject(1) as GameObject;
		var obj = self.GetComponent<ScreenSplash>();
		CpLuaStackControl.PushInstance(lua, "ScreenSplash", obj);
		return 1;
	}
			private static int OnBack(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("OnBack is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as ScreenSplash;
			// Clears the Lua stack before calling into the component; returning 0 tells Lua
			// nothing was pushed.
			lua.SetTop(0);
			obj.OnBack();
			return 0;
			}

			private static int ShowNoPathModal(ILuaState lua)
			{
			if(!lua.IsTable(1))
			{
			return lua.L_Error("ShowNoPathModal is function not static.");
			}
			var obj = CpLuaStackControl.ToInstance(lua, 1) as ScreenSplash;
			lua.SetTop(0);
			obj.ShowNoPathModal();
			return 0;
			}
}
