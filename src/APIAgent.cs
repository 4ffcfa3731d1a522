/*
 * A persistent MonoBehaviour singleton sends server API calls through fixed pools of reusable
 * access objects: seven general slots, three chat slots, one OAuth object and one purchase object.
 * Access and AccessChatServer take the first slot whose IsValid is false and load it with the
 * request ID, parameters and callback names. Update then starts a coroutine for every slot that
 * reports IsReady, once per frame. Update also sends queued product IDs to the payment tracker and
 * starts the launch process once OAuth is waiting for it. The same object also generates request
 * IDs, keeps a FIFO of reserved accesses, resets shared managers before returning to the title
 * screen, builds URLs on ServerPath, and schedules local pushes. The debug flag properties below
 * return fixed values rather than their serialized fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>APIアクセス時のサーバ指定を行います</summary>
public class APIAgent : MonoBehaviour
{
	/// <summary>
	/// Assigned from the Inspector, but replaced with the GetComponent result the first time
	/// Instance finds the agent. The purchase-retry handlers use it to defer their work.
	/// </summary>
	public APIAccessCallbackChecker m_callbackChecker;
	public APIAccessCallbackChecker CallbackChecker {
		get {
			return m_callbackChecker;
		}
	}

	private static APIAgent	instance;
	/// <summary>
	/// Lazily locates the single agent in the loaded scenes and caches it. On that first lookup it
	/// also binds the callback checker from the same GameObject. If no agent exists it returns
	/// null, and it searches again on the next call.
	/// </summary>
	public static APIAgent Instance
	{
		get {
			if (instance == null) {
				instance = (APIAgent)FindObjectOfType(typeof(APIAgent));
				if (instance != null) {
					instance.m_callbackChecker = instance.gameObject.GetComponent<APIAccessCallbackChecker>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Base address for every URL builder in this class. It is read fresh on each use, so a change
	/// made by NpAddrController takes effect immediately.
	/// </summary>
	public string ServerPath
	{
		get { return NpAddrController.GetApiRootUrl(); }
	}

	public string ActivityPath
	{
		get { return NpAddrController.GetActiveControllerUrl(); }
	}

	/// <summary>HW上存在するサーバーへアクセスする</summary>
	[SerializeField]
	public bool isOnline = true;
	/// <summary>
	/// Always true. As a result, the launch branch in Update and the online checks in the local
	/// push methods always take their online path.
	/// </summary>
	public bool IsOnline { get { return true; } }
	
	[SerializeField]
	private bool isSystemLog;
	public bool IsSystemLog { get { return false; } }
	
	/// <summary>AccessLogを無効にする</summary>
	[SerializeField]
	private bool isAccessLog;
	public bool IsAccessLog { get { return false; } }
	
	/// <summary>DataLogを無効にする</summary>
	[SerializeField]
	private bool isDataLog;
	public bool IsDataLog { get { return false; } }

	/// <summary>LocalLogを無効にする</summary>
	[SerializeField]
	private bool isLocalLog;
	public bool IsLocalLog { get { return false; } }

	/// <summary>MasterLogを無効にする</summary>
	[SerializeField]
	private bool isMasterLog;
	public bool IsMasterLog { get { return false; } }

	/// <summary>サーバからのJsonレスポンスをログ出力する</summary>
	[SerializeField]
	private bool isJsonLog;
	public bool IsJsonLog { get { return false; } }

	/// <summary>Accessを単一化して実施する</summary>
	[SerializeField]
	private bool isForceSafeMode;
	public bool IsForceSafeMode { get { return false; } }
	
	/// <summary>WebViewを解除する</summary>
	[SerializeField]
	private bool useEditorWebView;
	public bool UseEditorWebView { get { return false; } }
	
	[SerializeField]
	public bool isUseAssetBundle = true;
	public bool IsUseAssetBundle { get { return true; } }

	[SerializeField]
	public bool isUseStorePurchae = true;
	public bool IsUseStorePurchase { get { return true; } }

	/// <summary>Access時にRequestErrorを強制発生させる</summary>
	[SerializeField]
	private bool isDummyAccessError;
	public bool IsDummyAccessError { get { return false; } }
	/// <summary>Access時にRequestWarningを強制発生させる</summary>
	[SerializeField]
	private bool isDummyAccessWarning;
	public bool IsDummyAccessWarning { get { return false; } }
	/// <summary>Access時にApplicationErrorを強制発生させる</summary>
	[SerializeField]
	private bool isDummyApplicationError;
	public bool IsDummyApplicationError { get { return false; } }

	/// <summary>Access時にBlockedUserを強制発生させる</summary>
	[SerializeField]
	private bool isDummyBlockedUser;
	public bool IsDummyBlockedUser { get { return false; } }

	/// <summary>メンテナンス状態を強制発生させる</summary>
	[SerializeField]
	private bool isDummyMaintenance;
	public bool IsDummyMaintenance { get { return false; } }

	/// <summary>ApplicationVersion違い状態を強制発生させる</summary>
	[SerializeField]
	private bool isDummyApplicationUpdate;
	/// <summary>
	/// The setter stores into the serialized field, but the getter still returns false, so a value
	/// written here cannot be read back through the property.
	/// </summary>
	public bool IsDummyApplicationUpdate { get{ return false; } set { isDummyApplicationUpdate = value; } }
	
	/// <summary>マスタデータ更新を強制発生させる</summary>
	[SerializeField]
	private bool isDummyMasterDataUpdate;
	public bool IsDummyMasterDataUpdate { get{ return false; } set { isDummyMasterDataUpdate = value; } }
	
	/// <summary>Assetバンドル更新を強制発生させる</summary>
	[SerializeField]
	private bool isDummyAssetBundleUpdate;
	public bool IsDummyAssetBundleUpdate { get{ return false; } set { isDummyAssetBundleUpdate = value; } }
	
	/// <summary>OAuth認証を強制的に失敗させる</summary>
	[SerializeField]
	private bool isDummyOAuthError;
	public bool IsDummyOAuthError { get { return false; } }

	/// <summary>年齢解析に失敗したフリをする</summary>
	[SerializeField]
	private bool isDummyAgeError;
	public bool IsDummyAgeError { get { return false; } }

	/// <summary>イベントメンテナンスに入ったフリをする</summary>
	[SerializeField]
	private bool isDummyEventMaintenance;
	public bool IsDummyEventMaintenance { get { return false; } }

	/// <summary>ローカルにユーザーデータを保存する</summary>
	[SerializeField]
	private bool isSaveLocalData;
	public bool IsSaveLocalData { get { return false; } }

	/// <summary>お知らせを読まない</summary>
	[SerializeField]
	private bool isLocalNoticeOff;
	public bool IsLocalNoticeOff { get { return false; } }

	/// <summary>バトル中に確実に勝利する</summary>
	[SerializeField]
	private bool isBattleForceWin;
	/// <summary>
	/// The setter writes false whatever value is passed, and the getter returns false.
	/// </summary>
	public bool IsBattleForceWin { get { return false; } set { isBattleForceWin = false; } }

	/// <summary>バトル開始時に勝利する</summary>
	[SerializeField]
	private bool isBattleForceBeat;
	public bool IsBattleForceBeat { get { return false; } set { isBattleForceBeat = false; } }

	/// <summary>バトル中に確実に10秒後に終わる</summary>
	[SerializeField]
	private bool isBattleTimeOff;
	public bool IsBattleTimeOff { get { return false; } set { isBattleTimeOff = false; } }

	/// <summary>バトル中に画面を綺麗にする(デバックモード)</summary>
	[SerializeField]
	private bool isBattleColorChange;
	public bool IsBattleColorChange { get { return false; } set { isBattleColorChange = false; } }
	
	private bool isBlueScreenOff;
	public bool IsBlueScreenOff { get { return false; } set { isBlueScreenOff = false; } }

	[SerializeField]
	private bool isTestResult;
	public bool IsTestResult { get { return false; } }

	[SerializeField]
	private bool isEnsureEnemy;
	public bool IsEnsureEnemy { get { return false; } }

	/// <summary>Json取得時の不要Text削除しない</summary>
	[SerializeField]
	private bool isJsonGcOff;
	public bool IsJsonGcOff { get { return false; } }

	/// <summary>Access時の事前判定処理をOFFる</summary>
	[SerializeField]
	private bool isAccessPrecheckOff;
	public bool IsAccessPrecheckOff { get { return false; } }

	/// <summary>アプリケーションバージョニング判定をスキップする</summary>
	[SerializeField]
	public bool isVersionCheckOff = false;
	public bool IsVersionCheckOff { get { return false; } }

	/// <summary>ローカルでのチュートリアルを実施フラグ</summary>
	[SerializeField]
	private bool isTutorialForLocal;
	public bool IsTutorialForLocal { get { return false; } set { isTutorialForLocal = value; } }

	/// <summary>ローカルでのイベント解放クエストはランダム抽選する</summary>
	[SerializeField]
	private bool isLockedEventDungeonRandom;
	public bool IsLockedEventDungeonRandom { get { return false; } }
	
	// 次のクエストへ行ける場合にスペシャルボスをクリアさせる
	[SerializeField]
	private bool isSpecialBossClearForNextClearDungeon;
	public bool IsSpecialBossClearForNextClearDungeon { get { return false; } }
	
	[SerializeField]
	private bool isSpecialBossForceClear;
	public bool IsSpecialBossForceClear { get { return false; } }
	
	/// <summary>ローカル封印クエスト時の封印タイプを指定する</summary>
	[SerializeField]
	private int localSealDungeonType;
	public int LocalSealDungeonType { get { return 0; } }

	/// <summary>ガチャモンスターposIdをローカルで指定する</summary>
	[SerializeField]
	private int gachaMonsterForLocal;
	public int GachaMonsterForLocal { get { return 0; } }

	/// <summary>ダミーで発生させたい時はここに番号を指定</summary>
	[SerializeField]
	private int dummyMaintenanceErrorType;
	public int DummyMaintenanceErrorType { get { return 0; } }

	[SerializeField]
	private int tutorialStepForLocal;
	public int TutorialStepForLocal { get { return 0; } set { tutorialStepForLocal = value; } }

	/// <summary>アクセス時に偽のディレイをかける</summary>
	[SerializeField]
	private float accessDummyDelay;
	public float AccessDummyDelay { get { return 0; } }

	[SerializeField]
	private int eventId;
	public int EventId { get { return 0; } }

	[SerializeField]
	private int battleHistoryId;
	public int BattleHistoryId { get { return 0; } }

	[SerializeField]
	private bool isFastOnPlay;
	[SerializeField]
	private bool isSkillCheck;
	public bool IsSkillCheck { get { return false; } }

	[SerializeField]
	private bool isDummyModeForColosseum;
	public bool IsDummyModeForColosseum { get { return false; } }

	[SerializeField]
	private bool isDisableLocation;
	public bool IsDisableLocation { get { return false; } }

	[SerializeField]
	private bool isSeLog;
	public bool IsSeLog { get { return false; } }

	[Header("For GuildRaid")]
	[SerializeField]
	private bool isDummyGRBattle;
	public bool IsDummyGRBattle { get { return false; } }

	[SerializeField]
	private int DummyGRBattleTime;
	public int DummyGRBattleRemEndTime { get { return 0; } }

	[Header("For CollaboBattle")]
	[SerializeField]
	private bool isTestCollaboBattle;
	public bool IsTestCollaboBattle { get { return false; } }

	/// <summary>ブート時間ダミー用</summary>
	private double dummyBootTime;


	//一時的なユーザーID
	private int _userId = 0;
	/// <summary>
	/// Reads the value stored by SetUserId. It stays 0 until SetUserId is first called.
	/// </summary>
	public int userId
	{
		get{
			return _userId;
		}
	}

	public void SetUserId(int id)
	{
		_userId = id;
	}

	/// <summary>
	/// Single-slot holders. AccessOAuth and AccessPurchase refuse a new request while the matching
	/// object still reports IsValid.
	/// </summary>
	private APIAccessOAuth			m_oAccessOAuth;
	private APIAccessPurchase		m_oAccessPurchase;
	/// <summary>
	/// Number of general API requests that can be in flight at once. An eighth concurrent Access
	/// call fails with a logged buffer shortage.
	/// </summary>
	private const int MAX_REQUEST_BUFFER = 7;
	/// <summary>
	/// Size of the separate chat pool. Chat traffic therefore never competes with general requests
	/// for slots.
	/// </summary>
	private const int MAX_CHAT_REQUEST_BUFFER = 3;
	public const int ENDLESS_DECK_MAX = 3;
	private const float DEBUG_TIME_SCALE_FAST = 10f;
	private const float DEBUG_TIME_SCALE_NORMAL = 1f;
	private const float DEBUG_TIME_SCALE_SLOW = 0.2f;
	/// <summary>
	/// Pool of chat access objects. It is filled in Awake and polled in Update alongside the
	/// general pool.
	/// </summary>
	private APIAccessChat[]			m_accessChatServer;
	private APIAccess[]				m_oaAccess;
	/// <summary>
	/// FIFO of reserved accesses. PushAccessReserve keeps at most one entry per API ID, and
	/// PopAccessReserve takes from the front.
	/// </summary>
	private List<APIAccessReserve>	m_oListAccessReserve;
	/// <summary>
	/// Product IDs waiting to be sent to the payment tracker. Update drains the whole list once per
	/// frame.
	/// </summary>
	private List< string >			m_oListProductId;

	public bool IsMaintenance;

	/// <summary>
	/// These values are the request codes passed to the push controller. MANAACCUMULATE_STEP is a
	/// base that LocalPushForManaAccumulate adds a count to, so for example a count of 4 gives code
	/// 7.
	/// </summary>
	enum LOCAL_NOTIFY_REQCODE : int
	{
		LIFEFULL = 1, 
		MANAWELLFULL = 2,
		MANAACCUMULATE_STEP = 3,
		MAX = 3 + 10,
	}

	// ローカルプッシュで使用する、処理を特定するためのリクエストコード
	enum LOCAL_PUSH_REQID : int
	{
		DEFAULT = 1, 
	}

	// リクエスト用ID文字列のリスト作成
	private Dictionary<string, string> m_requestIdDict;

	//* 1000とかを毎回書くのメンドクサイので定義を合わせてノート
	public const int APP_VERSION = 1000;
	public const string APP_ID_FOR_IOS = "YOUR_IOS_APP_ID";
	public const string APP_ID_FOR_ANDROID = "YOUR_ANDROID_PACKAGE_ID";
	public const string APP_ID_FOR_AU = "auonemkt://details?id=YOUR_AU_APP_ID";

	/// <summary>
	/// 通信時にワールドマップのタイマーをリセットしないAPIのリスト
	/// </summary>
	private List<APIAccessId.ID> m_notResetWorldMapTimerAPIs
		= new List<APIAccessId.ID>
		{
#region システム系
			APIAccessId.ID.SYSTEM_GET_GLOBAL_ANNOUNCEMENT,
			APIAccessId.ID.SYSTEM_ACCEPT_GLOBAL_ANNOUNCEMENT,
			APIAccessId.ID.SYSTEM_REPORT_GENERAL_LOG,
			APIAccessId.ID.SYSTEM_REPORT_SYSTEM_INFO,
			APIAccessId.ID.SYSTEM_GET_ASSET_BUNDLE_INFO,
			APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_DATA,
			APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_REWARD_DATA,
			APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_MONSTER,
			APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_REWARD,
			APIAccessId.ID.SYSTEM_GET_USER_COMPLETION_SERIES_REWARD,
			APIAccessId.ID.SYSTEM_GET_USER_PROFILE_INFO,
			APIAccessId.ID.API_RANKING_LIST,
			APIAccessId.ID.API_RANKING_GUILD_EVENT,
			APIAccessId.ID.API_ArenaTop,

			APIAccessId.ID.CHAMPIONSHIP_TOP,
			APIAccessId.ID.CHAMPIONSHIP_MATCH_ENTRY,
			APIAccessId.ID.CHAMPIONSHIP_MATCH_STATUS,
			APIAccessId.ID.CHAMPIONSHIP_ROUND_CONFIRM,
			APIAccessId.ID.CHAMPIONSHIP_BATTLE_RESULT,
			APIAccessId.ID.CHAMPIONSHIP_BATTLE_HISTORY,
			APIAccessId.ID.CHAMPIONSHIP_SCHEDULE,
			APIAccessId.ID.CHAMPIONSHIP_ADVICE,
#endregion
#region マスタ系
			APIAccessId.ID.MONSTER_ASSETBUNDLE,
			APIAccessId.ID.WEAPON_ASSETBUNDLE,
#endregion
#region ガチャ系
			APIAccessId.ID.AFGACHA_GET_LIST,// ※サモンコンテンツ
			APIAccessId.ID.AFGACHA_GET_ARTIFACT_LIST,// ※サモンコンテンツ
			APIAccessId.ID.AFGACHA_GET_HISTORY_LIST,// ※サモンコンテンツ
#endregion
			APIAccessId.ID.SAVE_ONCE_STATUS, // 1回限り表示メッセージ表示
#region WORLDに関わる待機リスト
			APIAccessId.ID.WORLD_UNDERGROUND_STAGE_INFO,
			APIAccessId.ID.WORLD_GUILD_RAID_INFO,
			APIAccessId.ID.WORLD_GUILD_RAID_MINI_INFO,
			APIAccessId.ID.CHAT_GET_LIST,
			APIAccessId.ID.CHAT_SEND_MESSAGE,
			APIAccessId.ID.WORLD_ENCOUNTER_INFO,
#endregion
		};
		

	/// <summary>
	/// *末尾に / を付けないルールに従ってください
    /// </summary>
	private string[] m_urlList = new string[]
	{
		"arena/Help",					// URL_PVP_INFO				
		"scoreEvent/Help",				// URL_SOLOTOWR_INFO		
		"rebirth/Help",					// URL_REBIRTH_INFO			
		"rebirth/Howto",			// URL_REBIRTH_HOWTO		
		"divine/Howto",			// URL_DIVINE_HOWTO
		"championship/Help?type=",		// URL_CHAMPIONSHIP_INFO	
		"championship/Notice",			// URL_CHAMPIONSHIP_NOTICE	
		"artifact/Help?type=",			// URL_ARTIFACT_HELP
		"awaken/Help",					// URL_AWAKEN_HELP
		"topaz/Help",					// URL_TOPAZ_HELP			
		"singleEvent/Help",				// URL_MIRAGE_HELP			
		"underground/Help",				// URL_UNDERGROUND_HELP			
		"undergroundSp/Help",			// URL_UNDERGROUND_COLLABO_HELP		
		"championshipStamp/Help",		// URL_CHAMPIONSHIP_STAMP_HELP	
		"gacha/SeasonalMonsterInfo?mcId=",	// URL_SEASONAL_INFO
		"encounter/Help?type=",		// URL_ENCOUNTER_HELP
		"guildRaid/Help?type=",			// URL_GUILD_RAID_HELP
		"descent/BreakHelp",			// URL_BREAK_BATTLE_HELP
		"guildMission/InformationView/?missionId=",	// URL_GUILD_MISSION_DETAIL
		"astral/Help",					// URL_ASTRAL_HOWTO
		"guildWar/Help",				// URL_GUILD_WAR_HELP
		"gacha/SummonPointInfo",		// URL_SUMMON_POINT_HELP
		"guildWar/Bonus",				// URL_GUILD_WAR_BONUS
	};

	/// <summary>
	/// Each member's ordinal indexes m_urlList in GetUrl, so both must keep the same order and
	/// length (23 each). Entries ending in "=" expect the caller to append a value.
	/// </summary>
	public enum URL
	{
		URL_PVP_INFO	,				 
		URL_SOLOTOWR_INFO,				
		URL_REBIRTH_INFO,
		URL_REBIRTH_HOWTO,
		URL_DIVINE_HOWTO,
		URL_CHAMPIONSHIP_INFO,		
		URL_CHAMPIONSHIP_NOTICE,		
		URL_ARTIFACT_HELP,		
		URL_AWAKEN_HELP,		
		URL_TOPAZ_HELP,						
		URL_MIRAGE_HELP,						
		URL_UNDERGROUND_HELP,						
		URL_UNDERGROUND_COLLABO_HELP,						
		URL_CHAMPIONSHIP_STAMP_HELP,	
		URL_SEASONAL_INFO,	
		URL_ENCOUNTER_HELP,
		URL_GUILD_RAID_HELP,
		URL_BREAK_BATTLE_HELP,
		URL_GUILD_MISSION_DETAIL,
		URL_ASTRAL_HOWTO,
		URL_GUILD_WAR_HELP,
		URL_SUMMON_POINT_HELP,
		URL_GUILD_WAR_BONUS,
	};

	public enum OS_TYPE
	{
		NONE	= 0, // ブラウザなどからの直接アクセスを弾くため、不正値を設定
        IOS		= 1,
		ANDROID	= 2,
		AU_MARKET = 3,
	};

	/// <summary>
	/// Ignores an ID that is already queued, so one product is reported at most once per Update
	/// drain.
	/// </summary>
	public void AddOListProductId( string productId )
	{
		if( !m_oListProductId.Contains( productId ) ){
			m_oListProductId.Add( productId );
		}
	}

	/// <summary>
	/// Creates the pools and lists that Update and the Access methods depend on. Calling any of
	/// those before Awake has run would dereference null fields.
	/// </summary>
	void Awake( )
	{
		// When a second tagged agent exists, for example because a scene holding another one was
		// loaded, this new one destroys itself. The surviving agent keeps its pools and queues.
		GameObject[]	oao = GameObject.FindGameObjectsWithTag( "APIAgent" );
		if( 1 < oao.Length ){
			UnityEngine.Object.Destroy( this.gameObject );
			return;
		}
		// Keeps the agent, and every in-flight access it owns, alive across scene changes.
		UnityEngine.Object.DontDestroyOnLoad( this.gameObject );
		
		m_oAccessOAuth = new APIAccessOAuth();
		m_oAccessPurchase = new APIAccessPurchase();

		// Access用インスタンスの生成と初期化
		m_oaAccess = new APIAccess[MAX_REQUEST_BUFFER];
		// Every slot is created up front. The pools never grow, and a slot is reused once its
		// IsValid turns false.
		for( int i = 0; i < m_oaAccess.Length; i++ ){
			m_oaAccess[i] = new APIAccess();
		}

		// チャット用のAccess用インスタンスの生成と初期化
		m_accessChatServer = new APIAccessChat[MAX_CHAT_REQUEST_BUFFER];
		for(int i = 0; i < m_accessChatServer.Length; i++) {
			m_accessChatServer[i] = new APIAccessChat();
		}

		m_oListAccessReserve = new List<APIAccessReserve>( );
		m_oListProductId = new List< string >();
	}
	
	void Start( )
	{
	}
	
	/// <summary>
	/// Runs once per frame in this order: flush tracker IDs, handle the OAuth launch, tick OAuth
	/// and purchase, then start ready general and chat accesses.
	/// </summary>
	void Update( )
	{
		// フォックストラックの申請
		if( 0 < m_oListProductId.Count ){
			// Each queued ID is sent once, and the list is cleared only after the whole loop
			// completes.
			foreach( string productId in m_oListProductId ){
				SendProductIdForFoxTrack( productId );
			}

			m_oListProductId.Clear();
		}
		// Fires once per OAuth login. LaunchProcessStarted is called whether or not online, so the
		// condition does not repeat on the next frame.
		if( m_oAccessOAuth.IsValid() && m_oAccessOAuth.IsWaitLaunchStart() ){
			if( IsOnline ){
				// ローンチプロセス開始
				NpLaunchProcess controller = NpComponentManager.GetComponent<NpLaunchProcess>();
				StartCoroutine( controller.launchProcess() );
			}

			m_oAccessOAuth.LaunchProcessStarted( );
		}
		m_oAccessOAuth.Update( );
		m_oAccessPurchase.Update(  );
		
		// A slot left ready across frames would get another coroutine started for it here on each
		// frame.
		for( int i = 0; i < m_oaAccess.Length; i++ ){
			if( m_oaAccess[i] != null && m_oaAccess[i].IsReady( ) ){
				StartCoroutine( m_oaAccess[i].Update( ) );
			}
		}
		// チャットアクセス
		for(int i = 0; i < m_accessChatServer.Length; i++) {
			if( m_accessChatServer[i] != null && m_accessChatServer[i].IsReady( ) ) {
				StartCoroutine( m_accessChatServer[i].Update( ) );
			}
		}
	}
	
	/// <summary>保存されているAccessを実行</summary>
	public void StartAccess( APIAccess access )
	{
		// Starts an access object that the caller supplies, including one that is not part of the
		// pool. Null or not-ready objects are ignored.
		if( access != null && access.IsReady( ) ){
			StartCoroutine( access.Update( ) );
		}
	}
	
	//----------------------------------------------------------------
	// method
	//----------------------------------------------------------------

	// ログイン用OAuthアクセス
	public bool AccessOAuth( Component client, string strSuccessCB, string strErrorCB )
	{
		// Only one OAuth login can be pending. While it is valid, a second call fails and sends
		// the error callback.
		if( m_oAccessOAuth.IsValid() == false ){
			m_oAccessOAuth.SetAccess( client, strSuccessCB, strErrorCB );
			ReadyForAccess( client, true, true );
			return true;
		}
		
		// The failed request is not queued, so the caller must retry after the pending one
		// finishes.
		Debug.LogError( "% FATAL ERROR:m_oAccessOAuth still remaining..." );
		if( client != null && string.IsNullOrEmpty( strErrorCB ) == false ){
			client.SendMessage( strErrorCB );
		}
		return false;
	}
	
	// 課金用アクセス
	[Obsolete("use PurchaseManager.Purcahse ")]
	public bool AccessPurchase( string productId, Component client, string strSuccessCB, string strErrorCB, string strCancelCB )
	{
		// Same single-slot rule as AccessOAuth, applied to the purchase object.
		if( m_oAccessPurchase.IsValid() == false ){
			m_oAccessPurchase.SetAccess( productId, client, strSuccessCB, strErrorCB, strCancelCB );
			ReadyForAccess( client, true, true );
			return true;
		}
		
		Debug.LogError( "% FATAL ERROR:m_oAccessPurchase still remaining. productId:"+productId );
		if( client != null && string.IsNullOrEmpty( strErrorCB ) == false ){
			client.SendMessage( strErrorCB );
		}
		return false;
	}

#region 汎用アクセス呼び出し
	/// <summary>アクセスの呼び出し</summary>
	public bool Access(APIAccessId.ID id, Component client = null, string strSuccessCB = null, string strErrorCB = null, APIAccessParameter param = null, bool isRetry=false)
	{
		// Returns true once a slot is loaded; the request itself starts on a later Update. Returns
		// false when all seven slots are busy.
		APIAccess access = GetFreeAccess();
		if(access != null) {

			// World通信時、通信ID称号系は考慮リセットリストから除外する
			if (!m_notResetWorldMapTimerAPIs.Contains(id)) {
				// Any API not in m_notResetWorldMapTimerAPIs restarts the world and tower init
				// timers. Listed read-only or polling calls such as ranking and chat leave those
				// timers running.
				DataAgent.Instance.ResetWorldInitTimer();
				DataAgent.Instance.ResetTowerInitTimer();
			}
			
			// The second CheckOption result decides whether the connecting spinner is shown.
			access.SetAccess(id, client, strSuccessCB, strErrorCB, param, isRetry);
			ReadyForAccess(client, access.CheckOption(2), access.CheckOption(4));
			return true;
		}
		
		// AccessBufferにFreeなインスタンスが存在しないのはFatalError
		string sCurrentAccessIds = "current id: " + id + "   running ids: ";
		// Builds a diagnostic such as "current id: X running ids: A, B, " from the slots still
		// valid when the pool ran out.
		for( int i=0; i<m_oaAccess.Length; i++ ){
			if( m_oaAccess[i].IsValid() ){
				sCurrentAccessIds = sCurrentAccessIds + m_oaAccess[i].GetID() + ", ";
			}
		}
		UnityEngine.Debug.LogError( "APIAgent.Access:AccessBufferShortage ->  " + sCurrentAccessIds );
		// Failure is reported to the caller through Unity SendMessage with the error method name.
		// Passing no client or an empty name skips the notification.
		if( client != null && string.IsNullOrEmpty( strErrorCB ) == false ){
			client.SendMessage( strErrorCB );
		}
		return false;
	}

	/// <summary>アクセスの呼び出し</summary>
	public bool AccessChatServer(APIAccessId.ID id, Component client, string strSuccessCB, string strErrorCB, APIAccessParameter param = null, bool isRetry=false)
	{
		// Mirrors Access but draws from the three-slot chat pool and logs under a different tag.
		APIAccessChat access = GetChatFreeAccess();
		if(access != null) {

			// World通信時、通信ID称号系は考慮リセットリストから除外する
			if (!m_notResetWorldMapTimerAPIs.Contains(id)) {
				DataAgent.Instance.ResetWorldInitTimer();
				DataAgent.Instance.ResetTowerInitTimer();
			}
			
			access.SetAccess(id, client, strSuccessCB, strErrorCB, param, isRetry);
			ReadyForAccess(client, access.CheckOption(2), access.CheckOption(4));
			return true;
		}
		
		// AccessBufferにFreeなインスタンスが存在しないのはFatalError
		string sCurrentAccessIds = "current id: " + id + "   running ids: ";
		for( int i=0; i<m_accessChatServer.Length; i++ ){
			if( m_accessChatServer[i].IsValid() ){
				sCurrentAccessIds = sCurrentAccessIds + m_accessChatServer[i].GetID() + ", ";
			}
		}
		UnityEngine.Debug.LogError( "APIAgent.AccessChat:AccessBufferShortage ->  " + sCurrentAccessIds );
		if( client != null && string.IsNullOrEmpty( strErrorCB ) == false ){
			client.SendMessage( strErrorCB );
		}
		return false;
	}

	/// <summary>アクセスの実行準備</summary>
	private void ReadyForAccess(Component client, bool isBlockUI, bool isShowIndicator)
	{
		// Only the indicator flag has an effect here; the overlay is shown when it is true.
		if(isShowIndicator) {
			ShowConnectingIndicator( );
		}
	}

	/// <summary>Freeなチャット用Accessを返す</summary>
	private APIAccessChat GetChatFreeAccess() 
	{
		// Returns the first chat slot with IsValid false, or null when all three are busy.
		for(int i = 0; i < m_accessChatServer.Length; i++) {
			if(m_accessChatServer[i].IsValid() == false) {
				return m_accessChatServer[i];
			}
		}
		return null;
	}

	/// <summary>Freeなインスタンスを返す</summary>
	private APIAccess GetFreeAccess(  )
	{
		// Linear first-fit search, so lower-index slots are reused first.
		for( int i=0; i<m_oaAccess.Length; i++ ){
			if( m_oaAccess[i].IsValid() == false ){
				return m_oaAccess[i];
			}
		}
		return null;
	}
	
	/// <summary>現在アクティブなアクセスの数を返す</summary>
	public int GetActiveAccessNum( )
	{
		// Counts only general slots. OAuth, purchase and chat requests are not included.
		int num = 0;
		for( int i=0; i<m_oaAccess.Length; i++ ){
			if( m_oaAccess[i].IsValid() == true ){
				num++;
			}
		}
		return num;
	}
#endregion

#region リクエストID操作
	/// <summary>リクエストID取得</summary>
	public string GetRequestId(string id)
	{
		// まだ生成されていないなら、作成しておく
		if( m_requestIdDict == null ) {
			// Created lazily because ResetAllAccess sets the dictionary to null to discard every
			// cached ID.
			m_requestIdDict = new Dictionary<string, string>();
		}
		// The first request for a key generates its ID. Later calls return the same ID until
		// UpdateRequestId replaces it.
		if( !m_requestIdDict.ContainsKey(id) ) {
			UpdateRequestId( id );
		}
		return m_requestIdDict[id];
	}

	/// <summary>リクエストIDの更新</summary>
	public void UpdateRequestId( string id )
	{
		// まだ生成されていないなら、作成しておく
		if( m_requestIdDict == null ) {
			m_requestIdDict = new Dictionary<string, string>();
		}

		// UNIX時刻でTotalSecondを計算
		TimeSpan ts = (DateTime.UtcNow - new DateTime(1970, 1, 1));
		// The ID is the whole seconds since the Unix epoch followed by a random value in 0–999
		// padded to four digits. For example, 123456 seconds and a roll of 42 give "1234560042".
		int total = (int)ts.TotalSeconds;

		// TOTAL + 乱数(4桁)
		m_requestIdDict[id] = total.ToString() + UnityEngine.Random.Range(0, APP_VERSION).ToString( "0000" );
	}
#endregion
	
#region アクセスの予約
	/// <summary>アクセスを予約する</summary>
	public bool ReserveAccess( APIAccessId.ID id, APIAccessParameter param, Component client=null, string strSuccessCB=null, string strErrorCB=null )
	{
		// A temporary access object decides whether the ID may be reserved. Only when
		// AccessImmediately returns true is the request added to the queue.
		APIAccess access = new APIAccess( );
		bool b = access.AccessImmediately( id, param );
		if( b == true ){
			// On success no callback is sent here; the stored client and callback names travel
			// with the reservation.
			PushAccessReserve( id, param, client, strSuccessCB, strErrorCB );
		}else{
			Debug.LogError( "% @@@ ReserveAccess( " + id + ":" + id + " ): FAILED !! @@@" );
			if( client != null && string.IsNullOrEmpty( strErrorCB ) == false ){
				client.SendMessage( strErrorCB );
			}
		}
		return b;
	}
	
	/// <summary>AccessReserveを追加する</summary>
	private void PushAccessReserve( APIAccessId.ID id, APIAccessParameter param, Component client=null, string strSuccessCB=null, string strErrorCB=null )
	{
		// すでに同じIDで最新情報に上書きする
		foreach( APIAccessReserve oAccessReserve in m_oListAccessReserve ){
			// For a duplicate ID, only the parameters are replaced. The client and callbacks from
			// the first reservation are kept, and its queue position is unchanged.
			if( oAccessReserve.AccessId == id ){
				oAccessReserve.AccessParam = param;

				return;
			}
		}
		APIAccessReserve oAccessReserveNew = new APIAccessReserve( id, param, client, strSuccessCB, strErrorCB );
		m_oListAccessReserve.Add( oAccessReserveNew );
	}
	
	/// <summary>AccessReserveの呼び出し</summary>
	public APIAccessReserve PopAccessReserve( )
	{
		// Removes and returns the oldest reservation, or null when the queue is empty.
		if( m_oListAccessReserve.Count > 0 ){
			APIAccessReserve oAccessReserveTop = m_oListAccessReserve[0];
			m_oListAccessReserve.Remove( oAccessReserveTop );
			return oAccessReserveTop;
		}
		return null;
	}
#endregion
	
#region 状態制御
	/// <summary>アクティブな通信が存在しているか確認する</summary>
	public bool IsActive( )
	{
		// Checks OAuth, purchase and the general pool in that order, and returns at the first
		// valid one. Chat slots are not consulted.
		if( m_oAccessOAuth.IsValid() ){
			return true;
		}

		if( m_oAccessPurchase.IsValid() ){
			return true;
		}
		
		for( int i=0; i<m_oaAccess.Length; i++ ){
			if( m_oaAccess[i].IsValid() ){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>操作をブロックすべき通信が存在しているか確認する</summary>
	public bool IsBlockUI( )
	{
		// Same scan as IsActive, asking each object whether it blocks UI instead of whether it is
		// valid.
		if( m_oAccessOAuth.IsBlockUI() ){
			return true;
		}

		if( m_oAccessPurchase.IsBlockUI() ){
			return true;
		}
		
		for( int i=0; i<m_oaAccess.Length; i++ ){
			if( m_oaAccess[i].IsBlockUI() ){
				return true;
			}
		}
		return false;
	}

	/// <summary>稼動しているAPIアクセスインスタンスを全解放する</summary>
	public void ResetAllAccess()
	{
		// Each general slot is reset, then request IDs are discarded so new ones are generated on
		// next use.
		try
		{
			for(int i = 0; i < m_oaAccess.Length; i++) {
				m_oaAccess[i].Reset();
			}

			// リクエストID再生成
			m_requestIdDict = null;
		}
		catch(Exception e) {
			// An exception is logged and swallowed. If a Reset throws partway through the loop,
			// later slots stay as they were and the ID dictionary is kept.
			UnityEngine.Debug.LogError("ResetAllAccess " + e.GetType().FullName + ":" + e.Message );
		}

	}

	/// <summary>Trnに対して再帰呼出し</summary>
	public void ResetUIStatusForTransform( Transform trnP )
	{
		// Visits every descendant depth first.
		foreach( Transform trnCheck in trnP ){
			ResetUIStatusForTransform( trnCheck );
		}
	}
#endregion
	
#region 表示制御
	/// <summary>通信中表示させる</summary>
	private void ShowConnectingIndicator( )
	{
		// 単一オーバーレイ管理に移行
		UIManager.ShowOverlay(
			"SpinnerBottomLeft"
			);
	}
#endregion
	
	//----------------------------------------------------------------
	// Screen制御
	//----------------------------------------------------------------
	/// <summary>ログイン画面へ移行させる</summary>
	public void CallScreenForLogin( )
	{
		// Tears down session state before returning to the title screen. Accesses are reset before
		// the data agent is destroyed, and the map data is dropped before the screen changes.
		Debug.LogWarning( "CallScreenForLogin()");

		// 再ログイン処理の場合はプレイヤーチェンジ時の通信エラーの発生が確認されているため、こちらの処理で拘束
		// ただ外さないため、ここで確認して自力解放する
		NpOAuthController.clearInitialized();

		// Clears in-flight requests first so none of them completes against the data objects
		// destroyed on the following lines.
		ResetAllAccess();
		DataAgent.DestoryDataAgent();

		QuestManager.Instance.Reset();

		// 念のため、UIManagerに確認してるインスタンスを全て削除
		UIManager.Internal.ForceDestroyAllInactive();

		// メインマップデータの破棄
		WorldMapDataManager.Instance.DestroyDataManager();
		
		// Switches to the download title screen, which is the entry point for logging in again.
		UIManager.ChangeScreen( "ScreenDownloadTitle", null, "null", true );
	}

	public void CallScreenForUpdateLatestDevice()
	{
		// Records in cloud prefs that a latest-device update is needed before the session is
		// reset.
		CloudDataManager.Instance.SetCloudBitFlag(
			CloudDataManager.CLOUD_PREFS_BITFLAG.NEED_LATEST_DEVICE_UPDATE,
			true
		);

		// Runs before CallScreenForLogin, which calls ResetAllAccess again.
		ResetAllAccess();

		// 機種切り替わった場合、ダウンロードキャッシュ管理データの行動回数をCLEARする
		//      再ダウンロード不可の削除されたアセットが対象の場合、
		//		ダウンロード出来なかったときに、不完全のアクションがセットされたままになってしまう
		// ローンチでも情報更新されるが、イマイチタイミング的に気持ち悪さが分かるため、ここで差し込む
		if(masterDataManager.Instance.isEnableFlexibleBf(
			masterDataManager.FC_FLEXIBLE_BF.CLEAR_ACTION_COUNT))
		{
			// Clearing the start actions is gated by the flexible flag from master data, so this
			// step is skipped when the flag is off.
			DownloadManager.Instance.ClearStartActions();
		}

		// Finishes with the full login teardown and the title screen change.
		CallScreenForLogin();
	}

	/// <summary>プレイヤーチェンジ画面へ戻させる</summary>
	public void CallScreenForPlayerChange()
	{
		// Logs and then performs the same teardown as a login return.
		UnityEngine.Debug.LogError("CallScreenForPlayerChange()");
		CallScreenForLogin();
	}

	/// <summary>マスターデータ更新画面へ移行させる</summary>
	public void CallScreenForDataUpdate( )
	{
		Debug.LogWarning( "CallScreenForDataUpdate()" );


		// 再ログイン処理の場合はプレイヤーチェンジ時の通信エラーの発生が確認されているため、こちらの処理で拘束
		// ただ外さないため、ここで確認して自力解放する
		NpOAuthController.clearInitialized();

		// Same teardown as CallScreenForLogin, with the quest manager reset before the data agent
		// is destroyed.
		ResetAllAccess();
		
		// 念のため、UIManagerに確認してるインスタンスを全て削除
		UIManager.Internal.ForceDestroyAllInactive();
		QuestManager.Instance.Reset();
		DataAgent.DestoryDataAgent( );
		// メインマップデータの破棄
		WorldMapDataManager.Instance.DestroyDataManager();
		
		UIManager.ChangeScreen( "ScreenDownloadTitle", null, "null", true );
		
	}

	/// <summary>イベント期限切れ検知時</summary>
	public void CallScreenForEventExpired( )
	{
	}

#region URL取得
	/// <summary>パスを修正する</summary>
	public string FixPath( string afterPath )
	{
		// Null or empty input returns an empty string, not ServerPath.
		if( null == afterPath || 0 >= afterPath.Length ){
			return string.Empty;
		}
		
		// Strips every leading slash, one per pass. For example, "//quest/list" becomes
		// "quest/list", which is then appended to ServerPath.
		while( 0 == afterPath.IndexOf( '/' ) ){
			// 先頭に/がある
			// 一個だけ抜く
			afterPath = afterPath.Substring( 1 );
		}
		
		// The result is plain concatenation, so ServerPath must already end with whatever
		// separator the server expects.
		string searchURL = ServerPath + afterPath;

		return searchURL;
	}


	/// <summary>WebViewBaseのURLを取得する</summary>
	public string GetUrlBasePath()
	{
		// Returns the API root unchanged, for web views that add their own path.
		string searchURL = ServerPath;
		return searchURL;
	}

	/// <summary>マイモンスター図鑑紹介：チュートリアル用</summary>
	public string GetUrlForMyMonsterMission_Tutorial()
	{
		string searchURL = ServerPath + "information/TutorialMissionInfo";
		return searchURL;
	}

	/// <summary>アリーナ説明：チュートリアル用</summary>
	public string GetUrlForArena_FirstTutorial()
	{
		string searchURL = ServerPath + "arena/Info/?type=5";
		return searchURL;
	}

	/// <summary>冒険家サポート：約款</summary>
	public string GetUrlForSupportAgreement()
	{
		string searchURL = ServerPath + "agreement/AgreementView";
		return searchURL;
	}

	/// <summary>冒険家サポート：お支払について</summary>
	public string GetUrlForSupportPayment()
	{
		string searchURL = ServerPath + "agreement/PaymentAgreementView";
		return searchURL;
	}

	/// <summary>冒険家サポート：特定商取引法に基づく表記</summary>
	public string GetUrlForSupportSpecificTrade()
	{
		string searchURL = ServerPath + "agreement/SpecificTradeView";
		return searchURL;
	}

	/// <summary>冒険家サポート：プライバシーポリシー</summary>
	public string GetUrlForSupportPrivacyPolicy()
	{
		string searchURL = ServerPath + "agreement/PrivacyPolicyView";
		return searchURL;
	}

	/// <summary>『フレンドを招待して魔晶石』ページ</summary>
	public string GetUrlForFriendInviteNotice()
	{
		string searchURL = ServerPath + "friend/InviteAgreement";
		return searchURL;
	}

	/// <summary>フレンド招待ご褒美リスト取得</summary>
	public string GetUrlForFriendInviteRewardList()
	{
		string searchURL = ServerPath + "friend/InviteHelp";
		return searchURL;
	}

	/// <summary>ソウルゲートインフォメーション</summary>
	public string GetUrlForSoulgateInfo()
	{
		string searchURL = ServerPath + "soulgate/SoulgateInfoView";
		return searchURL;
	}

	/// <summary>ヘルプ連絡画面</summary>
	public string GetUrlForHelp()
	{
		string searchURL = ServerPath + "agreement/CustomerLetter";
		return searchURL;
	}

	/// <summary>URLの列挙による取得</summary>
	public string GetUrl( URL url )
	{
		// Looks up the path by enum ordinal. For example, URL_REBIRTH_HOWTO (3) maps to
		// "rebirth/Howto". A value outside the 23 entries throws IndexOutOfRangeException.
		return ServerPath + m_urlList[(int)url];
	}
	
#endregion
	
#region ローカル通知管理
	/// <summary>ローカル通知のテスト(行動力全回復)</summary>
	public void LocalPushForStaminaRecovery(int waitSec){
		// When event-schedule pushes are disabled, every pending notification is cancelled.
		// Otherwise only an already registered code 1 (LIFEFULL) is cancelled.
		if(APIAgent.Instance.IsOnline) {
			if(!masterDataManager.Instance.eventSchedulePushFlg) {
				NpPushController.CancelAllLocalNotifications();
			} else if(IsSetByPushId(1)){
				NpPushController.CancelLocalNotifications(1);
			}
		}

		// A new notification is scheduled only if the player enabled life pushes and the wait is
		// positive. A wait of 0 only clears the old one.
		if( ClientDataMgr.CheckClientFlag( ClientDataMgr.DATA_ID.PUSH_LIFE ) ){
			if(waitSec > 0 && APIAgent.Instance.IsOnline) {
				// プッシュのバッジは1に固定
				NpPushController.LocalPushSend("行動力已全回復！",
				                               (int)LOCAL_PUSH_REQID.DEFAULT, waitSec, (int)LOCAL_NOTIFY_REQCODE.LIFEFULL, 1);
			}
		}
	}

	/// <summary>
	/// Replaces any pending mana-well notification. When _isMaxGrade is true, the key and fallback
	/// text for the accumulate-full message are used instead.
	/// </summary>
	public void LocalPushForFullOfManaWell(int waitSec, bool _isMaxGrade=false){
		// 通知リストから指定されたリクエストコードにて登録済みのプッシュを取消
		if(APIAgent.Instance.IsOnline && IsSetByPushId((int)LOCAL_NOTIFY_REQCODE.MANAWELLFULL)){
			// Cancelling before sending keeps at most one mana-well-full notification registered
			// at a time.
			NpPushController.CancelLocalNotifications((int)LOCAL_NOTIFY_REQCODE.MANAWELLFULL);
		}

		if( ClientDataMgr.CheckClientFlag( ClientDataMgr.DATA_ID.PUSH_MANA_WELL ) ){
			if(waitSec > 0 && APIAgent.Instance.IsOnline) {
				// プッシュのバッジは1に固定
				string _fullPushKey = "MANAWELL_FULL_PUSH_MESSAGE";
				string _fullPushMessage = "魔力之泉已達容量上限！";
				if( _isMaxGrade ){
					_fullPushKey = "MANA_ACCUMULATE_FULL_PUSH_MESSAGE";
					_fullPushMessage = "今可以進行魔力10連召喚了．點擊魔力之泉獲得魔力";
				}
				// LocalizeKey is given a key and a fallback string; the fallback is the text
				// defined here.
				string message = UIManager.LocalizeKey(_fullPushKey,_fullPushMessage);
				NpPushController.LocalPushSend( message,
				                                (int)LOCAL_PUSH_REQID.DEFAULT, waitSec, (int)LOCAL_NOTIFY_REQCODE.MANAWELLFULL, 1);
			}
		}
	}

	/// <summary>
	/// Each accumulation step gets its own code, MANAACCUMULATE_STEP + _requestCnt. For example, a
	/// count of 2 uses code 5, so steps can be scheduled side by side.
	/// </summary>
	public void LocalPushForManaAccumulate(int waitSec, int _requestCnt){
		// 通知リストから指定されたリクエストコードにて登録済みのプッシュを取消
		if(APIAgent.Instance.IsOnline && IsSetByPushId((int)LOCAL_NOTIFY_REQCODE.MANAACCUMULATE_STEP + _requestCnt)){
			// Only the notification for this step's code is replaced; other steps keep theirs.
			NpPushController.CancelLocalNotifications((int)LOCAL_NOTIFY_REQCODE.MANAACCUMULATE_STEP + _requestCnt);
		}

		if( ClientDataMgr.CheckClientFlag( ClientDataMgr.DATA_ID.PUSH_MANA_WELL ) ){
			if(waitSec > 0 && APIAgent.Instance.IsOnline) {
				// プッシュのバッジは1に固定
				string _fullPushKey = "MANA_ACCUMULATE_PUSH_MESSAGE";
				string _fullPushMessage = "可以進行魔力召喚了．點擊魔力之泉獲得魔力";
				string message = UIManager.LocalizeKey(_fullPushKey,_fullPushMessage);
				NpPushController.LocalPushSend( message,
				                                (int)LOCAL_PUSH_REQID.DEFAULT, waitSec, (int)LOCAL_NOTIFY_REQCODE.MANAACCUMULATE_STEP + _requestCnt, 1);
			}
		}
	}

	/// <summary>
	/// LocalPushForEventSchedule
	/// </summary>
	/// <param name="_pushId">イベントスケジュールのみ使用可な予約番号を指定</param>
	/// <param name="_waitSec">★プッシュ通知まで秒数。3日以上先の指定は未設定状態にさせられないため禁止したい</param>
	/// <param name="_message">【全角20文字以内】</param>
	public void LocalPushForEventSchedule(int _pushId, int _waitSec, string _message) {
		// Event pushes are skipped entirely when the master-data flag is off.
		if(!masterDataManager.Instance.eventSchedulePushFlg) { return; }
		// Rejects waits of three days (259200 seconds) or more. For example, 259199 is scheduled,
		// but 259200 returns without doing anything.
		if(3*24*3600 <= _waitSec) { return; }

		// The caller-chosen _pushId is the request code, so scheduling the same ID again produces
		// another send with that code.
		if(_waitSec > 0 && APIAgent.Instance.IsOnline) {
			// プッシュのバッジは1に固定
			NpPushController.LocalPushSend(_message, (int)LOCAL_PUSH_REQID.DEFAULT, _waitSec, _pushId, 1);
		}
	}

	public void CancelLocalPushForEventSchedule(int _pushId) {
		if(APIAgent.Instance.IsOnline) {
			NpPushController.CancelLocalNotifications(_pushId);
		}
	}

	//ローカルプッシュに登録されているリクエストコードを返します
	public List<int> GetLocalPushSetList(){
		return NpPushController.GetRegisterNotification();
	}

	//該当リクエストコードの通知が登録されているかの判定します
	public bool IsSetByPushIdList(List<int> _checkList){
		// Returns true if any code in _checkList is currently registered. Returns false when
		// either list is null.
		if(APIAgent.Instance.IsOnline) {
			List<int> _reqSetList = NpPushController.GetRegisterNotification();
			if( null == _reqSetList || null == _checkList ){ return false; }
			
			// Nested scan over both lists, stopping at the first match.
			for( int i = 0 ; i < _checkList.Count ; ++i ){
				foreach(int _setId in _reqSetList){
					if( _checkList[i] == _setId ){
						return true;
					}
				}
			}
		}

		return false;
	}

	
	//該当リクエストコードの通知が登録されているかの判定します
	public bool IsSetByPushId(int _checkId){
		// Single-code version of IsSetByPushIdList. A null registration list counts as not set.
		if(APIAgent.Instance.IsOnline) {
			List<int> _reqSetList = NpPushController.GetRegisterNotification();
			if( null == _reqSetList ){ return false; }
			
			foreach(int _setId in _reqSetList){
				if( _checkId == _setId ){
					return true;
				}
			}
		}

		return false;
	}

#endregion

#region アセットバンドルの有効情報更新
    /// <summary>
    /// 取得したアセットバンドル情報を未登録分だけ登録する
    /// </summary>
    public void DownloadAssetBundleList(JSONObject json)
    {

		// Merges the response into the user's cached bundle dictionary without overwriting.
		// Bundles already present keep their old info.
		Dictionary< string , AssetBundleVersionInfo > oDictAssetBundle = AssetBundleVersionInfo.response_ASSET_BUNDLE_LIST( json );
		UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
		foreach( string keystr in oDictAssetBundle.Keys ) {

			// this if statement is control a error
			if( userTemporary.m_oDictAssetBundleInfo == null ) {
				// The null dictionary is replaced with an empty one while iterating. An empty
				// response leaves a null dictionary untouched.
				Debug.LogWarning( "******** Asset dictionary was NULL! fixed!" );
				userTemporary.m_oDictAssetBundleInfo = new Dictionary< string , AssetBundleVersionInfo >();
			}
			
			// Only keys not yet present are added, so a newer version for a known bundle is
			// ignored here.
			if( !userTemporary.m_oDictAssetBundleInfo.ContainsKey( keystr ) ){
				userTemporary.m_oDictAssetBundleInfo.Add( keystr, oDictAssetBundle[keystr] );
			}
		}
    }
#endregion

#region 外部呼出し
	// AppStore起動
	public void OpenAppStore( )
	{
		// Unknown platforms fall back to the Android app ID.
		string appId;
		switch( DeviceBridge.Platfortm ){
		case DeviceBridge.PLATFORM.ANDROID:
			appId = APP_ID_FOR_ANDROID;
			break;
		case DeviceBridge.PLATFORM.AU_MARKET:
			appId = APP_ID_FOR_AU;
			break;
		case DeviceBridge.PLATFORM.IOS:
			appId = APP_ID_FOR_IOS;
			break;
		default:
			appId = APP_ID_FOR_ANDROID;
			break;
		}
		// AU opens its store URI directly, Amazon returns without opening anything, and every
		// other platform goes through NpURLController.
		if (DeviceBridge.Platfortm == DeviceBridge.PLATFORM.AU_MARKET)
		{
			Application.OpenURL(appId);
		}
		else if(DeviceBridge.Platfortm == DeviceBridge.PLATFORM.ANDROID_AMAZON)
		{	
			return;
		}
		else
		{
			NpURLController.OpenAppPageInAppStore( appId );
		}

	}
#endregion

#region 課金用小細工
	[Obsolete("use Method PurchaseManager.RetryTransaction")]
	public void RetryTransaction()
	{
		// Passes the two handlers below as callbacks.
		NpPurchaseController.RetryTransaction( purchaseRetrySuccess, purchaseRetryError );
	}

	public void purchaseRetryError( int retryState , string responseSt , string errorCode ) 
	{
		Debug.Log("<color=red>リトライエラー:" + errorCode + "</color>" );
		// Queues the real handler through the callback checker instead of running it inside the
		// purchase library's callback.
		CallbackChecker.AddToCallbackList( _purchaseRetryError, retryState , responseSt , errorCode );
	}
	public void _purchaseRetryError( int state , string res , string errorCode ) 
	{
		
	}
	public void purchaseRetrySuccess( int retryState , string responseSt ){
		// Defers _purchaseRetrySuccess through the callback checker with the same arguments.
		CallbackChecker.AddToCallbackList( _purchaseRetrySuccess, retryState , responseSt );
	}

	public void _purchaseRetrySuccess( int retryState , string res){

		// Expects reqData and resData objects, each holding an entry under the same key, that
		// carry productId and status.
		JSONObject json = new JSONObject( res );
		JSONObject reqData = json.GetJSONObject( "reqData" );
		JSONObject resData = json.GetJSONObject( "resData" );

		JSONObject purchaseReq = reqData.GetJSONObject("060103");
		string productId =  purchaseReq.GetString("productId" ,string.Empty);

		JSONObject purchaseRes = resData.GetJSONObject("060103");
		string statusStr =  purchaseRes.GetString("status" ,string.Empty);

		// The star-piece balance is updated locally only when user data is loaded and the product
		// exists in both the cached product list and the shop data.
		if( masterDataManager.Instance.IsUserDataValid )
		{
			CacheProductInfo product = CacheProductMgr.SearchInfo( productId );
			ShopBothUserData sb = masterDataManager.Instance.shopData.GetProduct( productId );
			if( product != null && sb != null )
			{
				int campiStarPiece = masterDataManager.Instance.userDataInfo.StarPiece;
				campiStarPiece += product.NumInGame;

				// The new total is computed for every product but stored only for category 2. For
				// example, 100 pieces plus a pack of 30 becomes 130.
				if( sb.ProductCategoryId == 2 )
				{
					masterDataManager.Instance.userDataInfo.StarPiece = campiStarPiece;
				}

			}

		}

		// A status of "1" queues the product for the tracker; the next Update sends it.
		if( statusStr == "1" && productId != null  ){
			Instance.m_oListProductId.Add( productId );
		}

		// A non-empty response is parsed into a result. When it contains more than one response
		// entry, it is passed to APIAccessOnline.UpdateResult with ID NON.
		if( !string.IsNullOrEmpty( res ) ){
			APIRequestResult oResultData = new APIRequestResult();
			oResultData.SetData( res );
			if( 1 < oResultData.m_oDictResponse.Count ){
				// ライブラリ側がAPIRequestResult抜きで送られてくる事を未だ想定していないので
				// ここでResultを渡してやることで最適化させておく
				APIAccessOnline.UpdateResult( APIAccessId.ID.NON, oResultData );
			}
		}
	}
#endregion
    
#region Foxトラック
	/// <summary>
	/// Reports one purchase to the tracker. The defaults are quantity 1, price 0 and the default
	/// currency, and the cached product info overrides the name, currency and price when found.
	/// </summary>
	private void SendProductIdForFoxTrack( string productId ){
		Debug.Log( "Sending Fox track id: " + productId );

		CacheProductInfo oProductInfo = CacheProductMgr.SearchInfo( productId );
		int quantity = 1;
		double price = 0;
		string currency = "TWD";
		string itemName = productId;
		if( oProductInfo != null ){
			itemName = oProductInfo.Title;
			currency = oProductInfo.CurrencyCode;

			// Price falls back through PriceNumber, then the display price with the yen sign and
			// commas removed, then only the yen sign removed; each is tried only when the one
			// before fails, and when all fail the price is 0.
			if( !double.TryParse( oProductInfo.PriceNumber, out price ) ) {
				// For example, PriceNumber "" with Price "￥1,200" fails the first parse, then
				// becomes "1200" and parses to 1200.
				string priceString = oProductInfo.Price;
				if(! double.TryParse(priceString.Replace("￥", string.Empty).Replace(",", string.Empty), out price)
				   && ! double.TryParse(priceString.Replace("￥", string.Empty), out price)
				   ) {
				}
			}

			// A product that has no currency code falls back to the default.
			if( string.IsNullOrEmpty( currency ) ){
				currency = "TWD";
			}
		}
		// Sends the purchase with the player's user code taken from master data, so user data must
		// be loaded when Update drains the queue.
		TWFoxtrack.sendPayment( productId, quantity, currency, price, masterDataManager.Instance.userDataInfo.UserCode );
	}
	#endregion

    /// <summary>自動でアセットハッシュ値収集させる</summary>
	public IEnumerator GetHString(int iType) {
        string sabpath = string.Empty;
		string shstring = string.Empty;

        // Builds the path to the managed assembly under the streaming assets folder; its bytes are
        // hashed below.
        sabpath = Application.streamingAssetsPath;
        sabpath += "/bin/Data/Managed/Assembly-CSharp.dll";
        
        // A coroutine: it must be started with StartCoroutine, and it pauses at the WWW yield
        // until the file is read.
        using(System.Security.Cryptography.MD5CryptoServiceProvider md5Obj = new System.Security.Cryptography.MD5CryptoServiceProvider())
		{
			WWW hwww = new WWW(sabpath);
			yield return hwww;
			
            // Hashes the downloaded bytes with MD5, giving 16 bytes.
            byte[] hBytes = md5Obj.ComputeHash(hwww.bytes);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            for (int i = 0; i < hBytes.Length; i++) 
            {
                // Each byte becomes two lowercase hex digits. For example, 10 becomes "0a", so the
                // digest is 32 characters.
                sb.Append( Convert.ToString(hBytes[i], 16).PadLeft( 2 , '0' ) );
            }
            
            shstring = sb.ToString();
			// The report data is passed through static UIUtil fields. iType is padded to four
			// digits, for example 12 becomes "0012".
			UIUtil.GeneralLogData = shstring;
			UIUtil.GeneralLogType = iType.ToString("D4");
			// Sends the report through the general pool. If all slots are busy, the report is
			// dropped with only a log, since no client is given.
			Instance.Access(APIAccessId.ID.SYSTEM_REPORT_GENERAL_LOG, null, null, null, null);
		}
    }
}
