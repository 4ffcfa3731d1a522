/*
 * Renders one guild member row and turns taps on it into guild actions, with the behaviour chosen
 * by a VIEW_TYPE passed in the widget data. Initialize and OnUpdateData both parse the data and
 * then rebuild the row, so a reused row is fully reset each time. SetUpData first picks the button
 * set for the view type and then fills the icons, labels and badges from the member. The tap
 * handlers open confirm, invite or profile popups and report back to the owning list through the
 * reload callback. CAN_CALL and WILL_CALL rows keep their checked state in the GuildManager
 * request list as well as in m_viewType, and Update refreshes the login marker every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartGuildMember : UICommonWidget
{

    /// <summary>
    /// Passed to the reload callback as an int by cbListReload, so NONE arrives as 0 and HIDE as 1.
    /// The role change confirmations send HIDE and every other confirmation sends NONE.
    /// </summary>
    public enum CB_TYPE
    {
        NONE,
        HIDE,
    }
    /// <summary>
    /// Chooses which buttons, badges and extra fields SetUpData shows and what each tap handler
    /// does. NONE is not usable, because InterpretParam replaces it with CONFIRM. OnTapList
    /// switches a row between CAN_CALL and WILL_CALL at runtime.
    /// </summary>
    public enum VIEW_TYPE
    {
        NONE,
        MEMBERS,
        OTHER_MEMBERS,
        JOIN_REQ,
        INVITING,
        WILL_INVITE,
        EXPEL,
        CAN_CALL,
        WILL_CALL,
        CALL_CONFIRM,
        CHANGE_ROLE_LEADER,
        CHANGE_ROLE_SUBLEADER,
        CONFIRM,
        FRIEND_INVITE,
    }
    #region Serialize

    #region SetImage

    [SerializeField, Header("MonsterRoot")]
    private GameObject m_rootWidgetMonsterIconLight;

    [SerializeField, Header("SetImage")]
    private UISprite m_NewIcon;
    [SerializeField]
    private UISprite m_NewMemberIcon;
    [SerializeField]
    private UISprite m_ArenaIcon;          
    [SerializeField]
    private UISprite m_userNameFrame;          
    [SerializeField]
    private UISprite m_titleSprite;
    [SerializeField]
    private UITexture m_eventTexture;
    [SerializeField]
    private UITexture m_titleSubTexture;
    [SerializeField]
    private UITexture m_titleFreeTexture;
    [SerializeField]
    private UITexture m_trophyTexture;

    #endregion

    #region LabelTexht

    [SerializeField, Header("SetValue")]
    private UILabel m_NameValue;
    [SerializeField]
    private UILabel m_RankValue;
    [SerializeField]
    private UILabel m_LoginValue;
    [SerializeField]
    private UILabel m_trophyValue;
    [SerializeField]
    private UILabel m_titleLabel;

    #endregion

    #region OtherDisp

    [SerializeField, Header("OtherDisp")]
    private GameObject m_roleLeader;
    [SerializeField]
    private GameObject m_roleSubLeader;
    /// <summary>
    /// Update sets entries 0 and 1 every frame, so the array needs at least two entries.
    /// </summary>
    [SerializeField]
    private GameObject[] m_login; // 非アクティブ[0] / アクティブ[1]


    #endregion

    #region Buttons

    [SerializeField, Header("Buttons")]
    private GameObject m_btnDefault;//通常 / 通常+非アクティブ
    [SerializeField]
    private GameObject m_btnReply;//返信・拒否
    [SerializeField]
    private GameObject m_btnPositive;//誘う / 取消
    [SerializeField]
    private GameObject m_btnNegative;//迎撃 / 追放
    [SerializeField]
    private GameObject m_btnCheckOff;//チェック（Off）
    [SerializeField]
    private GameObject m_btnCheckOn;//チェック（On）
    [SerializeField]
    private Collider m_listTapCollider;
    [SerializeField]
    private UILabel m_labelBtnPositive;
    [SerializeField]
    private UILabel m_labelBtnNegative;

    #endregion

    #region FriendInvite
    [SerializeField, Header("FriendInvite")]
    private GameObject m_inviteOnlyObj;
    [SerializeField]
    private UILabel m_RankValueInvite;
    [SerializeField]
    private UILabel m_LoginDaysValueInvite;
    #endregion

    #endregion Serialize


    /// <summary>
    /// Loaded on the first SetUpData that has a member and reused on later updates, so repeated
    /// OnUpdateData calls don't create more icon widgets.
    /// </summary>
    private MonsterIconLight m_monsterIconLight;
    private GuildMemberData m_guildMember;
    /// <summary>
    /// Set by InterpretParam, then changed by SetUpData (CAN_CALL to WILL_CALL) and by OnTapList,
    /// which switches between CAN_CALL and WILL_CALL.
    /// </summary>
    private VIEW_TYPE m_viewType = VIEW_TYPE.NONE;
    private bool m_canOperate = false;
    /// <summary>
    /// Cached by SetUpData so that Update can keep the inactive login marker hidden when there is
    /// no login time to show.
    /// </summary>
    private bool m_isEmptyLoginTime = true;
    /// <summary>
    /// Supplied by the owning list; cbListReload calls it with a CB_TYPE value cast to int.
    /// </summary>
    private Action<int> m_reloadCallBack;


    /// <summary>
    /// InterpretParam must run first, because SetUpData reads only the fields it fills.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        this.InterpretParam();
        this.SetUpData();
    }

    /// <summary>
    /// Runs the same sequence as Initialize when the row is reused with new data. That is why
    /// SetUpData resets every button it may have shown before.
    /// </summary>
    protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> cb = null)
    {
        base.OnUpdateData(data, cb);
        this.InterpretParam();
        this.SetUpData();
    }

    /// <summary>
    /// Reads the member, view type, operate flag and reload callback from m_data. Missing keys fall
    /// back to null, NONE, false and null.
    /// </summary>
    private void InterpretParam()
    {
        this.m_guildMember = UIUtil.GetData<GuildMemberData>(this.m_data, "GuildMember", null);
        this.m_viewType = UIUtil.GetData<VIEW_TYPE>(this.m_data, "viewType", VIEW_TYPE.NONE);
        this.m_canOperate = UIUtil.GetData<bool>(this.m_data, "canOperate", false);
        this.m_reloadCallBack = UIUtil.GetData<Action<int>>(this.m_data, "reloadCallBack", null);

        // A missing view type is logged and treated as CONFIRM, which shows only the default
        // button.
        if (this.m_viewType == VIEW_TYPE.NONE)
        {
            UnityEngine.Debug.LogError("need viewType");
            this.m_viewType = VIEW_TYPE.CONFIRM;
        }
    }

    private void SetUpData()
    {
        // All buttons are hidden and the tap collider is re-enabled before the view type picks
        // what to show. Without this, a reused row would keep the previous view's buttons or the
        // collider that CALL_CONFIRM turned off.
        this.m_btnDefault.SetActive(false);
        this.m_btnReply.SetActive(false);
        this.m_btnPositive.SetActive(false);
        this.m_btnNegative.SetActive(false);
        this.m_btnCheckOff.SetActive(false);
        this.m_btnCheckOn.SetActive(false);
        this.m_listTapCollider.enabled = true;

        // With no member the row keeps every button hidden and skips all icon and label updates.
        if (this.m_guildMember == null)
        {
            return;
        }

        switch(this.m_viewType) {
            case VIEW_TYPE.MEMBERS:
            case VIEW_TYPE.CONFIRM:
                this.m_btnDefault.SetActive(true);
                break;
            case VIEW_TYPE.OTHER_MEMBERS:
                // ログインステータスだけ非表示
                for (int i = 0; i < this.m_login.Length; i++)
                {
                    UIUtil.SetActive(this.m_login[i], false);
                }
                // ログインステータスがない分上にあげる
                Util.SetLocalY(this.m_btnDefault.transform, 0); 
                this.m_btnDefault.SetActive(true);
                break;
            // The reply, cancel-invite and invite buttons stay visible but are disabled, label
            // included, when the caller passed canOperate false.
            case VIEW_TYPE.JOIN_REQ:
                this.m_btnReply.SetActive(true);
                UIUtil.SetDisableButtonWithLabel(this.m_btnReply, !m_canOperate);
                break;
            case VIEW_TYPE.INVITING:
                this.m_btnNegative.SetActive(true);
                UIUtil.SetDisableButtonWithLabel(this.m_btnNegative, !m_canOperate);
                break;

            case VIEW_TYPE.WILL_INVITE:
                this.m_btnPositive.SetActive(true);
                UIUtil.SetDisableButtonWithLabel(this.m_btnPositive, !m_canOperate);
                break;

            // Expel relabels the negative button and, unlike INVITING, ignores canOperate.
            case VIEW_TYPE.EXPEL:
                this.m_btnNegative.SetActive(true);
                this.m_labelBtnNegative.text = UIManager.LocalizeKey("GUILD_RECRUIT_REMOVE");
                break;

            // The checked state comes from the GuildManager request list, not from the caller. So
            // a row rebuilt as CAN_CALL for a user who is already picked switches to WILL_CALL and
            // runs SetUpData again. The return stops this pass after the nested one has finished.
            // The nested call cannot recurse again, because WILL_CALL has no such branch.
            case VIEW_TYPE.CAN_CALL:
                if (Singleton<GuildManager>.Instance.IsContainsReqUserIdList(this.m_guildMember.UserId)) {
                    this.m_viewType = VIEW_TYPE.WILL_CALL;
                    SetUpData();
                    return;
                } else {
                    this.m_btnCheckOff.SetActive(true);
                    this.m_btnCheckOn.SetActive(false);
                }
                break;

            // The checked look shows both the Off and On check objects, while CAN_CALL shows only
            // Off.
            case VIEW_TYPE.WILL_CALL:
                this.m_btnCheckOff.SetActive(true);
                this.m_btnCheckOn.SetActive(true);
                break;

            // Same checked look as WILL_CALL, but with the list collider off so the row does not
            // take taps.
            case VIEW_TYPE.CALL_CONFIRM:
                this.m_btnCheckOff.SetActive(true);
                this.m_btnCheckOn.SetActive(true);
                this.m_listTapCollider.enabled = false;
                break;
            
            // The role change button is disabled for the current leader. The sub-leader variant
            // also disables it for a member who is already sub-leader.
            case VIEW_TYPE.CHANGE_ROLE_LEADER:
                this.m_btnPositive.SetActive(true);
                this.m_labelBtnPositive.text = UIManager.LocalizeKey("GUILD_CHANGE_ROLE");
                UIUtil.SetDisableButtonWithLabel(this.m_btnPositive, m_guildMember.Role == GuildMemberData.ROLE.LEADER);
                break;
            case VIEW_TYPE.CHANGE_ROLE_SUBLEADER:
                this.m_btnPositive.SetActive(true);
                this.m_labelBtnPositive.text = UIManager.LocalizeKey("GUILD_CHANGE_ROLE");
                UIUtil.SetDisableButtonWithLabel(this.m_btnPositive, m_guildMember.Role == GuildMemberData.ROLE.LEADER || m_guildMember.Role == GuildMemberData.ROLE.SUBLEADER);
                break;
        }

        if (m_guildMember != null) {
            if (this.m_monsterIconLight == null)
            {
                this.m_monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, this.m_rootWidgetMonsterIconLight.transform);
            }

            if (this.m_monsterIconLight != null)
            {
                // 装飾済みのものはモンスターのマスターデータを用いて属性情報を表示します
                monsterMasterData mst = masterDataManager.Instance.getMonsterMasterData(m_guildMember.LeaderMonster.MonsterId);
                // Without master data for the leader monster, the icon is left as it was and no
                // border is applied.
                if(mst != null)
                {
                    m_monsterIconLight.SetMonster(m_guildMember.LeaderMonster);
                    // 装飾済みのものは装飾ステンドグラステクスチャを適用します
                    if(m_guildMember.LeaderMonster.MonsterAwakend)
                    MonsterManager.SetMonsterBorderTexture(mst.Attribute, // 属性
                                                            m_monsterIconLight.MonsterBorder, // モンスター枠
                                                            m_monsterIconLight.MonsterKakusei, // 神化
                                                            m_guildMember.LeaderMonster.MonsterExUnlock // EX覚醒
                                                            );
                }
            }

            // 大会クラスアイコン
            PvPUserClassInfo.SetupClassIcon(this.m_ArenaIcon, this.m_guildMember.ArenaClassId);

            // 称号
            UITexture dummy = this.m_eventTexture;
            UserTitle.SetupTitle(this.m_titleLabel, this.m_titleSprite, m_titleSubTexture, this.m_guildMember.TitleId, false, dummy, this.m_titleFreeTexture);

            // アイコンフレーム
            m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(m_guildMember.FrameId);

            // Item texture 16 is loaded into the trophy texture for every member.
            AssetManager.SetItemTexture(16, this.m_trophyTexture);

            // MEMBERS uses m_NewMemberIcon and JOIN_REQ uses m_NewIcon for the new badge. Every
            // other view hides both, so a reused row keeps no stale badge.
            switch (m_viewType)
            {
                case VIEW_TYPE.MEMBERS:
                    this.m_NewMemberIcon.gameObject.SetActive(this.m_guildMember.isNew);
                    this.m_NewIcon.gameObject.SetActive(false);
                    break;
                case VIEW_TYPE.JOIN_REQ:
                    this.m_NewIcon.gameObject.SetActive(this.m_guildMember.isNew);
                    this.m_NewMemberIcon.gameObject.SetActive(false);
                    break;
                default:
                    this.m_NewIcon.gameObject.SetActive(false);
                    this.m_NewMemberIcon.gameObject.SetActive(false);
                    break;
            }

            this.m_roleLeader.SetActive(this.m_guildMember.Role == GuildMemberData.ROLE.LEADER);
            this.m_roleSubLeader.SetActive(this.m_guildMember.Role == GuildMemberData.ROLE.SUBLEADER);
            this.m_NameValue.text = this.m_guildMember.Nickname;

            // "n0" formats with group separators and no decimals under the current culture; for
            // example, a level of 12345 shows as 12,345 under en-US.
            this.m_RankValue.text = this.m_guildMember.Level.ToString("n0");
            this.m_LoginValue.text = this.m_guildMember.LoginTime;
            m_isEmptyLoginTime = string.IsNullOrEmpty(this.m_guildMember.LoginTime);
            this.m_trophyValue.text = this.m_guildMember.TrophyCnt.ToString("n0");

            // Friend invite hides the parent objects of the rank and trophy labels and shows the
            // invite-only block with rank and total login days. It also shows an enabled invite
            // button. The first switch has no FRIEND_INVITE case, so this is the only place that
            // button is turned on for this view.
            if (m_viewType == VIEW_TYPE.FRIEND_INVITE)
            {
                m_RankValue.transform.parent.gameObject.SetActive(false);
                m_trophyValue.transform.parent.gameObject.SetActive(false);
                m_inviteOnlyObj.SetActive(true);
                m_RankValueInvite.gameObject.SetActive(true);
                m_LoginDaysValueInvite.gameObject.SetActive(true);
                this.m_RankValueInvite.text = this.m_guildMember.Level.ToString("n0");
                // The total login days fill {0} with the same grouping, e.g. 1200 becomes "1,200"
                // under en-US.
                this.m_LoginDaysValueInvite.text = string.Format(UIManager.LocalizeKey("INVITE_TOTAL_LOGIN", "通算ログイン\u3000{0}日"), this.m_guildMember.TotalLoginDays.ToString("n0"));
                this.m_btnPositive.SetActive(true);
                UIUtil.SetDisableButtonWithLabel(this.m_btnPositive, false);
            }
            else
            {
                // Other views restore the normal rows and hide the invite-only ones, which undoes
                // an earlier FRIEND_INVITE setup on a reused row.
                m_RankValue.transform.parent.gameObject.SetActive(true);
                m_trophyValue.transform.parent.gameObject.SetActive(true);
                m_inviteOnlyObj.SetActive(false);
                m_RankValueInvite.gameObject.SetActive(false);
                m_LoginDaysValueInvite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// On a CAN_CALL or WILL_CALL row, a tap toggles the member in the GuildManager request list.
    /// In any other view it opens the user's profile.
    /// </summary>
    public void OnTapList()
    {
        if (this.m_guildMember == null)
        {
            return;
        }

        if (m_viewType == VIEW_TYPE.CAN_CALL)
        {
            // If the manager refuses the add, the row stays unchecked, m_viewType stays CAN_CALL
            // and no sound plays.
            bool user_add = Singleton<GuildManager>.Instance.AddReqUserIdList(this.m_guildMember.UserId);
            if (!user_add)
            {
                return;
            }
            this.m_viewType = VIEW_TYPE.WILL_CALL;
            this.m_btnCheckOn.SetActive(true);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
        }
        else if (m_viewType == VIEW_TYPE.WILL_CALL)
        {
            // The row returns to CAN_CALL whatever RemoveReqUserIdList does.
            Singleton<GuildManager>.Instance.RemoveReqUserIdList(this.m_guildMember.UserId);
            this.m_viewType = VIEW_TYPE.CAN_CALL;
            this.m_btnCheckOn.SetActive(false);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);
        }
        else
        {
            
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("userId", this.m_guildMember.UserId);
            // フレンド/リクエストの追加/返信はギルドのものを使って行う
            args.Add("ignoreInvite", true);
            args.Add("ignoreJoin", true);
            // 所属ギルドのプロフィール画像は差し替えると無限ループになるので変えない
            args.Add("ignoreGProf", true);
            UIManager.ShowModal("PopupUserProfile", args);
        }
    }

    /// <summary>
    /// Opens the join request confirmation for this member. The list reloads with NONE only when
    /// the popup result holds isListReload set to true.
    /// </summary>
    public void OnTapReply()
    {
        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add("GuildMember", this.m_guildMember);
        args.Add("confType", PopupGuildMemberConfirm.CONFIRM_TYPE.JOIN_REQ);

        UIManager.ShowModal("PopupGuildMemberConfirm", args, (Dictionary<string, object> result) =>
        {
            if (result.ContainsKey("isListReload") && (bool)result["isListReload"])
            {
                this.cbListReload();
            }
        });
    }

    public void OnTapPositive()
    {
        // Both invite views need the player to be in a guild; if not, a message modal is shown
        // instead of the invite popup.
        if (m_viewType == VIEW_TYPE.WILL_INVITE || m_viewType == VIEW_TYPE.FRIEND_INVITE)
        {
            if (!Singleton<GuildManager>.Instance.IsInGuild()) {
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("Message", UIManager.LocalizeKey("LETS_ENTER_TEAM_FIRST"));
                UIManager.ShowModal("ModalMessage", args);
            } else {
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("GuildMember", this.m_guildMember);

                UIManager.ShowModal("PopupGuildMemberInvite", args, (Dictionary<string, object> result) =>
                {
                    if (result.ContainsKey("isListReload") && (bool)result["isListReload"])
                    {
                        this.cbListReload();
                    }
                });
            }
        }
        else if (m_viewType == VIEW_TYPE.CHANGE_ROLE_LEADER)
        {
            // Role change confirmations reload with HIDE rather than NONE, so the owner can tell
            // them apart from other reloads.
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("GuildMember", this.m_guildMember);
            args.Add("confType", PopupGuildMemberConfirm.CONFIRM_TYPE.CHANGE_ROLE_LEADER);

            UIManager.ShowModal("PopupGuildMemberConfirm", args, (Dictionary<string, object> result) =>
            {
                if (result.ContainsKey("isListReload") && (bool)result["isListReload"])
                {
                    this.cbListReload(CB_TYPE.HIDE);
                }
            });
        }
        else if (m_viewType == VIEW_TYPE.CHANGE_ROLE_SUBLEADER)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("GuildMember", this.m_guildMember);
            args.Add("confType", PopupGuildMemberConfirm.CONFIRM_TYPE.CHANGE_ROLE_SUBLEADER);

            UIManager.ShowModal("PopupGuildMemberConfirm", args, (Dictionary<string, object> result) =>
            {
                if (result.ContainsKey("isListReload") && (bool)result["isListReload"])
                {
                    this.cbListReload(CB_TYPE.HIDE);
                }
            });
        }
    }

    public void OnTapNegative()
    {
        // Only INVITING (cancel invite) and EXPEL react here; in any other view the tap does
        // nothing.
        if (m_viewType == VIEW_TYPE.INVITING)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("GuildMember", this.m_guildMember);
            args.Add("confType", PopupGuildMemberConfirm.CONFIRM_TYPE.INVITE_CANCEL);

            UIManager.ShowModal("PopupGuildMemberConfirm", args, (Dictionary<string, object> result) =>
            {
                if (result.ContainsKey("isListReload") && (bool)result["isListReload"])
                {
                    this.cbListReload();
                }
            });
        }
        else if (m_viewType == VIEW_TYPE.EXPEL)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("GuildMember", this.m_guildMember);
            args.Add("confType", PopupGuildMemberConfirm.CONFIRM_TYPE.EXPEL);

            UIManager.ShowModal("PopupGuildMemberConfirm", args, (Dictionary<string, object> result) =>
            {
                if (result.ContainsKey("isListReload") && (bool)result["isListReload"])
                {
                    this.cbListReload();
                }
            });
        }
    }

    /// <summary>
    /// Does nothing when the owner passed no callback.
    /// </summary>
    private void cbListReload(CB_TYPE _cbtype = CB_TYPE.NONE)
    {
        if (m_reloadCallBack != null)
        {
            m_reloadCallBack((int)_cbtype);
        }
    }

    /// <summary>
    /// Runs every frame, so the login marker follows changes to the member's Active flag without a
    /// rebuild. Entry 0 shows for an inactive member with a login time and entry 1 for an active
    /// one; an inactive member with an empty login time shows neither. OTHER_MEMBERS is skipped so
    /// the markers SetUpData hid stay hidden.
    /// </summary>
    public void Update()
    {
        if (m_viewType != VIEW_TYPE.OTHER_MEMBERS && m_guildMember != null)
        {
            UIUtil.SetActive(this.m_login[0], !m_guildMember.Active && !m_isEmptyLoginTime);
            UIUtil.SetActive(this.m_login[1], m_guildMember.Active);
        }
    }
}
