/*
 * Drives the championship confirm sub-screen, where the player picks a coin bet, watches the match
 * and cut-off countdowns, sees a ranking snapshot and starts a PvP battle with the loaded party.
 * InitializeSubScreen and BeforeEnter both run Setup, which resets the bet and redraws every
 * widget. Update then polls timers, held bet buttons, the wait-for-result flag and newer display
 * info on each frame. The ranking area is drawn by trying the nested layout classes in a fixed
 * order and displaying the first that fits. The bet lives in a static default, so the last chosen
 * value carries over to the next visit until an entry resets it to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sub-screen registered as ScreenChampionship.SubScreen.CONFIRM; all per-frame work is gated in
/// Update on the object being active and m_Screen being set.
/// </summary>
public class ChampionshipSubScreenConfirm : ChampionshipSubScreenBase
{
    //ロビ用ボタン
    private enum LOBI_BUTTON
    {
        ROOT = 0,
        REC,      //  1
        MIKE,     //  2
        CHECK,    //  3
    }

    private enum RANKING_SHAPE_TYPE
    {
        CLEAR = 0,
        LOSE,
        CUTOFF,
    }

    /// <summary>
    /// Seconds a plus or minus button must be held before auto-repeat starts; UpdatePlusBet and
    /// UpdateMinusBet compare the accumulated hold time against it.
    /// </summary>
    private const float BetPressThreashold = 0.5f;
    /// <summary>
    /// Subtracted from the hold time after each repeated step, so once past the threshold the bet
    /// steps again after about 0.05 s more, but never more than once per frame.
    /// </summary>
    private const float BetIntervalTime = 0.05f;
    /// <summary>
    /// Red channel added to the flame per bet point, clamped to 1 in SetupFireEffect so a bet of 10
    /// or more is fully red; InitializeCoin also starts its wait time from this value.
    /// </summary>
    private const float FlameRedRatePerBet = 0.1f;
    /// <summary>
    /// Caps the number of count-up steps in InitializeCoin; CurrentPoint also returns this value
    /// when MatchStatus is null.
    /// </summary>
    private const int MAX_COIN_ANIM = 10;
    private const int RANKING_DEFAULT_PERCENT = 20;
    /// <summary>
    /// Seconds: the battle-button effect appears once CloseTime is at or below this, and IsPinch
    /// uses it as the cut-off window.
    /// </summary>
    private const int BattleButtonEffectThreshold = 300;

    #region Serialize Variables

    [SerializeField]
    private List<GameObject> DecorationListRookie;

    [SerializeField]
    private List<GameObject> DecorationListVeteran;

    /// <summary>
    /// Indexed by LOBI_BUTTON; SetLobiView toggles these four objects according to the recording
    /// and mic state.
    /// </summary>
    [SerializeField]
    private GameObject[] m_lobiButtonList;

    [Header("For Party")]
    [SerializeField]
    private GameObject m_PartyHolder;

    #region For Entry

    [SerializeField]
    [Header("For Entry")]
    private ParticleSystem InitializeCoinAnimation;

    #endregion

    #region For Bet

    [SerializeField]
    [Header("For Bet")]
    private UILabel CurrentPointLabel;

    [SerializeField]
    private UILabel WinPointLabel;

    [SerializeField]
    private UILabel WinCountLabel;

    [SerializeField]
    private UILabel NextBonusLabel;

    [SerializeField]
    private UILabel LosePointLabel;

    [SerializeField]
    private UILabel BetPointLabel;

    [SerializeField]
    private UILabel MaxBetLabel;

    [SerializeField]
    private UILabel BetLifeLabel;

    [SerializeField]
    private UILabel LimitBetLifeLabel;

    [SerializeField]
    private GameObject CloseTimeParent;

    [SerializeField]
    private UILabel CloseTargetLabel;

    [SerializeField]
    private UILabel CloseTimeLabel;

    [SerializeField]
    private GameObject CutOffTimeParent;

    [SerializeField]
    private UILabel CutOffTimeLabel;

    [SerializeField]
    private TweenScale CutOffTimeTween;

    [SerializeField]
    private UIPanel CloseTimePanel;

    [SerializeField]
    private GameObject StartButtonObj;

    [SerializeField]
    private GameObject LimitStartButtonObj;

    [SerializeField]
    private UILabel BattleRemainCountLabel;

    [SerializeField]
    private UILabel BattleMaxCountLabel;

    [SerializeField]
    private GameObject PlusButtonObject;

    [SerializeField]
    private GameObject MinusButtonObject;

    [SerializeField]
    private ParticleSystem PlusButtonEffect;

    [SerializeField]
    private ParticleSystem MinusButtonEffect;

    /// <summary>
    /// SetupCoin assigns the coin texture to each element's renderer material, so every entry needs
    /// a renderer.
    /// </summary>
    [SerializeField]
    private ParticleSystem[] CoinBetEffects;

    [SerializeField]
    private ParticleSystem PlusCoinEffect;

    [SerializeField]
    private ParticleSystem MinusCoinEffect;

    [SerializeField]
    private TweenScale WinPointTweenScale;

    [SerializeField]
    private TweenColor WinPointTweenColor;

    [SerializeField]
    private TweenScale LosePointTweenScale;

    [SerializeField]
    private TweenColor LosePointTweenColor;

    /// <summary>
    /// Only the red channel of this texture's color is changed, by SetupFireEffect.
    /// </summary>
    [SerializeField]
    private UITexture FlameTexture;

    /// <summary>
    /// Shown after the coin intro while the confirm tutorial pref is unset; releasing the plus
    /// button swaps it for BattleTutorial, and starting a battle hides that and stores the pref.
    /// </summary>
    [SerializeField]
    private GameObject BetTutorial;

    [SerializeField]
    private GameObject BattleTutorial;

    [SerializeField]
    private GameObject BattleButtonEffect;

    [SerializeField]
    private GameObject FreeObject;

    [SerializeField]
    private UILabel FreeCountLabel;

    #endregion

    #region Ranking View

    [Header(" Ranking View")]
    [SerializeField]
    private UITexture m_RankingShapeBgTexture;

    [SerializeField]
    private GameObject m_RankingAnimationWidgetContainner;

    [SerializeField]
    private UIWidget m_RankViewObj;

    [SerializeField]
    private WidgetChampionshipRankingDisplayIcon m_RankObjUser;

    [SerializeField]
    private WidgetChampionshipRankingDisplayIcon m_RankObjBorder;

    [SerializeField]
    private WidgetChampionshipRankingDisplayIcon m_RankObjTop;

    [SerializeField]
    private WidgetChampionshipRankingDisplayIcon m_RankObjCutOffLine;

    [SerializeField]
    private WidgetChampionshipRankingDisplayIcon m_RankObjSecondUser;

    [SerializeField]
    private UILabel m_RankStatusLabel;

    [SerializeField]
    private UIButton m_RankObjReloadBtn;

    [SerializeField]
    private UILabel CutOffTimerLabel;

    [SerializeField]
    private ParticleSystem PinchEffect;

    [SerializeField]
    private UITexture RankingTriangle;

    #endregion

    #region Collabo

    [Header("Collabo")]
    [SerializeField]
    private UISprite m_BetCoinSprite;

    #endregion

    #endregion

    #region Public Enum
    #endregion

    #region Private Properties

    private ScreenChampionship.ChampionshipDisplayInfo DisplayInfo;
    private WidgetQuestPartyContainer m_WQPC = null;

    /// <summary>
    /// Static, so it outlives this instance and keeps the last bet for the next visit; BeforeEnter
    /// sets it to 0 on entry, and DefaultBet clamps it to MaxBet when read.
    /// </summary>
    private static int _DefaultBet = 1;
    private int _CurrentBet;
    /// <summary>
    /// Every write also updates the static default, so any bet the player picks becomes the
    /// starting bet for the next Setup.
    /// </summary>
    private int CurrentBet
    {
        get { return _CurrentBet; }
        set
        {
            _CurrentBet = value;
            DefaultBet = value;
        }
    }

    /// <summary>
    /// Null while the plus button is up; otherwise the seconds held, which drives auto-repeat.
    /// OnPlusPress and OnMinusPress each refuse to start while the other timer is set, so at most
    /// one is non-null.
    /// </summary>
    private float? PlusBetPressTime = default(float?);
    private float? MinusBetPressTime = default(float?);
    private float MilliSecDiff = 0f;


    /// <summary>
    /// Bet value the coin and button effects last reacted to; UpdateBetAnimation plays effects only
    /// when CurrentBet differs from it, and Setup sets both equal so a reset plays nothing.
    /// </summary>
    private int SaveCurrentBet;

    private WidgetChampionshipRankingAnimation m_rankingAnimationWidget;
    /// <summary>
    /// Set in InitializeSubScreen when arriving from a result with a changed rank; AfterEnter
    /// consumes it to play the ranking animation once.
    /// </summary>
    private bool IsReservedRankingAnimation = false;
    /// <summary>
    /// True while a ranking reload request is in flight; blocks further reloads and opening the
    /// ranking list until a success or failure handler clears it.
    /// </summary>
    private bool IsWaitingRankingResponse = false;
    /// <summary>
    /// Two-second lock on the reload button set by OnTapRankingReloadButton, independent of the
    /// request itself.
    /// </summary>
    private bool IsLockReloadButton = false;

    private bool IsFinishedTutorial = false;

    /// <summary>
    /// Whole seconds last written to CutOffTimerLabel, so the label is rebuilt only when the
    /// truncated value changes.
    /// </summary>
    private int LastCutOffLimitTime = 0;

    /// <summary>
    /// Battle-ready modal opened by OnTapStartBattleButton; its callback sets this back to null,
    /// and CanUpdate reads it to detect a successful match.
    /// </summary>
    private PopupPvPBattleReady BattleReady = null;

    /// <summary>
    /// Once true, MaxBet becomes 0 and the battle button is disabled; set at initialization and
    /// latched by UpdateWaitResult.
    /// </summary>
    private bool IsWaitResult = false;

    /// <summary>
    /// Latched by CanUpdate from the battle-ready modal; once true, CanUpdate returns false without
    /// checking the modal again.
    /// </summary>
    private bool IsMatchingSuccess = false;

    /// <summary>
    /// Order matters: SetRankingView builds each layout in turn and displays the first whose IsFit
    /// is true. NoneLayout always fits and acts as the fallback at the end. Example: rank 1 with
    /// battles played fails DefaultLayout (rank is non-zero and HasBattleCount is true), and
    /// TopLayout is chosen.
    /// </summary>
    private readonly List<Func<ChampionshipSubScreenConfirm, IRankingLayout>> RankingLayoutFactoryList = new List<Func<ChampionshipSubScreenConfirm, IRankingLayout>>()
        {
            x => new DefaultLayout(x),
            x => new TopLayout(x),
            x => new OverBorderLayout(x),
            x => new OverCutoffLayout(x),
            x => new UnderCutoffLayout(x),
            x => new NoneLayout(x),
        };

    /// <summary>
    /// Cache filled on the first read of TriangleTexture so the asset lookup runs once.
    /// </summary>
    private Texture _TriangleTexture = null;

    /// <summary>
    /// Whether a bet button was held when UpdateBetFinishAnimation last recorded state; used to
    /// detect the frame a hold ends.
    /// </summary>
    private bool SaveIsBet;

    #region 戦績タイミング表示

    /// <summary>
    /// Cut-off remaining time seen by the previous SetupCloseTime call; starts at 0, so the first
    /// call can never trigger the countdown pulse.
    /// </summary>
    private double DisplayCutOffTime = 0;
    /// <summary>
    /// Descending thresholds in seconds at which the cut-off timer pulses; TweenIndex points to the
    /// next threshold not yet passed.
    /// </summary>
    private static readonly int[] TweenTiming = new int[] { 600, 300, 240, 180, 120, 60 };
    private int TweenIndex = 0;

    #endregion

    #region 背景画像用変数

    /// <summary>
    /// Round type whose background is already loaded, so SetupRankingViewBG only loads again when
    /// the round changes.
    /// </summary>
    private PvPInfomation.RoundType? BgRoundType = null;

    #endregion

    #endregion

    #region Public Properties

    public override ScreenChampionship.SubScreen SubScreen { get { return ScreenChampionship.SubScreen.CONFIRM; } }
    /// <summary>
    /// Reading this has a side effect: it copies the modal's matching result into
    /// IsMatchingSuccess. It returns true while no battle-ready modal is open and false from the
    /// moment matching succeeds.
    /// </summary>
    public override bool CanUpdate
    {
        get
        {
            // こっから戦闘
            if (IsMatchingSuccess)
            {
                return false;
            }

            // マッチング中？
            if (BattleReady == null)
            {
                return true;
            }
            if (BattleReady.gameObject == null)
            {
                return true;
            }

            // マッチング切り上がったらオーケー
            IsMatchingSuccess = BattleReady.IsMatchingSuccess;

            return !IsMatchingSuccess;
        }
    }

    #endregion

    #region Properties From Outer Class

    /// <summary>
    /// Smaller of the player's points and the match cap, or 0 when there is no status, no battles
    /// remain, or a result is pending. Example: 7 points with a cap of 10 gives 7; 25 points gives
    /// 10.
    /// </summary>
    private int MaxBet
    {
        get
        {
            if (MatchStatus == null) return 0;

            if (!HasRemainBattleCount) return 0;

            if (IsWaitResult) return 0;

            return CurrentPoint < MatchStatus.MaxBet ? CurrentPoint : MatchStatus.MaxBet;
        }
    }

    /// <summary>
    /// デフォルトのBP = 開始時に
    /// </summary>
    private int DefaultBet
    {
        // Clamps the remembered bet to MaxBet when read. Example: last bet 8 but only 5 points now
        // gives 5; after an entry reset the stored 0 gives 0.
        get { return MaxBet < _DefaultBet ? MaxBet : _DefaultBet; }
        set { _DefaultBet = value; }
    }

    private int CurrentBattleCount { get { return MatchStatus != null ? MatchStatus.BattleCount : 0; } }

    /// <summary>
    /// Falls back to MAX_COIN_ANIM, which is 10, when no match status exists.
    /// </summary>
    private int CurrentPoint { get { return MatchStatus != null ? MatchStatus.Point : MAX_COIN_ANIM; } }

    private int MaxLife { get { return masterDataManager.Instance.userDataInfo.StaminaMax; } }

    private int CurrentLife { get { return masterDataManager.Instance.userDataInfo.Stamina; } }

    /// <summary>
    /// Falls back to 10 when no match status exists.
    /// </summary>
    private int NeedStamina { get { return MatchStatus != null ? MatchStatus.NeedStamina : 10; } }

    private double CloseTime { get { return ScheduleInfo == null ? 0 : ScheduleInfo.NowMatchRemainSec; } }

    private double CutOffTime { get { return ScheduleInfo == null ? 0 : ScheduleInfo.NowMatchCutoffRemainSec; } }

    private double ResultTime { get { return ScheduleInfo == null ? 0 : ScheduleInfo.NowMatchResultRemainSec; } }

    /// <summary>
    /// Also true when ScheduleInfo is null, because CloseTime then reads 0.
    /// </summary>
    private bool IsDisplayBattleButtonEffect { get { return CloseTime <= BattleButtonEffectThreshold; } }

    /// <summary>
    /// "0" stands for no group; ReLoadRankingData treats it like an empty id and fails at once.
    /// </summary>
    private string GroupId { get { return MatchStatus == null ? "0" : MatchStatus.GroupId; } }

    /// <summary>
    /// Reading this hides every decoration of the other league each time, then returns the list for
    /// the current league; any other league type returns null, which makes SetupDecoration do
    /// nothing.
    /// </summary>
    private List<GameObject> DecorationList
    {
        get
        {
            switch (masterDataManager.Instance.userDataInfo.LeagueLevelType)
            {
                case PvPInfomation.LeagueLevelType.ROOKIE:

                    for (int i = 0; i < DecorationListVeteran.Count; i++)
                    {
                        UIUtil.SetActive(DecorationListVeteran[i], false);
                    }
                    return DecorationListRookie;
                case PvPInfomation.LeagueLevelType.VETERAN:

                        for (int i = 0; i < DecorationListRookie.Count; i++)
                        {
                            UIUtil.SetActive(DecorationListRookie[i], false);
                        }
                        return DecorationListVeteran;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Loads the triangle texture from the PvP asset bundle on first use and returns the cached one
    /// afterwards.
    /// </summary>
    private UnityEngine.Texture TriangleTexture
    {
        get
        {
            if(_TriangleTexture == null){_TriangleTexture = AssetManager.PvP.GetTexture("PVP_Ranking_Triangle");}
            return _TriangleTexture;
        }
    }

    /// <summary>
    /// 残り戦闘可能回数
    /// </summary>
    private bool HasRemainBattleCount
    {
        // A MaxBattleCount of 0 means no limit; otherwise at least one battle must remain.
        // Example: limit 5 with 0 remaining gives false, which drives MaxBet to 0 and disables the
        // battle button.
        get
        {
            if (MatchStatus == null)
            {
                return false;
            }

            return MatchStatus.MaxBattleCount == 0 || MatchStatus.RemainBattleCount > 0;
        }
    }
    #endregion

    #region Inherit Functions

    /// <summary>
    /// サブスクリーンの初期化
    /// </summary>
    /// <param name="param"></param>
    protected override void InitializeSubScreen(Dictionary<string, object> param)
    {
        // Copies the current bet before anything else so UpdateBetAnimation sees no change; Setup
        // below resets both values again.
        SaveCurrentBet = CurrentBet;
        IsReservedRankingAnimation = false;
        IsWaitingRankingResponse = false;
        IsLockReloadButton = false;

        // Picks up a result already pending at open; later changes are caught by UpdateWaitResult.
        IsWaitResult = MatchStatus != null && MatchStatus.IsWaitResult;

        // Starts a coroutine that waits for the end of the frame, so Setup below runs while m_WQPC
        // may still be null and the battle button stays disabled until the party's callbacks call
        // SetupBattleButton.
        LoadPartyHolder();

        m_Screen.UI.SetPanelDepthByParent(CloseTimePanel, 1);

        this.DisplayInfo = m_Screen.DisplayInfo;


        Setup();
        // ROOT and CHECK are hidden first; SetLobiView shows them again only when all the
        // conditions below hold and recording is supported.
        m_lobiButtonList[(int)LOBI_BUTTON.ROOT].SetActive(false);
        m_lobiButtonList[(int)LOBI_BUTTON.CHECK].SetActive(false);


        if(m_lobiButtonList[(int)LOBI_BUTTON.REC] != null &&
            m_lobiButtonList[(int)LOBI_BUTTON.MIKE] != null &&
            !masterDataManager.Instance.tutorialData.IsTutorial &&
            AdditionalTutorialManager.Instance.IsFlgOn(AdditionalTutorialManager.TUTORIAL_STEP.ArenaNPCBattle)
           )
        {
            if (RecWrapper.Instance.IsSupported)
            {
                SetLobiView();
            }
        }

        // ランキング報酬のポップアップから来たかどうか
        if (param != null && param.ContainsKey("fromResult") && this.IsPlayRankingAnimation())
        {
            IsReservedRankingAnimation = true;
        }
    }

    /// <summary>
    /// Runs each frame; the order redraws timers first, then bet input and effects, and ends with
    /// the checks that may trigger a full Setup.
    /// </summary>
    private void Update()
    {
        if (!gameObject.activeSelf) return;

        if (m_Screen == null) return;

        UpdateCloseTime();
        UpdateCutOffTime();
        UpdateBetInfo();
        UpdateWaitResult();
        UpdateDisplayInfo();
    }

    private void UpdateCloseTime()
    {
        SetupBattleButtonEffect();
        SetupCloseTime();
    }

    private void UpdateCutOffTime()
    {
        // The label only refreshes when the truncated second changes. Example: 59.9 s and 59.1 s
        // both give 59, so only one label rebuild occurs.
        if (CutOffTimerLabel == null) return;

        if (LastCutOffLimitTime == (int)CutOffTime) return;

        string sec = UIUtil.ConvertRemainingSecToFormatString(CutOffTime, "mm:ss");

        CutOffTimerLabel.text = string.Format(UIManager.LocalizeKey("CHAMPIONSHIP_COIN_REMAINIG_TIME"), sec);

        LastCutOffLimitTime = (int)CutOffTime;
    }

    private void UpdateBetInfo()
    {
        UpdatePlusBet();
        UpdateMinusBet();
        UpdateBetAnimation();
        UpdateBetFinishAnimation();
    }

    /// <summary>
    /// One-way latch: the first frame MatchStatus reports a pending result, Setup reruns so MaxBet
    /// drops to 0 and the bet, buttons and labels follow.
    /// </summary>
    private void UpdateWaitResult()
    {
        if (IsWaitResult) return;

        if (MatchStatus == null) return;

        if (!MatchStatus.IsWaitResult) return;

        IsWaitResult = true;

        this.Setup();
    }

    /// <summary>
    /// Reruns Setup when the screen holds display info created at a different time than the copy
    /// kept here; nothing happens until DisplayInfo has been set by InitializeSubScreen or
    /// BeforeEnter.
    /// </summary>
    private void UpdateDisplayInfo()
    {
        if (m_Screen == null) return;

        if (m_Screen.DisplayInfo == null) return;

        if (DisplayInfo == null) return;

        if (m_Screen.DisplayInfo.CreateTime == DisplayInfo.CreateTime) return;

        DisplayInfo = m_Screen.DisplayInfo;

        this.Setup();
    }

    /// <summary>
    /// Auto-repeat for a held plus button. Example: after 0.52 s held, the timer drops to 0.47 and
    /// the bet rises by one; the next step comes once roughly another 0.03 s has accumulated.
    /// </summary>
    private void UpdatePlusBet()
    {
        if (PlusBetPressTime == null) return;

        PlusBetPressTime += Time.deltaTime;

        if (PlusBetPressTime <= BetPressThreashold) return;

        PlusBetPressTime -= BetIntervalTime;

        OnPlusBet();
    }

    /// <summary>
    /// Same auto-repeat as UpdatePlusBet for the minus button.
    /// </summary>
    private void UpdateMinusBet()
    {
        if (MinusBetPressTime == null) return;

        MinusBetPressTime += Time.deltaTime;

        if (MinusBetPressTime <= BetPressThreashold) return;

        MinusBetPressTime -= BetIntervalTime;

        OnMinusBet();
    }
    /// <summary>
    /// Fires once per bet change. The effect methods each check which timer is set, so only the
    /// side being pressed plays; OnPlusPress and OnMinusPress set their timer right after the first
    /// step, so even a single tap is seen here with its timer set.
    /// </summary>
    private void UpdateBetAnimation()
    {
        if (SaveCurrentBet == CurrentBet) return;

        SaveCurrentBet = CurrentBet;

        PlayPlusButtonEffect();
        PlayMinusButtonEffect();
        PlayPlusCoinAnimation();
        PlayMinusCoinAnimation();

        SetupFireEffect();
    }

    /// <summary>
    /// Plays only while the plus button is held; the effect object is activated first because
    /// BeforeEnter deactivates it.
    /// </summary>
    private void PlayPlusButtonEffect()
    {
        if (PlusBetPressTime == null) return;

        if (PlusButtonEffect == null) return;

        if (!PlusButtonEffect.gameObject.activeSelf)
        {
            PlusButtonEffect.gameObject.SetActive(true);
        }

        PlusButtonEffect.Play();
    }

    private void PlayMinusButtonEffect()
    {
        if (MinusBetPressTime == null) return;

        if (MinusButtonEffect == null) return;

        if (!MinusButtonEffect.gameObject.activeSelf)
        {
            MinusButtonEffect.gameObject.SetActive(true);
        }

        MinusButtonEffect.Play();
    }

    /// <summary>
    /// Reactivates the coin effect hidden by BeforeEnter, plays the confirm sound and bursts coins
    /// for one step up.
    /// </summary>
    private void PlayPlusCoinAnimation()
    {
        if (PlusBetPressTime == null) return;

        if (PlusCoinEffect == null) return;

        if (!PlusCoinEffect.gameObject.activeSelf)
        {
            UIUtil.SetActive(PlusCoinEffect.gameObject, true);
        }
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);

        PlusCoinEffect.Play();
    }

    /// <summary>
    /// Mirror of PlayPlusCoinAnimation for a step down, with the cancel sound.
    /// </summary>
    private void PlayMinusCoinAnimation()
    {
        if (MinusBetPressTime == null) return;

        if (MinusCoinEffect == null) return;

        if (!MinusCoinEffect.gameObject.activeSelf)
        {
            UIUtil.SetActive(MinusCoinEffect.gameObject, true);
        }
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);

        MinusCoinEffect.Play();
    }

    /// <summary>
    /// Detects the end of a hold. Trace: the press frame finds SaveIsBet false and stores true;
    /// frames while held return early; the first frame after release stores false and plays the win
    /// and lose tweens once.
    /// </summary>
    private void UpdateBetFinishAnimation()
    {
        bool IsBet = PlusBetPressTime != null || MinusBetPressTime != null;

        if (!SaveIsBet)
        {
            SaveIsBet = IsBet;
            return;
        }

        if (IsBet)
        {
            return;
        }

        SaveIsBet = IsBet;

        PlayWinPointTween();
        PlayLosePointTween();
    }

    /// <summary>
    /// Restarts the win-point scale and color tweens from their start; both must be assigned or
    /// nothing plays.
    /// </summary>
    private void PlayWinPointTween()
    {
        if (WinPointTweenScale == null) return;

        if (WinPointTweenColor == null) return;

        WinPointTweenScale.ResetToBeginning();
        WinPointTweenScale.PlayForward();

        WinPointTweenColor.ResetToBeginning();
        WinPointTweenColor.PlayForward();
    }

    private void PlayLosePointTween()
    {
        if (LosePointTweenScale == null) return;

        if (LosePointTweenColor == null) return;

        LosePointTweenScale.ResetToBeginning();
        LosePointTweenScale.PlayForward();

        LosePointTweenColor.ResetToBeginning();
        LosePointTweenColor.PlayForward();
    }

    /// <summary>
    /// Three states: recording with mic shows the mic button, recording without mic shows the
    /// record button, and with no recording the check mark is also hidden.
    /// </summary>
    private void SetLobiView()
    {
        if (RecWrapper.Instance.IsLobiRec && RecWrapper.Instance.IsLobiMic)
        {
            m_lobiButtonList[(int)LOBI_BUTTON.ROOT].SetActive(true);
            m_lobiButtonList[(int)LOBI_BUTTON.REC].SetActive(false);
            m_lobiButtonList[(int)LOBI_BUTTON.MIKE].SetActive(true);
            m_lobiButtonList[(int)LOBI_BUTTON.CHECK].SetActive(true);
        }
        else if (RecWrapper.Instance.IsLobiRec && !RecWrapper.Instance.IsLobiMic)
        {
            m_lobiButtonList[(int)LOBI_BUTTON.ROOT].SetActive(true);
            m_lobiButtonList[(int)LOBI_BUTTON.REC].SetActive(true);
            m_lobiButtonList[(int)LOBI_BUTTON.MIKE].SetActive(false);
            m_lobiButtonList[(int)LOBI_BUTTON.CHECK].SetActive(true);
        }
        else
        {
            m_lobiButtonList[(int)LOBI_BUTTON.ROOT].SetActive(true);
            m_lobiButtonList[(int)LOBI_BUTTON.REC].SetActive(true);
            m_lobiButtonList[(int)LOBI_BUTTON.MIKE].SetActive(false);
            m_lobiButtonList[(int)LOBI_BUTTON.CHECK].SetActive(false);
        }

    }

    /// <summary>
    /// Re-reads the recording state through SetLobiView in the settings modal's callback.
    /// </summary>
    public void OnTapLobi()
    {
        UIManager.ShowModal("PopupLobiSettings", null,(x) => {
                        
                        this.SetLobiView();
                       
                    });
       
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// 陣形・パーティを読み込んで表示します。
    /// </summary>
    private void LoadPartyHolder()
    {
        StartCoroutine(_LoadPartyHolder());
    }

    /// <summary>
    /// Waits for the end of the frame before building the party view, then wires the party
    /// callbacks so any group change or edit re-evaluates the battle button. InitializeFinish is
    /// called one more frame later.
    /// </summary>
    private IEnumerator _LoadPartyHolder()
    {
        yield return new WaitForEndOfFrame();
        Dictionary<int, MonsterPowerUp> temporaryPowerUpDic = Singleton<MonsterManager>.Instance.SeasonalPowerUpDic;

        QuestManager.QuestPartySetting setting = new QuestManager.QuestPartySetting(true, true,
                                                                                    false, true,
                                                                                    0,
                                                                                    true,
                                                                                    WidgetQuestParty.BG_IMAGE.PVP,
                                                                                    true,
                                                                                    temporaryPowerUpDic,
                                                                                    EventData.EVENT_TYPE.EVENT_CHAMPIONSHIP);

        // Reparents the shared party container under m_PartyHolder; the depth call keeps its panel
        // above this screen's panels.
        m_WQPC = QuestManager.Instance.getQuestPartyContainer(null);
        m_WQPC.SetWidgetQuestPartyGUISetting(setting);
        m_WQPC.ScrollLock(false);
        m_WQPC.ChangeParent(m_PartyHolder, true);

        m_Screen.UI.SetPanelDepthByParent(m_WQPC.GetDisplayPanel(), 8);

        m_WQPC.SetPartyGrpChangedCallback((_totalPartyIdx) => { this.SetupBattleButton(); });
        m_WQPC.SetUpdatePartyEditCallBack(this.SetupBattleButton);
        m_WQPC.UpdateQuestParty((totalPartyIdx) => { this.SetupBattleButton(); }, false);
        m_WQPC.LoadPartyIndicator(m_Screen.UI);

        //レンタル関連
        m_WQPC.RentalPartyButtonEnable(true);

        SetupBattleButton();

        yield return 0;
        InitializeFinish();
    }

    /// <summary>
    /// Resets the bet to the clamped default and sets SaveCurrentBet equal to it so no bet effects
    /// fire, then redraws all widgets; SetupBet must follow the bet reset because every bet label
    /// reads CurrentBet.
    /// </summary>
    private void Setup()
    {
        CurrentBet = DefaultBet;
        SaveCurrentBet = DefaultBet;

        SetupDecoration();
        SetupCoin();
        SetupWinBonus();
        SetupBet();
        SetupFreeObject();

        SetupCloseTime();
        SetupBattleButtonEffect();

        SetRankingView();

        if(RankingTriangle != null)
        {
            RankingTriangle.mainTexture = this.TriangleTexture;
        }
    }

    /// <summary>
    /// Activates only the element whose index equals TodaySchedule.RoundType's integer value.
    /// Example: a round type of value 2 shows element 2 and hides the others.
    /// </summary>
    private void SetupDecoration()
    {
        if (DecorationList == null) return;

        if (TodaySchedule == null) return;

        for (int i = 0; i < DecorationList.Count; i++)
        {
            if (DecorationList[i] == null) continue;

            DecorationList[i].SetActive(i == (int)TodaySchedule.RoundType);
        }
    }

    /// <summary>
    /// Uses coin item 3 unless a collaboration supplies a positive coin item id; the bet coin
    /// sprite changes only when the collaboration returns a non-empty sprite name.
    /// </summary>
    private void SetupCoin()
    {
        int coinId = 3;

        if (CollaboInfo != null && CollaboInfo.CoinItemID > 0)
        {
            coinId = CollaboInfo.CoinItemID;
        }

        for (int i = 0; i < CoinBetEffects.Length; i++)
        {
            AssetManager.SetItemTexture(coinId, CoinBetEffects[i].renderer.material);
        }

        if (CollaboInfo != null)
        {
            string spriteName = CollaboInfo.GetCoinSpriteName(true);

            if (!string.IsNullOrEmpty(spriteName))
            {
                m_BetCoinSprite.spriteName = spriteName;
            }
        }
    }

    /// <summary>
    /// The streak balloon shows only when there is both a win count and a next bonus count;
    /// otherwise the balloon is hidden and NextBonusLabel keeps its old text.
    /// </summary>
    private void SetupWinBonus()
    {
        if(MatchStatus == null) return;

        if (MatchStatus.WinCount > 0 && MatchStatus.NextBonusCount > 0)
        {
            UIUtil.SetActive(WinCountLabel, true);
            UIUtil.SetLocalizeMessage(WinCountLabel, "CHAMPIONSHIP_BALLOON_VICTORY", MatchStatus.WinCount);
            UIUtil.SetLocalizeMessage(NextBonusLabel, "CHAMPIONSHIP_BALLOON_BONUS", MatchStatus.NextBonusCount);

        }
        else
        {
            UIUtil.SetActive(WinCountLabel, false);
        }
    }

    private void SetupBet()
    {
        SetupPlusButton();
        SetupMinusButton();
        SetupBetPoint();
        SetupCurrentPoint();
        SetupMaxBet();
        SetupWinPoint();
        SetupLosePoint();
        SetupBetLife();
        SetupFireEffect();
        SetupBattleButton();
    }

    /// <summary>
    /// Enabled only while the bet is below MaxBet; a disabled button is half transparent and its
    /// collider is turned off. The object needs both a UISprite and a BoxCollider.
    /// </summary>
    private void SetupPlusButton()
    {
        if (PlusButtonObject == null) return;

        var IsEnable = CurrentBet < MaxBet;

        var sp = PlusButtonObject.GetComponent<UISprite>();
        sp.alpha = IsEnable ? 1f : 0.5f;

        var bc = PlusButtonObject.GetComponent<BoxCollider>();
        bc.enabled = IsEnable;
    }

    /// <summary>
    /// Enabled only above 1, so the buttons never take the bet below 1, though Setup can still
    /// leave it at 0 when MaxBet is 0.
    /// </summary>
    private void SetupMinusButton()
    {
        if (MinusButtonObject == null) return;

        var IsEnable = CurrentBet > 1;

        var sp = MinusButtonObject.GetComponent<UISprite>();
        sp.alpha = IsEnable ? 1f : 0.5f;

        var bc = MinusButtonObject.GetComponent<BoxCollider>();
        bc.enabled = IsEnable;
    }

    private void SetupBetPoint()
    {
        if (BetPointLabel == null) return;

        BetPointLabel.text = CurrentBet.ToString();
    }

    /// <summary>
    /// An explicit value overrides the real points; the entry flow uses it to show 0 and the
    /// count-up steps from InitializeCoin.
    /// </summary>
    private void SetupCurrentPoint(int? currentPoint = null)
    {
        if (CurrentPointLabel == null) return;

        CurrentPointLabel.text = (currentPoint != null ? currentPoint : CurrentPoint).ToString();
    }

    /// <summary>
    /// Shown only when the bet is positive and equals MaxBet; with MaxBet 0 and a bet of 0 it stays
    /// hidden.
    /// </summary>
    private void SetupMaxBet()
    {
        if (MaxBetLabel == null) return;

        UIUtil.SetActive(MaxBetLabel, CurrentBet > 0 && CurrentBet == MaxBet);
    }

    private void SetupWinPoint()
    {
        if (WinPointLabel == null) return;

        WinPointLabel.text = "+" + CurrentBet.ToString();
    }

    private void SetupLosePoint()
    {
        if (LosePointLabel == null) return;

        LosePointLabel.text = "-" + CurrentBet.ToString();
    }

    /// <summary>
    /// A limited-battle match shows the stamina cost on the label of the limited start button.
    /// </summary>
    private void SetupBetLife()
    {
        if(MatchStatus == null)return;

        UILabel label = MatchStatus.MaxBattleCount > 0 ? LimitBetLifeLabel : BetLifeLabel;

        if (label == null) return;

        UIUtil.SetText(label, NeedStamina.ToString());
    }

    /// <summary>
    /// While a cut-off time remains, its timer replaces the close timer. A pulse fires when the
    /// countdown passes a TweenTiming value between two calls. Example: previous 300.02 s, now
    /// 299.99 s with TweenIndex on 300 pulses once; the loop then moves the index past every
    /// threshold at or above the current time.
    /// </summary>
    private void SetupCloseTime()
    {
        if (CutOffTime > 0)
        {
            UIUtil.SetActive(CutOffTimeParent, true);
            UIUtil.SetText(CutOffTimeLabel, UIUtil.ConvertRemainingSecToFormatString(CutOffTime, "mm:ss.ff"));

            UIUtil.SetActive(CloseTimeParent, false);

            if (TweenIndex < TweenTiming.Length && CutOffTime < TweenTiming[TweenIndex] && TweenTiming[TweenIndex] < DisplayCutOffTime)
            {
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_BEAT);
                CutOffTimeTween.enabled = true;
                CutOffTimeTween.ResetToBeginning();
                CutOffTimeTween.PlayForward();
            }

            DisplayCutOffTime = CutOffTime;

            // Also skips thresholds already passed when the screen opens. Example: opening at 250
            // s moves the index past 600 and 300 to 240 without pulsing.
            while (TweenTiming.Length > TweenIndex && TweenTiming[TweenIndex] >= DisplayCutOffTime)
            {
                TweenIndex++;
            }
        }
        else
        {
            // Without a cut-off, this shows time to match end, then time to result, and shows zero
            // once both have run out.
            UIUtil.SetActive(CloseTimeParent, true);
            UIUtil.SetActive(CutOffTimeParent, false);

            if (CloseTime > 0)
            {
                UIUtil.SetLocalizeMessage(CloseTargetLabel, "CHAMPIONSHIP_FINISH_TIME");
                UIUtil.SetText(CloseTimeLabel, UIUtil.ConvertRemainingSecToFormatString(CloseTime, "mm:ss.ff"));
            }
            else if (ResultTime > 0)
            {
                UIUtil.SetLocalizeMessage(CloseTargetLabel, "CHAMPIONSHIP_RESULT_TIME");
                UIUtil.SetText(CloseTimeLabel, UIUtil.ConvertRemainingSecToFormatString(ResultTime, "mm:ss.ff"));
            }
            else
            {
                UIUtil.SetText(CloseTimeLabel, UIUtil.ConvertRemainingSecToFormatString(0, "mm:ss.ff"));
            }
        }
    }

    /// <summary>
    /// Example: a bet of 3 gives red 0.3; a bet of 12 clamps to 1.
    /// </summary>
    private void SetupFireEffect()
    {
        if (FlameTexture == null) return;

        var color = FlameTexture.color;
        color.r = Mathf.Clamp01(CurrentBet * FlameRedRatePerBet);

        FlameTexture.color = color;
    }

    /// <summary>
    /// Picks the limited or normal start button and then disables it when the bet is 0, when the
    /// party is not fully selected (always the case before m_WQPC loads), or when no battles remain
    /// or a result is pending. It is enabled only if every check passes.
    /// </summary>
    private void SetupBattleButton()
    {
        if (TodaySchedule == null) return;

        if(MatchStatus == null)return;

        GameObject StartButton = null;

        if (MatchStatus.MaxBattleCount > 0)
        {
            UIUtil.SetActive(LimitStartButtonObj, true);
            UIUtil.SetActive(StartButtonObj, false);

            UIUtil.SetText(BattleRemainCountLabel, MatchStatus.RemainBattleCount.ToString());
            // Uses the two-value format with an empty first value and the maximum count as the
            // second.
            UIUtil.SetLocalizeMessage(BattleMaxCountLabel, "DEVIDE_2_VALUES", string.Empty, MatchStatus.MaxBattleCount.ToString());
            StartButton = LimitStartButtonObj;
        }
        else
        {
            UIUtil.SetActive(LimitStartButtonObj, false);
            UIUtil.SetActive(StartButtonObj, true);
            StartButton = StartButtonObj;
        }

        var HasPartyEntry = m_WQPC != null && m_WQPC.IsMaxPartySelected;

        if (CurrentBet == 0)
        {
            UIUtil.SetDisableButtonWithLabel(StartButton, true, true, 0.6f);

            // Before the tutorial is finished, both hints are hidden until a bet and a full party
            // exist.
            if (!HasPartyEntry && !IsFinishedTutorial)
            {
                UIUtil.SetActive(BetTutorial, false);
                UIUtil.SetActive(BattleTutorial, false);
            }
            return;
        }

        if (!HasPartyEntry)
        {
            UIUtil.SetDisableButtonWithLabel(StartButton, true, true, 0.6f);

            if (!IsFinishedTutorial)
            {
                UIUtil.SetActive(BattleTutorial, false);
                UIUtil.SetActive(BetTutorial, false);
            }
            return;
        }

        if (!HasRemainBattleCount || IsWaitResult)
        {
            UIUtil.SetDisableButtonWithLabel(StartButton, true, true, 0.6f);
            return;
        }

        UIUtil.SetDisableButtonWithLabel(StartButton, false, true, 0.6f);
    }

    private void SetupFreeObject()
    {
        if(MatchStatus == null)return;
        if (MatchStatus.FreeBattleCount > 0)
        {
            UIUtil.SetActive(FreeObject, true);
            UIUtil.SetLocalizeMessage(FreeCountLabel ,"CHAMPIONSHIP_FREE_COUNT", MatchStatus.FreeBattleCount);
        }
        else
        {
            UIUtil.SetActive(FreeObject, false);
        }
    }

    /// <summary>
    /// One-way: the effect can be turned on once the close time is within the threshold, but this
    /// method never turns it back off.
    /// </summary>
    private void SetupBattleButtonEffect()
    {
        if (BattleButtonEffect == null) return;

        if (BattleButtonEffect.activeSelf) return;

        BattleButtonEffect.SetActive(IsDisplayBattleButtonEffect);
    }

    #endregion

    #region Button Events

    /// <summary>
    /// IsButtonPressed guards against double taps, so every early return must clear it. A lack of
    /// stamina opens the refill popup with this method as its success callback, which retries the
    /// start after a refill.
    /// </summary>
    public void OnTapStartBattleButton()
    {
        if (m_Screen.IsEntry) return;

        if (m_Screen.IsButtonPressed) return;

        m_Screen.IsButtonPressed = true;

        if (TodaySchedule == null)
        {
            m_Screen.IsButtonPressed = false;
            return;
        }

        // Compares against DataAgent's life value rather than CurrentLife.
        if (DataAgent.Instance.Life < NeedStamina)
        {
            m_Screen.IsButtonPressed = false;
            CallStaminaRefillPopup(OnTapStartBattleButton);
            return;
        }

        PvPSystem.PvPInfo.CurrentPvPType = PvPInfomation.PvPType.CHAMPIONSHIP;

        var param = new Dictionary<string, object>();
        param.Add("betLife", NeedStamina);
        param.Add("betNum", CurrentBet);
        param.Add("roundType", m_Screen.CurrentRound);
        param.Add("leagueName", TodaySchedule.Name);
        param.Add("monsterId", TodaySchedule.MonsterId);
        param.Add("attr", TodaySchedule.Attribute);
        param.Add("RentalDeck", m_WQPC.SelectedRentalDeck);      

        // The modal's callback releases the press guard and clears BattleReady; until then
        // CanUpdate polls the modal for a successful match.
        BattleReady = (PopupPvPBattleReady)UIManager.ShowModal("PopupPvPBattleReady", param, (dic) => {
            m_Screen.IsButtonPressed = false;
            BattleReady = null;
        });

        // Starting a battle while the battle hint is visible marks the confirm tutorial finished
        // in prefs so later visits skip it.
        if (BattleTutorial.activeSelf)
        {
            UIUtil.SetActive(BattleTutorial, false);
            TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_CONFIRM_TUTORIAL_FINISH, 1);
            IsFinishedTutorial = true;

            TeldevoPrefs.Save();
        }
    }

    /// <summary>
    /// A successful refill runs the given callback; cancelling makes the screen call its top API
    /// instead.
    /// </summary>
    private void CallStaminaRefillPopup(System.Action RefillSuccessCB)
    {
        System.Action CancelCBfunc = () => 
        {
            m_Screen.CallTopAPI();
        };

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("SuccessCB", RefillSuccessCB);
        param.Add("CancelCB", CancelCBfunc);
        param.Add("HIDE", true);
        param.Add("IsChampionship", true);
        param.Add("recommendFreePassId", 0);//チャンピオンシップモーダルからスタミナ回復呼び出しの場合はスタミナ回復専用
        UIManager.ShowModal("PopupRefillStamina", param, GestureManager.Instance.SwipeReset);
    }

    /// <summary>
    /// Opens the ranking list with its reload button; the callback redraws the ranking view, stores
    /// the current rank as the last rank and releases the press guard.
    /// </summary>
    public void OnTapOpenRankingListButton()
    {
        if (m_Screen.IsEntry) return;

        if (m_Screen.IsButtonPressed) return;

        if (IsWaitingRankingResponse) return;

        m_Screen.IsButtonPressed = true;

        string GroupId = this.GroupId;

        var param = new Dictionary<string, object>();
        param.Add("GroupId", GroupId);
        param.Add("SetReloadButton", true);

        UIManager.ShowModal("ModalChampionshipRanking", param,

            (cb) =>
            {
                SetRankingView();
                FlashLastRank();
                Debug.Log("RankingReload");

                m_Screen.IsButtonPressed = false;
            });
    }

    /// <summary>
    /// True when a positive last rank is stored and differs from the current percent-based rank.
    /// Example: stored 12 and now 9 gives true; a stored 0 gives false.
    /// </summary>
    private bool IsPlayRankingAnimation()
    {
        string GroupId = this.GroupId;
        int brock = 1;
        var rankingInfo = RankingManager.Instance.GetChampionShipRankinginfo(GroupId, brock);

        if (rankingInfo != null)
        {
            int LastRank = RankingManager.Instance.GetSelfLastRank(GroupId);

            if (LastRank > 0 && LastRank != rankingInfo.GetMyRankByPercentData())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stores the current percent-based rank as the last rank, which IsPlayRankingAnimation
    /// compares against next time.
    /// </summary>
    private void FlashLastRank()
    {
        string GroupId = this.GroupId;
        int brock = 1;
        var rankingInfo = RankingManager.Instance.GetChampionShipRankinginfo(GroupId, brock);

        if (rankingInfo != null)
        {
            RankingManager.Instance.SetSelfLastRank(rankingInfo.GetMyRankByPercentData(), rankingInfo.groupId);
            Debug.LogWarning("flashRank" + rankingInfo.GetMyRankByPercentData());
        }
    }

    /// <summary>
    /// Loads the ranking animation widget into its container with the stored last rank. AfterEnter
    /// calls this before FlashLastRank, so the widget receives the previous rank. SetRankingView is
    /// passed as its callback.
    /// </summary>
    private void SetRankingAnimation()
    {
        if (m_RankingAnimationWidgetContainner != null)
        {
            m_rankingAnimationWidget = null;
        }

        string GroupId = this.GroupId;
        int brock = 1;
        var rankingInfo = RankingManager.Instance.GetChampionShipRankinginfo(GroupId, brock);
        var LastRank = RankingManager.Instance.GetSelfLastRank(GroupId);

        if (rankingInfo != null)
        {
            if (m_RankingAnimationWidgetContainner != null)
            {
                UIPanel panel = m_RankingAnimationWidgetContainner.GetComponent<UIPanel>();
                m_Screen.UI.SetPanelDepthByParent(panel, 7);

                var param = new Dictionary<string, object>();
                param["RankingInfo"] = rankingInfo;
                param["LastRank"] = LastRank;
                param["Callback"] = new Action(SetRankingView);

                m_rankingAnimationWidget = (WidgetChampionshipRankingAnimation)UIManager.LoadCommonWidget("WidgetChampionshipRankingAnimation", param, m_RankingAnimationWidgetContainner.transform);
            }
        }

    }

    /// <summary>
    /// Ignored during entry, while minus is held or at the cap; the first step happens at once, and
    /// setting the timer to 0 starts the hold for auto-repeat.
    /// </summary>
    public void OnPlusPress()
    {
        if (m_Screen.IsEntry) return;

        if (MinusBetPressTime != null) return;

        if (CurrentBet == MaxBet) return;

        OnPlusBet();
        PlusBetPressTime = 0f;
    }

    /// <summary>
    /// Ends the hold; during the tutorial, the first release moves the hint from betting to the
    /// battle button.
    /// </summary>
    public void OnPlusRelease()
    {
        PlusBetPressTime = null;

        if (BetTutorial.activeSelf)
        {
            UIUtil.SetActive(BetTutorial, false);
            UIUtil.SetActive(BattleTutorial, true);
        }
    }

    /// <summary>
    /// Bounded by MaxBet for auto-repeat; the setter also stores the new default, and SetupBet
    /// redraws every bet-dependent widget.
    /// </summary>
    public void OnPlusBet()
    {
        if (CurrentBet >= MaxBet) return;

        CurrentBet++;

        SetupBet();
    }

    /// <summary>
    /// Mirror of OnPlusPress with a lower bound of 1.
    /// </summary>
    public void OnMinusPress()
    {
        if (m_Screen.IsEntry) return;

        if (PlusBetPressTime != null) return;

        if (CurrentBet == 1) return;

        OnMinusBet();
        MinusBetPressTime = 0f;

    }

    public void OnMinusRelease()
    {
        MinusBetPressTime = null;
    }

    public void OnMinusBet()
    {
        if (CurrentBet <= 1) return;

        CurrentBet--;

        SetupBet();
    }

    #endregion

    #region Animation

    /// <summary>
    /// On entry, the static default becomes 0 before Setup, so the bet starts at 0 and the points
    /// label shows 0 until the coin count-up runs. The four effect objects are dereferenced without
    /// null checks here, so they must be assigned.
    /// </summary>
    protected override void BeforeEnter()
    {
        if (m_WQPC != null) m_WQPC.SetActiveBothSideParty(false);

        // エントリー時は0スタート
        if (m_Screen.IsEntry)
        {
            _DefaultBet = 0;
        }

        this.DisplayInfo = m_Screen.DisplayInfo;

        Setup();

        UIUtil.SetActive(PlusCoinEffect.gameObject, false);
        UIUtil.SetActive(MinusCoinEffect.gameObject, false);
        UIUtil.SetActive(PlusButtonEffect.gameObject, false);
        UIUtil.SetActive(MinusButtonEffect.gameObject, false);
        if (m_Screen.IsEntry)
            this.SetupCurrentPoint(0);
    }

    /// <summary>
    /// On entry, this clears IsEntry, then shows the coin help popup with the bonus over the
    /// starting points. Example: 15 points against a default of 10 sends a bonus of 5. The popup's
    /// callback starts the count-up only if this screen is still active.
    /// </summary>
    protected override void AfterEnter()
    {
        if (m_WQPC != null) m_WQPC.SetActiveBothSideParty(true);

        if (m_Screen.IsEntry)
        {
            m_Screen.IsEntry = false;

            // ポップアップを表示して終了したらIsEntryをfalseに変更してInitializeCoin開始
            int defaultPoint = MatchStatus != null ? MatchStatus.DefaultPoint : 10;

            int bonusPoint = CurrentPoint - defaultPoint;

            var param = new Dictionary<string, object>();
            param.Add("itemId", 3);
            param.Add("coinNum", CurrentPoint);
            param.Add("bonusNum", bonusPoint);

            if (CollaboInfo != null && CollaboInfo.IsEnabaleChampionshipCollabo)
            {
                param.Add("title", UIManager.LocalizeKey("CHAMPIONSHIP_TUTORIAL_BETCOIN02"));
                param["itemId"] = CollaboInfo.CoinItemID;
            }
            UIManager.ShowModal("PopupChampionshipCoinHelp", param, (x) =>
            {
                if (!this.gameObject.activeSelf) return;

                UIUtil.SetActive(InitializeCoinAnimation.gameObject, true);

                StartCoroutine(InitializeCoin());
            });
        }

        // Plays a ranking animation reserved by InitializeSubScreen once, before FlashLastRank
        // overwrites the stored rank.
        if (IsReservedRankingAnimation)
        {
            this.SetRankingAnimation();
            IsReservedRankingAnimation = false;
        }

        this.FlashLastRank();
    }

    /// <summary>
    /// Counts the points label up over about one second in at most MAX_COIN_ANIM steps. Example: 25
    /// points gives 10 steps, 0.1 s apart, showing 2, 5, 7, 10, 12, 15, 17, 20, 22, 25; 4 points
    /// gives 4 steps, 0.25 s apart. With 0 points the loop never runs and only the final label
    /// update applies.
    /// </summary>
    private IEnumerator InitializeCoin()
    {
        float waitTime = FlameRedRatePerBet;
        int coinCount = Mathf.Clamp(CurrentPoint, 0, MAX_COIN_ANIM);

        if (CurrentPoint > 0) waitTime = 1f / coinCount;

        float coinRatio = (float)CurrentPoint / (float)coinCount;

        for (int currentCoin = 1; currentCoin <= coinCount; currentCoin++)
        {
            yield return new WaitForSeconds(waitTime);

            float index = currentCoin * coinRatio;

            SetupCurrentPoint((int)index);

            // Without the coin particle, the label still steps but the sound and burst are
            // skipped.
            if (InitializeCoinAnimation == null) continue;
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
            InitializeCoinAnimation.Play();

        }
        this.SetupCurrentPoint(CurrentPoint);

        m_Screen.IsEntry = false;

        // The tutorial pref is read only after the count-up, so the bet hint appears once the
        // coins have landed.
        IsFinishedTutorial = TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.CHAMPIONSHIP_CONFIRM_TUTORIAL_FINISH) > 0;

        if(!IsFinishedTutorial)
        {
            UIUtil.SetActive(BetTutorial, true);
        }
    }

    protected override void BeforeLeave()
    {
        if (m_WQPC != null) m_WQPC.SetActiveBothSideParty(false);
    }

    /// <summary>
    /// Drops any reserved animation and destroys a running ranking animation widget so none is left
    /// when the screen returns.
    /// </summary>
    protected override void AfterLeave()
    {
        if (m_WQPC != null) m_WQPC.SetActiveBothSideParty(true);
        IsReservedRankingAnimation = false;
        ForceCloseRankingAnimation();
    }

    public override void EnterAnimationEnd()
    {
        base.EnterAnimationEnd();
    }

    public override void LeaveAnimationEnd()
    {
        base.LeaveAnimationEnd();
    }

    #endregion

    #region RankingView

    /// <summary>
    /// IsFit tells whether a layout matches the current ranking, and Display places or hides every
    /// ranking element for it.
    /// </summary>
    private interface IRankingLayout
    {
        bool IsFit { get; }

        void Display();
    }

    /// <summary>
    /// Base for the ranking layouts. Each Y property returns null to hide an element or a vertical
    /// position to show it. The ranking info is fetched anew from RankingManager on every property
    /// read.
    /// </summary>
    public abstract class AbstractRankingLayout : IRankingLayout
    {
        /// <summary>
        /// Y used for the top icon by every layout that shows it, and the border line's Y when the
        /// border itself is rank 1.
        /// </summary>
        protected const float CommonTopY = 165f;
        protected const float CommonTopBorderY = 108f;

        protected ChampionshipSubScreenConfirm m_SubScreen;

        public abstract bool IsFit { get; }

        public AbstractRankingLayout(ChampionshipSubScreenConfirm subScreen)
        {
            this.m_SubScreen = subScreen;
        }

        protected ChampionshipRankingInfo m_RankingInfo
        {
            get { return RankingManager.Instance.GetChampionShipRankinginfo(m_SubScreen.GroupId, 1); }
        }

        protected int? PlayerRank
        {
            get
            {
                if (m_RankingInfo == null) return null;
                if (m_RankingInfo.userPlayerData == null) return null;

                return m_RankingInfo.userPlayerData.rank;
            }
        }

        protected int? BorderRank
        {
            get
            {
                if (m_RankingInfo == null) return null;
                if (m_RankingInfo.borderPlayerData == null) return null;

                return m_RankingInfo.borderPlayerData.rank;
            }
        }

        /// <summary>
        /// Null when the cut-off time is 0, so every layout then treats the ranking as having no
        /// cut-off line.
        /// </summary>
        protected int? CutoffRank
        {
            get
            {
                if (m_RankingInfo == null) return null;
                if (m_RankingInfo.cutOffLinePlayerData == null) return null;
                if (m_SubScreen == null) return null;
                if (m_SubScreen.CutOffTime == 0) return null; // 戦闘ラッシュ期間

                return m_RankingInfo.cutOffLinePlayerData.rank;
            }
        }

        protected bool HasBattleCount
        {
            get
            {
                if (m_SubScreen == null) return false;

                return m_SubScreen.CurrentBattleCount > 0;
            }
        }

        /// <summary>
        /// Smaller rank numbers are better. Example: cut-off rank 50, player rank 60 and 120 s of
        /// cut-off time left gives true; the same ranks with 400 s left gives false.
        /// </summary>
        protected bool IsPinch
        {
            get
            {
                if (!HasBattleCount) return false;

                if (PlayerRank == null) return false;
                if (CutoffRank == null) return false;

                return CutoffRank < PlayerRank && 0 < m_SubScreen.CutOffTime && m_SubScreen.CutOffTime <= BattleButtonEffectThreshold;
            }
        }

        #region Protectd Properties To Outer Class

        private WidgetChampionshipRankingDisplayIcon UserIcon { get { return m_SubScreen.m_RankObjUser; } }

        private WidgetChampionshipRankingDisplayIcon TopIcon { get { return m_SubScreen.m_RankObjTop; } }

        private WidgetChampionshipRankingDisplayIcon SecondIcon { get { return m_SubScreen.m_RankObjSecondUser; } }

        private WidgetChampionshipRankingDisplayIcon BorderLine { get { return m_SubScreen.m_RankObjBorder; } }

        private WidgetChampionshipRankingDisplayIcon CutoffLine { get { return m_SubScreen.m_RankObjCutOffLine; } }

        private UILabel StatusLabel { get { return m_SubScreen.m_RankStatusLabel; } }

        private ParticleSystem PinchEffect { get { return m_SubScreen.PinchEffect; } }

        #endregion

        #region Virtual Properties

        protected virtual float? UserY { get { return null; } }

        protected virtual float? TopY { get { return null; } }

        protected virtual float? SecondY { get { return null; } }

        protected virtual float? BorderY { get { return null; } }

        protected virtual float? CutoffY { get { return null; } }

        protected virtual string Status { get { return null; } }

        #endregion

        /// <summary>
        /// Places every element for the chosen layout and shows the pinch particle only while
        /// IsPinch holds.
        /// </summary>
        public void Display()
        {
            Debug.Log("ChampionshipRanking DisplayType : " + GetType().Name);

            SetupPlayerIcon();
            SetupTopIcon();
            SetupSecondIcon();
            SetupBorderLine();
            SetupCutoffLine();
            SetupStatusLabel();
            UIUtil.SetActive(PinchEffect, IsPinch);
        }

        /// <summary>
        /// With no battles played, the user icon is shown with the no-entry marker. Otherwise the
        /// icon is hidden when the player's rank equals the border or cut-off rank and that line is
        /// shown, since the line's icon already shows the same player.
        /// </summary>
        private void SetupPlayerIcon()
        {
            if (UserY == null || m_RankingInfo == null || m_RankingInfo.userPlayerData == null)
            {
                UIUtil.SetActive(UserIcon, false);
                return;
            }

            float y = 0f;

            if (!HasBattleCount)
            {
                UIUtil.SetActive(UserIcon, true);
                UserIcon.SetIconObj(m_RankingInfo.userPlayerData, true, m_SubScreen.TodaySchedule.RoundType);
                UserIcon.SetIconPosition(UserY ?? 0f);
                UserIcon.SetNoEntry();
                return;
            }

            // ユーザーアイコンと他デフォルトアイコンとの重複で不具合対応

            y = UserY ?? 0f;

            if (BorderY != null && PlayerRank == BorderRank)
            {
                UIUtil.SetActive(UserIcon, false);
                return;
            }

            if (CutoffY != null && PlayerRank == CutoffRank)
            {
                UIUtil.SetActive(UserIcon, false);
                return;
            }

            UIUtil.SetActive(UserIcon, true);
            UserIcon.SetIconObj(m_RankingInfo.userPlayerData, true, m_SubScreen.TodaySchedule.RoundType);
            UserIcon.SetIconPosition(y);
        }

        private void SetupTopIcon()
        {
            if (TopY == null || m_RankingInfo == null || m_RankingInfo.topPlayerData == null)
            {
                UIUtil.SetActive(TopIcon, false);
                return;
            }

            UIUtil.SetActive(TopIcon, true);
            TopIcon.SetIconObj(m_RankingInfo.topPlayerData, m_RankingInfo.topPlayerData.IsSelfRank(), m_SubScreen.TodaySchedule.RoundType);
            TopIcon.SetIconPosition(TopY ?? 0f);
        }

        private void SetupSecondIcon()
        {
            if (SecondY == null || m_RankingInfo == null || m_RankingInfo.secondUserPlayerData == null)
            {
                UIUtil.SetActive(SecondIcon, false);
                return;
            }

            UIUtil.SetActive(SecondIcon, true);
            SecondIcon.SetIconObj(m_RankingInfo.secondUserPlayerData, false, m_SubScreen.TodaySchedule.RoundType);
            SecondIcon.SetIconPosition(SecondY ?? 0f);
        }

        /// <summary>
        /// If the border is rank 1, the line moves to CommonTopBorderY and only the line object is
        /// shown, without the segment up to first place.
        /// </summary>
        private void SetupBorderLine()
        {
            if (BorderY == null || m_RankingInfo == null || m_RankingInfo.borderPlayerData == null)
            {
                UIUtil.SetActive(BorderLine, false);
                return;
            }

            float y = BorderY ?? 0f;

            if (BorderRank == 1) //ボーダー1位の場合は1位までの線を表示しない
            {
                y = CommonTopBorderY;
            }

            UIUtil.SetActive(BorderLine, true);
            BorderLine.SetIconObj(m_RankingInfo.borderPlayerData, m_RankingInfo.borderPlayerData.IsSelfRank(), m_SubScreen.TodaySchedule.RoundType);
            BorderLine.SetIconPosition(y);
            BorderLine.SetBorderRankNumLabel((int)BorderRank);
            BorderLine.SetBorderNameLabel(m_RankingInfo.borderName);

            if (m_RankingInfo.borderPlayerData.rank == 1)
            {
                BorderLine.ShowOnlyLineObj();
            }
        }

        /// <summary>
        /// Shown only when the layout gives a Y and cut-off data exists, which requires a cut-off
        /// time above 0.
        /// </summary>
        private void SetupCutoffLine()
        {
            if (CutoffY == null || m_RankingInfo == null || m_RankingInfo.cutOffLinePlayerData == null)
            {
                UIUtil.SetActive(CutoffLine, false);
                return;
            }

            UIUtil.SetActive(CutoffLine, true);
            CutoffLine.SetIconObj(m_RankingInfo.cutOffLinePlayerData, m_RankingInfo.cutOffLinePlayerData.IsSelfRank(), m_SubScreen.TodaySchedule.RoundType);
            CutoffLine.SetIconPosition(CutoffY ?? 0f);
        }

        /// <summary>
        /// The label is configured only when UIUtil.SetActive returns true. Its slide tween
        /// restarts on each display, and the color tween runs only in a pinch and is disabled
        /// otherwise. The object needs TweenPosition and TweenColor components.
        /// </summary>
        private void SetupStatusLabel()
        {
            Debug.Log("Status : " + Status);

            if (Status == null)
            {
                UIUtil.SetActive(StatusLabel, false);
                return;
            }

            if (UIUtil.SetActive(StatusLabel, true))
            {
                UIUtil.SetText(StatusLabel, Status);

                TweenPosition tp = StatusLabel.gameObject.GetComponent<TweenPosition>();
                tp.enabled = true;
                tp.ResetToBeginning();
                tp.PlayForward();

                if (IsPinch)
                {
                    TweenColor tc = StatusLabel.gameObject.GetComponent<TweenColor>();
                    tc.enabled = true;
                    tc.ResetToBeginning();
                    tc.PlayForward();
                }
                else
                {
                    TweenColor tc = StatusLabel.gameObject.GetComponent<TweenColor>();
                    tc.enabled = false;
                }

            }
        }


    }

    /// <summary>
    /// Fits when the player has no rank, null or 0, or has not battled yet; being first in the
    /// list, it wins over the rank-based layouts and shows the guide text.
    /// </summary>
    public class DefaultLayout : AbstractRankingLayout
    {
        public DefaultLayout(ChampionshipSubScreenConfirm subScreen)
            : base(subScreen)
        {
        }

        public override bool IsFit
        {
            get
            {
                if ((PlayerRank ?? 0) == 0) return true;

                return !HasBattleCount;
            }
        }

        protected override float? UserY { get { return -100f; } }

        protected override string Status { get { return UIManager.LocalizeKey("CHAMPIONSHIP_NAVIGATE_TEXT_01"); } }
    }

    /// <summary>
    /// Fits only rank 1. The second-place icon is hidden when the border is rank 2, since the
    /// border line shows that player. Status shows the lead over second: example 120 against 95
    /// gives 25.
    /// </summary>
    public class TopLayout : AbstractRankingLayout
    {
        public TopLayout(ChampionshipSubScreenConfirm subScreen)
            : base(subScreen)
        {
        }


        public override bool IsFit
        {
            get
            {
                if (PlayerRank == null) return false;

                return PlayerRank == 1;
            }
        }

        protected override float? TopY { get { return CommonTopY; } }

        protected override float? SecondY { get { return BorderRank == 2 ? (float?)null : 80f; } } //ボーダー2位は２位アイコン表示しない

        protected override float? BorderY { get { return -10f; } }

        protected override float? CutoffY { get { return CutoffRank == null ? (float?)null : -100f; } }

        protected override string Status
        {
            get
            {
                if (m_RankingInfo == null) return null;
                if (m_RankingInfo.userPlayerData == null) return null;
                if (m_RankingInfo.secondUserPlayerData == null) return null;

                int diff = m_RankingInfo.userPlayerData.score - m_RankingInfo.secondUserPlayerData.score;
                return UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_NAVIGATE_TEXT_04"), diff);
            }
        }
    }

    /// <summary>
    /// Fits ranks at or above the border, or any ranked player when there is no border. Status
    /// shows the gap to first place plus one: example top 200 and user 150 gives 51.
    /// </summary>
    public class OverBorderLayout : AbstractRankingLayout
    {
        public OverBorderLayout(ChampionshipSubScreenConfirm subScreen)
            : base(subScreen)
        {
        }

        public override bool IsFit
        {
            get
            {
                if (PlayerRank == null) return false;
                if (BorderRank == null) return true;

                return PlayerRank <= BorderRank;
            }
        }

        protected override float? UserY { get { return 70f; } }

        protected override float? TopY { get { return CommonTopY; } }

        protected override float? BorderY { get { return -10f; } }

        protected override float? CutoffY { get { return CutoffRank == null ? (float?)null : -100f; } }

        protected override string Status
        {
            get
            {
                if (m_RankingInfo == null) return null;
                if (m_RankingInfo.topPlayerData == null) return null;
                if (m_RankingInfo.userPlayerData == null) return null;

                var diff = m_RankingInfo.topPlayerData.score - m_RankingInfo.userPlayerData.score;

                return UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_NAVIGATE_TEXT_02"), diff + 1);
            }
        }
    }

    /// <summary>
    /// Fits ranks below the border and at or above the cut-off, or anything below the border when
    /// there is no cut-off. Status shows the border gap plus one; a final round with type 2 uses
    /// the final-round text instead of the border name.
    /// </summary>
    public class OverCutoffLayout : AbstractRankingLayout
    {
        public OverCutoffLayout(ChampionshipSubScreenConfirm subScreen)
            : base(subScreen)
        {
        }

        public override bool IsFit
        {
            get
            {
                if (PlayerRank == null) return false;
                if (BorderRank == null) return false;
                if (CutoffRank == null)
                {
                    //カットオフランクがなければボーダー＜プレイヤー
                    return BorderRank < PlayerRank;
                }
                else
                {
                    return BorderRank < PlayerRank && PlayerRank <= CutoffRank;
                }
            }
        }

        protected override float? UserY { get { return -35f; } }

        protected override float? TopY { get { return CommonTopY; } }

        protected override float? BorderY { get { return 30f; } }

        protected override float? CutoffY { get { return CutoffRank == null ? (float?)null : -100f; } }

        protected override string Status
        {
            get
            {
                if (m_RankingInfo == null) return null;
                if (m_RankingInfo.borderPlayerData == null) return null;
                if (m_RankingInfo.userPlayerData == null) return null;

                var diff = m_RankingInfo.borderPlayerData.score - m_RankingInfo.userPlayerData.score;

                if (m_RankingInfo.roundType == 2
                    && ChampionshipScheduleInfo.IsFinal((PvPInfomation.RoundType)m_RankingInfo.roundType, m_RankingInfo.roundId))//ファイナルの場合は優勝者コイン文を流す
                {
                    return UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_NAVIGATE_TEXT_05"), diff + 1);
                }

                return UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_NAVIGATE_TEXT_03"), m_RankingInfo.borderName, diff + 1);
            }
        }
    }

    /// <summary>
    /// Fits ranks below the cut-off line. Status shows the gap to the cut-off score plus one, using
    /// the pinch text while IsPinch holds.
    /// </summary>
    public class UnderCutoffLayout : AbstractRankingLayout
    {
        public UnderCutoffLayout(ChampionshipSubScreenConfirm subScreen)
            : base(subScreen)
        {
        }

        public override bool IsFit
        {
            get
            {
                if (PlayerRank == null) return false;
                if (CutoffRank == null) return false;

                return CutoffRank < PlayerRank;
            }
        }

        protected override float? UserY { get { return -100f; } }

        protected override float? TopY { get { return CommonTopY; } }

        protected override float? BorderY { get { return 30f; } }

        protected override float? CutoffY { get { return CutoffRank == null ? (float?)null : -40f; } }

        protected override string Status
        {
            get
            {
                if (m_RankingInfo == null) return null;
                if (m_RankingInfo.cutOffLinePlayerData == null) return null;
                if (m_RankingInfo.userPlayerData == null) return null;

                var diff = m_RankingInfo.cutOffLinePlayerData.score - m_RankingInfo.userPlayerData.score;

                if (IsPinch)
                {
                    return UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_NAVIGATE_TEXT_06"), diff + 1);
                }
                else
                {
                    return UIUtil.Format(UIManager.LocalizeKey("CHAMPIONSHIP_NAVIGATE_TEXT_03"), UIManager.LocalizeKey("CHAMPIONSHIP_COIN_LOSE_LINE"), diff + 1);
                }
            }
        }
    }

    /// <summary>
    /// Always fits and hides every element, so it is the last fallback in RankingLayoutFactoryList.
    /// </summary>
    public class NoneLayout : AbstractRankingLayout
    {
        public NoneLayout(ChampionshipSubScreenConfirm subScreen)
            : base(subScreen)
        {
        }


        public override bool IsFit
        {
            get { return true; }
        }

        protected override float? UserY { get { return null; } }

        protected override float? TopY { get { return null; } }

        protected override float? SecondY { get { return null; } }

        protected override float? BorderY { get { return null; } }

        protected override float? CutoffY { get { return null; } }

        protected override string Status { get { return null; } }
    }

    /// <summary>
    /// Builds new layout objects on each call and stops at the first that fits; the background
    /// refresh runs afterwards whether or not any layout was displayed.
    /// </summary>
    private void SetRankingView()
    {
        foreach (Func<ChampionshipSubScreenConfirm, IRankingLayout> Factory in RankingLayoutFactoryList)
        {
            IRankingLayout Layout = Factory(this);

            if (Layout.IsFit)
            {
                Layout.Display();
                break;
            }
        }

        SetupRankingViewBG();
    }

    /// <summary>
    /// Loads a background only when the round changes. A collaboration name is formatted with the
    /// round value padded to three digits, example 2 becomes "002"; otherwise the default PvP
    /// background for the round is used.
    /// </summary>
    private void SetupRankingViewBG()
    {
        if (TodaySchedule == null) return;

        if (BgRoundType != null && BgRoundType == TodaySchedule.RoundType) return;

        if (CollaboInfo != null && !string.IsNullOrEmpty(CollaboInfo.RankingBgName))
        {
            AssetManager.PvP.SetTexture(m_RankingShapeBgTexture, UIUtil.Format(CollaboInfo.RankingBgName, ((int)TodaySchedule.RoundType).ToString("D3")));
        }
        else
        {
            AssetManager.SetPvPBg(m_RankingShapeBgTexture, TodaySchedule.RoundType);
        }

        BgRoundType = TodaySchedule.RoundType;
    }

    /// <summary>
    /// Destroys a running animation widget and clears the reservation; does nothing when no widget
    /// exists.
    /// </summary>
    private void ForceCloseRankingAnimation()
    {
        if (m_rankingAnimationWidget != null)
        {
            IsReservedRankingAnimation = false;
            m_rankingAnimationWidget.DestroyAnimationWidget();
            m_rankingAnimationWidget = null;
        }
    }

    /// <summary>
    /// Locks the button for two seconds no matter how fast the request returns, and ignores taps
    /// while a request is still in flight.
    /// </summary>
    public void OnTapRankingReloadButton()
    {
        if (IsWaitingRankingResponse || IsLockReloadButton) return;
        IsLockReloadButton = true;
        m_RankObjReloadBtn.isEnabled = false;
        StartCoroutine(WaitReloadUnlock());

        ReLoadRankingData();
    }

    private IEnumerator WaitReloadUnlock()
    {
        yield return new WaitForSeconds(2f);
        IsLockReloadButton = false;
        m_RankObjReloadBtn.isEnabled = true;
    }

    /// <summary>
    /// Sets the waiting flag before checking the group; an empty or "0" id goes straight to the
    /// failure handler, which clears it again. The success and failure handlers are passed by name,
    /// so those two method names must stay as they are.
    /// </summary>
    private void ReLoadRankingData()
    {
        if (IsWaitingRankingResponse) return;

        IsWaitingRankingResponse = true;

        var groupId = GroupId;

        if (string.IsNullOrEmpty(groupId) || groupId == "0")
        {
            FaildGetRankingData();
            return;
        }

        APIAccessParameter param = new APIAccessParameter();
        param.m_parameterDictionary = new Dictionary<string, object>();
        param.m_parameterDictionary.Add("ViewType", 1);
        param.m_parameterDictionary.Add("EventType", 14);
        param.m_parameterDictionary.Add("GroupId", groupId);
        APIAgent.Instance.Access(APIAccessId.ID.API_RANKING_BORDER_LIST, this, "SuccessGetRankingData", "FaildGetRankingData", param);
    }

    /// <summary>
    /// Clears the waiting flag, redraws the ranking with the new data and stores the current rank
    /// as the last rank.
    /// </summary>
    private void SuccessGetRankingData()
    {
        IsWaitingRankingResponse = false;
        SetRankingView();
        FlashLastRank();
    }

    /// <summary>
    /// Only clears the waiting flag; the ranking view keeps its previous contents.
    /// </summary>
    private void FaildGetRankingData()
    {
        IsWaitingRankingResponse = false;
    }
    #endregion
}
