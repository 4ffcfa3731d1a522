/*
 * Exposes a Unity sound-manager component to Lua scripts through UniLua. Each static function
 * follows the Lua C-function convention: it takes its arguments from the Lua stack and returns how
 * many results it left there. __New attaches a new component to a GameObject, __GetComponent
 * fetches one already attached, and GetInstance returns whatever GameSoundManager.GetInstance
 * gives. Every other function needs the wrapped instance as self in slot 1 and unwraps it with
 * CpLuaStackControl.ToInstance. It then reads the remaining arguments by position, clears the
 * stack and forwards to the method of the same name. Enum parameters cross as Lua integers, and
 * sound-effect type lists arrive as tables converted element by element.
 */
using UnityEngine;
using System;

public sealed partial class LuaBind_GameSoundManager : SELLEVIK.Zenbevan.Script.ICpLuaModule
{
	/// <summary>
	/// New function
	/// </summary>
	private static int __New( UniLua.ILuaState lua ) 
	{
		// Slot 1 must hold a GameObject, since the as-cast turns any other value into null. Each
		// call attaches another component, so calling this twice on one object leaves two
		// GameSoundManager components on it.
		UnityEngine.GameObject obj = lua.ToObject(1) as UnityEngine.GameObject;
		GameSoundManager instance = obj.AddComponent<GameSoundManager>();
		// Every push in this class tags the instance with the same "GameSoundManager" label. The
		// single pushed value is why 1 is returned.
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance( lua, "GameSoundManager", instance );
		return 1;
	}
	
	/// <summary>
	/// GetComponent function for supporting the dataMember.
	/// </summary>
	public static int __GetComponent( UniLua.ILuaState lua )
	{
		UnityEngine.GameObject obj = lua.ToObject(1) as UnityEngine.GameObject;
		// Unlike __New, this only looks up a component already attached and adds nothing. When
		// none is attached, Unity's GetComponent yields null, and that null goes to PushInstance
		// unchanged.
		GameSoundManager instance = obj.GetComponent<GameSoundManager>();
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance( lua, "GameSoundManager", instance );
		return 1;
	}

	//static methods.

	//GetInstance is binding.
	//ReleaseSoundBundle is binding.
	//Native_StopAudio is binding.
	//Native_ResumeAudio is binding.
	//SetAllowNewPlayCommands is binding.
	//FadeOutToPlay is binding.
	//queueBGM is binding.
	//playBGMDelay is binding.
	//playBGM is binding.
	//stopBGM is binding.
	//getNowVolume is binding.
	//setBgmNextVol is binding.
	//updateBGMSetting is binding.
	//changeBGMVolume is binding.
	//pausePlayingBgm is binding.
	//clearPauseBgm is binding.
	//playPauseBgm is binding.
	//GetPlayingBGM is binding.
	//playSE is binding.
	//checkPlayingSe is binding.
	//stopLoopSe is binding.
	//stopLoopSeChannel is binding.
	//stopAllSE is binding.
	//stopSeChannel is binding.
	//loadAllSEofType is binding.
	//unloadAllSEofType is binding.
	//updateSESetting is binding.
	//SetChannelPitch is binding.
	//methods.


	//
	//static GetInstance binding.
	//
	private static int GetInstance( UniLua.ILuaState lua )
	{
		// Clearing first discards any arguments, so this works the same whether Lua calls it with
		// dot or colon syntax. The pushed instance then becomes the only value returned.
		lua.SetTop(0);

		GameSoundManager returnValue = GameSoundManager.GetInstance();
		SELLEVIK.Zenbevan.Script.CpLuaStackControl.PushInstance( lua, "GameSoundManager", returnValue );
		return 1;
	}


	//
	//static ReleaseSoundBundle binding.
	//
	private static int ReleaseSoundBundle( UniLua.ILuaState lua )
	{
		// Slot 1 must be a table, which is what a colon call such as mgr:ReleaseSoundBundle()
		// passes as self. A dot call with a non-table first argument stops here with a Lua error.
		// The same guard opens every instance binding below.
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("ReleaseSoundBundle is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		// All arguments must be read before this clear, because SetTop(0) drops them. Every
		// binding below keeps this read-then-clear order. Those that return a value push it onto
		// the emptied stack, so it is the single result Lua receives.
		lua.SetTop(0);

		arg1.ReleaseSoundBundle();
		return 0;
	}


	//
	//static Native_StopAudio binding.
	//
	private static int Native_StopAudio( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Native_StopAudio is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		// Slot 2 is read as a string; Native_ResumeAudio below reads its argument the same way.
		string arg2 = lua.ToString(2);
		lua.SetTop(0);

		arg1.Native_StopAudio(arg2);
		return 0;
	}


	//
	//static Native_ResumeAudio binding.
	//
	private static int Native_ResumeAudio( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("Native_ResumeAudio is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		string arg2 = lua.ToString(2);
		lua.SetTop(0);

		arg1.Native_ResumeAudio(arg2);
		return 0;
	}


	//
	//static SetAllowNewPlayCommands binding.
	//
	private static int SetAllowNewPlayCommands( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("SetAllowNewPlayCommands is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		// ToBoolean follows Lua truthiness: nil or a missing argument gives false, and any value
		// other than nil or false gives true. A Lua 0 therefore counts as true.
		bool arg2 = lua.ToBoolean(2);
		lua.SetTop(0);

		arg1.SetAllowNewPlayCommands(arg2);
		return 0;
	}


	//
	//static FadeOutToPlay binding.
	//
	private static int FadeOutToPlay( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("FadeOutToPlay is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		// The Lua integer is cast straight to the enum with no check that it names a defined
		// member, so any integer value passes through.
		var arg2 = (GameSoundManager._SOUND_BGM)lua.ToInteger(2);
		bool arg3 = lua.ToBoolean(3);
		lua.SetTop(0);

		arg1.FadeOutToPlay(arg2,arg3);
		return 0;
	}


	//
	//static queueBGM binding.
	//
	private static int queueBGM( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("queueBGM is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		// Slots 2 to 6 are read as enum, int, float, float and bool, in that order. playBGM below
		// reads the same five and adds a second bool in slot 7.
		var arg2 = (GameSoundManager._SOUND_BGM)lua.ToInteger(2);
		int arg3 = lua.ToInteger(3);
		float arg4 = (float)lua.ToNumber(4);
		float arg5 = (float)lua.ToNumber(5);
		bool arg6 = lua.ToBoolean(6);
		lua.SetTop(0);

		arg1.queueBGM(arg2,arg3,arg4,arg5,arg6);
		return 0;
	}


	//
	//static playBGMDelay binding.
	//
	private static int playBGMDelay( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("playBGMDelay is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		// Unlike FadeOutToPlay, queueBGM and playBGM, this binding takes the float first (slot 2)
		// and the BGM enum second (slot 3). Lua callers must pass them in that order.
		float arg2 = (float)lua.ToNumber(2);
		var arg3 = (GameSoundManager._SOUND_BGM)lua.ToInteger(3);
		lua.SetTop(0);

		arg1.playBGMDelay(arg2,arg3);
		return 0;
	}


	//
	//static playBGM binding.
	//
	private static int playBGM( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("playBGM is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		var arg2 = (GameSoundManager._SOUND_BGM)lua.ToInteger(2);
		int arg3 = lua.ToInteger(3);
		float arg4 = (float)lua.ToNumber(4);
		float arg5 = (float)lua.ToNumber(5);
		bool arg6 = lua.ToBoolean(6);
		bool arg7 = lua.ToBoolean(7);
		lua.SetTop(0);

		arg1.playBGM(arg2,arg3,arg4,arg5,arg6,arg7);
		return 0;
	}


	//
	//static stopBGM binding.
	//
	private static int stopBGM( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("stopBGM is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		arg1.stopBGM();
		return 0;
	}


	//
	//static getNowVolume binding.
	//
	private static int getNowVolume( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("getNowVolume is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		// The float result is pushed as a Lua number, so a volume of 0.5 reaches the script as
		// 0.5.
		float returnValue = arg1.getNowVolume();
		lua.PushNumber( returnValue );
		return 1;
	}


	//
	//static setBgmNextVol binding.
	//
	private static int setBgmNextVol( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("setBgmNextVol is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		float arg2 = (float)lua.ToNumber(2);
		lua.SetTop(0);

		arg1.setBgmNextVol(arg2);
		return 0;
	}


	//
	//static updateBGMSetting binding.
	//
	private static int updateBGMSetting( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("updateBGMSetting is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		arg1.updateBGMSetting();
		return 0;
	}


	//
	//static changeBGMVolume binding.
	//
	private static int changeBGMVolume( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("changeBGMVolume is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		float arg2 = (float)lua.ToNumber(2);
		lua.SetTop(0);

		arg1.changeBGMVolume(arg2);
		return 0;
	}


	//
	//static pausePlayingBgm binding.
	//
	private static int pausePlayingBgm( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("pausePlayingBgm is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		arg1.pausePlayingBgm();
		return 0;
	}


	//
	//static clearPauseBgm binding.
	//
	private static int clearPauseBgm( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("clearPauseBgm is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		arg1.clearPauseBgm();
		return 0;
	}


	//
	//static playPauseBgm binding.
	//
	private static int playPauseBgm( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("playPauseBgm is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		arg1.playPauseBgm();
		return 0;
	}


	//
	//static GetPlayingBGM binding.
	//
	private static int GetPlayingBGM( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("GetPlayingBGM is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		var returnValue = arg1.GetPlayingBGM();
		// The enum result is pushed as its underlying integer, the same form enum arguments arrive
		// in. A member whose value is 3 reaches Lua as 3.
		lua.PushInteger( (int)returnValue );
		return 1;
	}


	//
	//static playSE binding.
	//
	private static int playSE( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("playSE is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		// Slots 2 to 5 are the SE enum, two booleans and an int. The int that playSE returns is
		// pushed back as the call's single Lua result.
		var arg2 = (GameSoundManager._SOUND_SE)lua.ToInteger(2);
		bool arg3 = lua.ToBoolean(3);
		bool arg4 = lua.ToBoolean(4);
		int arg5 = lua.ToInteger(5);
		lua.SetTop(0);

		var returnValue = arg1.playSE(arg2,arg3,arg4,arg5);
		lua.PushInteger( returnValue );
		return 1;
	}


	//
	//static checkPlayingSe binding.
	//
	private static int checkPlayingSe( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("checkPlayingSe is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		var arg2 = (GameSoundManager._SOUND_SE)lua.ToInteger(2);
		lua.SetTop(0);

		bool returnValue = arg1.checkPlayingSe(arg2);
		lua.PushBoolean( returnValue );
		return 1;
	}


	//
	//static stopLoopSe binding.
	//
	private static int stopLoopSe( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("stopLoopSe is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		arg1.stopLoopSe();
		return 0;
	}


	//
	//static stopLoopSeChannel binding.
	//
	private static int stopLoopSeChannel( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("stopLoopSeChannel is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		// The channel here stays a plain int. stopSeChannel below instead casts its argument to
		// the _SOUND_SE_CHANNEL enum, though both arrive from Lua as integers.
		int arg2 = lua.ToInteger(2);
		lua.SetTop(0);

		arg1.stopLoopSeChannel(arg2);
		return 0;
	}


	//
	//static stopAllSE binding.
	//
	private static int stopAllSE( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("stopAllSE is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		arg1.stopAllSE();
		return 0;
	}


	//
	//static stopSeChannel binding.
	//
	private static int stopSeChannel( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("stopSeChannel is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		var arg2 = (GameSoundManager._SOUND_SE_CHANNEL)lua.ToInteger(2);
		lua.SetTop(0);

		arg1.stopSeChannel(arg2);
		return 0;
	}


	//
	//static loadAllSEofType binding.
	//
	private static int loadAllSEofType( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("loadAllSEofType is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		bool arg2 = lua.ToBoolean(2);
		GameSoundManager._SOUND_SE_TYPE[] arg3_array = null;
		// The Lua value in slot 3 becomes an object array whose Length sizes the enum array. A
		// zero-length result therefore hands loadAllSEofType an empty list.
		var arg3_objarr = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToArray( lua, 3);
		arg3_array = new GameSoundManager._SOUND_SE_TYPE[arg3_objarr.Length];
		for( int arg3_obj=0; arg3_obj < arg3_objarr.Length; ++arg3_obj )
		{
			// Elements arrive boxed, so Convert.ToInt64 turns each into an integer before the enum
			// cast. A Lua 2.0 becomes 2. Fractional values round to the nearest integer with
			// halves going to the even neighbour, so 2.5 gives 2.
			arg3_array[arg3_obj] = (GameSoundManager._SOUND_SE_TYPE)Convert.ToInt64( arg3_objarr[arg3_obj] );
		}
		lua.SetTop(0);

		arg1.loadAllSEofType(arg2,arg3_array);
		return 0;
	}


	//
	//static unloadAllSEofType binding.
	//
	private static int unloadAllSEofType( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("unloadAllSEofType is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		GameSoundManager._SOUND_SE_TYPE[] arg2_array = null;
		// The conversion matches loadAllSEofType, but here the type list sits in slot 2 because no
		// boolean comes before it.
		var arg2_objarr = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToArray( lua, 2);
		arg2_array = new GameSoundManager._SOUND_SE_TYPE[arg2_objarr.Length];
		for( int arg2_obj=0; arg2_obj < arg2_objarr.Length; ++arg2_obj )
		{
			arg2_array[arg2_obj] = (GameSoundManager._SOUND_SE_TYPE)Convert.ToInt64( arg2_objarr[arg2_obj] );
		}
		lua.SetTop(0);

		arg1.unloadAllSEofType(arg2_array);
		return 0;
	}


	//
	//static updateSESetting binding.
	//
	private static int updateSESetting( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("updateSESetting is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		lua.SetTop(0);

		arg1.updateSESetting();
		return 0;
	}


	//
	//static SetChannelPitch binding.
	//
	private static int SetChannelPitch( UniLua.ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error("SetChannelPitch is function not static.");

		var arg1 = SELLEVIK.Zenbevan.Script.CpLuaStackControl.ToInstance( lua, 1) as GameSoundManager;
		// Slot 2 is read as an int and slot 3 as a float pitch, both forwarded unchanged.
		int arg2 = lua.ToInteger(2);
		float arg3 = (float)lua.ToNumber(3);
		lua.SetTop(0);

		arg1.SetChannelPitch(arg2,arg3);
		return 0;
	}

}
