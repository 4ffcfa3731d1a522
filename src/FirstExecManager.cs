/*
 * Turns app launches, resumes and foreground pushes into in-game actions. On Awake, on resume
 * (OnApplicationPause false) and on OnMessage it reads the pending push payload, and on Awake and
 * resume it also reads any pending URL-scheme action, clearing each source once read. URL hosts
 * either start a polling coroutine that sends a decoded reward code through APIAgent, or decode a
 * pass code into force-transit data that drives a change to ScreenWorldMap. A referer query value
 * is sent the same polling way. Push data is either held by a coroutine that waits to show
 * PopupGuildMemberCalled or parked in a reserve slot that checkReservedForceTransitForRestore
 * later restores after a caller lookup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Neptune.UrlScheme;

/// <summary>
/// Singleton component that registers itself as the foreground push listener in Awake, so OnMessage
/// is its entry for pushes that arrive while the app is running.
/// </summary>
public class FirstExecManager : Singleton<FirstExecManager>, INpAppForegroundPush
{
	/// <summary>
	/// Only URLs whose scheme equals this constant get host dispatch; the referer check runs for
	/// any scheme.
	/// </summary>
	private const string TELDEVO_SCHEME_NAME = "es-telbetix";
	private const string TELDEVO_SCHEME_HOST_MULTI = "joinmulti";
	private const string TELDEVO_SCHEME_HOST_ARENA = "joinarena";
	private const string TELDEVO_SCHEME_HOST_RC_INVITED = "rcinvited";
	private const string TELDEVO_SCHEME_HOST_RC_CAMPAIGN = "rccampaign";
	private const string TELDEVO_SCHEME_HOST_BROTHER = "broapply";
	/// <summary>
	/// This host is matched on purpose and does nothing, so such a URL only reaches the referer
	/// handling.
	/// </summary>
	private const string TELDEVO_SCHEME_HOST_NEUTRAL = "neut";
	//------
	private const string TELDEVO_SCHEME_PARAM_CODE  = "code";
	/// <summary>
	/// The code key feeds both pass-code and reward-code decoding; the referer key feeds only
	/// referer decoding.
	/// </summary>
	private const string TELDEVO_SCHEME_PARAM_REFERER = "eref";
	
	//------
	private const string TELDEVO_PUSH_PARAM1_KEY = "p1";
	/// <summary>
	/// In getPushParamData both keys must be present, the first must equal "8", and the second is
	/// decoded as a pass code.
	/// </summary>
	private const string TELDEVO_PUSH_PARAM2_KEY = "p2";
	
	/// <summary>
	/// True only while controllByUrlScheme runs, because its finally block resets it; the three
	/// query-param decoders refuse to run and log an error when it is false.
	/// </summary>
	private bool 		m_isEnableCallUrlSchemeFunc		= false;
	
	/// <summary>
	/// Only read and written through NeedSkipBootLine.
	/// </summary>
	private bool		m_needSkipBootLine				= false;
	
	/// <summary>
	/// Set before each decodePassCode call, which receives it. cancelForceTransit deletes saved
	/// scheme data only when it is MULTIJOIN, and popupCantForceTransit picks its message from it.
	/// </summary>
	private ForceTransitSchemeData.TransitType m_transitType;
	private ForceTransitSchemeData m_forceTransitSchemeData				= null;
	/// <summary>
	/// Parking slot for push-derived data that cannot be shown yet. passForceTransitDataToReserve
	/// moves the active object into it, and restoreReservedForceTransitData moves it back and
	/// clears this slot.
	/// </summary>
	private ForceTransitSchemeData m_reservedforceTransitSchemeData		= null;

	/// <summary>
	/// A non-null value marks a reward-code send as in flight until a callback or
	/// cancelRewardCodeSend clears it.
	/// </summary>
	private RewardCodeSchemeData m_rewardCodeSchemeData					= null;
	/// <summary>
	/// Same role as the reward-code field, for the referer send.
	/// </summary>
	private RefererSchemeData m_refererSchemeData						= null;
	
	/// <summary>
	/// Set when doBeforeSendRewardCodeRoutine redirects to the data-update screen. While true,
	/// checkEnableSendRewardCode refuses; this class never clears it.
	/// </summary>
	private bool m_lockTillLogin				= false;
	/// <summary>
	/// Remaining poll attempts. Set to 1800 with a 0.5 s wait each, so one send waits about 900 s
	/// after its first 1 s delay.
	/// </summary>
	private int m_limitSendRewardCode			= 0;	
	private int m_limitSendReferer				= 0;	

	/// <summary>
	/// Static record of the last URL action's scheme, host and path, written on every action; this
	/// class does not read them back.
	/// </summary>
	static private string m_lastScheme = string.Empty;
	static private string m_lastHost = string.Empty;
	static private string m_lastPath = string.Empty;
	
	/// <summary>
	/// True while a BROTHER_GET_MULTI_CALLER request is outstanding, so repeated restore checks
	/// issue no second request; both callbacks clear it.
	/// </summary>
	private bool m_isWaitAPI = false;

	public FirstExecManager()
	{

	}

	public bool NeedSkipBootLine{
		get{
			return m_needSkipBootLine;
		}
		set{
			m_needSkipBootLine = value;
		}
	}
	
	/// <summary>
	/// Null means no force transit is active. Data held in the reserve slot is not visible here.
	/// </summary>
	public ForceTransitSchemeData forceTransitSchemeData{
		get{
			return m_forceTransitSchemeData;
		}
	}
	
	private ForceTransitSchemeData reservedForceTransitSchemeData{
		get{
			return m_reservedforceTransitSchemeData;
		}
	}
	
	public RewardCodeSchemeData rewardCodeSchemeData{
		get{
			return m_rewardCodeSchemeData;
		}
	}
	
	public RefererSchemeData refererSchemeData{
		get{
			return m_refererSchemeData;
		}
	}
	
	/// <summary>
	/// Blocks reward-code sending while true; see the field.
	/// </summary>
	public bool LockTillLogin{
		get{
			return m_lockTillLogin;
		}
		set{
			m_lockTillLogin = value;
		}
	}
	
	//------------------------------------------------------
	
	void Awake()
	{
		// A second component destroys itself before registering anything, so the handlers run on
		// one object only.
		if (this != Instance){
			Debug.LogError("FirstExecManager Awake DoubleInstance");
			UnityEngine.Object.Destroy(this);
			return;
		}
		
		// Kept across scene loads so pushes and resumes are still handled after scene changes.
		DontDestroyOnLoad(gameObject);
		
		NpPushController.SetAppForegroundPushListener(gameObject, this);
		
		// Push runs before the URL scheme. The gate flag is false at this point, so the URL
		// handler never blocks push handling on a cold start.
		controllByPushParam();
		controllByUrlScheme();
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Only on resume; pausing triggers nothing.
		if (!pauseStatus){
			controllByPushParam();
			controllByUrlScheme();
		}
	}
	
	private void controllByUrlScheme()
	{
		
		try {
			
			// Nothing runs unless a URL action is pending. The finally block clears it and resets
			// the gate on every path, including a logged exception.
			if( NpUrlScheme.IsUrlSchemeAction() ){// is action
				m_isEnableCallUrlSchemeFunc = true;
				
				string scheme = NpUrlScheme.GetScheme();
				string host = NpUrlScheme.GetHost();
				string path = NpUrlScheme.GetPath();
				
				m_lastScheme = scheme;
				m_lastHost = host;
				m_lastPath = path;
				
				if (TELDEVO_SCHEME_NAME.Equals(scheme)) {
					bool isMatch = false;
					
					//----------------------------------
					
					if (TELDEVO_SCHEME_HOST_RC_INVITED.Equals(host)) {
						// A reward code is accepted only when no send is in flight. A successful
						// decode stores the data, which marks the send active.
						if (!isRewardCodeSendActive() && calcRewardCodeDataFromQueryParam(RewardCodeSchemeData.REWARD_CODE_TYPE.FRIEND_INVITED)) {
							doBeforeSendRewardCodeRoutine();
							StartCoroutine("sendRewardCodeRoutine");
						}
						
					} else if (TELDEVO_SCHEME_HOST_RC_CAMPAIGN.Equals(host)){
						if (!isRewardCodeSendActive() && calcRewardCodeDataFromQueryParam(RewardCodeSchemeData.REWARD_CODE_TYPE.CAMPAIGN)) {
							doBeforeSendRewardCodeRoutine();
							StartCoroutine("sendRewardCodeRoutine");
						}
					} else if (TELDEVO_SCHEME_HOST_NEUTRAL.Equals(host)) {
						//nop
					} else 
					{
						//------
						if (TELDEVO_SCHEME_HOST_BROTHER.Equals(host)) {
							// The transit type must be set before
							// calcForceTransitDataFromQueryParam, because decodePassCode receives
							// it.
							m_transitType = ForceTransitSchemeData.TransitType.BROTHERAPPLY;
						} else if (TELDEVO_SCHEME_HOST_MULTI.Equals(host)){
							m_transitType = ForceTransitSchemeData.TransitType.MULTIJOIN;
						} else {
							// Despite the name, true here means the host is unknown, and that
							// skips all force-transit handling.
							isMatch = true;
						}
						
						// checkEnableForceTransit may show a refusal popup itself when it returns
						// false.
						if (!isMatch && checkEnableForceTransit()) 
						{							
							if (TELDEVO_SCHEME_HOST_MULTI.Equals(host)) {
								
								calcForceTransitDataFromQueryParam();
								
								if (m_forceTransitSchemeData != null) {
									
									bool self = false;
									
									// If the decoded host is the local user and no positive
									// last-hosted stage id is saved, the transit is cancelled.
									// Example: a saved id of 0 cancels it, and the change below is
									// skipped; an id of 12 keeps it. self stays true either way,
									// lifting the tower-map restriction.
									if (forceTransitSchemeData.isHostEqualSelf()) {
										if (GetLastHostedStageId() <= 0) {
											cancelForceTransit(true);
										}
										
										self = true;
									}
									
									// A URL-driven transit replaces any push data parked in the
									// reserve slot.
									cancelReservedForceTransitData();

									// If screens do not permit the change, the decoded data stays
									// active.
									if (isForceTransitActive() && checkEnableChangeScreenForForceTransit(self))
									{
										doBeforeChangeScreenForForceTransit();
										UIManager.ChangeScreen("ScreenWorldMap");
									}
								}
								
							} else if (TELDEVO_SCHEME_HOST_BROTHER.Equals(host)) {
								
								// Brother apply needs a free reward-code slot. The pass code and
								// the reward code are both decoded from the same code value. The
								// screen change is deferred to rewardCodeSuccess; if the reward
								// decode fails, the transit is cancelled.
								if (!isRewardCodeSendActive()) {
									
									calcForceTransitDataFromQueryParam();
									
									if (m_forceTransitSchemeData != null) {
									
										if (calcRewardCodeDataFromQueryParam(RewardCodeSchemeData.REWARD_CODE_TYPE.BROTHER_APPLY)) {
											cancelReservedForceTransitData();
											
											doBeforeSendRewardCodeRoutine();
											StartCoroutine("sendRewardCodeRoutine");
											
										} else {
											cancelForceTransit(true);
										}
									}
								}
							}
						}
					}
				}
				
				// Runs for every URL action regardless of scheme or host, unless a referer send is
				// already in flight.
				if (!isRefererSendActive() && calcRefererDataFromQueryParam()) {
					StartCoroutine("sendRefererRoutine");
				}
				
			}
			
		} catch (System.Exception ex){
			// Exceptions are logged, not rethrown, so the finally block still clears the action.
			Debug.LogError("UrlScheme:"+ex);
		} finally {
			m_isEnableCallUrlSchemeFunc = false;
			NpUrlScheme.Clear();
		}
		
	}
	
	//-------------------------------
	
	public bool isForceTransitActive()
	{
		// True only when the active slot is filled.
		if (forceTransitSchemeData==null){
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Clears only the active slot; the reserve is untouched. Saved scheme data is deleted only
	/// when deleteSave is true and the current type is MULTIJOIN.
	/// </summary>
	public void cancelForceTransit(bool deleteSave = true)
	{
		if (m_forceTransitSchemeData != null) {
			m_forceTransitSchemeData = null;
		}
		
		if (deleteSave && m_transitType == ForceTransitSchemeData.TransitType.MULTIJOIN) {
			LocalQuestMgr.DeleteSnsSchemeSaveData();
		}
	}
	
	/// <summary>
	/// Ends a transit while keeping the saved scheme data.
	/// </summary>
	public void finishForceTransit()
	{
		cancelForceTransit(false);
	}
	
	//---
	public void popupCantForceTransit()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>();
		
		if (m_transitType == ForceTransitSchemeData.TransitType.BROTHERAPPLY) {
			arg.Add ("Message", UIManager.LocalizeKey("BROTHER_APPLY_CANT_TRANSIT"));
			arg.Add ("Title", UIManager.LocalizeTitleKey("BROTHER_APPLY_CANT_TRANSIT"));
		} else 
		if (m_transitType == ForceTransitSchemeData.TransitType.PUSHMULTICALL) {
			return;
			
		} else {			
			arg.Add ("Message", 		UIManager.LocalizeKey("LINE_MULTI_CANT_TRANSIT"));
			arg.Add ("Title",			UIManager.LocalizeTitleKey("LINE_MULTI_CANT_TRANSIT"));
		}
		
		arg.Add ("ConfirmText", 	UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));	
		UIManager.ShowModal("ModalMessage", arg);
	}
	
	public void popupDisabledLineMulti()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>();
		
		arg.Add ("Message", 		UIManager.LocalizeKey("DISABLED_MULTI_LINE"));
		arg.Add ("Title", 			UIManager.LocalizeTitleKey("DISABLED_MULTI_LINE"));
		
		arg.Add ("ConfirmText", 	UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));	
		UIManager.ShowModal("ModalMessage", arg);
	}
	
	/// <summary>
	/// Hides a fixed set of popups and, when active, the island info board on the tutorial overlay.
	/// </summary>
	public void closePopupForJoin()
	{
		List<string> listModal = new List<string>{"PopupMultiCodeInput", "PopupMultiplayerJoin", "PopupNewsInfo", "PopupOptionsWebPolicy"};
				
		foreach ( string listString in listModal )
		{
			var window = UIManager.GetWindowLike(listString);
			if( window != null )
			{
				// The code-input popup is first told to skip its reload-on-return before it is
				// hidden.
				if( listModal[0] == listString )
				{
					PopupMultiCodeInput popupCode = (PopupMultiCodeInput)window;
					popupCode.ignoreReloadAtReturnCallback();
				}					
				window.HideImmediately();
			}
		}
		if( UIManager.Internal )
		{
			var goInfoBoard = UIManager.Internal.GetOverlay("TutorialOverlay");
			if (goInfoBoard != null)
			{
				var infoBoardMgr = goInfoBoard.GetComponent<TutorialOverlayManager>();
				if (infoBoardMgr != null && infoBoardMgr.IsActiveIslandInfoBoard())
					infoBoardMgr.HideBoard(true);
			}
		}
	}
	
	
	
	//------------------
	
	private bool checkEnableForceTransit()
	{
		// Refuses when a transit is already active, during the tutorial, on blocking screens, with
		// a purchase popup open, or with an active socket. Only the screen, purchase and PvP cases
		// show a popup.
		if (isForceTransitActive()) {
			return false;
		}
		
		if (TutorialManager.IsInstanced && masterDataManager.isInstance && TutorialManager.Instance.IsTutorial) {
			return false;
		}
		
		if (UIManager.Internal) {
			
			//-----------
			List<string> listForceActiveScreen = new List<string>(){"ScreenBattle","ScreenGachaMachine","ScreenArtifactGachaAnimation"};
			
			if (UIManager.CurrentScreen() != null)
			{
				string currentScreenName = UIManager.CurrentScreen().Name;
				if (listForceActiveScreen.Contains(currentScreenName)) {
					popupCantForceTransit();
					return false;
				}
			}
			
			string nextScreenName = UIManager.NextScreen();
			if ( ! string.IsNullOrEmpty(nextScreenName) && listForceActiveScreen.Contains(nextScreenName))
			{
				// A pending change into ScreenGachaMachine (index 1) refuses silently. A pending
				// ScreenBattle or ScreenArtifactGachaAnimation refuses with a popup.
				if (nextScreenName != listForceActiveScreen[1]) {
					popupCantForceTransit();
				}
				
				return false;
			}
			
			
			// As a side effect, _isPurchasePopupActive also hides the web-policy popup when it
			// finds a purchase window.
			if (_isPurchasePopupActive()) {
				popupCantForceTransit();
				return false;
			}
			
		}
		
		if (MultiplayerSystem.IsSocketActive) {
			return false;
		}
		
		if (PvPSystem.isSocketActive()) {
			popupCantForceTransit();
			return false;
		}
		
		return true;
	}
	
	//------
	private bool checkEnableChangeScreenForForceTransit(bool isHost)
	{
		// Returns false without UIManager.Internal, without a current screen, or while a
		// boot-sequence screen is current or next. A non-host is also refused on ScreenTowerMap.
		if (UIManager.Internal) {
			
			List<string> listForceActiveScreen = new List<string>(){"ScreenSplash","ScreenAllalioLogo","ScreenLaunch","ScreenDownloadTitle","ScreenSellevikLogo"};
		
			string nextScreenName2 = UIManager.NextScreen();
			if ( ! string.IsNullOrEmpty(nextScreenName2) && listForceActiveScreen.Contains(nextScreenName2))
			{
				return false;
			}
		
			if (UIManager.CurrentScreen() != null)
			{
				string currentScreenName = UIManager.CurrentScreen().Name;
				if (listForceActiveScreen.Contains(currentScreenName)) {
					return false;
				}
					
				if ( ! isHost && currentScreenName == "ScreenTowerMap") {
					return false;
				}
			} else {
				return false;
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Tells the news popup to skip showing its modal on return; the popup itself is not hidden.
	/// </summary>
	private void doBeforeChangeScreenForForceTransit()
	{
		List<string> listModal = new List<string>{"PopupNewsInfo"};
		foreach ( string listString in listModal )
		{
			var window = UIManager.GetWindowLike(listString);
			if( window != null )
			{
				if( listModal[0] == listString )
				{
					ModalNewsInfo modalModal = (ModalNewsInfo)window;
					modalModal.ignoreShowModalAtReturnCallback();
				}
			}
		}
	}
	
	//------
	private void calcForceTransitDataFromQueryParam()
	{
		if (!m_isEnableCallUrlSchemeFunc){
			Debug.LogError("calcForceTransitDataFromQueryParam cant call");
			return;
		}
		//-----------------
		
		
		Dictionary<string,object> param = NpUrlScheme.GetQueryParam();
		if (null!=param){
			string maybePassCode = string.Empty;

			// Dictionary keys are unique, so at most one entry matches. If none does, an empty
			// string goes to decodePassCode, which decides the outcome.
			foreach(KeyValuePair<string, object> entry in param) {
			    if (TELDEVO_SCHEME_PARAM_CODE.Equals(entry.Key)) {
					maybePassCode = entry.Value.ToString();
				}
				
				_DebugLogURLSCHEME(entry.Key+" = "+entry.Value.ToString());
			}
			
			ForceTransitSchemeData forceTransitData;
			
			// On a failed decode the active slot keeps its previous value.
			if (ForceTransitSchemeData.decodePassCode(maybePassCode, m_transitType, out forceTransitData)) {
				m_forceTransitSchemeData = forceTransitData;
			}
			
		} else {
			_DebugLogURLSCHEME("param is null");
		}
	}
	
	/// <summary>
	/// Returns the saved last-hosted stage id, or 0 when it is missing or not convertible. Example:
	/// "12" gives 12; "abc" logs an error and gives 0.
	/// </summary>
	public int GetLastHostedStageId()
	{
		
		object stageIdObj = LocalQuestMgr.Read_SnsSchemeSaveData("lastHostStageId");
		int stageIdint = 0;
		try{
				if (stageIdObj != null) {
					stageIdint = System.Convert.ToInt32(stageIdObj);
				}
			}catch(System.Exception ex){  Debug.LogError("stageIdObj ToInt32 :"+ex.Message); }
		
		return stageIdint;
	}
	
	//-----------------------------------------
	
	private bool calcRewardCodeDataFromQueryParam(RewardCodeSchemeData.REWARD_CODE_TYPE rcType)
	{
		bool result = false;
		
		if (!m_isEnableCallUrlSchemeFunc){
			Debug.LogError("calcRewardCodeDataFromQueryParam cant call");
			return result;
		}
		
		//-----------------
		
		Dictionary<string,object> param = NpUrlScheme.GetQueryParam();
		if (null!=param){
			string maybeRewardCodeCode = string.Empty;

			foreach(KeyValuePair<string, object> entry in param) {
			    if (TELDEVO_SCHEME_PARAM_CODE.Equals(entry.Key)) {
					maybeRewardCodeCode = entry.Value.ToString();
				}
				
				_DebugLogURLSCHEME(entry.Key+" = "+entry.Value.ToString());
			}
			
			RewardCodeSchemeData rewardCodeData;
			
			if (RewardCodeSchemeData.decode(maybeRewardCodeCode, rcType, out rewardCodeData)) {
				m_rewardCodeSchemeData = rewardCodeData;
				result = true;
			}
			
		} else {
			_DebugLogURLSCHEME("param is null");
		}
		
		return result;
	}
	
	private bool calcRefererDataFromQueryParam()
	{
		bool result = false;
		
		if (!m_isEnableCallUrlSchemeFunc){
			Debug.LogError("calcRefererDataFromQueryParam cant call");
			return result;
		}
		
		//-----------------
		
		Dictionary<string,object> param = NpUrlScheme.GetQueryParam();
		if (null!=param){
			string maybeRefererCode = string.Empty;

			foreach(KeyValuePair<string, object> entry in param) {
			    if (TELDEVO_SCHEME_PARAM_REFERER.Equals(entry.Key)) {
					maybeRefererCode = entry.Value.ToString();
				}
				
				_DebugLogURLSCHEME(entry.Key+" = "+entry.Value.ToString());
			}
			
			// An empty referer value is never decoded, so nothing is stored.
			if ( ! string.IsNullOrEmpty(maybeRefererCode) ) {
				RefererSchemeData refererData;
				
				if (RefererSchemeData.decode(maybeRefererCode, out refererData)) {
					m_refererSchemeData = refererData;
					result = true;
				}
			} else {
				_DebugLogURLSCHEME("ReferrerCode was EMPTY");
			}
			
		} else {
			_DebugLogURLSCHEME("param is null");
		}
		
		return result;
	}
	
	//-----
	
	public bool isRewardCodeSendActive() 
	{
		if (rewardCodeSchemeData==null){
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Stops the send coroutine by its string name, which matches how it was started. The coroutine
	/// also calls this on itself when its limit runs out.
	/// </summary>
	public void cancelRewardCodeSend()
	{
		if (m_rewardCodeSchemeData != null) {
			m_rewardCodeSchemeData = null;
			StopCoroutine("sendRewardCodeRoutine");
		}
	}
	//-----
	public bool isRefererSendActive() 
	{
		if (refererSchemeData==null){
			return false;
		}
		
		return true;
	}
	
	public void cancelRefererSend()
	{
		if (m_refererSchemeData != null) {
			m_refererSchemeData = null;
			StopCoroutine("sendRefererRoutine");
		}
	}
	
	
	
	//-------------
	
	private void doBeforeSendRewardCodeRoutine()
	{
		
		// Does nothing while a multiplayer socket is active.
		if (MultiplayerSystem.RealInstance != null 
			&& MultiplayerSystem.RealInstance.socketSystem != null
			&& MultiplayerSystem.RealInstance.socketSystem.isSocketActive()){
			
			return;
		}
		
		if (UIManager.Internal) {
			List<string> listRedirectScreen = new List<string>(){"ScreenWorldMap","ScreenTowerMap"};
		
			if (UIManager.CurrentScreen() != null) {
				string currentScreenName = UIManager.CurrentScreen().Name;
				
				// On ScreenWorldMap or ScreenTowerMap with no purchase popup, it calls the
				// data-update screen, sets LockTillLogin and returns. In that case the web popups
				// below are not hidden.
				if (listRedirectScreen.Contains(currentScreenName)) {
					if ( ! _isPurchasePopupActive()) {
						//ガチャ、買う課金画面以外ならモーダル扱い
						APIAgent.Instance.CallScreenForDataUpdate();
						LockTillLogin = true;
						return;
					}
				}
			}
			
			// Otherwise it hides the web, news and policy popups that could cover the result
			// modal.
			List<string> listModal = new List<string>{"ModalWebWindow","PopupNewsInfo","PopupOptionsWebPolicy"};
			foreach ( string listString in listModal )
			{
				var window = UIManager.GetWindowLike(listString);
				if( window != null )
				{
					window.HideImmediately();
				}
			}
		}
	}
	
	private IEnumerator sendRewardCodeRoutine()
	{
		// The first check runs one second after the URL is handled.
		yield return new WaitForSeconds(1.0f);
		
		m_limitSendRewardCode = 1800;
		
		while (isRewardCodeSendActive())
		{
			if (checkEnableSendRewardCode()) {
				// Exactly one request is issued, and the loop exits; results arrive through the
				// named callbacks.
				APIAgent.Instance.Access(APIAccessId.ID.SOCIAL_REWARD_CODE_REGIST, this, "rewardCodeSuccess", "rewardCodeFail");
				break;
			}

			m_limitSendRewardCode--;
			if (m_limitSendRewardCode <= 0) {
				UnityEngine.Debug.LogError("sendRewardCodeRoutine Over Limit");
				cancelRewardCodeSend();
				break;
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Sending waits for OAuth initialization, no pending or running screen transition, no gacha
	/// screen and no login lock.
	/// </summary>
	private bool checkEnableSendRewardCode()
	{
		if (!NpOAuthController.isInitialized()) {
			return false;
		}
		
		//---
		if (!string.IsNullOrEmpty(UIManager.NextScreen())) {
			return false;
		}
		
		if ( UIManager.Internal ) {
			if (UIManager.IsInTransition()) {
				return false;
			}
			
			List<string> listForceActiveScreen = new List<string>(){"ScreenGachaMachine","ScreenArtifactGachaAnimation"};
			
			if (UIManager.CurrentScreen() != null)
			{
				string currentScreenName = UIManager.CurrentScreen().Name;
				if (listForceActiveScreen.Contains(currentScreenName)) {
					return false;
				}
			}
		}
		
		if (LockTillLogin) {
			return false;
		}
		
		return true;
	}
	
	//-----------------------
	public void rewardCodeSuccess()
	{
		// A missing reward data object means it was already cancelled. An empty messageKey means
		// silent success; for brother apply, the deferred screen change is tried now.
		if (!isRewardCodeSendActive()){
			cancelRewardCodeSend();
			return;
		} 
		
		if (string.IsNullOrEmpty(rewardCodeSchemeData.getResultResponse.messageKey)) {
 			
			if (rewardCodeSchemeData.RewardCodeType == RewardCodeSchemeData.REWARD_CODE_TYPE.BROTHER_APPLY) {
				tryForceTransitForBrotherApply();
			}

			cancelRewardCodeSend();
			
			return;
		}
		
		Dictionary<string, object> arg = new Dictionary<string, object>();
		
		arg.Add ("Message", 	UIManager.LocalizeKey(rewardCodeSchemeData.getResultResponse.messageKey));
		arg.Add ("Title",		UIManager.LocalizeTitleKey(rewardCodeSchemeData.getResultResponse.titleKey));
		
		arg.Add ("ConfirmText", 	UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
		// When there is a message, the send slot stays active until the modal closes.
		UIManager.ShowModal("ModalMessage", arg, delegate(Dictionary<string, object> result){
			cancelRewardCodeSend();
		});
	}
	
	/// <summary>
	/// Passes isHost as false, so ScreenTowerMap blocks the change. If screens refuse, the transit
	/// data stays active.
	/// </summary>
	private void tryForceTransitForBrotherApply()
	{
		if (isForceTransitActive()) {
			if (checkEnableChangeScreenForForceTransit(false))
			{
				doBeforeChangeScreenForForceTransit();
				UIManager.ChangeScreen("ScreenWorldMap");
			}
		}
	}
	
	/// <summary>
	/// A brother-apply failure drops the pending transit along with the reward code.
	/// </summary>
	public void rewardCodeFail()
	{
		if (rewardCodeSchemeData.RewardCodeType == RewardCodeSchemeData.REWARD_CODE_TYPE.BROTHER_APPLY) {
			cancelForceTransit(true);
		}
		
		cancelRewardCodeSend();
	}
	
	//-------
	private IEnumerator sendRefererRoutine()
	{
		yield return new WaitForSeconds(1.0f);
		
		// Same polling scheme and limit as the reward-code sender.
		m_limitSendReferer = 1800;
		
		while (isRefererSendActive())
		{
			if (checkEnableSendReferer()) {
				APIAgent.Instance.Access(APIAccessId.ID.SCHEME_REFERER, this, "refererSuccess", "refererFail");
				break;
			}

			m_limitSendReferer--;
			if (m_limitSendReferer <= 0) {
				UnityEngine.Debug.LogError("sendRefererRoutine Over Limit");
				cancelRefererSend();
				break;
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	private bool checkEnableSendReferer()
	{
		if (!NpOAuthController.isInitialized()) {
			return false;
		}
		
		//---
		if (!string.IsNullOrEmpty(UIManager.NextScreen())) {
			return false;
		}
		
		if ( UIManager.Internal ) {
			if (UIManager.IsInTransition()) {
				return false;
			}
			
			List<string> listForceActiveScreen = new List<string>(){"ScreenGachaMachine","ScreenArtifactGachaAnimation"};
			
			if (UIManager.CurrentScreen() != null)
			{
				string currentScreenName = UIManager.CurrentScreen().Name;
				if (listForceActiveScreen.Contains(currentScreenName)) {
					return false;
				}
			}
		}

		// Waits until the config API succeeds. If the config disables referers, the send is
		// cancelled outright instead of waiting out the limit.
		if ( ! masterDataManager.Instance.fastConfAPISucceed) {
			return false;
		}
		
		if ( ! masterDataManager.Instance.isEnableSchemeReferer) {
			cancelRefererSend();
			return false;
		}
		
		return true;
	}
	
	private void refererSuccess()
	{
		if (!isRefererSendActive()){
			cancelRefererSend();
			return;
		} 
		
		// An empty messageKey ends the send silently; otherwise a modal is shown, and the send is
		// cancelled when it closes.
		if (string.IsNullOrEmpty(refererSchemeData.getResultResponse.messageKey)) {
			cancelRefererSend();
			return;
		}
		
		Dictionary<string, object> arg = new Dictionary<string, object>();
		
		arg.Add ("Message", 	UIManager.LocalizeKey(refererSchemeData.getResultResponse.messageKey));
		arg.Add ("Title",		UIManager.LocalizeTitleKey(refererSchemeData.getResultResponse.titleKey));
		
		arg.Add ("ConfirmText", 	UIManager.LocalizeKey("BATTLEMENU_BUTTON1"));
		UIManager.ShowModal("ModalMessage", arg, delegate(Dictionary<string, object> result){
				cancelRefererSend();
			});
	}
	
	private void refererFail()
	{
		cancelRefererSend();
	}
	
	/// <summary>
	/// Returns true on the first of four name fragments that matches an open window via
	/// GetWindowLike.
	/// </summary>
	private bool _isPurchasePopupActive()
	{
		List<string> listWindowLike = new List<string>{"Shop","Buy","Alche", "Merchant"};
		foreach ( string listString in listWindowLike )
		{
			var window = UIManager.GetWindowLike(listString);
			if( window != null ) {
				UIBase window2 = UIManager.GetWindowLike ("PopupOptionsWebPolicy");
				if (window2 != null) {
					window2.HideImmediately();
				}
				return true;
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Because of the Conditional attribute, calls and their argument concatenation are compiled
	/// out unless DEBUG_URLSCHEME is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_URLSCHEME")]
	private void _DebugLogURLSCHEME(object message)
	{
		Debug.Log(message);
	}
	
	[System.Diagnostics.Conditional("DEBUG_URLSCHEME")]
	public void _DebugForceControllByUrlScheme()
	{
	}
	
	//---------------------
	
	private void controllByPushParam()
	{
		// The push payload is cleared in finally on every path once a push action is seen.
		if (!NpPushController.IsPushAction())
		{
			return;
		}
		
		try {
			
			// Skipped while URL handling is in progress.
			if( ! m_isEnableCallUrlSchemeFunc ){
				
				// Eligibility is checked before decoding, because getPushParamData overwrites the
				// active slot and transit type on success.
				if (isEnablePushCallJoin() && getPushParamData()) {
					if (!forceTransitSchemeData.isHostEqualSelf()) {
						// If waiting is allowed, a coroutine polls until the popup can be shown.
						// Otherwise the data is parked in reserve; if the reserve is already
						// occupied, it is discarded.
						if (isEnableWaitForShowPopupMultiCalled()) {
							StartCoroutine(waitForShowPopupMultiCalled());
							
						} else if (!passForceTransitDataToReserve()) {
							cancelForceTransit(true);
						}
					} else {
						cancelForceTransit(true);
						UnityEngine.Debug.LogError("controllByPushParam: host is self");
					}
				}					
			} else {
				
			}
			
		} catch (System.Exception ex){
			UnityEngine.Debug.LogError("controllByPushParam:"+ex);
		} finally {
			NpPushController.PushParamClear();
		}
	}
	
	private bool isEnablePushCallJoin()
	{
		if (isForceTransitActive()) {
			return false;
		}
		
		if (TutorialManager.IsInstanced && masterDataManager.isInstance && TutorialManager.Instance.IsTutorial) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Uses a wider screen list than checkEnableForceTransit and never shows popups, since here it
	/// only decides whether to wait.
	/// </summary>
	private bool isEnableWaitForShowPopupMultiCalled()
	{
		if (UIManager.Internal) {
			
			//-----------
			List<string> listForceActiveScreen = new List<string>(){
					"ScreenBattle",
					"ScreenGachaMachine",
					"ScreenGachaTop",
					"ScreenPassthrough",
					"ScreenRebirthAnimation",
					"ScreenDivinePalaceAnimation",
					"ScreenArtifactGachaAnimation"
				};
			
			if (UIManager.CurrentScreen() != null)
			{
				string currentScreenName = UIManager.CurrentScreen().Name;
				if (listForceActiveScreen.Contains(currentScreenName)) {
					return false;
				}
			}
			
			string nextScreenName = UIManager.NextScreen();
			if ( ! string.IsNullOrEmpty(nextScreenName) && listForceActiveScreen.Contains(nextScreenName))
			{
				return false;
			}
			
			if (_isPurchasePopupActive()) {
				return false;
			}
		}
		
		if (MultiplayerSystem.RealInstance != null 
			&& MultiplayerSystem.RealInstance.socketSystem != null
			&& MultiplayerSystem.RealInstance.socketSystem.isSocketActive()){
			
			return false;
		}
		
		if (PvPSystem.isSocketActive()) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Same as closePopupForJoin, plus the web window and any active web view.
	/// </summary>
	public void closePopupForShowCalled()
	{
		List<string> listModal = new List<string>{"PopupMultiCodeInput", "PopupMultiplayerJoin", "PopupNewsInfo", "PopupOptionsWebPolicy","ModalWebWindow"};
		foreach ( string listString in listModal )
		{
			var window = UIManager.GetWindowLike(listString);
			if( window != null )
			{
				if( listModal[0] == listString )
				{
					PopupMultiCodeInput popupCode = (PopupMultiCodeInput)window;
					popupCode.ignoreReloadAtReturnCallback();
				}					
				window.HideImmediately();
			}
		}

		var windowWeb = UIManager.GetActiveWebViewWindow();
		if( windowWeb != null )
		{
			windowWeb.HideImmediately();				
		}

		if( UIManager.Internal )
		{
			var goInfoBoard = UIManager.Internal.GetOverlay("TutorialOverlay");
			if (goInfoBoard != null)
			{
				var infoBoardMgr = goInfoBoard.GetComponent<TutorialOverlayManager>();
				if (infoBoardMgr != null && infoBoardMgr.IsActiveIslandInfoBoard())
					infoBoardMgr.HideBoard(true);
			}
		}
	}
	
	private IEnumerator waitForShowPopupMultiCalled()
	{
		// Polls every second for as long as the data stays active, with no attempt limit. It exits
		// after showing the popup or cancelling when the guild feature is disabled.
		while (isForceTransitActive()) {
			
			if (isEnableWaitForShowPopupMultiCalled() && checkEnableChangeScreenForForceTransit(true)) {
				
				if (!masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.PUSH_MULTI_CALL)) {
					cancelForceTransit(true);
					break;
				}
				
				if (UIManager.Internal != null && ! UIManager.IsInTransition()) {
					
					closePopupForShowCalled();
					
					showPopupMultiCalled();
					break;
				}
			}
			
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	/// <summary>
	/// Reads forceTransitSchemeData, so the active slot must be filled.
	/// </summary>
	public void showPopupMultiCalled()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>();
		arg.Add("HostUserCode", forceTransitSchemeData.HostUserCode);
			
		UIManager.ShowModal("PopupGuildMemberCalled", arg, delegate(Dictionary<string, object> result){
				bool isHold = false;
				
				GuildManager.PUSH_TYPE pushType = GuildManager.PUSH_TYPE.NORMAL;
				
				// Only a "success" response holds the transit; any other response or a missing key
				// cancels it.
				if (result.ContainsKey("Response")) {
					
					string response = (string)result["Response"];
					if (response.Equals("success")) {
						isHold = true;
					}
				}
				
				if (result.ContainsKey("PushType")) {
					
					// Unboxes the value as int before the enum cast, so it must be stored as a
					// boxed int.
					pushType = (GuildManager.PUSH_TYPE)((int)result["PushType"]);
				}
				
				if (isHold) {
					
					// Event multi goes to ScreenGuildRaid and cancels. If that change is refused,
					// it falls through to endHold and the re-enable step like the normal path.
					if (pushType == GuildManager.PUSH_TYPE.EVENT) {
						
						//イベントマルチの場合はHOME>ギルドレイドへ移動
						if (checkEnableChangeScreenForForceTransit(true))
						{
							doBeforeChangeScreenForForceTransit();
							UIManager.ChangeScreen("ScreenGuildRaid");
							
							cancelForceTransit(true);
							return;
						}
						
					} else {
					
						if (checkEnableChangeScreenForForceTransit(false))
						{
							doBeforeChangeScreenForForceTransit();
							UIManager.ChangeScreen("ScreenWorldMap");
						} else {
						
						}
					}
					
					forceTransitSchemeData.endHold();
					
					// A false result from the map screen cancels the transit.
					if (!reEnableForceTransit()) {
						cancelForceTransit(true);
					}
					
				} else {
					cancelForceTransit(true);
				}
			});
	}
	
	//---------------
	
	
	public void OnMessage()
	{
		controllByPushParam();
	}
	
	//-----------------------------------------
	
	private bool getPushParamData()
	{
		// Returns true only with both keys present, call type "8" and a successful decode. The
		// transit type is set to PUSHMULTICALL before decoding.
		bool result = false;
		
		Dictionary<string,string> param = NpPushController.GetPushParam();
		if (null!=param){
			string maybeCallType = string.Empty;
			string maybePassCode = string.Empty;
			
			foreach(KeyValuePair<string, string> entry in param) {
			    if (TELDEVO_PUSH_PARAM1_KEY.Equals(entry.Key)) {
					maybeCallType = entry.Value.ToString();
				} else if (TELDEVO_PUSH_PARAM2_KEY.Equals(entry.Key)) {
					maybePassCode = entry.Value.ToString();
				}
				
				_DebugLogPUSHPARAM(entry.Key+" = "+entry.Value.ToString());
			}
			
			if (string.IsNullOrEmpty(maybeCallType) || string.IsNullOrEmpty(maybePassCode)) {
				_DebugLogPUSHPARAM("maybeCallType or maybePassCode is empty OR NotEqualSKY_DTH_CALL(8)");
				return result;
			}
			
			if ( ! maybeCallType.Equals("8") ) {
				UnityEngine.Debug.LogError("---- illegular p1="+maybeCallType);
				return result;
			}
			
			//--------
			
			m_transitType = ForceTransitSchemeData.TransitType.PUSHMULTICALL;
			
			ForceTransitSchemeData forceTransitData;
			if (ForceTransitSchemeData.decodePassCode(maybePassCode, m_transitType, out forceTransitData)) {
				m_forceTransitSchemeData = forceTransitData;
				result = true;
			}
			
		} else {
			UnityEngine.Debug.LogError("PUSHPARAM OnMessage param is null");
		}
		
		return result;
	}
	
	//----
	private bool reEnableForceTransit()
	{
		// Delegates to the world map, or else the tower map. It returns true when neither window
		// exists.
		bool result = true;
		
		UIBase window = UIManager.GetWindow("ScreenWorldMap");
		if (window != null) {
			ScreenWorldMap woldMap = (ScreenWorldMap)window;
			result = woldMap.reEnableForceTransit();
			
			return result;
		}
		
		UIBase window2 = UIManager.GetWindow("ScreenTowerMap");
		if (window2 != null) {
			ScreenTowerMap towerMap = (ScreenTowerMap)window2;
			result = towerMap.reEnableForceTransit();
			
			return result;
		}
		
		return result;
	}
	
	/// <summary>
	/// Consumes the guild manager's last called user code: it is cleared on every path once
	/// non-empty. With no active transit, the code is decoded as a pass code and parked in reserve,
	/// replacing any reserved data.
	/// </summary>
	private bool checkCalledButDirectBooted()
	{
		string userCode = Singleton <GuildManager>.Instance.GetLastCalledUserCode();
		if (string.IsNullOrEmpty(userCode)) {
			return false;
		}
		
		if (isForceTransitActive()) {
			//予約以外のマルチ状態なら聞いていたがスルー
			Singleton <GuildManager>.Instance.SetLastCalledUserCode(string.Empty);
			return false;
		}
		
		if (m_reservedforceTransitSchemeData != null) {
			cancelReservedForceTransitData();
		}
		
		Singleton <GuildManager>.Instance.SetLastCalledUserCode(string.Empty);
		
		m_transitType = ForceTransitSchemeData.TransitType.PUSHMULTICALL;
		
		ForceTransitSchemeData forceTransitData;
		if (ForceTransitSchemeData.decodePassCode(userCode, m_transitType, out forceTransitData)) {
			m_forceTransitSchemeData = forceTransitData;
			
			if (!passForceTransitDataToReserve()) {
				cancelForceTransit(true);
				return false;
			}
			
			return true;
		}
		
		return false;
	}
	
	//---------------
	
	public void checkReservedForceTransitForRestore()
	{
		// Public restore entry. It first converts a remembered called code into reserve. Then, if
		// the active slot is empty, it restores the reserve and requests caller data for its host;
		// otherwise it drops the reserve.
		if (m_isWaitAPI) {
			return;
		}
		
		if (masterDataManager.Instance == null || !masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.PUSH_MULTI_CALL)) {
			return;
		}
	
		checkCalledButDirectBooted();
		
		if (m_reservedforceTransitSchemeData == null) {
			return;
		}
		
		if (!isForceTransitActive() && restoreReservedForceTransitData()) {
			
			m_isWaitAPI = true;
			Singleton <GuildManager>.Instance.requestUserCode = m_forceTransitSchemeData.HostUserCode;
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_GET_MULTI_CALLER, this, "cbRequestCallerOK", "cbRequestCallerFail");
			
		} else {
			cancelReservedForceTransitData();
			return;
		}
	}
	
	private void cbRequestCallerOK()
	{
		BrotherCallerData data = Singleton <GuildManager>.Instance.GetBrotherCallerData();
		
		// The waiting popup starts only when caller room data exists; otherwise the restored
		// transit is cancelled.
		if (data != null && ! data.IsRoomDataEmpty) {
			StartCoroutine(waitForShowPopupMultiCalled());
		} else {
			cancelForceTransit(true);
		}
		
		m_isWaitAPI = false;
	}
	
	private void cbRequestCallerFail()
	{
		cancelForceTransit(true);
		m_isWaitAPI = false;
	}
	
	//-----------
	private	bool restoreReservedForceTransitData()
	{
		// Requires a filled reserve and an empty active slot. It restores the transit type from
		// the data itself, since m_transitType may have changed meanwhile.
		if (m_reservedforceTransitSchemeData == null) {
			return false;
		}
		
		if (m_forceTransitSchemeData != null) {
			return false;
		}
		
		m_forceTransitSchemeData = m_reservedforceTransitSchemeData;
		m_transitType = m_forceTransitSchemeData.GetTransitType;
		
		m_reservedforceTransitSchemeData = null;
		
		return true;
	}
	
	private bool passForceTransitDataToReserve()
	{
		// Refuses if the reserve is occupied or nothing is active, so reserved data is never
		// overwritten here.
		if (m_reservedforceTransitSchemeData != null) {
			return false;
		}
		
		if (m_forceTransitSchemeData == null) {
			return false;
		}
		
		m_reservedforceTransitSchemeData = m_forceTransitSchemeData;
		m_forceTransitSchemeData = null;
		
		return true;
	}
	
	private void cancelReservedForceTransitData()
	{
		if (m_reservedforceTransitSchemeData != null) {
			m_reservedforceTransitSchemeData = null;
		}
	}
	
	
	/// <summary>
	/// Compiled out unless DEBUG_PUSH_PARAM is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_PUSH_PARAM")]
	private void _DebugLogPUSHPARAM(object message)
	{
		Debug.Log(message);
	}
	
	[System.Diagnostics.Conditional("DEBUG_PUSH_PARAM")]
	public void _DebugForceControllByPushParam()
	{
	}
}
