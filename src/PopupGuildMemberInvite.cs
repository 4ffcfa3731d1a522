/*
 * Shows a confirmation popup for inviting one guild member. The member passed in the init data
 * under "GuildMember" is drawn with a ListPartGuildMember widget in CONFIRM mode, and the comment
 * field is prefilled with localized default text. Once a second, Update strips newlines from the
 * comment and enables the Yes button only while the comment is non-empty. Yes sends
 * GUILD_INVITE_REQUEST with the guild id, target user id and comment. On success the popup closes
 * and sets "isListReload" in its return data; an NG-word result keeps it open so the comment can
 * be edited.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildMemberInvite : UIWindow {
    [SerializeField]
    private UILabel m_commentLabel;
    [SerializeField]
    private UIInput m_commentInput;
    [SerializeField]
    private GameObject m_btnYes;
    [SerializeField]
    private GameObject m_btnNo;
    [SerializeField]
    private GameObject m_rootWidgetGuildMember;

    /// <summary>
    /// Set while an invite request is in flight or once No starts closing the popup; BtnYes and
    /// BtnNo ignore taps while it is set.
    /// </summary>
    private bool m_isLock = false;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
        base.Initialize(data, cb);

        // InterpretParam must run first, because Setup hands m_guildMember to the row widget.
        InterpretParam();
        Setup();

        m_isLock = false;
    }

    public override void Hide() {
        base.Hide();
    }

    private GuildMemberData m_guildMember;

    private void InterpretParam() {
        m_guildMember = UIUtil.GetData<GuildMemberData>(m_data, "GuildMember", null);
    }

    /// <summary>
    /// Setup raises this flag around its own write of the default comment so that OnChangeComment
    /// ignores that write. Afterwards, the first OnChangeComment call empties the prefilled text
    /// and raises the flag again, so later calls change nothing.
    /// </summary>
    private bool m_isFirstCleared = false;
    private void Setup() {
        Dictionary<string, object> param = new Dictionary<string, object>() {
            {"GuildMember", m_guildMember},
            {"viewType", ListPartGuildMember.VIEW_TYPE.CONFIRM},
        };
        UIManager.LoadCommonWidget("ListPartGuildMember", param, m_rootWidgetGuildMember.transform, true);

        m_isFirstCleared = true;
        m_commentLabel.text = string.Empty;
        m_commentInput.value = UIManager.LocalizeKey("GUILD_MEMBER_INVITE_COMMENT_INSTANCE", string.Empty);
        m_isFirstCleared = false;
    }

    public void BtnYes() {
        if(m_isLock) { return; }
        // The Yes button can lag up to a second behind typing, so an empty comment is rejected
        // here as well.
        if(string.IsNullOrEmpty(m_commentInput.value)) { return; }
        RequestInvite();
    }

    public void BtnNo() {
        if(m_isLock) { return; }
        m_isLock = true;
        Hide();
    }

    /// <summary>
    /// Starts at 1.0 so the poll in Update runs on the first frame instead of a second later.
    /// </summary>
    private float timer = 1.0f;

    private string checkName = string.Empty;
    private void Update(){
        timer += Time.deltaTime;
        if (timer > 1.0f) {
            timer = 0;

            // The button state is recomputed only when the text differs from the last checked
            // value, at most once per second.
            if (IsInputCheck()) {
                // The stripped text is written back before caching, so checkName matches the field
                // and the next poll sees no change.
                m_commentInput.value = m_commentInput.value.Replace("\n", string.Empty);
                checkName = m_commentInput.value;

                bool isActiveButton = !string.IsNullOrEmpty(checkName);
                UIButton btn = m_btnYes.GetComponent<UIButton>();
                if (btn != null) {
                    // The button is touched only when its enabled state actually has to flip.
                    if (btn.isEnabled != isActiveButton) {
                        UIUtil.SetDisableButtonWithLabel(m_btnYes, !isActiveButton);
                    }
                }
            }
        }
    }

    private bool IsInputCheck() {
        bool isCheckName = false;

        if (checkName != m_commentInput.value) {
            isCheckName = true;
        }
        return isCheckName;
    }

    public void OnChangeComment() {
        if(m_isFirstCleared) { return; }
        m_commentInput.value = string.Empty;
        m_isFirstCleared = true;
    }

    private void RequestInvite() {
        m_isLock = true;
        APIAccessParameter param = new APIAccessParameter();
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary.Add("gdId", GuildManager.Instance.GetMyGuild().GuildId);
        param.m_parameterDictionary.Add("tageUsrId", m_guildMember.UserId);
        param.m_parameterDictionary.Add("usComm", m_commentInput.value);

        // The success and failure handlers are passed by method name and called back on this
        // window.
        APIAgent.Instance.Access(APIAccessId.ID.GUILD_INVITE_REQUEST, this, "cbInvSuccess", "cbInvFail", param, false);
    }

    private void cbInvSuccess() {
        m_isLock = false;

        // A successful call can still carry a rejected invite, so the outcome is read from
        // GuildManager.GuildInviteReqResult.
        switch (GuildManager.Instance.GuildInviteReqResult) {
            case GuildManager.RESULT_INVITE_REQ_TYPE.SUCCESS: {
                    AddToReturnData("isListReload", true);
                    GuildManager.ShowToast(UIManager.LocalizeKey("GUILD_INVITE_DONE"));
                    Hide();
                    break;
            }
            // Only a toast is shown, and the lock is already cleared, so the player can change the
            // comment and press Yes again.
            case GuildManager.RESULT_INVITE_REQ_TYPE.FAIL_NGWORD: {
                    GuildManager.ShowToast(UIManager.LocalizeKey("GUILD_NG_INVITE_COMMENT"));
                    break;
            }
            // Any other result is logged and the popup closes without setting "isListReload".
            default: {
                    Debug.LogError("UNKNOWN Result " + GuildManager.Instance.GuildInviteReqResult);
                    Hide();
                    break;
            }
        }
    }

    private void cbInvFail(object _cbarg = null) {
        // The lock is cleared before error handling so a retry is possible afterwards.
        m_isLock = false;
        GuildManager.Instance.HandleAPIError(_cbarg, this, false);
    }
}
