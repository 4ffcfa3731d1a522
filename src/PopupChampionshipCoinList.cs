/*
 * Lists the championship coin bonus tiers for the semifinal or final round and points to the next
 * tier to reach. Initialize sets the titles and background from m_data, then uses the coin info
 * cached in ChampionshipDataManager or requests it, with m_apiLock blocking Hide until the reply
 * arrives. APISuccess builds the rows in LoadList, which also finds the current and next tier, and
 * SetNextLabels then fills the caution and next-tier texts. Every lookup goes through RoundType,
 * which defaults to SEMIFINALS.
 */
using UnityEngine;
using System.Collections.Generic;

// 闘技場コイン一覧
public class PopupChampionshipCoinList : UIWindow
{
    [SerializeField]
    private UIPanel m_scrollPanel;
    [SerializeField]
    private UIPanel m_scrollBarPanel;

    [SerializeField]
    private UISlider m_slider;

    [SerializeField]
    private UITexture m_background;

    [SerializeField]
    private UITable m_table;

    [SerializeField]
    private GameObject m_titleFinal;
    [SerializeField]
    private GameObject m_titleSemiFinal;

    [SerializeField]
    private GameObject m_nextWrap;

    [SerializeField]
    private UILabel m_coinTitle;
    [SerializeField]
    private UILabel m_caution;
    [SerializeField]
    private UILabel m_winNum;
    [SerializeField]
    private UILabel m_matchNum;

    private bool m_apiLock;

    /// <summary>
    /// Index of the next tier to reach, or -1 when there is none; LoadList sets it before
    /// SetNextLabels reads it.
    /// </summary>
    private int m_nextCoinInfo = -1;

    private PvPInfomation.RoundType RoundType { get { return UIUtil.GetData<PvPInfomation.RoundType>(m_data, "roundType", PvPInfomation.RoundType.SEMIFINALS); } }

    private Texture BgTexture { get { return UIUtil.GetData<Texture>(m_data, "bgTexture", null); } }

    /// <summary>
    /// Queried anew on every use, so after the request it picks up whatever the data manager holds
    /// by then.
    /// </summary>
    private ChampionshipCoinInfo CoinInfo { get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCoinInfo>(APIAccessForChampionship.ManagementKey.COIN_LIST); } }

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        SetPanelDepthByParent(m_scrollPanel, 1);
        SetPanelDepthByParent(m_scrollBarPanel, 2);

        // Other round types hide both titles and leave the coin title unchanged.
        switch (RoundType)
        {
            case PvPInfomation.RoundType.SEMIFINALS:
                m_titleFinal.SetActive(false);
                m_titleSemiFinal.SetActive(true);
                UIUtil.SetText(m_coinTitle, UIManager.LocalizeKey("CHAMPIONSHIP_FIRST_COIN_SEMIFINAL"));
                break;
            case PvPInfomation.RoundType.FINAL:
                m_titleFinal.SetActive(true);
                m_titleSemiFinal.SetActive(false);
                UIUtil.SetText(m_coinTitle, UIManager.LocalizeKey("CHAMPIONSHIP_FIRST_COIN_FINAL"));
                break;

            default:
                m_titleFinal.SetActive(false);
                m_titleSemiFinal.SetActive(false);
                break;
        }

        if (m_background != null)
        {
            m_background.mainTexture = BgTexture;
        }

        if (CoinInfo == null)
        {
            m_apiLock = true;
            APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_COIN_LIST, this, "APISuccess", "APIFail", null, false);
        }
        else
        {
            // Cached info is shown at once, without a request.
            APISuccess();
        }
    }

    private void APISuccess()
    {
        m_apiLock = false;

        // A reply without data leaves the list empty.
        if (CoinInfo == null)
        {
            return;
        }

        LoadList();

        SetNextLabels(m_nextCoinInfo);
    }

    private void APIFail()
    {
        m_apiLock = false;
    }

    public override void Hide()
    {
        if (!m_apiLock)
        {
            base.Hide();
        }
    }

    private void LoadList()
    {
        if (CoinInfo == null)
        {
            return;
        }

        m_nextCoinInfo = -1;

        int currentIndex = -1;
        float? h = null;
        for (int i = 0 ; i < CoinInfo.GetListCount(RoundType); i++)
        {
            // currentIndex becomes the last tier checked whose win threshold the current win count
            // reaches; if none is reached it stays -1, and no next tier is chosen.
            if (ChampionshipCoinInfo.GetCurrentWinCount(RoundType) >= CoinInfo.GetWinValue(RoundType, i))
            {
                currentIndex = i;
            }
            //Next未決定
            if (m_nextCoinInfo == -1 && currentIndex != -1 && i > currentIndex)
            {
                // The next tier is the first one after currentIndex that offers more matches or
                // more coins than the current ones. For example, with thresholds 1, 3, 5 and 3
                // wins, currentIndex is 1, and tier 2 becomes next if it adds matches or coins.
                if (CoinInfo.GetMatchNum(RoundType, i) > CoinInfo.GetCurrentMatchNum(RoundType) || CoinInfo.GetCoinValue(RoundType, i) > CoinInfo.GetCurrentCoinBonus(RoundType))
                {
                    m_nextCoinInfo = i;
                    break;
                }
            }
        }

        for (int i = 0 ; i < CoinInfo.GetListCount(RoundType); i++)
        {
            Dictionary<string, object> copyData = new Dictionary<string, object>();
            copyData.Add("isCurrent", i == currentIndex);
            copyData.Add("settingIndex", i);
            copyData.Add("roundType", RoundType);
            copyData.Add("coinInfo", CoinInfo);
            GameObject listObj = UIManager.LoadCommonWidget("ListPartChampionshipCoinList", copyData, m_table.transform, true).gameObject;
            // The index is zero-padded to 8 digits; for example, i = 2 gives
            // ListPartChampionshipCoinList_00000003.
            listObj.name = "ListPartChampionshipCoinList_" + (i + 1).ToString("D8");
            listObj.transform.localPosition = Vector3.zero;

            // The first row's height is used as the height of every row.
            if (h == null)
            {
                h = listObj.GetComponent<UIWidget>().height;
            }
        }

        m_table.Reposition();

        // The slider is moved so the current tier is in view. Visible rows = (panel height - soft
        // clip) / row height, using 50 if no row was made. For example, (420 - 20) / 100 = 4 rows,
        // and 10 tiers with currentIndex 3 give 3 / 6 = 0.5; an index of -1 clamps to 0.
        float panelH = m_scrollPanel.height - m_scrollPanel.clipSoftness.y;
        float showListNum = panelH / (h != null ? (float)h : 50.0f);
        m_slider.value = Mathf.Clamp01(currentIndex / (CoinInfo.GetListCount(RoundType) - showListNum));
    }

    private void SetNextLabels(int index)
    {
        // The caution always uses the last tier's win and coin values.
        string caution = UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_BONUS_COIN_CAUTION"), new object[2] { CoinInfo.GetWinValue(RoundType, (CoinInfo.GetListCount(RoundType) - 1)), CoinInfo.GetCoinValue(RoundType, (CoinInfo.GetListCount(RoundType) - 1)) });
        UIUtil.SetText(m_caution, caution);

        if (index < 0)
        {
            UIUtil.SetActive(m_nextWrap, false);
            return;

        }

        // Wins still needed to reach the next tier.
        int winNum = CoinInfo.GetWinValue(RoundType, index) - ChampionshipCoinInfo.GetCurrentWinCount(RoundType);
        UIUtil.SetText(m_winNum, UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_WIN_NUM"), new object[1] { winNum }));

        int matchNum = CoinInfo.GetMatchNum(RoundType, index);
        int coin = CoinInfo.GetCoinValue(RoundType, index);
        // A match count with coins uses the match text, coins alone use the first-coin text, and
        // no coins hides the whole next block.
        if (matchNum > 0 && coin > 0)
        {
            UIUtil.SetActive(m_matchNum, true);
            UIUtil.SetText(m_matchNum, UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_JOIN_MATCH_NUM"), new object[2] { matchNum, coin }));
        }
        else if (coin > 0)
        {
            UIUtil.SetActive(m_matchNum, true);
            UIUtil.SetText(m_matchNum, UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_FIRST_COIN_NUM"), new object[1] { coin }));
        }
        else
        {
            UIUtil.SetActive(m_nextWrap, false);
        }
    }


}
