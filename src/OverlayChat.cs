/*
 * Runs an overlay chat window with world, guild and multiplayer tabs on top of whatever screen is
 * current. Initialize lays out the panels in the closed state, and TapChatBtn opens or closes the
 * list and picks a tab. Update runs about twice a second and moves messages from the ChatManager
 * queues into three per-tab lists of parameter dictionaries. The dynamic wrap list draws those
 * lists through CreateListPart and UpdateSeriesListPart. ChatType is the tab on screen and
 * ButtonHis the last tab picked, which Clear and UpdateMultiLog fall back to. Update also lifts
 * the list above the Android keyboard, keeps the panel depths on top and closes the chat when the
 * top modal changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OverlayChat : UIWindow
{
	/// <summary>
	/// Space kept below the scroll panel. SetWindowSizes subtracts it from the panel height and
	/// adds it back when placing the panel's parent.
	/// </summary>
	private const float PANEL_Y_OFFSET = 50;
	/// <summary>
	/// Y shift of the bottom chat box in FULL_SCREEN_NO_TAB mode. It is also subtracted from the
	/// third m_chatPos entry, so the list sits lower when the tab row is hidden.
	/// </summary>
	private const int BOTTOM_Y_OFFSET = 72;
    /// <summary>
    /// Frame heights that SetDisplayMode assigns to m_chatFrame. The multi value is used only for
    /// FULL_SCREEN_NO_TAB, and the normal value for the other two modes.
    /// </summary>
    private const int CHAT_FRAME_MULTI = 224;
    private const int CHAT_FRAME_NORMAL = 406;
    /// <summary>
    /// Added to the frame alignment in HALF_SCREEN mode only, so the half-height frame reaches
    /// slightly past the screen middle.
    /// </summary>
    private const int SIZE_MID_TO_PARTY = 14;
    private const int CHAT_BORDER_SIZE = 5;
    /// <summary>
    /// The integer values index m_frameColors in SetFrameColor, so the order WORLD, GUILD, MULTI
    /// must match the order of the colour array.
    /// </summary>
    public enum CHAT
    {
        WORLD = 0,
        GUILD,
        MULTI,
    }
    /// <summary>
    /// Chosen by TapChatBtn from the multi-room and battle state. The mode decides the frame
    /// height, whether the top box shows, and which m_chatPos entry the open list uses.
    /// </summary>
    private enum DisplayType
    {
        FULL_SCREEN = 0,
        HALF_SCREEN,
        FULL_SCREEN_NO_TAB
    }
    /// <summary>
    /// Driven by Update: CLOSED becomes OPEN when a keyboard with positive height appears, OPEN
    /// becomes CLOSING when the keyboard object is gone, and CLOSING becomes CLOSED once the
    /// measured height drops to zero.
    /// </summary>
    private enum KeyboardState
    {
        KEYBOARD_CLOSED = 0,
        KEYBOARD_OPEN,
        KEYBOARD_CLOSING
    }
    /// <summary>
    /// These indices select the child object in each three-element button array (m_Switch,
    /// m_worldChatBtn, m_guildChatBtn, and the first two of m_multiChatBtn). TapChatBtn also takes
    /// them as its argument, where only BUTTON_ON opens the chat.
    /// </summary>
    public const int BUTTON_OFF = 0;
    public const int BUTTON_ON = 1;
    public const int BUTTON_CLOSE = 2;

    /// <summary>
    /// Indexed by the BUTTON_ constants. The ON object is the tab that opens the chat, CLOSE is
    /// shown while it is open, and OFF is always switched off in the shown code.
    /// </summary>
    [SerializeField]
    [Header("For ChatUI")]
    private GameObject[] m_Switch;
    [SerializeField]
    private GameObject m_chatListWrap;
    /// <summary>
    /// Unread badges for guild messages. Index 0 shows while the chat is hidden, and index 1 shows
    /// while it is open on a non-guild tab; see UpdateReadFlg.
    /// </summary>
    [SerializeField]
	private GameObject[] m_newObj;
	[SerializeField]
	private GameObject m_message;
    [SerializeField]
    private GameObject m_chatBoxTop;
    [SerializeField]
    private GameObject m_chatBoxBottom;
    [SerializeField]
    private UISprite m_chatFrame;
    [SerializeField]
	private Transform m_emoticonPosition;
	[SerializeField]
	private UIPanel m_scrollPanel;
    [SerializeField]
    private UIPanel m_bgPanel;
    [SerializeField]
    private UIPanel m_dropDownPanel;
    /// <summary>
    /// Recycling list whose rows are created by CreateListPart and filled by UpdateSeriesListPart.
    /// UpdateDataSize is given the count of whichever per-tab list matches ChatType.
    /// </summary>
    [SerializeField]
    private UIDynamicWrap m_wrapContent;
    [SerializeField]
    private UIWidget m_mainWidget;
    [SerializeField]
    private UIWidget m_wrapWidget;
    [SerializeField]
    private UISprite m_scrollBg;
    [SerializeField]
    private UISprite m_scrollBgInner;
    [SerializeField]
    private UISprite m_chatListBg;
    [SerializeField]
    private UISprite m_chatListBgFrame;
	[SerializeField]
	private UIPopupList m_popupList;
	[SerializeField]
	private GameObject m_sendButton;
	[SerializeField]
	private GameObject m_sendEmButton;

	/// <summary>
	/// The tab whose list is drawn and whose channel receives sent messages. Many methods set it,
	/// including SetFooterUI, which forces GUILD when world chat is off.
	/// </summary>
	[SerializeField]
	private CHAT ChatType = CHAT.WORLD;

    /// <summary>
    /// Three Y positions for m_wrapWidget, filled in Initialize. Index 0 is closed, 1 is open and 2
    /// is open without the tab row. For example, with NGUIHeight 1136 and a wrap height of 400 they
    /// are -568, -168 and -240.
    /// </summary>
    private int[]       m_chatPos;
    [SerializeField]
    private DisplayType m_displayType;
    [SerializeField]
    private KeyboardState m_keyboardState = KeyboardState.KEYBOARD_CLOSED;

    [SerializeField]
    [Header("For WorldBtnObj")]
    private GameObject m_buttonWrapWorld;
	[SerializeField]
	private GameObject[] m_worldChatBtn;
	[SerializeField]
    private GameObject[] m_WorldBtnBg;
    [SerializeField]
	[Header("For GuildBtnObj")]
    private GameObject m_buttonWrapGuild;
	[SerializeField]
	private GameObject[] m_guildChatBtn;
    [SerializeField]
    [Header("For MultiBtnObj")]
    private GameObject m_buttonWrapMulti;
    [SerializeField]
    private GameObject[] m_multiChatBtn;
    [SerializeField]
    private GameObject m_multiBtnBg;
    /// <summary>
    /// The last tab chosen by tapping or by SetButtonDefault. Clear copies it back into ChatType,
    /// and TapChatBtn uses it to reopen on the guild tab when guild chat is active.
    /// </summary>
    private CHAT ButtonHis { get; set; }

    /// <summary>
    /// Per-tab rows, newest first at index 0. Each row holds "logData", and multi rows also hold
    /// "userIndex". Each list is trimmed against LogRotationLimit when a queued message is added.
    /// </summary>
    private List<Dictionary<string, object>> m_guildParamList = new List<Dictionary<string, object>>();
    private List<Dictionary<string, object>> m_worldParamList = new List<Dictionary<string, object>>();
    private List<Dictionary<string, object>> m_multiParamList = new List<Dictionary<string, object>>();

    /// <summary>
    /// Open and hidden are read from whether m_chatListWrap is active itself, so toggling that
    /// object in TapChatBtn is what flips both properties.
    /// </summary>
    public bool IsChatOpen { get{ return m_chatListWrap.activeSelf; } }
    private bool IsChatHide { get { return !m_chatListWrap.activeSelf; } }
    /// <summary>
    /// Reads and writes the input text through InputObject. It returns null and ignores writes when
    /// the message object or its UIInput is absent.
    /// </summary>
    private string Message
    {
        get
        {
            if (null == InputObject)
            {
                return null;
            }
            return InputObject.value;
        }
        set
        {
            if (null == InputObject)
            {
                return;
            }
            InputObject.value = value;
        }
    }
    /// <summary>
    /// Looks the component up on every access instead of caching it. The result is null whenever
    /// m_message is unset.
    /// </summary>
    private UIInput InputObject
    {
        get
        {
            UIInput component = null;
            if (null != m_message)
            {
                component = m_message.transform.GetComponent<UIInput>();
            }
            return component;
        }
    }
    private string CurrentScreen { get; set; }
    [SerializeField]
    private bool m_startLog = false;
    /// <summary>
    /// One frame tint per CHAT value, applied to m_chatListBgFrame by SetFrameColor.
    /// </summary>
    [SerializeField]
    private Color32[] m_frameColors = { new Color32(0xEC, 0xEC, 0xEC, 0xFF), new Color32(0x14, 0x78, 0x96, 0xFF), new Color32(0xB4, 0x5F, 0x1E, 0xFF) };
	/// <summary>
	/// Last depth this overlay gave its own panel. Update compares it each tick to find when
	/// something else has changed the depth, and -1 makes the first tick always run the
	/// re-layering.
	/// </summary>
	private int m_previousOverlayDepth = -1;
    /// <summary>
    /// Newest world message id per room id. OnChannelChange restores ChatManager.HttpLastLogId from
    /// it, or 0 when the room has no entry. UpdateWorldLog only raises an entry that already
    /// exists.
    /// </summary>
    private Dictionary<int, long> m_worldMsgIdList = new Dictionary<int, long>();
    /// <summary>
    /// True only when multiplayer chat is enabled and a room id is set. Most tab and layout choices
    /// branch on it.
    /// </summary>
    private bool IsMultiRoom { get { return Singleton<ChatManager>.Instance.IsMultiSystemOn && !string.IsNullOrEmpty( Singleton<ChatManager>.Instance.MultiRoomId ); } }

    /// <summary>
    /// Set by other code and cleared on Initialize and OnFinal. The battle callback receives each
    /// multi message as UpdateMultiLog adds it, and the other two fire at the end of TapChatBtn.
    /// </summary>
    private System.Action<ChatLogData> m_battleMessageCallback = null;
    private System.Action m_onOpenCallback = null;
    private System.Action m_onCloseCallback = null;
    /// <summary>
    /// Set once the world-room popup has been filled, so Update fills it only once per instance.
    /// </summary>
    private bool m_listInit = false;

    /// <summary>
    /// Multi room id seen when the chat was last set up or opened. A different id clears
    /// m_multiParamList so an old room's messages are not shown.
    /// </summary>
    private string m_previousMultiRoom;
    /// <summary>
    /// Emotion picker window while it is open. OnTapEmoticon uses it to toggle, TapChatBtn hides
    /// it, and the picker callback sets it back to null.
    /// </summary>
    private UIBase m_emoticonWin;

    /// <summary>
    /// Top modal recorded when the chat opens. If Update sees a different top modal, it closes the
    /// chat.
    /// </summary>
    private UIBase m_currentTopModal = null;
    /// <summary>
    /// Profile modal opened from a row icon. TapChatBtn(BUTTON_ON) clears it, and the modal's close
    /// callback reopens the chat only if it is still set.
    /// </summary>
    private UIBase m_profileWindow = null;
    /// <summary>
    /// Footer of the "WindowIndicator" window, or null when that window is missing.
    /// </summary>
    private Footer FooterObj { get { var window = (WindowIndicator)UIManager.GetWindow("WindowIndicator"); return window != null ? window.footer : null; } }

    /// <summary>
    /// Exact type match on the current screen, so subclasses of ScreenWorldMap or ScreenTowerMap do
    /// not count.
    /// </summary>
    private bool IsWorldMap
    {
        get
        {
            UIBase uiBase = UIManager.CurrentScreen();
            if( uiBase != null)
            {
                if (uiBase.GetType() == typeof(ScreenWorldMap))
                {
                    return true;
                }
                if (uiBase.GetType() == typeof(ScreenTowerMap))
                {
                    return true;
                }
            }
            return false;
        }
    }

    private bool IsBattle
    {
        get
        {
            UIBase uiBase = UIManager.CurrentScreen();
            if (null == uiBase)
            {
                return false;
            }
            return typeof(ScreenBattle) == uiBase.GetType();
        }
    }

	/// <summary>
	/// Initialize has to run in this order. SetWindowSizes reads m_chatListWrap's local Y, so the
	/// wrap is positioned and resized to the full NGUI screen first. Clear restores ChatType from
	/// ButtonHis before SetUI uses it, and SetupChatList wires the list callbacks before SetUI
	/// sizes the list.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string,object>> cb )
	{
        base.Initialize(data, cb);

        // On the world or tower map, the footer is told to set up its chat UI before the overlay
        // builds its own.
        if( IsWorldMap && FooterObj != null )
        {
            FooterObj.SetChatUI();
        }

		m_keyboardState = KeyboardState.KEYBOARD_CLOSED;

		m_battleMessageCallback = null;
		m_onOpenCallback = null;
		m_onCloseCallback = null;

        SetPanelLayers( UIManager.LayerChatUI );
        // The closed position puts the wrap widget at the bottom edge of the screen, and each open
        // position adds the widget height on top of that.
        m_chatPos = new int[]
        {
            -UIUtil.NGUIHeight / 2,
            -UIUtil.NGUIHeight / 2 + m_wrapWidget.height,
            -UIUtil.NGUIHeight / 2 + (m_wrapWidget.height - BOTTOM_Y_OFFSET)
        };

        // Anchors the list wrap at the top edge. SetWindowSizes then uses the negated Y to place
        // the backgrounds back at the centre.
        m_chatListWrap.transform.localPosition = new Vector3(0.0f, UIUtil.NGUIHeight / 2, 0.0f);
        var widget = m_chatListWrap.GetComponent<UIWidget>();
        widget.width = UIUtil.NGUIWidth;
        widget.height = UIUtil.NGUIHeight;
        SetWindowSizes();
        Clear();

        SetupChatList();
        SetUI();
        
	}
	/// <summary>
	/// Resets tab buttons and badges to a neutral state: every badge and world/guild button is
	/// hidden, and the world background flips to its second object. SetUI later shows the right
	/// buttons.
	/// </summary>
	private void Clear()
	{
		ChatType = ButtonHis;

		for (int i = 0; i < m_newObj.Length; i++)
		{
			UIUtil.SetActive(m_newObj[i], false);
		}
		for (int i = 0; i < m_worldChatBtn.Length; i++)
		{
			UIUtil.SetActive(m_worldChatBtn[i], false);
		}
		if (m_WorldBtnBg.Length > 0)
		{
			UIUtil.SetActive(m_WorldBtnBg[0], false);
		}
		if (m_WorldBtnBg.Length > 1)
		{
			UIUtil.SetActive(m_WorldBtnBg[1], true);
		}
		for (int i = 0; i < m_guildChatBtn.Length; i++)
		{
			UIUtil.SetActive(m_guildChatBtn[i], false);
		}
	}

    public void SetBattleCallback(System.Action<ChatLogData> cb)
    {
        m_battleMessageCallback = cb;
    }
    public void SetOnOpenCallback(System.Action cb)
    {
        m_onOpenCallback = cb;
    }
    public void SetOnCloseCallback(System.Action cb)
    {
        m_onCloseCallback = cb;
    }
    /// <summary>
    /// The background, scroll and dropdown panels move together. OnFinal calls this again with
    /// LayerChatUI, which puts back a layer that other code may have changed.
    /// </summary>
    public void SetPanelLayers(int layerId)
    {
        m_bgPanel.gameObject.layer = layerId;
        m_scrollPanel.gameObject.layer = layerId;
        m_dropDownPanel.gameObject.layer = layerId;
    }

    /// <summary>
    /// Sizes the scroll area from the frame height. With NGUIHeight 1136, a frame height of 406 and
    /// scale 1, full screen gives frameAlignY 730, a scroll height of 675 and a panel parent Y of
    /// -180.5. Half screen gives 568 - 406 + 14 = 176 and a scroll height of 121.
    /// </summary>
    private void SetWindowSizes()
    {
        float frameAlignY = UIUtil.NGUIHeight - m_chatFrame.height * m_chatFrame.transform.localScale.x;
        float scrollPanelHeight = frameAlignY - PANEL_Y_OFFSET - CHAT_BORDER_SIZE;
        switch (m_displayType)
        {
            case DisplayType.HALF_SCREEN:
                frameAlignY = UIUtil.NGUIHeight / 2 - m_chatFrame.height * m_chatFrame.transform.localScale.x + SIZE_MID_TO_PARTY;
                scrollPanelHeight = frameAlignY - PANEL_Y_OFFSET - CHAT_BORDER_SIZE;
                break;
        }

        m_scrollPanel.SetRect(0.0f, 0.0f, UIUtil.NGUIWidth, scrollPanelHeight);
        // Centres the panel's parent so the scroll area's bottom edge sits PANEL_Y_OFFSET above
        // the bottom of the screen.
        m_scrollPanel.transform.parent.localPosition = new Vector3(0.0f, scrollPanelHeight / 2f - UIUtil.NGUIHeight / 2 + PANEL_Y_OFFSET, 0.0f);
        // The collider is resized to match so that drags over the whole visible area scroll the
        // list.
        BoxCollider boxCollider = m_scrollPanel.transform.parent.GetComponent<BoxCollider>();
        boxCollider.size = new Vector3(UIUtil.NGUIWidth, scrollPanelHeight, 0f);
        boxCollider.center = Vector3.zero;

        // The wrap sits at the top edge, so negating its local Y brings the background back to the
        // screen centre. The small constants adjust the edges by a few pixels.
        m_chatListBg.transform.localPosition = new Vector3(0, -m_chatListWrap.transform.localPosition.y - 7, 0);
        m_chatListBg.SetDimensions(UIUtil.NGUIWidth, (int)frameAlignY + 8);
        m_chatListBgFrame.transform.localPosition = new Vector3(0, -m_chatListWrap.transform.localPosition.y - 6 + 5, 0);
        // The frame is scaled, so its dimensions are divided by that scale to cover the same
        // on-screen area as m_chatListBg.
        float scale = 1.0f / m_chatListBgFrame.transform.localScale.x;
        m_chatListBgFrame.SetDimensions((int)(m_chatListBg.width * scale), (int)(((frameAlignY + 8) - 5) * scale));
        m_wrapContent.transform.localPosition = new Vector3(0.0f, -scrollPanelHeight / 2f + 5, 0.0f);
        m_scrollBg.transform.localPosition = new Vector3(Mathf.Round(UIUtil.NGUIWidth / 2f + 0.5f), 0, 0);
        m_scrollBg.height = (int)scrollPanelHeight;
        // The inner scroll background is 38 units shorter than the outer one.
        m_scrollBgInner.height = (int)scrollPanelHeight - (14 + 24);
    }

	public void ClearGuildLog()
	{
		if (null != m_guildParamList)
		{
			m_guildParamList.Clear();
		}
	}

    /// <summary>
    /// Undoes what opening and initializing set up: callbacks are dropped, the emoticon window is
    /// hidden, pooled list rows are destroyed, and world polling goes back to the background
    /// interval after base cleanup.
    /// </summary>
    public override void OnFinal()
    {
        SetPanelLayers( UIManager.LayerChatUI );
        m_onOpenCallback = null;
        m_onCloseCallback = null;

        if (null != m_emoticonWin && null != m_emoticonWin.gameObject)
        {
            m_emoticonWin.HideImmediately();
        }
        ClearChatList();

        m_battleMessageCallback = null;
        base.OnFinal();
        Singleton<ChatManager>.Instance.SetWorldPollingSec(Singleton<ChatManager>.Instance.Settings.WorldBgPollingSec);
    }

    /// <summary>
    /// Both callbacks must be assigned before InitialSetup, which creates the pooled rows through
    /// CreateChild.
    /// </summary>
    private void SetupChatList()
    {
        m_wrapContent.onInitializeItem = UpdateSeriesListPart;
        m_wrapContent.CreateChild = CreateListPart;
        m_wrapContent.InitialSetup();
    }

    private void ClearChatList()
    {
        // Destroy takes effect at the end of the frame, so ClearChildren is called as well to
        // clear the wrap's own bookkeeping straight away.
        foreach (Transform child in m_wrapContent.transform)
        {
            Destroy(child.gameObject);
        }
        m_wrapContent.ClearChildren();
    }

	/// <summary>
	/// Puts the overlay into its closed state. Only the open tab is shown, and not during battle.
	/// When in a multi room, the tab is forced to MULTI, and the multi log is cleared if the room
	/// id changed since last time.
	/// </summary>
	private void SetUI()
	{
		UIUtil.SetActive(m_Switch[BUTTON_OFF], false);
        UIUtil.SetActive(m_Switch[BUTTON_ON], !IsBattle);
		UIUtil.SetActive(m_Switch[BUTTON_CLOSE], false);
		UIUtil.SetActive(m_chatListWrap, false);
        SetFooterUI();
        // The footer is set once now and again by the coroutine after TCP is ready, since
        // ChatStatus may change once the connection exists.
        StartCoroutine(SetFooterSub());

        if (IsMultiRoom)
        {
            if (m_previousMultiRoom != Singleton<ChatManager>.Instance.MultiRoomId)
            {
                m_multiParamList.Clear();
            }
            ChatType = CHAT.MULTI;
            m_previousMultiRoom = Singleton<ChatManager>.Instance.MultiRoomId;
        }

        SetActiveButtons(ChatType);

		ButtonHis = ChatType;
        SetMsgLimit(ChatType);
        SetFrameColor(ChatType);
        m_emoticonWin = null;

        // Uses the closed position, because m_chatPos index 0 is the same number as
        // DisplayType.FULL_SCREEN.
        Util.SetLocalY(m_wrapWidget.transform, m_chatPos[(int)DisplayType.FULL_SCREEN]);
        m_keyboardState = KeyboardState.KEYBOARD_CLOSED;
        if (ChatType == CHAT.GUILD)
        {
            m_wrapContent.UpdateDataSize(m_guildParamList.Count, true);
        }
        else if (ChatType == CHAT.WORLD)
        {
            m_wrapContent.UpdateDataSize(m_worldParamList.Count, true);
        }
        else if (ChatType == CHAT.MULTI)
        {
            m_wrapContent.UpdateDataSize(m_multiParamList.Count, true);
        }

	}

    /// <summary>
    /// Polls once per frame, at end of frame, until ChatManager reports TCP initialized, then
    /// applies the footer state once. It never ends if TCP never initializes before the object is
    /// disabled.
    /// </summary>
    private IEnumerator SetFooterSub()
    {
        while (!Singleton<ChatManager>.Instance.TcpInitialized)
        {
            yield return new WaitForEndOfFrame();
        }
        SetFooterUI();
    }

    /// <summary>
    /// Maps ChatStatus to which switch buttons, tab wraps and dropdown are visible. In every status
    /// the open tab is hidden during battle or while the chat is open.
    /// </summary>
    public void SetFooterUI()
    {
        switch (Singleton<ChatManager>.Instance.ChatStatus)
        {
            case ChatManager.CHAT_STATUS.GAME_OFF:
                // Checking IsMultiSystemOn again is redundant with IsMultiRoom, which already
                // requires it.
                if (Singleton<ChatManager>.Instance.IsMultiSystemOn && IsMultiRoom)
                {
                    // マルチ中はFooter出さない
                    UIUtil.SetActive(m_Switch[BUTTON_OFF], false);
                    UIUtil.SetActive(m_Switch[BUTTON_ON], !IsChatOpen && !IsBattle);
                    UIUtil.SetActive(m_Switch[BUTTON_CLOSE], IsChatOpen);
                }
                else
                {
                    // Outside a multi room with game chat off, the footer's chat box replaces the
                    // overlay's open button, which is hidden here.
                    Footer footer = FooterObj;
                    if (footer != null)
                    {
                        footer.SetActiveChatBox( IsWorldMap );
                    }
                    UIUtil.SetActive(m_Switch[BUTTON_ON], false);
                    UIUtil.SetActive(m_Switch[BUTTON_CLOSE], IsChatOpen);
                }
                break;
            case ChatManager.CHAT_STATUS.GAME_WORLD_OFF:
                // With world chat off, the only tab left is guild, so the type is forced and the
                // room dropdown is hidden.
                ChatType = CHAT.GUILD;
                if (null != m_dropDownPanel)
                {
                    UIUtil.SetActive(m_dropDownPanel.gameObject, false);
                }
                UIUtil.SetActive(m_Switch[BUTTON_OFF], false);
                UIUtil.SetActive(m_Switch[BUTTON_ON], !IsChatOpen && !IsBattle);
                UIUtil.SetActive(m_Switch[BUTTON_CLOSE], IsChatOpen);
                SetActiveButtons(ChatType);
                break;
            case ChatManager.CHAT_STATUS.GAME_GUILD_OFF:
                // With guild chat off, the world button is set to its selected look and the guild
                // tab wrap is hidden.
                ActiveWorldBtn(true);
                UIUtil.SetActive(m_Switch[BUTTON_ON], !IsChatOpen && !IsBattle);
                UIUtil.SetActive(m_buttonWrapGuild, false);
                break;
            case ChatManager.CHAT_STATUS.ON:
                UIUtil.SetActive(m_Switch[BUTTON_ON], !IsChatOpen && !IsBattle);
                UIUtil.SetActive(m_buttonWrapGuild, true);
                if (null != m_dropDownPanel)
                {
                    UIUtil.SetActive(m_dropDownPanel.gameObject, true);
                }
                break;
            case ChatManager.CHAT_STATUS.SYSTEM_OFF:
            default:
                if (m_newObj != null)
                {
                    for (int i = 0; i < m_newObj.Length; i++)
                    {
                        UIUtil.SetActive(m_newObj[i], false);
                    }
                }
                UIUtil.SetActive(m_Switch[BUTTON_OFF], false);
                UIUtil.SetActive(m_Switch[BUTTON_ON], false);
                UIUtil.SetActive(m_Switch[BUTTON_CLOSE], IsChatOpen);
                break;
        }
    }

    /// <summary>
    /// Limits typing to the length set for the given tab. OnChange enforces the same limit on
    /// pasted or set text.
    /// </summary>
    private void SetMsgLimit(CHAT type)
    {
        if( InputObject != null )
        {
            InputObject.characterLimit = GetMessageLength(type);
        }
    }

    private void SetFrameColor(CHAT type)
    {
        if (null != m_chatListBgFrame)
        {
            m_chatListBgFrame.color = m_frameColors[(int)type];
        }
    }

    /// <summary>
    /// Opening is refused during a screen transition or while a web view is shown. On the world,
    /// tower and astral maps it is also refused while the map is busy (state not FREE) and no modal
    /// is open. Divine palace, arena and championship screens must have finished their opening.
    /// Update also polls this to dim the open tab.
    /// </summary>
    private bool CanOpen()
    {
        if( UIManager.IsInTransition() )
        {
            return false;
        }
        if (UIManager.GetActiveWebViewWindow() != null)
        {
            return false;
        }
        UIBase uiBase = UIManager.CurrentScreen();
        if (uiBase != null && uiBase.GetType() == typeof(ScreenWorldMap))
        {
            if (WorldMapDataManager.Instance.IsWorldMapLoaded())
            {
                WorldMap worldMap = WorldMapManager.GetNowWorldMap();
                // A modal being open overrides a busy map, so the chat can still open above a
                // modal even while the map state is not FREE.
                if (worldMap != null && worldMap.CurrentMapState != WorldMap.MapState.FREE)
                {
                    if (UIManager.GetModalCount() <= 0)
                    {
                        return false;
                    }
                }
            }
        }
        if (uiBase != null && uiBase.GetType() == typeof(ScreenTowerMap))
        {
            if (TowerMapDataManager.Instance.IsWorldMapLoaded())
            {
                WorldMap worldMap = WorldMapManager.GetNowWorldMap();
                if (worldMap != null && worldMap.CurrentMapState != WorldMap.MapState.FREE)
                {
                    if (UIManager.GetModalCount() <= 0)
                    {
                        return false;
                    }
                }
            }
        }
        if (uiBase != null && uiBase.GetType() == typeof(ScreenAstralMap))
        {
            if (AstralMapDataManager.Instance.IsWorldMapLoaded())
            {
                WorldMap worldMap = WorldMapManager.GetNowWorldMap();
                if (worldMap != null && worldMap.CurrentMapState != WorldMap.MapState.FREE)
                {
                    if (UIManager.GetModalCount() <= 0)
                    {
                        return false;
                    }
                }
            }
        }
        if (uiBase != null && uiBase.GetType() == typeof(ScreenDivinePalace))
        {
            ScreenDivinePalace window = (ScreenDivinePalace)uiBase;
            if (window.GetState() != ScreenDivinePalace.State.FREE)
            {
                return false;
            }
        }
        if (uiBase != null && uiBase.GetType() == typeof(ScreenArena))
        {
            ScreenArena window = (ScreenArena)uiBase;
            if (window.Status != ScreenArena.OpeningStatus.Finish)
            {
                return false;
            }
        }
        if (uiBase != null && uiBase.GetType() == typeof(ScreenChampionship))
        {
            ScreenChampionship window = (ScreenChampionship)uiBase;
            if (window.Status != ScreenChampionship.OpeningStatus.Finish)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Switches to foreground world polling, which OnFinal sets back to background polling. The
    /// input placeholder is filled with the length limit of the tab about to be shown.
    /// </summary>
    private void OnOverlayOpen()
    {
        if (IsMultiRoom)
        {
            ChatType = CHAT.MULTI;
        }

        Singleton<ChatManager>.Instance.SetWorldPollingSec(Singleton<ChatManager>.Instance.Settings.WorldPollingSec);
        string defaultText = UIUtil.Format(UIManager.LocalizeKey("MESSAGE_BOX_SCRIPT"), GetMessageLength(ChatType));
        UIInput inputBox = m_message.transform.GetComponent<UIInput>();
        if (null != inputBox)
        {
            inputBox.defaultText = defaultText;
        }
    }

	/// <summary>
	/// Handles both opening and closing: only BUTTON_ON opens, and OFF and CLOSE both close. On
	/// open it picks the display mode and tab, records the top modal and fires the open callback.
	/// On close it moves the list to the closed position and fires the close callback.
	/// </summary>
	public void TapChatBtn(int value)
	{
        DebugEx.Assert(value >= BUTTON_OFF && value <= BUTTON_CLOSE, "undefind");

        bool isOpen = (value == BUTTON_ON);
        // Opening from the tab is a fresh open, so a profile modal that is still pending must not
        // reopen the chat when it closes.
        if (value == BUTTON_ON)
        {
            m_profileWindow = null;
        }

        // A refused open returns before any visibility changes, so the overlay stays exactly as it
        // was.
        if (isOpen && !CanOpen() )
        {
            return;
        }

		UIUtil.SetActive(m_Switch[BUTTON_ON], !isOpen && !IsBattle);
		UIUtil.SetActive(m_Switch[BUTTON_CLOSE], isOpen);
		UIUtil.SetActive(m_chatListWrap, isOpen);
        SetFooterUI();
        
		if( isOpen )
		{
			OnOverlayOpen();
		}

        // In a multi room the multi tab is shown, at half screen outside battle and full screen
        // without tabs in battle. Otherwise the tab follows ChatStatus and ButtonHis.
        if (isOpen)
        {
            if (IsMultiRoom && !IsBattle)
            {
                if (m_previousMultiRoom != Singleton<ChatManager>.Instance.MultiRoomId)
                {
                    m_multiParamList.Clear();
                }
                m_previousMultiRoom = Singleton<ChatManager>.Instance.MultiRoomId;
                SetDisplayMode(DisplayType.HALF_SCREEN);
                OnTapMultiChat();
            }
            else if (IsMultiRoom && IsBattle)
            {
                if (m_previousMultiRoom != Singleton<ChatManager>.Instance.MultiRoomId)
                {
                    m_multiParamList.Clear();
                }
                m_previousMultiRoom = Singleton<ChatManager>.Instance.MultiRoomId;
                SetDisplayMode(DisplayType.FULL_SCREEN_NO_TAB);
                OnTapMultiChat();
            }
            else
            {
                SetDisplayMode(DisplayType.FULL_SCREEN);
                switch (Singleton<ChatManager>.Instance.ChatStatus)
                {
                    case ChatManager.CHAT_STATUS.GAME_WORLD_OFF:
                        // With world chat off and guild inactive, no tab is selected and ChatType
                        // keeps its earlier value.
                        if (Singleton<ChatManager>.Instance.IsGuildChatActive)
                        {
                            OnTapGuildChat();
                        }
                        break;
                    case ChatManager.CHAT_STATUS.GAME_GUILD_OFF:
                        OnTapWorldChat();
                        break;
                    default:
                        if (ButtonHis == CHAT.GUILD && Singleton<ChatManager>.Instance.IsGuildChatActive)
                        {
                            OnTapGuildChat();
                        }
                        else
                        {
                            OnTapWorldChat();
                        }
                        break;
                }
            }
        }

        SetMsgLimit(ChatType);
        SetFrameColor(ChatType);
        SetVisibleButtons();
        // Index 0 when closing, 2 when opening in FULL_SCREEN_NO_TAB, and 1 for the other open
        // modes.
        Util.SetLocalY(m_wrapWidget.transform, m_chatPos[ isOpen ? ( m_displayType == DisplayType.FULL_SCREEN_NO_TAB ? 2 : 1 ) : 0 ] );
        m_keyboardState = KeyboardState.KEYBOARD_CLOSED;
        // This must run after the tab setup above, so that Update compares against the modal that
        // was on top when the chat became visible.
        if (isOpen)
        {
            m_currentTopModal = UIManager.GetTopModal();
        }
        else
        {
            m_currentTopModal = null;
        }

		if( ChatType == CHAT.GUILD )
		{
			m_wrapContent.UpdateDataSize(m_guildParamList.Count, true);	
		}
		else if( ChatType == CHAT.WORLD )
		{
			m_wrapContent.UpdateDataSize(m_worldParamList.Count, true);
		}
        else if (ChatType == CHAT.MULTI)
        {
            m_wrapContent.UpdateDataSize(m_multiParamList.Count, true);
        }

		if (null != m_emoticonWin)
		{
			m_emoticonWin.Hide();
		}
		if( isOpen )
		{
			// リストの描画が行われない現象防止
			m_scrollPanel.gameObject.SetActive(false);
			m_scrollPanel.gameObject.SetActive(true);

			if( null != m_onOpenCallback )
			{
				m_onOpenCallback();
			}
		}
		else
		{
			if( null != m_onCloseCallback )
			{
				m_onCloseCallback();
			}
		}
	}

	/// <summary>
	/// Only the tab matching type gets its selected look, and the other two get their unselected
	/// look. Any value outside the enum changes nothing.
	/// </summary>
	private void SetActiveButtons(CHAT type)
	{
		if (type == CHAT.WORLD)
		{
			ActiveWorldBtn(true);
			ActiveGuildBtn(false);
            ActiveMultiBtn(false);
		}
		else if (type == CHAT.GUILD)
		{
			ActiveWorldBtn(false);
			ActiveGuildBtn(true);
            ActiveMultiBtn(false);
        }
        else if (type == CHAT.MULTI)
        {
            ActiveWorldBtn(false);
            ActiveGuildBtn(false);
            ActiveMultiBtn(true);
        }
    }

    /// <summary>
    /// In a multi room the multi tab replaces the world tab. The guild tab wrap is always turned
    /// back on, even if SetFooterUI hid it for GAME_GUILD_OFF.
    /// </summary>
    private void SetVisibleButtons()
    {
        if( IsMultiRoom )
        {
            UIUtil.SetActive(m_buttonWrapWorld, false);
            UIUtil.SetActive(m_buttonWrapMulti, true);
        }
        else
        {
            UIUtil.SetActive(m_buttonWrapWorld, true);
            UIUtil.SetActive(m_buttonWrapMulti, false);
        }
        UIUtil.SetActive(m_buttonWrapGuild, true);
    }

    /// <summary>
    /// Layout work happens only on a real mode change, so calling this again with the current mode
    /// leaves the sizes as they are.
    /// </summary>
    private void SetDisplayMode(DisplayType type)
    {
        if (type == m_displayType)
        {
            return;
        }

        m_displayType = type;
        switch (m_displayType)
        {
            case DisplayType.HALF_SCREEN:
                {
                    m_chatBoxTop.SetActive(true);
                    m_chatBoxBottom.transform.localPosition = Vector3.zero;
                    m_chatFrame.height = CHAT_FRAME_NORMAL;
                }
                break;
            case DisplayType.FULL_SCREEN_NO_TAB:
                {
                    m_chatBoxTop.SetActive(false);
                    m_chatBoxBottom.transform.localPosition = new Vector3(0.0f, BOTTOM_Y_OFFSET, 0.0f);
                    m_chatFrame.height = CHAT_FRAME_MULTI;
                }
                break;
            default:
                {
                    m_chatBoxTop.SetActive(true);
                    m_chatBoxBottom.transform.localPosition = Vector3.zero;
                    m_chatFrame.height = CHAT_FRAME_NORMAL;
                }
                break;
        }
        SetWindowSizes();
    }

	/// <summary>
	/// Each tab handler sets both ChatType and ButtonHis, so the choice survives a close and
	/// reopen. Each one then refreshes buttons, list size, length limit and frame colour.
	/// </summary>
	public void OnTapWorldChat()
	{
        ChatType = CHAT.WORLD;
        ButtonHis = CHAT.WORLD;
        SetActiveButtons(ChatType);
        m_wrapContent.UpdateDataSize(m_worldParamList.Count, true);
        SetMsgLimit(ChatType);
        SetFrameColor(ChatType);
	}

	public void OnTapGuildChat()
	{
		ChatType = CHAT.GUILD;
		ButtonHis = CHAT.GUILD;
		SetActiveButtons(ChatType);
		m_wrapContent.UpdateDataSize(m_guildParamList.Count, true);	
        // Opening the guild tab counts as reading, so the unread flag behind the guild badges is
        // cleared.
        Singleton<ChatManager>.Instance.SetOffGuilNewMsgFlg();
        SetMsgLimit(ChatType);
        SetFrameColor(ChatType);
    }

    public void OnTapMultiChat()
    {
        ChatType = CHAT.MULTI;
        ButtonHis = CHAT.MULTI;
        SetActiveButtons(ChatType);
        m_wrapContent.UpdateDataSize(m_multiParamList.Count, true);
        SetMsgLimit(ChatType);
        SetFrameColor(ChatType);
    }
    // 部屋変更
	public void OnChannelChange()
	{
		if(null == Singleton<ChatManager>.Instance.WorldRoomList )
		{
			return;
		}
		if( Singleton<ChatManager>.Instance.WorldRoomList.Count == 0 )
		{
			return;
		}
		int select = UIPopupList.current.data != null ? (int)UIPopupList.current.data : Singleton<ChatManager>.Instance.WorldActiveRoomId;
		if ( Singleton<ChatManager>.Instance.WorldActiveRoomId != select )
		{
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3 );
			Singleton<ChatManager>.Instance.WorldActiveRoomId = select;
			m_worldParamList.Clear();
            Singleton<ChatManager>.Instance.GetWorldNewLog();
			OnTapWorldChat();
		}
        // This runs even when the room did not change, so HttpLastLogId is set from the stored id,
        // or 0, on every popup change.
        if( m_worldMsgIdList.ContainsKey( select ) )
        {
            Singleton<ChatManager>.Instance.HttpLastLogId = m_worldMsgIdList[ select ];
        }
        else
        {
            Singleton<ChatManager>.Instance.HttpLastLogId = 0;
        }
    }

	/// <summary>
	/// Sends only while the chat is open and the text is non-empty. If guild chat has gone inactive
	/// while on the guild tab, nothing is sent: the guild log is cleared and the view moves to the
	/// world tab. The input is emptied and unfocused either way.
	/// </summary>
	public void OnTapSendMessage()
	{
        if ( CheckMessage( Message ) )
        {
			if (ChatType == CHAT.GUILD)
			{
                if( Singleton<ChatManager>.Instance.IsGuildChatActive )
                {
                    Singleton<ChatManager>.Instance.SendGuildMessage(new ChatLogData(Message, 0));
                    m_wrapContent.UpdateDataSize(m_guildParamList.Count, true);
                }
                else
                {
                    ClearGuildLog();
                    OnTapWorldChat();
                }
				
			}
            else if (ChatType == CHAT.MULTI)
            {
                Singleton<ChatManager>.Instance.SendMultiMessage(new ChatLogData(Message, 0));
                m_wrapContent.UpdateDataSize(m_multiParamList.Count, true);
            }
            else if (ChatType == CHAT.WORLD)
            {
				Singleton<ChatManager>.Instance.SendWorldMessage(new ChatLogData(Message, 0));
				m_wrapContent.UpdateDataSize(m_worldParamList.Count, true);
			}
            Message = string.Empty;
            // inputからフォーカスを外す(テキスト入力をやめる)
            UICamera.selectedObject = m_message;
            InputObject.RemoveFocus();
            UICamera.selectedObject = null;
            InputObject.UpdateLabel();
        }
	}

    /// <summary>
    /// A closed chat rejects sending even with text present, which keeps hidden input from being
    /// posted.
    /// </summary>
    private bool CheckMessage(string _msg)
    {
        if (!IsChatOpen)
        {
            return false;
        }
        if (string.IsNullOrEmpty(_msg))
        {
            return false;
        }
        return true;
    }

	/// <summary>
	/// Toggles the emotion picker. A second tap hides it. A pick with an index above 0 is sent as
	/// an emotion-only message on whichever tab is current when the picker closes.
	/// </summary>
	public void OnTapEmoticon()
	{
		if ( null != m_emoticonWin )
		{
			m_emoticonWin.Hide();
			m_emoticonWin = null;
		}
		else
		{
			Dictionary<string, object> param = new Dictionary<string, object>()
			{
				{ "panelDepth", m_scrollPanel.depth + 2 },
				{ "panelLayer", m_scrollPanel.gameObject.layer },
                { "removeText", true },
				{ "customIndices", IsBattle ? Singleton<ChatManager>.Instance.Settings.BattleChatEmotionIcons : Singleton<ChatManager>.Instance.Settings.NormalChatEmotionIcons }
            };


			UIBase window = UIManager.ShowCommonWindow("WindowEmotion", param, (param2) =>
			{
				m_emoticonWin = null;
				if (param2.ContainsKey("IconIndex"))
				{
					int emotionId = (int)param2["IconIndex"];
					if( emotionId > 0 )
					{
						if (ChatType == CHAT.GUILD)
						{
							Singleton<ChatManager>.Instance.SendGuildMessage(new ChatLogData(string.Empty, emotionId));
						}
                        else if (ChatType == CHAT.MULTI)
                        {
                            Singleton<ChatManager>.Instance.SendMultiMessage(new ChatLogData(string.Empty, emotionId));
                        }
                        else if (ChatType == CHAT.WORLD)
						{
							Singleton<ChatManager>.Instance.SendWorldMessage(new ChatLogData(string.Empty, emotionId));
						}
					}
				}
			});
			window.transform.localPosition = m_emoticonPosition.localPosition;
			m_emoticonWin = window;

		}
	}

    /// <summary>
    /// When world chat is active, flg chooses between the CLOSE object (selected) and the ON object
    /// (unselected), and the room dropdown is shown. When it is inactive, only the OFF object and
    /// the first background are shown.
    /// </summary>
    private void ActiveWorldBtn(bool flg)
	{
		if (Singleton<ChatManager>.Instance.IsWorldChatActive)
		{
			UIUtil.SetActive(m_worldChatBtn[BUTTON_OFF], false);
			UIUtil.SetActive(m_worldChatBtn[BUTTON_ON], !flg);
			UIUtil.SetActive(m_worldChatBtn[BUTTON_CLOSE], flg);
			if (null != m_dropDownPanel)
			{
				UIUtil.SetActive(m_dropDownPanel.gameObject, true);
			}
		}
		else
		{
			UIUtil.SetActive(m_worldChatBtn[BUTTON_OFF], true);
			UIUtil.SetActive(m_worldChatBtn[BUTTON_ON], false);
			UIUtil.SetActive(m_worldChatBtn[BUTTON_CLOSE], false);
			if (null != m_dropDownPanel)
			{
				UIUtil.SetActive(m_dropDownPanel.gameObject, false);
			}
		}
		if (m_WorldBtnBg.Length > 0)
		{
			UIUtil.SetActive(m_WorldBtnBg[0], !Singleton<ChatManager>.Instance.IsWorldChatActive);
		}
		if (m_WorldBtnBg.Length > 1)
		{
			UIUtil.SetActive(m_WorldBtnBg[1], Singleton<ChatManager>.Instance.IsWorldChatActive);
		}
	}

    /// <summary>
    /// Same pattern as the world button, using IsGuildChatActive. While guild chat is active, the
    /// multi background is also shown if in a multi room.
    /// </summary>
    private void ActiveGuildBtn(bool flg)
	{
		if (Singleton<ChatManager>.Instance.IsGuildChatActive)
		{
			// ギルド
			UIUtil.SetActive(m_guildChatBtn[BUTTON_OFF], false);
			UIUtil.SetActive(m_guildChatBtn[BUTTON_ON], !flg);
			UIUtil.SetActive(m_guildChatBtn[BUTTON_CLOSE], flg);
            UIUtil.SetActive(m_multiBtnBg, IsMultiRoom);
        }
		else
		{
			UIUtil.SetActive(m_guildChatBtn[BUTTON_OFF], true);
			UIUtil.SetActive(m_guildChatBtn[BUTTON_ON], false);
			UIUtil.SetActive(m_guildChatBtn[BUTTON_CLOSE], false);
		}
	}

	/// <summary>
	/// The multi button has no inactive state: OFF means not selected, ON means selected, and its
	/// background is always shown.
	/// </summary>
	private void ActiveMultiBtn(bool flg)
    {
        UIUtil.SetActive(m_multiChatBtn[BUTTON_OFF], !flg);
        UIUtil.SetActive(m_multiChatBtn[BUTTON_ON], flg);
        UIUtil.SetActive(m_multiBtnBg, true);
    }

    /// <summary>
    /// Back only closes an open chat and does nothing otherwise.
    /// </summary>
    public override void OnBack()
    {
        if (IsChatOpen)
        {
            TapChatBtn(BUTTON_CLOSE);
        }
    }

    /// <summary>
    /// Every pooled row is a ListPartChatText, so an icon tap in any row opens that user's profile
    /// through ListPartOnTapIconAction.
    /// </summary>
    public UIDynamicListPart CreateListPart()
	{
        var obj = UIManager.LoadCommonWidget("ListPartChatText", null, m_wrapContent.transform, true).gameObject;
        UIDynamicListPart part = obj.GetComponent<UIDynamicListPart>();
        ListPartChatText chatPart = part as ListPartChatText;
        chatPart.SetIconTapAction(ListPartOnTapIconAction);
		return part;
	}

	/// <summary>
	/// Fills a recycled row from the list of the current tab. Index 0 is the newest message because
	/// logs are inserted at the front, and an index outside the list leaves the row unchanged.
	/// </summary>
	public void UpdateSeriesListPart(UIDynamicListPart wrap)
	{
		if (null == wrap)
		{
			return;
		}
		int index = wrap.CurrentIndex;
		if (ChatType == CHAT.WORLD)
		{
			if (index >= 0 && index < m_worldParamList.Count)
			{
				var param = m_worldParamList[index];
				wrap.UpdateData(param);
			}
		}
		else if (ChatType == CHAT.GUILD)
		{
			if (index >= 0 && index < m_guildParamList.Count)
			{
				var param = m_guildParamList[index];
				wrap.UpdateData(param);
			}
		}
        else if (ChatType == CHAT.MULTI)
        {
            if (index >= 0 && index < m_multiParamList.Count)
            {
                var param = m_multiParamList[index];
                wrap.UpdateData(param);
            }
        }
    }

    /// <summary>
    /// Dims the open tab to 60% alpha and disables its collider while opening is not allowed.
    /// </summary>
    void ToggleTabButton(bool state)
    {
        m_Switch[BUTTON_ON].GetComponent<UISprite>().color = state ? Color.white : new Color(1f,1f,1f,0.6f);
        m_Switch[BUTTON_ON].collider.enabled = state ? true : false;
    }

    /// <summary>
    /// Seconds since the last full Update pass, which keeps the body to about twice a second.
    /// </summary>
    float m_set = 0f;
    /// <summary>
    /// Whether the send controls are currently grayed, so SetGray is called only when the state
    /// changes.
    /// </summary>
    bool m_isSendGray = false;
    /// <summary>
    /// Keyboard height recorded when the keyboard opened. Later frames compare against it to decide
    /// when to move the list.
    /// </summary>
    int m_lastKeyboardSize = 0;

    /// <summary>
    /// Each pass updates the send button graying, fills the room popup once, re-stacks the panel
    /// depths, dims or closes the tab, follows the keyboard, moves queued messages into lists,
    /// updates unread badges and optionally sends a test message. It then resets the timer.
    /// </summary>
    void Update()
	{
        m_set += Time.deltaTime;
        if (m_set <= 0.5)
        {
            return;
        }
        // SpriteGray:メッセージ送信ボタン
        if (ChatType == CHAT.GUILD || ChatType == CHAT.MULTI)
        {
            if (m_isSendGray && Singleton<ChatManager>.Instance.IsTcpActive)
            {
                // 解除(灰色でない)
                SetGray(m_sendButton, false);
                SetGray(m_sendEmButton, false);
                SetGray(InputObject.gameObject, false);
                m_isSendGray = false;
            }
            else if (!m_isSendGray && !Singleton<ChatManager>.Instance.IsTcpActive)
            {
                // 指定(灰色にする)
                SetGray(m_sendButton, true);
                SetGray(m_sendEmButton, true);
                SetGray(InputObject.gameObject, true);
                m_isSendGray = true;
            }
        }
        else
        {
            if (m_isSendGray)
            {
                // 解除(灰色でない)
                SetGray(m_sendButton, false);
                SetGray(m_sendEmButton, false);
                SetGray(InputObject.gameObject, false);
                m_isSendGray = false;
            }
        }

        if (!m_listInit && null != Singleton<ChatManager>.Instance.WorldRoomList &&
            Singleton<ChatManager>.Instance.WorldRoomList.Count > 0)
        {
            m_popupList.Clear();
            foreach( KeyValuePair<int, string> pair in Singleton<ChatManager>.Instance.WorldRoomList )
            {
				m_popupList.AddItem( pair.Value, pair.Key );
            }
			// This requires the active room id to be a key of WorldRoomList, because the popup
			// value is the display name looked up by that id.
			m_popupList.value = Singleton<ChatManager>.Instance.WorldRoomList[ Singleton<ChatManager>.Instance.WorldActiveRoomId ];
            m_listInit = true;
        }

        // When anything changes this panel's depth, the scroll, background and dropdown panels are
        // set 5, 4 and 6 above the depth it had, and an open emoticon window 7 above. The main
        // panel then moves to the next unused depth so it is drawn on top, and that depth is
        // remembered.
        if ( null != m_mainWidget.panel && m_mainWidget.panel.depth != m_previousOverlayDepth)
        {
            m_scrollPanel.depth = m_mainWidget.panel.depth + 5;
            m_bgPanel.depth = m_mainWidget.panel.depth + 4;
            m_dropDownPanel.depth = m_mainWidget.panel.depth + 6;
            if (null != m_emoticonWin)
            {
                Dictionary<string, object> param = new Dictionary<string, object>()
                {
                    { "panelDepth", m_mainWidget.panel.depth + 7 },
                 };
                m_emoticonWin.UpdateData(param);
            }

            m_mainWidget.panel.depth = UIPanel.nextUnusedDepth + 1;
			m_previousOverlayDepth = m_mainWidget.panel.depth;
        }

        if (!IsChatOpen)
        {
            // CanOpen is checked only on frames divisible by 5, which adds to the half-second
            // throttle.
            if (Time.frameCount % 5 == 0)
            {
                if (!CanOpen())
                {
                    ToggleTabButton(false);
                }
                else
                {
                    ToggleTabButton(true);
                }
            }
        }
        else
        {
            if (UIManager.GetTopModal() != m_currentTopModal)
            {
                // Returning here leaves m_set unreset, so the next frame runs the body again at
                // once.
                TapChatBtn(BUTTON_CLOSE);
                return;
            }
        }

        bool keyboardChanged = false;
        if (IsChatOpen)
        {
            // The keyboard can appear without the input being tapped through this overlay. Height
            // is sampled on even frames, and only a positive height counts as open.
            if (null != InputObject.Keyboard && InputObject.Keyboard.active && m_keyboardState != KeyboardState.KEYBOARD_OPEN && Time.frameCount % 2 == 0 && GetKeyboardSize() > 0)
            {
                // ダイレクトに開いた時の対策
                m_lastKeyboardSize = GetKeyboardSize();
                m_keyboardState = KeyboardState.KEYBOARD_OPEN;
                SetKeyboadPosition();
                keyboardChanged = true;
            }
            else if (m_keyboardState == KeyboardState.KEYBOARD_OPEN && null != InputObject.Keyboard && Time.frameCount % 5 == 0 && GetKeyboardSize() != m_lastKeyboardSize)
            {
                SetKeyboadPosition();
                keyboardChanged = true;
            }
			else if( m_keyboardState == KeyboardState.KEYBOARD_OPEN && null == InputObject.Keyboard )
			{
				m_keyboardState = KeyboardState.KEYBOARD_CLOSING;
                SetKeyboadPosition();
                keyboardChanged = true;
			}
			else if( m_keyboardState == KeyboardState.KEYBOARD_CLOSING && GetKeyboardSize() <= 0 )
			{
				keyboardChanged = true;
				SetKeyboadPosition();
				m_keyboardState = KeyboardState.KEYBOARD_CLOSED;
			}
        }

		bool changedWorld = false;
		bool changedGuild = false;
        bool changedMulti = false;
        // Logs are not moved on a pass where the keyboard moved the list, or while it is closing,
        // so the list size does not change during the layout change.
        if (!keyboardChanged && m_keyboardState != KeyboardState.KEYBOARD_CLOSING)
        {
			changedWorld = UpdateWorldLog();
			changedGuild = UpdateGuildLog();
            changedMulti = UpdateMultiLog();
        }
        if (IsChatOpen)
        {
            // Only the visible tab's list is resized, and with false as the second argument. Other
            // tabs' lists grow silently until they are selected.
            if( changedGuild && ChatType == CHAT.GUILD )
            {
                m_wrapContent.UpdateDataSize(m_guildParamList.Count, false);
            }
            else if (changedWorld && ChatType == CHAT.WORLD )
            {
                m_wrapContent.UpdateDataSize(m_worldParamList.Count, false);
            }
            else if(changedMulti && ChatType == CHAT.MULTI )
            {
                m_wrapContent.UpdateDataSize(m_multiParamList.Count, false);
            }
        }

        UpdateReadFlg();

        // テストログを送る場合使用
        if ( m_startLog)
        {
            if( ChatType == CHAT.GUILD )
            {
                Singleton<ChatManager>.Instance.SendGuildMessage(new ChatLogData(
                    masterDataManager.Instance.userDataInfo.Name + ": test commect",
                    0));
            }
            else if( ChatType == CHAT.MULTI )
            {
                Singleton<ChatManager>.Instance.SendMultiMessage(new ChatLogData(
                    masterDataManager.Instance.userDataInfo.Name + ": test commect",
                    0));
            }
        }
        m_set = 0;
	}

    /// <summary>
    /// With guild chat inactive, only badge 0 is hidden and badge 1 keeps its state. Both badges
    /// are hidden while on the guild tab or in a multi-room battle. Otherwise the hidden chat uses
    /// badge 0, and an open non-guild tab uses badge 1.
    /// </summary>
    private void UpdateReadFlg()
    {
        if( !Singleton<ChatManager>.Instance.IsGuildChatActive )
        {
            UIUtil.SetActive(m_newObj[0], false);
            return;
        }
        if (IsMultiRoom && IsBattle || ChatType == CHAT.GUILD && IsChatOpen)
        {
            UIUtil.SetActive(m_newObj[0], false);
            UIUtil.SetActive(m_newObj[1], false);
            return;
        }
        if (IsChatHide)
        {
            UIUtil.SetActive(m_newObj[0], Singleton<ChatManager>.Instance.GetGuildNewMsgFlg());
            UIUtil.SetActive(m_newObj[1], false);

        }
        else if ( IsChatOpen && ChatType != CHAT.GUILD)
        {
            UIUtil.SetActive(m_newObj[0], false);
            UIUtil.SetActive(m_newObj[1], Singleton<ChatManager>.Instance.GetGuildNewMsgFlg());
        }
    }

    /// <summary>
    /// Moves world messages from ChatManager's queue into the world list: all of them while the
    /// chat is open, one per pass while it is closed. Empty messages with no emotion are dropped.
    /// Without HTTP polling the world list is emptied and nothing is reported as changed.
    /// </summary>
    private bool UpdateWorldLog()
    {
        bool changedLogList = false;
        // 未接続状態;世界チャンネルのレスポンスなければ消す
        if (Singleton<ChatManager>.Instance.IsHttpPolling)
        {
            Queue<ChatLogData> log = Singleton<ChatManager>.Instance.WorldLogList;
            int lopCount = 1;
            if (IsChatOpen)
            {
                lopCount = log.Count;
            }
            for (; lopCount > 0; lopCount--)
            {
                if (null != log && log.Count > 0)
                {
                    ChatLogData logData = log.Dequeue();
                    if (!string.IsNullOrEmpty(logData.Msg) || logData.EmotionId > 0)
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>()
                        {
                            { "logData", logData },
                        };
                        // [4156] Check log list count
                        if (m_worldParamList.Count > Singleton<ChatManager>.Instance.Settings.LogRotationLimit)
                        {
                            m_worldParamList.RemoveRange(Singleton<ChatManager>.Instance.Settings.LogRotationLimit, m_worldParamList.Count - Singleton<ChatManager>.Instance.Settings.LogRotationLimit);
                        }
                        m_worldParamList.Insert(0, param);
                        if (m_worldMsgIdList.ContainsKey(Singleton<ChatManager>.Instance.WorldActiveRoomId) && m_worldMsgIdList[Singleton<ChatManager>.Instance.WorldActiveRoomId] <= logData.Id)
                        {
                            m_worldMsgIdList[Singleton<ChatManager>.Instance.WorldActiveRoomId] = logData.Id;
                        }
                        changedLogList = true;
                    }
                }
            }
        }
        else
        {
            if (m_worldParamList.Count > 0)
            {
                m_worldParamList.Clear();
            }
        }
        return changedLogList;
    }

	/// <summary>
	/// Works like UpdateWorldLog on the guild queue, but does not depend on polling. Each added
	/// message is also passed to GuildManager's activity log and recorded as the newest guild id. A
	/// null queue returns false.
	/// </summary>
	private bool UpdateGuildLog()
	{
		bool changedLogList = false;
		Queue<ChatLogData> log = Singleton<ChatManager>.Instance.GUildLogList;
		if (null == log)
		{
			return false;
		}
        int lopCount = 1;
        if (IsChatOpen)
        {
            lopCount = log.Count;
        }
        for (; lopCount > 0; lopCount--)
        {
            if (null != log && log.Count > 0)
			{
				ChatLogData logData = log.Dequeue();
				if (!string.IsNullOrEmpty(logData.Msg) || logData.EmotionId > 0)
				{
					Dictionary<string, object> param = new Dictionary<string, object>()
					{
						{ "logData", logData },
					};
					// [4156] Check log list count
					if (m_guildParamList.Count > Singleton<ChatManager>.Instance.Settings.LogRotationLimit)
					{
						m_guildParamList.RemoveRange(Singleton<ChatManager>.Instance.Settings.LogRotationLimit, m_guildParamList.Count - Singleton<ChatManager>.Instance.Settings.LogRotationLimit);
					}
					m_guildParamList.Insert(0, param);
					Singleton<GuildManager>.Instance.AddActivityLog(logData);

					Singleton<ChatManager>.Instance.SetGuildMewMsgId(logData.Id);
					changedLogList = true;
				}
			}
		}

		// New guild messages shown on an open guild tab are already seen, so the unread flag is
		// cleared at once.
		if (changedLogList && IsChatOpen && ChatType == CHAT.GUILD)
		{
			Singleton<ChatManager>.Instance.SetOffGuilNewMsgFlg();
		}
		return changedLogList;
	}

    /// <summary>
    /// Multi messages are read only while the multi tab is current, so they stay queued in
    /// ChatManager otherwise. Leaving the room switches ChatType back to ButtonHis and closes an
    /// open chat.
    /// </summary>
    private bool UpdateMultiLog()
    {
        if (ChatType != CHAT.MULTI)
        {
            // マルチチャンネルを表示していない場合は無視
            return false;
        }
        if (!IsMultiRoom)
        {
            ChatType = ButtonHis;
            if (IsChatOpen)
            {
                TapChatBtn(BUTTON_CLOSE);
            }
            return false;
        }
        bool changedLogList = false;
        Queue<ChatLogData> log = Singleton<ChatManager>.Instance.MultiLogList;
        int lopCount = 1;
        if (IsChatOpen)
        {
            lopCount = log != null ? log.Count : 0;
        }
        for (; lopCount > 0; lopCount--)
        {
            if (null != log && log.Count > 0)
            {
                ChatLogData logData = log.Dequeue();
                if (!string.IsNullOrEmpty(logData.Msg) || logData.EmotionId > 0)
                {
                    // The player number comes from the lobby and is stored with the row, so the
                    // list part can show which player sent the message.
                    int userIndex = MultiplayerSystem.Lobby.GetPlayerNum(logData.UserId);
                    Dictionary<string, object> param = new Dictionary<string, object>()
                    {
                        { "logData", logData },
                        { "userIndex", userIndex }
                    };
                    // [4156] Check log list count
                    if (m_multiParamList.Count > Singleton<ChatManager>.Instance.Settings.LogRotationLimit)
                    {
                        m_multiParamList.RemoveRange(Singleton<ChatManager>.Instance.Settings.LogRotationLimit, m_multiParamList.Count - Singleton<ChatManager>.Instance.Settings.LogRotationLimit);
                    }
                    m_multiParamList.Insert(0, param);
                    changedLogList = true;
                    if (null != m_battleMessageCallback)
                    {
                        m_battleMessageCallback(logData);
                    }
                }
            }
        }
        return changedLogList;
    }

    /// <summary>
    /// Open places the list at its open position plus the keyboard height converted from pixels to
    /// NGUI units. Closed and closing both use the plain open position, since this is only called
    /// while the chat is open.
    /// </summary>
    private void SetKeyboadPosition()
	{
		switch (m_keyboardState)
		{
			case KeyboardState.KEYBOARD_OPEN:
				{
					// For example, NGUIHeight 1136 on a 2272-pixel screen gives a scale of 0.5, so
					// a 600-pixel keyboard raises the list by 300 units.
					float scale = UIUtil.NGUIHeight / (float)UIUtil.ScreenHeight;
					float offset = GetKeyboardSize() * scale;
					Util.SetLocalY(m_wrapWidget.transform, m_chatPos[m_displayType == DisplayType.FULL_SCREEN_NO_TAB ? 2 : 1] + offset);
				}
				break;
            case KeyboardState.KEYBOARD_CLOSED:
            case KeyboardState.KEYBOARD_CLOSING:
                Util.SetLocalY(m_wrapWidget.transform, m_chatPos[m_displayType == DisplayType.FULL_SCREEN_NO_TAB ? 2 : 1]);
                break;
		}
	}

	/// <summary>
	/// Reads the visible display frame of the Unity player's Android view. The keyboard height in
	/// pixels is the screen height minus the visible height, and 0 means nothing covers the view.
	/// </summary>
	private int GetKeyboardSize()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject View = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView");
			using (AndroidJavaObject Rct = new AndroidJavaObject("android.graphics.Rect"))
			{
				View.Call("getWindowVisibleDisplayFrame", Rct);
				return UIUtil.ScreenHeight - Rct.Call<int>("height");
			}
		}
	}

	/// <summary>
	/// WORLD and any value other than GUILD or MULTI use the world limit.
	/// </summary>
	private int GetMessageLength(CHAT chat)
    {
		if (chat == CHAT.GUILD)
		{
			return Singleton<ChatManager>.Instance.Settings.GuildMsgLength;
		}
        else if (chat == CHAT.MULTI)
        {
            return Singleton<ChatManager>.Instance.Settings.MultiMsgLength;
        }
        else
		{
			return Singleton<ChatManager>.Instance.Settings.WorldMsgLength;
        }
    }

	/// <summary>
	/// Only SYSTEM entries are added. They go to the front of the guild list with no trimming and
	/// no list refresh, so they appear the next time the guild list is resized.
	/// </summary>
	public void AddGuildSystemLog(ChatLogData data)
	{
		if (data.Type != ChatLogData.LogType.SYSTEM)
		{
			return;
		}
        Dictionary<string, object> param = new Dictionary<string, object>()
        {
            { "logData", data },
        };
		m_guildParamList.Insert(0, param);
	}

	/// <summary>
	/// Sets the tab that Clear restores, which takes effect on the next Initialize.
	/// </summary>
	public void SetButtonDefault(CHAT type)
	{
		ButtonHis = type;
	}

	/// <summary>
	/// Disables the object's own collider and grays its "Button" child. Either part is skipped if
	/// it is missing.
	/// </summary>
	void SetGray(GameObject obj, bool disable)
	{
		if (null == obj)
		{
			return;
		}
		BoxCollider collider = obj.GetComponent<BoxCollider>();
		if (null != collider)
		{
            collider.enabled = !disable;
		}
        Transform t = obj.transform.FindChild("Button");
        if (null != t)
        {
            UIUtil.SetGray(t.gameObject, disable);
        }
	}

    /// <summary>
    /// Clears guild rows, and if the guild tab is showing, moves to the world tab so an empty guild
    /// list is not left on screen.
    /// </summary>
    public void LeaveGuildChat()
    {
        ClearGuildLog();
        if (ChatType == CHAT.GUILD)
        {
            OnTapWorldChat();
        }
    }

    /// <summary>
    /// Opening the profile modal changes the top modal, so Update closes the chat. When the profile
    /// closes, the callback reopens the chat if m_profileWindow is still set, meaning the user has
    /// not opened the chat in the meantime.
    /// </summary>
    public void ListPartOnTapIconAction(int userId)
    {
        var param = new Dictionary<string, object>();
        param["userId"] = userId;
        param["overlap"] = false;
        m_profileWindow = UIManager.ShowModal("PopupUserProfile", param, delegate (Dictionary<string, object> x)
        {
            if (null != m_profileWindow)
            {
                TapChatBtn(BUTTON_ON);
            }
            return;
        }, false);
    }

    /// <summary>
    /// Cuts text to the character limit of the current tab. With a limit of 10, a 12-character
    /// value keeps its first 10 characters.
    /// </summary>
    public void OnChange()
    {
        if( InputObject == null )
        {
            return;
        }

        if (InputObject.value.Length > InputObject.characterLimit)
        {
            InputObject.value = InputObject.value.Substring(0, InputObject.characterLimit);
        }
    }

}
