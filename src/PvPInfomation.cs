/*
 * Holds one PvP match's state: a UserState for the local player (Me), UserState entries keyed by
 * int for opponents, a GameInfo with turn-sync flags and timings, and a LobbyInfo with room
 * settings and matching timers. InitializeData builds all of these fresh and stores the PvP type
 * first, because the GameInfo and LobbyInfo constructors read CurrentPvPType to pick timings from
 * masterDataManager socket time data. Both nested objects keep a reference back to this instance
 * and read or reset opponent states through it. A log of network liveness around each background
 * trip, together with GoToBackGroundNum, feeds the background checks. ResetInfomation nulls
 * everything, so InitializeData must run again before reuse.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 【PvP用】対戦相手情報保持用
/// </summary>
public partial class PvPInfomation
{
	public const int MAX_DECK_MONSTER_NUM = 4;

	/// <summary>
	/// League tier of a player; NONE is what a new UserState holds until it is assigned.
	/// </summary>
	public enum LeagueLevelType
	{
		NONE = 0,
		ROOKIE = 1,  //レギュラーリーグ
		VETERAN = 2, //ビッグリーグ
	}

	/// <summary>
	/// CurrentRoundType keeps a value from this enum only while the PvP type is CHAMPIONSHIP;
	/// otherwise QUALIFYING is stored.
	/// </summary>
	public enum RoundType
	{
		QUALIFYING = 0,
		SEMIFINALS = 1,
		FINAL      = 2,
		NONE,
		TYPE_0,
	}

    /// <summary>
    /// Screen-level phase, stored per user in UserState.MAIN_STATE; ResetStatus puts it back to
    /// NONE for Me and every opponent.
    /// </summary>
    public enum MainState
    {
        NONE,
        LOBBY, //ロビー作成,検索
        ENTRY,//入室
        MATCHING, //対戦受付中
        SELECT, //対戦メンバー, ステージ選択
        GAME,   //対戦中
        BACKGROUND, //バックグラウンド中
    }

    /// <summary>
    /// Turn-level phase per user. AllUserFinishLoading treats an opponent as loaded only in
    /// WAIT_OTHER, and each change of value restamps UserState.StatusTime.
    /// </summary>
    public enum GameState
    {
        NONE,
        LOADING, //敵ユーザー情報受信
        WAIT_OTHER, //準備待ち受信
        BATTLE_TITLE, //タイトル表示
        MY_TURN_WAIT, //自分ターン開始前
        MY_TURN_PLAYING, //自分ターン中
        MY_TURN_END, //自分ターン終了
        MY_TURN_OTHER_WAIT, //相手の処理待ち　（自分のターン 戦闘中）
        MY_TURN_OTHER_END, //自分ターン相手処理完了待ち
        MY_TURN_FINISH, //自分ターン終了時の同期完了(ターン交代準備完了)
        OTHER_TURN_WAIT, //相手ターン開始前
        OTHER_TURN_PLAYING, //相手ターン中
        OTHER_TURN_END,//相手ターン終了
        OTHER_TURN_ME_WAIT,//相手ターン時：自分待ち
        OTHER_TURN_ME_END,//相手ターン時：自分終了
        OTHER_TURN_FINISH, //相手ターン時：終了
    }


    //ロビーステータス
    public enum LobbyState
    {
        NONE,
        REQUEST_CREATE_LOBBY,
        CREATE_LOBBY_SUCCESS,
        REQUEST_ENTRY,
        ENTRY_SUCCESS,
        REQUEST_MATCHING,
        MATCHING_SUCCESS,//同型OK
        SELECT_PARTY,//ステージ選択
        BATTLE_READY,
        FINISH_LOBBY,
     }
    /// <summary>
    /// Stored per user in PlayState; NONE (-1) is the value before any mode is chosen.
    /// </summary>
    public enum PLAY_MODE
    {
        NONE = -1,
        PLAY_TOP = 0,
        PLAY_BOTTOM = 1,
    }

    /// <summary>
    /// ロビー入室方法
    /// </summary>
    public enum JOIN_TYPE
    {
        //はじめは何もしない
        NONE,
        //合言葉で入室
        PRIVATE_JOIN,
        //合言葉で部屋つくる
        PRIVATE_CREATE_ROOM,
        //ランダムで部屋作る
        RANDOM_CREATE_ROOM,
    }
    /// <summary>
    /// Chooses the socket index and which block of master socket time data (PvP or Championship)
    /// supplies the timings; NONE falls back to the PvP block for game and lobby timings.
    /// </summary>
    public enum PvPType
    {
        NONE,
        BATTLE_ARENA,
        CHAMPIONSHIP,
    }

    /// <summary>
    /// State for one participant, used for Me and for each opponent entry in otherUsers. Most
    /// members are plain get/set; userID and MyIndex change only through SetPlayerID and
    /// UpdateMyIndex, and StatusTime only when GAME_STATE takes a new value.
    /// </summary>
    public class UserState
    {
        private bool m_isConnect = false;
        private int m_userID = 0;
        public int frameId = 0;

        private int m_ArenaClassID = 0;

        private int m_DeckNum = -1;
        private int m_MyIndex = 0;
        private bool m_isReceiveEnd = false;
        private bool m_isGoNext = false;

        private bool m_isParty = false;
        private bool m_isRival = false;
        private MainState m_MainState = MainState.NONE;
        private float m_StatusTime = 0.0f;
        private LeagueLevelType m_LeagueLevelType = LeagueLevelType.NONE;
        private GameState m_gameState = GameState.NONE;
        private PLAY_MODE m_playState = PLAY_MODE.NONE;
		private bool m_isBackGroundDead = false;

		private int m_WeeklyWinPoint = 0;

		private int m_titleID = 0;
		private bool m_isNPC = false;

		private string m_NickName = string.Empty;
		private bool m_isDummyUser = false;

		private int m_StraightWinCnt = -1;
		private int m_UserRank = -1;
		//NPCのAIステータス
		private int m_NpcAIType = 1; //AIタイプ
		private int m_NpcAILevel = 0; //総合評価
		private int m_NpcAISkillPriorityIndex = 0; //スキル優先度インデックス
        private int m_MyLobbyID = -1;

		// ////////////////////////////////////////
		//公開用プロパティ
		public int userID
		{
			get { return m_userID; }
		}

		//========================================
		//デッキ番号（default:0）
		public int DeckNum
		{
			get { return m_DeckNum; }
			set { m_DeckNum = value; }
		}
		//========================================
		//ニックネーム
		public string NickName
		{
			get { return m_NickName; }
			set { m_NickName = value; }
		}
		//========================================
		//連勝数
		public int StraightWinCnt
		{
			get { return m_StraightWinCnt; }
			set { m_StraightWinCnt = value; }
		}
		//========================================
		//ユーザーランク
		public int UserRank
		{
			get { return m_UserRank; }
			set { m_UserRank = value; }
		}
		//========================================
		//アリーナ階級
		public int ArenaClassID
		{
			get { return m_ArenaClassID; }
			set { m_ArenaClassID = value; }
		}
		//========================================
		//ロビーID
		public int MyLobbyID
		{
			get { return m_MyLobbyID; }
			set { m_MyLobbyID = value; }
		}
		//========================================
		//対戦者インデック
		public int MyIndex
		{
			get { return m_MyIndex; }
		}
		//========================================
		//終了受信済み
		public bool IsReceiveEnd
		{
			get { return m_isReceiveEnd; }
			set { m_isReceiveEnd = value; }
		}
		//========================================
		//対戦相手へターン交代リクエスト
		public bool IsGoNext
		{
			get { return m_isGoNext; }
			set { m_isGoNext = value; }
		}
		//========================================
		//メンバー選択完
		public bool IsParty
		{
			get { return m_isParty; }
			set { m_isParty = value; }
		}
		//========================================
		//ステージ選択完
		public bool IsRival
		{
			get { return m_isRival; }
			set { m_isRival = value; }
		}

		//========================================
		//ステータス
		public MainState MAIN_STATE
		{
			get { return m_MainState; }
			set { m_MainState = value; }
		}
		//--------
		public float StatusTime
		{
			get { return m_StatusTime; }
		}
		//========================================
		//現在の階級
		public LeagueLevelType LeagueLvType
		{
			get { return m_LeagueLevelType; }
			set { m_LeagueLevelType = value; }
		}
		//========================================
		//GameState
		public GameState GAME_STATE
		{
			get { return m_gameState; }
			set
			{
				// Stamps the time only on a real change, so StatusTime marks when the current
				// state began. For example, switching to MY_TURN_PLAYING at 10.0 s and setting it
				// again at 15.0 s leaves StatusTime at 10.0. realtimeSinceStartup keeps counting
				// regardless of Time.timeScale.
				if (m_gameState != value)
				{
					m_StatusTime = Time.realtimeSinceStartup;
				}
				m_gameState = value;
			}
		}
		//========================================
		public PLAY_MODE PlayState
		{
			get { return m_playState; }
			set { m_playState = value; }
		}
		//========================================
		//コネク済み
		public bool IsConnect
		{
			get { return m_isConnect; }
			set { m_isConnect = value;}
		}
		//========================================
		//コネク済み
		public void ConnectSuccess()
		{
			m_isConnect = true;
		}
		
		//========================================
		//コネク失敗
		public void ConnectFailure()
		{
			m_isConnect = false;
		}
		//========================================
		//バックグランド死亡
		public bool IsBackGroundDead
		{
			get { return m_isBackGroundDead; }
			set { m_isBackGroundDead = value; }
		}
		//========================================
		//ウィークリーでの勝利ポイント
		public int WeekWinPoint
		{
			get { return m_WeeklyWinPoint; }
			set { m_WeeklyWinPoint = value; }
		}

		//========================================
		//称号ID
		public int TitleID
		{
			get { return m_titleID; }
			set { m_titleID = value; }
		}
		//========================================
		//NPC相手か
		public bool IsNPC
		{
			get { return m_isNPC; }
			set { m_isNPC = value; }
		}
		//========================================
		//ダミーユーザか
		public bool IsDummyUser
		{
			get { return m_isDummyUser; }
			set{ m_isDummyUser = value; }
		}
		//========================================
		//NPC用AIタイプ
		public int NpcAIType
		{
			get{ return m_NpcAIType; }
			set{ m_NpcAIType = value; }
		}
		//========================================
		//NPC用AIレベル
		public int NpcAILevel
		{
			get{ return m_NpcAILevel; }
			set{ m_NpcAILevel = value; }
		}
		//========================================
		//NPC用AIスキル優先度インデックス
		public int NpcAISkillPriorityIndex
		{
			get { return m_NpcAISkillPriorityIndex; }
			set{ m_NpcAISkillPriorityIndex = value; }
		}
		//========================================
		//プレイヤーのID初期化
		public void SetPlayerID(int _id)
		{
			m_userID = _id;
		}
		//========================================
		//対戦者インデックス更新
		public void UpdateMyIndex(int _index)
		{
			m_MyIndex = _index;
		}
    }

    public bool IsTimeOut	//送信など死亡検（大本での現在地を知らせで受け取ったらFalse）
	{
		get { return m_isTimeOut; }
		set { m_isTimeOut = value; }
	}
	private bool m_isTimeOut = false;

	public bool IsResumeBackGround	//再開受信したか
	{
		get { return m_isResumeBackGround; }
		set { m_isResumeBackGround = value; }
	}
	private bool m_isResumeBackGround = false;

    //自身、相手のインスタンス
    private UserState Me;
	/// <summary>
	/// Opponent states keyed by an int id that the loops call frameid. InitializeData replaces it
	/// with a new empty dictionary and ResetInfomation leaves it null, so the methods in this class
	/// check for null before iterating it.
	/// </summary>
	private Dictionary<int, UserState> otherUsers;
	/// <summary>
	/// Reset together with otherUsers; exposed read-only through OtherUserList, so callers change
	/// the list itself rather than replacing it.
	/// </summary>
	private List<int> otherUserList;

	public PvPInfomation()
	{
		// A new instance starts with type NONE, which gives socket index NONE and PvP-block
		// timings. Because InitializeData builds GameInfo and LobbyInfo here,
		// masterDataManager.Instance must already be usable when this object is constructed.
		InitializeData( PvPType.NONE );
	}

	public UserState MyStatus
	{
		get { return Me; }
		set { Me = value; }
	}

	public Dictionary<int, UserState> OtherUsers
	{
		get { return otherUsers; }
		set { otherUsers = value; }
	}

	public List<int> OtherUserList
	{
		get { return otherUserList; }
	}

	public PvPInfomation.GameInfo Game
	{
		get { return m_game; }
	}
	private PvPInfomation.GameInfo m_game;

	public PvPInfomation.LobbyInfo Lobby
	{
		get { return m_lobby; }
	}
	private PvPInfomation.LobbyInfo m_lobby;

	/// <summary>
	/// Set around a trip to the background; AddBackgroundNetworkLog folds the two flags into one
	/// log entry, and both reset methods clear them to false.
	/// </summary>
	public bool IsAliveBeforeBackground
	{
		get;
		set;
	}
	public bool IsAliveAfterBackground
	{
		get;
		set;
	}
	/// <summary>
	/// Null until the first AddBackgroundNetworkLog call; both reset methods set it back to null
	/// rather than leaving an empty list.
	/// </summary>
	private List<int> m_backgroundNetworkStateLog;

	/// <summary>
	/// Logged as ints, so the declared order of these members defines what each stored number
	/// means; reordering them would change the meaning of entries already in the log.
	/// </summary>
	public enum BackgroundNetworkState
	{
		NONE = 0,
		ALIVE_ALIVE,
		DEAD_DEAD,
		ALIVE_DEAD,
		DEAD_ALIVE,
	}
	public List<int> BackgroundNetworkStateLog
	{
		get { return m_backgroundNetworkStateLog; }
	}

	//NPC戦か
	public bool IsNPCBattle()
	{
		// True as soon as any opponent is flagged NPC; a null or empty dictionary gives false.
		if (otherUsers == null)	return false;
		foreach( int frameid in otherUsers.Keys )
		{
			if( otherUsers[frameid].IsNPC ) return true;
		}
		return false;
	}

	//ダミーユーザ戦か（疑似対戦）
	public bool IsVsDummyUser()
	{
		if (otherUsers == null)	return false;
		foreach( int frameid in otherUsers.Keys )
		{
			if( otherUsers[frameid].IsDummyUser ) return true;
		}
		return false;
	}
	
	//VS相手のマトリックス表示をするか（ダミー対戦でない場合はNG)
	public bool ShowVsRealUserDisplay()
	{
		// Any battle without an NPC opponent shows the display; an NPC battle shows it only when
		// some opponent is also flagged as a dummy user. One NPC opponent that is not a dummy
		// gives false.
		if( !IsNPCBattle() ) return true;
		return IsVsDummyUser();
	}

	//どの画面の状態から進んできたか
	public MainState BeforeMainState
	{
		get { return m_BeforeMainState; }
		set { m_BeforeMainState = value; }
	}
	private MainState m_BeforeMainState;

	public enum RESUME_TYPE
	{
		NONE,
		LOAD,
		ROOM_GET,
	}

	//ロビーID
	public int LobbyID
	{
		get { return m_LobbyID; }
		set { m_LobbyID = value; }
	}
	private int m_LobbyID = -1;

	//ステージID
	public int StageID
	{
		get { return m_StageID; }
		set { m_StageID = value; }
	}
	private int m_StageID = -1;
	
	//どっちのコネクション使用しているか
	private SOCKET_INDEX_TYPE m_socketIndexType = SOCKET_INDEX_TYPE.NONE;
	/// <summary>
	/// Derived from the PvP type by the CurrentPvPType setter and by InitializeData, which use the
	/// same mapping; ResetInfomation sets it to NONE directly.
	/// </summary>
	public SOCKET_INDEX_TYPE CurrentSocketIndexType
	{
		get { return m_socketIndexType; }
	}

	public PvPType CurrentPvPType
	{
		get { return m_pvpType; }
		set{
			m_pvpType = value;
			// Setting the type here only remaps the socket index; Game and Lobby keep the timings
			// they read earlier, so UpdateSocketTimeInfo is needed to pick up the new type's
			// values.
			switch( m_pvpType )
			{
			case PvPType.BATTLE_ARENA:m_socketIndexType = SOCKET_INDEX_TYPE.FOR_PVP;break;
			case PvPType.CHAMPIONSHIP:m_socketIndexType = SOCKET_INDEX_TYPE.FOR_CHAMPIONSHIP;break;
			default:m_socketIndexType = SOCKET_INDEX_TYPE.NONE;break;
			}
		}
	}
	private PvPType m_pvpType = PvPType.NONE;
	private RoundType m_RoundType = RoundType.QUALIFYING;
	public RoundType CurrentRoundType
	{
		get { return m_RoundType; }
		set
		{
			// A round other than QUALIFYING is kept only when the PvP type is already
			// CHAMPIONSHIP, so set CurrentPvPType first. Setting FINAL under BATTLE_ARENA stores
			// QUALIFYING; the same call after switching to CHAMPIONSHIP stores FINAL. Changing the
			// type later does not revisit the stored round.
			m_RoundType = RoundType.QUALIFYING;
			
			if( CurrentPvPType == PvPType.CHAMPIONSHIP )
				m_RoundType = value;
		}
	}

	/// <summary>
	/// バグ解析用にバックグラウンドのネットワークの状態を記録
	/// </summary>
	public void AddBackgroundNetworkLog()
	{
		// Created on first use because both reset methods leave the log null.
		if( m_backgroundNetworkStateLog == null )
			m_backgroundNetworkStateLog = new List<int>();
		
		// The four branches cover every combination of the two flags, so NONE is never appended;
		// for example, alive before and dead after gives ALIVE_DEAD.
		BackgroundNetworkState state = BackgroundNetworkState.NONE;
		if( IsAliveBeforeBackground && IsAliveAfterBackground )
			state = BackgroundNetworkState.ALIVE_ALIVE;
		else if( IsAliveBeforeBackground && !IsAliveAfterBackground )
			state = BackgroundNetworkState.ALIVE_DEAD;
		else if( !IsAliveBeforeBackground && IsAliveAfterBackground )
			state = BackgroundNetworkState.DEAD_ALIVE;
		else if( !IsAliveBeforeBackground && !IsAliveAfterBackground )
			state = BackgroundNetworkState.DEAD_DEAD;
		
		m_backgroundNetworkStateLog.Add( (int)state );
	}

	/// <summary>
	/// 背景に行ってる間に通信できなくなることがあるかどうかを判定
	/// </summary>
	/// <returns><c>true</c> if this instance is dead network hist; otherwise, <c>false</c>.</returns>
	public bool IsDeadNetworkHist()
	{
		// A null or empty log means no background trip was recorded, so the answer is false
		// without consulting the master data.
		bool isDeadHist = false;
		if( m_backgroundNetworkStateLog == null || m_backgroundNetworkStateLog.Count == 0 )
			return isDeadHist;
		
		for( int i = 0; i < m_backgroundNetworkStateLog.Count; i++ )
		{
			// Any entry other than ALIVE_ALIVE or NONE means the connection was down before or
			// after at least one trip; a log of [ALIVE_ALIVE, DEAD_ALIVE] sets the flag here.
			if( m_backgroundNetworkStateLog[ i ] != (int)BackgroundNetworkState.ALIVE_ALIVE &&
				m_backgroundNetworkStateLog[ i ] != (int)BackgroundNetworkState.NONE )
			{
				isDeadHist = true;
				break;
			}
		}
		
		// For arena and championship the result is ANDed with the IsEnableBackGroundDead setting
		// of the matching master block, so a disabled setting forces false; with type NONE the
		// history result is returned unmasked.
		switch( CurrentPvPType )
		{
		case PvPType.BATTLE_ARENA:
			isDeadHist &= masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.IsEnableBackGroundDead;
			break;
		case PvPType.CHAMPIONSHIP:
			isDeadHist &= masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.IsEnableBackGroundDead;
			break;
		}

		return isDeadHist;
	}

	/// <summary>
	/// 背景移動中の制限オーバー 許可されている回数を超えている時True
	/// </summary>
	/// <returns><c>true</c> if this instance is limit over background; otherwise, <c>false</c>.</returns>
	public bool IsLimitOverBackground()
	{
		// Requires at least one logged background trip before the count is compared, even though
		// GoToBackGroundNum is a separate counter.
		bool isLimitOver = false;
		if( m_backgroundNetworkStateLog == null || m_backgroundNetworkStateLog.Count == 0 )
			return isLimitOver;

		int Limit = 0;
		switch( CurrentPvPType )
		{
		case PvPType.BATTLE_ARENA:
			Limit = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.GoBackGroundLimitNum;
			// A limit of 0 or 1 disables the check; otherwise only a count strictly above the
			// limit trips it. With a limit of 3, GoToBackGroundNum 3 passes and 4 returns true.
			// Type NONE never reports an overrun.
			if( Limit > 1 && Limit < GoToBackGroundNum )
				isLimitOver = true;	//1は意味ないので除外、制限をオーバー
			break;
		case PvPType.CHAMPIONSHIP:
			Limit = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.GoBackGroundLimitNum;
			if( Limit > 1 && Limit < GoToBackGroundNum )
				isLimitOver = true;	//1は意味ないので除外、制限をオーバー
			break;
		}
		
		return isLimitOver;
	}

	//対戦者ステータス
	public void ResetStatus()
	{
		// Requires Me to be non-null, so it cannot follow ResetInfomation without InitializeData
		// in between. Setting GAME_STATE to NONE also restamps StatusTime for any user whose state
		// was something else.
		Me.MAIN_STATE = MainState.NONE;
		Me.GAME_STATE = GameState.NONE;
		m_isTimeOut = false;
		m_isResumeBackGround = false;
		// The background counter is cleared here but the network log is not, so IsDeadNetworkHist
		// still sees earlier trips after a status reset.
		m_GoToBackGroundNum = 0;

		if( otherUsers != null && otherUsers.Count > 0 )
		{
			foreach( int a in otherUsers.Keys )
			{
				otherUsers[a].MAIN_STATE = MainState.NONE;
				otherUsers[a].GAME_STATE = GameState.NONE;
			}
		}
	}
	private int m_GoToBackGroundNum = 0;
	public int GoToBackGroundNum
	{
		get { return m_GoToBackGroundNum; }
		set { m_GoToBackGroundNum = value; }
	}
	
	private bool m_isEnableAirPlaneMode = false;
	public bool IsEnableAirPlaneMode
	{
		get { return m_isEnableAirPlaneMode; }
	}
	private APIAccessParameter.PVP_REASON_TYPE m_ReasonType = APIAccessParameter.PVP_REASON_TYPE.NONE;
	public APIAccessParameter.PVP_REASON_TYPE ReasonType
	{
		get { return m_ReasonType; }
		set { m_ReasonType = value; }
	}

	//TimeOutをかけた時のコール先
	public string TimeOutCallBy
	{
		get { return m_TimeOutCallBy; }
		set { m_TimeOutCallBy = value; }
	}
	private string m_TimeOutCallBy = string.Empty;

	
	/// <summary>
	/// データとステートの初期化
	/// </summary>
	/// <param name="_pvpType">プレイルール</param>
	public void InitializeData( PvPType _pvpType )
	{
		// Old collections are cleared before being dropped, so a caller still holding the previous
		// OtherUsers or OtherUserList reference sees them empty rather than stale.
		if (otherUserList != null)
		{
			otherUserList.Clear();
			otherUserList = null;
		}
		otherUserList = new List<int>();

		if (otherUsers != null)
		{
			otherUsers.Clear();
			otherUsers = null;
		}
		otherUsers = new Dictionary<int, UserState>();

		m_isTimeOut = false;
		m_isResumeBackGround = false;
		m_GoToBackGroundNum = 0;
		m_isEnableAirPlaneMode = false;

		IsAliveAfterBackground = false;
		IsAliveBeforeBackground = false;

		// The type must be stored before GameInfo and LobbyInfo are built below, since their
		// constructors read CurrentPvPType to select timings. The switch repeats the mapping used
		// by the CurrentPvPType setter.
		m_pvpType = _pvpType;
		switch( m_pvpType )
		{
		case PvPType.BATTLE_ARENA:m_socketIndexType = SOCKET_INDEX_TYPE.FOR_PVP;break;
		case PvPType.CHAMPIONSHIP:m_socketIndexType = SOCKET_INDEX_TYPE.FOR_CHAMPIONSHIP;break;
		default:m_socketIndexType = SOCKET_INDEX_TYPE.NONE;break;
		}

		if (m_backgroundNetworkStateLog != null)
		{
			m_backgroundNetworkStateLog.Clear();
			m_backgroundNetworkStateLog = null;
		}

		if (Me != null)
		{
			Me = null;
		}
		// Me, Game and Lobby are replaced with new objects on every call, so references taken
		// before this call no longer reflect the live state.
		Me = new UserState();

		if (m_game != null)
		{
			m_game = null;
		}
		m_game = new GameInfo(this);

		if (m_lobby != null)
		{
			// The old lobby is reset before being dropped so a caller still holding it sees
			// cleared settings.
			m_lobby.ResetLobbyInfo();
			m_lobby = null;
		}
		m_lobby = new LobbyInfo(this);
	}

	/// <summary>
	/// UIにて表示するSocketの切断時間を更新する
	/// </summary>
	public void UpdateSocketTimeInfo()
	{
		// Both null checks matter because ResetInfomation leaves Lobby and Game null; after it
		// this method does nothing.
		if( m_lobby != null )
		{
			m_lobby.UpdateSocketTimeInLobby();
		}
		if( m_game != null )
		{
			m_game.UpdateSocketTimeInGame();
		}
	}

	/// <summary>
	/// 情報をリセットする
	/// </summary>
	public void ResetInfomation()
	{
		// Unlike InitializeData, this leaves the collections, Me, Game and Lobby null instead of
		// new, and sets the PvP type to NONE.
		if (otherUserList != null)
		{
			otherUserList.Clear();
			otherUserList = null;
		}

		if (otherUsers != null)
		{
			otherUsers.Clear();
			otherUsers = null;
		}

		if( m_lobby != null )
		{
			m_lobby.ResetLobbyInfo();
		}

		m_isTimeOut = false;
		m_isResumeBackGround = false;
		m_GoToBackGroundNum = 0;
		m_isEnableAirPlaneMode = false;
		IsAliveAfterBackground = false;
		IsAliveBeforeBackground = false;

		m_pvpType = PvPType.NONE;
		m_socketIndexType = SOCKET_INDEX_TYPE.NONE;

		if (m_backgroundNetworkStateLog != null)
		{
			m_backgroundNetworkStateLog.Clear();
			m_backgroundNetworkStateLog = null;
		}

		// After this, members that dereference Me, such as ResetStatus, need InitializeData first.
		Me = null;
		m_lobby = null;
		m_game = null;
	}
	//ゲーム情報
	public class GameInfo
	{
		/// <summary>
		/// Turn synchronisation data for one match; the owning instance held here gives access to
		/// Me, the opponents and CurrentPvPType. Own flags pair with per-opponent UserState flags,
		/// and the IsOther and IsAllUser properties aggregate the opponents' values.
		/// </summary>
		private PvPInfomation OutClass;

		private bool m_isReceiveEnd = false;
		private bool m_isGoToNext = false;
		private bool m_isFinishSendIndex = false;
		private float m_SendIntervalCount = 0.0f;
		private int m_NextTurnSeed = -1;
		private int m_PlayingUserID = -1;
		private bool m_CanSendPieceData = false;                    //ピースデータの送信が可能か（SendIntervalCountを参照するときのフラグ）
		private Dictionary<int, int> m_ReceiveMsgID;                //受信したメッセージを対戦者毎に格納

		/// <summary>
		/// These defaults apply only while the master value for the current type is not positive;
		/// UpdateSocketTimeInGame overwrites them otherwise.
		/// </summary>
		private float m_PieceSendTime = 0.3f;                       //ピースデータの送信間隔（通信条件の設定対象）
		private float m_StatusTimeOutSec = 60.0f;                       //GameStatusのタイムアウト秒（通信条件の設定対象）

		public enum PVP_DEL_CATEGORY
		{
			INDEX_DATA = 1,
			PING_PONG = 2,
		}

		/// <summary>
		/// ゲーム情報のCONST
		/// </summary>
		/// <param name="_OutClass">外部クラス</param>
		public GameInfo( PvPInfomation _OutClass )
		{
			OutClass = _OutClass;
			m_ReceiveMsgID = new Dictionary<int, int>();
			
			m_SendIntervalCount = 0.0f;
			m_isFinishSendIndex = false;
			m_isGoToNext = false;
			m_isReceiveEnd = false;
			m_CanSendPieceData = false;
			
			// Runs after OutClass is stored; InitializeData sets the PvP type before constructing
			// this, so the matching block of master data is read.
			UpdateSocketTimeInGame();
		}

		/// <summary>
		/// ゲーム用のソケットタイムを更新する
		/// </summary>
		public void UpdateSocketTimeInGame()
		{
			switch( OutClass.CurrentPvPType )
			{
			case PvPType.BATTLE_ARENA:
				// A master value of zero or less is ignored and the current value kept, so a
				// missing setting leaves the 0.3 s piece interval and 60 s status timeout;
				// PieceSendSec 0.5 replaces 0.3, while 0 keeps it.
				if( masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PieceSendSec > 0.0f )
				{
					m_PieceSendTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PieceSendSec;
				}
				if( masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpGameStatusTimeOutSec > 0.0f )
				{
					m_StatusTimeOutSec = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpGameStatusTimeOutSec;
				}
				break;
			case PvPType.CHAMPIONSHIP:
				if( masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.PieceSendSec > 0.0f )
				{
					m_PieceSendTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.PieceSendSec;
				}
				if( masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.ChampionshipGameStatusTimeOutSec > 0.0f )
				{
					m_StatusTimeOutSec = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.ChampionshipGameStatusTimeOutSec;
				}
				break;
			// Type NONE reads the same PvP block as BATTLE_ARENA.
			default:
				if( masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PieceSendSec > 0.0f )
				{
					m_PieceSendTime = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PieceSendSec;
				}
				if( masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpGameStatusTimeOutSec > 0.0f )
				{
					m_StatusTimeOutSec = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpGameStatusTimeOutSec;
				}
				break;
			}
		}
		/// <summary>
		/// 自分の座席番号を初期化
		/// </summary>
		public void resetIndex()
		{
			//自分Index
			OutClass.Me.UpdateMyIndex( 0 );
			// Marks the index as sent although only zero is stored; every opponent's index is
			// zeroed too, so GetMinIndex returns 0 afterwards whenever any opponent exists.
			m_isFinishSendIndex = true;

			//対戦者Index
			if( OutClass.otherUsers != null )
			{
				foreach( int a in OutClass.otherUsers.Keys )
				{
					if( OutClass.otherUsers.ContainsKey( a ) )
					{
						OutClass.otherUsers[ a ].UpdateMyIndex( 0 );
					}
				}
			}
		}
		
		/// <summary>
		/// 対戦者の最小座席番号を取得する
		/// </summary>
		/// <returns>The min index.</returns>
		public int GetMinIndex()
		{
			// int.MaxValue marks that nothing was found; opponent indices 2 and 1 give 1, while a
			// null or empty opponent table leaves the marker and returns -1.
			int num = int.MaxValue;
			
			//対戦者Index
			if( OutClass.otherUsers != null )
			{
				foreach( int a in OutClass.otherUsers.Keys )
				{
					if( num > OutClass.otherUsers[ a ].MyIndex )
					{
						num = OutClass.otherUsers[ a ].MyIndex;
					}
				}
			}
			
			
			if( num == int.MaxValue )
			{
				return -1;
			}
			return num;
		}
		//========================================
		//終了受信済み
		public bool IsReceiveEnd
		{
			get { return m_isReceiveEnd; }
			set { m_isReceiveEnd = value; }
		}
		//========================================
		//終了受信済み
		public bool IsOtherReceiveEnd
		{
			get { return AllUserFinishReceive(); }
		}
		//========================================
		//次へ進む
		public bool IsGoToNext
		{
			get { return m_isGoToNext; }
			set { m_isGoToNext = value; }
		}
		//========================================
		//対戦者全員次へ進む
		public bool IsOtherGoNext
		{
			get { return AllUserGoNext(); }
		}
	
		//========================================
		//次ターンのシード
		public int NextTurnSeed
		{
			get { return m_NextTurnSeed; }
			set { m_NextTurnSeed = value; }
		}
		//========================================
		//プレイ中のユーザーID
		public int PlayingUserID
		{
			get { return m_PlayingUserID; }
			set { m_PlayingUserID = value; }
		}
		//========================================
		//自分Index送付完了
		public bool IsFinishSendIndex
		{
			get { return m_isFinishSendIndex; }
			set { m_isFinishSendIndex = value; }
		}
			
		//========================================
		//データ送信用カウント
		public float SendIntervalCount
		{
			get { return m_SendIntervalCount; }
			set { m_SendIntervalCount = value; }
		}
		//========================================
		//送信が可能か（SendInterval）
		public bool CanSendPieceData
		{
			get { return m_CanSendPieceData; }
			set { m_CanSendPieceData = value; }
		}
		//========================================
		//対戦ユーザー全員読み込み完了
		public bool IsAllUserFinishLoading
		{
			get { return AllUserFinishLoading(); }
		}

		//========================================
		//受信データ格納
		public Dictionary<int, int> ReceiveMsgID
		{
			get { return m_ReceiveMsgID; }
			set { m_ReceiveMsgID = value; }
		}
		//========================================
		//Pieceデータ送信間隔
		public float PIECE_SEND_TIME
		{
			get { return m_PieceSendTime; }
		}
		//========================================
		//GameStatusのTimeOut秒
		public float StatusTimeOutSec
		{
			get { return m_StatusTimeOutSec; }
		}
		//--------
		//対戦ユーザー全員受信終了まっち
		private bool AllUserFinishReceive()
		{
			// AND of every opponent's IsReceiveEnd; it starts true, so one false opponent makes
			// the whole result false, e.g. flags [true, false] give false.
			bool isFinish = true;
			if (OutClass.OtherUsers != null && OutClass.OtherUsers.Count > 0)
			{
				foreach (int a in OutClass.OtherUsers.Keys)
				{
					isFinish &= OutClass.OtherUsers[a].IsReceiveEnd;
				}
			}
			else
			{
				// No opponents counts as not finished, so an empty opponent table never reports
				// completion.
				isFinish = false;
			}
			return isFinish;
		}
	
		//--------
		//対戦ユーザー全員ニキニキ
		private bool AllUserGoNext()
		{
			// Same aggregation as AllUserFinishReceive but over IsGoNext, with an empty table also
			// giving false.
			bool isFinish = true;
			if (OutClass.OtherUsers != null && OutClass.OtherUsers.Count > 0)
			{
				foreach (int a in OutClass.OtherUsers.Keys)
				{
					isFinish &= OutClass.OtherUsers[a].IsGoNext;
				}
			}
			else
			{
				isFinish = false;
			}
			return isFinish;
		}
		//--------
		//対戦ユーザー読み込み完了
		private bool AllUserFinishLoading()
		{
			bool isFinish = true;
			if (OutClass.OtherUsers != null && OutClass.OtherUsers.Count > 0)
			{
				foreach (int a in OutClass.OtherUsers.Keys)
				{
					// An opponent already past WAIT_OTHER, for example in BATTLE_TITLE, counts as
					// not loaded, so this is true only while every opponent sits exactly in
					// WAIT_OTHER.
					if (OutClass.OtherUsers[a].GAME_STATE != GameState.WAIT_OTHER)
					{
						isFinish = false;
					}
				}
			}
			else
			{
				isFinish = false;
			}
			return isFinish;
		}
		//========================================
		//送信カウント・フラグリセット
		public void ResetReceiveState()
		{
			// Clears own receive, next and send-permission flags and the send interval count;
			// NextTurnSeed, PlayingUserID and ReceiveMsgID are left untouched.
			m_isReceiveEnd = false;
			m_isGoToNext = false;
			m_CanSendPieceData = false;
			m_SendIntervalCount = 0.0f;

			// Opponent flags are cleared too so that IsOtherReceiveEnd and IsOtherGoNext start
			// false for the next exchange.
			if (OutClass.OtherUsers != null && OutClass.OtherUsers.Count > 0)
			{
				foreach (int a in OutClass.OtherUsers.Keys)
				{
					OutClass.OtherUsers[a].IsReceiveEnd = false;
					OutClass.OtherUsers[a].IsGoNext = false;
				}
			}
		}
	}

	//ロビー情報
	public class LobbyInfo
	{
		/// <summary>
		/// Lobby settings and matching timers for the current match; m_OutClass supplies
		/// CurrentPvPType for the matching retry time. SetLobbyDetail, SetDeckNum and
		/// SetFriendLobby store selections, and ResetLobbyInfo returns most of them to defaults.
		/// </summary>
		public const int LIMIT_CLOSE_TAP = 3;	//この系をとタップしたら終了するよ

		/// <summary>
		/// ロビー種別
		/// </summary>
		public enum ARENA_ROOM_TYPE
		{
			NONE = -1,
			PRIVATE = 1,    // 非公開
			PUBLIC = 0,     // 公開
			GROUP = 2,      // グループ
			SOLO,
		}
		/// <summary>
		/// ロビー鍵
		/// </summary>
		public enum ARENA_ROOM_KEY_CONF
		{
			NONE = -1,
			FREE = 0,   // 誰でも入室可
			LOCK = 1,   // パスワード設定
		}

		/// <summary>
		/// 相性
		/// </summary>
		public enum ARENA_ROOM_PREFERENCE : int
		{
			/// <summary>
			/// Single-bit values so several preferences can be OR-combined into one; only WEAK_ATTR
			/// carries a named meaning.
			/// </summary>
			NONE = 0,
			WEAK_ATTR = (0x1 << 0),
			NONE1 = (0x1 << 1),
			NONE2 = (0x1 << 2),
			NONE3 = (0x1 << 3),
			NONE4 = (0x1 << 4),
			NONE5 = (0x1 << 5),
			NONE6 = (0x1 << 6),
			NONE7 = (0x1 << 7),
		}

		/// <summary>
		/// 相手の雰囲気（謎）
		/// </summary>
		public enum ARENA_ROOM_MOOD
		{
			NONE = -1,
			BEGINNER = 1,
			MIDDLE = 0,
			ADVANCE = 2,
		}


		/// <summary>
		/// 友達が作ったロビー情報
		/// </summary>
		public struct FriendLobbyInfo
		{
			public int ArenaRoomID;
			public int LeaderUserID;
			public string NickName;
			public int MonsterID;
			public int Level;
			public int RoomUserCount;
			public int wsNum;
		}

		/// <summary>
		/// ロビー設定
		/// </summary>
		public struct LobbySetting
		{
			public ARENA_ROOM_TYPE st_LobbyType;
			public ARENA_ROOM_PREFERENCE st_LobbyPreference;
			public ARENA_ROOM_MOOD st_LobbyMood;
			public ARENA_ROOM_KEY_CONF st_LobbyKeyConf;

			public int BetLife;
			public int BetNum;
		}

		public struct PvPEnemyDeck
		{
			public PvPEnemyMonsterData[] Monsters;
		}

		public struct PvPEnemyMonsterData
		{
			public int MonsterID;
			public int Soul;
			public int Lv;
			public bool IsArousal;
		}
		Dictionary<int, List<PvPEnemyDeck>> PvPEnemyDeckData;

		private int m_DeckNum = -1;         //使用デッキ番号
		//----
		public int DeckNum
		{
			get { return m_DeckNum; }
		}
		/// <summary>
		/// レンタルデッキID（レンタルデッキ選択時のみ0以上入る
		/// </summary>
		public int RentalDeckId
		{
			get;
			private set;
		}

		/// <summary>
		/// Length of the selection window in seconds; SelectionLimit adds it to the clock on first
		/// read.
		/// </summary>
		private float m_SelectionLimitSec = 20.0f;
		private float m_SelectionLimit = -1.0f;   //自分情報送信の猶予時間
		public float SelectionLimit
		{
			get
			{
				// The deadline is fixed on the first read and reused after, e.g. a first read at
				// 100.0 s gives 120.0 and later reads keep returning 120.0. ResetLobbyInfo does
				// not clear it, so a new window needs a new LobbyInfo.
				if( m_SelectionLimit < 0.0f )
				{
					m_SelectionLimit = m_SelectionLimitSec + Time.realtimeSinceStartup;
				}
				return m_SelectionLimit;
			}
		}

		private float m_SelectionCount = 0.0f;              //ステージ選択，ロビーFor受け付け処理カウント
		//----
		public float SelectionCount
		{
			get { return m_SelectionCount; }
			set { m_SelectionCount = value; }
		}

		private bool m_IsSelectionTimeOut = false;
		//----
		public bool IsSelectionTimeOut
		{
			get { return m_IsSelectionTimeOut; }
		}
		//----
		/// <summary>
		/// 選択がタイムアウトした時真になる
		/// </summary>
		public void SelectionTimeOut()
		{
			// Only ever set to true in this class; ResetLobbyInfo leaves it as is.
			m_IsSelectionTimeOut = true;
		}

		/// <summary>
		/// 対戦相手検索のリトライ時間(n秒後に検索かける)
		/// </summary>
		private float m_MatchingRetrySec = -1.0f;
		//----
		public float MatchingRetrySec
		{
			// Negative means no value was loaded and falls back to 3 seconds; a master value of
			// zero is returned as 0.
			get{ if( m_MatchingRetrySec < 0.0f ){ return 3.0f; } else { return m_MatchingRetrySec; } }
		}

		private int m_RequestMatchingCount = 0;             //リクエスト回数(リトライかけても通信が来ない場合などに使う)
		//----
		public int RequestMatchingCount
		{
			get { return m_RequestMatchingCount; }
			set { m_RequestMatchingCount = value; }
		}

		private int m_LobbyPassWord = -1;      //鍵（ロビー作成、検索、入室に必須）
		//----
		public int LobbyPassWord
		{
			get { return m_LobbyPassWord; }
			set { m_LobbyPassWord = value; }
		}
		public string LobbyPassKey
		{
			// Zero-padded to five digits: 42 becomes "00042" and 12345 stays "12345", while the
			// unset -1 formats as "-00001".
			get { return m_LobbyPassWord.ToString( "D5" ); }
		}

		private bool m_isMatchingSuccess = false;           //己までを受信
		//----
		public bool IsMatchingSuccess
		{
			set { m_isMatchingSuccess = value; }
			get { return m_isMatchingSuccess; }
		}
		private bool m_isCheckMatchingContinue = false;
		public bool IsCheckMatchingContinue
		{
			get { return m_isCheckMatchingContinue; }
			set { m_isCheckMatchingContinue = value; }
		}

		private bool m_isCreateLobbyForFriend = false;
		public bool IsCreateLobbyForFriend
		{
			get { return m_isCreateLobbyForFriend; }
			set { m_isCreateLobbyForFriend = value; }
		}
		private bool m_isCheckingQuit = false;
		public bool IsCheckingQuit
		{
			get { return m_isCheckingQuit; }
			set { m_isCheckingQuit = value; }
		}

//----
		private FriendLobbyInfo m_FriendLobby;
		public FriendLobbyInfo FrinedLobby
		{
			get { return m_FriendLobby; }
		}
		//----
		/// <summary>
		/// マッチングを始める時の時間（タイムアウト用）
		/// </summary>
		private float m_MatchingTime;
		public float MatchingTime
		{
			get { return m_MatchingTime; }
		}

		// ロビーの詳細
		private ARENA_ROOM_TYPE m_LobbyType = ARENA_ROOM_TYPE.NONE;                  //ロビーの種類
		//----
		public ARENA_ROOM_TYPE LobbyType
		{
			get { return m_LobbyType; }
		}

		private ARENA_ROOM_KEY_CONF m_LobbyKeyConf = ARENA_ROOM_KEY_CONF.NONE;       //ロビー鍵のタイプ
		//----
		public ARENA_ROOM_KEY_CONF LobbyKeyConf
		{
			get { return m_LobbyKeyConf; }
		}

		private ARENA_ROOM_PREFERENCE m_LobbyPreference = ARENA_ROOM_PREFERENCE.NONE;   //ロビーの対戦相性
		//----
		public ARENA_ROOM_PREFERENCE LobbyPreference
		{
			get { return m_LobbyPreference; }
		}

		private ARENA_ROOM_MOOD m_LobbyMood = ARENA_ROOM_MOOD.MIDDLE;               //ロビーの対戦相手の雰囲気
		//----
		public ARENA_ROOM_MOOD LobbyMood
		{
			get { return m_LobbyMood; }
		}

		int m_CloseTapCount = 0;    //この回数以上クローズタップをしたら戻り中に入る
		//----
		public int CloseTapCount
		{
			get { return m_CloseTapCount; }
			set { m_CloseTapCount = value; }
		}

		private bool m_isCalledResetLobbyCallBacks = false;
		//----
		public bool IsCalledResetLobbyCallBacks
		{
			get { return m_isCalledResetLobbyCallBacks; }
			set { m_isCalledResetLobbyCallBacks = value; }
		}
		private int m_BetLifeNum = 0;
		public int BetLifeNum
		{
			get { return m_BetLifeNum; }
		}
		private int m_BetNum = 0;
		public int BetNum
		{
			get { return m_BetNum; }
		}

		// 親クラスのチェック用
		private PvPInfomation m_OutClass;
		//----
		public LobbyInfo( PvPInfomation _OutClass )
		{
			// The matching clock starts at construction and can be restamped by
			// UpdateMatchingTime; ResetLobbyInfo does not clear it.
			UpdateMatchingTime();
			// The owner must be stored before UpdateSocketTimeInLobby below, which reads its
			// CurrentPvPType.
			m_OutClass = _OutClass;
			
			m_isMatchingSuccess = false;
			m_isCreateLobbyForFriend = false;
			m_isCheckMatchingContinue = false;
			m_isCheckingQuit = false;

			m_LobbyType = ARENA_ROOM_TYPE.NONE;
			m_LobbyKeyConf = ARENA_ROOM_KEY_CONF.NONE;
			m_LobbyPreference = ARENA_ROOM_PREFERENCE.NONE;
			m_LobbyMood = ARENA_ROOM_MOOD.MIDDLE;

			m_RequestMatchingCount = 0;
			m_CloseTapCount = 0;
			UpdateSocketTimeInLobby();
		}

		/// <summary>
		/// ロビー用のソケットタイムを更新する
		/// </summary>
		public void UpdateSocketTimeInLobby()
		{
			// Unlike the game timings, the master value is taken as is even when zero or negative;
			// a negative value makes MatchingRetrySec fall back to 3 seconds.
			switch( m_OutClass.CurrentPvPType )
			{
			case PvPType.BATTLE_ARENA:
				m_MatchingRetrySec = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpMatchingKeepAliveSec;
				break;
			case PvPType.CHAMPIONSHIP:
				m_MatchingRetrySec = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.ChampionshipMatchingKeepAliveSec;
				break;
			default:
				m_MatchingRetrySec = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PvpMatchingKeepAliveSec;
				break;
			}
		}
		//ロビー設定をセットする
		public void SetLobbyDetail( LobbySetting _setting )
		{
			// Copies all six fields at once, so a default LobbySetting yields PUBLIC, FREE, MIDDLE
			// and no preference with zero bets, not the NONE type and key values the constructor
			// uses.
			m_LobbyType = _setting.st_LobbyType;
			m_LobbyPreference = _setting.st_LobbyPreference;
			m_LobbyMood = _setting.st_LobbyMood;
			m_LobbyKeyConf = _setting.st_LobbyKeyConf;
			m_BetLifeNum = _setting.BetLife;
			m_BetNum = _setting.BetNum;
		}

		//デッキ番号をセットする
		public void SetDeckNum( int _deckNum, int _rentalDeckId = 0 )
		{
			//レンタルデッキ選択時は受け取ったデッキIDとは別に
			//レンタルデッキIDなるものがセットされているようです
			if( _rentalDeckId > 0 )
			{
				// A positive rental id wins: the deck number is forced to 0 and the given one
				// ignored, so SetDeckNum(3, 7) stores deck 0 and rental 7, while SetDeckNum(3)
				// stores deck 3 and rental 0.
				RentalDeckId = _rentalDeckId;
				m_DeckNum = 0;
			}
			else
			{
				m_DeckNum = _deckNum;
				RentalDeckId = 0;
			}
		}

		/// <summary>
		/// マッチング開始時の時間を更新する
		/// </summary>
		public void UpdateMatchingTime()
		{
			// Uses realtimeSinceStartup, the same clock as SelectionLimit and
			// UserState.StatusTime, so these stamps can be compared directly.
			m_MatchingTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// 友達と対戦する際に使用する、相手の情報を保持するためのメソッド
		/// </summary>
		/// <param name="_lobbyInfo">Lobby info.</param>
		public void SetFriendLobby( FriendLobbyInfo _lobbyInfo )
		{
			// The struct is copied, so later changes to the caller's value do not reach the stored
			// friend lobby.
			m_FriendLobby = _lobbyInfo;
		}

		/// <summary>
		/// ロビー情報を破棄する
		/// </summary>
		public void ResetLobbyInfo()
		{
			// Restores deck number, password, close-tap count, flags, room settings and retry
			// time; rental deck id, bets, friend lobby, selection state and matching time keep
			// their values.
			m_DeckNum = -1;
			m_LobbyPassWord = -1;
			m_CloseTapCount = 0;
			
			m_isMatchingSuccess = false;
			m_isCreateLobbyForFriend = false;
			m_isCheckMatchingContinue = false;
			m_isCheckingQuit = false;
			
			m_LobbyType = ARENA_ROOM_TYPE.NONE;
			m_LobbyKeyConf = ARENA_ROOM_KEY_CONF.NONE;
			m_LobbyPreference = ARENA_ROOM_PREFERENCE.NONE;
			m_LobbyMood = ARENA_ROOM_MOOD.MIDDLE;
			
			m_RequestMatchingCount = 0;
			// Back to -1 so MatchingRetrySec returns 3 seconds until the next
			// UpdateSocketTimeInLobby.
			m_MatchingRetrySec = -1.0f;
		}
	}
}
