using System.Collections.Generic;
using UniLua;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>
	/// サンドボックス: the globals of one script (a table that reads through to the engine's globals),
	/// its functions called by name, and one coroutine for CallLuaResume, on OwnerThread if set.
	/// A failed call returns false and leaves the message in LastErrorMessage.
	/// </summary>
	public class CpLuaSandbox
	{
		private readonly CpScriptEngine m_engine;
		private readonly ILuaState m_lua;
		private int m_env;
		private ILuaState m_coroutine;
		private bool m_suspended;

		public string LastErrorMessage { get; private set; }
		public ILuaState OwnerThread { get; set; }

		internal CpLuaSandbox(CpScriptEngine engine, ILuaState lua)
		{
			m_engine = engine;
			m_lua = lua;
			lua.NewTable();
			lua.NewTable();
			lua.PushGlobalTable();
			lua.SetField(-2, "__index");
			lua.SetMetaTable(-2);
			m_env = lua.L_Ref(LuaDef.LUA_REGISTRYINDEX);
		}

		/// <summary>Runs the script in this sandbox with the arguments as its "...".</summary>
		public bool DoFile(string file, params object[] args)
		{
			byte[] code = CpLuaFileUtility.ReadFile(file);
			if (code == null)
			{
				LastErrorMessage = "no script '" + file + "' in the loaders";
				return false;
			}
			int top = m_lua.GetTop();
			if (m_lua.L_LoadBuffer(code, "@" + file) != ThreadStatus.LUA_OK)
			{
				return Fail(m_lua, top);
			}
			m_lua.RawGetI(LuaDef.LUA_REGISTRYINDEX, m_env);
			m_lua.SetUpvalue(-2, 1);
			return Call(top, null, args);
		}

		/// <summary>Calls the sandbox's function; its results are added to results if given. A function that isn't there is not called.</summary>
		public bool CallLuaFunction(string funcName, List<object> results = null, params object[] args)
		{
			int top = m_lua.GetTop();
			if (!PushFunction(m_lua, funcName))
			{
				return true;
			}
			return Call(top, results, args);
		}

		/// <summary>Starts the function as a coroutine, or resumes it where it yielded.</summary>
		public bool CallLuaResume(string funcName)
		{
			if (m_coroutine == null)
			{
				m_coroutine = OwnerThread ?? m_engine.GetNewThread();
			}
			if (!m_suspended && !PushFunction(m_coroutine, funcName))
			{
				return true;
			}
			ThreadStatus status = m_coroutine.Resume(null, 0);
			m_suspended = status == ThreadStatus.LUA_YIELD;
			if (status != ThreadStatus.LUA_OK && status != ThreadStatus.LUA_YIELD)
			{
				Fail(m_coroutine, 0);
				m_engine.FreeThread(m_coroutine);
				// a thread stopped by an error can't run again: the owner gets a new one
				if (m_coroutine == OwnerThread)
				{
					OwnerThread = m_engine.GetNewThread();
				}
				m_coroutine = null;
				return false;
			}
			m_coroutine.SetTop(0);
			return true;
		}

		public void DeleteSandbox()
		{
			m_engine.FreeThread(OwnerThread);
			m_engine.FreeThread(m_coroutine);
			m_coroutine = null;
			m_lua.L_Unref(LuaDef.LUA_REGISTRYINDEX, m_env);
		}

		private bool PushFunction(ILuaState lua, string funcName)
		{
			lua.RawGetI(LuaDef.LUA_REGISTRYINDEX, m_env);
			lua.GetField(-1, funcName);
			lua.Insert(-2);
			lua.Pop(1);
			if (lua.Type(-1) == LuaType.LUA_TFUNCTION)
			{
				return true;
			}
			lua.Pop(1);
			return false;
		}

		private bool Call(int top, List<object> results, object[] args)
		{
			int count = args == null ? 0 : args.Length;
			for (int i = 0; i < count; i++)
			{
				CpLuaStackControl.PushValue(m_lua, args[i]);
			}
			if (m_lua.PCall(count, LuaDef.LUA_MULTRET, 0) != ThreadStatus.LUA_OK)
			{
				return Fail(m_lua, top);
			}
			for (int i = top + 1; results != null && i <= m_lua.GetTop(); i++)
			{
				results.Add(CpLuaStackControl.ToValue(m_lua, i, false));
			}
			m_lua.SetTop(top);
			return true;
		}

		private bool Fail(ILuaState lua, int top)
		{
			LastErrorMessage = lua.ToString(-1) ?? "(error object is not a string)";
			lua.SetTop(top);
			return false;
		}
	}
}
