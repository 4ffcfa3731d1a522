/// <summary>
/// Reads a community link response from JSON: link URL, banner URL, a file path stored under the
/// JSON key "filePass", and an extra-type flag. Each value defaults to empty or 0 when missing and
/// is exposed through a getter. According to the field comment, extra type 1 means navigation
/// inside the app and 2 means external navigation.
/// </summary>
public class response_SOCIAL_COMMUNITY_INFO : responseBase
{
    public response_SOCIAL_COMMUNITY_INFO(JSONObject json)
    {
        m_linkUrl       = json.GetString("url", string.Empty);     
        m_bannerUrl     = json.GetString("bannerUrl", string.Empty);
        m_filePath      = json.GetString("filePass", string.Empty);  
        m_extraType     = json.GetInt("extraType", 0);
    }

    public string GetLinkUrl()
    {
        return m_linkUrl;
    }

    public string GetBammerUrl()
    {
        return m_bannerUrl;
    }

    public string GetFilePath()
    {
        return m_filePath;
    }

    public int GetExtraType()
    {
        return m_extraType;
    }

    // URL
    private string m_linkUrl = string.Empty;      // リンクURL 
    // URL
    private string m_bannerUrl = string.Empty;    // バナー表示に使うURL
    // ファイルパス
    private string m_filePath = string.Empty;
    // リンククリック時遷移先のフラグ（1:内部遷移  2:外部遷移）
    private int    m_extraType;                  // リンククリック時遷移先のフラグ（1:内部遷移  2:外部遷移）
}
