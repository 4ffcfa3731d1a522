/*
 * A Unity component wraps an HTTP.WebSocket for multiplayer sessions. Connect registers callbacks
 * on the MultiplayerSocketHandler and starts a coroutine that reads retry and keep-alive settings
 * for the chosen mode, fills in the URL template, opens the socket and waits for it to finish.
 * Incoming frames are decoded as MessagePack binary or as JSON text, depending on that mode
 * setting, and only JSON objects reach handler.OnReceiveMessage. SetSocketURL and the playerID
 * setter must be called before Connect, because the coroutine formats the URL with the player id.
 */
using UnityEngine;
using System.Collections;

using HTTP;


public class MultiplayerSocketConnection : MonoBehaviour
{
	private string _playerID;
	public string playerID { set{ _playerID = value; } }
	public bool showDebugLog = true;

	WebSocket socket;
	string url;
	/// <summary>
	/// Counter returned by Send: the first send returns 0 and the next returns 1. It is never
	/// reset, not even on reconnect.
	/// </summary>
	int msgUid;

	public bool Connected
	{
		get { return socket != null && socket.isConnected; }
	}

	public bool isAlive
	{
		get { return socket != null && socket.isAlive; }
	}

	public MultiplayerSocketHandler handler = new MultiplayerSocketHandler();

	/// <summary>
	/// Returns the message number before incrementing it, or -1 while no socket has been created
	/// yet.
	/// </summary>
	public int Send(string payload)
	{
		if(socket == null) {
			Debug.LogError("Socket.IO is not initialised yet!");
			return -1;
		}

		socket.Send(payload);
		return msgUid++;
	}
	public int Send(byte[] payload)
	{		
		if(socket == null) {
			return -1;
		}
		socket.Send(payload);
		return msgUid++;
	}

	/// <summary>
	/// Dropping the reference after closing makes Connected and isAlive report false from here on.
	/// </summary>
	void OnDestroy()
	{
		Close();
		socket = null;
	}

	public void Close()
	{
		if (socket != null)
		{
			socket.Close();
		}
	}

	/**
	 * Socketのメッセージハンドラ
	 */
	private void HandleSocketOnTextMessageRecv(string message)
	{
		// The ping is answered with a pong through Send, so each pong also consumes a msgUid. This
		// handler is attached only when MessagePack is off.
		if (message == "VESS:PING") {
			Debug.Log("PONG するよ!! " + Time.realtimeSinceStartup);
			Send("VESS:PONG");
		} else {
			var msgBody = new JSONObject (message);
			// Text that parses to anything other than a JSON object, such as an array, is dropped
			// silently.
			if (msgBody  != null && msgBody.type == JSONObject.Type.OBJECT) {
				if (handler.OnReceiveMessage != null) {
					handler.OnReceiveMessage (msgBody);
				}
			}
		}
	}

	private void HandleSocketOnBinaryRecv(byte[] message)
	{
		// Empty or null frames are ignored before unpacking.
		if (message != null && message.Length > 0) {
			var msgBody = MsgPack.UnpackAsJson(message);
			if (msgBody != null && msgBody.type == JSONObject.Type.OBJECT) {
				if (handler.OnReceiveMessage != null) {
					handler.OnReceiveMessage (msgBody);	
				}
			}
		}
	}

	public void SetSocketURL(string _url)
	{
		url = _url;
	}
	private SOCKET_INDEX_TYPE m_socketType = SOCKET_INDEX_TYPE.NONE;
	public void Connect (System.Action success, System.Action failed, SOCKET_INDEX_TYPE _type)
	{
		// The callbacks are added with +=, so each Connect call adds to those already registered
		// until handler.Reset clears them.
		handler.ConnectSuccess_callback += success;
		handler.ConnectFailed_callback += failed;
		m_socketType = _type;
		StartCoroutine(_Connect());
	}

	public void DoNotUseTimeout() {
		if (socket != null) {
			socket.setPauseAliveCheck(true);
		}
	}

	public void UseTimeout() {
		if (socket != null) {
			socket.setPauseAliveCheck(false);
		}
	}

	IEnumerator _Connect ()
	{
		yield return new WaitForSeconds( 0.1f );
		//Connect to the server
		Application.runInBackground = true;
		socket = new HTTP.WebSocket();

		// These defaults apply when the type is NONE: limit 5, alive 1 and MessagePack on.
		// Configured values are scaled by 1000, so a RetryKeepAliveSec of 2.5 becomes 2500.
		int limit = 5;
		int alive = 1;
		bool _useMsgPack = true;
		switch (m_socketType) {
			case SOCKET_INDEX_TYPE.FOR_MULTI:
				limit = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.RetryLimit*1000;
				alive = (int)(masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.RetryKeepAliveSec*1000f);
				_useMsgPack = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseMessagePack;
				break;
			case SOCKET_INDEX_TYPE.FOR_PVP:
				limit = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.RetryLimit*1000;
				alive = (int)(masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.RetryKeepAliveSec*1000f);
				_useMsgPack = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.UseMessagePack;
				break;
			case SOCKET_INDEX_TYPE.FOR_CHAMPIONSHIP:
				limit = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.RetryLimit*1000;
				alive = (int)(masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.RetryKeepAliveSec*1000f);
				_useMsgPack = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.UseMessagePack;
				break;
		}

		Debug.Log ("<color=aqua> limit === " + limit + " , alive === " + alive + "</color>");
		socket.beforeConnectSetting (
			limit, 
			alive, 
			masterDataManager.Instance.useNewWebRequest, 
			masterDataManager.Instance.connectTimeout,
			masterDataManager.Instance.sendTimeout,
			masterDataManager.Instance.receiveTimeout
		);
		if (_useMsgPack) {
			socket.OnBinaryMessageRecv += HandleSocketOnBinaryRecv;
			// The template's placeholders take the player id, 0, "true" and the codec name. url is
			// overwritten with the result, so call SetSocketURL again before reconnecting.
			url = string.Format (url, _playerID, 0, "true", "msgpack");
		} else {
			socket.OnTextMessageRecv += HandleSocketOnTextMessageRecv;
			url = string.Format (url, _playerID, 0, "true", "jsonstr");
		}
		Debug.Log ("<color=magenta>" + url + "</color>");
		socket.Connect (url);
		// Polls once per frame until the attempt finishes, then picks the callback based on
		// isConnected.
		while(!socket.isDone) {
			yield return new WaitForEndOfFrame();
		}
		if(socket.isConnected)
		{
			Debug.Log("connect success!!");
			if (handler.ConnectSuccess_callback != null) {
				handler.ConnectSuccess_callback ();
			}
		} else {
			Debug.Log("Connect failure...");
			if (handler.ConnectFailed_callback != null) {
				handler.ConnectFailed_callback ();
			}
		}
	}
}

/// <summary>
/// Holds the delegates that the connection invokes. Reset clears all seven of them, so callbacks
/// from an earlier Connect do not fire again.
/// </summary>
public class MultiplayerSocketHandler
{
	public System.Action ConnectSuccess_callback;
	public System.Action ConnectFailed_callback;
	public System.Action SendSuccess_callback;
	public System.Action SendFailed_callback;
	public System.Action ResponseSuccess_callback;
	public System.Action ResponseFailed_callback;
	public System.Action<JSONObject> OnReceiveMessage;

	public void Reset() {
		ConnectSuccess_callback = null;
		ConnectFailed_callback = null;
		SendSuccess_callback = null;
		SendFailed_callback = null;
		ResponseSuccess_callback = null;
		ResponseFailed_callback = null;
		OnReceiveMessage = null;
	}	
}

/// <summary>
/// Mixes int and string constants, so a comparison has to use the matching type.
/// </summary>
public class ActivityID 
{
	public const int REQ_ECHO			= 120000;
	public const int TIME_OUT			= 120001;
	public const int REQ_CREATE_LOBBY	= 120102;
	public const int REQ_LOBBY_LIST		= 120101;
    public const int REQ_JOIN_LOBBY		= 120103;
    public const int REQ_QUIT_LOBBY		= 120104;
    public const int REQ_BREAK_UP_LOBBY	= 120105;
    public const int REQ_START_GAME		= 120201;
    public const string REQ_CONTINUE	= "090008";
    public const string REQ_END_GAME	= "120301";
    public const string REQ_UNLOCK_ROOM	= "120107";
    
}

/// <summary>
/// Short string keys, one or two letters long.
/// </summary>
public class MultiStateKey 
{
    public const string STATE		= "S";
    public const string HOST_CHECK	= "H";
    public const string ME_CHECK	= "M";
    public const string RETRY       = "R";
    public const string DEVICE_GRADE= "DG";
}
