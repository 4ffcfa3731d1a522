using System;
using UniLua;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>
	/// Luaに公開するモジュールです。CpScriptEngine opens every one under its Name, both as a global
	/// and for require; OpenLib leaves the library table on the stack.
	/// </summary>
	public interface ICpLuaModule
	{
		string Name { get; }
		Type OriginalType { get; }
		int OpenLib(ILuaState lua);
	}

	/// <summary>Marks a class whose members a LuaBind_ module exposes to Lua, under the given name if any.</summary>
	public sealed class CpLuaClassAttribute : Attribute
	{
		public CpLuaClassAttribute()
		{
		}

		public CpLuaClassAttribute(string name)
		{
		}
	}

	/// <summary>Marks a member that the LuaBind_ module of its class leaves out.</summary>
	public sealed class CpLuaIgnoreBindAttribute : Attribute
	{
	}
}
