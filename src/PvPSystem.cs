/*
 * Runs arena and championship PvP as a singleton MonoBehaviour. It owns the shared match state
 * (PvPInfomation), the lobby and game subsystems (created on first use), cached arena data such as
 * missions, history, event and stage data, and the socket and timeout components it adds to its
 * GameObject. A socket-server index result is first turned into a connection URL and the lobby is
 * told whether it may start. StartSocketConnection then reads per-mode timing from master data and
 * connects; on success the timeout controller is attached and main-state messages flow between
 * this player and the opponents. Each frame Update forwards to the lobby or game subsystem
 * according to the player's main state, and OnApplicationPause broadcasts background and resume
 * transitions and may force a timeout. CancelMatching, ResetPvPSystem and the Delete methods tear
 * down the socket and timeout components, and two log builders turn the match state into report
 * text.
 */
using System;
using System.Text;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using JsonFx.Json;
using UnityEngine.UI;

/// <summary>
/// アリーナ対戦システム
/// </summary>
public class PvPSystem : MonoBehaviour {

	/// <summary>
	/// Activity codes for normal arena socket requests, passed to Message.socketAddActivityList;
	/// the code below picks between this set and the championship set from CurrentPvPType.
	/// </summary>
	public class PvPSocketAccessKey{
			/// <summary>
			/// アリーナルーム作成
			/// </summary>
			public const string CREATE_ARENA_ROOM = "110202";

			/// <summary>
			/// アリーナルーム参加
			/// </summary>
			public const string JOIN_ARENA_ROOM = "110203";

			/// <summary>
			/// アリーナルーム退出
			/// </summary>
			public const string QUIT_ARENA_ROOM = "110204";

			/// <summary>
			/// アリーナルーム解散
			/// </summary>
			public const string BREAK_UP_ROOM = "110205";

			/// <summary>
			/// アリーナルームパスワード再発行＋取得
			/// </summary>
			public const string GET_ARENA_PASS = "110106";

			/// <summary>
			/// 対戦ステージエントリー
			/// </summary>
			public const string ENTRY_PVP = "110301";

			/// <summary>
			/// バトルプレイ開始チェック
			/// </summary>
			public const string CHECK_GAME_START = "110401";

			/// <summary>
			/// ライフ肩代わり確認フラグ送信
			/// </summary>
			public const string PAYMENT_LIFE = "110402";
	}
	/// <summary>
	/// Championship counterparts of the arena activity codes; RequestPayLife uses PAYMENT_LIFE from
	/// here when CurrentPvPType is CHAMPIONSHIP.
	/// </summary>
	public class ChampionshipScoketAccessKey{

		public const string CREATE_CHAMPIONSHIP_ROOM = "191002";

		public const string QUIT_CHAMPIONSHIP_ROOM = "191005";

		public const string ENTRY_CHAMPIONSHIP = "191101";

		public const string CHECK_GAME_START = "191201";

		public const string PAYMENT_LIFE = "191202";
	}

	/// <summary>
	/// マッチング状況.
	/// </summary>
	public const int NOT_MATCHING = 0;
	public const int SUCCESS = 1;	//-- マッチング成功
	public const int MATCHING_NONE = 2;	//-- マッチング中・・・

	public class PvPErrorCode
	{
		/// <summary>
		/// ルーム作成時VALIDエラー
		/// このままリトライしてもエラーになるバリデーションエラーが発生しています。
		/// </summary>
		public const string ERROR_CODE_AR_ROOM_USER_LIMIT_OVER = "E-AR01";

		/// <summary>
		/// 解散イベント送信時VALIDエラー
		/// 送信先ルームの最大人数に達しているためメンバーを補充する必要がありますが解散イベントを送信しようとしました。
		/// </summary>
		public const string ERROR_CODE_AR_BREAKUP_NOT_ALLOWED = "E-AR02";

		/// <summary>
		/// 解散イベント送信時VALIDエラー
		/// ルームの解散イベントを送信しようとしましたが既に解散済みか存在しない部屋へ指定したので送信できません。
		/// </summary>
		public const string ERROR_CODE_AR_BREAKUP_ALREADY = "E-AR03";

		/// <summary>
		/// 退室イベント送信時VALIDエラー
		/// 指定したユーザーが存在していなかったため退室イベントは送信できない状態ですが送信しようとしました。
		/// </summary>
		public const string ERROR_CODE_AR_LEAVE_ALREADY = "E-AR05";

		/// <summary>
		/// 退室イベント送信時VALIDエラー
		/// ルームコントローラに異常が発生したため退室イベントは送信できない状態ですが送信しようとしました。
		/// </summary>
		public const string ERROR_CODE_AR_LEAVE_ERROR = "E-AR06";

		/// <summary>
		/// ロビーチェック時VALIDエラー
		/// このままリトライしても常にエラーになる想定外のデータが原因でバリデーションエラーが発生しています。
		/// </summary>
		public const string ERROR_CODE_AR_ROOM_DATA_INVALID = "E-AR08";

		/// <summary>
		/// 入室イベント送信時VALIDエラー
		/// すでに自分が入室したのと同じ部屋にいるので入室できない状態ですが再び入室しようとしました。
		/// </summary>
		public const string ERROR_CODE_AR_JOIN_ALREADY = "E-AR11";

		/// <summary>
		/// パスワード認証時VALIDエラー
		/// 送信されたパスワードが無効のためルームにアクセスできません。
		/// </summary>
		public const string ERROR_CODE_AR_PASS_INVALID = "E-AR13";

		/// <summary>
		/// パスワード認証時VALIDエラー
		/// 生成したパスワードが重複しているためルームにアクセスできません。
		/// </summary>
		public const string ERROR_CODE_AR_PASS_DUPLICATE = "E-AR15";

		/// <summary>
		/// OS差分によるVALIDエラー
		/// 別OSでのサーバ番号を指定しました。
		/// </summary>
		public const string ERROR_CODE_AR_OS_SEPARATE_ERROR = "E-AR16";

		/// <summary>
		/// 期限切れVALIDエラー
		/// アリーナ閉鎖状態です。
		/// </summary>
		public const string ERROR_CODE_AR_BATTLE_NOT_OPEN = "E-AR17";

		/// <summary>
		/// 開始イベント送信時VALIDエラー
		/// 開始イベントを送信しようとしましたが既に開始済みのルームへ指定したので送信できません。
		/// </summary>
		public const string ERROR_CODE_AR_START_ALREADY = "E-AR21";

		/// <summary>
		/// エントリー処理時VALIDエラー
		/// アリーナ対戦可能ランクではないユーザーがエントリーしようとしたため送信できません。
		/// </summary>
		public const string ERROR_CODE_AR_ENTRY_ERROR = "E-AR40";

		/// <summary>
		/// エントリー処理時VALIDエラー
		/// エントリーロックが0ではないユーザーがエントリーしようとしたため送信できません。
		/// </summary>
		public const string ERROR_CODE_AR_ENTRY_NOT_ALLOWED = "E-AR41";

		/// <summary>
		/// エントリー処理時VALIDエラー
		/// すでにエントリーしているユーザーが再度エントリーを行おうとしました。
		/// </summary>
		public const string ERROR_CODE_AR_ENTRY_ALREADY = "E-AR42";

		/// <summary>
		/// エントリー処理時VALIDエラー
		/// エントリースタートが送られた参加者とエントリーリクエストを送信したユーザーが一致しないためエントリー処理を行えません。
		/// </summary>
		public const string ERROR_CODE_AR_ENTRY_TARGET_UNKNOWN = "E-AR43";

		/// <summary>
		/// エントリー処理時VALIDエラー
		/// ペナルティ中なのでエントリーできない状態なのにエントリーしようとしたため送信できません。
		/// </summary>
		public const string ERROR_CODE_AR_ENTRY_PENALTY_ALEAT = "E-AR44";

		/// <summary>
		/// エントリー処理時VALIDエラー
		/// BAN状態なのでエントリーできない状態なのにエントリーしようとしたため送信できません。
		/// </summary>
		public const string ERROR_CODE_AR_ENTRY_PENALTY_BAN = "E-AR45";

		/// <summary>
		/// エントリー処理時VALIDエラー
		/// 対戦中なのにエントリーしようとしたため送信できません。
		/// </summary>
		public const string ERROR_CODE_AR_BATTLE_DATA_UNKNOWN = "E-AR50";

		/// <summary>
		/// 通信エラー
		/// アリーナ処理時に通信エラーが発生しました。
		/// </summary>
		public const string ERROR_CODE_AR_SYSTEM_NOT_OPEN = "E-AR99";
	}

	/// <summary>
	/// 通信時に使うキーの総称.
	/// </summary>
	public class PvPKey
	{
		/// <summary>
		/// 状態遷移を送信するキー
		/// </summary>
		public const string STATE = "S";

		/// <summary>
		/// バックグラウンドから復帰
		/// </summary>
		public const string RESUM = "RM";

		/// <summary>
		/// パスワード再取得の回数
		/// </summary>
		public const string RETRY_COUNT = "tryCnt";
	}

	/// <summary>
	/// PvP用エラー情報を格納するクラス
	/// </summary>
	public class PvPError{
		/// <summary>
		/// Defaults matter because each constructor sets only some fields: state stays NONE, title
		/// and message stay empty, and retire stays false unless set afterwards.
		/// </summary>
		private PvPInfomation.MainState	m_mainState = PvPInfomation.MainState.NONE;
		private int 					m_userID;
		private string					m_title = string.Empty;
		private string					m_message = string.Empty;
		private bool					m_isRetire = false;
		private string					m_callBy = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="PvPSystem+PvPError"/> class.
		/// </summary>
		/// <param name="_title">Title.</param>
		/// <param name="_message">Message.</param>
		public PvPError( string _title, string _message ){
			// -1 marks an error that belongs to no specific user, since this overload carries only
			// display text.
			m_userID = -1;
			m_title = _title;
			m_message = _message;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PvPSystem+PvPError"/> class.
		/// </summary>
		/// <param name="_state">State.</param>
		/// <param name="_userID">User I.</param>
		public PvPError( PvPInfomation.MainState _state, int _userID ){
			// Title and message keep their empty defaults here; callers such as ForceTimeOut fill
			// in only state, user and CallBy.
			m_mainState = _state;
			m_userID = _userID;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PvPSystem+PvPError"/> class.
		/// </summary>
		/// <param name="_state">State.</param>
		/// <param name="_userID">User I.</param>
		/// <param name="_title">Title.</param>
		/// <param name="_message">Message.</param>
		public PvPError( PvPInfomation.MainState _state, int _userID, string _title, string _message ){
			m_mainState = _state;
			m_userID = _userID;
			m_title = _title;
			m_message = _message;
		}


		/// <summary>Gets the main state.</summary>
		/// <value>The main state.</value>
		public PvPInfomation.MainState MAIN_STATE{
			get{
				return m_mainState;
			}
		}

		/// <summary>Gets the user I.</summary>
		/// <value>The user I.</value>
		public int UserID{
			get{
				return m_userID;
			}
		}

		/// <summary>Gets the error title.</summary>
		/// <value>The error title.</value>
		public string ErrorTitle{
			get{
				return m_title;
			}
		}
		/// <summary>Gets the error message.</summary>
		/// <value>The error message.</value>
		public string ErrorMessage{
			get{
				return m_message;
			}
		}

		/// <summary>Gets or sets a value indicating whether this instance is retire.</summary>
		/// <value><c>true</c> if this instance is retire; otherwise, <c>false</c>.</value>
		public bool IsRetire {
			get {
				return m_isRetire;
			}
			set {
				m_isRetire = value;
			}
		}
		/// <summary>
		/// プールされたタイムアウトの原因判別用変数.
		/// </summary>
		/// <value>The call by.</value>
		public string CallBy
		{
			// Free-text tag naming the code path that raised a timeout; ForceTimeOut stores
			// "ForceTimeOut" here so pooled timeouts can be told apart.
			get{
				return m_callBy;
			}
			set{
				m_callBy = value;
			}
		}

		/// <summary>Sets the title.</summary>
		/// <param name="_title">Title.</param>
		public void SetTitle(string _title){
			m_title = _title;
		}

		/// <summary>Sets the message.</summary>
		/// <param name="_message">Message.</param>
		public void SetMessage(string _message){
			m_message = _message;
		}

		/// <summary>Sets the state.</summary>
		/// <param name="_state">State.</param>
		public void SetState(PvPInfomation.MainState _state){
			m_mainState = _state;
		}

		/// <summary>Sets the user I.</summary>
		/// <param name="_userID">User I.</param>
		public void SetUserID(int _userID){
			m_userID = _userID;
		}
	}

	/// <summary>
	/// Inspector-only setting; the class exposes it read-only through isShowReadyButton.
	/// </summary>
	[SerializeField]
	private bool _isShowReadyButton;
    /// <summary>
    /// The inspector default is true, but StartSocketConnection overwrites it from the per-mode
    /// socket time data before connecting.
    /// </summary>
    [SerializeField]
    private bool _useMessagePack = true;

    /// <summary>
    /// スタートボタンを表示させるかどうか
    /// </summary>
    public bool isShowReadyButton
	{
		get {
			return _isShowReadyButton;
		}
	}

    /// <summary>
    /// メッセージパックを使用するか
    /// </summary>
    public bool useMessagePack
    {
        get
        {
            return _useMessagePack;
        }
    }


	/// <summary>
	/// go is assigned only when Instance builds the singleton; StartSocketConnection and the Delete
	/// methods attach and remove components through it, and ResetPvPSystem destroys it.
	/// </summary>
	private static PvPSystem _instance;
	private static GameObject go = null;
	public static PvPSystem Instance
	{
		get
		{
			// Unity's overloaded == also reports a destroyed component as null, so after
			// ResetPvPSystem destroys go the next access builds a fresh object, marked
			// DontDestroyOnLoad so it survives scene loads.
			if (_instance == null) {
				Debug.LogWarning ("create PvPSystem Instance!!!");
				go = new GameObject ("SINGLETON::" + typeof(PvPSystem).ToString ());
				DontDestroyOnLoad (go);
				_instance = go.AddComponent<PvPSystem> ();
			}
			return _instance;
		}
	}

    public static bool isSocketActive()
    {
        // Reads _instance directly rather than through Instance, so asking whether the socket is
        // active never creates the singleton as a side effect.
        if (_instance!=null && _instance.socketSystem!=null && _instance.socketSystem.isSocketActive() == true)
        {
            return true;
        }

        return false;
    }


    #region PvP BattleGameSystem
    private PvPGameSystem m_pvpGameSystem;
    public static PvPGameSystem PvPGame
    {
        get
        {
            // Both static shortcuts go through Instance, so touching PvPGame or PvPLobby creates
            // the singleton if it does not exist yet.
            return Instance.pvpGameSystem;
        }
    }
	public PvPGameSystem pvpGameSystem
	{
		get
		{
			// Created on first access and kept until the singleton is destroyed; no teardown
			// method here clears it.
			if (m_pvpGameSystem == null) {
				m_pvpGameSystem = new PvPGameSystem ();
			}

			return m_pvpGameSystem;
		}
	}
    #endregion

    #region PvP LobbySystem
    private PvPLobbySystem m_pvpLobbySystem;
    public static PvPLobbySystem PvPLobby
    {
        get
        {
            return Instance.pvpLobbySystem;
        }
    }
    public PvPLobbySystem pvpLobbySystem
	{
		get
		{
			// Created on first access; Update and the socket-index callbacks use the field
			// directly and skip their lobby work while it is still null.
			if (m_pvpLobbySystem == null) {
				m_pvpLobbySystem = new PvPLobbySystem ();
			}

			return m_pvpLobbySystem;
		}
	}
	#endregion

	#region UserDatas
	private PvPUserData m_PvPPlayerData = null;
	public PvPUserData PvPPlayerData
	{
		get
		{
			// Reads and writes the singleton's field rather than this instance's, and builds an
			// empty PvPUserData on first access so callers never see null.
			if (PvPSystem.Instance.m_PvPPlayerData == null) {
				PvPSystem.Instance.m_PvPPlayerData = new PvPUserData ();
			}

			return PvPSystem.Instance.m_PvPPlayerData;
		}
    }

	private PvPUserData m_PvPOtherPlayerData = null;
	public PvPUserData PvPOtherPlayerData
	{
		get
		{
			if (PvPSystem.Instance.m_PvPOtherPlayerData == null) {
				PvPSystem.Instance.m_PvPOtherPlayerData = new PvPUserData ();
			}

			return PvPSystem.Instance.m_PvPOtherPlayerData;
		}
		set
		{
			// Assigning null is allowed; the next read then builds a new empty PvPUserData.
			PvPSystem.Instance.m_PvPOtherPlayerData = value;
		}
	}

    /// <summary>チャンピオンシップβ版かどうか.</summary>
    /// <value><c>true</c> if this instance is championship beta; otherwise, <c>false</c>.</value>
    public bool IsChampionshipBeta {
		get {
			// Beta mode is on only when the championship event entry exists, has settings, and its
			// "betaMode" setting is exactly the string "1"; any other value or a missing key means
			// false.
			EventListItem item = masterDataManager.Instance.userEtcData.GetEventItemFromEventType (EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP);
			if (item != null && item.setting != null && item.setting.ContainsKey ("betaMode") && item.setting ["betaMode"] == "1") {
				//β版で起動してる
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// アリーナチュートリアルが残っているかどうか
    /// Trueの場合は通常アリーナ用のチュートリアルを終わっていないことになる
	/// </summary>
	/// <returns><c>true</c>, if exist arena tutorial was ised, <c>false</c> otherwise.</returns>
	public bool IsExistArenaTutorial()
	{
		// Returns true while either the NPC-battle step or the exchange step is still unfinished;
		// both flags must be on for the arena tutorial to count as done.
		bool isNPCBattleDone = AdditionalTutorialManager.Instance.IsFlgOn( AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle );
		bool isExchangeDone = AdditionalTutorialManager.Instance.IsFlgOn( AdditionalTutorialManager.TUTORIAL_STEP.ArenaExchange );
		return !(isNPCBattleDone && isExchangeDone);
	}



    /// <summary> 各ミッションの情報 </summary>
    private List<PvPSystem.ArenaMissionData> m_MissionList = new List<PvPSystem.ArenaMissionData>();
	/// <summary> 各ミッションの情報 </summary>
	public List<PvPSystem.ArenaMissionData> MissionList{
		get{
			return m_MissionList;
		}
	}

	/// <summary>
	/// 報酬として獲得したアイテム情報リスト
	/// </summary>
	private List<IRewardItem> m_IRewardList = new List<IRewardItem>();


	/// <summary>
	/// 報酬として獲得したアイテム情報リスト
	/// </summary>
	public List<IRewardItem> IRewardList
	{
		get { return m_IRewardList; }
	}


	/// <summary>
	/// すでに達成して報酬を受け取るミッション
	/// </summary>
	public List<Mission> ReceiveMissionList
	{
		get
		{
			List<Mission> list = new List<Mission>();
			// Builds a new list on every read, keeping missions that are cleared but not yet
			// received, in MissionList order.
			foreach (var mission in MissionList) 
			{
				if( mission.IsClear == false ) continue;	// 達成してなければスキップ
				if( mission.IsAlreadyReceive == true ) continue;	// すでに受け取っていればスキップ
				list.Add( mission );
			}
			return list;
		}
	}


	/// <summary>
	/// 次の目標ミッションを返す
	/// </summary>
	/// <returns>The next mission.</returns>
	/// <param name="winCount">Win count.</param>
	public PvPSystem.ArenaMissionData GetNextMission( int winCount )
	{
		// Returns the first mission in list order whose Border exceeds winCount, so the result
		// depends on MissionList being sorted by Border. Example: borders 5, 10, 20 and winCount
		// 10 give the 20 mission because 10 > 10 is false; winCount 20 or an empty list gives
		// null.
		foreach( ArenaMissionData missionData in MissionList )
		{
			if( missionData.RequiredAssetNum > winCount )
			{
				return missionData;
			}
		}
		return null;
	}


    /// <summary>
    /// β版かどうか.
    /// </summary>
    private bool		m_IsBeta = false;

    /// <summary>
    /// 強化可能フラグ.
    /// </summary>
    private bool m_IsExchangeable = false;

	/// <summary>β版かどうか.</summary>
	/// <value><c>true</c> if this instance is beta; otherwise, <c>false</c>.</value>
	public bool IsBeta {
		get {
			return m_IsBeta;
		}
		set {
            // The setter writes through PvPSystem.Instance, the same pattern as ForceInfoId and
            // ClassList below.
            PvPSystem.Instance.m_IsBeta = value;
		}
	}

    /// <summary>強化可能かどうか.</summary>
    /// <value><c>true</c> if this instance is exchangeable; otherwise, <c>false</c>.</value>
    public bool IsExchangeable {
        get {
            return m_IsExchangeable;
        }
        set {
            PvPSystem.Instance.m_IsExchangeable = value;
        }
    }

	/// <summary>
	/// アリーナ用の勢力情報ID
	/// </summary>
	private int		m_ForceInfoId = 0;
	/// <summary>アリーナ用の勢力情報ID.</summary>
	/// <value>The force info identifier.</value>
	public int ForceInfoId {
		get {
			return m_ForceInfoId;
		}
		set {
			PvPSystem.Instance.m_ForceInfoId = value;
		}
	}

	/// <summary>
	/// アリーナで選択していいモンスターのクラスリスト
	/// </summary>
	private int[]	m_ClassList = null;
	/// <summary>アリーナで選択していいモンスターのクラスリスト.</summary>
	/// <value>The class list.</value>
	public int[] ClassList
	{
		get
		{
			// A missing list is replaced with a cached empty array, so callers can iterate without
			// a null check.
			if (m_ClassList == null) {
				m_ClassList = new int[0];
			}
			return m_ClassList;
		}
		set {
			PvPSystem.Instance.m_ClassList = value;
		}
	}

	/// <summary>
	/// 履歴期間
	/// </summary>
	/// <value>The history period.</value>
	public string HistoryPeriod { get; set; }

	/// <summary>おすすめモンスターID.</summary>
	/// <value>The recommend monster identifier.</value>
	public int RecommendMonsterId { get; set; }

	/// <summary>
	/// ★シーズン関連のID。
	/// 無い場合は-1
	/// </summary>
	/// <value>The seasonal identifier.</value>
	public int SeasonalId { get; set; }

	/// <summary>
	/// アリーナのイベント情報.
	/// </summary>
	private PvPEventData m_PvPEventData=null;
	public PvPEventData PvPEventData
	{
		get
		{
			// Event and stage data are created empty on first access; assigning null resets them
			// the same way.
			if (PvPSystem.Instance.m_PvPEventData == null) {
				PvPSystem.Instance.m_PvPEventData = new PvPEventData ();
			}
			return PvPSystem.Instance.m_PvPEventData;
		}
		set
		{
			PvPSystem.Instance.m_PvPEventData = value;
		}
	}


	/// <summary>
	/// アリーナのステージ情報.
	/// </summary>
	private PvPStageData m_PvPStageDataObject=null;
	public PvPStageData PvPStageDataObject
	{
		get
		{
			if (PvPSystem.Instance.m_PvPStageDataObject == null) {
				PvPSystem.Instance.m_PvPStageDataObject = new PvPStageData ();
			}
			return PvPSystem.Instance.m_PvPStageDataObject;
		}
		set
		{
			PvPSystem.Instance.m_PvPStageDataObject = value;
		}	
	}



	/// <summary>
	/// 対戦履歴リスト
	/// </summary>
	private List<PvPHistory> m_PvPHistoryList = null;
	// 対戦履歴リスト
	public List<PvPHistory> PvPHistoryList {
		get {
			// History, enemy-deck and enemy-status getters lazily create on the singleton, while
			// their setters assign this instance's field.
			if (PvPSystem.Instance.m_PvPHistoryList == null) {
				PvPSystem.Instance.m_PvPHistoryList = new List<PvPHistory> ();
			}
			return PvPSystem.Instance.m_PvPHistoryList;
		}
		set {
			m_PvPHistoryList = value;
		}
	}

    /// <summary>
	/// 対戦記録デッキリスト
	/// </summary>
	private List<PvPEnemyHistoryDeck> m_PvPEnemyHistoryDeck = null;
	// 対戦記録デッキリスト
	public List<PvPEnemyHistoryDeck> PvPHistoryDeck {
		get {
			if (PvPSystem.Instance.m_PvPEnemyHistoryDeck == null) {
				PvPSystem.Instance.m_PvPEnemyHistoryDeck = new List<PvPEnemyHistoryDeck> ();
			}
			return PvPSystem.Instance.m_PvPEnemyHistoryDeck;
		}
		set {
			m_PvPEnemyHistoryDeck= value;
		}
	}


	/// <summary>
	/// 対戦記録の相手ステータス
	/// </summary>
	private PvPHistoryEnemyStatus m_PvPHistoryEnemyStatus = null;
	// 対戦記録の相手ステータス
	public PvPHistoryEnemyStatus PvPHistoryStatus {
		get {
			if (PvPSystem.Instance.m_PvPHistoryEnemyStatus == null) {
				PvPSystem.Instance.m_PvPHistoryEnemyStatus = new PvPHistoryEnemyStatus ();
			}
			return PvPSystem.Instance.m_PvPHistoryEnemyStatus;
		}
		set {
			m_PvPHistoryEnemyStatus= value;
		}
	}

	/// <summary>
	/// フレ戦に枠に入ってるユーザリスト
	/// </summary>
	private List<PvPInfomation.LobbyInfo.FriendLobbyInfo> m_PvPFriendLobbyInfoList = null;

	/// <summary>フレ戦に枠に入ってるユーザリスト.</summary>
	/// <value>The friend lobby info list.</value>
	public List<PvPInfomation.LobbyInfo.FriendLobbyInfo> PvPFriendLobbyInfoList
	{
		get{
			if (PvPSystem.Instance.m_PvPFriendLobbyInfoList == null)
			{
				PvPSystem.Instance.m_PvPFriendLobbyInfoList = new List<PvPInfomation.LobbyInfo.FriendLobbyInfo>();
			}
			return PvPSystem.Instance.m_PvPFriendLobbyInfoList;
		}
		set
		{
			m_PvPFriendLobbyInfoList = value;
		}
	}


	/// <summary>
	/// チャンピオンシップ用のタイムアウトコントローラ
	/// </summary>
	private PvPTimeOutController       m_PvPTimeOutController = null;
	/// <summary>チャンピオンシップ用のタイムアウトコントローラ.</summary>
	/// <value>The time out contorller.</value>
	public PvPTimeOutController TimeOutContorller
	{
		// Null until ConnectServerSuccess adds the controller, and set back to null by
		// DeleteTimeOutController; every user here checks for null first.
		get{
			return m_PvPTimeOutController;
		}
	}

	#endregion

	/// <summary>
	/// ソケットの管理をするクラス
	/// </summary>
	private SocketSystem		m_socketSystem = null;
	/// <summary>ソケットの管理をするクラス.</summary>
	/// <value>The socket.</value>
	public static SocketSystem    Socket
	{
		get
		{
			// Goes through Instance and returns the current component reference, which is null
			// before StartSocketConnection and after DeleteSocketSystem.
			return PvPSystem.Instance.socketSystem;
		}
	}

	/// <summary>
	/// ソケットの管理をするクラス
	/// </summary>
	/// <value>The socket system.</value>
	public SocketSystem socketSystem
	{
		get
		{
			return m_socketSystem;
		}
	}

	/// <summary>
	/// 主要な情報を管理するクラス
	/// </summary>
	private PvPInfomation             m_pvpInfo = null;
	/// <summary>
	/// 外部からアクセスする用のstaticな対戦情報(nullチェックし忘れると遠くでNull参照エラーがいっぱい発生するので
	/// null check必須）.
	/// </summary>
	/// <value>The real PvP info instance.</value>
	public static PvPInfomation realPvPInfoInstance
	{
		// Unlike PvPInfo, this returns the field as is and never creates an instance, so it can be
		// used to test whether a match state currently exists.
		get{ return Instance.m_pvpInfo; }
	}



	/// <summary>
	/// is PvPInfomation.
	/// </summary>
	/// <value>The PvP info.</value>
	public PvPInfomation _PvPInfo
	{
		get
		{
			// Created on first access; ConnectServerFailure and ResetPvPSystem set the field back
			// to null, so the next access starts from a fresh PvPInfomation.
			if (m_pvpInfo == null)
			{
				m_pvpInfo = new PvPInfomation ();
			}
			return m_pvpInfo;
		}
	}

	/// <summary>
	/// is PvPInfomation.
	/// </summary>
	/// <value>The PvP info.</value>
	public static PvPInfomation PvPInfo
	{
		get { return Instance._PvPInfo; }
	}
	/// <summary> is GameInfo.</summary>
	/// <value>The game info.</value>
	public static PvPInfomation.GameInfo   GameInfo{
		// Both shortcuts go through _PvPInfo, so reading them also creates the match state if it
		// was cleared.
		get{    return Instance._PvPInfo.Game; }
	}
	/// <summary>is LobbyInfo.</summary>
	/// <value>The lobby info.</value>
	public static PvPInfomation.LobbyInfo  LobbyInfo{
		get{ return Instance._PvPInfo.Lobby; }
	}

	/// <summary>
	/// 接続先URL
	/// </summary>
	private string         _socketConnectURL = string.Empty;
	/// <summary>接続先のURL.</summary>
	/// <value>The socket connect UR.</value>
	public string socketConnectURL
	{
		get{
			return _socketConnectURL;
		}
		set{
			_socketConnectURL = value;
		}
	}

	/// <summary>取得したサーバーID.</summary>
	/// <value>The socket identifier.</value>
	private int		m_SocketNum = -1;
	/// <summary>取得したサーバーID.</summary>
	/// <value>The socket identifier.</value>
	public int SocketNum
	{
		// Stays -1 until GetSocketIndexSuccess stores the server's "wsNo" value; values of 0 or
		// below mean no usable socket server.
		get{return m_SocketNum;}
		set{m_SocketNum = value;}
	}

	/// <summary>
	/// ユーザーID
	/// </summary>
	private int		userID = -1;
	/// <summary>
	/// ユーザーID.
	/// </summary>
	/// <value>The user I.</value>
	public int UserID
	{
		get{
			// The master-data user ID is read once and cached on first use; negative values mean
			// "not read yet".
			if (userID < 0) {
				userID = masterDataManager.Instance.userDataInfo.UserId;
			}
			return userID;
		}
	}

	/// <summary>ソケット通信が失敗した時のコールバック用.</summary>
	/// <value>The connection failure.</value>
	private System.Action<string, string> connectionFailure_callback;
	/// <summary>ソケットの接続スタート.</summary>
	/// <param name="failure">Failure.</param>
	public void StartSocketConnection(System.Action<string, string> failure)
	{
		// Stored before the checks so that ConnectServerFailure, called on any early exit below,
		// can report through it.
		connectionFailure_callback	= failure;

		// With no match state or no selected mode there is nothing to configure.
		// ConnectServerFailure invokes the callback only when m_pvpInfo is non-null, so a null
		// m_pvpInfo returns without reporting.
		if (m_pvpInfo == null || m_pvpInfo.CurrentPvPType == PvPInfomation.PvPType.NONE) {
			ConnectServerFailure ();
			return;
		}

		//ソケットコントローラを作る.
		if (m_socketSystem == null) {
			// The socket component goes on the singleton's object, and one already created is
			// reused on a second call.
			m_socketSystem = go.AddComponent<SocketSystem>();
		}

		float pieceSecond = 0f;
		float keepAliceSecond = 0f;
		float timeOutSecond = 0f;
		bool isError = false;

		// Each mode has its own piece-send interval, guest keep-alive, timeout and MessagePack
		// flag in master data; any other mode is treated as a connection failure.
		switch (m_pvpInfo.CurrentPvPType) {
		case PvPInfomation.PvPType.BATTLE_ARENA:
			pieceSecond 	 = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.PieceSendSec;
			keepAliceSecond  = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.GuestKeepAliveSec;
			timeOutSecond    = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.TimeOutSec;
			_useMessagePack	 = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.UseMessagePack;
			break;
		case PvPInfomation.PvPType.CHAMPIONSHIP:
			pieceSecond		  = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.PieceSendSec;
			keepAliceSecond   = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.GuestKeepAliveSec;
			timeOutSecond	  = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.TimeOutSec;
			_useMessagePack	 = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.UseMessagePack;
			break;
		default:
        	//ここには来ない
			ConnectServerFailure();
			isError = true;
			break;
		}

		// The default branch has already run ConnectServerFailure, so continuing would configure a
		// socket for a state that was just cleared.
		if (isError == true) {
			//エラーがあったら何もしない.
			return;
		}

		//ソケットコントローラに周期情報を与える.
		m_socketSystem.SetTimeInsterval (pieceSecond, keepAliceSecond, timeOutSecond);

		//ユーザーIDをソケットシステムに登録
		m_socketSystem.playerID = UserID;

		//ワールドサーバへの接続.
		if (!string.IsNullOrEmpty (_socketConnectURL)) {
			m_socketSystem.SetSocketIOConnection(this.gameObject, ConnectServerSuccess, ConnectServerFailure, _socketConnectURL, _useMessagePack, m_pvpInfo.CurrentSocketIndexType );
		}else{
			ConnectServerFailure ();
		}
	}

	/// <summary>
	/// コイン交換ポップアップ用の文字列
	/// </summary>
	private string m_pvpCoinExchangePopStr = string.Empty;
	/// <summary>コイン交換ポップアップ用の文字列.</summary>
	/// <value>The pvp coin exchange pop string.</value>
	public string pvpCoinExchangePopStr
	{
		get{
			return m_pvpCoinExchangePopStr;
		}
		set{
			m_pvpCoinExchangePopStr = value;
		}
	}

	/// <summary>サーバとの接続に成功した時.</summary>
	private void ConnectServerSuccess()
	{
        // Runs after the socket connects: it marks this player connected, attaches the timeout
        // controller, and registers the main-state receiver.
        Debug.Log("connect socket server success!");

        if (m_pvpInfo != null) {

			// ユーザーIDのセット
			m_pvpInfo.MyStatus.SetPlayerID (userID);
			// The main state starts at NONE right after connecting; lobby or game code moves it
			// on, and Update does nothing until it reaches a lobby, matching, select or game
			// state.
			m_pvpInfo.MyStatus.MAIN_STATE = PvPInfomation.MainState.NONE;
			m_pvpInfo.MyStatus.IsConnect = true;
			m_pvpInfo.MyStatus.NickName = masterDataManager.Instance.userDataInfo.Name;

			//タイムアウト用のコントローラを追加
			m_PvPTimeOutController = this.gameObject.AddComponent<PvPTimeOutController> ();
			// バックグラウンド操作検知用の機能を動かす
			m_PvPTimeOutController.StartDetectAirPlaneMode();
			// pingの送信を開始する
			m_PvPTimeOutController.StartPingPongMe();
		}

		// addCheckResponse is called on the socket before ReceiveMainState is registered as a
		// receive action.
		if (m_socketSystem != null) {
			m_socketSystem.addCheckResponse();
			m_socketSystem.addReceiveAction( ReceiveMainState );

			//まだ相手がいない（自分の意思でルーム作成だったり、なんであれ相手がいないことを通知（再送処理判定を通す）
            m_socketSystem.setCheckUserIDList(new List<int>());
        }
	}

	/// <summary>サーバへ接続失敗した時.</summary>
	private void ConnectServerFailure()
	{
		// Sends the localized disconnect title and message to the stored callback, then drops the
		// socket, the timeout controller and the whole match state, so the next PvPInfo access
		// starts clean.
		if (m_pvpInfo != null) {
			//-- まだ何にも切り替わっていないのにサーバからの切断なのでサーバが壊れているか、メンテが入ってる.
			if (connectionFailure_callback != null) {
				connectionFailure_callback(UIManager.LocalizeTitleKey("ERROR_DISCONNECT_SOCKET_SERVER", null),UIManager.LocalizeKey("ERROR_DISCONNECT_SOCKET_SERVER", null));
			}

			//ソケット読み込みに失敗した時に必要なのかわからないが、念のため.
			DeleteSocketSystem ();
			//念のため.
			DeleteTimeOutController ();

			// IsConnect is cleared on the old object before the reference is dropped, so anything
			// still holding that PvPInfomation sees the disconnection.
			m_pvpInfo.MyStatus.IsConnect = false;
			m_pvpInfo = null;
		}
	}


	#region SocketIndex
	/// <summary>取得成功した時.</summary>
	private void GetSocketIndexSuccess()
	{
        // UpdateSockeTimeData runs first because it may replace userTemporary.m_sSocketUrl, which
        // is read below as the URL template.
        Debug.Log("get socket list success!");

        //タイムの取得.
        UpdateSockeTimeData();

        JSONObject result = null;
		int index = -1;
		// index stays -1 when either temporary store or the API result is missing, which takes the
		// non-socket lobby path below.
		if (masterDataManager.Instance.userTemporary != null && masterDataManager.Instance.resultTemporary!=null) {
			result = masterDataManager.Instance.resultTemporary.GetActivityResponse(APIRequest.REQUEST_ID.GET_SOKET_SERVER_URL_INDEX);
			if(result != null){
				index = result.GetInt("wsNo", 0);
                Debug.Log("result is not null =========================================== ");
            }
		}
        Debug.Log(" socket index is = " + index);

		m_SocketNum = index;

		// A server number of 0 or less means no socket server was assigned; the lobby is created
		// without socket use and no URL is built.
		if (m_SocketNum <= 0) {
			if (m_pvpLobbySystem != null) {
				m_pvpLobbySystem._CreateLobby(false);
			}
			return;
		}


		string connectUrlSample = masterDataManager.Instance.userTemporary.m_sSocketUrl;

		var ProtocolAndPort = string.Empty;

        // Single-digit numbers get a leading zero so the inserted part is at least two digits:
        // wsNo 7 becomes "07", while 12 stays "12".
        if (m_SocketNum > 0 && m_SocketNum < 10)
        {
			ProtocolAndPort = ProtocolAndPort + "0" + m_SocketNum.ToString();
		}
		else if (m_SocketNum >= 10)
		{
			ProtocolAndPort = m_SocketNum.ToString ();
		}

		if (m_pvpLobbySystem != null) {
			// Without a URL template there is nothing to fill in, so the lobby falls back to the
			// non-socket path.
			if (string.IsNullOrEmpty (connectUrlSample) || string.IsNullOrEmpty (ProtocolAndPort)) {
				m_pvpLobbySystem._CreateLobby(false);
			} else {
				// The padded server number is passed with the template to UIUtil.Format, the
				// NpAddrController suffix is appended, and the result is stored for
				// StartSocketConnection before the lobby is told it may use sockets.
				connectUrlSample = UIUtil.Format(connectUrlSample, ProtocolAndPort);
                _socketConnectURL = connectUrlSample + NpAddrController.GetSocketUrl();
                m_pvpLobbySystem._CreateLobby(true);
			}
		}
	}



	/// <summary>取得失敗した時.</summary>
	private void GetSocketIndexFailure()
	{
		// A failed index request leads to the same non-socket lobby path as an invalid server
		// number.
		if (m_pvpLobbySystem != null) {
			m_pvpLobbySystem._CreateLobby (false);
		}
	}



	/// <summary> update indices.</summary>
	private void UpdateSockeTimeData()
	{
		// Starts from an UpdateType built with false and switches on the championship update only
		// in championship mode, so CreateTimeData refreshes the timing set for the current mode.
		response_GET_SOKET_SERVER_URL.UpdateType _updateType = new response_GET_SOKET_SERVER_URL.UpdateType( false );
		// PvPInfo creates the match state if it is missing, so the m_pvpInfo check below passes
		// whenever this line ran.
		if( PvPInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP )
		{
			_updateType.UpdateChampionship = true;
		}

		JSONObject result = null;
		if (masterDataManager.Instance.userTemporary != null && masterDataManager.Instance.resultTemporary!=null) {
			result = masterDataManager.Instance.resultTemporary.GetActivityResponse(APIRequest.REQUEST_ID.GET_SOKET_SERVER_URL);
			if(result != null){
				//------メモリに保存-------

				response_GET_SOKET_SERVER_URL ssData = new response_GET_SOKET_SERVER_URL(result);
				//保存はピースタイムアウトだけなので、urlは取っても入れない.
				ssData.CreateTimeData(_updateType);
				// The match state re-reads its timing values after CreateTimeData has stored the
				// new data.
				if (m_pvpInfo != null) {
					m_pvpInfo.UpdateSocketTimeInfo();
				}

				//主にURL周りの変更を行っている
				UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
				// The cached URL template is replaced only by a non-empty value, so a response
				// without a URL keeps the previous template.
				if (!string.IsNullOrEmpty (ssData.SocketUrl)) {
					userTemporary.m_sSocketUrl = ssData.SocketUrl;
				}
			}
		}
	}
	#endregion

	#region Life Speciality

	/// <summary>
	/// Asks the server, through the socket, about paying life for the current battle; nothing is
	/// sent when no socket exists.
	/// </summary>
	public void RequestPayLife(){

		if (Socket != null) {
			Socket.addReceiveAction( ReceiveRequestPayLife );

			Dictionary<string, int> param = new Dictionary<string, int> ();
			// The battle id comes from the current dungeon start data, so this must run after that
			// data has been set for the arena battle.
			param.Add ("battleId", masterDataManager.Instance.worldQuestData.dungeonStartData.ArenaBattleId);

			// VIA_SERVER with no recipients sends the request to the server only; the chosen
			// activity code below decides which handler receives it.
			Message outCallMe = new Message (SendCategory.VIA_SERVER, null, null, Instance.UserID, PvPInfo.CurrentSocketIndexType);

			// Championship matches use the championship code and every other mode uses the arena
			// code; ReceiveRequestPayLife accepts a reply under either code.
			if (PvPInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP) {
				outCallMe.socketAddActivityList (ChampionshipScoketAccessKey.PAYMENT_LIFE, param);
			} else {
				outCallMe.socketAddActivityList (PvPSocketAccessKey.PAYMENT_LIFE, param);
			}

			Socket.AddMessage (outCallMe);
		}
	}

	private void ReceiveRequestPayLife( JSONObject _json){
		// Every receive action sees every incoming message, so anything without a payment-life
		// entry under either code is ignored.
		if (_json == null || (_json [PvPSocketAccessKey.PAYMENT_LIFE] == null && _json [ChampionshipScoketAccessKey.PAYMENT_LIFE] == null) ) {
			return;
		}

		// In an NPC battle, once the payment reply arrives, both the socket and the timeout
		// controller are removed.
		if (PvPInfo.IsNPCBattle () == true)
		{
			Instance.DeleteSocketSystem ();
			Instance.DeleteTimeOutController ();
		}
	}
	#endregion

	/// <summary>
	/// 通常ポイントと、決勝CP取得でBGMが変わる
	/// チャンピオンシップ以外はtrueが帰ってきてTrueに従ってBGMを切り替えるとアリーナが流れるだけなので、常に通常ポイントのBGMになる
	/// </summary>
	/// <returns><c>true</c>, if beat BG was ised, <c>false</c> otherwise.</returns>
	public bool IsBeatBGM()
	{
		// Only championship semifinals and finals return false; with no match state, any other
		// mode, or earlier championship rounds the result is true.
		if (m_pvpInfo == null) {
			return true;
		}

		if (m_pvpInfo.CurrentPvPType != PvPInfomation.PvPType.CHAMPIONSHIP) {
			return true;
		}

		if (m_pvpInfo.CurrentRoundType == PvPInfomation.RoundType.SEMIFINALS ||
			m_pvpInfo.CurrentRoundType == PvPInfomation.RoundType.FINAL) {
			return false;
		}
		return true;

	}


    #region Func Time
    /// <summary>
    /// 指定秒数後に、メソッドを実行する
    /// </summary>
    /// <param name="_time"></param>

    public void DoFuncWait(float _time, System.Action _func)
	{
		// A zero or negative delay is turned into one second rather than running the action at
		// once; for example, 0 waits 1 second.
		if (_time <= 0f) {
			_time = 1f;
		}

		StartCoroutine (_DoFuncWait (_time, _func));
	}
	private IEnumerator _DoFuncWait(float _time, System.Action _func)
	{
		// The action runs on the main thread after the delay, and a null action simply ends the
		// coroutine.
		yield return new WaitForSeconds (_time);

		if (_func != null) {
			_func ();
		}
	}

    /// <summary>
    /// 前に使った処理を残したまま、新しい処理を差し込んで、
    /// 指定秒数ごとに繰り返し実行する
    /// </summary>
    /// <param name="_time">Time.</param>
    /// <param name="_func">Function.</param>
    private bool m_isStartRoutine = false;
	/// <summary>
	/// Shared state for the repeating routine: a multicast delegate collecting every registered
	/// action, and an interval that the latest call overwrites.
	/// </summary>
	private System.Action	m_RoutineFunc = null;
	private float 		m_RoutineTime = 0f;

	public void DoFuncRoutineWait(float _time, System.Action _func)
	{
		if (_func != null) {
			// Actions are combined with +=, so registering A and then B runs A then B on every
			// tick, and registering the same action twice runs it twice.
			m_RoutineFunc += _func;
		}

		// A zero or negative interval becomes 3 seconds; a new value is picked up after the wait
		// already in progress ends.
		if (_time > 0f) {
			m_RoutineTime = _time;
		} else {
			m_RoutineTime = 3f;
		}

		// The flag keeps a single coroutine running; later calls only add actions or change the
		// interval.
		if (m_isStartRoutine == false) {
			m_isStartRoutine = true;
			// Started by name so StopFuncRoutineWait can stop it with StopCoroutine by the same
			// string, which Unity requires for name-started coroutines.
			StartCoroutine ("_DoFuncRoutineWait");
		}
	}
	public void StopFuncRoutineWait()
	{
		// Clearing the flag and all registered actions ensures that even a loop that is still
		// running does nothing more after its current wait.
		m_isStartRoutine = false;
		m_RoutineFunc = null;
		StopCoroutine ("_DoFuncRoutineWait");
	}
	private IEnumerator _DoFuncRoutineWait()
	{
		//checkバッティングなど実行処理が何もない時は抜ける
		if (m_RoutineFunc == null) {
			// If no action is registered when the coroutine starts it exits and clears
			// m_isStartRoutine, so a later call can start it again.
			m_isStartRoutine = false;
			yield break;
		}

		// The interval is read again on each pass, so a later DoFuncRoutineWait call with a new
		// time changes the spacing of the following ticks.
		while (m_isStartRoutine == true) {
			if (m_RoutineFunc != null) {
				m_RoutineFunc();
			}

			yield return new WaitForSeconds (m_RoutineTime);
		}
	}
	#endregion

    //------ロジック関連------
    #region UnityFunc


    private void Update()
	{
		// Per-frame dispatch by this player's main state: lobby, matching and select drive the
		// lobby subsystem, GAME drives the game subsystem, and any other state does nothing.
		if (m_pvpInfo != null)
		{
			if( m_pvpInfo.MyStatus.MAIN_STATE == PvPInfomation.MainState.LOBBY ||
				m_pvpInfo.MyStatus.MAIN_STATE == PvPInfomation.MainState.MATCHING ||
				m_pvpInfo.MyStatus.MAIN_STATE == PvPInfomation.MainState.SELECT )
			{
				if (m_pvpLobbySystem != null) {
					m_pvpLobbySystem.UpdateLobby ();
				}
			}else 
			if( m_pvpInfo.MyStatus.MAIN_STATE == PvPInfomation.MainState.GAME )
			{
				// The game subsystem is advanced only once it has been created through
				// pvpGameSystem.
				if (m_pvpGameSystem != null) {
					m_pvpGameSystem.UpdateGame ();
				}
			}
		}
	}


	/// <summary>
	///　バックグラウンドへの遷移をした時、復帰した時.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	void OnApplicationPause(bool pauseStatus){

		// Unity calls this with true when the app is suspended and false when it returns to the
		// foreground.
		if (pauseStatus) {
			//バックグラウンドへ遷移したときの処理を入れる.
			Debug.Log ("go to back ground. send my status to Others.");

			if (m_pvpInfo != null) {
				// The current state is saved before being replaced with BACKGROUND so the resume
				// branch can restore it.
				m_pvpInfo.BeforeMainState = m_pvpInfo.MyStatus.MAIN_STATE;
				m_pvpInfo.MyStatus.MAIN_STATE = PvPInfomation.MainState.BACKGROUND;
				// The background-death flag is reset at each suspension so only this stay in the
				// background is judged.
				m_pvpInfo.MyStatus.IsBackGroundDead = false;

				//バックグラウンド集計用.
				m_pvpInfo.GoToBackGroundNum++;
				// Network status before suspension is recorded; together with the status after
				// resume it feeds AddBackgroundNetworkLog and IsDeadNetworkHist.
				m_pvpInfo.IsAliveBeforeBackground = !UIUtil.isNetworkDead();

				//遷移を自分以外に伝える.
				SendMainState ();

				//バックグラウンド用にフラグを管理する処理を入れる.
				if (m_PvPTimeOutController != null)
				{
					m_PvPTimeOutController.GoToBackGround();
				}

				//タイムアウト関係の集計を行う.
				if (m_socketSystem != null)
				{
					//バックグラウンドの間はタイムアウトとバッティングは処理をしない.
					m_socketSystem.DoNotUseTimeOut();
				}

				//ロビーにバックグラウンドへの遷移を伝える.
				if (m_pvpLobbySystem != null && PvPInfo.MyStatus.MAIN_STATE != PvPInfomation.MainState.GAME)
				{
					m_pvpLobbySystem.GoToBackGroundLobby();
				}
			}
		} else {
			//バックグラウンドから復帰した時の処理を入れる（実際はこのタイミングは、ただのフォアグラウンドへの移行時で、復帰していない時もある）.
			Debug.Log("back from background. ");

			if (m_pvpInfo != null) {

				// Restores the state saved on suspension; if the app resumes without an earlier
				// pause in this match, BeforeMainState holds whatever PvPInfomation initialised it
				// to.
				m_pvpInfo.MyStatus.MAIN_STATE = m_pvpInfo.BeforeMainState;
				// Recorded before the log entry is added so the entry can compare the before and
				// after network status.
				m_pvpInfo.IsAliveAfterBackground = !UIUtil.isNetworkDead();
				m_pvpInfo.AddBackgroundNetworkLog();

				//●リザルトが切れた対策.
				//とにかく復帰を相手に伝えるようにする.
				if (m_PvPTimeOutController != null)
				{
                    //タイムアウトの再開とホストの遅延削除処理 + 相手の復帰ws
                    m_PvPTimeOutController.ResumFromBackGround();
                    //相手に復帰を伝える
                    SendMainState(true);
				}

				//バックグラウンドから復帰し、タイムアウト処理を再開する.
				if (m_socketSystem != null)
				{
					// Timeouts were switched off on suspension with DoNotUseTimeOut and are
					// switched back on here before the forced-timeout check runs.
					m_socketSystem.UseTimeOut();
				}

				// Runs after the timeout controller resumed, because ForceTimeOut hands its error
				// to that controller.
				CheckResumeBackGround();

				//ロビーにバックグラウンドからの復帰を伝える.
				if (m_pvpLobbySystem != null && PvPInfo.MyStatus.MAIN_STATE != PvPInfomation.MainState.GAME)
				{
					m_pvpLobbySystem.ResumeFromBackGroundLobby();
				}
            }
		}
	}

	/// <summary>
	/// バックグラウンドから復帰するタイミングで、OSに強制終了されていたら強制タイムアウトを呼ぶ.
	/// </summary>
	private void CheckResumeBackGround(){

		if (m_pvpInfo == null || m_PvPTimeOutController == null) {
			return;
		}
		switch (m_pvpInfo.CurrentPvPType) {
		case PvPInfomation.PvPType.BATTLE_ARENA:
			//OSに強制終了されたか調査
			if (masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.IsEnableBackGroundDead &&
				m_pvpInfo.IsDeadNetworkHist()) {//ネットワーク断があったか.
				// When background death detection is on for arena and the network log shows a
				// drop, the match is timed out right away without looking at the count limit.
				ForceTimeOut ();
			} else {
				//バックグラウンド復帰回数で強制タイムアウト
				int maxNum = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.GoBackGroundLimitNum;
				// The count limit applies only when it is above 1, and trips once the background
				// count exceeds it. Example: limit 3 lets three suspensions pass and forces a
				// timeout on the fourth resume; a limit of 0 or 1 disables the check.
				if (maxNum > 1 && maxNum < m_pvpInfo.GoToBackGroundNum)
				{
					ForceTimeOut ();
				}
			}	
			break;
		case PvPInfomation.PvPType.CHAMPIONSHIP:
			// Championship uses the same two rules with its own master-data settings.
			if (masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.IsEnableBackGroundDead &&
				m_pvpInfo.IsDeadNetworkHist()) {
				ForceTimeOut ();
			} else {
				int maxNum = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.GoBackGroundLimitNum;
				if (maxNum > 1 && maxNum < m_pvpInfo.GoToBackGroundNum)
				{
					ForceTimeOut ();
				}
			}
			break;
		default:
			//ここには来ない
			break;
		}
	}
	private void DumpResumeBackGroundLog(){

	}

	/// <summary>
	/// Builds a timeout error for this player in the current main state, tagged by CallBy, and
	/// passes it to the timeout controller; without a controller nothing happens.
	/// </summary>
	private void ForceTimeOut(){
		Debug.Log ("call Force TimeOut");
		if (m_PvPTimeOutController != null) {
			// The user ID is passed to the constructor and set again with SetUserID, both with the
			// same value.
			PvPError pvpErr = new PvPError (PvPInfo.MyStatus.MAIN_STATE, Instance.UserID);
			pvpErr.CallBy = "ForceTimeOut";
			pvpErr.SetUserID(Instance.UserID);

			m_PvPTimeOutController.CallTimeOut (pvpErr);
		}
	}
    #endregion



	/// <summary>
	/// 自分の状態を自分以外に伝える.
	/// </summary>
	public void SendMainState( bool _resum = false ){
		// Sends only when the socket and match state exist and at least one opponent is known, so
		// states before matching are never broadcast.
		if (m_socketSystem != null && m_pvpInfo != null && m_pvpInfo.OtherUserList != null && m_pvpInfo.OtherUserList.Count > 0) {

			// SEND_ONCE addressed to OtherUserList reaches only the opponents, and
			// ReceiveMainState on their side reads the same keys.
			Message sendMessage = new Message (SendCategory.SEND_ONCE, null, null, UserID, PvPInfo.CurrentSocketIndexType);

			sendMessage.socketAddToList (m_pvpInfo.OtherUserList);

			// The state travels as its enum integer under "S"; during suspension this is
			// BACKGROUND because OnApplicationPause sets it before calling here.
			sendMessage.socketAddDataList (PvPKey.STATE, (int)PvPInfo.MyStatus.MAIN_STATE);

			// 状態遷移によるResume送信
			if (_resum == true) {
				// The "RM" flag with value 1 marks the message as a resume, which makes the
				// receiver call OtherResumFromBackGround.
				sendMessage.socketAddDataList (PvPKey.RESUM, 1);
			}
			m_socketSystem.Send (sendMessage);
		}
	}

	/// <summary>
	/// Handles main-state messages from opponents that SendMainState sent; registered as a receive
	/// action in ConnectServerSuccess.
	/// </summary>
	private void ReceiveMainState (JSONObject data){
		//最初非同期でしたが何かあったら嫌なので同期にします.

		if (data [PvPKey.STATE] == null) {
			return;
		}
		// A missing sender gives 0, which then fails the known-opponent check below.
		int fromUserID = data.GetInt ("from", 0);
		// Messages from users who are not in OtherUsers are dropped, so a stray or late sender
		// cannot change any stored opponent state.
		if (m_pvpInfo != null && m_pvpInfo.OtherUsers != null && m_pvpInfo.OtherUsers.ContainsKey(fromUserID)) {
			PvPInfomation.MainState state = (PvPInfomation.MainState)data.GetInt (PvPKey.STATE, (int)PvPInfomation.MainState.NONE);
			// NONE is both the default for a missing value and a state that is never stored, so it
			// cannot overwrite a known opponent state.
			if (state != PvPInfomation.MainState.NONE) {
				m_pvpInfo.OtherUsers [fromUserID].MAIN_STATE = state;

				// The resume notice is forwarded only when a timeout controller exists; the state
				// above has already been stored either way.
				if (data [PvPKey.RESUM] != null && m_PvPTimeOutController != null) {
					m_PvPTimeOutController.OtherResumFromBackGround (fromUserID);
					
				}

				// An opponent entering the background is reported to the timeout controller, which
				// keeps per-opponent background flags.
				if( state == PvPInfomation.MainState.BACKGROUND &&
					m_PvPTimeOutController != null)
				{
					m_PvPTimeOutController.OtherGoToBackGround (fromUserID);
				}
			}
		}
	}

	#region END SYSTEM
    /// <summary>
    /// 対戦をキャンセルする
    /// </summary>
    public void CancelMatching()
	{
		// Stops the repeating routine, clears lobby data and removes the socket and timeout
		// components, but keeps the match state object, unlike ResetPvPSystem.
		StopFuncRoutineWait ();

		if (m_pvpInfo != null) {
			m_pvpInfo.Lobby.ResetLobbyInfo ();
		}

		DeleteSocketSystem ();
		DeleteTimeOutController ();
	}


	/// <summary>
	/// システムを再構築が必要なので１からはじめたい時に呼ぶメソッド.
	/// </summary>
	public void ResetPvPSystem()
	{
		// Full teardown: the routine stops, the match state is reset and dropped, both components
		// are removed, and the singleton's GameObject is destroyed so the next Instance access
		// rebuilds everything.
		StopFuncRoutineWait ();

		if (m_pvpInfo != null) {
			m_pvpInfo.ResetInfomation ();
			m_pvpInfo = null;
		}

		DeleteSocketSystem ();

		DeleteTimeOutController ();

		// Destroy is deferred by Unity to the end of the frame, so this object still runs until
		// then; the static accessors see it as null afterwards.
		Destroy (go);

	}


	/// <summary>
	/// ソケットを使用しないのでコンポーネントを削除する.
	/// </summary>
	public void DeleteSocketSystem()
	{
		// ResetSocket runs before the reference is cleared so the socket can close its connection
		// while still reachable.
		if (m_socketSystem != null) {
			//-- Socket通信を切断する用の処理を実装する.
			m_socketSystem.ResetSocket ();
			// Clearing the field before destroying the component makes isSocketActive and Socket
			// report no socket straight away.
			m_socketSystem = null;

			try
			{
				// Any exception from finding or destroying the component is swallowed so teardown
				// always finishes.
				Destroy (go.GetComponent<SocketSystem> ());
			}catch(System.Exception){
			}
			
		}
	}

	/// <summary>
	/// もうタイムアウトのチェックなどの必要がなくなった場合、コンポーネントを削除する.
	/// </summary>
	public void DeleteTimeOutController()
	{
		// The controller is reset and air-plane-mode detection stopped before the component is
		// destroyed, matching the start order in ConnectServerSuccess.
		if (m_PvPTimeOutController != null) {
			//-- タイムアウトコントローラを解除する.
			m_PvPTimeOutController.ResetTimeOutController ();
			//エアプレーンモード解除.
			m_PvPTimeOutController.StopDetectAirPlaneMode();

			// Cleared first so later null checks in pause handling, SendMainState and
			// ReceiveMainState skip the controller at once.
			m_PvPTimeOutController = null;

			try{
				Destroy(go.GetComponent<PvPTimeOutController>());
			}catch( System.Exception){
			}
		}
	}
	#endregion

	/// <summary>
	/// 対戦の通常情報を取ってくる（主にリザルトと通知用）.
	/// </summary>
	/// <returns>The pv p infomation general log.</returns>
	public string GetPvPInfomationGenralLog(){
		// Builds a compact summary that is non-empty only when something unusual was seen: too
		// many suspensions, a long background state log, or air-plane mode.
		StringBuilder log = new StringBuilder ();
		try {
			if (realPvPInfoInstance != null) {
				PvPInfomation pvpInfo = realPvPInfoInstance;


				// 2 is the threshold for any mode other than arena or championship; those two
				// modes read their threshold from master data.
				int reportLogNum = 2;
				if (pvpInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP) {
					reportLogNum = masterDataManager.Instance.userTemporary.m_SocketTimeData.Championship.ReportLogBackGroundNum;
				} else if (pvpInfo.CurrentPvPType == PvPInfomation.PvPType.BATTLE_ARENA) {
					reportLogNum = masterDataManager.Instance.userTemporary.m_SocketTimeData.PvP.ReportLogBackGroundNum;
				}

				bool isGetSome = false;
				//バックグラウンドにいった回数.
				if (pvpInfo.GoToBackGroundNum > reportLogNum) {
					// The count is written only when it strictly exceeds the threshold; for
					// example, with threshold 2, three suspensions give "bgNum:3".
					log.Append("bgNum:" + pvpInfo.GoToBackGroundNum.ToString());
					isGetSome = true;
				}

				//バックグラウンド中の状態履歴.
				if (pvpInfo.BackgroundNetworkStateLog != null &&
					pvpInfo.BackgroundNetworkStateLog.Count > reportLogNum) {
					
					// The log is summarized by counting entries per enum value, not by listing
					// them in order.
					log.Append("_StateLog");
					foreach (PvPInfomation.BackgroundNetworkState state in 
						Enum.GetValues (typeof(PvPInfomation.BackgroundNetworkState))) {
						// NONE is skipped; every other enum value is written as "-value:count",
						// including values with a count of 0.
						if (state == PvPInfomation.BackgroundNetworkState.NONE) {
							continue;
						}


						int num = 0;
						for(int i = 0; i < pvpInfo.BackgroundNetworkStateLog.Count; i++){
							if( pvpInfo.BackgroundNetworkStateLog[i] == (int)state){
								num++;
							}
						}

						// Values are written as their integers, so reading a report needs the
						// BackgroundNetworkState enum numbering.
						log.Append("-" + (int)state + ":" + num.ToString());
					}
					isGetSome = true;
				}

				// The flag is only added when air-plane mode was seen, so its text is always
				// "True".
				if (pvpInfo.IsEnableAirPlaneMode) {
					log.Append ("_AirPlane:" + pvpInfo.IsEnableAirPlaneMode.ToString ());
					isGetSome = true;
				}

				// Context fields are appended only after one of the triggers above fired, so a
				// normal match yields an empty string.
				if (isGetSome) {

					//対戦種類
					log.Append("_type:" + pvpInfo.CurrentPvPType.ToString ());

					//--- LobbyID.
					log.Append ("_Lobby:" + pvpInfo.LobbyID.ToString ());

					//--- タイムアウトの原因.
					log.Append ("_reason:" + ((int)pvpInfo.ReasonType).ToString ());

					//-- タイムアウトを検証用に使う場合は、返し呼んだ人の情報を返す.
					if (!string.IsNullOrEmpty (pvpInfo.TimeOutCallBy)) {
						log.Append ("_callBy:" + pvpInfo.TimeOutCallBy);
					}

					//-- Socketの接続が切れているか.
					if (Socket != null) {
						// The liveness flag is written only while a socket component exists.
						log.Append ("_isAlive:");
						log.Append(Socket.isAlive());
					}

					//-- 相手のLobbyID 複数人の時も一応表示させる.
					log.Append(pvpInfo.OtherUsers.Aggregate(new StringBuilder (), (_sb, _data) =>
					{
						// Each opponent adds "_user=ID_Lobby:lobby", so matches with several
						// opponents list all of them in dictionary order.
						return _sb.Append("_user=" + _data.Value.userID +"_Lobby:"+ _data.Value.MyLobbyID);
					}).ToString());

				}
			}
		} catch (System.Exception e) {
			// Any failure while building the text is reported inside the returned text, so this
			// method never throws to callers.
			log.Append ("GetPvPInfomationGenralLog:" + e.Message);
		}
		return log.ToString ();
	}

	/// <summary>
	/// エラー報告用にpvp内の情報を文字列出力.
	/// </summary>
	/// <returns>The pvp infomation from error text.</returns>
	public string GetPvpInfoForErrorReport(){
		// Unlike the general log, this always produces text, starting with "SELF=" and adding
		// match details only when a match state exists.
		string result = null;
		try {
			// 64 is only the starting capacity; StringBuilder grows as opponents are appended.
			StringBuilder log = new StringBuilder (64);

			log.Append ("SELF=");
			if (realPvPInfoInstance != null) {
				PvPInfomation pvpInfo = realPvPInfoInstance;
				log.Append ("type:");
				log.Append (pvpInfo.CurrentPvPType);
				log.Append ("_"); 
				log.Append ("Lobby:");
				log.Append(pvpInfo.LobbyID);
				log.Append ("_"); 
				log.Append ("GASTE:");
				log.Append (pvpInfo.MyStatus.GAME_STATE);
				log.Append (",");
				// Each opponent adds user id, lobby id and game state, each entry ending with a
				// comma.
				foreach( int id in pvpInfo.OtherUsers.Keys){
					log.Append ("user=");
					log.Append(pvpInfo.OtherUsers[id].userID);
					log.Append ("_"); 
					log.Append ("Lobby:");
					log.Append(pvpInfo.OtherUsers[id].MyLobbyID);
					log.Append ("_"); 
					log.Append ("GASTE:");
					log.Append (pvpInfo.OtherUsers[id].GAME_STATE);
					log.Append (",");
				}
			}
			// The liveness flag is written only while a socket component exists, as in the general
			// log.
			if (Socket != null) {
				log.Append ("isAlive=");
				log.Append (Socket.isAlive());
			}

			result = log.ToString ();
		} catch (System.Exception e) {
			// On failure the partial text is discarded and only the error message is returned.
			result = "GetPvpInfoForErrorReport:" + e.Message;
		}
		return result;
	}

    /// <summary>各MissionList に設定するIRewardItemを実装するために利用するクラス.</summary>
    public class ArenaMissionData : Mission, IRewardItem{

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="json">Json.</param>
		/// <param name="tabType">Tab type.</param>
		public ArenaMissionData( JSONObject json, MissionTabType tabType ) : base( json, tabType ){
		}

		/// <summary>
		/// 完了状態.
		/// </summary>
		/// <value>The status.</value>
		public EventCompletionRewardData.RewardStatus Status {
			// RECEIVED is reported as soon as the mission is cleared, whatever IsAlreadyReceive
			// holds; uncleared missions report CONTINUE.
			get {
				return IsClear ? EventCompletionRewardData.RewardStatus.RECEIVED : EventCompletionRewardData.RewardStatus.CONTINUE;
			}
		}

		/// <summary>
		/// タイトル文字列.
		/// </summary>
		/// <value>The title.</value>
		public string Title {
			get {
				// Names the first prize through AssetData with a count of 1; a mission without
				// prizes gets an empty title.
				return PrizeData != null ? AssetData.GetAssetName( PrizeData.PrizeCategory , PrizeData.PrizeValue , 1 ) : String.Empty;
			}
		}


		/// <summary>
		/// メッセージ文字列.
		/// </summary>
		/// <value>The message.</value>
		public string Message {
			get {
				return Description;
			}
		}


		/// <summary>
		/// 報酬のデータ情報.
		/// </summary>
		/// <value>The prize data.</value>
		public MissionPrize PrizeData {
			get {
				// Only the first prize is exposed, so extra entries in PrizeList are ignored by
				// every asset property below.
				if (PrizeList == null) {
					return null;
				}
				if (PrizeList.Count == 0) {
					return null;
				}
				return PrizeList [0];
			}
		}

		/// <summary>
		/// 報酬として貰えるアセットのカテゴリ.
		/// </summary>
		/// <value>The asset category identifier.</value>
		public int AssetCategoryId {
			get {
				// 0 is returned for category, value and count when the mission has no prize.
				if (PrizeData == null) {
					return 0;
				}
				return PrizeData.PrizeCategory;
			}
		}

		/// <summary>
		/// 報酬として貰えるアセットのバリュー値.
		/// </summary>
		/// <value>The asset value.</value>
		public int AssetValue {
			get {
				if (PrizeData == null) {
					return 0;
				}
				return PrizeData.PrizeValue;
			}
		}

		/// <summary>
		/// 報酬として受け取るアセットの数.
		/// </summary>
		/// <value>The asset number.</value>
		public int AssetNum {
			get {
				if (PrizeData == null) {
					return 0;
				}
				return PrizeData.PrizeNum;
			}
		}

		/// <summary>
		/// 達成に必要な報酬のアセットカテゴリー.
		/// </summary>
		/// <value>The required asset category.</value>
		public int RequiredAssetCategory {
			get {
				// No asset is required to clear these missions; the requirement is the win count
				// in RequiredAssetNum.
				return 0;
			}
		}

		/// <summary>
		/// 達成に必要な報酬のアセットバリュー.
		/// </summary>
		/// <value>The required asset value.</value>
		public int RequiredAssetValue {
			get {
				return 0;
			}
		}

		/// <summary>
		/// 満たす必要要件.
		/// </summary>
		/// <value>The required asset number.</value>
		public int RequiredAssetNum {
			get {
				// Border is the win count that GetNextMission compares against.
				return Border;
			}
		}

		/// <summary>
		/// 映すように整形されたデータ.
		/// </summary>
		/// <value>The display required number.</value>
		public string DisplayRequiredNum {
			get {
				// "n0" formats with group separators and no decimals in the current culture, so
				// 1500 is shown as "1,500" in an English culture before being placed into the
				// localized text.
				return String.Format( UIManager.LocalizeKey( "ARENA_WIN_COUNT", null ) , RequiredAssetNum.ToString( "n0" ) );
			}
		}

		/// <summary>
		/// ここでは使用しない.
		/// </summary>
		/// <value>The ex value.</value>
		public int ExValue { get; private set; }
        /// <summary> ランクの上限 </summary>
        /// <value>The ranking upper.</value>
        public int RankingUpper { get; private set; }
        /// <summary> ランクの下限 </summary>
        /// <value>The ranking lower.</value>
        public int RankingLower { get; private set; }
	}
}
