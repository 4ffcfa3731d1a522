/*
 * Renders one chat log entry as a list row, choosing which prefab sub-tree to show from the
 * entry's log type and from whether its sender is the local user. Each data update runs Clear to
 * hide every wrap, then Setup reads the "logData" entry, activates the matching wrap through
 * ToggleWrap, fills labels and icons in a type-specific Set method and finally tints the sender's
 * name strip. Every Set method writes MsgBoxHeight into m_widget, and GetHeight reports that
 * height to the list with a floor of MINIMUM_HEIGHT. Both the activity button and the leader icon
 * route their taps through CanUseQuestButton, which re-reads logData and inspects the current
 * screen and any open popups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TcpLog;
using JsonFx.Json;

public class ListPartChatText : UIDynamicListPart
{
    /// <summary>
    /// Padding added on each side of a bubble's text, so it is doubled when the bubble width and
    /// height are derived from the label size.
    /// </summary>
    [SerializeField]
    private int m_backgroundMargin = 10;
    /// <summary>
    /// Gap between the top of a text bubble and the name label; the name's y becomes the bubble's
    /// rendered height plus this value.
    /// </summary>
    [SerializeField]
    private int m_nameSpacing = 25;
    /// <summary>
    /// Horizontal gap between a bubble's outer edge and the time label placed beside it.
    /// </summary>
    [SerializeField]
    private int m_dateSpacing = 7;

    /// <summary>
    /// Emotion entries have no bubble to measure, so name and time are placed at these fixed
    /// positions; the own-side values mirror the other side in x.
    /// </summary>
    private Vector3 m_emoNamePos = new Vector3(-200f, 112f, 0f);
    private Vector3 m_emoDatePos = new Vector3(-115f, 0f, 0f);

    private Vector3 m_own_emoNamePos = new Vector3(200f, 112f, 0f);
    private Vector3 m_own_emoDatePos = new Vector3(115f, 0f, 0f);

    /// <summary>
    /// Offset given to the activity sub wrap when its button is shown; its y of 64 is added
    /// straight into MsgBoxHeight by SetQuestMessage.
    /// </summary>
    private Vector3 m_activitySubPos = new Vector3(0f, 64f, 0f);

    private const int MONSTER_NUM = 4;
    /// <summary>
    /// Row height for a deck entry with no title; with a title, the title label's height is added
    /// on top.
    /// </summary>
    private const int DECK_MSG_HEIGHT = 122;
    private const int DECK_SPRITE_HEIGHT = 110;
    private const int DECK_TITLE_MARGIN = 4;

    /// <summary>
    /// Minimum number of profile labels required before SetProfileMessage fills any of them.
    /// </summary>
    private const int PROFILE_COUNT = 8;
    private const int PROFILE_MSG_HEIGHT = 360;

    /// <summary>
    /// Floor applied by GetHeight, so short entries such as system lines still occupy at least 90
    /// units.
    /// </summary>
    private const int MINIMUM_HEIGHT = 90;
    /// <summary>
    /// Extra width given to a name colour strip beyond its name label, e.g. a 120-wide name gets a
    /// 136-wide strip.
    /// </summary>
    private const int PLAYER_COLOR_MARGIN = 16;

    [SerializeField, Header("OwnMessage")] private GameObject m_own_wrap;
    [SerializeField] private UITexture m_own_currentObjectTexture;
    [SerializeField] private UILabel m_own_text;
    [SerializeField] private UILabel m_own_name;
    [SerializeField] private UILabel m_own_date;
    [SerializeField] private UISprite m_own_textBackground;
    [SerializeField] private UISprite m_own_name_color;
    [SerializeField] private UITexture m_own_emotionSprite;
    [SerializeField] private GameObject m_own_monsterIcon;

    [SerializeField, Header("OtherMessage")] private GameObject m_wrap;
    [SerializeField] private UITexture m_currentObjectTexture;
    [SerializeField] private UILabel m_text;
    [SerializeField] private UILabel m_name;
    [SerializeField] private UILabel m_date;
    [SerializeField] private UISprite m_textBackground;
    [SerializeField] private UISprite m_name_color;
    [SerializeField] private UITexture m_emotionSprite;
    [SerializeField] private GameObject m_monsterIcon;

    [Header("System")]
    [SerializeField] private GameObject m_systemWrap;
    [SerializeField] private UILabel m_systemText;
    [SerializeField] private UILabel m_systemDate;

	[SerializeField, Header("Other")] private UIWidget m_widget;

    [Header("MyDeck")]
    [SerializeField] private GameObject m_myDeckWrap;
    [SerializeField] private GameObject m_myDeckIcon;           // リーダーモンスター
    [SerializeField] private UITexture m_myDeckIconTexture;
    [SerializeField] private UILabel m_myDeckUserName;
    [SerializeField] private GameObject[] m_myDeckIcons;        // デッキ内モンスター
    [SerializeField] private UITexture[] m_myDeckIconTextures;
    [SerializeField] private UILabel m_myDeckDate;
    [SerializeField] private UILabel m_myDeckTitle;
    [SerializeField] private UISprite m_myDeckSprite;

    [Header("otherDeck")]
    [SerializeField] private GameObject m_otherDeckWrap;
    [SerializeField] private GameObject m_otherDeckIcon;
    [SerializeField] private UITexture m_otherDeckIconTexture;
    [SerializeField] private UILabel m_otherDeckUserName;
    [SerializeField] private GameObject[] m_otherDeckIcons;
    [SerializeField] private UITexture[] m_otherDeckIconTextures;
    [SerializeField] private UILabel m_otherDeckDate;
    [SerializeField] private UILabel m_otherDeckTitle;
    [SerializeField] private UISprite m_otherDeckSprite;

    [Header("Profile")]
    [SerializeField] private GameObject m_profileWrap;
    [SerializeField] private GameObject m_profileIcon;
    [SerializeField] private UITexture m_profileIconTexture;
    [SerializeField] private UITexture m_profileTrophyTexture;
    [SerializeField] private UILabel m_profileName;
    [SerializeField] private UILabel m_profileRank;
    [SerializeField] private UILabel m_profileTrophy;
    [SerializeField] private UILabel m_profileDate;
    [SerializeField] private UILabel[] m_profileList;

    [Header("Active")]
    [SerializeField] private GameObject[] m_activeWrap;
    [SerializeField] private GameObject[] m_activeIcon;
    [SerializeField] private UITexture[] m_activeIconTexture;
    [SerializeField] private UILabel[] m_activeUserName;
    [SerializeField] private UILabel[] m_activeMessage;
    [SerializeField] private UILabel[] m_activeDate;
    [SerializeField] private UISprite[] m_activeBackground;
    [SerializeField] private GameObject[] m_activeBtn;
    [SerializeField] private Transform[] m_activeSubWrap;

    /// <summary>
    /// Cached by Setup and read later by SetQuestMessage, CanUseQuestButton and OntapBtn, so those
    /// depend on Setup having run for the current entry.
    /// </summary>
    private ChatLogData.LogType m_logType;
    /// <summary>
    /// Sender id from the last Setup, passed to the tap-icon action when the leader icon is tapped.
    /// </summary>
    private int m_userId;

    /// <summary>
    /// Taken from the "tapIconAction" data entry in Initialize, or replaced through
    /// SetIconTapAction.
    /// </summary>
    private Action<int> m_tapIconAction;

	static Action<Dictionary<string,object>> dga;

    /// <summary>
    /// Reads and writes the root widget's height; every Set method ends by assigning it, and
    /// GetHeight and GetWidth read the same widget.
    /// </summary>
    private int MsgBoxHeight { get { return m_widget.height; } set { m_widget.height = value; } }

    /// <summary>
    /// Besides the base setup, picks up the icon tap callback; a missing entry leaves it null.
    /// </summary>
    public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
    {
        base.Initialize( data, cb );
        m_tapIconAction = UIUtil.GetData<Action<int>>( data, "tapIconAction", null );
    }

    /// <summary>
    /// Calls Clear before Setup so a wrap shown for an earlier entry does not stay visible next to
    /// the one chosen for the new entry.
    /// </summary>
    protected override void OnUpdateData( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
    {
        base.Initialize( data, cb );
        Clear();
        Setup();
    }

    /// <summary>
    /// Hides every wrap; the name colour strips are not touched here and are handled at the end of
    /// Setup by SetUserColor.
    /// </summary>
    private void Clear()
    {
        UIUtil.SetActive( m_wrap, false );
        UIUtil.SetActive( m_own_wrap, false );

        UIUtil.SetActive( m_systemWrap, false );

        UIUtil.SetActive( m_myDeckWrap, false );
        UIUtil.SetActive( m_otherDeckWrap, false );

        UIUtil.SetActive(m_profileWrap, false);

        for (int i = 0; i < m_activeWrap.Length; i++)
        {
            UIUtil.SetActive(m_activeWrap[i], false);
        }
    }

    /// <summary>
    /// Without a "logData" entry it returns at once, leaving every wrap hidden and the widget
    /// height unchanged.
    /// </summary>
    private void Setup()
    {
        ChatLogData logData = UIUtil.GetData<ChatLogData>( m_data, "logData" );
        if( logData == null ) { return; }
        m_userId = logData.UserId;
        m_logType = logData.Type;

        ToggleWrap(logData);

        // ACTIVITY and QUEST share SetQuestMessage, which tells them apart through m_logType
        // assigned just above.
        switch ( logData.Type )
        {
            case ChatLogData.LogType.MESSAGE:
                SetMessage(logData);
                break;
            case ChatLogData.LogType.EMOTION:
                SetEmotion( logData );
                break;
            case ChatLogData.LogType.SYSTEM:
                SetSystemMessage( logData );
                break;
            case ChatLogData.LogType.DECK:
                SetDeckMessage(logData);
                break;
            case ChatLogData.LogType.PROFILE:
                SetProfileMessage(logData);
                break;
            case ChatLogData.LogType.ACTIVITY:
                SetQuestMessage(logData);
                break;
            case ChatLogData.LogType.QUEST:
                SetQuestMessage(logData);
                break;
            default:
                break;
        }

        // A missing index defaults to -1, which makes SetUserColor hide both colour strips.
        int userIndex = UIUtil.GetData<int>(m_data, "userIndex", -1);
        SetUserColor(logData, userIndex);
    }

    /// <summary>
    /// Only non-system entries with a non-negative index get a strip, coloured by the lobby colour
    /// for that index on the sender's side and sized from the name label that SetUserName filled
    /// earlier.
    /// </summary>
    private void SetUserColor(ChatLogData logData, int userIndex)
    {
        if (logData.Type != ChatLogData.LogType.SYSTEM && userIndex >= 0)
        {
            if (IsSelf(logData))
            {
                m_own_name_color.color = MultiplayerSystem.Lobby.GetMultiplayerColor(userIndex);
                m_own_name_color.SetDimensions(m_own_name.width + PLAYER_COLOR_MARGIN, m_own_name_color.height);
                m_own_name_color.gameObject.SetActive(true);
            }
            else
            {
                m_name_color.color = MultiplayerSystem.Lobby.GetMultiplayerColor(userIndex);
                m_name_color.SetDimensions(m_name.width + PLAYER_COLOR_MARGIN, m_name_color.height);
                m_name_color.gameObject.SetActive(true);
            }
        }
        else
        {
            m_own_name_color.gameObject.SetActive(false);
            m_name_color.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sizes the bubble from the text label and places name, time and icon from it. Example with
    /// text 200x40, margin 10 and bubble scale 0.5: width (200+20)*2 = 440 and height (40+20)*2 =
    /// 120 local units, which render as 220x60. The name y is then 60+25 = 85 and the row height
    /// 95.
    /// </summary>
    private void SetMessage(ChatLogData logData)
    {
        if (IsSelf(logData))
        {
            m_own_text.text = logData.Msg;
            SetUserName( m_own_name, logData );
            SetTime( m_own_date, logData );
            // Abs lets a mirrored (negative x scale) bubble be handled like an unmirrored one, and
            // the inverse cancels the scale so the rendered bubble fits the label.
            float ownBgScaleX = Mathf.Abs(m_own_textBackground.transform.localScale.x);
            float ownBgInverseX = 1 / ownBgScaleX;

            m_own_emotionSprite.gameObject.SetActive(false);
            m_own_text.gameObject.SetActive(true);
            m_own_textBackground.gameObject.SetActive(true);
            // 背景のサイズ変更
            m_own_textBackground.width = (int)((m_own_text.width + (m_backgroundMargin * 2)) * ownBgInverseX);
            m_own_textBackground.height = (int)((m_own_text.height + (m_backgroundMargin * 2)) * ownBgInverseX);

            // 各パーツの位置調整
            Vector3 ownPos = m_own_name.transform.localPosition;
            ownPos.y = m_own_textBackground.height * ownBgScaleX + m_nameSpacing;
            m_own_name.transform.localPosition = ownPos;

			Vector3 ownDatePos = m_own_date.transform.localPosition;
            // The own bubble grows leftward from its anchor, so the time goes left of it: with the
            // bubble at x 0 and 220 rendered width, the time x is 0-220-7 = -227.
            ownDatePos.x = m_own_textBackground.transform.localPosition.x - ( m_own_textBackground.width * ownBgScaleX ) - m_dateSpacing;
            m_own_date.transform.localPosition = ownDatePos;


            // The leader icon shares the name label's height.
            Vector3 ownLocalPos = m_own_monsterIcon.transform.localPosition;
            ownLocalPos.y = m_own_name.transform.localPosition.y;
            m_own_monsterIcon.transform.localPosition = ownLocalPos;

            MonsterManager.SetMonsterIconTexture(logData.LeaderMonster, m_own_currentObjectTexture, logData.LeaderSkin);

            //エリアの高さ
            MsgBoxHeight = (int)m_own_name.transform.localPosition.y + 10;
        }
        else
        {
            m_text.text = logData.Msg;
            SetUserName( m_name, logData ); 
            SetTime( m_date, logData );
            float bgScaleX = Mathf.Abs(m_textBackground.transform.localScale.x);
            float bgInverseX = 1 / bgScaleX;

            m_emotionSprite.gameObject.SetActive(false);
            m_text.gameObject.SetActive(true);
            m_textBackground.gameObject.SetActive(true);
            // 背景のサイズ変更
            m_textBackground.width = (int)((m_text.width + (m_backgroundMargin * 2)) * bgInverseX);
            m_textBackground.height = (int)((m_text.height + (m_backgroundMargin * 2)) * bgInverseX);

            // 各パーツの位置調整
            Vector3 pos = m_name.transform.localPosition;
            pos.y = m_textBackground.height * bgScaleX + m_nameSpacing;
            m_name.transform.localPosition = pos;

            Vector3 datePos = m_date.transform.localPosition;
            // The other-user bubble grows rightward, so the time sits right of it: with the bubble
            // at x 0 and 220 rendered width, the time x is 220+7 = 227.
            datePos.x = m_textBackground.width * bgScaleX + m_textBackground.transform.localPosition.x + m_dateSpacing;
            m_date.transform.localPosition = datePos;

            Vector3 localPos = m_monsterIcon.transform.localPosition;
            // On the other-user side the icon sits 5 units above the name rather than level with
            // it.
            localPos.y = m_name.transform.localPosition.y + 5;
            m_monsterIcon.transform.localPosition = localPos;

            MonsterManager.SetMonsterIconTexture(logData.LeaderMonster, m_currentObjectTexture, logData.LeaderSkin);

            //エリアの高さ            
            MsgBoxHeight = (int)m_name.transform.localPosition.y + 10;
        }
    }

    /// <summary>
    /// Shows the emotion texture instead of the text bubble, so name and time use the fixed emotion
    /// positions. With a name y of 112 the row height becomes 132, and on the other side the icon y
    /// becomes 117.
    /// </summary>
    private void SetEmotion ( ChatLogData logData )
    {
        if ( IsSelf( logData ) )
        {
            SetUserName( m_own_name, logData );
            SetTime( m_own_date, logData );
            m_own_emotionSprite.mainTexture = ChatManager.Instance.GetEmotionTexture(logData.EmotionId);
            m_own_emotionSprite.gameObject.SetActive(true);
            m_own_text.gameObject.SetActive(false);
            m_own_textBackground.gameObject.SetActive(false);

            // 各パーツの位置調整
            m_own_name.transform.localPosition = m_own_emoNamePos;
            m_own_date.transform.localPosition = m_own_emoDatePos;

            Vector3 localPos = m_own_monsterIcon.transform.localPosition;
            localPos.y = m_own_name.transform.localPosition.y;
            m_own_monsterIcon.transform.localPosition = localPos;

            MonsterManager.SetMonsterIconTexture(logData.LeaderMonster, m_own_currentObjectTexture, logData.LeaderSkin);

            //エリアの高さ            
            MsgBoxHeight = (int)m_own_name.transform.localPosition.y + 20;
        }
        else
        {
            SetUserName( m_name, logData );
            SetTime( m_date, logData );
            m_emotionSprite.mainTexture = ChatManager.Instance.GetEmotionTexture(logData.EmotionId);
            m_emotionSprite.gameObject.SetActive(true);
            m_text.gameObject.SetActive(false);
            m_textBackground.gameObject.SetActive(false);

            // 各パーツの位置調整
            m_name.transform.localPosition = m_emoNamePos;
            m_date.transform.localPosition = m_emoDatePos;

            Vector3 localPos = m_monsterIcon.transform.localPosition;
            localPos.y = m_name.transform.localPosition.y + 5;
            m_monsterIcon.transform.localPosition = localPos;

            MonsterManager.SetMonsterIconTexture(logData.LeaderMonster, m_currentObjectTexture, logData.LeaderSkin);

            //エリアの高さ            
            MsgBoxHeight = (int)m_name.transform.localPosition.y + 20;
        }
    }

    /// <summary>
    /// The height comes from the text label's local y; with the label at y 0 it is 0+6+20 = 26,
    /// which GetHeight raises to 90.
    /// </summary>
    private void SetSystemMessage( ChatLogData logData )
    {
        m_systemText.text = logData.Msg;
        SetTime( m_systemDate, logData );
        MsgBoxHeight = (int)m_systemText.transform.localPosition.y + 6 + (m_backgroundMargin * 2);
    }

    /// <summary>
    /// Example: a row height of 26 reports 90, while 132 reports 132.
    /// </summary>
    public override int GetHeight()
    {
        return Mathf.Max(MINIMUM_HEIGHT, m_widget.height);
    }

    public override int GetWidth()
    {
        return m_widget.width;
    }

    /// <summary>
    /// For own/other pairs both wraps are set, one on and one off; ACTIVITY and QUEST turn on
    /// Active slot 0 for the local user and slot 1 otherwise. A type with no case here activates
    /// nothing.
    /// </summary>
    private void ToggleWrap(ChatLogData log)
    {
        switch (log.Type)
        {
            case ChatLogData.LogType.MESSAGE:
            case ChatLogData.LogType.EMOTION:
                UIUtil.SetActive(m_own_wrap, IsSelf(log));
                UIUtil.SetActive(m_wrap, !IsSelf(log));
                break;

            case ChatLogData.LogType.DECK:
                UIUtil.SetActive(m_myDeckWrap, IsSelf(log));
                UIUtil.SetActive(m_otherDeckWrap, !IsSelf(log));
                break;

            case ChatLogData.LogType.SYSTEM:
                UIUtil.SetActive(m_systemWrap, true);
                break;

            case ChatLogData.LogType.PROFILE:
                UIUtil.SetActive(m_profileWrap, true);
                break;

            case ChatLogData.LogType.ACTIVITY:
            case ChatLogData.LogType.QUEST:
                UIUtil.SetActive(m_activeWrap[IsSelf(log) ? 0 : 1], true);
                break;
        }
    }

    /// <summary>
    /// Picks the own or other set of deck widgets, then fills them from Msg, which holds
    /// comma-separated companion ids, optionally followed by ';' and a title.
    /// </summary>
    private void SetDeckMessage(ChatLogData logData)
    {
        UILabel userNameLabel = null;
        UILabel dateLabel = null;
        GameObject iconLeader = null;
        UITexture textureLeader = null;
        GameObject[] iconCompanions = null;
        UITexture[] textureCompanions = null;
        UILabel myDeckTitle = null;
        UISprite msgSprite = null;
        if (IsSelf(logData))
        {
            userNameLabel = m_myDeckUserName;
            dateLabel = m_myDeckDate;
            iconLeader = m_myDeckIcon;
            textureLeader = m_myDeckIconTexture;
            iconCompanions = m_myDeckIcons;
            textureCompanions = m_myDeckIconTextures;
            myDeckTitle = m_myDeckTitle;
            msgSprite = m_myDeckSprite;
        }
        else
        {
            userNameLabel = m_otherDeckUserName;
            dateLabel = m_otherDeckDate;
            iconLeader = m_otherDeckIcon;
            textureLeader = m_otherDeckIconTexture;
            iconCompanions = m_otherDeckIcons;
            textureCompanions = m_otherDeckIconTextures;
            myDeckTitle = m_otherDeckTitle;
            msgSprite = m_otherDeckSprite;
        }

        SetUserName(userNameLabel, logData);
        SetTime(dateLabel, logData);

        // The leader icon is first placed 5 above the name label, but both title branches below
        // reset its y with SetLocalY.
        float posY = userNameLabel.transform.localPosition.y + 5;
        SetMonsterIcon(logData.LeaderMonster, iconLeader, textureLeader, posY, logData.LeaderSkin);

        // Example: "12,34,x;Best" gives the title "Best" and the ids "12", "34" and "x"; without a
        // ';' the title is null. With four slots, slots 0 and 1 show 12 and 34, slot 2 fails to
        // parse and is cleared as id 0, and slot 3 is cleared by the second loop.
        string[] strs = logData.Msg.Split(';');
        string title = (strs.Length > 1) ? strs[1] : null;
        string[] companions = strs[0].Split(',');
        // Extra ids beyond the icon slots are dropped, and slots beyond the ids are cleared.
        int companionCount = Mathf.Min(companions.Length, Mathf.Min(iconCompanions.Length, textureCompanions.Length));
        for (int i = 0; i < companionCount; i++)
        {
            int companionId;
            if (!int.TryParse(companions[i], out companionId))
            {
                companionId = 0;
            }
            SetMonsterIcon(companionId, iconCompanions[i], textureCompanions[i]);
        }
        int slotCount = Mathf.Min(iconCompanions.Length, textureCompanions.Length);
        for (int i = companionCount; i < slotCount; i++)
        {
            SetMonsterIcon(0, iconCompanions[i], textureCompanions[i]);
        }

        // With no title, fixed heights apply and the leader icon and name drop to y 0.
        if (string.IsNullOrEmpty(title))
        {
            MsgBoxHeight = DECK_MSG_HEIGHT;
            UIUtil.UIWidget_SetHeight(msgSprite.gameObject, DECK_SPRITE_HEIGHT);
            UIUtil.SetActive(myDeckTitle, false);
            Util.SetLocalY(iconLeader.transform, 0); // リーダーアイコンを下げる
            Util.SetLocalY(userNameLabel.transform, 0);
        }
        else
        {
            UIUtil.SetActive(myDeckTitle, true);
            UIUtil.SetText(myDeckTitle, title);
            // ProcessText is called so the label's height reflects the new title before it is
            // read.
            myDeckTitle.ProcessText();
            int titleHeight = myDeckTitle.height;
            // Example with a 30-high title: the row is 122+30 = 152, the sprite 110+34/0.7, which
            // truncates from 158.57 to 158, the leader icon y 34/0.5 = 68 and the name y 34.
            MsgBoxHeight = DECK_MSG_HEIGHT + titleHeight;

            UIUtil.UIWidget_SetHeight(msgSprite.gameObject, (int)(DECK_SPRITE_HEIGHT + ((DECK_TITLE_MARGIN + titleHeight) / 0.7f)));
            Util.SetLocalY(iconLeader.transform, (DECK_TITLE_MARGIN + titleHeight) / 0.5f); // リーダーアイコンを下げる
            Util.SetLocalY(userNameLabel.transform, DECK_TITLE_MARGIN + titleHeight);
        }
    }

    /// <summary>
    /// Msg holds JSON, which is parsed into GuildUserActiveData; the row height is fixed at
    /// PROFILE_MSG_HEIGHT whatever the content.
    /// </summary>
    private void SetProfileMessage(ChatLogData logData)
    {
        GuildUserActiveData data = new GuildUserActiveData(new JSONObject( logData.Msg ), true );

        int skinId = data.LeaderSkin;
        // Passing posY 0 leaves the profile icon's position as set in the prefab.
        SetMonsterIcon(data.LeaderMonsterId, m_profileIcon, m_profileIconTexture, 0.0f, skinId);

        // The trophy texture is loaded only while empty, so a row that updates again keeps the
        // texture it already has.
        if (m_profileTrophyTexture.mainTexture == null)
        {
            AssetManager.SetItemTexture(PLAYER_COLOR_MARGIN, m_profileTrophyTexture);
        }

        UIUtil.SetText(m_profileName, data.UserName);
        SetTime(m_profileDate, logData);
        UIUtil.SetText(m_profileRank, data.Rank.ToString());
        UIUtil.SetText(m_profileTrophy, data.Trophy.ToString());

        // If there are fewer than eight labels, the detail list is left unchanged while the header
        // fields above are still filled.
        if (m_profileList != null && m_profileList.Length >= PROFILE_COUNT)
        {
            // Slots 0 and 5 show counts through the localized "GUILD_NEW_PROFILE_NUM" format; the
            // other slots get names or a plain number.
            UIUtil.SetText(m_profileList[0], UIUtil.Format(UIManager.LocalizeKey("GUILD_NEW_PROFILE_NUM"), new object[] {data.MonsterCount}));
            UIUtil.SetText(m_profileList[1], data.RareMonsterName);
            UIUtil.SetText(m_profileList[2], data.ClearDecentCnt.ToString());
            UIUtil.SetText(m_profileList[3], data.WinDecentName);
            UIUtil.SetText(m_profileList[4], data.LoseDecentName);
            UIUtil.SetText(m_profileList[5], UIUtil.Format(UIManager.LocalizeKey("GUILD_NEW_PROFILE_NUM"), new object[] {data.RebirthMonsterCnt}));
            UIUtil.SetText(m_profileList[6], data.RebirthMonsterName);
            UIUtil.SetText(m_profileList[7], data.CommonMonsterName);
        }

        MsgBoxHeight = PROFILE_MSG_HEIGHT;
    }

    // 活動報告 Quests/Activities
    private void SetQuestMessage(ChatLogData data)
    {
        // 0 selects the own-message widgets and 1 the other-user widgets, matching the slot
        // ToggleWrap activated.
        int wrapIdx = (IsSelf(data)) ? 0 : 1;
        string msg = string.Empty;

        // QUEST entries carry JSON whose message text comes through LobbyLog, while ACTIVITY text
        // is shown as stored.
        if (m_logType == ChatLogData.LogType.QUEST)
        {
            LobbyLog qLog = new LobbyLog(new JSONObject(data.Msg));
            msg = qLog.Msg;
        }
        else
        {
            msg = data.Msg;
        }

        SetUserName(m_activeUserName[wrapIdx], data);
        UIUtil.SetText(m_activeMessage[wrapIdx], msg);
        SetTime(m_activeDate[wrapIdx], data);

        // ボタン表示判定
        if (m_logType == ChatLogData.LogType.QUEST || 
            (m_logType == ChatLogData.LogType.ACTIVITY && data.Btn != ChatLogData.BtnType.NONE))
        {
            // The button appears only on other users' entries, and only when CanUseQuestButton
            // passes. It is called with false, so the map-moving checks are skipped and visibility
            // does not depend on whether the player is moving.
            if (CanUseQuestButton(false) && wrapIdx > 0)
            {
                UIUtil.SetActive(m_activeBtn[wrapIdx], true);
                m_activeSubWrap[wrapIdx].localPosition = m_activitySubPos;
            }
            else
            {
                UIUtil.SetActive(m_activeBtn[wrapIdx], false);
                m_activeSubWrap[wrapIdx].localPosition = Vector3.zero;
            }
        }
        else
        {
            UIUtil.SetActive(m_activeBtn[wrapIdx], false);
            m_activeSubWrap[wrapIdx].localPosition = Vector3.zero;
        }

        // Bubble sizing matches SetMessage, but the time label sits an extra 10 units away from
        // the bubble edge.
        float inverseScale = 1 / Mathf.Abs(m_activeBackground[wrapIdx].transform.localScale.x);

        // 背景のサイズ変更
        m_activeBackground[wrapIdx].width = (int)((m_activeMessage[wrapIdx].width + (m_backgroundMargin * 2)) * inverseScale);
        m_activeBackground[wrapIdx].height = (int)((m_activeMessage[wrapIdx].height + (m_backgroundMargin * 2)) * inverseScale);
        Vector3 namePos = m_activeUserName[wrapIdx].transform.localPosition;
        namePos.y = m_activeBackground[wrapIdx].height * Mathf.Abs(m_activeBackground[wrapIdx].transform.localScale.x) + m_nameSpacing;
        m_activeUserName[wrapIdx].transform.localPosition = namePos;

        Vector3 datePos = m_activeDate[wrapIdx].transform.localPosition;
        if (wrapIdx == 0)
        {
            datePos.x = m_activeBackground[wrapIdx].transform.localPosition.x - (m_activeBackground[wrapIdx].width * Mathf.Abs(m_activeBackground[wrapIdx].transform.localScale.x)) - m_dateSpacing - 10;
        }
        else
        {
            datePos.x = m_activeBackground[wrapIdx].width * Mathf.Abs(m_activeBackground[wrapIdx].transform.localScale.x) + m_activeBackground[wrapIdx].transform.localPosition.x + m_dateSpacing + 10;
        }
        m_activeDate[wrapIdx].transform.localPosition = datePos;

        float posY = m_activeUserName[wrapIdx].transform.localPosition.y + 5;
        
        SetMonsterIcon( data.LeaderMonster, m_activeIcon[ wrapIdx ], m_activeIconTexture[ wrapIdx ], posY, data.LeaderSkin );

        // Example: a name y of 85 plus the raised sub wrap's 64 plus 12 gives 161; with no button
        // the sub wrap is at 0 and the row is 97.
        MsgBoxHeight = (int)m_activeUserName[wrapIdx].transform.localPosition.y + (int)m_activeSubWrap[wrapIdx].localPosition.y + 12;
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: missing logData, guild quest recruiting
    /// disabled, or a lobby or join popup already open. ACTIVITY entries also need either no button
    /// type, or a valid guild raid event while not already on the raid screen. Finally the current
    /// screen decides; QUEST entries skip the button-type switch.
    /// </summary>
    private bool CanUseQuestButton ( bool isPressing )
	{
        ChatLogData logData = UIUtil.GetData<ChatLogData>( m_data, "logData" );
        if( logData == null ) { return false; }

        if ( !masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.QUEST_RECRUIT) ) {
            return false;
        }
        UIBase lobbyScreen = UIManager.GetWindowLike("PopupMultiPlayerLobby");
        if (lobbyScreen != null)
        {
            return false;
        }
        UIBase joinScreen = UIManager.GetWindowLike("PopupMultiplayerJoin");
        if(joinScreen != null)
        {
            return false;
        }

		UIBase screen = UIManager.CurrentScreen();
        if (m_logType == ChatLogData.LogType.ACTIVITY)
        {
            switch (logData.Btn)
	        {
		        case ChatLogData.BtnType.NONE:
                    break;

                case ChatLogData.BtnType.GUILD_RAID:
                    if (masterDataManager.Instance.worldQuestData.GuildEvents == null) { return false; }
                    if (!masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID)) { return false; }
                    GuildEventInfo info = masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID];
                    if (!info.IsValid) { return false; }

                    if (screen != null && screen.GetType() == typeof(ScreenGuildRaid))
                    {
                        return false;
                    }
                    break;

                // Any button type other than NONE and GUILD_RAID is rejected.
                default:
                    return false;
	        }
        }

		// With no current screen, or one not listed below, the result is false.
		if( screen != null ) {
			if( screen.GetType() == typeof(ScreenWorldMap) ) {
				// 移動中は押せない
				if (isPressing && WorldMapDataManager.Instance.IsWorldMapLoaded()) {
					WorldMap map = WorldMapManager.GetNowWorldMap();
					if( map != null && map.CurrentMapState != WorldMap.MapState.FREE ) {
						return false;
					}
				}
				
				return true;
			} else if( screen.GetType() == typeof(ScreenTowerMap) ) {
				// 移動中は押せない
				if (isPressing && TowerMapDataManager.Instance.IsWorldMapLoaded()) {
					WorldMap map = WorldMapManager.GetNowWorldMap();
					if( map != null && map.CurrentMapState != WorldMap.MapState.FREE ) {
						return false;
					}
				}
				
				return true;
            } else if (screen.GetType() == typeof(ScreenAstralMap)) {
                // 移動中は押せない
                if (isPressing && AstralMapDataManager.Instance.IsWorldMapLoaded()) {
                    WorldMap map = WorldMapManager.GetNowWorldMap();
                    if( map != null && map.CurrentMapState != WorldMap.MapState.FREE ) {
						return false;
                    }
                }
                return true;
			} else if (screen.GetType() == typeof(ScreenDivinePalace)) {
                // While pressing, the palace must be in its FREE state; for display checks it
                // passes unconditionally.
                if (isPressing) {
                    ScreenDivinePalace s = (ScreenDivinePalace)screen;
                    if (s.GetState() != ScreenDivinePalace.State.FREE) { 
                        return false;
                    }
                }
                return true;
            } else if( screen.GetType() == typeof(ScreenEncounter) ||
				screen.GetType() == typeof(ScreenGuildRaid) ||
				screen.GetType() == typeof(ScreenUnderground) ||
				screen.GetType() == typeof(ScreenRebirthTop) ||
				screen.GetType() == typeof(ScreenMonsterAlbumList) ||
				screen.GetType() == typeof(ScreenMonsterManage) ) {
				return true;
			}
		} 
        return false;
    }

    /// <summary>
    /// An entry counts as the local user's when its user id equals the logged-in user's id.
    /// </summary>
    private bool IsSelf(ChatLogData logData)
    {
        return logData.UserId == masterDataManager.Instance.userDataInfo.UserId;
    }

    private void SetUserName ( UILabel label, ChatLogData data )
    {
        UIUtil.SetText(label, data.Name); 
    }

    private void SetTime ( UILabel label, ChatLogData data )
    {
        // Only the 24-hour hour and minute are shown, e.g. 14:05, with no date part.
        UIUtil.SetText(label, data.Time.ToString("HH:mm"));
    }

    /// <summary>
    /// A posY of 0 means "keep the current position", so an icon cannot be moved to exactly y 0
    /// through this method. A monster id of 0 clears and disables the texture instead of loading
    /// one.
    /// </summary>
    private void SetMonsterIcon(int monsterId, GameObject iconObj, UITexture iconTex, float posY = 0, int skinId = 0)
    {
        if(posY != 0)
        {
            Vector3 pos = iconObj.transform.localPosition;
            pos.y = posY;
            iconObj.transform.localPosition = pos;
        }

        if (monsterId != 0)
        {
            MonsterManager.SetMonsterIconTexture(monsterId, iconTex, skinId );
        }
        else if (iconTex != null)
        {
            iconTex.enabled = false;
            iconTex.mainTexture = null;
            iconTex.subTexture = null;
        }
    }

    // ボタンが押下された時
    public void OntapBtn()
    {
        // Checks again with isPressing true, so a button shown earlier is ignored if the map is
        // now moving or the screen has changed.
        if (!CanUseQuestButton(true))
        {
            return;
        }

        if(m_logType == ChatLogData.LogType.QUEST)
        {
            // QUEST opens the multiplayer join popup with "DftBroOnly" set to true; its result
            // callback does nothing.
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("DftBroOnly", true);
            UIManager.ShowModal("PopupMultiplayerJoin", args, delegate(Dictionary<string, object> result){ return; });
        }
        else if (m_logType == ChatLogData.LogType.ACTIVITY)
        {
            ChatLogData data = UIUtil.GetData<ChatLogData>(m_data, "logData" );
            if( data == null ) { return; }
            // The guild raid event is checked again before the screen changes; any other button
            // type does nothing here.
            if (data.Btn == ChatLogData.BtnType.GUILD_RAID)
            {
                if (masterDataManager.Instance.worldQuestData.GuildEvents == null) { return; }
                if (!masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID)) { return; }
                GuildEventInfo info = masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID];
                if (!info.IsValid) { return; }
                UIManager.ChangeScreen("ScreenGuildRaid");
            }
        }
    }

    /// <summary>
    /// Replaces whatever callback Initialize took from the data.
    /// </summary>
    public void SetIconTapAction( Action<int> action ) { m_tapIconAction = action; }

    // リーダーモンスターが押下された時
    public void OnTapIcon()
    {
        // The tap goes through whenever CanUseQuestButton passes. Otherwise it is still allowed on
        // the gacha top and solo tower screens, and on arena or championship screens while no PvP
        // battle-ready popup is open; on any other screen, or with no screen, it is dropped.
        bool IsTouch = true;

        if (!CanUseQuestButton(true))
        {
            UIBase screen = UIManager.CurrentScreen();
            if (screen != null)
            {
                // This branch is left empty on purpose so IsTouch stays true for these two
                // screens.
                if (screen.GetType() == typeof(ScreenGachaTop) ||
                    screen.GetType() == typeof(ScreenSoloTower))
                {
                    
                }
                else if (screen.GetType() == typeof(ScreenArena) || screen.GetType() == typeof(ScreenChampionship))
                {
                    UIBase pvpBattleReady = UIManager.GetWindowLike("PopupPvPBattleReady");
                    if (pvpBattleReady != null)
                    {
                        IsTouch = false;
                    }
                }
                else
                {
                    IsTouch = false;
                }
                DebugEx.LogLime(screen.GetType().ToString());
            }
            else
            {
                IsTouch = false;
            }
            if(!IsTouch)
            {
                return;
            }
        }

        // Sends the sender id stored by the last Setup.
        m_tapIconAction(m_userId);
    }
}
