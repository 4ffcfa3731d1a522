/*
 * Shows one guild member row: the name (a localized self label with a gradient for the current
 * user), a leader or sub-leader badge, a new-member mark, online state or last login text, and the
 * member's leader monster icon. Initialize and OnUpdateData both read "memberData" and
 * "topPosition" from the data dictionary. They then run Setup, or hide the wrap object when no
 * member data is present. Setup ends with _OnClickMember(false), which toggles between a balloon
 * holding the member's activity log and a compact preview. The m_logOpen value that Setup picks
 * from topPosition decides which of the two appears first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//----------------------------------------------
// 所属メンバー用 Widget クラス
//----------------------------------------------
public class WidgetGuildMember : UICommonWidget
{
    /// <summary>
    /// Rows whose topPosition is below this start with the balloon open, and the rest start with
    /// the preview. For example, 2 sets m_logOpen false, which the first toggle turns into the
    /// balloon; 7 sets it true, which gives the preview.
    /// </summary>
    private const int SHOW_FULL_LOG_POSITION = 5;
    /// <summary>
    /// Padding added to the log label's size when the balloon is sized. For example, a 200x40 label
    /// gives a 218x72 balloon.
    /// </summary>
    private const int BALLOON_MARGIN_X = 18;
    private const int BALLOON_MARGIN_Y = 32;

    [SerializeField] [Header("Main UI")] private UILabel m_name;

    [SerializeField] private GameObject m_leaderRole;

    [SerializeField] private GameObject m_subLeaderRole;

    [SerializeField] private GameObject m_newMember;

    [SerializeField] private GameObject m_login;

    [SerializeField] private UILabel m_logout;

    [SerializeField] [Header("ActivityLog")] private GameObject m_activityPreview;

    [SerializeField] private UILabel m_activityLog;

    [SerializeField] private UISprite m_balloonLog;

    [SerializeField] [Header("Other")] private GameObject m_wrap;

    [SerializeField] private Transform m_monsterLocator;

    private GuildMemberData m_memberData;
    private int m_topPosition;
    private bool m_logOpen = false;
    private MonsterIconLight m_monsterIcon;

    /// <summary>
    /// Reports 0 when no member data is set.
    /// </summary>
    public int UserId { get { return m_memberData == null ? 0 : m_memberData.UserId; } }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // Runs before any data is read, so child depths are already offset when Setup shows or
        // hides parts.
        OffsetDepth();

        m_memberData = UIUtil.GetData<GuildMemberData>(data, "memberData");
        m_topPosition = UIUtil.GetData(data, "topPosition", 0);

        if (m_memberData != null) {
            Setup();
        }
        else {
            // With no data, the whole row is hidden, and _OnClickMember returns early because
            // m_memberData is null.
            m_wrap.SetActive(false);
        }
    }

    //選択肢などのタッチオブジェクトにDepthOffsetがないので、ボタンの下階層にあるWidgetにDepthOffsetをつける
    public void OffsetDepth()
    {
        if (transform.parent != null)
        {
            // 全てのUIWidgetを取得
            UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>(true);
            UIWidget parent = transform.parent.GetComponent<UIWidget>();

            if (parent != null && widgets != null && widgets.Length > 0)
            {
                // 自身の階層分だけ、Panelにかかる変数のようにDepthの計算
                foreach (UIWidget item in widgets)
                {
                    // Each child is shifted by the parent's depth. For example, parent depth 10
                    // and child depth 2 give 12.
                    item.depth += parent.depth;
                }
            }
        }
    }

    protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> cb = null)
    {
        base.OnUpdateData(data, cb);
        m_memberData = UIUtil.GetData<GuildMemberData>(data, "memberData");
        m_topPosition = UIUtil.GetData(data, "topPosition", 0);

        if (m_memberData != null) {
            Setup();
        }
        else {
            m_wrap.SetActive(false);
        }
    }

    /// <summary>
    /// ウィジェットセットアップ
    /// </summary>
    private void Setup()
    {
        m_wrap.SetActive(true);

        // Compares against the logged-in user's id.
        if (m_memberData.UserId == masterDataManager.Instance.userDataInfo.UserId) {
            m_name.text = UIManager.LocalizeKey("USER_SELF");
            m_name.applyGradient = true;
        }
        else {
            m_name.text = m_memberData.Nickname;
            m_name.applyGradient = false;
        }

        m_newMember.SetActive(m_memberData.isNew);
        SetOnline(m_memberData.Active);

        // Roles other than leader and sub-leader hide both badges.
        switch (m_memberData.Role) {
            case GuildMemberData.ROLE.LEADER:
                m_leaderRole.SetActive(true);
                m_subLeaderRole.SetActive(false);
                break;
            case GuildMemberData.ROLE.SUBLEADER:
                m_leaderRole.SetActive(false);
                m_subLeaderRole.SetActive(true);
                break;
            default:
                m_leaderRole.SetActive(false);
                m_subLeaderRole.SetActive(false);
                break;
        }

        //モンスター
        if (m_monsterIcon == null) {
            m_monsterIcon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_monsterLocator);
        }

        m_monsterIcon.SetMonster(m_memberData.LeaderMonster);

        if (m_topPosition < SHOW_FULL_LOG_POSITION) {
            m_logOpen = false;
        }
        else {
            m_logOpen = true;
        }

        _OnClickMember(false);
    }

    public void OnClickMember()
    {
        _OnClickMember(true);
    }

    public void _OnClickMember(bool useSound)
    {
        if (m_memberData == null) {
            return;
        }

        Debug.LogWarning("OnClickMember: " + m_topPosition);

        // The log is fetched again on every toggle, so each tap shows the latest message.
        ChatLogData log = GuildManager.Instance.GetActivityLog(m_memberData.UserId);

        // Restarts the animation from the start; the sound plays only on a user tap and only when
        // an animation exists.
        if (m_animation != null) {
            m_animation.Stop();
            m_animation.Play();

            if (useSound)
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_EMOTION, false, true, 3);
        }

        // With no log or an empty message, both views are hidden and m_logOpen is left as it was.
        if (log != null && !string.IsNullOrEmpty(log.Msg)) {
            m_activityLog.text = UIUtil.ReplaceLine(log.Msg);

            // Sized after the text is assigned, so the label's width and height reflect the new
            // message.
            m_balloonLog.SetDimensions(m_activityLog.width + BALLOON_MARGIN_X, m_activityLog.height + BALLOON_MARGIN_Y);
            if (m_logOpen) {
                m_balloonLog.gameObject.SetActive(false);
                m_activityPreview.gameObject.SetActive(true);
                m_logOpen = false;
            }
            else {
                m_balloonLog.gameObject.SetActive(true);
                m_activityPreview.gameObject.SetActive(false);
                m_logOpen = true;
            }
        }
        else {
            m_balloonLog.gameObject.SetActive(false);
            m_activityPreview.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// オンラインメッセージの変更.
    /// </summary>
    /// <param name="online">オンラインフラグ</param>
    public void SetOnline(bool online)
    {
        m_logout.gameObject.SetActive(!online);
        m_login.SetActive(online);

        if (!online) {
            // Reads m_memberData, so this needs member data to be set before the call.
            m_logout.text = m_memberData.LoginTime;
        }
    }
}
