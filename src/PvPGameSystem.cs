/*
 * Runs the local player's side of a turn-based PvP match, with game state shared through
 * PvPSystem.PvPInfo and PvPSystem.GameInfo and exchanged with other users as keyed socket
 * messages. Init must run first: it creates the lists, resets state to LOADING and registers the
 * receive handlers. After FinishLoading, UpdateGame is polled each frame to check other users'
 * status timeouts, start the first turn and throttle piece sends. On its own turn SetHistory sends
 * the selection history from a minimum index onward. On the other user's turn ReceiveSelectionData
 * rebuilds pieceHistory and answers with SendMyIndex. DataReceiveEND, GoNext and IsGoToNext then
 * close the turn and reset the shared turn data.
 */
using System.Collections.Generic;

public class PvPGameSystem
{
	/// <summary>
	/// History rebuilt from the other user's selection messages and returned by GetHistory; it is
	/// null until Init and is cleared each time IsGoToNext returns true.
	/// </summary>
	private List<battleMultiData.MULTI_SELECT_HISTORY> pieceHistory;
	private List<battleMultiData.MULTI_SELECT_HISTORY> beforeSelectionList;

	/// <summary>
	/// Counts sent history messages; it is sent under key "g", which ReceiveSelectionData requires.
	/// Only Init resets it.
	/// </summary>
	private int histCounter = 0;

	/// <summary>
	/// These five parallel buffers are reused by SetHistory: state, piece x/y and positions x/y
	/// scaled by 1000. They are cleared before each fill, so entry i of every list describes the
	/// same history step.
	/// </summary>
	List<int> m_s;
	List<int> m_px;
	List<int> m_py;
	List<int> m_ppx;
	List<int> m_ppy;
	/// <summary>
	/// Set by GoToGame, recomputed by IsGoToNext and cleared by SendRevceiveENDFail; while it is
	/// true, SendReceiveENDSuccess does nothing.
	/// </summary>
	bool m_isGoToNext = false;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		histCounter = 0;
		PvPSystem.GameInfo.resetIndex();
		pieceHistory = new List<battleMultiData.MULTI_SELECT_HISTORY>();
		// Every player starts as LOADING; only FinishLoading moves the local player on to
		// WAIT_OTHER.
		PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.LOADING;
		foreach( int userID in PvPSystem.PvPInfo.OtherUsers.Keys )
		{
			PvPSystem.PvPInfo.OtherUsers[ userID ].GAME_STATE = PvPInfomation.GameState.LOADING;
		}

		m_s = new List<int>();
		m_px = new List<int>();
		m_py = new List<int>();
		m_ppx = new List<int>();
		m_ppy = new List<int>();

		// Each handler returns early unless its own key is present, so all six can receive every
		// message.
		AddReceiveActionToSocketSystem();

		// バックグラウンド時のタイムアウト時間変更
		float bgts;
		float bgmt;
		// Championship has its own background limits; every other type uses the PvP values.
		switch( PvPSystem.PvPInfo.CurrentPvPType )
		{
		case PvPInfomation.PvPType.BATTLE_ARENA:
			bgts = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpGameBackGroundLimitSec;
			bgmt = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpGameBackGroundMarginSec;
			break;
		case PvPInfomation.PvPType.CHAMPIONSHIP:
			bgts = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.ChampionshipGameBackGroundLimitSec;
			bgmt = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.ChampionshipGameBackGroundMarginSec;
			break;
		default:
			bgts = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpGameBackGroundLimitSec;
			bgmt = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpGameBackGroundMarginSec;
			break;
		}
		PvPSystem.Instance.TimeOutContorller.ChangeBackGroundTime( bgts , bgmt );
	}

	private void AddReceiveActionToSocketSystem()
	{
		if ( PvPSystem.Socket != null )
		{
			PvPSystem.Socket.addReceiveAction( ReceiveState );
			PvPSystem.Socket.addReceiveAction( ReceiveDataEND );
			PvPSystem.Socket.addReceiveAction( ReceiveSelectionData );
			PvPSystem.Socket.addReceiveAction( ReceiveIndex );
			PvPSystem.Socket.addReceiveAction( ReceiveRetire );
			PvPSystem.Socket.addReceiveAction( ReceiveGoToNext );
		}
	}

	/// <summary>
	/// プレイ画面へ行く前のロードを終了する
	/// </summary>
	public void FinishLoading()
	{
		PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.WAIT_OTHER;
		if ( PvPSystem.Socket != null )
		{
			// Timeouts are switched on only once loading has finished.
			PvPSystem.Socket.UseTimeOut();
		}

		if ( PvPSystem.Instance.TimeOutContorller != null )
		{
			PvPSystem.Instance.TimeOutContorller.UseTimeOut();
		}
		
		float waitTime = 3f;
		// SendMyState is handed to PvPSystem's wait routine with a 3 second wait; GoToGame later
		// ends it with StopFuncRoutineWait.
		PvPSystem.Instance.DoFuncRoutineWait( waitTime , SendMyState );
	}

	/// <summary>
	/// プレイ画面に行く
	/// </summary>
	private void GoToGame()
	{
		// The top player waits for its own turn first and the bottom player for the other's. If
		// PlayState is neither, GAME_STATE stays WAIT_OTHER and UpdateGame enters that case again
		// on the next update.
		if ( PvPSystem.PvPInfo.MyStatus.PlayState == PvPInfomation.PLAY_MODE.PLAY_TOP )
		{
			PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.MY_TURN_WAIT;
		}
		else if ( PvPSystem.PvPInfo.MyStatus.PlayState == PvPInfomation.PLAY_MODE.PLAY_BOTTOM )
		{
			PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.OTHER_TURN_WAIT;
		}
		
		PvPSystem.Instance.StopFuncRoutineWait();
		m_isGoToNext = true;
	}

	/// <summary>
	/// 自分がピースを開示し終わったことを表す
	/// </summary>
	private void FinishPieceHanding()
	{
		// Called from SetHistory once the last history entry is END.
		PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.MY_TURN_OTHER_WAIT;
		SendMyState();
	}

	/// <summary>
	/// トップ
	/// </summary>
	public void SetTopPlayerID( int _userID , int _myCombo , int _enemyCombo )
	{
		// IDs that match neither the local user nor a known other user change nothing, but the
		// state is still sent.
		if ( PvPSystem.Instance.UserID == _userID )
		{
			PvPSystem.PvPInfo.MyStatus.PlayState = PvPInfomation.PLAY_MODE.PLAY_TOP;
		}
		else if ( PvPSystem.PvPInfo.OtherUsers.ContainsKey ( _userID ) )
		{
			PvPSystem.PvPInfo.OtherUsers[ _userID ].PlayState = PvPInfomation.PLAY_MODE.PLAY_TOP;
		}
		SendMyState();
	}
	
	/// <summary>
	/// 下
	/// </summary>
	public void SetBottomPlayerID( int _userID , int _myCombo , int _enemyCombo )
	{
		if ( PvPSystem.Instance.UserID == _userID )
		{
			PvPSystem.PvPInfo.MyStatus.PlayState = PvPInfomation.PLAY_MODE.PLAY_BOTTOM;
		}
		else if ( PvPSystem.PvPInfo.OtherUsers.ContainsKey ( _userID ) )
		{
			PvPSystem.PvPInfo.OtherUsers[ _userID ].PlayState = PvPInfomation.PLAY_MODE.PLAY_BOTTOM;
		}
		SendMyState();
	}

	public string GetNickName( int _userID )
	{
		// Null-guarded; an unknown id gives an empty string.
		if( PvPSystem.PvPInfo != null && PvPSystem.PvPInfo.OtherUsers != null && PvPSystem.PvPInfo.OtherUsers.ContainsKey ( _userID ) )
			return PvPSystem.PvPInfo.OtherUsers[ _userID ].NickName;
		return string.Empty;
	}

	public void GoNext()
	{
		// Only the two "ended" states are promoted to their FINISH state; any other state is sent
		// unchanged.
		if ( PvPSystem.PvPInfo.MyStatus.GAME_STATE == PvPInfomation.GameState.OTHER_TURN_ME_END )
		{
			PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.OTHER_TURN_FINISH;
		}
		if ( PvPSystem.PvPInfo.MyStatus.GAME_STATE == PvPInfomation.GameState.MY_TURN_OTHER_END )
		{
			PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.MY_TURN_FINISH;
		}
		PvPSystem.GameInfo.IsGoToNext = true;
		SendMyState();

		if ( PvPSystem.Socket != null )
		{
			// Key "u" is what ReceiveGoToNext on the other side checks to set IsGoNext for this
			// user.
			Message newMsg = new Message( SendCategory.SEND_ONCE , null , null , PvPSystem.Instance.UserID , PvPSystem.PvPInfo.CurrentSocketIndexType );
			newMsg.socketAddToList( PvPSystem.PvPInfo.OtherUserList );
			newMsg.socketAddDataList( "u" , ( int )PvPSystem.PvPInfo.MyStatus.GAME_STATE );
			PvPSystem.Socket.AddMessage( newMsg );
		}
	}

	private static class PvPKey
	{
		/// <summary>
		/// "f" is the key ReceiveDataEND looks for, and "u" is the key ReceiveGoToNext looks for.
		/// </summary>
		public const string FINISH_RECEIVE = "f";
		public const string FINISH_TURN = "u";
	}

	/// <summary>
	/// データ各手が終わった時
	/// </summary>
	public void DataReceiveEND()
	{
		PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.OTHER_TURN_ME_WAIT;

		if ( PvPSystem.Socket != null )
		{
			// Goes only to the user who is playing, with success and failure callbacks that finish
			// or cancel the local end-of-receive step.
			Message newMsg = new Message( SendCategory.FROM_SENDER , SendReceiveENDSuccess , SendRevceiveENDFail , PvPSystem.Instance.UserID , PvPSystem.PvPInfo.CurrentSocketIndexType );
			newMsg.socketAddToList( PvPSystem.GameInfo.PlayingUserID );
			newMsg.socketAddDataList( PvPKey.FINISH_RECEIVE , 1 );
			PvPSystem.Socket.AddMessage( newMsg );
		}
	}

	private void SendReceiveENDSuccess()
	{
		// Acts only if the turn has not already moved on and the state is still the one
		// DataReceiveEND set, so a late success callback cannot overwrite a newer state.
		if ( !m_isGoToNext && PvPSystem.PvPInfo.MyStatus.GAME_STATE == PvPInfomation.GameState.OTHER_TURN_ME_WAIT )
		{
			PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.OTHER_TURN_ME_END;
			SendMyState();
			PvPSystem.GameInfo.IsReceiveEnd = true;
		}
	}

	public void ChangePlayerTurn( int _userID , int _playeMode )
	{
		// If the new mode equals the local PlayState it is my turn, otherwise the other's. For
		// example, a BOTTOM player receiving PLAY_TOP goes to OTHER_TURN_WAIT. An unmatched mode
		// leaves the state as it was, but it is still sent.
		PvPInfomation.PLAY_MODE mode = ( PvPInfomation.PLAY_MODE )_playeMode;
		if ( PvPSystem.PvPInfo.MyStatus.PlayState == PvPInfomation.PLAY_MODE.PLAY_TOP )
		{
			if ( mode == PvPInfomation.PLAY_MODE.PLAY_TOP )
			{
				PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.MY_TURN_WAIT;
			}
			else if ( mode == PvPInfomation.PLAY_MODE.PLAY_BOTTOM )
			{
				PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.OTHER_TURN_WAIT;
			}
		}
		else if ( PvPSystem.PvPInfo.MyStatus.PlayState == PvPInfomation.PLAY_MODE.PLAY_BOTTOM )
		{
			if ( mode == PvPInfomation.PLAY_MODE.PLAY_TOP )
			{
				PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.OTHER_TURN_WAIT;
			}
			else if ( mode == PvPInfomation.PLAY_MODE.PLAY_BOTTOM )
			{
				PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.MY_TURN_WAIT;
			}
		}
		
		SendMyState();
	}

	private void SendRevceiveENDFail( List<int> temp )
	{
		m_isGoToNext = false;
	}

	public bool IsGoToNext()
	{
		// Non-short-circuit AND: the turn advances only when both the local flag and the other
		// user's flag are set.
		m_isGoToNext = PvPSystem.GameInfo.IsGoToNext & PvPSystem.GameInfo.IsOtherGoNext;
		
		bool ret = m_isGoToNext;
		if ( ret )
		{
			PvPSystem.GameInfo.resetIndex();
			PvPSystem.GameInfo.ResetReceiveState();
			// Drops the index message that SendMyIndex queues with the same argument 1.
			PvPSystem.Socket.DeleteMessage( 1 );
			// Clearing the history here makes the next turn start rebuilding from index 0.
			pieceHistory.Clear();
			m_isGoToNext = false;
		}
		
		return ret;
	}

	private void ChangeSendIndexFlag()
	{
		// Registered as the finish callback in SendMyIndex; until it runs, ReceiveSelectionData
		// does not queue another index.
		PvPSystem.GameInfo.IsFinishSendIndex = true;
	}

	/// <summary>
	/// 相手に自身のインデックスを送る
	/// </summary>
	public void SendMyIndex()
	{
		if ( PvPSystem.Socket != null )
		{
			Message newMsg = new Message( SendCategory.SEND_ONCE , null , null , PvPSystem.Instance.UserID , PvPSystem.PvPInfo.CurrentSocketIndexType );
			// "D" marks this as an index message for ReceiveIndex, and "I" carries the index.
			newMsg.socketAddDataList( "I" , PvPSystem.PvPInfo.MyStatus.MyIndex );
			newMsg.socketAddDataList( "D" , 0 );
			newMsg.SetFinishedCallBack( ChangeSendIndexFlag );
			// 実行中のユーザーへ送る
			newMsg.socketAddToList( PvPSystem.GameInfo.PlayingUserID );
			
			PvPSystem.GameInfo.IsFinishSendIndex = false;
			PvPSystem.Socket.AddMessageWithNoUpdate( newMsg , 1 );
		}
	}

	/// <summary>
	/// 相手に送るハンドリング情報
	/// </summary>
	/// <param name="hist">操作履歴</param>
	public void SetHistory( List<battleMultiData.MULTI_SELECT_HISTORY> hist )
	{
		// プレイヤーが自分のターンになったことを送信
		if ( PvPSystem.PvPInfo.MyStatus.GAME_STATE != PvPInfomation.GameState.MY_TURN_PLAYING )
		{
			SendMyState();
		}

		PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.MY_TURN_PLAYING;

		PvPSystem.GameInfo.PlayingUserID = PvPSystem.Instance.UserID;

		// Reads the last entry only when the history is not empty.
		if ( hist.Count > 0 && hist[ hist.Count - 1 ].state == battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_END )
		{
			// A final END entry forces a send even if the send interval has not elapsed.
			PvPSystem.GameInfo.CanSendPieceData = true;
		}

		if ( !PvPSystem.GameInfo.CanSendPieceData )
			return;	// まだ、送信まで時間がある場合はこの処理をしない

		Message newMsg = new Message( SendCategory.SEND_ONCE , null , null , PvPSystem.Instance.UserID , PvPSystem.PvPInfo.CurrentSocketIndexType );
		newMsg.socketAddToList( PvPSystem.PvPInfo.OtherUserList );
		m_s.Clear();
		m_px.Clear();
		m_py.Clear();
		m_ppx.Clear();
		m_ppy.Clear();
		if ( hist.Count == 0 )
		{
			PvPSystem.PvPInfo.MyStatus.UpdateMyIndex( 0 );
		}
		else
		{
			// MyIndex is the last history position, e.g. 5 entries give 4; an empty history gives
			// 0.
			PvPSystem.PvPInfo.MyStatus.UpdateMyIndex( hist.Count - 1 );
		}

		bool isSetHistory = true;

		// GameInfo.GetMinIndex gives the first index to send, and entries from it to the end of
		// hist are sent.
		int minIndex = PvPSystem.GameInfo.GetMinIndex();
		// If MyIndex equals minIndex, only the last entry is sent. For example, with 6 entries and
		// minIndex 3, entries 3 to 5 go out. When minIndex is at or past the end, nothing is sent
		// and histCounter is unchanged.
		if ( PvPSystem.PvPInfo.MyStatus.MyIndex == minIndex )
		{
			if ( hist.Count > 0 )
			{
				m_s.Add( ( int )hist[ hist.Count - 1 ].state );
				m_px.Add( hist[ hist.Count - 1 ].pieceX );
				m_py.Add( hist[ hist.Count - 1 ].pieceY );
				// Positions are scaled by 1000 and truncated, e.g. 1.2345 becomes 1234, which the
				// receiver turns back into 1.234.
				m_ppx.Add( ( int )( hist[ hist.Count - 1 ].piecePositionX * 1000f ) );
				m_ppy.Add( ( int )( hist[ hist.Count - 1 ].piecePositionY * 1000f ) );
			}
			else
			{
				isSetHistory = false;
			}
		}
		else if ( minIndex < hist.Count && hist.Count > 0 )
		{
			for ( int i = minIndex ; i < hist.Count ; ++i )
			{
				m_s.Add( ( int )hist[ i ].state );
				m_px.Add( hist[ i ].pieceX );
				m_py.Add( hist[ i ].pieceY );
				m_ppx.Add( ( int )( hist[ i ].piecePositionX * 1000f ) );
				m_ppy.Add( ( int )( hist[ i ].piecePositionY * 1000f ) );
			}
		}
		else
		{
			isSetHistory = false;
		}

		if ( isSetHistory )
		{
			newMsg.socketAddDataList( "I" , PvPSystem.PvPInfo.MyStatus.MyIndex );
			newMsg.socketAddDataList( "G" , minIndex );
			newMsg.socketAddDataList( "g" , histCounter );
			newMsg.socketAddDataList( "s" , m_s );
			newMsg.socketAddDataList( "x" , m_px );
			newMsg.socketAddDataList( "y" , m_py );
			newMsg.socketAddDataList( "X" , m_ppx );
			newMsg.socketAddDataList( "Y" , m_ppy );
			// The serialization format follows MultiplayerSystem's useMessagePack setting.
			if( MultiplayerSystem.Instance.useMessagePack ) {
				PvPSystem.Socket.AddMessage( newMsg.GetByte() );
			} else {
				PvPSystem.Socket.AddMessage( newMsg.GetString() );
			}
			histCounter ++;
		}

		if ( hist.Count > 0 && hist[ hist.Count - 1 ].state == battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_END )
		{
			FinishPieceHanding();
		}

		// The throttle restarts after each pass that got past the send gate; UpdateGame sets
		// CanSendPieceData again after PIECE_SEND_TIME.
		PvPSystem.GameInfo.CanSendPieceData = false;
		PvPSystem.GameInfo.SendIntervalCount = 0f;
	}

	/// <summary>
	/// プレイヤーの状態を送る
	/// </summary>
	private void SendMyState()
	{
		if ( PvPSystem.Socket != null )
		{
			Message newMsg = new Message( SendCategory.SEND_ONCE , null , null , PvPSystem.Instance.UserID , PvPSystem.PvPInfo.CurrentSocketIndexType );
			newMsg.socketAddToList( PvPSystem.PvPInfo.OtherUserList );
			// Key "m" is read by ReceiveState on the other side as this user's GAME_STATE.
			newMsg.socketAddDataList( "m" , ( int )PvPSystem.PvPInfo.MyStatus.GAME_STATE );
			PvPSystem.Socket.Send( newMsg );
		}
	}

	/// <summary>
	/// 操作履歴を返す
	/// </summary>
	/// <returns>The history.</returns>
	public List<battleMultiData.MULTI_SELECT_HISTORY> GetHistory()
	{
		return pieceHistory;
	}

	/// <summary>
	/// 相手はリタイアしたことを伝える
	/// </summary>
	public void SendRetireToOther()
	{
		if ( PvPSystem.Socket != null )
		{
			Message newMsg = new Message( SendCategory.SEND_ONCE , null , null , PvPSystem.Instance.UserID , PvPSystem.PvPInfo.CurrentSocketIndexType );
			newMsg.socketAddToList( PvPSystem.PvPInfo.OtherUserList );
			// Key "o" makes ReceiveRetire on the other side raise a retire error for this user.
			newMsg.socketAddDataList( "o" , 1 );
			PvPSystem.Socket.Send( newMsg );
		}
	}

	private void CheckStatus()
	{
		// 他の通信切断エラーが起こっている場合は処理をスキップ
		if ( PvPSystem.Instance.TimeOutContorller != null && !PvPSystem.Instance.TimeOutContorller.IsCalledTimeOut )
		{
			// A user times out when the real-time gap since its StatusTime exceeds
			// StatusTimeOutSec. For example, StatusTime 100, now 112 and a limit of 10 trigger
			// CallTimeOut.
			float t = UnityEngine.Time.realtimeSinceStartup;
			foreach( int otherID in PvPSystem.PvPInfo.OtherUsers.Keys )
			{
				if ( !PvPSystem.Instance.TimeOutContorller.IsCalledTimeOut && t - PvPSystem.PvPInfo.OtherUsers[ otherID ].StatusTime > PvPSystem.PvPInfo.Game.StatusTimeOutSec )
				{
					PvPSystem.PvPError error;
					error = new PvPSystem.PvPError( PvPSystem.PvPInfo.MyStatus.MAIN_STATE , otherID );
					error.CallBy = "CheckStatus_Other_" + otherID + "_TimeOut";
					PvPSystem.Instance.TimeOutContorller.CallTimeOut( error );
				}
			}
		}	
	}

	/// <summary>
	/// バトル中の更新
	/// </summary>
	public void UpdateGame()
	{
		CheckStatus();

		// Only WAIT_OTHER and MY_TURN_PLAYING need work on each update.
		switch( PvPSystem.PvPInfo.MyStatus.GAME_STATE )
		{
		case PvPInfomation.GameState.WAIT_OTHER:
			if ( PvPSystem.GameInfo.IsAllUserFinishLoading )
			{
				GoToGame();
			}
			break;
		case PvPInfomation.GameState.MY_TURN_PLAYING:
			// 前回との送信から、一定の時間がたったらデータを送信可
			if ( !PvPSystem.GameInfo.CanSendPieceData )
			{
				// The interval grows only while sending is blocked.
				PvPSystem.GameInfo.SendIntervalCount += UnityEngine.Time.deltaTime;
			}
			if ( PvPSystem.GameInfo.SendIntervalCount > PvPSystem.GameInfo.PIECE_SEND_TIME )
			{
				PvPSystem.GameInfo.CanSendPieceData = true;
				PvPSystem.GameInfo.SendIntervalCount = 0f;
			}
			break;
		}
	}
	
	/// <summary>
	/// Recieves the END event.
	/// </summary>
	/// <param name="data">Data.</param>
	private void ReceiveDataEND( JSONObject data )
	{
		if( data[ "f" ] == null )
			return;

		int msgID 	= data.GetInt( "id" , 0 );
		int from 	= data.GetInt( "from" , 0 );

		// Duplicates are dropped per sender by message id, and only senders already in
		// ReceiveMsgID are handled. For example, a stored id of 3 ignores a repeated id 3, while
		// id 4 is stored and marks the sender as receive-ended.
		if ( PvPSystem.GameInfo.ReceiveMsgID != null && PvPSystem.GameInfo.ReceiveMsgID.ContainsKey( from ) )
		{
			// 既に受け取っている場合は処理をスキップ
			if ( PvPSystem.GameInfo.ReceiveMsgID[ from ] == msgID )
				return ;

			PvPSystem.GameInfo.ReceiveMsgID[ from ] = msgID;
			PvPSystem.PvPInfo.OtherUsers[ from ].IsReceiveEnd = true;
		}
	}

	/// <summary>
	/// Recieves the go to next.
	/// </summary>
	/// <param name="data">Data.</param>
	private void ReceiveGoToNext( JSONObject data )
	{
		if( data[ "u" ] == null )
			return;

		int from = data.GetInt( "from" , 0 );
		if ( PvPSystem.PvPInfo.OtherUsers.ContainsKey( from ) )
		{
			PvPSystem.PvPInfo.OtherUsers[ from ].IsGoNext = true;
		}
	}

	/// <summary>
	/// Recieves the retire.
	/// </summary>
	/// <param name="data">Data.</param>
	private void ReceiveRetire( JSONObject data )
	{
		if( data[ "o" ] == null )
			return;
		int from = data.GetInt( "from" , 0 );
		if ( !PvPSystem.PvPInfo.OtherUsers.ContainsKey( from ) )
			return;
		
		PvPSystem.PvPError error;
		// The retire goes through the timeout controller with the retiring user's MAIN_STATE and
		// IsRetire set.
		error = new PvPSystem.PvPError( PvPSystem.PvPInfo.OtherUsers[ from ].MAIN_STATE , from );
		error.CallBy = "ReceiveRetire";
		error.IsRetire = true;
		PvPSystem.Instance.TimeOutContorller.CallTimeOut( error );
	}

	/// <summary>
	/// Recieves the state.
	/// </summary>
	/// <param name="data">Data.</param>
	private void ReceiveState( JSONObject data )
	{
		if( data[ "m" ] == null )
			return;
		int from = data.GetInt( "from" , 0 );
		if ( PvPSystem.PvPInfo.OtherUsers.ContainsKey( from ) )
		{
			// The received int is cast straight to GameState.
			PvPSystem.PvPInfo.OtherUsers[ from ].GAME_STATE = ( PvPInfomation.GameState )data.GetInt( "m" , 0 );
		}
	}

	/// <summary>
	/// Recieves the index.
	/// </summary>
	/// <param name="data">Data.</param>
	private void ReceiveIndex( JSONObject data )
	{
		if( data[ "D" ] == null )
			return;

		int from = data.GetInt( "from" , 0 );
		// Index updates are taken only while the local player is playing its turn.
		if ( PvPSystem.PvPInfo.MyStatus.GAME_STATE == PvPInfomation.GameState.MY_TURN_PLAYING && PvPSystem.PvPInfo.OtherUsers != null && PvPSystem.PvPInfo.OtherUsers.ContainsKey( from ) )
		{
			PvPSystem.PvPInfo.OtherUsers[ from ].UpdateMyIndex( data.GetInt( "I" , 0 ) );
		}
	}

	private void ReceiveSelectionData( JSONObject data )
	{
		if ( data == null )
			return;

		if( data[ "g" ] == null )
			return;

		// The first selection message of the other user's turn switches state and reports it once.
		if ( PvPSystem.PvPInfo.MyStatus.GAME_STATE != PvPInfomation.GameState.OTHER_TURN_PLAYING )
		{
			PvPSystem.PvPInfo.MyStatus.GAME_STATE = PvPInfomation.GameState.OTHER_TURN_PLAYING;
			SendMyState();
		}

		int[] s = data.GetIntArray( "s" );
		int[] px = data.GetIntArray( "x" );
		int[] py = data.GetIntArray( "y" );
		int[] ppx = data.GetIntArray( "X" );
		int[] ppy = data.GetIntArray( "Y" );
		// A message with missing or unequal-length arrays is dropped, after the state change
		// above.
		if ( s == null || px == null || py == null || ppx == null || ppy == null )
			return;
		if ( px.Length != s.Length || py.Length != s.Length || ppx.Length != s.Length || ppy.Length != s.Length )
			return;
		int history1 = data.GetInt( "I" , 0 );
		int minIndex = data.GetInt( "G" , 0 );
		int from = data.GetInt( "from" , 0 );

		if ( PvPSystem.PvPInfo.OtherUsers.ContainsKey( from ) )
		{
			PvPSystem.PvPInfo.OtherUsers[ from ].UpdateMyIndex( history1 );
			// Setting the sender as the playing user directs later SendMyIndex and DataReceiveEND
			// messages to it.
			PvPSystem.GameInfo.PlayingUserID = from;
		}

		// Position in the received arrays that matches the local last entry. For example, MyIndex
		// 4 with minIndex 2 starts at array slot 2. A negative result means the batch starts past
		// the local history, so it is dropped.
		int fromIndex = PvPSystem.PvPInfo.MyStatus.MyIndex - minIndex;
		if ( fromIndex < 0 )
			return;

		// At the same index, the last entry is only replaced with the newest received entry.
		if ( PvPSystem.PvPInfo.MyStatus.MyIndex == history1 && s.Length > 0 )
		{
			// 自分の選択履歴と送られてきたIndexが同じ場合は最後の履歴を曲げるだけ
			battleMultiData.MULTI_SELECT_HISTORY hist;
			hist = new battleMultiData.MULTI_SELECT_HISTORY();
			int arrayLast = s.Length - 1;
			hist.state 	= ( battleMultiData.MULTI_ACTION_STATE )s[ arrayLast ];
			hist.pieceX = px[ arrayLast ];
			hist.pieceY = py[ arrayLast ];
			hist.piecePositionX = ppx[ arrayLast ] / 1000f;
			hist.piecePositionY = ppy[ arrayLast ] / 1000f;
			if ( pieceHistory.Count > 0 )
			{
				pieceHistory[ pieceHistory.Count - 1 ] = hist;
			}
			else
			{
				pieceHistory.Add( hist );
			}
		}
		else if ( PvPSystem.PvPInfo.MyStatus.MyIndex < history1 )
		{
			// 自分の選択履歴より相手の値が進んでいないとおかしい
			// 今回送られてきた履歴を追加
			if ( pieceHistory.Count > 0 )
			{
				pieceHistory.RemoveAt( pieceHistory.Count - 1 );
			}
			List<battleMultiData.MULTI_SELECT_HISTORY> _hist = new List<battleMultiData.MULTI_SELECT_HISTORY>();
			for ( int i = fromIndex ; i < s.Length ; ++i )
			{
				battleMultiData.MULTI_SELECT_HISTORY hist;
				hist = new battleMultiData.MULTI_SELECT_HISTORY();
				hist.state 	= ( battleMultiData.MULTI_ACTION_STATE )s[ i ];
				hist.pieceX = px[ i ];
				hist.pieceY = py[ i ];
				hist.piecePositionX = ppx[ i ] / 1000f;
				hist.piecePositionY = ppy[ i ] / 1000f;
				
				_hist.Add( hist );
			}
			pieceHistory.AddRange( _hist );

		}
		// MyIndex is re-derived from the rebuilt history length.
		if ( pieceHistory.Count == 0 )
		{
			PvPSystem.PvPInfo.MyStatus.UpdateMyIndex( 0 );
		}
		else
		{
			PvPSystem.PvPInfo.MyStatus.UpdateMyIndex( pieceHistory.Count - 1 );
		}

		// 送信済みではない場合、送信する
		if ( PvPSystem.GameInfo.IsFinishSendIndex )
		{
			// Sends only if the previous index message has finished.
			SendMyIndex();
		}
	}
}
