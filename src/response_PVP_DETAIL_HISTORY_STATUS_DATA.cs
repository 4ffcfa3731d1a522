//=========================================================================
// PVP対戦履歴詳細取得 レスポンスデータ格納クラス
//=========================================================================

public class response_PVP_DETAIL_HISTORY_STATUS_DATA : responseBase
{
    /// <summary>
    /// All six values default to 0 when their keys are missing, so a partial enemyStatus object
    /// still gives a full status.
    /// </summary>
    private int         m_classId;
    private int         m_maxClassId;
    private int         m_battleCnt;
    private int         m_totalWinCnt;
    private int         m_totalArenaCoinCnt;
    private int         m_maxStraightWinCnt;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_PVP_DETAIL_HISTORY_STATUS_DATA(JSONObject json)
    {
        m_classId                               = json.GetInt("classId", 0);
        m_maxClassId                            = json.GetInt("maxClassId", 0);
        m_battleCnt                           = json.GetInt("battleCnt", 0);
        m_totalWinCnt                         = json.GetInt("totalWinCnt", 0);
        m_totalArenaCoinCnt              = json.GetInt("totalArenaCoinCnt", 0);
        m_maxStraightWinCnt            = json.GetInt("maxStraightWinCnt", 0);
    }

    /// <summary>
    /// 取得データからクラス作成
    /// </summary>
    /// <returns></returns>
    public PvPHistoryEnemyStatus CreateEnemyStatus()
    {
        // Argument order matters: class id, max class id, battle count, total wins, total arena
        // coins and max win streak. Each call returns a new instance.
        PvPHistoryEnemyStatus data = new PvPHistoryEnemyStatus(m_classId, m_maxClassId, m_battleCnt, m_totalWinCnt, m_totalArenaCoinCnt, m_maxStraightWinCnt);
        return data;
    }
}
