using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads the Facebook friends of the game server's friend-list answer (activity "040101"): its "data"
/// array of friend records, each naming the friend's Facebook id under "fb_user_id", as FacebookManager reads them.
/// </summary>
public static class FriendDeserializer
{
	/// <summary>
	/// The friends in the order of the answer; records without "fb_user_id" are skipped. An answer
	/// without "data" gives an empty list.
	/// </summary>
	public static List<FacebookFriendHolder> CreateFriendList(Dictionary<string, object> response)
	{
		var friends = new List<FacebookFriendHolder>();
		object data;
		if (response == null || !response.TryGetValue("data", out data) || !(data is IEnumerable))
		{
			return friends;
		}

		foreach (object item in (IEnumerable)data)
		{
			var record = item as Dictionary<string, object>;
			object fbUserId;
			if (record != null && record.TryGetValue("fb_user_id", out fbUserId) && fbUserId != null)
			{
				var friend = new FacebookFriendHolder();
				friend.userId = Convert.ToString(fbUserId, CultureInfo.InvariantCulture);
				friends.Add(friend);
			}
		}
		return friends;
	}

	/// <summary>
	/// The friends by their Facebook id; of two with the same id, the later one stays.
	/// </summary>
	public static Dictionary<string, FacebookFriendHolder> GetDictionaryFromFriendObjects(List<FacebookFriendHolder> friends)
	{
		var byId = new Dictionary<string, FacebookFriendHolder>();
		foreach (FacebookFriendHolder friend in friends)
		{
			byId[friend.userId] = friend;
		}
		return byId;
	}
}
