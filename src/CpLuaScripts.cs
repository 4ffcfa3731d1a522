/*
 * Exposes CpLuaInput's input queries and CpLuaTouch's touch data to Lua as two libraries,
 * UnityInput and UnityTouch. Each OpenLib builds a table of C functions, makes that table its own
 * __index and returns it as its one result. Each wrapper reads its arguments from the stack,
 * clears the stack, calls the C# method and pushes the result, returning how many values it
 * pushed. GetTouch and UnityTouch.New push CpLuaTouch objects tagged "UnityTouch", and the
 * UnityTouch functions expect such an instance as argument 1.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Zenbevan.Script;

public sealed class LuaBind_CpLuaInput : ICpLuaModule
{
	public string Name {get{ return "UnityInput"; }}
	public Type OriginalType {get{ return typeof(CpLuaInput); }}
	/// <summary>
	/// L_NewLib creates the function table; PushValue(-1) duplicates it and SetField(-2, "__index")
	/// pops the copy into table.__index, so a value using this table as its metatable finds these
	/// functions. The return of 1 hands back the library table left on top.
	/// </summary>
	public int OpenLib( ILuaState lua )
	{
		NameFuncPair[] reg = new[] {
			new NameFuncPair( "GetButton", GetButton ),
			new NameFuncPair( "GetButtonDown", GetButtonDown ),
			new NameFuncPair( "GetButtonUp", GetButtonUp ),
			new NameFuncPair( "GetKey", GetKey ),
			new NameFuncPair( "GetKeyDown", GetKeyDown ),
			new NameFuncPair( "GetKeyUp", GetKeyUp ),
			new NameFuncPair( "GetMouseButton", GetMouseButton ),
			new NameFuncPair( "GetMouseButtonDown", GetMouseButtonDown ),
			new NameFuncPair( "GetMouseButtonUp", GetMouseButtonUp ),
			new NameFuncPair( "GetAxis", GetAxis ),
			new NameFuncPair( "GetAnyKey", GetAnyKey ),
			new NameFuncPair( "GetAnyKeyDown", GetAnyKeyDown ),
			new NameFuncPair( "GetMousePosition", GetMousePosition ),
			new NameFuncPair( "GetTouchCount", GetTouchCount ),
			new NameFuncPair( "GetTouch", GetTouch ),
			new NameFuncPair( "GetTouchAll", GetTouchAll )
		};
		
		lua.L_NewLib(reg);
		lua.PushValue(-1);
		lua.SetField( -2, "__index" );
		return 1;
	}

	static int GetButton( ILuaState lua )
	{
		string ops0 = lua.ToString( 1 );
		
		// Clearing the stack after the argument is read into a local leaves the pushed result
		// alone at index 1, so returning 1 returns exactly that value.
		lua.SetTop( 0 );

		bool ret = CpLuaInput.GetButton( ops0 );
		lua.PushBoolean( ret );

		return 1;
	}
		
	static int GetButtonDown( ILuaState lua )
	{
		string ops0 = lua.ToString( 1 );
		
		lua.SetTop( 0 );

		bool ret = CpLuaInput.GetButtonDown( ops0 );
		lua.PushBoolean( ret );

		return 1;
	}
		
	static int GetButtonUp( ILuaState lua )
	{
		string ops0 = lua.ToString( 1 );
		
		lua.SetTop( 0 );

		bool ret = CpLuaInput.GetButtonUp( ops0 );
		lua.PushBoolean( ret );

		return 1;
	}
		
	static int GetKey( ILuaState lua )
	{
		string ops0 = lua.ToString( 1 );
		
		lua.SetTop( 0 );

		bool ret = CpLuaInput.GetKey( ops0 );
		lua.PushBoolean( ret );

		return 1;
	}
		
	static int GetKeyDown( ILuaState lua )
	{
		string ops0 = lua.ToString( 1 );
		
		lua.SetTop( 0 );

		bool ret = CpLuaInput.GetKeyDown( ops0 );
		lua.PushBoolean( ret );

		return 1;
	}
		
	static int GetKeyUp( ILuaState lua )
	{
		string ops0 = lua.ToString( 1 );
		
		lua.SetTop( 0 );

		bool ret = CpLuaInput.GetKeyUp( ops0 );
		lua.PushBoolean( ret );

		return 1;
	}
	
	static int GetMouseButton( ILuaState lua )
	{
		// Mouse buttons are passed as a numeric index, so the argument is read with ToInteger
		// rather than ToString.
		int ops0 = lua.ToInteger( 1 );
		
		lua.SetTop( 0 );

		bool ret = CpLuaInput.GetMouseButton( ops0 );
		lua.PushBoolean( ret );

		return 1;
	}
		
	static int GetMouseButtonDown( ILuaState lua )
	{
		int ops0 = lua.ToInteger( 1 );
		
		lua.SetTop( 0 );

		bool ret = CpLuaInput.GetMouseButtonDown( ops0 );
		lua.PushBoolean( ret );

		return 1;
	}
		
	static int GetMouseButtonUp( ILuaState lua )
	{
		int ops0 = lua.ToInteger( 1 );
		
		lua.SetTop( 0 );

		bool ret = CpLuaInput.GetMouseButtonUp( ops0 );
		lua.PushBoolean( ret );

		return 1;
	}
		
	static int GetAxis( ILuaState lua )
	{
		string ops0 = lua.ToString( 1 );
		
		lua.SetTop( 0 );

		float ret = CpLuaInput.GetAxis( ops0 );
		// The float from GetAxis goes back to Lua as an ordinary Lua number.
		lua.PushNumber( ret );
		
		return 1;
	}
		
	static int GetAnyKey( ILuaState lua )
	{
		lua.SetTop( 0 );
		
		bool ret = CpLuaInput.GetAnyKey();
		lua.PushBoolean( ret );
		
		return 1;
	}
		
	static int GetAnyKeyDown( ILuaState lua )
	{
		lua.SetTop( 0 );
		
		bool ret = CpLuaInput.GetAnyKeyDown();
		lua.PushBoolean( ret );
		
		return 1;
	}
		
	static int GetMousePosition( ILuaState lua )
	{
		lua.SetTop( 0 );
		
		float[] ret = CpLuaInput.GetMousePosition();
		
		// A null array becomes a single nil; otherwise each element is a separate return value, so
		// a three-element array pushes three numbers and returns a count of 3.
		if( ret == null ) {
			lua.PushNil();
			return 1; //nilを返す
		}
		int count = ret.Length;
		for( int i = 0; i < count; i++ )
			CpLuaStackControl.PushValue( lua, ret[i] );

		return count;
	}

		
	static int GetTouchCount( ILuaState lua )
	{
		lua.SetTop( 0 );
		
		int ret = CpLuaInput.GetTouchCount();
		lua.PushInteger( ret );
		
		return 1;
	}
		
	static int GetTouch( ILuaState lua )
	{
		int ops0 = lua.ToInteger( 1 );
		
		lua.SetTop( 0 );
		CpLuaTouch ret = CpLuaInput.GetTouch( ops0 );
		// Tagging the result with "UnityTouch" lets scripts call the UnityTouch functions on the
		// returned touch.
		CpLuaStackControl.PushInstance( lua, "UnityTouch", ret );

		return 1;
	}
		
	static int GetTouchAll( ILuaState lua )
	{
		lua.SetTop( 0 );
		
		CpLuaTouch[] ret = CpLuaInput.GetTouchAll();
		
		if( ret == null ) {
			lua.PushNil();
			return 1; //nilを返す
		}
		
		// Unlike GetMousePosition, the whole array is pushed as one value, so the return count
		// stays 1 however many touches there are.
		CpLuaStackControl.PushArray( lua, ret );
		return 1;
	}

}

public sealed class LuaBind_CpLuaTouch : ICpLuaModule
{
	/// <summary>
	/// This name is the same string that GetTouch and __New pass to PushInstance.
	/// </summary>
	public string Name {get{ return "UnityTouch"; }}
	public Type OriginalType {get{ return typeof(CpLuaTouch); }}
	public int OpenLib( ILuaState lua )
	{
		NameFuncPair[] reg = new[] {
			new NameFuncPair( "GetDeltaPosition", GetDeltaPosition ),
			new NameFuncPair( "GetDeltaTime", GetDeltaTime ),
			new NameFuncPair( "GetFingerId", GetFingerId ),
			new NameFuncPair( "GetPhase", GetPhase ),
			new NameFuncPair( "GetPosition", GetPosition ),
			new NameFuncPair( "GetTapCount", GetTapCount ),
			new NameFuncPair( "New", __New )
		};
		
		lua.L_NewLib(reg);
		lua.PushValue(-1);
		lua.SetField( -2, "__index" );
		
		//enum CpLuaTouch#TouchPhase を定義
		lua.NewTable();
		// The integer values 0 to 4 must match the numeric values of CpLuaTouch.TouchPhase,
		// because GetPhase returns the enum cast to int and scripts compare it against these
		// entries.
		lua.PushInteger( 0 );
		lua.SetField( -2, "Began" );
		lua.PushInteger( 1 );
		lua.SetField( -2, "Moved" );
		lua.PushInteger( 2 );
		lua.SetField( -2, "Stationary" );
		lua.PushInteger( 3 );
		lua.SetField( -2, "Ended" );
		lua.PushInteger( 4 );
		lua.SetField( -2, "Canceled" );
		// This pops the phase table into the library table's TouchPhase field, leaving the library
		// table on top for the return.
		lua.SetField( -2, "TouchPhase" );

		return 1;
	}

	/// <summary>
	/// Ignores any arguments and pushes a default-constructed CpLuaTouch as a "UnityTouch"
	/// instance.
	/// </summary>
	public static int __New( ILuaState lua )
	{
		CpLuaTouch val = new CpLuaTouch();
		CpLuaStackControl.PushInstance( lua, "UnityTouch", val );
		return 1;
	}

	static int GetDeltaPosition( ILuaState lua )
	{
		// These functions need the instance as argument 1, as supplied by method-call syntax such
		// as touch:GetDeltaPosition(); a call without it raises a Lua error through L_Error.
		if( lua.IsTable( 1 ) == false )
			return lua.L_Error( "GetDeltaPosition is function not static." );
		
		// The C# object is fetched from the table before SetTop(0) clears the stack, since the
		// table is no longer reachable afterwards.
		CpLuaTouch ops0 = CpLuaStackControl.ToInstance( lua, 1 ) as CpLuaTouch;

		lua.SetTop( 0 );

		float[] ret = ops0.GetDeltaPosition();

		// Same spreading rule as GetMousePosition: nil for a null array, otherwise one return
		// value per element.
		if( ret == null ) {
			lua.PushNil();
			return 1; //nilを返す
		}
		int count = ret.Length;
		for( int i = 0; i < count; i++ )
			CpLuaStackControl.PushValue( lua, ret[i] );

		return count;
	}
		
	static int GetDeltaTime( ILuaState lua )
	{
		if( lua.IsTable( 1 ) == false )
			return lua.L_Error( "GetDeltaTime is function not static." );
		
		CpLuaTouch ops0 = CpLuaStackControl.ToInstance( lua, 1 ) as CpLuaTouch;

		lua.SetTop( 0 );

		float ret = ops0.GetDeltaTime();
		lua.PushNumber( ret );

		return 1;
	}
		
	static int GetFingerId( ILuaState lua )
	{
		if( lua.IsTable( 1 ) == false )
			return lua.L_Error( "GetFingerId is function not static." );
		
		CpLuaTouch ops0 = CpLuaStackControl.ToInstance( lua, 1 ) as CpLuaTouch;

		lua.SetTop( 0 );

		int ret = ops0.GetFingerId();
		lua.PushInteger( ret );

		return 1;
	}
		
	static int GetPhase( ILuaState lua )
	{
		if( lua.IsTable( 1 ) == false )
			return lua.L_Error( "GetPhase is function not static." );
		
		CpLuaTouch ops0 = CpLuaStackControl.ToInstance( lua, 1 ) as CpLuaTouch;

		lua.SetTop( 0 );

		CpLuaTouch.TouchPhase ret = ops0.GetPhase();
		
		// The phase is pushed as its integer value, which scripts match against
		// UnityTouch.TouchPhase.
		lua.PushInteger( (int)ret );

		return 1;
	}
		
	static int GetPosition( ILuaState lua )
	{
		if( lua.IsTable( 1 ) == false )
			return lua.L_Error( "GetPosition is function not static." );
		
		CpLuaTouch ops0 = CpLuaStackControl.ToInstance( lua, 1 ) as CpLuaTouch;

		lua.SetTop( 0 );

		float[] ret = ops0.GetPosition();

		// Position elements are spread the same way, so the return count equals the array length.
		if( ret == null ) {
			lua.PushNil();
			return 1; //nilを返す
		}
		int count = ret.Length;
		for( int i = 0; i < count; i++ )
			CpLuaStackControl.PushValue( lua, ret[i] );

		return count;
	}
		
	static int GetTapCount( ILuaState lua )
	{
		if( lua.IsTable( 1 ) == false )
			return lua.L_Error( "GetTapCount is function not static." );
		
		CpLuaTouch ops0 = CpLuaStackControl.ToInstance( lua, 1 ) as CpLuaTouch;

		lua.SetTop( 0 );

		int ret = ops0.GetTapCount();
		lua.PushInteger( ret );

		return 1;
	}

}
