/*
 * Shows a paged championship ranking with a monthly tab and an overall tab, and each tab can show
 * either the top ranks or the ranks around the player. After the opening animation, cb_ListOK
 * prepares the scroll view and ReLoadRankingData sends a request; SuccessGetRankingData then
 * builds the rows in SetupRankingData and scrolls to the player's row. Each tab keeps its own view
 * type and page offset, and the getters and setters pick between them by m_viewTab, so the tab
 * must be set before they are used. m_buttonLock is held while a request is in flight and turns
 * tab taps, the view toggle and Hide into no-ops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalChampionshipRankingALL : UIWindow
{
    /// <summary>
    /// The ranking tabs (m_viewTab).
    /// </summary>
    public enum CHAMPIONSHIH_TYPE
    {
        /// <summary>
        /// MONTHLY is 0 and ALL is 1; m_viewTab holds these as ints, and the same int is passed as
        /// the tab to RankingManager.
        /// </summary>
        MONTHLY,
        ALL,
    }

    /// <summary>
    /// Page size: sent as the request limit and used to compute page offsets and whether a previous
    /// or next page exists.
    /// </summary>
    private const int RANKING_LIMIT_NUM = 10;

    ////////////////////////////////////////////////////////////////////////////////
    //// members
    /////////////
    [SerializeField]
    private GameObject goListViewObject;

    [SerializeField]
    private UILabel m_titleSpanLabel;

    [SerializeField]
    private UILabel m_ToggleViewTypeBtnLabel;

    [SerializeField]
    private UILabel m_NoRankingLabel;

    [SerializeField]
    private GameObject m_tabAll;

    [SerializeField]
    private GameObject m_tabMonthly;

    [SerializeField]
    private GameObject m_TabObj;

    private ScrollViewSystem m_ViewSystem;

    /// <summary>
    /// Result of the last successful request; ShowNext and ShowPrevious read its offset, so they
    /// need a page to have been loaded first.
    /// </summary>
    private RankingInfo m_rankinginfo;

    private bool m_buttonLock;

    /// <summary>
    /// Row of the player's entry in the last built list, or 0 when no row is flagged self; read
    /// after layout to scroll the list.
    /// </summary>
    private int m_SelfIndex;

    private RankingManager.ViewType m_viewTypeMonth = RankingManager.ViewType.TOPRANK;
    private RankingManager.ViewType m_viewTypeAll = RankingManager.ViewType.TOPRANK;
    /// <summary>
    /// The initializer 1 (ALL) never takes effect on screen, because Initialize switches to MONTHLY
    /// before anything loads.
    /// </summary>
    private int m_viewTab = 1;

    /// <summary>
    /// Offsets start at 1 for the first page. In both UpdateOffset and ReLoadRankingData, the ALL
    /// tab reads and writes m_currentMonthOffset, and the MONTHLY tab uses m_currentAllOffset.
    /// </summary>
    private int m_currentMonthOffset = 1;    
    private int m_currentAllOffset = 1;     

    //////////////////////////////////////////////////////////////////////////////// 
    //// Initialize
    /////////////
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // Both tabs open on the ranks around the player, starting on the monthly tab.
        m_viewTypeMonth = RankingManager.ViewType.SELFRANK;
        m_viewTypeAll = RankingManager.ViewType.SELFRANK;
        m_viewTab = (int)CHAMPIONSHIH_TYPE.MONTHLY;
        m_buttonLock = false;
        // The tab bar stays hidden until SetupRankingData receives ranking info.
        m_TabObj.SetActive(false);
        Wait();
    }

    public override void OnFinal()
    {
        base.OnFinal();
    }

    private void Wait()
    {
        // Animation完了待ち
        StartCoroutine(WaitForAnimation());
    }
    /// <summary>アニメ完了待ち</summary>
    private IEnumerator WaitForAnimation()
    {
        //Initialization完了待ち
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // 出現Animation再生中
        while (IsAnimationPlaying())
        {
            yield return new WaitForEndOfFrame();
        }

        // The scroll view is set up and the first request sent only after the opening animation
        // has finished.
        cb_ListOK();
    }

    private void cb_ListOK()
    {
        // The scroll view is set up once here; SetupRankingData clears and reinitializes it again
        // for each new page or tab.
        m_ViewSystem = goListViewObject.GetComponent<ScrollViewSystem>();
        m_ViewSystem.Init();

        if (m_ViewSystem.ScrollView != null)
        {
            // The panels get offsets 1 and 2 from this window, which keeps the bar panel above the
            // list panel.
            SetPanelDepthByParent(m_ViewSystem.ScrollView.panel, 1);
            SetPanelDepthByParent(m_ViewSystem.BarContainerPanel, 2);
        }

        ReLoadRankingData();
    }

    public void OnTapAllTab()
    {
        // Ignored while a request is in flight.
        if (m_buttonLock)
        {
            return;
        }
        m_viewTab = (int)CHAMPIONSHIH_TYPE.ALL;

        // The tab objects are swapped before the request; the chosen tab keeps the view type and
        // offset from its last use.
        ToggleTab();

        ReLoadRankingData();
    }

    public void OnTapMonthlyTab()
    {
        if (m_buttonLock)
        {
            return;
        }
        m_viewTab = (int)CHAMPIONSHIH_TYPE.MONTHLY;

        ToggleTab();

        ReLoadRankingData();
    }

    private void ToggleTab()
    {
        // The selected tab's own object is hidden and the other one is shown, so on MONTHLY only
        // m_tabAll is visible.
        if (m_viewTab == (int)CHAMPIONSHIH_TYPE.MONTHLY) {
            m_tabMonthly.SetActive (false);
            m_tabAll.SetActive (true);
        } else if (m_viewTab == (int)CHAMPIONSHIH_TYPE.ALL) {
            m_tabMonthly.SetActive (true);
            m_tabAll.SetActive (false);
        }
    }
    /// <summary>ランキングspan</summary>
    private void SetSpanLabel(string _start, string _end)
    {
        // Both times must be present, otherwise the label is cleared; each is converted to a date
        // string before it is formatted into the localized span text.
        if (!string.IsNullOrEmpty(_start) && !string.IsNullOrEmpty(_end))
        {
            string startString = ListPartTreasureEventItem.ConvertTimeStampToYMD(_start);
            string endString = ListPartTreasureEventItem.ConvertTimeStampToYMD(_end);
            m_titleSpanLabel.text = UIUtil.Format(UIManager.LocalizeKey("CHAMPIONHIOP_OVERALL_RANKING_SPAN"), new object[2] { startString, endString });
        }
        else
        {
            m_titleSpanLabel.text = string.Empty;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    //// ScrollView 
    /////////////
    /// <summary>ランキングデータを設定</summary>
    private void SetupRankingData()
    {
        // Info is read back from RankingManager for the current tab and that tab's view type after
        // the request has succeeded.
        m_rankinginfo = RankingManager.Instance.GetChampionShipOverallRankinginfo(m_viewTab, (int)GetCurrentViewType());
        // Any info reveals the tab bar, even one with an empty list.
        if (m_rankinginfo != null)
        {
            m_TabObj.SetActive(true);
            ToggleTab();
        }
        if (m_rankinginfo != null && m_rankinginfo.RankingDataList.Count > 0)
        {
            // Clearing and reinitializing removes the rows of the previous page or tab.
            m_ViewSystem.Clear();
            m_ViewSystem.Init();

            goListViewObject.SetActive(true);
            m_NoRankingLabel.gameObject.SetActive(false);
            ToggleButton();
            // Only the monthly tab shows a date span.
            if (m_viewTab == (int)CHAMPIONSHIH_TYPE.MONTHLY) {
                SetSpanLabel (m_rankinginfo.rankingStartTime, m_rankinginfo.rankingEndTime);
            } else {
                m_titleSpanLabel.text = string.Empty;
            }

            List<RankingData> rankingDataList = m_rankinginfo.RankingDataList;

            List<Dictionary<string, object>> datalist = new List<Dictionary<string, object>>();

            // If several rows are flagged self, the last one wins; if none is flagged, index 0 is
            // used.
            m_SelfIndex = 0;

            for (int i = 0; i < rankingDataList.Count; ++i)
            {
                Dictionary<string, object> listItems = new Dictionary<string, object>();

                // Each row gets its RankingData and a reference to this window under these keys.
                listItems.Add("OverallRankData", rankingDataList[i]);

                listItems.Add("ModalChampionshipRankingALL", this);

                datalist.Add(listItems);

                if (rankingDataList[i].self)
                {
                    m_SelfIndex = i;
                }
            }

            m_ViewSystem.SetData("ListPartChampionshipRankng", datalist, null, true);

            // 前へ,次へ
            bool nextPage = m_rankinginfo.HasNextPageData(RANKING_LIMIT_NUM);
            bool previousPage = m_rankinginfo.HasPreviousPageData(RANKING_LIMIT_NUM);

            // The paging row goes after the ranking rows only when at least one direction has
            // data, and it carries only the actions that apply.
            if (nextPage || previousPage)
            {
                //PageList用のアイテムをListに登録
                List<Dictionary<string, object>> pageItemList = new List<Dictionary<string, object>>();



                Dictionary<string, object> items = new Dictionary<string, object>();

                if (nextPage)
                {
                    items.Add("next", (System.Action)ShowNext);
                }

                if (previousPage)
                {
                    items.Add("pre", (System.Action)ShowPrevious);
                }

                pageItemList.Add(items);

                m_ViewSystem.AddData("ListPartNextPrevious", pageItemList, null, true);
            }
            // Scrolling waits one frame in SetSelfPosition so the new rows exist before their
            // heights are read.
            StartCoroutine(SetSelfPosition());

        }
        else {
            // With no info or an empty list, the list is hidden and the no-ranking message is
            // shown; the tab bar and the labels keep their previous state.
            goListViewObject.SetActive(false); 
            m_NoRankingLabel.gameObject.SetActive(true);
        }
    }

    private IEnumerator SetSelfPosition()
    {
        yield return new WaitForEndOfFrame();
        ScroolIndexPosition(m_SelfIndex);
    }

    public override void Hide()
    {
        if (m_buttonLock)
        {
            return;

        }
        base.Hide();
    }

    public void OnTapToggleRanking()
    {
        if (m_buttonLock)
        {
            return;
        }

        // Flips the current tab between top ranks and ranks around the player, then restarts that
        // tab at offset 1.
        if (GetCurrentViewType() == RankingManager.ViewType.TOPRANK)
        {
            UpdateViewType(RankingManager.ViewType.SELFRANK);
        }
        else
        {
            UpdateViewType(RankingManager.ViewType.TOPRANK);
        }

        UpdateOffset(1);

        ToggleButton();
        ReLoadRankingData();
    }

    private void ToggleButton()
    {
        if (GetCurrentViewType() == RankingManager.ViewType.TOPRANK)
        {
            m_ToggleViewTypeBtnLabel.text = UIManager.LocalizeKey("RANKING_SELF");
        }
        else if (GetCurrentViewType() == RankingManager.ViewType.SELFRANK)
        {
            m_ToggleViewTypeBtnLabel.text = UIManager.LocalizeKey("RANKING_TOP");
        }
    }

    private void ReLoadRankingData()
    {
        // Without a current championship event, nothing is requested and the lock is not taken.
        EventListItem eventlistitem = masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP);
        if (eventlistitem == null)
        {
            return;
        }
        // Held until SuccessGetRankingData or FaildGetRankingData runs.
        SetTipsOpenWindowLock(true);

        // These defaults apply only if m_viewTab holds neither tab value.
        int offset = 1;
        string type = RankingManager.CHAMPIONSHIP_OVERALL_RANKING_TYPE.ALL.ToString();
        if (m_viewTab == (int)CHAMPIONSHIH_TYPE.ALL) {
            type = RankingManager.CHAMPIONSHIP_OVERALL_RANKING_TYPE.ALL.ToString();
            offset = m_currentMonthOffset;
        }
        else if (m_viewTab == (int)CHAMPIONSHIH_TYPE.MONTHLY) {   
            type = RankingManager.CHAMPIONSHIP_OVERALL_RANKING_TYPE.Monthly.ToString();
            offset = m_currentAllOffset;
        }

        // Sends the event id, this tab's view type, the page size, the offset and the type string;
        // the built request is then read back from RankingManager.RequestData.
        RankingManager.Instance.SetupRequestData(eventlistitem.eventId, 14, null, (int)GetCurrentViewType() , RANKING_LIMIT_NUM, offset, 5, 5, type);
        
        APIAccessParameter apiaccessparameter = new APIAccessParameter();
        apiaccessparameter.m_RankingRequestData = RankingManager.Instance.RequestData; 
        // The handlers are passed by method name, so these strings must match
        // SuccessGetRankingData and FaildGetRankingData.
        APIAgent.Instance.Access(APIAccessId.ID.API_RANKING_LIST, this, "SuccessGetRankingData", "FaildGetRankingData", apiaccessparameter, false);
    }

    private void SuccessGetRankingData()
    {
        SetupRankingData();
        SetTipsOpenWindowLock(false);
    }

    private void FaildGetRankingData()
    {
        // The lock is released first because Hide returns early while it is held.
        SetTipsOpenWindowLock(false);
        Hide();
    }

    /// <summary>ScrollViewPositionの移動</summary>
    private void ScroolIndexPosition(int _index)
    {
        // Guards against being called before cb_ListOK has set up the scroll view.
        if (m_ViewSystem == null || m_ViewSystem.ObjectList == null)
        {
            Debug.LogError("ScroolIndexPosition scrollViewのリストが作られていない");
            return;
        }
        if (_index >= m_ViewSystem.ObjectList.Count)
        {
            Debug.LogWarning("ScroolIndexPosition _indexの値が不正" + _index);
            return;
        }

        if (m_ViewSystem.ObjectList[0].MyGameObject == null)
        {

            return;
        }

        //　ScrollViewごとに高さが違うのでListから取得
        float height = m_ViewSystem.ObjectList[_index].MyGameObject.GetComponent<UIWidget>().height;

        //　ListがパネルのＹのサイズより小さければ、処理しない
        if (height * m_ViewSystem.ObjectList.Count < m_ViewSystem.ScrollView.panel.height)
        {

            return;
        }

        //	z 値は必要ありませんので、y 値だけをいじります。


        Vector3 pos = m_ViewSystem.transform.localPosition;

        // The target y starts half a panel height down, adds one row height per index and
        // subtracts one row. For example, a 400 panel, 80-high rows and index 5 give -200 + 400 -
        // 80 = 120.
        pos.y = (m_ViewSystem.ScrollView.panel.height * -0.5f) + (height * (_index)) - (height);

        m_ViewSystem.ScrollView.MoveToPosition(pos);

        //	一度元いた場所に戻します。
        m_ViewSystem.ScrollView.UpdatePosition();

    }

    private void ShowNext()
    {
        // In self view the tab first switches to top ranks; the offset written by UpdateOffset(1)
        // is replaced on the next step.
        if (GetCurrentViewType() == RankingManager.ViewType.SELFRANK)
        {
            UpdateOffset(1);
            UpdateViewType(RankingManager.ViewType.TOPRANK);
        }

        // The new offset is the offset m_rankinginfo reports for pages of 10, plus 10; for
        // example, 11 becomes 21.
        UpdateOffset(m_rankinginfo.GetOffset(RANKING_LIMIT_NUM) + RANKING_LIMIT_NUM);
        ReLoadRankingData();
    }

    private void ShowPrevious()
    {
        if (GetCurrentViewType() == RankingManager.ViewType.SELFRANK)
        {
            UpdateOffset(1);
            UpdateViewType(RankingManager.ViewType.TOPRANK);
        }

        // Same step backwards; for example, 21 becomes 11.
        UpdateOffset(m_rankinginfo.GetOffset(RANKING_LIMIT_NUM) - RANKING_LIMIT_NUM);
        ReLoadRankingData();
    }


    private void UpdateOffset(int _value)
    {
        if (m_viewTab == (int)CHAMPIONSHIH_TYPE.ALL)
        {
            m_currentMonthOffset = _value;
        }
        else if (m_viewTab == (int)CHAMPIONSHIH_TYPE.MONTHLY)
        {
            m_currentAllOffset = _value;
        }
    }

    private void UpdateViewType(RankingManager.ViewType _viewType)
    {
        if (m_viewTab == (int)CHAMPIONSHIH_TYPE.ALL)
        {
            m_viewTypeAll = _viewType;
        }
        else if (m_viewTab == (int)CHAMPIONSHIH_TYPE.MONTHLY)
        {
            m_viewTypeMonth = _viewType;
        }
    }

    private RankingManager.ViewType GetCurrentViewType()
    {
        // Returns TOPRANK if m_viewTab holds neither tab value.
        RankingManager.ViewType type = RankingManager.ViewType.TOPRANK;
        if (m_viewTab == (int)CHAMPIONSHIH_TYPE.ALL)
        {
            type = m_viewTypeAll;

        }
        else if (m_viewTab == (int)CHAMPIONSHIH_TYPE.MONTHLY)
        {
            type = m_viewTypeMonth;
        }
        return type;
    }

    /// <summary>
    /// Sets the flag that turns tab taps, the view toggle and Hide into no-ops.
    /// </summary>
    public void SetTipsOpenWindowLock(bool _lock)
    {
        m_buttonLock = _lock;
    }

    public bool IsLockedTipsWindow()
    {
        return m_buttonLock;
    }

}
