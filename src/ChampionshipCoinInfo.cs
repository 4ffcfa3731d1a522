/// <summary>
/// 自動引換券情報クラス.
/// </summary>
public class ChampionshipCoinInfo
{
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="json">Json.</param>
    public ChampionshipCoinInfo( JSONObject json )
    {
        // "wkSettings" and "mthSettings" are each read as 2D int arrays; the getters below treat
        // each row as [win threshold, match count, coin count] in that column order.
        WkCoinSettings = json.GetIntArray2D("wkSettings");
        MthCoinSettings = json.GetIntArray2D("mthSettings");
    }

    /// <summary>
    /// 週の換金設定.
    /// </summary>
    public int[][] WkCoinSettings { get; private set; }

    /// <summary>
    /// 月の換金設定.
    /// </summary>
    public int[][] MthCoinSettings { get; private set; }

    /// <summary>
    /// 換金設定の数を取得
    /// </summary>
    public int GetListCount(PvPInfomation.RoundType type)
    {
        // Only FINAL reads the monthly table, and every other round type reads the weekly one. A
        // missing table counts as zero rows.
        int[][] coinSettings = type == PvPInfomation.RoundType.FINAL ? MthCoinSettings : WkCoinSettings;
        return coinSettings != null ? coinSettings.Length : 0;
    }
    /// <summary>
    /// 星の数を取得
    /// </summary>
    public int GetWinValue( PvPInfomation.RoundType type, int index )
    {
        int[][] coinSettings = type == PvPInfomation.RoundType.FINAL ? MthCoinSettings : WkCoinSettings;
        // If a row is shorter than the column being read, the getter returns 0. A row with no
        // threshold is therefore reached by any win count.
        return ( coinSettings != null && coinSettings.Length > index && coinSettings[index].Length >= 1 ) ? coinSettings[index][0] : 0;
    }

    /// <summary>
    /// マッチ数を取得
    /// </summary>
    public int GetMatchNum( PvPInfomation.RoundType type, int index )
    {
        int[][] coinSettings = type == PvPInfomation.RoundType.FINAL ? MthCoinSettings : WkCoinSettings;
        return ( coinSettings != null && coinSettings.Length > index && coinSettings[index].Length >= 2 ) ? coinSettings[index][1] : 0;
    }

    /// <summary>
    /// 引換券数を取得
    /// </summary>
    public int GetCoinValue( PvPInfomation.RoundType type,int index )
    {
        int[][] coinSettings = type == PvPInfomation.RoundType.FINAL ? MthCoinSettings : WkCoinSettings;
        return ( coinSettings != null && coinSettings.Length > index && coinSettings[index].Length >= 3 ) ? coinSettings[index][2] : 0;
    }

    /// <summary>
    /// 現在の星数に達成しているマッチ数を取得.
    /// </summary>
    /// <returns>マッチ数.</returns>
    public int GetCurrentMatchNum(PvPInfomation.RoundType type)
    {
        var coinSettings = type == PvPInfomation.RoundType.FINAL ? MthCoinSettings : WkCoinSettings;

        if(coinSettings != null)
        {
            // Scans from the last row down and returns the first row whose threshold the current
            // win count reaches. Example: rows [3,1,10] and [5,2,20] with 4 wins: row 1 fails (4 <
            // 5), row 0 passes, so the result is match count 1. With 2 wins no row passes and 0 is
            // returned.
            for(int i = coinSettings.Length - 1; i >= 0; i--)
            {
                // 現在所持している戦果で到達しているマッチ数を返却.
                if(GetCurrentWinCount(type) >= GetWinValue(type,i))
                {
                    return GetMatchNum(type,i);
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 現在の星数に達成している割引きを取得.
    /// 0:割引き無し.
    /// </summary>
    /// <returns>引換券数.</returns>
    public int GetCurrentCoinBonus(PvPInfomation.RoundType type)
    {
        var coinSettings = type == PvPInfomation.RoundType.FINAL ? MthCoinSettings : WkCoinSettings;

        if(coinSettings != null)
        {
            // Same backward scan as GetCurrentMatchNum, but returns the coin column; in the
            // example there, 4 wins gives 10.
            for(int i = coinSettings.Length - 1; i >= 0; i--)
            {
                // 現在所持している戦果で到達している割引きを返却.
                if(GetCurrentWinCount(type) >= GetWinValue(type,i))
                {
                    return GetCoinValue(type,i);
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 現在の戦果数を取得
    /// </summary>
    /// <returns>戦果数</returns>
    public static int GetCurrentWinCount(PvPInfomation.RoundType type)
    {
        // Fetches the top data cached in ChampionshipDataManager under the TOP key on every call.
        ChampionshipTopInfo championshipTop = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipTopInfo>(APIAccessForChampionship.ManagementKey.TOP, null);

        // SEMIFINALS uses the weekly count and FINAL the monthly count. Any other round type, or
        // missing top, week or month data, gives 0.
        if(type == PvPInfomation.RoundType.SEMIFINALS && championshipTop != null && championshipTop.WeekData != null)
        {
            return championshipTop.WeekData.QualifyingTopCount;
        }
        else if(type == PvPInfomation.RoundType.FINAL && championshipTop != null && championshipTop.MonthData != null)
        {
            return championshipTop.MonthData.QualifyingTopCount;
        }

        return 0;
    }
}
