/*
 * Shows one session row of a championship history: its start and end time, ranking, win points,
 * and battle, win and loss counts. The ranking button is shown only when the record has a group id
 * that is not "1". Tapping it checks the parent widget's lock, so while one ranking modal is open,
 * taps on every row are ignored until that modal's callback unlocks the parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class WidgetChampionshipTournamentHistoryDetail : UICommonWidget
{
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_overallResltLabel;
    [SerializeField]
    private UILabel m_winPointLabel;
    [SerializeField]
    private UILabel m_battleCountLabel;
    [SerializeField]
    private UILabel m_winCountLabel;
    [SerializeField]
    private UILabel m_loseCountLabel;
    [SerializeField]
    private GameObject m_RankingButton;
    private ChampionshipTournamentHistoryDetailInfo m_histDetail;
    private WidgetChampionshipTournamentHistory m_parentWidget;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        this.m_histDetail = UIUtil.GetData<ChampionshipTournamentHistoryDetailInfo>(data, "histDetail", null);
        this.m_parentWidget = UIUtil.GetData<WidgetChampionshipTournamentHistory>(data, "parent", null);
        this.initUI();
    }

    private void initUI()
    {
        // Both the record and the parent must be present, otherwise the labels keep their prefab
        // text.
        if (this.m_histDetail == null || this.m_parentWidget == null)
        {
            return;
        }
        // Unix timestamps become local times as "HH:mm" and are joined by the FROM_TO format; with
        // the fallback format this gives, for example, "20:00〜21:00".
        string text = GlobalTime.GetLocalDateFromUnixTimestamp(this.m_histDetail.StartTime).ToString("HH:mm");
        string text2 = GlobalTime.GetLocalDateFromUnixTimestamp(this.m_histDetail.EndTime).ToString("HH:mm");
        string text3 = UIManager.LocalizeKey("FROM_TO", "{0}〜{1}");
        text3 = UIUtil.Format(text3, new object[]
        {
            text,
            text2
        });
        this.m_titleLabel.text = text3;
        this.m_overallResltLabel.text = this.m_histDetail.Ranking.ToString();
        this.m_winPointLabel.text = this.m_histDetail.WinPoint.ToString();
        // Each count gets the localized NUM_COUNTER suffix; with the fallback text, 12 battles
        // shows as "12回".
        this.m_battleCountLabel.text = this.m_histDetail.BattleCount.ToString() + UIManager.LocalizeKey("NUM_COUNTER", "回");
        this.m_winCountLabel.text = this.m_histDetail.WinCount.ToString() + UIManager.LocalizeKey("NUM_COUNTER", "回");
        this.m_loseCountLabel.text = this.m_histDetail.LoseCount.ToString() + UIManager.LocalizeKey("NUM_COUNTER", "回");
        // An empty GroundID, or one equal to "1", hides the button.
        if (!string.IsNullOrEmpty(this.m_histDetail.GroundID) && !this.m_histDetail.GroundID.Equals("1"))
        {
            UIUtil.SetActive(this.m_RankingButton, true);
            return;
        }
        UIUtil.SetActive(this.m_RankingButton, false);
    }

    public void OnTapRakning()
    {
        if (this.m_parentWidget.IsLock)
        {
            return;
        }
        // The lock is taken before the modal opens, and only the modal's close callback releases
        // it.
        this.m_parentWidget.Lock();
        if (!string.IsNullOrEmpty(this.m_histDetail.GroundID) && !this.m_histDetail.GroundID.Equals("1"))
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("GroupId", this.m_histDetail.GroundID);
            UIManager.ShowModal("ModalChampionshipRanking", dictionary, delegate (Dictionary<string, object> cb)
            {
                this.m_parentWidget.UnLock();
            }, false);
        }
    }
}
