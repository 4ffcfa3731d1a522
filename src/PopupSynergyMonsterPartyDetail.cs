/*
 * Shows a detail popup for one monster: its status widget, icon, skills, ability boxes, pickup
 * mark and where-to-find text. The data comes from m_data, either as a full userMonsterData under
 * "UserMonsterData" or as only a "monsterID", in which case a max-level record is built for the
 * last evolution stage. The monster data, master data and HP multiplier are cached in private
 * fields on first read. UpdateMonster clears those caches before it re-runs ShowUI, so each getter
 * reads the new m_data. When the arena flag is set, the HP shown is recomputed with arena
 * multipliers and passed to the status widget.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupSynergyMonsterPartyDetail : UIWindow
{
	/// <summary>
	/// Sets the size of SkillPatterns and SkillNumStr and bounds the skill loops in Awake,
	/// UpdateMonster and ShowUI.
	/// </summary>
	private const int MaxSkillNum = 3; // スキルは3個まで
	/// <summary>
	/// Awake fills AbilityObj only up to this count.
	/// </summary>
	private const int MaxAbilityNum = 4; // 進化、ソウル、覚醒、転生のアビリティオブジェクト数
	/// <summary>
	/// Slot index of the rebirth box in the array of ability boxes that ShowUI builds. It is hidden
	/// when the monster line has no rebirth ability.
	/// </summary>
	private const int RebirthAbilityPos = 3; // 転生アビリティの表示位置

	/// <summary>
	/// Key in m_data whose bool turns on the arena HP multipliers in HP and the CustomMD override
	/// in ShowUI.
	/// </summary>
	public const string KEY_ARENA_BUFF = "IsUseArenaMagnification"; //闘技場用のブースト補正

    #region variables

    [SerializeField]
    private GameObject StatusObj;
    [SerializeField]
    private UITexture MonsterIcon;
    [SerializeField]
    private UISprite MonsterIconAwaken;
    [SerializeField]
    private UISprite MonsterIconFrame;
    [SerializeField]
    private GameObject SkinMarkObj;
    [SerializeField]
    private GameObject[] AbilityObj;
    [SerializeField]
    private GameObject[] AbilityPositions;

    [SerializeField]
    private UISprite PickupSprite;
    [SerializeField]
    private UILabel PickupLabel;

    [SerializeField]
    private UILabel DropTitleLabel;
    [SerializeField]
    private UILabel DropInfoLabel;
    [SerializeField]
    private UILabel Skill1Label;
    [SerializeField]
    private UILabel Skill2Label;
    [SerializeField]
    private UILabel Skill3Label;
    [SerializeField]
    private UILabel AbilityLabel;
    [SerializeField]
    private GameObject m_whereToFindObj;

    /// <summary>
    /// Backing cache for UserMonsterData. A null value means it has not been read yet.
    /// </summary>
    private userMonsterData _UserMonsterData = null;
    private monsterMasterData _MonsterMasterData = null;
    /// <summary>
    /// Filled in Awake from the children SkillPattern0 to SkillPattern2. Indexes match the
    /// ActionSkillId1 to ActionSkillId3 order used in ShowUI.
    /// </summary>
    private SkillPattern[] SkillPatterns = new SkillPattern[MaxSkillNum];
    /// <summary>
    /// Localized "skill N" captions, set in Awake and passed to SkillPatterns[i].SetData.
    /// </summary>
    private string[] SkillNumStr = new string[MaxSkillNum];

    #endregion

    #region プロパティ

    /// <summary>
    /// 表示対象モンスターのID
    /// </summary>
    private int MonsterId
    {
        get
        {
            // Falls back to the raw "monsterID" only when UserMonsterData resolves to null, for
            // example when "UserMonsterData" is present but holds null.
            return (UserMonsterData == null) ? UIUtil.GetData<int>(this.m_data, "monsterID", 0) : (UserMonsterData.MonsterId);
        }
    }

    /// <summary>
    /// 覚醒しているかどうか
    /// </summary>
    private bool IsArousal
    {
        get
        {
            if (this.m_data.ContainsKey("UserMonsterData"))
            {
                // With no "UserMonsterData" key the monster comes from MaxMonsterData, which is
                // created with its unlock argument set to true. Returning true below matches that
                // case.
                return UserMonsterData.Unlock;
            }

            return true;
        }
    }

    /// <summary>
    /// Exを開放しているか
    /// </summary>
    private bool IsUnlockExAbility
    {
        get
        {
            if (this.m_data.ContainsKey("UserMonsterData"))
            {
                // モンスター管理より受け取った場合のみ解放フラグを確認
                return this.UserMonsterData.ExUnlock;
            }
            // モンスター図鑑より受け取った場合はExIdが持っているかで判断
            return (MonsterMasterData.ExAbilityId > 0);
        }
    }

    private userMonsterData UserMonsterData
    {
        get
        {
            // Cached on first access. UpdateMonster resets this cache when it swaps the data.
            if (this._UserMonsterData == null)
            {
                if (this.m_data.ContainsKey("UserMonsterData"))
                {
                    // The key's presence, not its value, chooses this branch. A stored null is
                    // cached as null, so ShowUI returns early.
                    this._UserMonsterData = UIUtil.GetData<userMonsterData>(this.m_data, "UserMonsterData",null);
                }
                else 
                {
                    this._UserMonsterData = MaxMonsterData;
                }
                
            }

            return this._UserMonsterData;
        }
    }

	/// <summary>
	/// 進化形態の中から一番最後(最高進化段階)のモンスターを返します
	/// </summary>
	private userMonsterData MaxMonsterData
	{
		get
		{
            // Walks the EvolutionAfterID chain to its end. For example, 10 leads to 11, 11 leads
            // to 12, and 12 has EvolutionAfterID 0, so the record is built for 12 at its MaxLevel
            // and soul limit. A chain that loops back on itself would never end.
            var baseId = UIUtil.GetData<int>(this.m_data, "monsterID", 0);
			var nextId = 0;
			monsterMasterData masterData;
			while(true){
				masterData = masterDataManager.Instance.getMonsterMasterData(baseId);
				nextId = masterData.EvolutionAfterID;
				if(nextId == 0)break;
				baseId = nextId;
			}
            // The two booleans passed here mark the record as unlocked and set its Ex flag only
            // when the final stage has an ExAbilityId.
            return userMonsterData.CreateUserMonsterData(
                baseId,
                masterData.MaxLevel,
                masterDataManager.Instance.getSoulLimit(baseId),
				true,
				(masterData.ExAbilityId > 0),
				null
            );	
		}
	}

    /// <summary>
    /// 選択されたモンスターのステータスからArenaMonsterDataを作成
    /// </summary>
    private CustomMonsterData ArenaMonsterData
    {
        get
        {
            // HP is passed as both the current and the maximum value, so the arena status shows
            // full health.
            return new CustomMonsterData (Tribe, HP, HP, Attack);
        }
    }

    /// <summary>
    /// タイプ
    /// </summary>
    private int Tribe
    {
        get
        {
            return UserMonsterData.Tribe;
        }
    }

    /// <summary>
    /// HP
    /// </summary>
    private int HP
    {
        get
        {
			// Base HP for the level plus the soul bonus, scaled by Magnification and rounded up.
			int hp = CalcMonster.CalcHp(UserMonsterData.MonsterId, UserMonsterData.Level);
			hp += masterDataManager.Instance.getRiseHp(UserMonsterData.Souls, UserMonsterData.MonsterId);

			hp = (int)Mathf.Ceil(hp * Magnification);

			int abilityValue = 0;
			// Bonuses from the evolution, secret (only when awakened and unlocked), rebirth and
			// current-soul abilities are added up. The total is scaled by AbilityMagnification and
			// rounded up separately from the base. For example, base 1000 × 1.2 = 1200 and
			// abilities 101 × 0.5 = 50.5, which rounds up to 51, so the result is 1251.
			abilityValue += MonsterManager.GetAbilityStetasUpValue(UserMonsterData.MonsterId, MonsterMasterData.AbilityId, 1, IsUseArenaMagnification);
			if(IsArousal && MonsterManager.IsAbilityUnlocked(UserMonsterData, MonsterMasterData.SecretAbilityId1))
				abilityValue += MonsterManager.GetAbilityStetasUpValue(MonsterMasterData.MonsterId, MonsterMasterData.SecretAbilityId1, 1, IsUseArenaMagnification);
			abilityValue += MonsterManager.GetAbilityStetasUpValue(MonsterMasterData.MonsterId, MonsterMasterData.RebirthAbilityId, 1, IsUseArenaMagnification);
			AbilityTable.AbilityData record = MasterDataAssets.GetSoulAbilityRecord( MonsterMasterData.SoulAbilityGroupId, UserMonsterData.Souls );
			if( record != null )
				abilityValue += MonsterManager.GetAbilityStetasUpValue(MonsterMasterData.MonsterId, record.AbilityId, 1, IsUseArenaMagnification);

			abilityValue = (int)Mathf.Ceil(abilityValue * AbilityMagnification);

			return hp + abilityValue;
        }
    }

    /// <summary>
    /// 攻撃力
    /// </summary>
    private int Attack
    {
        get
        {
			// Adds up the same four ability sources as HP, but with 2 as the third argument and
			// without the arena multipliers, so arena mode does not change attack.
			int atk = CalcMonster.CalcAttack(UserMonsterData.MonsterId, UserMonsterData.Level);
			atk += masterDataManager.Instance.getRiseAttack(UserMonsterData.Souls, UserMonsterData.MonsterId);

			atk += MonsterManager.GetAbilityStetasUpValue( MonsterMasterData.MonsterId, MonsterMasterData.AbilityId, 2);
			if(IsArousal && MonsterManager.IsAbilityUnlocked(UserMonsterData, MonsterMasterData.SecretAbilityId1))
				atk += MonsterManager.GetAbilityStetasUpValue( MonsterMasterData.MonsterId, MonsterMasterData.SecretAbilityId1, 2);
			atk += MonsterManager.GetAbilityStetasUpValue( MonsterMasterData.MonsterId, MonsterMasterData.RebirthAbilityId, 2);
			AbilityTable.AbilityData record = MasterDataAssets.GetSoulAbilityRecord( MonsterMasterData.SoulAbilityGroupId, UserMonsterData.Souls );
			if( record != null )
				atk += MonsterManager.GetAbilityStetasUpValue( MonsterMasterData.MonsterId, record.AbilityId, 2);

			return atk;

        }
    }

    private monsterMasterData MonsterMasterData
    {
        get
        {
            // A null lookup result is not stored as cached, so each read retries until a record is
            // found.
            if (this._MonsterMasterData == null)
            {
				// Cached on first access, keyed by MonsterId at that time. UpdateMonster clears it
				// when it swaps the data.
				this._MonsterMasterData = masterDataManager.Instance.getMonsterMasterData(MonsterId);
            }

            return this._MonsterMasterData;
        }
    }

	private bool IsUseArenaMagnification
    {
        get
        {
			return UIUtil.GetData<bool>(m_data, KEY_ARENA_BUFF, false);
        }
    }

	float? _Magnification = null;

	/// <summary>
	/// HPにかかる倍率
	/// </summary>
	private float Magnification
    {
        get
        {
			// The value is stored only once every condition holds. Otherwise the cache stays null,
			// the conditions are checked again on each read, and the result is 1. For example, a
			// rarity that maps to 1.5 turns HP 1000 into 1500.
			if( _Magnification == null && IsUseArenaMagnification &&
				this.UserMonsterData != null && 
				this.ArenaHpMagnificationDic != null && 
				this.ArenaHpMagnificationDic.ContainsKey( this.UserMonsterData.Rarity ) )
			{
				this._Magnification = ArenaHpMagnificationDic[ this.UserMonsterData.Rarity ];
			}

			return this._Magnification == null ? 1 : this._Magnification.Value;
        }
    }

    /// <summary>
    /// アビリティ分のHPにかける倍率
    /// </summary>
    private float AbilityMagnification
    {
        get {
            // Outside arena mode the ability part of HP is left unscaled.
            return IsUseArenaMagnification ? masterDataManager.Instance.arenaHpAbilityRatio : 1.0f;
        }
    }

	/// <summary>
	/// 属性毎の倍率リスト
	/// </summary>
	private Dictionary<int, float> ArenaHpMagnificationDic
    {
        get
        {
			return masterDataManager.Instance.arenaHpMagnificationDic;
        }
    }

    #endregion


    #region イベント

    void Awake()
    {

        // Child paths are looked up by name under "wrap". A missing child makes FindChild return
        // null, and the .gameObject access then throws.
        Transform pTransform = this.transform.FindChild("wrap");
        for (int i = 0; i < MaxSkillNum; i++)
        {
            SkillPatterns[i] = new SkillPattern(pTransform.FindChild("NewSkill/SkillPattern" + i).gameObject);
        }

        for (int i = 0; i < MaxAbilityNum; i++)
        {
            // Overwrites the serialized AbilityObj entries 0 to 3 with the boxes found by path.
            // Any entry past MaxAbilityNum keeps its Inspector value.
            AbilityObj[i] = pTransform.FindChild("Ablity/Box_Ablity" + i).gameObject;
        }

        SkillNumStr[0] = UIManager.LocalizeKey("SKILLCOMPONENT_SKILL1");
        SkillNumStr[1] = UIManager.LocalizeKey("SKILLCOMPONENT_SKILL2");
        SkillNumStr[2] = UIManager.LocalizeKey("SKILLCOMPONENT_SKILL3");
    }

    #endregion


    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        // The base call stores data into m_data before ShowUI reads it through the cached getters.
        base.Initialize(data, cb);
        ShowUI();
    }

    public void UpdateMonster(Dictionary<string, object> data)
    {
        this.gameObject.SetActive(true);
        // The caches are cleared before base.Initialize swaps m_data, so nothing from the previous
        // monster is shown. The existing m_callback is kept.
        this._UserMonsterData = null;
        this._MonsterMasterData = null;
        this._Magnification = null;
        base.Initialize(data, this.m_callback);

        //ここだけローカル
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_OPEN);

        //スキルを一度黒塗りに戻す(今回は戻さないと重なって表示される)
        for (int i = 0; i < MaxSkillNum; i++)
        {
            SkillPatterns[i].BlackOut();
        }

        ShowUI();
    }

    private void ShowUI()
    {
        // Stops early when either record cannot be resolved, leaving the previous contents on
        // screen.
        if (this.UserMonsterData == null)
            return;

        if (this.MonsterMasterData == null)
            return;

        //WidgetMonsterStatus取得
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            {"UserMonsterData", UserMonsterData}
        };
		// The status widget is first loaded from the plain monster data. In arena mode the same
		// dictionary gets a CustomMD entry and is pushed again, so the arena HP replaces the
		// normal value.
		WidgetMonsterStatus wms = (WidgetMonsterStatus)UIManager.LoadCommonWidget(("UIWidgets/WidgetMonsterStatus"), data, StatusObj.transform);

        if( IsUseArenaMagnification )
        {
            data.Add( "CustomMD", ArenaMonsterData );
            wms.UpdateData(data);
        }

        //モンスターのアイコン設定
        if (this.UserMonsterData != null)
        {
            MonsterManager.SetMonsterIconTexture(this.UserMonsterData, this.MonsterIcon);
        }
        else
        {
            MonsterManager.SetMonsterIconTexture(this.MonsterId, this.MonsterIcon);
        }

        //リボン設定
		MonsterManager.SetMonsterBorderTexture(IsArousal ? MonsterMasterData.Attribute : 0, MonsterIconFrame, MonsterIconAwaken, IsUnlockExAbility);

        //錬成済みかどうか見る
        if (SkinMarkObj && this.UserMonsterData != null)
        {
            SkinMarkObj.SetActive(this.UserMonsterData.MonsterSkinId > 0);
        }

        //スキル表示
        int[] skillIds = {
			this.MonsterMasterData.ActionSkillId1,
			this.MonsterMasterData.ActionSkillId2,
			this.MonsterMasterData.ActionSkillId3,
		};

        for (int i = 0; i < MaxSkillNum; i++)
        {
            // An ID of 0 means the slot has no skill, and that pattern is blacked out instead of
            // filled.
            if (skillIds[i] == 0)
            {
                SkillPatterns[i].BlackOut();
            }
            else
            {
				actionSkillMasterData asData = masterDataManager.Instance.getActionSkillMasterData(skillIds[i]);
                SkillPatterns[i].SetData(asData, this.SkillNumStr[i]);
                SkillPatterns[i].ActiveTrue();
            }
        }

        //■アビリティ
        //表示しているときは、アビリティを持っているときのみ表示し、持っていないときに消す、と
        //表示演出を止める予防に先に止める
        iTween.StopByName(this.gameObject, "aaa");

        //とりあえず、5個分のボックス作る
        int count = 5;
        // Box indexes are fixed: 0 evolution, 1 soul, 2 awakening, RebirthAbilityPos rebirth, 4
        // Ex. Every box is wrapped from AbilityObj at the same index.
        BoxAbility[] bas = new BoxAbility[count];
        for (int i = 0; i < count; i++)
        {
            bas[i] = new BoxAbility(this.AbilityObj[i]);
        }

        //どこにいるか判定テーブル作る
        bool[] setAbilityFlagList = new bool[count];
        for (int i = 0; i < count; i++)
        {
            setAbilityFlagList[i] = false;
        }

        //進化アビリティ
        if (this.MonsterMasterData.AbilityId > 0)
        {
            setAbilityFlagList[0] = true;
            bas[0].SetEvolAbility(this.MonsterMasterData.AbilityId, this.MonsterMasterData.EvolutionAfterID);
        }

        //ソウルアビリティ
		int soul = this.UserMonsterData.Souls;
		// The soul ability is chosen for the monster's current soul count.
		AbilityTable.AbilityData soulData = masterDataManager.Instance.getSoulAbilityMasterData(this.MonsterMasterData.SoulAbilityGroupId, soul);

        if (soulData != null && soulData.AbilityId > 0)
        {
            setAbilityFlagList[1] = true;
            bas[1].SetSoulAbility(MonsterMasterData, soul);
        }

        //覚醒アビリティ
        if (IsArousal && this.MonsterMasterData.SecretAbilityId1 > 0)
        {
            //クリックしたアイコンに覚醒していて覚醒アビリティがある時は覚醒アビリティを表示
            setAbilityFlagList[2] = true;
            bas[2].SetArousalAbility(this.MonsterId, this.MonsterMasterData.SecretAbilityId1);
        }

        //転生アビリティ (転生アビリティはIDをモンスター図鑑の情報から最大進化先を見て引いてくる)
        int getRebirthAblId = this.GetRebirthAbilityByMonsterId();
        if (getRebirthAblId > 0)
        {
            // The rebirth box is filled from the current monster's master data even when the ID
            // was found on another stage of the same category.
            bas[RebirthAbilityPos].SetRebirthAbility(MonsterMasterData);
        }

        // Exアビリティ
        if (IsUnlockExAbility && MonsterMasterData.ExAbilityId > 0)
        {
            setAbilityFlagList[4] = true;
            bas[4].SetExAbility(MonsterMasterData, MonsterMasterData.ExAbilityId);
        }

        //持っていないアビリティ
        if (!setAbilityFlagList[0])
        {
            // Passing -1 (and 1 soul for the soul box) shows each missing ability in its
            // placeholder or locked state.
            bas[0].SetEvolAbility(-1, MonsterMasterData.EvolutionAfterID);
        }

        if (!setAbilityFlagList[1])
        {
            bas[1].SetSoulAbility(MonsterMasterData, 1);
        }

        if (!setAbilityFlagList[2])
        {
            bas[2].SetArousalAbility(this.MonsterId, -1);
        }

        if (!setAbilityFlagList[4])
        {
            // The Ex fallback reads the ExAbilityId from the user record rather than from master
            // data.
            bas[4].SetExAbility(MonsterMasterData, this.UserMonsterData.ExAbilityId);
        }

        // 転生アビリティが無いなら位置をずらして表示
        if (getRebirthAblId == 0)
        {
            bas[RebirthAbilityPos].SetActive(false);
            // Without a rebirth box, each ability object is moved to the matching AbilityPositions
            // slot to close the gap. The loop is bounded by AbilityPositions.Length, not by the
            // number of boxes.
            for (int i = 0; i < this.AbilityPositions.Length; i++)
            {
                AbilityObj[i].transform.localPosition = AbilityPositions[i].transform.localPosition;
            }
        }

		// Unboxes directly, so m_data must contain a bool under "isPickuped". A missing key
		// throws.
		if ((bool)m_data["isPickuped"])
        {
            PickupSprite.gameObject.SetActive(true);
        }
        else
        {
            PickupSprite.gameObject.SetActive(false);
        }

		// Each label is relocalized from its own textKey every time ShowUI runs.
		PickupLabel.text = UIManager.LocalizeKey(this.PickupLabel.textKey);
		DropTitleLabel.text = UIManager.LocalizeKey(this.DropTitleLabel.textKey);
		Skill1Label.text = UIManager.LocalizeKey(this.Skill1Label.textKey);
		Skill2Label.text = UIManager.LocalizeKey(this.Skill2Label.textKey);
		Skill3Label.text = UIManager.LocalizeKey(this.Skill3Label.textKey);
		AbilityLabel.text = UIManager.LocalizeKey(this.AbilityLabel.textKey);

		// A master-data flag controls whether the where-to-find block is visible at all.
		if (masterDataManager.Instance.synergyMonsterWhereToFindFlg){
			m_whereToFindObj.SetActive(true);
			this.DropInfoLabel.text = GetDropInfoText(MonsterId);
		} else {
			m_whereToFindObj.SetActive(false);
		}

    }

	/// <summary>
	/// Returns where a monster can be obtained. The text is built from the dropPosition bitmask of
	/// the evolution-step-1 monster in its category.
	/// </summary>
	public string GetDropInfoText(int monsterId){
		int dropPosition = 0;
		int evolutionMonsterId = 0;
		string ret = string.Empty;

        int monsterCategoryId = masterDataManager.Instance.getMonsterMasterData(monsterId).MonsterCategoryId;
        List<monsterMasterData> monsterList = masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId(monsterCategoryId);
		// If several monsters in the category have EvolutionStep 1, the last one in the list wins.
		foreach(monsterMasterData monsterData in monsterList){
			if(monsterData.EvolutionStep == 1){
				dropPosition = monsterData.dropPosition;
				evolutionMonsterId = monsterData.MonsterId;
			}
		}

		// No step-1 entry, or a mask of 0, gives the error text.
		if(dropPosition <= 0){
			return UIManager.LocalizeKey("MONSTER_DROP_TYPE_ERROR");
		}

		// Scans the bits from TOTAL down and uses only the highest set bit. For example, with mask
		// 5 (bits 0 and 2) and TOTAL of at least 2, the text for "MONSTER_DROP_TYPE_2" is
		// returned.
		for (int i = (int)QuestConstants.MONSTER_DROP_TYPE.TOTAL; i >= 0 ; i--) {
			if ( ( dropPosition & ( 1 << i ) ) != 0 ) {
				ret = UIManager.LocalizeKey("MONSTER_DROP_TYPE_" + i);
				switch(i){
					case (int)QuestConstants.MONSTER_DROP_TYPE.QUEST_BATTLE:
					case (int)QuestConstants.MONSTER_DROP_TYPE.QUEST_BATTLE_AREAROOP:
						var stages = new List<UserStageData>();
						// For quest drops the localized template is filled with the area and stage
						// name of the first stage returned. With no stages, it falls back to the
						// error text.
						stages = QuestManager.Instance.GetMonsterDropStages(evolutionMonsterId);						
						if(stages.Count > 0){
							var questStageId = stages[0].StageId;
							ret = UIUtil.Format(ret,QuestManager.Instance.GetAreaName(questStageId),stages[0].StageName);
						}else{
							Debug.LogWarning("No stage drop monster");
							ret = UIManager.LocalizeKey("MONSTER_DROP_TYPE_ERROR");
						}
						break;
					default:
						break;
				}
				break;
			}
		}
		return ret;
	}

    //「転生アビリティ」のヘルプを出す為の転生アビリティがあるかどうか id指定
    private int GetRebirthAbilityByMonsterId()
    {
        if (MonsterMasterData == null)
            return 0;

        int abilityId = 0;
        // Scans every monster in the same category and returns the first nonzero RebirthAbilityId,
        // so a rebirth found on a later stage also counts for this one. It returns 0 when none is
        // found.
        var monsters = MasterDataAssets.GetMonsterRecordsByCategory(MonsterMasterData.MonsterCategoryId);
        foreach(var masterData in monsters)
        {
            if (masterData.RebirthAbilityId > 0)
            {
                abilityId = masterData.RebirthAbilityId;
                break;
            }
        }
        

        return abilityId;
    }

    public override void Hide()
    {

        // The close sound plays before the base hide runs.
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_CLOSE);
        base.Hide();
    }
}
