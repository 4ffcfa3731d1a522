/*
 * Stores friends in a dictionary keyed by FbUserId that is created in Awake and set to null in
 * OnDestroy, so the members work only between those two calls, and an override of Awake must call
 * the base.
 */
using System.Collections.Generic;
using UnityEngine;

// Holder for multiple friends, keyed by their Facebook user IDs.
public class FacebookFriendPool<T> : MonoBehaviour where T : FacebookStructs.IFriendInfo
{

    protected Dictionary<long, T> listFriends_;

    public Dictionary<long, T> FriendList
    {
        get { return listFriends_; }
    }



    public void AddFriend(T friend)
    {
        // A duplicate FbUserId throws, as Dictionary.Add does.
        listFriends_.Add(friend.FbUserId, friend);
    }

    public T GetFriend(long friend_id)
    {
        T friend ;
        if ( listFriends_.TryGetValue(friend_id, out friend) )
        {
            return friend;
        }
        return default(T);
    }

    public void Clear()
    {
        listFriends_.Clear();
    }

	protected virtual void Awake()
	{
		Debug.Log("FacebookFriendPool<T>");
		
		listFriends_ = new Dictionary<long, T>();
	}
	
	private void OnDestroy()
	{
        listFriends_.Clear();
		listFriends_ = null;
	}
}
