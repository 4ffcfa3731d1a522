/*
 * Game-specific Facebook manager, exposed as a lazily created singleton that lives on its own
 * GameObject together with a GrotamaFBFriendPool. Login runs callback_login, which connects with a
 * default handler; the connect and disconnect handlers save the login flag to PlayerPrefs, and
 * connect also refreshes the player's own entry in the pool. Ranking results are merged into the
 * friend pool, and their user ids are kept in order in listRanking_. One pending callback each for
 * ranking and share is kept in a field and cleared after its handler runs, so only one request of
 * each kind can be outstanding.
 */
using UnityEngine;
using System;
using Facebook;
using System.Collections.Generic;




/// <summary>
/// Facebook Grotama用オブジェクト
/// </summary>
public class GrotamaFB : FacebookManager<GrotamaFriendInfo>
{
    /// <summary>
    /// Host object for the singleton; while it is null, Instance has not built anything yet.
    /// </summary>
    private static GameObject go_ = null;

    /// <summary>
    /// Serializes the Instance getter so two callers cannot both create the host object.
    /// </summary>
    private static readonly object padlock = new object();

    //==================================================
    // ローカル変数
    //==================================================    
    private Texture m_playerIcon;

    public List<FacebookFriendHolder> FacebookFriendsList;

    // シングルトン
    private static GrotamaFB instance_;

    // アリーナランキング取得した後のコールバックメソッド
    private Action<object> cb_getranking_;

    // letsplayをシェアしたら終わった後のコールバックメソッド
    private Action<object> cb_shareLetsPlay_;

    // ArenaRankingListに入ってる人のリスト
    private List<long> listRanking_;

    //==================================================
    // パブリックメソッド
    //==================================================    
    public Texture playerIcon
    {
        get { return m_playerIcon; }
    }

    /// <summary>
    /// Facebook利用開始の準備
    /// </summary>
    public void Init()
    {
        // SDK読み込み完了後にlogin処理を行うためにコールバックを渡す
        // （FB.Initを呼ぶとauthの確認を行い、認証されていればすぐにコールバックが呼ばれる）
        RequestInit(callback_init);
    }

    /// <summary>
    /// コールバック：SDKの初期化
    /// </summary>
    private void callback_init(Dictionary<string, object> dict)
    {
        if (IsLoggedIn)
        {
        }
    }

    /// <summary>
    /// Facebookにログイン
    /// </summary>
    public void Login(Action<Dictionary<string, object>> callback = null)
    {
        // Wraps the caller's callback so callback_login always runs first, and the caller then
        // receives the same dictionary.
        RequestLogin(d => { callback_login(d); if (callback != null) callback(d); });
    }

    /// <summary>
    /// コールバック：ログイン時
    /// </summary>
    private void callback_login(Dictionary<string, object> d)
    {
        if (FB.IsLoggedIn)
        {
            // A null callback makes RequestConnect fall back to callback_connect.
            RequestConnect(null);
        }
    }

    private void callback_bg_friend(Dictionary<string, object> dict)
    {
    }

    /// <summary>
    /// Facebookからログアウト
    /// </summary>
    public void Logout()
    {
        // プラットフォームからログアウトを促がす
        FriendPool.Clear();
        // Both lists are emptied before the disconnect and logout requests, so no friend or
        // ranking data is left while they run; RankingList builds the list if needed, so this
        // works even before any ranking has arrived.
        RankingList.Clear();
        RequestDisconnect(null);

        // Facebookからログアウト
        RequestLogout();
    }

    /// <summary>
    /// シングルトンインスタンス
    /// （ゲームオブジェクトを直接取得する処理を内在）
    /// </summary>
    public static GrotamaFB Instance
    {
        get
        {
            lock (padlock)
            {
                // Only the first call creates the GameObject and its components; later calls
                // return the cached instance_.
                if (null == go_)
                {

                    go_ = new GameObject("RESIDENT::GrotamaFacebookManager");

                    instance_ = go_.AddComponent<GrotamaFB>();
                    // The pool is added to the same GameObject, and its own Awake registers it as
                    // GrotamaFBFriendPool.Instance.
                    instance_.FriendPool = go_.AddComponent<GrotamaFBFriendPool>();
                }

                return instance_;
            }
        }
    }


    /// <summary>
    /// Facebookの接続要求
    /// </summary>
    public override void RequestConnect(Action<Dictionary<string, object>> callback)
    {
        // コールバックメソッド未指定の場合は、最低限の処理をするメソッドを設定
        if (callback == null)
        {
            // Without a caller callback, callback_connect stores the login state and refreshes the
            // player's own entry.
            base.RequestConnect(callback_connect);
        }
        else
        { // コールバックが指定されてる場合は、そちらに任せる。
            base.RequestConnect(callback);
        }
    }

    /// <summary>
    /// サーバーに接続した時のコールバック
    /// </summary>
    private void callback_connect(Dictionary<string, object> response)
    {
        // 取得要求を出した処理の結果を取る。
        object work_data;
        // A response without "logged_in" is ignored entirely, including any "response" payload.
        if (response.TryGetValue("logged_in", out work_data))
        {
            // FBへのログイン状態を保存する。
            bool raw = Convert.ToBoolean(work_data);

            // Stored as 1 for logged in and 0 otherwise, because PlayerPrefs has no boolean type.
            PlayerPrefs.SetInt("facebook_logine_state", ((raw) ? 1 : 0));
            if (raw == true)
            {
            }

            if (response.TryGetValue("response", out work_data))
            {
                // 自分情報再取得（ランキング取得のために必要）
                FriendPool.replaceMe((Dictionary<string, object>)work_data);
            }
        }
    }

    /// <summary>
    /// Facebookの接続解除要求
    /// </summary>
    public override void RequestDisconnect(Action<Dictionary<string, object>> callback)
    {
        if (callback == null)
        {
            // The default handler only records the login state and leaves the friend pool alone.
            base.RequestDisconnect(callback_disconnect);
        }
        else
        {
            base.RequestDisconnect(callback);
        }
    }

    /// <summary>
    /// サーバーに切断した時のコールバック
    /// </summary>
    private void callback_disconnect(Dictionary<string, object> response)
    {
        // 取得要求を出した処理の結果を取る。
        object work_data;
        if (response.TryGetValue("logged_in", out work_data))
        {
            // FBログイン状態を保存する。
            bool raw = Convert.ToBoolean(work_data);

            PlayerPrefs.SetInt("facebook_logine_state", ((raw) ? 1 : 0));

            return;
        }
    }


    /// <summary>
    /// ランキング情報取得要求
    /// </summary>
    /// <param name="area">エリア番号</param>
    /// <param name="charms">魅惑モードならtrue</param>
    public void RequestGetRanking(int area, int charms, Action<object> callback = null, GameObject go = null)
    {
        // Only the callback is stored here; callback_ranking invokes it once and then clears it.
        cb_getranking_ = callback;
	}


    /// <summary>
    /// ランキング取得要求時のコールバック
    /// </summary>
    private void callback_ranking(Dictionary<string, object> user_data)
    {
        // The list is created before the null check, and a null user_data returns without clearing
        // the list or firing cb_getranking_.
        if (listRanking_ == null)
        {
            listRanking_ = new List<long>();
        }

        if (user_data == null)
            return;

        // The old ranking is discarded, so the list reflects only the latest response.
        listRanking_.Clear();


        object work_data;

        if (user_data.TryGetValue("response", out work_data))
        {
            // The "response" value must be an object array whose elements are Dictionary<string,
            // object>.
            object[] rankingdata = (object[])work_data;

            // 自分のデバイスのIDを取る。
            long my_device_id = Convert.ToInt64(FB.UserId);

            if (0 < (rankingdata).Length)
            {
                object[] friend_array =
                    rankingdata;

                foreach (Dictionary<string, object> private_data in friend_array)
                {
                    // Entries without "fb_user_id" are skipped and are not added to the ranking.
                    if (private_data.TryGetValue("fb_user_id", out work_data))
                    {
                        long device_id = Convert.ToInt64(work_data);

                        // friend_poolからFacebookIDで探す。
                        GrotamaFriendInfo friend = FriendPool.GetFriend(device_id);
                        // Known friends get only their ranking fields updated; unknown ones are
                        // fully imported and added to the pool.
                        if (friend != null)
                        {
                            //既存プレイヤー情報を更新
                            friend.importRanking(private_data);
                            friend.SetIsMe(my_device_id);
                        }
                        else
                        {
                            //新規プレイヤー情報を追加

                            friend = new GrotamaFriendInfo();
                            friend.reimportAll(private_data);
                            friend.SetIsMe(my_device_id);

                            FriendPool.AddFriend(friend);
                        }
                        // ランキングリストを作成
                        listRanking_.Add(friend.FbUserId);
                    }
                }
            }



        }
        // メソッドがセットされてたら呼び戻す。
        if (cb_getranking_ != null)
        {
	        // The callback receives an empty string, not the ranking; callers read RankingList
	        // instead.
	        cb_getranking_(string.Empty);
        }
	    // Cleared even when no callback was set, so each registration fires at most once.
	    cb_getranking_ = null;
    }

    /// <summary>
    /// レッツプレイシェア要求
    /// </summary>
    public void RequestLetsPlayShare(string message, Action<object> callback = null)
    {
        // ログインの確認
        Login(null);

        // Stored after Login(null) is called, so it replaces any share callback still pending.
        cb_shareLetsPlay_ = callback;

        if (FB.IsLoggedIn)
        {
        }
    }

    private void callback_letsPlayShare(Dictionary<string, object> response)
    {
        if (FB.IsLoggedIn)
        {
            // 実際にシェアしたかを取る。
            object work_data;
            bool work_data_b = false;
            // The share counts as done only if "result" exists and converts to true.
            if (response.TryGetValue("result", out work_data) && Convert.ToBoolean(work_data))
            {
                work_data_b = true;
            }

            if (cb_shareLetsPlay_ != null)
            {
                cb_shareLetsPlay_(work_data_b);
            }
        }
        // Cleared even when not logged in, which drops the pending callback without calling it.
        cb_shareLetsPlay_ = null;
    }

    /// <summary>
    /// 友達情報の取得後のコールバックメソッド。
    /// </summary>
    protected override void callback_get_friend_list()
    {
        // 取得した友達リストの中から自分を探して、そのIsMeをTrueに変更する。
        long fb_user_id = Convert.ToInt64(FB.UserId);
        // The player's entry is found by FB.UserId and flagged with SetIsMe.
        GrotamaFriendInfo friend = FriendPool.GetFriend(fb_user_id);
        if (friend != null)
        {
            friend.SetIsMe(fb_user_id);
        }
    }

    //==================================================
    // アクセサ
    //==================================================    

    /// <summary>
    /// FriendPoolのキャスト付きアクセサ
    /// </summary>
    public GrotamaFBFriendPool FriendPool
    {
        // The getter casts the base pool to GrotamaFBFriendPool, and the setter stores whatever
        // value it is given.
        get { return (GrotamaFBFriendPool)friend_pool_; }
        set { friend_pool_ = value; }
    }

    /// <summary>
    /// ランキングリスト。
    /// </summary>
    public List<long> RankingList
    {
        get
        {
            // Built on first access, so callers never receive null.
            if (listRanking_ == null)
            {
                listRanking_ = new List<long>();
            }
            return listRanking_;
        }
    }
 }
