/*
 * Drives one monster icon cell. Initialize, UpdateData or OnUpdateData stores a UIMonsterData
 * through the monster setter, which may swap in a powered-up copy taken from PowerUpDic, and then
 * ShowUI redraws the icon. ShowUI resets the ribbons and weapon badge, picks which extra-info
 * slots are visible for the icon state and current sort behaviour (UpdateMonsterIconLabel), fills
 * the active slots (UpdateMonsterExInfo), redraws the textures, and ends with UpdateIconState,
 * whose SetToState tint is applied over everything drawn before it. The m_current* fields cache
 * the last values written, so unchanged labels are not rewritten, and LastMonsterID decides when
 * the skill pattern and border are refreshed. The arousal label defaults live in static fields
 * shared by every icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonsterIcon : DRVColumn
{
    #region VARIABLES
    /// <summary>
    /// Tint modes applied by SetToState. Selected and GrayTransparent produce identical colours
    /// there, and SetAbilityColors dims abilities for every mode except Normal.
    /// </summary>
    enum DisplayState
    {
        Normal,
        Selected,
        Gray,
        GrayTransparent,
    }
    /// <summary>
    /// The values double as indices into GO_EXInfoList and m_exNumList, so both inspector lists
    /// must keep this order. Both are indexed up to EX_STATUS_AROUSAL, which is 6.
    /// </summary>
    enum EX_STATUS
    {
        EX_STATUS_ATTACK = 0,
        EX_STATUS_RARITY,
        EX_STATUS_LEVEL,
        EX_STATUS_HP,
        EX_STATUS_SOUL,
        EX_STATUS_NO,
        EX_STATUS_AROUSAL
    }

    private const int ABILITY_CORE_BREAKER = 12;
    /// <summary>
    /// Horizontal shift added to the captured default x of m_arousalLabel while the awakened text
    /// is shown; see setExInfoArousalLabel.
    /// </summary>
    private const float AROUSAL_LABEL_OFFSET_X = 34.0f;

    /// <summary>
    /// Holds the data after the setter's power-up substitution; every display method reads it
    /// through monster.
    /// </summary>
    private UIMonsterData _monster;
    /// <summary>
    /// Read-only view of the possibly substituted data, used by OnSkinChanged to match a user
    /// monster id.
    /// </summary>
    public UIMonsterData uimd { get { return monster; } }
    private UIMonsterData monster
    {
        get
        {
            return _monster;
        }

        // The value is stored as is when there is no PowerUpDic, when the value or its data is
        // null, when the monster is rental, when baseData is already set, or when the dictionary
        // has no entry for the monster's category id. Otherwise a new UIMonsterData is built from
        // GetPowerUpData, the matching MonsterPowerUp and the original data, and the four UI
        // fields below are copied from the incoming object. For example, with PowerUpDic holding
        // category 7, a non-rental category-7 monster whose baseData is null is shown through the
        // newly built object, not through the one passed in.
        set
        {
            var newValue = value;
            // 取得本来得データ
            if (PowerUpDic == null)
            {
                _monster = newValue;
                return;
            }
            if (newValue == null || newValue.data == null)
            {
                _monster = newValue;
                return;
            }
            if (newValue.data.IsRental)
            {
                _monster = newValue;
                return;
            }
            if (newValue.baseData != null)
            {
                _monster = newValue;
                return;
            }
            if (PowerUpDic == null)
            {
                _monster = newValue;
                return;
            }
            monsterMasterData monsterMasterData = newValue.data.MonsterMaster;
            if (!PowerUpDic.ContainsKey(monsterMasterData.MonsterCategoryId))
            {
                _monster = newValue;
                return;
            }
            MonsterPowerUp targetMonsterPowerUp = PowerUpDic[monsterMasterData.MonsterCategoryId];
            var playerMonsterData = newValue.data.GetPowerUpData(targetMonsterPowerUp);
            _monster = new UIMonsterData(playerMonsterData, targetMonsterPowerUp, newValue.data);
            _monster.comMonsterIcon = newValue.comMonsterIcon;
            _monster.IconState = newValue.IconState;
            _monster.IsDisable = newValue.IsDisable;
            _monster.monsterMaterialId = newValue.monsterMaterialId;
        }
    }
    /// <summary>
    /// Category-id keyed table, handed in under the data key "PowerUpDic" or through UpdateData. It
    /// must be assigned before monster, because the monster setter reads it.
    /// </summary>
    private Dictionary<int, MonsterPowerUp> PowerUpDic { get; set; }// 外から受け取る強化済みの一角獣DIC
    [SerializeField]
    GameObject GO_SubWrap;

    // default
    [SerializeField]
    GameObject GO_eventRibon;
    [SerializeField]
    GameObject GO_NewRibon;
    [SerializeField]
    GameObject GO_Selected;
    [SerializeField]
    GameObject GO_skillPattern;
    [SerializeField]
    UITexture TX_skillPattern;
    [SerializeField]
    GameObject GO_otherDeckUsed;
    [SerializeField]
    GameObject GO_entryLimitDeny;
    [SerializeField]
    GameObject GO_entryLimitNeed;
    [SerializeField]
    GameObject GO_wrap;
    [SerializeField]
    GameObject GO_basicInfoWrap;
    [SerializeField]
    GameObject GO_Evolvable;
    [SerializeField]
    GameObject GO_RebirthNeedReqs;
    [SerializeField]
    GameObject GO_RebirthCanBattle;
    [SerializeField]
    GameObject GO_RebirthCanEvolve;
    [SerializeField]
    UITexture TX_monsterIcon;
    [SerializeField]
    UISprite TX_border;
    [SerializeField]
    UISprite TX_kakusei;
    [SerializeField]
    UISprite SP_attributeIcon;
    [SerializeField]
    UISprite SP_subAttributeIcon;
    [SerializeField]
    UITexture TX_speciesIcon;
    [SerializeField]
    GameObject GO_SeasonalIcon;
    [SerializeField]
    UISprite SP_WeaponIconFrame;
    [SerializeField]
    UITexture TX_WeaponIcon;
    [SerializeField]
    GameObject GO_KillerIcon;
    [SerializeField]
    GameObject GO_SeasonalExEffectObj;
    [SerializeField]
    GameObject GO_SoulWrap;
    [SerializeField]
    GameObject GO_CanSoulBurst;
    [SerializeField]
    GameObject GO_SoulBurst;

    // explain info
    [SerializeField]
    GameObject GO_exInfoWrap;
    [SerializeField]
    List<GameObject> GO_EXInfoList = new List<GameObject>();
    /// <summary>
    /// Number labels indexed by EX_STATUS and written by setExInfoNumLabel.
    /// </summary>
    [SerializeField]
    List<UILabel> m_exNumList = new List<UILabel>();
    
    // ability
    [SerializeField]
    GameObject GO_AbilityContainer;
    /// <summary>
    /// Per-slot flag, sized to TX_AbilityList in Initialize before ShowUI runs, because
    /// SetAbilityColors reads it. It is true when the slot shows an ability the current form has,
    /// and false when it shows only a dimmed preview.
    /// </summary>
    bool[] m_abilityActive;
    /// <summary>
    /// These three lists are parallel by ability slot: SetAbilityColors indexes all of them with
    /// the same i, up to TX_AbilityList.Count.
    /// </summary>
    [SerializeField]
    List<UITexture> TX_AbilityList = new List<UITexture>();
    [SerializeField]
    List<UILabel> LBL_AbilityEffectList = new List<UILabel>();
    [SerializeField]
    List<UISprite> SPR_AbilityFrameList = new List<UISprite>();

    // JobData.Gradeに応じたラベル表示に対応
    [SerializeField]
    private UILabel m_arousalLabel;
    /// <summary>
    /// A value below -10000 marks the label's default x as not yet captured. The first
    /// setExInfoArousalLabel call on any icon records it, and every later icon reuses that value.
    /// </summary>
    private static float m_arousalLabelDefPosX = -11000.0f;
    /// <summary>
    /// Empty until the first setExInfoArousalLabel call copies the label's text. The value is
    /// shared by all icons.
    /// </summary>
    private static string s_arousalLabelDefString = string.Empty;
    private static string s_arousalLabelMaxString = string.Empty;
    
    // control
    private int LastMonsterID = -1;
    /// <summary>
    /// Starts at -1 so the first ShowUI always rebuilds the extra-info slot layout.
    /// </summary>
    private int m_sortBehaviour = -1;
    /// <summary>
    /// Cached values from the last label writes. The initial -1 differs from any real value other
    /// than -1, so the first refresh writes the label.
    /// </summary>
    private int m_currentLevel = -1;
    private int m_currentHp = -1;
    private int m_currentAtk = -1;
    private int m_baseRarity = -1;
    private int m_currentId = -1;
    private int m_currentSouls = -1;
    /// <summary>
    /// When false, UpdateMonsterIconLabel never opens the ability container.
    /// </summary>
    private bool m_canUseAbilities = true;
    private int m_currentMaxLevel = -1;
    private int m_currentSecAbiPercent = -1;

    /// <summary>
    /// Icon state from the last ShowUI. A change triggers a slot-layout rebuild on the next ShowUI.
    /// </summary>
    private UIMonsterData.ICON_STATE m_iconState;
    /// <summary>
    /// Last mode passed to SetToState. UpdateMonsterExInfo and SetAbilityColors read it to choose
    /// ability colours.
    /// </summary>
    private DisplayState m_displayState;
    #endregion
    #region UNITY_CALLBACK
    /// <summary>
    /// ShowUI rebuilds the slot layout only when the sort behaviour or icon state changes. A call
    /// made after the first ShowUI therefore has no visible effect until one of those changes.
    /// </summary>
    public void SetCanUseAbilities(bool a)
    {
        this.m_canUseAbilities = a;
    }

    void Awake()
    {

    }

    #endregion
    #region PUBLIC_METHOD
    /// <summary>
    /// Returns 180 while MonsterManager.IsAbilityGrep is set, the same flag under which
    /// UpdateMonsterIconLabel opens the ability container, and 145 otherwise.
    /// </summary>
    public static int GetHeight()
    {
        if (MonsterManager.IsAbilityGrep)
        {
            return 180;
        }
        return 145;
    }

    /// <summary>
    /// m_abilityActive is allocated first because ShowUI can reach SetAbilityColors. PowerUpDic is
    /// read, monster assigned, the event trigger optionally registered and the icon drawn only when
    /// data carries "UIMonsterData". The depth-offset coroutine starts in every case.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb = null)
    {
        base.Initialize(data, cb);

        m_abilityActive = new bool[TX_AbilityList.Count];

        if (data != null && data.ContainsKey("UIMonsterData"))
        {
            // 外から受け取る強化済みの一角獣DIC
            PowerUpDic = GetData<Dictionary<int, MonsterPowerUp>>("PowerUpDic", null);
            // PowerUpDic is read just before this line so the setter can substitute powered-up
            // data.
            monster = m_data["UIMonsterData"] as UIMonsterData;
            // イベントトリガー登録
            if (GetData<bool>("SetEventTrigger", false))
            {
                // Registers with the possibly substituted monster, and only when the caller passes
                // SetEventTrigger as true.
                MonsterManager.SetMonsterIconEventTrigger(this.gameObject, monster);
            }
            ShowUI();
        }

        // Depthをリセット
        this.StartCoroutine(this._OffsetDepth());
    }

    public void SetTouchEnabled(bool isEnable)
    {
        this.gameObject.GetComponent<BoxCollider>().enabled = isEnable;
    }

    /// <summary>
    /// Graying uses GrayTransparent, not DisplayState.Gray. The next ShowUI reapplies the state
    /// tint for icon states whose UpdateIconState branch calls SetToState, replacing this one.
    /// </summary>
    public void SetGray(bool isGray)
    {
        if (isGray)
        {
            SetToState(DisplayState.GrayTransparent);
        }
        else
        {
            SetToState(DisplayState.Normal);
        }
    }
    /// <summary>
    /// EventQuestListMassage用のモンスターアイコンの飾りの表示非表示を切り替えます。
    /// </summary>
    /// <param name="_setting"></param>
    public void SetMonsterEffect(MonsterIconSetting _setting)
    {
        if (GO_SeasonalExEffectObj.activeSelf)
        {
            UIUtil.SetActive(GO_SeasonalExEffectObj, false);
        }

        var monsterCategoryId = monster != null && monster.data != null ? monster.data.MonsterMaster.MonsterCategoryId : 0;
        // The seasonal mark needs both a non-multi quest and a seasonal category. With no monster
        // data the category checked is 0.
        UIUtil.SetActive(GO_SeasonalIcon, !_setting.IsMultiQuest && Singleton<MonsterManager>.Instance.IsSeasonal(monsterCategoryId));
        UIUtil.SetActive(GO_KillerIcon, _setting.ShowKillerIcon);
        UIUtil.SetActive(GO_SeasonalExEffectObj, _setting.ShowSeasonalExEffect);
    }
    #endregion

    #region PRIVATE_METHOD
    /// <summary>
    /// Defers OffsetDepth until the end of the frame in which Initialize started it.
    /// </summary>
    IEnumerator _OffsetDepth()
    {
        yield return new WaitForEndOfFrame();

        this.OffsetDepth();
    }

    /// <summary>
    /// Adds the parent widget's depth to every child widget, inactive ones included. Nothing
    /// happens when there is no parent or the parent has no UIWidget. Each call adds the offset
    /// again: with a parent at depth 10, a child at 3 becomes 13, then 23 on a second call.
    /// </summary>
    void OffsetDepth()
    {
        if (this.transform.parent != null)
        {
            UIWidget[] widgets = this.gameObject.GetComponentsInChildren<UIWidget>(true);
            UIWidget widget = (this.transform.parent).GetComponent<UIWidget>();

            if (widget != null && widgets != null && widgets.Length > 0)
            {
                foreach (UIWidget item in widgets)
                {
                    item.depth += widget.depth;
                }
            }
        }
    }

    /// <summary>
    /// PowerUpDic is assigned before monster so the setter sees the new table; passing null means
    /// the data is shown unmodified. Afterwards, the first parameter of the first onPress and
    /// onClick entry is rebound to the new monster, so a tap reports the current data.
    /// </summary>
    public void UpdateData(UIMonsterData data, Dictionary<int, MonsterPowerUp> powerUpDic = null)
    {
        // 外から受け取る強化済みの一角獣DIC
        PowerUpDic = powerUpDic;
        monster = data;
        ShowUI();
        UIEventTrigger uiEventTrigger = GetComponent<UIEventTrigger>();
        if (uiEventTrigger != null)
        {
            if (uiEventTrigger.onPress.Count > 0)
            {
                uiEventTrigger.onPress[0].parameters[0].value = monster;
            }
            if (uiEventTrigger.onClick.Count > 0)
            {
                uiEventTrigger.onClick[0].parameters[0].value = monster;
            }
        }
    }

    /// <summary>
    /// Same sequence as UpdateData, but both the table and the data are read from m_data after
    /// base.OnUpdateData has run.
    /// </summary>
    protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.OnUpdateData(data, cb);
        // 外から受け取る強化済みの一角獣DIC
        PowerUpDic = GetData<Dictionary<int, MonsterPowerUp>>("PowerUpDic", null);
        monster = m_data["UIMonsterData"] as UIMonsterData;
        ShowUI();
        UIEventTrigger uiEventTrigger = GetComponent<UIEventTrigger>();
        if (uiEventTrigger != null)
        {
            if (uiEventTrigger.onPress.Count > 0)
            {
                uiEventTrigger.onPress[0].parameters[0].value = monster;
            }
            if (uiEventTrigger.onClick.Count > 0)
            {
                uiEventTrigger.onClick[0].parameters[0].value = monster;
            }
        }
    }

    public void ToggleCollider(bool state)
    {
        gameObject.collider.enabled = state;
    }

    /// <summary>
    /// Besides dropping the texture, resetting LastMonsterID makes the next ShowUI treat the
    /// monster as new, so UpdateMonsterSkillAndAbility runs again.
    /// </summary>
    public void ReleaseTexture()
    {
        if (TX_monsterIcon != null)
        {
            TX_monsterIcon.mainTexture = null;
        }
        LastMonsterID = -1;
    }

    /// <summary>
    /// Only the level and soul labels change colour here: orange when _max is set, white otherwise.
    /// Other labels keep their colour. A non-null _exnum replaces the number text, which the
    /// arousal slot uses to show its percent string.
    /// </summary>
    void setExInfoNumLabel(EX_STATUS _status,int _num, bool _max = false, string _exnum = null)
    {
        if (_status == EX_STATUS.EX_STATUS_LEVEL || _status == EX_STATUS.EX_STATUS_SOUL)
        {
            if (_max)
            {
                //ラベルの色の変更
                m_exNumList[(int)_status].color = new Color32(255, 200, 0, 255); // オレンジ色
            }
            else
            {
                m_exNumList[(int)_status].color = new Color32(255, 255, 255, 255);
            }
        }
        if (_exnum != null)
        {
            UIUtil.SetText(m_exNumList[(int)_status], _exnum);
        }
        else
        {
            UIUtil.SetText(m_exNumList[(int)_status], _num.ToString());
        }
    }

    /// <summary>
    /// On first use, captures the default x, the default text and the localized awakened text into
    /// static fields shared by every icon, then switches between two forms. Awakened gives orange
    /// text shifted right by AROUSAL_LABEL_OFFSET_X (a default x of -20 becomes 14) and hides the
    /// number label. Otherwise the text is white, at the default x, with the number shown.
    /// </summary>
    void setExInfoArousalLabel(bool _isAwaken)
    {
        if (m_arousalLabelDefPosX < -10000.0f)
        {
            m_arousalLabelDefPosX = m_arousalLabel.gameObject.transform.localPosition.x;
        }

        if (s_arousalLabelDefString == string.Empty)
        {
            s_arousalLabelDefString = m_arousalLabel.text;
        }

        if (s_arousalLabelMaxString == string.Empty)
        {
            s_arousalLabelMaxString = UIManager.LocalizeKey("ALREADY_AWAKEN", "覚醒済");
        }

        // 覚醒済みの場合は、オレンジ色の文言にしてモンスター番号の表示を行わない
        if (_isAwaken)
        {
            m_arousalLabel.color = new Color32(255, 200, 0, 255); // オレンジ色
            m_arousalLabel.text = s_arousalLabelMaxString;
            Vector3 tempPos = m_arousalLabel.gameObject.transform.localPosition;
            tempPos.x = m_arousalLabelDefPosX + AROUSAL_LABEL_OFFSET_X;
            m_arousalLabel.gameObject.transform.localPosition = tempPos;
        }
        else
        {
            m_arousalLabel.color = Color.white;
            m_arousalLabel.text = s_arousalLabelDefString;
            Vector3 tempPos = m_arousalLabel.gameObject.transform.localPosition;
            tempPos.x = m_arousalLabelDefPosX;
            m_arousalLabel.gameObject.transform.localPosition = tempPos;
        }
        m_exNumList[(int)EX_STATUS.EX_STATUS_AROUSAL].gameObject.SetActive(!_isAwaken);
    }

    /// <summary>
    /// Fallback for missing data or widgets: hides the attribute and species icons, passes 0 to the
    /// icon and border setters, and hides every extra-info slot and the ability container.
    /// </summary>
    void DisableAllInfo()
    {
        if (SP_attributeIcon != null)
        {
            SP_attributeIcon.gameObject.SetActive(false);
        }

        if (SP_subAttributeIcon != null)
        {
            SP_subAttributeIcon.gameObject.SetActive(false);
        }

        if (TX_speciesIcon != null)
        {
            TX_speciesIcon.gameObject.SetActive(false);
        }
        if (TX_monsterIcon != null)
        {
            MonsterManager.SetMonsterIconTexture(0, TX_monsterIcon, 0);
        }
        if (TX_border != null && TX_kakusei != null)
        {
            MonsterManager.SetMonsterBorderTexture(0, TX_border, TX_kakusei, false);
        }
        // ExInfoを非表示
        DisableAllExInfo();
    }

    /// <summary>
    /// Refreshes only slots whose GameObject is active, as chosen by UpdateMonsterIconLabel. A
    /// label is written only when its cached m_current* value differs, so repeated ShowUI calls
    /// with the same numbers rewrite nothing. The ability part returns early, leaving ability slots
    /// as they were, if the master record of either the monster or its last evolution is missing.
    /// </summary>
    private void UpdateMonsterExInfo(userMonsterData _umd)
    {
        if (GO_EXInfoList[(int)EX_STATUS.EX_STATUS_NO].activeSelf)
        {
            // 図鑑No
            monsterMasterData _mmd = masterDataManager.Instance.getMonsterMasterData(_umd.MonsterId);
            if (_mmd != null)
            {
                if (m_currentId != _umd.MonsterId)
                {
                    m_currentId = _umd.MonsterId;
                    setExInfoNumLabel(EX_STATUS.EX_STATUS_NO, _mmd.MonsterCollectionId);
                }
            }
        }
        if (GO_EXInfoList[(int)EX_STATUS.EX_STATUS_LEVEL].activeSelf)
        {
            // Level
            if (m_currentLevel != _umd.Level || m_currentMaxLevel != _umd.LevelMax)
            {
                m_currentMaxLevel = _umd.LevelMax;
                m_currentLevel = _umd.Level;
                setExInfoNumLabel(EX_STATUS.EX_STATUS_LEVEL, m_currentLevel, _umd.IsLevelMax);
            }
        }
        if (GO_EXInfoList[(int)EX_STATUS.EX_STATUS_RARITY].activeSelf)
        {
            // Rarity
            if (m_baseRarity != _umd.BaseRarity)
            {
                m_baseRarity = _umd.BaseRarity;
                UISprite _raritySP = GO_EXInfoList[(int)EX_STATUS.EX_STATUS_RARITY].GetComponent<UISprite>();
                if (_raritySP != null)
                {
                    // D4 pads to four digits: rarity 5 gives the sprite name ReaityIcon_0005.
                    _raritySP.spriteName = System.String.Format("ReaityIcon_{0:D4}", m_baseRarity);
                }
            }

        }
        if (GO_EXInfoList[(int)EX_STATUS.EX_STATUS_SOUL].activeSelf)
        {
            // ソウル数
            if (m_currentSouls != _umd.Souls)
            {
                m_currentSouls = _umd.Souls;
                setExInfoNumLabel(EX_STATUS.EX_STATUS_SOUL, m_currentSouls, _umd.IsSoulMax);
            }

            // The soul badge group is not cached and is set on every call. Burst shows only
            // GO_SoulBurst; max souls with burst available shows the wrap plus the can-burst mark;
            // otherwise only the wrap is shown.
            if (_umd.IsSoulBurst)
            {
                UIUtil.SetActive(GO_SoulWrap, false);
                UIUtil.SetActive(GO_CanSoulBurst, false);
                UIUtil.SetActive(GO_SoulBurst, true);
            }
            else if (_umd.IsSoulMax && _umd.CanSoulBurst)
            {
                UIUtil.SetActive(GO_SoulWrap, true);
                UIUtil.SetActive(GO_CanSoulBurst, true);
                UIUtil.SetActive(GO_SoulBurst, false);
            }
            else
            {
                UIUtil.SetActive(GO_SoulWrap, true);
                UIUtil.SetActive(GO_CanSoulBurst, false);
                UIUtil.SetActive(GO_SoulBurst, false);
            }
        }
        if (GO_EXInfoList[(int)EX_STATUS.EX_STATUS_HP].activeSelf)
        {
            // HP
            if (m_currentHp != _umd.Hp)
            {
                m_currentHp = _umd.Hp;
                setExInfoNumLabel(EX_STATUS.EX_STATUS_HP, m_currentHp);
            }
        }
        if (GO_EXInfoList[(int)EX_STATUS.EX_STATUS_ATTACK].activeSelf)
        {
            // ATK
            if (m_currentAtk != _umd.Attack)
            {
                m_currentAtk = _umd.Attack;
                setExInfoNumLabel(EX_STATUS.EX_STATUS_ATTACK, m_currentAtk);
            }
        }
        if (GO_EXInfoList[(int)EX_STATUS.EX_STATUS_AROUSAL].activeSelf)
        {
            // 開放値
            if (m_currentSecAbiPercent != _umd.SecAbiPercentInteger)
            {
                m_currentSecAbiPercent = _umd.SecAbiPercentInteger;
                // The awakened form is chosen when the integer value is 1010 or more. The number
                // label still receives the SecretAbilityPercent string, although
                // setExInfoArousalLabel hides it in that case.
                setExInfoArousalLabel(m_currentSecAbiPercent >= 1010);
                setExInfoNumLabel(EX_STATUS.EX_STATUS_AROUSAL, 0,false,_umd.SecretAbilityPercent);
            }
        }

        if (GO_AbilityContainer.activeSelf)
        {
            // Abilities
            int AbilityIdx = 0;
            monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(_umd.MonsterId);
            if (mmd == null)
            {
                return;
            }
            // The last-evolution master supplies the preview id AbilityId2, which is shown dimmed
            // when the current form lacks the ability.
            monsterMasterData mmd2 = masterDataManager.Instance.getMonsterMasterData(mmd.LastEvolutionMonsterId);
            if (mmd2 == null)
            {
                return;
            }
            List<int> grepAbilitySearchList = MonsterManager.GetGrepAbilitySearchIdList();
            for (int i = 0; i < TX_AbilityList.Count; ++i)
            {
                int AbilityCategoryId = 0;
                int AbilityId = 0;
                int AbilityId2 = 0;
                if (_umd.AbilityCategoryList != null)
                {
                    // Categories outside the search groups are skipped. On a match, the ids are
                    // chosen by the category's position, the index moves past it, and the loop
                    // breaks, so the next slot resumes after it. For example, if only positions 0
                    // and 2 pass, slot 0 gets the base ability and slot 1 the secret ability.
                    for (; AbilityIdx < _umd.AbilityCategoryList.Length; ++AbilityIdx)
                    {
                        if (!_umd.IsIncludeAbiSearchGrp(AbilityIdx, grepAbilitySearchList))
                        {
                            continue;
                        }
                        AbilityCategoryId = _umd.AbilityCategoryList[AbilityIdx];
                        switch (AbilityIdx)
                        {
                        case 0:
                            AbilityId = mmd.AbilityId;
                            AbilityId2 = mmd2.AbilityId;
                            break;
                        case 1:
                            // Above 1 soul, both ids come from the soul ability for the current
                            // soul count. At 1 soul or fewer, only the preview id is set, from
                            // soul level 2, so the icon is shown dimmed.
                            if (_umd.Souls > 1)
                            {
                                AbilityTable.AbilityData soulAbilityData = masterDataManager.Instance.getSoulAbilityMasterData(mmd.SoulAbilityGroupId, _umd.Souls);
                                if (soulAbilityData != null)
                                {
                                    AbilityId = soulAbilityData.AbilityId;
                                }
                                AbilityId2 = AbilityId;
                            }
                            else
                            {
                                AbilityTable.AbilityData soulAbilityData2 = masterDataManager.Instance.getSoulAbilityMasterData(mmd.SoulAbilityGroupId, 2);
                                if (soulAbilityData2 != null)
                                {
                                    AbilityId2 = soulAbilityData2.AbilityId;
                                }
                            }
                            break;
                        case 2:
                            // 覚醒スキルは開放されいるかチェックして、されていなければ黒くする。
                            if (MonsterManager.IsAbilityUnlocked(_umd, mmd.SecretAbilityId1))
                            {
                                AbilityId = mmd.SecretAbilityId1;
                            }
                            AbilityId2 = mmd2.SecretAbilityId1;
                            break;
                        case 3:
                            AbilityId = mmd.RebirthAbilityId;
                            AbilityId2 = mmd2.RebirthAbilityId;
                            break;
                        case 4:
                            AbilityId = mmd.ExAbilityId;
                            AbilityId2 = mmd2.ExAbilityId;
                            break;
                        }
                        AbilityIdx++;
                        break;
                    }
                }

                // A slot is shown only when a preview id exists. An AbilityId of 0 or less dims
                // the icon to 0.4 grey and marks it inactive. Otherwise the slot is active,
                // whitened only in Normal state, and its EffectValue is looked up for the label.
                if (AbilityId2 > 0)
                {
                    MonsterManager.SetAbilityIconTexture(AbilityId2, TX_AbilityList[i]);

                    int EffectValue = 0;
                    if (AbilityId2 > 0 && AbilityId <= 0)
                    {
                        TX_AbilityList[i].color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
                        m_abilityActive[i] = false;
                    }
                    else
                    {
                        m_abilityActive[i] = true;
                        if (m_displayState == DisplayState.Normal)
                        {
                            TX_AbilityList[i].color = Color.white;
                        }
                        // 効果値取得
                        AbilityTable.AbilityData Data = MasterDataAssets.GetAbilityRecord(AbilityId);
                        if(Data != null)
                        {
                            EffectValue = Data.EffectValue;
                        }
                    }
                    TX_AbilityList[i].gameObject.SetActive(true);

                    if (i < LBL_AbilityEffectList.Count && LBL_AbilityEffectList[i] != null)
                    {
                        if (EffectValue > 0)
                        {
                            // The label format follows the category's display type: ADDFIX shows
                            // 1200 as +1,200, and PERCENT shows 15 as 15%. Other types, and zero
                            // effect values, hide the label.
                            MonsterManager.GREP_ABI_DISP_TYPE dispType = MonsterManager.GetGrepAbiDispType(AbilityCategoryId);
                            if (dispType == MonsterManager.GREP_ABI_DISP_TYPE.ADDFIX)
                            {
                                LBL_AbilityEffectList[i].text = UIUtil.Format("+{0:n0}", new object[] { EffectValue });
                                LBL_AbilityEffectList[i].gameObject.SetActive(true);
                            }
                            else if (dispType == MonsterManager.GREP_ABI_DISP_TYPE.PERCENT)
                            {
                                LBL_AbilityEffectList[i].text = UIUtil.Format("{0:n0}%", new object[] { EffectValue });
                                LBL_AbilityEffectList[i].gameObject.SetActive(true);
                            }
                            else
                            {
                                LBL_AbilityEffectList[i].gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            LBL_AbilityEffectList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    TX_AbilityList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Uses white in Normal and 0.4 grey in every other display state. Inactive slots keep the icon
    /// tint UpdateMonsterExInfo gave them, while their frame and label follow the state colour.
    /// </summary>
    private void SetAbilityColors()
    {
        Color grayTransparent = Color.white;
        if (m_displayState != DisplayState.Normal)
        {
            grayTransparent = new Color(0.4f, 0.4f, 0.4f, 1.0f);
        }

        for (int i = 0; i < TX_AbilityList.Count; ++i)
        {
            if (m_abilityActive[i])
            {
                TX_AbilityList[i].color = grayTransparent;
                LBL_AbilityEffectList[i].color = grayTransparent;
                SPR_AbilityFrameList[i].color = grayTransparent;
            }
            else
            {
                SPR_AbilityFrameList[i].color = grayTransparent;
                LBL_AbilityEffectList[i].color = grayTransparent;
            }
        }
    }

    /// <summary>
    /// First restores a default layout, with all wraps and attribute icons on and overlays off. The
    /// state switch then hides or shows parts and picks the tint. BLANK only clears the border and
    /// leaves the previous display state in place.
    /// </summary>
    private void UpdateIconState(UIMonsterData.ICON_STATE iconState)
    {
        GO_SubWrap.SetActive(true);
        GO_basicInfoWrap.SetActive(true);
        GO_exInfoWrap.SetActive(true);
        TX_speciesIcon.gameObject.SetActive(true);
        SP_attributeIcon.gameObject.SetActive(true);
        SP_subAttributeIcon.gameObject.SetActive(true);
        GO_skillPattern.SetActive(false);
        GO_Selected.SetActive(false);
        // The seasonal mark is hidden here and shown again only through CheckSeasonal in the party
        // and list states.
        UIUtil.SetActive(GO_SeasonalIcon, false);
        UIUtil.SetActive(GO_otherDeckUsed, false);
        UIUtil.SetActive(GO_entryLimitDeny, false);
        UIUtil.SetActive(GO_entryLimitNeed, false);

        switch (monster.IconState)
        {
            case UIMonsterData.ICON_STATE.ALBUM:
                GO_SubWrap.SetActive(false);
                SetToState(DisplayState.Gray);
                break;
            case UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER:
                GO_SubWrap.SetActive(false);
                SetToState(DisplayState.Normal);
                break;
            case UIMonsterData.ICON_STATE.BLANK:
                GO_SubWrap.SetActive(false);
                GO_basicInfoWrap.SetActive(false);
                GO_exInfoWrap.SetActive(false);
                MonsterManager.SetMonsterBorderTexture(0, TX_border, TX_kakusei, false);
                break;
            case UIMonsterData.ICON_STATE.PVP_ENEMY_MONSTER:
                TX_speciesIcon.gameObject.SetActive(false);
                SetToState(DisplayState.Normal);
                GO_skillPattern.SetActive(true);
                break;
            case UIMonsterData.ICON_STATE.PARTY_MONSTER:
                TX_speciesIcon.gameObject.SetActive(false);
                SetToState(DisplayState.Normal);
                GO_skillPattern.SetActive(true);
                CheckSeasonal(monster.data);
                SetupEntryLimit();
                break;
            case UIMonsterData.ICON_STATE.PARTY_SELECT:
            case UIMonsterData.ICON_STATE.PARTY_SELECT_NOT_SELECTED:
            case UIMonsterData.ICON_STATE.MONSTER_LIST:
                SetToState(DisplayState.Normal);
                GO_skillPattern.SetActive(true);
                CheckSeasonal(monster.data);
                SetupEntryLimit();
                break;
            case UIMonsterData.ICON_STATE.PARTY_SELECT_SELECTED:
                GO_Selected.SetActive(true);
                SetToState(DisplayState.Selected);
                SetupEntryLimit();
                break;
            case UIMonsterData.ICON_STATE.PARTY_SELECT_CANT_SELECT:
                SetToState(DisplayState.Selected);
                UIUtil.SetActive(GO_otherDeckUsed, true);
                break;
            case UIMonsterData.ICON_STATE.SIMPLE:
                GO_SubWrap.SetActive(false);
                SetToState(DisplayState.Normal);
                break;
            default:
                Debug.LogWarning("stateを設定してください");
                break;
        }
    }

    /// <summary>
    /// DENY tints the icon as Selected and shows the deny overlay, replacing the Normal tint the
    /// caller set just before. Both NEED kinds only show the need overlay.
    /// </summary>
    private void SetupEntryLimit()
    {
        switch (monster.EntryLimitType)
        {
            case EntryLimitData.ENTRY_LIMIT_TYPE.DENY:
                SetToState(DisplayState.Selected);
                UIUtil.SetActive(GO_entryLimitDeny, true);
                break;
            case EntryLimitData.ENTRY_LIMIT_TYPE.NEED_OR:
            case EntryLimitData.ENTRY_LIMIT_TYPE.NEED_AND:
                UIUtil.SetActive(GO_entryLimitNeed, true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hides the seasonal mark first. It stays hidden for null data, for monsters listed in
    /// NewMonstersList and for rental monsters; otherwise it is shown when the category is
    /// seasonal.
    /// </summary>
    public void CheckSeasonal(userMonsterData _usrMonsterDat)
    {
        UIUtil.SetActive(GO_SeasonalIcon, false);
        if (_usrMonsterDat == null)
        {
            return;
        }

        if (Singleton<MonsterManager>.Instance.NewMonstersList != null &&
            Singleton<MonsterManager>.Instance.NewMonstersList.Contains(_usrMonsterDat.MonsterId))
        {
            return;
        }

        int monsterCategoryId = -1;
        if (_usrMonsterDat != null)
        {
            monsterCategoryId = _usrMonsterDat.MonsterMaster.MonsterCategoryId;
        }

        // #4418対応 レンタルモンスターはシーズナルアイコン非表示に戻します
        if (_usrMonsterDat.IsRental)
        {
            UIUtil.SetActive(GO_SeasonalIcon, false);
        }
        else
        {
            UIUtil.SetActive(GO_SeasonalIcon, Singleton<MonsterManager>.Instance.IsSeasonal(monsterCategoryId));
        }
    }

    /// <summary>
    /// ShowUI calls this only when the monster id changes. For party and list states, it uses the
    /// highest-numbered non-zero action skill (3, then 2, else 1) for the skill-pattern texture. It
    /// then redraws the border with the monster's attribute when the secret ability is unlocked or
    /// Unlock is set, and with 0 otherwise.
    /// </summary>
    private void UpdateMonsterSkillAndAbility(UIMonsterData.ICON_STATE _iconState)
    {
        if (monster.data != null)
        {
            monsterMasterData masterData = masterDataManager.Instance.getMonsterMasterData(monster.data.MonsterId);
            switch (_iconState)
            {
                case UIMonsterData.ICON_STATE.ALBUM:
                case UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER:
                    break;
                case UIMonsterData.ICON_STATE.PVP_ENEMY_MONSTER:
                case UIMonsterData.ICON_STATE.PARTY_MONSTER:
                case UIMonsterData.ICON_STATE.PARTY_SELECT:
                case UIMonsterData.ICON_STATE.PARTY_SELECT_SELECTED:
                case UIMonsterData.ICON_STATE.PARTY_SELECT_NOT_SELECTED:
                case UIMonsterData.ICON_STATE.PARTY_SELECT_CANT_SELECT:
                case UIMonsterData.ICON_STATE.MONSTER_LIST:
                    int userSkillId = masterData.ActionSkillId;
                    if (masterData.ActionSkillId3 > 0)
                    {
                        userSkillId = masterData.ActionSkillId3;
                    }
                    else if (masterData.ActionSkillId2 > 0)
                    {
                        userSkillId = masterData.ActionSkillId2;
                    }
                    if (TX_skillPattern != null && TX_border != null && TX_kakusei != null)
                    {
                        MonsterManager.SetSkillPatternIconTexture(userSkillId, TX_skillPattern);

                        bool _visibleAbilityUnlocked = MonsterManager.IsAbilityUnlocked(monster.data, masterData.SecretAbilityId1);
                        bool SubAttrUnlocked = monster.data.Unlock; // 副属性の判定はアンロック済みか
                        bool _isExBorder = monster.data.ExUnlock; // EX枠の判定はEXカードの所持数が0以上か
                        if (_visibleAbilityUnlocked || SubAttrUnlocked)
                        {
                            MonsterManager.SetMonsterBorderTexture(monster.data.Attribute, TX_border, TX_kakusei, _isExBorder);
                        }
                        else
                        {
                            MonsterManager.SetMonsterBorderTexture(0, TX_border, TX_kakusei, _isExBorder);
                        }
					}
                    else
                    {
                        Debug.LogError("UpdateMonsterSkillAndAbility UIのgameObjectがNULL");
                    }
                    break;
                case UIMonsterData.ICON_STATE.BLANK:
                    break;
                case UIMonsterData.ICON_STATE.SIMPLE:
                    break;
                default:
                    Debug.LogWarning("stateを設定してください");
                    break;
            }
        }
    }

    /// <summary>
    /// Every state except BLANK and SIMPLE fills the extra-info slots; a state not listed only logs
    /// a warning.
    /// </summary>
    private void UpdateMonsterInfo(UIMonsterData.ICON_STATE _iconState, userMonsterData _umd)
    {
        switch (_iconState)
        {
            case UIMonsterData.ICON_STATE.ALBUM:
            case UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER:
            case UIMonsterData.ICON_STATE.PVP_ENEMY_MONSTER:
            case UIMonsterData.ICON_STATE.PARTY_MONSTER:
            case UIMonsterData.ICON_STATE.PARTY_SELECT:
            case UIMonsterData.ICON_STATE.PARTY_SELECT_SELECTED:
            case UIMonsterData.ICON_STATE.PARTY_SELECT_NOT_SELECTED:
            case UIMonsterData.ICON_STATE.PARTY_SELECT_CANT_SELECT:
            case UIMonsterData.ICON_STATE.MONSTER_LIST:
                UpdateMonsterExInfo(_umd);
                break;
            case UIMonsterData.ICON_STATE.BLANK:
                break;
            case UIMonsterData.ICON_STATE.SIMPLE:
                break;
            default:
                Debug.LogWarning("stateを設定してください");
                break;
        }
    }

    /// <summary>
    /// Uses the leader monster texture when leaderMonsterData is set, and the user monster texture
    /// otherwise. The border, attribute and tribe part needs the master record and all five
    /// widgets. If any is missing, or the data or TX_monsterIcon is null, DisableAllInfo resets the
    /// icon instead.
    /// </summary>
    public void UpdateBasicInfoTexture(UIMonsterData _uimd)
    {
        userMonsterData _umd = null;
        LeaderMonsterData _lmd = null;
        if (_uimd != null)
        {
            _umd = _uimd.data;
            _lmd = _uimd.leaderMonsterData;
        }
        if (_umd != null && TX_monsterIcon != null)
        {
            if (_lmd != null)
            {
                MonsterManager.SetMonsterIconTexture(_lmd, TX_monsterIcon);
            }
            else
            {
                MonsterManager.SetMonsterIconTexture(_umd, TX_monsterIcon, 0);
            }

            monsterMasterData _mmd = masterDataManager.Instance.getMonsterMasterData(_umd.MonsterId);
            if (_mmd != null && TX_border != null && TX_kakusei != null && TX_speciesIcon != null && SP_attributeIcon != null && SP_subAttributeIcon != null)
            {
                bool _visibleAbilityUnlocked = MonsterManager.IsAbilityUnlocked(_umd, _mmd.SecretAbilityId1);
                bool SubAttrUnlocked = _umd.Unlock; // 副属性の判定はアンロック済みか
                bool _isExBorder = _umd.ExUnlock; // EX枠の判定はEXカードの所持数が0以上か
                // Same border rule as UpdateMonsterSkillAndAbility: the attribute border is used
                // only once the secret ability or the sub attribute is unlocked.
                if (_visibleAbilityUnlocked || SubAttrUnlocked)
                {
                    MonsterManager.SetMonsterBorderTexture(_mmd.Attribute, TX_border, TX_kakusei, _isExBorder);
                }
                else
                {
                    MonsterManager.SetMonsterBorderTexture(0, TX_border, TX_kakusei, _isExBorder);
                }

                TX_speciesIcon.gameObject.SetActive(true);
                SP_attributeIcon.gameObject.SetActive(true);
                SP_subAttributeIcon.gameObject.SetActive(true);
                MonsterManager.SetAttributeSprite(_mmd.Attribute, SP_attributeIcon, _mmd.AttributeSub, SP_subAttributeIcon);
                MonsterManager.SetTribeTexture(_mmd.Tribe, TX_speciesIcon);
            }
            else
            {
                DisableAllInfo();
            }
        }
        else
        {
            DisableAllInfo();
        }
    }

    /// <summary>
    /// Null hides the weapon badge. Otherwise the badge shows the weapon of the given monster,
    /// which need not be the icon's own.
    /// </summary>
    public void UpdateEquippedInfo(userMonsterData _usrMonsterData)
    {
        SwitchEquipped(_usrMonsterData == null,_usrMonsterData);
    }

    /// <summary>
    /// Ribbons and the weapon badge are reset first; empty data is then drawn as BLANK and the
    /// method returns. Otherwise the slot layout is rebuilt only when the sort or the icon state
    /// changed, the slots are filled, the badges switched per state, and the textures redrawn.
    /// UpdateIconState runs last, so its tint covers everything drawn before it.
    /// </summary>
    void ShowUI()
    {
        SwitchNew(false);
        SwitchEventRibon(false);
        SwitchEvolvable(true);
        SwitchEquipped(true);

        // LastMonsterID 0 forces a redraw for the next non-empty data. Setting BLANK makes the
        // next layout check differ unless the new state is also BLANK.
        if (monster.data == null)
        {
            LastMonsterID = 0;
            m_iconState = UIMonsterData.ICON_STATE.BLANK;
            UpdateIconState(m_iconState);
            return;
        }

        if (m_sortBehaviour != (int)MonsterManager.CurrentBehaviour || m_iconState != monster.IconState)
        {
            m_sortBehaviour = (int)MonsterManager.CurrentBehaviour;
            UpdateMonsterIconLabel(monster.IconState);
        }
        UpdateMonsterInfo(monster.IconState, monster.data);

        UpdateSwitchObject(monster.IconState);

        // m_iconState is updated only after the layout check above, so that check compares against
        // the previous state.
        if (m_iconState != monster.IconState)
        {
            m_iconState = monster.IconState;
        }

        // モンスター情報の更新
        if (LastMonsterID != monster.data.MonsterId)
        {
            LastMonsterID = monster.data.MonsterId;
            UpdateBasicInfoTexture(monster);
            UpdateMonsterSkillAndAbility(monster.IconState);
        }
        else
        {
            UpdateBasicInfoTexture(monster);
        }

        // Wrap部分の更新
        UpdateIconState(m_iconState);
    }

    /// <summary>
    /// ShowUI has just reset both badges, and here they are switched back on per state; false means
    /// evaluate and show rather than reset. Party monster shows the weapon. The select and list
    /// states show the evolve and rebirth marks and the weapon, plus the new ribbon when the id is
    /// in NewMonstersList. If that list is null, the ribbon stays off.
    /// </summary>
    private void UpdateSwitchObject(UIMonsterData.ICON_STATE _iconState)
    {
        switch (_iconState)
        {
            case UIMonsterData.ICON_STATE.ALBUM:
            case UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER:
            case UIMonsterData.ICON_STATE.PVP_ENEMY_MONSTER:
                break;
            case UIMonsterData.ICON_STATE.PARTY_MONSTER:
                SwitchEquipped(false);
                break;
            case UIMonsterData.ICON_STATE.PARTY_SELECT:
            case UIMonsterData.ICON_STATE.PARTY_SELECT_SELECTED:
            case UIMonsterData.ICON_STATE.PARTY_SELECT_NOT_SELECTED:
            case UIMonsterData.ICON_STATE.PARTY_SELECT_CANT_SELECT:
            case UIMonsterData.ICON_STATE.MONSTER_LIST:
                SwitchEvolvable(false);
                SwitchEquipped(false);
                if (Singleton<MonsterManager>.Instance.NewMonstersList != null)
                {
                    SwitchNew(Singleton<MonsterManager>.Instance.NewMonstersList.Contains(monster.data.MonsterId));
                }
                break;
            case UIMonsterData.ICON_STATE.BLANK:
                break;
            case UIMonsterData.ICON_STATE.SIMPLE:
                break;
            default:
                Debug.LogWarning("stateを設定してください");
                break;
        }
    }
    
    private void SwitchEventRibon(bool Flag)
    {
        if(GO_eventRibon != null)
        {
            GO_eventRibon.SetActive(Flag);
        }
    }

    private void SwitchNew(bool Flag)
    {
        if (GO_NewRibon != null)
        {
            GO_NewRibon.SetActive(Flag);
        }
    }

    /// <summary>
    /// reset hides the weapon frame and icon. Otherwise the method uses _umdata, or monster.data
    /// when that is null. Rental monsters show their OverrideWeaponData; others ask WeaponManager
    /// for the weapon equipped on the UserMonsterId, which counts only when its WeaponId is above
    /// 0. Nothing happens when either weapon widget is unassigned.
    /// </summary>
    private void SwitchEquipped(bool reset = false, userMonsterData _umdata = null)
    {
        if (TX_WeaponIcon == null || SP_WeaponIconFrame == null)
        {
            return;
        }

        if (reset)
        {
            TX_WeaponIcon.gameObject.SetActive(false);
            SP_WeaponIconFrame.gameObject.SetActive(false);
        }
        else
        {
            userMonsterData _userMonsterData = null;
            if (_umdata == null)
            {
                _userMonsterData = monster.data;
            }
            else
            {
                _userMonsterData = _umdata;
            }
            int _userMonsterId = _userMonsterData.UserMonsterId;
            bool _isEquipped = false;
            int _weaponId = 0;
            int _soul = 0;

            if (_userMonsterData != null && _userMonsterData.IsRental)
            {
                if (_userMonsterData.OverrideWeaponData != null)
                {
                    _isEquipped = true;
                    _weaponId = _userMonsterData.OverrideWeaponData.WeaponId;
                    _soul = _userMonsterData.OverrideWeaponData.Soul;
                }
            }
            else
            {
                UserWeaponData ownWep = Singleton<WeaponManager>.Instance.GetEquippedWeapon(_userMonsterId);
                if (ownWep != null && ownWep.WeaponId > 0)
                {
                    _isEquipped = true;
                    _weaponId = ownWep.WeaponId;
                    _soul = ownWep.Soul;
                }
            }

            SP_WeaponIconFrame.gameObject.SetActive(_isEquipped);
            TX_WeaponIcon.gameObject.SetActive(_isEquipped);
            if (_isEquipped)
            {
                AssetManager.SetWeaponIconTexture(_weaponId, TX_WeaponIcon, _soul);
            }
        }
    }

    /// <summary>
    /// reset hides all four marks. Otherwise NONE shows the evolvable mark when IsEvolvable;
    /// NEED_REQUIREMENTS, CAN_BATTLE and CAN_EVOLVE each show only their own mark; COMPLETE hides
    /// them all; a state not listed leaves the marks unchanged.
    /// </summary>
    private void SwitchEvolvable(bool reset = false)
    {
        if (reset)
        {
            if (GO_Evolvable != null)
            {
                GO_Evolvable.SetActive(false);
            }
            if (GO_RebirthNeedReqs != null)
            {
                GO_RebirthNeedReqs.SetActive(false);
            }
            if (GO_RebirthCanBattle != null)
            {
                GO_RebirthCanBattle.SetActive(false);
            }
            if (GO_RebirthCanEvolve != null)
            {
                GO_RebirthCanEvolve.SetActive(false);
            }
        }
        else
        {
            userMonsterData _userMonsterData = monster.data;
            switch (_userMonsterData.RebirthState)
            {
                case UserMonster.REBIRTH_STATE.NONE:
                    if (GO_Evolvable != null)
                    {
                        GO_Evolvable.SetActive(_userMonsterData.IsEvolvable);
                    }
                    if (GO_RebirthNeedReqs != null)
                    {
                        GO_RebirthNeedReqs.SetActive(false);
                    }
                    if (GO_RebirthCanBattle != null)
                    {
                        GO_RebirthCanBattle.SetActive(false);
                    }
                    if (GO_RebirthCanEvolve != null)
                    {
                        GO_RebirthCanEvolve.SetActive(false);
                    }
                    break;
                case UserMonster.REBIRTH_STATE.NEED_REQUIREMENTS:
                    if (GO_Evolvable != null)
                    {
                        GO_Evolvable.SetActive(false);
                    }
                    if (GO_RebirthNeedReqs != null)
                    {
                        GO_RebirthNeedReqs.SetActive(true);
                    }
                    if (GO_RebirthCanBattle != null)
                    {
                        GO_RebirthCanBattle.SetActive(false);
                    }
                    if (GO_RebirthCanEvolve != null)
                    {
                        GO_RebirthCanEvolve.SetActive(false);
                    }
                    break;
                case UserMonster.REBIRTH_STATE.CAN_BATTLE:
                    if (GO_Evolvable != null)
                    {
                        GO_Evolvable.SetActive(false);
                    }
                    if (GO_RebirthNeedReqs != null)
                    {
                        GO_RebirthNeedReqs.SetActive(false);
                    }
                    if (GO_RebirthCanBattle != null)
                    {
                        GO_RebirthCanBattle.SetActive(true);
                    }
                    if (GO_RebirthCanEvolve != null)
                    {
                        GO_RebirthCanEvolve.SetActive(false);
                    }
                    break;
                case UserMonster.REBIRTH_STATE.CAN_EVOLVE:
                    if (GO_Evolvable != null)
                    {
                        GO_Evolvable.SetActive(false);
                    }
                    if (GO_RebirthNeedReqs != null)
                    {
                        GO_RebirthNeedReqs.SetActive(false);
                    }
                    if (GO_RebirthCanBattle != null)
                    {
                        GO_RebirthCanBattle.SetActive(false);
                    }
                    if (GO_RebirthCanEvolve != null)
                    {
                        GO_RebirthCanEvolve.SetActive(true);
                    }
                    break;
                case UserMonster.REBIRTH_STATE.COMPLETE:
                    if (GO_Evolvable != null)
                    {
                        GO_Evolvable.SetActive(false);
                    }
                    if (GO_RebirthNeedReqs != null)
                    {
                        GO_RebirthNeedReqs.SetActive(false);
                    }
                    if (GO_RebirthCanBattle != null)
                    {
                        GO_RebirthCanBattle.SetActive(false);
                    }
                    if (GO_RebirthCanEvolve != null)
                    {
                        GO_RebirthCanEvolve.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Hides every slot and the ability container, so UpdateMonsterIconLabel can re-enable only
    /// what the current state and sort need.
    /// </summary>
    private void DisableAllExInfo()
    {
        for(int i = 0; i < GO_EXInfoList.Count; i++)
        {
            if(GO_EXInfoList[i] != null)
            {
                GO_EXInfoList[i].SetActive(false);
            }
        }

        if ((UnityEngine.Object)GO_AbilityContainer != (UnityEngine.Object)null)
        {
            GO_AbilityContainer.SetActive(false);
        }
    }

    /// <summary>
    /// Records the mode, forces the icon active and picks three colours. Normal keeps white.
    /// Selected and GrayTransparent use (1, 0.35, 1) for wrap and frame and white at 0.35 alpha for
    /// labels. Gray uses (0, 0.35, 1) for wrap and frame. Wrap textures, the monster icon and the
    /// weapon icon take the wrap colour directly.
    /// </summary>
    private void SetToState(DisplayState state)
    {
        m_displayState = state;

        gameObject.SetActive(true);

        // ゲームオブジェクト毎のカラー設定
        Color wrapColor = Color.white;
        Color frameColor = Color.white;
        Color exColor = Color.white;
        Color32 orangeColor = new Color32(255, 200, 0, 255);
        Color32 redColor = new Color32(58, 0, 0, 255);
        switch (m_displayState)
        {
            case DisplayState.Normal:
                // NOP
                break;
            case DisplayState.Selected:
                {
                    Color selectedWrapColor = new Color(1.0f, 0.35f, 1.0f, 1.0f);
                    Color selectedExPlusColor = new Color(1.0f, 1.0f, 1.0f, 0.35f);
                    wrapColor = selectedWrapColor;
                    frameColor = selectedWrapColor;
                    exColor = selectedExPlusColor;
                }
                break;
            case DisplayState.GrayTransparent:
                {
                    Color selectedWrapColor = new Color(1.0f, 0.35f, 1.0f, 1.0f);
                    Color selectedExPlusColor = new Color(1.0f, 1.0f, 1.0f, 0.35f);
                    wrapColor = selectedWrapColor;
                    frameColor = selectedWrapColor;
                    exColor = selectedExPlusColor;
                }
                break;
            case DisplayState.Gray:
                {
                    Color selectedWrapColor = new Color(0.0f, 0.35f, 1.0f, 1.0f);
                    wrapColor = selectedWrapColor;
                    frameColor = selectedWrapColor;
                    exColor = new Color(1.0f, 1.0f, 1.0f, 0.35f);
                }
                break;
        }

        UITexture[] textures1 = GO_wrap.GetComponentsInChildren<UITexture>();
        foreach (var item in textures1)
        {
            item.color = wrapColor;
        }
        {
            // The border, the awakened overlay and the weapon frame only have their red channel
            // replaced, by the green of the wrap or frame colour. For Selected, red becomes 0.35
            // and the other channels keep their own values.
            Color c = TX_border.color;
            c.r = wrapColor.g;
            TX_border.color = c;
        }
        TX_monsterIcon.color = wrapColor;
        {
            Color c = TX_kakusei.color;
            c.r = wrapColor.g;
            TX_kakusei.color = c;
        }

        // 武器アイコン枠の透過(王冠の処理を参考)
        {
            Color c = SP_WeaponIconFrame.color;
            c.r = frameColor.g;
            SP_WeaponIconFrame.color = c;
        }
        // 武器アイコンの透過(モンスターのアイコンの透過を参考)
        TX_WeaponIcon.color = wrapColor;

        // 進化可能や王冠などのスプライトの修正
        UISprite[] sprites = GO_wrap.GetComponentsInChildren<UISprite>();
        foreach (var item in sprites)
        {
            // These three sprites are skipped because the channel-wise tint above must not be
            // replaced by the frame colour.
            if (item == TX_border) { continue; }
            if (item == TX_kakusei) { continue; }
            if (item == SP_WeaponIconFrame) { continue; }

            item.color = frameColor;
        }

        // その他の属性
        TX_speciesIcon.color = frameColor;
        SP_attributeIcon.color = frameColor;
        SP_subAttributeIcon.color = frameColor;
        // Runs after the texture and sprite passes, so for any ability widgets under GO_wrap its
        // colours are the ones kept.
        SetAbilityColors();

        // 未設定ラベルの色変更処理
        UILabel[] labels = GO_wrap.GetComponentsInChildren<UILabel>();
        foreach(var item in labels)
        {
            // With ATTACK or HP sort, labels named TEXT are dark red in Normal and exColor
            // otherwise, and other labels fall through to the later branches. With AROUSAL sort,
            // the arousal label turns orange at an integer value of 1010 or more, and every other
            // label gets exColor. Level and soul numbers at their max get orange multiplied by
            // exColor; everything else gets exColor.
            if((MonsterManager.CurrentBehaviour == MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ATTACK
            ||  MonsterManager.CurrentBehaviour == MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_HP)
            && item.name.Equals("TEXT"))
            {
                if (m_displayState == DisplayState.Normal)
                {
                    item.color = redColor;
                }
                else
                {
                    item.color = exColor;
                }
            }
            else if(MonsterManager.CurrentBehaviour == MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_AROUSAL)
            {
                // 「覚醒済」テキストの色指定
                if (item == m_arousalLabel &&
                    monster.data != null &&
                    monster.data.SecAbiPercentInteger >= 1010
                    )
                {
                    item.color = orangeColor;
                }
                else
                {
                    item.color = exColor;
                }
            }
            else if(item == m_exNumList[(int)EX_STATUS.EX_STATUS_LEVEL] || item == m_exNumList[(int)EX_STATUS.EX_STATUS_SOUL])
            {
                // 最大値に達している場合
                if(item == m_exNumList[(int)EX_STATUS.EX_STATUS_LEVEL] && monster.data != null && monster.data.IsLevelMax)
                {
                     // The Color32 is converted to Color before multiplying. For Selected this
                     // gives about (1, 0.78, 0, 0.35), an orange at 0.35 alpha.
                     item.color = orangeColor * exColor;
                }
                // 最大値に達している場合
                else if(item == m_exNumList[(int)EX_STATUS.EX_STATUS_SOUL] && monster.data != null && monster.data.IsSoulMax)
                {
                    item.color = orangeColor * exColor;
                }
                else
                {
                    item.color = exColor;
                }
            }
            else
            {
                item.color = exColor;
            }
        }

        // 図鑑Noの文字
        GameObject _exInfoCheckObject = GO_EXInfoList[(int)EX_STATUS.EX_STATUS_NO];
        // The collection number and its text are tinted explicitly. This needs a child named TEXT
        // under that slot.
        if (_exInfoCheckObject.activeSelf)
        {
            UILabel exNumLabel = m_exNumList[(int)EX_STATUS.EX_STATUS_NO];
            UILabel exStrLabel = _exInfoCheckObject.transform.FindChild("TEXT").gameObject.GetComponent<UILabel>();
            exNumLabel.color = exColor;
            exStrLabel.color = exColor;
        }
    }

    /// <summary>
    /// Clears all slots, then enables them by state. Album states show the collection number; PvP
    /// enemy and party monster show level and soul. The list-like states, including BLANK and
    /// SIMPLE, show rarity plus one sort-dependent slot or pair, and the ability container when
    /// abilities are allowed and grep mode is on. RANK sort adds nothing beyond rarity; a sort not
    /// listed falls back to level and soul.
    /// </summary>
    public void UpdateMonsterIconLabel(UIMonsterData.ICON_STATE _iconState)
    {
        int behaviour = (int)MonsterManager.CurrentBehaviour;
        DisableAllExInfo();
        {
            switch (_iconState)
            {
                case UIMonsterData.ICON_STATE.ALBUM:
                case UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER:
                    GO_EXInfoList[(int)EX_STATUS.EX_STATUS_NO].SetActive(true);
                    break;
                case UIMonsterData.ICON_STATE.PVP_ENEMY_MONSTER:
                case UIMonsterData.ICON_STATE.PARTY_MONSTER:
                    GO_EXInfoList[(int)EX_STATUS.EX_STATUS_LEVEL].SetActive(true);
                    GO_EXInfoList[(int)EX_STATUS.EX_STATUS_SOUL].SetActive(true);
                    break;
                case UIMonsterData.ICON_STATE.BLANK:
                case UIMonsterData.ICON_STATE.SIMPLE:
                case UIMonsterData.ICON_STATE.PARTY_SELECT:
                case UIMonsterData.ICON_STATE.PARTY_SELECT_SELECTED:
                case UIMonsterData.ICON_STATE.PARTY_SELECT_NOT_SELECTED:
                case UIMonsterData.ICON_STATE.PARTY_SELECT_CANT_SELECT:
                case UIMonsterData.ICON_STATE.MONSTER_LIST:
                    GO_EXInfoList[(int)EX_STATUS.EX_STATUS_RARITY].SetActive(true);
                    switch (behaviour)
                    {
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_DEFAULT:
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_LEVEL:
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_EXCELLENT:
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ACQUISITION:
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_NUMBER:
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_BATTLEPOINT:
                            GO_EXInfoList[(int)EX_STATUS.EX_STATUS_LEVEL].SetActive(true);
                            GO_EXInfoList[(int)EX_STATUS.EX_STATUS_SOUL].SetActive(true);
                            break;
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_HP:
                            GO_EXInfoList[(int)EX_STATUS.EX_STATUS_HP].SetActive(true);
                            break;
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ATTACK:
                            GO_EXInfoList[(int)EX_STATUS.EX_STATUS_ATTACK].SetActive(true);
                            break;
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_RANK:
                            break;
                        case (int)MonsterManager.MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_AROUSAL:
                            GO_EXInfoList[(int)EX_STATUS.EX_STATUS_AROUSAL].SetActive(true);
                            break;
                        default:
                            GO_EXInfoList[(int)EX_STATUS.EX_STATUS_LEVEL].SetActive(true);
                            GO_EXInfoList[(int)EX_STATUS.EX_STATUS_SOUL].SetActive(true);
                            break;
                    }
                    if (m_canUseAbilities && MonsterManager.IsAbilityGrep && GO_AbilityContainer != null)
                    {
                        GO_AbilityContainer.SetActive(true);
                    }
                    break;
                default:
                    Debug.LogWarning("stateを設定してください");
                    break;
            }
        }
    }
    
    /// <summary>
    /// Redraws only when the notified user monster id matches the shown one. LastMonsterID is
    /// unchanged, so ShowUI redraws the textures through UpdateBasicInfoTexture but does not run
    /// UpdateMonsterSkillAndAbility again.
    /// </summary>
    public void OnSkinChanged(int userMonsterId)
    {
        if (uimd == null) { return; }
        if (uimd.data == null) { return; }
        if (uimd.data.UserMonsterId == userMonsterId)
        {
            ShowUI();
        }
    }
    #endregion

    #region CLASS
    /// <summary>
    /// Options read by SetMonsterEffect. A default instance hides the killer and seasonal-effect
    /// marks and lets the seasonal mark follow IsSeasonal.
    /// </summary>
    public struct MonsterIconSetting
    {
        public bool ShowKillerIcon;
        public bool ShowSeasonalExEffect;
        public bool IsMultiQuest;
    }

    
    #endregion
}
