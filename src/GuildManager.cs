/*
 * Holds the player's client-side guild state as one scene-persistent singleton. This covers the
 * player's own, another and an edited guild, keyed lists of search results, members, recruits and
 * inviting guilds, and push-call bookkeeping. Response handlers fill the lists through the Add and
 * Clear pairs, where a guild or member with an id already present replaces the old entry. Screens
 * mostly read fresh lists built from those dictionaries. Join requests get a New mark unless their
 * user id and request time appear in a read list kept in prefs. TryShowGuildNotice turns a stored
 * notice into a toast that leads to the guild top screen.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class GuildManager : Singleton<GuildManager>
{
	// 定数
	private const int LIST_TIME_OUT_S = 30;
	/// <summary>
	/// Key of the single array in the saved JSON that holds join requests already shown as New.
	/// </summary>
	private const string JSON_KEY_ALREADYLIST = "alreadyjoinreqs";
	

	public enum RESULT_EDIT_TYPE : int {
		UNKNOWN_ERROR = 0
	,	SUCCESS = 1
	,	DUPLICATE_NAME
	,	NG_NAME
	,	NG_COMMENT
	}


	public enum RESULT_JOIN_REQ_TYPE : int {
		UNKNOWN_ERROR = 0
	,	WAIT_ACCEPT = 1
	,	AUTO_JOINED
	}


	public enum RESULT_INVITE_REQ_TYPE : int {
		UNKNOWN_ERROR = 0
	,	SUCCESS = 1
	,	FAIL_NGWORD
	}


	public enum GSEARCH_TYPE : int {
		NONE = 0
	,	NAME = 1
	,	CONDITION
	,	RECOMMEND
	}


	public enum VIEW_TYPE : int {
		JOIN_REQ = 1
	,	INVITING
	}


	public enum USEARCH_TYPE : int {
		NAME = 1
	,	UIDLIST
	,	RECOMMEND
	}


	public enum INTERVAL_TYPE : int {
		MEMBERCNT = 0
	,	TOP
	,	MEMBERS
	,	RECOMMEND_MEMBERS
	,	RECOMMEND_GUILDS

	,	MAX
	}


	public enum GuildNotice : int {
		NONE = 0

	,	EXPEL
	,	BREAKUP
	,	APPROVALED_JOIN
	}


	public enum WebViewId : int {
		HINT = 1
	}


	public enum HeaderBannerId : int {
		RECOMMEND = 1
	,	RESULT
	}


	/// <summary>
	/// Bit flags combined in m_dirtyDataBf, so every value must stay a distinct power of two.
	/// </summary>
	public enum DIRTY : int {
		DETAIL_INFO = 0x0000001
	,	MEMBER_LIST = 0x0000002
	,	GUILD_INFO = 0x0000004
	,	MYGUILD = 0x0000008
	,	GUILD_EXT_INFO = 0x0000010
	}


	public enum PUSH_TYPE : int {
		NORMAL = 0
	,	EVENT,
		MULTI,
		STAGE,
		MULTI_BUY,
	}


	public const int GUILD_NEWCONTENT_DISP_VER = 2;
	// Param
	[HideInInspector]
	public int requestTargetUserId = 0;
	[HideInInspector]
	public int fromUserId = 0;
	[HideInInspector]
	public string requestUserCode;
	[HideInInspector]
	private List<int> requestUserIdList = new List<int>();
	private PUSH_TYPE requestPushType = PUSH_TYPE.NORMAL;
	/// <summary>
	/// Extra value stored with the push type by SetPushType; -1 when none is given or after
	/// ClearReqInfo.
	/// </summary>
	private int requestPushTypeValue = -1;		

	// メンバ変数
	private Dictionary<int, GuildData> m_searchGuildResultList = new Dictionary<int, GuildData>();
	private Dictionary<int, GuildData> m_joinRequestingGuildList = new Dictionary<int, GuildData>();
	private Dictionary<int, GuildData> m_inviteMeGuildList = new Dictionary<int, GuildData>();
	private Dictionary<int, GuildMemberData> m_memberList = new Dictionary<int, GuildMemberData>();
	private Dictionary<int, GuildMemberData> m_otherMemberList = new Dictionary<int, GuildMemberData>();
	private Dictionary<int, GuildMemberData> m_recruitJoinList = new Dictionary<int, GuildMemberData>();
	private Dictionary<int, GuildMemberData> m_recruitInviteList = new Dictionary<int, GuildMemberData>();
	private Dictionary<int, GuildMemberData> m_searchMemberResultList = new Dictionary<int, GuildMemberData>();
	private Dictionary<int, ChatLogData> m_memberActivityLog = new Dictionary<int, ChatLogData>();

	/// <summary>
	/// Caller data held between SetCallerData and ClearBrotherCallerData; Init also resets it to
	/// null.
	/// </summary>
	private BrotherCallerData m_brotherCaller = null;
	
	/// <summary>
	/// Per-user push-call control, created lazily by DonePushMultiCall the first time a user is
	/// called.
	/// </summary>
	private Dictionary<int, BrotherCtrlData> m_guildCtrlList = new Dictionary<int, BrotherCtrlData>();

	private GuildManager.RESULT_EDIT_TYPE m_guildEditResult = RESULT_EDIT_TYPE.UNKNOWN_ERROR;
	private GuildManager.RESULT_JOIN_REQ_TYPE m_guildJoinReqResult = RESULT_JOIN_REQ_TYPE.UNKNOWN_ERROR;
	private GuildManager.RESULT_INVITE_REQ_TYPE m_guildInviteReqResult = RESULT_INVITE_REQ_TYPE.UNKNOWN_ERROR;

	// Data
	private GuildData m_myGuild = new GuildData();
	private GuildData m_otherGuild = new GuildData();
	private GuildData m_editGuild = new GuildData();
	private GuildUserActiveData m_activeData;

	private GuildMemberData m_selfMember = new GuildMemberData();

	private string m_webViewBaseURL = String.Empty;
	private GuildNotice m_guildNotice = GuildNotice.NONE;

	private bool m_ForceOpenGuildHintInWorldMap = false;

	private string m_lastCalledHostUserCode = String.Empty;
	/// <summary>
	/// Set when a join request was marked New. SetJoinReqAlreadyRead only rewrites the saved read
	/// list while this is set.
	/// </summary>
	private bool m_isDirtyJoinReq = false;
	/// <summary>
	/// Static cache of the flat read list of user id and request time pairs; null means it must be
	/// read from prefs again.
	/// </summary>
	private static int[] s_joinReqAlreadyListCache = null;

	/// <summary>
	/// Bitwise OR of DIRTY flags that have not yet been cleared.
	/// </summary>
	private int m_dirtyDataBf = 0;

	/// <summary>
	/// Per interval type, the UTC time of the last RestartInterval call. All start at 0, so
	/// CanDoInterval passes on first use once the current time exceeds the threshold.
	/// </summary>
	private int[] m_intervalTimers = new int[(int)INTERVAL_TYPE.MAX];
	/// <summary>
	/// Threshold constants indexed by (int)INTERVAL_TYPE, so their order must match the enum up to
	/// MAX.
	/// </summary>
	private static readonly masterDataManager.CONST_ID[] s_intervalConsts = {
		masterDataManager.CONST_ID.GUILD_GET_MEMBER_COUNT_INTERVAL
	,	masterDataManager.CONST_ID.GUILD_INTERVAL_TOP
	,	masterDataManager.CONST_ID.GUILD_INTERVAL_MEMBERS
	,	masterDataManager.CONST_ID.GUILD_INTERVAL_RECOMMEND_MEMBER
	,	masterDataManager.CONST_ID.GUILD_INTERVAL_RECOMMEND
	};

	/// <summary>
	/// Maps a view type to its recruit dictionary; any value besides INVITING and JOIN_REQ returns
	/// null.
	/// </summary>
	private Dictionary<int, GuildMemberData> recruitList(VIEW_TYPE vtype) {
		if (vtype == VIEW_TYPE.INVITING) {
			return m_recruitInviteList;
		} else if (vtype == VIEW_TYPE.JOIN_REQ) {
			return m_recruitJoinList;
		}
		return null;
	}

	public int GetInitialMemberMaxCnt() {
		return masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.GUILD_MEMBER_MAX);
	}

	public int GetNeedManaGuildMake() {
		return masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.GUILD_MAKE_NEED_MANA);
	}

	public int GetNeedRankGuildMake() {
		return masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.GUILD_CREATE_LV);
	}

	public int GetNeedRankGuildJoin() {
		return masterDataManager.Instance.GetConstNumber(masterDataManager.CONST_ID.GUILD_JOIN_LV);
	}

	/// <summary>
	/// Cap on how many users one push call may target. Falls back to 3 when the named constant is
	/// missing from master data.
	/// </summary>
	public int GUILD_PUSH_CALL_ONCE_MAX
	{
		get
		{
			ConstantNumberTable.ConstantNumberData constaburakeDt = MasterDataAssets.GetConstantNumber("BROTHER_PUSH_NOTIFICATION_LIMIT_NUM");
			if (constaburakeDt == null) {
				return 3;
			}
			return constaburakeDt.Value;
		}
	}
	/// <summary>
	/// Push-call cooldown in seconds, falling back to 60 when the constant is missing.
	/// ResetPushMultiCallByRoom hands it to BrotherCtrlData.
	/// </summary>
	public int GUILD_PUSH_CALL_COOLDOWN_SEC
	{
		get
		{
			ConstantNumberTable.ConstantNumberData constaburakeDt = MasterDataAssets.GetConstantNumber("BROTHER_PUSH_CALL_COOLDOWN_SEC");
			if (constaburakeDt == null) {
				return 60;
			}
			return constaburakeDt.Value;
		}
	}

	/// <summary>
	/// The master switch is always checked. isForceOnlyChk returns right after it and skips the
	/// player-level requirement.
	/// </summary>
	public bool IsEnableGuild(bool isForceOnlyChk = false) {
		if (!masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.MAIN_UI)) {
			return false;
		}

		if (isForceOnlyChk) {
			return true;
		}

		return GetNeedRankGuildJoin() <= masterDataManager.Instance.userDataInfo.Lv;
	}

	/// <summary>
	/// All checks must pass in order: both guild switches, then the creation level, then, only
	/// while the cost-check switch is on, enough game money for the creation price.
	/// </summary>
	public bool IsEnableMultiResultGuildCreate() {
		masterDataManager mgr = masterDataManager.Instance;
		if (!mgr.isEnableGuild(masterDataManager.CTRL_GUILD.MAIN_UI)
		||	!mgr.isEnableGuild(masterDataManager.CTRL_GUILD.MULTI_RESULT_GUILD_CREATE))
		{
			return false;
		}

		if (mgr.userDataInfo.Lv < GetNeedRankGuildMake()) {
			return false;
		}

		if (mgr.isEnableGuild(masterDataManager.CTRL_GUILD.MULTI_RESULT_CREATE_CHECK_COST)) {
			int needCoin = Singleton<GuildManager>.Instance.GetNeedManaGuildMake();
			int nowCoin = mgr.userDataInfo.Gamemoney;
			if (nowCoin < needCoin) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Shows a message in the tutorial overlay. A tap closes the overlay first and only then runs
	/// the optional callback.
	/// </summary>
	public static void ShowToast(string _message, Action _cb = null) {
		GameObject go = UIManager.ShowOverlay("TutorialOverlay", null);
		TutorialOverlayManager mgr = go.GetComponent<TutorialOverlayManager>();
		mgr.ShowMessage(_message, TutorialOverlayManager.Middle, true);
		
		mgr.OnTap = () => {
			UIManager.CloseOverlay ("TutorialOverlay");
			if (_cb != null) { _cb ();}
		};
	}

	/// <summary>
	/// True only when guilds are enabled and the current UI screen is one of the listed map or raid
	/// screens. During a transition, with no current screen, or when UIManager.Internal is false,
	/// the flag stays set and the result is false.
	/// </summary>
	public bool CanShowGuildTop() {
		if (!IsEnableGuild(false)) {
			return false;
		}

		// ギルドボタンを表示しないシーン
		bool deniable = true;

		if (UIManager.Internal) {
			if (UIManager.IsInTransition()) {
				Debug.LogWarning ("Unsupport IsInTransition");
			} else if (UIManager.CurrentScreen() != null) {
				Type screenType = UIManager.CurrentScreen().GetType();
				if (screenType == typeof(ScreenWorldMap) ||
					screenType == typeof(ScreenTowerMap) ||
					screenType == typeof(ScreenAstralMap) ||
					screenType == typeof(ScreenDivinePalace) ||
					screenType == typeof(ScreenGuildRaid)) {
					deniable = false;
				} else {
					Debug.LogWarning ("Unsupport Screen=" + UIManager.CurrentScreen().GetType());
				}
			}
		}

		if (deniable) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Saves the joiner tutorial flag when isJoin is set, then freezes the current world map's
	/// touch state before opening the guild top modal. The modal callback restores map events and
	/// objects and always passes null to _endCb, dropping the close parameters.
	/// </summary>
	public static void ShowGuildTop(System.Action<Dictionary<string, object>> _endCb = null, bool isJoin = false) {
		if (isJoin) {
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_NEED_JOINER_TUTO, 1);
			TeldevoPrefs.Save();
		}

		WorldMap world = WorldMapManager.GetNowWorldMap();
		if (world != null) {
			world.SetMapFree();
			world.ResetTouch();
		}

		Dictionary<string, object> param = new Dictionary<string, object>();

		UIManager.ShowModalNoBgmFade("ModalGuildTop", param, (Dictionary<string, object> closeParam) => {

			if (world != null) {
				world.SetEventIfExists();
				world.RefreshObjets();
			}

			if (_endCb != null) {
				_endCb (null);
			}
		});

		// Runs right after the modal is requested, so the world map object is deactivated while
		// the guild top is open.
		UIUtil.SetActive(world, false);
	}

	/// <summary>
	/// When the top cannot be shown, _endCb is still invoked with null, so callers can keep
	/// chaining. A player in a guild goes to the guild top unless isSelect asks for the list popup;
	/// a player not in a guild always gets the list popup.
	/// </summary>
	public void ShowCurrentGuildTop(System.Action<Dictionary<string, object>> _endCb = null, bool isJoin = false, bool isSelect = false) {
		if (!CanShowGuildTop()) {
			if (_endCb != null) {
				_endCb (null);
			}
			return;
		}

		if (isSelect) {
			UIManager.ShowModal("PopupGuildList", null, _endCb);
		} else if (IsInGuild()) {
			ShowGuildTop(_endCb, isJoin);
		} else {
			UIManager.ShowModal("PopupGuildList", null, _endCb);
		}
	}

	public int InviteCntForMe{ get; set;}
	public int NewInviteCntForMe{ get; set;}
	public int OtherJoinReqCntForMyGuild{ get; set;}

	public void SetGuildNotice(int _noticeVal) {
		m_guildNotice = (GuildNotice)_noticeVal;
	}

	public GuildNotice GetGuildNotice() {
		return m_guildNotice;
	}

	public static Texture LoadHeaderBanner(HeaderBannerId _hbId) {
		string textureName = UIUtil.Format("Guild_banner_{0:D2}", (int)_hbId);
		Texture texture = AssetManager.GuildImages.GetTexture(textureName);
		return texture;
	}

	public bool IsForceOpenGuildHintInWorldMap {
		get { return m_ForceOpenGuildHintInWorldMap;}
	}
	public void SetForceOpenGuildHint(bool _forceFlag) {
		m_ForceOpenGuildHintInWorldMap = _forceFlag;
	}


	// アクセス
	public GuildData GetMyGuild() {
		return m_myGuild;
	}


	public GuildData GetOtherGuild() {
		return m_otherGuild;
	}


	public GuildData GetEditGuild() {
		return m_editGuild;
	}


	public GuildUserActiveData GetActiveData() {
		return m_activeData;
	}


	/// <summary>
	/// Logs an error when the player has no guild but still returns the role stored in
	/// m_selfMember.
	/// </summary>
	public GuildMemberData.ROLE GetSelfRole() {
		if (!IsInGuild()) {
			Debug.LogError("must check IsInGuild");
		}

		return this.m_selfMember.Role;
	}

	/// <summary>
	/// A guild id of 0 or below means no guild; the initial GuildData is assumed to carry such an
	/// id.
	/// </summary>
	public bool IsInGuild() {
		return m_myGuild.GuildId > 0;
	}


	/// <summary>
	/// Without isIncludeSelf, drops the entry whose key equals the logged-in user's id, so the
	/// result holds only other members.
	/// </summary>
	public List<GuildMemberData> GetMyGuildMembers(bool isIncludeSelf = false) {
		if (isIncludeSelf) {
			return m_memberList.Values.ToList();
		}

		int ownerUid = masterDataManager.Instance.userDataInfo.UserId;
		List<GuildMemberData> ret = new List<GuildMemberData>();
		foreach (int uid in m_memberList.Keys) {
			if (uid != ownerUid) {
				ret.Add(m_memberList[uid]);
			}	
		}
		return ret;
	}


	public List<GuildMemberData> GetOtherGuildMembers() {
		return m_otherMemberList.Values.ToList();
	}

	public void SetOnlineMemberCount(GameObject root, UILabel label, string baseText) {
		StartCoroutine(SetOnlineCount(root, label, baseText));
	}
	/// <summary>
	/// Hides root and stops if the chat TCP link is inactive. Otherwise it polls once per frame,
	/// adding frame time until TcpInitialized is set or LIST_TIME_OUT_S seconds pass; on timeout
	/// root is hidden. Only then is the online list requested, and its callback shows root with the
	/// count formatted into baseText, or hides it for an empty list.
	/// </summary>
	IEnumerator SetOnlineCount(GameObject root, UILabel label, string baseText) {
		if (!ChatManager.Instance.IsTcpActive) {
			UIUtil.SetActive(root, false);
			yield break;
		}

		float timer = 0;
		while(!ChatManager.Instance.TcpInitialized) {
			timer += Time.deltaTime;
			if (timer >= LIST_TIME_OUT_S) {
				Debug.LogWarning("get online list time out...");
				break;
			}
			yield return new WaitForEndOfFrame();
		}

		if (timer >= LIST_TIME_OUT_S) {
			UIUtil.SetActive(root, false);
			yield break;
		}

		Action<List<int>> callback = delegate(List<int> listuserIds) {
			try{
				if(0 < listuserIds.Count) {
					UIUtil.SetActive(root, true);
					UIUtil.SetText(label, string.Format(baseText, listuserIds.Count));
				} else {
					UIUtil.SetActive(root, false);
				}
			} catch(Exception e) {
				DebugEx.LogLime(e.StackTrace);
			}
		};

		ChatManager.Instance.GetOnlineGuildMember(callback);
	}


	public List<GuildMemberData> GetRecruitList(VIEW_TYPE _vType) {
		return recruitList(_vType).Values.ToList();
	}


	public int GetRecruitJoinReqCnt() {
		return recruitList(VIEW_TYPE.JOIN_REQ).Count;
	}


	public List<GuildData> GetInviteMeGuildList() {
		return m_inviteMeGuildList.Values.ToList();
	}


	/// <summary>
	/// Comparison for sorting: new members come before others. New members are ordered by later
	/// JoinUnixTime first, the rest by smaller LoginMinutes first. For example, two non-new members
	/// with 5 and 90 login minutes sort as 5, 90.
	/// </summary>
	static public int CompareTopOrder(GuildMemberData member, GuildMemberData other) {
		// The argument order is reversed on purpose, so a member with isNew true against one with
		// false yields -1 and sorts earlier.
		int isNewResult = other.isNew.CompareTo(member.isNew);
		if (isNewResult == 0) {
			if (member.isNew) {
				return other.JoinUnixTime.CompareTo(member.JoinUnixTime);
			} else {
				return member.LoginMinutes.CompareTo(other.LoginMinutes);
			}
		} else {
			return isNewResult;
		}
	}


	public List<GuildData> GetSearchGuildResult() {
		List<GuildData> result = m_searchGuildResultList.Values.ToList();
		return result;
	}


	public RESULT_EDIT_TYPE GuildEditResult {
		get {
			return m_guildEditResult; 
		}
		set {
			m_guildEditResult = value;
		}
	}

	public RESULT_JOIN_REQ_TYPE GuildJoinReqResult {
		get {
			return m_guildJoinReqResult; 
		}
		set {
			m_guildJoinReqResult = value;
		}
	}

	public RESULT_INVITE_REQ_TYPE GuildInviteReqResult {
		get {
			return m_guildInviteReqResult; 
		}
		set {
			m_guildInviteReqResult = value;
		}
	}

	/// <summary>
	/// Returns whichever entry the dictionary enumerates first, or null when no join request is
	/// held.
	/// </summary>
	public GuildData GetJoinRequestingGuild() {
		foreach (int guildId in m_joinRequestingGuildList.Keys) {
			return m_joinRequestingGuildList[guildId];
		}
		return null;
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, so callers see and can change the stored results.
	/// </summary>
	public Dictionary<int, GuildMemberData> GetSearchGuildMemberResult() {
		return m_searchMemberResultList;
	}
	
	public void AddSearchGuildResultList (GuildData gdata) {
		if (m_searchGuildResultList.ContainsKey(gdata.GuildId)) {
			m_searchGuildResultList[gdata.GuildId] = gdata;
		} else {
			m_searchGuildResultList.Add(gdata.GuildId, gdata);
		}
	}

	public void ClearSearchGuildResult () {
		m_searchGuildResultList.Clear();
	}

	public GSEARCH_TYPE LastSearchTypeGuild { get; set; }

	/// <summary>
	/// Besides storing the member, updates m_selfMember when the entry belongs to the logged-in
	/// user, which keeps GetSelfRole current.
	/// </summary>
	public void AddMyGuildMemberList (GuildMemberData gmdata) {
		if (m_memberList.ContainsKey(gmdata.UserId)) {
			m_memberList[gmdata.UserId] = gmdata;
		} else {
			m_memberList.Add(gmdata.UserId, gmdata);
		}

		if (gmdata.UserId == masterDataManager.Instance.userDataInfo.UserId) {
			SetSelfMember(gmdata);
		}
	}
	
	public void AddOtherGuildMemberList (GuildMemberData gmdata) {
		if (m_otherMemberList.ContainsKey(gmdata.UserId)) {
			m_otherMemberList[gmdata.UserId] = gmdata;
		} else {
			m_otherMemberList.Add(gmdata.UserId, gmdata);
		}
	}

	public void ClearMyGuildMemberList () {
		m_memberList.Clear();
	}

	public void ClearOtherGuildMemberList () {
		m_otherMemberList.Clear();
	}

	/// <summary>
	/// Only entries not yet in the dictionary run the New check for join requests, so refreshing an
	/// existing request keeps its current mark.
	/// </summary>
	public void AddRecruitList (GuildMemberData gmdata, VIEW_TYPE vType) {
		Dictionary<int, GuildMemberData> memberDict = recruitList(vType);

		if (memberDict.ContainsKey(gmdata.UserId)) {
			memberDict[gmdata.UserId] = gmdata;
		} else {
			// 表示新規
			memberDict.Add(gmdata.UserId, gmdata);

			if (vType == VIEW_TYPE.JOIN_REQ) {
				CheckSetNewJoinReqs(gmdata);
			}
		}
	}

	public void ClearRecruitList (VIEW_TYPE vType) {
		Dictionary<int, GuildMemberData> memberDict = recruitList(vType);
		memberDict.Clear();
	}

	public void AddJoinRequestingGuildList (GuildData gdata) {
		if (m_joinRequestingGuildList.ContainsKey(gdata.GuildId)) {
			m_joinRequestingGuildList[gdata.GuildId] = gdata;
		} else {
			m_joinRequestingGuildList.Add(gdata.GuildId, gdata);
		}
	}

	public void ClearJoinRequestingGuildList () {
		m_joinRequestingGuildList.Clear();
	}

	public void AddSearchGuildMemberResultList (GuildMemberData gmdata) {
		if (m_searchMemberResultList.ContainsKey(gmdata.UserId)) {
			m_searchMemberResultList[gmdata.UserId] = gmdata;
		} else {
			m_searchMemberResultList.Add(gmdata.UserId, gmdata);
		}
	}

	public void ClearSearchGuildMemberResult () {
		m_searchMemberResultList.Clear();
	}

	public void AddInviteMeGuildList (GuildData gdata) {
		if (m_inviteMeGuildList.ContainsKey(gdata.GuildId)) {
			m_inviteMeGuildList[gdata.GuildId] = gdata;
		} else {
			m_inviteMeGuildList.Add(gdata.GuildId, gdata);
		}
	}

	public void ClearInviteMeGuildList () {
		m_inviteMeGuildList.Clear();
	}

	public void SetCallerData (BrotherCallerData bcData) {
		m_brotherCaller = bcData;
	}

	public BrotherCallerData GetBrotherCallerData () {
		return m_brotherCaller;
	}

	public void ClearBrotherCallerData ()
	{
		m_brotherCaller = null;
	}

	/// <summary>
	/// Marks each listed user as called, creating a control entry the first time a user appears. A
	/// null or empty array does nothing.
	/// </summary>
	public void DonePushMultiCall(int[] _userIdArr) {
		if (_userIdArr == null || _userIdArr.Length <= 0) {
			return;
		}

		foreach (int uid in _userIdArr) {
			if (!m_guildCtrlList.ContainsKey(uid)) {
				BrotherCtrlData addbcData = new BrotherCtrlData();
				m_guildCtrlList.Add(uid, addbcData);
			}
			m_guildCtrlList[uid].SetCalled();
		}
	}

	/// <summary>
	/// Clears the called-once state on every control entry. The shared cooldown is set from master
	/// data only when BrotherCtrlData reports it still needs initializing.
	/// </summary>
	public void ResetPushMultiCallByRoom () {
		foreach(KeyValuePair<int, BrotherCtrlData> kvp in m_guildCtrlList) {
			kvp.Value.ClearCalledOnce();
		}

		if (BrotherCtrlData.IsNeedInit()) {
			BrotherCtrlData.SetCoolDownSec(GUILD_PUSH_CALL_COOLDOWN_SEC);
		}
	}

	/// <summary>
	/// DisCallReasonType 1 maps to PUSH_OFF, and any other non-zero value maps to
	/// OTHER_VARIABLE_BORDER with that value copied. For 0, a user never called is callable with
	/// reason NONE; otherwise the decision comes from the user's control entry.
	/// </summary>
	public BrotherCtrlData.PushMultiCallable CheckPushMultiCallable(BrotherData _bd) {
		BrotherCtrlData.PushMultiCallable ret = new BrotherCtrlData.PushMultiCallable();
		ret.discallReason = BrotherCtrlData.DISCALL_REASON.NONE;

		if (_bd == null) {
			Debug.LogError("CheckPushMultiCallable _bd is null");
			ret.discallReason = BrotherCtrlData.DISCALL_REASON.PUSH_OFF;
			return ret;
		}

		if (_bd.DisCallReasonType == 1) {
			ret.discallReason = BrotherCtrlData.DISCALL_REASON.PUSH_OFF;
			return ret;
		}

		if (_bd.DisCallReasonType != 0) {
			// プッシュ関連以外
			ret.discallReason = BrotherCtrlData.DISCALL_REASON.OTHER_VARIABLE_BORDER;
			ret.discallOtherVariable = _bd.DisCallReasonType;
			return ret;
		}

		int uid = _bd.UserId;
		if (!m_guildCtrlList.ContainsKey(uid)) {
			return ret;
		} else {
			return m_guildCtrlList[uid].CheckCallable();
		}

	}

	/// <summary>
	/// Returns true for an id already listed without adding it again. Outside EVENT pushes the list
	/// is capped. For example, with the default cap of 3 and three ids held, a fourth new id
	/// returns false.
	/// </summary>
	public bool AddReqUserIdList(int _userId) {
		if (this.requestUserIdList.Contains(_userId)) {
			return true;
		}
		if (requestPushType != PUSH_TYPE.EVENT && this.requestUserIdList.Count >= GUILD_PUSH_CALL_ONCE_MAX) {
			return false;
		}
		this.requestUserIdList.Add(_userId);
		return true;
	}

	public void RemoveReqUserIdList(int _userId) {
		if (this.requestUserIdList.Contains(_userId)) {
			this.requestUserIdList.Remove(_userId);
		}
	}

	public bool IsContainsReqUserIdList(int _userId) {
		return this.requestUserIdList.Contains(_userId);
	}

	/// <summary>
	/// Resets the whole pending request, the target ids and push type with its value, so the next
	/// call starts from NORMAL.
	/// </summary>
	public void ClearReqInfo() {
		this.requestUserIdList.Clear();
		this.requestPushType = PUSH_TYPE.NORMAL;
		this.requestPushTypeValue = -1;
	}

	public int CountReqUserIdList() {
		return this.requestUserIdList.Count;
	}

	public int[] GetReqUserIdListForAPI() {
		return this.requestUserIdList.ToArray();
	}

	public void SetPushType(PUSH_TYPE type, int extraValue = -1) {
		this.requestPushType = type;
		this.requestPushTypeValue = extraValue;
	}

	public PUSH_TYPE GetPushType() {
		return this.requestPushType;
	}

	public int GetPushTypeValue() {
		return this.requestPushTypeValue;
	}

	/// <summary>
	/// Does nothing while the push multi-call feature is off, leaving the previous code in place. A
	/// null, empty or shorter-than-six-character code clears the stored value instead.
	/// </summary>
	public void SetLastCalledUserCode(string hostUserCode) {
		if (!masterDataManager.Instance.isEnableBrother(masterDataManager.CTRL_BROTHER.PUSH_MULTI_CALL)) {
			return;
		}

		if (String.IsNullOrEmpty(hostUserCode) || hostUserCode.Length < 6) {
			m_lastCalledHostUserCode = String.Empty;
			return;
		}

		m_lastCalledHostUserCode = hostUserCode;
	}

	public string GetLastCalledUserCode() {
		return m_lastCalledHostUserCode;
	}

	/// <summary>
	/// Clears the New mark on every held join request and saves them as flat pairs. For example,
	/// user 12 requested at 1000 and user 34 at 2000 are saved as { "alreadyjoinreqs" :
	/// [12,1000,34,2000] }. It then reloads the cache from prefs so later checks use the new list.
	/// </summary>
	public void SetJoinReqAlreadyRead() {
		if (!m_isDirtyJoinReq) {
			return;
		}

		try {
			StringBuilder sb = new StringBuilder();
			sb.Append("{ \"");
			sb.Append(JSON_KEY_ALREADYLIST);
			sb.Append("\" : [");

			bool isAppendDelimitter = false;
			foreach (int uId in m_recruitJoinList.Keys) {
				m_recruitJoinList[uId].SetNew(false);

				if (isAppendDelimitter) {
					sb.Append(",");
				} else {
					isAppendDelimitter = true;
				}
				sb.Append(uId);
				sb.Append(",");
				sb.Append(m_recruitJoinList[uId].JoinReqUnixTime);
			}

			sb.Append("] }");
			JSONObject  json = new JSONObject(sb.ToString());
			TeldevoPrefs.SaveJson(TeldevoPrefs.JsonId.GUILD_JOIN_REQ_ALREADY_LIST, json);
			LoadAlreadyNewedJoinReqs(false);

			// Reset only after the save succeeded; on an exception the flag stays set so a later
			// call writes again.
			m_isDirtyJoinReq = false;
		} catch(Exception e) {
			Debug.LogError(e);
		}
	}

	/// <summary>
	/// Scans the read list two entries at a time as user id and request time, and skips a trailing
	/// unpaired entry. Only an exact match on both keeps the request unmarked, so a user who
	/// requests again at a new time becomes New again.
	/// </summary>
	private void CheckSetNewJoinReqs(GuildMemberData gmdata) {
		int[] alreadyList = LoadAlreadyNewedJoinReqs(true);

		// With no saved list at all, every new join request is marked New.
		if (alreadyList == null) {
			gmdata.SetNew(true);
			m_isDirtyJoinReq = true;
			return;
		}

		int count = alreadyList.Length;
		for (int loopIter = 0; loopIter < count; loopIter += 2) {
			if (loopIter + 1 >= count) {
				break;
			}

			if (gmdata.UserId == alreadyList[loopIter] && gmdata.JoinReqUnixTime == alreadyList[loopIter + 1]) {
				 // NEWは付いていた
				return;
			}
		}

		gmdata.SetNew(true);
		m_isDirtyJoinReq = true;
	}

	/// <summary>
	/// Passing false drops the cache and forces a fresh read. An absent or empty JSON returns null
	/// and leaves the cache null, so the next call reads prefs again.
	/// </summary>
	private int[] LoadAlreadyNewedJoinReqs(bool _useCache = true) {
		if (!_useCache) {
			s_joinReqAlreadyListCache = null;
		}

		if (s_joinReqAlreadyListCache != null) {
			return s_joinReqAlreadyListCache;
		}

		JSONObject json = TeldevoPrefs.GetJson(TeldevoPrefs.JsonId.GUILD_JOIN_REQ_ALREADY_LIST);
		if (json == null || json.IsEmpty) {
			return null;
		}

		int[] val = json.GetIntArray(JSON_KEY_ALREADYLIST);
		s_joinReqAlreadyListCache = val;
		return val;
	}

	public void RestartInterval(INTERVAL_TYPE ivType) {
		m_intervalTimers[(int)ivType] = UIUtil.UtcNowTime;
	}

	private int GetIntervalTimer(INTERVAL_TYPE ivType) {
		return m_intervalTimers[(int)ivType];
	}

	/// <summary>
	/// Passes only when strictly more than the configured seconds have elapsed. With a threshold of
	/// 60 and a restart at 1000, time 1060 fails and 1061 passes.
	/// </summary>
	public bool CanDoInterval(INTERVAL_TYPE ivType) {
		return UIUtil.UtcNowTime - GetIntervalTimer(ivType)
			>
			masterDataManager.Instance.GetConstNumber(s_intervalConsts[(int)ivType]);
	}


	public void AddDirtyData(DIRTY _dirty) {
		m_dirtyDataBf |= (int)_dirty;
	}

	public bool isAnyDirty() {
		return m_dirtyDataBf != 0;
	}

	public bool IsDirtyData(DIRTY _dirty) {
		if ((m_dirtyDataBf & (int)_dirty) != 0) {
			return true;
		}
		return false;
	}

	public void ClearDirtyData() {
		m_dirtyDataBf = 0;
	}


	public void SetWebViewBaseURL(string _baseURL) {
		m_webViewBaseURL = _baseURL;
	}

	/// <summary>
	/// Appends the numeric id to the base, so HINT yields the base followed by 1. Returns an empty
	/// string until a base URL is set.
	/// </summary>
	public string GetWebViewURL(WebViewId _wbId) {
		if (String.IsNullOrEmpty(m_webViewBaseURL)) {
			return String.Empty;
		}

		return m_webViewBaseURL + ((int)_wbId).ToString();
	}


	/// <summary>
	/// Updates the guild and the player's role in place rather than replacing the objects, so
	/// references obtained earlier stay valid.
	/// </summary>
	public void SetMyGuildPartial(int _id, string _name = "", int _myRole = -1, LeaderMonsterData _leader = null) {
		m_myGuild.SetPartialInfo(_id, _name, _leader);
		m_selfMember.SetPartialInfo(_myRole);
	}

	public void SetMyGuild(GuildData _gdata) {
		m_myGuild = _gdata;
	}

	public void SetOtherGuild(GuildData _gdata) {
		m_otherGuild = _gdata;
	}

	public void SetEditGuild(GuildData _gdata) {
		m_editGuild = _gdata;
	}

	public void SetSelfMember(GuildMemberData _gmdata) {
		m_selfMember = _gmdata;
	}

	/// <summary>
	/// Ignores non-activity entries and keeps only the newest activity per user. An entry with an
	/// equal or earlier time leaves the stored one in place.
	/// </summary>
	public void AddActivityLog(ChatLogData chatLog) {
		if (chatLog.Type != ChatLogData.LogType.ACTIVITY) {
			return;
		}

		if (m_memberActivityLog.ContainsKey(chatLog.UserId) && m_memberActivityLog[chatLog.UserId] != null) {
			if (DateTime.Compare(m_memberActivityLog[chatLog.UserId].Time, chatLog.Time) < 0) {
				m_memberActivityLog[chatLog.UserId] = chatLog;
			}
		} else {
			m_memberActivityLog[chatLog.UserId] = chatLog;
		}
	}

	public ChatLogData GetActivityLog(int userId) {
		if (m_memberActivityLog.ContainsKey(userId)) {
			return m_memberActivityLog[userId];	
		} else {
			return null;
		}
	}

	public void ClearActivityLogs() {
		m_memberActivityLog.Clear();
	}

	public void SetActiveData(GuildUserActiveData _gdata) {
		m_activeData = _gdata;
	}

	/// <summary>
	/// Accepts only an argument whose exact type is APIAccessCallbackArgument; anything else is
	/// logged and ignored. For the one matched error code it hides all modals unless isNoHide is
	/// set, then requests recruit data with addCReq so a refreshed notice can be shown.
	/// </summary>
	public void HandleAPIError(object _cbarg, UIBase _caller, bool isNoHide = false) {
		if (_cbarg == null) {
			return;
		}

		Type cbType = _cbarg.GetType();
		if (cbType != typeof(APIAccessCallbackArgument)) {
			Debug.LogError("irregular cbType " + cbType);
			return;
		}

		APIAccessCallbackArgument apiArg = (APIAccessCallbackArgument)_cbarg;

		string ecode = apiArg.m_oResult.GetErrorCode();
		if (ecode == "E-GUX01") {
			if (!isNoHide) {
				UIManager.HideAllModals();
			}

			APIAccessParameter apiAccParam = new APIAccessParameter();
			apiAccParam.m_parameterDictionary = new Dictionary<string, object>();
			apiAccParam.m_parameterDictionary.Add("addCReq", true);

			// The success and failure handlers are named as strings here, so they must stay in
			// step with the method names below.
			APIAgent.Instance.Access(APIAccessId.ID.GUILD_USER_RECRUIT, this, "cbUpdateReqSuccess", "cbUpdateReqFail", apiAccParam, false);
		}
	}

	void cbUpdateReqSuccess() {
		TryShowGuildNotice(false);
	}

	void cbUpdateReqFail() {
	}

	/// <summary>
	/// Reports whether a guild notice applies. With isDryRun it only answers and changes nothing.
	/// Otherwise it shows the matching popup or toast, and every branch that returns false first
	/// invokes the callback with null.
	/// </summary>
	public bool TryShowGuildNotice(bool isDryRun = false, System.Action<Dictionary<string, object>> _callback = null) {
		if (!masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.MAIN_UI)) {
			if (!isDryRun && _callback != null) {
				_callback(null);
			}
			return false;
		}

		GuildNotice noticeVal = GetGuildNotice();
		if (GuildNotice.NONE == noticeVal) {
			// Notice : ギルド結成可能になったら一度強制遷移させる
			if (!IsInGuild()
			&&	masterDataManager.Instance.userDataInfo.Lv >= GetNeedRankGuildMake()
			&&	TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_UNLOCK_CREATE_TUTO) == 0) {
				if (!isDryRun) {
					TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_UNLOCK_CREATE_TUTO, 1);
					TeldevoPrefs.Save();

					Dictionary<string, object> dicParam = new Dictionary<string, object>();
					dicParam.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.GUILD_UNLOCK_CREATE));
					UIManager.ShowModal("PopupSlideHelp", dicParam, (dic) => {
						Singleton<GuildManager>.Instance.ShowCurrentGuildTop(_callback);
					});
				}
				return true;
			} else {
				if (!isDryRun && _callback != null) {
					_callback(null);
				}
				return false;
			}
		}
		else if (GuildNotice.BREAKUP == noticeVal
		||		GuildNotice.EXPEL  == noticeVal
		) {
			if (!isDryRun) {
				GuildManager.ShowToast(
					UIManager.LocalizeKey("GUILD_TUTO_NOT_BELONG_SUDDENLY"),
					() => { Singleton<GuildManager>.Instance.ShowCurrentGuildTop(_callback); }
				);
				ChatManager.Instance.ClearGuildLogs();
			}
		}
		else if (GuildNotice.APPROVALED_JOIN == noticeVal) {
			if (!isDryRun) {
				GuildManager.ShowToast(
					UIManager.LocalizeKey("GUILD_JOIN_APPROVAL_DONE"),
					() => { Singleton<GuildManager>.Instance.ShowCurrentGuildTop(_callback, true); }
				);
			}
		}
		else {
			Debug.LogError("unsupport " + noticeVal);
		}

		// Consumes the notice so it is shown only once; the NONE branch above returns before
		// reaching this.
		if (!isDryRun) {
			SetGuildNotice((int)GuildNotice.NONE);
		}
		return true;
	}

	/// <summary>
	/// Once the online list arrives, every passed member is first set inactive, then each listed
	/// user id marks its matching member active. The list objects are changed in place.
	/// </summary>
	public void UpdateMemberOnlineStatus(List<GuildMemberData> member) {
		ChatManager.Instance.GetOnlineGuildMember(delegate(List<int> userList) {
			for (int idx=0; idx<member.Count; ++idx) {
				member[idx].Active = false;
			}
			for (int idx=0; idx<userList.Count; ++idx) {
				for (int idx2=0; idx2<member.Count; ++idx2) {
					if (member[idx2].UserId == userList[idx]) {
						member[idx2].Active = true;
						break;
					}
				}
			}
		});
	}


	/// <summary>
	/// A second instance destroys itself so only one manager lives, and the survivor is kept across
	/// scene loads.
	/// </summary>
	void Awake() {
		if (this != GuildManager.Instance) {
			Debug.LogError("GuildManager Awake DoubleInstance");		// 念のため
			Destroy(this);
			return;
		}
		
		DontDestroyOnLoad(this.gameObject);
	}


	/// <summary>
	/// Empties the cached lists, caller data, push control and activity logs and clears the last
	/// called code. It leaves the guild data, self member, notice, dirty flags, interval timers and
	/// pending push request as they are.
	/// </summary>
	public void Init() {
		m_searchGuildResultList.Clear();
		m_inviteMeGuildList.Clear();
		m_memberList.Clear();
		m_otherMemberList.Clear();
		m_recruitJoinList.Clear();
		m_recruitInviteList.Clear();
		m_searchMemberResultList.Clear();
		m_joinRequestingGuildList.Clear();
		m_brotherCaller = null;
		m_guildCtrlList.Clear();
		m_memberActivityLog.Clear();
		m_lastCalledHostUserCode = String.Empty;
	}

	/// <summary>
	/// Compiled in only when the DEBUG_GUILD_M symbol is defined; otherwise calls to it are
	/// removed.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_GUILD_M")]
	private void _DebugLog(object message) {
		Debug.Log("<color=#ad22e6ff>[GuildM] " + message + "</color>");
	}
}
