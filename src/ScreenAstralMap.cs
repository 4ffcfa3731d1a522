/*
 * Runs the astral map screen. Initialize takes the astral type from the screen data, or else
 * derives it from the selected area, builds the shared astral map if it does not exist yet, and
 * sets up the header, chat and the information request. CreateOpeningList supplies the opening
 * steps. OpeningSetup seeds m_oldTimezone with NONE and calls ChangeTimezoneAnim, which applies
 * the current day or night state, the music and the countdown. Update then refreshes the countdown
 * once per second while m_needUpdate is set. When the countdown reaches zero on a free map with no
 * modal open, the flag is cleared and ASTRAL_TOP is requested; success re-runs ChangeTimezoneAnim
 * and failure sends the request again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ScreenAstralMap : ScreenWorldMap
{

	//---------------------------------
	// Const

	private const float TimeUpdateInterval = 1.0f;

	//---------------------------------
	// Serialized

	[SerializeField] private UILabel				AreaNameLabel;
	/// <summary>
	/// Shows the seconds left in the current time zone, clamped at zero and redrawn by
	/// SetTimeZoneRemainingSec.
	/// </summary>
	[SerializeField] private UILabel				TimeZoneRemainLabel;
	/// <summary>
	/// Only the object that matches worldQuestData.TimeZone is active; for any value other than DAY
	/// or NIGHT, both are inactive.
	/// </summary>
	[SerializeField] private GameObject				TimeZoneDayObj;
	[SerializeField] private GameObject				TimeZoneNightObj;
	/// <summary>
	/// Plays the black fades that hide the time zone swap; if it is unassigned, _ChangeTimezoneAnim
	/// exits before applying anything, even the first time zone.
	/// </summary>
	[SerializeField] private Animation				BlackOutAnim;
	[SerializeField] private UITexture              BonusTribeTexture;
    [SerializeField] private UILabel                BonusTribeLabel;
    [SerializeField] private UILabel BonusTribeSubLabel;



	//---------------------------------
	// Local

	private AstralMapDataManager.ASTRAL_TYPE	m_astralType = AstralMapDataManager.ASTRAL_TYPE.NONE;
	/// <summary>
	/// Time zone last applied to the map; NONE means none has been applied yet, which makes
	/// _ChangeTimezoneAnim apply it at once with no fade.
	/// </summary>
	private	WorldQuestData.WORLD_TIMEZONE		m_oldTimezone;
	/// <summary>
	/// True while the countdown ticks; cleared while an ASTRAL_TOP request is pending so only one
	/// is sent, and set again by ChangeTimezoneAnim.
	/// </summary>
	private bool								m_needUpdate;
	/// <summary>
	/// Seconds collected since the last redraw; it is reset to zero rather than reduced, so time
	/// beyond the interval is dropped.
	/// </summary>
	private float								m_timeUpdateDelta = 0.0f;

	//---------------------------------
	// Getter.Setter
	protected override GameObject m_worldMap
	{
		// Reads the shared map object from the data manager, so it stays null until MakeAstralMap
		// has built it.
		get{ return AstralMapDataManager.Instance.AstralMap; }
	}

	//---------------------------------
	// 初期化
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		BaseInitialize(data, cb);

		isEnableForceTransit = false;
		doneForceTransit = false;

		m_ctrlSubBunner = 0;
		m_delta = 1.0f;
		m_skipPop = false;
		masterDataManager.Instance.worldQuestData.SetCurrentWorld(3);
		
		// An explicit AstralType in the screen data wins; otherwise the type is derived from the
		// area last selected in QuestManager.
		m_astralType = GetData<AstralMapDataManager.ASTRAL_TYPE>("AstralType", AstralMapDataManager.ASTRAL_TYPE.NONE);
		if (m_astralType == AstralMapDataManager.ASTRAL_TYPE.NONE) {
			WorldQuestData.WORLD_AREA areaId = QuestManager.Instance.AstralSelectArea;
			m_astralType = AstralMapDataManager.GetAstralTypeByAreaId(areaId);
		}
		
		// A type that is still NONE only logs an error, and initialization goes on with NONE.
		if(m_astralType == AstralMapDataManager.ASTRAL_TYPE.NONE) {
			Debug.LogError("AstralTypeの指定がありません");
		}
		
		// The map is built once, and later visits reuse the existing object.
		if(m_worldMap == null) {
			AstralMapDataManager.Instance.MakeAstralMap();
		}

		UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW, UIUtil.eFrameRateType.SUPER_LOW);

		gameObject.AddComponent<PopupQueueManager>();

		m_missionAnimation = this.OpenMissionListButton.GetComponent<Animation>();

		indicator = UIManager.ShowCommonWindow("WindowIndicator", null, null) as WindowIndicator;

		ToogleHeaderFooterMember(true);

		Singleton<ChatManager>.Instance.Init();
			if (indicator != null && indicator.footer != null) {
				indicator.footer.SetChatUI();
			}

		if (! masterDataManager.Instance.isEnableGuild (masterDataManager.CTRL_GUILD.MAIN_UI)) {
			if (m_Brother != null) {
				m_Brother.SetActive (false);
			}
		}
		
		BrotherBadgeNum = -1;
		SetEvoNaviButton();

		Singleton<FirstExecManager>.Instance.checkReservedForceTransitForRestore();

		// The information list is requested only when map data exists, no tutorial is running and
		// the screen was not entered to jump to a map object, and then only if DataAgent's timer
		// allows it.
		if(masterDataManager.Instance != null && 
			masterDataManager.Instance.worldQuestData != null && 
			masterDataManager.Instance.worldQuestData.mapDataInfo != null && 
			masterDataManager.Instance.worldQuestData.mapDataInfo.Count > 0 && 
			!TutorialManager.Instance.IsTutorial && !isJumpMapObjectFromOtherScreen())
		{
			if (DataAgent.Instance.IsValidWorldInitRequest())
			{
				// Buttons are disabled and the popup queue is marked unfinished before the
				// request; the response goes to GetInformatinSuccess or GetInformatinFail.
				ToogleButtonsDisable(true);
				UIUtil.IsReportNetSpdNextAccess = true;
				m_isSetupPopupQueueFinish = false;
				APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this, "GetInformatinSuccess", "GetInformatinFail");
				DataAgent.Instance.SetWorldInitRequestTimer();
			}
			else
			{
				// With no request to send, the API is marked as already answered so nothing waits
				// for it, and forced transitions are allowed.
				this.IsApiFinish = true;
				this.IsApiReturn = true;
				ToogleEventButton(false);
				ToggleMissionCount();
				isEnableForceTransit = true;
				m_isSetupPopupQueueFinish = true;
			}
		}
		else
		{
			// Same as the branch above, but forced transitions stay disabled and the popup queue
			// flag keeps its value.
			this.IsApiFinish = true;
			this.IsApiReturn = true;
			ToogleEventButton(false);
			ToggleMissionCount();
		}

		m_state = UIBase.UIState.LOADING;
		ToogleInfoCount();

		if(TutorialManager.Instance.IsTutorial) {
			ToogleButtonsDisable(true);
			HideAllEventBanner();
		}
	}

	//---------------------------------
	// Update
	private void Update() {
		base.Update();

		// For example, at 60 fps the delta passes 1.0 after about 60 frames; the label is then
		// redrawn and the count restarts from zero.
		if(m_needUpdate) {
			m_timeUpdateDelta += Time.deltaTime;
			if(m_timeUpdateDelta >= TimeUpdateInterval) {
				m_timeUpdateDelta = 0.0f;
				SetTimeZoneRemainingSec();
			}
		}
	}

	//---------------------------------
	// OpeningStep

	protected class OpeningSetup : IOpening
	{
		private ScreenAstralMap Screen;
		
		//---------------------------------------
		public OpeningSetup( ScreenAstralMap screen ){ Screen = screen; }
		public void Initialize()
		{
			// Missing area info leaves the labels as they are, but map activation and time zone
			// setup below still run.
			AstralAreaInfo areaInfo = masterDataManager.Instance.worldQuestData.GetAstralAreaInfo(Screen.m_astralType);
			if(areaInfo != null) {
				UIUtil.SetText(Screen.AreaNameLabel, areaInfo.WorldAreaName);
				MonsterManager.SetTribeTexture (areaInfo.BonusTribe, Screen.BonusTribeTexture);
				UIUtil.SetText (Screen.BonusTribeLabel, UIUtil.Format (UIManager.LocalizeKey ("ASTRAL_REVISION_01"), areaInfo.BonusTribeValue));
                UIUtil.SetText(Screen.BonusTribeSubLabel, UIUtil.Format(UIManager.LocalizeKey("ASTRAL_REVISION_02"), MonsterManager.GetTribeName(areaInfo.BonusTribe), areaInfo.BonusHandicapTribeValue));

			}

			// Reactivating a hidden map also clears the shared effect-playing flag on
			// MapObjectEventLevel.
			if(! Screen.m_worldMap.activeSelf) {
				MapObjectEventLevel.IsEffectPlaying = false;
                UIUtil.SetActive(Screen.m_worldMap, true);
			}

			Screen.SetWorldBackgroundAnimations();

			// Resetting to NONE makes ChangeTimezoneAnim start the coroutine, which applies the
			// current time zone at once without fades.
			Screen.m_oldTimezone = WorldQuestData.WORLD_TIMEZONE.NONE;
			Screen.m_needUpdate = true;
			Screen.ChangeTimezoneAnim();
		}
		public void Update(){}
		public bool IsFinish => true;
	}

	protected class OpeningChat : IOpening
	{
		private ScreenAstralMap Screen;
		
		//---------------------------------------
		public OpeningChat( ScreenAstralMap screen ){ Screen = screen; }
		public void Initialize()
		{
			Singleton<ChatManager>.Instance.ShowOverlayChat (null, null);
			Screen.indicator.footer.UpdateFrame();

			Screen.m_map.SetScreenChangeComplete ();	// 初回起動時は changed が完了時に Close してるので、screen change が complete してなければ ask できない
		}
		public void Update(){}
		public bool IsFinish => true;
	}

	protected class OpeningSubTuto : IOpening
	{
		private ScreenAstralMap Screen;
		
		//---------------------------------------
		public OpeningSubTuto( ScreenAstralMap screen ){ Screen = screen; }
		public void Initialize()
		{
			// The key is per astral type, so each type shows its info once; the flag is stored
			// only in the callback that runs after the window closes.
			string key = UIUtil.Format("ASTRAL_MAP_TUTO_{0}", Screen.m_astralType);
			if(TeldevoPrefs.GetInt(key) == 0) {
				Screen.OpenInfo(() => {
					TeldevoPrefs.SetInt(key, 1);
					TeldevoPrefs.Save();
				});
			}
			
			// JumpToLevel scrolls to a level, and the presence of ForceTouchJump, whatever its
			// value, makes that jump direct.
			if(Screen.m_data != null && Screen.m_data.ContainsKey("JumpToLevel")) {
				int level = (int)Screen.m_data["JumpToLevel"];
				bool jumpDirect = false;
				
				if(Screen.m_data.ContainsKey("ForceTouchJump")) {
					jumpDirect = true;
				}
				
				Screen.m_map.JumpToLevel(level, false, false, jumpDirect, false, -1);
			}
			if (Screen.m_data != null && Screen.m_data.ContainsKey("JumpToObject")) 
			{
				// JumpToObject moves the camera to that object at the default zoom, with an empty
				// completion callback.
				MapObject mapObject = (MapObject)Screen.m_data["JumpToObject"];
				Screen.m_map.MoveCameraToObject(mapObject, Screen.m_map.DefaultZoomToPercent(), () => 
				{
				});
			}
		}
		public void Update()
		{
		}
		public bool IsFinish => true;
	}

	/// <summary>
	/// The flag is cleared before the request and is set again only by ChangeTimezoneAnim, so
	/// repeated zero ticks send one request.
	/// </summary>
	private void UpdateTimeZone() 
	{
		if (!m_needUpdate) 
		{
			return;
		}
		m_needUpdate = false;

		RequestTimezoneAPI ();
	}

	private void RequestTimezoneAPI()
	{
		// The failure callback is this same method, so a failed request is sent again.
		APIAgent.Instance.Access( APIAccessId.ID.ASTRAL_TOP, this, "ChangeTimezoneAnim", "RequestTimezoneAPI"); 
	}

	/// <summary>
	/// Restarts the countdown, then either runs the swap coroutine when the server time zone
	/// differs from the one applied, or only redraws the label.
	/// </summary>
	public void ChangeTimezoneAnim()
	{
		m_needUpdate = true;
		
		if(m_oldTimezone != masterDataManager.Instance.worldQuestData.TimeZone) {
			StartCoroutine(_ChangeTimezoneAnim());
		}
		else {
			SetTimeZoneRemainingSec();
		}
	}

	/// <summary>
	/// Applies the current time zone at once when none was applied yet; otherwise it waits for a
	/// free map, turns map object control on, fades to black, swaps and fades back in, then turns
	/// control off.
	/// </summary>
	IEnumerator _ChangeTimezoneAnim()
	{
		AstralMap astralMap = m_worldMap.GetComponent<AstralMap>();
		
		if(BlackOutAnim == null || astralMap == null) {
			yield break;
		}

		if(m_oldTimezone == WorldQuestData.WORLD_TIMEZONE.NONE) {
			m_oldTimezone = masterDataManager.Instance.worldQuestData.TimeZone;
			astralMap.SetTimeZone(masterDataManager.Instance.worldQuestData.TimeZone);
			ChangeBGM();
			SetTimeZoneRemainingSec();
			yield break;
		}
		
		// Any map movement or interaction must finish before the fade starts.
		while(m_map.CurrentMapState != WorldMap.MapState.FREE) {
			yield return new WaitForEndOfFrame();
		}
		
		m_map.SetMapObjectControl(true);
		
		BlackOutAnim.Play("AstralMap_Select_BlackFadeOut");
		while(BlackOutAnim.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		// The swap happens while the screen is black, so the new time zone and music appear during
		// the fade in.
		m_oldTimezone = masterDataManager.Instance.worldQuestData.TimeZone;
		astralMap.SetTimeZone(masterDataManager.Instance.worldQuestData.TimeZone);
		ChangeBGM();
		SetTimeZoneRemainingSec();
		
		BlackOutAnim.Play("AstralMap_Select_BlackFadeIn");
		while(BlackOutAnim.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		m_map.SetMapObjectControl(false);
	}

	private void SetTimeZoneRemainingSec() 
	{
		if(m_worldMap == null) {
			return;
		}

		// Negative values display as zero; for example, -3 shows as 0 and still reaches the
		// refresh check below.
		int sec = masterDataManager.Instance.worldQuestData.GetTimeZoneSecond() ;
		
		if(sec < 0) {
			sec = 0;
		}
		
		UIUtil.SetText(TimeZoneRemainLabel, UIUtil.ConvertRemainingSecToStringDigital(sec));
		UIUtil.SetActive(TimeZoneDayObj, masterDataManager.Instance.worldQuestData.TimeZone == WorldQuestData.WORLD_TIMEZONE.DAY);
		UIUtil.SetActive(TimeZoneNightObj, masterDataManager.Instance.worldQuestData.TimeZone == WorldQuestData.WORLD_TIMEZONE.NIGHT);

		// The new time zone is requested only when the map is free and no modal is open; otherwise
		// the check repeats on the next one-second tick.
		if(sec <= 0 && m_mapState == WorldMap.MapState.FREE && UIManager.GetModalCount() <= 0) {
			UpdateTimeZone();
		}
	}

	void ChangeBGM() 
	{
		WorldQuestData.WORLD_TIMEZONE timeZone = masterDataManager.Instance.worldQuestData.TimeZone;

		// Music is picked per astral type and time zone; types or time zones not listed leave the
		// current music playing.
		switch(m_astralType) {
		case AstralMapDataManager.ASTRAL_TYPE.BEAST:
			if ( timeZone == WorldQuestData.WORLD_TIMEZONE.DAY ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_BEAST_DAY );
			} else if ( timeZone == WorldQuestData.WORLD_TIMEZONE.NIGHT ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_BEAST_NIGHT );
			}
			break;
		case AstralMapDataManager.ASTRAL_TYPE.SPIRIT:
			if ( timeZone == WorldQuestData.WORLD_TIMEZONE.DAY ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_SPIRIT_DAY );
			} else if ( timeZone == WorldQuestData.WORLD_TIMEZONE.NIGHT ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_SPIRIT_NIGHT );
			}
			break;
		case AstralMapDataManager.ASTRAL_TYPE.DRAGON:
			if ( timeZone == WorldQuestData.WORLD_TIMEZONE.DAY ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_DRAGON_DAY );
			} else if ( timeZone == WorldQuestData.WORLD_TIMEZONE.NIGHT ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_DRAGON_NIGHT );
			}
			break;
		case AstralMapDataManager.ASTRAL_TYPE.DEVIL:
			if ( timeZone == WorldQuestData.WORLD_TIMEZONE.DAY ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_DEVIL_DAY );
			} else if ( timeZone == WorldQuestData.WORLD_TIMEZONE.NIGHT ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_DEVIL_NIGHT );
			}
			break;
		case AstralMapDataManager.ASTRAL_TYPE.GOD:
			if ( timeZone == WorldQuestData.WORLD_TIMEZONE.DAY ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_GOD_DAY );
			} else if ( timeZone == WorldQuestData.WORLD_TIMEZONE.NIGHT ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_GOD_NIGHT );
			}
			break;
			
		case AstralMapDataManager.ASTRAL_TYPE.HUMAN:
			if ( timeZone == WorldQuestData.WORLD_TIMEZONE.DAY ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_HUMAN_DAY );
			} else if ( timeZone == WorldQuestData.WORLD_TIMEZONE.NIGHT ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_HUMAN_NIGHT );
			}
			break;
		case AstralMapDataManager.ASTRAL_TYPE.MACHINE:
			if ( timeZone == WorldQuestData.WORLD_TIMEZONE.DAY ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_MACHINE_DAY );
			} else if ( timeZone == WorldQuestData.WORLD_TIMEZONE.NIGHT ) {
				GameSoundManager.Instance.playBGM ( GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_MACHINE_NIGHT );
			}
			break;
		}
		return;
	}


	private void SetWorldBackgroundAnimations() 
	{
		if(m_map != null) {
			string name = AstralMapDataManager.GetAstralAreaName(m_astralType);
			m_map.SetBackgroundAnimations(name);
		}
	}
	
	/// <summary>
	/// Static, so it can run without a screen; it tears down the data manager only when the world
	/// map is loaded.
	/// </summary>
	public static void ResetWithDestroyWorld() {
		if(AstralMapDataManager.Instance.IsWorldMapLoaded()) {
			AstralMapDataManager.Instance.DestroyDataManager();
		}
	}

	public AstralMapDataManager.ASTRAL_TYPE GetAstralType() {
		return m_astralType;
	}

	public void OnTapBackButton()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add( "DefaultSounds", false );
		// The select modal opens without default sounds or a music fade, and the astral music is
		// replayed only when the modal returns IsBack true.
		UIManager.ShowModalNoBgmFade("ModalAstralMapSelect", data, (x)=>{
			if(UIUtil.GetData<bool>(x, "IsBack", false)) {
				ChangeBGM();
			}
		} );
	}

	public void OpenInfo(Action cb = null)
	{
		// The title uses the area name, and the URL joins the API base path with the area's info
		// path; cb runs after the web window closes.
		AstralAreaInfo areaInfo = masterDataManager.Instance.worldQuestData.GetAstralAreaInfo(m_astralType);
		
		Dictionary<string, object> setParam = new Dictionary<string, object>();
		setParam.Add("title", UIUtil.Format(UIManager.LocalizeKey("ASTRAL_MAP_INFO_TITLE"), areaInfo.WorldAreaName));
		setParam.Add("url", APIAgent.Instance.GetUrlBasePath() + areaInfo.InfoUrl);
		
		UIManager.ShowModal("ModalWebWindow", setParam, (x)=>{
			if(cb != null) cb();
		} );
	}

	/// <summary>
	/// In this list, setup comes after the load wait, and the first-visit info and jump step comes
	/// last, after chat.
	/// </summary>
	protected override List<IOpening> CreateOpeningList() => new List<IOpening>(){
		new OpeningCheckAsset(    this ),
		new OpeningCheckMap(      this ),
		new OpeningCheckActive(   this ),
		new OpeningWaitLoad(      this ),
		new OpeningSetup(         this ),
		new OpeningCheckTransition(this ),
		new OpeningChat(          this ),
		new OpeningSubTuto(       this ),
	};
}
