/*
 * Builds the loading screen shown during a scene transition. StartTransition resets the widgets,
 * reads the requested transition type from its parameters and hands off to one setup routine per
 * mode: multiplayer tips, solo battle with rankings and trophies, championship, collaboration, or
 * the default gacha advert with an event schedule. In the default path SetupSchedule fills the
 * reserved-schedule rows and may replace the transition type, title and schedule-icon parameter
 * from the first open loading-info item. SetupMainImage then applies weighted random overwrite
 * rules and a weighted random pick of an advertised gacha entry. The fields transitionFadeType,
 * m_transitionTypeParameter and m_title carry values between these steps, so where SetupSchedule
 * runs it must come before the setups that read them. FinishTransition clears textures and labels,
 * destroys spawned ranking rows and asks Unity to unload assets that nothing references any more.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mode setups (SetupMultiTips, SetupSoloBattle, SetupChampionshipSchedule, SetupCollabo and
/// most cases of SetupMainImage) switch their own panel on and the other main panels off
/// explicitly. A new main panel therefore has to be switched off in each of them, in
/// FinishTransition and in the NONE case.
/// </summary>
public class TransitionFade : UITransitionComponent
{
	//=========================================================================
	// Displays a title screen with an integrated scheduling system
	//    Players can edit several fields to use the schedule, while monsters
	//    are automatically pulled from the gacha
	// Main Fields
	// 	monsterImage - the actual main image of a monster
	// 	monsterTitle - the subtitle title of a monster (what it's special factor is)
	// 	monsterName - the main title of a monster (it's name)
	//=========================================================================

	/** =====================
	 * member variables
	======================= */
	// for monster
	[HeaderAttribute("For Monster")]
	[SerializeField]
	private GameObject m_monsterDisplay;
	[SerializeField]
	private GameObject m_arenaDisplay;
	[SerializeField]
	private UITexture		monsterImage;
	[SerializeField]
	private UILabel			monsterName;
	[SerializeField]
	private UILabel			monsterTitle;
	[SerializeField]
	private UITexture		m_arenaImage;
	[SerializeField]
	private UILabel			m_arenaTitleLabel;
	[SerializeField]
	private UILabel			m_arenaTextLabel;
	[SerializeField]
	private UITexture		m_gachaBannerTexture;
	[SerializeField]
	private UILabel			m_gachaTimeLabel;
	[SerializeField]
	private GameObject		m_gachaTimeBase;
	[SerializeField]
	private GameObject      m_gachaBottomImageObj;
	[SerializeField]
	private UITexture       m_gachaBottomImageTex;
	[SerializeField]
	private GameObject      m_gachaBottomTextObj;
	[SerializeField]
	private UILabel         m_gachaBottomTextLabel;
    [SerializeField]
    private GameObject      m_overwriteImageObj;
    [SerializeField]
    private UITexture       m_overwriteImageTex;
    [SerializeField]
	private GameObject		m_jobTextObjTop;
	[SerializeField]
	private GameObject		m_jobTextObjBot;
	[SerializeField]
	private UILabel			m_jobTextTop;
	[SerializeField]
	private UILabel			m_jobTextTopShadow;
	[SerializeField]
	private UILabel			m_jobTextBot;
	[SerializeField]
	private UILabel			m_jobTextBotShadow;
	/// <summary>
	/// SetupMainImage turns on the first N entries, where N is the rarity of the picked gacha
	/// entry, and turns the rest off. For example, rarity 3 with five stars activates entries 0 to
	/// 2.
	/// </summary>
	[SerializeField]
	private GameObject[]	rarityStars;
	/// <summary>
	/// Its sprite is chosen by name from the rarity padded to four digits, so rarity 4 selects
	/// ReaityIcon_0004.
	/// </summary>
	[SerializeField]
	private GameObject		rarityBall;
	[SerializeField]
	private GameObject		tipsWrap;
	[SerializeField]
	private GameObject		m_smallBgFrame;
	/// <summary>
	/// SetupSchedule indexes this array directly by a loading-info item's BackgroundId, so position
	/// k must hold the label for background id k. StartTransition blanks every entry before each
	/// transition.
	/// </summary>
	[SerializeField]
	private UILabel[]		m_mainTimeLabels;	// For event, dungeon, limited gacha

	// for schedule
	[HeaderAttribute("For Schedule")]
	[SerializeField]
	private GameObject		m_schedule;
	/// <summary>
	/// Receives the localized reserved-schedule heading each time SetupSchedule finds at least one
	/// scheduled item.
	/// </summary>
	[SerializeField]
	private UILabel			m_scheduledTitle;	// rename this from 'title' because it's the title for the scheduled items

	// Top objects
	[SerializeField]
	private GameObject[]	m_topObjects;
	/// <summary>
	/// The top-row arrays are parallel: slot k of each belongs to the same row. SetupTopObject
	/// bounds the index only by m_topObjects.Length, so the other top arrays must be at least that
	/// long.
	/// </summary>
	[SerializeField]
	private UITexture[]		m_topTextures;
	[SerializeField]
	private UITexture[]		m_topIcons;
	[SerializeField]
	private UITexture[]		m_topBorders;
	[SerializeField]
	private UILabel[]		m_topLabels;
	[SerializeField]
	private UILabel[]		m_topNames;
	// Bottom objects
	[SerializeField]
	private GameObject[]	m_bottomObjects;
	/// <summary>
	/// Bottom-row arrays follow the same parallel layout, bounded only by m_bottomObjects.Length in
	/// SetupBottomObject.
	/// </summary>
	[SerializeField]
	private UITexture[]		m_bottomTextures;
	[SerializeField]
	private UITexture[]		m_bottomIcons;
	[SerializeField]
	private UITexture[]		m_bottomBorders;
	[SerializeField]
	private UILabel[]		m_bottomLabels;
	[SerializeField]
	private UILabel[]		m_bottomNames;
	[SerializeField]
	private GameObject		m_mainEventTriangle;
	/// <summary>
	/// Shows the device's local clock as HH:mm, taken when the schedule is built.
	/// </summary>
	[SerializeField]
	private UILabel			m_currentTimeLabel;
	//for  common
	[SerializeField]
	[HeaderAttribute("For Common")]
	private GameObject		m_bgFrame;
	// for multi
	[HeaderAttribute("For Multi")]
	[SerializeField]
	private GameObject		m_multiDisplay;
	[SerializeField]
	private GameObject		m_multiHostTextObj;
	[SerializeField]
	private UILabel			m_multiHostTextLabel;
	[SerializeField]
	private GameObject		m_multiGuestTextObj;
	[SerializeField]
	private UILabel			m_multiGuestTextLabel;

	// for trophies
	[HeaderAttribute("For Trophies")]
	[SerializeField]
	private UILabel[] 		m_trophyGeneralLabels;
	[SerializeField]
	private UITexture[] 	m_trophyTextures;
	[SerializeField]
	private GameObject 		m_singleTrophyWrap;
	[SerializeField]
	private GameObject 		m_doubleTrophyWrap;
	[SerializeField]
	private UITexture 		m_singleTrophyIcon;
	[SerializeField]
	private UITexture[]		m_doubleTrophyIcon;
	[SerializeField]
	private UILabel 		m_singleTrophyDescription;
	[SerializeField]
	private UILabel[] 		m_doubleTrophyDescription;
	[SerializeField]
	private UILabel 		m_singleTrophyCount;
	[SerializeField]
	private UILabel[] 		m_doubleTrophyCount;

	//for ranking
	[HeaderAttribute("For Ranking")]
	[SerializeField]
	private Transform 		m_trophyLocatorForRanking;
	[SerializeField]
	private GameObject		m_rankingWrap;
	[SerializeField]
	private UITable 		m_rankingTable;
	/// <summary>
	/// This object lives inside m_rankingTable. FinishTransition skips it when destroying rows.
	/// SetupSoloBattle renames it with the next row counter so it sorts between the top rows and
	/// the player's own row.
	/// </summary>
	[SerializeField]
	private GameObject		m_rankingSeperatorLine;
	[SerializeField]
	private UILabel    		m_rankingTitle;
	[SerializeField]
	private UITexture		m_rankingTitleTexture;

	//for championship_ranking
	[HeaderAttribute("For Championship Ranking")]
	[SerializeField]
	private GameObject 		m_championshipRankingWrap;
	[SerializeField]
	private UITable 		m_championshipRankingTable;
	/// <summary>
	/// Kept out of the row cleanup in FinishTransition and renamed in SetupChampionshipBattle the
	/// same way as the solo ranking separator.
	/// </summary>
	[SerializeField]
	private GameObject		m_championshipRankingSeperatorLine;
	[SerializeField]
	private UILabel			m_championshipRankingTitle;

	//for championship_schedule
	[HeaderAttribute("For Championship Schedule")]
	[SerializeField]
	private GameObject		m_championshipScheduleobj;
	[SerializeField]
	private UILabel			m_championshipScheduleTitleLabel;
	[SerializeField]
	private UILabel			m_championshipScheduleLabel;

	[SerializeField]
	private UITexture		m_championshipScheduleTexture;
	[SerializeField]
	private GameObject		m_championshipLogoDefault;
	[SerializeField]
	private GameObject		m_championshipLogoQualifying;
	[SerializeField]
	private GameObject		m_championshipLogoSemiFinal;
	[SerializeField]
	private GameObject		m_championshipLogoFinal;

	
	/// <summary>
	/// These are compared with m_transitionTypeParameter, which holds the ScheduleIcon of the first
	/// open loading-info item. When no valid championship event info exists, a match on one of
	/// these three forces the qualifying, semifinal or final logo and text.
	/// </summary>
	private const int		CHAMPIONSHIP_QUALIFY_ICON		= 7;
	private const int		CHAMPIONSHIP_SEMIFINAL_ICON		= 8;
	private const int		CHAMPIONSHIP_FINAL_ICON			= 9;

	/// <summary>
	/// Floor for the total weight of one overwrite group in SetupMainImage. A positive total below
	/// it is raised to it, so the unused part of the range becomes the chance that the group picks
	/// nothing.
	/// </summary>
	private const int		LOADING_LOT_BASE 				= 100;


	// for Update Banner
	[SerializeField]
	[HeaderAttribute("For Update Banner")]
	private GameObject m_UpdateBannerObj;
	[SerializeField]
	private UITexture m_UpdateBannerTexture;

	// Misc
	private TRANSITION_TYPE	transitionFadeType;		// what type of fade does this use? 
	/// <summary>
	/// SetupSchedule sets this from the first open item's ScheduleIcon, and StartTransition resets
	/// it to 0 on each transition. Only the championship and collaboration setups read it.
	/// </summary>
	private int				m_transitionTypeParameter = 0;
	/// <summary>
	/// Holds the message key of the first open loading-info item and is reset to null on each
	/// transition. When it is set, SetupMainImage localizes it into monsterTitle.
	/// </summary>
	private string			m_title = null;
	/// <summary>
	/// Guards the one-time localization of m_schedule. Nothing in this class resets it, so the
	/// schedule is localized only on the first StartTransition of this instance.
	/// </summary>
	private bool			m_localized = false;
	/// <summary>
	/// SetupMultiTips reads this to choose the host or guest text and the trophy types. It is
	/// refreshed from the parameters only when the type is TIPS_MULTI.
	/// </summary>
	private bool			m_multiHost = false;

	#region Properties

	// 起動時のアップデートバナー表示フラグ
	private bool IsDisplayUpdateBanner
	{
		get
		{
			// All three flags must hold. StartTransition clears isInitialLoading at its end, so
			// after one transition this reads false unless that flag is set again.
			return (masterDataManager.Instance.HasUpdateInfo &&
				    masterDataManager.Instance.UpdateInfoIsNew &&
				    masterDataManager.Instance.isInitialLoading);
		} 
	}

	#endregion Properties

	#region Unity

	private void Awake()
	{
		Init();
	}

	#endregion Unity

	#region UITransitionComponent

	// override
	public override void StartTransition(Dictionary<string, object> passingParameters = null)
	{
		// The incoming parameters are not forwarded to the base call; they are only read in this
		// method.
		base.StartTransition();

		// スピナー表示
		UIManager.ShowOverlay("SpinnerBottomLeft");
		
		if (m_localized == false)
		{
			m_localized = true;
			UIUtil.LocalizeObject(m_schedule);
		}

		// Per-transition state is reset first because SetupSchedule overwrites these only when an
		// open item qualifies. Without the reset, a previous transition's title or icon parameter
		// would carry into this one.
		m_transitionTypeParameter = 0;
		m_title = null;
		m_gachaTimeLabel.text = string.Empty;

		// defaults this to 0 and let's us set what happens afterwards
		transitionFadeType = UITransitionComponent.TRANSITION_TYPE.MONSTER;

		// Some objects need to be containable, so we need to turn this off for times when it's off by default
		for(int i = 0; i < m_mainTimeLabels.Length; i++)
		{
			m_mainTimeLabels[i].text = string.Empty;
		}

		// Turn off the trophy objects because not all transaction types use them
		m_singleTrophyWrap.SetActive(false);
		m_doubleTrophyWrap.SetActive(false);

		// Turn off ranking objects
		m_rankingWrap.SetActive(false);
		m_championshipRankingWrap.SetActive(false);

		// Turn off Update Banner
		UIUtil.SetActive(m_UpdateBannerObj, false);

		m_mainEventTriangle.SetActive(false);

		m_bgFrame.SetActive(false);
		m_smallBgFrame.SetActive(false);

		// Make sure a transition type was passed or we'll just go with the default
		if( passingParameters != null && passingParameters.ContainsKey("transitionType") )
		{
			// The stored object is unboxed as an int before the enum conversion, so a boxed long
			// or string, for example, throws InvalidCastException here. When the key is absent,
			// the type stays MONSTER.
			transitionFadeType = ( TRANSITION_TYPE )(int)passingParameters["transitionType"];
		}

		// TIPS_MULTI, SOLO_BATTLE, CHAMPIONSHIP, CHAMPIONSHIP_SCHEDULE and COLLABO each use a
		// dedicated setup and skip SetupMainImage. The overwrite rules and gacha advert therefore
		// apply only to the remaining types.
		if( transitionFadeType == UITransitionComponent.TRANSITION_TYPE.TIPS_MULTI )
		{
			// Defaults to guest whenever multiHost is absent, so a host flag from an earlier
			// transition is not reused.
			m_multiHost = false;
			if( passingParameters != null && passingParameters.ContainsKey("multiHost") )
			{
				m_multiHost = (bool)passingParameters["multiHost"];
			}
			SetupMultiTips();
		}
		else if( transitionFadeType == UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE )
		{
			SetupSoloBattle();
		}
		else if( transitionFadeType == UITransitionComponent.TRANSITION_TYPE.CHAMPIONSHIP )
		{
			// SetupSchedule runs first with -1 so that any qualifying open item sets
			// m_transitionTypeParameter. SetupChampionshipSchedule then reads it to choose a round
			// when the championship event info is not valid. The transitionFadeType that
			// SetupSchedule may set is not read again on this path.
			SetupSchedule( -1 );
			SetupChampionshipSchedule();
		}
		else if( transitionFadeType == UITransitionComponent.TRANSITION_TYPE.CHAMPIONSHIP_SCHEDULE )
		{
			SetupSchedule( -1 );
			SetupChampionshipSchedule();
		}
		else if( transitionFadeType == UITransitionComponent.TRANSITION_TYPE.COLLABO )
		{
			// The same order applies here, because SetupCollabo reads m_transitionTypeParameter
			// and may fall back to SetupChampionshipSchedule.
			SetupSchedule( -1 );
			SetupCollabo();
		}
		else
		{
			// Only the presence of the startingScreen key matters: the screen number itself comes
			// from loadingInfo, and -1 means no forced screen. When the update banner is shown
			// instead, SetupSchedule is skipped, so m_title and m_transitionTypeParameter keep
			// their reset values going into SetupMainImage.
			int startingScreen = -1;
			if( passingParameters != null && passingParameters.ContainsKey("startingScreen") &&
				masterDataManager.Instance.loadingInfo != null )
			{
				startingScreen = masterDataManager.Instance.loadingInfo.GetStartingScreen();
			}

			// タイトルを更新した後の初回起動かどうか
			if( IsDisplayUpdateBanner )
			{
				// 更新バナーを表示
				SetupUpdateBanner();
			}
			else
			{
				// 通常ローディング情報を表示
				SetupSchedule( startingScreen );
			}

			// for Monster info load
			SetupMainImage( startingScreen );
		}

		// This is cleared last because IsDisplayUpdateBanner and the ONLY_START and WITHOUT_START
		// filtering in SetupMainImage both read it during this call. Later transitions see it
		// false unless it is set again.
		masterDataManager.Instance.isInitialLoading = false;
	}

	public override void FinishTransition()
	{
		// Dropping the texture references here lets the Resources.UnloadUnusedAssets call at the
		// end of the method release them. Any new texture field assigned during setup needs
		// clearing here as well.
		monsterImage.mainTexture = null;
		m_arenaImage.mainTexture = null;

		m_arenaTextLabel.text = string.Empty;
		m_arenaTextLabel.IsLocalized = false;

		m_arenaTitleLabel.text = string.Empty;
		m_arenaTitleLabel.IsLocalized = false;

		m_multiHostTextLabel.text = string.Empty;
		m_multiHostTextLabel.IsLocalized = false;

		m_multiGuestTextLabel.text = string.Empty;
		m_multiGuestTextLabel.IsLocalized = false;

		monsterTitle.text = string.Empty;
		monsterName.text = string.Empty;
		for(int i = 0; i < m_topNames.Length; i++)
		{
			m_topNames[i].text = string.Empty;
		}
		for(int i = 0; i < m_bottomNames.Length; i++)
		{
			m_bottomNames[i].text = string.Empty;
		}
		for(int i = 0; i < m_topTextures.Length; i++)
		{
			m_topTextures[i].mainTexture = null;
		}
		for(int i = 0; i < m_bottomTextures.Length; i++)
		{
			m_bottomTextures[i].mainTexture = null;
		}
		for(int i = 0; i < m_topIcons.Length; i++)
		{
			m_topIcons[i].mainTexture = null;
		}
		for(int i = 0; i < m_bottomIcons.Length; i++)
		{
			m_bottomIcons[i].mainTexture = null;
		}

		// The panels are switched off so the next StartTransition starts from a hidden state; each
		// setup turns on only the panel it needs.
		m_monsterDisplay.SetActive(false);
		m_arenaDisplay.SetActive(false);
		tipsWrap.SetActive(false);
		m_schedule.SetActive(false);
		m_multiDisplay.SetActive(false);
		m_gachaBottomTextObj.SetActive(false);
		m_gachaBottomImageObj.SetActive(false);
		m_overwriteImageObj.SetActive(false);

		m_singleTrophyCount.text = string.Empty;
		m_singleTrophyDescription.text = string.Empty;
		m_singleTrophyIcon.mainTexture = null;

		// Both double-trophy slots are addressed by fixed index, so the three double-trophy arrays
		// need at least two elements each.
		m_doubleTrophyCount[0].text = string.Empty;
		m_doubleTrophyDescription[0].text = string.Empty;
		m_doubleTrophyIcon[0].mainTexture = null;

		m_doubleTrophyCount[1].text = string.Empty;
		m_doubleTrophyDescription[1].text = string.Empty;
		m_doubleTrophyIcon[1].mainTexture = null;

		for(int i = 0; i < m_trophyGeneralLabels.Length; i++)
		{
			m_trophyGeneralLabels[i].text = string.Empty;
			m_trophyGeneralLabels[i].IsLocalized = false;
		}
		foreach( UITexture trophyTexture in m_trophyTextures ) 
		{
			trophyTexture.mainTexture = null;
		}

		m_rankingTitleTexture.mainTexture = null;
		m_rankingTitleTexture.gameObject.SetActive(false);

		// Rows spawned by LoadCommonWidget are destroyed, while the separator belongs to the table
		// and survives for reuse. Unity defers Destroy to the end of the frame, so removing
		// children while iterating the transform does not disturb this loop.
		foreach( Transform t in m_rankingTable.transform ) 
		{
			// keep separator around as well
			if( t.gameObject != m_rankingSeperatorLine ) 
			{
				GameObject.Destroy( t.gameObject );
			}
		}

		foreach( Transform t in m_championshipRankingTable.transform ) 
		{
			// keep separator around as well
			if( t.gameObject != m_championshipRankingSeperatorLine ) 
			{
				GameObject.Destroy( t.gameObject );
			}
		}
	
		m_championshipScheduleTexture.mainTexture = null;
		m_championshipScheduleLabel.text = string.Empty;
		m_championshipScheduleTitleLabel.text = string.Empty;
		
		m_championshipScheduleobj.SetActive( false );

		// This runs after every reference above is cleared, so textures used only by this screen
		// can be unloaded. The call is asynchronous in Unity and nothing here waits for it.
		Resources.UnloadUnusedAssets();
	}
	#endregion UITransitionComponent

	#region private methods

	// セットアップ アップデートバナー表示
	private void SetupUpdateBanner()
	{
		// Returns quietly when either widget is unassigned or the texture cannot be found, leaving
		// the banner hidden as StartTransition set it.
		if( m_UpdateBannerObj == null )		{ return; }
		if( m_UpdateBannerTexture == null )	{ return; }

		// テクスチャ取得
		Texture tex = AssetManager.Title.GetTexture("Bnr_update_2");
		if( tex == null ) { return; }

		UIUtil.SetActive( m_UpdateBannerObj, true );
		m_UpdateBannerTexture.mainTexture = tex;
	}

	/// <summary>
	/// Fills the reserved-schedule rows. As a side effect it may replace transitionFadeType,
	/// m_transitionTypeParameter and m_title from the first open item. A startingScreen of -1 or
	/// lower means no forced screen.
	/// </summary>
	private void SetupSchedule( int startingScreen )
	{
		// Without loading info nothing is overwritten, so the type chosen by StartTransition
		// stands.
		if( masterDataManager.Instance.loadingInfo == null ) 
		{
			m_schedule.SetActive( false );
			return;
		}
		
		//Set Main_Event
		List<LoadingInfoItem> openItems = masterDataManager.Instance.loadingInfo.GetAllOpenItems();
		List<LoadingInfoItem> scheduledItems = masterDataManager.Instance.loadingInfo.GetAllScheduledItems();
		if(openItems.Count > 0)
		{
			// Only the first open item is considered, and only when its MessagePriority is
			// positive, so the order of the open list decides which event drives the screen.
			LoadingInfoItem item = openItems[0];
			if(item.MessagePriority > 0)
			{
				// With a forced startingScreen, the item applies only when its BackgroundId equals
				// that screen or is 2. Otherwise it is ignored, and SetupMainImage later applies
				// startingScreen itself.
				if (startingScreen <= -1 || item.BackgroundId == startingScreen || item.BackgroundId == 2)
				{
					// Move this here so these screens can be overridden by startingScreen
					try { transitionFadeType = (UITransitionComponent.TRANSITION_TYPE)item.BackgroundId;
						m_transitionTypeParameter = item.ScheduleIcon;
					} catch( Exception e ) { Debug.LogWarning( e.Message ); }

					// m_title holds a localization key, not display text; SetupMainImage passes it
					// to LocalizeKey.
					m_title = item.Message;
					
					// The end time goes to the label whose index equals BackgroundId, when such a
					// label exists. For example, BackgroundId 3 fills m_mainTimeLabels[3] only if
					// the array has at least four non-null entries up to that index.
					if (item.BackgroundId < m_mainTimeLabels.Length && m_mainTimeLabels[item.BackgroundId] != null)
					{
						m_mainTimeLabels[item.BackgroundId].text = item.EndTimeToString();
					}
				}
			}
		}

		// The schedule is hidden when nothing is reserved, even if an open item above changed the
		// transition type.
		if(scheduledItems.Count <= 0)
		{
			m_schedule.SetActive(false);
			return;
		}

		m_scheduledTitle.text = UIManager.LocalizeTitleKey("SCHEDULE_ITEM_RESERVED");
		m_schedule.SetActive(true);
		// This uses local time from DateTime.Now, while EndTimeString compares against UTC.
		m_currentTimeLabel.text = System.DateTime.Now.ToString("HH:mm");

		// Every row is hidden first so slots from an earlier transition do not stay visible.
		// SetupBottomObject also treats a slot whose activeSelf is false as free.
		for(int topIndex = 0; topIndex < m_topObjects.Length; topIndex++)
		{
			m_topObjects[topIndex].SetActive(false);
		}
		for(int botIndex = 0; botIndex < m_bottomObjects.Length; botIndex++)
		{
			m_bottomObjects[botIndex].SetActive(false);
		}
		// i is a single slot counter shared by the top and bottom rows, and it advances only when
		// a setup call returns true. Example with items TOP, TOP, BOTTOM: the tops fill top slots
		// 0 and 1 and i becomes 2. The BOTTOM item then finds bottom slot 1 inactive, fills slot 1
		// instead and returns false, leaving i at 2, so bottom slot 0 stays empty.
		int i = 0;
		foreach(LoadingInfoItem item in scheduledItems)
		{
			bool set = true;
			if (item.DisplayPosition == (int)LoadingInfoItem.DISPLAY_POSITION.TOP)
			{
				set = SetupTopObject(i, item);
			}
			else
			{
				set = SetupBottomObject(i, item);
			}

			if (set)
			{
				i++;
			}
		}
	}

	/// <summary>
	/// Turns a Unix timestamp in seconds into the gacha countdown text. An end 3 days and 5 hours
	/// away gives Days 3 and the days format. One 20 hours away, or already past, gives Days 0 or
	/// less, so the local end time is shown as HH:mm. One 400 days away returns an empty string,
	/// which makes the caller hide m_gachaTimeBase.
	/// </summary>
	string EndTimeString(int endTime)
	{
		// The epoch value has DateTimeKind.Unspecified. Subtraction ignores kind, and ToLocalTime
		// below treats an unspecified time as UTC, so the text shows the local clock time of the
		// UTC end instant.
		System.DateTime cmpDate = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		System.DateTime endDate = cmpDate.AddSeconds(endTime);
		System.TimeSpan difference = endDate - System.DateTime.UtcNow;
		if (difference.Days > 0)
		{
			// 1年以内はXX日のみ　それ以外は空白表示を返す
			if (difference.Days < 365)
			{
				return string.Format(UIManager.LocalizeKey("SCHEDULE_ITEM_OPEN_DAYS", "あと{0}日"), difference.Days);
			}
			return string.Empty;
		}
		endDate = endDate.ToLocalTime();
		return string.Format(UIManager.LocalizeKey("SCHEDULE_ITEM_OPEN", "{0}まで"), endDate.ToString("HH:mm"));
	}

	/// <summary>
	/// Fills top slot index with either the item's monster icon, with the border shown, or its
	/// schedule icon, with the border hidden, plus the name and start time. It returns false
	/// without touching anything when index is outside m_topObjects.
	/// </summary>
	private bool SetupTopObject(int index, LoadingInfoItem item, bool checkPrevious = true)
	{
		if (index >= 0 && index < m_topObjects.Length)
		{
			m_topObjects[index].SetActive(true);
			if (item.MonsterId > 0)
			{
				m_topBorders[index].gameObject.SetActive(true);
				MonsterManager.SetMonsterIconTexture(item.MonsterId, m_topTextures[index]);
				m_topTextures[index].gameObject.SetActive(true);
				m_topIcons[index].gameObject.SetActive(false);
			}
			else
			{
				m_topBorders[index].gameObject.SetActive(false);
				SetScheduleIcon(item.ScheduleIcon, m_topIcons[index]);
				m_topTextures[index].gameObject.SetActive(false);
				m_topIcons[index].gameObject.SetActive(true);
			}
			m_topNames[index].text = item.Name;
			m_topLabels[index].text = item.StartTimeToString();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Bottom-row variant of SetupTopObject with one extra rule. When the slot just before index is
	/// still inactive, the item goes there instead and false is returned, so the shared counter in
	/// SetupSchedule does not advance. The recursive call passes checkPrevious as false, so an item
	/// moves back at most one slot.
	/// </summary>
	private bool SetupBottomObject(int index, LoadingInfoItem item, bool checkPrevious = true)
	{
		int prevIndex = index - 1;
		if (checkPrevious &&
			prevIndex >= 0 && prevIndex < m_bottomObjects.Length && m_bottomObjects[prevIndex].activeSelf == false)
		{
			// 前にレイアウトが表示されていなかったら前のレイアウトを設定
			SetupBottomObject(prevIndex, item, false);
			// 設定したら終了（次の行で表示）
			return false;
		}
		if (index >= 0 && index < m_bottomObjects.Length)
		{
			m_bottomObjects[index].SetActive(true);
			if (item.MonsterId > 0)
			{
				m_bottomBorders[index].gameObject.SetActive(true);
				MonsterManager.SetMonsterIconTexture(item.MonsterId, m_bottomTextures[index]);
				m_bottomTextures[index].gameObject.SetActive(true);
				m_bottomIcons[index].gameObject.SetActive(false);
			}
			else
			{
				m_bottomBorders[index].gameObject.SetActive(false);
				SetScheduleIcon(item.ScheduleIcon, m_bottomIcons[index]);
				m_bottomTextures[index].gameObject.SetActive(false);
				m_bottomIcons[index].gameObject.SetActive(true);
			}
			m_bottomNames[index].text = item.Name;
			m_bottomLabels[index].text = item.StartTimeToString();
			return true;
		}
		return false;
	}

	private void SetScheduleIcon(int iconId, UITexture ut)
	{
		// A non-positive id only disables the widget. Any earlier mainTexture stays assigned but
		// is not shown.
		if (iconId <= 0)
		{
			ut.enabled = false;
			return;
		}

		Texture t = null;
		// The id is padded to two digits, so id 7 loads ScheduleIcon_07 and id 123 loads
		// ScheduleIcon_123. A missing asset disables the widget.
		string assetName = "ScheduleIcon_" + iconId.ToString("D2");
		t = AssetManager.LoadGameObject( "Images/GeneralIcons/GeneralIcons", assetName, typeof(Texture), false, false, false, false, null ) as Texture;
		if (t != null)
		{
			ut.mainTexture = t;
			ut.enabled = true;
		}
		else
		{
			ut.enabled = false;
		}

	}

	// ガチャ情報取得
	private int GetAdvertiseGachaIndex()
	{
		// Chooses which gacha the advert shows and returns its key in gachaLists. It returns -1
		// when there is no gacha data or no top-monster entries the player lacks; SetupMainImage
		// then looks that value up as a key.
		if( masterDataManager.Instance.gachaData == null || 
			masterDataManager.Instance.gachaData.GetGachaTopMonsterNotHave().Count <= 0 ) 
		{
			return -1;
		}
		Dictionary<int, List<GachaTopMonster>> data = masterDataManager.Instance.gachaData.GetGachaTopMonsterNotHave();
		List<int> typeList = new List<int>();

		// Server-provided ids are added to the same list as the fixed categories and are compared
		// against each gacha's GachaType. typeList is used only for membership, so its order does
		// not rank candidates.
		if( masterDataManager.Instance.gachaData.loadingGachaThemeList != null && masterDataManager.Instance.gachaData.loadingGachaThemeList.Length > 0 )
		{
			// サーバから強制的に表示予約されているものは最優先
			foreach( int id in masterDataManager.Instance.gachaData.loadingGachaThemeList )
			{
				typeList.Add( id );
			}
		}

		// These fixed categories are always eligible, in addition to any server-provided ids.
		typeList.Add( (int)GachaData.GachaCategory.fmgacha );
		typeList.Add( (int)GachaData.GachaCategory.limited );
		typeList.Add( (int)GachaData.GachaCategory.present );
		typeList.Add( (int)GachaData.GachaCategory.fixGacha );
		typeList.Add( (int)GachaData.GachaCategory.pickup );
		typeList.Add( (int)GachaData.GachaCategory.PickUpFriendly );

		// This default Rare index stands when no eligible gacha has a not-owned entry.
		int index = masterDataManager.Instance.gachaData.GetDefaultIndex( GachaData.GachaCategory.Rare, true );
		
		// The first gachaLists entry, in enumeration order, whose type is eligible and whose key
		// exists in the not-owned top-monster map wins.
		foreach( KeyValuePair<int, GachaList> pair in masterDataManager.Instance.gachaData.gachaLists )
		{
			if( !typeList.Contains( (int)pair.Value.GachaType ) )
			{
				continue;
			}

			if( !data.ContainsKey(pair.Key) ) {
				continue;
			}

			index = pair.Key;
			break;
		}
		// A non-negative LoginForceThemeId overrides every choice above, even a gacha with no
		// not-owned entries.
		if( masterDataManager.Instance.gachaData.LoginForceThemeId > -1 ) {
			index = masterDataManager.Instance.gachaData.LoginForceThemeId;
		}
		return index;
	}

	/// <summary>
	/// Decides the final screen type for the default path and builds it. It applies startingScreen,
	/// draws overwrite rules from loading info that may switch the type, and drops the monster
	/// overlay types when no rarity weights exist. It then fills the chosen panel; monster types
	/// get a weighted draw over the advertised gacha's top entries.
	/// </summary>
	private void SetupMainImage(int startingScreen)
	{
		// A forced startingScreen replaces the type chosen by StartTransition or SetupSchedule,
		// unless that type is already NONE.
		if( startingScreen > -1 && transitionFadeType != UITransitionComponent.TRANSITION_TYPE.NONE ) {
			try { 
				UITransitionComponent.TRANSITION_TYPE targetType = (UITransitionComponent.TRANSITION_TYPE)startingScreen;
				transitionFadeType = targetType;
			} catch( Exception e ) { 
				Debug.LogWarning( e.Message );
				transitionFadeType = UITransitionComponent.TRANSITION_TYPE.MONSTER;
			}
		}

		// Computed once here because both the overwrite filters and the monster draw below depend
		// on it.
		int advertiseGachaIndex = GetAdvertiseGachaIndex();

		///////////////////////////////////////
		// Overwrite transition type and image
		UITransitionComponent.TRANSITION_OVERWRITE_TYPE currentType = UITransitionComponent.TRANSITION_OVERWRITE_TYPE.NONE;
		// Overwrite types are combined with bitwise AND below, so they act as flags.
		// beforeTransitionFadeType keeps the type from before any overwrite for the ARENA rule.
		// Types with no case, such as NONE, leave currentType at NONE.
		UITransitionComponent.TRANSITION_TYPE beforeTransitionFadeType = transitionFadeType;
		switch( transitionFadeType )
		{
		case UITransitionComponent.TRANSITION_TYPE.MONSTER:
			currentType = UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER;
			break;
		case UITransitionComponent.TRANSITION_TYPE.ARENA:
		case UITransitionComponent.TRANSITION_TYPE.CHAMPIONSHIP:
		case UITransitionComponent.TRANSITION_TYPE.CHAMPIONSHIP_SCHEDULE:
			currentType = UITransitionComponent.TRANSITION_OVERWRITE_TYPE.ARENA;
			break;
		case UITransitionComponent.TRANSITION_TYPE.MONSTER_TEXT:
			currentType = UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER_TEXT;
			break;
		case UITransitionComponent.TRANSITION_TYPE.MONSTER_IMAGE:
			currentType = UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER_IMAGE;
			break;
		case UITransitionComponent.TRANSITION_TYPE.IMAGE_SCHEDULE:
			currentType = UITransitionComponent.TRANSITION_OVERWRITE_TYPE.IMAGE_SCHEDULE;
			break;
		case UITransitionComponent.TRANSITION_TYPE.TIPS:
		case UITransitionComponent.TRANSITION_TYPE.TIPS_MULTI:
		case UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE:
		case UITransitionComponent.TRANSITION_TYPE.COLLABO:
			currentType = UITransitionComponent.TRANSITION_OVERWRITE_TYPE.OTHER;
			break;
		}

		// Before transition type
		LoadingOverwriteItem selectedItem = null;
		// Overwrite items come grouped under int keys. Each group runs its own weighted draw, and
		// a pick from one group can either end the loop or change the type that the next group is
		// filtered against.
		Dictionary<int, List<LoadingOverwriteItem>> allItems = masterDataManager.Instance.loadingInfo != null ? masterDataManager.Instance.loadingInfo.GetAllLoadingOverwriteItems() : null;
		if (allItems != null)
		{
			Dictionary<int, LoadingOverwriteItem> hitItems = new Dictionary<int, LoadingOverwriteItem>();

			foreach (KeyValuePair<int, List<LoadingOverwriteItem>> pair in allItems)
			{
				// maxLot is a running total of Lot values, and each hit is stored under the total
				// reached after adding it, so the keys are cumulative upper bounds. Example:
				// qualifying lots 30, 0 and 20 give totals 30, 30 and 50. The zero-lot item
				// collides with key 30 and is not stored, leaving keys 30 and 50.
				int maxLot = 0;
				hitItems.Clear();
				for (int i = 0; i < pair.Value.Count; i++)
				{
					// 初回起動時には一度もローカルでガチャを引いたことがないけど強制でガチャ引け！
					if (pair.Value[i].Priority <= 0 &&
						masterDataManager.Instance.gachaData != null &&
						masterDataManager.Instance.gachaData.GetRunGachaLocalHistory(advertiseGachaIndex) == false &&
						((int)currentType & ((int)UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER |
											 (int)UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER_TEXT |
											 (int)UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER_IMAGE)) != 0)
					{
						// 強制的なので立ち絵チュートリアル
						LoadingOverwriteItem loadingItem = new LoadingOverwriteItem();
						// A synthetic item is built when an item has Priority 0 or less, gacha
						// data exists, the advertised gacha has no local run history, and the
						// current type carries a monster flag. It copies only the source item's
						// time window, is stored under key 0 and ends the group's scan. This check
						// runs before the validity-window check below, so an item outside its
						// active period can still trigger it.
						loadingItem.BeforeTypes = 1;
						loadingItem.AfterType = 3;
						loadingItem.Text = string.Empty;
						loadingItem.AdditionalBeforeType = UITransitionComponent.TRANSITION_ADDITIONAL_BEFORE_TYPE.ALL;
						loadingItem.StartTime = pair.Value[i].StartTime;
						loadingItem.EndTime = pair.Value[i].EndTime;
						loadingItem.GachaThemeId = 0;
						loadingItem.LogicContinue = false;
						loadingItem.Lot = 0;
						loadingItem.Priority = 0;
						hitItems.Add(0, loadingItem);
						break;
					}

					if (pair.Value[i].GetState() != LoadingOverwriteItem.OVERWRITE_TYPE.NORMAL)
					{
						// 有効期間外
						continue;
					}
					// An item bound to a gacha theme applies only when its GachaThemeId equals the
					// advertised gacha index; 0 or less means any gacha.
					if (pair.Value[i].GachaThemeId > 0 && pair.Value[i].GachaThemeId != advertiseGachaIndex)
					{
						// ガチャをひいたらローカルに保持しているテーマIDとは違うので対象外
						continue;
					}

					if ((pair.Value[i].BeforeTypes & (int)currentType) == 0)
					{
						// タイプが違う（予約できる終了直前のタイプと予約する終了後のタイプ）
						continue;
					}

					// WITHOUT_MONSTER items are excluded whenever the current type carries any of
					// the three monster flags.
					if (((int)currentType & ((int)UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER |
											 (int)UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER_TEXT |
											 (int)UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER_IMAGE)) > 0 &&
						pair.Value[i].AdditionalBeforeType == UITransitionComponent.TRANSITION_ADDITIONAL_BEFORE_TYPE.WITHOUT_MONSTER)
					{
						// 今回の表示中にガチャを引いたらDisable
						continue;
					}

					// On the first transition after initial loading, WITHOUT_START items are
					// dropped. On later transitions, ONLY_START items are dropped instead. Other
					// AdditionalBeforeType values pass either way.
					if (masterDataManager.Instance.isInitialLoading)
					{
						if (pair.Value[i].AdditionalBeforeType == UITransitionComponent.TRANSITION_ADDITIONAL_BEFORE_TYPE.WITHOUT_START)
						{
							// 初回起動以外が設定だったら無視
							continue;
						}
					}
					else
					{
						if (pair.Value[i].AdditionalBeforeType == UITransitionComponent.TRANSITION_ADDITIONAL_BEFORE_TYPE.ONLY_START)
						{
							// 初回起動が設定だったら無視
							continue;
						}
					}

					maxLot += pair.Value[i].Lot;
					if (hitItems.ContainsKey(maxLot) == false)
					{
						hitItems.Add(maxLot, pair.Value[i]);
					}
				}

				if (hitItems.Count > 0)
				{
					// LOTの上限が100を基準とするのではここを制御する
					maxLot = maxLot > 0 && maxLot < LOADING_LOT_BASE ? LOADING_LOT_BASE : maxLot;
					// After the clamp, a draw in [0, maxLot) picks the first hit whose key exceeds
					// it. Example: keys 30 and 50 give maxLot 50, which is raised to 100. A draw
					// of 0–29 picks the first item, 30–49 the second, and 50–99 nothing. With
					// maxLot 0 the draw is -1, so the hit stored at key 0 is taken.
					int rnd = maxLot > 0 ? UnityEngine.Random.Range(0, maxLot) : -1;
					// The walk treats hits as ascending by key; they were added in ascending order
					// because the totals only grow.
					foreach (KeyValuePair<int, LoadingOverwriteItem> hit in hitItems)
					{
						if (rnd >= hit.Key)
						{
							continue;
						}
						
						// Set Hit Transition Fade type
						selectedItem = hit.Value;
						break;
					}

					// selectedItem is declared outside the group loop. A miss here therefore skips
					// the group only when no earlier group picked anything; otherwise the earlier
					// pick is kept and applied again below.
					if (selectedItem == null)
					{
						continue;
					}

					// AfterType is cast to the overwrite flag enum. A value matching no case
					// leaves transitionFadeType unchanged.
					switch ((UITransitionComponent.TRANSITION_OVERWRITE_TYPE)selectedItem.AfterType)
					{
					case UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER:
						transitionFadeType = UITransitionComponent.TRANSITION_TYPE.MONSTER;
						break;
					case UITransitionComponent.TRANSITION_OVERWRITE_TYPE.ARENA:
						// An ARENA result keeps an arena-family type that was in effect before the
						// overwrite, and otherwise becomes CHAMPIONSHIP_SCHEDULE.
						switch (beforeTransitionFadeType)
						{
						case UITransitionComponent.TRANSITION_TYPE.CHAMPIONSHIP:
						case UITransitionComponent.TRANSITION_TYPE.CHAMPIONSHIP_SCHEDULE:
						case UITransitionComponent.TRANSITION_TYPE.ARENA:
							transitionFadeType = beforeTransitionFadeType;
							break;
						default:
							transitionFadeType = UITransitionComponent.TRANSITION_TYPE.CHAMPIONSHIP_SCHEDULE;
							break;
						}
						break;
					case UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER_TEXT:
						transitionFadeType = UITransitionComponent.TRANSITION_TYPE.MONSTER_TEXT;
						break;
					case UITransitionComponent.TRANSITION_OVERWRITE_TYPE.MONSTER_IMAGE:
						transitionFadeType = UITransitionComponent.TRANSITION_TYPE.MONSTER_IMAGE;
						break;
					case UITransitionComponent.TRANSITION_OVERWRITE_TYPE.IMAGE_SCHEDULE:
						transitionFadeType = UITransitionComponent.TRANSITION_TYPE.IMAGE_SCHEDULE;
						break;
					}

					// LogicContinue false stops processing further groups. True carries the new
					// type forward as currentType, so the next group's BeforeTypes and monster
					// checks test against it.
					if (selectedItem.LogicContinue == false)
					{
						break;
					}
					currentType = (UITransitionComponent.TRANSITION_OVERWRITE_TYPE)selectedItem.AfterType;
				}
			}
		}

		////////////////////
		// SET TYPE and INFO
		if (transitionFadeType == 0 ||
			transitionFadeType == UITransitionComponent.TRANSITION_TYPE.MONSTER_IMAGE ||
			transitionFadeType == UITransitionComponent.TRANSITION_TYPE.MONSTER_TEXT)
		{
			// This covers the zero-valued type and the two monster overlay types. Without rarity
			// weights in loading info no gacha entry could be drawn, so the screen falls back to
			// NONE.
			Dictionary<int, int> loadingGachaRarityLot = masterDataManager.Instance.loadingInfo != null ? masterDataManager.Instance.loadingInfo.GetloadingGachaRarityLot() : null;
			if (loadingGachaRarityLot == null || loadingGachaRarityLot.Count == 0)
			{
				// ガチャやめる
				transitionFadeType = UITransitionComponent.TRANSITION_TYPE.NONE;
			}
		}

		switch( transitionFadeType ) 
		{
		case UITransitionComponent.TRANSITION_TYPE.MONSTER:
		case UITransitionComponent.TRANSITION_TYPE.MONSTER_TEXT:
		case UITransitionComponent.TRANSITION_TYPE.MONSTER_IMAGE:
			m_monsterDisplay.SetActive( true );
			m_arenaDisplay.SetActive( false );
			tipsWrap.SetActive( false );
			m_multiDisplay.SetActive( false );
			m_gachaBottomTextObj.SetActive( false );
			m_gachaBottomImageObj.SetActive( false );
			m_overwriteImageObj.SetActive( false );

			//////////////////////////////
			// Monster Monster Monster
			// NO MORE LEADER STYLE !!
			///////////////////////////////
			
			if( masterDataManager.Instance.gachaData == null ) { return; }
			// Entries come from the advertised gacha's not-owned list. When that list exists but
			// is empty, the full list for the same gacha is used instead, and a missing key in
			// either map ends the setup.
			Dictionary<int, List<GachaTopMonster>> gachaTopMonster = masterDataManager.Instance.gachaData.GetGachaTopMonsterNotHave();
			if( gachaTopMonster.ContainsKey( advertiseGachaIndex ) == false ) { return; }
			if (gachaTopMonster[advertiseGachaIndex].Count <= 0)
			{
				gachaTopMonster = masterDataManager.Instance.gachaData.GetGachaTopMonsterAll();
				if( gachaTopMonster.ContainsKey( advertiseGachaIndex ) == false ) { return; }
			}
			List<GachaTopMonster> list = gachaTopMonster[advertiseGachaIndex];

			// レアリティ抽選
			int maxLot = 0;
			// Uses the same cumulative-key scheme as the overwrite draw, but without the 100
			// floor. Each entry weighs its rarity's lot, plus the watch count of its category for
			// monsters. Example: weights 10 and 5 give keys 10 and 15, so a draw of 0–9 picks the
			// first entry and 10–14 the second.
			Dictionary<int, GachaTopMonster> hitList = new Dictionary<int, GachaTopMonster>();
			Dictionary<int, int> loadingGachaRarityLot = masterDataManager.Instance.loadingInfo.GetloadingGachaRarityLot();
			foreach (GachaTopMonster gtm in list)
			{
				if (loadingGachaRarityLot.ContainsKey(gtm.GetRarity()) == false)
				{
					continue;
				}

				int rarityLot = loadingGachaRarityLot[gtm.GetRarity()];
				if (gtm.assetCategory == AssetData.CATEGORY.MONSTER)
				{
					monsterMasterData d = masterDataManager.Instance.getMonsterMasterData(gtm.monsterId);
					if (d == null)
					{
						continue;
					}
					// Weapons get only the rarity lot. Entries whose rarity has no lot, and
					// monsters missing from master data, are skipped.
					rarityLot += Singleton<MonsterManager>.Instance.GetMonsterWatchCount(d.MonsterCategoryId);
				}

				maxLot += rarityLot;
				// The indexer overwrites, so an entry with weight 0 replaces the previous entry
				// stored at the same total and takes over its range. If every weight is 0,
				// Random.Range(0, 0) returns 0, no key exceeds it, and the setup returns at the
				// null check.
				hitList[maxLot] = gtm;
			}
			// No entry had a rarity lot, so the monster panel switched on above is hidden again.
			if(hitList.Count == 0 )
			{
				m_monsterDisplay.SetActive( false );
				return;
			}
			GachaTopMonster selectedGtm = null;
			int rnd = UnityEngine.Random.Range(0, maxLot);
			foreach (KeyValuePair<int, GachaTopMonster> hit in hitList)
			{
				if (rnd >= hit.Key)
				{
					continue;
				}
				selectedGtm = hit.Value;
				break;
			}

			if (selectedGtm == null)
			{
				return;
			}
			// Both login-force ids must be set. The matching entry in the full list for the
			// advertised gacha then replaces the drawn one, and the last match wins when several
			// match. This runs after the draw, so it applies only when the draw produced an entry.
			if(masterDataManager.Instance.gachaData.loginForceMonsterId > -1 && 
				masterDataManager.Instance.gachaData.loginForceViewAssetId > -1)
			{
				List<GachaTopMonster> forceList = masterDataManager.Instance.gachaData.GetGachaTopMonsterAll()[advertiseGachaIndex];
				for(int i = 0; i < forceList.Count; i++)
				{
					if(forceList[i] != null && 
						forceList[i].monsterId == masterDataManager.Instance.gachaData.loginForceMonsterId &&
						(int)forceList[i].assetCategory == masterDataManager.Instance.gachaData.loginForceViewAssetId) {
						selectedGtm = forceList[i];
					}
				}
			}

			// Make sure there is a monster id
			switch( selectedGtm.assetCategory )
			{
			// Asset categories other than MONSTER and WEAPON set no image or name, but still
			// continue to the title, stars and banner below.
			case AssetData.CATEGORY.MONSTER:
				monsterMasterData monster = masterDataManager.Instance.getMonsterMasterData(selectedGtm.monsterId);
				if(monster == null) {
					Debug.LogError( "No monster with id: " + selectedGtm.monsterId );
					return;
				}


				MonsterManager.SetMonsterTexture( monster.MonsterId, monsterImage, null, true );
				
				monsterName.text = monster.MonsterName;
				break;
			case AssetData.CATEGORY.WEAPON:
				WeaponGrowthMasterCache weaponMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMasterLast( selectedGtm.monsterId );
				if( weaponMaster == null ) {
					Debug.LogError( "No weapon with id: " + selectedGtm.monsterId );
					return;
				}
				AssetManager.SetWeaponTexture( selectedGtm.monsterId, monsterImage, true, 1 ); 
				
				monsterName.text = weaponMaster.WpnName;
				break;
			}

			// An empty title leaves the small frame as StartTransition set it. A title from
			// SetupSchedule is localized as a key and also hides the small frame.
			if(string.IsNullOrEmpty(m_title))
			{
				monsterTitle.text = string.Empty;
			}
			else
			{
				m_smallBgFrame.SetActive( false );

				monsterTitle.text = UIManager.LocalizeKey(m_title);
			}
			
			for(int i = 0; i < rarityStars.Length; i++) {
				rarityStars[i].SetActive( i < selectedGtm.GetRarity() );
			}
			UIUtil.UISprite_SetSprite(
				rarityBall, 
				string.Format("ReaityIcon_{0:D4}", selectedGtm.GetRarity())
			);


			int bannerisBan = masterDataManager.Instance.gachaData.gachaLists[advertiseGachaIndex].GachaBannerId;
			// The banner id is padded to three digits, so id 12 loads BnrGachaLogo_012 from
			// Images/EventBanners/BnrGachaLogo_012. An id of 0 or less skips loading and hides
			// both the banner and the countdown.
			string uriDir = string.Format("BnrGachaLogo_{0}", bannerisBan.ToString("D3"));

			if (bannerisBan > 0)
			{
				Texture tex = null;
				tex = AssetManager.LoadGameObject( string.Format("Images/EventBanners/{0}", uriDir), uriDir, typeof(Texture), false, false, false, false, null ) as Texture;
				if (tex == null)
				{
					UIUtil.SetActive(m_gachaBannerTexture.gameObject, false);
					UIUtil.SetActive(m_gachaTimeBase, false);
					UIUtil.SetActive(monsterTitle, true);				
				}
				else
				{
					UIUtil.SetActive(m_gachaBannerTexture.gameObject, true);
					m_gachaBannerTexture.mainTexture = tex;
					// EndDateTime is parsed as whole Unix seconds, so a non-numeric string throws
					// FormatException and one beyond the int range throws OverflowException here.
					m_gachaTimeLabel.text = EndTimeString(int.Parse(masterDataManager.Instance.gachaData.gachaLists[advertiseGachaIndex].EndDateTime));
					// EndTimeString returns an empty string when the end is 365 or more days away,
					// and in that case the countdown base is hidden.
					if (m_gachaTimeLabel.text == string.Empty)
					{
						UIUtil.SetActive(m_gachaTimeBase, false);
					}
					else
					{
						UIUtil.SetActive(m_gachaTimeBase, true);
					}

				}
			}
			else
			{
				UIUtil.SetActive(m_gachaBannerTexture.gameObject, false);
				UIUtil.SetActive(m_gachaTimeBase, false);
				UIUtil.SetActive(monsterTitle, true);
			}

			// Each description drives its own text block. The shadow label gets the same text, the
			// gradient is turned off, and a null or empty description hides the block.
			if( selectedGtm.skillDescription1 != null ) {
				if( selectedGtm.skillDescription1.Length > 0 ) { 
					m_jobTextTop.text = selectedGtm.skillDescription1;
					m_jobTextTopShadow.text = selectedGtm.skillDescription1;
					m_jobTextTop.applyGradient = false;
					m_jobTextObjTop.SetActive( true );
				} else {
					m_jobTextObjTop.SetActive( false );
					
				}
			} else {
				m_jobTextObjTop.SetActive( false );
			}

			if( selectedGtm.skillDescription2 != null ) {
				if( selectedGtm.skillDescription2.Length > 0 ) {
					m_jobTextBot.text = selectedGtm.skillDescription2;
					m_jobTextBotShadow.text = selectedGtm.skillDescription2;
					m_jobTextBot.applyGradient = false;
					m_jobTextObjBot.SetActive( true );
				} else {
					m_jobTextObjBot.SetActive( false );
				}
			} else {
				m_jobTextObjBot.SetActive( false );
			}
			// Both overlay modes hide the schedule so the bottom text or image takes its place.
			// For MONSTER_TEXT, the picked overwrite item's Text wins and the gacha's description
			// is the fallback; without a picked item, the label keeps its previous text.
			if (transitionFadeType == TRANSITION_TYPE.MONSTER_TEXT)
			{
				m_schedule.SetActive(false);
				m_gachaBottomTextObj.SetActive(true);
				if (selectedItem != null && m_gachaBottomTextLabel != null)
				{
					if (string.IsNullOrEmpty(selectedItem.Text))
					{
						m_gachaBottomTextLabel.text = masterDataManager.Instance.gachaData.gachaLists[advertiseGachaIndex].GachaDescription;
					}
					else
					{
						m_gachaBottomTextLabel.text = selectedItem.Text;
					}
				}
			}
			else if (transitionFadeType == TRANSITION_TYPE.MONSTER_IMAGE)
			{
				m_schedule.SetActive(false);
				m_gachaBottomImageObj.SetActive(true);
				if (selectedItem != null)
				{
					// For MONSTER_IMAGE, the picked item's Text is used as the image name passed
					// to LoadingImages.SetTexture.
					AssetManager.LoadingImages.SetTexture(m_gachaBottomImageTex, selectedItem.Text);
				}
			}
			
			break;
		// NONE also hides the schedule rows, unlike the ARENA and IMAGE_SCHEDULE cases, which
		// leave m_schedule as SetupSchedule set it.
		case UITransitionComponent.TRANSITION_TYPE.NONE:
			m_monsterDisplay.SetActive( false );
			m_arenaDisplay.SetActive( false );
			tipsWrap.SetActive( false );
			m_schedule.SetActive( false );
			m_multiDisplay.SetActive( false );
			m_gachaBottomTextObj.SetActive(false);
			m_gachaBottomImageObj.SetActive(false);
			m_overwriteImageObj.SetActive(false);
			break;
		case UITransitionComponent.TRANSITION_TYPE.ARENA:
			m_monsterDisplay.SetActive( false );
			m_arenaDisplay.SetActive( true );
			tipsWrap.SetActive( false );
			m_multiDisplay.SetActive( false );
			m_gachaBottomTextObj.SetActive(false);
			m_gachaBottomImageObj.SetActive(false);
			m_overwriteImageObj.SetActive(false);

			m_bgFrame.SetActive( true );

			// The arena panel is localized on every ARENA transition, then given the tutorial
			// arena image when that texture is available.
			UIUtil.LocalizeObject(m_arenaDisplay);

			Texture arenaImage = AssetManager.Tutorial.GetTexture("battle_arena_image");
			if( arenaImage != null ) {
				m_arenaImage.mainTexture = arenaImage;
			}
			break;
		case UITransitionComponent.TRANSITION_TYPE.IMAGE_SCHEDULE:
			m_monsterDisplay.SetActive(false);
			m_arenaDisplay.SetActive(false);
			tipsWrap.SetActive(false);
			m_multiDisplay.SetActive(false);
			m_gachaBottomTextObj.SetActive(false);
			m_gachaBottomImageObj.SetActive(false);
			m_overwriteImageObj.SetActive(true);
			m_bgFrame.SetActive( true );
			// The picked overwrite item's Text is used as an image name. Without a picked item,
			// the overwrite texture keeps whatever it last held.
			if (selectedItem != null)
			{
				AssetManager.LoadingImages.SetTexture(m_overwriteImageTex, selectedItem.Text);
			}
			break;
		// CHAMPIONSHIP_SCHEDULE and COLLABO delegate to their own setups. Types with no case here,
		// such as TIPS or CHAMPIONSHIP, leave the panels as they were.
		case UITransitionComponent.TRANSITION_TYPE.CHAMPIONSHIP_SCHEDULE:
			SetupChampionshipSchedule();
			break;
		case UITransitionComponent.TRANSITION_TYPE.COLLABO:
			SetupCollabo();
			break;
		}
	}
	
	/// <summary>
	/// Builds the multiplayer loading panel: the host or guest message chosen from m_multiHost,
	/// then up to two incomplete trophies for the selected dungeon.
	/// </summary>
	private void SetupMultiTips() {
		m_monsterDisplay.SetActive( false );
		m_arenaDisplay.SetActive( false );
		tipsWrap.SetActive( false );
		m_schedule.SetActive( false );
		m_gachaBottomTextObj.SetActive(false);
		m_gachaBottomImageObj.SetActive(false);
		m_overwriteImageObj.SetActive(false);

		m_multiDisplay.SetActive( true );		

		UIUtil.LocalizeObject(m_multiDisplay);
		
		if ( m_multiHost == true ) {
			m_multiHostTextObj.SetActive( true );
			m_multiGuestTextObj.SetActive( false );
		}
		else {
			m_multiHostTextObj.SetActive( false );
			m_multiGuestTextObj.SetActive( true );
		}
		
		// show trophies
		EventCompletionMonsterTrophyStage monsterTrophyStage = GetTrophyStageData();
		List<EventCompletionMonsterTrophyItem> trophyList = null;

		// Hosts see incomplete trophies of the single-or-host, host-only and any-multi types;
		// guests see only the any-multi type.
		if ( monsterTrophyStage != null ) {
			if ( m_multiHost == true ) {
				trophyList = monsterTrophyStage.GetIncompleteTrophiesOfTypes( new EventCompletionTrophyMasterItem.TrophyType[] { EventCompletionTrophyMasterItem.TrophyType.SINGLE_OR_HOST,
																											 	EventCompletionTrophyMasterItem.TrophyType.MULTI_HOST,
																											 	EventCompletionTrophyMasterItem.TrophyType.MULTI_ANY } );
			}
			else {
				trophyList = monsterTrophyStage.GetIncompleteTrophiesOfTypes( new EventCompletionTrophyMasterItem.TrophyType[] { EventCompletionTrophyMasterItem.TrophyType.MULTI_ANY } );
			}
		}

		if( trophyList != null && trophyList.Count > 0 ) {
			string trophyNumberFormat = UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM");
			// One trophy uses the single layout; two or more use the double layout and show only
			// the first two. Each description is the trophy master's sub-description used as a
			// format string, with StatusValue filling {0}.
			if(trophyList.Count == 1) {
				UIUtil.LocalizeObject(m_singleTrophyWrap);
				m_singleTrophyWrap.SetActive(true);
				m_singleTrophyCount.text = string.Format(trophyNumberFormat, trophyList[0].TrophyCount);
				m_singleTrophyDescription.text = string.Format(masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophySubDescription( trophyList[0].Id ), trophyList[0].StatusValue);
				ListPartDivinePalaceTrophy.SetIcon( masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyIconId( trophyList[0].Id ), m_singleTrophyIcon);
			} else {
				UIUtil.LocalizeObject(m_doubleTrophyWrap);
				m_doubleTrophyWrap.SetActive(true);
				m_doubleTrophyCount[0].text = string.Format(trophyNumberFormat, trophyList[0].TrophyCount);
				m_doubleTrophyDescription[0].text = string.Format(masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophySubDescription( trophyList[0].Id ), trophyList[0].StatusValue);
				ListPartDivinePalaceTrophy.SetIcon( masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyIconId( trophyList[0].Id ), m_doubleTrophyIcon[0]);
				m_doubleTrophyCount[1].text = string.Format(trophyNumberFormat, trophyList[1].TrophyCount);
				m_doubleTrophyDescription[1].text = string.Format(masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophySubDescription( trophyList[1].Id ), trophyList[1].StatusValue);
				ListPartDivinePalaceTrophy.SetIcon( masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyIconId( trophyList[1].Id ), m_doubleTrophyIcon[1]);
			}
			// Every trophy texture gets the divine trophy item icon, whichever layout is shown.
			foreach( UITexture trophyTexture in m_trophyTextures ) {
				UserItemData.SetItemTexture((int)UserItemData.ITEM_ID.DIVINE_TROPHY, trophyTexture);
			}
		}
	}
	
	/// <summary>
	/// Builds the solo-battle loading panel for the selected dungeon. When the stage has ranking
	/// enabled, it shows a short ranking list: guild, nearby, or guild-raid top ranks. It then
	/// shows up to two incomplete single-player trophies, placed to fit around that list.
	/// </summary>
	private void SetupSoloBattle() {
		m_monsterDisplay.SetActive( false );
		m_arenaDisplay.SetActive( false );
		tipsWrap.SetActive( false );
		m_schedule.SetActive( false );
		m_multiDisplay.SetActive( false );
		m_gachaBottomTextObj.SetActive(false);
		m_gachaBottomImageObj.SetActive(false);
		m_overwriteImageObj.SetActive(false);

		// デフォルト表示
		bool ranking_transition = false;

		WorldStageMasterData stageData = masterDataManager.Instance.getWorldStageMasterData(GameManager.instance.SelectDungeonId);
		RankingDataCache cache = RankingManager.Instance.GetRankingCache(GameManager.instance.SelectDungeonId);
		RankingManager.RankingType rankngType = RankingManager.RankingType.GUILD;
		// Guild ranking is preferred, but only if it holds at least one entry that is not the
		// player and has a positive rank; otherwise the close-rank list is fetched.
		List<RankingData> rankngList = cache.GetRankingData( rankngType, true );
		
		bool exist_guildRanking = false;
		if( rankngList != null ) {
			foreach( RankingData data in rankngList ) {
				if( data != null && data.self == false && data.rank > 0 ) {
					exist_guildRanking = true;
					break;
				}
			}
		}
		// ギルドランキングがなければ近隣ランキングを取得
		if( exist_guildRanking == false ) {
			rankngType = RankingManager.RankingType.CLOSE_RANK;
			rankngList = cache.GetRankingData( rankngType, true );
		}

		// あの日の栄光を棚ぼた受信できるか？
		if( stageData != null &&
			 stageData.RankingStatus != WorldStageMasterData.RANKING_STATUS.DISABLE &&
			 stageData.Type == (int)GuildEvent.TYPE.GUILD_RAID && 
			(masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID)))
		{
			// This runs for a ranking-enabled stage whose Type equals the guild-raid event type
			// while that event is known. The top-rank list for the open raid's grade and day then
			// replaces the list chosen above. With no open raid or no ranking info, the earlier
			// list stays.
			GuildEventInfo gei = masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID];
			GuildEventInfo_Raid topInfo = gei.GetTopInfo<GuildEventInfo_Raid>();
			if (topInfo != null && topInfo.OpenRaid != null)
			{
				GuildRankingInfo grinfo = RankingManager.Instance.GetGuildRankinginfo(GuildEventInfo_Raid.GradeDayToOption(topInfo.OpenRaid.GuildGrade, topInfo.OpenRaid.Day), RankingManager.ViewType.TOPRANK);
				if (grinfo != null)
				{
					// ギルド乱入はトップランキングしか表示しない
					rankngType = RankingManager.RankingType.GUILD_EVENT;
					rankngList = grinfo.RankingDataList;
				}
			}
		}

		// rank_count counts entries that are not the player and have a positive rank. The ranking
		// is shown only when at least one such entry exists.
		int rank_count = 0;
		if( rankngList != null ) {
			foreach( RankingData data in rankngList ) {
				if( data != null && data.self == false && data.rank > 0 ) {
					rank_count++;
				}
			}
		}

		if (stageData != null &&
			stageData.RankingStatus != WorldStageMasterData.RANKING_STATUS.DISABLE &&
			rankngList != null && rank_count > 0)
		{
			// The title banner is used only for RB stages while a guild raid event exists. Its
			// name appends the sum of 10 and the GUILD_RAID value, padded to three digits.
			if (stageData.Type == (int)WorldStageMasterData.TYPE.RB &&
				masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID))
			{
				UITexture tex = m_rankingTitleTexture;
				string name = "BnrGuildEvent_";
				int num = 10 + (int)GuildEvent.TYPE.GUILD_RAID;
				tex.mainTexture = AssetManager.GetEventBannerTexture(name + num.ToString("D3"));
				m_rankingTitleTexture.gameObject.SetActive(true);
			}

			m_rankingWrap.SetActive( true );
			m_rankingTitle.text = RankingManager.GetRankingTitle(rankngType);

			// Rows are named with an eight-digit zero-padded counter so that name order equals
			// insertion order. The separator and the player's row take the next counter values so
			// they follow the top rows.
			int index = 0;
			bool self = false;
			// Setting this makes the trophy panel below move to m_trophyLocatorForRanking.
			ranking_transition = true;
			int baseDepth = 0;
			// Spawned rows take the table widget's depth as their base, or 0 when the table has no
			// UIWidget.
			UIWidget widget = m_rankingTable.GetComponent<UIWidget>();
			if (widget != null)
			{
				baseDepth = widget.depth;
			}
			// At most three rows are spawned. Null entries are skipped without counting, while
			// entries with rank 0 or the player's own entry do count.
			foreach( RankingData data in rankngList ) {
				if( data == null ) {
					continue;
				}
				Dictionary<string, object> data_dic = new Dictionary<string, object>();
				data_dic.Add( "RankData", data );
				data_dic.Add( "DisableCollider", true );
				
				string resourceName = "ListPartPartyRanking";
                switch (rankngType)
                {
                    case RankingManager.RankingType.GUILD_EVENT:
                        resourceName = "ListPartGuildEventRanking";
                        break;
                }
				// RankingDataがnullなら受け渡しがされなくてエラー
				if( (data != null) && (data.rank == 1) ) {
					// Rank 1 uses the Large variant of the row prefab.
					resourceName += "Large";
				}

				UIBase ranking = UIManager.LoadCommonWidget( resourceName, data_dic, m_rankingTable.transform, true );
				ranking.gameObject.name = index.ToString("D8");
				UIUtil.SetBaseDepth( ranking.gameObject, baseDepth );
				
				if( data != null && data.self == true ) {
					self = true;
				}
				index++;
				if( index >= 3 ) {
					break;
				}
			}
			
			// When the player was not among the shown rows, a separator and the player's own row
			// are appended. Outside guild events this is the cached personal entry, or, when none
			// is cached, a placeholder built from the user's id, frame, title, class, name and
			// leader monster. In guild events it is the open raid's guild entry, offered only to
			// guild members on RB stages.
			if (self == false)
			{
				RankingData myRankingData = null;
                if (rankngType != RankingManager.RankingType.GUILD_EVENT)
                {
                    myRankingData = cache.GetPersonalRankingData(rankngType, false);
                    if (myRankingData == null)
                    {
                        myRankingData = new RankingData(0,
                        masterDataManager.Instance.userDataInfo.UserId,
                        masterDataManager.Instance.userDataInfo.FrameId,
                        masterDataManager.Instance.userDataInfo.TitleId,
                        0,
                        masterDataManager.Instance.userDataInfo.ClassId,
                        null,
                        masterDataManager.Instance.userDataInfo.Name,
                        null,
                        null,
                        masterDataManager.Instance.userDataInfo.LeaderMonster,
                        0,
                        null,
                        null
                        );
                    }
                }
                else if (Singleton<GuildManager>.Instance.IsInGuild() == true && stageData.Type == (int)WorldStageMasterData.TYPE.RB &&
                         (masterDataManager.Instance.worldQuestData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID)))
                {
                    GuildEventInfo gei = masterDataManager.Instance.worldQuestData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID];
                    GuildEventInfo_Raid topInfo = gei.GetTopInfo<GuildEventInfo_Raid>();
                    if (topInfo != null && topInfo.OpenRaid != null)
                    {
                        myRankingData = topInfo.OpenRaid.GuildRankingData;
                    }
                }
				if (myRankingData != null)
				{
					m_rankingSeperatorLine.SetActive(true);
					m_rankingSeperatorLine.gameObject.name = index.ToString("D8");
					index++;

					string resourceName = "ListPartPartyRanking";
                    switch (rankngType)
                    {
                        case RankingManager.RankingType.GUILD_EVENT:
                            resourceName = "ListPartGuildEventRanking";
                            break;
                    }
					Dictionary<string, object> data_dic = new Dictionary<string, object>();
					data_dic.Add("RankData", myRankingData);
					data_dic.Add("DisableCollider", true);

					UIBase ranking = UIManager.LoadCommonWidget(resourceName, data_dic, m_rankingTable.transform, true);
					ranking.gameObject.name = index.ToString("D8");
					UIUtil.SetBaseDepth(ranking.gameObject, baseDepth);
				}
			}
			else
			{
				// If the player's row was among the top rows the separator is hidden. If no own
				// row could be found, it keeps its previous state.
				m_rankingSeperatorLine.SetActive(false);
			}

			// Lays out the rows just added to m_rankingTable.
			m_rankingTable.Reposition();
		}

		// show trophies
		EventCompletionMonsterTrophyStage monsterTrophyStage = GetTrophyStageData();
		List<EventCompletionMonsterTrophyItem> trophyList = null;
		
		if ( monsterTrophyStage != null ) {
			// Solo battles list incomplete trophies of the single-or-host and single-only types.
			trophyList = monsterTrophyStage.GetIncompleteTrophiesOfTypes( new EventCompletionTrophyMasterItem.TrophyType[]{EventCompletionTrophyMasterItem.TrophyType.SINGLE_OR_HOST, EventCompletionTrophyMasterItem.TrophyType.SINGLE});
		}

		if( trophyList != null && trophyList.Count > 0 ) {
			string trophyNumberFormat = UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM");
			if(trophyList.Count == 1) {
				UIUtil.LocalizeObject(m_singleTrophyWrap);
				m_singleTrophyWrap.SetActive(true);
				// The same wrap is reused across modes, so it is moved under the ranking when one
				// was built and back to the origin otherwise.
				if(ranking_transition) {
					m_singleTrophyWrap.transform.localPosition = m_trophyLocatorForRanking.localPosition;
				} else {
					m_singleTrophyWrap.transform.localPosition = Vector3.zero;
				}
				m_singleTrophyCount.text = string.Format(trophyNumberFormat, trophyList[0].TrophyCount);
				m_singleTrophyDescription.text = string.Format(masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophySubDescription( trophyList[0].Id ), trophyList[0].StatusValue);
				ListPartDivinePalaceTrophy.SetIcon( masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyIconId( trophyList[0].Id ), m_singleTrophyIcon);
			} else {
				UIUtil.LocalizeObject(m_doubleTrophyWrap);
				m_doubleTrophyWrap.SetActive(true);
				if(ranking_transition) {
					m_doubleTrophyWrap.transform.localPosition = m_trophyLocatorForRanking.localPosition;
				} else {
					m_doubleTrophyWrap.transform.localPosition = Vector3.zero;
				}
				m_doubleTrophyCount[0].text = string.Format(trophyNumberFormat, trophyList[0].TrophyCount);
				m_doubleTrophyDescription[0].text = string.Format(masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophySubDescription( trophyList[0].Id ), trophyList[0].StatusValue);
				ListPartDivinePalaceTrophy.SetIcon( masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyIconId( trophyList[0].Id ), m_doubleTrophyIcon[0]);
				m_doubleTrophyCount[1].text = string.Format(trophyNumberFormat, trophyList[1].TrophyCount);
				m_doubleTrophyDescription[1].text = string.Format(masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophySubDescription( trophyList[1].Id ), trophyList[1].StatusValue);
				ListPartDivinePalaceTrophy.SetIcon( masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyIconId( trophyList[1].Id ), m_doubleTrophyIcon[1]);
			}
			foreach( UITexture trophyTexture in m_trophyTextures ) {
				UserItemData.SetItemTexture((int)UserItemData.ITEM_ID.DIVINE_TROPHY, trophyTexture);
			}
		}
	}

	// タイトルの ChampionshipScheduleRanking と統一した形にしたいが・・・
	private void SetupChampionshipBattle() {
		// Fills the championship ranking table with dummy rows for ranks 1 to 3. When none of them
		// is the player, it adds a separator and a dummy row built from 777, using the same naming
		// and depth scheme as the solo ranking.
		m_championshipRankingWrap.SetActive( true );
		m_championshipRankingTitle.text = UIManager.LocalizeKey("CHAMPIONSHIP_LOADING_GETCOIN");

		int index = 0;
		bool self = false;
		int baseDepth = 0;
		UIWidget widget = m_championshipRankingTable.GetComponent<UIWidget>();
		if (widget != null)
		{
			baseDepth = widget.depth;
		}
		for( int i = 1 ; i <= 3 ; i++ ) {
			Dictionary<string, object> data_dic = new Dictionary<string, object>();
			ChampionshipRankingData data = ChampionshipRankingInfo.CreateChampionshipRankingDataDummy( i );
			data_dic.Add( "RankData", data );
			data_dic.Add( "IsTransition", true );

			string resourceName = "ListPartPartyRankingChampionship";
			if( (data != null) && (data.rank == 1) ) {
				resourceName += "Large";
			}

			UIBase ranking = UIManager.LoadCommonWidget( resourceName, data_dic, m_championshipRankingTable.transform, true );
			ranking.gameObject.name = index.ToString("D8");
			UIUtil.SetBaseDepth( ranking.gameObject, baseDepth );
			
			if( data.self == true ) {
				self = true;
			}
			index++;
		}

		if( self == false ) {
			m_championshipRankingSeperatorLine.SetActive(true);
			m_championshipRankingSeperatorLine.gameObject.name = index.ToString("D8");
			index++;

			string resourceName = "ListPartPartyRankingChampionship";

			Dictionary<string, object> data_dic = new Dictionary<string, object>();
			ChampionshipRankingData data = ChampionshipRankingInfo.CreateChampionshipRankingDataDummy(777);
			data_dic.Add( "RankData", data );
			data_dic.Add( "IsTransition", true );

			UIBase ranking = UIManager.LoadCommonWidget(resourceName, data_dic, m_championshipRankingTable.transform, true);
			ranking.gameObject.name = index.ToString("D8");
			UIUtil.SetBaseDepth(ranking.gameObject, baseDepth);
		}
	
		m_championshipRankingTable.Reposition();


	}

	/// <summary>
	/// Shows the championship loading image and text. Within the arena tutorial window it uses the
	/// tutorial reward image and the arena league texts. Otherwise it picks the round logo and
	/// message from the championship event info, or from m_transitionTypeParameter when that info
	/// is missing or invalid.
	/// </summary>
	void SetupChampionshipSchedule() {
		m_monsterDisplay.SetActive(false);
		m_arenaDisplay.SetActive(false);
		tipsWrap.SetActive(false);
		m_multiDisplay.SetActive(false);
		m_gachaBottomTextObj.SetActive(false);
		m_gachaBottomImageObj.SetActive(false);
		m_overwriteImageObj.SetActive(false);

		m_bgFrame.SetActive( true );

		UIUtil.SetActive (m_championshipScheduleobj, true);

		int tutoprog = WorldMapDataManager.Instance.GetProgress(WorldMapDataManager.PathType.TUTORIAL);

		int ARENA_TUTORIAL_START_PROGRESS = masterDataManager.Instance.ARENA_TUTORIAL_START_PROGRESS;
		// The tutorial branch needs tutorial progress strictly above ARENA_TUTORIAL_START_PROGRESS
		// and at most 12, plus an existing PvPSystem that reports an arena tutorial.
		bool is_arena_tuto = (tutoprog > ARENA_TUTORIAL_START_PROGRESS) && (tutoprog <= 12) &&
			(PvPSystem.Instance != null) && PvPSystem.Instance.IsExistArenaTutorial();

		Debug.Log ("is arena tuto = " + is_arena_tuto);
				
		if (is_arena_tuto) {
			
			Texture arenaImage = AssetManager.Tutorial.GetTexture ("arena_reward_image");
			if (arenaImage != null) {
				m_championshipScheduleTexture.mainTexture = arenaImage;
			}
			
			m_championshipScheduleTitleLabel.text = UIManager.LocalizeTitleKey ("ARENA_LEAGUE_LOADING");
			m_championshipScheduleLabel.text = UIManager.LocalizeKey ("ARENA_LEAGUE_LOADING");
			
		} else {
			Texture tournament_image = AssetManager.LoadGameObject( "Images/EventBanners/Championship_image", 
							"Championship_image", typeof(Texture), false, false, false, false, null ) as Texture;
			
			if (tournament_image != null) {
				m_championshipScheduleTexture.mainTexture = tournament_image;
			}
			
			WorldChampionshipEventInfo cei = masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo;
			bool isValid = (cei != null && cei.IsValid);
			
			// With valid event info its RoundType is used. Otherwise the default logo is shown,
			// unless m_transitionTypeParameter equals one of the three icon constants, which
			// forces that round.
			bool is_champion_default = !isValid;
			int roundType = 0;
			if (isValid)
			{
				roundType = cei.RoundType;
			}

			if (isValid == false && m_transitionTypeParameter == CHAMPIONSHIP_QUALIFY_ICON)
			{
				is_champion_default = false;
				isValid = true;
				roundType = ChampionshipConstants.EventChampionshipRound.Qualifying;

			}
			else if (isValid == false && m_transitionTypeParameter == CHAMPIONSHIP_SEMIFINAL_ICON)
			{
				is_champion_default = false;
				isValid = true;
				roundType = ChampionshipConstants.EventChampionshipRound.Semifinal;
			}
			else if (isValid == false && m_transitionTypeParameter == CHAMPIONSHIP_FINAL_ICON)
			{
				is_champion_default = false;
				isValid = true;
				roundType = ChampionshipConstants.EventChampionshipRound.Final;
			}


			// At most one logo is active: the default one when no round applies, otherwise the one
			// matching roundType. A roundType matching none of the three rounds leaves all four
			// off.
			UIUtil.SetActive (m_championshipLogoDefault,   is_champion_default);
			UIUtil.SetActive (m_championshipLogoFinal,     isValid ? (roundType == ChampionshipConstants.EventChampionshipRound.Final) : false);
			UIUtil.SetActive (m_championshipLogoSemiFinal, isValid ? (roundType == ChampionshipConstants.EventChampionshipRound.Semifinal) : false);
			UIUtil.SetActive (m_championshipLogoQualifying,isValid ? (roundType == ChampionshipConstants.EventChampionshipRound.Qualifying) : false);

			// Message keys are offset by 3 from the round value, with 3 itself used for the
			// default. For example, a roundType of 2 selects CHAMPIONSHIP_LOADING_TEXT_05.
			int reward_no = isValid? (roundType + 3) : 3;
			
			m_championshipScheduleTitleLabel.text = UIManager.LocalizeKey ("CHAMPIONSHIP_LOADING_TEXT_01");
			m_championshipScheduleLabel.text = UIManager.LocalizeKey ("CHAMPIONSHIP_LOADING_TEXT_0" + reward_no.ToString());
		}

	}

	// コラボ専用のローディング設定
	// 現在はイベントの内容に変更されないけど、イベントに応じて変更できるプラットフォームの構築
	// 元向はチャンピオンシップのローディングから派生している
	private void SetupCollabo()
	{
		// Collaboration variant of the championship screen: it shows the collabo banner and a
		// round-specific message from the collabo info. It falls back to SetupChampionshipSchedule
		// when the collabo flag is off or the info lacks a banner name or message key.
		m_monsterDisplay.SetActive(false);
		m_arenaDisplay.SetActive(false);
		tipsWrap.SetActive(false);
		m_multiDisplay.SetActive(false);
		m_gachaBottomTextObj.SetActive(false);
		m_gachaBottomImageObj.SetActive(false);
		m_overwriteImageObj.SetActive(false);
		
		m_bgFrame.SetActive(true);
		
		UIUtil.SetActive(m_championshipScheduleobj, true);

		// -- ここからコラボ特有の処理 --
		string defaultTex = "Championship_image";
		bool isCollaboLoading = false;
		ChampionshipCollaboInfo collaboInfo = null;
		if (Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsChampionshipCollabo)
		{
			collaboInfo = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCollaboInfo>(EventData.EVENT_TYPE.COLLABO);
			if (collaboInfo != null && !string.IsNullOrEmpty(collaboInfo.LoadingBannerName) && !string.IsNullOrEmpty(collaboInfo.LoadingMessageKey))
			{
				defaultTex = collaboInfo.LoadingBannerName;
				isCollaboLoading = true;
			}
		}

		// The fallback repeats the panel toggles already done above and returns before any collabo
		// text is written.
		if (isCollaboLoading == false)
		{
			// コラボ用設定が取得できなかったらチャンピオンシップのローディング画像に戻す
			SetupChampionshipSchedule();
			return;
		}
		// -- ここまでコラボ特有の処理 --
		
		Texture tournament_image = AssetManager.LoadGameObject("Images/EventBanners/" + defaultTex,
			defaultTex, typeof(Texture), false, false, false, false, null) as Texture;
		
		if (tournament_image != null)
		{
			m_championshipScheduleTexture.mainTexture = tournament_image;
		}
		
		WorldChampionshipEventInfo cei = masterDataManager.Instance.worldQuestData.worldChampionshipEventInfo;
		bool isValid = (cei != null && cei.IsValid);
		
		bool is_champion_default = !isValid;
		int roundType = 0;
		if (isValid)
		{
			roundType = cei.RoundType;
		}
		
		if (isValid == false && m_transitionTypeParameter == CHAMPIONSHIP_QUALIFY_ICON)
		{
			is_champion_default = false;
			isValid = true;
			roundType = ChampionshipConstants.EventChampionshipRound.Qualifying;
		}
		else if (isValid == false && m_transitionTypeParameter == CHAMPIONSHIP_SEMIFINAL_ICON)
		{
			is_champion_default = false;
			isValid = true;
			roundType = ChampionshipConstants.EventChampionshipRound.Semifinal;
		}
		else if (isValid == false && m_transitionTypeParameter == CHAMPIONSHIP_FINAL_ICON)
		{
			is_champion_default = false;
			isValid = true;
			roundType = ChampionshipConstants.EventChampionshipRound.Final;
		}
		
		UIUtil.SetActive(m_championshipLogoDefault, is_champion_default);
		UIUtil.SetActive(m_championshipLogoFinal, isValid ? (roundType == ChampionshipConstants.EventChampionshipRound.Final) : false);
		UIUtil.SetActive(m_championshipLogoSemiFinal, isValid ? (roundType == ChampionshipConstants.EventChampionshipRound.Semifinal) : false);
		UIUtil.SetActive(m_championshipLogoQualifying, isValid ? (roundType == ChampionshipConstants.EventChampionshipRound.Qualifying) : false);
		
		// Unlike the championship screen there is no +3 offset. The round value itself, or 0 for
		// the default, is padded to two digits and passed with LoadingMessageKey to UIUtil.Format,
		// so round 2 passes 02.
		int reward_no = isValid ? roundType : 0;
		
		m_championshipScheduleTitleLabel.text = UIManager.LocalizeKey("CHAMPIONSHIP_LOADING_TEXT_01");

		// -- ここからコラボ特有の処理 --
		m_championshipScheduleLabel.text = UIManager.LocalizeKey(UIUtil.Format(collaboInfo.LoadingMessageKey, reward_no.ToString("D2")));
		// -- ここまでコラボ特有の処理 --
	}
	
	/// <summary>
	/// Finds the trophy difficulty data for the selected dungeon. It returns null for a
	/// non-positive dungeon id, for stages that are not WORLD type or have no boss monster, and
	/// when the player has no completion entry for that boss.
	/// </summary>
	private EventCompletionMonsterTrophyStage GetTrophyStageData() {
		int stageID = GameManager.instance.SelectDungeonId;
		if( stageID <= 0 ) {
			return null;
		}
		EventCompletionMonsterTrophyStage tropyStage = null;
		WorldStageMasterData stageMasterData = masterDataManager.Instance.getWorldStageMasterData( stageID );
		if( ( stageMasterData != null ) && ( stageMasterData.Type == (int)WorldStageMasterData.TYPE.WORLD ) && ( stageMasterData.bossMonsterID > 0) ) {
			EventCompletionMonsterItem tropyParentItem = masterDataManager.Instance.userCompletionData.GetMonsterData().GetMonsterItemData( stageMasterData.bossMonsterID );
			if( tropyParentItem != null) {
				tropyStage = tropyParentItem.GetDifficultyData((WorldEventDifficultyInfo.DIFFICULTY)stageMasterData.difficulty );
			}
		}
		return tropyStage;
	}
	#endregion private methods
}
