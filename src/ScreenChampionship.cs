/*
 * Drives a championship lobby screen. Initialize calls the TOP API, and each response handler
 * feeds one step machine, Opening. Each call to Opening advances CurrentStatus and starts one
 * step: result, rewards, finalists, calendar stamp, help popups, the opening animation, tutorials
 * and finally Setup. Each step calls Opening again when its modal closes or when it has nothing to
 * show. After Setup, Update polls the cached schedule and match times, and reloads the screen or
 * calls an API when they pass. The sub screens and the IsButtonPressed flag gate user taps during
 * transitions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScreenChampionship : UIScreen, IScreenChampionship
{
	//試合開始中、キャッシュ更新失敗が起きた場合のリトライ回数
	private const int MaxRetryCount = 3;

	/// <summary>
	/// Steps of the opening flow. The run order comes from the switch in Opening, not from this
	/// declaration order. For example, CalendarStamp runs before RewardResult.
	/// </summary>
	public enum OpeningStatus
	{
		Lobi,
		Result,
		Reward,
		ShowFinalist,
		RewardResult,
		CalendarStamp,
		SlideHelp,
		UpdateSeed,
		ArtifactGachaTips,
		BattleResultList,
		Animation,
		Tutorial,
		FreePass,
		LevelSubTutorial,
		SeasonalList,
		ForcePopup,
		Setup,
		Finish
	}

	/// <summary>
	/// The integer values index m_subScreenObject, so the serialized array must follow this order.
	/// </summary>
	public enum SubScreen
	{
		TOP,
		HISTORY,
		CAPTURE,
		CONFIRM
	}

	/// <summary>
	/// Holds the next step Opening will run. TOPSuccess resets it to Lobi. The serialized default
	/// only matters if the Inspector changes it before a response arrives.
	/// </summary>
	[Header("For Debug")]
	[SerializeField]
	private OpeningStatus CurrentStatus = OpeningStatus.Result;

	[Header("For Opening")]
	[SerializeField]
	public Animator OpeningAnimator;
	[SerializeField]
	public UITexture OpeningMonsterCrest;
	[SerializeField]
	public List<ParticleSystem> OpeningParticleList;
	[SerializeField]
	public UITexture OpeningLeagueLevelTypeTex;
	/// <summary>
	/// Counts failed TOP calls on this instance. TOPFail compares it with MaxRetryCount.
	/// </summary>
	private int RetryCount;

	/// <summary>
	/// Set the first time PlayOpeningAnimation reaches the animator on this instance. Later passes
	/// skip straight to setup and the callback.
	/// </summary>
	private bool IsOpeningEnd;
	//リザルトモーダルの後に報酬が表示できるかどうか
	//報酬アイテムのDLが遅れた場合、報酬の順序を保持するためCanShowRewardが真になるまでボタンのアニメーションとモーダル表示解除を待つ
	private bool CanShowReward;
	//ファイナリスト発表が表示できるかどうか
	//ファイナリストのDLが遅れた場合、CanShowFinalistが真になるまでボタンのアニメーションとモーダル表示解除を待つ
	private bool CanShowFinalist;

	[Header("For Logo")]
	[SerializeField]
	private GameObject LogoParent;
	[SerializeField]
	private UILabel NameLabel;
	[SerializeField]
	private UILabel CloseTimeLabel;
	[SerializeField]
	public UITexture LogoMonsterCrest;
	[SerializeField]
	public UISprite LogoAttributeCrest;
	[SerializeField]
	public GameObject BetaModeObject;
	[SerializeField]
	private UISprite LogoLevelBackground;
	[SerializeField]
	private List<UITexture> QualifyingFlagList;
	[SerializeField]
	private List<UITexture> SemifinalFlagList;
	[SerializeField]
	private List<UITexture> FinalFlagList;

	/// <summary>
	/// The values are appended as text to the championship info URL in OnTapRewardButton. Rounds
	/// with no entry make TodayHelpType null, and the reward button then does nothing.
	/// </summary>
	private static readonly Dictionary<PvPInfomation.RoundType, string> HelpTypeDic = new Dictionary<PvPInfomation.RoundType, string>
	{
		{ PvPInfomation.RoundType.QUALIFYING, "4"},
		{ PvPInfomation.RoundType.SEMIFINALS, "9"},
		{ PvPInfomation.RoundType.FINAL, "10"}
	};

	[Header("For Background")]
	[SerializeField]
	private GameObject DefaultBg;
	/// <summary>
	/// Indexed by (int)CurrentRound in SetupBackground and ChangeSubScreen, so element order must
	/// follow the RoundType values.
	/// </summary>
	[SerializeField]
	private GameObject[] m_bgObjectArray;

	[Header("For SubScreen")]
	[SerializeField]
	private GameObject[] m_subScreenObject;
	[SerializeField]
	private Animator SwitchAnimator;

	/// <summary>
	/// Filled once by SetupSubScreen. ChangeSubScreen indexes it directly, so both the current and
	/// target sub screens must be present. CheckUpdate and Opening wait while any entry reports
	/// CanUpdate false.
	/// </summary>
	private Dictionary<SubScreen, IChampionshipSubScreen> SubScreenDic = new Dictionary<SubScreen, IChampionshipSubScreen>();
	/// <summary>
	/// Sub screens that show the switch buttons. Moving into or out of this group animates the
	/// buttons in or out through SwitchAnimator.
	/// </summary>
	private List<SubScreen> ButtonGroupSubScreenList = new List<SubScreen>(){ SubScreen.TOP, SubScreen.HISTORY, SubScreen.CAPTURE };

	[Header("For Slide")]
	[SerializeField]
	private ChampionshipSubScreenSlide SlideObject;

	[Header("For Common")]
	[SerializeField]
	private GameObject TopButton;
	[SerializeField]
	private GameObject HistoryButton;
	[SerializeField]
	private GameObject CaptureButton;
	[SerializeField]
	private GameObject ScheduleButton;
	[SerializeField]
	private GameObject RankingButton;
	[SerializeField]
	private GameObject EntryButton;
	[SerializeField]
	private GameObject BattleCountObject;
	[SerializeField]
	private UILabel BattleRemainCountLabel;
	[SerializeField]
	private UILabel BattleMaxCountLabel;
	[SerializeField]
	private GameObject SeasonalMonsterButton;
	[SerializeField]
	private GameObject LeagueBoxButton;
	[SerializeField]
	private UILabel m_LeagueBoxDiscTime;
	[SerializeField]
	private UILabel m_LeagueBoxTime;
	[SerializeField]
	private UILabel m_LeagueBoxDiscCount;		//該当数
	[SerializeField]
	private UILabel m_LeagueBoxCount;			//確定数
	[SerializeField]
	private Animation m_LeagueBoxAnim;
	[SerializeField]
	private GameObject WaitTimeObj;
	[SerializeField]
	private UILabel WaitTimeLabel;
	[SerializeField]
	private UILabel WaitDayLabel;
	[SerializeField]
	private GameObject m_normalArenaButton;
	[SerializeField]
	private GameObject TrainingBalloon;
	[SerializeField]
	private GameObject m_hintButton;
	[SerializeField]
	private GameObject m_CalendarNewBalloon;
	[SerializeField]
	private GameObject m_CalendarWinBalloon;
	[SerializeField]
	private UITexture	m_CoinTexture;

	[Header("For League Level Type")]
	[SerializeField]
	private GameObject[]			m_LeagueTitle = null;	//!< リーグタイトル
	[SerializeField]
	private UISprite[]				m_LeagueFrame = null;	//!< リーグマーク周りの枠
	/// <summary>
	/// NONE shares the rookie sprite here and in the two tables below.
	/// </summary>
	private static readonly Dictionary<PvPInfomation.LeagueLevelType, string> LogoBgNameDic = new Dictionary<PvPInfomation.LeagueLevelType, string>
	{
	{ PvPInfomation.LeagueLevelType.VETERAN, "PVP_Top_Obj_003"},
	{ PvPInfomation.LeagueLevelType.ROOKIE, "PVP_Top_Obj_002"},
	{ PvPInfomation.LeagueLevelType.NONE, "PVP_Top_Obj_002"},
	};

	private static readonly Dictionary<PvPInfomation.LeagueLevelType, string> FlagNameDic = new Dictionary<PvPInfomation.LeagueLevelType, string>
	{
	{ PvPInfomation.LeagueLevelType.VETERAN, "PVP_Top_Flag_Veteran"},
	{ PvPInfomation.LeagueLevelType.ROOKIE, "PVP_Top_Flag_Rookie"},
	{ PvPInfomation.LeagueLevelType.NONE, "PVP_Top_Flag_Rookie"}
	};

	private static readonly Dictionary<PvPInfomation.LeagueLevelType, string> OpeningLevelTypeDic = new Dictionary<PvPInfomation.LeagueLevelType, string>
	{
	{ PvPInfomation.LeagueLevelType.VETERAN, "PVP_Veteran_Logo"},
	{ PvPInfomation.LeagueLevelType.ROOKIE, "PVP_Rookie_Logo"},
	{ PvPInfomation.LeagueLevelType.NONE, "PVP_Rookie_Logo"}
	};

	/// <summary>
	/// Snapshot taken in TOPSuccess and cleared in CallTopAPI. While it is null, the per-frame
	/// checks in Update return early.
	/// </summary>
	public ChampionshipDisplayInfo DisplayInfo { get; private set; }

	/// <summary>
	/// Read from ChampionshipDataManager on every access, so it reflects the latest cached API
	/// data. DisplayInfo keeps the values from the last TOP success. The properties below work the
	/// same way.
	/// </summary>
	protected ChampionshipTopInfo TopInfo
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipTopInfo>(APIAccessForChampionship.ManagementKey.TOP);
		}
	}

	private ChampionshipScheduleInfo ScheduleInfo
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(APIAccessForChampionship.ManagementKey.SCHEDULE);
		}
	}

	private ChampionshipScheduleRecord TodaySchedule
	{
		get
		{
			if (ScheduleInfo == null)
			{
				return null;
			}

			return ScheduleInfo.TodaySchedule;
		}
	}

	protected ChampionshipMatchStatus MatchStatus
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipMatchStatus>(APIAccessForChampionship.ManagementKey.MATCH_STATUS);
		}
	}

	protected ChampionshipMatchConfirm MatchConfirm
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipMatchConfirm>(APIAccessForChampionship.ManagementKey.MATCH_CONFIRM);
		}
	}

	/// <summary>
	/// Null unless the common info marks the championship as a collabo. Callers treat null as "no
	/// collabo".
	/// </summary>
	public ChampionshipCollaboInfo CollaboInfo
	{
		get
		{
			if (!Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsChampionshipCollabo)  return null;

			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCollaboInfo>(EventData.EVENT_TYPE.COLLABO);
		}
	}

	[Header("Collabo")]
	[SerializeField]
	private GameObject m_exchangeButton;
	[SerializeField]
	private UISprite m_exchangeCoinSprite;

	[SerializeField]
	private GameObject m_collaboCrest;
	[SerializeField]
	private GameObject m_collaboEffect;
	[SerializeField]
	private GameObject m_collaboChara;

	[Header("Artifact Gacha")]
	[SerializeField]
	private UIPanel SkipButtonPanel;

	/// <summary>
	/// Set while an artifact gacha popup opened by this screen is showing, so OnTapSkip can forward
	/// to it. It is cleared in the popup's close callback.
	/// </summary>
	private PopupChampionshipArtifactGacha ArtifactGacha;

	/// <summary>
	/// Built by PopupForceOpenUrl and handed to the entering sub screen in SetupSubScreen. The
	/// action clears itself after starting the URL chain.
	/// </summary>
	private Action DisplayForcePopup;

	/// <summary>
	/// SubSegmentId of the match whose cutback already triggered a status call, so CheckUpdate
	/// calls the status API only once per match.
	/// </summary>
	private string CutBackSubSegmentId;


	public OpeningStatus Status
	{
		get
		{
			return CurrentStatus;
		}
	}

	public UIScreen UI
	{
		get
		{
			return this;
		}
	}

	private bool IsOpen
	{
		get
		{
			if (ScheduleInfo == null)
			{
				return false;
			}

			return ScheduleInfo.IsOpen;
		}
	}

	/// <summary>
	/// True only with match data. In the qualifying round it compares the next entry time with now;
	/// in other rounds it uses the server flag.
	/// </summary>
	private bool CanEntry
	{
		get
		{
			//IsOpen = trueの受付時間に入る前の「終了しました」状態は、MatchStatusにデータが入っていない
			if (MatchStatus == null)
			{
				return false;
			}

			//予選の間は、後払い受付時間でのフラグで判断する(CanEntryが公開時間直後に更新されないため)
			if (TodaySchedule != null && TodaySchedule.IsQualifying)
			{
				return (MatchStatus.NextEntryTime <= UIUtil.UtcNowTime);
			}

			//本戦はCanEntryで判断する
			return MatchStatus.CanEntry;
		}
	}

	//予選の場合は参加可能時間、予選以外ではフリーパス終了時間をセット
	private double WaitTime
	{
		get
		{
			if (TodaySchedule != null && TodaySchedule.IsQualifying)
			{
				if (MatchStatus == null)
				{
					return 0;
				}

				return (MatchStatus.NextEntryTime < UIUtil.UtcNowTime ? 0 : UIUtil.CalcRemainingSecDouble(MatchStatus.NextEntryTime));
			}

			if (TopInfo == null)
			{
				return 0;
			}

			return TopInfo.WaitTime;
		}
	}

	/// <summary>
	/// Falls back to QUALIFYING when there is no schedule for today.
	/// </summary>
	public PvPInfomation.RoundType CurrentRound
	{
		get
		{
			if (TodaySchedule == null)
			{
				return PvPInfomation.RoundType.QUALIFYING;
			}

			return TodaySchedule.RoundType;
		}
	}

	public bool IsButtonPressed {
		get;
		set;
	}

	public SubScreen CurrentSubScreen {
		get;
		private set;
	}

	private SubScreen? TargetSubScreen {
		get;
		set;
	}

	/// <summary>
	/// TargetSubScreen stays non-null from the start of ChangeSubScreen until its finish action
	/// runs.
	/// </summary>
	public bool IsChangingSubScreen {
		get
		{
			return TargetSubScreen != null;
		}
	}

	public bool IsEntry {
		get;
		set;
	}

	/// <summary>
	/// The null checks return null when there is no schedule or no help entry for the round.
	/// </summary>
	private string TodayHelpType
	{
		get
		{
			if (TodaySchedule == null)
			{
				return null;
			}

			if (HelpTypeDic == null)
			{
				return null;
			}
			
			if (!HelpTypeDic.ContainsKey(TodaySchedule.RoundType))
			{
				return null;
			}

			return HelpTypeDic[TodaySchedule.RoundType];
		}
	}

	/// <summary>
	/// Compares the saved animation day with TodayFormat. The setter writes and saves only on true,
	/// so assigning false leaves the stored day unchanged.
	/// </summary>
	private bool IsTodayOpeningEnd {
		get
		{
			return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_ANIMATION_DATE) == TodayFormat;
		}
		set
		{
			if (value)
			{
				TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_ANIMATION_DATE, TodayFormat);
				TeldevoPrefs.Save();
			}
		}
	}

	/// <summary>
	/// Parses today's SegmentId, or the local date as yyyyMMdd when there is no schedule. If
	/// TryParse fails (non-numeric or out of int range), the result is 0.
	/// </summary>
	private int TodayFormat
	{
		get {
			int up =0;
			int.TryParse((TodaySchedule != null) ? TodaySchedule.SegmentId : UIUtil.LocalNowDateTime.ToString("yyyyMMdd"), out up);
			return up;
		}
	}

	/// <summary>
	/// The highest seasonal list id already shown, persisted in prefs. PopupSeasonalList compares
	/// it with TopInfo.SeasonalId.
	/// </summary>
	private int SeasonalId
	{
		get
		{
			return TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.PVP_SEASONAL_ID);
		}
		set
		{
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.PVP_SEASONAL_ID, value);
			TeldevoPrefs.Save();
		}
	}

	/// <summary>
	/// SubScreenIndex in data picks the starting sub screen. SetupSubScreen can still force TOP.
	/// The screen stays LOADING until TOPSuccess.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		CurrentSubScreen = UIUtil.GetData(data, "SubScreenIndex", SubScreen.TOP);

		PvPSystem.PvPInfo.CurrentPvPType = PvPInfomation.PvPType.CHAMPIONSHIP;

		m_state = UIState.LOADING;

		PreSetup();

		CallTopAPI();
	}

	/// <summary>
	/// Each call runs one step and moves CurrentStatus on before starting it. That way the step's
	/// completion callback, which calls Opening again, lands on the following step.
	/// </summary>
	private void Opening()
	{
		Debug.Log("CurrentStatus : " + CurrentStatus);

		// While any sub screen cannot update yet, retries on the next frame instead of starting a
		// step.
		foreach (var subScreen in SubScreenDic)
		{
			if (!subScreen.Value.CanUpdate)
			{
				StartCoroutine(WaitOpening());
				return;
			}
		}

		switch (CurrentStatus)
		{
			case OpeningStatus.Lobi:
				CurrentStatus = OpeningStatus.Result;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				LobiShare();
				break;
			// The Result step switches to the round background and closes leftover modals before
			// asking for the round result.
			case OpeningStatus.Result:
				SetupBackground();
				UIManager.HideAllModals();
				CurrentStatus = OpeningStatus.Reward;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				CallRoundConfirmAPI();
				break;
			case OpeningStatus.Reward:
				CurrentStatus = OpeningStatus.ShowFinalist;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				StartRewardGet();
				break;
			case OpeningStatus.ShowFinalist:
				CurrentStatus = OpeningStatus.CalendarStamp;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				StartShowFinalist();
				break;
			case OpeningStatus.CalendarStamp:
				CurrentStatus = OpeningStatus.RewardResult;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				ShowCalendarStamp();
				break;
			case OpeningStatus.RewardResult:
				CurrentStatus = OpeningStatus.SlideHelp;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				StartShowOverallResult();
				break;
			case OpeningStatus.SlideHelp:
				CurrentStatus = OpeningStatus.UpdateSeed;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				ShowSlideHelp();
				break;
			case OpeningStatus.UpdateSeed:
				CurrentStatus = OpeningStatus.ArtifactGachaTips;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				ShowUpdateSeed();
				break;
			case OpeningStatus.ArtifactGachaTips:
				CurrentStatus = OpeningStatus.BattleResultList;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				ShowArtifactGachaTips();
				break;
			case OpeningStatus.BattleResultList:
				CurrentStatus = OpeningStatus.Animation;
				Singleton<ChatManager>.Instance.HideOverlayChat();
				ShowBattleResultList();
				break;
			case OpeningStatus.Animation:
				CurrentStatus = OpeningStatus.Tutorial;
				PlayOpeningAnimation();
				break;
			case OpeningStatus.Tutorial:
				CurrentStatus = OpeningStatus.LevelSubTutorial;
				PopupTutorial();
				break;
			case OpeningStatus.LevelSubTutorial:
				CurrentStatus = OpeningStatus.SeasonalList;
				PopupSubTutorial();
				break;
			case OpeningStatus.SeasonalList:
				CurrentStatus = OpeningStatus.ForcePopup;
				PopupSeasonalList();
				break;
			case OpeningStatus.ForcePopup:
				CurrentStatus = OpeningStatus.Setup;
				PopupForceOpenUrl();
				break;
			case OpeningStatus.Setup:
				CurrentStatus = OpeningStatus.Finish;
				Setup();
				IsButtonPressed = false;
				break;
			// Finish does nothing. Calling Opening again after setup is harmless.
			case OpeningStatus.Finish:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Waits one frame, then retries Opening.
	/// </summary>
	private IEnumerator WaitOpening()
	{
		yield return 0;
		Opening();
	}

	private void Update()
	{
		CheckUpdate();

		UpdateWaitTime();

		UpdateLeagueBoxTime();
	}

	/// <summary>
	/// Runs every frame once setup has finished. It compares cached end times with
	/// UIUtil.UtcNowTime and re-enters the screen, or calls an API, when one has passed.
	/// </summary>
	private void CheckUpdate()
	{
		foreach (var subScreen in SubScreenDic)
		{
			if (!subScreen.Value.CanUpdate)
			{
				return;
			}
		}

		if (DisplayInfo == null)
		{
			return;
		}

		if (DisplayInfo.TodaySchedule == null)
		{
			return;
		}

		//Setupが完了するまで処理を飛ばす
		if (CurrentStatus != OpeningStatus.Finish)
		{
			return;
		}

		switch (DisplayInfo.TodaySchedule.RoundType)
		{
			case PvPInfomation.RoundType.QUALIFYING:
				//予選はキャッシュの参加可能時間で切り替わるので、参加可能時間が切り替わるかどうかのチェック
				int nextEntryTime = (MatchStatus != null ? MatchStatus.NextEntryTime : 0);

				if (nextEntryTime > 0 && nextEntryTime <= UIUtil.UtcNowTime)
				{
					UIManager.ChangeScreen("ScreenChampionship", null, null, true);
					return;
				}

				//予選はキャッシュの参加可能時間で切り替わるので、キャッシュの結果発表時間が過ぎたかどうかのチェック
				int resultTime = (MatchStatus != null ? MatchStatus.ResultTime : 0);

				if (resultTime > 0 && resultTime <= UIUtil.UtcNowTime)
				{
					UIManager.ChangeScreen("ScreenChampionship", null, null, true);
					return;
				}

				break;

			case PvPInfomation.RoundType.SEMIFINALS:
			case PvPInfomation.RoundType.FINAL:
			default:
				// In the main rounds the current match's end time and cutback time drive the
				// refresh.
				if (DisplayInfo.IsOpen)
				{
					if (DisplayInfo.NowMatchInfo != null)
					{
						//開催時は現在のバトルの終了時間でもチェック
						if (DisplayInfo.NowMatchInfo.EndTime < UIUtil.UtcNowTime)
						{
							UIManager.ChangeScreen("ScreenChampionship", null, null, true);
							return;
						}

						//現在のバトルにカットバック時間を超えた場合は、状態チェックを行う
						//前回カットバック状態チェック済みでない、カットバック時間を設定されている、カットバック時間を過ぎている
						if (
							DisplayInfo.MatchStatus.IsBeforeCutoff &&
							(DisplayInfo != null && DisplayInfo.NowMatchInfo != null) &&
							DisplayInfo.NowMatchInfo.SubSegmentId != CutBackSubSegmentId &&
							DisplayInfo.NowMatchInfo.CutBackTime > 0 &&
							DisplayInfo.NowMatchInfo.CutBackTime < UIUtil.UtcNowTime)
						{
							CutBackSubSegmentId = DisplayInfo.NowMatchInfo.SubSegmentId;
							CallStatusAPI();
							return;
						}
					}
				}
				else
				{
					//終了時は取得したマッチ情報の時間経過でAPIアクセスを行う
					if (DisplayInfo.AfterMatchInfo != null && DisplayInfo.AfterMatchInfo.StartTime <= UIUtil.UtcNowTime)
					{
						CallTopAPI();
						return;
					}
				}

				break;
		}

		// An entered qualifying player is not refreshed by the day check below.
		if (TodaySchedule.IsQualifying && MatchStatus.IsEntry)
		{
			return;
		}

		DateTime createTime = DisplayInfo.CreateTime;
		DateTime now = UIUtil.LocalNowDateTime;
		// Day window: if the schedule Date is 1000, endTime is 1000 + 86400 = 87400. The screen
		// reloads once UtcNowTime reaches it, or when the local day differs from when DisplayInfo
		// was created.
		int startTime = TodaySchedule.Date;
		int endTime = startTime + 86400;
		int UTCNow = UIUtil.UtcNowTime;

		//キャッシュの日付が変わった場合、参加時間が過ぎた場合はリフレッシュ
		if (createTime.Day != now.Day || endTime <= UTCNow)
		{
			UIManager.ChangeScreen("ScreenChampionship", null, null, true);
			return;
		}
	}

	/// <summary>
	/// Redraws the wait-time label each frame, except on the CONFIRM sub screen, during a sub
	/// screen change, or before setup has finished.
	/// </summary>
	private void UpdateWaitTime()
	{
		if (DisplayInfo == null)
		{
			return;
		}

		if (CurrentSubScreen == SubScreen.CONFIRM)
		{
			return;
		}

		if (IsChangingSubScreen)
		{
			return;
		}

		//セットアップが終わっている時だけ
		if (CurrentStatus != OpeningStatus.Finish)
		{
			return;
		}

		SetupWaitTime();
	}

	/// <summary>
	/// Offers the share modal only when a recording is reserved and a movie exists. It clears the
	/// reservation first so the modal is not offered again on the next pass.
	/// </summary>
	private void LobiShare()
	{
		if (RecWrapper.Instance.IsReservation && RecWrapper.Instance.HasMovie)
		{
			RecWrapper.Instance.IsReservation = false;
			UIManager.ShowModal("ModalLobiShare", null, (x) =>
			{
				Opening();
			});

			return;
		}

		Opening();
	}

	/// <summary>
	/// Sets IsButtonPressed and clears DisplayInfo, so taps and per-frame checks stop until a
	/// response arrives. The handlers are passed by method name as strings, so their names must
	/// match the methods below.
	/// </summary>
	public void CallTopAPI()
	{
		IsButtonPressed = true;

		DisplayInfo = null;

		//API通信前に非表示にする
		Singleton<ChatManager>.Instance.HideOverlayChat();

		APIAgent.Instance.Access(
			APIAccessId.ID.CHAMPIONSHIP_TOP,
			this,
			"TOPSuccess",
			"TOPFail",
			null,
			false);
	}

	/// <summary>
	/// A response without schedule or match status counts as a failure and goes through the retry
	/// logic. On success it stops any PvP matching and restarts the opening flow from Lobi.
	/// </summary>
	private void TOPSuccess()
	{
		if (ScheduleInfo == null ||
			MatchStatus == null)
		{
			TOPFail();
			return;
		}

		m_state = UIState.READY;

		DisplayInfo = new ChampionshipDisplayInfo(TopInfo, ScheduleInfo, MatchStatus);

		BeatBGM();

		if (PvPSystem.Socket != null)
		{
			PvPSystem.PvPLobby.QuitLobby(false);
			PvPSystem.Instance.CancelMatching();
		}

		CurrentStatus = OpeningStatus.Lobi;
		Opening();
	}

	/// <summary>
	/// Round types other than the three listed leave the current BGM playing.
	/// </summary>
	private void BeatBGM()
	{
		switch (CurrentRound)
		{
			case PvPInfomation.RoundType.QUALIFYING:
				GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_LOBBY, -1, 0f, 0f, true, true);
				break;
			case PvPInfomation.RoundType.SEMIFINALS:
				GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_LOBBY_SEMIFINAL, -1, 0f, 0f, true, true);
				break;
			case PvPInfomation.RoundType.FINAL:
				GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_LOBBY_FINAL, -1, 0f, 0f, true, true);
				break;
		}
	}

	/// <summary>
	/// Calls TOP again while RetryCount is below MaxRetryCount. The third failure leaves the screen
	/// instead.
	/// </summary>
	private void TOPFail()
	{
		RetryCount++;
		if (RetryCount < MaxRetryCount)
		{
			CallTopAPI();
		}
		else
		{
			//RetryCountオーバー時はリトライできないようにして、エラーモーダル待ちの時に複数回ボタンを押させない
			IsButtonPressed = false;

			m_state = UIState.READY;
			CurrentSubScreen = SubScreen.TOP;
			OnBack();

			IsButtonPressed = false;
		}
	}

	private void CallEntryAPI()
	{
		//必ず値を入れないとAPIアクセスで例外が出る為空の辞書を作っておく
		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();

		APIAgent.Instance.Access(
			APIAccessId.ID.CHAMPIONSHIP_MATCH_ENTRY,
			this,
			"EntrySuccess",
			"EntryFail",
			param,
			false);
	}

	/// <summary>
	/// ChangeSubScreen clears IsButtonPressed when the switch to CONFIRM finishes.
	/// </summary>
	private void EntrySuccess()
	{
		IsEntry = true;
		ChangeSubScreen(SubScreen.CONFIRM);
	}

	private void EntryFail()
	{
		IsButtonPressed = false;
	}

	/// <summary>
	/// With no result to confirm, skips straight to the next step.
	/// </summary>
	private void CallRoundConfirmAPI()
	{
		if (MatchStatus == null ||
			!MatchStatus.HasResult)
		{
			Opening();
			return;
		}

		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>()
		{
			{ "EntryId", MatchStatus.MatchEntryId },
			{ "getType", 6 },
			{ "extra", MatchStatus.TypeCnt.ToString() },
			{ "getSchedule", true },
			{ "getCalReward", true }
		};

		APIAgent.Instance.Access(
			APIAccessId.ID.CHAMPIONSHIP_ROUND_CONFIRM,
			this,
			"ConfirmSuccess",
			"ConfirmFail",
			param,
			false);
	}

	/// <summary>
	/// Starts the reward asset download in parallel with the result modal. The Reward step later
	/// waits on CanShowReward.
	/// </summary>
	private void ConfirmSuccess()
	{
		StartDownloadData();
		PopupResult();
	}


	/// <summary>
	/// A failed confirm restarts the whole flow from the TOP API.
	/// </summary>
	private void ConfirmFail()
	{
		CallTopAPI();
	}

	/// <summary>
	/// Downloads the round monster's asset bundle. On success PlayOpeningAnimation runs again and
	/// now finds the image. On failure Opening continues from the step after Animation, so the
	/// animation is skipped.
	/// </summary>
	private void OpeningDownload(int monsterId)
	{
		APIAccessParameter parameter = new APIAccessParameter();
		parameter.m_naMonsterIdsForConsume = new int[1] { monsterId };

		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "PlayOpeningAnimation", "OpeningDownloadFail", parameter, false);
	}

	private void OpeningDownloadFail()
	{
		Opening();
	}

	/// <summary>
	/// The failure handler is this same method, so the status request repeats until it succeeds.
	/// </summary>
	private void CallStatusAPI()
	{
		IsButtonPressed = true;
		APIAgent.Instance.Access(APIAccessId.ID.CHAMPIONSHIP_MATCH_STATUS, this, "CheckStatus", "CallStatusAPI");
	}

	/// <summary>
	/// GO_TO_TOP re-enters the screen. Every other action reloads the TOP data in place.
	/// </summary>
	private void CheckStatus()
	{
		IsButtonPressed = false;

		if (MatchStatus == null)
		{
			return;
		}

		switch (MatchStatus.NextAction)
		{
			case ChampionshipMatchStatus.NextActionType.GO_TO_TOP:
				UIManager.ChangeScreen("ScreenChampionship", null, null, true);
				break;

			case ChampionshipMatchStatus.NextActionType.NONE:
			default:
				CallTopAPI();
				break;
		}
	}

	/// <summary>
	/// Runs before any API data exists, so it only hides data-driven buttons and applies settings
	/// taken from user data.
	/// </summary>
	private void PreSetup()
	{
		SetupHeader();

		UIUtil.SetActive(NameLabel, false);
		UIUtil.SetActive(CloseTimeLabel, false);
		UIUtil.SetActive(SlideObject, false);
		bool bShowArenaButton = false;
		if( masterDataManager.Instance.userEtcData != null && masterDataManager.Instance.userEtcData.GetEventItemFromEventType( EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT ) != null ){
			bShowArenaButton = true;
		}
		UIUtil.SetActive(m_normalArenaButton,bShowArenaButton);
		UIUtil.SetActive(TrainingBalloon,false);
		UIUtil.SetActive(m_hintButton, false);
		UIUtil.SetActive(LeagueBoxButton, false);
		UIUtil.SetActive(m_exchangeButton, false);
		UIUtil.SetActive(ScheduleButton, false);
		UIUtil.SetActive(RankingButton, false);
		UIUtil.SetActive(SeasonalMonsterButton, false);
		UIUtil.SetActive(BetaModeObject, false);

		AssetManager.SetItemTexture(3, m_CoinTexture);		//アイコンは3固定

		if( OpeningLevelTypeDic.ContainsKey( masterDataManager.Instance.userDataInfo.LeagueLevelType ) ){
			AssetManager.PvP.SetTexture( OpeningLeagueLevelTypeTex, OpeningLevelTypeDic[masterDataManager.Instance.userDataInfo.LeagueLevelType] );

		}

		SetupBgFlag();

		if (PvPSystem.Instance.IsExistArenaTutorial())
		{
			AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle);
			AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.ArenaExchange);
		}
	}

	/// <summary>
	/// Picks the flag textures from collabo state and league level. Collabo plus rookie uses the
	/// collabo rookie pair, collabo alone uses the collabo veteran pair, rookie alone uses the
	/// rookie pair, and otherwise the veteran pair is kept. It then applies them to every child
	/// named Flag_l or Flag_r under each background's Effects node, inactive ones included.
	/// </summary>
	private void SetupBgFlag()
	{
		string bgFlagImage_l = "Flag_l";
		string bgFlagImage_r = "Flag_r";

		string bgAtlasKey_l = "PvP_Flag_Veteran_l";
		string bgAtlasKey_r = "PvP_Flag_Veteran_r";

		bool isCollabo_chara = false;
		bool isCollabo_flag = false;

		if (CollaboInfo != null && CollaboInfo.IsEnabaleChampionshipCollabo) {
			isCollabo_chara = true;
		}
		if (masterDataManager.Instance.userDataInfo.LeagueLevelType == PvPInfomation.LeagueLevelType.ROOKIE) {
			isCollabo_flag = true;
		}

		if (isCollabo_chara && isCollabo_flag) {
			bgAtlasKey_l = "PvP_Flag_Collabo_Rookie_l";
			bgAtlasKey_r = "PvP_Flag_Collabo_Rookie_r";
		} else if (isCollabo_chara) {
			bgAtlasKey_l = "PvP_Flag_Collabo_Veteran_l";
			bgAtlasKey_r = "PvP_Flag_Collabo_Veteran_r";
		} else if (isCollabo_flag) {
			bgAtlasKey_l = "PvP_Flag_Rookie_l";
			bgAtlasKey_r = "PvP_Flag_Rookie_r";
		}

		for( int i =0;i < m_bgObjectArray.Length ;i++ ){
			Transform[] tr_array = m_bgObjectArray[i].transform.FindChild("Effects").GetComponentsInChildren<Transform>(true);
			if( tr_array == null || tr_array.Length == 0 ){
				continue;
			}
			for( int j = 0;j < tr_array.Length ;j++ ){
				UITexture tex = tr_array[j].GetComponent<UITexture>();

				if (tr_array[j].gameObject.name == bgFlagImage_l) {
					AssetManager.PvP.SetTexture(tex, bgAtlasKey_l);
				} else if (tr_array[j].gameObject.name == bgFlagImage_r) {
					AssetManager.PvP.SetTexture(tex, bgAtlasKey_r);
				}
			}
		}
	}

	private void SetupHeader()
	{
		WindowIndicator window = UIManager.ShowCommonWindow("WindowIndicator") as WindowIndicator;
		window.footer.SwitchFooterTab(false);
		window.footer.SwitchBackButton(true);
		window.header.SwitchMembers(true);
	}

	/// <summary>
	/// Applied just before the opening animation plays or is skipped, so the animator shows today's
	/// round data.
	/// </summary>
	private void OpeningSetup()
	{
		SetupName();
		SetupOpeningCrest();
		SetupLogoCrest();
		SetupOpeningParticle();
		SetupBackground();
		SetupLogoBackground();
		SetupFlag();
	}

	/// <summary>
	/// Both collabo objects are hidden first. Only the semifinal round turns them back on, and only
	/// with collabo info.
	/// </summary>
	private void SetupOpeningCrest()
	{
		if (TodaySchedule == null)
		{
			return;
		}

		UIUtil.SetActive(m_collaboCrest, false);
		UIUtil.SetActive(m_collaboEffect, false);
		
		switch (TodaySchedule.RoundType)
		{
			case PvPInfomation.RoundType.QUALIFYING:
				if (OpeningMonsterCrest == null)
				{
					return;
				}
				MonsterManager.SetMonsterTexture(TodaySchedule.MonsterId, OpeningMonsterCrest);
				break;

			case PvPInfomation.RoundType.SEMIFINALS:
				//準決勝は、コラボクレストにする
				UIUtil.SetActive(m_collaboCrest, CollaboInfo != null);
				UIUtil.SetActive(m_collaboEffect, CollaboInfo != null);

				break;

			case PvPInfomation.RoundType.FINAL:
			default:
				break;
		}
	}

	private void SetupLogoCrest()
	{
		if (LogoMonsterCrest == null)
		{
			return;
		}

		if (LogoAttributeCrest == null)
		{
			return;
		}

		if (TodaySchedule == null)
		{
			return;
		}

		switch (TodaySchedule.RoundType)
		{
			case PvPInfomation.RoundType.QUALIFYING:
				MonsterManager.SetMonsterIconTexture(TodaySchedule.MonsterId, LogoMonsterCrest);
				break;

			case PvPInfomation.RoundType.SEMIFINALS:
				LogoAttributeCrest.spriteName = ChampionshipUtil.GetAttributeSpriteName(TodaySchedule.Attribute);
				break;

			case PvPInfomation.RoundType.FINAL:
			default:
				break;
		}
	}

	/// <summary>
	/// Only the semifinal round uses these particles, and only before today's opening has been
	/// marked as played.
	/// </summary>
	private void SetupOpeningParticle()
	{
		if (TodaySchedule == null)
		{
			return;
		}
		//準決勝のみ描画
		if(TodaySchedule.RoundType != PvPInfomation.RoundType.SEMIFINALS)
		{
			return;
		}
		if (OpeningParticleList == null)
		{
			return;
		}

		//1日1回アニメーションの判断
		if (IsTodayOpeningEnd)
		{
			return;
		}

		for (int i = 0; i < OpeningParticleList.Count; ++i)
		{
			// Attribute is 1-based. With Attribute 2, only the particle at index 1 is active.
			UIUtil.SetActive(OpeningParticleList[i], i + 1 == TodaySchedule.Attribute);
		}
	}

	private void SetupLogoBackground()
	{
		if (LogoLevelBackground == null)
		{
			return;
		}

		if (LogoBgNameDic.ContainsKey(masterDataManager.Instance.userDataInfo.LeagueLevelType))
		{
			UIUtil.SetActive(LogoLevelBackground, true);
			LogoLevelBackground.spriteName = LogoBgNameDic[masterDataManager.Instance.userDataInfo.LeagueLevelType];
		}
	}

	/// <summary>
	/// Rounds other than the three listed use the qualifying flags.
	/// </summary>
	private void SetupFlag()
	{
		List<UITexture> flagList = null;
		switch (CurrentRound)
		{
			case PvPInfomation.RoundType.QUALIFYING:
				flagList = QualifyingFlagList;
				break;
			case PvPInfomation.RoundType.SEMIFINALS:
				flagList = SemifinalFlagList;
				break;
			case PvPInfomation.RoundType.FINAL:
				flagList = FinalFlagList;
				break;
			default:
				flagList = QualifyingFlagList;
				break;
		}

		if (flagList == null)
		{
			return;
		}
		
		foreach (UITexture texture in flagList)
		{
			if (texture == null)
			{
				continue;
			}

			if (FlagNameDic.ContainsKey(masterDataManager.Instance.userDataInfo.LeagueLevelType))
			{
				AssetManager.PvP.SetTexture(texture, FlagNameDic[masterDataManager.Instance.userDataInfo.LeagueLevelType]);
			}
		}
	}

	/// <summary>
	/// The final step of the opening flow. The chat overlay, hidden during each earlier step, is
	/// shown again only here.
	/// </summary>
	private void Setup()
	{
		//Top下部のボタンではないので、通常最初に行う
		SetUpLeagueLevelTyp();

		SetupCloseTime();

		SetupSubScreen();

		SetupSwitchObject();

		SetUpLeagueBox();	//アニメーションさせたいため、SetNowLeagueBoxの変数をPlayPositiveにしてるを最後に呼ぶようにした

		SetupExchangeButton();

		SetupCalendarBalloon();

		//BETAモード表示
		UIUtil.SetActive(BetaModeObject, PvPSystem.Instance.IsChampionshipBeta);

		Singleton<ChatManager>.Instance.ShowOverlayChat();
	}

	/// <summary>
	/// Shows only the background whose index equals the current round's value and hides the default
	/// one.
	/// </summary>
	private void SetupBackground()
	{
		for( int i =0;i < m_bgObjectArray.Length ;i++ ){
			if( m_bgObjectArray[i] == null ){
				continue;
			}

			m_bgObjectArray[i].SetActive( i == (int)CurrentRound );
		}
		UIUtil.SetActive(DefaultBg, false);
	}

	private void SetupName()
	{
		if (TodaySchedule == null)
		{
			return;
		}
		
		//対象スケジュールの設定
		if (UIUtil.SetActive(NameLabel))
		{
			NameLabel.text = TodaySchedule.Name;
		}
	}

	/// <summary>
	/// Restyles the entry and wait buttons, the league titles and frames for the user's league
	/// level. Any level other than ROOKIE gets the veteran styling.
	/// </summary>
	private void SetUpLeagueLevelTyp(){
		UISprite entryText_sprite = this.EntryButton.GetComponent<UISprite>();
		UISprite wait_time_sprite = this.WaitTimeObj.GetComponent<UISprite>();
		string monsterframe;
		string frame_tit;
		string frame_deco;
		string frame_window;

		switch(masterDataManager.Instance.userDataInfo.LeagueLevelType)
		{
			case PvPInfomation.LeagueLevelType.ROOKIE:
				monsterframe = ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.GREEN);
				frame_tit = "Button_Square_Ranking05";
				frame_deco = "PVP_Middle_Decoration_003_Gray";
				frame_window = "Window_modal_sm_Gray";
				break;
			case PvPInfomation.LeagueLevelType.VETERAN:
				monsterframe = ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.DARK_RED);
				frame_tit = "Button_Square_Ranking03";
				frame_deco = "PVP_Middle_Decoration_003";
				frame_window = "Window_modal_sm";
				break;
			default:
				monsterframe = ATLAS_BUTTON.GetButtonName(ATLAS_BUTTON.BUTTON_TYPE.DARK_RED);
				frame_tit = "Button_Square_Ranking03";
				frame_deco = "PVP_Middle_Decoration_003";
				frame_window = "Window_modal_sm";
				break;
		}

		if (!string.IsNullOrEmpty(monsterframe))
		{
			this.EntryButton.GetComponent<UIButton>().normalSprite = monsterframe;
			entryText_sprite.spriteName = monsterframe;
			this.WaitTimeObj.GetComponent<UIButton>().normalSprite = monsterframe;
			wait_time_sprite.spriteName = monsterframe;
		}

		for( int i =0;i < m_LeagueTitle.Length ;i++ ){
			this.m_LeagueTitle[i].GetComponent<UISprite>().spriteName = frame_tit;
			this.m_LeagueTitle[i].transform.FindChild("Left").GetComponent<UISprite>().spriteName = frame_deco;
			this.m_LeagueTitle[i].transform.FindChild("Right").GetComponent<UISprite>().spriteName = frame_deco;
		}
		for( int i =0;i < m_LeagueFrame.Length ;i++ ){
			this.m_LeagueFrame[i].spriteName = frame_window;
		}
	}

	/// <summary>
	/// The new balloon shows while the stamp help pref is 0. The win balloon shows only after that
	/// help was seen and when the saved win segment is empty or differs from today's SegmentId.
	/// Without a schedule isNW stays true, which hides the win balloon.
	/// </summary>
	private void SetupCalendarBalloon()
	{
		//スタンプのヘルプを見ていない場合
		bool isNB = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_STAMP_HELP) == 0;

		//勝ったスケジュールが今回のスケジュールかどうか
		bool isNW = true;

		if (TodaySchedule != null)
		{
			var dd = TeldevoPrefs.GetData(TeldevoPrefs.GKEY.CHAMPIONSHIP_WIN_DATE) as string;

			if (!string.IsNullOrEmpty(dd))
			{
				isNW = dd.Equals(TodaySchedule.SegmentId);

			}
			else
			{
				isNW = false;
			}
		}

		UIUtil.SetActive(m_CalendarNewBalloon, isNB);
		UIUtil.SetActive(m_CalendarWinBalloon, (!isNB && !isNW));
	}

	private void SetupCloseTime()
	{
		if (TodaySchedule == null)
		{
			return;
		}
		
		if (UIUtil.SetActive(CloseTimeLabel))
		{
			CloseTimeLabel.text = string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_CLOSE_TIME"), UIUtil.ConvertUnixTimeToLocalDateTime(TodaySchedule.CloseTime));
		}
	}

	/// <summary>
	/// The slide is set up on every call. Sub screens are built only on the first call, because
	/// later calls return once SubScreenDic has entries.
	/// </summary>
	private void SetupSubScreen()
	{
		//スライドが表示可能な場合
		if (TopInfo.IsDisplaySlide)
		{
			if (UIUtil.SetActive(SlideObject))
			{
				SlideObject.Initialize(this, m_data);
				UIUtil.SetActive(SlideObject.SlideButton);
			}
		}
		else
		{
			UIUtil.SetActive(SlideObject, false);
		}
		
		if (SubScreenDic.Count > 0)
		{
			return;
		}

		//メインとならない条件
		//予選マッチ情報が渡されない
		if (ScheduleInfo == null || ScheduleInfo.NowMatchInfo == null)
		{
			//TOP画面へ
			CurrentSubScreen = SubScreen.TOP;
		}

		if (MatchStatus == null || !MatchStatus.CanEntry)
		{
			CurrentSubScreen = SubScreen.TOP;
		}

		foreach (SubScreen subScreen in Enum.GetValues(typeof(SubScreen)))
		{
			//存在するSubScreenのさらに外を選択しても大丈夫にする
			if (m_subScreenObject.Length <= (int)subScreen)
			{
				continue;
			}

			//指定したindexのGameObjectを使用
			GameObject subScreenObject = m_subScreenObject[(int)subScreen];

			if (subScreenObject == null)
			{
				continue;
			}

			IChampionshipSubScreen screenComponent = subScreenObject.GetComponent<ChampionshipSubScreenBase>() as IChampionshipSubScreen;

			UIUtil.SetActive(subScreenObject);

			if (screenComponent == null)
			{
				continue;
			}

			SubScreenDic[subScreen] = screenComponent;

			screenComponent.Initialize(this, m_data);

			//選択したSubScreenを表示
			if (subScreen == CurrentSubScreen)
			{
				// Only the starting sub screen is entered, and it receives DisplayForcePopup. The
				// ForcePopup step runs before Setup, so any forced URLs are already queued here.
				StartCoroutine(screenComponent.EnterSubScreen(DisplayForcePopup));
			}

			UIUtil.SetActiveFade(screenComponent.gameObject);

			if (ButtonGroupSubScreenList.Contains(CurrentSubScreen))
			{
				SwitchButton(true);
			}
		}
	}

	/// <summary>
	/// Refreshes button states and visibility from the current sub screen and match status.
	/// ChangeSubScreen calls it again after each switch.
	/// </summary>
	private void SetupSwitchObject()
	{
		UIUtil.SetDisableButtonWithLabel(HistoryButton, CurrentSubScreen == SubScreen.HISTORY, false);
		UIUtil.SetDisableButtonWithLabel(CaptureButton, CurrentSubScreen == SubScreen.CAPTURE, false);
		UIUtil.SetDisableButtonWithLabel(TopButton, CurrentSubScreen == SubScreen.TOP, false);

		//コラボイメージ
		UIUtil.SetActive(m_collaboChara, false);
		if (CollaboInfo != null) {
			AssetManager.Underground.SetTexture(m_collaboChara.transform.GetComponent<UITexture>(), "Event_image_01");
			UIUtil.SetActive(m_collaboChara, true);
		}

		// The entry button and the wait-time object are complements: entry shows only when open
		// and entry is allowed.
		UIUtil.SetActive(EntryButton, (IsOpen && CanEntry));

		if (TodaySchedule != null && TodaySchedule.IsQualifying)
		{
			// The battle count shows only in the qualifying round, for an entered player who is
			// not waiting for results.
			if (MatchStatus != null && MatchStatus.IsWaitResult)
			{
				UIUtil.SetActive(BattleCountObject, false);
			}
			else if (MatchStatus != null && MatchStatus.IsEntry)
			{
				UIUtil.SetActive(BattleCountObject, true);
				UIUtil.SetText(BattleRemainCountLabel, MatchStatus.RemainBattleCount.ToString());
				UIUtil.SetLocalizeMessage(BattleMaxCountLabel, "DEVIDE_2_VALUES", string.Empty, MatchStatus.MaxBattleCount.ToString());
			}
			else
			{
				UIUtil.SetActive(BattleCountObject, false);
			}
		}
		else
		{
			UIUtil.SetActive(BattleCountObject, false);
		}

		UIUtil.SetActive(WaitTimeObj, (!IsOpen || !CanEntry));

		SetupWaitTime();
		
		// Normal Arena
		bool bShowArenaButton = false;
		if( masterDataManager.Instance.userEtcData != null && masterDataManager.Instance.userEtcData.GetEventItemFromEventType( EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT ) != null ){
			bShowArenaButton = true;
		}
		UIUtil.SetActive(m_normalArenaButton,CurrentSubScreen != SubScreen.CONFIRM && bShowArenaButton);
		UIUtil.SetActive(TrainingBalloon, (!IsOpen || !CanEntry));

		if (TrainingBalloon.activeSelf)
		{
			GameObject balloon = TrainingBalloon.transform.FindChild("Default").gameObject;
			GameObject balloon_collabo = TrainingBalloon.transform.FindChild("Collabo").gameObject;
			GameObject balloon_reward = TrainingBalloon.transform.FindChild("training").gameObject;

			// The balloon has three variants. The reward variant takes priority over collabo, and
			// collabo over the default.
			if (MissionManager.HasArenaMissionReward)
			{
				UIUtil.SetActive(balloon_reward, true);
				UIUtil.SetActive(balloon_collabo, false);
				UIUtil.SetActive(balloon, false);

				//下にある報酬バルーンの画像変更
				UITexture this_texture = balloon_reward.transform.FindChild("Texture").gameObject.GetComponent<UITexture>();
				AssetManager.PvP.SetTexture(this_texture, "Arena_Box_2");
			}
			else if (CollaboInfo != null)
			{
				UIUtil.SetActive(balloon_reward, false);
				UIUtil.SetActive(balloon_collabo, true);
				UIUtil.SetActive(balloon, false);
			}
			else
			{
				UIUtil.SetActive(balloon_reward, false);
				UIUtil.SetActive(balloon_collabo, false);
				UIUtil.SetActive(balloon, true);
			}
		}

		UIUtil.SetActive(ScheduleButton, (CurrentSubScreen != SubScreen.CONFIRM));

		//総合ランキング表示
		UIUtil.SetActive(RankingButton, CurrentSubScreen != SubScreen.CONFIRM && TopInfo.IsShowRanking > 0);

		//季節モンスター一覧
		UIUtil.SetActive(SeasonalMonsterButton, CurrentSubScreen != SubScreen.CONFIRM && Singleton<MonsterManager>.Instance.IsSeasonalValid);

		SetUpLeagueBox();	//アニメーションさせたいため、SetNowLeagueBoxの変数をPlayPositiveにしてるを最後に呼ぶようにした

		SetupExchangeButton();

		if (SlideObject != null)
		{
			UIUtil.SetActive(SlideObject.SlideButton, CurrentSubScreen != SubScreen.CONFIRM);
		}
	}

	private void SetupExchangeButton()
	{
		UIUtil.SetActive(m_exchangeButton, CollaboInfo != null && CollaboInfo.ExchangeType > 0 && CurrentSubScreen != SubScreen.CONFIRM);
		if (CollaboInfo != null && !string.IsNullOrEmpty(CollaboInfo.GetCoinSpriteName(true))) {
			m_exchangeCoinSprite.spriteName = CollaboInfo.GetCoinSpriteName(true);
		}
	}

	/// <summary>
	/// Marking IsFinishedSetUp lets UpdateLeagueBoxTime start refreshing the box.
	/// </summary>
	private void SetUpLeagueBox()
	{
		//トップ情報が無い場合は個別ボックス非表示
		if (TopInfo == null || TopInfo.BoxInfo == null || !TopInfo.BoxInfo.CanDisplay)
		{
			UIUtil.SetActive(LeagueBoxButton, false);
			return;
		}

		//トップ画面のみ表示する
		UIUtil.SetActive(LeagueBoxButton, CurrentSubScreen != SubScreen.CONFIRM);

		//BoxInfoがnullの場合があるので、その前にreturnしてるが、BoxInfosは変わらないのでここでFinishedSetUp設定
		SetActiveLeagueBox();
		TopInfo.BoxInfo.IsFinishedSetUp = true;
	}

	/// <summary>
	/// WAIT_OPEN shows the count labels and plays the slot animation. WAIT_TIME shows the time
	/// labels. Any other state hides all four.
	/// </summary>
	private void SetActiveLeagueBox()
	{
		if (TopInfo == null || TopInfo.BoxInfo == null)
		{
			return;
		}

		bool IsCountDisplay = (TopInfo.BoxInfo.BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN);
		bool IsTimeDisplay = (TopInfo.BoxInfo.BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_TIME);

		UIUtil.SetActive(m_LeagueBoxCount.gameObject, IsCountDisplay);
		UIUtil.SetActive(m_LeagueBoxDiscCount.gameObject, IsCountDisplay);
		UIUtil.SetActive(m_LeagueBoxTime.gameObject, IsTimeDisplay);
		UIUtil.SetActive(m_LeagueBoxDiscTime.gameObject, IsTimeDisplay);

		//ボックス状態変更時にスロットが止まってて見栄え悪かったので、位置調整してからアニメーション開始する
		m_LeagueBoxAnim.enabled = IsCountDisplay;

		if (IsCountDisplay)
		{
			StartCoroutine(_StartLeagueBoxAnim());
		}
	}
	/// <summary>
	/// Waits until the end of the frame so the repositioned UI is in place before the clip starts.
	/// </summary>
	private IEnumerator _StartLeagueBoxAnim()
	{
		yield return new WaitForEndOfFrame();		//位置調整してるUIが初期的には元の場所にいるんで、tipに移る際に移動するのを避ける
		m_LeagueBoxAnim.Play("ChampionshipArtifactIcon");
	}

	/// <summary>
	/// Runs every frame. In WAIT_TIME it redraws only when the whole-second wait value changes.
	/// Otherwise it updates labels only when the box reports a status change.
	/// </summary>
	private void UpdateLeagueBoxTime()
	{
		if (TopInfo == null || TopInfo.BoxInfo == null)
		{
			return;
		}

		if (DisplayInfo == null)
		{
			return;
		}

		//一度もセットできていなかったら処理を行わない
		if (ValueChecker.Check(DisplayInfo, d => d.TopInfo.BoxInfo) == null)
		{
			return;
		}

		if (CurrentSubScreen == SubScreen.CONFIRM)
		{
			return;
		}

		//初期設定が終わるまで更新停止
		if (!TopInfo.BoxInfo.IsFinishedSetUp)
		{
			return;
		}

		//待ち時間表示中かつ、時間情報の更新が無い場合は全体更新せず終わり
		if (TopInfo.BoxInfo.BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_TIME
			&& DisplayInfo.LeaguBoxWaitTime == (int)TopInfo.BoxInfo.WaitTime)
		{
			return;
		}

		//変更があった場合セット
		DisplayInfo.LeaguBoxWaitTime = (int)TopInfo.BoxInfo.WaitTime;

		//最新のボックス情報で表示を変更する
		switch (TopInfo.BoxInfo.BoxState)
		{
			case ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN:	//ボックスを開ける場合
				//状態変更があったときだけ
				if (TopInfo.BoxInfo.IsChangedStatus())
				{
					m_LeagueBoxCount.text = UIUtil.Format(TopInfo.BoxInfo.DevideFormat, TopInfo.BoxInfo.AlreadyInNum, TopInfo.BoxInfo.NeedOpenNum);
					SetActiveLeagueBox();
				}
				break;

			case ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_TIME:	//待ち時間がある場合

				//状態変更があったときだけ
				if (TopInfo.BoxInfo.IsChangedStatus())
				{
					SetActiveLeagueBox();
				}

				// The wait is treated as seconds from the Unix epoch. For example, 3725 shows
				// "01:02:05" and 125 shows "02:05".
				DateTime date = UIUtil.ConvertUnixTimeToUtcDateTime(DisplayInfo.LeaguBoxWaitTime);
				string format = (date.Hour > 0) ? "HH:mm:ss" : "mm:ss";

				m_LeagueBoxTime.text = date.ToString(format);
				break;
		}
	}

	/// <summary>
	/// Shows the countdown on the wait button. DisplayInfo.WaitTime starts null, so the first call
	/// always draws; after that, only a change in whole seconds redraws it.
	/// </summary>
	private void SetupWaitTime()
	{
		if (WaitTimeLabel == null)
		{
			return;
		}

		if (WaitDayLabel == null)
		{
			return;
		}

		if (DisplayInfo == null)
		{
			return;
		}

		if (CurrentSubScreen == SubScreen.CONFIRM)
		{
			return;
		}

		if ((IsOpen && CanEntry))
		{
			return;
		}

		//一回セットできていて、差異が無い場合は処理を飛ばす
		if ((int)WaitTime == DisplayInfo.WaitTime)
		{
			return;
		}

		DisplayInfo.WaitTime = (int)WaitTime;

		DateTime date = UIUtil.ConvertUnixTimeToUtcDateTime(DisplayInfo.WaitTime.Value);

		// Day is 1 below 86400 seconds. For example, 90000 seconds becomes day 2, 01:00, and
		// AddDays(-1) turns it back to day 1 before the localized day format is applied.
		if (date.Day > 1)
		{
			UIUtil.SetActive(WaitTimeLabel, false);
			UIUtil.SetActive(WaitDayLabel);

			UIUtil.SetText(WaitDayLabel, date.AddDays(-1).ToString(UIManager.LocalizeKey("CHAMPIONSHIP_JOIN_BTN_ONEDAY")));
		}
		else
		{
			UIUtil.SetActive(WaitDayLabel, false);
			UIUtil.SetActive(WaitTimeLabel);

			string format = (date.Hour > 0) ? "HH:mm:ss" : "mm:ss";

			UIUtil.SetText(WaitTimeLabel, date.ToString(format));
		}
	}

	/// <summary>
	/// The Animation step. The flow continues when CallbackOpeningAnimation runs, either directly
	/// here or after the animator started by IsStart or IsSkip.
	/// </summary>
	public void PlayOpeningAnimation()
	{
		//モデルが無い、アニメーションができない場合はすぐに終える
		if (ScheduleInfo == null || TodaySchedule == null || OpeningAnimator == null)
		{
			OpeningSetup();
			CallbackOpeningAnimation();
			return;
		}

		PvPInfomation.RoundType leagueType = TodaySchedule.RoundType;

		switch (leagueType)
		{
			case PvPInfomation.RoundType.QUALIFYING:
				// D4 pads the id to four digits, so monster 12 looks for monster_0012.
				string assetName = "Images/QuestMonster/monster_" + TodaySchedule.MonsterId.ToString("D4");
				if (!AssetManager.IsImageExists(assetName))
				{
					OpeningDownload(TodaySchedule.MonsterId);
					return;
				}

				break;
		}

		//アニメーションの終了フラグが立っていなければ
		if (!IsOpeningEnd)
		{
			IsOpeningEnd = true;
			if (!IsTodayOpeningEnd)
			{
				//セットアップ
				OpeningSetup();
				IsTodayOpeningEnd = true;

				//SEのロード
				if (CurrentRound >= PvPInfomation.RoundType.SEMIFINALS)
				{
					GameSoundManager.Instance.loadAllSEofType(false, GameSoundManager._SOUND_SE_TYPE._SE_REBIRTH_TOP);
				}

				OpeningAnimator.SetInteger("LeagueType", (int)leagueType);
				OpeningAnimator.SetTrigger("IsStart");
				return;
			}

			//セットアップ
			OpeningSetup();

			//本日すでに再生済みならスキップ
			OpeningAnimator.SetInteger("LeagueType", (int)leagueType);
			OpeningAnimator.SetTrigger("IsSkip");

			return;
		}

		//アニメーション済みなら
		OpeningSetup();
		CallbackOpeningAnimation();
	}

	/// <summary>
	/// Each of these three plays a single sound effect with the same flags.
	/// </summary>
	private void SE_ATTRIBUTE_FLY()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_SKILL_FEATURE, false, false, 3);
	}

	private void SE_ENERGY_IN()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_CLOUD, false, false, 3);
	}

	private void SE_ENERGY_FLASH()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_HERO_FLASH, false, false, 3);
	}

	/// <summary>
	/// Collects monsters whose images are missing from the round rewards, login rewards and TW
	/// treasure, then downloads them in one call. With nothing to fetch, or without reward data,
	/// rewards may show at once.
	/// </summary>
	private void StartDownloadData()
	{
		if (MatchConfirm == null || MatchConfirm.RewardData == null)
		{
			CanShowReward = true;
			return;
		}

		List<ChampionshipRewardItem> itemList = MatchConfirm.RewardData.RewardList ?? new List<ChampionshipRewardItem>();
		List<int> dlMonsterIdList = new List<int>();
		foreach (ChampionshipRewardItem item in itemList)
		{
			if (item.AssetCategoryId == (int)AssetData.CATEGORY.MONSTER)
			{
				string assetName = "Images/QuestMonster/monster_" + item.AssetValue.ToString("D4");
				if (!AssetManager.IsImageExists(assetName))
				{
					dlMonsterIdList.Add(item.AssetValue);
				}
			}
		}

		// ログインボーナスで報酬があるとき
		if (MatchConfirm.LoginRewardList != null && MatchConfirm.LoginRewardList.Count > 0)
		{
			foreach (ChampionshipCalendarStampRewardItem item in MatchConfirm.LoginRewardList)
			{
				if (item.AssetCategoryId == (int)AssetData.CATEGORY.MONSTER)
				{
					string assetName = "Images/QuestMonster/monster_" + item.AssetValue.ToString("D4");
					if (!AssetManager.IsImageExists(assetName))
					{
						dlMonsterIdList.Add(item.AssetValue);
					}
				}
			}
		}

		if (MatchConfirm != null && MatchConfirm.TW_TreastureData != null)
		{
			List<ChampionshipRewardItem> tw_itemList = MatchConfirm.TW_TreastureData.RewardList ?? new List<ChampionshipRewardItem>();
			foreach (ChampionshipRewardItem item in tw_itemList)
			{
				if (item.AssetCategoryId == (int)AssetData.CATEGORY.MONSTER)
				{
					string assetName = "Images/QuestMonster/monster_" + item.AssetValue.ToString("D4");
					if (!AssetManager.IsImageExists(assetName))
					{
						dlMonsterIdList.Add(item.AssetValue);
					}
				}
			}
		}

		//データが揃っていない場合は報酬を遅らせる
		if (dlMonsterIdList.Count > 0)
		{
			APIAccessParameter apiAccessParameter = new APIAccessParameter();
			apiAccessParameter.m_naMonsterIdsForConsume = dlMonsterIdList.ToArray();
			APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "DownloadSuccess", "DownloadFail", apiAccessParameter);
		}
		else
		{
			CanShowReward = true;
		}
	}

	private void DownloadSuccess()
	{
		CanShowReward = true;
	}

	/// <summary>
	/// Retries by rebuilding the whole missing-image list, so images that arrived before the
	/// failure are not requested again.
	/// </summary>
	private void DownloadFail()
	{
		StartDownloadData();
	}

	private void StartRewardGet()
	{
		//アイテムリストが存在しないなら
		if (MatchConfirm == null || MatchConfirm.RewardData == null)
		{
			Opening();
			return;
		}

		StartCoroutine(_CheckCanShowReward());
	}

	/// <summary>
	/// DL遅延時に報酬表示を待つ
	/// </summary>
	private IEnumerator _CheckCanShowReward()
	{
		//CanShowRewardが真になるまで待機
		while(!CanShowReward)
		{
			yield return 0;
		}

		_StartRewardGet();
	}

	private void _StartRewardGet()
	{
		List<ChampionshipRewardItem> itemList = new List<ChampionshipRewardItem>();
		if (MatchConfirm != null && MatchConfirm.RewardData != null && MatchConfirm.RewardData.RewardList != null)
		{
			itemList = MatchConfirm.RewardData.RewardList;
		}

		Queue<ChampionshipRewardItem> itemQueue = new Queue<ChampionshipRewardItem>();
		foreach (ChampionshipRewardItem item in itemList)
		{
			itemQueue.Enqueue(item);
		}

		ShowRewardItem(itemQueue);
	}

	/// <summary>
	/// Shows one reward per modal. Each close marks the item received and recurses on the rest of
	/// the queue, and the artifact box opens only after the queue is empty.
	/// </summary>
	private void ShowRewardItem(Queue<ChampionshipRewardItem> _itemQueue)
	{
		//次があるなら
		if (_itemQueue != null && _itemQueue.Count > 0)
		{
			ChampionshipRewardItem _item = _itemQueue.Dequeue();

			// パラメータの作成
			Dictionary<string, object> param = new Dictionary<string, object>();
			string id = "ModalStageClearItemGet";
			bool isDisplayIcon = false;

			// A monster takes the monster animation modal. All other categories use the item get modal.
			if (_item.AssetCategoryId == (int)AssetData.CATEGORY.MONSTER)
			{
				isDisplayIcon = true;
				id = "ModalMonsterGetAnimation";
				param.Add("MonsterBaseId", _item.AssetValue);
				param.Add("SoulNum", _item.AssetNum);
			}
			else
			{
				param.Add("IsTreasure", false);
			}

			// モーダルを開く
			UIBase ui = UIManager.ShowModalNoBgmFade(id, param, (x) => {
				_item.ChangeStatus(ChampionshipRewardData.RewardStatus.RECEIVED);
				ShowRewardItem(_itemQueue);
			});

			if (isDisplayIcon == false)
			{
				ui.GetComponent<ModalStageClearItemGet>().InitDropItem(_item.AssetCategoryId, _item.AssetValue, _item.AssetNum, _item.RewardText);
			}
		}
		else
		{
			OpenArtifactBox();
		}
	}

	/// <summary>
	/// Without knocked-down monsters there is no box to open. When an artifact was obtained and the
	/// first-get help pref is 0, the help slides are shown once before the flow continues.
	/// </summary>
	private void OpenArtifactBox()
	{
		//撃破結果が無ければ終了
		if (MatchConfirm.KnockDownMonsterIDArray == null || MatchConfirm.KnockDownMonsterIDArray.Length == 0)
		{
			FinishShowReward();
			return;
		}

		// パラメータの作成
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("viewType", PopupChampionshipArtifactGacha.ViewType.SHOW_RESULT);
		param.Add("skipButtonPanel", SkipButtonPanel);
		param.Add("IDList", MatchConfirm.KnockDownMonsterIDArray);
		param.Add("baseOpenNum", MatchConfirm.ToOpenBoxNum);
		param.Add("baseDownNum", MatchConfirm.AlreadyMonsterNum);
		param.Add("addNum", MatchConfirm.AddBoxNum);
		param.Add("getArtiNum", MatchConfirm.GetArtifactNum);
		param.Add("addArtiClassUP", MatchConfirm.AddArtifactNumByClassUp);
		param.Add("extraRewardOverall", MatchConfirm.ExtraReward);
		param.Add("openTime", UIUtil.CalcRemainingSecDouble(MatchConfirm.NextOpenTime));
		param.Add("TW_TreasureList", MatchConfirm.TW_TreastureData);

		// モーダルを開く
		ArtifactGacha = (PopupChampionshipArtifactGacha)UIManager.ShowModal("PopupChampionshipArtifactGacha", param, (x) =>
		{
			UIUtil.SetActive(SkipButtonPanel, false);
			ArtifactGacha = null;

			if (!UIUtil.GetData(x, "GetArtifact", false))
			{
				FinishShowReward();
				return;
			}

			if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.ARTIFACT_TUTORIAL_DISP) == 0)
			{
				Dictionary<string, object> param2 = new Dictionary<string, object>();
				param2.Add("ParamList", WidgetArtifactFirstGet.ArtifactFirstGetParam);
				UIManager.ShowModal("PopupSlideHelp", param2, (x2) =>
				{
					TeldevoPrefs.SetData(TeldevoPrefs.GKEY.ARTIFACT_TUTORIAL_DISP, 1);
					TeldevoPrefs.Save();

					FinishShowReward();
				});
			}
			else
			{
				FinishShowReward();
			}
		});
	}

	/// <summary>
	/// Restarts the round BGM, which the result modals replaced, before moving to the next step.
	/// </summary>
	private void FinishShowReward()
	{
		//報酬表示を終了したらリザルトの音を止める
		BeatBGM();
		Opening();
	}

	/// <summary>
	/// ファイナリストに出てくるモンスターのデータ取得
	/// </summary>
	private void StartFinalistLeaderMonsterData()
	{
		CanShowFinalist = false;

		if (TopInfo == null || TopInfo.VeteranFinalWinnerInfo == null || TopInfo.VeteranFinalWinnerInfo.FinalUserResults == null)
		{
			CanShowFinalist = true;
			return;
		}

		List<int> dlMonsterIdList = new List<int>();
		List<int> dkSkinIdList = new List<int>();
		foreach (int uid in TopInfo.VeteranFinalWinnerInfo.FinalUserResults.Keys)
		{
			int monsterId = TopInfo.VeteranFinalWinnerInfo.FinalUserResults[uid].MonsterID;
			int skinId = TopInfo.VeteranFinalWinnerInfo.FinalUserResults[uid].SkinID;

			string assetName = Singleton<MonsterManager>.Instance.GetMonsterTextureABName(monsterId, skinId);
			if (!AssetManager.IsImageExists(assetName))
			{
				if(skinId > 0 )
				{
					dkSkinIdList.Add(skinId);
				}else
				{
					dlMonsterIdList.Add(monsterId);
				}
			}
		}

		if (TopInfo != null && TopInfo.RookieFinalWinnerInfo != null && TopInfo.RookieFinalWinnerInfo.FinalUserResults != null)
		{
			foreach (int uid in TopInfo.RookieFinalWinnerInfo.FinalUserResults.Keys)
			{
				int monsterId = TopInfo.RookieFinalWinnerInfo.FinalUserResults[uid].MonsterID;
				int skinId = TopInfo.RookieFinalWinnerInfo.FinalUserResults[uid].SkinID;

				string assetName = Singleton<MonsterManager>.Instance.GetMonsterTextureABName(monsterId, skinId);
				if (!AssetManager.IsImageExists(assetName))
				{
					if(skinId > 0 )
					{
						dkSkinIdList.Add(skinId);
					}else
					{
						dlMonsterIdList.Add(monsterId);
					}
				}
			}
		}

		//SkinのDL予約追加
		if (dkSkinIdList.Count > 0)
		{
			masterDataManager.Instance.AddSkinListToDownloadList(dkSkinIdList);
		}

		if (dlMonsterIdList.Count > 0)
		{
			APIAccessParameter parameter = new APIAccessParameter();
			parameter.m_naMonsterIdsForConsume = dlMonsterIdList.ToArray();
			APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "DownloadFinalistSuccess", "DownloadFinalistFail", parameter);
		}
		else if (dkSkinIdList.Count > 0)
		{
			DownloadManager.Instance.StartDownload(DownloadFinalistSuccess, true);
		}
		else
		{
			CanShowFinalist = true;
		}
	}

	private void DownloadFinalistSuccess()
	{
		CanShowFinalist = true;
	}

	private void DownloadFinalistFail()
	{
		StartFinalistLeaderMonsterData();
	}

	/// <summary>
	/// ファイナリスト発表開始
	/// </summary>
	private void StartShowFinalist()
	{
		if (TopInfo == null || TopInfo.VeteranFinalWinnerInfo == null)
		{
			Opening();
			return;
		}

		StartCoroutine(_CheckCanShowFinalist());
	}

	/// <summary>
	/// DL遅延時にファイナリストモーダル表示を待つ
	/// </summary>
	private IEnumerator _CheckCanShowFinalist()
	{
		//ファイナリストに出てくるモンスターのデータ取得
		StartFinalistLeaderMonsterData();

		//CanShowFinalistが真になるまで待機
		while(!CanShowFinalist)
		{
			yield return 0;
		}
		
		_StartShowFinalist();
	}

	/// <summary>
	/// Requires a non-empty veteran result. The rookie result is passed even when null.
	/// </summary>
	private void _StartShowFinalist()
	{
		ChampionshipFinalWinnerInfo veteranResult = null;
		ChampionshipFinalWinnerInfo rookieResult = null;
		bool showVeteranResult = true;

		if( TopInfo != null && TopInfo.VeteranFinalWinnerInfo != null ){
			veteranResult = TopInfo.VeteranFinalWinnerInfo;
			rookieResult = TopInfo.RookieFinalWinnerInfo;
		}else{
			showVeteranResult = false;
		}

		//最終結果が存在しないもしくは最終結果が空の場合は何もせず終了
		if (veteranResult == null || veteranResult.FinalUserResults == null || veteranResult.FinalUserResults.Count == 0)
		{
			Opening();
			return;
		}

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("veteranResult", veteranResult);
		param.Add("rookieResult", rookieResult);

		UIManager.ShowModal("ModalChampionshipFinalWinner", param, (x) =>
		{
			BeatBGM();
			Opening();
		});
	}

	/// <summary>
	/// 報酬総合で得た報酬表示
	/// </summary>
	private void StartShowOverallResult()
	{
		List<AssetData> assetDataList = new List<AssetData>();
		if (MatchConfirm != null)
		{
			assetDataList.AddRange(MatchConfirm.GetRewardAssetData());
			assetDataList.AddRange(MatchConfirm.GetArtifactRewardData());
		}

		List<ChampionshipRewardItem> twItemList = new List<ChampionshipRewardItem>();
		if (MatchConfirm != null && MatchConfirm.TW_TreastureData != null && MatchConfirm.TW_TreastureData.RewardList != null)
		{
			twItemList = MatchConfirm.TW_TreastureData.RewardList;
		}
		for (int i = 0; i < twItemList.Count; i++)
		{
			ChampionshipRewardItem item = twItemList[i];
			AssetData assetData = new AssetData((AssetData.CATEGORY)item.AssetCategoryId, item.AssetValue, item.AssetNum);
			assetDataList.Add(assetData);
		}

		//報酬が一つでも存在するなら
		if (assetDataList.Count > 0)
		{
			Action<Dictionary<string, object>> EndCallback = (x) => {
				Opening();
			};

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("DataList", assetDataList);
			UIManager.ShowModal("ModalPrizeOverview", param, EndCallback);
		}
		else
		{
			Opening();
		}
	}

	/// <summary>
	/// The calendar opens only when a stamp was obtained and recent data exists. Either way the
	/// chain goes on to ShowAbilityCardTreasure, which resumes Opening.
	/// </summary>
	private void ShowCalendarStamp()
	{
		//報酬リストの作成
		List<ChampionshipCalendarStampRewardItem> itemList = new List<ChampionshipCalendarStampRewardItem>();
		if (MatchConfirm != null && MatchConfirm.LoginRewardList != null && MatchConfirm.LoginRewardList.Count > 0)
		{
			itemList = MatchConfirm.LoginRewardList;
		}


		//スタンプを取得していて、前回の情報を取得しているなら
		bool isGetStamp = (MatchConfirm != null && MatchConfirm.IsGetStamp);
		if (isGetStamp && TopInfo != null && TopInfo.RecentData != null)
		{
			DateTime dat = UIUtil.ConvertUnixTimeToLocalDateTime(TopInfo.RecentData.StartTime);

			//モーダルのパラメータの設定
			Dictionary<string, object> param 
				= new Dictionary<string, object>() {
					{ "recentDate", dat },
					{ "viewType", ModalChampionshipCalendar.VIEW_TYPE.SHOW_STAMP },
					{ "segId", MatchStatus.SegmentId }, 
					{ "typeCnt", MatchStatus.TypeCnt },
			};

			UIManager.ShowModal("ModalChampionshipCalendar", param, (x) => {

				//報酬が存在するなら
				if (itemList.Count > 0)
				{
					//報酬のキューを作成
					Queue<ChampionshipCalendarStampRewardItem> itemQueue = new Queue<ChampionshipCalendarStampRewardItem>();
					foreach (ChampionshipCalendarStampRewardItem item in itemList)
					{
						itemQueue.Enqueue(item);
					}

					ShowCalendarRewardItem(itemQueue);
				}
				else
				{
					ShowAbilityCardTreasure();
				}
			}, false);
		}
		else
		{
			ShowAbilityCardTreasure();
		}
	}

	private void ShowCalendarRewardItem(Queue<ChampionshipCalendarStampRewardItem> _itemQueue)
	{
		//次があるなら
		if (_itemQueue != null && _itemQueue.Count > 0)
		{
			ChampionshipCalendarStampRewardItem _item = _itemQueue.Dequeue();

			// パラメータの作成
			Dictionary<string, object> param = new Dictionary<string, object>();
			string id = "ModalStageClearItemGet";
			bool isDisplayIcon = false;

			// Category 1 uses the monster animation modal. Category 11 items whose data Type is 22
			// use the larger ability treasure layout.
			if (_item.AssetCategoryId == 1)
			{
				isDisplayIcon = true;
				id = "ModalMonsterGetAnimation";
				param.Add("MonsterBaseId", _item.AssetValue);
				param.Add("SoulNum", _item.AssetNum);
			}
			else
			{
				param.Add("IsTreasure", false);
			}

			//アビリティ宝箱
			bool isAbilityTreasure = false;
			if (_item.AssetCategoryId == 11)
			{
				ItemTable.ItemData _data = MasterDataAssets.GetItemData(_item.AssetValue);
				if (_data.Type == 22)
				{
					isAbilityTreasure = true;
				}
			}

			// モーダルを開く
			UIBase ui = UIManager.ShowModalNoBgmFade(id, param, (x) =>
			{
				_item.ChangeStatus(ChampionshipRewardData.RewardStatus.RECEIVED);
				ShowCalendarRewardItem(_itemQueue);
			});


			//カードパック
			if (isAbilityTreasure)
			{
				ui.GetComponent<ModalStageClearItemGet>().InitDropItem(
					_item.AssetCategoryId, 
					_item.AssetValue, 
					_item.AssetNum, 
					_item.RewardText, 
					new Vector2(280f, 280f),
					new Vector3(0f,50f, 0f),
					false
					);
			}
			else if (isDisplayIcon == false)
			{
				ui.GetComponent<ModalStageClearItemGet>().InitDropItem(_item.AssetCategoryId, _item.AssetValue, _item.AssetNum, _item.RewardText);
			}

		}
		else
		{
			ShowAbilityCardTreasure();
		}
	}

	/// <summary>
	/// Shows the artifact-only gacha for the stamp's extra reward, or moves straight to the next
	/// step when there is none.
	/// </summary>
	private void ShowAbilityCardTreasure()
	{
		//報酬が無いなら終了
		ExtraRewardOverall extraRewardOverall = null;
		if (MatchConfirm != null && MatchConfirm.ExtraRewardForStamp != null)
		{
			extraRewardOverall = MatchConfirm.ExtraRewardForStamp;
		}

		if (extraRewardOverall != null)
		{
			// パラメータの作成
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("extraRewardOverall", extraRewardOverall);					//アーティファクトの情報
			param.Add("viewType", PopupChampionshipArtifactGacha.ViewType.SHOW_ARTIFACT_ONLY);	//アーティファクト演出の開始
			param.Add("skipButtonPanel", SkipButtonPanel);							//SkipButton制御用Panel

			// モーダルを開く
			ArtifactGacha = (PopupChampionshipArtifactGacha)UIManager.ShowModal("PopupChampionshipArtifactGacha", param, (x) =>
			{
				UIUtil.SetActive(SkipButtonPanel, false);
				ArtifactGacha = null;

				Opening();
			});
		}
		else
		{
			Opening();
		}
	}


	/// <summary>
	/// Unloads the semifinal and final sound effects loaded in PlayOpeningAnimation, then advances
	/// the flow.
	/// </summary>
	public void CallbackOpeningAnimation()
	{
		//音はエフェクト終了時に止める
		if (CurrentRound >= PvPInfomation.RoundType.SEMIFINALS)
		{
			GameSoundManager.Instance.unloadAllSEofType(GameSoundManager._SOUND_SE_TYPE._SE_REBIRTH_TOP);
		}

		Opening();
	}

	/// <summary>
	/// Ignores requests during a switch or for the current sub screen, clearing IsButtonPressed in
	/// both cases. Otherwise it leaves the current sub screen, then enters the target, then runs
	/// finish. Finish commits CurrentSubScreen, refreshes the buttons and can reload TOP. It also
	/// hides the logo and background on arrival at CONFIRM, and they reappear when leaving CONFIRM.
	/// </summary>
	public void ChangeSubScreen(SubScreen targetSubScreen, bool isRefresh = false)
	{
		//変更中は受け付けない
		if (IsChangingSubScreen)
		{
			IsButtonPressed = false;
			return;
		}

		//現在のサブスクリーンと選択したサブスクリーンが同じ場合は正常終了
		if (targetSubScreen == CurrentSubScreen)
		{
			IsButtonPressed = false;
			return;
		}

		//選択したサブスクリーンを変更中用に
		TargetSubScreen = targetSubScreen;

		// Indexing throws if either sub screen was never registered by SetupSubScreen.
		IChampionshipSubScreen current = SubScreenDic[CurrentSubScreen];
		IChampionshipSubScreen target = SubScreenDic[targetSubScreen];

		if (current == null || target == null)
		{
			return;
		}

		Action finish = () => {
			CurrentSubScreen = TargetSubScreen.Value;
			TargetSubScreen = null;

			SetupSwitchObject();

			if (isRefresh)
			{
				CallTopAPI();
			}

			IsButtonPressed = false;

			if (CurrentSubScreen == SubScreen.CONFIRM)
			{
				UIUtil.SetActive(LogoParent, false);
				UIUtil.SetActive(m_bgObjectArray[(int)CurrentRound], false);
			}
		};

		StartCoroutine(current.LeaveSubScreen(() => {
			if (CurrentSubScreen == SubScreen.CONFIRM)
			{
				UIUtil.SetActive(LogoParent, true);
				UIUtil.SetActive(m_bgObjectArray[(int)CurrentRound], true);
			}

			StartCoroutine(target.EnterSubScreen(finish));

			//	履歴・取得
			if (!ButtonGroupSubScreenList.Contains(CurrentSubScreen) && ButtonGroupSubScreenList.Contains(targetSubScreen))
			{
				SwitchButton(true);
			}
		}));

		// Runs at once, while the leave coroutine is still running, so the buttons start hiding
		// together with the outgoing sub screen.
		if (ButtonGroupSubScreenList.Contains(CurrentSubScreen) && !ButtonGroupSubScreenList.Contains(targetSubScreen))
		{
			SwitchButton(false);
		}

		//参加選択したらEntry用スライドは隠す
		if (TargetSubScreen == SubScreen.CONFIRM)
		{
			UIUtil.SetActive(SlideObject.SlideButton, false);
		}
	}

	private void SwitchButton(bool isDisplay)
	{
		if (SwitchAnimator == null)
		{
			return;
		}

		SwitchAnimator.SetBool("IsDisplay", isDisplay);
	}
	
	/// <summary>
	/// Every tap handler sets IsButtonPressed before acting and returns while it is set. Closing
	/// the modal or finishing the sub screen switch clears it. This handler calls the entry API
	/// only for players who have not entered yet.
	/// </summary>
	public void OnTapJoin()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		//参加済みならスキップしてConfirm画面
		if (MatchStatus == null || !MatchStatus.IsEntry)
		{
			CallEntryAPI();
		}
		else
		{
			ChangeSubScreen(SubScreen.CONFIRM);
		}
	}

	public void OnTapTop()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT, false, false, 3);
		ChangeSubScreen(SubScreen.TOP);
	}

	public void OnTapCapture()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT, false, false, 3);
		ChangeSubScreen(SubScreen.CAPTURE);
	}

	public void OnTapLeagueBox()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		// パラメータの作成
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("viewType", PopupChampionshipArtifactGacha.ViewType.SHOW_STATUS);
		param.Add("boxState", TopInfo.BoxInfo.BoxState);
		param.Add("openTime", TopInfo.BoxInfo.WaitTime);
		param.Add("baseOpenNum", TopInfo.BoxInfo.NeedOpenNum);
		param.Add("baseDownNum", TopInfo.BoxInfo.AlreadyInNum);
		param.Add("getArtiNum", TopInfo.BoxInfo.GetArtifactNum);
		param.Add("addArtiClassUP", TopInfo.BoxInfo.AddArtifactNumByClassUp);

		// モーダルを開く、モーダル終了後にボタン押下状態を解除
		UIManager.ShowModal("PopupChampionshipArtifactGacha", param, (cb) =>
		{
			IsButtonPressed = false;
		});
	}

	public void OnTapHistory()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT, false, false, 3);
		ChangeSubScreen(SubScreen.HISTORY);
	}

	public void OnTapSchedule()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		UIManager.ShowModal("ModalChampionshipCalendar", null, ScheduleCallback);
	}

	public void OnTapOverallRanking()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		// A value of 1 opens the overall ranking and 2 opens the monthly league.
		if (TopInfo.IsShowRanking == 1)
		{
			UIManager.ShowModal("ModalChampionshipRankingALL", null, (cb) =>
			{
				IsButtonPressed = false;
			});
		}
		else if (TopInfo.IsShowRanking == 2)
		{
			UIManager.ShowModal("ModalChampionshipMonthyLeague", null, (cb) =>
			{
				IsButtonPressed = false;
			});
		}
	}

	public void OnTapEntryList()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		UIManager.ShowModal("ModalChampionshipMonthyLeague", null, (cb) =>
		{
			IsButtonPressed = false;
		});
	}

	public void OnTapSeasonalMonsterList()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		//LevelUpされたかどうかのパラメータをセットできる
		Dictionary<string, object> param
			= new Dictionary<string, object>() {
				{ "IsLevelUp", true },
		};

		UIManager.ShowModal("PopupSeasonalList", param, (cb) =>
		{
			IsButtonPressed = false;
		});
	}

	/// <summary>
	/// Clears the pressed flag first so the OnTapJoin requested by the calendar's Entry flag is not
	/// blocked by its own guard.
	/// </summary>
	private void ScheduleCallback(Dictionary<string, object> param)
	{
		IsButtonPressed = false;

		SetupCalendarBalloon();

		if (!UIUtil.GetData(param, "Entry", false))
		{
			return;
		}

		OnTapJoin();
	}

	public override void OnBack()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		OnBack(false);
	}

	/// <summary>
	/// Outside CONFIRM, back leaves the screen. From CONFIRM it returns to TOP, optionally
	/// reloading the TOP data.
	/// </summary>
	public void OnBack(bool isRefresh)
	{
		if (CurrentSubScreen != SubScreen.CONFIRM)
		{
			StartCoroutine(WaitErrorOnBack());
			return;
		}
		ChangeSubScreen(SubScreen.TOP, isRefresh);
	}

	/// <summary>
	/// Waits until any UI transition ends, plus one more frame, before moving to the world map and
	/// resetting the PvP type and system.
	/// </summary>
	private IEnumerator WaitErrorOnBack()
	{
		IsButtonPressed = true;
		while(UIManager.IsInTransition())
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();

		//アリーナリターンで通過してきた場合でも、直接来た場合と同じ扱い
		Dictionary<string, object> param = new Dictionary<string, object>();
		if (CollaboInfo != null) {
			param["transitionType"] = UITransitionComponent.TRANSITION_TYPE.COLLABO;
		}

		WorldMapStaticInterface.ChangeScreenToCurrentWorld(param, "FadeImage");
		PvPSystem.PvPInfo.CurrentPvPType = PvPInfomation.PvPType.NONE;
		PvPSystem.Instance.ResetPvPSystem();
	}

	public void OnTapArenaButton()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		PvPSystem.PvPInfo.CurrentPvPType = PvPInfomation.PvPType.BATTLE_ARENA;

		UIManager.ChangeScreen("ScreenArena", null, null, false);
	}

	public void OnTapHintButton()
	{
		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		// パラメータの作成
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_CHAMPIONSHIP_INFO) + 2);
		param.Add("title", UIManager.LocalizeKey("CHAMPIONSHIP_HELP_TITLE"));

		// モーダルを開く、モーダル終了後にボタン押下状態を解除
		UIManager.ShowModal("ModalWebWindow", param, (cb) =>
		{
			IsButtonPressed = false;
		});
	}

	public void OnTapExchangeButton()
	{
		if (IsButtonPressed)
		{
			return;
		}

		if (CollaboInfo == null)  return;
		if (CollaboInfo.ExchangeType < 1)  return;

		// ExchangeTypeの作成
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("Type", CollaboInfo.ExchangeType);

		// モーダルを開く、モーダル終了後にボタン押下状態を解除
		UIManager.ShowModal("PopupTrade", param, (cb) =>
		{
			IsButtonPressed = false;
		});
	}

	private void PopupResult()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();

		param.Add("topInfo", Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipTopInfo>(APIAccessForChampionship.ManagementKey.TOP));
		param.Add("resultType", MatchConfirm.GameResultType);
		param.Add("resultText", MatchConfirm.GameResultText);
		param.Add("showRanking", MatchConfirm.ShowRanking);

		UIManager.ShowModal("ModalChampionshipBattleResult", param, (x) =>
		{
			Opening();
		});
	}

	private void PopupTutorial()
	{
		if (AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ChampionshipHint))
		{
			Opening();
			return;
		}

		AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.ChampionshipHint);

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_CHAMPIONSHIP_INFO) + 2);
		param.Add("title", UIManager.LocalizeKey("CHAMPIONSHIP_HELP_TITLE"));
		UIManager.ShowModal("ModalWebWindow", param, (x) =>
		{
			Opening();
		});
	}

	/// <summary>
	/// Each league level shows its help slides once, tracked by its own pref. The rookie slides
	/// first fill the user's total win count into the first slide's description.
	/// </summary>
	private void PopupSubTutorial()
	{
		if (masterDataManager.Instance.userDataInfo.LeagueLevelType == PvPInfomation.LeagueLevelType.ROOKIE)
		{
			if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_ROOKIE_TUTORIAL) == 0)
			{
				Dictionary<string, object> param = new Dictionary<string, object>();

				List<Dictionary<string, object>> paramList = WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.CHAMPIONSHIP_ROOKIE);

				paramList[0]["Description"] = UIUtil.Format((string)paramList[0]["Description"], masterDataManager.Instance.userDataInfo.TotalWinCount);

				param.Add("ParamList", paramList);
			
				UIManager.ShowModal("PopupSlideHelp", param, (x) =>
				{
					TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_ROOKIE_TUTORIAL, 1);
					TeldevoPrefs.Save();
					
					Opening();
				});
			}
			else
			{
				Opening();
			}
		}
		else if (masterDataManager.Instance.userDataInfo.LeagueLevelType == PvPInfomation.LeagueLevelType.VETERAN)
		{
			if (TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_VETERAN_TUTORIAL) == 0)
			{
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.CHAMPIONSHIP_VETERAN));

				UIManager.ShowModal("PopupSlideHelp", param, (x) =>
				{
					TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_VETERAN_TUTORIAL, 1);
					TeldevoPrefs.Save();
					
					Opening();
				});
			}
			else
			{
				Opening();
			}
		}
		else
		{
			Opening();
		}
	}

	/// <summary>
	/// Shows the list only when the server's SeasonalId is newer than the saved one, and saves the
	/// new id after it closes.
	/// </summary>
	private void PopupSeasonalList()
	{
		if (TopInfo == null || TopInfo.SeasonalId <= SeasonalId)
		{
			Opening();
			return;
		}

		//LevelUpされたかどうかのパラメータをセットできる
		Dictionary<string, object> param
			= new Dictionary<string, object>() {
				{ "IsLevelUp", true },
		};

		UIManager.ShowModal("PopupSeasonalList", param, (_) =>
		{
			SeasonalId = TopInfo.SeasonalId;

			Opening();
		});
	}

	/// <summary>
	/// Does not open anything yet. It queues the URL chain in DisplayForcePopup for the sub screen
	/// entered during Setup, and continues the flow.
	/// </summary>
	private void PopupForceOpenUrl()
	{
		//強制開示項目が存在しないなら
		if (TopInfo == null || TopInfo.ForceOpenUrlList == null || TopInfo.ForceOpenUrlList.Count == 0)
		{
			Opening();
		}
		else
		{
			DisplayForcePopup = () => {
				ForceOpenUrl(0);

				DisplayForcePopup = null;
			};

			Opening();
		}
	}

	/// <summary>
	/// Opens entries in order, each after the previous window closes. Each entry holds a title at
	/// [0] and a path at [1] appended to ServerPath. An entry with fewer than two values ends the
	/// chain.
	/// </summary>
	private void ForceOpenUrl(int index)
	{
		if (TopInfo == null)
		{
			return;
		}

		//強制開示項目が存在しないなら何もしない
		if (TopInfo.ForceOpenUrlList == null)
		{
			return;
		}

		//目的のインデックスが無い場合は終了する
		if (index >= TopInfo.ForceOpenUrlList.Count)
		{
			return;
		}

		List<string> urlInfo = TopInfo.ForceOpenUrlList[index];

		if (urlInfo.Count < 2)
		{
			return;
		}

		Dictionary<string, object> p = new Dictionary<string, object>();
		p.Add("title", urlInfo[0]);
		p.Add("url", APIAgent.Instance.ServerPath + urlInfo[1]);

		UIManager.ShowModal("ModalWebWindow", p, (x) =>
		{
			ForceOpenUrl(index+1);
		});
	}

	public void OnTapRewardButton()
	{
		if (TodayHelpType == null)
		{
			return;
		}

		if (IsButtonPressed)
		{
			return;
		}

		IsButtonPressed = true;

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_CHAMPIONSHIP_INFO) + TodayHelpType);
		param.Add("title", UIManager.LocalizeKey("CHAMPIONSHIP_HELP_TITLE"));
		UIManager.ShowModal("ModalWebWindow", param, (x) =>
		{
			IsButtonPressed = false;
		});
	}

	public void OnTapSkip()
	{
		if (ArtifactGacha == null)
		{
			return;
		}

		ArtifactGacha.OnTapSkip();
	}

	/// <summary>
	/// 次のリーグ説明とヒントを見る
	/// </summary>
	private void ShowSlideHelp()
	{
		//ポップアップ種別が無ければ終了
		if (MatchConfirm == null || MatchConfirm.PopupType == null)
		{
			Opening();
			return;
		}

		ChampionshipMatchConfirm.HelpPopupType popupType = MatchConfirm.PopupType.Value;

		// パラメータの作成
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("ParamList", WidgetChampionshipNextLeague.GetSlideHelpParam(popupType));

		// モーダルを開く
		UIManager.ShowModal("PopupSlideHelp", param, (x) =>
		{
			Opening();
		});
	}

	/// <summary>
	/// トナメ画面催促表示
	/// </summary>
	private void ShowUpdateSeed()
	{
		//トナメ抽選なら、トナメ画面を遷移する
		if (MatchConfirm == null || MatchConfirm.UpdateSeedRoundType == null)
		{
			Opening();
			return;
		}

		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{ "RoundType", MatchConfirm.UpdateSeedRoundType.Value },
			{ "UpdateSeed", true },
		};

		// モーダルを開く
		UIManager.ShowModal("PopupChampionshipTournament", param, (x) =>
		{
			Opening();
		});
		return;
	}

	/// <summary>
	/// アーティファクトガチャ告知
	/// </summary>
	private void ShowArtifactGachaTips()
	{
		List<ExtraRewardArtifact> artiList = new List<ExtraRewardArtifact>();
		if (MatchConfirm != null && MatchConfirm.ExtraReward != null)
		{
			artiList = MatchConfirm.ExtraReward.artifactList;
		}

		// The tips show only when artifact gacha is allowed and this round gave artifacts. After
		// closing, the flow continues only if no screen transition has begun.
		if (Singleton<ArtifactManager>.Instance.CheckGachable() == ArtifactManager.GACHABLE.ALLOW && artiList.Count > 0)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.ARTIFACT_GACHA_TIPS));

			UIManager.ShowModal("PopupSlideHelp", param, (cb) =>
			{
				//画面遷移が開始されていなかったら
				if (!UIManager.IsInTransition())
				{
					Opening();
				}
			});
		}
		else
		{
			Opening();
		}
	}

	/// <summary>
	/// 対戦結果の表示
	/// </summary>
	private void ShowBattleResultList()
	{
		List<ChampionshipResultBattleUser> battleUserList = new List<ChampionshipResultBattleUser>();
		if (MatchConfirm != null && MatchConfirm.ResultBattleUserList != null && MatchConfirm.ResultBattleUserList.Count > 0)
		{
			battleUserList = MatchConfirm.ResultBattleUserList;
		}

		// Needs a non-empty list and both guild checks enabled.
		bool isShowResultBattle = (battleUserList.Count > 0 && Singleton<GuildManager>.Instance.IsEnableGuild(false) && masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.CHAMP_BATTLE_RESULT_LIST));
		if (isShowResultBattle)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("BattleUserList", battleUserList);
			UIManager.ShowModal("PopupChampionshipBattlePlayer", param, (cb) =>
			{
				Opening();
			});
		}
		else
		{
			Opening();
		}
	}

	/// <summary>
	/// Snapshot of the TOP response taken in TOPSuccess. CheckUpdate compares its times with now,
	/// and the wait-time label fields track what is drawn so unchanged values are not redrawn.
	/// </summary>
	public class ChampionshipDisplayInfo
	{
		/// <summary>
		/// Copies the schedule fields out of scheduleInfo, which therefore must not be null, and
		/// records the local creation time used for the day-change check.
		/// </summary>
		public ChampionshipDisplayInfo(ChampionshipTopInfo topInfo, ChampionshipScheduleInfo scheduleInfo, ChampionshipMatchStatus matchStatus)
		{
			TopInfo = topInfo;
			ScheduleInfo = scheduleInfo;
			MatchStatus = matchStatus;
			TodaySchedule = scheduleInfo.TodaySchedule;
			IsOpen = scheduleInfo.IsOpen;
			BeforeMatchInfo = scheduleInfo.BeforeMatchInfo;
			NowMatchInfo = scheduleInfo.NowMatchInfo;
			AfterMatchInfo = scheduleInfo.AfterMatchInfo;

			CreateTime = UIUtil.LocalNowDateTime;

			//更新チェックで初期化されちゃう、かつ、無いと見た目の取り残しが起きてしまう為、セットで改変
			LeaguBoxWaitTime = (topInfo.BoxInfo != null) ? (int)topInfo.BoxInfo.WaitTime : 0;
		}

		public ChampionshipTopInfo TopInfo { get; private set; }

		public ChampionshipScheduleInfo ScheduleInfo { get; private set; }

		public ChampionshipMatchStatus MatchStatus { get; private set; }

		public ChampionshipScheduleRecord TodaySchedule { get; private set; }

		public ChampionshipMatchInfo BeforeMatchInfo { get; private set; }

		public ChampionshipMatchInfo NowMatchInfo { get; private set; }

		public ChampionshipMatchInfo AfterMatchInfo { get; private set; }

		public bool IsOpen { get; private set; }

		public DateTime CreateTime { get; private set; }

		/// <summary>
		/// Null until SetupWaitTime first draws, so the first comparison always differs.
		/// </summary>
		public int? WaitTime { get; set; }

		//更新チェックで初期化されちゃう、かつ、無いと見た目の取り残しが起きてしまう為、セットで改変
		public int LeaguBoxWaitTime { get; set; }
	}
}
