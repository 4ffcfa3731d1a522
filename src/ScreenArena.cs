/*
 * Drives the arena lobby screen. Initialize hides the world map once it has loaded, builds the
 * parts that need no server data, and requests arena top info, retrying on failure. On success
 * PostUIBuild fills the player, coin, life and banner widgets and starts Opening. Opening is a
 * step machine: each step sets Status to the next value and runs a handler, and the handler calls
 * Opening again when it is done or has nothing to show. IsButtonPressed is the shared input lock:
 * it is set while a fetch or modal is in progress and cleared by modal callbacks or the Finish
 * step. Once Status is Finish, Update redraws the league countdown and balloons each frame and
 * reloads the screen when the local day changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// m_state stays LOADING from Initialize until PostUIBuild finishes, or until FetchFail gives up
/// and sets READY.
/// </summary>
public class ScreenArena : UIScreen
{
	/// <summary>
	/// Steps of the opening sequence, listed in the order Opening runs them. Refresh is set only by
	/// Update just before the screen reloads for a new day, and Opening has no case for it.
	/// </summary>
	public enum OpeningStatus
	{
		LobiCheck = 0,
		ClassChange = 1,
		MissionClear = 2,
		SeasonalList = 3,
		ForceInfo = 4,
		Tutorial = 5,
		Finish = 6,
		Refresh = 7
	}

	/// <summary>
	/// Maps a class to the index of the one decoration in m_UserInfoBgDecoList that SetupPlayer
	/// turns on. For example, class B gives 1 and class E gives 3, so the list needs four entries
	/// for every group to show. A class value that is not one of these keys would make the lookup
	/// throw.
	/// </summary>
	private static readonly Dictionary<PvPUserData.PvPClass, int> BgDecoIndexDic = new Dictionary<PvPUserData.PvPClass, int>
	{
		{
			PvPUserData.PvPClass.SSS,
			0
		},
		{
			PvPUserData.PvPClass.SS,
			0
		},
		{
			PvPUserData.PvPClass.S,
			0
		},
		{
			PvPUserData.PvPClass.A,
			1
		},
		{
			PvPUserData.PvPClass.B,
			1
		},
		{
			PvPUserData.PvPClass.C,
			2
		},
		{
			PvPUserData.PvPClass.D,
			2
		},
		{
			PvPUserData.PvPClass.E,
			3
		},
		{
			PvPUserData.PvPClass.F,
			3
		},
		{
			PvPUserData.PvPClass.NONE,
			3
		}
	};

	/// <summary>
	/// Keyed by whether the league is open. The prize banner always uses the false entry.
	/// </summary>
	private static readonly Dictionary<bool, string> BannerTextureNameDic = new Dictionary<bool, string>
	{
		{ true, "Bnr_Arena_Training_002" },
		{ false, "Bnr_Arena_Training_001" }
	};

	/// <summary>
	/// Local time of the last successful top fetch. Update compares its Day with the current day to
	/// decide when to reload.
	/// </summary>
	private DateTime TopInfoTime;

	/// <summary>
	/// Cache for NextClass. It is null until a non-empty ClassList has been scanned, and nothing
	/// here clears it afterwards.
	/// </summary>
	private PvPUserData.PvPClass? _NextClass;

	/// <summary>
	/// Cache for NextMission. If GetNextMission returns null, this stays null and the lookup runs
	/// again on the next access.
	/// </summary>
	private PvPSystem.ArenaMissionData _NextMission;

	/// <summary>
	/// Failed top fetches for this instance. It is not reset on success, so it counts failures
	/// across every fetch, including those from UpdateCoinLabel and CheckMissionClear.
	/// </summary>
	private int RetryCount;

	/// <summary>
	/// Used by both retry paths. The top fetch gives up on its 3rd failure, while the monster
	/// download compares with &gt; and so gives up on its 5th.
	/// </summary>
	private int MaxRetry = 3;

	/// <summary>
	/// Open state last drawn on the league banner. It starts as null, so the first SetupLeague call
	/// always differs from IsLeagueOpen and draws the banner texture.
	/// </summary>
	private bool? DisplayOpen;

	/// <summary>
	/// Last text written to LeagueDayLabel, kept so the label is only rewritten when the text
	/// changes.
	/// </summary>
	private string DisplayDayText;

	/// <summary>
	/// Last text written to LeagueTimeLabel, kept for the same reason.
	/// </summary>
	private string DisplayTimeText;

	/// <summary>
	/// Monster asset download retries. It is never reset, so later taps share the remaining budget.
	/// </summary>
	private int DownloadRetryCount;

	private bool IsEnableChampionship
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsEnableChampionship;
		}
	}

	private bool CanGoToChampionship
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.CommonInfo.CanGoToChampionship;
		}
	}

	private bool IsChampionshipCollabo
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.CommonInfo.IsChampionshipCollabo;
		}
	}

	private PvPUserData UserData
	{
		get
		{
			return PvPSystem.Instance.PvPPlayerData;
		}
	}

	private PvPUserClassInfo ClassInfo
	{
		get
		{
			// Null whenever UserData is null. The derived properties below fall back to 0 in that
			// case.
			return (UserData == null) ? null : UserData.ClassInfo;
		}
	}

	private PvPUserBattleInfo BattleInfo
	{
		get
		{
			return (UserData == null) ? null : UserData.BattleInfo;
		}
	}

	private PvPUserData.PvPClass UserClass
	{
		get
		{
			return (PvPUserData.PvPClass)UserClassInt;
		}
	}

	private int UserClassInt
	{
		get
		{
			// 0 when no class info is loaded. UserClass casts this same number to the enum.
			return (ClassInfo == null) ? 0 : ClassInfo.PvpClass;
		}
	}

	/// <summary>
	/// The class one step above the current one, found by scanning ClassList for the current class
	/// number minus one. For example, class number 5 looks for 4. A match is cached and returned.
	/// If nothing matches, each miss has already written NONE into the cache. If ClassList is null
	/// or empty, NONE is returned without caching, so the scan runs again later.
	/// </summary>
	private PvPUserData.PvPClass NextClass
	{
		get
		{
			PvPUserData.PvPClass? nextClass = _NextClass;
			if (!nextClass.HasValue)
			{
				int[] classList = PvPSystem.Instance.ClassList;
				if (classList != null)
				{
					int[] array = classList;
					foreach (int num in array)
					{
						if (num == UserClassInt - 1)
						{
							_NextClass = (PvPUserData.PvPClass)num;
							PvPUserData.PvPClass? nextClass2 = _NextClass;
							return (!nextClass2.HasValue) ? PvPUserData.PvPClass.NONE : nextClass2.Value;
						}
						_NextClass = PvPUserData.PvPClass.NONE;
					}
				}
			}
			PvPUserData.PvPClass? nextClass3 = _NextClass;
			return (!nextClass3.HasValue) ? PvPUserData.PvPClass.NONE : nextClass3.Value;
		}
	}

	private int WinCount
	{
		get
		{
			return (BattleInfo == null) ? 0 : BattleInfo.TotalWinCnt;
		}
	}

	/// <summary>
	/// A user counts as a beginner while a next arena mission exists for their total win count.
	/// SetupBanner then shows the prize banner instead of the league banner, and Update skips its
	/// league refresh.
	/// </summary>
	private bool IsBeginner
	{
		get
		{
			return NextMission != null;
		}
	}

	private PvPSystem.ArenaMissionData NextMission
	{
		get
		{
			if (_NextMission == null)
			{
				_NextMission = PvPSystem.Instance.GetNextMission(WinCount);
			}
			return _NextMission;
		}
	}

	private MissionPrize NextPrizeData
	{
		get
		{
			return (NextMission == null) ? null : NextMission.PrizeData;
		}
	}

	protected ChampionshipTopInfo LeagueTopInfo
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipTopInfo>(APIAccessForChampionship.ManagementKey.TOP);
		}
	}

	private ChampionshipScheduleInfo LeagueScheduleInfo
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(APIAccessForChampionship.ManagementKey.SCHEDULE);
		}
	}

	private ChampionshipScheduleRecord LeagueTodaySchedule
	{
		get
		{
			return (LeagueScheduleInfo == null) ? null : LeagueScheduleInfo.TodaySchedule;
		}
	}

	private ChampionshipMatchStatus LeagueMatchStatus
	{
		get
		{
			return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipMatchStatus>(APIAccessForChampionship.ManagementKey.MATCH_STATUS);
		}
	}

	/// <summary>
	/// Always open when today's round is TYPE_0. Otherwise the league is open only if a current
	/// match sub-segment exists and LeagueWaitTime has reached zero.
	/// </summary>
	private bool IsLeagueOpen
	{
		get
		{
			if (LeagueTodaySchedule != null && LeagueTodaySchedule.RoundType == PvPInfomation.RoundType.TYPE_0)
			{
				return true;
			}
			if (NowSubSegmentId == null)
			{
				return false;
			}
			return LeagueWaitTime <= 0;
		}
	}

	/// <summary>
	/// Time left before league entry, in the units of UIUtil.UtcNowTime. It is 0 when any
	/// championship data is missing, or when the match status already allows entry for the current
	/// sub-segment. Otherwise it is the later of the next match start and the top info's
	/// NextStartTime, minus now, clamped at 0. For example, a match start of 1000, NextStartTime
	/// 1200 and now 1100 give 100.
	/// </summary>
	private int LeagueWaitTime
	{
		get
		{
			if (LeagueTopInfo == null)
			{
				return 0;
			}
			if (LeagueScheduleInfo == null)
			{
				return 0;
			}
			if (LeagueMatchStatus == null)
			{
				return 0;
			}
			if (LeagueMatchStatus.SubSegmentId == NowSubSegmentId && LeagueMatchStatus.CanEntry)
			{
				return 0;
			}
			ChampionshipMatchInfo nowOrAfterMatchInfo = LeagueScheduleInfo.NowOrAfterMatchInfo;
			int num = ((nowOrAfterMatchInfo == null) ? 0 : nowOrAfterMatchInfo.StartTime);
			int nextStartTime = LeagueTopInfo.NextStartTime;
			int num2 = ((nextStartTime <= num) ? num : nextStartTime);
			int utcNowTime = UIUtil.UtcNowTime;
			return (num2 <= utcNowTime) ? 0 : (num2 - utcNowTime);
		}
	}

	/// <summary>
	/// Null when there is no schedule or no current match. IsLeagueOpen treats null as closed.
	/// </summary>
	private string NowSubSegmentId
	{
		get
		{
			if (LeagueScheduleInfo == null)
			{
				return null;
			}
			ChampionshipMatchInfo nowMatchInfo = LeagueScheduleInfo.NowMatchInfo;
			return (nowMatchInfo == null) ? null : nowMatchInfo.SubSegmentId;
		}
	}

	private int RecommendMonsterId
	{
		get
		{
			// Resolves the recommended monster to its last evolution form. Both the icon and the
			// info modal use this id.
			return MonsterManager.GetLastEvolutionMonsterId(PvPSystem.Instance.RecommendMonsterId);
		}
	}

	private monsterMasterData RecommendMonsterData
	{
		get
		{
			return masterDataManager.Instance.getMonsterMasterData(RecommendMonsterId);
		}
	}

	/// <summary>
	/// Last seasonal id the player was shown, stored in local prefs. The setter saves the prefs
	/// immediately.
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

	public OpeningStatus Status { get; private set; }

	/// <summary>
	/// Input lock that every tap handler checks. Each path that sets it relies on a modal callback,
	/// the Finish step or the tutorial flow to clear it.
	/// </summary>
	public bool IsButtonPressed { get; set; }

	[Header("For Logo")]
	[SerializeField]
	private GameObject BetaObject;

	[Header("For UserInfo")]
	[SerializeField]
	private UISprite m_NowClassSprite;

	[SerializeField]
	private List<GameObject> m_UserInfoBgDecoList;

	[SerializeField]
	private UILabel m_NowWinNum;

	[SerializeField]
	private UILabel m_NextStepDescription;

	[SerializeField]
	private GameObject m_BattleHistoryButton;

	[SerializeField]
	private GameObject m_PvPRuleButton;

	[SerializeField]
	private GameObject m_SeasonalMonsterButton;

	[Header("For PrizeBanner")]
	[SerializeField]
	private GameObject PrizeContainer;

	[SerializeField]
	private UITexture PrizeBanner;

	[SerializeField]
	private GameObject PrizeIcon;

	[SerializeField]
	private UILabel PrizeName;

	[SerializeField]
	private Color RewardListLineColor;

	[SerializeField]
	private Color RewardListLineShadowColor;

	[Header("For LeagueBanner")]
	[SerializeField]
	private GameObject LeagueContainer;

	[SerializeField]
	private UITexture LeagueBanner;

	[SerializeField]
	private UILabel LeagueOpenLabel;

	[SerializeField]
	private UILabel LeagueTimeLabel;

	[SerializeField]
	private UILabel LeagueDayLabel;

	[SerializeField]
	private GameObject RecommendMonsterParent;

	[SerializeField]
	private List<UILabel> RecommendMonsterRarityList;

	[SerializeField]
	private List<UILabel> RecommendMonsterNameList;

	[SerializeField]
	private UITexture RecommendMonsterIcon;

	[SerializeField]
	private UITexture RecommendMonsterRibbon;

	[Header("For Exchange")]
	[SerializeField]
	private GameObject ExchangeButton;

	[SerializeField]
	private UILabel UserOwnedArenaCoin;

	[SerializeField]
	private GameObject WidgetPopCoinText;

	[SerializeField]
	private UILabel LabelPopCoinText;

	[Header("For BattleButton")]
	[SerializeField]
	private GameObject m_BattleButton;

	[SerializeField]
	private GameObject m_LifeSaleObj;

	[Header("For Championship")]
	[SerializeField]
	private GameObject m_arenaButton;

	[SerializeField]
	private GameObject m_LeagueLockObj;

	[SerializeField]
	[Header("For Balloon")]
	private GameObject m_BalloonCollabo;

	[SerializeField]
	private GameObject m_LeagueHintBalloon;

	[SerializeField]
	private GameObject m_LeagueOpenBalloon;

	/// <summary>
	/// Order matters. The map wait runs alongside the rest, PreUIBuild sets up the parts that need
	/// no data, and FetchArenaInfo locks input until the response arrives.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_state = UIBase.UIState.LOADING;
		PvPSystem.PvPInfo.CurrentPvPType = PvPInfomation.PvPType.BATTLE_ARENA;
		StartCoroutine(_WaitForLoadedMap());
		PreUIBuild();
		FetchArenaInfo();
		Singleton<ChatManager>.Instance.ShowOverlayChat(null);
	}

	/// <summary>
	/// Waits frame by frame, first for the map assets and then for the map itself to load, and then
	/// hides the world map behind the arena screen.
	/// </summary>
	private IEnumerator _WaitForLoadedMap()
	{
		while (!WorldMapManager.CheckAssetsNowMap())
		{
			yield return new WaitForEndOfFrame();
		}
		while (!WorldMapManager.IsNowWorldMapLoaded())
		{
			yield return new WaitForEndOfFrame();
		}
		UIUtil.SetActive(WorldMapManager.GetNowWorldMap(), false);
	}

	/// <summary>
	/// Does nothing until the opening sequence has reached Finish. For non-beginners, a change of
	/// local day sets Refresh and reloads this screen so the top info is fetched again. Otherwise
	/// it refreshes the league countdown and balloons every frame.
	/// </summary>
	private void Update()
	{
		if (Status != OpeningStatus.Finish)
		{
			return;
		}
		if (!IsBeginner)
		{
			if (UIUtil.LocalNowDateTime.Day != TopInfoTime.Day)
			{
				Status = OpeningStatus.Refresh;
				UIManager.ChangeScreen("ScreenArena", null, null, true);
				return;
			}
			SetupLeague();
			SetupBalloon();
		}
	}

	public override void OnFinal()
	{
		UIManager.controlCacheBeforeChangeScreen();
		base.OnFinal();
	}

	/// <summary>
	/// If a recording is reserved and a movie exists, it clears the reservation and shows the share
	/// modal, continuing the sequence when that modal closes. Otherwise it continues at once.
	/// </summary>
	private void LobiShare()
	{
		if (RecWrapper.Instance.IsReservation && RecWrapper.Instance.HasMovie)
		{
			RecWrapper.Instance.IsReservation = false;
			UIManager.ShowModal("ModalLobiShare", null, delegate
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
	/// Locks input before the request. The callbacks are looked up by method name, so renaming
	/// FetchSuccess or FetchFail breaks them.
	/// </summary>
	private void FetchArenaInfo()
	{
		IsButtonPressed = true;
		APIAccessParameter parameter = PvPAPIData.DefaultParamForArenaTop();
		APIAgent.Instance.Access(APIAccessId.ID.API_ArenaTop, this, "FetchSuccess", "FetchFail", parameter);
	}

	/// <summary>
	/// PostUIBuild may run the whole opening sequence before TopInfoTime is set here.
	/// </summary>
	private void FetchSuccess()
	{
		GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_ARENA_LOBBY);
		PostUIBuild();
		TopInfoTime = UIUtil.LocalNowDateTime;
	}

	/// <summary>
	/// Retries at once until the counter reaches MaxRetry. With 3, the third failure stops
	/// retrying, marks the screen READY and heads back to the world map.
	/// </summary>
	private void FetchFail()
	{
		RetryCount++;
		if (RetryCount >= MaxRetry)
		{
			m_state = UIBase.UIState.READY;
			StartCoroutine(ReturnToWorldMap());
		}
		else
		{
			FetchArenaInfo();
		}
	}

	/// <summary>
	/// Waits until no screen transition is running, plus one more frame, before changing screen.
	/// </summary>
	private IEnumerator ReturnToWorldMap()
	{
		while (UIManager.IsInTransition())
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		UIManager.ChangeScreen("ScreenWorldMap", null);
	}

	private void BuildHeader()
	{
		WindowIndicator windowIndicator = UIManager.ShowCommonWindow("WindowIndicator", null) as WindowIndicator;
		windowIndicator.footer.SwitchFooterTab(false);
		windowIndicator.footer.SwitchBackButton(true);
		windowIndicator.header.SwitchMembers(true);
	}

	/// <summary>
	/// Hides the life sale, beta logo and balloons until data arrives. The league button is set
	/// from championship info the manager already holds.
	/// </summary>
	private void PreUIBuild()
	{
		BuildHeader();
		UIUtil.SetActive(m_LifeSaleObj, false);
		UIUtil.SetActive(BetaObject, false);
		SetupLeagueButton();
		UIUtil.SetActive(m_BalloonCollabo, false);
		UIUtil.SetActive(m_LeagueHintBalloon, false);
		UIUtil.SetActive(m_LeagueOpenBalloon, false);
	}

	/// <summary>
	/// The league button is grey and inert, with the lock object shown, unless championship is both
	/// enabled and reachable. It is called again after a class-up animation.
	/// </summary>
	private void SetupLeagueButton()
	{
		bool flag = IsEnableChampionship && CanGoToChampionship;
		if (!flag)
		{
			m_arenaButton.GetComponent<UISprite>().color = Color.gray;
			m_arenaButton.GetComponent<UIButton>().defaultColor = Color.gray;
			m_arenaButton.transform.FindChild("icon").GetComponent<UISprite>().color = Color.gray;
			m_arenaButton.GetComponent<UIButton>().enabled = false;
			m_arenaButton.GetComponent<UIPlayTween>().enabled = false;
		}
		else
		{
			m_arenaButton.GetComponent<UISprite>().color = Color.white;
			m_arenaButton.GetComponent<UIButton>().defaultColor = Color.white;
			m_arenaButton.transform.FindChild("icon").GetComponent<UISprite>().color = Color.white;
			m_arenaButton.GetComponent<UIButton>().enabled = true;
			m_arenaButton.GetComponent<UIPlayTween>().enabled = true;
		}
		UIUtil.SetActive(m_LeagueLockObj, !flag);
	}

	/// <summary>
	/// Sets READY and then resets Status to LobiCheck, so every successful fetch replays the
	/// opening sequence from its first step.
	/// </summary>
	private void PostUIBuild()
	{
		UIUtil.SetActive(BetaObject, PvPSystem.Instance.IsBeta);
		SetupExchange();
		SetupLife();
		SetupCoin();
		SetupPlayer();
		SetupBanner();
		SetupBalloon();
		m_state = UIBase.UIState.READY;
		Status = OpeningStatus.LobiCheck;
		Opening();
	}

	/// <summary>
	/// Shows the exchange button only while exchange is possible, and swaps in the banner texture
	/// when both the texture and the component exist.
	/// </summary>
	private void SetupExchange()
	{
		if (ExchangeButton == null)
		{
			return;
		}
		if (PvPSystem.Instance.IsExchangeable)
		{
			UIUtil.SetActive(ExchangeButton, true);
			UITexture component = ExchangeButton.GetComponent<UITexture>();
			Texture texture = AssetManager.PvP.GetTexture("bnr_arena_exchange");
			if (component != null && texture != null)
			{
				component.mainTexture = texture;
			}
		}
		else
		{
			UIUtil.SetActive(ExchangeButton, false);
		}
	}

	/// <summary>
	/// Shows the life sale badge only when a short reduce text exists. The stamina cost uses the
	/// "n0" format, so 1200 shows with a group separator, such as "1,200" in a culture that uses
	/// commas.
	/// </summary>
	private void SetupLife()
	{
		if (m_LifeSaleObj == null)
		{
			return;
		}
		string lifeReduceStrShort = PvPSystem.Instance.PvPStageDataObject.LifeReduceStrShort;
		if (!string.IsNullOrEmpty(lifeReduceStrShort))
		{
			UIUtil.SetActive(m_LifeSaleObj, true);
			Transform transform = m_LifeSaleObj.transform.FindChild("BG/MsgLabel");
			if (transform != null)
			{
				UIUtil.SetText(transform.GetComponent<UILabel>(), lifeReduceStrShort);
			}
			Transform transform2 = m_LifeSaleObj.transform.FindChild("BG/NumLabel");
			if (transform2 != null)
			{
				UIUtil.SetText(transform2.GetComponent<UILabel>(), PvPSystem.Instance.PvPStageDataObject.NeedStamina.ToString("n0"));
			}
		}
		else
		{
			UIUtil.SetActive(m_LifeSaleObj, false);
		}
	}

	/// <summary>
	/// Skips every coin widget when there is no PvP event data. Literal backslash-n sequences in
	/// the pop text become real line breaks.
	/// </summary>
	private void SetupCoin()
	{
		if (PvPSystem.Instance.PvPEventData == null)
		{
			return;
		}
		if (UserData != null)
		{
			UIUtil.SetText(UserOwnedArenaCoin, string.Format("{0:n0}", UserData.ArenaCoin));
		}
		if (!string.IsNullOrEmpty(PvPSystem.Instance.pvpCoinExchangePopStr))
		{
			UIUtil.SetText(LabelPopCoinText, string.Format("{0}", PvPSystem.Instance.pvpCoinExchangePopStr.Replace("\\n", "\n")));
			UIUtil.SetActive(WidgetPopCoinText, true);
		}
		else
		{
			UIUtil.SetActive(WidgetPopCoinText, false);
		}
	}

	/// <summary>
	/// Returns early without user or battle info, leaving the widgets as they were.
	/// </summary>
	private void SetupPlayer()
	{
		if (UserData == null)
		{
			return;
		}
		if (BattleInfo == null)
		{
			return;
		}
		PvPUserClassInfo.SetupClassIcon(m_NowClassSprite, UserClassInt);
		// Only the decoration at the class's group index stays active. For example, class C turns
		// on index 2 and turns off the rest.
		for (int i = 0; i < m_UserInfoBgDecoList.Count; i++)
		{
			UIUtil.SetActive(m_UserInfoBgDecoList[i], i == BgDecoIndexDic[UserClass]);
		}
		UIUtil.SetText(m_NowWinNum, UIUtil.Format(UIManager.LocalizeKey("PVP_WIN_COUNT"), BattleInfo.TotalWinCnt));
		// NONE means no higher class was found, so the top-class text is shown instead of the
		// class-up hint.
		if (NextClass == PvPUserData.PvPClass.NONE)
		{
			UIUtil.SetText(m_NextStepDescription, UIManager.LocalizeKey("PVP_TOP_CLASS"));
		}
		else
		{
			UIUtil.SetText(m_NextStepDescription, UIUtil.Format(UIManager.LocalizeKey("PVP_CLASS_UP_HINT"), ClassInfo.ClassUpCondition, NextClass.ToString()));
		}
		UIUtil.SetActive(m_SeasonalMonsterButton, Singleton<MonsterManager>.Instance.IsSeasonalValid);
	}

	/// <summary>
	/// Exactly one of the two banner containers is visible, chosen by IsBeginner.
	/// </summary>
	private void SetupBanner()
	{
		if (IsBeginner)
		{
			UIUtil.SetActive(PrizeContainer, true);
			UIUtil.SetActive(LeagueContainer, false);
			SetupPrize();
		}
		else
		{
			UIUtil.SetActive(PrizeContainer, false);
			UIUtil.SetActive(LeagueContainer, true);
			SetupLeague();
		}
	}

	/// <summary>
	/// The banner texture is set even when no mission or prize exists. The reward widget is loaded
	/// under PrizeIcon.
	/// </summary>
	private void SetupPrize()
	{
		SetPrizeBannerTexture(PrizeBanner);
		if (NextMission == null)
		{
			return;
		}
		if (NextPrizeData == null)
		{
			return;
		}
		UIUtil.SetText(PrizeName, NextMission.Message);
		Dictionary<string, object> parameter = new Dictionary<string, object> { 
		{
			"PrizeData",
			NextPrizeData
		} };
		UIManager.LoadCommonWidget("UIWidgets/WidgetMissionRewardObject", parameter, PrizeIcon.transform);
	}

	/// <summary>
	/// Runs every frame from Update. Once the open state has been drawn, it returns early and
	/// nothing more changes.
	/// </summary>
	private void SetupLeague()
	{
		if (LeagueTodaySchedule == null)
		{
			return;
		}
		if (IsLeagueOpen && DisplayOpen == true)
		{
			return;
		}
		// The banner texture and the recommended monster are redrawn only when the open state
		// changes, including the first call, where DisplayOpen is null.
		if (DisplayOpen != IsLeagueOpen)
		{
			SetLeagueBannerTexture(LeagueBanner, IsLeagueOpen, LeagueTodaySchedule.RoundType);
			if (RecommendMonsterData != null)
			{
				UIUtil.SetActive(RecommendMonsterParent, true);
				MonsterManager.SetMonsterIconTexture(RecommendMonsterId, RecommendMonsterIcon);
				foreach (UILabel recommendMonsterRarity in RecommendMonsterRarityList)
				{
					UIUtil.SetText(recommendMonsterRarity, RecommendMonsterData.Rare.ToString());
				}
				foreach (UILabel recommendMonsterName in RecommendMonsterNameList)
				{
					UIUtil.SetText(recommendMonsterName, RecommendMonsterData.MonsterName);
				}
				AssetManager.PvP.SetTexture(RecommendMonsterRibbon, "PVP_training_ribbon");
			}
			else
			{
				UIUtil.SetActive(RecommendMonsterParent, false);
			}
		}
		if (IsLeagueOpen)
		{
			UIUtil.SetActive(LeagueOpenLabel, true);
			UIUtil.SetActive(LeagueTimeLabel, false);
			UIUtil.SetActive(LeagueDayLabel, false);
		}
		else
		{
			// The wait is turned into a UTC date counted from the Unix epoch, so Day is 1 plus the
			// whole days left. A wait of one day and one hour gives Day 2, and the label shows the
			// date minus a day, formatted with the localized pattern.
			DateTime dateTime = UIUtil.ConvertUnixTimeToUtcDateTime(LeagueWaitTime);
			if (dateTime.Day > 1)
			{
				UIUtil.SetActive(LeagueOpenLabel, false);
				UIUtil.SetActive(LeagueTimeLabel, false);
				UIUtil.SetActive(LeagueDayLabel, true);
				string text = dateTime.AddDays(-1.0).ToString(UIManager.LocalizeKey("CHAMPIONSHIP_JOIN_BTN_ONEDAY"));
				if (text != DisplayDayText)
				{
					UIUtil.SetText(LeagueDayLabel, text);
					DisplayDayText = text;
				}
			}
			else
			{
				UIUtil.SetActive(LeagueOpenLabel, false);
				UIUtil.SetActive(LeagueTimeLabel, true);
				UIUtil.SetActive(LeagueDayLabel, false);
				// Under a day, the hour is dropped when it is zero. For example, 125 seconds shows
				// as "02:05".
				string format = ((dateTime.Hour <= 0) ? "mm:ss" : "HH:mm:ss");
				string text2 = dateTime.ToString(format);
				if (text2 != DisplayTimeText)
				{
					UIUtil.SetText(LeagueTimeLabel, text2);
					DisplayTimeText = text2;
				}
			}
		}
		DisplayOpen = IsLeagueOpen;
	}

	/// <summary>
	/// Shows at most one balloon, by priority: none when championship is disabled, then the hint
	/// when it is not reachable, then the collabo balloon, then the open balloon. Otherwise none is
	/// shown.
	/// </summary>
	private void SetupBalloon()
	{
		if (!IsEnableChampionship)
		{
			UIUtil.SetActive(m_LeagueHintBalloon, false);
			UIUtil.SetActive(m_BalloonCollabo, false);
			UIUtil.SetActive(m_LeagueOpenBalloon, false);
		}
		else if (!CanGoToChampionship)
		{
			UIUtil.SetActive(m_LeagueHintBalloon, true);
			UIUtil.SetActive(m_BalloonCollabo, false);
			UIUtil.SetActive(m_LeagueOpenBalloon, false);
		}
		else if (IsChampionshipCollabo)
		{
			UIUtil.SetActive(m_LeagueHintBalloon, false);
			UIUtil.SetActive(m_BalloonCollabo, true);
			UIUtil.SetActive(m_LeagueOpenBalloon, false);
		}
		else if (IsLeagueOpen)
		{
			UIUtil.SetActive(m_LeagueHintBalloon, false);
			UIUtil.SetActive(m_BalloonCollabo, false);
			UIUtil.SetActive(m_LeagueOpenBalloon, true);
		}
		else
		{
			UIUtil.SetActive(m_LeagueHintBalloon, false);
			UIUtil.SetActive(m_BalloonCollabo, false);
			UIUtil.SetActive(m_LeagueOpenBalloon, false);
		}
	}

	private void SetPrizeBannerTexture(UITexture uiTexture)
	{
		SetBannerTexture(uiTexture, BannerTextureNameDic[false], 3);
	}

	private void SetLeagueBannerTexture(UITexture uiTexture, bool isOpen, PvPInfomation.RoundType roundType)
	{
		SetBannerTexture(uiTexture, BannerTextureNameDic[isOpen], (int)roundType);
	}

	/// <summary>
	/// The banner texture holds four horizontal strips, and index picks one of them. y = 1 - 0.25 *
	/// (index + 1), so index 0 shows the top strip (y 0.75) and index 3, used by the prize banner,
	/// shows the bottom one (y 0).
	/// </summary>
	private void SetBannerTexture(UITexture uiTexture, string fileName, int index)
	{
		AssetManager.PvP.SetTexture(uiTexture, fileName);
		float num = 0.25f;
		float y = 1f - num * ((float)index + 1f);
		uiTexture.uvRect = new Rect(0f, y, 1f, num);
	}

	/// <summary>
	/// Refreshes by refetching the whole top info, which also rebuilds the UI and replays the
	/// opening sequence.
	/// </summary>
	public void UpdateCoinLabel()
	{
		FetchArenaInfo();
	}

	/// <summary>
	/// Each case advances Status before it runs its handler. Handlers often call Opening
	/// synchronously, and without the advance they would re-enter the same step. Finish only
	/// releases the input lock.
	/// </summary>
	private void Opening()
	{
		Debug.Log("Status : " + Status);
		switch (Status)
		{
		case OpeningStatus.LobiCheck:
			Status = OpeningStatus.ClassChange;
			LobiShare();
			break;
		case OpeningStatus.ClassChange:
			Status = OpeningStatus.MissionClear;
			PlayClassChangeAnimation(PvPSystem.Instance.PvPPlayerData.ClassChangeStatus);
			break;
		case OpeningStatus.MissionClear:
			Status = OpeningStatus.SeasonalList;
			CheckMissionClear();
			break;
		case OpeningStatus.SeasonalList:
			Status = OpeningStatus.ForceInfo;
			PopupSeasonalList();
			break;
		case OpeningStatus.ForceInfo:
			Status = OpeningStatus.Tutorial;
			checkForceInfo();
			break;
		case OpeningStatus.Tutorial:
			Status = OpeningStatus.Finish;
			CheckArenaTutorial();
			break;
		case OpeningStatus.Finish:
			IsButtonPressed = false;
			break;
		}
	}

	/// <summary>
	/// Skips the animation when there is no previous class. The up and down modals receive the
	/// before and after classes, and class-up also refreshes the league button before continuing.
	/// </summary>
	private void PlayClassChangeAnimation(PvPUserData.PvPUserClassStatus ChangeStatus)
	{
		if (PvPSystem.Instance.PvPPlayerData.LastClass == PvPUserData.PvPClass.NONE)
		{
			Opening();
			return;
		}
		switch (ChangeStatus)
		{
		case PvPUserData.PvPUserClassStatus.UP:
			UIManager.ShowModal("ClassUpObject", new Dictionary<string, object>
			{
				{
					"Before",
					PvPSystem.Instance.PvPPlayerData.LastClass
				},
				{
					"After",
					PvPSystem.Instance.PvPPlayerData.ClassInfo.PvpClass
				}
			}, delegate
			{
				SetupLeagueButton();
				Opening();
			});
			break;
		case PvPUserData.PvPUserClassStatus.DOWN:
			UIManager.ShowModal("ClassDownObject", new Dictionary<string, object>
			{
				{
					"Before",
					PvPSystem.Instance.PvPPlayerData.LastClass
				},
				{
					"After",
					PvPSystem.Instance.PvPPlayerData.ClassInfo.PvpClass
				}
			}, delegate
			{
				Opening();
			});
			break;
		case PvPUserData.PvPUserClassStatus.STAY:
			Opening();
			break;
		default:
			Opening();
			break;
		}
	}

	/// <summary>
	/// Continues at once when there are no received missions. After the result modal closes it
	/// refetches instead of calling Opening, and the fetch's PostUIBuild restarts the sequence at
	/// LobiCheck.
	/// </summary>
	private void CheckMissionClear()
	{
		List<Mission> receiveMissionList = PvPSystem.Instance.ReceiveMissionList;
		if (receiveMissionList.Count == 0)
		{
			Opening();
			return;
		}
		Dictionary<string, object> parameter = new Dictionary<string, object>
		{
			{ "DefaultSounds", false },
			{ "MissionList", receiveMissionList },
			{ "IsArena", true }
		};
		UIManager.ShowModal("ModalMissionResultAll", parameter, delegate
		{
			MissionManager.ArenaMissionRewardCount = 0;
			FetchArenaInfo();
		});
	}

	/// <summary>
	/// Shows the news popup for the forced info id, passing the item's position in the list. If no
	/// item matches, or the id is not positive, the sequence continues.
	/// </summary>
	private void checkForceInfo()
	{
		if (PvPSystem.Instance.ForceInfoId <= 0)
		{
			Opening();
			return;
		}
		for (int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; i++)
		{
			if (masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == PvPSystem.Instance.ForceInfoId)
			{
				UIManager.ShowModal("PopupNewsInfo", new Dictionary<string, object> { 
				{
					"index",
					i
				} }, delegate
				{
					Opening();
				});
				return;
			}
		}
		Opening();
	}

	/// <summary>
	/// Status is already Finish here. A player with battles but no NPC battle flag has both
	/// tutorial steps marked done and skips ahead. Otherwise the header and side buttons are
	/// disabled, and the battle or exchange tutorial runs without calling Opening.
	/// </summary>
	private void CheckArenaTutorial()
	{
		if (!PvPSystem.Instance.IsExistArenaTutorial())
		{
			Opening();
			return;
		}
		int num = ((BattleInfo != null) ? BattleInfo.TotalBattleCnt : 0);
		if (num > 0 && !AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle))
		{
			AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle);
			AdditionalTutorialManager.Instance.SaveAndRequestTutorialStep(AdditionalTutorialManager.TUTORIAL_STEP.ArenaExchange);
			Opening();
			return;
		}
		Header header = null;
		WindowIndicator windowIndicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		if (windowIndicator != null)
		{
			header = windowIndicator.header;
			header.TutorialHalt(true);
			header.ToggleBlur(false);
		}
		UIUtil.SetDisableButtonWithLabel(m_PvPRuleButton, true, true, 0.6f, false);
		UIUtil.SetDisableButtonWithLabel(ExchangeButton, true, true, 0.6f, false);
		UIUtil.SetDisableButtonWithLabel(m_BattleHistoryButton, true, false);
		UIUtil.SetDisableButtonWithLabel(m_SeasonalMonsterButton, true, false);
		if (PrizeContainer != null)
		{
			BoxCollider component = PrizeContainer.GetComponent<BoxCollider>();
			if (component != null)
			{
				component.enabled = false;
			}
		}
		UIUtil.SetActive(WidgetPopCoinText, false);
		if (!AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle))
		{
			BattleTutorial();
		}
		else if (!AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaExchange))
		{
			ExchangeTutorial();
		}
	}

	/// <summary>
	/// Builds three slides, j from 1 to 3, with image names padded to three digits: "hdr_001" to
	/// "hdr_003". On close it points a hand at the battle button and releases input.
	/// </summary>
	private void BattleTutorial()
	{
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		for (int j = 1; j < 4; j++)
		{
			list.Add(new Dictionary<string, object>
			{
				{ "WidgetName", "WidgetTipsLarge" },
				{
					"title",
					UIManager.LocalizeTitleKey("ARENA_TUTORIAL_TOP" + j)
				},
				{
					"msg",
					UIManager.LocalizeKey("ARENA_TUTORIAL_TOP" + j)
				},
				{
					"imgName",
					"hdr_" + j.ToString("D3")
				}
			});
		}
		UIManager.ShowModal("PopupSlideHelp", new Dictionary<string, object> { 
		{
			"ParamList",
			list
		} }, delegate
		{
			ShowHand(m_BattleButton.transform.localPosition + new Vector3(72f, 26f, 0f));
			IsButtonPressed = false;
		});
	}

	private void ShowHand(Vector3 _position)
	{
		TutorialOverlayManager component = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		component.ShowCursor(_position, 2);
	}

	/// <summary>
	/// Shows the coin help, then the trade popup in tutorial mode. The lock is held while trading
	/// and released before TutorialEnd.
	/// </summary>
	private void ExchangeTutorial()
	{
		string title = UIManager.LocalizeTitleKey("ARENA_TUTORIAL_EXCHANGE");
		string msg = UIManager.LocalizeKey("ARENA_TUTORIAL_EXCHANGE");
		UIManager.ShowModal("PopupChampionshipCoinHelp", new Dictionary<string, object>
		{
			{ "title", title },
			{ "msg", msg },
			{ "showCoinObj", true },
			{ "itemId", 3 },
			{ "coinNum", 200 },
			{ "isTuto", true }
		}, delegate
		{
			IsButtonPressed = true;
			UIManager.CloseOverlay("TutorialOverlay");
			UIManager.ShowModal("PopupTrade", new Dictionary<string, object>
			{
				{ "Type", 1 },
				{
					"fromWhere",
					PopupTrade.FromWhere.FROM_ARENA
				},
				{ "isTuto", true }
			}, delegate
			{
				IsButtonPressed = false;
				TutorialEnd();
			});
		});
	}

	/// <summary>
	/// After the final two slides, it calls OnBack. That leaves the screen only if input is
	/// unlocked and the tutorial is no longer reported as existing.
	/// </summary>
	private void TutorialEnd()
	{
		List<Dictionary<string, object>> paramList = new List<Dictionary<string, object>>
		{
			new Dictionary<string, object>
			{
				{ "WidgetName", "WidgetTipsLarge" },
				{
					"title",
					UIManager.LocalizeTitleKey("ARENA_TUTORIAL_TOP4")
				},
				{
					"msg",
					UIManager.LocalizeKey("ARENA_TUTORIAL_TOP4")
				},
				{ "imgName", "hdr_007" }
			},
			new Dictionary<string, object>
			{
				{ "WidgetName", "WidgetTipsLarge" },
				{
					"title",
					UIManager.LocalizeTitleKey("ARENA_TUTORIAL_TOP5")
				},
				{
					"msg",
					UIManager.LocalizeKey("ARENA_TUTORIAL_TOP5")
				},
				{ "imgName", "hdr_008" }
			}
		};
		UIManager.ShowModal("PopupSlideHelp", new Dictionary<string, object> { { "ParamList", paramList } }, delegate
		{
			OnBack();
		});
	}

	/// <summary>
	/// Skipped during the tutorial. The list opens only when the server's seasonal id is above the
	/// stored one, and closing it stores the new id. For example, stored 4 and server 5 shows the
	/// list once and then saves 5.
	/// </summary>
	private void PopupSeasonalList()
	{
		if (PvPSystem.Instance.IsExistArenaTutorial())
		{
			Opening();
		}
		else if (PvPSystem.Instance.SeasonalId <= SeasonalId)
		{
			Opening();
		}
		else
		{
			UIManager.ShowModal("PopupSeasonalList", new Dictionary<string, object> { 
			{
				"IsLevelUp",
				true
			} }, delegate
			{
				SeasonalId = PvPSystem.Instance.SeasonalId;
				Opening();
			});
		}
	}

	/// <summary>
	/// While the NPC battle step is done but the exchange step is not, it returns with the lock
	/// still set. This keeps input held during the pending exchange tutorial.
	/// </summary>
	public void OpenNormalArenaPopup()
	{
		if (!IsButtonPressed)
		{
			IsButtonPressed = true;
			if (AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle) && !AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaExchange))
			{
				return;
			}
			UIManager.CloseOverlay("TutorialOverlay");
			Action<Dictionary<string, object>> cb = delegate
			{
				IsButtonPressed = false;
			};
			UIManager.ShowModal("PopupPvPConfirm", null, cb);
		}
	}

	/// <summary>
	/// Requires the NPC battle step to be done and exchange to be possible. Tutorial mode is
	/// passed, and the hand overlay closed, only while the exchange step is pending.
	/// </summary>
	public void OpenTradeCenter()
	{
		if (IsButtonPressed || !AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle) || !PvPSystem.Instance.IsExchangeable)
		{
			return;
		}
		IsButtonPressed = true;
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("Type", 1);
		dictionary.Add("fromWhere", PopupTrade.FromWhere.FROM_ARENA);
		if (!AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaExchange))
		{
			UIManager.CloseOverlay("TutorialOverlay");
			dictionary.Add("isTuto", true);
		}
		UIManager.ShowModal("PopupTrade", dictionary, delegate
		{
			IsButtonPressed = false;
		});
	}

	public void OpenArenaBattleHistory()
	{
		if (!IsButtonPressed && !PvPSystem.Instance.IsExistArenaTutorial())
		{
			IsButtonPressed = true;
			Action<Dictionary<string, object>> cb = delegate
			{
				IsButtonPressed = false;
			};
			UIManager.ShowModal("ModalArenaHistory", null, cb);
		}
	}

	public void OpenPvPInformation()
	{
		if (IsButtonPressed)
		{
			return;
		}
		IsButtonPressed = true;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_PVP_INFO));
		data.Add("title", UIManager.LocalizeKey("PVP_ARENA_HELP"));
		UIManager.ShowModal("ModalWebWindow", data, delegate
		{
			IsButtonPressed = false;
		});
	}

	/// <summary>
	/// Does not set the lock, because it leaves the screen.
	/// </summary>
	public void OnTapLeague()
	{
		if (!IsButtonPressed && !PvPSystem.Instance.IsExistArenaTutorial() && Singleton<ChampionshipDataManager>.Instance.CommonInfo.CanGoToChampionship)
		{
			UIManager.ChangeScreen("ScreenChampionship");
		}
	}

	/// <summary>
	/// The image path pads the id to four digits, so id 12 gives "monster_0012". When the image is
	/// missing, the asset bundle is downloaded before the info modal opens.
	/// </summary>
	public void OnTapRecommendMonster()
	{
		if (!IsButtonPressed && RecommendMonsterData != null && !PvPSystem.Instance.IsExistArenaTutorial())
		{
			IsButtonPressed = true;
			string text = "Images/QuestMonster/monster_" + RecommendMonsterId.ToString("D4");
			if (!AssetManager.IsImageExists(text))
			{
				MonsterDownload();
			}
			else
			{
				OpenMonsterInformation();
			}
		}
	}

	/// <summary>
	/// The success and failure callbacks are named by string and must match these method names
	/// exactly.
	/// </summary>
	private void MonsterDownload()
	{
		APIAccessParameter parameter = new APIAccessParameter
		{
			m_naMonsterIdsForConsume = new int[1] { RecommendMonsterId }
		};
		APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "OpenMonsterInformation", "DonwloadFailure", parameter);
	}

	/// <summary>
	/// The counter starts at 0 and is checked before it is increased. The 5th failure, when the
	/// counter is 4, stops retrying and releases the lock.
	/// </summary>
	private void DonwloadFailure()
	{
		if (DownloadRetryCount > MaxRetry)
		{
			IsButtonPressed = false;
			return;
		}
		MonsterDownload();
		DownloadRetryCount++;
	}

	private void OpenMonsterInformation()
	{
		UIManager.ShowModal("ModalMonsterInformation", new Dictionary<string, object>
		{
			{ "MonsterId", RecommendMonsterId },
			{ "auraOff", true }
		}, delegate
		{
			IsButtonPressed = false;
		});
	}

	public void OnTapPrizeDetail()
	{
		if (!IsButtonPressed && !PvPSystem.Instance.IsExistArenaTutorial())
		{
			IsButtonPressed = true;
			UIManager.ShowModal("PopupDivinePalaceReward", new Dictionary<string, object>
			{
				{
					"RewardType",
					PopupDivinePalaceReward.RewardType.ArenaMission
				},
				{ "CurrentNum", WinCount },
				{
					"BgTexture",
					AssetManager.PvP.GetTexture("PVP_Ranking_Bg_000")
				},
				{
					"BgColor",
					ChampionshipUtil.ChampionshipRewardBGColor()
				},
				{
					"TrophyTexture",
					AssetManager.PvP.GetTexture("Arena_Box_2")
				},
				{
					"TrophyTitle",
					UIManager.LocalizeKey("ARENA_WIN_TEXT")
				},
				{ "LineColor", RewardListLineColor },
				{ "LineShadowColor", RewardListLineShadowColor }
			}, delegate
			{
				IsButtonPressed = false;
			});
		}
	}

	public void OnTapSeasonalMonsterList()
	{
		if (!IsButtonPressed && !PvPSystem.Instance.IsExistArenaTutorial())
		{
			IsButtonPressed = true;
			UIManager.ShowModal("PopupSeasonalList", new Dictionary<string, object> { 
			{
				"IsLevelUp",
				true
			} }, delegate
			{
				IsButtonPressed = false;
			});
		}
	}

	/// <summary>
	/// Ignored while locked or during the tutorial. Otherwise the PvP system is reset before the
	/// base screen handles the back action.
	/// </summary>
	public override void OnBack()
	{
		if (!IsButtonPressed && !PvPSystem.Instance.IsExistArenaTutorial())
		{
			PvPSystem.Instance.ResetPvPSystem();
			base.OnBack();
		}
	}
}
