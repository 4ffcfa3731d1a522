/*
 * Holds one entry of the information list, built from a server JSON object. Each known key maps to
 * a field, with a zero, false or empty default when the key is missing. The entry's prize list
 * becomes two parallel arrays of prize records and their IDs. The enums give names to the integer
 * category, label, receive type and setting flags, while the fields themselves keep raw integers.
 */
using JsonFx.Json;
using System;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// インフォメーションリストのデータを扱っています。
/// </summary>
[Serializable]
public class informationListItem
{
    /// <summary>
    /// Values 0, 2 and 3 are defined; 1 has no member.
    /// </summary>
    public enum RecieveType
    {
        NORMAL = 0,
        RECEIVE_PRESENTS = 2,
        SET_AS_READ_ONLY = 3,
    }
    public enum INFORMATION_LABEL
    {
        NORMAL = 1,
        EVENT,
        CAMPAIGN,
        TROUBLESOME,
        GACHA,
    }

    /// <summary>
    /// Bit flags combined in the JSON "infoSettings" integer. A value of 3 sets both, and 2 sets
    /// only IS_DISPLAY_ONLY_ONCE.
    /// </summary>
    public enum InfoSettings
    {
        IS_DELAY_CLOSE_BUTTON = 1,
        IS_DISPLAY_ONLY_ONCE = 2
    }


    private int information_id;
    public int InformationId 
    {
        get { return information_id; }
        set { information_id = value; }
    }

    private string title;
    public string Title 
    {
        get { return title; }
        set { title = value; }
    }

    /// <summary>
    /// Stored as a plain int in category_type, so values with no member, such as 7, are kept
    /// unchanged.
    /// </summary>
    public enum CATEGORY_TYPE
    {
        NONE = 0,
        NEWS = 1,
        EVENT = 2,
        GACHA = 3,
        LOGIN_BONUS = 4,
        FORCEPOPUP = 5,
        TWITTER = 6,
        ARENA = 8,
        EXCHANGE = 9,
        EVENT_NOTICE = 10,
        NEWS_TROUBLE = 11,
        FORCE_GACHA = 12,
        DREAM_BOARD = 13,
        CAMPAIGN = 14,
        SHOP = 15,
        TEAM = 16,
        DESCENT = 17,
        EVENT_TO_GACHA = 18,
        STARTER_TO_GACHA = 19,
        QUESTION = 20,//お問い合わせ
        GUILD_WAR = 21,//GUILD_WARS
    }

    private bool m_forcePopupFlg;
    public bool ForcePopupFlg
    {
        get { return m_forcePopupFlg; }
        set { m_forcePopupFlg = value; }
    }

    private string m_accessPath = string.Empty;
    public string AccessPath 
    {
        get { return m_accessPath; }
        set { m_accessPath = value; }
    }

    private string message;
    public string Message 
    {
        get { return message; }
        set { message = value; }
    }

    private string exValue;
    public string ExValue 
    {
        get { return exValue; }
        set { exValue = value; } 
    }   


    private int category_type;
    public int CategoryType 
    {
        get { return category_type; }
        set { category_type = value; }
    }

    private int link_category_type;
    public int LinkCategoryType 
    {
        get { return link_category_type; }
        set { link_category_type = value; }
    }


    private int priority;
    public int Priority
    {
        get { return priority; }
        set { priority = value; }
    }

    private int[] prize_receive_ids;
    public int[] PrizeReceiveIds 
    {
        get { return prize_receive_ids; }
        set { prize_receive_ids = value; }
    }

    private string info_view_path;
    public string InfoViewPath
    {
        get { return info_view_path; }
        set { info_view_path = value; }
    }

    private string open_time;
    public string OpenTime 
    {
        get { return open_time; }
        set { open_time = value; } 
    }

    private bool is_new;
    public bool IsNew 
    {
        // An entry with any prize counts as new even after is_new is set to false.
        get { return is_new || (PrizeReceiveIds != null && PrizeReceiveIds.Length > 0); }
        set { is_new = value; }
    }

	private int m_label;
	public int LabelType
	{
		get
		{
			return m_label;
		}
	}

    public string BrowserUrl { get; private set; }


    /// <summary>
    /// Starts as an empty array so the parameterless constructor never leaves it null.
    /// PrizeReceiveIds, by contrast, stays null there, which is why IsNew checks it for null.
    /// </summary>
    private response_GET_INFORMATION_PRIZE_LIST_ITEM[] m_prizeDataArray = new response_GET_INFORMATION_PRIZE_LIST_ITEM[0];
    public response_GET_INFORMATION_PRIZE_LIST_ITEM[] PrizeDataArray 
    {
        get { return m_prizeDataArray; }
        set { m_prizeDataArray = value; }
    }

    private bool isHidden;
    public bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    private bool wasOpened;
    public bool WasOpened
    {
        get { return wasOpened; }
        set { wasOpened = value; }
    }

    /// <summary>
    /// お知らせのバナー種類（1固定、2すべて、3単体）
    /// </summary>
    public InformationBannerType BannerType { get; private set; }

    private int m_infoSettingFlags;
    public int InfoSettingsFlags
    {
        get
        {
            return m_infoSettingFlags;
        }
    }

    /// <summary>
    /// Tests the flag's bit with a mask; the &gt; 0 check works because each flag is a single
    /// positive bit.
    /// </summary>
    public bool IsSetting(InfoSettings s)
    {
        return (m_infoSettingFlags & (int)s) > 0;
    }
    
    public informationListItem()
    {
        this.information_id = 0;
        this.title = string.Empty;
        this.message = string.Empty;
        this.exValue = string.Empty;
        this.category_type = 0;
        this.link_category_type = 0;
        this.open_time = string.Empty;
        this.info_view_path = string.Empty;
        this.is_new = false;
        this.m_label = 0;
        this.wasOpened = false;
        this.m_infoSettingFlags = 0;
    }

    public informationListItem(JSONObject json)
    {
        this.information_id     = json.GetInt("userInfoId", 0);
        this.title              = json.GetString("title", string.Empty);
        this.ForcePopupFlg      = json.GetInt("forcePopupFlg", 0) > 0;
        this.m_accessPath       = json.GetString("accessPath", string.Empty);
        this.message            = json.GetString("message", string.Empty);
        this.exValue            = json.GetString("exValue", string.Empty);
        this.category_type      = json.GetInt("categoryType", 0);
        this.link_category_type = json.GetInt("linkCategoryType", 0);
        this.priority           = json.GetInt("priority", 0);
        // A confirmationFlg of 0, or no flag at all, marks the entry as new.
        this.is_new             = json.GetInt("confirmationFlg", 0) == 0;
        this.info_view_path     = json.GetString("infoViewPath", string.Empty);
        this.open_time          = json.GetString("openTime", string.Empty);
        this.m_label            = json.GetInt("label", 0);
        this.isHidden           = json.GetInt("hidden", 0) != 0;
        this.BrowserUrl         = json.GetString("browserUrl", string.Empty);
        this.m_infoSettingFlags = json.GetInt("infoSettings", 0);
        // The cast does no range check, so an unknown bannerType is kept as its raw number.
        this.BannerType         = (InformationBannerType)json.GetInt("bannerType", 0);
        this.wasOpened          = false;
        JSONObject prizeListJson = json.GetJSONObject("prizeList");
        // Both arrays are sized to the prize count and filled at the same index, so
        // PrizeReceiveIds[i] is always the informationId of PrizeDataArray[i]. A missing or null
        // list gives two empty arrays.
        if (prizeListJson != null && !prizeListJson.IsNull)
        {
            PrizeReceiveIds = new int[prizeListJson.Count];
            m_prizeDataArray = new response_GET_INFORMATION_PRIZE_LIST_ITEM[prizeListJson.Count];
            for (int i = 0; i < prizeListJson.Count; ++i)
            {
                response_GET_INFORMATION_PRIZE_LIST_ITEM item = new response_GET_INFORMATION_PRIZE_LIST_ITEM(prizeListJson[i]);
                PrizeReceiveIds[i] = item.informationId;
                m_prizeDataArray[i] = item;
            }
        }
        else
        {
            PrizeReceiveIds = new int[0];
            m_prizeDataArray = new response_GET_INFORMATION_PRIZE_LIST_ITEM[0];
        }
    }

    public void DumpLog(int id)
    {
    }
}
