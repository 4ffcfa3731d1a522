/*
 * Queues Facebook SDK operations and runs them one at a time from Update. Each Request* method
 * wraps a func_* step function and an optional callback in a Request and enqueues it under
 * queue_lock. Update peeks at the head every frame and calls its step function, dequeuing only
 * when that returns true. A step either finishes at once or starts asynchronous work (an SDK call
 * or a coroutine) and sets IsRequest; the completion handler later sets IsDone on requestActive_,
 * and the next frame's call invokes the callback with UserData. Results travel back through
 * UserData keys, and friend list entries go into the shared friend pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class FacebookManager<T> : MonoBehaviour where T : FacebookStructs.IFriendInfo , new() {

  /// <summary>
  /// Holds one queued operation: the step function Update calls each frame, the callback fed on
  /// completion, and a UserData dictionary that carries the progress flags as well as the
  /// operation's inputs and outputs.
  /// </summary>
  protected class Request {

    /// <summary>
    /// The progress flags live inside UserData under these keys, so every callback receives
    /// is_request and is_done alongside the results.
    /// </summary>
    protected const string KEYWORD_REQUEST = "is_request";
    protected const string KEYWORD_DONE    = "is_done";
    
    private Func<Request, bool> method_;
    private Action<Dictionary<string, object>> callback_;

    private Dictionary<string, object> user_data_;
    private GameObject gameObject_;

    public Request(Func<Request, bool> funcM, Action<Dictionary<string, object>> funcC = null)
    {
      method_   = funcM;
      callback_ = funcC;

      // Both flags are seeded as false because the IsRequest and IsDone getters index the
      // dictionary directly and would throw KeyNotFoundException without these keys.
      user_data_ = new Dictionary<string, object>();
      user_data_[KEYWORD_REQUEST] = false;
      user_data_[KEYWORD_DONE]    = false;

      gameObject_ = null;
    }

    public Func<Request, bool> FuncMethod
    {
      get { return method_; }
    }

    public Action<Dictionary<string, object>> FuncCallback
    {
      get { return callback_; }
    }

    /// <summary>
    /// Replacing the dictionary through this setter drops the seeded flag keys unless the new
    /// dictionary has them, after which reading IsRequest or IsDone throws.
    /// </summary>
    public Dictionary<string, object> UserData
    {
      get { return user_data_; }
      set { user_data_ = value; }
    }

    public bool IsRequest
    {
      get { return Convert.ToBoolean(user_data_[KEYWORD_REQUEST]); }
      set { user_data_[KEYWORD_REQUEST] = value; }
    }

    public bool IsDone
    {
      get { return Convert.ToBoolean(user_data_[KEYWORD_DONE]); }
      set { user_data_[KEYWORD_DONE] = value; }
    }

    /// <summary>
    /// Only func_get_ranking_list reads this, and it invokes the callback only when a target object
    /// is set.
    /// </summary>
    public GameObject TargetObject
    {
      get { return gameObject_; }
      set { gameObject_ = value; }
    }
  }

  /// <summary>
  /// Guards requestQueue_ between the enqueueing methods and Update. Monitor locks are reentrant,
  /// so a callback run from Update on the same thread can enqueue a new request while the lock is
  /// held.
  /// </summary>
  protected readonly object queue_lock = new object();

  protected Queue<Request> requestQueue_;
  /// <summary>
  /// The request at the head of the queue while it is processed; SDK callbacks and coroutines write
  /// results and IsDone through this field, so they depend on the request they started still being
  /// at the head.
  /// </summary>
  protected Request requestActive_;

  //! 初期化完了フラグ
  protected bool initialized_;

  //! 現在のステータス
  protected string status_ = "Ready";


  //! フレンドプール
  protected FacebookFriendPool<T> friend_pool_;



  public FacebookManager()
  {
  }

  public static bool IsLoggedIn
  {
    get { return FB.IsLoggedIn; }
  }

  public virtual bool isRequestable()
  {
    return true;
  }

  public virtual void RequestInit(Action<Dictionary<string, object>> callback=null)
  {
    lock(queue_lock) {
      Request req = new Request(func_init, callback);
      requestQueue_.Enqueue(req);
    }
  }

  public virtual void RequestLogin(Action<Dictionary<string, object>> callback_login = null)
  {
    lock(queue_lock) {
      Request req = new Request(func_login, callback_login);
      requestQueue_.Enqueue(req);
    }
  }

  public virtual void RequestLogout()
  {
    lock(queue_lock) {
      Request req = new Request(func_logout);
      requestQueue_.Enqueue(req);
    }
  }

  //! 自身のユーザー情報を取得する．
  public virtual void RequestGetUser()
  {
    lock(queue_lock) {
      Request req = new Request(func_getuser);
      requestQueue_.Enqueue(req);
    }
  }


  public virtual void RequestConnect(Action<Dictionary<string, object>> callback=null)
  {
    lock(queue_lock) {
      Request req = new Request(func_connect_user, callback);
      requestQueue_.Enqueue(req);
    }
  }


  public virtual void RequestDisconnect(Action<Dictionary<string, object>> callback=null)
  {
    lock(queue_lock) {
      Request req = new Request(func_disconnect_user, callback);
      requestQueue_.Enqueue(req);
    }
  }

  //! リクエスト：ゲームフレンドリストの取得
  public virtual void RequestGetFriendList(Action<Dictionary<string, object>> callback=null, bool isForce=false)
  {
    Debug.Log("REUQEST FRIENDS HERE");
    lock(queue_lock) {
      Request req = new Request(func_get_friend_list, callback);
      requestQueue_.Enqueue(req);

      // is_force is stored after enqueueing but still inside the lock, so Update cannot peek at
      // the request before the key exists; func_get_friend_list unboxes it as a bool.
      req.UserData["is_force"] = isForce;
    }
  }

  //! リクエスト：ゲームフレンド招待リストの取得
  public virtual void RequestInvite()
  {


  }

  public virtual void RequestShare(string message, Action<Dictionary<string, object>> callback=null)
  {
    lock(queue_lock) {
      Request req = new Request(func_share, callback);
      requestQueue_.Enqueue(req);

      // coroutine_share receives this value through Convert.ToString.
      req.UserData["message"] = message;
    }
  }

  public virtual void RequestFeed(string message, Action<Dictionary<string, object>> callback=null)
  {
    lock(queue_lock) {
      Request req = new Request(func_feed, callback);
      requestQueue_.Enqueue(req);


      // Only toId is set; coroutine_feed also reads link, linkName and other keys, which are empty
      // unless a subclass or caller adds them first.
      req.UserData["toId"] = string.Empty;
    }
  }

  /// <summary>
  /// The queue is created here, so a Request* call on a component whose Awake has not yet run
  /// throws on the null queue.
  /// </summary>
  private void Awake()
  {
    requestQueue_ = new Queue<Request>();
    initialized_ = false;
  }

  // Use this for initialization
  private void Start()
  {
  }

  // Update is called once per frame
  private void Update()
  {
    // Only the head is processed, so a pending request holds back every later one until its step
    // function returns true; step functions and the callbacks they invoke run while queue_lock is
    // held.
    lock(queue_lock) {
      if (0 < requestQueue_.Count) {
        Debug.Log("REQUEST QUEUE SIZE "+requestQueue_.Count);
        // requestActive_ is reassigned to the same head every frame until it completes and is
        // cleared only after a dequeue.
        requestActive_ = requestQueue_.Peek();

        // A true return means the request is finished and its callback, if any, has already run.
        if (requestActive_.FuncMethod(requestActive_)) {
          requestQueue_.Dequeue();
          requestActive_ = null;
        }

      }
    }
  }

  //! 初期化(init)
  protected virtual bool func_init(Request req)
  {
    // Two-phase step: on the first call an already logged-in session completes at once with the
    // callback; otherwise FB.Init starts and the request waits. Later calls finish only after
    // OnInitComplete has set IsDone.
    bool ret = false;

    if (false == req.IsRequest) {
      if (FB.IsLoggedIn) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
        req.IsRequest = true;

        FB.Init(OnInitComplete, OnHideUnity);
        ret = false;
      }
    }
    else {
      if (true == req.IsDone) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
      
      }
    }

    return ret;
  }

  //! 初期化完了時のコールバック
  protected virtual  void OnInitComplete()
  {
    // Marks the active request as done; this completes the init request because it stays at the
    // head of the queue until then.
    initialized_ = true;
    requestActive_.IsDone = true;

  }


  protected virtual void OnHideUnity(bool isGameShown)
  {
  }

  //! ログイン機能(OSごとに差があるので、派生クラスでコーディングすること)
  protected virtual bool func_login(Request req)
  {
    // Same two-phase pattern as func_init, with FB.Login as the asynchronous call and
    // callback_login as its completion handler.
    bool ret = false;

    if (false == req.IsRequest) {
      if (FB.IsLoggedIn) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
        req.IsRequest = true;
        FB.Login("publish_actions,user_likes,read_friendlists,friends_games_activity,user_games_activity", callback_login);
        ret = false;
      }
    }
    else {
      if (true == req.IsDone) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
      
      }
    }

    return ret;
  }

  //! ログインのコールバック
  protected virtual void callback_login(FBResult result)
  {
    if (result.Error != null) {
    }
    else if (!FB.IsLoggedIn) {
      
    }
    else {
      
    }

    // IsDone is set on every outcome, error or not, so the queue moves on; the login result itself
    // is not written into UserData.
    requestActive_.IsDone = true;
  }





  //! ログアウトの機能
  protected virtual bool func_logout(Request req)
  {
    // After FB.Logout this step polls FB.IsLoggedIn every frame and completes once it turns false;
    // it never invokes a callback.
    bool ret = false;

    if (false == req.IsRequest) {
      if (false == FB.IsLoggedIn) {
        ret = true;
      }
      else {
        req.IsRequest = true;
        FB.Logout();
        ret = false;
      }
    }
    else {
      ret = false == FB.IsLoggedIn;
      if (true == ret) {
        requestActive_.IsDone = true;
      }
    }

    return ret;
  }

  //! 自分のアカウントに対して，ゲームアカウントとの連携
  protected virtual bool func_connect_user(Request req)
  {
    // When not logged in the request ends at once without a server call, and the callback sees a
    // login key holding false; on completion the same key is refreshed from FB.IsLoggedIn.
    bool ret = false;

    if (false == req.IsRequest) {
      if (false == FB.IsLoggedIn) {
        if (null != req.FuncCallback) {
          req.UserData["login"] = FB.IsLoggedIn;
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
        req.IsRequest = true;
        StartCoroutine(coroutine_connect_user());
        ret = false;
      }
    }
    else {
      if (true == req.IsDone) {
        if (null != req.FuncCallback) {
          req.UserData["login"] = FB.IsLoggedIn;
          req.FuncCallback(req.UserData);
        }


        ret = true;
      }
      else {
      
      }
    }

    return ret;
  }

  //! 自分のアカウントに対して，ゲームアカウントとの連携in Coroutine
  protected virtual IEnumerator coroutine_connect_user()
  {
    // Posts the stored uuid, read from PlayerPrefs through NpAesController.DecryptRJ256, with the
    // Facebook user id and access token to the AUTH_USER_FB address through NpOAuthController.
    string url              = NpAddrController.AUTH_USER_FB;
    string uuid             = NpAesController.DecryptRJ256(PlayerPrefs.GetString("uuid"));
    Dictionary<string, object> d = new Dictionary<string, object>();
    d.Add("x_uuid", uuid);
    d.Add("x_fb_id", FB.UserId);
    d.Add("x_fb_token", FB.AccessToken);
    Debug.Log("UUIDS "+uuid+", "+NpOAuthController.getUuid());
    Debug.Log(FB.UserId);

    NpWWWPlus www = NpOAuthController.WWWPlusThroughOAuth(url, d);
    yield return StartCoroutine(www.send());
    
    // On a transport error nothing is added to UserData; logged_in and IsDone are still set below.
    if (www.error != null) {
    }
    else {
      Debug.Log("CONNECT TEXT "+www.text);
      //連携に成功した場合->情報を取得して，返す．
      Dictionary<string, object> dictResponse  = null;
      try {
        dictResponse = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
      }catch (Exception e){
        Debug.Log ("Exception :: " + e.ToString());
      }
      object outobj;
      // A response entry is added only when venus_status is 1 and id, nickname and picture are all
      // present. For example FB.UserId "123" with venus_status 1, fb_nickname "a" and
      // fb_user_picture "p" yields response {fb_user_id: 123, fb_nickname: "a", fb_user_picture:
      // "p"}; a missing nickname leaves response absent.
      if (null != dictResponse && true == dictResponse.TryGetValue("venus_status", out outobj)) {
        int venus_status = Convert.ToInt32(outobj);
        if (1 == venus_status) {
          long fb_id                             = Convert.ToInt64(FB.UserId);
          string fb_nickname                     = string.Empty;
          string fb_picture                      = string.Empty;

          if (true == dictResponse.TryGetValue("fb_nickname", out outobj)) {
            fb_nickname = Convert.ToString(outobj);
          }
          if (true == dictResponse.TryGetValue("fb_user_picture", out outobj)) {
            fb_picture = Convert.ToString(outobj);
          }

          if (0 != fb_id && false == string.IsNullOrEmpty(fb_nickname) && false == string.IsNullOrEmpty(fb_picture)) {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("fb_user_id", fb_id);
            dict.Add("fb_nickname", fb_nickname);
            dict.Add("fb_user_picture", fb_picture);

            requestActive_.UserData["response"] = dict;
          }
        }
      }
    }


    // Set on every path, so the callback sees logged_in even when no response was built.
    requestActive_.UserData["logged_in"] = FB.IsLoggedIn;
    
    requestActive_.IsDone = true;
  }

  //! 自分のアカウントに対して，ゲームアカウントとの連携の解除
  protected virtual bool func_disconnect_user(Request req)
  {
    // Same two-phase pattern; the coroutine posts the uuid, Facebook id and token to
    // FACEBOOK_DISCONNECT and records only logged_in, whatever the server answered.
    bool ret = false;

    if (false == req.IsRequest) {
      if(false == FB.IsLoggedIn) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
        req.IsRequest = true;
        StartCoroutine(coroutine_disconnect_user());
        ret = false;
      }
    }
    else {
      if (true == req.IsDone) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
      
      }
    }

    return ret;
  }

  //! 自分のアカウントに対して，ゲームアカウントとの連携の解除...coroutine
  protected virtual IEnumerator coroutine_disconnect_user()
  {
    string url = NpAddrController.FACEBOOK_DISCONNECT;
    Dictionary<string, object> d = new Dictionary<string, object>();
    d.Add("x_uuid", NpAesController.DecryptRJ256(PlayerPrefs.GetString("uuid")));
    d.Add("x_fb_id", FB.UserId);
    d.Add("x_fb_token", FB.AccessToken);

    NpWWWPlus www = NpOAuthController.WWWPlusThroughOAuth(url, d);
    yield return StartCoroutine(www.send());

    if (www.error != null) {
      Debug.Log("DISCONNECT API ERROR: "+www.text);
    }
    else {
      Debug.Log("DISCONNECT TEXT: "+www.text);
    }


    requestActive_.UserData["logged_in"] = FB.IsLoggedIn;
    requestActive_.IsDone = true;
  }





  //! リクエスト：ゲームフレンドリストの取得
  protected virtual bool func_get_friend_list(Request req)
  {
    // On completion the callback gets no friend data in UserData; fetched friends are added to
    // friend_pool_ instead.
    bool ret = false;

    if (false == req.IsRequest) {
      if (false == FB.IsLoggedIn) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
        req.IsRequest = true;
        StartCoroutine(coroutine_get_friend_list((bool)req.UserData["is_force"]));
        ret = false;
      }
    }
    else {
      if (true == req.IsDone) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
      
      }
    }

    return ret;
  }

  //! リクエスト：ゲームフレンドリストの取得(請求の生成とコールバック)
  protected virtual IEnumerator coroutine_get_friend_list(bool isForce)
  {
    string url = NpAddrController.FACEBOOK_FRIEND_LIST;

    string uuid = NpAesController.DecryptRJ256(PlayerPrefs.GetString("uuid"));
    NativeDebug.Log("TRYING TO GET FRIEND LIST ............");

    Dictionary<string, object> d = new Dictionary<string, object>();
    // The body carries the uuid and an activityList field holding a JSON string built with
    // MiniJSON from two keys, each mapped to 0.
    d.Add("x_uuid", uuid);


    Dictionary<string, object> innerd = new Dictionary<string, object>();
    innerd.Add("040001", 0);
    innerd.Add("040101", 0);
    d.Add("activityList",  MiniJSON.Json.Serialize(innerd));

    NpWWWPlus www = NpOAuthController.WWWPlusThroughOAuth(url,d);
    yield return StartCoroutine(www.send());

    if (www.error != null) {
      NativeDebug.Log("ERROR IN TEXT "+www.error);
    }
    else {
      NativeDebug.Log("FRIEND LIST TEXT "+www.text);
      try 
      {
        var dictResponse = JsonReader.Deserialize<Dictionary<string, object>>(www.text);

        Dictionary<string, object>[] friendList = null;
        object outobj;
        // The data entry is cast directly to an array of dictionaries; any other shape makes the
        // cast throw, and the catch below logs it and leaves the pool unchanged.
        if (true == dictResponse.TryGetValue("data", out outobj)) {
          friendList = (Dictionary<string, object>[])outobj;
        }

        if (null != friendList) {
          foreach (var dict in friendList) {
            // Each entry becomes a new T filled by its import and is handed to friend_pool_, which
            // must already be assigned through FriendPool; a null pool throws inside the try and
            // is only logged.
            T friend = new T();
            friend.import(dict);

            friend_pool_.AddFriend(friend);
          }
        }
      }catch(Exception e) {
      
        Debug.Log("Exception :: " + e.ToString());
      }
    }
    // IsDone is set even after an error or a caught exception, so a failed fetch still completes
    // the request.
    requestActive_.IsDone = true;
  }

  //! リクエスト：ゲームフレンドリストの取得(コールバック)
  protected virtual void callback_get_friend_list()
  {


  }

  //! リクエスト：ランキングリストの取得
  protected virtual bool func_get_ranking_list(Request req)
  {
    // Reads area and charms from UserData through Convert.ToInt32; unlike the other steps, the
    // callback fires only when TargetObject is also set.
    bool ret = false;

    if (false == req.IsRequest) {
      if (false == FB.IsLoggedIn) {
        if (null != req.TargetObject && null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
        req.IsRequest = true;
        StartCoroutine(coroutine_get_ranking_list(Convert.ToInt32(req.UserData["area"]), Convert.ToInt32(req.UserData["charms"])));
        ret = false;
      }
    }
    else {
      if (true == req.IsDone) {
        if (null != req.TargetObject && null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
      
      }
    }

    return ret;
  }

  //! リクエスト：ランキングリストを取得(Coroutine)
  protected virtual IEnumerator coroutine_get_ranking_list(int area, int charms)
  {
    string url = NpAddrController.FACEBOOK_RANKING_LIST;
    // Appends area and charms to the ranking address, for example area 3 and charms 10 give
    // "?area_id=3&charms=10".
    url += "?area_id="+area+"&charms="+charms;

    NpWWWPlus www = NpOAuthController.WWWPlusThroughOAuth(url);
    yield return StartCoroutine(www.send());

    if (www.error != null) {
    } else {
      Debug.Log("coroutine_get_ranking_list="+www.text);
      try {
        var dictResponse = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
        object outobj;
        // On venus_status 1 the list value is stored under response exactly as deserialized,
        // without conversion.
        if (true == dictResponse.TryGetValue("venus_status", out outobj)) {
          int venus_status = Convert.ToInt32(outobj);
          if (1 == venus_status) {
            if (true == dictResponse.TryGetValue("list", out outobj)) {
              requestActive_.UserData["response"] = outobj;
            }
          }
        }
      }catch (Exception e){
        Debug.Log ("Exception :: " + e.ToString());
      }
    }

    requestActive_.IsDone = true;
    yield return new WaitForEndOfFrame();
  }




  protected virtual bool func_share(Request req)
  {
    bool ret = false;

    // When logged out the request ends at once with result false; otherwise callback_share sets
    // result once the post returns.
    if (false == req.IsRequest) {
      if (false == FB.IsLoggedIn) {
        if (null != req.FuncCallback) {
          req.UserData["result"] = false;
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
        req.IsRequest = true;

        StartCoroutine(coroutine_share(Convert.ToString(req.UserData["message"])));
        ret = false;
      }
    }
    else {
      if (true == req.IsDone) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
      
      }
    }

    return ret;
  }

  //! リクエストの実装
  protected virtual IEnumerator coroutine_share(string message)
  {
    yield return new WaitForEndOfFrame();

    Dictionary<string, string> dict = new Dictionary<string, string>();

    //fb me/feed
    FB.API("/me/feed/", Facebook.HttpMethod.POST, callback_share, dict);
  }

  //! リクエストのコールバック
  public virtual void callback_share(FBResult result)
  {
    // An absent error counts as success; IsDone is set either way so the queue advances.
    if (result.Error == null) {
      requestActive_.UserData["result"] = true;
    }
    else {
      requestActive_.UserData["result"] = false;
    }

    requestActive_.IsDone = true;
  }

  /// <summary>
  /// Mirrors func_share: result false at once when logged out, otherwise coroutine_feed posts
  /// through FB.Feed and callback_feed records the outcome.
  /// </summary>
  protected virtual bool func_feed(Request req)
  {
    bool ret = false;

    if (false == req.IsRequest) {
      if (false == FB.IsLoggedIn) {
        if (null != req.FuncCallback) {
          req.UserData["result"] = false;
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
        req.IsRequest = true;
        StartCoroutine(coroutine_feed());
        ret = false;
      }
    }
    else {
      if (true == req.IsDone) {
        if (null != req.FuncCallback) {
          req.FuncCallback(req.UserData);
        }

        ret = true;
      }
      else {
      
      }
    }

    return ret;
  }

  //! リクエストの実装
  protected virtual IEnumerator coroutine_feed()
  {
    yield return new WaitForEndOfFrame();

    // Every Feed argument comes from the active request's UserData, and keys that were never set
    // come back as empty strings.
    string toId                     = getUserDataString("toId");
    string link                     = getUserDataString("link");
    string linkName                 = getUserDataString("linkName");
    string linkCaption              = getUserDataString("linkCaption");
    string linkDescription          = getUserDataString("linkDescription");
    string picture                  = getUserDataString("picture");

    string mediaSource              = getUserDataString("mediaSource");
    string actionName               = getUserDataString("actionName");
    string actionLink               = getUserDataString("actionLink");
    string reference                = getUserDataString("reference");

    //今は使わない
    Dictionary<string, string[]> properties = null;
    FB.Feed(toId, link, linkName, linkCaption, linkDescription, picture, mediaSource, actionName, actionLink, reference, properties, callback_feed);
  }

  /// <summary>
  /// TryGetValue leaves value null for a missing key, and Convert.ToString of a null object gives
  /// an empty string, so a missing key yields an empty string rather than null.
  /// </summary>
  private string getUserDataString(string key)
  {
    object value;
    requestActive_.UserData.TryGetValue(key, out value);
    return Convert.ToString(value);
  }

  //! リクエストのコールバック
  public virtual void callback_feed(FBResult result)
  {
    if (result.Error == null) {
      requestActive_.UserData["result"] = true;
    }
    else {
      requestActive_.UserData["result"] = false;
    }

    requestActive_.IsDone = true;
  }


  //! 自身のユーザー情報の取得
  protected virtual bool func_getuser(Request req)
  {
      // Returns true on the first call, so Update dequeues this request in the same frame without
      // touching the SDK or UserData.
      string user_id = string.Empty;

      if (user_id != string.Empty)
      {
        try
        {
          int _id = Convert.ToInt32(user_id);
        }catch (Exception e){
          Debug.Log ("Exception :: " + e.ToString());
        }
      }

    return true;
  }



  protected virtual void Callback(FBResult result)
  {

  }


  //! アクセサ
  public string Status 
  {
    get { return status_; }
  }

  /// <summary>
  /// Must be assigned before a friend list request completes, since coroutine_get_friend_list adds
  /// into this pool.
  /// </summary>
  public FacebookFriendPool<T> FriendPool
  {
    get { return friend_pool_; }
    set { friend_pool_ = value; }
  }

} // class FacebookManager
