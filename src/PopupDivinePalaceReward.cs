using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ダイビンパレス報酬案内ウィンドウのクラスです.
/// </summary>
public class PopupDivinePalaceReward : UIWindow
{
    /// <summary>
    /// Cap on retries after a failed reward-list request. GetRewardListFail re-sends the request
    /// while RetryCount is at most 3, so the fourth failure (RetryCount 4) closes the window. That
    /// allows up to four requests in total.
    /// </summary>
    private const int MaxRetryCount = 3;
 
    [SerializeField]
    protected UILabel m_titleLabel;
    [SerializeField]
    protected UIPanel m_scrollPanel;
    [SerializeField]
    protected UIPanel m_scrolBgPanel;
    [SerializeField]
    protected UIPanel m_scrollBarPanel;
    [SerializeField]
    protected UIPanel m_touchBlockPanel;
    [SerializeField]
    protected UIWrapContent m_wrapContent;
    [SerializeField]
    protected UILabel m_trophyTitle;
    [SerializeField]
    protected UILabel m_trophyCount;
    [SerializeField]
    protected GameObject m_noEntry;
    [SerializeField]
    protected UITexture m_trophyTexture;
    [SerializeField]
    protected UITexture m_bgTexture;
    [SerializeField]
    protected GameObject m_lineBg;
    [SerializeField]
    protected UISprite m_line;
    [SerializeField]
    protected UISprite m_lineShadow;
    [SerializeField]
    protected UIScrollView m_scrollView;

    /// <summary>
    /// Both trade fields are optional. SetupTrade does nothing when either one is unassigned.
    /// </summary>
    [SerializeField]
    private GameObject m_TradeButton = null;
    [SerializeField]
    private UITexture m_TradeTexture = null;

    /// <summary>
    /// Starts from its serialized value. LoadList adds one for each reward row that comes before
    /// the first row the current count reaches. The scroll coroutines then clamp it and turn it
    /// into a scroll distance.
    /// </summary>
    [SerializeField]
    protected int m_itemScrollCount;
    /// <summary>
    /// Same as m_itemScrollCount, but counted against BeforeNum. It only grows when BeforeNum is
    /// zero or more; MoveToBeforeReward uses it.
    /// </summary>
    [SerializeField]
    protected int m_itemBeforeScrollCount;

    /// <summary>
    /// Holds the row widgets created in LoadList, at most six of them. The wrap content recycles
    /// these rows instead of creating one per reward.
    /// </summary>
    protected List<ListPartDivinePalaceReward> m_partList = new List<ListPartDivinePalaceReward>();
    /// <summary>
    /// Holds one parameter dictionary per reward, in RewardList order. UpdateRewardListPart reads
    /// it by the absolute value of the wrap content's real index, and LoadList writes marker flags
    /// into its entries.
    /// </summary>
    protected List<Dictionary<string, object>> m_paramList = new List<Dictionary<string, object>>();
    /// <summary>
    /// Backing field for GetRewardList. It stays null for reward types that have no fetch request.
    /// </summary>
    private Action _GetRewardList;
    /// <summary>
    /// Backing field for TrophyTitle. It stays null, and is recomputed on the next read, until a
    /// title or an empty string has been resolved.
    /// </summary>
    private string _TrophyTitle;
    /// <summary>
    /// Counts failed reward-list requests for this window instance. It is compared against
    /// MaxRetryCount.
    /// </summary>
    private int RetryCount;

    /// <summary>
    /// 報酬タイプ.
    /// </summary>
    public enum RewardType
    {
        DivinePalace,
        ArenaMission,
        ChampionshipCalendar,
        GuildRaidPersonalPoint,  // ギルド大討伐の個人貢献度ランキング報酬
        GuildRaidPersonalRank,   // ギルド大討伐の個人順位ランキング報酬
        GuildRaidGuildRank,      // ギルド大討伐のギルド順位ランキング報酬
		EncounterScore,			// 遭遇戦イベント報酬
        UndergroundCollabo,		// アンダーグランドコラボイベント報酬
    }

    /// <summary>
    /// 報酬タイプのプロパティ.
    /// </summary>
    /// <value>報酬タイプ.</value>
    protected RewardType Type { get { return GetData<RewardType>("RewardType", RewardType.DivinePalace); } }

    /// <summary>
    /// Builds, on first read, a closure that requests this window's reward list from the server,
    /// and caches it. Only the guild raid, encounter and underground collabo types get one. For
    /// other types it returns null, so Initialize goes straight to Setup even with an empty list.
    /// Type comes from the window data, so the cached closure matches the type at first read.
    /// </summary>
    private Action GetRewardList
    {
        get
        {
            if (_GetRewardList == null)
            {
                switch (Type)
                {
                    case RewardType.GuildRaidPersonalPoint:
                        _GetRewardList =
                            () =>
                            {
                                APIAccessParameter param = new APIAccessParameter();
                                param.m_parameterDictionary = new Dictionary<string, object>
                                {
                                    { "eventType", (int)EventData.EVENT_TYPE.GUILD_RAID },
                                };
                                // The success and failure handlers are passed by method name as
                                // strings. Renaming GetRewardListSuccess or GetRewardListFail
                                // requires updating every one of these strings.
                                APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_REWARD_LIST,
                                    this, "GetRewardListSuccess", "GetRewardListFail", param, false);
                            };
                        break;

					case RewardType.EncounterScore:
						_GetRewardList =
							() =>
							{
                                APIAccessParameter param = new APIAccessParameter();
                                param.m_parameterDictionary = new Dictionary<string, object>
                                {
                                    { "eventType", (int)EventData.EVENT_TYPE.ENCOUNTER },
                                };
								APIAgent.Instance.Access( APIAccessId.ID.WORLD_EVENT_REWARD_LIST, this, "GetRewardListSuccess", "GetRewardListFail", param, false);
							};
						break;

                    case RewardType.GuildRaidPersonalRank:
                        _GetRewardList =
                            () =>
                            {
                                APIAccessParameter param = new APIAccessParameter();
                                param.m_parameterDictionary = new Dictionary<string, object> 
                                {
                                    { "eventType", (int)EventData.EVENT_TYPE.GUILD_RAID },
                                };
                                APIAgent.Instance.Access(APIAccessId.ID.WORLD_EVENT_PERSONAL_RANKING_REWARD_LIST,
                                    this, "GetRewardListSuccess", "GetRewardListFail", param, false);
                            };
                        break;

                    case RewardType.GuildRaidGuildRank:
                        _GetRewardList =
                            () =>
                            {
                                APIAccessParameter param = new APIAccessParameter();
                                param.m_parameterDictionary = new Dictionary<string, object> 
                                {
                                    { "eventType", (int)EventData.EVENT_TYPE.GUILD_RAID },
                                };
                                APIAgent.Instance.Access( APIAccessId.ID.WORLD_EVENT_GUILD_RANKING_REWARD_LIST,
                                    this, "GetRewardListSuccess", "GetRewardListFail", param );
                            };
                        break;

                    case RewardType.UndergroundCollabo:
                        _GetRewardList =
                            () =>
                            {
                                // StageId is read when the request is sent, not when the closure
                                // is built. It defaults to 0, the same key that RewardList later
                                // looks up in StageDic.
                                int stageId = GetData<int>("StageId", 0);
                                APIAccessParameter param = new APIAccessParameter();
                                param.m_parameterDictionary = new Dictionary<string, object>
                                 {
                                    { "stageIdList", new List<int> { stageId } },
                                };
                                APIAgent.Instance.Access(
                                    APIAccessId.ID.WORLD_STAGE_INFO,
                                    this, "GetRewardListSuccess", "GetRewardListFail",
                                    param);
                            };
                        break;
                }
            }
            return _GetRewardList;
        }
    }

    /// <summary>
    /// 報酬リストプロパティ.
    /// </summary>
    /// <value>報酬リスト.</value>
    protected List<IRewardItem> RewardList
    {
        // Recomputed on every read with no caching, so each access goes back to the master data or
        // the window data. A null result means no data. Callers such as LoadList and the scroll
        // coroutines log an error and stop on null. ChampionshipCalendar instead returns an empty
        // list when its data is missing.
        get
        {
            switch (Type)
            {
                case RewardType.DivinePalace:
                    // When no completion reward data exists, the switch breaks and the property
                    // falls through to the final return null.
                    EventCompletionRewardData data = masterDataManager.Instance.userCompletionData.GetRewardData();
                    if (data != null)
                    {
                        return data.RewardList;
                    }
                    break;
                case RewardType.ArenaMission:
                    return PvPSystem.Instance.IRewardList;
                case RewardType.ChampionshipCalendar:
                    ChampionshipCalendarInfo calendarData = Singleton<ChampionshipDataManager>.Instance
                        .GetData<ChampionshipCalendarInfo>(APIAccessForChampionship.ManagementKey.CALENDAR_INFO);
                    if (calendarData != null)
                    {
                        return calendarData.GetRewardList();
                    }
                    else
                    {
                        return new List<IRewardItem>();
                    }
                case RewardType.GuildRaidPersonalPoint:                         // ギルド大討伐の個人貢献度ランキング報酬
                    if (!masterDataManager.Instance.worldQuestData.EventRewardLists.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
                    {
                        return null;
                    }
                    return masterDataManager.Instance.worldQuestData.EventRewardLists[EventData.EVENT_TYPE.GUILD_RAID];
                case RewardType.GuildRaidPersonalRank:                          // ギルド大討伐の個人順位ランキング報酬
                    if (!masterDataManager.Instance.worldQuestData.EventPersonalRankRewardLists.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
                    {
                        return null;
                    }
                    // ギルド大討伐では仕組上、各ランキング（１位から３位など）は１つのランキングが２つに分割された状態になっている。
                    // そのため、以下の２つの処理を行っている。
                    // （１）[1]のみを参照する。
                    // （２）画面上の上限値を１０にし、処理が終わったら２０に戻す。
                    return masterDataManager.Instance.worldQuestData.EventPersonalRankRewardLists[EventData.EVENT_TYPE.GUILD_RAID][1];
                case RewardType.GuildRaidGuildRank:                             // ギルド大討伐のギルド順位ランキング報酬
                    if (!masterDataManager.Instance.worldQuestData.EventGuildRankRewardLists.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
                    {
                        return null;
                    }
                    // Picks the grade's list from the guild rank reward lists. GuildRaidGrade
                    // defaults to 1 when the window data does not supply it.
                    return masterDataManager.Instance.worldQuestData.EventGuildRankRewardLists[EventData.EVENT_TYPE.GUILD_RAID][GuildRaidGrade];
				
				case RewardType.EncounterScore:
					// EncounterScore has no stored source, so it uses the list passed in through
					// the window data under "rewardList". It is null when that list was not given.
					return UIUtil.GetData<List<IRewardItem>>( m_data, "rewardList", null );

                case RewardType.UndergroundCollabo:
                    {
                        var DicStage = masterDataManager.Instance.worldQuestData.StageDic;
                        int targetStageId = GetData<int>("StageId", 0);
                        // Without StageId in the window data this looks up stage 0. A missing
                        // stage gives null, which makes Initialize send the WORLD_STAGE_INFO
                        // request.
                        if (!DicStage.ContainsKey(targetStageId))
                        {
                            return null;
                        }

                        return DicStage[targetStageId].RewardItemList;
                    }
            }
            return null;
        }
    }
    //取引タイプ.(ギルド大討伐 0:指定なし 1:アクセサリー 2:宝箱 3:トロフィー)
    private int ExchangeType
    {
        // Returns -1 whenever no trade applies. SetupTrade shows the trade button only for values
        // above 0, so both -1 and 0 hide it. OnTapCoinExchange passes this value on unchanged.
        get
        {
            WorldQuestData worldQuestData = masterDataManager.Instance.worldQuestData;

            switch (Type)
            {
                case RewardType.GuildRaidPersonalPoint:
                        // For the personal point ranking, a BeforeNum of zero or more (the
                        // before-and-after animation case) disables trading. The rank types skip
                        // this check.
                        if (BeforeNum >= 0)
                        {
                            return (-1);
                        }
                        if (worldQuestData == null)
                        {
                            return (-1);
                        }
                        if (worldQuestData.GuildEvents == null)
                        {
                            return (-1);
                        }
                        if (!worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
                        {
                            return (-1);
                        }
                        return worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID].ExchangeType;

                case RewardType.GuildRaidPersonalRank:
                case RewardType.GuildRaidGuildRank:
                    if (worldQuestData == null)
                    {
                        return (-1);
                    }
                    if (worldQuestData.GuildEvents == null)
                    {
                        return (-1);
                    }
                    if (!worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
                    {
                        return (-1);
                    }
                    return worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID].ExchangeType;
            }
            return (-1);
        }
    }

    /// <summary>
    /// トロフィータイトルプロパティ.
    /// </summary>
    /// <value>トロフィータイトル.</value>
    private string TrophyTitle
    {
        get
        {
            // The caller's TrophyTitle wins when given. Otherwise, if the list has rewards, the
            // title is picked from the first reward's RequiredAssetValue, and unknown values
            // become an empty string. If no title was given and the list is empty, the field stays
            // null and is resolved again on the next read.
            if (_TrophyTitle == null)
            {
                _TrophyTitle = UIUtil.GetData<string>(m_data, "TrophyTitle", null);
                if (string.IsNullOrEmpty(_TrophyTitle) && RewardList != null && RewardList.Count > 0)
                {
                    // Only read when there is at least one reward.
                    switch (RewardList[0].RequiredAssetValue)
                    {
                        case AssetData.RAMBLE_SCORE_MAX:
                            _TrophyTitle = UIManager.LocalizeKey("COLLABO_SP_SCORE_7");
                            break;
                        case AssetData.SOLO_TOWER_BEST_SCORE:
                            _TrophyTitle = UIManager.LocalizeKey("SOLO_TOWER_RESULT_BEST_SCORE");
                            break;
                        default:
                            _TrophyTitle = string.Empty;
                            break;
                    }
                }
            }
            return _TrophyTitle;
        }
    }

    /// <summary>
    /// 現在のトロフィー数プロパティです.
    /// 長くなるので、直参照は禁止です.
    /// </summary>
    private int CurrentNum
    {
        // DivinePalace reads the live trophy count from the user's event profile. Every other type
        // uses CurrentNum from the window data, defaulting to 0.
        get
        {
            switch (Type)
            {
                case RewardType.DivinePalace:
                    return masterDataManager.Instance.userCompletionData.GetEventProfile().CurrentTrophies;
            }
            return GetData<int>("CurrentNum", 0);
        }
    }

    /// <summary>
    /// もしもの時用の更新前トロフィー数プロパティです.
    /// 長くなるので、直参照は禁止です.
    /// </summary>
    private int BeforeNum
    {
        get 
        {
            // A negative value, the default -1, means no earlier count was given. That selects the
            // plain scroll to the current reward. Zero or more switches Setup, LoadList and
            // SetupTrophy to the before-and-after animation, and the displayed count counts up
            // from this value.
            return GetData<int>("BeforeNum", -1);
        }
    }

    /// <summary>
    /// 背景テクスチャプロパティです.
    /// </summary>
    private Texture BgTexture
    {
        get
        {
            return UIUtil.GetData<Texture>(m_data, "BgTexture", null);
        }
    }

    /// <summary>
    /// 背景色プロパティです.
    /// </summary>
    private Color BgColor
    {
        get
        {
            return UIUtil.GetData<Color>(m_data, "BgColor", Util.convertColor(101, 101, 101));
        }
    }

    /// <summary>
    /// トロフィーテクスチャプロパティです.
    /// </summary>
    protected Texture TrophyTexture
    {
        get 
        {
            // Falls back to the item texture of the first reward's RequiredAssetValue. LoadList
            // reads this once per reward row and once per created widget, and each read
            // re-evaluates RewardList.
            Texture texture = GetData<Texture>("TrophyTexture", null);
            // Needs a non-empty list.
            return texture ?? AssetManager.GetItemTexture(RewardList[0].RequiredAssetValue);
        }
    }

    /// <summary>
    /// 専用背景を使う場合 true を返却します.
    /// </summary>
    private bool IsUseLineBg { get { return Type == RewardType.DivinePalace; } }

    /// <summary>
    /// 横線の色プロパティです.
    /// </summary>
    private Color LineColor
    {
        get
        {
            return UIUtil.GetData<Color>(m_data, "LineColor", Util.convertColor(106, 88, 197));
        }
    }

    /// <summary>
    /// 横の影の色プロパティです.
    /// </summary>
    private Color LineShadowColor
    {
        get
        {
            return UIUtil.GetData<Color>(m_data, "LineShadowColor", Util.convertColor(73, 47, 96));
        }
    }

    /// <summary>
    /// ギルド大討伐の表示グレード
    /// </summary>
    private int GuildRaidGrade { get { return GetData<int>("GuildRaidGrade", 1); } }

    /// <summary>
    /// 昇順にするか
    /// </summary>
    private bool IsAsc { get { return GetData<bool>("IsAsc", false); } }

    /// <summary>
    /// タイトルプロパティです.
    /// </summary>
    private string Title
    {
        get
        {
            string title = GetData<string>("Title", null);
            return title ?? UIManager.LocalizeKey("SOLO_TOWER_TOP_ARRIVAL_LIST");
        }
    }

    /// <summary>
    /// 現在の値表示に使うフォーマットプロパティです.
    /// </summary>
    private string CurrentNumFormat { get { return GetData<string>("CurrentNumFormat", "{0:n0}"); } }

    /// <summary>
    /// テクスチャ登録を行うデリゲートプロパティです.
    /// </summary>
    protected Action<UITexture, string> SetTexture { get { return GetData<Action<UITexture, string>>("SetTexture", null); } }

    /// <summary>
    /// ウィンドウを初期化します.
    /// </summary>
    /// <param name="data">モーダル化する際に渡された値.</param>
    /// <param name="cb">閉じる時に呼ばれるデリゲート.</param>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        // base.Initialize runs first so that GetData and m_data can be read by the panel setup and
        // by every property below.
        base.Initialize(data, cb);

        // Stacks the panels above the parent panel in this order: background, list, scroll bar,
        // touch blocker. The blocker ends up on top so it can swallow taps during the scroll
        // animations.
        SetPanelDepthByParent(m_scrolBgPanel, 1);
        SetPanelDepthByParent(m_scrollPanel, 2);
        SetPanelDepthByParent(m_scrollBarPanel, 3);
        SetPanelDepthByParent(m_touchBlockPanel, 4);

        // If no rewards are stored yet and this type can fetch them, the request is sent and Setup
        // is left to GetRewardListSuccess. Returning here keeps the list from being built twice.
        if (RewardList == null || RewardList.Count == 0)
        {
            if (GetRewardList != null)
            {
                GetRewardList();
                return;
            }
        }

        Setup();
    }

    /// <summary>
    /// 報酬情報要求成功時の処理.
    /// </summary>
    private void GetRewardListSuccess()
    {
        Setup();
    }

    /// <summary>
    /// 報酬情報要求失敗時の処理.
    /// </summary>
    private void GetRewardListFail()
    {
        // Each failure re-sends the same cached request until the count passes MaxRetryCount. Hide
        // is then attempted, and it returns without closing if the touch blocker panel is active.
        ++RetryCount;
        if (RetryCount > MaxRetryCount)
        {
            Hide();
        }
        else
        {
            if (GetRewardList != null)
            {
                GetRewardList();
            }
        }
    }

    /// <summary>
    /// ウィンドウをSetupします.
    /// </summary>
    protected virtual void Setup()
    {
        // LoadList must run before either coroutine starts. It fills m_paramList, the marker
        // flags, both scroll counts and the row widgets, and the coroutines then scroll to those
        // rows and search them for markers.
        UIUtil.SetText(m_titleLabel, Title);
        SetupBg();
        SetupTrophy();
        SetupTrade();
        LoadList();
        // Same BeforeNum sentinel as elsewhere: negative scrolls straight to the current reward,
        // otherwise the before-and-after animation plays.
        if (BeforeNum < 0)
        {
            StartCoroutine(MoveToCurrentReward());
        }
        else
        {
            StartCoroutine(MoveToBeforeReward());
        }
    }

    /// <summary>
    /// ギルドコイン設定
    /// </summary>
    private void SetupTrade()
    {
        if (m_TradeButton == null)
        {
            return;
        }
        if (m_TradeTexture == null)
        {
            return;
        }
        
        // ExchangeType is read once here and again whenever OnTapCoinExchange fires. For the three
        // guild raid types the button shows a fixed icon built from the LR rarity number.
        if (ExchangeType > 0)
        {
            m_TradeButton.SetActive(true);
            switch (Type)
            {
                case RewardType.GuildRaidPersonalPoint:
                case RewardType.GuildRaidPersonalRank:
                case RewardType.GuildRaidGuildRank:
                    string assetValue = ((int)MasterDataTable.COMMON_RARE_TYPE.LR).ToString();
                    AssetManager.GuildEvents.SetTexture(m_TradeTexture, "gEvent_icon_" + assetValue);
                    break;
            }
        }
        else
        {
            m_TradeButton.SetActive(false);
        }
    }

    /// <summary>
    /// 背景の設定を行います.
    /// </summary>
    private void SetupBg()
    {
        if (m_bgTexture == null)
        {
            return;
        }

        // With no BgTexture given, DivinePalace loads its own background and returns early. Its
        // background color and line colors are then left as they are in the prefab.
        if ((BgTexture == null) && (Type ==  RewardType.DivinePalace))
        {
            AssetManager.LoadingImages.SetTexture(m_bgTexture, "Single_DivineWorld_Bg");      // 神界ロジックのため、無名雲にテクスチャを設定する.
            return;
        }

        // For other types the given texture is assigned even if it is null. Color and line colors
        // use the data values or their defaults, and the dedicated line background is shown only
        // for DivinePalace.
        m_bgTexture.mainTexture = BgTexture;
        m_bgTexture.color = BgColor;
        UIUtil.SetActive(m_lineBg, IsUseLineBg);

        if (m_line != null)
        {
            m_line.color = LineColor;
        }

        if (m_lineShadow != null)
        {
            m_lineShadow.color = LineShadowColor;
        }
    }

    /// <summary>
    /// トロフィー情報を設定します.
    /// </summary>
    private void SetupTrophy()
    {
        // The title label is left untouched when TrophyTitle is null or empty.
        if (!string.IsNullOrEmpty(TrophyTitle))
        {
            UIUtil.SetText(m_trophyTitle, TrophyTitle);
        }

        if (m_trophyTexture == null)
        {
            return;
        }

        UIUtil.SetActive(m_noEntry, false);
        UIUtil.SetActive(m_trophyCount, true);

        // In the before-and-after case the label starts at BeforeNum. MoveOldMarkerOut later
        // counts it up to CurrentNum. CurrentNumFormat defaults to grouped digits with no
        // decimals, so 12345 shows as "12,345".
        if (BeforeNum >= 0)
        {
            m_trophyCount.text = string.Format(CurrentNumFormat, BeforeNum);
        }
        else
        {
            m_trophyCount.text = string.Format(CurrentNumFormat, CurrentNum);
        }

        switch (Type)
        {
            case RewardType.DivinePalace:
                UserItemData.SetItemTexture((int)MasterDataTable.LIMITED_TICKET_TYPE.ODIN_DIVINE_TICKET, m_trophyTexture);
                break;
            case RewardType.GuildRaidPersonalPoint:
            case RewardType.UndergroundCollabo:
                UIUtil.SetActive(m_trophyTexture, false);
                break;
            case RewardType.GuildRaidPersonalRank:
            case RewardType.GuildRaidGuildRank:
                UIUtil.SetActive(m_trophyTexture, false);
                // For the rank types, a CurrentNum of 0 or less is treated as not ranked. The
                // count is hidden and the no-entry object is shown in its place.
                if (CurrentNum <= 0)
                {
                    UIUtil.SetActive(m_trophyCount, false);
                    UIUtil.SetActive(m_noEntry, true);
                }
                break;
            // ArenaMission, ChampionshipCalendar and EncounterScore land here. They use
            // TrophyTexture, which reads the first reward when no texture was given.
            default:
                m_trophyTexture.mainTexture = TrophyTexture;
                break;
        }
    }

    /// <summary>
    /// スクロール距離を取得します.
    /// </summary>
    /// <returns>スクロール距離.</returns>
    protected virtual float GetScrollDistance()
    {
        // The target row is kept two rows below the top of the view, and -1 means no scroll.
        // Example: count 5, itemSize 100 and wrap content at local y 0 give (5 - 2) * 100 + 0 =
        // 300. A count of 2 or less gives -1.
        return m_itemScrollCount > 2 ? (m_itemScrollCount - 2) * m_wrapContent.itemSize + m_wrapContent.transform.localPosition.y : -1.0f;
    }

    /// <summary>
    /// Same formula as GetScrollDistance, applied to the before-update row count.
    /// </summary>
    protected virtual float GetBeforeScrollDistance()
    {
        return m_itemBeforeScrollCount > 2 ? (m_itemBeforeScrollCount - 2) * m_wrapContent.itemSize + m_wrapContent.transform.localPosition.y : -1.0f;
    }

    /// <summary>
    /// 今回の挑戦結果の獲得トロフィー報酬まで自動でスクロールします.
    /// </summary>
    /// <returns></returns>
    private IEnumerator MoveToCurrentReward()
    {
        // The list is checked before clamping because the clamp and the time calculation both need
        // RewardList.Count.
        if (RewardList == null)
        {
            Debug.LogError("No reward data!!");
            yield break;
        }

        // Caps the count at two less than the number of rewards. Example: with 10 rewards a count
        // of 12 becomes 8.
        m_itemScrollCount = Mathf.Clamp(m_itemScrollCount, 0, RewardList.Count - 2);

        float distance = GetScrollDistance();
        float originalHeight = m_wrapContent.transform.localPosition.y;
        // Scroll time grows by one second per ten rows, within 1 to 3 seconds. Example: 25 rows
        // gives 2.5 s and 4 rows gives 1 s.
        float scrollTime = Mathf.Clamp(m_itemScrollCount / 10.0f, 1.0f, 3.0f);

        Debug.LogWarning("MoveToCurrentReward: distance " + distance + "  originalHeight: " + originalHeight);

        // When there is nothing to scroll, the blocker is turned off and the scroll bar shown
        // straight away, so Hide works again.
        if (distance > 0.0f )
        {
            m_touchBlockPanel.gameObject.SetActive(true);       // スクロール中はタップ禁止
            m_scrollBarPanel.gameObject.SetActive(false);       // スクロールバーを一旦非表示

            yield return new WaitForSeconds(0.5f);

            iTween.MoveTo(m_wrapContent.gameObject, iTween.Hash(
                "name", "RewardScroll",
                "y", distance,
                "time", scrollTime,
                "islocal", true,
                "onupdate",
                 new Action<float>((value) =>
                 {
                     m_wrapContent.WrapContent(false, true); // 垂直方向に強制リラップ
                 }),
                 "oncomplete",
                 new Action<float>((value) =>
                 {
                     Debug.LogWarning("MoveToCurrentReward - finish");
                     // The tween moves the wrap content itself. On completion that displacement is
                     // moved into the scroll view and the wrap content is put back at its original
                     // height. Later drags then start from the scrolled position without the
                     // offset being counted twice.
                     var offset = m_wrapContent.transform.localPosition.y - originalHeight;
                     m_wrapContent.transform.localPosition = Vector3.up * originalHeight;

                     m_scrollView.MoveRelative(Vector3.up * offset);

                     m_wrapContent.SetProcessOnScroll(false);

                     m_scrollBarPanel.gameObject.SetActive(true);       // スクロールバーを再表示
                     m_touchBlockPanel.gameObject.SetActive(false);     // 演出が終わったのでタップ可能状態に戻す
                 })));
        }
        else
        {
            m_touchBlockPanel.gameObject.SetActive(false);     // 演出が終わったのでタップ可能状態に戻す
            m_scrollBarPanel.gameObject.SetActive(true);       // スクロールバーを再表示
        }
     }

    private IEnumerator MoveToBeforeReward()  // !MoveToCurrentReward()と比べて、タイミング調整入っている以外は、分岐条件で分離結合してもいいかもしれない.
    {
        if (RewardList == null)
        {
            Debug.LogError("No reward data!!");
            yield break;
        }

        m_itemScrollCount = Mathf.Clamp(m_itemScrollCount, 0, RewardList.Count - 2);
        m_itemBeforeScrollCount = Mathf.Clamp(m_itemBeforeScrollCount, 0, RewardList.Count - 2);

        // Scrolls down to the row for BeforeNum first, then slides back up toward the current
        // reward while the count animates.
        float distance = GetBeforeScrollDistance();

        // Computes the way back. Example: itemSize 100, m_itemScrollCount 3 and
        // m_itemBeforeScrollCount 7 give topItemOffset 3, itemDiffCount 4, diffSize 400 and
        // returndistance -400. When m_itemScrollCount is 2 or less, topItemOffset is 2.
        int topItemOffset = (m_itemScrollCount <= 2) ? 2 : m_itemScrollCount;
        int itemDiffCount = Mathf.Max(0, m_itemBeforeScrollCount - topItemOffset);
        float diffSize = itemDiffCount * m_wrapContent.itemSize;
        float returndistance = -diffSize;
        float originalHeight = m_wrapContent.transform.localPosition.y;
        float scrollTime = Mathf.Clamp(m_itemBeforeScrollCount / 10.0f, 1.0f, 3.0f);
        // Return time is one second per six rows, within 0.5 to 3 seconds. With 4 rows that is
        // about 0.67 s. The count-up passed to MoveOldMarkerOut runs 0.25 s longer than this.
        float scrollTimeReturn = Mathf.Clamp(itemDiffCount / 6.0f, 0.5f, 3.0f);

        Debug.LogWarning("MoveToBeforeReward: distance " + distance + "  originalHeight: " + originalHeight + "  returndistance: " + returndistance);

        if (distance > 0.0f)
        {
            m_touchBlockPanel.gameObject.SetActive(true);       // スクロール中はタップ禁止
            m_scrollBarPanel.gameObject.SetActive(false);       // スクロールバーを一旦非表示

            yield return new WaitForSeconds(0.5f);

            iTween.MoveTo(m_wrapContent.gameObject, iTween.Hash(
                "name", "RewardScroll",                         // 1

                "y", distance,                                  // 2
                "time", scrollTime,                             // 3
                "islocal", true,                                // 4
                "onupdate",
                 new Action<float>((value) =>                   // 5
                 {
                     m_wrapContent.WrapContent(false, true);    // 垂直方向に強制リラップ
                 }),
                 "oncomplete",
                 new Action<float>((value) =>                   // 6
                 {
                     Debug.LogWarning("MoveToBeforeReward - finish");

                     float offset = m_wrapContent.transform.localPosition.y - originalHeight;

                     m_wrapContent.transform.localPosition = Vector3.up * originalHeight;

                     m_scrollView.MoveRelative(Vector3.up * offset);  // その時のままの状態でスクロールの持ち高設定

                     // Starts the old marker's exit: a 0.25 s delay plus a 0.75 s slide. The
                     // return scroll below waits 1.25 s, so it begins after the marker has left.
                     MoveOldMarkerOut(scrollTimeReturn + 0.25f);

                     // Target local y is returndistance, so with the wrap content back at local y
                     // 0 the list moves by -400 in the earlier example. The linear ease keeps the
                     // scroll in step with the count animation.
                     iTween.MoveTo(m_wrapContent.gameObject, iTween.Hash(
                        "name", "RewardScrollReturn",   // 1

                        "delay", 0.25f + 1.0f,           // 2 マーカーが出てくるまで待つ
                        "y", returndistance,                // 3
                        "time", scrollTimeReturn,           // 4 
                        "islocal", true,                    // 5
                        "easetype", iTween.EaseType.linear,  // 6
                        "onupdate",
                         new Action<float>((x) =>           // 7
                         {
                             m_wrapContent.WrapContent(false, true);    // 垂直方向に強制リラップ
                         }),
                         "oncomplete",
                         new Action<float>((x) =>               // 8
                         {
                             Debug.LogWarning("MoveToBeforeReward 2 - finish");

                             float offset2 = m_wrapContent.transform.localPosition.y - originalHeight;

                             m_wrapContent.transform.localPosition = Vector3.up * originalHeight;

                             m_scrollView.MoveRelative(Vector3.up * offset2); // その時のままの状態でスクロールの持ち高設定

                             m_wrapContent.SetProcessOnScroll(false);

                             m_scrollBarPanel.gameObject.SetActive(true);       // スクロールバーを再表示
                             m_touchBlockPanel.gameObject.SetActive(false);     // 演出が終わったのでタップ可能状態に戻す

                             MoveNewMarkerIn();
                         }))
                     );
                 })));
        }
        else
        {
            // Without a scroll, the old marker exit, count-up and new marker entry are chained
            // through callbacks. Those callbacks run only from iTween completions, so they need a
            // marker to be found.
            MoveOldMarkerOut(scrollTimeReturn + 0.25f, () =>
            {
                MoveNewMarkerIn(scrollTimeReturn + 0.25f, () =>
                 {
                     m_touchBlockPanel.gameObject.SetActive(false);             // 演出が終わったのでタップ可能状態に戻す
                     m_scrollBarPanel.gameObject.SetActive(true);               // スクロールバーを再表示
                 });
            });
        }
    }

    /// <summary>
    /// Slides the row's current marker off to the left, then counts the trophy label up from
    /// BeforeNum to CurrentNum over scrollTime. The looping gauge sound is stopped when the count
    /// ends. If no marker is found, nothing runs, including cb.
    /// </summary>
    private void MoveOldMarkerOut(float scrollTime, Action cb = null)
    {
        var prevActiveMarker = FindActiveMarker();

        if (prevActiveMarker != null)
        {
            var prevTpos = prevActiveMarker.GetComponent<TweenPosition>();
            // The marker's TweenPosition is disabled so it does not fight the iTween move.
            prevTpos.enabled = false;
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE);
            iTween.MoveTo(prevActiveMarker, iTween.Hash(
                        "name", "RewardScrollReturnMarker", // 1
                        "delay", 0.25f,                   // 2
                        "x", (-200),                        // 3
                        "time", 0.75f,                          // 4 
                        "islocal", true,                    // 5
                         "oncomplete",
                         new Action<float>((x) =>           // 7
                         {
                             GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true);

                             // The count-up starts only after the marker has left, so the
                             // displayed value changes while the list scrolls back.
                             m_trophyCount.InterpolateNumbers(
                                 BeforeNum, CurrentNum, scrollTime, 
                                 () => { GameSoundManager.Instance.stopLoopSe(); },
                                 0, CurrentNumFormat, GameSoundManager._SOUND_SE._SOUND_SE_NONE
                             );

                             if (cb != null)
                             {
                                 cb();
                             }
                         }))
                     );
        }
    }
    /// <summary>
    /// Mirrors MoveOldMarkerOut. It puts the next marker at x -200, slides it back to its prefab x
    /// after delay + 0.25 s, and then restarts its own TweenPosition.
    /// </summary>
    private void MoveNewMarkerIn(float delay = 0.0f, Action cb = null)  // !MoveOldMarkerOut()と比対称性を持たせている.
    {
        var nextActiveMarker = FindNextMarker();

        // The cast uses Unity's null check on the GameObject, so a destroyed marker counts as
        // absent.
        if ((bool)nextActiveMarker)
        {
            nextActiveMarker.SetActive(true);

            var nextTpos = nextActiveMarker.GetComponent<TweenPosition>();
            nextTpos.enabled = false;

            // Keeps the marker's resting x before it is moved off to -200, so the tween can return
            // it there.
            var nextTposX = nextActiveMarker.transform.localPosition.x;
            nextActiveMarker.transform.localPosition = new Vector3(-200, nextActiveMarker.transform.localPosition.y, nextActiveMarker.transform.localPosition.z);

            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE);
            iTween.MoveTo(nextActiveMarker, iTween.Hash(
                        "name", "RewardScrollReturnMarker", // 1
                        "delay", delay + 0.25f,                   // 2
                        "x", nextTposX,                       // 3
                        "time", 0.75f,                          // 4 
                        "islocal", true,                    // 5
                         "oncomplete",
                         new Action<float>((next) =>           // 7
                         {
                             // TweenPosition is turned back on only after iTween finishes, so the
                             // two animations never move the marker at the same time.
                             nextTpos.enabled = true;
                             nextTpos.PlayForward();

                             if (cb != null)
                             {
                                 cb();
                             }
                         }))
                     );
        }
    }

    /// <summary>
    /// Only the row widgets that exist are searched, six at most. The first row holding a marker
    /// gives it up through RemoveMarker, so a second call finds the next one or null.
    /// </summary>
    private GameObject FindActiveMarker()
    {
        foreach (Transform child in m_wrapContent.transform)
        {
            ListPartDivinePalaceReward half = child.GetComponent<ListPartDivinePalaceReward>();
            if (half.GetNextMarker() != null)
            {
                GameObject marker = half.GetNextMarker();
                half.RemoveMarker();
                return marker;
            }
        }
        return null;
    }

    /// <summary>
    /// First asks each row in child order to set its next marker and takes the first that has one.
    /// Only if none does, it falls back to the first row holding a current marker and switches that
    /// row to use it.
    /// </summary>
    private GameObject FindNextMarker()
    {
        foreach (Transform child in m_wrapContent.transform)
        {
            ListPartDivinePalaceReward half = child.GetComponent<ListPartDivinePalaceReward>();
            half.SetNextMarker();
            if (half.GetNextMarker() != null)
            {
                GameObject marker = half.GetNextMarker();
                return marker;
            }
        }

        foreach (Transform child in m_wrapContent.transform)
        {
            ListPartDivinePalaceReward half = child.GetComponent<ListPartDivinePalaceReward>();
            if (half.GetCurrentMarker() != null)
            {
                GameObject marker = half.GetCurrentMarker();
                half.SetUseCurrent();
                return marker;
            }
        }

        return null;
    }

    /// <summary>
    /// ウィンドウを閉じます.
    /// </summary>
    public override void Hide()
    {
        // Closing is ignored while the touch blocker is active, so neither a tap nor the retry
        // limit can close the window mid-animation.
        if (m_touchBlockPanel.gameObject.activeSelf)
        {
            return;
        }
        base.Hide();
    }

    /// <summary>
    /// 報酬リストを作成します.
    /// </summary>
    private void LoadList()
    {
        // m_paramList is cleared on each call, but the scroll counts and m_partList are not reset
        // here.
        if (RewardList == null)
        {
            Debug.LogError("No reward data!!");
            return;
        }

        m_paramList.Clear();

        // 報酬情報セットアップ
        Dictionary<string, object> markerTargetParam = null;
        bool isFirst = true;
        // Before-marker tracking is turned on only when an earlier count was given.
        bool isFirstBefore = (BeforeNum >= 0);
        foreach (IRewardItem item in RewardList)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("RewardItem", item);
            param.Add("RequiredTrophies", item.DisplayRequiredNum);
            DropItem dItem = new DropItem((AssetData.CATEGORY)item.AssetCategoryId, item.AssetValue, item.Message, DropItem.ITEM_STATE.NONE, 0);
            dItem.Num = item.AssetNum;

            param.Add("DropItem", dItem );
            param.Add("TrophyTexture", TrophyTexture);
            param.Add("RewardType", Type);
            param.Add("CurrentNum", CurrentNum);
            param.Add("BeforeNum", BeforeNum);

            // The first reward the current count reaches puts its marker on the row before it:
            // IsMarker in the normal case, IsNextMarker in the before case. Example: IsAsc false,
            // thresholds 500, 300, 100 and CurrentNum 350. The 500 row is skipped and adds 1 to
            // m_itemScrollCount; the 300 row matches, so the 500 row gets the marker and the 300
            // row gets IsCurrent.
            if (NumCheck(CurrentNum, item) && isFirst)
            {
                if (BeforeNum < 0)       // 通常時はＩＮ表示
                {
                    if (markerTargetParam != null)
                    {
                        markerTargetParam.Add("IsMarker", true);
                    }
                }
                else
                {
                    if (markerTargetParam != null)
                    {
                        markerTargetParam.Add("IsNextMarker", true);
                    }
                }
                // IsCurrent is set only for a positive count, so a count of 0 highlights no row
                // even when it satisfies the check.
                if (CurrentNum > 0)
                {
                    param.Add("IsCurrent", true);
                }

                isFirst = false;
            }

            // Rows before the first reached reward each add one to the scroll count. After a match
            // isFirst is false and counting stops.
            if (isFirst)
            {
                ++m_itemScrollCount;
            }

                // Same marking pass for BeforeNum. The row before the first reward that the
                // earlier count reached gets IsMarker, which is the marker MoveOldMarkerOut later
                // slides out.
                if (NumCheck(BeforeNum, item) && isFirstBefore)       // もしもの時用更新前の～
                {
                    if (markerTargetParam != null)
                    {
                        markerTargetParam.Add("IsMarker", true);
                    }
                    isFirstBefore = false;
                }

                 if (isFirstBefore)
                {
                    ++m_itemBeforeScrollCount;
                }

            m_paramList.Add(param);

            markerTargetParam = param;
        }

        // If the current or earlier count reached no reward, the last row gets IsMarker, so an
        // unreached list marks its final entry.
        if ((isFirst == true) || (isFirstBefore == true))
        {
            if (markerTargetParam != null)
            {
                markerTargetParam.Add("IsMarker", true);
                isFirst = false;
            }
        }

        // 報酬リストアイテムを必要個数生成
        const int NUM_FIRST_CREATE = 6;
        // Creates at most six row widgets, the first six rewards, each stacked one itemSize lower
        // than the last. The wrap content then recycles these for the whole list.
        for (int i=0; i<RewardList.Count && i<NUM_FIRST_CREATE; ++i)
        {
            var param = new Dictionary<string, object>();
            param.Add("TrophyTexture", TrophyTexture);
            ListPartDivinePalaceReward list =
                (ListPartDivinePalaceReward)UIManager.LoadCommonWidget("ListPartDivinePalaceReward", param, m_wrapContent.transform);
            m_partList.Add(list);

            GameObject obj = list.gameObject;
            // Rows go downward. Example: itemSize 100 puts row 0 at y 0, row 1 at -100 and row 5
            // at -500.
            float downAdjustTransform = m_wrapContent.itemSize * (-i);
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, downAdjustTransform, 0.0f);
            UpdateRewardListPart(obj, i, i);
        }

        // リストアイテムのデータをセットして、初期化作業を行う
        m_wrapContent.ResetFirstTime();
        // The wrap content indexes downward rows as negative. With 10 rewards minIndex is -9, and
        // UpdateRewardListPart maps real index -9 to m_paramList[9].
        m_wrapContent.onInitializeItem = UpdateRewardListPart;
        m_wrapContent.minIndex = -(RewardList.Count - 1);
        m_wrapContent.InitialSetup();
    }

    /// <summary>
    /// IsAsc defaults to false, where a reward is reached when num is at least its
    /// RequiredAssetNum: 350 reaches 300 but not 500. With IsAsc true the comparison flips, so 3
    /// reaches a required value of 10 but not 1.
    /// </summary>
    private bool NumCheck(int num, IRewardItem item)
    {
        if (IsAsc)
        {
            return (num <= item.RequiredAssetNum);
        }
        return (num >= item.RequiredAssetNum);
    }

    /// <summary>
    /// リストアイテム更新コールバックです.
    /// </summary>
    /// <param name="gobj">アイテムプレハブ.</param>
    /// <param name="index">インデックス.</param>
    /// <param name="realIndex">実インデックス.</param>
    public void UpdateRewardListPart(GameObject gobj, int index, int realIndex)
    {
        // Indexes beyond m_paramList are ignored, so the recycled row keeps its previous data.
        realIndex = realIndex < 0 ? -realIndex : realIndex;     // インデックスを負でも正でも対応できるようにする.

        // リストアイテムにデータをセットして更新にする
        if (realIndex >= 0 && realIndex < m_paramList.Count)
        {
            Dictionary<string, object> param = m_paramList[realIndex];
            ListPartDivinePalaceReward list = gobj.GetComponent<ListPartDivinePalaceReward>();
            if (list != null)
            {
                list.UpdateData(param);
            }
        }
    }

    /// <summary>
    /// 　交換が押された時のコールバックです.
    /// </summary>
    public void OnTapCoinExchange()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        // The value passed on is -1 whenever ExchangeType finds no trade for this reward type.
        param.Add("Type", ExchangeType);
        UIManager.ShowModal("PopupTrade", param);
    }
}
