using System.Collections.Generic;

/// <summary>
/// One Open Graph object of the Graph API's "me/objects/..." answer (an entry of its "data" array).
/// </summary>
public class FBObject
{
	public string id;

	/// <summary>
	/// One object for each entry of the list, in order; an entry without "id" gives an object whose id is null.
	/// </summary>
	public static List<FBObject> CreateFBObjects(List<Dictionary<string, object>> dictList)
	{
		var objects = new List<FBObject>();
		foreach (Dictionary<string, object> dict in dictList)
		{
			var obj = new FBObject();
			object value;
			if (dict.TryGetValue("id", out value) && value != null)
			{
				obj.id = value.ToString();
			}
			objects.Add(obj);
		}
		return objects;
	}
}
