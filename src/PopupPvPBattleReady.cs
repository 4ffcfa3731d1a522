/*
 * Runs the PvP matchmaking popup from lobby creation through to the battle screen. Initialize
 * branches on the current PvP type to request a lobby, then builds the player's party and a
 * roulette widget for the opponent. Arena lobbies depend on the join type; championship lobbies
 * take bets from the popup data. When a lobby is created, matchmaking starts. A match locks
 * closing and reveals the opponent, and unless ready-button mode is on, it charges life on random
 * matches and switches to ScreenBattle five seconds later. _Hide will not close the window while
 * m_LockClose is set or a lobby request is still pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using static PvPInfomation.StaterData;

public class PopupPvPBattleReady : UIWindow
{
	public PopupPvPBattleReady () : base () {}

	/*====================================================================================================*/
	/*																								GETTERS*/
	/*============================================================================( GETTERS / SETTERS )==*/

	public bool IsMatchingSuccess { get { return m_LockClose; } }
	/// <summary>
	/// IsMatchingSuccess above returns m_LockClose, which DoLock sets (on a match, or when EntryPvP
	/// invokes it) and UnLock clears. TimeOutCounter mirrors the lobby's SelectionCount and is
	/// refreshed by Update every frame while the countdown label exists.
	/// </summary>
	public float TimeOutCounter { get { return m_TimeOutCounter; } }
	/// <summary>
	/// Read from the "RentalDeck" data entry and null when absent. Lobby requests send its id, or 0
	/// without a deck, and LoadUserParty passes the object itself to the party widget.
	/// </summary>
	public RentalDeckDetail RentalDeck { get; private set; }

	// Use this for initialization
	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		// Lobby creation and PreUI run inside the type-specific init, before the rest of this
		// method. The enemy title hiding and flag resets below therefore happen after those calls.
		// Any PvP type other than arena or championship returns right after the rental deck is
		// read, leaving background and widgets untouched.
		base.Initialize (data, cb);
		// デッキ選択が仕様変更によりレンタルのみになったので、生成時にここで取ってきておく
		this.RentalDeck = this.GetData<RentalDeckDetail>("RentalDeck", null);

		// MEMO: New PVP
		switch (PvPSystem.PvPInfo.CurrentPvPType)
		{
			case PvPInfomation.PvPType.BATTLE_ARENA:
				InitForArena();
				break;
			case PvPInfomation.PvPType.CHAMPIONSHIP:
				InitForChampionship();
				break;
			default:
				return;
		}

		// 背景の切り替え
		SetUpBG(PvPSystem.PvPInfo.CurrentPvPType);

		// イベント称号の有無でアニメの表示のOn/Off
		m_enemyNameFrame.gameObject.SetActive(false);
		// These enemy title parts start hidden; PlayEnemyPartyAnimation re-enables the name frame
		// once an opponent is known.
		m_enemyMainTitleTexture.gameObject.SetActive(false);
		m_enemyEventTitleTexture.gameObject.SetActive(false);
		m_enemySubTitleTexture.gameObject.SetActive(false);
		m_enemyTitleLabel.gameObject.SetActive(false);


		// Starts at the last used party and follows party changes in the holder. RequestQuitLobby
		// saves it back as the last used party when that party is not empty.
		m_CenterIndex = DataAgent.Instance.LastUsedParty;

		m_IsBattleReady = false;
		m_IsShowMoreDeck = false;
		m_IsCalledCancel = false;

		WindowIndicator WI = UIManager.GetWindow ("WindowIndicator") as WindowIndicator;
		if (WI != null) {
			m_header = WI.header;
		}

		// Marks another UI as active for the gesture manager; RequestQuitLobby calls SwipeReset on
		// the way out.
		GestureManager.Instance.IsOtherUI = true;

		if (m_ReadyButtonObj != null) {

			m_ReadyButtonObj.SetActive (false);
		}

		if (m_CountTimerObj != null) {
			
			// The label is cached here. Update writes the countdown into it, and MatchingSuccess
			// only shows the timer object when this cache is non-null.
			m_CountTimerLabel = m_CountTimerObj.GetComponent<UILabel> ();
			m_CountTimerObj.SetActive (false);
		}

		if (m_PartyHolderPNL != null) {
			
			// The indicator sits 93 units below the party holder panel, so a holder at (0, 120)
			// puts it at (0, 27).
			m_PartyIndicatorPosition = new Vector2 (m_PartyHolderPNL.gameObject.transform.localPosition.x, m_PartyHolderPNL.gameObject.transform.localPosition.y - 93f);
		}

		if (m_EnemyPartyBtn != null) {
			
			m_EnemyPartyBtn.SetActive (false);
		}

		if (EnemyIconObj != null) {

			EnemyIconObj.SetActive (false);
		}

		if (m_HigherRankObj != null) {
			
			m_HigherRankObj.SetActive (false);
		}

		if (m_LowerRankObj != null) {
			
			m_LowerRankObj.SetActive (false);
		}

		UIUtil.SetActive (m_enemyRibbonObj, false);

		// Arrows are shown only in ready-button mode, the same mode in which PreUI loads the party
		// holder that can change parties.
		if (PvPSystem.Instance.isShowReadyButton) {

			if (m_RightArrow != null) {

				m_RightArrow.SetActive (true);
			}

			if (m_LeftArrow != null) {

				m_LeftArrow.SetActive (true);
			}

		} else {

			if (m_RightArrow != null) {

				m_RightArrow.SetActive (false);
			}

			if (m_LeftArrow != null) {

				m_LeftArrow.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Runs only when the popup data has a JoinType entry, stored as an int and cast to JOIN_TYPE.
	/// Without that entry no lobby is requested and PreUI is not called.
	/// </summary>
	private void InitForArena()
	{
		if (m_data.ContainsKey("JoinType"))
		{
			m_joinType = (PvPInfomation.JOIN_TYPE)((int)m_data["JoinType"]);

			CreateLobbyForArena();

			UIUtil.SetActive(this.m_LogoRoot, false);

			this.m_BattleArenaLabel.gameObject.SetActive(true);
			PreUI ();
		}
	}

	/// <summary>
	/// Championship always requests a lobby and shows the championship logo, and the league sprite
	/// is picked from the user's league level.
	/// </summary>
	private void InitForChampionship()
	{
		CreateLobbyForChampionship();

		UIUtil.SetActive(this.m_LogoRoot, true);
		ChampionshipUtil.LoadLogo(this.m_LogoRoot, null);

		switch (masterDataManager.Instance.userDataInfo.LeagueLevelType) {
		case PvPInfomation.LeagueLevelType.ROOKIE:
			this.m_LeagueLevelLogo.spriteName = "PVP_Large_Text_Rookie";
			break;
		case PvPInfomation.LeagueLevelType.VETERAN:
			this.m_LeagueLevelLogo.spriteName = "PVP_Large_Text_Veteran";
			break;
		default:
			UIUtil.SetActive(this.m_LeagueLevelLogo.gameObject, false);
			break;
		}

		PreUI ();
	}

	/// <summary>
	/// Activates the background and caution objects matching the type and resizes the window
	/// background to that type's size. The defaults are 640x800 for arena and 640x850 for
	/// championship. The activeSelf checks also skip resizing when a background object is
	/// unassigned.
	/// </summary>
	private void SetUpBG(PvPInfomation.PvPType _type)
	{
		// アリーナ版　拡大

		UIUtil.SetActive (this.m_BG_Arena, _type == PvPInfomation.PvPType.BATTLE_ARENA);
		UIUtil.SetActive (this.m_Countion_Arena, _type == PvPInfomation.PvPType.BATTLE_ARENA);

		// サイズ変更
		if (m_BG_Arena != null && m_BG_Arena.activeSelf)
		{
			m_windowBg.width = (int)m_bgSizeAreana.x;
			m_windowBg.height = (int)m_bgSizeAreana.y;
		}


		// チャンピオンシップ対応
		UIUtil.SetActive (this.m_BG_Championship, _type == PvPInfomation.PvPType.CHAMPIONSHIP);
		UIUtil.SetActive (this.m_Countion_Championship, _type == PvPInfomation.PvPType.CHAMPIONSHIP);
		UIUtil.SetActive(this.m_LeagueLevelLogo.gameObject, _type == PvPInfomation.PvPType.CHAMPIONSHIP);

		// サイズ変更
		if (m_BG_Championship != null && m_BG_Championship.activeSelf)
		{
			m_windowBg.width = (int)m_bgSizeChamp.x;
			m_windowBg.height = (int)m_bgSizeChamp.y;
		}
	}

	/// <summary>
	/// Championship lobbies are always GROUP rooms with a free key. betLife and betNum come from
	/// the popup data and default to 0, and rentalDeckId stays 0 when no rental deck was passed.
	/// </summary>
	private void CreateLobbyForChampionship()
	{
		PvPSystem.PvPInfo.InitializeData (PvPInfomation.PvPType.CHAMPIONSHIP);
		int betLife = UIUtil.GetData<int> (m_data, "betLife", 0);
		int betNum = UIUtil.GetData<int> (m_data, "betNum", 0);
		int rentalDeckId = 0;
		if (this.RentalDeck != null) rentalDeckId = this.RentalDeck.rentalDeckId;

		var _setting = new PvPInfomation.LobbyInfo.LobbySetting ();
		_setting.st_LobbyType = PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.GROUP;
		_setting.st_LobbyPreference = PvPInfomation.LobbyInfo.ARENA_ROOM_PREFERENCE.NONE;
		_setting.st_LobbyMood = PvPInfomation.LobbyInfo.ARENA_ROOM_MOOD.NONE;
		_setting.st_LobbyKeyConf = PvPInfomation.LobbyInfo.ARENA_ROOM_KEY_CONF.FREE;
		_setting.BetLife = betLife;
		_setting.BetNum = betNum;

		PvPSystem.LobbyInfo.SetLobbyDetail (_setting);

		m_IsFinishedTryCreateLobby = false;
		// The pending flag is cleared right before the request. _Hide then refuses to close until
		// LobbyCreateSuccess, LobbyCreateFail or FinishTryCreateLobby sets it again.
		PvPSystem.PvPLobby.CreateLobby (DataAgent.Instance.LastUsedParty, LobbyCreateSuccess, LobbyCreateFail, FinishTryCreateLobby, rentalDeckId);
	}

	/// <summary>
	/// The room settings follow m_joinType. Private create and private join use a PRIVATE room with
	/// a locked key, and random create uses a PUBLIC room with a free key. NONE or any other value
	/// sends no request.
	/// </summary>
	private void CreateLobbyForArena()
	{
		// Cleared first so that only the NONE branch or a lobby callback can set it back.
		m_IsFinishedTryCreateLobby = false;
		PvPSystem.PvPInfo.InitializeData(PvPInfomation.PvPType.BATTLE_ARENA);

		int rentalDeckId = 0;
		if (this.RentalDeck != null) rentalDeckId = this.RentalDeck.rentalDeckId;

		var _setting = new PvPInfomation.LobbyInfo.LobbySetting ();
		switch (m_joinType)
		{
			case PvPInfomation.JOIN_TYPE.PRIVATE_CREATE_ROOM:
				
				_setting.st_LobbyType = PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PRIVATE;
				_setting.st_LobbyPreference = PvPInfomation.LobbyInfo.ARENA_ROOM_PREFERENCE.NONE;
				_setting.st_LobbyMood = PvPInfomation.LobbyInfo.ARENA_ROOM_MOOD.NONE;
				_setting.st_LobbyKeyConf = PvPInfomation.LobbyInfo.ARENA_ROOM_KEY_CONF.LOCK;
				PvPSystem.LobbyInfo.SetLobbyDetail (_setting);
				PvPSystem.PvPLobby.CreateLobby (DataAgent.Instance.LastUsedParty, LobbyCreateSuccess, LobbyCreateFail, FinishTryCreateLobby, rentalDeckId);
				break;

			case PvPInfomation.JOIN_TYPE.PRIVATE_JOIN:
			{
				_setting.st_LobbyType = PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PRIVATE;
				_setting.st_LobbyPreference = PvPInfomation.LobbyInfo.ARENA_ROOM_PREFERENCE.NONE;
				_setting.st_LobbyMood = PvPInfomation.LobbyInfo.ARENA_ROOM_MOOD.NONE;
				_setting.st_LobbyKeyConf = PvPInfomation.LobbyInfo.ARENA_ROOM_KEY_CONF.LOCK;
				PvPSystem.LobbyInfo.SetLobbyDetail (_setting);

				
				// Joins using the first entry of the friend lobby list. With an empty list,
				// LobbyCreateFail raises the creation error dialog, and the request below is still
				// sent with this default-constructed FriendLobbyInfo.
				var _lobbyInfo = new PvPInfomation.LobbyInfo.FriendLobbyInfo();

				if (PvPSystem.Instance.PvPFriendLobbyInfoList.Count > 0) {

					_lobbyInfo = PvPSystem.Instance.PvPFriendLobbyInfoList[0];
				} else {

					LobbyCreateFail(UIManager.LocalizeTitleKey("PVP_CREATE_LOBBY_ERROR_MESSAGE"), 
						UIManager.LocalizeKey("PVP_CREATE_LOBBY_ERROR_MESSAGE"));
				}

				PvPSystem.PvPLobby.CreateLobbyForFriend (
						DataAgent.Instance.LastUsedParty, _lobbyInfo, LobbyCreateSuccess, LobbyCreateFail, FinishTryCreateLobby, rentalDeckId);
				break;
			}

			case PvPInfomation.JOIN_TYPE.RANDOM_CREATE_ROOM:
				_setting.st_LobbyType = PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PUBLIC;
				_setting.st_LobbyPreference = PvPInfomation.LobbyInfo.ARENA_ROOM_PREFERENCE.NONE;
				_setting.st_LobbyMood = PvPInfomation.LobbyInfo.ARENA_ROOM_MOOD.NONE;
				_setting.st_LobbyKeyConf = PvPInfomation.LobbyInfo.ARENA_ROOM_KEY_CONF.FREE;
				PvPSystem.LobbyInfo.SetLobbyDetail (_setting);
				PvPSystem.PvPLobby.CreateLobby (DataAgent.Instance.LastUsedParty, LobbyCreateSuccess, LobbyCreateFail, FinishTryCreateLobby, rentalDeckId);
				break;

			case PvPInfomation.JOIN_TYPE.NONE:
			// No request is made here, so the pending flag is set directly and _Hide can still
			// close the window.
			default:
				// 何もしない
				m_IsFinishedTryCreateLobby = true;
				break;
		}	
	}

	/// <summary>
	/// Builds the popup's static content: the player's party, the enemy matching widget, and the
	/// player's class icon, name frame and title. In ready-button mode the party is a changeable
	/// holder; otherwise it is a fixed widget. This runs from the type-specific init, after the
	/// lobby request has been sent.
	/// </summary>
	private void PreUI()
	{
		GO_Password.SetActive (false);
		if (PvPSystem.Instance.isShowReadyButton) {

			LoadPartyHolder ();
		} else {

			LoadUserParty();
		}
		LoadEnemyParty ();

		if (this.ClassIcon != null)
		{
			PvPUserClassInfo.SetupClassIcon(ClassIcon, masterDataManager.Instance.userDataInfo.ClassId);
		}

		User_Name.text = masterDataManager.Instance.userDataInfo.Name;
		this.m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(masterDataManager.Instance.userDataInfo.FrameId);
		var userEvent = m_userEventTitleTexture;
		UserTitle.SetupTitle (this.m_userTitleLabel, this.m_userMainTitleTexture, this.m_userSubTitleTexture, masterDataManager.Instance.userDataInfo.TitleId, false, userEvent, this.m_userFreeTitleTexture);

		switch (m_joinType)
		{
			case PvPInfomation.JOIN_TYPE.PRIVATE_CREATE_ROOM:
				break;
			case PvPInfomation.JOIN_TYPE.PRIVATE_JOIN:
				break;
			case PvPInfomation.JOIN_TYPE.RANDOM_CREATE_ROOM:
				break;
			case PvPInfomation.JOIN_TYPE.NONE:
			default:
				break;
		}
	}

	/// <summary>
	/// Builds a page indicator with one page per deck in the current group. It moves the indicator
	/// to the no-blur layer, sets its panel depth relative to this window, and parents it here
	/// before positioning it.
	/// </summary>
	private void LoadPartyIndicator()
	{
		int Num = masterDataManager.Instance.userDataInfo.CurrentDeckNumByGrp;

		UIBase widget = UIManager.LoadCommonWidget ("PartyIndicator");
		PartyIndicator = widget.GetComponent<PageIndicator> ();
		PartyIndicator.BuildIndicator (Num, 4, true);

		UIUtil.RecursiveLayerChange(widget.gameObject.transform, UIManager.LayerNoBlur);

		SetPanelDepthByParent (widget.gameObject.GetComponent<UIPanel> (), 1);

		NGUITools.AddChildWithoutInstantiate (gameObject, widget.gameObject);
		PartyIndicator.AdjustPosition (m_PartyIndicatorPosition.x, m_PartyIndicatorPosition.y);
	}

	private void LoadPartyHolder()
	{
		StartCoroutine (_LoadPartyHolder());
	}

	private IEnumerator _LoadPartyHolder()
	{
		// Waits two frames and then until IsAnimationPlaying reports false before the party holder
		// is built.
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

		while (IsAnimationPlaying ())
		{
			yield return new WaitForEndOfFrame ();
		}

		// The indicator must exist before UpdateQuestParty, because the swipe callback below
		// updates it.
		LoadPartyIndicator ();
		QuestManager.Instance.ResetQuestParty ();

		QuestManager.QuestPartySetting _Setting = new QuestManager.QuestPartySetting (
			false,
			false,
			true,
			true,
			0,
			false,
			WidgetQuestParty.BG_IMAGE.DEFAULT,
			false,
			Singleton<MonsterManager>.Instance.SeasonalPowerUpDic,
			EventData.EVENT_TYPE.NONE,
			true
		);

		WQPC = QuestManager.Instance.getQuestPartyContainer (_Setting);

		WQPC.ChangeParent (m_PartyWrap);
		// The callback receives a total party index and converts it to the per-group index for the
		// indicator. It records the index in m_CenterIndex and saves it as the last used party
		// unless that party is empty.
		WQPC.UpdateQuestParty (
			(totalPartyIdx) => 
			{
				PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(totalPartyIdx), true);
				m_CenterIndex = totalPartyIdx;
				if(!MonsterManager.IsEmptyParty(totalPartyIdx)) MonsterManager.SaveLastUsedParty (totalPartyIdx);
			},
			false);
		PartyIndicator.AdjustPosition (m_PartyIndicatorPosition.x, m_PartyIndicatorPosition.y);
		// indicator update to LastUseParty
		PartyIndicator.UpdateIndicator(userData.ConvertTotalPartyIdxToByGrp(DataAgent.Instance.LastUsedParty), true);

		// The holder panel gets its depth after the container is reparented into it, so both draw
		// relative to this window.
		SetPanelDepthByParent (m_PartyHolderPNL, 1);
	}

	/// <summary>
	/// Shows the last used party under Player_Wrap as a fixed widget whose CanPressWidget predicate
	/// always returns false. Monster data and parties are refreshed before the widget is built.
	/// </summary>
	private void LoadUserParty()
	{
		QuestManager.QuestPartySetting _Setting = new QuestManager.QuestPartySetting (
			false,
			false,
			true,
			true,
			0,
			false,
			WidgetQuestParty.BG_IMAGE.DEFAULT,
			false,
			Singleton<MonsterManager>.Instance.SeasonalPowerUpDic,
			EventData.EVENT_TYPE.NONE,
			false
		);

		MonsterManager.UpdateMonsterData();
		MonsterManager.UpdateMonsterParty();

		Dictionary<string, object> _userPartydata = new Dictionary<string, object>();

		System.Func<bool> _userPartyClickEvent = new System.Func<bool>(() => {
			return false;
		});

		_userPartydata.Add("CanPressWidget", _userPartyClickEvent);
		_userPartydata.Add("PartyNumber", DataAgent.Instance.LastUsedParty);
		_userPartydata.Add("hideBg", true);
		_userPartydata.Add("hideSA", true);
		_userPartydata.Add("PowerUpDic", Singleton<MonsterManager>.Instance.SeasonalPowerUpDic);
		// The rental deck is passed through as is, including null.
		_userPartydata.Add("RentalDeck", this.RentalDeck);

		UIBase WQP = UIManager.LoadCommonWidget ("WidgetQuestParty", _userPartydata);
		WidgetQuestParty component = (WidgetQuestParty)WQP;
		component.TutorialMode (true);
		component.SetPartyGUISetting (_Setting);
		component.UpdateParty (true);
		component.LoadArtifactSlotWidget ();

		NGUITools.AddChildWithoutInstantiate(this.Player_Wrap, WQP.gameObject);
	}

	/// <summary>
	/// Creates the roulette widget under Matching_Wrap and registers FinishRoulette for when its
	/// animation stops. Private rooms hide the wrap, and random rooms show it and start the
	/// roulette sound. Championship shows it and starts the sound regardless of join type. With
	/// NONE in arena, the wrap is left as it was.
	/// </summary>
	private void LoadEnemyParty()
	{
		UIBase widget = UIManager.LoadCommonWidget ("WidgetPvPMatchingParty");
		WMP = (WidgetPvPMatchingParty)widget;
		NGUITools.AddChildWithoutInstantiate (this.Matching_Wrap, WMP.gameObject);

		WMP.RegisterStopAnimationCallBack (FinishRoulette);
		SetPanelDepthByParent (WMP.GetPanel, 1);

		switch (m_joinType) {
			case PvPInfomation.JOIN_TYPE.PRIVATE_JOIN:
			case PvPInfomation.JOIN_TYPE.PRIVATE_CREATE_ROOM:
				Matching_Wrap.SetActive (false);
				break;
			case PvPInfomation.JOIN_TYPE.RANDOM_CREATE_ROOM:
				Matching_Wrap.SetActive (true);
				WMP.SE_RouletteStart ();
				break;
		}

		if (PvPSystem.PvPInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP) {

			Matching_Wrap.SetActive (true);
			WMP.SE_RouletteStart ();
		}
	}

	/// <summary>
	/// Called from MatchingSuccess only in ready-button mode. Nothing starts when the roulette
	/// widget was never created.
	/// </summary>
	private void StartRoulette()
	{
		Debug.Log ("ReStartRoulette is called!!!!!!");

		if (WMP != null) {
			StartCoroutine (_StartAfterSomeSec ());
		}
	}

	/// <summary>
	/// Runs when the roulette widget's animation stops. When the opponent is not shown as a real
	/// user, it switches to the CPU icon and label and hides both rank badges. Otherwise the ribbon
	/// shows the enemy rank label.
	/// </summary>
	private void FinishRoulette()
	{
		UIUtil.SetActive (m_enemyRibbonObj, true);

		// ルーレット済み＝絶対非リアルユーザー
		if (!PvPSystem.PvPInfo.ShowVsRealUserDisplay ()) {

			UIUtil.SetActive (EnemyIconObj, true);
			UIUtil.SetActive (m_HigherRankObj, false);
			UIUtil.SetActive (m_LowerRankObj, false);
			this.EnemyClassIcon.spriteName = CPU_spriteName;
			this.m_enemyRibbonLabel.text = UIManager.LocalizeKey("ARENA_CPU");
		} else {

			this.m_enemyRibbonLabel.text = UIManager.LocalizeKey("RANKING_ENEMYRANK");
		}
	}

	/// <summary>
	/// Fills in the opponent, waits five seconds for the roulette, then swaps the roulette widget
	/// for a light party container and starts cycling it. The cycle is started by name because
	/// StopCoroutine with a string, as used by OnCancel and StartBattle, only stops coroutines
	/// started that way.
	/// </summary>
	private IEnumerator _StartAfterSomeSec()
	{
		if (WMP != null) {
			PlayEnemyPartyAnimation ();
		}

		/* wait for animation complete */
		yield return new WaitForSeconds (5f);

		SetEnemyWidgetQuestParty ();

		WMP.gameObject.SetActive (false);
		Destroy (WMP.GetPanel);
		Destroy (WMP);

		StartCoroutine ("_StartPartyAnimation");
	}

	/// <summary>
	/// Moves the enemy party one step left each second until OnCancel sets m_IsCalledCancel or the
	/// coroutine is stopped by name. Steps are skipped while m_IsShowMoreDeck or m_IsBattleReady is
	/// set, or while the container is still null.
	/// </summary>
	private IEnumerator _StartPartyAnimation()
	{
		while (!m_IsCalledCancel) {

			if ( !m_IsShowMoreDeck && !m_IsBattleReady && WQPC_Enemy != null )
				WQPC_Enemy.MoveParty (WidgetQuestPartyContainerLight.DIRECTION.LEFT);
			
			yield return new WaitForSeconds (1f);
		}
	}

	/// <summary>
	/// Any unassigned required widget, or an empty opponent collection, leads to a Hide call and an
	/// early return. The opponent is always the first entry of OtherUserList, used as the key into
	/// OtherUsers for name, frame, title and class.
	/// </summary>
	private void PlayEnemyPartyAnimation()
	{
		if (!Matching_Wrap || !GO_Password || !Enemy_Name) {
			Hide ();
			return;
		}
		if (m_enemyNameFrame == null || m_enemyTitleLabel == null || EnemyClassIcon == null) {
			Hide ();
			return;
		}
		if (PvPSystem.PvPInfo == null || PvPSystem.PvPInfo.OtherUsers == null || PvPSystem.PvPInfo.OtherUsers.Count == 0) {
			Hide ();
			return;
		}
		if (PvPSystem.PvPInfo.OtherUserList == null || PvPSystem.PvPInfo.OtherUserList.Count == 0) {
			Hide ();
			return;
		}

		Matching_Wrap.SetActive (true);
		GO_Password.SetActive (false);

		Enemy_Name.text = PvPSystem.PvPInfo.OtherUsers[PvPSystem.PvPInfo.OtherUserList[0]].NickName;
		m_enemyNameFrame.gameObject.SetActive(true);
		this.m_enemyNameFrame.spriteName = UserFrame.GetNameFrameSprite(PvPSystem.PvPInfo.OtherUsers[PvPSystem.PvPInfo.OtherUserList[0]].frameId);
		var enemyEvent = m_enemyEventTitleTexture;
		UserTitle.SetupTitle (this.m_enemyTitleLabel, this.m_enemyMainTitleTexture, this.m_enemySubTitleTexture, PvPSystem.PvPInfo.OtherUsers[PvPSystem.PvPInfo.OtherUserList[0]].TitleID, false, enemyEvent, this.m_enemyFreeTitleTexture);

		// The enemy class icon is filled only when the opponent is displayed as a real user.
		if (EnemyIconObj != null && PvPSystem.PvPInfo.ShowVsRealUserDisplay()) {

			EnemyIconObj.SetActive (true);
			PvPUserClassInfo.SetupClassIcon (EnemyClassIcon, PvPSystem.PvPInfo.OtherUsers [PvPSystem.PvPInfo.OtherUserList [0]].ArenaClassID);
		}

		// Compares arena class IDs. With mine at 5 and theirs at 3, the higher-rank badge is
		// shown, and its T_Reward child is hidden in private rooms or championship. Both badges
		// are hidden when the IDs match or the opponent is not displayed as a real user.
		int _myClassID = PvPSystem.PvPInfo.MyStatus.ArenaClassID;
		int _otherClassID = PvPSystem.PvPInfo.OtherUsers [PvPSystem.PvPInfo.OtherUserList [0]].ArenaClassID;

		// リアルユーザー対戦向け
		if (_myClassID > _otherClassID && PvPSystem.PvPInfo.ShowVsRealUserDisplay()) {

			if (m_HigherRankObj != null) {

				m_HigherRankObj.SetActive (true);

				if (PvPSystem.LobbyInfo.LobbyType == PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PRIVATE ||
					PvPSystem.PvPInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP) {
					// プライベートとチャンピオンシップはジュエルがもらえるボーナスは無し
					m_HigherRankObj.transform.FindChild("T_Reward").gameObject.SetActive(false);
				}
			}

		} else if (_myClassID < _otherClassID && PvPSystem.PvPInfo.ShowVsRealUserDisplay()) {

			if (m_LowerRankObj != null) {
			}
		} else {

			if (m_HigherRankObj != null && m_HigherRankObj.activeSelf) {

				m_HigherRankObj.SetActive (false);
			}

			if (m_LowerRankObj != null && m_LowerRankObj.activeSelf) {

				m_LowerRankObj.SetActive (false);
			}
		}

		// WMPにアイコンをセットする
		switch(PvPSystem.PvPInfo.CurrentPvPType)
		{
			case PvPInfomation.PvPType.BATTLE_ARENA:
				SetArenaEnemyDeck();
				break;
			case PvPInfomation.PvPType.CHAMPIONSHIP:
				SetChampionshipEnemyDeck();
				break;
		}
	}

	/// <summary>
	/// For PRIVATE_JOIN, PRIVATE_CREATE_ROOM and RANDOM_CREATE_ROOM, this places one icon per enemy
	/// deck monster from the dungeon start data, index by index, then shows the party. Any other
	/// join type leaves the widget without icons.
	/// </summary>
	private void SetArenaEnemyDeck()
	{
		switch (m_joinType) {
			case PvPInfomation.JOIN_TYPE.PRIVATE_JOIN:
			case PvPInfomation.JOIN_TYPE.PRIVATE_CREATE_ROOM:
			case PvPInfomation.JOIN_TYPE.RANDOM_CREATE_ROOM:
			{
				var dungeonData = masterDataManager.Instance.worldQuestData.dungeonStartData;
				for (int i = 0; i < dungeonData.EnemyDeckMonsters.Length; ++i) {

					WMP.SetIcon (i, dungeonData.EnemyDeckMonsters [i]);
				}
				WMP.ShowMatchingParty ();
				break;
			}
		}
	}

	/// <summary>
	/// Same icon fill as the arena version, without checking the join type.
	/// </summary>
	private void SetChampionshipEnemyDeck()
	{
		var dungeonData = masterDataManager.Instance.worldQuestData.dungeonStartData;
		for (int i = 0; i < dungeonData.EnemyDeckMonsters.Length; ++i) {
			WMP.SetIcon (i, dungeonData.EnemyDeckMonsters [i]);
		}
		WMP.ShowMatchingParty ();
	}

	/// <summary>
	/// The path used outside ready-button mode, revealing the opponent with no roulette delay.
	/// </summary>
	private void PreGameStartAnimation()
	{
		this.PlayEnemyPartyAnimation ();
	}

	/// <summary>
	/// Builds the light container with "isMyParty" set to true, parents it to Matching_Wrap and
	/// updates it with no callback.
	/// </summary>
	private void SetEnemyWidgetQuestParty()
	{
		Dictionary<string, object> _setting = new Dictionary<string, object> ();

		_setting.Add ("isMyParty", true);

		var uibase = UIManager.LoadCommonWidget ("WidgetQuestPartyContainerLight", _setting);

		WQPC_Enemy = (WidgetQuestPartyContainerLight)uibase;
		WQPC_Enemy.ChangeParent (Matching_Wrap);
		WQPC_Enemy.UpdateQuestParty (null);
	}

	/// <summary>
	/// Marks creation finished and shows the pass key when a private room was created. It registers
	/// the force-quit and unlock handlers before entering matchmaking, so they are in place before
	/// any matching result can arrive.
	/// </summary>
	private void LobbyCreateSuccess()
	{
		m_IsFinishedTryCreateLobby = true;

		switch (m_joinType)
		{
			case PvPInfomation.JOIN_TYPE.PRIVATE_CREATE_ROOM:
				GO_Password.SetActive (true);
				T_Password.text = PvPSystem.LobbyInfo.LobbyPassKey;
				break;

			case PvPInfomation.JOIN_TYPE.NONE:
			case PvPInfomation.JOIN_TYPE.PRIVATE_JOIN:
			case PvPInfomation.JOIN_TYPE.RANDOM_CREATE_ROOM:
			default:
				// 何もしない
				break;
		}

		PvPSystem.PvPLobby.RegisterQuitMatchingCallBack (MathingFailForceQuit, UnLock);

		// ロビー作成に成功したらマッチングにいく
		EntryPvP ();
	}

	private void LobbyCreateFail(string _title, string _message)
	{
		// Creation counts as finished, so OnCancel, run when the dialog is confirmed, gets past
		// the pending check in _Hide.
		m_IsFinishedTryCreateLobby = true;
		ShowInputError(_title, _message, OnCancel);
	}

	/// <summary>
	/// Opens the PopupPvPCode modal with no data and no callback.
	/// </summary>
	public void OnCopyPassCode()
	{
		UIManager.ShowModal("PopupPvPCode", null, null);
	}

	/// <summary>
	/// Locks closing first, so Hide and _Hide return early from here on unless UnLock runs.
	/// Ready-button mode runs the roulette, then shows the ready button and countdown and sets the
	/// main state to SELECT. Otherwise the opponent is revealed at once, and the jingle and battle
	/// start run as coroutines.
	/// </summary>
	private void MatchingSuccess()
	{
		DoLock ();

		if (PvPSystem.Instance.isShowReadyButton) {

			StartRoulette();
		} else {

			PreGameStartAnimation ();
		}

		if (PvPSystem.PvPInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP) 
		{
			// The championship round comes from the "roundType" data entry, defaulting to
			// QUALIFYING.
			PvPSystem.PvPInfo.CurrentRoundType = UIUtil.GetData<PvPInfomation.RoundType> (m_data, "roundType", PvPInfomation.RoundType.QUALIFYING);
		}

		if (PvPSystem.Instance.isShowReadyButton) {

			// レディボタン
			if (m_ReadyButtonObj != null) {

				m_ReadyButtonObj.SetActive (true);
			}

			PvPSystem.PvPInfo.MyStatus.MAIN_STATE = PvPInfomation.MainState.SELECT;

			if (m_CountTimerObj != null && m_CountTimerLabel != null) {

				m_CountTimerObj.SetActive (true);
			}

		} else {

			// 対戦まで行ければライフコストが掛かる
			if (m_joinType == PvPInfomation.JOIN_TYPE.RANDOM_CREATE_ROOM) {

				// Life is charged here only when m_joinType is RANDOM_CREATE_ROOM.
				PlayLifeAnimation ();
			}

			// Unity's overloaded comparison makes this false for a destroyed component, so no
			// coroutines start on a destroyed popup.
			if (this != null 
				&& this.gameObject != null) {
				
				StartCoroutine (WaitAndPlayJingle ());
				StartCoroutine (StartBattle ());
			}
		}
	}

	public void OnReady()
	{
		Debug.Log ("On ready called!");
	}

	/// <summary>
	/// Also handed to EntryPvP as a callback, so matchmaking can lock closing before a match is
	/// reported.
	/// </summary>
	private void DoLock()
	{
		m_LockClose = true;

		if (CloseButton != null) {

			CloseButton.SetActive (false);
		}
	}

	/// <summary>
	/// Registered in LobbyCreateSuccess as a quit-matching handler. It restores the close button
	/// and lets _Hide proceed again.
	/// </summary>
	private void UnLock()
	{
		m_LockClose = false;

		if (CloseButton != null) {

			CloseButton.SetActive (true);
		}
	}

	/// <summary>
	/// Passed as the fourth callback of every CreateLobby call. It ends the pending state and shows
	/// the lobby creation error, whose confirmation runs OnCancel.
	/// </summary>
	private void FinishTryCreateLobby()
	{
		m_IsFinishedTryCreateLobby = true;
		string title = UIManager.LocalizeTitleKey("PVP_CREATE_LOBBY_ERROR_MESSAGE");
		string message = UIManager.LocalizeKey("PVP_CREATE_LOBBY_ERROR_MESSAGE");
		ShowInputError(title, message, OnCancel);
	}

	/// <summary>
	/// Does nothing when the stage needs no stamina. With NeedStamina 3, the header animates a loss
	/// of 3 at the depth of this popup's parent panel, and PvPConsumeLife(3) is applied.
	/// StartBattle clears the animation flags set here.
	/// </summary>
	private void PlayLifeAnimation()
	{
		// ライフのアニメーションを再生する
		int useLifePoint = PvPSystem.Instance.PvPStageDataObject.NeedStamina;
		if (useLifePoint > 0) {
			
			WindowIndicator WI = UIManager.GetWindow ("WindowIndicator") as WindowIndicator;
			Header _header = WI.header;

			GameObject goParent = base.transform.parent.gameObject;
			UIPanel panel = goParent.GetComponent<UIPanel> ();
			int depth = panel.depth;

			_header.AnimateLifeConsume (useLifePoint, null, depth);

			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_LIFE_DOWN, false, false, 3);

			DataAgent.Instance.IsLifeAnimation = true;
			DataAgent.Instance.PvPConsumeLife (useLifePoint);
		}
	}

	private void MatchingFail(string _title, string _message)
	{
		ShowInputError(_title, _message, OnCancel);
	}

	/// <summary>
	/// After the dialog this goes straight to RequestQuitLobby, which bypasses the lock and pending
	/// checks in _Hide.
	/// </summary>
	private void MathingFailForceQuit(string _title, string _message)
	{
		ShowInputError(_title, _message, RequestQuitLobby);
	}

	/// <summary>
	/// Handed to EntryPvP to ask whether to keep searching, with texts chosen by lobby type.
	/// "success" runs _continue, while "cancel" runs _close and then OnCancel. Any other or missing
	/// response does nothing.
	/// </summary>
	private void ShowCheckContinue(System.Action _continue, System.Action _close)
	{
		Dictionary<string, object> _check_data = new Dictionary<string, object> ();

		_check_data.Add ("Layout", ModalMessage.Layout.TWO_BUTTON);

		if (PvPSystem.LobbyInfo.LobbyType == PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PRIVATE) {
			_check_data.Add ("Title", UIManager.LocalizeTitleKey("PVP_MATCHING_FRIEND_NOT_FOUND", "[友達が見つかりません]"));
			_check_data.Add ("Message", UIManager.LocalizeKey ("PVP_MATCHING_FRIEND_NOT_FOUND", "[友達が見つからなかったようです。続けますか?]"));
		} else {
			_check_data.Add ("Title", UIManager.LocalizeTitleKey("PVP_MATCHING_ENEMY_NOT_FOUND", "[相手が見つかりません]"));
			_check_data.Add ("Message", UIManager.LocalizeKey ("PVP_MATCHING_ENEMY_NOT_FOUND", "[相手が見つからなかったようです。続けますか?]"));
		}

		UIManager.ShowModal ("ModalMessage", _check_data, (Dictionary<string, object> result) => {
			if (result.ContainsKey ("Response")) {
				string response = (string)result ["Response"];
				if (response.Equals ("success")) {
					_continue ();
				} else if (response.Equals ("cancel")) {
					_close ();
					this.OnCancel ();
				}
			}
		});
	}

	/// <summary>
	/// One-button modal. The optional action runs on any result the modal returns.
	/// </summary>
	private void ShowInputError(string title, string msg, System.Action action = null)
	{
		Dictionary<string, object> _data = new Dictionary<string, object> ();
		_data.Add ("Title", title);
		_data.Add ("Message", msg);
		_data.Add ("ConfirmText", UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));

		UIManager.ShowModal ("ModalMessage", _data, (Dictionary<string, object> result)=>{
			if (action != null)
			{
				action();
			}
		});
	}

	private void EntryPvP()
	{ 
		PvPSystem.PvPLobby.EntryPvP(MatchingSuccess, MatchingFail, DoLock, ShowCheckContinue);
	}

	/// <summary>
	/// After one second, a championship semifinal or final plays the quest battle BGM using the
	/// dungeon start data's id, loop and start. Every other case plays the PvP start jingle. The
	/// round is read from the data again with the same QUALIFYING default.
	/// </summary>
	private IEnumerator WaitAndPlayJingle()
	{
		yield return new WaitForSeconds (1f);

		PvPInfomation.RoundType round = UIUtil.GetData<PvPInfomation.RoundType> (m_data, "roundType", PvPInfomation.RoundType.QUALIFYING);
		bool _isChampionship = PvPSystem.PvPInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP;
		bool _beatBattleBGM = _isChampionship && (round == PvPInfomation.RoundType.SEMIFINALS || round == PvPInfomation.RoundType.FINAL);

		if (_beatBattleBGM) {
			// 準決勝以降はクエストのバトルBGMを流す
			var DSD = masterDataManager.Instance.worldQuestData.dungeonStartData;
			GameSoundManager.Instance.playBGM (GameSoundManager._SOUND_BGM._SOUND_BGM_BATTLE, DSD.bgm.bgmId, DSD.bgm.loop, DSD.bgm.start);
		} else {
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_START_QUEST);
		}
	}

	/// <summary>
	/// Waits five seconds and stops the party cycle in ready-button mode. It clears the life
	/// animation state from PlayLifeAnimation and sets PvP game mode. It drops the quit-matching
	/// callbacks registered in LobbyCreateSuccess, then changes to ScreenBattle with empty
	/// parameters.
	/// </summary>
	private IEnumerator StartBattle()
	{
		/* wait for animation complete */
		yield return new WaitForSeconds (5f);

		// レディボタンの場合のみ行う店発動クールチン
		if (PvPSystem.Instance.isShowReadyButton) {

			StopCoroutine ("_StartPartyAnimation");
		}

		DataAgent.Instance.IsLifeAnimation = false;
		DataAgent.Instance.AnimateLife = 0;

		GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_PVP;

		// マッチング成功したらコールバック解除
		PvPSystem.PvPLobby.ResetQuitMatchingCallBack ();

		Dictionary<string, object> param = new Dictionary<string, object> ();

		UIManager.ChangeScreen ("ScreenBattle", param, null);
	}

	public void OnMoreEnemyParty()
	{
	}

	/// <summary>
	/// Mirrors the lobby countdown every frame. The value is truncated for display, so 12.7 shows
	/// "12", while m_TimeOutCounter keeps 12.7.
	/// </summary>
	private void Update()
	{
		// カウント
		if (PvPSystem.LobbyInfo != null && m_CountTimerLabel != null) {
			m_CountTimerLabel.text = ((int)PvPSystem.LobbyInfo.SelectionCount).ToString ();
			m_TimeOutCounter = PvPSystem.LobbyInfo.SelectionCount;
		}
	}

	/// <summary>
	/// Setting m_IsCalledCancel also ends the _StartPartyAnimation loop; closing then goes through
	/// _Hide's checks.
	/// </summary>
	public void OnCancel()
	{
		if (PvPSystem.Instance.isShowReadyButton) {

			StopCoroutine ("_StartPartyAnimation");
		}

		m_IsCalledCancel = true;
		this._Hide ();
	}

	/// <summary>
	/// Returns while closing is locked or a lobby request is pending. Otherwise it asks the lobby
	/// whether it can quit, with RequestQuitLobby as the continuation.
	/// </summary>
	public void _Hide()
	{
		if (m_LockClose || !m_IsFinishedTryCreateLobby) return;

		Debug.Log ("hide called");

		// ロビー状態をチェックして終了する
		PvPSystem.PvPLobby.CheckCanQuit (RequestQuitLobby);
	}

	/// <summary>
	/// The back action follows the same checks as OnCancel's close.
	/// </summary>
	public override void OnBack() {
		_Hide ();
	}

	/// <summary>
	/// Only the lock blocks this. It quits the lobby and cancels matching, but unlike
	/// RequestQuitLobby it does not save the party, reset the quest party or reset swipes.
	/// </summary>
	public override void Hide (){
		if (m_LockClose) return;

		PvPSystem.PvPLobby.QuitLobby (false);
		PvPSystem.Instance.CancelMatching ();

		base.Hide ();
	}

	/// <summary>
	/// Ends with base.Hide, so the lock check in this class's Hide override is not applied here.
	/// </summary>
	private void RequestQuitLobby()
	{
		// 作成したルームを削除する
		PvPSystem.PvPLobby.QuitLobby (false);
		PvPSystem.Instance.CancelMatching ();

		// Keeps the party last centered in the holder, unless it is empty.
		if(!MonsterManager.IsEmptyParty(m_CenterIndex)) MonsterManager.SaveLastUsedParty (m_CenterIndex);

		// In ready-button mode the holder may have changed the displayed party, so the quest party
		// is reset.
		if (PvPSystem.Instance.isShowReadyButton) {

			// 表示変更したパーティを元に戻す
			QuestManager.Instance.ResetQuestParty();
		}

		Debug.LogWarning ("マッチングキャンセルしました。");

		GestureManager.Instance.SwipeReset();
		base.Hide();
	}

	public override void OnFinal ()
	{
		// The base finalizer runs only when Initialize found the indicator window and its header.
		if (m_header != null)
			base.OnFinal ();
	}

	private enum LOBBY_STATUS
	{
		NONE = 0,
		LOBBY_CREATE_REQUESTING,
		LOBBY_CREATED,
		MATCHING,
		BATTLE_READY,
	}

	[SerializeField]
	private UILabel T_Password;

	[SerializeField]
	private GameObject GO_Password;

	[SerializeField]
	private GameObject Player_Wrap;

	[SerializeField]
	private GameObject Matching_Wrap;

	[SerializeField]
	private UISprite ClassIcon; // 使用者のクラスアイコン

	[SerializeField]
	private UILabel User_Name;

	[SerializeField]
	private UISprite m_userNameFrame;

	[SerializeField]
	private UISprite m_userMainTitleTexture;

	[SerializeField]
	private UITexture m_userEventTitleTexture;
	
	[SerializeField]
	private UITexture m_userSubTitleTexture;

	[SerializeField]
	private UITexture m_userFreeTitleTexture;

	[SerializeField]
	private UILabel m_userTitleLabel;

	[SerializeField]
	private UILabel Enemy_Name;

	[SerializeField]
	private UISprite m_enemyNameFrame;

	[SerializeField]
	private UISprite m_enemyMainTitleTexture;

	[SerializeField]
	private UITexture m_enemyEventTitleTexture;

	[SerializeField]
	private UITexture m_enemySubTitleTexture;

	[SerializeField]
	private UITexture m_enemyFreeTitleTexture;

	[SerializeField]
	private UILabel m_enemyTitleLabel;

	[SerializeField]
	private GameObject m_enemyRibbonObj;

	[SerializeField]
	private UILabel m_enemyRibbonLabel;

	[SerializeField]
	private UISprite EnemyClassIcon;

	[SerializeField]
	private GameObject EnemyIconObj;

	[SerializeField]
	private GameObject m_HigherRankObj;

	[SerializeField]
	private GameObject m_LowerRankObj;

	[SerializeField]
	private GameObject CloseButton;

	[SerializeField]
	private GameObject m_ReadyButtonObj;

	[SerializeField]
	private GameObject m_CountTimerObj;
	/// <summary>
	/// Cached in Initialize; it stays null when m_CountTimerObj is unassigned, and Update then
	/// skips the countdown.
	/// </summary>
	private UILabel m_CountTimerLabel;

	/// <summary>
	/// Created by LoadPartyIndicator, which runs only in ready-button mode.
	/// </summary>
	private PageIndicator PartyIndicator;

	[SerializeField]
	private UIPanel m_PartyHolderPNL;

	[SerializeField]
	private GameObject m_PartyWrap;

	[SerializeField]
	private GameObject m_EnemyPartyBtn;

	[SerializeField]
	private GameObject m_RightArrow;

	[SerializeField]
	private GameObject m_LeftArrow;

	[SerializeField]
	private GameObject m_BG_Arena;

	[SerializeField]
	private GameObject m_BG_Championship;

	[SerializeField]
	private GameObject m_Countion_Arena;

	[SerializeField]
	private GameObject m_Countion_Championship;

	[SerializeField]
	private UISprite m_LeagueLevelLogo;

	[SerializeField]
	private UIWidget m_windowBg;
	/// <summary>
	/// Arena window background size that SetUpBG applies after casting each axis to int.
	/// </summary>
	[SerializeField]
	private Vector2 m_bgSizeAreana = new Vector2(640, 800);
	[SerializeField]
	private Vector2 m_bgSizeChamp = new Vector2(640, 850);

	[SerializeField]
	private UILabel m_BattleArenaLabel;

	#region CHAMPIONSHIP_LOGO

	[SerializeField, Header("championship logo objects")]
	private GameObject m_LogoRoot;

	#endregion

	/// <summary>
	/// The roulette widget from LoadEnemyParty, destroyed in _StartAfterSomeSec once the roulette
	/// ends.
	/// </summary>
	private WidgetPvPMatchingParty WMP;
	private WidgetQuestPartyContainer WQPC;
	/// <summary>
	/// Null until the roulette ends; _StartPartyAnimation checks it before each step.
	/// </summary>
	private WidgetQuestPartyContainerLight WQPC_Enemy;

	/// <summary>
	/// Sprite set on the enemy class icon for a CPU opponent in FinishRoulette.
	/// </summary>
	private string CPU_spriteName = "CPU";

	private Vector2 m_PartyIndicatorPosition;

	/// <summary>
	/// Set only by InitForArena from the popup data; championship keeps the enum's default value.
	/// </summary>
	private PvPInfomation.JOIN_TYPE m_joinType;

	/// <summary>
	/// Taken from the indicator window in Initialize; OnFinal calls the base only when it is set.
	/// </summary>
	private Header m_header;
	/// <summary>
	/// True while closing is locked, between DoLock and UnLock.
	/// </summary>
	private bool m_LockClose;

	/// <summary>
	/// Index of the party centered in the holder, saved by RequestQuitLobby.
	/// </summary>
	private int m_CenterIndex;

	private bool m_IsBattleReady;

	private bool m_IsShowMoreDeck;

	private bool m_IsCalledCancel;
	/// <summary>
	/// False while a lobby request is pending; _Hide refuses to close until it is true.
	/// </summary>
	private bool m_IsFinishedTryCreateLobby;

	/// <summary>
	/// Last SelectionCount seen by Update, exposed through TimeOutCounter.
	/// </summary>
	private float m_TimeOutCounter;
}
