/*
 * Describes one guild member: profile fields read from a server JSON object, a userData or
 * explicit values, plus role, join and request times, and the leader monster's state bits. A
 * static constructor builds one permission bit mask per role. IsPermission checks a role against a
 * PERMISSION by bit position, so what each role may do is fixed by that table. The awake and
 * extra-ability flags are derived from the raw state value kept from the JSON.
 */
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// クランメンバー
/// </summary>
public class GuildMemberData
{
    /// <summary>
    /// The role value indexes s_permissions, so MAX gives the array length. A server role of 3 or
    /// more would make IsPermission throw IndexOutOfRangeException.
    /// </summary>
    public enum ROLE
    {
        MEMBER = 0, //! メンバー...一般
        LEADER, //! リーダー
        SUBLEADER, //! サブリーダー
        MAX,
        GERERAL = MEMBER,
    }

    public enum DISCALL_REASON_TYPE
    {
        NONE = 0,
        PUSH_OFF = 1,
        PLAY_STAGE_LIMIT_OVER = 2,
    }

    /// <summary>
    /// Each value is a bit position in a role mask; RESERVE (bit 0) is granted to no role.
    /// </summary>
    public enum PERMISSION
    {
        RESERVE = 0,
        RECRUIT_VIEW, //! 募集かけるか、審査を見れるか...一般
        GUILD_EDIT, //! ギルド編集ページ
        CHANGE_ROLE_LEADER, //! リーダー移譲
        CHANGE_ROLE_SUBLEADER, //! サブリーダーに設定/解除
        GUILD_BREAKUP, //! 解散
        LEAVE, //! 退会
        EXPEL, //! 除名
        RECRUIT_ACT, //! 審査可能
    }
    /// UC-Info専用構造体
    public struct SetInfo
    {
        public int UserId;
        public int LeadMonsterId;
        public bool IsLeadMonsterAwake;
    }

    /// <summary>
    /// One mask per role, indexed by (int)ROLE; bit n set means PERMISSION n is allowed.
    /// </summary>
    private static int[] s_permissions = new int[(int)ROLE.MAX]; //! 立てる場所はPERMISSIONで定義

    /// <summary>
    /// Set only by the JSON constructor; other constructors leave it 0, so both monster flags read
    /// false.
    /// </summary>
    private int m_monsterStateBf; // モンスターステータス BitFlag 値

    public int TotalLoginDays;
    public int GuildId;

    //! Guild権限初期化
    static GuildMemberData()
    {
        PERMISSION[] leaderPermission = 
        {
            PERMISSION.RECRUIT_VIEW,
            PERMISSION.GUILD_EDIT,
            PERMISSION.CHANGE_ROLE_LEADER,
            PERMISSION.CHANGE_ROLE_SUBLEADER,
            PERMISSION.GUILD_BREAKUP,
            PERMISSION.EXPEL,
            PERMISSION.RECRUIT_ACT,
        };

        PERMISSION[] subLeaderPermission = 
        {
            PERMISSION.RECRUIT_VIEW,
            PERMISSION.GUILD_EDIT,
            PERMISSION.LEAVE,
            PERMISSION.RECRUIT_ACT,
        };

        PERMISSION[] memberPermission = 
        {
            PERMISSION.RECRUIT_VIEW,
            PERMISSION.LEAVE,
        };

        for( int i = 0; i < leaderPermission.Length; ++i)
        {
            // The &31 keeps the shift within an int's 32 bits.
            s_permissions[(int)ROLE.LEADER] |= (1 << ((int)leaderPermission[i] & 31));
        }

        for( int i = 0; i < subLeaderPermission.Length; ++i)
        {
            s_permissions[(int)ROLE.SUBLEADER] |= (1 << ((int)subLeaderPermission[i] & 31));
        }

        for( int i = 0; i < memberPermission.Length; ++i)
        {
            s_permissions[(int)ROLE.MEMBER] |= (1 << ((int)memberPermission[i] & 31));
        }
    }

    public GuildMemberData() { }

    /// <summary>
    /// Jsonで初期化
    /// </summary>
    /// <param name="json"></param>
    public GuildMemberData(JSONObject json)
    {
        // Without "userId" it only logs an error, leaving defaults, including Role MEMBER. Other
        // missing keys fall back to 0 or empty.
        if (json != null && json.HasField("userId"))
        {
            UserId = json.GetInt("userId", 0);
            Nickname = json.GetString("name", string.Empty);
            Level = json.GetInt("lv", 0);
            m_monsterStateBf = json.GetInt("mStatBf", 0);
            // The same state bits go into LeaderMonsterData and are also kept locally for the flag
            // properties.
            LeaderMonster = new LeaderMonsterData(json.GetInt("mId", 0), json.GetInt("skinId", 0), m_monsterStateBf);
            ArenaClassId = json.GetInt("aId", 0);
            TrophyCnt = json.GetInt("tCnt", 0);
            FrameId = json.GetInt("fId", 0);
            TitleId = json.GetInt("tId", 0);
            isNew = (json.GetInt("isN", 0) > 0) ? true : false;
            LoginTime = json.GetString("lt", string.Empty);
            LoginMinutes = json.GetInt("ltNum", 0);
            JoinUnixTime = json.GetInt("joinUt", 0);
            JoinReqUnixTime = json.GetInt("reqUt", 0);
            DisCallReasonType = json.GetInt("dcrt", 0);

            // Cast without a range check; see the ROLE note.
            int role = json.GetInt("role", 0);
            Role = (ROLE)role;
            TotalLoginDays = json.GetInt("loginCnt", 0);
            GuildId = json.GetInt("guildId", 0);
        }
        else
        {
            UnityEngine.Debug.LogError("GuildMemberData constra invalid json");
        }
    }

    /// <summary>
    /// Copies profile fields only; role, join times, guild id and monster state bits keep their
    /// defaults.
    /// </summary>
    public GuildMemberData(userData _ud)
    {
        UserId = _ud.UserId;
        Nickname = _ud.Name;
        Level = _ud.Lv;
        LeaderMonster = _ud.LeaderMonster;
        ArenaClassId = _ud.ClassId;
        TrophyCnt = _ud.TrophyCount;
        FrameId = _ud.FrameId;
        TitleId = _ud.TitleId;
        isNew = false;
        Active = false;
    }

    public GuildMemberData(int _uid, string _name, int _lv, LeaderMonsterData _leader, int _arenaClassId, int _frameId, int _titleId, int _trophy)
    {
        UserId = _uid;
        Nickname = _name;
        Level = _lv;
        LeaderMonster = _leader;
        ArenaClassId = _arenaClassId;
        TrophyCnt = _trophy;
        FrameId = _frameId;
        TitleId = _titleId;
        isNew = false;
        Active = false;
    }

    public int UserId { get; private set; }
    public string Nickname { get; private set; }
    public int Level { get; private set; }
    public int LeadMonsterId { get; private set; }
    public LeaderMonsterData LeaderMonster { get; private set; }
    public int ArenaClassId { get; private set; }
    public bool isNew { get; private set; }
    public string LoginTime { get; private set; }
    public int LoginMinutes { get; private set; }
    public int TrophyCnt { get; private set; }
    public int DisCallReasonType { get; private set; }
    public int FrameId { get; private set; }
    public int TitleId { get; private set; }
    public ROLE Role { get; private set; } // 役職ステータス
    public int JoinUnixTime { get; private set; } //! 参加日時(審査中はコレが 0 になるので NativeClient クランマスだったら Web の審査中として配置する)
    public int JoinReqUnixTime { get; private set; } //! 申請日時(審査中 Member だけ判定に使う )
    public bool Active { get; set; } // アクティブか否か...非アクティブの場合はリストに反映しないようにする

    /// <summary>
    /// A negative value leaves the role unchanged.
    /// </summary>
    public void SetPartialInfo(int _role)
    {
        if (_role >= 0)
        {
            Role = (ROLE)_role;
        }
    }

    public void SetNew(bool _isNew)
    {
        isNew = _isNew;
    }

    public bool IsLeadMonsterAwake
    {
        get
        {
            return UserMonster.IsMState(m_monsterStateBf, UserMonster.MSTATE_BF.AWAKE);
        }
    }

    public bool IsLeadMonsterExUnlock
    {
        get
        {
            return UserMonster.IsMState(m_monsterStateBf, UserMonster.MSTATE_BF.EXABI);
        }
    }

    /// <summary>
    /// Example: SUBLEADER asking GUILD_BREAKUP (bit 5) gives 326 &amp; 32 = 0, so false; LEADER
    /// asking LEAVE gives 446 &amp; 64 = 0, also false.
    /// </summary>
    public static bool IsPermission(ROLE _role, PERMISSION _permi)
    {
        if ((s_permissions[(int)_role] & (1 << (int)_permi)) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>Dump</summary>
    [Conditional("DEBUG_GUILD_MEMBER_DATA")]
    public void Dump()
    {
        UnityEngine.Debug.Log("<color=orange>" + "UserId:" + UserId + " Nickname:" + Nickname + " Level:" + Level + " LeadMonsterId:" + LeadMonsterId + " ArenaClassId:" + ArenaClassId + " isNew:" + isNew + " LoginMinutes:" + LoginMinutes + " Role:" + Role + " DisCallReasonType:" + DisCallReasonType + " JoinUnixTIme:" + JoinUnixTime + " JoinReqUnixTime:" + JoinReqUnixTime + "</color>");
    }

    /// <summary>_DebugLog</summary>
    [Conditional("DEBUG_GUILD_MEMBER_DATA")]
    void _DebugLog(object message)
    {
        UnityEngine.Debug.Log("<color=#ad22e6ff>" + "[" + GetType().FullName + "]" + message + "</color>");
    }
}
