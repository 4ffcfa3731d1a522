/*
 * Animates a monster's level, HP and attack rising from an old snapshot to a new one, using labels
 * and stacked progress bars scaled against the largest HP and attack any monster can have.
 * Initialize reads both snapshots from the data dictionary, works out the soul and ability bonuses
 * and the fixed bars, then draws the starting state. StartAnimation then runs a coroutine that
 * steps the shown level upward over time and redraws through UpdateStatus at each step. All three
 * share the two snapshots and the soul totals, so Initialize must receive both snapshots before
 * StartAnimation is called.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WidgetLevelStatus : UICommonWidget
{
	[SerializeField]
	private UILabel HP_TITLE_LABEL;
	[SerializeField]
	private UILabel HP_LABEL;
	[SerializeField]
	private UIProgressBar m_monsterNowHPBar;
	[SerializeField]
	private UIProgressBar m_monsterPlusHPBar;
	// ソウルバースト分のバー表示.
	[SerializeField]
	private UIProgressBar m_monsterSoulHPBar;
	[SerializeField]
	private UIProgressBar m_monsterMaxHPBar;

	[SerializeField]
	private UILabel ATK_TITLE_LABEL;
	[SerializeField]
	private UILabel ATK_LABEL;
	[SerializeField]
	private UILabel m_plusHpEnhanceLabel;
	[SerializeField]
	private UILabel HP_ENHANCE_LABEL;
	[SerializeField]
	private UILabel m_plusAtkEnhanceLabel;
	[SerializeField]
	private UILabel ATK_ENHANCE_LABEL;
	[SerializeField]
	private UIProgressBar m_monsterNowAtkBar;
	[SerializeField]
	private UIProgressBar m_monsterPlusAtkBar;
	// ソウルバースト分のバー表示.
	[SerializeField]
	private UIProgressBar m_monsterSoulAtkBar;
	[SerializeField]
	private UIProgressBar m_monsterMaxAtkBar;
	
	[SerializeField]
	private UILabel LV_TITLE_LABEL;
	[SerializeField]
	private UILabel LV_LABEL;
	[SerializeField]
	private UILabel LV_MAX_LABEL;

	private userMonsterData				m_userMonster		= null;
	private userMonsterData				m_oldUserMonster	= null;
	private monsterMasterData			m_monsterData		= null;
	private int							m_soulHP			= 0;
	private int     					m_soulAtk			= 0;
	private System.Action				CallbackAction		= null;

	public WidgetLevelStatus()
	{}

	/**
	* 初期化.
	*/
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// Clear the gain labels here, because the first UpdateStatus call passes isPlus false and
		// leaves them untouched.
		m_plusHpEnhanceLabel.text = string.Empty;
		m_plusAtkEnhanceLabel.text = string.Empty;

		m_userMonster = UIUtil.GetData<userMonsterData>(data, "UserMonster", null);
		m_oldUserMonster = UIUtil.GetData<userMonsterData>(data, "OldUserMonster", null);

		// If either snapshot is missing, no label or bar value is set.
		if (m_userMonster != null && m_oldUserMonster != null) {
			// The level text starts at the old level, e.g. "12/50".
			LV_LABEL.text = m_oldUserMonster.Level.ToString()+"/"+m_oldUserMonster.LevelMax.ToString();
			LV_MAX_LABEL.gameObject.SetActive(false);

			m_monsterData = masterDataManager.Instance.getMonsterMasterData(m_userMonster.MonsterId);

			var nowHp = CalcMonster.CalcHp(m_oldUserMonster.MonsterId, m_oldUserMonster.Level);
			// The HP bonus on top of level growth is the sum of: the soul rise for the old
			// snapshot's Souls, the base ability, the first secret ability if it is unlocked on
			// the new monster, the rebirth ability, and the soul-burst ability for that soul
			// count. The third argument is 1 here and 2 in the matching attack sum below.
			m_soulHP = masterDataManager.Instance.getRiseHp(m_oldUserMonster.Souls, m_oldUserMonster.MonsterId);
			m_soulHP += MonsterManager.GetAbilityStetasUpValue(m_monsterData.MonsterId, m_monsterData.AbilityId, 1, false);
			if (MonsterManager.IsAbilityUnlocked(m_userMonster, m_monsterData.SecretAbilityId1)) {
				m_soulHP += MonsterManager.GetAbilityStetasUpValue(m_monsterData.MonsterId, m_monsterData.SecretAbilityId1, 1, false);
			}
			m_soulHP += MonsterManager.GetAbilityStetasUpValue(m_monsterData.MonsterId, m_monsterData.RebirthAbilityId, 1, false);
			// ソウルバーストで追加されるアビリティ
			var abilityData = MasterDataAssets.GetSoulAbilityRecord(m_monsterData.SoulAbilityGroupId, m_oldUserMonster.Souls);
			if (abilityData != null) {
				m_soulHP += MonsterManager.GetAbilityStetasUpValue(m_monsterData.MonsterId, abilityData.AbilityId, 1, false);
			}
			HP_ENHANCE_LABEL.text = m_soulHP.ToString();
			// The attack bonus is built from the same sources as the HP bonus, passing 2 instead
			// of 1.
			var nowAtk = CalcMonster.CalcAttack(m_oldUserMonster.MonsterId, m_oldUserMonster.Level);
			m_soulAtk = masterDataManager.Instance.getRiseAttack(m_oldUserMonster.Souls, m_oldUserMonster.MonsterId);
			m_soulAtk += MonsterManager.GetAbilityStetasUpValue(m_monsterData.MonsterId,  m_monsterData.AbilityId, 2, false);
			if (MonsterManager.IsAbilityUnlocked(m_userMonster, m_monsterData.SecretAbilityId1)) {
				m_soulAtk += MonsterManager.GetAbilityStetasUpValue(m_monsterData.MonsterId, m_monsterData.SecretAbilityId1, 2, false);
			}
			m_soulAtk += MonsterManager.GetAbilityStetasUpValue(m_monsterData.MonsterId, m_monsterData.RebirthAbilityId, 2, false);
			// ソウルバーストで追加されるアビリティ
			abilityData = MasterDataAssets.GetSoulAbilityRecord(m_monsterData.SoulAbilityGroupId, m_oldUserMonster.Souls);
			if (abilityData != null) {
				m_soulAtk += MonsterManager.GetAbilityStetasUpValue(m_monsterData.MonsterId, abilityData.AbilityId, 2, false);
			}
			ATK_ENHANCE_LABEL.text = m_soulAtk.ToString();

			// Each bar value is a fraction of the all-monster maximum, e.g. nowHp 3000 against
			// AllMonsterMaxHp 12000 gives 0.25. The now bars stay at the old level, and the max
			// bars show this monster's cap, using the new snapshot's soul-burst state.
			m_monsterNowHPBar.value = (float)nowHp/(float)Singleton<MonsterManager>.Instance.AllMonsterMaxHp;
			m_monsterMaxHPBar.value = (float)MonsterManager.GetMonsterMaxHp(m_monsterData.MonsterId, m_userMonster.IsSoulBurst)/(float)Singleton<MonsterManager>.Instance.AllMonsterMaxHp;
			m_monsterNowAtkBar.value = (float)nowAtk/(float)Singleton<MonsterManager>.Instance.AllMonsterMaxAtk;
			m_monsterMaxAtkBar.value = (float)MonsterManager.GetMonsterMaxAtk(m_monsterData.MonsterId, m_userMonster.IsSoulBurst)/(float)Singleton<MonsterManager>.Instance.AllMonsterMaxAtk;

			// Draws the old level (upLevel 0) with isPlus false, so the gain labels stay empty.
			UpdateStatus(0, false);
		}
	}

	public void StartAnimation(float waitSeconds = 0f)
	{
		StartCoroutine(BarUpdateAnimation(waitSeconds));
	}

	/**
	* バーのアップデートアニメーション.
	*/
	private IEnumerator BarUpdateAnimation(float waitSeconds = 1f)
	{
		// StartAnimation always passes its own wait, so the 1-second default here is not reached
		// through it.
		yield return new WaitForSeconds(waitSeconds);

		var addLevel = 0;
		// If the new level is not above the old one, the loop below never runs and the callback
		// fires right after the wait.
		var deffLevel = m_userMonster.Level - m_oldUserMonster.Level;
		float maxSeconds = 0.7f;
		if (m_userMonster.IsLevelMax) {
			maxSeconds = 2f;
		}
		// Levels per second are chosen so that the whole gain takes maxSeconds, e.g. 10 levels
		// over 0.7 s is about 14.3 per second. Reaching the level cap stretches the animation to 2
		// s.
		var deltaLevel = deffLevel / maxSeconds;
        var addValue = 0f;

		while (m_oldUserMonster.Level + addLevel < m_userMonster.Level) {
			yield return new WaitForEndOfFrame();

            // Fractional progress builds up in addValue, and truncating it gives the whole levels
            // gained so far. Frames before the first whole level are skipped.
            addValue += deltaLevel * Time.deltaTime;
            addLevel = (int)addValue;
            if (addLevel == 0)
            {
                continue;
            }

			// The clamp stops a long frame from overshooting the new level, and the clamped value
			// also ends the loop.
			if (addLevel > deffLevel) {
				addLevel = deffLevel;
			}

			UpdateStatus(addLevel);
		}

		if (CallbackAction != null) {
			CallbackAction();
		}
	}

	/**
	 * アップデートステータス
	 */
	private void UpdateStatus(int upLevel = 0, bool isPlus = true)
	{
		var level = m_oldUserMonster.Level + upLevel;
		// At the level cap the number is hidden and the MAX label is shown instead.
		if (m_oldUserMonster.LevelMax == level) {
			LV_LABEL.text = string.Empty;
			LV_MAX_LABEL.gameObject.SetActive(true);
		}
		else {
			LV_LABEL.text = level+"/"+m_oldUserMonster.LevelMax.ToString();
			LV_MAX_LABEL.gameObject.SetActive(false);
		}

		var nowHp = CalcMonster.CalcHp(m_oldUserMonster.MonsterId, level);
		var nowAtk = CalcMonster.CalcAttack(m_oldUserMonster.MonsterId, level);

		HP_LABEL.text = nowHp.ToString();
		if (isPlus) {
			// The gain is measured against the old snapshot's stored Hp, e.g. 3400 against 3000
			// shows "(+400)".
			m_plusHpEnhanceLabel.text = "(+"+(nowHp - m_oldUserMonster.Hp).ToString()+")";
		}
		// The plus bar shows the stat at the displayed level, and the soul bar stacks the fixed
		// soul bonus on top of it.
		m_monsterPlusHPBar.value = (float)nowHp/(float)Singleton<MonsterManager>.Instance.AllMonsterMaxHp;
		m_monsterSoulHPBar.value = (float)(nowHp + m_soulHP)/(float)Singleton<MonsterManager>.Instance.AllMonsterMaxHp;
		
		ATK_LABEL.text = nowAtk.ToString();
		if (isPlus) {
			m_plusAtkEnhanceLabel.text = "(+"+(nowAtk - m_oldUserMonster.Attack).ToString()+")";
		}
		m_monsterPlusAtkBar.value = (float)nowAtk/(float)Singleton<MonsterManager>.Instance.AllMonsterMaxAtk;
		m_monsterSoulAtkBar.value = (float)(nowAtk + m_soulAtk)/(float)Singleton<MonsterManager>.Instance.AllMonsterMaxAtk;
	}
}
