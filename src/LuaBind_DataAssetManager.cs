/*
 * Binds the DataAssetManager component to Lua. New adds the component to a GameObject passed as
 * the first argument, and GetComponent fetches one that is already there; both push the result as
 * a wrapped instance. The other entries are instance calls that expect that wrapped table as their
 * first argument. They unwrap it, empty the stack and push one result.
 */
using System;
using UniLua;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;
public sealed class LuaBind_DataAssetManager : ICpLuaModule
{
	private static NameFuncPair[] __function_array = new NameFuncPair[]{		new NameFuncPair("GetInstance", GetInstance)  ,		new NameFuncPair("GetTable", GetTable)  ,		new NameFuncPair("AreTablesLoaded", AreTablesLoaded)  ,
		new NameFuncPair("New", __New),
				new NameFuncPair("GetComponent", __GetComponent),
	};

	public string Name {
		get {
			return "DataAssetManager";
		}
	}

	public Type OriginalType {
		get {
			return typeof( DataAssetManager );
		}
	}

	public int OpenLib(ILuaState lua)
	{
		lua.L_NewLib(__function_array);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return  1;
	}

	private static int __New( ILuaState lua )
	{
		GameObject gobj = lua.ToObject(1) as GameObject;
		DataAssetManager instance = gobj.AddComponent<DataAssetManager>();
		CpLuaStackControl.PushInstance( lua, "DataAssetManager", instance );
		return 1;
	}

	public static int __GetComponent( ILuaState lua )
	{
		GameObject gobj = lua.ToObject(1) as GameObject;
		DataAssetManager instance = gobj.GetComponent<DataAssetManager>();
		CpLuaStackControl.PushInstance( lua, "DataAssetManager", instance );
		return 1;
	}

	private static int GetInstance(ILuaState lua) {
		// A receiver that is not a table means the function was called without self, for example
		// with a dot instead of a colon, so a Lua error is raised with this message.
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error("GetInstance is function not static.");
		}

		DataAssetManager insInstance = CpLuaStackControl.ToInstance( lua, 1 ) as DataAssetManager;
		lua.SetTop( 0 );
		DataAssetManager objReturn0 = insInstance.GetInstance();
		CpLuaStackControl.PushInstance( lua, "DataAssetManager", objReturn0 );
		return 1;
	}

	private static int GetTable(ILuaState lua) {
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error("GetTable is function not static.");
		}

		DataAssetManager insInstance = CpLuaStackControl.ToInstance( lua, 1 ) as DataAssetManager;
		string strArg0 = lua.ToString( 2 );
		lua.SetTop( 0 );
		ScriptableObject objReturn0 = insInstance.GetTable( strArg0 );
		// A null table goes out as nil. Any other result is pushed as light userdata, not as a
		// wrapped instance.
		if( objReturn0 == null ) {
			lua.PushNil();
		}else {
			lua.PushLightUserData( objReturn0 );
		}
		return 1;
	}

	private static int AreTablesLoaded(ILuaState lua) {
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error("AreTablesLoaded is function not static.");
		}

		DataAssetManager insInstance = CpLuaStackControl.ToInstance( lua, 1 ) as DataAssetManager;
		lua.SetTop( 0 );
		bool boolReturn0 = insInstance.AreTablesLoaded();
		lua.PushBoolean(boolReturn0);
		return 1;
	}
}
