/*
 * Shows the player's championship battle history. Initialize requests the history and at once
 * fills the player header from cached user and championship data, so that part appears while the
 * request runs. On success, InitUI adds the display period and fills a scroll list, or shows a
 * no-history marker. On failure the modal hides, and Hide also closes the Spinner overlay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ModalChampionshipBattleHistory : UIWindow
{
    [SerializeField]
    private UILabel         m_UserName;
    [SerializeField]
    private UILabel         m_TitleName;
    [SerializeField]
    private UISprite        m_TitleSprite;
    [SerializeField]
    private UITexture		m_EventTitleTexture;			// 新しい称号画像.
    [SerializeField]
    private UITexture		m_TitleMonsterTexture;			// 称号モンスター画像.
    [SerializeField]
    private UITexture		m_TitleFreeTexture;			// 称号フリー画像.

    [SerializeField]
    private UILabel         m_WeeklyCoinNum;

    [SerializeField]
    private GameObject      m_monsterIcon;
    [SerializeField]
    private GameObject      m_monsterBorder;
    [SerializeField]
    private GameObject      m_monsterAwaken;
    [SerializeField]
    private GameObject      m_nonHIstoryObj;

    [SerializeField]
    private UISprite m_UserFrameSprite;

	[SerializeField]
	private ScrollViewSystem m_viewSystem;
	[SerializeField]
	private UIPanel m_scrollbar;

    [SerializeField]
    private UILabel DisplayPeriodLabel;

    private ChampionshipHistoryInfo m_histInfo;

    /// <summary>
    /// This is fetched from the championship cache on each access and may be null.
    /// </summary>
    protected ChampionshipTopInfo TopInfo
    {
        get
        {
            return ChampionshipDataManager.Instance.GetData<ChampionshipTopInfo>(APIAccessForChampionship.ManagementKey.TOP);
        }
    }
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize( data, cb );

        APIAccessParameter parameter = new APIAccessParameter();
        Dictionary<string, object> apiData = new Dictionary<string, object>();
        apiData.Add("getType", 3);
        parameter.m_parameterDictionary = apiData;

        APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_BATTLE_HISTORY, this, "APISuccess", "APIFail", parameter);

        // This runs right after the request is sent, before any response arrives.
        InitPreUI();
    }

    private void InitPreUI()
    {
        m_UserName.text = masterDataManager.Instance.userDataInfo.Name;
        int total = 0;
        ChampionshipTopInfo _info = ChampionshipDataManager.Instance.GetData<ChampionshipTopInfo>(APIAccessForChampionship.ManagementKey.TOP);
        // The weekly total stays 0 when there is no top info or week data.
        if (_info != null && _info.WeekData != null)
        total = _info.WeekData.TotalWinPoint;
        string valueText = string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_WEEKLY_COIN_NUM"), total);
        m_WeeklyCoinNum.text = valueText;
        // The marker stays hidden until InitUI finds no history.
        m_nonHIstoryObj.SetActive(false);
        m_UserFrameSprite.spriteName = UserFrame.GetNameFrameSprite( masterDataManager.Instance.userDataInfo.FrameId );
        MonsterManager.SetupLeaderIcon( m_monsterIcon, m_monsterBorder, m_monsterAwaken, null, null, null );
	    UITexture eventTexture = m_EventTitleTexture;
	    UserTitle.SetupTitle( m_TitleName, m_TitleSprite, m_TitleMonsterTexture ,masterDataManager.Instance.userDataInfo.TitleId ,false, eventTexture, m_TitleFreeTexture);
    }

    private void APISuccess() {
        InitUI();
    }

    private void APIFail() {
        Hide();
    }

    private void InitUI()
    {
        if (TopInfo != null)
        {
            UIUtil.SetText(DisplayPeriodLabel, TopInfo.HistoryPeriod);
        }

        m_histInfo = ChampionshipDataManager.Instance.GetData<ChampionshipHistoryInfo>(APIAccessForChampionship.ManagementKey.HISTORY);
        // A null list or an empty list shows the marker and skips building the scroll view.
        if(m_histInfo == null || m_histInfo.RecentHistoryList == null || m_histInfo.RecentHistoryList.Count==0)
        {
            m_nonHIstoryObj.SetActive(true);
            return;
        }

        List<ChampionshipBattleHistory> history = m_histInfo.RecentHistoryList;
        var historyList = new List<Dictionary<string, object>>();
        // Each entry is wrapped under the "histInfo" key for the ListPartChampionshipHistory
        // items.
        for(int i=0; i< history.Count; ++i)
        {
            var item = new Dictionary<string, object>();
            item.Add("histInfo", history[i]);
            historyList.Add(item);
        }
        m_viewSystem.Init();
        // Panel depths are set relative to this window after Init creates the panels.
        SetPanelDepthByParent(m_viewSystem.ScrollView.panel, 1);
        SetPanelDepthByParent(m_viewSystem.BarContainerPanel, 1);
        m_viewSystem.SetData( "ListPartChampionshipHistory", historyList, null, true);
        // The scrollbar depth is only adjusted when there are more than four entries.
        if (history != null && history.Count > 4)
        {
            SetPanelDepthByParent(m_scrollbar, 1);
        }
        m_viewSystem.OffBoxCollider();
    }

    
    public override void Hide()
    {
        // The Spinner overlay is closed on every hide, including the APIFail path.
        UIManager.CloseOverlay("Spinner");
        base.Hide();
    }
}
