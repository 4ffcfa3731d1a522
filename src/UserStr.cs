using System;

/// <summary>
/// ユーザーデータ文字列群
/// </summary>
public static class UserStr
{
	//-----------------------------
	// いくつかの JSON オブジェクトで使用される JSON キーワード。
	//-----------------------------

	/// <summary>
	/// json object ERROR_CODE key
	/// </summary>
	public const string ERROR_CODE = "errorCode";

	/// <summary>
	/// Notice
	/// </summary>
	public const string NOTICE = "notice";

	/// <summary>
	/// roomUserListDetail
	/// </summary>
	public const string ROOM_DETAIL = "roomUserListDetail";
	
	/// <summary>
	/// beginner
	/// </summary>
	public const string BEGINNER_FLAG = "beginner";

	/// <summary>
	/// status
	/// </summary>
	public const string STATUS = "status";

	/// <summary>
	/// デッキデータ
	/// </summary>
	public const string DECK_DATA = "deckData";

	/// <summary>
	/// user multi play status id
	/// </summary>
	public const string USER_MULTI_STATUS = "userMultiPlayStatusId";

	/// <summary>
	/// userId
	/// </summary>
	public const string USER_ID = "userId";

	/// <summary>
	/// デッキ番号
	/// </summary>
	public const string DECK_NUM = "deckNum";

	/// <summary>
	/// レンタルデッキID
	/// </summary>
	public const string RENTAL_DECK_ID = "rentalDeckId";

	/// <summary>
	/// 戻り LastRoomId
	/// </summary>
	public const string LAST_ROOM_ID = "lastRoomId";

	/// <summary>
	/// ニックネーム
	/// </summary>
	public const string NICK_NAME = "nickName";

	/// <summary>
	/// string FRAME_ID
	/// </summary>
	public const string FRAME_ID = "frameId";

	/// <summary>
	/// string TITLE_ID
	/// </summary>
	public const string TITLE_ID = "titleId";

	/// <summary>
	/// string ARENA_CLASS_ID
	/// </summary>
	public const string ARENA_CLASS_ID = "arenaClassId";

	/// <summary>
	/// matchingStatus :( 0) standby 。(1) matching。(2)kick
	/// </summary>
	public const string MATCHING_STATUS = "matchingStatus";

	/// <summary>
	/// restKick
	/// </summary>
	public const string RESET_KICK_COUNT = "restKickCnt";

	/// <summary>
	/// eventId
	/// </summary>
	public const string EVENT_ID = "eventId";

	/// <summary>
	/// position
	/// </summary>
	public const string POSITION = "position";

	/// <summary>
	/// userMonster ID
	/// </summary>
	public const string USER_MONSTER_ID = "userMonsterId";

	/// <summary>
	/// userMonsterData
	/// </summary>
	public const string USER_MONSTER_DATA = "userMonsterData";

	/// <summary>
	/// monsterId
	/// </summary>
	public const string MONSTER_ID = "monsterId";

	/// <summary>
	/// the level
	/// </summary>
	public const string LEVEL = "level";

	/// <summary>
	/// 限界超え回数
	/// </summary>
	public const string LEVEL_LIMIT_PLUS = "levelLimitPlus";

	/// <summary>
	/// the ex
	/// </summary>
	public const string EX = "ex";

	/// <summary>
	/// the level-based ex
	/// </summary>
	public const string LEVEL_EX = "levelEx";

	/// <summary>
	/// 次のレベルに必要な取得 EX
	/// </summary>
	public const string NEXT_LEVEL_EX = "nextLevelEx";

	/// <summary>
	/// hp
	/// </summary>
	public const string HP = "hp";

	/// <summary>
	/// attack power
	/// </summary>
	public const string ATTACK = "attack";

	/// <summary>
	/// this monster's ability unlock status
	/// </summary>
	public const string ABILITY_UNLOCK_FLAG = "abilityUnlockFlg1";

	/// <summary>
	/// the souls count
	/// </summary>
	public const string SOULS = "souls";

	/// <summary>
	/// this monster's status flag
	/// </summary>
	public const string STATUS_FLAGS = "statusFlgs";

	/// <summary>
	/// the asset path version data of the monster
	/// </summary>
	public const string ASSET_DATA = "assetData";

	/// <summary>
	/// list of room
	/// </summary>
	public const string ROOM_LIST = "roomList";

	/// <summary>
	/// the stageid of the stage in the room
	/// </summary>
	public const string STAGE_ID = "stageId";

	/// <summary>
	/// the stage name of th room
	/// </summary>
	public const string STAGE_NAME = "stageName";

	/// <summary>
	/// the host userid
	/// </summary>
	public const string LEADER_USER_ID = "leaderUserId";

	/// <summary>
	/// room user count
	/// </summary>
	public const string ROOM_USER_COUNT = "roomUserCnt";

	/// <summary>
	/// the multiplayroomid of this room
	/// </summary>
	public const string MULTI_ROOM_ID = "multiPlayRoomId";

	/// <summary>
	/// room id
	/// </summary>
	public const string ROOM_ID = "roomId" ;

	/// <summary>
	/// 部屋の機嫌
	/// </summary>
	public const string MOOD = "mood" ;

	/// <summary>
	/// room message
	/// </summary>
	public const string MESSAGE = "message" ;

	/// <summary>
	/// room pref
	/// </summary>
	public const string PREFERENCE = "preference" ;

	/// <summary>
	/// the type of room
	/// </summary>
	public const string ROOM_TYPE = "roomType";

	/// <summary>
	/// ギルド部屋フラグ
	/// </summary>
	public const string GUILD_ROOM = "gdRoomFlg";

	/// <summary>
	/// 目標の部屋 ID
	/// </summary>
	public const string TARGET_ROOM_ID = "targetRoomId";

	/// <summary>
	/// 新規部屋フラグ
	/// </summary>
	public const string NEW_ROOM_FLAG = "newRoomFlg";

	/// <summary>
	/// ボスモンスター ID。
	/// </summary>
	public const string BOSS_MONSTER_ID = "bossMonsterId";

	/// <summary>
	/// エラー メッセージ。
	/// </summary>
	public const string ERROR_MESSAGE = "errorMsg";

	/// <summary>
	/// activityId
	/// </summary>
	public const string ACTIVITY_ID = "activityId";

	/// <summary>
	/// Latitude.
	/// </summary>
	public const string LAT = "lat";

	/// <summary>
	/// longitude.
	/// </summary>
	public const string LNG = "lng";

	/// <summary>
	/// WebSocket 通信用index
	/// </summary>
	public const string WEB_SOCKET_INDEX = "wsNo";

	/// <summary>
	/// string Closetype
	/// </summary>
	public const string CLOSE_TYPE = "closeType";

	/// <summary>
	/// string seedId
	/// </summary>
	public const string SEED_ID = "seedId";

	/// <summary>
	/// 'lock' key
	/// </summary>
	public const string LOCK = "lock";

	/// <summary>
	/// key pass
	/// </summary>
	public const string PASSWORD = "pass";

	/// <summary>
	/// 結果
	/// </summary>
	public const string RESULT = "result";

	/// <summary>
	/// string USE_LIFE
	/// </summary>
	public const string USE_LIFE = "useStamina";

	/// <summary>
	/// string BET_NUM
	/// </summary>
	public const string BET_NUM = "betNum";

	/// <summary>
	/// string DECK_DATA_SHORT
	/// </summary>
	public const string DECK_DATA_SHORT = "dd";

	/// <summary>
	/// string STATUS_SHORT
	/// </summary>
	public const string STATUS_SHORT = "st";

	/// <summary>
	/// string NICK_NAME_SHORT
	/// </summary>
	public const string NICK_NAME_SHORT = "nm";

	/// <summary>
	/// string ARENA_CLASS_ID_SHORT
	/// </summary>
	public const string ARENA_CLASS_ID_SHORT = "ac";

	/// <summary>
	/// string USER_MONSTER_DATA_SHORT
	/// </summary>
	public const string USER_MONSTER_DATA_SHORT = "umd";

	/// <summary>
	/// string USER_MONSTER_ID_SHORT
	/// </summary>
	public const string USER_MONSTER_ID_SHORT = "um";

	/// <summary>
	/// string MONSTER_ID_SHORT
	/// </summary>
	public const string MONSTER_ID_SHORT = "m";

	/// <summary>
	/// string MONSTER_SKIN_ID_SHORT
	/// </summary>
	public const string MONSTER_SKIN_ID_SHORT = "sk";

	/// <summary>
	/// string LEVEL_SHORT
	/// </summary>
	public const string LEVEL_SHORT = "lv";

	/// <summary>
	/// string ATTACK_SHORT
	/// </summary>
	public const string ATTACK_SHORT = "at";

	/// <summary>
	/// string ABILITY_UNLOCK_FLAG_SHORT
	/// </summary>
	public const string ABILITY_UNLOCK_FLAG_SHORT = "ul";

	/// <summary>
	/// string SOULS_SHORT
	/// </summary>
	public const string SOULS_SHORT = "so";

	/// <summary>
	/// string ROOM_DETAIL_SHORT
	/// </summary>
	public const string ROOM_DETAIL_SHORT = "ruld";

	/// <summary>
	/// string ROOM_USER_COUNT_SHORT
	/// </summary>
	public const string ROOM_USER_COUNT_SHORT = "ruc";

	/// <summary>
	/// string ASSET_DATA_SHORT
	/// </summary>
	public const string ASSET_DATA_SHORT = "as";

	/// <summary>
	/// string USER_ID_SHORT
	/// </summary>
	public const string USER_ID_SHORT = "ui";

	/// <summary>
	/// string LATITUDE_SHORT
	/// </summary>
	public const string LATITUDE_SHORT = "lat";

	/// <summary>
	/// string LONGITUDE_SHORT
	/// </summary>
	public const string LONGITUDE_SHORT = "lng";

	/// <summary>
	/// String BROTHER_MONSTER_SHORT
	/// </summary>
	public const string BROTHER_MONSTER_SHORT = "bd";
	/// <summary>
	/// string BROTHER_FLAG
	/// </summary>
	public const string BROTHER_FLAG = "bf";
	/// <summary>
	/// string BROTHER_LIST
	/// </summary>
	public const string BROTHER_LIST_SHORT = "bl";

	/// <summary>
	/// string FRAME_ID_SHORT
	/// </summary>
	public const string FRAME_ID_SHORT = "fi";

	/// <summary>
	/// string TITLE_ID_SHORT
	/// </summary>
	public const string TITLE_ID_SHORT = "ti";

	/// <summary>
	/// string USER_STAT_DISP_BF_SHORT
	/// </summary>
	public const string USER_STAT_BF_SHORT = "ubf";

	/// <summary>
	/// アーティファクトデッキ
	/// </summary>
	public const string ARTIFACT_DECK_SHORT = "ad";

	/// <summary>
	/// アセットバンドルのハッシュ
	/// </summary>
	public const string ASSET_BUNDLE_HASH_SHORT = "hs";

	/// <summary>
	/// アセットバンドルのハッシュ
	/// </summary>
	public const string ASSET_BUNDLE_HASH_ANDROID = "hsa";

	/// <summary>
	/// アセットバンドルのハッシュ
	/// </summary>
	public const string ASSET_BUNDLE_HASH_IOS = "hsi";

	/// <summary>
	/// アセットバンドル リソースのバージョン情報
	/// </summary>
	public const string ASSET_BUNDLE_VERSION_SHORT = "vr";

	/// <summary>
	/// チャットで使う部屋ID
	/// </summary>
	public const string CHAT_ROOM_ID = "cId";
	/// <summary>
	/// EXアビリティ解放
	/// </summary>
	public const string EX_ABILITY_UNLOK_SHORT = "ule";



	//トロフィーチーム用
	///<summary>
	///ホストの状態フラグ
	///bit 01：トロフィーチームリクエスト透過設定
	///bit 02：トロフィー上位チーム
	///</summary>
	public const string HOST_STATUS_FLG = "hostStatusFlg";

	/// <summary>
	/// モンスターパワーアップフラグ
	/// </summary>
	public const string MONSTER_POWER_UP = "mPowerUp";

	/// <summary>
	/// 初級向け報酬(ビギナー)_種別
	/// </summary>
	public const string BEGINNER_REWARD_CATEGORY = "beginnerCategory";
	/// <summary>
	/// 初級向け報酬(ビギナー)_数値
	/// </summary>
	public const string BEGINNER_REWARD_VALUE= "beginnerValue";

}
