//=========================================================================
// PVP対戦履歴詳細取得 プレイヤー一覧情報格納クラス
//=========================================================================
public class response_PVP_DETAIL_HISTORY_DECK_DATA : responseBase
{
    /// <summary>
    /// Each value defaults to 0 when its key is missing, and CreateEnemyDeck passes them on
    /// unchanged.
    /// </summary>
    private int         m_monsterId;
    private int         m_deckIdx;
    private int         m_level;
    private int         m_souls;
    private int         m_unlockFlg;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_PVP_DETAIL_HISTORY_DECK_DATA(JSONObject json)
    {
        m_monsterId = json.GetInt("monsterId", 0);
        m_deckIdx = json.GetInt("deckIdx", 0);
        m_level = json.GetInt("level", 0);
        m_souls = json.GetInt("souls", 0);
        m_unlockFlg = json.GetInt("unlockFlg", 0);
    }

    /// <summary>
    /// 解析データからクラスを作成
    /// </summary>
    /// <returns></returns>
    public PvPEnemyHistoryDeck CreateEnemyDeck()
    {
        // Builds a new object on every call; the argument order is monster id, deck index, level,
        // souls and the unlock flag.
        PvPEnemyHistoryDeck data = new PvPEnemyHistoryDeck(m_monsterId, m_deckIdx, m_level, m_souls, m_unlockFlg);
        return data;
    }
}
