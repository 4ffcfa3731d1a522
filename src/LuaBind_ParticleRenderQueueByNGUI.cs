/*
 * Exposes the ParticleRenderQueueByNGUI component to Lua. New adds the component to the GameObject
 * passed as argument 1, and GetComponent returns the one already attached; both push it under
 * "ParticleRenderQueueByNGUI", whose library table doubles as its __index. The two instance
 * methods take the component as argument 1 and forward the remaining arguments to it.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;

public sealed class LuaBind_ParticleRenderQueueByNGUI : ICpLuaModule
{
	public LuaBind_ParticleRenderQueueByNGUI()
	{
	}

	public string Name
	{
		get
		{
			return "ParticleRenderQueueByNGUI";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(ParticleRenderQueueByNGUI);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] nfuncs = new NameFuncPair[]
		{
			new NameFuncPair("SetBaseWidgetAndOffset", SetBaseWidgetAndOffset),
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
		ParticleRenderQueueByNGUI component = go.AddComponent<ParticleRenderQueueByNGUI>();
		CpLuaStackControl.PushInstance(lua, "ParticleRenderQueueByNGUI", component);
		return 1;
	}

	// UnityEngine.GameObject
	static public int __GetComponent(ILuaState lua)
	{
		GameObject go = lua.ToObject(1) as GameObject;
		ParticleRenderQueueByNGUI component = go.GetComponent<ParticleRenderQueueByNGUI>();
		CpLuaStackControl.PushInstance(lua, "ParticleRenderQueueByNGUI", component);
		return 1;
	}

	static int SetBaseWidgetAndOffset(ILuaState lua)
	{
		ParticleRenderQueueByNGUI self;
		UIWidget param0;
		int param1;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("SetBaseWidgetAndOffset is function not static.");
		}
		// Arguments are read by position: 2 is cast to UIWidget and 3 is the offset integer. The
		// stack is cleared before the call because the method returns nothing to Lua.
		self = CpLuaStackControl.ToInstance(lua, 1) as ParticleRenderQueueByNGUI;
		param0 = (UIWidget)lua.ToObject(2);
		param1 = lua.ToInteger(3);
		lua.SetTop(0);
		self.SetBaseWidgetAndOffset(param0, param1);
		return 0;
	}

	static int AddChild(ILuaState lua)
	{
		ParticleRenderQueueByNGUI self;
		GameObject param0;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("AddChild is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1) as ParticleRenderQueueByNGUI;
		// A non-null value of another type in argument 2 makes this cast throw
		// InvalidCastException.
		param0 = (GameObject)lua.ToObject(2);
		lua.SetTop(0);
		self.AddChild(param0);
		return 0;
	}
}
