/*
 * Fills a user profile panel from a userData passed under the "userData" key, with a frame section
 * (name, icon, progress to the next frame) and then one accordion per stat section. Initialize and
 * OnUpdateData both store the data, clear the popup lock and run SetupObjects. SetupObjects walks
 * m_widgetObjects by index and sends each element to the setup chosen by that index cast to
 * ProfileWidget. Each section setup writes its header labels on every call, but adds rows through
 * AddItemToWidget only while the accordion reports none created, then marks them created.
 * AddItemToWidget stacks rows below the header using the shared m_nextRowY, which index 0 resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetUserProfile : UICommonWidget
{
    // UI関係//

    [Header("Frame Objects")]
    [SerializeField] private UILabel m_frameName;
    [SerializeField] private UITexture m_frameTexture;
    /// <summary>
    /// Shows how many more clears the next frame needs, and is hidden when no frame exists at the
    /// current ID plus one.
    /// </summary>
    [SerializeField] private UILabel m_frameUpgradeText;
    /// <summary>
    /// Hidden while the current screen is exactly a ScreenBattle and shown otherwise, so the frame
    /// details can't be opened from battle.
    /// </summary>
    [SerializeField] private GameObject m_gradeDetailButton;

    /// <summary>
    /// Array order must match ProfileWidget, since element i is set up by the case for
    /// (ProfileWidget)i. Every element except element 0 is cast to ProfileAccordionObject, so
    /// another type in those slots throws InvalidCastException.
    /// </summary>
    [Header("Accordion Objects")]
    [SerializeField] private WidgetAccordionObject[] m_widgetObjects;

    // ゲーム関係//
    private userData m_userData = null;
    /// <summary>
    /// Set while the frame details popup is open so repeated taps don't open a second one. The
    /// popup's callback clears it, and so does every Initialize or OnUpdateData that gets valid
    /// data.
    /// </summary>
    private bool m_popupLock = false;
    /// <summary>
    /// Running vertical offset for the next row of the section being filled. One field serves all
    /// sections, so AddItemToWidget resets it whenever a row with index 0 starts a section.
    /// </summary>
    private float m_nextRowY = 0f;

    /// <summary>
    /// Slots in m_widgetObjects. SetupObjects casts an array index to this enum, so reordering or
    /// inserting members changes which setup each element receives.
    /// </summary>
    public enum ProfileWidget
    {
        FRAME,
        CHAMPIONSHIP,
        ARENA,
        TROPHIES,
        CHALLENGE_STAR,
        SOULS,
    }

    /// <summary>
    /// Parameters:
    ///     userData
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        // The base is initialized before the data is read. When userData is missing, the method
        // logs and returns before the lock is cleared or any section is built.
        base.Initialize(data, cb);

        // 渡されたデータを取得
        m_userData = UIUtil.GetData(data, "userData", (userData)null);

        if (m_userData == null)
        {
            UnityEngine.Debug.LogError("No user data!");
            return;
        }

        m_popupLock = false;

        SetupObjects();
    }

    /// <summary>
    /// Repeats the steps of Initialize for fresh data, without the base Initialize. Sections whose
    /// accordions still report their rows created get only their header labels refreshed.
    /// </summary>
    protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> callback = null)
    {
        base.OnUpdateData(data, callback);

        m_userData = UIUtil.GetData(data, "userData", (userData)null);

        if (m_userData == null)
        {
            UnityEngine.Debug.LogError("No user data!");
            return;
        }

        m_popupLock = false;

        SetupObjects();
    }

    public WidgetAccordionObject[] GetAccordionObjects()
    {
        return m_widgetObjects;
    }

    private void SetupObjects()
    {
        // Element 0 (FRAME) is initialized like the others, but its content goes to the dedicated
        // frame fields, not the accordion. Indices past SOULS match no case and are only
        // initialized.
        for (int i = 0; i < m_widgetObjects.Length; ++i)
        {
            m_widgetObjects[i].Initialize(null, null);

            switch ((ProfileWidget)i)
            {
                case ProfileWidget.FRAME:
                    SetupFrameInfo();
                    break;
                case ProfileWidget.CHAMPIONSHIP:
                    SetupChampionship(m_widgetObjects[i]);
                    break;
                case ProfileWidget.ARENA:
                    SetupArena(m_widgetObjects[i]);
                    break;
                case ProfileWidget.TROPHIES:
                    SetupTrophies(m_widgetObjects[i]);
                    break;
                case ProfileWidget.CHALLENGE_STAR:
                    SetupChallengeStars(m_widgetObjects[i]);
                    break;
                case ProfileWidget.SOULS:
                    SetupSouls(m_widgetObjects[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// Opens the next-frame details popup at most once at a time. The lock is released only when
    /// OpenNextFrameDetails invokes its callback; until then, or until data is set again, further
    /// taps return at once.
    /// </summary>
    public void EditFrame()
    {
        if(m_popupLock)
        {
            return;
        }

        m_popupLock = true;

        UserFrame.OpenNextFrameDetails((x) =>
        {
            m_popupLock = false;
            return;
        });
    }

    /// <summary>
    /// The name and icon are written only when the current frame ID resolves; otherwise those
    /// widgets keep whatever they showed before.
    /// </summary>
    private void SetupFrameInfo()
    {
        // 現在のフレーム情報
        FrameTable.FrameData currentFrame = MasterDataAssets.GetFrameById(m_userData.FrameId);

        if(currentFrame != null)
        {
            m_frameName.text = currentFrame.FrameName;

            AssetManager.SetGeneralIcon(UserFrame.GetFrameIconImage(m_userData.FrameId), m_frameTexture);
        }

        // 次のフレーム情報;
        FrameTable.FrameData nextFrame = MasterDataAssets.GetFrameById(m_userData.FrameId + 1);
        // The text uses element 2 minus element 0 of countData, and element 1 is not used here.
        // For example, {3, x, 10} passes 7 to NEXT_UP_GRADE.
        int[] countData = UserFrame.GetClearAndMaxCount(m_userData.FrameId + 1);

        if (nextFrame != null)
        {
            m_frameUpgradeText.gameObject.SetActive(true);
            m_frameUpgradeText.text = UIUtil.Format(UIManager.LocalizeKey("NEXT_UP_GRADE"), (countData[2] - countData[0]));
        }
        else
        {
            m_frameUpgradeText.gameObject.SetActive(false);
        }

        // バトル中は無効にする
        UIBase currentScreen = UIManager.CurrentScreen();

        // Compares the exact runtime type, so a subclass of ScreenBattle would not count as battle
        // and the button would stay visible.
        if (currentScreen != null && currentScreen.GetType() == typeof(ScreenBattle))
        {
            m_gradeDetailButton.SetActive(false);
        }
        else
        {
            m_gradeDetailButton.SetActive(true);
        }
    }

    /// <summary>
    /// The title label is set even without championship info, and a null ChampionshipInfo skips the
    /// value label and all rows. Rows are built only when TrophyCountDetail is also present.
    /// </summary>
    private void SetupChampionship(WidgetAccordionObject obj)
    {
        ProfileAccordionObject profileAccordion = (ProfileAccordionObject)obj;

        profileAccordion.SetLabel(0, UIManager.LocalizeTitleKey("PROFILE_CHAMPIONSHIP_TITLE"));

        if (m_userData.ChampionshipInfo == null)
        {
            return;
        }

        profileAccordion.SetLabel(1, UIUtil.Format(UIManager.LocalizeKey("PROFILE_CHAMPIONSHIP_TITLE"), m_userData.ChampionshipInfo.TotalWinPoint.ToString("n0")));

        if (m_userData.TrophyCountDetail == null)
        {
            //情報不足のため作らない
            return;
        }

        // Rows are added once. Later refreshes stop here and update only the labels above while
        // the accordion still reports its rows created.
        if (profileAccordion.AreSubItemsCreated() == true)
        {
            return;
        }

        // Fixed indices 0 to 7: index 0 resets m_nextRowY, and the eight rows stack downward in
        // call order.
        AddItemToWidget(obj, 0, UIManager.LocalizeKey("CHAMPIONSHIP_HISTORY_TEXT_04"), UIUtil.Format(UIManager.LocalizeKey("USE_COUNT"), m_userData.ChampionshipInfo.Qualifying.EntryCount.ToString("n0")), false);
        AddItemToWidget(obj, 1, UIManager.LocalizeKey("CHAMPIONSHIP_HISTORY_TEXT_07"), UIUtil.Format(UIManager.LocalizeKey("USE_COUNT"), m_userData.ChampionshipInfo.Qualifying.TopCount.ToString("n0")), false);
        AddItemToWidget(obj, 2, UIManager.LocalizeKey("CHAMPIONSHIP_HISTORY_TEXT_03"), UIUtil.Format(UIManager.LocalizeKey("USE_COUNT"), m_userData.ChampionshipInfo.Semifinal.EntryCount.ToString("n0")), false);
        AddItemToWidget(obj, 3, UIManager.LocalizeKey("CHAMPIONSHIP_HISTORY_TEXT_06"), UIUtil.Format(UIManager.LocalizeKey("USE_COUNT"), m_userData.ChampionshipInfo.Semifinal.TopCount.ToString("n0")), false);
        AddItemToWidget(obj, 4, UIManager.LocalizeKey("CHAMPIONSHIP_HISTORY_TEXT_02"), UIUtil.Format(UIManager.LocalizeKey("USE_COUNT"), m_userData.ChampionshipInfo.Final.EntryCount.ToString("n0")), false);
        AddItemToWidget(obj, 5, UIManager.LocalizeKey("CHAMPIONSHIP_HISTORY_TEXT_05"), UIUtil.Format(UIManager.LocalizeKey("USE_COUNT"), m_userData.ChampionshipInfo.Final.TopCount.ToString("n0")), false);
        AddItemToWidget(obj, 6, UIManager.LocalizeKey("CHAMPIONSHIP_HISTORY_TEXT_14"), UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_WEEKLY_COIN_NUM"), m_userData.ChampionshipInfo.AverageBetCoinNum), false);
        AddItemToWidget(obj, 7, UIManager.LocalizeKey("CHAMPIONSHIP_HISTORY_TEXT_15"), UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_WEEKLY_COIN_NUM"), m_userData.ChampionshipInfo.AverageGetCoinNum), false);

        profileAccordion.SetSubItemsCreated();
    }

    private void SetupArena(WidgetAccordionObject obj)
    {
        ProfileAccordionObject profileAccordion = (ProfileAccordionObject)obj;

        profileAccordion.SetLabel(0, UIManager.LocalizeKey("PROFILE_ARENA_TITLE"));
        profileAccordion.SetLabel(1, m_userData.ClassName);
        profileAccordion.SetSpriteName(0, PvPUserClassInfo.GetClassIconSpriteName(m_userData.ClassId));

        // TrophyCountDetail gates the arena rows too, although none of them reads it.
        if (m_userData.TrophyCountDetail == null)
        {
            //情報不足のため作らない
            return;
        }

        if (profileAccordion.AreSubItemsCreated() == true)
        {
            return;
        }

        AddItemToWidget(obj, 0, UIManager.LocalizeKey("PROFILE_ARENA_ITEM_1"), UIUtil.Format(UIManager.LocalizeKey("USE_COUNT"), m_userData.TotalBattleCount.ToString("n0")), false);
        AddItemToWidget(obj, 1, UIManager.LocalizeKey("PROFILE_ARENA_ITEM_2"), UIUtil.Format(UIManager.LocalizeKey("PVP_WIN_COUNT"), m_userData.TotalWinCount.ToString("n0")), false);
        // A best streak of 0 or 1 shows "-". From 2 upward it is formatted with the current
        // culture's group separator, e.g. 1234 as "1,234" under en-US, through
        // PVP_USER_WIN_CHAIN_COUNT.
        string f = m_userData.MaxStraightWinCount > 1 ? UIUtil.Format(UIManager.LocalizeKey("PVP_USER_WIN_CHAIN_COUNT"), m_userData.MaxStraightWinCount.ToString("n0")) : "-";
        AddItemToWidget(obj, 2, UIManager.LocalizeKey("PROFILE_ARENA_ITEM_3"), f, false);

        profileAccordion.SetSubItemsCreated();
    }

    private void SetupTrophies(WidgetAccordionObject obj)
    {
        ProfileAccordionObject profileAccordion = (ProfileAccordionObject)obj;

        profileAccordion.SetLabel(0, UIManager.LocalizeKey("PROFILE_TROPHY_TITLE"));
        profileAccordion.SetLabel(1, m_userData.TrophyCount.ToString("n0"));
        // The "/ " prefix is joined to the localized format before formatting, and MaxTrophyCount
        // is passed as a raw number without "n0" grouping.
        profileAccordion.SetLabel(2, UIUtil.Format("/ " + UIManager.LocalizeKey("ITEM_NUM"), m_userData.MaxTrophyCount));
        profileAccordion.SetTexture(0, AssetManager.GetItemTexture(16));

        if (m_userData.TrophyCountDetail == null)
        {
            //情報不足のため作らない
            return;
        }

        // Rows need both detail arrays; if either is null, only the header is shown.
        if (m_userData.ClearEventCountDetail == null)
        {
            //情報不足のため作らない
            return;
        }

        if (profileAccordion.AreSubItemsCreated() == true)
        {
            return;
        }

        // entryCount numbers rows in call order, including the two subtitle rows, so row indices
        // stay contiguous whichever detail rows are skipped. With maxDescentRare below 6 the first
        // element of each array is left out. For example, with 5 and both arrays of length 4, the
        // rows run: 0 subtitle, 1-3 trophies[1..3], 4 subtitle, 5-7 clears[1..3].
        int maxDescentRare = masterDataManager.Instance.maxDescentRare;
        int entryCount = 0;

        // Subtitle rows use the full-size part with an empty count, while the detail rows below
        // pass true to get the short part.
        AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_SUBTITLE_2"), string.Empty, false);

        if (maxDescentRare >= 6)
        {
            if (m_userData.TrophyCountDetail.Length > 0)
            {
                AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_ITEM_2"), UIUtil.Format(UIManager.LocalizeKey("ITEM_NUM"), m_userData.TrophyCountDetail[0].ToString("n0")), true);
            }
        }

        if (m_userData.TrophyCountDetail.Length > 1)
        {
            AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_ITEM_4"), UIUtil.Format(UIManager.LocalizeKey("ITEM_NUM"), m_userData.TrophyCountDetail[1].ToString("n0")), true);
        }

        if (m_userData.TrophyCountDetail.Length > 2)
        {
            AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_ITEM_6"), UIUtil.Format(UIManager.LocalizeKey("ITEM_NUM"), m_userData.TrophyCountDetail[2].ToString("n0")), true);
        }

        if (m_userData.TrophyCountDetail.Length > 3)
        {
            AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_ITEM_8"), UIUtil.Format(UIManager.LocalizeKey("ITEM_NUM"), m_userData.TrophyCountDetail[3].ToString("n0")), true);
        }

        AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_SUBTITLE_1"), string.Empty, false);

        if (maxDescentRare >= 6)
        {
            if (m_userData.ClearEventCountDetail.Length > 0)
            {
                // Clear counts are shown as grouped numbers without the ITEM_NUM format used for
                // the trophy rows.
                AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_ITEM_1"), m_userData.ClearEventCountDetail[0].ToString("n0"), true);
            }
        }

        if (m_userData.ClearEventCountDetail.Length > 1)
        {
            AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_ITEM_3"), m_userData.ClearEventCountDetail[1].ToString("n0"), true);
        }

        if (m_userData.ClearEventCountDetail.Length > 2)
        {
            AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_ITEM_5"), m_userData.ClearEventCountDetail[2].ToString("n0"), true);
        }

        if (m_userData.ClearEventCountDetail.Length > 3)
        {
            AddItemToWidget(obj, entryCount++, UIManager.LocalizeKey("PROFILE_TROPHY_ITEM_7"), m_userData.ClearEventCountDetail[3].ToString("n0"), true);
        }

        profileAccordion.SetSubItemsCreated();
    }

    private void SetupChallengeStars(WidgetAccordionObject obj)
    {
        ProfileAccordionObject profileAccordion = (ProfileAccordionObject)obj;

        profileAccordion.SetLabel(0, UIManager.LocalizeKey("PROFILE_CHALLENGE_TITLE"));
        profileAccordion.SetLabel(1, m_userData.ChallengeStarCount.ToString("n0"));
        profileAccordion.SetLabel(2, UIUtil.Format("/ " + UIManager.LocalizeKey("ITEM_NUM"), m_userData.MaxChallengeStarCount));

        if (m_userData.ChallengeStarCountDetail == null)
        {
            //情報不足のため作らない
            return;
        }

        if (profileAccordion.AreSubItemsCreated() == true)
        {
            return;
        }

        // Each element gets a row only if the array is that long, and elements past index 4 are
        // ignored. The vertical position comes from the summed heights of the rows already added,
        // not from the index, so a short array leaves no gaps.
        if (m_userData.ChallengeStarCountDetail.Length > 0)
        {
            AddItemToWidget(obj, 0, UIManager.LocalizeKey("PROFILE_CHALLENGE_ITEM_1"), UIUtil.Format(UIManager.LocalizeKey("ITEM_NUM"), m_userData.ChallengeStarCountDetail[0].ToString("n0")), false);
        }

        if (m_userData.ChallengeStarCountDetail.Length > 1)
        {
            AddItemToWidget(obj, 1, UIManager.LocalizeKey("PROFILE_CHALLENGE_ITEM_2"), UIUtil.Format(UIManager.LocalizeKey("ITEM_NUM"), m_userData.ChallengeStarCountDetail[1].ToString("n0")), false);
        }

        if (m_userData.ChallengeStarCountDetail.Length > 2)
        {
            AddItemToWidget(obj, 2, UIManager.LocalizeKey("PROFILE_CHALLENGE_ITEM_3"), UIUtil.Format(UIManager.LocalizeKey("ITEM_NUM"), m_userData.ChallengeStarCountDetail[2].ToString("n0")), false);
        }

        if (m_userData.ChallengeStarCountDetail.Length > 3)
        {
            AddItemToWidget(obj, 3, UIManager.LocalizeKey("PROFILE_CHALLENGE_ITEM_4"), UIUtil.Format(UIManager.LocalizeKey("ITEM_NUM"), m_userData.ChallengeStarCountDetail[3].ToString("n0")), false);
        }

        if (m_userData.ChallengeStarCountDetail.Length > 4)
        {
            AddItemToWidget(obj, 4, UIManager.LocalizeKey("PROFILE_CHALLENGE_ITEM_5"), UIUtil.Format(UIManager.LocalizeKey("ITEM_NUM"), m_userData.ChallengeStarCountDetail[4].ToString("n0")), false);
        }

        profileAccordion.SetSubItemsCreated();
    }

    private void SetupSouls(WidgetAccordionObject obj)
    {
        ProfileAccordionObject profileAccordion = (ProfileAccordionObject)obj;

        profileAccordion.SetLabel(0, UIManager.LocalizeKey("PROFILE_SOUL_TITLE"));
        profileAccordion.SetLabel(1, UIUtil.Format(UIManager.LocalizeKey("MONSTER_NUM"), m_userData.SoulMaxCount));

        if (m_userData.SoulMaxCountDetail == null)
        {
            //情報不足のため作らない
            return;
        }

        if (profileAccordion.AreSubItemsCreated() == true)
        {
            return;
        }

        // Same pattern as the challenge stars: up to five elements, each formatted through
        // MONSTER_NUM.
        if (m_userData.SoulMaxCountDetail.Length > 0)
        {
            AddItemToWidget(obj, 0, UIManager.LocalizeKey("PROFILE_SOUL_ITEM_1"), UIUtil.Format(UIManager.LocalizeKey("MONSTER_NUM"), m_userData.SoulMaxCountDetail[0].ToString("n0")), false);
        }

        if (m_userData.SoulMaxCountDetail.Length > 1)
        {
            AddItemToWidget(obj, 1, UIManager.LocalizeKey("PROFILE_SOUL_ITEM_2"), UIUtil.Format(UIManager.LocalizeKey("MONSTER_NUM"), m_userData.SoulMaxCountDetail[1].ToString("n0")), false);
        }

        if (m_userData.SoulMaxCountDetail.Length > 2)
        {
            AddItemToWidget(obj, 2, UIManager.LocalizeKey("PROFILE_SOUL_ITEM_3"), UIUtil.Format(UIManager.LocalizeKey("MONSTER_NUM"), m_userData.SoulMaxCountDetail[2].ToString("n0")), false);
        }

        if (m_userData.SoulMaxCountDetail.Length > 3)
        {
            AddItemToWidget(obj, 3, UIManager.LocalizeKey("PROFILE_SOUL_ITEM_4"), UIUtil.Format(UIManager.LocalizeKey("MONSTER_NUM"), m_userData.SoulMaxCountDetail[3].ToString("n0")), false);
        }

        if (m_userData.SoulMaxCountDetail.Length > 4)
        {
            AddItemToWidget(obj, 4, UIManager.LocalizeKey("PROFILE_SOUL_ITEM_5"), UIUtil.Format(UIManager.LocalizeKey("MONSTER_NUM"), m_userData.SoulMaxCountDetail[4].ToString("n0")), false);
        }

        profileAccordion.SetSubItemsCreated();
    }

    /// <summary>
    /// Loads a row part into the parent's sub-item container, places it below the header by the
    /// summed heights of earlier rows, sets its two labels and grows the parent by the row height.
    /// For example, with a header 40 high and rows 30 high, indices 0, 1 and 2 land at y -40, -70
    /// and -100, and m_nextRowY ends at 90.
    /// </summary>
    private void AddItemToWidget(WidgetAccordionObject parent, int index, string title, string count, bool useSmall = false)
    {
        GameObject container = parent.GetSubItemContainer();

        string resourceName = "ListPartUserProfile";

        if (useSmall == true)
        {
            resourceName = "ListPartUserProfileShort";
        }

        // The loaded widget is cast directly, so a prefab whose widget is not a
        // ListPartUserProfile throws here.
        ListPartUserProfile listPartUserProfile = (ListPartUserProfile)UIManager.LoadCommonWidget(resourceName, null, container.transform);
        UIWidget uiWidget = listPartUserProfile.GetComponent<UIWidget>();

        float headerOffset = parent.GetHeaderHeight();
        // Position follows the summed heights of the rows added before it in this section;
        // index 0 starts a new section.
        if (index == 0)
        {
            m_nextRowY = 0f;
        }
        float containerY = headerOffset + m_nextRowY;
        m_nextRowY += uiWidget.height;

        // The Y offset is negated so that rows go downward from the container's origin.
        listPartUserProfile.transform.localPosition = new Vector3(0, -containerY, 0);

        listPartUserProfile.SetLabels(title, count);

        // The parent grows by the same height that advanced m_nextRowY, which keeps the
        // accordion's size in step with its rows.
        parent.IncreaseSize(uiWidget.height);
    }
}
