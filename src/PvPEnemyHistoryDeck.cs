//=========================================================================
// PVP対戦履歴詳細 相手のデッキのモンスター
//=========================================================================
public class PvPEnemyHistoryDeck
{
    public int m_monsterId;     // モンスターID(0:空き)
    public int m_deckIdx;       // デッキ内の位置
    public int m_level;         // レベル
    public int m_souls;         // ソウル
    public int m_unlockFlg;     // 覚醒(1:覚醒済み)

    /// <summary>
    /// Copies the five values into the public fields without checks, so an empty slot arrives as
    /// monster ID 0 like any other entry.
    /// </summary>
    public PvPEnemyHistoryDeck(int _monsterId, int _deckIdx, int _level, int _souls, int _unlockFlg)
    {
        m_monsterId = _monsterId;
        m_deckIdx = _deckIdx;
        m_level = _level;
        m_souls = _souls;
        m_unlockFlg = _unlockFlg;
    }
}
