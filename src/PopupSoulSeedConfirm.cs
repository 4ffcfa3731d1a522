/*
 * Runs a popup that raises a monster's soul count by spending soul seeds, or performs the soul
 * master step with a burst item once souls are full, and otherwise explains how to get the missing
 * seeds and links to the right world-map spot, gate, trade or event. Initialize picks exactly one
 * layout from the monster's state and drop-position flags. Only when every seed for the next soul
 * is owned does it load the ability widget and size the stepper with CalculateMaxSoul. Each step
 * of the stepper reruns SetupSoulData, which rebuilds the seed lists and the running totals. The
 * isLock flag is set before each modal or server request and cleared in its callback, and Hide
 * does nothing while it is set; server results come back through methods named as strings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using JsonFx.Json;

public class PopupSoulSeedConfirm : UIWindow
{
	/// <summary>
	/// Hold-to-repeat timing in seconds: while a stepper button is held, the repeat interval starts
	/// at 0.3, drops by 0.025 after each repeat while still above 0.05, and so bottoms out near
	/// 0.05 after about ten repeats.
	/// </summary>
	const float STARTING_SPEED = 0.3f;
	const float MAX_SPEED = 0.05f;
	const float ACCELERATION = 0.025f;

	/// <summary>
	/// Seed slots share one index across these arrays: slot i holds the icon anchor, name label and
	/// required-count label for the i-th seed in m_seeds after its Rank sort.
	/// </summary>
	[SerializeField]
	private GameObject[] m_seedAnchors;
    [SerializeField]
	private UILabel[] m_seedLabels;
	[SerializeField]
	private UILabel[] m_seedNums;
    [SerializeField]
    private UILabel m_notEnoughLabel;

    [Header("For Arena")]
    [SerializeField]
    private UILabel m_arenaDescriptionLabel;

    [SerializeField]
    [Header("For Empty")]
    private GameObject m_emptySoulSeed;
    [SerializeField]
    private GameObject m_emptyBattleArena;
    [SerializeField]
    private GameObject m_emptyMysterious;
    [SerializeField]
    private GameObject m_emptyElementalCoin;

    [Header("For Empty Texture")]
    [SerializeField]
    private UITexture m_emptyBattleArenaTexture;
    [SerializeField]
    private UITexture m_emptyElementalCoinTexture;

    [SerializeField]
    private GameObject m_wrapItem;

    [Header("For Soul Add Buttns")]
    [SerializeField]
    private GameObject m_wrapSoulBtn;

	/// <summary>
	/// Current repeat interval for Update; OnPressAddSoulFluctuation resets it to STARTING_SPEED on
	/// every new press.
	/// </summary>
	private float m_upSpeed = STARTING_SPEED;
	/// <summary>
	/// Backing field only; set it through isLock so the reserve buttons are locked with it.
	/// </summary>
	private bool _isLock;
    /// <summary>
    /// Taken from the last seed visited in Initialize's seed loop. A value of 2 sends the player to
    /// the tower event, any other value except 1 means no route is offered, and 1 leads to the
    /// drop-flag checks.
    /// </summary>
    private int seedWorldId = 1;
	/// <summary>
	/// Number of souls the player has chosen to add, kept between m_minAddSouls and m_maxAddSouls
	/// by OnAddSoul and OnMinusSoul. Nothing in the class changes the minimum from 1.
	/// </summary>
	private int m_addSoul = 1;
	private int m_maxAddSouls = 1;
	private int m_minAddSouls = 1;
    /// <summary>
    /// Tribe of the last seed in Initialize's loop; it is compared with the tower event's tribe to
    /// decide whether the event button is live.
    /// </summary>
    private int m_usingTribe;
	private userMonsterData m_userMonster;
    private int m_seedGroupId;
    /// <summary>
    /// Hold state used by Update: whether a stepper button is down, which one (0 add, 1 minus), and
    /// the time since the last repeat.
    /// </summary>
    private bool m_isPressed;
    private int m_fluctuationParam;
    private float m_pressedTime;
    /// <summary>
    /// Crystal cost of force-opening the gate, read from the force stage info in SuccessEventInfo
    /// and compared with the player's StarPiece in OnGateForceButton.
    /// </summary>
    private int m_useCrystal;
    /// <summary>
    /// Force-openable stage whose attribute matches the monster, chosen in SuccessEventInfo;
    /// UseItemConfirm uses its name and UnlockGate uses its id. It stays null if no stage matches.
    /// </summary>
    private WorldStageTable.WorldStageData m_stageData;
    /// <summary>
    /// Stage id of a schedule-type seed event, recorded by GetDailyEventInfo; OnGateForceButton
    /// uses it only to name the stage in its confirmation.
    /// </summary>
    private int m_openStageId;
    /// <summary>
    /// Set once a world-map load has been started so repeated taps do not start more teardowns and
    /// wait coroutines.
    /// </summary>
    private bool waitingOnMap;
    /// <summary>
    /// Seed requirements keyed by the soul count being reached; SetupSoulData looks up Souls plus
    /// the number added.
    /// </summary>
    private Dictionary<int, List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>>	m_seedGroupList = new Dictionary<int, List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>>();
	/// <summary>
	/// Maps each seed record to its requirement entry for the soul level SetupSoulData last built;
	/// it is cleared and refilled on every call.
	/// </summary>
	private Dictionary<MonsterSoulPieceTable.MonsterSoulPieceData, MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData> m_seedToGroup = new Dictionary<MonsterSoulPieceTable.MonsterSoulPieceData, MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>();
	private List<MonsterSoulPieceTable.MonsterSoulPieceData> m_seeds = new List<MonsterSoulPieceTable.MonsterSoulPieceData>();
	/// <summary>
	/// Running total of each seed id required across all souls chosen so far. Each step adds or
	/// subtracts one level's amount rather than recomputing the whole sum.
	/// </summary>
	private Dictionary<int, int> m_totalUseSeed = new Dictionary<int, int>();
    /// <summary>
    /// Seed icon instance per slot index; icons are created once and later only shown or hidden.
    /// </summary>
    private Dictionary<int, GameObject>	m_seedIconObject = new Dictionary<int, GameObject>();
    /// <summary>
    /// White at 40% alpha, used to dim disabled buttons and seed icons the player cannot yet
    /// afford.
    /// </summary>
    private Color m_offColor = new Color(1.0f, 1.0f, 1.0f, 0.4f);

    /// <summary>
    /// Chooses the message and buttons in SetupSoulGetBtn; Initialize switches it to Events or
    /// Chunk from the drop flags, and otherwise it keeps this default.
    /// </summary>
    private monsterMasterData.MONSTER_DROP_TYPE m_dropType = monsterMasterData.MONSTER_DROP_TYPE.GachaB;

	[SerializeField]
	private UISprite m_addSoulButton;
	[SerializeField]
	private UISprite m_minusSoulButton;
	[SerializeField]
	private UISlider m_soulSlider;
	[SerializeField]
	private UILabel m_addSoulLabel;

    [SerializeField]
    private UnityEngine.GameObject m_wrapGateForceOpen;

    [SerializeField]
    private UILabel m_gateForceCrystal;
    [SerializeField]
    private UILabel m_gateInfoText;
    [SerializeField]
    private UILabel m_gateForceTime;

    [SerializeField]
    private GameObject m_gaterRightBtn;
    [SerializeField]
    private ReserveButtonEvents m_reserveButtons;

    [SerializeField]
    private GameObject m_wrapBtn;
    [SerializeField]
    private GameObject m_btnSoulGate;
    [SerializeField]
    private GameObject m_btnEventQuest;
    [SerializeField]
    private GameObject m_btnEncounter;
    [SerializeField]
    private GameObject m_btnPieceQuest;
    [SerializeField]
    private GameObject m_btnBattleArena;
    [SerializeField]
    private GameObject m_btnDivinePalace;
    [SerializeField]
    private GameObject m_btnElementalCoinTrade;
    [SerializeField]
    private GameObject m_btnBack;
    [SerializeField]
    private GameObject m_hintBtn;

    /// <summary>
    /// World stage id mapped to the schedule events for that stage whose attributes include the
    /// monster's attribute; rebuilt by CreateSeedScheduleEventItemList.
    /// </summary>
    private Dictionary<int ,List<WorldSeedEventInfo> > m_SeedItemList = new Dictionary<int, List<WorldSeedEventInfo> >();


    /// <summary>
    /// Every lock change also goes to the reserve buttons, so they ignore taps while a modal, hold
    /// or request is pending.
    /// </summary>
    private bool  isLock{
		get {
			return _isLock;
		}
		set {
			_isLock = value;
			m_reserveButtons.isButtonLock = value;
		}
	}

	/// <summary>
	/// Branch order decides the layout when several flags are set: full souls with burst available
	/// comes first, then Arena, Championship, Trade, no seed group, and finally the normal seed
	/// layout. Each earlier branch returns before the seed logic runs.
	/// </summary>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		// Only SetupSoulMaster shows this wrapper again, so every other layout starts with it
		// hidden.
		m_wrapSoulMaster.SetActive(false);

		isLock = false;

		// Starts true and is cleared by any seed that is missing or short; when no UserMonster is
		// passed, the loop never runs and it stays true.
		var isAllGetSeed = true;

		for( var i = 0 ; i < m_seedLabels.Length ; ++i )
			m_seedLabels[ i ].text = string.Empty;

		// The stepper always opens at one soul.
		m_addSoul = 1;

		if( data.ContainsKey( "UserMonster" ) )
		{
			m_userMonster = ( userMonsterData )data[ "UserMonster" ];
		}
		
		MonsterTable.MonsterData monsterBase = null;

		if( m_userMonster != null )
		{
			// The record is swapped for evolution step 1 of the same category, so drop flags and
			// the seed group come from the first form whatever the user's current evolution is.
			monsterBase = MasterDataAssets.GetMonsterRecord( m_userMonster.MonsterId );
			monsterBase = MasterDataAssets.GetMonsterRecordWithCategoryAndEvolutionStep( monsterBase.MonsterCategoryId, 1 );

			// With souls full and a burst possible, the soul master layout replaces all seed
			// handling.
			if( m_userMonster.IsSoulMax && m_userMonster.CanSoulBurst )
			{
				SetupSoulMaster();
				return;
			}
			else if( ( monsterBase.DropPosition & ( int )MonsterDropPosition.BattleArena ) > 0) //Arena
			{
				// Arena-only monster: the seed area is hidden and a single arena button plus the
				// arena picture is shown.
				m_wrapSoulBtn.SetActive( false );
				m_emptyBattleArena.SetActive(true);
				m_wrapBtn.SetActive(true);
				m_btnBattleArena.SetActive(true);
                m_hintBtn.SetActive(false);

                m_notEnoughLabel.text =  UIManager.LocalizeKey( "SOUL_MAKE_MESSAGE7" );

                //画像はじかれると null なので差し替える
                UnityEngine.Texture _texture = AssetManager.Tutorial.GetTexture("battle_arena_image");
                // The arena picture replaces the texture only when the asset loads; otherwise the
                // prefab's texture stays.
                if (_texture != null)
                {
                    m_emptyBattleArenaTexture.mainTexture = _texture;
                }
                return;
			}
			else if( ( monsterBase.DropPosition & ( int )MonsterDropPosition.Championship ) > 0) //Championship
			{
				// Championship-only monster: same picture as the arena but no button, and the text
				// goes on the arena description label instead of m_notEnoughLabel.
				m_wrapSoulBtn.SetActive( false );
				m_emptyBattleArena.SetActive(true);
				m_wrapBtn.SetActive(false);
				m_btnBattleArena.SetActive(false);
                m_hintBtn.SetActive(false);

                m_arenaDescriptionLabel.text =  UIManager.LocalizeKey( "SOUL_MAKE_MESSAGE_CHAMPIONSHIP" );

                //画像はじかれると null なので差し替える
                UnityEngine.Texture _texture = AssetManager.Tutorial.GetTexture("battle_arena_image");
                if (_texture != null)
                {
                    m_emptyBattleArenaTexture.mainTexture = _texture;
                }
                return;
			}
			else if( ( monsterBase.DropPosition & ( int )MonsterDropPosition.Trade ) > 0) //Coin Trade
			{
				// Coin-trade monster: shows the coin picture and the coin trade button.
				m_wrapSoulBtn.SetActive( false );
				m_emptyElementalCoin.SetActive(true);
				m_wrapBtn.SetActive(true);
				m_btnElementalCoinTrade.SetActive(true);
                m_hintBtn.SetActive(false);

                m_notEnoughLabel.text =  UIManager.LocalizeKey( "SOUL_MAKE_MESSAGE8" );

                //画像はじかれると null なので差し替える
                UnityEngine.Texture _texture = AssetManager.Tutorial.GetTexture("trade_coin_image");
                if (_texture != null)
                {
                    m_emptyElementalCoinTexture.mainTexture = _texture;
                }
                return;
			}
			else if( monsterBase.SoulPieceGroupId == 0 )
			{
				// A group id of 0 means no seeds can make this monster, so only a back button is
				// offered.
				m_wrapSoulBtn.SetActive( false );
				m_emptyMysterious.SetActive(true);
				m_wrapBtn.SetActive(true);
				m_btnBack.SetActive(true);
                m_hintBtn.SetActive(false);
                return;
			}
			else
			{
				// Normal seed layout: loads every level's requirements for the group, then builds
				// the first level's slots.
				m_wrapItem.SetActive(true);
                m_hintBtn.SetActive(true);
				m_seedGroupId = monsterBase.SoulPieceGroupId;
				m_seedGroupList = MasterDataAssets.GetSeedGroup( m_seedGroupId );

				// Builds m_seeds for one extra soul and fills names, icons and m_totalUseSeed; the
				// loop below depends on m_seeds and m_seedToGroup being filled here.
				SetupSoulData(m_addSoul);

				var index = 0;

				// The loop checks each required seed against the player's stock; the world id and
				// tribe fields end up holding the values of the last seed in Rank order.
				foreach (var seed in m_seeds)
				{
					MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData group = null;
					if (m_seedToGroup.ContainsKey(seed))
						group = m_seedToGroup[seed];

                    this.seedWorldId = seed.WorldId;
                    this.m_usingTribe = seed.Tribe;
					
					var userSeed = masterDataManager.Instance.userMonster.GetSeedData(seed.MonsterSoulPieceId);
					if (userSeed != null)
						isAllGetSeed &= userSeed.SeedCount >= group.Num;
					else
					{
						isAllGetSeed = false;
						userSeed = new userSeedData(seed.MonsterSoulPieceId, 0);
					}

					var color = string.Empty;
					// Seeds the player is short of get an orange colour tag, and the label closes
					// with a white tag so later text is not tinted.
					if (userSeed.SeedCount < group.Num)
						color = "[ffa500]";

                    // Overwrites the count text SetupSoulData wrote for slot index; for the first
                    // soul the number is the same, only the colouring is added.
                    m_seedNums[index].text = color + UIUtil.Format(UIManager.LocalizeKey("REQUIRED_NUMBER"), new object[] { group.Num.ToString("N0")}) + "[ffffff]";

					++index;
				}
			}
		}

        // Either the stepper or the acquisition buttons are shown, never both.
        m_wrapSoulBtn.SetActive(isAllGetSeed);
        m_wrapBtn.SetActive(!isAllGetSeed);

        // Chooses the acquisition route for the missing seeds: the seed's world id is checked
        // first, then the monster's drop flags in a fixed order, with the daily soul gate lookup
        // as the fallback.
        if( ! isAllGetSeed )
        {
            m_emptySoulSeed.SetActive(true);

            //ここからガチャ以外からの入手経路
            if (this.seedWorldId == 2) //Tribe
            {
                m_notEnoughLabel.text = UIManager.LocalizeKey("SOUL_MAKE_MESSAGE9");
                m_btnEventQuest.SetActive(true);

                if (masterDataManager.Instance.worldQuestData.towerEventInfo == null
                    || !masterDataManager.Instance.worldQuestData.towerEventInfo.IsValid
                    || this.m_usingTribe != masterDataManager.Instance.worldQuestData.towerEventInfo.EventTribe)
                {
                    // The event button is dimmed and its collider turned off rather than hidden,
                    // so the player sees the route exists but is closed now.
                    UIWidget _widget = m_btnEventQuest.GetComponent<UIWidget>();
                    if (_widget != null)
                    {
                        _widget.color = m_offColor;
                    }

                    Collider _col = m_btnEventQuest.GetComponent<Collider>();
                    if (_col != null)
                    {
                        _col.enabled = false;
                    }
                }
            }
            else if (this.seedWorldId != 1)
            {
                m_notEnoughLabel.text = UIManager.LocalizeKey("SOUL_MAKE_MESSAGE10");
                // Seeds from other worlds have no route shown here; the label explains instead.
                m_btnEventQuest.SetActive(false);
            }
            else if( monsterBase != null && ( monsterBase.DropPosition & ( int )MonsterDropPosition.Event) > 0 )
            { //イベント限定
                // Event-limited drop: the drop type changes the fallback message in
                // SetupSoulGetBtn if the gate lookup does not show a schedule.
                m_dropType = monsterMasterData.MONSTER_DROP_TYPE.Events;
                GetDailyEventInfo();
            }
            else if( monsterBase != null && ( monsterBase.DropPosition & ( int )MonsterDropPosition.Flagment ) > 0 )
            { //かけら限定
                m_dropType = monsterMasterData.MONSTER_DROP_TYPE.Chunk;
                GetDailyEventInfo();
            }
            else if( monsterBase != null && ( monsterBase.DropPosition & ( int )MonsterDropPosition.DivinePalace ) > 0)
            {
                m_notEnoughLabel.text = UIManager.LocalizeKey("SOUL_MAKE_MESSAGE_DIVINE");
                m_btnDivinePalace.SetActive(true);
            }
            else if (monsterBase != null && (monsterBase.DropPosition & (int)MonsterDropPosition.LimitedTimeQuest) > 0)
            {
                m_notEnoughLabel.text = UIManager.LocalizeKey("SOUL_MAKE_MESSAGE10");
                m_btnEventQuest.SetActive(false);
            }
            else if (monsterBase != null && (monsterBase.DropPosition & (int)MonsterDropPosition.Encounter) > 0)
            {
                // The encounter button is offered only when an open encounter event features this
                // monster's own category; otherwise no route is shown.
                TreasureEventInfo _encounterInfo = masterDataManager.Instance.worldQuestData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
                if (_encounterInfo != null && !(_encounterInfo.IsClosed) && _encounterInfo.MainMonsterCategory == monsterBase.MonsterCategoryId)
                {
                    m_notEnoughLabel.text = UIManager.LocalizeKey("SOUL_MAKE_MESSAGE9");
                    m_btnEncounter.SetActive(true);
                }
                else
                {
                    m_notEnoughLabel.text = UIManager.LocalizeKey("SOUL_MAKE_MESSAGE10");
                    m_btnEventQuest.SetActive(false);
                }
            }
            else
            {
                GetDailyEventInfo();
            }
        }

		// Without all seeds there is nothing to add, so the stepper and ability widget are not set
		// up.
		if( ! isAllGetSeed )
            return;

		var data2 = new Dictionary<string, object>();
		data2.Add( "monsterData", m_userMonster );
		
		// The ability preview widget is parented under m_wrapSoul and starts at one added soul.
		m_abilitySoulWidget = ( WidgetSoulAbilityInfo )UIManager.LoadCommonWidget(
			"UIPrefabs/WidgetSoulAbilityInfo"
			, data2
			, m_wrapSoul
			);

		if( m_abilitySoulWidget != null )
		{
			m_abilitySoulWidget.UpdateSoulNum( m_addSoul );
		}

		// Must run before the slider and buttons below, since it sets m_maxAddSouls and the
		// slider's step count.
		CalculateMaxSoul();

		// The slider starts at the first step; for example, with a maximum of 4 souls it sits at
		// 0.25.
		m_soulSlider.value = 1.0f / m_maxAddSouls;
		m_addSoulLabel.text = m_addSoul.ToString();
		// Minus starts disabled because m_addSoul equals the minimum of 1.
		m_minusSoulButton.color = m_offColor;
		m_minusSoulButton.collider.enabled = false;
		// When only one soul is affordable, plus is disabled too.
		if( m_maxAddSouls <= m_addSoul ){
			m_addSoulButton.color = m_offColor;
			m_addSoulButton.collider.enabled = false;
		}
	}

	[SerializeField]
	private Transform m_wrapSoul;

	private WidgetSoulAbilityInfo m_abilitySoulWidget;

	/// <summary>
	/// Opens the soul ability list for the current souls without its own soul button; the lock is
	/// held until that modal closes.
	/// </summary>
	public void OnAbilityList()
	{
		if( isLock )
			return;

		if( m_userMonster == null )
			return;

		isLock = true;

		var data = new Dictionary<string, object>();

		data.Add( "monsterId", m_userMonster.MonsterId );
		data.Add( "soulNum", m_userMonster.Souls );
		data.Add( "userMonsterData", m_userMonster );
		data.Add( "NoSoulButton", true );

		UIManager.ShowModal("WindowAbilitySoulLevel", data
			, (Dictionary<string, object>x) =>
				{
					isLock = false;
				}
			, false);
    }

    #region ソウルマスターの表示周り

    [UnityEngine.Header("For Soul Master")]
    [UnityEngine.SerializeField]
    private GameObject m_wrapSoulMaster;

    [UnityEngine.SerializeField]
    private GameObject m_soulMasterBtn;

    [UnityEngine.SerializeField]
    private GameObject m_noItemBtn;

    [UnityEngine.SerializeField]
    private UILabel m_beforeAbilityName;
    [UnityEngine.SerializeField]
    private UILabel m_beforeAbilityDesc;
    [UnityEngine.SerializeField]
    private UILabel m_beforeBonusHp;
    [UnityEngine.SerializeField]
    private UILabel m_beforeBonusAtk;
    [UnityEngine.SerializeField]
    private UITexture m_beforeAbilityTex;

    [UnityEngine.SerializeField]
    private UILabel m_masterAbilityName;
    [UnityEngine.SerializeField]
    private UILabel m_masterAbilityDesc;
    [UnityEngine.SerializeField]
    private UILabel m_masterBonusHp;
    [UnityEngine.SerializeField]
    private UILabel m_masterBonusAtk;
    [UnityEngine.SerializeField]
    private UITexture m_masterAbilityTex;

    [UnityEngine.SerializeField]
    private UILabel m_soulMasterItemName;
    [UnityEngine.SerializeField]
    private UILabel m_soulMasterItemNeed;
    [UnityEngine.SerializeField]
    private UILabel m_soulMasterItemCurrent;
    [UnityEngine.SerializeField]
    private UITexture m_soulMasterItemTexture;

    private bool m_isSoulMaster = false;

    // 画面セットアップ
    private void SetupSoulMaster()
    {
        // Marks soul master mode so ExchangeOK plays the burst animation instead of the soul one.
        this.m_isSoulMaster = true;

        // ぐるぐるをソウルマスター用にあわれて調整する
        this.m_wrapSoulBtn.SetActive(false);
        this.m_wrapBtn.SetActive(false);
        this.m_wrapItem.SetActive(false);
        this.m_wrapSoul.gameObject.SetActive(false);
        this.m_wrapSoulMaster.SetActive(true);

        //一時的に Master にいれていく
        AbilityTable.AbilityData _befData = masterDataManager.Instance.getSoulAbilityMasterData(m_userMonster.SoulAbilityGroupId, m_userMonster.Souls);
        // Ability at the current soul count on the left and at one more soul on the right; either
        // side keeps its prefab text if the lookup returns null.
        if (_befData != null)
        {
            this.m_beforeAbilityName.text = _befData.Name;
            this.m_beforeAbilityDesc.text = _befData.Description;
            MonsterManager.SetAbilityIconTexture(_befData.AbilityId, this.m_beforeAbilityTex);
        }

        // The before side shows only the standard rise; the after side adds the burst rise, so
        // with a standard HP rise of 100 and a burst rise of 50 it reads "+150".
        this.m_beforeBonusHp.text = "+" + masterDataManager.Instance.HP_RISE.ToString("n0");
        this.m_beforeBonusAtk.text = "+" + masterDataManager.Instance.ATTACK_RISE.ToString("n0");

        AbilityTable.AbilityData _masterData = masterDataManager.Instance.getSoulAbilityMasterData(m_userMonster.SoulAbilityGroupId, m_userMonster.Souls + 1);
        if (_masterData != null)
        {
            m_masterAbilityName.text = _masterData.Name;
            m_masterAbilityDesc.text = _masterData.Description;
            MonsterManager.SetAbilityIconTexture(_masterData.AbilityId, this.m_masterAbilityTex);
        }

        m_masterBonusHp.text = "+" + (masterDataManager.Instance.HP_RISE + masterDataManager.Instance.HP_RISE_SOUL_BURST).ToString("n0");
        m_masterBonusAtk.text = "+" + (masterDataManager.Instance.ATTACK_RISE + masterDataManager.Instance.ATTACK_RISE_SOUL_BURST).ToString("n0");

        //ソウルマスターで使うアイテムが足りるか
        int _itemCount = masterDataManager.Instance.userDataInfo.GetItemCount(masterDataManager.Instance.SOUL_BURST_ITEM_ID);

        // With no burst items at all, the whole current-count badge is hidden instead of showing
        // 0.
        if (_itemCount > 0)
        {
            this.m_soulMasterItemCurrent.transform.parent.gameObject.SetActive(true);
            this.m_soulMasterItemCurrent.text = _itemCount.ToString("n0");
        }
        else
        {
            this.m_soulMasterItemCurrent.transform.parent.gameObject.SetActive(false);
        }

        AssetManager.SetItemTexture(masterDataManager.Instance.SOUL_BURST_ITEM_ID, this.m_soulMasterItemTexture);
        ItemTable.ItemData _itemdata = MasterDataAssets.GetItemData(masterDataManager.Instance.SOUL_BURST_ITEM_ID);
        if (_itemdata != null)
        {
            this.m_soulMasterItemName.text = _itemdata.Name;
        }
        else
        {
            Debug.LogError("No item data for id: " + masterDataManager.Instance.SOUL_BURST_ITEM_ID);
        }

        // Required amount comes from the monster's SoulBurstCount, the same value OnSoulMaster
        // checks and sends.
        this.m_soulMasterItemNeed.text = UIUtil.Format(UIManager.LocalizeKey("REQUIRED_NUMBER"), new object[] { m_userMonster.SoulBurstCount.ToString("n0") });

        //インベントリにアイテムが足りるかどうか
        if (_itemCount >= m_userMonster.SoulBurstCount)
        {
            //足りていたら使用ボタンを表示
            this.m_soulMasterBtn.SetActive(true);
            // The use button and the not-enough button swap places, so only one is shown.
            this.m_noItemBtn.SetActive(false);
        }
        else
        {
            //足りないときは visible: false の使用ボタン。見えないようにしてる
            //代わりに足りないときは表示しないボタンを（見えないようにしてく
            this.m_soulMasterBtn.SetActive(false);
            this.m_noItemBtn.SetActive(true);
            // Greyed item icon marks the shortfall.
            this.m_soulMasterItemTexture.color = new Color(0.6f, 0.6f, 0.6f, 0.6f); // グレー
        }
    }
    #endregion

	/// <summary>
	/// Drives the repeat while a stepper button is held: once the elapsed time passes the interval,
	/// it steps once, shortens the interval and restarts the count from zero, dropping any extra
	/// frame time. For example, the first press steps at once, the next step comes after 0.3 s of
	/// holding and the one after that after 0.275 s.
	/// </summary>
	private void Update()
	{
		if( m_isPressed )
		{
			m_pressedTime += Time.deltaTime;
			if( m_pressedTime > m_upSpeed )
			{
				m_pressedTime = 0.0f;

				if( m_upSpeed > MAX_SPEED )
				{
					m_upSpeed -= ACCELERATION;
				}

				if( m_fluctuationParam == 0 ){
					OnAddSoul();
				}
				else if( m_fluctuationParam == 1 ){
					OnMinusSoul();
				}
			}
		}
	}

	/// <summary>
	/// Finds how many souls the player can add in one go: it probes each level from one extra soul
	/// upward, adds each level's needs to running per-seed totals, and stops at the first level
	/// where any seed is missing or short. For example, needing 3 of a seed for the first level and
	/// 5 for the second while owning 7 gives totals 3 then 8, so the maximum stays at 1.
	/// </summary>
	private void CalculateMaxSoul()
	{
		// Running per-seed need across all levels probed so far; the probe compares each seed's
		// stock against this total, not against a single level.
		Dictionary<int, int> allSeed = new Dictionary<int, int>();

		for(var addSoul = 1; addSoul < masterDataManager.Instance.getSoulLimit(0); addSoul++)
		{
            // Rebuilds only the seed lists, without touching labels or totals; afterwards m_seeds
            // and m_seedToGroup describe the last level probed, and the next full SetupSoulData
            // call rebuilds them.
            SetupSoulData(addSoul, false);
			var validSeedNum = 0;

			foreach (var seed in m_seeds)
			{
				if (m_seedToGroup.ContainsKey(seed))
				{
					var data = masterDataManager.Instance.userMonster.GetSeedData(seed.MonsterSoulPieceId);

					if (allSeed.ContainsKey(seed.MonsterSoulPieceId))
						allSeed[seed.MonsterSoulPieceId] += m_seedToGroup[seed].Num;
					else
						allSeed[seed.MonsterSoulPieceId] = m_seedToGroup[seed].Num;
					
					if (data != null)
					{
						if (data.SeedCount < allSeed[seed.MonsterSoulPieceId])
							return;

						++validSeedNum;

						// The maximum moves to this level only after every seed of the level has
						// passed, and the slider gets one step per affordable soul.
						if (validSeedNum == m_seeds.Count)
						{
							m_maxAddSouls = addSoul;
							m_soulSlider.numberOfSteps = addSoul;
						}
					}
					else
					{
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the seed lists for one soul level and, unless isNumUpdate is false, updates the
	/// running totals and all four slots. With plusMinus negative it targets the level just
	/// removed, so that level's amounts can be subtracted.
	/// </summary>
	private void SetupSoulData(int addSouls, bool isNumUpdate = true, int plusMinus = 1)
	{
		m_seedToGroup.Clear();
		m_seeds.Clear();
		
		// The target level is derived from the current souls: with 2 souls, adding a 3rd soul
		// targets 5, and stepping back from 3 to 2 passes addSouls 2 with a negative plusMinus,
		// which again targets 5, the level being removed.
		var soul = m_userMonster.Souls;

		if (plusMinus > 0)
			soul += addSouls;
		else
			soul += addSouls + 1;

		var seedGroup = new List<MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData>();
		// The cached group list is used when it has this level; otherwise the group is fetched
		// from MasterDataAssets.
		if (m_seedGroupList.ContainsKey(soul))
			seedGroup = m_seedGroupList[soul];
		else
			seedGroup = MasterDataAssets.GetSeedGroupForMonster( m_seedGroupId, m_userMonster.Souls + addSouls );

		foreach (var seedData in seedGroup)
		{
			var seed = MasterDataAssets.GetMonsterSeed(seedData.MonsterSoulPieceId);
			// Seeds without a master record are skipped, so they take no slot.
			if (seed != null)
			{
				m_seeds.Add(seed);
				m_seedToGroup.Add(seed, seedData);
			}
		}

		// Ascending Rank fixes the slot order used by every array indexed below.
		m_seeds.Sort((l, r) => { return l.Rank.CompareTo(r.Rank); });

		// CalculateMaxSoul stops here, so probing never changes labels, icons or totals.
		if (!isNumUpdate)
			return;

		if( m_abilitySoulWidget != null )
		{
			m_abilitySoulWidget.UpdateSoulNum( m_addSoul );
		}

		var index = 0;

		foreach (var seedData in m_seeds)
		{
			MonsterSoulPieceGroupTable.MonsterSoulPieceGroupData group = null;
			if (m_seedToGroup.ContainsKey(seedData))
			{
				group = m_seedToGroup[seedData];

				// An existing total is changed by one level's amount with the step's sign; a new
				// seed starts at that amount. For example, needs of 3 then 4 give 3, then 7 after
				// adding, then 3 after removing.
				if (m_totalUseSeed.ContainsKey(seedData.MonsterSoulPieceId))
				{
                    m_totalUseSeed[seedData.MonsterSoulPieceId] += group.Num * plusMinus;
				}
				else
					m_totalUseSeed[seedData.MonsterSoulPieceId] = group.Num;
				
				m_seedNums[index].text = UIUtil.Format(UIManager.LocalizeKey("REQUIRED_NUMBER"), new object[] { m_totalUseSeed[seedData.MonsterSoulPieceId].ToString("N0")});
            }

			m_seedLabels[index].text = seedData.Name;

			var data = masterDataManager.Instance.userMonster.GetSeedData(seedData.MonsterSoulPieceId);
			if (data == null)
				data = new userSeedData(seedData.MonsterSoulPieceId, 0);
				

			// An existing icon is only re-enabled; its dimming was decided when it was created and
			// is not refreshed here.
			if (m_seedIconObject.ContainsKey(index))
			{
				m_seedIconObject[index].SetActive(true);
			}
			else
			{
				var diaData = new Dictionary<string, object>();
				diaData.Add("SeedData", data);
				// The widget is loaded without a parent, then moved under the slot anchor with
				// position and scale reset so it sits at the anchor.
				GameObject go = UIManager.LoadCommonWidget( "WidgetSeedIcon", diaData, null ).gameObject;
				go.transform.parent = m_seedAnchors[index].transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;

				var targetWidget = go.GetComponent<UIWidget>();
				if (data != null && targetWidget != null)
				{
					if (data.SeedCount < group.Num)
						targetWidget.color = m_offColor;
				}

				m_seedIconObject.Add(index, go);
			}

			++index;
		}

		// Unused slots up to the fourth are hidden and blanked, so a level needing fewer seed
		// kinds does not keep the previous level's extras.
		for (var clsIndex = index; clsIndex < 4; ++clsIndex)
		{
			if (m_seedIconObject.ContainsKey(clsIndex))
			{
				m_seedIconObject[clsIndex].SetActive(false);
			}

			if (clsIndex < m_seedNums.Length)
				m_seedNums[clsIndex].text = string.Empty;

			if (clsIndex < m_seedLabels.Length)
				m_seedLabels[clsIndex].text = string.Empty;
		}
	}

    /// <summary>
    /// Sends the player to where the seeds drop: the tower map for a live tower event of the same
    /// tribe, nothing for other non-1 worlds, and otherwise the world map jumped to the first
    /// object on path 43. The server's success callback from UnlockGate also reaches this method by
    /// name.
    /// </summary>
    public void OnGoToQuest()
    {
        //相性チャンクソウルゲートをもつのが1とtower(=2)だと思われ
        if( ( this.seedWorldId == 2 ) 
            && ( masterDataManager.Instance.worldQuestData.towerEventInfo != null ) &&
            ( masterDataManager.Instance.worldQuestData.towerEventInfo.IsValid ) &&
            ( this.m_usingTribe == masterDataManager.Instance.worldQuestData.towerEventInfo.EventTribe ))
        {
            // When the tower map is not loaded, the enter request loads it first; its failure
            // callback does nothing.
            if (TowerMapDataManager.Instance.IsWorldMapLoaded())
            {
                UIManager.ChangeScreen("ScreenTowerMap");
            }
            else
            {
                TowerMapDataManager.Instance.APIToEnterTowerMap(() => {
                    UIManager.ChangeScreen("ScreenTowerMap");
                }, () => { });
            }
        }
        else if (this.seedWorldId != 1)
        {
            return;
        }
        else
        {
            var map = WorldMapManager.GetNowWorldMap();
            // When no world map exists, the other map screens are torn down and a wait coroutine
            // starts. That coroutine calls this method again once the map is ready, so this call
            // just returns.
            if (map == null && !this.waitingOnMap)
            {
                this.waitingOnMap = true;
                ScreenTowerMap.ResetWithDestroyWorld();
                ScreenAstralMap.ResetWithDestroyWorld();
                GuildWarManager.DestroyMap();
                StartCoroutine(this._WaitForLoadedMap());
            }

            if (map == null)
            {
                return;
            }

            var path = map.GetPathByNumber(43);
            if (path == null)
            {
                return;
            }

            var mapObject = path.GetObjectAt(0);
            if (mapObject == null)
            {
                return;
            }

            var data = new Dictionary<string, object>();
            data.Add("JumpToObject", mapObject);
            // When the gate was not unlocked from this popup, the map is told to play its forced
            // touch jump.
            if (!this.m_isUnlockGate)
            {//偽パパゲートが解放されてなかったらゲートまで進む演出する
                data.Add("ForceTouchJump", true);
            }

            UIManager.ChangeScreen("ScreenWorldMap", data);
        }
    }

    /// <summary>
    /// Jumps to the first object on world map path 72, or just closes the popup when the encounter
    /// screen is already showing.
    /// </summary>
    public void OnGoToEncounter()
    {
        //そもそも窓がエンカウントだったら戻るだけにする
        if (UIManager.CurrentScreen() != null && UIManager.CurrentScreen().GetType() == typeof(ScreenEncounter))
        {
            this.Hide();
            return;
        }
        var map = WorldMapManager.GetNowWorldMap();
        if (map == null && !this.waitingOnMap)
        {
            this.waitingOnMap = true;
            ScreenTowerMap.ResetWithDestroyWorld();
            ScreenAstralMap.ResetWithDestroyWorld();
            GuildWarManager.DestroyMap();
            // The wait coroutine is given this method as its callback, so the jump runs once the
            // map has loaded.
            StartCoroutine(this._WaitForLoadedMap(() =>
            {//エンカウント複数ある場合を考慮しないといかんから入れ子
                OnGoToEncounter();
            }));
        }

        if (map == null)
        {
            return;
        }

        var path = map.GetPathByNumber(72);//世界地図のエンカウントパスのID
        if (path == null)
        {
            return;
        }

        var mapObject = path.GetObjectAt(0);
        if (mapObject == null)
        {
            return;
        }

        var data = new Dictionary<string, object>();
        data.Add("JumpToObject", mapObject);
        UIManager.ChangeScreen("ScreenWorldMap", data);
    }
    
    /// <summary>
    /// Like OnGoToEncounter but targets path 63 and always asks the map for a forced touch jump.
    /// </summary>
    public void OnGoToDivinePalace()
    {
        var map = WorldMapManager.GetNowWorldMap();
        if (map == null && !this.waitingOnMap)
        {
            this.waitingOnMap = true;
            ScreenTowerMap.ResetWithDestroyWorld();
            ScreenAstralMap.ResetWithDestroyWorld();
            GuildWarManager.DestroyMap();
            StartCoroutine(this._WaitForLoadedMap(() =>
            {
                OnGoToDivinePalace();
            }));
        }

        if (map == null)
        {
            return;
        }

        var path = map.GetPathByNumber(63);//世界地図の偽神ゲートのID
        if (path == null)
        {
            return;
        }

        var mapObject = path.GetObjectAt(0);
        if (mapObject == null)
        {
            return;
        }

        var data = new Dictionary<string, object>();
        data.Add("JumpToObject", mapObject);
        data.Add("ForceTouchJump", true);
        UIManager.ChangeScreen("ScreenWorldMap", data);
    }

    /// <summary>
    /// Shows a spinner and waits three frames so the teardown can settle, then waits until the
    /// map's assets are present and after that until the map reports loaded. One more frame passes
    /// before the spinner closes and the callback runs; with no callback it falls back to
    /// OnGoToQuest.
    /// </summary>
    private IEnumerator _WaitForLoadedMap(Action finishCb = null)
    {
        UIManager.ShowOverlay("SpinnerBottomLeft");

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        while (!WorldMapManager.CheckAssetsNowMap())
        {
            yield return new WaitForEndOfFrame();
        }
        while (!WorldMapManager.IsNowWorldMapLoaded())
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        UIManager.CloseOverlay("SpinnerBottomLeft");
        if (finishCb != null)
        { finishCb(); }
        else
        {
            this.OnGoToQuest();
        }
    }

	/// <summary>
	/// Start of a hold on plus (0) or minus (1): one step is applied at once, then the lock and
	/// hold state let Update repeat it. A second press while one hold is active is ignored.
	/// </summary>
	public void  OnPressAddSoulFluctuation(int param)
	{
		if( isLock )
			return;

		if( m_isPressed )
			return;

		if( param == 0 ){
			OnAddSoul();
		}
		else if( param == 1 ){
			OnMinusSoul();
		}

		isLock = true;

		m_isPressed = true;
		m_fluctuationParam = param;
		m_pressedTime = 0.0f;
		m_upSpeed = STARTING_SPEED;
	}
	/// <summary>
	/// Only the release of the same button that started the hold ends it and frees the lock.
	/// </summary>
	public void  OnReleaseAddSoulFluctuation(int param)
	{
		if( ! m_isPressed ) 
			return;
		
		if( m_fluctuationParam != param ) 
			return;

		m_isPressed = false;
		m_pressedTime = 0.0f;

		isLock = false;
	}

	/// <summary>
	/// One soul up within the affordable maximum; the slot data is rebuilt for the new level before
	/// the button states change.
	/// </summary>
	private void OnAddSoul()
	{
		if(m_addSoul < m_maxAddSouls){
			m_addSoul++;
			m_addSoulLabel.text = m_addSoul.ToString();
		    SetupSoulData(m_addSoul);
			// Minus re-enables once the count is above the minimum, and plus disables on reaching
			// the maximum.
			if(m_addSoul > m_minAddSouls){
				m_minusSoulButton.color = Color.white;
				m_minusSoulButton.collider.enabled = true;
			}
			if(m_addSoul >= m_maxAddSouls){
				m_addSoulButton.color = m_offColor;
				m_addSoulButton.collider.enabled = false;
			}
		}
	}

	/// <summary>
	/// One soul down; the negative sign makes SetupSoulData subtract the level being dropped from
	/// the running totals.
	/// </summary>
	private void OnMinusSoul()
	{
		if(m_addSoul > m_minAddSouls){
			m_addSoul--;
			m_addSoulLabel.text = m_addSoul.ToString();
		    SetupSoulData(m_addSoul, true, -1);
			if(m_addSoul <= m_minAddSouls){
				m_minusSoulButton.color = m_offColor;
				m_minusSoulButton.collider.enabled = false;
			}
			if(m_addSoul < m_maxAddSouls){
				m_addSoulButton.color = Color.white;
				m_addSoulButton.collider.enabled = true;
			}
		}
	}

	/// <summary>
	/// Steps up once per missing soul; for example, from 1 with a maximum of 4 it calls OnAddSoul
	/// three times and ends at 4.
	/// </summary>
	public void OnAddSoulDoubleTap(){
		for(int i=m_addSoul; i<m_maxAddSouls; i++){
			OnAddSoul();
		}
	}

	/// <summary>
	/// Steps down to the minimum the same way, one OnMinusSoul per soul.
	/// </summary>
	public void OnMinusSoulDoubleTap(){
		for(int i=m_addSoul; i>m_minAddSouls; i--){
			OnMinusSoul();
		}
	}

    /// <summary>
    /// Confirms and sends the soul burst request for this monster. When the burst items fall short,
    /// the single-page hint is shown instead and nothing is sent.
    /// </summary>
    public void OnSoulMaster()
    {
        if (m_userMonster == null)
            return;

        if (isLock)
            return;

	    int itemCount = masterDataManager.Instance.userDataInfo.GetItemCount(masterDataManager.Instance.SOUL_BURST_ITEM_ID);
	    if (itemCount < m_userMonster.SoulBurstCount)
	    {
		    // Runs before the lock is set, because ShowHint returns at once while locked.
		    ShowHint(false);
		    return;
	    }
	    
	    isLock = true;

        var data = new Dictionary<string, object>();

        data.Add("Title", UIManager.LocalizeTitleKey("SOUL_MASTER_USE"));
        data.Add("Message", string.Format(UIManager.LocalizeKey("SOUL_MASTER_USE"), m_userMonster.SoulBurstCount));
		data.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

		UIManager.ShowModal("ModalMessage", data, (Dictionary<string, object> cb)=>
			{
				string response = (string)cb["Response"];
				if(response.Equals("success")){
					//交換開始
					var parameter = new APIAccessParameter();
					parameter.m_parameterDictionary = new Dictionary<string, object>{{"baseMonster", m_userMonster.MonsterId}, {"num", m_userMonster.SoulBurstCount}};
					// Server results come back to ExchangeOK or ExchangeFail by name; the lock
					// stays on until one of them runs.
					APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SOUL_BURST, this, "ExchangeOK", "ExchangeFail", 
						parameter, false);
				}
				else{
					isLock = false;
				}
			}
		);
    }

	/// <summary>
	/// Confirms and sends the seed exchange request for the chosen number of souls, sending the
	/// current soul count along with it; declining the modal frees the lock.
	/// </summary>
	public void OnPurchase()
	{
		if( m_userMonster == null )
			return;
		
		if( isLock )
			return;

		isLock = true;

		Dictionary<string, object> data = new Dictionary<string, object>();

		data.Add( "Title", UIManager.LocalizeTitleKey( "SOUL_SEED_USE" ) );
		data.Add( "Message", UIManager.LocalizeKey( "SOUL_SEED_USE" ) );
		data.Add( "Layout", ModalMessage.Layout.TWO_BUTTON );

		UIManager.ShowModal("ModalMessage", data, (Dictionary<string, object> cb)=>
			{
				string response = (string)cb["Response"];
				if(response.Equals("success")){
					//交換開始
						var parameter = new APIAccessParameter();
						parameter.m_nMonsterTargetId = m_userMonster.MonsterId;
						parameter.m_nSoulNum = m_addSoul;
						parameter.m_parameterDictionary = new Dictionary<string, object>{{"monsterSoul", m_userMonster.Souls}};
						APIAgent.Instance.Access(APIAccessId.ID.MONSTER_SEED_EXCHANGE, this, "ExchangeOK", "ExchangeFail", 
							parameter, false);
				}
				else{
					isLock = false;
				}
			}
		);
	}

	public void OnHint()
	{
        ShowHint(true);
	}

    /// <summary>
    /// In soul master state it opens slide help with all three pages, or only the third when
    /// fullList is false; otherwise it shows the seed tutorial board and keeps the lock until that
    /// board is tapped.
    /// </summary>
    private void ShowHint(bool fullList)
    {
        if (isLock)
            return;

        if (m_userMonster == null)
            return;

        if (m_userMonster.IsSoulMax && m_userMonster.CanSoulBurst)
        {
            List<List<string>> list = null;
            if (fullList)
            {
                list = new List<List<string>>{
                        new List<string>{ "SOUL_MASTER_TUTO_1", "tutorial_soul_master_1" },
                        new List<string>{ "SOUL_MASTER_TUTO_2", "tutorial_soul_master_2" },
                        new List<string>{ "SOUL_MASTER_TUTO_3", "tutorial_soul_master_3" },
                    };
            }
            else
            {
                list = new List<List<string>>{
                        new List<string>{ "SOUL_MASTER_TUTO_3", "tutorial_soul_master_3" },
                    };
            }
            UIUtil.OpenSlideHelp(list);
            return;
        }

        isLock = true;
        var guideObj = UIManager.ShowOverlay("TutorialOverlay");
        TutorialOverlayManager guideObjCompo = guideObj.GetComponent<TutorialOverlayManager>();
        // TOM and guideObjCompo are the same component; the tap handler hides the board and frees
        // the lock.
        TutorialOverlayManager TOM = guideObjCompo;

        TOM.ShowCommonBoardSmall("tutorial_soul_seed", UIManager.LocalizeKey("TUTORIAL_SOUL_SEED_2"), false, false, false, false, false, false);
        guideObjCompo.OnTap = () =>
            {
                TOM.HideBoard(true);
                isLock = false;
            };
    }
    
	public void OnPieceQuest()
	{
		if( isLock )
			return;
		
		isLock = true;

		var data = new Dictionary<string, object>();

		data.Add( "ParentWindow", this );

		// Like Initialize, the piece info opens for evolution step 1 of the monster's category.
		monsterMasterData targetMonster = masterDataManager.Instance.getMonsterMasterData( m_userMonster.MonsterId );
		targetMonster = masterDataManager.Instance.getEvolutionMonsterMasterData( targetMonster.MonsterCategoryId, 1 );
		data.Add( "monsterId", targetMonster.MonsterId );

		UIManager.ShowModal("PopupMonsterPieceInfo", data, (Dictionary<string, object> x)=>{
            isLock = false;
		}, false);
	}

	/// <summary>
	/// Opens the trade popup in mode 1. On close it calls the UpgradeCB action from m_data with the
	/// monster id when one is stored, then closes every modal. This method does not set the lock.
	/// </summary>
	public void OnArena()
	{
		if( isLock )
			return;

		if(m_userMonster == null){
			UIManager.HideAllModals();
			return;
		}

		var data = new Dictionary<string, object>();
		data.Add("Type", 1);

		UIManager.ShowModal("PopupTrade", data, (Dictionary<string, object> x)=>{
			if(m_data.ContainsKey("UpgradeCB") && m_data["UpgradeCB"] is Action<int>){
				var action = m_data["UpgradeCB"] as Action<int>;
				action(m_userMonster.MonsterId);
			}
			UIManager.HideAllModals();
		}, false);
	}

	/// <summary>
	/// Same flow as OnArena but opens the trade popup in mode 2.
	/// </summary>
	public void OnElementalCoinTrade()
	{
		if( isLock )
			return;

		if(m_userMonster == null){
			UIManager.HideAllModals();
			return;
		}

		var data = new Dictionary<string, object>();
		data.Add("Type", 2);

        UIManager.ShowModal("PopupTrade", data, (Dictionary<string, object> x) =>
            {
                if (m_data.ContainsKey("UpgradeCB") && m_data["UpgradeCB"] is Action<int>)
                {
                    var action = m_data["UpgradeCB"] as Action<int>;
                    action(m_userMonster.MonsterId);
                }
                UIManager.HideAllModals();
            }, false);
    }
    /// <summary>
    /// Opens the soul gate help page limited to the schedule through its URL parameter.
    /// </summary>
    public void OnSoulgateSchedule()
    {
        if (isLock)
            return;

        var parameters = new Dictionary<string, object>();
        parameters.Add("ModalHelp", "true");
        parameters.Add("UrlParameter", "?onlyScheduleFlg=1");
        parameters.Add("ButtonClose", true);

        UIManager.ShowModal("PopupSoulGateInfo", parameters, null, false);
    }




    /// <summary>
    /// Force-opens the attribute gate with crystals: with enough crystals it confirms against the
    /// stage named by m_openStageId, or skips straight to the item confirmation when that stage is
    /// unknown. Without enough crystals it offers the crystal shop. The lock set here is freed by
    /// Cancel or the later modal callbacks.
    /// </summary>
    public void OnGateForceButton()
    {
        if (isLock)
        {
            return;
        }

        isLock = true;

        if (masterDataManager.Instance.userDataInfo.StarPiece >= m_useCrystal)
        {
            WorldStageTable.WorldStageData _wStageData = MasterDataAssets.GetWorldStageMasterByDungeonID(m_openStageId);
            if (_wStageData != null)
            {
                Dictionary<string, object> _message = new Dictionary<string, object>();
                _message.Add("Title", UIManager.LocalizeTitleKey("SOUL_GATE_FORCE_OPEN"));
                _message.Add("Message", UIUtil.Format(UIManager.LocalizeKey("SOUL_GATE_FORCE_OPEN"), new object[] { _wStageData.Name }));
                _message.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
                // The confirmation is given a DisableTimer of 2.0.
                _message.Add("DisableTimer", 2.0f);

                UIManager.ShowModal("ModalMessage", _message, (Dictionary<string, object> x) =>
                {
                    if (x.ContainsKey("Response") && (string)x["Response"] == "success")
                    {
                        UseItemConfirm();
                    }else{
                        isLock = false;
                    }
                }, false);
            }
            else
            {
                UseItemConfirm();
            }
        }
        else
        {
            Dictionary<string, object> _message = new Dictionary<string, object>();
            _message.Add("Title", UIManager.LocalizeTitleKey("BOOST_ITEM_CRYSTAL_LACK"));
            _message.Add("Message", UIManager.LocalizeKey("BOOST_ITEM_CRYSTAL_LACK"));
            _message.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

            UIManager.ShowModal("ModalMessage", _message, new Action<Dictionary<string, object>>(OpenCrystalShop), false);
        }
    }


    /// <summary>
    /// Success for both the seed exchange and the soul burst. It refreshes monster and party data,
    /// then plays the get animation for the updated monster and closes this popup when that
    /// animation closes. The lock is cleared first because Hide does nothing while locked.
    /// </summary>
    private void ExchangeOK()
	{
		isLock = false;
		
		MonsterManager.UpdateMonsterData();
		MonsterManager.UpdateMonsterParty();
		
		var data = new Dictionary<string, object>();

		var exchangedUserMonster = masterDataManager.Instance.userMonster.GetUserMonsterData( m_userMonster.MonsterId );
        data.Add("monster:userMonsterData", exchangedUserMonster);
        data.Add("MonsterBaseId", exchangedUserMonster.MonsterId);

        if (m_isSoulMaster)
        {
            data.Add("AnimationMode", ModalMonsterInformation.MIAnimationMode.SOULBURST);
        }
        else
        {
            data.Add("AnimationMode", ModalMonsterInformation.MIAnimationMode.SOUL);
        }
        data.Add("SoulNum", m_addSoul);
        // MaxSoul carries the monster's soul count after the exchange, read back from the
        // refreshed data.
        data.Add("MaxSoul", exchangedUserMonster.Souls);

		data.Add("SoulSeed", true);
		data.Add("SoulMaster", m_isSoulMaster);

		// The updated monster is added to the data this window returns through AddToReturnData.
		AddToReturnData("ReturningMonster", exchangedUserMonster);

        // A get-animation window that is already open is hidden before the new one opens.
        UIBase wa = UIManager.GetWindowLike("ModalMonsterGetAnimation");
        if (wa != null)
        {
            wa.Hide();
        }

		UIManager.ShowModalNoBgmFade( "ModalMonsterGetAnimation", data
			, ( Dictionary<string, object> x ) =>
			{
				Hide();
			}
			, false );
	}

	public void ExchangeFail(){
		isLock = false;
	}

	/// <summary>
	/// While locked, Hide is ignored, so the popup cannot close under a pending hold, modal or
	/// request; every path that sets the lock must clear it before closing.
	/// </summary>
	public override void Hide() {
		if (isLock){}
		else {
			base.Hide();
		}
	}

    //ここからスケジュール関連
    private void GetDailyEventInfo()
    {
        // Each missing map, missing path or negative progress on path 43 falls back to the plain
        // acquisition buttons.
        var map = WorldMapManager.GetNowWorldMap();
        if (map == null)
        {
            SetupSoulGetBtn();
            return;
        }

        var path = map.GetPathByNumber(43);//世界地図の旅人の道のID
        if (path == null)
        {
            SetupSoulGetBtn();
            return;
        }

        path.ProgressSanityCheck();
        if (path.GetProgress() < 0)
        {
            SetupSoulGetBtn();
            return;
        }
        else
        {
            //対応属性のナニカゲートが解放済みなら獲得方法出さない
            bool isUnLock = false;
            // isUnLock is set when any valid seed event lists the monster's attribute;
            // schedule-type events met with a different attribute record their stage id in
            // m_openStageId, the last one visited winning.
            Dictionary<int, WorldSeedEventInfo> _seedInfo = masterDataManager.Instance.worldQuestData.worldSeedEventInfo;
            if (_seedInfo != null && _seedInfo.Count > 0)
            {
                foreach (KeyValuePair<int, WorldSeedEventInfo> _seedInfoWork in _seedInfo)
                {
                    WorldSeedEventInfo TEINFO = _seedInfoWork.Value;
                    if (TEINFO.IsValid && TEINFO.Attributes != null)
                    {
                        foreach (int _attr in TEINFO.Attributes)
                        {
                            if (_attr == m_userMonster.Attribute)
                            {
                                isUnLock = true;
                            }
                            else if (TEINFO.SubId == (int)WorldForceStageInfo.STAGE_TYPE.SOUL_GATE_SCHEDULE)
                            {
                                m_openStageId = TEINFO.WorldStageId;
                            }
                        }
                    }
                }
            }
            
            // With a matching event already open, no schedule is fetched and only the plain
            // buttons are shown; otherwise the daily event info request answers in
            // SuccessEventInfo or ErrorEventInfo.
            if (isUnLock)
            {
                SetupSoulGetBtn();
                return;
            }
            else
            {
            APIAgent.Instance.Access(
					APIAccessId.ID.WORLD_GET_DAILY_EVENT_INFO
					, this
					, "SuccessEventInfo"
					, "ErrorEventInfo"
					, null
					);
            }
        }
    }
    
    /// <summary>
    /// Builds the gate schedule panel from the daily event info. It shows whether today's gate
    /// matches the monster's attribute, the crystal cost and duration of forcing it open, and
    /// either the reserve buttons or the plain right button.
    /// </summary>
    private void SuccessEventInfo()
    {
        // Attribute values 1 to 5 pick the name; any other value keeps the fire name set here.
        string _attrWorkStr = UIManager.LocalizeKey("MONSTER_ATTRIBUTE_FIRE");
        switch (m_userMonster.Attribute)
        {
            case 1: _attrWorkStr = UIManager.LocalizeKey("MONSTER_ATTRIBUTE_FIRE"); break;
            case 2: _attrWorkStr = UIManager.LocalizeKey("MONSTER_ATTRIBUTE_WATER"); break;
            case 3: _attrWorkStr = UIManager.LocalizeKey("MONSTER_ATTRIBUTE_WOOD"); break;
            case 4: _attrWorkStr = UIManager.LocalizeKey("MONSTER_ATTRIBUTE_SHINE"); break;
            case 5: _attrWorkStr = UIManager.LocalizeKey("MONSTER_ATTRIBUTE_DARK"); break;
			default:break;
        }
        isLock = false;

        WorldDailyEventInfo _dInfo = masterDataManager.Instance.worldQuestData.m_worldDailyEventInfo;
        if (_dInfo == null)
        {
            SetupSoulGetBtn();
            return;
        }

        m_wrapGateForceOpen.SetActive(true);

        // Area 10's force-openable stages are scanned, and the first one whose attribute matches
        // becomes the target for UseItemConfirm and UnlockGate.
        List<WorldStageTable.WorldStageData> _forceStageList = MasterDataAssets.GetCanForceOpenFlgStageFromWorldAreaId(10);
        foreach (WorldStageTable.WorldStageData _stageData in _forceStageList)
        {
            if (_stageData.Attribute == m_userMonster.Attribute)
            {
                m_stageData = _stageData;
                break;
            }
        }

        WorldStageTable.WorldStageData _wStageData = MasterDataAssets.GetWorldStageMasterByDungeonID(_dInfo.stageId);
        if (_wStageData != null)
        {
            // When today's gate matches the monster's attribute, the open text with the time
            // remaining is shown; otherwise the closed text names only the attribute.
            if (_wStageData.Attribute == m_userMonster.Attribute)
            {
                m_gateInfoText.text = UIUtil.Format(UIManager.LocalizeKey("SOULGATE_OPEN_INFO"), new object[] { _attrWorkStr, UIUtil.ConvertRemainingSecToString(_dInfo.remainUxTime) });
            }
            else
            {
                m_gateInfoText.text = UIUtil.Format(UIManager.LocalizeKey("SOULGATE_CLOSE_INFO"), new object[] { _attrWorkStr });
            }

            ForceStageInfoItem _forceStageData = masterDataManager.Instance.forceStageInfo.GetItem(10, (int)WorldForceStageInfo.STAGE_TYPE.SOUL_GATE_SCHEDULE);
            if (_forceStageData != null)
            {
                m_useCrystal = _forceStageData.assetNum;
                m_gateForceCrystal.text = _forceStageData.assetNum.ToString("N0");
                // effectMin is in minutes and is converted to seconds for formatting; for example,
                // 30 becomes 1800.
                m_gateForceTime.text = UIUtil.Format(UIManager.LocalizeKey("FORCE_SOULGATE_OPEN_TIME"), new object[] { UIUtil.ConvertRemainingSecToString(_forceStageData.effectMin * 60) });
            }
            else
            {
                m_gateForceTime.cachedTransform.parent.gameObject.SetActive(false);
            }

            // Fills m_SeedItemList, which the check below needs.
            CallbackReserveButton();

            //リザーブボタンの情報セットアップ
            if (m_SeedItemList.Count > 0)
            {
                m_reserveButtons.gameObject.SetActive(true);
                m_gaterRightBtn.SetActive(false);
            }
            else
            {
                m_reserveButtons.gameObject.SetActive(false);
                m_gaterRightBtn.SetActive(true);
            }
        }
        else
        {
            SetupSoulGetBtn();
        }
    }

    private void ErrorEventInfo()
    {
        //スケジュール情報取れない場合はまあチャンクソウルゲートと同じボタンか
        isLock = false;

        SetupSoulGetBtn();
    }


    /// <summary>
    /// Plain acquisition buttons chosen by m_dropType. Event and default drops centre the single
    /// soul gate button at x 0, while chunk drops show the soul gate and piece quest buttons at
    /// their prefab positions.
    /// </summary>
    private void SetupSoulGetBtn()
    {
        //UIGridだと場所が不安定なので直指定
        switch (m_dropType)
        {
            // Event-limited drops get their own message and the soul gate button alone.
            case monsterMasterData.MONSTER_DROP_TYPE.Events: //イベント注意
                m_notEnoughLabel.text = UIManager.LocalizeKey("SOUL_MAKE_MESSAGE5");
                m_btnSoulGate.SetActive(true);
                m_btnSoulGate.transform.SetX(0f);
                break;
            // Chunk-limited drops also offer the piece quest button.
            case monsterMasterData.MONSTER_DROP_TYPE.Chunk: //チャンク注意

                m_notEnoughLabel.text = UIManager.LocalizeKey("SOUL_MAKE_MESSAGE6");
                m_btnSoulGate.SetActive(true);
                m_btnPieceQuest.SetActive(true);
                break;
            // Any other drop type, including the GachaB default, uses the generic message.
            default: //ここになることはないか、GachaC関連フラグが有効になっている奇跡か・・・
                m_notEnoughLabel.text = UIManager.LocalizeKey("SOUL_MAKE_MESSAGE2");
                m_btnSoulGate.SetActive(true);
                m_btnSoulGate.transform.SetX(0f);
                break;
        }
    }



    //ここからスケジュールのスライド処理
    private void CallbackReserveButton()
    {
        // Rebuilds the matching schedule list, then gives the reserve buttons only the first
        // entry's list in the dictionary's enumeration order. The reserve buttons also get this
        // method as their refresh callback, plus the lock setter and the event-list opener.
        CreateSeedScheduleEventItemList();
        Dictionary<string, object> _scheduleArgWork = new Dictionary<string, object>();

        //最初の一つだけ取る
        if (m_SeedItemList.Count > 0)
        {
            bool isFirst = false;
            foreach (KeyValuePair<int, List<WorldSeedEventInfo>> _seedItemLists in m_SeedItemList)
            {
                if (!isFirst)
                {
                    isFirst = true;
                    _scheduleArgWork.Add("WorldDailyScheduleInfoList", _seedItemLists.Value);
                }
            }

        }

        // _scheduleArgWork is created just above, so this branch is not reached; with no schedules
        // an empty argument dictionary is passed on.
        if (_scheduleArgWork == null)
        {
            m_reserveButtons.gameObject.SetActive(false);
            return;
        }

        m_reserveButtons.SetButtonData(
            _scheduleArgWork,
           CallbackReserveButton,
           CallbackSetButtonBool,
           CallbackToEvent);
    }
    
    //ロックセット
    private void CallbackSetButtonBool(bool _isLock)
    {
        // Lets the reserve buttons drive the popup's lock, which also reaches them through isLock.
        this.isLock = _isLock;
    }

    /// <summary>
    /// Opens the event list on its schedule tab, then frees the lock before Hide so the popup
    /// actually closes.
    /// </summary>
    private void CallbackToEvent()
    {
        Dictionary<string, object> _writeObj = new Dictionary<string, object>();

        //ここで何もかけないとPopupEventList初期化でnullを返して開かない
        _writeObj.Add("WorldQuestData", masterDataManager.Instance.worldQuestData);
        _writeObj.Add("OpenScheduleTab", true);

        UIManager.ShowModal("PopupEventList", _writeObj);

        isLock = false;

        this.Hide();
    }

    
    /// <summary>
    /// Groups schedule seed events by world stage id, keeping only events whose attributes include
    /// the monster's attribute; the first match for a stage creates its list.
    /// </summary>
    private void CreateSeedScheduleEventItemList()
    {
        m_SeedItemList.Clear();

        Dictionary<int, WorldSeedEventInfo> _seedInfo = masterDataManager.Instance.worldQuestData.worldSeedScheduleEventInfo;
        if (_seedInfo != null && _seedInfo.Count > 0)
        {
            foreach (KeyValuePair<int, WorldSeedEventInfo> _seedInfoWork in _seedInfo)
            {
                if (m_SeedItemList.ContainsKey(_seedInfoWork.Value.WorldStageId))
                {
                    foreach (int _attr in _seedInfoWork.Value.Attributes)
                    {
                        if (_attr == m_userMonster.Attribute)
                        {
                            m_SeedItemList[_seedInfoWork.Value.WorldStageId].Add(_seedInfoWork.Value);
                            break;
                        }
                    }
                }
                else
                {
                    foreach (int _attr in _seedInfoWork.Value.Attributes)
                    {
                        if (_attr == m_userMonster.Attribute)
                        {//相性チェック
                            m_SeedItemList[_seedInfoWork.Value.WorldStageId] = new List<WorldSeedEventInfo>();
                            m_SeedItemList[_seedInfoWork.Value.WorldStageId].Add(_seedInfoWork.Value);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Asks the player to spend m_useCrystal crystals through the ticket confirm popup, with
    /// UnlockGate as its success action. The lock is freed here only when the popup closes without
    /// a Response key.
    /// </summary>
    private void UseItemConfirm()
    {
        Dictionary<string, object> _acgWork = new Dictionary<string, object>();

        List<WorldStageRequirementItem> _reqWork = new List<WorldStageRequirementItem>();
        _reqWork.Add(new WorldStageRequirementItem(
            (int)ItemTable.ItemID.BUSY_FORCE_PASS_CRYSTAL,
            (int)WorldStageRequirementItem.ReqType.HAS_ITEM,
            0,
            m_useCrystal,
            0));

        _acgWork.Add("UseItemList", _reqWork);
        _acgWork.Add("Title", m_stageData.Name);
        _acgWork.Add("TitleSub", UIManager.LocalizeKey("QUEST_USE_ITEM"));

        Action callFunc = UnlockGate;
        _acgWork.Add("SuccessCallback", callFunc);

        UIManager.ShowModal("PopupUseTicketConfirm", _acgWork, (Dictionary<string, object> cb) =>
        {
            if(!cb.ContainsKey("Response")){
                isLock = false;
            }
        },false);
    }

    /// <summary>
    /// Set just before the unlock request and cleared by Cancel; OnGoToQuest reads it to skip the
    /// forced touch jump after a gate opened from here.
    /// </summary>
    private bool m_isUnlockGate = false;

    //ボタンを押したらここ、クリスタル使用するかの確認から全部繋がってます
    private void UnlockGate()
    {
        isLock = true;

        APIAccessParameter _paramWorks = new APIAccessParameter();
        _paramWorks.m_parameterDictionary = new Dictionary<string, object>()
		{
			{ "areaId", 10 },
			{ "worldStageId", m_stageData.WorldStageId },
			{ "subId",  (int) WorldForceStageInfo.STAGE_TYPE.SOUL_GATE_SCHEDULE },
			{ "useAssetNum", m_useCrystal },
		};

        this.m_isUnlockGate = true;
        // Success leads into OnGoToQuest by name and failure into Cancel.
        APIAgent.Instance.Access(APIAccessId.ID.WORLD_UNLOCK_GATE, this, "OnGoToQuest", "Cancel", _paramWorks);
    }

    /// <summary>
    /// Shared failure and close path: it requests the system config again, then frees the lock and
    /// clears the unlock flag.
    /// </summary>
    private void Cancel()
    {
        APIAgent.Instance.Access(APIAccessId.ID.GET_SYSTEM_CONF);

        isLock = false;
        m_isUnlockGate = false;
    }

    /// <summary>
    /// Accepting the lack-of-crystals message opens the crystal shop with Cancel for both shop
    /// callbacks; declining calls Cancel at once, so the lock is freed either way.
    /// </summary>
    private void OpenCrystalShop(Dictionary<string, object> cb)
    {
        if (cb.ContainsKey("Response") && (string)cb["Response"] == "success")
        {
            ShopManager.OpenShop(
                PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP
                , false
                , Cancel
                , Cancel
                );
        }
        else
        {
            Cancel();
        }
    }
}
