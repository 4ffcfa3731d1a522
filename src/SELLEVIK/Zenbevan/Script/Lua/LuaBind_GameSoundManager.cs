using LuaInterface;
using System;
namespace SELLEVIK.Zenbevan.Script.Lua {
    public sealed partial class LuaBind_GameSoundManager : global::SELLEVIK.Zenbevan.Script.ICpLuaModule {
        /// <summary>
        /// Fixed lookup key scripts use; renaming it breaks existing script references.
        /// </summary>
        public string Name { get { return "GameSoundManager"; } }
        /// <summary>
        /// Reports the bound game type, GameSoundManager.
        /// </summary>
        public Type OriginalType { get { return typeof(global::GameSoundManager); } }
    }
}
