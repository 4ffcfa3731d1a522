/*
 * Drives the guest side of multiplayer room selection. Initialize reads its options from the data
 * dictionary, builds a party picker with a page indicator, and asks the shared lobby system for a
 * room list; when there is neither a live location nor a cached one, it first waits for a location
 * fix. Replies arrive in CB_RequestLobbyOK or CB_RequestLobbyFAIL. These close the spinner, re-arm
 * RequestLobbyListFlag and CanClickItem, and pass the data to MultiplayerSelectPanel through
 * CallUIView. Button_Reload, the pass-code popup and the lobby popup all lead back into that same
 * request path. A boss-capture sub-pop is loaded once per stage id and reused until another stage
 * is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerJoinDialog : UIWindow
{
	/// <summary>
	/// Minimum number of seconds, on the Time.realtimeSinceStartup clock, between two non-forced
	/// reloads in Button_Reload.
	/// </summary>
	const float ReloadWaitTime = 2.0f;

	/// <summary>
	/// Rooms from the last successful request. It is null on a first open and while a reload is in
	/// flight, and CB_RequestLobbyOK replaces it with MultiplayerSystem.Lobby.GetLobbyList.
	/// </summary>
	List<LobbyData> listLobbyData;

	[SerializeField]
	private GameObject FriendBanner = null;
	[SerializeField]
	private Vector2 PartyIndicatorPosition = Vector2.zero;
	[SerializeField]
	private GameObject PartyContainer = null;
	[SerializeField]
	private GameObject ReloadButton = null;
	[SerializeField]
	private GameObject m_LINE_HintButtonObj = null;
	[SerializeField]
	private GameObject m_PlayWithFriendsButtonObj = null;
	[SerializeField]
	private GameObject m_brotherOnlyRootObj = null;
	[SerializeField]
	private GameObject m_checkBoxBrotherOnly = null;
	[SerializeField]
	private GameObject m_disabledCheckBoxBrotherOnly= null;
    [SerializeField]
    private GameObject m_textBrotherOnly = null;
    [SerializeField]
    private GameObject m_textBrotherOnlyNotUse = null;
    GameObject DefaultTitleText;
	GameObject DefaultStageText;

	[SerializeField]
	private GameObject SameRoomEmptyObj = null;
	[SerializeField]
	private GameObject InfoBoardObj = null;
	[SerializeField]
	private GameObject[] attrs = new GameObject[5];
	[SerializeField]
	private GameObject[] emblems = new GameObject[6];
	[SerializeField]
	private UILabel titleText;
	[SerializeField]
	private UILabel stageText;

	[SerializeField]
	[Header("SubPop")]
	private GameObject m_subPopAdventBossCapture = null;
	[SerializeField] 
	private GameObject m_rootWidgetAdventBossCapture = null;
	[SerializeField]
	private UIPanel[] m_relatedSubPopAdventBossPanel = null;
	[SerializeField]
	private UIScrollView m_sclViewSubPopAdventBoss = null;

	/// <summary>
	/// Built by LoadPartyIndicator. UpdatePartyIndicator reads its BulbCount, and the party
	/// callbacks dereference it, so it must exist before they run.
	/// </summary>
	PageIndicator PartyIndicator;

	/// <summary>
	/// Total party index, not the per-group one. It is sent with every lobby request and converted
	/// with userData.ConvertTotalPartyIdxToByGrp before it reaches the indicator.
	/// </summary>
	int LastIndicatedNumber;

	/// <summary>
	/// Stage whose rooms are wanted. -1 means none, and only a value above zero makes Button_Reload
	/// search for same-stage rooms.
	/// </summary>
	int stageID = -1;
	/// <summary>
	/// Party captured when the pass-code popup opens, so the join callbacks use that party even if
	/// LastIndicatedNumber changes later.
	/// </summary>
	int JoinedPartyNum = 0;

	/// <summary>
	/// Stage data of the first room in an SNS list whose StageData.Type is 2. It is set only in
	/// CB_RequestLobbyOK and read by ShowEventOnPointWiki.
	/// </summary>
	WorldStageMasterData m_LineRoomEventStageData = null;

	/// <summary>
	/// Tap gate read by the handlers here and, through the delegate in LoadQuestParty, by the
	/// quest-party widget. It starts false in Initialize and turns true once the first list request
	/// succeeds or fails.
	/// </summary>
	public bool CanClickItem = true;

	bool m_ReqFlag = false;
	/// <summary>
	/// False from the moment Button_Reload sends a request until one of the two request callbacks
	/// runs. Non-forced reload taps made in between are dropped.
	/// </summary>
	public bool RequestLobbyListFlag
	{
		get { return m_ReqFlag; }
		set { m_ReqFlag = value; }
	}

	MultiplayerSelectPanel m_multiSelectPanel;

	System.Action createLobby_Callback = null;
	System.Action QuestConfirmHide_callBack = null;

    MultiplayerLobbySystem.ROOM_TYPE m_roomType = MultiplayerLobbySystem.ROOM_TYPE.NORMAL;
    string m_hostUserCode = string.Empty;

	float ReloadButtonTime = -1;

    private WidgetQuestPartyContainer WQPC = null;

    /// <summary>
    /// The checked flag mirrors the check box and MultiplayerSystem.Lobby.IsBrotherOnly. The
    /// disabled flag is set for stage, host-code or guild-disabled openings and turns
    /// Button_Brother_CheckBox into a no-op.
    /// </summary>
    private bool m_isCheckedBrotherOnly = false;
	private bool m_isDisabledBrotherOnly = false;

	/// <summary>
	/// Code of the active pass-code search. Any non-empty value makes Button_Reload search by code
	/// and locks the brother-only check box.
	/// </summary>
	private string m_livingPassCode = string.Empty;

	System.Action m_cbSubPopClosed = null;

	/// <summary>
	/// Cached boss-capture widget together with the stage it was built for. Because the widget
	/// starts null, the first OnTapAdventHint always loads one; a tap for a different stage
	/// destroys the cached widget first.
	/// </summary>
	private UIBase m_loadedSubPopWidget = null;
	private int m_loadedSubPopStageId = -1;

	/// <summary>
	/// Event filter taken from the window's data under "eventType", NONE when the key is absent.
	/// Only a value other than NONE is copied into the lobby system.
	/// </summary>
	private EventData.EVENT_TYPE EventType
	{
		get { return UIUtil.GetData( m_data, "eventType", EventData.EVENT_TYPE.NONE ); }
	}

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string,object>> cb )
	{
		base.Initialize( data, cb );

		// Taken at open time, so any non-forced Button_Reload within ReloadWaitTime seconds of
		// opening is ignored.
		ReloadButtonTime = Time.realtimeSinceStartup;

		RequestLobbyListFlag = true;

		if( SameRoomEmptyObj != null )
		{
			SameRoomEmptyObj.SetActive( false );
		}

		m_isCheckedBrotherOnly = false;
		m_isDisabledBrotherOnly = false;
		// The lobby system is a shared static, so the brother-only filter is reset on every open
		// rather than carried over.
		MultiplayerSystem.Lobby.IsBrotherOnly = false;

		// Clearing the code also refreshes the check box. UpdateDisableBrotherOnlyCheckBox runs
		// again further down, once the lock flags are final.
		SetLivingPassCode( string.Empty );

		DefaultTitleText = transform.FindChild("wrap/T_TITLE").gameObject;
		DefaultStageText = transform.FindChild("wrap/T_Exp").gameObject;

		// These default header labels stay visible unless a stage id below makes SetSameStageData
		// swap them for the info board.
		if( DefaultStageText != null )
		{
			DefaultStageText.SetActive( true );
		}

		if( DefaultTitleText != null )
		{
			DefaultTitleText.SetActive ( true );
		}
		
		if ( InfoBoardObj != null )
		{
			InfoBoardObj.SetActive( false );
		}

		if( data != null && data.ContainsKey( "createLobby" ))
		{
			createLobby_Callback = data["createLobby"] as System.Action;
		}

		if( data != null && data.ContainsKey( "QuestConfirmHide" ))
		{
			QuestConfirmHide_callBack = data["QuestConfirmHide"] as System.Action;
			// The hide callback runs immediately, during Initialize, not when this dialog closes.
			QuestConfirmHide_callBack();
		}

		if( data != null && data.ContainsKey( "StageID" ))
		{
			// The unboxing cast needs a boxed int and throws InvalidCastException otherwise. A
			// stage search also locks the brother-only box.
			stageID = (int)data["StageID"];
			SetSameStageData();
			m_isDisabledBrotherOnly = true;
		}

		if( data != null && data.ContainsKey( "RoomType" ))
		{
			m_roomType = (MultiplayerLobbySystem.ROOM_TYPE)data["RoomType"];
		}
		else
		{
			m_roomType = MultiplayerLobbySystem.ROOM_TYPE.NORMAL;
		}

		MultiplayerSystem.Lobby.RoomType =  m_roomType;

		// For SNS rooms the empty-room notice gets its own text and its button is hidden.
		if((MultiplayerSystem.Lobby.RoomType == MultiplayerLobbySystem.ROOM_TYPE.SNS)
		&& SameRoomEmptyObj != null )
		{
			UILabel label = SameRoomEmptyObj.transform.FindChild("L_RoomEmptytxt").GetComponent<UILabel>();
			if( label != null )
			{
				label.text = UIManager.LocalizeKey( "MULTI_LINE_NO_ROOM_NOTICE" );
			}
			SameRoomEmptyObj.transform.FindChild("Button").gameObject.SetActive( false );
		}

		if( data != null && data.ContainsKey( "HostUserCode" ))
		{
			m_hostUserCode = (string)data["HostUserCode"];
			// A host code locks the brother-only box as well. The value is written to the lobby
			// system even when it is empty.
			m_isDisabledBrotherOnly = true;
		}
		else
		{
			m_hostUserCode = string.Empty;
		}

		MultiplayerSystem.Lobby.HostUserCode = m_hostUserCode;

		// 兄弟部屋ルーム作成不可処理
		if( !masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.ONLY_ROOM_SEARCH) )
		{
			m_isDisabledBrotherOnly = true;
		}

		// At this point the box is locked if a stage id or host code was given, or if guild search
		// is disabled.
		UpdateDisableBrotherOnlyCheckBox();

		// 兄弟部屋のみのテキスト表示
		if( m_textBrotherOnly != null )
		{
			m_textBrotherOnly.SetActive( masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.ONLY_ROOM_SEARCH) );
		}
		// 兄弟部屋のみのテキスト表示(不可) ※SP専用ルーム
		if( m_textBrotherOnlyNotUse != null )
		{
			m_textBrotherOnlyNotUse.SetActive( !masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.ONLY_ROOM_SEARCH) );
		}
		
		// 兄弟部屋のみをデフォルトONにする
		if( UIUtil.GetData<bool>( data, "DftBroOnly", false) )
		{
			Button_Brother_CheckBox();
		}

        QuestManager.QuestPartySetting setting = new QuestManager.QuestPartySetting(
            true,
            true,
            false,
            false,
            -1,
            false,
            WidgetQuestParty.BG_IMAGE.DEFAULT,
            true,
            null,
            EventData.EVENT_TYPE.NONE,
            true
        );
        // The shared party container is reparented into PartyContainer with scrolling enabled. Its
        // panel depth is set through SetPanelDepthByParent with offset 1, the same offset the
        // indicator and scroll view use below.
        WQPC = QuestManager.Instance.getQuestPartyContainer(setting);
        WQPC.ScrollLock(false);
        WQPC.ChangeParent( PartyContainer , false );
        SetPanelDepthByParent(WQPC.GetDisplayPanel(), 1);
        // Builds one icon setting per monster in the selected party and marks each as a
        // multiplayer quest icon; for example, a 3-monster party gives 3 entries. It reads
        // LastIndicatedNumber when it runs, so each callback below updates that field first.
        var _udpateMonsterIcon = new System.Action(
            () => {
                int monsterNum = Singleton<MonsterManager>.Instance.monsterPartyList[LastIndicatedNumber].monsterData.Count;
                MonsterIcon.MonsterIconSetting[] settings = new MonsterIcon.MonsterIconSetting[monsterNum];
                for (int i = 0; i < settings.Length; i++)
                {
                    settings[i].IsMultiQuest = true;
                }
                if( WQPC != null ) WQPC.SetPartyMonsterEffect( settings );
            }
        );
        // On a party-group change the indicator can need more or fewer bulbs, so
        // UpdatePartyIndicator runs before the indicator is moved to the new index.
        WQPC.SetPartyGrpChangedCallback(
			(int _totalPartyIdx) => {
				LastIndicatedNumber = _totalPartyIdx;
				UpdatePartyIndicator();
				PartyIndicator.UpdateIndicator( userData.ConvertTotalPartyIdxToByGrp(_totalPartyIdx), true );
				_udpateMonsterIcon();
			});
        WQPC.SetUpdatePartyEditCallBack(_udpateMonsterIcon);
        // Runs when a party is chosen inside the container. It keeps LastIndicatedNumber, the
        // indicator and the monster icons in step.
        WQPC.UpdateQuestParty( (int partyIdxByTotal) => {
                LastIndicatedNumber = partyIdxByTotal;
                PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp( partyIdxByTotal ), true );
                _udpateMonsterIcon();
            },
            false);

        _udpateMonsterIcon();

		// The indicator is only created here, after the callbacks have been registered; a callback
		// fired before this point would dereference a null PartyIndicator.
		LoadPartyIndicator();
		UpdatePartyIndicator();

		PartyIndicator.AdjustPosition( PartyIndicatorPosition.x, PartyIndicatorPosition.y, 0.0f );
		LastIndicatedNumber = DataAgent.Instance.LastUsedParty;
		// The first selection is passed with false, whereas the change callbacks pass true.
		PartyIndicator.UpdateIndicator( userData.ConvertTotalPartyIdxToByGrp( LastIndicatedNumber ),false);
		UIUtil.RecursiveLayerChange( PartyIndicator.gameObject.transform, UIManager.LayerNoBlur );
		SetPanelDepthByParent(PartyIndicator.gameObject.GetComponent<UIPanel>(), 1);

		GameObject DefaultScrollView = transform.FindChild("wrap/PanelHolder/ScrollViewPanelMulti").gameObject;
		SetPanelDepthByParent(DefaultScrollView.GetComponent<UIPanel>(), 1);

		// The spinner stays up until CB_RequestLobbyOK, CB_RequestLobbyFAIL or Hide closes it.
		UIManager.ShowOverlay("Spinner", null, null);

		m_multiSelectPanel = DefaultScrollView.GetComponent<MultiplayerSelectPanel>();

		LastIndicatedNumber = DataAgent.Instance.LastUsedParty;

		DataAgent.Instance.TemporaryBlock = false;

		// Taps stay blocked until the first list request returns.
		CanClickItem = false;

		// Passes the current list (null on a first open) to the select panel before any request is
		// sent.
		CallUIView();

		// ConfirmGPS does not read its dictionary parameter, so null is passed.
		ConfirmGPS( null );
	}

	/// <summary>
	/// Taps are re-enabled through a close hook registered with the lobby system.
	/// hasMultiChallenged becomes true when the stage's difficulty info reports HasMultiChallenged
	/// false, and then the stamina check is skipped. Otherwise, on a stage that needs life with
	/// Life below MaxLife, the refill popup gets createLobby_Callback as its success action and
	/// MoveToLobbyList as its way back. For example, Life 40 of 50 on such a stage with no event
	/// info opens the popup, while 50 of 50 calls createLobby_Callback directly.
	/// </summary>
	public void CreateLobbyFromRoomList()
	{
		CanClickItem = false;
		MultiplayerSystem.Lobby.RegisterCloseRolesFromJoinDialog( () => CanClickItem = true );
		bool hasMultiChallenged = false;
		var worldEventData = masterDataManager.Instance.getWorldEventInfo( stageID );
		if( worldEventData != null )
		{
			WorldEventDifficultyInfo diffInfo = worldEventData.GetDifficultyInfoByStageId( stageID );
			if( diffInfo != null )
			{
				hasMultiChallenged = !diffInfo.HasMultiChallenged;
			}
		}

		if( createLobby_Callback != null )
		{
			if( !hasMultiChallenged && DataAgent.Instance.IsLifeRequire( stageID, true ) && DataAgent.Instance.Life < DataAgent.Instance.MaxLife )
			{
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add("SuccessCB", createLobby_Callback);
				data.Add("IsMulti", true);
				data.Add("MoveToMulti", new System.Action( MoveToLobbyList ));
				data.Add( "HIDE", true );
				UIManager.ShowModal( "PopupRefillStamina", data, (Dictionary<string, object> dict) => { CanClickItem = true; } );
			}
			else
			{
				createLobby_Callback();
			}

		}
	}
	/// <summary>
	/// Closes this dialog and all lobby popups, then opens a new PopupMultiplayerJoin modal, so the
	/// list starts again from Initialize.
	/// </summary>
	void MoveToLobbyList()
	{
		Hide();
		MultiplayerSystem.Lobby.CloseLobbyPopUps();
		UIManager.ShowModal( "PopupMultiplayerJoin" );
	}

	/// <summary>
	/// Resets the GPS mode first. With a live or a cached location the list is requested at once;
	/// otherwise GPSCallback is registered and UpdateLocation starts a fix, and the request waits
	/// for that callback.
	/// </summary>
	void ConfirmGPS( Dictionary<string, object> dict )
	{
		MultiplayerSystem.Instance.MultiGPSMode = MultiplayerSystem.MULTI_GPS_MODE.MODE_NORMAL;

		if( MultiplayerSystem.Instance.HasGPSLocation() || MultiplayerSystem.Instance.HasGPSCache())
		{
			if(EventType != EventData.EVENT_TYPE.NONE)
			{
				MultiplayerSystem.Lobby.LobbyListEventType = EventType;
			}
			MultiplayerSystem.Lobby.RequestLobbyList( LastIndicatedNumber, new System.Action<string>( CB_RequestLobbyOK ),
				new System.Action<string, string>( CB_RequestLobbyFAIL ) );
		}
		else
		{
			MultiplayerSystem.Instance.RegisterGPSUpdateCallback( GPSCallback );
			MultiplayerSystem.Instance.UpdateLocation();
		}
	}

	/// <summary>
	/// Only a live location counts here; the cache is not consulted. Without a location, the error
	/// modal closes this dialog when it is dismissed.
	/// </summary>
	void GPSCallback()
	{
		if( MultiplayerSystem.Instance.HasGPSLocation() )
		{
            if(EventType != EventData.EVENT_TYPE.NONE)
            {
                MultiplayerSystem.Lobby.LobbyListEventType = EventType;
            }
            MultiplayerSystem.Lobby.RequestLobbyList( LastIndicatedNumber, new System.Action<string>( CB_RequestLobbyOK ),
				new System.Action<string, string>( CB_RequestLobbyFAIL ) );
		}
		else
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add( "Title", UIManager.LocalizeKey( "ERROR_GET_GPS_TITLE" ) );
			data.Add( "Message", UIManager.LocalizeKey( "ERROR_NO_GPS_GUEST" ) );
			data.Add( "ConfirmText", UIManager.LocalizeKey( "BATTLEMENU_BUTTON1" ) );

			UIManager.ShowModal( "ModalMessage", data, (Dictionary<string, object> result) =>
				{
					Hide();
				});
		}
	}

	public int GetCurrentSelectedParty()
	{
		return LastIndicatedNumber;
	}

	/// <summary>
	/// Does nothing until CB_RequestLobbyOK has stored an event stage from an SNS list.
	/// </summary>
	public void ShowEventOnPointWiki()
	{
		if( m_LineRoomEventStageData == null ) return;

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add( "stageId", m_LineRoomEventStageData.WorldStageID );
		data.Add( "MonsterID", m_LineRoomEventStageData.bossMonsterID );

		UIManager.ShowModal( "PopupAdventBossCapture", data );
	}

	/// <summary>
	/// Hands the list, this dialog and the selected party to the select panel. It is called with
	/// null while a reload runs and with the new list after a reply.
	/// </summary>
	void CallUIView()
	{
		if( m_multiSelectPanel != null && gameObject != null )
		{
			m_multiSelectPanel.LoadList( listLobbyData, gameObject, LastIndicatedNumber );
		}
	}

	/// <summary>
	/// The box is locked when any lock flag is set or a pass code is active. Locking shows the
	/// overlay object and turns off the real box's collider so it stops receiving taps. Nothing
	/// changes when the overlay object is not assigned.
	/// </summary>
	void UpdateDisableBrotherOnlyCheckBox()
	{
		// 兄弟部屋のみのチェックボックス表示と無効処理
		if( m_disabledCheckBoxBrotherOnly != null )
		{
			bool isDisabled = ( m_isDisabledBrotherOnly ||
							   !string.IsNullOrEmpty(m_livingPassCode) );
			m_disabledCheckBoxBrotherOnly.SetActive( isDisabled );
			if( m_checkBoxBrotherOnly != null )
			{
				m_checkBoxBrotherOnly.GetComponent<BoxCollider>().enabled = !isDisabled;
			}
		}
	}

	/// <summary>
	/// Tears down multiplayer state before the base hide. It sets the state to NOT_IN_USE, closes
	/// both spinners, resets the advent hint and the lobby popups, and turns off same-stage
	/// searching in the shared lobby system.
	/// </summary>
	public override void Hide()
	{
		if(!MultiplayerSystem.isFinishedTutorial && !MultiplayerSystem.Instance.isDoneNickNameTutorial)
		{
			UIManager.CloseOverlay( "TutorialOverlay" );
		}

		MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;

		UIManager.CloseOverlay( "Spinner" );
		UIManager.CloseOverlay( "SpinnerBottomLeft" );
		CanClickItem = false;
		WQPC.SetForAdventHint(0,0);
		MultiplayerSystem.Lobby.CloseLobbyPopUps();
		MultiplayerSystem.Lobby.GetLobbyListSameStage = false;
		if( MultiplayerSystem.Socket != null && MultiplayerSystem.Instance.is_connected )
		{
			// ネットワーク通信エラー発生中(ホームボタン再押下等により再入してしまう)を防ぐ
			try{
				MultiplayerSystem.Instance.ResetAllData();
			}catch(System.Exception e){
				Debug.Log(e.Message);
			}
		}
		base.Hide();
	}

	public void Button_Close()
	{
		MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.NOT_IN_USE;
		Hide();
	}

	/// <summary>
	/// _isClearPassCode drops an active code search first. Nothing else happens without a live GPS
	/// location; the cache is not used here.
	/// </summary>
	public void Button_Reload( bool _isForceReload = false, bool _isClearPassCode = false )
	{
		if( _isClearPassCode ) SetLivingPassCode( string.Empty );

		if( MultiplayerSystem.Instance.HasGPSLocation() )
		{
			// A reload runs when forced, or when no request is pending and more than
			// ReloadWaitTime seconds have passed. Example: with the last request at 10.0, a tap at
			// 11.5 is ignored and a tap at 12.1 goes through.
			if( _isForceReload || ( RequestLobbyListFlag && Time.realtimeSinceStartup - ReloadButtonTime > ReloadWaitTime) )
			{
				CanClickItem = false;
				// The list is cleared on screen before the request. The timestamp and flag then
				// make further taps wait for this request.
				listLobbyData = null;
				CallUIView();
				ReloadButtonTime = Time.realtimeSinceStartup;
				RequestLobbyListFlag = false;
				bool searchByPassCode = false;

				// 検索ルーム種類セット
				if( m_roomType == MultiplayerLobbySystem.ROOM_TYPE.SNS )
				{
					// The first matching case wins. An SNS room type needs a host code and falls
					// back to NORMAL without one; after that come a pass code, then a stage id
					// above zero, then an event type. Example: stageID 12 with no code sets up a
					// same-stage search for stage 12.
					if( string.IsNullOrEmpty(m_hostUserCode) )
					{
						Debug.LogError("m_roomType is SNS but hostUserId <= 0");
						m_roomType = MultiplayerLobbySystem.ROOM_TYPE.NORMAL;
					}
					else
					{
						MultiplayerSystem.Lobby.HostUserCode = m_hostUserCode;
					}
				}
				else if( !string.IsNullOrEmpty(m_livingPassCode) )
				{
					searchByPassCode = true;
					m_roomType = MultiplayerLobbySystem.ROOM_TYPE.NORMAL;
				}
				else if( stageID > 0)
				{
					MultiplayerSystem.Lobby.GetLobbyListSameStage = true;
					MultiplayerSystem.Lobby.SetStageID(stageID);
					m_roomType = MultiplayerLobbySystem.ROOM_TYPE.NORMAL;
				}
                else if(this.EventType != EventData.EVENT_TYPE.NONE)
				{
					MultiplayerSystem.Lobby.LobbyListEventType = EventType;
					m_roomType = MultiplayerLobbySystem.ROOM_TYPE.NORMAL;
				}

				// The chosen room type is written before either request so the lobby system
				// filters with it.
				MultiplayerSystem.Lobby.RoomType = m_roomType;

				if( searchByPassCode )
				{
					// Pass-code searches show no spinner and pass false as the last argument,
					// whereas BackFromPassCode passes true.
					MultiplayerSystem.Lobby.RequestLobbyListByPassCode(
						m_livingPassCode,
						LastIndicatedNumber,
						new System.Action<string>( CB_RequestLobbyOK ),
						new System.Action<string, string>( CB_RequestLobbyFAIL ),
						false
					);
				}
				else
				{
			        // ルーム作成とは異なりスピナーを表示する
			        UIManager.ShowOverlay("Spinner", null, null);

					MultiplayerSystem.Lobby.RequestLobbyList( LastIndicatedNumber, new System.Action<string>( CB_RequestLobbyOK ),
						new System.Action<string, string>( CB_RequestLobbyFAIL ) );
				}
			}
		}
	}

	public void Button_Friend_Invite()
	{
		if( masterDataManager.Instance.isFriendInviteAvailable() )
		{
			UIManager.ShowModal( "PopupInvite" );
		}
	}

	// 兄弟部屋ON/OFF
	public void Button_Brother_CheckBox()
	{
		// Ignored while the box is locked or not assigned. Otherwise it flips the flag, shows or
		// hides the box's "on" child, and copies the flag into the lobby system; Initialize and
		// SetLivingPassCode both toggle through here.
		if( m_checkBoxBrotherOnly == null || m_isDisabledBrotherOnly ) return;

		m_isCheckedBrotherOnly = !m_isCheckedBrotherOnly;
		Transform cfmChk = m_checkBoxBrotherOnly.transform.FindChild( "on" );
		if( cfmChk != null ) cfmChk.gameObject.SetActive( m_isCheckedBrotherOnly );

		MultiplayerSystem.Lobby.IsBrotherOnly = m_isCheckedBrotherOnly;
	}

	/// <summary>
	/// Success path for both normal and pass-code requests. It closes the spinner, calls
	/// GPSUpdateCallbackNull, and stores the fresh list.
	/// </summary>
	public void CB_RequestLobbyOK( string code )
	{
        Debug.Log("CB_RequestLobbyOK");
        UIManager.CloseOverlay("Spinner");

		MultiplayerSystem.Instance.GPSUpdateCallbackNull();

		listLobbyData = MultiplayerSystem.Lobby.GetLobbyList();
		if( listLobbyData == null ) Debug.Log("lobby list null");
		else Debug.Log("libby count: " + listLobbyData.Count);

		if( listLobbyData != null )
		{
			// The empty-room notice is hidden when rooms came back. It is shown below only when
			// none came back for a same-stage or SNS search; a normal search with zero rooms
			// leaves it as it was.
			if( listLobbyData.Count > 0 &&
				SameRoomEmptyObj != null )
				{
					SameRoomEmptyObj.SetActive(false);
				}
	
			// For SNS lists, when the first room's stage has Type 2, the hint button replaces the
			// play-with-friends button and the brother-only row. Any other first room, or an empty
			// list, shows the normal buttons. Both button objects must be assigned for either
			// change to happen.
			if( m_LINE_HintButtonObj != null && m_PlayWithFriendsButtonObj != null &&
				MultiplayerSystem.Lobby.RoomType == MultiplayerLobbySystem.ROOM_TYPE.SNS )
			{
				bool isEventData = false;
				if(listLobbyData != null && listLobbyData.Count > 0)
				{
					if(listLobbyData[0].StageData != null)
					{
						if(listLobbyData[0].StageData.Type == 2)
						{
							m_LineRoomEventStageData = listLobbyData[0].StageData;
							isEventData = true;
						}
					}
				}
	
				if(isEventData && MultiplayerSystem.Lobby.RoomType == MultiplayerLobbySystem.ROOM_TYPE.SNS)
				{
					m_LINE_HintButtonObj.SetActive( true );
					m_PlayWithFriendsButtonObj.SetActive( false );
					if( m_brotherOnlyRootObj != null ) m_brotherOnlyRootObj.SetActive( false );
				}
				else
				{
					m_LINE_HintButtonObj.SetActive( false );
					m_PlayWithFriendsButtonObj.SetActive( true );
					if( m_brotherOnlyRootObj != null ) m_brotherOnlyRootObj.SetActive( true );
				}
			}
	
			if( listLobbyData.Count == 0 )
			{
				if( MultiplayerSystem.Lobby.GetLobbyListSameStage
					|| MultiplayerSystem.Lobby.RoomType == MultiplayerLobbySystem.ROOM_TYPE.SNS )
				{
					if( SameRoomEmptyObj != null )
					{
						SameRoomEmptyObj.SetActive(true);
					}
				}
			}

		}

		// This also runs for a null list: the request is over, so reloads and taps are allowed
		// again and the panel receives the result.
		RequestLobbyListFlag = true;

		CanClickItem = true;

		CallUIView();

        // The nickname prompt runs only when the tutorial is unfinished and the user name is
        // exactly "player". The string overload of StartCoroutine lets PopUpNickNameTutorial stop
        // the coroutine by name, and the prompt opens at the end of the frame.
        if (!MultiplayerSystem.isFinishedTutorial && !MultiplayerSystem.Instance.isDoneNickNameTutorial)
        {
            string userName = masterDataManager.Instance.userDataInfo.Name;
            if (userName == "player")
            {
            	try{
                System.Action func = () => { PopUpNickNameTutorial(); };
                StartCoroutine("waitFrame", func);
            	}catch(System.Exception e){
				Debug.Log(e.Message);
			}
            }
        }
	}

	/// <summary>
	/// Replaces the default header with the info board for stageID. Attribute values above zero are
	/// shifted down by one: attribute 3 shows attrs[2], while 0 and 1 both show attrs[0], and a
	/// negative value hides all of them. Emblems use the value directly, so any value outside the
	/// array hides every emblem.
	/// </summary>
	void SetSameStageData()
	{
		if( DefaultStageText != null )
		{
			DefaultStageText.SetActive( false );
		}
		
		if( DefaultTitleText != null )
		{
			DefaultTitleText.SetActive ( false );
		}
		
		if ( InfoBoardObj != null )
		{
			InfoBoardObj.SetActive( true );
		}

		if( attrs != null )
		{
			int attr = DataAgent.Instance.GetAttr( stageID );
			attr = (attr > 0) ? attr - 1 : attr;
			for( int i = 0; i < attrs.Length; i++ )
			{
				if( attrs[i] != null )
				{
					attrs[i].SetActive( ( i == attr ) ? true : false );
				}
			}
		}

		if( emblems != null )
		{
			int emblemType = DataAgent.Instance.GetEmblemAttr( stageID );
			for( int i = 0; i < emblems.Length; i++ )
			{
				if( emblems[i] != null )
				{
					emblems[i].SetActive( (i == emblemType) ? true : false );
				}
			}
		}

		if( titleText != null )
		{
			titleText.text = QuestManager.Instance.GetNormalQuestTitle(stageID);
		}

		if( stageText != null )
		{
			stageText.text = QuestManager.Instance.GetAreaName(stageID);
		}
	}

	/// <summary>
	/// Stores the code and returns whether it is non-empty. A non-empty code first unchecks
	/// brother-only if it is checked; that goes through Button_Brother_CheckBox, which does nothing
	/// while m_isDisabledBrotherOnly is set. The refresh at the end locks the box while a code is
	/// set.
	/// </summary>
	bool SetLivingPassCode( string passCode )
	{
		bool ret = !string.IsNullOrEmpty(passCode);
		if( ret && m_isCheckedBrotherOnly )
		{
			Button_Brother_CheckBox();
		}

		m_livingPassCode = passCode;
		UpdateDisableBrotherOnlyCheckBox();
		return ret;
	}

    /// <summary>
    /// Runs func once the current frame has finished. Both tutorial steps use it to open their next
    /// popup a frame later.
    /// </summary>
    IEnumerator waitFrame(System.Action func)
    {
        yield return new WaitForEndOfFrame();
        func();

    }

    /// <summary>
    /// Stops the pending waitFrame by name and shows the nickname message. A tap closes the overlay
    /// and schedules NickNameTutorial the same way. Hide also closes this overlay while the
    /// tutorial is unfinished.
    /// </summary>
    void PopUpNickNameTutorial()
    {
        StopCoroutine("waitFrame");

        GameObject wrap = UIManager.ShowOverlay("TutorialOverlay", null, null);
        TutorialOverlayManager tutorialManager = wrap.GetComponent<TutorialOverlayManager>();
        string message = UIManager.LocalizeKey("TUTORIAL_NICKNAME");
        tutorialManager.ShowMessage(message, TutorialOverlayManager.Middle);
        tutorialManager.OnTap = () =>
        {
            UIManager.CloseOverlay("TutorialOverlay");
            try{
            System.Action func = () => { NickNameTutorial(); };
            StartCoroutine("waitFrame", func);
            }catch(System.Exception e){
				Debug.Log(e.Message);
			}
        };

    }

    /// <summary>
    /// Records the Nickname sub-step both through a reserved API call and locally, then opens the
    /// name editor. isDoneNickNameTutorial is set only when that popup closes.
    /// </summary>
    void NickNameTutorial()
    {
        StopCoroutine("waitFrame");
        Debug.Log("nick name tutorial start");

        APIAccessParameter param = new APIAccessParameter();
        param.m_nTutorialStep = (int)DataAgent.SubStep.Nickname;
        APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_SET_STEP, param);

        DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.Nickname);

        UIManager.ShowModal("PopupNameEdit", null, (Dictionary<string, object> dict) =>
	        {
	            MultiplayerSystem.Instance.isDoneNickNameTutorial = true;
	        });

    }

	/// <summary>
	/// Failure path: re-allows taps and reloads, and closes the spinner. The code doubles as the
	/// title's localization key. NO_NEED_TO_SHOW_ERROR closes the dialog silently; any other code
	/// is reported as a socket error and shown, and the dialog closes when the message is
	/// dismissed.
	/// </summary>
	public void CB_RequestLobbyFAIL( string code, string msg )
	{
		CanClickItem = true;
		RequestLobbyListFlag = true;

		Debug.Log( "CB_RequestLobbyFAIL" );
		UIManager.CloseOverlay( "Spinner" );

		Dictionary<string, object> data = new Dictionary<string, object>();

		string title = UIManager.LocalizeKey( code );
		data.Add( "Title", title );
		data.Add( "Message", msg );
		if( code == "NO_NEED_TO_SHOW_ERROR" )
		{
			Hide();
		}
		else
		{
			UIUtil.reportError( masterDataManager.REPORT_NET_ERROR.SOCKET_ERR,
				"CB_RequestLobbyFAIL",
				code, title, string.Empty
				 );

			UIManager.ShowModal( "ModalMessage", data, (Dictionary<string, object> s) => { Hide(); } );
		}
	}

	/// <summary>
	/// Loads a WidgetQuestParty for one party with AllEdit shown. CanPressWidget is a delegate
	/// rather than a bool, so the widget reads the current CanClickItem each time it asks.
	/// </summary>
	GameObject LoadQuestParty( int PartyIndex )
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("PartyNumber", PartyIndex);
		System.Func<bool> tapFunc = delegate {
			return this.CanClickItem;
		};
		dict.Add("CanPressWidget", tapFunc);
		dict.Add("hideBg", false );

		UIBase loaded = UIManager.LoadCommonWidget("WidgetQuestParty", dict);
		GameObject questParty = loaded.gameObject;

		GameObject AllEdit = questParty.transform.Find("wrap/AllEdit").gameObject;
		AllEdit.SetActive( true );

		return questParty;
	}

	/// <summary>
	/// Opens the pass-code popup for the selected party, with BackFromPassCode as its close
	/// callback. When IsMonsterFull returns false, the method goes straight to PassCodeJoinFail
	/// with ERROR_MONSTER keys, which also reports the error and reloads on close.
	/// </summary>
	public void OnPopUpCodeInput()
	{
		if( !CanClickItem ) return;

		CanClickItem = false;

		JoinedPartyNum = LastIndicatedNumber;

		if(!QuestManager.Instance.IsMonsterFull(JoinedPartyNum))
		{
			PassCodeJoinFail(UIManager.LocalizeTitleKey("ERROR_MONSTER"), UIManager.LocalizeKey("ERROR_MONSTER"));
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		System.Action<string> cb1 = PassCodeJoinSuccess;
		System.Action<string, string> cb2 = PassCodeJoinFail;
		data.Add( "joinSuccess_callBack", cb1);
		data.Add( "joinFail_callBack", cb2);
		data.Add( "deckNum", JoinedPartyNum );

		UIManager.ShowModal( "PopupMultiCodeInput", data, BackFromPassCode );
	}

	/// <summary>
	/// When IsShowAppSettingGuideForGPS is true, a modal that can open the app settings is used
	/// with the A6 text; otherwise a plain message shows the default tips. The second argument of
	/// each Localize call is its fallback text.
	/// </summary>
	public void OnTapTipsButton()
	{
		if( !CanClickItem ) return;
		CanClickItem = false;

		string hintModalKey = "ModalMessage";
		Dictionary<string, object> dataDic = new Dictionary<string, object>();
		string overridePopUpTitle = string.Empty;
		string overridePopUpMessage = string.Empty;
		if( !IsShowAppSettingGuideForGPS() )
		{
			dataDic.Add( "ConfirmText", UIManager.LocalizeKey( "BATTLEMENU_BUTTON1" ) );
		}
		else
		{
			hintModalKey = "ModalBrowsableMessage";
			overridePopUpTitle = UIManager.LocalizeTitleKey( "MULTI_JOIN_TIPS_A6", "ヒント" );
			overridePopUpMessage = UIManager.LocalizeKey( "MULTI_JOIN_TIPS_A6", "ルームに入れない際は、アプリの位置情報権限が許可されているか確認してください" );
			dataDic.Add( "ConfirmText", UIManager.LocalizeKey( "BTN_OPEN_APP_SETTING", "アプリ設定はこちら" ) );
			dataDic.Add( "OpenSType", ModalBrowsableMessage.OPEN_SETTING_TYPE.APP );
		}

		if( string.IsNullOrEmpty( overridePopUpTitle ) ) overridePopUpTitle = UIManager.LocalizeTitleKey( "MULTI_JOIN_TIPS", "ヒント" );
		if( string.IsNullOrEmpty( overridePopUpMessage ) ) overridePopUpMessage = UIManager.LocalizeKey( "MULTI_JOIN_TIPS", "ルームに入れない際は、端末設定の位置情報がONになっているか確認してください\nまたアプリの再起動をお試しください" );
		dataDic.Add( "Title", overridePopUpTitle);
		dataDic.Add( "Message", overridePopUpMessage );

		UIManager.ShowModal( hintModalKey, dataDic, (Dictionary<string, object> s) => { CanClickItem = true; } );
	}

	/// <summary>
	/// True only when the last GPS permission check was not granted, the SHOW_APPSETTING_GPS_PERMI
	/// switch is on, and either the rationale-only switch is off or
	/// ShouldShowRequestPermissionRationale is false. Any exception is logged and treated as false.
	/// </summary>
	private bool IsShowAppSettingGuideForGPS()
	{
		try
		{
			if( MultiplayerSystem.Instance.IsLastGPSPermission )
			{
				return false;
			}
			if(!masterDataManager.Instance.isEnableMultiPlay(masterDataManager.CTRL_MULTIPLAY.SHOW_APPSETTING_GPS_PERMI))
			{
				return false;
			}
			if(masterDataManager.Instance.isEnableMultiPlay(masterDataManager.CTRL_MULTIPLAY.SHOW_APPSETTING_GPS_PERMI_ONLY_RATIONALE)
			&& (NpGPSController.Instance.ShouldShowRequestPermissionRationale()))
			{
				return false;
			}
			return true;
		}
		catch(System.Exception ex)
		{
			UnityEngine.Debug.LogError(ex);
		}
		return false;
	}

	/// <summary>
	/// Called by the pass-code popup after a join. Unity's overloaded this == null is true once
	/// this dialog has been destroyed; in that case the joined lobby is left with empty callbacks.
	/// Otherwise the state becomes LOBBY and the lobby popup opens with the party and stage.
	/// Returning with DidQuit asks for a reload, which is still subject to the ReloadWaitTime
	/// check.
	/// </summary>
	private void PassCodeJoinSuccess( string code )
	{
		Debug.Log( "pass code join success" );
		CanClickItem = true;

		// The party is saved as last used only when MonsterManager.IsEmptyParty returns true for
		// it.
		if( MonsterManager.IsEmptyParty( JoinedPartyNum ) )
		{
			MonsterManager.SaveLastUsedParty( JoinedPartyNum );
		}

		if( this == null || gameObject == null )
		{
			MultiplayerSystem.Lobby.QuitLobby( (string res) => {}, (string res1, string res2) => {} );
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		data[ "selected_party" ] = JoinedPartyNum;
		data[ "dungeon_id" ] = MultiplayerSystem.Lobby.GetStageID();

        MultiplayerSystem.Instance.State = MultiplayerSystem.MultiplayerState.LOBBY;
		UIManager.ShowModal( "PopupMultiPlayerLobby", data, (Dictionary<string, object> ret)
			=> {
				Debug.Log( "Returned to lobby list" );
				CanClickItem = true;
				if( ret.ContainsKey( "DidQuit" ) )
				{
					Debug.Log( "Did quit" );
					RequestLobbyListFlag = true;
					Button_Reload( false, false );
				}
				});
	}

	/// <summary>
	/// Shared failure path for pass-code joins and for the monster check in OnPopUpCodeInput. The
	/// report carries UIUtil.reportJoinLobbyFailedType. On dismissal a connected game socket is
	/// reset, lobby popups are closed and a throttled reload is tried.
	/// </summary>
	private void PassCodeJoinFail( string titleKey, string msgKey )
	{
		CanClickItem = true;

		UIUtil.reportError( masterDataManager.REPORT_NET_ERROR.SOCKET_ERR,
							"PassCodeJoinFail",
							"FTYPE:" + UIUtil.reportJoinLobbyFailedType, titleKey, msgKey
						);

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add( "Title", titleKey );
		data.Add( "Message", msgKey );
		UIManager.ShowModal( "ModalMessage", data, (Dictionary<string, object> dict) =>
			{
				Debug.Log( "close button" );
				if( MultiplayerSystem.Socket != null && MultiplayerSystem.Socket.IsConnected )
				{
					Debug.Log( "call reset game socket" );
					MultiplayerSystem.Instance.ResetGameSocket();
				}
				Debug.Log( "call close lobby popups" );
				MultiplayerSystem.Lobby.CloseLobbyPopUps();
                Debug.Log("reload button call ");
                Button_Reload( false, false );
			});
	}

	/// <summary>
	/// Close callback of the pass-code popup; it returns at once when the state is already GAME. A
	/// non-empty livingPassCode starts a code search immediately, with true as the last argument.
	/// The key igRel ends the method there. Without it, Button_Reload also runs and takes the
	/// pass-code branch while a code is set, and any exception it throws is only logged.
	/// </summary>
	private void BackFromPassCode( Dictionary<string, object> dict )
	{
		if( MultiplayerSystem.Instance.State == MultiplayerSystem.MultiplayerState.GAME )
		{
			return;
		}
		
		CanClickItem = true;

		if( dict != null )
		{
			if( dict.ContainsKey( "livingPassCode" ) &&
			    SetLivingPassCode( UIUtil.GetData<string>(dict, "livingPassCode", null) ) )
			{
				MultiplayerSystem.Lobby.RoomType = MultiplayerLobbySystem.ROOM_TYPE.NORMAL;
				MultiplayerSystem.Lobby.RequestLobbyListByPassCode(
					m_livingPassCode,
					LastIndicatedNumber,
					new System.Action<string>( CB_RequestLobbyOK ),
					new System.Action<string, string>( CB_RequestLobbyFAIL ),
					true
				);
			}
			if( dict.ContainsKey( "igRel" ) ) return;
		}
		try{
		Button_Reload( false, false );
		}catch(System.Exception e){
				Debug.Log(e.Message);
			}
	}

	/// <summary>
	/// Allows taps only when the selected party has at least one monster; a null party or a null
	/// monster list counts as empty.
	/// </summary>
	void ToogleButton()
	{
		bool isEmptyParty = true;
		UIMonsterParty party = Singleton<MonsterManager>.Instance.monsterPartyList[LastIndicatedNumber];
		if( party != null && party.monsterData != null && party.monsterData.Count > 0 )
		{
			isEmptyParty = false;
		}
		CanClickItem = !isEmptyParty;
	}

	/// <summary>
	/// Builds the indicator with one bulb per deck in the current group, capped at DeckNumTotalMax.
	/// It moves the indicator to the no-blur layer, sets its panel depth and parents it to this
	/// dialog.
	/// </summary>
	void LoadPartyIndicator()
	{
		int deckNum = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
		if( deckNum > MonsterManager.DeckNumTotalMax )
		{
			deckNum = MonsterManager.DeckNumTotalMax;
		}

		UIBase indicator = UIManager.LoadCommonWidget( "PartyIndicator", null );
		PartyIndicator = indicator.GetComponent<PageIndicator>();
		PartyIndicator.BuildIndicator( deckNum, 4, true, null );
		UIUtil.RecursiveLayerChange( indicator.gameObject.transform, UIManager.LayerNoBlur );
		SetPanelDepthByParent( indicator.gameObject.GetComponent<UIPanel>(), 1 );
		NGUITools.AddChildWithoutInstantiate( gameObject, indicator.gameObject );
	}

	/// <summary>
	/// Adds or removes bulbs to match the capped deck count. With 4 bulbs, 5 decks passes +1, 3
	/// decks passes -1, and 4 decks passes 0.
	/// </summary>
	void UpdatePartyIndicator()
	{
		int deckNum = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;
		if( deckNum > MonsterManager.DeckNumTotalMax )
		{
			deckNum = MonsterManager.DeckNumTotalMax;
		}

		int diff = deckNum - PartyIndicator.BulbCount;
		PartyIndicator.AddSubIndicator( diff );
	}

	/// <summary>
	/// The monster id comes from the event difficulty matching the stage's difficulty when there is
	/// one, and otherwise from the stage's boss. The widget and its panel depths are set up only
	/// when nothing is cached, so a repeat tap on the same stage reuses the old widget and ignores
	/// the new dictionary. _cb runs when the sub-pop closes.
	/// </summary>
	public void OnTapAdventHint( int _stageId, System.Action _cb = null )
	{
		if( !CanClickItem ) return;
		CanClickItem = false;

		if( m_loadedSubPopStageId != _stageId )
		{
			RemoveSubPopBossCapture();
		}
		m_loadedSubPopStageId = _stageId;

		m_cbSubPopClosed = _cb;

		WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData( _stageId );
		WorldEventInfo eventData = null;
		WorldEventDifficultyInfo diffInfo = null;
		int difficulty = -1;
		if( stageData != null )
		{
			difficulty = stageData.difficulty;
		}
		eventData = masterDataManager.Instance.getWorldEventInfo( _stageId );
		if( eventData != null ) diffInfo = eventData.GetDifficultyInfo( difficulty );
		if( diffInfo != null )
		{
			WQPC.SetForAdventHint( _stageId, diffInfo.MonsterId );
		}
		else
		{
			WQPC.SetForAdventHint( _stageId, stageData.bossMonsterID );
		}

		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add( "stageId", _stageId );
		dict.Add( "IsMulti", true );
		dict.Add( "IsGuest", true );
		if( diffInfo != null )
		{
			dict.Add( "MonsterID", diffInfo.MonsterId );
			dict.Add( "WorldEventDifficultyInfo", diffInfo );
			dict.Add( "NeedTitle", true );
		}
		else
		{
			dict.Add( "NeedTitle", true );
		}
		m_subPopAdventBossCapture.SetActive( true );

		if( m_loadedSubPopWidget == null )
		{
			UIBase widget = UIManager.LoadCommonWidget( "UIPrefabs/WidgetAdventBossCapture", dict, m_rootWidgetAdventBossCapture.transform );
			widget.SetParent( this );

			SetPanelDepthByParent( m_subPopAdventBossCapture.GetComponent<UIPanel>(), 2 );

			// Related panels are stacked just above the sub-pop in array order. With the sub-pop
			// at depth 12, elements 0, 1 and 2 get 13, 14 and 15.
			for( int i = 0; i < m_relatedSubPopAdventBossPanel.Length; i++ )
			{
				m_relatedSubPopAdventBossPanel[ i ].depth = i + 1 + m_subPopAdventBossCapture.GetComponent<UIPanel>().depth;
			}

			m_loadedSubPopWidget = widget;
		}

		m_animation.Play( "BossCapture_open" );
		StartCoroutine( CoPostProcessSubPop() );
	}

	public override void OnChildHide( UIBase child )
	{
		// Any child window hiding closes the sub-pop, subject to the lock check.
		OnTapCloseSubPopBossCapture();
	}

	IEnumerator CoPostProcessSubPop()
	{
		// The scroll view reset waits for the end of the frame, so it happens after the sub-pop
		// has been activated and its opening animation started.
		yield return new WaitForEndOfFrame();

		m_sclViewSubPopAdventBoss.ResetPosition();
	}

	public void OnTapCloseSubPopBossCapture()
	{
		// Ignored while the hint window reports a lock. The stored callback is not cleared here;
		// it stays until the next OnTapAdventHint replaces it.
		if( IsLockedSubPop() ) return;

		m_animation.Play( "BossCapture_close" );
		m_subPopAdventBossCapture.SetActive( false );
		if( m_cbSubPopClosed != null ) m_cbSubPopClosed();
		WQPC.SetForAdventHint(0,0);
		CanClickItem = true;
	}

	private void RemoveSubPopBossCapture()
	{
		// Clearing the reference makes the next OnTapAdventHint load a fresh widget.
		if( m_loadedSubPopWidget == null ) return;

		Destroy( m_loadedSubPopWidget.gameObject );
		m_loadedSubPopWidget = null;
	}

	public bool IsLockedSubPop()
	{
		// Reports a lock only while a widget exists, the sub-pop is active and its
		// WindowAdventHint reports IsLocked.
		if( m_loadedSubPopWidget == null || !m_subPopAdventBossCapture.activeSelf ) return false;

		return m_loadedSubPopWidget.transform.transform.GetComponent<WindowAdventHint>().IsLocked();
	}
}
