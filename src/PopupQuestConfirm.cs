/*
 * Holds the scene references, cached runtime state and small derived properties of a
 * quest-confirmation popup window built on UIWindow. Inspector-assigned objects (banners, life
 * labels, drop-booster widgets, difficulty and entry-limit parts) sit beside private flags,
 * indices, textures and counters that keep their values between calls. The properties derive
 * answers from this state. m_isUseItem and m_itemNumBelow derive from UseItemCount and
 * ItemNumBelowList. IsSiren requires m_stageData to have been assigned first, and HasForcePopup
 * clears its one-shot flag when read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PopupQuestConfirm : UIWindow
{
    #region setting field

    private Header m_header;


    [SerializeField]
    private UITexture HintBannerMonsterIcon;
    [SerializeField]
    private GameObject[] BackgroundList;
    [SerializeField]
    private GameObject[] WrapperList;
    [SerializeField]
    private GameObject[] LifeBarList;
    [SerializeField]
    private GameObject InfoBoard;
    [SerializeField]
    private GameObject QuestStartBtn;
    [SerializeField]
    private GameObject PartyContainer;
    [SerializeField]
    private List<GameObject> AttributeHolders;
    [SerializeField]
    private List<GameObject> AttributeBack;
    [SerializeField]
    private GameObject[] SubButtonContainers;
    [SerializeField]
    private GameObject[] LobiButtonList;
    [SerializeField]
    private GameObject[] LobiButtonListCampaign;
    [SerializeField]
    private GameObject[] ButtonContainer;
    [SerializeField]
    private GameObject[] BottomButtonContainer;

    [SerializeField]
    private SwipeRotation m_swipeRotation;
    [SerializeField]
    private UIPanel m_swipeRotationPanel;    //塔用

    [SerializeField]
    private GameObject ItemGetContainer;    //ドロップ情報表示用

    [SerializeField]
    private GameObject[] TutorialHelper;    //チュートリアル中はボタンを隠す為

    [SerializeField]
    private GameObject DailyDropArea;   //日替わりドロップ表示エリア

    // イベント用
    [SerializeField]
    private GameObject InEventBanner;
    
    // 挑戦クエスト用
    [SerializeField] private GameObject m_challengeButton;  // イベントバナー位置にあるボタン
    [SerializeField] private GameObject[] m_challengeStars; // 挑戦クエストの必要星数（最大３星なのでここも最大３つ）
    
    // シリーズモードドロップ用の新UI関連
    [SerializeField]
    private UILabel m_soloPlayDrop;
    [SerializeField]
    private UILabel m_multiPlayDrop;
    [SerializeField]
    private Animation m_soloBtnAnim;
    [SerializeField]
    private Animation m_multiBtnAnim; 
    [HeaderAttribute("For DropBooster")]
    [SerializeField] private GameObject[] m_dropBoostRoot;

    [SerializeField] private GameObject[] m_dropBoostBtn;
	[SerializeField] private GameObject[] m_dropBoostUseIcon;   /// ブースターアイテム使用数を表示するアイコン
	[SerializeField] private GameObject[] m_dropBoostIcon;      /// ドロップブースターのイメージ
	[SerializeField] private GameObject[] m_towerItemIcon;
    [SerializeField] private UILabel[] m_dropBoostRibbon;
    [SerializeField] private GameObject m_dropBoostOnObj;
    [SerializeField] private GameObject m_dropBoostOffObj;
    [SerializeField] private UILabel m_dropBoostLabel;
    [SerializeField] private TweenScale m_dropLabelTween;
    [SerializeField] private UILabel m_dropBoostLabel2;

    [HeaderAttribute("For LifeLabel one")]
    [SerializeField]
    private UILabel m_Life_SingleLabel;
    [SerializeField]
    private GameObject m_Life_PluralLabel;
    [SerializeField]
    private UILabel[] m_Life_PluralLabelList;

    [HeaderAttribute("For LifeLabel two")]
    [SerializeField]
    private UILabel m_Life2_S_SingleLabel;
    [SerializeField]
    private GameObject m_Life2_S_PluralLabel;
    [SerializeField]
    private UILabel[] m_Life2_S_PluralLabelList;
    [SerializeField]
    private UILabel m_Life2_M_SingleLabel;
    [SerializeField]
    private GameObject m_Life2_M_PluralLabel;
    [SerializeField]
    private UILabel[] m_Life2_M_PluralLabelList;

    [HeaderAttribute("For Seasonal")]
    [SerializeField]
    private GameObject m_ExEpisodeObj;

    [HeaderAttribute("For BreakBattle")]
    [SerializeField]
    private GameObject m_BreakSoloObj;
    [SerializeField]
    private GameObject m_BreakMultiObj;

    /// <summary>
    /// Starts at 0, pointing at the first entry of m_messageList_single. m_messageListIndex_multi
    /// does the same for the multiplayer list.
    /// </summary>
    private int m_messageListIndex_single = 0;
    [SerializeField]
    private List<StageMessage> m_messageList_single = new List<StageMessage>();  //複数メッセージ管理  
    private int m_messageListIndex_multi = 0;
    [SerializeField]
    private List<StageMessage> m_messageList_multi = new List<StageMessage>();  //複数メッセージ管理    
    private GameObject m_multiRibon;
    private GameObject m_multiBrotherIcon;
    private GameObject m_multiNormalIcon;
    private UILabel m_multiButtonLabel;
    private MapObject m_mapObject;

    private UILabel m_questTitle;

    //---↓widget回りの変数
    private WidgetItemGet m_widgetItem;
    private WorldEventDifficultyInfo m_difficultyInfo;  //難易度選択情報.
    private WorldTowerEventInfo m_towerEventInfo;  //タワーイベント情報.
    /// <summary>
    /// Created empty rather than left null, so code can add to it without a null check.
    /// </summary>
    private List<ROTATION_OBJECT> m_rotationObjects = new List<ROTATION_OBJECT>();
    //---↑widget回りの変数

    // ドロップブースター関連
    private BoostItemStatus m_boostStatus;
	//-----
    private const string SLIDE_BANNER_INVITE = "Bnr_QuestEvent_000";
    private const string SLIDE_BANNER_EXCP   = "Bnr_QuestEvent_001";
    private const string SLIDE_BANNER_GUILD  = "Bnr_QuestEvent_002";
    private const string SLIDE_BANNER_EXCARD1 = "Bnr_QuestEvent_003";
    private const string SLIDE_BANNER_EXCARD2 = "Bnr_QuestEvent_004";
    private const string SLIDE_BANNER_ARTIFACT  = "Bnr_QuestEvent_005";
    private const string SLIDE_BANNER_INVITE_WEAPON = "Bnr_QuestEvent_008";
    private const string SLIDE_BANNER_COMEBACK = "Bnr_QuestEvent_009";
    /// <summary>
    /// Unlike the fixed banner names above, this one has a {0} placeholder and is a composite
    /// format string. Formatting it with 12 gives Bnr_QuestEvent_12, with no zero padding unless
    /// the argument or a format specifier supplies it.
    /// </summary>
    private const string SLIDE_BANNER_EVENT = "Bnr_QuestEvent_{0}";
    private const string SLIDE_BANNER_GET_BONUS_MONSTER = "Bnr_QuestEvent_010";
    /// <summary>
    /// The only public constant here, so other classes can read this path. As a const, its value is
    /// compiled into any code that uses it.
    /// </summary>
    public const string FRIEND_BANNER_PATH = "Images/Event/FriendBanner/1/FriendBanner";
    /// <summary>
    /// Declared static rather than const, so it is one mutable field shared by every instance of
    /// the popup.
    /// </summary>
    private static int STAGE_ID_CHAOS_DRAGON = 122;

    private UITexture m_loadButtomMonsterTex;
    private int m_loadButtomMonsterTexId = 0;

    /// <summary>
    /// Starts at -1 rather than the int default of 0.
    /// </summary>
    private int m_currentDungeonID = -1;


    private bool m_isAdviceGalnovo = false;    //AdviceGumiするかしないか
    private bool m_showMultiRibon = false;
    private bool m_isPartyEmpty = false;    //パーティに誰もいないならtrueにしておく    
    private bool m_isShowPartyHint = false; //パーティヒントを表示したかどうか
    private bool m_transTutorial = false;   //チュートリアルを遷移したかどうか

    //今のパーティ
    private int m_currentPartyIndex = 0;

    private bool m_eventRibon;

    private bool m_isSingle;        //ソロクエストなのかどうか.

    private WorldEventInfo m_eventInfo;

    private string TitleInfo = string.Empty;
    [SerializeField]
    private UILabel m_ordealRestLabel;
    private int m_lastDispTime;
    private List<WorldStageRequirementItem> ItemNumBelowList = new List<WorldStageRequirementItem>();
    /// <summary>
    /// True only when the list exists and holds at least one entry. The list starts empty, so this
    /// is false until items are added, and the null check keeps it false if the field is later set
    /// to null.
    /// </summary>
    private bool m_itemNumBelow { get { return (ItemNumBelowList != null && ItemNumBelowList.Count > 0); } }
    /// <summary>
    /// True only for a positive UseItemCount. With the initial value 0 it is false, and a negative
    /// count would also read as false.
    /// </summary>
    private bool m_isUseItem { get { return 0 < UseItemCount; } }

    private CampaignListItem m_confirmCampaign;
    private EventListItem m_confirmEvent;
    private TreasureEventInfo m_confirmTreasureEvent;
    private UnityEngine.Texture m_friendInviteTexture;
    private UnityEngine.Texture m_guildTexture;
    private UnityEngine.Texture m_campaignTexture;
    private UnityEngine.Texture m_eventBannerTexture;
    private UnityEngine.Texture m_treasureBannerTexture;

    private UnityEngine.Texture m_expCardTexture;
    private UnityEngine.Texture m_bannerAbilityCard;
    private UnityEngine.Texture m_comebackTexture;
    private UnityEngine.Texture m_getBonusMonsterTex;

    private int m_existExpCardBanner;
    private TUTORIAL_STATUS m_tutorialStatus = TUTORIAL_STATUS.NONE;

    //遷移後のモード
    private SELECT_PLAYMODE m_selectMode = SELECT_PLAYMODE.NONE;

    private bool m_isPeriodOver = false;  //期間が終わってたらtrueにしておく

    //新UI動かすかどうか調べる為の変数
    private BUTTON_EFFECT_TYPE m_soloBtnEff = BUTTON_EFFECT_TYPE.NONE;
    private BUTTON_EFFECT_TYPE m_soloBtnEffNext = BUTTON_EFFECT_TYPE.NONE;
    private BUTTON_EFFECT_TYPE m_multiBtnEff = BUTTON_EFFECT_TYPE.NONE;
    private BUTTON_EFFECT_TYPE m_multiBtnEffNext = BUTTON_EFFECT_TYPE.NONE;
    /// <summary>
    /// Stays null until stage data is assigned. IsSiren dereferences it, so that property must not
    /// be read before assignment.
    /// </summary>
    private WorldStageMasterData m_stageData = null;

    private bool m_showMonsterCheckDialog = false;

    private bool m_isPreloadInit = false;

    //ドロップブースターを使ったかどうかしらべる用
    private bool m_usedBooster = false;

    private bool m_myMonsterMissionCheckStop = false;

    /// <summary>
    /// The count behind m_isUseItem. For example, 0 makes it false, and 2 makes it true.
    /// </summary>
    private int UseItemCount = 0;

    private int DungeonID;
    private int Attr;
    private int EmblemAttr;
    private int m_worldEventId = 0;    

    private bool m_waitingForResponse = false;
    
    private TutorialOverlayManager TOM = null;

    private bool m_isTutorial = false;
    private bool m_isAdviceGumi = false;    // SetBottonButtonView found a boss (advice) stage

    [SerializeField]
    private GameObject CloseButton;    //クエスト確認画面を閉じるボタン
    private UILabel Wavenum;

    private int MultiPartyIndex;

    private PageIndicator PartyIndicator;

    [SerializeField]
    private Vector2[] PartyIndicatorPosition;

    [SerializeField]
    private UILabel ConsumeStamina;
    [SerializeField]
    private UILabel AreaName;

    private WidgetQuestPartyContainer WQPC;

    [SerializeField]
    private Color InFeverTextColor;
    [SerializeField]
    private Color NoFeverTextColor;

    private bool IsCached = false;
    private bool IsBorgIsland = false;

    private bool m_Single_firstQuest = false;
    private bool m_Multi_firstQuest = false;

    private CampaignListItem m_lifeCampaign;

    private bool m_rankingLoaded = false;
    private bool m_isRetrievingRanking = false;
    [SerializeField]
    private Transform m_rankingWidgetLocator;
    private ListPartQuestRankingUserInfo m_rankingWidget;
    private GameObject m_gameObject;
    private int m_uniqueDisplayCount;
    private UILabel singleLife;
    private UILabel multiLife;
    private int m_boosterMultiRate;
    private int m_multiDropRate;
    private bool m_playButtonSELock;
    [SerializeField]
    private UILabel m_diffLabel;
    [SerializeField]
    private UISprite m_diffBackSp;
    private bool m_showRewardFlag;

    [HeaderAttribute("#=#=# EasyDropInfo Obj")]
    [SerializeField]
    private GameObject m_itemGetContainerGauge;
    [SerializeField]
    private UILabel m_getMeaageLabel;
    [SerializeField]
    private UILabel m_currentLabel;
    [SerializeField]
    private UILabel m_maxLabel;
    [SerializeField]
    private UIProgressBar m_currentGauge;
    [SerializeField]
    private GameObject m_monsterObj;

    private int limitTryStartMultiPlay;
    #endregion

    //サブポップアップ
    [Header("SubPop")]
    [SerializeField]
    private GameObject m_subPopAdventBossCapture = null;
    [SerializeField]
    private GameObject m_rootWidgetAdventBossCapture = null;
    [SerializeField]
    private UIPanel[] m_relatedSubPopAdventBossPanel = null;
    [SerializeField]
    private UIScrollView m_sclViewSubPopAdventBoss = null;

    [Header("EntryLimit")]
    [SerializeField]
    private GameObject EntryLimitButton;
    [SerializeField]
    private GameObject EntryLimitOK;
    [SerializeField]
    private GameObject EntryLimitNG;
    
    private UIBase m_loadedSubPopWidget;

    /// <summary>
    /// Read-only view of m_isPeriodOver. Outside code can check the flag but only this class can
    /// change it.
    /// </summary>
    public bool IsPeriodOver
    {
        get { return m_isPeriodOver; }
    }

    private bool IsRetry
    {
        // Looked up afresh on every read from m_data under the key "IsRetry", with false passed as
        // the default. A missing entry therefore counts as not a retry.
        get { return UIUtil.GetData<bool>(m_data, "IsRetry", false); }
    }
    #region IsSiren
    private bool IsSiren
    {
        get
        {
            // The assert flags an unset m_stageData during debugging. The next line dereferences
            // m_stageData either way.
            DebugEx.Assert(m_stageData != null, "m_stageDataが未セット");
            // Only the two stage types 2 and 10 count. For example, Type 10 gives true, and Type 3
            // gives false.
            return (m_stageData.Type == 2) || (m_stageData.Type == 10);
        }
    }
    #endregion

    #region IsArtifactActive
    private bool IsArtifactActive
    {
        get
        {
            // Queries the artifact manager on every read, so the answer tracks its current state
            // rather than a cached value.
            var gachaEffect = Singleton<ArtifactManager>.Instance.CheckGachable();
            // Only GACHABLE.ALLOW makes the property true. Every other result of CheckGachable
            // falls through to false.
            if (gachaEffect == ArtifactManager.GACHABLE.ALLOW)
                return true;

            return false;
        }
    }
    #endregion

    #region m_HasForcePopup

    /// <summary>
    /// m_HasForcePopup is a one-shot request consumed by the HasForcePopup getter.
    /// m_isVipCardPopFlg is never cleared by that getter and keeps forcing true while set.
    /// </summary>
    private bool m_HasForcePopup = false;
    private bool m_isVipCardPopFlg = false;

    /// <summary>
    /// Reading this property can change state. With m_isVipCardPopFlg false, setting it to true
    /// makes the next read return true and reset the flag, so a second read returns false. The
    /// setter writes only m_HasForcePopup, so assigning false cancels a pending request but cannot
    /// override the VIP flag.
    /// </summary>
    private bool HasForcePopup
    {
        get
        {
            // Checked first. While the VIP flag is true, every read returns true and leaves
            // m_HasForcePopup untouched, so a pending one-shot request is still there after the
            // VIP flag is cleared.
            if (m_isVipCardPopFlg)
                return true;

            // Clearing the flag before returning makes the request fire once. Without the reset,
            // every later read would keep reporting a forced popup.
            if (m_HasForcePopup)
            {
                m_HasForcePopup = false;
                return true;
            }
            return false;
        }

        set
        {
            m_HasForcePopup = value;
        }
    }

    #endregion
}
