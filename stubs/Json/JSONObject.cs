// Stand-in for the JSONObject library (a JSON tree for Unity) that the game reads its server replies
// and saved data with: the members the game calls, parsing done by System.Text.Json. A text that is
// not JSON gives a NULL node, which the callers test with IsNull.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	/// <summary>
	/// Lacks BAKED, the library's type for a node that holds already serialized JSON.
	/// </summary>
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public double n;
	public string str;
	/// <summary>
	/// Private here, so callers get a bool node's value only through GetInt (1 or 0) or the text
	/// "true" or "false"; the library's b field is public.
	/// </summary>
	bool b;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY) list = new List<JSONObject>();
		if (t == Type.OBJECT) keys = new List<string>();
	}

	public JSONObject(string text)
	{
		if (string.IsNullOrEmpty(text)) return;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(text, JsonText.ReadOptions))
			{
				Load(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			type = Type.NULL;
			list = null;
			keys = null;
		}
	}

	JSONObject(JsonElement e)
	{
		Load(e);
	}

	void Load(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
			foreach (JsonProperty p in e.EnumerateObject())
			{
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			list = new List<JSONObject>();
			foreach (JsonElement item in e.EnumerateArray()) list.Add(new JSONObject(item));
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			str = e.GetString();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			n = e.GetDouble();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.GetBoolean();
			break;
		default:
			type = Type.NULL;
			break;
		}
	}

	public bool IsNull { get { return type == Type.NULL; } }
	public bool IsArray { get { return type == Type.ARRAY; } }
	public bool IsObject { get { return type == Type.OBJECT; } }
	public bool IsString { get { return type == Type.STRING; } }
	public bool IsNumber { get { return type == Type.NUMBER; } }
	public bool IsEmpty { get { return type == Type.NULL || (list != null && list.Count == 0); } }
	public int Count { get { return list == null ? 0 : list.Count; } }

	/// <summary>True when there is no node (a field that is missing).</summary>
	public static bool operator !(JSONObject o)
	{
		return (object)o == null;
	}

	public JSONObject this[int index]
	{
		get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
	}

	public JSONObject this[string key]
	{
		get { return GetField(key); }
	}

	public bool HasField(string key)
	{
		return keys != null && keys.Contains(key);
	}

	public JSONObject GetField(string key)
	{
		if (keys == null) return null;
		int i = keys.IndexOf(key);
		return i < 0 ? null : list[i];
	}

	public JSONObject GetJSONObject(string key)
	{
		return GetField(key);
	}

	public JSONObject GetJSONObject(int index)
	{
		return this[index];
	}

	/// <summary>An array whose first element is an object carrying the key.</summary>
	public bool IsProperArray(string key)
	{
		return type == Type.ARRAY && list.Count > 0 && list[0] != null && list[0].HasField(key);
	}

	public void AddField(string key, JSONObject value)
	{
		if (type != Type.OBJECT)
		{
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
		}
		keys.Add(key);
		list.Add(value ?? new JSONObject());
	}

	public void AddField(string key, string value)
	{
		AddField(key, value == null ? new JSONObject() : new JSONObject(Type.STRING) { str = value });
	}

	public void AddField(string key, int value)
	{
		AddField(key, (double)value);
	}

	public void AddField(string key, long value)
	{
		AddField(key, (double)value);
	}

	public void AddField(string key, double value)
	{
		AddField(key, new JSONObject(Type.NUMBER) { n = value });
	}

	public void AddField(string key, bool value)
	{
		AddField(key, new JSONObject(Type.BOOL) { b = value });
	}

	// Own value read as a number; a numeric string counts, anything else gives the default.
	bool TryNumber(out double value)
	{
		value = 0;
		switch (type)
		{
		case Type.NUMBER: value = n; return true;
		case Type.BOOL: value = b ? 1 : 0; return true;
		case Type.STRING: return double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		default: return false;
		}
	}

	public int GetInt(int defaultValue = 0)
	{
		double v;
		return TryNumber(out v) ? (int)v : defaultValue;
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		JSONObject o = GetField(key);
		return o == null ? defaultValue : o.GetInt(defaultValue);
	}

	public float GetFloat(string key, float defaultValue = 0f)
	{
		return (float)GetDouble(key, defaultValue);
	}

	public double GetDouble(string key, double defaultValue = 0)
	{
		JSONObject o = GetField(key);
		double v;
		return o != null && o.TryNumber(out v) ? v : defaultValue;
	}

	public string GetString()
	{
		return Text(string.Empty);
	}

	// Own value as text: a string as is, NULL as the default, anything else as its JSON.
	string Text(string defaultValue)
	{
		switch (type)
		{
		case Type.STRING: return str;
		case Type.NULL: return defaultValue;
		default: return ToString();
		}
	}

	public string GetString(string key, string defaultValue)
	{
		JSONObject o = GetField(key);
		return o == null ? defaultValue : o.Text(defaultValue);
	}

	public string GetString(string key)
	{
		return GetString(key, string.Empty);
	}

	public int[] GetIntArray()
	{
		if (type != Type.ARRAY) return null;
		int[] result = new int[list.Count];
		for (int i = 0; i < result.Length; i++) result[i] = list[i].GetInt(0);
		return result;
	}

	public int[] GetIntArray(string key)
	{
		JSONObject o = GetField(key);
		return o == null ? null : o.GetIntArray();
	}

	public int[] GetIntArray(int index)
	{
		JSONObject o = this[index];
		return o == null ? null : o.GetIntArray();
	}

	public int[][] GetIntArray2D(string key)
	{
		JSONObject o = GetField(key);
		if (o == null || o.type != Type.ARRAY) return null;
		int[][] result = new int[o.list.Count][];
		for (int i = 0; i < result.Length; i++) result[i] = o.list[i].GetIntArray() ?? new int[0];
		return result;
	}

	public string[] GetStringArray(string key)
	{
		JSONObject o = GetField(key);
		if (o == null || o.type != Type.ARRAY) return null;
		string[] result = new string[o.list.Count];
		for (int i = 0; i < result.Length; i++) result[i] = o.list[i].Text(null);
		return result;
	}

	// The object's fields as text (see Text).
	public Dictionary<string, string> ToDictionary()
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		if (keys == null) return result;
		for (int i = 0; i < keys.Count; i++) result[keys[i]] = list[i].Text(string.Empty);
		return result;
	}

	/// <summary>For a message shown to the player: a string as its text, anything else as its JSON.</summary>
	public string responsePrint()
	{
		return type == Type.STRING ? str : ToString();
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	void Print(StringBuilder sb)
	{
		switch (type)
		{
		case Type.STRING:
			JsonText.Quote(sb, str);
			break;
		case Type.NUMBER:
			sb.Append(JsonText.Number(n));
			break;
		case Type.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		case Type.OBJECT:
			sb.Append('{');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				JsonText.Quote(sb, keys[i]);
				sb.Append(':');
				list[i].Print(sb);
			}
			sb.Append('}');
			break;
		case Type.ARRAY:
			sb.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				list[i].Print(sb);
			}
			sb.Append(']');
			break;
		default:
			sb.Append("null");
			break;
		}
	}
}
