using System;
using System.Collections.Generic;
using UniLua;
using UnityEngine;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>
	/// スクリプトエンジン: one Lua state in which every ICpLuaModule of the game is opened under its
	/// Name (a global, and package.loaded for require), require reads scripts through
	/// CpLuaFileUtility, and each sandbox runs its scripts with globals of its own.
	/// </summary>
	public class CpScriptEngine : MonoBehaviour
	{
		private static Dictionary<Type, string> s_moduleNames;
		private static readonly List<ICpLuaModule> s_modules = FindModules();

		private ILuaState m_lua;
		private readonly Dictionary<ILuaState, int> m_threads = new Dictionary<ILuaState, int>();

		/// <summary>One of each class of the game that implements ICpLuaModule.</summary>
		private static List<ICpLuaModule> FindModules()
		{
			List<ICpLuaModule> modules = new List<ICpLuaModule>();
			s_moduleNames = new Dictionary<Type, string>();
			foreach (Type type in typeof(ICpLuaModule).Assembly.GetTypes())
			{
				if (type.IsClass && !type.IsAbstract && typeof(ICpLuaModule).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
				{
					ICpLuaModule module = (ICpLuaModule)Activator.CreateInstance(type);
					modules.Add(module);
					s_moduleNames[module.OriginalType] = module.Name;
				}
			}
			return modules;
		}

		/// <summary>The Name of the module that binds the type or a base of it; null if none does.</summary>
		public static string ModuleName(Type type)
		{
			for (; type != null; type = type.BaseType)
			{
				string name;
				if (s_moduleNames.TryGetValue(type, out name))
				{
					return name;
				}
			}
			return null;
		}

		private ILuaState Lua
		{
			get
			{
				if (m_lua == null)
				{
					m_lua = LuaAPI.NewState();
					foreach (ICpLuaModule module in s_modules)
					{
						m_lua.GetField(LuaDef.LUA_REGISTRYINDEX, "_LOADED");
						m_lua.PushGlobalTable();
						module.OpenLib(m_lua);
						m_lua.PushValue(-1);
						m_lua.SetField(-3, module.Name);
						m_lua.SetField(-3, module.Name);
						m_lua.Pop(2);
					}
					// package.searchers: a script that require names is read through the loaders
					m_lua.PushGlobalTable();
					m_lua.GetField(-1, "package");
					m_lua.GetField(-1, "searchers");
					m_lua.PushCSharpFunction(SearchScript);
					m_lua.RawSetI(-2, m_lua.RawLen(-2) + 1);
					m_lua.Pop(3);
				}
				return m_lua;
			}
		}

		private static int SearchScript(ILuaState lua)
		{
			string name = lua.ToString(1);
			byte[] code = CpLuaFileUtility.ReadFile(name);
			if (code == null)
			{
				lua.PushString("no script '" + name + "' in the loaders");
				return 1;
			}
			if (lua.L_LoadBuffer(code, "@" + name) != ThreadStatus.LUA_OK)
			{
				return lua.L_Error(lua.ToString(-1));
			}
			lua.PushString(name);
			return 2;
		}

		public CpLuaSandbox GetNewSandbox()
		{
			return new CpLuaSandbox(this, Lua);
		}

		/// <summary>A new Lua thread (coroutine), kept until FreeThread.</summary>
		public ILuaState GetNewThread()
		{
			ILuaState thread = Lua.NewThread();
			m_threads[thread] = Lua.L_Ref(LuaDef.LUA_REGISTRYINDEX);
			return thread;
		}

		public void FreeThread(ILuaState thread)
		{
			int reference;
			if (thread != null && m_threads.TryGetValue(thread, out reference))
			{
				m_threads.Remove(thread);
				m_lua.L_Unref(LuaDef.LUA_REGISTRYINDEX, reference);
			}
		}

		public void LogError(string message)
		{
			Debug.LogError("Lua Error: " + message);
		}

		private void OnDestroy()
		{
			if (m_lua != null)
			{
				m_lua.Close();
				m_lua = null;
				m_threads.Clear();
			}
		}
	}
}
