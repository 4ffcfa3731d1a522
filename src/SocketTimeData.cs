/// <summary>
/// Keeps the socket server time settings from response_GET_SOKET_SERVER_URL, with one value each
/// for multiplayer, PvP and championship. Each value has its own setter method and a read-only
/// property. The setters store their argument without any check, so the last call wins. The
/// constructor sets nothing, so each property returns its type's default value until its setter
/// runs.
/// </summary>
public class SocketTimeData
{
    private response_GET_SOKET_SERVER_URL.TimeSettingMulti m_MultiSetting;
    private response_GET_SOKET_SERVER_URL.TimeSettingPvP m_PvPSetting;
    private response_GET_SOKET_SERVER_URL.TimeSettingChampionship m_ChampionSetting;


    public SocketTimeData() 
    {

    }

    /// <summary>
    /// マルチサーバー時間取得
    /// </summary>
    public response_GET_SOKET_SERVER_URL.TimeSettingMulti Multi
    {
        get
        {
            return m_MultiSetting;
        }
    }
    /// <summary>
    /// マルチサーバー時間セット
    /// </summary>
    /// <param name="_setting"></param>
    public void SetMultiTime(response_GET_SOKET_SERVER_URL.TimeSettingMulti _setting)
    {
        m_MultiSetting = _setting;
    }

    /// <summary>
    /// PvPサーバー
    /// </summary>
    public response_GET_SOKET_SERVER_URL.TimeSettingPvP PvP { get { return m_PvPSetting; } }
    /// <summary>
    /// PvPを設定
    /// </summary>
    /// <param name="_setting"></param>
    public void SetPvPTime(response_GET_SOKET_SERVER_URL.TimeSettingPvP _setting)
    {
        m_PvPSetting = _setting;
    }

    /// <summary>
    /// チャンピオンシップサーバー
    /// </summary>
    public response_GET_SOKET_SERVER_URL.TimeSettingChampionship Championship { get { return m_ChampionSetting; } }
    /// <summary>
    /// チャンピオンシップを設定
    /// </summary>
    /// <param name="_setting"></param>
    public void SetChampionshipData(response_GET_SOKET_SERVER_URL.TimeSettingChampionship _setting)
    {
        m_ChampionSetting = _setting;
    }
}
