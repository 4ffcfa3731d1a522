/*
 * Exposes the static tween calls of CpLuaModuleGalsalorTween to Lua as a library table. OpenLib
 * builds that table from the name/function pairs, makes the table its own __index and attaches an
 * EaseType table that maps ease names to integers. Each wrapper reads its arguments from fixed
 * stack positions, empties the stack, forwards the values to the matching static method and
 * returns no values to Lua. Scripts pass ease values read from EaseType, and the wrappers cast
 * them back to the enum.
 */
using System;
using UniLua;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;
using SELLEVIK.Zenbevan;

public sealed class LuaBind_CpLuaModuleGalsalorTween:ICpLuaModule
{
	/// <summary>
	/// The names are the keys Lua scripts call. New is the only entry that creates an object; the
	/// rest forward to static tween calls.
	/// </summary>
	private static NameFuncPair[] __function_array = new NameFuncPair[]{
		new NameFuncPair("LookTo", LookTo)  ,		new NameFuncPair("MoveTo", MoveTo)  ,		new NameFuncPair("RotateTo", RotateTo)  ,		new NameFuncPair("ScaleTo", ScaleTo)  ,		new NameFuncPair("ShakePosition", ShakePosition)  ,		new NameFuncPair("ShakeRotation", ShakeRotation)  ,		new NameFuncPair("ShakeScale", ShakeScale)  ,		new NameFuncPair("PunchPosition", PunchPosition)  ,		new NameFuncPair("PunchRotation", PunchRotation)  ,		new NameFuncPair("PunchScale", PunchScale)  ,		new NameFuncPair("Stop", Stop) ,
		new NameFuncPair("New", __New)
	};

	/// <summary>
	/// Array position is the integer pushed to Lua and later cast to CpLuaModuleGalsalorTween.EaseType,
	/// so this order must match that enum's declaration order; inserting a name shifts every later
	/// value.
	/// </summary>
	private static readonly string[] __ease_type_names = new string[]{
		"BackIn", "BackInOut", "BackOut", "BackOutIn",
		"BounceIn", "BounceInOut", "BounceOut", "BounceOutIn",
		"CircIn", "CircInOut", "CircOut", "CircOutIn",
		"CubicIn", "CubicInOut", "CubicOut", "CubicOutIn",
		"ElasticIn", "ElasticInOut", "ElasticOut", "ElasticOutIn",
		"ExpoIn", "ExpoInOut", "ExpoOut", "ExpoOutIn",
		"Linear",
		"QuadIn", "QuadInOut", "QuadOut", "QuadOutIn",
		"QuartIn", "QuartInOut", "QuartOut", "QuartOutIn",
		"QuintIn", "QuintInOut", "QuintOut", "QuintOutIn",
		"SineIn", "SineInOut", "SineOut", "SineOutIn"
	};

	public string Name{
		get{
			return "CpLuaModuleGalsalorTween";
		}
	}

	public Type OriginalType {
		get {
			return typeof(CpLuaModuleGalsalorTween);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		lua.L_NewLib(__function_array);
		// Duplicates the new library table and stores the copy as its own __index field, so a
		// table that uses this one as its metatable finds missing keys here.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		// Builds the EaseType table above the library table. Each SetField(-2, name) stores the
		// integer in it and pops that integer, so Linear gets 24 and QuadIn gets 25.
		lua.NewTable();
		for( int i = 0; i < __ease_type_names.Length; i++ ) {
			lua.PushInteger( i );
			lua.SetField( -2, __ease_type_names[i] );
		}
		// Pops the ease table into the library as EaseType, leaving only the library table on the
		// stack; returning 1 hands that table back to Lua.
		lua.SetField(-2, "EaseType");
		return  1;
	}

	/// <summary>
	/// Ignores any arguments and pushes one wrapped new instance as the single result.
	/// </summary>
	public static int __New(ILuaState lua) {
		CpLuaStackControl.PushInstance( lua, "CpLuaModuleGalsalorTween", new CpLuaModuleGalsalorTween() );
		return 1;
	}	

	/// <summary>
	/// The Lua call is LookTo(gameObject, table, number, number, ease). The object is read with a
	/// hard cast, so a non-GameObject value throws. A table that is not a DictionaryTable becomes
	/// null through as.
	/// </summary>
	private static int LookTo(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		float numArg2 = (float)lua.ToNumber( 3 );
		float numArg3 = (float)lua.ToNumber( 4 );
		// The integer is cast to the enum without a range check, so scripts should pass a value
		// read from EaseType.
		CpLuaModuleGalsalorTween.EaseType enumArg4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 5 );
		// All arguments are copied out before the stack is emptied. The function returns 0, so Lua
		// receives no results.
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.LookTo( objArg0, tabArg1, numArg2, numArg3, enumArg4 );
		return 0;
	}

	private static int MoveTo(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		float numArg2 = (float)lua.ToNumber( 3 );
		float numArg3 = (float)lua.ToNumber( 4 );
		CpLuaModuleGalsalorTween.EaseType enumArg4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 5 );
		// MoveTo alone takes a sixth argument, a boolean at stack position 6, which is forwarded
		// after the ease value.
		bool boolArg5 = lua.ToBoolean( 6 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.MoveTo( objArg0, tabArg1, numArg2, numArg3, enumArg4, boolArg5 );
		return 0;
	}

	/// <summary>
	/// RotateTo and ScaleTo read the same argument layout as LookTo.
	/// </summary>
	private static int RotateTo(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		float numArg2 = (float)lua.ToNumber( 3 );
		float numArg3 = (float)lua.ToNumber( 4 );
		CpLuaModuleGalsalorTween.EaseType enumArg4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 5 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.RotateTo( objArg0, tabArg1, numArg2, numArg3, enumArg4 );
		return 0;
	}

	private static int ScaleTo(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		float numArg2 = (float)lua.ToNumber( 3 );
		float numArg3 = (float)lua.ToNumber( 4 );
		CpLuaModuleGalsalorTween.EaseType enumArg4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 5 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.ScaleTo( objArg0, tabArg1, numArg2, numArg3, enumArg4 );
		return 0;
	}

	/// <summary>
	/// The shake wrappers share LookTo's five-argument layout: object, table, two numbers and ease.
	/// </summary>
	private static int ShakePosition(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		float numArg2 = (float)lua.ToNumber( 3 );
		float numArg3 = (float)lua.ToNumber( 4 );
		CpLuaModuleGalsalorTween.EaseType enumArg4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 5 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.ShakePosition( objArg0, tabArg1, numArg2, numArg3, enumArg4 );
		return 0;
	}

	private static int ShakeRotation(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		float numArg2 = (float)lua.ToNumber( 3 );
		float numArg3 = (float)lua.ToNumber( 4 );
		CpLuaModuleGalsalorTween.EaseType enumArg4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 5 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.ShakeRotation( objArg0, tabArg1, numArg2, numArg3, enumArg4 );
		return 0;
	}

	private static int ShakeScale(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		float numArg2 = (float)lua.ToNumber( 3 );
		float numArg3 = (float)lua.ToNumber( 4 );
		CpLuaModuleGalsalorTween.EaseType enumArg4 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 5 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.ShakeScale( objArg0, tabArg1, numArg2, numArg3, enumArg4 );
		return 0;
	}

	/// <summary>
	/// The punch wrappers read two tables, at positions 2 and 3. This moves the two numbers to
	/// positions 4 and 5 and the ease value to 6.
	/// </summary>
	private static int PunchPosition(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		DictionaryTable tabArg2 = CpLuaStackControl.ToTable( lua, 3 ) as DictionaryTable;
		float numArg3 = (float)lua.ToNumber( 4 );
		float numArg4 = (float)lua.ToNumber( 5 );
		CpLuaModuleGalsalorTween.EaseType enumArg5 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 6 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.PunchPosition( objArg0, tabArg1, tabArg2, numArg3, numArg4, enumArg5 );
		return 0;
	}

	private static int PunchRotation(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		DictionaryTable tabArg2 = CpLuaStackControl.ToTable( lua, 3 ) as DictionaryTable;
		float numArg3 = (float)lua.ToNumber( 4 );
		float numArg4 = (float)lua.ToNumber( 5 );
		CpLuaModuleGalsalorTween.EaseType enumArg5 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 6 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.PunchRotation( objArg0, tabArg1, tabArg2, numArg3, numArg4, enumArg5 );
		return 0;
	}

	private static int PunchScale(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		DictionaryTable tabArg1 = CpLuaStackControl.ToTable( lua, 2 ) as DictionaryTable;
		DictionaryTable tabArg2 = CpLuaStackControl.ToTable( lua, 3 ) as DictionaryTable;
		float numArg3 = (float)lua.ToNumber( 4 );
		float numArg4 = (float)lua.ToNumber( 5 );
		CpLuaModuleGalsalorTween.EaseType enumArg5 = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger( 6 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.PunchScale( objArg0, tabArg1, tabArg2, numArg3, numArg4, enumArg5 );
		return 0;
	}

	/// <summary>
	/// Takes only the GameObject; SetTop(0) discards any extra arguments.
	/// </summary>
	private static int Stop(ILuaState lua) {
		GameObject objArg0 = (GameObject)lua.ToObject( 1 );
		lua.SetTop( 0 );
		CpLuaModuleGalsalorTween.Stop( objArg0 );
		return 0;
	}
}
