/*
 * Collects miscellaneous per-user data: the information list with its banner groupings and unread
 * count, event and campaign tables, bonus items, transfer data and purchase asset totals.
 * Assigning informationListItems rebuilds the three banner lists. Lookups by information id go
 * through InformationIndexList, whose values GetInformation uses as positions in that same array.
 * Campaign helpers look up an entry by type, accept it only when valid and read numeric settings
 * from it, with personal campaigns taking precedence over guild ones. Event helpers search the two
 * event dictionaries, and the transfer helpers fill or clear the TransferData instance.
 */
using System.Collections.Generic;
using System;

public class UserEtcData {
    //--------------------------------------------------
    informationListItem[] _informationListItems;
    public informationListItem[] informationListItems {
        get {
            return _informationListItems;
        }
        set {
            // A null assignment is ignored, keeping the previous array and lists. Otherwise the
            // three lists are cleared and refilled, so each item ends up in exactly one of them.
            if (value == null) { return; }
            _informationListItems = value;
            PickupList.Clear();
            SmallPickupList.Clear();
            NoPickupList.Clear();
            foreach (informationListItem _item in value) {
                switch (_item.BannerType) {
                    case InformationBannerType.Large:
                    PickupList.Add(_item);
                    break;
                    case InformationBannerType.Small:
                    SmallPickupList.Add(_item);
                    break;
                    // Any banner type other than Large or Small, including None, goes to
                    // NoPickupList.
                    case InformationBannerType.None:
                    default:
                    NoPickupList.Add(_item);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// These lists are created by field initializers, which run before the constructor body, so the
    /// setter call in the constructor finds them non-null.
    /// </summary>
    public List<informationListItem> PickupList = new List<informationListItem>();
    public List<informationListItem> SmallPickupList = new List<informationListItem>();
    public List<informationListItem> NoPickupList = new List<informationListItem>();

    public bool IsForceInfoList;
    public bool IsDailyForce;

    public Dictionary<int, int> InformationIndexList = new Dictionary<int, int>();

    public List<ExtraRewardOverall> infoPrizeExtraOverallList;

    /// <summary>
    /// null means not yet counted. The first read after construction or ResetUnConfirmCnt counts
    /// and caches the result, and the cache stays in place when informationListItems is assigned
    /// again.
    /// </summary>
    int? _unConfirmCnt = null;
    public int unConfirmCnt {
        get {
            if (_unConfirmCnt == null && informationListItems != null) {
                int Cnt = 0;
                foreach (var inform in informationListItems) {
                    if (inform.IsHidden) { continue; }
                    // Hidden items and the item whose id equals the master data's UpdateInfoId are
                    // not counted even when new. For example, three new items with one hidden give
                    // 2.
                    if (inform.InformationId == masterDataManager.Instance.UpdateInfoId) { continue; }
                    if (inform.IsNew) { Cnt++; }
                }
                _unConfirmCnt = Cnt;
            }
            return _unConfirmCnt.HasValue ? _unConfirmCnt.Value : 0;
        }
    }

    public void ResetUnConfirmCnt() {
        _unConfirmCnt = null;
    }

    public Dictionary<int, EventListItem> eventList { get; set; }
    public Dictionary<int, EventListItem> additionalEventList { get; set; }

    public TransferData transferData;
    private bool isChgInviteBnr;
    private bool isDisplayComeBackBnr;

    public PurchaseAssetInfo PurchaseAssetInfo;
    public List<informationDetailItem> informationDetailListItems = new List<informationDetailItem>();

    public string friendReferalUrl;

    private List<UserBonusItem> m_bonusItemList;

    public List<PrizeMonster> prizeMonster = new List<PrizeMonster>();
    public bool IsChgInviteBnr { get { return isChgInviteBnr; } set { isChgInviteBnr = value; } }
    public bool IsDisplayComeBackBnr { get { return isDisplayComeBackBnr; } set { isDisplayComeBackBnr = value; } }
    public UserEtcData() {
        // The empty array goes through the setter, leaving all three banner lists empty.
        this.informationListItems = new informationListItem[] { };
        this.transferData = new TransferData();
        this.PurchaseAssetInfo = new PurchaseAssetInfo();
        this.m_bonusItemList = new List<UserBonusItem>();
    }

    public void AddUserBonusItemList(UserBonusItem _item) {
        m_bonusItemList.Add(_item);
    }

    public List<UserBonusItem> GetBonusItemList() {
        return m_bonusItemList;
    }

    /// <summary>
    /// Returns the first bonus item matching both category and value, or null when none matches.
    /// The two overloads below use the same first-match rule on purchase id and on bonus item type.
    /// </summary>
    public UserBonusItem GetBonusItem(int category, int value) {
        if (m_bonusItemList != null) {
            foreach (UserBonusItem _item in m_bonusItemList) {
                if (_item.AssetCategoryId == category && _item.AssetValue == value) {
                    return _item;
                }
            }
        }
        return null;
    }

    public UserBonusItem GetBonusItem(int purchaseId) {
        if (m_bonusItemList != null) {
            foreach (UserBonusItem _item in m_bonusItemList) {
                if (_item.PurchaseId == purchaseId) {
                    return _item;
                }
            }
        }
        return null;
    }

    public UserBonusItem GetBonusItem(UserBonusItem.BONUS_ITEM item) {
        if (m_bonusItemList != null) {
            foreach (UserBonusItem _item in m_bonusItemList) {
                if (_item.BonusItem == item) {
                    return _item;
                }
            }
        }
        return null;
    }

    public Dictionary<int, CampaignListItem> campaignList { get; set; }
    public DateTime campaignDataGetTime { get; set; }

    /// <summary>
    /// campaignList is keyed by the campaign type's int value. An entry that exists but is not
    /// IsValid is treated like a missing one and gives null.
    /// </summary>
    public CampaignListItem GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE type) {
        if (campaignList != null && campaignList.Count > 0 && campaignList.ContainsKey((int)type)) {
            CampaignListItem cmpItem = campaignList[(int)type];
            if (cmpItem.IsValid) {
                return cmpItem;
            }
        }

        return null;
    }

    public bool IsCampaignValid(CampaignListItem.CAMPAIGN_TYPE _type) {
        return (GetCampaignOfType(_type) != null);
    }

    /// <summary>
    /// The personal free campaign wins when it is valid; the guild campaign is checked only when
    /// the personal one is absent and the user is in a guild. A missing "todayUnlockFreeLimit"
    /// setting gives "0", and a failed parse also gives 0.
    /// </summary>
    public int GetForceOpenFreeCampaignCount() {
        CampaignListItem cmpItemPersonal = GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_FREE);
        if (cmpItemPersonal != null) {
            int todayUnlockFreeLimit = 0;
            int.TryParse(cmpItemPersonal.GetSetting("todayUnlockFreeLimit", "0"), out todayUnlockFreeLimit);
            return todayUnlockFreeLimit;
        } else if (Singleton<GuildManager>.Instance.IsInGuild()) {
            CampaignListItem cmpItemGuild = GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_GUILD);
            if (cmpItemGuild != null) {
                int todayUnlockFreeLimit = 0;
                int.TryParse(cmpItemGuild.GetSetting("todayUnlockFreeLimit", "0"), out todayUnlockFreeLimit);
                return todayUnlockFreeLimit;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same precedence as GetForceOpenFreeCampaignCount, but reads the "limit" setting.
    /// </summary>
    public int GetForceOpenFreeCampaignLimit() {
        CampaignListItem cmpItemPersonal = GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_FREE);
        if (cmpItemPersonal != null) {
            int todayUnlockFreeLimit = 0;
            int.TryParse(cmpItemPersonal.GetSetting("limit", "0"), out todayUnlockFreeLimit);
            return todayUnlockFreeLimit;
        } else if (Singleton<GuildManager>.Instance.IsInGuild()) {
            CampaignListItem cmpItemGuild = GetCampaignOfType(CampaignListItem.CAMPAIGN_TYPE.STAGE_FORCE_OPEN_GUILD);
            if (cmpItemGuild != null) {
                int todayUnlockFreeLimit = 0;
                int.TryParse(cmpItemGuild.GetSetting("limit", "0"), out todayUnlockFreeLimit);
                return todayUnlockFreeLimit;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns -1 when the campaign is not valid or the setting is missing. A setting that is
    /// present but cannot be parsed gives 0, because TryParse sets its output to 0 on failure.
    /// </summary>
    public int GetPriceForceOpenCampaign(CampaignListItem.CAMPAIGN_TYPE _type,string _overwriteKey) {
        CampaignListItem campItem = GetCampaignOfType(_type);
        if (campItem != null) {
            int _TmpPrice = -1;
            int.TryParse( campItem.GetSetting(_overwriteKey, "-1") , out _TmpPrice );
            return _TmpPrice;
        }
        return -1;
    }

    /// <summary>
    /// Searches the dictionary linearly and returns the first match in key enumeration order.
    /// Returns null when the table is unset or nothing matches.
    /// </summary>
    public EventListItem GetEventItemFromEventType(EventData.EVENT_TYPE _type) {
        if (eventList == null) { return null; }
        foreach (int idx in eventList.Keys) {
            if (eventList[idx].type == (int)(_type)) {
                return eventList[idx];
            }
        }
        return null;
    }

    public EventListItem GetAdditionalEventItemFromEventType(EventData.EVENT_TYPE _type, int _typeCnt = 0) {
        if (additionalEventList == null) { return null; }
        foreach (int idx in additionalEventList.Keys) {
            // A positive _typeCnt also requires typeCnt to match; 0 or below matches on type
            // alone.
            if (_typeCnt > 0) {
                if (additionalEventList[idx].type == (int)(_type) && _typeCnt == additionalEventList[idx].typeCnt) {
                    return additionalEventList[idx];
                }
            } else {
                if (additionalEventList[idx].type == (int)(_type)) {
                    return additionalEventList[idx];
                }
            }
        }
        return null;
    }

    public EventListItem GetAdditionalEventItemFromEventID(int _EventID) {
        if (additionalEventList == null) { return null; }
        if (additionalEventList.ContainsKey(_EventID)) {
            return additionalEventList[_EventID];
        } else {
            return null;
        }
    }

    /// <summary>
    /// Creates the table on first use and keys it by eventId. An item whose eventId is already
    /// present is dropped, so the first one added is kept.
    /// </summary>
    public void AddAdditionalEventItem(EventListItem _item) {
        if (additionalEventList == null) {
            additionalEventList = new Dictionary<int, EventListItem>();
        }
        int _eventId = _item.eventId;
        if (!additionalEventList.ContainsKey(_eventId)) {
            additionalEventList.Add(_eventId, _item);
        }

    }

    public void LoadTransferInfo() {
        string tcode;
        string texpire;
        // When the stored transfer info cannot be loaded, both fields are reset to empty strings
        // rather than keeping older values.
        if (ClientDataMgr.LoadTransferInfo(out tcode, out texpire)) {
            this.transferData.TransferCode = tcode;
            this.transferData.ExpireTime = texpire;
        } else {
            this.transferData.TransferCode = string.Empty;
            this.transferData.ExpireTime = string.Empty;
        }
    }
    public void InitTransferInfo() {
        this.transferData.TransferCode = string.Empty;
        this.transferData.ExpireTime = string.Empty;
    }

    public int GetInformationIndex(int informationId) {
        // Returns -1 when the information array is null or empty, even if InformationIndexList
        // still holds entries, and also when the id is unknown.
        if (this.informationListItems == null || this.informationListItems.Length == 0) { return -1; }

        if (InformationIndexList.ContainsKey(informationId)) {
            return InformationIndexList[informationId];
        }

        return -1;
    }

    public informationListItem GetInformation(int informationId) {
        if (this.informationListItems == null || this.informationListItems.Length == 0) { return null; }

        if (InformationIndexList.ContainsKey(informationId)) {
            // The stored index is used directly as a position in informationListItems, so the
            // result depends on InformationIndexList matching the current array.
            return this.informationListItems[InformationIndexList[informationId]];
        }

        return null;
    }
}
