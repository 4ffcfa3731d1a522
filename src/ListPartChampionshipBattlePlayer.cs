/*
 * Displays one championship battle participant as a list entry. Initialize reads a BattleUser
 * record and a ViewType from the window data. It then fills in the rank, name, title, name frame,
 * monster icons and win or lose marker, and shows only the button that matches the view type. Each
 * tap handler opens a modal built from the same record: party detail, user profile, guild invite
 * or guild join request. The shared m_isLock flag blocks further taps until the open modal's
 * callback clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListPartChampionshipBattlePlayer : UIWindow {

    /// <summary>
    /// The values double as indices into m_button: DEFAULT is 0, INVITE is 1 and JOIN is 2.
    /// </summary>
    public enum VIEW_TYPE
    {
        DEFAULT = 0,
        INVITE,
        JOIN
    }

    //====================
    // Title Parts Objects
    //====================
    [Header("Title Parts Objects")]
    [SerializeField] private UISprite m_userMainTitleTexture = null;
    [SerializeField] private UITexture m_userEventTitleTexture = null;
    [SerializeField] private UITexture m_userSubTitleTexture = null;
	[SerializeField] private UITexture m_userFreeTitleTexture = null;
    [SerializeField] private UILabel m_userTitleLabel = null;

    //====================
    // Name Frame Objects
    //====================
    [SerializeField]
    [Header("Name Frame Objects")]
    private UISprite m_userNameFrame = null;

    //====================
    // User Status Disp Objects
    //====================
    [SerializeField]
    [Header("User Status Disp Objects")]
    private UILabel m_userRankLabel = null;
    [SerializeField] private UILabel m_nickNameLabel = null;
    /// <summary>
    /// Parent slots for the monster icons, indexed in step with MonsterList. There must be at least
    /// as many slots as list entries.
    /// </summary>
    [SerializeField] private GameObject[] m_rootMonsterIcon = null;
    [SerializeField] private GameObject m_winObject = null;
    [SerializeField] private GameObject m_loseObject = null;

    //====================
    // Buttons Objects
    //====================
    [SerializeField]
    [Header("Buttons Objects")]
    private GameObject[] m_button = null;

    /// <summary>
    /// Set only in Initialize; every display step and tap handler reads from this record.
    /// </summary>
    private ChampionshipResultBattleUser m_userData = null;

    private VIEW_TYPE m_viewType = VIEW_TYPE.DEFAULT;

    /// <summary>
    /// True while a modal opened from this entry is showing; only that modal's callback sets it
    /// back to false.
    /// </summary>
    private bool m_isLock = false;

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Cleared on every Initialize, so a reused entry starts out accepting taps.
        m_isLock = false;

        // メンバーデータ
        m_userData = UIUtil.GetData<ChampionshipResultBattleUser>(m_data, "BattleUser", null);
        // 描画種類
        m_viewType = UIUtil.GetData<VIEW_TYPE>(m_data, "ViewType", VIEW_TYPE.DEFAULT);


        // ユーザーステータス情報の表示
        SetupUserStatus();

        // ボタンの表示
        SetupButton();
    }

    //---------------------------------------------------------------
    //　ユーザー情報表示
    //---------------------------------------------------------------
    private void SetupUserStatus()
    {
        // ランク
        m_userRankLabel.text = m_userData.m_level.ToString();
        // ニックネーム
        m_nickNameLabel.text = m_userData.m_targetName;
        // ユーザー称号アイコン
        UITexture userEventTitle = m_userEventTitleTexture;
        UserTitle.SetupTitle(m_userTitleLabel, m_userMainTitleTexture, m_userSubTitleTexture, m_userData.m_titleId, false, userEventTitle, m_userFreeTitleTexture);
        // 名前枠
        m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(m_userData.m_frameId);
        // モンスター一覧
        for (int i = 0; i < m_userData.MonsterList.Count; i++)
        {
            // Each monster entry is a keyed record. The third argument is the fallback, so a
            // monster without a skin id uses skin 0.
            int monsterId = UIUtil.GetData<int>(m_userData.MonsterList[i], "MonsterId", 0);             // モンスターID
            int monsterSkinId = UIUtil.GetData<int>(m_userData.MonsterList[i], "MonsterSkinId", 0);    // モンスタースキンID
            bool isArousal = UIUtil.GetData<bool>(m_userData.MonsterList[i], "IsArousal", false);        // モンスターの覚醒状況
            bool exUnlock = UIUtil.GetData<bool>(m_userData.MonsterList[i], "exUnlock", false);        // exアンロックしているか

            // Creates an icon widget under slot i. If the widget is null or the master data has no
            // such monster, the slot stays empty.
            MonsterIconLight data = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_rootMonsterIcon[i].transform, true);
            if (data != null)
            {
                monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(monsterId);
                if (monsterMaster != null)
                {
                    int skinId = monsterSkinId;
                    data.SetMonster(monsterMaster.MonsterId, false, false, false, skinId);
                    // Only awakened monsters get their attribute border; all others pass attribute
                    // 0.
                    MonsterManager.SetMonsterBorderTexture((isArousal == true) ? monsterMaster.Attribute : 0, data.MonsterBorder, data.MonsterKakusei,exUnlock);
                }
            }
        }

        // 勝敗情報(1が勝ち)
        m_winObject.SetActive(m_userData.m_result == 1);
        // Any result other than 1 counts as a loss, so exactly one of the two markers is shown.
        m_loseObject.SetActive(m_userData.m_result != 1);

    }

    //---------------------------------------------------------------
    //　ボタン表示
    //---------------------------------------------------------------
    private void SetupButton()
    {
        for (int i = 0; i < m_button.Length; i++)
        {
            // Shows only the button whose index equals the view type. For example, JOIN (2) shows
            // m_button[2] and hides every other entry, including any beyond the enum range.
            m_button[i].SetActive(i == (int)m_viewType);
        }
    }

    //---------------------------------------------------------------
    //　部隊情報ボタン
    //---------------------------------------------------------------
    public void OnTapPartyBtn()
    {
        if (m_isLock == true) { return; }
        // The lock is taken before the modal opens, and only the modal's callback releases it.
        // Until then, taps on any button of this entry return early.
        m_isLock = true;

        // Passes the full party lists from the record so the detail popup can show them without
        // fetching more data; IsCpu marks an NPC opponent.
        Dictionary<string, object> data = new Dictionary<string, object> {
            {"userId", m_userData.m_userId},
            {"MonsterDataList", m_userData.MonsterList},
            {"ArtifactDataList" , m_userData.ArtifactList},
            {"WeaponDataList" , m_userData.WeaponList},
            {"IsCpu", m_userData.m_IsNPC},
        };

        UIManager.ShowModal("PopupPartyDetail", data, (result) =>
       {
           m_isLock = false;
       }, false);

    }

    //---------------------------------------------------------------
    //　ユーザー情報ボタン
    //---------------------------------------------------------------
    public void OnTapUserProfileBtn()
    {
        if (m_isLock == true) { return; }
        // A user id of zero or below opens nothing and leaves the lock untouched.
        if (m_userData.m_userId <= 0) { return; }

        m_isLock = true;

        Dictionary<string, object> data = new Dictionary<string, object> {
            {"userId" , m_userData.m_userId},
        };

        UIManager.ShowModal("PopupUserProfile", data, (result) =>
        {
            m_isLock = false;
        }, false);

    }

    //---------------------------------------------------------------
    //　ギルドへ招待ボタン
    //---------------------------------------------------------------
    public void OnTapInviteBtn()
    {
        if (m_isLock == true) { return; }
        m_isLock = true;

        // Copies the record's identity and display fields into the member type that the invite
        // popup expects.
        GuildMemberData mData = new GuildMemberData(
                m_userData.m_userId,
                m_userData.m_targetName,
                m_userData.m_level,
                m_userData.m_targetMonster,
                m_userData.m_targetArenaClassId,
                m_userData.m_frameId,
                m_userData.m_titleId,
                m_userData.m_trophy
            );

        Dictionary<string, object> data = new Dictionary<string, object> {
            {"GuildMember" , mData},
        };

        UIManager.ShowModal("PopupGuildMemberInvite", data, (result) =>
        {
            m_isLock = false;
        }, false);
    }

    //---------------------------------------------------------------
    //　ギルドに参加ボタン
    //---------------------------------------------------------------
    public void OnTapJoinBtn()
    {
        if (m_isLock == true) { return; }
        m_isLock = true;

        // Only the id, level, name, frame, title and target monster are carried over into the join
        // request's user data.
        userData userData = new userData(
                m_userData.m_userId,
                m_userData.m_level,
                m_userData.m_targetName,
                m_userData.m_frameId,
                m_userData.m_titleId,
                m_userData.m_targetMonster
            );

        // The request targets the record's guild id as a join request, not an invite.
        Dictionary<string, object> data = new Dictionary<string, object> {
            {"GuildId" , m_userData.m_guildId},
            {"ReqType" , PopupGuildRequest.REQUEST_TYPE.JOIN_REQ},
            {"UserData" , userData},
        };

        UIManager.ShowModal("PopupGuildRequest", data, (result) =>
        {
            m_isLock = false;
        }, false);
    }




}
