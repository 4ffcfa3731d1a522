/*
 * Lists the player's own guild members in one of four modes taken from "dispType": plain roster,
 * expel, choose leader or choose sub-leader. Each mode picks a title and a matching
 * ListPartGuildMember view type. Initialize fetches the list from the server, except in MEMBERS
 * mode while the MEMBERS refresh interval has not elapsed, where cached members are shown at once.
 * LoadList then builds one parameter dictionary per member, creates at most seven row widgets and
 * lets a UIWrapContent recycle them while scrolling. GetLoginStatus afterwards marks members the
 * chat service reports online as active. Row callbacks either close the popup or refetch the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopupGuildMemberList : UIWindow {
    public enum DISP_TYPE {
        NONE,
        MEMBERS,
        EXPEL,
        CHANGE_ROLE_LEADER,
        CHANGE_ROLE_SUBLEADER,
    }

    [SerializeField]
    private UIPanel m_scrollPanel;
    [SerializeField]
    private UIPanel m_scrollBarPanel;
    [SerializeField]
    private UIWrapContent m_wrapContent;
    [SerializeField]
    private GameObject m_noListObj;
    [SerializeField,Header("Titles")]
    private GameObject m_titleObj;
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private GameObject m_titleExObj;
    [SerializeField]
    private UILabel m_titleExLabel;
    [SerializeField]
    private UILabel m_titleExSubLabel;

    private bool m_isLock = false;
    private List<Dictionary<string, object>> m_paramList;
    /// <summary>
    /// Maps a user id to that member's position in m_paramList, so online-status results can find
    /// the right row data.
    /// </summary>
    private Dictionary<int, int> m_paramIndex;

    private GuildData m_myGuild;
    private DISP_TYPE m_dispType;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
        base.Initialize(data, cb);

        InterpretParam();
        Setup();
        SetPanelDepthByParent(m_scrollPanel, 1);
        SetPanelDepthByParent(m_scrollBarPanel, 2);

        // Management modes always fetch fresh data; only the plain roster reuses the cache while
        // CanDoInterval is false.
        if (m_dispType != DISP_TYPE.MEMBERS) {
            RequestGuildMemberList();
        } else if (!GuildManager.Instance.CanDoInterval(GuildManager.INTERVAL_TYPE.MEMBERS)) {
            AfterProcess();
        } else {
            RequestGuildMemberList();
        }
    }

    public override void Hide() {
        // Closing is refused while a member-list request is pending.
        if (m_isLock) { return; }
        base.Hide();
    }

    private void Setup() {
        // NONE never reaches this switch, because InterpretParam replaces it with MEMBERS.
        switch (m_dispType) {
            case DISP_TYPE.CHANGE_ROLE_LEADER:
            m_titleObj.SetActive(false);
            m_titleExObj.SetActive(true);
            m_titleExLabel.text = UIManager.LocalizeKey("GUILD_MENU_03");
            m_titleExSubLabel.text = UIManager.LocalizeKey("GUILD_LEADER_DESCRIPTION");
            break;
            case DISP_TYPE.CHANGE_ROLE_SUBLEADER:
            m_titleObj.SetActive(false);
            m_titleExObj.SetActive(true);
            m_titleExLabel.text = UIManager.LocalizeKey("GUILD_MENU_04");
            m_titleExSubLabel.text = UIManager.LocalizeKey("GUILD_SUB_LEADER_DESCRIPTION");
            break;
            case DISP_TYPE.MEMBERS:
            case DISP_TYPE.EXPEL:
            m_titleExObj.SetActive(false);
            m_titleObj.SetActive(true);
            m_titleLabel.text = (m_dispType == DISP_TYPE.EXPEL) ?
                UIManager.LocalizeKey("GUILD_MENU_07") : UIManager.LocalizeKey("GUILD_MEMBER_TITLE");
            break;
        }
    }

    private void InterpretParam() {
        m_myGuild = GuildManager.Instance.GetMyGuild();
        m_dispType = UIUtil.GetData<DISP_TYPE>(m_data, "dispType", DISP_TYPE.NONE);
        // A missing dispType is logged and treated as the plain roster.
        if (m_dispType == DISP_TYPE.NONE) {
            Debug.LogError("need dispType");
            m_dispType = DISP_TYPE.MEMBERS;
        }
    }

    private void AfterProcess() {
        LoadList();
        // GetLoginStatus must follow LoadList, because it looks members up in m_paramIndex and
        // m_paramList, which LoadList rebuilds.
        GetLoginStatus();
    }

    private void RequestGuildMemberList() {
        m_isLock = true;
        APIAccessParameter param = new APIAccessParameter();
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary.Add("gdId", m_myGuild.GuildId);
        param.m_parameterDictionary.Add("isSelf", true);

        APIAgent.Instance.Access(APIAccessId.ID.GUILD_MEMBER_LIST, this, "cbListSuccess", "cbListFail", param, false);
    }

    private void cbListSuccess() {
        m_isLock = false;
        // The interval restarts only after a successful fetch, so a failed fetch does not delay
        // the next attempt.
        GuildManager.Instance.RestartInterval(GuildManager.INTERVAL_TYPE.MEMBERS);
        AfterProcess();
    }

    private void cbListFail(object _cbarg = null) {
        m_isLock = false;
        GuildManager.Instance.HandleAPIError(_cbarg, this, false);
    }

    private void LoadList() {
        // Each DISP_TYPE maps to the VIEW_TYPE of the same name; isSelfPickUp below is true only
        // for the plain roster.
        var viewType = ListPartGuildMember.VIEW_TYPE.MEMBERS;
        if (m_dispType == DISP_TYPE.EXPEL) {
            viewType = ListPartGuildMember.VIEW_TYPE.EXPEL;
        } else if (m_dispType == DISP_TYPE.CHANGE_ROLE_LEADER) {
            viewType = ListPartGuildMember.VIEW_TYPE.CHANGE_ROLE_LEADER;
        } else if (m_dispType == DISP_TYPE.CHANGE_ROLE_SUBLEADER) {
            viewType = ListPartGuildMember.VIEW_TYPE.CHANGE_ROLE_SUBLEADER;
        } else if (m_dispType == DISP_TYPE.MEMBERS) {
            viewType = ListPartGuildMember.VIEW_TYPE.MEMBERS;
        }

        bool isSelfPickUp = (viewType == ListPartGuildMember.VIEW_TYPE.MEMBERS);
        List<GuildMemberData> guildInformationList = GuildManager.Instance.GetMyGuildMembers(isSelfPickUp);

        m_paramList = new List<Dictionary<string, object>>();
        m_paramIndex = new Dictionary<int, int>();

        // One delegate is shared by every row. It marks MYGUILD dirty first; a HIDE callback then
        // closes the popup, and any other type refetches, which rebuilds the whole list through
        // cbListSuccess.
        System.Action<int> CB_RELOAD = (int cbtype) => {
            GuildManager.Instance.AddDirtyData(GuildManager.DIRTY.MYGUILD);
     
            ListPartGuildMember.CB_TYPE type = (ListPartGuildMember.CB_TYPE)cbtype;
            if(type == ListPartGuildMember.CB_TYPE.HIDE) {
                this.Hide();
            } else {
                this.RequestGuildMemberList();
            }
        };
        for (int i = 0; i < guildInformationList.Count; i++) {
            m_paramList.Add(new Dictionary<string, object>() {
            {"GuildMember", guildInformationList[i]},
            {"viewType", viewType},
            {"reloadCallBack", CB_RELOAD}
            });

            // If a user id appeared twice, the later index would overwrite the earlier one.
            m_paramIndex[guildInformationList[i].UserId] = i;
        }

        // Prefab
        for (int i = m_wrapContent.transform.childCount - 1; i >= 0; i--) {
            // Children are destroyed back to front and detached first. Destroy takes effect only
            // at the end of the frame, so detaching removes them from the wrap content right away
            // and the setup below sees only the new rows.
            Transform t = m_wrapContent.transform.GetChild(i);
            t.parent = null;
            GameObject.Destroy(t.gameObject);
        }

        // Only up to seven widgets exist. For 20 members, rows 0 to 6 are placed at y = 0,
        // -itemSize and so on down to -6 * itemSize, and the wrap content reuses them for the
        // rest.
        int maxVisualCount = 7;
        for (int i = 0; i < m_paramList.Count && i < maxVisualCount; ++i) {
            GameObject go = UIManager.LoadCommonWidget("ListPartGuildMember", m_paramList[i], m_wrapContent.transform, true).gameObject;
            float itemY = (m_wrapContent.itemSize * -i);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, itemY, 0);
            UpdateListPart(go, i, i);
        }

        // ListSetup
        m_noListObj.SetActive(m_paramList.Count == 0);
        m_wrapContent.ResetFirstTime();
        m_wrapContent.onInitializeItem = this.UpdateListPart;

        // Real indices run downward from 0. With 20 members, minIndex is -19, and UpdateListPart
        // maps realIndex 0 to -19 onto list positions 0 to 19. An empty list gives 1 here, and the
        // no-list object is shown instead.
        m_wrapContent.minIndex = -(m_paramList.Count - 1);
        // The scroll bar is forced on once the list fills all seven rows.
        if (m_paramList.Count >= maxVisualCount) {
            m_wrapContent.forceShowScrollBar = true;
        }
        m_wrapContent.InitialSetup();

        m_scrollPanel.gameObject.GetComponent<UIScrollView>().ResetPosition();
        m_scrollBarPanel.gameObject.SetActive(!(m_paramList.Count == 0));
    }

    public void UpdateListPart(GameObject gobj, int index, int realIndex) {
        // Negative real indices are negated to list positions, and anything past the end leaves
        // the row unchanged.
        realIndex = realIndex < 0 ? -realIndex : realIndex;
        if (realIndex >= 0 && realIndex < m_paramList.Count) {
            Dictionary<string, object> param = m_paramList[realIndex];
            UICommonWidget comp = gobj.GetComponent<UICommonWidget>();
            if (comp != null) {
                comp.UpdateData(param, null);
            }
        }
    }

    private void GetLoginStatus() {
        // Sets Active on the same GuildMemberData objects held in the row parameters. Ids not in
        // the current list are skipped, and this code only ever sets the flag to true.
        System.Action<List<int>> CB_LOGIN = (List<int> listuserIds) => {
            for (int i = 0; i < listuserIds.Count; i++) {
                if (!m_paramIndex.ContainsKey(listuserIds[i])) {
                    continue;
                }

                int itemIndex = m_paramIndex[listuserIds[i]];

                if (m_paramList[itemIndex] != null && m_paramList[itemIndex].ContainsKey("GuildMember")) {
                    GuildMemberData member = (GuildMemberData)m_paramList[itemIndex]["GuildMember"];
                    if (member != null) {
                        member.Active = true;
                    }
                }
            }
        };
        ChatManager.Instance.GetOnlineGuildMember(CB_LOGIN);
    }

    /// <summary>
    /// Calls are compiled out unless DEBUG_GUILD_MEMBER_LIST is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_GUILD_MEMBER_LIST")]
    private void _DebugLog(object message) {
        Debug.Log("<color=#ad22e6ff>[GuildMemberList]" + message + "</color>");
    }
}
