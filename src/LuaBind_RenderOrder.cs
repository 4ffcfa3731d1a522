/*
 * Exposes the RenderOrder component to Lua. New adds it to the GameObject in argument 1, and
 * GetComponent finds the attached one; both push it under "RenderOrder", and the library table,
 * set as its own __index, supplies the three instance methods. Each method rejects calls without
 * the instance table, unwraps the component, copies its arguments off the stack, clears the stack
 * and calls the component, returning nothing to Lua.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;

public sealed class LuaBind_RenderOrder : ICpLuaModule
{
	public LuaBind_RenderOrder()
	{
	}

	public string Name
	{
		get
		{
			return "RenderOrder";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(RenderOrder);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] nfuncs = new NameFuncPair[]
		{
			new NameFuncPair("UpdateRenderOrder", UpdateRenderOrder),
			new NameFuncPair("SetLayerAndOrder", SetLayerAndOrder),
			new NameFuncPair("AddChild", AddChild),
			new NameFuncPair("New", __New),
			new NameFuncPair("GetComponent", __GetComponent)
		};
		lua.L_NewLib(nfuncs);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	static int __New(ILuaState lua)
	{
		GameObject go = lua.ToObject(1) as GameObject;
		RenderOrder component = go.AddComponent<RenderOrder>();
		CpLuaStackControl.PushInstance(lua, "RenderOrder", component);
		return 1;
	}

	// UnityEngine.GameObject
	static public int __GetComponent(ILuaState lua)
	{
		GameObject go = lua.ToObject(1) as GameObject;
		RenderOrder component = go.GetComponent<RenderOrder>();
		CpLuaStackControl.PushInstance(lua, "RenderOrder", component);
		return 1;
	}

	static int UpdateRenderOrder(ILuaState lua)
	{
		RenderOrder self;
		bool param0;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("UpdateRenderOrder is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1) as RenderOrder;
		// ToBoolean follows Lua truth rules, where only nil and false give false: passing 0 yields
		// true, and an omitted argument, read as nil, yields false.
		param0 = lua.ToBoolean(2);
		lua.SetTop(0);
		self.UpdateRenderOrder(param0);
		return 0;
	}

	static int SetLayerAndOrder(ILuaState lua)
	{
		RenderOrder self;
		string param0;
		int param1;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("SetLayerAndOrder is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1) as RenderOrder;
		param0 = lua.ToString(2);
		param1 = lua.ToInteger(3);
		lua.SetTop(0);
		self.SetLayerAndOrder(param0, param1);
		return 0;
	}

	static int AddChild(ILuaState lua)
	{
		RenderOrder self;
		GameObject param0;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("AddChild is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1) as RenderOrder;
		// A non-null value of another type in argument 2 makes this cast throw
		// InvalidCastException.
		param0 = (GameObject)lua.ToObject(2);
		lua.SetTop(0);
		self.AddChild(param0);
		return 0;
	}
}
