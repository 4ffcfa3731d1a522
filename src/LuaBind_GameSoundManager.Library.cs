/*
 * Registers the GameSoundManager script bindings as a Lua library. OpenLib builds one table that
 * maps each exposed name to its C# function, adds New and GetComponent for instances, and returns
 * that table to the host. The table is also made its own __index, so a Lua value whose metatable
 * is this table finds the same functions when they are called as methods.
 */
using System;
    public sealed partial class LuaBind_GameSoundManager : global::SELLEVIK.Zenbevan.Script.ICpLuaModule {
        /// <summary>
        /// Fixed lookup key scripts use; renaming it breaks existing script references.
        /// </summary>
        public string Name { get { return "GameSoundManager"; } }
        /// <summary>
        /// Reports the bound game type, GameSoundManager.
        /// </summary>
        public Type OriginalType { get { return typeof(global::GameSoundManager); } }
        /// <summary>
        /// Opens the library table, its own __index, with the bindings of the other piece under their
        /// method names and New and GetComponent for instances.
        /// </summary>
        public int OpenLib(UniLua.ILuaState lua) {
            // L_NewLib creates a fresh table, fills it with these pairs and leaves it on top of
            // the stack. The string on each pair is the exact name Lua code calls, so renaming one
            // breaks every script that uses the old name.
            lua.L_NewLib(new UniLua.NameFuncPair[] {
                new UniLua.NameFuncPair("GetInstance", GetInstance),
                new UniLua.NameFuncPair("ReleaseSoundBundle", ReleaseSoundBundle),
                new UniLua.NameFuncPair("Native_StopAudio", Native_StopAudio),
                new UniLua.NameFuncPair("Native_ResumeAudio", Native_ResumeAudio),
                new UniLua.NameFuncPair("SetAllowNewPlayCommands", SetAllowNewPlayCommands),
                new UniLua.NameFuncPair("FadeOutToPlay", FadeOutToPlay),
                new UniLua.NameFuncPair("queueBGM", queueBGM),
                new UniLua.NameFuncPair("playBGMDelay", playBGMDelay),
                new UniLua.NameFuncPair("playBGM", playBGM),
                new UniLua.NameFuncPair("stopBGM", stopBGM),
                new UniLua.NameFuncPair("getNowVolume", getNowVolume),
                new UniLua.NameFuncPair("setBgmNextVol", setBgmNextVol),
                new UniLua.NameFuncPair("updateBGMSetting", updateBGMSetting),
                new UniLua.NameFuncPair("changeBGMVolume", changeBGMVolume),
                new UniLua.NameFuncPair("pausePlayingBgm", pausePlayingBgm),
                new UniLua.NameFuncPair("clearPauseBgm", clearPauseBgm),
                new UniLua.NameFuncPair("playPauseBgm", playPauseBgm),
                new UniLua.NameFuncPair("GetPlayingBGM", GetPlayingBGM),
                new UniLua.NameFuncPair("playSE", playSE),
                new UniLua.NameFuncPair("checkPlayingSe", checkPlayingSe),
                new UniLua.NameFuncPair("stopLoopSe", stopLoopSe),
                new UniLua.NameFuncPair("stopLoopSeChannel", stopLoopSeChannel),
                new UniLua.NameFuncPair("stopAllSE", stopAllSE),
                new UniLua.NameFuncPair("stopSeChannel", stopSeChannel),
                new UniLua.NameFuncPair("loadAllSEofType", loadAllSEofType),
                new UniLua.NameFuncPair("unloadAllSEofType", unloadAllSEofType),
                new UniLua.NameFuncPair("updateSESetting", updateSESetting),
                new UniLua.NameFuncPair("SetChannelPitch", SetChannelPitch),
                new UniLua.NameFuncPair("New", __New),
                new UniLua.NameFuncPair("GetComponent", __GetComponent),
            });
            // Pushes a second reference to the library table, because SetField pops the value it
            // stores and the original must still be on the stack for the return.
            lua.PushValue(-1);
            // With the copy on top, -2 is the original table, so this sets table.__index to the
            // table itself and pops the copy.
            lua.SetField(-2, "__index");
            // One return value: the library table, which is again on top of the stack.
            return 1;
        }
    }
