/*
 * Builds a championship history panel from a history record and a list of per-session detail
 * records taken from the data dictionary. Initialize first chooses which table object will hold
 * the rows, then fills the title, date and league labels and the round icon from RoundType, and
 * loads one detail widget per detail record into that table. Each detail widget gets this widget
 * as its parent and uses Lock and UnLock through it, so the IsLock flag is shared across all rows.
 * The ranking button opens the block ranking modal for this history record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class WidgetChampionshipTournamentHistory : UICommonWidget
{
    [SerializeField]
    private List<GameObject> m_tableObjList;
    [SerializeField]
    private GameObject m_RankingButton;
    [SerializeField]
    private UILabel m_MainTitle;
    [SerializeField]
    private UILabel m_LeagueLabel;
    [SerializeField]
    private UILabel m_DateLabel;
    [SerializeField]
    private UITexture m_MonsterTexture;
    [SerializeField]
    private GameObject m_MonsterIconObj;
    [SerializeField]
    private GameObject m_AttributeIconObj;
    [SerializeField]
    private UISprite m_AttributeSprite;
    [SerializeField]
    private GameObject m_WorldIconObj;
    private GameObject m_tableObj;
    private ChampionshipTournamentHistoryInfo m_histInfo;
    private List<ChampionshipTournamentHistoryDetailInfo> m_histDetailInfoList;

    public bool IsLock { get; private set; }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // Both lookups fall back to null; a null history makes both setup steps return without
        // touching the UI.
        this.m_histInfo = UIUtil.GetData<ChampionshipTournamentHistoryInfo>(data, "hist", null);
        this.m_histDetailInfoList = UIUtil.GetData<List<ChampionshipTournamentHistoryDetailInfo>>(data, "histInfo", null);
        // This must run before initUI, because initUI attaches the detail rows to the table chosen
        // here.
        this.InitPrizeWinner();
        this.initUI();
    }

    private void InitPrizeWinner()
    {
        if (this.m_histInfo == null)
        {
            return;
        }
        // When the flag is missing or false, the first table is used and the ranking button is
        // hidden; the other tables keep their current active state.
        bool data = UIUtil.GetData<bool>(this.m_data, "isUseWinnerList", false);
        if (!data)
        {
            this.m_tableObj = this.m_tableObjList[0];
            UIUtil.SetActive(this.m_RankingButton, false);
            return;
        }
        for (int i = 0; i < this.m_tableObjList.Count; i++)
        {
            // Only the table whose index equals RoundType is activated, and it is kept only when
            // SetActive also returns true. With three tables and RoundType 1, table 1 is shown,
            // tables 0 and 2 are hidden, and the ranking button is shown; RoundType 0 hides the
            // button. If RoundType is outside the list, every table is hidden and no table is
            // chosen here.
            if (UIUtil.SetActive(this.m_tableObjList[i], i == this.m_histInfo.RoundType) && i == this.m_histInfo.RoundType)
            {
                this.m_tableObj = this.m_tableObjList[i];
                UIUtil.SetActive(this.m_RankingButton, i != 0);
            }
        }
    }

    private void initUI()
    {
        if (this.m_histInfo == null)
        {
            return;
        }
        this.m_MainTitle.text = this.m_histInfo.Name;
        // The "M/d" format has no zero padding, so March 7 prints as "3/7".
        this.m_DateLabel.text = this.m_histInfo.Date.ToString("M/d");
        this.m_LeagueLabel.text = this.m_histInfo.LeagueName;
        // RoundType 0 shows a monster texture chosen by ExValue, 1 an attribute sprite, and 2 the
        // world icon. Any other value leaves the icon objects as they are.
        switch (this.m_histInfo.RoundType)
        {
            case 0:
                UIUtil.SetActive(this.m_MonsterIconObj, true);
                UIUtil.SetActive(this.m_AttributeIconObj, false);
                UIUtil.SetActive(this.m_WorldIconObj, false);
                if (UIUtil.SetActive(this.m_MonsterTexture, true))
                {
                    MonsterManager.SetMonsterIconTexture(this.m_histInfo.ExValue, this.m_MonsterTexture, 0);
                }
                break;
            case 1:
                UIUtil.SetActive(this.m_WorldIconObj, false);
                UIUtil.SetActive(this.m_MonsterIconObj, false);
                // ExValue must be lower than the number of MONSTER_ATTRIBUTE names. With five
                // names, an ExValue of 5 leaves the attribute icon hidden.
                if (this.m_histInfo.ExValue < Enum.GetNames(typeof(MonsterManager.MONSTER_ATTRIBUTE)).Length)
                {
                    UIUtil.SetActive(this.m_AttributeIconObj, true);
                    if (UIUtil.SetActive(this.m_AttributeSprite, true))
                    {
                        MonsterManager.SetAttributeSprite(this.m_histInfo.ExValue, this.m_AttributeSprite, 0, null);
                    }
                }
                break;
            case 2:
                UIUtil.SetActive(this.m_MonsterIconObj, false);
                UIUtil.SetActive(this.m_AttributeIconObj, false);
                UIUtil.SetActive(this.m_WorldIconObj, true);
                break;
        }
        if (this.m_histDetailInfoList != null && this.m_histDetailInfoList.Count != 0)
        {
            int count = this.m_histDetailInfoList.Count;
            for (int i = 0; i < count; i++)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("histDetail", this.m_histDetailInfoList[i]);
                // The row keeps this reference so its ranking tap can call Lock and UnLock here.
                dictionary.Add("parent", this);
                GameObject gameObject = UIManager.LoadCommonWidget("WidgetChampionshipTournamentHistoryDetail", dictionary, null, true).gameObject;
                // The loaded widget already exists, so it is moved under the chosen table instead
                // of being copied.
                NGUITools.AddChildWithoutInstantiate(this.m_tableObj, gameObject);
            }
            return;
        }
    }

    /// <summary>
    /// A detail row sets this before it opens a ranking modal, and the modal's close callback
    /// clears it, so taps on other rows are ignored while the modal is open.
    /// </summary>
    public void Lock()
    {
        this.IsLock = true;
    }

    public void UnLock()
    {
        this.IsLock = false;
    }

    public void OnTapRankingButton()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // This reads m_histInfo without a null check, so it relies on Initialize having received a
        // history record.
        dictionary.Add("league_type", this.m_histInfo.RoundType);
        dictionary.Add("LeagueName", this.m_histInfo.Name);
        dictionary.Add("segmentId", this.m_histInfo.SegmentID);
        dictionary.Add("RankingList", ModalChampionshipBlockRanking.RankingType.RankingList);
        UIManager.ShowModal("ModalChampionshipBlockRanking", dictionary, null, false);
    }
}
