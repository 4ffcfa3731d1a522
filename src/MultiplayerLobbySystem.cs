/*
 * Runs the client side of a multiplayer lobby. It sends create, join, list, start, quit, kick and
 * unlock requests through MultiplayerSystem.Socket, then turns the replies into calls on success
 * and failure callbacks supplied by the caller. checkResponseData routes each server activity key
 * to its handler. Peer join, quit and selection messages wait in three LobbyDataPool queues until
 * update() drains them; update(), which accumulates Time.deltaTime, also sends the host's periodic
 * selection data and enforces the host and guest idle timeouts. The current room is kept in
 * m_Lobby, and the getters that read it return sentinel values while it is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerLobbySystem {
    #region MultiLobbyKey
    /// <summary>
    /// Short keys for peer-to-peer lobby messages. SendKickInfomation writes KICK and
    /// ReceiveKickFromHost checks for it; SELECTION_DATA holds the same "sd" string that
    /// updateSelectMonster sends and ReceiveSelectMonster requires before it queues a message.
    /// </summary>
    public class MultiLobbyKey {
        public const string KICK = "k";

        public const string SELECTION_DATA = "sd";

        public const string POSITION_INDEX = "pi";

        public const string ALL_SELECT_DATA = "ad";

        public const string REQUEST_SELECT = "rs";
    }
    #endregion

    #region LobbyDataPool
    /// <summary>
    /// A FIFO queue of received JSON messages with one handler. Receive callbacks only enqueue;
    /// update() later calls RunProcess, which hands the messages to the handler in arrival order.
    /// </summary>
    private class LobbyDataPool {
        private Queue<JSONObject> m_PoolQueue;

        private Action<JSONObject> m_ProcessFunc;

        /// <summary>
        /// Starts true and is false only while RunProcess is draining. update() checks it before
        /// calling RunProcess again, so a drain that is already running is not re-entered.
        /// </summary>
        private bool m_isFinishProcess;

        public LobbyDataPool() {
            m_PoolQueue = new Queue<JSONObject>();
            m_ProcessFunc = null;
            m_isFinishProcess = true;
        }

        public bool IsFinishProcess {
            get { return m_isFinishProcess; }
        }

        public void Add(JSONObject _msg) {
            if (m_PoolQueue != null) {
                m_PoolQueue.Enqueue(_msg);
            }
        }

        public void RegisterProcess(Action<JSONObject> _process) {
            m_ProcessFunc = _process;
        }

        /// <summary>
        /// Dequeues and handles messages until the queue is empty. A message the handler itself
        /// adds during the drain is handled in the same run, because the loop rechecks Count after
        /// each message.
        /// </summary>
        public void RunProcess() {
            m_isFinishProcess = false;
            while (m_PoolQueue.Count > 0) {
                if (m_ProcessFunc != null) {
                    m_ProcessFunc(m_PoolQueue.Dequeue());
                }
            }
            m_isFinishProcess = true;
        }
    }
    #endregion

    /// <summary>
    /// Divisor the constructor applies to each master rate. For example, a stored rate of 150
    /// becomes 1.5.
    /// </summary>
    public const float AcquisitionRate = 100.0f;
    public int MAX_LOBBY_USER_NUM = 4;

    #region Variable
    /// <summary>
    /// realtimeSinceStartup at the last guest activity. update() disbands the guest when more than
    /// lobbyClosingTime seconds pass after it while no monster is selected. The value is reset on
    /// join, on sending a selection and by UpdateLobbyTime.
    /// </summary>
    private float lobbyStartTIme = 0.0f;
    /// <summary>
    /// realtimeSinceStartup when the host created the room or when another user last joined.
    /// update() disbands once lobbyClosingHost seconds have passed since then.
    /// </summary>
    private float lobbyTimeForHost = 0.0f;
    /// <summary>
    /// Turns the guest idle check in update() on. JoinLobbySuccess sets it; QuitLobbySuccess and
    /// ResetLobbyData clear it.
    /// </summary>
    private bool useGuestTimeOut = false;
    /// <summary>
    /// Guest idle limit in seconds, compared against realtimeSinceStartup.
    /// </summary>
    private float lobbyClosingTime = 30.0f;
    /// <summary>
    /// Host idle limit in seconds (ten minutes), measured from lobbyTimeForHost.
    /// </summary>
    private float lobbyClosingHost = 600.0f;

    /// <summary>
    /// Set by SelectionOK or SelectionNO through checkFillSelectMonster: true when the local user
    /// has at least one monster selected. While it is true, update() keeps refreshing
    /// lobbyStartTIme, so the guest timeout cannot fire.
    /// </summary>
    private bool isSelectMonster = false;
    private int stageID = -1;
    /// <summary>
    /// Set by SetRoomDetail and read once by _CreateLobby, which then sends mood and preference and
    /// clears the flag. Without SetRoomDetail, a room is created without a preference value.
    /// </summary>
    private bool isCreatelobbyWithSetting = false;
    /// <summary>
    /// The party's dominant attribute (1–5, or -1), computed when a lobby list is requested.
    /// SetLobbyListPriorityPoint uses it to rank rooms.
    /// </summary>
    private int PartyMainAttribute = -1;
    private int MyDeckNum = -1;
    /// <summary>
    /// Number of monsters the local user may pick, and the current count. Both are -1 until a lobby
    /// is created or joined. GetBalancingNum returns the difference, which is 0 in that initial
    /// state.
    /// </summary>
    private int MaxSelectNum = -1;
    private int nowSelectNum = -1;
    /// <summary>
    /// Local socket ID of the last VIA_SERVER request. Reply and no-response handlers look it up in
    /// Socket.MessageList and call DoSuccess on it. A new request overwrites it, so only the latest
    /// pending request is tracked.
    /// </summary>
    private int MessageLocalID = -1;
    /// <summary>
    /// The current room. It is created by _CreateLobby, JoinLobby or CreateLobbyFromLoadData and
    /// cleared by QuitLobbySuccess, JoinLobbyFailure and ResetLobbyData.
    /// </summary>
    private MultiplayerLobby m_Lobby = null;

    private List<LobbyData> m_LobbyData = null;
    private int m_PlayerID;
    /// <summary>
    /// One colour per player slot, four in all. GetMultiplayerColor falls back to the first colour
    /// for any index outside 0–3.
    /// </summary>
    private Color[] multiplayerColors = new Color[] {
        new Color32(210, 75, 65 ,255),
        new Color32(70, 130, 230 ,255),
        new Color32(80, 170, 90 ,255),
        new Color32(220, 190, 60 ,255)
    };
    private int RoomMood;
    private int RoomPreference;
    private string _RoomMessage = null;
    //Lobby CallBacks
    private Action<string> StartGameSuccess_callback = null;
    /// <summary>
    /// Request-scoped callbacks. Each pair is set when its request starts, and both halves are
    /// nulled once either one runs, so a late duplicate reply calls nothing.
    /// </summary>
    private Action<string, string> StartGameFailure_callback = null;
    private Action<string> CreateLobbySuccess_callback = null;
    private Action<string, string> CreateLobbyFailure_callback = null;
    private Action<string> JoinLobbySuccess_callback = null;
    private Action<string, string> JoinLobbyFailure_callback = null;
    private Action<string> ListSuccess_callback = null;
    private Action<string, string> ListFailure_callback = null;
    private Action<string> QuitLobbySuccess_callback = null;
    private Action<string, string> QuitLobbyFailure_callback = null;
    private Action<string> UnlockLobbySuccess_callback = null;
    private Action<string, string> UnlockLobbyFailure_callback = null;

    /// <summary>
    /// In-lobby event callbacks set by RegisterCallbacks. Join, Selection and Quit run only while
    /// isCreateLobbySuccess or isJoinLobbySuccess is true.
    /// </summary>
    private Action<string> Join_callback = null;
    private Action<string> Selection_callback = null;
    private Action<string> Quit_callback = null;
    private Action<string> StartGame_callback = null;
    private Action<string> PublicButton_callback = null;
    private Action ChangeColor_callback = null;
    private Action KickedRoom_callback = null;
    public Action<string, string> Disband_callback = null;

    //Popup close callbacks
    private Action SettingClose_callBack = null;
    /// <summary>
    /// One-shot close actions for popups. CloseLobbyPopUps runs each one that is set and then nulls
    /// it.
    /// </summary>
    private Action CodeClose_callback = null;
    private Action PublicCheck_callback = null;
    private Action CodeInput_callback = null;
    private Action RefillStamina_callback = null;
    private Action RoleHideFromJoin_callback = null;
    private Action close_callbacks = null;

    //LobbyDataPool
    private LobbyDataPool m_SelectionDataPool = null;
    private LobbyDataPool m_JoinDataPool = null;
    private LobbyDataPool m_QuitDataPool = null;

    private float[] rates = null;
    private bool fillSelectMonster = false;
    private bool isPublicRoom = false;
    private bool isPrivateRoom = false;
    private bool isGuildRoom = false;
    private bool isLINERoom = false;
    private bool isBreakUpByHost = false;
    private bool _isCreateLobbySuccess = false;
    private bool _isJoinLobbySuccess = false;
    /// <summary>
    /// Handler that sends the host's full selection list. update() calls it on a timer with the
    /// local user ID.
    /// </summary>
    private Action<int> m_SendAllSelectMonsters = null;
    private bool _isAllUserSelected = false;
    private bool getLobbyListSameStage = false;
    private ROOM_TYPE m_roomType = ROOM_TYPE.UNKNOWN;
    private string m_hostUserCode = null;
    public bool IsBrotherOnly = false;
    private bool lobbyListHaveError = false;
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// Reads the user ID, scales the master multiplayer rates and builds the message pools.
    /// Constructing the object has these side effects on the rate array it reads.
    /// </summary>
    public MultiplayerLobbySystem() {
        m_PlayerID = MultiplayerBridgeCode.GetUserIDFromGame();
        rates = masterDataManager.Instance.CHUNK_MULTI_RATE;
        // Divides each element of the array returned by CHUNK_MULTI_RATE in place, and Rates
        // returns that same array.
        for (int i = 0; i < rates.Length; i++) {
            rates[i] /= AcquisitionRate;
        }
        InitPools();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Returns the localized default message whenever the stored text is null or empty. This is why
    /// setting it to null in ResetRoomDetail still gives _CreateLobby a message to send.
    /// </summary>
    public string RoomMessage {
        get {
            return !string.IsNullOrEmpty(_RoomMessage) ? _RoomMessage : UIManager.LocalizeKey("MULTI_ROOM_MESSAGE_DEFAULT");
        }
        set {
            _RoomMessage = value;
        }
    }

    /// <summary>
    /// Maps a player index to its slot colour. Any index outside 0–3, including -1, returns the
    /// first colour.
    /// </summary>
    public Color GetMultiplayerColor(int index) {
        if (index >= 0 && index < multiplayerColors.Length) {
            return multiplayerColors[index];
        } else {
            return multiplayerColors[0];
        }
    }

    public float[] Rates {
        get {
            return rates;
        }
    }
    public bool isFillSelectMonster {
        get {
            return fillSelectMonster;
        }
    }

    public bool IsPublicRoom {
        get {
            return isPublicRoom;
        }
        set {
            isPublicRoom = value;
        }
    }

    /// <summary>
    /// Setting this clears the guild flag. Set IsGuildRoom after it, not before, or the guild flag
    /// is lost.
    /// </summary>
    public bool IsPrivateRoom {
        get {
            return isPrivateRoom;
        }
        set { 
            isPrivateRoom = value;
            isGuildRoom = false;
        }
    }

    /// <summary>
    /// Setting this also sets isPrivateRoom to the same value. A guild room therefore goes out with
    /// lock 1 in _CreateLobby, unless isPublicRoom is also set.
    /// </summary>
    public bool IsGuildRoom {
        get { 
            return isGuildRoom;
        }
        set {
            isGuildRoom = value;
            isPrivateRoom = value;
        }
    }

    public bool IsLINERoom {
        get {
            return isLINERoom;
        }
        set {
            isLINERoom = value;
        }
    }

    public bool IsBreakUpByHost {
        get {
            return isBreakUpByHost;
        }
        set {
            isBreakUpByHost = value;
        }
    }

    /// <summary>
    /// This class itself only writes false here, at the start of CreateLobby. update() and the
    /// join, quit and selection callbacks stay idle until the flag is set to true through this
    /// setter.
    /// </summary>
    public bool isCreateLobbySuccess {
        get {
            return _isCreateLobbySuccess;
        }
        set {
            _isCreateLobbySuccess = value;
        }
    }
    public bool isJoinLobbySuccess {
        get {
            return _isJoinLobbySuccess;
        }
        set {
            _isJoinLobbySuccess = value;
        }
    }

    #endregion

    /// <summary>
    /// 参加者全員が選択後の色反転呼び出し
    /// </summary>
    /// <param name="_callBack"></param>
    public void registerChangeColorCallBack(Action _callBack) {
        ChangeColor_callback = _callBack;
    }

    /// <summary>
    /// Stores the handler that update() calls periodically when the local user is host.
    /// </summary>
    public void RegisterSelection(Action<int> _select) {
        m_SendAllSelectMonsters = _select;
    }

    /// <summary>
    /// Builds three new pools, each bound to its private handler. Any messages still queued in the
    /// old pools are discarded.
    /// </summary>
    private void InitPools() {
        m_SelectionDataPool = new LobbyDataPool();
        m_JoinDataPool = new LobbyDataPool();
        m_QuitDataPool = new LobbyDataPool();

        m_SelectionDataPool.RegisterProcess(_ReceiveSelectMonster);
        m_JoinDataPool.RegisterProcess(_OtherJoinLobbySuccess);
        m_QuitDataPool.RegisterProcess(_OtherQuitLobbySuccess);
    }

    #region GET_METHODS
	/// <summary>
	/// The getters in this region forward to m_Lobby. Without a lobby they return -1, null, false,
	/// 0, an empty string, NONE or a default value.
	/// </summary>
	public PvPUserData.PvPClass GetMyArenaClassID () {
		return m_Lobby == null ? PvPUserData.PvPClass.NONE : (PvPUserData.PvPClass)m_Lobby.ArenaClassID;
	}

    public bool IsSelfHost () {
        return m_Lobby != null ? m_Lobby.IsHost : false;
    }

    public string GetHostName() {
        return m_Lobby != null ? m_Lobby.GetHostName() : null;
    }

    public List<LobbyUser> GetUserList () {
        return m_Lobby != null ? m_Lobby.GetUserList() : null;
	}

	public LobbyUser GetDummyHostUser () {
		return m_Lobby != null ? m_Lobby.DummyHostUser : null;
	}

    public int GetStageID() {
        return m_Lobby != null ? m_Lobby.GetStageID() : -1;
    }

    public bool GetIsBeginner() {
        return m_Lobby != null ? m_Lobby.GetIsBeginner() : false;
    }

    public int GetHostID () {
        return m_Lobby != null ? m_Lobby.GetHostID() : -1;
    }

    public int GetLobbyID () {
        return m_Lobby != null ? m_Lobby.GetLobbyID() : -1;
    }

    public int GetPlayerID() {
        return m_PlayerID;
    }

    public List<LobbyData> GetLobbyList () {
        return m_LobbyData;
    }

    public List<LobbyUser> GetLobbyUsers () {
        return m_Lobby != null ? m_Lobby.GetUserList() : null;
    }

    public List<SelectMonster> GetSelectMonsterList() {
        return m_Lobby != null ? m_Lobby.GetSelectMonster() : null;
    }

    public List<int> GetUserIDList () {
        return m_Lobby != null ? m_Lobby.GetUserIDList() : null;
    }

    public List<int> GetOtherUserIDList () {
        return m_Lobby != null ? m_Lobby.GetOtherUserIDList() : null;
    }

    public List<int> GetSortedIDList () {
        return m_Lobby != null ? m_Lobby.SortIDByPlayerNum() : null;
    }

    /// <summary>
    /// Restarts the guest idle timer that update() checks against lobbyClosingTime.
    /// </summary>
    public void UpdateLobbyTime () {
        lobbyStartTIme = UnityEngine.Time.realtimeSinceStartup;
    }

    public int GetDeckNum () {
        return MyDeckNum;
    }

    public void SetDeckNum(int _num) {
        MyDeckNum = _num;
    }

    public List<LobbyUser> GetSortedUserList () {
        return m_Lobby != null ? m_Lobby.SortedUserList() : null;
    }
    
    public int GetPlayerNum () {
        return m_Lobby != null ? m_Lobby.GetPlayerNumber() : -1;
    }

    /// <summary> マルチ参加者のサーバーから返却された人数 </summary>
    public int GetLobbyUserNum() {
        return m_Lobby != null ? m_Lobby.GetLobbyUserNum() : -1;
    }

    public int GetPlayerNum (int _userID) {
        return m_Lobby != null ? m_Lobby.GetPlayerNumber(_userID) : -1;
    }

    public MultiUserMonsterData GetMultiMonsterData (int _index, int _userID) {
        return m_Lobby != null ? m_Lobby.GetOnceMultiMonsterData(_index, _userID) : default(MultiUserMonsterData);
    }

    /// <summary>
    /// Picks the local user still has left. For example, MaxSelectNum 2 and nowSelectNum 1 give 1.
    /// </summary>
    public int GetBalancingNum () {
        return MaxSelectNum - nowSelectNum;
    }

    public int GetLastQuitUserID() {
        return m_Lobby != null ? m_Lobby.GetLastQuitUserID() : -1;
    }

    public int GetLastQuitPlayerNum() {
        return m_Lobby != null ? m_Lobby.GetLastQuitPlayerNum() : -1;
    }

    public string GetPassCode() {
        return m_Lobby != null ? m_Lobby.GetLobbyPass() : string.Empty;
    }

    public void SetUserListForResume (int[] _userList) {
        if (m_Lobby != null) {
            m_Lobby.SetUserListForResume(_userList);
        }
    }

	public Dictionary<int, MonsterPowerUp> PowerUpDic { 
		get { return m_Lobby != null ? m_Lobby.PowerUpDic : null; }
	}

    /// <summary>
    /// Stores the room settings and marks them for the next _CreateLobby, which sends them and
    /// clears the mark.
    /// </summary>
    public void SetRoomDetail(int _mood, int _preferene, string message = null) {
        RoomMood = _mood;
        RoomPreference = _preferene;
        RoomMessage = message;
        isCreatelobbyWithSetting = true;
    }

    /// <summary>
    /// Clears mood, preference and message. The message getter then yields the localized default.
    /// </summary>
    public void ResetRoomDetail() {
        RoomMood = 0;
        RoomPreference = 0;
        RoomMessage = null;
    }

    public ROOM_MOOD GetRoomMood() {
        return (ROOM_MOOD) RoomMood;
    }

	public void SetKickUserDetail(int _userID) {
		if (m_Lobby != null) {
			m_Lobby.SetKickUserDetail (_userID);
		}
	}

	public int GetKickUserID() {
		return m_Lobby != null ? m_Lobby.GetKickUserID() : -1;
	}

	public void ResetKickUserData() {
		if (m_Lobby != null) {
			m_Lobby.ResetKickUserData();
		}
	}

	public bool isAllUserSelected {
		get {
			return _isAllUserSelected;
		}
		set {
			_isAllUserSelected = value;
		}
	}

	public int GetResetKickCount() {
		return m_Lobby != null ? m_Lobby.ResetKickCnt : 0;
	}

	/// <summary>
	/// Lowers the lobby's remaining kick count once per lobby: IsKickedGuest stops repeat
	/// decrements. KickedRoom_callback then runs and is not cleared here, unlike in
	/// ReceiveKickFromHost.
	/// </summary>
	public void updateKickCount() {
		if (m_Lobby != null) {
			if (!m_Lobby.IsKickedGuest) {
				m_Lobby.ResetKickCnt--;
				m_Lobby.IsKickedGuest = true;
			}
		}

        if (KickedRoom_callback != null) {
            KickedRoom_callback();
        }
	}

    public bool IsExistBrotherUser (int _userID) {
        return m_Lobby != null ? m_Lobby.IsExistBrotherUser(_userID) : false;
    }

    public int GetHostBrotherNum () {
        return m_Lobby != null ? m_Lobby.GetHostBrotherNum() : 0;
    }

    public bool IsMyBrother (int _userID) {
        return m_Lobby != null ? m_Lobby.IsMyBrother(_userID) : false;
    }

    public bool HasMyBrother() {
        return m_Lobby != null ? m_Lobby.HasMyBrother() : false;
    }

    public bool IsMyBrotherByPlayerNum(int _playerNum) {
        return m_Lobby != null ? m_Lobby.IsMyBrotherByPlayerNum(_playerNum) : false;
    }

    public int GetUserIDByPlayerIndex(int _index) {
        return m_Lobby != null ? m_Lobby.GetUserIDByPlayerIndex(_index) : -1;
    }

    public bool HasBrother(int _userID) {
        return m_Lobby != null ? m_Lobby.HasBrother(_userID) : false;
    }
    public void SetSubName (int _userID, string _name) {
		if (m_Lobby != null) {
			m_Lobby.SetSubName(_userID, _name);
		}
	}

	public string GetSubName (int _userID) {
		return m_Lobby != null ? m_Lobby.GetSubName(_userID) : string.Empty;
	}

    public bool UseBrotherSyncSystem {
        get { return (m_Lobby != null) ? m_Lobby.UseBrotherSyncSystem : false; }
    }

    public int MyBrotherNum {
        get { return (m_Lobby != null) ? m_Lobby.GetMyBrotherNum() : 0; }
    }

    public bool IsArousalMonster(int _userID, int _monsterID) {
        return m_Lobby != null ? m_Lobby.IsArousalMonster(_userID, _monsterID) : false;
    }

    public bool IsExUnlockMonster(int _userID, int _monsterID) {
        return m_Lobby != null ? m_Lobby.IsExUnlockMonster(_userID, _monsterID) : false;
    }

    /// <summary>復帰時のロビーの再生成に使用します</summary>
    /// <param name="lobby_id">インターナルサーバーと通信するために保持しなければならないID</param>
    /// <param name="stage_id">ステージID</param>
    /// <param name="host">ホストのプレイヤーID</param>
    public void CreateLobbyFromLoadData(int lobby_id, int stage_id, int host, string hostName, bool isBeginner) {
        Debug.Log("create lobby from load data called!!!!!!!!!!!!!!!!!!!!!!!!!");
        // Rebuilds the room from saved IDs only when no lobby exists; an existing m_Lobby is kept
        // unchanged.
        if (m_Lobby == null) {
            m_Lobby = new MultiplayerLobby(lobby_id, stage_id, host, hostName, isBeginner);
        }
    }
    #endregion

    #region Lobby CreateJoin
	/// <summary>
	/// Uses the stage attribute to find the attribute that GetWeakAttr maps it to, returned through
	/// weakAttr, and checks whether the party holds a monster of that attribute. Example: a FIRE
	/// stage maps to WATER.
	/// </summary>
	public bool checkCondition (int _deckNum, int _stageID, int _preference, int _mood, out int weakAttr) {
		int attrInt = DataAgent.Instance.GetAttr (_stageID);
		weakAttr = GetWeakAttr (attrInt);

		bool is_strong_attr_exist = false;
		// Null party slots are skipped. The loop stops at the first monster whose attribute
		// matches weakAttr.
		for (int i=0, max=Singleton<MonsterManager>.Instance.monsterPartyList[_deckNum].monsterData.Count; i<max; i++) {
			if (Singleton<MonsterManager>.Instance.monsterPartyList[_deckNum].monsterData [i] != null) {
				if(weakAttr == Singleton<MonsterManager>.Instance.monsterPartyList[_deckNum].monsterData [i].data.Attribute){
					is_strong_attr_exist = true;
					break;
				}
			}
		}

		Debug.Log ("is isAdvanceRoom ========= " + isAdvanceRoom (_mood) + " has strong Monster ========== " + is_strong_attr_exist);

		// Returns false only when all three hold: the mood is ADVANCE, the party has no monster of
		// weakAttr, and the preference has the WEAK_ATTR bit. Example: mood 2, preference 1 and a
		// party without WATER on a FIRE stage gives false.
		return !(isAdvanceRoom (_mood) && !is_strong_attr_exist && (_preference & (int)ROOM_PREFERENCE.WEAK_ATTR) != 0);
	}

	public bool isAdvanceRoom (int _mood) {
		if ((ROOM_MOOD)_mood == ROOM_MOOD.ADVANCE)
			return true;
		
		return false;
	}

	/// <summary>
	/// Fixed cycle FIRE→WATER→WOOD→FIRE, with SHINE and DARK mapping to each other. Any other value
	/// gives -1.
	/// </summary>
	public int GetWeakAttr (int _attr) {
		ATTR attr = (ATTR)_attr;
		switch (attr) {
		case ATTR.FIRE:
			return (int)ATTR.WATER;
		case ATTR.WATER:
			return (int)ATTR.WOOD;
		case ATTR.WOOD:
			return (int)ATTR.FIRE;
		case ATTR.SHINE:
			return (int)ATTR.DARK;
		case ATTR.DARK:
			return (int)ATTR.SHINE;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Counts party monsters per attribute. The result is the most common attribute, or -1 for an
	/// empty party. Attributes must be 1–5, because each one indexes a five-slot array at Attribute
	/// - 1.
	/// </summary>
	private int GetPartyMainAttribute (int _deckNum) {
		int mainAttr = -1;
		int[] attrCount = new int[5];
		for (int i = 0; i < attrCount.Length; i++) {
			attrCount [i] = 0;
		}
		for (int i=0; i<Singleton<MonsterManager>.Instance.monsterPartyList [_deckNum].monsterData.Count; i++) {
			if (Singleton<MonsterManager>.Instance.monsterPartyList [_deckNum].monsterData [i] != null) {
				attrCount [Singleton<MonsterManager>.Instance.monsterPartyList [_deckNum].monsterData [i].data.Attribute - 1]++;
			}
		}
		// 同属性が存在する場合は優先度０番目に行く
		int nowMax = 1;
		int sameMaxNum = 0;
		// Keeps the highest count. Because the test is >=, a tie goes to the later attribute here;
		// the tie pass below then overrides that.
		for (int i=0; i<attrCount.Length; i++) {
			if (attrCount [i] >= nowMax) {
				nowMax = attrCount [i];
				mainAttr = i + 1;
			}
		}
		// Counts how many attributes share the top count. It stays 0 when the party is empty,
		// since no count reaches the starting value 1.
		for (int i=0; i<attrCount.Length; i++) {
			if (attrCount[i] == nowMax) {
				sameMaxNum++;
			}
		}
		//同じ数のモンスター属性をエクシードしている場合、優先度０番目があり得るのでその優先度を取りに行く
		if (sameMaxNum > 1) {
			// On a tie, the attribute of the first party monster among the tied attributes wins.
			// Example: FIRE, WATER, WATER, FIRE, WOOD counts 2,2,1,0,0; the first pass picks
			// WATER, and this pass returns FIRE because the first monster is FIRE.
			for (int j=0; j<Singleton<MonsterManager>.Instance.monsterPartyList [_deckNum].monsterData.Count; j++) {
				if (Singleton<MonsterManager>.Instance.monsterPartyList [_deckNum].monsterData [j] != null && attrCount[Singleton<MonsterManager>.Instance.monsterPartyList [_deckNum].monsterData [j].data.Attribute - 1] == nowMax) {
					mainAttr = Singleton<MonsterManager>.Instance.monsterPartyList [_deckNum].monsterData [j].data.Attribute;
					break;
				}
			}
		}
		Debug.Log ("SameMaxNum === " + sameMaxNum + " , mainAttr === " + mainAttr);
		return mainAttr;
	}

	/// <summary>
	/// Attribute values used by the party, stage and lobby-list code. They run 1–5, matching the
	/// Attribute - 1 indexing in GetPartyMainAttribute.
	/// </summary>
	public enum ATTR {
		FIRE = 1,
		WATER = 2,
		WOOD = 3,
		SHINE = 4,
		DARK = 5,
	}

	/// <summary>ロビー作成</summary>
    public void CreateLobby (int stage, int deckNum, Action<string> success, Action<string, string> failure) {
        // Stores the callbacks and stage, then starts two parts of the setup: the chat room, whose
        // ID _CreateLobby later sends as cId, and the socket-index request.
        CreateLobbySuccess_callback = success;
        CreateLobbyFailure_callback = failure;
        isCreateLobbySuccess = false;
        Debug.Log("CreateLobby called !  stage = " + stage.ToString() + " deckNum = " + deckNum.ToString()); 
        stageID = stage;
        MyDeckNum = deckNum;

        m_PlayerID = MultiplayerBridgeCode.GetUserIDFromGame();
        Singleton<ChatManager>.Instance.CreateMultiWait = false;

        // The same lambda handles success and failure of chat room creation. Either way it stores
        // the returned ID and clears the wait flag.
        Action<string> callback = (string roomId) => {
            Singleton<ChatManager>.Instance.MultiRoomId = roomId;
            Singleton<ChatManager>.Instance.CreateMultiWait = false;
        };
        Singleton<ChatManager>.Instance.CreateMultiWait = true;
        Singleton<ChatManager>.Instance.CreateMultiRoom(callback, callback);    //ここでマルチのルームを作ります。

        MultiplayerBridgeCode.RequestSocketIndex(MultiplayerSystem.Instance, SOCKET_INDEX_TYPE.FOR_MULTI);
    }

	/// <summary>ローカルでロビーを作成、サーバーの接続などを行う</summary>
	public bool _CreateLobby (bool urlGetFlag) {
        // Shows the spinner, checks the preconditions, creates a local host lobby and queues the
        // create request. It returns true once the request is queued. The reply comes back through
        // checkResponseData, which calls CreateLobbySuccess or CreateLobbyFailure. This method
        // calls CreateLobbyFailure_callback without a null check, so CreateLobby must have set it.
        UIManager.ShowOverlay("SpinnerBottomLeft");

		// When no URL was obtained, it reports a weak-signal or host error depending on network
		// state. Then it clears all lobby data and returns false before any lobby is built.
		if (!urlGetFlag) {
            string title, msg;
            if (UIUtil.isNetworkDead()) {
                title = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER");
                msg = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER");
            } else {
                title = UIManager.LocalizeTitleKey("ERROR_SERVER_HOST");
                msg = UIManager.LocalizeKey("ERROR_SERVER_HOST");
            }

			CreateLobbyFailure_callback (title, msg);
			CreateLobbySuccess_callback = null;
			CreateLobbyFailure_callback = null;
            ResetLobbyData();
			return false;
		}
        
        // A deck that is not full fails the same way before the local lobby exists.
        if (!QuestManager.Instance.IsMonsterFull(MyDeckNum)) {
            string title = UIManager.LocalizeTitleKey("ERROR_MONSTER");

            CreateLobbyFailure_callback(title, UIManager.LocalizeKey("ERROR_MONSTER"));

            CreateLobbySuccess_callback = null;
            CreateLobbyFailure_callback = null;
            ResetLobbyData();
            return false;
        }
        Debug.Log("in Create Lobby : deck monster count OK !!");

		MultiplayerSystem.Instance.userType = UserType.HOST;
		// The local lobby starts with room ID -1. CreateLobbySuccess later sets the
		// server-assigned room ID with SetRoomID.
		m_Lobby = new MultiplayerLobby (-1, stageID, m_PlayerID, masterDataManager.Instance.userDataInfo.Name, false);

        // Starts the socket connection only when there is no socket or it is disconnected.
        // Connection failures go to the create-failure callback.
        if (MultiplayerSystem.Socket == null || !MultiplayerSystem.Socket.IsConnected) {
            // INTERNALサーバー接続開始(MultiNeighborでアカウント番号を与えます)
            MultiplayerSystem.Instance.StartSocketConnection(MultiplayerBridgeCode.GetUserIDFromGame(), CreateLobbyFailure_callback);
        }

        Dictionary<string, object> _data = new Dictionary<string, object>();
		// A LINE room sends room type SNS and forces mood ADVANCE. RoomMood is overwritten, so the
		// mood value written later also stays ADVANCE.
		if (isLINERoom) {
			_data.Add ("roomType", (int)(ROOM_TYPE.SNS)); //インターナルとLINEサーバーでは決められたタイプが違うのでここでは変換をする
            RoomMood = (int)ROOM_MOOD.ADVANCE;
            _data.Add ("mood", RoomMood);
            RoomType = ROOM_TYPE.SNS;
		}
		if (m_Lobby != null && m_Lobby.IsOverrideLife) {
			_data.Add ("overwriteStamina", m_Lobby.OverrideLife);
		}

        _data.Add("stageId", stageID.ToString());
        _data.Add("deckNum", MyDeckNum.ToString());
        string lat = MultiplayerSystem.Instance.GetLatitude().ToString();
        string lng = MultiplayerSystem.Instance.GetLongitude().ToString();
        _data.Add("lat", lat);
        _data.Add("lng", lng);
        _data.Add("wsNo", MultiplayerSystem.Instance.SocketNum);

		// Uses the indexer instead of Add because the LINE branch may already have added "mood".
		// Add would throw on the duplicate key.
		if (isCreatelobbyWithSetting) {
			_data["mood"] = RoomMood;
			_data.Add ("preference", RoomPreference);
			isCreatelobbyWithSetting = false;
		}
		_data.Add ("message", RoomMessage);

		// Public sends lock 0 and private sends lock 1. If neither flag is set, no lock key is
		// sent. Public wins when both are set.
		if (isPublicRoom) {
			_data.Add ("lock", 0);
		} else if (isPrivateRoom) {
			_data.Add ("lock", 1);
		}

        if (IsGuildRoom) {
            _data.Add("gdRoomFlg", 1);
        } else {
            _data.Add("gdRoomFlg", 0);
        }

		//event check
		var _roomId = Singleton<ChatManager>.Instance.MultiRoomId;
		if (!string.IsNullOrEmpty (_roomId)) {
			_data.Add ("cId", _roomId);
		}

        // The create request is registered with CreateLobbyServerNoResponse as its no-response
        // handler. Its local ID is kept so that the reply can mark it done.
        if (MultiplayerSystem.Socket != null) {
            Message message = new Message(SendCategory.VIA_SERVER, null, CreateLobbyServerNoResponse, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);
            message.socketAddActivityList(120102.ToString(), _data);
            MessageLocalID = MultiplayerSystem.Socket.getLocalID();
            MultiplayerSystem.Socket.AddMessage(message);
        } else {
            string title, msg;
            if (UIUtil.isNetworkDead()) {
                title = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER");
                msg = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER");
            } else {
                title = UIManager.LocalizeTitleKey("ERROR_SERVER_HOST");
                msg = UIManager.LocalizeKey("ERROR_SERVER_HOST");
            }

            CreateLobbyFailure_callback(title, msg);
            CreateLobbySuccess_callback = null;
            CreateLobbyFailure_callback = null;
            ResetLobbyData();
            return false;
        }
		return true;
	}

	/// <summary>ブラザーのみのステージかどうか</summary>
	public bool IsBrotherOnlyStage() {
		// Stage IDs of 0 or less never count. Otherwise the result comes from the world event's
		// IsForceOpend flag.
		if (stageID <= 0) {
			return false;
		}
		WorldEventInfo info = masterDataManager.Instance.getWorldEventInfo(stageID, false);

		if (info != null && info.IsForceOpend) {
			return true;
		}
		return false;
	}

    /// <summary>
    /// Marks the pending create request done. It then fills m_Lobby from the reply, enters the
    /// LOBBY state and subscribes to selection messages. Finally it reports success, and for a
    /// guild room it posts a recruit message to guild chat.
    /// </summary>
    public void CreateLobbySuccess (JSONObject data) {
        UIManager.CloseOverlay("SpinnerBottomLeft");

        if (MultiplayerSystem.Socket.MessageList.ContainsKey(MessageLocalID)) {
            MultiplayerSystem.Socket.MessageList[MessageLocalID].DoSuccess();
        }

        // If the local lobby was dropped while waiting, such as by ResetLobbyData, the reply
        // becomes a failure and the callbacks are cleared.
        if (m_Lobby == null && CreateLobbyFailure_callback != null) {
            string title = UIManager.LocalizeTitleKey("ERROR_CREATE_ROOM");
            string msg = UIManager.LocalizeKey("ERROR_CREATE_ROOM_NO_RESPONSE");

            CreateLobbyFailure_callback(title, msg);

            CreateLobbyFailure_callback = null;
            CreateLobbySuccess_callback = null;
            return;
        }

        // Fresh pools are needed here because ResetCallbacks may have nulled them, and
        // OtherJoinLobbySuccess drops messages while they are null.
        InitPools();

        MultiplayerSystem.Instance.CreateUsers();
        if (m_Lobby != null) {
            m_Lobby.SetRoomID(data.GetInt("roomId", 0));
            m_Lobby.SetLobbyPassWord(data.GetString("pass", string.Empty));
            m_Lobby.ArenaClassID = data.GetInt("arenaClassId", 0);
            m_Lobby.ResetKickCnt = data.GetInt("restKickCnt", 0);
            m_Lobby.SetHostStatusFlag(data.GetInt("hostStatusFlg", 0));
            m_Lobby.PowerUpDic = MonsterPowerUp.CreateDict(data.GetJSONObject("mPowerUp"));
        }
        
        MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.LOBBY;
        MultiplayerSystem.Socket.addReceiveAction(ReceiveSelectMonster);

        // A new host starts with two picks. checkFillSelectMonster reduces this to one when four
        // users are present.
        MaxSelectNum = 2;
        nowSelectNum = 0;
        if (CreateLobbySuccess_callback != null) {
            CreateLobbySuccess_callback(string.Empty);
            CreateLobbySuccess_callback = null;
            CreateLobbyFailure_callback = null;
        }

        // ギルド招待メッセージを送信
        if (MultiplayerSystem.Lobby.IsGuildRoom) {
            LobbyData lobby = new LobbyData();
            lobby.LobbyID = m_Lobby.GetLobbyID();
            lobby.StageID = m_Lobby.GetStageID();
            lobby.HostID = m_Lobby.GetHostID();
            lobby.HostName = m_Lobby.GetHostName();
            lobby.wsNo = MultiplayerSystem.Instance.SocketNum;
            string message = UIUtil.Format(UIManager.LocalizeKey("CHAT_QUEST_RECRUIT", "{0}\n{1}\nに募集中"), new object[] { QuestManager.Instance.GetAreaName(lobby.StageID), QuestManager.Instance.GetNormalQuestTitle(lobby.StageID) });
            Singleton<ChatManager>.Instance.SendGuildQuestMessage(message, lobby);
        }

		// Starts the host idle timer that update() compares with lobbyClosingHost.
		lobbyTimeForHost = UnityEngine.Time.realtimeSinceStartup;
    }

    /// <summary>
    /// No-response handler for the create request. It reports a weak-signal or no-response error
    /// when a failure callback is still set, and always resets the game socket.
    /// </summary>
    public void CreateLobbyServerNoResponse(List<int> temp) {
        Debug.Log("create lobby failure!! Server not Response");
        UIManager.CloseOverlay("SpinnerBottomLeft");

        if (CreateLobbyFailure_callback != null) {
            string title, msg;
            if (UIUtil.isNetworkDead()) {
                title = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER");
                msg = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER");
            } else {
                title = UIManager.LocalizeTitleKey("ERROR_CREATE_ROOM_NO_RESPONSE");
                msg = UIManager.LocalizeKey("ERROR_CREATE_ROOM_NO_RESPONSE");
            }

            CreateLobbyFailure_callback(title, msg);

            CreateLobbySuccess_callback = null;
            CreateLobbyFailure_callback = null;
        }
        MultiplayerSystem.Instance.ResetGameSocket();
    }

    /// <summary>サーバーからの値がfailedが返ってきたとき</summary>
    /// <param name="data">JSONObject</param>
    public void CreateLobbyFailure (JSONObject data) {
        // Server-side create failure. It shows the decoded server message when one is present, or
        // a localized message otherwise. If the error code has the RequestLifeInfo setting, it
        // also closes the confirmation and requests life info again.
        UIManager.CloseOverlay("SpinnerBottomLeft");

        string title = UIManager.LocalizeTitleKey("ERROR_CREATE_ROOM");
        string msg = string.Empty;
        if (data["errorMsg"] != null) {
            msg = MultiplayerSystem.Instance.DecodeString(data["errorMsg"]);
        } else {
            msg = UIManager.LocalizeKey("ERROR_CREATE_ROOM");
            title = UIManager.LocalizeTitleKey("ERROR_CREATE_ROOM");
        }

        if (CreateLobbyFailure_callback != null) {
            CreateLobbyFailure_callback(title, msg);

            CreateLobbySuccess_callback = null;
            CreateLobbyFailure_callback = null;
        }

        // Stamina不足時は再リクエストシーケンス
        string errorCode = data.GetString("errorCode", string.Empty);
        if (ErrorCode.CheckSetting(errorCode, ErrorCode.Setting.RequestLifeInfo)) {
            QuestManager.Instance.CloseConfrimAndReqLifeInfo();
        }
    }
    #endregion

    #region Lobby List

    /// <summary>
    /// Stores the list callbacks, refreshes the location unless the room type is SNS, and records
    /// the party attribute. The reply is handled by the response method names passed to the bridge.
    /// </summary>
    public void RequestLobbyList(int _deckNum, Action<string> success, Action<string, string> failure) {
        Debug.Log("================= request lobby list called =================");
        ListSuccess_callback = success;
        ListFailure_callback = failure;
        if (m_roomType != ROOM_TYPE.SNS) {
            MultiplayerSystem.Instance.UpdateLocation();
        }
        // Computed before the request so that SetLobbyListPriorityPoint can rank the rooms when
        // the list arrives.
        PartyMainAttribute = GetPartyMainAttribute(_deckNum);
        MultiplayerBridgeCode.RequestLobbyList("HttpSuccessResponse", "HttpFailedResponse");
    }

    public void RequestLobbyListByPassCode(string passCode, int _deckNum, Action<string> success, Action<string, string> failure, bool isAlreadySuccess = false) {
        ListSuccess_callback = success;
        ListFailure_callback = failure;
        if (m_roomType != ROOM_TYPE.SNS) {
            MultiplayerSystem.Instance.UpdateLocation();
        }

        PartyMainAttribute = GetPartyMainAttribute(_deckNum);
        // When the pass-code lookup has already succeeded, the success handler is invoked by name
        // through SendMessage and no new request is made.
        if (isAlreadySuccess) {
            MultiplayerSystem.Instance.SendMessage("HttpSuccessResponseByPass");
        } else {
            MultiplayerBridgeCode.RequestLobbyListByPassCode(MultiplayerSystem.Instance, "HttpSuccessResponseByPass", "HttpFailedResponseByPass", passCode);
        }
    }

    /// <summary>
    /// Scores each room and sorts the list in descending order of score. Attribute decides first:
    /// 10000 for the favoured attribute, 1000 for a neutral one and 100 for the weak one. Stage
    /// type adds 20 or 10, and mood adds 3, 2, 1 or 0. Because the lower terms total at most 23,
    /// they break ties only.
    /// </summary>
    private void SetLobbyListPriorityPoint() {
        // When the party has no main attribute (-1), the list keeps server order with all scores
        // at 0.
        if (PartyMainAttribute < 1) {
            return;
        }
        int _weakAttr = -1;
        int _strongAttr = -1;

        // For SHINE or DARK only the opposite attribute is favoured, and no room counts as weak.
        // For the other attributes the cycle gives both. Example: party FIRE gives weak WATER and
        // favoured WOOD.
        if((PartyMainAttribute == (int)ATTR.SHINE) || (PartyMainAttribute == (int)ATTR.DARK)) {
            _strongAttr = GetWeakAttr(PartyMainAttribute);
        } else {
            _weakAttr = GetWeakAttr(PartyMainAttribute);
            _strongAttr = GetWeakAttr(_weakAttr);
        }
        Debug.Log(" _weakAttr === " + _weakAttr + " , _strongAttr == " + _strongAttr);

        for (int i = 0; i < m_LobbyData.Count; i++) {
            int attrPoint = 0;
            if (m_LobbyData[i].MainAttribute == _strongAttr) {
                attrPoint += 10000;
            } else if (m_LobbyData[i].MainAttribute == _weakAttr) {
                attrPoint += 100;
            } else {
                attrPoint += 1000;
            }
            if (m_LobbyData[i].StageData != null && m_LobbyData[i].StageData.Type == 2) {
                attrPoint += 20;
            } else {
                attrPoint += 10;
            }

            // Mood 1 (BEGINNER) scores highest, then 0 (MIDDLE), then 2 (ADVANCE). Example: a WOOD
            // stage of type 2 with mood 1 for a FIRE party scores 10000+20+3 = 10023.
            if (m_LobbyData[i].mood == 1) {
                attrPoint += 3;
            } else if (m_LobbyData[i].mood == 0) {
                attrPoint += 2;
            } else if (m_LobbyData[i].mood == 2) {
                attrPoint += 1;
            }

            // Reads the element, sets its score and writes it back, so the update holds whether
            // LobbyData is a struct or a class.
            LobbyData lobby = m_LobbyData[i];
            lobby.PriorityPoint = attrPoint;
            m_LobbyData[i] = lobby;
        }

        // Subtracting the scores gives a descending order. Scores stay far below int overflow.
        // List.Sort is not stable, so rooms with equal scores may change order.
        m_LobbyData.Sort((x, y) => y.PriorityPoint - x.PriorityPoint);
    }
    
    /// <summary>
    /// Rebuilds the room list from the reply, ranks it and calls the list success callback. A
    /// status-2 reply first goes through LobbyListFail, which clears both list callbacks if a
    /// failure callback was set, so the success callback no longer runs.
    /// </summary>
    public void LobbyListSuccess (JSONObject data) {
		if (data == null)
			return;

		Debug.Log (data.ToString ());

		if (data ["activityId"] != null) {
			if (data.GetInt ("status", 0) == 2) {
                LobbyListFail(data);
                // Set after LobbyListFail has already run, so it affects how later LobbyListFail
                // calls build their title.
                lobbyListHaveError = true;
			}
		}

        MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.SELECT_LOBBY;

        JSONObject lobbydatas = data.GetJSONObject("roomList");
        m_LobbyData = new List<LobbyData>();

        // Parses rooms only if the first entry has a stageId. Otherwise the list stays empty but
        // is still ranked and reported as a success.
        if (lobbydatas != null && lobbydatas.ToString() != "null" && lobbydatas[0] != null && lobbydatas[0]["stageId"] != null) {
            for (int i=0; i<lobbydatas.Count; i++) {
                LobbyData l = new LobbyData ();

                l.StageID = lobbydatas[i].GetInt("stageId", 0);
                l.StageName = MultiplayerSystem.Instance.DecodeString(lobbydatas[i]["stageName"]);
                l.HostName = MultiplayerSystem.Instance.DecodeString(lobbydatas[i]["nickName"]);
                l.wsNo = lobbydatas[i].GetInt("wsNo", 0);
                l.frameId = lobbydatas[i].GetInt("frameId", 0);
                l.titleId = lobbydatas[i].GetInt("titleId", 0);
                l.HostID = lobbydatas[i].GetInt("leaderUserId", 0);
                l.LobbyUserNum = lobbydatas[i].GetInt("roomUserCnt", 0);
                l.LobbyID = lobbydatas[i].GetInt("multiPlayRoomId", 0);
                l.mood = lobbydatas[i].GetInt("mood", 0);
                l.preference = lobbydatas[i].GetInt("preference", 0);
                l.roomMessage = lobbydatas[i].GetString("message", string.Empty);
                // An empty room message is replaced with the localized default, so the UI always
                // gets some text.
                if (string.IsNullOrEmpty(l.roomMessage)) {
                    l.roomMessage = UIManager.LocalizeKey("MULTI_ROOM_MESSAGE_DEFAULT", "よろしくお願いします！");
                }

                l.IsBeginner = (lobbydatas[i].GetInt("beginner", 0) == 1) ? true : false;
                l.IsNewRoom = (lobbydatas[i].GetInt("newRoomFlg", 0) == 1) ? true : false;
                // The room's attribute is looked up locally from its stage ID, not read from the
                // reply. SetLobbyListPriorityPoint scores it.
                l.MainAttribute = DataAgent.Instance.GetAttr(l.StageID);
                l.StageData = masterDataManager.Instance.getWorldStageMasterData (l.StageID);
                l.PriorityPoint = 0;
                l.ChatRoomId = lobbydatas[i].GetString("cId", string.Empty);
                l.HostStatusFlg = lobbydatas[i].GetInt("hostStatusFlg", 0);
                l.BeginnerRewardCategory = lobbydatas[i].GetInt("beginnerCategory", 4);
                l.BeginnerRewardValue = lobbydatas[i].GetInt("beginnerValue", 0);

                m_LobbyData.Add(l);
            }
        }
        SetLobbyListPriorityPoint();

        if (ListSuccess_callback != null) {
            ListSuccess_callback(string.Empty);
            ListSuccess_callback = null;
            ListFailure_callback = null;
        }
    }

    /// <summary>
    /// Picks a title and message in order: the server error text, then a weak-signal message if the
    /// network is down, then the empty-list message. It then calls and clears the list callbacks.
    /// </summary>
    public void LobbyListFail(JSONObject data) {
        Debug.Log("get lobby list failed...");
        string title = UIManager.LocalizeTitleKey("ERROR_GET_ROOM_LIST_TITLE");
        string msg = string.Empty;
        if (data != null && data["errorMsg"] != null) {
            msg = MultiplayerSystem.Instance.DecodeString(data["errorMsg"]);
        } else if (UIUtil.isNetworkDead()) {
            title = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER");
            msg = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER");
        } else {
            msg = UIManager.LocalizeKey("ERROR_GET_ROOM_LIST_EMPTY");
            title = UIManager.LocalizeTitleKey("ERROR_GET_ROOM_LIST_EMPTY");
        }
        // While lobbyListHaveError is false, the title sent to the callback is the fixed string
        // NO_NEED_TO_SHOW_ERROR instead of a localized title.
        if(!lobbyListHaveError) {
            title = "NO_NEED_TO_SHOW_ERROR";
        }

        if (ListFailure_callback != null) {
            ListFailure_callback(title, msg);
            ListSuccess_callback = null;
            ListFailure_callback = null;
        }
    }

    #endregion

    #region Join Lobby
    /// <summary>
    /// Joins the single room found by pass code. A null reply, or one without an activityId or with
    /// status 2, returns without calling either callback. A reply with no room reports the
    /// invalid-pass error.
    /// </summary>
    public void JoinLobbyWithPassWord (JSONObject _lobbyInfo, int _deckNum, Action<string> _success, Action<string, string> _failure) {
        if (_lobbyInfo == null || _lobbyInfo["activityId"] == null || _lobbyInfo.GetInt ("status", 0) == 2) {
			return;
		}

        UIUtil.reportJoinLobbyFailedType = UIUtil.ReportJoinLobbyFailedType.UNKNOWN;

        JSONObject lobbydatas = _lobbyInfo.GetJSONObject("roomList");
        if (lobbydatas == null || lobbydatas.ToString () == "null" || lobbydatas[0] == null || lobbydatas[0]["stageId"] == null) {
            _failure(UIManager.LocalizeTitleKey("ERROR_MULTI_ROOM_JOIN_PASS_INVALID"), UIManager.LocalizeKey ("ERROR_MULTI_ROOM_JOIN_PASS_INVALID"));
            return;
        }

        // Only the first room is used. The fields copied here are the ones JoinLobby needs to
        // connect and build the local lobby.
        JSONObject l = lobbydatas [0];
        LobbyData lobby = new LobbyData();
        lobby.StageID = l.GetInt("stageId", 0);
        lobby.StageName = MultiplayerSystem.Instance.DecodeString(l["stageName"]);
        lobby.HostName = MultiplayerSystem.Instance.DecodeString(l["nickName"]);
        lobby.wsNo = l.GetInt("wsNo", 0);
        lobby.HostID = l.GetInt("leaderUserId", 0);
        lobby.LobbyUserNum = l.GetInt("roomUserCnt", 0);
        lobby.LobbyID = l.GetInt("multiPlayRoomId", 0);
        JoinLobby(lobby, _deckNum, _success, _failure);
    }

    /// <summary>
    /// Checks the deck, becomes a guest, connects the socket to the room's server number when
    /// needed, builds a local lobby from the room info and queues the join request. The reply comes
    /// back through checkResponseData as JoinLobbySuccess or JoinLobbyFailure.
    /// </summary>
    public void JoinLobby (LobbyData lobbyInfo, int deckNum, Action<string> success, Action<string, string> failure) {
        JoinLobbySuccess_callback = success;
        JoinLobbyFailure_callback = failure;
        isJoinLobbySuccess = false;
        UIUtil.reportJoinLobbyFailedType = UIUtil.ReportJoinLobbyFailedType.UNKNOWN;

        m_PlayerID = MultiplayerBridgeCode.GetUserIDFromGame();
        if (!QuestManager.Instance.IsMonsterFull(deckNum)) {
            string title = UIManager.LocalizeTitleKey("ERROR_MONSTER");

            JoinLobbyFailure_callback(title, UIManager.LocalizeKey("ERROR_MONSTER"));

            JoinLobbyFailure_callback = null;
            JoinLobbySuccess_callback = null;
            return;
        }
        Debug.Log("in Join Lobby : deck monster count OK !!");

        MultiplayerSystem.Instance.userType = UserType.GUEST;
        
		UIManager.ShowOverlay("SpinnerBottomLeft"); //自分がロックしてロビー参加しようとしている時にくるくるスピナー

		// With no live socket, the socket URL is built from the room's server number and the
		// connection is started before the join request is queued.
		if (MultiplayerSystem.Socket == null || !MultiplayerSystem.Socket.IsConnected) {
			MultiplayerSystem.Instance.SocketNum = lobbyInfo.wsNo;
			string url = masterDataManager.Instance.userTemporary.m_sSocketUrl;
			string num = string.Empty;
			// Server numbers 1–9 are zero-padded and larger ones are used as they are. Example: 5
			// gives "05" and 12 gives "12". A value of 0 or less leaves the string empty.
			if (lobbyInfo.wsNo > 0 && lobbyInfo.wsNo < 10) {
				num = num + "0" + lobbyInfo.wsNo.ToString ();
			} else if (lobbyInfo.wsNo >= 10) {
				num = lobbyInfo.wsNo.ToString ();
			}
			url = UIUtil.Format (url, new object[]{ num });
			MultiplayerSystem.Instance.socketConnectURL = url + NpAddrController.GetSocketUrl();
			MultiplayerSystem.Instance.StartSocketConnection (MultiplayerBridgeCode.GetUserIDFromGame(), failure);
		}

        // ロビー初期化
		m_Lobby = new MultiplayerLobby (lobbyInfo.LobbyID, lobbyInfo.StageID, lobbyInfo.HostID, lobbyInfo.HostName, lobbyInfo.IsBeginner);
		// The local lobby is built before the server confirms the join. JoinLobbyFailure clears it
		// again.
		m_Lobby.SetHostStatusFlag (lobbyInfo.HostStatusFlg);
		MyDeckNum = deckNum;

		Dictionary<string, string> data = new Dictionary<string, string> ();
        data.Add ("roomId", lobbyInfo.LobbyID.ToString ());
        data.Add ("deckNum", deckNum.ToString ());
        data.Add ("lat", MultiplayerSystem.Instance.GetLatitude().ToString());
        data.Add ("lng", MultiplayerSystem.Instance.GetLongitude().ToString());

        // The join request's no-response handler is JoinLobbyServerNoResponse. The local ID lets
        // the reply handlers mark the request done.
        Message message = new Message(SendCategory.VIA_SERVER, null, JoinLobbyServerNoResponse, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);
        message.socketAddActivityList(120103.ToString(), data);
        MessageLocalID = MultiplayerSystem.Socket.getLocalID();
        MultiplayerSystem.Socket.AddMessage(message);
    }

    /// <summary>
    /// Marks the join request done and loads the user list and power-up data from the reply. It
    /// then enters the LOBBY state, sets the pick limit from the room size, subscribes to selection
    /// and kick messages, reports success, starts the guest idle timer and tells the host its
    /// state.
    /// </summary>
    public void JoinLobbySuccess (JSONObject data) {
        if (MultiplayerSystem.Socket.MessageList.ContainsKey(MessageLocalID)) {
            MultiplayerSystem.Socket.MessageList[MessageLocalID].DoSuccess();
        }
        UIManager.CloseOverlay("SpinnerBottomLeft");

        if (m_Lobby == null) {
            return;
        }

        InitPools();
        
        if (m_Lobby != null) {
            m_Lobby.SetUserList(data);
        }
		m_Lobby.PowerUpDic = MonsterPowerUp.CreateDict (data.GetJSONObject ("mPowerUp"));
        MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.LOBBY;
		MultiplayerSystem.Instance.is_Host_connect(m_Lobby.GetHostID());
        // Three or more users allow one pick each, and 0–2 users allow two. Example: joining a
        // room that now holds 3 gives MaxSelectNum 1.
        if (GetLobbyUserNum () > 2) {
            MaxSelectNum = 1;
            nowSelectNum = 0;
        } else if (GetLobbyUserNum () <= 2 && GetLobbyUserNum () >= 0) {
            MaxSelectNum = 2;
            nowSelectNum = 0;
        }

        MultiplayerSystem.Socket.addReceiveAction(ReceiveSelectMonster);
        MultiplayerSystem.Socket.addReceiveAction(ReceiveKickFromHost);
        
        if (JoinLobbySuccess_callback != null) {
            JoinLobbySuccess_callback(string.Empty);
            JoinLobbySuccess_callback = null;
            JoinLobbyFailure_callback = null;
        }
		// From here on, update() can disband this guest if it stays idle beyond lobbyClosingTime.
		useGuestTimeOut = true;
        lobbyStartTIme = UnityEngine.Time.realtimeSinceStartup;
		// Sends the host a direct message with this client's state under "S" and its mode under
		// "DG": 2 in safe mode, otherwise 1.
		if (m_Lobby != null && MultiplayerSystem.Socket != null && m_Lobby.GetHostID () > 0) {
			Message m = new Message (SendCategory.SEND_ONCE, null, null, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);
			m.socketAddToList (m_Lobby.GetHostID());
			m.socketAddDataList ("S", (int)MultiplayerSystem.Instance.State);
			m.socketAddDataList ("DG", AssetManager.IsSafeMode() ? 2 : 1);//一人目(ゲスト)のモードを送信
			MultiplayerSystem.Socket.Send (m);
		}

    }

    /// <summary>
    /// Queues another user's join for the next update(). Joins that arrive when there is no lobby,
    /// or while the pool is null, are dropped.
    /// </summary>
    public void OtherJoinLobbySuccess (JSONObject data) {
        Debug.Log("other join success");
        if (m_Lobby == null) {
            return;
        }
        if (m_JoinDataPool != null) {
            m_JoinDataPool.Add(data);
        }
    }

    /// <summary>
    /// Handles a queued join. It resets that user's selection data, refreshes the user list,
    /// restarts the host idle timer and, for the host, registers the user with the socket. It then
    /// recomputes the local pick state and notifies the callbacks.
    /// </summary>
    private void _OtherJoinLobbySuccess(JSONObject data) {
        int otherUserID = data.GetInt("userId", 0);
        // ユーザーリストの更新
        if (m_Lobby != null) {
            // Removing the user's old selection before creating new selection data stops a
            // rejoining user from keeping stale picks.
            m_Lobby.RemoveSelectionDataByUserID(otherUserID);
            m_Lobby.InitSelectionData(otherUserID);
            m_Lobby.SetUserList(data);
        } else {
            return;
        }

		// Any join restarts the host's idle timer, so the host timeout counts from the last join.
		lobbyTimeForHost = UnityEngine.Time.realtimeSinceStartup;
		if (MultiplayerSystem.Instance.userType == UserType.HOST) {
			MultiplayerSystem.Instance.addUser (otherUserID);
			MultiplayerSystem.Socket.setCheckUserIDList (GetUserIDList ());
		}

        Debug.Log("create : " + isCreateLobbySuccess + " , join : " + isJoinLobbySuccess);
        if (Join_callback != null && (isCreateLobbySuccess | isJoinLobbySuccess)) {
            Join_callback (otherUserID.ToString());
        }
        // A new member can change the room size, which changes the pick limit, so the fill state
        // is recomputed from the current selection count.
        checkFillSelectMonster (m_Lobby.GetMySelectCount ());
		if (Selection_callback != null && (isCreateLobbySuccess | isJoinLobbySuccess)) {
			Selection_callback (string.Empty);
		}
    }

    /// <summary>
    /// No-response handler for the join request. It marks the request done, records a route
    /// failure, reports a weak-signal or no-response error if the failure callback is still set,
    /// and always resets the game socket.
    /// </summary>
    public void JoinLobbyServerNoResponse(List<int> temp) {
        Debug.Log("join lobby failure!!! server not response");
        UIManager.CloseOverlay("SpinnerBottomLeft");

        if (MultiplayerSystem.Socket.MessageList.ContainsKey(MessageLocalID)) {
            MultiplayerSystem.Socket.MessageList[MessageLocalID].DoSuccess();
        }
        if (JoinLobbyFailure_callback != null) {
            string title, msg;
            if (UIUtil.isNetworkDead()) {
                title = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER");
                msg = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER");
            } else {
                title = UIManager.LocalizeTitleKey("ERROR_JOIN_NO_RESPONSE");
                msg = UIManager.LocalizeKey("ERROR_JOIN_NO_RESPONSE");
            }
            UIUtil.reportJoinLobbyFailedType = UIUtil.ReportJoinLobbyFailedType.ROUTE;
            JoinLobbyFailure_callback(title, msg);

            JoinLobbyFailure_callback = null;
            JoinLobbySuccess_callback = null;
        }
        MultiplayerSystem.Instance.ResetGameSocket();
    }

    /// <summary>
    /// Server rejected the join. The optimistic local lobby is dropped, the failure is recorded as
    /// a server failure, and the decoded server message is reported when present.
    /// </summary>
    public void JoinLobbyFailure (JSONObject data) {
        if (MultiplayerSystem.Socket.MessageList.ContainsKey(MessageLocalID)) {
            MultiplayerSystem.Socket.MessageList[MessageLocalID].DoSuccess();
        }
        if (m_Lobby != null) {
			m_Lobby = null;
        }
			
		string title = UIManager.LocalizeKey("ERROR_JOIN_LOBBY_TITLE");
        string msg = string.Empty;
        if (data["errorMsg"] != null) {
            msg = MultiplayerSystem.Instance.DecodeString(data["errorMsg"]);
        } else {
            msg = UIManager.LocalizeKey("ERROR_JOIN_LOBBY_EMPTY");
            title = UIManager.LocalizeTitleKey("ERROR_JOIN_LOBBY_EMPTY");
        }
        UIManager.CloseOverlay("SpinnerBottomLeft");

        UIUtil.reportJoinLobbyFailedType = UIUtil.ReportJoinLobbyFailedType.SERVER;

        if (JoinLobbyFailure_callback != null) {
            JoinLobbyFailure_callback(title, msg);
            JoinLobbyFailure_callback = null;
            JoinLobbySuccess_callback = null;
        }
    }
    #endregion
    
    #region Multiplayer
    public int GetListStageID() {
        return stageID;
    }

    public bool GetLobbyListSameStage {
        get {
            return getLobbyListSameStage;
        }
        set {
            getLobbyListSameStage = value;
        }
    }

    /// <summary> ロビー情報を取ってくるボタンで使われる</summary> 
    public void SetStageID(int _stageID) {
        // Sets the stage for a lobby-list fetch, marks the list as same-stage and clears the event
        // type.
        stageID = _stageID;
        getLobbyListSameStage = true;
        LobbyListEventType = EventData.EVENT_TYPE.NONE;
    }

    public EventData.EVENT_TYPE LobbyListEventType {
        get; set;
    }
    public ROOM_TYPE RoomType {
        get { return m_roomType; }
        set { m_roomType = value; }
    }

    public string HostUserCode {
        get { return m_hostUserCode; }
        set { m_hostUserCode = value; }
    }


    #endregion
    
    #region Lobby Selection
    /// <summary>Updates the select monster.</summary>
    public void updateSelectMonster (SelectMonster now) {
        // Builds a peer message with one "No<i>" entry per pick, holding user, monster and
        // position. It replaces the local user's entry in the lobby's selection list, updates the
        // fill state and, when others are present, sends the picks to them.
        Debug.Log("updateselectMonster call!!");
        // 送信用伝文の作成
        Message message = new Message(SendCategory.SEND_ONCE, null, null, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);
        int monsterCnt = 0;
        for (int i = 0; i < now.UserID.Count; i++) {
            Dictionary<string, int> _selectInfo = new Dictionary<string, int>();
            _selectInfo.Add("ui", now.UserID[i]);
            _selectInfo.Add("um", now.userMonsterId[i]);
            _selectInfo.Add("pi", now.position[i]);
            message.socketAddDataList("No" + i.ToString(), _selectInfo);
            Debug.Log("userid : " + now.UserID[i] + " , monsterID : " + now.userMonsterId[i]);
            // A monster ID of -1 marks an empty pick. Example: picks 100133 and -1 give a count of
            // 1.
            if (now.userMonsterId[i] != -1) {
                monsterCnt++;
            }
        }

        List<SelectMonster> selectList = GetSelectMonsterList();
        if (selectList != null) {
            // Replaces the local user's entry by matching the first user ID of each entry, so
            // every entry needs at least one user ID.
            selectList.RemoveAll(s => s.UserID[0] == m_PlayerID);
            selectList.Add(now);
            if (m_Lobby != null) {
                m_Lobby.updateSelectMonster(selectList);
            }
        }
        if (MultiplayerSystem.Instance.NewLobby && m_Lobby != null) {
            checkFillSelectMonster(monsterCnt);
        }

        // Sent only when more than one user is in the room. The "sd" marker lets
        // ReceiveSelectMonster accept the message on the other side.
        if (GetLobbyUserNum () > 1 && m_Lobby != null) {// set it with user id
            message.socketAddToList (GetOtherUserIDList());
            message.socketAddDataList ("sd", 1);
            MultiplayerSystem.Socket.Send (message);
        }

		// Sending a selection counts as activity and restarts the guest idle timer.
		lobbyStartTIme = UnityEngine.Time.realtimeSinceStartup;
    }

    public void updateAllSelectMonsters(List<SelectMonster> _selectList) {
        if (m_Lobby != null) {
            m_Lobby.updateSelectMonster(_selectList);
        }
    }

    /// <summary>自身の選択数だけ色を変化させる</summary>
    public void UpdateSelectionStatus() {
        // Counts non-empty picks owned by the local user across every selection entry, then passes
        // the count to checkFillSelectMonster.
        List<SelectMonster> _selectMonsterList = GetSelectMonsterList();

        int nowSelectCount = 0;

        for (int i = 0; i < _selectMonsterList.Count; i++) {
            for (int j = 0; j < _selectMonsterList[i].UserID.Count; j++) {
                if (_selectMonsterList[i].UserID[j] == m_PlayerID) {
                    if (_selectMonsterList[i].userMonsterId[j] != -1) {
                        nowSelectCount++;
                    }
                }
            }
        }

        checkFillSelectMonster(nowSelectCount);
    }

    /// <summary>
    /// Stores the pick count, sets the pick limit from the room size and role, and marks the
    /// selection as full when the count equals the limit. It then updates isSelectMonster and runs
    /// the colour callback.
    /// </summary>
    private void checkFillSelectMonster (int _selectCount) {
        nowSelectNum = _selectCount;
        int userNum = GetLobbyUserNum();
        // The host gets two picks unless the room holds 4 users. Example: host with 3 users and 2
        // picks sets fill to true.
        if (MultiplayerSystem.Instance.userType == UserType.HOST) {
            if (userNum != 4) {
                MaxSelectNum = 2;
                if (_selectCount == 2) {
                    fillSelectMonster = true;
                } else {
                    fillSelectMonster = false;
                }

            } else if (userNum == 4) {
                MaxSelectNum = 1;
                if (_selectCount == 1) {
                    fillSelectMonster = true;
                } else {
                    fillSelectMonster = false;
                }
            }
        } else if (MultiplayerSystem.Instance.userType == UserType.GUEST) {
            // A guest gets two picks with 2 users and one with 3 or 4. Any other size leaves
            // MaxSelectNum and fillSelectMonster unchanged.
            if (userNum == 2) {
                MaxSelectNum = 2;
                if (_selectCount == 2) {
                    fillSelectMonster = true;
                } else {
                    fillSelectMonster = false;
                }
            } else if (userNum == 3 || userNum == 4) {
                MaxSelectNum = 1;
                if (_selectCount == 1) {
                    fillSelectMonster = true;
                } else {
                    fillSelectMonster = false;
                }
            }
        }

        // Any pick at all counts as a selection for the guest idle check in update().
        if (_selectCount > 0) {
            SelectionOK();
        } else {
            SelectionNO();
        }

        if (ChangeColor_callback != null) {
            ChangeColor_callback();
        }
    }

    /// <summary> メッセージキューに入ったものからすぐに処理を行うと破綻するので </summary>
    public void ReceiveSelectMonster (JSONObject message) {
        // Filters before queuing. It needs the "sd" marker, a current lobby and a sender that is a
        // lobby member. Anything else is dropped.
        if (message["sd"] == null) {
            return;
        }
        if (m_Lobby == null) {
            return;
        }

        int fromUserID = message.GetInt("from", 0);
        if (m_Lobby != null) {
            if (!m_Lobby.IsExistUser(fromUserID)) {
                return;
            }
        }

        if (m_SelectionDataPool != null) {
            m_SelectionDataPool.Add(message);
        }
    }

    /// <summary>
    /// Applies a queued selection message. "No0" and "No1" replace the sender's entry. For a guest,
    /// an "ad" array replaces the whole selection list. The fill state and the Selection callback
    /// follow, and the callback gets "ad" when the full list was applied.
    /// </summary>
    private void _ReceiveSelectMonster(JSONObject message) {
        if (m_Lobby == null) {
            return;
        }

        //{"generalFlg":204001000001,"activityId":204001,
        //"from":4000,"sd":1,
        //No0:{ "ui":4000, "um":100133, "pi":1 },
        //No1:{ "ui":4000, "um":100211, "pi":2 }}
        //{"generalFlg":204001000001,"activityId":204001,
        //"from":4001,"sd":1,"ad":[
        //{"ui":4000,"um":100133,"pi":1},{"ui":4000,"um":100211,"pi":2},
        //{"ui":4001,"um":1,"pi":3}]}
        
        int fromUserID = message.GetInt("from", 0);
        string type = string.Empty;

		// Reads at most two per-pick entries, "No0" and "No1", into one new entry that replaces
		// the sender's previous one.
		if (message ["No0"] != null) {
            List<SelectMonster> selectList = GetSelectMonsterList();
            selectList.RemoveAll(s => s.UserID[0] == fromUserID);
            SelectMonster select = new SelectMonster ();
            select.UserID = new List<int> ();
            select.userMonsterId = new List<int> ();
            select.position = new List<int> ();
            select.UserID.Add (message ["No0"].GetInt ("ui", 0));
            select.userMonsterId.Add (message ["No0"].GetInt ("um", 0));
            select.position.Add (message ["No0"].GetInt ("pi", 0));
			if (message ["No1"] != null) {
				select.UserID.Add (message ["No1"].GetInt ("ui", 0));
				select.userMonsterId.Add (message ["No1"].GetInt ("um", 0));
				select.position.Add (message ["No1"].GetInt ("pi", 0));
			}
            selectList.Add (select);
			if (m_Lobby != null) {
                m_Lobby.updateSelectMonster(selectList);
			}
		}
        
        // Groups the flat "ad" array by user. Example: ui 4000, 4000, 4001 gives two entries, one
        // for 4000 with two picks and one for 4001 with one pick.
        if (MultiplayerSystem.Instance.userType == UserType.GUEST && message ["ad"] != null) {
            JSONObject ad = message.GetJSONObject("ad");
            List<SelectMonster> selectMonsterList = new List<SelectMonster>();
            for (int i = 0; i < ad.Count; i++) {
                int userId = ad[i].GetInt("ui", 0);
                int userMonsterId = ad[i].GetInt("um", 0);
                int position = ad[i].GetInt("pi", 0);
                bool isSet = false;
                for (int j = 0; j < selectMonsterList.Count; j++) {
                    if (selectMonsterList[j].UserID.Count > 0) {
                        if (selectMonsterList[j].UserID.Contains(userId)) {
                            selectMonsterList[j].UserID.Add(userId);
                            selectMonsterList[j].userMonsterId.Add(userMonsterId);
                            selectMonsterList[j].position.Add(position);
                            isSet = true;
                        }
                    }
                }

                // いない場合は新規作成します
                if (!isSet) {
                    SelectMonster select = new SelectMonster();
                    select.UserID = new List<int>();
                    select.userMonsterId = new List<int>();
                    select.position = new List<int>();
                    select.UserID.Add(userId);
                    select.userMonsterId.Add(userMonsterId);
                    select.position.Add(position);
                    selectMonsterList.Add(select);
                }
            }

            // An empty "ad" array leaves the current selection list unchanged.
            if (selectMonsterList.Count > 0) {
                m_Lobby.updateSelectMonster(selectMonsterList);
                type = "ad";
            }
        }

        if (MultiplayerSystem.Instance.NewLobby) {
            UpdateSelectionStatus();
        }

		if (Selection_callback != null && (isCreateLobbySuccess | isJoinLobbySuccess)) {
			Selection_callback (type);
		}
    }
    #endregion

    #region Lobby StartGame
    /// <summary>
    /// Builds and sends the host's start request. It bundles activities for world story info, user
    /// info and the start data itself, plus an optional boss message and recording status. The
    /// reply is handled by checkResponseData and StartGameSuccess. Without a lobby, it only sets
    /// RequestStartGameCalled and stores no callbacks.
    /// </summary>
    public void RequestStartGame (Action<string> success, Action<string, string> failure, List<string> _selectList) {
        MultiplayerSystem.Instance.RequestStartGameCalled = true;
        if (m_Lobby != null) {
            StartGameSuccess_callback = success;
            StartGameFailure_callback = failure;
            UIManager.ShowOverlay("SpinnerBottomLeft"); // stall time dont show time counter 

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("roomId", GetLobbyID().ToString());
            // Random seed in 1..999999; the upper bound of the integer Range overload is
            // exclusive.
            data.Add("seedId", UnityEngine.Random.Range(1, 1000000).ToString());
            data.Add("worldId", masterDataManager.Instance.worldQuestData.GetCurrentWorld());

            Message m = new Message(SendCategory.VIA_SERVER, null, requestStartGameServerNotResponse, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);

            data.Add("selectMonsterIdList", _selectList);

            //上書きソウルを付加
            if (m_Lobby != null && m_Lobby.IsOverrideLife) {
                data.Add("overwriteStamina", m_Lobby.OverrideLife);
            }

            //塔イベアイテム
            if (QuestManager.Instance.IsUseTowerItem && masterDataManager.Instance.worldQuestData.towerEventInfo != null) {
                WorldStageMasterData wsmData = masterDataManager.Instance.getWorldStageMasterData(m_Lobby.GetStageID());
                // The tower item is added only for stages whose master Type is 10 while the tower
                // item is in use and tower event info exists.
                if (wsmData != null && wsmData.Type == 10) {

                    //アイテムIDを指定
                    int itemId = masterDataManager.Instance.worldQuestData.towerEventInfo.SpecialItemId;

                    List<int> itemIds = new List<int>();
                    itemIds.Add(itemId);

                    data.Add("useItemList", itemIds);
                }
            }

            //--------------------- マスター読み込み処理 ---------------------
            // ワールドストーリー情報（プレイ時の処理が異なるため）
            Dictionary<string, int> masterData = new Dictionary<string, int>();
            masterData.Add("stageId", this.stageID);
            m.socketAddActivityList(MultiplayerBridgeCode.RequestID2String(APIRequest.REQUEST_ID.WORLD_STORY_INFO), masterData);
            
            // ユーザー情報(ユーザーのプレイ環境を参照する、プレイ時の処理が異なるため)
            m.socketAddActivityList(MultiplayerBridgeCode.RequestID2String(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO), new int[0]);

            //--------------------- マスター読み込み処理（ここまで）---------------------

            m.socketAddActivityList(120201.ToString(), data);

            // イベントフラグ処理（ワールドボス特殊メッセージ発生）
            if (masterDataManager.Instance.isEnableMultiPlay(masterDataManager.CTRL_MULTIPLAY.EVENT_COMP_MESSAGE)) {
                WorldStageMasterData targetStage = masterDataManager.Instance.getWorldStageMasterData(GetStageID());
                if(targetStage != null) {
                    if (targetStage.Type == 2) {
                        if (targetStage.bossMonsterID > 0) {
                            Dictionary<string, int> dataBoss = new Dictionary<string, int>();
                            dataBoss.Add("stageGroupId", targetStage.bossMonsterID);
                            // "D6" pads the ID to six digits. The same padding makes 40411 below
                            // become "040411".
                            m.socketAddActivityList (170002.ToString ("D6"), dataBoss);
                        }
                    }
                }
            }

            if (RecWrapper.Instance.RecStatus > 0) {
                Dictionary<string, object> recData = new Dictionary<string, object>();
                recData.Add("playType", 1);    // マルチだったら「１」
                recData.Add("worldStageId", this.stageID);
                recData.Add("lobiRecStatus", RecWrapper.Instance.RecStatus);
                m.socketAddActivityList(40411.ToString("D6"), recData);
            }

            // With no live socket, the no-response handler runs at once, which disbands with a
            // host error.
            if (MultiplayerSystem.Socket.IsConnected) {
                MessageLocalID = MultiplayerSystem.Socket.getLocalID();
                MultiplayerSystem.Socket.AddMessage(m);
            } else {
                requestStartGameServerNotResponse(null);
            }
        }
    }

    /// <summary>
    /// Runs when the start request gets no response or cannot be sent. It reports and calls the
    /// disband callback, then resets the socket. All of this is skipped if no disband callback is
    /// set.
    /// </summary>
    private void requestStartGameServerNotResponse(List<int> temp) {
        UIManager.CloseOverlay("SpinnerBottomLeft");
        if (Disband_callback != null) {
            string error = UIManager.LocalizeKey("ERROR_SERVER_HOST");
            string errorTitle = UIManager.LocalizeTitleKey("ERROR_SERVER_HOST");
            UIUtil.reserveReportError(masterDataManager.REPORT_NET_ERROR.MULTI_DISBAND_ERR, "requestStartGameServerNotResponse", "ERROR_SERVER_HOST", errorTitle, "OnDisband");
            Disband_callback(errorTitle, error);

            Disband_callback = null;
            MultiplayerSystem.Instance.ResetGameSocket();
        }
    }

    /// <summary>
    /// Marks the start request done, turns off the host's user timeout, orders the users for the
    /// game and starts game setup with ReadyToStart as its completion callback. It then
    /// unsubscribes the lobby handlers so lobby messages stop being processed.
    /// </summary>
    public void StartGameSuccess (JSONObject data) {
		Debug.Log ("called start : " + data.ToString ());
        UIManager.CloseOverlay("SpinnerBottomLeft");

        if (MultiplayerSystem.Socket.MessageList.ContainsKey(MessageLocalID)) {
            MultiplayerSystem.Socket.MessageList[MessageLocalID].DoSuccess();
        }

		if (MultiplayerSystem.Instance.userType == UserType.HOST) {
			MultiplayerSystem.Instance.DoNotUserTimeOut ();
		}

		// The order of users is fixed here, before game setup receives the data.
		m_Lobby.SortLobbyUsersForGame();
		MultiplayerSystem.Game.Init (data, ReadyToStart);
        MultiplayerSystem.Socket.removeReceiveAction(checkResponseData);
        MultiplayerSystem.Socket.removeReceiveAction(ReceiveKickFromHost);
        MultiplayerSystem.Socket.removeReceiveAction(ReceiveSelectMonster);

        // 誰かがセーフモードでプレイする場合、MultiGameMessageを表示するためのフラグを立てます
		if (MultiplayerSystem.Instance.userType == UserType.HOST) {
			MultiplayerSystem.Game.IsExistSafeModeUser = MultiplayerSystem.Instance.isExistSafeModeUser ();
		}
    }

    /// <summary>
    /// Moves from LOBBY to GAME once. The host calls its start success callback. A guest first
    /// sends its new state to the host, then clears worldStoryFlg and calls StartGame_callback.
    /// Both roles then clear every callback and pool through ResetCallbacks.
    /// </summary>
    public void ReadyToStart () {
        Debug.Log("Readdy to start called!");
        if (MultiplayerSystem.Instance.State == MultiplayerSystem.MultiplayerState.LOBBY && m_Lobby != null) {
            MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.GAME;

            if (StartGameSuccess_callback != null && MultiplayerSystem.Instance.userType == UserType.HOST) {
                MultiplayerSystem.Socket.DoRetry = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseRetry;
                StartGameSuccess_callback(string.Empty);
                ResetCallbacks();
            }
            if (StartGame_callback != null && MultiplayerSystem.Instance.userType == UserType.GUEST) {
                if (m_Lobby != null && MultiplayerSystem.Socket != null && m_Lobby.GetHostID() > 0) {
                    Message m = new Message(SendCategory.SEND_ONCE, null, null, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);
                    m.socketAddToList(m_Lobby.GetHostID());
                    m.socketAddDataList("S", (int)MultiplayerSystem.Instance.State);
                    MultiplayerSystem.Socket.Send(m);
                }
				//reset roomstatus worldstory
                MultiplayerSystem.Socket.DoRetry = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseRetry;
                masterDataManager.Instance.worldQuestData.worldStoryFlg = 0;
                StartGame_callback(string.Empty);
                ResetCallbacks();
            }
        }
    }

    /// <summary>
    /// Marks the start request done and reports the server message. If there is none, it reports a
    /// weak-signal or generic start error. The start callbacks are cleared only when a failure
    /// callback was set.
    /// </summary>
    public void StartGameFail (JSONObject data) {
        if (MultiplayerSystem.Socket.MessageList.ContainsKey(MessageLocalID)) {
            MultiplayerSystem.Socket.MessageList[MessageLocalID].DoSuccess();
        }

        string title = UIManager.LocalizeTitleKey("ERROR_COULD_NOT_START_TITLE");
        string msg = string.Empty;
        if (data["errorMsg"] != null) {
            msg = MultiplayerSystem.Instance.DecodeString(data["errorMsg"]);
        } else if (UIUtil.isNetworkDead()) {
            title = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER");
            msg = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER");
        } else {
            title = UIManager.LocalizeTitleKey("ERROR_COULD_NOT_START_NULL");
            msg = UIManager.LocalizeKey("ERROR_SERVER_HOST");
        }

        if (StartGameFailure_callback != null) {
            StartGameFailure_callback(title, msg);
            StartGameFailure_callback = null;
            StartGameSuccess_callback = null;
        }
    }
    #endregion

    #region ChangeRoomDetail
    public void SelectionOK() {
        isSelectMonster = true;
    }

    public void SelectionNO() {
        isSelectMonster = false;
    }

    #endregion

    #region Socket.CallBack
    /// <summary>
    /// Dispatches one socket reply by activity key. A key that holds data means success, subject to
    /// its status and the current state. A bare activityId with no data means that request failed.
    /// Each key is checked on its own, so one message can trigger more than one handler.
    /// </summary>
    public void checkResponseData(JSONObject msg) {
        if (msg[120102.ToString()] != null) {
            // The state first leaves SELECT_LOBBY. The create success and failure branches then
            // run only while State equals the zero value of MultiplayerState.
            if (MultiplayerSystem.Instance.State == MultiplayerSystem.MultiplayerState.SELECT_LOBBY) {
                MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
            }
            if (msg[120102.ToString()].GetInt("status", 0) == 1 && MultiplayerSystem.Instance.State == 0) {
                CreateLobbySuccess(msg[120102.ToString()]);
            }
        } else if (msg["activityId"] != null) {
            if (msg["activityId"].ToString() == 120102.ToString() && MultiplayerSystem.Instance.State == 0) {
                CreateLobbyFailure(msg);
            }
        }

        // Before the start result is handled, the bundled master and user info from the same
        // message is applied, so the game setup sees current data.
        if (msg[120201.ToString()] != null) {
            //START(マスター情報)
            string dataKey = MultiplayerBridgeCode.RequestID2String(APIRequest.REQUEST_ID.WORLD_STORY_INFO);
            if (msg[dataKey] != null) {
                MultiplayerBridgeCode.Update_WORLD_STORY_INFO(msg[dataKey]);
            }

            //START(ユーザー情報)
            dataKey = MultiplayerBridgeCode.RequestID2String(APIRequest.REQUEST_ID.COMMON_GET_USER_INFO);
            if (msg[dataKey] != null) {
                MultiplayerBridgeCode.Update_GET_USER_INFO(msg[dataKey]);
            }

            //START(ユーザー図鑑情報)
            dataKey = MultiplayerBridgeCode.RequestID2String(APIRequest.REQUEST_ID.GET_USER_COMPLETION_MONSTER);
            if (msg[dataKey] != null) {
                MultiplayerBridgeCode.Update_GET_USER_COMPLETION_MONSTER(msg[dataKey]);
            }

            if (msg[120201.ToString()].GetInt("status", 0) == 1 && MultiplayerSystem.Instance.State == MultiplayerSystem.MultiplayerState.LOBBY) {
                StartGameSuccess(msg[120201.ToString()]);
            }
        } else if (msg["activityId"] != null) {
            if (msg["activityId"].ToString() == 120201.ToString() && MultiplayerSystem.Instance.State == MultiplayerSystem.MultiplayerState.LOBBY) {
                StartGameFail(msg);
            }
        }

        // A successful join reply is read by state. In SELECT_LOBBY it is this client's own join;
        // in LOBBY it is another user joining.
        if (msg[120103.ToString()] != null) {
            if (msg[120103.ToString()].GetInt("status", 0) == 1) {
                if (MultiplayerSystem.Instance.State == MultiplayerSystem.MultiplayerState.SELECT_LOBBY) {
                    JoinLobbySuccess(msg[120103.ToString()]);
                } else if (MultiplayerSystem.Instance.State == MultiplayerSystem.MultiplayerState.LOBBY) {
                    OtherJoinLobbySuccess(msg[120103.ToString()]);
                }
            }
        } else if (msg["activityId"] != null) {
            if (msg["activityId"].ToString() == 120103.ToString() && MultiplayerSystem.Instance.State == MultiplayerSystem.MultiplayerState.SELECT_LOBBY) {
                JoinLobbyFailure(msg);
            }
        }
        
        // A guest's quit key means another user left. Its failure form goes to QuitLobbyFailure.
        if (msg[120104.ToString()] != null) {
            if (msg[120104.ToString()].GetInt("status", 0) == 1) {
                OtherQuitLobbySuccess(msg[120104.ToString()]);
            }
        } else if (msg["activityId"] != null) {
            if (msg["activityId"].ToString() == 120104.ToString()) {
                QuitLobbyFailure(msg);
            }
        }

        // The host's quit key is acted on only by guests, as a disband.
        if (msg[120105.ToString()] != null) {
            if (msg[120105.ToString()].GetInt("status", 0) == 1 && MultiplayerSystem.Instance.userType == UserType.GUEST) {
                HostQuitLobbySuccess(msg[120105.ToString()]);
            }
        } else if (msg["activityId"] != null) {
            if (msg["activityId"].ToString() == 120105.ToString()) {
                QuitLobbyFailure(msg);
            }
        }

        // closeType 1 means the host timed out and closeType 2 means another user timed out. Other
        // values are ignored.
        if (msg[120001.ToString()] != null) {
            if (msg[120001.ToString()].GetInt("closeType", 0) == 1) {
                HostTimeOut();
            }
            if (msg[120001.ToString()].GetInt("closeType", 0) == 2) {
                OtherTimeOut(msg[120001.ToString()]);
            }
        }

        // result 1 unlocks the room and result 0 reports failure. A bare activityId for the same
        // key also counts as failure.
        if (msg["120107"] != null) {
            if(msg["120107"].GetInt("result", 0) == 1) {
                UnlockLobbySucess();
            }else if (msg["120107"].GetInt("result", 0) == 0) {
                UnlockLobbyFailure();
            }
        } else if (msg["activityId"] != null && msg["activityId"].ToString() == "120107") {
            UnlockLobbyFailure();
        }
    }
    #endregion

    #region Lobby Quit
    /// <summary>ロビーから抜ける。</summary>
	/// <param name="success">ゲストが成功すれば起動</param>
	/// <param name="failure">ゲストが失敗すれば起動</param>
    public void QuitLobby(Action<string> success, Action<string, string> failure) {
        // Sends the role's quit activity without waiting for a reply, then calls QuitLobbySuccess
        // at once. The host and guest send different activity keys. The local lobby is therefore
        // cleared before the server answers.
        Debug.Log("quit lobby called");
        if (m_Lobby != null) {
            QuitLobbySuccess_callback = success;
            QuitLobbyFailure_callback = failure;
            if (MultiplayerSystem.Instance.userType == UserType.HOST) {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("roomId", GetLobbyID().ToString());
                Message m = new Message(SendCategory.VIA_SERVER, null, null, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);
                m.socketAddActivityList(120105.ToString(), data);
                MultiplayerSystem.Socket.Send(m);
            } else if (MultiplayerSystem.Instance.userType == UserType.GUEST) {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("roomId", GetLobbyID().ToString());
                Message m = new Message(SendCategory.VIA_SERVER, null, null, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);
                m.socketAddActivityList(120104.ToString(), data);
                MultiplayerSystem.Socket.Send(m);
            }
        }
        QuitLobbySuccess();
    }

    /// <summary>
    /// Clears the lobby and, if a quit callback was set, runs it and sets the next state: a guest
    /// goes back to SELECT_LOBBY and a host or unknown role to NOT_IN_USE. The socket reset and
    /// popup closing happen even with no lobby.
    /// </summary>
    public void QuitLobbySuccess() {
        if (m_Lobby != null) {
            m_Lobby = null;
            if (QuitLobbySuccess_callback != null) {
                QuitLobbySuccess_callback(string.Empty);
                QuitLobbySuccess_callback = null;
                QuitLobbyFailure_callback = null;
                if (MultiplayerSystem.Instance.userType == UserType.HOST) {
                    MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
                } else if (MultiplayerSystem.Instance.userType == UserType.GUEST) {
					useGuestTimeOut = false;
                    MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.SELECT_LOBBY;
                } else {
                    MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
                }
            }
        }
        MultiplayerSystem.Instance.ResetGameSocket();
        CloseLobbyPopUps();
    }

    /// <summary>
    /// Queues another user's quit for the next update(). Quits that arrive with no lobby or while
    /// the pool is null are dropped.
    /// </summary>
    public void OtherQuitLobbySuccess (JSONObject data) {
        if (m_Lobby == null) {
            return;
        }
        if (m_QuitDataPool != null) {
            m_QuitDataPool.Add(data);
        }
    }

    /// <summary>
    /// Removes the departed user from the socket receive list and from the lobby, using either the
    /// selection-list update or the timeout user-list update as the socket time data setting says.
    /// For the host it also unregisters the user. It then recomputes the fill state and notifies
    /// the callbacks.
    /// </summary>
    private void _OtherQuitLobbySuccess(JSONObject data) {
        Debug.Log("other user Quit Lobby");

        if (m_Lobby == null) {
            return;
        }
        int otherUserID = data.GetInt("userId", 0);

        MultiplayerSystem.Socket.removeReciveList (data.GetInt("userId",0));

        if (masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseBrotherSyncSystem) {
            // 現在のロビー情報を更新するのみ
            m_Lobby.UpdateSelectListForQuit(data);
        } else {
            m_Lobby.UpdateUserListForTimeOut(otherUserID);
        }

        if (MultiplayerSystem.Instance.userType == UserType.HOST) {
            MultiplayerSystem.Instance.removeUser(data.GetInt("userId", 0));
            MultiplayerSystem.Socket.setCheckUserIDList(GetUserIDList());
        }

        if (Quit_callback != null && (isCreateLobbySuccess | isJoinLobbySuccess)) {
            Quit_callback(otherUserID.ToString());
        }
        // Room size may have dropped, which can raise the pick limit from 1 back to 2, so the fill
        // state is recomputed.
        checkFillSelectMonster(m_Lobby.GetMySelectCount());
        if (Selection_callback != null && (isCreateLobbySuccess | isJoinLobbySuccess)) {
            Selection_callback(string.Empty);
        }
    }

	/// <summary>
	/// Removes a timed-out user by ID. The pick state is not recomputed here, unlike in the JSON
	/// overload.
	/// </summary>
	public void OtherTimeOut(int _userID) {
		if (m_Lobby != null) {
			m_Lobby.UpdateUserListForTimeOut (_userID);
		}
		if (MultiplayerSystem.Socket != null) {
			MultiplayerSystem.Socket.removeReciveList(_userID);
		}

        if (MultiplayerSystem.Instance.userType == UserType.HOST) {
            MultiplayerSystem.Instance.removeUser(_userID);
            if (MultiplayerSystem.Socket != null && m_Lobby != null) {
                MultiplayerSystem.Socket.setCheckUserIDList(GetUserIDList());
            }
        }
        if (Quit_callback != null && (isCreateLobbySuccess | isJoinLobbySuccess)) {
            Quit_callback(_userID.ToString());
        }
        if (Selection_callback != null && (isCreateLobbySuccess | isJoinLobbySuccess)) {
            Selection_callback(string.Empty);
        }
    }
    #endregion

    #region Lobby TimeOut
    /// <summary>
    /// Timeout notice carrying user data. The lobby's own UseBrotherSyncSystem flag chooses between
    /// updating the selection list and removing the user. The rest mirrors the quit path.
    /// </summary>
    public void OtherTimeOut (JSONObject data) {
        int _userID = data.GetInt("userId", 0);

        if (m_Lobby != null) {
            if (UseBrotherSyncSystem) {
                // 現在のロビー情報を更新するのみ
                m_Lobby.UpdateSelectListForQuit(data);
            } else {
                m_Lobby.UpdateUserListForTimeOut(_userID);
            }
        }

		if (MultiplayerSystem.Socket != null) {
			MultiplayerSystem.Socket.removeReciveList(_userID);
		}

        if (MultiplayerSystem.Instance.userType == UserType.HOST) {
            MultiplayerSystem.Instance.removeUser(_userID);
            MultiplayerSystem.Socket.setCheckUserIDList(GetUserIDList());
        }

        if (Quit_callback != null && (isCreateLobbySuccess | isJoinLobbySuccess)) {
            Quit_callback(_userID.ToString());
        }
		if (m_Lobby != null) {
			checkFillSelectMonster (m_Lobby.GetMySelectCount ());
		}
        if (Selection_callback != null && (isCreateLobbySuccess | isJoinLobbySuccess)) {
            Selection_callback(string.Empty);
        }
    }
    #endregion

    #region LOBBY_KICK
    /// <summary>
    /// Host only: sends a direct message with the KICK key to the one user being removed.
    /// </summary>
    public void SendKickInfomation(int _kickUserID) {
		if (MultiplayerSystem.Socket != null && MultiplayerSystem.Instance.userType == UserType.HOST) {
			Message m = new Message (SendCategory.SEND_ONCE, null, null, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);
            m.socketAddToList(_kickUserID);
            m.socketAddDataList(MultiLobbyKey.KICK, 1);
            MultiplayerSystem.Socket.Send(m);
        }
    }

	/// <summary>
	/// On a guest, a message carrying the KICK key runs the kicked callback once and then clears
	/// it. Hosts ignore it.
	/// </summary>
	private void ReceiveKickFromHost(JSONObject data) {
		if (data[MultiLobbyKey.KICK] == null) {
			return;
		}
		
		if (MultiplayerSystem.Instance.userType == UserType.GUEST && KickedRoom_callback != null) {
			KickedRoom_callback();
			KickedRoom_callback = null;
		}
	}
	#endregion

	#region HostQuit
    /// <summary>
    /// Host timeout notice. It reports and calls the disband callback with the guest disconnect
    /// message, then resets the socket. Nothing happens without a callback.
    /// </summary>
    public void HostTimeOut () {
        Debug.Log("Host is time out!!!");
        if (Disband_callback != null) {
            string title = UIManager.LocalizeTitleKey("MULTI_DISCONECT_ROOM_GUEST");
            UIUtil.reserveReportError(masterDataManager.REPORT_NET_ERROR.MULTI_DISBAND_ERR, "HostTimeOut", "MULTI_DISCONECT_ROOM_GUEST", title, "OnDisband");
            Disband_callback(title, UIManager.LocalizeKey("MULTI_DISCONECT_ROOM_GUEST"));

            Disband_callback = null;
            MultiplayerSystem.Instance.ResetGameSocket();
        }
    }

    /// <summary>
    /// The host disbanded the room. The server notice text, if any, becomes the message, and
    /// isBreakUpByHost is set before the disband callback runs.
    /// </summary>
    public void HostQuitLobbySuccess (JSONObject data) {
        Debug.Log(data.ToString());
        string msg = string.Empty;
        if (data["notice"] != null) {
            msg = data.GetString("notice", string.Empty);
        }
        if (Disband_callback != null) {
            string title = UIManager.LocalizeKey("BREAK_UP_LOBBY_TITLE");
            isBreakUpByHost = true;
            Disband_callback(title, msg);

            Disband_callback = null;
            MultiplayerSystem.Instance.ResetGameSocket();
        }
    }

    /// <summary>
    /// Reports the server message or the host error. This happens only while a lobby exists, and
    /// the quit-failure callback also has to be set. The title is passed as a raw key, not
    /// localized.
    /// </summary>
    public void QuitLobbyFailure(JSONObject data) {
        string title = "ERROR_SERVER_CONNECTION_TITLE";
        string msg = string.Empty;
        if (data["errorMsg"] != null) {
            msg = MultiplayerSystem.Instance.DecodeString(data["errorMsg"]);
        } else {
            msg = UIManager.LocalizeKey("ERROR_SERVER_HOST");
        }
        if (m_Lobby != null) {
            if (QuitLobbyFailure_callback != null) {
                QuitLobbyFailure_callback(title, msg);

                QuitLobbySuccess_callback = null;
                QuitLobbyFailure_callback = null;
            }
        }
    }
#endregion

    //Setに使われている物をここでリセットしている
    private void ResetCallbacks() {
        // Clears every request and event callback and nulls the three pools. Queued peer messages
        // are lost until InitPools runs again, and update() stops draining. Popup close callbacks
        // and the unlock and public-button callbacks are not touched.
        StartGameSuccess_callback = null;
        StartGameFailure_callback = null;
        CreateLobbySuccess_callback = null;
        CreateLobbyFailure_callback = null;
        JoinLobbySuccess_callback = null;
        JoinLobbyFailure_callback = null;
        ListSuccess_callback = null;
        ListFailure_callback = null;
        QuitLobbySuccess_callback = null;
        QuitLobbyFailure_callback = null;
        Join_callback = null;
        Selection_callback = null;
        Quit_callback = null;
        Disband_callback = null;
        StartGame_callback = null;
		KickedRoom_callback = null;

		m_SelectionDataPool = null;
		m_JoinDataPool = null;
		m_QuitDataPool = null;
        m_SendAllSelectMonsters = null;
    }

    //Setされたものをリセットしている
    public void ResetLobbyData() {
        // Full reset after a failure or leaving: callbacks, pools, room settings, the lobby, the
        // list, the stage and the flags. Player ID, deck number and pick counters are kept.
        ResetCallbacks();
        ResetRoomDetail();
        m_Lobby = null;
        m_LobbyData = null;
        stageID = -1;
        getLobbyListSameStage = false;
        isCreatelobbyWithSetting = false;
        isBreakUpByHost = false;
        fillSelectMonster = false;
        LobbyListEventType = EventData.EVENT_TYPE.NONE;
		useGuestTimeOut = false;
    }

    #region LOBBY_CALLBACKS
    /// <summary>
    /// Registers the in-lobby event callbacks. These callbacks stay until ResetCallbacks, except
    /// that the disband and kick callbacks are also cleared after their first use.
    /// </summary>
    public void RegisterCallbacks(Action<string> JoinCallback, Action<string> SelectionCallback, Action<string> QuitCallback, Action<string, string> DisbandCallback, Action<string> StartCallback, Action<string> publicCallBack, Action _kick) {
        Join_callback = JoinCallback;
        Selection_callback = SelectionCallback;
        Quit_callback = QuitCallback;
        Disband_callback = DisbandCallback;
        StartGame_callback = StartCallback;
        PublicButton_callback = publicCallBack;
        KickedRoom_callback = _kick;
    }

    public void RegisterCloseCode(Action _code) {
        CodeClose_callback = _code;
    }

    public void RegisterCloseSetting(Action _close) {
        SettingClose_callBack = _close;
    }

    public void RegisterPublicCheckClose(Action _check) {
        PublicCheck_callback = _check;
    }

    public void RegisterInputCodeClose(Action _input) {
        CodeInput_callback = _input;
    }

    public void RegisterRefillStaminaClose(Action _hide) {
        RefillStamina_callback = _hide;
    }

    public void RegisterCloseRolesFromJoinDialog(Action _hide) {
        RoleHideFromJoin_callback = _hide;
    }

    public void CloseRolesFromJoin() {
        if (RoleHideFromJoin_callback != null) {
            RoleHideFromJoin_callback();
            RoleHideFromJoin_callback = null;
        }
    }

    public void CloseSettingWindow() {
        if (SettingClose_callBack != null) {
            SettingClose_callBack();
            SettingClose_callBack = null;
        }
    }

    /// <summary>
    /// Runs and clears each registered popup close action. The action list built up by
    /// AddCloseCallBack runs as one multicast call.
    /// </summary>
    public void CloseLobbyPopUps() {
        if (SettingClose_callBack != null) {
            SettingClose_callBack();
            SettingClose_callBack = null;
        }
        if (CodeClose_callback != null) {
            CodeClose_callback();
            CodeClose_callback = null;
        }
        if (PublicCheck_callback != null) {
            PublicCheck_callback();
            PublicCheck_callback = null;
        }
        if (CodeInput_callback != null) {
            CodeInput_callback();
            CodeInput_callback = null;
        }
        if (RefillStamina_callback != null) {
            RefillStamina_callback();
            RefillStamina_callback = null;
        }
        if (close_callbacks != null) {
            close_callbacks();
            close_callbacks = null;
        }
    }

    /// <summary>
    /// Adds the action to a multicast delegate. Every action added since the last CloseLobbyPopUps
    /// runs on the next one, in the order added.
    /// </summary>
    public void AddCloseCallBack(Action closeAction) {
        close_callbacks += closeAction;
    }
    #endregion

    #region LOBBY_UNLOCK
    /// <summary>
    /// The callbacks are stored even when there is no lobby, but without a lobby no request is sent
    /// and neither callback runs.
    /// </summary>
    public void RequestUnLockLobby(Action<string> success, Action<string, string> failure) {
        UnlockLobbySuccess_callback = success;
        UnlockLobbyFailure_callback = failure;

        if (m_Lobby == null) {
            return;
        }

        // Sends the room ID and current pass code. The reply comes back through checkResponseData,
        // which calls UnlockLobbySucess or UnlockLobbyFailure.
        Message m = new Message(SendCategory.VIA_SERVER, null, RequestUnLockLobbyServerNoResponse, GetPlayerID(), SOCKET_INDEX_TYPE.FOR_MULTI);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("roomId", GetLobbyID());
        data.Add("pass", GetPassCode());
        m.socketAddActivityList("120107", data);
        MessageLocalID = MultiplayerSystem.Socket.getLocalID();
        MultiplayerSystem.Socket.Send(m);
    }

    /// <summary>
    /// No response to the unlock request disbands through the disband callback, which is not
    /// cleared here.
    /// </summary>
    private void RequestUnLockLobbyServerNoResponse(List<int> temp) {
        if(Disband_callback != null) {
            UIUtil.reserveReportError(masterDataManager.REPORT_NET_ERROR.MULTI_DISBAND_ERR, "RequestUnLockLobbyServerNoResponse", "ERROR_SERVER_HOST", "T", "OnDisband");
            Disband_callback(UIManager.LocalizeTitleKey("ERROR_SERVER_HOST"), UIManager.LocalizeKey("ERROR_SERVER_HOST"));
        }
    }

    /// <summary>
    /// Marks the request done and runs the unlock success callback. Only in that case does the
    /// public-button callback also run once.
    /// </summary>
    private void UnlockLobbySucess() {

        if (MultiplayerSystem.Socket.MessageList.ContainsKey(MessageLocalID)) {
            MultiplayerSystem.Socket.MessageList[MessageLocalID].DoSuccess();
        }

        if (UnlockLobbySuccess_callback != null) {
            UnlockLobbySuccess_callback(string.Empty);
            UnlockLobbySuccess_callback = null;
            UnlockLobbyFailure_callback = null;
            if(PublicButton_callback != null) {
                PublicButton_callback(string.Empty);
                PublicButton_callback = null;
            }
        }

    }

    /// <summary>
    /// Marks the request done and reports the room-open error when a failure callback is set.
    /// </summary>
    private void UnlockLobbyFailure() {
        if (MultiplayerSystem.Socket.MessageList.ContainsKey(MessageLocalID)) {
            MultiplayerSystem.Socket.MessageList[MessageLocalID].DoSuccess();
        }

        if (UnlockLobbyFailure_callback != null) {
            UnlockLobbyFailure_callback(UIManager.LocalizeTitleKey("ERROR_MULTI_ROOM_OPEN"), UIManager.LocalizeKey("ERROR_MULTI_ROOM_OPEN"));
            UnlockLobbyFailure_callback = null;
            UnlockLobbySuccess_callback = null;
        }
    }

    #endregion

    #region UPDATE_METHODS
    /// <summary>
    /// Per-frame work: drain the queued peer messages, schedule the host's periodic selection
    /// broadcast, and check the host and guest idle timeouts.
    /// </summary>
    public void update() {
        // Drains join, then quit, then selection messages, so a selection from a user who just
        // joined runs after that user has been added.
        if (isCreateLobbySuccess | isJoinLobbySuccess) {
            if (m_JoinDataPool != null && m_JoinDataPool.IsFinishProcess) {
                m_JoinDataPool.RunProcess();
            }

            if (m_QuitDataPool != null && m_QuitDataPool.IsFinishProcess) {
                m_QuitDataPool.RunProcess();
            }

            if (m_SelectionDataPool != null && m_SelectionDataPool.IsFinishProcess) {
                m_SelectionDataPool.RunProcess();
            }
        }

        // Schedules one broadcast SelectionDataSendInterval seconds ahead and then waits that long
        // before scheduling the next. Example: an interval of 3 gives about one broadcast every 3
        // seconds. The scheduled action runs only if the state is still LOBBY.
        if (m_Lobby != null && m_Lobby.IsHost) { // 一定間隔毎にホストが自身を送信対象にしたsdを送る
            if (! m_Lobby.IsFinishedSendAllSelectionData) {
                MultiplayerSystem.Instance.DoFuncWait(m_Lobby.SelectionDataSendInterval, () => {
                    if (MultiplayerSystem.Instance.State == MultiplayerSystem.MultiplayerState.LOBBY && m_SendAllSelectMonsters != null) {
                        m_SendAllSelectMonsters(MultiplayerBridgeCode.GetUserIDFromGame());
                    }
                });
                m_Lobby.IsFinishedSendAllSelectionData = true;
            }
            // Counts frame time. Once the counter passes the interval, the flag and counter reset
            // so that the next frame schedules again.
            if (m_Lobby.IsFinishedSendAllSelectionData) {
                m_Lobby.TimeCounter += UnityEngine.Time.deltaTime;
                if (m_Lobby.SelectionDataSendInterval - m_Lobby.TimeCounter < 0f) {
                    m_Lobby.IsFinishedSendAllSelectionData = false;
                    m_Lobby.TimeCounter = 0f;
                }
            }
        }

		// A host idle for more than lobbyClosingHost seconds since creation or the last join is
		// disbanded and moved to NOT_IN_USE. This happens only while a disband callback is set.
		if (MultiplayerSystem.Instance.userType == UserType.HOST && (UnityEngine.Time.realtimeSinceStartup - lobbyTimeForHost) > lobbyClosingHost) {
			if (Disband_callback != null) {
				string _title = UIManager.LocalizeTitleKey ("ERROR_DISCONNECT_MULTI");
				string _msg = UIManager.LocalizeKey ("ERROR_DISCONNECT_MULTI");

                UIUtil.reserveReportError(masterDataManager.REPORT_NET_ERROR.MULTI_DISBAND_ERR, "update HOST", "ERROR_DISCONNECT_MULTI", _title, "OnDisband");
                Disband_callback(_title, _msg);

				Disband_callback = null;
				MultiplayerSystem.Instance.ResetGameSocket ();
				MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
			}
		}

        // A guest with no selected monster is disbanded after lobbyClosingTime seconds without
        // activity.
        if (MultiplayerSystem.Instance.userType == UserType.GUEST && useGuestTimeOut == true) {
            if (UnityEngine.Time.realtimeSinceStartup - lobbyStartTIme > lobbyClosingTime && !isSelectMonster) {
				if (Disband_callback != null) {
					string title = UIManager.LocalizeTitleKey ("ERROR_GUEST_NEGLECT");
					string msg = UIManager.LocalizeKey ("ERROR_GUEST_NEGLECT");
                    UIUtil.reserveReportError(masterDataManager.REPORT_NET_ERROR.MULTI_DISBAND_ERR, "update GUEST", "ERROR_GUEST_NEGLECT", title, "OnDisband");
                    Disband_callback(title, msg);

					Disband_callback = null;
					MultiplayerSystem.Instance.ResetGameSocket ();
				}
            }
            // While a monster is selected, the guest timer keeps restarting. The timeout can only
            // fire lobbyClosingTime seconds after the selection is cleared.
            if (isSelectMonster) {
                lobbyStartTIme = UnityEngine.Time.realtimeSinceStartup;
            }
        }
    }
    #endregion

    #region ENUMS
    public enum LobbyResponse {
        UNKNOWN_ERROR = -3,
        TIME_OUT = -2,
        HOST_LEFT = -1,
        UPDATE_INFO = 0,
        START_GAME = 1,
    }

    /// <summary>
    /// Mood values as the server sends them. They are not in order: SetLobbyListPriorityPoint ranks
    /// 1 first, then 0, then 2.
    /// </summary>
    public enum ROOM_MOOD {
        NONE = -1,
        BEGINNER = 1,
        MIDDLE = 0,
        ADVANCE = 2,
    }

    /// <summary>
    /// Bit flags for room preferences. checkCondition tests the WEAK_ATTR bit with a bitwise AND.
    /// </summary>
    public enum ROOM_PREFERENCE {
        NONE7 = 128,
        NONE6 = 64,
        NONE5 = 32,
        NONE4 = 16,
        NONE3 = 8,
        IS_GUILD = 4,
        IS_PRIVATE = 2,
        WEAK_ATTR = 1,
        NONE = 0,
    }

    /// <summary>
    /// Room type. SNS is sent for LINE rooms and stops lobby-list requests from refreshing the
    /// location.
    /// </summary>
    public enum ROOM_TYPE {
        UNKNOWN = 0,
        NORMAL = 1,
        SNS = 2,
    }
    #endregion
}
