// Stand-in for the Unity engine: a ScriptableObject asset (a master table) that the project or a bundle holds, read
// from a plain JSON file of its serialized fields by name, as Unity deserializes the asset: numbers, true/false,
// texts, enum constants (by number or name), arrays and lists, and serializable classes as objects of their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class AssetJson
	{
		internal static ScriptableObject Read(Type type, string name, byte[] bytes)
		{
			ScriptableObject asset = ScriptableObject.CreateInstance(type);
			asset.name = name;
			using (JsonDocument doc = JsonDocument.Parse(bytes))
			{
				try { Fill(asset, doc.RootElement); }
				catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException)
				{
					throw new FormatException(name + ".json: " + e.Message, e);
				}
			}
			return asset;
		}

		static void Fill(object target, JsonElement json)
		{
			FieldInfo[] fields = Cloner.SerializedFields(target.GetType());
			foreach (JsonProperty p in json.EnumerateObject())
			{
				FieldInfo f = fields.FirstOrDefault(x => x.Name == p.Name);
				if (f == null) throw new FormatException(target.GetType().Name + " has no serialized field " + p.Name);
				f.SetValue(target, Value(f.FieldType, p.Value));
			}
		}

		static object Value(Type type, JsonElement json)
		{
			if (json.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(string)) return json.GetString();
			if (type == typeof(bool)) return json.GetBoolean();
			if (type.IsEnum) return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
			if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type);
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				object[] items = json.EnumerateArray().Select(e => Value(element, e)).ToArray();
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(element, items.Length);
					for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
					return array;
				}
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in items) list.Add(item);
				return list;
			}
			if (!Cloner.Serializable(type) || typeof(Object).IsAssignableFrom(type)) throw new FormatException("no plain value of " + type.Name);
			object value = Activator.CreateInstance(type, true);
			Fill(value, json);
			return value;
		}
	}
}
