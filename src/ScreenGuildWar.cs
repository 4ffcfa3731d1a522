/*
 * Drives the guild war screen. A chain of opening steps loads top data, downloads assets, builds
 * the map, fills the UI and shows once-per-term dialogs, and after that Update runs every frame.
 * Each frame animates a sliding log ticker, counts down to the next event time and, once a reload
 * has been requested for long enough, reopens the screen. IsButtonPressed is one input lock shared
 * by every tap handler and the opening steps, and modal close callbacks clear it.
 * RequireReloadStatus is public: the timer, app resume and the reload button set it, and
 * CheckAndReloadScreen consumes it.
 */
using UnityEngine;
using UI;
using System.Collections;
using System.Collections.Generic;

public class ScreenGuildWar : UIScreen {
	/// <summary>
	/// 状態のリロードが必要な状況
	/// </summary>
	public enum ReloadStatus {
		Unnecessary,		// 必要なし
		User,				// ユーザー操作
		Resume,				// 再開
		Timer,              // タイマー
		DataError,			// データ取得失敗
	}
	/// <summary>
	/// ログの表示状態
	/// </summary>
	private enum LogStatus {
		SlideIn,
		Wait,
		SlideOut,
		WaitFinish,
		Finish,
	}
	/// <summary>
	/// ログの始点X座標
	/// </summary>
	private const float LOG_START_X = 800;
	/// <summary>
	/// ログの目的地X座標
	/// </summary>
	private const float LOG_TARGET_X = 0;
	/// <summary>
	/// ログの終点X座標
	/// </summary>
	private const float LOG_END_X = -800;
	/// <summary>
	/// Number of retries allowed for the top API; the fourth consecutive failure returns to the
	/// world map.
	/// </summary>
	private const int MaxRetryCount = 3;

	[SerializeField] private UISprite				MyGuildRank;
	[SerializeField] private UILabel				MyGuildNameLabel;
	[SerializeField] private UITexture				MyGuildFlag;
	[SerializeField] private List<UIProgressBar>	ProgressBarList;
	[SerializeField] private GameObject				ReloadButton;
	[SerializeField] private UILabel				LogLabel;
	[SerializeField] private UILabel				NextLimitLabel;
	[SerializeField] private UILabel				RemainingTimeLabel;
	[SerializeField] private GameObject             NearEndObj;
	[SerializeField] private UITexture              BonusTexture;
	[SerializeField] private UITexture              RankingTexture;
	[SerializeField] private UILabel                DeckCountLabel;

	/// <summary>
	/// Any value other than Unnecessary makes CheckAndReloadScreen start counting frames toward a
	/// reload.
	/// </summary>
	public ReloadStatus RequireReloadStatus = ReloadStatus.Unnecessary;
	/// <summary>
	/// Counts consecutive frames with a pending reload; it resets whenever nothing is pending or a
	/// popup blocks the TCP link.
	/// </summary>
	public int ReloadCount = 0;

    /// <summary>
    /// Input lock shared by all tap handlers, OnBack and the opening steps; it is set before a
    /// modal opens and cleared in that modal's close callback.
    /// </summary>
    private bool          IsButtonPressed  = false;
	private bool          HasTopInfo       = false;
	private int           RetryCount       = 0;
	/// <summary>
	/// Last remaining-seconds value written to the label, so the text is rewritten only when the
	/// value changes.
	/// </summary>
	private int           DisplayRemainingTime;
	/// <summary>
	/// Snapshot of CurrentStatus taken in SetupTargetTime; the caption, the countdown target and
	/// the idle ticker messages follow this snapshot, not the live status.
	/// </summary>
	private GuildWarManager.GameStatus      DisplayStatus;
	private Queue<GuildWarLogRecord>		LogQueue              = new Queue<GuildWarLogRecord>();
	private GuildWarLogRecord				CurrentLog			  = null;
	private LogStatus						Status                = LogStatus.Finish;
	/// <summary>
	/// Seconds spent in the current phase; any overshoot carries into the next phase.
	/// </summary>
	private float							LogProgress;
	/// <summary>
	/// Duration in seconds of each phase, so one log takes 1 + 3 + 1 + 1 = 6 seconds before Finish
	/// clears it.
	/// </summary>
	private Dictionary<LogStatus, float>	LogTimeDic            = new Dictionary<LogStatus, float>() {
		{ LogStatus.SlideIn,    1.0f },
		{ LogStatus.Wait,       3.0f },
		{ LogStatus.SlideOut,   1.0f },
		{ LogStatus.WaitFinish, 1.0f },
		{ LogStatus.Finish,     0.0f }
	};
	private Dictionary<GuildWarFlagColor, string> FlagNameDic = new Dictionary<GuildWarFlagColor, string> {
		{ GuildWarFlagColor.Red,    "Guild_War_flag_1" },
		{ GuildWarFlagColor.Blue,   "Guild_War_flag_2" },
		{ GuildWarFlagColor.Yellow, "Guild_War_flag_3" },
		{ GuildWarFlagColor.Green,  "Guild_War_flag_4" },
	};

	private GameObject          MapObject {
		get { return GuildWarManager.Map; }
	}

	private GuildWarMap			Map {
		// Looks up the component on every access and returns null when the manager has no map
		// object.
		get { return (MapObject != null) ? MapObject.GetComponent<GuildWarMap>() : null; }
	}
	private GuildWarEventInfo	EventInfo {
		get { return GuildWarManager.EventInfo; }
	}
	private GuildWarManager.GameStatus	CurrentStatus {
		get { return GuildWarManager.CurrentStatus; }
	}
	/// <summary>
	/// Localized caption for the countdown; Interval formats TermId + 1 because it counts down to
	/// the next term's matching.
	/// </summary>
	private string			TargetName {
		get {
			switch(DisplayStatus) {
				case GuildWarManager.GameStatus.Matching:
					return string.Format(UIManager.LocalizeKey("GUILD_WAR_TIME_MESSAGE_2"), EventInfo.TermId);
				case GuildWarManager.GameStatus.InGame:
					return string.Format(UIManager.LocalizeKey("GUILD_WAR_TIME_MESSAGE_4"), EventInfo.TermId);
				case GuildWarManager.GameStatus.WaitResult:
					return string.Format(UIManager.LocalizeKey("GUILD_WAR_TIME_MESSAGE_5"), EventInfo.TermId);
				case GuildWarManager.GameStatus.Interval:
					return string.Format(UIManager.LocalizeKey("GUILD_WAR_TIME_MESSAGE_3"), EventInfo.TermId + 1);
				case GuildWarManager.GameStatus.Finish:
				default:
					return string.Format(UIManager.LocalizeKey("GUILD_WAR_TIME_MESSAGE_1"), EventInfo.TermId);
			}
		}
	}
	/// <summary>
	/// Event time that the countdown runs to for DisplayStatus; WaitResult adds AnnounceOffset to
	/// the term end. An unlisted status returns 0, which UpdateTargetTime treats as no target and
	/// answers with a timer reload.
	/// </summary>
	private int				TargetTime {
		get {
			switch(DisplayStatus) {
				case GuildWarManager.GameStatus.Matching:
					return EventInfo.TermStartTime;
				case GuildWarManager.GameStatus.InGame:
					return EventInfo.TermEndTime;
				case GuildWarManager.GameStatus.WaitResult:
					return EventInfo.TermEndTime + EventInfo.AnnounceOffset;
				case GuildWarManager.GameStatus.Interval:
					return EventInfo.NextMatchingTime;
				case GuildWarManager.GameStatus.Finish:
					return EventInfo.CloseTime;
				default:
					return 0;
			}
		}
	}
	/// <summary>
	/// Built once from the keys of GuildDic and cached in _FlagDic for the screen's lifetime. Each
	/// key must appear in FlagNameDic, because its indexer throws for a missing color.
	/// </summary>
	private Dictionary<GuildWarFlagColor, Texture>	FlagDic {
		get {
			if(_FlagDic == null) {
				_FlagDic = new Dictionary<GuildWarFlagColor, Texture>();
				foreach(var kvp in GuildWarManager.GuildDic) {
					var Color = kvp.Key;
					_FlagDic.Add(kvp.Key, AssetManager.GuildWar.GetTexture(FlagNameDic[Color]));
				}
			}
			return _FlagDic;
		}
	}
	private Dictionary<GuildWarFlagColor, Texture>  _FlagDic;

	#region Init

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
		base.Initialize(data, cb);
		// Stays LOADING until OpeningSetupScreen sets READY.
		m_state = UIState.LOADING;

		masterDataManager.Instance.worldQuestData.SetCurrentWorld(4);
	}

	public override void OnFinal() {
		base.OnFinal();
		GuildWarManager.LeaveAction();
	}

	#endregion

	#region Update

	/// <summary>
	/// Order matters: an idle message queued first can be dequeued by UpdateLog in the same frame,
	/// and a reload requested by the timer is counted by CheckAndReloadScreen in that same frame.
	/// </summary>
	private void Update() {
		UpdateOutGameLog();
		UpdateLog();
		UpdateTargetTime();
		CheckAndReloadScreen();
	}
	/// <summary>
	/// Outside InGame, keeps the ticker busy by queuing a status message whenever nothing is queued
	/// or showing, so the message repeats every cycle; during InGame, entries come only from
	/// UpdateMap.
	/// </summary>
	private void UpdateOutGameLog() {
		if(IsOpening)	{ return; }
		if(LogQueue.Count > 0)	{ return; }
		if(CurrentLog != null)	{ return; }
		switch(DisplayStatus) {
			case GuildWarManager.GameStatus.Matching:
				var Message = UIManager.LocalizeKey("GUILD_WAR_WAIT_START");
				var NewLog = new GuildWarLogRecord(Message, null, true, false);
				LogQueue.Enqueue(NewLog);
				break;
			case GuildWarManager.GameStatus.WaitResult:
			case GuildWarManager.GameStatus.Interval:
			case GuildWarManager.GameStatus.Finish:
				var Message2 = string.Format(UIManager.LocalizeKey("GUILD_WAR_TERM_FINISH"), EventInfo.TermId);
				var NewLog2 = new GuildWarLogRecord(Message2, null, true, false);
				LogQueue.Enqueue(NewLog2);
				break;
		}
	}
	private void UpdateLog() {
		if(IsOpening)	{ return; }
		// When idle, the next queued log starts at the right edge in SlideIn with a fresh timer.
		if(CurrentLog == null) {
			if(LogQueue != null && LogQueue.Count > 0) {
				Status         = LogStatus.SlideIn;
				CurrentLog     = LogQueue.Dequeue();
				LogProgress    = 0;
				UIUtil.SetActive(LogLabel, true);
				UIUtil.SetText(LogLabel, CurrentLog.Message);
				var NewPos    = LogLabel.transform.localPosition;
				NewPos.x      = LOG_START_X;
				LogLabel.transform.localPosition = NewPos;
			}
			return;
		}
		LogProgress      += Time.deltaTime;
		var EasingType    = UIUtil.Easing.Linear;
		var TargetX       = 0f;
		var PrevX         = 0f;
		// Each phase eases from PrevX to TargetX over its LogTimeDic duration, while Wait and
		// WaitFinish hold still. Finish hides the label and frees CurrentLog so a later frame can
		// dequeue another entry.
		switch(Status) {
			case LogStatus.SlideIn:
				EasingType    = UIUtil.Easing.EaseOutCubic;
				PrevX         = LOG_START_X;
				TargetX       = LOG_TARGET_X;
				break;
			case LogStatus.Wait:
				EasingType    = UIUtil.Easing.Linear;
				PrevX         = LOG_TARGET_X;
				TargetX       = LOG_TARGET_X;
				break;
			case LogStatus.SlideOut:
				EasingType    = UIUtil.Easing.EaseOutCubic;
				PrevX         = LOG_TARGET_X;
				TargetX       = LOG_END_X;
				break;
			case LogStatus.WaitFinish:
				PrevX         = LOG_END_X;
				TargetX       = LOG_END_X;
				break;
			case LogStatus.Finish:
				UIUtil.SetActive(LogLabel, false);
				UIUtil.SetText(LogLabel, string.Empty);
				CurrentLog     = null;
				break;
		}
		var NewPos2       = LogLabel.gameObject.transform.localPosition;
		NewPos2.x         = UIUtil.Ease(EasingType, PrevX, TargetX, LogProgress);
		LogLabel.transform.localPosition = NewPos2;
		// Moves on one phase once its time is up and keeps the overshoot: at 3.02 s in Wait,
		// Status becomes SlideOut with LogProgress 0.02. Status never advances past Finish.
		if(Status < LogStatus.Finish && LogProgress >= LogTimeDic[Status]) {
			LogProgress       -= LogTimeDic[Status];
			Status            += 1;
		}
	}
	private void UpdateTargetTime() {
		if(IsOpening)	{ return; }
		// A remaining time of zero or less, including a missing target, requests a timer reload;
		// in Finish the displayed value is forced to 0 only after that check.
		var Remain = TargetTime > 0 ? UIUtil.CalcRemainingSec(TargetTime) : 0;
		if(Remain <= 0) {
			RequireReloadStatus = ReloadStatus.Timer;
		}
		if(DisplayStatus == GuildWarManager.GameStatus.Finish) {
			Remain = 0;
		}
		// The label and the near-end marker are refreshed only when the remaining value changes.
		if(Remain != DisplayRemainingTime) {
			UIUtil.SetText(RemainingTimeLabel, UIUtil.ConvertRemainingSecToFormatString(Remain, "HH:mm:ss"));
			DisplayRemainingTime = Remain;
			UIUtil.SetActive(NearEndObj, GuildWarManager.ShowNearEnd);
		}
	}

	private void CheckAndReloadScreen() {
		if(IsOpening)	{ return; }
		// When nothing is pending, or a popup blocks TCP, the count resets so the delay starts
		// over later.
		if(RequireReloadStatus == ReloadStatus.Unnecessary || GuildWarManager.TcpIsBlockedByPopup) {
			ReloadCount = 0;
			return;
		}
		// Acts on the seventh consecutive pending frame: frames one to six raise ReloadCount to 6,
		// and the next frame sees 6 > 5. A closed event leaves for the world map; otherwise the
		// screen is reopened, and timer reloads skip the TCP reconnect. ReloadCount resets on a
		// later frame through the Unnecessary branch.
		if(ReloadCount > 5) {
			if(GuildWarManager.EventInfo.IsClose) {
				UIManager.ChangeScreen("ScreenWorldMap");
			}
			else {
				if(RequireReloadStatus == ReloadStatus.Timer) {
					GuildWarManager.SkipTcpReconnect = true;
				}
				UIManager.ChangeScreen("ScreenGuildWar", null, null, true);
			}
			RequireReloadStatus = ReloadStatus.Unnecessary;
		}
		else {
			ReloadCount++;
		}
	}
	/// <summary>
	/// Refreshes the bars and the deck count on every call, but queues a log only during InGame and
	/// only when the record is marked to slide.
	/// </summary>
	public void UpdateMap(GuildWarLogRecord logRecord) {
		SetupDynamic();
		if(EventInfo == null || !EventInfo.InGame) { return; }
		if(logRecord != null && logRecord.IsSlide) {
			LogQueue.Enqueue(logRecord);
		}
	}
	#endregion

	#region Api
	/// <summary>
	/// Unity calls this on pause and on resume; resuming requests a reload.
	/// </summary>
	private void OnApplicationPause(bool pause) {
		if(!pause) {
			RequireReloadStatus = ReloadStatus.Resume;
		}
	}
	/// <summary>
	/// Clears HasTopInfo so OpeningTopAPI keeps waiting. The success and retry handlers are passed
	/// by name as strings, so these strings must match the method names below.
	/// </summary>
	private void	CallTopAPI() {
		HasTopInfo = false;
		var parameter = new APIAccessParameter();
		APIAgent.Instance.Access(APIAccessId.ID.GUILD_WAR_TOP, this, "SuccessTopAPI", "RetryTopAPI", parameter);
	}

	/// <summary>
	/// APIアクセスの成功
	/// </summary>
	private void	SuccessTopAPI() {
		RetryCount = 0;
        HasTopInfo = true;
    }

	/// <summary>
	/// APIアクセスのリトライ
	/// </summary>
	private void	RetryTopAPI() {
		// The first three failures call the API again; the fourth (RetryCount 4 > 3) leaves for
		// the world map.
		RetryCount   += 1;
		if(RetryCount > MaxRetryCount) {
			StartCoroutine(ReturnToWorldMap());
		}
		else {
			CallTopAPI();
		}
	}
	#endregion

	#region Setup
	/// <summary>
	/// With isPre true, blanks the UI before any data exists (OpeningStart); with false, fills it
	/// with real values (OpeningSetupScreen).
	/// </summary>
	private void Setup(bool isPre = false) {
		SetupStatic(isPre);
		SetupDynamic(isPre);
	}
	private void SetupStatic(bool isPre = false) {
		SetupTargetTime(isPre);
		SetupMyGuildFlag(isPre);
		SetupRankingButton(isPre);
	}
	private void SetupTargetTime(bool isPre = false) {
		if(isPre) {
			UIUtil.SetText(NextLimitLabel, string.Empty);
			UIUtil.SetText(RemainingTimeLabel, string.Empty);
			return;
		}
		// This is the only place DisplayStatus changes, so the caption and the countdown stay on
		// this status until the screen is set up again.
		DisplayStatus = CurrentStatus;
		UIUtil.SetText(NextLimitLabel, TargetName);
		UpdateTargetTime();
	}
	private void SetupMyGuildFlag(bool isPre = false) {
		if(MyGuildFlag == null)	{ return; }
		if(isPre) {
			UIUtil.SetText(MyGuildNameLabel, string.Empty);
			MyGuildRank.spriteName   = null;
			MyGuildFlag.mainTexture = null;
			return;
		}
		UIUtil.SetText(MyGuildNameLabel, GuildWarManager.MyGuild.GuildName);
		MyGuildRank.spriteName = GuildWarManager.MyGuild.RankIcon;
		if(FlagDic.ContainsKey(GuildWarManager.MyGuild.FlagColor)) {
			MyGuildFlag.mainTexture = FlagDic[GuildWarManager.MyGuild.FlagColor];
		}
	}

	/// <summary>
	/// Loads the same two textures whether or not isPre is set.
	/// </summary>
	private void SetupRankingButton(bool isPre = false) {
		AssetManager.GuildWar.SetTexture(BonusTexture, "Guild_War_Bonus");
		AssetManager.GuildWar.SetTexture(RankingTexture, "Guild_War_mvp");
	}

	private void SetupDynamic(bool isPre = false) {
		SetupProgressBar(isPre);
		SetupDeckCount(isPre);
	}
	/// <summary>
	/// Bars hold cumulative shares: bar i shows the sum of shares for colors 0..i, so the list
	/// order must match the GuildWarFlagColor order. Shares 0.4, 0.3, 0.2 and 0.1 give values 0.4,
	/// 0.7, 0.9 and 1.0. A bar is hidden only while the running sum is zero, and a null entry is
	/// skipped before its share is added.
	/// </summary>
	private void SetupProgressBar(bool isPre = false) {
		var ProgressSum = 0f;
		for(var i = 0; i < ProgressBarList.Count; i++) {
			if(ProgressBarList[i] == null)	{ continue; }
			if(isPre) {
				ProgressBarList[i].value        = 0f;
			}
			else {
				var Color                      = (GuildWarFlagColor)i;
				ProgressSum                   += GuildWarManager.GetShare(Color);
				ProgressBarList[i].value        = ProgressSum;
				ProgressBarList[i].alpha        = (ProgressSum == 0f) ? 0f : 1f;
			}
		}
	}

	private void SetupDeckCount(bool isPre = false) {
		if(isPre) {
			UIUtil.SetText(DeckCountLabel, string.Empty);
			return;
		}
		// Fightable decks are the maximum minus the locked ones: Max 5 with 2 locked shows 3 and
		// 5.
		var LockedDeckCount = GuildWarManager.Deck.DeckLockedDict.Count;
		var Max = GuildWarManager.Deck.MaxDeck;
		var DecksCanFightCount = Max - LockedDeckCount;
		UIUtil.SetLocalizeMessage(DeckCountLabel, "DEVIDE_2_VALUES", DecksCanFightCount, Max);
	}
	#endregion

	#region Action
	public override void OnBack() {
		if(IsButtonPressed)	{ return; }
		IsButtonPressed = true;
		StartCoroutine(ReturnToWorldMap());
	}
	public void	OnTapRanking() {
		if(IsButtonPressed)	{ return; }
		IsButtonPressed = true;
		OpenRanking(() => {
			IsButtonPressed = false;
		}, RankingManager.ViewType.SELFRANK);
	}
	public void	OnTapHelp() {
		if(IsButtonPressed)	{ return; }
		IsButtonPressed = true;
		OpenHelp(() => {
			IsButtonPressed = false;
		});
	}
	public void	OnTapPartyEdit() {
        if(IsButtonPressed)	{ return; }
        IsButtonPressed     = true;
		OpenPartyEdit(() => {
            IsButtonPressed = false;
		});
	}

	public void	OnTapLog() {
		if(IsButtonPressed)	{ return; }
		IsButtonPressed = true;
		OpenLog(() => {
			IsButtonPressed = false;
		});
	}
    
	public void	OnTapBonus() {
		if(IsButtonPressed)	{ return; }
		IsButtonPressed = true;
        OpenBonus(() => {
            IsButtonPressed = false;
        });
    }
	
    /// <summary>
    /// The lock is not released here; the button is dimmed, and CheckAndReloadScreen carries out
    /// the pending User reload.
    /// </summary>
    public void	OnTapReload() {
		if(IsButtonPressed)	{ return; }
		IsButtonPressed     = true;
		RequireReloadStatus = ReloadStatus.User;
		UIUtil.SetDisableButtonWithLabel(ReloadButton, true, true, 0.6f);
	}

	/// <summary>
	/// Marks the screen READY and keeps input locked, waits until no UI transition is running plus
	/// one more frame, then switches screens.
	/// </summary>
	private IEnumerator ReturnToWorldMap() {
		m_state             = UIState.READY;
		IsButtonPressed     = true;
		// モーダルウィンドウ閉じるまで待機
		while (UIManager.IsInTransition()) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		IsButtonPressed = false;
		UIManager.ChangeScreen("ScreenWorldMap");
	}

	/// <summary>
	/// Defaults to the daily view, while OnTapRanking passes SELFRANK. The caller's plain callback
	/// is wrapped to fit the list's dictionary callback.
	/// </summary>
	private void OpenRanking(System.Action callback = null, RankingManager.ViewType type = RankingManager.ViewType.GUILD_WAR_DAILY) {
		// ランキング表示設定
		RankingManager.Instance.SetupViewType((int)type);
		var parameter = new APIAccessParameter();
		var SearchRange = new int[] { 6 };
		RankingManager.Instance.SetupRequestData(
			50, 26, SearchRange, (int)type,
			10, 1, 5, 5
		);

		var returnCallback = new System.Action<Dictionary<string, object>>((data) => {
			if(callback != null) {
				callback();
			}
		});

		RankingManager.OpenRankingList(EventData.EVENT_TYPE.GUILD_RAID, "", false, returnCallback);
	}

	private void OpenHelp(System.Action callback = null) {
		var data = new Dictionary<string, object>();
		data.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_GUILD_WAR_HELP));
		data.Add("title", UIManager.LocalizeKey("GUILD_WAR_HELP_TITLE"));
		UIManager.ShowModal("ModalWebWindow", data, (x) => {
			if(callback != null) {
				callback();
			}
		});
	}

	private void	OpenPartyEdit(System.Action callback = null) {
		var Data = new Dictionary<string, object>();
		UIManager.ShowModal("PopupGuildWarParty", Data, (x) => {
			if(callback != null) {
				callback();
			}
		});
	}

	/// <summary>
	/// Passes the cached FlagDic so the popup reuses the same flag textures; OpenBonus and
	/// OpenMatchDetail do the same.
	/// </summary>
	private void	OpenLog(System.Action callback = null) {
		Dictionary<string, object> Data = new Dictionary<string, object>() {
			{ "FlagDic", FlagDic },
		};
		UIManager.ShowModal("PopupGuildWarLog", Data, (x) => {
			if(callback != null) {
				callback();
			}
		});
	}

	private void OpenBonus(System.Action callback = null) {
        var Data = new Dictionary<string, object>() {
            { "FlagDic", FlagDic },
        };
        UIManager.ShowModal("PopupGuildWarBonus", Data, (x) => {
            if(callback != null) {
                callback();
            }
        });
    }

	private void	OpenMatchDetail(System.Action callback = null) {
		Dictionary<string, object> Data = new Dictionary<string, object>() {
			{ "FlagDic", FlagDic },
		};
		UIManager.ShowModal("PopupGuildWarMatching", Data, (x) => {
			if(callback != null) {
				callback();
			}
		});
	}
	#endregion

	#region 開始演出
	// 開始演出リスト追加
	protected override List<IOpening> CreateOpeningList() {
		// Steps are listed in bring-up order: input is locked and the UI blanked first, real data
		// is filled after the top API, download and map steps, the dialogs follow, and input is
		// unlocked last.
		return new List<IOpening> {
			new OpeningStart(this),
			new OpeningTopAPI(this),
			new OpeningDownload(this),
			new OpeningSetupMap(this),
			new OpeningSetupScreen(this),
			new OpeningResult(this),
			new OpeningMatching(this),
			new OpeningSubTuto(this),
			new OpeningEnd(this),
		};
	}

	private class OpeningStart : IOpening {
		private ScreenGuildWar Screen;
		public OpeningStart(ScreenGuildWar screen) {
			Screen = screen;
		}

		#region IOpening params
		public bool IsFinish { get { return true; } }
		#endregion

		#region IOpening methods
		public void Initialize() {
			// Locks input until OpeningEnd releases it.
			Screen.IsButtonPressed = true;
			Singleton<ChatManager>.Instance.HideOverlayChat();
			var Indicator = UIManager.ShowCommonWindow("WindowIndicator") as WindowIndicator;
			Indicator.footer.SwitchFooterTab(false);
			Indicator.footer.SwitchBackButton(false);
			Indicator.header.SwitchMembers(true);
            Screen.Setup(true);
		}
		public void Update() {
		}
		#endregion
	}
	private class OpeningTopAPI : IOpening {
		private ScreenGuildWar Screen;
		public OpeningTopAPI(ScreenGuildWar screen) {
			Screen = screen;
		}
		public void Initialize() {
			Screen.CallTopAPI();
		}
		public void Update() {

		}
		/// <summary>
		/// Finishes only after SuccessTopAPI; on repeated failure RetryTopAPI leaves the screen
		/// instead.
		/// </summary>
		public bool IsFinish { get { return Screen.HasTopInfo; } }
	}
	private class OpeningDownload : IOpening {
		public OpeningDownload(ScreenGuildWar screen) {
			
		}

		#region IOpening params
		public bool IsFinish { get; private set; }
		#endregion

		#region IOpening methods
		public void Initialize() {
			DownloadManager.Instance.StartDownload(() => {
				// Finishes when the download callback fires.
				IsFinish = true;
			}, true, -1);
		}
		public void Update() {
		}
		#endregion
	}
	private class OpeningSetupMap : IOpening {
		private ScreenGuildWar Screen;
		public OpeningSetupMap(ScreenGuildWar screen) {
			Screen = screen;
		}
		public void Initialize() {
            GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_GUILD_WAR, -1);
            Screen.Map.Initialize();
			Screen.Map.SetScreenChangeComplete();
			GuildWarManager.SetupMapObject();
		}
		public void Update() {
		}
		/// <summary>
		/// Waits until the map reports that it is loaded.
		/// </summary>
		public bool IsFinish { get { return Screen.Map.IsLoaded(); } }
	}
	private class OpeningSetupScreen : IOpening {
		private ScreenGuildWar Screen;
		public OpeningSetupScreen(ScreenGuildWar screen) {
			Screen = screen;
		}
		public void Initialize() {
            Screen.Setup();
			GuildWarManager.SetupMapObject();

			// READY is set here, before the result, matching and tutorial dialogs run.
			Screen.m_state = UIState.READY;
        }
		public void Update() {
		}
		public bool IsFinish { get { return true; } }
	}
	protected class OpeningResult : IOpening {
		private ScreenGuildWar Screen;
		public OpeningResult(ScreenGuildWar screen) {
			Screen = screen;
		}
		#region Members
		private bool IsAnnounce {
			get { return GuildWarManager.EventInfo != null ? GuildWarManager.EventInfo.IsAnnounce : false; }
		}
		private int TermId {
			get { return GuildWarManager.EventInfo != null ? GuildWarManager.EventInfo.TermId : 0; }
		}
		private int LastTermId {
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_WAR_RESULT_TERM); }
			set { TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_WAR_RESULT_TERM, value); TeldevoPrefs.Save(); }
		}
		#endregion
		#region IOpening params
		public bool IsFinish { get; private set; }
		#endregion

		#region IOpening methods
		public void Initialize() {
			// ランキング表示
			if(!IsAnnounce || TermId == 0 || TermId == LastTermId) {
				IsFinish = true;
				return;
			}

			Screen.OpenRanking(() => {
				LastTermId = TermId;
				IsFinish = true;
			}, RankingManager.ViewType.GUILD_WAR_DAILY);
			
		}
		public void Update() {
		}
		#endregion
	}

	protected class OpeningMatching : IOpening {
		private ScreenGuildWar Screen;
		public OpeningMatching(ScreenGuildWar screen) {
			Screen = screen;
		}
		#region Members
		private int TermId {
			get { return GuildWarManager.EventInfo != null ? GuildWarManager.EventInfo.TermId : 0; }
		}
		private int LastTermId {
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_WAR_MATCH_DIALOG); }
			set { TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_WAR_MATCH_DIALOG, value); TeldevoPrefs.Save(); }
		}
		#endregion
		#region IOpening params
		public bool IsFinish { get; private set; }
		#endregion

		#region IOpening methods
		public void Initialize() {
			// Shown once per term, and only while the live status is at or before Matching in
			// GameStatus order.
			if(GuildWarManager.CurrentStatus > GuildWarManager.GameStatus.Matching || TermId == 0 || TermId == LastTermId) {
				IsFinish = true;
				return;
			}
			Screen.OpenMatchDetail(() => {
				LastTermId = TermId;
				IsFinish = true;
			});
		}
		public void Update() {
		}
		#endregion
	}
	protected class OpeningSubTuto : IOpening {
		public OpeningSubTuto(ScreenGuildWar screen) {

		}
		#region Members
		private bool IsShowed {
			get { return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.GUILD_WAR_SUB_TUTO) > 0; }
			set { TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.GUILD_WAR_SUB_TUTO, value ? 1 : 0); TeldevoPrefs.Save(); }
		}
		#endregion
		#region IOpening params
		public bool IsFinish { get; private set; }
		#endregion

		#region IOpening methods
		public void Initialize() {

			// Uses a persisted flag, so the tutorial pages open only once; the flag is saved as 1
			// when they close.
			if(IsShowed) {
				IsFinish = true;
				return;
			}

			var pages = new List<List<string>>{
				new List<string>{"GUILD_WAR_TUTO_3", "GVG_tutorial_3"},
				new List<string>{"GUILD_WAR_TUTO_4", "GVG_tutorial_4"},
				new List<string>{"GUILD_WAR_TUTO_5", "GVG_tutorial_5"},
				new List<string>{"GUILD_WAR_TUTO_6", "GVG_tutorial_6"},
			};
			UIUtil.OpenSlideHelp(pages, () => {
				IsShowed = true;
				IsFinish = true;
			});
		}
		public void Update() {
		}
		#endregion
	}

	private class OpeningEnd : IOpening {
		private ScreenGuildWar Screen;
		public OpeningEnd(ScreenGuildWar screen) {
			Screen = screen;
		}
		public void Initialize() {
			// Releases the lock taken in OpeningStart and restores the chat overlay hidden there.
			Screen.IsButtonPressed = false;
			Singleton<ChatManager>.Instance.ShowOverlayChat();
		}
		public void Update() {

		}
		public bool IsFinish { get { return true; } }
	}
	#endregion
}
