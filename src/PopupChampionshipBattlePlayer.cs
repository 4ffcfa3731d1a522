/*
 * Shows a scrolling list of the players from a championship battle result. Initialize reads the
 * "BattleUserList" entry from the window data and calls LoadList. LoadList hides the popup when
 * the guild feature is off. Otherwise it builds one parameter dictionary per valid user, rebuilds
 * up to six list parts and hands scrolling to the UIWrapContent. UpdateListPart fills both that
 * first batch and later rows as the wrap content's onInitializeItem callback, so it must accept
 * negative indices.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupChampionshipBattlePlayer : UIWindow
{
    [SerializeField]
    private UIPanel m_scrollPanel = null;
    [SerializeField]
    private UIPanel m_scrollBarPanel = null;
    [SerializeField]
    private UIWrapContent m_wrapContent = null;

    private List<ChampionshipResultBattleUser> m_userList = new List<ChampionshipResultBattleUser>();
    private List<Dictionary<string, object>> m_paramList = null;
    /// <summary>
    /// Keyed by user id; the value is that user's index in m_userList.
    /// </summary>
    private Dictionary<int, int> m_paramIndex = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // panel設定
        SetPanelDepthByParent(m_scrollPanel, 1);
        SetPanelDepthByParent(m_scrollBarPanel, 2);

        // 各総合戦に参加した競技者のリスト
        m_userList = UIUtil.GetData<List<ChampionshipResultBattleUser>>(m_data, "BattleUserList");

        // リスト読み込み
        LoadList();
    }

    /// <summary>
    /// リスト読み込み
    /// </summary>
    private void LoadList()
    {
        GuildManager guildManager = Singleton<GuildManager>.Instance;
        // ギルド機能が有効でない場合は表示しない
        if (!guildManager.IsEnableGuild(false))
        {
            this.Hide();
            return;
        }
        bool isInGuild = guildManager.IsInGuild();
        // Invite rights are only checked for a player who is in a guild; outside a guild every row
        // gets JOIN or DEFAULT.
        bool isCanInvite = false;
        if (isInGuild)
        {
            // 勧誘権限があるか
            isCanInvite = GuildMemberData.IsPermission(guildManager.GetSelfRole(), GuildMemberData.PERMISSION.RECRUIT_ACT);
        }

        m_paramList = new List<Dictionary<string, object>>();
        m_paramIndex = new Dictionary<int, int>();
        for (int n = 0; n < m_userList.Count; n++)
        {
            // 総合戦に参加していなければ表示しない
            if (!m_userList[n].IsValid)
            {
                continue;
            }

            ListPartChampionshipBattlePlayer.VIEW_TYPE viewType = ListPartChampionshipBattlePlayer.VIEW_TYPE.DEFAULT;
            // Each row gets INVITE whenever the viewer may recruit, whatever the row's own guild;
            // otherwise JOIN when that user's guild id is above zero; otherwise DEFAULT.
            if (isCanInvite)
            {
                // 役職に「招待」権限がある場合は招待ボタン
                viewType = ListPartChampionshipBattlePlayer.VIEW_TYPE.INVITE;
            }
            else
            if (m_userList[n].m_guildId > 0)
            {
                // ギルド所属中の場合ギルド詳細ボタン
                viewType = ListPartChampionshipBattlePlayer.VIEW_TYPE.JOIN;
            }

            m_paramList.Add(new Dictionary<string, object>{
                { "BattleUser", m_userList[n] },
                { "ViewType", viewType }
            });
            m_paramIndex[m_userList[n].m_userId] = n;
        }

        // Children are removed back to front and detached before Destroy, because Destroy only
        // takes effect at the end of the frame and the old parts would otherwise still sit under
        // the wrap content during setup.
        for (int i = m_wrapContent.transform.childCount - 1; i >= 0; i--)
        {
            var v = m_wrapContent.transform.GetChild(i);
            // 移動
            v.parent = null;
            // 破棄
            GameObject.Destroy(v.gameObject);
        }

        int MAX_ITEM_NUM = 6;
        // WrapContentとnguiの表示上の首が合わないので上から順に並んでいるはずのpartが自動で並ぶように初期位置を決める
        for (int i = 0; i < m_paramList.Count && i < MAX_ITEM_NUM; i++)
        {
            GameObject item = UIManager.LoadCommonWidget("ListPartChampionshipBattlePlayer", m_paramList[i], m_wrapContent.transform).gameObject;
            float posY = m_wrapContent.itemSize * i * -1;
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, posY, 0.0f);
            UpdateListPart(item, i, i);
        }

        m_wrapContent.ResetFirstTime();
        m_wrapContent.onInitializeItem = this.UpdateListPart;
        // Rows further down arrive as negative real indices, so minIndex is the negated last
        // index: 10 entries give -9, covering real indices 0 to -9.
        m_wrapContent.minIndex = -(m_paramList.Count - 1);
        if (m_paramList.Count >= MAX_ITEM_NUM)
        {
            m_wrapContent.forceShowScrollBar = true;
        }
        m_wrapContent.InitialSetup();
        // 表示位置を修正
        m_scrollPanel.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// リスト部品表示更新
    /// </summary>
    public void UpdateListPart(GameObject gobj, int index, int realIndex)
    {
        // Negative real indices map back to list positions, e.g. -3 becomes entry 3; an index past
        // the end is ignored and the part keeps its old data.
        realIndex = realIndex < 0 ? -realIndex : realIndex;
        if (realIndex >= 0 && realIndex < m_paramList.Count)
        {
            Dictionary<string, object> data = m_paramList[realIndex];

            UICommonWidget item = gobj.GetComponent<UICommonWidget>();
            if (item != null)
            {
                item.UpdateData(data);
            }
        }
    }
}
