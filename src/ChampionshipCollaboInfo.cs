/*
 * Wraps one event list item and turns its string settings into banner, coin and sprite names for a
 * championship collaboration event. Every lookup goes through GetEventListSettingData, which logs
 * an error and returns an empty string when the item, its settings or the key is missing. Each
 * public member then maps that empty string to its own fallback: an empty name, or -1 for numeric
 * settings. The arena image and trophy names are fixed strings that ignore the item.
 */
using UnityEngine;

public class ChampionshipCollaboInfo
{
    EventListItem m_eventListItem = null;

    public ChampionshipCollaboInfo(EventListItem _eventItem)
    {
        m_eventListItem = _eventItem;
    }
    public bool IsEnabaleChampionshipCollabo
    {
        get
        {
            // Always true whatever the item holds, so ChampionshipCommonInfo.IsChampionshipCollabo
            // is true whenever a collabo event item exists.
            return true;
        }
    }
    public int EventId
    {
        get
        {
            // A null item gives 0 after logging an error.
            if(m_eventListItem == null)
            {
                Debug.LogError("the m_eventListItem is null or settting is null!");
                return 0;
            }
            return m_eventListItem.eventId;
        }
    }
    string GetEventListSettingData(string _key)
    {
        if (m_eventListItem == null || m_eventListItem.setting == null)
        {
            Debug.LogError("the m_eventListItem is null or settting is null!");
            return string.Empty;
        }
        if (!m_eventListItem.setting.ContainsKey(_key)) {
            Debug.LogError("the setting item named " + _key + " is Empty!");
            return string.Empty;
        }
        return m_eventListItem.setting[_key];
    }

    public string GetSelectBannerName
    {
        get
        {
            return GetEventListSettingData("selectBnrPath");
        }
    }
    public string TopBannerName(PvPInfomation.RoundType _roundType, bool _isVictory)
    {
        string name = GetEventListSettingData("topBnrPath");
        if(string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }
        if(_isVictory)
        {
            // The setting is a pattern passed to UIUtil.Format with the round type as a
            // three-digit number, plus "02" for a win or "01" otherwise; round type value 2
            // becomes "002".
            return UIUtil.Format(name, ((int)_roundType).ToString("D3"), "02");
        }
        else
        {
            return UIUtil.Format(name, ((int)_roundType).ToString("D3"), "01");
        }
    }

    public int CoinItemID
    {
        get
        {
            string strCoinId = GetEventListSettingData("coinItemId");
            if (string.IsNullOrEmpty(strCoinId))
            {
                // A missing or non-integer setting gives -1; for example "12a" fails TryParse and
                // returns -1.
                return -1;
            }
            int coinId = -1;
            if(int.TryParse(strCoinId,out coinId))
            {
                return coinId;
            }
            return -1;
        }
    }
    public int ExchangeType
    {
        get
        {
            // Parsed the same way as CoinItemID, with -1 for a missing or non-integer value.
            string exchangeType = GetEventListSettingData("exchangeType");
            if (string.IsNullOrEmpty(exchangeType))
            {
                return -1;
            }

            int type = -1;
            if (int.TryParse(exchangeType, out type))
            {
                return type;
            }
            return -1;
        }
    }

    public string GetCoinSpriteName(bool _side)
    {
        string name = GetEventListSettingData("coinSpriteName");
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }
        if(_side)
        {
            // true passes "Obverse" and false passes "Reverse" to the name pattern.
            name = UIUtil.Format(name, "Obverse");
        }
        else
        {
            name = UIUtil.Format(name, "Reverse");
        }
        return name;
    }

    public string RankingBgName
    {
        get{
            return GetEventListSettingData("triangleBnrPath");
        }
    }

    public string LoadingBannerName
    {
        get
        {
            return GetEventListSettingData("loadingBnrPath");
        }
    }
    public string LoadingMessageKey
    {
        get
        {
            return GetEventListSettingData("loadingMsgKey");
        }
    }

    public string ArenaEnemyPlayerThinkFileName
    {
        get
        {
            // Fixed asset names that do not depend on the event item's settings.
            return "Event_image_02";
        }
    }
    public string ArenaTurnFlagFileName
    {
        get
        {
            return "Event_flag_01";
        }
    }
    public string ArenaTurnCharaFileName
    {
        get
        {
            return "Event_image_01";
        }
    }
    public string WinTrophyName
    {
        get
        {
            return "icon_Collabo_Trophy";
        }
    }
}
