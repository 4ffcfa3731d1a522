/*
 * Builds batched activity requests for a game server, sends them and tracks their outcome. Callers
 * queue parameters with the AddRequestParam overloads. SetRequestId then folds those parameters
 * into one JSON body, keyed by the request's six-digit label, and records where that label sits in
 * the send order. Several ids can be batched before sending. CheckThenStartRequest wraps the
 * ordered bodies into an activityList field with version-check flags and a counter, picks the
 * activity or chat endpoint and starts the transfer. FinishRequest turns that transfer's timeout,
 * error and completion state into SUCCESS or ERROR, and the JSON helpers all share one
 * StringBuilder.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

/// <summary>
/// One instance holds one batch. m_oDictRequest maps each label to its body, m_oDictRequestList
/// keeps the send order, and m_oDictRequestParam collects parameters for the id not yet set. Reset
/// empties all three and returns Status to NONE.
/// </summary>
public class APIRequest
{
	// ダウンロードバー表示の閾値
	public const int DOWNLOADBAR_COUNT_WORLD	= 2;
	public const int DOWNLOADBAR_COUNT_TOWER	= 0;

	// chatサーバーに投げるリクエストは共有サーバーで捌けないため、Access IDで識別しリクエストを振る
	private const string CHAT_PREFIX = "21";

	/// <summary>
	/// Values are activity ids and become zero-padded six-digit labels, so LOGIN 1 becomes
	/// "000001". Two names can share a value, as WORLD_GUILD_RAID_MINI_INFO and
	/// WORLD_GUILD_RAID_INFO both do with 91201, and then map to the same label and the same batch
	/// slot.
	/// </summary>
	public enum REQUEST_ID{
		TEST = 0,

		// グローバル
		COMMON_GET_USER_INFO			= 20001,
		COMMON_GET_USER_MONSTER			= 20101,
		COMMON_GET_USER_MATERIAL		= 20103,
		COMMON_GET_USER_MONSTER_CHUNK	= 20104,
		COMMON_GET_USER_MATERIAL_STONES	= 20105,
		COMMON_GET_USER_SOUL_SEEDS		= 20106,
		COMMON_GET_USER_SOUL_BERRYS		= 20107,
		COMMON_GET_USER_ARTIFACTS		= 20108,
		COMMON_GET_USER_WEAPONS			= 20109,
		COMMON_GET_USER_MONSTER_SKINS	= 20110,
		COMMON_GET_USER_PARTY			= 10401,
		COMMON_GET_USER_ITEM			= 20401,
		COMMON_GET_GLOBAL_ANNOUNCEMENT	= 701,
		ACCEPT_GLOBAL_ANNOUNCEMENT		= 702,

		// 冒険　イベント
		COMMON_WORLD_GET_DUNGEON_INFO	= 90009,
		COMMON_WORLD_GET_EVENT_INFO		= 90301,
		COMMON_WORLD_GET_EVENT_PART_INFO= 90302,
		COMMON_WORLD_GET_EVENT_SCHEDULE_INFO= 90311,
		COMMON_WORLD_GET_EVENT_SCHEDULE_PUSH_INFO= 90312,
		COMMON_WORLD_GET_EVENT_SINGLE_DETAIL = 90402,
		COMMON_WORLD_MAP_ACTION_INFO		 = 90501,
		COMMON_WORLD_MAP_ACTION_INFO_SAVE = 90502,
        
		// ログイン
		LOGIN =	1,

		// システム情報
		GET_SYSTEM_CONF				= 2,
		GET_FASTEST_CONF			= 10,
		GET_EVENT_LIST_ITEM			= 11,
		REPORT_SYSTEM_INFO			= 502,
		REPORT_GENERAL_LOG			= 503,
		SAVE_ONCE_STATUS			= 801, 
		SAVE_ACTION_STATUS			= 802, 

		// ユーザー情報
		RESERVE_USER_REPAYMENT		= 901,

		// リーダー / パーティ / 助っ人 / 二人目パーティ(設定)
		SET_USER_PARTY				= 10402,
		SET_USER_DECK_EXTEND		= 10403,
		SET_USER_ARTIFACT_DECK		= 10404,
		SET_USER_DECK_GROUP			= 10405,

		// プロフィール情報
		GET_USER_PROFILE_INFO		= 20002,
		SET_USER_NAME				= 20003,
		SET_USER_COMMENT			= 20004,
		SET_USER_PROFILE			= 20005,
		SET_USER_LEADER				= 20007,

		// ユーザーアイテム
		CONSUME_USER_ITEM			= 40002,

		// アセットバンドル管理
		GET_ASSET_BUNDLE_INFO		= 5,

		// お知らせ/ プレゼント受取ログ
		GET_INFORMATION_LIST		= 900001,
		GET_INFORMATION_PRESENT_LIST = 900002,	// 「お知らせ」と一緒に使用
		RECIEVE_PRESENT_RECORD		= 70003,

		// プレゼントキャンペーン
		PRESENT_CAMPAIGN_LIST		= 70101,
		PRESENT_CAMPAIGN_RECEIVE	= 70102,
		PRESENT_CAMPAIGN_LOG		= 70103,

		// プレゼント情報
		PRESENT_INFO_LIST			= 900101,
		PRESENT_INFO_RECEIVE		= 900102,
		

		// マスターデータ
		GET_MASTER_DATA_INFO		= 4,

		// オプション情報
		SET_OPTION					= 20301,
		SEND_MONSTER_WATCH_COUNT	= 20304,
		RECOVER_STAMINA_ALL			= 20012,

		// トランスファー
		GET_TRANSFER_CODE			= 102,
		SEND_TRANSFER_CODE			= 103,

		// アドレストランスファー
		SAVE_USER_MAIL_ADDRESS		= 110,
		SEND_ADDRESS_TRANSFER_CODE	= 111,

		// フレンド、　助っ人
		GET_ANY_USERINFO			= 120,

		// ユーザー状態
		SAVE_LATEST_USER_DEVICE		= 121,

		// APIパス取得
		GET_COMPASS_SUPPORT_URL		= 301,
		GET_TRANSFER_DESCRIPTION_URL	= 311,   // トランスファーの説明用URLを取得

		// ソケット通信
		GET_SOKET_SERVER_URL		= 401,
		GET_SOKET_SERVER_URL_INDEX	= 402,

		// ユーザー星のかけら
		GET_STAR_PIECE_INFO			= 130002,

		GET_MARQUEE					= 6,

		GET_EVENT_LIST				= 7,
		GET_CAMPAIGN_LIST			= 8,
		GET_LOADING_INFO			= 9,

		// コンプリート情報
		GET_USER_COMPLETION			= 170001,
		GET_USER_COMPLETION_MONSTER	= 170002,

		//コンプリートボーナス
		GET_USER_COMPLETION_REWARD_DATA		= 170101,	// コンプリートボーナス全獲得報酬日
		GET_USER_COMPLETION_REWARD			= 170111,	// コンプリートボーナス報酬受取
		GET_USER_COMPLETION_SERIES_REWARD	= 170112,	// コンプリートボーナスシリーズ報酬受取

		// アストラルチケットトップ
		ASTRAL_TOP					= 170201,	// アストラルチケットTOP

		// 召喚獣アルバム
		MONSTER_GET_ALBUM	= 10101,

		// MONSTERBOX
		MONSTER_POWER_UP	= 10201,

		// モンスター進化
		MONSTER_EVOLUTION	= 10301,

		// シードから経験地変換
		MONSTER_SEED_EXCHANGE	= 10302,

		// 木の実から経験値変換
		MONSTER_BERRY_EXCHANGE	= 10303,

		// 魂の削除
		MONSTER_SOUL_BURST	= 10308,

		// 希石から経験値変換
		MONSTER_STONE_EXCHANGE	= 20201,

		// 魂強化
		MONSTER_EVOLUTION_SOUL	= 10305,

		// アビリティ解放
		MONSTER_ABILITY_UNLOC	= 10306,

		// アビリティ解放 獲得ポイント情報取得
		MONSTER_ABILITY_UNLOC_NEED_POINT	= 10307,

		//モンスターアセットバンドル取得
		MONSTER_ASSETBUNDLE     = 10501,

        //パーティ編成　シナジーモンスター情報を取得する
        MONSTER_SYNERGY_MONSTER_PARTY_LIST = 10601,

		//召喚獣素材を検索する
		MONSTER_SEARCH_MATERIAL = 10701,

		//召喚獣ガチャを検索する
		MONSTER_SEARCH_GACHA	= 10702,

		// シーズナルイベント中に入手可能なモンスター(ドロップ)一覧を取得する
		SEASONAL_MONSTER_LIST	= 10901,
		
		// シーズナルイベント中に入手可能なモンスター(ドロップ)一覧を取得する(拡張版)
		SEASONAL_MONSTER_LIST_EX= 10902,

		// シーズナルイベントを取得する
		SEASONAL_EVENT_LIST		= 10903,
		
		// シーズナルスレイヤーサーチ
		SEASONAL_SLAYER_MONSTER_LIST=10904,
		
		//モンスター着せ替え
		MONSTER_SKIN_CHANGE	= 11001,

		// 武器
		WEAPON_SOULUP			= 10801,
		WEAPON_EQUIP			= 10802,
		WEAPON_ASSETBUNDLE		= 10502,

		// 冒険(ユーザー関連）
		WORLD_START_DUNGEON		= 90002,
		WORLD_END_DUNGEON		= 90003,
		WORLD_STAGE_HINT		= 90004,
		WORLD_FILLING			= 90007,
		WORLD_CONTINUE_DUNGEON	= 90008,
		WORLD_STORY_INFO		= 90010,
		WORLD_RESUME_INFO		= 90011,
		WORLD_DROP_ITEM_PRIZE_INFO=90012,
        WORLD_STAGE_INFO        =90020,
		WORLD_EVENT_SCHEDULE_PUSH_RESERVATION	= 90321,	// ダイレクトダンジョン通知予約

		// 単独イベント解放
		WORLD_UNLOCK_SOLO_EVENT	=	90401,
		
		// タワー
		TOWER_MAP_ACTION_RESULT = 90503,	// タワーのリザルト発行
        
        // 秘密の商人
        WORLD_REQUEST_FOR_SECRET_MERCHANT = 90601,
        WORLD_SECRET_SHOP_PURCHASE = 90602,
        
        // ガチャ秘密の商人
        WORLD_REQUEST_FOR_SECRET_GACHA_MERCHANT = 90701,
            
        // 水晶用秘密の商人
        WORLD_REQUEST_FOR_SECRET_CRYSTAL_MERCHANT = 90702,
            
        // ゲート解放
        WORLD_UNLOCK_GATE = 90801,
        // デイリーイベント情報
        WORLD_GET_DAILY_EVENT_INFO = 90802,
        // イベントログ記録
        WORLD_ACTIVITY_LOG = 90901,
        // 個人タワー
        WORLD_SOLO_TOWER_INFO = 91001,
        // 地下迷宮
        WORLD_UNDERGROUND_STAGE_INFO = 91101,
        
        //ギルドレイド
        WORLD_GUILD_RAID_INFO = 91201,
		WORLD_GUILD_RAID_TURN_DAMAGE = 91202,
        /// <summary>
        /// Same value as WORLD_GUILD_RAID_INFO, so calling SetRequestId with both in one batch
        /// replaces the single "091201" body instead of adding a second entry.
        /// </summary>
        WORLD_GUILD_RAID_MINI_INFO = 91201,     //詳細はINFOと共通です
        //報酬
        WORLD_EVENT_REWARD_LIST = 91203,
        WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST = 91204,
        WORLD_EVENT_GUILD_RANKING_REWARD_LIST = 91205,
		// エンカウントステージ
		WORLD_ENCOUNTER_INFO					= 90821,	// 情報
		WORLD_ENCOUNTER_UNLOCK_CHEST			= 90811,	// エンカウントステージ宝箱開封
        
        // 門ダンジョンリベンジ
        WORLD_REBIRTH_STAGE_STATUS = 91301,
        
		// レンタルパーティ
		WORLD_GET_RENTAL_DECK_LIST = 91401,

		// ミッション
		MISSION_LIST							= 100001,	// 受取可能ミッション数
		MISSION_PRIZE_RECEIVE					= 100002,	// ミッション報酬受取
		MISSION_CLEAR							= 100005,	// ミッションポイント受取
		MISSION_NEW_RESERVED					= 100006,	// ミッション新規予約
		MISSION_LIST_WINDOW_NEW_READ            = 100009,   // ミッションリストの新規表示
		MISSION_REWARD_SELECT_LIST				= 100007,	// ミッション報酬選択肢リスト
		MISSION_REWARD_SELECT_SUBMIT			= 100008,	// ミッション報酬選択(チュートリアル前に行うものです)
        MISSION_TUTORIAL_CHECK                  = 100100,   // チュートリアルチェック
        MISSION_NOT_RECEIVE_LIST_COUNT          = 100101,   // ミッション数

		// 通常ガチャ
		GACHA_GET_LIST							= 50001,	// ガチャ一覧取得
		GACHA_PLAY								= 50002,	// ガチャ実行
		GACHA_GET_HISTORY_LIST					= 50003,	// 履歴一覧取得
		GACHA_GET_MONSTER_LIST					= 50004,	// ガチャ排出モンスター一覧取得
		GACHA_REQUEST_HEADER_COMFIRM			= 50007,	// ヘッダー情報確認

		// 秘密の商人
		GACHA_REQUEST_FOR_SECRET_GACHA_MERCHANT	= 50201,	// 秘密のガチャ商人

		GACHA_REPLAY =  50302,
        
		GACHA_FUJIWARA_MERCHANT =   50303,

		GACHA_FUJIWARA_MERCHANT_SECOND_CHECK = 50304,
		// 初回表示
		GACHA_FORCE_INFO_OPEN			= 50501,

		// 期間限定ガチャ
		AFGACHA_GET_LIST						= 200001,	// 期間限定ガチャ一覧取得
		AFGACHA_PLAY							= 200002,	// 期間限定ガチャ実行
		AFGACHA_GET_HISTORY_LIST				= 200003,	// 期間限定ガチャ履歴一覧取得
		AFGACHA_GET_ARTIFACT_LIST				= 200004,	// 期間限定ガチャ一覧取得(神器)

		// チャットサーバー
		CHAT_SEND_MESAGE						= 210001,	// チャットメッセージ送信
		CHAT_LOG_LIST							= 210002,	// チャットメッセージ一覧
		CHAT_ROOM_LIST							= 210003,	// チャットルーム一覧

		// ショップ関連
		SHOP_GET_LIST							= 60001,	// ショップ一覧取得
		SHOP_STAGE_INFO							= 60002,	// ステージ情報
		SHOP_GET_VIPCARD_MERCHANT_INFO			= 60004,	// VIP商人
		SHOP_GET_MONSTER_PACK_LIST				= 60005,	// 特別スカウト商人
		SHOP_GET_GACHA_LIST						= 60006,	// 限定ガチャ商人

		SHOP_PURCHASE_CHECK						= 60101,	// 事前確認
		SHOP_GET_BONUS_CRYSTAL					= 60104,	// BCボーナス対象
		SHOP_RESERVE_ITEM						= 60105,	// 各購入
		SHOP_MERCHANT_POPUP_VIEW				= 60106,	// 各商人のポップアップチェック（確率がある商人のみ）

		SHOP_EXCHANGE							= 60201,	// 各商人の購入申請
		SHOP_FORCING_EXCHANGE					= 60202,	// 購入強制申請（リザルトが返らなくてやり直しに使用

		// デバッグ用
		SHOP_PURCHASE_FOR_DEBUG					= 60301,
		SHOP_CHECK_AGE							= 60110,	// 年齢チェック
		SHOP_PURCHASE_ANDAPP					= 60111,	// andAppRequestIdのみで購入する
		SHOP_PURCHASE_FOR_AU_MARKET				= 60107,	// auマーケット決済
        SHOP_RECOMMEND_NOTICE                   = 60108,    // 購入推薦
        
		// ソーシャル関連
		SOCIAL_FACEBOOK_FRIEND_LIST				= 40001,	// Facebook／未登録ユーザーリストを返す		
		SOCIAL_FACEBOOK_FRIEND_FETCH			= 40101,	// Facebook／登録済みユーザーリストから、新規登録者を返す

		// フレンド招待
		SOCIAL_FRIEND_INVITE					= 40201,	// フレンド招待
		SOCIAL_INVITE_REGIST					= 40202,	// 招待コード認証申請
		SOCIAL_CAMPAIGN_CODE					= 40203,	// キャンペーンコード認証申請
		SOCIAL_INVITED_LIST						= 40204,	// 招待済みリスト

		// フレンド招待コードトップ
		SOCIAL_FRIEND_INVITE_TOP				= 40301,	// フレンド招待トップ情報
		
		// LOBIログイン
		SOCIAL_LOBI_LOGIN_GET                   = 40401,    // LOBIログイン確認
		SOCIAL_LOBI_SET_RECORDING               = 40411,    // LOBI録画状態確認
		SOCIAL_LOBI_SET_SHARE                   = 40412,    // LOBI共有状態確認
        
        // LINEスキーマヘルパー対応
        SOCIAL_LINE_URLSCHEME_INFO              = 40501,    // 紹介スキーマ取得
		// コミュニティ機能
		SOCIAL_COMMUNITY_INFO                   = 40601,    // コミュニティ紹介情報

		// ツイートボーナス要求
		TWEET_LIFE_RECOVERY_INFO				= 41001,	// ツイートボーナス情報取得
		TWEET_LIFE_RECOVERY						= 41002,	// ツイートボーナス請求
		
		// マルチプレイ募集
		MULTI_PLAY_ROOM_LIST					= 120101,	// 募集情報一覧		
		MULTI_PASS_ROOM							= 120106,	// 募集パス
		MULTI_GEUST_PAY_LIFE					= 120202,	// ゲストの場合のライフ消費
		MULTI_DUNGEON_RESULT					= 120301,	// ダンジョン・クリア。結果送信
		MULTI_PLAY_USER_BLOCK					= 120401,	// ユーザーブロック

		// チュートリアル関連
		TUTORIAL_SET_STEP						= 910001,	// 指定ステップを設定する
		TUTORIAL_END							= 910002,	// チュートリアル終了報告
		ADDITIONA_TUTORIAL_SET_STEP				= 910003,	// おまけチュートリアル
		TUTORIAL_CHECK_ACTION					= 910004,	// ちゅーとりある終了チェック

		// デバッグ
		DEBUG_RECOVER_ALL_LIFE					= 800001,	// ライフ回復
		DEBUG_RECOVER_ALL_MONSTER				= 800002,	// モンスター回復
		DEBUG_RECOVER_ALL_STAGE					= 800003,	// ステージ回復
		DEBUG_RECOVER_ALL_SOUL					= 800004,	// 魂を全回復
		DEBUG_RECOVER_ALL_MAX_STAT_MONSTER		= 800005,	// モンスターのステータスを最大化する

		// 交換所
		EXCHANGE_TOP							= 140001,	// 交換所モード取得
		EXCHANGE_REWARD							= 140011,	// 交換報酬受取

		// 背景交換
		EXCHANGE_WORKSHOP_TOP					= 140101,	// 背景交換モード取得
		EXCHANGE_WORKSHOP_EXEC					= 140111,	// 背景交換実行

        // アイテムMENU
        ITEM_MENU_INFO                          = 141000,   // アイテムMenuの情報を取得する

		// SP引継ぎ交換所
		EXCHANGE_GACHA_SP_TOP					= 140201,	// 交換所情報取得
		EXCHANGE_GACHA_SP_REWARD				= 140211,	// SP入替申請
        EXCHANGE_FORCE_GACHA_SP	= 140212,

		// ランキング
		EVENT_RANKING_LIST						= 150001,	// 個人ランキング
		EVENT_RANKING_RATE_LIST					= 150002,	// 個人ランキング(貢献度)
		EVENT_RANKING_BORDER_LIST				= 150003,	// 個人ランキング(ボーダ)
		EVENT_RANKING_GUILD_EVENT				= 150004,	// ギルドイベントランキング

		// ブラザー
		BROTHER_LIST							= 160001,	// ブラザー一覧
		BROTHER_APPLY							= 160002,	// ブラザー申請
		BROTHER_APPROVE							= 160003,	// ブラザー承認
		BROTHER_DENY							= 160004,	// ブラザー却下
		BROTHER_DEVIATE							= 160005,	// ブラザー解除
		BROTHER_SEARCH							= 160006,	// ブラザー検索
		BROTHER_UPDATE_MARK						= 160007,	// ブラザーマーク情報更新
		BROTHER_GET_NEW							= 160008,	// ブラザー新規取得
		BROTHER_PUSH_MULTI_CALL					= 160009,	// ブラザーの超越に対しかけつけを依頼
		BROTHER_GET_MULTI_CALLER				= 160010,	// ブラザーの超越に対しかけつける人を検索
		OLDBROTHER_LIST							= 169001,	// ブラザー一覧 BL連携用

		// アリーナ
		ARENA_USER_INFO							= 110001,	// アリーナ個別ユーザー情報 
		ARENA_TOP								= 110002,	// アリーナトップ情報
		ARENA_BATTLE_HISTORY					= 110101,	// アリーナ対戦履歴
		ARENA_BATTLE_DETAIL_HISTORY				= 110102,	// アリーナ対戦履歴(詳細画面) 
		ArenaFriendRoomInfo						= 110206,	// アリーナ・ルーム情報
		ARENA_BATTLE_RESULT						= 110501,	// アリーナバトル結果送信

		ARENA_CREATE_ROOM						= 110202,	// アリーナ(ルーム対戦) ルーム作成
		ARENA_QUIT_ROOM							= 110204,	// アリーナ参加ルームIDを退出する
		ARENA_BREAK_ROOM						= 110205,	// アリーナ所有ルームIDを破棄する

		ARENA_ENTRY								= 110301,	// アリーナ入場IDセット認証
		ARENA_CHECK_GAME_START					= 110401,	// アリーナゲーム開始チェック
		ARENA_PAYMENT_LIFE						= 110402,	// アリーナライフ(スタミナ)消費

		// アナライズ
		ANARIZE_FRIEND_INVITE					= 601,		// アナライズ招待報告

		//リファラーチェック
		SCHEME_REFERER							= 611,		// スキーマリファラーチェック
		
		// ワールドマップショートカット登録
		 WORLD_MAP_SHORT_CUT = 20601,

		// ユーザータイトル
		GET_USER_TITLES							= 180001,	// ユーザータイトル情報取得

		// 闘技場
		CHAMPIONSHIP_TOP						= 190001,
		CHAMPIONSHIP_SCHEDULE					= 190002,
		CHAMPIONSHIP_ADVICE						= 190003,
		CHAMPIONSHIP_PRIZE_INFO					= 190004,		// 賞金一覧取得
		CHAMPIONSHIP_SEED_USER_LIST				= 190005,		// シード者一覧取得
		CHAMPIONSHIP_RANKING_HEADING			= 190006,		// 予選順位 
		CHAMPIONSHIP_MATCH_STATUS				= 190301,		// 試合の進行状態を取得
		CHAMPIONSHIP_MATCH_ENTRY				= 190302,		// 闘技場への参加申し込みを行なう
		CHAMPIONSHIP_ROUND_CONFIRM				= 190310,
		CHAMPIONSHIP_BATTLE_RESULT				= 191301,
		CHAMPIONSHIP_BATTLE_HISTORY				= 192001,		// 対戦履歴
		CHAMPIONSHIP_CALENDAR_REWARD			= 193001,
		CHAMPIONSHIP_CALENDAR_CHECK				= 193002,
		CHAMPIONSHIP_CALENDAR_UPDATE			= 193003,
		CHAMPIONSHIP_COIN_LIST					= 190102,
	
		// ギルド
		GUILD_INFO								= 220001,		// ギルド基本情報取得(取得日時指定で差分情報取得)
		GUILD_MEMBER_LIST						= 220002,		// ギルドメンバー情報取得(完全)
		GUILD_LIST								= 220003,		// ギルド情報リスト取得
		GUILD_RECRUIT_LIST						= 220004,		// 加入依頼リスト取得
		GUILD_USER_INVITE_LIST					= 220005,		// 自分への招待かかってきてるギルド
		GUILD_USER_RECRUIT						= 220006,		// 自分が依頼かけてるギルド
		GUILD_SEARCH_MEMBER_CANDIDATE			= 220007,		// スカウト用ユーザー検索
		GUILD_USER_ACTIVE_PROFILE				= 220008,		// ユーザー情報詳細取得
		GUILD_MEMBER_ACTIVITY_LOG				= 220009,		// 活動ログ取得

		GUILD_CREATE							= 220101,		// ギルドを新規作成
		GUILD_UPDATE_INFO						= 220102,		// ギルド基本情報の更新
		GUILD_UPDATE_MEMBER_ROLE				= 220103,		// メンバーの権限を変更する
		GUILD_JOIN_REQUEST						= 220104,		// ギルド加入依頼をかける
		GUILD_JOIN_REPLY						= 220105,		// ギルドが依頼への返答
		GUILD_JOIN_CANCEL						= 220106,		// ギルド依頼返答
		GUILD_EXPEL								= 220107,		// ギルドメンバーの追放
		GUILD_BREAK_UP							= 220108,		// ギルドを解散する
		GUILD_LEAVE								= 220109,		// ギルドを脱退する

		GUILD_INVITE_REQUEST					= 220201,		// ギルド加入招待を送る
		GUILD_INVITE_REPLY						= 220202,		// ギルド加入招待に返答
		GUILD_INVITE_CANCEL						= 220203,		// ギルド加入招待の取り消し

		// ギルド戦
		GUILD_WAR_TOP							= 230001,		// ギルド戦情報
		GUILD_WAR_STAGE_INFO					= 230011,		// ステージ情報の取得(開催開始前に一通りキャッシュする)
		GUILD_WAR_PARTY							= 230101,		// パーティ情報取得
		GUILD_WAR_SET_PARTY						= 230102,		// パーティ設定
		GUILD_WAR_SET_ARTIFACTS					= 230103,		// 神器リスト設定
		GUILD_WAR_WEAPONS						= 230111,		// マイ武器リスト取得
		GUILD_WAR_SET_WEAPONS					= 230112,		// マイ武器リスト設定
		GUILD_WAR_SET_DEFENSE_DECK				= 230121,		// 迎撃体勢に設定

		GUILD_WAR_BATTLE_START					= 230201,		// 戦闘開始
		GUILD_WAR_BATTLE_RESULT					= 230202,		// 結果送信
		GUILD_WAR_BATTLE_CLOSE					= 230203,		// クライアント側の表示終了を通知

		GUILD_WAR_DAILY_RANKING					= 230301,		// デイリーランキング
		GUILD_WAR_HISTORY						= 230302,		// 順位+勝敗履歴

		// PC→携帯
		GET_PC_TRANSFER_CODE					= 40801,		// PCトランスファーコードを取得
		SYSTEM_PC_TRANSFER						= 40802,		// PC版からのトランスファー
		SYSTEM_CHECK_PC_USER					= 40803,		// PC版からのトランスファー後、引き継ぎ済みかどうかをチェックする
		SYSTEM_UPDATE_PC_USER					= 40804,		// PC版からのトランスファー(status３をユーザー情報を取得してから１に戻す)



		GUID_RESTORE_CHECK				= 130,		// 復元チェック
		GUID_RESTORE					= 131,		// 復元リクエスト
	};
	
	//リクエスト取得（JSON用）
	public static string GetRequestLabel(REQUEST_ID id)
	{
		// D6 pads to at least six digits: GET_SYSTEM_CONF 2 gives "000002" and GUILD_INFO 220001
		// stays "220001". SetRequestId formats its dictionary keys the same way, and
		// m_ignoreNoVerCheckInGame uses this form too.
		return ((int)id).ToString("D6");
	}

	/// <summary>
	/// Transfer created by CheckThenStartRequest and null before that or after Reset. FinishRequest
	/// treats null as an error, and GetResponseText returns null for it.
	/// </summary>
	private NpWWWPlus m_oWWW;
	private APIRequest.STATUS Status{ get; set; }
	/// <summary>
	/// Written only by FinishRequest from the transfer's isTimeOut flag. It stays false when there
	/// was no transfer.
	/// </summary>
	private bool m_bTimeOut;
	/// <summary>
	/// Labels that keep the version check on while a game mode is active; "090002" is the label of
	/// WORLD_START_DUNGEON. Only the first label in send order is compared against this list.
	/// </summary>
	private string[] m_ignoreNoVerCheckInGame = {"090002"};
	
	/// <summary>
	/// Maps a label to its body: JSON members without surrounding braces. A key may carry a '.'
	/// suffix, which GetJsonString strips when writing.
	/// </summary>
	private Dictionary<string, string>	m_oDictRequest = null;
	/// <summary>
	/// Parameters gathered for the next SetRequestId call, each value already turned into JSON
	/// text. SetRequestId clears this once it has stored them.
	/// </summary>
	private Dictionary<string, string>	m_oDictRequestParam = null;
	/// <summary>
	/// Send order of the labels. GetJsonString walks this list rather than the dictionary, so every
	/// entry here must also be a key in m_oDictRequest.
	/// </summary>
	private List<string>				m_oDictRequestList = null;
	
	/// <summary>
	/// Shared by every JSON helper. Each helper either clears it or, with resetBuilder false,
	/// appends after whatever a caller has already written.
	/// </summary>
	private StringBuilder m_stringBuilder;
	
	// ダウンロードバーで表示に行く必要があるダウンロード数
	private int m_useDownloadBarAtCount = -1;
	
	public APIRequest()
	{
		// The collections must exist before Reset runs, because Reset calls Clear on each of them.
		m_oDictRequest = new Dictionary<string, string>();
		m_oDictRequestParam = new Dictionary<string, string>();
		m_oDictRequestList = new List<string>();
		m_stringBuilder = new StringBuilder();
		Reset();
	}

	/// <summary>
	/// Static, so one counter is shared by all instances. CheckThenStartRequest sends the current
	/// value and then increments it, giving 0, 1, 2 and so on across sends.
	/// </summary>
	public static int RequestCount = 0;

	private bool IsChatServerReq(string accessId)
	{
		// Tested against six-digit labels, so ids 210000 to 219999 match: CHAT_LOG_LIST 210002
		// gives "210002", which matches, while GUILD_INFO gives "220001", which does not.
		return accessId.StartsWith(CHAT_PREFIX);
	}
	
	// リクエストをセットする
	public void SetDictRequest(Dictionary<string, string> request)
	{
		// Null input changes nothing. An empty dictionary still sets READY, but with an empty send
		// order.
		if (request == null)	return;
		
		// The previous dictionary is cleared and then swapped for the caller's instance. Later
		// SetRequestId calls therefore write into the caller's dictionary.
		m_oDictRequest.Clear();
		m_oDictRequestList.Clear();
		
		m_oDictRequest = request;
		
		// Send order follows the dictionary's enumeration order.
		foreach (KeyValuePair<string, string> kvp in request)
		{
			m_oDictRequestList.Add(kvp.Key);
		}
		
		Status = APIRequest.STATUS.READY;
	}
	
	public void Reset()
	{
		// Back at NONE, IsValid is false and CheckThenStartRequest returns null until a new id is
		// set.
		Status = APIRequest.STATUS.NONE;
		m_oWWW = null;
		m_bTimeOut = false;
		m_useDownloadBarAtCount = -1;

		m_oDictRequest.Clear();
		m_oDictRequestParam.Clear();
		m_oDictRequestList.Clear();
	}
	
	// リクエスト情報を追加する
	public void AddRequestParam(string key, Dictionary<string, object> _objDict)
	{
		// Unlike the other overloads, this one replaces an existing value for the same key instead
		// of letting Dictionary.Add throw. A null dictionary or null serializer result adds
		// nothing.
		string str = MiniJSON.Json.Serialize(_objDict);
		if (str == null || _objDict == null)	return;
		if (!m_oDictRequestParam.ContainsKey(key))
		{
			m_oDictRequestParam.Add(key, str);
		}
		else
		{
			m_oDictRequestParam[key] = str;
		}
	}

	public void AddRequestParam(string key, string strValue)
	{
		// Null is sent as an empty JSON string. The text goes through Misc.EncodeForJsonString and
		// is then wrapped in quotes, so it lands in the body as a string literal.
		if (strValue == null)	strValue = string.Empty;
		strValue = Misc.EncodeForJsonString(strValue);
		m_oDictRequestParam.Add(key, "\"" + strValue + "\"");
	}

	public void AddRequestParam(string key, int val)
	{
		// Stored unquoted as a JSON number. Adding the same key twice before SetRequestId throws
		// from Dictionary.Add, and the same holds for the long, float and array overloads.
		m_oDictRequestParam.Add(key, val.ToString());
	}

	public void AddRequestParam(string key, long val)
	{
		m_oDictRequestParam.Add(key, val.ToString());
	}

	//精度のパラメータを入れれるように入れた
	public void AddRequestParam(string key, float val, int prec)
	{
		
		// With prec 2, 1.5f becomes "1.50"; with prec 0 or less it uses the default invariant text
		// "1.5". InvariantCulture keeps '.' as the decimal separator on devices whose locale uses
		// ','.
		if (prec > 0)
		{
			string p_str = "{0:F" + prec + "}";
			m_oDictRequestParam.Add(key, string.Format(CultureInfo.InvariantCulture, p_str, val));
		}	
		else
		{
			m_oDictRequestParam.Add(key, val.ToString(CultureInfo.InvariantCulture));
		}
	}
	
	public void AddRequestParam(string key, int[] aVal)
	{
		// {1,2,3} becomes "[1,2,3]", and a null array becomes "[]".
		string strParam = GetString(aVal);
		
		m_oDictRequestParam.Add(key, strParam);
	}

	public void AddRequestParam(string key, int[][] aaVal)
	{
		// {{1,2},{3}} becomes "[[1,2],[3]]".
		string strParam = GetString(aaVal);
		
		m_oDictRequestParam.Add(key, strParam);
	}
	
	public void AddRequestParam(string key, APIRequestItem item)
	{
		// The item supplies its own JSON through ToJson. The item must not be null.
		string strParam = item.ToJson();
		m_oDictRequestParam.Add(key, strParam);
	}
	
	public void AddRequestParam(string key, APIRequestItem[] aItem)
	{
		string strParam = GetString(aItem);
		
		m_oDictRequestParam.Add(key, strParam);
	}

	public void AddRequestParam<TKey, TValue>(string key, Dictionary<TKey, TValue> item)
	{
		// Values are appended unquoted, so string values must already be JSON literals. For
		// example, {5: 10} gives {"5":10}.
		string strParam = GetStringT<TKey, TValue>(item);
		
		m_oDictRequestParam.Add(key, strParam);
	}
	public void AddRequestParam<TKey, TValue>(string key, List<Dictionary<TKey, TValue>> item)
	{
		// Unlike GetStringT, this quotes every value: [{a:1,b:2}] gives [{"a":"1","b":"2"}], and
		// an empty list gives "[]".
		m_stringBuilder.Length = 0;
		m_stringBuilder.Append("[");
		int ct = 0;
		
		foreach (Dictionary<TKey, TValue> itemInner in item)
		{
			if (ct > 0)	m_stringBuilder.Append(",");
			m_stringBuilder.Append("{");
			int ct2 = 0;
			foreach (TKey key2 in itemInner.Keys)
			{
				if (ct2 > 0)	m_stringBuilder.Append(",");
				m_stringBuilder.Append("\"");
				m_stringBuilder.Append(key2);
				m_stringBuilder.Append("\":");
				m_stringBuilder.Append("\"");
				m_stringBuilder.Append(itemInner[key2]);
				m_stringBuilder.Append("\"");
				++ct2;
			}
			
			m_stringBuilder.Append("}");
			
			++ct;
		}
		
		m_stringBuilder.Append("]");
		
		m_oDictRequestParam.Add(key, m_stringBuilder.ToString());
	}

	public void AddRequestParam<TKey, K, V>(string key, Dictionary<TKey, Dictionary<K, V>> item)
	{
		// Each inner dictionary is appended into the same buffer by GetStringT with resetBuilder
		// false. So {1: {2: 3}} gives {"1":{"2":3}}.
		m_stringBuilder.Length = 0;
		m_stringBuilder.Append("{");
		int ct = 0;
		
		foreach (TKey key2 in item.Keys)
		{
			if (ct > 0)	m_stringBuilder.Append(",");
			m_stringBuilder.Append("\"");
			m_stringBuilder.Append(key2);
			m_stringBuilder.Append("\":");
			// The return value is ignored; the call only appends to m_stringBuilder.
			GetStringT<K, V>(item[key2], false);
			++ct;
		}
		
		m_stringBuilder.Append("}");
		
		m_oDictRequestParam.Add(key, m_stringBuilder.ToString());
	}
	
	/// <summary>
	/// With resetBuilder false, this appends to the caller's buffer and returns everything written
	/// so far, not just the array.
	/// </summary>
	public string GetString(int[] aVal, bool resetBuilder=true)
	{
		if (resetBuilder){
			m_stringBuilder.Length = 0;
		}
		m_stringBuilder.Append("[");
		
		if (aVal != null)
		{
			for (int i=0; i<aVal.Length; i++)
			{
				if (i > 0)	m_stringBuilder.Append(",");
				m_stringBuilder.Append(aVal[i]);
			}
		}
		
		m_stringBuilder.Append("]");
		
		return m_stringBuilder.ToString();
	}

	public string GetString(int[][] aaVal)
	{
		m_stringBuilder.Length = 0;
		m_stringBuilder.Append("[");
		
		// A null inner array writes "[]", but aaVal itself must not be null.
		for (int i=0; i<aaVal.Length; i++)
		{
			if (i > 0)	m_stringBuilder.Append(",");
			
			GetString(aaVal[i], false);
		}
		
		m_stringBuilder.Append("]");
		
		return m_stringBuilder.ToString();
	}

	public string GetString(APIRequestItem[] aItem)
	{
		m_stringBuilder.Length = 0;
		m_stringBuilder.Append("[");
		
		// Each element's ToJson text is appended in order. A null array or a null element throws.
		for (int i=0; i<aItem.Length; i++)
		{
			if (i > 0)	m_stringBuilder.Append(",");
			
			m_stringBuilder.Append(aItem[i].ToJson());
		}
		
		m_stringBuilder.Append("]");
		
		return m_stringBuilder.ToString();
	}
	
	/// <summary>
	/// Writes only the comma-separated members, with no braces. SetRequestId stores this as the
	/// body, and GetJsonString adds the braces. Keys a → 1 and b → "x" (already quoted) give
	/// "a":1,"b":"x", and an empty dictionary gives an empty string.
	/// </summary>
	public string GetString(Dictionary<string, string> dict, bool resetBuilder = true)
	{
		if (resetBuilder){
			m_stringBuilder.Length = 0;
		}
		int ct = 0;
		
		foreach(KeyValuePair<string, string> kvp in dict)
		{
			if (ct > 0)	m_stringBuilder.Append(",");
			m_stringBuilder.Append("\"");
			m_stringBuilder.Append(kvp.Key);
			m_stringBuilder.Append("\":");
			
			m_stringBuilder.Append(kvp.Value);
			
			++ct;
		}
		
		return m_stringBuilder.ToString();
	}
	
	public string GetStringT<TKey, TValue>(Dictionary<TKey, TValue> item, bool resetBuilder = true)
	{
		if (resetBuilder){
			m_stringBuilder.Length = 0;
		}
		// A null dictionary yields "{}".
		m_stringBuilder.Append("{");
		if (item != null)
		{
			int ct = 0;
		
			foreach (TKey key in item.Keys)
			{
				if (ct > 0)	m_stringBuilder.Append(",");
				m_stringBuilder.Append("\"");
				m_stringBuilder.Append(key);
				m_stringBuilder.Append("\":");
			
				m_stringBuilder.Append(item[key]);
			
				++ct;
			}
		}
		m_stringBuilder.Append("}");
		
		return m_stringBuilder.ToString();
	}
		
	/// <summary>
	/// Gives the same output as the ordered overload, but follows the dictionary's enumeration
	/// order.
	/// </summary>
	public string GetJsonString(Dictionary<string, string> dict)
	{
		m_stringBuilder.Length = 0;
		m_stringBuilder.Append("{");
		
		string key;
		int ct = 0;
		
		foreach(KeyValuePair<string, string> kvp in dict)
		{
			key = kvp.Key;
			
			// A key such as "090002.1" is written as "090002". Entries whose keys differ only
			// after the dot therefore come out under the same name.
			if (key.IndexOf('.') >= 0)
			{
				key = key.Substring(0, key.IndexOf('.'));
			}else{
				key = kvp.Key;
			}
			
			if (ct > 0)	m_stringBuilder.Append(",");
			m_stringBuilder.Append("\"");
			m_stringBuilder.Append(key);
			m_stringBuilder.Append("\":{");
			
			m_stringBuilder.Append(kvp.Value);
			
			m_stringBuilder.Append("}");
			
			++ct;
		}
		
		m_stringBuilder.Append("}");
		
		return m_stringBuilder.ToString();
	}

	/// <summary>
	/// Builds {"label":{body},...} in orderList order. For order "000001","020001" with bodies
	/// "a":1 and empty, it gives {"000001":{"a":1},"020001":{}}. A name missing from dict makes the
	/// indexer throw KeyNotFoundException.
	/// </summary>
	public string GetJsonString(Dictionary<string, string> dict, List<string> orderList)
	{
		m_stringBuilder.Length = 0;
		m_stringBuilder.Append("{");
		
		string key;
		string request;
		
		for (int i=0; i<orderList.Count; i++)
		{
			request = dict [ orderList[i] ];
			
			key = orderList[i];
			
			if (key.IndexOf('.') >= 0)
			{
				key = key.Substring(0, key.IndexOf('.'));
			}
			
			if (i > 0) m_stringBuilder.Append(",");
			
			m_stringBuilder.Append("\"");
			m_stringBuilder.Append(key);
			m_stringBuilder.Append("\":{");
			
			m_stringBuilder.Append(request);
			
			m_stringBuilder.Append("}");
		}
		
		m_stringBuilder.Append("}");
		
		return m_stringBuilder.ToString();
	}

	// リクエストIDを設定する
	public void SetRequestId(REQUEST_ID requestId, bool setToBack = false)
	{
		// SET_USER_NAME 20003 gives "020003".
		string request = ((int)requestId).ToString("D6");
		
		// With setToBack, an id already in the batch moves to the end of the send order. Otherwise
		// a repeated id keeps its place and only its body is replaced.
		if(setToBack && m_oDictRequest.ContainsKey(request)){
			m_oDictRequestList.Remove(request);
			m_oDictRequestList.Add(request);
		}
		
		if (m_oDictRequest.ContainsKey(request) == false){
			m_oDictRequestList.Add(request);
		}
		
		// Added before the body is built, so uniqueRequestId is part of what gets stored. Its
		// value comes from APIAgent for this label.
		AddRequestParam("uniqueRequestId", APIAgent.Instance.GetRequestId(GetRequestLabel(requestId)));
		
		// Pending parameters become this id's body, replacing any earlier body for the label. They
		// are then cleared so the next id starts empty.
		m_oDictRequest[request] = GetString(m_oDictRequestParam);
		
		m_oDictRequestParam.Clear();
		
		Status = APIRequest.STATUS.READY;
	}
	
	public string GetRequestIds()
	{
		// Keys "000001" and "020001" give "_000001_020001_". The order follows the dictionary, not
		// the send order, and an empty batch gives "_".
		StringBuilder result = new StringBuilder("_");
		try
		{
			foreach(string key in m_oDictRequest.Keys)
			{
				result.Append(key);
				result.Append("_");
			}
		}
		catch(Exception e)
		{
			Debug.LogWarning("GetRequestIds:" + e.Message);
		}
		
		return result.ToString();
	}
	
	public bool IsValid()
	{
		// True in every state except NONE, including ERROR.
		return !(Status == APIRequest.STATUS.NONE);
	}

	public bool IsConnect()
	{
		return Status == APIRequest.STATUS.CONNECT;
	}

	public bool IsSuccess()
	{
		return Status == APIRequest.STATUS.SUCCESS;
	}

	public bool IsError()
	{
		return Status == APIRequest.STATUS.ERROR;
	}
	public bool IsTimeOut()
	{
		return m_bTimeOut;
	}
	
	public int UseDownloadBarIfCount()
	{
		return m_useDownloadBarAtCount;
	}
	
	public void SetUseDownloadBarAtCount(int count)
	{
		m_useDownloadBarAtCount = count;		
	}

	public void SetSuccessForLocal()
	{
		// Marks the request done without any transfer. If nothing was sent, GetResponseText then
		// returns null.
		Status = APIRequest.STATUS.SUCCESS;
	}

	public void SetErrorForPrecheck()
	{
		// Fails the request before sending; since Status is no longer READY, CheckThenStartRequest
		// returns null.
		Status = APIRequest.STATUS.ERROR;
	}

	// すべてのリクエストが揃った段階でリクエスト開始基本情報を送信する
	public NpWWWPlus CheckThenStartRequest(bool isNoVersionCheck, bool isNoAssetVersionCheck, bool isNoLatestGuidCheck)
	{
		// リクエストの準備ができていない
		if (Status != APIRequest.STATUS.READY){
			// Null means nothing was sent: no id has been set, the batch was already sent, or it
			// has already finished.
			return null;
		}

		// ゲーム内では一部のリクエスト以外バージョンチェックしないように
		if( GameManager.instance.GameMode != GameManager.GAME_MODE.GAME_MODE_NONE )
		{
			//繋がったものだけNoVersionCheckを解除
			isNoVersionCheck = true;
			// While any game mode is active, the argument is overridden to switch the version
			// check off. Only a batch whose first label is listed in m_ignoreNoVerCheckInGame gets
			// it back. In that mode the send order must hold at least one label.
			for( int i = 0;i < m_ignoreNoVerCheckInGame.Length;i++ )
			{
				if(m_oDictRequestList[0] == m_ignoreNoVerCheckInGame[i])
				{
					isNoVersionCheck = false;
					break;
				}
			}
		}


		// チャットサーバーにリクエストを投げるのか？
		bool isChatReq = false;
		// One chat label anywhere in the batch routes the whole batch to the chat endpoint.
		for (int i = 0; i < m_oDictRequestList.Count; i++)
		{
			isChatReq = IsChatServerReq(m_oDictRequestList[i]);
			if (isChatReq)	{ break; }
		}

		// The batch JSON travels as the string value of the activityList form field.
		string strParam = GetJsonString(m_oDictRequest, m_oDictRequestList);

		Dictionary<string, object> d = new Dictionary<string, object>();

		d ["json"] = "1";
		d ["activityList"] = strParam;

		if (isNoAssetVersionCheck)	d["disabledAVC"] = 1;

		// Each disable flag is sent as 1.
		if (isNoLatestGuidCheck)	{
			Debug.Log("<color=orange>disabledGC! " + isNoLatestGuidCheck + "</color>");
			d["disabledGC"] = 1;
		}

		// APIAgent's global switch also turns the version check off. Only when the check stays on
		// are the app, master-data and asset versions attached.
		if (APIAgent.Instance.IsVersionCheckOff || isNoVersionCheck)
		{
			Debug.Log("<color=red>disabledVC! " + isNoVersionCheck + "</color>");
			d ["disabledVC"] = 1;
		}else{
			d ["appVersion"] = NpDeviceInfoController.GetAppVersion();
			d ["dataVersion"] = VersionDataMgr.MasterDataVersion;
			d ["assetVersion"] = VersionDataMgr.AssetBundleVersion;
		}
		
		// Post-increment sends the current value and then bumps the shared counter.
		d ["requestCount"] = RequestCount++;

		if(APIAgent.Instance.DummyMaintenanceErrorType > 0)
		{
			// A positive DummyMaintenanceErrorType from APIAgent is forwarded as maintenanceType.
			d["maintenanceType"] = APIAgent.Instance.DummyMaintenanceErrorType;
		}

		// チャットサーバー用リクエストならアクセス先を切り替える
		string accessUrl = APIAgent.Instance.ActivityPath;
		if (isChatReq)
		{
			// Chat batches also carry chatMode and use a fixed URL in place of APIAgent's
			// ActivityPath.
			d["chatMode"] = "1";
			accessUrl = "https://chat.gameserver.example/app/ChatController";
		}
		
		m_oWWW = NpOAuthController.WWWPlusThroughOAuth(accessUrl, d);
		// Timeouts and the request method are read from masterDataManager when the request is
		// sent.
		m_oWWW.SetTimeouts(masterDataManager.Instance.connectTimeout, masterDataManager.Instance.sendTimeout, masterDataManager.Instance.receiveTimeout);
		//リクエスト方式の切り替え
		m_oWWW.SetUseRequestVersion(masterDataManager.Instance.useNewWebRequest);
		
		// A second send from this object returns null until a new SetRequestId or SetDictRequest
		// sets READY again.
		Status = APIRequest.STATUS.CONNECT;

		return m_oWWW;
	}
	
	/// <summary>
	/// NONE after construction or Reset; READY after SetRequestId or SetDictRequest; CONNECT after
	/// CheckThenStartRequest. SUCCESS or ERROR is set by FinishRequest, SetSuccessForLocal or
	/// SetErrorForPrecheck.
	/// </summary>
	public enum STATUS
	{
		NONE	= 0,		// 初期化
		READY	= 1,		// すぐに実行できる状態
		CONNECT	= 2,		// コネクト中
		SUCCESS	= 3,		// 成功
		ERROR	= 4,		// 失敗
		LOCAL	= 5,
	};

	public void FinishRequest()
	{
		if (APIAgent.Instance.IsDummyAccessError)
		{
			// APIAgent's dummy access error forces ERROR without looking at the transfer, and
			// leaves m_bTimeOut as it was.
			Status = APIRequest.STATUS.ERROR;
		}else{
			// A timeout, a missing transfer, a non-null error or an unfinished transfer each give
			// ERROR; SUCCESS needs a finished transfer with no error. IsTimeOut lets a caller tell
			// a timeout apart from other failures.
			m_bTimeOut = m_oWWW != null && m_oWWW.isTimeOut;
			if (m_bTimeOut == true || m_oWWW == null || m_oWWW.error != null || m_oWWW.isDone == false)
			{
				Status = APIRequest.STATUS.ERROR;
			}else{
				Status = APIRequest.STATUS.SUCCESS;
			}
		}
	}
	
	// レスポンスした文字列を取得する
	public string GetResponseText()
	{
		// Returns null when nothing was sent. Otherwise it returns the transfer's text, which
		// FinishRequest's status tells how to treat.
		if(m_oWWW == null)	return default(string);
		return m_oWWW.text;
	}
}
