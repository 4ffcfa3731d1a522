/*
 * Exposes the LuaAPICaller component to UniLua scripts as a library table of three functions.
 * OpenLib sets the table's __index to the table itself, so when it is used as a metatable, lookups
 * fall back to these functions. New adds the component to the GameObject in slot 1, GetComponent
 * looks it up there, and both push the result; Access reads seven stack arguments and forwards
 * them to the instance.
 */
using System ;
using UniLua ;
using SELLEVIK.Zenbevan.Script ;

public sealed class LuaBind_LuaAPICaller : ICpLuaModule
{
	public LuaBind_LuaAPICaller ( ) { }
	public string Name { get { return	"LuaAPICaller" ; } }
	public Type OriginalType { get { return typeof( LuaAPICaller ) ; } }
	public int OpenLib ( ILuaState lua )
	{
		var reg = new NameFuncPair [ ]
		{
			new NameFuncPair ( "Access", Access ),
			new NameFuncPair ( "New", __New ),
			new NameFuncPair ( "GetComponent", __GetComponent ),
		} ;
		lua . L_NewLib ( reg ) ;

		// Copying the table and storing the copy as its own __index field leaves one table on the
		// stack, which is the single result returned.
		lua . PushValue ( -1 ) ;
		lua . SetField ( - 2 , "__index" ) ;
		return 1 ;
	}

	static int __New ( ILuaState lua )
	{
		var owner = lua . ToObject ( 1 ) as global::UnityEngine . GameObject ;
		var comp = owner.AddComponent< global::LuaAPICaller >() ;
		lua.PushInstance( "LuaAPICaller", comp ) ;
		return 1 ;
	}
	public static int __GetComponent ( ILuaState lua )
	{
		var owner = lua . ToObject ( 1 ) as global::UnityEngine . GameObject ;
		var comp = owner . GetComponent< global::LuaAPICaller >() ;
		lua.PushInstance( "LuaAPICaller", comp ) ;
		return 1 ;
	}

	static int Access ( ILuaState lua )
	{
		// Slot 1 must be a table holding the instance; any other value raises a Lua error.
		if( false == lua . IsTable ( 1 ) )
		{
			return lua.L_Error( "Access is function not static." ) ;
		}
		// _g.LuaAPICaller pLuaAPICaller
		LuaAPICaller p1 = lua.ToInstance( 1 ) as LuaAPICaller ;

		// _g.SELLEVIK.Zenbevan.Script.CpLuaSandbox pSandbox
		CpLuaSandbox p2 = (global::SELLEVIK.Zenbevan.Script.CpLuaSandbox)lua.ToObject( 2 ) ;

		// System.Int32 nFuncRef
		int p3 = lua.ToInteger( 3 ) ;

		// _g.APIAccessParameter rParam
		APIAccessParameter p4 = (APIAccessParameter)lua.ToInstance( 4 ) ;

		// _g.DictionaryTable cbTable
		DictionaryTable p5 = lua.ToTable( 5 ) ;

		// System.String szAPIBeforeActionName
		string p6 = lua.ToString( 6 ) ;

		// System.String szAPIAfterActionName
		string p7 = lua.ToString( 7 ) ;

		// The stack is emptied only after every argument has been read, matching the zero results
		// returned.
		lua.SetTop( 0 ) ;
		p1.Access(p2, p3, p4, p5, p6, p7) ;

		return 0 ;

	}
}
