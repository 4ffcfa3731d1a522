/// <summary>
/// チャンピオンシップ共通情報クラス.
/// </summary>
public class ChampionshipCommonInfo
{
    /// <summary>
    /// The next IsGoToArena call consumes this flag and clears it.
    /// </summary>
    bool m_ForceGoToArena = false; // チャンピオンシップノード無しで強制的に闘技場に遷移するフラグ

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public ChampionshipCommonInfo() { }

    public bool IsEnableChampionship
    {
        get
        {
            if (masterDataManager.Instance.userEtcData == null)
            {
                return false;
            }

            // The championship counts as running only when user data is loaded and holds an event
            // item of the championship type.
            return masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP) != null;
        }
    }

    /// <summary>
    /// チャンピオンシップ画面に行けるかどうかを返す.
    /// </summary>
    public bool CanGoToChampionship
    {
        get
        {
            if(!IsEnableChampionship) return false;

            // フラグが立っていないならfalse.
            KLBoolean chorom = masterDataManager.Instance.userDataInfo.CanChallengeChampionship;

            return chorom;
        }
    }
    public bool IsChampionshipCollabo
    {
        get
        {
            // The wrapper is cached in ChampionshipDataManager under the COLLABO event type, so
            // only the first call builds it from the event list and later calls reuse it. If there
            // is no collabo event item, the result is false and nothing is cached.
            ChampionshipCollaboInfo info = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCollaboInfo>(EventData.EVENT_TYPE.COLLABO,null);
            if (info == null)
            {
                EventListItem eventItem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.COLLABO);
                if(eventItem == null) return false;
                
                info = new ChampionshipCollaboInfo(eventItem);
                Singleton<ChampionshipDataManager>.Instance.SetData<ChampionshipCollaboInfo>(EventData.EVENT_TYPE.COLLABO,info);
            }
            return info.IsEnabaleChampionshipCollabo;
        }
    }

    /// <summary>
    /// 次の一回だけ自動でチャンピオンシップシンとに飛ばないようにする
    /// </summary>
    public void SetForceGoToArenaOnce()
    {
        m_ForceGoToArena = true;
    }

    /// <summary>
    /// 闘技場に行くべきかどうかを返却する.
    /// </summary>
    /// <returns></returns>
    public bool IsGoToArena()
    {
        // The forced flag applies once and is reset here, so a second call falls through to the
        // normal check.
        if (m_ForceGoToArena == true)
        {
            m_ForceGoToArena = false;
            return true;
        }

        // 開催されていないならtrue.
        if (!IsEnableChampionship){
            // Apart from the forced case, the arena is chosen only when the championship is not
            // running.
            return true;
        }

        return false;
    }
}
