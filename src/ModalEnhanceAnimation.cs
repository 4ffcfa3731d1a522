/*
 * Runs the Animator-driven level-up animation after an enhancement. Initialize reads the monster
 * data before and after, the level-up count and the skip flag, shows the old monster's texture and
 * sets the Animator's LevelUpCount and IsMaxLevel parameters. Once the widget has a panel,
 * SetPanelDepths raises it and sets the depth of the background panel. The other handlers play
 * sounds, arrange the circling manas, load the level status widget or end the sequence. EndMonster
 * leads to DisplayMonsterInformation, which shows ModalMonsterInformation when both data sets are
 * present and waits for its callback, then calls EndCallback and hides.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalEnhanceAnimation : UIWindow
{
    /// <summary>
    /// Tutorial steps sent with the enhance request.
    /// </summary>
    public enum TUTORIAL_STEP
    {
        /// <summary>
        /// Its value 0 is sent as m_nTutorialStep in SaveSubTutorial.
        /// </summary>
        SOUL_STEP,
    }

    [SerializeField]
    private Animator anim = null;

    /// <summary>
    /// Found and assigned in SetPanelDepths.
    /// </summary>
    UIPanel bgPanel;


	#region Monster Texture
	/// <summary>
	/// モンスターテクスチャ.
	/// </summary>
	[Header("For MonsterTexture")]
	[SerializeField]
	private UITexture m_monsterTexture = null;
    #endregion


	#region Mana Object
	/// <summary>
	/// マナ系オブジェクト.
	/// </summary>
	[Header("マナ系")]
	[SerializeField]
    private GameObject m_circlingManasContainer = null;
	/// <summary>
	/// List order is placement order; only the first m_levelUpCount entries are shown.
	/// </summary>
	[SerializeField]
	private List<GameObject> m_circlingManas = new List<GameObject>();
	[SerializeField]
	private GameObject m_levelMaxEffect = null;
	[SerializeField]
	private List<GameObject> m_levelUpEffects = null;
	/// <summary>
	/// Initialize calls Init, which sets this to null, so SetAnimCallBack must be called after
	/// Initialize or its callback is lost.
	/// </summary>
	private Action EndCallback;
	#endregion

	private bool m_isInitialized = false;                       // 初期化フラグ
	/// <summary>
	/// Taken from the data, and forced to true once the level-up text appears.
	/// </summary>
	private bool m_canSkip = false;								// スキップ可能か
	private bool m_isLevelMax = false;                          // 最大レベルかどうか
	/// <summary>
	/// Stays 1 when "AddLevel" is missing.
	/// </summary>
	private int m_levelUpCount = 1;                             // レベルアップ数
	private monsterMasterData m_hitMMD = null;                  // 上昇キャラクターデータ
	private userMonsterData m_userMonster = null;               // レベルアップ後
	private userMonsterData m_oldUserMonster = null;            // レベルアップ前
	private WidgetLevelStatus m_levelStatus = null;
	/// <summary>
	/// Set by the ModalMonsterInformation callback; DisplayMonsterInformation polls it.
	/// </summary>
	private bool isDisplayInformation = false;                  // 詳細を表示していて、終了したのか

    /// <summary>
    /// モーダルに渡されたパラメータを使って初期化する
    /// </summary>
    /// <param name="data">パラメータ</param>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        m_userMonster = UIUtil.GetData<userMonsterData>(data, "UserMonster", null);		// 強化後データ
        m_oldUserMonster = UIUtil.GetData<userMonsterData>(data, "OldUserMonster", null);  // 強化前データ

        m_levelUpCount = 1;
        if (data != null && data.ContainsKey("AddLevel"))
        {
            // A direct cast, so the value under "AddLevel" must be a boxed int.
            m_levelUpCount = (int)data["AddLevel"];
        }

		if(data != null && data.ContainsKey("CanSkip") )
		{
			m_canSkip = (bool)data["CanSkip"];
		}
		StartCoroutine(SetPanelDepths());
		
		// Marks the window initialized and clears EndCallback.
		Init( m_oldUserMonster.MonsterId );
		
		MonsterManager.UpdateMonsterData();		// m_uiMonsters 更新
		MonsterManager.SetMonsterTexture( m_oldUserMonster.MonsterId, m_monsterTexture );

        // The "after" data decides the animator's IsMaxLevel.
        m_isLevelMax = m_userMonster.IsLevelMax;        // 最大レベルかどうか
        _setLevelUpCount(m_levelUpCount);
        _setMaxLevelFlg(m_isLevelMax);

		anim.speed = 1;
    }

    /// <summary>
    /// Returns the input id when the monster is not found; otherwise returns the found monster's id
    /// and also updates m_isLevelMax.
    /// </summary>
    private int GetMyMonsterIDFromBaseID(int _baseMonsterID)
    {
		UIMonsterData monsterData = MonsterManager.GetMonsterDataByMonsterID(_baseMonsterID);
		
		if (monsterData == null)
		{
			return _baseMonsterID;
		}
		
		m_isLevelMax = monsterData.data.IsLevelMax;
		
		return monsterData.data.MonsterId;
    }
    /// <summary>
    /// Waits until the widget belongs to a panel, raises that panel's depth by 3, then passes
    /// "Wrap/BGPanel", which must exist under this transform, to SetPanelDepthByParent with -1.
    /// </summary>
    private IEnumerator SetPanelDepths()
	{
		UIWidget w = GetComponent<UIWidget>();

		while(w.panel == null)
		{
			yield return new WaitForEndOfFrame();
		}

		w.panel.depth += 3;
		bgPanel = base.transform.FindChild("Wrap/BGPanel").GetComponent<UIPanel>();
		base.SetPanelDepthByParent(bgPanel, -1);
	}
    

    void Start()
    {
		StartCoroutine( WaitForInit() );
    }
	/// <summary>
	/// Only polls m_isInitialized and does nothing after it.
	/// </summary>
	IEnumerator WaitForInit()
	{
		while (!m_isInitialized)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	public void SetAnimCallBack( Action callback )
	{
		EndCallback = callback;
	}

    private void Init(int monsterId, Action callback = null)
    {
        EndCallback = callback;
		m_isInitialized = true;
    }

  


	/// <summary>
	/// 最大レベルかどうか.
	/// </summary>
	/// <param name="isMaxLevel">If set to <c>true</c> is max level.</param>
    void _setMaxLevelFlg(bool isMaxLevel)
    {
        anim.SetBool("IsMaxLevel", isMaxLevel);
    }

	/// <summary>
	/// レベルアップ回数.
	/// </summary>
	/// <param name="levelUpCount">Level up count.</param>
    void _setLevelUpCount(int levelUpCount)
    {
        anim.SetInteger("LevelUpCount", levelUpCount);
    }

    void _setRestartTrigger()
    {
        anim.SetTrigger("Restart");
    }

    public void OnPress()
    {
		// Presses do nothing until skipping is allowed.
		if (!m_canSkip)
		{
			return;
		}

        anim.SetTrigger("Press");
    }

	
	void ManaFlow()
	{
	}

	/// <summary>
	/// マナ召喚開始
	/// </summary>
	void LevelUpStart()
	{
		ShowCirclingManas();
	}
    /// <summary>
    /// 計算したマナを表示する
    /// </summary>
    void ShowCirclingManas()
    {
        int levelUp = m_levelUpCount;
        int manaSize = m_circlingManas.Count;
        // Clamped to the number of manas, so a count of 12 with 8 manas places 8.
        if (levelUp > manaSize)
        {
            levelUp = manaSize;
        }

        float radius = 320;
        // Degrees between manas: five manas are 72° apart on a circle of radius 320, starting at
        // 0°. A count of 0 gives an infinite step, but then no mana is placed.
        float deg2rad = (360f / levelUp);
        // Uses the unclamped count between manaSize and 98: with 8 manas, a count of 53 gives (53
        // - 8) * (0.5 / 90) + 1 = 1.25, at most 8 gives 1.0, and 98 or more gives 1.5.
        float scale = CalcFactor(m_levelUpCount, manaSize, 98, 1.0f, 1.5f);
        for (int i = 0; i < levelUp; i++)
        {
			if (null == m_circlingManas[i])
			{
				continue;
			}
            float rad = i * deg2rad * Mathf.Deg2Rad;
            m_circlingManas[i].transform.localPosition = new Vector3(radius * Mathf.Cos(rad), radius * Mathf.Sin(rad), 0);
            // Multiplies the current localScale rather than setting it.
            m_circlingManas[i].transform.localScale *= scale;
            m_circlingManas[i].SetActive(true);
        }
        for (int i = levelUp; i < manaSize; i++)
        {
			if (null == m_circlingManas[i])
			{
				continue;
			}
            m_circlingManas[i].SetActive(false);
        }
    }

    /// <summary>
    /// Linear interpolation of val from [min, max] to [minFactor, maxFactor], clamped at both ends;
    /// val 0 returns 0 before the min check.
    /// </summary>
    private float CalcFactor(int val, int min, int max, float minFactor, float maxFactor)
    {
        if (val == 0)
        {
            return 0;
        }
        if (val <= min)
        {
            return minFactor;
        }
        if (val >= max)
        {
            return maxFactor;
        }
        float scale = (maxFactor - minFactor) / (max - min);
        return (val - min) * scale + minFactor;
    }

    private void ShowLevelMaxEffect()
    {
        if (null == m_levelMaxEffect)
		{
            return;
		}

        m_levelMaxEffect.SetActive(true);
    }
    private void HideLevelMaxEffect()
    {
		if (null == m_levelMaxEffect)
		{
			return;
		}

        m_levelMaxEffect.SetActive(false);
    }
	
    void EndMonster()
    {
        EndAnimation();
		anim.speed = 1;		// Animationのステートがリセットされないので、戻しておく
    }
    
	void EndMana()
    {
    }

    void EndAnimation()
    {
		StartCoroutine(DisplayMonsterInformation());
    }

	/// <summary>
	/// Runs EndCallback, if set, and then hides this window.
	/// </summary>
	void Destroy()
	{
		if (EndCallback != null)
		{
			EndCallback();
		}
		Hide();
	}

	IEnumerator DisplayMonsterInformation()
	{
		isDisplayInformation = false;
		var modalParam = new Dictionary<string, object>();
		// If either monster data is missing, no information modal is shown and the window ends at
		// once.
		if (m_userMonster != null && m_oldUserMonster != null)
		{
			modalParam.Add("monster:userMonsterData", this.m_userMonster);
            modalParam.Add("OldUserMonster", this.m_oldUserMonster);
            modalParam.Add("MonsterBaseId", this.m_userMonster.MonsterId);
			modalParam.Add("AnimationMode", ModalMonsterInformation.MIAnimationMode.LEVELUP);
			UIManager.ShowModal("ModalMonsterInformation", modalParam, (res) =>
			{
				isDisplayInformation = true;
			});
			while (!isDisplayInformation)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		Destroy();
	}

    // 強化チュートリアル用。ステップ保存と解放モンスター付与
    void SaveSubTutorial()
    {
        // Saves the sub-tutorial step locally and reserves a TUTORIAL_SET_STEP API call with step
        // 0.
        DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.Soul);
		APIAccessParameter param = new APIAccessParameter();
		param.m_nTutorialStep = (int)TUTORIAL_STEP.SOUL_STEP;
		APIAgent.Instance.ReserveAccess(APIAccessId.ID.TUTORIAL_SET_STEP, param, null, null, null);
    }



    /// <summary>
	/// 吸収対象の素材が左右どちらかに流れていく時の効果音
	/// </summary>
    void SE_ManaFall()
	{
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_FALL);
    }

	/// <summary>
	/// 強化元のモンスターの中に吸い込まれていく時の効果音
	/// </summary>
    void SE_ManaIn()
	{
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_IN);
    }

	/// <summary>
	/// レベルアップ時の音１
	/// </summary>
    void SE_LevelUp1()
	{
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_GROW_1);
    }

	/// <summary>
	/// レベルアップ時の音２
	/// </summary>
    void SE_LevelUp2()
	{
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_GROW_2);
    }

	/// <summary>
	/// レベルアップ時の音３
	/// </summary>
    void SE_LevelUp3()
	{
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_GROW_3);
    }

	/// <summary>
	/// レベルアップ時の音４
	/// </summary>
    void SE_LevelUp4()
	{
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_GROW_4);
    }

	/// <summary>
	/// レベルアップ文字が出た際の音
	/// </summary>
    void SE_LevelUpText()
    {
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_UP_TEXT);

        // The status widget gets the same before and after data that this window received.
        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add("UserMonster", m_userMonster);
        args.Add("OldUserMonster", m_oldUserMonster);
        UIBase widget = UIManager.LoadCommonWidget("WidgetLevelStatus", args, base.transform);
		if (widget != null)
		{
        m_levelStatus = widget.GetComponent<WidgetLevelStatus>();
		}
		if (m_levelStatus != null)
		{
			m_levelStatus.StartAnimation(0.8f);
		}
		// From here on, OnPress can skip even when "CanSkip" was false.
		m_canSkip = true;
    }
    
	/// <summary>
	/// レベルマックスの音
	/// </summary>
    void SE_LevelMax()
	{
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_MAX);
    }

	/// <summary>
	/// プルプルする音
	/// </summary>
    void SE_Jiggle()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_JIGGLE, false, true);
    }
}
