/*
 * Lets the player pick one of a monster's soul berries, choose how many to use, and exchange them
 * for souls on that monster. Initialize fills a scroll list from master data and the player's
 * berry counts. Tapping a list part selects a berry, and the plus and minus buttons change
 * m_useNum, with Update repeating the step while a button is held. UpdateStetas then recomputes
 * the capped soul gain and the button states. The exec button asks for confirmation and calls the
 * exchange API, whose success callback plays the soul animation and closes the popup. Every
 * handler checks and sets isLock, so only one action runs at a time, and Hide is ignored while it
 * is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Message;

/**
 *	@class PopupSoulBerryUse
 */
public class PopupSoulBerryUse : UIWindow
{
    [Header("for soul result view")]
    [SerializeField] private Transform m_wrapSoul;

    [Header("for soulberry view")]
    [SerializeField] private UIGrid     m_gridSoulBerry;
    [SerializeField] private ScrollViewSystem m_scrollViewSystem;

    [Header("For Soul Add Buttns")]
    [SerializeField] private UIWidget m_widgetSoulBtn;
    [SerializeField] private UIButton m_wrapSoulBtn;
    [SerializeField] private UISprite m_addButton;
    [SerializeField] private UISprite m_minusButton;
    [SerializeField] private UILabel m_addSoulLabel;
    [SerializeField] private UIButton m_wrapExchangeBtn;

    private userMonsterData m_userMonster;
    private WidgetSoulAbilityInfo m_abilitySoulWidget;
    /// <summary>
    /// Souls the current selection would add, already capped to the room left below the monster's
    /// soul limit; it is 0 until a berry is chosen.
    /// </summary>
    private int m_addSoul;
    /// <summary>
    /// Set while a confirm modal, an API call, the hint board or a held plus/minus button is
    /// active; it blocks the other handlers and Hide.
    /// </summary>
    private bool isLock = false;

    private bool m_isPressed;
    private int m_fluctuationParam;

    /// <summary>
    /// Translucent tint used together with a disabled collider to show a button as unavailable.
    /// </summary>
    private Color m_offColor = new Color(1f, 1f, 1f, 0.4f);

    /// <summary>
    /// Hold-to-repeat timing in seconds: the first repeat waits STARTING_SPEED, and each later wait
    /// is ACCELERATION shorter until it is no longer above MAX_SPEED.
    /// </summary>
    private const float STARTING_SPEED = 0.3f;
    private const float MAX_SPEED = 0.05f;
    private const float ACCELERATION = 0.025f;
    private const int MANA_TO_EXP_MULTIPLIER = 2;
    private float m_upSpeed = STARTING_SPEED;
    private float m_pressedTime;
    /// <summary>
    /// Number of the selected berry to use; it is set to 1 on selection and kept at 1 or more,
    /// which UpdateStetas relies on when dividing by it.
    /// </summary>
    private int m_useNum = 0;
    private int m_maxUseNum = 0;

    private List<MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData> m_berryList;

    /// <summary>
    /// The list part last tapped; while it is null the exec and plus/minus handlers do nothing.
    /// </summary>
    private ListPartSoulBerry useBerryData;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize (data, cb);

        MonsterTable.MonsterData baseData = null;

        if (data.ContainsKey("UserMonster"))
		{
			m_userMonster = (userMonsterData)data["UserMonster"];

			baseData = MasterDataAssets.GetMonsterRecord(m_userMonster.MonsterId);
			// The berry group comes from the evolution-step-1 record of the same category, so all
			// evolution steps of a monster share one berry list.
			baseData = MasterDataAssets.GetMonsterRecordWithCategoryAndEvolutionStep(baseData.MonsterCategoryId, 1);
		}

		var soulWidgetDictionary = new Dictionary<string, object>();
		soulWidgetDictionary.Add("monsterData", m_userMonster);
		// The widget is created before any selection, so it first shows m_addSoul as 0.
		m_abilitySoulWidget = (WidgetSoulAbilityInfo)UIManager.LoadCommonWidget("UIPrefabs/WidgetSoulAbilityInfo", soulWidgetDictionary, m_wrapSoul, true);
        if (m_abilitySoulWidget != null)
        {
            m_abilitySoulWidget.UpdateSoulNum(m_addSoul);
        }

        List<userBerryData> berryList = new List<userBerryData>();

        //ひとつも持っていないかどうかチェック
        if (m_userMonster != null && baseData != null)
        {
            var list = new List<Dictionary<string, object>>();

            m_berryList = new List<MonsterSoulBerryGroupTable.MonsterSoulBerryGroupData>();

            m_berryList = MasterDataAssets.GetBerryGroup(baseData.SoulBerryGroupId);

            List<MonsterSoulBerryTable.MonsterSoulBerryData> dataList = new List<MonsterSoulBerryTable.MonsterSoulBerryData>();
            foreach (var berryData in m_berryList)
            {
                // Group entries whose berry record is missing are dropped instead of being listed.
                MonsterSoulBerryTable.MonsterSoulBerryData soulBerry = MasterDataAssets.GetMonsterBerry(berryData.MonsterSoulBerryId);
                if (soulBerry != null)
                {
                    dataList.Add(soulBerry);
                }
            }

            // Sorts ascending by Attribute, then by Rank within one attribute; e.g. Attribute 1
            // Rank 3 comes before Attribute 2 Rank 1.
            dataList.Sort(
                (x, y) =>
                {
                    if (x.Attribute != y.Attribute) return x.Attribute - y.Attribute;

                    return x.Rank - y.Rank;
                }
            );

            foreach (var berryData in dataList)
			{
                // The delegate binds OnTap_berryParts by its name, so renaming that method breaks
                // selection.
                EventDelegate berryFeedEvent = new EventDelegate(this, "OnTap_berryParts");
                // The player's holding may be null for a berry never owned; the ownership check
                // below treats null like a count of zero.
                var userBerry = masterDataManager.Instance.userMonster.GetBerryData(berryData.MonsterSoulBerryId);

                berryList.Add(userBerry);

                var param = new Dictionary<string, object>();
                param.Add("monsterData", m_userMonster);
                param.Add("berryData", berryData);
                param.Add("clickEvent", berryFeedEvent);

                list.Add(param);
			}

			m_gridSoulBerry.repositionNow = true;
            m_scrollViewSystem.Init();
			SetPanelDepthByParent(m_scrollViewSystem.ScrollView.panel, 1);
            m_scrollViewSystem.SetData("UIPrefabs/ListPartSoulBerry", list);
        }

        // Chooses the bottom controls. If no berry of the group is owned, or there is no monster,
        // only the exchange button shows; otherwise the use controls show, dimmed and unclickable
        // until OnTap_berryParts enables them.
        bool mHave = false;
        foreach(userBerryData ownedBerry in berryList)
        {
            if(ownedBerry != null)
            {
                if(ownedBerry.BerryCount > 0)
                {
                    mHave = true;
                    break;
                }
            }
        }
        if(!mHave)
        {
            m_widgetSoulBtn.gameObject.SetActive(false);
            m_wrapExchangeBtn.gameObject.SetActive(true);
        }else
        {
            m_widgetSoulBtn.gameObject.SetActive(true);
            m_wrapExchangeBtn.gameObject.SetActive(false);

            m_widgetSoulBtn.color = m_offColor;
            m_wrapSoulBtn.collider.enabled = false;
        }
    }

    public void OnTap_berryParts(ListPartSoulBerry _v)
    {
        // Clears the highlight on every pooled list object first, so only one berry is selected at
        // a time.
        foreach(ScrollViewSystem.PoolObject obj in m_scrollViewSystem.ObjectList)
        {
            obj.MyGameObject.GetComponent<ListPartSoulBerry>().SelectObj = false;
        }
        _v.SelectObj = true;
        useBerryData = _v;
        m_widgetSoulBtn.color = Color.white;
        m_wrapSoulBtn.GetComponent<UISprite>().color = Color.white;
        m_wrapSoulBtn.collider.enabled = true;
        // A new selection always restarts at one berry; UpdateStetas then refreshes the soul total
        // and the plus/minus states.
        m_useNum = 1;
        UpdateStetas();
    }

    public void OnPress_ExecButton()
    {
        if(useBerryData != null)
        {
            if (m_userMonster == null)
            {
                return;
            }

            if (isLock)
            {
                return;
            }

            // Locked before the modal so repeated taps cannot start a second exchange. The lock
            // stays set through the API call and is cleared by ExchangeOK, by ExchangeFail or by a
            // non-success answer.
            isLock = true;

            var modParams = new Dictionary<string, object>();
            modParams.Add("Title", UIManager.LocalizeTitleKey("USE_BERRY_CONFIRM"));
            modParams.Add("Message", UIManager.LocalizeKey("USE_BERRY_CONFIRM"));
            modParams.Add("Layout", ModalMessage.Layout.TWO_BUTTON);

            // The dictionary is filled now, so the count sent is m_useNum at the moment of the
            // press.
            Dictionary<string, object> apiParam = new Dictionary<string, object>();
			apiParam.Add("baseMonster", m_userMonster.MonsterId);
			apiParam.Add("monsterSoulBerryId",useBerryData.berryData.MonsterSoulBerryId);
            apiParam.Add("useNum", m_useNum);
			apiParam.Add("monsterSoul", m_userMonster.Souls);

			UIManager.ShowModal("ModalMessage", modParams, (cb) =>
				{
					string res = (string)cb["Response"];

					// Any response other than success is treated as a cancel.
					if (res.Equals("success"))
					{
						var param = new APIAccessParameter();
						param.m_parameterDictionary = apiParam;
						APIAgent.Instance.Access(APIAccessId.ID.MONSTER_BERRY_EXCHANGE, this, "ExchangeOK", "ExchangeFail", param);
					}
					else
					{
						isLock = false;
					}
				}
			);
        }
    }

    public void OnPress_HintButton()
    {
        if (isLock)
        {
            return;
        }

        isLock = true;

        var TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
        TOM.ShowCommonBoardSmall (
                "tutorial_soul_berry"
            ,   UIManager.LocalizeKey("TUTORIAL_SOUL_BERRY")
            );
        // The lock is released only when the player taps the tutorial board, so the popup cannot
        // be hidden while the board is up.
        TOM.OnTap = delegate () {
                TOM.HideBoard(true);
                isLock = false;
        };

    }

    public void OnPress_ToShop()
    {
        if (isLock)
        {
            return;
        }

        UIManager.HideAllModals();
        ShopManager.OpenShop("EXCHANGE_PACK_BERRY", null, null, null, false, false);
    }

	public void OnPressFluctuation(int param)
    {
        // param picks the direction: 0 adds one berry and 1 removes one. Any other value applies
        // no step and only locks until the matching release.
        if(useBerryData == null)
        {
            return;
        }

        if (isLock)
        {
            return;
        }

        // A second press while one is held is ignored, so the two buttons never repeat at the same
        // time.
        if (m_isPressed)
        {
            return;
        }

        //押した瞬間に一回処理する
        if (param == 0)
        {
            AddLevel();
        }
        else
        if (param == 1)
        {
            MinusLevel();
        }


        // Locking for the length of the hold keeps exec, hint, shop and Hide from acting until
        // OnReleaseFluctuation.
        isLock = true;
        m_isPressed = true;
        m_fluctuationParam = param;
        m_pressedTime = 0;
        m_upSpeed = STARTING_SPEED;

    }

    public void OnReleaseFluctuation(int param)
    {
        if (!m_isPressed)
        {
            return;
        }

        // Only releasing the button that started the hold ends it; releasing the other one leaves
        // the lock set.
        if (m_fluctuationParam != param)
        {
            return;
        }

        m_isPressed = false;
        m_pressedTime = 0;
        isLock = false;
    }

    public void ExchangeOK()
    {
        // Unlocked first; otherwise the Hide called when the animation closes would be ignored.
        isLock = false;
        MonsterManager.UpdateMonsterData();
        MonsterManager.UpdateMonsterParty();

        // Reads the refreshed record, so MaxSoul holds the soul count after the exchange.
        userMonsterData m_returnData = masterDataManager.Instance.userMonster.GetUserMonsterData(m_userMonster.MonsterId);

        var soulMonsterInfoDictionary = new Dictionary<string, object>();
        soulMonsterInfoDictionary.Add("monster:userMonsterData", m_returnData);
        soulMonsterInfoDictionary.Add("MonsterBaseId", m_returnData.MonsterId);
        soulMonsterInfoDictionary.Add("AnimationMode", ModalMonsterInformation.MIAnimationMode.SOUL);
        // SoulNum is the gain from the last UpdateStetas, which is what was shown when the player
        // confirmed.
        soulMonsterInfoDictionary.Add("SoulNum", m_addSoul);
        soulMonsterInfoDictionary.Add("MaxSoul", m_returnData.Souls);
        soulMonsterInfoDictionary.Add("SoulBerry", true);
        AddToReturnData("ReturningMonster", m_returnData);
        // A ModalMonsterGetAnimation window that is already open is hidden before the new one is
        // shown.
        UIBase mgaw = UIManager.GetWindowLike("ModalMonsterGetAnimation");
        if (mgaw != null)
        {
            mgaw.Hide();
        }
        UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation", soulMonsterInfoDictionary, (Dictionary<string, object> returnValue) =>
        {
            Hide();
        });
    }

    public void ExchangeFail()
    {
        isLock = false;
    }

    public override void Hide()
    {
        // Close requests are dropped while isLock is set.
        if(!isLock)
        {
            base.Hide();
        }
    }

	private void Update()
	{
        if (m_isPressed)
        {
            // Timing trace: the first repeat comes 0.3 s after the immediate step, then 0.275 s,
            // 0.25 s and so on, with the wait shrinking by 0.025 s per repeat while it is above
            // 0.05 s.
            m_pressedTime += Time.deltaTime;
            if (m_pressedTime > m_upSpeed)
            {
                m_pressedTime = 0;

                if(m_upSpeed > MAX_SPEED)
                {
                    m_upSpeed -= ACCELERATION;
                }

                if (m_fluctuationParam == 0)
                {
                    AddLevel();
                }
                else
                if (m_fluctuationParam == 1)
                {
                    MinusLevel();
                }
            }
        }
    }
    private void AddLevel()
    {
        // Adds a berry only while the current gain is below the room left (soul limit minus
        // current souls) and fewer berries are chosen than the player owns.
        if(m_addSoul < masterDataManager.Instance.getSoulLimit(m_userMonster.MonsterId) - m_userMonster.Souls && m_useNum < useBerryData.userBerry.BerryCount)
        {
            m_useNum ++;
            UpdateStetas();
        }
    }

    private void MinusLevel()
    {
        // Never goes below one, which keeps the divisor in UpdateStetas nonzero.
        if(m_useNum > 1)
        {
            m_useNum --;
            UpdateStetas();
        }
    }

    private void UpdateStetas()
    {
            // The per-berry soul value is capped to the room left, multiplied by the count, then
            // capped again. Example: limit 100, souls 80, 15 per berry, 2 berries gives 15, then
            // 30, capped to 20.
            m_addSoul = useBerryData.berryData.Soul;
            if (m_userMonster.Souls + m_addSoul > masterDataManager.Instance.getSoulLimit(m_userMonster.MonsterId))
            {
                m_addSoul = masterDataManager.Instance.getSoulLimit(m_userMonster.MonsterId) - m_userMonster.Souls;
            }

            m_maxUseNum = m_addSoul / m_useNum;
            if(m_addSoul % m_useNum > 1)
            {
                m_maxUseNum ++;
            }

            m_addSoul = m_addSoul * m_useNum;
            if (m_userMonster.Souls + m_addSoul > masterDataManager.Instance.getSoulLimit(m_userMonster.MonsterId))
            {
                m_addSoul = masterDataManager.Instance.getSoulLimit(m_userMonster.MonsterId) - m_userMonster.Souls;
            }

            m_abilitySoulWidget.UpdateSoulNum(m_addSoul);

            m_addSoulLabel.text = String.Format("{0}", m_addSoul);

            // Plus is disabled once the gain fills the room or every owned berry is chosen; in the
            // example above, 20 >= 20 disables it.
            if(m_addSoul >= masterDataManager.Instance.getSoulLimit(m_userMonster.MonsterId) - m_userMonster.Souls || m_useNum >= useBerryData.userBerry.BerryCount)
            {
                m_addButton.color = m_offColor;
                m_addButton.collider.enabled = false;
            }else
            {
                m_addButton.color = Color.white;
                m_addButton.collider.enabled = true;
            }
            // Minus is disabled at one berry, matching the floor in MinusLevel.
            if(m_useNum == 1)
            {
                m_minusButton.color = m_offColor;
                m_minusButton.collider.enabled = false;
            }else
            {
                m_minusButton.color = Color.white;
                m_minusButton.collider.enabled = true;
            }
    }

}
