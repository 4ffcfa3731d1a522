/// <summary>
/// マルチプレイシステム
/// </summary>
public class MultiplayerGameSystem : battleMultiData
{
	/// <summary>
	/// Host-side map from guest user ID to the last piece index that guest reported. Init fills it
	/// only when this client is host and CutPieceData is on, and LoadMultiData replaces it with an
	/// empty map. ReceiveIndex writes int.MaxValue for a guest that has left, so that guest can
	/// never be the minimum.
	/// </summary>
	public System.Collections.Generic.Dictionary<int,int> GuestIndexState {
		get {
			return this.guestIndexState;
		}
	}

	/// <summary>
	/// Becomes true in requestResult when the result code is 0 or 2. On a guest it also becomes
	/// true in ReceiveRetire when the host reports a retire from the menu.
	/// </summary>
	public bool IsHostRequestRetire {
		get {
			return this.isHostRequestRetire;
		}
	}

	/// <summary>
	/// Read only by escapeUser, which appends "_INCLOW" to the error-report tag while this flag is
	/// set.
	/// </summary>
	public bool IsExistSafeModeUser {
		get {
			return this.isExistSafeModeUser;
		}
		set {
			this.isExistSafeModeUser = value;
		}
	}

	/// <summary>
	/// Counts completed turn handoffs; isAllUserReceived increments it. Retry payloads carry it as
	/// "T", and ReceiveConnectRetry compares the two to decide whether resent selection data
	/// belongs to the current turn.
	/// </summary>
	public int MY_TURN_COUNT {
		get {
			return this.MyTurnCount;
		}
	}

	/// <summary>
	/// Host's copy of each guest's reported game state, written by ReceiveState.
	/// isAllGuestFinishedTurn treats NONE and FINISHED_TURN as done, so a departed guest, whose
	/// state is forced to NONE, never holds up a turn.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, MultiplayerSystem.MultiGameState> GuestState {
		get {
			return this.guestState;
		}
	}

	/// <summary>
	/// Set from the "n" field in ReceiveNextIDSeed or directly by sendTurnAllUser. When no other
	/// users remain, getNextTurnUser overwrites it with this player's own ID.
	/// </summary>
	private int NextTurnUserID;

	/// <summary>
	/// userList holds every participant in lobby order, this player included. otherUserList
	/// excludes this player and shrinks as users leave. existUser keeps an entry for every
	/// participant and flips to false when that user drops out.
	/// </summary>
	private System.Collections.Generic.List<int> userList;
	private System.Collections.Generic.List<int> otherUserList;
	private System.Collections.Generic.Dictionary<int,bool> existUser;
	private System.Collections.Generic.Dictionary<int, MultiplayerSystem.MultiGameState> guestState;
	private System.Collections.Generic.Dictionary<int, int> guestIndexState;
	/// <summary>
	/// MinGuestIndex is the host's lowest index among live guests and marks where a host diff
	/// starts. MyIndex is the index of the last history entry held locally. hostIndex_Guest is a
	/// guest's copy of the index the host last reported.
	/// </summary>
	private int MinGuestIndex;
	private int MyIndex;
	private int hostIndex_Guest;


	private int randomSeed;
	private int playerID;
	private int HostID;
	private int LobbyID;

	/// <summary>
	/// Incremented after each selection send and carried as "g". ReceiveSelectionData ignores any
	/// message without "g", so the field also serves as the marker for selection packets.
	/// </summary>
	private int histCounter;

	/// <summary>
	/// Local message ID taken from the socket when a result or continue request is retried.
	/// ReceiveResultFailure uses it to mark that pending message as succeeded.
	/// </summary>
	private int MessageLocalID;


	/// <summary>
	/// tempSelectionList is the current turn's piece history, built locally or merged from received
	/// diffs. beforeSelectionList is the last full snapshot; it is resent after a reconnect.
	/// </summary>
	private System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> tempSelectionList;
	private System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> beforeSelectionList;

	/// <summary>
	/// Both flags are consumed and cleared by isAllUserReceived. allUserConnectStatus means every
	/// peer acknowledged the turn handoff; ownReceived means the host's own copy of the next-turn
	/// message came back.
	/// </summary>
	private bool allUserConnectStatus;
	private bool ownReceived;
	private bool isMyTurn;
	private bool BeforeisMyTurn;

	/// <summary>
	/// isCheckSendCalled marks a host handoff that is still waiting for guests to report
	/// FINISHED_TURN. finishedSendIndexFlag lets only one index message be in flight; the
	/// send-finished callback sets it back to true.
	/// </summary>
	private bool isCheckSendCalled;
	private bool finishedSendIndexFlag;

	/// <summary>
	/// isHostSuccessContinueFlag is a one-shot signal read by isHostSuccessContinue.
	/// isContinueSuccess makes the host resend "continue ok" after a reconnect.
	/// isHostSuccessResultFlag tells a guest the result phase is over.
	/// </summary>
	private bool isHostSuccessContinueFlag;
	private bool isContinueSuccess;
	private bool isHostSuccessResultFlag;
	private bool isHostRequestRetire;

	private System.Action m_ReadyToStart;

	private System.Collections.Generic.Dictionary<int,int> StateBeforeID;

	/// <summary>
	/// Both values come from the socket timing master data. RetryLimit caps how often a result or
	/// continue request may be retried before QuitGame runs.
	/// </summary>
	private float RetrySec;
	private int RetryLimit;

	private int ContinueRetryCount;
	private int ResultRetryCount;

	/// <summary>
	/// Throttle for piece sends. update accumulates time while sending is blocked and opens the
	/// gate after PIECE_TIME seconds; each SetHistory send closes it again.
	/// </summary>
	private float m_SendIntervalCount;
	private bool m_CanSendPieceData;

	/// <summary>
	/// Sent as "R" with a post-increment, so the first retry message carries 0.
	/// </summary>
	private int ConnectioinRetryCounter;

	private bool isExistSafeModeUser;

	/// <summary>
	/// Holds a KIND_OF_RETIRE value as an int. requestResult sends it to guests as "o".
	/// </summary>
	private int m_retireParameter;

	private enum DATA_CATEGORY
	{
		INDEX_DATA = 0,
		
	}
	
	/// <summary>
	/// Travels as its int value, so NONE is 0, FROM_MENU is 1 and FROM_CONTINUE is 2. ReceiveRetire
	/// only tells FROM_MENU apart from every other value.
	/// </summary>
	private enum KIND_OF_RETIRE {
		NONE,
		FROM_MENU,
		FROM_CONTINUE
	}
	
	/// <summary>
	/// Registered by requestContinue and requestResult, and nulled by ResetGameData. Most call
	/// sites check for null; the modal handlers and the host branch of FinishReceiveAllResult call
	/// them directly.
	/// </summary>
	private System.Action<string> HostContinueSuccess_Callback;
	private System.Action<string> HostContinuefailure_Callback;
	private System.Action<string> HostResultSuccess_Callback;
	private System.Action<string> HostResultfailure_Callback;



	#region setting player name
	/// <summary>
	/// 参加ユーザーのHashTable
	/// </summary>
	/// <value>The identifier to names.</value>
	private System.Collections.Generic.Dictionary<int,string> id_to_name;



	
	#endregion



	/// <summary>
	/// Last next-turn message that was applied, used by ReceiveNextIDSeed to drop repeats. Starting
	/// at -1 means a first message with non-negative id, next user and seed can never match.
	/// </summary>
	private int beforeID = -1;
	private int beforeSeed = -1;
	private int beforeNext = -1;

	/// <summary>
	/// Parallel scratch arrays for one outgoing selection packet: state, piece X/Y, and the piece
	/// position X/Y scaled by 1000. _SetHistory appends to all five together, and each sender
	/// clears them first, so index i refers to the same history entry in every list.
	/// </summary>
	private System.Collections.Generic.List<int> m_s;
	private System.Collections.Generic.List<int> m_px;
	private System.Collections.Generic.List<int> m_py;
	private System.Collections.Generic.List<int> m_ppx;
	private System.Collections.Generic.List<int> m_ppy;

	private int MyTurnCount;

	/// <summary>
	/// Minimum interval in seconds between piece sends. Init replaces it with the configured value
	/// only when that value is positive.
	/// </summary>
	private float PIECE_TIME = 0.3f;

	/// <summary>
	/// Set at the end of FinisedAllLoading. UpdateForGuest will not fire a pending game-end
	/// callback before loading is done.
	/// </summary>
	private bool isFinishedLoading;


	private System.Action<float> gameEnd_callBack;
	private System.Action quitBefore_callBack;

	/// <summary>
	/// calledQuitGameGuest makes QuitGame run only once. isCalledGameEnd records whether
	/// gameEnd_callBack has already fired, so UpdateForGuest fires it at most once.
	/// </summary>
	public bool calledQuitGameGuest;
	private bool isCalledGameEnd;

	private System.Action<int,int> emotioin_callback;

	/// <summary>
	/// User IDs that skipped during the current gauge. ClearSkipUserList empties it.
	/// </summary>
	private System.Collections.Generic.List<int> SkipUserList = new System.Collections.Generic.List<int>();

	/// <summary>
	/// 指定ユーザーのスキップ状態を記録する
	/// </summary>
	/// <param name="userId"></param>
	public void AddSkipUserList(int userId)
	{
		// Repeat calls for the same user are ignored, so every ID appears at most once.
		if (this.SkipUserList.Contains(userId))
		{
			return;
		}
		this.SkipUserList.Add(userId);
	}

	/// <summary>
	/// スキップ状態をリセットする。
	/// </summary>
	public void ClearSkipUserList()
	{
		this.SkipUserList.Clear();
	}

	/// <summary>
	/// このゲージで自分がスキップしているか
	/// </summary>
	public bool IsAlreadySkipSelf
	{
		get
		{
			// True only if this player's own ID was recorded by ReceiveSkip. A local SkipTurn call
			// does not add it directly.
			return this.SkipUserList.Contains(this.playerID);
		}
	}

	/// <summary>
	/// 誰かスキップしているか
	/// </summary>
	public bool IsAlreadySkip
	{
		get
		{
			return this.SkipUserList.Count > 0;
		}
	}

	/// <summary>
	/// ターンプレイヤーがスキップした
	/// </summary>
	public bool IsTurnPlayerSkip {get; private set;}
	
	#region ゲストユーザー状態の処理

	/// <summary>
	/// ゲストユーザー状況のアップデート
	/// </summary>
	/// <param name="_guestUserID"></param>
	/// <param name="_state"></param>
	private void UpdateGuestStatus(int _guestUserID, MultiplayerSystem.MultiGameState _state)
	{
		// The timestamp moves only when the state actually changes. StateTime therefore measures
		// how long the guest has stayed in its current state, which is what CheckGuestStatus times
		// out on. Users missing from UserStatus are skipped.
		if(MultiplayerSystem.Instance.UserStatus.ContainsKey(_guestUserID))
		{
			if(MultiplayerSystem.Instance.UserStatus[_guestUserID].gameState != _state){
				MultiplayerSystem.Instance.UserStatus[_guestUserID].gameState = _state;
				MultiplayerSystem.Instance.UserStatus[_guestUserID].StateTime = UnityEngine.Time.realtimeSinceStartup;
			}
			// While any user is in the background, the timestamp is refreshed on every update.
			// This pauses the timeout for this guest during that time.
			if(MultiplayerSystem.Instance.SomeoneGoToBackGround)
			{
				MultiplayerSystem.Instance.UserStatus[_guestUserID].StateTime = UnityEngine.Time.realtimeSinceStartup;
			}
		}
	}


	/// <summary>
	/// ゲストユーザーの状態を確認する
	/// </summary>
	public void CheckGuestStatus()
	{
		if(MultiplayerSystem.Instance.UserStatus != null)
		{
			// Loops over a copy of the keys so the dictionary may change during the loop. The
			// guarded lookup below covers keys removed in the meantime.
			System.Collections.Generic.List<int> keyList = new System.Collections.Generic.List<int>(MultiplayerSystem.Instance.UserStatus.Keys);
			foreach(int key in keyList)
			{
				if(key != this.playerID)
				{
					if (MultiplayerSystem.Instance.UserStatus.ContainsKey(key))
					{
						if(MultiplayerSystem.Instance.UserStatus[key].gameState == MultiplayerSystem.MultiGameState.WAIT_HOST_CONTINUE)
						{
							// A guest waiting for the host's continue gets a fixed 60-second
							// allowance; every other state gets ClosingTime plus
							// GuestStatusMarginTime. Only users still marked present in existUser
							// are expelled, so escapeUser runs once per user. Example: a guest
							// stuck in WAIT_HOST_CONTINUE for 61 seconds is expelled.
							if(UnityEngine.Time.realtimeSinceStartup - MultiplayerSystem.Instance.UserStatus[key].StateTime > 60 && this.existUser.ContainsKey(key) && this.existUser[key])
							{
								escapeUser(key, "CheckGuestStatus_Continue");
							}

						}
						else{
							if(UnityEngine.Time.realtimeSinceStartup - MultiplayerSystem.Instance.UserStatus[key].StateTime > (MultiplayerSystem.ClosingTime + MultiplayerSystem.GuestStatusMarginTime) && this.existUser.ContainsKey(key) && this.existUser[key])
							{
								escapeUser(key, "CheckGuestStatus_Closing");
							}
						}
					}
				}
			}
		}
	}

	#endregion

	#region 通常のマルチ処理で使用する

	/// <summary>
	/// すべてのユーザーのロードが終了した際に呼ばれる
	/// </summary>
	public void FinisedAllLoading()
	{
		// Host: switches on the timeout and moves from NONE to WAIT_RESPONSE. Guest: moves from
		// NONE to WAIT_TURN and reports that state to the host. Any state other than NONE is left
		// unchanged.
		if(MultiplayerSystem.Instance.userType == UserType.HOST)	/// ホストの場合は全員が終わったら終了
		{
			MultiplayerSystem.Instance.UseTimeOut();
			if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.NONE)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.WAIT_RESPONSE;
			}
				
		}
		else	/// ゲストの場合は自分の処理だけ終わったら送信開始
		{
			if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.NONE)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.WAIT_TURN;
				this.SendMyState();
			}
		}
		// Set in both roles. This lets UpdateForGuest deliver a quit that arrived during loading.
		this.isFinishedLoading = true;
	}

	/// <summary>
	/// 継続のリクエスト中にになった
	/// </summary>
	public void WaiContinue()
	{
		// Same pattern as the battle-phase methods below: set the shared game state, then a guest
		// reports it to the host with SendMyState. The host reports nothing because it tracks
		// guests, not itself.
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.WAIT_HOST_CONTINUE;
		if(!multiHost)
		{
			this.SendMyState();
		}
	}

	/// <summary>
	/// 攻撃開始！
	/// </summary>
	public void PlayerAttack()
	{
		UnityEngine.Debug.Log(" ===================== called PlayerAttack ===================");
		// On the host, ReceiveState stores this value for the sender and refreshes its timeout
		// clock.
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.PLAYER_ATTACK;
		if(!multiHost)
		{
			this.SendMyState();
		}
	}

	/// <summary>
	/// 初回位置での攻撃
	/// </summary>
	public void PlayerFirstAttack()
	{
		UnityEngine.Debug.Log(" ===================== called PlayerFirstAttack ===================");
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.PLAYER_FIRST_ATTAXK;
		if(!multiHost)
		{
			this.SendMyState();
		}
	}

	/// <summary>
	/// モンスター攻撃開始
	/// </summary>
	public void EnemyAttack()
	{
		UnityEngine.Debug.Log(" ===================== called EnemyAttack ===================");
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.ENEMY_ATTACK;
		if(!multiHost)
		{
			this.SendMyState();
		}
	}

	public void EnemyFirstAttack()
	{
		UnityEngine.Debug.Log(" ===================== called EnemyFirstAttack ===================");
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.ENEMY_FIRST_ATTACK;
		if(!multiHost)
		{
			this.SendMyState();
		}
	}

	public void FirstActionFinish ()
	{
		UnityEngine.Debug.Log(" ===================== called FirstActionFinish ===================");
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.FIRST_ACTION_END;
		if(!multiHost)
		{
			this.SendMyState();
		}

	}

	public void ArtifactStartEffect ()
	{
		UnityEngine.Debug.Log(" ===================== called ArtifactStartEffect ===================");
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.ARTIFACT_START_EFFECT;
		if(!multiHost)
		{
			this.SendMyState();
		}

	}

	/// <summary>
	/// モンスターの最終攻撃開始
	/// </summary>
	public void EnemyFinalAttack()
	{
		UnityEngine.Debug.Log(" ===================== called EnemyFinalAttack ===================");
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.ENEMY_FINAL_ATTACK;
		if(!multiHost)
		{
			this.SendMyState();
		}
	}

	/// <summary>
	/// ユーザーのIDのDictionaryを返します
	/// </summary>
	/// <returns>The user I.</returns>
	public System.Collections.Generic.List<int> GetUserIDList()
	{
		// Returns the list object itself, not a copy, so a caller that changes it also changes
		// this instance's userList.
		return userList;
	}
	#endregion


	#region player name settings

	/// <summary>
	/// ユーザーIDからニックネームを引いてきます
	/// </summary>
	/// <returns>The nick name.</returns>
	/// <param name="userID">User I.</param>
	public string GetNickName(int userID)
	{
		// Returns an empty string for an unknown ID, or when the map has not been built yet.
		string retName = string.Empty;
		if(this.id_to_name != null && this.id_to_name.ContainsKey(userID))
		{
			retName = this.id_to_name[userID];
		}

		return retName;
	}

	/// <summary>
	/// ユーザーIDとニックネームの連想配列を作ります
	/// </summary>
	public void SetIdToName()
	{
		// Derives multiHost from the shared user type. Any other user type leaves it unchanged.
		if(MultiplayerSystem.Instance.userType == UserType.HOST)
		{
			multiHost = true;
		}
		else if(MultiplayerSystem.Instance.userType == UserType.GUEST)
		{
			multiHost = false;
		}

		this.userList = MultiplayerSystem.Lobby.GetSortedIDList();
		this.id_to_name = new System.Collections.Generic.Dictionary<int, string>();
		System.Collections.Generic.List<LobbyUser> users = MultiplayerSystem.Lobby.GetUserList();

		// The map is already created and stays empty, so every GetNickName call returns an empty
		// string. SetGameData will not rebuild it from the deck data, because it only does so when
		// the map is null.
		if (users == null)
		{
			UnityEngine.Debug.LogError("MultiplayerSystem.Lobby.GetUserList() is null. Multi State = " + MultiplayerSystem.Instance.State + " , isNetWorkDead = " + UIUtil.isNetworkDead());
			return;
		}
		for (int i = 0; i < users.Count; i++)
		{
			if (users[i] != null)
			{
				LobbyUser user = users[i];
				// If the lobby lists an ID twice, the first nickname is kept.
				if (!this.id_to_name.ContainsKey(user.UserID))
				{
					this.id_to_name.Add(user.UserID, user.userStatus.nickName);
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// 初期設定を行う
	/// </summary>
	public void Init(JSONObject data, System.Action readyToStart)
	{
		if(MultiplayerSystem.Instance.userType == UserType.HOST)
		{
			multiHost = true;
		}
		else if(MultiplayerSystem.Instance.userType == UserType.GUEST)
		{
			multiHost = false;
		}
		// LOADING stays in effect until FinisedAllLoading or later state changes replace it.
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.LOADING;
		this.m_ReadyToStart = readyToStart;

		this.RetrySec = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.RetrySec;
		this.RetryLimit = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.RetryLimit;

		this.ResultRetryCount = 0;
		this.ContinueRetryCount = 0;
		UnityEngine.Debug.Log("Retry Sec = " + RetrySec);
		UnityEngine.Debug.Log("Retry Limit = " + RetryLimit);

		// playerID and HostID must be set before the loops below, which split users into self and
		// others and send to the host.
		this.playerID = MultiplayerBridgeCode.GetUserIDFromGame();
		this.userList = MultiplayerSystem.Lobby.GetSortedIDList();
		this.HostID = MultiplayerSystem.Lobby.GetHostID();

		// A zero or negative configured value keeps the 0.3-second default.
		if(masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.PieceSendSec > 0)
		{
			this.PIECE_TIME = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.PieceSendSec;
		}
		UnityEngine.Debug.Log("PIECE_TIME = " + PIECE_TIME);
		// Reset so that the first next-turn message of this game is never dropped as a repeat.
		this.beforeID = -1;
		this.beforeSeed = -1;
		this.beforeNext = -1;
		this.MyIndex = 0;
		this.LobbyID = MultiplayerSystem.Lobby.GetLobbyID();
		this.MyTurnCount = 0;
		this.ConnectioinRetryCounter = 0;
		this.otherUserList = new System.Collections.Generic.List<int>();
		this.existUser = new System.Collections.Generic.Dictionary<int, bool>();
		// existUser gets every participant, this player included, all marked present;
		// otherUserList gets everyone except this player. Dictionary.Add throws if userList
		// contains the same ID twice.
		for(int i =0; i < this.userList.Count; i ++)
		{
			if(this.userList[i] != this.playerID)
			{
				this.otherUserList.Add(this.userList[i]);
			}
			this.existUser.Add(this.userList[i], true);
		}
		// The socket layer is given the list of peers it should check for connectivity.
		// escapeUser, ReceiveTimeOut and checkSendFailure refresh it whenever a peer leaves.
		MultiplayerSystem.Socket.setCheckUserIDList(this.otherUserList);
		this.tempSelectionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>();
		this.beforeSelectionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>();

		this.m_s = new System.Collections.Generic.List<int>();
		this.m_px = new System.Collections.Generic.List<int>();
		this.m_py = new System.Collections.Generic.List<int>();
		this.m_ppx = new System.Collections.Generic.List<int>();
		this.m_ppy = new System.Collections.Generic.List<int>();

		#region 通信の設定

		// These handlers are registered for both roles. Each one returns early unless its marker
		// key is present, so every incoming packet can be offered to all of them.
		MultiplayerSystem.Socket.addReceiveAction(ReceiveSelectionData);
		MultiplayerSystem.Socket.addReceiveAction(ReceiveNextIDSeed);
		MultiplayerSystem.Socket.addReceiveAction(ReceiveResult);
		MultiplayerSystem.Socket.addReceiveAction(this.ReceiveTimeOut);
		MultiplayerSystem.Socket.addReceiveAction(ReceiveContinue);

		MultiplayerSystem.Socket.addReceiveAction(ReceiveEmotion);
		MultiplayerSystem.Socket.addReceiveAction(ReceiveSkip);

		// Index acknowledgements only exist in CutPieceData mode, where history travels as diffs.
		if(MultiplayerSystem.Instance.CutPieceData)
			MultiplayerSystem.Socket.addReceiveAction(this.ReceiveIndex);

		if(MultiplayerSystem.Instance.DoRetryConnection)
		{
			// The success path passes true, so ConnectRetrySuccess re-registers every receive
			// handler after a reconnect.
			MultiplayerSystem.Instance.RegisterConnectionRetryCallBack( () => { this.ConnectRetrySuccess(true); }, this.ConnectRetryFailure );
			MultiplayerSystem.Socket.addReceiveAction(ReceiveConnectRetry);
		}
		// The host starts as turn owner with MinGuestIndex 0. That makes its first diff start at
		// history index 0.
		if(multiHost)
		{
			this.guestState = new System.Collections.Generic.Dictionary<int, MultiplayerSystem.MultiGameState>();
			this.guestIndexState = new System.Collections.Generic.Dictionary<int, int>();
			this.StateBeforeID = new System.Collections.Generic.Dictionary<int, int>();
			if(MultiplayerSystem.Instance.CutPieceData)
			{
				this.MinGuestIndex = 0;
				this.finishedSendIndexFlag = true;
			}

			this.isMyTurn = true;
			for(int i =0; i < this.otherUserList.Count; i ++)
			{
				// StateTime is also set explicitly, because UpdateGuestStatus does not refresh it
				// when the stored state is already LOADING. This makes each guest's timeout count
				// from the start of the game.
				this.UpdateGuestStatus(this.otherUserList[i], MultiplayerSystem.MultiGameState.LOADING);

				this.guestState.Add(this.otherUserList[i], MultiplayerSystem.MultiGameState.LOADING);
				this.StateBeforeID.Add(this.otherUserList[i], -1);
				if(MultiplayerSystem.Instance.UserStatus.ContainsKey(this.otherUserList[i]))
					MultiplayerSystem.Instance.UserStatus[this.otherUserList[i]].StateTime = UnityEngine.Time.realtimeSinceStartup;
				if(MultiplayerSystem.Instance.CutPieceData)
					this.guestIndexState.Add(this.otherUserList[i], 0);
			}
			// Handlers that only make sense on the receiving end of guest messages: state reports
			// and result failures.
			MultiplayerSystem.Socket.addReceiveAction(ReceiveResultFailure);
			MultiplayerSystem.Socket.addReceiveAction(ReceiveState);
		}
		else if(!multiHost)
		{
			// Guests listen for the host's error relay, turn confirmations and retire notices, and
			// start with isMyTurn false.
			MultiplayerSystem.Socket.addReceiveAction(this.HostReceiveResultFailure);
			MultiplayerSystem.Socket.addReceiveAction(ReceiveCheckTurn);
			MultiplayerSystem.Socket.addReceiveAction(ReceiveRetire);
			this.isMyTurn = false;

			if(MultiplayerSystem.Instance.CutPieceData)
			{
				this.finishedSendIndexFlag = true;
				this.hostIndex_Guest = 0;
			}
		}
		#endregion

		// Runs last, because it starts the asset download whose completion calls m_ReadyToStart.
		// The callback and all handlers must be in place first.
		SetGameData(data);
	}

	public void update()
	{
		// The counter only advances while sending is blocked. Example: with PIECE_TIME 0.3 and
		// about 0.0167 seconds per frame, the gate opens after about 18 frames and the counter
		// restarts from 0.
		if(!m_CanSendPieceData)
		{
			m_SendIntervalCount += UnityEngine.Time.deltaTime;
		}
		if(m_SendIntervalCount > PIECE_TIME)
		{
			m_CanSendPieceData = true;
			m_SendIntervalCount = 0f;
		}
		// Host: times out silent guests. Guest: delivers a deferred game end.
		if(MultiplayerSystem.Instance.userType == UserType.HOST)
		{
			this.CheckGuestStatus();
		}
		else if(MultiplayerSystem.Instance.userType == UserType.GUEST)
		{
			this.UpdateForGuest();
		}

	}

	public int GetLiveMemberCount()
	{
		// Counts every user still marked present, this player included. Example: 4 participants
		// with one departed gives 3.
		int num = 0;
		foreach (int key in existUser.Keys)
		{
			if(existUser[key])
			{
				num ++;
			}
		}
		return num;
	}

	/// <summary>
	/// ゲームデータのセット：モンスター生成とIDとニックネームのセット
	/// </summary>
	public void SetGameData(JSONObject data)
	{
		/// ========================================
		/// マルチクエスト開始、モンスター生成をする
		/// ========================================
		response_WORLD_START_MULTI_DUNGEON responseObj = new response_WORLD_START_MULTI_DUNGEON (data);
		
		// The raw start response is saved first, before the parsed parts are used below.
		LocalQuestMgr.Save_WORLD_START_DUNGEON (data);

		// The deck is used as a name source only when SetIdToName has not already built the map.
		// The first nickname seen for an owner wins.
		if (this.id_to_name == null)
		{
			this.id_to_name = new System.Collections.Generic.Dictionary<int, string>();
			for(int i=0; i< responseObj.deck.Length; i++)
			{
				if (!this.id_to_name.ContainsKey(responseObj.deck[i].ownerUserId))
				{
					this.id_to_name.Add(responseObj.deck[i].ownerUserId, responseObj.deck[i].ownerUserNickName);
				}
			}
		}

		/// ==========================================
		/// 参加者ユーザーのデッキデータのみをセットする。（瀕死後の演出で使用する）
		/// ==========================================
		System.Collections.Generic.Dictionary<int, response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER> deckDataList =  new System.Collections.Generic.Dictionary<int, response_WORLD_START_MULTI_DUNGEON_DECK_MONSTER>();
		
		// Keeps the first deck entry for each other participant; this player's own deck is left
		// out. The same map feeds the report and brother-info setup below.
		for(int i=0; i< this.otherUserList.Count; i++)
		{
			for (int j=0; j<responseObj.deck.Length;j++)
			{
				int userID = this.otherUserList[i];
				if (userID == responseObj.deck[j].ownerUserId && ! deckDataList.ContainsKey (userID)){
					deckDataList.Add (this.otherUserList[i],responseObj.deck[j]);
				}
			}
		}
		MultiplayerSystem.Instance.InitResultUserList(this.otherUserList);
		MultiplayerSystem.Instance.InitReportUserList(this.otherUserList, this.LobbyID, MultiplayerSystem.Lobby.GetStageID(), deckDataList);
		MultiplayerSystem.Instance.InitBrotherInfo(this.otherUserList, deckDataList);

		MultiplayerSystem.Instance.EnableGuestSingleMode = responseObj.isEnableGuestSingle;
		MultiplayerSystem.Instance.NeedSomeoneGuestSingle = responseObj.isGuestSingleRequire;

		/// ===========================================
		/// ダンジョン情報の取得
		/// ===========================================
		WorldQuestData questData = masterDataManager.Instance.worldQuestData;
		questData.dungeonStartData = responseObj.CreateDungeonStartData ();
		UnityEngine.Debug.Log("sort !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");

		UnityEngine.Debug.Log ("continuous flag = " + responseObj.continuous);

		
		/// ===============================
		/// アセットバンドルのダウンロードの準備
		/// ===============================
		UserTemporary userInfoTemporary = masterDataManager.Instance.userTemporary;
		userInfoTemporary.m_oDictAssetBundleInfo = responseObj.CreateAssetBundleVersionInfoDict ();
		
		
		/// =======================================
		/// Dungeon Manager
		/// =======================================
		DownloadManager.Instance.StartDownload (()=>{this.DownloadManagerHasFinished (null);},true,-1);
		
	}
	
	/// <summary>
	/// ダンジョン情報の取得結果、成功
	/// </summary>
	/// <param name="dict">Dict.</param>
	public void DownloadManagerHasFinished (System.Collections.Generic.Dictionary<string, object> dict)
	{
		UnityEngine.Debug.Log ("Downloadmanager has finished!");
		
		if (this.m_ReadyToStart != null) {
			this.m_ReadyToStart ();
		}
	}

	/// <summary>
	/// シーン移動前に保存する情報のセット
	/// </summary>
	public void SaveMultiData()
	{
		// Captures the lobby identity, role and socket URL. LoadMultiData can then rebuild the
		// lobby and reconnect after a scene change.
		battleAutoSaveController.MULTI_SAVE_DATA data = new battleAutoSaveController.MULTI_SAVE_DATA();

		data.LobbyID = MultiplayerSystem.Lobby.GetLobbyID();
		data.HostID = MultiplayerSystem.Lobby.GetHostID();
		data.StageID = MultiplayerSystem.Lobby.GetStageID();
		data.isHost = this.multiHost;
		data.SocketURL = MultiplayerSystem.Instance.socketConnectURL;
		data.HostName = MultiplayerSystem.Lobby.GetHostName();
		data.IsBeginner = MultiplayerSystem.Lobby.GetIsBeginner();

		LocalQuestMgr.Add_SaveData("playerNames", this.id_to_name);
		LocalQuestMgr.Add_SaveData("userList", this.userList);
		LocalQuestMgr.Add_SaveData("MultiData", data);
		// Maps lobby slot index to user ID, writing -1 for an empty slot. LoadMultiData reads the
		// values back in key order into a fixed array of 4 slots.
		System.Collections.Generic.Dictionary<int, int> idList = new System.Collections.Generic.Dictionary<int, int>();
		for(int i=0;i<MultiplayerSystem.Lobby.GetUserList().Count; i++)
		{
			if(MultiplayerSystem.Lobby.GetUserList()[i] != null)
				idList.Add(i, MultiplayerSystem.Lobby.GetUserList()[i].UserID);
			else
				idList.Add(i, -1);
		}
		LocalQuestMgr.Add_SaveData("lobbyUserInfo", idList);

		// All four entries are added before a single save call persists them.
		LocalQuestMgr.Save_OtherData();
	}

	/// <summary>
	/// シーン復帰時に情報を受け取る
	/// </summary>
	public bool LoadMultiData()
	{
		UnityEngine.Debug.Log("============>>>>>>>>>>>>>>>>>>>>     load  Multi save data      <<<<<<<<<<<<<<<<<<<<<<<<<===========");

		// Each of the four saved entries must be present. A missing one returns false at that
		// point, and any fields already restored keep their new values.
		object idToName = LocalQuestMgr.Load_OtherData("playerNames");
		if(idToName != null)
		{
			// The loader hands back untyped dictionaries, so keys and values are converted one by
			// one.
			System.Collections.Generic.Dictionary<object, object> data = idToName as System.Collections.Generic.Dictionary<object, object>;
			this.id_to_name = new System.Collections.Generic.Dictionary<int, string>();
			foreach(object key in data.Keys)
			{
				this.id_to_name.Add( ObjectConverter.ObjToInt(key), ObjectConverter.ObjToStr(data[key]) );
			}
		}
		else
			return false;

		object user = LocalQuestMgr.Load_OtherData("userList");
		if(user != null)
		{
			int[] obj = ObjectConverter.object2Array<int>(user);
			this.userList = new System.Collections.Generic.List<int>(obj.Length);
			for(int i = 0; i<obj.Length; i++)
			{
				this.userList.Add(obj[i]);
			}
			// After a resume every user, this player included, starts out absent. otherUserList,
			// guestState and guestIndexState start empty, so host-side guest tracking holds no
			// entries after a resume.
			this.existUser = new System.Collections.Generic.Dictionary<int, bool>();
			this.otherUserList = new System.Collections.Generic.List<int>();
			this.guestState = new System.Collections.Generic.Dictionary<int, MultiplayerSystem.MultiGameState>();
			this.guestIndexState = new System.Collections.Generic.Dictionary<int, int>();
			for(int i =0; i < this.userList.Count; i ++)
			{
				this.existUser.Add(this.userList[i], false);
			}
		}
		else
			return false;

		

		object obj_temp = LocalQuestMgr.Load_OtherData("MultiData");
		if(obj_temp != null)
		{
			battleAutoSaveController.MULTI_SAVE_DATA data = (battleAutoSaveController.MULTI_SAVE_DATA)obj_temp;
			this.LobbyID = data.LobbyID;
			this.HostID = data.HostID;
			this.multiHost = data.isHost;
			MultiplayerSystem.Instance.socketConnectURL = data.SocketURL;
			// The shared user type and multiplayer state are restored from the saved host flag.
			// The role-based handlers use them later.
			MultiplayerSystem.Instance.userType = this.multiHost ? UserType.HOST : UserType.GUEST;
			MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.GAME;


			MultiplayerSystem.Lobby.CreateLobbyFromLoadData(this.LobbyID, data.StageID, this.HostID, data.HostName, data.IsBeginner);
			UnityEngine.Debug.Log("url = " + MultiplayerSystem.Instance.socketConnectURL);

		}
		else
			return false;

		object otherID_obj = LocalQuestMgr.Load_OtherData("lobbyUserInfo");
		if(otherID_obj != null)
		{
			System.Collections.Generic.Dictionary<object, object> data_dict = otherID_obj as System.Collections.Generic.Dictionary<object, object>;
			// Slots are filled in dictionary enumeration order. Slots without an entry keep the
			// default 0.
			int[] idArray = new int[4];
			int i = 0;
			foreach(object key in data_dict.Keys)
			{
				idArray[i] = ObjectConverter.ObjToInt(data_dict[key]);
				i ++;
			}
			MultiplayerSystem.Lobby.SetUserListForResume(idArray);
		}
		else
			return false;

		// Retry settings are re-read and the retry counters reset, as in Init. The message format
		// flag is also restored.
		this.RetrySec = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.RetrySec;
		this.RetryLimit = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.RetryLimit;
		MultiplayerSystem.Instance.useMessagePack = masterDataManager.Instance.userTemporary.m_SocketTimeData.Multi.UseMessagePack;
		this.ResultRetryCount = 0;
		this.ContinueRetryCount = 0;

		this.playerID = MultiplayerBridgeCode.GetUserIDFromGame();
		return true;
	}

	private void ReceiveIndex(JSONObject data)
	{
		// "D" marks an index acknowledgement; SendMyIndex always sets it.
		if(data["D"] == null)
			return;
		// Outside the piece-exchange states, the stored index is reset to 0 and the message is
		// dropped. The next diff then starts from the beginning of the history.
		if(	MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.WAITING_FIRST_DATA
		   &&	MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.RECIVE_DATA
		   &&	MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.MY_TURN_NO_PLAY
		   &&	MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.MY_TURN_PLAYING)
		{
			if(multiHost)
				this.MinGuestIndex = 0;
			else
				this.hostIndex_Guest = 0;
			return;
		}
		int fromID = data.GetInt("from", 0);
		int index = data.GetInt("I", 0);
		// The host records the sender's index, or int.MaxValue if that sender has left. Unknown
		// senders are not recorded, but the minimum is still recomputed.
		if(multiHost)
		{
			if(existUser.ContainsKey(fromID))
			{
				if(existUser[fromID])
				{
					if(guestIndexState.ContainsKey(fromID))
						guestIndexState[fromID] = index;
				}
				else
				{
					if(guestIndexState.ContainsKey(fromID))
						guestIndexState[fromID] = int.MaxValue;
				}
			}
			// Recomputes the lowest index across live guests. Example: A at 3, B at 5, C departed
			// (MaxValue) gives MinGuestIndex 3. If every entry is MaxValue, the old MinGuestIndex
			// is kept.
			int minGuestIndex = int.MaxValue;
			System.Collections.Generic.List<int> keyList = new System.Collections.Generic.List<int>(this.guestIndexState.Keys);
			foreach(int key in keyList)
			{
				if(existUser.ContainsKey(key) && !existUser[key])
				{
					guestIndexState[key] = int.MaxValue;
				}
				if(this.guestIndexState[key] < minGuestIndex)
					minGuestIndex = this.guestIndexState[key];
			}
			if(minGuestIndex < int.MaxValue)
			{
				this.MinGuestIndex = minGuestIndex;
			}
		}
		else
		{
			// A guest accepts an index only from the host. The next guest diff then starts from
			// that index.
			if(!multiHost && fromID == HostID)
			{
				this.hostIndex_Guest = index;
			}
		}
	}

	private void ChangeSendIndexFlag()
	{
		this.finishedSendIndexFlag = true;
	}

	private void SendMyIndex()
	{
		UnityEngine.Debug.Log("<color=green> send my index called!!!!!</color>");
		if(multiHost)
		{

				
			// The host acknowledges only while another player owns the turn, and sends to that
			// player. The flag stays false until the send-finished callback runs, which blocks
			// further acknowledgements until then.
			if( !this.isMyTurn)
			{
				
				Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
				msg.socketAddDataList("I", this.MyIndex);
				msg.socketAddDataList("D", 0);
				msg.SetFinishedCallBack(this.ChangeSendIndexFlag);
				msg.socketAddToList(this.getNextTurnUser());
				this.finishedSendIndexFlag = false;
				MultiplayerSystem.Socket.AddMessageWithNoUpdate(msg);
			}
		}
		else if(!multiHost)
		{

			
			// A guest always acknowledges to the host, which relays piece data.
			Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
			msg.socketAddDataList("I", this.MyIndex);
			msg.socketAddDataList("D", 0);
			msg.SetFinishedCallBack(this.ChangeSendIndexFlag);
			msg.socketAddToList(this.HostID);
			this.finishedSendIndexFlag = false;
			MultiplayerSystem.Socket.AddMessageWithNoUpdate(msg);
		}
	}


	/// <summary>
	/// History selection and send
	/// </summary>
	/// <param name="hist">Hist.</param>
	public void SetHistory(System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> hist, int turnID)
	{
		// During resume, no piece data is sent.
		if(MultiplayerSystem.Instance.isResume)
			return;
		// A final END entry always opens the throttle, so the last selection of a move is sent
		// even if it arrives within PIECE_TIME.
		if(hist.Count > 0)
		{
			if(hist[hist.Count - 1].state == battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_END)
			{
				this.m_CanSendPieceData = true;
			}
		}
		if(!this.m_CanSendPieceData)
			return;
		if(MultiplayerSystem.Instance.CutPieceData)
		{
			// turnID 1 sends to every other user except the next turn owner, and turnID 0 sends to
			// every other user. Any other turnID sends to nobody.
			System.Collections.Generic.List<int> sendList = new System.Collections.Generic.List<int>();
			for(int i = 0; i < otherUserList.Count; i ++)
			{
				if(turnID == 1 && otherUserList[i] != this.getNextTurnUser())
				{
					sendList.Add(otherUserList[i]);
				}
				else if(turnID == 0)
				{
					sendList.Add(otherUserList[i]);
				}
			}

			// Moves to the state that matches the role and clears isContinueSuccess once, on the
			// first change after a continue.
			if(turnID == 1)
			{
				if(MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.RECIVE_DATA)
				{
					MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.RECIVE_DATA;
					if(this.isContinueSuccess)
					{
						this.isContinueSuccess = false;
					}
				}
			}
			else if(turnID == 0 && MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.MY_TURN_PLAYING)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.MY_TURN_PLAYING;
				if(this.isContinueSuccess)
				{
					this.isContinueSuccess = false;
				}
			}
			
			// MyIndex is the index of the last entry; an empty history gives 0.
			if(hist.Count == 0)
			{
				this.MyIndex = 0;
			}
			else
			{
				this.MyIndex = hist.Count - 1;
			}
			// For turnID 1 the sender also keeps its own copy of the history as tempSelectionList.
			if(turnID == 1)
			{
				System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> tempHist = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>();
				for(int i=0; i < hist.Count; i ++)
				{
					tempHist.Add(hist[i]);
				}
				this.tempSelectionList.Clear();
				this.tempSelectionList = tempHist;
			}

			if(sendList.Count > 0)
			{
				Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
				this.m_s.Clear();
				this.m_px.Clear();
				this.m_py.Clear();
				this.m_ppx.Clear();
				this.m_ppy.Clear();

				bool CanSend = true;
				// Builds a diff against MinGuestIndex. Example: 6 entries give MyIndex 5. With
				// MinGuestIndex 2, entries 2..5 are sent. With MinGuestIndex 5, only entry 5 is
				// sent, as a replacement. With MinGuestIndex 6 or more, nothing is sent.
				if(MyIndex == MinGuestIndex)
				{
					if(hist.Count > 0)
					{
						this._SetHistory(hist[hist.Count - 1]);
					}
					else
					{
						CanSend = false;
					}
				}
				else if(MinGuestIndex  < hist.Count &&  hist.Count > 0)
				{
					for(int i = MinGuestIndex; i < hist.Count; i ++)
					{
						this._SetHistory(hist[i]);
					}
				}
				else
				{
					CanSend = false;
				}

				if(CanSend)
				{
					// "I" is the sender's last index and "G" the index the diff starts at. A
					// receiver uses them to work out where in the arrays its own history ends.
					msg.socketAddDataList("I", MyIndex);	/// branch point
					msg.socketAddDataList("G", MinGuestIndex);
					msg.socketAddDataList("g", histCounter);
					msg.socketAddDataList("s", this.m_s);
					msg.socketAddDataList("x", this.m_px);
					msg.socketAddDataList("y", this.m_py);
					msg.socketAddDataList("X", this.m_ppx);
					msg.socketAddDataList("Y", this.m_ppy);
					msg.socketAddToList(sendList);

					if(MultiplayerSystem.Instance.useMessagePack)
						MultiplayerSystem.Socket.AddMessage(msg.GetByte());
					else
						MultiplayerSystem.Socket.AddMessage(msg.GetString());
					// Only advances when a packet actually goes out.
					this.histCounter ++;
				}
			}
			// The snapshot is taken even when nothing was sent. A reconnect resend then carries
			// the full current history.
			this. beforeSelectionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>(hist);
		}
		else
		{
			// Without CutPieceData, the whole history is sent every time and receivers replace
			// their list.
			System.Collections.Generic.List<int> sendList = new System.Collections.Generic.List<int>();
			for(int i = 0; i < otherUserList.Count; i ++)
			{
				if(turnID == 1 && otherUserList[i] != this.getNextTurnUser())
				{
					sendList.Add(otherUserList[i]);
				}
				else if(turnID == 0)
				{
					sendList.Add(otherUserList[i]);
				}
			}

			if(turnID == 1)
			{
				if(MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.RECIVE_DATA)
					MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.RECIVE_DATA;
			}
			else if(turnID == 0 && MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.MY_TURN_PLAYING)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.MY_TURN_PLAYING;
			}
			
			Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
			System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> tempHist = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>();
			this.m_s.Clear();
			this.m_px.Clear();
			this.m_py.Clear();
			this.m_ppx.Clear();
			this.m_ppy.Clear();

			for(int i=0; i < hist.Count; i ++)
			{
				this._SetHistory(hist[i]);
				if(turnID == 1)
					tempHist.Add(hist[i]);

			}
			
			
			msg.socketAddDataList("g", histCounter);
			msg.socketAddDataList("s", this.m_s);
			msg.socketAddDataList("x", this.m_px);
			msg.socketAddDataList("y", this.m_py);
			msg.socketAddDataList("X", this.m_ppx);
			msg.socketAddDataList("Y", this.m_ppy);
			
			if(sendList.Count > 0)
			{
				msg.socketAddToList(sendList);
				
				if(MultiplayerSystem.Instance.useMessagePack)
					MultiplayerSystem.Socket.AddMessage(msg.GetByte());
				else
					MultiplayerSystem.Socket.AddMessage(msg.GetString());
			}

			if(turnID == 1)
			{ 
				this.tempSelectionList = tempHist;
				this. beforeSelectionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>(hist);
			}
			// Here the counter advances even when sendList is empty and nothing was sent.
			this.histCounter ++;
		}

		// Closes the throttle; update reopens it after PIECE_TIME seconds.
		this.m_CanSendPieceData = false;
		this.m_SendIntervalCount = 0f;
	}

	/// <summary>
	/// Guest-side counterpart that always sends to the host. It uses hostIndex_Guest as the diff
	/// start, in place of MinGuestIndex.
	/// </summary>
	public void SetHistory(System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> hist)
	{
		if(MultiplayerSystem.Instance.isResume)
			return;
		if(hist.Count > 0)
		{
			if(hist[hist.Count - 1].state == battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_END)
			{
				this.m_CanSendPieceData = true;
			}
		}
		if(!this.m_CanSendPieceData)
			return;
		if(MultiplayerSystem.Instance.CutPieceData)
		{
			Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
			// The first send of a turn moves the guest to MY_TURN_PLAYING and reports that state
			// to the host before the data goes out.
			if(MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.MY_TURN_PLAYING)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.MY_TURN_PLAYING;
				this.SendMyState();
			}
			msg.socketAddToList(this.HostID);
			this.m_s.Clear();
			this.m_px.Clear();
			this.m_py.Clear();
			this.m_ppx.Clear();
			this.m_ppy.Clear();

			if(hist.Count == 0)
			{
				this.MyIndex = 0;
			}
			else
			{
				this.MyIndex = hist.Count - 1;
			}
			bool CanSend = true;
			// Same windowing as the host version. Example: 4 entries give MyIndex 3; with
			// hostIndex_Guest 1, entries 1..3 are sent; with hostIndex_Guest 3, only entry 3 is
			// sent.
			if(MyIndex == this.hostIndex_Guest)
			{
				if(hist.Count > 0)
				{
					this._SetHistory(hist[hist.Count - 1]);
				}
				else
					CanSend = false;
			}
			else if(hostIndex_Guest < hist.Count && hist.Count > 0)
			{
				for(int i = hostIndex_Guest; i < hist.Count; i ++)
				{
					this._SetHistory(hist[i]);
				}
			}
			else
				CanSend = false;

			if(CanSend)
			{
				msg.socketAddDataList("I", this.MyIndex);
				// "HI" tells the host where the arrays start relative to the guest's history.
				msg.socketAddDataList("HI", this.hostIndex_Guest);
				msg.socketAddDataList("g", histCounter);
				msg.socketAddDataList("s", this.m_s);
				msg.socketAddDataList("x", this.m_px);
				msg.socketAddDataList("y", this.m_py);
				msg.socketAddDataList("X", this.m_ppx);
				msg.socketAddDataList("Y", this.m_ppy);

				if(MultiplayerSystem.Instance.useMessagePack)
					MultiplayerSystem.Socket.AddMessage(msg.GetByte());
				else
					MultiplayerSystem.Socket.AddMessage(msg.GetString());

				this.histCounter ++;
			}
			this.beforeSelectionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>(hist);
		}
		else
		{
			// Without CutPieceData the whole history goes to the host, and the counter advances on
			// every send.
			Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
			if(MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.MY_TURN_PLAYING)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.MY_TURN_PLAYING;
				this.SendMyState();
			}
			msg.socketAddToList(this.HostID);
			this.m_s.Clear();
			this.m_px.Clear();
			this.m_py.Clear();
			this.m_ppx.Clear();
			this.m_ppy.Clear();
			for(int i=0; i < hist.Count; i ++)
			{
				this._SetHistory(hist[i]);
			}

		
			msg.socketAddDataList("g", histCounter);
			msg.socketAddDataList("s", this.m_s);
			msg.socketAddDataList("x", this.m_px);
			msg.socketAddDataList("y", this.m_py);
			msg.socketAddDataList("X", this.m_ppx);
			msg.socketAddDataList("Y", this.m_ppy);
			
			if(MultiplayerSystem.Instance.useMessagePack)
				MultiplayerSystem.Socket.AddMessage(msg.GetByte());
			else
				MultiplayerSystem.Socket.AddMessage(msg.GetString());
			this.histCounter ++;
		}

		this.m_CanSendPieceData = false;
		this.m_SendIntervalCount = 0f;
	}

	/// <summary>
	/// Positions are scaled by 1000 and truncated toward zero. Example: 1.2345 is sent as 1234, and
	/// the receiver's divide by 1000 gives 1.234.
	/// </summary>
	private void _SetHistory( battleMultiData.MULTI_SELECT_HISTORY _h )
	{
		this.m_s.Add((int)_h.state);
		this.m_px.Add(_h.pieceX);
		this.m_py.Add(_h.pieceY);
		this.m_ppx.Add((int)(_h.piecePositionX * 1000f));
		this.m_ppy.Add((int)(_h.piecePositionY * 1000f));
	}

	private battleMultiData.MULTI_ACTION_STATE checkState(int stateNum)
	{
		// A plain cast; values outside the enum pass through unchanged.
		return (battleMultiData.MULTI_ACTION_STATE)stateNum;
	}

	private bool IsSameLengthSelection(int[] s, int[] x, int[] y, int[] X, int[] Y)
	{
		// All five arrays must exist and have the same length. The merge loops index them
		// together.
		return s != null && x != null && y != null && X != null && Y != null
			&& x.Length == s.Length && y.Length == s.Length && X.Length == s.Length && Y.Length == s.Length;
	}

	/// <summary>
	/// receive action of selection and commit to list
	/// </summary>
	/// <param name="data">Data.</param>
	public void ReceiveSelectionData(JSONObject data)
	{
		
		if(data["g"] == null)
			return;
	
		if(MultiplayerSystem.Instance.CutPieceData)
		{
		
			int fromID = data.GetInt("from", 0);
			// A host accepts selection data only from users still in otherUserList.
			if(MultiplayerSystem.Instance.userType == UserType.HOST && !this.otherUserList.Contains(fromID))
				return;
			// Without retry support, any selection packet switches to RECIVE_DATA. With retry
			// support, only WAITING_FIRST_DATA advances, and packets are merged only in the two
			// receive states; this is what lets ReceiveConnectRetry replay data safely.
			if(!MultiplayerSystem.Instance.DoRetryConnection)
			{
			
				if(MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.RECIVE_DATA)
				{
					MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.RECIVE_DATA;
					if(!multiHost)
					{
						this.SendMyState();
					}
				}
			}
			else
			{
				if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.WAITING_FIRST_DATA)
				{
					MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.RECIVE_DATA;
					if(!multiHost)
					{
						this.SendMyState();
					}
				}
				if(!CanReceiveSelectionData())
				{
					return;
				}
			}
		
			int[] s = data.GetIntArray("s");
			int[] x = data.GetIntArray("x");
			int[] y = data.GetIntArray("y");
			int[] X = data.GetIntArray("X");
			int[] Y = data.GetIntArray("Y");
			// Empty arrays are rejected here, because the merge below reads the last element.
			if(!this.IsSameLengthSelection(s, x, y, X, Y) || s.Length == 0)
			{
				return;
			}
			if(multiHost)
			{
				int sendGuestIndex = data.GetInt("I", 0);
				int hostGuestIndex = data.GetInt("HI", 0);
				
				// start is the offset in the incoming arrays of this receiver's last local entry.
				// Example: host MyIndex 3, guest HI 2, guest I 6, arrays hold indices 2..6, so
				// start is 1. The host then drops its entry 3 and appends array items 1..4
				// (indices 3..6), ending with MyIndex 6.
				int start = this.MyIndex - hostGuestIndex;
				UnityEngine.Debug.Log("MyIndex = " + MyIndex + " , sendguestindex = " + sendGuestIndex + " , host index who has geust = " + hostGuestIndex);
				// A negative start means the sender's diff begins after data this receiver does
				// not have, so the packet is dropped.
				if(start < 0)
				{
					return;
				}
				if(this.guestIndexState.ContainsKey(fromID))
					this.guestIndexState[fromID] = sendGuestIndex;
				// Equal indices: only the last entry changed, so it is overwritten in place, or
				// added if the list is empty.
				if(MyIndex == sendGuestIndex)
				{
					battleMultiData.MULTI_SELECT_HISTORY sh = new battleMultiData.MULTI_SELECT_HISTORY();
					int lastNum = s.Length - 1;
					sh.state = this.checkState(s[lastNum]);
					sh.pieceX = x[lastNum];
					sh.pieceY = y[lastNum];
	                sh.piecePositionX = X[lastNum] / 1000.0f;
	                sh.piecePositionY = Y[lastNum] / 1000.0f;
	                if(tempSelectionList.Count > 0)
	                {
	                	this.tempSelectionList[tempSelectionList.Count - 1] = sh;
	                }
	                else
	                {
	                	this.tempSelectionList.Add(sh);
	                }
	            
				}
				else if(MyIndex < sendGuestIndex)
				{
					if(tempSelectionList.Count > 0)
					{
						this.tempSelectionList.RemoveAt( tempSelectionList.Count - 1 );
					}
					
					System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> additionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>();
					for(int i = start; i < s.Length; i ++)
					{
						battleMultiData.MULTI_SELECT_HISTORY sh = new battleMultiData.MULTI_SELECT_HISTORY();
						sh.state = this.checkState(s[i]);
						sh.pieceX = x[i];
						sh.pieceY = y[i];
		                sh.piecePositionX = X[i] / 1000.0f;
		                sh.piecePositionY = Y[i] / 1000.0f;
		                additionList.Add(sh);
					}
					this.tempSelectionList.AddRange(additionList);
				}
				// MyIndex is recomputed from the merged list in every branch, including a stale
				// packet that merged nothing.
				if(tempSelectionList.Count == 0)
				{
					this.MyIndex = 0;
				}
				else
				{
					this.MyIndex = tempSelectionList.Count - 1;
				}

			}
			else if(!multiHost)
			{
				// On a guest, "G" is the host's diff start and "I" the host's last index. The
				// merge follows the same rules as the host branch.
				int minGuestIndex = data.GetInt("G", 0);
				int start = this.MyIndex - minGuestIndex;
				int hostIndex = data.GetInt("I", 0);
				if(start < 0)
				{
					return;
				}
				UnityEngine.Debug.Log("MyIndex = " + MyIndex + " , minimum geust index = " + minGuestIndex + " , HostIndex = " + hostIndex);
				if(MyIndex == hostIndex)
				{
					battleMultiData.MULTI_SELECT_HISTORY sh = new battleMultiData.MULTI_SELECT_HISTORY();
					int lastNum = s.Length - 1;
					sh.state = this.checkState(s[lastNum]);
					sh.pieceX = x[lastNum];
					sh.pieceY = y[lastNum];
	                sh.piecePositionX = X[lastNum] / 1000.0f;
	                sh.piecePositionY = Y[lastNum] / 1000.0f;
	                if(tempSelectionList.Count > 0)
	                {
	                	this.tempSelectionList[tempSelectionList.Count - 1] = sh;
	                }
	                else
	                {
	                	this.tempSelectionList.Add(sh);
	                }
	                
				}
				else if(MyIndex < hostIndex)
				{
					if(tempSelectionList.Count > 0)
					{
						this.tempSelectionList.RemoveAt( tempSelectionList.Count - 1 );
					}
					
					System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> additionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>();
					for(int i = start; i < s.Length; i ++)
					{
						battleMultiData.MULTI_SELECT_HISTORY sh = new battleMultiData.MULTI_SELECT_HISTORY();
						sh.state = this.checkState(s[i]);
						sh.pieceX = x[i];
						sh.pieceY = y[i];
		                sh.piecePositionX = X[i] / 1000.0f;
		                sh.piecePositionY = Y[i] / 1000.0f;
		                additionList.Add(sh);
					}
					this.tempSelectionList.AddRange(additionList);
				}
				if(tempSelectionList.Count == 0)
				{
					this.MyIndex = 0;
				}
				else
				{
					this.MyIndex = tempSelectionList.Count - 1;
				}

			}
			
			// The merged history becomes the resend snapshot. An index acknowledgement then lets
			// the sender narrow its next diff, unless one is already in flight.
			this.beforeSelectionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>(this.tempSelectionList);
			if(multiHost && !this.isMyTurn && this.finishedSendIndexFlag)
			{
				SendMyIndex();
			}
			if(!multiHost && this.finishedSendIndexFlag)
			{
				SendMyIndex();
			}
		}
		else
		{
			// Without CutPieceData, every packet carries the full history and simply replaces the
			// local list.
			int fromID = data.GetInt("from", 0);
			if(multiHost && !this.otherUserList.Contains(fromID))
				return;
			
			if(MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.RECIVE_DATA)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.RECIVE_DATA;
				if(!multiHost)
				{
					this.SendMyState();
				}
			}
			
			int[] s = data.GetIntArray("s");
			int[] x = data.GetIntArray("x");
			int[] y = data.GetIntArray("y");
			int[] X = data.GetIntArray("X");
			int[] Y = data.GetIntArray("Y");
			if(!this.IsSameLengthSelection(s, x, y, X, Y))
			{
				return;
			}
			System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> tempList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>();
			for(int i =0; i < s.Length; i ++)
			{
				battleMultiData.MULTI_SELECT_HISTORY sh = new battleMultiData.MULTI_SELECT_HISTORY();
				sh.state = this.checkState(s[i]);
				sh.pieceX = x[i];
				sh.pieceY = y[i];
                sh.piecePositionX = X[i] / 1000.0f;
                sh.piecePositionY = Y[i] / 1000.0f;
                tempList.Add(sh);
                
			}

			
			this.tempSelectionList.Clear();
			this.tempSelectionList = tempList;
			this.beforeSelectionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY>(this.tempSelectionList);
		}
	}

	/// <summary>
	/// select page finish. send a signal to other user
	/// </summary>
	public void goToNext()
	{
		UnityEngine.Debug.Log("goToNext called!! time : " + System.DateTime.Now);

		// The guest tells the host it finished. It only sends if the host is still present, and
		// its host index restarts at 0 for the next turn.
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.FINISHED_TURN;
		if(!multiHost)
		{
			if(MultiplayerSystem.Socket != null && existUser.ContainsKey(this.HostID) && existUser[this.HostID])
			{
				Message msg = new Message(SendCategory.FROM_SENDER, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
				msg.socketAddToList(this.HostID.ToString());
				msg.socketAddDataList("m", (int)MultiplayerSystem.Instance.GameState);
				MultiplayerSystem.Socket.AddMessage(msg);
			}
			this.hostIndex_Guest = 0;
		}

		if (MultiplayerSystem.Instance.CutPieceData) 
		{
			// The host zeroes all guest indices, so the next turn's diffs start from the
			// beginning.
			if (multiHost) {
				MinGuestIndex = 0;
				System.Collections.Generic.List<int> keyList = new System.Collections.Generic.List<int> (this.guestIndexState.Keys);
				foreach (int key in keyList) {
					if (guestIndexState.ContainsKey (key))
						guestIndexState [key] = 0;
				}
			}
			MultiplayerSystem.Socket.DeleteMessage(0);
		}

		if(this.tempSelectionList != null)
		{
			this.tempSelectionList.Clear();
		}
	}

	#region ターンプレイヤーのスキップ処理

	/// <summary>
	/// スキップ処理
	/// </summary>
	public void SkipTurn()
	{
		UnityEngine.Debug.Log("SkipTurn called!! time : " + System.DateTime.Now);
		
		// Only sends the notice; ReceiveSkip is where a skip gets recorded.
		SendSkipData(this.playerID);
	}

	/// <summary>
	/// スキップ情報を送る
	/// </summary>
	/// <param name="userId">自分がスキップした場合	自分、相手がスキップした場合は相手</param>
	private void SendSkipData(int userId)
	{
		// The host broadcasts to every other user. A guest sends only to the host, and only while
		// the host is present.
		if(multiHost)
		{
			if(MultiplayerSystem.Socket != null)
			{
				Message msg = new Message(SendCategory.FROM_SENDER, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
				msg.socketAddToList(this.otherUserList);
				msg.socketAddDataList("sk", userId);
				MultiplayerSystem.Socket.AddMessage(msg);
			}
		}
		else
		{
			if(MultiplayerSystem.Socket != null && existUser.ContainsKey(this.HostID) && existUser[this.HostID])
			{
				Message msg = new Message(SendCategory.FROM_SENDER, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
				msg.socketAddToList(this.HostID.ToString());
				msg.socketAddDataList("sk", userId);
				MultiplayerSystem.Socket.AddMessage(msg);
			}
		}
	}

	/// <summary>
	/// ターン切替時。スキップフラグをリセットする
	/// </summary>
	public void ResetTurnPlayerSkip()
	{
		this.IsTurnPlayerSkip = false;
	}

	/// <summary>
	/// スキップ情報を受け取る
	/// </summary>
	/// <param name="data">データ</param>
	public void ReceiveSkip(JSONObject data)
	{
		if (data["sk"] == null)
		{
			return;
		}

		int _id = data.GetInt("sk",0);
		// multiTurnUserId comes from battleMultiData. A notice naming anyone else is dropped
		// before any state changes.
		if (_id != this.multiTurnUserId)
		{
			//ターンプレイヤー以外がスキップ通知してきた
			return;
		}

		this.IsTurnPlayerSkip = true;
		this.AddSkipUserList(_id);

		// The relay goes to every user in otherUserList, the original skipper included.
		if (multiHost)
		{
			//ターンプレイヤーからにホストが通知、他ゲストへ通知
			this.SendSkipData(_id);
		}
	}

	#endregion

	#region ゲストの状態を送る

	private void ReceiveState(JSONObject data)
	{
		if(data["m"] == null)
			return;
		int gameState = data.GetInt("m", 0);
		int fromID = data.GetInt("from", 0);
		// With retry support, a state report must carry "id", and reports older than the last one
		// seen from that sender are dropped; equal IDs are accepted. On a resumed host
		// StateBeforeID is null, so no ordering check is done.
		if(MultiplayerSystem.Instance.DoRetryConnection)
		{
			if(data["id"] == null)
				return;
			int id = data.GetInt("id", 0);
			if(this.StateBeforeID != null)
			{
				if(this.StateBeforeID.ContainsKey(fromID) && this.StateBeforeID[fromID] > id)
					return;
				StateBeforeID[fromID] = id;
			}
		}
		// The state is stored and its timeout clock refreshed. A sender already marked absent is
		// then forced back to NONE, so it cannot block isAllGuestFinishedTurn.
		if(this.guestState.ContainsKey(fromID))
		{
			this.guestState[fromID] = (MultiplayerSystem.MultiGameState)gameState;
			this.UpdateGuestStatus(fromID, this.guestState[fromID]);

			if(existUser.ContainsKey(fromID) && !existUser[fromID])
			{
				this.guestState[fromID] = MultiplayerSystem.MultiGameState.NONE;
			}
		}

		// Completes a handoff that checkSendSuccess left in WAIT_STATUS. Once the last guest
		// reports done, turn confirmation goes out and the local state moves on.
		if(this.isAllGuestFinishedTurn() && this.isCheckSendCalled)
		{
			this.SendIsTurnOK();
			this.allUserConnectStatus = true;
			this.isCheckSendCalled = false;
			if(this.isMyTurn)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.MY_TURN_NO_PLAY;
			}
			else
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.WAITING_FIRST_DATA;
			}
		}
	}

	/// <summary>
	/// Same completion check without a new report. Called when a guest leaves during WAIT_STATUS,
	/// because a departed guest counts as done.
	/// </summary>
	private void UpdateConnectStatus()
	{
		if(this.isAllGuestFinishedTurn() && this.isCheckSendCalled)
		{
			this.SendIsTurnOK();
			this.allUserConnectStatus = true;
			this.isCheckSendCalled = false;
			if(this.isMyTurn)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.MY_TURN_NO_PLAY;
			}
			else
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.WAITING_FIRST_DATA;
			}
		}
	}

	private bool isAllGuestFinishedTurn()
	{
		// With no guests at all, the result is true.
		bool flag = true;
		foreach(int key in this.guestState.Keys)
		{
			if(this.guestState[key] != MultiplayerSystem.MultiGameState.NONE && this.guestState[key] != MultiplayerSystem.MultiGameState.FINISHED_TURN)
			{
				flag = false;
				break;
			}
		}
		return flag;
	}
	#endregion
	#region ニュープレイヤー受け取り、チェック、送信


	/// <summary>
	/// next player the receive action 
	/// </summary>
	/// <param name="data">Data.</param>
	public void ReceiveNextIDSeed(JSONObject data)
	{
		// Both the next user "n" and the seed "t" must be present.
		if(data["n"] == null || data["t"] == null)
			return;
		// "l" maps user ID strings to "True"/"False" as written by bool.ToString. Only "False" is
		// applied, so a user marked absent is never brought back by this message.
		if(data["l"] != null)
		{
			System.Collections.Generic.List<string> keys = data["l"].keys;
			if(keys != null)
			{
				for(int i =0; i < keys.Count; i ++)
				{
					int keyUserID = System.Convert.ToInt32(keys[i]);
					bool b_flag = System.Convert.ToBoolean(data["l"].GetString(keys[i], string.Empty));
					UnityEngine.Debug.Log("existList bool flag is " + b_flag);
					if(existUser.ContainsKey(keyUserID))
					{
						if(!b_flag)
						{
							existUser[keyUserID] = b_flag;

							this.otherUserList.RemoveAll(s => s==keyUserID);
						}
					}
				}
			}
		}

		this.NextTurnUserID = data.GetInt("n",0);
		this.randomSeed = data.GetInt("t", 0);
		// A message with the same id, next user and seed as the last one applied is treated as a
		// repeat and ignored.
		if(data.GetInt("id", 0) == beforeID && this.NextTurnUserID == beforeNext && this.randomSeed == beforeSeed)
		{
			UnityEngine.Debug.Log("id : " + data.GetInt("id", 0) + " nextID : " + this.NextTurnUserID + " seed : " + this.randomSeed +  " is already exist");
			return;
		}
		beforeID = data.GetInt("id", 0);
		beforeNext = this.NextTurnUserID;
		beforeSeed = this.randomSeed;
		UnityEngine.Debug.Log(System.DateTime.Now + "  next is " + NextTurnUserID + " , seed is " + randomSeed + " , history count is " + this.tempSelectionList.Count);

		// The previous turn flag is kept so ConnectRetrySuccess can still resend data for a turn
		// that just ended.
		this.BeforeisMyTurn = this.isMyTurn;

		this.isMyTurn = (this.playerID == this.NextTurnUserID) ? true : false;
		// The host sends itself a copy in sendTurnAllUser. Its arrival here sets ownReceived,
		// which isAllUserReceived waits for.
		if(data.GetInt("from", 0) == this.playerID)
		{
			this.ownReceived = true;
		}

	}

	/// <summary>
	/// receive user check and state setting
	/// </summary>
	/// <param name="data">Data.</param>
	public void ReceiveCheckTurn(JSONObject data)
	{

		// "i" marks a turn confirmation, sent by SendIsTurnOK, checkSendSuccess and
		// SendNextTurnSeedAgain.
		if(data["i"] == null)
			return;
		
		if(data["l"] != null)
		{
			System.Collections.Generic.List<string> keys = data["l"].keys;
			if(keys != null)
			{
				for(int i =0; i < keys.Count; i ++)
				{
					int keyUserID = System.Convert.ToInt32(keys[i]);
					bool b_flag = System.Convert.ToBoolean(data["l"].GetString(keys[i], string.Empty));
					UnityEngine.Debug.Log("existList bool flag is " + b_flag);
					if(existUser.ContainsKey(keyUserID))
					{
						if(!b_flag)
						{
							existUser[keyUserID] = b_flag;

							this.otherUserList.RemoveAll(s => s==keyUserID);
						}
					}
				}
			}
		}
		
		// A non-empty history is saved as the resend snapshot before being cleared for the next
		// turn.
		if(tempSelectionList.Count > 0)
			this.beforeSelectionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> (this.tempSelectionList);
		this.tempSelectionList.Clear();
		// Turn confirmation completes the guest's handoff: checkSendSuccess sets
		// allUserConnectStatus, picks the next state and reports it to the host.
		if(!multiHost)
		{
			checkSendSuccess();
			this.hostIndex_Guest = 0;
		}

	}

	public void escapeUser(int userID, string calledby) {
		// The user is marked absent, and on the host its guest state is set to NONE so it no
		// longer blocks a turn.
		if ((existUser != null) && existUser.ContainsKey (userID)) {
			existUser [userID] = false;
			
			if (multiHost && guestState.ContainsKey (userID))
				guestState [userID] = MultiplayerSystem.MultiGameState.NONE;
		}
		
		if ((otherUserList != null) && otherUserList.Contains (userID)) {
			// An error report is filed only while that report type is enabled and the host does
			// not suspect its own timeout.
			if (UIUtil.isReportErrorActive (masterDataManager.REPORT_NET_ERROR.MULTI_QUITGAME_ERR)) {
				if (!MultiplayerSystem.Instance.isSelfHostMaybeTimeOut ()) {
					string msg = "kick=" + userID + "," + getInfoForErrorReport ();
					string calledby_ex = "escapeUser";
					if (isExistSafeModeUser) {
						calledby_ex = calledby_ex + "_INCLOW";
					}
					UIUtil.reportError (masterDataManager.REPORT_NET_ERROR.MULTI_QUITGAME_ERR, calledby_ex,
					                    calledby, string.Empty, string.Empty, msg);
				}
			}
			otherUserList.RemoveAll (s => s == userID);
			MultiplayerSystem.Socket.setCheckUserIDList (otherUserList);
			
		}
		// A departure during WAIT_STATUS may be what the pending handoff was waiting for.
		if (MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.WAIT_STATUS) {
			UpdateConnectStatus ();
		}

	}

	/// <summary>
	/// receive time out information
	/// </summary>
	/// <param name="data">Data.</param>
	public void ReceiveTimeOut(JSONObject data)
	{
		// Only messages carrying this key are handled here, and only closeType 1 and 2 act.
		if(data["120001"] == null)
			return;

		// closeType 1 only marks the user absent. A guest that loses its host quits the game.
		if(data["120001"].GetInt("closeType", 0) == 1)
		{
			int userID = data["120001"].GetInt("userId",0);

			if(existUser.ContainsKey(userID))
			{
				existUser[userID] = false;
			}
			if(MultiplayerSystem.Instance.userType == UserType.GUEST && userID == this.HostID)
			{
				QuitGame("ReceiveTimeOut");
			}
		}
		
		// closeType 2 also drops the user from the peer lists. On the host it clears the user's
		// tracked status and rechecks a pending handoff.
		if(data["120001"].GetInt("closeType", 0) == 2)
		{
			int userID = data["120001"].GetInt("userId",0);

			if(existUser.ContainsKey(userID))
			{
				existUser[userID] = false;
				this.otherUserList.Remove(userID);
				MultiplayerSystem.Socket.setCheckUserIDList(this.otherUserList);
				if(multiHost)
				{
					if(this.guestState.ContainsKey(userID))
					{
						this.guestState[userID] = MultiplayerSystem.MultiGameState.NONE;
						if(MultiplayerSystem.Instance.UserStatus != null && MultiplayerSystem.Instance.UserStatus.ContainsKey(userID))
						{
							MultiplayerSystem.Instance.UserStatus[userID].gameState = MultiplayerSystem.MultiGameState.NONE;
							MultiplayerSystem.Instance.UserStatus[userID].State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
							MultiplayerSystem.Instance.UserStatus[userID].isConnect = false;
						}
					}

					if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.WAIT_STATUS)
					{
						UpdateConnectStatus();
					}
				}
			}

		}
	}

	#endregion
	public void RegisterGameOutCallBack(System.Action<float> _end)
	{
		this.gameEnd_callBack = _end;
	}

	public void RegisterBeforeQuitCallBack(System.Action _quit)
	{
		this.quitBefore_callBack = _quit;
	}

	public void QuitGame(string callby)
	{
		// Later calls return at once, so reporting and callbacks happen at most once.
		if(this.calledQuitGameGuest)
			return;
		this.calledQuitGameGuest = true;
		if (UIUtil.isReportErrorActive(masterDataManager.REPORT_NET_ERROR.MULTI_QUITGAME_ERR)) {
			string str = this.getInfoForErrorReport();
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.MULTI_QUITGAME_ERR, "QuitGame", callby,
			                   string.Empty, string.Empty, str);
		}
		// Every user, this player included, is marked absent. Iterating a key copy lets the values
		// change during the loop.
		foreach (int i in new System.Collections.Generic.List<int>(existUser.Keys))
		{
			if(existUser.ContainsKey(i))
			{
				existUser[i] = false;
			}
		}
		// The quit-before hook runs first, then the socket is reset and the end callback gets 0.
		// If no end callback is registered yet, isCalledGameEnd stays false and UpdateForGuest
		// makes the call later.
		if(this.quitBefore_callBack != null)
			this.quitBefore_callBack();
		if(this.gameEnd_callBack != null)
		{
			UnityEngine.Debug.Log(" ================ call gameEnd_callBack");
			MultiplayerSystem.Instance.ResetGameSocket();
			this.isCalledGameEnd = true;
			this.gameEnd_callBack(0f);
		}
		else
		{
			this.isCalledGameEnd = false;
		}
	}

	public void UpdateForGuest()
	{
		// A quit that arrived before or during loading is delivered here once loading has
		// finished.
		if(this.calledQuitGameGuest && !this.isCalledGameEnd && this.isFinishedLoading)
		{
			this.isCalledGameEnd = true;
			this.gameEnd_callBack(0f);
		}
	}

	public void SetGuestFlagFalse()
	{
		// Marks everyone absent and clears the peer and guest tables. If a result or continue
		// request was pending, the matching retry dialog is shown.
		if(this.existUser != null)
		{
			System.Collections.Generic.List<int> keyList = new System.Collections.Generic.List<int>(this.existUser.Keys);
			foreach(int key in keyList)
			{
				if(this.existUser.ContainsKey(key))
				{
					this.existUser[key] = false;
				}
			}
		}
		if(this.otherUserList != null)
			this.otherUserList.Clear();
		if(this.guestState != null)
		{
			System.Collections.Generic.List<int> keyList = new System.Collections.Generic.List<int>(this.guestState.Keys);
			foreach(int key in keyList)
			{
				if(this.guestState.ContainsKey(key))
				{
					this.guestState[key] = MultiplayerSystem.MultiGameState.NONE;
				}
			}
		}
		if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.WAIT_RESULT)
			this.connectRetryResult();
		if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.CONTINUE)
			this.connectRetryContinue();
	}

	private void ReceiveResultFailure(JSONObject data)
	{
		// Handles a failed result request only when the activity ID matches and status is 2. The
		// pending message is marked succeeded first, which ends its own retry.
		if((data.GetString("activityId", string.Empty) == "120301") && data.GetInt("status", 0) == 2)
		{
			if(MultiplayerSystem.Socket.MessageList.ContainsKey(this.MessageLocalID))
			{
				MultiplayerSystem.Socket.MessageList[this.MessageLocalID].DoSuccess();
			}
			UnityEngine.Debug.Log("get error... time : " + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"));
			System.Collections.Generic.Dictionary<string, object> value = new System.Collections.Generic.Dictionary<string, object>();
			string txKeyResult = UIManager.LocalizeKey("ERROR_SERVER_CONNECTION_TITLE", null);
			string errCd = data.GetString("errorCode", string.Empty);
			value.Add("Title", txKeyResult);
			value.Add("Message", MultiplayerSystem.Instance.DecodeString(data.GetJSONObject("errorMsg")) + "\n" + errCd);
			value.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.SOCKET_ERR, "ReceiveResultFailure", errCd,
			                   txKeyResult, "120301", null);
			UIManager.ShowModal("ModalMessage", value, delegate(System.Collections.Generic.Dictionary<string, object> result) {
				if(result.ContainsKey("Response"))
				{
					string str2 = (string)result["Response"];
					if(str2.Equals("success"))
					{
						// "success" takes a new local message ID for the retry. "cancel" relays
						// the error to every guest with "hostError" and ends the game.
						this.MessageLocalID = MultiplayerSystem.Socket.getLocalID();
					}
					
					if(str2.Equals("cancel"))
					{
						Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
						msg.socketAddToList(this.otherUserList);
						msg.socketAddDataList("errorMsg",data.GetString("errorMsg", string.Empty));
						msg.socketAddDataList("errorCode", data.GetString("errorCode", string.Empty));
						msg.socketAddDataList("hostError", "true");
						MultiplayerSystem.Socket.Send(msg);
						this.gameEnd_callBack(0f);
					}
				}
			}, false);
		}
	}

	private void HostReceiveResultFailure(JSONObject data)
	{
		// Guest side of the relay above: shows the host's error and ends the game when the dialog
		// closes.
		if(data["hostError"] == null)
			return;
		UnityEngine.Debug.Log("get error... time : " + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"));
		System.Collections.Generic.Dictionary<string, object> value = new System.Collections.Generic.Dictionary<string, object>();
		string txKeyResult = UIManager.LocalizeKey("ERROR_SERVER_CONNECTION_TITLE", null);
		string errCd = data.GetString("errorCode", string.Empty);
		value.Add("Title", txKeyResult);
		value.Add("Message", MultiplayerSystem.Instance.DecodeString(data.GetJSONObject("errorMsg")) + "\n" + errCd);
		value.Add("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1", null));
		UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.SOCKET_ERR, "HostReceiveResultFailure", errCd, txKeyResult,
		                   string.Empty, null);
		UIManager.ShowModal("ModalMessage", value, delegate(System.Collections.Generic.Dictionary<string, object> result) {
			this.gameEnd_callBack(0f);
		}, false);
	}

	private string RequestID2String(APIRequest.REQUEST_ID _id)
	{
		// The numeric ID is zero-padded to six digits. Example: 42 becomes "000042".
		return ((int)_id).ToString("D6");
	}

	/// <summary>
	/// receive result value and apply to masterdata
	/// </summary>
	/// <param name="data">Data.</param>
	public void ReceiveResult(JSONObject data)
	{
		// Only messages carrying this key are treated as a result.
		if(data["120301"] == null)
			return;
		
		UnityEngine.Debug.Log("quest finish !!! Received!! yes!!!!!");
		JSONObject jsonObject = data["120301"];
		WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;
		// The result and guild score are stored, and the asset bundle list is started from the
		// same payload, before the status is checked.
		worldQuestData.dungeonResultData = DungeonResultData.response_WORLD_END_DUNGEON( jsonObject );
		worldQuestData.guildScoreData = GuildRaidBattleResultData.CreateInstance( jsonObject );

		APIAgent.Instance.DownloadAssetBundleList (jsonObject);

		// A guest that gets status 1 stops listening and finishes. The host's handling of status 1
		// is not in this method.
		if(jsonObject.GetInt("status", 0) == 1)
		{
			if(!multiHost)
			{
				ResetReceiveAction();
				this.FinishReceiveAllResult();
			}
		}
	}
	/// <summary>
	/// Removes the handlers Init added for both roles plus the role-specific ones. Handlers added
	/// in Init that are not listed here stay registered.
	/// </summary>
	private void ResetReceiveAction()
	{
		MultiplayerSystem.Socket.removeReceiveAction(ReceiveSelectionData);
		MultiplayerSystem.Socket.removeReceiveAction(ReceiveNextIDSeed);
		MultiplayerSystem.Socket.removeReceiveAction(ReceiveResult);
		MultiplayerSystem.Socket.removeReceiveAction(this.ReceiveTimeOut);
		MultiplayerSystem.Socket.removeReceiveAction(ReceiveContinue);
		MultiplayerSystem.Socket.removeReceiveAction(ReceiveEmotion);

		if(multiHost)
		{
			MultiplayerSystem.Socket.removeReceiveAction(ReceiveResultFailure);
		}
		else if(!multiHost)
		{
			MultiplayerSystem.Socket.removeReceiveAction(this.HostReceiveResultFailure);
			MultiplayerSystem.Socket.removeReceiveAction(ReceiveCheckTurn);

			MultiplayerSystem.Socket.removeReceiveAction(ReceiveRetire);
		}
	}
	/// <summary>
	/// Both roles move to FINISH_GAME and run the success callback. A guest also sets the result
	/// flag and marks itself absent.
	/// </summary>
	public void FinishReceiveAllResult()
	{
		UnityEngine.Debug.Log("finish ======================================================================!!!");
		if(multiHost)
		{
			MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.FINISH_GAME;
			this.HostResultSuccess_Callback(string.Empty);
		}
		else
		{
			MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.FINISH_GAME;
			if(this.HostResultSuccess_Callback != null)
				this.HostResultSuccess_Callback(string.Empty);
			this.isHostSuccessResultFlag = true;
			this.existUser[this.playerID] = false;
		}

	}

	/// <summary>
	/// メニューからリタイアする
	/// </summary>
	public void HostRetireFromMenu()
	{
		// Only the host records FROM_MENU. requestResult keeps that value instead of overwriting
		// it with FROM_CONTINUE.
		if(this.multiHost)
		{	
			m_retireParameter = (int)KIND_OF_RETIRE.FROM_MENU;
		}
	}

	/// <summary>
	/// ホストリタイア時、ゲストへ送る情報を受信
	/// </summary>
	/// <param name="data"></param>
	private void ReceiveRetire(JSONObject data)
	{
		if(data["o"] == null)
			return;
		// FROM_MENU makes the guest quit. Any other value marks the result phase as finished, so
		// isHostSendResultSuccess returns true.
		if(!multiHost)
		{
			int retireParam = data.GetInt("o", 0);
			if (retireParam == (int)KIND_OF_RETIRE.FROM_MENU)
			{
				//ホストメニューからリタイア
				this.isHostRequestRetire = true;
				QuitGame("ReceiveRetire");

			}
			else
			{
				//継続できなかった場合の処理はここで分岐
				this.isHostSuccessResultFlag = true;
			}
		}
	}

	/// <summary>
	/// continue!
	/// </summary>
	/// <param name="data">Data.</param>
	public void ReceiveContinue(JSONObject data)
	{
		// The host ignores continue messages; a guest acts on "continue" only while in a continue
		// state.
		if(multiHost)
		{

		}
		else if(!multiHost)
		{
			if(data["continue"] == null)
				return;

			if(this.isStatusContinue())
			{
				this.isHostSuccessContinueFlag = true;
			}
		}
	}

	private void SendContinuOKForGUest()
	{
		Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
		msg.socketAddToList(this.otherUserList);
		// The guest side, in ReceiveContinue, only checks that the "continue" key exists.
		msg.socketAddDataList("continue", "ok");
		if(MultiplayerSystem.Instance.useMessagePack)
			MultiplayerSystem.Socket.AddMessage(msg.GetByte());
		else
			MultiplayerSystem.Socket.AddMessage(msg.GetString());
	}

	/// <summary>
	/// continue done
	/// </summary>
	public void ContinueSuccess()
	{
		UnityEngine.Debug.Log("<color=yellow> --------- continue success!!! --------- </color>");
		if(multiHost)
		{
			// isContinueSuccess stays true until the next SetHistory state change, so a reconnect
			// resend in the meantime repeats the "continue ok".
			this.isContinueSuccess = true;
			if(this.otherUserList.Count > 0)
			{
				SendContinuOKForGUest();
			}
			if(this.HostContinueSuccess_Callback != null)
				this.HostContinueSuccess_Callback(string.Empty);
		}
		else
		{
			if(HostContinueSuccess_Callback != null)
				HostContinueSuccess_Callback(string.Empty);
		}
		
	}

	/// <summary>
	/// continue failure
	/// </summary>
	public void ContinueFail()
	{
		// Runs only if requestContinue registered a failure callback.
		if(this.HostContinuefailure_Callback != null)
			this.HostContinuefailure_Callback(string.Empty);
	}

	/// <summary>
	/// historyの取得
	/// </summary>
	/// <returns>The history.</returns>
	public System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> GetHistory()
	{
		return this.tempSelectionList;
	}

	/// <summary>
	/// ユーザーが接続中か
	/// </summary>
	/// <returns><c>true</c>, if user connect was ised, <c>false</c> otherwise.</returns>
	/// <param name="userID">User I.</param>
	public bool isUserConnect(int userID)
	{
		// A guest that sees the host connection down marks the host absent for good before
		// answering.
		if(MultiplayerSystem.Instance.userType == UserType.GUEST && !MultiplayerSystem.isHostConnect && existUser.ContainsKey(this.HostID))
		{
			this.existUser[this.HostID] = false;
		}
		bool flag = false;
		if(existUser.ContainsKey(userID))
		{
			flag = existUser[userID];
		}
		return flag;
	}

	/// <summary>
	/// ピースデータの送信完了
	/// </summary>
	private void checkSendSuccess()
	{
		UnityEngine.Debug.Log("send check OK!! Go to next turn !!!!!!!!!" + System.DateTime.Now.ToString ("yyyy/MM/dd HH:mm:ss.fff"));

		// Runs as the success callback of the host's next-turn message, or directly from
		// ReceiveCheckTurn on a guest.
		if(multiHost)
		{
			// If all guests are done, confirmation goes out at once. Otherwise the host waits in
			// WAIT_STATUS, and ReceiveState or UpdateConnectStatus finishes the handoff.
			if(MultiplayerSystem.Instance.AddGameState)
			{
				if(isAllGuestFinishedTurn())
				{
					SendIsTurnOK();
					allUserConnectStatus = true;
				}
				else
				{
					isCheckSendCalled = true;
					MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.WAIT_STATUS;
				}
			}
			else
			{
				// Without AddGameState, the confirmation goes out at once and carries no presence
				// list.
				Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
				msg.socketAddToList(this.otherUserList);
				msg.socketAddDataList("i", 1);
				if(MultiplayerSystem.Instance.useMessagePack)
					MultiplayerSystem.Socket.AddMessage(msg.GetByte());
				else
					MultiplayerSystem.Socket.AddMessage(msg.GetString());
				allUserConnectStatus = true;
			}
		}
		else
		{
			allUserConnectStatus = true;
		}
		// Outside WAIT_STATUS the state moves to playing or to waiting for data, depending on
		// whose turn it is.
		if(MultiplayerSystem.Instance.GameState != MultiplayerSystem.MultiGameState.WAIT_STATUS)
		{
			if(isMyTurn)
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.MY_TURN_NO_PLAY;
			}
			else
			{
				MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.WAITING_FIRST_DATA;
			}
		}
		if(!multiHost)
		{
			this.SendMyState();
		}
	}
	private void SendIsTurnOK(bool _isAfterRetry = false, int _sendUserID = -1)
	{
		// Presence travels as strings, for example "12":"True", because that is what
		// ReceiveNextIDSeed and ReceiveCheckTurn parse.
		System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
		if(this.existUser != null)
		{
			foreach(int key in this.existUser.Keys)
			{
				dict.Add(key.ToString(), this.existUser[key].ToString());
			}
		}
		Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
		// A normal confirmation goes to every other user. After a retry it goes to one user, and
		// only if that user is known.
		if(!_isAfterRetry)	/// if _isAfterRetry is false
		{
			msg.socketAddToList(this.otherUserList);
		}
		else	///if _isAfterRetry is true
		{
			if(this.existUser != null && this.existUser.ContainsKey(_sendUserID))
			{
				msg.socketAddToList(_sendUserID);
			}
			else
			{
				return;
			}
		}

		msg.socketAddDataList("i", 1);
		msg.socketAddDataList("l", dict);
		// A new turn restarts the host's diff window at index 0.
		this.MinGuestIndex = 0;
		// Nothing is queued once no other users remain, even in the single-user retry case.
		if(this.otherUserList.Count > 0)
		{
			if(MultiplayerSystem.Instance.useMessagePack)
				MultiplayerSystem.Socket.AddMessage(msg.GetByte());
			else
				MultiplayerSystem.Socket.AddMessage(msg.GetString());
		}
	}

	/// <summary>
	/// ピースデータの送信失敗
	/// </summary>
	private void checkSendFailure(System.Collections.Generic.List<int> failureList)
	{
		UnityEngine.Debug.Log("send failure call back call!!");
		// Every user whose delivery failed is marked absent, set to NONE and dropped from the peer
		// lists.
		for(int i=0; i < failureList.Count; i ++)
		{
			if(this.existUser.ContainsKey(failureList[i]))
			{
				this.existUser[failureList[i]] = false;
				if(this.guestState.ContainsKey(failureList[i]))
				{
					this.guestState[failureList[i]] = MultiplayerSystem.MultiGameState.NONE;
				}
			}
			if(this.otherUserList.Contains(failureList[i]))
			{
				this.otherUserList.Remove(failureList[i]);
				MultiplayerSystem.Socket.setCheckUserIDList(this.otherUserList);
			}
		}
		System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
		foreach(int key in this.existUser.Keys)
		{
			dict.Add(key.ToString(), this.existUser[key].ToString());
		}
		// With AddGameState, confirmation is sent only if the rest have already finished. Without
		// it, a confirmation with the presence list goes out at once.
		if(multiHost && this.otherUserList.Count > 0)
		{
			if(MultiplayerSystem.Instance.AddGameState)
			{
				if(isAllGuestFinishedTurn())
				{
					SendIsTurnOK();
					allUserConnectStatus = true;
				}
			}
			else
			{
				Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
				msg.socketAddToList(this.otherUserList);
				msg.socketAddDataList("i", 1);
				msg.socketAddDataList("l", dict);
				if(MultiplayerSystem.Instance.useMessagePack)
					MultiplayerSystem.Socket.AddMessage(msg.GetByte());
				else
					MultiplayerSystem.Socket.AddMessage(msg.GetString());
			}
		}
		
		// If no peers remain the handoff is complete. Otherwise any guest not yet done leaves the
		// host waiting for state reports.
		if(MultiplayerSystem.Instance.AddGameState)
		{
			if(this.otherUserList.Count == 0)
			{
				allUserConnectStatus = true;
			}

			if(!isAllGuestFinishedTurn())
				isCheckSendCalled = true;
		}
		else
		{
			allUserConnectStatus = true;
		}
	}
	
	/// <summary>
	/// receiveのデータからいまの状態を送る
	/// </summary>
	/// <param name="nextUserID">Next user I.</param>
	/// <param name="randomSeed">Random seed.</param>
	public void sendTurnAllUser(int nextUserID, int randomSeed)
	{
		// The finished turn's history becomes the resend snapshot before being cleared.
		if(this.tempSelectionList != null)
		{
			if(tempSelectionList.Count > 0)
				this.beforeSelectionList = new System.Collections.Generic.List<battleMultiData.MULTI_SELECT_HISTORY> (this.tempSelectionList);
			this.tempSelectionList.Clear();
		}
		this.NextTurnUserID = nextUserID;
		this.randomSeed = randomSeed;
		// FROM_SENDER with success and failure callbacks, so the handoff moves on through
		// checkSendSuccess or checkSendFailure. With no peers, both flags are set at once.
		Message msg = new Message(SendCategory.FROM_SENDER, checkSendSuccess, checkSendFailure, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
		if(otherUserList.Count > 0)
		{
			msg.socketAddDataList("n", nextUserID);
			msg.socketAddDataList("t", randomSeed);
			msg.socketAddToList(otherUserList);
			msg.SetUserList(this.otherUserList);
			MultiplayerSystem.Socket.AddMessage(msg);
		}
		else
		{
			allUserConnectStatus = true;
			ownReceived = true;
		}
		// A copy goes to this player too, so ReceiveNextIDSeed updates isMyTurn and ownReceived
		// through the same path as on guests.
		if(existUser.ContainsKey(this.playerID) && existUser[this.playerID])
		{
			Message sendMyData = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
			sendMyData.socketAddDataList("n", nextUserID);
			sendMyData.socketAddDataList("t", randomSeed);
			sendMyData.socketAddToList(this.playerID.ToString());
			if(MultiplayerSystem.Instance.useMessagePack)
				MultiplayerSystem.Socket.AddMessage(sendMyData.GetByte());
			else
				MultiplayerSystem.Socket.AddMessage(sendMyData.GetString());
		}
	}

	/// <summary>
	/// ユーザーが受信済みか
	/// </summary>
	/// <returns><c>true</c>, if all user received was ised, <c>false</c> otherwise.</returns>
	public bool isAllUserReceived()
	{
		// Polled each frame; returns true once per handoff and clears the flags it used.
		// MyTurnCount rises and MyIndex restarts at 0 on every true result.
		bool flag = false;
		// Losing the connection marks this player absent.
		if(!MultiplayerSystem.isConnected)
		{
			if(existUser.ContainsKey(playerID))
			{
				existUser[playerID] = false;
			}
		}
		if(multiHost)
		{
			// A host that is itself absent forces both flags, so the check below passes.
			if(existUser.ContainsKey(this.playerID) && !existUser[this.playerID])
			{
				ownReceived = true;
				allUserConnectStatus = true;
				MyTurnCount ++;
				this.MyIndex = 0;
			}


			if (allUserConnectStatus && ownReceived)
			{
				flag = allUserConnectStatus;
				BeforeisMyTurn = isMyTurn;
				this.MyTurnCount ++;
				allUserConnectStatus = false;
				ownReceived = false;
				this.MyIndex = 0;
			}
		}
		else if(!multiHost && allUserConnectStatus)
		{
			flag = allUserConnectStatus;
			BeforeisMyTurn = isMyTurn;
			this.MyTurnCount ++;
			this.MyIndex = 0;
			allUserConnectStatus = false;
		}
		return flag;
	}

	/// <summary>
	/// get next turn user !
	/// </summary>
	/// <returns>The next turn user.</returns>
	public int getNextTurnUser()
	{
		// When playing alone, this player always owns the next turn.
		if(otherUserList.Count == 0 )
		{
			this.NextTurnUserID = this.playerID;
		}
		return this.NextTurnUserID;
	}

	public int getRandomSeed()
	{
		return this.randomSeed;
	}

	#region emotion
	/// <summary>
	/// 感情の送信！
	/// </summary>
	/// <param name="EmotionID">Emotion I.</param>
	public void SendEmotion (int EmotionID) 
	{
		Message msg = new Message (SendCategory.SEND_ONCE, null, null, this.playerID ,SOCKET_INDEX_TYPE.FOR_MULTI);
		msg.socketAddToList (this.otherUserList);
		msg.socketAddDataList("e", EmotionID);
		// The message goes straight to Send, and only if peers remain and a socket exists.
		if (this.otherUserList != null) {
			if (this.otherUserList.Count > 0 && MultiplayerSystem.Socket != null) {
				MultiplayerSystem.Socket.Send (msg);
			}
		}

	}
	private void SendMyState()
	{
		// Reports the current game state to the host, and only while the host is present.
		// ReceiveState on the host reads the "m" field.
		Message msg = new Message (SendCategory.SEND_ONCE, null, null, this.playerID ,SOCKET_INDEX_TYPE.FOR_MULTI);
		msg.socketAddToList(this.HostID);
		msg.socketAddDataList("m", (int)MultiplayerSystem.Instance.GameState);
		if(MultiplayerSystem.Socket != null && existUser.ContainsKey(HostID) && existUser[HostID])
		{
			MultiplayerSystem.Socket.AddMessage(msg);
		}
	}

	/// <summary>
	/// 感情の受信！
	/// </summary>
	/// <param name="data">Data.</param>
	public void ReceiveEmotion (JSONObject data) 
	{
		if(data["e"] == null)
			return;
		int fromID = data.GetInt("from", 0);
		int datatemp = data.GetInt("e", 0);
		// Emotions from absent users, or received before a callback is registered, are dropped.
		if ((existUser != null) && existUser.ContainsKey (fromID) && existUser [fromID] && (emotioin_callback != null)) {
			emotioin_callback (fromID, datatemp);
		}
	}

	public void RegisterEmotionCallBack (System.Action<int, int> _emotion)
	{
		this.emotioin_callback = _emotion;
	}
	#endregion

	#region Continue
	/// <summary>
	/// コンティニューのリクエストを送る
	/// </summary>
	public void requestContinue(System.Action<string> success, System.Action<string> failure)
	{
		this.HostContinueSuccess_Callback = success;
		this.HostContinuefailure_Callback = failure;
		// Entering CONTINUE makes ConnectRetrySuccess and ReceiveContinue treat this client as in
		// the continue phase.
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.CONTINUE;
		this.isContinueSuccess = false;
		MultiplayerBridgeCode.RequestContinue();
	}

	public bool isHostSuccessContinue()
	{
		bool flag = false;
		// The flag is cleared when read, so each host success is reported once.
		if(this.isHostSuccessContinueFlag)
		{
			flag = this.isHostSuccessContinueFlag;
			this.isHostSuccessContinueFlag = false;
		}
		return flag;
	}

	public void requesContinueServerNoResponse(System.Collections.Generic.List<int> temp)
	{
		// While connected, each timeout takes a new message ID and counts one retry. Example: with
		// RetryLimit 3, calls 1 to 3 retry and call 4 quits. When disconnected, the socket is
		// rebuilt with the retry and failure paths.
		if(MultiplayerSystem.isConnected && MultiplayerSystem.Socket.IsConnected)
		{
			if(ContinueRetryCount >= RetryLimit)
			{
				QuitGame("requesContinueServerNoResponse");
				return;
			}
			ContinueRetryCount ++;
			MessageLocalID = MultiplayerSystem.Socket.getLocalID();
		}
		else
		{
			MultiplayerSystem.Instance.ResetGameSocket();
			MultiplayerSystem.Socket.SetSocketIOConnection(MultiplayerSystem.Instance.gameObject, requestContinueRetry, this.connectRetryContinue, MultiplayerSystem.Instance.socketConnectURL, MultiplayerSystem.Instance.useMessagePack, SOCKET_INDEX_TYPE.FOR_MULTI);
		}
	}

	public void requestContinueRetry()
	{
		// After reconnecting, only the continue and result handlers are restored before the new
		// message ID is taken.
		if(MultiplayerSystem.Socket.IsConnected)
		{
			MultiplayerSystem.Socket.addReceiveAction(ReceiveContinue);
			MultiplayerSystem.Socket.addReceiveAction(ReceiveResult);
			MessageLocalID = MultiplayerSystem.Socket.getLocalID();
		}
		else
		{
			this.connectRetryContinue();
		}
	}

	/// <summary>
	/// 結果受け取りに失敗した場合。
	/// </summary>
	public void connectRetryContinue()
	{
		MultiplayerSystem.Instance.ResetGameSocket();
		System.Collections.Generic.Dictionary<string, object> value = new System.Collections.Generic.Dictionary<string, object>();
		string txKeyResult; 
		string txKeyContentResult;
		// The title and text say whether the local network or the host is at fault. Closing the
		// dialog invokes the continue failure callback.
		if (UIUtil.isNetworkDead())
		{
			txKeyResult = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER", null);
			txKeyContentResult = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER", null);
		}
		else
		{
			txKeyResult = UIManager.LocalizeTitleKey("ERROR_SERVER_HOST", null);
			txKeyContentResult = UIManager.LocalizeKey("ERROR_SERVER_HOST", null);
		}
		value.Add("Title", txKeyResult);
		value.Add("Message", txKeyContentResult);
		value.Add("ConfirmText", UIManager.LocalizeKey("RETRY_BTN", null));
		UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.SOCKET_ERR, "connectRetryContinue",
		                   string.Empty, txKeyResult, string.Empty, null);
		UIManager.ShowModal("ModalMessage", value, delegate(System.Collections.Generic.Dictionary<string, object> dict) {
			this.HostContinuefailure_Callback(string.Empty);
		}, false);
	}

	private System.Collections.Generic.Dictionary<string, int> Dic2Dic(System.Collections.Generic.Dictionary<int, int> _data)
	{
		// Turns each int key into its string form for the payload. Example: {5:2} becomes {"5":2}.
		System.Collections.Generic.Dictionary<string, int> dict = new System.Collections.Generic.Dictionary<string, int>();
		foreach(int key in _data.Keys)
		{
			dict.Add(key.ToString(), _data[key]);
		}
		return dict;
	}

	#endregion

	#region result
	/// <summary>
	/// リザルトのリクエスト
	/// </summary>
	public void requestResult(APIAccessParameter result, System.Action<string> success, System.Action<string> failure)
	{
		this.HostResultSuccess_Callback = success;
		this.HostResultfailure_Callback = failure;
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.WAIT_RESULT;
		UnityEngine.Debug.Log("<color=yellow> > > > > > > > > > >  request result !!! </color>");
		// This player is added so the clear-user list sent to the server includes itself. From
		// here on otherUserList also contains this player.
		if(!otherUserList.Contains(playerID))
		{
			otherUserList.Add(playerID);
		}
		result.m_naWorldDungeonClearUserList = this.otherUserList.ToArray ();
		result.m_nWorldDungeonRoomID = this.LobbyID;
		
		// Code 1 clears the retire flag. Codes 0 and 2 set it and, unless the host retired from
		// the menu, mark the retire as FROM_CONTINUE. The host tells guests which kind it was,
		// except during resume.
		if (result.m_nWorldDungeonBattleResult == 1)
		{
			isHostRequestRetire = false;
		}
		else if ((result.m_nWorldDungeonBattleResult == 2) || 
			(result.m_nWorldDungeonBattleResult == 0))
		{
			isHostRequestRetire = true;
			if (m_retireParameter != (int)KIND_OF_RETIRE.FROM_MENU)
			{
				//ステータスによる撤退かリタイア時、継続できなかったとき
				m_retireParameter = (int)KIND_OF_RETIRE.FROM_CONTINUE;
			}

			if (multiHost)
			{
				if (!MultiplayerSystem.Instance.isResume)
				{
					Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
					msg.socketAddToList(this.otherUserList);
					msg.socketAddDataList("o",m_retireParameter);
					MultiplayerSystem.Socket.AddMessage(msg);
				}
			}
		}
		else
		{
			UnityEngine.Debug.LogError("requestResult illegular: " + result.m_nWorldDungeonBattleResult);
		}
		UnityEngine.Debug.Log("isHostRequestRetire = " + isHostRequestRetire);
		MultiplayerBridgeCode.RequestMultiResult(result);
	}

	public void SendResultFailure()
	{
		if(this.HostResultfailure_Callback != null)
			this.HostResultfailure_Callback(string.Empty);
	}

	/// <summary>
	/// サーバーの結果受信タイムアウト！
	/// </summary>
	/// <param name="temp">Temp.</param>
	public void requestResultServerNoResponse(System.Collections.Generic.List<int> temp)
	{
		if(MultiplayerSystem.isConnected && MultiplayerSystem.Socket.IsConnected)
		{
			// Same retry accounting as the continue path, with its own counter.
			if(ResultRetryCount >= RetryLimit)
			{
				QuitGame("requestResultServerNoResponse");
				return;
			}
			ResultRetryCount ++;
			MessageLocalID = MultiplayerSystem.Socket.getLocalID();
		}
		else
		{
			MultiplayerSystem.Instance.ResetGameSocket();
			MultiplayerSystem.Socket.SetSocketIOConnection(MultiplayerSystem.Instance.gameObject, requestResultRetry, this.connectRetryResult, MultiplayerSystem.Instance.socketConnectURL, MultiplayerSystem.Instance.useMessagePack, SOCKET_INDEX_TYPE.FOR_MULTI);
		}
	}

	public void requestResultRetry()
	{
		// On reconnect this client switches the shared user type to HOST and re-registers only the
		// result handler.
		if(MultiplayerSystem.Socket.IsConnected)
		{
			MultiplayerSystem.Instance.userType = UserType.HOST;
			MultiplayerSystem.Socket.addReceiveAction(ReceiveResult);
			MessageLocalID = MultiplayerSystem.Socket.getLocalID();
		}
		else
		{
			this.connectRetryResult();
		}
	}

	/// <summary>
	/// 結果受け取りに失敗した場合。
	/// </summary>
	public void connectRetryResult()
	{
		UnityEngine.Debug.Log("try re connect");
		MultiplayerSystem.Instance.ResetGameSocket();
		System.Collections.Generic.Dictionary<string, object> value = new System.Collections.Generic.Dictionary<string, object>();
		string txKeyResult; 
		string txKeyContentResult;
		
		// Same dialog pattern as connectRetryContinue, with a disconnect message. Closing it
		// invokes the result failure callback.
		if (UIUtil.isNetworkDead())
		{
			txKeyResult = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER", null);
			txKeyContentResult = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER", null);
		}
		else
		{
			txKeyResult = UIManager.LocalizeTitleKey("ERROR_RETRY_DISTCONNECT", null);
			txKeyContentResult = UIManager.LocalizeKey("ERROR_RETRY_DISTCONNECT", null);
		}
		value.Add("Title",txKeyResult);
		value.Add("Message", txKeyContentResult);
		value.Add("ConfirmText", UIManager.LocalizeKey("RETRY_BTN", null));
		UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.SOCKET_ERR, "connectRetryResult",
		                   string.Empty, txKeyResult, string.Empty, null);
		UIManager.ShowModal("ModalMessage", value, delegate(System.Collections.Generic.Dictionary<string, object> dict) {
			this.HostResultfailure_Callback(string.Empty);
		}, false);
	}

	public bool isHostSendResultSuccess()
	{
		return this.isHostSuccessResultFlag;
	}

	#endregion

	/// <summary>
	/// sort方法が待ち状態かどうか
	/// </summary>
	private bool isStatusWait()
	{
		// States in which a turn owner still has history others may need. ConnectRetrySuccess
		// resends it in these states.
		if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.WAIT_RESPONSE 
		   || MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.WAIT_STATUS  
		   || MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.WAIT_TURN 
		   || MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.PLAYER_ATTACK
		   || MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.ENEMY_FINAL_ATTACK
		   || MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.ENEMY_ATTACK
		   || MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.FINISHED_TURN)
		{
			return true;
		}
		return false;
	}

	private bool CanReceiveSelectionData()
	{
		// The only states in which incoming selection data is merged when retry support is on.
		if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.WAITING_FIRST_DATA 
		   || MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.RECIVE_DATA )
		{
			return true;
		}
		return false;
	}

	private bool isPlayingPiece()
	{
		if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.MY_TURN_PLAYING 
		   || MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.MY_TURN_NO_PLAY )
		{
			return true;
		}
		return false;
	}

	private bool isStatusContinue()
	{
		// Both continue states; ReceiveContinue and ConnectRetrySuccess use this check.
		if(MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.WAIT_HOST_CONTINUE 
		   || MultiplayerSystem.Instance.GameState == MultiplayerSystem.MultiGameState.CONTINUE )
		{
			return true;
		}
		return false;
	}

	private void SendBeforeSelectionData(int _userID, bool _retryState=false)
	{
		Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
		msg.socketAddToList(_userID);
		this._SendBeforeSelectionData(msg, _retryState);
	}

	private void SendBeforeSelectionData(System.Collections.Generic.List<int> _userList, bool _retryState=false)
	{
		Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
		msg.socketAddToList(_userList);
		this._SendBeforeSelectionData(msg, _retryState);
	}

	private void _SendBeforeSelectionData(Message msg, bool _retryState=false)
	{
		// The count is taken before the placeholder is added. An empty history therefore sends
		// nothing now, but gains an END entry at 0,0 that the next resend will carry.
		int selecCount = this.beforeSelectionList.Count;
		System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
		if(selecCount == 0)
		{
			battleMultiData.MULTI_SELECT_HISTORY select = new battleMultiData.MULTI_SELECT_HISTORY();
			select.state = battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_END;
			select.pieceX = 0;
			select.pieceY = 0;
			select.piecePositionX= 0f;
			select.piecePositionY= 0f;
			if(this.beforeSelectionList != null)
				this.beforeSelectionList.Add(select);
		}
		UnityEngine.Debug.Log("Send data ... cout ===>> " + selecCount);
		if(selecCount > 0)
		{
			int[] s = new int[selecCount];
			int[] px = new int[selecCount];
			int[] py = new int[selecCount];
			int[] ppx = new int[selecCount];
			int[] ppy = new int[selecCount];
			for( int i=0; i < selecCount; i ++)
			{
				s[i] = (int)this.beforeSelectionList[i].state;
				px[i] = this.beforeSelectionList[i].pieceX;
				py[i] = this.beforeSelectionList[i].pieceY;
				ppx[i] = (int)(this.beforeSelectionList[i].piecePositionX * 1000.0f);
				ppy[i] = (int)(this.beforeSelectionList[i].piecePositionY * 1000.0f);
			}

			// The full history is sent with "G"/"HI" set to 0, so a receiver's start equals its
			// own MyIndex. "T" lets ReceiveConnectRetry drop data from another turn, and "g" and
			// "from" let the inner object pass ReceiveSelectionData's checks.
			int pieceIndex = this.beforeSelectionList.Count > 0 ? this.beforeSelectionList.Count - 1 : 0;
			if(multiHost)
			{
				dict.Add("I", pieceIndex);
				dict.Add("G", 0);	/// 常に０
				dict.Add("g", histCounter);
				dict.Add("T", MyTurnCount);
			}
			else
			{
				dict.Add("I", pieceIndex);
				dict.Add("HI", 0);
				dict.Add("g", histCounter);
				dict.Add("T", MyTurnCount);
			}
			dict.Add("s", s);
			dict.Add("x", px);
			dict.Add("y", py);
			dict.Add("X", ppx);
			dict.Add("Y", ppy);
			dict.Add("m", (int)MultiplayerSystem.Instance.GameState);
			dict.Add("from", this.playerID);
			msg.socketAddDataList("R", dict);	/// 再送信用データ
			histCounter ++;

			if(MultiplayerSystem.Instance.useMessagePack)
				MultiplayerSystem.Socket.AddMessage(msg.GetByte());
			else
				MultiplayerSystem.Socket.AddMessage(msg.GetString());
		}
		// A host that completed a continue repeats "continue ok"; a guest also reports its state.
		if(multiHost && this.isContinueSuccess )
		{
			SendContinuOKForGUest();
		}
		if(!multiHost)
		{
			this.SendMyState();
		}
	}

	private void SendStateAndRetry()
	{
		// Asks the peer that should have the data to resend it: the host asks the turn owner, a
		// guest asks the host. "R" is a plain counter, not an object, and that is what triggers a
		// resend in ReceiveConnectRetry.
		Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
		if(multiHost)
		{
			msg.socketAddToList(this.getNextTurnUser());
		}
		else if(!multiHost)
		{
			msg.socketAddToList(this.HostID);
		}
		msg.socketAddDataList("m", (int)MultiplayerSystem.Instance.GameState);
		msg.socketAddDataList("T", MyTurnCount);
		msg.socketAddDataList("R", ConnectioinRetryCounter ++ );
		MultiplayerSystem.Socket.AddMessage(msg);
	}

	private void ConnectRetrySuccess(bool _retryState=true)
	{
		// Ignored unless a game is running.
		if(MultiplayerSystem.Instance.State != MultiplayerSystem.MultiplayerState.GAME)
		{
			return;
		}

		if(_retryState)
		{
			UnityEngine.Debug.Log("<color=yellow>reconnect success! MyState === " + MultiplayerSystem.Instance.GameState + " , isMyTurn === " + isMyTurn + " , before === " + this.BeforeisMyTurn + "</color>");
			this.AddReceiveActionFromRetry();
		}
		else
		{
			UnityEngine.Debug.Log("<color=green>reconnect success! MyState === " + MultiplayerSystem.Instance.GameState + " , isMyTurn === " + isMyTurn + " , before === " + this.BeforeisMyTurn + "</color>");
		}
		// A client that owns or just owned the turn pushes its snapshot out. A host also counts
		// its own next-turn copy as received so the handoff cannot stall.
		if(this.isMyTurn || this.BeforeisMyTurn)
		{
			if(this.isStatusWait() || this.isPlayingPiece())
			{
				if(multiHost)
				{
					this.SendBeforeSelectionData(this.otherUserList, true);
					if(!this.ownReceived)
					{
						this.ownReceived = true;
					}
				}
				else
				{
					this.SendBeforeSelectionData(this.HostID, true);
				}
			}
			else if(this.isStatusContinue())
			{
				// During a continue, the host resends only to guests not already waiting on it,
				// and repeats "continue ok" if it succeeded. A guest asks the host instead.
				if(multiHost)
				{
					System.Collections.Generic.List<int> sendList = new System.Collections.Generic.List<int>();
					foreach(int key in guestState.Keys)
					{
						if(guestState[key] != MultiplayerSystem.MultiGameState.WAIT_HOST_CONTINUE)
						{
							sendList.Add(key);
						}
					}
					this.SendBeforeSelectionData(sendList);
					if(this.isContinueSuccess)
					{
						if( this.otherUserList.Count > 0)
						{
							SendContinuOKForGUest();
						}
					}
				}
				else
				{
					SendStateAndRetry();
				}
			}
		}
		else
		{
			SendStateAndRetry();
		}
	}

	private void AddReceiveActionFromRetry()
	{
		// Mirrors Init's registration for the current role so handlers work again on the new
		// socket.
		MultiplayerSystem.Socket.addReceiveAction(ReceiveSelectionData);
		MultiplayerSystem.Socket.addReceiveAction(ReceiveNextIDSeed);
		MultiplayerSystem.Socket.addReceiveAction(ReceiveResult);
		MultiplayerSystem.Socket.addReceiveAction(this.ReceiveTimeOut);
		MultiplayerSystem.Socket.addReceiveAction(ReceiveContinue);
		MultiplayerSystem.Socket.addReceiveAction(ReceiveEmotion);
		if(MultiplayerSystem.Instance.CutPieceData)
			MultiplayerSystem.Socket.addReceiveAction(this.ReceiveIndex);
		if(MultiplayerSystem.Instance.DoRetryConnection)
			MultiplayerSystem.Socket.addReceiveAction(ReceiveConnectRetry);
		if(multiHost)
		{
			MultiplayerSystem.Socket.addReceiveAction(ReceiveResultFailure);
			MultiplayerSystem.Socket.addReceiveAction(ReceiveState);
		}
		else
		{
			MultiplayerSystem.Socket.addReceiveAction(this.HostReceiveResultFailure);
			MultiplayerSystem.Socket.addReceiveAction(ReceiveCheckTurn);
			MultiplayerSystem.Socket.addReceiveAction(ReceiveRetire);
		}
	}

	private void ConnectRetryFailure()
	{
		UnityEngine.Debug.Log("connect retry failure...");
	}

	private void SendNextTurnSeedAgain(int _sendUserID)
	{
		// Sends a bare turn confirmation to one user. ReceiveCheckTurn on that user then completes
		// its handoff.
		Message msg = new Message(SendCategory.SEND_ONCE, null, null, this.playerID, SOCKET_INDEX_TYPE.FOR_MULTI);
		msg.socketAddToList(_sendUserID);
		msg.socketAddDataList("i", 1);
		if(MultiplayerSystem.Socket != null && MultiplayerSystem.Socket.IsConnected)
		{
			MultiplayerSystem.Socket.Send(msg);
		}
	}

	private void ReceiveConnectRetry(JSONObject data)
	{
		if(data["R"] == null)
			return;
		int id = data.GetInt("from", 0);
		UnityEngine.Debug.Log("<color=yellow> receive connect retry!!!!!!!!</color>");
		// An object "R" is resent selection data, and a plain "R" is a request for this client's
		// snapshot.
		if(data["R"].IsObject)
		{
			UnityEngine.Debug.Log("retry data received!!! the retry data is object!!!!! it will be contain selection data !!");
			JSONObject tempData = data.GetJSONObject("R");
			int turnCount = tempData.GetInt("T", 0);
			UnityEngine.Debug.Log("my turn count === " + MyTurnCount + " , id : " + id + " -> turn count === " + turnCount);
			// Data for the current turn is replayed through ReceiveSelectionData, but only in a
			// receiving state.
			if(MyTurnCount == turnCount)
			{
				if(this.CanReceiveSelectionData())
				{
					UnityEngine.Debug.Log("set selection data !!! data ==== " + tempData.ToString());
					this.ReceiveSelectionData(tempData);
				}
				else
				{
					UnityEngine.Debug.Log("can not receive data!!");
				}
			}
			else if(multiHost && MyTurnCount - 1 ==  turnCount)
			{
				if(isPlayingPiece() || CanReceiveSelectionData())
				{
					SendNextTurnSeedAgain(id);
				}
			}
		}
		else
		{
			UnityEngine.Debug.Log("retry data received!!! the retry data is not object!");
			SendBeforeSelectionData(id);
		}
	}

	/// <summary>
	/// リソースを開放する
	/// </summary>
	public void ResetGameData()
	{
		// Resets flags and shared state and drops all lists and callbacks. Init must run again
		// before any send or merge path, because the history and scratch lists are now null.
		this.allUserConnectStatus = false;
		this.ownReceived = false;
		this.isHostSuccessContinueFlag = false;
		this.isHostSuccessResultFlag = false;
		
		this.isMyTurn = false;
		this.BeforeisMyTurn = false;
		MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
		MultiplayerSystem.Instance.GameState = MultiplayerSystem.MultiGameState.NONE;
		
		if(this.guestState != null && this.guestState.Count > 0)
		{
			this.guestState.Clear();
		}
		
		if(this.tempSelectionList != null)
		{
			this.tempSelectionList.Clear();
			this.tempSelectionList = null;
		}
		if(this.beforeSelectionList != null)
		{
			this.beforeSelectionList.Clear();
			this.beforeSelectionList = null;
		}
		if(this.StateBeforeID != null)
		{
			this.StateBeforeID = null;
		}

		if(this.m_s != null)
		{
			this.m_s.Clear();
			this.m_s = null;
		}
		if(this.m_px != null)
		{
			this.m_px.Clear();
			this.m_px = null;
		}
		if(this.m_py != null)
		{
			this.m_py.Clear();
			this.m_py = null;
		}
		if(this.m_ppx != null)
		{
			this.m_ppx.Clear();
			this.m_ppx = null;
		}
		if(this.m_ppy != null)
		{
			this.m_ppy.Clear();
			this.m_ppy = null;
		}
		
		this.m_ReadyToStart = null;
		this.MyTurnCount = 0;
		this.gameEnd_callBack = null;
		this.quitBefore_callBack = null;
		
		this.HostContinueSuccess_Callback = null;
		this.HostContinuefailure_Callback = null;
		
		this.HostResultSuccess_Callback = null;
		this.HostResultfailure_Callback = null;
	}

	public string getInfoForErrorReport()
	{
		string strInfo = null;
		try
		{
			// Produces text such as "uids_12:WAIT_TURN,34:NONE,isAlive=True". The host lists guest
			// states, a guest lists presence flags. Any exception, including one from the socket
			// check, is turned into its message text.
			if(multiHost)
			{
				strInfo = "uids_";
				if(this.guestState != null)
				{
					foreach(int gid in guestState.Keys)
					{
						strInfo = strInfo + gid + ":" + guestState[gid] + ",";
					}
				}
			}
			else
			{
				strInfo = "uids_";
				if(this.existUser != null)
				{
					foreach(int gid in existUser.Keys)
					{
						strInfo = strInfo + gid + ":" + existUser[gid] + ",";
					}
				}
			}
			strInfo = strInfo + "isAlive=" + MultiplayerSystem.Socket.isAlive();
		}
		catch(System.Exception e)
		{
			strInfo = "getInfoForErrorReport:" + e.Message;
		}
		return strInfo;
	}


}
