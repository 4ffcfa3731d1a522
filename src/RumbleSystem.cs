/*
 * Persistent singleton that owns the rumble socket connection and the battle data created once it
 * connects. StartSocketConnection attaches a SocketSystem to the singleton's object, configures it
 * from the PvP socket settings and connects. On success it builds a new RumbleBattleData with its
 * lobby; on failure it reports localized error text to the caller's callback and tears the socket
 * down. RegisterConnectionRetryCallBack, called after a socket exists, makes the socket's dead
 * callback start a delayed reconnect that reports through the caller's retry callbacks. Lobby and
 * Game systems are created on first access.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RumbleData;
using RumbleData.RumbleBattle;

public class RumbleSystem : MonoBehaviour 
{
    private static RumbleSystem _instance = null;
    private static GameObject go = null;

	
	private SocketSystem m_socketSystem;
	private RumbleData.RumbleBattle.RumbleBattleData m_RumbleBattleData;
	private RumbleLobbySystem m_lobbySystem;
	private RumbleGameSystem m_gameSystem;
	
	private BaseSystemInfo m_BaseSystem = new BaseSystemInfo();

    public static RumbleSystem Instance
    {
        get
        {
            // Created on first access with DontDestroyOnLoad so it survives scene changes. The
            // static go field keeps the object that later receives the SocketSystem component.
            if (_instance == null)
            {
                Debug.LogWarning("create RumbleSystem Instance!!!");
                go = new GameObject("SINGLETON::RumbleSystem");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<RumbleSystem>();
            }
            return _instance;
        }
    }

	public BaseSystemInfo _BaseInfo
	{
		get{ return m_BaseSystem; }
	}

	/// <summary>
	/// Static shortcuts that go through Instance, so reading them also creates the singleton if
	/// needed.
	/// </summary>
	public static BaseSystemInfo BaseInfo
	{
		get{ return Instance._BaseInfo; }
	}

	public static SocketSystem Socket
	{
		get{ return Instance.socketSystem; }
	}

	public SocketSystem socketSystem
	{
		get{ return m_socketSystem; }
	}

    public RumbleBattleData BattleData
    {
        get{ return m_RumbleBattleData; }
    }

	public RumbleLobbySystem Lobby
	{
		get
		{
			if (m_lobbySystem == null)
			{
				m_lobbySystem = new RumbleLobbySystem();
			}
			return m_lobbySystem;
		}
	}

	public RumbleGameSystem Game
	{
		get
		{
			if (m_gameSystem == null)
			{
				m_gameSystem = new RumbleGameSystem();
			}
			return m_gameSystem;
		}
	}

	
	public void StartSocketConnection(System.Action<string, string> failure)
	{
        // Reuses an existing SocketSystem; otherwise a new one is added to the singleton's
        // GameObject.
        if (m_socketSystem == null)
        { 
			m_socketSystem = go.AddComponent<SocketSystem>();
        }

		// Message format and timing come from the PvP section of the socket time data held by
		// masterDataManager.
		m_BaseSystem.useMessagePack = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.UseMessagePack;
		m_socketSystem.SetTimeInsterval(
			masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PieceSendSec,
			masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.GuestKeepAliveSec,
			masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.TimeOutSec);

        m_socketSystem.playerID = MultiplayerBridgeCode.GetUserIDFromGame();
		// Stored before connecting because ConnectServerFailure reads it, including the immediate
		// call in the else branch below.
		connectionFailure_callback = failure;
		// An empty URL skips the connection attempt and reports failure straight away.
		if (!string.IsNullOrEmpty(m_BaseSystem.socketConnectURL))
		{
            m_socketSystem.SetSocketIOConnection( this.gameObject, ConnectServerSuccess, ConnectServerFailure, m_BaseSystem.socketConnectURL, m_BaseSystem.useMessagePack, SOCKET_INDEX_TYPE.FOR_RUMBLE);
            
		}
		else
		{
			ConnectServerFailure();
		}
	}

	void ConnectServerSuccess()
	{
		Debug.Log("connect socket server success!");
		if (m_socketSystem != null)
		{
			m_socketSystem.addCheckResponse();
		}
        // Each successful connection replaces the battle data with a new object seeded with the
        // local player, then creates its lobby info.
        m_RumbleBattleData = new RumbleBattleData();
        m_RumbleBattleData.InitializeLobby();
	}

	System.Action<string, string> connectionFailure_callback;

	void ConnectServerFailure()
	{
		if (connectionFailure_callback != null)
		{
			connectionFailure_callback(
				UIManager.LocalizeTitleKey("ERROR_DISCONNECT_SOCKET_SERVER"),
				UIManager.LocalizeKey("ERROR_DISCONNECT_SOCKET_SERVER")
				);
		}
		// The socket is reset and removed after the callback runs, so the next
		// StartSocketConnection adds a new component.
		DeleteSocketSystem();
	}

	
	void DeleteSocketSystem()
	{
		if (m_socketSystem != null)
		{
			m_socketSystem.ResetSocket();
			m_socketSystem = null;
            // Any exception from destroying the component is ignored; the field has already been
            // cleared by then.
            try
            {
                Destroy(go.GetComponent<SocketSystem>());
            }
            catch
            {
            }
		}
	}


	System.Action _connectionRetry_Success;
	System.Action _connectionRetry_Failure;
	public void RegisterConnectionRetryCallBack(System.Action _success, System.Action _failure)
	{
		// Wraps the caller's success action so SetFuncAfterRetry runs after it on each successful
		// reconnect.
		_connectionRetry_Success = ()=>{
			_success();
			SetFuncAfterRetry();
		};
		_connectionRetry_Failure = _failure;
		// Only a socket that already exists is told to call RetryConnection when it dies, so
		// calling this before StartSocketConnection registers nothing on a socket.
		if (m_socketSystem != null)
		{
			m_socketSystem.RegisterDeadCallback(
				RetryConnection
				);
		}
	}

	public void ResetConnectionRetryCallBack()
	{
		_connectionRetry_Success = null;
		_connectionRetry_Failure = null;
		if (m_socketSystem != null)
		{
			// Passing null removes the dead callback from the socket.
			m_socketSystem.RegisterDeadCallback(
				null
				);
		}
	}
	
	
	private void RetryConnection()
	{
		Debug.Log("StartCoroutine _RetryConnection!!!");
		// Started by name, so it can be stopped with the same string.
		StartCoroutine("_RetryConnection");
	}

	IEnumerator _RetryConnection()
	{
		yield return new WaitForSeconds(1f);

		// Unlike the first connection, success and failure go to the retry callbacks. As a result
		// the battle data is not rebuilt and a failed retry does not tear down the socket.
		Debug.Log("Start SetSocketIOConnection!!!!!!!!!!!!!!!");
        // The retry uses the FOR_RUMBLE index, the same as the first connection.
        m_socketSystem.SetSocketIOConnection(this.gameObject, _connectionRetry_Success, _connectionRetry_Failure, m_BaseSystem.socketConnectURL, m_BaseSystem.useMessagePack, SOCKET_INDEX_TYPE.FOR_RUMBLE);
	}

	void SetFuncAfterRetry()
	{

	}


	void OnApplicationPause(bool pauseStatus)
	{
	}

	void Update()
	{
	}
}
