/*
 * Displays the guild raid panel: a boss portrait, the remaining active time and HP while the boss
 * is alive, and two tabs, guild and personal, each with a ranking, a best time or points, and
 * reward icons. Every value comes from the widget's data dictionary: "DailyInfo" and "TopInfo"
 * objects, textures, and callbacks that open reward and ranking screens. Setup rebuilds the boss
 * section and both tabs on Initialize and OnUpdateData, while a tab tap changes CurrentTab and
 * rebuilds only the two tabs. A pressed flag, read and written through the "IsButtonPressed" and
 * "SetButtonPressed" delegates in the data, refuses further taps until an opened screen's close
 * action clears it. Update refreshes the active time label every frame while the boss has HP left.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetGuildRaid : UICommonWidget
{
    [Header("For BossInfo")]
    [SerializeField] private UITexture BossTexture;
    [SerializeField] private GameObject ActiveTimeParent;
    [SerializeField] private UILabel ActiveTimeLabel;
    [SerializeField] private GameObject BossHpParent;
    [SerializeField] private UILabel BossHpLabel;
    [SerializeField] private UIProgressBar BossHpBar;
    [SerializeField] private GameObject TargetTimeParent;
    [Header("For GuildTab")]
    [SerializeField] private GameObject GuildTabButton;
    [SerializeField] private GameObject GuildTabObject;
    [SerializeField] private GameObject GuildParent;
    [SerializeField] private UITexture GuildBannerTexture;
    [SerializeField] private GameObject GuildBestTimeParent;
    [SerializeField] private UITexture BestTimeTexture;
    [SerializeField] private UILabel GuildBestTimeLabel;
    [SerializeField] private UILabel GuildNoTimeLabel;
    [SerializeField] private UILabel GuildNoChallengeLabel;
    [SerializeField] private UISprite GuildRankingSprite;
    [SerializeField] private UILabel GuildRankingLabel;
    [SerializeField] private GameObject GuildRewardIcon;
    [SerializeField] private UILabel GuildRewardDescriptionTitleLabel;
    [SerializeField] private UILabel GuildRewardDescriptionLabel;
    [SerializeField] private UILabel GuildRewardNumLabel;
    [Header("For PersonalTab")]
    [SerializeField] private GameObject PersonalTabButton;
    [SerializeField] private GameObject PersonalTabObject;
    [SerializeField] private GameObject PersonalParent;
    [SerializeField] private UILabel PersonalPointLabel;
    [SerializeField] private GameObject PersonalPointRewardParent;
    [SerializeField] private UILabel PersonalPointRewardFin;
    [SerializeField] private GameObject PersonalPointRewardIcon;
    [SerializeField] private UILabel PersonalPointRewardDescriptionLabel;
    [SerializeField] private UILabel PersonalPointRewardNumLabel;
    [SerializeField] private UILabel PersonalNoChallengeLabel;
    [SerializeField] private UISprite PersonalRankingSprite;
    [SerializeField] private UILabel PersonalRankingLabel;
    [SerializeField] private GameObject PersonalRankingRewardIcon;
    [SerializeField] private UILabel PersonalRankingRewardDescriptionLabel;
    [SerializeField] private UILabel PersonalRankingRewardNumLabel;

    /// <summary>
    /// Not reset by OnUpdateData, so a data refresh keeps the tab the user picked.
    /// </summary>
    private TabType CurrentTab = TabType.Guild;

    // mode
    private enum TabType
    {
        Guild,
        Personal
    }

    // 最高成績情報
    private GuildEventInfo_Raid TopInfo { get { return GetData("TopInfo", (GuildEventInfo_Raid)null); } }

    // デイリー情報
    private RaidDailyInfo DailyInfo { get { return GetData("DailyInfo", (RaidDailyInfo)null); } }

    // 常にバナー表示するか
    private bool IsDisplayBanner
    {
        // Not in a guild, or no DailyInfo, shows the banner. When no daily time remains, the
        // best-time board is shown instead. Otherwise the banner stays only until the first
        // personal challenge. For example, time left with a challenge count of 2 gives false.
        get
        {
            // ギルドに入っていない、または
            if (!GuildManager.Instance.IsInGuild())
                return true;

            // DailyInfo is fetched from the data dictionary again on every access, so the values
            // always follow the latest data.
            if (DailyInfo == null)
                return true;

            // その日の残り時間がない場合は表示しない
            if (DailyInfo.RemainingDailyTime <= 0)
                return false;

            // 一度も挑戦していない
            return DailyInfo.PersonalChallengeCount == 0;
        }
    }

    // 討伐体情報
    private RaidDailyInfo.Difficulty? CurrentMode
    {
        // Null when DailyInfo is missing.
        get { return DailyInfo?.GetActiveDifficulty(); }
    }

    // モンスターID
    private int BossMonsterId
    {
        // Falls back to 0 when DailyInfo is missing, and that 0 is still passed to
        // SetMonsterTexture.
        get { return DailyInfo?.BossMonsterId ?? 0; }
    }

    // ボス情報
    private RaidBossInfo ActiveBossData { get { return DailyInfo?.ActiveBossData; } }

    // ボタン押下状態
    private bool IsButtonPressed
    {
        get
        {
            // The flag lives with whoever supplies these delegates, not in this widget.
            System.Func<bool> getter = UIUtil.GetData<System.Func<bool>>(m_data, "IsButtonPressed");
            // Without a getter the flag reads false, so taps are never refused.
            return getter?.Invoke() ?? false;
        }
        set
        {
            // Without a setter the assignment is dropped.
            System.Action<bool> setter = UIUtil.GetData<System.Action<bool>>(m_data, "SetButtonPressed");
            setter?.Invoke(value);
        }
    }

    // 報酬詳細表示コールバック
    private System.Action<System.Action> OpenReward { get { return GetData("OpenReward", (System.Action<System.Action>)null); } }

    // 最速記録一覧表示コールバック
    private System.Action<RaidDailyInfo, System.Action> OpenRanking { get { return GetData("OpenRanking", (System.Action<RaidDailyInfo, System.Action>)null); } }

    // 個人最速記録一覧表示コールバック
    private System.Action<RaidDailyInfo, System.Action> OpenPersonalRanking { get { return GetData("OpenPersonalRanking", (System.Action<RaidDailyInfo, System.Action>)null); } }

    // PP報酬一覧表示コールバック
    private System.Action<RaidDailyInfo, System.Action> OpenPersonalRewardList { get { return GetData("OpenPersonalRewardList", (System.Action<RaidDailyInfo, System.Action>)null); } }

    // 個人順位報酬一覧表示コールバック
    private System.Action<RaidDailyInfo, System.Action> OpenPersonalRankRewardList { get { return GetData("OpenPersonalRankRewardList", (System.Action<RaidDailyInfo, System.Action>)null); } }

    // ギルド順位報酬一覧表示コールバック
    private System.Action<RaidDailyInfo, System.Action> OpenGuildRankRewardList { get { return GetData("OpenGuildRankRewardList", (System.Action<RaidDailyInfo, System.Action>)null); } }

    // 活動時間テキスト
    private string ActiveTime { get { return DailyInfo?.ActiveTimeFormatted ?? string.Empty; } }

    // BOSSHPテキスト
    private string BossHp
    {
        get
        {
            // An absent or defeated boss gives empty text.
            if (ActiveBossData == null) return string.Empty;
            if (ActiveBossData.CurrentHp <= 0) return string.Empty;
            // "n0" adds group separators with no decimals, e.g. 1234567 becomes "1,234,567" in an
            // English culture.
            return ActiveBossData.CurrentHp.ToString("n0");
        }
    }

    // BOSSHP割合
    private float BossHpProgress
    {
        get
        {
            // No boss, a defeated boss, or a MaxHp of 0 shows a full bar, and the MaxHp check also
            // prevents a division by zero.
            if (ActiveBossData == null) return 1f;
            if (ActiveBossData.CurrentHp <= 0) return 1f;
            if (ActiveBossData.MaxHp == 0) return 1f;
            // For example, 2500 of 10000 HP gives 0.25, and the ratio is clamped to the 0 to 1
            // range.
            return Mathf.Clamp01((float)ActiveBossData.CurrentHp / (float)ActiveBossData.MaxHp);
        }
    }

    // バナーテクスチャ
    private Texture GuideBanner { get { return GetData("GuideBanner", (Texture)null); } }

    // 最速記録テクスチャ
    private Texture BestTimeBoard { get { return GetData("BestTimeBoard", (Texture)null); } }

    // 最速記録
    private string BestTime { get { return DailyInfo?.GuildBestTimeFormatted ?? string.Empty; } }

    // ギルドランク
    private string Rank { get { return DailyInfo?.GuildRanking.ToString("n0") ?? string.Empty; } }

    // 個人ポイント
    private string PersonalPoint { get { return TopInfo != null ? string.Format(UIManager.LocalizeKey("GUILD_RAID_TOP_POINT"), TopInfo.PersonalTotalDamage) : string.Empty; } }

    // 個人順位
    private string PersonalRank { get { return TopInfo?.PersonalRanking.ToString("n0") ?? string.Empty; } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="cb">Cb.</param>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        // Base runs first so the GetData lookups in Setup read the new dictionary.
        base.Initialize(data, cb);

        // セットアップ
        Setup();
    }

    //--------------------------------------------------
    // データ差し替え時処理
    //--------------------------------------------------
    protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb = null)
    {
        base.OnUpdateData(data, cb);

        // セットアップ
        Setup();
    }

    //--------------------------------------------------
    // アップデート
    //--------------------------------------------------
    void Update()
    {
        // Runs every frame so the remaining time counts down on screen.
        UpdateActiveTimeLabel();
    }

    /// <summary>
    /// 活動時間ラベルの更新
    /// </summary>
    void UpdateActiveTimeLabel()
    {
        // Same alive condition under which SetupBossInfo shows ActiveTimeParent.
        if (ActiveBossData == null) return;
        if (ActiveBossData.CurrentHp <= 0) return;
        UIUtil.SetText(ActiveTimeLabel, ActiveTime);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Setup()
    {
        // ボスのセットアップ
        SetupBossInfo();

        // ギルドタブのセットアップ
        SetupGuildTab();

        // 個人タブのセットアップ
        SetupPersonalTab();
    }

    /// <summary>
    /// ボス情報部パーツのセットアップ
    /// </summary>
    void SetupBossInfo()
    {
        // Loads the boss image into BossTexture; the next line relies on mainTexture being set by
        // this call.
        MonsterManager.SetMonsterTexture(BossMonsterId, BossTexture, null, true, false);
        // Keeps the height and derives the width from the image's aspect ratio. For example,
        // height 300 and a 512x256 image give width 600.
        BossTexture.width = (int)(BossTexture.height * ((float)BossTexture.mainTexture.width / BossTexture.mainTexture.height));

        // An alive boss shows the time and HP; otherwise only TargetTimeParent is shown.
        if (ActiveBossData != null && ActiveBossData.CurrentHp > 0)
        {
            UIUtil.SetActive(ActiveTimeParent, true);
            UIUtil.SetText(ActiveTimeLabel, ActiveTime);
            UIUtil.SetActive(BossHpParent, true);
            UIUtil.SetText(BossHpLabel, BossHp);
            if (BossHpBar != null) BossHpBar.value = BossHpProgress;
            UIUtil.SetActive(TargetTimeParent, false);
        }
        else
        {
            UIUtil.SetActive(ActiveTimeParent, false);
            UIUtil.SetActive(BossHpParent, false);
            UIUtil.SetActive(TargetTimeParent, true);
        }
    }


    /// <summary>
    /// ギルドタブのセットアップ
    /// </summary>
    void SetupGuildTab()
    {
        // The active tab hides its own button and shows its content, while the other tab does the
        // reverse in its own method.
        if (CurrentTab == TabType.Guild)
        {
            // ギルドランキング表示
            UIUtil.SetActive(GuildTabButton, false);
            UIUtil.SetActive(GuildTabObject, true);
            UIUtil.SetActive(GuildParent, true);

            // Chooses between the guide banner and the best-time board.
            if (IsDisplayBanner)
            {
                UIUtil.SetActive(GuildBestTimeParent, false);
                if (UIUtil.SetActive(GuildBannerTexture, true)) GuildBannerTexture.mainTexture = GuideBanner;
            }
            else
            {
                UIUtil.SetActive(GuildBestTimeParent, true);
                UIUtil.SetActive(GuildBannerTexture, false);
                if (BestTimeTexture != null) BestTimeTexture.mainTexture = BestTimeBoard;
                // Reached only when IsDisplayBanner is false, and that property returns true
                // whenever DailyInfo is null, so DailyInfo is set here.
                if (DailyInfo.GuildRanking > 0)
                {
                    // A guild with no ranking has no best time yet, so the no-time label is shown
                    // instead.
                    UIUtil.SetActive(GuildBestTimeLabel, true);
                    UIUtil.SetText(GuildBestTimeLabel, BestTime);
                    UIUtil.SetActive(GuildNoTimeLabel, false);
                }
                else
                {
                    UIUtil.SetActive(GuildBestTimeLabel, false);
                    UIUtil.SetActive(GuildNoTimeLabel, true);
                }
            }

            if (DailyInfo != null && DailyInfo.GuildRanking > 0)
            {
                // Ranks 1 to 3 use a sprite named by the two-digit rank, e.g. rank 2 gives
                // "Ranking_Icon_02"; lower ranks show the number as text.
                if (DailyInfo.GuildRanking <= 3)
                {
                    UIUtil.SetActive(GuildRankingSprite, true);
                    UIUtil.SetSprite(GuildRankingSprite, string.Format("Ranking_Icon_{0:D2}", DailyInfo.GuildRanking));
                    UIUtil.SetActive(GuildRankingLabel, false);
                    UIUtil.SetActive(GuildNoChallengeLabel, false);
                }
                else
                {
                    UIUtil.SetActive(GuildRankingSprite, false);
                    UIUtil.SetActive(GuildRankingLabel, true);
                    UIUtil.SetText(GuildRankingLabel, Rank);
                    UIUtil.SetActive(GuildNoChallengeLabel, false);
                }
            }
            else
            {
                // No data or a ranking of 0 or less counts as not having challenged.
                UIUtil.SetActive(GuildRankingSprite, false);
                UIUtil.SetActive(GuildRankingLabel, false);
                UIUtil.SetActive(GuildNoChallengeLabel, true);
            }

            // With no reward, the reward widgets keep whatever they showed before.
            if (DailyInfo != null && DailyInfo.GuildRankReward != null)
            {
                SetupRewardIcon(GuildRewardIcon, DailyInfo.GuildRankReward);
                // Inserts the event day number into the localized title.
                UIUtil.SetText(GuildRewardDescriptionTitleLabel, string.Format(UIManager.LocalizeKey("GUILD_RAID_REWARD_DESCRIPTION_TITLE"), DailyInfo.Day));
                UIUtil.SetText(GuildRewardDescriptionLabel, DailyInfo.GuildRankReward.Message);
                // For example, 1500 becomes "x1,500".
                UIUtil.SetText(GuildRewardNumLabel, string.Format("x{0:n0}", DailyInfo.GuildRankReward.AssetNum));
            }
        }
        else
        {
            // ギルドランキング非表示
            UIUtil.SetActive(GuildTabButton, true);
            UIUtil.SetActive(GuildTabObject, false);
            UIUtil.SetActive(GuildParent, false);
        }
    }

    /// <summary>
    /// 個人タブのセットアップ
    /// </summary>
    void SetupPersonalTab()
    {
        // Mirrors SetupGuildTab for the personal tab, built from TopInfo instead of DailyInfo.
        if (CurrentTab == TabType.Personal)
        {
            // 個人ランキング表示
            UIUtil.SetActive(PersonalTabButton, false);
            UIUtil.SetActive(PersonalTabObject, true);
            UIUtil.SetActive(PersonalParent, true);
            // Empty when TopInfo is null.
            UIUtil.SetText(PersonalPointLabel, PersonalPoint);
            // The next damage reward is shown only when it has a category id above 0; otherwise
            // the finished label is shown.
            if (TopInfo != null && TopInfo.PersonalNextDamageReward != null && TopInfo.PersonalNextDamageReward.AssetCategoryId > 0)
            {
                UIUtil.SetActive(PersonalPointRewardParent, true);
                SetupRewardIcon(PersonalPointRewardIcon, TopInfo.PersonalNextDamageReward);
                UIUtil.SetText(PersonalPointRewardDescriptionLabel, TopInfo.PersonalNextDamageReward.Message);
                UIUtil.SetText(PersonalPointRewardNumLabel, string.Format("x{0:n0}", TopInfo.PersonalNextDamageReward.AssetNum));
                UIUtil.SetActive(PersonalPointRewardFin, false);
            } else {
                UIUtil.SetActive(PersonalPointRewardParent, false);
                UIUtil.SetActive(PersonalPointRewardFin, true);
            }

            // Same rule as the guild ranking: sprites for 1 to 3, text for lower ranks, and the
            // no-challenge label when the ranking is 0 or below.
            if (TopInfo != null && TopInfo.PersonalRanking > 0)
            {
                if (TopInfo.PersonalRanking <= 3)
                {
                    UIUtil.SetActive(PersonalRankingSprite, true);
                    UIUtil.SetSprite(PersonalRankingSprite, string.Format("Ranking_Icon_{0:D2}", TopInfo.PersonalRanking));
                    UIUtil.SetActive(PersonalRankingLabel, false);
                    UIUtil.SetActive(PersonalNoChallengeLabel, false);
                }
                else
                {
                    UIUtil.SetActive(PersonalRankingSprite, false);
                    UIUtil.SetActive(PersonalRankingLabel, true);
                    UIUtil.SetText(PersonalRankingLabel, PersonalRank);
                    UIUtil.SetActive(PersonalNoChallengeLabel, false);
                }
            }
            else
            {
                UIUtil.SetActive(PersonalRankingSprite, false);
                UIUtil.SetActive(PersonalRankingLabel, false);
                UIUtil.SetActive(PersonalNoChallengeLabel, true);
            }

            // With no next rank reward, these widgets keep their previous contents.
            if (TopInfo != null && TopInfo.PersonalNextRankReward != null) {
                SetupRewardIcon(PersonalRankingRewardIcon, TopInfo.PersonalNextRankReward);
                UIUtil.SetText(PersonalRankingRewardDescriptionLabel, TopInfo.PersonalNextRankReward.Message);
                UIUtil.SetText(PersonalRankingRewardNumLabel, string.Format("x{0:n0}", TopInfo.PersonalNextRankReward.AssetNum));
            }
        }
        else
        {
            // 個人ランキング非表示
            UIUtil.SetActive(PersonalTabButton, true);
            UIUtil.SetActive(PersonalTabObject, false);
            UIUtil.SetActive(PersonalParent, false);
        }
    }

    /// <summary>
    /// 報酬アイテムアイコンの表示
    /// </summary>
    public void SetupRewardIcon(GameObject parent, EventCompletionRewardItem reward)
    {
        // Old icons are destroyed first so repeated setups do not stack icons; Unity defers
        // Destroy to the end of the frame, so old and new icons coexist briefly.
        if (parent == null) return;
        foreach (Transform item in parent.transform)
        {
            Destroy(item.gameObject);
        }
        // Needs a non-null reward; every caller checks this first.
        var drop = new DropItem((AssetData.CATEGORY)reward.AssetCategoryId, reward.AssetValue, reward.Message);
        var parameter = new Dictionary<string, object>
        {
            { "DropItem", drop },
            { "IsMonsterInfoRebirthTab", true },
            { "useBgFrame", false },
        };
        UIManager.LoadCommonWidget("DropItemObject", parameter, parent.transform);
    }

    /// <summary>
    /// ギルドランキングボタン押下時処理
    /// </summary>
    public void OnTapGuildTab()
    {
        // Tab switching finishes in this call, so the flag is set and cleared together; the check
        // only refuses a tap while another screen holds the flag.
        if (IsButtonPressed) return;
        IsButtonPressed = true;
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
        CurrentTab = TabType.Guild;
        SetupGuildTab();
        SetupPersonalTab();
        IsButtonPressed = false;
    }

    /// <summary>
    /// 個人ランキングボタン押下時処理
    /// </summary>
    public void OnTapPersonalTab()
    {
        if (IsButtonPressed) return;
        IsButtonPressed = true;
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
        CurrentTab = TabType.Personal;
        SetupGuildTab();
        SetupPersonalTab();
        IsButtonPressed = false;
    }

    /// <summary>
    /// バナー押下時処理
    /// </summary>
    public void OnTapBanner()
    {
        // With no callback the tap is ignored before the flag is touched, so the flag is never
        // left set.
        if (OpenReward == null) return;
        if (IsButtonPressed) return;
        IsButtonPressed = true;
        // The flag is cleared only when the screen invokes the close action. Until then every
        // guarded tap on this panel is refused.
        OpenReward(() =>
        {
            IsButtonPressed = false;
        });
    }

    /// <summary>
    /// ギルドランキング押下時処理
    /// </summary>
    public void OnTapRanking()
    {
        if (OpenRanking == null) return;
        if (IsButtonPressed) return;
        IsButtonPressed = true;
        // On close the guild tab is rebuilt from the current data before taps are allowed again.
        OpenRanking(DailyInfo, () =>
        {
            SetupGuildTab();
            IsButtonPressed = false;
        });
    }

    /// <summary>
    /// 個人ランキング押下時処理
    /// </summary>
    public void OnTapPersonalRanking()
    {
        if (OpenPersonalRanking == null) return;
        if (IsButtonPressed) return;
        IsButtonPressed = true;
        // On close only the personal tab is rebuilt, then taps are allowed again.
        OpenPersonalRanking(DailyInfo, () =>
        {
            SetupPersonalTab();
            IsButtonPressed = false;
        });
    }

    /// <summary>
    /// PP報酬詳細押下時処理
    /// </summary>
    public void OnTapPersonalRewardList()
    {
        if (OpenPersonalRewardList == null) return;
        if (IsButtonPressed) return;
        IsButtonPressed = true;
        // The close action only releases the flag and does not rebuild anything.
        OpenPersonalRewardList(DailyInfo, () =>
        {
            IsButtonPressed = false;
        });
    }

    /// <summary>
    /// 個人順位報酬詳細押下時処理
    /// </summary>
    public void OnTapPersonalRankRewardList()
    {
        if (OpenPersonalRankRewardList == null) return;
        if (IsButtonPressed) return;
        IsButtonPressed = true;
        // Same pattern: the tap is refused while the flag is held, and the flag is released on
        // close.
        OpenPersonalRankRewardList(DailyInfo, () =>
        {
            IsButtonPressed = false;
        });
    }

    /// <summary>
    /// ギルド順位報酬詳細押下時処理
    /// </summary>
    public void OnTapGuildRankRewardList()
    {
        if (OpenGuildRankRewardList == null) return;
        if (IsButtonPressed) return;
        IsButtonPressed = true;
        // Same pattern for the guild rank reward list.
        OpenGuildRankRewardList(DailyInfo, () =>
        {
            IsButtonPressed = false;
        });
    }
}
