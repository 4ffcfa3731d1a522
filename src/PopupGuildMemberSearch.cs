/*
 * Lets the player search other players by name to invite into their guild. Initialize disables the
 * search button, then refreshes the guild info from the server if the MEMBERCNT interval allows,
 * or else uses the cached guild; either path ends in SetUp. SetUp shows the name input only while
 * the guild has a free slot and shows a warning otherwise. Update polls the input once a second to
 * decide whether the search button is enabled. Search rejects names on a localized NG list with a
 * modal; otherwise it opens PopupGuildMemberSearchResult with the name and a callback that clears
 * the input when that popup closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildMemberSearch : UIWindow {

    [Header("ControlActive")]
    [SerializeField]
    private GameObject m_TxtWarning;
    [SerializeField]
    private GameObject m_nowMemberCntTop;
    [SerializeField]
    private GameObject m_Input;
    [SerializeField]
    private GameObject m_searchBtn;

    //必要とするデータ
    [Header("InputData")]
    [SerializeField]
    private UILabel m_InputName;

    //表示するテキスト
    [Header("SetText")]
    [SerializeField]
    private UILabel m_FollowCount;

    /// <summary>
    /// True while the guild-info request is pending; Hide and Search return immediately while it is
    /// set.
    /// </summary>
    private bool isWaitAPI;

    #region Create
    /// <summary>
    /// These properties read GuildManager on every access, so counts always reflect its latest
    /// cached guild.
    /// </summary>
    private GuildManager GM {
        get { return GuildManager.Instance; }
    }

    private Dictionary<int, GuildMemberData> SearchList {
        get { return GM.GetSearchGuildMemberResult(); }
    }

    private int MemberMax {
        get { return GM.GetMyGuild().MemberMax; }
    }

    private int MemberCount {
        get { return GM.GetMyGuild().MemberCnt; }
    }
    #endregion

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
        base.Initialize(data, cb);

        // The button starts disabled, and only Update enables it once text has been entered.
        UIUtil.SetDisableButtonWithLabel(m_searchBtn, true);
        if (GM.CanDoInterval(GuildManager.INTERVAL_TYPE.MEMBERCNT)) {
            APIAccessParameter param = new APIAccessParameter();
            param.m_parameterDictionary = new Dictionary<string, object>();
            param.m_parameterDictionary.Add("gdId", GM.GetMyGuild().GuildId);
            param.m_parameterDictionary.Add("isSelf", true);
            APIAgent.Instance.Access(APIAccessId.ID.GUILD_INFO, this, "cbCountSuccess", "cbCountFail", param, false);
            isWaitAPI = true;
        } else {
            this.SetUp();
        }
    }

    public override void OnFinal() {
        base.OnFinal();
    }

    public override void Hide() {
        if(isWaitAPI) { return; }
        base.Hide();
    }

    public void Search() {
        if(isWaitAPI) { return; }
        // An empty label means there is nothing to search for.
        if(string.IsNullOrEmpty(m_InputName.text)) { return; }

        if(CheckNgWord()) {
            Dictionary<string, object> dataNg = new Dictionary<string, object>();
            dataNg.Add("Title", UIManager.LocalizeTitleKey("ERROR_SERACH_DEFAULT_USER_NAME", string.Empty));
            dataNg.Add("Message", UIManager.LocalizeKey("ERROR_SERACH_DEFAULT_USER_NAME", "デフォルトのユーザー名は検索できません"));
            dataNg.Add("Layout", ModalMessage.Layout.ONE_BUTTON);
            dataNg.Add("LockCancelTimer", 2.0f);
            UIManager.ShowModal("ModalMessage", dataNg);
            return;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        // PopupGuildMemberSearchResult calls this from its Hide, so the input is cleared when the
        // result popup closes.
        System.Action CallBack = ClearInputName;
        data.Add("callback", CallBack);
        data.Add("from", PopupGuildMemberSearchResult.FROM_WHERE.NAME_SEARCH);
        data.Add("searchName", m_InputName.text);
        UIManager.ShowModal("PopupGuildMemberSearchResult", data);
    }

    private void cbCountSuccess() {
        isWaitAPI = false;
        // The interval restarts only on success, so a failed refresh can be retried on the next
        // open.
        GM.RestartInterval(GuildManager.INTERVAL_TYPE.MEMBERCNT);
        SetUp();
    }

    private void cbCountFail(object _cbarg = null) {
        isWaitAPI = false;
        // SetUp still runs with the cached counts, so the window is usable before the error is
        // handled.
        SetUp();
        GuildManager.Instance.HandleAPIError(_cbarg, this, false);
    }

    private void SetUp() {
        bool canSearch = IsSearchable();

        //表示非表示
        m_TxtWarning.SetActive(!canSearch);
        m_nowMemberCntTop.SetActive(canSearch);
        m_Input.SetActive(canSearch);

        //テキスト更新
        m_FollowCount.text = MemberCount.ToString() + "/" + MemberMax.ToString();
    }

    private void ClearInputName() {
        m_InputName.text = string.Empty;
        m_Input.GetComponent<UIInput>().value = string.Empty;
        // Setting the timer to 1.0 forces a poll on the next frame. checkName still holds the old
        // name, so the change is seen and the search button is disabled for the now-empty input.
        timer = 1.0f;
    }


    public void LineBrotherBtn() {

    }

    public void OnTapCampaignBtn() {

    }

    private float timer = 1.0f;

    private string checkName = string.Empty;
    private void Update() {
        timer += Time.deltaTime;

        if (timer > 1.0f) {
            timer = 0;

            if (IsInputCheck()) {
                checkName = m_Input.GetComponent<UIInput>().value;

                // Guild fullness is checked too, but only when the text changes, because
                // IsInputCheck gates this block.
                bool isActiveButton = (!string.IsNullOrEmpty(checkName) && IsSearchable());

                UIButton btn = m_searchBtn.GetComponent<UIButton>();
                if (btn != null) {
                    if (btn.isEnabled != isActiveButton) {
                        UIUtil.SetDisableButtonWithLabel(m_searchBtn, !isActiveButton);
                    }
                }
            }
        }
    }

    private bool IsInputCheck() {
        bool isCheckName = false;

        if (checkName != m_Input.GetComponent<UIInput>().value) {
            isCheckName = true;
        }
        return isCheckName;
    }

    /// <summary>
    /// A guild at capacity, for example 30/30, cannot search.
    /// </summary>
    private bool IsSearchable(){
        return (MemberCount < MemberMax);
    }

    private bool CheckNgWord() {
        bool isNg = false;

        // The localized value is trimmed and split on underscores. The input must exactly equal
        // one entry, compared case-sensitively, to be rejected.
        string ngWord = UIManager.LocalizeKey("USER_SEARCH_NAME_NGWORD");
        string[] ngNames = ngWord.Trim().Split('_');
        for (int i = 0; i < ngNames.Length; i++) {
            if (m_Input.GetComponent<UIInput>().value == ngNames[i]) {
                isNg = true;
                break;
            }
        }

        return isNg;
    }
}
