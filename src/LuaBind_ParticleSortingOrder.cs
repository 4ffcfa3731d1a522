/*
 * Binds the ParticleSortingOrder component for Lua. New adds it to the GameObject given as
 * argument 1, GetComponent looks up the attached one, and the pushed instance finds
 * UpdateSortingOrder and SetLayerAndOrder through the library table, which is its own __index.
 * Each method checks for the instance table, unwraps the component, clears the stack and calls
 * straight through.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;

public sealed class LuaBind_ParticleSortingOrder : ICpLuaModule
{
	public LuaBind_ParticleSortingOrder()
	{
	}

	public string Name
	{
		get
		{
			return "ParticleSortingOrder";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(ParticleSortingOrder);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] nfuncs = new NameFuncPair[]
		{
			new NameFuncPair("UpdateSortingOrder", UpdateSortingOrder),
			new NameFuncPair("SetLayerAndOrder", SetLayerAndOrder),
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
		ParticleSortingOrder component = go.AddComponent<ParticleSortingOrder>();
		CpLuaStackControl.PushInstance(lua, "ParticleSortingOrder", component);
		return 1;
	}

	// UnityEngine.GameObject
	static public int __GetComponent(ILuaState lua)
	{
		GameObject go = lua.ToObject(1) as GameObject;
		ParticleSortingOrder component = go.GetComponent<ParticleSortingOrder>();
		CpLuaStackControl.PushInstance(lua, "ParticleSortingOrder", component);
		return 1;
	}

	static int UpdateSortingOrder(ILuaState lua)
	{
		ParticleSortingOrder self;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("UpdateSortingOrder is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1) as ParticleSortingOrder;
		// There are no arguments beyond the instance; clearing the stack leaves nothing to return,
		// matching the result count of 0.
		lua.SetTop(0);
		self.UpdateSortingOrder();
		return 0;
	}

	static int SetLayerAndOrder(ILuaState lua)
	{
		ParticleSortingOrder self;
		string param0;
		int param1;
		if(lua.IsTable(1) == false) 
		{
			return lua.L_Error("SetLayerAndOrder is function not static.");
		}
		self = CpLuaStackControl.ToInstance(lua, 1) as ParticleSortingOrder;
		// The layer name from argument 2 and the order from argument 3 are captured before
		// SetTop(0) discards them.
		param0 = lua.ToString(2);
		param1 = lua.ToInteger(3);
		lua.SetTop(0);
		self.SetLayerAndOrder(param0, param1);
		return 0;
	}
}
