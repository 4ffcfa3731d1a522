/*
 * Shows a championship tournament bracket popup for the semifinal or final round: the player's
 * seed, four battle slots, the next match time, the league names, the help link and a coin-bet
 * entry. Initialize reads the round type and an "UpdateSeed" flag from the window data, then draws
 * every element once through Setup. When "UpdateSeed" is set, a per-frame state machine then steps
 * through Wait, Scroll, TournamentFill, IconMove and Finish. Each step is a nested state object
 * that eases the slider, the bracket fill sprite or the leader icon's position using the popup's
 * serialized timings. Reaching Finish calls Setup again, so every element is redrawn in its final
 * form. Without the flag, the popup starts at Finish and skips the animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lifecycle is Initialize once, then Unity's Update every frame to advance the animation, then
/// OnFinal when the window closes.
/// </summary>
public class PopupChampionshipTournament : UIWindow
{
    [SerializeField]
    [Header("For Debug")]
    private bool IsDebug = false;
    [SerializeField]
    private bool IsAnimation = false;
    [SerializeField]
    private bool IsTodayDebug = false;
    [SerializeField]
    private int HavingSeedDebug = 0;
    [SerializeField]
    private int NextBattleDebug;
    /// <summary>
    /// Slider (scroll) value for each battle index; it is read at NextBattle and PrevBattle, so it
    /// needs an entry for every index from 0 to 4.
    /// </summary>
    [SerializeField]
    [Header("For AnimationCommon")]
    private float[] SliderValueArray = null;
    /// <summary>
    /// Bracket fill amount at which a today animation starts, read at PrevBattle by
    /// DisplayTournamentFill.
    /// </summary>
    [SerializeField]
    private float[] StartFillAmountArray = null;
    /// <summary>
    /// Bracket fill amount for each battle index once the fill has played; SetupTournament indexes
    /// it without a length check, so it must cover indices 0 to 4.
    /// </summary>
    [SerializeField]
    private float[] FillAmountArray = null;
    [SerializeField]
    [Header("For Wait")]
    private float WaitTime;
    [SerializeField]
    [Header("For Scroll")]
    private UIUtil.Easing ScrollEasing;
    [SerializeField]
    private float ScrollTime;
    [SerializeField]
    [Header("For TournamentFill")]
    private UIUtil.Easing FillScrollEasing;
    [SerializeField]
    private UIUtil.Easing FillEasing;
    [SerializeField]
    private float FillTime;
    [SerializeField]
    [Header("For IconMove")]
    private UIUtil.Easing IconMoveEasing;
    [SerializeField]
    private float IconMoveTime;
    [SerializeField]
    [Header("For Setting")]
    private UILabel TitleLabel = null;
    [SerializeField]
    private UILabel TargetLabel = null;
    [SerializeField]
    private UILabel DescriptionLabel = null;
    [SerializeField]
    private UITexture BgTexture = null;
    [SerializeField]
    private UIPanel ScrollViewPanel = null;
    [SerializeField]
    private UIPanel ScrollBarPanel = null;
    [SerializeField]
    private UISlider Slider = null;
    [SerializeField]
    [Header("For Tournament")]
    private UILabel TopLabel = null;
    [SerializeField]
    private List<UISprite> BattleList = null;
    [SerializeField]
    private List<UILabel> BattleLabelList = null;
    [SerializeField]
    private List<UILabel> BattleTimeLabelList = null;
    [SerializeField]
    private List<GameObject> BattleEffectList = null;
    [SerializeField]
    private List<ParticleSystem> BattleParticleList = null;
    [SerializeField]
    private List<GameObject> BattleBalloonList = null;
    [SerializeField]
    private UILabel BattlePassTitleLabel = null;
    [SerializeField]
    private List<UILabel> BattlePassLabelList = null;
    [SerializeField]
    private List<GameObject> BattleClearList = null;
    [SerializeField]
    private List<GameObject> BattlePassList = null;
    [SerializeField]
    private List<GameObject> BattleSeedList = null;
    [SerializeField]
    private List<UISprite> SeedList = null;
    [SerializeField]
    private List<UILabel> SeedLabelList = null;
    [SerializeField]
    private List<GameObject> NextSeedBalloonList = null;
    [SerializeField]
    private List<UITexture> NextSeedBalloonTextureList = null;
    [SerializeField]
    private List<UILabel> NextSeedBalloonLeagueLabelList = null;
    [SerializeField]
    private List<UILabel> NextSeedBalloonLabelList = null;
    [SerializeField]
    private List<UISprite> NextSeedTargetList = null;
    [SerializeField]
    private List<ParticleSystem> NextSeedTargetParticleList = null;
    [SerializeField]
    private List<UISprite> TournamentList = null;
    /// <summary>
    /// Waypoint objects for the icon path, one list per seed count from 0 to 3. The icon slides
    /// through these waypoints in order.
    /// </summary>
    [SerializeField]
    private List<GameObject> TournamentPositionList_0 = null;
    [SerializeField]
    private List<GameObject> TournamentPositionList_1 = null;
    [SerializeField]
    private List<GameObject> TournamentPositionList_2 = null;
    [SerializeField]
    private List<GameObject> TournamentPositionList_3 = null;
    /// <summary>
    /// Built in Initialize from the four serialized lists, so index n is the path used when the
    /// player holds n seeds.
    /// </summary>
    private List<List<GameObject>> TournamentPositionList = null;
    /// <summary>
    /// Maps each battle index to a waypoint index in the path with the same suffix. IconStartIndex
    /// and IconEndIndex read it to pick where the icon starts and stops.
    /// </summary>
    [SerializeField]
    private List<int> StopIndexList_0 = null;
    [SerializeField]
    private List<int> StopIndexList_1 = null;
    [SerializeField]
    private List<int> StopIndexList_2 = null;
    [SerializeField]
    private List<int> StopIndexList_3 = null;
    private List<List<int>> StopIndexList = null;
    [SerializeField]
    private GameObject NextLeagueEffect = null;
    [SerializeField]
    private ParticleSystem NextLeagueParticle = null;
    [SerializeField]
    private GameObject IconPosition = null;
    [SerializeField]
    private UITexture MonsterIcon = null;
    [SerializeField]
    [Header("For Button")]
    private UILabel CoinMatchNumLabel = null;
    [SerializeField]
    private UILabel CoinNumLabel = null;

    private PvPInfomation.RoundType SelectRoundType;
    /// <summary>
    /// Highest seed count. SetupTournament loops up to and including this value, so four bracket
    /// sprites are used.
    /// </summary>
    private const int SeedMax = 3;
    /// <summary>
    /// Current animation step. Update advances it by reading NextStatus from the active state
    /// object, and the enum order drives the two Is...Finished checks below.
    /// </summary>
    private DisplayStatus Status = DisplayStatus.Wait;
    private enum DisplayStatus { Wait, Scroll, TournamentFill, IconMove, Finish }
    private IDisplayStatus _IStatus = null;
    /// <summary>
    /// Lazily builds the state object for Status and rebuilds it when Status changes. Each step
    /// therefore gets a fresh object whose Timer starts at 0, and any constructor side effects run
    /// exactly once per transition.
    /// </summary>
    private IDisplayStatus IStatus { get { if (_IStatus == null || _IStatus.Status != Status) { _IStatus = CreateIDisplayStatus(Status); } return _IStatus; } }
    /// <summary>
    /// Relies on the enum order Wait &lt; Scroll &lt; TournamentFill &lt; IconMove &lt; Finish. It
    /// is true during IconMove and Finish, while IsIconMoveFinished is true only at Finish.
    /// </summary>
    private bool IsTournamentFillFinished { get { return (int)Status > (int)DisplayStatus.TournamentFill; } }
    private bool IsIconMoveFinished { get { return (int)Status > (int)DisplayStatus.IconMove; } }
    /// <summary>
    /// Fetched from the data manager on every access, so values always reflect the latest stored
    /// server data rather than a cached copy.
    /// </summary>
    protected ChampionshipTopInfo TopInfo { get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipTopInfo>(APIAccessForChampionship.ManagementKey.TOP); } }
    private ChampionshipScheduleInfo ScheduleInfo { get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(APIAccessForChampionship.ManagementKey.SCHEDULE); } }
    private ChampionshipScheduleRecord TodaySchedule { get { if (ScheduleInfo == null) { return null; } return ScheduleInfo.TodaySchedule; } }
    /// <summary>
    /// Semifinal uses the weekly data and final uses the monthly data. Any other round type yields
    /// null, and the dependent properties then fall back to 0 or empty strings.
    /// </summary>
    private ChampionshipTopInfo.IRoundData RoundData {
        get {
            if (TopInfo == null) {
                return null;
            }
            switch (SelectRoundType) {
                case PvPInfomation.RoundType.SEMIFINALS:
                    return TopInfo.WeekData;
                case PvPInfomation.RoundType.FINAL:
                    return TopInfo.MonthData;
                default:
                    return null;
            }
        }
    }
    private ChampionshipCoinInfo CoinInfo { get { return Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipCoinInfo>(APIAccessForChampionship.ManagementKey.COIN_LIST); } }
    /// <summary>
    /// Falls back to QUALIFYING when there is no schedule for today, so a semifinal or final popup
    /// is then never treated as today's round.
    /// </summary>
    private PvPInfomation.RoundType TodayRoundType { get { if (TodaySchedule == null) { return PvPInfomation.RoundType.QUALIFYING; } return TodaySchedule.RoundType; } }
    /// <summary>
    /// True when the shown round is today's round, unless this is a seed-update display the player
    /// did not win. For example, with "UpdateSeed" set, HavingSeed 2 and NextBattle 2, IsWin is
    /// false and the popup uses the not-today layout.
    /// </summary>
    private bool IsToday { get { return SelectRoundType == TodayRoundType && !(UIUtil.GetData<bool>(m_data, "UpdateSeed", false) && !IsWin); } }
    private int HavingSeed { get { return RoundData == null ? 0 : RoundData.SeedNum; } }
    /// <summary>
    /// Clamped to the range 0 to 4. An index of 7 becomes 4, which means all four battles are
    /// behind the player; -1 becomes 0.
    /// </summary>
    private int NextBattle { get { if (RoundData == null) { return 0; } int seed = RoundData.NextRoundIndex; seed = seed < 0 ? 0 : seed; seed = seed > 4 ? 4 : seed; return seed; } }
    /// <summary>
    /// A win means the next battle index has moved past the seed count, e.g. HavingSeed 1 and
    /// NextBattle 2.
    /// </summary>
    private bool IsWin { get { return NextBattle > HavingSeed; } }
    protected int PrevBattle { get { return NextBattle == 0 ? 0 : NextBattle - 1; } }
    /// <summary>
    /// True only when NextBattle is clamped to 4, meaning all four battles were passed. It drives
    /// the next-league effect.
    /// </summary>
    private bool WinFlag { get { return NextBattle > 3; } }
    private int NeedWinForNextSeed { get { return RoundData == null ? 0 : RoundData.RemainNeedWinCount; } }
    private int[] ClearUserCount { get { if (TopInfo == null) { return null; } if (TopInfo.RoundCondition == null) { return null; } switch (SelectRoundType) { case PvPInfomation.RoundType.SEMIFINALS: return TopInfo.RoundCondition.SemifinalClearUserCount; case PvPInfomation.RoundType.FINAL: return TopInfo.RoundCondition.FinalClearUserCount; default: return null; } } }
    /// <summary>
    /// Takes the visible text of the battle label at the seed index, so the wording comes from the
    /// prefab labels. It returns empty when the list is too short.
    /// </summary>
    private string SeedBattleName { get { if (BattleLabelList == null) { return string.Empty; } if (BattleLabelList.Count <= HavingSeed) { return string.Empty; } return BattleLabelList[HavingSeed].text; } }
    private string SeedName { get { if (SeedLabelList == null) { return string.Empty; } if (SeedLabelList.Count <= HavingSeed) { return string.Empty; } return SeedLabelList[HavingSeed].text; } }
    /// <summary>
    /// Reads the label one past the current seed; for example, with 3 seeds it needs four labels,
    /// otherwise the result is empty.
    /// </summary>
    private string NextSeedName { get { if (SeedLabelList == null) { return string.Empty; } if (SeedLabelList.Count <= HavingSeed + 1) { return string.Empty; } return SeedLabelList[HavingSeed + 1].text; } }
    /// <summary>
    /// Keyed by a highlight condition: true selects the highlighted sprite and false the normal
    /// one.
    /// </summary>
    private static readonly Dictionary<bool, string> BattleSpriteDic = new Dictionary<bool, string>() { { true, "Button_Square_Ranking05" }, { false, "Button_Square_Ranking04" }, };
    private static readonly Dictionary<bool, string> SeedSpriteDic = new Dictionary<bool, string>() { { true, "Rank_Board_2" }, { false, "Rank_Board" }, };
    /// <summary>
    /// Each round type maps to localization keys for the previous, current and next league. Names
    /// for types with no entry come out empty.
    /// </summary>
    private static readonly Dictionary<PvPInfomation.RoundType, string> PrevLeagueNameDic = new Dictionary<PvPInfomation.RoundType, string>() { { PvPInfomation.RoundType.QUALIFYING, "CHAMPIONSHIP_LEAGUE_MONSTER" }, { PvPInfomation.RoundType.SEMIFINALS, "CHAMPIONSHIP_LEAGUE_MONSTER" }, { PvPInfomation.RoundType.FINAL, "CHAMPIONSHIP_LEAGUE_ATTRIBUTE" }, };
    private static readonly Dictionary<PvPInfomation.RoundType, string> LeagueNameDic = new Dictionary<PvPInfomation.RoundType, string>() { { PvPInfomation.RoundType.QUALIFYING, "CHAMPIONSHIP_LEAGUE_MONSTER" }, { PvPInfomation.RoundType.SEMIFINALS, "CHAMPIONSHIP_LEAGUE_ATTRIBUTE" }, { PvPInfomation.RoundType.FINAL, "CHAMPIONSHIP_LEAGUE_WORLD" }, };
    private static readonly Dictionary<PvPInfomation.RoundType, string> NextLeagueNameDic = new Dictionary<PvPInfomation.RoundType, string>() { { PvPInfomation.RoundType.QUALIFYING, "CHAMPIONSHIP_LEAGUE_ATTRIBUTE" }, { PvPInfomation.RoundType.SEMIFINALS, "CHAMPIONSHIP_LEAGUE_WORLD" }, { PvPInfomation.RoundType.FINAL, "CHAMPIONSHIP_LEAGUE_WORLD" }, };
    private string PrevLeagueName { get { if (PrevLeagueNameDic == null) { return string.Empty; } if (!PrevLeagueNameDic.ContainsKey(SelectRoundType)) { return string.Empty; } return UIManager.LocalizeKey(PrevLeagueNameDic[SelectRoundType]); } }
    private string LeagueName { get { if (LeagueNameDic == null) { return string.Empty; } if (!LeagueNameDic.ContainsKey(SelectRoundType)) { return string.Empty; } return UIManager.LocalizeKey(LeagueNameDic[SelectRoundType]); } }
    private string NextLeagueName { get { if (NextLeagueNameDic == null) { return string.Empty; } if (!NextLeagueNameDic.ContainsKey(SelectRoundType)) { return string.Empty; } return UIManager.LocalizeKey(NextLeagueNameDic[SelectRoundType]); } }
    private string Title { get { return string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_TOURNAMENT_TITLE"), LeagueName); } }
    private string Target { get { switch (SelectRoundType) { case PvPInfomation.RoundType.SEMIFINALS: return string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_TOURNAMENT_SUB_TITLE"), LeagueName); case PvPInfomation.RoundType.FINAL: return string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_TOURNAMENT_SUB_TITLE_WORLD"), LeagueName); default: return string.Empty; } } }
    private string Top { get { switch (SelectRoundType) { case PvPInfomation.RoundType.SEMIFINALS: return UIManager.LocalizeKey("CHAMPIONSHIP_SEMIFINAL_TOP_TEXT"); case PvPInfomation.RoundType.FINAL: return UIManager.LocalizeKey("CHAMPIONSHIP_FINAL_TOP_TEXT"); default: return string.Empty; } } }
    /// <summary>
    /// When today or the seed count is at SeedMax, shows the max-seed text. Otherwise it shows how
    /// many wins (NeedWinForNextSeed) lead from the current seed battle to the next seed; any round
    /// type other than semifinal uses the final key here.
    /// </summary>
    private string Description { get { if (IsToday) { return string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_WIN_SEED_MAX"), SeedBattleName); } else if (HavingSeed < SeedMax) { string windDrescription = SelectRoundType == PvPInfomation.RoundType.SEMIFINALS ? "CHAMPIONSHIP_WIN_SEED_SEMIFINAL" : "CHAMPIONSHIP_WIN_SEED_FINAL"; return string.Format(UIManager.LocalizeKey(windDrescription), SeedBattleName, NeedWinForNextSeed, NextSeedName); } return string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_WIN_SEED_MAX"), SeedBattleName); } }
    /// <summary>
    /// Picks the waypoint path for the current seed count, or null when the seed count has no path.
    /// </summary>
    private List<GameObject> IconPositionList { get { if (TournamentPositionList == null) { return null; } if (TournamentPositionList.Count <= HavingSeed) { return null; } return TournamentPositionList[HavingSeed]; } }
    private Vector3 IconStartPosition { get { if (IconPositionList == null) { return Vector3.zero; } if (IconPositionList.Count <= IconStartIndex) { return Vector3.zero; } return IconPositionList[IconStartIndex].transform.localPosition; } }
    private Vector3 IconEndPosition { get { if (IconPositionList == null) { return Vector3.zero; } if (IconPositionList.Count <= IconEndIndex) { return Vector3.zero; } return IconPositionList[IconEndIndex].transform.localPosition; } }
    private List<int> IconStopIndexList { get { if (StopIndexList == null) { return null; } if (StopIndexList.Count <= HavingSeed) { return null; } return StopIndexList[HavingSeed]; } }
    /// <summary>
    /// Not today, the icon starts at the first waypoint. Today, it starts at the stop of the
    /// previous battle; for example, with stops [0,2,4,6,8] and NextBattle 2, it starts at waypoint
    /// 2.
    /// </summary>
    private int IconStartIndex { get { if (!IsToday) { return 0; } if (IconStopIndexList == null) { return 0; } if (IconStopIndexList.Count <= PrevBattle) { return 0; } return IconStopIndexList[PrevBattle]; } }
    /// <summary>
    /// The bounds check uses NextBattle even when PrevBattle is read, so the stop list needs an
    /// entry at NextBattle. With the same stops and NextBattle 2, today ends at waypoint 4 and
    /// not-today ends at waypoint 2.
    /// </summary>
    private int IconEndIndex { get { if (IconStopIndexList == null) { return 0; } if (IconStopIndexList.Count <= NextBattle) { return 0; } return IsToday ? IconStopIndexList[NextBattle] : IconStopIndexList[PrevBattle]; } }
    /// <summary>
    /// Formats local start and end as "HH:mm-HH:mm". Outside today, a weekly or monthly prefix is
    /// added for semifinal or final. It is empty when either time is missing.
    /// </summary>
    private string BattleTime { get { if (!StartTime.HasValue || !EndTime.HasValue) { return string.Empty; } string time = StartTime.Value.ToString("HH:mm") + "-" + EndTime.Value.ToString("HH:mm"); if (IsToday) { return time; } switch (SelectRoundType) { case PvPInfomation.RoundType.SEMIFINALS: return UIManager.LocalizeKey("CHAMPIONSHIP_TOURNAMENT_TIME_WEEK") + time; case PvPInfomation.RoundType.FINAL: return UIManager.LocalizeKey("CHAMPIONSHIP_TOURNAMENT_TIME_MONTH") + time; case PvPInfomation.RoundType.QUALIFYING: default: return time; } } }
    private DateTime? StartTime { get { if (NextBattleMatchInfo == null) { return null; } return UIUtil.ConvertUnixTimeToLocalDateTime(NextBattleMatchInfo.StartTime); } }
    private DateTime? EndTime { get { if (NextBattleMatchInfo == null) { return null; } return UIUtil.ConvertUnixTimeToLocalDateTime(NextBattleMatchInfo.EndTime); } }
    /// <summary>
    /// Today, takes the match at NextBattle from today's schedule. Otherwise it uses the round's
    /// own next match.
    /// </summary>
    private ChampionshipMatchInfo NextBattleMatchInfo { get { if (IsToday) { if (TodaySchedule == null) { return null; } if (TodaySchedule.MatchInfoList.Count <= NextBattle) { return null; } return TodaySchedule.MatchInfoList[NextBattle]; } if (RoundData == null) { return null; } return RoundData.NextMatch; } }
    private static readonly Dictionary<PvPInfomation.RoundType, string> HelpType = new Dictionary<PvPInfomation.RoundType, string>() { { PvPInfomation.RoundType.QUALIFYING, "4" }, { PvPInfomation.RoundType.SEMIFINALS, "9" }, { PvPInfomation.RoundType.FINAL, "10" }, };
    /// <summary>
    /// Appends the round's suffix to the championship info URL. Round types without a suffix
    /// produce an empty URL.
    /// </summary>
    private string HelpUrl { get { if (HelpType == null) { return string.Empty; } if (!HelpType.ContainsKey(SelectRoundType)) { return string.Empty; } return APIAgent.Instance.GetUrl(APIAgent.URL.URL_CHAMPIONSHIP_INFO) + HelpType[SelectRoundType]; } }
    private string CoinMatchNum { get { return string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_MYBET_COIN"), SeedBattleName); } }
    /// <summary>
    /// Base points default to 10 without round data and the bonus to 0 without coin data; for
    /// example, 10 plus a bonus of 5 shows 15.
    /// </summary>
    private int CoinNum { get { int DefaultPoint = RoundData != null ? RoundData.DefaultPoint : 10; int FightBonus = CoinInfo != null ? CoinInfo.GetCurrentCoinBonus(SelectRoundType) : 0; return DefaultPoint + FightBonus; } }
    
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>>cb)
    {
        base.Initialize(data, cb);

        // Defaults to the semifinal when the caller passes no round type.
        SelectRoundType = UIUtil.GetData<PvPInfomation.RoundType>(m_data, "RoundType", PvPInfomation.RoundType.SEMIFINALS);
        // Only a seed update plays the animation; otherwise the popup opens directly in its final
        // state.
        Status = UIUtil.GetData<bool>(m_data, "UpdateSeed", false) ? DisplayStatus.Wait : DisplayStatus.Finish;

        // These combined lists must exist before Setup, because SetupIcon reads the path and stop
        // lists through IconPositionList and IconStopIndexList.
        TournamentPositionList = new List<List<GameObject>>() { TournamentPositionList_0, TournamentPositionList_1, TournamentPositionList_2, TournamentPositionList_3, };
        StopIndexList = new List<List<int>>() { StopIndexList_0, StopIndexList_1, StopIndexList_2, StopIndexList_3, };

        SetPanelDepthByParent(ScrollViewPanel, 1);
        SetPanelDepthByParent(ScrollBarPanel, 1);

        // Draws the initial frame. In the Finish case, the first Update creates DisplayFinish,
        // which runs Setup a second time.
        Setup();
    }

    public override void OnFinal()
    {
        // Stops looping sound effects, such as the gauge sound started by DisplayTournamentFill,
        // so it does not outlive a window closed mid-animation.
        GameSoundManager.Instance.stopLoopSe();
        base.OnFinal();
    }

    void Update()
    {
        // Runs the active step's timer and easing each frame. When the step reports finished,
        // switching Status makes IStatus build the next step on the following frame.
        if (IStatus == null) {
            return;
        }

        IStatus.Update();

        if (IStatus.IsFinish) {
            Status = IStatus.NextStatus;
        }
    }

    /// <summary>
    /// Redraws every element from the current Status and data. It runs at Initialize and when
    /// DisplayFinish is created, and SetupBattle also runs alone when IconMove begins.
    /// </summary>
    private void Setup()
    {
        SetupTitle();
        SetupBg();
        SetupSlider();
        SetupIcon();
        SetupBattle();
        SetupButton();
    }

    private void SetupTitle()
    {
        UIUtil.SetText(TitleLabel, Title);
        UIUtil.SetText(TargetLabel, Target);
        UIUtil.SetText(DescriptionLabel, Description);
    }

    private PvPInfomation.RoundType? BgRoundType = null;
    /// <summary>
    /// Remembers the last round type drawn, so the repeated Setup calls do not reload the same
    /// background texture.
    /// </summary>
    private void SetupBg()
    {
        if (BgRoundType != null && BgRoundType == SelectRoundType) {
            return;
        }

        AssetManager.SetPvPBg(BgTexture, SelectRoundType);
        BgRoundType = SelectRoundType;
    }

    private void SetupSlider()
    {
        // While animating, the Scroll and TournamentFill steps own the slider, so it is set
        // directly only in the final state. The value matches where TournamentFill ends.
        if (Status != DisplayStatus.Finish) {
            return;
        }
        if (Slider == null) {
            return;
        }
        if (SliderValueArray == null) {
            return;
        }
        if (SliderValueArray.Length <= NextBattle) {
            return;
        }

        Slider.value = IsToday ? SliderValueArray[NextBattle] : SliderValueArray[PrevBattle];
    }

    private void SetupIcon()
    {
        if (UIUtil.SetActive(IconPosition)) {
            // Before IconMove completes, the icon sits at its start waypoint; at Finish it jumps
            // to the end waypoint that the move animated to.
            IconPosition.transform.localPosition = IsIconMoveFinished ? IconEndPosition : IconStartPosition;
        }

        if (UIUtil.SetActive(MonsterIcon)) {
            MonsterManager.SetMonsterIconTexture(masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId, MonsterIcon);
        }
    }

    private void SetupBattle()
    {
        // Four battle slots, indices 0 to 3. When NextBattle is 4 no slot matches it, so no slot
        // is highlighted and all four show as cleared.
        for (int i = 0; i <= 3; i++) {
            SetupBattleSprite(i);
            SetupBattleTime(i);
            SetupBattleEffect(i);
            SetupBattleParticle(i);
            SetupBattleBalloon(i);
            SetupBattlePassLabel(i);
            SetupBattleClear(i);
            SetupSeedSprite(i);
            SetupNextSeedBalloon(i);
            SetupSeedTarget(i);
            SetupSeedTargetParticle(i);
        }

        UIUtil.SetText(TopLabel, Top);

        string passTitleKey = SelectRoundType == PvPInfomation.RoundType.FINAL ? "CHAMPIONSHIP_VICTORY_TERM" : "CHAMPIONSHIP_WIN_TERM";
        UIUtil.SetText(BattlePassTitleLabel, UIManager.LocalizeKey(passTitleKey));

        SetupTournament();
        SetupNextLeagueEffect();
    }

    private void SetupBattleSprite(int i)
    {
        if (BattleList.Count <= i) {
            return;
        }
        if (BattleList[i] == null) {
            return;
        }

        // Highlights only the next battle and only after the fill step, so the highlight appears
        // when IconMove begins.
        BattleList[i].spriteName = BattleSpriteDic[i == NextBattle && IsTournamentFillFinished];
    }

    private void SetupBattleTime(int i)
    {
        if (BattleTimeLabelList.Count <= i) {
            return;
        }
        if (BattleTimeLabelList[i] == null) {
            return;
        }

        // Only the next battle shows its time; every other slot's time label is hidden.
        if (i == NextBattle) {
            if (UIUtil.SetActive(BattleTimeLabelList[i])) {
                UIUtil.SetText(BattleTimeLabelList[i], BattleTime);
            }
        }
        else {
            UIUtil.SetActive(BattleTimeLabelList[i], false);
        }
    }

    private void SetupBattleEffect(int i)
    {
        if (BattleEffectList.Count <= i) {
            return;
        }

        UIUtil.SetActive(BattleEffectList[i], i == NextBattle && IsTournamentFillFinished);
    }

    private void SetupBattleParticle(int i)
    {
        if (BattleParticleList.Count <= i) {
            return;
        }

        // Runs from DisplayIconMove's constructor, because Status is already IconMove by then. The
        // burst and sound therefore fire once, on the transition, for today's next battle.
        if (IsToday && i == NextBattle && Status == DisplayStatus.IconMove) {
            UIUtil.SetActive(BattleParticleList[i], true);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_START, false, false, 3);
        }
        else {
            UIUtil.SetActive(BattleParticleList[i], false);

        }
    }

    private void SetupBattleBalloon(int i)
    {
        if (BattleBalloonList.Count <= i) {
            return;
        }

        UIUtil.SetActive(BattleBalloonList[i], i == NextBattle && IsTournamentFillFinished);
    }

    private void SetupBattlePassLabel(int i)
    {
        if (BattlePassLabelList.Count <= i) {
            return;
        }
        // Requires the weekly data even when the final is shown; when it is missing, the pass
        // labels are left as they were.
        if (TopInfo == null) {
            return;
        }
        if (TopInfo.WeekData == null) {
            return;
        }
        if (ClearUserCount == null) {
            return;
        }
        if (ClearUserCount.Length <= i) {
            return;
        }

        if (UIUtil.SetActive(BattlePassLabelList[i], i == NextBattle)) {
            BattlePassLabelList[i].text = string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_CLEAR_NUM"), ClearUserCount[i]);
        }
    }

    private void SetupBattleClear(int i)
    {
        if (BattleClearList.Count <= i) {
            return;
        }
        if (BattleSeedList.Count <= i) {
            return;
        }
        if (BattlePassList.Count <= i) {
            return;
        }

        // For example, with HavingSeed 1 and NextBattle 3: slots 0 to 2 show cleared, slot 0 shows
        // the seed mark, and slots 1 and 2 show passed.
        UIUtil.SetActive(BattleClearList[i], i < NextBattle);
        UIUtil.SetActive(BattleSeedList[i], i < HavingSeed);
        UIUtil.SetActive(BattlePassList[i], HavingSeed <= i && i < NextBattle);
    }

    private void SetupSeedSprite(int i)
    {
        if (SeedList.Count <= i) {
            return;
        }
        if (SeedList[i] == null) {
            return;
        }

        // Highlights the seed sprite at the current seed count.
        SeedList[i].spriteName = SeedSpriteDic[i == HavingSeed];
    }

    private void SetupNextSeedBalloon(int i)
    {
        if (RoundData == null) {
            return;
        }

        if (NextSeedBalloonList.Count <= i) {
            return;
        }
        if (NextSeedBalloonList[i] == null) {
            return;
        }

        if (NextSeedBalloonLeagueLabelList.Count <= i) {
            return;
        }
        if (NextSeedBalloonLeagueLabelList[i] == null) {
            return;
        }

        if (NextSeedBalloonLabelList.Count <= i) {
            return;
        }
        if (NextSeedBalloonLabelList[i] == null) {
            return;
        }

        if (NextSeedBalloonTextureList.Count <= i) {
            return;
        }
        if (NextSeedBalloonTextureList[i] == null) {
            return;
        }

        // Shown only outside today, on the slot one past the current seed, and only becomes
        // visible at Finish. The wins-needed text is set for semifinal and final; other round
        // types leave it unchanged.
        if (!IsToday && i == HavingSeed + 1) {
            UIUtil.SetActive(NextSeedBalloonList[i], IsIconMoveFinished);
            UIUtil.SetText(NextSeedBalloonLeagueLabelList[i], PrevLeagueName);
            if (SelectRoundType == PvPInfomation.RoundType.SEMIFINALS) {
                UIUtil.SetText(NextSeedBalloonLabelList[i], string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_SEED_SEMIFAINAL_NUM"), NeedWinForNextSeed));
            }
            else if (SelectRoundType == PvPInfomation.RoundType.FINAL) {
                UIUtil.SetText(NextSeedBalloonLabelList[i], string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_SEED_FAINAL_NUM"), NeedWinForNextSeed));
            }

            UserItemData.SetItemTexture(RoundData.SeedItemId, NextSeedBalloonTextureList[i]);
        }
        else {
            UIUtil.SetActive(NextSeedBalloonList[i], false);
        }
    }

    private void SetupSeedTarget(int i)
    {
        if (NextSeedTargetList == null) {
            return;
        }
        if (NextSeedTargetList[i] == null) {
            return;
        }

        // Targets are visible only outside today. The current seed's target is highlighted once
        // the fill has played.
        UIUtil.SetActive(NextSeedTargetList[i], !IsToday);
        NextSeedTargetList[i].spriteName = SeedSpriteDic[i == HavingSeed && IsTournamentFillFinished];
    }

    private void SetupSeedTargetParticle(int i)
    {
        if (NextSeedTargetParticleList.Count <= i) {
            return;
        }

        // The not-today counterpart of SetupBattleParticle. It fires once when IconMove begins, on
        // the slot equal to NextBattle.
        if (!IsToday && i == NextBattle && Status == DisplayStatus.IconMove) {
            UIUtil.SetActive(NextSeedTargetParticleList[i], true);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_START, false, false, 3);
        }
        else {
            UIUtil.SetActive(NextSeedTargetParticleList[i], false);

        }
    }

    private void SetupTournament()
    {
        if (TournamentList == null) {
            return;
        }

        // Shows only the bracket sprite for the current seed count; the other three are hidden.
        for (int i = 0; i <= SeedMax; i++) {
            if (TournamentList.Count <= i) {
                break;
            }

            UISprite sprite = TournamentList[i];
            if (i == HavingSeed) {
                if (UIUtil.SetActive(sprite)) {
                    // Before the fill step, today starts from FillAmountArray at PrevBattle and
                    // not-today starts at 0. After it, the value is the same one
                    // DisplayTournamentFill eases toward.
                    sprite.fillAmount = IsTournamentFillFinished ? (IsToday ? FillAmountArray[NextBattle] : FillAmountArray[PrevBattle]) : (IsToday ? FillAmountArray[PrevBattle] : 0);
                }
            }
            else {
                UIUtil.SetActive(sprite, false);
            }
        }
    }

    private void SetupNextLeagueEffect()
    {
        // The next-league effect shows only after all four battles are passed, and its particle
        // and sound fire once when IconMove begins.
        UIUtil.SetActive(NextLeagueEffect, WinFlag && IsTournamentFillFinished);
        if (WinFlag && Status == DisplayStatus.IconMove) {
            UIUtil.SetActive(NextLeagueParticle, true);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_START, false, false, 3);
        }
        else {
            UIUtil.SetActive(NextLeagueParticle, false);

        }
    }

    private void SetupButton()
    {
        UIUtil.SetText(CoinMatchNumLabel, CoinMatchNum);
        // "n0" formats the number with no decimals and the current culture's group separators,
        // e.g. 1500 shows as 1,500 in an English locale.
        UIUtil.SetText(CoinNumLabel, CoinNum.ToString("n0"));
    }

    public void OnTapHelp()
    {
        var data = new Dictionary<string, object>();
        data.Add("url", HelpUrl);
        data.Add("title", UIManager.LocalizeKey("CHAMPIONSHIP_HELP_TITLE"));
        UIManager.ShowModal("ModalWebWindow", data);
    }

    public void OnTapBetCoin()
    {
        // Passes the current background texture so the coin list popup can reuse it.
        Dictionary<string, object> data = new Dictionary<string, object> { { "roundType", SelectRoundType }, { "bgTexture", BgTexture.mainTexture }, };
        UIManager.ShowModal("PopupChampionshipCoinList", data);
    }

    #region DisplayStatus
    /// <summary>
    /// Maps each step to a constructor taking the popup. CreateIDisplayStatus uses it, so any new
    /// step needs an entry here.
    /// </summary>
    private static readonly Dictionary<DisplayStatus, Func<PopupChampionshipTournament, IDisplayStatus>> DisplayStatusFactoryDic = new Dictionary<DisplayStatus, Func<PopupChampionshipTournament, IDisplayStatus>>
    {
        { DisplayStatus.Wait,
            x => new DisplayWait(x) },

        { DisplayStatus.Scroll,
            x => new DisplayScroll(x) },

        { DisplayStatus.TournamentFill,
            x => new DisplayTournamentFill(x) },

        { DisplayStatus.IconMove,
            x => new DisplayIconMove(x) },

        { DisplayStatus.Finish,
            x => new DisplayFinish(x) },
    };

    private IDisplayStatus CreateIDisplayStatus(DisplayStatus status)
    {
        if (!DisplayStatusFactoryDic.ContainsKey(status))
        {
            // An unmapped status ends in the final state, which also redraws the popup.
            return new DisplayFinish(this);
        }

        return DisplayStatusFactoryDic[status](this);
    }

    /// <summary>
    /// Contract for one animation step: Status identifies it, NextStatus is where Update moves once
    /// IsFinish is true, and Update runs each frame.
    /// </summary>
    private interface IDisplayStatus
    {
        DisplayStatus Status { get; }
        DisplayStatus NextStatus { get; }
        bool IsFinish { get; }
        void Update();
    }

    private abstract class AbstractDisplayStatus : IDisplayStatus
    {
        protected PopupChampionshipTournament m_Popup;

        public AbstractDisplayStatus(PopupChampionshipTournament popup)
        {
            m_Popup = popup;
        }

        public abstract DisplayStatus Status { get; }
        public abstract DisplayStatus NextStatus { get; }

        protected float Timer;
        /// <summary>
        /// Elapsed fraction clamped to 0..1; for example, TotalTime 0.5 with 0.2 s elapsed gives
        /// 0.4. A zero TotalTime yields 1 instead of dividing by zero.
        /// </summary>
        protected float Progress { get { return TotalTime == 0 ? 1 : Mathf.Clamp01(Timer / TotalTime); } }

        public abstract float TotalTime { get; }
        public abstract System.Action UpdateAction { get; }

        protected int HavingSeed { get { return m_Popup == null ? 0 : m_Popup.HavingSeed; } }
        protected UISprite Tournament { get { if (m_Popup == null) { return null; } if (m_Popup.TournamentList == null) { return null; } if (m_Popup.TournamentList.Count <= HavingSeed) { return null; } return m_Popup.TournamentList[HavingSeed]; } }
        protected int NextBattle { get { return m_Popup == null ? 0 : m_Popup.NextBattle; } }
        protected int PrevBattle { get { return m_Popup == null ? 0 : m_Popup.PrevBattle; } }
        protected float[] SliderValueArray { get { return m_Popup == null ? null : m_Popup.SliderValueArray; } }
        protected float[] StartFillAmountArray { get { return m_Popup == null ? null : m_Popup.StartFillAmountArray; } }
        protected float[] FillAmountArray { get { return m_Popup == null ? null : m_Popup.FillAmountArray; } }
        protected float SliderValue { set { if (m_Popup == null) { return; } if (m_Popup.Slider == null) { return; } m_Popup.Slider.value = value; } }
        protected float TournamentFillAmount { set { if (Tournament == null) { return; } Tournament.fillAmount = value; } }

        public void Update()
        {
            // The timer advances before the action runs, and the popup checks IsFinish afterward.
            // The finishing frame therefore draws at progress 1, leaving values exactly at their
            // end points.
            Timer += Time.deltaTime;

            if (UpdateAction == null) {
                return;
            }
            UpdateAction();
        }

        /// <summary>
        /// Finished as soon as the accumulated time reaches TotalTime; a zero duration ends on the
        /// first frame.
        /// </summary>
        public virtual bool IsFinish { get { return Timer >= TotalTime; } }
    }

    private class DisplayWait : AbstractDisplayStatus
    {
        public DisplayWait(PopupChampionshipTournament popup) : base(popup) { }

        private float WaitTime { get { return m_Popup.WaitTime; } }

        public override DisplayStatus Status { get { return DisplayStatus.Wait; } }
        public override DisplayStatus NextStatus { get { return DisplayStatus.Scroll; } }

        /// <summary>
        /// Pure delay with no per-frame action before the scroll begins.
        /// </summary>
        public override float TotalTime { get { return m_Popup.WaitTime; } }
        public override System.Action UpdateAction { get { return null; } }
    }

    private class DisplayScroll : AbstractDisplayStatus
    {
        private const float StartValue = 0.0f;

        public DisplayScroll(PopupChampionshipTournament popup) : base(popup) { }

        /// <summary>
        /// Today, scrolls to the slider value of the battle before NextBattle, floored at index 0.
        /// Otherwise it scrolls to the end (1). It also returns 1 whenever the array cannot supply
        /// the value.
        /// </summary>
        private float EndValue {
            get {
                int next = NextBattle - 1;
                next = next < 0 ? 0 : next;
                if (m_Popup == null) {
                    return 1;
                }
                if (SliderValueArray == null) {
                    return 1;
                }
                if (SliderValueArray.Length <= next) {
                    return 1;
                }

                return m_Popup.IsToday ? SliderValueArray[next] : 1;
            }
        }

        private UIUtil.Easing Easing { get { return m_Popup.ScrollEasing; } }

        /// <summary>
        /// Eases from 0 to EndValue over ScrollTime.
        /// </summary>
        private float CurrentSliderValue { get { return UIUtil.Ease(Easing, StartValue, EndValue, Progress); } }

        public override DisplayStatus Status { get { return DisplayStatus.Scroll; } }
        public override DisplayStatus NextStatus { get { return DisplayStatus.TournamentFill; } }

        public override float TotalTime { get { return m_Popup.ScrollTime; } }
        public override System.Action UpdateAction { get { return UpdateSlider; } }
        private System.Action UpdateSlider { get { return () => {
                SliderValue = CurrentSliderValue;
            }; } }
    }

    private class DisplayTournamentFill : AbstractDisplayStatus
    {
        public DisplayTournamentFill(PopupChampionshipTournament popup) : base(popup) {
            // Starts the gauge sound with its second argument true. DisplayIconMove's constructor
            // and OnFinal call stopLoopSe to end it.
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true, false, 3);
        }

        /// <summary>
        /// Same formula as DisplayScroll's EndValue, so the fill step continues the slider from
        /// where the scroll left it.
        /// </summary>
        private float SliderStartValue {
            get {
              
                int next = NextBattle - 1;
                next = next < 0 ? 0 : next;
                if (m_Popup == null) {
                    return 1;
                }
                if (SliderValueArray == null) {
                    return 1;
                }
                if (SliderValueArray.Length <= next) {
                    return 1;
                }

                return m_Popup.IsToday ? SliderValueArray[next] : 1;
            }
        }
        /// <summary>
        /// Today, ends at the next battle's slider value; otherwise at the previous battle's. This
        /// matches what SetupSlider sets at Finish.
        /// </summary>
        private float SliderEndValue {
           
            get {
                if (m_Popup == null) {
                    return 0;
                }
                if (SliderValueArray == null) {
                    return 0;
                }
                if (SliderValueArray.Length <= NextBattle) {
                    return 0;
                }

                return m_Popup.IsToday ? SliderValueArray[NextBattle] : SliderValueArray[PrevBattle];
            }
        }

        /// <summary>
        /// Today, the fill resumes from the previous battle's start amount; otherwise it grows from
        /// empty.
        /// </summary>
        private float FillStartValue {
            get {
                if (m_Popup == null) {
                    return 0;
                }
                if (StartFillAmountArray == null) {
                    return 0;
                }
                if (StartFillAmountArray.Length <= PrevBattle) {
                    return 0;
                }

                return m_Popup.IsToday ? StartFillAmountArray[PrevBattle] : 0;
            }
        }

        /// <summary>
        /// Today, the fill ends at NextBattle's amount and otherwise at PrevBattle's. For example,
        /// today with NextBattle 2, it eases from StartFillAmountArray[1] to FillAmountArray[2].
        /// </summary>
        private float FillEndValue {
            get {
                if (m_Popup == null) {
                    return 0;
                }
                if (FillAmountArray == null) {
                    return 0;
                }
                if (FillAmountArray.Length <= NextBattle) {
                    return 0;
                }
                
                return m_Popup.IsToday ? FillAmountArray[NextBattle] : FillAmountArray[PrevBattle];
            }
        }

        private float CurrentSliderValue { get { return UIUtil.Ease(m_Popup.FillScrollEasing, SliderStartValue, SliderEndValue, Progress); } }
        private float CurrentFillValue { get { return UIUtil.Ease(m_Popup.FillEasing, FillStartValue, FillEndValue, Progress); } }

        public override DisplayStatus Status { get { return DisplayStatus.TournamentFill; } }
        public override DisplayStatus NextStatus { get { return DisplayStatus.IconMove; } }

        public override float TotalTime { get { return m_Popup.FillTime; } }
        /// <summary>
        /// Combining two delegates makes one multicast delegate that moves the slider and then the
        /// fill each frame.
        /// </summary>
        public override System.Action UpdateAction { get { return UpdateSlider + UpdateFill; } }
        private System.Action UpdateSlider { get { return () => {
                SliderValue = CurrentSliderValue;
            }; } }
        private System.Action UpdateFill { get { return () => {
                TournamentFillAmount = CurrentFillValue;
            }; } }
    }

    private class DisplayIconMove : AbstractDisplayStatus
    {
        public DisplayIconMove(PopupChampionshipTournament popup) : base(popup)
        {
            // Ends the looping gauge sound from the fill step.
            GameSoundManager.Instance.stopLoopSe();

            if (popup == null) {
                return;
            }

            // Redraws the battle slots now that Status is IconMove. This switches on the
            // highlights and fires the one-shot particles and sounds.
            popup.SetupBattle();

            List<GameObject> list = IconPositionList;
            if (list == null) {
                return;
            }
            // Collects waypoint positions from the start stop through the end stop inclusive,
            // skipping null entries. When not today, this runs from the first waypoint to the
            // previous battle's stop.
            for (int i = IconStartIndex; i <= IconEndIndex && i < list.Count; i++) {
                if (list[i] == null) {
                    continue;
                }

                PositionList.Add(list[i].transform.localPosition);
            }

            // Stores each segment's length and their sum, so the icon can move along the path by
            // distance instead of by waypoint count.
            for (int i = 1; i < PositionList.Count; i++) {
                DistanceList.Add(Vector3.Distance(PositionList[i], PositionList[i - 1]));
            }
            foreach (float distance in DistanceList) {
                TotalDistance += distance;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these lists already exist when
        /// the constructor fills them.
        /// </summary>
        private float TotalDistance = 0;
        private List<UnityEngine.Vector3> PositionList = new List<UnityEngine.Vector3>();
        private List<float> DistanceList = new List<float>();

        private UIUtil.Easing Easing { get { return m_Popup.IconMoveEasing; } }
        private List<GameObject> IconPositionList { get { return m_Popup == null ? null : m_Popup.IconPositionList; } }
        private List<int> IconStopIndexList { get { return m_Popup == null ? null : m_Popup.IconStopIndexList; } }
        private int IconStartIndex { get { return m_Popup == null ? 0 : m_Popup.IconStartIndex; } }
        private int IconEndIndex { get { return m_Popup == null ? 0 : m_Popup.IconEndIndex; } }

        private UnityEngine.Vector3 CurrentPosition {
            get {
                if (PositionList == null || PositionList.Count == 0) {
                    return UnityEngine.Vector3.zero;
                }

                // Eases a travelled distance over the whole path and then walks the segments,
                // subtracting each full segment's length. For example, with segments 3 and 1, a
                // distance of 3.5 leaves 0.5, giving the midpoint of the second segment.
                float distanceProgress = UIUtil.Ease(Easing, 0, TotalDistance, Progress);
                for (int i = 0; i < DistanceList.Count; i++) {
                    if (distanceProgress >= DistanceList[i]) {
                        distanceProgress -= DistanceList[i];
                    }
                    else {
                        if (PositionList.Count <= i + 1) {
                            break;
                        }
                        UnityEngine.Vector3 previous = PositionList[i];
                        UnityEngine.Vector3 next = PositionList[i + 1];
                        // Interpolates linearly within the segment found. A zero-length segment is
                        // passed by the >= test while the remaining distance is non-negative, so
                        // it is not divided here.
                        return UIUtil.Ease(UIUtil.Easing.Linear, previous, next, distanceProgress / DistanceList[i]);
                    }
                }

                // Once the distance covers every segment, or the path has a single point, the icon
                // rests on the last waypoint.
                return PositionList[PositionList.Count - 1];
            }
        }

        protected UnityEngine.Vector3 IconPosition
        {
            set
            {
                if (m_Popup == null) {
                    return;
                }
                if (m_Popup.IconPosition == null) {
                    return;
                }

                m_Popup.IconPosition.transform.localPosition = value;
            }
        }

        public override DisplayStatus Status { get { return DisplayStatus.IconMove; } }
        public override DisplayStatus NextStatus { get { return DisplayStatus.Finish; } }

        public override float TotalTime { get { return m_Popup.IconMoveTime; } }
        /// <summary>
        /// Moves the icon each frame; with progress 1 on the final frame, it lands on the end
        /// waypoint before Finish.
        /// </summary>
        public override System.Action UpdateAction { get { return () => {
                IconPosition = CurrentPosition;
            }; } }
    }

    private class DisplayFinish : IDisplayStatus
    {
        /// <summary>
        /// Creating this state redraws the whole popup in its final form. Because IStatus keeps the
        /// object while Status stays Finish, this happens once per arrival.
        /// </summary>
        public DisplayFinish(PopupChampionshipTournament popup)
        {
            if (popup == null) {
                return;
            }

            popup.Setup();
        }

        public DisplayStatus Status { get { return DisplayStatus.Finish; } }
        public DisplayStatus NextStatus { get { return DisplayStatus.Finish; } }
        /// <summary>
        /// Never reports finished, so the state machine stays in Finish and Update does nothing
        /// more.
        /// </summary>
        public bool IsFinish { get { return false; } }

        public void Update() { }
    }
    #endregion
}
