/*
 * Runs the client side of a PvP lobby over a socket: it creates a lobby, enters matchmaking, polls
 * for an opponent, and turns the match reply into dungeon start data before the game starts.
 * Public calls store UI callbacks in fields. Each then builds a Message whose activity key depends
 * on the current PvP type (battle arena or championship), records that key and the socket's local
 * id in arrays indexed by ServerRequestMessageID, and queues it. Replies arrive through receive
 * actions registered on the socket and filtered by AllocateFunction. The flow is create lobby,
 * then EntryPvP while MAIN_STATE is LOBBY, then repeated RequestMatching until a match or a stop.
 * Shared state lives in PvPSystem's static LobbyInfo, PvPInfo and Socket.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PvPLobbySystem
{
	/// <summary>
	/// Indexes m_serverReqMsgIDs and m_serverReqAccsessKeys, so both arrays have one slot per
	/// member (five).
	/// </summary>
	private enum ServerRequestMessageID
	{
		JOIN_LOBBY,
		CREATE_LOBBY,
		ENTRY_GAME,
		CHECK_GAME,
		START_GAME
	}

	private Action m_CreateLobbySuccess_callback;
	/// <summary>
	/// Failure callbacks in this class take a localized title first and a message second.
	/// </summary>
	private Action<string, string> m_CreateLobbyFailure_callback;

	/// <summary>
	/// EntryPvP stores its caller's failure action in both m_MatchingFailure_callback and
	/// m_EntryFailure_callback.
	/// </summary>
	private Action m_MatchingSuccess_callback;
	private Action<string, string> m_MatchingFailure_callback;

	private Action m_JoinLobbySuccess_callback;
	private Action<string,string> m_JoinLobbyFailure_callback;

	private Action m_EntrySuccess_callback;
	private Action<string, string> m_EntryFailure_callback;

	/// <summary>
	/// Invoked at most once: MatchingSuccess runs it before parsing the match data and then nulls
	/// it.
	/// </summary>
	private Action m_LockMacthingScreen;

	/// <summary>
	/// Only RegisterQuitMatchingCallBack sets this and only ResetQuitMatchingCallBack clears it;
	/// ResetLobbyCallBacks leaves it alone.
	/// </summary>
	private Action m_UnLockMatchingScreen;

	/// <summary>
	/// Run only from ResumeFromBackGroundLobby when the app returns with MAIN_STATE at NONE.
	/// </summary>
	private Action m_FinishTryCreateLobby;

	/// <summary>
	/// Set by CheckCanQuit. It runs when a poll reply reports matchingStatus 0 or 2 during a quit
	/// check, or when RequestMatching finds no connected socket.
	/// </summary>
	private Action m_QuitAfterCheck_callback;

	/// <summary>
	/// Receives two actions, retry and give up, when no opponent was found; ResetLobbyCallBacks
	/// does not clear it.
	/// </summary>
	private Action<Action,Action> m_continueMatching;

	/// <summary>
	/// Used only as a fallback in DownloadManagerHasFinished when m_MatchingFailure_callback is
	/// already null.
	/// </summary>
	private Action<string, string> m_MatchingFailBySomeError_CallBack;

	/// <summary>
	/// Socket local id of the last message sent for each request kind. -1 means none yet, and the
	/// _Receive methods check for msgID &gt;= 0 before touching MessageList.
	/// </summary>
	private int[] m_serverReqMsgIDs;

	/// <summary>
	/// Activity key sent for each request kind; AllocateFunction uses it to pick out the matching
	/// reply.
	/// </summary>
	private string[] m_serverReqAccsessKeys;

	public PvPLobbySystem()
	{		
		// Sized from the enum's member count, so adding a member grows both arrays.
		m_serverReqMsgIDs = new int[System.Enum.GetNames(typeof(ServerRequestMessageID)).Length];
		for(int i = 0; i < m_serverReqMsgIDs.Length; ++i)
		{
			m_serverReqMsgIDs[i] = -1;
		}
		m_serverReqAccsessKeys = new string[System.Enum.GetNames(typeof(ServerRequestMessageID)).Length];
	}


	/// <summary>
	/// Null arguments leave the previously registered callbacks in place.
	/// </summary>
	public void RegisterQuitMatchingCallBack(Action<string, string> _failure,Action _unLock)
	{
		if(_failure != null)
			m_MatchingFailBySomeError_CallBack = _failure;
		if(_unLock != null)
			m_UnLockMatchingScreen = _unLock;
	}

	public void ResetQuitMatchingCallBack()
	{
		m_MatchingFailBySomeError_CallBack = null;
		m_UnLockMatchingScreen = null;
	}


	/// <summary>
	/// Like CreateLobby, but the socket number and URL come from the friend lobby, and _CreateLobby
	/// is called directly instead of requesting a socket index.
	/// </summary>
	public void CreateLobbyForFriend(int _DeckNum, PvPInfomation.LobbyInfo.FriendLobbyInfo _lobby, Action _success, Action<string, string> _failure, Action _unlock,int _rentalDeckId = 0)
	{
		m_CreateLobbySuccess_callback = _success;		
		m_CreateLobbyFailure_callback = _failure;
		m_FinishTryCreateLobby = _unlock;

		// Marks a fresh attempt; DownloadManagerHasFinished logs this flag when it finds its
		// callbacks already gone.
		PvPSystem.LobbyInfo.IsCalledResetLobbyCallBacks = false;
		ResetQuitMatchingCallBack();

		PvPSystem.LobbyInfo.SetDeckNum(_DeckNum, _rentalDeckId);
		PvPSystem.LobbyInfo.SetFriendLobby(_lobby);
		// EntryPvP reads this flag to add targetRoomId for arena entries.
		PvPSystem.LobbyInfo.IsCreateLobbyForFriend = true;

		// Later sent as "wsNo" in the create-lobby request.
		PvPSystem.Instance.SocketNum = _lobby.wsNum;

		string url = masterDataManager.Instance.userTemporary.m_sSocketUrl;
		string addUrl = string.Empty;
	
		// Builds a two-digit suffix for the socket URL template. For example, wsNum 7 gives "07"
		// and wsNum 12 gives "12". Zero or negative values give an empty suffix.
		if(_lobby.wsNum > 0 && _lobby.wsNum < 10)
			addUrl += "0"+ _lobby.wsNum.ToString();
		else if(_lobby.wsNum >= 10)
			addUrl += _lobby.wsNum.ToString();
		
		url = UIUtil.Format(url, addUrl);

		// The emptiness test below checks the formatted template alone, before NpAddrController's
		// part is appended.
		PvPSystem.Instance.socketConnectURL = url + (NpAddrController.GetSocketUrl());

		if(!string.IsNullOrEmpty(url))
			_CreateLobby(true);
		else
			_CreateLobby(false);
	}

	/// <summary>
	/// Does nothing, and calls no callback, unless the socket is connected. The entry reply is
	/// handled by ReceiveEntry and then EntrySuccess.
	/// </summary>
	public void EntryPvP(Action _success, Action<string, string> _failure, Action _Lock, Action<Action,Action> _continue)
	{
		Debug.Log("Entry PvP called");
		m_MatchingSuccess_callback = _success;
		m_MatchingFailure_callback = _failure;
		m_EntryFailure_callback = _failure;
		m_LockMacthingScreen = _Lock;
		m_continueMatching = _continue;

		if(PvPSystem.Socket != null && PvPSystem.Socket.IsConnected)
		{			
			// Registered before the message is queued so that the reply cannot arrive unhandled.
			PvPSystem.Socket.addReceiveAction(ReceiveEntry);

			PvPSystem.LobbyInfo.UpdateMatchingTime();
			PvPSystem.LobbyInfo.IsCheckMatchingContinue = false;

			Dictionary<string, object> reqData = new Dictionary<string, object>();
			// LobbyID is the roomId that _ReceiveCreateLobby stored.
			reqData.Add("roomId", PvPSystem.PvPInfo.LobbyID);

			// EntryServerNoResponse is handed to the Message; it turns a missing reply into an
			// entry time-out failure.
			Message message = new Message(SendCategory.VIA_SERVER,null,EntryServerNoResponse, PvPSystem.Instance.UserID, PvPSystem.PvPInfo.CurrentSocketIndexType);
			{			
				if(PvPInfomation.PvPType.BATTLE_ARENA == PvPSystem.PvPInfo.CurrentPvPType)
				{
					if(PvPSystem.LobbyInfo.IsCreateLobbyForFriend)
					{
						reqData.Add("targetRoomId", PvPSystem.LobbyInfo.FrinedLobby.ArenaRoomID);
					}
					if( PvPSystem.Instance.IsExistArenaTutorial() )
					{
						reqData.Add("isTutorial", 1);
					}
					message.socketAddActivityList("110301", reqData);
					// ReceiveEntry looks for this exact key in incoming data.
					m_serverReqAccsessKeys[(int)ServerRequestMessageID.ENTRY_GAME] ="110301";

				}
				else if(PvPInfomation.PvPType.CHAMPIONSHIP == PvPSystem.PvPInfo.CurrentPvPType)
				{
					message.socketAddActivityList("191101", reqData);
					m_serverReqAccsessKeys[(int)ServerRequestMessageID.ENTRY_GAME] ="191101";

				}
				else
				{
					// An unsupported PvP type fails at once and nothing is sent.
					m_EntryFailure_callback(UIManager.LocalizeTitleKey("PVP_MATCHING_ERROR_MESSAGE",null), UIManager.LocalizeKey("PVP_MATCHING_ERROR_MESSAGE",null));
					return;
				}
			}

			// Stored so that _ReceiveEntry can find this message in MessageList and mark it done.
			m_serverReqMsgIDs[(int)ServerRequestMessageID.ENTRY_GAME] = PvPSystem.Socket.getLocalID();
			PvPSystem.Socket.AddMessage(message);
		}		
	}

	/// <summary>
	/// Sends one poll asking whether an opponent has been found; ReceiveMaching handles the reply.
	/// With no connected socket it runs the pending quit callback instead of reporting a failure.
	/// </summary>
	void RequestMatching()
	{
		if(PvPSystem.Socket != null && PvPSystem.Socket.IsConnected)
		{
			Dictionary<string, object> reqData = new Dictionary<string, object>();
			reqData.Add("roomId", PvPSystem.PvPInfo.LobbyID);
			// tryCnt counts polls since the last (re)start. The first poll sends 0, the next 1,
			// and ReStartMatching sets it back to 0.
			reqData.Add("tryCnt", PvPSystem.LobbyInfo.RequestMatchingCount);
			Message message = new Message(SendCategory.VIA_SERVER,null,MatchingServerNoResponse, PvPSystem.Instance.UserID, PvPSystem.PvPInfo.CurrentSocketIndexType);
			{
				if(PvPInfomation.PvPType.BATTLE_ARENA == PvPSystem.PvPInfo.CurrentPvPType)
				{
					if( PvPSystem.Instance.IsExistArenaTutorial() )
					{
						reqData.Add("isTutorial", 1);
					}
					message.socketAddActivityList("110401",reqData);
					m_serverReqAccsessKeys[(int)ServerRequestMessageID.CHECK_GAME] ="110401";
				}
				else if(PvPInfomation.PvPType.CHAMPIONSHIP == PvPSystem.PvPInfo.CurrentPvPType)
				{
					message.socketAddActivityList("191201",reqData);
					m_serverReqAccsessKeys[(int)ServerRequestMessageID.CHECK_GAME] ="191201";
				}
				else
				{
					m_MatchingFailure_callback(UIManager.LocalizeTitleKey("PVP_MATCHING_ERROR_MESSAGE",null), UIManager.LocalizeKey("PVP_MATCHING_ERROR_MESSAGE",null));
					return;
				}
			}
			m_serverReqMsgIDs[(int)ServerRequestMessageID.CHECK_GAME] = PvPSystem.Socket.getLocalID();
			PvPSystem.Socket.AddMessage(message);

			// Incremented only after a poll is actually queued.
			PvPSystem.LobbyInfo.RequestMatchingCount++;
		}
		else
		{
			if(m_QuitAfterCheck_callback != null)
				m_QuitAfterCheck_callback();
		}
	}

	/// <summary>
	/// Sends a leave-room message with no reply handler, so nothing confirms it. Only a null socket
	/// stops the send, not a disconnected one.
	/// </summary>
	public void QuitLobby(bool _BackGround = false)
	{
		if(PvPSystem.Socket != null)
		{
			Dictionary<string, int> reqData = new Dictionary<string, int>();
			// Uses MyLobbyID, the room this client created, rather than LobbyID.
			reqData.Add("roomId",PvPSystem.PvPInfo.MyStatus.MyLobbyID);

			Message message = new Message(SendCategory.VIA_SERVER, null, null, PvPSystem.Instance.UserID, PvPSystem.PvPInfo.CurrentSocketIndexType);
			{
				if(PvPInfomation.PvPType.CHAMPIONSHIP == PvPSystem.PvPInfo.CurrentPvPType)
				{
					message.socketAddActivityList("191005",reqData);
				}
				else
				{
					message.socketAddActivityList("110205",reqData);
				}
			}

			PvPSystem.Socket.Send(message);
		}

		// Background callers pass true so the status survives until the app resumes.
		if(PvPSystem.PvPInfo != null && !_BackGround)
			PvPSystem.PvPInfo.ResetStatus();
	}


	/// <summary>
	/// Decides whether the player may close the matching screen. With no active state, or once
	/// CloseTapCount exceeds 3 (the fifth call if it starts at 0), _quit runs immediately.
	/// Otherwise the first call sends a poll, and the reply decides via m_QuitAfterCheck_callback.
	/// </summary>
	public void CheckCanQuit(Action _quit)
	{
		Debug.Log("check can quit called! the flag status === "+PvPSystem.LobbyInfo.IsCheckingQuit);

		if(PvPSystem.PvPInfo.MyStatus.MAIN_STATE == PvPInfomation.MainState.NONE && _quit != null)
		{
			_quit();
			ResetLobbyCallBacks();
			PvPSystem.LobbyInfo.CloseTapCount++;
			return;
		}
		if(PvPSystem.LobbyInfo.CloseTapCount > 3 && _quit != null)
		{
			_quit();
			ResetLobbyCallBacks();
			PvPSystem.LobbyInfo.CloseTapCount++;
			return;
		}
		// Counted on every call that does not quit at once, including repeated taps while a check
		// is pending.
		PvPSystem.LobbyInfo.CloseTapCount++;

		if(PvPSystem.LobbyInfo != null && !PvPSystem.LobbyInfo.IsCheckingQuit)
		{
			// The flag keeps later taps from sending more polls while one check is outstanding.
			PvPSystem.LobbyInfo.IsCheckingQuit = true;
			m_QuitAfterCheck_callback = _quit;
			RequestMatching();
		}
	}

	/// <summary>
	/// Only stores callbacks and deck choice and asks MultiplayerBridgeCode for a socket index; no
	/// lobby request is sent from this method.
	/// </summary>
	public void CreateLobby(int _DeckNum, Action _success, Action<string, string> _failure, Action _unlock,int _rentalDeckId = 0)
	{
		m_CreateLobbySuccess_callback = _success;
		m_CreateLobbyFailure_callback = _failure;
		m_FinishTryCreateLobby = _unlock;

		PvPSystem.LobbyInfo.IsCalledResetLobbyCallBacks = false;
		ResetQuitMatchingCallBack();

		PvPSystem.LobbyInfo.SetDeckNum(_DeckNum, _rentalDeckId);
		MultiplayerBridgeCode.RequestSocketIndex(PvPSystem.Instance, PvPSystem.PvPInfo.CurrentSocketIndexType, _DeckNum, _rentalDeckId);
	}

	/// <summary>
	/// Sends the create-lobby request, or reports failure when _createFlag is false. A false flag
	/// or an unsupported PvP type calls the failure callback and clears both create callbacks.
	/// </summary>
	public void _CreateLobby(bool _createFlag)
	{
		if(_createFlag == false)
		{
			if(m_CreateLobbyFailure_callback != null)
			{
				m_CreateLobbyFailure_callback(UIManager.LocalizeTitleKey("PVP_CREATE_LOBBY_ERROR_MESSAGE",null), UIManager.LocalizeKey("PVP_CREATE_LOBBY_ERROR_MESSAGE",null));
			}
			m_CreateLobbySuccess_callback = null;
			m_CreateLobbyFailure_callback = null;

			return;
		}

		// Starts a connection if needed, but still continues below whenever a Socket object
		// exists, so the message may be queued before the connection finishes.
		if(PvPSystem.Socket == null 
		   || !PvPSystem.Socket.IsConnected)
			PvPSystem.Instance.StartSocketConnection(m_CreateLobbyFailure_callback);
		
		if(PvPSystem.Socket != null)
		{
			// ReceiveCreateLobby removes itself once a matching reply is handled.
			PvPSystem.Socket.addReceiveAction(ReceiveCreateLobby);

			Dictionary<string, object> reqData = new Dictionary<string, object>();
			// A rental deck takes precedence; only one of "rentalDeckId" or "deckNum" is sent.
			if (0 < PvPSystem.LobbyInfo.RentalDeckId)
			{
				reqData.Add("rentalDeckId", PvPSystem.LobbyInfo.RentalDeckId);	
			}
			else
			{
				reqData.Add("deckNum", PvPSystem.LobbyInfo.DeckNum);
			}

			reqData.Add("wsNo", PvPSystem.Instance.SocketNum);


			Message message = null;
			{
				if(PvPInfomation.PvPType.BATTLE_ARENA == PvPSystem.PvPInfo.CurrentPvPType)
				{
					// The NONE values mean the optional field is left out of the request.
					if(PvPSystem.LobbyInfo.LobbyType != PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.NONE)
					{
						reqData.Add("roomType", (int)PvPSystem.LobbyInfo.LobbyType);
					}
					if(PvPSystem.LobbyInfo.LobbyKeyConf != PvPInfomation.LobbyInfo.ARENA_ROOM_KEY_CONF.NONE)
					{
						reqData.Add("lock", (int)PvPSystem.LobbyInfo.LobbyKeyConf);
					}
					if( PvPSystem.Instance.IsExistArenaTutorial() )
					{
						reqData.Add("isTutorial", 1);
					}

					message = new Message(SendCategory.VIA_SERVER, null, CreateLobbyServerNoResponse, PvPSystem.Instance.UserID, PvPSystem.PvPInfo.CurrentSocketIndexType);
					message.socketAddActivityList("110202", reqData);
					m_serverReqAccsessKeys[(int)ServerRequestMessageID.CREATE_LOBBY] ="110202";
				}
				else if(PvPInfomation.PvPType.CHAMPIONSHIP == PvPSystem.PvPInfo.CurrentPvPType)
				{
					if(PvPSystem.LobbyInfo.LobbyType != PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.NONE)
					{
						reqData.Add("roomType", (int)PvPSystem.LobbyInfo.LobbyType);
					}
					reqData.Add("betNum",PvPSystem.LobbyInfo.BetNum);

					message = new Message(SendCategory.VIA_SERVER, null, CreateLobbyServerNoResponse, PvPSystem.Instance.UserID, PvPSystem.PvPInfo.CurrentSocketIndexType);
					message.socketAddActivityList("191002", reqData);
					m_serverReqAccsessKeys[(int)ServerRequestMessageID.CREATE_LOBBY] ="191002";
				}
				else
				{
					if(m_CreateLobbyFailure_callback != null)
					{
						m_CreateLobbyFailure_callback(UIManager.LocalizeTitleKey("PVP_CREATE_LOBBY_ERROR_MESSAGE",null), UIManager.LocalizeKey("PVP_CREATE_LOBBY_ERROR_MESSAGE",null));
					}
					m_CreateLobbySuccess_callback = null;
					m_CreateLobbyFailure_callback = null;
					return;
				}
			}

			// With a positive recording status, a second activity is added to the same message
			// under a six-digit key ("040411", padded with a leading zero).
			if( RecWrapper.Instance.RecStatus > 0 )
			{
				Dictionary<string,object> reqRecData = new Dictionary<string,object>();
				reqRecData.Add( "playType", 9 );
				reqRecData.Add( "worldStageId", 0 );
				reqRecData.Add( "lobiRecStatus", RecWrapper.Instance.RecStatus );
				message.socketAddActivityList( 40411.ToString("D6"), reqRecData );
			}

			// _ReceiveCreateLobby uses this id to mark the message done.
			m_serverReqMsgIDs[(int)ServerRequestMessageID.CREATE_LOBBY] = PvPSystem.Socket.getLocalID();
			PvPSystem.Socket.AddMessage(message);
		}
	}

	/// <summary>
	/// Clears every per-attempt callback and sets IsCalledResetLobbyCallBacks.
	/// m_UnLockMatchingScreen, m_MatchingFailBySomeError_CallBack and m_continueMatching are kept.
	/// </summary>
	private void ResetLobbyCallBacks()
	{
		Debug.Log("reset pvp lobby callbacks");

		PvPSystem.LobbyInfo.IsCalledResetLobbyCallBacks = true;

		m_CreateLobbySuccess_callback = null;
		m_CreateLobbyFailure_callback = null;

		m_MatchingSuccess_callback = null;
		m_MatchingFailure_callback = null;

		m_JoinLobbySuccess_callback = null;
		m_JoinLobbyFailure_callback = null;

		m_EntrySuccess_callback = null;
		m_EntryFailure_callback = null;

		m_LockMacthingScreen = null;

		m_FinishTryCreateLobby = null;

		m_QuitAfterCheck_callback = null;
	}

	/// <summary>
	/// The two flags keep the continue prompt from opening twice, or opening after a match has
	/// already succeeded.
	/// </summary>
	private void MatchingEnemyNotFound()
	{
		if(!PvPSystem.LobbyInfo.IsCheckMatchingContinue && 
		   !PvPSystem.LobbyInfo.IsMatchingSuccess)
		{
			CheckContinue();
		}
	}

	private void CheckContinue()
	{
		PvPSystem.LobbyInfo.IsCheckMatchingContinue = true;

		// Stops the scheduled poll first so that no request fires while the player is deciding.
		StopMatching();

		m_continueMatching(
			() => {
					ReStartMatching();
				},
			() => { 
				// The match may succeed while the prompt is open; giving up then would cancel a
				// live match.
				if(!PvPSystem.LobbyInfo.IsMatchingSuccess)
					{
						//マッチング終了時に ハンドルするコールバックをリセット・後で再利用可能に！
						ResetLobbyCallBacks();
						// The callbacks are reset before CancelMatching runs.
						PvPSystem.Instance.CancelMatching();
					}
				}
			);
	}
	private void StopMatching()
	{
		PvPSystem.Instance.StopFuncRoutineWait();
	}

	/// <summary>
	/// Runs when the player chooses to retry. It clears the continue flag, the poll count and the
	/// matching timer, then schedules the next poll after MatchingRetrySec seconds.
	/// </summary>
	private void ReStartMatching()
	{
		PvPSystem.LobbyInfo.IsCheckMatchingContinue = false;

		//再抽選をすることにしたので、タイマーをリセットする。
		PvPSystem.LobbyInfo.RequestMatchingCount = 0;
		PvPSystem.LobbyInfo.UpdateMatchingTime();

		PvPSystem.Instance.DoFuncRoutineWait(PvPSystem.LobbyInfo.MatchingRetrySec , RequestMatching);
	}

	/// <summary>
	/// Only the SELECT state does any work here: it counts down the selection time limit.
	/// </summary>
	public void UpdateLobby()
	{
		if(PvPSystem.PvPInfo != null)
		{
			switch(PvPSystem.PvPInfo.MyStatus.MAIN_STATE)
			{
				case PvPInfomation.MainState.LOBBY:
					break;
				case PvPInfomation.MainState.ENTRY:
					break;
				case PvPInfomation.MainState.MATCHING:
					break;
				case PvPInfomation.MainState.SELECT:
					if(!PvPSystem.LobbyInfo.IsSelectionTimeOut)
					{
						// SelectionLimit is an absolute realtimeSinceStartup deadline. For
						// example, a limit of 130 at time 100 leaves 30 seconds, and at 130.5 the
						// count is -0.5, which triggers SelectionTimeOut.
						PvPSystem.LobbyInfo.SelectionCount = PvPSystem.LobbyInfo.SelectionLimit - Time.realtimeSinceStartup;
						if(PvPSystem.LobbyInfo.SelectionCount < 0.0f)
						{
							PvPSystem.LobbyInfo.SelectionTimeOut();
						}
					}
					break;
			}
		}
	}

	/// <summary>
	/// Chooses by the state before backgrounding. Private rooms stay alive and only note when
	/// backgrounding began; public rooms, and NONE, leave the room and cancel.
	/// </summary>
	public void GoToBackGroundLobby()
	{
		switch(PvPSystem.PvPInfo.BeforeMainState)
		{
			case PvPInfomation.MainState.NONE:
			{
				// true keeps PvPInfo status, which ResumeFromBackGroundLobby still reads.
				QuitLobby(true);
				PvPSystem.Instance.CancelMatching();
			}
			break;
			case PvPInfomation.MainState.LOBBY:
			{
				//友達対戦
				if(PvPSystem.LobbyInfo.LobbyType == PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PRIVATE)
				{
					// The time-out controller uses this start time to judge whether the background
					// stay was too long.
					if(PvPSystem.Instance.TimeOutContorller != null)
						PvPSystem.Instance.TimeOutContorller.UpdateBackGroundStartTime(Time.realtimeSinceStartup);
				}
				//公開ロビー
				else
				{
					QuitLobby(true);
					PvPSystem.Instance.CancelMatching();
				}
			}
			break;
			case PvPInfomation.MainState.MATCHING:
			{
				//友達対戦
				if(PvPSystem.LobbyInfo.LobbyType == PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PRIVATE)
				{
					if(PvPSystem.Instance.TimeOutContorller != null)
						PvPSystem.Instance.TimeOutContorller.UpdateBackGroundStartTime(Time.realtimeSinceStartup);
				}
				//公開ロビー
				else
				{
					QuitLobby(true);
					PvPSystem.Instance.CancelMatching();
				}
			}
			break;
			default:
			break;
		}
	}

	/// <summary>
	/// Chooses by the current state on return. Public rooms always fail with a time-out; private
	/// rooms fail only if IsBackGroundDead is set. NONE quits fully.
	/// </summary>
	public void ResumeFromBackGroundLobby()
	{
		PvPSystem.PvPError err = null;
		switch(PvPSystem.PvPInfo.MyStatus.MAIN_STATE)
		{
			case PvPInfomation.MainState.NONE:
			{
				// Called without the background flag, so status is reset this time.
				QuitLobby();
				if(m_FinishTryCreateLobby != null)
					m_FinishTryCreateLobby();
				PvPSystem.Instance.CancelMatching();
			}
			break;
			case PvPInfomation.MainState.LOBBY:
			{
				//友達対戦
				if(PvPSystem.LobbyInfo.LobbyType == PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PRIVATE)
				{
					// A missing time-out controller means no failure is raised for a private room.
					if(PvPSystem.Instance.TimeOutContorller != null 
						&& PvPSystem.PvPInfo.MyStatus.IsBackGroundDead)
					{
						err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_MATCHING_TIME_OUT_ERROR_MESSAGE",null), 
							               UIManager.LocalizeKey("PVP_MATCHING_TIME_OUT_ERROR_MESSAGE",null));
						err.CallBy = "privateRoom_BackGround";
						MatchingFail(err);
					}
				}
				else
				{
					err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_CREATE_LOBBY_TIME_OUT_ERROR_MESSAGE",null), 
						               UIManager.LocalizeKey("PVP_CREATE_LOBBY_TIME_OUT_ERROR_MESSAGE",null));
					err.CallBy = "publicRoom_BackGround";
					CreateLobbyFail(err);
				}
			}
			break;
			case PvPInfomation.MainState.MATCHING:
			{
				//友達対戦
				if(PvPSystem.LobbyInfo.LobbyType == PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PRIVATE)
				{
					//バックグラウンドだと通信が全て停止しているので、メッセージのタイムアウトが起動する原因になる。
					//マッチング中のメッセージの開始時間を更新してあげるようにした
					int msgID = m_serverReqMsgIDs[(int)ServerRequestMessageID.CHECK_GAME];
					// Restarting the pending poll's timer stops the paused period from counting
					// against the message time-out.
					Debug.Log("the message id = "+msgID);
					if(PvPSystem.Socket != null && PvPSystem.Socket.MessageList.ContainsKey(msgID))
					{
						Debug.Log(" === call reset start time === ###  The Old Start Time = "+PvPSystem.Socket.MessageList[msgID].StartTime);
						PvPSystem.Socket.MessageList[msgID].ResetStartTime();
					}


					if(PvPSystem.Instance.TimeOutContorller != null 
						&& PvPSystem.PvPInfo.MyStatus.IsBackGroundDead)
					{
						err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_MATCHING_TIME_OUT_ERROR_MESSAGE",null), 
							               UIManager.LocalizeKey("PVP_MATCHING_TIME_OUT_ERROR_MESSAGE",null));
						err.CallBy = "privateRoom_BackGround";
						MatchingFail(err);
					}
				}
				else
				{
					err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_MATCHING_TIME_OUT_ERROR_MESSAGE",null), 
						               UIManager.LocalizeKey("PVP_MATCHING_TIME_OUT_ERROR_MESSAGE",null));
					err.CallBy = "publicRoom_BackGround";
					MatchingFail(err);
				}
			}
			break;
			default:
			break;
		}
	}
	/// <summary>
	/// Builds a short diagnostic string such as "LOBBY_LobbyID:123,isAlive=True". Any exception
	/// replaces the whole string with its message.
	/// </summary>
	private string getPvPInfoForErrorReport()
	{
		string ret = null;
		try
		{		
			ret = "LOBBY_";
			if(PvPSystem.realPvPInfoInstance != null)
			{
				ret += "LobbyID:" + PvPSystem.realPvPInfoInstance.LobbyID + ",";
			}
			if(PvPSystem.Socket != null)
			{
				ret += "isAlive=" + PvPSystem.Socket.isAlive();
			}
		}
		catch(Exception exp)
		{
			ret = "getPvPInfoForErrorReport:" + exp.Message;
		}
		return ret;
	}

	/// <summary>
	/// Time-out handler for the create request; the list argument is not read.
	/// </summary>
	private void CreateLobbyServerNoResponse( List<int> temp )
	{
		PvPSystem.PvPError err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_CREATE_LOBBY_TIME_OUT_ERROR_MESSAGE",null), 
			               UIManager.LocalizeKey("PVP_CREATE_LOBBY_TIME_OUT_ERROR_MESSAGE",null));
		err.CallBy = "CreateLobbyServerNoResponse";
		CreateLobbyFail(err);
	}
	/// <summary>
	/// Does nothing, not even reporting, when the failure callback is already null. Otherwise it
	/// reports the error, notifies the caller, resets all callbacks and cancels matching, in that
	/// order.
	/// </summary>
	private void CreateLobbyFail(PvPSystem.PvPError _error)
	{
		if(m_CreateLobbyFailure_callback != null)
		{
			_error.SetUserID(PvPSystem.Instance.UserID);
			_error.SetState(PvPInfomation.MainState.LOBBY);
			string report = getPvPInfoForErrorReport();
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.PVP_LOBBY_ERR, "PvP_CreateLobbyFail", _error.CallBy, _error.ErrorTitle, _error.ErrorMessage, report);
			m_CreateLobbyFailure_callback(_error.ErrorTitle, _error.ErrorMessage);
			m_CreateLobbySuccess_callback = null;
			m_CreateLobbyFailure_callback = null;
			ResetLobbyCallBacks();
			PvPSystem.Instance.CancelMatching();
		}
	}
	private void JoinLobbyServerNoResponse( List<int> temp )
	{
	}
	/// <summary>
	/// Unlike the other failure paths, this one only reports and clears the join callbacks; it does
	/// not reset other callbacks or cancel matching.
	/// </summary>
	private void JoinLobbyFail(PvPSystem.PvPError _error)
	{
		if(m_JoinLobbyFailure_callback != null)
		{
			string report = getPvPInfoForErrorReport();
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.PVP_LOBBY_ERR, "PvP_JoinLobbyFail", string.Empty, _error.ErrorTitle, _error.ErrorMessage, report);
			m_JoinLobbyFailure_callback(_error.ErrorTitle, _error.ErrorMessage);
			m_JoinLobbySuccess_callback = null;
			m_JoinLobbyFailure_callback = null;
		}
	}
	private void MatchingServerNoResponse( List<int> temp )
	{
		PvPSystem.PvPError err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_MATCHING_TIME_OUT_ERROR_MESSAGE",null), 
			               UIManager.LocalizeKey("PVP_MATCHING_TIME_OUT_ERROR_MESSAGE",null));
		err.CallBy = "MatchingServerNoResponse";
		MatchingFail(err);
	}
	/// <summary>
	/// Same sequence as CreateLobbyFail, with the state recorded as MATCHING. It is silent once the
	/// matching failure callback is null.
	/// </summary>
	private void MatchingFail(PvPSystem.PvPError _error)
	{
		if(m_MatchingFailure_callback != null)
		{
			_error.SetUserID(PvPSystem.Instance.UserID);
			_error.SetState(PvPInfomation.MainState.MATCHING);
			string report = getPvPInfoForErrorReport();
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.PVP_LOBBY_ERR, "PvP_MatchingFail", _error.CallBy, _error.ErrorTitle, _error.ErrorMessage, report);
			m_MatchingFailure_callback(_error.ErrorTitle, _error.ErrorMessage);
			m_MatchingSuccess_callback = null;
			m_MatchingFailure_callback = null;
			ResetLobbyCallBacks();
			PvPSystem.Instance.CancelMatching();
		}
	}
	private void EntryServerNoResponse( List<int> temp )
	{
		PvPSystem.PvPError err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_ENTRY_TIME_OUT_ERROR_MESSAGE",null), 
			               UIManager.LocalizeKey("PVP_ENTRY_TIME_OUT_ERROR_MESSAGE",null));
		err.CallBy = "EntryServerNoResponse";
		EntryFail(err);
	}
	/// <summary>
	/// Same sequence as CreateLobbyFail, with the state recorded as ENTRY.
	/// </summary>
	private void EntryFail(PvPSystem.PvPError _error)
	{
		if(m_EntryFailure_callback != null)
		{
			_error.SetUserID(PvPSystem.Instance.UserID);
			_error.SetState(PvPInfomation.MainState.ENTRY);
			string report = getPvPInfoForErrorReport();
			UIUtil.reportError(masterDataManager.REPORT_NET_ERROR.PVP_LOBBY_ERR, "PvP_EntryFail", _error.CallBy, _error.ErrorTitle, _error.ErrorMessage, report);
			m_EntryFailure_callback(_error.ErrorTitle, _error.ErrorMessage);
			m_EntrySuccess_callback = null;
			m_EntryFailure_callback = null;
			ResetLobbyCallBacks();
			PvPSystem.Instance.CancelMatching();
		}
	}

	/// <summary>
	/// Every socket message passes through here while it is registered; AllocateFunction drops
	/// messages that carry a different activity key.
	/// </summary>
	private void ReceiveCreateLobby(JSONObject data)
	{
		AllocateFunction(m_serverReqAccsessKeys[(int)ServerRequestMessageID.CREATE_LOBBY], data, _ReceiveCreateLobby, CreateLobbyFail, "PVP_CREATE_LOBBY_ERROR_MESSAGE");
	}
	private void _ReceiveCreateLobby(JSONObject data)
	{
		int msgID = m_serverReqMsgIDs[(int)ServerRequestMessageID.CREATE_LOBBY];
		if(msgID >= 0 &&
		   PvPSystem.Socket != null &&
		   PvPSystem.Socket.MessageList.ContainsKey(msgID))
		{
			// Marks the request message as answered in the socket's message list.
			PvPSystem.Socket.MessageList[msgID].DoSuccess();
		}

		JSONObject resData = data;
		if(PvPSystem.Socket != null)
		{
			// Removed before the status is checked, so success and failure both end listening.
			PvPSystem.Socket.removeReceiveAction(ReceiveCreateLobby);
		}

		if(PvPSystem.Socket != null && 
			resData["status"] != null && 
			resData.GetInt("status",0) == 1)
		{
			// The new room id becomes both the current lobby id and the lobby this client owns,
			// which QuitLobby later uses.
			PvPSystem.PvPInfo.LobbyID = resData.GetInt("roomId",0);
			PvPSystem.PvPInfo.MyStatus.MyLobbyID = PvPSystem.PvPInfo.LobbyID;
			if( PvPSystem.LobbyInfo.LobbyKeyConf == PvPInfomation.LobbyInfo.ARENA_ROOM_KEY_CONF.LOCK )
			{
				// A password is read only for locked rooms; it defaults to 0 if absent.
				PvPSystem.LobbyInfo.LobbyPassWord   = resData.GetInt("pass",0);
			}
			CreateLobbySuccess();
		}
		else if(resData["errorCode"] != null && 
			resData["errorMsg"] != null)
		{
				// A server error shows the server's own message under the local title.
				PvPSystem.PvPError err = new PvPSystem.PvPError(
					UIManager.LocalizeTitleKey("PVP_CREATE_LOBBY_ERROR_MESSAGE",null), 
					   resData.GetString("errorMsg",string.Empty));
				err.CallBy = "ReceiveCreateLobby_A";
				CreateLobbyFail(err);
		}
		else
		{
			PvPSystem.PvPError err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_CREATE_LOBBY_ERROR_MESSAGE",null), 
				UIManager.LocalizeKey("PVP_CREATE_LOBBY_ERROR_MESSAGE",null));
			err.CallBy = "ReceiveCreateLobby_B";
			CreateLobbyFail(err);
		}
	}

	private void ReceiveMaching(JSONObject data)
	{
		AllocateFunction(m_serverReqAccsessKeys[(int)ServerRequestMessageID.CHECK_GAME], data, _ReceiveMaching, MatchingFail, "PVP_MATCHING_ERROR_MESSAGE");
	}
	/// <summary>
	/// Handles a poll reply. matchingStatus 1 means matched, 0 means still searching, and 2 means
	/// no opponent found. Other values, and a status-1 reply without roomUserListDetail, are
	/// ignored.
	/// </summary>
	private void _ReceiveMaching(JSONObject data)
	{
		int msgID = m_serverReqMsgIDs[(int)ServerRequestMessageID.CHECK_GAME];
		if(msgID >= 0 &&
		   PvPSystem.Socket.MessageList.ContainsKey(msgID))
		{
			PvPSystem.Socket.MessageList[msgID].DoSuccess();
		}
		
		JSONObject resData = data;
		if( resData["status"] != null && 
		    resData.GetInt("status",0) == 1 &&
			resData["matchingStatus"] != null)
		{
			if( resData.GetInt("matchingStatus",0) == 1)
			{
				if(resData["roomUserListDetail"] == null)
				{
					Debug.LogWarning( "ステータスが1なのに中にデータないです。山田さんが対応中! \n JsonData = " + data.ToString() );
					return;
				}

				// Listening and scheduled polling stop before the match data is processed.
				PvPSystem.Socket.removeReceiveAction(ReceiveMaching);
				PvPSystem.Instance.StopFuncRoutineWait();
				MatchingSuccess(resData);
			}
			else if(resData.GetInt("matchingStatus",0) == 0)
			{
				// While still searching, only a pending quit check acts; otherwise the scheduled
				// poll continues.
				Debug.LogWarning("マッチング中....  check flag ==== " + PvPSystem.LobbyInfo.IsCheckingQuit);
				if(PvPSystem.LobbyInfo.IsCheckingQuit && 
					m_QuitAfterCheck_callback != null)
				{
					m_QuitAfterCheck_callback();
					ResetLobbyCallBacks();
				}
			}
			else if(resData.GetInt("matchingStatus", 0) == 2)
			{
				// With no quit pending, a not-found result offers the player a retry.
				if(PvPSystem.LobbyInfo.IsCheckingQuit && 
					m_QuitAfterCheck_callback != null)
				{
					m_QuitAfterCheck_callback();
					ResetLobbyCallBacks();
				}
				else
				{
					MatchingEnemyNotFound();
				}
			}
		}
		else if(resData["errorCode"] != null && 
			resData["errorMsg"] != null)
		{
				PvPSystem.PvPError err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_MATCHING_ERROR_MESSAGE",null), 
					   resData.GetString("errorMsg",string.Empty));
				err.CallBy = "ReceiveMaching_A";
				MatchingFail(err);
		}
		else
		{
			PvPSystem.PvPError err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_MATCHING_ERROR_MESSAGE",null), 
				UIManager.LocalizeKey("PVP_MATCHING_ERROR_MESSAGE",null));
			err.CallBy = "ReceiveMaching_B";
			MatchingFail(err);
		}
	}

	private void ReceiveEntry(JSONObject data)
	{
		AllocateFunction(m_serverReqAccsessKeys[(int)ServerRequestMessageID.ENTRY_GAME], data, _ReceiveEntry, EntryFail, "PVP_ENTRY_ERROR_MESSAGE");
	}
	/// <summary>
	/// Any non-success reply fails the entry through EntryFail.
	/// </summary>
	private void _ReceiveEntry(JSONObject data)
	{
		int msgID = m_serverReqMsgIDs[(int)ServerRequestMessageID.ENTRY_GAME];
		if(msgID >= 0 &&
		   PvPSystem.Socket.MessageList.ContainsKey(msgID))
		{
			PvPSystem.Socket.MessageList[msgID].DoSuccess();
		}

		JSONObject resData = data;
		
		if(resData["status"] != null && 
			resData.GetInt("status",0) == 1)
		{
			EntrySuccess();
		}
		else if(resData["errorCode"] != null && 
			resData["errorMsg"] != null)
		{
				PvPSystem.PvPError err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_ENTRY_ERROR_MESSAGE",null), 
					   resData.GetString("errorMsg",string.Empty));
				err.CallBy = "ReceiveEntry_A";
				EntryFail(err);
		}
		else
		{
			PvPSystem.PvPError err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey("PVP_ENTRY_ERROR_MESSAGE",null), 
				UIManager.LocalizeKey("PVP_ENTRY_ERROR_MESSAGE",null));
			err.CallBy = "ReceiveEntry_B";
			EntryFail(err);
		}
	}

	/// <summary>
	/// Sends a reply to _func only when it belongs to the request with _accessKey. A reply with a
	/// nested object under the key passes that inner object; a reply whose top-level activityId
	/// equals the key passes whole. Other messages are ignored.
	/// </summary>
	private void AllocateFunction(string _accessKey, JSONObject _json, Action<JSONObject> _func, Action<PvPSystem.PvPError> _error, string _errorKey)
	{
		switch(PvPSystem.PvPInfo.CurrentPvPType)
		{
			case PvPInfomation.PvPType.BATTLE_ARENA:
			{
				if(_json[_accessKey] != null)
				{
					_func(_json.GetJSONObject(_accessKey));
				}
				else if(_json["activityId"] != null &&
					_json.GetString("activityId",string.Empty) == _accessKey )
				{
					_func(_json);
				}
			}
			break;
			case PvPInfomation.PvPType.CHAMPIONSHIP:
			{
				if(_json[_accessKey] != null)
				{
					_func(_json.GetJSONObject(_accessKey));
				}
				else if( _json["activityId"] != null && 
						 _json.GetString("activityId",string.Empty) == _accessKey )
				{
					_func(_json);
				}
			}
			break;
			default:
			{
				// Any other PvP type is reported through _error with the text for _errorKey.
				PvPSystem.PvPError err = new PvPSystem.PvPError(UIManager.LocalizeTitleKey(_errorKey,null),
				                                UIManager.LocalizeKey(_errorKey,null));
				err.CallBy = "AllocateFunction_" + _accessKey;
				_error(err);
			}
			break;
		}
	}

	private void CreateLobbySuccess()
	{
		if(m_CreateLobbySuccess_callback != null)
		{
			// State becomes LOBBY only while the success callback is set, and EntrySuccess needs
			// LOBBY to proceed.
			PvPSystem.PvPInfo.MyStatus.MAIN_STATE = PvPInfomation.MainState.LOBBY;
			m_CreateLobbySuccess_callback();
			m_CreateLobbySuccess_callback = null;
			m_CreateLobbyFailure_callback = null;
		}
	}

	private void EntrySuccess()
	{
		// Entry replies in any other state are ignored, and ReceiveEntry stays registered.
		if(PvPSystem.PvPInfo.MyStatus.MAIN_STATE == PvPInfomation.MainState.LOBBY)
		{
			//マッチング中に遷移
			PvPSystem.PvPInfo.MyStatus.MAIN_STATE = PvPInfomation.MainState.MATCHING;

			//マッチング時間開始
			PvPSystem.LobbyInfo.UpdateMatchingTime();

			//このメッセージに用はないからリモーブ
			PvPSystem.Socket.removeReceiveAction(ReceiveEntry);
			//次はマッチング中のメッセージ
			PvPSystem.Socket.addReceiveAction(ReceiveMaching);

			//一定時間後に相手が見つかっていないかもしれないのでリクエストを送る
			PvPSystem.Instance.DoFuncRoutineWait(PvPSystem.LobbyInfo.MatchingRetrySec, RequestMatching);
		}
	}

	private void MatchingSuccess(JSONObject _gameData)
	{
		//マッチング中の画面に遷移しない場合はココで画面を消す
		if(m_LockMacthingScreen != null)
		{
			m_LockMacthingScreen();
			m_LockMacthingScreen = null;
		}

		//マッチングが終わったことを報告しておく。
		PvPSystem.LobbyInfo.IsMatchingSuccess = true;
		// Time-outs are turned off on both the socket and the controller during download and
		// setup.
		PvPSystem.Socket.DoNotUseTimeOut();
		PvPSystem.Instance.TimeOutContorller.DoNotUseTimeOut();

		//ぱーせい
		response_PVP_GAME_START _pvpStartData = new response_PVP_GAME_START(_gameData,response_PVP_GAME_START.BATTLE_TYPE.ARENA);		

		DungeonStartData _dungeonData = _pvpStartData.CreateDungeonStartData(response_PVP_GAME_START.BATTLE_TYPE.ARENA);
		WorldQuestData _questData = masterDataManager.Instance.worldQuestData;
		
		if(_pvpStartData.AllUserDeckData != null)
		{
			foreach(int userID in _pvpStartData.AllUserDeckData.Keys)
			{
				// Your own deck goes to DeckMonsters and every other user's deck to
				// EnemyDeckMonsters. With several other users, the last one iterated is kept.
				DungeonDeckMonster[] deckMonster = new DungeonDeckMonster[_pvpStartData.AllUserDeckData[userID].Length];
				for(int i = 0; i < _pvpStartData.AllUserDeckData[userID].Length; ++i)
				{
					deckMonster[i] = _pvpStartData.AllUserDeckData[userID][i].CreateDungeonDeckMonster();
				}
				//ユーザ自身の場合はデッキデータ
				if(userID == PvPSystem.Instance.UserID)
				{
					_dungeonData.DeckMonsters = deckMonster;
				}
				//ユーザーIDを比較して相手の場合は相手デッキデータ
				else
				{
					_dungeonData.EnemyDeckMonsters = deckMonster;
				}
			}
		}

		if(_pvpStartData.AllUserArtifactData != null)
		{
			foreach(int userID in _pvpStartData.AllUserArtifactData.Keys)
			{
				BattleArtifactData[] artifacts = new BattleArtifactData[_pvpStartData.AllUserArtifactData[userID].Length];
				for(int i = 0; i < _pvpStartData.AllUserArtifactData[userID].Length; ++i)
				{
					artifacts[i] = _pvpStartData.AllUserArtifactData[userID][i];
				}
				//ユーザ自身の場合はデッキデータ
				if(userID == PvPSystem.Instance.UserID)
				{
					_dungeonData.DeckArtifacts = artifacts;
				}
				//ユーザーIDを比較して相手の場合は相手デッキデータ
				else
				{
					_dungeonData.EnemyDeckArtifacts = artifacts;
				}
			}
		}

		//あっぷで始まるかどうかチェック
		if(_pvpStartData.FirstTurnLobbyID == PvPSystem.PvPInfo.LobbyID)
		{
			// Whoever owns the first-turn lobby plays top. For example, if FirstTurnLobbyID equals
			// our LobbyID we are PLAY_TOP, and a rival becomes PLAY_BOTTOM in AddOtherUserData.
			PvPSystem.PvPInfo.MyStatus.PlayState = PvPInfomation.PLAY_MODE.PLAY_TOP;
		}
		else
		{
			PvPSystem.PvPInfo.MyStatus.PlayState = PvPInfomation.PLAY_MODE.PLAY_BOTTOM;
		}

		// Must run after PlayState is set, because rivals get the opposite mode.
		AddOtherUserData(_pvpStartData.PvPUserData, PvPSystem.PvPInfo.MyStatus.PlayState);
					         
		_questData.dungeonStartData = _dungeonData;

		UserTemporary _tempData = masterDataManager.Instance.userTemporary;

		_tempData.m_oDictAssetBundleInfo = _pvpStartData.CreateAssetBundleVersionInfoDict();

		// DownloadManagerHasFinished runs with a null dictionary when the download completes.
		DownloadManager.Instance.StartDownload(() => {
				DownloadManagerHasFinished(null);
			}, true, -1);
	}

	/// <summary>
	/// Finishes a match after assets load. With a socket and time-out controller, it starts the
	/// game only if the matching success callback survives. Otherwise it unlocks the screen,
	/// reports failure, resets and cancels.
	/// </summary>
	public void DownloadManagerHasFinished(Dictionary<string , object> dict)
	{
		Debug.Log("Downloadmanager has finished!");

		if(PvPSystem.Socket != null && 
			PvPSystem.Instance.TimeOutContorller != null)
		{
			PvPSystem.PvPGame.Init();
			if(m_MatchingSuccess_callback != null)
			{
				// MAIN_STATE is set to GAME before SendMainState runs.
				PvPSystem.PvPInfo.MyStatus.MAIN_STATE = PvPInfomation.MainState.GAME;
				PvPSystem.Instance.SendMainState(false);
				// Passes a new list built from OtherUserList rather than the list itself.
				PvPSystem.Socket.setCheckUserIDList(new List<int>(PvPSystem.PvPInfo.OtherUserList));
				m_MatchingSuccess_callback();
				PvPSystem.Instance.RequestPayLife();
				
				//コールバックをリセット
				ResetLobbyCallBacks();
			}
		}
		else
		{
			//マッチング中の画面をおとす
			if(m_UnLockMatchingScreen != null)
			{
				// This is the only path where the quit-screen unlock callback is used.
				m_UnLockMatchingScreen();
			}


			//コールバックハンドリング
			if(m_MatchingFailure_callback != null)
			{
				m_MatchingFailure_callback(UIManager.LocalizeTitleKey("PVP_MATCHING_ERROR_MESSAGE",null), 
				                           UIManager.LocalizeKey("PVP_MATCHING_ERROR_MESSAGE",null));
			}
			else
			{
				//ここに来る理由は解明されてないけど、もし死んでいたら、そもそもここに来る意味がないので、諦めてもらう方針！
				m_MatchingFailBySomeError_CallBack(UIManager.LocalizeTitleKey("PVP_MATCHING_ERROR_MESSAGE",null), 
				                           UIManager.LocalizeKey("PVP_MATCHING_ERROR_MESSAGE",null));

				if(PvPSystem.PvPInfo != null)
					Debug.LogError("m_MatchingFailure_callback is null. STATE : " + PvPSystem.PvPInfo.MyStatus.MAIN_STATE + " , called Reset callbacks : " + PvPSystem.LobbyInfo.IsCalledResetLobbyCallBacks);
				else
					Debug.LogError("m_MatchingFailure_callback is null. PvPInfo is null. called Reset callbacks : " + PvPSystem.LobbyInfo.IsCalledResetLobbyCallBacks);
			}
			//コールバックをリセット
			ResetLobbyCallBacks();
			//ぶった切る
			PvPSystem.Instance.CancelMatching();
		}
	}

	/// <summary>
	/// Sorts users from the match reply. A user sharing our lobby id is a party member with our
	/// play mode; anyone else is a rival with the opposite mode. Our own entry only updates
	/// MyStatus profile fields.
	/// </summary>
	private void AddOtherUserData(response_PVP_GAME_USER_DATA[] _userData, PvPInfomation.PLAY_MODE _playState)
	{		
		for(int i = 0; i < _userData.Length; ++i)
		{
			PvPInfomation.UserState _user = _userData[i].CreatePvPUserState();
			
			if(_userData[i].UserID != PvPSystem.Instance.UserID)
			{
				//自軍かどうかチェック
				if(_user.MyLobbyID == PvPSystem.PvPInfo.LobbyID)
				{
					//パーティーの自分じゃない人は自軍にする
					_user.IsParty = true;
					_user.PlayState = _playState;
				}
				else
				{
					//相手はエネミー
					_user.IsRival = true;
					//仲間と相手が違ったら相手のターンに遷移する
					if(_playState == PvPInfomation.PLAY_MODE.PLAY_TOP)
						_user.PlayState = PvPInfomation.PLAY_MODE.PLAY_BOTTOM;
					else
						_user.PlayState = PvPInfomation.PLAY_MODE.PLAY_TOP;
				}
				//辞書にユーザー情報を登録
				if(!PvPSystem.PvPInfo.OtherUsers.ContainsKey(_userData[i].UserID))
				{
					// Each id is added to OtherUsers and ReceiveMsgID only once, with -1 as the
					// initial receive id, so a repeated id does not throw.
					PvPSystem.PvPInfo.OtherUsers.Add(_userData[i].UserID, _user);
					PvPSystem.GameInfo.ReceiveMsgID.Add(_userData[i].UserID, -1);
				}

				// Appended on every pass, unlike the dictionaries above.
				PvPSystem.PvPInfo.OtherUserList.Add(_userData[i].UserID);

				//マッチングした上で他のユーザーとのピンポンを開始する
				if(PvPSystem.Instance.TimeOutContorller != null)
				{
					// Ping-pong starts only when a time-out controller exists.
					PvPSystem.Instance.TimeOutContorller.StartPingPongToOther(_userData[i].UserID);
				}
			}
			else
			{
				PvPSystem.PvPInfo.MyStatus.StraightWinCnt = _user.StraightWinCnt;
				PvPSystem.PvPInfo.MyStatus.UserRank = _user.UserRank;
				PvPSystem.PvPInfo.MyStatus.ArenaClassID = _user.ArenaClassID;
				PvPSystem.PvPInfo.MyStatus.TitleID = _user.TitleID;
				PvPSystem.PvPInfo.MyStatus.frameId = _user.frameId;
				PvPSystem.PvPInfo.MyStatus.WeekWinPoint = _user.WeekWinPoint;
			}
		}
	}

	private void JoinLobbySuccess()
	{
	}
}
