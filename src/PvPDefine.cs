/// <summary>
/// 対人戦の定数
/// </summary>
public class PvPDefine
{
    /// <summary>
    /// 対戦結果(サーバーに送る result。1が勝ち)
    /// </summary>
    public enum MatchResultType
    {
        WIN = 1,    // 勝ち
    }
}
