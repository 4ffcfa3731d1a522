/*
 * Drives the stage-clear result window from the dungeon result data through to a chain of
 * follow-up popups. Initialize builds m_info (MakeResultInfo, or MakeTestResultInfo in test mode)
 * and then calls ShowUI, which fills up to four monster boxes and sets mState to
 * MONSTER_ANIMATION_START. From there Update steps through the phases in order: monster EXP
 * gauges, an optional awaken-rate bonus, the player rank bar, a wait for a tap, then the
 * StartBonusItemAnimation coroutine, which hides the window at the end. Coroutines, iTween
 * callbacks and DialogTapped share mState and the monsterAnimationFinished flag, and a tap skips
 * the current phase. While the shop window is open, m_purchaseWindowOpened blocks taps and holds
 * back the rank phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalStageClear : UIWindow
{
	#region Editor Settings
	/// <summary>
	/// Seconds StartMonsterAnimation waits before it shows any bonus icon.
	/// </summary>
	[SerializeField] private float m_AnimationStartDelay	= 0.3f;
	/// <summary>
	/// Pause after an EXP-campaign or enhance-campaign icon appears, before the card bonus step
	/// runs.
	/// </summary>
	[SerializeField] private float m_AnimationIconDelay		= 0.7f;
	/// <summary>
	/// Delay between a bonus icon appearing and its drop sound playing; it runs in its own
	/// coroutine, so it does not hold up the sequence.
	/// </summary>
	[SerializeField] private float m_AnimationIconSoundDelay = 0.5f;
	/// <summary>
	/// Pause after the EXP texts are set and before the first gauge pass starts.
	/// </summary>
	[SerializeField] private float m_AnimationMonsterDelay	= 1.0f;

	/// <summary>
	/// This value has two uses. Update loads it into m_monsterAnimationTime when the monster phase
	/// starts, and while that timer is above zero a tap cannot cancel the phase if any slot gained
	/// at least EXP_BIG_RESULT. StartBonusItemAnimation also waits this long before its first popup
	/// when such a large gain exists.
	/// </summary>
	private const float MONSTER_ANIMATION_SKIPPABLE_TIME = 2.0f;
	#endregion
	#region UnitySide
	// Inspector
	[SerializeField] private WidgetPlayerExpBar playerExpBar;
	/// <summary>
	/// m_bgNormal and m_bgBonus are switched as a pair in ShowUI: the bonus background shows only
	/// when elementalCardBoost is above zero.
	/// </summary>
	[SerializeField] private GameObject m_bgNormal;
	[SerializeField] private GameObject m_bgBonus;
	[SerializeField] private GameObject m_bonusBanner;
	/// <summary>
	/// The purchase banners show only outside the tutorial and when no card boost applies. After a
	/// card is bought, OnClick_CardPurchase greys them out.
	/// </summary>
	[SerializeField] private GameObject m_cardPurchaseHolder;
	[SerializeField] private GameObject m_cardNextTime;
	[SerializeField] private GameObject m_borgIcon;
	[SerializeField] private GameObject m_expCampaignIcon;
	[SerializeField] private GameObject m_totalExpHolder;
	[SerializeField] private UILabel m_totalExpBonusLabel;
	/// <summary>
	/// Every label in this array gets the same campaign-rate text. The localisation key depends on
	/// whether a card boost is also active.
	/// </summary>
	[SerializeField] private UILabel[] m_campaignSubLabels;
	[SerializeField] private GameObject m_beginnerTitle; 
	[SerializeField] private GameObject m_beginnerBadge; 

	// Texts & Values
	private bool monsterAnimationFinished = false;
	/// <summary>
	/// These arrays hold per-slot level, attack and HP gains, added to on each level-up pass of the
	/// gauge animation. A level gain of more than one also removes the delay before the drop
	/// animation.
	/// </summary>
	private int[] lvDiff = new int[4] { 0, 0, 0, 0 };
	private int[] atkDiff = new int[4] { 0, 0, 0, 0 };
	private int[] hpDiff = new int[4] { 0, 0, 0, 0 };
	/// <summary>
	/// Number of gauge passes still to run for each slot. The original count is kept apart so the
	/// gained EXP can be split evenly across the passes for the running counter.
	/// </summary>
	private int[] m_monsterLoopTimes = new int[4] { 0, 0, 0, 0 };
	private int[] m_monsterLoopTimesOriginal = new int[4] { 0, 0, 0, 0 };
	/// <summary>
	/// Gauge value when the current pass began, recorded in the tween's onstart. It is the base of
	/// the progress ratio inside the pass.
	/// </summary>
	private float[] m_monsterLoopStartValue = new float[4] { 0.0f, 0.0f, 0.0f, 0.0f };
	/// <summary>
	/// Fill ratio the last pass stops at, meaning the leftover EXP inside the final level. It is 0
	/// when the monster ends at max level.
	/// </summary>
	private float[] monsterFinalRatios = new float[4] { 0.0f, 0.0f, 0.0f, 0.0f };
	/// <summary>
	/// Seconds a full 0→1 pass takes; shorter passes take a proportional share of it.
	/// </summary>
	private float monsterGaugeTime = 1.0f;

	/// <summary>
	/// Awaken-rate values in percent. The awaken phase runs only when both the bonus point and the
	/// after value are above zero; the before value is parsed from the first monster when that
	/// phase starts.
	/// </summary>
	private float m_beforeAwakenBonus;
	private float m_awakenBonusPoint;
	private float m_afterAwakenBonus;

	/// <summary>
	/// Per-slot animation progress. NONE means the first pass has not started (the jump animation
	/// has not played yet), RUNNING means passes are under way, and END means the slot is done.
	/// DialogTapped uses this to decide how to finish each slot.
	/// </summary>
	private MONSTER_ANIMATION_STATE[] monsterAnimationState = new MONSTER_ANIMATION_STATE[4] { MONSTER_ANIMATION_STATE.NONE, MONSTER_ANIMATION_STATE.NONE, MONSTER_ANIMATION_STATE.NONE, MONSTER_ANIMATION_STATE.NONE };
	private bool[] monsterReachsMaxLevel = new bool[4] { false, false, false, false };
	/// <summary>
	/// Monsters shown in the four boxes, filled by ShowUI. A null entry is an empty box, and every
	/// loop over the slots skips it.
	/// </summary>
	private userMonsterData[] member = new userMonsterData[4];
	private StageResultInfoForUI m_info;
	private WorldStageMasterData worldStageMastrData;
	/// <summary>
	/// Typing speed for ShowTextAnimation. The total duration is the message length times this
	/// value, so a 200-character message types out in 2 seconds.
	/// </summary>
	private float secondsPerCharacter = 0.01f;
	/// <summary>
	/// Completion flag polled by StartBonusItemAnimation. It is set from a text-animation callback
	/// or a modal's close callback, and is cleared before each new wait.
	/// </summary>
	private bool rewardTextAnimationEnds;

	private UILabel comStageName;

	private UILabel comWorldName;

	private BoxCollider comTapAreaCollider;

	/// <summary>
	/// Non-hidden rewards. They are listed in the reward-list popup and scanned for evolution
	/// materials.
	/// </summary>
	private List<ResultItem> resultItemList = new List<ResultItem>();
	/// <summary>
	/// Mana entries; their DisplayName values, one per line, form the message text of the mana
	/// popup.
	/// </summary>
	private List<ResultItem> resultManaList = new List<ResultItem>();
	/// <summary>
	/// Drops whose prize category is EVENT. They are kept apart from resultItemList and shown in
	/// their own popup.
	/// </summary>
	private List<ResultItem> resultEventResultList = new List<ResultItem>();
	private List<ExtraRewardArtifact> resultExtraRewardArtifactList = new List<ExtraRewardArtifact>();
	private List<ExtraRewardWeapon> resultExtraRewardWeaponList = new List<ExtraRewardWeapon>();

	// Prefab
	private GameObject[] goMonsterBox = new GameObject[4];
	/// <summary>
	/// These per-slot widget arrays are indexed by box number 0–3 and filled once in Awake from
	/// fixed child paths.
	/// </summary>
	private UITexture[] comMonsterIcons = new UITexture[4];
	private UISprite[] comMonsterBorders = new UISprite[4];
	private UISprite[] comMonsterAwakens = new UISprite[4];
	private UITexture[] comMonsterPics = new UITexture[4];
	private UIProgressBar[] comExpGauge = new UIProgressBar[4];
	private UILabel[] comMonsterLevel = new UILabel[4];
	private UILabel[] comMonsterLevelDiff = new UILabel[4];
	private UILabel[] comMonsterHP = new UILabel[4];
	private UILabel[] comMonsterHPDiff = new UILabel[4];
	private UILabel[] comMonsterATK = new UILabel[4];
	private UILabel[] comMonsterATKDiff = new UILabel[4];
	private UILabel[] m_comMonsterEXPDiff = new UILabel[4];
	private UILabel[] m_comMonsterEXPDiffLarge = new UILabel[4];
	private UILabel[] m_comMonsterEXPBonusLabel = new UILabel[4];
	private UILabel[] comMonsterEXP = new UILabel[4];
	private UILabel[] comMonsterEXPTitle = new UILabel[4];
	private UILabel[] comMonsterEXPNext = new UILabel[4];
	private GameObject[] goMonsterLevelUpTexts = new GameObject[4];
	private GameObject[] goMonsterLevelMaxTexts = new GameObject[4];
	private ParticleSystem[] psMonsterLevelUpEffects = new ParticleSystem[4];
	private ParticleSystem[] psMonsterLevelUpEffectsLarge = new ParticleSystem[4];

	[SerializeField] private GameObject goCardBonus;

	[SerializeField] private UIPanel comEffectPanel;

	[SerializeField] private UIPanel bgPanel;
	#endregion

	#region Unity lifecycle functions

	/// <summary>
	/// Looks up every widget by its path under the "Wrap" child. Each path must exist, because the
	/// found transform is used directly. Diff labels, the EXP title, level-up texts, level-max
	/// texts, effects and the large monster picture all start hidden, so only the animation or a
	/// skip can reveal them.
	/// </summary>
	private void Awake()
	{
		UnityEngine.Transform trans = transform.FindChild("Wrap");
		comStageName = trans.FindChild("StageName/StageName").GetComponent<UILabel>();
		comWorldName = trans.FindChild("StageName/WorldName").GetComponent<UILabel>();

		// Boxes are named box_QuestMonster0 through box_QuestMonster3, matching the slot index
		// used by every per-slot array.
		for (int i = 0; i < 4; i++)
		{
			goMonsterBox[i] = trans.FindChild("box_QuestMonster" + i).gameObject;
			comMonsterIcons[i] = trans.FindChild("box_QuestMonster" + i + "/MonsterIcon").GetComponent<UITexture>();
			comMonsterBorders[i] = trans.FindChild("box_QuestMonster" + i + "/MonsterBorder").GetComponent<UISprite>();
			comMonsterAwakens[i] = trans.FindChild("box_QuestMonster" + i + "/MonsterAwaken").GetComponent<UISprite>();
			comMonsterPics[i] = trans.FindChild("box_QuestMonster" + i + "/MonsterTexture").GetComponent<UITexture>();
			UIUtil.SetActive(comMonsterPics[i], false);
			comExpGauge[i] = trans.FindChild("box_QuestMonster" + i + "/ExpBarBG/ExpBar").GetComponent<UIProgressBar>();
			comMonsterLevel[i] = trans.FindChild("box_QuestMonster" + i + "/L_LvNum").GetComponent<UILabel>();
			comMonsterLevelDiff[i] = trans.FindChild("box_QuestMonster" + i + "/L_LVDiff").GetComponent<UILabel>();
			comMonsterHP[i] = trans.FindChild("box_QuestMonster" + i + "/L_HPNum").GetComponent<UILabel>();
			comMonsterATK[i] = trans.FindChild("box_QuestMonster" + i + "/L_ATKNum").GetComponent<UILabel>();
			comMonsterEXP[i] = trans.FindChild("box_QuestMonster" + i + "/L_EXPNum").GetComponent<UILabel>();
			comMonsterEXPTitle[i] = trans.FindChild("box_QuestMonster" + i + "/L_EXP").GetComponent<UILabel>();
			comMonsterHPDiff[i] = trans.FindChild("box_QuestMonster" + i + "/L_HPDiff").GetComponent<UILabel>();
			comMonsterATKDiff[i] = trans.FindChild("box_QuestMonster" + i + "/L_ATKDiff").GetComponent<UILabel>();
			m_comMonsterEXPDiff[i] = trans.FindChild("box_QuestMonster" + i + "/L_EXPDiff").GetComponent<UILabel>();
			m_comMonsterEXPDiffLarge[i] = trans.FindChild("box_QuestMonster" + i + "/L_EXPDiff_Large").GetComponent<UILabel>();
			m_comMonsterEXPBonusLabel[i] = trans.FindChild("box_QuestMonster" + i + "/L_EXP_Action").GetComponent<UILabel>();
			comMonsterEXPNext[i] = trans.FindChild("box_QuestMonster" + i + "/L_EXPNext").GetComponent<UILabel>();
			UIUtil.SetActive(comMonsterHPDiff[i], false);
			UIUtil.SetActive(comMonsterEXPTitle[i], false);
			UIUtil.SetActive(comMonsterATKDiff[i], false);
			UIUtil.SetActive(m_comMonsterEXPDiff[i], false);
			UIUtil.SetActive(m_comMonsterEXPDiffLarge[i], false);
			UIUtil.SetActive(m_comMonsterEXPBonusLabel[i], false);
			UIUtil.SetActive(comMonsterLevelDiff[i], false);
			goMonsterLevelUpTexts[i] = trans.FindChild("box_QuestMonster" + i + "/LevelUpTextEffect").gameObject;
			UIUtil.SetActive(goMonsterLevelUpTexts[i], false);
			goMonsterLevelMaxTexts[i] = trans.FindChild("box_QuestMonster" + i + "/LevelMaxText").gameObject;
			UIUtil.SetActive(goMonsterLevelMaxTexts[i], false);
			// The level-up effect has a normal and a large variant. Which one plays depends on
			// whether the slot's gain reaches EXP_BIG_RESULT.
			psMonsterLevelUpEffects[i] = trans.FindChild("box_QuestMonster" + i + "/LevelUpEffect").particleSystem;
			psMonsterLevelUpEffectsLarge[i] = trans.FindChild("box_QuestMonster" + i + "/LevelUpEffect_Large").particleSystem;
			UIUtil.SetActive(psMonsterLevelUpEffects[i], false);
			UIUtil.SetActive(psMonsterLevelUpEffectsLarge[i], false);
		}

		// The tap area's collider is turned off after the TAP_WAITING tap has been handled, so
		// later taps on it do nothing.
		comTapAreaCollider = trans.FindChild("TapArea").GetComponent<BoxCollider>();
		
	}
	
	#endregion
	#region Button actions

	/// <summary>
	/// The trouble-report button stays hidden until the window's opening animation ends, and hides
	/// again once a report is sent.
	/// </summary>
	[SerializeField]
	private GameObject m_ReportTroubleButtonObj;
	[SerializeField]
	private GameObject m_awakenBonus;
	/// <summary>
	/// MakeResultInfo turns on the normal set of these objects when exactly one EXP bonus applies,
	/// and the large set when two or more apply.
	/// </summary>
	[SerializeField]
	private GameObject[] m_expBonusObject;
	[SerializeField]
	private GameObject[] m_expBonusObject_Large;

	[SerializeField]
	private GameObject m_userRankGaugeObj;
	[SerializeField]
	private GameObject m_btnCloseCenter;
	[SerializeField]
	private GameObject m_btnCloseLeft;

	[Header("For Guild")]
	[SerializeField]
	private GameObject m_multiPlayerObj;
	[SerializeField]
	private GameObject[] m_rootWidgetMultiPlayerList;
	[SerializeField]
	private UILabel m_multiPlayerTitleLabel;
	[SerializeField]
	private GameObject m_btnGuildCreate;
	[SerializeField]
	private GameObject m_guildCreateEffect;
	[SerializeField]
	private GameObject m_withPlayersTitleObj;

	/// <summary>
	/// Created in ShowUI only when the multiplayer section is used. It is hidden while the shop or
	/// the guild-edit popup is open and destroyed by name in Hide, so null checks guard every use.
	/// </summary>
	private MultiPlayerBtnOverlay m_mpbOverlay;

	/// <summary>
	/// Chooses the multiplayer title key and the overlay's mode. NONE is an alias of UNKNOWN, so
	/// both share the value 0, and SetMultiPlayerTitleLabel gives them no key.
	/// </summary>
	public enum GUILD_VIEW_TYPE
	{
		UNKNOWN,
		DEFAULT,
		INVITE,
		JOIN,
		NONE = UNKNOWN,
	}

	/// <summary>
	/// Opens the shop at the card category. The flag check stops a second shop from opening, and
	/// the same onFinished delegate is passed for both shop callbacks. When the shop closes, the
	/// flag clears and the overlay returns. If the player now holds a valid card, the "next time"
	/// note shows and both banners are greyed and disabled, so they cannot be pressed again.
	/// </summary>
	public void OnClick_CardPurchase()
	{
		if (m_purchaseWindowOpened)
		{
			return;
		}

		// コールバック
		System.Action onFinished = delegate()
		{
			// 購入ウインドウのフラグオフ
			m_purchaseWindowOpened = false;

			if (m_mpbOverlay != null)
			{
				m_mpbOverlay.SetActive(true);
			}

			// Unity's overloaded == reports a destroyed object as null, so a shop that closes
			// after this window is gone stops here before touching any widget.
			if (gameObject == null)
			{
				return;
			}

			VipData data = masterDataManager.Instance.userDataInfo.Vip;
			if (data != null && data.IsValid)
			{
				// Banners are disabled only if a card record exists for the current ticket type; a
				// valid VIP entry alone is not enough.
				VipCardData vipCardData = masterDataManager.Instance.userDataInfo.Vip.GetCard(masterDataManager.Instance.userDataInfo.Vip.TicketType);
				if (vipCardData != null)
				{
					m_cardNextTime.SetActive(true);
					UnityEngine.Transform firstBanner = m_cardPurchaseHolder.transform.FindChild("Bnr_1");
					UnityEngine.Transform secondBanner = m_cardPurchaseHolder.transform.FindChild("Bnr_2");
					if (firstBanner != null)
					{
						firstBanner.GetComponent<UIButton>().enabled = false;
						UISprite firstBannerSprite = firstBanner.GetComponent<UISprite>();
						// Darkening the sprite to RGB 60 and disabling both the button and the
						// press tween make the banner look and act inert.
						firstBannerSprite.color = new Color32(60, 60, 60, 0xff);
						firstBanner.GetComponent<UIPlayTween>().enabled = false;
					}
					if (secondBanner != null)
					{
						secondBanner.GetComponent<UIButton>().enabled = false;
						UISprite secondBannerSprite = secondBanner.GetComponent<UISprite>();
						secondBannerSprite.color = new Color32(60, 60, 60, 0xff);
						secondBanner.GetComponent<UIPlayTween>().enabled = false;
					}
				}
			}
		};
		// The flag is set before the shop opens, so DialogTapped, OnTapGuildCreate and the rank
		// phase in Update all hold off until onFinished clears it.
		m_purchaseWindowOpened = true;
		if (m_mpbOverlay != null)
		{
			m_mpbOverlay.SetActive(false);
		}
		// The same onFinished delegate goes in both callback positions, so the cleanup runs
		// whichever way the shop ends.
		ShopManager.OpenShop(AssetData.CATEGORY.ELEMENTAL_CARD.ToString(), onFinished, onFinished, null, false, false, ShopManager.FromWhrere.NONE);
	}

	#endregion
	#region Window functions

	/// <summary>
	/// The order here matters. Monster data is refreshed before the result info is built; m_info
	/// must exist before ShowUI reads it; and ShowUI leaves mState at MONSTER_ANIMATION_START, so
	/// Update begins the monster phase on the next frame.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		mState = RESULT_STATE.NONE;


		// Runs before MakeResultInfo and ShowUI, which read monster data through MonsterManager.
		MonsterManager.UpdateMonsterData();

		// In test mode the window runs on the fixed values from MakeTestResultInfo instead of the
		// dungeon result.
		if (APIAgent.Instance.IsTestResult)
		{
			MakeTestResultInfo();
		}
		else
		{
			MakeResultInfo();
		}

		// Every slot's animation state returns to NONE, so each slot treats its next gauge pass as
		// the first one.
		for (int i = 0; i < 4; i++)
		{
			monsterAnimationState[i] = MONSTER_ANIMATION_STATE.NONE;
		}

		ShowUI();
		// トラブル通報ボタン
		if (MultiplayerSystem.Instance.ReportUserDict != null)
		{
			StartTroubleButtonAnimation();
		}
		else
		{
			m_ReportTroubleButtonObj.SetActive(false);
		}

		// The background panel is made active but parked off screen with SetGameObjVisible. It
		// stays active and is moved back only when the bonus item phase begins.
		SetPanelDepthByParent(bgPanel, 0);
		bgPanel.gameObject.SetActive(true);
		SetGameObjVisible(false, bgPanel.gameObject);

		// Runs last because it reads m_info.stageID, which the result-info step has just set.
		RequestVipCardMerchantPopup();
	}

	/// <summary>
	/// The multiplayer overlay is a separate overlay, so it is destroyed by name here; base.Hide
	/// does not remove it.
	/// </summary>
	public override void Hide()
	{
		UIManager.Internal.DestroyOverlay("MultiPlayerBtnOverlay");
		base.Hide();
	}

	/// <summary>
	/// Fills the static parts of the window from m_info: names, card banners, bonus backgrounds,
	/// starting level, HP, attack and gauge per slot, and the optional multiplayer section. It
	/// finishes by setting mState to MONSTER_ANIMATION_START.
	/// </summary>
	public void ShowUI()
	{

		comStageName.text = m_info.stageName;
		comWorldName.text = m_info.worldName;
		
		// The "next time" note starts hidden and appears only after a card is bought from the
		// shop.
		m_cardNextTime.SetActive(false);
		// チュートリアルの場合は絶対に空ける
		if (TutorialManager.Instance.IsTutorial == false && m_info.elementalCardBoost <= 0)
		{
			// Only the first banner shows at first; the second is turned off.
			m_cardPurchaseHolder.SetActive(true);
			UnityEngine.Transform firstBanner = m_cardPurchaseHolder.transform.FindChild("Bnr_1");
			UnityEngine.Transform secondBanner = m_cardPurchaseHolder.transform.FindChild("Bnr_2");
			if (firstBanner != null && secondBanner != null)
			{
				secondBanner.gameObject.SetActive(false);
				firstBanner.gameObject.SetActive(true);
			}
		}
		else
		{
			m_cardPurchaseHolder.SetActive(false);
		}
		// The bonus banner shows when any of the three EXP bonuses applies: card, enhance campaign
		// or EXP campaign.
		if (m_info.elementalCardBoost > 0 || m_info.isBorgCampaign || m_info.isExpCampaign)
		{
			m_bonusBanner.SetActive(true);
		}
		else
		{
			m_bonusBanner.SetActive(false);
		}

		m_borgIcon.SetActive(false);
		m_expCampaignIcon.SetActive(false);
		goCardBonus.SetActive(false);
		m_totalExpHolder.SetActive(false);

		if (m_info.elementalCardBoost > 0)
		{
			m_bgNormal.SetActive(false);
			m_bgBonus.SetActive(true);
		}
		else
		{
			m_bgNormal.SetActive(true);
			m_bgBonus.SetActive(false);
		}

		// Campaign sub-labels show only when a campaign rate applies, and the localisation key
		// changes when a card boost is stacked on top.
		if(m_info.isExpCampaign || m_info.isBorgCampaign)
		{
			foreach(UILabel bonusSubLabel in m_campaignSubLabels)
			{
				bonusSubLabel.gameObject.SetActive(true);

				if(m_info.elementalCardBoost > 0)
				{
					bonusSubLabel.text = UIUtil.Format(UIManager.LocalizeKey("RESULT_EXP_TITLE_4"),m_info.campaignBoost);
				}
				else
				{
					bonusSubLabel.text = UIUtil.Format(UIManager.LocalizeKey("RESULT_EXP_TITLE_6"),m_info.campaignBoost);
				}
			}
		}
		else
		{
			foreach(UILabel bonusSubLabel in m_campaignSubLabels)
			{
				bonusSubLabel.gameObject.SetActive(false);
			}
		}

		playerExpBar.init(masterDataManager.Instance.worldQuestData.dungeonResultData);

		// A rental list takes the place of the member ids. Boxes past the list's count are hidden
		// and their member slots stay null.
		if (m_info.rentalMonsterList != null)
		{
			for (int i = 0; i < 4; i++)
			{
				if (m_info.rentalMonsterList.Count <= i)
				{
					goMonsterBox[i].SetActive(false);
				}
				else
				{
					member[i] = m_info.rentalMonsterList[i];
				}
			}
		}
		else
		{
			//お借りモンスターリストがnullの時は今まで通り
			for (int i = 0; i < 4; i++)
			{
				// Boxes past the length of the member-id array are hidden in the same way.
				if (m_info.memberMonsterId.Length <= i)
				{
					goMonsterBox[i].SetActive(false);
				}
				else
				{
					member[i] = MonsterManager.GetMonsterDataByUniqueID(m_info.memberMonsterId[i]).data;
				}
			}
		}

		int visibleBoxCount = 0;
		for (int i = 0; i < 4; i++)
		{
			if (member[i] == null)
			{
				continue;
			}

			visibleBoxCount++;
			
			MonsterManager.SetMonsterIconTexture(member[i], comMonsterIcons[i]);
			MonsterManager.SetMonsterTexture(member[i], comMonsterPics[i]);
			comMonsterLevel[i].text = string.Format("{0:#,##0}", m_info.memberMonsterCurrentLv[i]);
			// A monster already at max level gets the level-max text and no gauge, and every later
			// animation step skips it.
			if (CalcMonster.IsLevelMax(member[i].MonsterId, m_info.memberMonsterCurrentLv[i]))
			{
				comExpGauge[i].value = 0.0f;
				goMonsterLevelMaxTexts[i].SetActive(true);
				comExpGauge[i].gameObject.SetActive(false);
			}
			else
			{
				monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(member[i].MonsterId);
				// The gauge starts at the fraction of the current level already earned. For
				// example, if this level starts at 1,000 EXP, the next at 1,500, and the monster
				// has 1,200, the gauge is 200 / 500 = 0.4.
				comExpGauge[i].value = (float)(m_info.memberMonsterCurrentExp[i] - CalcMonster.CalcExp(monsterData, m_info.memberMonsterCurrentLv[i])) / (float)(CalcMonster.CalcExp(monsterData, m_info.memberMonsterCurrentLv[i] + 1) - CalcMonster.CalcExp(monsterData, m_info.memberMonsterCurrentLv[i]));
			}
			comMonsterHP[i].text = string.Format("{0:#,##0}", CalcMonster.CalcHp(member[i].MonsterId, m_info.memberMonsterCurrentLv[i], member[i].Souls));
			comMonsterATK[i].text = string.Format("{0:#,##0}", CalcMonster.CalcAttack(member[i].MonsterId, m_info.memberMonsterCurrentLv[i], member[i].Souls));
		}

		// モンスターアイコンの覚醒表示
		UpdateMonsterIcons();

		bool isOpenInvite = false;
		m_guildCreateEffect.SetActive(false);

		// The multiplayer section shows only when guilds are enabled, there was at least one
		// co-player, a dungeon is selected, and the multi-result recruiting switch in master data
		// is on.
		bool useMP = Singleton<GuildManager>.Instance.IsEnableGuild()
			&& m_info.playUserList.Count > 0
			&& GameManager.instance.SelectDungeonId > 0
			&& masterDataManager.Instance.isEnableGuild(masterDataManager.CTRL_GUILD.MULTI_RESULT_RECRUIT);
		m_multiPlayerObj.SetActive(useMP);
		if (useMP)
		{
			GuildManager guildManager = Singleton<GuildManager>.Instance;
			bool isInGuild = guildManager.IsInGuild();

			bool permissionRecruitAct = false;
			if (isInGuild)
			{
				permissionRecruitAct = GuildMemberData.IsPermission(guildManager.GetSelfRole(), GuildMemberData.PERMISSION.RECRUIT_ACT);
			}

			bool isGuildUserExist = false;
			bool isNoGuildUserExist = false;
			int cnt = 0;
			// Each co-player widget goes into the matching root in m_rootWidgetMultiPlayerList, so
			// that array needs at least as many entries as playUserList. Each player's guild id
			// also records whether guild members, non-members or both took part.
			foreach (DungeonResultData.UserData _udata in m_info.playUserList)
			{
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add("UserData", _udata);
				UIManager.LoadCommonWidget("WidgetWithPlayer", data, m_rootWidgetMultiPlayerList[cnt].transform);

				if (_udata.GuildId <= 0)
				{
					isNoGuildUserExist = true;
				}
				else
				{
					isGuildUserExist = true;
				}
				cnt++;
			}

			// The view type is INVITE if the player is in a guild and has recruit permission. It
			// is JOIN if the player has no guild and any co-player has one. Otherwise it stays
			// DEFAULT. A guild member without recruit permission therefore sees DEFAULT.
			GUILD_VIEW_TYPE gvpType = GUILD_VIEW_TYPE.DEFAULT;
			if (permissionRecruitAct)
			{
				gvpType = GUILD_VIEW_TYPE.INVITE;
			}
			else if (!isInGuild)
			{
				if (isGuildUserExist)
				{
					gvpType = GUILD_VIEW_TYPE.JOIN;
				}
				
				// The guild-create button is offered only to a player without a guild, when some
				// co-player also has no guild and guild creation from this screen is enabled.
				if (isNoGuildUserExist && guildManager.IsEnableMultiResultGuildCreate())
				{
					isOpenInvite = true;
				}
			}

			// The overlay receives the same player list and view type as the title label, so both
			// show the same mode.
			m_mpbOverlay = UIManager.ShowOverlay("MultiPlayerBtnOverlay").GetComponent<MultiPlayerBtnOverlay>();
			if (m_mpbOverlay != null)
			{
				m_mpbOverlay.SetData(m_info.playUserList);
				m_mpbOverlay.SetViewType(gvpType);
			}

			SetMultiPlayerTitleLabel(gvpType);

			//チームランクゲージの位置を調整
			Util.SetLocalY(m_userRankGaugeObj.transform, -32f);
		}

		// When the guild-create button shows, the close button moves from the centre to the left;
		// otherwise only the centre close button shows.
		m_btnCloseCenter.SetActive(!isOpenInvite);
		m_btnCloseLeft.SetActive(isOpenInvite);
		m_btnGuildCreate.SetActive(isOpenInvite);

		mState = RESULT_STATE.MONSTER_ANIMATION_START;
	}

	/// <summary>
	/// Maps the view type to a localisation key; UNKNOWN/NONE leaves the key empty.
	/// </summary>
	private void SetMultiPlayerTitleLabel(GUILD_VIEW_TYPE _vtype)
	{
		string key = string.Empty;

		switch (_vtype)
		{
			case GUILD_VIEW_TYPE.DEFAULT:
				key = "QUEST_RESULT_PLAY_MEMBER_1";
				break;

			case GUILD_VIEW_TYPE.INVITE:
				key = "QUEST_RESULT_PLAY_MEMBER_2";
				break;

			case GUILD_VIEW_TYPE.JOIN:
				key = "QUEST_RESULT_PLAY_MEMBER_3";
				break;
		}

		m_multiPlayerTitleLabel.text = UIManager.LocalizeTitleKey(key);
	}

	/// <summary>
	/// Hides by moving the object to local y 10,000 instead of deactivating it, so the object and
	/// its children stay active while out of view.
	/// </summary>
	private void SetGameObjVisible(bool visible, GameObject obj)
	{
		if (visible)
		{
			Util.SetLocalY(obj.transform, 0f);
		}
		else
		{
			Util.SetLocalY(obj.transform, 10000f);
		}
	}

	/// <summary>
	/// Hides the report button first, then shows it from a coroutine once the window's own
	/// animation has finished.
	/// </summary>
	private void StartTroubleButtonAnimation()
	{
		if (m_ReportTroubleButtonObj != null)
		{
			m_ReportTroubleButtonObj.SetActive(false);
		}
		
		StartCoroutine(_WaitForAnimation());
	}

	/// <summary>
	/// Checks IsAnimationPlaying once per frame end. Only when it reports false does the button
	/// appear and play its clip.
	/// </summary>
	private IEnumerator _WaitForAnimation()
	{
		while (IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}

		if (m_ReportTroubleButtonObj != null)
		{
			m_ReportTroubleButtonObj.SetActive(true);
			Animation _anim = m_ReportTroubleButtonObj.GetComponent<Animation>();
			_anim.Play("ResultMultiTrobleBtn");
		}

		yield break;
	}

	/// <summary>
	/// The button is hidden only when the popup returns a "Report" entry, so a report cannot be
	/// sent twice from this window.
	/// </summary>
	public void OnReportTrouble()
	{
		UIManager.ShowModal("PopupTroubleReport", null, delegate(Dictionary<string, object> dict) {
			if (dict.ContainsKey("Report") && m_ReportTroubleButtonObj != null)
			{
				m_ReportTroubleButtonObj.SetActive(false);
			}
			
		} );
	}

	/// <summary>
	/// The border uses the monster's attribute only when its first secret ability is unlocked;
	/// otherwise it uses attribute 0. Empty slots get attribute 0 and no EX flag.
	/// </summary>
	private void UpdateMonsterIcons()
	{
		for (int i = 0; i < 4; i++)
		{
			if (member[i] != null)
			{
				int monsterID = member[i].MonsterId;
				monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(monsterID);

				// 超進カンストしていたら能力覚醒している
				bool isAbilityUnlocked = MonsterManager.IsAbilityUnlocked(member[i], monsterData.SecretAbilityId1);
				bool isExAbilityLocked = member[i].ExUnlock;
				if (isAbilityUnlocked)
				{
					MonsterManager.SetMonsterBorderTexture(member[i].Attribute, comMonsterBorders[i], comMonsterAwakens[i], isExAbilityLocked);
				}
				else
				{
					MonsterManager.SetMonsterBorderTexture(0, comMonsterBorders[i], comMonsterAwakens[i], isExAbilityLocked);
				}
			}
			else
			{
				MonsterManager.SetMonsterBorderTexture(0, comMonsterBorders[i], comMonsterAwakens[i], false);
			}
		}
	}
	#endregion
	#region Animation functions

	/// <summary>
	/// Runs the per-frame result state machine. The START states do one-time setup and move
	/// straight on, the waiting states poll a flag each frame, and TAP_WAITING and END do nothing,
	/// because only DialogTapped or a popup callback moves the window on from them.
	/// </summary>
	void Update()
	{
		switch (mState)
		{
			// If a tap has already finished the monster phase, the coroutine is not started, but
			// the state still advances.
			case RESULT_STATE.MONSTER_ANIMATION_START:
				if (monsterAnimationFinished == false)
				{
					base.StartCoroutine(StartMonsterAnimation());
				}
				// Restarts the period during which a tap cannot cancel large-gain animations.
				m_monsterAnimationTime = MONSTER_ANIMATION_SKIPPABLE_TIME;
				mState = RESULT_STATE.MONSTER_ANIMATION;
				break;
			case RESULT_STATE.MONSTER_ANIMATION:
				// Once the monster phase ends, the awaken phase runs only when MakeResultInfo set
				// both a bonus point and an after value above zero.
				if (monsterAnimationFinished)
				{
					if (m_awakenBonusPoint > 0 && m_afterAwakenBonus > 0)
					{
						mState = RESULT_STATE.MONSTER_KAKUSEI_START;
					}
					else
					{
						mState = RESULT_STATE.PLAYER_RANK_ANIMATION_START;
					}
				}
				// This countdown is read by DialogTapped.
				m_monsterAnimationTime -= Time.deltaTime;
				break;
			// The awaken bonus always applies to the first slot. With that slot empty the flag is
			// set at once, so the phase passes straight through.
			case RESULT_STATE.MONSTER_KAKUSEI_START:
				//モンスターは無条件で覚醒率％上昇とする
				if (member[0] != null)
				{
					monsterAnimationFinished = false;
					SetAwakenBonusIcon(member[0]);
				}
				else
				{
					monsterAnimationFinished = true;
				}
				mState = RESULT_STATE.MONSTER_KAKUSEI;
				break;
			case RESULT_STATE.MONSTER_KAKUSEI:
				if (monsterAnimationFinished)
				{
					mState = RESULT_STATE.PLAYER_RANK_ANIMATION_START;
				}
				break;
			case RESULT_STATE.PLAYER_RANK_ANIMATION_START:
				// Stops and hides all level-up particles before the rank bar plays.
				for (int i = 0; i < 4; i++)
				{
					ClearMonsterEffect(i);
				}
				// If the shop is open, or the bar reports that it has already finished, the state
				// stays as it is and the check repeats on the next frame.
				if (!playerExpBar.playerAnimationFinished && !m_purchaseWindowOpened)
				{
					playerExpBar.StartPlayerRankAnimation();
					mState = RESULT_STATE.PLAYER_RANK_ANIMATION;
					Debug.LogWarning("start RankUpAnimation");
				}
				else
				{
					Debug.LogWarning("wait purchaseWindow closed");
				}
				break;
			case RESULT_STATE.PLAYER_RANK_ANIMATION:
				if (playerExpBar.playerAnimationFinished)
				{
					mState = RESULT_STATE.TAP_WAITING;
				}
				break;
			// Left only through DialogTapped, which opens the score popups and switches to the
			// bonus item phase.
			case RESULT_STATE.TAP_WAITING:
				break;
			// The state changes before the coroutine starts, so the coroutine starts only once.
			case RESULT_STATE.BONUS_ITEM_ANIMATION_START:
				mState = RESULT_STATE.BONUS_ITEM_ANIMATION;
				base.StartCoroutine(StartBonusItemAnimation());
				break;
			case RESULT_STATE.BONUS_ITEM_ANIMATION:
				break;
			// Parks the background panel off screen, hides the window and clears the report-user
			// info, then stops in END.
			case RESULT_STATE.ANIMATION_END:
				SetGameObjVisible(false, bgPanel.gameObject);
				Hide();
				MultiplayerSystem.Instance.ResetReportUserInfo();
				mState = RESULT_STATE.END;
				break;
			case RESULT_STATE.END:
				break;
			case RESULT_STATE.NONE:
				break;
		}
	}

	/// <summary>
	/// Reveals the bonus icons and EXP texts, works out how many gauge passes each slot needs, and
	/// starts the first eligible slot. The finished flag is checked again after every wait, because
	/// a tap may have skipped the phase in the meantime.
	/// </summary>
	private IEnumerator StartMonsterAnimation()
	{
		yield return new WaitForSeconds(m_AnimationStartDelay);

		// After each wait, a skip that happened in between stops the coroutine here.
		if (monsterAnimationFinished == true)
		{
			yield break;
		}

		if (m_info.isExpCampaign)
        {
            m_expCampaignIcon.SetActive(true);
			m_borgIcon.SetActive(false);
			StartCoroutine(delayPlaySE(m_AnimationIconSoundDelay, (int)GameSoundManager._SOUND_SE._SOUND_SE_ITEM_DROP));

            yield return new WaitForSeconds(m_AnimationIconDelay);
        }
		else
		{
			m_expCampaignIcon.SetActive(false);
			if (m_info.isBorgCampaign)
			{
				m_borgIcon.SetActive(true);
				StartCoroutine(delayPlaySE(m_AnimationIconSoundDelay, (int)GameSoundManager._SOUND_SE._SOUND_SE_ITEM_DROP));

				yield return new WaitForSeconds(m_AnimationIconDelay);
			}
			else
			{
				m_borgIcon.SetActive(false);
			}
		}

		if (monsterAnimationFinished == true)
		{
			yield break;
		}

        if (m_info.elementalCardBoost > 0)
		{
			goCardBonus.SetActive(true);
			StartCoroutine(delayPlaySE(m_AnimationIconSoundDelay, (int)GameSoundManager._SOUND_SE._SOUND_SE_ITEM_DROP));
		}
		else
		{
			goCardBonus.SetActive(false);
		}

		bool isBeginnerExpBonusUp = false;
		// The beginner badge and title appear only when the beginner EXP rate is above 1; the
		// title text gets that rate.
		if (masterDataManager.Instance.worldQuestData.dungeonResultData.beginnerUserExpUpRate > 1){
			isBeginnerExpBonusUp = true;
			UILabel[] lbBeginnerExpBonus = m_beginnerTitle.GetComponentsInChildren<UILabel>(true);
			UIUtil.SetText(lbBeginnerExpBonus[0], string.Format(UIManager.LocalizeKey("RESULT_EXP_TITLE_2", "{0}倍UP中!"), masterDataManager.Instance.worldQuestData.dungeonResultData.beginnerUserExpUpRate));
		}
		UIUtil.SetActive(m_beginnerBadge, isBeginnerExpBonusUp);
		UIUtil.SetActive(m_beginnerTitle, isBeginnerExpBonusUp);

		SetExpText();

		yield return new WaitForSeconds(m_AnimationMonsterDelay);
		if (monsterAnimationFinished == true)
		{
			yield break;
		}

		bool isAnimationStarted = false;
		// For each slot that gained EXP and is not at max level, this works out the level the
		// total EXP reaches, the fill ratio within that level, and the pass count. For example,
		// going from level 10 to level 12 needs 3 passes: two full passes, each ending in a
		// level-up, and a last pass to the leftover ratio.
		for (int i = 0; i < 4; i++)
		{
			if (member[i] == null)
			{
				monsterAnimationState[i] = MONSTER_ANIMATION_STATE.END;
				continue;
			}

			//最大レベルまで育成済のモンスターであれば飛ばす
			if (CalcMonster.IsLevelMax(member[i].MonsterId, m_info.memberMonsterCurrentLv[i]))
			{
				monsterAnimationState[i] = MONSTER_ANIMATION_STATE.END;
				continue;
			}

			// 今回の獲得経験値が0
			if (m_info.memberMonsterGainedNetExp[i] == 0)
			{
				// A zero-gain slot keeps its NONE state and is skipped without being marked END.
				continue;
			}

			// The target level comes from the monster's current EXP plus its net gain.
			int level = CalcMonster.CalcLevel(member[i].MonsterId, m_info.memberMonsterCurrentExp[i] + m_info.memberMonsterGainedNetExp[i]);

			//レベルの上限を超えているモンスターは、そのモンスターの上限レベルから始まることになる。
			//経験値の計算をしなおしてみないと、どこまで表示すればいいのか正確にはわからないため若干冗長だが、ここで計算しておく。
			if (CalcMonster.IsLevelMax(member[i].MonsterId, level))
			{
				monsterFinalRatios[i] = 0.0f;
				monsterReachsMaxLevel[i] = true;
			}
			else
			{
				int expNeeded = CalcMonster.CalcExp(member[i].MonsterId, level);
				
				// The leftover is the EXP past the start of the target level, divided by that
				// level's width. If level 12 starts at 5,000 and level 13 at 6,000, a total of
				// 5,250 gives 250 / 1,000 = 0.25.
				int expLeftOver = m_info.memberMonsterGainedNetExp[i] + m_info.memberMonsterCurrentExp[i] - expNeeded;
				monsterFinalRatios[i] = (float)expLeftOver / (float)(CalcMonster.CalcExp(member[i].MonsterId, level + 1) - CalcMonster.CalcExp(member[i].MonsterId, level));
				monsterReachsMaxLevel[i] = false;
			}

			// Passes = levels gained + 1. The extra pass is the final partial fill inside the
			// target level.
			m_monsterLoopTimesOriginal[i] = m_monsterLoopTimes[i] = level - m_info.memberMonsterCurrentLv[i] + 1;
			isAnimationStarted = true;
		}

		// Only the first eligible slot starts here. Each slot's completion callback starts the
		// next one through PlayMonsterExpAnimation(i + 1).
		for (int i = 0; i < 4; i++)
		{
			if (member[i] == null)
			{
				continue;
			}
			//最大レベルまで育成済のモンスターであれば飛ばす
			if (CalcMonster.IsLevelMax(member[i].MonsterId, m_info.memberMonsterCurrentLv[i]))
			{
				continue;
			}
			// 今回の獲得経験値が0
			if (m_info.memberMonsterGainedNetExp[i] == 0)
			{
				continue;
			}
			PlayMonsterExpAnimation(i);
			break;
		}

		// With no slot to animate, the phase finishes at once so Update can move on.
		if (false == isAnimationStarted)
		{
			monsterAnimationFinished = true;
		}

		yield break;
	}

	/// <summary>
	/// Finds the next slot to animate, starting at index i. Max-level and zero-gain slots are
	/// passed over recursively, and an index past 3 ends the whole monster phase. Any looping sound
	/// from the previous slot is stopped first.
	/// </summary>
	private void PlayMonsterExpAnimation(int i)
	{
		GameSoundManager.Instance.stopLoopSe();

		// Past the last slot: all gauge animation is done.
		if (i > 3)
		{
			monsterAnimationFinished = true;
			return;
		}

		if (member[i] == null)
		{
			return;
		}

		//最大レベルまで育成済のモンスターであれば飛ばす
		if (CalcMonster.IsLevelMax(member[i].MonsterId, m_info.memberMonsterCurrentLv[i]))
		{
			PlayMonsterExpAnimation(i + 1);
			return;
		}

		// 今回の獲得経験値が0
		if (m_info.memberMonsterGainedNetExp[i] == 0)
		{
			PlayMonsterExpAnimation(i + 1);
			return;
		}

		// With a total EXP multiplier above 1, the bonus label shows first and the gauge starts
		// after it.
		if (m_info.totalExpBoost > 1)
		{
			StartCoroutine(PlayMonsterExpBonusAnimation(i));
		}
		else
		{
			PlayMonsterExpGaugeAnimation(i);
		}
	}

	/// <summary>
	/// Shows the multiplier label for 1.9 seconds, then hides it and starts the gauge, unless a tap
	/// has already finished the phase.
	/// </summary>
	private IEnumerator PlayMonsterExpBonusAnimation(int i)
	{
		if(i < 0 || i >= m_comMonsterEXPBonusLabel.Length)
		{
			monsterAnimationFinished = true;
			yield break;
		}

		m_comMonsterEXPBonusLabel[i].text = string.Format(UIManager.LocalizeKey("RESULT_EXP_TITLE_3"), m_info.totalExpBoost);
		m_comMonsterEXPBonusLabel[i].gameObject.SetActive(true);

		// The gauge start waits out this fixed display time.
		yield return new WaitForSeconds(1.9f);

		m_comMonsterEXPBonusLabel[i].gameObject.SetActive(false);

		if (monsterAnimationFinished == false)
		{
			PlayMonsterExpGaugeAnimation(i);
		}
	}

	/// <summary>
	/// Runs one pass of a slot's gauge as a tween named "StageClear", which lets DialogTapped stop
	/// every such tween at once. Each completion either starts the next pass from an empty gauge or
	/// finishes the slot and hands on to the next slot.
	/// </summary>
	private void PlayMonsterExpGaugeAnimation(int i)
	{
		if (i > 3)
		{
			monsterAnimationFinished = true;
			return;
		}

		if (member[i] == null)
		{
			return;
		}

		//最大レベルまで育成済のモンスターであれば飛ばす
		if (CalcMonster.IsLevelMax(member[i].MonsterId, m_info.memberMonsterCurrentLv[i]))
		{
			PlayMonsterExpAnimation(i + 1);
			return;
		}

		// Remembered before the state changes to RUNNING, so only the first pass plays the jump
		// and shows the EXP-gain label.
		bool isFirstTime = (monsterAnimationState[i] == MONSTER_ANIMATION_STATE.NONE) ? true : false;
		monsterAnimationState[i] = MONSTER_ANIMATION_STATE.RUNNING;
		// A pass fills to 1.0 unless it is the last one, which stops at the final ratio. Its
		// duration is proportional to the distance: from 0.4 to 1.0 with monsterGaugeTime 1 it
		// takes 0.6 s. The 0.3 s delay applies only while the large picture is still hidden, that
		// is before the first jump.
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", "StageClear",
			"from", comExpGauge[i].value,
			"to", (m_monsterLoopTimes[i] == 1) ? monsterFinalRatios[i] : 1.0f,
			"time", (((m_monsterLoopTimes[i] == 1) ? monsterFinalRatios[i] - comExpGauge[i].value : 1.0f - comExpGauge[i].value) * monsterGaugeTime),
			"delay", comMonsterPics[i].gameObject.activeSelf ? 0.0f : 0.3f,
			"onstart", new System.Action<float>(
				(value) =>
				{
					// Records where this pass starts so onupdate can measure progress within the
					// pass.
					m_monsterLoopStartValue[i] = comExpGauge[i].value;
					// The gauge sound plays looped and is stopped by stopLoopSe when the slot
					// finishes, when the next slot starts, or on skip.
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true);
					if (isFirstTime)
					{
						m_comMonsterEXPBonusLabel[i].gameObject.SetActive(false);
						MonsterJumpAnimation(i);

						// Gains of at least EXP_BIG_RESULT use the large label and an extra sound;
						// smaller gains use the normal label. The counter starts at "0" either
						// way.
						if (m_info.memberMonsterGainedNetExp[i] >= masterDataManager.Instance.EXP_BIG_RESULT)
						{
							m_comMonsterEXPDiffLarge[i].gameObject.SetActive(true);
							m_comMonsterEXPDiffLarge[i].text = "0";
							GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET);
						}
						else
						{
							m_comMonsterEXPDiff[i].gameObject.SetActive(true);
							m_comMonsterEXPDiff[i].text = "0";
						}
					}
				}
			),
			"onstarttarget", gameObject,
			"onupdate", new System.Action<float>(
				(value) =>
				{
					comExpGauge[i].value = value;
					float finalValue = (m_monsterLoopTimes[i] == 1) ? monsterFinalRatios[i] : 1.0f;
					// Keeps the denominator positive when a pass starts at or past its target, so
					// the ratio cannot divide by zero.
					if (finalValue - m_monsterLoopStartValue[i] <= 0.0f)
					{
						finalValue = m_monsterLoopStartValue[i] + 0.001f;
					}
					float ratio = (value - m_monsterLoopStartValue[i]) / (finalValue - m_monsterLoopStartValue[i]);
					// The running counter gives each pass an equal share of the gain. With 900 EXP
					// over 3 passes, each share is 300; halfway through the second pass (2 passes
					// left) it shows (3 − 2) × 300 + 0.5 × 300 = 450. Integer division can drop a
					// remainder, but the exact gain is written when the slot finishes.
					int avgEarn = m_info.memberMonsterGainedNetExp[i] / m_monsterLoopTimesOriginal[i];
					int earn = (int)((m_monsterLoopTimesOriginal[i] - m_monsterLoopTimes[i]) * avgEarn + ratio * avgEarn);

					if (m_info.memberMonsterGainedNetExp[i] >= masterDataManager.Instance.EXP_BIG_RESULT)
					{
						m_comMonsterEXPDiffLarge[i].text = string.Format("{0:n0}", earn);
					}
					else
					{
						m_comMonsterEXPDiff[i].text = string.Format("{0:n0}", earn);
					}
				}
			),
			"onupdatetarget", gameObject,
			"oncomplete", new System.Action<float>(
				(value) =>
				{
					// The current level is read back from the level label, which each level-up
					// pass rewrites.
					int level = int.Parse(comMonsterLevel[i].text);
					// Every pass except the last ends in a level-up: the label, HP, attack and the
					// accumulated "+" diffs are updated, the level number pulses, and the level-up
					// text and sound play.
					if (m_monsterLoopTimes[i] > 1)
					{
						level++;
						comMonsterLevel[i].text = string.Format("{0:#,##0}", level);
						comMonsterHP[i].text = string.Format("{0:#,##0}", CalcMonster.CalcHp(member[i].MonsterId, level, member[i].Souls));
						comMonsterATK[i].text = string.Format("{0:#,##0}", CalcMonster.CalcAttack(member[i].MonsterId, level, member[i].Souls));
						hpDiff[i] += CalcMonster.CalcHp(member[i].MonsterId, level) - CalcMonster.CalcHp(member[i].MonsterId, level - 1);
						atkDiff[i] += CalcMonster.CalcAttack(member[i].MonsterId, level, member[i].Souls) - CalcMonster.CalcAttack(member[i].MonsterId, level - 1, member[i].Souls);
						lvDiff[i]++;
						comMonsterHPDiff[i].gameObject.SetActive(true);
						comMonsterATKDiff[i].gameObject.SetActive(true);
						comMonsterLevelDiff[i].gameObject.SetActive(true);
						comMonsterHPDiff[i].text = "+" + hpDiff[i];
						comMonsterATKDiff[i].text = "+" + atkDiff[i];
						comMonsterLevelDiff[i].text = "+" + lvDiff[i];
						
						TweenScale scale = comMonsterLevel[i].gameObject.GetComponent<TweenScale>();

						if (scale != null)
						{
							scale.ResetToBeginning();
							scale.PlayForward();
						}

						MonsterLevelUpAnimation(i);
					}

					// One pass fewer remains. If any are left, the gauge resets to 0 and the next
					// pass starts.
					m_monsterLoopTimes[i]--;

					if (m_monsterLoopTimes[i] > 0)
					{
						comExpGauge[i].value = 0.0f;
						PlayMonsterExpGaugeAnimation(i);
					}
					else
					{
						// Last pass: the picture drops back, the slot is marked END, and either
						// the level-max display or the next-level EXP readout is shown.
						MonsterDropAnimation(i);

						monsterAnimationState[i] = MONSTER_ANIMATION_STATE.END;

						// The next-level readout comes from the user monster record found by
						// MonsterId, not from m_info.
						bool isMaxLevel = CalcMonster.IsLevelMax(member[i].MonsterId, level);
						if (isMaxLevel)
						{
							goMonsterLevelMaxTexts[i].SetActive(true);
							comMonsterEXPTitle[i].gameObject.SetActive(false);
							comMonsterEXPNext[i].gameObject.SetActive(false);
							comMonsterEXP[i].gameObject.SetActive(false);
							comExpGauge[i].gameObject.SetActive(false);
						}
						else
						{
							userMonsterData data = masterDataManager.Instance.userMonster.GetUserMonsterData(member[i].MonsterId);
							comMonsterEXPTitle[i].gameObject.SetActive(true);
							comMonsterEXP[i].text = string.Format("{0:n0}", data.ExpFromLevel);
							comMonsterEXPNext[i].text = "/" + string.Format("{0:n0}", data.ExpBaseForNextLevel);
						}

						if (m_info.memberMonsterGainedNetExp[i] >= masterDataManager.Instance.EXP_BIG_RESULT)
						{
							m_comMonsterEXPDiffLarge[i].gameObject.SetActive(true);
							m_comMonsterEXPDiffLarge[i].text = string.Format("{0:n0}", m_info.memberMonsterGainedNetExp[i]);
						}
						else
						{
							m_comMonsterEXPDiff[i].gameObject.SetActive(true);
							m_comMonsterEXPDiff[i].text = string.Format("{0:n0}", m_info.memberMonsterGainedNetExp[i]);
						}

						GameSoundManager.Instance.stopLoopSe();

						// Hands control to the next slot; past slot 3 this ends the monster phase.
						PlayMonsterExpAnimation(i + 1);
					}
				}
			),
			"oncompletetarget", gameObject
		));
	}

	/// <summary>
	/// Swaps a slot's icon for its large picture and moves the picture from local y 80 to 150 over
	/// one second, starting the level-up particles as it begins. A picture already at y 150 has
	/// jumped, so the call returns early. With skip set, the drop animation follows as soon as the
	/// jump ends.
	/// </summary>
	private void MonsterJumpAnimation(int i, bool skip = false)
	{
		UITexture monsterPic = comMonsterPics[i];
		UITexture monsterIcon = comMonsterIcons[i];

		ParticleSystem psLevelUpEffect = psMonsterLevelUpEffects[i];
		// Large gains use the large particle variant.
		if (m_info.memberMonsterGainedNetExp[i] >= masterDataManager.Instance.EXP_BIG_RESULT)
		{
			psLevelUpEffect = psMonsterLevelUpEffectsLarge[i];
		}

		if (monsterPic.transform.localPosition.y == 150.0f)
		{
			return;
		}
		Util.SetLocalY(monsterPic.transform, 80.0f);
		monsterPic.gameObject.SetActive(true);
		monsterIcon.gameObject.SetActive(false);
		Color col = monsterPic.color;
		col.a = 1.0f;
		monsterPic.color = col;

		psLevelUpEffect.gameObject.SetActive(false);

		iTween.MoveTo(monsterPic.gameObject, iTween.Hash(
			"name", "StageClear",
			"y", 150,
			"time", 1.0f,
			"islocal", true,
			"onstart", new System.Action<float>(
				(value) =>
				{
					// Pop effect
					psLevelUpEffect.gameObject.SetActive(true);
					psLevelUpEffect.Play();
				}
			),
			"oncomplete", new System.Action<float>(
				(value) =>
				{
					// Drop effect
					if (skip)
					{
						// Used only on a tap skip, so the jump lands straight back into the icon.
						MonsterDropAnimation(i);
					}
				}
			)
		));
	}

	/// <summary>
	/// Shows the level-up text, plays its particle system if it has one, and plays the level-up
	/// sound.
	/// </summary>
	private void MonsterLevelUpAnimation(int i)
	{
		goMonsterLevelUpTexts[i].SetActive(true);
		ParticleSystem ps = goMonsterLevelUpTexts[i].GetComponent<ParticleSystem>();
		if (ps != null)
		{
			ps.Play();
		}
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_UP);
	}

	/// <summary>
	/// Stops both particle variants, then over 0.2 s moves the picture down to y 100 while fading
	/// its alpha from 1 to 0. When the move completes, the picture is swapped back for the icon.
	/// </summary>
	private void MonsterDropAnimation(int i)
	{
		psMonsterLevelUpEffects[i].Stop();
		psMonsterLevelUpEffectsLarge[i].Stop();

		// A half-second pause precedes the drop unless the slot gained more than one level.
		float delay = 0.5f;
		if (lvDiff[i] > 1)
		{
			delay = 0.0f;
		}

		iTween.MoveTo(comMonsterPics[i].gameObject, iTween.Hash(
			"name", "StageClear",
			"y", 100,
			"time", 0.2f,
			"delay", delay,
			"islocal", true,
			"easetype", iTween.EaseType.linear,
			"oncomplete", new System.Action<float>(
				(value) =>
				{
					comMonsterPics[i].gameObject.SetActive(false);
					comMonsterIcons[i].gameObject.SetActive(true);
				}
			),
			"oncompletetarget", gameObject
		));

		// The icon is reset to full opacity first, so it shows fully when it replaces the fading
		// picture.
		Color col = comMonsterIcons[i].color;
		col.a = 1.0f;
		comMonsterIcons[i].color = col;
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", "StageClear",
			"from", 1,
			"to", 0,
			"time", 0.2f,
			"delay", delay,
			"onupdate", new System.Action<float>(
				(value) =>
				{
					Color color = comMonsterPics[i].color;
					color.a = value;
					comMonsterPics[i].color = color;
				}
			),
			"onupdatetarget", gameObject
		));
	}

	/// <summary>
	/// Stops and deactivates both level-up particle variants for one slot.
	/// </summary>
	private void ClearMonsterEffect(int i)
	{
		psMonsterLevelUpEffects[i].Stop();
		psMonsterLevelUpEffectsLarge[i].Stop();
		psMonsterLevelUpEffects[i].gameObject.SetActive(false);
		psMonsterLevelUpEffectsLarge[i].gameObject.SetActive(false);
	}

	//獲得素材で進化できるモンスターをチェック
	private int CheckMonsterCanEvolve()
	{
		// Returns the monster id of a reward material that can evolve, or 0 if there is none. If
		// one of those ids matches the monster returned by MonsterManager.getMyMonsterUserData,
		// that id wins; otherwise the first match in reward order is used.
		List<ResultItem> matrialsList = new List<ResultItem>();
		foreach (ResultItem item in resultItemList)
		{
			if (item.AssetCategory == AssetData.CATEGORY.MATERIAL)
			{
				matrialsList.Add(item);
			}
		}

		// Only MATERIAL rewards are looked up, each through its material master record.
		if (matrialsList.Count > 0)
		{
			List<int> monsterCanEvolveIdList = new List<int>();
			//進化可能なmonster_idを抽出する
			for (int i = 0; i < matrialsList.Count; i++)
			{
				int materialId = matrialsList[i].AssetId;
				monsterMasterData materialMonsterMaster = masterDataManager.Instance.getMaterialMonsterMasterData(materialId);
				if (MonsterManager.IsMonsterCanEvolve(materialMonsterMaster.MonsterId))
				{
					monsterCanEvolveIdList.Add(materialMonsterMaster.MonsterId);
				}
			}
			//進化可能な素材があった場合
			int equippedIconMonsterID = 0;
			userMonsterData _userMonsterData = MonsterManager.getMyMonsterUserData();
			if (_userMonsterData != null)
			{
				equippedIconMonsterID = _userMonsterData.MonsterId;
			}

			// The matching id is checked first, so the reward order decides only when there is no
			// match.
			if (monsterCanEvolveIdList.Count > 0)
			{
				for (int i = 0; i < monsterCanEvolveIdList.Count; i++)
				{
					if (equippedIconMonsterID > 0 && monsterCanEvolveIdList[i] == equippedIconMonsterID)
					{
						return equippedIconMonsterID;
					}
				}
				return monsterCanEvolveIdList[0];
			}
		}

		return 0;
	}

	/// <summary>
	/// Types msg into label one character at a time. A tween runs from 0 to length − 1 over length
	/// × secondsPerCharacter, and each update shows that many leading characters. On completion the
	/// full text is set and cb runs. A 50-character message takes 0.5 s.
	/// </summary>
	private void ShowTextAnimation(UILabel label, string msg, System.Action cb = null)
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", "StageClear",
			"from", 0,
			"to", msg.Length - 1,
			"time", msg.Length * secondsPerCharacter,
			"onupdate", new System.Action<float>(
				(value) =>
				{
					label.text = msg.Substring(0, (int)value);
				}
			),
			"onupdatetarget", gameObject,
			"oncomplete", new System.Action<float>(
				(value) =>
				{
					label.text = msg;
					if (cb != null)
					{
						cb();
					}
				}
			),
			"oncompletetarget", gameObject
		));
	}

	private void AddResultEvent(ResultItem _item)
	{
		resultEventResultList.Add(_item);
	}

	private void AddResultMana(ResultItem _item)
	{
		resultManaList.Add(_item);
	}

	/// <summary>
	/// Rewards flagged HiddenAtResult never enter the list, so they appear in no popup and are not
	/// checked for evolution.
	/// </summary>
	private void AddResultItem(ResultItem _item)
	{
		if (_item.HiddenAtResult)
		{
			return;
		}
		resultItemList.Add(_item);
	}

	/// <summary>
	/// Completes m_info from the dungeon result: reward lists, mana, EXP, awaken and EX-ability
	/// targets, per-slot net EXP, the awaken-rate bonus, and the EXP multiplier from card, enhance
	/// campaign and area campaign. It also picks the bonus background set and copies in the
	/// co-players and rental monsters.
	/// </summary>
	private void MakeResultInfo()
	{
		DungeonResultData resultInfo = masterDataManager.Instance.worldQuestData.dungeonResultData;
		m_info = m_data["StageResultInfoForUI"] as StageResultInfoForUI;

		// Nothing is subtracted here, so totalMana ends up equal to totalMoney.
		int totalMana = 0;

		foreach (DungeonRewardData resultData in resultInfo.RewardList)
		{
			ResultItem _item = new ResultItem(resultData);
			AddResultItem(_item);
		}

		// Event drops of category EVENT go to the event list; all other event drops are treated
		// like normal rewards.
		for (int i = 0; i < resultInfo.eventDropDataList.Count; ++i)
		{
			// ResultItemを作る
			ResultItem _item = new ResultItem(resultInfo.eventDropDataList[i]);

			// イベントリストに入れる
			if (_item.PrizeCategory == ResultItem.PRIZE_CATEGORY.EVENT)
			{
				AddResultEvent(_item);
			}
			else
			{
				AddResultItem(_item);
			}
		}

		// The extra-reward lists replace the empty defaults only when the result provides them.
		if (resultInfo.extraRewardOverall != null)
		{
			List<ExtraRewardArtifact> artifactList = resultInfo.extraRewardOverall.artifactList;
			if (artifactList != null)
			{
				resultExtraRewardArtifactList = artifactList;
			}

			List<ExtraRewardWeapon> weaponList = resultInfo.extraRewardOverall.weaponList;
			if (weaponList != null)
			{
				resultExtraRewardWeaponList = weaponList;
			}

		}

		// The value is used for the mana popup's count-up and the stored running total.
		m_info.totalMana = resultInfo.totalMoney - totalMana;

		m_info.gainedExp = resultInfo.TotalExp;
		// Each drop overwrites the previous one, so with several entries the last one becomes the
		// awaken target.
		if (resultInfo.AbilityDropList.Count > 0)
		{
			foreach (KeyValuePair<int, int> drop in resultInfo.AbilityDropList)
			{
				int userMonsterId = drop.Key;
				Debug.LogWarning("userMonsterId : " + userMonsterId);
				userMonsterData MonsterData = masterDataManager.Instance.userMonster.getMonsterData(userMonsterId);
				m_info.awakenMonsterId = MonsterData.MonsterId;
				m_info.awakenAbilityId = drop.Value;
			}
		}
		m_info.ExAbilityUnlockAbilityId = resultInfo.UnLockExAbilityID;
		int exAbilityCategoryId = resultInfo.UnlockExAbilityMonsterCategoryId;
		if (exAbilityCategoryId > 0)
		{
			userMonsterData MonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(exAbilityCategoryId);
			if (MonsterData != null)
			{
				m_info.ExAbilityUnlockMonsterId = MonsterData.MonsterId;
			}
		}

		m_info.memberMonsterGainedNetExp = new int[4];
		// Per-slot net EXP is filled only when no rental list came in through m_data; in the
		// rental case every slot keeps 0 and no gauge runs. The rental list is replaced at the end
		// of this method.
		if (m_info.rentalMonsterList == null || m_info.rentalMonsterList.Count == 0)
		{
			for (int i = 0; i < 4; i++)
			{
				if (m_info.memberMonsterId.Length <= i)
				{
					break;
				}
				// Members missing from monsterExpList keep a gain of 0.
				if (resultInfo.monsterExpList.ContainsKey(m_info.memberMonsterId[i]) == true)
				{
					m_info.memberMonsterGainedNetExp[i] = resultInfo.monsterExpList[m_info.memberMonsterId[i]];
				}
			}
		}

		// The awaken phase is armed only when both the bonus and the after percent are positive.
		if (resultInfo.bonusAbilityPercent > 0 && resultInfo.afterSecretAbilityPercent > 0)
		{
			m_beforeAwakenBonus = 0;
			m_afterAwakenBonus = resultInfo.afterSecretAbilityPercent;
			m_awakenBonusPoint = resultInfo.bonusAbilityPercent;
		}

		// カードブースト
		VipData data = masterDataManager.Instance.userDataInfo.Vip;
		// A valid card multiplies totalExpBoost by the card's EXP rate, which is also stored as
		// elementalCardBoost.
		if (data != null && data.IsValid)
		{
			VipCardData vipCardData = masterDataManager.Instance.userDataInfo.Vip.GetCard(masterDataManager.Instance.userDataInfo.Vip.TicketType);
			if (vipCardData != null)
			{
				m_info.elementalCardBoost = vipCardData.Exp;
				m_info.totalExpBoost *= m_info.elementalCardBoost;
			}
		}
        // Borg
        worldStageMastrData = masterDataManager.Instance.getWorldStageMasterData(m_info.stageID);
        // The enhance-campaign bonus applies only on ENHANCE stages and only when it is above 1.
        // It multiplies both the total and the campaign multiplier.
        if (worldStageMastrData != null && worldStageMastrData.Type == (int)WorldStageMasterData.TYPE.ENHANCE && GameManager.instance.BorgCampaignBonus > 1)
        {
            m_info.isBorgCampaign = true;
			m_info.totalExpBoost *= GameManager.instance.BorgCampaignBonus;
			m_info.campaignBoost *= GameManager.instance.BorgCampaignBonus;
			Debug.LogWarning("borg exp bonus: " + m_info.campaignBoost);
        }

		//経験値キャンペーン
		if (masterDataManager.Instance.userEtcData != null && masterDataManager.Instance.userEtcData.campaignList != null)
		{
			foreach (KeyValuePair<int, CampaignListItem> data1 in masterDataManager.Instance.userEtcData.campaignList)
			{
				CampaignListItem campaign = data1.Value;

				// Only valid campaigns with boostEffectType "1" count. Each area entry matching
				// this stage's world area multiplies both multipliers again by the campaign's
				// rate. Starting from 1, a card rate of 2, an enhance bonus of 2 and a campaign
				// rate of 3 give a total of 12.
				if (campaign != null && campaign.GetSetting("boostEffectType", null) != null
					&& campaign.GetSetting("boostEffectType", null) == "1" && campaign.IsValid)
				{
					int[] areaList = campaign.GetIntArray("areaList");
					if (areaList != null)
					{
						foreach (int area in areaList)
						{
							if (worldStageMastrData != null && area == worldStageMastrData.WorldAreaID)
							{
								// A missing rate defaults to "1", and a rate that fails to parse
								// is also treated as 1, leaving the multipliers unchanged.
								int bonus = 1;
								try
								{
									bonus = int.Parse(campaign.GetSetting("rate", "1"));
								}
								catch (System.Exception)
								{
									bonus = 1;
								}
								m_info.isExpCampaign = true;
								m_info.totalExpBoost *= bonus;
								m_info.campaignBoost *= bonus;
								Debug.LogWarning("campaign exp bonus: " + m_info.campaignBoost);
							}
						}
					}
				}
			}
		}

		Debug.LogWarning("Total exp bonus: " + m_info.totalExpBoost);

		//ボーナスによって、背景色を変える
		int bonusCount = 0;
		// Counts the active bonuses; the count chooses between no bonus objects, the normal set,
		// and the large set.
		if (m_info.elementalCardBoost > 0)
		{
			bonusCount++;
		}
		if (m_info.isBorgCampaign)
		{
			bonusCount++;
		}
		if (m_info.isExpCampaign)
		{
			UITexture bonusIcon = m_expCampaignIcon.transform.FindChild("Texture").GetComponent<UITexture>();
			if (bonusIcon != null)
			{
				AssetManager.SetGeneralIcon("CMIcon_001", bonusIcon);
			}
			bonusCount++;
		}
		// Two or more bonuses show the large set, exactly one shows the normal set, and none hides
		// both.
		if (bonusCount > 1)
		{
			foreach(GameObject bg in m_expBonusObject)
			{
				bg.SetActive(false);
			}
			foreach(GameObject bg in m_expBonusObject_Large)
			{
				bg.SetActive(true);
			}
		}
		else if (bonusCount > 0)
		{
			foreach(GameObject bg in m_expBonusObject)
			{
				bg.SetActive(true);
			}
			foreach(GameObject bg in m_expBonusObject_Large)
			{
				bg.SetActive(false);
			}
		}
		else
		{
			foreach(GameObject bg in m_expBonusObject)
			{
				bg.SetActive(false);
			}
			foreach(GameObject bg in m_expBonusObject_Large)
			{
				bg.SetActive(false);
			}
		}

		// Resets the enhance bonus after it has been read, so it applies to this result only.
		GameManager.instance.BorgCampaignBonus = 1;

		// These two fields are set last, and ShowUI relies on them both.
		m_info.playUserList = resultInfo.PlayUserList;

		m_info.rentalMonsterList = resultInfo.rentalMonsterList;
	}

	/// <summary>
	/// Runs the post-tap sequence of popups in a fixed order, waiting on each one's close callback:
	/// mana count-up, challenges, boss trophies, event rewards, the reward list, the awaken or
	/// episode effect, the recording share, the mirage unlock, the reverse-quest popup, and finally
	/// an evolve or synergy-hint popup. It ends by setting ANIMATION_END.
	/// </summary>
	private IEnumerator StartBonusItemAnimation()
	{
		bool isWaitAnim = false;
		for (int i = 0; i < 4; i++)
		{
			if (m_info.memberMonsterGainedNetExp[i] >= masterDataManager.Instance.EXP_BIG_RESULT)
			{
				isWaitAnim = true;
			}
		}
		// Large gains add a fixed wait before the popups begin.
		if (isWaitAnim)
		{
			yield return new WaitForSeconds(MONSTER_ANIMATION_SKIPPABLE_TIME);
		}

		// Brings the parked background panel back into view.
		SetGameObjVisible(true, bgPanel.gameObject);

		string manaText = string.Empty;

		// The mana popup appears only when there are mana entries and the total is positive.
		if (resultManaList.Count > 0)
		{
			for (int i = 0; i < resultManaList.Count; ++i)
			{
				string temp = resultManaList[i].DisplayName;
				manaText = manaText + temp + System.Environment.NewLine;
			}

			// The popup's tap collider stays off until the count-up completes, so the popup cannot
			// be closed partway through.
			if (m_info.totalMana > 0)
			{
				UIBase modal = UIManager.ShowModalNoBgmFade("ModalStageClearRewardMana", null, delegate(Dictionary<string, object> x)
				{
					rewardTextAnimationEnds = true;
				});
				UILabel message = modal.transform.FindChild("wrap/MessageBG/Message").GetComponent<UILabel>();
				BoxCollider col = modal.transform.FindChild("wrap/TapArea").GetComponent<BoxCollider>();
				col.enabled = false;
				if (manaText != string.Empty)
				{
					ShowTextAnimation(message, manaText, delegate()
					{
						rewardTextAnimationEnds = true;
					});
				}
				// previousMana is the running total from StageResultManager. It is raised by this
				// result's mana only after the popup closes.
				int previousMana = Singleton<StageResultManager>.Instance.getPreMana();
				UILabel totalManaLabel = modal.transform.FindChild("wrap/mana_amounts/GetTotalMana/Num_GetTotalMana").GetComponent<UILabel>();
				totalManaLabel.text = string.Format("{0:#,##0}", previousMana);
				
				UILabel obtainedManaLabel = modal.transform.FindChild("wrap/mana_amounts/GetMana/Num_GetMana").GetComponent<UILabel>();
				obtainedManaLabel.text = string.Format("{0:#,##0}", m_info.totalMana);

				while (!rewardTextAnimationEnds)
				{
					yield return new WaitForEndOfFrame();
				}

				yield return new WaitForSeconds(0.5f);

				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_MANA_COUNT, false, false);		// Result管理画面のマナ/プレミアイムマナ獲得数値がカウントアップする際のSE
				rewardTextAnimationEnds = false;
				// Counts the gain down to 0 while the total rises. With a previous total of 1,000
				// and a gain of 300, a tween value of 100 shows a total of 1,200 and 100 obtained.
				iTween.ValueTo(gameObject, iTween.Hash(
					"name", "StageClear",
					"from", m_info.totalMana,
					"to", 0,
					"time", 0.5f,
					"onupdate", new System.Action<float>(
						(value) =>
						{
							totalManaLabel.text = string.Format("{0:#,##0}", previousMana + m_info.totalMana - (int)value);
							obtainedManaLabel.text = string.Format("{0:#,##0}", value);
						}
					),
					"onupdatetarget", gameObject,
					"oncomplete", new System.Action<float>(
						(value) =>
						{
							GameSoundManager.Instance.stopLoopSe();

							totalManaLabel.text = string.Format("{0:#,##0}", previousMana + m_info.totalMana);
							obtainedManaLabel.text = "0";
							col.enabled = true;
						}
					),
					"oncompletetarget", gameObject
				));

				// The flag was cleared before the count-up, and the popup's close callback sets it
				// again, so this loop waits for the player to close the popup.
				while (!rewardTextAnimationEnds)
				{
					yield return new WaitForEndOfFrame();
				}
				
				Singleton<StageResultManager>.Instance.AddPreMana(m_info.totalMana);
			}
		}

		bool isEndAnim = false;

		// チャレンジ
		isEndAnim = false;
		// The challenge popup shows only if some entry in the completion status array is above 1.
		if (masterDataManager.Instance.worldQuestData.dungeonResultData.ChallengeComplete != null && masterDataManager.Instance.worldQuestData.dungeonResultData.ChallengeComplete.Length > 0)
		{
			int[] newStatus = masterDataManager.Instance.worldQuestData.dungeonResultData.ChallengeComplete;
			bool newCheck = false;
			for (int i = 0; i < newStatus.Length; i++)
			{
				if (newStatus[i] > 1)
				{
					newCheck = true;
				}
			}
			if (newCheck)
			{
				Dictionary<string, object> resultParams = new Dictionary<string, object>();
				resultParams.Add("stageId", m_info.stageID);
				resultParams.Add("newCompleteStatus", newStatus);

				UIManager.ShowModalNoBgmFade("ModalChallenge", resultParams, delegate(Dictionary<string, object> x)
				{
					isEndAnim = true;
				});

				while (!isEndAnim)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}

		// 神の試練のボス撃破時は、リザルト後撃破モンスター図鑑をポップアップ
		isEndAnim = false;
		// Bosses with new trophies open their detail popup, using the stage's difficulty tab.
		if(worldStageMastrData != null && worldStageMastrData.bossMonsterID > 0)
		{
			EventCompletionMonsterItem compData = masterDataManager.Instance.userCompletionData.GetMonsterData().GetMonsterItemData(worldStageMastrData.bossMonsterID);
			if(compData != null && compData.CheckForNewTrophies())
			{
				// モーダルを開いて
				Dictionary<string, object> args = new Dictionary<string, object>();
				args.Add("MonsterId", worldStageMastrData.bossMonsterID);
				args.Add("Layout", PopupDivinePalaceOrdealDetail.Layout.RESULT);
				args.Add("UseTab", (WorldEventDifficultyInfo.DIFFICULTY)(worldStageMastrData.difficulty));
				UIManager.ShowModalNoBgmFade("PopupDivinePalaceOrdealDetail",args,delegate(Dictionary<string, object> x)
				{
					isEndAnim = true;
				});
				while (!isEndAnim)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
		
		// 報酬内訳
		isEndAnim = false;

		// Event rewards have their own popup, shown before the main reward list.
		if( resultEventResultList.Count > 0 )
		{
			Dictionary<string,object> resultParams = new Dictionary<string, object>();
			resultParams.Add("resultItemList", resultEventResultList);

			UIManager.ShowModalNoBgmFade("ModalStageClearSkillEvent", resultParams, delegate(Dictionary<string, object> x)
			{
				isEndAnim = true;
			});
			
			while (!isEndAnim)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		isEndAnim = false;
		// The reward list also receives the extra artifact and weapon rewards and the useAutoLoad
		// flag from the window's input data.
		if (resultItemList.Count > 0)
		{
			Dictionary<string,object> resultParams = new Dictionary<string, object>();
			resultParams.Add("itemList", resultItemList);
			resultParams.Add("resultExRewardAfs", resultExtraRewardArtifactList);
			resultParams.Add("resultExRewardWps", resultExtraRewardWeaponList);
			resultParams.Add("useAutoLoad", UIUtil.GetData<bool>(m_data, "useAutoLoad", false));

			UIManager.ShowModalNoBgmFade("ModalStageClearRewardList", resultParams, delegate(Dictionary<string, object> x)
			{
				isEndAnim = true;
			});

			while (!isEndAnim)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		//獲得モンスター覚醒演出
		int _awakenEffectMonsterId = 0;
		int _awakenEffectAbilityId = 0;
		//覚醒解禁対象だったら、モンスター覚醒演出を行うためのモンスターIdを取得
		if (m_info.IsEnableAwaken)
		{
			_awakenEffectMonsterId = m_info.awakenMonsterId;
			_awakenEffectAbilityId = m_info.awakenAbilityId;
		}
		//エピソード達成だったら、モンスター覚醒演出を行うためのモンスターIdを取得
		else if (m_info.IsEnableExtraEpisode){
			_awakenEffectMonsterId = m_info.ExAbilityUnlockMonsterId;
			_awakenEffectAbilityId = m_info.ExAbilityUnlockAbilityId;
		}

		//モンスター覚醒演出対象があれば
		if (_awakenEffectMonsterId > 0 && _awakenEffectAbilityId> 0)
		{
			comEffectPanel.gameObject.SetActive (true);
			SetPanelDepthByParent(comEffectPanel, 1);
			comEffectPanel.transform.FindChild ("PreEffect").gameObject.SetActive (true);
			MonsterManager.SetMonsterTexture (_awakenEffectMonsterId, comEffectPanel.transform.FindChild ("PreEffect/abilityMonster").GetComponent<UITexture> ());

			UILabel label = comEffectPanel.transform.FindChild ("PreEffect/MessageBG/Message").GetComponent<UILabel> ();
			string msg = UIManager.LocalizeKey ("STAGE_CLEAR_AWAKEN");
			if (m_info.IsEnableExtraEpisode)
			{
				msg = UIManager.LocalizeKey ("STAGE_CLEAR_EPISODE");
			}
			msg = string.Format (msg, masterDataManager.Instance.getMonsterMasterData (_awakenEffectMonsterId).MonsterName);
			rewardTextAnimationEnds = false;
			ShowTextAnimation (label, msg, delegate() {
				rewardTextAnimationEnds = true;
			});
			while (!rewardTextAnimationEnds) {
				yield return new WaitForEndOfFrame ();
			}
			
			//msg.lengthにかかる時間+把握のための時間
			yield return new WaitForSeconds (2.5f);
			comEffectPanel.transform.FindChild("PreEffect").gameObject.SetActive(false);

			// The prefab is loaded by asset path and instantiated, and its layer is switched
			// recursively so the effect panel renders it.
			GameObject goAwakenAnimationRef = AssetManager.LoadGameObject("Quest/Parts/ArousalAbility", string.Empty, typeof(GameObject), true, false, false, false, null) as GameObject;
			GameObject go = Instantiate (goAwakenAnimationRef);
			ArousalAnimationManager animManager = go.GetComponent<ArousalAnimationManager>();
			Transform trans = go.transform;
			trans.parent = comEffectPanel.transform;
			trans.localScale = Vector3.one;
			trans.localPosition = Vector3.zero;
			UIUtil.RecursiveLayerChange(go.transform, LayerMask.NameToLayer("2DNoBlur"));
			MonsterManager.SetMonsterTexture(_awakenEffectMonsterId, trans.FindChild("abilityMonster").GetComponent<UITexture>());
			//アビリティの情報取得
			AbilityTable.AbilityData amd = MasterDataAssets.GetAbilityRecord(_awakenEffectAbilityId);
			MonsterManager.SetMonsterTexture(_awakenEffectMonsterId, trans.FindChild("abilityMonsterWave").GetComponent<UITexture>());
			MonsterManager.SetAbilityIconTexture(_awakenEffectAbilityId, trans.FindChild("abilityIcon").GetComponent<UITexture>());
			MonsterManager.SetAbilityIconTexture(_awakenEffectAbilityId, trans.FindChild("abilityIconActive").GetComponent<UITexture>());
			trans.FindChild("abilityName").GetComponent<UILabel>().text = amd.Name;
			
			// In episode mode the standard title is blanked and the two long title labels and the
			// liberation text are shown instead.
			if (m_info.IsEnableExtraEpisode)
			{
				animManager.SetPlayMode(ArousalAnimationManager.PLAY_TYPE.EPISODE);
				trans.FindChild("abilityTitle").GetComponent<UILabel>().text = "";
				UILabel _long1 = trans.FindChild("abilityTitleLong1").GetComponent<UILabel>();
				UIUtil.SetActive(_long1.gameObject, true);
				_long1.text = UIManager.LocalizeKey("EX_ABILITY_GET_TITLE_1");
				UILabel _long2 = trans.FindChild("abilityTitleLong2").GetComponent<UILabel>();
				UIUtil.SetActive(_long2.gameObject, true);
				_long2.text = UIManager.LocalizeKey("EX_ABILITY_GET_TITLE_2");
				trans.FindChild("abilityText1").GetComponent<UILabel>().text = UIManager.LocalizeKey("EX_ABILITY_LIBERATION");
			}

			// The start sound plays now, and three more are scheduled at 0.5, 2.5 and 2.7 s.
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_START);
			StartCoroutine (delayPlaySE (0.5f, (int)GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_FIRST));
			StartCoroutine (delayPlaySE (2.5f, (int)GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_LOOP));
			StartCoroutine (delayPlaySE (2.7f, (int)GameSoundManager._SOUND_SE._SOUND_SE_LEVEL_MAX));
			// This loop continues until the animation manager reports IsPlaying as true.
			while (!animManager.IsPlaying) {
				yield return new WaitForEndOfFrame ();
			}
		}

		// An active recording is stopped here. The share popup is awaited only when there is a
		// movie to share.
		if (RecWrapper.Instance.IsCapturing)
		{
			bool isLobiEnd = false;

			RecWrapper.Instance.StopRecoding();

			if (RecWrapper.Instance.IsLobiRec && RecWrapper.Instance.HasMovie)
			{
				UIManager.ShowModal("ModalLobiShare", null, delegate(Dictionary<string, object> x) {
					isLobiEnd = true;
				} );
			}
			else
			{
				//KeepMovieボタンがOff
				isLobiEnd = true;
			}

			while (!isLobiEnd)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		//ミラージュ解禁演出
		isEndAnim = false;
		// The mirage unlock animation runs when the result names a monster to unlock, passing its
		// layer and stage.
		if(masterDataManager.Instance.worldQuestData.dungeonResultData.mirageUnlockMonster > 0)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("monsterId",masterDataManager.Instance.worldQuestData.dungeonResultData.mirageUnlockMonster);
			args.Add("layer",masterDataManager.Instance.worldQuestData.dungeonResultData.mirageUnlockLayer);
			args.Add("stageId",masterDataManager.Instance.worldQuestData.dungeonResultData.mirageStageId);
			UIManager.ShowModalNoBgmFade("ModalMirageReleaseAnimation",args,delegate(Dictionary<string, object> x)
			{
				isEndAnim = true;
			});
			while (!isEndAnim)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		// ハーフアニバーサリーのリバースクエスト用
		if(worldStageMastrData != null && worldStageMastrData.Type == (int)WorldStageMasterData.TYPE.REVERSE)
		{
			// Reverse quests show a popup only if the player owns the pre-evolution monster. This
			// window's callback is handed to that popup and then cleared here, so an evolve popup
			// afterwards gets a null callback.
			monsterMasterData monsterMstData = masterDataManager.Instance.getRebirthMonsterMasterDataFromStageId(worldStageMastrData.WorldStageID);
			int prevMonsterId = monsterMstData.EvolutionBeforeID;
			userMonsterData userMonster = masterDataManager.Instance.userMonster.GetUserMonsterData(prevMonsterId);
			if(userMonster != null)
			{
				Dictionary<string,object> param = new Dictionary<string,object>();
				param.Add("TitleName", m_info.stageName);
				param.Add("RebirthMonsterMstData", monsterMstData);
				param.Add("UserMonsterData", userMonster);
				UIManager.ShowModalNoBgmFade("PopupRebirthQuestResult", param,m_callback);
				m_returnData.Clear();
				m_callback = null;
			}
		}

		// 進化演出がある場合 evolvable
		int _id = CheckMonsterCanEvolve();
		int evolvableMonsterId = 0;
		// A non-zero evolvable id is turned into the user monster id the evolve popup expects.
		if (_id != 0)
		{
			evolvableMonsterId = MonsterManager.GetMonsterDataByMonsterID(_id).data.UserMonsterId;
		}

		if (evolvableMonsterId != 0)
		{
			// モーダルを開く
			Dictionary<string,object> param = new Dictionary<string,object>();
			param.Add("userMonsterId", evolvableMonsterId);
			UIManager.ShowModalNoBgmFade("PopupEvolveInfo", param,m_callback);
			m_returnData.Clear();
			m_callback = null;
		}
		else
		{
			// Synergy hints are shown only when no evolve popup opened, and the sequence waits for
			// them to close.
			DungeonResultData resultInfo = masterDataManager.Instance.worldQuestData.dungeonResultData;

			bool isPartyTipsEnd = false;
			if (resultInfo != null && resultInfo.HasAdviceResult == true && resultInfo.adviceResultData.Length > 0)
			{
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add("hintList", resultInfo.adviceResultData);
				UIManager.ShowModal("PopupSynergyHint", dic, delegate(Dictionary<string, object> x)
				{
					isPartyTipsEnd = true;
				});
			}
			else
			{
				isPartyTipsEnd = true;
			}

			while (!isPartyTipsEnd)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		// Update hides the window on the next frame.
		mState = RESULT_STATE.ANIMATION_END;
	}

	#endregion

    /// <summary>
    /// Opens the guild-creation flow, unless the shop is open. If the player is in a guild when the
    /// popup returns, the window switches back to the centre close button, moves to the invite view
    /// when the player has recruit permission, and plays the creation effect and title tweens.
    /// </summary>
    public void OnTapGuildCreate()
	{
		if (m_purchaseWindowOpened) {
			return;
		}

		if (m_mpbOverlay != null)
		{
			m_mpbOverlay.SetActive(false);
		}

        Dictionary<string,object> dic = new Dictionary<string, object>();
        dic.Add("ParamList", WidgetGuildEditStep.GetSlideHelpParam(WidgetGuildEditStep.SLIDE_TYPE.GUILD_MAKE));
        dic.Add("from", PopupSlideGuildEdit.FROM_TYPE.MULTI_RESULT);
        UIManager.ShowModal("PopupSlideGuildEdit", dic , delegate(Dictionary<string, object> result)
        {
			if (m_mpbOverlay != null)
			{
				m_mpbOverlay.SetActive(true);
			}

			// Nothing changes if the popup closes without a guild being formed, apart from the
			// overlay coming back.
			if (Singleton<GuildManager>.Instance.IsInGuild())
			{
				m_btnCloseLeft.SetActive(false);
				m_btnGuildCreate.SetActive(false);
				m_btnCloseCenter.SetActive(true);

				//細かく調べても、呼び出し元は1つだからこの判定は要らない
				bool isInvite = GuildMemberData.IsPermission(Singleton<GuildManager>.Instance.GetSelfRole(), GuildMemberData.PERMISSION.RECRUIT_ACT);
				if (isInvite)
				{
					if (m_mpbOverlay != null)
					{
						m_mpbOverlay.SetViewType(GUILD_VIEW_TYPE.INVITE);
					}

					SetMultiPlayerTitleLabel(GUILD_VIEW_TYPE.INVITE);
				}

				m_guildCreateEffect.SetActive(true);

				TweenAlpha tweenAlpha = m_withPlayersTitleObj.GetComponent<TweenAlpha>();
				if (tweenAlpha != null)
				{
					tweenAlpha.enabled = true;
				}

				TweenPosition tweenPosition = m_withPlayersTitleObj.GetComponent<TweenPosition>();
				if (tweenPosition != null)
				{
					tweenPosition.enabled = true;
				}

				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_CHANGE_TRIBE);
			}

        } , false );
    }

	/// <summary>
	/// Handles taps and Back. The action depends on the phase: a tap finishes the monster gauges,
	/// skips the awaken rate or the rank bar, or during TAP_WAITING opens the score popup for the
	/// result type. Taps are ignored while the shop is open.
	/// </summary>
	public void DialogTapped()
	{
		if (m_purchaseWindowOpened) {
			return;
		}

		switch (mState)
		{
			// Shows the bonus icons and the EXP text, then jumps every unfinished slot to its
			// final display.
			case RESULT_STATE.MONSTER_ANIMATION:
				// 演出をキャンセルして、結果だけ出す
				if (m_info.isExpCampaign)
				{
					m_expCampaignIcon.SetActive(true);
					m_borgIcon.SetActive(false);
				}
				else if (m_info.isBorgCampaign)
				{
					m_borgIcon.SetActive(true);
				}
				else
				{
					m_borgIcon.SetActive(false);
				}

				if (m_info.elementalCardBoost > 0)
				{
					goCardBonus.SetActive(true);
				}
				else
				{
					goCardBonus.SetActive(false);
				}

				SetExpText();

				// 2秒キャンセルできない。大型のものがなくなればすぐキャンセル可能になる
				if (m_monsterAnimationTime > 0.0f)
				{
					// Within the skippable time, any large gain refuses the skip; once the timer
					// runs out the skip goes through.
					for (int i = 0; i < 4; i++)
					{
						if (m_info.memberMonsterGainedNetExp[i] >= masterDataManager.Instance.EXP_BIG_RESULT)
						{
							return;
						}
					}
				}
				

				// Setting the flag first makes the bonus coroutine and the monster coroutine,
				// which check it after their waits, stop instead of starting more passes.
				monsterAnimationFinished = true;

				GameSoundManager.Instance.stopLoopSe();

				// Stops every gauge, jump and drop tween at once.
				iTween.StopByName(gameObject, "StageClear");
				StopCoroutine(StartMonsterAnimation());
				for (int i = 0; i < 4; i++)
				{
					if (m_info.memberMonsterGainedNetExp[i] == 0)
					{
						continue;
					}
					StopCoroutine(PlayMonsterExpBonusAnimation(i));
					goMonsterLevelUpTexts[i].SetActive(false);
					comMonsterPics[i].gameObject.SetActive(false);
					comMonsterIcons[i].gameObject.SetActive(true);
					Util.SetLocalY(comMonsterPics[i].transform, 60.0f);
					m_comMonsterEXPBonusLabel[i].gameObject.SetActive(false);

					// Slots already at END keep the display their last pass left.
					if (member[i] == null || monsterAnimationState[i] == MONSTER_ANIMATION_STATE.END)
					{
						continue;
					}

					// member[i].Level and Exp hold the level and EXP shown after the result. A
					// level different from the one the result started at means the slot leveled
					// up.
					bool isNotBaseLevel = (m_info.memberMonsterCurrentLv[i] != member[i].Level) ? true : false;
					bool isMaxLevel = CalcMonster.IsLevelMax(member[i].MonsterId, member[i].Level);

					monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(member[i].MonsterId);

					if (isMaxLevel)
					{
						comExpGauge[i].value = 0.0f;
						comExpGauge[i].gameObject.SetActive(false);
						goMonsterLevelMaxTexts[i].SetActive(true);
					}
					else
					{
						// Same gauge fraction as in ShowUI, computed from the monster's final
						// level and EXP.
						comExpGauge[i].value = (float)(member[i].Exp - CalcMonster.CalcExp(monsterData, member[i].Level)) / (float)(CalcMonster.CalcExp(monsterData, member[i].Level + 1) - CalcMonster.CalcExp(monsterData, member[i].Level));
						userMonsterData data = masterDataManager.Instance.userMonster.GetUserMonsterData(member[i].MonsterId);
						comMonsterEXPTitle[i].gameObject.SetActive(true);
						comMonsterEXP[i].text = "" + data.ExpFromLevel;
						comMonsterEXPNext[i].text = "/" + data.ExpBaseForNextLevel;
						if (m_info.memberMonsterGainedNetExp[i] >= masterDataManager.Instance.EXP_BIG_RESULT)
						{
							m_comMonsterEXPDiffLarge[i].gameObject.SetActive(true);
							m_comMonsterEXPDiffLarge[i].text = string.Format("{0:n0}", m_info.memberMonsterGainedNetExp[i]);
							GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET);
						}
						else
						{
							m_comMonsterEXPDiff[i].gameObject.SetActive(true);
							m_comMonsterEXPDiff[i].text = string.Format("{0:n0}", m_info.memberMonsterGainedNetExp[i]);
						}
					}
					// The diffs are computed in one step as final minus starting values, not added
					// up pass by pass.
					if (isNotBaseLevel)
					{
						int hp = CalcMonster.CalcHp(member[i].MonsterId, member[i].Level) - CalcMonster.CalcHp(member[i].MonsterId, m_info.memberMonsterCurrentLv[i]);
						int attack = CalcMonster.CalcAttack(member[i].MonsterId, member[i].Level, member[i].Souls) - CalcMonster.CalcAttack(member[i].MonsterId, m_info.memberMonsterCurrentLv[i], member[i].Souls);
						comMonsterHP[i].text = string.Format("{0:#,##0}", CalcMonster.CalcHp(member[i].MonsterId, member[i].Level, member[i].Souls));
						comMonsterATK[i].text = string.Format("{0:#,##0}", CalcMonster.CalcAttack(member[i].MonsterId, member[i].Level, member[i].Souls));
						comMonsterLevel[i].text = string.Format("{0:#,##0}", member[i].Level);
						comMonsterHPDiff[i].gameObject.SetActive(true);
						comMonsterATKDiff[i].gameObject.SetActive(true);
						comMonsterLevelDiff[i].gameObject.SetActive(true);
						comMonsterHPDiff[i].text = "+" + hp;
						comMonsterATKDiff[i].text = "+" + attack;
						comMonsterLevelDiff[i].text = "+" + (member[i].Level - m_info.memberMonsterCurrentLv[i]);

						TweenScale scale = comMonsterLevel[i].gameObject.GetComponent<TweenScale>();
						if (scale != null)
						{
							scale.ResetToBeginning();
							scale.PlayForward();
						}
					}

					if (m_info.memberMonsterGainedNetExp[i] == 0)
					{
						continue;
					}

					// A slot caught mid-animation just drops back. A slot that never started, and
					// is not at max level, plays the level-up effect if it leveled and then a jump
					// that drops back on its own.
					if (monsterAnimationState[i] == MONSTER_ANIMATION_STATE.RUNNING)
					{
						MonsterDropAnimation(i);
					}
					else if (isMaxLevel == false && monsterAnimationState[i] == MONSTER_ANIMATION_STATE.NONE)
					{
						if (isNotBaseLevel)
						{
							MonsterLevelUpAnimation(i);
						}
						MonsterJumpAnimation(i, true);
					}
				}
				// Applies the same awaken check as Update.
				if (m_awakenBonusPoint > 0 && m_afterAwakenBonus > 0)
				{
					mState = RESULT_STATE.MONSTER_KAKUSEI_START;
				}
				else
				{
					mState = RESULT_STATE.PLAYER_RANK_ANIMATION_START;
				}
				break;
			// Finishes the awaken count-up at once, then moves to the rank bar.
			case RESULT_STATE.MONSTER_KAKUSEI:
				SkipAwakenAnimation();
				mState = RESULT_STATE.PLAYER_RANK_ANIMATION_START;
				break;
			// Jumps the rank bar to its end and goes to the tap wait.
			case RESULT_STATE.PLAYER_RANK_ANIMATION:

				GameSoundManager.Instance.stopLoopSe();
				playerExpBar.skip();
				mState = RESULT_STATE.TAP_WAITING;
				break;
			// The score popup depends on the result type: an event score, a guild raid score, a
			// solo tower with at least one cleared floor, or none. Each popup's callback sets
			// BONUS_ITEM_ANIMATION_START; with none, the state is set directly.
			case RESULT_STATE.TAP_WAITING:
				for (int i = 0; i < 4; i++)
				{
					ClearMonsterEffect(i);
				}
				// A positive event score opens the drop-bonus popup. A tower event with a negative
				// score opens the ranking list, and every other event score opens the score popup.
				WorldQuestData d = masterDataManager.Instance.worldQuestData;
				EventRankingScore _scoreResult = d.eventRankingScore;
				if(_scoreResult != null)
				{
					if (_scoreResult.TotalScore > 0)
					{
						System.Action escort = () => { mState = RESULT_STATE.BONUS_ITEM_ANIMATION_START; };
						Dictionary<string, object> dic = new Dictionary<string, object>();
						dic.Add("ResultCB", escort);
						UIManager.ShowModal("ModalScoreDropBonus", dic);
					}
					else if(_scoreResult.EventType == (int)EventData.EVENT_TYPE.TOWER_MAP && _scoreResult.totalScore < 0)
					{
						//もし記録としてスコアが-の場合は、ランキングを開く
						System.Action<Dictionary<string,object>> escort = delegate(Dictionary<string,object> dict) {
							//完了したら、ドロップボーナスへ移行する。
							mState = RESULT_STATE.BONUS_ITEM_ANIMATION_START;
						};
						// The ranking request is scoped to this tower event's id and to the ALL
						// category only.
						int spot_id = masterDataManager.Instance.worldQuestData.towerEventInfo.WorldTowerEventId;
						int _event_type = _scoreResult.EventType;
						int[] categories = { (int)RankingManager.CATEGORY.ALL };
						RankingManager.Instance.SetupRequestData(spot_id, _event_type, categories, 1, 10, 1, 5, 5);
						RankingManager.OpenRankingList((EventData.EVENT_TYPE)_scoreResult.EventType, masterDataManager.Instance.worldQuestData.towerEventInfo.WorldTowerEventTitle, false, escort, false, false);
					}
					else
					{
						//タワー以外の場合は、スコアを開く
						System.Action escort = () => { mState = RESULT_STATE.BONUS_ITEM_ANIMATION_START; };
						Dictionary<string, object> dic = new Dictionary<string, object>();
						dic.Add("ResultCB", escort);
						UIManager.ShowModal("ModalScore", dic);
					}
				}
				else if(d.guildScoreData != null)
				{
					//大金星の場合、アイテムリストに入れる
					d.guildScoreData.CheckHasDamageScoreReward(resultItemList);
					
					// The raid score data is given resultItemList before the popup opens, so
					// anything it adds appears in the later reward-list popup.
					Dictionary<string, object> dic = new Dictionary<string, object>();
					dic.Add("scoreData",d.guildScoreData);
					dic.Add("ResultCB", (System.Action)(() => { mState = RESULT_STATE.BONUS_ITEM_ANIMATION_START; }));
					UIManager.ShowModal("PopupGuildRaidScore", dic);
				}
				else if(masterDataManager.Instance.worldQuestData.soloTowerScoreData != null && masterDataManager.Instance.worldQuestData.soloTowerScoreData.ClearFloorNum() > 0)
				{
					// The solo tower popups run in their own coroutine, which sets the next state
					// when they close.
					StartCoroutine(StartSoloTowerScore());
				}
				else
				{
					mState = RESULT_STATE.BONUS_ITEM_ANIMATION_START;
				}
				// Turned off once the tap has been handled, so further taps on this area have no
				// effect.
				comTapAreaCollider.enabled = false;

				break;
		}
	}
	
	#region For Second Popup
	/// <summary>
	/// Shows the solo tower score popup and waits for it to close. If the result's ranking flag is
	/// set, it does the same for the all-ranking popup, then moves to the bonus item phase.
	/// </summary>
	private IEnumerator StartSoloTowerScore()
	{
		bool isOpen = true;
		UIManager.ShowModal("PopupSoloTowerScore",null,delegate(Dictionary<string,object> x){
			isOpen = false;
		});
		
		while(isOpen)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// The ranking popup appears only when rankingFlg is above zero.
		if (masterDataManager.Instance.worldQuestData.dungeonResultData.rankingFlg > 0)
		{
			isOpen = true;
			UIManager.ShowModal("PopupSoloTowerAllRanking",null,delegate(Dictionary<string,object> x){
				isOpen = false;
			});
			
			while(isOpen)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		mState = RESULT_STATE.BONUS_ITEM_ANIMATION_START;
	}
	#endregion
	
	#region Optionals

	/// <summary>
	/// Back takes the same path as a tap, so it skips or advances the current phase rather than
	/// closing the window.
	/// </summary>
	public override void OnBack()
	{
		DialogTapped();
	}

	#endregion
	#region Coroutines

	/// <summary>
	/// Plays the sound effect after the given delay. The effect is passed as an int so the
	/// coroutine can be started with an enum cast.
	/// </summary>
	private IEnumerator delayPlaySE(float _time, int _se)
	{
		yield return new WaitForSeconds(_time);
		GameSoundManager.Instance.playSE((GameSoundManager._SOUND_SE)_se, false, true);
	}

	/// <summary>
	/// Per-slot progress: NONE before the first pass, RUNNING while passes are under way, END once
	/// finished or skipped.
	/// </summary>
	private enum MONSTER_ANIMATION_STATE { NONE, RUNNING, END };
	/// <summary>
	/// Listed in the order the window normally moves through them. Both KAKUSEI states are entered
	/// only when the awaken bonus applies.
	/// </summary>
	private enum RESULT_STATE { NONE, MONSTER_ANIMATION_START, MONSTER_ANIMATION, MONSTER_KAKUSEI_START, MONSTER_KAKUSEI, PLAYER_RANK_ANIMATION_START, PLAYER_RANK_ANIMATION, TAP_WAITING, BONUS_ITEM_ANIMATION_START, BONUS_ITEM_ANIMATION, ANIMATION_END, END };
	private RESULT_STATE mState = RESULT_STATE.NONE;

	#endregion

	/// <summary>
	/// True from the moment the shop opens until its callback runs.
	/// </summary>
	private bool m_purchaseWindowOpened = false;
	#region TestOnly
	/// <summary>
	/// Fixed result for test mode: gains large enough to show the big labels, a card boost of 2,
	/// and a total multiplier of 2. m_data is replaced so later reads of it find this info.
	/// </summary>
	private void MakeTestResultInfo()
	{
		m_info = new StageResultInfoForUI();
		m_info.stageID = 1;
		m_info.gainedExp = 15;
		m_info.totalMana = 8300;
		m_info.ExAbilityUnlockMonsterId = 1872;
		m_info.ExAbilityUnlockAbilityId = 1864;



		// テスト表示用
		m_info.memberMonsterGainedNetExp = new int[4];
		m_info.memberMonsterGainedNetExp[0] = 100000;
		m_info.memberMonsterGainedNetExp[1] = 500000;
		m_info.memberMonsterGainedNetExp[2] = 500000;
		m_info.memberMonsterGainedNetExp[3] = 500000;

		m_info.isBorgCampaign = false;
		m_info.elementalCardBoost = 2;
		m_info.totalExpBoost = 2;

		// Also gives later UIUtil.GetData lookups a dictionary to read from.
		m_data = new Dictionary<string, object>();
		m_data.Add("StageResultInfoForUI", m_info);
	}
	#endregion

	/// <summary>
	/// Skippable-time countdown, loaded in Update and read by DialogTapped.
	/// </summary>
	private float m_monsterAnimationTime;
	
	/// <summary>
	/// Shows the awaken badge and plays its clip, sets the bonus text, then starts the count-up
	/// coroutine from the monster's current percent.
	/// </summary>
	private void SetAwakenBonusIcon(userMonsterData monsterData)
	{
		m_awakenBonus.SetActive(true);
		if(m_animation != null)
		{
			m_animation.Play("ResultAwakeRate");
		}
		
		// The percent is stored as text with a "%" sign; "12.5%" parses as 12.5. A failed parse is
		// logged and the start stays 0.
		m_beforeAwakenBonus = 0;
		try
		{
			m_beforeAwakenBonus = float.Parse(monsterData.SecretAbilityPercent.Replace("%",string.Empty));
		}
		catch (System.Exception e)
		{
			Debug.Log(e);
		}
		UILabel label = m_awakenBonus.transform.FindChild("AwakeBatch/AwakeBonusNum").GetComponent<UILabel>();
		label.text = string.Format("+{0:#,0.0}%",m_awakenBonusPoint);
		
		StartCoroutine(_WaitForAwakeAnimation());
	}
	
	/// <summary>
	/// Jumps the awaken clip to its 1-second point, samples that frame and stops it. It then
	/// cancels any running count-up, writes the final percent, and marks the phase finished.
	/// </summary>
	private void SkipAwakenAnimation()
	{
		Debug.LogWarning("SkipAwakenAnimation!!!");
		
		UILabel label = m_awakenBonus.transform.FindChild("AwakeBatch/AwakeNum").GetComponent<UILabel>();
		// Sampling before stopping leaves the widgets posed as at the clip's 1-second point, not
		// at its start.
		if(m_animation != null && m_animation.isPlaying)
		{
			m_animation["ResultAwakeRate"].time = 1.0f;
			m_animation.Sample();
			m_animation.Stop();
		}
		StopCoroutine(_WaitForAwakeAnimation());
		label.InterpolateNumbersCancel();
		label.text = string.Format("{0:#,0.0}%",m_afterAwakenBonus);
		
		monsterAnimationFinished = true;
	}
	
	/// <summary>
	/// Shows the starting percent, waits one frame so the clip can begin, and waits out the clip.
	/// It then counts up to the after value over one second, and that count-up's callback ends the
	/// phase.
	/// </summary>
	private IEnumerator _WaitForAwakeAnimation()
	{
		UILabel label = m_awakenBonus.transform.FindChild("AwakeBatch/AwakeNum").GetComponent<UILabel>();
		label.text = string.Format("{0:#,0.0}%",m_beforeAwakenBonus);
		
		yield return new WaitForEndOfFrame();
		
		// Without an animation component there is no clip to wait for, so the count-up starts
		// straight away.
		if(m_animation != null)
		{
			while(m_animation.isPlaying)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		// The count uses the same one-decimal percent format as the static labels.
		label.InterpolateNumbersDouble(m_beforeAwakenBonus, m_afterAwakenBonus, 1.0f, () =>
		{
			monsterAnimationFinished = true;
		}, 0, "{0:#,0.0}%");
	}

    /// <summary>
    /// マナ欠乏時のエレカ自動育成画面を表示するためのフラグ付けをします。
    /// </summary>
    public void RequestVipCardMerchantPopup() {
       
        // Without result info there is no stage id to report.
        if (m_info == null) {
            return;
        }
        // Any time left on the card means no request is made.
        VipData vip = masterDataManager.Instance.userDataInfo.Vip;
        if (vip != null && vip.RemainingTimeNow > 0) {
            // すでに有効なので表示しません
            return;
        }
        
        // GameManagerに表示依頼を飛ばします
        masterDataManager.Instance.vipCardMerchantInfoViewStage = m_info.stageID;
    }
    
    /// <summary>
    /// Shows the total-EXP holder only when a card boost is active. The multiplier label is set
    /// only when at least one bonus applies, and it is left unchanged when none do.
    /// </summary>
    private void SetExpText()
    {
        if (m_info == null)
        {
            return;
        }
        if (m_info.elementalCardBoost > 0)
        {
            m_totalExpHolder.SetActive(true);
        }
        else
        {
            m_totalExpHolder.SetActive(false);
        }
        
        // Counts the same three bonuses as MakeResultInfo.
        int bonusCount = 0;
        if (m_info.elementalCardBoost > 0)
        {
            bonusCount++;
        }
        if (m_info.isBorgCampaign)
        {
            bonusCount++;
        }
        if (m_info.isExpCampaign)
        {
            bonusCount++;
        }
        // With two or more bonuses the label shows totalExpBoost directly; with three bonuses at
        // rates 2, 2 and 3 (starting from 1) it shows 12.
        if (bonusCount >= 2)
        {
            string strTotalBonus = UIManager.LocalizeKey("RESULT_EXP_TITLE_2", "{0}倍UP中!");
            int bonusOffset = m_info.totalExpBoost;
			m_totalExpBonusLabel.text = string.Format(strTotalBonus, bonusOffset);
		}
		else if (bonusCount > 0)
		{
			// With one bonus, a non-positive multiplier is shown as 0.
			int bonusOffset = 0;
			if (m_info.totalExpBoost > 0)
	        {
	            bonusOffset = m_info.totalExpBoost;
	        }
	        string strTotalBonus = UIManager.LocalizeKey("RESULT_EXP_TITLE_2", "{0}倍UP中!");
	         
	        m_totalExpBonusLabel.text = string.Format(strTotalBonus, bonusOffset);
		}
    }
}
