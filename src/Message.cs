/*
 * Tracks one outgoing payload through a handshake-based delivery cycle. It wraps a SocketMessage,
 * stamps sender and handshake fields at construction, and records which recipients have
 * acknowledged in SendUserList. SocketSystem assigns its id and calls UpdateState to move it out
 * of SEND_YET. On each pass it reads StartTime and ClosingTime for the timeout, AddTime to space
 * resends, and isFinish to decide removal. Completion goes through DoSuccess or DoFailure: both
 * end in SEND_FINISH and fire the caller's callbacks, and the finished callback fires on the first
 * isFinish read after that.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Message
{
    //Messageの状態を記録する。
    public enum MyState
    {
        SEND_YET,       //送信されていない時。
        SEND_FINISH,    //送信が完了した時。
        CHECKING,       //チェック中の時。
        WAIT_SERVER_RESPONSE, //サーバーのレスポンスを待っている時。
    }

    /// <summary>
    /// Starts at SEND_YET. UpdateState picks the next state from the category, and DoSuccess or
    /// DoFailure set SEND_FINISH; nothing in this class sets SEND_YET again.
    /// </summary>
    MyState state;

    private const string DIRECT = "direct";
    private const string COMMON = "common";

    SendCategory _category;
    SocketMessage _msg;
    /// <summary>
    /// Maps each recipient id to an acknowledged flag. SetUserList fills it with false, and
    /// SocketSystem sets a user's flag to true when that user's ACK arrives.
    /// </summary>
    Dictionary<int, bool> _sendUserList;

    //送信開始時間。
    float StartSendTime = -1;
    /// <summary>
    /// A value of -1 marks a time as unset; the StartTime, AddTime and ClosingTime getters fill in
    /// a value on first read.
    /// </summary>
    float AddSendTime = -1;
    float closingTime = -1;
    /// <summary>
    /// Group tag matched by SocketSystem.DeleteMessage; it stays -1 unless SetDeletType is called.
    /// </summary>
    int _DeleteType = -1; // 自分の好みによってメッセージを消すタイプを追加した。

    // use for retry
    private bool _isUpdated;
    private SOCKET_INDEX_TYPE m_socketType = SOCKET_INDEX_TYPE.NONE;
    public int playerID;
    private string SendMessage;
    private List<int> userList;
    private int id;

    private Action success_callback;
    private Action<List<int>> failure_callback;
    private Action finised_callback;

    public Message(SendCategory __category, Action _success, Action<List<int>> _failure, int playerID, SOCKET_INDEX_TYPE _type = SOCKET_INDEX_TYPE.FOR_MULTI)
    {
        _category = __category;
        success_callback = _success;
        failure_callback = _failure;
        _msg = new SocketMessage();
        _sendUserList = new Dictionary<int, bool>();
        userList = new List<int>();
        state = MyState.SEND_YET;

        StartSendTime = -1;
        // This assignment goes through the AddTime setter, so the first AddTime read after
        // construction stamps the current time.
        AddTime = -1;
        closingTime = -1;
        m_socketType = _type;


        // Only sender-initiated messages start the handshake: they carry re=SYN and name this
        // player as creator. SocketMessage ignores a repeated key, so these values stay for the
        // life of the message.
        if (_category == SendCategory.FROM_SENDER)
        {
            socketAddDataList(MSGstr.IS_CHECK, MSGstr.TO_RECEIVER);
            SetCreater(playerID);
        }

        // Control commands are framed as type common with a ctrl command; every other category is
        // framed as direct with no command.
        if (_category == SendCategory.CONTROL_COMMAND)
        {
            setSokectFormat(COMMON, MultiplayerSystem.Instance.SERVER_CTRL_COMMAND);
        }
        else
        {
            setSokectFormat(DIRECT, string.Empty);
        }
        // The from key is written for every category, after the type has been chosen.
        socketAddDataList(MSGstr.FROM, playerID);

        this.playerID = playerID;
    }

    public MyState State
    {
        get { return state; }
    }
    public SendCategory category
    {
        get { return _category; }
    }

    public SocketMessage Msg
    {
        // Replacing the SocketMessage drops everything the constructor wrote into it, including
        // from and the handshake fields.
        set { _msg = value; }
        get { return _msg; }
    }

    /// <summary>
    /// 送信されたユーザリスト、基本UserIDはkeyになって、送信成功したら、valueがtrueにする。
    /// すべてUserIDのvalueは true だったら、メッセージは送信成功です。
    /// 移動送信、尋ねる受信したばかりです。
    /// </summary>
    public Dictionary<int, bool> SendUserList
    {
        get { return _sendUserList; }
    }

    /// <summary>
    /// すべてのやり取りは終わったか?
    /// </summary>
    public bool isFinish
    {
        get
        {
            // Reading this property has a side effect. The first read in SEND_FINISH invokes the
            // finished callback and clears it, so the callback runs at most once; SocketSystem
            // reads this on every pass before removing the message.
            if (state == MyState.SEND_FINISH)
            {
                Debug.Log(" finish=========== is == >> " + id);
                if (finised_callback != null)
                {
                    finised_callback();
                    finised_callback = null;
                }
                return true;
            }
            else
            { return false; }
        }
    }

    /// <summary>
    /// 送信する直前なのか？
    /// </summary> 
    public bool isSendYet
    {
        get { return State == MyState.SEND_YET; }
    }

    /// <summary>
    /// 中チェックしていますか？
    /// </summary>
    public bool isChecking
    {
        get
        {
            if (state == MyState.CHECKING)
            {
                return true;
            }
            else
            { return false; }
        }
    }

    /// <summary>
    /// サーバのレスポンスを待っているか
    /// </summary>
    public bool isWaitServerResponse
    {
        get
        {
            if (state == MyState.WAIT_SERVER_RESPONSE)
            {
                return true;
            }
            else
            { return false; }
        }
    }

    /// <summary>
    /// 送信した時間は返す。
    /// もしまだ送信していなかったら、今の時間を返す。
    /// </summary>
    public float StartTime
    {
        get
        {
            // A negative value means unset, so the first read without a prior ResetStartTime
            // starts the clock at that moment.
            if (StartSendTime < 0)
            {
                StartSendTime = Time.realtimeSinceStartup;
            }
            return StartSendTime;
        }
    }

    // 送信時間を戻る。
    public float AddTime
    {
        get
        {
            // The set test is > 0, so the -1 from the constructor makes the first read stamp the
            // current time. DiscreteSend then resends only once CheckTimeInterval has passed since
            // that stamp.
            if (AddSendTime > 0)
            {
                return AddSendTime;
            }
            else
            {
                AddSendTime = Time.realtimeSinceStartup;
                return AddSendTime;
            }
        }
        set
        {
            AddSendTime = value;
        }

    }

    /// <summary>
    /// 閉じるまでの時間。
    /// </summary>
    public float ClosingTime
    {
        get
        {
            // The value is computed once and then cached, because every path below leaves a
            // positive value. The timeout comes from per-mode master data for multi, PvP and
            // championship sockets. Other socket types, or a configured value that is zero or
            // negative, fall back to 30 seconds; for example, a PvP setting of 0 becomes 30.
            if (closingTime > 0)
            {
                return closingTime;
            }
            else
            {
                if (m_socketType == SOCKET_INDEX_TYPE.FOR_MULTI)
                {
                    closingTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.TimeOutSec;
                }
                else if (m_socketType == SOCKET_INDEX_TYPE.FOR_PVP)
                {
                    closingTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.TimeOutSec;
                }
                else if (m_socketType == SOCKET_INDEX_TYPE.FOR_CHAMPIONSHIP)
                {
                    closingTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.TimeOutSec;
                }
                else
                {
                    closingTime = 30;
                }

                if (closingTime <= 0)
                {
                    closingTime = 30;
                }

                return closingTime;
            }
        }
    }

    public int DeleteType
    {
        get { return _DeleteType; }
    }

    /// <summary>
    /// 自分の好みによってメッセージを消すタイプを追加した。
    /// </summary>
    /// <param name="_value"></param>
    public void SetDeletType(int _value)
    {
        _DeleteType = _value;
    }

    public bool IsUpdated
    {
        get { return _isUpdated; }
    }

    /// <summary>
    /// SocketMessageにdataを追加する。
    /// </summary>
    public void socketAddDataList(Dictionary<string, object> _data)
    {
        _msg.AddMsg(_data);
    }

    public void socketAddDataList(string _key, object _value)
    {
        // Delegates to SocketMessage, where a key that is already present keeps its old value.
        _msg.AddMsg(_key, _value);
    }

    public void socketAddActivityList(Dictionary<string, object> _data)
    {
        _msg.AddActivity(_data);
    }

    public void socketAddActivityList(string key, object _obj)
    {
        _msg.AddActivity(key, _obj);
    }

    /// <summary>
    /// ユーザIDを追加する。
    /// </summary>
    public void socketAddToList(int userID)
    {
        // Ids go into the to list as strings, and SocketMessage drops any id already listed.
        _msg.AddToList(userID.ToString());
    }
    /// <summary>
    /// ユーザIDを追加する。
    /// </summary>
    public void socketAddToList(string userID)
    {
        _msg.AddToList(userID);
    }

    public void socketAddToList(List<int> _list)
    {
        // A null list is ignored.
        if (_list == null) { return; }

        for (int i = 0; i < _list.Count; i++)
        {
            socketAddToList(_list[i]);
        }
    }

    /// <summary>
    /// Messageを送信する前に、messageのIDをセッティングする必要がある。
    /// それは、AddMessage関数が実行した時にやってあげる。
    /// </summary>
    /// <param name="_id"></param>    
    public void SetID(int _id)
    {
        // The id field changes on every call, but the payload id key is written only by the first
        // call, because SocketMessage keeps the first value for a key. SocketSystem relies on
        // this: an ACK reply first gets the sender's message id, then AddMessage calls SetID again
        // with the local key, and the payload still carries the sender's id.
        id = _id;
        socketAddDataList(MSGstr.ID, id);
    }

    public void SetFinishedCallBack(Action _finish)
    {
        Debug.Log("set finised_callback !!!!!!!!!!!");
        finised_callback = _finish;
    }

    /// <summary>
    /// Messageを送信する前に、creatorをセッティングする必要がある。
    /// </summary>
    public void SetCreater(int _playerID)
    {
        // Receivers compare create with their own player id to decide whether an ACK or SYN-ACK is
        // meant for them.
        socketAddDataList(MSGstr.CREATE, _playerID);
    }

    /// <summary>
    /// サーバから、メッセージをチェックしてくることを待つ時間です。
    /// </summary>
    public void ResetStartTime()
    {
        // SocketSystem calls this at enqueue, so the timeout measured through StartTime counts
        // from that point.
        StartSendTime = Time.realtimeSinceStartup;
    }

    public void setSokectFormat(string type, string command)
    {
        _msg.SetType(type);
        // The command is attached only for type common with a non-empty command. SetType keeps the
        // first type, so calling this again does not change the frame type.
        if (type == COMMON && command.Length > 0)
        {
            _msg.SetCommand("ctrl", command);
        }
    }

    /// <summary>
    /// サーバのレスポンスによって、待つ状態になる。
    /// </summary>
    public void changeStateWaitServer()
    {
        state = MyState.WAIT_SERVER_RESPONSE;
    }

    public byte[] GetByte()
    {
        // Each call merges the to, msg and activity sections into the root before packing, so
        // additions made since the last call are included.
        return _msg.GetByte();
    }

    public string GetString()
    {
        return _msg.GetJsonString();
    }

    /// <summary>
    /// 送信するユーザを追加する。
    /// </summary>
    /// <param id="userIDList">ユーザのIDリスト。</param>
    public void SetUserList(List<int> userIDList)
    {
        // Dictionary.Add throws if an id repeats within the list or was already added by an
        // earlier call.
        for (int i = 0; i < userIDList.Count; i++)
        {
            SendUserList.Add(userIDList[i], false);
            userList.Add(userIDList[i]);
        }
    }

    /// <summary>
    /// keyに該当するOBJが存在するか。
    /// </summary>
    /// <param name="_key"></param>
    public bool isExistKeyInMsg(string _key)
    {
        return _msg.isExistKeyInMsg(_key);
    }

    /// <summary>
    /// _keyによって、そのキーで保存しているものを除く
    /// </summary>
    /// <param name="_key"></param>
    public void removeMsgByKey(string _key)
    {
        // Removing a key is the only way to change a payload value, because adding an existing key
        // is ignored.
        _msg.removeMsgByKey(_key);
    }

    /// <summary>
    /// メッセージ内のタイプによって、状態をアップデートする。
    /// </summary>
    public void UpdateState()
    {
        // Sender-side and receiver-side handshake messages go to CHECKING, so SocketSystem keeps
        // resending them until they are acknowledged. Control commands wait for the server. Any
        // other category finishes at once and is dropped in SocketSystem's next sweep.
        if (category == SendCategory.FROM_RECEIVER || category == SendCategory.FROM_SENDER)
        {
            state = MyState.CHECKING;
        }
        else if (category == SendCategory.CONTROL_COMMAND)
        {
            state = MyState.WAIT_SERVER_RESPONSE;
        }
        else
        {
            state = MyState.SEND_FINISH;
        }

        // DiscreteSend checks this flag before calling UpdateState on a message still in SEND_YET.
        _isUpdated = true;
    }

    public void DoSuccess()
    {
        // Success and failure both end in SEND_FINISH, so either way the message is removed in
        // SocketSystem's next sweep.
        state = MyState.SEND_FINISH;
        if (success_callback != null)
        {
            success_callback();
        }
    }

    public void DoFailure()
    {
        Debug.Log("message ID : " + id + " send failure");
        state = MyState.SEND_FINISH;
        // The failure callback receives every recipient still marked false, and an empty list when
        // no recipients were set. For example, {3:true, 7:false} passes [7].
        List<int> failureUserList = new List<int>();
        if (SendUserList != null && SendUserList.Count > 0)
        {
            foreach (int _userID in SendUserList.Keys)
            {
                if (!SendUserList[_userID])
                {
                    failureUserList.Add(_userID);
                }
            }
        }

        if (failure_callback != null)
        {
            failure_callback(failureUserList);
        }
    }
}
