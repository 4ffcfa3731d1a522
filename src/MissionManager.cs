/*
 * Keeps the mission state received as JSON in a lazily created scene object and exposes it through
 * static accessors. Setup clears the indexes and builds the Daily, Limit and Normal tabs with a
 * callback that files each mission four ways: by event type and id, by category, by navigation
 * destination and by world popup type. It then resolves the clear, new and global-announcement
 * notification entries against that index, so it must run before any lookup or notice call.
 * PopupMissionNotice and ShowMissionTargetPosition turn the stored lists into modals on the world
 * map, and a daily prefs stamp decides whether the mission popup opens again that day. The key
 * classes at the end build composite dictionary keys either from a Mission's fields or from raw
 * ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////
// ミッション通知モデル
/////////////////////////////////////////////////////////////////////////////
public class MissionManager : Singleton<MissionManager> {
    // インスタンス
    static MissionManager _Instance = null;
    /// <summary>
    /// On first access a new GameObject is made and given a MissionManager component. The static
    /// properties below that wrap instance fields all read through this, so any read before Setup
    /// yields empty collections or defaults rather than null.
    /// </summary>
    static MissionManager Instance {
        get {
            if (_Instance == null) { // シングルトン
                GameObject go = new GameObject("SINGLETON::MissionManager");
                _Instance = go.AddComponent<MissionManager>();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// ミッション辞書
    /// Key: {イベント種別, ミッションID}
    /// </summary>
    Dictionary<MissionKey, Mission> _MissionDic = new Dictionary<MissionKey, Mission>();
    public static Dictionary<MissionKey, Mission> MissionDic {
        get { return Instance._MissionDic; }
    }

    /// <summary>
    /// ミッションリスト辞書（カテゴリ別）
    /// Key: {イベント種別, カテゴリID}
    /// </summary>
    Dictionary<MissionCategoryKey, List<Mission>> _MissionDicByCategory = new Dictionary<MissionCategoryKey, List<Mission>>();
    public static Dictionary<MissionCategoryKey, List<Mission>> MissionDicByCategory {
        get { return Instance._MissionDicByCategory; }
    }

    /// <summary>
    /// ミッションリスト辞書（ミッションナビ遷移種別ID別）
    /// Key: {イベント種別, 遷移種別ID}
    /// </summary>
    Dictionary<MissionDestinationKey, List<Mission>> _MissionDicByDestination = new Dictionary<MissionDestinationKey, List<Mission>>();
    public static Dictionary<MissionDestinationKey, List<Mission>> MissionDicByDestination {
        get { return Instance._MissionDicByDestination; }
    }

    /// <summary>
    /// ミッションリスト辞書（ワールドのポップアップ遷移種別ID別）
    /// Key: ポップアップ遷移種別
    /// </summary>
    Dictionary<MissionWorldPopupType, List<Mission>> _MissionDicByWorldPopupType = new Dictionary<MissionWorldPopupType, List<Mission>>();
    public static Dictionary<MissionWorldPopupType, List<Mission>> MissionDicByWorldPopupType {
        get { return Instance._MissionDicByWorldPopupType; }
    }

    /// <summary>
    /// Filled only by Setup, with one MissionTab for each of Daily, Limit and Normal. NewCount,
    /// ClearCount and PriorityTabType all read their tab counts from here.
    /// </summary>
    Dictionary<MissionTabType, MissionTab> _MissionTabDic = new Dictionary<MissionTabType, MissionTab>();
    public static Dictionary<MissionTabType, MissionTab> MissionTabDic {
        get { return Instance._MissionTabDic; }
    }
    /// <summary>
    /// Makes three passes in the dictionary's enumeration order. It returns the first tab with
    /// NewCount above 0, else the first with ClearCount above 0, else the first with any missions.
    /// Before Setup, or when every tab is empty, it returns Daily.
    /// </summary>
    public static MissionTabType PriorityTabType {
        get {
            // クリアタイプを持っているタグを優先的に返す
            foreach(KeyValuePair<MissionTabType, MissionTab> pair in MissionTabDic) {
                if(pair.Value.NewCount > 0)
                    return pair.Key;
            }
            foreach(KeyValuePair<MissionTabType, MissionTab> pair in MissionTabDic) {
                if(pair.Value.ClearCount > 0)
                    return pair.Key;
            }

            // ミッションを持っているタブを優先的に返す
            foreach(KeyValuePair<MissionTabType, MissionTab> pair in MissionTabDic) {
                if(pair.Value.Count > 0)
                    return pair.Key;
            }

            // 初期タブ
            return MissionTabType.Daily;
        }
    }

    /// <summary>
    /// ミッション一覧からワールド上で強制表示するミッションリスト（新規達成通知）
    /// </summary>
    List<Mission> _ForceNewMissionList = new List<Mission>();
    public static List<Mission> ForceNewMissionList { get { return Instance._ForceNewMissionList; } }

    /// <summary>
    /// ミッション一覧からワールド上で強制表示するミッションリスト（達成完了通知）
    /// </summary>
    List<Mission> _ForceClearMissionList = new List<Mission>();
    public static List<Mission> ForceClearMissionList { get { return Instance._ForceClearMissionList; } }

    /// <summary>
    /// ミッション達成通知数
    /// </summary>
    /// <returns>ミッション達成通知数</returns>
    public static int NotificationCount {
        // Adds the two force lists together: two clear notices plus one new notice gives 3, which
        // makes HasNotification true.
        get { return ForceClearMissionList.Count + ForceNewMissionList.Count; }
    }

    /// <summary>
    /// ミッション達成通知がされているか
    /// </summary>
    /// <returns> true:ミッション達成通知がされている</returns>
    /// <returns> false:ミッション達成通知がされていない</returns>
    public static bool HasNotification {
        get { return NotificationCount > 0; }
    }

    /// <summary>
    /// ミッション一覧からワールド上で達成完了お知らせ表示するミッションリスト（達成完了バナー通知）
    /// </summary>
    List<Mission> _NewNoticeFinishList = new List<Mission>();
    /// <summary>
    /// Setup neither clears nor fills this list, the next one or ReadMissionList, so they keep
    /// whatever is put in them across reloads.
    /// </summary>
    public static List<Mission> NewNoticeFinishList { get { return Instance._NewNoticeFinishList; } }

    /// <summary>
    /// ミッション一覧からワールド上で達成完了お知らせ表示するミッションリスト（挑戦出来ますバナー通知）
    /// </summary>
    List<Mission> _ClearNoticeFinishList = new List<Mission>();
    public static List<Mission> ClearNoticeFinishList { get { return Instance._ClearNoticeFinishList; } }

    List<Mission> _ReadMissionList = new List<Mission>(); //MissionListで開いたミッションのリスト
    public static List<Mission> ReadMissionList { get { return Instance._ReadMissionList; } } 

    /// <summary>
    /// Setup queues announcements here and flushes them to UIManager at its end through
    /// AddGlobalAnnounce, which empties the list.
    /// </summary>
    List<UIGlobalAnnouncement> _GlobalAnnounceList = new List<UIGlobalAnnouncement>();
    public static List<UIGlobalAnnouncement> GlobalAnnounceList { get { return Instance._GlobalAnnounceList; } }

    /// <summary>
    /// Setup sets this to the last registered mission whose IsMyMonsterMission is true, or leaves
    /// it null when there is none.
    /// </summary>
    Mission _MyMonsterMission = null;
    /// <summary>
    /// モンスター育成ミッション
    /// </summary>
    public static Mission MyMonsterMission {
        get { return Instance._MyMonsterMission; }
        private set{ Instance._MyMonsterMission = value; }
    }

    /// <summary>
    /// Replaced as a whole by SetupReceiveReward and stays null until that has run.
    /// </summary>
    MissionReceiveReward _ReceiveReward = null;
    public static MissionReceiveReward ReceiveReward {
        get { return Instance._ReceiveReward; }
        private set{ Instance._ReceiveReward = value; }
    }

    /// <summary>
    /// Written from outside through the public setter; HasArenaMissionReward only compares it with
    /// zero.
    /// </summary>
    int _ArenaMissionRewardCount = 0;

    public static int ArenaMissionRewardCount {
        get { return Instance._ArenaMissionRewardCount; }
        set { Instance._ArenaMissionRewardCount = value; }
    }

    /// <summary>
    /// アリーナミッション報酬状態
    /// </summary>
    /// <returns>true:未受取報酬があるアリーナランクミッション報酬数</returns>
    /// <returns>false:  未受取報酬がないアリーナランクミッション報酬数</returns>
    public static bool HasArenaMissionReward {
        get { return ArenaMissionRewardCount > 0; }
    }

    List<MissionRewardSelectData> _RewardSelectList = new List<MissionRewardSelectData>();

    /// <summary>
    /// 選択可能報酬リスト
    /// </summary>
    public static List<MissionRewardSelectData> RewardSelectList {
        get { return Instance._RewardSelectList; }
    }

    MissionRegistStatus _RegistStatus;

    /// <summary>
    /// モンスター登録進捗状況レベル
    /// </summary>
    public static MissionRegistStatus RegistStatus { get { return Instance._RegistStatus; } set { Instance._RegistStatus = value; } }


    int _ManaWellCount = 0;

    public static int ManaWellCount {
        get { return Instance._ManaWellCount; }
        set { Instance._ManaWellCount = value; }
    }

    /// <summary>
    /// ShowMissionTargetPosition raises this before the camera move and its rebuild step lowers it,
    /// so it stays true while the target hint is open.
    /// </summary>
    bool _IsShowMissionPositionNow = false;

    /// <summary>
    /// ミッションの目的地へのマップ演出中かどうか
    /// </summary>
    /// <returns>true:ミッションの目的地へのマップ演出中</returns>
    /// <returns>false: ミッションの目的地へのマップ演出中ではない</returns>
    public static bool IsShowMissionPositionNow {
        get { return Instance._IsShowMissionPositionNow; }
        private set{ Instance._IsShowMissionPositionNow =  value; }
    }

    MapEventCheckMissions _MissionMapEvent = null;

    /// <summary>
    /// 指定ミッション表示用
    /// </summary>
    public static MapEventCheckMissions MissionMapEvent {
        get { return Instance._MissionMapEvent;}
        set { Instance._MissionMapEvent = value; }
    }

    /// <summary>
    /// ミッション数
    /// </summary>
    /// <returns>ミッション数</returns>
    public static int NewCount {
        // Sums NewCount over all tabs; before Setup the dictionary is empty and the result is 0.
        get {
            int count = 0;
            foreach (KeyValuePair<MissionTabType, MissionTab> pair in MissionTabDic) {
                count += pair.Value.NewCount;
            }

            return count;
        }
    }

    /// <summary>
    /// 達成ミッション数
    /// </summary>
    /// <returns>達成ミッション数</returns>
    public static int ClearCount {
        // Sums ClearCount over all tabs in the same way as NewCount.
        get {
            int count = 0;
            foreach (KeyValuePair<MissionTabType, MissionTab> pair in MissionTabDic) {
                count += pair.Value.ClearCount;
            }

            return count;
        }
    }

    /// <summary>
    /// Set from dailyForceFlg in the Setup JSON; any value above 0 turns it on.
    /// </summary>
    bool _IsDailyForce = false;

    /// <summary>
    /// デイリーミッション強制チェック
    /// </summary>
    /// <returns>true:デイリーミッションのタブを強制的に表示する</returns>
    /// <returns>false: デイリーミッションのタブを強制的に表示しない</returns>
    public static bool IsDailyForce {
        get { return Instance._IsDailyForce; }
        private set { Instance._IsDailyForce = value; }
    }

    /// <summary>
    /// デイリーミッション強制表示済みチェック
    /// 「i」を押した時にデイリーミッションのタグを強制的に表示するかどうかチェックするフラグを
    /// 「i」を押した時にデフォルト表示タグが【通常のミッション】でタグ表示できるようにするフラグ
    /// </summary>
    public static bool IsTodayDisplay {
        // Without the force flag this always reports true, so the daily popup never opens. With
        // the flag set, it is true only when the stored stamp equals today's yyyyMMdd number.
        get {
            if (!IsDailyForce) {
                // デイリーミッションがオープン予定の場合は、強制チェックフラグから無条件で表示する
                return true;
            }

            // 最終表示区分を取得し、チェック時の区分と合わせる
            return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.MISSION_LIST_LAST_DISPLAY) == TodayFormat;
        }
        // Only true is stored, as today's stamp, and the prefs are saved at once. Assigning false
        // does nothing, so the value becomes false again only when the local date changes.
        set {
            if (value) {
                TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.MISSION_LIST_LAST_DISPLAY, TodayFormat);
                TeldevoPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Formats the local date as yyyyMMdd and parses it into an eight-digit int. If parsing fails
    /// the result stays 0.
    /// </summary>
    static int TodayFormat {
        get {
            int result = 0;
            int.TryParse(UIUtil.LocalNowDateTime.ToString("yyyyMMdd"), out result);
            return result;
        }
    }
    /// <summary>
    /// ミッションの初期化
    /// </summary>
    public static void Setup(JSONObject json) {
        // A null or empty payload returns before anything is cleared, so the previous mission
        // state stays in place.
        if(json == null || json.IsEmpty)
            return;

        // All indexes are cleared before the tabs are rebuilt, so missions the server no longer
        // sends disappear. The force lists are cleared further down, just before each is refilled.
        MissionTabDic.Clear ();
        MissionDic.Clear();
        MissionDicByCategory.Clear();
        MissionDicByDestination.Clear();
        MissionDicByWorldPopupType.Clear();
        MyMonsterMission = null;

        // Files one mission into every index. Null missions are ignored.
        Action<Mission> setMissionDic = delegate (Mission mission) {
            if(mission == null)
                return;

            MissionKey mk = MissionKey.GetKey(mission);
            // Indexer assignment means a second mission with the same event type and id replaces
            // the first here, while the list indexes below keep both.
            MissionDic[mk] = mission;

            MissionCategoryKey ck = MissionCategoryKey.GetKey(mission);
            if(MissionDicByCategory.ContainsKey(ck)) {
                MissionDicByCategory[ck].Add(mission);
            } else {
                MissionDicByCategory[ck] = new List<Mission>{ mission };
            }

            MissionDestinationKey dk = MissionDestinationKey.GetKey(mission);
            if(MissionDicByDestination.ContainsKey(dk)) {
                MissionDicByDestination[dk].Add(mission);
            } else {
                MissionDicByDestination[dk] = new List<Mission>{ mission };
            }

            // WorldPopupType is used as the key on its own, without the event type, so missions
            // from different events share one list.
            if (MissionDicByWorldPopupType.ContainsKey(mission.WorldPopupType)) {
                MissionDicByWorldPopupType[mission.WorldPopupType].Add(mission);
            } else {
                MissionDicByWorldPopupType[mission.WorldPopupType] = new List<Mission>{ mission };
            }

            // モンスター育成ミッション
            if (mission.IsMyMonsterMission) {
                MyMonsterMission = mission;
            }
        };

        // setMissionDic is handed to each tab constructor and is the only code here that fills the
        // indexes. The notification lookups below depend on these three lines running first.
        MissionTabDic[MissionTabType.Daily] = new MissionTab(json.GetJSONObject("daily"), MissionTabType.Daily, setMissionDic);
        MissionTabDic[MissionTabType.Limit] = new MissionTab(json.GetJSONObject("limit"), MissionTabType.Limit, setMissionDic);
        MissionTabDic[MissionTabType.Normal] = new MissionTab(json.GetJSONObject("normal"), MissionTabType.Normal, setMissionDic);

        JSONObject bannerObj = json.GetJSONObject("bannerImg");
        // Each tab's banner URL falls back to an empty string when its own field is missing. When
        // bannerImg is absent or empty, the URLs are left untouched.
        if(bannerObj != null && !bannerObj.IsEmpty) {
            MissionTabDic[MissionTabType.Daily].BannerUrl = bannerObj.GetString("daily", string.Empty);
            MissionTabDic[MissionTabType.Limit].BannerUrl = bannerObj.GetString("limit", string.Empty);
            MissionTabDic[MissionTabType.Normal].BannerUrl = bannerObj.GetString("normal", string.Empty);
        }

        ForceClearMissionList.Clear();
        JSONObject missionNotification = json.GetJSONObject("missionNotification");
        if (missionNotification != null && !missionNotification.IsEmpty) {
            // Each entry names a mission by eventType and missionId, both defaulting to 0. Entries
            // that do not resolve to a registered, non-null mission are skipped without error.
            foreach(JSONObject notification in missionNotification.list) {
                EventData.EVENT_TYPE eventType = (EventData.EVENT_TYPE)notification.GetInt("eventType", 0);
                int missionId = notification.GetInt("missionId", 0);

                MissionKey mk = MissionKey.GetKey(eventType, missionId);
                if(!MissionDic.ContainsKey(mk))
                    continue;

                Mission mission = MissionDic[mk];
                if(mission == null)
                    continue;

                ForceClearMissionList.Add(mission);
            }
        }

        // Filled the same way as the clear list. PopupMissionNotice shows these only when the
        // clear list is empty.
        ForceNewMissionList.Clear();
        JSONObject newNotification = json.GetJSONObject("newNotification");
        if(newNotification != null && !newNotification.IsEmpty) {
            foreach(JSONObject notification in newNotification.list) {
                EventData.EVENT_TYPE eventType = (EventData.EVENT_TYPE)notification.GetInt("eventType", 0);
                int missionId = notification.GetInt("missionId", 0);

                MissionKey mk = MissionKey.GetKey(eventType, missionId);
                if(!MissionDic.ContainsKey(mk))
                    continue;

                Mission mission = MissionDic[mk];
                if(mission == null)
                    continue;

                ForceNewMissionList.Add(mission);
            }
        }

        IsDailyForce = (json.GetInt("dailyForceFlg", 0) > 0);

        JSONObject globalAnnounce = json.GetJSONObject("globalAnnounce");
        if(globalAnnounce != null && !globalAnnounce.IsEmpty) {
            foreach(JSONObject announce in globalAnnounce.list) {
                EventData.EVENT_TYPE eventType = (EventData.EVENT_TYPE)announce.GetInt("eventType", 0);
                int missionId = announce.GetInt("missionId", 0);

                MissionKey mk = MissionKey.GetKey(eventType, missionId);
                if(!MissionDic.ContainsKey(mk))
                    continue;

                Mission mission = MissionDic[mk];
                if(mission == null)
                    continue;

                // Clear is tested before new, so a mission that is both gets priority -4 and the
                // clear type. A new-only mission gets -3, and any other gets -2 as a
                // recommendation.
                int priority = -2;
                UIGlobalAnnouncement.AnnouncementType type = UIGlobalAnnouncement.AnnouncementType.MISSION_RECOMMEND;
                if(mission.IsClear) {
                    priority = -4;
                    type = UIGlobalAnnouncement.AnnouncementType.MISSION_CLEAR;
                }
                else if(mission.IsNewMission) {
                    priority = -3;
                    type = UIGlobalAnnouncement.AnnouncementType.MISSION_NEW;
                }

                // Duration and remaining-time bounds come from master data. displayScreen defaults
                // to 1 when missing, and the mission's tab type is passed as an int.
                UIGlobalAnnouncement reservedAnnounce = new UIGlobalAnnouncement(priority, mission.Description,
                        masterDataManager.Instance.RESERVED_ANNOUNCE_DURATION,
                        masterDataManager.Instance.RESERVED_ANNOUNCE_REMAINING_START,
                        masterDataManager.Instance.RESERVED_ANNOUNCE_REMAINING_END,
                        type, (uint)announce.GetInt("displayScreen", 1), (int)mission.TabType);
                GlobalAnnounceList.Add(reservedAnnounce);
            }
        }

        // Sends everything queued above to UIManager and empties GlobalAnnounceList.
        AddGlobalAnnounce ();
    }

    public static void SetupReceiveReward(JSONObject json) {
        ReceiveReward = new MissionReceiveReward(json);
    }

    /// <summary>
    /// Returns null for an unknown event type and id pair, including before Setup.
    /// </summary>
    public static Mission GetMissionByMissionID(EventData.EVENT_TYPE eventType, int missionId) {
        MissionKey mk = MissionKey.GetKey(eventType, missionId);
        if (!MissionDic.ContainsKey(mk)) {
            return null;
        }

        return MissionDic[mk];
    }

    /// <summary>
    /// カテゴリIDで該当するミッションを取得する
    /// </summary>
    public static List<Mission> GetMissionByMissionCategoryId(EventData.EVENT_TYPE eventType, int categoryId) {
        // Returns null rather than an empty list when the pair is unknown. A found list is the one
        // held in the index, so adding to or removing from it changes what later lookups see.
        MissionCategoryKey ck = MissionCategoryKey.GetKey(eventType, categoryId);
        if(!MissionDicByCategory.ContainsKey(ck)) {
            return null;
        }

        return MissionDicByCategory[ck];
    }

    /// <summary>
    /// ミッションナビ遷移種別IDで該当するミッションを取得する
    /// </summary>
    public static List<Mission> GetMissionByDestinationType(EventData.EVENT_TYPE eventType, MissionDestinationType destinationType) {
        // Same contract as the category lookup: null on a miss, otherwise the index's own list.
        MissionDestinationKey dk = MissionDestinationKey.GetKey(eventType, destinationType);
        if(!MissionDicByDestination.ContainsKey(dk)) {
            return null;
        }

        return MissionDicByDestination[dk];
    }

    /// <summary>
    /// クエストミッションのデータを取得
    /// </summary>
    public static Mission GetTargetStageMission(int stageId)
    {
        // Returns the first mission in enumeration order whose world animation is Quest and whose
        // animation value equals stageId. Returns null if none matches.
        foreach (KeyValuePair<MissionKey, Mission> pair in MissionDic) {
            Mission mission = pair.Value;
            if (mission == null) {
                continue;
            }

            if (mission.WorldAnimationType != MissionWorldAnimationType.Quest) {
                continue;
            }

            if (mission.WorldAnimationValue != stageId) {
                continue;
            }

            return mission;
        }

        return null;
    }

    public static void AddGlobalAnnounce() {
        if (GlobalAnnounceList.Count == 0) {
            return;
        }

        // Each queued announcement is passed to UIManager in list order before the list is
        // cleared.
        foreach (UIGlobalAnnouncement globalAnnounce in GlobalAnnounceList) {
            UIManager.AddGlobalAnnouncement(globalAnnounce);
        }

        GlobalAnnounceList.Clear();
    }


    /// <summary>
    /// ミッション達成通知のモーダルを表示
    /// </summary>
    public static void PopupMissionNotice() {
        // Clear notifications take precedence. When any exist, only the result modal opens, with
        // default sounds off, and the new-mission notices wait for a later call.
        if (ForceClearMissionList.Count > 0) {
            // ミッション達成ダイアログ
            var arg = new Dictionary<string, object> ();
            arg.Add ("DefaultSounds", false);
            UIManager.ShowModal ("ModalMissionResultAll", arg);
            return;
        }

        // Runs after the new-mission notice closes, or at once when there is none. Clearing
        // ForceNewMissionList here is what stops the same notices from showing again.
        Action<Dictionary<string, object>> noticeCB = delegate(Dictionary<string, object> x) {
            ForceNewMissionList.Clear();

            // ワールド画面の場合だけ pop up キューとして表示する
            if(UIManager.CurrentScreen().GetType() == typeof(ScreenWorldMap)) {
                // With the daily force flag set and no stamp for today, the mission popup opens
                // once and stamps the date. Later calls that day advance the world popup queue
                // straight away instead.
                if(!IsTodayDisplay) {
                    IsTodayDisplay = true;

                    // Both branches dequeue the next world popup only when the queue holds
                    // something.
                    UIManager.ShowModal("PopupMission", null, delegate(Dictionary<string, object> y) {
                        if (PopupQueueManager.Instance.GetQueueCount() > 0) {
                            PopupQueueManager.Instance.DequeWorldPopup();
                        }
                    });
                } else if (PopupQueueManager.Instance.GetQueueCount() > 0) {
                    PopupQueueManager.Instance.DequeWorldPopup();
                }
            }
        };

        if (ForceNewMissionList.Count > 0) {
            var arg = new Dictionary<string, object> ();
            // The list instance itself is passed, and noticeCB clears it after the modal closes.
            arg.Add ("missions", ForceNewMissionList);

            // 新規ミッション通知を表示し、閉じた後にコールバックを実行する
            UIManager.ShowModal ("PopupNewMissionNotice", arg, noticeCB);
        } else {
            noticeCB.Invoke(null);
        }
    }


    /// <summary>
    /// ワールドマップ上のアイコンに、ミッションアイコンを表示する
    /// </summary>
    public static void SetMapObjectIcon() {
        // ワールド画面用
        if(UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap))
            return;

        // Old icons are removed before each mission places its own, so repeated calls do not stack
        // icons. A null world map skips only the clearing.
        WorldMap worldMap = WorldMapDataManager.Instance.GetWorldMap();
        if (worldMap != null) {
            worldMap.ClearAllMissionIconObjects();
        }

        foreach (KeyValuePair<MissionKey, Mission> pair in MissionDic) {
            Mission mission = pair.Value;
            if (mission == null)
                continue;

            mission.SetMapObjectIcon();
        }
    }

    /// <summary>
    /// Highlights a mission target on the world map, then reopens the new-mission notice at
    /// resumeIndex once the hint window is dismissed.
    /// </summary>
    public static void ShowMissionTargetPosition(MapObject mapObject, int missionRank, int resumeIndex, List<Mission> missionList) {
        // ワールド画面用
        if (UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap)) {
            return;
        }

        // Shared final step: it drops the in-progress flag and reopens PopupNewMissionNotice. It
        // runs immediately when the map or object is missing, otherwise after the hint window
        // closes.
        Action rebuild = delegate {
            IsShowMissionPositionNow = false;
            var popupArgs = new Dictionary<string, object>();
            popupArgs.Add("missions", missionList);
            popupArgs.Add("resumeIndex", resumeIndex);
            UIManager.ShowModal("PopupNewMissionNotice", popupArgs);
        };

        // Set after the screen check, so returning early off the world map never raises the flag.
        IsShowMissionPositionNow = true;
        WorldMap worldMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
        if (worldMap == null || mapObject == null) {
            rebuild.Invoke();
            return;
        }

        // beforeRank is read before the icon is replaced. For a blocked object the icon is left
        // unchanged.
        int beforeRank = mapObject.GetMissionIconType();
        if (!mapObject.IsBlocked()) {
            beforeRank = mapObject.GetMissionIconType();
            mapObject.ShowMissionIcon(missionRank);
        }

        GameObject StageArrowObj = UIManager.LoadCommonWidget("StageArrow").gameObject;
        StageArrowObj = NGUITools.AddChildWithoutInstantiate(mapObject.GetGameObject(), StageArrowObj);
        // The arrow is scaled to 0.013 and lifted 0.013 × 50 = 0.65 local units above the map
        // object.
        float scale = 0.013f;
        StageArrowObj.transform.localScale = new Vector3(scale, scale, 1.0f);
        Util.SetLocalY(StageArrowObj.transform, scale * 50);

        worldMap.MoveCameraToObject(mapObject,
                                    worldMap.DefaultZoomToPercent(),
                                    delegate() {
                                        // The hint window opens only after the camera has reached
                                        // the object, with LockMap set to true.
                                        var popupArgs = new Dictionary<string, object>();
                                        popupArgs.Add("UseText", UIManager.LocalizeKey("MISSION_WORLD_TARGET_MESSAGE"));
                                        popupArgs.Add("LockMap", true);
                                        UIManager.ShowCommonWindow("PopupNoEntry", popupArgs,
                                                                   delegate(Dictionary<string, object> x) {
                                                                       if (StageArrowObj != null) {
                                                                           UnityEngine.Object.Destroy(StageArrowObj);
                                                                       }
                                                                       // ターゲット位置への演出が終わったら
                                                                       // 通常のノーティファイのモーダル表示
                                                                       rebuild.Invoke();

                                                                       // A previous rank is restored only when it is
                                                                       // higher: before 3 with target 1 puts 3 back, while
                                                                       // before 1 with target 3 leaves 3 shown.
                                                                       if (beforeRank > missionRank) {
                                                                           mapObject.ShowMissionIcon(beforeRank);
                                                                       }
                                                                   });
                                    });
    }

    /// <summary>
    /// ミッションタブ名を取得する
    /// </summary>
    public static string GetMissionTabName(MissionTabType tabType) {
        // Each name joins a category label with the same suffix key. Tab values not listed fall
        // through to the Normal case.
        switch (tabType) {
            case MissionTabType.Daily:
                return UIManager.LocalizeKey("MISSION_CATEGORY_TAB_TEXT01") +
                       UIManager.LocalizeKey("LIST_PART_MISSION_COMP_TEXT02");

            case MissionTabType.Limit:
                return UIManager.LocalizeKey("MISSION_CATEGORY_TAB_TEXT02") +
                       UIManager.LocalizeKey("LIST_PART_MISSION_COMP_TEXT02");

            case MissionTabType.Normal:
            default:
                return UIManager.LocalizeKey("MISSION_CATEGORY_TAB_TEXT02") +
                       UIManager.LocalizeKey("LIST_PART_MISSION_COMP_TEXT02");
        }
    }
}

/// <summary>
/// MissionRewardSelectDataクラスのキー定義クラス
/// </summary>
public class MissionRewardSelectData : AbstractMultiKey<MissionRewardSelectData, int, int> {
    /// <summary>
    /// The two parts of the key, in order: the reward id first, then the unique id.
    /// </summary>
    public int RewardId { get { return FirstKey; } }
    public int RewardUniqueId { get { return SecondKey; } }
}

/// <summary>
/// ミッション辞書のキー定義クラス
/// </summary>
public class MissionKey : AbstractMultiKey<MissionKey, EventData.EVENT_TYPE, int> {
    public EventData.EVENT_TYPE EventType { get { return FirstKey; } }
    public int MissionId { get { return SecondKey; } }

    /// <summary>
    /// Builds the key from the mission's own event type and id, the same two values the lookup
    /// methods pass to the base GetKey, so registering and looking up agree.
    /// </summary>
    public static MissionKey GetKey(Mission mission) {
        return AbstractMultiKey<MissionKey, EventData.EVENT_TYPE, int>.GetKey(mission.EventType, mission.MissionId);
    }
}

/// <summary>
/// ミッションリスト辞書（カテゴリ別）のキー定義クラス
/// </summary>
public class MissionCategoryKey : AbstractMultiKey<MissionCategoryKey, EventData.EVENT_TYPE, int> {
    public EventData.EVENT_TYPE EventType { get { return FirstKey; } }
    public int MissionCategoryId { get { return SecondKey; } }

    /// <summary>
    /// Pairs the event type with the category id, matching what GetMissionByMissionCategoryId
    /// passes.
    /// </summary>
    public static MissionCategoryKey GetKey(Mission mission) {
        return AbstractMultiKey<MissionCategoryKey, EventData.EVENT_TYPE, int>.GetKey(mission.EventType, mission.MissionCategoryId);
    }
}

/// <summary>
/// ミッションリスト辞書（ランド遷移種別ID別）のキー定義クラス
/// </summary>
public class MissionDestinationKey : AbstractMultiKey<MissionDestinationKey, EventData.EVENT_TYPE, MissionDestinationType> {
    public EventData.EVENT_TYPE EventType { get { return FirstKey; } }
    public MissionDestinationType DestinationType { get { return SecondKey; } }

    /// <summary>
    /// Pairs the event type with the destination type, matching what GetMissionByDestinationType
    /// passes.
    /// </summary>
    public static MissionDestinationKey GetKey(Mission mission) {
        return AbstractMultiKey<MissionDestinationKey, EventData.EVENT_TYPE, MissionDestinationType>.GetKey(mission.EventType, mission.DestinationType);
    }
}
