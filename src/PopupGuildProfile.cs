/*
 * Shows a guild's profile and member list, for another guild or for the player's own. The caller
 * passes either a GuildData object or a guild id. With no GuildData, the window first requests the
 * guild info together with its members; otherwise it requests only the member list. Both requests
 * report to cbReqSuccess or cbReqFail. On success the labels are filled from the guild data and
 * the member rows are rebuilt from the members stored in GuildManager. While a request runs,
 * m_isLock is set and Hide does nothing until a callback clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildProfile : UIWindow {
    
    //=============================================================
    [SerializeField, Header("Profile")] private UILabel m_guildNameLabel;
    [SerializeField] private UILabel m_guildNameSLabel;
    [SerializeField] private UILabel m_memberCntLabel;
    [SerializeField] private UILabel m_leaderNameLabel;
    [SerializeField] private UILabel m_commentLabel;
    /// <summary>
    /// Index 0 is shown when the guild accepts automatically, index 1 otherwise.
    /// </summary>
    [SerializeField] private List<GameObject> m_acceptObjList;
    /// <summary>
    /// One object per mood type; the object at i is shown for MoodType i + 1.
    /// </summary>
    [SerializeField] private List<GameObject> m_moodObjList;
    /// <summary>
    /// One object per time type; the object at i is shown for TimeType i + 1.
    /// </summary>
    [SerializeField] private List<GameObject> m_timeObjList;

    [SerializeField, Header("Scrolls")]
    private UIPanel m_scrollPanel;

    [SerializeField] private UIPanel m_scrollBarPanel;

    [SerializeField] private UIWrapContent m_wrapContent;
    //=============================================================
    private int SCROLL_VIEW_COUNT = 4;
    /// <summary>
    /// Read only when no GuildData was passed; 0 means no id was given.
    /// </summary>
    private int m_guildId;
    private GuildData m_guildData;

    private bool m_isLock;

    private List<Dictionary<string, object>> m_paramList;
    //=============================================================
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
        base.Initialize(data, cb);

        InterpretParam();

        SetPanelDepthByParent(m_scrollPanel, 1);
        SetPanelDepthByParent(m_scrollBarPanel, 2);

        // Both accept markers stay hidden until Setup shows the right one once data has arrived.
        foreach (var obj in m_acceptObjList)
        {
            if(obj != null) {
                obj.SetActive(false);
            }
        }

        // Without guild data, the full info must be fetched. With it, only the members are needed.
        if(m_guildData == null) {
            RequestGuildProfileAll();
        }
        else {
            RequestGuildMemberList();
        }
    }
    //=============================================================
    public override void Hide(){
        // Closing is refused while a request is running.
        if(m_isLock)
            return;

        base.Hide();
    }
    //=============================================================
    //パラメータの解釈
    private void InterpretParam(){
        //ギルドデータ
        m_guildData = UIUtil.GetData<GuildData>(m_data, "GuildData", null);
        // A passed GuildData takes precedence, and "GuildId" is then not read.
        if(m_guildData == null)
        {
            m_guildId = UIUtil.GetData<int>(m_data, "GuildId", 0);
        }

        //何もない場合
        if(m_guildData == null && m_guildId == 0){
            // With neither value given, this only logs. Initialize then calls
            // RequestGuildProfileAll, which logs again and sends nothing.
            Debug.LogError("どちらか1つ値ください！");
        }
    }
    //=============================================================
    //表示の構成
    private void Setup(){
        // Without guild data the labels are left unchanged.
        if(m_guildData != null){
            m_guildNameLabel.text = m_guildData.GuildName;
            m_guildNameSLabel.text = m_guildData.GuildName;

            m_leaderNameLabel.text = m_guildData.LeaderName;
            m_commentLabel.text = m_guildData.GuildComment;
            // Shows the count as members over maximum, using the DEVIDE_2_VALUES format.
            m_memberCntLabel.text = UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), m_guildData.MemberCnt, m_guildData.MemberMax);
            
            m_acceptObjList[0].SetActive(m_guildData.IsAutoAccept);
            m_acceptObjList[1].SetActive(!m_guildData.IsAutoAccept);

            // MoodType 1 gives moodId 0 and shows the first object. A value outside 1..Count shows
            // none.
            int moodId = (int)m_guildData.MoodType - 1;

            for (int i = 0; i < m_moodObjList.Count; i++)
            {
                m_moodObjList[i].SetActive(moodId == i);
            }


            int timeId = (int)m_guildData.TimeType - 1;

            for (int i = 0; i < m_timeObjList.Count; i++)
            {
                m_timeObjList[i].SetActive(timeId == i);
            }
        }
    }
    //=============================================================
    //ギルド情報 + 参加者情報 リクエスト
    private void RequestGuildProfileAll(){

        // Without an id there is nothing to request; the lock has not been set yet at this point.
        if(m_guildId == 0){
            Debug.LogError("RequestGuildProfileAll : m_guildId is ZERO");
            return;
        }

        m_isLock = true;


        APIAccessParameter param = new APIAccessParameter();

        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary.Add("gdId", m_guildId);
        param.m_parameterDictionary.Add("isSelf", false);
        param.m_parameterDictionary.Add("addMLReq", true);
        param.m_parameterDictionary.Add("addALReq", false);

        // The success and fail callbacks are given as strings that match the method names below.
        APIAgent.Instance.Access(APIAccessId.ID.GUILD_INFO,
            this,
            "cbReqSuccess",
            "cbReqFail",
            param,false
        );
        
    }
    //=============================================================
    //参加者情報のみリクエスト
    private void RequestGuildMemberList(){

        m_isLock = true;

        int reqGuildId = 0;
        // The id inside the passed guild data wins over m_guildId.
        if(m_guildData != null)
        {
            reqGuildId = m_guildData.GuildId;
        }
        else if(m_guildId > 0)
        {
            reqGuildId = m_guildId;
        }
        
        if(reqGuildId == 0){
            Debug.LogError("RequestGuildMemberList : reqGuildId is ZERO");
            return;
        }

        //APIリクエスト
        APIAccessParameter param = new APIAccessParameter();
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary.Add("gdId", reqGuildId);
        APIAgent.Instance.Access(APIAccessId.ID.GUILD_MEMBER_LIST,
            this,
            "cbReqSuccess",
            "cbReqFail",
            param,false
        );
    }
    //=============================================================
    //情報取得成功
    private void cbReqSuccess(){
        // The lock is cleared first so the window can be closed again.
        m_isLock = false;
        
        if(m_guildData == null)
        {
            // When no guild data was passed in, it is taken from GuildManager's record of the
            // other guild.
            m_guildData = Singleton<GuildManager>.Instance.GetOtherGuild();
        }
        Setup();
        LoadList();
    }
    //=============================================================
    //情報取得失敗
    private void cbReqFail(object _cbarg = null){
        // The lock is cleared before Hide, because Hide returns early while it is set.
        m_isLock = false;
        Hide();

        // The error goes to GuildManager after this window is hidden.
        Singleton<GuildManager>.Instance.HandleAPIError(_cbarg, this, true);
    }
    //=============================================================
    //メニューリストのロード
    private void LoadList(){
        // Members are always read from GuildManager's other-guild member list, whichever request
        // ran.
        List<GuildMemberData> ListGuildMemberData = Singleton<GuildManager>.Instance.GetOtherGuildMembers();
        ListPartGuildMember.VIEW_TYPE viewType = ListPartGuildMember.VIEW_TYPE.OTHER_MEMBERS;
        
        //自分のギルドのみオンライン状態チェック
        if((m_guildData != null ? m_guildData.GuildId : m_guildId) == Singleton<GuildManager>.Instance.GetMyGuild().GuildId)
        {
            viewType = ListPartGuildMember.VIEW_TYPE.MEMBERS;
            Singleton<GuildManager>.Instance.UpdateMemberOnlineStatus(ListGuildMemberData);
        }


        m_paramList = new List<Dictionary<string, object>>();
        for (int i = 0; i < ListGuildMemberData.Count; i++)
        {
            m_paramList.Add(new Dictionary<string, object>{
                {"GuildMember", ListGuildMemberData[i]},
                {"viewType", viewType},
            });
        }

        // Removes the rows of any earlier load, going backward over the children. Each child is
        // detached before Destroy because Unity destroys at frame end, and a detached child no
        // longer counts in childCount.
        for(int i = m_wrapContent.transform.childCount - 1 ; i >= 0 ; i--)
        {
            Transform obj = m_wrapContent.transform.GetChild(i);
            obj.parent = null;
            Object.Destroy(obj.gameObject);
        }
        // Six widgets are created and reused while scrolling, independent of SCROLL_VIEW_COUNT.
        int loadCount = 6;
        for (int i = 0; i < m_paramList.Count && i < loadCount; i++) {
            GameObject go = UIManager.LoadCommonWidget("ListPartGuildMember",m_paramList[i], m_wrapContent.transform, true).gameObject;
            float itemPosX = m_wrapContent.itemSize * -i;
            go.transform.localPosition = new Vector3 (go.transform.localPosition.x, itemPosX, 0);
            UpdateListPart(go, i, i);
        }
        m_wrapContent.ResetFirstTime();
        m_wrapContent.onInitializeItem = UpdateListPart;

        // Rows run downward with negative real indices. Ten members give minIndex -9.
        m_wrapContent.minIndex = -(m_paramList.Count - 1);
        
        if(m_paramList.Count >= SCROLL_VIEW_COUNT)
        {
            m_wrapContent.forceShowScrollBar = true;
        }
        m_wrapContent.InitialSetup();
        m_scrollPanel.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    //=============================================================
    //ListPart更新
    public void UpdateListPart(GameObject gobj, int index, int realIndex){
        // A negative real index maps to its list position, so -2 reads m_paramList[2]. Indices
        // past the end are ignored.
        realIndex = realIndex < 0 ? -realIndex : realIndex;
        if(realIndex >= 0 && realIndex < m_paramList.Count){
            Dictionary<string, object> parameter = m_paramList[realIndex];
            UICommonWidget _listPartWidget = gobj.GetComponent<UICommonWidget>();
            if(_listPartWidget != null){
                _listPartWidget.UpdateData(parameter);
            }
        }
    }

    
    //デバッグログ
    [System.Diagnostics.Conditional("DEBUG_GUILD_PROFILE")]
    private void _DebugLog(object message)
    {
        // Calls to _DebugLog are compiled out unless the DEBUG_GUILD_PROFILE symbol is defined.
        // The message is wrapped in a rich-text color tag.
        Debug.Log("<color=#ad22e6ff>[GuildProfile] " + message + "</color>");
    }
}
