/*
 * Exposes MaterialTable.MaterialData to Lua as a module named MaterialData, made of read-only
 * accessors plus a New constructor. OpenLib builds the function table and sets its __index field
 * to the table itself, so the table can act as a metatable whose lookups resolve to these
 * functions. Each accessor takes the instance as argument 1 and unwraps it with ToInstance. It
 * then pushes one field onto the Lua stack and returns 1 as its result count.
 */
using SELLEVIK.Zenbevan.Script;

using System;

using UniLua;


public sealed class LuaBind_MaterialData : ICpLuaModule
{
	public LuaBind_MaterialData ()
	{
	}
	
	/// <summary>
	/// This is the key the module is known by, and __New passes the same string to PushInstance
	/// when it wraps a new object.
	/// </summary>
	public string Name {
		get {
			return "MaterialData";
		}
	}
	
	/// <summary>
	/// Names the C# type whose instances this module wraps.
	/// </summary>
	public Type OriginalType {
		get {
			return typeof( MaterialTable.MaterialData );
		}
	}
	
	public int OpenLib (ILuaState lua)
	{
		// Lua names match the C# method names, except that New maps to __New.
		NameFuncPair[] l = new NameFuncPair[] {
			new NameFuncPair ("Get_MaterialId", Get_MaterialId),
			new NameFuncPair ("Get_Type", Get_Type),
			new NameFuncPair ("Get_Name", Get_Name),
			new NameFuncPair ("Get_Rank", Get_Rank),
			new NameFuncPair ("Get_Attribute", Get_Attribute),
			new NameFuncPair ("Get_Tribe", Get_Tribe),
			new NameFuncPair ("Get_Description", Get_Description),
			new NameFuncPair ("Get_EvolutionPieceGroupId", Get_EvolutionPieceGroupId),
			new NameFuncPair ("Get_Version", Get_Version),
			new NameFuncPair ("New", __New),
		};
		
		lua.L_NewLib (l);
		
		// Pushes a copy of the library table T, then SetField pops it into T.__index, so T.__index
		// = T. The original T stays on top as the single value that the return 1 hands back.
		lua.PushValue (-1);
		lua.SetField (-2, "__index");
		
		return 1;
	}

	/// <summary>
	/// Builds a MaterialData with its parameterless constructor and pushes it wrapped under the
	/// module name. It reads no arguments.
	/// </summary>
	public static int __New (ILuaState lua)
	{
		lua.PushInstance("MaterialData", new MaterialTable.MaterialData());
		return 1;
	}

	private static int Get_MaterialId (ILuaState lua)
	{
		// Argument 1 must be a table holding the receiver. A dot-call that leaves the receiver out
		// puts something else there, which raises a Lua error through L_Error.
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_MaterialId is function not static.");
		}
		MaterialTable.MaterialData o = lua.ToInstance (1) as MaterialTable.MaterialData;
		lua.PushInteger (o.MaterialId);
		return 1;
	}

	private static int Get_Type (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_Type is function not static.");
		}
		MaterialTable.MaterialData o = lua.ToInstance (1) as MaterialTable.MaterialData;
		lua.PushInteger (o.Type);
		return 1;
	}

	private static int Get_Name (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_Name is function not static.");
		}
		MaterialTable.MaterialData o = lua.ToInstance (1) as MaterialTable.MaterialData;
		// A null Name becomes nil, so Lua scripts test for nil rather than getting a string.
		if (o.Name == null) {
			lua.PushNil ();
		} else {
			lua.PushString (o.Name);
		}
		return 1;
	}

	private static int Get_Rank (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_Rank is function not static.");
		}
		MaterialTable.MaterialData o = lua.ToInstance (1) as MaterialTable.MaterialData;
		lua.PushInteger (o.Rank);
		return 1;
	}

	private static int Get_Attribute (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_Attribute is function not static.");
		}
		MaterialTable.MaterialData o = lua.ToInstance (1) as MaterialTable.MaterialData;
		lua.PushInteger (o.Attribute);
		return 1;
	}

	private static int Get_Tribe (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_Tribe is function not static.");
		}
		MaterialTable.MaterialData o = lua.ToInstance (1) as MaterialTable.MaterialData;
		lua.PushInteger (o.Tribe);
		return 1;
	}

	private static int Get_Description (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_Description is function not static.");
		}
		MaterialTable.MaterialData o = lua.ToInstance (1) as MaterialTable.MaterialData;
		// Null maps to nil here, as it does for Name.
		if (o.Description == null) {
			lua.PushNil ();
		} else {
			lua.PushString (o.Description);
		}
		return 1;
	}

	private static int Get_EvolutionPieceGroupId (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_EvolutionPieceGroupId is function not static.");
		}
		MaterialTable.MaterialData o = lua.ToInstance (1) as MaterialTable.MaterialData;
		lua.PushInteger (o.EvolutionPieceGroupId);
		return 1;
	}

	private static int Get_Version (ILuaState lua)
	{
		if (!lua.IsTable (1)) {
			return lua.L_Error ("Get_Version is function not static.");
		}
		MaterialTable.MaterialData o = lua.ToInstance (1) as MaterialTable.MaterialData;
		// The result is 0 whatever instance is passed; no field of the instance is read.
		lua.PushInteger (0);
		return 1;
	}
}
