/**
 * @brief 데이터 복구를 위한 유저 객체 데이터
 */
public class RestoreUserData
{
    /// <summary>
    /// Reads five values from short JSON keys. A missing key gives an empty string, or 0 for lv.
    /// The two times stay as the raw strings received and are not parsed.
    /// </summary>
    public RestoreUserData(JSONObject json)
    {
        UserCode = json.GetString("uCode", string.Empty);
        UserName = json.GetString("name", string.Empty);
        Lv = json.GetInt("lv", 0);
        CreateTime = json.GetString("cT", string.Empty);
        LatestLogin = json.GetString("past", string.Empty);
    }

    public string UserCode { get; private set; }

    public string UserName { get; private set; }

    public int Lv { get; private set; }

    public string CreateTime { get; private set; }

    public string LatestLogin { get; private set; }
}
