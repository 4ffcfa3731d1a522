/*
 * Stores preferences as files under a save folder. Each PrefsFileName is a key/value map kept as
 * plain UTF-8 JSON, and each JsonId is a whole JSON document written encrypted. Setters and
 * deletes first load a file's map into m_saveDataBuffer and change only that copy, so nothing
 * reaches disk until Save or SaveEx serializes the whole map back. Reads use the buffer once a
 * file is in it, and otherwise parse the file again on every call. bePrimitive flattens structs,
 * enums and arrays for writing, and jsonToDict, jsonToArrayObj and GetStructObj rebuild values by
 * reflection on load; JSON documents skip the buffer and are read or written at once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Reflection;
using System.Linq;
using MiniJSON;
using UnityEngine;


public static class TeldevoPrefs
{
    //ファイル名初期パターン
    const string PrefsJsonFileName = "friday{0}";

    /// <summary>
    /// These are format patterns with {0} or {1} placeholders; once filled with string.Format, the
    /// result can be passed to the string-key overloads like any other key.
    /// </summary>
    public const string GFKEY_STAGE_WEBVIEW_HINT_DISP = "IS_STAGE{0}_WEBVIEW_HINT_DISP";
    public const string GFKEY_CAMPAIGN_TUTORIAL = "CAMPAIGN_TUTORIAL{0}_{1}";
    public const string GFKEY_CM_COMBACK_INFO = "CM_COMBACK_INFO_{0}";
    public const string GFKEY_CM_MOVIE_GACHA_INFO = "CM_MOVIE_GACHA_INFO_{0}";
    public const string GFKEY_MIRAGE_UNLOCK = "MIRAGE_UNLOCK_{0}";
    public const string GFKEY_GACHA_HISTORY = "GACHA_HISTORY_{0}";
    public const string GFKEY_FRIEND_INVITED_CNT = "FRIEND_INVITED_CNT_{0}";
    public const string GFKEY_ASTRAL_MAP_TUTO = "ASTRAL_MAP_TUTO_{0}";
    public const string GFKEY_RENTAL_PARTY_NEW = "RENTAL_PARTY_NEW_{0}";

    /// <summary>
    /// The GKEY overloads store under key.ToString(), which is the member's name. Renaming a member
    /// leaves its saved value under the old name, where it is no longer found; reordering or
    /// inserting members does no harm.
    /// </summary>
    public enum GKEY{
        IS_GUILD_HINT_DISPLAY, //ギルドトップ画面訪問フラグ
        IS_SOULGATE_HINT_DISPLAY, // (0:表示しない / 1:表示する)
        GUILD_NEWCONTENT_DISP_VER, //ギルドトップ新規表示バージョン
        STAGE_FORCE_OPEN_FIRSTDISP, //リリース版強制オープン中のステージ初回表示
        PRESENT_CAMPAIGN_FORCE_POP, // 受け取りキャンペーンポップアップ初回表示
        KAKUSEI_CAMPAIGN_LAST_DAY, //キャンペーンクローズ日
        KAKUSEI_CAMPAIGN_LAST_CAMPAIGN, //キャンペーン表示していたチケットID
        MINIGACHA_TARGET_STAGES, // ミニガチャ有効ステージ一覧
        ARTIFACT_TUTORIAL_DISP, //遺物チュートリアル表示フラグ
        ARTIFACT_GACHA_DISP, //遺物ガチャ演出初回表示
        GKEY_ARTIFACT_NEW_1, //[NEW]遺物リスト
        MINIGACHA_DISP, //ミニガチャ演出初回表示
        AUTO_PARTY_EDIT_1, //オート盆パーティ編集フラグ
        TUTORIAL_ARENA_FOCUS, //チュートリアルアリーナ表示済
        MINIGACHA_WEBVIEW_SHOW, // ミニガチャ通知画面表示
        FIRST_AUTOSIGN_A, // 初回ログイン自動更新
        MULTI_BOOSTER_TIPS, // 精霊強化複数回チュートリアル初回表示
        CHAMPIONSHIP_ANIMATION_DATE, // 裏優勝演出フラグ
        CHAMPIONSHIP_CONFIRM_TUTORIAL_FINISH, // 大会参加確認チュートリアル参加前に表示
        PLAY_STAGE3_ANIGACHA_ANIM, // インセプション０３演出変更
        PLAY_CM_MISSION_ANIM, // CMミッション演出
        MONSTER_GREP_NEW, // 精霊 一括強化 New
        TOPAZ_TUTORIAL,			// トパーズショップチュートリアル
        PTGRP_SUBTUTO_SHOWED, // パーティグループ非活性時サブチュートリアル
        PTGRP_NEW_SHOWED, // パーティグループNEW用
        SUBPOP_ADVBOSS_NEW_SHOWED, // 激討サブチュートNEW
        TRANS_TUTORIAL_PARTY_CHANGE, // 転生後のパーティー変更チュートリアル
        FIRST_CLEAR_STAGE_ID, // 初回クリアステージチェック用
        COLLABO_SUBTUTO_EVENT_ID, //コラボイベントサブチュートリアル表示イベントID
        COLLABO_HELP_EVENT_ID, //コラボ用ヘルプ表示イベントID
        COLLABO_SUBTUTO_SECOND_EVENT_ID, //コラボイベントサブチュートリアル 表示イベントIDセカンド
        GACHA_HISTORY_LAST_INDEX,//始祖精霊召喚履歴 最後に見た履歴インデックス
        STAGE_FORCE_OPEN_REPAYMENT,//今回返済分ステージ強制オープン
        EVO_NAVI_WORLD_TOP_NEW,//進化ナビゲーションワールドトップNew
        EVO_NAVI_ORDEAL_CONFIRM_NEW,//進化ナビゲーション超難問確認NEW
        CHAMPIONSHIP_ROOKIE_TUTORIAL, // チャンピオンシップルーキータッチ表示済みフラグ
        CHAMPIONSHIP_VETERAN_TUTORIAL, // チャンピオンシップベテランタッチ表示済みフラグ
        CHAMPIONSHIP_STAMP_HELP, // チャンピオンシップ敗北スタンプヘルプ表示フラグ
        CHAMPIONSHIP_STAMP_ANIM, // チャンピオンシップスタンプ演出
        CHAMPIONSHIP_WIN_DATE, // 優勝日付
        WEAPON_EQUIP_NEWED, // 武器NEW表示済み
        WEAPON_SUBTUTO_SHOWED, // 武器サブチュートリアル表示済み
        ARCHIVE_GACHA_TUTORIAL, // 超越ガチャサブチュートリアル表示日
        CHAMPIONSHIP_STAMP_NORMAL_TUTORIAL, // チャンピオンシップ敗北スタンプ通常版チュートリアル表示済みフラグ
        GUILD_NEED_SEARCH_MEMBER_TUTO,	// 自ギルドメンバー 専用タッチ
        UPDATE_INFO_ID, // アップデート情報ID
        UPDATE_INFO_URL, // アップデート情報URL
        UPDATE_INFO_OPEN_TIME, // アップデート情報OPEN時間
        UPDATE_INFO_CLOSE_TIME,// アップデート情報CLOSE時間
        UPDATE_INFO_IS_NEW,// アップデート情報NEW表示判定
        PVP_SEASONAL_ID, // PVPシーズンチェック用
        KILLER_BANNER_NEW,		// キラーバナーNEW用
        EPISODE_BANNER_NEW,	// 破壊描写実装記念イベント・期間限定クエストNEWバナーフラグ
        EPISODE_EVOL_NAVI_NEW, //破壊描写実装記念進化ナビゲーションNEWフラグ
        MOVIE_GACHA_DISP, //動画ガチャ演出初回表示
        GUILD_UNLOCK_CREATE_TUTO, 	// ギルド開放（クエスト）時作者UNLOCKチュートリアル
        SEASONAL_MONSTER_LIST_TUTO, 	// 季節精霊スキップ可能チュートリアル
		GKEY_MOVIE_GACHA_ANIM,		// インセプションガチャ演出のメモリ解放対応
		GUILD_NEED_JOINER_TUTO,		// 研究所員募集中 タッチ
        ENCOUNTER_HELP_EVENT_ID,		//終焉の予兆用ヘルプ表示イベントID
		GUILD_RAID_FIRST_HELP,		// ギルドレイド初回説明
		GKEY_GUILD_RAID_BOSS_ID,		// 現在戦っているギルドボスID
		GUILD_RAID_SUB_TUTO,			// ギルドレイドサブチュートリアル
		GUILD_RAID_RESULT_ANNOUNSE_TIME,	// ギルドレイド結果発表確認 ギルドポップ用
		GUILD_RAID_GRADE_UP_TIME,		// ギルドレイド結果発表確認 ステージ上昇ポップ用
		GUILD_RAID_GRADE,			// 現在のギルドレイドグレード情報
		GUILD_RAID_GRADE_DISPLAY_TIME,		// グレード上昇表示用フラグ
		GUILD_RAID_EVENT_CLOSE_TIME,		// ギルドレイド添付用依頼書類の期限切れ通知用
		TRIAL_DIFFICULTY_HELP,		// 試練の回廊難易度上昇ヘルプ
        ENCOUNTER_SUB_TUTO,			// 終焉の予兆サブチュートリアル表示フラグ
		DIVINE_PALACE_REWAD_NEW,		// 神殿報酬受け取りNEW用
        SOUL_MASTER_SUB_TUTO,			// ソウルマスターサブチュートリアル表示済み
		MULTI_MESSAGE,				// 一週間で新人王生活スタート通知
		GUILD_MISSION_NEW_SHOWED,			// ギルド共通任務New表示済み
		GUILD_LIMITATION_MISSION_NEW_SHOWED,	// ギルド修行クエストNew表示済み
		GUILD_MISSION_BUTTON_NEW_SHOWED,	// ギルド任務ボタン上New表示済み
		CHAT_ID,				// チャットID
        ASTRAL_TUTO,				// 遺物ポイント機構タッチ表示済み
		FRIEND_INVITE_LIST,			// 友達検索NEW招待済リスト
		SHOP_PACK_NEW_SHOWED,		// ショップパックNEW用
		NEWS_LIST_LAST_DISPLAY,		// お知らせリスト最終表示日
		MISSION_LIST_LAST_DISPLAY,		// ミッションリスト最終表示日
		RAREBOSS_SUB_TUTO,			// レアボスサブチュートリアル表示済み
		WORLD_ITEM_NEW_SHOWED,		// ショログNewボタンのNew表示
		RENTAL_PARTY,			// レンタルパーティNEW
		WORKSHOP_TUTO,			// ワークショップチュートリアル済み
        GUILD_WAR_MATCH_DIALOG,		// 対戦表ダイアログ表示済み
        GUILD_WAR_RESULT_TERM,		// 勝敗結果更新日
        GUILD_WAR_PARTY,			// 予選パーティ保存場所
        GUILD_WAR_SUB_TUTO,			// ギルド衝突予選タッチ
        SUMMON_POINT_HINT_DISP,				// 召喚ポイント効果UP一覧ダイアログ表示済み
		POPUP_EXCHANGE_SELECT_VERSION,  // 魂交換先ガチャ選択表示
        POPUP_WORKSHOP_SELECT_VERSION,  // 素材変換先ガチャ選択表示
    }

    /// <summary>
    /// Each value becomes part of a file name through _getPrefsJsonFileName, so values must stay
    /// unique and unchanged. DeleteAllForUserChange deletes one file for every member listed here.
    /// </summary>
    public enum JsonId{
        GLOBAL_ANNOUNCE_HISTORY = 1, //！重複禁止
        GRADE_ANIMATION_HISTORY, //！重複禁止
        ARTIFACT_NEW_LIST,
        MINIGACHA_STAGE_ID,
		MONSTER_WATCH,
        WEAPON_NEW_LIST,
		GUILD_JOIN_REQ_ALREADY_LIST,
    }

    //データが増えたらPrefsFileNamesに追記してね
    public enum PrefsFileName{
        /// <summary>
        /// Members are cast to int and used as indexes into PrefsFileNames, so their order must
        /// match that array. A member with no matching entry throws IndexOutOfRangeException in
        /// _getPrefsFileName.
        /// </summary>
        GENERAL, // 汎用
        DL_IMAGE, // DL対象画像
        DL_MOVIE, // DL対象動画
    }
    /// <summary>
    /// These strings are the actual file names on disk. They also key m_saveDataBuffer, so renaming
    /// one orphans any file already saved under the old name.
    /// </summary>
    static string[] PrefsFileNames = new string[]{
        "generalist", // ファイル名はなるべくここを変更する事則避けてください
        "dlimages",
        "dlmovies",
    };

    static string _getPrefsFileName(PrefsFileName pfName){
        return PrefsFileNames[(int)pfName];
    }
    static string _getPrefsJsonFileName(JsonId jsonId)
    {
        return string.Format(PrefsJsonFileName, (int)jsonId);
    }

	/// <summary>
	/// Cached path for RootPath. Because an empty string counts as unset, SavPath is called again
	/// on each access until it returns a non-empty value.
	/// </summary>
	static string m_rootPath = null;
    private static string RootPath
    {
        get
        {
            if (string.IsNullOrEmpty(m_rootPath))
            {
                m_rootPath = AssetManager.SavPath();
            }
            return m_rootPath;
        }
    }
    //データ保存用ディレクトリ名
    const string ROOT_DIR_NAME = "epzone";
    public static string RootDirName {
        get { return ROOT_DIR_NAME; }
    }

    /// <summary>
    /// Created on the first encrypted save or load and then shared by both, so encryption and
    /// decryption use one key and IV setup.
    /// </summary>
    static CpAesCrypto AesCryptoObj = null;

    /// <summary>
    /// Maps a PrefsFileNames entry to that file's key/value map. Entries are added by _initLoad and
    /// never removed here, so once a file is buffered it is not read from disk again for the rest
    /// of the process.
    /// </summary>
    static Dictionary<string, System.Collections.Generic.Dictionary<string, object>> m_saveDataBuffer 
        = new Dictionary<string, System.Collections.Generic.Dictionary<string, object>>();

	/// <summary>
	/// データ登録 ※SaveEx を呼んで初めてセーブ
	/// </summary>
    /// <param name="fileName">ファイルタイプ</param>
	/// <param name="key">セーブキー名</param>
	/// <param name="data">値</param>
    public static void SetDataEx(PrefsFileName fileName, string key, object data)
    {
        _setData(fileName, key, data);
    }
    /// <summary>
    /// SetDataExで作ったデータを保存する
    /// 通常はこれを LocalSave のタイミングで呼べばいい
    /// </summary>
    /// <param name="fileName">ファイルタイプ</param>
    public static void SaveEx(PrefsFileName fileName)
    {
        _save(fileName);
    }
    /// <summary>
    /// 汎用データ登録 ※Save を呼んで初めてセーブ
    /// </summary>
    /// <param name="key">セーブキー名</param>
    /// <param name="data">値</param>
    public static void SetData(string key, object data)
    {
        _setData(PrefsFileName.GENERAL, key, data);
    }
    public static void SetData(GKEY key, object data)
    {
        SetData(key.ToString(), data);
    }
    public static void SetInt(string key, int data)
    {
        // The int is boxed and stored like any other value; GetInt reads it back through
        // Convert.ToInt32.
        _setData(PrefsFileName.GENERAL, key, (object)data);
    }
    public static void SetInt(GKEY key, int data)
    {
        SetInt(key.ToString(), data);
    }


    /// <summary>
    /// _initLoad runs first so the buffer already holds every key in the existing file. Save then
    /// writes the old keys together with the new one, instead of a file holding only the keys
    /// changed in this session.
    /// </summary>
    private static void _setData(PrefsFileName pfName ,string key, object data)
    {
        string fileName = _getPrefsFileName(pfName);
        _initLoad(fileName);

        var dic = m_saveDataBuffer[fileName];

        // The map is passed by ref so that, if _addSaveData had to replace a null map, the
        // write-back on the next line stores the new map in the buffer.
        _addSaveData(ref dic, key, data);

        m_saveDataBuffer[fileName] = dic;
    }

    /// <summary>
    /// データ登録を確定させる
    /// 通常はこれを LocalSave のタイミングで呼べばいい
    /// </summary>
    public static void Save()
    {
        _save(PrefsFileName.GENERAL);
    }

    /// <summary>
    /// Writes only files already in the buffer. If nothing was set or deleted for this file since
    /// start-up, it logs an error and writes nothing. The buffer is kept after saving, so later
    /// changes build on it.
    /// </summary>
    private static void _save(PrefsFileName pfName)
    {
        string fileName = _getPrefsFileName(pfName);

        if (!m_saveDataBuffer.ContainsKey(fileName))
        {
            Debug.LogError("EP: called save but No changed");
            return;
        }

        var dic = m_saveDataBuffer[fileName];

        // The whole map is serialized and replaces the file; a write failure is not reported back
        // from here.
        _writeSaveData(ref dic, fileName, ROOT_DIR_NAME);

        m_saveDataBuffer[fileName] = dic;
    }

    /// <summary>
    /// Json データを登録する
    /// </summary>
    /// <param name="jid">Data区分ID</param>
    /// <param name="json">Json</param>
    public static void SaveJson(JsonId jid, JSONObject json)
    {
        // Written at once and encrypted, with no buffering; the new document replaces the whole
        // file.
        string jsonStr = json.ToString();
        string fileName = _getPrefsJsonFileName(jid);

        _writeJsonData(jsonStr, fileName, ROOT_DIR_NAME);
    }



    /// <summary>
    /// 汎用データの文字列取得
    /// </summary>
    /// <param name="key">キー名</param>
    /// <returns></returns>
    public static string GetStringEx(PrefsFileName fileName,string key)
    {
        // A missing key gives null and so string.Empty, and a conversion error is logged and also
        // gives string.Empty. Callers therefore cannot tell a missing key from a stored empty
        // string.
        object data = _getData(fileName,key);
        string strData = string.Empty;
        try
        {
            if (data != null)
            {
                strData = Convert.ToString(data);
            }
        }
        catch (Exception exp)
        {
            UnityEngine.Debug.LogError("GetStringEx ToString :" + exp.Message);
        }

        return strData;
    }

    /// <summary>
    /// 汎用データの整数取得
    /// </summary>
    /// <param name="key">キー名</param>
    /// <returns></returns>
	public static int GetIntEx(PrefsFileName fileName, string key)
    {
        // A missing key gives 0. A stored string "12" converts to 12, while "abc" throws
        // FormatException, which is logged, and the method returns 0.
        object data = _getData(fileName,key);
        int intData = 0;
        try
        {
            if (data != null)
            {
                intData = Convert.ToInt32(data);
            }
        }
        catch (Exception exp)
        {
            UnityEngine.Debug.LogError("GetIntEx ToInt32 :" + exp.Message);
        }

        return intData;
    }


    /// <summary>
    /// 汎用データの文字列取得
    /// </summary>
    /// <param name="key">キー名</param>
    /// <returns></returns>
	public static string GetString(string key)
    {
	return GetStringEx (PrefsFileName.GENERAL, key);
    }

    public static string GetString(GKEY key)
    {
        return GetString(key.ToString());
    }

    /// <summary>
    /// 汎用データの整数取得
    /// </summary>
    /// <param name="key">キー名</param>
    /// <returns></returns>
	public static int GetInt(string key)
    {
        return GetIntEx(PrefsFileName.GENERAL, key);
    }
    public static int GetInt(GKEY key)
    {
        return GetInt(key.ToString());
    }

	/// <summary>
	/// Returns the raw object, whose type can depend on whether the file was reloaded. In the
	/// session that set it, a string[] is returned as the same array. After a restart it comes back
	/// as object[] from jsonToArrayObj, and an untagged map comes back as
	/// Dictionary&lt;object,object&gt;.
	/// </summary>
	public static object GetDataEx(PrefsFileName fileName,string key)
    {
        return _getData(fileName,key);
    }
    /// <summary>
    /// [NONE TELDEVO WRAPPER] 汎用データ抽出 ※戻り値はObjectなので注意
    /// </summary>
    /// <param name="key">キー名</param>
    /// <returns></returns>
    public static object GetData(string key)
    {
	return GetDataEx(PrefsFileName.GENERAL, key);
    }

    public static object GetData(GKEY key)
    {
        return GetData(key.ToString());
    }

    /// <summary>
    /// Reading does not load the file into the buffer. Without a buffered copy, each call reads and
    /// parses the whole file through _readSaveData.
    /// </summary>
    private static object _getData(PrefsFileName pfName, string key)
    {
        string fileName = _getPrefsFileName(pfName);
        // Once a set or delete has loaded the file into its buffer, reads come from the buffer, so
        // a change shows before Save writes it.
        if (m_saveDataBuffer.ContainsKey(fileName))
        {
            return m_saveDataBuffer[fileName].ContainsKey(key) ? m_saveDataBuffer[fileName][key] : null;
        }
        return _readSaveData(key, fileName, ROOT_DIR_NAME);
    }

    /// <summary>
    /// データ抽出(Json)
    /// </summary>
    /// <param name="jid">Data区分ID</param>
    /// <returns></returns>
    public static JSONObject GetJson(JsonId jid)
    {
        // If the file is missing, empty or fails to decrypt, _readJsonData yields string.Empty,
        // and that empty string is passed to the JSONObject constructor.
        string fileName = _getPrefsJsonFileName(jid);

        string jsonStr = _readJsonData(fileName, ROOT_DIR_NAME);

        return new JSONObject(jsonStr);
    }

    /// <summary>
    /// データ削除(※保存はしない、別途SaveExが必要です)
    /// </summary>
    /// <param name="key">キー名</param>
    public static void DeleteKeyEx(PrefsFileName fileName, string key)
    {
        _deleteKey(fileName,key);
    }
    /// <summary>
    /// 汎用データ削除(※保存はしない、別途Saveが必要です)
    /// </summary>
    /// <param name="key">キー名</param>
    public static void DeleteKey(string key)
    {
        _deleteKey(PrefsFileName.GENERAL,key);
    }

    /// <summary>
    /// The file is loaded into the buffer first, so the removal is carried into the next save; a
    /// key that is not present is ignored. The ContainsKey(fileName) check always passes after
    /// _initLoad.
    /// </summary>
    private static void _deleteKey(PrefsFileName pfName,string key)
    {
        string fileName = _getPrefsFileName(pfName);

        _initLoad(fileName);

        if (m_saveDataBuffer.ContainsKey(fileName) && m_saveDataBuffer[fileName].ContainsKey(key))
        {
            m_saveDataBuffer[fileName].Remove(key);
        }
    }

    /// <summary>
    /// データ削除（ファイルごと削除）
    /// </summary>
    /// <param name="jid">Data区分ID</param>
    public static void DeleteJson(JsonId jid)
    {
        // Deletes the file at once, with no save step; a missing file is ignored.
        string fileName = _getPrefsJsonFileName(jid);

        _DeleteFile(fileName, ROOT_DIR_NAME);
    }
    /// <summary>
    /// ユーザ依存のデータは全て削除
    /// 画像データなどユーザ依存しない情報データは削除しない
    /// </summary>
    public static void DeleteAllForUserChange(){
        // Only JsonId files are removed. The GENERAL, DL_IMAGE and DL_MOVIE maps, both on disk and
        // in m_saveDataBuffer, are left as they are.
        foreach(JsonId jid in Enum.GetValues(typeof(JsonId))){
            DeleteJson(jid);
        }
    }


    /// <summary>
    /// Loads each file into the buffer at most once. A missing or empty file, or one whose JSON has
    /// no keys, starts as an empty map, so every buffer entry is non-null.
    /// </summary>
    static void _initLoad(string fileName)
    {
        if (!m_saveDataBuffer.ContainsKey(fileName))
        {
            Dictionary<string,object> dic = _readList(fileName, ROOT_DIR_NAME);
            if (dic == null)
            {
                dic = new Dictionary<string, object>();
            }
            m_saveDataBuffer.Add(fileName, dic);
        }
    }

    /// <summary>
    /// データ変更用のリストを受け取って変更
    /// </summary>
    /// <param name="targetDic">変更先リスト</param>
    /// <param name="dictKeyName">データキー名</param>
    /// <param name="data">値</param>
    static void _addSaveData(ref Dictionary<string, object> targetDic, string dictKeyName, object data)
    {
        // If given a null map, it creates one and hands it back through ref. Otherwise it adds the
        // key, or overwrites the value if the key is already there.
        if (targetDic == null)
        {
            targetDic = new Dictionary<string, object>();
        }

        if (!targetDic.ContainsKey(dictKeyName))
        {
            targetDic.Add(dictKeyName, data);
        }
        else
        {
            targetDic[dictKeyName] = data;
        }
    }

    /// <summary>
    /// データ登録用辞書を保存す
    /// </summary>
    /// <param name="targetDic">保存対象辞書</param>
    /// <param name="fileName">ファイル名</param>
    /// <param name="dirName">ディレクトリ名</param>
    static void _writeSaveData(ref Dictionary<string, object> targetDic, string fileName, string dirName)
    {
        // A null map writes nothing. The bool that _Save returns is dropped, so a failed write
        // goes unnoticed here.
        if (targetDic != null)
        {
            //serialize
            string jsonStr = Json.Serialize(bePrimitive(targetDic));

            _Save(dirName, jsonStr, fileName);
        }
    }
    /// <summary>
    /// These files are always written encrypted, which is why _readJsonData must load them with
    /// isCrypt true.
    /// </summary>
    static void _writeJsonData(string jsonStr, string fileName, string dirName)
    {
        _Save(dirName, jsonStr, fileName, true);

    }

    /// <summary>
    /// 保存変数の値獲得
    /// </summary>
    /// <param name="loadKeyName"></param>
    /// <param name="fileName"></param>
    /// <param name="dirName"></param>
    /// <returns></returns>
    public static object _readSaveData(string loadKeyName, string fileName, string dirName)
    {
        // Parses the whole file on every call and keeps nothing. It returns null when the file has
        // no data or the key is absent.
        Dictionary<string,object> dic = _readList(fileName, dirName);

        if (dic == null)
        {
            return null;
        }

        if (dic.ContainsKey(loadKeyName))
        {
            return dic[loadKeyName];
        }

        return null;
    }

    /// <summary>
    /// 保存変数のリスト獲得
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="dirName"></param>
    /// <returns></returns>
    static System.Collections.Generic.Dictionary<string, object> _readList(string fileName, string dirName)
    {
        // Map files are loaded without decryption, matching _writeSaveData, which saves them with
        // isCrypt left false.
        string jsonStr = _Load(dirName, fileName);
        if (string.IsNullOrEmpty(jsonStr))
        {
            return null;
        }

        JSONObject temp = new JSONObject(jsonStr);

        if (temp != null)
        {

            Dictionary<string, object> dic = jsonToDict(temp);

            return dic;
        }

        return null;
    }

    static string _readJsonData(string fileName, string dirName)
    {
        string rc = _Load(dirName, fileName, true);

        return rc;

    }

	/// <summary>
	/// Turns buffered values into forms the serializer can write. Structs become field dictionaries
	/// tagged with their type, enums become ints, and arrays become lists. A null value is written
	/// as is.
	/// </summary>
	static Dictionary<string, object> bePrimitive (Dictionary<string, object> data){
		// Only top-level values are converted. The order of checks matters: IsStruct excludes
		// enums, so an enum reaches the Enum branch and is written as its number, for example 3.
		// Strings are not value types and fall through to be written unchanged.
		if (data == null) {
			return null;
		}
		Dictionary<string, object> writeHash = new Dictionary<string, object> ();
		foreach (string key in data.Keys) {
			if (data[key] == null) {
				writeHash.Add (key, null);
			} else if (IsStruct(data[key].GetType())) {
				writeHash.Add (key, structToDictionary (data [key], data [key].GetType ()));
			} else if (data [key] is Enum) {
				writeHash.Add (key, (int)data [key]);
			} else if (data[key].GetType().IsArray){
				writeHash.Add (key, structArrayToDictObj (data[key]));
			} else {
				writeHash.Add (key, data [key]);
			}
		}
		return writeHash;
	}

	/// <summary>
	/// Encrypts when asked, creates the folder if needed, then writes the bytes, replacing any
	/// existing file. It returns false only when WriteAllBytes throws; a failure to create the
	/// folder is outside the try and propagates to the caller.
	/// </summary>
	private static bool _Save(string saveDirName,string saveString, string saveFileName, bool isCrypt= false)
    {
        byte[] buf;
        if (isCrypt)
        {
            if (AesCryptoObj == null)
            {
                // Built with the same arguments as in _Load, so whichever runs first creates the
                // object the other one reuses.
                AesCryptoObj = new CpAesCrypto(NpLocalDbController.createKey(), NpAddrController.AES_IV, 1000, 128);
            }
            buf = AesCryptoObj.EncryptText(saveString);

        }
        else
        {
            // Non Crypt
            buf = Encoding.UTF8.GetBytes(saveString);
        }

        string outputDir = RootPath + "/" + saveDirName;
        if (!System.IO.Directory.Exists(outputDir))
        {
            System.IO.Directory.CreateDirectory(outputDir);
        }

        bool isSucceeded = false;
        try
        {
            System.IO.File.WriteAllBytes(outputDir + "/" + saveFileName, buf);
            isSucceeded = true;
        }
        catch
        {
            isSucceeded = false;
        }

        return isSucceeded;
    }

	/// <summary>
	/// Returns string.Empty when the folder or file is missing, the read throws, or the file has
	/// zero bytes. Plain files are decoded as UTF-8, and encrypted files are decrypted with the
	/// shared AesCryptoObj.
	/// </summary>
	private static string _Load(string loadDirName, string loadFileName, bool isCrypt = false)
    {
        if (isCrypt &&
            AesCryptoObj == null)
        {
            AesCryptoObj = new CpAesCrypto(NpLocalDbController.createKey(), NpAddrController.AES_IV, 1000, 128);
        }
        byte[] loadBuffer = new byte[0];
        string outputDir = RootPath + "/" + loadDirName;
        if (System.IO.Directory.Exists(outputDir) &&
            System.IO.File.Exists(outputDir + "/" + loadFileName))
        {
            try
            {
                loadBuffer = System.IO.File.ReadAllBytes(outputDir + "/" + loadFileName);
            }
            catch
            {
                //ファイルロードの場合は、エラーの場合再度Loadにて処理される
                return string.Empty;
            }


            if (loadBuffer != null && loadBuffer.Length > 0)
            {
                if (isCrypt)
                {
                    string loadStr;
                    bool isDelete = false;

                    try
                    {
                        loadStr = AesCryptoObj.DecryptText(loadBuffer);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("TeldevoPrefs _Load[" + loadFileName + "] crypt: " + e.GetType().FullName + ":" + e.Message);
                        loadStr = string.Empty;
                        isDelete = true;
                    }

                    // A file that fails to decrypt is deleted, so later loads see it as missing
                    // rather than failing again. Its data is lost, and the next encrypted save
                    // recreates the file.
                    if (isDelete)
                    {
                        _DeleteFile(loadFileName, loadDirName);
                    }

                    return loadStr;
                }
                else
                {
                    return Encoding.UTF8.GetString(loadBuffer);
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// A missing file is ignored, and a failed delete is logged instead of thrown, so callers carry
    /// on either way.
    /// </summary>
    static void _DeleteFile(string fileName,string dirName)
    {
        string outputDir = RootPath + "/" + dirName;
        if (System.IO.Directory.Exists(outputDir) &&
            System.IO.File.Exists(outputDir + "/" + fileName))
        {
            try
            {
                System.IO.File.Delete(outputDir + "/" + fileName);
            }
            catch (Exception e)
            {
                Debug.LogError("TeldevoPrefs _DeleteFile[" + fileName + "]:" + e.GetType().FullName + ":" + e.Message);
            }
        }

    }


	/// <summary>
	/// Converts each element of any enumerable into a List&lt;object&gt;. Struct elements become
	/// tagged dictionaries, nested arrays are converted recursively, and anything else is kept
	/// unchanged. For example, int[]{1,2} becomes a list holding 1 and 2, since int is primitive.
	/// </summary>
	static List<object> structArrayToDictObj(object data){
		List<object> list = new List<object>();
		System.Collections.IEnumerable structArray = data as System.Collections.IEnumerable;
		if (structArray != null) {
			foreach (var item in structArray) {
				if (IsStruct (item.GetType ())) {
					list.Add (structToDictionary (item, item.GetType()));
				} else if (item.GetType().IsArray){
					list.Add (structArrayToDictObj (item));
				}else {
					list.Add (item);
				}
			}
		}
		return list;
	}
	/// <summary>
	/// Collects only public fields, because GetMembers returns only public members; properties are
	/// skipped. The "object_type" entry stores the Type itself, and jsonToDict and jsonToArrayObj
	/// later read it back as a string and pass it to Type.GetType.
	/// </summary>
	static Dictionary<string, object>structToDictionary(object data,Type t){
		Dictionary<string, object>hash = new Dictionary<string, object> ();
		MemberInfo[] members = t.GetMembers ();
		foreach (MemberInfo member in members) {
			if (member.MemberType == MemberTypes.Field) {
				FieldInfo field = t.GetField (member.Name);
				object val = field.GetValue (data);
				hash.Add (member.Name, val);
			}

		}
		hash.Add("object_type", t);
		return hash;
	}
	/// <summary>
	/// Rebuilds a map from the top-level JSON keys. Numbers are read with GetInt, strings and bools
	/// are read as such, tagged objects become instances of their type, untagged objects become
	/// Dictionary&lt;object,object&gt;, and arrays become object[]. A JSON null matches no branch,
	/// so that key is left out of the map. For a duplicate key, the first value is kept and later
	/// ones are logged.
	/// </summary>
	static Dictionary<string, object> jsonToDict(JSONObject obj){
		if (obj == null) {
			Debug.Log ("json object is null!");
			return null;
		}
		List<string> keys = obj.keys;

		if (keys == null) {
			Debug.Log ("json object has no keys!");
			return null;
		}

		Dictionary<string, object> retDict = new Dictionary<string, object>();
		for (int i = 0; i < keys.Count; i++) {
            if (retDict.ContainsKey(keys[i]))
            {
                UnityEngine.Debug.LogError("TeldevoPrefs jsonToDict dupkey=" + keys[i]);
            }
			else if (obj [keys [i]].type == JSONObject.Type.NUMBER) { //数値のとき
				retDict.Add (keys [i], obj.GetInt (keys [i]));
			} else if (obj [keys [i]].type == JSONObject.Type.STRING) {//文字列のとき
				retDict.Add (keys [i], obj.GetString (keys [i]));
			} else if (obj [keys [i]].type == JSONObject.Type.BOOL) {//bool型のとき
				retDict.Add (keys [i], bool.Parse(obj.GetString (keys [i])));
			} else if (obj [keys [i]].type == JSONObject.Type.OBJECT) {//オブジェクトのとき
				JSONObject temp = obj.GetJSONObject (keys [i]);
				string objType = temp.GetString ("object_type");
				if (string.IsNullOrEmpty (objType)) {
					retDict.Add (keys [i], toDict (temp));
				} else {
					// The instance is created with default field values and then filled by
					// GetStructObj. It is passed by ref as a boxed object, so the field writes
					// land on the box that is stored.
					Type t = Type.GetType (objType);
					object objTemp = Activator.CreateInstance (t);
					GetStructObj (ref objTemp, t, temp);
					retDict.Add (keys [i], objTemp);
				}
			} else if (obj [keys [i]].type == JSONObject.Type.ARRAY) {
				retDict.Add (keys [i], jsonToArrayObj (obj [keys [i]]));
			}
		}
		return retDict;
	}
	/// <summary>
	/// Every value is read with GetString whatever its JSON type, so this map never holds rebuilt
	/// numbers or nested structs. A JSON object with no keys gives an empty map.
	/// </summary>
	static object toDict(JSONObject json){
		Dictionary<object,object> items = new Dictionary<object, object> ();
		List<string> keys = json.keys;
		if (keys == null) {
			return items;
		}
		for (int i = 0; i < keys.Count;i++)  {
			items.Add(keys [i], json.GetString (keys[i]));
		}
		return items;
	}

	/// <summary>
	/// Converts any JSON node recursively. An empty array becomes null, not an empty array. A
	/// number is tried as int, then as float, then kept as text, so "3" becomes int 3 and "2.5"
	/// becomes 2.5f. A JSON null, or a bool that does not parse, gives null.
	/// </summary>
	static object jsonToArrayObj(JSONObject json){
		if (json == null) {
			return null;
		}
		if (json.type == JSONObject.Type.ARRAY) {
			if (json.Count <= 0) {
				return null;
			}
			object[] array = new object[json.Count];
			for (int i = 0; i < json.Count; i++) {
				array [i] = jsonToArrayObj (json [i]);
			}
			return array;
		} else if (json.type == JSONObject.Type.OBJECT) {
			string objType = json.GetString ("object_type");
			object ret = null;
			if (string.IsNullOrEmpty (objType)) {
				Debug.Log ("load type is empty");
				ret = toDict (json);
			}else {
				Type t = Type.GetType (objType);
				ret = Activator.CreateInstance (t);
				GetStructObj (ref ret, t, json);
			}
			return ret;
		}else if (json.type == JSONObject.Type.NUMBER) {
			int i;
			if (int.TryParse (json.ToString (), out i)) {
				return i;
			}
			float f;
			if (float.TryParse (json.ToString (), out f)) {
				return f;
			}

			string s1 = json.ToString();
			return s1;
			
		}else if(json.type == JSONObject.Type.STRING) {
			string s2 = json.str;
			return s2;
		}else if(json.type == JSONObject.Type.BOOL) {
			bool b;
			if (bool.TryParse (json.ToString (), out b)) {
				return b;
			}
		}
		return null;
	}

	/// <summary>
	/// Fills only public fields of type int, float, bool or string, or arrays of those element
	/// types. Fields of any other type, or fields missing from the JSON or set to null there, keep
	/// the defaults from Activator.CreateInstance.
	/// </summary>
	static void GetStructObj(ref object obj, Type t, JSONObject json){
		MemberInfo[] members = t.GetMembers ();
		foreach (MemberInfo member in members) {
			if (member.MemberType == MemberTypes.Field) {
				FieldInfo field = t.GetField (member.Name);
				// The cast to object makes this a plain reference null check, whatever == operator
				// JSONObject may define.
				if((object)json[member.Name] == null || json[member.Name].ToString () == "null"){
					continue;
				}
				if (field.FieldType == typeof(int)) {
					field.SetValue (obj, json.GetInt (member.Name));
				} else if (field.FieldType == typeof(float)) {
					field.SetValue (obj, json.GetFloat (member.Name));
				} else if (field.FieldType == typeof(bool)) {
					field.SetValue (obj, bool.Parse(json.GetString (member.Name)));
				} else if (field.FieldType == typeof(string)) {
					field.SetValue (obj, json.GetString (member.Name));
				} else if (field.FieldType.IsArray){//配列のとき
					Type elementType = field.FieldType.GetElementType ();
					if (elementType == typeof(int)) {
						// Whether an array is null or empty is judged from its length and first element,
						// and such arrays become empty arrays.
						if (json [member.Name].Count == 0 || json [member.Name][0].ToString () == "null") {
							field.SetValue (obj, new int[]{});
						} else {
							field.SetValue (obj, json.GetIntArray (member.Name));
						}
					} else if (elementType == typeof(float)) {
						if (json [member.Name].Count == 0 || json [member.Name][0].ToString () == "null") {
							field.SetValue (obj, new float[]{});
						} else {
							// Each element is parsed from its text, so [1.5, 2] becomes {1.5f,
							// 2f}.
							float[] f = new float[json [member.Name].Count];
							for (int i = 0; i < json [member.Name].Count;i++) {
								f[i] = float.Parse (json [member.Name] [i].ToString ());
							}
							field.SetValue (obj, f);
						}
					} else if (elementType == typeof(bool)) {
						if (json [member.Name].Count == 0 || json [member.Name][0].ToString () == "null") {
							field.SetValue (obj, new bool[]{});
						} else {
							bool[] b = new bool[json [member.Name].Count];
							for(int i = 0; i < json[member.Name].Count;i++){
								b[i] = bool.Parse (json [member.Name] [i].ToString ());
							}
							field.SetValue (obj, b);
						}
					} else if(elementType == typeof(string)) {
						// Unlike the other array types, string arrays get no empty or null check,
						// so GetStringArray decides how those cases come back.
						field.SetValue(obj,json.GetStringArray(member.Name));
					}

				}

			}

		}
	}
	/// <summary>
	/// Returns true for value types that are not primitive, not enums and not decimal. For example,
	/// int, bool and any enum give false, while a struct gives true, so bePrimitive and
	/// structArrayToDictObj break it into its public fields.
	/// </summary>
	public static bool IsStruct (this Type type){
		return type.IsValueType && !type.IsPrimitive && !type.IsEnum && type != typeof (Decimal);
	}
}
