/*
 * Holds the inputs for API requests in one mutable object: a caller sets only the members a given
 * request needs and leaves the rest at their defaults. Members are grouped by feature: items,
 * present box, account transfer, monsters and parties, PvP, world dungeons and their battle logs,
 * gacha, friends, shop and receipts, profile, tutorial and pre-registration. Nested enums name the
 * integer codes some members hold, but only m_nPvpReasonType is typed as its enum; the rest store
 * plain ints. Nothing here validates or fills in values, so a reader must expect 0, false or null
 * for anything the caller did not set.
 */
using System.Collections.Generic;
using SELLEVIK.Zenbevan.Script;

/**
 * APIに渡されるパラメータの入れ物.
 * 個人的にはコンストラクタに渡す実装のほうが望ましいと思う
 */
[CpLuaClass]
public class APIAccessParameter
{
	/// <summary>
	/// The constructor does nothing, so every int starts at 0, every bool at false, and every
	/// string, array, list and dictionary at null until a caller assigns it.
	/// </summary>
	public APIAccessParameter()
	{
	}

	public string m_oStrNewPlayerName { get; set; }

	// アイテムを消費数を設定する. ArmyCamp APIで使用する
	public int m_nItemIdForConsume { get; set; }
	/// <summary>
	/// Pairs with m_nItemIdForConsume; neither property checks the other, so a count of 0 with a
	/// valid id, or the reverse, reaches the request unchanged.
	/// </summary>
	public int m_nItemNumForConsume { get; set; }

	public int m_nInformationId { get; set; }

	// プレゼントボックスの受け取り種別を設定する
	public int m_nPresentRecieveType { get; set; }

	// プレゼントボックスの受け取りIDリスト
	public int[] m_naPresentRecieveIds { get; set; }

	//　アルバムプレゼント報酬レシーブ用
	public int m_nAlbumPresentRewardId { get; set; }

	// 引き継ぎコードを設定する
	public string m_oStrTransferCode { get; set; }

	// 引き継ぎ用ユーザコードを設定する
	public string m_oStrTransferUserCode { get; set; }

	// 事前登録コードを設定する（事前登録報酬受領時）
	public string m_oStrPreRegisterCode { get; set; }

	// キャンペーンコードを設定する
	public string m_oStrCampaignCode { get; set; }
	
	// API呼び出し直後のupdate処理で，reloadInfo処理をスキップする場合にtrueをセットする
	public bool m_reloadInfo { get; set; }

	/// <summary>
	/// Left at 0 unless set; 0 is indistinguishable from an explicitly assigned 0.
	/// </summary>
	public int m_nTransferUserId { get; set; }

	public int m_nMonsterTargetId { get; set; }

	// モンスターIDを設定する
	public int m_nMonsterId { get; set; }

	public int m_nMonsterIdForFusionPartner { get; set; }

	// IDがモンスターIDの配列をひとまとめにしたやつ
	public int[] m_naMonsterIdsForConsume { get; set; }
	/// <summary>
	/// Separate from m_naMonsterIdsForConsume; both stay null until assigned, so a reader cannot
	/// tell an empty selection from an unset one unless callers assign an empty array.
	/// </summary>
	public int[] m_naMonsterIdsForSynergyMonster { get; set; }

	public int m_nMonsterAlbumUserId { get; set; }

	// モンスター編成データのデフォルト番号を設定する
	public int m_nMonsterPartyDefaultNo { get; set; }

	//モンスター編成データ。同じユーザーが3グループデータを持つ
	public int[] m_naMonsterPartyNos { get; set; }
	/// <summary>
	/// Jagged array: each inner array can have its own length or be null, independently of the
	/// outer array and of m_naMonsterPartyNos.
	/// </summary>
	public int[][] m_naaMonsterIdsForPartys { get; set; }

	// モンスターお気に入りフラグを設定する
	public int m_nMonsterFavoriteFlag { get; set; }

	//超進化の面に関するパラメータ
	public int m_nSphereId { get; set; }//消費する超進化の面
	/// <summary>
	/// Like the other ids in this group, 0 is the default when the caller does not set it.
	/// </summary>
	public int m_nSecretAbilityId { get; set; }//開放する秘伝の書内の特殊能力
	public int m_nUseCrystals { get; set; }//体力ブーストに利用するクリスタル数

	// 編成拡張リクエスト
	public int m_nExtendDeckNum { get; set; }

	// 魂を所有する数 リクエスト
	public int m_nSoulNum { get; set; }

	// 魂ベリー を識別するID
	public int m_nSoulBerryId { get; set; }

	//強化開放に加算したモンスターの経験値
	public int m_nKyoukaAddMonsterExp { get; set; }

	// PVPで戦闘するデッキ
	public int[][] m_naaPvpMyFloorUserMonsterIds { get; set; }

	// PVPで戦闘する敵のユーザID
	public int m_nPvpUserId { get; set; }

	//体力ブースト時の追加編成情報に保存する編成番号
	public int m_nPvpDeckNo { get; set; }

	//PVP:最大到達フロア数
	public int m_nPvpReachFloor { get; set; }
	//PVP:誅伐した点の合計
	public int m_nPvpBeatMonsterNum { get; set; }

	//PVP:戦闘後デッキ状態
	public int[][] m_naaPvpDefeatMonsterFlags { get; set; }

	//PVP:リクエストタイプ
	public enum PVP_REQUEST_TYPE
	{
		/// <summary>
		/// Values are distinct powers of two (1, 2, 4, 8, 16, 32), so OR-combining them keeps each
		/// bit separate; m_nPvpAPIType is an int, so values are cast in and out.
		/// </summary>
		CREATE_LOBBY = 1,
		QUIT_LOBBY = 2,
		BREAK_LOBBY = 4,
		ENTRY_BATTLE = 8,
		CHECK_MATCHING = 16,
		PAYMENT_LIFE = 32,
	}
	/// <summary>
	/// Plain int rather than PVP_REQUEST_TYPE, so any integer is accepted and the default 0 matches
	/// no member.
	/// </summary>
	public int m_nPvpAPIType { get; set; }

	//PVP:対戦の種別
	public int m_nPvpType { get; set; }

	//PVP:非公開の場合のパスワード
	public string m_nPvpPassword { get; set; }

	//PVP:作成済みロビーの消去等する場合に指定
	public int m_nPvpBattleId { get; set; }

	//PVP:部屋のID
	public int m_nPvpRoomId { get; set; }

	//PVP:戦闘結果
	public int m_nPvpBattleResult { get; set; }
	/// <summary>
	/// Values are explicit up to 12, so NONE takes the next value, 13; the gap between 4 and 11
	/// means casting 5 through 10 yields unnamed values.
	/// </summary>
	public enum PVP_REASON_TYPE
	{
		NORMAL = 1,
		RETIRE = 2,
		NOCONTEST = 3,
		LIMIT_TURN = 4,
		DISCONECTED_BY_ENEMY = 11,
		DISCONECTED_BY_SELF = 12,
		NONE,
	}
	/// <summary>
	/// Typed as the enum, yet its default is 0, which is not a declared member; NONE (13) has to be
	/// assigned explicitly.
	/// </summary>
	public PVP_REASON_TYPE m_nPvpReasonType { get; set; }
	//PVP:最大の倒したターン数
	public int m_nPvpBattleClearTurn { get; set; }

	//PVP:戦闘時の最大ダメージ
	public int m_nPvpBattleMaxDamage { get; set; }

	//PVP:戦闘時の合計ダメージ
	public int m_nPvpBattleTotalDamage { get; set; }

	//PVP:倒しコマンド時の倒したモンスターたち
	public int[] m_nPvpBattleCrushMonsterIds { get; set; }

	//PVP:クリアまでのユーザー群
	public int[] m_naPvpBattleClearUserList { get; set; }

	//PVP戦闘勝利順位ユーザID
	public int[] m_nPvpBattleWinUserIdList { get; set; }
	/// <summary>
	/// Public fields, not properties, left null by the constructor; each dictionary must be created
	/// before adding entries.
	/// </summary>
	public Dictionary<int, int> m_nPvpBattleSkillCount;
	public Dictionary<int, int> m_nPvpBattleLastHpList;
	public Dictionary<int, int> m_nPvpBattleLastAtkList;

	//WORLD:ワールドエリアのID
	public int m_nWorldId { get; set; }
	//WORLD:ダンジョンのID
	public int m_nWorldDungeonIdForStart { get; set; }
	//WORLD:地図系で処理ショートカットを行うため強制的にスキップするワールドエリアのID
	public int m_nWorldOverrideNeedLife { get; set; }
	//WORLD:結果送信用ダンジョンのID
	public int m_nWorldDungeonIdForResult { get; set; }
	//WORLD:戦闘で使用する編成のID
	public int m_nWorldDeckNoForStart { get; set; }
	//WORLD:戦闘結果
	public int m_nWorldDungeonBattleResult { get; set; }
	//WORLD:戦闘のスコア
	public int m_nWorldDungeonBattleScore { get; set; }
	/// <summary>
	/// String-keyed, unlike the int-keyed PvP dictionaries above; null until assigned.
	/// </summary>
	public Dictionary<string, int> m_nWorldScoreData;
	//WORLD:戦闘のマックスチェーン
	public int m_nWorldDungeonBattleMaxChain { get; set; }
	//WORLD:戦闘のマックスコンボ
	public int m_nWorldDungeonBattleMaxCombo { get; set; }
	//WORLD:戦闘のマックスダメージ
	public int m_nWorldDungeonBattleMaxDamage { get; set; }
	//WORLD:戦闘クリア階数
	public int m_nWorldDungeonBattleFloorReached { get; set; }
	//WORLD:クリアしたダンジョンのID
	public int m_nWorldDungeonIdForRanking { get; set; }
	//WORLD:獲得したスターの数
	public int m_nWorldRewardStarNum { get; set; }
	//WORLD:クリアターン到達フラグ
	public int m_nWorldDungeonClearBorderTurnFlg { get; set; }
	//ノーコンティニューフラグ
	public int m_nWorldDungeonNoContinueFlg { get; set; }
	//ノーダメージフラグ
	public int m_nWorldDungeonUnhurtFlg { get; set; }
	//オートプレフラグ
	public int m_nWorldDungeonAutoFlg { get; set; }
	//ロード回数
	public int m_nWorldDungeonLoadCount { get; set; }
	//非力ログ：アイテム使用数
	public enum PUZZLE_LOG_COUNT
	{
		/// <summary>
		/// Members count up from 0, so PIECE is 0 and CLEAR_NUM is 17, leaving MAX at 18, the
		/// number of members before it; an array of length MAX has one slot per member.
		/// </summary>
		PIECE,
		BOMB,
		CHAIN,
		TURN,
		CONTINUE,
		SKILL_ID,
		SKILL_USE_NUM,
		ENEMY_DAMAGE,
		PLAYER_DAMAGE,
		PLAYER_RECOVER,
		ENEMY_DAMAGE_RECOVER,
		ATTACK_TOTAL_DAMAGE,
		PLAYER_TOTAL_DAMAGE,
		BOMB_BOMB,
		RAINBOW_BOMB,
		RAINBOW_RAINBOW,
		TURN_KILL,
		CLEAR_NUM,
		MAX,
	}
	/// <summary>
	/// Declared beside PUZZLE_LOG_COUNT; nothing here sizes or fills the array, so it stays null
	/// until a caller assigns it.
	/// </summary>
	public int[] m_naWorldDungeonLogCounts { get; set; }
	//非力ログ：スコア
	public enum PUZZLE_LOG_DETAIL
	{
		/// <summary>
		/// Shares names with PUZZLE_LOG_COUNT but not values: ATTACK_TOTAL_DAMAGE is 5 here and 11
		/// there, and MAX is 12 instead of 18, so members must not be cast between the two enums.
		/// </summary>
		PIECE,
		BOMB,
		CHAIN,
		TURN,
		CONTINUE,
		ATTACK_TOTAL_DAMAGE,
		PLAYER_TOTAL_DAMAGE,
		BOMB_BOMB,
		RAINBOW_BOMB,
		RAINBOW_RAINBOW,
		TURN_KILL,
		CLEAR_NUM,
		MAX,
	}
	/// <summary>
	/// Null until assigned; sizing it from PUZZLE_LOG_DETAIL.MAX gives 12 slots.
	/// </summary>
	public int[] m_naWorldDungeonLogScores { get; set; }
	//WORLD: 近点攻撃数
	public int[] m_naWorldDungeonNervous { get; set; }
	//WORLD:マルチダンジョンフラグ
	public bool m_bWorldDungeonMultiFlg { get; set; }
	//WORLD:マルチダンジョン用ルームID
	public int m_nWorldDungeonRoomID { get; set; }
	//WORLD:マルチダンジョンクリアプレイヤー
	public int[] m_naWorldDungeonClearUserList { get; set; }
	//WORLD:マルチダンジョンの1人ダンジョン
	public int m_nWorldDungeonGuestSingleMode { get; set; }
	//WORLD:原作フレンズヒント踏破の編成ID
	public int m_nWorldDeckNoForHint { get; set; }
	// ワールド原作フレンズイベントID
	public int m_nWorldEventId { get; set; }
	// アイテムID
	public int m_nItemId { get; set; }
	// 体力ブーストフラグ
	public int m_nBoostFlg { get; set; }
	// ワールドエリアID
	public int m_nWorldAreaId { get; set; }
	// ダンジョンID
	public int m_nWorldDungeonId { get; set; }
	//骨石が動いた回数。
	public int m_nWorldDungeonStoneMoveFlg { get; set; }
	//クリアターン数
	public int m_nWorldDungeonClearTurnNum { get; set; }
	//ランタンド用ワールドクリアSeed
	public int m_nWorldDungeonSeed { get; set; }
	//サブID
	public int m_nSubId { get; set; }
	/// <summary>
	/// The three piece counts below are independent ints, each 0 unless set.
	/// </summary>
	public int m_nWorldDungeonPoisonPieceNum { get; set; }
	public int m_nWorldDungeonParalysisPieceNum { get; set; }
	public int m_nWorldDungeonConfusionPieceNum { get; set; }
	//最終WAVE中にかかったターン数
	// ユニットがうけた総ダメージ
	public int m_nWorldDungeonFinalWaveTurnCount { get; set; }
	public int m_nWorldDungeonUnitTotalDamage { get; set; }
	public int m_WorldSingleEventId { get; set; }
	public int m_nWorldDungeonRecoverSkillCount { get; set; }
	public int m_nWorldDungeonAllCoreBreakPieceCount { get; set; }
	public int m_nWorldDungeonAllRefreshPieceCount { get; set; }
	public int m_layerId { get; set; }
	public int m_nPlayType { get; set; }
	public int m_nLobiRecStatus { get; set; }
	public string m_oStrLobiMessage { get; set; }
	public bool m_nWorldDungeonSoloFlag { get; set; }
	public Dictionary<int, int> m_nWorldDungeonUnitHp; // Unit.USER_POSITION_LIST.indexが小キー
	public Dictionary<int, int> m_nWorldDungeonUnitMaxHp; // Unit.USER_POSITION_LIST.indexが小キー
	/// <summary>
	/// Nested dictionary: each inner dictionary must be created for its outer key before skill
	/// counts are added to it.
	/// </summary>
	public Dictionary<int, Dictionary<int, int>> m_nWorldDungeonSkillCount; // Unit.USER_POSITION_LIST.indexが大キー。小キーはスキルID
	/// <summary>
	/// Nested as well; inner dictionaries are string-keyed and are not created here.
	/// </summary>
	public Dictionary<int, Dictionary<string, int>> m_nWorldDungeonSkillEventBonusPointDetail;
	public Dictionary<int, int> m_nWorldDungeonWeaponSkillCount; // Unit.USER_POSITION_LIST.indexが小キー
	public Dictionary<int, int> m_nWorldDungeonUnlockSecretAbility; //Unit.USER_POSITION_LIST.indexが小キー
	public Dictionary<int, int> m_nWorldDungeonUnlockSecretAbilityStepLog; //Unit.USER_POSITION_LIST.indexが小キー
	public Dictionary<int, int> m_nWorldDungeonContinueList; // Unit.USER_POSITION_LIST.indexが小キー
	public List<int> m_nWorldUseShopExchangeList; // 交換所ID
	public List<int> m_nWorldUseItemList; // 使用回数0のアイテムもID格納。append2助
	public Dictionary<int, Dictionary<string, int>> m_nWorldDungeonPartyInfo;
	public Dictionary<int, Dictionary<string, int>> m_nWorldDungeonEnemyInfo;
	public bool m_nWorldDungeonStageSaveSend;
	/// <summary>
	/// Values are stored as object, so readers must cast each one back to its actual type.
	/// </summary>
	public Dictionary<string, object> m_nWorldDungeonStageSaveInfo;
	/// <summary>
	/// Public field, not a property, defaulting to 0.
	/// </summary>
	public int m_nWorldDungeonStageSaveBossHp;
	// 別格ダンジョン遊戯のシナリオ登場モンスターカテゴリーID
	public int m_nWorldDungeonPlayExtraEpisodeMonsterCategoryId;
	// 原作フレンズミッション結果格納
	public Dictionary<int, Dictionary<int, int>> m_nWorldDungeonFloorMissionResult;

	public bool m_bWorldDungeonGuildRaidFlg { get; set; }
	public int[] m_naWorldDungeonCollaboScore { get; set; }
	// 期間限定ミッション
	public int m_nWorldDungeonCollaboScoreMaxCombo { get; set; }

	// ランキング用
	public RankingRequestData m_RankingRequestData;
	/// <summary>
	/// Holds string values only, while m_parameterDictionary below holds object values; both stay
	/// null until assigned.
	/// </summary>
	public Dictionary<string, string> m_oDictRequest;
	public Dictionary<string, object> m_parameterDictionary;

	// ガチャ排出リクエストデータ
	public int m_nGachaId { get; set; }
	public int m_nGachaPlayNum { get; set; }
	public int m_nGachaThemeId { get; set; }
	public bool m_bFree { get; set; }       // 無料なら true, 有料なら false
	public bool m_bResume { get; set; }     // 再生なら true, 開始なら false
	public int m_nBindType { get; set; }    // 購入種別
	public int[] m_naCampaignList { get; set; }                 //キャンペーンコードの配列
	/// <summary>
	/// Defaults to 0, the same value an explicitly free request would carry.
	/// </summary>
	public int m_cost { get; set; }

	public bool m_reloadGacha { get; set; }         // gachaInfoを再取得する場合はtrue, デフォルトはfalse
	// Version2
	public int m_gachaHeaderId { get; set; }        // ガチャヘッダーID
	public int m_gachaThemeId { get; set; }         // ガチャテーマID
	/// <summary>
	/// Set together with m_gachaHeaderId and m_gachaThemeId; the class does not keep the three
	/// consistent.
	/// </summary>
	public int m_gachaVer { get; set; }             // ガチャヘッダーバージョン

	// フレンド申請受け取り用
	public int m_nFriendTargetUserId { get; set; }

	// フレンド申請一括受け取り用
	public int[] m_naFriendTargetUserIds { get; set; }

	// フレンド検索用
	public string m_oStrFriendCodeForSearch { get; set; }

	// 招待ダイアログ 招待種別
	public int m_inviteDialogBgId { get; set; }

	// 招待ダイアログ 招待種別
	public int m_inviteType { get; set; }

	// ショップ商品IDからの購入で使用する
	public int m_nShopAssetIdForPurchase { get; set; }

	// ショップ商品IDからの交換で使用する
	public int m_nShopAssetIdForExchange { get; set; }

	// ショップ 年齢タイプ
	public int m_nShopAgeType { get; set; }

	// 購入数
	public int m_nPurchaseNum { get; set; }

	// ショップ交換所からステージ開始に使用する
	public int m_nShopExchangeIdForStage { get; set; }

	// クリスタル購入時商品からクリスタルIDを割り出し時に利用する
	public int m_nShopSaleCrystalItemId { get; set; }

	// str_product_id
	public string m_productId { get; set; }

	// str_receipt_data
	public string m_receiptData { get; set; }

	// str_signature
	public string m_signature { get; set; }

	// 他ユーザーのモンスター情報取得に使用する
	public int m_nProfileTargetUserId { get; set; }
	public int m_nProfileTargetMonsterId { get; set; }
	/// <summary>
	/// Separate from m_nProfileTargetMonsterId; both default to 0, and setting one does not set the
	/// other.
	/// </summary>
	public int m_nProfileTargetUserMonsterId { get; set; }

	//add_n3 : コメントセット
	public string m_oStrProfileMessage { get; set; }
	//add_n3 : ユーザーコメントセット
	public string m_oStrProfileComment { get; set; }
	//add_n3 : お気に入りセット
	public int m_nProfileFavoriteSetType { get; set; }
	//add_n3 : お気に入りユーザーの新規登録&編集
	public int m_nProfileFavoriteSetUpdateType { get; set; }

	//add_n3 : ユーザーコメント削除
	public int m_nProfileCommentId { get; set; }

	//add_n3 : アクティビティログリスト指定
	public int m_nActivityLogCategory { get; set; }
	//add_n3 : アクティビティログタイプ切り替え
	public int m_nActivityLogType { get; set; }

	//add_n3 : チュートリアルの進行
	public int m_nTutorialStep { get; set; }
	//add_n3 : 追加チュートリアルの進行
	public ulong m_nAdditionalTutorialStep { get; set; }

	//add_n3 : ゲリラダンジョンID
	public int m_nGuerrilaDungeonId { get; set; }

	//add_sb :現パラメータのバージョン
	public int m_version { get; set; }
	//add_sb :部屋コードのパラメータ記録
	public string m_anarizeData { get; set; }

	//add_n3 : プレゼントボックス受取きせんよう

	public int m_prizeId { get; set; }
	/// <summary>
	/// Paired with m_prizeId; both default to 0.
	/// </summary>
	public int m_prizeCategory { get; set; }

	//add_n3 : パスワード使用可能ダンジョン取得引数(ダンジョンID)
	public int m_stageId { get; set; }

	//add_n3 : 事前登録申し込みステータス
	public enum RESERVE_STATUS
	{
		/// <summary>
		/// Values run from 1 to 5, so m_reserveStatus at its default of 0 matches none of them.
		/// </summary>
		SUCCESS = 1,	// 事前登録成功
		RESERVE = 2,	// 事前登録中
		CANCEL = 3,	// 事前登録取消中
		FAILED = 4,	// 事前登録失敗
		MAYBE_CANCEL = 5, // 事前登録失敗(アカウントの大量作成に対抗するため)
	}
	//add_n3 : 事前登録申し込みIDからの逆引き用
	public int m_reserveStatus { get; set; }
	//add_n3 : 事前登録申し込み時のアイテムID
	public int m_reserveItemId { get; set; }
    
    //販売所商品情報返却時にクリスタルパック情報であることと、そのパックIDを指定する
	public int m_nShopVipCardMerchantInfoStageId { get; set; }

	//stageIdがノーマル時に、ダンジョンIDに紐づいた商人の販売情報を取得する際用
	public int m_nMerchantPopupViewId { get; set; }
}
