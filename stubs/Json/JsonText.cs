// Shared by the JSON stand-ins of this folder (JSONObject, MiniJSON, JsonFx): reading options, string
// quoting and number text, done by System.Text.Json, and a writer of plain .NET values as JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

static class JsonText
{
	public static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions
	{
		AllowTrailingCommas = true,
		CommentHandling = JsonCommentHandling.Skip,
	};

	public static void Quote(StringBuilder sb, string s)
	{
		sb.Append('"').Append(JsonEncodedText.Encode(s, JavaScriptEncoder.UnsafeRelaxedJsonEscaping).ToString()).Append('"');
	}

	public static string Number(double d)
	{
		if (double.IsNaN(d) || double.IsInfinity(d)) return "0";
		if (Math.Floor(d) == d && Math.Abs(d) < 9e15) return ((long)d).ToString(CultureInfo.InvariantCulture);
		return d.ToString("R", CultureInfo.InvariantCulture);
	}

	/// <summary>Writes dictionaries as objects, lists as arrays, strings, numbers, booleans and null;
	/// any other value as the quoted text of its ToString.</summary>
	public static void Write(StringBuilder sb, object value)
	{
		switch (value)
		{
		case null:
			sb.Append("null");
			break;
		case string s:
			Quote(sb, s);
			break;
		case char c:
			Quote(sb, c.ToString());
			break;
		case bool b:
			sb.Append(b ? "true" : "false");
			break;
		case float f:
			sb.Append(Math.Floor(f) == f ? Number(f) : f.ToString("R", CultureInfo.InvariantCulture));
			break;
		case double d:
			sb.Append(Number(d));
			break;
		case Enum e:
			sb.Append(Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			break;
		case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.Decimal:
			sb.Append(n.ToString(CultureInfo.InvariantCulture));
			break;
		case IDictionary dict:
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dict)
			{
				if (!first) sb.Append(',');
				first = false;
				Quote(sb, entry.Key.ToString());
				sb.Append(':');
				Write(sb, entry.Value);
			}
			sb.Append('}');
			break;
		case IEnumerable items:
			sb.Append('[');
			bool firstItem = true;
			foreach (object item in items)
			{
				if (!firstItem) sb.Append(',');
				firstItem = false;
				Write(sb, item);
			}
			sb.Append(']');
			break;
		default:
			Quote(sb, value.ToString());
			break;
		}
	}
}
