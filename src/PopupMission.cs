/*
 * Shows a popup of missions grouped into tabs. Opening the popup fixes the scroll view panel
 * depths and then waits one frame before calling Setup. Setup rebuilds the tab covers, NEW icons,
 * clear badges, banner, mission rows and receive button for CurrentTab, then marks that tab's new
 * missions as read through an API call. Tab taps, a row's "Reload" action and the close of the
 * receive modal all run Setup again. IsButtonPressed is shared with every row through closures, so
 * a single flag blocks repeated presses across the whole popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class PopupMission : UIWindow
{
    [SerializeField] List<GameObject> TabCoverList;
    [SerializeField] List<GameObject> NewIconList;
    [SerializeField] List<GameObject> ClearBadgeList;
    [SerializeField] List<UILabel> ClearBadgeLabelList;
    [SerializeField] UITexture Banner;
    [SerializeField] ScrollViewSystem ViewSystem;
    [SerializeField] UIPanel ScrollBarPanel;
    [SerializeField] UILabel NoMissionLabel;
    [SerializeField] GameObject ReceiveButton;

    /// <summary>
    /// The integer value of this enum is used as the index into TabCoverList, NewIconList and
    /// ClearBadgeList.
    /// </summary>
    MissionTabType CurrentTab;
    bool IsButtonPressed;
    /// <summary>
    /// Holds one banner texture per tab. Each entry is filled the first time that tab is shown and
    /// is then reused for as long as this window exists.
    /// </summary>
    Dictionary<MissionTabType, Texture> BannerTextureDic = new Dictionary<MissionTabType, Texture>();

    private MissionTabType DefaultTab
    {
        get
        {
            // 指定があればそのタブを表示
            if ((m_data != null) && m_data.ContainsKey("DefaultTab"))
            {
                // The Daily fallback is only passed to GetData here, because this branch runs only
                // when the "DefaultTab" key is present.
                return GetData<MissionTabType>("DefaultTab", MissionTabType.Daily);
            }

            // 指定がなければ優先度の高いタブを表示
            return MissionManager.PriorityTabType;
        }
    }

    private MissionTab TabData
    {
        get
        {
            // The Dictionary indexer throws if CurrentTab has no entry, so a tab must be
            // registered in MissionTabDic before it is selected.
            return MissionManager.MissionTabDic[CurrentTab];
        }
    }

    private Texture BannerTexture
    {
        get
        {
            if (!BannerTextureDic.ContainsKey(CurrentTab))
            {
                BannerTextureDic[CurrentTab] = TabData.BannerTexture;
            }

            return BannerTextureDic[CurrentTab];
        }
    }

    private Action UpdateMissionButton
    {
        get
        {
            // This is null when the opener passed no callback, which is why Hide checks it before
            // invoking it.
            return GetData<Action>("UpdateMissionButton", null);
        }
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        CurrentTab = DefaultTab;

        InitScrollView();
        // Setup runs in InitSetup, one frame after Initialize returns.
        StartCoroutine(InitSetup());
    }

    IEnumerator InitSetup()
    {
        // 最初の1フレームは待ってから表示する
        yield return 0;

        // 表示
        Setup();
    }

    public override void Hide()
    {
        // 閉じる時にボタンの状態を更新
        if (UpdateMissionButton != null)
        {
            UpdateMissionButton();
        }

        base.Hide();
    }

    /// <summary>
    /// The request is sent only when at least one mission in the tab reported IsNewMission. That
    /// mission is also added to ReadMissionList and flagged IsRead before the request goes out.
    /// </summary>
    void CallReadAPI()
    {
        bool calledAPI = false;

        // Tabのミッションを走査
        foreach (Mission mission in TabData)
        {
            // 新着フラグを落とす対象ではないなら除外
            if (!mission.IsNewMission)
                continue;

            // 既読ミッションに登録
            MissionManager.ReadMissionList.Add(mission);
            mission.IsRead = true;

            calledAPI = true;
        }

        // 余分にAPIを呼ばないように
        if (!calledAPI)
            return;

        // リードAPIを呼ぶ
        APIAgent.Instance.Access(APIAccessId.ID.MISSION_LIST_WINDOW_NEW_READ, this, "SuccessReadAPI", "FailReadAPI");
    }

    void SuccessReadAPI()
    {
    }

    void FailReadAPI()
    {
        // Retries by running the whole scan again, so a request is sent only if some mission still
        // reports IsNewMission.
        CallReadAPI();
    }

    void InitScrollView()
    {
        if (ViewSystem == null)
        {
            return;
        }

        if (ScrollBarPanel == null)
        {
            return;
        }

        ViewSystem.Init();

        // Offsets 1 and 2 are passed, so the scroll bar panel gets the higher of the two.
        SetPanelDepthByParent(ViewSystem.ScrollView.panel, 1);
        SetPanelDepthByParent(ScrollBarPanel, 2);
    }

    void Setup()
    {
        SetupTab();
        SetupBanner();
        SetupScrollView();
        SetupButton();

        // 既読に変更
        CallReadAPI();
    }

    void SetupTab()
    {
        // Tab がみえているか
        for (int i = 0; i < TabCoverList.Count; i++)
        {
            if (TabCoverList[i] == null)
                continue;

            // A cover is shown on every tab except the selected one. For example, when CurrentTab
            // is 1, only the cover at index 1 is hidden.
            UIUtil.SetActive(TabCoverList[i], (i != (int)CurrentTab));
        }

        // NEWアイコン
        for (int i = 0; i < NewIconList.Count; i++)
        {
            if (NewIconList[i] == null)
                continue;

            if (i == (int)CurrentTab)
            {
                // The selected tab never shows a NEW icon, because Setup marks its missions as
                // read straight away.
                UIUtil.SetActive(NewIconList[i], false);
                continue;
            }

            if (!MissionManager.MissionTabDic.ContainsKey((MissionTabType)i))
            {
                UIUtil.SetActive(NewIconList[i], false);
                continue;
            }

            MissionTab tab = MissionManager.MissionTabDic[(MissionTabType)i];
            if (tab == null)
            {
                UIUtil.SetActive(NewIconList[i], false);
            }
            else
            {
                UIUtil.SetActive(NewIconList[i], (tab.NewCount > 0));
            }
        }

        // クリア数バッジ
        for (int i = 0; i < ClearBadgeList.Count && i < ClearBadgeLabelList.Count; i++)
        {
            if (ClearBadgeList[i] == null)
                continue;

            if (ClearBadgeLabelList[i] == null)
                continue;

            if (!MissionManager.MissionTabDic.ContainsKey((MissionTabType)i))
            {
                UIUtil.SetActive(ClearBadgeList[i], false);
                continue;
            }

            MissionTab tab = MissionManager.MissionTabDic[(MissionTabType)i];
            if (tab == null)
            {
                UIUtil.SetActive(ClearBadgeList[i], false);
            }
            else
            {
                UIUtil.SetActive(ClearBadgeList[i], (tab.ClearCount > 0));
                // The label text is updated even when the count is 0, in which case the badge
                // itself is hidden.
                UIUtil.SetText(ClearBadgeLabelList[i], tab.ClearCount.ToString());
            }
        }
    }

    void SetupBanner()
    {
        if (Banner == null)
            return;

        Banner.mainTexture = BannerTexture;
    }

    void SetupScrollView()
    {
        if (ViewSystem == null)
        {
            return;
        }

        // 「ミッションがありません」表示
        if (TabData.Count > 0)
        {
            UIUtil.SetActive(NoMissionLabel, false);
        }
        else
        {
            UIUtil.SetActive(NoMissionLabel, true);

            // An empty Daily tab gets its own message, and every other empty tab shares a common
            // message.
            if (CurrentTab == MissionTabType.Daily)
            {
                UIUtil.SetLocalizeMessage(NoMissionLabel, "DAILY_MISSION_COMPLETE");
            }
            else
            {
                UIUtil.SetLocalizeMessage(NoMissionLabel, "MISSION_MESSAGE");
            }
        }

        // 表示用ミッションリスト
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

        // ミッション設定
        foreach (Mission mission in TabData)
        {
            // Each row receives its mission along with closures into this popup: a getter and
            // setter for the shared press flag, Hide, the opener's callback, and Setup through the
            // "Reload" entry.
            Dictionary<string, object> chrData = new Dictionary<string, object>
            {
                { "MissionData", mission },
                { "ListView", true },
                { "IsButtonPressed", new Func<bool>(() => IsButtonPressed) },
                { "SetButtonPressed", new Action<bool>((bool x) => IsButtonPressed = x) },
                { "HidePopupMission", new Action(Hide) },
                { "UpdateMissionButton", UpdateMissionButton },
                { "Reload", new Action(Setup) },
            };

            list.Add(chrData);
        }

        ViewSystem.SetData("ListPartMission", list);
    }

    // ボタン系
    void SetupButton()
    {
        // Uses MissionManager.ClearCount rather than the selected tab's ClearCount, and disables
        // the button when that value is 0.
        UIUtil.SetDisableButtonWithLabel(ReceiveButton, MissionManager.ClearCount == 0, false, 0.6f);
    }

    public void OnTapDailyTab()
    {
        // Switching tabs rebuilds the whole view and also sends the read API call for the new tab.
        CurrentTab = MissionTabType.Daily;
        Setup();
    }

    public void OnTapLimitTab()
    {
        CurrentTab = MissionTabType.Limit;
        Setup();
    }

    public void OnTapNormalTab()
    {
        CurrentTab = MissionTabType.Normal;
        Setup();
    }

    public void OnTapReceive()
    {
        if (IsButtonPressed)
        {
            return;
        }

        IsButtonPressed = true;

        // The flag is cleared only inside the modal's close callback, so taps are ignored for as
        // long as the modal is open.
        OpenReceive(() => IsButtonPressed = false);
    }

    public void OpenReceive(Action callback)
    {
        // モーダル起動
        Dictionary<string, object> data = new Dictionary<string, object>();
        UIManager.ShowModal("ModalMissionResultAll", data, (dic) =>
        {
            if (callback != null)
            {
                callback();
            }

            // Setup runs after the callback, so the view is rebuilt once the press flag has
            // already been reset.
            Setup();
        });
    }
}
