	/*
	 * Runs the gacha top screen. Initialize picks a starting gacha theme and header from master
	 * data, tutorial state and screen parameters, opens any pending popups, and then loads the tab
	 * list widget. Selecting a tab or swapping themes rebuilds the scrollable detail list in the
	 * SetupDetail coroutine. That coroutine fades a cover texture in and out, turns the header
	 * type into a list of GachaDetailPartData rows, creates them through ScrollViewSystem, and
	 * loads the background textures, effects and BGM for the main theme. IsBtnLock is the shared
	 * gate: coroutines wait while it is set, and modals, merchant flows and API callbacks set and
	 * clear it. Artifact headers also fetch their list over the API and poll m_fetchingArtifact
	 * before building rows, and artifact plays go through price checks, a confirm modal and a play
	 * request.
	 */
	using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ScreenGachaTop : UIScreen
{

	[SerializeField] private ScrollViewSystem	m_scrollViewSystem;
	[SerializeField] private UIScrollView 		m_scrollView;
	[SerializeField] private UIPanel 			m_scrollViewPanel;
	[SerializeField] private UIPanel			m_scrollBarPanel;
	[SerializeField] private UIPanel			m_outsidePanel;
	[SerializeField] private UIPanel			m_darkPanel;
	[SerializeField] private GameObject			m_gachaTabHolder;
	[SerializeField] private GameObject			m_backButton;
	[SerializeField] private GameObject			m_gachaSwitchButton;
	[SerializeField] private UILabel			m_gachaSwitchLabel;
	[SerializeField] private GameObject			m_gachaSwitchIcon;
	/// <summary>
	/// Full-screen cover. InitUI makes it opaque, SetupDetail tweens its alpha to 1 before a
	/// rebuild and back to 0 afterwards, and UpdateFadeColor applies each tween step.
	/// </summary>
	[SerializeField] private UITexture 			fadeTexture;
	[SerializeField] private UITexture 			gachaBg;
	/// <summary>
	/// Overlay drawn over gachaBg. Its alpha is snapped to 0 or 1 by SetGachaRareBg or tweened by
	/// the FadeIn/FadeOut methods to show the rainbow-rarity state.
	/// </summary>
	[SerializeField] private UITexture			gachaBgRareRainbow;
	/// <summary>
	/// Only ShowDiscoLights shows these lights, and ScalingDiscoLight and UpdateScaleDiscoLight
	/// animate their x scale. SetupDetail hides them all in list view.
	/// </summary>
	[SerializeField] private DiscoLight[]		m_discoLights;
	[SerializeField] private Animator[]			discoLightAnimators;
	[SerializeField] private Transform			m_effectParent;
	/// <summary>
	/// Balloon whose alpha Update ties to the vertical position of the transform given to
	/// SetFreeArtifactTrans.
	/// </summary>
	[SerializeField] private UIWidget			m_freeArtifactBalloon;

	/// <summary>
	/// Used both as the tween duration and as the WaitForSeconds length in SetupDetail, so the
	/// coroutine resumes when the fade finishes.
	/// </summary>
	private const float		fadeTime			= 0.2f;
	private const float		fadeTimeRareBg		= 0.5f;
	private const float		scalingTimeDiscoLight= 0.5f;
	private const int		UNLOAD_LIMIT		= 3;
	private const float		FREE_ARTIFACT_ALPHA_RATIO = 6f;
	/// <summary>
	/// False while SetupDetail rebuilds the list, and true once the scroll view has been
	/// constrained and reset. _SetUpGachaEnd waits for it before it touches the rows.
	/// </summary>
	public bool isFixedPosition { get; private set; }
	
	private GachaData					m_gachaData;
	/// <summary>
	/// True from Initialize until the first SetupDetail run ends. While set, that run skips the
	/// fade-in, may reselect the current header, receives selectedThemeId and scrolls to it.
	/// </summary>
	private bool						isInitialize;
	/// <summary>
	/// Chosen by SetupHeaderData and forced on for PACK. Decides whether the detail rows scroll
	/// with a scrollbar or form a fixed single-theme page.
	/// </summary>
	private bool						isListView;
	/// <summary>
	/// Gate shared by the tab coroutine, the popup coroutines and OnBack. Whoever sets it must
	/// clear it, either through UnLockButton or at the end of SetupDetail.
	/// </summary>
	private bool						isBtnLock = false;
	public bool IsBtnLock { get { return isBtnLock; } set{ isBtnLock = value; } }
	/// <summary>
	/// Passes the value to the indicator header. It is ignored until InitUI has created Indicator.
	/// </summary>
	public bool IsHeaderLock { set {
		if(Indicator == null) return;
		Indicator.header.LockUpdate = value;
	} }
	private GachaHeader					m_gachaHeader;
	private List<GachaList>				m_gachaLists;
	/// <summary>
	/// -1 means no theme. The main theme drives the detail rows, background and BGM, and the sub
	/// theme, when set, enables the swap button.
	/// </summary>
	private int							m_mainGachaThemeId = -1;
	private int							m_subGachaThemeId = -1;
	/// <summary>
	/// Information id passed in the screen data. _OnOpenedWithoutList compares it with the list's
	/// forced info id so that info is not shown again.
	/// </summary>
	private int							m_fromInfoId;
	/// <summary>
	/// Set when the screen was opened from a forced gacha info. OnBack then does nothing.
	/// </summary>
	private bool						m_fromForceInfo;
	private bool						m_isForceStarterSet;

	private const float DISCO_LIGHT_BASE_SCALE = 1.0f;
	/// <summary>
	/// Background id used by SetupAssetUI when the main theme has no GachaList.
	/// </summary>
	private const int DEFAULT_BG_ID		= 6;
	/// <summary>
	/// Rarity threshold for the rainbow state. Values at or above 6 switch the background overlay,
	/// the halo effect and the disco lights.
	/// </summary>
	private const int RARITY_RARE_RAINBOW	= 6;
	
	private List<GachaDetailPartData>	m_gachaDetailPartList;
	/// <summary>
	/// Rows created so far in the current rebuild. The first row replaces the scroll view data and
	/// later rows append to it.
	/// </summary>
	private int							m_detailListCount;

	private GameObject					m_gachaEffect;
	private GameObject					m_gachaEffectRareRainbow;
	/// <summary>
	/// Clip softness saved in Initialize and restored before each rebuild, because the darts
	/// single-theme layout sets it to zero.
	/// </summary>
	private Vector2						TW_OriSoftness;
	private GachaList					m_gachaList;
	private bool						isCmGacha;
	private bool						m_isTabLock;
	/// <summary>
	/// Set to realtimeSinceStartup when the app pauses. -1 means no pause is being timed.
	/// </summary>
	private float						m_backgroundTimer = -1f;
	/// <summary>
	/// Theme chosen by PopUpSetting, or later by an info popup. SetupHeaderData uses it to pick the
	/// header, and the first SetupDetail scrolls to its row.
	/// </summary>
	private int							selectedThemeId = -1;
	
	/// <summary>
	/// Row kinds that SetupDetailPartList places in the detail list. GetDetailPartWidgetName maps
	/// each one to its widget, and NONE maps to an empty name.
	/// </summary>
	public enum GACHA_DETAIL_PART_TYPE {
		NONE,
		RECOMMEND,
		RUN,
		LIST,
		ARTIFACT,
		ARTIFACT_PICKUP,
		TICKET,
		COMMON_BANNER,
		SPACER_AUTO,
		SPACER_FIXED,
		SIMPLE,
		SIMPLE_S,
		MESSAGE,
		PACK_FREE,
		PACK,
		LEGAL,
	}


	/// <summary>
	/// Common header and footer window created in InitUI. UnLockButton and IsHeaderLock reach the
	/// header through it.
	/// </summary>
	public WindowIndicator Indicator;

	/// <summary>
	/// Back does nothing while a button lock, the tutorial, CM gacha mode or a forced info entry is
	/// active. Otherwise it plays the OK sound and returns to the current world map.
	/// </summary>
	public override void OnBack(){
		if( isBtnLock ) return;
		if( masterDataManager.Instance.tutorialData.IsTutorial ) return;
		if( isCmGacha ) return;
		if (m_fromForceInfo) return;
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_OK);
		// Clears the stored screen callback before leaving so it is not invoked on this exit.
		m_callback = null;
		// When a trailer is available, the world-map change uses the FadeTrailer transition.
		if(TrailerManager.IsTrailerAvailable)
			WorldMapStaticInterface.ChangeScreenToCurrentWorld(null,"FadeTrailer");
		else
			WorldMapStaticInterface.ChangeScreenToCurrentWorld();
	}

	/// <summary>
	/// Undoes what Initialize set up: it closes the background asset bundle and sets the UI camera
	/// back to orthographic.
	/// </summary>
	public override void OnFinal()
	{
		UIManager.controlCacheBeforeChangeScreen();
		base.OnFinal ();
		AssetManager.GachaBg.CloseAssetBundle();
		UIManager.Camera.orthographic = true;
	}

	/// <summary>
	/// If the app stayed in the background longer than backgroundRefreshTimeout seconds, the
	/// current screen is reloaded through ScreenPassthrough. A timeout of zero or less turns this
	/// off.
	/// </summary>
	private void OnApplicationPause( bool pauseStatus ) {
		if(pauseStatus) {
			if(masterDataManager.Instance.backgroundRefreshTimeout > 0)
				m_backgroundTimer = Time.realtimeSinceStartup;
		} else {
			if(masterDataManager.Instance.backgroundRefreshTimeout > 0 && m_backgroundTimer > -1) {
				// Example: with a timeout of 600 and a pause at 100 s resumed at 800 s, the gap is
				// 700 > 600, so the screen reloads unless a transition is already running.
				float bacTimer = Time.realtimeSinceStartup - m_backgroundTimer;
				m_backgroundTimer = -1;
				if(bacTimer > masterDataManager.Instance.backgroundRefreshTimeout && !UIManager.IsInTransition() ) {
					var param = new Dictionary<string, object>();
					param.Add("ChangeToScreen", UIManager.CurrentScreen().name);
					UIManager.ChangeScreen("ScreenPassthrough", param);
				}
			}
		}
	}

	#region 初期化

	/// <summary>
	/// Sets up the screen in a fixed order. PopUpSetting has to run before InitUI, which reads
	/// m_isTabLock, and before SetupHeaderData, which uses selectedThemeId. The tab list widget is
	/// loaded last and gets the chosen header.
	/// </summary>
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		isInitialize = true;
		isFixedPosition = false;
		isListView = false;
		// Keeps the scroll panel's softness so SetupDetailPartList can restore it after the darts
		// layout zeroes it.
		if(m_scrollViewSystem != null && m_scrollViewSystem.ScrollView != null)
			TW_OriSoftness = m_scrollViewSystem.ScrollView.panel.clipSoftness;

		// If the platform image asset is missing on disk, bundle info is requested. AssetSuccess
		// handles both success and failure, and a blocker overlay with a 10 second timer covers
		// the screen meanwhile.
		if( !AssetManager.IsImageExists(AssetManager.SoulPlatform.OutputPath+AssetManager.SoulPlatform.OutputName) ) {
			APIAccessParameter apiAccessParam = new APIAccessParameter();
			apiAccessParam.m_parameterDictionary = new Dictionary<string, object>();
			apiAccessParam.m_parameterDictionary["assetName"] = AssetManager.SoulPlatform.DisplayName;
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_ASSET_BUNDLE_INFO, this, "AssetSuccess", "AssetSuccess", apiAccessParam, false);
			Dictionary<string, object> overlayParam = new Dictionary<string, object>();
			overlayParam["Timer"] = 10f;
			UIManager.ShowOverlay("OverlayBlocker", overlayParam);
		}
		Singleton<ArtifactManager>.Instance.ResetDayStraddleArtifactGachaData();

		// When gacha data crossed a day boundary, the screen is put into LOADING and reloaded.
		// None of the UI setup below runs in that case.
		if (masterDataManager.Instance.IsGachaDataDayStraddle) {
			m_state = UIBase.UIState.LOADING;
			GachaManager.ReloadScreen();
			return;
		}
		// Perspective camera for this screen. OnFinal sets it back to orthographic.
		UIManager.Camera.orthographic = false;
		m_fromForceInfo = UIUtil.GetData<bool>(data, "fromForceGachaInfo", false);
		m_fromInfoId = UIUtil.GetData<int>(data, "informationId", -1);
		m_isForceStarterSet = UIUtil.GetData<bool>(data, "isForceStarterSet", false);
		masterDataManager.Instance.gachaData.SortGachaTopMonster();
		m_gachaData = masterDataManager.Instance.gachaData;
		AssetManager.GachaBg.OpenAssetBundle();
		PopUpSetting();
		InitUI();
		// Header id requested by the caller. SetupHeaderData only uses it when selectedThemeId
		// does not already identify a header.
		int selectedHeaderId = UIUtil.GetData<int>( m_data, "GachaHeaderId", -1 );
		SetupHeaderData( selectedHeaderId, selectedThemeId );
		SetupTabList();
	}
	/// <summary>
	/// Runs when the bundle-info request finishes, whether it worked or not. It refreshes monster
	/// data on active recommend rows and closes both the spinner and the blocker overlays.
	/// </summary>
	void AssetSuccess() {
		if( m_scrollViewSystem != null && m_scrollViewSystem.ObjectList != null ){
			List<ScrollViewSystem.PoolObject> objList = m_scrollViewSystem.ObjectList;
			for( int i = 0; i < objList.Count; i++ ) {
				if( objList[i].IsActive ) {
					ListPartGachaDetailRecommend listpart = objList[i].MyGameObject.GetComponent<ListPartGachaDetailRecommend>();
					if( listpart != null ) listpart.UpdateMonsterData();
				}
			}
		}
		UIManager.CloseOverlay("SpinnerBottomLeft");
		UIManager.CloseOverlay("OverlayBlocker");
	}

	/// <summary>
	/// While a free artifact transform is tracked, the balloon's alpha follows how far the balloon
	/// sits above it. If that transform is destroyed, the balloon is hidden and tracking stops.
	/// </summary>
	private void Update() {
		if (m_needFreeArtifactUpdate && m_freeArtifactBalloon != null)
		{
			if (m_freeArtifactTrans == null)
			{
				UIUtil.SetActive(m_freeArtifactBalloon, false);
				m_needFreeArtifactUpdate = false;
			}
			else
			{
				// Example: balloon y 0.10 and row y 0.05 give 0.05 × 6 = 0.3 alpha. A row above
				// the balloon gives a negative value, which is clamped to 0.
				var diff = m_freeArtifactBalloon.transform.position.y - m_freeArtifactTrans.position.y;
				diff = diff * 6.0f; // Factor "balloon uibutton" scale difference
				Debug.LogWarning("balloon" + m_freeArtifactBalloon.transform.position.y);
				Debug.LogWarning("listpart" + m_freeArtifactTrans.position.y);
				if (diff > 1)
					diff = 1;
				if (diff < 0)
					diff = 0;
				UIUtil.SetActive(m_freeArtifactBalloon, true);
				m_freeArtifactBalloon.alpha = diff;
			}
		}
	}

	/// <summary>
	/// Resolves which header to show and which of its GachaLists are main and sub. It fills
	/// m_gachaLists sorted by descending priority and sets isListView, which starts true and is
	/// cleared only for single-theme or two-theme NORMAL and darts headers.
	/// </summary>
	private void SetupHeaderData( int _selectedHeaderId = -1, int _selectedThemeId = -1 ) {
		int headerId = -1;
		m_gachaHeader = null;
		m_mainGachaThemeId = -1;
		m_subGachaThemeId = -1;
		isListView = true;
		// Reuses the same list instance across calls so repeated tab switches don't allocate.
		if( m_gachaLists == null ) m_gachaLists = new List<GachaList>();
		else m_gachaLists.Clear();
		// A valid selected theme takes priority: if its header exists, that header is used and
		// _selectedHeaderId is ignored.
		if( _selectedThemeId > 0 && masterDataManager.Instance.gachaData.gachaLists.ContainsKey( _selectedThemeId ) ) {
			GachaList gachaList = masterDataManager.Instance.gachaData.gachaLists[_selectedThemeId];
			if( gachaList != null ) {
				if( masterDataManager.Instance.gachaData.gachaHeader.ContainsKey( gachaList.GachaHeaderId ) ) {
					headerId = gachaList.GachaHeaderId;
				}
			}
		}
		// The header id is used only when no header came from the theme and the id exists in the
		// header table.
		if( _selectedHeaderId >= 0 ) {
			if( headerId < 0 ) {
				if( masterDataManager.Instance.gachaData.gachaHeader.ContainsKey( _selectedHeaderId ) ) {
					headerId = _selectedHeaderId;
				}
			}
		}

		if( headerId >= 0 ) {
			m_gachaHeader = masterDataManager.Instance.gachaData.gachaHeader[headerId];
			// The header's ThemeId is the first choice for the main theme. If it is negative, the
			// loop below takes the first matching list in dictionary order, before the sort.
			m_mainGachaThemeId = m_gachaHeader.ThemeId;
			
			switch( m_gachaHeader.HeaderType ) {
			case GachaHeader.HEADER_TYPE.NORMAL:
			case GachaHeader.HEADER_TYPE.TICKET:
			case GachaHeader.HEADER_TYPE.LIST_LARGE:
			case GachaHeader.HEADER_TYPE.LIST_MIX:
			case GachaHeader.HEADER_TYPE.TW_Darts:
				// Collects every GachaList whose header id matches. ARTIFACT and PACK headers add
				// none and get their rows from other sources.
				foreach( KeyValuePair<int, GachaList> pair in masterDataManager.Instance.gachaData.gachaLists ) {
					if( pair.Value.GachaHeaderId == headerId ) {
						m_gachaLists.Add( pair.Value );
						if( m_mainGachaThemeId < 0 ) {
							m_mainGachaThemeId = pair.Value.GachaThemeId;
						}
					}
				}
				break;
			case GachaHeader.HEADER_TYPE.ARTIFACT:
			case GachaHeader.HEADER_TYPE.PACK:
				break;
			}
			
			// Higher priority comes first. The row order in list view follows this.
			if (m_gachaLists.Count > 0)
				m_gachaLists.Sort((x, y) => y.priority.CompareTo(x.priority));
			
			// Only NORMAL and darts headers can leave list view. One list gives a single page, and
			// two lists give a main/sub pair with the swap button. Zero or three or more lists
			// stay in list view.
			switch( m_gachaHeader.HeaderType ) {
			case GachaHeader.HEADER_TYPE.NORMAL:
			case GachaHeader.HEADER_TYPE.TW_Darts:
				if( m_gachaLists.Count == 1 ) {
					isListView = false;
				}else if( m_gachaLists.Count == 2 ) {
					// The list that is not the main theme becomes the sub theme. If the caller
					// selected that list, the two swap. For example, with main A, other B and
					// selected B, B becomes main and A becomes sub.
					foreach( GachaList list in m_gachaLists ) {
						if( list.GachaThemeId != m_mainGachaThemeId ) {
							if( _selectedThemeId == list.GachaThemeId ) {
								m_subGachaThemeId = m_mainGachaThemeId;
								m_mainGachaThemeId = list.GachaThemeId;
							}else {
								m_subGachaThemeId = list.GachaThemeId;
							}
							isListView = false;
							break;
						}
					}
				}
				break;
				
			case GachaHeader.HEADER_TYPE.LIST_LARGE:
			case GachaHeader.HEADER_TYPE.LIST_MIX:
				break;
			}
		}
	}

	/// <summary>
	/// Creates the indicator window, hides the balloon and the scrollbar, shows the back button
	/// only when tabs are not locked, makes the fade cover opaque, and sets panel depths relative
	/// to the parent.
	/// </summary>
	void InitUI()
	{
		Indicator = UIManager.ShowCommonWindow("WindowIndicator") as WindowIndicator;
		Indicator.footer.SwitchFooterTab (false);
		// For locked tabs, the header is put into its tutorial halt state.
		if (m_isTabLock)
		{
			Indicator.header.TutorialHalt (true, false);
		}
		UIUtil.SetActive (m_freeArtifactBalloon, false);
		UIUtil.SetActive(m_backButton, !m_isTabLock);
		// Starts fully covered so the first SetupDetail can skip its fade-in and only fade out.
		fadeTexture.color = new Color( 1f, 1f, 1f, 1f );
		UIUtil.SetActive( m_scrollBarPanel, false);

		//depthはScreen側で管理したほうがよさそう
		SetPanelDepthByParent(m_scrollViewPanel, 1);
		// Depths 1, 2, 3 and 9 stack the scroll view, scrollbar, outside panel and dark panel in
		// that order.
		SetPanelDepthByParent(m_scrollBarPanel, 2);
		SetPanelDepthByParent(m_outsidePanel, 3);
		SetPanelDepthByParent(m_darkPanel, 9);
	}

	/// <summary>
	/// Loads the tab list widget under the tab holder and passes it this screen, the lock flags
	/// and, when a header was resolved, the header id to preselect.
	/// </summary>
	void SetupTabList() {
		// add gachaTabList
		Dictionary<string, object> overlayParam = new Dictionary<string, object>();
		overlayParam.Add("ScreenGachaTop", this);
		if( m_gachaHeader != null ) {
			overlayParam.Add("SelectGachaHeaderId", m_gachaHeader.GachaHeaderId);
			overlayParam.Add("IsTabLock", m_isTabLock);
		}
		overlayParam.Add("IsForceStarterSet", m_isForceStarterSet);
		
		UIManager.LoadCommonWidget( "WidgetGachaTabList", overlayParam, m_gachaTabHolder.transform, true );
		
	}
	
	
	
	/// <summary>
	/// Rebuilds the detail area for the current header and main theme. It covers the screen, clears
	/// the scroll view, waits for any artifact fetch, builds and creates the rows, waits for
	/// animations, fixes the scroll position, loads assets, sets the swap button, uncovers the
	/// screen and releases IsBtnLock.
	/// </summary>
	IEnumerator SetupDetail() {
		if( m_gachaHeader == null ) yield break;
		isFixedPosition = false;
		
		// Later rebuilds fade the cover in first. The wait matches the tween time, and the two
		// extra frames let the cover render before the list is cleared.
		if( !isInitialize ) {
			iTween.ValueTo( gameObject, iTween.Hash( "from", 0, "to", 1, "time", fadeTime, "onupdate", "UpdateFadeColor" ) );
			yield return new WaitForSeconds( fadeTime );
			yield return null;
			yield return null;
		}
		
		
		// Clearing, disabling reposition and Init must happen before CreateDetailPart, and the
		// count reset makes the first new row replace the data.
		m_scrollViewSystem.Clear();
		m_scrollViewSystem.DisableReposition();
		m_scrollViewSystem.Init();
		m_detailListCount = 0;
		
		switch( m_gachaHeader.HeaderType ) {
		// The cached artifact list is dropped and read again for this header's gacha version. If
		// nothing is available, a fetch starts and the loop waits each frame until
		// ArtifactListFetch clears the flag.
		case GachaHeader.HEADER_TYPE.ARTIFACT:
			ClearArtifactList();
			m_artifactGachaVer = m_gachaHeader.GachaVersion;
			if (!HasArtifactData())
				FetchArtifactList();
			while (IsFetchingArtifactData()) {
				yield return new WaitForEndOfFrame ();
			}
			break;
			
		// Pack pages always scroll and never offer a theme swap.
		case GachaHeader.HEADER_TYPE.PACK:
			isListView = true;
			m_subGachaThemeId = -1;
			break;
		}

		yield return new WaitForEndOfFrame();

		// Builds the row descriptions and creates one scroll row per entry. The darts single-theme
		// layout adds its widgets directly and leaves this list empty.
		SetupDetailPartList();

		for( int i = 0; i < m_gachaDetailPartList.Count; i++ ) {
			CreateDetailPart( m_gachaDetailPartList[i] );
		}
		yield return new WaitForEndOfFrame();
		
		// Waits for the screen animation to finish so the table bounds are final before
		// constraining.
		while( m_animation != null && m_animation.isPlaying ) {
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();
		// The scroll view is enabled while it is constrained and reset, then left enabled only in
		// list view, so single-theme pages cannot be dragged.
		m_scrollView.enabled = true;
		m_scrollViewPanel.ConstrainTargetToBounds( m_scrollViewSystem.Table.transform, true );
		m_scrollView.ResetPosition();
		isFixedPosition = true;
		m_scrollView.enabled = isListView;
		UIUtil.SetActive( m_scrollBarPanel, isListView);

		// Background, effects and BGM follow m_mainGachaThemeId, so a swap reloads them.
		SetupAssetUI();
		
		// The swap button appears only when a sub theme exists and its price type is Crystal or
		// Mana. Its label and sprites show the currency you would switch to.
		if( m_subGachaThemeId >= 0 ) {
			GachaList subGachaList = null;
			if( masterDataManager.Instance.gachaData.gachaLists.ContainsKey( m_subGachaThemeId ) ) {
				subGachaList = masterDataManager.Instance.gachaData.gachaLists[m_subGachaThemeId];
			}
			if( subGachaList != null ) {
				switch( ( GachaData.GachaPrice )subGachaList.PriceType ) {
				case GachaData.GachaPrice.Crystal:
					UIUtil.SetActive( m_gachaSwitchButton, true );
					UIUtil.SetText( m_gachaSwitchLabel, UIManager.LocalizeKey("GACHA_SWAP_CRYSTAL" ) );
					UIUtil.SetSprite( m_gachaSwitchButton, "btn_round_blue" );
					UIUtil.SetSprite( m_gachaSwitchIcon, "Header_clystal" );
					break;
				case GachaData.GachaPrice.Mana:
					UIUtil.SetActive( m_gachaSwitchButton, true) ;
					UIUtil.SetText( m_gachaSwitchLabel , UIManager.LocalizeKey("GACHA_SWAP_MANA"  ) );
					UIUtil.SetSprite( m_gachaSwitchButton , "Button_bg_summon");
					UIUtil.SetSprite( m_gachaSwitchIcon , "Header_aube");
					break;
				default:
					UIUtil.SetActive( m_gachaSwitchButton, false );
					break;
				}
			}else {
				UIUtil.SetActive( m_gachaSwitchButton, false );
			}
		}else {
			UIUtil.SetActive( m_gachaSwitchButton, false );
		}
		// List view shows no single theme, so the rainbow states are reset and the disco lights
		// are hidden.
		if( isListView ) {
			ShowHaloEffect( 0 );
			UpdateFadeGachaRareBg( 0 );
			for( int i = 0; i < m_discoLights.Length; i++ ) {
				UIUtil.SetActive( m_discoLights[i], false );
			}
		}

		
		// Uncovers the screen and waits for the tween before unlocking buttons.
		iTween.ValueTo( gameObject, iTween.Hash( "from", 1, "to", 0, "time", fadeTime, "onupdate", "UpdateFadeColor" ) );
		yield return new WaitForSeconds( fadeTime );

		// Releases the lock that _SelectGachaTab or SwapGachaTheme took before starting this
		// coroutine.
		IsBtnLock = false;
		
		OnOpenedWithoutList();
		
		// Only the first build after Initialize scrolls to the preselected theme, and only in list
		// view.
		if(isInitialize && isListView && selectedThemeId > 0)
			MoveToDirected(selectedThemeId);
		
		isInitialize = false;
		
	}
	
	/// <summary>
	/// Finds the first row whose GachaThemeId param matches and scrolls to it smoothly. Rows
	/// without that param count as theme 0.
	/// </summary>
	void MoveToDirected(int gachaThemeId) {
		int index = -1;
		
		for (int i = 0; i < m_gachaDetailPartList.Count; i++) {
			int currentThemeId = 0;
			GachaDetailPartData data = m_gachaDetailPartList[i];
			currentThemeId = UIUtil.GetData<int>(data.param, "GachaThemeId", 0);
			if (currentThemeId == gachaThemeId) {
				index = i;
				break;
			}
		}

		// Indices 0 and 1 don't scroll. In list view, index 0 is always the leading fixed spacer.
		if(index > 1)
			m_scrollViewSystem.MovoToIndexSmooth(index, 1, null, iTween.EaseType.easeInOutExpo);

	}
	
	/// <summary>
	/// Turns the header type into an ordered list of row descriptions. List-view layouts are
	/// wrapped in a 30 px top spacer and a 50 px bottom spacer.
	/// </summary>
	void SetupDetailPartList() {
		m_gachaDetailPartList = new List<GachaDetailPartData>();
		
		// Free-artifact balloon tracking is reset, and a row created later re-arms it through
		// SetFreeArtifactTrans.
		m_needFreeArtifactUpdate = false;
		m_freeArtifactTrans = null;
		UIUtil.SetActive(m_freeArtifactBalloon, false);
		
		Debug.Log("SetupDetail HeaderType = " + m_gachaHeader.HeaderType);
		
		if( isListView ) {
			m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.SPACER_FIXED, this, -1, 30 ) );
		}
		// Restores the softness saved in Initialize, because the darts layout below may have set
		// it to zero in an earlier build.
		if( m_scrollViewSystem != null && m_scrollViewSystem.ScrollView != null )
			m_scrollViewSystem.ScrollView.panel.clipSoftness = TW_OriSoftness;
		
		switch( m_gachaHeader.HeaderType ) {
		case GachaHeader.HEADER_TYPE.NORMAL:
		case GachaHeader.HEADER_TYPE.LIST_LARGE:
		case GachaHeader.HEADER_TYPE.LIST_MIX:
			if( isListView ) {
				foreach( GachaList list in m_gachaLists ) {
					// LIST_LARGE headers always use the large SIMPLE row. Other headers use it
					// only for non-ticket lists with price type 1 and use the small SIMPLE_S row
					// for the rest.
					if( m_gachaHeader.HeaderType == GachaHeader.HEADER_TYPE.LIST_LARGE
					   || ( list.GachaType != GachaData.GachaCategory.Ticket && list.PriceType == 1 ) ) {
						m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.SIMPLE, this, list.GachaThemeId ) );
					}else {
						m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.SIMPLE_S, this, list.GachaThemeId ) );
					}
				}
				// A LIST row in FOR_LIST view closes the list of theme rows.
				m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.LIST, this, -1, ListPartGachaDetailList.VIEW_TYPE.FOR_LIST ) );
			}else {
				// Single-theme page: auto spacers take 30% and 70% of the spare height around the
				// recommend row, then come the run row and a recommend-style list, which is left
				// out when tabs are locked.
				m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.SPACER_AUTO, this, -1, 30 ) );
				m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.RECOMMEND, this ) );
				m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.SPACER_AUTO, this, -1, 70 ) );
				m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.RUN, this ) );
				if( !m_isTabLock ) {
					m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.LIST, this, -1, ListPartGachaDetailList.VIEW_TYPE.FOR_RECOMMEND ) );
				}
			}
			break;
			
		// Ticket headers show a TICKET row only for ticket gachas whose ticket item the user
		// holds. The list row is added even when no ticket row was.
		case GachaHeader.HEADER_TYPE.TICKET:
			foreach( GachaList list in m_gachaLists ) {
				int itemCount = 0;
				if( list.GachaType == GachaData.GachaCategory.Ticket ) {
					itemCount = masterDataManager.Instance.userDataInfo.GetItemCount( list.PriceType );
				}
				if( itemCount > 0 ) {
					m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.TICKET, this, list.GachaThemeId ) );
				}
			}
			m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.LIST, this, -1, ListPartGachaDetailList.VIEW_TYPE.FOR_LIST ) );
			break;
			
		case GachaHeader.HEADER_TYPE.ARTIFACT:
			AddArtifactListPartData(m_gachaDetailPartList);
			break;
			
		case GachaHeader.HEADER_TYPE.PACK:
			// A free pack row is added when the first shop pack entry has a top banner. The array
			// is indexed at 0, so it must not be empty here.
			ShopData _shopData = masterDataManager.Instance.shopData;
			if( !string.IsNullOrEmpty(_shopData.shopMonsterPackUserDataArray[0].TopBanner) )
				m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.PACK_FREE, this, -1, "free" ) );
			
			// Groups pack entries by ProductKey. A key shared by two entries that are both not on
			// sale goes into the paired list. A key shared where either entry is on sale goes into
			// the other list. A key that appears once goes into neither.
			List<string> _nopairProductKeyList = new List<string>();
			List<string> _pairAttackPartyProductKeyList = new List<string>();
			for (int num = 0; num < _shopData.shopMonsterPackUserDataArray.Length; ++num)
			{
				// A key already placed is skipped so each key yields one row.
				if (_nopairProductKeyList.Contains(_shopData.shopMonsterPackUserDataArray[num].ProductKey))continue;
				if (_pairAttackPartyProductKeyList.Contains(_shopData.shopMonsterPackUserDataArray[num].ProductKey))continue;
				for( int num2 = 0; num2 < _shopData.shopMonsterPackUserDataArray.Length; ++num2 )
				{
					if (num == num2)continue;
					if (_shopData.shopMonsterPackUserDataArray[num].ProductKey == _shopData.shopMonsterPackUserDataArray[num2].ProductKey)
					{
						// Example: keys A(no sale), A(no sale), B(sale), B(no sale), C give paired
						// [A] and unpaired [B], and C gets no row.
						if (!_shopData.shopMonsterPackUserDataArray[num].SaleFlg && !_shopData.shopMonsterPackUserDataArray[num2].SaleFlg)
						{
							_pairAttackPartyProductKeyList.Add(_shopData.shopMonsterPackUserDataArray[num].ProductKey);
							break;
						}
						_nopairProductKeyList.Add(_shopData.shopMonsterPackUserDataArray[num].ProductKey);
						break;
					}
				}
			}
			
			// Unpaired keys come first, then paired keys. Each becomes a PACK row carrying the
			// product key.
			if (_nopairProductKeyList.Count > 0)
			{
				foreach (string _ProdctKey in _nopairProductKeyList)
					m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.PACK, this, -1, _ProdctKey ) );
			}
			
			if (_pairAttackPartyProductKeyList.Count > 0)
			{
				foreach (string _ProdctKey in _pairAttackPartyProductKeyList)
					m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.PACK, this, -1, _ProdctKey ) );
			}
			// Pack pages end with a legal-notice row.
			m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.LEGAL, this ) );
			
			break;
			
		// Darts headers in list view match the NORMAL rules. The single-theme layout instead loads
		// its widgets directly under the scroll view's first child at fixed offsets, and none of
		// them go through m_gachaDetailPartList.
		case GachaHeader.HEADER_TYPE.TW_Darts:
			if( isListView ) {
				foreach( GachaList list in m_gachaLists ) {
					if( list.GachaType != GachaData.GachaCategory.Ticket && list.PriceType == 1 ) {
						m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.SIMPLE, this, list.GachaThemeId ) );
					}else {
						m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.SIMPLE_S, this, list.GachaThemeId ) );
					}
				}
				m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.LIST, this, -1, ListPartGachaDetailList.VIEW_TYPE.FOR_LIST ) );
			}else {
				Dictionary<string,object> detailPartParam = new Dictionary<string, object>();
				ListPartGachaDetailList.VIEW_TYPE detailViewType = ListPartGachaDetailList.VIEW_TYPE.FOR_TW_Darts_LIST;
				detailPartParam.Add( "ScreenGachaTop", this );
				detailPartParam.Add ("GachaThemeId",m_mainGachaThemeId );
				detailPartParam.Add( "ViewType", detailViewType );
				
				GameObject obj =  UIManager.LoadCommonWidget( "UIWidgets/ListPartGachaDetailRecommend", detailPartParam, null, true ).gameObject;
				// The first child of the scroll view is the parent for these hand-placed widgets.
				GameObject holder =  m_scrollViewSystem.ScrollView.transform.GetChild(0).gameObject;
				NGUITools.AddChildWithoutInstantiate( holder, obj);
				// Vector3.down times 176 puts the widget at (0, -176, 0). The next two widgets go
				// to -358 and -586.
				obj.transform.localPosition = Vector3.down;
				obj.transform.localPosition *= 176f;
				
				obj =  UIManager.LoadCommonWidget( "UIPrefabs/ListPartGachaDetailDarts", detailPartParam, null, true ).gameObject;
				NGUITools.AddChildWithoutInstantiate( holder, obj);
				obj.transform.localPosition = Vector3.down;
				obj.transform.localPosition *= 358f;
				
				obj =  UIManager.LoadCommonWidget( "UIWidgets/ListPartGachaDetailRun", detailPartParam, null, true ).gameObject;
				NGUITools.AddChildWithoutInstantiate( holder, obj);
				obj.transform.localPosition = Vector3.down;
				obj.transform.localPosition *= 586f;
				
				if( !m_isTabLock ) {
					obj =  UIManager.LoadCommonWidget( "UIWidgets/ListPartGachaDetailList", detailPartParam, null, true ).gameObject;
					NGUITools.AddChildWithoutInstantiate( holder, obj);
					// The list widget, added only when tabs are not locked, gets an explicit
					// position with a 13 px left offset.
					obj.transform.localPosition = new Vector3( -13, -771, 0 );
				}
				// Softness is zeroed for this layout. The next SetupDetailPartList call restores
				// it from TW_OriSoftness.
				m_scrollViewSystem.ScrollView.panel.clipSoftness = Vector2.zero;
			}
			break;
			
		default:
			m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.SPACER_AUTO, this ) );
			break;
		}
		
		
		// Closing spacer for list view, so the last row can scroll clear of the bottom edge.
		if( isListView ) {
			m_gachaDetailPartList.Add( new GachaDetailPartData( GACHA_DETAIL_PART_TYPE.SPACER_FIXED, this, -1, 50 ) );
		}
	}
	
	/// <summary>
	/// Row description: part type, optional value and the param dictionary handed to the row
	/// widget. Every row gets ScreenGachaTop and GachaThemeId, and type-specific keys come from
	/// partValue.
	/// </summary>
	private class GachaDetailPartData {
		private const int GACHA_DETAIL_SPACER_BASE	= 1020;

		public GACHA_DETAIL_PART_TYPE partType;
		public object partValue;
		private Dictionary<string,object> _param;
		public Dictionary<string,object> param {
			get {
				// Created lazily, so param never returns null and callers can Add straight away.
				if( _param == null ) _param = new Dictionary<string, object>();
				return _param;
			}
		}
		
		public GachaDetailPartData() {	

		}
		/// <summary>
		/// A theme id below zero means the screen's main theme at the time the row is built, which
		/// is why a swap rebuilds rows through SetupDetail.
		/// </summary>
		public GachaDetailPartData( GACHA_DETAIL_PART_TYPE _partType, ScreenGachaTop _screenGachaTop, int _gachaThemeId = -1, object _partValue = null ) {
			if( _gachaThemeId < 0 ) _gachaThemeId = _screenGachaTop.m_mainGachaThemeId;
		
			partType = _partType;
			partValue = _partValue;
			
			// Later additions, such as the artifact keys, must not repeat these two keys, because
			// Dictionary.Add throws on a duplicate key.
			param.Add("ScreenGachaTop", _screenGachaTop );
			param.Add("GachaThemeId", _gachaThemeId );
			
			switch( _partType ) {
			// Auto spacer height is the screen widget height minus 1020, scaled by partValue
			// percent when given. For example, 1334 gives 314, and 30% gives 9420 / 100 = 94 with
			// integer division.
			case GACHA_DETAIL_PART_TYPE.SPACER_AUTO:
				int listPartHeight = 0;
				
				int v = _screenGachaTop.GetComponent<UIWidget>().height;
				listPartHeight =  v - GACHA_DETAIL_SPACER_BASE;
				if( partValue != null ) {
					listPartHeight = listPartHeight * ((int)partValue) / 100;
				}
				// Negative results are clamped. For example, a 960 px screen gives -60, which
				// becomes 0.
				listPartHeight = listPartHeight < 0 ? 0 : listPartHeight;
				param.Add( "ListPartHeight", listPartHeight );
				break;
				
			// Fixed spacers get partValue directly as their height in pixels. Without a value no
			// height key is added.
			case GACHA_DETAIL_PART_TYPE.SPACER_FIXED:
				if( partValue!= null ) {
					param.Add( "ListPartHeight", ( int )partValue );
				}
				break;
				
			// partValue holds a boxed VIEW_TYPE. It is unboxed to int and cast back before being
			// stored as ViewType.
			case GACHA_DETAIL_PART_TYPE.LIST:
				if( partValue != null ) {
					ListPartGachaDetailList.VIEW_TYPE viewType = ( ListPartGachaDetailList.VIEW_TYPE ) ( int )partValue;
					param.Add( "ViewType", viewType );
				}
				break;
			case GACHA_DETAIL_PART_TYPE.MESSAGE:
				if( partValue != null ) param.Add("Message", (string)partValue );
				break;
			// PACK_FREE and PACK share a widget and differ only in IsFree. ProductKey is added
			// when given.
			case GACHA_DETAIL_PART_TYPE.PACK_FREE:
				param.Add("IsFree", true );
				if( partValue != null ) param.Add("ProductKey", (string)partValue );
				break;
			case GACHA_DETAIL_PART_TYPE.PACK:
				param.Add("IsFree", false );
				if( partValue != null ) param.Add("ProductKey", (string)partValue );
				break;
			case GACHA_DETAIL_PART_TYPE.LEGAL:
				param.Add( "ViewType", ListPartGachaDetailList.VIEW_TYPE.FOR_LEGAL );
				break;
			}
		}
	}
	
	/// <summary>
	/// Maps a part type to the widget prefab that ScrollViewSystem creates. Both spacer kinds share
	/// one widget, and so do both pack kinds. LEGAL reuses the list widget with its FOR_LEGAL view
	/// type.
	/// </summary>
	static string GetDetailPartWidgetName( GACHA_DETAIL_PART_TYPE partType ) {
		switch( partType ) {
		case GACHA_DETAIL_PART_TYPE.RECOMMEND: return "ListPartGachaDetailRecommend";
		case GACHA_DETAIL_PART_TYPE.RUN       : return "ListPartGachaDetailRun";
		case GACHA_DETAIL_PART_TYPE.LIST      : return "ListPartGachaDetailList";
		case GACHA_DETAIL_PART_TYPE.ARTIFACT : return "ListPartGachaDetailArtifact";
		case GACHA_DETAIL_PART_TYPE.ARTIFACT_PICKUP: return "ListPartGachaDetailArtifactPickup";
		case GACHA_DETAIL_PART_TYPE.TICKET   : return "ListPartGachaDetailTicket";
		case GACHA_DETAIL_PART_TYPE.COMMON_BANNER: return "ListPartGachaDetailBanner";
		case GACHA_DETAIL_PART_TYPE.SPACER_AUTO: return "ListPartGachaDetailSpacer";
		case GACHA_DETAIL_PART_TYPE.SPACER_FIXED: return "ListPartGachaDetailSpacer";
		case GACHA_DETAIL_PART_TYPE.SIMPLE    : return "ListPartGachaDetailSimple";
		case GACHA_DETAIL_PART_TYPE.SIMPLE_S    : return "ListPartGachaDetailSimpleS";
		case GACHA_DETAIL_PART_TYPE.MESSAGE: return "ListPartGachaDetailMessage";
		case GACHA_DETAIL_PART_TYPE.PACK_FREE: return "ListPartPartySetDetail";
		case GACHA_DETAIL_PART_TYPE.PACK: return "ListPartPartySetDetail";
		case GACHA_DETAIL_PART_TYPE.LEGAL: return "ListPartGachaDetailList";
		}		
		// NONE and any unmapped type get an empty name.
		return string.Empty;
	}
	
	/// <summary>
	/// Wraps one row's params in a single-entry list. The first row of a build calls SetData to
	/// replace the previous contents, and later rows call AddData to append.
	/// </summary>
	void CreateDetailPart( GachaDetailPartData partData ) {
		List<Dictionary<string, object>> partParam = new List<Dictionary<string, object>>();
		if( partData.param != null ) {
			partParam.Add( partData.param );
			if( m_detailListCount > 0 ) {
				m_scrollViewSystem.AddData( GetDetailPartWidgetName( partData.partType ), partParam, null, true );
			}else {
				m_scrollViewSystem.SetData( GetDetailPartWidgetName( partData.partType ), partParam, null, true );
			}
			m_detailListCount++;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Public entry for tab selection. It runs as a coroutine so it can wait for the button lock.
	/// </summary>
	public void SelectGachaTab( int headerId, bool force = false , bool isPack = false){
		StartCoroutine ( _SelectGachaTab ( headerId, force ,isPack) );
	}
	/// <summary>
	/// Waits until no other flow holds IsBtnLock, then rebuilds for the header. A pack tab builds a
	/// synthetic PACK header instead of looking one up.
	/// </summary>
	IEnumerator _SelectGachaTab( int headerId, bool force = false,  bool isPack = false ) {
		while( IsBtnLock ) {
			yield return new WaitForEndOfFrame();
		}
		
		if( !isPack){
			// After the first build, reselecting the current header does nothing unless force is
			// set. Unknown header ids are ignored too.
			if( ( !isInitialize && !force && m_gachaHeader != null && m_gachaHeader.GachaHeaderId == headerId ) ||
			   !masterDataManager.Instance.gachaData.gachaHeader.ContainsKey( headerId ) ) {
				// 最初以外でm_gachaHeaderとIDが同じならスルー
				yield break;
			}
			int themeId = -1;
			// Only the first selection passes on selectedThemeId, so later tab switches open each
			// header with its default main theme.
			if( isInitialize ) themeId = selectedThemeId;
			IsBtnLock = true;
			SetupHeaderData( headerId, themeId );
			StartCoroutine( SetupDetail() );
		}
		else {
			if( ( !isInitialize && !force && m_gachaHeader != null && m_gachaHeader.GachaHeaderId == headerId ) ) {
				// 最初以外でm_gachaHeaderとIDが同じならスルー
				yield break;
			}
			// The pack header is created here with a fixed banner. SetupHeaderData is not called,
			// so the theme ids and lists from the previous header remain, and SetupDetail clears
			// the sub theme for PACK.
			GachaHeader _pack = new GachaHeader();
			_pack.HeaderType = GachaHeader.HEADER_TYPE.PACK;
			_pack.BannerPath = "Bnr_Partyset_Header_01";
			m_gachaHeader = _pack;
			IsBtnLock = true;
			
			StartCoroutine( SetupDetail() );
		}
	}
	
	/// <summary>
	/// Swaps the main and sub themes and rebuilds. It needs a sub theme and no active lock, and it
	/// takes the lock that SetupDetail later releases.
	/// </summary>
	public void SwapGachaTheme() {
		if( m_subGachaThemeId < 0 ) return;
		if( IsBtnLock ) return;
		IsBtnLock = true;
		
		int t = m_subGachaThemeId;
		m_subGachaThemeId = m_mainGachaThemeId;
		m_mainGachaThemeId = t;
		
		StartCoroutine( SetupDetail() );	
	}
	
	public void SetUpGachaEnd() {
		StartCoroutine (_SetUpGachaEnd ());
	}
	
	/// <summary>
	/// Waits for the rebuild to settle, then tells each active list row that a gacha play has
	/// ended.
	/// </summary>
	IEnumerator _SetUpGachaEnd() {
		while (!isFixedPosition) {
			yield return new WaitForEndOfFrame();
		}
		
		if( m_scrollViewSystem != null && m_scrollViewSystem.ObjectList != null ){
			List<ScrollViewSystem.PoolObject> objList = m_scrollViewSystem.ObjectList;
			for( int i = 0; i < objList.Count; i++ ) {
				if( objList[i].IsActive ) {
					ListPartGachaDetailList listpart = objList[i].MyGameObject.GetComponent<ListPartGachaDetailList>();
					if( listpart != null ) listpart.SetUpGachaEnd();
				}
			}
		}

	}
	
	IEnumerator _WaitToFadeIn() {
		yield return new WaitForEndOfFrame();
		m_state = UIBase.UIState.READY;
	}
	
	void FadeEnd() {
		
	}
	
	void UpdateFadeColor( float value ) {
		fadeTexture.color = new Color( 1f, 1f, 1f, value );
	}
	/// <summary>
	/// Fades the rainbow overlay in only when rarity rises across the threshold. For example, prev
	/// 5 and now 6 fades it in, while prev 6 and now 7 does nothing.
	/// </summary>
	public void FadeInGachaRareBg( int rarityNow, int rarityPrev ) {
		if( rarityPrev >= RARITY_RARE_RAINBOW || rarityNow < RARITY_RARE_RAINBOW ) return;
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0, "to", 1, "time", fadeTimeRareBg, "onupdate", "UpdateFadeGachaRareBg" ) );
	}
	/// <summary>
	/// Fades the overlay out only when rarity drops from at least 6 to below 6.
	/// </summary>
	public void FadeOutGachaRareBg( int rarityNow, int rarityPrev ) {
		if( rarityPrev < RARITY_RARE_RAINBOW|| rarityNow >= RARITY_RARE_RAINBOW ) return;
		iTween.ValueTo( gameObject, iTween.Hash( "from", 1, "to", 0, "time", fadeTimeRareBg, "onupdate", "UpdateFadeGachaRareBg" ) );
	}
	/// <summary>
	/// Sets the overlay straight to 1 or 0 from the current rarity, with no tween.
	/// </summary>
	public void SetGachaRareBg( int rarityNow ) {
		int value;
		if( rarityNow >= RARITY_RARE_RAINBOW ) value = 1;
		else value = 0;
		
		UpdateFadeGachaRareBg( value );
	}
	void UpdateFadeGachaRareBg( float value ) {
		gachaBgRareRainbow.alpha = value;
	}
	/// <summary>
	/// Shows the disco lights for the main theme's GachaList when its spotlight setting is on and
	/// rarity is below 6. In every other case the lights are hidden.
	/// </summary>
	public void ShowDiscoLights( int rarityNow, int rarityPrev ) {
		GachaList list = null;
		if( masterDataManager.Instance.gachaData.gachaLists.ContainsKey( m_mainGachaThemeId ) ) {
			list = masterDataManager.Instance.gachaData.gachaLists[m_mainGachaThemeId];
		}
		if( list == null ) return;
		
		// Color 2 is used when the rainbow spotlight setting is present and color 1 otherwise.
		int lightColor = 1;
		bool isOn = list.IsSetting( GachaList.GachaSettings.IS_SPOTLIGHT );
		if( list.IsSetting( GachaList.GachaSettings.IS_SPOTLIGHT_RAINBOW ) ) lightColor = 2;
		
		// Example: spotlight on at rarity 5 turns the lights on, while rarity 6 or a list without
		// the spotlight setting turns them all off.
		if( !isOn || rarityNow >= RARITY_RARE_RAINBOW ) {
			for( int i = 0; i < m_discoLights.Length; i++ ) {
				UIUtil.SetActive( m_discoLights[i], false );
			}
			return;
		}
		
		for( int i = 0; i < m_discoLights.Length; i++ ) {
			UIUtil.SetActive( m_discoLights[i], true );
		}
		// Runs the scale-in only when rarity has just left the rainbow range, then sets the
		// animators and colors.
		ScalingDiscoLight( rarityNow, rarityPrev );
		foreach( Animator animator in discoLightAnimators ) {
			animator.SetBool( "IsOn", isOn );
		}
		foreach( DiscoLight discoLight in m_discoLights ) {
			discoLight.ChangeDiscoLightColor( lightColor );
		}
	}
	
	/// <summary>
	/// Unless force is set, this runs only when rarity falls from 6 or more to below 6. It
	/// collapses each light's x scale to 0 and tweens it back to full over 0.5 s with easeOutCirc.
	/// </summary>
	void ScalingDiscoLight( int rarityNow, int rarityPrev, bool force = false ) {
		if( !force ) {
			if( rarityPrev < RARITY_RARE_RAINBOW || rarityNow >= RARITY_RARE_RAINBOW ) return;
		}
		
		Vector3 scale = new Vector3();
		// Only x is changed, so the lights open sideways while y and z keep their values.
		foreach( DiscoLight discoLight in m_discoLights ) {
			scale = discoLight.transform.localScale;
			scale.x = 0;
			discoLight.transform.localScale = scale;
		}
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0, "to", 1, "time", scalingTimeDiscoLight, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "UpdateScaleDiscoLight" ) );
	}
	/// <summary>
	/// Tween step: x scale is the base scale times the tweened value, from 0 to 1.
	/// </summary>
	void UpdateScaleDiscoLight( float value ) {
		Vector3 scale = new Vector3();
		foreach( DiscoLight discoLight in m_discoLights ) {
			scale = discoLight.transform.localScale;
			scale.x = DISCO_LIGHT_BASE_SCALE * value;
			discoLight.transform.localScale = scale;
		}
	}
	
	/// <summary>
	/// Loads what the main theme needs: background textures, BGM and the two halo effects. It falls
	/// back to DEFAULT_BG_ID when the theme has no list, and to the "_01" assets when themed ones
	/// are missing.
	/// </summary>
	void SetupAssetUI() {		
		GachaList list = null;
		if( masterDataManager.Instance.gachaData.gachaLists.ContainsKey( m_mainGachaThemeId ) ) {
			list = masterDataManager.Instance.gachaData.gachaLists[m_mainGachaThemeId];
		}
		int bgId = DEFAULT_BG_ID;
		if( list != null ) {
			bgId = list.BgId;
		}
		//背景設定
		Texture tex = AssetManager.GachaBg.GetTexture( "Gacha_" + bgId.ToString( "D2" ) );
		// "D2" pads the id to two digits, so bgId 6 loads "Gacha_06" and bgId 12 loads "Gacha_12".
		if( tex != null && gachaBg != null ) {
			gachaBg.mainTexture = tex;
		}
		// The rainbow overlay texture falls back to "_01", and its alpha starts at 0 for each new
		// theme.
		tex =  AssetManager.GachaBg.GetTexture( "Gacha_rareRainbow_" + bgId.ToString( "D2" ) );
		if( tex == null ) {
			tex =  AssetManager.GachaBg.GetTexture( "Gacha_rareRainbow_01" );
		}
		if( tex != null && gachaBgRareRainbow != null ) {
			gachaBgRareRainbow.mainTexture = tex;
			gachaBgRareRainbow.alpha = 0;
		}
		
		// The list's BGM settings are used when it has a positive bgm id. Otherwise the gacha BGM
		// is requested with -1 and zero loop and start values.
		if( list != null && list.BGM.bgmId > 0 ) {
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_GACHA, list.BGM.bgmId,list.BGM.loop,list.BGM.start, true, true);
		} else {
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_GACHA, -1,0,0, true, true);
		}
		
		// Old effect instances are destroyed before new ones are made, so repeated rebuilds don't
		// stack effects.
		if( m_gachaEffect != null ) {
			Destroy( m_gachaEffect );
			m_gachaEffect = null;
		}
		if( m_gachaEffectRareRainbow != null ) {
			Destroy( m_gachaEffectRareRainbow );
			m_gachaEffectRareRainbow = null;
		}

		// Also removes anything else parented under the effect parent.
		foreach( Transform t in m_effectParent) {
			Destroy( t.gameObject );
		}
		
		// The themed effect is loaded first, then "Gacha_Effect_01". Any exception while
		// instantiating or parenting destroys the partial instance and leaves the field null.
		UnityEngine.Object effect = AssetManager.GachaBg.GetObject<UnityEngine.Object>("Gacha_Effect_" + bgId.ToString( "D2" ),true);
		if(effect == null){
			effect = AssetManager.GachaBg.GetObject<UnityEngine.Object>("Gacha_Effect_01",true);
		}
		if( effect != null ) {
			//効果音、エフェクト設定
			try {
				m_gachaEffect = ( GameObject ) Instantiate( effect );
				UIUtil.SetParent( m_gachaEffect.transform, m_effectParent, true );
				m_gachaEffect.SetActive( true );
			}catch {
				if( m_gachaEffect != null ) {
					Destroy( m_gachaEffect );
					m_gachaEffect = null;
				}
			}
		}
		
		// The rainbow halo effect is created inactive. ShowHaloEffect turns it on for rare
		// results.
		UnityEngine.Object effectRare = AssetManager.GachaBg.GetObject<UnityEngine.Object>("Gacha_Effect_rareRainbow_" + bgId.ToString( "D2" ),true);
		if(effectRare == null){
			effectRare = AssetManager.GachaBg.GetObject<UnityEngine.Object>("Gacha_Effect_rareRainbow_01",true);
		}
		if( effectRare != null ) {
			//効果音、エフェクト設定
			try {
				m_gachaEffectRareRainbow = ( GameObject ) Instantiate( effectRare );
				UIUtil.SetParent( m_gachaEffectRareRainbow.transform, m_effectParent, true );
				m_gachaEffectRareRainbow.SetActive( false );
			}catch {
				if( m_gachaEffectRareRainbow != null ) {
					Destroy( m_gachaEffectRareRainbow );
					m_gachaEffectRareRainbow = null;
				}
			}
		}
	}
	
	/// <summary>
	/// At rarity 6 or more, the rainbow effect is shown with its particles playing and the normal
	/// effect is hidden. Below 6, rainbow particles stop and the normal effect is shown.
	/// </summary>
	public void ShowHaloEffect( int rarityNow ) {
		if( rarityNow >= RARITY_RARE_RAINBOW ) {
			UIUtil.SetActive( m_gachaEffectRareRainbow, true );
			ActiveParticle( m_gachaEffectRareRainbow, true );
			UIUtil.SetActive( m_gachaEffect, false );
			return;
		}
		
		ActiveParticle( m_gachaEffectRareRainbow, false );
		UIUtil.SetActive( m_gachaEffect, true );
	}
	
	/// <summary>
	/// Play(true) and Stop(true) include child particle systems. Objects without a ParticleSystem
	/// are left alone.
	/// </summary>
	private void ActiveParticle( GameObject obj, bool isActive ) {
		if( obj == null ) return;
		if( obj.GetComponent< ParticleSystem >() != null ) {
			if(isActive){
				obj.GetComponent< ParticleSystem >().Play(true);
			}else{
				obj.GetComponent< ParticleSystem >().Stop(true);
			}
		}
	}
	
	#region PopUp

	/// <summary>
	/// Picks selectedThemeId and m_gachaList in order of precedence: free mini gacha, tutorial, CM
	/// gacha, seasonal bonus, GachaIndex. Along the way it sets m_isTabLock and starts any
	/// merchant, info, invite or forced-exchange popups.
	/// </summary>
	private void PopUpSetting() {
		m_isTabLock = false;

		// If any free mini gacha exists, its default theme is the first candidate.
		if( m_gachaData.GetCountByGachaType( GachaData.GachaCategory.MiniFree ) > 0 ) {
			selectedThemeId = m_gachaData.GetDefaultIndex( GachaData.GachaCategory.MiniFree, true );
		}

		isCmGacha = false;//CM特攻専用
		if( TutorialManager.NeedCmGacha() ){
			isCmGacha = true;
		}
		// The tutorial locks tabs on the default Rare theme and moves the tutorial sequence to its
		// gacha step.
		if( masterDataManager.Instance.tutorialData.IsTutorial ) {
			TutorialManager.Instance.Sequence = TutorialManager._SEQ_TUTORIAL._SEQ_GACHA_1;
			TutorialManager.Instance.StopIdle();
			m_isTabLock = true;
			selectedThemeId = m_gachaData.GetDefaultIndex( GachaData.GachaCategory.Rare, true );
		}else if( isCmGacha ) {
			selectedThemeId = m_gachaData.GetDefaultIndexFree( GachaData.GachaCategory.Rare );
			if( masterDataManager.Instance.gachaData.gachaLists[selectedThemeId].GachaType == GachaData.GachaCategory.Rare ) {
				m_isTabLock = true;

				// With a remaining count of 20, a tutorial board is shown. Its text depends on
				// whether the theme is the tutorial or comeback giant gacha and on the mission
				// stage id.
				if( masterDataManager.Instance.remainingCmGachaCnt == 20) {
					TutorialOverlayManager TOM = null;
					TOM = UIManager.ShowOverlay("TutorialOverlay", null).GetComponent<TutorialOverlayManager>();
					TOM.HideCursors();
					string nextVoice = "Battle_Tutorial_GACHA_20";
					string title = "";
					string message = "";
					
					if(selectedThemeId == masterDataManager.Instance.tutorialGiantGachaId)//CM1回目
					{
					
						if(masterDataManager.Instance.missionCmBalloonStageId == 3)//イベント開催中
						{
							title = UIManager.LocalizeTitleKey("CM_GACHA_BIND_TUTORIAL_TARGET3");
							message = UIManager.LocalizeKey("CM_GACHA_BIND_TUTORIAL_TARGET3");
						}
						else
						{
							title = UIManager.LocalizeTitleKey("CM_GACHA_BIND_TUTORIAL");
							message = UIManager.LocalizeKey("CM_GACHA_BIND_TUTORIAL");
						}
					}
					else if(selectedThemeId == masterDataManager.Instance.comebackGiantGachaId)//CM2回目
					{
						title = UIManager.LocalizeTitleKey("WELCOME_BACK_GACHA_BIND");
						message = UIManager.LocalizeKey("WELCOME_BACK_GACHA_BIND");
					}
					
					TOM.ShowCommonBoard(title, nextVoice, message);
					
					TOM.OnTap = ()=>{
						TOM.HideBoard();
					};
				}
			}else {
				Debug.LogError( "CM Gacha is not found!" );
				selectedThemeId = -1;
			}
		}

		// The seasonal search runs only when no valid theme was chosen yet and the caller asked
		// for OpenSeasonal.
		if( !masterDataManager.Instance.gachaData.gachaLists.ContainsKey( selectedThemeId ) ) {
			if( GetData<bool>( "OpenSeasonal", false ) ) {
				int bonusIndex = -1;
				int bonusPriority = -1;
				foreach( KeyValuePair<int, GachaList> pair in masterDataManager.Instance.gachaData.gachaLists ) {
					// Keeps the highest-priority list that has a bonus monster. Ties go to the
					// later entry. For example, bonus lists with priorities 3 and 5 and a
					// non-bonus list with 8 give the priority-5 theme.
					if( pair.Value.priority < bonusPriority ) continue;

					if(!masterDataManager.Instance.gachaData.gcachaTopMonsterList.ContainsKey(pair.Value.GachaThemeId)) continue;

					if( !masterDataManager.Instance.gachaData.gachaHeader.ContainsKey( pair.Value.GachaHeaderId ) ) continue;
					// isListView is still false here, because Initialize resets it before calling
					// this, so this check lets every list through.
					if( isListView ) continue;
					if( pair.Value.IsSetting( GachaList.GachaSettings.IS_GACHA_PLAY_END_FLG )
					   || ( pair.Value.GachaType == GachaData.GachaCategory.Ticket && masterDataManager.Instance.userDataInfo.GetItemCount( pair.Value.PriceType ) <= 0 ) ) {
						continue;
					}

					// The list needs top monster data and a known header, must not be finished,
					// and a ticket gacha needs at least one ticket.
					List<GachaTopMonster> mosList = masterDataManager.Instance.gachaData.gcachaTopMonsterList[pair.Value.GachaThemeId];

					foreach(GachaTopMonster mos in mosList) {
						if( mos.IsSetting( GachaTopMonster.Settings.IS_BONUS ) ) {
							bonusIndex = pair.Value.GachaThemeId;
							bonusPriority = pair.Value.priority;
							break;
						}
					}
				}
				if( bonusIndex >= 0 ) {
					selectedThemeId = bonusIndex;
				}
			}
		}


		// The GachaIndex fallback is accepted unless it is a ticket gacha and the user holds none
		// of its tickets.
		if( !masterDataManager.Instance.gachaData.gachaLists.ContainsKey( selectedThemeId ) ) {
			int gachaIndexAll = GetData<int>( "GachaIndex", -1 );
			if( masterDataManager.Instance.gachaData.gachaLists.ContainsKey( gachaIndexAll ) ) {
				if( masterDataManager.Instance.gachaData.gachaLists[gachaIndexAll].GachaType != GachaData.GachaCategory.Ticket
				   || masterDataManager.Instance.userDataInfo.GetItemCount( masterDataManager.Instance.gachaData.gachaLists[gachaIndexAll].PriceType ) > 0 ) {
					selectedThemeId = gachaIndexAll;
				}
			}

		}
		if( masterDataManager.Instance.gachaData.gachaLists.ContainsKey( selectedThemeId ) ) {
			m_gachaList = m_gachaData.gachaLists[selectedThemeId];
		}
		// A pending forced exchange starts its coroutine now, and it waits for the button lock
		// before calling the API.
		if (masterDataManager.Instance.gachaData.ForceExchangeSp)
		{
			OpenForceExchagneSp();
		}
		
		// A forced gacha or a free mini gacha locks the tabs. The mini gacha explanation board is
		// shown once, the first time the stored flag is still 0.
		if( m_gachaList != null ) {
			if( m_gachaList.IsSetting( GachaList.GachaSettings.IS_FORCE_GACHA ) ) {
				m_isTabLock = true;
			}
			switch( m_gachaList.GachaType ) {
			case GachaData.GachaCategory.MiniFree:
				m_isTabLock = true;
				int dispFlg = TeldevoPrefs.GetInt( TeldevoPrefs.GKEY.MINIGACHA_DISP );
				if( dispFlg == 0 ) {
					TeldevoPrefs.SetData(TeldevoPrefs.GKEY.MINIGACHA_DISP, 1);
					TeldevoPrefs.Save();
					TutorialOverlayManager TOM = null;
					TOM = UIManager.ShowOverlay("TutorialOverlay", null).GetComponent<TutorialOverlayManager>();
					TOM.HideCursors();
					string title = UIManager.LocalizeTitleKey("TUTORIAL_GACHA_MINIGACHA");
					string nextVoice = "Battle_Tutorial_GACHA_MINIGACHA";
					string message = UIManager.LocalizeKey("TUTORIAL_GACHA_MINIGACHA");
					
					TOM.ShowCommonBoard(title, nextVoice, message);
					
					TOM.OnTap = ()=>{
						TOM.HideBoard();
					};
				}
				break;
			// Normal gachas may open the friend invite popup when the master data and the caller
			// both ask for it.
			case GachaData.GachaCategory.NormalFree:
			case GachaData.GachaCategory.Nomal:
				if( masterDataManager.Instance.IsShowInvite && GetData<bool>( "ShowInvite", false ) ) {
					OpenFriendInvite();
				}
				break;
			}
		}
		// With unlocked tabs, m_gachaList is set again from GachaIndex, or from the Rare default
		// when that id is unknown. selectedThemeId stays as chosen above.
		if( !m_isTabLock ) {
			int gachaIndex = UIUtil.GetData<int>( m_data, "GachaIndex", -1 );
			if( !m_gachaData.gachaLists.ContainsKey( gachaIndex ) ) {
				gachaIndex = m_gachaData.GetDefaultIndex( GachaData.GachaCategory.Rare, true );
				m_gachaList = m_gachaData.gachaLists[gachaIndex];
			}else {
				m_gachaList = m_gachaData.gachaLists[gachaIndex];
			}
			
			// Only one popup flow starts: the gacha merchant for shop types 0 and 1, after
			// clearing the crystal merchant state, then the crystal merchant when it has items,
			// then the requested information entry.
			if( masterDataManager.Instance.secretGachaMerchantInfo != null ) {
				if( masterDataManager.Instance.secretGachaMerchantInfo.MerchantShopType == 0 || masterDataManager.Instance.secretGachaMerchantInfo.MerchantShopType == 1 ) {
					masterDataManager.Instance.clearSecretCrystalFujiwaraMerchantInfo();
					masterDataManager.Instance.clearSecretCrystalFujiwaraMerchantResumeInfo();
					StartCoroutine(merchantGachaOpen(1f));
				}
			}else if(masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo != null 
			         && masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.ItemList != null 
			         && masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.ItemList.Count > 0) {
				StartCoroutine(merchantCrystalOpen(1f));
			}else if( m_data != null && m_data.ContainsKey("InfomaationId") ) {
				StartCoroutine(OpenInfo((int)m_data["InfomaationId"]));
			}
		}
	}
	private void OpenForceExchagneSp()
	{
		StartCoroutine(OnForceExchagneSp());
	}
	
	/// <summary>
	/// Waits a frame, then for the button lock, then locks, clears the ForceExchangeSp flag so it
	/// doesn't run again, and calls the exchange API. It does nothing during the tutorial or when
	/// isFriendInviteAvailable is false.
	/// </summary>
	public IEnumerator OnForceExchagneSp()
	{
		if (masterDataManager.Instance.tutorialData.IsTutorial )
		{
			yield break;
		}

		yield return new WaitForEndOfFrame();
		
		if (masterDataManager.Instance.isFriendInviteAvailable())
		{			
			while (isBtnLock)
			{
				yield return new WaitForEndOfFrame();
			}
			
			isBtnLock = true;
			
			SetDark(true);
			
			masterDataManager.Instance.gachaData.ForceExchangeSp = false;
			APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_FORCE_GACHA_SP, this, "ForceExchangeSuccess", "ForceExchangeFail", null, false);
		}
	}
	/// <summary>
	/// With no mana granted the lock is released right away. Otherwise a result modal shows the
	/// exchanged amount and releases the lock when it closes.
	/// </summary>
	void ForceExchangeSuccess()
	{
		if (masterDataManager.Instance.gachaData.ForceExchangeSpMana <= 0)
		{
			UnLockButton(null);
			return;
		}
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		
		Dictionary<string, object> addparam = new Dictionary<string, object>();

		Action TutorialCallBack = null;
		
		addparam.Add( "TutorialCallBack", TutorialCallBack );
		
		// "N0" formats the count with group separators and no decimals, for example 1500 as 1,500
		// in English cultures.
		addparam.Add("ShopResultTitle",UIUtil.Format( UIManager.LocalizeKey("SP_FORCE_EXCHANGE_TITLE"), masterDataManager.Instance.gachaData.ForceExchangeSpNum.ToString("N0")));
		addparam.Add("ManaGetNum", masterDataManager.Instance.gachaData.ForceExchangeSpMana);
		
		UIManager.ShowModal("PopupShopExchange", addparam, UnLockButton );
		
		// The granted mana is reset after the modal is shown, so the result is displayed once.
		masterDataManager.Instance.gachaData.ForceExchangeSpMana = 0;
	}
	void ForceExchangeFail()
	{
		
	}
	
	private void OpenFriendInvite() {
		StartCoroutine( OnFriendInvite() );
	}
	/// <summary>
	/// Shows the invite popup once the button lock is free. UnLockButton runs when it closes, and
	/// IsShowInvite is cleared so PopUpSetting won't open it again.
	/// </summary>
	public IEnumerator OnFriendInvite(){
		if( masterDataManager.Instance.tutorialData.IsTutorial ) yield break;

		yield return new WaitForEndOfFrame();
		
		if( masterDataManager.Instance.isFriendInviteAvailable() ) {
			while( isBtnLock ) {
				yield return new WaitForEndOfFrame();
			}
			
			isBtnLock = true;
			SetDark( true );
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
			
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add( "BgType", 1 );
			UIManager.ShowModal( "PopupInvite", param, UnLockButton );//招待poppu
			masterDataManager.Instance.IsShowInvite = false;
		}
	}
	public void SetDark( bool bDark ) {
		
	}
	
	/// <summary>
	/// Used as the close callback for most modals, and its parameter is ignored. It releases the
	/// lock, turns the header blur back on, and in CM mode puts the header back into its tutorial
	/// halt.
	/// </summary>
	void UnLockButton( Dictionary<string, object> p ) {
		isBtnLock = false;
		SetDark( false );
		Indicator.header.ToggleBlur( true );
		if( isCmGacha ) Indicator.header.TutorialHalt(true,false);
	}

	/// <summary>
	/// After the delay and the lock, the merchant popup opens for shop type 0 as MerchantType 2 or
	/// for shop type 1 as MerchantType 3. Any other type unlocks straight away.
	/// </summary>
	IEnumerator merchantGachaOpen(float _wait) {
		yield return new WaitForSeconds(_wait);
		while( isBtnLock ) {
			yield return new WaitForEndOfFrame();
		}
		bool merchantGachaOpenFlag = false;
		Dictionary<string, object> MerchantParam = new Dictionary<string, object>();
		if( masterDataManager.Instance.secretGachaMerchantInfo.MerchantShopType == 0 ) {
			MerchantParam.Add("MerchantType", 2);
			merchantGachaOpenFlag = true;
		}else if( masterDataManager.Instance.secretGachaMerchantInfo.MerchantShopType == 1 ) {
			MerchantParam.Add("MerchantType", 3);
			merchantGachaOpenFlag = true;
		}
		if( merchantGachaOpenFlag ) {
			isBtnLock = true;
			SetDark( true );
			
			// A Response key means the user accepted. The screen then changes to the gacha machine
			// with the merchant's play count and m_gachaList, so the lock is not released. Without
			// it the lock is released.
			UIManager.ShowModal("PopupMerchant", MerchantParam,(p)=>{
				if(p.ContainsKey("Response")){
					int gachaCnt = (int)p["gachaCount"];
					int minRare = (int)p["minRare"];
					int maxRare = (int)p["maxRare"];
					Dictionary<string, object> gachaMachineMerchantParam = new Dictionary<string, object>();
					gachaMachineMerchantParam.Add("playNum", gachaCnt);
					// The rarity range is passed only when both bounds are positive.
					if(minRare > 0 && maxRare > 0){
						gachaMachineMerchantParam.Add("MinRare", minRare);
						gachaMachineMerchantParam.Add("MaxRare", maxRare);
					}
					gachaMachineMerchantParam.Add("CallBy", "GACHATOP");
					gachaMachineMerchantParam.Add("GachaList", m_gachaList);
					gachaMachineMerchantParam.Add("Price", m_gachaList.Price);
					UIManager.ChangeScreen("ScreenGachaMachine", gachaMachineMerchantParam);
				}else{
					UnLockButton(null);
				}
			});
		}else{
			UnLockButton(null);
		}
	}
	
	/// <summary>
	/// Opens the crystal merchant popup. Resume info is preferred over the initial info, and
	/// ViewType 1 maps to MerchantType 5, 2 to 6. Any other view type sends no MerchantType.
	/// </summary>
	IEnumerator merchantCrystalOpen(float _wait) {
		yield return new WaitForSeconds(_wait);
		while( isBtnLock ) {
			yield return new WaitForEndOfFrame();
		}
		
		Dictionary<string, object> MerchantParam = new Dictionary<string, object>();
		if( masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo != null ) {
			if( masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ViewType == 1 ) {
				MerchantParam.Add("MerchantType", 5);
			}else if( masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ViewType == 2 ) {
				MerchantParam.Add("MerchantType", 6);
			}
		}else if( masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo != null ) {
			if( masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.ViewType == 1 ) {
				MerchantParam.Add("MerchantType", 5);
			}else if( masterDataManager.Instance.secretCrystalFujiwaraMerchantInfo.ViewType == 2 ) {
				MerchantParam.Add("MerchantType", 6);
			}
		}else {
			Debug.LogWarning("FUJIWARAの情報がないよ");
		}
		
		// The lock stays on through the popup and the follow-up API call, and the API callbacks
		// release it.
		isBtnLock = true;
		SetDark( true );
		
		
		// Whenever the popup closes, the second-check API runs. Its success handler may reopen
		// this flow.
		UIManager.ShowModal("PopupMerchant", MerchantParam,(x)=>{
			APIAgent.Instance.Access(APIAccessId.ID.GACHA_FUJIWARA_MERCHANT_SECOND_CHECK, this, "gachaFujiwaraResumeInfoSuccess", "gachaFujiwaraResumeInfoFail",null, true );
		});
	}
	/// <summary>
	/// Unlocks, then reopens the merchant after 0.1 s while the resume info still lists items. This
	/// repeats until the list is empty or missing.
	/// </summary>
	void gachaFujiwaraResumeInfoSuccess(){
		UnLockButton(null);
		if( masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo != null 
		   && masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ItemList != null 
		   && masterDataManager.Instance.secretCrystalFujiwaraMerchantResumeInfo.ItemList.Count > 0){
			StartCoroutine(merchantCrystalOpen(0.1f));
		}
	}
	void gachaFujiwaraResumeInfoFail(){
		UnLockButton(null);
	}
	
	void OnOpenedWithoutList() {
		StartCoroutine( _OnOpenedWithoutList() );
	}
	
	/// <summary>
	/// Runs after every rebuild. It shows the forced information linked to m_gachaList once,
	/// skipping it when the screen was opened from that same information.
	/// </summary>
	IEnumerator _OnOpenedWithoutList() {
		if( m_gachaList == null ){
			yield break;
		}
		if( m_fromInfoId == m_gachaList.ForcePopInfoId ) {
			yield break;
		}
		// The id is matched against the user's information items. A match shows the news popup
		// with UnLockButton as its close callback and reports the opening to the server.
		if( m_gachaList.ForcePopInfoId >= 0 ) {
			for( int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i ++ ) {
				if( masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == m_gachaList.ForcePopInfoId ) {
					Dictionary<string,object> param = new Dictionary<string, object>();
					param.Add("index", i );
					param.Add("noDelay", true );
					UIManager.ShowModal( "PopupNewsInfo", param, UnLockButton );
					APIAccessParameter apiParam = new APIAccessParameter();
					apiParam.m_nInformationId = m_gachaList.ForcePopInfoId;
					apiParam.m_nGachaThemeId = m_gachaList.GachaThemeId;
					
					APIAgent.Instance.Access(APIAccessId.ID.GACHA_FORCE_INFO_OPEN, this, "SuccessInfoOpen", "FailInfoOpen", apiParam);
					// Clearing the id on the GachaList keeps later rebuilds from showing it again.
					m_gachaList.ForcePopInfoId = -1;
					yield break;
				}
			}
		}
	}
	void SuccessInfoOpen() {
	}
	void FailInfoOpen() {
	}
	
	/// <summary>
	/// Shows the news popup for the information id from the screen data, with the default gacha
	/// index of the linked theme attached.
	/// </summary>
	IEnumerator OpenInfo( int _informationId ) {
		yield return new WaitForEndOfFrame();
		for( int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++ ) {
			if( masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == _informationId ) {
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add( "index", i );
				
				// The item's LinkCategoryType is passed as a theme id to find the gacha index.
				int gachaIndex = masterDataManager.Instance.gachaData.GetDefaultIndexByThemeId(masterDataManager.Instance.userEtcData.informationListItems[i].LinkCategoryType);
				data.Add( "GachaIndex", gachaIndex );
				UIManager.ShowModal( "PopupNewsInfo", data, (x)=>{
					// A valid returned GachaIndex becomes selectedThemeId without releasing the
					// lock. An igShowModal key also keeps the lock, and any other result releases
					// it.
					if(x.ContainsKey("GachaIndex") && m_gachaData.gachaLists.ContainsKey( (int)x["GachaIndex"] )) {
						selectedThemeId = (int)x["GachaIndex"];
					}else {
						if(x != null && x.ContainsKey("igShowModal")){
							return;
						}else{
							UnLockButton(x);
						}
					}
				});
				// Opening the item clears loginBonus and marks the item as no longer new.
				masterDataManager.Instance.loginBonus = 0;
				masterDataManager.Instance.userEtcData.informationListItems[i].IsNew = false;
				break;
			}
		}
	}
	#endregion
	/// <summary>
	/// Refreshes VIP card info on every run and simple row under the table. A row can have both
	/// components, and each one is updated.
	/// </summary>
	public void UpdateVipCardInfo()
	{
		if( m_scrollViewSystem == null || m_scrollViewSystem.Table == null ) return;
		ListPartGachaDetailBase[] allPart = m_scrollViewSystem.Table.GetComponentsInChildren< ListPartGachaDetailBase >();
		if( allPart.Length <= 0 ) return;
		foreach( ListPartGachaDetailBase part in allPart ) {
			ListPartGachaDetailRun listPartGachaDetailRun = part.GetComponent< ListPartGachaDetailRun >();
			if( listPartGachaDetailRun != null ) {
				listPartGachaDetailRun.UpdateVipCardInfo();
			}
			ListPartGachaDetailSimple listpartGachaDetailSimple = part.GetComponent< ListPartGachaDetailSimple >();
			if( listpartGachaDetailSimple != null ) {
				listpartGachaDetailSimple.UpdateVipCardInfo();
			}
		}
	}
	/// <summary>
	/// Rebuilds every party pack row's UI, then repositions the table so changed row sizes are laid
	/// out again.
	/// </summary>
	public void UpdatePartyPackInfo() {
		if( m_scrollViewSystem == null || m_scrollViewSystem.Table == null ) return;
		ListPartPartySetDetail[] componentObjects = m_scrollViewSystem.Table.GetComponentsInChildren< ListPartPartySetDetail >();
		
		if( componentObjects.Length <= 0 ) return;
		
		foreach( ListPartPartySetDetail obj in componentObjects ) {
			if( obj != null ) {
				obj.SetUpUI();
			}
		}
		m_scrollViewSystem.Table.Reposition();
	}

	bool IsFetchingArtifactData()
    {
        return m_fetchingArtifact;
    }

	List<ArtifactGachaData> m_ArtifactList = null;
	/// <summary>
	/// Cached list for m_artifactGachaVer, read from ArtifactManager on first access after
	/// ClearArtifactList. A null result is not cached, so the next access asks again.
	/// </summary>
	List<ArtifactGachaData> ArtifactList {
		get {
			if (m_ArtifactList == null)
				m_ArtifactList = Singleton<ArtifactManager>.Instance.GetArtifactGachaDatas(m_artifactGachaVer);
			return m_ArtifactList;
		}
	}

	bool HasArtifactData()
    {
        if (ArtifactList != null && ArtifactList.Count > 0)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// Drops the cache so the next ArtifactList access reads the manager again, for example for a
	/// new gacha version.
	/// </summary>
	void ClearArtifactList()
    {
		m_ArtifactList = null;
    }

    /// <summary>
    /// Sets the fetching flag and requests the artifact list for the current version. Success and
    /// failure both go to ArtifactListFetch, which clears the flag that SetupDetail polls.
    /// </summary>
    void FetchArtifactList()
    {
        m_fetchingArtifact = true;

        var apiParam = new APIAccessParameter();
        apiParam.m_gachaVer = m_artifactGachaVer;
        APIAgent.Instance.Access(APIAccessId.ID.AFGACHA_GET_LIST, this, "ArtifactListFetch", "ArtifactListFetch", apiParam);
    }

    void ArtifactListFetch()
    {
		m_fetchingArtifact = false;
    }

	/// <summary>
	/// Adds artifact rows according to ArtifactManager's gachable state. The only caller passes
	/// m_gachaDetailPartList, so the direct additions and the partList additions go into the same
	/// list.
	/// </summary>
	void AddArtifactListPartData(List<GachaDetailPartData> partList)
	{
		GachaDetailPartData _detailPaetData;
		System.Action<ArtifactGachaData> gachaPlayCallBack;
		System.Action<int> appearListCallBack;
		System.Action requestListApiCallBack;
		
		switch (Singleton<ArtifactManager>.Instance.CheckGachable())
		{
		// Both deny states show a 150 px fixed spacer, an auto spacer at 50% of the spare height
		// and a localized message row. Other gachable states add no rows.
		case ArtifactManager.GACHABLE.DENY_FORCE:
			m_gachaDetailPartList.Add(new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.SPACER_FIXED, this, -1, 150));
			m_gachaDetailPartList.Add(new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.SPACER_AUTO, this, -1, 50));
			string aCanNotUseLocarizeText = UIManager.LocalizeKey("ARTIFACT_GACHA_NOT_USE");
			partList.Add(new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.MESSAGE, this, -1, aCanNotUseLocarizeText));
			break;
		case ArtifactManager.GACHABLE.DENY_SHORTAGE_RANK:
			m_gachaDetailPartList.Add(new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.SPACER_FIXED, this, -1, 150));
			m_gachaDetailPartList.Add(new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.SPACER_AUTO, this, -1, 50));
			string dErrorMessage = UIManager.LocalizeKey("ARTIFACT_GACHA_DISABLE_MESSAGE");
			partList.Add(new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.MESSAGE, this, -1, dErrorMessage));
			break;
		// When allowed, each artifact gacha gets a row, then a banner and a list row follow. With
		// no artifact data, no rows are added here.
		case ArtifactManager.GACHABLE.ALLOW:
			if (HasArtifactData())
			{
				foreach (ArtifactGachaData _Art in ArtifactList)
				{
					// TopViewType 3 uses the pickup layout, and every other value uses the
					// standard artifact row.
					if (_Art.TopViewType == 3)
						_detailPaetData = new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.ARTIFACT_PICKUP, this);
					else
						_detailPaetData = new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.ARTIFACT, this);
					
					// The row gets callbacks that point back into this screen to play, to show the
					// appearance list and to request a refresh.
					gachaPlayCallBack = (ArtifactGachaData d) =>
					{
						OpenArtifactGachaConfirm(d);
					};

					appearListCallBack = (t) =>
					{
						PopupArtifactAppearList(t);
					};

					requestListApiCallBack = () =>
					{
						RefreshArtifactList();
					};
					
					_detailPaetData.param.Add ("afGachaData",_Art);
					_detailPaetData.param.Add ("gachaPlayCallBack",gachaPlayCallBack);
					_detailPaetData.param.Add ("appearListCallBack",appearListCallBack);
					_detailPaetData.param.Add ("requestListApiCallBack",requestListApiCallBack);
					Debug.LogWarning("Adding artifact data to list, theme: " + ((ArtifactGachaData)_detailPaetData.param["afGachaData"]).ThemeId);
					partList.Add(_detailPaetData);
				}
				
				// The first time artifact rows are built, the help page opens, based on a stored
				// flag.
				ForceArtifactHelpCheck();

				partList.Add(new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.COMMON_BANNER, this, -1, ListPartGachaDetailList.VIEW_TYPE.FOR_ARTIFACT));
				partList.Add(new GachaDetailPartData(GACHA_DETAIL_PART_TYPE.LIST, this, -1, ListPartGachaDetailList.VIEW_TYPE.FOR_ARTIFACT));
			}
			break;
		}
	}
	
	void RefreshArtifactList()
	{
	}
	
	/// <summary>
	/// Shows the appearance list for an artifact theme, unless a fetch or play request is in
	/// progress.
	/// </summary>
	public void PopupArtifactAppearList( int _themeId ) {
		if(IsFetchingArtifactData()){
			return;
		}
		Dictionary<string, object> modalParam = new Dictionary<string, object>();
		modalParam.Add( "gachaThemeId", _themeId );
		UIManager.ShowModal( "PopupArtifactGachaAppearList", modalParam );
	}
	
	/// <summary>
	/// Opens the play confirmation for an artifact gacha. SIZE_L entries use the large banner
	/// confirm with no money check. The others check the balance first and go to a shop prompt when
	/// it is too low.
	/// </summary>
	void OpenArtifactGachaConfirm(ArtifactGachaData _afGachaData)
	{
		if(IsFetchingArtifactData()){
			return;
		}

		Debug.LogWarning("Open gacha confirm for theme: " + _afGachaData.ThemeId);
		var viewType = (ArtifactGachaData.TOP_VIEW_TYPE)_afGachaData.TopViewType;

		// The large confirm also receives the confirm texture, and its title keeps any "\n"
		// sequences.
		if (viewType == ArtifactGachaData.TOP_VIEW_TYPE.SIZE_L) {
			ConfirmSizeLAction(_afGachaData);
		} else {
			//残高が足りているかどうかのチェック
			if (!CheckEnoughMoney(_afGachaData))
				return;

			System.Action okCB = () => {
				SetGachaPlayApi(_afGachaData);
			};

			System.Action ngCB = () => {
				CommonCallBack();
			};

			var modalParam = new Dictionary<string, object>();
			modalParam.Add("description", _afGachaData.Description);
			modalParam.Add("priceType", _afGachaData.PriceType);
			modalParam.Add("needMoney", CalcNeedMoney(_afGachaData));
			modalParam.Add("okCb", okCB);
			modalParam.Add("ngCb", ngCB);

			var title = UIUtil.Format(UIManager.LocalizeKey("ARTIFACT_GACHA_CONFIRM_TITLE"), _afGachaData.Name);
			modalParam.Add("title", title.Replace("\\n", string.Empty));
			UIManager.ShowModal("PopupArtifactGachaConfirm", modalParam);
		}
	}
	
	void ConfirmSizeLAction(ArtifactGachaData _afGachaData) {
		System.Action okCB = () =>
		{
			SetGachaPlayApi(_afGachaData);
		};

		System.Action ngCB = () => {
			CommonCallBack();
		};

		var modalParam = new Dictionary<string, object>();
		modalParam.Add("description", _afGachaData.Description);
		modalParam.Add("priceType", _afGachaData.PriceType);
		modalParam.Add("needMoney", CalcNeedMoney(_afGachaData));
		modalParam.Add("okCb", okCB);
		modalParam.Add("ngCb", ngCB);
		modalParam.Add("title", UIUtil.Format(UIManager.LocalizeKey("ARTIFACT_GACHA_CONFIRM_TITLE"), _afGachaData.Name));
		modalParam.Add(PopupArtifactGachaConfirm.KEY_TEX_NEME, _afGachaData.ConfirmTexture);
		
		UIManager.ShowModal("PopupLargeBannerConfirm", modalParam);
	}
	
	private int m_artifactGachaVer;
	private int m_playGachaBoxViewType;

	/// <summary>
	/// Starts an artifact play for the first count option. The fetching flag blocks repeat taps and
	/// other artifact actions until the play callback clears it.
	/// </summary>
	private void SetGachaPlayApi(ArtifactGachaData _afGachaData)
	{
		if(IsFetchingArtifactData()){
			return;
		}
		m_gachaPrice = _afGachaData.Price;
		// Price and box view type are stored here for the success handler and the animation
		// screen.
		m_fetchingArtifact = true;
		m_playGachaBoxViewType = _afGachaData.BoxViewType;
		
		var apiAccessParam = new APIAccessParameter();
		apiAccessParam.m_parameterDictionary = new Dictionary<string, object>();
		apiAccessParam.m_parameterDictionary.Add("gpThemeId", _afGachaData.ThemeId);
		apiAccessParam.m_parameterDictionary.Add("gpPlayCnt", _afGachaData.Counts[0]);
		apiAccessParam.m_gachaVer = m_artifactGachaVer;
		
		APIAgent.Instance.Access(APIAccessId.ID.AFGACHA_PLAY, this, "SuccessArtifactGachaPlay", "FailedArtifactGachaPlay", apiAccessParam);
	}
	/// <summary>
	/// A price of 0 means a free play, so the free-play counter goes down by one before the
	/// animation screen opens with this header.
	/// </summary>
	void SuccessArtifactGachaPlay()
	{
		if( m_gachaPrice == 0 ) {
			masterDataManager.Instance.gachaData.AirtifactFree--;
		}
		m_fetchingArtifact = false;
		Dictionary<string, object> playGachaParam = new Dictionary<string, object>();
		playGachaParam.Add("boxViewType", m_playGachaBoxViewType);
		playGachaParam.Add("GachaHeader", m_gachaHeader);
		UIManager.ChangeScreen("ScreenArtifactGachaAnimation", playGachaParam);
	}

	private int m_gachaPrice = -1;
	void FailedArtifactGachaPlay()
	{
		m_fetchingArtifact = false;
	}
	
	/// <summary>
	/// Compares the cost with crystals for price type 1 or with mana for price type 2, and opens
	/// the matching shop prompt when short. Any other price type logs an error and returns false.
	/// </summary>
	bool CheckEnoughMoney(ArtifactGachaData _afGachaData)
	{
		int needMoney = CalcNeedMoney(_afGachaData);
		var userCrystal = masterDataManager.Instance.userDataInfo.StarPiece;
		var userMana = masterDataManager.Instance.userDataInfo.Gamemoney;

		
		switch (_afGachaData.PriceType)
		{
		case 1:
				if (userCrystal < needMoney)
				{
					PopupCrystalShop(_afGachaData);
					return false;
				}
			break;
		case 2:
	   			if (userMana < needMoney)
				{
					PopupManaShop(_afGachaData, userMana, userCrystal, needMoney);
					return false;
				}
			break;
		default:
			Debug.LogError("CheckEnoughMoney not found priceType");
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Cost is the first count option times the unit price. For example, 10 draws at 300 cost 3000.
	/// </summary>
	int CalcNeedMoney(ArtifactGachaData _afGachaData)
	{
		return _afGachaData.Counts[0] * _afGachaData.Price;
	}
	
	/// <summary>
	/// Asks whether to visit the crystal shop. On success it opens the shop with the needed crystal
	/// amount.
	/// </summary>
	void PopupCrystalShop(ArtifactGachaData _afGachaData)
	{
		var param = new Dictionary<string, object>();
		param.Add("Title", UIManager.LocalizeKey("ERROR_CRYSTAL"));
		param.Add("Message", UIManager.LocalizeKey("QUEST_ITEM_EMPTY_GOTO_SHOP"));
		param.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

		UIManager.ShowModal("ModalMessage", param, (_param) => {
			var result = (string)_param["Response"];
			
			if( result.Equals("success") )
			{
				var needCrystal = CalcNeedMoney(_afGachaData);
				ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, CommonCallBack, CommonCallBack, null, false, true, ShopManager.FromWhrere.NONE,needCrystal, false);
			}
			else
			{
				CommonCallBack();
			}
		});
	}
	
	/// <summary>
	/// Asks whether to visit the mana shop. A successful purchase reopens the confirm, which checks
	/// the balance again.
	/// </summary>
	void PopupManaShop(ArtifactGachaData _afGachaData, int _userMana, int _userCrystal, int _needMoney)
	{
		System.Action successCB = () => { OpenArtifactGachaConfirm(_afGachaData); };
		System.Action cancelCB = () => { CommonCallBack(); };

		var param = new Dictionary<string, object>();
		param.Add("Title", UIManager.LocalizeKey("REQUIRE_MANA_TITLE", "マナが不足しています"));
		param.Add("Message", UIManager.LocalizeKey("QUEST_ITEM_EMPTY_GOTO_SHOP", "SHOPへ移動しますか？"));
		param.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

		UIManager.ShowModal("ModalMessage", param, (x) => {
			if( x.ContainsKey("Response") && ((string)x["Response"]) == "success")
			{
				int needMana = _needMoney;
				ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.MANASHOP, false, successCB, cancelCB, null, false, false, ShopManager.FromWhrere.NONE, needMana, false);
			}
			else
			{
				cancelCB();
			}
		});
	}
	
	void CommonCallBack()
	{
		
	}
	
	/// <summary>
	/// Opens the artifact help page in a web window, using the URL from ArtifactManager.
	/// </summary>
	public void PopupArtifactHint()
	{
		var param = new Dictionary<string, object>();
		param.Add("url" , Singleton<ArtifactManager>.Instance.GetWebViewURL(ArtifactManager.WebViewId.HINT));
		param.Add("title", UIManager.LocalizeKey("ARTIFACT_HELP_TITLE"));
		UIManager.ShowModal("ModalWebWindow", param);
	}
	
	/// <summary>
	/// Shows the help page only while the stored flag is 0, and saves 1 first so later builds skip
	/// it.
	/// </summary>
	void ForceArtifactHelpCheck()
	{
		var flag = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.ARTIFACT_GACHA_DISP) == 0;
		
		if (flag)
		{
			TeldevoPrefs.SetData(TeldevoPrefs.GKEY.ARTIFACT_GACHA_DISP, 1);
			TeldevoPrefs.Save();
			
			PopupArtifactHint();
		}
	}
	
	public void PopupArenaHint()
	{
		var param = new Dictionary<string, object>();
		param.Add("url" , 	Singleton<ArtifactManager>.Instance.GetWebViewURL(ArtifactManager.WebViewId.HINT_ARENA));
		param.Add("title" , UIManager.LocalizeTitleKey("ARTIFACT_HELP_ARENA_TITLE"));
		UIManager.ShowModal("PopupArtifactArenaHint", param);
	}

	/// <summary>
	/// The first row to register wins. Tracking is reset on every rebuild by SetupDetailPartList.
	/// </summary>
	public void SetFreeArtifactTrans(Transform trans)
	{
		if (m_freeArtifactTrans != null)
			return;
		m_freeArtifactTrans = trans;
		m_needFreeArtifactUpdate = true;
	}
	/// <summary>
	/// True from a list fetch or play request until its callback. Artifact actions return early
	/// while it is set.
	/// </summary>
	private bool m_fetchingArtifact;
	/// <summary>
	/// Row transform the free-artifact balloon follows in Update.
	/// </summary>
	private Transform m_freeArtifactTrans;
	/// <summary>
	/// Turns on the balloon alpha update in Update. It is cleared on rebuild and when the tracked
	/// transform is destroyed.
	/// </summary>
	private bool m_needFreeArtifactUpdate;
}
