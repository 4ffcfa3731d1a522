//=========================================================================
// PVP対戦開始 ユーザーデータ格納クラス
//=========================================================================
public class response_PVP_GAME_USER_DATA
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_PVP_GAME_USER_DATA(JSONObject json)
    {
        // Every missing key gets a default: an empty string for the names and 0 for the numbers.
        m_NickName = json.GetString("nickName", string.Empty);
        m_GuildName = json.GetString("guildName", string.Empty);
        m_UserID = json.GetInt("userId", 0);
        m_RoomID = json.GetInt("roomId", 0);
        m_DeckNum = json.GetInt("deckNum", 0);
        m_StraightWinCnt = json.GetInt("straightWinCnt", 0);
        m_UserRank = json.GetInt("userRank", 0);
        m_ArenaClassID = json.GetInt("arenaClassId", 0);
        m_frameId = json.GetInt("frameId", 0);
        m_titleId = json.GetInt("titleId", 0);
        m_guildFlagId = json.GetInt("guildFlag", 0);
        m_WeeklyWinPoint = json.GetInt("weeklyWinPt", 0);
        // The int is cast straight to the enum, so a value with no named member is stored as it
        // is.
        m_levelType = (PvPInfomation.LeagueLevelType)json.GetInt("leagueLevelType", 0);
        // NPC status depends only on whether the npcData key exists, not on its content.
        m_isNPC = json.HasField("npcData");
        if (m_isNPC)
        {
            JSONObject npc = json.GetJSONObject("npcData");
            if (npc != null)
            {
                // If GetJSONObject gives null here, the NPC remains flagged but its fields keep
                // their type defaults, so the AI type is 0, not the fallback 1.
                m_NpcAIType = npc.GetInt("aiPatternType", 1);
                m_NpcAILevel = npc.GetInt("aiPatternLv", 0);
                m_NpcAISkillPriorityIndex = npc.GetInt("priorityIdx", 0);
                // Any non-zero dummyUser value means true; for example, 2 gives true and a missing
                // key gives false.
                m_isDummyUser = (npc.GetInt("dummyUser", 0) == 0)
                    ? false
                    : true;
            }
        }
    }

    private string m_NickName;
    private string m_GuildName;

    private int m_UserID;
    public int UserID
    {
        get { return m_UserID; }
    }

    private int m_RoomID;
    private int m_DeckNum;
    private int m_StraightWinCnt;
    private int m_UserRank;
    private int m_ArenaClassID;
    private int m_frameId;
    private int m_titleId;
    private int m_guildFlagId;
    private int m_WeeklyWinPoint;
    private bool m_isNPC;
    private bool m_isDummyUser;
    /// <summary>
    /// NPCのAIタイプ
    /// </summary>
    private int m_NpcAIType;
    /// <summary>
    /// NPCのAIレベル
    /// </summary>
    private int m_NpcAILevel;
    /// <summary>
    /// NPCのスキル発動優先度
    /// </summary>
    private int m_NpcAISkillPriorityIndex;

    private PvPInfomation.LeagueLevelType m_levelType;

    /// <summary>
    /// Builds the lobby-side user state; the guild name and guild flag are not copied into it.
    /// </summary>
    public PvPInfomation.UserState CreatePvPUserState()
    {
        PvPInfomation.UserState userState = new PvPInfomation.UserState();
        userState.SetPlayerID(m_UserID);
        userState.MyLobbyID = m_RoomID;
        userState.NickName = m_NickName;
        userState.DeckNum = m_DeckNum;
        userState.StraightWinCnt = m_StraightWinCnt;
        userState.UserRank = m_UserRank;
        userState.ArenaClassID = m_ArenaClassID;
        userState.frameId = m_frameId;
        userState.TitleID = m_titleId;
        userState.WeekWinPoint = m_WeeklyWinPoint;
        userState.LeagueLvType = m_levelType;
        userState.IsNPC = m_isNPC;
        userState.IsDummyUser = m_isDummyUser;
        userState.NpcAIType = m_NpcAIType;
        userState.NpcAILevel = m_NpcAILevel;
        userState.NpcAISkillPriorityIndex = m_NpcAISkillPriorityIndex;
        return userState;
    }

    /// <summary>
    /// Builds the in-battle player info; the room, deck number, streak, rank, weekly points and
    /// league level are left out.
    /// </summary>
    public BattlePlayerInfo CreateBattlePlayerInfo()
    {
        return new BattlePlayerInfo
        {
            UserId = this.m_UserID,
            UserName = this.m_NickName,
            UserGuildName = this.m_GuildName,
            UserFrameId = this.m_frameId,
            UserTitleId = this.m_titleId,
            UserArenaClassId = this.m_ArenaClassID,
            UserGuildFlagId = this.m_guildFlagId,
            IsNpc = this.m_isNPC,
            IsDummyUser = this.m_isDummyUser,
            NpcAiType = this.m_NpcAIType,
            NpcAiLevel = this.m_NpcAILevel,
            NpcAiSkillPriorityIndex = this.m_NpcAISkillPriorityIndex
        };
    }
}
