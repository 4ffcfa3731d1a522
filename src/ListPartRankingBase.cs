/*
 * Drives one row of a ranking list: with a ranking record it shows that player's entry, and
 * without one it shows next and previous paging controls. Initialize and OnUpdateData read the
 * same data keys and reset the collider state. They also re-wire the paging callbacks from
 * RankingManager, store the record and then choose paging or normal mode. Normal mode runs
 * BuildRanking through the delegate that SetupPaging stored, and BuildRanking fills rank, name,
 * score, title, frame and class icon from the record. Taps go to the parent PopupRankingList, and
 * the paging buttons run the stored page actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リストのランキングパーツUI
/// </summary>
public class ListPartRankingBase : UICommonWidget
{
    /// <summary>
    /// Shown only for ranks 1 to 3, with its sprite chosen by rank in SetupRank.
    /// </summary>
    [SerializeField]
    [Header("Base Ranking Parts")]
    protected UISprite m_topRankIcon;
    [SerializeField]
    protected UILabel m_nameLabel;
    [SerializeField]
    protected UILabel m_titleLabel;
    [SerializeField]
    protected UISprite m_titleSprite;
    [SerializeField]
    protected UITexture m_titleEventTexture;
    [SerializeField]
    protected UITexture m_titleSubTexture;
    [SerializeField]
    protected UITexture m_titleFreeTexture;
    [SerializeField]
    protected UISprite m_namePlate;
    [SerializeField]
    protected UILabel m_rankLabel;
    [SerializeField]
    protected UILabel m_scoreLabel;
    /// <summary>
    /// Always gets the same text as m_scoreLabel; in every branch, BuildRanking leaves exactly one
    /// of the two labels active.
    /// </summary>
    [SerializeField]
    protected UILabel m_scoreLabelNoTexture;
    [SerializeField]
    protected UITexture m_scoreIconTexture;
    [SerializeField]
    protected GameObject m_selfRibbon;
    [SerializeField]
    protected UISprite m_classIcon;
    [SerializeField]
    protected UISprite m_backgroundSprite;
    [SerializeField]
    protected GameObject m_topRankOverlay;
    [SerializeField]
    protected Collider m_collider;
    /// <summary>
    /// Besides showing that the row is pressable, its active state picks the background sprite set:
    /// BuildRanking adds 10 to the sprite number when it is inactive.
    /// </summary>
    [SerializeField]
    protected GameObject m_pressableBorder;

    /// <summary>
    /// Set by SetupPaging to BuildRanking and run only from OnNormalUI.
    /// </summary>
    protected Action m_BuildNormalUI;
    protected Action m_NextAction;
    protected Action m_PreviousAction;

    /// <summary>
    /// True when the data carried no ranking record, so the row shows paging controls instead of an
    /// entry.
    /// </summary>
    protected bool m_IsPagingUI = false;

    [SerializeField]
    protected GameObject UIWrap = null;
    [SerializeField]
    protected GameObject PagingWrap = null;
    [SerializeField]
    protected GameObject PreviousButton = null;
    [SerializeField]
    protected GameObject NextButton = null;

    /// <summary>
    /// The row's ranking record; null in paging mode, in which case BuildRanking and SetupRank are
    /// not reached.
    /// </summary>
    protected RankingData RD;
    protected PopupRankingList m_parentWindow = null;

    protected bool m_usePvpClass = false;
    protected Texture m_scoreTexture = null;

    public bool IsPagingUI
    {
        get
        {
            return m_IsPagingUI;
        }
        set
        {
            m_IsPagingUI = value;
        }
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data,cb);
        // Refreshed on every call so the paging buttons follow RankingManager's current page
        // state; it must run before OnNormalUI, which invokes the delegate stored here.
        SetupPaging(BuildRanking, RankingManager.Instance.NextPage, RankingManager.Instance.PreviousPage, RankingManager.Instance.HasNextPage, RankingManager.Instance.HasPreviousPage);

        m_usePvpClass = UIUtil.GetData<bool>(data, "UsePvpIcon", false);

        m_scoreTexture = UIUtil.GetData<Texture>(data, "ScoreIcon", null);

        // デフォルトでコライダー有効
        if (m_collider != null) {
            m_collider.enabled = true;
        }
        if (m_pressableBorder != null) {
            m_pressableBorder.SetActive(true);
        }

        // The collider and border are re-enabled first because the same instance can be refilled
        // through OnUpdateData; DisableCollider turns the border off only when a collider is
        // assigned.
        bool isDisableCollider = UIUtil.GetData<bool>(data, "DisableCollider", false);
        if (isDisableCollider) {
            if (m_collider != null) {
                m_collider.enabled = false;
                if (m_pressableBorder != null) {
                    m_pressableBorder.SetActive(false);
                }
            }
        }

        // A missing key, or a key holding null, both yield paging mode.
        RD = data.ContainsKey("RankData") ? (RankingData)data["RankData"] : null;
        IsPagingUI = RD == null;

        // Only assigned when present, so an earlier parent is kept otherwise.
        if (data.ContainsKey("ParentWindow")) {
            m_parentWindow = (PopupRankingList)data["ParentWindow"];
        }

        if(IsPagingUI)
        {
            OnPagingUI();
        }
        else
        {
            OnNormalUI();
        }
    }

    /// <summary>
    /// Repeats Initialize's setup for new data but never reads ParentWindow, so the parent stored
    /// by Initialize stays in use.
    /// </summary>
    protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.OnUpdateData(data, cb);
        SetupPaging(BuildRanking, RankingManager.Instance.NextPage, RankingManager.Instance.PreviousPage, RankingManager.Instance.HasNextPage, RankingManager.Instance.HasPreviousPage);

        m_usePvpClass = UIUtil.GetData<bool>(data, "UsePvpIcon", false);

        m_scoreTexture = UIUtil.GetData<Texture>(data, "ScoreIcon", null);

        // デフォルトでコライダー有効
        if (m_collider != null) {
            m_collider.enabled = true;
        }
        if (m_pressableBorder != null) {
            m_pressableBorder.SetActive(true);
        }

        bool isDisableCollider = UIUtil.GetData<bool>(data, "DisableCollider", false);
        if (isDisableCollider) {
            if (m_collider != null) {
                m_collider.enabled = false;
                if (m_pressableBorder != null) {
                    m_pressableBorder.SetActive(false);
                }
            }
        }

        RD = data.ContainsKey("RankData") ? (RankingData)data["RankData"] : null;
        IsPagingUI = RD == null;

        if (IsPagingUI)
        {
            OnPagingUI();
        }
        else
        {
            OnNormalUI();
        }
    }

    /// <summary>
    /// Requires RD to be non-null.
    /// </summary>
    protected virtual void BuildRanking()
    {
        SetupRank();

        m_nameLabel.text = RD.nickName;

        // 範囲外表示はスコアを出さない
        if(RD.rank <= 0 || RD.score <= 0) {
            m_scoreLabel.text = UIManager.LocalizeKey("RANKING_OUT_OF_RANGE");
            if (!m_usePvpClass) {
                // Without the PvP class icon, the out-of-range text is centred vertically by
                // zeroing the y of the label's parent, the label itself and the no-texture label.
                var pos = m_scoreLabel.transform.parent.localPosition;
                pos.y = 0.0f;
                m_scoreLabel.transform.parent.localPosition = pos;

                pos = m_scoreLabel.transform.localPosition;
                pos.y = 0.0f;
                m_scoreLabel.transform.localPosition = pos;

                pos = m_scoreLabelNoTexture.transform.localPosition;
                pos.y = 0.0f;
                m_scoreLabelNoTexture.transform.localPosition = pos;
            }
        }
        else {
            m_scoreLabel.text = RD.FormattedScore;
        }
        m_scoreLabelNoTexture.text = m_scoreLabel.text;

        // Sprite number: ranks 1 to 3 use 01 to 03, the player's own row 05, others 04, plus 10
        // when the border is hidden. Rank 2 with the border hidden gives Button_Square_Ranking12.
        int add = 0;
        if (!m_pressableBorder.activeSelf) {
            add = 10;
        }

        m_selfRibbon.SetActive(RD.self);
        if (RD.rank >= 1 && RD.rank <= 3){
            m_topRankOverlay.SetActive(true);
            m_backgroundSprite.spriteName = "Button_Square_Ranking" + (add + RD.rank).ToString("D2");
        }else{
            m_topRankOverlay.SetActive(false);
            if (RD.self){
                m_backgroundSprite.spriteName = "Button_Square_Ranking" + (add + 5).ToString("D2");
            }else{
                m_backgroundSprite.spriteName = "Button_Square_Ranking" + (add + 4).ToString("D2");
            }
        }

        UITexture eventTexture = m_titleEventTexture;
        UserTitle.SetupTitle(m_titleLabel, m_titleSprite, m_titleSubTexture, RD.titleId, false, eventTexture, m_titleFreeTexture);

        // name フレーム
        m_namePlate.spriteName = UserFrame.GetNameFrameSprite(RD.frameId);

        // スコアアイコンの指定がある場合は「Scoreラベル＆スコアアイコン」を出し、
        // それ以外のパターンは「Scoreラベル」のみ出す
        if (m_scoreTexture != null)
        {
            m_scoreIconTexture.mainTexture = m_scoreTexture;
            m_scoreIconTexture.gameObject.SetActive(true);
            m_scoreLabel.gameObject.SetActive(true);
            m_scoreLabelNoTexture.gameObject.SetActive(false);
        }
        else {
            m_scoreIconTexture.gameObject.SetActive(false);
            m_scoreLabel.gameObject.SetActive(false);
            m_scoreLabelNoTexture.gameObject.SetActive(true);
        }

        // Runs after the score icon choice and overrides which score label is visible: a nonzero
        // arenaClassId shows the class icon and m_scoreLabel, while a zero id shows
        // m_scoreLabelNoTexture.
        if (m_usePvpClass)
        {
            if(RD.arenaClassId != 0)
            {
                m_classIcon.gameObject.SetActive(true);
                PvPUserClassInfo.SetupClassIcon(m_classIcon, RD.arenaClassId);

                m_scoreLabel.gameObject.SetActive(true);
                m_scoreLabelNoTexture.gameObject.SetActive(false);
            }
            else
            {
                m_classIcon.gameObject.SetActive(false);
                m_scoreLabel.gameObject.SetActive(false);
                m_scoreLabelNoTexture.gameObject.SetActive(true);
            }
        }
        else
        {
            m_classIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ranks 1 to 3 show a medal sprite and hide the label. Rank 0 shows the label empty, and any
    /// other value, above 3 or negative, fills the localized RANKING_UNIT format with the rank.
    /// </summary>
    protected void SetupRank()
    {
        if (RD.rank > 0 && RD.rank <= 3)
        {
            m_topRankIcon.gameObject.SetActive(true);
            m_topRankIcon.spriteName = "Ranking_Icon_" + RD.rank.ToString("D2");
            if (m_rankLabel != null)
            {
                m_rankLabel.gameObject.SetActive(false);
            }
        }
        else if (RD.rank == 0)
        {
            // 特別な表示指定
            m_topRankIcon.gameObject.SetActive(false);
            // An empty string keeps the label slot active while it shows nothing.
            string str = string.Empty;
            if (m_rankLabel != null)
            {
                m_rankLabel.gameObject.SetActive(true);
                m_rankLabel.text = str;
            }
        }
        else
        {
            m_topRankIcon.gameObject.SetActive(false);
            string str = UIManager.LocalizeKey("RANKING_UNIT");
            if (m_rankLabel != null)
            {
                m_rankLabel.gameObject.SetActive(true);
                // The rank is grouped by thousands first: 1234 becomes "1,234" under a culture
                // that uses commas.
                m_rankLabel.text = string.Format(str, string.Format("{0:n0}", RD.rank));
            }
        }
    }

    /// <summary>
    /// Passes RD as it stands, which is null on a paging row.
    /// </summary>
    public void OnTouch()
    {
        if (m_parentWindow != null) {
            m_parentWindow.OnPartTouch(RD);
        }
    }

    /// <summary>
    /// Stores the three callbacks for OnNormalUI, OnNext and OnPrevious, and shows each paging
    /// button only when its flag is true.
    /// </summary>
    protected void SetupPaging(Action CBForNormalUI, Action CBForNextButton, Action CBForBackButton, bool ShowNext, bool ShowBack)
    {
        m_BuildNormalUI = CBForNormalUI;
        m_NextAction = CBForNextButton;
        m_PreviousAction = CBForBackButton;
        ToogleNextButton(ShowNext);
        ToogleBackButton(ShowBack);
    }

    private void OnPagingUI()
    {
        // UIWrap must be assigned; PagingWrap and both paging buttons are optional.
        UIWrap.SetActive(false);
        if (PagingWrap != null)
        {
            PagingWrap.SetActive(true);
        }
    }

    private void OnNormalUI()
    {
        UIWrap.SetActive(true);
        if (PagingWrap != null)
        {
            PagingWrap.SetActive(false);
        }
        if (m_BuildNormalUI != null)
            m_BuildNormalUI();
    }

    protected void ToogleNextButton(bool Flag)
    {
        if (NextButton != null)
        {
            NextButton.SetActive(Flag);
        }
    }

    protected void ToogleBackButton(bool Flag)
    {
        if (PreviousButton != null)
        {
            PreviousButton.SetActive(Flag);
        }
    }

    /// <summary>
    /// Does nothing until SetupPaging has stored an action.
    /// </summary>
    public void OnNext()
    {
        if(m_NextAction != null)
            m_NextAction();
    }

    public void OnPrevious()
    {
        if (m_PreviousAction != null)
            m_PreviousAction();
    }
}
