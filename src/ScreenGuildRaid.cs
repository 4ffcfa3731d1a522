/*
 * Drives the guild raid top screen: a fixed chain of opening steps runs once, then a per-frame
 * loop keeps the view current. Update calls the timer, the opening runner, the refresh check, the
 * day display and the reload button in that order, and the last three stay idle until OpeningIndex
 * passes the end of OpeningFactoryList. Raid data is fetched through APIAgent, cached in TopInfo,
 * and read by the swipe widgets, buttons and popups. IsButtonPressed is a shared input lock: it is
 * set during the opening and while a modal is open, and each modal's close callback clears it.
 * One-time displays are recorded in TeldevoPrefs so they are not shown twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ScreenGuildRaid : UIScreen
{
	[HeaderAttribute("For Background")]
	[SerializeField] private UITexture			LogoTexture				= null;
	[SerializeField] private UISprite			GradeSprite				= null;
	[SerializeField] private UILabel			DayLabel				= null;
	[SerializeField] private UILabel			DayTimeLabel			= null;
	[SerializeField] private GameObject			NearEndBalloon			= null;
	[SerializeField] private UITexture			Background				= null;
	[SerializeField] private UITexture			ExchangeTexture			= null;
	[SerializeField] private UITexture			MvpTexture				= null;

	[HeaderAttribute("For Challenge")]
	[SerializeField] private GameObject			ChallengeButton			= null;
	[SerializeField] private UILabel			ChallengeButtonLabel	= null;
	[SerializeField] private GameObject			EnterButton				= null;
	[SerializeField] private UILabel			EnterCountLabel			= null;
	[SerializeField] private GameObject			FreeModeBalloon			= null;
	[SerializeField] private GameObject			TimeAttackModeBalloon	= null;

	[HeaderAttribute("For Swipe")]
	[SerializeField] private SwipeRotation		SwipeRotation			= null;
	[SerializeField] private UIPanel			SwipeRotationPanel		= null;

	[SerializeField, HeaderAttribute("For Other")]
	private GameObject							ReloadButton			= null;

	/// <summary>
	/// Number of retries after the first top API call; the fourth failure in a row gives up and
	/// returns to the world map.
	/// </summary>
	private const int			MaxRetryCount			= 3;
	/// <summary>
	/// Seconds that TopAPITimer must reach before a refresh is forced: 180 * 10 = 1800.
	/// </summary>
	private const  float		DefaultUpdateTime		= 180 * 10;
	/// <summary>
	/// One step of the opening sequence: Initialize runs once when the step starts, then Update
	/// runs every frame until IsFinish turns true.
	/// </summary>
	private interface IOpening
	{
		void Initialize();
		void Update();
		bool IsFinish { get; }
	}
	/// <summary>
	/// Stored in TeldevoPrefs as an int and used to choose which tutorial pages OpenSubTuto shows.
	/// </summary>
	private enum SubTutoStatus
	{
		None,
		Once,
		Finish
	}

	/// <summary>
	/// Opening steps run in list order, one at a time, and the order carries dependencies: Start
	/// locks input, Check may reset the stored grade before GradeUp reads it, TopAPI fills
	/// DailyInfoList before MonsterDownload and Setup use it, and Finish unlocks input.
	/// </summary>
	private static readonly List<Func<ScreenGuildRaid, IOpening>> OpeningFactoryList = new List<Func<ScreenGuildRaid, IOpening>>()
	{
		(x) => { return new OpeningStart(x); },
		(x) => { return new OpeningLobi(x); },
		(x) => { return new OpeningCheck(x); },
		(x) => { return new OpeningPreSetup(x); },
		(x) => { return new OpeningTopAPI(x); },
		(x) => { return new OpeningMonsterDownload(x); },
		(x) => { return new OpeningSetup(x); },
		(x) => { return new OpeningSubTuto(x); },
		(x) => { return new OpeningResult(x); },
		(x) => { return new OpeningGradeUp(x); },
		(x) => { return new OpeningFinish(x); },
	};

	#region OpeningStart
	private class OpeningStart : IOpening
	{
		private ScreenGuildRaid Screen;

		public OpeningStart(ScreenGuildRaid screen)
		{
			Screen = screen;
		}

		public bool IsFinish		{ get { return true; } }

		public void Initialize()
		{
			// Marks the screen as loading and locks the buttons for the whole opening;
			// OpeningFinish clears the lock.
			Screen.m_state			= UIBase.UIState.LOADING;
			Screen.IsButtonPressed	= true;
			Singleton<ChatManager>.Instance.HideOverlayChat();
		}

		public void Update()
		{
		}
	}
	#endregion // OpeningStart

	#region OpeningLobi
	private class OpeningLobi : IOpening
	{
		public OpeningLobi(ScreenGuildRaid screen)
		{
		}

		public void Initialize()
		{
			// Finishes at once unless a reservation is pending and a movie exists; otherwise it
			// waits for the share modal to close.
			IsFinish = !(RecWrapper.Instance.IsReservation && RecWrapper.Instance.HasMovie);
			if(!IsFinish)
			{
				// Clearing the reservation stops the share modal from appearing again on the next
				// visit.
				RecWrapper.Instance.IsReservation = false;
				UIManager.ShowModal("ModalLobiShare", null, (d) => { IsFinish = true; }, false);
			}
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}
	#endregion // OpeningLobi

	#region OpeningCheck
	private class OpeningCheck : IOpening
	{
		private ScreenGuildRaid Screen;
		public OpeningCheck(ScreenGuildRaid screen)
		{
			Screen = screen;
		}

		/// <summary>
		/// Close time of the last event that was seen, kept across sessions so a new event can be
		/// detected.
		/// </summary>
		public int EventCloseTime
		{
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_RAID_EVENT_CLOSE_TIME); }
			set
			{
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_RAID_EVENT_CLOSE_TIME, value);
				TeldevoPrefs.Save();
			}
		}

		public int Grade
		{
			set
			{
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_RAID_GRADE, value);
				TeldevoPrefs.Save();
			}
		}

		public void Initialize()
		{
			// An event is new when its start time is not before the stored close time. For
			// example, with stored 1000 and start 1200, the grade is reset and the new close time
			// is saved; with start 900 nothing changes.
			if(Screen.EventInfo.StartTime < EventCloseTime) { return; }

			// Resetting the stored grade lets OpeningGradeUp compare the new event's grade against
			// 0.
			Grade			= 0;
			EventCloseTime	= Screen.EventInfo.CloseTime;
		}

		public void Update()
		{
		}

		public bool IsFinish { get { return true; } }
	}
	#endregion // OpeningCheck

	#region OpeningPreSetup
	private class OpeningPreSetup : IOpening
	{
		public OpeningPreSetup(ScreenGuildRaid screen)
		{
		}

		public bool IsFinish { get { return true; } }

		public void Initialize()
		{
			// Sets up the shared header and footer: footer tabs hidden, back button shown, header
			// members shown.
			WindowIndicator	window		= UIManager.ShowCommonWindow("WindowIndicator") as WindowIndicator;
			window.footer.SwitchFooterTab(false);
			window.footer.SwitchBackButton(true);
			window.header.SwitchMembers(true);
		}

		public void Update()
		{
		}
	}
	#endregion // OpeningPreSetup

	#region OpeningTopAPI
	private class OpeningTopAPI : IOpening
	{
		private ScreenGuildRaid Screen;
		public OpeningTopAPI(ScreenGuildRaid screen)
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// Starts a fresh retry budget for this fetch.
			Screen.RetryCount = 0;
			Screen.CallTopAPI();
		}

		public void Update()
		{
		}

		/// <summary>
		/// TopAPITimer is null until SuccessTopAPI accepts a response, so the opening waits here
		/// through any retries.
		/// </summary>
		public bool IsFinish { get { return Screen.TopAPITimer != null; } }
	}
	#endregion // OpeningTopAPI

	#region OpeningMonsterDownload
	private class OpeningMonsterDownload : IOpening
	{
		private ScreenGuildRaid Screen;
		private List<int> MonsterIdList = new List<int>();
		public OpeningMonsterDownload(ScreenGuildRaid screen)
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// Collects boss images that are not yet on the device, so only missing ones are
			// requested.
			foreach(RaidDailyInfo rd in Screen.DailyInfoList)
			{
				if(AssetManager.IsMonsterImageExists(rd.BossMonsterId)) { continue; }
				MonsterIdList.Add(rd.BossMonsterId);
			}
			// When nothing is missing, the step is marked done right away instead of making an
			// empty request.
			if(MonsterIdList.Count > 0) { Screen.CallMonsterDownload(MonsterIdList);	}
			else { Screen.IsMonsterDownloadEnd = true; }
		}

		public void Update()
		{
		}

		/// <summary>
		/// Set by both the success and the failure callback, so a failed download does not block
		/// the opening.
		/// </summary>
		public bool IsFinish { get { return Screen.IsMonsterDownloadEnd; } }
	}
	#endregion // OpeningMonsterDownload

	#region OpeningSetup
	private class OpeningSetup : IOpening
	{
		private ScreenGuildRaid Screen;

		public OpeningSetup(ScreenGuildRaid screen)
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// Setup reads DailyInfoList, so this step must run after OpeningTopAPI has accepted a
			// response.
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_GUILD_RAID, -1, 0.0f, 0.0f, true, true);
			Screen.m_state = UIBase.UIState.READY;
			Screen.Setup();
		}

		public void Update()
		{
		}

		public bool IsFinish { get { return true; } }
	}
	#endregion // OpeningSetup

	#region OpeningSubTuto
	private class OpeningSubTuto : IOpening
	{
		private ScreenGuildRaid Screen;
		/// <summary>
		/// Seconds to wait after this step starts before the tutorial opens.
		/// </summary>
		private const float WaitTime		= 1.5f;
		private bool		IsOpen;
		private float		Timer;

		public OpeningSubTuto(ScreenGuildRaid screen)
		{
			Screen = screen;
		}

		/// <summary>
		/// Read from and written straight to TeldevoPrefs on each access, with no cached copy.
		/// </summary>
		public ScreenGuildRaid.SubTutoStatus Status
		{
			get { return (SubTutoStatus)TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_RAID_SUB_TUTO); }
			set
			{
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_RAID_SUB_TUTO, (int)value);
				TeldevoPrefs.Save();
			}
		}

		public void Initialize()
		{
			// A finished tutorial skips the step; otherwise Update opens the help after the wait.
			if(Status == ScreenGuildRaid.SubTutoStatus.Finish) { IsFinish = true; return; }
		}

		public void Update()
		{
			if(IsFinish) { return; }
			// IsOpen keeps the help from opening again on later frames while it is still showing.
			if(IsOpen)   { return; }
			Timer += Time.deltaTime;
			// Timer adds Time.deltaTime each frame, so at 60 fps the help opens on about the 90th
			// frame.
			if(Timer >= WaitTime)
			{
				IsOpen = true;
				Screen.OpenSubTuto(Status, () =>
				{
					// The status is saved as Finish when the help closes, so later visits skip it.
					Status = SubTutoStatus.Finish;
					IsFinish = true;
				});
			}
		}

		public bool IsFinish { get; private set; }
	}
	#endregion // OpeningSubTuto

	#region OpeningResult
	private class OpeningResult : IOpening
	{
		private ScreenGuildRaid Screen;
		public OpeningResult(ScreenGuildRaid screen)
		{
			Screen = screen;
		}

		/// <summary>
		/// Announce time of the last result shown, so each result is shown only once.
		/// </summary>
		public int ResultDisplayTime
		{
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_RAID_RESULT_ANNOUNSE_TIME); }
			set
			{
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_RAID_RESULT_ANNOUNSE_TIME, value);
				TeldevoPrefs.Save();
			}
		}

		public void Initialize()
		{
			// The event-wide ranking has priority: it is shown when the event has finished, its
			// announce time has passed, and that time is newer than the stored one.
			if(Screen.EventInfo != null
				&& Screen.EventInfo.IsFinished
				&& masterDataManager.Instance.NowTime > Screen.EventInfo.FinishAnnounceTime
				&& Screen.EventInfo.FinishAnnounceTime > ResultDisplayTime)
			{
				Screen.OpenRanking(RankingManager.ViewType.EVENT_WEEK_TOP, null, true, () => { IsFinish = true; });
				ResultDisplayTime = Screen.EventInfo.FinishAnnounceTime;
			}
			else if(Screen.DailyInfoList != null)
			{
				// Scans from the last day back to the first and shows only the latest day whose
				// play time and wait for announcement are both over and whose announce time is
				// newer than the stored one. For example, with stored 500 and days announcing at
				// 400 and 600, only the 600 day is shown and 600 is stored.
				for(int i = Screen.DailyInfoList.Count - 1; i >= 0; i--)
				{
					RaidDailyInfo rd = Screen.DailyInfoList[i]; if (rd == null) { continue; }
					if(rd.RemainingDailyTime > 0) { continue; }
					if(rd.RemainingTimeTillAnnounce > 0) { continue; }
					if(rd.AnnounceTime <= ResultDisplayTime) { continue; }

					Screen.OpenRanking(RankingManager.ViewType.TOPRANK, rd, true, () => { IsFinish = true; });
					ResultDisplayTime = rd.AnnounceTime;
					return;
				}
				// No result qualified, so the step ends without a popup.
				IsFinish = true;
			}
			else { IsFinish = true; }
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}
	#endregion // OpeningResult

	#region OpeningGradeUp
	private class OpeningGradeUp : IOpening
	{
		private ScreenGuildRaid Screen;
		public OpeningGradeUp(ScreenGuildRaid screen)
		{
			Screen = screen;
		}

		private GuildEventInfo_Raid.GuildRaidGrade	CurrentGrade
		{
			get { return Screen.CurrentDailyInfo != null ? Screen.CurrentDailyInfo.GuildGrade : GuildEventInfo_Raid.GuildRaidGrade.I; }
		}
		private bool IsGradeUp
		{
			// Compares the grade's integer value with the stored grade, so after OpeningCheck
			// resets the stored grade to 0, any grade above 0 counts as a grade up.
			get { return (int)CurrentGrade > Grade; }
		}

		public int Grade
		{
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_RAID_GRADE); }
			set
			{
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_RAID_GRADE, value);
				TeldevoPrefs.Save();
			}
		}
		public int GradeDisplayTime
		{
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_RAID_GRADE_DISPLAY_TIME); }
			set
			{
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_RAID_GRADE_DISPLAY_TIME, value);
				TeldevoPrefs.Save();
			}
		}

		public void Initialize()
		{
			// The modal is only for guild members, and at most once per open day: it is skipped
			// when that day's start time is not after the stored display time.
			if(!Singleton<GuildManager>.Instance.IsInGuild()) { IsFinish = true; return; }
			if(Screen.CurrentDailyInfo == null) { IsFinish = true; return; }
			if(Screen.CurrentDailyInfo.StartTime <= GradeDisplayTime) { IsFinish = true; return; }

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("AfterGrade",		CurrentGrade);
			data.Add("IsGradeUp",		IsGradeUp);
			// The modal data is built before Grade is overwritten, so IsGradeUp still compares
			// against the old stored grade.
			UIManager.ShowModal("GuildRaidGradeUp", data, (d) => { IsFinish = true; }, false);
			Grade = (int)CurrentGrade;
			// Storing the day's finish time means a day that starts later will pass the StartTime
			// check above.
			GradeDisplayTime = Screen.CurrentDailyInfo.FinishTime;
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}
	#endregion // OpeningGradeUp

	#region OpeningFinish
	private class OpeningFinish : IOpening
	{
		private ScreenGuildRaid Screen;

		public OpeningFinish(ScreenGuildRaid screen)
		{
			Screen = screen;
		}

		public void Initialize()
		{
			// Unlocks the buttons that OpeningStart locked and brings the overlay chat back.
			Screen.IsButtonPressed = false;
			Singleton<ChatManager>.Instance.ShowOverlayChat();
		}

		public void Update()
		{
		}

		public bool IsFinish        { get { return true; } }
	}
	#endregion // OpeningFinish

	/// <summary>
	/// Index of the day currently shown. It starts at -1 so the first index read after the opening
	/// differs and the day is drawn.
	/// </summary>
	private int DisplayDataIndex		= -1;
	/// <summary>
	/// Last enabled state applied to the challenge button; it starts true so the button is only
	/// disabled when a closed day is shown.
	/// </summary>
	private bool DisplayButtonOpen		= true;
	private IOpening CurrentOpening		= null;
	/// <summary>
	/// Shared input lock. Each tap handler sets it and the modal's close callback clears it, so
	/// only one popup opens at a time.
	/// </summary>
	private bool IsButtonPressed		= false;
	private int RetryCount				= 0;
	/// <summary>
	/// Seconds since the last accepted top API response, or null while no response has been
	/// accepted.
	/// </summary>
	private float? TopAPITimer			= null;
	/// <summary>
	/// Set by the confirm popup through setDontRefresh; while it returns true, Refresh does
	/// nothing.
	/// </summary>
	private Func<bool> DontRefresh		= null;
	private Action ReloadCallback		= null;
	/// <summary>
	/// OnReLoad marks a reload in progress, and ReLoadWait holds the button disabled for at least
	/// two seconds.
	/// </summary>
	private bool OnReLoad				= false;
	private bool ReLoadWait				= false;
	/// <summary>
	/// Set once a return to the map has started, so CheckRefresh does not start it again.
	/// </summary>
	private bool IsReturningToMap		= false;

	private GuildEventInfo_Raid			_RaidInfo;
	private Texture						_BgTexture;
	private Texture						_GuideBanner;
	private Texture						_BestTimeBoard;
	private Texture						_MvpTitle;
	private Texture						_PersonalPointTrophyTexture;
	private Texture						_PersonalRankTrophyTexture;
	private Texture						_GuildRankTrophyTexture;
	private int?						_RewardRefreshTime = null;

	private bool IsMonsterDownloadEnd	= false;
	/// <summary>
	/// OpeningIndex counts finished steps; the opening is over once it reaches the list's count.
	/// </summary>
	private bool IsOpening				{ get { return OpeningIndex < OpeningFactoryList.Count; } }
	private WorldQuestData WorldData	{ get { return masterDataManager.Instance.worldQuestData; } }
	private GuildEventInfo EventInfo
	{
		get
		{
			if (WorldData == null) { return null; }
			if (WorldData.GuildEvents == null) { return null; }
			if (!WorldData.GuildEvents.ContainsKey(EventData.EVENT_TYPE.GUILD_RAID)) { return null; }
			return WorldData.GuildEvents[EventData.EVENT_TYPE.GUILD_RAID];
		}
	}
	/// <summary>
	/// Cached copy of the event's top info. The getter loads it from EventInfo when the cache is
	/// empty, and the setter writes through to EventInfo as well.
	/// </summary>
	private GuildEventInfo_Raid TopInfo
	{
		get
		{
			if(_RaidInfo == null && EventInfo != null) { _RaidInfo = EventInfo.GetTopInfo<GuildEventInfo_Raid>(); }
			return _RaidInfo;
		}
		set
		{
			_RaidInfo = value;
			EventInfo.SetTopInfo<GuildEventInfo_Raid>(value);
		}
	}
	private List<RaidDailyInfo> DailyInfoList		{ get { return TopInfo != null ? TopInfo.DailyInfo : null; } }
	private RaidDailyInfo CurrentDailyInfo			{ get { return TopInfo != null ? TopInfo.OpenRaid : null; } }
	/// <summary>
	/// A refresh is due when 1800 seconds have passed since the last response, the active boss's
	/// time is up, the day's time is up, or the next day's start has been reached.
	/// </summary>
	private bool IsNeedRefresh
	{
		get
		{
			return (TopAPITimer ?? 0f) >= DefaultUpdateTime
				|| IsRaidFinish
				|| IsChangeDay
				|| IsStartNextDay;
		}
	}
	private bool IsRaidFinish
	{
		get
		{
			if(CurrentDailyInfo == null) { return false; }
			if(CurrentDailyInfo.ActiveBossData == null) { return false; }
			return CurrentDailyInfo.RemainingActiveTime <= 0;
		}
	}
	/// <summary>
	/// True when the day has at most 30 * 60 = 1800 remaining, so a value of 1799 shows the
	/// near-end balloon.
	/// </summary>
	private bool IsNearEnd
	{
		get
		{
			if(CurrentDailyInfo == null) { return false; }
			return TopInfo.RemainingDailyTime <= 30 * 60;
		}
	}
	private bool IsChangeDay
	{
		get
		{
			if(CurrentDailyInfo == null) { return false; }
			return TopInfo.RemainingDailyTime <= 0;
		}
	}
	private bool IsStartNextDay
	{
		get
		{
			if(TopInfo == null) { return false; }
			return TopInfo.TimeTillNextDailyStart <= 0;
		}
	}
	private RaidDailyInfo.Difficulty? CurrentMode
	{
		// Null when no raid is open; otherwise the active difficulty of the open day.
		get { return CurrentDailyInfo != null ? CurrentDailyInfo.GetActiveDifficulty() : (RaidDailyInfo.Difficulty?)null; }
	}

	private string ImageSuffix		{ get { return 23.ToString(); } }
	private string LogoFileName		{ get { return "gEvent_logo_" + ImageSuffix; } }
	private string BgFileName		{ get { return "gEvent_bg_" + ImageSuffix; } }
	/// <summary>
	/// Loaded once on first use and then reused; the trophy, banner and title textures below follow
	/// the same pattern with their own file prefixes.
	/// </summary>
	private Texture BgTexture
	{
		get
		{
			if(_BgTexture == null) { _BgTexture = AssetManager.GuildEvents.GetTexture(BgFileName); }
			return _BgTexture;
		}
	}
	private string ExchangeFileName	{ get { return "gEvent_icon_" + ImageSuffix; } }
	private string MvpFileName		{ get { return "gEvent_mvp_" + ImageSuffix; } }

	private Texture GuideBanner
	{
		get
		{
			if(_GuideBanner == null)
			{
				string name		= "gEvent_banner_" + ImageSuffix;
				_GuideBanner	= AssetManager.GuildEvents.GetTexture(name);
			}
			return _GuideBanner;
		}
	}
	private Texture BestTimeBoard
	{
		get
		{
			if(_BestTimeBoard == null)
			{
				string name			= "gEvent_besttime_" + ImageSuffix;
				_BestTimeBoard		= AssetManager.GuildEvents.GetTexture(name);
			}
			return _BestTimeBoard;
		}
	}
	private Texture MvpTitle
	{
		get
		{
			if(_MvpTitle == null)
			{
				string name		= "gEvent_mvpranking_" + ImageSuffix;
				_MvpTitle		= AssetManager.GuildEvents.GetTexture(name);
			}
			return _MvpTitle;
		}
	}
	private Texture PersonalPointTrophyTexture
	{
		get
		{
			if(_PersonalPointTrophyTexture == null)
			{
				string name					= "gEvent_point_icon_" + ImageSuffix;
				_PersonalPointTrophyTexture	= AssetManager.GuildEvents.GetTexture(name);
			}
			return _PersonalPointTrophyTexture;
		}
	}
	private Texture PersonalRankTrophyTexture
	{
		get
		{
			if(_PersonalRankTrophyTexture == null)
			{
				string name					= "gEvent_solo_icon_" + ImageSuffix;
				_PersonalRankTrophyTexture	= AssetManager.GuildEvents.GetTexture(name);
			}
			return _PersonalRankTrophyTexture;
		}
	}
	private Texture GuildRankTrophyTexture
	{
		get
		{
			if(_GuildRankTrophyTexture == null)
			{
				string name					= "gEvent_team_icon_" + ImageSuffix;
				_GuildRankTrophyTexture		= AssetManager.GuildEvents.GetTexture(name);
			}
			return _GuildRankTrophyTexture;
		}
	}

	/// <summary>
	/// Help and reward pages share one base URL with 1 or 2 appended, and both use the help title.
	/// </summary>
	private string HelpUrl { get { return APIAgent.Instance.GetUrl(APIAgent.URL.URL_GUILD_RAID_HELP) + 1; } }
	private string HelpTitle { get { return UIManager.LocalizeKey("GUILD_RAID_HELP_TITLE"); } }
	private string RewardUrl { get { return APIAgent.Instance.GetUrl(APIAgent.URL.URL_GUILD_RAID_HELP) + 2; } }
	private string RewardTitle { get { return HelpTitle; } }

	/// <summary>
	/// The constant is cached once found; while it is missing, each read tries again and returns
	/// 180.
	/// </summary>
	private int RewardRefreshTime
	{
		get
		{
			if (_RewardRefreshTime == null)
			{
				ConstantNumberTable.ConstantNumberData constantData = MasterDataAssets.GetConstantNumber("GUILD_RAID_REWARD_REFRESH_TIME");
				if(constantData != null) { _RewardRefreshTime = constantData.Value; }
			}
			return _RewardRefreshTime ?? 180;
		}
	}
	/// <summary>
	/// Clears the reload and return flags each time the screen is initialized.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		OnReLoad	= false;
		ReLoadWait	= false;
		IsReturningToMap	= false;
	}

	/// <summary>
	/// The order matters: the timer advances before CheckRefresh reads it, and the opening step
	/// runs before the checks that wait for it to finish.
	/// </summary>
	private void Update()
	{
		UpdateTimer();
		UpdateOpening();
		CheckRefresh();
		UpdateDailyInfo();
		UpdateReloadButton();
	}
	private void UpdateTimer()
	{
		if(TopAPITimer != null) { TopAPITimer += Time.deltaTime; }
	}
	/// <summary>
	/// Builds one step from its factory, initializes it, then updates it each frame. A step whose
	/// IsFinish is true right after Initialize still takes one frame, so the eleven steps need at
	/// least eleven frames.
	/// </summary>
	private void UpdateOpening()
	{
		if(!IsOpening) { return; }
		if(CurrentOpening == null)
		{
			if(OpeningFactoryList[OpeningIndex] == null) { return; }
			CurrentOpening = OpeningFactoryList[OpeningIndex](this);
			CurrentOpening.Initialize();
		}
		if(CurrentOpening == null) { return; }

		CurrentOpening.Update();
		if(CurrentOpening.IsFinish)
		{
			CurrentOpening = null;
			OpeningIndex++;
		}
	}
	private void CheckRefresh()
	{
		if(IsOpening) { return; }
		if(IsReturningToMap) { return; }
		if(!IsNeedRefresh) { return; }

		// An event that is no longer valid sends the player back to the world map instead of
		// reloading this screen.
		if(EventInfo != null && !EventInfo.IsValid)
		{
			IsReturningToMap = true;
			StartCoroutine(ReturnToWorldMap());
			return;
		}
		Refresh();
	}
	private void Refresh()
	{
		if(DontRefresh != null && DontRefresh())	{ return; }
		// Reloads by changing to the ScreenGuildRaid screen again, which starts the opening
		// sequence over.
		UIManager.ChangeScreen("ScreenGuildRaid", null, null, true);
	}
	private void UpdateDailyInfo()
	{
		if(IsOpening) { return; }
		// Only redraws the day labels and buttons when the swipe moves to a different day.
		int index = SwipeRotation.GetCurrentDataIndex();
		if(index == DisplayDataIndex) { return; }

		DisplayDataIndex = index;
		// An index past the end of the list is remembered but not drawn.
		if(DailyInfoList != null && DailyInfoList.Count > DisplayDataIndex)
		{
			RaidDailyInfo dailyInfo = DailyInfoList[DisplayDataIndex];
			SetupDailyInfoObject(dailyInfo);
		}
	}

	private void CallTopAPI()
	{
		// Clearing the cache makes the next TopInfo read in SuccessTopAPI fetch again from
		// EventInfo instead of reusing the old value.
		TopInfo = null;
		APIAccessParameter param = new APIAccessParameter();
		APIAgent.Instance.Access(APIAccessId.ID.WORLD_GUILD_RAID_INFO, this, "SuccessTopAPI", "RetryTopAPI", param, false);
	}
	private void SuccessTopAPI()
	{
		// An empty day list, or an open raid whose boss already has zero HP, is treated like a
		// failure and retried.
		if(TopInfo == null || DailyInfoList == null || DailyInfoList.Count == 0)
		{
			RetryTopAPI();
			return;
		}

		if(CurrentDailyInfo != null && CurrentDailyInfo.ActiveBossData != null && CurrentDailyInfo.ActiveBossData.CurrentHp <= 0)
		{
			RetryTopAPI();
			return;
		}

		// Starting the timer marks the fetch as accepted and lets OpeningTopAPI finish.
		TopAPITimer = 0f;
	}
	private void RetryTopAPI()
	{
		RetryCount++;
		// With MaxRetryCount 3, the calls made at counts 0, 1, 2 and 3 can fail; the next failure
		// makes the count 4 and returns to the map.
		if(RetryCount > MaxRetryCount)	{ StartCoroutine(ReturnToWorldMap()); return; }
		CallTopAPI();
	}

	private void CallMonsterDownload(List<int> monsterIdList)
	{
		APIAccessParameter param = new APIAccessParameter();
		param.m_naMonsterIdsForConsume = monsterIdList.ToArray();
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "SuccessMonsterDownload", "FailMonsterDownload", param, false);
	}
	private void SuccessMonsterDownload()
	{
		IsMonsterDownloadEnd = true;
	}
	private void FailMonsterDownload()
	{
		IsMonsterDownloadEnd = true;
	}

	private void CallReloadAPI()
	{
		APIAccessParameter param = new APIAccessParameter();
		// Both the success and the failure callback go to SuccessReloadAPI, so the screen is set
		// up again and the reload callback runs either way.
		APIAgent.Instance.Access(APIAccessId.ID.WORLD_GUILD_RAID_MINI_INFO, this, "SuccessReloadAPI", "SuccessReloadAPI", param, false);
	}
	private void SuccessReloadAPI()
	{
		Setup();
		if(ReloadCallback != null) { ReloadCallback(); }
	}

	/// <summary>
	/// Applies the textures, builds the swipe panel and draws the last day in the list; it relies
	/// on DailyInfoList having at least one entry.
	/// </summary>
	private void Setup()
	{
		AssetManager.GuildEvents.SetTexture(LogoTexture, LogoFileName);
		AssetManager.GuildEvents.SetTexture(ExchangeTexture, ExchangeFileName);
		AssetManager.GuildEvents.SetTexture(MvpTexture, MvpFileName);
		if(Background != null) { Background.mainTexture = BgTexture; }
		SetupRotationPanel();
		SetupDailyInfoObject(DailyInfoList[DailyInfoList.Count - 1]);
	}
	private void SetupDailyInfoObject(RaidDailyInfo dailyInfo)
	{
		SetupDayTime(dailyInfo);
		// The near-end balloon shows only for the open day, and only when IsNearEnd is true.
		UIUtil.SetActive(NearEndBalloon, CurrentDailyInfo != null && dailyInfo.Day == CurrentDailyInfo.Day && IsNearEnd);
		SetupChallengeButton(dailyInfo);
	}
	private void SetupDayTime(RaidDailyInfo dailyInfo)
	{
		if(dailyInfo == null) { return; }
		SetupGradeIcon(GradeSprite, dailyInfo.GuildGrade);
		UIUtil.SetText(DayLabel, string.Format(UIManager.LocalizeKey("GUILD_EVENT_DAILY_FORMAT"), dailyInfo.Day));
		UIUtil.SetText(DayTimeLabel, GetDayTime(dailyInfo));
	}
	private string GetDayTime(RaidDailyInfo dailyInfo)
	{
		if(dailyInfo == null) { return string.Empty; }
		DateTime start = UIUtil.ConvertUnixTimeToLocalDateTime(dailyInfo.StartTime);
		DateTime end = UIUtil.ConvertUnixTimeToLocalDateTime(dailyInfo.FinishTime);
		return string.Format(UIManager.LocalizeKey("GUILD_RAID_TOP_DAY_TIME_FORMAT"), dailyInfo.Day, start, end);
	}

	private void SetupGradeIcon(UISprite uiSprite, GuildEventInfo_Raid.GuildRaidGrade grade)
	{
		if(uiSprite == null) { return; }
		if(grade == GuildEventInfo_Raid.GuildRaidGrade.Invalid) { return; }

		// The sprite name comes from the enum name; an Invalid grade leaves the sprite unchanged.
		string gradeName = "rank_" + grade.ToString();
		uiSprite.spriteName = gradeName;

		UIButton uiButton = uiSprite.gameObject.GetComponent<UIButton>();
		if(uiButton == null) { return; }
		// Also sets the button's normal sprite so the button keeps showing the same grade.
		uiButton.normalSprite = gradeName;
	}

	private void SetupRotationPanel()
	{
		SetPanelDepthByParent(SwipeRotationPanel, 1);

		// Passes the number of days and the last index, matching the last day that Setup draws.
		SwipeRotation.SetDataTotal(DailyInfoList.Count, DailyInfoList.Count - 1);
		SwipeRotation.SetUpdateFunction(SetupSwipeWidget);
		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{ "onScreen",	true },
		};
		SwipeRotation.Initialize(data);
	}
	/// <summary>
	/// Called by SwipeRotation for each slot. It passes data and delegates so the widget can open
	/// this screen's popups with this screen's state.
	/// </summary>
	private void SetupSwipeWidget(int index, GameObject go, int centerIndex)
	{
		if(go == null) { return; }

		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{ "TopInfo",					TopInfo },
			{ "DailyInfo",					DailyInfoList[index] },
			{ "ImageSuffix",				ImageSuffix },
			{ "OpenReward",					(Action<Action>)((callback) => { OpenReward(callback); } ) },
			{ "OpenRanking",				(Action<RaidDailyInfo, Action>)((dailyInfo, callback) => { OpenRanking(RankingManager.ViewType.SELFRANK, dailyInfo, true, callback); } ) },
			{ "OpenPersonalRanking",		(Action<RaidDailyInfo, Action>)((dailyInfo, callback) => { OpenRanking(RankingManager.ViewType.SELFRANK, dailyInfo, false, callback); } ) },
			{ "OpenPersonalRewardList",		(Action<RaidDailyInfo, Action>)((dailyInfo, callback) => {
				OpenRewardList(PopupDivinePalaceReward.RewardType.GuildRaidPersonalPoint, dailyInfo, callback);
			}) },
			{ "OpenPersonalRankRewardList",	(Action<RaidDailyInfo, Action>)((dailyInfo, callback) => {
				OpenRewardList(PopupDivinePalaceReward.RewardType.GuildRaidPersonalRank, dailyInfo, callback);
			}) },
			{ "OpenGuildRankRewardList",	(Action<RaidDailyInfo, Action>)((dailyInfo, callback) => {
				OpenRewardList(PopupDivinePalaceReward.RewardType.GuildRaidGuildRank, dailyInfo, callback);
			}) },
			{ "GuideBanner",				GuideBanner },
			{ "BestTimeBoard",				BestTimeBoard },
		};

		// Reuses the widget already placed in the slot, or loads a new one on the slot's first
		// fill.
		if(go.transform.childCount > 0)
		{
			GameObject c					= go.transform.GetChild(0).gameObject;
			WidgetGuildRaid widgetRaid		= c.GetComponent<WidgetGuildRaid>(); if(widgetRaid == null) { return; }
			widgetRaid.UpdateData(data);
		}
		else
		{
			UIManager.LoadCommonWidget("WidgetGuildRaid", data, go.transform, true);
		}
	}
	private void SetupChallengeButton(RaidDailyInfo dailyInfo)
	{
		if(dailyInfo == null) { return; }

		// For the open day with a chosen mode, the enter button replaces the challenge button and
		// a balloon shows the mode: EASY shows the free balloon, any other mode shows the time
		// attack balloon.
		if(CurrentDailyInfo != null && CurrentDailyInfo.Day == dailyInfo.Day && CurrentMode != null)
		{
			UIUtil.SetActive(ChallengeButton, false);
			UIUtil.SetActive(EnterButton, true);
			if(CurrentDailyInfo != null && CurrentDailyInfo.ActiveBossData != null)
			{
				UIUtil.SetText(EnterCountLabel, string.Format(UIManager.LocalizeKey("GUILD_RAID_CHALLENGING_COUNT"), CurrentDailyInfo.ActiveBossData.ChallengerCount));
			}

			switch(CurrentMode ?? RaidDailyInfo.Difficulty.NORMAL)
			{
				case RaidDailyInfo.Difficulty.EASY:
					UIUtil.SetActive(FreeModeBalloon, true);
					UIUtil.SetActive(TimeAttackModeBalloon, false);
					break;
				default:
					UIUtil.SetActive(FreeModeBalloon, false);
					UIUtil.SetActive(TimeAttackModeBalloon, true);
					break;
			}
			return;
		}

		UIUtil.SetActive(ChallengeButton, true);
		UIUtil.SetActive(EnterButton, false);
		UIUtil.SetActive(FreeModeBalloon, false);
		UIUtil.SetActive(TimeAttackModeBalloon, false);
		// The label compares the day's finish time with the current time. With finish 5000, now
		// 4990 gives 10, which is not negative, so the select title is shown; at 5001 the event
		// end text is shown.
		UIUtil.SetText(ChallengeButtonLabel, dailyInfo.FinishTime - (int)masterDataManager.Instance.NowTime >= 0 ? UIManager.LocalizeKey("GUILD_RAID_MULTI_SELECT_TITLE") : UIManager.LocalizeKey("GUILD_RAID_EVENT_END"));

		bool buttonOpen = dailyInfo != null && dailyInfo.Status == RaidDailyInfo.RaidStatus.OPEN;
		// Only changes the button when the open state differs from the last state applied.
		if(DisplayButtonOpen != buttonOpen)
		{
			DisplayButtonOpen = buttonOpen;
			UIUtil.SetDisableButtonWithLabel(ChallengeButton, !DisplayButtonOpen, true);
		}
	}

	/// <summary>
	/// Back is ignored while another action holds the lock; otherwise the lock stays on while the
	/// screen returns to the map.
	/// </summary>
	public override void OnBack()
	{
		if(IsButtonPressed)	{ return; }

		IsButtonPressed = true;
		StartCoroutine(ReturnToWorldMap());
	}
	public void OnTapExchange()
	{
		if(IsButtonPressed)	{ return; }

		IsButtonPressed = true;
		OpenExchange(() => { IsButtonPressed = false; });
	}
	public void OnTapGrade()
	{
		if(IsButtonPressed)	{ return; }

		IsButtonPressed = true;
		OpenGradeSubTuto(() => { IsButtonPressed = false; });
	}
	/// <summary>
	/// Opens the MVP list for the day currently shown by the swipe.
	/// </summary>
	public void OnTapMvpList()
	{
		if(DailyInfoList == null) { return; }
		if(DailyInfoList.Count <= DisplayDataIndex) { return; }
		if(IsButtonPressed)	{ return; }

		IsButtonPressed = true;
		OpenMvpList(DailyInfoList[DisplayDataIndex], () => { IsButtonPressed = false; });
	}
	public void OnTapChallenge()
	{
		// Players not in a guild get the guild hint popup, whose refresh delegate can reload this
		// screen; members need an open raid to reach mode select.
		if(!Singleton<GuildManager>.Instance.IsInGuild())
		{
			if(IsButtonPressed)	{ return; }
			IsButtonPressed = true;
			OpenLeadGuild(() => { IsButtonPressed = false; });
		}
		else
		{
			if(CurrentDailyInfo == null) { return; }
			if(IsButtonPressed)	{ return; }

			IsButtonPressed = true;
			OpenModeSelect(() => { IsButtonPressed = false; });
		}
	}
	public void OnTapHelp()
	{
		if(IsButtonPressed)	{ return; }

		IsButtonPressed = true;
		OpenHelp(() => { IsButtonPressed = false; });
	}
	/// <summary>
	/// Three guards prevent a second reload: the shared lock, a reload already in progress, and the
	/// two-second hold.
	/// </summary>
	public void OnTapReload()
	{
		if(IsButtonPressed)	{ return; }
		if(OnReLoad)		{ return; }
		if(ReLoadWait)		{ return; }

		IsButtonPressed = true;
		OnReLoad		= true;
		ReLoadWait		= true;
		SetReloadButtonEnable(false);
		// The callback clears the lock when the reload API returns; UpdateReloadButton re-enables
		// the button only after that and after the hold.
		Reload(() => { IsButtonPressed = false; });
		StartCoroutine(WaitReloadUnlock());
	}
	private IEnumerator WaitReloadUnlock()
	{
		yield return new WaitForSeconds(2f);
		ReLoadWait	= false;
	}
	private void SetReloadButtonEnable(bool enable)
	{
		if(ReloadButton != null)
		{
			UIButton uiButton = ReloadButton.GetComponent<UIButton>();
			if(uiButton != null && uiButton.isEnabled != enable) { uiButton.isEnabled = enable; }
		}
	}
	private void UpdateReloadButton()
	{
		// Example: a response after 0.5 seconds re-enables the button at 2 seconds, and a response
		// after 3 seconds re-enables it at 3 seconds.
		if(!IsButtonPressed && OnReLoad && !ReLoadWait)
		{
			SetReloadButtonEnable(true);
			OnReLoad = false;
		}
	}

	private IEnumerator ReturnToWorldMap()
	{
		// Keeps input locked while any screen transition finishes, then waits one more frame
		// before unlocking and changing to the world map.
		m_state = UIBase.UIState.READY;
		IsButtonPressed = true;
		while(UIManager.IsInTransition())	{ yield return new WaitForEndOfFrame(); }
		yield return new WaitForEndOfFrame();
		IsButtonPressed = false;
		UIManager.ChangeScreen("ScreenWorldMap");
	}

	private void OpenExchange(Action callback)
	{
		// A positive exchange type opens the trade popup for that type; otherwise the prize
		// exchange list opens.
		if(EventInfo.ExchangeType > 0)
		{
			Dictionary<string, object> data	= new Dictionary<string, object>();
			data.Add("Type",		EventInfo.ExchangeType);
			UIManager.ShowModal("PopupTrade", data, (d) => { if(callback != null) { callback(); } }, false);
		}
		else
		{
			Dictionary<string, object> data	= new Dictionary<string, object>();
			UIManager.ShowModal("ModalPrizeExchangeList", data, (d) => { if(callback != null) { callback(); } }, false);
		}
	}
	private void OpenReward(Action callback)
	{
		Dictionary<string, object> data	= new Dictionary<string, object>()
		{
			{ "url",		RewardUrl },
			{ "title",		RewardTitle }
		};
		UIManager.ShowModal("ModalWebWindow", data, (d) => { if(callback != null) { callback(); } }, false);
	}
	private void OpenLeadGuild(Action callback)
	{
		Dictionary<string, object> data	= new Dictionary<string, object>()
		{
			{ "refresh",			(Action)(() => { Refresh(); }) }
		};
		UIManager.ShowModal("PopupGuildRaidHint", data, (d) => { if(callback != null) { callback(); } }, false);
	}

	private void OpenRanking(RankingManager.ViewType viewType, RaidDailyInfo dailyInfo, bool isGuild, Action callback = null)
	{
		// The league and the option depend on whether the guild or the personal ranking is
		// requested; -1 is used when no day is given.
		int[] selectLeagues	= new int[] { isGuild ? 5 : 1 };
		object option		= dailyInfo != null ? GuildEventInfo_Raid.GradeDayToOption(dailyInfo.GuildGrade, dailyInfo.Day) : -1;
		RankingManager.Instance.SetupRequestData(0, 23, selectLeagues, (int)viewType, 10, 1, 5, 5, option);
		Action<Dictionary<string, object>> callbackAction = (d) => { if(callback != null) { callback(); } };
		RankingManager.OpenRankingList(EventData.EVENT_TYPE.GUILD_RAID, string.Empty, false, callbackAction);
	}

	private void OpenMvpList(RaidDailyInfo dailyInfo, Action callback = null)
	{
		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{ "MvpTitle",		MvpTitle },
			{ "DailyInfo",		dailyInfo }
		};
		UIManager.ShowModal("PopupGuildRaidRankingLIst", data, (d) => { if(callback != null) { callback(); } }, false);
	}

	private void OpenModeSelect(Action callback)
	{
		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{ "OpenConfirm",		(Action<Action, RaidDailyInfo.Difficulty>)((a, d) => { OpenConfirm(a, d); } ) },
			{ "CurrentMode",		CurrentMode },
			{ "ImageSuffix",		ImageSuffix },
		};
		UIManager.ShowModal("ModalGuildRaidMultiSelect", data, (d) => { if(callback != null) { callback(); } }, false);
	}

	private void OpenRewardList(PopupDivinePalaceReward.RewardType rewardType, RaidDailyInfo dailyInfo, Action callback)
	{
		string title					= null;
		int currentNum					= 0;
		string currentNumFormat			= null;
		string trophyTitle				= null;
		string modalName				= null;
		Texture trophyTexture			= null;
		// isAsc is true for the two rank types and false for the point type.
		bool isAsc						= false;

		switch(rewardType)
		{
			case PopupDivinePalaceReward.RewardType.GuildRaidPersonalPoint:
				title			= UIManager.LocalizeKey("GUILD_RAID_REWARD_TITLE_PT_ACHIEVEMENT");
				currentNum		= TopInfo.PersonalTotalDamage;
				currentNumFormat= UIManager.LocalizeKey("GUILD_RAID_TOP_POINT");
				trophyTitle		= UIManager.LocalizeKey("GUILD_RAID_POINT_GET");
				modalName		= "PopupChampionshipCalendarReward";
				trophyTexture	= PersonalPointTrophyTexture;
				break;
			case PopupDivinePalaceReward.RewardType.GuildRaidPersonalRank:
				title			= UIManager.LocalizeKey("GUILD_RAID_REWARD_TITLE_PT_RANKING");
				currentNum		= TopInfo.PersonalRanking;
				currentNumFormat= UIManager.LocalizeKey("RANKING_UNIT");
				trophyTitle		= UIManager.LocalizeKey("GUILD_RAID_RANKING_TITLE");
				modalName		= "PopupChampionshipCalendarReward";
				trophyTexture	= PersonalRankTrophyTexture;
				isAsc			= true;
				break;
			case PopupDivinePalaceReward.RewardType.GuildRaidGuildRank:
				title			= UIManager.LocalizeKey("GUILD_RAID_REWARD_TITLE_TEAM_RANKING");
				currentNum		= dailyInfo.GuildRanking;
				currentNumFormat= UIManager.LocalizeKey("RANKING_UNIT");
				trophyTitle		= UIManager.LocalizeKey("GUILD_RAID_RANKING_TITLE");
				modalName		= "PopupChampionshipCalendarReward";
				trophyTexture	= GuildRankTrophyTexture;
				isAsc			= true;
				break;
		}

		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{ "Title",				title },
			{ "RewardType",			rewardType },
			{ "CurrentNum",			currentNum },
			{ "CurrentNumFormat",	currentNumFormat },
			{ "GuildRaidGrade",		(int)dailyInfo.GuildGrade },
			{ "BgTexture",			BgTexture },
			{ "TrophyTexture",		trophyTexture },
			{ "TrophyTitle",		trophyTitle },
			{ "IsAsc",				isAsc },
		};
		UIManager.ShowModal(modalName, data, (d) => { if(callback != null) { callback(); } }, false);
	}

	private void OpenConfirm(Action callback, RaidDailyInfo.Difficulty? difficulty = null)
	{
		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{ "raidInfo",			CurrentDailyInfo },
			{ "setDontRefresh",		(Action<Func<bool>>)((func) => { DontRefresh = func; } ) },
			{ "refresh",			(Action)(() => { Refresh(); }) },
			{ "killers",			EventInfo.GuildEventKillerMonsters },
			{ "mapObject",			GetData<MapObject_Glotama_GuildRaid>("mapObject") },
		};
		// The difficulty is only added when one is chosen, so a popup opened without one gets no
		// raidDifficulty key.
		if(difficulty != null) { data.Add("raidDifficulty", difficulty); }

		UIManager.ShowModal("PopupRebirthQuestConfirm", data, (d) => { if(callback != null) { callback(); } }, false);
	}
	/// <summary>
	/// Hides the given modal if there is one, plays the OK sound, and changes to ScreenGachaTop.
	/// </summary>
	private void GoToGacha(ModalSimpleMonsterList _modal)
	{
		if((_modal != null))
			_modal.Hide();

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
		UIManager.ChangeScreen("ScreenGachaTop");
	}

	private void OpenSubTuto(SubTutoStatus	status, Action callback)
	{
		List<List<string>> helpList = null;
		// None gives the five-page tutorial and Once gives one page. Finish, or any other value,
		// opens no help and runs the callback right away.
		switch(status)
		{
			case SubTutoStatus.None:		helpList = new List<List<string>>()
			{
				new List<string>(){ "GUILD_RADE_TUTO_1", "Tutorial_GuildRaid_01"},
				new List<string>(){ "GUILD_RADE_TUTO_2", "Tutorial_GuildRaid_02"},
				new List<string>(){ "GUILD_RADE_TUTO_3", "Tutorial_GuildRaid_03"},
				new List<string>(){ "GUILD_RADE_TUTO_4", "Tutorial_GuildRaid_04"},
				new List<string>(){ "GUILD_RADE_TUTO_5", "Tutorial_GuildRaid_05"},
			}; break;
			case SubTutoStatus.Once:		helpList = new List<List<string>>()
			{
				new List<string>(){ "GUILD_RADE_TUTO_CHANGE",	"Tutorial_GuildRaid_05"},
			}; break;
			default:
			case SubTutoStatus.Finish:		break;
		}
		if(helpList != null)	{ UIUtil.OpenSlideHelp(helpList, callback); }
		else if(callback != null) { callback(); }
	}

	private void OpenGradeSubTuto(Action callback)
	{
		List<List<string>> helpList = new List<List<string>>()
		{
			new List<string>(){ "GUILD_RAID_GRADE_SUB_TUTO", "Tutorial_GuildRaid_05"},
		};
		UIUtil.OpenSlideHelp(helpList, callback);
	}

	private void OpenHelp(Action callback)
	{
		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{ "url",		HelpUrl },
			{ "title",		HelpTitle },
		};
		UIManager.ShowModal("ModalWebWindow", data, (d) => { if(callback != null) { callback(); } }, false);
	}

	private void Reload(Action callback)
	{
		ReloadCallback = callback;
		CallReloadAPI();
	}
}
