/*
 * Lets Lua scripts attach or look up a MoviePlayer component on a GameObject and call its static
 * members. New adds a component to the GameObject in argument 1, GetComponent fetches the attached
 * one, and both push it under "MoviePlayer". OpenLib also attaches a SCREEN_MODE subtable mapping
 * FULL, MINIMAL, CANCEL_ON_INPUT and HIDDEN to 0 through 3.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;

public sealed class LuaBind_MoviePlayer : ICpLuaModule
{
	public LuaBind_MoviePlayer()
	{
	}

	public string Name
	{
		get
		{
			return "MoviePlayer";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(MoviePlayer);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] nfuncs = new NameFuncPair[]
		{
			new NameFuncPair("GetMovieFolder", GetMovieFolder),
			new NameFuncPair("ClearVideoCache", ClearVideoCache),
			new NameFuncPair("PlayMovieLua", PlayMovieLua),
			new NameFuncPair("New", __New),
			new NameFuncPair("GetComponent", __GetComponent)
		};
		lua.L_NewLib(nfuncs);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		// The stack now holds the library table with the new table above it, so each SetField(-2,
		// ...) below writes into the new table; the last one pops it into the library as
		// SCREEN_MODE.
		lua.NewTable();
		lua.PushInteger(0);
		lua.SetField(-2, "FULL");
		lua.PushInteger(1);
		lua.SetField(-2, "MINIMAL");
		lua.PushInteger(2);
		lua.SetField(-2, "CANCEL_ON_INPUT");
		lua.PushInteger(3);
		lua.SetField(-2, "HIDDEN");
		lua.SetField(-2, "SCREEN_MODE");
		return 1;
	}

	static int __New(ILuaState lua)
	{
		GameObject go = lua.ToObject(1) as GameObject;
		MoviePlayer component = go.AddComponent<MoviePlayer>();
		CpLuaStackControl.PushInstance(lua, "MoviePlayer", component);
		return 1;
	}

	// UnityEngine.GameObject
	static public int __GetComponent(ILuaState lua)
	{
		GameObject go = lua.ToObject(1) as GameObject;
		MoviePlayer component = go.GetComponent<MoviePlayer>();
		CpLuaStackControl.PushInstance(lua, "MoviePlayer", component);
		return 1;
	}

	static int GetMovieFolder(ILuaState lua)
	{
		string lreturn;
		// Clears any arguments first, so the folder string or nil is the only value left as the
		// result.
		lua.SetTop(0);
		lreturn = MoviePlayer.GetMovieFolder();
		if (lreturn == null) 
		{
			lua.PushNil();
		}
		else 
		{
			lua.PushString(lreturn);
		}
		return 1;
	}

	static int ClearVideoCache(ILuaState lua)
	{
		lua.SetTop(0);
		MoviePlayer.ClearVideoCache();
		return 0;
	}

	static int PlayMovieLua(ILuaState lua)
	{
		string param0;
		string param1;
		CpLuaSandbox param2;
		string param3;
		string param4;
		string param5;
		int param6;
		param0 = lua.ToString(1);
		param1 = lua.ToString(2);
		param2 = (CpLuaSandbox)lua.ToObject(3);
		param3 = lua.ToString(4);
		param4 = lua.ToString(5);
		param5 = lua.ToString(6);
		param6 = lua.ToInteger(7);
		// All seven arguments must be read before this clear discards them; the call itself
		// returns no values to Lua.
		lua.SetTop(0);
		MoviePlayer.PlayMovieLua(param0, param1, param2, param3, param4, param5, param6);
		return 0;
	}
}
