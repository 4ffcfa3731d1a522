/*
 * Drives an event screen through a fixed chain of opening steps, then keeps it in step with the
 * event. A static list of factories builds one step object at a time; UpdateOpening calls each
 * step's Initialize once, then its Update every frame, and moves on when IsFinish turns true. The
 * steps share the screen's state: the IsButtonPressed lock, the lazily loaded TopInfo,
 * TopAPITimer, IsMonsterDownloadEnd and the index into the list. The top API has to succeed before
 * the monster download and Setup steps, because both read TopInfo. After the opening, tap handlers
 * open modals under the same lock, and CheckEventStatus polls the event every few seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenEncounter : UIScreen
{
    /// <summary>
    /// Highest number of retries after the first top API call. RetryCount runs 1, 2, 3 through
    /// retries, and the fourth failure (count 4) sends the player back to the world map, so there
    /// are at most four calls in all.
    /// </summary>
    private const int MaxRetryCount = 3;
    /// <summary>
    /// Seconds between event status checks once the opening has ended.
    /// </summary>
    private const float CHECK_INTERVAL = 5f;

    /// <summary>
    /// Seed icon widgets this screen creates. SetMonsterInfo destroys and clears them before it
    /// builds new ones, so repeated refreshes don't pile up icons.
    /// </summary>
    private List<GameObject> m_seedObjects = new List<GameObject>();

    [SerializeField, Header("Main")]
    private UITexture m_logoTexture;
    [SerializeField]
    private UITexture m_bgTexture;
    [SerializeField]
    private UITexture m_bgSkyTexture;
    [SerializeField]
    private UITexture[] m_bgObjTexture;
    [SerializeField]
    private UILabel m_bossBtnLabel;
    [SerializeField]
    private UITexture m_exchangeTexture;

    [SerializeField, Header("Monster")]
    private UITexture m_monsterTexture;
    [SerializeField]
    private UILabel m_monsterName;
    [SerializeField]
    private UILabel m_monsterLevel;
    [SerializeField]
    private UILabel m_monsterSouls;
    [SerializeField]
    private GameObject m_monsterSoulsWrap;
    [SerializeField]
    private GameObject m_monsterSoulBurstWrap;
    [SerializeField]
    private UITexture m_monsterTribe;
    [SerializeField]
    private UISprite m_monsterGender;
    [SerializeField]
    private UISprite m_monsterAttribute;
    [SerializeField]
    private UISprite m_monsterSubAttribute;
    [SerializeField]
    private UITexture m_monsterBallTop;
    [SerializeField]
    private UITexture m_monsterBallBot;
    [SerializeField]
    private UISprite m_monsterRarity;
    /// <summary>
    /// Indexed by monster rarity minus one, so rarity 1 uses entry 0. There must be an entry for
    /// every rarity a main monster can have.
    /// </summary>
    [SerializeField]
    private List<Texture> m_gachaBallSpritesFront;
    [SerializeField]
    private List<Texture> m_gachaBallSpritesBack;
    /// <summary>
    /// Seed icons fill these parents in rank order, one per seed, so this list needs at least as
    /// many entries as a monster has seeds.
    /// </summary>
    [SerializeField]
    private List<Transform> m_monsterSeedLocator;
    [SerializeField]
    private GameObject m_monsterSoulUpButton;
    [SerializeField]
    private GameObject m_monsterComplete;
    [SerializeField]
    private GameObject m_monsterVideo;

    [SerializeField, Header("OrbWindow")]
    private UITexture m_orbTexture;
    [SerializeField]
    private UILabel m_orbName;
    [SerializeField]
    private UILabel m_orbCount;
    [SerializeField]
    private Transform m_orbRewardLocator;
    /// <summary>
    /// Parents for ranking rewards, filled in order. Ranking rewards beyond this count are skipped.
    /// </summary>
    [SerializeField]
    private Transform[] m_orbRewardListLocators;
    [SerializeField]
    private UILabel m_orbRewardDescription;
    [SerializeField]
    private UILabel m_orbRewardGetAtCount;
    [SerializeField]
    private UILabel m_orbCurrentRanking;
    [SerializeField]
    private UILabel m_orbNoRanking;
    [SerializeField]
    private GameObject m_orbScoreWrap;
    [SerializeField]
    private GameObject m_orbRankWrap;
    [SerializeField]
    private UILabel m_orbRewardRankRange;
    [SerializeField]
    private UILabel m_orbRewardRankMessage;
    [SerializeField]
    private UILabel m_orbNextRewardPoints;


    [SerializeField, Header("TreasureBox")]
    private UITexture m_treasureTexture;
    [SerializeField]
    private GameObject m_treasureFullBalloon;
    [SerializeField]
    private UILabel m_treasureCount;
    [SerializeField]
    private TweenRotation m_treasureAnim;

    [SerializeField, Header("BossButton")]
    private GameObject m_bossButtonRainbow;
    [SerializeField]
    private GameObject m_bossButtonChallenge;
    [SerializeField]
    private GameObject m_bossButtonOff;
    [SerializeField]
    private UILabel m_bossButtonOffLabel;
    [SerializeField]
    private GameObject m_bossPortal;
    [SerializeField]
    private GameObject m_bossJoinBtn;

    public enum EventStatus : int
    {
        Open = 0,
        Close = 1,
    }

    private enum TopView : int
    {
        GET_ORB = 0,
        RANKING = 1,
    }

    #region Opening
    /// <summary>
    /// One step of the opening. UpdateOpening calls Initialize once when the step is created, then
    /// Update every frame, and moves to the next step on the first frame IsFinish is true.
    /// </summary>
    private interface IOpening
    {
        void Initialize();
        void Update();
        bool IsFinish { get; }
    }

    /// <summary>
    /// The step now running. Null between steps, so the next factory in the list gets called.
    /// </summary>
    private IOpening CurrentOpening;
    /// <summary>
    /// Stays true until the index has moved past the last factory. CheckEventStatus holds off its
    /// timed polling until then.
    /// </summary>
    private bool IsOpening { get { return OpeningIndex < OpeningFactoryList.Count; } }
    /// <summary>
    /// Order matters: TopInfo is read by the monster download, Setup, sub-tutorial and character
    /// steps, so the top API step has to come before them. A step is built fresh from its factory
    /// each time, so its fields don't carry over between runs.
    /// </summary>
    private static readonly List<Func<ScreenEncounter, ScreenEncounter.IOpening>> OpeningFactoryList = new List<Func<ScreenEncounter, ScreenEncounter.IOpening>>()
    {
        // 表示準備
        x => { return new OpeningStart(x); },
        // 録画状態チェック
        x => { return new OpeningLobi(x); },
        x => { return new OpeningPreSetup(x); },
        // Top-API
        x => { return new OpeningTopAPI(x); },
        // mosnter asset download
        x => { return new OpeningMonsterDownload(x); },
        // 表示
        x => { return new OpeningSetup(x); },
        x => { return new OpeningWait(x); },
        // チュートリアル
        x => { return new OpeningSubTuto(x); },
        // 入手情報
        x => { return new OpeningGetCharacter(x); },
        // 情報
        x => { return new OpeningChest(x); },
        // 後始末
        x => { return new OpeningFinish(x); },
    };

    private class OpeningStart : IOpening
    {
        private ScreenEncounter Screen;
        public OpeningStart(ScreenEncounter screen)
        {
            Screen = screen;
        }
        public bool IsFinish { get { return true; } }
        /// <summary>
        /// Takes the button lock and marks the screen as loading until OpeningSetup switches it to
        /// READY. OpeningFinish releases the lock.
        /// </summary>
        public void Initialize()
        {
            Screen.m_state = UIBase.UIState.LOADING;
            Screen.IsButtonPressed = true;
            Singleton<ChatManager>.Instance.HideOverlayChat();
        }
        public void Update()
        {
        }
    }

    private class OpeningLobi : IOpening
    {
        public OpeningLobi(ScreenEncounter screen)
        {
        }
        public bool IsFinish { get; private set; }
        public void Initialize()
        {
            // Finishes at once unless a recording is reserved and a movie exists. In that case the
            // reservation is cleared first, so the share modal shows only once, and the step waits
            // until the modal closes.
            IsFinish = !RecWrapper.Instance.IsReservation || !RecWrapper.Instance.HasMovie;
            if (!IsFinish)
            {
                RecWrapper.Instance.IsReservation = false;
                UIManager.ShowModal("ModalLobiShare", null, x =>
                {
                    IsFinish = true;
                }, false);
            }
        }
        public void Update()
        {
        }
    }

    private class OpeningPreSetup : IOpening
    {
        private ScreenEncounter Screen;
        public OpeningPreSetup(ScreenEncounter screen)
        {
            Screen = screen;
        }
        public bool IsFinish { get { return true; } }
        /// <summary>
        /// Sets up the shared header and footer before any data arrives.
        /// </summary>
        public void Initialize()
        {
            var window = UIManager.ShowCommonWindow("WindowIndicator") as WindowIndicator;
            window.footer.SwitchFooterTab(false);
            window.footer.SwitchBackButton(true);
            window.header.SwitchMembers(true);

            // Samples the open animation at 0.001 seconds and disables it again. This poses the
            // screen at the start of that animation until StartIntroAnimation plays it later in
            // the sub-tutorial step.
            Screen.m_animation.enabled = true;
            Screen.m_animation.Play("EncounterTopOpen");
            Screen.m_animation["EncounterTopOpen"].time = 0.001f;
            Screen.m_animation.Sample();
            Screen.m_animation.enabled = false;
        }
        public void Update()
        {
        }
    }

    private class OpeningTopAPI : IOpening
    {
        private ScreenEncounter Screen;
        public OpeningTopAPI(ScreenEncounter screen)
        {
            Screen = screen;
        }
        public void Initialize()
        {
            // Without event data the step starts the return to the world map. It never calls the
            // API, so TopAPITimer stays null and this step never reports finished.
            if (Screen.EventInfo == null)
            {
                Screen.ReturnToWorldMap();
                return;
            }

            // Resets the retry counter before the first call so that RetryTopAPI counts from zero.
            Screen.RetryCount = 0;
            Screen.CallTopAPI();
        }
        public void Update()
        {
        }
        /// <summary>
        /// SuccessTopAPI sets the timer to 0 only once TopInfo has loaded. A non-null timer
        /// therefore means the data is ready.
        /// </summary>
        public bool IsFinish
        {
            get { return Screen.TopAPITimer != null; }
        }
    }

    private class OpeningMonsterDownload : IOpening
    {
        private ScreenEncounter Screen;
        List<int> MonsterIdList = new List<int>();
        public OpeningMonsterDownload(ScreenEncounter screen)
        {
            Screen = screen;
        }
        public void Initialize()
        {
            // Collects the main monsters whose image is not already stored locally. If every image
            // exists, the list stays empty and no request is made.
            foreach (MonsterTable.MonsterData monster in Screen.MainMonsterList)
            {
                var findFile = AssetManager.IsMonsterImageExists(monster.MonsterId);
                if (findFile == true) continue;

                MonsterIdList.Add(monster.MonsterId);
            }

            // A download that fails also sets IsMonsterDownloadEnd, so the opening goes on to
            // Setup either way.
            if (MonsterIdList.Count > 0)
            {
                Screen.CallMonsterDownload(MonsterIdList);
            }
            else
            {
                Screen.IsMonsterDownloadEnd = true;
            }
        }
        public void Update()
        {
        }
        public bool IsFinish { get { return Screen.IsMonsterDownloadEnd; } }
    }

    private class OpeningSetup : IOpening
    {
        private ScreenEncounter Screen;
        public OpeningSetup(ScreenEncounter screen)
        {
            Screen = screen;
        }
        /// <summary>
        /// Plays the event music, marks the screen READY and fills every panel from TopInfo, which
        /// the earlier steps have loaded.
        /// </summary>
        public void Initialize()
        {
            GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_ENCOUNTER);
            Screen.m_state = UIBase.UIState.READY;
            Screen.Setup();
        }
        public void Update()
        {
        }
        public bool IsFinish { get { return true; } }
    }

    private class OpeningSubTuto : IOpening
    {
        /// <summary>
        /// Seconds the step waits after Initialize before the first tutorial slide opens.
        /// </summary>
        private const float WaitTime = 1.5f;

        private ScreenEncounter Screen;
        public OpeningSubTuto(ScreenEncounter screen)
        {
            Screen = screen;
        }

        /// <summary>
        /// Read from and written to persistent prefs, and saved on every set, so progress through
        /// the tutorial survives restarts.
        /// </summary>
        public SubTutoStatus Status
        {
            get { return (SubTutoStatus)TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.ENCOUNTER_SUB_TUTO); }
            set { TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.ENCOUNTER_SUB_TUTO, (int)value); TeldevoPrefs.Save(); }
        }
        public void Initialize()
        {
            // Starts the intro animation even when the tutorial is already done.
            Screen.StartIntroAnimation();
            if (Status == SubTutoStatus.Finish)
            {
                IsFinish = true;
                return;
            }
        }
        private bool IsOpen;
        private float Timer;
        /// <summary>
        /// Counts up to WaitTime once and then hands control to ProcessState. IsOpen keeps the
        /// count from starting again while the slides are open.
        /// </summary>
        public void Update()
        {
            if (IsFinish) return;

            if (IsOpen) return;

            Timer += Time.deltaTime;
            if (Timer >= WaitTime)
            {
                IsOpen = true;
                ProcessState();
            }
        }
        /// <summary>
        /// Moves through the tutorial states with each slide callback. For example, None shows
        /// slides 1 to 3 and sets BossUnlock, then calls itself again to handle BossUnlock in the
        /// same run.
        /// </summary>
        private void ProcessState()
        {
            switch (Status)
            {
                case SubTutoStatus.None:
                    Screen.OpenSubTuto(Status, () =>
                    {
                        Status = SubTutoStatus.BossUnlock;
                        ProcessState();
                    });
                    break;

                case SubTutoStatus.BossUnlock:
                    // When a boss challenge is available, the step ends but Status stays
                    // BossUnlock. A later visit where no challenge is available then shows slide 5
                    // and sets Finish.
                    if (Screen.TopInfo.IsBossChallenge)
                    {
                        IsFinish = true;
                    }
                    else
                    {
                        Screen.OpenSubTuto(Status, () =>
                        {
                            Status = SubTutoStatus.Finish;
                            ProcessState();
                        });
                    }
                    break;

                case SubTutoStatus.Finish:
                    IsFinish = true;
                    break;

                default:
                    IsFinish = true;
                    break;
            }

        }

        public bool IsFinish { get; private set; }
    }

    private class OpeningGetCharacter : IOpening
    {
        private const float WaitTime = 1.5f;

        private ScreenEncounter Screen;
        private bool IsOpen;
        private float Timer;
        public OpeningGetCharacter(ScreenEncounter screen)
        {
            Screen = screen;
        }
        /// <summary>
        /// Runs only when the user owns the main category monster and TopInfo reports a character
        /// to receive. Otherwise it finishes at once. In the first case it chains an item-get
        /// modal, then a soul animation or the monster info, then the character sub-tutorial, and
        /// finishes when that closes.
        /// </summary>
        public void Initialize()
        {
            IsFinish = false;
            var umd = masterDataManager.Instance.userMonster.getMonsterByCategory(Screen.TopInfo.MainMonsterCategory);
            if (umd != null && Screen.TopInfo.IsReceiveCharacter)
			{
                var dic = new Dictionary<string, object>();
                dic.Add("IsTreasure", false);

                var modal = UIManager.ShowModal("ModalStageClearItemGet", dic, x =>
                {
                    // With souls held before the gain, the soul gain is animated. With no prior
                    // souls, the plain monster information is shown.
                    if (Screen.TopInfo.BeforeSouls > 0)
                    {
                        var data = new Dictionary<string, object>();

                        // Splits the gain. For example, BeforeSouls 40, current Souls 50 and
                        // AddSoulsToMainCharacter 15 give souls1 = 10, souls2 = 5, so SoulNum is
                        // 10 and ManaSoul is 5. When souls1 is 0, the full added amount is shown
                        // instead.
                        var souls1 = umd.Souls - Screen.TopInfo.BeforeSouls;
                        var souls2 = Screen.TopInfo.AddSoulsToMainCharacter - souls1;
                        var souls = souls1 == 0 ? Screen.TopInfo.AddSoulsToMainCharacter : souls1;

                        data.Add("MonsterBaseId", umd.MonsterId);
                        data.Add("SoulNum", souls);
                        data.Add("MaxSoul", umd.Souls);
                        if (souls2 > 0)
                        {
                            data.Add("ManaSoul", souls2);
                        }
                        data.Add("DefaultSounds", false);

                        // Sets the user monster's souls back to the earlier value before handing
                        // it to the result manager, so the animation starts from the old count.
                        umd.Souls = Screen.TopInfo.BeforeSouls;
                        Singleton<StageResultManager>.Instance.addUserMonsterData(umd);

                        UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation", data, y =>
                        {
                            Screen.OpenSubTuto(SubTutoStatus.GetCharacter, () =>
                            {
                                IsFinish = true;
                            });
                        }, false);
                    }
                    else
				    {
					    var monDic = new Dictionary<string, object>();
					    monDic.Add("monster:userMonsterData", umd);

                        UIManager.ShowModal("ModalMonsterInformation", monDic, y =>
                        {
                            Screen.OpenSubTuto(SubTutoStatus.GetCharacter, () =>
                            {
                                IsFinish = true;
                            });
                        }, false);
                    }
                }, false);


                // Fills the item-get modal with one entry for the monster itself.
                modal.GetComponent<ModalStageClearItemGet>().InitDropItem(1, umd.MonsterId, 1, string.Empty);
            }
            else
            {
                IsFinish = true;
            }
        }
        public void Update()
        {
        }
        public bool IsFinish { get; private set; }
    }

    private class OpeningWait : IOpening
    {
        public OpeningWait(ScreenEncounter screen)
        {
        }
        /// <summary>
        /// Holds the opening until any screen transition has ended.
        /// </summary>
        public bool IsFinish { get { return !UIManager.IsInTransition(); } }
        public void Initialize()
        {
        }
        public void Update()
        {
        }

    }

    private class OpeningChest : IOpening
    {
        private ScreenEncounter Screen;
        private bool NeedOpen;
        public OpeningChest(ScreenEncounter screen)
        {
            Screen = screen;
            NeedOpen = false;
        }

        /// <summary>
        /// When NeedOpen is true, the step stays unfinished until the chest list modal closes and
        /// clears it.
        /// </summary>
        public bool IsFinish { get { return !NeedOpen; } }
        public void Initialize()
        {
            if (NeedOpen == false) return;

            Screen.OpenChestList(() =>
            {
                NeedOpen = false;
            });
        }
        public void Update()
        {
        }
    }
    #endregion

    private class OpeningFinish : IOpening
    {
        private ScreenEncounter Screen;
        public OpeningFinish(ScreenEncounter screen)
        {
            Screen = screen;
        }
        public bool IsFinish { get { return true; } }
        /// <summary>
        /// Releases the button lock taken by OpeningStart and shows the chat overlay again.
        /// </summary>
        public void Initialize()
        {
            Screen.IsButtonPressed = false;
            Singleton<ChatManager>.Instance.ShowOverlayChat(null, null);
        }
        public void Update()
        {
        }
    }

    /// <summary>
    /// Shared lock for taps. Each tap handler sets it and clears it in the callback of the modal it
    /// opens. The opening and the return to the world map also hold it.
    /// </summary>
    private bool IsButtonPressed;
    private int RetryCount;
    /// <summary>
    /// Null while the top API call is pending. SuccessTopAPI sets it to 0 and UpdateTimer then adds
    /// the seconds since.
    /// </summary>
    private float? TopAPITimer;
    /// <summary>
    /// Seconds since the last event status check. Reset after each check.
    /// </summary>
    private float m_checkTimer;
    /// <summary>
    /// Keeps SetupFinishState from running more than once. Initialize resets it.
    /// </summary>
    private bool m_isFinish;

    #region JSON get properties

    /// <summary>
    /// Appends the digit 1 to the configured help URL. HelpUrl_Reward appends 3 instead.
    /// </summary>
    private string HelpUrl
    {
        get { return APIAgent.Instance.GetUrl(APIAgent.URL.URL_ENCOUNTER_HELP) + 1; }
    }

    private string HelpUrl_Reward
    {
        get { return APIAgent.Instance.GetUrl(APIAgent.URL.URL_ENCOUNTER_HELP) + 3; }
    }

    private string HelpTitle
    {
        get { return UIManager.LocalizeKey("ENCOUNTER_HELP_TITLE"); }
    }

    #endregion

    #region Master Properties

    private WorldQuestData WorldData
    {
        get { return masterDataManager.Instance.worldQuestData; }
    }

    private EncounterInfo _topInfo;
    /// <summary>
    /// Loads lazily from EventInfo and keeps the first non-null result. Setting it to null makes
    /// the next read fetch it again, which CallTopAPI and the chest list callback both use.
    /// </summary>
    private EncounterInfo TopInfo
    {
        get
        {
            if (_topInfo == null && EventInfo != null)
            {
                _topInfo = EventInfo.GetTopInfo<EncounterInfo>();
            }
            return _topInfo;
        }
        set
        {
            _topInfo = value;
        }
    }

    /// <summary>
    /// Looked up again on every read. It returns null when the world quest data is missing or has
    /// no event of this type.
    /// </summary>
    private TreasureEventInfo EventInfo
    {
        get
        {
            if (WorldData == null) return null;

            return WorldData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
        }
    }

    /// <summary>
    /// Returns an empty list when TopInfo is missing or the category is 0 or less. The download
    /// step then finishes without a request.
    /// </summary>
    private List<MonsterTable.MonsterData> MainMonsterList
    {
        get
        {
            if (TopInfo == null) return new List<MonsterTable.MonsterData>();
            if (TopInfo.MainMonsterCategory <= 0) return new List<MonsterTable.MonsterData>();

            var result = MasterDataAssets.GetMonsterRecordsByCategory(TopInfo.MainMonsterCategory);
            return result;
        }
    }

    /// <summary>
    /// True if any chest in TopInfo is marked new. False when TopInfo is missing.
    /// </summary>
    private bool HasNewChest
    {
        get
        {
            if (TopInfo == null) return false;

            foreach (var info in TopInfo.ChestList)
            {
                if (info.IsNew) return true;
            }
            return false;
        }
    }

    #endregion Master Properties

    #region UIBase

    /// <summary>
    /// Clears the finished flag so that the end-of-event controls can be applied again for this
    /// screen.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        m_isFinish = false;
    }

    #endregion

    #region API Call

    private void CallTopAPI()
    {
        // Clears the cached info and the timer so that IsFinish of the top API step stays false
        // until this call succeeds.
        TopInfo = null;
        TopAPITimer = null;

        var param = new APIAccessParameter();
        // The success and retry handlers are passed as method-name strings, so these names must
        // match the methods below.
        APIAgent.Instance.Access(APIAccessId.ID.WORLD_ENCOUNTER_INFO, this , "SuccessTopAPI" , "RetryTopAPI" , param);
    }

    private void SuccessTopAPI()
    {
        // A reply that still leaves TopInfo empty counts as a failure and goes through the retry
        // path.
        if (TopInfo == null)
        {
            RetryTopAPI();
            return;
        }

        TopAPITimer = 0;
    }

    /// <summary>
    /// Each failure adds one. Past MaxRetryCount the screen goes back to the world map instead of
    /// calling again.
    /// </summary>
    private void RetryTopAPI()
    {
        RetryCount++;
        if (RetryCount > MaxRetryCount)
        {
            ReturnToWorldMap();
            return;
        }

        CallTopAPI();
    }

    private void ReturnToWorldMap()
    {
        StartCoroutine(_ReturnToWorldMap());
    }

    /// <summary>
    /// Requests assets for the given monster ids. Either handler below ends the wait of the
    /// download step.
    /// </summary>
    private void CallMonsterDownload(List<int> monsterIdList)
    {
        APIAccessParameter param = new APIAccessParameter();
        param.m_naMonsterIdsForConsume = monsterIdList.ToArray();

        APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "SuccessMonsterDownload", "FailMonsterDownload", param);
    }
    private bool IsMonsterDownloadEnd;
    private void SuccessMonsterDownload()
    {
        IsMonsterDownloadEnd = true;
    }

    private void FailMonsterDownload()
    {
        IsMonsterDownloadEnd = true;
    }
    #endregion

    #region Setup Screen
    /// <summary>
    /// Sets the fixed textures, then fills each panel. SetupFinishState runs last so that it can
    /// override the boss buttons SetupBossButton has just set.
    /// </summary>
    private void Setup()
    {
        AssetManager.MapEventObjects.SetTexture(m_logoTexture, "encounter_logo");

        AssetManager.Encounter.SetTexture(m_bgTexture, "encounter_bg");
        AssetManager.Encounter.SetTexture(m_bgSkyTexture, "encounter_bg_sky", "encounter_mask");
        foreach (UITexture ut in m_bgObjTexture)
        {
            AssetManager.Encounter.SetTexture(ut, "encounter_bg_obj");
        }

        AssetManager.Encounter.SetTexture(m_exchangeTexture, "encounter_exchange_icon");

        SetupMonster();
        SetupOrbWindow();
        SetupTreasure();
        SetupBossButton();
        SetupFinishState();
    }

    /// <summary>
    /// Reads TopInfo without a null check, so it must run only after the top API step has finished.
    /// </summary>
    private void SetupBossButton()
    {
        m_bossButtonRainbow.SetActive(TopInfo.IsRainbowChance);

        m_bossButtonChallenge.SetActive(TopInfo.IsBossChallenge);

        m_bossButtonOff.SetActive(!TopInfo.IsBossChallenge);

        m_bossPortal.SetActive(TopInfo.IsBossChallenge);
    }

    /// <summary>
    /// Shows the owned monster of the main category and its details. It returns quietly if TopInfo,
    /// the user monster or its master record is missing.
    /// </summary>
    private void SetupMonster()
    {
        if (TopInfo == null) return;

        var usermonster = masterDataManager.Instance.userMonster.getMonsterByCategory(TopInfo.MainMonsterCategory);
        if (usermonster == null) return;

        var monster = masterDataManager.Instance.getMonsterMasterData(usermonster.MonsterId);
        if (monster == null) return;

        MonsterManager.SetMonsterTexture(monster.MonsterId, m_monsterTexture);

        SetMonsterInfo();
    }

    /// <summary>
    /// Builds one icon per seed of the main monster. A seed the user doesn't own is shown as user
    /// seed data with a count of 0.
    /// </summary>
    private void SetMonsterSeeds()
    {
        if (TopInfo == null) return;

        var usermonster = masterDataManager.Instance.userMonster.getMonsterByCategory(TopInfo.MainMonsterCategory);
        if (usermonster == null) return;

        var monster = masterDataManager.Instance.getMonsterMasterData(usermonster.MonsterId);
        if (monster == null) return;

        Dictionary<MonsterSoulPieceTable.MonsterSoulPieceData, MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData> temp
            = new Dictionary<MonsterSoulPieceTable.MonsterSoulPieceData, MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>();
        var seeds = new List<MonsterSoulPieceTable.MonsterSoulPieceData>();
        var records = MasterDataAssets.GetSeedGroupForMonster(monster.SoulPieceGroupId,
            masterDataManager.Instance.getSoulLimit(monster.MonsterId) - 1);
        foreach (var r in records)
        {
            var seed = MasterDataAssets.GetMonsterSeed(r.MonsterSoulPieceId);
            if (seed != null)
            {
                seeds.Add(seed);
                temp.Add(seed, r);
            }
        }

        // Orders the seeds by Rank, lowest first, so that the lowest rank goes into the first
        // locator.
        seeds.Sort((l, r) => l.Rank.CompareTo(r.Rank));

        int idx = 0;
        foreach (var seed in seeds)
        {
            var usSeed = masterDataManager.Instance.userMonster.GetSeedData(seed.MonsterSoulPieceId);
            if (usSeed == null) usSeed = new userSeedData(seed.MonsterSoulPieceId, 0);

            Dictionary<string, object> seedData = new Dictionary<string, object>();
            seedData.Add("SeedData", usSeed);

            GameObject seedObj = UIManager.LoadCommonWidget("WidgetSeedIcon", seedData).gameObject;
            // The index is not range-checked, so the number of seeds must not exceed the seed
            // locators.
            seedObj.transform.parent = m_monsterSeedLocator[idx++].transform;
            seedObj.transform.localPosition = Vector3.zero;
            seedObj.transform.localScale = Vector3.one;
            m_seedObjects.Add(seedObj);
        }
    }

    /// <summary>
    /// Fills the monster panel and rebuilds the seed icons. It runs after soul upgrades and chest
    /// changes, so it always clears the earlier icons first.
    /// </summary>
    private void SetMonsterInfo()
    {
        if (TopInfo == null) return;

        var usermonster = masterDataManager.Instance.userMonster.getMonsterByCategory(TopInfo.MainMonsterCategory);
        if (usermonster == null) return;

        var monster = masterDataManager.Instance.getMonsterMasterData(usermonster.MonsterId);
        if (monster == null) return;

        m_monsterName.text = monster.MonsterName;

        MonsterManager.SetAttributeSprite(monster.Attribute, m_monsterAttribute, monster.AttributeSub, m_monsterSubAttribute);
        MonsterManager.SetTribeTexture(monster.Tribe, m_monsterTribe);
        m_monsterGender.spriteName = MonsterManager.GetGenderIconName(monster.Gender);
        // Rarity picks the ball textures and the sprite name. For example, rarity 3 uses index 2
        // of both lists and sprite "gacha_rarity_3".
        m_monsterBallTop.mainTexture = m_gachaBallSpritesFront[monster.Rare - 1];
        m_monsterBallBot.mainTexture = m_gachaBallSpritesBack[monster.Rare - 1];
        m_monsterRarity.spriteName = "gacha_rarity_" + monster.Rare;
        m_monsterLevel.text = UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), usermonster.Level, monster.MaxLevel);
        // With a soul limit of 100: 101 souls shows the burst marker, 100 shows "100/100", and 60
        // shows "60/100". Only below the limit does canAdd turn on the upgrade button and the
        // seeds.
        if (usermonster.Souls > masterDataManager.Instance.getSoulLimit(monster.MonsterId))
        {
            UIUtil.SetActive(m_monsterSoulBurstWrap, true);
            UIUtil.SetActive(m_monsterSoulsWrap, false);
        }
        else
        {
            UIUtil.SetActive(m_monsterSoulBurstWrap, false);
            UIUtil.SetActive(m_monsterSoulsWrap, true);
            UIUtil.SetLocalizeMessage(m_monsterSouls, "DEVIDE_2_VALUES", usermonster.Souls, masterDataManager.Instance.getSoulLimit(monster.MonsterId));
        }
        // At the limit exactly, souls still show as a count, but the completion marker replaces
        // the upgrade button and no seeds are built.
        bool canAdd = (usermonster.Souls < masterDataManager.Instance.getSoulLimit(monster.MonsterId));
        m_monsterSoulUpButton.SetActive(canAdd);
        m_monsterComplete.SetActive(!canAdd);

        m_monsterVideo.SetActive(!string.IsNullOrEmpty(TopInfo.VideoUrl));

        foreach (var obj in m_seedObjects)
        {
            Destroy(obj);
        }
        m_seedObjects.Clear();
        if (canAdd)
        {
            SetMonsterSeeds();
        }
    }

    /// <summary>
    /// Fills the point window with the event item and total score, then rebuilds the reward preview
    /// from TopInfo.RewardList. Both wraps start hidden, so with no rewards neither one shows.
    /// </summary>
    private void SetupOrbWindow()
    {
        m_orbScoreWrap.SetActive(false);
        m_orbRankWrap.SetActive(false);

        if (EventInfo == null) return;

        if (TopInfo == null) return;

        var items = EventInfo.EventItemList;
        if (items != null && items.Length > 0)
        {
            TreasureEventInfo.SetEventItemTexture(items[0], m_orbTexture);
        }

        m_orbName.text = UIUtil.Format(UIManager.LocalizeKey("ENCOUNTER_TOP_PT_TITLE"), EventInfo.dropItemName);
        m_orbCount.text = EventInfo.totalScore.ToString("n0");

        // Removes widgets left from an earlier fill before new ones are added.
        foreach (var l in m_orbRewardListLocators)
            foreach (Transform t in l)
                Destroy(t.gameObject);

        foreach (Transform t in m_orbRewardLocator)
            Destroy(t.gameObject);

        int rankIndex = 0;
        // Ranking rewards (RankingLower above 0) fill the list locators in order, and the labels
        // keep the message of the last one placed. The first score reward fills the single locator
        // and ends the loop, so the wrap of the last reward handled stays visible.
        if (TopInfo.RewardList.Count > 0)
        {
            foreach (EventCompletionRewardItem rwd in TopInfo.RewardList)
            {
                if (rwd.RankingLower > 0)
                {
                    m_orbScoreWrap.SetActive(false);
                    m_orbRankWrap.SetActive(true);
                }

                DropItem dItem = new DropItem((AssetData.CATEGORY)rwd.AssetCategoryId, rwd.AssetValue, rwd.Message, DropItem.ITEM_STATE.NONE, 0);
                dItem.Num = rwd.AssetNum;
                var data = new Dictionary<string, object> { { "DropItem", dItem }, { "IsMonsterInfoRebirthTab", true }, { "useBgFrame", false } };

                if (rwd.RankingLower > 0)
                {
                    m_orbScoreWrap.SetActive(false);
                    m_orbRankWrap.SetActive(true);
                    // Ranking rewards beyond the number of list locators are skipped, including
                    // their labels.
                    if (rankIndex >= 0 && rankIndex < m_orbRewardListLocators.Length)
                    {
                        var w = UIManager.LoadCommonWidget("DropItemObject", data, m_orbRewardListLocators[rankIndex++]);
                        var drop = w.transform.GetComponent<DropItemObject>();
                        drop.setTouchenabled(true);

                        UIUtil.SetText(m_orbRewardRankMessage, rwd.Message);
                        UIUtil.SetText(m_orbRewardRankRange, UIUtil.ReplaceStr(rwd.DisplayRequiredNum, "\n", string.Empty));
                    }
                }
                else
                {
                    m_orbScoreWrap.SetActive(true);
                    m_orbRankWrap.SetActive(false);
                    var w = UIManager.LoadCommonWidget("DropItemObject", data, m_orbRewardLocator);
                    var drop = w.transform.GetComponent<DropItemObject>();
                    drop.setTouchenabled(true);
                    UIUtil.SetText(m_orbRewardDescription, rwd.Message);
                    UIUtil.SetText(m_orbRewardGetAtCount, string.Format(UIManager.LocalizeKey("ENCOUNTER_REWARD_GET_AT"), rwd.DisplayRequiredNum));

                    break;
                }
            }
        }

        SetupRanking();

        // The next-reward line shows only while more points are needed.
        m_orbNextRewardPoints.gameObject.SetActive(TopInfo.PointsForNextReward > 0);
        m_orbNextRewardPoints.text = UIUtil.Format(UIManager.LocalizeKey("ENCOUNTER_TOP_RANKING_TEXT"), TopInfo.PointsForNextReward);
    }

    private void SetupRanking()
    {
        if (EventInfo == null) return;

        if (TopInfo == null) return;

        // A ranking of 0 or less is shown as no ranking.
        if (TopInfo.EventRanking > 0)
        {
            m_orbCurrentRanking.text = TopInfo.EventRanking.ToString("n0");
            m_orbCurrentRanking.gameObject.SetActive(true);
            m_orbNoRanking.gameObject.SetActive(false);
        }
        else
        {
            m_orbCurrentRanking.gameObject.SetActive(false);
            m_orbNoRanking.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the chest count. The chest icon animates only while at least one chest is held, and
    /// otherwise goes back to its rest pose with zero rotation.
    /// </summary>
    private void SetupTreasure()
    {
        if (EventInfo == null) return;

        if (TopInfo == null) return;

        AssetManager.ItemResources.SetTexture(m_treasureTexture, "chest_1");
        m_treasureCount.text = TopInfo.TreasureBoxCountFormated;
        if (TopInfo.TotalTreasureBoxCount > 0)
        {
            m_treasureAnim.enabled = true;
            m_treasureAnim.PlayForward();
        }
        else
        {
            m_treasureAnim.ResetToBeginning();
            m_treasureAnim.enabled = false;
            m_treasureAnim.transform.localEulerAngles = Vector3.zero;
        }
        // The full balloon shows when the total reaches the maximum or goes past it.
        m_treasureFullBalloon.SetActive(TopInfo.TotalTreasureBoxCount >= TopInfo.MaxTotalTreasureBox);
    }

    /// <summary>
    /// Once the event is no longer valid, turns the boss buttons into a disabled end button and
    /// hides any open level select modal. It runs from Setup and from the timed status check.
    /// </summary>
    private void SetupFinishState()
    {
        if (EventInfo == null) return;

        if (EventInfo.IsValid == true) return;

        if (m_isFinish == true) return;

        m_isFinish = true;

        m_bossJoinBtn.SetActive(false);
        m_bossButtonOffLabel.text = UIManager.LocalizeKey("ENCOUNTER_TOP_END_BUTTON_TEXT");
        m_bossButtonOff.SetActive(true);
        // Turns off the collider so the end button doesn't react to taps.
        if (m_bossButtonOff.collider != null) m_bossButtonOff.collider.enabled = false;
        m_bossButtonChallenge.SetActive(false);

        var modal = UIManager.GetWindowLike("ModalEncounterLevelSelect");
        if (modal != null)
        {
            modal.Hide();
        }
    }

    /// <summary>
    /// Values are stored as ints in prefs, so changing them would change how saved progress is
    /// read.
    /// </summary>
    private enum SubTutoStatus
    {
        None = 0,
        ChallengeStarHelp = 1,
        BossUnlock = 2,
        FullChests = 3,
        GetCharacter = 4,
        Finish = 5,
    }

    /// <summary>
    /// Maps a tutorial state to its slide keys and opens them. Finish and unknown states have no
    /// slides, so the callback runs right away. Slide 7 also carries the event video URL.
    /// </summary>
    private void OpenSubTuto(SubTutoStatus status, Action callback)
    {
        List<List<string>> param = null;
        switch (status)
        {
            case SubTutoStatus.None:
                param = new List<List<string>>
                {
                    new List<string> { "ENCOUNTER_TUTO_1", "Tutorial_Encounter_01" },
                    new List<string> { "ENCOUNTER_TUTO_2", "Tutorial_Encounter_02" },
                    new List<string> { "ENCOUNTER_TUTO_3", "Tutorial_Encounter_03" },
                };
                break;
            case SubTutoStatus.ChallengeStarHelp:
                param = new List<List<string>>
                {
                    new List<string> { "ENCOUNTER_TUTO_4", "Tutorial_Encounter_04" },
                };
                break;
            case SubTutoStatus.BossUnlock:
                param = new List<List<string>>
                {
                    new List<string> { "ENCOUNTER_TUTO_5", "Tutorial_Encounter_05" },
                };
                break;
            case SubTutoStatus.FullChests:
                param = new List<List<string>>
                {
                    new List<string> { "ENCOUNTER_TUTO_6", "Tutorial_Encounter_06" },
                };
                break;
            case SubTutoStatus.GetCharacter:
                param = new List<List<string>>
                {
                    new List<string> { "ENCOUNTER_TUTO_7", "Tutorial_Encounter_07", TopInfo.VideoUrl },
                };
                break;
            case SubTutoStatus.Finish:
            default:
                break;
        }

        // The help slides take the callback, so callers carry on only after the slides close.
        if (param != null)
        {
            UIUtil.OpenSlideHelp(param, callback, AssetManager.Encounter);
        }
        else if (callback != null)
        {
            callback();
        }
    }

    #endregion

    #region Process

    /// <summary>
    /// Marks the screen ready and holds the button lock while any transition ends, waits one more
    /// frame, then releases the lock and changes screen.
    /// </summary>
    IEnumerator _ReturnToWorldMap()
    {
        m_state = UIBase.UIState.READY;
        IsButtonPressed = true;

        while (UIManager.IsInTransition())
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        IsButtonPressed = false;

        UIManager.ChangeScreen("ScreenWorldMap");
    }
#endregion

    #region Update
    /// <summary>
    /// Runs the timer first, then the opening step, then the event check, every frame.
    /// </summary>
    private void Update()
    {
        UpdateTimer();
        UpdateOpening();
        CheckEventStatus();
    }

    /// <summary>
    /// A missing event starts a return at once, even during the opening. Otherwise, after the
    /// opening, every CHECK_INTERVAL seconds a closed event leaves the screen and an invalid one
    /// gets the finished state.
    /// </summary>
    private void CheckEventStatus()
    {
        if (EventInfo == null)
        {
            ReturnToWorldMap();
            return;
        }

        if (IsOpening == true) return;

        m_checkTimer += Time.deltaTime;
        if (m_checkTimer > CHECK_INTERVAL)
        {
            if (EventInfo.IsClosed == true)
            {
                ReturnToWorldMap();
                return;
            }
            else if (EventInfo.IsValid == false)
            {
                SetupFinishState();
            }

            m_checkTimer = 0;
        }
    }

    private void UpdateTimer()
    {
        if (TopAPITimer != null) TopAPITimer += Time.deltaTime;
    }

    /// <summary>
    /// Creates the step at the current index when none is running and initializes it. A step that
    /// is already finished after Initialize moves the index forward in the same frame.
    /// </summary>
    private void UpdateOpening()
    {
        if (IsOpening == false) return;

        if (CurrentOpening == null)
        {
            if (OpeningIndex >= OpeningFactoryList.Count)
            {
                return;
            }

            if (OpeningFactoryList[OpeningIndex] == null) return;

            CurrentOpening = OpeningFactoryList[OpeningIndex](this);
            CurrentOpening.Initialize();
        }

        if (CurrentOpening == null) return;

        CurrentOpening.Update();

        if (CurrentOpening.IsFinish == true)
        {
            CurrentOpening = null;
            OpeningIndex++;
        }
    }
    #endregion

    #region Button Event
    /// <summary>
    /// Takes the lock and opens the level select. If any chest is full, the full-chest tutorial
    /// comes first. The lock is cleared only when the level select closes.
    /// </summary>
    public void OnTapEnter()
    {
        if (EventInfo == null) return;

        if (TopInfo == null) return;

        if (IsButtonPressed) return;
        IsButtonPressed = true;

        if (TopInfo.AnyChestIsFull)
        {
            Action a = () => { OpenConfirm(() => { IsButtonPressed = false; }); };
            OpenSubTuto(SubTutoStatus.FullChests, a);
        }
        else
        {
            OpenConfirm(() => { IsButtonPressed = false; });
        }
    }

    /// <summary>
    /// Passes the current TopInfo to the level select modal and runs the callback when it closes.
    /// </summary>
    private void OpenConfirm(Action callback)
    {
        var viewData = new Dictionary<string, object>();
        viewData.Add("encounterInfo", TopInfo);

        UIManager.ShowModal("ModalEncounterLevelSelect", viewData, x =>
        {
            if (callback != null) callback();
        });
    }

    public void OnTapHelp()
    {
        if (IsButtonPressed) return;
        IsButtonPressed = true;

        OpenHelp(HelpUrl, () => { IsButtonPressed = false; });
    }

    /// <summary>
    /// Opens the given URL in a web window with the event help title.
    /// </summary>
    private void OpenHelp(string url, Action callback)
    {
        var viewData = new Dictionary<string, object>();
        viewData.Add("url", url);
        viewData.Add("title", HelpTitle);

        UIManager.ShowModal("ModalWebWindow", viewData, x =>
        {
            if (callback != null) callback();
        });
    }

    public void OnTapSoulUpgrade()
    {
        if (IsButtonPressed) return;
        IsButtonPressed = true;

        OpenSoulUpgrade(() => { IsButtonPressed = false; });
    }

    /// <summary>
    /// Opens the seed confirmation only when the main monster is owned and below its soul limit. On
    /// close, the monster panel is refreshed before the callback runs.
    /// </summary>
    private void OpenSoulUpgrade(Action callback)
    {
        if (TopInfo == null) return;

        var usermonster = masterDataManager.Instance.userMonster.getMonsterByCategory(TopInfo.MainMonsterCategory);
        if (usermonster == null) return;

        if (usermonster.Souls >= masterDataManager.Instance.getSoulLimit(usermonster.MonsterId)) return;

        Dictionary<string, object> viewData = new Dictionary<string, object>();
        viewData.Add("UserMonster", usermonster);
        UIManager.ShowModal("PopupSoulSeedConfirm", viewData, x =>
        {
            SetMonsterInfo();

            if (callback != null) callback();
        });
    }

    public void OnTapEventRanking()
    {
        if (EventInfo == null) return;

        if (TopInfo == null) return;

        if (IsButtonPressed) return;
        IsButtonPressed = true;

        OpenEventRanking(() => { IsButtonPressed = false; });
    }

    /// <summary>
    /// Sets up the ranking request for this event and its ranking group, then opens the ranking
    /// list with a link to the reward help page.
    /// </summary>
    private void OpenEventRanking(Action callback = null)
    {
        int[] rankingTypes = new int[] { 1 };
        RankingManager.Instance.SetupRequestData(TopInfo.EventId, 22, rankingTypes, 1, 10, 1, 5, 5, (object)TopInfo.EventRankingGroup);
        var dic = new Dictionary<string, object>();
        dic.Add("Title", string.Empty);
        dic.Add("Skip", false);
        dic.Add("useRankingGroupTabs", true);
        dic.Add("rankingRewardUrl", HelpUrl_Reward);
        dic.Add("rankingRewardUrlTitle", HelpTitle);

        UIManager.ShowModal("PopupRankingList", dic, x =>
        {
            if (callback != null) callback();
        });
    }

    public void OnTapRewardList()
    {
        if (EventInfo == null) return;

        if (TopInfo == null) return;

        if (IsButtonPressed) return;
        IsButtonPressed = true;

        // With no full reward list, the reward help page opens instead of the list.
        if (TopInfo.FullRewardList.Count <= 0)
        {
            OpenHelp(HelpUrl_Reward, () => { IsButtonPressed = false; });
        }
        else
        {
            OpenRewardList(() => { IsButtonPressed = false; });
        }
    }

    /// <summary>
    /// Opens the reward list with the player's current score and the event item as its trophy
    /// image, in descending order since IsAsc is false.
    /// </summary>
    private void OpenRewardList(Action callback)
    {
        string title = null;
        int current = 0;
        string format = null;
        string description = null;
        string ascModal = null;
        Texture tropyTexture = null;
        bool asc = false;

        title = UIManager.LocalizeKey("ENCOUNTER_REWARD_TITLE_PT_ACHIEVEMENT");
        current = TopInfo.Score;
        format = UIManager.LocalizeKey("ENCOUNTER_TOP_POINT");
        description = UIManager.LocalizeKey("ENCOUNTER_POINT_GET");
        ascModal = "PopupChampionshipCalendarReward";
        var items = EventInfo.EventItemList;
        if (items != null && items.Length > 0)
        {
            tropyTexture = TreasureEventInfo.GetEventItemTexture(items[0]);
        }

        var data = new Dictionary<string, object>();
        data.Add("Title", title);
        data.Add("RewardType", PopupDivinePalaceReward.RewardType.EncounterScore);
        data.Add("CurrentNum", current);
        data.Add("CurrentNumFormat", format);
        data.Add("rewardList", TopInfo.FullRewardList);
        data.Add("BgTexture", m_bgSkyTexture.mainTexture);
        data.Add("TrophyTexture", tropyTexture);
        data.Add("TrophyTitle", description);
        data.Add("IsAsc", asc);

        UIManager.ShowModal(ascModal, data, x =>
        {
            if (callback != null) callback();
        });
    }

    public void OnTapChest()
    {
        if (IsButtonPressed) return;
        IsButtonPressed = true;

        OpenChestList(() => { IsButtonPressed = false; });
    }

    /// <summary>
    /// After the chest list closes, the callback runs first, then TopInfo is cleared so that the
    /// treasure, point and monster panels reload it from the event data.
    /// </summary>
    private void OpenChestList(Action callback)
    {
        var data = new Dictionary<string, object> { { string.Empty, null } };

        UIManager.ShowModal("ModalEncounterChestList", data, x =>
        {
            if (callback != null) callback();
            TopInfo = null;
            SetupTreasure();
            SetupOrbWindow();
            SetMonsterInfo();
        });
    }

    public void OnTapMonster()
    {
        if (EventInfo == null) return;

        if (TopInfo == null) return;

        if (IsButtonPressed) return;
        IsButtonPressed = true;

        OpenMonsterInfo(() => { IsButtonPressed = false; });
    }

    /// <summary>
    /// Shows the owned main monster's information. Without one, the callback runs at once so the
    /// lock is still released.
    /// </summary>
    private void OpenMonsterInfo(Action callback)
    {
        var usermonster = masterDataManager.Instance.userMonster.getMonsterByCategory(TopInfo.MainMonsterCategory);
        if(usermonster != null)
        {
            var dic = new Dictionary<string, object>();
            dic.Add("monster:userMonsterData", usermonster);
			dic.Add("MonsterPartySelect", true);

			UIManager.ShowModal("ModalMonsterInformation", dic, x =>
            {
                if (callback != null) callback();
            });
        }
        else
        {
            if (callback != null) callback();
        }
    }

    public void OnTapMovie()
    {
        if (TopInfo == null) return;

        if (IsButtonPressed) return;
        IsButtonPressed = true;

        PlayMovie(MoviePlayer.SCREEN_MODE.FULL, () => { IsButtonPressed = false; });
    }

    /// <summary>
    /// An empty video URL just runs the callback. A URL containing ".mp4" plays in the app and runs
    /// the callback when playback ends. Any other URL opens outside the app and runs the callback
    /// right away.
    /// </summary>
    private void PlayMovie(MoviePlayer.SCREEN_MODE mode, Action callback)
    {
        if (string.IsNullOrEmpty(TopInfo.VideoUrl))
        {
            if (callback != null) callback();
            return;
        }

        Debug.Log("Play encounter video: " + TopInfo.VideoUrl);
        if(TopInfo.VideoUrl.Contains(".mp4"))
        {
            MoviePlayer.PlayMovie("http", TopInfo.VideoUrl, null, null, () =>{
                    if (callback != null) callback();
                },
                mode);
        }
        else
        {
            Application.OpenURL(TopInfo.VideoUrl);
            if (callback != null) callback();
        }
    }

    /// <summary>
    /// Opens the multiplayer join list for this event type and releases the lock when it closes.
    /// </summary>
    public void OnTapJoinList()
    {
        if (TopInfo == null) return;

        if (IsButtonPressed) return;
        IsButtonPressed = true;

        OpenJoinList(() => { IsButtonPressed = false; });
    }

    private void OpenJoinList(Action callback)
    {
        var dic = new Dictionary<string, object>();
        dic.Add("eventType", EventData.EVENT_TYPE.ENCOUNTER);

        UIManager.ShowModal("PopupMultiplayerJoin", dic, x =>
        {
            if (callback != null) callback();
        });
    }

    public void OnTapNoBoss()
    {
        if (TopInfo == null) return;

        if (IsButtonPressed) return;
        IsButtonPressed = true;

        OpenNoBoss(() => { IsButtonPressed = false; });
    }

    /// <summary>
    /// Shows the boss unlock tutorial on its own, without changing the saved tutorial state.
    /// </summary>
    private void OpenNoBoss(Action callback)
    {
        OpenSubTuto(SubTutoStatus.BossUnlock, () =>
        {
            if (callback != null) callback();
        });
    }

    public void OnTapExchange()
    {
        if (TopInfo == null) return;

        if (IsButtonPressed) return;
        IsButtonPressed = true;

        OpenExchange(() => { IsButtonPressed = false; });
    }

    /// <summary>
    /// A positive exchange type opens the trade popup for that type. Otherwise the general prize
    /// exchange list opens.
    /// </summary>
    private void OpenExchange(Action callback)
    {
        if (TopInfo.ExchangeType > 0)
        {
            var dic = new Dictionary<string, object>();
            dic.Add("Type", TopInfo.ExchangeType);
            UIManager.ShowModal("PopupTrade", dic, x =>
            {
                if (callback != null) callback();
            });
        }
        else
        {
            var dic = new Dictionary<string, object>();
            UIManager.ShowModal("ModalPrizeExchangeList", dic, x =>
            {
                if (callback != null) callback();
            });
        }
    }

    #endregion

    #region Animation
    private void StartIntroAnimation()
    {
        StartCoroutine(_StartIntroAnimation());
    }

    /// <summary>
    /// Waits until the end of the frame, then replays the open animation from the start. This
    /// follows the pose sampled in OpeningPreSetup.
    /// </summary>
    private IEnumerator _StartIntroAnimation()
    {
        yield return new WaitForEndOfFrame();
        m_animation.enabled = true;
        m_animation.Stop();
        m_animation.Play("EncounterTopOpen");
    }
    #endregion
}
