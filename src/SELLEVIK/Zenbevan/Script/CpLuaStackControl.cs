using System;
using System.Collections.Generic;
using UniLua;

namespace SELLEVIK.Zenbevan.Script
{
	/// <summary>
	/// C#の値とLuaスタックの受け渡し。An instance is a table tagged with its module's name that holds
	/// the C# object, and whose metatable is the module's library table, so obj:Get_X() finds the
	/// module's functions.
	/// </summary>
	public static class CpLuaStackControl
	{
		private const string InstanceKey = "__instance";
		private const string NameKey = "__name";

		public static void PushInstance(this ILuaState lua, string name, object instance)
		{
			if (instance == null)
			{
				lua.PushNil();
				return;
			}
			lua.NewTable();
			lua.PushString(name);
			lua.SetField(-2, NameKey);
			lua.PushLightUserData(instance);
			lua.SetField(-2, InstanceKey);
			// package.loaded[name] is the library table that CpScriptEngine opened
			lua.GetField(LuaDef.LUA_REGISTRYINDEX, "_LOADED");
			lua.GetField(-1, name);
			lua.Insert(-2);
			lua.Pop(1);
			if (lua.IsTable(-1))
			{
				lua.SetMetaTable(-2);
			}
			else
			{
				lua.Pop(1);
			}
		}

		/// <summary>The C# object of the instance at index; a value that is not a table is read as itself.</summary>
		public static object ToInstance(this ILuaState lua, int index)
		{
			if (!lua.IsTable(index))
			{
				return lua.ToObject(index);
			}
			lua.GetField(index, InstanceKey);
			object instance = lua.ToObject(-1);
			lua.Pop(1);
			return instance;
		}

		public static void PushValue(ILuaState lua, object value)
		{
			if (value == null)
			{
				lua.PushNil();
			}
			else if (value is bool)
			{
				lua.PushBoolean((bool)value);
			}
			else if (value is string)
			{
				lua.PushString((string)value);
			}
			else if (value is float || value is double || value is decimal)
			{
				lua.PushNumber(Convert.ToDouble(value));
			}
			else if (value is ulong)
			{
				lua.PushUInt64((ulong)value);
			}
			else if (value is Enum || value.GetType().IsPrimitive)
			{
				lua.PushInteger(Convert.ToInt64(value));
			}
			else if (value is DictionaryTable)
			{
				PushTable(lua, (DictionaryTable)value);
			}
			else if (value is Array)
			{
				PushArray(lua, (Array)value);
			}
			else
			{
				string name = CpScriptEngine.ModuleName(value.GetType());
				if (name != null)
				{
					PushInstance(lua, name, value);
				}
				else
				{
					lua.PushLightUserData(value);
				}
			}
		}

		/// <summary>Pushes the array as a sequence (1..n).</summary>
		public static void PushArray(ILuaState lua, Array array)
		{
			if (array == null)
			{
				lua.PushNil();
				return;
			}
			lua.NewTable();
			for (int i = 0; i < array.Length; i++)
			{
				PushValue(lua, array.GetValue(i));
				lua.RawSetI(-2, i + 1);
			}
		}

		public static void PushTable(ILuaState lua, DictionaryTable table)
		{
			if (table == null)
			{
				lua.PushNil();
				return;
			}
			lua.NewTable();
			foreach (KeyValuePair<string, object> pair in table)
			{
				PushValue(lua, pair.Value);
				lua.SetField(-2, pair.Key);
			}
		}

		/// <summary>The sequence part (1..n) of the table at index; a table inside becomes an object[] too.</summary>
		public static object[] ToArray(ILuaState lua, int index)
		{
			if (!lua.IsTable(index))
			{
				return null;
			}
			index = Absolute(lua, index);
			object[] array = new object[lua.RawLen(index)];
			for (int i = 0; i < array.Length; i++)
			{
				lua.RawGetI(index, i + 1);
				array[i] = ToValue(lua, -1, true);
				lua.Pop(1);
			}
			return array;
		}

		/// <summary>Every field of the table at index, the keys as strings; a table inside becomes a DictionaryTable too.</summary>
		public static DictionaryTable ToTable(this ILuaState lua, int index)
		{
			if (!lua.IsTable(index))
			{
				return null;
			}
			index = Absolute(lua, index);
			DictionaryTable table = new DictionaryTable();
			lua.PushNil();
			while (lua.Next(index))
			{
				// the key is converted on a copy, as Next needs the key itself unchanged
				lua.PushValue(-2);
				string key = lua.ToString(-1);
				lua.Pop(1);
				if (key != null)
				{
					table[key] = ToValue(lua, -1, false);
				}
				lua.Pop(1);
			}
			return table;
		}

		/// <summary>The C# value at index: an instance's object, a table as an array or a DictionaryTable, else ILuaState.ToObject.</summary>
		internal static object ToValue(ILuaState lua, int index, bool asArray)
		{
			if (!lua.IsTable(index))
			{
				return lua.ToObject(index);
			}
			object instance = ToInstance(lua, index);
			if (instance != null)
			{
				return instance;
			}
			return asArray ? (object)ToArray(lua, index) : ToTable(lua, index);
		}

		private static int Absolute(ILuaState lua, int index)
		{
			return index < 0 && index > LuaDef.LUA_REGISTRYINDEX ? lua.GetTop() + index + 1 : index;
		}
	}
}
