/*
 * Shows the player's own guild top screen as a modal: guild name, member count, comment, member
 * icons with online state, a join-request badge, tutorial popups and a guild raid event banner.
 * Initialize dims the header and disables the parent container's collider. It then either requests
 * guild info from the server, when GuildManager's TOP interval allows it, or goes straight to
 * Setup with cached guild data; a successful request restarts that interval and calls Setup. While
 * the window is READY, Update polls GuildManager's dirty flags, re-requests when guild info is
 * dirty, and refreshes the banner every frame. The shared m_isLock flag keeps requests and popups
 * from overlapping: each tap handler sets it, and the popup's close callback clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 길드 TOP 모달창
/// </summary>
public class ModalGuildTop : UIWindow {
	[SerializeField]
	private UILabel[] m_guildNameLabels = null;
	[SerializeField]
	private UILabel m_guildMemberCntLabel = null;
	[SerializeField]
	private UILabel m_guildCommentLabel = null;
	[SerializeField]
	private GameObject[] m_memberPositions = null;
	[SerializeField]
	private UITexture m_backgroundBottom = null;
	[SerializeField]
	private UITexture m_backgroundTop = null;
	[SerializeField]
	private UIPanel m_backgroundPanel = null;

	[SerializeField]
	private GameObject m_searchMemberTutorialObj = null;
	[SerializeField]
	private GameObject m_guildNamePlate = null;
	[SerializeField]
	private GameObject m_menuBalloon = null;
	[SerializeField]
	private GameObject m_memberSearchBtn = null;
	[SerializeField]
	private GameObject m_missionNewObj = null;

	[SerializeField]
	[Header("EventBanner")]
	private GameObject m_guildRaidBannerContainer = null;
	[SerializeField]
	private UITexture m_guildRaidBannerTex = null;
	[SerializeField]
	private GameObject m_guildRaidNormalWrap = null;
	[SerializeField]
	private UILabel m_guildRaidNormalLabel = null;
	[SerializeField]
	private GameObject m_guildRaidChallengeWrap = null;
	[SerializeField]
	private UILabel m_guildRaidChallengeLabel = null;

	/// <summary>
	/// 自分のギルド.
	/// </summary>
	GuildData m_myGuild;

	/// <summary>
	/// True while a guild info request or a child popup is open. Update and every tap handler
	/// except OnTapWorldMap return early while it is set.
	/// </summary>
	bool m_isLock = false;

	WorldQuestData WorldData {
		get { return masterDataManager.Instance.worldQuestData; }
	}

	/// <summary>
	/// Returns the GUILD_RAID entry of the world quest data, or null when the world data, its event
	/// map or that key is missing, so callers need only one null check before reading IsValid.
	/// </summary>
	GuildEventInfo EventInfo {
		get {
			if (WorldData == null) return null;
			if (WorldData.GuildEvents == null) return null;
			if (!WorldData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID)) return null;
			return WorldData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID];
		}
	}

	/// <summary>
	/// メンバーウィジェット
	/// </summary>
	WidgetGuildMember[] m_memberWidgets;

	private Header _HeaderInstance;
	/// <summary>
	/// Finds the header through the "WindowIndicator" window on first use and caches it. While that
	/// window is absent it returns null, and the lookup runs again on the next access.
	/// </summary>
	protected Header HeaderInstance {
		get {
			if (_HeaderInstance == null) {
				WindowIndicator indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
				if (indicator != null) {
					_HeaderInstance = indicator.header;
				}
			}

			return _HeaderInstance;
		}
	}

	/// <summary>
	/// Persisted "new" mark state of the mission button: any stored value above zero counts as
	/// shown. Setting it stores 1 or 0 and saves the prefs right away.
	/// </summary>
	bool IsMissionButtonNewShowed {
		get { return (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_MISSION_BUTTON_NEW_SHOWED) > 0); }
		set {
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_MISSION_BUTTON_NEW_SHOWED, value ? 1 : 0);
			TeldevoPrefs.Save();
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cb">Cb.</param>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
		SetupHeader();
		SetupContainerCollider();  // gameobject is in parent child
		base.Initialize(data, cb);

		// setup background
		AssetManager.GuildImages.SetTexture(m_backgroundTop, "Guild_Bg_Top", null);
		AssetManager.GuildImages.SetTexture(m_backgroundBottom, "Guild_Bg_Base", null);

		m_isLock = false;
		// The name plate stays hidden until Setup has filled the labels with guild data.
		m_guildNamePlate.SetActive(false);

		// button state
		UIUtil.SetDisableButtonWithLabel(m_memberSearchBtn, true, false, 0.6f, false);
		// button state - guild raid
		UIUtil.SetActive(m_guildRaidBannerContainer, false);
		UIUtil.SetActive(m_missionNewObj, !IsMissionButtonNewShowed);
		UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW, UIUtil.eFrameRateType.SUPER_LOW);

		// request
		GuildManager mgr = Singleton<GuildManager>.Instance;
		// Once the TOP interval has elapsed, dirty flags are cleared and the full info (member
		// list and activity log) is fetched. Otherwise the cached guild data is shown without a
		// request.
		if (mgr.CanDoInterval(GuildManager.INTERVAL_TYPE.TOP)) {
			mgr.ClearDirtyData();
			RequestGuildInfo(false, false);
		} else {
			Setup();
		}
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public override void OnBack() {
		OnTapWorldMap(null);
	}

	/// <summary>
	/// モーダルの後処理
	/// </summary>
	public override void OnFinal() {
		if (HeaderInstance != null) {
			HeaderInstance.ResetLeaderDarkenLevel();
		}

		// The world map and the current screen are shown again only when a screen exists, the
		// current map's assets are loaded and the map object is found.
		if (UIManager.CurrentScreen() != null && WorldMapManager.CheckAssetsNowMap() && WorldMapManager.GetNowWorldMap() != null) {
			UIUtil.SetActive(WorldMapManager.GetNowWorldMap(), true);
			UIManager.CurrentScreen().gameObject.SetActive(true);
		}

		// If the current screen is the guild raid screen and no transition is running, the screen
		// is changed to it again.
		if (!UIManager.IsInTransition() && UIManager.CurrentScreen().GetType() == typeof(ScreenGuildRaid))
		{
			UIManager.ChangeScreen("ScreenGuildRaid", null, null, true);
		}

		base.OnFinal();
	}

	// 情報リクエスト
	private void RequestGuildInfo(bool skipMems = false, bool skipActlog = false) {
		m_isLock = true;
		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add("gdId", Singleton<GuildManager>.Instance.GetMyGuild().GuildId);
		param.m_parameterDictionary.Add("isSelf", true);
		param.m_parameterDictionary.Add("addMLReq", !skipMems);
		param.m_parameterDictionary.Add("addALReq", !skipActlog);
		APIAgent.Instance.Access(APIAccessId.ID.GUILD_INFO, this, "cbInfoSuccess", "cbInfoFail", param);
	}

	// リクエスト成功
	private void cbInfoSuccess() {
		m_isLock = false;
		Singleton<GuildManager>.Instance.RestartInterval(GuildManager.INTERVAL_TYPE.TOP);

		Setup();
	}

	// 失敗時処理
	private void cbInfoFail( object _cbarg = null ) {
		// On failure the lock is released and the modal is hidden before GuildManager handles the
		// error.
		m_isLock = false;
		OnTapWorldMap(null);

		Singleton<GuildManager>.Instance.HandleAPIError(_cbarg, this, true);
	}

	/// <summary>
	/// Update処理
	/// </summary>
	void Update() {
		// No polling and no banner update until the window reaches READY.
		if (m_state != UIState.READY) return;

		GuildManager mgr = Singleton<GuildManager>.Instance;
		if (mgr.isAnyDirty() && !m_isLock) {
			if (mgr.IsDirtyData(GuildManager.DIRTY.GUILD_INFO)) {
				// リクエストして結果を表示までする
				RequestGuildInfo(!mgr.IsDirtyData(GuildManager.DIRTY.MEMBER_LIST), true);
				mgr.ClearDirtyData();
			}
		}

		UpdateBanner();
	}

	/// <summary>
	/// 表示準備
	/// </summary>
	void Setup() {
		GuildManager mgr = Singleton<GuildManager>.Instance;
		// ギルドデータ
		m_myGuild = mgr.GetMyGuild();
		// Every name label gets the same guild name.
		for (int i = 0; i < m_guildNameLabels.Length; ++i) {
			m_guildNameLabels[i].text = m_myGuild.GuildName;
		}
		// The count is formatted with DEVIDE_2_VALUES, current count first and then the maximum.
		m_guildMemberCntLabel.text = string.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), m_myGuild.MemberCnt, m_myGuild.MemberMax);
		m_guildCommentLabel.text = m_myGuild.GuildComment;
		m_guildNamePlate.SetActive(true);

		// 加入申込バッジ
		UpdateBadge();

		// メンバーアイコン
		SetupMemberIcons();

		// チュートリアル「メンバー補充」ポップアップ
		bool bTuto = (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_NEED_SEARCH_MEMBER_TUTO) != 0);
		// The search-member tutorial stays pending only for the leader; for other roles the pref
		// is reset so it never returns.
		if (bTuto) {
			// リーダーでない場合は消しとく
			if (mgr.GetSelfRole() != GuildMemberData.ROLE.LEADER) {
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_NEED_SEARCH_MEMBER_TUTO, 0);
				TeldevoPrefs.Save();
				bTuto = false;
			}
		}
		m_searchMemberTutorialObj.SetActive(bTuto);
		if (bTuto) {
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.GUILD_FIRST_CREATE));
			UIManager.ShowModal("PopupSlideHelp", param, null);
		}

		bool bJoinTuto = (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_NEED_JOINER_TUTO) != 0);
		// When the search tutorial opens in this pass, the join tutorial is dropped and its pref
		// cleared, so at most one slide help popup opens per Setup.
		if (bJoinTuto) {
			if (bTuto) {
				bJoinTuto = false;
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_NEED_JOINER_TUTO, 0);
				TeldevoPrefs.Save();
			}
		}

		if (bJoinTuto) {
			// The pref is cleared before the popup opens, so the join tutorial shows only once.
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_NEED_JOINER_TUTO, 0);
			TeldevoPrefs.Save();

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.GUILD_FIRST_JOIN));
			UIManager.ShowModal("PopupSlideHelp", param, null);
		}

		// event banner
		if (EventInfo != null &&  EventInfo.IsValid) {
			EventData.EVENT_TYPE raidType = masterDataManager.Instance.worldQuestData.OpenGuildEventType;
			// The texture name pads the open event type's integer value to three digits; for
			// example, a value of 7 gives "BnrGuildEvent_007".
			string tex_name = "BnrGuildEvent_" + ((int)raidType).ToString("D3");
			AssetManager.SetEventBannerTexture(m_guildRaidBannerTex, tex_name);
		}

		// ボタン状態.
		UIUtil.SetDisableButtonWithLabel(m_memberSearchBtn, !GuildMemberData.IsPermission(mgr.GetSelfRole(), GuildMemberData.PERMISSION.RECRUIT_ACT), false, 0.6f, false);
	} // Setup

	// for banner update
	void UpdateBanner()
	{
		{
			// Without a valid raid event the banner container is hidden each frame.
			if (EventInfo != null && EventInfo.IsValid) {
				EventData.EVENT_TYPE raidType = masterDataManager.Instance.worldQuestData.OpenGuildEventType;

				UIUtil.SetActive(m_guildRaidBannerContainer, raidType != EventData.EVENT_TYPE.NONE);

				// A positive remaining event time shows the challenge wrap with the current event
				// time. Otherwise the normal wrap shows, checked in this order: the finish-result
				// text, the finish text, the start time if the event hasn't begun, or the open
				// text.
				bool bNow = Singleton<GuildManager>.Instance.GetMyGuild().RemainingEventTime > 0;
				if (bNow) {
					m_guildRaidChallengeWrap.SetActive(true);
					m_guildRaidNormalWrap.SetActive(false);
					m_guildRaidChallengeLabel.text = Singleton<GuildManager>.Instance.GetMyGuild().CurrentEventTimeFormatted;
				} else {
					m_guildRaidChallengeWrap.SetActive(false);
					m_guildRaidNormalWrap.SetActive(true);

					if (EventInfo.IsFinished && EventInfo.IsAnnouncement)
					{
						m_guildRaidNormalLabel.text = UIManager.LocalizeKey("GUILD_RAID_FINISH_RESULT");
                    }
					else if (EventInfo.IsFinished)
					{
						m_guildRaidNormalLabel.text = UIManager.LocalizeKey("GUILD_RAID_FINISH");
					}
					else if (!EventInfo.HasStarted)
					{
						m_guildRaidNormalLabel.text = EventInfo.StartTimeFormatted;
					}
					else
					{
						m_guildRaidNormalLabel.text = UIManager.LocalizeKey("GUILD_RAID_OPEN");
					}
				}
			}
			else {
				UIUtil.SetActive(m_guildRaidBannerContainer, false);
			}
		}
	}

	/// <summary>
	/// 加入申込バッジ
	/// </summary>
	void UpdateBadge() {
		// The balloon shows while at least one join request to the player's guild is pending.
		m_menuBalloon.SetActive(Singleton<GuildManager>.Instance.OtherJoinReqCntForMyGuild > 0);
	}

	/// <summary>
	/// メンバーアイコンの準備
	/// </summary>
	void SetupMemberIcons() {
		// Members are sorted with CompareTopOrder, so slot i gets the i-th member in that order.
		List<GuildMemberData> memberList = Singleton<GuildManager>.Instance.GetMyGuildMembers(true);
		Debug.LogWarning("Setup guild mebers -> count: " + memberList.Count);

		// 並び替え
		memberList.Sort(new Comparison<GuildMemberData>(GuildManager.CompareTopOrder));

		// UPDATE BUTTON => 全部リジェネが面倒臭いのでisNeedRegenerate == trueでもUIを消さないように修正.
		if (m_memberWidgets == null || m_memberWidgets.Length == 0) {
			m_memberWidgets = new WidgetGuildMember[m_memberPositions.Length];
			for (int i = 0; i < m_memberPositions.Length; ++i) {
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("topPosition", i);
				param.Add("memberData", (i < memberList.Count) ? memberList[i] : null);
				m_memberWidgets[i] = UIManager.LoadCommonWidget("WidgetGuildMember", param, m_memberPositions[i].transform) as WidgetGuildMember;
			}
		} else {
			for (int i = 0; i < m_memberWidgets.Length; ++i) {
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("topPosition", i);
				param.Add("memberData", (i < memberList.Count) ? memberList[i] : null);
				m_memberWidgets[i].UpdateData(param);
			}
		}

		// オンライン精査
		Singleton<ChatManager>.Instance.GetOnlineGuildMember((userList) => {
			for (int i = 0; i < m_memberWidgets.Length; ++i) {
				if (m_memberWidgets[i].UserId == 0) {
					continue;
				}
				m_memberWidgets[i].SetOnline(userList.IndexOf(m_memberWidgets[i].UserId) >= 0);
			}
		});
	}

	/// <summary>
	/// ヘッダー表示の準備
	/// </summary>
	void SetupHeader() {
		// Without a header, all of this is skipped, including the background panel depth.
		if (HeaderInstance == null) return;

		HeaderInstance.SetLeaderDarkenLevel(1);
		SetPanelDepthByParent(m_backgroundPanel, -1);
		HeaderInstance.TutorialHalt();
	}

	/// <summary>
	/// コンテナのコライダー無効化
	/// </summary>
	void SetupContainerCollider() {
		// Disables the BoxCollider on the parent container's "Collider" child, and stops early
		// when the parent or the component is absent.
		Transform container = base.gameObject.transform.parent;
		if (container == null) return;

		GameObject colliderObj = container.FindChild("Collider").gameObject;
		if (colliderObj == null) return;

		BoxCollider collider = colliderObj.GetComponent<BoxCollider>();
		if (collider == null) return;

		collider.enabled = false;
	}

	// world map
	public void OnTapWorldMap(Action<Dictionary<string, object>> callback = null) {
		// Hides the modal, then calls the callback with null when one is given; OnBack and the
		// request failure path call it without one.
		Hide();

		if (callback != null) {
			callback(null);
		}
	}

	// menu
	public void OnTapMenu() {
		if (m_isLock) return;
		m_isLock = true;

		Dictionary<string, object> param = new Dictionary<string, object>();
		// When the menu closes, the join-request badge is refreshed before the lock is released.
		UIManager.ShowModal("PopupGuildMenu", param, (result) => {
			UpdateBadge();
			m_isLock = false;
		});
	}

	// members
	public void OnTapMembers() {
		if (m_isLock) return;
		m_isLock = true;

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("dispType", PopupGuildMemberList.DISP_TYPE.MEMBERS);
		UIManager.ShowModal("PopupGuildMemberList", param, (result) => {
			m_isLock = false;
		});
	}

	/// <summary>
	/// メンバー補充
	/// </summary>
	public void OnTapSearchMember() {
		if (m_isLock) return;
		m_isLock = true;

		// Tapping search clears the tutorial marker and its pref, so it stays gone on later
		// visits.
		if (m_searchMemberTutorialObj.activeSelf) {
			m_searchMemberTutorialObj.SetActive(false);
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_NEED_SEARCH_MEMBER_TUTO, 0);
			TeldevoPrefs.Save();
		}

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("isRecommend", true);
		UIManager.ShowModal("PopupGuildMemberSearchResult", param, (result) => {
			m_isLock = false;
		});
	}

	/// <summary>
	/// ブロードキャストマルチ
	/// </summary>
	public void OnTapMultiQuests() {
		if (m_isLock) return;
		m_isLock = true;

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("DftBroOnly", true);
		UIManager.ShowModal("PopupMultiplayerJoin", param, (result) => {
			m_isLock = false;
		});
	}

	/// <summary>
	/// ヘルプ
	/// </summary>
	public void OnTapHelp() {
		if (m_isLock) return;
		m_isLock = true;

		Dictionary<string, object> param;
		param = new Dictionary<string, object>() {
			{ "route",		PopupBrotherHint.BeforeRoute.Guild }
		};
		UIManager.ShowModal("PopupGuildHint", param, (x) => {
			m_isLock = false;
		});
	}

	/// <summary>
	/// ミッション
	/// </summary>
	public void OnTapMission() {
		if (m_isLock) return;
		m_isLock = true;

		// The first tap hides the "new" mark and stores that it was shown, so later Initialize
		// calls keep it hidden.
		if (m_missionNewObj != null && m_missionNewObj.activeSelf) {
			UIUtil.SetActive(m_missionNewObj, false);
			IsMissionButtonNewShowed = true;
		}

		Dictionary<string, object> param;
		param = new Dictionary<string, object>()
		{
			{ "FromGuildTop",	true }
		};
		UIManager.ShowModal("PopupMission", param, (x) => {
			m_isLock = false;
		});
	}

	public void OnTapGuildRaid()
	{
		// Does nothing unless a valid raid event exists. If the raid screen is already current,
		// the modal is just hidden; otherwise the screen changes to the raid screen.
		if (EventInfo == null || !EventInfo.IsValid) {
			return;
		}
		if (m_isLock) return;
		m_isLock = true;

		if (UIManager.CurrentScreen().GetType() == typeof(ScreenGuildRaid)) {
			Hide();
			return;
		}
		UIManager.ChangeScreen("ScreenGuildRaid");
	}

} // ModalGuildTop
