// Stand-in for JsonFx's JsonReader (JsonFx.Json): Deserialize, as the game calls it, parsed by
// System.Text.Json. Objects become Dictionary<string, object>; arrays become typed arrays when every
// item has one type (Dictionary<string, object>[], int[], string[], ...), else object[]; numbers
// become int, long or double; a value is then converted to the type asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		public static object Deserialize(string value, Type type)
		{
			// Text that is not JSON throws System.Text.Json's JsonException here, where JsonFx
			// throws its own JsonDeserializationException.
			using (JsonDocument doc = JsonDocument.Parse(value, JsonText.ReadOptions))
			{
				return Coerce(Read(doc.RootElement), type);
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> items = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) items.Add(Read(item));
				Type itemType = items.Count > 0 && items[0] != null ? items[0].GetType() : typeof(object);
				foreach (object item in items)
				{
					if (item == null || item.GetType() != itemType) itemType = typeof(object);
				}
				Array array = Array.CreateInstance(itemType, items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
				return array;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				int n;
				long l;
				if (e.TryGetInt32(out n)) return n;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		static object Coerce(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (value is Dictionary<string, object> dict && typeof(IDictionary).IsAssignableFrom(type) && type.IsGenericType)
			{
				IDictionary result = (IDictionary)Activator.CreateInstance(type);
				Type valueType = type.GetGenericArguments()[1];
				foreach (KeyValuePair<string, object> pair in dict) result[pair.Key] = Coerce(pair.Value, valueType);
				return result;
			}
			if (value is Array array && type.IsArray)
			{
				Array result = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) result.SetValue(Coerce(array.GetValue(i), type.GetElementType()), i);
				return result;
			}
			if (type == typeof(string))
			{
				return value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
