//=========================================================================
// PVP対戦履歴詳細 相手の戦績
//=========================================================================
public class PvPHistoryEnemyStatus
{
    public int m_classId;               // 現在のクラス
    public int m_maxClassId;            // 最高クラス
    public int m_battleCnt;             // 対戦数
    public int m_totalWinCnt;           // 勝利数
    public int m_totalArenaCoinCnt;     // 獲得アリーナコイン
    public int m_maxStraightWinCnt;     // 最大連勝数

    /// <summary>
    /// Leaves every count at 0.
    /// </summary>
    public PvPHistoryEnemyStatus()
    {
    }

    /// <summary>
    /// Copies the six values unchanged into the public fields.
    /// </summary>
    public PvPHistoryEnemyStatus(int _classId, int _maxClassId, int _battleCnt, int _totalWinCnt, int _totalArenaCoinCnt, int _maxStraightWinCnt)
    {
        m_classId = _classId;
        m_maxClassId = _maxClassId;
        m_battleCnt = _battleCnt;
        m_totalWinCnt = _totalWinCnt;
        m_totalArenaCoinCnt = _totalArenaCoinCnt;
        m_maxStraightWinCnt = _maxStraightWinCnt;
    }
}
