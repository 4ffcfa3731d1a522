/*
 * Exposes MessageTable.MessageData to Lua under the name MessageData, with a New constructor and
 * three string accessors. OpenLib registers the functions and points the table's __index at
 * itself. Each accessor takes the instance as argument 1 and pushes one string field, or nil when
 * that field is null.
 */
using SELLEVIK.Zenbevan.Script;

using System;

using UniLua;


public sealed class LuaBind_MessageData : ICpLuaModule
{
	public LuaBind_MessageData ()
	{
	}
	
	public string Name {
		get {
			return "MessageData";
		}
	}
	
	public Type OriginalType {
		get {
			return typeof( MessageTable.MessageData );
		}
	}
	
	public int OpenLib (ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[] {
			new NameFuncPair ("Get_SearchKey", Get_SearchKey),
			new NameFuncPair ("Get_MessageTitle", Get_MessageTitle),
			new NameFuncPair ("Get_MessageText", Get_MessageText),
			new NameFuncPair ("New", __New),
		};
		
		lua.L_NewLib (l);
		
		// Leaves T.__index = T and keeps the library table on top as the returned value.
		lua.PushValue (-1);
		lua.SetField (-2, "__index");
		
		return 1;
	}

	public static int __New (ILuaState lua)
	{
		// Takes no arguments and always returns one freshly constructed, wrapped object.
		lua.PushInstance("MessageData", new MessageTable.MessageData());
		return 1;
	}

	private static int Get_SearchKey (ILuaState lua)
	{
		// Rejects calls whose first argument is not a table, such as a dot-call made without the
		// receiver.
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_SearchKey is function not static.");
		}
		MessageTable.MessageData o = lua.ToInstance (1) as MessageTable.MessageData;
		// Null keys reach Lua as nil.
		if (o.SearchKey == null) {
			lua.PushNil ();
		} else {
			lua.PushString (o.SearchKey);
		}
		return 1;
	}

	private static int Get_MessageTitle (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_MessageTitle is function not static.");
		}
		MessageTable.MessageData o = lua.ToInstance (1) as MessageTable.MessageData;
		if (o.MessageTitle == null) {
			lua.PushNil ();
		} else {
			lua.PushString (o.MessageTitle);
		}
		return 1;
	}

	private static int Get_MessageText (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_MessageText is function not static.");
		}
		MessageTable.MessageData o = lua.ToInstance (1) as MessageTable.MessageData;
		if (o.MessageText == null) {
			lua.PushNil ();
		} else {
			lua.PushString (o.MessageText);
		}
		return 1;
	}
}
