/*
 * Stores championship history replies in three caches: tournament lists keyed by typeCnt,
 * per-segment detail lists with a winner-list flag, and one list of recent battles. UpdateData is
 * the single entry point. It reads the request JSON to decide which kind of reply the response is
 * and under which key to store it. Each store replaces earlier data for the same key. Until a
 * matching reply arrives, the getters return null, or false for the flag.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// チャンピオンシップ履歴情報.
/// </summary>
public class ChampionshipHistoryInfo
{
    public enum HISTORY_TYPE
    {
        NONE = 0,
        /// <summary>
        /// Values are 1, 2 and 3 and are compared with the request's "getType"; NONE (0) and
        /// unknown values store nothing.
        /// </summary>
        TOURNAMENT,  // トーナメント表取得.
        DETAIL,      // 詳細情報(順位や経過)取得.
        RECENT,      // 最近のプレイヤーとの対戦履歴.
    }

    /// <summary>
    /// [予選、準決、決勝]のトーナメント情報.
    /// </summary>
    Dictionary< int, List<ChampionshipTournamentHistoryInfo> > m_torunamentHistoryDict = null;
    /// <summary>
    /// 予選の勝者リスト取得フラグ.
    /// </summary>
    Dictionary<string, bool> m_isUseWinnerList = null;
    /// <summary>
    /// 予選の詳細.
    /// </summary>
    ///Segment　： List<詳細情報>
    Dictionary<string, List<ChampionshipTournamentHistoryDetailInfo>> m_detailHistoryDict = null;

    /// <summary>
    /// 履歴一覧(ユーザー同士の戦闘履歴)
    /// </summary>
    List<ChampionshipBattleHistory> m_RecentHistoryList = null;

    public ChampionshipHistoryInfo() { }

    /// <summary>
    /// Returns null until a RECENT reply has been stored.
    /// </summary>
    public List<ChampionshipBattleHistory> RecentHistoryList{ get{ return m_RecentHistoryList; } }

    /// <summary>
    /// チャンピオンシップ情報からデータを取得する.
    /// </summary>
    /// <param name="_typeCnt">0:最新,1:過去 のチャンピオンシップ情報をキーに,現在,/過去の情報を取得する.</param>
    /// <returns></returns>
    public List<ChampionshipTournamentHistoryInfo> GetTournamentData(int _typeCnt)
    {
        if (m_torunamentHistoryDict == null || !m_torunamentHistoryDict.ContainsKey(_typeCnt)) return null;
        return m_torunamentHistoryDict[_typeCnt];
    }
    public ChampionshipTournamentHistoryInfo GetTournamentDataBySegmentID(int _typeCnt, string _segmentID)
    {
        if (m_torunamentHistoryDict == null || !m_torunamentHistoryDict.ContainsKey(_typeCnt)) return null;
        // Returns null when no entry has the segment ID, as List.Find does for reference types.
        return m_torunamentHistoryDict[_typeCnt].Find(c => { return c.SegmentID.Equals(_segmentID); });
    }
    public bool IsUseWinnerList(string _segmentID)
    {
        // An unknown segment ID gives false, the same as a stored false.
        if (m_isUseWinnerList == null || !m_isUseWinnerList.ContainsKey(_segmentID)) return false;
        return m_isUseWinnerList[_segmentID];
    }
    /// <summary>
    /// 詳細情報を取得する.
    /// </summary>
    /// <param name="_segmentID"></param>
    /// <returns></returns>
    public List<ChampionshipTournamentHistoryDetailInfo> GetDetailData(string _segmentID)
    {
        if (m_detailHistoryDict == null || !m_detailHistoryDict.ContainsKey(_segmentID))return null;
        return m_detailHistoryDict[_segmentID];
    }

    public void UpdateData(JSONObject _responseJson, JSONObject _requestJson)
    {
        // Both JSONs are needed: the response holds the data and the request holds the key it is
        // stored under.
        if(_responseJson == null || _requestJson == null){
            return ;
        }
        // Missing request fields default to 0 or empty. typeCnt then becomes 0, and an empty
        // segment ID makes a DETAIL reply be ignored.
        int typeCnt = _requestJson.GetInt("typeCnt",0);
        int getType = _requestJson.GetInt("getType",0);
        string segmentID = _requestJson.GetString("segmentId", string.Empty);

        switch((HISTORY_TYPE)getType)
        {
            case HISTORY_TYPE.TOURNAMENT:
                SetTorunamentData(typeCnt, _responseJson);
                break;
            case HISTORY_TYPE.DETAIL:
                SetDetailData(segmentID, _responseJson);
                break;
            case HISTORY_TYPE.RECENT:
                SetRecentData(_responseJson);
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// トーナメント情報を取得する.
    /// [最新][過去]の情報をセットする.
    /// </summary>
    /// <param name="_typeCnt"></param>
    /// <param name="_json"></param>
    void SetTorunamentData(int _typeCnt,JSONObject _json)
    {
        List<ChampionshipTournamentHistoryInfo> list = new List<ChampionshipTournamentHistoryInfo>();
        for (int i = 0; i < _json.Count; i++)
        {
            // Null array entries are skipped, so the list can be shorter than the reply.
            if (_json[i].IsNull) continue;
            ChampionshipTournamentHistoryInfo info = new ChampionshipTournamentHistoryInfo(_json[i]);
            list.Add(info);
        }

        if (m_torunamentHistoryDict == null){
            m_torunamentHistoryDict = new Dictionary<int, List<ChampionshipTournamentHistoryInfo>>();
        }

        // A later reply for the same typeCnt replaces the whole list rather than merging with it.
        if (!m_torunamentHistoryDict.ContainsKey(_typeCnt)){
            m_torunamentHistoryDict.Add(_typeCnt, list);
        }else{
            m_torunamentHistoryDict[_typeCnt] = list;
        }
        
    }

    /// <summary>
    /// 詳細情報にセットする.
    /// </summary>
    /// <param name="_segmentID"></param>
    /// <param name="_json"></param>
    void SetDetailData(string _segmentID, JSONObject _json)
    {
        // Without a segment ID there is no key, so the reply is dropped.
        if (string.IsNullOrEmpty(_segmentID)) return;

        // 勝者リストを表示するかしないか.
        var setting = _json.GetJSONObject("setting");
        if(m_isUseWinnerList == null){
            m_isUseWinnerList = new Dictionary<string,bool>();
        }
        // Any positive isUseWinnerList counts as true, and a missing value means false. The flag
        // is stored before the list is parsed.
        m_isUseWinnerList[_segmentID] = setting.GetInt("isUseWinnerList", 0) > 0;

        // 詳細情報
        var detailJsonArray = _json.GetJSONObject("list");
        List<ChampionshipTournamentHistoryDetailInfo> detailList = new List<ChampionshipTournamentHistoryDetailInfo>();
        for (int i = 0; i < detailJsonArray.Count; i++)
        {
            ChampionshipTournamentHistoryDetailInfo dInfo = new ChampionshipTournamentHistoryDetailInfo(detailJsonArray[i]);
            detailList.Add(dInfo);
        }

        if(m_detailHistoryDict == null)
        {
            m_detailHistoryDict = new Dictionary<string,List<ChampionshipTournamentHistoryDetailInfo>>();
        }
        // A newer reply for the same segment replaces the old list.
        if (!m_detailHistoryDict.ContainsKey(_segmentID)){
            m_detailHistoryDict.Add(_segmentID, detailList);
        } else {
            m_detailHistoryDict[_segmentID] = detailList;
        }
    }

    /// <summary>
    /// ["userInfo":["battleUser":[{},{}...]]]　のユーザー情報
    /// </summary>
    /// <param name="_json"></param>
    void SetRecentData(JSONObject _json)
    {
        if (_json == null) return;
        if (m_RecentHistoryList == null)
        {
            m_RecentHistoryList = new List<ChampionshipBattleHistory>();
        }
        else
        {
            // The existing list is cleared and refilled, so a reference taken earlier from
            // RecentHistoryList sees the new entries.
            m_RecentHistoryList.Clear();
        }

        for (int i = 0; i < _json.Count; i++)
        {
            ChampionshipBattleHistory info = new ChampionshipBattleHistory(_json[i]);
            m_RecentHistoryList.Add(info);
        }
    }
}
