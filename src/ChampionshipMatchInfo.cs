/// <summary>
/// チャンピオンシップマッチ日時情報.
/// </summary>
public class ChampionshipMatchInfo
{
    public ChampionshipMatchInfo(JSONObject json)
    {
        // A null JSON leaves the strings null and the times 0.
        if (json == null) return;
        SubSegmentId = json.GetString("ssId", string.Empty);
        // A missing rId reads as 1, unlike the daily constructor, which sets 0.
        RoundId = json.GetInt("rId", 1);
        StartTime = json.GetInt("sUT", 0);
        EndTime = json.GetInt("eUT", 0);

        // For JSON input the result time is taken from the end time.
        ResultTime = EndTime;

        CutBackTime = json.GetInt("cBUT", 0);
        ChampionshipCondition = json.GetString("con", string.Empty);
    }

    /// <summary>
    /// デイリー情報からの取得
    /// RoundId = 0; CutBackTime = 0で暫定対応.
    /// </summary>
    /// <param name="matchStatus"></param>
    public ChampionshipMatchInfo(ChampionshipMatchStatus matchStatus)
    {
        SubSegmentId = matchStatus.SubSegmentId;
        // Daily data has no round or cut-back time, so both are set to 0, and the condition text
        // comes from a localization key instead of the server.
        RoundId = 0;
        StartTime = matchStatus.StartTime;
        EndTime = matchStatus.EndTime;

        ResultTime = matchStatus.ResultTime;

        CutBackTime = 0;
        ChampionshipCondition = UIManager.LocalizeKey("CHAMPIONSHIP_DAILY_CONDITION", null);
    }

    /// <summary>
    /// サブセグメントID.
    /// </summary>
    public string SubSegmentId { get; private set; }

    /// <summary>
    /// ラウンドID.
    /// ラウンドが必須の為、0なら予選、1なら決勝に無理やり入れる.
    /// </summary>
    public int RoundId { get; private set; }

    /// <summary>
    /// マッチ開始時刻.
    /// </summary>
    public int StartTime { get; private set; }

    /// <summary>
    /// マッチ終了時刻.
    /// </summary>
    public int EndTime { get; private set; }

    /// <summary>
    /// 結果判定時刻.
    /// </summary>
    public int ResultTime { get; private set; }

    /// <summary>
    /// 対戦可能な締め切り時刻.
    /// </summary>
    public int CutBackTime { get; private set; }

    /// <summary>
    /// 勝敗条件.
    /// </summary>
    public string ChampionshipCondition { get; private set; }
}
