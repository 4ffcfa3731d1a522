/*
 * Runs multiplayer as one persistent singleton component: it owns the socket component, builds the
 * lobby and game subsystems on first use, keeps a per-user table of liveness and reported state,
 * and fetches device location. After a successful socket connection the host registers receive
 * handlers and starts repeating coroutines for its own keepalive and for guest background checks.
 * Heartbeat messages keyed "H", "M" and "S" refresh the timestamps that Update compares against
 * the closing time each frame to detect dead connections. Location lookups start from
 * NpGPSController permission callbacks and fall back to cached PlayerPrefs values or fixed
 * coordinates. Reset paths stop coroutines, clear flags and drop subsystems so the next access
 * rebuilds them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HTTP;

public class MultiplayerSystem : MonoBehaviour{
	/// <summary>
	/// Arguments of Lobby.SetRoomDetail (which detail, which title), for the lobby screens that import this class.
	/// </summary>
	public enum ROOM_DETAIL_INDEX
	{
		TITLE,
	}

	public enum ROOM_TITLE_DEFINE
	{
		GUILD_CHAT_TITLE,
		SPOT_TITLE,
	}

	/// <summary>
	/// The numeric values travel over the socket: a guest sends (int)State under "S" and
	/// ReciveState casts the received int back, so changing a number breaks the exchange with
	/// peers.
	/// </summary>
	public enum MultiplayerState
    {
        NOT_IN_USE = 0,
        SELECT_LOBBY = 1,
        LOBBY = 2,
        GAME = 3,
        BACK_GROUND = 4,
		FINISHED = 5,
    };
    /// <summary>
    /// Values are explicit and not in declaration order (WAIT_STATUS is 12 and sits between 1 and
    /// 2), so any cast or comparison must use the numbers, not positions.
    /// </summary>
    public enum MultiGameState
    {
		NONE				= -1,
        LOADING				=  0,
        WAIT_RESPONSE      	=  1,
		WAIT_STATUS			= 12,
        WAIT_TURN			=  2,
		WAITING_FIRST_DATA	=  3,
        RECIVE_DATA         =  4,
        PLAYER_ATTACK       = 13,
        ENEMY_ATTACK        = 14,
        FINISHED_TURN       =  5,
        MY_TURN_NO_PLAY     =  6,
        MY_TURN_PLAYING     =  7,
		RE_CONNECTION		= 17,	// 再接続中
		WAIT_RE_CONNECT_DATA= 18,	// 再接続中 WAIT_TURN
        FINISH_GAME         =  8,	// guest only
        FINISH_GAME_ALL     = 16,	// host only
        WAIT_RESULT         =  9,
        WAIT_HOST_CONTINUE  = 10,
        CONTINUE            = 11,
        
        // host only
        ENEMY_FIRST_ATTACK  = 19,
		PLAYER_FIRST_ATTAXK = 20,
        FIRST_ACTION_END    = 21,
        ARTIFACT_START_EFFECT = 22,
        ENEMY_FINAL_ATTACK = 23,
    };
	/// <summary>
	/// One record per other player in UserList, keyed by user ID. StartTime is refreshed by
	/// Host_Receive and UseTimeOut and compared with the closing time in Update; StateTime is set
	/// by guestBackGroundCheck; deviceGrade comes from ReciveState, and a value of 2 makes
	/// isExistSafeModeUser return true.
	/// </summary>
	public class User{
		public float StartTime;//時間計測用
		public float StateTime;//stateを保持している時間
		public bool isConnect;//ユーザーがサーバーと繋がっているかどうか
		public MultiGameState gameState;//ゲームステートを保管する用
		public MultiplayerState State;
		public int deviceGrade;
	}
    // -----------------------------------------------------------

    /// <summary>
    /// Max number of players (for names, colors, etc.)
    /// </summary>
    public const int MAX_USER_NUM = 4;
    public const float ContinueWaitTime = 60f;
	private const string command_str = "/socket/ActiveController";

	/// <summary>
	/// Fallback coordinates used when no real fix or cache exists; 1000 lies outside the range of
	/// real latitude (±90) and longitude (±180).
	/// </summary>
	private const float INIT_ALT_LONGITUDE = 1000f;
	private const float INIT_ALT_LATITUDE  = 1000f;

	// Thời gian bắt đầu checkMe 
	private float checkMeStartTime;
	/// <summary>
	/// Host-only list created on host connect. guestBackGroundCheck appends to it on every tick and
	/// clears it only when no guest is in the background, so one ID can appear several times;
	/// repeats just set StateTime again.
	/// </summary>
	private List<int>noBackGroundUser;
	/// <summary>
	/// Gates both the host keepalive sender in wait and the self-timeout check in Update; it is
	/// turned off by DoNotUserTimeOut and by every failure or reset path.
	/// </summary>
	private bool useTimeOutFlag;
	/// <summary>
	/// True only between a successful connection and a failure or reset; Update and
	/// isSelfHostMaybeTimeOut ignore the own-connection timer while it is false.
	/// </summary>
	private bool isCheckingMe;
	/// <summary>
	/// Host-only switch for the per-user timeout loop at the end of Update.
	/// </summary>
	private bool checkGuestTimeOut;

	/// <summary>
	/// Null until CreateUsers runs; addUser and removeUser do nothing while it is null, and
	/// isExistSafeModeUser iterates it directly, so it must be created before that call.
	/// </summary>
	private Dictionary<int, User> UserList;

	public bool useNewSocketSystem = true;
	public bool checkResponse = true;
	public bool showDebugLog = true;
	public bool NewLobby = true;
	public bool NewList = true;
	public bool AddGameState = true;
	/// <summary>
	/// Overwritten from server config on every StartSocketConnection, so the inspector value holds
	/// only until a connection starts.
	/// </summary>
	public bool CutPieceData = true;
	public bool UseMultiFilter = true;

    // #426
    [SerializeField]
    private bool _isDoneNickNameTutorial;
    #region property
    public bool isDoneNickNameTutorial
    {
        get { return _isDoneNickNameTutorial; }
        set { _isDoneNickNameTutorial = value; }
    }
    #endregion

    private bool _isResume;
    #region property
    public bool isResume
    {
        get { return _isResume; }
        set { _isResume = value; }
    }
    #endregion
    
    [SerializeField]
    private bool _useMessagePack = true;

    #region property
    public bool useMessagePack
    {
        get
        {
            return _useMessagePack;
        }
        set
        {
            _useMessagePack = value;
        }
    }
    #endregion
    
    #region テクスト
    /// <summary>
    /// Url connect socket server.
    /// </summary>
    /// <returns>
    /// this value is command string.
    /// </returns>
    public string SERVER_CTRL_COMMAND {
		get
		{
			return command_str;
		}
	}
	private string _socketConnectURL = string.Empty;
	/// <summary>
	/// Built in _GetSocketIndexSuccess from the domain template and socket number; while it is
	/// empty, StartSocketConnection goes straight to FailedConnectSocketServer.
	/// </summary>
	public string socketConnectURL
	{
		get
		{
			return _socketConnectURL;
		}

		set{
			_socketConnectURL = value;
		}
	}
	/// <summary>
	/// Stays -1 until the socket index response arrives, then holds the returned wsNo, or -1 when
	/// there is no response.
	/// </summary>
	private int _SocketNum = -1;
	public int SocketNum{
		get{
			return _SocketNum;
		}
		set{
			_SocketNum = value;
		}
	}

	private bool m_isFirstEventQuest;
	public bool IsFirestEventQuest
	{
		get
		{
			return m_isFirstEventQuest;
		}
		set
		{
			m_isFirstEventQuest = value;
		}
	}

	/// <summary>
	/// Returns the same dictionary object, so assigning through the setter replaces the table that
	/// the timeout and background checks read.
	/// </summary>
	public Dictionary<int, User> UserStatus
	{
		get
		{
			return UserList;
		}
		set
		{
			UserList = value;
		}
	}

    [SerializeField]
    private MultiGameState _gameState = MultiGameState.NONE;
    #region property
    public MultiGameState GameState
    {
        get { return _gameState; }
        set { _gameState = value; }
    }
    #endregion

    [SerializeField]
    private MultiplayerState _State;
    #region property
    /// <summary>
    /// Selects which subsystem Update ticks and which branch the disconnect and error handlers
    /// take.
    /// </summary>
    public MultiplayerState State
    {
        get { return _State; }
        set { _State = value; }
    }
    #endregion

	/// <summary>
	/// HOST or GUEST chooses the connect path and the timeout handling; every failure and reset
	/// path sets it back to NONE.
	/// </summary>
	[SerializeField]
	private UserType _userType;//自分がゲストかホストか

    #region property
    public UserType userType
    {
        get { return _userType; }
        set { _userType = value; }
    }
    #endregion

	[SerializeField]
	private bool _isPlayingMulti;//マルチやってるかどうか。

	#region property
	private bool enableGuestSingleMode = true;
	public bool EnableGuestSingleMode{
		get
		{
			return enableGuestSingleMode;
		}

		set{
			enableGuestSingleMode = value;
		}
	}

	private bool m_needSomeoneGuestSingle = true;
	public bool NeedSomeoneGuestSingle{
		get{
			return m_needSomeoneGuestSingle;
		}
		set{
			m_needSomeoneGuestSingle = value;
		}
	}

    /// <summary>
    /// Read-only from outside: set true on connect success and false on failure or reset;
    /// _RetryConnection reconnects only while it is true.
    /// </summary>
    public bool isPlayingMulti
    {
        get { return _isPlayingMulti; }
    }
    #endregion

    // RequestStartGame
	private bool _RequestStartGameCalled;
    #region property
    public bool RequestStartGameCalled
    {
        get { return _RequestStartGameCalled; }
        set { _RequestStartGameCalled = value; }
    }
    #endregion

    // tutorialfinish
	private bool __isFinishedTutorial;

    public bool _isFinishedTutorial
    {
        get { return __isFinishedTutorial; }
        set { __isFinishedTutorial = value; }
    }

	/// <summary>
	/// Reading or writing this static goes through Instance, so it creates the singleton if none
	/// exists.
	/// </summary>
	public static bool isFinishedTutorial
	{
        get { return Instance._isFinishedTutorial; }
		set
        {
            Instance._isFinishedTutorial = value;
        }
	}

	private bool _useMultiKick;
	public bool _UseMultiKick
	{
		get
		{
			return _useMultiKick;
		}
		set
		{
			_useMultiKick = value;
		}
	}
	/// <summary>
	/// Forwards to Instance like isFinishedTutorial; Instance sets it to true when the singleton is
	/// first created.
	/// </summary>
	public static bool UseMultiKick
	{
		get
		{
			return Instance._UseMultiKick;
		}
		set
		{
            Instance._UseMultiKick = value;
		}
	}

    /// <summary>
    /// Copied from server config in StartSocketConnection; it reaches the socket only when the
    /// socket component is created while State is GAME.
    /// </summary>
    private bool _DoRetryConnection = false;
    public bool DoRetryConnection
    {
        get { return _DoRetryConnection; }
    }
    #endregion

    #region instance
	/// <summary>
	/// The object the singleton component lives on, so when the instance came from Instance, go and
	/// base.gameObject are the same object.
	/// </summary>
	private static GameObject go = null;
	private static MultiplayerSystem _instance;

    /// <summary>
    /// Creates the singleton lazily on first access, and DontDestroyOnLoad keeps it alive across
    /// scene loads.
    /// </summary>
    public static MultiplayerSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                go = new GameObject("SINGLETON::MultiplayerSystem");
                DontDestroyOnLoad(go);
                // _instance must be assigned before the next two lines, because the static setters
                // they call go through Instance again; without it each call would create another
                // GameObject and recurse.
                _instance = go.AddComponent<MultiplayerSystem>();
                isFinishedTutorial = DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Multiplayer];
                UseMultiKick = true;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns null instead of creating the singleton, for callers that must not bring it into
    /// existence.
    /// </summary>
    public static MultiplayerSystem RealInstance
    {
        get
        {
            return _instance;
        }
    }
    #endregion

    #region PROPERTY
    /// <summary>
    /// Checks the socket without going through Instance, so it never creates the singleton and
    /// returns false when nothing exists yet.
    /// </summary>
    public static bool IsSocketActive
    {
        get
        {
            if (_instance != null && _instance.socketSystem != null && _instance.socketSystem.isSocketActive())
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Set true on socket connect for both roles and cleared by failure, reset and the self-timeout
    /// in Update; Update requires it true before it checks the timer.
    /// </summary>
    private bool _is_connected;
    public bool is_connected
    {
        get
        {
            return _is_connected;
        }
    }
    public static bool isConnected
    {
        get
        {
            return Instance.is_connected;
        }
    }

    private bool _is_hostConnect;
    public bool is_hostConnect
    {
        get
        {
            return _is_hostConnect;
        }
    }
    public static bool isHostConnect
    {
        get
        {
            return Instance.is_hostConnect;
        }
    }

    private SocketSystem m_socketSystem;

    /// <summary>
    /// Null until StartSocketConnection or CreateSocketSystemFromLoad adds the component.
    /// </summary>
    public static SocketSystem Socket
    {
        get
        {
            return Instance.socketSystem;
        }
    }

    public SocketSystem socketSystem
    {
        get
        {
            return m_socketSystem;
        }
    }

    private MultiplayerLobbySystem m_lobby;

    public static MultiplayerLobbySystem Lobby
    {
        get
        {
            return Instance.LobbySystem;
        }
    }
    /// <summary>
    /// Builds a lobby on first access; the reset paths set m_lobby to null, so the next access
    /// returns a fresh lobby with no carried-over data.
    /// </summary>
    public MultiplayerLobbySystem LobbySystem
    {
        get
        {
            if (m_lobby == null)
            {
                m_lobby = new MultiplayerLobbySystem();
            }

            return m_lobby;
        }
    }

    /// <summary>
    /// Returns the current lobby or null without creating one.
    /// </summary>
    public MultiplayerLobbySystem RealLobbySystem
    {
        get
        {
            return m_lobby;
        }
    }

	#region LOBBYのコード
	private MultiplayerGameSystem m_gameSystem;

	public static MultiplayerGameSystem Game
	{
		get
		{
			return Instance.GameSystem;
		}
	}

	/// <summary>
	/// Same lazy creation as LobbySystem; ResetAllData drops the reference so the next access
	/// builds a new game system.
	/// </summary>
	public MultiplayerGameSystem GameSystem
	{
		get
		{
			if (m_gameSystem == null)
			{
				m_gameSystem = new MultiplayerGameSystem();
			}

			return m_gameSystem;
		}
	}
	#endregion
	/// <summary>
	/// Stored by is_Host_connect so that HostCheck can ping the same host again later.
	/// </summary>
	private int HostID;
	#region 兄弟チェック用Thông tin và データ
	private MultiplayerSystem.BrotherInfoForResult m_BrotherInfo;
	public MultiplayerSystem.BrotherInfoForResult BrotherInfo
	{
		get
		{
			return m_BrotherInfo;
		}
	}
	#endregion
	#region BAN報告_自分以外のユーザーIDとRoomID
	private Dictionary<int ,ReportUserInfo> m_ReportUserList;
	public Dictionary<int , ReportUserInfo> ReportUserDict
	{
		get
		{
			return m_ReportUserList;
		}
		set
		{
			m_ReportUserList = value;
		}
	}
	private List<ResultUserInfo> m_ResultUserList;
	public List<ResultUserInfo> ResultUserDict
	{
		get
		{
			return m_ResultUserList;
		}
	}
	/// <summary>
	/// Replaces any previous list with one entry per ID in the given order; duplicate IDs give
	/// duplicate entries, and a null list throws on Count.
	/// </summary>
	public void InitResultUserList(List<int> _userIDList)
	{
		if (m_ResultUserList != null)
		{
			m_ResultUserList.Clear();
			m_ResultUserList = null;
		}

		m_ResultUserList = new List<ResultUserInfo>();
		for (int i = 0; i < _userIDList.Count; ++i)
		{
			ResultUserInfo _temp = new ResultUserInfo();
			_temp.UserID = _userIDList[i];
			m_ResultUserList.Add(_temp);
		}
	}
	/// <summary>
	/// The previous dictionary is discarded first, so when the black-list system is off
	/// ReportUserDict ends up null. Each entry takes the host ID, names and brother flag from Lobby
	/// and Game, which are created if absent. A duplicate ID makes Dictionary.Add throw, and
	/// MonsterID and SknID stay 0 for users missing from _monsterDict.
	/// </summary>
	public void InitReportUserList(List<int> _userIDList , int _lobbyID ,int _stageID , Dictionary<int , response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER> _monsterDict)
	{
		if (m_ReportUserList != null)
		{
			m_ReportUserList.Clear();
			m_ReportUserList = null;
		}

		if (!masterDataManager.Instance.useMultiBlackListSystem)
		{
			return;
		}

		m_ReportUserList = new Dictionary<int, ReportUserInfo>();
		for (int i = 0; i < _userIDList.Count; ++i)
		{
			ReportUserInfo _temp = new ReportUserInfo();
			_temp.UserID = _userIDList[i];
			_temp.RoomID = _lobbyID;
			_temp.stageID = _stageID;
			_temp.HostID = Lobby.GetHostID();
			_temp.PlayerName = Game.GetNickName(_userIDList[i]);
			_temp.CoreDamage = new Dictionary<int, int>();
			_temp.PlayerSimpleName = Lobby.GetSubName(_userIDList[i]);
			_temp.IsBrother = Lobby.IsMyBrother(_userIDList[i]);
			if (_monsterDict != null && _monsterDict.ContainsKey(_userIDList[i]))
			{
				_temp.MonsterID = _monsterDict[_userIDList[i]].monsterId;
				_temp.SknID = _monsterDict[_userIDList[i]].skinId;
			}
			m_ReportUserList.Add(_userIDList[i], _temp);
		}
	}
	public void ResetReportUserInfo()
	{
		if (m_ReportUserList != null)
		{
			m_ReportUserList.Clear();
			m_ReportUserList = null;
		}
	}
	#endregion
	#region 兄弟

	/// <summary>
	/// A new holder is built on every call; when either argument is null, InitBrotherData returns
	/// early, leaving its list null and its count 0.
	/// </summary>
	public void InitBrotherInfo(List<int> _userIDList, Dictionary<int , response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER> _monsterDict)
	{
		if (m_BrotherInfo != null)
		{
			m_BrotherInfo = null;
		}
		m_BrotherInfo = new MultiplayerSystem.BrotherInfoForResult();
		m_BrotherInfo.InitBrotherData(_userIDList, _monsterDict);
	}

	/// <summary>
	/// Empties the old holder's list before dropping the reference, so callers that still hold the
	/// old object see it emptied.
	/// </summary>
	public void ResetBrotherInfo()
	{
		if (m_BrotherInfo != null)
		{
			m_BrotherInfo.ResetInfo();
		}
		m_BrotherInfo = null;
	}

	#endregion
	#endregion
	#region method
	/// <summary>
	/// Receives a localized title and message when the first connection attempt fails.
	/// </summary>
	private System.Action<string,string> connectionFailure_callback;
	private System.Action _connectionRetry_Success;
	private System.Action _connectionRetry_Failure;

	// #124
	public void	StartSocketConnection(int userID,System.Action<string,string> failure)
	{		
        // Read before the socket is created because a new socket's DoRetry is taken from it; an
        // already existing socket keeps its earlier DoRetry.
        _DoRetryConnection = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseRetry;

        if (m_socketSystem == null)
        {
            // Added to go, the singleton's own object, so the socket shares its lifetime with this
            // component.
            m_socketSystem = go.AddComponent<SocketSystem>();
            if (this.State == MultiplayerState.GAME)
            {
                m_socketSystem.DoRetry = _DoRetryConnection;
            }
            else
            {
                m_socketSystem.DoRetry = false;
            }
        }
        _useMessagePack = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseMessagePack;
        CutPieceData = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseCutPeice;

        float timeOutTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.TimeOutSec;

        // Passes, in order, the piece send interval, the guest keepalive interval and the timeout,
        // all from the same server config block.
        m_socketSystem.SetTimeInsterval(
			masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.PieceSendSec,
			masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.GuestKeepAliveSec,
            timeOutTime
        );

		m_socketSystem.playerID = userID;
        connectionFailure_callback = failure;
        // FailedConnectSocketServer calls ResetSocket on m_socketSystem, which is safe to reach
        // here because the socket was created above when missing.
        if (!string.IsNullOrEmpty(_socketConnectURL))
        {
            m_socketSystem.SetSocketIOConnection(base.gameObject, new System.Action(SuccessConnectSocketServer), new System.Action(FailedConnectSocketServer), _socketConnectURL, _useMessagePack, SOCKET_INDEX_TYPE.FOR_MULTI);
            isFinishedTutorial = DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Multiplayer];
        }
        else {
			FailedConnectSocketServer();
		}
	}

    /// <summary>
    /// The success action is wrapped so that the caller's callback runs first and SetFuncAfterRetry
    /// then registers the receive handlers again. When the socket does not exist yet, the callbacks
    /// are stored but no dead callback is registered.
    /// </summary>
    public void RegisterConnectionRetryCallBack(System.Action _success , System.Action _failure)
    {
        _connectionRetry_Success = new System.Action(
            () =>{
                _success();
                SetFuncAfterRetry();
            }
        );
        _connectionRetry_Failure = _failure;
        if (m_socketSystem != null)
        {
            m_socketSystem.RegisterDeadCallback(RetryConnection);
        }
    }

    public void ResetConnectionRetryCallBack()
    {
        _connectionRetry_Success = null;
        _connectionRetry_Failure = null;
        if (m_socketSystem != null)
        {
            m_socketSystem.RegisterDeadCallback(null);
        }
    }
    /// <summary>
    /// Started by name, so StopCoroutine("_RetryConnection") can stop a pending retry.
    /// </summary>
    void RetryConnection()
    {
        Debug.Log("StartCoroutine _RetryConnection!!!");

        StartCoroutine("_RetryConnection");
    }

    /// <summary>
    /// After a one-second delay, reconnects with the retry callbacks instead of
    /// SuccessConnectSocketServer, so the keepalive coroutines started on the first connect keep
    /// running and only the handlers are re-added.
    /// </summary>
    System.Collections.IEnumerator _RetryConnection()
    {
        yield return new WaitForSeconds(1.0f);

        if(_isPlayingMulti)
        {
            Debug.Log("Start SetSocketIOConnection!!!!!!!!!!!!!!!");
            m_socketSystem.SetSocketIOConnection(base.gameObject, _connectionRetry_Success, _connectionRetry_Failure, _socketConnectURL, _useMessagePack, SOCKET_INDEX_TYPE.FOR_MULTI);
        }
    }

    /// <summary>
    /// Uses _DoRetryConnection, which stays false unless StartSocketConnection has already run in
    /// this session, and takes playerID from the game bridge instead of a parameter.
    /// </summary>
    public void CreateSocketSystemFromLoad()
    {
        if (m_socketSystem == null)
        {
            m_socketSystem = base.gameObject.AddComponent<SocketSystem>();
            if (this.State == MultiplayerState.GAME)
            {
                m_socketSystem.DoRetry = _DoRetryConnection;
            }
            else
            {
                m_socketSystem.DoRetry = false;
            }

            m_socketSystem.playerID = MultiplayerBridgeCode.GetUserIDFromGame();
        }
    }
	/// <summary>
	/// Replaces the whole table, so all earlier users and their timestamps are lost.
	/// </summary>
	public void CreateUsers(){
		UserList = new Dictionary<int, User>();
	}

	/// <summary>
	/// Round-trips the JSON text through JsonSerializer and turns each literal backslash-n into a
	/// real newline; for example the characters a\nb become "a", a line break, then "b".
	/// </summary>
	public string DecodeString(JSONObject _json)
	{
        string deString = HTTP.JsonSerializer.Decode ( _json.ToString()).ToString();
		return deString.Replace ("\\n", "\n");
	}

	// プレイヤーが増えたら追加
	public void addUser(int userID)
	{
		// A known ID is ignored so that its timestamps stay as they are. A new user gets StartTime
		// = now and a full closing time before the host loop can time it out; deviceGrade stays 0
		// until ReciveState fills it.
		if(UserList != null && !UserList.ContainsKey(userID))
		{
			User _user = new User();
			_user.StartTime = Time.realtimeSinceStartup;
			_user.isConnect = true;
			_user.gameState = MultiGameState.NONE;
			_user.State = MultiplayerState.NOT_IN_USE;
			UserList.Add(userID, _user);
		}
	}

	// プレイヤーが減ったら除外
	public void removeUser(int userID)
	{
		if(UserList != null && UserList.ContainsKey(userID))
		{
			UserList.Remove(userID);
		}
	}

	/// <summary>
	/// True when this device runs in asset safe mode or any listed user reported device grade 2.
	/// </summary>
	public bool isExistSafeModeUser()
	{
		if(AssetManager.IsSafeMode())
		{
			return true;
		}

		foreach(KeyValuePair<int, User> _user in UserList)
		{
			if(_user.Value.deviceGrade == 2)
			{
				return true;
			}
		}
		return false;
	}

	private Coroutine m_guestBackGroundCheckCoroutine;

	/// <summary>
	/// Runs until it is stopped by handle and calls _func only while the socket is connected; the
	/// host starts it with a one-second interval.
	/// </summary>
	IEnumerator GuestBackGroundCheck(Action _func ,float _time)
	{
		while(true)
		{
			if(Socket.IsConnected)
			{
				_func();
			}
			yield return new WaitForSeconds(_time);
		}
	}
	/// <summary>
	/// サーバー接続成功
	/// </summary>
	public void SuccessConnectSocketServer(){

		Debug.Log("connect server success!!!!!");
		Debug.Log("socket status ====== " + Socket.IsConnected);
		// The own-connection timer starts now; from here Update times the connection out if
		// nothing refreshes checkMeStartTime within the closing time.
		isCheckingMe = true;
		_isPlayingMulti = true;//マルチプレイを開始
		checkMeStartTime = Time.realtimeSinceStartup;
		// The host sends its own keepalive every HostKeepAliveSec and stops any earlier
		// background-check coroutine so that only one runs.
		if(userType == UserType.HOST){
			_is_connected = true;//ゲストの場合、ホスト情報を入手するまでtrueにしない。（ホストとの繋がりを表示したい。）
			useTimeOutFlag = true;
			checkGuestTimeOut = true;
			noBackGroundUser = new List<int>();
			waitSecondsCallBack(am_i_connect,masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.HostKeepAliveSec);
			if(m_guestBackGroundCheckCoroutine != null)
			{
				StopCoroutine(m_guestBackGroundCheckCoroutine);
			}
			m_guestBackGroundCheckCoroutine = StartCoroutine(GuestBackGroundCheck(guestBackGroundCheck,1f));
			// Host handlers for "M" replies to its own keepalive, "H" pings from guests and "S"
			// state reports.
			Socket.addReceiveAction(am_i_Receive);
			Socket.addReceiveAction(Host_Receive);
            Socket.addReceiveAction(ReciveState);
		}else if(userType == UserType.GUEST){
			// A guest registers no host handlers and starts no keepalive here; its link to the
			// host is checked through is_Host_connect and Host_Connected.
			_is_connected = true;//サーバー接続してるので、connectedを成功させる
			_is_hostConnect = true;//サーバー接続してるので、connectedを成功させる
			useTimeOutFlag = true;
		}


		// Config values only override when positive; otherwise the earlier values stay (30 and 5
		// by default).
		if(masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.TimeOutSec > 0){
			m_closingTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.TimeOutSec;
		}

		if(masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.GuestStatusMarginSec > 0){
			m_GuestStatusMarginTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.GuestStatusMarginSec;
		}

                Debug.Log("closing time == " + m_closingTime);
                Debug.Log("guestMargin time == " + m_GuestStatusMarginTime);
		// Registered for both roles, so response checks, lobby responses and server errors are
		// handled whatever the role.
		Socket.addCheckResponse();//レスポンスチェックを常時動く
		Socket.addReceiveAction(Lobby.checkResponseData);
		Socket.addReceiveAction(ErrorHappen);

	}

    /// <summary>
    /// Registers the host handlers whatever userType is, and adds the lobby response handler only
    /// while State is LOBBY.
    /// </summary>
    private void SetFuncAfterRetry()
    {
        Socket.addReceiveAction(am_i_Receive);
        Socket.addReceiveAction(Host_Receive);
        Socket.addReceiveAction(ReciveState);
        Socket.addCheckResponse();
        Socket.addReceiveAction(ErrorHappen);
        if (this.State == MultiplayerState.LOBBY)
        {
            Socket.addReceiveAction(Lobby.checkResponseData);
        }
    }
	/// <summary>
	/// サーバー接続失敗
	/// </summary>
	public void FailedConnectSocketServer(){
		Debug.Log("Oh my God. Failed connect...");
		// Clears every liveness flag so that Update stops timeout checks and _RetryConnection no
		// longer reconnects.
		isCheckingMe = false;
		_is_connected = false;
		_is_hostConnect = false;
		_isPlayingMulti = false;//マルチプレイを終了
		checkGuestTimeOut = false;
		useTimeOutFlag = false;
		m_socketSystem.ResetSocket();
		userType = UserType.NONE;

		// The same localization key gives both title and message; nothing is shown when no failure
		// callback was given.
		if(connectionFailure_callback != null){
			// チェック 通信エラー
			string title = UIManager.LocalizeTitleKey("ERROR_DISCONNECT_SOCKET_SERVER");
			connectionFailure_callback(title ,UIManager.LocalizeKey("ERROR_DISCONNECT_SOCKET_SERVER"));
		}

	}

	/// <summary>
	/// Clears the user table but keeps the dictionary object, and stops the keepalive loop, which
	/// was started by the name "wait".
	/// </summary>
	public void ResetGameSocket()
	{
		if(UserList != null)
		{
			UserList.Clear();
		}

		if(m_socketSystem != null)
		{
			m_socketSystem.ResetSocket();
		}

		userType = UserType.NONE;
		// Coroutines started by name can only be stopped by name. GuestBackGroundCheck is started
		// through an IEnumerator in SuccessConnectSocketServer, so it is stopped through its handle.
		StopCoroutine("wait");
		StopCoroutine("GuestBackGroundCheck");
		if(m_guestBackGroundCheckCoroutine != null)
		{
			StopCoroutine(m_guestBackGroundCheckCoroutine);
			m_guestBackGroundCheckCoroutine = null;
		}
		// The flags are cleared after the coroutines stop, so no keepalive or timeout check runs
		// in between.
		isCheckingMe = false;
		_is_connected = false;
		_is_hostConnect = false;
		_isPlayingMulti = false;
		useTimeOutFlag = false;
		checkGuestTimeOut = false;
	}

	/// <summary>
	/// A guest pings the host with "H"=1; the socket calls Host_Connected on success and
	/// Host_Disconnected on failure. Nothing is sent while there is no socket.
	/// </summary>
	public void is_Host_connect(int hostID)
	{
		if(m_socketSystem != null){
			HostID = hostID;
			Message msg = new Message(SendCategory.FROM_SENDER, Host_Connected ,Host_Disconnected ,MultiplayerBridgeCode.GetUserIDFromGame(),SOCKET_INDEX_TYPE.FOR_MULTI);
            msg.socketAddToList(hostID.ToString());
            msg.SetUserList(new List<int> (){ hostID});
			msg.socketAddDataList("H", 1);
			Socket.AddMessage(msg);
		}
	}

	/// <summary>
	/// Forms a loop with HostCheck: is_Host_connect, then Host_Connected, then a wait of
	/// GuestKeepAliveSec, then is_Host_connect again. With closing time 30, a last check at 100 and
	/// now 131, 31 &gt; 30 so the host counts as gone; otherwise the timer restarts and the next
	/// ping is queued unless the host has already sent its result.
	/// </summary>
	void Host_Connected(){
		if(Time.realtimeSinceStartup - checkMeStartTime > _closingTime){
			Debug.Log("I'm Time out... time : " + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"));
			Host_Disconnected(null);//切断処理
		}else{
			checkMeStartTime = Time.realtimeSinceStartup;
			if(!Game.isHostSendResultSuccess())
			{
				StartCoroutine("HostCheck" , masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.GuestKeepAliveSec);
			}
		}
	}
	/// <summary>
	/// ゲスト・・・HostIDが判明してることに使用
	/// </summary>
	private IEnumerator HostCheck(float _waitime)
	{
		// Waits the guest keepalive interval before pinging again, so consecutive pings are spaced
		// by that interval.
		yield return new WaitForSeconds(_waitime);
		is_Host_connect(HostID);
	}

	/// <summary>
	/// In LOBBY it acts only when a disband callback is set: report, callback, back to
	/// SELECT_LOBBY, drop the lobby, reset the socket. In GAME it clears the connection flags and
	/// quits the game if a game system exists; other states are ignored.
	/// </summary>
	void Host_Disconnected(List<int> temp)
	{
		Debug.Log("in the Host_Disconnected time : " + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"));
		if(State == MultiplayerState.LOBBY)
		{
			if (Lobby.Disband_callback != null)
			{
				string title = UIManager.LocalizeTitleKey("MULTI_DISCONECT_ROOM_GUEST");

				if (m_lobby != null && m_lobby.Disband_callback != null)
				{
                    UIUtil.reserveReportError(masterDataManager.REPORT_NET_ERROR.MULTI_DISBAND_ERR, "Host_Disconnected", "MULTI_DISCONECT_ROOM_GUEST", title, "OnDisband");
					m_lobby.Disband_callback(title ,UIManager.LocalizeKey("MULTI_DISCONECT_ROOM_GUEST"));
				}

                Instance.State = MultiplayerState.SELECT_LOBBY;
				// MessageBoxでホストが切断。処理が終わったらソケットを切る
                if (m_lobby != null)
                {
                    m_lobby.ResetLobbyData();
                    m_lobby = null;
                }

                ResetGameSocket();
			}
		}else if(State == MultiplayerState.GAME)
		{
			// チェック 通信エラー
			_is_connected = false;
			_is_hostConnect = false;
			if(m_gameSystem != null){
				Game.QuitGame("Host_Disconnected");
			}
		}
	}
		
	/// <summary>
	/// Host side of the guest ping: messages without "H" are ignored, and a known sender's
	/// StartTime is refreshed so Update does not time it out. Guests ping every GuestKeepAliveSec,
	/// so that interval has to stay below the closing time.
	/// </summary>
	public void Host_Receive(JSONObject data)
	{
		if(data == null){
			return;
		}

		if(data != null)
		{
			if(data["H"] == null){
				return;
			}

			// A missing "from" reads as 0 and is skipped, as are senders not in UserList.
			int FromUserID = data.GetInt("from",0);
			if(FromUserID != 0)
			{
				if(UserList.ContainsKey(FromUserID))
				{
					UserList[FromUserID].StartTime = Time.realtimeSinceStartup;
				}
			}
		}
	}
	/// <summary>
	/// ホスト・・・自分生きてるよーー
	/// </summary>
	public void am_i_connect()
	{
		// Addressed to this user's own ID with "M"=1; when such a message comes back, am_i_Receive
		// resets the host's own timer.
		Message jsonString = new Message(SendCategory.SEND_ONCE, null, null, MultiplayerBridgeCode.GetUserIDFromGame(),SOCKET_INDEX_TYPE.FOR_MULTI);
		jsonString.socketAddToList(MultiplayerBridgeCode.GetUserIDFromGame().ToString());
		jsonString.socketAddDataList("M",1);
		
		// The encoding follows the connection's MessagePack setting so the payload matches what
		// the socket was opened with.
		if(_useMessagePack){
			Socket.AddMessage(jsonString.GetByte());
		}else{
			Socket.AddMessage(jsonString.GetString());
		}
	}

	/// <summary>
	/// ホスト・・・あなたが生きてる返答が来ました。ゲストにはホストの所在がわかるように答える
	/// </summary>
	public void am_i_Receive(JSONObject data)
	{
		if(data == null){
			return;
		}

		if(data["M"] == null)
		{
			return;
		}

		// Only "M" equal to 1 refreshes the own timer; any other value is ignored.
		if(data.GetInt("M",0) == 1)
		{
			checkMeStartTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Shared by every wait loop, which reads it on each pass, so a later waitSecondsCallBack also
	/// changes the interval of a loop that is already running.
	/// </summary>
	float waitTime;

	public void waitSecondsCallBack(Action func,float sec)
	{
		waitTime = sec;
		// Started by name so that ResetGameSocket can stop it with StopCoroutine("wait").
		StartCoroutine("wait",func);
	}

	/// <summary>
	/// Never ends by itself: while disconnected or with timeouts off it skips func but keeps
	/// looping.
	/// </summary>
	IEnumerator wait(Action func)
	{
		while(true)
		{
			if(Socket.IsConnected && useTimeOutFlag)
			{
				func();
			}
			yield return new WaitForSeconds(waitTime);
		}		
	}

	#region connectionが保たれているinterior
	/// <summary>
	/// Resets the own timer and, for a host, every user's StartTime, so time spent while timeouts
	/// were off does not count; the second log shows how long that was.
	/// </summary>
	public void UseTimeOut(){
		Debug.Log("-----------------------------------Use Time Out!!");
		Debug.Log("-----------------------------------loading time is " + (Time.realtimeSinceStartup - checkMeStartTime));
		useTimeOutFlag = true;
		checkMeStartTime = Time.realtimeSinceStartup;
		if(userType == UserType.HOST)
		{
			checkGuestTimeOut = true;
			if(UserList != null && UserList.Count > 0)
			{
				foreach(int id in UserList.Keys)
				{
					UserList[id].StartTime = Time.realtimeSinceStartup;
				}
			}
		}
		if(m_socketSystem != null)
		{
			m_socketSystem.UseTimeOut();
		}
	}

	/// <summary>
	/// Also resets the own timer, so re-enabling later starts from a fresh point.
	/// </summary>
	public void DoNotUserTimeOut(){
		Debug.Log("-----------------------------------We do not use own time out!");
		checkMeStartTime = Time.realtimeSinceStartup;
		useTimeOutFlag = false;
		if(userType == UserType.HOST)
		{
			checkGuestTimeOut = false;
		}
		if(m_socketSystem != null)
		{
			m_socketSystem.DoNotUseTimeOut();
		}
	}
	#endregion
	/// <summary>
	/// Reacts only to type "system_error"; any other type is ignored.
	/// </summary>
	void ErrorHappen(JSONObject data)
	{
		if(data == null){
			return;
		}

		if(data["type"] == null)
		{
			return;
		}

		string type = data.GetString("type",string.Empty);
		if(type == "system_error")
		{
			Debug.Log("api or socket server error happend");
			// This branch sets State to NOT_IN_USE whether or not a disband callback exists, so
			// the NOT_IN_USE check below also runs FailedConnectSocketServer right after
			// ResetGameSocket.
			if(State == MultiplayerState.LOBBY){
				if (Lobby.Disband_callback != null)
				{
					string title = UIManager.LocalizeTitleKey("ERROR_SOCKET_SERVER_ROOM");
                    UIUtil.reserveReportError(masterDataManager.REPORT_NET_ERROR.MULTI_DISBAND_ERR, "ErrorHappen LOBBY", "ERROR_SOCKET_SERVER_ROOM", title, "OnDisband");
					Lobby.Disband_callback(title ,UIManager.LocalizeKey("ERROR_SOCKET_SERVER_ROOM"));
                    if (m_lobby != null)
                    {
                        m_lobby.ResetLobbyData();
				        m_lobby = null;
                    }
                }
				State = MultiplayerState.NOT_IN_USE;
				ResetGameSocket();
			}
			if(State == MultiplayerState.GAME)
			{
				Game.QuitGame("ErrorHappen");
			}
			if(State == MultiplayerState.NOT_IN_USE || State == MultiplayerState.SELECT_LOBBY)
			{
				FailedConnectSocketServer();
			}
		}
	}

	#region ホストのみreceive system
	/// <summary>
	/// Needs both lobby and socket; asks the server through activity ID 120104 to remove
	/// targetUserId from the current room.
	/// </summary>
	public void kickUser(int userID){
		Debug.Log("kick user called!!!!!!!!!!!!!!!!");
		if(m_lobby == null || m_socketSystem == null){
			return;
		}
		
		Message socketMsg =  new Message(SendCategory.VIA_SERVER,null,null, MultiplayerBridgeCode.GetUserIDFromGame(),SOCKET_INDEX_TYPE.FOR_MULTI);
		var _dict = new Dictionary<string, object>();
		_dict.Add("roomId",m_lobby.GetLobbyID());
		_dict.Add("targetUserId",userID);
		socketMsg.socketAddActivityList(120104.ToString(),_dict);
		Socket.Send(socketMsg);
	}
    #endregion

    // guestが同時にBack Groundしてしまっているかどうか。ホストが通信不良の誤解で、ゲストがそのままにしないように。
    private void guestBackGroundCheck()
    {
        // Host-side tick: records whether any connected guest reported BACK_GROUND, and holds the
        // others' StateTime at now while that is true.
        bool isAnyGuestGoToBackGround = false;
		if(UserList == null || UserList.Count == 0)
		{
			return;
		}
        // Iterates over a copy of the keys so the dictionary can change during the loop.
        List<int > idList = new List<int>(UserList.Keys);
        foreach (int id in idList)
        {
			if(UserList.ContainsKey(id)){
	            // 現在のBGトライ中ではなくState=4だった人がいたらGoTaobg＝true
	            // State: サーバー接続してからは０を送らないので、0が送られてきたら生きていない。
	            if (UserList[id].isConnect && UserList[id].State == MultiplayerState.BACK_GROUND)
	            {
	                isAnyGuestGoToBackGround = true;
	            }
	            else if (UserList[id].State != MultiplayerState.NOT_IN_USE)
	            {
	                noBackGroundUser.Add(id);
	            }
			}
        }

        // Exposed through SomeoneGoToBackGround for the lobby and game code to read.
        someoneGoToBackGround = isAnyGuestGoToBackGround;

        if (someoneGoToBackGround)
        {
            for (int i = 0; i < noBackGroundUser.Count; ++i)
            {
				if(UserList.ContainsKey(noBackGroundUser[i])){
                	UserList[noBackGroundUser[i]].StateTime = Time.realtimeSinceStartup;
				}
            }
        }
        else
        {
            // Cleared only when nobody is in the background, so the list grows on every tick while
            // someone is.
            noBackGroundUser.Clear();
        }
    }

	private bool someoneGoToBackGround;
	public bool SomeoneGoToBackGround{
		get{
			return someoneGoToBackGround;
		}
	}


	/// <summary>
	/// Set and cleared by OnApplicationPause.
	/// </summary>
	private bool _isBackGround_Me;

	public bool IsBackGround{
		get{
			return _isBackGround_Me;
		}
	}


	private const float ContinueChargeTime=180f;

	/// <summary>
	/// Default 30 seconds; replaced by TimeOutSec when it is positive at connect, by
	/// BackGroundLimit while a host is paused, and by TimeOutSec again when the host resumes within
	/// the limit.
	/// </summary>
	private float m_closingTime = 30f;
	public float _closingTime
	{
		get
		{
			return m_closingTime;
		}
	}
	public static float ClosingTime{
		get{
			return Instance._closingTime;
		}
	}

	/// <summary>
	/// Default 5 seconds; replaced by GuestStatusMarginSec at connect when that value is positive.
	/// </summary>
	private float m_GuestStatusMarginTime = 5;
	public float _GuestStatusMarginTime
	{
		get
		{
			return m_GuestStatusMarginTime;
		}
	}
	public static float GuestStatusMarginTime{
		get{
			return Instance._GuestStatusMarginTime;
		}
	}

	#region Nó đã kết nối hay chưa
	void Update()
	{
		// Only one subsystem is ticked per frame, chosen by State; other states tick neither.
		if(State == MultiplayerState.LOBBY){
			Lobby.update();	
		}

		if(State == MultiplayerState.GAME){
			Game.update();	
		}

		// The self-timeout fires at most once per connection: _is_connected is cleared at once,
		// and the reset paths also clear isCheckingMe.
		if(isCheckingMe && is_connected && useTimeOutFlag && Time.realtimeSinceStartup - checkMeStartTime > _closingTime){
			Debug.Log("I'm time out......." + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"));
			Debug.Log("status => " + State.ToString());
			_is_connected = false;

			// Checked before the LOBBY branch, so a LOBBY timeout that sets NOT_IN_USE below does
			// not also fail the connection in the same frame.
			if(State == MultiplayerState.NOT_IN_USE || State == MultiplayerState.SELECT_LOBBY)
			{
				FailedConnectSocketServer();
			}

			// A host in the lobby disbands and resets itself; a guest goes through
			// Host_Disconnected, which needs a disband callback before it resets anything.
			if(State == MultiplayerState.LOBBY){
				if(userType == UserType.HOST){
					if (m_lobby != null && Lobby.Disband_callback != null)
					{
						Debug.Log("call Disband_callback!!");
						string title = UIManager.LocalizeTitleKey("MULTI_DISCONECT_ROOM_HOST");
                        UIUtil.reserveReportError(masterDataManager.REPORT_NET_ERROR.MULTI_DISBAND_ERR, "Update LOBBY", "MULTI_DISCONECT_ROOM_HOST", title, "OnDisband");
						Lobby.Disband_callback(title ,UIManager.LocalizeKey("MULTI_DISCONECT_ROOM_HOST"));
					}
                    if (m_lobby != null)
                    {
                        m_lobby.ResetLobbyData();
					    m_lobby = null;
                    }
					Instance.State = MultiplayerState.NOT_IN_USE;
					ResetGameSocket();
				}else if(userType == UserType.GUEST){
					Host_Disconnected(null);
				}
			}

			// The host reports, resets the socket (which also empties UserList so the per-user
			// loop below finds no users) and clears the guest flag; a guest quits the game.
			if(State == MultiplayerState.GAME){
				// チェック 通信エラー
				_is_connected = false;
				if(userType == UserType.HOST && m_gameSystem != null){
					// #670
					if (UIUtil.isReportErrorActive(masterDataManager.REPORT_NET_ERROR.MULTI_QUITGAME_ERR))
					{
						string forErrorRepo = m_gameSystem.getInfoForErrorReport();
                        string processString = "Update GAME HOST";
                        if (Game.IsExistSafeModeUser)
                        {
                            processString += "_INCLOW";
                        }
                        UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.MULTI_QUITGAME_ERR, processString, "SelfReset", string.Empty, string.Empty, forErrorRepo);
					}
					ResetGameSocket();
					Game.SetGuestFlagFalse();//用ホスト側のままフラグを変更しないと、教えてきたときにホストがAP消費してまう
				}
				if(userType == UserType.GUEST && m_gameSystem != null){
					Game.QuitGame("Update GAME");
				}
			}
		}

		// Host-only per-user timeout over a copy of the keys, because kickUser and escapeUser may
		// change the table.
		if(checkGuestTimeOut && UserList != null && UserList.Count > 0){
			List<int > idList = new List<int>(UserList.Keys);
			foreach(int id in idList)
			{
				// With closing time 30, StartTime 10 and now 41, 31 > 30 so the user is marked
				// gone; isConnect = false keeps the same user from being handled again.
				if(Time.realtimeSinceStartup - UserList[id].StartTime > _closingTime && UserList[id].isConnect){
					UserList[id].isConnect = false;
					UserList[id].State = MultiplayerState.NOT_IN_USE;
					UserList[id].gameState = MultiGameState.NONE;
					if(State == MultiplayerState.LOBBY && m_lobby != null){
						Lobby.OtherTimeOut(id);
						kickUser(id);
					}
					if(State == MultiplayerState.GAME && m_gameSystem != null){
						Game.escapeUser(id , "Update");
					}
				}
			}
		}
	}
	#endregion
	#region Thêm logic giao dịch ronin
	/// <summary>
	/// Warns at half the closing time: with 30 seconds it returns true once more than 15 seconds
	/// pass without a refresh.
	/// </summary>
	public bool isSelfHostMaybeTimeOut(){
		if(isCheckingMe && is_connected && useTimeOutFlag && Time.realtimeSinceStartup - checkMeStartTime > _closingTime * 0.5f){
			return true;
		}else{
			return false;
		}
	}
	#endregion

	#region GPS

	/// <summary>
	/// MultiGPSMode selects which of the two location flags HasGPSLocation returns.
	/// </summary>
	public MULTI_GPS_STATE MultiGPSState;
	public MULTI_GPS_MODE MultiGPSMode;

    public bool HasForceGPSLocation { get { return m_HasFroceGPSLocation; } set { m_HasFroceGPSLocation = value; } }

	/// <summary>
	/// Starts only when location services are stopped: the callback is stored and invoked by
	/// co_ForceUpdateLocation after the permission result. Otherwise the callback runs at once.
	/// </summary>
	public void StartFroceGetGPS(Action _FinishTryLoadGps)
	{
		// #215
		GPS_UPDATE_TIMEOUT_SEC = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.GPSTimeOutSec;

        if(Input.location.status == LocationServiceStatus.Stopped)
        {
            m_GPSForceUpdateCallBack = _FinishTryLoadGps;
            m_HasFroceGPSLocation = false;
            NpGPSController.Instance.OnGPSPermissionResult = CbForceUpdateLocation;
            NpGPSController.Instance.Init();
        }
        else if (_FinishTryLoadGps != null)
        {
            _FinishTryLoadGps();
        }
	}

	IEnumerator co_ForceUpdateLocation()
	{
        // Check if user has location service enabled
        if (!Input.location.isEnabledByUser) {
            // With location disabled by the user, the attempt still counts as finished: the flag
            // is set, fallback coordinates are stored and reported, and the callback runs after
            // the end of the frame.
            Debug.Log("Input.location.isEnabledByUser is FALSE!");
            m_HasFroceGPSLocation = true;
            if (m_GPSForceUpdateCallBack != null)
            {
                yield return new WaitForEndOfFrame();
                this.MultiGPSState = MULTI_GPS_STATE.USER_DEVICE_DISABLE;
                m_longitude = INIT_ALT_LONGITUDE;
                m_latitude = INIT_ALT_LATITUDE;
                this.reportLocationInfo(this.m_longitude, this.m_latitude, this.MultiGPSState, NpGPSController.SETTING_LOCÅTION_STATE.DISABLE, false, true);
                m_GPSForceUpdateCallBack();
                m_GPSForceUpdateCallBack = null;
            }
			yield break;
        }

        NpGPSController.SETTING_LOCÅTION_STATE locState = NpGPSController.Instance.IsSettingsLocationServicesEnabled();
        // With network-only or unconfigured settings, network location is requested instead of
        // GPS.
        if (locState == NpGPSController.SETTING_LOCÅTION_STATE.NOT_CONFIGURED || locState == NpGPSController.SETTING_LOCÅTION_STATE.ENABLE_NETWORK_ONLY)
        {
            NpGPSController.Instance.StartLocation(false, true);
        }
        else
        {
            NpGPSController.Instance.StartLocation(true, false);
        }

		Debug.Log("<color=cyan>NpGPSController start!</color>");

        // Polls once per second; with a 20-second timeout it waits at most about 20 seconds.
        int maxWait = GPS_UPDATE_TIMEOUT_SEC;
        while (!NpGPSController.Instance.GetIsFinishGpsEnable() && maxWait > 0)
        {
            yield return new WaitForSeconds(1f);
            maxWait--;
        }        

        Debug.Log("finished GPS : maxWait -> " + maxWait);

        // Any state other than 200 falls back to the fixed coordinates; 400 is recorded as
        // USER_DEVICE_DISABLE and a timeout as TIME_OUT.
        if (maxWait <= 0 || NpGPSController.Instance.GetGpsEnableState() != 200)
        {
            // Could not resolve location in time
            Debug.Log("time out or state does not enable");
            if (maxWait <= 0)
                this.MultiGPSState = MULTI_GPS_STATE.TIME_OUT;
            if (NpGPSController.Instance.GetGpsEnableState() == 400)
                this.MultiGPSState = MULTI_GPS_STATE.USER_DEVICE_DISABLE;

            m_HasFroceGPSLocation = true;
            m_longitude = INIT_ALT_LONGITUDE;
            m_latitude = INIT_ALT_LATITUDE;
        }
        else
        {
            Debug.Log("get gps location success");
            m_HasFroceGPSLocation = true;
            m_longitude = float.Parse(NpGPSController.Instance.GetLongitude());
            m_latitude = float.Parse(NpGPSController.Instance.GetLatitude());
            // Only non-zero coordinates count as success and are cached in PlayerPrefs; a zero on
            // either axis leaves MultiGPSState unchanged although the flag is already set.
            if (!Mathf.Approximately(m_longitude, 0.0f) && !Mathf.Approximately(m_latitude, 0.0f))
            {
                this.MultiGPSState = MULTI_GPS_STATE.GET_LOCATION_SUCCESS;
                PlayerPrefs.SetFloat("LastLatitude", m_latitude);
                PlayerPrefs.SetFloat("LastLongitude", m_longitude);
                PlayerPrefs.SetInt("LastLocationTime", GetTimeNow());
                PlayerPrefs.Save();
            }
        }
        // Location services are stopped before reporting, so they do not keep running after the
        // attempt.
        NpGPSController.Instance.StopLocation();
        this.reportLocationInfo(this.m_longitude, this.m_latitude, this.MultiGPSState, locState, true, true);

        if (m_GPSForceUpdateCallBack != null)
        {            
            Debug.Log("call update callback");
            m_GPSForceUpdateCallBack();
            m_GPSForceUpdateCallBack = null;
        }

        Debug.Log("finish force update location");
	}

    /// <summary>
    /// Runs only while location services are stopped and either nothing has been fetched yet
    /// (timestamp below 0) or more than 600 seconds passed since the timestamp.
    /// </summary>
    public void UpdateLocation()
    {
        Debug.Log("<color=cyan>Update Location!!!</color>");

		// #215
		GPS_UPDATE_TIMEOUT_SEC = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.GPSTimeOutSec;

        if( Input.location.status == LocationServiceStatus.Stopped &&
            ( ((!m_HasGPSLocation) && m_GPSUpdateTimeStamp < 0) || (Time.realtimeSinceStartup - m_GPSUpdateTimeStamp) > 600))
		{
			m_HasGPSLocation = false;
			// Pushing the timestamp ahead blocks repeat starts while a fetch runs: at now 100 with
			// timeout 20 it becomes 120, so the elapsed time stays negative and not above 600.
			// Success sets it to now; failure sets it to -1 so a retry can start.
			m_GPSUpdateTimeStamp = Time.realtimeSinceStartup + GPS_UPDATE_TIMEOUT_SEC;
            NpGPSController.Instance.OnGPSPermissionResult = CbUpdateLocation;
            NpGPSController.Instance.Init();

        }
        else
        {
            Debug.Log("<color=cyan>didnt call co_UpdateLocation</color>");
        }
    }

	private float m_longitude;
	public float GetLongitude(){return m_longitude;}
	private float m_latitude;
	public float GetLatitude(){return m_latitude;}

    private bool m_HasFroceGPSLocation;
    private bool m_HasGPSLocation;
    private System.Action m_GPSForceUpdateCallBack;
    private System.Action m_GPSUpdateCallback;
	/// <summary>
	/// -1 means no fetch is running or remembered.
	/// </summary>
	private float m_GPSUpdateTimeStamp = -1;

    public void RegisterGPSUpdateCallback(System.Action callback)
    {
        m_GPSUpdateCallback = callback;
    }

    public void GPSUpdateCallbackNull()
    {
        if (m_GPSUpdateCallback != null)
        {
            m_GPSUpdateCallback = null;
        }
    }

    /// <summary>
    /// Modes other than the two listed fall back to the normal flag.
    /// </summary>
    public bool HasGPSLocation()
    {
		switch(MultiGPSMode){
		case MULTI_GPS_MODE.MODE_NORMAL:
			return m_HasGPSLocation;
		case MULTI_GPS_MODE.MODE_FORCE:
			return m_HasFroceGPSLocation;
		}

		return m_HasGPSLocation;
    }

	/// <summary>
	/// Static and in seconds; both GPS entry points overwrite it from server config before
	/// starting.
	/// </summary>
	private static int GPS_UPDATE_TIMEOUT_SEC = 20;

	#region GPS關連
	/// 位置情報関連の追加ロジック
	public enum MULTI_GPS_MODE{
		MODE_NORMAL = 0,	// 既存
		MODE_FORCE	= 1,	// 強制GPS与奪
	}

	public enum MULTI_GPS_STATE{
		NONE = 0,
		USER_DEVICE_DISABLE = 1,
		TIME_OUT = 2,
		GET_LOCATION_SUCCESS = 3,
	};
	#endregion

	// 位置情報報告 : 強制取得
	private void reportLocationInfo(float _longi , float _lati , MULTI_GPS_STATE _gpsStat , NpGPSController.SETTING_LOCÅTION_STATE setting ,bool isStarted = true,  bool isForce = true)
	{
		// Nothing is sent unless this report type is enabled in the fast-config switches.
		if(!masterDataManager.Instance.isEnableFastConfReport(masterDataManager.FC_SB_REPORT_BF.FORCE_LOCATION_INFO)){
			return;
		}
		
		string stVal = string.Empty;
		try
		{
			NetworkReachability _nreach = Application.internetReachability;
			if(isForce){
				stVal = "FORCE";
			}
			// Produces text such as "FORCE nreach:1 gpstat:3 setting:2 longi:… lati:… isS:True";
			// without isForce the string starts with " nreach".
			stVal += " nreach:" + (int)_nreach + " gpstat:" + (int)_gpsStat + " setting:" + (int)setting + " longi:" + _longi + " lati:" + _lati + " isS:" + isStarted;
		}
		catch (System.Exception e)
		{
			// Any exception while building the text replaces the whole text with its message, so a
			// report is still sent.
			stVal = "excep:" + e.Message;
		}
		UIUtil.reportGeneralLog(stVal ,UIUtil.GENERAL_LOG_TYPE.TYPE_FORCE_LOCATION_INFO);
	}

    //GPSキャッシュは存在する
	public bool HasGPSCache()
	{
		// PlayerPrefs.GetFloat returns 0 for a missing key, so with no cache this reads 0 and
		// returns false; only longitude is checked.
		float _prefslon = PlayerPrefs.GetFloat("LastLongitude");
		if(!Mathf.Approximately(_prefslon, 0.0f)){
			return true;
		}

		return false;
	}

    IEnumerator co_UpdateLocation()
    {
        Debug.Log("<color=cyan>co_UpdateLocation.......</color>");
        // With location disabled, the cached coordinates are used; when none exist and
        // ALLOW_GPS_OFF is enabled, the fixed fallback counts as a location.
        if (!Input.location.isEnabledByUser)
        {
            Debug.Log("<color=cyan>Input.location.isEnabledByUser is FALSE -> START</color>");
            m_longitude = PlayerPrefs.GetFloat("LastLongitude");
            m_latitude = PlayerPrefs.GetFloat("LastLatitude");
            
            Debug.Log("longitude === " + m_longitude + " , latitude === " + m_latitude);
            
            if (!Mathf.Approximately(m_longitude, 0.0f) && !Mathf.Approximately(m_latitude, 0.0f))
            {
                m_HasGPSLocation = true;
            }
            else
            {
                m_HasGPSLocation = false;
                if (masterDataManager.Instance.isEnableMultiPlay(masterDataManager.CTRL_MULTIPLAY.ALLOW_GPS_OFF))
                {
                    m_longitude = INIT_ALT_LONGITUDE;
                    m_latitude = INIT_ALT_LATITUDE;
                    m_HasGPSLocation = true;
                }
            }

            m_GPSUpdateTimeStamp = -1;

            if (m_GPSUpdateCallback != null)
            {
                Debug.Log("<color=cyan>call m_GPSUpdateCallback 1</color>");
                // The callback is checked again after the frame ends because GPSUpdateCallbackNull
                // may have cleared it meanwhile.
                yield return new WaitForEndOfFrame();
                if (m_GPSUpdateCallback != null)
                {
                    m_GPSUpdateCallback();
                }
                m_GPSUpdateCallback = null;
            }

            Debug.Log("<color=cyan>Input.location.isEnabledByUser is FALSE -> END</color>");
			yield break;
        }

        NpGPSController.SETTING_LOCÅTION_STATE locState = NpGPSController.Instance.IsSettingsLocationServicesEnabled();
        Debug.Log("<color=cyan>##### locState=" + locState + "</color>");
        if (locState == NpGPSController.SETTING_LOCÅTION_STATE.NOT_CONFIGURED || locState == NpGPSController.SETTING_LOCÅTION_STATE.ENABLE_NETWORK_ONLY)
        {
            NpGPSController.Instance.StartLocation(false, true);
        }
        else
        {
            NpGPSController.Instance.StartLocation(true, false);
        }


        Debug.Log("<color=cyan>NpGPSController start!</color>");
        
        int maxWait = GPS_UPDATE_TIMEOUT_SEC;
        while (!NpGPSController.Instance.GetIsFinishGpsEnable() && maxWait > 0)
        {
            yield return new WaitForSeconds(1.0f);
            Debug.Log("wait gps..." + maxWait);
            maxWait--;
        }

        Debug.Log("finished GPS : maxWait -> " + maxWait);

        // On timeout or a non-200 state, the timestamp goes back to -1 so the next UpdateLocation
        // may start at once.
        if (maxWait <= 0 || NpGPSController.Instance.GetGpsEnableState() != 200)
        {
            // Could not resolve location in time
            m_HasGPSLocation = false;
            m_GPSUpdateTimeStamp = -1;

            Debug.Log("<color=red>Unable to determine device location</color>");
        }
        else
        {
            m_HasGPSLocation = true;
            m_GPSUpdateTimeStamp = Time.realtimeSinceStartup;

            Debug.Log("Location: "+ NpGPSController.Instance.GetLatitude() + " "+ NpGPSController.Instance.GetLongitude()); 

            m_longitude = float.Parse(NpGPSController.Instance.GetLongitude());
            m_latitude = float.Parse(NpGPSController.Instance.GetLatitude());

            if (!Mathf.Approximately(m_longitude, 0.0f) && !Mathf.Approximately(m_latitude, 0.0f))
            {
                this.MultiGPSState = MULTI_GPS_STATE.GET_LOCATION_SUCCESS;
                // The force flag is set only here, when both coordinates are non-zero.
                m_HasFroceGPSLocation = true;    //取れている場合だけON
                PlayerPrefs.SetFloat("LastLatitude", m_latitude);
                PlayerPrefs.SetFloat("LastLongitude", m_longitude);
                PlayerPrefs.SetInt("LastLocationTime", GetTimeNow());
                PlayerPrefs.Save();
                Debug.Log("<color=cyan>save GPS Data !!!!!!!!!!!!!!!</color>");
            }
        }

        Debug.Log("<color=cyan>NpGPSController stop!!</color>");
		NpGPSController.Instance.StopLocation();


		#region GPS取得の失敗に代わる代替案
		// GPS取得に失敗した場合は過去取得した値を後処理 -> 該当の値を設定
		if(m_HasGPSLocation == false){
			m_longitude = PlayerPrefs.GetFloat("LastLongitude");
			m_latitude = PlayerPrefs.GetFloat("LastLatitude");
			Debug.Log("PlayerPrefs longitude === " + m_longitude + " , latitude === " + m_latitude);
			if (!Mathf.Approximately(m_longitude, 0.0f) && !Mathf.Approximately(m_latitude, 0.0f))
			{
				Debug.Log("-- use PlayerPrefs data!");
				m_HasGPSLocation = true;
			}
			else{
				Debug.Log("-- use const INIT_ALT data!");
				m_longitude = INIT_ALT_LONGITUDE;
				m_latitude = INIT_ALT_LATITUDE;
				m_HasGPSLocation = true;
			}
		}else{
			this.reportLocationInfo(this.m_longitude, this.m_latitude, this.MultiGPSState, locState ,true, false);
		}
		#endregion
        // The callback runs once and is cleared, so a later fetch needs a new registration.
        if (m_GPSUpdateCallback != null)
        {
            Debug.Log("<color=cyan>call m_GPSUpdateCallback 2</color>");
            m_GPSUpdateCallback();
            m_GPSUpdateCallback = null;
        }
    }
	#endregion

	/// <summary>
	/// Uses local DateTime.Now, so the value is local clock seconds since 1970, not UTC.
	/// </summary>
	private int GetTimeNow()
	{
		var timestamp = System.DateTime.Now - new System.DateTime(1970, 1, 1);
		return (int)timestamp.TotalSeconds;
	}

	// #215
	#region リストレスポンス
	public void HttpFailedResponse()
	{
		// The spinner closes first; the room-list response, which may be null, goes to the lobby's
		// failure handler only when a lobby exists.
		UIManager.CloseOverlay ("Spinner");

		JSONObject _result = null;
		if(masterDataManager.Instance.resultTemporary != null)
		{
			_result = masterDataManager.Instance.resultTemporary.GetActivityResponse(APIRequest.REQUEST_ID.MULTI_PLAY_ROOM_LIST);
		}

		if(m_lobby != null)
		{
			Lobby.LobbyListFail(_result);
		}
	}

	public void HttpSuccessResponse()
	{
		UIManager.CloseOverlay ("Spinner");
		// Without a result store the lobby gets a failure with null; with one it gets the
		// room-list response as a success.
		if(masterDataManager.Instance.resultTemporary != null)
		{
			JSONObject _result = masterDataManager.Instance.resultTemporary.GetActivityResponse(APIRequest.REQUEST_ID.MULTI_PLAY_ROOM_LIST);
			if(m_lobby != null)
			{
				m_lobby.LobbyListSuccess(_result);
			}
		}else{
			if(m_lobby != null)
			{
				m_lobby.LobbyListFail(null);
			}
		}
	}

	public void HttpFailedResponseByPass()
	{
		UIManager.CloseOverlay ("Spinner");

		JSONObject _result = null;
		if(masterDataManager.Instance.resultTemporary != null)
		{
			// Same as HttpFailedResponse but reads the pass-room response.
			_result = masterDataManager.Instance.resultTemporary.GetActivityResponse(APIRequest.REQUEST_ID.MULTI_PASS_ROOM);
		}

		if(m_lobby != null)
		{
			Lobby.LobbyListFail(_result);
		}
	}

	public void HttpSuccessResponseByPass()
	{
		UIManager.CloseOverlay ("Spinner");
		if(masterDataManager.Instance.resultTemporary != null)
		{
			// Same as HttpSuccessResponse but reads the pass-room response.
			JSONObject _result = masterDataManager.Instance.resultTemporary.GetActivityResponse(APIRequest.REQUEST_ID.MULTI_PASS_ROOM);
			if(m_lobby != null)
			{
				m_lobby.LobbyListSuccess(_result);
			}
		}else{
			if(m_lobby != null)
			{
				m_lobby.LobbyListFail(null);
			}
		}
	}

    //socket indexを引いてくるのに失敗した旨失敗時実行する
    private System.Action getfailure_callback = null;
    public void registerGetFailure_callback(System.Action _action)
    {
        getfailure_callback = _action;
    }
    /// <summary>
    /// Runs as a coroutine because the handler waits on the chat manager for up to about three
    /// seconds.
    /// </summary>
    public void GetSocketIndexSuccess()
    {
        StartCoroutine(_GetSocketIndexSuccess());
    }

	private IEnumerator _GetSocketIndexSuccess(){
		Debug.Log("get socket list success!");

		JSONObject result = null;
		int index = -1;

		if (masterDataManager.Instance.userTemporary != null && masterDataManager.Instance.resultTemporary != null)
		{
			result = masterDataManager.Instance.resultTemporary.GetActivityResponse(APIRequest.REQUEST_ID.GET_SOKET_SERVER_URL_INDEX);
			if(result != null){
				// A missing "wsNo" reads as 0, which the check below treats as failure.
				index = result.GetInt("wsNo",0);
				Debug.Log("result is not null =========================================== ");
			}
			
		}

        Debug.Log(" socket index is = " + index);
		_SocketNum = index;
		// No usable index: the lobby is told to create without a socket and nothing else runs.
		if(index <= 0){
			if(m_lobby != null){
				m_lobby._CreateLobby(false);
			}
			yield break;
		}

		float wait = 0f;
		// Waits while the chat manager is still setting up its multiplayer connection, and gives
		// up after about 3 seconds of frame time.
		while(Singleton<ChatManager>.Instance.IsMultiSystemOn && Singleton<ChatManager>.Instance.CreateMultiWait)
		{
			if(wait > 3f)
			{
				break;
			}
			wait += Time.deltaTime;
			yield return null;
		}

		string LiveSocketDomainUrl = masterDataManager.Instance.userTemporary.m_sSocketUrl;
		string SocketNumStr = string.Empty;
		// Numbers below 10 are zero-padded to two digits: 7 becomes "07" and 12 stays "12".
		if(_SocketNum > 0 && _SocketNum < 10)
		{
			SocketNumStr = SocketNumStr + "0"+_SocketNum.ToString();
		}else if(_SocketNum >= 10){
			SocketNumStr = _SocketNum.ToString();
		}

        if (m_lobby != null)
        {
            if(string.IsNullOrEmpty(LiveSocketDomainUrl) || string.IsNullOrEmpty(SocketNumStr)){
                m_lobby._CreateLobby(false);
            }else{
                // The domain template is formatted with the number, then the socket path is
                // appended; this is the URL StartSocketConnection connects to.
                LiveSocketDomainUrl = UIUtil.Format(LiveSocketDomainUrl , SocketNumStr);
                _socketConnectURL = LiveSocketDomainUrl + NpAddrController.GetSocketUrl();
                m_lobby._CreateLobby(true);
            }
        }
	}
    
    /// <summary>
    /// A callback must be registered first through registerGetFailure_callback; it is invoked here
    /// with no null check.
    /// </summary>
    public void GetSocketIndexFailure()
    {
        getfailure_callback();
    }
	#endregion
	/// <summary>
	/// Each forwarder below runs only when a game system already exists, so none of them creates
	/// one.
	/// </summary>
	public void UpdateMonsterData(){
		if(m_gameSystem != null){
			GameSystem.FinishReceiveAllResult();
		}
	}

    public void RetrySendResult()
    {
        if (m_gameSystem != null)
        {
            m_gameSystem.SendResultFailure();
        }
    }

	public void ContinueSuccess(){
		if(m_gameSystem != null){
			m_gameSystem.ContinueSuccess();
		}
	}

	public void ConitnueFail(){
		if(m_gameSystem != null){
			m_gameSystem.ContinueFail();
		}
	}

	/**Black listチェック*/
	void FillSuccess()
	{
	}
	void FillError()
	{
		// Hands the start failure to the game bridge.
		MultiplayerBridgeCode.QuestStartError ();
	}

	/// <summary>
	/// Unity calls this with true when the app goes to the background and with false on return.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){

		if(pauseStatus){
			_isBackGround_Me = true;
			if(userType == UserType.HOST){
				// A paused host gets the longer background limit, plus extra seconds in an
				// SNS-type lobby, so its own timer does not expire during a short absence.
				m_closingTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.BackGroundLimit;

                //ロビー画面BG余裕
                //if state==lobby and roomtype == sns　thì addsecond
                if (State == MultiplayerState.LOBBY && Lobby.RoomType == MultiplayerLobbySystem.ROOM_TYPE.SNS)
                {
                    m_closingTime += masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.AddLineLobbyBgLimitSec;
                }


			}
			// A guest in LOBBY or GAME tells the host it is in the background with "S"=4, which
			// the host's ReciveState stores and guestBackGroundCheck reads.
			if(userType == UserType.GUEST){
				if(State == MultiplayerState.LOBBY || State == MultiplayerState.GAME){
					if(m_lobby != null &&m_lobby.GetHostID() > 0){
						Message msg = new Message(SendCategory.SEND_ONCE,null,null,MultiplayerBridgeCode.GetUserIDFromGame(),SOCKET_INDEX_TYPE.FOR_MULTI);
						msg.socketAddToList(m_lobby.GetHostID());
						msg.socketAddDataList("S",(int)MultiplayerState.BACK_GROUND);
						if(m_socketSystem != null){
							m_socketSystem.Send(msg);
						}
					}
				}
			}
		}else{
			_isBackGround_Me = false;
			// The normal timeout is restored only when the host returns within the extended limit;
			// otherwise the extended value stays and Update times out on the next frame.
			if(userType == UserType.HOST  && Time.realtimeSinceStartup - checkMeStartTime < m_closingTime){
				checkMeStartTime = Time.realtimeSinceStartup;
				//キックの設定を元にもどす
				m_closingTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.TimeOutSec;
			}
			if(userType == UserType.GUEST){
				if(m_lobby != null && m_lobby.GetHostID() > 0){
					Message msg = new Message(SendCategory.SEND_ONCE,null,null,MultiplayerBridgeCode.GetUserIDFromGame(),SOCKET_INDEX_TYPE.FOR_MULTI);
					msg.socketAddToList(m_lobby.GetHostID());
					// On return, a guest sends its current State number whatever that state is,
					// which replaces BACK_GROUND in the host's table.
					msg.socketAddDataList("S",(int)State);
					if(m_socketSystem != null){
						m_socketSystem.Send(msg);
					}
				}
			}
		}
	}
	#region 現在のStateチャンスを教えてくれる
	/// <summary>
	/// Host handler for "S": stores the sender's reported state, and reads "DG" into deviceGrade
	/// only on a LOBBY report while the grade is still 0; a missing "DG" keeps 0.
	/// </summary>
	private void ReciveState(JSONObject data){
		if(data == null || data["S"] == null)
		{
			return;
		}

		int from = data.GetInt("from",0);
		MultiplayerState state = (MultiplayerState)data.GetInt("S",0);

        if (UserList != null && UserList.ContainsKey(from))
        {
            UserList[from].State = state;
			if(state == MultiplayerState.LOBBY && UserList[from].deviceGrade == 0){
				UserList[from].deviceGrade = data.GetInt("DG",0);
			}
        }
	}
	#endregion

	/// <summary>
	/// Subsystems reset their own data before the socket reset, then the references are dropped so
	/// the next Lobby or Game access builds new objects.
	/// </summary>
	public void ResetAllData()
	{
		Debug.Log("reset all data called!!");
		if(m_lobby != null){
			m_lobby.ResetLobbyData();
		}

		if(m_gameSystem != null){
			m_gameSystem.ResetGameData();
		}

		ResetGameSocket();

		connectionFailure_callback = null;
		m_GPSUpdateCallback = null;
		m_lobby = null;
		m_gameSystem = null;
	}

    public void DoFuncWait(float _time, System.Action _func)
    {
		StartCoroutine(_DoFuncWait(_time, _func));
    }

    /// <summary>
    /// A null action just waits and does nothing.
    /// </summary>
    private System.Collections.IEnumerator _DoFuncWait(float _time, System.Action _func)
    {
        yield return new WaitForSeconds(_time);

        if(_func != null)
        {
            _func();
        }
    }

	/// <summary>
	/// True only when both the extra user data and its event list are loaded.
	/// </summary>
	public bool IsMultiPlayInfoExists()
	{
		bool flg = false;
		if(masterDataManager.Instance.userEtcData != null && masterDataManager.Instance.userEtcData.eventList != null)
		{
			flg = true;
		}

		return flg;
	}

	/// <summary>
	/// Loops in enumeration order and stops at the first event without "betaMode", so later events
	/// are not checked; any active (status 2) event with "1" before that makes it true.
	/// </summary>
	public bool IsBeta()
	{
		bool flg = false;
		if(IsMultiPlayInfoExists() && !IsUnavailable())
		{
			foreach(KeyValuePair<int,EventListItem> _event in masterDataManager.Instance.userEtcData.eventList)
			{
				if(!_event.Value.setting.ContainsKey("betaMode"))
				{
					break;
				}
				
				if(_event.Value.status == 2 && _event.Value.setting["betaMode"] == "1")
				{
					flg = true;
				}
			}
		}

		return flg;
	}

	/// <summary>
	/// Starts as true and turns false when any event has type 1; with no event data it stays true.
	/// </summary>
	public bool IsUnavailable()
	{
		bool flg = true;
		if(IsMultiPlayInfoExists())
		{
			foreach(KeyValuePair<int,EventListItem> _event in masterDataManager.Instance.userEtcData.eventList)
			{
				if(_event.Value.type == 1)
				{
					flg = false;
				}
			}
		}

		return flg;
	}

	/// <summary>
	/// Same scan as IsBeta, but on the "multiRibbon" setting.
	/// </summary>
	public bool IsMultiPromotext()
	{
		bool flg = false;
		if(IsMultiPlayInfoExists() && !IsUnavailable())
		{
			foreach(KeyValuePair<int,EventListItem> _event in masterDataManager.Instance.userEtcData.eventList)
			{
				if(!_event.Value.setting.ContainsKey("multiRibbon"))
				{
					break;
				}
				
				if(_event.Value.status == 2 && _event.Value.setting["multiRibbon"] == "1")
				{
					flg = true;
				}
			}
		}

		return flg;
	}

	// -----------------------------------------------------------
    public void CbForceUpdateLocation(bool result){
        if (result)
        {
            DebugEx.LogLime("Force UPD GPS OK");
        }
        else
        {
            DebugEx.LogLime("Force UPD GPS NG");
        }
        // The coroutine restarts whatever the result; co_ForceUpdateLocation decides from
        // isEnabledByUser, and stopping it first keeps a single instance running.
        this.IsLastGPSPermission = result;
        StopCoroutine("co_ForceUpdateLocation");
        StartCoroutine("co_ForceUpdateLocation");
    }

    // -----------------------------------------------------------
    public void CbUpdateLocation(bool result){
        if (result)
        {
            DebugEx.LogLime("UPD GPS OK");
        }
        else
        {
            DebugEx.LogLime("UPD GPS NG");
        }
        // Same restart pattern as CbForceUpdateLocation, for the normal location fetch.
        this.IsLastGPSPermission = result;
        StopCoroutine("co_UpdateLocation");
        StartCoroutine("co_UpdateLocation");
    }
    public bool IsLastGPSPermission = true;


	#region 兄弟チェックutilitymethod
	/// <summary>
	/// Brother entries for the result screen: only users that Lobby marks as this player's brothers
	/// are kept, each with lead monster data and a shortened display name.
	/// </summary>
	public class BrotherInfoForResult
	{
		private int m_MyBrotherNum;
		public int MyBrotherNum
		{
			get
			{
				return m_MyBrotherNum;
			}
		}

		private List<ExtendsBrotherData> m_BrotherList;
		public List<ExtendsBrotherData> BrohterList
		{
			get
			{
				return m_BrotherList;
			}
		}

		public BrotherInfoForResult()
		{

		}

		public void InitBrotherData(List<int> _userIDList, Dictionary<int, response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER> _monsterDict)
		{
			// Null inputs leave the list null and the count at 0, which callers of BrohterList
			// must handle.
			if (_userIDList == null || _monsterDict == null)
			{
				return;
			}
			m_BrotherList = new List<ExtendsBrotherData>();
			bool _isBrother = false;
			for (int i = 0; i < _userIDList.Count; ++i)
			{
				_isBrother = MultiplayerSystem.Lobby.IsMyBrother(_userIDList[i]);
				if (!_isBrother)
				{
					continue;
				}

				BrotherData.SetInfo _brotherInfo;
				_brotherInfo = new BrotherData.SetInfo();
				_brotherInfo.UserId = _userIDList[i];
				// Users without an entry in _monsterDict keep the default lead monster values.
				if (_monsterDict.ContainsKey(_userIDList[i]))
				{
					_brotherInfo.LeadMonsterId = _monsterDict[_userIDList[i]].monsterId;
					_brotherInfo.IsLeadMonsterAwake = MultiplayerSystem.Lobby.IsArousalMonster(_userIDList[i], _monsterDict[_userIDList[i]].monsterId);
					_brotherInfo.IsLeadMonsterExUnlock = MultiplayerSystem.Lobby.IsExUnlockMonster(_userIDList[i], _monsterDict[_userIDList[i]].monsterId);
				}

				ExtendsBrotherData _data = new ExtendsBrotherData();

				/*--------------------
				/兄関連のストレージような名前なので、表示用に変更する
				--------------------*/

				string _tempNickName = MultiplayerSystem.Game.GetNickName(_userIDList[i]);

				if (!string.IsNullOrEmpty(_tempNickName))
				{
					// Names longer than 6 characters are cut to 6 and get the localized suffix:
					// "ABCDEFGHI" becomes "ABCDEF" plus that suffix.
					if (_tempNickName.Length > 6)
					{
						_tempNickName = _tempNickName.Substring(0, 6) +
							UIManager.LocalizeKey("MULTI_PLAYER_NAME_OVER_STRING");
					}
				}

				_data.SimpleName = _tempNickName;

				/*--------------------*/

				_data.SetData(_brotherInfo);
				m_BrotherList.Add(_data);
			}

			// The count equals the number of brothers found, not the number of users passed in.
			this.m_MyBrotherNum = m_BrotherList.Count;
		}
		public void ResetInfo()
		{
			if (m_BrotherList != null)
			{
				m_BrotherList.Clear();
				m_BrotherList = null;
			}
		}

		/// <summary>
		/// BrotherData plus a display name that starts empty.
		/// </summary>
		public class ExtendsBrotherData : BrotherData
		{
			public string SimpleName;
			public ExtendsBrotherData() : base()
			{
				SimpleName = string.Empty;
			}
		}

	}
	#endregion
	#region 

	public class ResultUserInfo
	{
		public int UserID;
		public ResultUserInfo()
		{
			
		}
	}
	/// <summary>
	/// Per-user report data; InitReportUserList fills identity, names, monster and an empty
	/// CoreDamage map, and the counters start at 0.
	/// </summary>
	public class ReportUserInfo
	{
		public bool IsBrother;

		public int UserID;

		public int RoomID;

		public int GrossOperateTurn;	//Tổng số lần nhấn

		public int GrossOperatePieceNum;	//Tổng số bản ghép đã loại bỏ

		public int PoisonDeleteNum;

		public int ConfusionDeleteNum;

		public int stageID;

		public int NoOperateTurn;

		public int MonsterID;

		public int SknID;

		public int HostID;

		public Dictionary<int, int> CoreDamage;
					
		public string PlayerName = string.Empty;

		public string PlayerSimpleName = string.Empty;
	}
	#endregion
	#endregion
}
