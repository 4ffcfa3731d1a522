/*
 * Wraps the NpCloud socket connection and the NpChat room API in one Unity component that keeps a
 * connection state machine, one room id per room type and a message queue per room id. Connect
 * fetches a server domain over HTTP in PortRequest when none is cached, and Update then drives
 * Status from INIT_CONNECT to CONNECT_WAIT. The library callbacks OnConnect, OnDisconnect and
 * OnException move Status to CONNECT, ONLINE or DIS_CONNECT, and from DIS_CONNECT Update
 * reconnects and rejoins every stored room. Create, join, leave and send requests go to NpChat and
 * are finished in OnJoinRoom, OnLeaveRoom and OnMessage, which update m_rooms, ChatLogs and
 * LatestMsgIdList and run one-shot callbacks. m_roomType carries the type of the pending create,
 * join or leave from request to response, so only one such operation is tracked at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Neptune.Cloud;
using Neptune.Vrmp;
using Neptune.Common.Log;
using Neptune.Common.Exception;

//------------------------------------------------------------------------------
// チャットシステム 呼び出し用
//------------------------------------------------------------------------------
public class ChatSystem : MonoBehaviour , INpCloud, INpDebugLog, INpChat {
	/// <summary>
	/// The byte value doubles as the room type sent to the server and as the room name in
	/// CreateRoomSub, so MULTI creates a room named "3". OnJoinRoom casts the server's RoomType
	/// back through this enum.
	/// </summary>
	public  enum ROOM_TYPE : byte
	{
		/// <summary>
		/// Used as the reset value of m_roomType when no operation is pending.
		/// </summary>
		UNDEFIND	= 0,
		GUILD  		= 2,
		MULTI		= 3,
		EVENT		= 6,
	}
	
	// 通信状況
	public enum STATUS
	{
		/// <summary>
		/// The declaration order is relied on. Checks such as Status &gt;= STATUS.CONNECT treat
		/// every value from CONNECT (4) through ONLINE (10) as connected, and that range includes
		/// DIS_CONNECT_WAIT and DIS_CONNECT, so reordering these members changes which states those
		/// checks accept.
		/// </summary>
		OFF_LINE = 0,

		//初期化
		GET_PORTNO	,	// ポート番号取得中
		/// <summary>
		/// Update turns this state into an mCloud.Connect call on the next frame.
		/// </summary>
		INIT_CONNECT,	// リトライ用仮
		CONNECT_WAIT,	// ソケット接続中(確立中)
		/// <summary>
		/// RoomJoinSub waits for this state or ONLINE before it sends a join.
		/// </summary>
		CONNECT		,	// ソケット接続
		ROOMJOIN	,	// ルーム参加
		ROOMJOIN_WAIT,	// ルーム参加処理中
		/// <summary>
		/// CreateRoom refuses new requests while in this state.
		/// </summary>
		ROOM_CREATE_WAIT,	// ルーム作成中

		/// <summary>
		/// Set by Disconnect. It counts as &gt;= CONNECT, so a following OnDisconnect still moves
		/// Status to DIS_CONNECT.
		/// </summary>
		DIS_CONNECT_WAIT,	// ソケット切断中
		/// <summary>
		/// Update waits TCP_RECONNECT_SEC in this state and then calls Connect again.
		/// </summary>
		DIS_CONNECT,	// ソケット切断
		/// <summary>
		/// Set by OnJoinRoom, by RequestException after a failed join, and by RoomRecConect when no
		/// room id is given.
		/// </summary>
		ONLINE,			// ルーム参加確定
	}
	
	/// <summary>
	/// PortRequest retries an empty reply while m_initRetryCount is below this, which allows five
	/// retries and six requests in all before chat is switched off. The counter is reset only in
	/// Init.
	/// </summary>
	private const int m_retryLimit = 5;

	//メッセージデータ用キー
	private const string KEY_EMOTION		= "em";
	/// <summary>
	/// These option keys are written by SendChat and read back by CreateChatLogData, so both sides
	/// must use the same strings.
	/// </summary>
	private const string KEY_LEADER_MONSTER	= "lId";
	private const string KEY_LEADER_SKIN	= "lSk";
	private const string KEY_NICK_NAME		= "nm";
	private const string KEY_TYPE			= "ty";
	/// <summary>
	/// Only read, in CreateChatLogData. SendChat never writes it.
	/// </summary>
	private const string BTN_TYPE			= "btn";

	// エラーコード　クエルから定義
	private const int SOCKET_ER_HOST_NOT_FOUND			= 11001;	// ソケットエラー		指定されたホストが不明です
	/// <summary>
	/// The values in this group are compared with NpException.ErrorCode in OnDisconnect.
	/// </summary>
	private const int SOCKET_ER_SHUT_DOWN				= 10058;	// ソケットエラー		エンドポイントが閉じられた後でSendまたはReceiveメソッドの呼び出し,ローカルシステムがシャットダウン
	/// <summary>
	/// When this code arrives, OnDisconnect clears the cached domain so that the next Connect
	/// requests it again.
	/// </summary>
	private const int SOCKET_ER_PORT_NOT_FOUND			= 10061;	// ポート番号エラー		戻しの拒否で対象のコンピューターが積極的に拒否したため、接続できません
	
	// vrmpサーバー
	private const string VRMP_ER_INVALID_ROOM_TYPE					= "20";	// ルームタイプエラー（存在しないルームタイプを作成した場合）
	/// <summary>
	/// The values in this group are compared with the "result" string of the response body in
	/// RequestException.
	/// </summary>
	private const string VRMP_ER_INVALID_REQUEST_PARAMETER			= "30";	// リクエストパラメータ不正（指定したパラメータ入っていない場合）
	private const string VRMP_ER_ROOM_MEMBER_NOT_FOUND				= "40";	// ルームメンバーがみつからない
	private const string VRMP_ER_ROOM_NOT_FOUND						= "50";	// ルームが見つからない
	private const string VRMP_ER_ROOM_JOIN_FAILD					= "60";	// ルーム参加失敗		

	//変数
	private  int m_userId				= 0;
	/// <summary>
	/// Created in Init. Update pumps it every frame, and it carries connect, disconnect, suspend
	/// and user search.
	/// </summary>
	private NpCloud mCloud;
	/// <summary>
	/// Sends every room request. Its replies come back through the INpChat callbacks on this
	/// object.
	/// </summary>
	private NpChat	mChat;

	/// <summary>
	/// Set when a create, join or leave is sent and reset to UNDEFIND when it completes or
	/// RequestException reports an error. OnLeaveRoom uses it to decide which local room entry to
	/// drop.
	/// </summary>
	private ROOM_TYPE	m_roomType		= ROOM_TYPE.UNDEFIND;			// 直前にルームを作成　又はJoinしたタイプ
	/// <summary>
	/// One-shot callback for the pending CreateRoom. OnJoinRoom prefers it over ChatCbList and
	/// clears it after the call.
	/// </summary>
	private System.Action<string> CreateRoomCb {get; set;}
	/// <summary>
	/// Stored by Connect and never cleared, so every later OnConnect that does not find Status
	/// ONLINE runs it again, including the rejoin lambda Update passes in.
	/// </summary>
	private System.Action n_connectCb			= null;				// コネクト成功時のコールバック
	/// <summary>
	/// Holds one pending FindActiveUser callback. A second call before the reply replaces the
	/// first.
	/// </summary>
	private System.Action<List<int>> FindCb		{get; set;}
	/// <summary>
	/// Shared by RoomLeaveAction and RoomDelete. OnLeaveRoom runs it once and then nulls it.
	/// </summary>
	private System.Action m_leaveRoomCb			= null;				// ルーム脱退完了時のコールバック

	/// <summary>
	/// Keyed by room id. OnJoinRoom or OnMessage runs the entry once and sets it to null, so it
	/// fires after the join or after the first message batch for that room, whichever comes first.
	/// </summary>
	private Dictionary<string, System.Action<string>> ChatCbList;									// ルームjoinのコールバック

	/// <summary>
	/// Read by callers to gate their own calls, and changed only from this class.
	/// </summary>
	public STATUS Status {get; private set;}						 // 通信状態

	/// <summary>
	/// One room id per room type, so joining or creating another room of the same type overwrites
	/// the earlier id.
	/// </summary>
	private Dictionary<ROOM_TYPE, string> m_rooms				= new Dictionary<ROOM_TYPE, string>();
	/// <summary>
	/// Grows with every accepted message. ClearLogList empties a queue but keeps its key.
	/// </summary>
	public Dictionary<string, Queue<ChatLogData>> ChatLogs  {get; private set;}	// ルームごとのチャットログ
	/// <summary>
	/// Keeps the largest TimeMilliseconds seen per room; see UpdateMessageId.
	/// </summary>
	public Dictionary<string, long> LatestMsgIdList {get; private set;}			// ルームごとの最後にもらったメッセージ（メモ）
	/// <summary>
	/// Sent with the next create or join and then set to null, so each message goes out once.
	/// </summary>
	public string JoinMessage {get;set;}							// ルーム参加時システムログメッセージ
	public string LeaveMessage {get;set;}							// ルーム脱退時システムログメッセージ

	/// <summary>
	/// Set from the history flag in RoomJoinAction and consumed in OnJoinRoom, which requests the
	/// log once and resets it.
	/// </summary>
	private bool m_logHistory			= false;					// ルーム参加時のログ取得判定
	/// <summary>
	/// Compared with UIUtil.UtcNowTime against TCP_RECONNECT_SEC in Update, both for the connect
	/// timeout and for the delay between reconnect attempts.
	/// </summary>
	private int m_reConnectTime;									// 再接続処理に入った時間
	/// <summary>
	/// When set, OnMessage drops the next message whose IsMsgLog is false, and only that one, then
	/// clears the flag.
	/// </summary>
	private bool m_skipJoinRes			 = false;					// 参加完了時のペイロード無しをすり抜かせるか
	/// <summary>
	/// Null means Connect must run PortRequest first. Once a domain is cached, reconnects reuse it
	/// until OnDisconnect clears it.
	/// </summary>
	private string m_tcpDomain			 = null;					// chatサーバーのドメイン

	private int m_initRetryCount		 = 0;						// ポート取得失敗時のリトライカウンタ

	/// <summary>
	/// Set by OnDisconnect on error code 702 and cleared by OnConnect. While it is set, OnException
	/// does not switch to DIS_CONNECT on code 800.
	/// </summary>
	private bool m_npRecconect			 = false;					// socketライブラリ再接続判定

	//------------------------------------------------------------------------------
	// 初期処理
	//------------------------------------------------------------------------------
	void Awake()
	{
		// Runs before any other component's Start, so ChatManager's Settings must already exist
		// when this component wakes.
		Init();
	}

	// 初期化
	private void Init() {

		this.mCloud = new NpCloud(this, null);
		// PingIntervalTime is set before any Connect call.
		this.mCloud.PingIntervalTime = Singleton<ChatManager>.Instance.Settings.TCP_PINGPONG;
		this.mChat = new NpChat(this);
		
		// Replaces the collections that the field initializers created, which leaves each one
		// empty.
		this.m_rooms		 = new Dictionary<ROOM_TYPE, string>();
		ChatLogs 			 = new Dictionary<string, Queue<ChatLogData>>();
		ChatCbList			 = new Dictionary<string, System.Action<string>>();
		LatestMsgIdList		 = new Dictionary<string, long>();
		// Stamping the time here means the first DIS_CONNECT wait is measured from startup.
		m_reConnectTime		 = UIUtil.UtcNowTime;
		m_skipJoinRes		 = false;
		m_tcpDomain			 = null;
		m_initRetryCount	 = 0;
	}

	//------------------------------------------------------------------------------
	// chatメッセージキューに追加
	//------------------------------------------------------------------------------
	private void AddLogQueue(string _roomId, ChatLogData _log) {
		// Creates the queue lazily the first time a message arrives for a room.
		if (!ChatLogs.ContainsKey(_roomId)) {
			ChatLogs[_roomId] = new Queue<ChatLogData>();
		}
		ChatLogs[_roomId].Enqueue(_log);
	}

	//------------------------------------------------------------------------------
	// 指定したタイプのログリストを取得
	//------------------------------------------------------------------------------
	public Queue<ChatLogData> GetChatLogList(ROOM_TYPE roomType) {
		// Returns the live queue and not a copy, so callers see later messages and the effect of
		// ClearLogList. The result is null when the type has no room yet or the room has received
		// nothing.
		if (m_rooms.ContainsKey(roomType) && ChatLogs.ContainsKey(m_rooms[roomType])) {
			return ChatLogs[m_rooms[roomType]];
		}
		return null;
	}
	
	//------------------------------------------------------------------------------
	// ルーム毎のログリストを空にする
	//------------------------------------------------------------------------------
	public void ClearLogList(ROOM_TYPE roomType) {
		if (m_rooms.ContainsKey(roomType) && ChatLogs.ContainsKey(m_rooms[roomType])) {
			ChatLogs[m_rooms[roomType]].Clear();
		}
	}

	//------------------------------------------------------------------------------
	// 参加済みルーム判定
	//------------------------------------------------------------------------------
	private bool IsJoinRoom(string roomId)
	{
		if(m_rooms == null){return false;}

		// Linear search over the stored ids. There are at most four room types, so the loop is
		// short.
		foreach(ROOM_TYPE type in m_rooms.Keys)
		{
			if(string.Equals(roomId, m_rooms[type]))
			{
				return true;
			}
		}

		return false;
	}

	//------------------------------------------------------------------------------
	// ルーム情報を追加する
	//------------------------------------------------------------------------------
	public void SetRoomId(ROOM_TYPE roomType, string _roomId) {
		// Null or empty ids are ignored, so this method can never clear a room entry.
		if(string.IsNullOrEmpty(_roomId)){return;}

		// Overwrites any earlier id for the type. RoomJoin needs this for GUILD, because it never
		// creates a guild room.
		m_rooms[roomType] = _roomId;
	}
	
	//------------------------------------------------------------------------------
	// 指定したタイプのルーム情報を取得
	//------------------------------------------------------------------------------
	public string GetRoomId(ROOM_TYPE roomType) {
		if (m_rooms.ContainsKey(roomType)) {
			return m_rooms[roomType];
		}
		return null;
	}
	
	//------------------------------------------------------------------------------
	// ルーム情報を削除
	//------------------------------------------------------------------------------
	private bool DeleteRoom(string roomId) {
		// Returns false when the id is empty or not stored, and callers use that to decide whether
		// to reset m_roomType.
		if(string.IsNullOrEmpty(roomId)){return false;}

		foreach(var pairs in m_rooms){
			if(roomId.Equals(pairs.Value)){
				// Only the first matching entry is removed. The method returns at once because
				// continuing a foreach over a dictionary that has just been modified would throw.
				m_rooms.Remove(pairs.Key);
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------------------
	// ポート番号リクエスト
	//------------------------------------------------------------------------------
	private IEnumerator PortRequest() {
		float		progress	 = 0;
		float		elapsedTime	 = 0;
		float		timeout		 = 20; //timeout  : 20秒
		bool		timeOver	 = false;
		
		// The user id is formatted into TCP_PORT_API. The reply body is the chat server domain.
		var www = new WWW(UIUtil.Format(ChatSettings.TCP_PORT_API, m_userId));
		
		while( !www.isDone ) {
			// 現在の進捗具合
			// 何らかの変化があったら
			if( !Mathf.Approximately( progress, www.progress)) {
				// 経過時間をリセットして
				elapsedTime = 0;
				// 現在の進捗具合を取っておく
				progress = www.progress;
			}
			// 変化が起きていなかったら
			else {
				// 経過時間を加算する
				elapsedTime += Time.deltaTime;
			}
			
			//遅い、または動かない 規定時間(タイムアウト時間)を越えたので
			if( elapsedTime >= timeout ) {
				timeOver = true;
				Debug.LogWarning("time out");
				break;
			}
			yield return null;
		}

		// A transport error or a timeout ends in OFF_LINE with no retry. Only an empty reply body
		// is retried, in the branch below.
		if( www.error != null || timeOver) {
			DebugEx.Assert(!timeOver, "time over !!");
			DebugEx.LogRed("ERROR IN TEXT " + www.error);
			Status = STATUS.OFF_LINE;
		} else {
			try {
				if(!string.IsNullOrEmpty(www.text)) {
					m_tcpDomain		= www.text;
					// Update picks up INIT_CONNECT on the next frame and opens the socket with
					// this domain.
					Status = STATUS.INIT_CONNECT;
				} else {
					if(m_initRetryCount >= m_retryLimit) {

						// After the retry limit, all three chat kinds are switched off in the
						// shared settings and not only this connection.
						Singleton<ChatManager>.Instance.Settings.GuildChatOn	= false;
						Singleton<ChatManager>.Instance.Settings.EventChatOn	= false;
						Singleton<ChatManager>.Instance.Settings.MultiChatOn	= false;

						Status = STATUS.OFF_LINE;
					} else {
						m_initRetryCount++;
						// Each retry is a new coroutine, started after the previous one has
						// finished its checks.
						StartCoroutine(PortRequest());
					}
				}
			} catch (Exception e) {
				DebugEx.LogRed("Exception :: "+e.ToString());
				Status = STATUS.OFF_LINE;
			}
		}
	}
	
	//------------------------------------------------------------------------------
	// フレーム毎
	//------------------------------------------------------------------------------
	void Update() {
		// The library is pumped every frame and before the state switch, so callbacks raised
		// during this pump can change Status before it is read below.
		mCloud.Update();

		switch (this.Status) {

		case STATUS.INIT_CONNECT:	//初期接続
			// Reached, for example, after a port-not-found disconnect cleared the domain. The
			// state falls back to OFF_LINE, and the next Connect then requests a new domain.
			if(string.IsNullOrEmpty(m_tcpDomain)) {
				Status = STATUS.OFF_LINE;
				return;
			}

			var custom = new Dictionary<string, object>();
			// The app version is sent as a custom connect header.
			custom["X-AppVer"] = NpDeviceInfoController.GetAppVersion();
			mCloud.Connect(UIUtil.Format(ChatSettings.TCP_URL_PRM, m_tcpDomain), (uint)m_userId, custom);
			// Starts the CONNECT_WAIT timeout clock.
			m_reConnectTime		 = UIUtil.UtcNowTime;
			Status = STATUS.CONNECT_WAIT;

			break;
			
		case STATUS.DIS_CONNECT:	//再接続処理
			// One attempt per TCP_RECONNECT_SEC interval. The timestamp is updated before Connect
			// so that a failing attempt is not repeated every frame.
			if(UIUtil.UtcNowTime - m_reConnectTime > Singleton<ChatManager>.Instance.Settings.TCP_RECONNECT_SEC) {
				m_reConnectTime		 = UIUtil.UtcNowTime;
				// libs　に再接続コードが入るので、ESTABLISHCOMPLETEDが来たらルームジョインを再開する
				this.Connect(m_userId, () => {
					foreach(var pair in m_rooms){
						if(pair.Key == ROOM_TYPE.UNDEFIND) {continue;}
						RoomRecConect(GetRoomId(pair.Key));
					}
				});
			}
			break;

		case STATUS.CONNECT_WAIT:	// 接続確立中
			// If OnConnect does not arrive within TCP_RECONNECT_SEC of the connect call, the state
			// switches to DIS_CONNECT, and the reconnect branch waits one more interval before its
			// next attempt.
			if(UIUtil.UtcNowTime - m_reConnectTime > Singleton<ChatManager>.Instance.Settings.TCP_RECONNECT_SEC) {
				this.Status = STATUS.DIS_CONNECT;
			}
			break;
		}

	}

	//------------------------------------------------------------------------------
	// アプリケーション終了時
	//------------------------------------------------------------------------------
	public void OnApplicationQuit() {

		// Covers every state from CONNECT upward. Only the MULTI room is left before the socket is
		// closed.
		if (this.Status >= STATUS.CONNECT) {
			DebugEx.LogLime("OnApplicationQuit");
			RoomLeaveAction(ROOM_TYPE.MULTI,	m_userId);
			mCloud.Disconnect();
		}
	}

	//------------------------------------------------------------------------------
	// 接続 外部公開
	//------------------------------------------------------------------------------
	public void Connect(int userId, System.Action callBack) {
		// The callback is stored before the state check, so it replaces any earlier one even when
		// this call returns early.
		this.n_connectCb = callBack;

		// Any state other than OFF_LINE or DIS_CONNECT counts as already connected or connecting,
		// and the callback runs at once with no new connection.
		if (this.Status != STATUS.OFF_LINE && this.Status != STATUS.DIS_CONNECT) {
			DebugEx.LogLime("not off line");
			n_connectCb();
			return;
		}
		
		// Also used as the uint user id for connect, leave and room list requests.
		this.m_userId = userId;

		if(string.IsNullOrEmpty(m_tcpDomain)) {
			// Update does nothing in GET_PORTNO. PortRequest moves the state on to INIT_CONNECT or
			// OFF_LINE.
			this.Status = STATUS.GET_PORTNO;
			StartCoroutine(PortRequest());
		} else {
			this.Status = STATUS.INIT_CONNECT;
		}
	}

	//------------------------------------------------------------------------------
	// 接続 コールバック
	//------------------------------------------------------------------------------
	public void OnConnect() {
		DebugEx.LogLime("chat connect: OnConnect");
		// A completed connect ends the 702 window, so code 800 errors move the state to
		// DIS_CONNECT again.
		m_npRecconect = false;

		if (Status == STATUS.ONLINE) {
			// A connect event while already ONLINE is treated as a break in the session.
			// DIS_CONNECT sends Update into its reconnect branch, which rejoins the stored rooms
			// after the delay.
			Status = STATUS.DIS_CONNECT;
		} else {
			Status = STATUS.CONNECT;
			// 最初のコネクトの時コールバックを呼ぶため
			if (n_connectCb != null) {
				n_connectCb();
			}
		}
	}
	
	//------------------------------------------------------------------------------
	// 接続解除 外部公開
	//------------------------------------------------------------------------------
	public void Disconnect() {
		// Status is set before the call, so an OnDisconnect raised inside mCloud.Disconnect sees
		// DIS_CONNECT_WAIT and moves it to DIS_CONNECT. From there Update reconnects after
		// TCP_RECONNECT_SEC.
		this.Status = STATUS.DIS_CONNECT_WAIT;
		mCloud.Disconnect();
	}

	//------------------------------------------------------------------------------
	// 接続解除 コールバック
	//------------------------------------------------------------------------------
	public void OnDisconnect(NpException exception) {

		// Code 702 leaves Status untouched and only sets m_npRecconect, which OnException checks
		// for code 800.
		if(exception != null && exception.ErrorCode == 702) {
			m_npRecconect = true;
			Debug.LogWarning("sharding disconnect...");
			return;
		}

		// States below CONNECT, such as CONNECT_WAIT, are left alone; the CONNECT_WAIT timeout in
		// Update handles them.
		if (Status >= STATUS.CONNECT)
		{
			Status = STATUS.DIS_CONNECT;
		}
		// A null exception still triggers the state change above, but nothing is logged.
		if (exception == null) {return;}

		switch(exception.ErrorCode) {
		
		case SOCKET_ER_SHUT_DOWN:
			Debug.LogWarning("socket down...");
		break;
		
		case SOCKET_ER_HOST_NOT_FOUND:
			Debug.LogWarning("ERROR CODE:11001 HOST_NOT_FOUND");
		break;
		
		case SOCKET_ER_PORT_NOT_FOUND:
			Debug.LogWarning("port not found...");
			// Clearing the domain makes the next Connect run PortRequest again instead of reusing
			// this server.
			m_tcpDomain = null;
		break;
						
		case 722:						// Keep Aliveの返信がなかった
			Debug.LogWarning("login timeout...");
			m_tcpDomain = null;
			break;

		case 0:							// disconnectを明示的に呼んだ
			Debug.LogWarning("application disconnect...");
		break;
		
		default:						// ログ出力のみ
			string message = "OnDisconnect: "+exception.Message;
			// SendLocalSystemMessage has an empty body, so only the Debug.LogError below produces
			// output.
			SendLocalSystemMessage(message + ",  code:"+exception.ErrorCode.ToString());
			if( exception.StackTrace != null ) {
				Debug.LogError(
					"code: "+exception.ErrorCode +
					"   message: "+exception.Message +
					"  trace:"+exception.ExceptionStackTrace
				);
			}
		break;
		}
	}

	//------------------------------------------------------------------------------
	// ルーム作成 外部公開
	//------------------------------------------------------------------------------
	public void CreateRoom(ROOM_TYPE roomType, System.Action<string> cb, System.Action<string> faild)
	{
		// Requests in OFF_LINE, DIS_CONNECT_WAIT or ROOM_CREATE_WAIT are rejected with
		// faild(null). faild is not stored, so later server errors reach RequestException but
		// never this callback.
		if (this.Status == STATUS.OFF_LINE || this.Status == STATUS.DIS_CONNECT_WAIT) {
			if( faild != null ) faild(null);
			return;
		}
		if( this.Status == STATUS.ROOM_CREATE_WAIT ) {
			if( faild != null ) faild(null);
			return;
		}

		// StartCoroutine runs the body up to its first yield at once, so the create request is
		// sent before this method returns.
		StartCoroutine(CreateRoomSub(roomType, cb, faild));
	}

	private IEnumerator CreateRoomSub(ROOM_TYPE roomType, System.Action<string> cb, System.Action<string> faild)
	{
		// Status, CreateRoomCb and m_roomType are set before the request, so OnJoinRoom can match
		// the reply to this call.
		this.Status = STATUS.ROOM_CREATE_WAIT;
		this.CreateRoomCb	 = cb;
		m_roomType			 = roomType;
		if (string.IsNullOrEmpty(this.JoinMessage))
		{
			this.JoinMessage = null;
		}

		var option = new Dictionary<string, object>();
		option [KEY_TYPE]	 = (int)ChatLogData.LogType.SYSTEM;
		// The room name is the type's byte value as a string, so a MULTI room is named "3".
		mChat.CreateRoom(((byte)roomType).ToString(), (byte)roomType,  this.JoinMessage, option);
		this.JoinMessage	 = null;

		yield break;
	}

	//------------------------------------------------------------------------------
	// ルームjoin 外部公開
	//------------------------------------------------------------------------------
	public void RoomJoin(ROOM_TYPE roomType, bool history, System.Action<string> cb = null, System.Action<string> faild = null)
	{
		// Returns at once. The join happens once Status reaches CONNECT or ONLINE.
		StartCoroutine (RoomJoinSub(roomType, history, cb, faild));
	}

	/// <summary>
	/// If Status falls to OFF_LINE while waiting, the coroutine ends without calling cb or faild.
	/// </summary>
	private IEnumerator RoomJoinSub(ROOM_TYPE roomType, bool history, System.Action<string> cb = null, System.Action<string> faild = null)
	{
		// ルームjoinできる状態になるまでまて
		while (this.Status != STATUS.CONNECT && this.Status != STATUS.ONLINE) {
			if (this.Status == STATUS.OFF_LINE) {
				yield break;
			}
			yield return null;
		}
		// Marks the join as in progress. OnJoinRoom or RequestException moves the state on to
		// ONLINE.
		this.Status = STATUS.ROOMJOIN_WAIT;

		switch(roomType){

		// ギルドの場合
		case ROOM_TYPE.GUILD:
			// A guild room is never created here. Its id must come from SetRoomId, and without it
			// the state returns to ONLINE with no callback.
			if (m_rooms.ContainsKey(roomType)) {
				m_roomType					 = roomType;
				// The callback is keyed by the room id, so a second join to the same room replaces
				// the first callback.
				this.ChatCbList[m_rooms[roomType]] = cb;
				RoomJoinAction(m_rooms[roomType], history);
			} else {
				DebugEx.LogRed("ギルドルームIDが未設定");
				this.Status = STATUS.ONLINE;
			}
			break;
			
		// 自動マッチの場合
		case ROOM_TYPE.MULTI:
		case ROOM_TYPE.EVENT:
			if (m_rooms.ContainsKey(roomType)) {
				this.m_roomType		 = roomType;
				this.ChatCbList[m_rooms[roomType]] = cb;
				RoomJoinAction(m_rooms[roomType], history);
			} else {
				// Status is now ROOMJOIN_WAIT, which CreateRoom does not reject, so a missing
				// MULTI or EVENT room is created on demand and cb becomes CreateRoomCb.
				CreateRoom(roomType , cb, faild);
			}
			break;

		default:
			Debug.LogError("type error");
			break;

		}
		yield break;
	}

	//------------------------------------------------------------------------------
	// ルームリスト取得 レスポンスは　cbに受け取る、次回使用不明
	//------------------------------------------------------------------------------
	public void GetRoomList()
	{
		NpChatGetRoomListData data;
		data = new NpChatGetRoomListData();
		// Requests the first page of five entries.
		data.limit		 = 5;
		data.page		 = 1;
		data.RoomListType = 1;
		data.UserId		 = (uint)m_userId;
		
		mChat.GetRoomList(data);
	}

	//------------------------------------------------------------------------------
	// ルームリスト取得 コールバック  検覧用
	//------------------------------------------------------------------------------
	public void OnGetRoomList(List<NpChatRoomData> datas)
	{
		// The reply is only collected into a string and nothing else is done with it.
		string str = string.Empty;
		for(int i=0; i< datas.Count; i++){
			str += datas[i].RoomId +"\n";
		}
	}

	//------------------------------------------------------------------------------
	// ルームjoin アクション
	//------------------------------------------------------------------------------
	private void RoomJoinAction(string roomId, bool history)
	{
		// Kept in a field because OnJoinRoom, and not this method, requests the log.
		this.m_logHistory = history;

		StartCoroutine(RoomJoinSub(roomId));
	}

	private IEnumerator RoomJoinSub(string roomId) {
		//チャットログを取得する場合は、すりぬける
		if (m_logHistory && !string.IsNullOrEmpty(this.JoinMessage)) {
			m_skipJoinRes		 = true;
		}
		
		var option = new Dictionary<string, object>();
		option [KEY_TYPE]	 = (int)ChatLogData.LogType.SYSTEM;
		mChat.JoinRoom(roomId , this.JoinMessage, option);
		// The join message is sent once and then cleared.
		this.JoinMessage	 = null;

		yield break;
	}
	
	//------------------------------------------------------------------------------
	// 再 ルームjoin アクション
	//------------------------------------------------------------------------------
	private void RoomRecConect(string roomId) {
		// A missing id just returns the state to ONLINE. With several stored rooms, each call
		// overwrites Status, so the last room handled decides the state.
		if(string.IsNullOrEmpty(roomId)) {
			this.Status = STATUS.ONLINE;
			return;
		} else {
			this.Status = STATUS.ROOMJOIN_WAIT;
		}

		StartCoroutine(RoomRecConectSub(roomId));
	}

	//------------------------------------------------------------
	//ルーム再 join
	IEnumerator RoomRecConectSub(string roomId) 
	{
		var option = new Dictionary<string, object>();
		option [KEY_TYPE]	 = (int)ChatLogData.LogType.SYSTEM;
		// Unlike a normal join, JoinMessage is not cleared here, so the same text is sent with
		// every rejoin until a join or create clears it.
		mChat.RecconectRoom(roomId, this.JoinMessage, option);

		yield break;
	}

	//------------------------------------------------------------------------------
	// ルームjoin コールバック
	//------------------------------------------------------------------------------
	public void OnJoinRoom(NpChatJoinData response)
	{
		try {
			// Status becomes ONLINE before any check, so even an ignored guild reply ends the join
			// wait.
			this.Status = STATUS.ONLINE;
			ROOM_TYPE type = (ROOM_TYPE)((byte)response.RoomType);
			
			//ギルドの場合は古いほうが入ってしまわないようにスルーする（直接呼んで入るとスルーはないが）
			if(type == ROOM_TYPE.GUILD && !string.IsNullOrEmpty(GetRoomId(type)) && !GetRoomId(type).Equals(response.RoomId)) {
				DebugEx.LogLime("スルー:"+response.RoomId);
				return;
			}

			// The server reply, not the requested id, decides the stored id for the type.
			m_rooms[type] = response.RoomId;
			if (this.m_logHistory) {
				this.m_logHistory = false;
				// Requested only for the first join after RoomJoinAction set the flag. The flag is
				// reset first, so the request is sent once.
				GetChatLog(type , response.RoomId);
			}

			//ギルドはトップに新規参加の場合呼ばれるので黙らせる
			if(m_rooms.ContainsKey(ROOM_TYPE.GUILD) && m_rooms[ROOM_TYPE.GUILD].Equals(response.RoomId) && response.IsNewMember > 0) {
				Singleton<ChatManager>.Instance.ReloadGuildTop(false);
			}

			m_roomType	 = ROOM_TYPE.UNDEFIND;

			//呼びもと側で入っていない場合cbはnull 
			if (this.CreateRoomCb != null) {
				this.CreateRoomCb(response.RoomId);
				this.CreateRoomCb = null;
			} else if (m_rooms.ContainsKey(type) && ChatCbList.ContainsKey(m_rooms[type]) && ChatCbList[m_rooms[type]] != null) {
				ChatCbList[m_rooms[type]](response.RoomId);
				ChatCbList[m_rooms[type]] = null;
			}

		} catch( Exception ex) {
			Debug.LogError(ex.Message +"->"+ ex.StackTrace);
		}
	}

	//------------------------------------------------------------------------------
	// ルーム脱退 アクション
	//------------------------------------------------------------------------------
	public void RoomLeaveAction(ROOM_TYPE roomType, int userId, System.Action callback = null)
	{
		//ルームに参加しているか
		if (!m_rooms.ContainsKey(roomType)) {
			DebugEx.LogLime("ルームの登録がない");
			return;
		}

		// Records which type is leaving, so OnLeaveRoom can drop that entry once the reply
		// arrives.
		m_roomType				 = roomType;
		this.m_leaveRoomCb		 = callback;

		var option = new Dictionary<string, object>();
		option [KEY_TYPE]	 = (int)ChatLogData.LogType.SYSTEM;
		mChat.LeaveRoom(m_rooms[roomType], (uint)userId, LeaveMessage , option);
		// The leave message is sent once and then cleared.
		this.LeaveMessage		 = null;
	}

	//------------------------------------------------------------------------------
	// ルーム脱退 コールバック
	//------------------------------------------------------------------------------
	public void OnLeaveRoom (NpChatLeaveData response)
	{
		bool sendLog = true;
		//kick時は自分が抜ける場合だけ
		if (response.IsKick && response.MemberLeft != (uint)m_userId) {
			sendLog = false;
		}

		//ルーム削除
		if (response.IsDelete) {
			// A deleted room is removed by its id whatever m_roomType holds. When that succeeds,
			// m_roomType is reset, which skips the removal below.
			bool del = DeleteRoom(response.RoomId);
			if(del){
				m_roomType = ROOM_TYPE.UNDEFIND;	
			}
		}
				
		// This removes the room of the pending leave, and the removal depends on m_roomType and
		// not on response.RoomId. The queue is emptied but its key and LatestMsgIdList stay.
		if (sendLog && m_rooms.ContainsKey(m_roomType)) {
			//ログリストを空にする
			ClearLogList(m_roomType);
			// ルーム情報を削除
			m_rooms.Remove(m_roomType);
			m_roomType = ROOM_TYPE.UNDEFIND;
		}

		// The shared leave callback runs on every leave reply, including kicks of other members.
		if (m_leaveRoomCb != null) {
			m_leaveRoomCb();
			m_leaveRoomCb = null;
		}

		if(response != null && GetRoomId(ROOM_TYPE.GUILD) == response.RoomId) {
			// The argument is true only when the member who left is this user.
			Singleton<ChatManager>.Instance.ReloadGuildTop((uint)m_userId == response.MemberLeft);
		}
	}

	//------------------------------------------------------------------------------
	// ルーム削除 アクション
	//------------------------------------------------------------------------------
	public void RoomDelete(ROOM_TYPE roomType , System.Action callback)
	{
		//ルームに参加しているか
		if (!m_rooms.ContainsKey(roomType)) {
			DebugEx.LogLime("ルームの登録がない");
			return;
		}
		// m_roomType is not set here, so cleanup in OnLeaveRoom depends on the reply's IsDelete
		// and RoomId.
		this.m_leaveRoomCb = callback;
		mChat.RemoveRoom(m_rooms[roomType]);
	}

	//------------------------------------------------------------------------------
	// チャット送信 外部公開
	//------------------------------------------------------------------------------
	public bool SendChat(ROOM_TYPE roomType, ChatLogData data, bool ngCheck = true)
	{
		// 接続状態
		if (this.Status == STATUS.OFF_LINE) {
			// Every check returns false before anything is sent. A true result only means the
			// message was passed to NpChat, not that it was delivered.
			return false;
		}
		if (data == null) {
			return false;
		}
		
		//ルームに参加しているか
		if (!m_rooms.ContainsKey(roomType)) {
			DebugEx.LogLime("ルームの登録がない");
			return false;
		}

		var  option = new Dictionary<string, object>();
		// Zero or negative values and empty names are left out of the options. The type key is
		// always written.
		if( data.LeaderMonster > 0 ) {
			option [KEY_LEADER_MONSTER] = data.LeaderMonster;
		}
		if( data.LeaderSkin > 0 ) {
			option [KEY_LEADER_SKIN] = data.LeaderSkin;
		}
		if( !string.IsNullOrEmpty(data.Name) ) {
			option [KEY_NICK_NAME] = data.Name;
		}
		if( data.EmotionId > 0 ) {
			// The emotion is sent as a string. CreateChatLogData converts it with Convert.ToInt32,
			// so both the string form and a numeric form can be read back.
			option [KEY_EMOTION] = data.EmotionId.ToString();
		}
		option[KEY_TYPE] = (int)data.Type;
		DebugEx.Assert(!string.IsNullOrEmpty(m_rooms[roomType]), roomType.ToString()+"のRoomIdが無い");
		// ngCheck is passed to the library as is, and it defaults to true.
		mChat.SendMessage(m_rooms[roomType], data.Msg, option, ngCheck);

		return true;
	}

	//------------------------------------------------------------------------------
	// 追い出しアクション
	//------------------------------------------------------------------------------
	[System.Obsolete("use RoomLeaveAction", true)]
	public void KickAction(ROOM_TYPE roomType, int userId)
	{
		//ルームに参加しているか
		if (!m_rooms.ContainsKey(roomType)) {
			DebugEx.LogLime("ルームの登録がない");
			return;
		}
		// The Obsolete attribute with error set to true makes every call to this method a compile
		// error.
		mChat.ForceLeaveRoom(m_rooms[roomType], (uint)userId);
	}

	//------------------------------------------------------------------------------
	// ルーム参加時チャットログ取得
	//------------------------------------------------------------------------------
	private void GetChatLog(ROOM_TYPE roomType , string _roomId) {

		// 10 is the fallback for any type without its own limit setting, such as UNDEFIND.
		int limit = 10;

		if (roomType == ROOM_TYPE.GUILD) {
			limit = Singleton<ChatManager>.Instance.Settings.GuildLogLimit;
		} else if(roomType == ROOM_TYPE.MULTI) {
			limit = Singleton<ChatManager>.Instance.Settings.MultiLogLimit;
		} else if(roomType == ROOM_TYPE.EVENT) {
			limit = Singleton<ChatManager>.Instance.Settings.EventLogLimit;
		}

		mChat.GetRoomMsgLog(_roomId, limit);
	}
	
	//------------------------------------------------------------------------------
	// レスポンスコールバック
	//------------------------------------------------------------------------------
	public void OnResponse(NpVrmpResponse response) {
	}

	//------------------------------------------------------------------------------
	// メッセージ受信
	//------------------------------------------------------------------------------
	public void OnMessage(List<NpChatMessageData> response)
	{
		try {
			string roomId = null;
			// The list is processed from its last element to its first, so the last element is
			// enqueued first. The room id is taken from the first processed entry, and that one id
			// is checked for every entry.
			for (int i = response.Count-1; i >= 0; --i) {
				DebugEx.LogLime(System.Reflection.MethodBase.GetCurrentMethod().Name+" msg="+response[i].Msg);
				if(roomId == null) {
					roomId = response[i].RoomId;
				}
				// Messages are kept only while the room is still in m_rooms, so late messages for
				// a room that has been left are dropped.
				if (!IsJoinRoom(roomId)) {
					continue;
				}
				// Consumes the skip set in RoomJoinSub: one message that is not a log entry is
				// dropped, and history log entries pass through.
				if (m_skipJoinRes && !response[i].IsMsgLog) {
					m_skipJoinRes = false;
					continue;
				}
				
				var d = CreateChatLogData(response[i]);
				// サーバーからのシステムメッセージは空は弾く
				if((d.Type == ChatLogData.LogType.SYSTEM || d.Type == ChatLogData.LogType.PROFILE) && string.IsNullOrEmpty(d.Msg)) {
					continue;
				}

				AddLogQueue(response[i].RoomId, d);
				// TimeMilliseconds serves as the message id for the latest-message tracking.
				UpdateMessageId(response[i].RoomId, response[i].TimeMilliseconds);
			}

			// The join callback for the room runs after the batch has been queued, so it can read
			// the new messages, and then it is cleared.
			if (ChatCbList.ContainsKey(roomId) && ChatCbList[roomId] != null) {
				ChatCbList[roomId](roomId);
				ChatCbList[roomId] = null;
			}

		} catch(Exception ex) {
			Debug.LogError(ex.Message +" ->"+ ex.StackTrace);
		}
	}
	
	private ChatLogData CreateChatLogData(NpChatMessageData res)
	{
		int leaderMonster		 = 0;
		int leaderSkin			 = 0;
		int emotionId			 = 0;
		string name				 = null;
		var logType				 = ChatLogData.LogType.MESSAGE;
		var btnType				 = ChatLogData.BtnType.NONE;

		// Without options, the entry is a MESSAGE with no leader, skin, name, emotion or button.
		if(res.Option != null)
		{
			if (res.Option.ContainsKey(KEY_LEADER_MONSTER)) {
				leaderMonster		 = Convert.ToInt32(res.Option[KEY_LEADER_MONSTER]);
			}
			if (res.Option.ContainsKey(KEY_LEADER_SKIN)) {
				leaderSkin			 = Convert.ToInt32(res.Option[KEY_LEADER_SKIN]);
			}
			if (res.Option.ContainsKey(KEY_NICK_NAME)) {
				name				 = (string)res.Option[KEY_NICK_NAME];
			}
			if (res.Option.ContainsKey(KEY_EMOTION)) {
				emotionId			 = Convert.ToInt32(res.Option[KEY_EMOTION]);
			}
			
			// The type comes from the emotion first, and an explicit "ty" key below overrides it.
			// For example, {em:"3"} alone gives EMOTION, but {em:"3", ty:x} gives x.
			if(emotionId > 0)	{ logType = ChatLogData.LogType.EMOTION; }
			else				{ logType = ChatLogData.LogType.MESSAGE; }

			if (res.Option.ContainsKey(KEY_TYPE)) {
				// Any integer is cast to LogType without a range check.
				logType			 = (ChatLogData.LogType)Convert.ToInt32(res.Option[KEY_TYPE]);
			}

			if (res.Option.ContainsKey(BTN_TYPE)) {
				btnType			 = (ChatLogData.BtnType)Convert.ToInt32(res.Option[BTN_TYPE]);
			}
		}
		
		ChatLogData d = new ChatLogData(res.TimeMilliseconds, res.UserId, res.Msg, leaderMonster, leaderSkin, name, emotionId, res.Time, logType, btnType);
		
		return d;
	}

	//------------------------------------------------------------------------------
	// ローカルのシステムメッセージ モックは一時保留
	//------------------------------------------------------------------------------
	private void SendLocalSystemMessage(string message)
	{
	}

	//------------------------------------------------------------------------------
	// 最新メッセージID更新
	//------------------------------------------------------------------------------
	private void UpdateMessageId(string roomId, long msgId)
	{
		// The first id for a room is stored as is, and later ids are kept only if larger. With
		// 1000 stored, 900 leaves it at 1000 and 1200 replaces it.
		if (!LatestMsgIdList.ContainsKey(roomId)) {
			LatestMsgIdList[roomId] = msgId;
			return;
		}
		if (LatestMsgIdList[roomId] < msgId) {
			LatestMsgIdList[roomId] = msgId;
		}
	}
	
	//#####################################################################
	//### 未使用 呼ばれない
	//#####################################################################
	public void Request(List<uint> to, Dictionary<byte, string> msg)
	{
	}

	public void Response(NpVrmpResponse response)
	{
	}
	
	//グループ内ユーザ検索
	public void FindActiveUser(string roomId , System.Action<List<int>> callback) {
		// Only one search can be pending. A new call replaces the earlier callback.
		FindCb = callback;
		this.mCloud.FindUser(roomId);
	}
	
	public void OnFindUser(NpVrmpFindUser response) {
		// 自分以外の全ルームユーザー
		List<int> members = new List<int>();
		// The server's uint ids are cast to int for the callback.
		foreach( uint userId in response.on ) {
			members.Add((int)userId);
		}

		if (FindCb != null) {
			FindCb(members);
		}

		// Cleared after the reply so a later reply with no pending request calls nothing.
		FindCb = null;
	}

	//------------------------------------------------------------------------------
	// vrmpエラー
	//------------------------------------------------------------------------------
	public void RequestException(NpVrmpResponse response)
	{
		string result = null;
		string detail = null;

		// Without a body, result stays null, the default case logs an error, and the state is
		// still rolled back below.
		if ( response != null && response.Body != null )
		{
			var body = response.Body as Dictionary<string, object>;
			if (body.ContainsKey("detail")) {
				detail = Convert.ToString(body["detail"]);
			}
			if (body.ContainsKey("result")) {
				result = Convert.ToString(body["result"]);
			}
		}
		
		switch(result) {
			
		// These codes are only logged as information. Every other result, including a null one, is
		// logged as an error.
		case VRMP_ER_INVALID_ROOM_TYPE:			// ルームタイプ不正エラー（あんまありえない、存在しないルームタイプ指定した場合）
		case VRMP_ER_ROOM_MEMBER_NOT_FOUND:		// ルームメンバーがみつからない 存在しないメンバーで送信した場合
		case VRMP_ER_ROOM_NOT_FOUND:			// ルームが見つからない
			DebugEx.LogLime(detail);
			break;
			
		case VRMP_ER_INVALID_REQUEST_PARAMETER:	// パラメータが足りてない
		case VRMP_ER_ROOM_JOIN_FAILD:			// ルーム参加失敗
		default:
			Debug.LogError("chat Exception:" + detail);
			break;
		}
		
		//joinとかでエラー返ってくると固まるかもなんで戻す
		m_roomType = ROOM_TYPE.UNDEFIND;
		if (Status == STATUS.ROOMJOIN_WAIT) {
			Status = STATUS.ONLINE;
		}
	}

	//------------------------------------------------------------------------------
	// NPERROR
	//------------------------------------------------------------------------------
	public void OnException(NpException ex)
	{
		if(ex == null ) {
			return;
		}
		switch(ex.ErrorCode) {
		case 803:
			// The text comes from the localization table. An empty lookup posts nothing to the
			// guild log.
			string message = UIManager.LocalizeKey("CHAT_SYSTEM_ERROR_01", string.Empty);
			if (!string.IsNullOrEmpty(message)) {
				Singleton<ChatManager>.Instance.SendGuildLocalLog(message);
			}
			break;
		case 804:
			DebugEx.LogLime(ex.Message);
			break;
		case 800:									// エラーコード 800 ルーム参加できなかった
			// Skipped while m_npRecconect is set, that is, between an OnDisconnect with code 702
			// and the next OnConnect.
			if(!m_npRecconect) {
				DebugEx.LogLime(ex.Message);
				this.Status = STATUS.DIS_CONNECT;
			}
			break;
		case 722:									// エラーコード 722 ログイン時にキープアライブのポーリングに返して無い時の処理
			DebugEx.LogLime(ex.Message);
			// DIS_CONNECT makes Update reconnect after TCP_RECONNECT_SEC.
			this.Status = STATUS.DIS_CONNECT;
			break;
		
		default:									// エラー出た
			Debug.LogError(
				ex.ErrorCode+ "OnException occurred" + ex.Message +
				"stack trace:" + ex.ExceptionStackTrace
			);
		break;
		}
	}

	//------------------------------------------------------------------------------
	// 一時停止
	//------------------------------------------------------------------------------
	void OnApplicationPause(bool pauseStatus)
    {
		// Unity calls this with true when the app goes to the background and false when it
		// returns, and the socket is suspended or resumed to match.
		if(pauseStatus) {
			mCloud.Suspend();
		} else {
			mCloud.Resume();
		}
    }

	/// <summary>
	/// The INpDebugLog members have empty bodies, so any messages the library routes to this object
	/// are dropped.
	/// </summary>
	public void Error (string msg)
	{
	}

	public void ErrorFormat(string msg, params object[] param)
	{
	}

	public void Log(string msg)
	{
	}

	public void LogFormat(string msg, params object[] param)
	{
	}

	public void Warning(string msg)
	{
	}

	public void WarningFormat (string msg, params object[] param)
	{
	}
}
