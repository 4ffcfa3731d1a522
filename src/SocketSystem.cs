/*
 * Runs a socket connection and delivers Message objects reliably on top of it. AddMessage gives
 * each message a local id, keeps it in MessageList and queues its serialized form. The
 * DiscreteSend coroutine runs every timeInterval: it flushes the queue, times out, removes or
 * resends tracked messages, and restarts the connection through the dead callback when DoRetry is
 * set. Once addCheckResponse is registered, incoming frames reach SetResponseMessage, which runs a
 * three-step handshake. The receiver answers SYN with ACK, the original sender answers ACK with
 * SYN-ACK and marks that recipient, and SYN-ACK completes the receiver's ACK.
 * SetSocketIOConnection must run before the receive-action methods, which use conn's handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SocketSystem : MonoBehaviour
{

    public bool showDebugLog = true;

    /// <summary>
    /// Next id for a tracked or sent message. It only increases and ResetSocket leaves it
    /// unchanged, so ids stay unique across reconnects of this component.
    /// </summary>
    int localID;
    /// <summary>
    /// Chooses MessagePack bytes over JSON strings. At first setup only the queue matching this
    /// choice is created, and DiscreteSend flushes only that queue.
    /// </summary>
    bool useMessagePack;

    MultiplayerSocketConnection conn;
    [SerializeField] List<int> checkUserList;
    /// <summary>
    /// Tracked messages keyed by local id. DiscreteSend sweeps this list for timeouts, resends and
    /// removal, and the ACK handling looks up messages here by the id echoed back.
    /// </summary>
    Dictionary<int, Message> _MessageList;

    /// <summary>
    /// 閉じるまでの時間。
    /// </summary>
    float closingTimeOut = 30;

    /// <summary>
    /// ポテンシャルでのメッセージを送信する間隔
    /// </summary>
    float timeInterval = 0.1f;

    /// <summary>
    /// Seconds between resends of a message that is still waiting for acknowledgement.
    /// </summary>
    float CheckTimeInterval = 5;
    /// <summary>
    /// Incoming handshakes are filtered by sender only after setCheckUserIDList has been called.
    /// </summary>
    bool setCheckListFlag;
    Queue<byte[]> SendMessageListMsg;
    Queue<string> SendMessageList;
    [SerializeField] bool _doingRetry;
    [SerializeField] int _playerID;
    /// <summary>
    /// Handshake frames already handled, used to drop repeats with the same id, sender and stage;
    /// old records are pruned by age whenever a tracked message finishes.
    /// </summary>
    List<checkMessage> receiveMessageList = new List<checkMessage>();

    /// <summary>
    /// For each sender, maps that sender's message id to the local key of the ACK sent back, so a
    /// later SYN-ACK can complete the right entry.
    /// </summary>
    Dictionary<int, Dictionary<int, int>> msgIDTolocalID = new Dictionary<int, Dictionary<int, int>>();

    System.Action connectionDead_callback;
    /// <summary>
    /// Set once a connect attempt has reported back and cleared when the connection is destroyed;
    /// the retry checks in DiscreteSend require it.
    /// </summary>
    bool isDone;

    System.Action _connectSuccess_callback;
    System.Action _connectFailure_callback;

    [SerializeField]
    bool _DoRetry;
    /// <summary>
    /// Once Retry sets this, SetSocketIOConnection keeps the existing message list, check list and
    /// queues, so pending messages survive the reconnect. Only ResetSocket clears it.
    /// </summary>
    bool isRetry;

    System.Action FinishClose_callback;

    public Dictionary<int, Message> MessageList { get { return _MessageList; } }

    public bool DoingRetry
    {
        get { return _doingRetry; }
        set { _doingRetry = value; }
    }

    public int playerID
    {
        set { _playerID = value; }
        get { return _playerID; }
    }

    public bool DoRetry
    {
        set { _DoRetry = value; }
        get { return _DoRetry; }
    }

    SOCKET_INDEX_TYPE m_socketType = SOCKET_INDEX_TYPE.NONE;

    public bool isAlive()
    {
        if (conn != null)
        {
            return conn.isAlive;
        }
        return false;
    }

    public bool isSocketActive()
    {
        return conn != null ? true : false;
    }


    /// <summary>
    /// ソケットIOコネクションをセットアップする
    /// </summary>
    /// <param name="success"></param>
    /// <param name="failed"></param>
    /// <param name="_url"></param>
    /// <param name="_useMsgPack">ヌルの場合は自動でfalse</param>
    public void SetSocketIOConnection(GameObject obj, Action success, Action failed, string _url, bool _useMsgPack, SOCKET_INDEX_TYPE _type)
    {
        Debug.Log("Start Connection!!");

        // Reuses a connection component already on obj and adds one only if none is present.
        conn = obj.GetComponent<MultiplayerSocketConnection>();

        if (conn == null)
        {
            conn = obj.AddComponent<MultiplayerSocketConnection>();
        }

        // An existing handler is reset and replaced, so receive actions registered on the old
        // handler are not carried over and must be added again after setup.
        if (conn.handler != null)
        {
            conn.handler.Reset();
            conn.handler = new MultiplayerSocketHandler();
        }

        useMessagePack = _useMsgPack;
        m_socketType = _type;
         
        // On a first setup the collections are created fresh; during a retry they are kept.
        if (!isRetry)
        {
            this.setCheckListFlag = false;
            this._MessageList = new Dictionary<int, Message>();
            this.checkUserList = new List<int>();
            if (_useMsgPack)
            {
                SendMessageListMsg = new Queue<byte[]>();
            }
            else
            {
                SendMessageList = new Queue<string>();
            }
        }

        this._connectSuccess_callback = success;
        this._connectFailure_callback = failed;

        conn.SetSocketURL(_url);

        // The current playerID is passed to the connection here, so it must be set before this
        // call.
        conn.playerID = playerID.ToString();

        conn.Connect(ConnectSuccess, ConnectFailure, _type);
    }

    //成功したら、呼び出しています
    void ConnectSuccess()
    {
        // Nothing happens, including starting the send loop, unless a success callback was
        // supplied.
        if (_connectSuccess_callback != null)
        {
            _connectSuccess_callback();
            _doingRetry = false;
            // isDone is set on each success; destroyConnection clears it again. Send() starts the
            // send loop only once.
            isDone = true;
            Send();
        }
    }

    //失敗したら、呼び出しています
    void ConnectFailure()
    {
        if (_connectFailure_callback != null)
        {
            _connectFailure_callback();
            _doingRetry = false;
        }
        // Unlike the success path, isDone is set here even when no failure callback was supplied.
        isDone = true;
    }

    public bool IsConnected
    {
        get
        {
            return conn != null && conn.Connected;
        }
    }


    public void RegisterDeadCallback(Action _dead_callbackk)
    {
        this.connectionDead_callback = _dead_callbackk;
    }

    /// <summary>
    /// メッセージを送信するインターバル時間、他の人からメッセージを受信したことをチェックする間隔時間、断力地閉じる時間。
    /// </summary>
    public void SetTimeInsterval(float _pieceSendTime, float _checkTime, float _closingTime)
    {
        // Zero or negative arguments leave the current value unchanged; the initial values are
        // 0.1, 5 and 30 seconds.
        if (_pieceSendTime > 0)
        {
            this.timeInterval = _pieceSendTime;
        }
        if (_checkTime > 0)
        {
            this.CheckTimeInterval = _checkTime;
        }
        if (_closingTime > 0)
        {
            this.closingTimeOut = _closingTime;
        }
    }

    //どうぞ再びアクセスした前のアカウントに割り当てられているインスタンスのリソースを解放する。
    public void ResetSocket()
    {
        // The coroutines were started by name, so they can be stopped by name. Clearing
        // isCalledSend lets Send start the loop again later.
        StopCoroutine("sendOnce");
        StopCoroutine("DiscreteSend");
        isCalledSend = false;
        isRetry = false;
        _DoRetry = false;

        if (MessageList != null)
        {
            MessageList.Clear();
        }

        if (SendMessageList != null)
        {
            SendMessageList.Clear();
        }

        if (SendMessageListMsg != null)
        {
            SendMessageListMsg.Clear();
        }

        if (receiveMessageList != null)
        {
            receiveMessageList.Clear();
        }

        if (msgIDTolocalID != null)
        {
            msgIDTolocalID.Clear();
        }

        if (checkUserList != null)
        {
            checkUserList.Clear();
        }

        if (conn != null)
        {
            // The close callback is cleared, so destroying this connection does not trigger a
            // retry.
            FinishClose_callback = null;
            conn.Close();
            StartCoroutine("destroyConnection");
        }
    }

    void Close(Action closeFinishCallback)
    {
        Debug.Log("close is called.............");

        FinishClose_callback = closeFinishCallback;
        conn.Close();
        StartCoroutine("destroyConnection");
    }

    IEnumerator destroyConnection()
    {
        bool finishFlag = false;
        // The loop runs only while no retry is in progress; if _doingRetry is already true, the
        // coroutine ends without clearing conn. While conn is null, it polls once a second.
        while (!this._doingRetry)
        {
            Debug.Log(" try try try .......");
            if (conn != null)
            {
                Debug.Log("dead!! Destroy game object!!");
                try
                {
                    // Destroys the connection component on this GameObject; an exception is logged
                    // and still counts as finished.
                    Destroy(GetComponent<MultiplayerSocketConnection>());
                    finishFlag = true;
                }
                catch (Exception e)
                {
                    finishFlag = true;
                    Debug.LogWarning("destroyConnection_Destroy<MultiplayerSocketConnection>:" + e.Message);
                }
            }
            Debug.Log(" finish flag ===>> " + finishFlag);
            if (finishFlag)
            {
                // Clearing isDone stops DiscreteSend from acting on the closed connection. The
                // close callback, when set, is what continues, for example by calling Retry after
                // a dead connection.
                conn = null;
                isDone = false;
                if (FinishClose_callback != null)
                {
                    Debug.Log("call FinishClose_callback!");
                    FinishClose_callback();
                }
                break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// クライアントからメッセージを受信したときに、実行したいインターフェイスを追加する。
    /// それはもし、別の解釈呼び出しが追加された場合、元の実装には影響を与えないだろう。
    /// </summary>
    /// <param name="receiveAction"></param>
    public void addReceiveAction(Action<JSONObject> receiveAction)
    {
        // Requires SetSocketIOConnection to have set conn; each action is added to the current
        // handler's multicast event.
        conn.handler.OnReceiveMessage += receiveAction;
    }

    /// <summary>
    /// クライアントからメッセージを受け取ったときに、実行したいインターフェイスを削除する。
    /// </summary>
    /// <param name="receiveAction"></param>
    public void removeReceiveAction(Action<JSONObject> receiveAction)
    {
        conn.handler.OnReceiveMessage -= receiveAction;
    }

    /// <summary>
    /// hand shake のAction登録用
    /// </summary>
    public void addCheckResponse()
    {
        addReceiveAction(SetResponseMessage);
    }

    public void removeCheckResponse()
    {
        removeReceiveAction(SetResponseMessage);
    }

    public int getLocalID()
    {
        return localID;
    }

    /// <summary>
    /// Messageする前に、messageのIDをセッティングする必要がある。
    /// </summary>
    /// <param name="_str"></param>
    public void AddMessage(Message _msg)
    {
        // The order matters. SetID writes the payload id before serializing, and UpdateState moves
        // the message out of SEND_YET so DiscreteSend treats it as sent. The start time is then
        // reset, so the timeout counts from enqueue.
        _msg.SetID(localID);
        _msg.UpdateState();


        _msg.ResetStartTime();//Messageをキューに加える前に、開始時間をリセットする必要がある。

        if (MessageList != null)
        {
            // Dictionary.Add throws on a reused key, but localID only increases, so each call gets
            // a fresh key.
            MessageList.Add(localID, _msg);
        }

        if (useMessagePack && SendMessageListMsg != null)
        {
            // The frame is serialized now, so later edits to the message reach the wire only
            // through DiscreteSend's resends.
            SendMessageListMsg.Enqueue(_msg.GetByte());
        }
        else if (SendMessageList != null)
        {
            SendMessageList.Enqueue(_msg.GetString());
        }

        localID++;
    }

    public void AddMessageWithNoUpdate(Message _msg, int deleteType = 0)
    {

        // The message is tracked but not queued, and it stays in SEND_YET. DiscreteSend's SEND_YET
        // branch updates its state and queues it on the next sweep. The delete type lets
        // DeleteMessage drop such messages as a group.
        _msg.SetID(localID);
        _msg.ResetStartTime();
        _msg.SetDeletType(deleteType);
        if (MessageList != null)
        {
            MessageList.Add(localID, _msg);
        }

        localID++;
    }

    public void AddMessage(byte[] _str)
    {
        // Raw frames are not tracked: the next flush sends them once, and they are never resent or
        // timed out.
        if (SendMessageListMsg != null)
        { SendMessageListMsg.Enqueue(_str); }
    }


    public void AddMessage(string _str)
    {
        if (SendMessageList != null)
        { SendMessageList.Enqueue(_str); }
    }

    /// <summary>
    /// 受信リストでユーザの情報を削除する。
    /// 
    /// 本対象は、autoサイトバッグ、HealthCheckなど、機能ばかりで使う往来があります。
    /// 
    /// なんかすごく曖昧な処理だが、人が抜けた処理をどうしたらいいか、わからないから、
    /// このように消す方法
    /// </summary>
    /// <param id="userID"></param>
    public void removeReciveList(int userID)
    {
        // Forgetting the sender's id map and seen-frame records means frames from a returning user
        // with the same ids are treated as new.
        if (msgIDTolocalID != null && msgIDTolocalID.ContainsKey(userID))
        {
            msgIDTolocalID.Remove(userID);
        }

        if (receiveMessageList != null)
        {
            receiveMessageList.RemoveAll(s => s.from_userID == userID);
        }
    }

    /// <summary>
    /// ユーザが持つことを可能なIDのリストを設定する。
    /// 言うまでもなく、受信するユーザのIDがuserIDListで存在しない時は、その受信したoパケットをないものにしていく。
    /// </summary>
    /// <param name="_list"></param>
    public void setCheckUserIDList(List<int> _list)
    {
        this.setCheckListFlag = true;
        // The caller's list is stored by reference, so later changes to that list change the
        // filter.
        this.checkUserList = _list;
    }

    bool CheckReceiveUser(int _id)
    {
        // Every sender is accepted until a filter is set; after that, only listed ids pass.
        bool flag = true;
        if (setCheckListFlag && checkUserList != null)
        {
            if (!checkUserList.Contains(_id))
            {
                flag = false;
            }
        }
        return flag;
    }

    /// <summary>
    /// Time.timeScale =0 をやるによって、socketを一時停止する。
    /// autoは何かの時で使う。
    /// </summary>
    public void DoNotUseTimeOut()
    {
        if (conn != null) { conn.DoNotUseTimeout(); }

    }

    public void UseTimeOut()
    {
        if (conn != null) { conn.UseTimeout(); }
    }

    //check用のメッセージのみ。
    void SetResponseMessage(JSONObject _receivedMessage)
    {
        //自分の送信したメッセージに対して、自動処理をしない。
        if (!_receivedMessage.GetField(MSGstr.IS_CHECK))
        {
            return;
        }

        Message returnMessage = null;
        // Missing fields default to 0 or empty, so a frame lacking from or id is handled as coming
        // from id 0 or carrying id 0.
        int from = _receivedMessage.GetInt(MSGstr.FROM, 0);
        string handshakeContent = _receivedMessage.GetString(MSGstr.IS_CHECK, string.Empty);
        int _ID = _receivedMessage.GetInt(MSGstr.ID, 0);

        bool doResponse = false;//相手に応答するか?

        bool addToList = true;//受信リストに追加するか?

        // Senders outside the check list are dropped before being recorded.
        if (!CheckReceiveUser(from))
        {
            return;
        }

        checkMessage tmpCheckMessage = new checkMessage(_ID, from, handshakeContent);
        // Iterates a copy and returns on an exact match of id, sender and stage, so each handshake
        // step is processed once even though the other side resends it.
        List<checkMessage> varCheckList = new List<checkMessage>(receiveMessageList);
        for (int i = 0; i < varCheckList.Count; i++)
        {
            checkMessage element = varCheckList[i];
            if (element.id == tmpCheckMessage.id && element.from_userID == tmpCheckMessage.from_userID && element.handShakeStr == tmpCheckMessage.handShakeStr)
            {
                addToList = false;
                return;
            }
        }

        if (addToList)
        {
            receiveMessageList.Add(tmpCheckMessage);
        }

        //addToListがtrueだったら、送信したものだから、受信した人が割り当てたIDを探す。
        if (addToList && handshakeContent == MSGstr.TO_RECEIVER)// SYN type
        {
            // On a SYN, the reply is an ACK that names the SYN's sender as creator, so only that
            // player acts on it.
            doResponse = true;
            returnMessage = new Message(SendCategory.FROM_RECEIVER, null, null, playerID, m_socketType);
            returnMessage.socketAddDataList(MSGstr.IS_CHECK, MSGstr.TO_SENDER);  //role= ACK
            returnMessage.SetCreater(from);  // create = 相手のプレイヤ(特定のみ)
            if (msgIDTolocalID.ContainsKey(from))
            {
                if (!msgIDTolocalID[from].ContainsKey(_ID))
                {
                    // Here localID is the key AddMessage will give this ACK at the end of the
                    // method, because nothing increments it in between. An existing entry for the
                    // same sender and id is never overwritten.
                    msgIDTolocalID[from].Add(_ID, localID);
                }
            }
            else
            {
                Dictionary<int, int> tmpDic = new Dictionary<int, int>();
                tmpDic.Add(_ID, localID);
                msgIDTolocalID.Add(from, tmpDic);
            }
            // Writes the sender's message id into the payload first. AddMessage's later SetID
            // cannot replace it, so the ACK echoes the id under which the sender tracks the
            // message.
            returnMessage.SetID(_ID);
        }

        //create と playIDが同じだったら、ACK対象。
        if (_receivedMessage.GetInt(MSGstr.CREATE, 0) == playerID && handshakeContent == MSGstr.TO_SENDER)
        {
            //最初に送信したもので、受信した人がのみ SYN-ACK を送信する
            if (MessageList.ContainsKey(_ID))
            {
                //受信した人がのみ　SYN-ACKを送信する。
                if (MessageList[_ID].isChecking)
                {
                    // This is an ACK for one of this player's tracked SYN messages. A one-off
                    // SYN-ACK goes straight to the acknowledging player without being tracked, so
                    // the next flush sends it once.
                    returnMessage = new Message(SendCategory.SEND_ONCE, null, null, playerID, m_socketType);
                    returnMessage.socketAddDataList(MSGstr.IS_CHECK, MSGstr.RE_TO_RECEIVER);
                    returnMessage.socketAddDataList(MSGstr.ID, _ID);
                    returnMessage.socketAddToList(_receivedMessage.GetString(MSGstr.FROM, string.Empty));
                    returnMessage.SetCreater(from);
                    if (useMessagePack)
                    {
                        AddMessage(returnMessage.GetByte());
                    }
                    else
                    {
                        AddMessage(returnMessage.GetString());
                    }

                    // The indexer adds the sender if it was not already in SendUserList, and the
                    // message succeeds once every entry is true. For example, {3:true, 7:false}
                    // stays pending until player 7's ACK arrives.
                    MessageList[_ID].SendUserList[from] = true;

                    bool replaceAll = true;
                    foreach (int _userID in MessageList[_ID].SendUserList.Keys)
                    {
                        if (!MessageList[_ID].SendUserList[_userID])
                        {
                            replaceAll = false;
                        }
                    }

                    if (replaceAll)
                    {
                        MessageList[_ID].DoSuccess();
                    }
                }
            }
        }
        //create と playIDが同じだったら、SYN-ACK対象。
        else if (_receivedMessage.GetInt(MSGstr.CREATE, 0) == playerID && handshakeContent == MSGstr.RE_TO_RECEIVER)
        {
            // This is a SYN-ACK for an ACK this player sent. The ACK's local key is found through
            // msgIDTolocalID and that message is completed, which ends its resends. The early
            // return means nothing is queued in reply.
            doResponse = true;

            if (msgIDTolocalID.ContainsKey(from) && msgIDTolocalID[from].ContainsKey(_ID))
            {
                if (MessageList.ContainsKey(msgIDTolocalID[from][_ID]))
                {
                    MessageList[msgIDTolocalID[from][_ID]].DoSuccess();
                }
            }
            return;
        }


        if (returnMessage != null && !returnMessage.isExistKeyInMsg(MSGstr.FROM))
        {
            returnMessage.socketAddDataList(MSGstr.FROM, playerID);
        }


        //ここに SYNを受信したら、addToListによって、登録する。
        if (addToList && doResponse)
        {
            // Only the SYN branch reaches this point with a reply. The reply is addressed to the
            // SYN's sender and tracked through AddMessage, so it is resent every CheckTimeInterval
            // until the SYN-ACK completes it or it times out.
            returnMessage.socketAddToList(_receivedMessage.GetString(MSGstr.FROM, string.Empty));
            AddMessage(returnMessage);
        }
    }

    public void Send(Message _msg)
    {
        // Uses up a local id like AddMessage does, but does not add the message to MessageList.
        // Only control commands and one-off sends are started, and only when a connection exists.
        _msg.SetID(localID);
        localID++;
        if (_msg.category == SendCategory.CONTROL_COMMAND || _msg.category == SendCategory.SEND_ONCE)
        {
            if (conn != null)
            {
                StartCoroutine("sendOnce", _msg);
            }
        }
    }

    //メッセージを一回送信する。
    IEnumerator sendOnce(Message msg)
    {
        while (true)
        {
            // Polls every timeInterval until connected, then sends once and updates the state; the
            // message is not tracked, so it is never resent or timed out.
            if (conn != null && conn.Connected)
            {
                if (useMessagePack)
                {
                    conn.Send(msg.GetByte());
                    msg.UpdateState();
                }
                else
                {
                    conn.Send(msg.GetString());
                    msg.UpdateState();
                }
                break;
            }
            yield return new WaitForSeconds(timeInterval);
        }
    }

    public void DeleteMessage(int _deleteType)
    {
        Debug.Log("called delete message . type Num === >  " + _deleteType);
        if (MessageList != null)
        {
            List<int> toRemoveKey = new List<int>();
            // Keys are copied first so entries can be removed without changing the dictionary
            // while enumerating it. Messages never given a delete type carry -1, so passing -1
            // removes those.
            List<int> buf = new List<int>(MessageList.Keys);
            foreach (int key in buf)
            {
                if (MessageList.ContainsKey(key) && MessageList[key].DeleteType == _deleteType)
                {
                    toRemoveKey.Add(key);
                }
            }

            foreach (int key in toRemoveKey)
            {
                if (MessageList.ContainsKey(key))
                {
                    MessageList.Remove(key);
                }
            }
        }
    }

    bool isCalledSend = false;
    /// <summary>
    /// チェック用に、ポテンシャルのメッセージをその間隔で送信し続ける。
    /// </summary>
    public void Send()
    {
        // Starts the loop at most once, until ResetSocket clears the flag.
        if (!isCalledSend)
        {
            isCalledSend = true;
            StartCoroutine("DiscreteSend");
        }
    }

    IEnumerator DiscreteSend()
    {
        while (true)
        {
            // Everything queued since the last pass is flushed at once; while disconnected, the
            // queue keeps growing.
            if (conn != null && conn.Connected)
            {
                if (useMessagePack)
                {
                    while (SendMessageListMsg.Count > 0)
                    {
                        conn.Send(SendMessageListMsg.Dequeue());
                    }
                }
                else
                {
                    while (SendMessageList.Count > 0)
                    {
                        conn.Send(SendMessageList.Dequeue());
                    }
                }
            }

            if (MessageList != null)
            {
                // Iterates a snapshot of the keys because entries are removed during the pass,
                // which is why each branch checks ContainsKey again.
                List<int> buf = new List<int>(MessageList.Keys);
                foreach (int key in buf)
                {
                    // The timeout is measured from StartTime, which is reset at enqueue. For
                    // example, a message started at 10.0 with a ClosingTime of 30 gets DoFailure
                    // on the first pass after 40.0. The isFinish check just after then removes it
                    // in the same pass.
                    if (MessageList.ContainsKey(key) && Time.realtimeSinceStartup - MessageList[key].StartTime > MessageList[key].ClosingTime)
                    {
                        MessageList[key].DoFailure();
                    }

                    if (MessageList.ContainsKey(key) && MessageList[key].isFinish)
                    {
                        // Each removal also prunes seen-frame records older than closingTimeOut,
                        // so ids seen long ago are accepted again.
                        receiveMessageList.RemoveAll(s => Time.realtimeSinceStartup - s.ReceivedTime > closingTimeOut);
                        MessageList.Remove(key);
                    }
                    else if (MessageList.ContainsKey(key) && !MessageList[key].isFinish && !MessageList[key].isWaitServerResponse && !MessageList[key].isSendYet)
                    {
                        //最初の送信を除いて。
                        if (Time.realtimeSinceStartup - MessageList[key].AddTime > CheckTimeInterval)
                        {
                            //Response含む処理では、SendMessageListが空になるので、再登録する
                            if (useMessagePack)
                            {
                                AddMessage(MessageList[key].GetByte());
                            }
                            else
                            {
                                AddMessage(MessageList[key].GetString());
                            }
                            // Restamping AddTime spaces the resends by CheckTimeInterval. For
                            // example, with a stamp at 100.0 and an interval of 5, the frame is
                            // queued again on the first pass after 105.0, then restamped.
                            MessageList[key].AddTime = Time.realtimeSinceStartup;
                        }
                    }
                    else if (MessageList.ContainsKey(key) && MessageList[key].isSendYet)
                    {
                        // Messages added without an update get their state here and are queued.
                        // They leave SEND_YET at this point, so this branch queues each of them
                        // once.
                        if (!MessageList[key].IsUpdated)
                        {
                            MessageList[key].UpdateState();
                        }
                        if (useMessagePack)
                        {
                            AddMessage(MessageList[key].GetByte());
                        }
                        else
                        {
                            AddMessage(MessageList[key].GetString());
                        }
                    }
                }
            }

            if (DoRetry)
            {
                // Retry handling requires a connect attempt to have reported back. A dead
                // connection is closed first and Retry runs from the close callback; a connection
                // already destroyed retries directly.
                if (isDone && conn != null && !conn.isAlive)
                {
                    Debug.Log(" conn is not null and isAlive is false");
                    if (!_doingRetry)
                    {
                        Close(() =>
                        {
                            Retry();
                        });
                    }
                }
                else if (isDone && conn == null)
                {
                    Retry();
                }
            }


            yield return new WaitForSeconds(timeInterval);
        }
    }

    void Retry()
    {
        // _doingRetry limits the dead callback to one call per retry cycle; ConnectSuccess or
        // ConnectFailure clear it when their callbacks are set. isRetry tells the next setup to
        // keep the pending messages.
        if (!_doingRetry && connectionDead_callback != null)
        {
            _doingRetry = true;
            isRetry = true;
            connectionDead_callback();
        }
    }

    /// <summary>
    /// チェックされたメッセージの情報を記録する。
    /// </summary>
    class checkMessage
    {
        public int id;
        public int from_userID;
        public string handShakeStr;
        /// <summary>
        /// Arrival time, used to prune old records from receiveMessageList.
        /// </summary>
        public float ReceivedTime;

        public checkMessage(int _id, int _from_userID, string _handshakeStr)
        {
            this.id = _id;
            this.from_userID = _from_userID;
            this.handShakeStr = _handshakeStr;
            this.ReceivedTime = Time.realtimeSinceStartup;
        }
    }
}

/// <summary>
/// RoomのポイントとTransformを比較する関数を置いてやつ
/// </summary>
[System.Serializable]
public class PointTransform
{
    public Vector3 position;
    public Vector3 scale;
    public PointTransform()
    {

    }
}

class Point
{
    /// <summary>
    /// A node in a singly linked chain of transforms, where next is null at the end of the chain.
    /// </summary>
    public PointTransform pointTransform;
    public Point next = null;

    public Point()
    {
    }
}
