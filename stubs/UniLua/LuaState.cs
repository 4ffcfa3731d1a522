// Stand-in for UniLua (a Lua VM written in C#): the surface that the game's scripts call, each call
// handed on to the real Lua 5.4 of KeraLua. C# functions and C# objects cross into Lua for real, and
// an error raised in a C# function (L_Error or any exception) comes back to PCall's caller as a Lua error.
using System;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;

namespace UniLua
{
	public delegate int CSharpFunctionDelegate(ILuaState lua);

	public class NameFuncPair
	{
		public string Name;
		public CSharpFunctionDelegate Func;

		public NameFuncPair(string name, CSharpFunctionDelegate func)
		{
			Name = name;
			Func = func;
		}
	}

	/// <summary>Marks a function handed to native code as a callback (an ahead-of-time compiler hint).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}

	public enum LuaType
	{
		LUA_TNONE = -1, LUA_TNIL, LUA_TBOOLEAN, LUA_TLIGHTUSERDATA, LUA_TNUMBER, LUA_TSTRING, LUA_TTABLE,
		LUA_TFUNCTION, LUA_TUSERDATA, LUA_TTHREAD,
	}

	public enum ThreadStatus
	{
		LUA_OK, LUA_YIELD, LUA_ERRRUN, LUA_ERRSYNTAX, LUA_ERRMEM, LUA_ERRERR,
	}

	public static class LuaDef
	{
		public const int LUA_REGISTRYINDEX = (int)LuaRegistry.Index;
		public const int LUA_MULTRET = -1;
	}

	/// <summary>An error raised from C#; it reaches Lua as a Lua error with this message.</summary>
	public class LuaException : Exception
	{
		public LuaException(string message) : base(message)
		{
		}
	}

	public interface ILuaAPI
	{
		int GetTop();
		void SetTop(int index);
		void PushValue(int index);
		void Pop(int n);
		void Insert(int index);
		LuaType Type(int index);
		bool IsTable(int index);
		void PushNil();
		void PushBoolean(bool b);
		void PushInteger(long n);
		void PushUInt64(ulong n);
		void PushNumber(double n);
		void PushString(string s);
		void PushLightUserData(object o);
		void PushCSharpFunction(CSharpFunctionDelegate f);
		void PushGlobalTable();
		bool ToBoolean(int index);
		int ToInteger(int index);
		uint ToUnsigned(int index);
		ulong ToUInt64(int index);
		double ToNumber(int index);
		string ToString(int index);
		object ToObject(int index);
		void NewTable();
		void GetField(int index, string key);
		void SetField(int index, string key);
		void RawGetI(int index, int n);
		void RawSetI(int index, int n);
		int RawLen(int index);
		bool Next(int index);
		void SetMetaTable(int index);
		void SetUpvalue(int funcIndex, int n);
		ThreadStatus PCall(int numArgs, int numResults, int errFunc);
		ILuaState NewThread();
		ThreadStatus Resume(ILuaState from, int numArgs);
		void Close();
	}

	public interface ILuaAuxLib
	{
		int L_Error(string fmt, params object[] args);
		void L_NewLib(NameFuncPair[] define);
		ThreadStatus L_LoadBuffer(byte[] buff, string name);
		int L_Ref(int t);
		void L_Unref(int t, int reference);
	}

	public interface ILuaState : ILuaAPI, ILuaAuxLib
	{
	}

	public static class LuaAPI
	{
		public static ILuaState NewState()
		{
			Lua L = new Lua(false);
			L.Encoding = Encoding.UTF8;
			L.OpenLibs();
			// Boxes of C# objects: a userdata holding a GCHandle, freed when Lua collects it; two
			// boxes of one object are equal.
			L.NewMetaTable(LuaState.ObjectMeta);
			L.PushCFunction(NativeFunction.Collect);
			L.SetField(-2, "__gc");
			L.PushCFunction(NativeFunction.Equal);
			L.SetField(-2, "__eq");
			L.Pop(1);
			// Every C# function is wrapped so that a failure reported by NativeFunction is raised as
			// a Lua error from Lua itself, never by a jump across the C# frames.
			L.LoadString("local function check(ok, ...) if ok then return ... end error((...), 2) end\n" +
				"return function(f) return function(...) return check(f(...)) end end", "=UniLua");
			L.Call(0, 1);
			L.SetField((int)LuaRegistry.Index, LuaState.WrapKey);
			return new LuaState(L);
		}
	}

	/// <summary>The native entry of every C# function and of the object boxes' metamethods.</summary>
	public static class NativeFunction
	{
		internal static readonly LuaFunction Entry = Call;
		internal static readonly LuaFunction Collect = Free;
		internal static readonly LuaFunction Equal = Same;

		// Returns true and the function's results, or false and the error message.
		static int Call(IntPtr p)
		{
			LuaState lua = new LuaState(Lua.FromIntPtr(p));
			int n;
			try
			{
				CSharpFunctionDelegate f = (CSharpFunctionDelegate)lua.ToObject(Lua.UpValueIndex(1));
				n = f(lua);
			}
			catch (Exception e)
			{
				lua.L.SetTop(0);
				lua.L.PushBoolean(false);
				lua.L.PushString(e is LuaException ? e.Message : e.ToString());
				return 2;
			}
			lua.L.PushBoolean(true);
			lua.L.Rotate(-(n + 1), 1);
			return n + 1;
		}

		static int Free(IntPtr p)
		{
			Lua L = Lua.FromIntPtr(p);
			GCHandle.FromIntPtr(Marshal.ReadIntPtr(L.ToUserData(1))).Free();
			return 0;
		}

		static int Same(IntPtr p)
		{
			LuaState lua = new LuaState(Lua.FromIntPtr(p));
			lua.L.PushBoolean(ReferenceEquals(lua.ToObject(1), lua.ToObject(2)));
			return 1;
		}
	}

	public class LuaState : ILuaState
	{
		internal const string ObjectMeta = "UniLua.object";
		internal const string WrapKey = "UniLua.wrap";
		internal readonly Lua L;

		internal LuaState(Lua l)
		{
			L = l;
		}

		public int GetTop() { return L.GetTop(); }
		public void SetTop(int index) { L.SetTop(index); }
		public void PushValue(int index) { L.PushCopy(index); }
		public void Pop(int n) { L.Pop(n); }
		public void Insert(int index) { L.Insert(index); }
		public LuaType Type(int index) { return (LuaType)L.Type(index); }
		public bool IsTable(int index) { return L.IsTable(index); }
		public void PushNil() { L.PushNil(); }
		public void PushBoolean(bool b) { L.PushBoolean(b); }
		public void PushInteger(long n) { L.PushInteger(n); }
		public void PushUInt64(ulong n) { L.PushInteger(unchecked((long)n)); }

		// Numbers are one type to the scripts: a whole number is kept as a Lua integer, so it prints
		// without a fraction.
		public void PushNumber(double n)
		{
			if (n == Math.Floor(n) && Math.Abs(n) < 9007199254740992.0)
				L.PushInteger((long)n);
			else
				L.PushNumber(n);
		}

		public void PushString(string s)
		{
			if (s == null)
				L.PushNil();
			else
				L.PushString(s);
		}

		public void PushLightUserData(object o)
		{
			if (o == null)
			{
				L.PushNil();
				return;
			}
			IntPtr block = L.NewUserData(IntPtr.Size);
			Marshal.WriteIntPtr(block, GCHandle.ToIntPtr(GCHandle.Alloc(o)));
			L.SetMetaTable(ObjectMeta);
		}

		public void PushCSharpFunction(CSharpFunctionDelegate f)
		{
			L.GetField(LuaRegistry.Index, WrapKey);
			PushLightUserData(f);
			L.PushCClosure(NativeFunction.Entry, 1);
			L.Call(1, 1);
		}

		public void PushGlobalTable() { L.PushGlobalTable(); }
		public bool ToBoolean(int index) { return L.ToBoolean(index); }
		public int ToInteger(int index) { return (int)L.ToNumber(index); }
		public uint ToUnsigned(int index) { return unchecked((uint)(long)L.ToNumber(index)); }
		public ulong ToUInt64(int index) { return unchecked((ulong)L.ToInteger(index)); }
		public double ToNumber(int index) { return L.ToNumber(index); }
		public string ToString(int index) { return L.ToString(index, false); }

		/// <summary>The C# value of a Lua value: a boxed object, a number (double), a string or a boolean; null otherwise.</summary>
		public object ToObject(int index)
		{
			switch (L.Type(index))
			{
				case KeraLua.LuaType.Boolean: return L.ToBoolean(index);
				case KeraLua.LuaType.Number: return L.ToNumber(index);
				case KeraLua.LuaType.String: return L.ToString(index, false);
				case KeraLua.LuaType.UserData:
					IntPtr block = L.TestUserData(index, ObjectMeta);
					return block == IntPtr.Zero ? null : GCHandle.FromIntPtr(Marshal.ReadIntPtr(block)).Target;
				default: return null;
			}
		}

		public void NewTable() { L.NewTable(); }
		public void GetField(int index, string key) { L.GetField(index, key); }
		public void SetField(int index, string key) { L.SetField(index, key); }
		public void RawGetI(int index, int n) { L.RawGetInteger(index, n); }
		public void RawSetI(int index, int n) { L.RawSetInteger(index, n); }
		public int RawLen(int index) { return L.RawLen(index); }
		public bool Next(int index) { return L.Next(index); }
		public void SetMetaTable(int index) { L.SetMetaTable(index); }
		public void SetUpvalue(int funcIndex, int n) { L.SetUpValue(funcIndex, n); }
		public ThreadStatus PCall(int numArgs, int numResults, int errFunc) { return (ThreadStatus)L.PCall(numArgs, numResults, errFunc); }
		public ILuaState NewThread() { return new LuaState(L.NewThread()); }
		public ThreadStatus Resume(ILuaState from, int numArgs) { return (ThreadStatus)L.Resume(from == null ? null : ((LuaState)from).L, numArgs); }
		public void Close() { L.Close(); }

		public int L_Error(string fmt, params object[] args)
		{
			throw new LuaException(args == null || args.Length == 0 ? fmt : string.Format(fmt, args));
		}

		public void L_NewLib(NameFuncPair[] define)
		{
			L.CreateTable(0, define.Length);
			foreach (NameFuncPair pair in define)
			{
				PushCSharpFunction(pair.Func);
				L.SetField(-2, pair.Name);
			}
		}

		public ThreadStatus L_LoadBuffer(byte[] buff, string name) { return (ThreadStatus)L.LoadBuffer(buff, name); }
		public int L_Ref(int t) { return L.Ref((LuaRegistry)t); }
		public void L_Unref(int t, int reference) { L.Unref((LuaRegistry)t, reference); }
	}
}
