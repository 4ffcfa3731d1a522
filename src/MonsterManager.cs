/*
 * Holds the monster state that the game shares through one singleton instance: the party list,
 * lookups of user monsters, texture and asset bundle caches, search filter state and the static
 * sort, deck and selection settings. Most lookups read master data through
 * masterDataManager.Instance, such as the highest HP and attack of all monsters, the skills
 * learned on evolution, and a scan of every monster for a puzzle-shaped skill pattern in any of
 * four orientations. One aura effect object is shared: GetAuraEffectCache lends it out and records
 * its current parent, ResetPrefabCacheParent later returns it or hands it back, and
 * ConfigureMonsterAura sets its size, strength, colour and focus point from master data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

#region Monster
//-----------------------------
// モンスター関連
//-----------------------------

public partial class MonsterManager : Singleton<MonsterManager>	{
	#region アイコン関連

	public const int MONSTER_ATTRIBUTE_NUM	                            = 5;
	public const int MONSTER_RARITY_NUM	                                = 7;
	public const int MONSTER_ABILITY_NUM	                            = 5;
	public const int MONSTER_SKILL_NUM	                                = 3;
	public const int MAX_MONSTER_ICON	                                = 400;
	public const int RELEASE_MONSTER_ICON	                            = 200;
	public const int REFRESH_MONSTER_ICON	                            = 50;
	public const int MONSTER_ICON_SPLIT	                                = 400;
	public const int EVOLVE_ICON_SPLIT	                                = 300;

    #endregion

    //JSON Keys
    private const string JSON_KEY_MONSTER_WATCH = "monwatch";
    private const string JSON_KEY_MONSTER_WATCH_ARCHIVE = "monwatcharchive";

    /// <summary>
    /// One entry per attribute, read by GetAttributeSkillColor at index attribute minus one, so
    /// attribute 1 uses the first entry and attribute 5 the last.
    /// </summary>
    public static Color[] skillColors = new Color[] {
        new Color32(255, 0, 0, 255),
        new Color32(0, 168, 255, 255),
        new Color32(0, 211, 0, 255),
        new Color32(255, 225, 0, 255),
        new Color32(210, 100, 255, 255)
    };
	/// <summary>
	/// Static, so every screen shares one sort choice; it starts on level sort and is read and
	/// written through CurrentBehaviour.
	/// </summary>
	public static MONSTER_SORT_BEHAVIOUR m_CurrentBehaviour 	        = MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_LEVEL;

    public static Texture comDefaultMonsterIconTexture;
	public static Texture comDefaultMonsterTexture;

	public Texture EvolveMask;

	//デッキに入ることの出来るモンスターの数
	public readonly static int 	DeckDefaultNum                   = 5;
	/// <summary>
	/// フレンドを含む最大編成数
	/// </summary>
	public readonly static int 	MonsterPartyMemberMax            = 4; //サポートモンスターを除く　思念とか入るから

    /// <summary>
    /// Valid attributes run from 1 to skillColors.Length (5). For example, attribute 3 returns
    /// skillColors[2], while 0, a negative value or 6 falls back to white instead of throwing an
    /// out-of-range error.
    /// </summary>
    public static Color GetAttributeSkillColor(int attribute)
    {
        if (attribute < 1 || skillColors.Length < attribute)
        {
            return Color.white;
        }
        return skillColors[attribute - 1];
    }

    public static MONSTER_SORT_BEHAVIOUR CurrentBehaviour { get { return m_CurrentBehaviour; } set { m_CurrentBehaviour = value; } }

    #region モンスターデータ参照系

    public static UIMonsterData monsterDataSelection;
    public static List<int> materialEvoSelections;
    public static List<int> materialEvoNeedNums;
    public static List<int> materialEvoFoodTmp;
    public static List<int> materialEvoHasNum;

	/// <summary>
	/// Unity skips this field when it serializes the component, so the list is not saved with the
	/// scene or prefab and must be filled at run time.
	/// </summary>
	[System.NonSerialized]
	public List<UIMonsterData>	monsterDataList;
	public Dictionary<int, UIMonsterData>	m_monsterListLookup;
	/// <summary>
	/// Keyed by unique ID; GetMonsterDataByUniqueID reads it, so it must be built before that
	/// method is called or ContainsKey will throw on a null dictionary.
	/// </summary>
	public Dictionary<int, UIMonsterData>	m_userMonsterListLookup;

    public List<UIMonsterParty>	monsterPartyList;

    public Dictionary<int, int>	m_monsterWatchCount;
    public Dictionary<int, int>	m_monsterWatchCountArchive;

	public static List<userMonsterData> m_myMonsterList 		        = new List<userMonsterData>();
	public static List<userMonsterData> m_secondMonsterList 	        = new List<userMonsterData>();
	public static Dictionary<int, List<SynergyMonsterData>> m_synergyMonsterDataList = new Dictionary<int, List<SynergyMonsterData>>();

	//各ゲーム内プレファブの再利用ように用意
    private GameObject auraEffectCache;
    private MonsterAuraCombo comAuraEffect;
    private ParticleRenderQueue comAuraFront;
    private ParticleRenderQueue comAuraMiddle;
    private ParticleRenderQueue comAuraBottom;
    private List<MonsterTexture> m_monsterCache                       = new List<MonsterTexture>();
    //魔族キャッシュ
    private List<MonsterTexture> m_enemyMonsterCache                  = new List<MonsterTexture>();
	private Dictionary<int,MonsterTexture> m_monsterIconCache         = new Dictionary<int, MonsterTexture>();
	private Dictionary<int,Texture> m_skillIconCache                  = new Dictionary<int, Texture>();
	private Dictionary<int,Texture> m_abilityIconCache                = new Dictionary<int, Texture>();
	private Dictionary<int,Texture> m_skillPatternIconCache           = new Dictionary<int, Texture>();
	private Dictionary<int,Texture> m_skillPatternIconWeaponCache     = new Dictionary<int, Texture>();
	private Dictionary<int,Texture> m_skillPatternCache               = new Dictionary<int, Texture>();
	private Dictionary<int,Texture> m_skillPatternAltCache            = new Dictionary<int, Texture>();
    private Dictionary<int,Texture> m_borderCache                     = new Dictionary<int, Texture>();

    private Dictionary<string,Texture> m_monsterSoulPlatformCache = new Dictionary<string,Texture>();

	//アイコンAB登録郡
	public Dictionary<int,AssetBundle> m_monsterIconAssetBundle       = new Dictionary<int, AssetBundle>();
	public AssetBundle m_abilityIconAssetBundle;
	public AssetBundle m_tribeIconAssetBundle;
    public Dictionary<int, AssetBundle> m_evolveIconAssetBundle       = new Dictionary<int, AssetBundle>();
	public AssetBundle	m_chunkIconAssetBundle;
    public AssetBundle m_skillPatternIconAssetBundle;
    public AssetBundle m_skillPatternAssetBundle;

    public Queue<int> m_releaseIcons                                  = new Queue<int>();

    private Dictionary<int, bool> m_ViewSettingCache;
    private string m_ViewSettingFreeWordCache                         = string.Empty;
    private bool m_ViewSettingFreeWorkOption = true;

    public string ViewSettingFreeWordCache { get { return m_ViewSettingFreeWordCache; } set { m_ViewSettingFreeWordCache = value; } }
    public bool ViewSettingFreeWordOption  { get { return m_ViewSettingFreeWorkOption; } set { m_ViewSettingFreeWorkOption = value; } }

    private Dictionary<int, bool> m_ForceOpenViewSettingCache;
    public Dictionary<int, bool> ViewSettingCache { get { return m_ViewSettingCache; } set { m_ViewSettingCache = value; } }
    public Dictionary<int, bool> ForceOpenViewSettingCache { get { return m_ForceOpenViewSettingCache; } set { m_ForceOpenViewSettingCache = value; } }

	/// <summary>
	/// A value of -1 means "not yet computed". AllMonsterMaxHp replaces it on first access and
	/// tries again on any later access while it is still zero or less.
	/// </summary>
	private int	m_allMonsterMaxHp = -1;
	private int	m_allMonsterMaxAtk = -1;

    /// <summary>
    /// Computed lazily. The value comes from the master data's monsterHpMax first; only if that is
    /// not positive does it scan every master monster through GetMonsterMaxHp and keep the largest.
    /// If the master list is empty, -1 is returned and the work is repeated on the next access.
    /// </summary>
    public int AllMonsterMaxHp
	{
		get
		{
			if(m_allMonsterMaxHp <= 0)
			{
				m_allMonsterMaxHp = masterDataManager.Instance.monsterHpMax;
			}

			if(m_allMonsterMaxHp <= 0)
			{
				foreach(KeyValuePair<int, monsterMasterData> pair in masterDataManager.Instance.monsterMasterDataList)
				{
					int nHp = GetMonsterMaxHp(pair.Value.MonsterId, false);
					if(m_allMonsterMaxHp < nHp)
					{
						m_allMonsterMaxHp	= nHp;
					}
				}
			}

			return m_allMonsterMaxHp;
		}
	}

	/// <summary>
	/// Works the same way as AllMonsterMaxHp: it uses monsterAttackMax from master data, or falls
	/// back to the largest GetMonsterMaxAtk over all master monsters when that is not positive.
	/// </summary>
	public int AllMonsterMaxAtk
	{
		get
		{
			if(m_allMonsterMaxAtk <= 0)
			{
				m_allMonsterMaxAtk	= masterDataManager.Instance.monsterAttackMax;
			}

			if(m_allMonsterMaxAtk <= 0)
			{
				foreach(KeyValuePair<int, monsterMasterData> pair in masterDataManager.Instance.monsterMasterDataList)
				{
					int nAtk = GetMonsterMaxAtk(pair.Value.MonsterId, false);
					if(m_allMonsterMaxAtk < nAtk)
					{
						m_allMonsterMaxAtk	= nAtk;
					}
				}
			}

			return m_allMonsterMaxAtk;
		}
	}

    #endregion

    #region タッチコールバック

    private float monsterIconPressStartTicker;
    private bool isMonsterIconPressed;
    private bool isOnPressCallbackLaunched;

    public static Action<UIMonsterData> monsterIconOnTouch;
    public static Action<UIMonsterData> monsterIconOnPress;

    public static Action partySaveCallback;
    public static Action PartySaveSuccessCallback;
    public static Action PartySaveFaildCallback;

    #endregion

    #region その他
    public static bool isIgnoreIconCallbacks    	                    = false;
    public static bool isForceUpdate                                    = false;

    public static bool isForceMonsterIconUpdate                         = false;

	// エボリューション画面
	public static bool isReturnToWorldMapFromEvolve	                    = false;

    /// <summary>
    /// Assigned in the inspector; Awake copies it into the static m_SpMonsterMaterial so that
    /// static members can reach it.
    /// </summary>
    [SerializeField]
    private Material m_SpMonsterMaterial_;
	/// <summary>
	/// 限定モンスター用のマテリアル
	/// </summary>
    [SerializeField]
    private Material[] m_SpMonsterMaterial_Clip;

    private static Material m_SpMonsterMaterial;

    private static Texture m_commonMonsterMaskTex;

    /// <summary>
    /// Each instance's Awake overwrites the static material, so the last instance to wake decides
    /// which material the static members see.
    /// </summary>
    void Awake()
    {
        m_SpMonsterMaterial = m_SpMonsterMaterial_;
    }

    #endregion

    #region モンスターエフェクト

    private static Dictionary<int,Texture> m_monsterEffectTexDic = new Dictionary<int,Texture>();

    #endregion

    #region 引き継ぎ

	/// <summary>
	/// デッキ拡張込みの最大数
	/// </summary>
	public static int	DeckNumTotalMax {get{ return DeckDefaultNum + masterDataManager.Instance.deckLimitNum; } }

	/// <summary>
	/// デッキ拡張リクエスト成否
	/// </summary>
	private static DECK_EXTEND_RESPONSE	deckExtendResponse = DECK_EXTEND_RESPONSE.STATUS_STANDBY;
	/// <summary>
	/// Static, and starts at STATUS_STANDBY; callers set it to record the outcome of a deck extend
	/// request and read it back later.
	/// </summary>
	public static DECK_EXTEND_RESPONSE	DeckExtendResponse { get{ return deckExtendResponse; } set{ deckExtendResponse = value; } }

    #endregion

    #region Unique ID

    /// <summary>
    /// The starting point for temporary IDs. Because it is static, the count carries on across
    /// instances and is never reset here.
    /// </summary>
    private static int unique2                                          = 10000000;

    /// <summary>
    /// UIMonsterDataのリストからUniqueから該当するデータを返す
    /// </summary>
    /// <returns>対象データ</returns>
    /// <param name="uid">UniqueMonsterData</param>
    public static UIMonsterData GetMonsterDataByUniqueID (int uid)
    {
        if (uid == 0) {
            //NULLの所にデフォの敵を出すので対応
            return new UIMonsterData ();
        }

        if (Singleton<MonsterManager>.Instance.m_userMonsterListLookup.ContainsKey (uid)) {
            return Singleton<MonsterManager>.Instance.m_userMonsterListLookup [uid];
        }
        return null;
    }
	
	/// <summary>
	/// The counter is increased before it is returned, so the first call gives 10000001, the next
	/// 10000002, and so on.
	/// </summary>
	public static int GetTempUniqueID()
	{
		unique2++;
	    return unique2;
	}
	
	#endregion
	
	#region NEW

    public List<int> NewMonstersList                                    = new List<int>();
    public bool IsFirstTime                                             = true;

	#endregion
	
	#region 万能Util

	/// <summary>
	/// The array always has five entries, and slot i of the party fills result[i]. An out-of-range
	/// deck number, a null party or an empty slot leaves zeros. The flag chooses between the
	/// per-user ID and the master MonsterId.
	/// </summary>
	public int[] GetMonsterIDsByDeck(int DeckNo, bool IsUserMonsterID = false)
	{
		int[] result = new int[5];
		if( DeckNo >= 0 && DeckNo < this.monsterPartyList.Count)
		{
			UIMonsterParty monsters = this.monsterPartyList[DeckNo];
			if(monsters != null)
			{
				List<UIMonsterData> monsterData = monsters.monsterData;
				if(monsterData != null)
				{
					for(int i = 0; i < monsterData.Count; ++i)
					{
						if(monsterData[i] != null && monsterData[i].data != null)
						{
							if (IsUserMonsterID)
							{
								result[i]	= monsterData[i].data.UserMonsterId;
							}
							else
							{
								result[i]	= monsterData[i].data.MonsterId;
							}
						}
					}
				}
			}
		}
		return result;
	}

    /// <summary>
    /// Returns the index of the first party holding a monster whose master MonsterId matches, so
    /// two copies of the same species count as a match. A null party list, or no match, gives -1;
    /// null parties and empty slots are skipped.
    /// </summary>
    public int IsPartyContainMonster(int _monsterId)
	{
		if(this.monsterPartyList == null)
		{
			return -1;
		}
		
		for(int i = 0; i < this.monsterPartyList.Count; ++i)
		{
			UIMonsterParty party = this.monsterPartyList[i];
			if(party == null || party.monsterData == null)
			{
				continue;
			}
			
			List<UIMonsterData> monsterDatas = party.monsterData;
			for(int j = 0; j < monsterDatas.Count; ++j)
			{
				if(monsterDatas[j] != null && monsterDatas[j].data != null)
				{
					if (_monsterId == monsterDatas[j].data.MonsterId)
					{
						return i;
					}
				}
			}
		}
		
		return -1;
	}

	#endregion
	
	#region キャッシュ直す

    private Transform rootTransform;

    /// <summary>
    /// This pairs with GetAuraEffectCache, which records lastParent when the shared aura is lent
    /// out. If nothing was recorded, or the caller is that same parent, or the caller is null, the
    /// aura goes back under rootTransform, is moved to the "2D" layer and is switched off.
    /// Otherwise it goes back to the earlier owner, whose UIBase component rebuilds its aura
    /// through SetupMonsterAura.
    /// </summary>
    public void ResetPrefabCacheParent(Transform caller)
	{
        if (lastParent == null || lastParent.Equals(caller) || caller == null)
        {
            // The layer is changed through the whole hierarchy so that child particles also leave
            // the layer of the screen that borrowed the aura.
            UIUtil.RecursiveLayerChange(auraEffectCache.transform, LayerMask.NameToLayer("2D")); 
			
			auraEffectCache.transform.parent = this.rootTransform;
			auraEffectCache.SetActive(false);
        }else{
			auraEffectCache.transform.parent = lastParent;
            MonsterAuraEffectUser aura = (MonsterAuraEffectUser)(object)lastParent.GetComponent<UIBase>();
            aura.SetupMonsterAura();
        }
    }

    #endregion

    #region ウエポンソウルスキル

    /// <summary>
	/// 進化後に習得するスキルのうち最後のもの(無ければ0)
	/// </summary>
	public int GetSkillListEvoAfterLearnLast(int _baseMonsterId)
	{
		List<int> skills = GetSkillListEvoAfterLearn(_baseMonsterId);
		if (skills.Count > 0)
		{
			return skills[skills.Count - 1];
		}
		return 0;
	}

    /// <summary>
	/// 進化後に習得するスキルのID一覧(昇順なのでスキルスロット順)
	/// </summary>
	/// <returns>The skill list evo after learn .</returns>
	public List<int> GetSkillListEvoAfterLearn(int _baseMonsterId)
	{
		List<int> result = new List<int>();

        monsterMasterData baseMmd = masterDataManager.Instance.getMonsterMasterData(_baseMonsterId);
        if (baseMmd == null) {
            Debug.LogWarning("GetSkillListEvoAfterLearn  渡されたmonsterが存在しない　monsterId:" + _baseMonsterId);
            return result;
        }

        monsterMasterData m = masterDataManager.Instance.getMonsterMasterData(baseMmd.EvolutionAfterID);
        if (m == null) {
            Debug.LogWarning("GetSkillListEvoAfterLearn  渡されたmonsterの 進化先 が存在しない　monsterId:" + _baseMonsterId);
            return result;
        }

        List<int> beforeSkills = new List<int>();
        beforeSkills.Add(baseMmd.ActionSkillId1);
        beforeSkills.Add(baseMmd.ActionSkillId2);
        beforeSkills.Add(baseMmd.ActionSkillId3);
        List<int> afterSkills = new List<int>();
        afterSkills.Add(m.ActionSkillId1);
        afterSkills.Add(m.ActionSkillId2);
        afterSkills.Add(m.ActionSkillId3);

        if (beforeSkills.Count != afterSkills.Count) {
            Debug.LogError("GetSkillListEvoAfterLearn 進化前と進化後でスキルの型が不正 monsterId:" + _baseMonsterId);
            return result;
        }

        for (int i = 0; i < afterSkills.Count; i++) {
            //スキルが存在している　進化前のスキルに含まれていない
            if (0 < afterSkills[i] && !beforeSkills.Contains(afterSkills[i])) {
                result.Add(afterSkills[i]);
            }
        }

        return result;
	}

	/// <summary>
	/// Scans every master monster and keeps those where any of the three action skills matches the
	/// pattern in some orientation. The else-if chain adds each monster at most once, even if more
	/// than one slot matches. The order of the result follows the enumeration order of the
	/// dictionary.
	/// </summary>
	public List<int> GetMonsterListBySkillPattern(EventSkillPatternData skillPattern)
	{
        Dictionary<int, monsterMasterData> allMon = masterDataManager.Instance.monsterMasterDataList;

		List<int> result = new List<int>();
		foreach(KeyValuePair<int,monsterMasterData> pair in allMon)
		{
			monsterMasterData mmd = pair.Value;

			if(CheckSamePattern(mmd.ActionSkillId1,skillPattern))
			{
				result.Add(mmd.MonsterId);
			}
			else if(CheckSamePattern(mmd.ActionSkillId2,skillPattern))
			{
				result.Add(mmd.MonsterId);
			}
			else if(CheckSamePattern(mmd.ActionSkillId3,skillPattern))
			{
				result.Add(mmd.MonsterId);
			}
			
		}
		
		return result;
    }

	/// <summary>
	/// Arrays are indexed [column][row]. When the widths and heights match, it tries the pattern as
	/// it is and turned by 180 degrees; when they are swapped, it tries the two quarter turns. A
	/// square pattern passes both size checks, so all four orientations are tried. A skill ID of
	/// zero or less, or a missing skill master, gives false.
	/// </summary>
	public bool CheckSamePattern(int actionSkillId,EventSkillPatternData data)
	{
        if(actionSkillId > 0 )
        {
            actionSkillMasterData actMaster = masterDataManager.Instance.getActionSkillMasterData(actionSkillId);

            if(actMaster == null)
            {
                return false;
            }

            // The flag is cleared on a mismatch but the loops keep running, and it must be set
            // back to true before each orientation so that an earlier mismatch does not carry
            // over.
            bool isSame = true;
            //同じ向き
            if(actMaster.Puzzle_width == data.Width && actMaster.Puzzle_height == data.Height)
            {
                for(int i = 0 ; i < data.Height ; i ++)
                {
                    for(int j = 0 ; j < data.Width ; j++)
                    {
                        if(actMaster.Puzzle_param_Array_Two_Dimension[j][i] != data.Puzzle_Array_Two_Dimension[j][i])
                        {
                            isSame = false;
                        }
                    }
                }
                
                if(isSame)
                {
                    return true;
                } 
                
                isSame = true;

                //180度反転
                for(int i = 0 ; i < data.Height ; i ++)
                {
                    for(int j = 0 ; j < data.Width ; j++)
                    {
                        // The skill is read from the opposite corner. For example, with a width of
                        // 3 and a height of 1, a pattern {a,b,c} matches a skill stored as
                        // {c,b,a}.
                        if(actMaster.Puzzle_param_Array_Two_Dimension[data.Width-1-j][data.Height-1-i] != data.Puzzle_Array_Two_Dimension[j][i])
                        {
                            isSame = false;
                        }
                    }
                }
                
                if(isSame)
                {
                    return true;
                } 
                
                isSame = true;
            }

            
            //90度周り
            if(actMaster.Puzzle_width == data.Height && actMaster.Puzzle_height == data.Width)
            {
                for(int i = 0 ; i < data.Height ; i ++)
                {
                    for(int j = 0 ; j < data.Width ; j++)
                    {
                        if(actMaster.Puzzle_param_Array_Two_Dimension[i][data.Width-1-j] != data.Puzzle_Array_Two_Dimension[j][i])
                        {
                            isSame = false;
                        }
                    }
                }
                
                if(isSame)
                {
                    return true;
                } 
                
                isSame = true;

                //270度周り
                for(int i = 0 ; i < data.Height ; i ++)
                {
                    for(int j = 0 ; j < data.Width ; j++)
                    {
                        if(actMaster.Puzzle_param_Array_Two_Dimension[data.Height-1-i][j] != data.Puzzle_Array_Two_Dimension[j][i])
                        {
                            isSame = false;
                        }
                    }
                }
                
                if(isSame)
                {
                    return true;
                }

            }
        }

        return false;
	}

	#endregion
	
	#region エフェクト

    /// <summary>
    /// The object is switched on before it is returned, and its current parent is recorded as
    /// lastParent, unless it is under rootTransform or has no parent. That record is what lets
    /// ResetPrefabCacheParent give the aura back to its earlier owner. If the cache is missing, an
    /// error is logged and null is returned.
    /// </summary>
    public GameObject GetAuraEffectCache()
	{
        if(auraEffectCache == null)
        {
            Debug.LogError("GetAuraEffectCache is null");
            return null;
        }

        auraEffectCache.SetActive(true);

        // 親が空でない かつ rootTransformと一致しない場合は元の親を覚えておく
        if (auraEffectCache.transform.parent != null && auraEffectCache.transform.parent.Equals(this.rootTransform) != true) {
            this.lastParent = auraEffectCache.transform.parent;
        }
        else
        {
            this.lastParent = null;
        }

        return auraEffectCache;
    }
    private Transform lastParent;

    /// <summary>
    /// These start at REFRESH_MONSTER_ICON, and OffMonsterAura uses them as the focus point of a
    /// switched-off aura.
    /// </summary>
    private int focusX = REFRESH_MONSTER_ICON;
    private int focusY = REFRESH_MONSTER_ICON;

	/// <summary>
	/// Turns the aura off by setting it to the small size with no level and no awakening. The
	/// colour is Red and the focus point comes from the default focus fields.
	/// </summary>
	public void OffMonsterAura(MonsterAuraCombo auraCombo)
	{
		auraCombo.SetAura(MonsterAuraCombo.AuraSize.Small,
		                             MonsterAuraCombo.AuraLevel.None,
		                             MonsterAuraCombo.AwakenLevel.None,
		                             MonsterAuraCombo.AuraColor.Red,
                                     focusX,focusY);
	}

	/// <summary>
	/// Applies the settings to this manager's own comAuraEffect by passing it to the singleton
	/// instance's overload.
	/// </summary>
	public void ConfigureMonsterAura(userMonsterData umd,monsterMasterData maxEvoMaster)
	{
		Singleton<MonsterManager>.instance.ConfigureMonsterAura (umd, maxEvoMaster, this.comAuraEffect);
	}

	/// <summary>
	/// Returns without changes if any argument is null. Size codes 1 to 3 map to Small, Med and
	/// Big, and any other code stays Med. Attribute codes 1 to 5 pick a colour, and any other code
	/// stays Red.
	/// </summary>
	public void ConfigureMonsterAura(monsterMasterData mmd,monsterMasterData maxEvoMaster, MonsterAuraCombo auraCombo)
	{
		// 引数が不正
		if (mmd == null) {
			return;
		}
		if (maxEvoMaster == null) {
			return;
		}
		if (auraCombo == null) {
			return;
		}

		MonsterAuraCombo.AuraSize auraSize	= MonsterAuraCombo.AuraSize.Med;
		switch(mmd.Size){
		case 1: auraSize = MonsterAuraCombo.AuraSize.Small; break;
		case 2: auraSize = MonsterAuraCombo.AuraSize.Med;break;
		case 3: auraSize = MonsterAuraCombo.AuraSize.Big;break;
		}


		MonsterAuraCombo.AuraLevel auraLevel = MonsterAuraCombo.AuraLevel.None;
        // The level ratio sets the aura strength. For example, 30/100 = 0.3 fails the < 0.3 test
        // and gives Strong, while 100/100 gives Strongest. If the maximum level is 0, the ratio is
        // infinity or NaN; neither passes any of the tests, so the result is Strongest.
        float hpAndAttackRate = (float)mmd.MaxLevel / (float)maxEvoMaster.MaxLevel;                              

        if (hpAndAttackRate < 0.1) {
            auraLevel   = MonsterAuraCombo.AuraLevel.None;
        } else if (hpAndAttackRate < 0.3) {
            auraLevel   = MonsterAuraCombo.AuraLevel.Normal;
        } else if (hpAndAttackRate < 0.6) {
            auraLevel   = MonsterAuraCombo.AuraLevel.Strong;
        } else if (hpAndAttackRate < 1.0) {
            auraLevel   = MonsterAuraCombo.AuraLevel.Stronger;
		} else {
            auraLevel   = MonsterAuraCombo.AuraLevel.Strongest;
        }

		MonsterAuraCombo.AuraColor auraColor = MonsterAuraCombo.AuraColor.Red;
		switch(mmd.Attribute){
		case 1: auraColor = MonsterAuraCombo.AuraColor.Red; break;
		case 2: auraColor = MonsterAuraCombo.AuraColor.Blue;break;
		case 3: auraColor = MonsterAuraCombo.AuraColor.Green;break;
		case 4: auraColor = MonsterAuraCombo.AuraColor.Yellow;break;
		case 5: auraColor = MonsterAuraCombo.AuraColor.Purple;break;
		}


		int tempAwakenStatus = 0;

		MonsterAuraCombo.AwakenLevel auraPower = MonsterAuraCombo.AwakenLevel.None;
		switch(tempAwakenStatus){
		case 0: auraPower = MonsterAuraCombo.AwakenLevel.None;break;
		case 1:case 2:case 3:auraPower = MonsterAuraCombo.AwakenLevel.Hyper;break;
		}



		// These locals hide the focus fields of the same name. A focus coordinate of 0 in the
		// master data is replaced by REFRESH_MONSTER_ICON.
		int				focusX			= mmd.FocusPointX == 0 ? REFRESH_MONSTER_ICON : mmd.FocusPointX;
		int				focusY			= mmd.FocusPointY == 0 ? REFRESH_MONSTER_ICON : mmd.FocusPointY;

		auraCombo.SetAura(auraSize,auraLevel,auraPower,auraColor,focusX,focusY);

	}
    #endregion

    #region ごりごりGrep

    private static bool m_forceAbilityGrep = false;
    private List<UIMonsterData> LastGrepdList;
    #endregion

    #region おすすめ5体

    /// <summary>
    /// A value of -1 marks the search as not yet set.
    /// </summary>
    private static int	m_recommendedMonsterGrep = -1;
    private static int[] m_recommendMonsterAbilityTypes;
    private static int[] m_recommendMonsterAbilityTypesForFilter;
    private static int m_recommendMaxMonsters = -1;
    #endregion

    #region ソート

    private static bool m_isAscending = false;
    #endregion

    #region アソートモンスターリソース

    public static MonsterGrepMaster monsterGrepMaster                   = null;
    #endregion

    #region アセットバンドルロード
    private bool textureDl                                              = false;
    #endregion

    #region Grepセーブ

    /// <summary>
    /// These filters are static, so they are shared by every instance and keep their values for as
    /// long as the class stays loaded. The lists stay null until a filter is stored.
    /// </summary>
    static List<int> m_AbilitySearchIDList                              = new List<int>();
    static List<int> m_GrepAttrList                                     = null;
    static List<int> m_GrepRarityList                                   = null;
    static List<int> m_GrepSkillList                                    = null;
    static List<int> m_GrepSkillFormList                                = null;
    static List<int> m_GrepRebirthList                                  = null;
    static List<int> m_GrepGenderList                                   = null;
    static List<int> m_GrepTribeList                                    = null;
    static List<int> m_GrepSoulburstList                                = null;
    static string m_GrepFreeWord                                        = string.Empty;
    static int m_GrepDesignatedMonster                                  = 0;
    static bool m_GrepNone                                              = false;
    static List<WeaponActionSkillMasterCache> m_GrepPerfectSkillFormList = null;
	#endregion

    #region パーフェクトスキル使用モンスター絞りこみ用

    static List<int> s_hitSkillIdxList                                  = new List<int>();
    #endregion

    #region アソート表示用のスタイル

    private static Dictionary<int, GREP_ABI_DISP_TYPE> s_grepAbiDispTypes = new Dictionary<int, GREP_ABI_DISP_TYPE> ();
    #endregion

    #region 季節モンスター関連

    private Dictionary<SeasonalTerm, List<SeasonalMonsterCategory>> _SeasonalDicByTerm = new Dictionary<SeasonalTerm, List<SeasonalMonsterCategory>>();
    private Dictionary<int, SeasonalMonsterCategory> _SeasonalDicByCategory = new Dictionary<int, SeasonalMonsterCategory>();

	// 降臨バトル中に貰える期間限定モンスター(キャラ)
	private Dictionary<int, SeasonalExInfo>	m_SeasonalExEventDict;
	// 降臨バトル中に貰える期間限定モンスター(キャラ以外)
	private Dictionary<int, SeasonalExInfo>	m_SeasonalExDict;
	#endregion

    #region スレイヤーモンスター関連

    /// <summary>
    /// Grouped first by event type and then by term or category, so that slayer monsters of
    /// different event types are kept apart.
    /// </summary>
    private Dictionary<EventData.EVENT_TYPE, Dictionary<SeasonalTerm, List<SeasonalMonsterCategory>>> _SlayerDicByTerm = new Dictionary<EventData.EVENT_TYPE, Dictionary<SeasonalTerm, List<SeasonalMonsterCategory>>>();
    private Dictionary<EventData.EVENT_TYPE, Dictionary<int, SeasonalMonsterCategory>> _SlayerDicByCategory = new Dictionary<EventData.EVENT_TYPE, Dictionary<int, SeasonalMonsterCategory>>();
    #endregion

    #region レンタルリストからのモンスター制限者

    private int m_limitNum = 0;
    #endregion
}
#endregion
