/*
 * Holds one guild's profile as the client sees it: identity, name and comment, mood and
 * activity-time categories, member count and cap, join-setting bit flags, leader details, chat
 * room id and the current guild event. An instance is built from a server JSON object, from
 * explicit field values, as a copy of another instance, or as an id-plus-room stub, and InitType
 * records which of these filled it. SetPartialInfo can later raise a stub to PARTIAL without
 * lowering a FULL one. GetDiff compares this instance with an edited copy and returns a PARTIAL
 * object whose unchanged fields are blanked with sentinel values. The event-time properties read
 * the current time and raid state from masterDataManager on every access.
 */
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// クラン
/// </summary>
public class GuildData
{
    #region Json keys
    /// <summary>
    /// Field names read by the JSON constructor; the three event keys are looked up inside the
    /// nested object stored under KEY_EVENT_INFO, not at the top level.
    /// </summary>
    public const string KEY_GDID	= "gdId";
	public const string KEY_GDNAME	= "gdName";
	public const string KEY_GDCOMMENT= "gdComm";
	public const string KEY_MOODTYPE= "moodT";
	public const string KEY_TIMETYPE= "timeT";
	public const string KEY_MEMBERCNT= "mCnt";
    public const string KEY_SETTING_BF = "setBf";
	public const string KEY_LEADER_USRID= "leId";
	public const string KEY_LEADER_NAME= "leName";
	public const string KEY_LEADER_LEVEL= "leLv";
	public const string KEY_LEADER_MONSID= "iconId";
    public const string KEY_LEADER_SKIN = "skinId";
    public const string KEY_MONSTER_STAT_BF = "mStatBf";
	public const string KEY_CHAT_ROOM_ID = "roomId";
	public const string KEY_EVENT_INFO = "eInfo";
	public const string KEY_EVENT_TYPE = "eType";
	public const string KEY_EVENT_END = "endTime";
	public const string KEY_EVENT_START = "startTime";
	public const string KEY_USER_INVITE_COMMENT= "usComm";
	public const string KEY_IS_NEW	= "isN";
	public const string KEY_MEMBERMAX	= "mMax";
	public const string KEY_BROKEN	= "isBrk";
    #endregion

    //! ギルド全体のステータス を BitFlag で定義
    public enum GSTATE_BF
    {
        /// <summary>
        /// IsGState tests this bit against whatever state value it is given.
        /// </summary>
        BREAK   = 0x01, // 解散している
    }

    /// <summary>
    /// INVALID comes from the parameterless constructor or rejected JSON, FULL from the JSON or
    /// field-value constructors, ROOMID_ONLY from the (guildId, roomId) constructor, and PARTIAL
    /// from SetPartialInfo or GetDiff.
    /// </summary>
    public enum INIT_TYPE
    {
        INVALID = 0,
        PARTIAL,
        FULL,
        ROOMID_ONLY,
    }

    //! 特徴
    public enum MOOD_TYPE
	{
		/// <summary>
		/// NONE (0) is both the value used when the JSON key is missing and the value GetDiff
		/// writes when the mood did not change.
		/// </summary>
		NONE = 0,
		BEGINNER,
		MIDDLE,
		GATI,
	}

    //! 活動時間
    public enum TIME_TYPE
	{
		/// <summary>
		/// NONE (0) is both the JSON default and the value GetDiff writes when the activity time
		/// did not change.
		/// </summary>
		NONE = 0,
		MORNING,
		NOON,
		NIGHT,
		LATENIGHT,
		ALLDAY,
	}

    //! setting ビットフラグ
    private enum SETTING_BF
    {
        /// <summary>
        /// Bit inside SettingBf; the field-value constructor and MakeSettingBf set it from a bool,
        /// and IsAutoAccept reads it back.
        /// </summary>
        AUTO_ACCEPT = 0x01,
    }

    private int m_guildStateBf;

    public int GuildId { get; private set; } // ギルドID
	public string GuildName { get; private set; } // ギルド名
	public string GuildComment { get; private set; } // ギルドコメント
	public MOOD_TYPE MoodType { get; private set; } // ギルドの特徴
	public TIME_TYPE TimeType { get; private set; } // 活動時間
	public int MemberCnt { get; private set; } // メンバーの数
    public int MemberMax { get; private set; } // メンバーの最大数
    public int SettingBf { get; private set; }  // 加入設定
    public int LeaderUserId { get; private set; } // ギルドリーダーのユーザーID
	public int LeaderLevel { get; private set; } // ギルドリーダーのランク
	public string LeaderName { get; private set; } // ギルドリーダーの名前
    public LeaderMonsterData LeaderMonster { get; private set; }

    public string RoomId { get; private set; } // チャットルームのID
    public EventData.EVENT_TYPE CurrentEventType { get; private set; } // ギルド的に現在発生している選べないイベント、"0"ならナシ
	public int CurrentEventEndTime { get; private set; } // 現在のギルドイベントの終了時間
	public int CurrentEventStartTime { get; private set; } // 現在のギルドイベントの開始時間
    public bool IsAutoAccept { get { return isEnableSettingBf(SETTING_BF.AUTO_ACCEPT); } } // 自動承認設定

    /// <summary>
    /// Starts from the event end time minus the current time, so it goes negative once the end has
    /// passed. For a GUILD_RAID event with an open raid in master data, the raid boss's remaining
    /// active time replaces it when larger. Example: end 1000, now 900 gives 100; an open raid with
    /// 250 left makes it 250.
    /// </summary>
    public double RemainingEventTime
    {
        get
        {
            var result = CurrentEventEndTime - masterDataManager.Instance.NowTime;

            if (CurrentEventType == EventData.EVENT_TYPE.GUILD_RAID
                && masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
            {
                var guildEventInfo = masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID];
                var guildEventInfoRaid = guildEventInfo.GetTopInfo<GuildEventInfo_Raid>();
                if (guildEventInfoRaid != null && guildEventInfoRaid.OpenRaid != null)
                {
                    var raidBossRemainingActiveTime = guildEventInfoRaid.OpenRaid.RemainingActiveTime;
                    if (raidBossRemainingActiveTime > result)
                    {
                        result = raidBossRemainingActiveTime;
                    }
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Elapsed time since the event start, clamped to 0 when the start lies in the future. It is
    /// converted with UIUtil as if it were a Unix timestamp, so the time-of-day part reads as a
    /// duration. From 3600 onward the hour field is added: 125 uses the "mm:ss.ff" form, while 3725
    /// uses the "hh:mm:ss.ff" form.
    /// </summary>
    public string CurrentEventTimeFormatted
    {
        get
        {
            var currentTime = masterDataManager.Instance.NowTime;
            var val = currentTime - CurrentEventStartTime;
            if(val <= 0)
            {
                val = 0;
            }
            var resultTime = UIUtil.ConvertUnixTimeToUtcDateTime(val);
            if( val >= 3600 )
            {
                return resultTime.ToString("hh:mm:ss.ff");
            }
            return resultTime.ToString("mm:ss.ff");
        }
    }
    
    public string InviteComment { get; private set; } // 招待コメント
	public bool IsNew { get; private set; } // 新規で審査によってGスケから表示がされたか？
    public INIT_TYPE InitType { get; private set; } // 初期化タイプ

    /// <summary>
    /// GSTATE を調べる
    /// </summary>
    /// <param name="_gStateBf"></param>
    /// <param name="_gbf"></param>
    /// <returns></returns>
    public static bool IsGState(int _gStateBf, GSTATE_BF _gbf)
    {
        return ((_gStateBf & (int)_gbf) != 0) ? true : false; // ボトルネックじゃないので惜しまずboolで返す
    }

    /// <summary>
    /// Leaves every field at its default and marks the instance INVALID.
    /// </summary>
    public GuildData() { InitType = INIT_TYPE.INVALID; }

    /// <summary>
    /// Jsonで初期化
    /// </summary>
    /// <param name="json"></param>
    public GuildData(JSONObject json)
    {
        // JSON without the id key, or null JSON, only logs an error and leaves the instance
        // INVALID with default fields. Other missing keys fall back to 0 or an empty string.
        if (json != null && json.HasField(KEY_GDID))
        {
            GuildId = json.GetInt(KEY_GDID, 0);
            GuildName = json.GetString(KEY_GDNAME, string.Empty);
            GuildComment = json.GetString(KEY_GDCOMMENT, string.Empty);
            MoodType = (MOOD_TYPE)json.GetInt(KEY_MOODTYPE, 0);
            TimeType = (TIME_TYPE)json.GetInt(KEY_TIMETYPE, 0);
            MemberCnt = json.GetInt(KEY_MEMBERCNT, 0);
            MemberMax = json.GetInt(KEY_MEMBERMAX, 0);
            SettingBf = json.GetInt(KEY_SETTING_BF, 0);
            LeaderUserId = json.GetInt(KEY_LEADER_USRID, 0);
            LeaderLevel = json.GetInt(KEY_LEADER_LEVEL, 0);
            LeaderName = json.GetString(KEY_LEADER_NAME, string.Empty);
            // The leader monster is assembled from three separate top-level fields: the icon id,
            // the skin and the state bits.
            LeaderMonster = new LeaderMonsterData(json.GetInt(KEY_LEADER_MONSID, 0), json.GetInt(KEY_LEADER_SKIN, 0), json.GetInt(KEY_MONSTER_STAT_BF, 0));
            RoomId = json.GetString(KEY_CHAT_ROOM_ID, string.Empty);
            InviteComment = json.GetString(KEY_USER_INVITE_COMMENT, string.Empty);
            // Any positive value counts as new.
            IsNew = (json.GetInt(KEY_IS_NEW, 0) > 0);

            JSONObject eventInfoJson = json.GetJSONObject(KEY_EVENT_INFO);
            // The event fields are set only when the nested object exists and is not JSON null;
            // otherwise they stay 0, which means no event.
            if (eventInfoJson != null && !eventInfoJson.IsNull)
            {
                CurrentEventType = (EventData.EVENT_TYPE)eventInfoJson.GetInt(KEY_EVENT_TYPE, 0);
                CurrentEventEndTime = eventInfoJson.GetInt(KEY_EVENT_END, 0);
                CurrentEventStartTime = eventInfoJson.GetInt(KEY_EVENT_START, 0);
            }

            // A missing or zero cap is replaced by GuildManager's initial maximum, so MemberMax is
            // never left at 0 from absent data.
            if (MemberMax <= 0)
            {
                MemberMax = Singleton<GuildManager>.Instance.GetInitialMemberMaxCnt();
            }
            InitType = INIT_TYPE.FULL;
        }
        else
        {
            UnityEngine.Debug.LogError("GuildData constra invalid json");
            InitType = INIT_TYPE.INVALID;
        }
    }

    /// <summary>
    /// Builds a FULL instance from explicit values. The auto-accept bool is packed into SettingBf
    /// with the same encoding as MakeSettingBf; RoomId, InviteComment and the event fields stay at
    /// their defaults.
    /// </summary>
    public GuildData(int guildId, LeaderMonsterData leaderMonster, int leaderUserId, string leaderName,
            int leaderLevel, string guildName, string guildComment, MOOD_TYPE moodType, TIME_TYPE timeType, bool isAutoAccept, int memberCnt, int memberMax)
    {
        GuildId = guildId;
        LeaderMonster = leaderMonster;
        LeaderUserId = leaderUserId;
        LeaderName = leaderName;
        LeaderLevel = leaderLevel;
        GuildName = guildName;
        GuildComment = guildComment;
        MoodType = moodType;
        TimeType = timeType;
        SettingBf = 0;
        SettingBf |= (isAutoAccept ? (int)SETTING_BF.AUTO_ACCEPT : 0x00);
        MemberCnt = memberCnt;
        MemberMax = memberMax;

        // A count of 0 or less becomes 1.
        if (MemberCnt <= 0)
        {
            MemberCnt = 1;
        }

        // Same fallback as the JSON constructor.
        if (MemberMax <= 0)
        {
            MemberMax = Singleton < GuildManager>.Instance.GetInitialMemberMaxCnt();
        }

        InitType = INIT_TYPE.FULL;
    }

    /// <summary>
    /// Copies every profile field and InitType, but not the current event fields, which stay at
    /// their defaults. LeaderMonster is a reference, so the copy and the source share one object. A
    /// null argument throws when the first field is read.
    /// </summary>
    public GuildData(GuildData _guild)
    {
        GuildId = _guild.GuildId;
        GuildName = _guild.GuildName;
        GuildComment = _guild.GuildComment;
        MoodType = _guild.MoodType;
        TimeType = _guild.TimeType;
        MemberCnt = _guild.MemberCnt;
        MemberMax = _guild.MemberMax;
        SettingBf = _guild.SettingBf;
        LeaderUserId = _guild.LeaderUserId;
        LeaderLevel = _guild.LeaderLevel;
        LeaderName = _guild.LeaderName;
        LeaderMonster = _guild.LeaderMonster;
        RoomId = _guild.RoomId;
        InviteComment = _guild.InviteComment;
        IsNew = _guild.IsNew;
        InitType = _guild.InitType;
    }

    /// <summary>
    /// Stub holding only the id and chat room; all other fields keep their defaults.
    /// </summary>
    public GuildData(int guildId, string roomId)
    {
        GuildId = guildId;
        RoomId = roomId;
        InitType = INIT_TYPE.ROOMID_ONLY;
    }

    /// <summary>
    /// Always overwrites the id and the leader monster, so a null _leader clears it; the name is
    /// replaced only when non-empty. INVALID and ROOMID_ONLY become PARTIAL, but FULL stays FULL.
    /// </summary>
    public void SetPartialInfo(int _id, string _name = "", LeaderMonsterData _leader = null)
    {
        GuildId = _id;
        if (!string.IsNullOrEmpty(_name))
        {
            GuildName = _name;
        }
        LeaderMonster = _leader;

        if (InitType != INIT_TYPE.FULL)
        {
            InitType = INIT_TYPE.PARTIAL;
        }
    }

    /// <summary>
    /// Returns 0x01 for true and 0 for false, matching the encoding the field-value constructor
    /// stores.
    /// </summary>
    public static int MakeSettingBf(bool isAutoAccept)
    {
        int bf = 0;
        bf |= (isAutoAccept ? (int)SETTING_BF.AUTO_ACCEPT : 0x00);
        return bf;
    }

    /// <summary>
    /// True only when every bit of the given flag is set in SettingBf.
    /// </summary>
    private bool isEnableSettingBf(SETTING_BF _settingBf)
    {
        return ((SettingBf & ((int)_settingBf)) == (int)_settingBf);
    }

    /// <summary>
    /// 更新データとの差分作成
    /// </summary>
    /// <param name="_guildEditData"></param>
    /// <returns></returns>
    public GuildData GetDiff(GuildData _guildEditData)
    {
        GuildData result = new GuildData(_guildEditData);

        if (GuildName == _guildEditData.GuildName)
        {
            result.GuildName = string.Empty;
        }
        if (GuildComment == _guildEditData.GuildComment)
        {
            result.GuildComment = string.Empty;
        }
        if (MoodType == _guildEditData.MoodType)
        {
            result.MoodType = MOOD_TYPE.NONE;
        }
        if (TimeType == _guildEditData.TimeType)
        {
            result.TimeType = TIME_TYPE.NONE;
        }
        if (MemberCnt == _guildEditData.MemberCnt)
        {
            result.MemberCnt = 0;
        }
        if (MemberMax == _guildEditData.MemberMax)
        {
            result.MemberMax = 0;
        }
        if (SettingBf == _guildEditData.SettingBf)
        {
            // -1 marks "unchanged" here because 0 is a real setting meaning no flags.
            result.SettingBf = -1;
        }
        if (LeaderUserId == _guildEditData.LeaderUserId)
        {
            result.LeaderUserId = 0;
        }
        if (LeaderLevel == _guildEditData.LeaderLevel)
        {
            result.LeaderLevel = 0;
        }
        if (LeaderName == _guildEditData.LeaderName)
        {
            result.LeaderName = string.Empty;
        }
        if (LeaderMonster == _guildEditData.LeaderMonster)
        {
            result.LeaderMonster = null;
        }
        if (RoomId == _guildEditData.RoomId)
        {
            result.RoomId = string.Empty;
        }
        if (InviteComment == _guildEditData.InviteComment)
        {
            result.InviteComment = string.Empty;
        }
        if (IsNew == _guildEditData.IsNew)
        {
            result.IsNew = false;
        }

        // Always PARTIAL, whatever InitType the edited data had.
        result.InitType = INIT_TYPE.PARTIAL;

        return result;
    }

    /// <summary>Dump</summary>
    [Conditional("DEBUG_GUILD_DATA")]
    public void Dump()
    {
        UnityEngine.Debug.Log("<color=orange>" + "GuildId:" + GuildId +
                       " GuildName:" + GuildName +
                       " GuildComment:" + GuildComment +
                       " MoodType:" + MoodType +
                       " TimeType:" + TimeType +
                       " MemberCnt:" + MemberCnt + "/" + MemberMax +
                       " SettingBf:" + SettingBf +
                       " LeaderUserId:" + LeaderUserId +
                       " LeaderName:" + LeaderName +
                       " LeaderLv:" + LeaderLevel +
                       " LeaderMonster:" + LeaderMonster +
                       " isNew:" + IsNew +
                       " RoomId:" + RoomId +
                       " InviteComment:" + InviteComment + "</color>");
    }

    /// <summary>_DebugLog</summary>
    [Conditional("DEBUG_GUILD_DATA")]
    void _DebugLog(object message)
    {
        // Prefixes the message with the runtime type's full name; like Dump, it is compiled out
        // without DEBUG_GUILD_DATA.
        UnityEngine.Debug.Log("<color=#ad22e6ff>" + "[" + GetType().FullName + "]" + message + "</color>");
    }
}
