using System.Collections.Generic;

/// <summary>
/// One app request sent to the player (an entry of the "data" array of the Graph API's "me/apprequests" answer).
/// </summary>
public class FBUserObjectData
{
	/// <summary>The request's id, by which it is deleted; null when the entry has none.</summary>
	public string id;

	/// <summary>
	/// One entry for each request of the array, in order, including those without an id.
	/// </summary>
	public static List<FBUserObjectData> CreateFBUserObjectDataList(Dictionary<string, object>[] dictArray)
	{
		var list = new List<FBUserObjectData>();
		foreach (Dictionary<string, object> dict in dictArray)
		{
			var data = new FBUserObjectData();
			object value;
			if (dict.TryGetValue("id", out value) && value != null)
			{
				data.id = value.ToString();
			}
			list.Add(data);
		}
		return list;
	}
}
