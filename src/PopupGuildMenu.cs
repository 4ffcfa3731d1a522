/*
 * Builds the guild menu popup. From a fixed order of guild permissions it keeps those the player's
 * current role allows, lays out up to six rows in a recycling wrap list, and opens the matching
 * modal when a row is tapped. Each row's data carries its permission id and OnTapButtons as its
 * callback, so a tap comes back here with that id. One lock flag keeps a single modal open at a
 * time. When most of these modals close, the menu closes too if GuildManager reports edited guild
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildMenu : UIWindow {

    [SerializeField] private UIPanel m_scrollPanel;
    [SerializeField] private UIPanel m_scrollBarPanel;

    [SerializeField] private UIWrapContent m_wrapContent;

    /// <summary>
    /// True from the moment a modal is opened from this menu until that modal's close callback
    /// runs.
    /// </summary>
    private bool m_isLock;

    /// <summary>
    /// One dictionary per allowed menu entry, indexed by the row's real index (0 is the top row).
    /// </summary>
    private List<Dictionary<string, object>> m_paramList;
    /// <summary>
    /// Component of row 0, whatever entry that row holds; its badge is refreshed when the recruit
    /// popup closes without changes.
    /// </summary>
    private ListPartGuildMenu m_lpGuildMenuRecruitView;
    //=============================================================
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
        base.Initialize(data, cb);

        // The scroll bar panel gets a higher depth offset than the scroll list panel, both
        // relative to this window.
        SetPanelDepthByParent(m_scrollPanel, 1);
        SetPanelDepthByParent(m_scrollBarPanel, 2);

        // Cleared on every Initialize so taps work again when the window is reused.
        m_isLock = false;

        LoadList();
    }
    //=============================================================
    public override void Hide(){
        base.Hide();
    }
    //=============================================================
    private void LoadList(){
        // The order of this array is the top-to-bottom order of the rows.
        GuildMemberData.PERMISSION[] guildMenus = new GuildMemberData.PERMISSION[]{
            GuildMemberData.PERMISSION.RECRUIT_VIEW,
            GuildMemberData.PERMISSION.GUILD_EDIT,
            GuildMemberData.PERMISSION.CHANGE_ROLE_LEADER,
            GuildMemberData.PERMISSION.CHANGE_ROLE_SUBLEADER,
            GuildMemberData.PERMISSION.EXPEL,
            GuildMemberData.PERMISSION.GUILD_BREAKUP,
            GuildMemberData.PERMISSION.LEAVE,
        };

        GuildMemberData.ROLE role = Singleton<GuildManager>.Instance.GetSelfRole();
        m_paramList = new List<Dictionary<string, object>>();
        for (int i = 0; i < guildMenus.Length; i++)
        {
            // Entries the role lacks are dropped. For example, a role allowed only LEAVE gets a
            // single row.
            if(GuildMemberData.IsPermission(role, guildMenus[i]))
            {
                m_paramList.Add(new Dictionary<string, object>{
                    {"guildMenuId", (int)guildMenus[i]},
                    {"callbackInt", new System.Action<int>(OnTapButtons)},
                });
            }
        }

        // At most six row widgets are created; the wrap content reuses them as the list scrolls.
        int SCROLL_VIEW_COUNT = 6;

        for (int i = 0; i < m_paramList.Count && i < SCROLL_VIEW_COUNT; i++) {
            GameObject go = UIManager.LoadCommonWidget("ListPartGuildMenu",m_paramList[i], m_wrapContent.transform, true).gameObject;
            // Each row sits itemSize below the previous one. With itemSize 100, row 2 gets y =
            // -200.
            float itemPosX = m_wrapContent.itemSize * -i;
            go.transform.localPosition = new Vector3 (go.transform.localPosition.x, itemPosX, 0);
            // Fills the new row with its data now; for these first rows, index and realIndex are
            // both i.
            UpdateListPart(go, i, i); 

            if(i == 0)
            {
                m_lpGuildMenuRecruitView = go.GetComponent<ListPartGuildMenu>();
            }

        }
        // The first-time state is reset before the callback is hooked, so recycled rows are filled
        // through UpdateListPart from here on.
        m_wrapContent.ResetFirstTime();
        m_wrapContent.onInitializeItem = UpdateListPart;

        // Rows run downward, so real indices are negative. With 7 entries, minIndex is -6 and the
        // range is -6..0.
        m_wrapContent.minIndex = -(m_paramList.Count - 1);
        
        // With six or more entries the scroll bar is shown even if the wrap content would not show
        // it on its own.
        if(m_paramList.Count >= SCROLL_VIEW_COUNT) {
            m_wrapContent.forceShowScrollBar = true;
        }
        m_wrapContent.InitialSetup();
        // Scrolls back to the top after the rows are laid out.
        m_scrollPanel.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    //=============================================================
    //ListPart更新
    public void UpdateListPart(GameObject gobj, int index, int realIndex){
        // Maps the wrap content's negative real index back to a list position, so -3 reads
        // m_paramList[3]. An index past the list end leaves the widget untouched.
        realIndex = realIndex < 0 ? -realIndex : realIndex;
        if(realIndex >= 0 && realIndex < m_paramList.Count){
            Dictionary<string, object> parameter = m_paramList[realIndex];
            UICommonWidget _listPartWidget = gobj.GetComponent<UICommonWidget>();
            if(_listPartWidget != null){
                _listPartWidget.UpdateData(parameter);
            }
        }
    }
    
    //メニュー =================================
    public void OnTapButtons(int _guildMenuId){
        // Ignores taps while a modal opened from this menu is still open.
        if(m_isLock){ return; }

        // The int is the permission value stored as "guildMenuId" when the list was built.
        switch((GuildMemberData.PERMISSION)_guildMenuId){
            case GuildMemberData.PERMISSION.RECRUIT_VIEW: {
                m_isLock = true;
                Dictionary<string, object> param = null;
                UIManager.ShowModal("PopupGuildRecruit", param, (Dictionary<string, object> result)=>
                {
                    // The lock is cleared first, so the menu reacts to taps again if it stays
                    // open.
                    m_isLock = false;
                    if(Singleton<GuildManager>.Instance.isAnyDirty()) {
                        //情報が編集されてたらメニュー閉じる
                        Hide();
                    }
                    else {
                        // With no edits, only row 0's badge is refreshed and the menu stays open.
                        if(m_lpGuildMenuRecruitView != null){
                            m_lpGuildMenuRecruitView.UpdateBadge();
                        }
                    }
                }
                );
            }
            break;

            //ギルド編集
            case GuildMemberData.PERMISSION.GUILD_EDIT: {
                m_isLock = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                // The edit popup gets the slide help parameters of the GUILD_MAKE type under
                // "ParamList".
                param.Add("ParamList", WidgetGuildEditStep.GetSlideHelpParam(WidgetGuildEditStep.SLIDE_TYPE.GUILD_MAKE));
                UIManager.ShowModal("PopupSlideGuildEdit",
                    param,
                    (Dictionary<string, object> result)=>{
                        m_isLock = false;
                        if(Singleton<GuildManager>.Instance.isAnyDirty())
                        {
                            //情報が編集されてたらメニュー閉じる
                            Hide();
                        }
                    }
                );
            }
            break;

            //リーダー変更
            case GuildMemberData.PERMISSION.CHANGE_ROLE_LEADER:{
                m_isLock = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                // The same member list popup serves leader change, subleader change and expel;
                // they differ only by "dispType".
                param.Add("dispType", PopupGuildMemberList.DISP_TYPE.CHANGE_ROLE_LEADER);
                UIManager.ShowModal("PopupGuildMemberList",
                    param,
                    (Dictionary<string, object> result)=>{
                        m_isLock = false;
                        if(Singleton<GuildManager>.Instance.isAnyDirty())
                        {
                            //情報が編集されてたらメニュー閉じる
                            Hide();
                        }
                    }
                );
            }
            break;

            //副リーダー変更
            case GuildMemberData.PERMISSION.CHANGE_ROLE_SUBLEADER:{
                m_isLock = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("dispType", PopupGuildMemberList.DISP_TYPE.CHANGE_ROLE_SUBLEADER);
                UIManager.ShowModal("PopupGuildMemberList",
                    param,
                    (Dictionary<string, object> result)=>{
                        m_isLock = false;
                        if(Singleton<GuildManager>.Instance.isAnyDirty()) {
                            //情報が編集されてたらメニュー閉じる
                            Hide();
                        }
                    });
            }
            break;

            //脱退
            case GuildMemberData.PERMISSION.LEAVE:{
                m_isLock = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                // Leave and breakup share one confirm popup, told apart by "isBreakUp". Their
                // callbacks only clear the lock, so the menu stays open.
                param.Add("isBreakUp", false);
                UIManager.ShowModal("PopupGuildLeaveConfirm", param,
                (Dictionary<string, object> result)=>{
                    m_isLock = false;
                });
            }
            break;

            //解散
            case GuildMemberData.PERMISSION.GUILD_BREAKUP:{
                m_isLock = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("isBreakUp", true);
                UIManager.ShowModal("PopupGuildLeaveConfirm", param,
                (Dictionary<string, object> result)=>{
                    m_isLock = false;
                });
            }
            break;

            //追放
            case GuildMemberData.PERMISSION.EXPEL:{
                m_isLock = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("dispType", PopupGuildMemberList.DISP_TYPE.EXPEL);
                UIManager.ShowModal("PopupGuildMemberList",
                    param,
                    (Dictionary<string, object> result)=>{
                        m_isLock = false;
                        if(Singleton<GuildManager>.Instance.isAnyDirty())
                        {
                            //情報が編集されてたらメニュー閉じる
                            Hide();
                        }
                    });
            }
            break;
        }
    }
}
