/*
 * Parses a detail response for a PvP match history: a status code, the enemy's deck and the
 * enemy's overall stats. Each deck entry and the stats object are first read into the helper
 * classes response_PVP_DETAIL_HISTORY_DECK_DATA and response_PVP_DETAIL_HISTORY_STATUS_DATA, and
 * those then build the PvPEnemyHistoryDeck and PvPHistoryEnemyStatus objects that are kept here.
 */
using System.Collections.Generic;

//=========================================================================
// PVP対戦履歴詳細取得 プレイヤー一覧情報レスポンスクラス
//=========================================================================

public class response_PVP_DETAIL_HISTORY_DATA : responseBase
{
    /// <summary>
    /// 取得結果
    /// </summary>
    public int m_status
    {
        get;
        private set;
    }

    /// <summary>
    /// Stays null when enemyStatus is missing or is JSON null.
    /// </summary>
    public PvPHistoryEnemyStatus m_statusData;
    public List<PvPEnemyHistoryDeck> m_deck = new List<PvPEnemyHistoryDeck>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_PVP_DETAIL_HISTORY_DATA(JSONObject json)
    {
        // common datas
        m_status = json.GetInt("status", 0);
        JSONObject infoJson = json.GetJSONObject("enemyHistoryDeck");
        // The deck is read only when IsProperArray accepts it for the monsterId key; otherwise
        // m_deck stays an empty list.
        if (infoJson != null && infoJson.IsNull == false && infoJson.IsProperArray("monsterId") == true)
        {
            for (int i = 0; i < infoJson.Count; i++)
            {
                response_PVP_DETAIL_HISTORY_DECK_DATA deckdata = new response_PVP_DETAIL_HISTORY_DECK_DATA(infoJson[i]);
                m_deck.Add(deckdata.CreateEnemyDeck());
            }
         }

        JSONObject infoStatus = json.GetJSONObject("enemyStatus");
        if (infoStatus != null && infoStatus.IsNull == false)
        {
            response_PVP_DETAIL_HISTORY_STATUS_DATA data = new response_PVP_DETAIL_HISTORY_STATUS_DATA(infoStatus);
            m_statusData = data.CreateEnemyStatus();
        }
    }
}
