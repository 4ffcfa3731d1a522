/*
 * Friend pool for the game that registers itself as a static singleton when Awake runs. It can
 * start a friend's icon download again by id, and replaceMe refreshes the player's own entry (the
 * one flagged IsMe) from server data, adding a new entry built from that data and FB.UserId when
 * none exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;





/// <summary>
/// Facebook Grotama用フレンド情報プール
/// </summary>
public class GrotamaFBFriendPool : FacebookFriendPool<GrotamaFriendInfo>
{
    //==================================================  
    // ローカル変数
    //==================================================	

    // シングルトン
    private static GrotamaFBFriendPool instance_ = null;
    /// <summary>
    /// Guards reads of the static instance in Instance.
    /// </summary>
    private static readonly object padlock = new object();

    //==================================================  
    // パブリックメソッド
    //==================================================	

    /// <summary>
    /// iconを再度ダウンロード要求
    /// </summary>
    public void requestDownloadPicture(long friend_id, Action<Dictionary<string, object>> callback = null, GameObject go = null)
    {

        // The friend is looked up by id with the indexer, and this pool is passed on to that
        // friend's download request.
        GrotamaFriendInfo friend = listFriends_[friend_id];
        friend.requestDownloadPicture(this, callback, go);
    }

    /// <summary>
    /// 自分情報を再取得
    /// </summary>
    public void replaceMe(Dictionary<string, object> dict)
    {
        // Only the first entry flagged IsMe is updated, and the method returns right after.
        foreach(var p in listFriends_)
        {
            if(p.Value.IsMe)
            {
                p.Value.reimportAll(dict);
                return;
            }
        }

        // いなかったら新規作成して追加する。
        GrotamaFriendInfo friend = new GrotamaFriendInfo();
        friend.reimportAll(dict);
        friend.SetIsMe(Convert.ToInt64(FB.UserId));
        AddFriend(friend);
    }
    //==================================================  
    // プロパティ
    //==================================================	
    
    /// <summary>
    /// シングルトンインスタンス
    /// </summary>
    public static GrotamaFBFriendPool Instance
    {
        get
        {
            lock (padlock)
            {
                // Null until some pool has run Awake; after that it is the pool whose Awake ran
                // most recently.
                return instance_;
            }
        }
    }
	
    //==================================================  
    // MonoBehavioutメソッド  
    //==================================================	

    protected override void Awake()
	{
        // The base Awake runs before this pool is published as the singleton.
        base.Awake();
		instance_ = this;
	}

}
