/// <summary>
/// One community banner entry, filled per item and collected in SocialData.
/// </summary>
public class CommunityData
{
    public enum EXTRA_TYPE
    {
        NORMAL = 0,
        EXTRA_LOBI  = 1,
    }

    /// <summary>
    /// リンク先URL
    /// </summary>
    public string LinkUrl { get; set; }

    /// <summary>
    /// バナーURL
    /// </summary>
    public string BannerUrl { get; set; }
    /// <summary>
    /// ローカルファイル
    /// </summary>
    public string FilePath { get; set; }

    /// <summary>
    /// 追加機能かどうか
    /// </summary>
    public EXTRA_TYPE ExtraType { get; set; }

    public CommunityData()
    {
        LinkUrl = string.Empty;
        BannerUrl = string.Empty;
        FilePath = string.Empty;
        ExtraType = EXTRA_TYPE.NORMAL;
    }


    /// <summary>
    /// ExtraType数値からセット
    /// </summary>
    /// <param name="value"></param>
    public void SetExtraType(int value)
    {
        // Cast without a range check, so an unknown server value is stored as an unnamed
        // EXTRA_TYPE.
        ExtraType = (EXTRA_TYPE)value;
    }
}
