/*
 * Holds the game-wide state reached through masterDataManager.Instance: server-delivered settings
 * and feature bit fields, user, shop, gacha, exchange and event data, and the master data whose
 * lookups live in the other part of this partial class. Feature checks turn an enum member's
 * position into a bit index and test it against the matching int field, whose default of -1 has
 * every bit set, so features stay on until the server writes a value. Current server time is the
 * login server time plus device-clock time elapsed since then, and update and forced information
 * use it to decide what is visible. Init discards only master data and the constant cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ゲーム全体で参照するデータの置き場.
/// サーバーから受け取った設定値(タイムアウト、機能フラグ、URL)、ユーザーデータ、ガチャ・ショップ・イベント情報と
/// マスターデータ(モンスター、スキル、ステージ)を保持し、masterDataManager.Instance で参照される.
/// 設定値は APIAccessFor* のレスポンス処理が書き込み、画面が読む.
/// </summary>
public partial class masterDataManager : Singleton<masterDataManager>
{
	#region enum

	/// <summary>
	/// マスター定数(constant_number_m)のID. 定数名はこの列挙の名前と同じ.
	/// </summary>
	public enum CONST_ID
	{
		/// <summary>
		/// Member names are turned into constant keys with ToString in GetConstNumber, so renaming
		/// a member changes which master constant is read.
		/// </summary>
		ARTIFACT_GACHA_COUNTDOWN_BORDER_MINUTE,
		ARTIFACT_OPEN_LV_SLOT,
		ARTIFACT_GACHA_OPEN_LV,
		GUILD_GET_MEMBER_COUNT_INTERVAL,
		GUILD_INTERVAL_TOP,
		GUILD_INTERVAL_MEMBERS,
		GUILD_INTERVAL_RECOMMEND_MEMBER,
		GUILD_INTERVAL_RECOMMEND,
		GUILD_MEMBER_MAX,
		GUILD_MAKE_NEED_MANA,
		GUILD_CREATE_LV,
		GUILD_JOIN_LV,
		WEAPON_SOUL_MAX,
		DECK_PARTY_MAX_BY_GROUP,
		DECK_EXTEND_CRYSTAL,
		SUB_TUTORIAL_LOCK_DURATION,
	}

	/// <summary>
	/// ネットワークエラー報告の種類. reportNetErrorBf のビット位置でもある.
	/// </summary>
	public enum REPORT_NET_ERROR
	{
		/// <summary>
		/// Member position is the bit index: SERVER_ERR is bit 0 (value 1) and PVP_LOBBY_ERR bit 7
		/// (value 128), so inserting or reordering members shifts every later bit.
		/// </summary>
		SERVER_ERR,
		CL_ERR,
		PURCHASE_ERR,
		AB_DL_ERR,
		MULTI_QUITGAME_ERR,
		SOCKET_ERR,
		MULTI_DISBAND_ERR,
		PVP_LOBBY_ERR,
	}

	/// <summary>
	/// 高速設定(fastConfSbReportForFastConfBf)のレポート送信ビット.
	/// </summary>
	public enum FC_SB_REPORT_BF
	{
		/// <summary>
		/// Tested by isEnableFastConfReport; position is the bit index, so the order must match the
		/// server's bit layout.
		/// </summary>
		HOST_ENTRY_ERROR,
		NETWORK_SPEED_INFO,
		ACHIEVE_SEND_ERROR,
		CLOUD_SIGN_CANCEL,
		CLOUD_SIGN_ERROR,
		CLOUD_AUTO_SIGNEDIN,
		CLOUD_RESTORE,
		CLOUD_LOAD_ERROR,
		CLOUD_SAVE_SUCCESS,
		CLOUD_SAVE_ERROR,
		FORCE_LOCATION_INFO,
		OLD_ASSETPATH_RESULT,
		CLOUD_BACK_UUID_CHANGED,
	}

	/// <summary>
	/// 高速設定(fastConfFlexibleBf)のフレキシブル機能ビット.
	/// </summary>
	public enum FC_FLEXIBLE_BF
	{
		/// <summary>
		/// Tested by isEnableFlexibleBf with the member position as bit index, for example
		/// SKIP_LOGIN_REQUEST_ONCE is bit 8.
		/// </summary>
		COMPACT_USER_MONSTER_ASSET_INFO,
		SKIP_UPDATE_LOCATION_AT_LOGIN,
		CLEAR_ACTION_COUNT,
		OPTIMIZE_LOAD_MONSTER_DATA,
		DONTWAIT_PRELOADMAP_AT_TITLE,
		SYNC_LOADALLSE_AT_TITLE,
		SHOW_GREP_NEW_ICON_FOR_ROOKIE,
		SKIP_PRELOADMAP_AT_TITLE,
		SKIP_LOGIN_REQUEST_ONCE,
	}

	/// <summary>
	/// 高速設定(fastConfCloudBackupBf)のクラウドバックアップビット.
	/// </summary>
	public enum FC_CLOUD_BACKUP_BF
	{
		/// <summary>
		/// Tested by isEnableCloudBackupBf; because the field defaults to 0, every member reads as
		/// off until the server sets bits.
		/// </summary>
		ENABLE_FIRST_AUTO_SIGNIN_ANDROID_ATAP,
		ENABLE_AUTO_SIGNIN_ANDROID,
		ENABLE_FIRST_AUTO_SIGNIN_ANDROID_BTAP,
		SKIP_SIGNOUT_BEFORE_SIGNIN_ANDROID,
		SKIP_SIGNOUT_AFTER_SIGNIN_ANDROID,
		TRANSFER_ID_CLEAR_OAUTH,
	}

	/// <summary>
	/// ctrlArtifactBf のビット.
	/// </summary>
	public enum CTRL_ARTIFACT
	{
		/// <summary>
		/// Tested by isEnableArtifact against ctrlArtifactBf; GACHA is bit 1 and DECK bit 2.
		/// </summary>
		GACHA_BANNER_AUTO_DEL,
		GACHA,
		DECK,
	}

	/// <summary>
	/// ctrlBrotherBf のビット.
	/// </summary>
	public enum CTRL_BROTHER
	{
		/// <summary>
		/// Tested by isEnableBrother against ctrlBrotherBf; position is the bit index.
		/// </summary>
		PUSH_MULTI_CALL,
		M_CALL_ONCE_ROOM_USER,
	}

	/// <summary>
	/// ctrlGuildBf のビット.
	/// </summary>
	public enum CTRL_GUILD
	{
		/// <summary>
		/// Tested by isEnableGuild against ctrlGuildBf; BROTHER_CREATE, the last member, is bit 10.
		/// </summary>
		PUSH_MULTI_CALL,
		MAIN_UI,
		MULTI_RESULT_GUILD_CREATE,
		MULTI_RESULT_CREATE_CHECK_COST,
		QUEST_RECRUIT,
		PVP_RESULT_RECRUIT,
		MULTI_RESULT_RECRUIT,
		ONLY_ROOM_SEARCH,
		CHAMP_BATTLE_RESULT_LIST,
		LINE_APPLY,
		BROTHER_CREATE,
	}

	/// <summary>
	/// ctrlWeaponBf のビット.
	/// </summary>
	public enum CTRL_WEAPON
	{
		/// <summary>
		/// Tested by isEnableWeapon against ctrlWeaponBf; position is the bit index.
		/// </summary>
		MOVIE_PLAYER,
		DISP_EQUIPABLE_SOMEDAY,
		EQUIP,
	}

	/// <summary>
	/// ctrlMultiPlayBf のビット.
	/// </summary>
	public enum CTRL_MULTIPLAY
	{
		/// <summary>
		/// Tested by isEnableMultiPlay against ctrlMultiPlayBf; position is the bit index.
		/// </summary>
		SHOW_APPSETTING_GPS_PERMI,
		SHOW_APPSETTING_GPS_PERMI_ONLY_RATIONALE,
		EVENT_COMP_MESSAGE,
		ALLOW_GPS_OFF,
		PASSCODE_DIRECT_JOIN,
	}

	/// <summary>
	/// その他メニューの表示ビット(MenuViewBf).
	/// </summary>
	public enum MENU_LIST
	{
		/// <summary>
		/// Twenty-one members use bits 0 to 20 of MenuViewBf through isEnableMenu, so order must
		/// match the server's layout.
		/// </summary>
		FRIEND_INVITE,
		PROFILE,
		DATA_TRANSFER,
		DATA_PC_TRANSFER,
		VOLUME,
		EXCHANGE,
		GUILD_SETTING,
		GOOGLE_TROPHY,
		OFFICILA_SITE,
		OFFICILA_ACCOUNT,
		LOBI_COMMUNITY,
		PUSH_SETTING,
		PLAY_MOVIE,
		HINT,
		HISTORY,
		POLICY,
		INQUIRY,
		PRIVACY_POLICY,
		REGAL_1,
		REGAL_2,
		OPTION_SAFEMODE,
	}

	/// <summary>
	/// PC引き継ぎ機能ビット(PcFuncBf).
	/// </summary>
	public enum PC_TRANS_MENU
	{
		/// <summary>
		/// Tested by isEnablePCMenu; TRANS_CODE_IN is bit 0 and TRANS_CODE_OUT bit 1.
		/// </summary>
		TRANS_CODE_IN,
		TRANS_CODE_OUT,
	}

	/// <summary>
	/// SNSシェアの出し分け.
	/// </summary>
	public enum SNS_SHARE_TYPE
	{
		PATTERN_B,
		PATTERN_A_SP,
	}

	/// <summary>
	/// スキル対象属性.
	/// </summary>
	public enum SKILL_TARGET_ATTRIBUTE
	{
		SKILL_TARGET_ATTRIBUTE_FIRE,
		SKILL_TARGET_ATTRIBUTE_WATER,
		SKILL_TARGET_ATTRIBUTE_THUNDER,
		SKILL_TARGET_ATTRIBUTE_LIGHT,
		SKILL_TARGET_ATTRIBUTE_DARK,
	}

	/// <summary>
	/// 天候. サーバーの weatherType の 0 が天候なし.
	/// </summary>
	public enum WEATHER
	{
		/// <summary>
		/// NONE has value 0, which getWeatherIconSpriteName maps to no icon; any other value
		/// becomes the icon number.
		/// </summary>
		NONE,
		SNOW,
	}

	/// <summary>
	/// ショップ吹き出しの状態.
	/// </summary>
	public enum SHOP_BALLOON_STATE
	{
		HIDE,
	}

	/// <summary>
	/// キャンペーン種別.
	/// </summary>
	public enum CampaignType
	{
		BROTHER_MISSION,
	}

	/// <summary>
	/// オートスキル(アビリティ)の効果種別. マスターの効果番号をこの型に変換して使う.
	/// </summary>
	public enum AUTO_SKILL_EFFECT
	{
		/// <summary>
		/// Values are implicit and counted from 0 by position, so inserting a member changes the
		/// number every later member corresponds to.
		/// </summary>
		AUTO_SKILL_EFFECT_RANDOM_REFLECTION_DAMAGE_COUNTER,
		AUTO_SKILL_EFFECT_RANDOM_STONE_BREAK,
		AUTO_SKILL_EFFECT_WEAPON_DAMAGE_UP_ALL_ATTACK,
		AUTO_SKILL_EFFECT_WEAPON_DAMAGE_UP_ALL_ATTACK_NORMAL_ALL_ATTACK,
		AUTO_SKILL_EFFECT_ENEMY_COMBO_SKILL_NUM_UP,
		AUTO_SKILL_EFFECT_START_BOARD_FLAT,
		AUTO_SKILL_EFFECT_CHARM,
		AUTO_SKILL_EFFECT_TARGETED,
		AUTO_SKILL_EFFECT_TARGET_ATTRIBUTE_NORMAL_ATTACK_UP,
		AUTO_SKILL_EFFECT_NORMAL_ATTACK_UP,
		AUTO_SKILL_EFFECT_SKILL_ATTACK_UP,
		AUTO_SKILL_EFFECT_STATUS_UP_TARGET_MONSTER,
		AUTO_SKILL_EFFECT_TAMER_TARGET_MONSTER_NUM,
		AUTO_SKILL_EFFECT_ARENA_REVERSAL_CHANCE_REVIVE_ATKUP,
		AUTO_SKILL_EFFECT_PIECE_DELETE_NUM_DAMAGE,
		AUTO_SKILL_EFFECT_SELECT_PIECE_TRANS,
		AUTO_SKILL_EFFECT_TURN_END_TARGET_PIECE_DELETE_MAX_HP,
		AUTO_SKILL_EFFECT_THREAT,
		AUTO_SKILL_EFFECT_ENEMY_EVERY_TURN_RANDOM_DELAY,
		AUTO_SKILL_EFFECT_CONTINUOUS_ATTACK,
		AUTO_SKILL_EFFECT_TWICE_ATTACK,
		AUTO_SKILL_EFFECT_COMMON_DESTINY,
		AUTO_SKILL_EFFECT_DEAD_PARTY_DAMAGE,
		AUTO_SKILL_EFFECT_DEAD_ALL_REVIVE,
		AUTO_SKILL_EFFECT_REVIVE_CHANGE_MONSTER_POWER_DOWN,
		AUTO_SKILL_EFFECT_INHERITANCE,
		AUTO_SKILL_EFFECT_DEAD_PARTY_RECOVER,
		AUTO_SKILL_EFFECT_DEAD_ENEMY_DELAY,
		AUTO_SKILL_EFFECT_DEAD_ENEMY_ATK_WEAKENING,
		AUTO_SKILL_EFFECT_LAST_SKILL,
		AUTO_SKILL_EFFECT_SKILL_COUNTER,
		AUTO_SKILL_EFFECT_RANDOM_SKILL_COUNTER,
		AUTO_SKILL_EFFECT_COMBO_ATK_UP,
		AUTO_SKILL_EFFECT_COMBO_SKILL,
		AUTO_SKILL_EFFECT_SKILL_MASTER,
		AUTO_SKILL_EFFECT_SKILL_PIECE_NUM_POINT_UP,
		AUTO_SKILL_EFFECT_COMBO_BURST,
		AUTO_SKILL_EFFECT_NEXT_TURN_SAME_SKILL,
		AUTO_SKILL_EFFECT_NOT_USE_SKILL_SET_FINAL_SKILL,
		AUTO_SKILL_EFFECT_SURPRISE_ATTACK,
		AUTO_SKILL_EFFECT_ATK_UP_STATE_SKILL_RANK_UP,
		AUTO_SKILL_EFFECT_PARTY_COUNTER,
		AUTO_SKILL_EFFECT_ATTACK_COUNTER,
		AUTO_SKILL_EFFECT_IMMORTALITY,
		AUTO_SKILL_EFFECT_REINCARNATION,
		AUTO_SKILL_EFFECT_TURN_START_RANDOM_REVIVE,
		AUTO_SKILL_EFFECT_TURN_START_PARTY_REVIVE,
		AUTO_SKILL_EFFECT_CORE_RANDOM_MOVE,
		AUTO_SKILL_EFFECT_POISON_GENERATION,
		AUTO_SKILL_EFFECT_FIRST_ATTACK,
		AUTO_SKILL_EFFECT_PIECE_NUM_BORDER_REFRESH,
		AUTO_SKILL_EFFECT_AURA_UP,
		AUTO_SKILL_EFFECT_REVERSE_AURA,
		AUTO_SKILL_EFFECT_SKILL_BOOST_UP,
		AUTO_SKILL_EFFECT_IMMORTALITY_TURN_REDUCTION,
		AUTO_SKILL_EFFECT_SKILL_PIECE_NUM_RECOVER,
		AUTO_SKILL_EFFECT_SKILL_TRANS,
		AUTO_SKILL_EFFECT_SKILL_USE_SKILL_LV_UP,
		AUTO_SKILL_EFFECT_SKILL_CHANGE_WEATHER,
		AUTO_SKILL_EFFECT_REVENGER_HP_RATIO_STATUS_ATK_UP,
		AUTO_SKILL_EFFECT_METAMORPHOSE_RECOVER,
		AUTO_SKILL_EFFECT_PIECE_REFRESH,
		AUTO_SKILL_EFFECT_TARGET_RANDOM,
		AUTO_SKILL_EFFECT_TARGET_HP_BELOW_ONCE_RECOVER,
		AUTO_SKILL_EFFECT_OVER_DAMAGE_RECEIVE,
		AUTO_SKILL_EFFECT_TURN_END_OTHER_UNIT_SACRIFICE,
		AUTO_SKILL_EFFECT_TURN_END_TARGET_GENDER_SACRIFICE,
		AUTO_SKILL_EFFECT_SKILL_EFFECT_VALUE_UP,
		AUTO_SKILL_EFFECT_SKILL_EFFECT_VALUE_UP_ALL,
		AUTO_SKILL_EFFECT_SKILL_EFFECT_VALUE_UP_GROUP,
		AUTO_SKILL_EFFECT_SKILL_SEALED_COUNTER,
		AUTO_SKILL_EFFECT_DAMAGE_UP_COUNTER,
		AUTO_SKILL_EFFECT_COUNTER_SEALED,
		AUTO_SKILL_EFFECT_COMBO_PLUS,
		AUTO_SKILL_EFFECT_COMBO_WIN_GUARD_UP_ALL_ARENA,
		AUTO_SKILL_EFFECT_COMBO_WIN_ATTACK_UP_ALL_ARENA,
		AUTO_SKILL_EFFECT_ARENA_AFTER_ATTACK_SKILL_DAMAGE_UP,
		AUTO_SKILL_EFFECT_DEAD_ABILITY_SEALED,
		AUTO_SKILL_EFFECT_SKILL_CHANGE_COLOR_CONVERSION_OPERATION,
		AUTO_SKILL_EFFECT_WEATHER_GOOD_SKILL_UP_BAD_SKILL_SEALED,
		AUTO_SKILL_EFFECT_ARENA_FRONT_ENEMY_SKILL_SEALED,
		AUTO_SKILL_EFFECT_ARENA_RECOVER_REDUCE,
		AUTO_SKILL_EFFECT_SKILL_TRIBE_CHANGE_NO_EFFECT,
		AUTO_SKILL_EFFECT_TARGET_TRIBE_NO_DAMAGE,
		CORE_BREAKER_HARD,
		CORE_BREAKER_POISON,
		CORE_BREAKER_DARKNESS,
		CORE_BREAKER_SKILLCHARGE,
		CORE_BREAKER_DARK,
		CORE_BREAKER_WATER,
		CORE_BREAKER_LIGHT,
		PIECE_GUARD_WATER,
		PIECE_GUARD_EARTH,
		PIECE_GUARD_FIRE,
		AUTO_SKILL_EFFECT_KILLER,
		AUTO_SKILL_EFFECT_BERSERK,
		AUTO_SKILL_EFFECT_BERSERK_TRUE,
		AUTO_SKILL_EFFECT_SILENT_GUARD,
	}

	/// <summary>
	/// 武器スキル種別.
	/// </summary>
	public enum WEAPON_SKILL
	{
		WEAPON_SKILL_ATKUP_ATTACK_BOARD,
	}

	#endregion

	#region instance

	/// <summary>
	/// 初回参照時にシーンに無ければ生成する. シーンをまたいで保持される.
	/// </summary>
	public static new masterDataManager Instance
	{
		get
		{
			// Created lazily on first access; an existing component in the scene is reused before
			// a new object is made.
			if( instance == null )
			{
				instance = ( masterDataManager )FindObjectOfType( typeof( masterDataManager ) );
				if( instance == null )
				{
					GameObject obj = new GameObject( "SINGLETON::masterDataManager" );
					// Keeps the generated object alive across scene loads so the data survives
					// scene changes.
					DontDestroyOnLoad( obj );
					instance = obj.AddComponent<masterDataManager>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// インスタンスが既に存在するか(参照しても生成しない).
	/// </summary>
	public static bool isInstance
	{
		// Reads the backing field directly, so checking does not create the object as Instance
		// would.
		get { return instance != null; }
	}

	/// <summary>
	/// マスターデータの読み込み前に呼ぶ. 読み込み済みのマスターデータとマスター定数のキャッシュを捨てる.
	/// ユーザーデータとサーバー設定値はそのまま.
	/// </summary>
	public void Init()
	{
		// The clear methods replace each dictionary, and the skin list is dropped to null rather
		// than emptied, so readers must handle null.
		clearMonsterMasterList();
		clearActionSkillMasterList();
		clearWorldStageMasterList();
		clearWorldLectureMasterDataList();
		monsterSkinDataList = null;
		// Emptying the cache makes constants be read again from the reloaded table instead of
		// returning stale values.
		m_constNumberCache.Clear();
	}

	#endregion

	#region user data

	public userData userDataInfo = new userData();
	public userData otherUserDataInfo = new userData();
	public bool IsUserDataValid;
	/// <summary>
	/// Read by the event lookups in the other part of this class; its event dictionaries may be
	/// null.
	/// </summary>
	public WorldQuestData worldQuestData = new WorldQuestData();
	public UserEtcData userEtcData = new UserEtcData();
	public GachaData gachaData = new GachaData();
	public UserMonster userMonster = new UserMonster();
	public UserTemporary userTemporary = new UserTemporary();
	public EventCompletion userCompletionData = new EventCompletion();
	public EventCompletionPresentInfo userCompPresentInfoData = new EventCompletionPresentInfo();
	public ShopData shopData = new ShopData();
	public SocialData socialData = new SocialData();
	public TutorialData tutorialData = new TutorialData();
	public AdventHintData adventhintdata = new AdventHintData();
	public BattleData battleData = new BattleData();
	public PlayerPresentData userPresent = new PlayerPresentData();
	public MonsterDropInfo monsterDropInfo = new MonsterDropInfo();
	public ManaWellBonusEvent manaWellBonusEvent = new ManaWellBonusEvent();
	public TW_VIP.UserVipData TW_userVipData = new TW_VIP.UserVipData();
	public response_RENTAL_DECK_LIST RentalPartyList = new response_RENTAL_DECK_LIST();
	public ExchangeData workshopData = new ExchangeData();
	public List<AssetData> RepaymentAssetList = new List<AssetData>();
	public List<RecommendMM> recommendMM = new List<RecommendMM>();
	/// <summary>一度だけ表示するお知らせで、このセッションで既に開いたもののID.</summary>
	public HashSet<int> WasOpenedOneTimeList = new HashSet<int>();
	/// <summary>ミッション新着印を出さないミッションの組(サーバー設定).</summary>
	public Dictionary<int, int> ignoresMissionNewNotify = new Dictionary<int, int>();

	/// <summary>マルチプレイのリスト取得結果の一時保持. 無い場合は null.</summary>
	public APIRequestResult resultTemporary;

	/// <summary>
	/// Searched by GetExchangeDetailData and GetExchangeDetailDataByType; exchangeList is keyed by
	/// the integer exchange type.
	/// </summary>
	public ExchangeData exchangeData = new ExchangeData();
	public ExchangeListData spExchangeData;
	public Dictionary<ItemMenuData.ITEM_MENU_TYPE, ItemMenuData> itemMenuDataDic;
	public PresentInfoList presentInfoList;
	public PresentCampaign presentCampaign;
	public PresentCampaign arenaPresentCampaign;
	public MaterialDropInfo materialDropInfo;
	public ForceStageInfo forceStageInfo = new ForceStageInfo();
	public RankingInfo rankingInfo;
	public RankingHierarchyInfo rankingHierarchyInfo;
	public LoadingInfo loadingInfo;
	public WorldMinigachaInfo worldminigachaInfo;
	public StampBonus stampBonus;
	public VipCardMerchantInfo vipCardMerchantInfo;
	public SecretMerchantInfo secretMerchantInfo;
	public SecretGachaMerchantInfo secretGachaMerchantInfo;
	public SecretCrystalMerchantInfo secretCrystalMerchantInfo;
	public SecretCrystalMerchantInfo secretCrystalCampaignMerchantInfo;
	public SecretCrystalMerchantInfo secretCrystalMerchantMonthlyInfo;
	public SecretCrystalMerchantInfo secretCrystalFujiwaraMerchantInfo;
	public SecretCrystalMerchantInfo secretCrystalFujiwaraMerchantResumeInfo;

	/// <summary>ログインボーナスのお知らせID(0なら無し).</summary>
	public int loginBonus;
	public bool newShopItemFlg;
	public int[] newShopItemList = new int[0];
	public SHOP_BALLOON_STATE shopBalloonState;
	public int RepaymentStatus;
	public bool BonusMonsterInfoFlg;
	public bool isNewBargainCanceler;
	public int transSkillTutorialStageId;
	public int vipCardMerchantInfoViewStage;
	public bool minigachaUseCurrentPlace;
	public bool IsShowInvite = true;
	public bool isInitialLoading;
	public bool skipLoginRequestOnce;
	/// <summary>お知らせ一覧を開いた時刻(Time.time). 0 は未オープン.</summary>
	public float m_openNewsListTime;
	/// <summary>省電力モード(ClientDataMgr の OPTION_SAFEMODE と同じ値).</summary>
	public int isSafeMode;
	public int shirenBannerLastIndex;
	/// <summary>ガチャ一覧を取得した端末ローカル時刻.</summary>
	public DateTime GachaDataGetTime;

	/// <summary>
	/// ガチャ一覧取得から日付が変わったか(取得し直しが必要). 未取得なら true.
	/// </summary>
	public bool IsGachaDataDayStraddle
	{
		get
		{
			// Compares calendar dates only, so a fetch at 23:50 checked at 00:10 the next day
			// returns true; before any fetch GachaDataGetTime is the default year 1 value, so it
			// also returns true.
			DateTime nowTime = UIUtil.LocalNowDateTime;
			return ( nowTime.Year != GachaDataGetTime.Year ||
					 nowTime.Month != GachaDataGetTime.Month ||
					 nowTime.Day != GachaDataGetTime.Day );
		}
	}

	#endregion

	#region server time

	/// <summary>ログイン時のサーバーUNIX時刻.</summary>
	public double ServerUnixTime;
	/// <summary>ServerUnixTime を受け取った時の端末UNIX時刻.</summary>
	public double DeviceUnixTime;

	/// <summary>
	/// 現在のサーバーUNIX時刻. ログイン時のサーバー時刻に端末時計の経過分を足したもの.
	/// </summary>
	public double NowTime
	{
		// Example: server time 1000 received when the device read 900; with the device now at 960,
		// NowTime is 1000 + 60 = 1060. Changing the device clock after login shifts the result.
		get { return ServerUnixTime + ( UIUtil.DeviceUtcNowTimeDouble - DeviceUnixTime ); }
	}

	#endregion

	#region server settings (GET_SYSTEM_CONF / GET_FASTEST_CONF)

	public int useNewWebRequest;
	/// <summary>
	/// These timeouts start at 30 and keep that value until server settings overwrite them.
	/// </summary>
	public int connectTimeout = 30;
	public int sendTimeout = 30;
	public int receiveTimeout = 30;
	public string inviteBannerImageUrl = string.Empty;
	public bool useMapMaterialMarkers;
	public bool useLuaFlg = true;
	public int backgroundRefreshTimeout;
	public int myMonsterCacheLimit;
	public int eventMonsterCacheLimit;
	public bool useSeparateMonsterCache;
	public bool useCampaignDownloadImage;
	public int alertMemory;
	public int reviewRequest;
	public int startLoadingScreen;
	public int socketCloserSec;
	public int adventWiki;
	public Dictionary<int, int> bannerForceArea;
	public string wikiURL = string.Empty;
	public int reportSystemInfo;
	public int reportNetErrorBf;
	public int deckLimitNum;
	public int safeModeFlg;
	public bool eventSchedulePushFlg;
	public bool lobiUseFlg;
	public bool lobiRecUseFlg;
	public bool mailBkupFlg;
	public SNS_SHARE_TYPE snsShareType;
	public string inviteURL = string.Empty;
	public string shirenBannerFilePath = string.Empty;
	public string shirenBannerAccessPath = string.Empty;
	public bool useLineMultiSystemFlg;
	public string assetVersionDirName = string.Empty;
	public bool useCampaignCodeFlg;
	public bool useCreditFlg;
	public string monsterAssetBasePath = string.Empty;
	public string weaponAssetBasePath = string.Empty;
	public string brotherMovieUrl = string.Empty;
	public string breakBattleMovieUrl = string.Empty;
	public string invitedSiteUrl = string.Empty;
	public string campaignSiteUrl = string.Empty;
	public string icloudDescSiteUrl = string.Empty;
	public string transferDescSiteUrl = string.Empty;
	public string gpsDescSiteUrl = string.Empty;
	public int awsPushRegistLimit;
	public int awsPushRegistArenaLimit;
	public bool awsPushFlg;
	public string missionWebviewPath = string.Empty;
	public int missionCmBalloonStageId;
	public int remainingCmGachaCnt;
	public int tutorialGiantGachaId;
	public int comebackGiantGachaId;
	public int ctrlSmartBeatBf;
	public bool giantGacha;
	public int tutorialImageWaitTime;
	public bool useMultiBlackListSystem;
	public bool vipTicketCampaignFlg;
	public string missionWebImageLocalPath = string.Empty;
	public bool gachaEffect;
	public bool singleEventFirstFreeFlg;
	public bool refundStaminaFlg;
	public bool synergyMonsterWhereToFindFlg;
	public bool monsterTopPartyHintButtonFlg;
	public bool useManawellLocalPushFlg;
	public bool IsUseTopaz;
	public bool vipCardIntoRecommendTab = true;
	public bool enableShopUnderTab = true;
	public bool enableMonsterWatchCount = true;
	public bool needMonsterWatchCountInsert;
	public bool needMonsterWatchCountDelete;
	public int monsterWatchCountInsertAmount = 10;
	/// <summary>
	/// Defaults such as this apply until the server settings response replaces them.
	/// </summary>
	public int ArenaMaxClassId = 3;
	public bool UseScreenShot;
	public int miniGachaInformationId;
	public int cm70GachaInfoId;
	public int[] vipTicketPopupExpireList;
	public bool useAchievementFlg;
	public bool isEnhanceValidate;
	public bool isTryFixSoloTowerIconPos;
	public bool isPreloadSoulAbiPopGuard;
	public bool coreLvDispFlg;
	public int troubleInformationId;
	public int dreamInformationId;
	public int forceStageDescentType;
	public bool forceStageSoulGateNewFlg;
	public int eventFilterSoulThreshold = 30;
	public int maxDescentRare = 5;
	public bool specialGachaOpenFlg;
	public string specialGachaInformationUrl = string.Empty;
	public bool specialGachaTransCancelFlg;
	public string specialMovieGachaInformationUrl = string.Empty;
	public bool specialMovieGachaOpenFlg;
	public bool needWorldPopInformation;
	public bool forcePopTransDeckExchange;
	public bool forceTransStageCancel;
	public bool isUseEvoNaviIcon;
	public bool isUseRebirthListBtn;
	/// <summary>
	/// Starting at 1 rather than 0 keeps any ratio taken against these maxima from dividing by zero
	/// before the server value arrives.
	/// </summary>
	public int monsterHpMax = 1;
	public int monsterAttackMax = 1;
	public float gachaCloseDelaySec = 1.0f;
	public float infoCloseDelaySec = 1.0f;
	public float gachaMovieReplaySec = 10.0f;
	public bool astralOpenFlg;
	public int[] userRankZoneList = new int[0];
	/// <summary>アリーナのHP倍率(キーはサーバー設定の番号).</summary>
	public Dictionary<int, float> arenaHpMagnificationDic = new Dictionary<int, float>();
	public float arenaHpAbilityRatio = 8.0f;
	public bool IsShowPayMana;
	public int ViewSettingMaxMonsterRare = 7;
	/// <summary>強制お知らせのうち演出を出さないお知らせID.</summary>
	public int[] ForceNoEffectInfoIdList = new int[0];
	public float ManaMaxViewValue = 30000f;
	public int DiffTimeValue = 60;
	public string DiffAlert = string.Empty;
	public string LobiMovieUrl = string.Empty;
	/// <summary>マクロ警告の [プレイ時間, チェック間隔].</summary>
	public int[] MacroPopVals;

	// 高速設定
	public bool fastConfAPISucceed;
	/// <summary>FC_CLOUD_BACKUP_BF のビット. 緊急調査用で既定は全て無効.</summary>
	public int fastConfCloudBackupBf;
	/// <summary>FC_SB_REPORT_BF のビット. 既定はレポート送信なし.</summary>
	public int fastConfSbReportForFastConfBf;
	/// <summary>スキームリファラー送信. 0 で送信を止める.</summary>
	public int fastConfSchemeRefererBf = 1;
	/// <summary>FC_FLEXIBLE_BF のビット. 既定は全て無効.</summary>
	public int fastConfFlexibleBf;
	/// <summary>
	/// Left at 0 until fast settings are received.
	/// </summary>
	public int fastConfNetSpdBorderKbps;
	public float fastConfCloudSignOutDelaySec;
	public float fastConfCloudAutoSaveIntervalSec;
	public bool fastConfIsTryCatchIsolated;
	public bool fastConfIsReleaseBundlesAtTitle;

	// 機能制御ビットフィールド. サーバーは 0 以上の値でのみ上書きするので、既定は全機能有効(-1).
	public int ctrlBrotherBf = -1;
	public int ctrlMultiPlayBf = -1;
	public int ctrlAnnounceBf = -1;
	public int ctrlArtifactBf = -1;
	public int ctrlWeaponBf = -1;
	public int ctrlGuildBf = -1;
	/// <summary>MENU_LIST の表示ビット. サーバーは正の値でのみ上書きするので、既定は全表示.</summary>
	public int MenuViewBf = -1;
	/// <summary>PC_TRANS_MENU の機能ビット. 既定は全機能有効.</summary>
	public int PcFuncBf = -1;

	/// <summary>クラウドバックアップ機能を持つビルドか(ビルドオプション).</summary>
	public bool isEnableCloudBackup = true;

	/// <summary>クエスト確認に使う画面名.</summary>
	public string confirmWindowName = "PopupQuestConfirm";

	/// <summary>スキームのリファラー送信が有効か.</summary>
	public bool isEnableSchemeReferer
	{
		// Any nonzero value, negative included, counts as enabled.
		get { return fastConfSchemeRefererBf != 0; }
	}

	private static bool IsBitOn( int bitField, int bit )
	{
		// Tests a single bit: with ctrlGuildBf = 5 (binary 101), PUSH_MULTI_CALL and
		// MULTI_RESULT_GUILD_CREATE are on and MAIN_UI is off; with -1 every bit is on, with 0
		// every bit off.
		return ( bitField & ( 1 << bit ) ) != 0;
	}

	public bool isEnableFastConfReport( FC_SB_REPORT_BF type )
	{
		// Bit index is the FC_SB_REPORT_BF member position.
		return IsBitOn( fastConfSbReportForFastConfBf, (int)type );
	}

	public bool isEnableFlexibleBf( FC_FLEXIBLE_BF type )
	{
		return IsBitOn( fastConfFlexibleBf, (int)type );
	}

	public bool isEnableCloudBackupBf( FC_CLOUD_BACKUP_BF type )
	{
		// Returns false for every member while fastConfCloudBackupBf is at its default of 0.
		return IsBitOn( fastConfCloudBackupBf, (int)type );
	}

	public bool isEnableArtifact( CTRL_ARTIFACT type )
	{
		return IsBitOn( ctrlArtifactBf, (int)type );
	}

	public bool isEnableBrother( CTRL_BROTHER type )
	{
		return IsBitOn( ctrlBrotherBf, (int)type );
	}

	public bool isEnableGuild( CTRL_GUILD type )
	{
		return IsBitOn( ctrlGuildBf, (int)type );
	}

	public bool isEnableWeapon( CTRL_WEAPON type )
	{
		return IsBitOn( ctrlWeaponBf, (int)type );
	}

	public bool isEnableMultiPlay( CTRL_MULTIPLAY type )
	{
		return IsBitOn( ctrlMultiPlayBf, (int)type );
	}

	public bool isEnableMenu( MENU_LIST type )
	{
		// With MenuViewBf at its -1 default, every menu entry is shown.
		return IsBitOn( MenuViewBf, (int)type );
	}

	public bool isEnablePCMenu( PC_TRANS_MENU type )
	{
		return IsBitOn( PcFuncBf, (int)type );
	}

	/// <summary>
	/// フレンド招待が有効か(サーバーから招待URLが配信されている).
	/// </summary>
	public bool isFriendInviteAvailable()
	{
		// A null or empty invite URL turns the feature off.
		return !string.IsNullOrEmpty( inviteURL );
	}

	/// <summary>
	/// 演出(カメラ移動など)を出してよいか. 省電力モード中は出さない.
	/// </summary>
	public bool IsAllowEffect()
	{
		// Zero or negative safe-mode values allow effects; any positive value suppresses them.
		return isSafeMode <= 0;
	}

	#endregion

	#region tutorial

	/// <summary>
	/// チュートリアルのやり直しガチャ(2回目ガチャ)中か.
	/// </summary>
	public bool isTutoRetryGacha()
	{
		// Both must hold: a second gacha flag outside the tutorial does not count.
		return tutorialData.IsTutorial && tutorialData.secondGacha;
	}

	/// <summary>
	/// ツイートでのやり直しガチャがまだ使えるか(2回目ガチャをまだ引いていない).
	/// </summary>
	public bool isTwitterRetryGachaAvailable()
	{
		// Does not check IsTutorial, only whether the second gacha has already been drawn.
		return !tutorialData.secondGacha;
	}

	#endregion

	#region information

	/// <summary>
	/// -1 means no update information; HasUpdateInfo treats any id of 0 or less the same way.
	/// </summary>
	public int UpdateInfoId = -1;
	public string UpdateInfoUrl = string.Empty;
	public bool UpdateInfoIsNew;
	/// <summary>
	/// Unix seconds bounding the visible window; 0 means no bound on that side.
	/// </summary>
	private int m_updateInfoOpenUxTime;
	private int m_updateInfoCloseUxTime;

	/// <summary>
	/// アップデートお知らせを設定する. ID が変わった時は新着扱いにする.
	/// </summary>
	public void SetUpdateInfo( int id, string url, int openUxTime, int closeUxTime )
	{
		// The new flag is only raised here when the id changes; resending the same id keeps the
		// current value, which readers may have cleared.
		if( id != UpdateInfoId )
		{
			UpdateInfoIsNew = true;
		}
		UpdateInfoId = id;
		UpdateInfoUrl = url;
		m_updateInfoOpenUxTime = openUxTime;
		m_updateInfoCloseUxTime = closeUxTime;
	}

	/// <summary>
	/// アップデートお知らせが公開期間中か.
	/// </summary>
	public bool HasUpdateInfo
	{
		get
		{
			// No id, nothing to show, without reading the clock.
			if( UpdateInfoId <= 0 ) { return false; }
			double now = NowTime;
			// A zero open time means visible from the start; otherwise hidden until the server
			// time reaches it.
			if( m_updateInfoOpenUxTime > 0 && now < m_updateInfoOpenUxTime ) { return false; }
			// A zero close time means no end; otherwise the window is half-open: with close at
			// 2000, NowTime 1999.5 is visible and 2000 is not.
			if( m_updateInfoCloseUxTime > 0 && m_updateInfoCloseUxTime <= now ) { return false; }
			return true;
		}
	}

	public informationListItem UpdateInfo
	{
		// Looked up by id on every access, so it is null while the information list lacks that id.
		get { return userEtcData.GetInformation( UpdateInfoId ); }
	}

	/// <summary>
	/// Cached list of forced-popup ids, paired with m_forceInformationSource, the array it was
	/// built from.
	/// </summary>
	private List<int> m_forceInformation = new List<int>();
	private informationListItem[] m_forceInformationSource;

	/// <summary>
	/// 強制表示するお知らせIDの一覧. お知らせ一覧が更新されるまで同じリストを返すので、
	/// 表示済みとして 0 を書き込んだ枠はそのまま残る.
	/// </summary>
	public List<int> ForceInformation
	{
		get
		{
			informationListItem[] items = userEtcData.informationListItems;
			// Reference comparison: only a new array instance rebuilds the list, so in-place edits
			// to the same array are not picked up.
			if( items != m_forceInformationSource )
			{
				m_forceInformationSource = items;
				// Clears and refills the same list instance, so holders of the earlier reference
				// see the rebuilt contents.
				m_forceInformation.Clear();
				if( items != null )
				{
					for( int i = 0; i < items.Length; i++ )
					{
						if( items[ i ] != null && items[ i ].ForcePopupFlg )
						{
							m_forceInformation.Add( items[ i ].InformationId );
						}
					}
				}
			}
			// Always the same list instance; zeros written into it by callers to mark entries
			// shown persist until the next rebuild.
			return m_forceInformation;
		}
	}

	/// <summary>未表示で新着の強制お知らせの数.</summary>
	public int ForceInformationCount
	{
		get { return CountForceInformation( false ); }
	}

	/// <summary>未表示で新着の、優先度付き強制お知らせの数.</summary>
	public int ForceInformationPriorityCount
	{
		get { return CountForceInformation( true ); }
	}

	private int CountForceInformation( bool priorityOnly )
	{
		int count = 0;
		List<int> list = ForceInformation;
		for( int i = 0; i < list.Count; i++ )
		{
			// Entries of 0 or less are treated as already shown and skipped.
			if( list[ i ] <= 0 ) { continue; }
			informationListItem item = userEtcData.GetInformation( list[ i ] );
			// Ids no longer in the information list, or no longer new, are not counted.
			if( item == null || !item.IsNew ) { continue; }
			// The priority count additionally requires Priority above 0.
			if( priorityOnly && item.Priority <= 0 ) { continue; }
			count++;
		}
		return count;
	}

	#endregion

	#region merchant

	public void clearSecretCrystalInfo()
	{
		// Dropping the info to null makes readers treat this merchant as absent until new info is
		// assigned.
		secretCrystalMerchantInfo = null;
	}

	public void clearSecretCrystalCampaignInfo()
	{
		secretCrystalCampaignMerchantInfo = null;
	}

	public void clearSecretCrystalMerchantMonthlyInfo()
	{
		secretCrystalMerchantMonthlyInfo = null;
	}

	public void clearSecretCrystalFujiwaraMerchantInfo()
	{
		secretCrystalFujiwaraMerchantInfo = null;
	}

	public void clearSecretCrystalFujiwaraMerchantResumeInfo()
	{
		secretCrystalFujiwaraMerchantResumeInfo = null;
	}

	public void clearVipCardMerchantInfo()
	{
		vipCardMerchantInfo = null;
	}

	/// <summary>
	/// ワールドマップで開く強制ポップアップ(キャラ会員特別販売)があるか.
	/// </summary>
	public bool IsWorldMapForcePopup()
	{
		// A missing merchant means no popup, without calling into the null object.
		return vipCardMerchantInfo != null && vipCardMerchantInfo.IsWorldMapPopup();
	}

	/// <summary>
	/// VIPカードの残り時間のカウントダウンを出すか. 残り秒数が配信された表示しきい値のいずれか以下なら出す.
	/// </summary>
	public bool IsShowVipCardCountDown( int remainingSecond )
	{
		// A non-positive remaining time or no configured thresholds never shows the countdown.
		if( remainingSecond <= 0 || vipTicketPopupExpireList == null ) { return false; }
		for( int i = 0; i < vipTicketPopupExpireList.Length; i++ )
		{
			// Shown as soon as any threshold is reached: with thresholds {3600, 86400}, 5000
			// seconds remaining shows it because 5000 is at most 86400.
			if( remainingSecond <= vipTicketPopupExpireList[ i ] ) { return true; }
		}
		return false;
	}

	/// <summary>
	/// ショップのアセットIDから購入用プロダクトIDを返す. 見つからなければ空文字.
	/// </summary>
	public string getShopProductId( int shopAssetId )
	{
		// Delegates to shopData; any not-found handling is done there.
		return shopData.getPruductId( shopAssetId );
	}

	#endregion

	#region exchange

	/// <summary>
	/// 交換所IDから交換所データを探す. 無ければ null.
	/// </summary>
	public ExchangeListData GetExchangeDetailData( int exchangeId )
	{
		if( exchangeData == null || exchangeData.exchangeList == null ) { return null; }
		// Searches every exchange type's list and returns the first entry whose id matches.
		foreach( List<ExchangeListData> list in exchangeData.exchangeList.Values )
		{
			for( int i = 0; i < list.Count; i++ )
			{
				if( list[ i ].assetExchangeId == exchangeId ) { return list[ i ]; }
			}
		}
		return null;
	}

	/// <summary>
	/// 交換所種別の先頭の交換所データを返す. 無ければ null.
	/// </summary>
	public ExchangeListData GetExchangeDetailDataByType( ExchangeData.EXCHANGE_TYPE type )
	{
		if( exchangeData == null || exchangeData.exchangeList == null ) { return null; }
		List<ExchangeListData> list;
		// The dictionary key is the integer value of the type; a missing key or empty list gives
		// null.
		if( !exchangeData.exchangeList.TryGetValue( (int)type, out list ) || list.Count == 0 ) { return null; }
		return list[ 0 ];
	}

	#endregion

	#region asset bundle

	/// <summary>
	/// ダウンロード対象のアセットバンドル情報に追加する. 既に登録されているものはそのまま.
	/// </summary>
	public void UpdateAssetBundleInfo( Dictionary<string, AssetBundleVersionInfo> dict )
	{
		if( dict == null ) { return; }
		// When nothing is stored yet, the passed dictionary itself becomes the stored one instead
		// of being merged.
		if( userTemporary.m_oDictAssetBundleInfo == null || userTemporary.m_oDictAssetBundleInfo.Count == 0 )
		{
			userTemporary.m_oDictAssetBundleInfo = dict;
			return;
		}
		foreach( KeyValuePair<string, AssetBundleVersionInfo> pair in dict )
		{
			// An existing bundle name keeps its earlier info; a new entry is only added when
			// absent.
			if( !userTemporary.m_oDictAssetBundleInfo.ContainsKey( pair.Key ) )
			{
				userTemporary.m_oDictAssetBundleInfo.Add( pair.Key, pair.Value );
			}
		}
	}

	/// <summary>
	/// スキンのアセットバンドルをダウンロード対象に追加する.
	/// </summary>
	public void AddSkinListToDownloadList( List<int> skinIdList )
	{
		Dictionary<string, AssetBundleVersionInfo> dict = new Dictionary<string, AssetBundleVersionInfo>();
		for( int i = 0; i < skinIdList.Count; i++ )
		{
			MonsterSkinData skinData = MonsterSkinData.GetSkinData( skinIdList[ i ] );
			// Skins unknown to MonsterSkinData are skipped.
			if( skinData == null ) { continue; }
			AssetBundleVersionInfo info = skinData.CreateAssetBundleInfo( 1 );
			// Skins that share a bundle name contribute one entry, which also keeps Add from
			// throwing on a duplicate key.
			if( info == null || dict.ContainsKey( info.AssetBundleName ) ) { continue; }
			dict.Add( info.AssetBundleName, info );
		}
		// Merged through UpdateAssetBundleInfo, so bundles already queued keep their existing
		// info.
		UpdateAssetBundleInfo( dict );
	}

	#endregion
}
