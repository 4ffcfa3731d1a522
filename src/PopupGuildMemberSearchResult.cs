/*
 * Shows invite candidates, either from a name search or as a recommended list, depending on
 * "isRecommend" in the init data. Name searches always send GUILD_SEARCH_MEMBER_CANDIDATE with the
 * nickname. Recommended lists reuse GuildManager's cached result until the RECOMMEND_MEMBERS
 * interval elapses. Both paths end in LoadList, which builds WILL_INVITE rows with "canOperate"
 * taken from the player's RECRUIT_ACT permission and recycles up to seven widgets through a
 * UIWrapContent, as in PopupGuildMemberList. Hide runs the optional "callback" from the init data
 * before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopupGuildMemberSearchResult : UIWindow {
    public enum FROM_WHERE {
        UNKNOWN,
        NAME_SEARCH,
    }

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UIPanel m_scrollPanel;
    [SerializeField]
    private UIPanel m_scrollBarPanel;
    [SerializeField]
    private UIWrapContent m_wrapContent;

    [SerializeField]
    private GameObject m_noListObj;

    private bool m_isLock = false;
    private List<Dictionary<string, object>> m_paramList;
    /// <summary>
    /// Supplied by the opener; PopupGuildMemberSearch passes its input-clearing method here.
    /// </summary>
    private System.Action Callback;

    private FROM_WHERE m_fromWhere;
    private bool m_isRecommend;
    private static System.Action<Dictionary<string, object>> cgm;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
        base.Initialize(data, cb);
        Callback = UIUtil.GetData<System.Action>(data, "callback", null);
        m_fromWhere = UIUtil.GetData<FROM_WHERE>(data, "from", FROM_WHERE.UNKNOWN);
        m_isRecommend = UIUtil.GetData<bool>(data, "isRecommend", false);
        // Without a "searchName" entry, the default "player" is searched.
        m_serchName = UIUtil.GetData<string>(data, "searchName", "player");
       
        SetPanelDepthByParent(m_scrollPanel, 1);
        SetPanelDepthByParent(m_scrollBarPanel, 2);

        m_titleLabel.text = UIManager.LocalizeKey(m_isRecommend ? "GUILD_SEARCH_MEMBER_RECOMMEND" : "GUILD_SEARCH_MEMBER");
        if (m_isRecommend) {
            if (GuildManager.Instance.CanDoInterval(GuildManager.INTERVAL_TYPE.RECOMMEND_MEMBERS)) {
                RequestRecommendMemberList();
            } else {
                LoadList();
            }
        } else {
            RequestSearchNameGuildList(m_serchName);
        }
    }

    public override void Hide() {
        if (m_isLock) { return; }
        // The callback runs on every Hide that gets past the lock, before the window closes.
        if (Callback != null) {
            Callback();
        }
        base.Hide();
    }

    string m_serchName = string.Empty;
    private void RequestSearchNameGuildList(string _name) {
        // Only one search request runs at a time, whether it is by name or recommended.
        if (m_isLock) return;
        m_isLock = true;
        
        APIAccessParameter param = new APIAccessParameter();
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary.Add("sType", GuildManager.USEARCH_TYPE.NAME);
        param.m_parameterDictionary.Add("nickname", _name);

        APIAgent.Instance.Access(APIAccessId.ID.GUILD_SEARCH_MEMBER_CANDIDATE, this, "cbSearchSuccess", "cbSearchFail", param, false);
    }

    private void RequestRecommendMemberList() {
        if (m_isLock) return;
        m_isLock = true;

        APIAccessParameter param = new APIAccessParameter();
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary.Add("sType", GuildManager.USEARCH_TYPE.RECOMMEND);

        APIAgent.Instance.Access(APIAccessId.ID.GUILD_SEARCH_MEMBER_CANDIDATE, this, "cbSearchSuccess", "cbSearchFail", param, false);
    }

    private void cbSearchSuccess() {
        m_isLock = false;
        // Only recommended lists are rate-limited; name searches never restart an interval.
        if (m_isRecommend) {
            GuildManager.Instance.RestartInterval(GuildManager.INTERVAL_TYPE.RECOMMEND_MEMBERS);
        }
        LoadList();
    }

    private void cbSearchFail(object _cbarg = null) {
        m_isLock = false;
        GuildManager.Instance.HandleAPIError(_cbarg, this, false);
    }

    private void LoadList() {
        // Rows follow the dictionary's enumeration order, which is not a sorted order.
        var guildList = GuildManager.Instance.GetSearchGuildMemberResult();
        m_paramList = new List<Dictionary<string, object>>();

        // HIDE closes the popup. Name-search results are left as they are after an invite, while
        // any other source refetches the recommended list, ignoring the interval.
        System.Action<int> CB_RELOAD = (int cbtype) => {
            ListPartGuildMember.CB_TYPE type = (ListPartGuildMember.CB_TYPE)cbtype;
            if (type == ListPartGuildMember.CB_TYPE.HIDE) {
                this.Hide();
                return;
            }

            if (m_fromWhere == FROM_WHERE.NAME_SEARCH) {
                return;
            }
            // 招待した時用
            RequestRecommendMemberList();
        };
        foreach (int gcode in guildList.Keys) {
            m_paramList.Add(new Dictionary<string, object>() {
            {"GuildMember", guildList[gcode]},
            {"canOperate", GuildMemberData.IsPermission(GuildManager.Instance.GetSelfRole(), GuildMemberData.PERMISSION.RECRUIT_ACT)},
            {"viewType", ListPartGuildMember.VIEW_TYPE.WILL_INVITE},
            {"reloadCallBack", CB_RELOAD}
            });
        }

        // Prefab
        for (int i = m_wrapContent.transform.childCount - 1; i >= 0; i--) {
            // Old rows are detached before their deferred Destroy so the wrap content set up below
            // sees only the new rows.
            Transform t = m_wrapContent.transform.GetChild(i);
            t.parent = null;
            GameObject.Destroy(t.gameObject);
        }

        int maxVisualCount = 7;
        for (int i = 0; i < m_paramList.Count && i < maxVisualCount; ++i) {
            GameObject go = UIManager.LoadCommonWidget("ListPartGuildMember", m_paramList[i], m_wrapContent.transform, true).gameObject;
            float itemY = (m_wrapContent.itemSize * -i);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, itemY, 0);
            UpdateListPart(go, i, i);
        }

        // MakeSetup
        m_noListObj.SetActive(m_paramList.Count == 0);
        m_wrapContent.ResetFirstTime();
        m_wrapContent.onInitializeItem = this.UpdateListPart;

        // Real indices run from 0 downward; with 12 candidates minIndex is -11, and UpdateListPart
        // negates them back to positions 0 to 11.
        m_wrapContent.minIndex = -(m_paramList.Count - 1);
        if (m_paramList.Count >= maxVisualCount) {
            m_wrapContent.forceShowScrollBar = true;
        }
        m_wrapContent.InitialSetup();

        m_scrollPanel.gameObject.GetComponent<UIScrollView>().ResetPosition();
        m_scrollBarPanel.gameObject.SetActive(!(m_paramList.Count == 0));
    }

    public void UpdateListPart(GameObject gobj, int index, int realIndex) {
        // Real indices at or past the end of m_paramList leave the row unchanged.
        realIndex = realIndex < 0 ? -realIndex : realIndex;
        if (realIndex >= 0 && realIndex < m_paramList.Count) {
            Dictionary<string, object> param = m_paramList[realIndex];
            UICommonWidget comp = gobj.GetComponent<UICommonWidget>();
            if (comp != null) {
                comp.UpdateData(param, null);
            }
        }
    }

    public void OnTapNameSearch() {
        // The name-search popup opens only when this list was not itself reached from a name
        // search. If a request is pending, Hide returns without closing, but the search popup
        // still opens.
        if (m_fromWhere != FROM_WHERE.NAME_SEARCH) {
            Dictionary<string, object> param = new Dictionary<string, object>();
            UIManager.ShowModal("PopupGuildMemberSearch", param, (Dictionary<string, object> result) => {
            }, false);
        }
        Hide();
    }

    /// <summary>
    /// Calls are compiled out unless DEBUG_GUILD_MEMBER_SEARCH_RESULT is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_GUILD_MEMBER_SEARCH_RESULT")]
    private void _DebugLog(object message) {
        Debug.Log("<color=#ad22e6ff>[GuildSearchMemberResult]" + message + "</color>");
    }
}
