/*
 * Parses PvP API replies into holder objects. Friend rooms and battle history are exposed as
 * lists, while top data and user data are pushed into the PvPSystem.Instance singleton through
 * Update methods that a caller invokes after construction. response_PVP_USER_INFO reads the "self"
 * flag and hands its nested response_PVP_USER_DATA either the local player's or the other player's
 * PvPUserData to overwrite. When the JSON is null or a JSON null, parsed values stay at their
 * defaults.
 */
using UnityEngine;

public class response_PVP_FRIEND_ROOM_INFO : responseBase
{
    private System.Collections.Generic.List<PvPInfomation.LobbyInfo.FriendLobbyInfo> m_lobbyInfoList;

    public response_PVP_FRIEND_ROOM_INFO(JSONObject json)
    {
        this.m_lobbyInfoList = new System.Collections.Generic.List<PvPInfomation.LobbyInfo.FriendLobbyInfo>();

        JSONObject roomList = json.GetJSONObject("roomList");
        // The room list is filled only when roomList exists, is non-empty and passes
        // IsProperArray("wsNo"); otherwise it stays empty, never null.
        if (roomList != null && roomList.Count > 0 && roomList.IsProperArray("wsNo"))
        {
            for (int i = 0; i < roomList.Count; i++)
            {
                PvPInfomation.LobbyInfo.FriendLobbyInfo data = new  PvPInfomation.LobbyInfo.FriendLobbyInfo();
                data.ArenaRoomID = roomList[i].GetInt("arenaRoomId", 0);
                data.LeaderUserID = roomList[i].GetInt("leaderUserId", 0);
                data.MonsterID = roomList[i].GetInt("monsterId", 0);
                data.NickName = roomList[i].GetString("nickname", string.Empty);
                data.Level = roomList[i].GetInt("level", 0);
                data.RoomUserCount = roomList[i].GetInt("roomUserCnt", 0);
                data.wsNum = roomList[i].GetInt("wsNo", 0);

                this.m_lobbyInfoList.Add(data);
            }
        }
    }

    /// <summary>
    /// Returns the response's own list rather than a copy, so changes made by the caller show up in
    /// later calls.
    /// </summary>
    public System.Collections.Generic.List<PvPInfomation.LobbyInfo.FriendLobbyInfo> CreatePvPFriendRoomInfoList()
    {
        return this.m_lobbyInfoList;
    }
}

/// <summary>Pvp履歴情報を保持しています</summary>
public class response_PVP_HISTORY_DATA : responseBase
{
    private System.Collections.Generic.List<PvPHistory > m_pvpList = new System.Collections.Generic.List<PvPHistory>();

    public response_PVP_HISTORY_DATA(JSONObject json)
    {
        JSONObject hisList = json.GetJSONObject("battleHistoryList");
        // hisList is checked for null first, so a reply without "battleHistoryList"
        // gives an empty list.
        if( hisList != null && hisList.Count > 0
            && hisList.IsProperArray("targetName"))
        {
            for (int i = 0; i < hisList.Count; i++)
            {
                this.m_pvpList.Add(new PvPHistory(hisList[i]));
            }
        }
    }

    /// <summary>
    /// Hands out the internal list itself rather than a copy.
    /// </summary>
    public System.Collections.Generic.List<PvPHistory > CreatePvPHistoryList()
    {
        return this.m_pvpList;
    }
}

/// <summary>Pvpトップ情報を保持しています</summary>
public class response_PVP_TOP_DATA : responseBase
{
    private int classChangeType;
    private int lastClass;
    private int forceInfoId;
    private bool isBeta;
    private bool isUseExchange;
    private PvPStageData stageData;
    private int[] classIds;
    private string historyPeriod;
    private int recommendMonsterId;
    private int seasonalId;
    private PvPEventData eventData;
    private int itemNum;
    private string exchangeText;
    private int winCount;
    private int needWinCount;
    
    public response_PVP_TOP_DATA(JSONObject json)
    {
        Debug.Log("<color=red>" + json.ToString() + "</color>");
        // With a null or JSON-null reply every field keeps its default, so the Update methods
        // later write zeros, false and null into PvPSystem.
        if (json != null && json.IsNull == false)
        {
            classChangeType = json.GetInt("classChangeType", 0);
            lastClass = json.GetInt("lastClass", 0);
            forceInfoId = json.GetInt("forceInfoId", 0);
            // Stage data is built from the whole top-level JSON, not from a sub-object.
            stageData = new PvPStageData(json);
            // Only an exact 1 counts as true for isBetaMode and isUseExchange.
            isBeta = json.GetInt("isBetaMode", 0) == 1;
            isUseExchange = json.GetInt("isUseExchange", 0) == 1;
            JSONObject newobj = json.GetJSONObject("classIds");
            // A missing historyPeriod falls back to the localized "PVP_HISTORY_LOG" text.
            historyPeriod = json.GetString("historyPeriod", UIManager.LocalizeKey("PVP_HISTORY_LOG"));
            recommendMonsterId = json.GetInt("recoMonsterId", 0); // レコメンドモンスター
            seasonalId = json.GetInt("seasonalId", 0);
            itemNum = json.GetInt("itemNum", 0);
            exchangeText = json.GetString("exchangeText", string.Empty);
            eventData = new PvPEventData(json.GetJSONObject("arenaEventData"));
            
            // classIds is read only when the key holds a non-null value; otherwise it stays null
            // and UpdatePvPMode sets ClassList to null.
            if (newobj != null && newobj.IsNull == false)
            {
                classIds = json.GetIntArray("classIds");
            }
        }
    }

    public void UpdateUserClassStatus()
    {
        // Writes into the local player's data. classChangeType and lastClass are cast to their
        // enums without checks, and ArenaCoin comes from itemNum.
        PvPUserData data = PvPSystem.Instance.PvPPlayerData;

        data.ClassChangeStatus = (PvPUserData.PvPUserClassStatus)classChangeType;
        data.LastClass = (PvPUserData.PvPClass)lastClass;
        data.ArenaCoin = this.itemNum;

        PvPSystem.Instance.pvpCoinExchangePopStr = this.exchangeText;
    }

    public void UpdatePvPStageData()
    {
        PvPSystem.Instance.PvPStageDataObject = stageData;
    }
    public void UpdatePvPMode()
    {
        PvPSystem.Instance.IsBeta = isBeta;
        PvPSystem.Instance.IsExchangeable = isUseExchange;
        PvPSystem.Instance.ClassList = classIds;
        PvPSystem.Instance.ForceInfoId = forceInfoId;
        PvPSystem.Instance.HistoryPeriod = historyPeriod;
        PvPSystem.Instance.RecommendMonsterId = recommendMonsterId;
        PvPSystem.Instance.SeasonalId = seasonalId;
    }
    
    public void UpdatePvPEventData()
    {
        PvPSystem.Instance.PvPEventData = null;
        PvPSystem.Instance.PvPEventData = eventData;
    }
}

/// <summary>Pvpユーザー情報を保持しています</summary>
public class response_PVP_USER_INFO : responseBase
{
    private bool self;
    private response_PVP_USER_DATA user_data;
    
    public response_PVP_USER_INFO(JSONObject json)
    {
        Debug.Log("<color=lime>" + json.ToString() + "</color>");
        if (json != null && json.IsNull == false)
        {
            // self is true only for the value 1, and it decides which PvPUserData
            // UpdatePVPUserInfo overwrites.
            self = json.GetInt("self", 0) == 1;
            user_data = new response_PVP_USER_DATA(json.GetJSONObject("arenaData"));          
        }       
    }
    
    public void UpdatePVPUserInfo()
    {
        // Picks the local player's or the other player's data, then lets user_data overwrite its
        // battle, class, coin and ranking values.
        PvPUserData data = self ? PvPSystem.Instance.PvPPlayerData : PvPSystem.Instance.PvPOtherPlayerData;        
        user_data.UpdatePvPUserData(data);
    }
}

public class response_PVP_USER_DATA
{
    private PvPUserBattleInfo userBattleInfo;
    private PvPUserClassInfo userClassInfo;

    private int arenaCoin;
    private RankingData rankingData;
    
    public response_PVP_USER_DATA(JSONObject json)
    {
        if (json != null && json.IsNull == false)
        {
            Debug.Log("<color=red>" + json.ToString() + "</color>");
            userBattleInfo = new PvPUserBattleInfo(json);
            userClassInfo = new PvPUserClassInfo(json);
            arenaCoin = json.GetInt("arenaCoin", 0);
            JSONObject rankingDataObj = json.GetJSONObject("rankingData");
            // Without rankingData a new default RankingData is stored, so RankingData is set
            // whenever arenaData is present.
            if (rankingDataObj != null && rankingDataObj.IsNull == false)
            {
                rankingData = RankingInfo.CreateRankingData(json.GetJSONObject("rankingData"));
            }
            else
            {
                Debug.Log("<color=red>API側がrankingDataの用意出来てないため、デフォルトデータをセット</color>");
                rankingData = new RankingData();

            }
        } 
    }

    /// <summary>
    /// Assigns all four parsed fields onto Source; they are still null or 0 if the constructor got
    /// no arenaData.
    /// </summary>
    public void UpdatePvPUserData(PvPUserData Source)
    {
        PvPUserData data = Source;
        data.BattleInfo = userBattleInfo;
        data.ClassInfo = userClassInfo;
        data.ArenaCoin = arenaCoin;
        data.RankingData = rankingData;
    }
}
