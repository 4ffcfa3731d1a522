// Stand-in for MiniJSON (a one-file JSON coder for Unity): Serialize, the one member the game calls,
// turning dictionaries, lists, strings, numbers and booleans into JSON text.
using System.Text;

namespace MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			JsonText.Write(sb, obj);
			return sb.ToString();
		}
	}
}
