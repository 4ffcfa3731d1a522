/*
 * Plays the rebirth animation for a monster: it shows the monster's current image and the icons of
 * the required materials, swaps to the rebirth target, and then opens the target's details modal.
 * Initialize reads the owned monster and target master data, fills the material slots and sets the
 * BGM to the rebirth volume, while the Animator stays disabled. Update enables the Animator once
 * the screen transition ends, ramps the evolve-loop strength after StartEvolveLoop, and keeps the
 * BGM at the rebirth volume. EndEvolve shows the modal, and its close callback restores the volume
 * and moves to monster management.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenRebirthAnimation : UIScreen
{
    /// <summary>
    /// Seconds the evolve-loop strength takes to ramp from 0 to 1 after StartEvolveLoop.
    /// </summary>
    private const float evolveDuration = 4.0f;

    #region SERIALIZED_PREFAB
    [SerializeField, Header("For Monster Image")]
    private UITexture monsterTexture		= null;
    [SerializeField]
    private GameObject m_rock = null;

    [SerializeField, Header("For Animation")]
    private Animator anim					= null;

    /// <summary>
    /// Icon slots for required materials, filled in requirement order; slots past the last filled
    /// one get their icon_Flash emission turned off.
    /// </summary>
    [SerializeField, Header("For MaterialMonster")]
    private UITexture[] materialMonsterTextureList = null;
    /// <summary>
    /// Per-slot particles paired by index with materialMonsterTextureList; those past the filled
    /// count have emission disabled.
    /// </summary>
    [SerializeField, Header("For Particle")]
    private ParticleSystem[] materialParcileList = null;

    /// <summary>
    /// Effects stopped all together when the evolution ends.
    /// </summary>
    [SerializeField]
    private ParticleSystem[] parcileList = null;
    #endregion

    private userMonsterData m_userMonsterData = null;
    private monsterMasterData m_rebirthMonsterMstData = null;
    private float m_animBgmVolume = 1.0f;
    /// <summary>
    /// While true, Update re-applies m_animBgmVolume whenever the current volume differs; it is
    /// cleared only in the modal close callback.
    /// </summary>
    private bool m_isVolAdjustment = true;

    private enum ANIMATION_STATE {
        STOP = 0,
        PLAYING,
    }

    //アニメーション再生フラグ
    private ANIMATION_STATE m_animState = ANIMATION_STATE.STOP;

    /// <summary>
    /// Remaining ramp time in seconds; positive only from StartEvolveLoop until the ramp runs out.
    /// </summary>
    private float evolveTimer = 0.0f;
    private List<MonsterRebirthRelationTable.MonsterRebirthRelationData> m_requirementList = null;
    private List<MonsterTable.MonsterData> m_reqMonsterList = null;

    void Awake()
    {
    }

    //UI初期化処理
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
        if (data != null) {
            //進化素材などデータ
            if(data.ContainsKey("userMonsterData"))
            {
                m_userMonsterData = (userMonsterData)data["userMonsterData"];
            }
            //進化先モンスターのマスターデータ
            if (data.ContainsKey("MonsterMaster"))
            {
                m_rebirthMonsterMstData = (monsterMasterData)data["MonsterMaster"];
            }
        }
        else {
            // With no data the screen stays unset and base.Initialize is not called.
            return;
        }

        // Requires MonsterMaster in data, because its category selects the requirement list.
        m_requirementList = MasterDataAssets.GetMonsterRebirthDataList(m_rebirthMonsterMstData.MonsterCategoryId);
        // Ascending Idx decides which slot each requirement fills.
        m_requirementList.Sort((a, b) => a.Idx - b.Idx);
        //モンスター情報・進化素材・背景などを設定
        m_animState = ANIMATION_STATE.STOP;

		Animator animator = this.gameObject.GetComponent<Animator>();
		// Kept off so the animation cannot start during the screen transition; Update turns it on.
		animator.enabled = false;

		SetupMainMonster();
        SetupRequirement();

        //リバースアニメーション用のBGMを再生
        m_animBgmVolume = masterDataManager.Instance.REBIRTH_ANIMATION_BGM_VOLUME;
        GameSoundManager.Instance.setBgmNextVol(m_animBgmVolume);

        //進化開始からモーダルに遷移するまでに進化BGMの音量を戻さない
        m_isVolAdjustment = true;

        base.Initialize(data, cb);
    }

    //開始処理
    void Start()
	{
        // Start runs before the first Update, so this parameter is already true when the Animator
        // is enabled.
        anim.SetBool("IsShowEvolved", true);
    }

	void Update()
	{
		//画面遷移が終わったらアニメーション再生
		if(m_animState == ANIMATION_STATE.STOP)
		{
			if(!UIManager.IsInTransition())
			{
				Animator animator = this.gameObject.GetComponent<Animator>();
				animator.enabled = true;
				m_animState = ANIMATION_STATE.PLAYING;
			}
		}
        // Example: with 3 seconds left the strength is 1 - 3/4 = 0.25. On the frame the timer
        // drops below zero it can slightly exceed 1, and after that the ramp stops updating.
        if (evolveTimer > 0.0f) {
            evolveTimer -= Time.deltaTime;
            float str = 1.0f - (evolveTimer / evolveDuration);
            anim.SetFloat("EvolveLoopStrength", str);
        }
        //まずは暫定で、進化画面が呼ばれた時に、進化先のBGMに切り替わるようにする
        //(もし切り替わらなかったら切り替える)
        if (m_isVolAdjustment && m_animBgmVolume != GameSoundManager.Instance.getNowVolume())
        {
            GameSoundManager.Instance.setBgmNextVol(m_animBgmVolume);
        }
	}
    #region UI_SETUP
    public void SetupMainMonster() {
        MonsterManager.SetMonsterTexture(m_userMonsterData.MonsterId, monsterTexture);
        monsterMasterData monsterMaster = masterDataManager.Instance.getMonsterMasterData(m_userMonsterData.MonsterId);
        // The rock image is set and shown only for rarities at or above
        // ScreenRebirthTop.MIN_RARITY; otherwise it is hidden.
        if (monsterMaster.Rare >= ScreenRebirthTop.MIN_RARITY)
        {
            MonsterManager.SetMonsterRockTable(monsterMaster.Rare, m_rock.GetComponent<UITexture>());
        }
        UIUtil.SetActive(m_rock, monsterMaster.Rare >= ScreenRebirthTop.MIN_RARITY);
    }

    public void SetupRequirement() {
        // An empty list returns before the disabling loops below, so no slot effects are turned
        // off.
        if (m_requirementList.Count == 0) {
            return;
        }
        // Counts the slots used so far; entries skipped by continue do not advance it. Example:
        // three slots with requirements [target itself, monster A, item B] give i = 2, so only
        // slot 2 has its flash and particle disabled.
        int i = 0;
        foreach (MonsterRebirthRelationTable.MonsterRebirthRelationData req in m_requirementList) {
            if (i >= materialMonsterTextureList.Length) {
                break;
            }
            if (m_rebirthMonsterMstData.MonsterCategoryId == req.NeedMonsterCategoryId)
            {
                //進化対象のモンスター自身は必要素材として表示しない
                continue;
            }

            // Requirement types that map to neither MONSTER nor ITEM still use up a slot through
            // i++ but leave its texture unchanged.
            switch (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)req.NeedType)) {
                case AssetData.CATEGORY.MONSTER:
                    if(materialMonsterTextureList[i] != null)
                    {
                        int iconMasterId = 0;
                        // Shows the player's own monster of that category when one is found.
                        userMonsterData userMonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(req.NeedMonsterCategoryId);
                        if (userMonsterData != null)
                        {
                            iconMasterId = userMonsterData.MonsterId;
                        }
                        else
                        {
                            //所持していないモンスターの場合は最終進化したモンスターを使用する
                            int maxStep = masterDataManager.Instance.getMaxStepMonsterMasterData(req.NeedMonsterCategoryId);
                            monsterMasterData monsterMaster = masterDataManager.Instance.getEvolutionMonsterMasterData(req.NeedMonsterCategoryId, maxStep);
                            iconMasterId = monsterMaster.MonsterId;
                        }
                        MonsterManager.SetMonsterIconTexture(iconMasterId, materialMonsterTextureList[i]);
                    }
                    break;
                case AssetData.CATEGORY.ITEM:
                    if (materialMonsterTextureList[i] != null)
                    {
                        UserItemData.SetItemTexture(req.NeedMonsterCategoryId, materialMonsterTextureList[i]);
                    }
                    break;
            }

            i++;
        }
        //ここから先のUIは必要素材がnullなのでアクティブにしない
        for (int j = 0; j < materialMonsterTextureList.Length; j++)
        {
            if (j < i)
            {
                continue;
            }
            if (materialMonsterTextureList[j] != null) {
                ParticleSystem particle = materialMonsterTextureList[j].transform.FindChild("icon_Flash").GetComponent<ParticleSystem>();
                if (particle != null)
                {
                    particle.enableEmission = false;
                }
            }
        }
        //ここから先のパーティクルはアクティブにしないようにする
        for (int j = 0; j < materialParcileList.Length; j++)
        {
            if (j < i)
            {
                continue;
            }
            if (materialParcileList[j] != null)
            {
                materialParcileList[j].enableEmission = false;
            }
        }

    }
    #endregion

    #region UI_EVENT
    public void OnPress() {
        anim.SetTrigger("Press");
    }
	
	public void StartEvolveLoop() {
        // Restarts the 4-second ramp that Update turns into EvolveLoopStrength.
        evolveTimer = evolveDuration;
	}

    public void EndEvolve()
    {
        for (int i = 0; i < parcileList.Length; i++)
        {
            parcileList[i].Stop();
        }
        // Looks up the rebirth target by its master monster ID; the result's data goes to both the
        // modal and the next screen.
        UIMonsterData userMonster = MonsterManager.GetMonsterDataByMonsterID(m_rebirthMonsterMstData.MonsterId); // ID means not UGUID

        //モンスターの詳細へ遷移
        Dictionary<string, object> nextData = new Dictionary<string, object>()
            {
                {"monster:userMonsterData", userMonster.data},
                {
                  "AnimationMode", ModalMonsterInformation.MIAnimationMode.REBIRTH
                },
                {"ScreenRebirth",
                    true
                }
            };
        UIManager.ShowModal("ModalMonsterInformation", nextData, delegate(Dictionary<string, object> x)
        {
            // Cleared before the volume reset so that Update stops forcing the rebirth volume
            // back.
            m_isVolAdjustment = false;
            //進化BGMからモーダルに遷移する際に、音量を戻す
            GameSoundManager.Instance.setBgmNextVol(1.0f);

            //モーダルを閉じたらモンスター管理画面に遷移
            Dictionary<string, object> nextScreenData = new Dictionary<string, object>()
            {
                {
                    "userMonsterData",
                    userMonster.data
                }
            };
            // Passes the rebirth target's data, not the monster this screen was opened with.
            UIManager.ChangeScreen("ScreenMonsterManage", nextScreenData);
        }, false);
    }

    /// <summary>
    /// Swaps the main image from the original monster to the rebirth target.
    /// </summary>
    public void ChangeMonster()
    {
        //リバース先のモンスターの画像に変更する
        MonsterManager.SetMonsterTexture(m_rebirthMonsterMstData.MonsterId, monsterTexture, null, true, false);
    }

    public void PlaySE()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_HERO_EVOLVE);
    }
    public void PlaySE_Jingle()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_HERO_EVOLVE_JINGLE);
    }
    #endregion

    public override void OnBack() {

    }

    //comparation定義
    static private Comparison<MonsterRebirthRelationTable.MonsterRebirthRelationData> dba;
}
