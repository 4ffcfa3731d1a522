/*
 * Runs the party's side of each battle turn as frame-stepped state machines: attacking after the
 * puzzle, countering the enemy that just attacked, and applying board cores at the end of the
 * enemies' turn. Each handler is called repeatedly, does one step of its switch per call, and
 * returns false until it reaches END. At END it resets its own sequence to INIT, so the next call
 * starts over. Damage is first collected on the targets and only applied to enemy HP in a later
 * step, through enemyDamageHit. Timed steps load m_seqEffectWait and then poll waitSeqEffect until
 * it returns true.
 */
using UnityEngine;

// battleMain's player-side turn states: the party's attack after the puzzle (PLAYER_TERN), the
// party's counters after an enemy's attack (PLAYER_COUNTER) and the cores' effects at the end of
// the enemies' turn (ENEMY_CORE_EFFECT, PLAYER_CORE_EFFECT). Each handler steps its own sequence
// and returns true when done, leaving its sequence at INIT for the next time.
public partial class battleMain : MonoBehaviour
{
	private _SEQ_PLAYER_ATTACK m_seqPlayerAttack;
	private _SEQ_PLAYER_COUNTER m_seqPlayerCounter;
	/// <summary>
	/// The enemy and player core sequences use the same enum but keep separate state, so running
	/// one never moves the other's step.
	/// </summary>
	private _SEQ_PLAYER_CORE_EFFECT m_seqEnemyCoreEffect;
	private _SEQ_PLAYER_CORE_EFFECT m_seqPlayerCoreEffect;

	/// <summary>
	/// -1 means no unit yet; the scan loops start at this value + 1, so -1 makes them start from
	/// index 0.
	/// </summary>
	private int m_playerAttackUnit = -1;		// 行動中のユニット
	private int m_playerAttackTarget = -1;		// 攻撃対象
	/// <summary>
	/// Loaded from the unit's attackNum, with a minimum of 1, and decremented once per hit.
	/// </summary>
	private int m_playerAttackCount;			// 残り攻撃回数
	/// <summary>
	/// Set by an action skill or a normal attack. At the end it decides whether to wait for effects
	/// and apply damage, or to skip straight to END_CHECK.
	/// </summary>
	private bool m_playerAttackHit;				// このターンに攻撃した
	private int m_playerCounterUnit = -1;		// スキルカウンターのユニット
	/// <summary>
	/// If no counter of any kind landed, the damage and death steps are skipped.
	/// </summary>
	private bool m_playerCounterHit;			// カウンターで攻撃した

	/**************************************************************
	 * プレイヤーの攻撃
	 **************************************************************/

	// パズルの後: 発動したスキル、次にコマを消したユニットの通常攻撃、最後にダメージの反映
	private bool playerAttackMain()
	{
		switch (m_seqPlayerAttack)
		{
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_INIT:
				m_playerAttackUnit = -1;
				m_playerAttackHit = false;
				// 行動するユニットがいなければ攻撃しない(行動しないユニットは行動済みになる)
				if (!checkUnitAttack(ref turnBattlePlayer))
				{
					m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_END_CHECK;
					break;
				}
				for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
				{
					// Every unit is reset to one hit before setAbilityAttack runs, so abilities
					// can raise the count for this turn.
					turnBattlePlayer.unitData[i].attackNum = 1;
					setAbilityAttack(ref turnBattlePlayer, i);
				}
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_SKILL_CHECK;
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_SKILL_CHECK:
				// The default next step is set before the scan, so if no further unit has a usable
				// skill, the sequence moves on to normal attacks.
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_ATTACK_UPDATE;
				// Resumes after the last unit that used a skill, so each unit's skill is
				// considered at most once per turn.
				for (int i = m_playerAttackUnit + 1; i < turnBattlePlayer.unitData.Length; i++)
				{
					gb2PlayerUnit unit = turnBattlePlayer.unitData[i];
					if (unit.checkDead() || !unit.skillData.actionSkillTrigger)
					{
						continue;
					}
					// The trigger is cleared before the availability check, so a triggered skill
					// that cannot be used is dropped rather than retried.
					unit.skillData.actionSkillTrigger = false;
					if (!unit.actionSkillTriggeringPossible || !checkAvailableSkill(ref turnBattlePlayer, i, unit.skillData.actionSkillSelect))
					{
						continue;
					}
					m_playerAttackUnit = i;
					m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_SKILL;
					break;
				}
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_SKILL:
				useActionSkill(m_playerAttackUnit);
				m_playerAttackHit = true;
				// After the skill effect finishes, SKILL_WAIT returns to SKILL_CHECK to look for
				// the next triggered unit.
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_SKILL_WAIT;
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_SKILL_WAIT:
				if (waitSeqEffect())
				{
					m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_SKILL_CHECK;
				}
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_ATTACK_UPDATE:
				// 攻撃力上昇の表示を消して通常攻撃へ
				for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
				{
					setAttackUpLabel(i, false);
				}
				// Resets the cursor so the normal-attack scan starts again from unit 0.
				m_playerAttackUnit = -1;
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_UNIT_ATTACK_INIT;
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_UNIT_ATTACK_INIT:
				// 全員の攻撃が終わったら演出を待ってダメージの反映へ
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPlayerAttack = m_playerAttackHit ? _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_EFFECT : _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_END_CHECK;
				for (int i = m_playerAttackUnit + 1; i < turnBattlePlayer.unitData.Length; i++)
				{
					if (!checkUnitNormalAttack(turnBattlePlayer.unitData[i]))
					{
						continue;
					}
					m_playerAttackUnit = i;
					// For example, attackNum 3 gives three rounds of UNIT_ATTACK_SET and
					// UNIT_ATTACK against a target chosen fresh each time; attackNum 0 still gives
					// one hit.
					m_playerAttackCount = turnBattlePlayer.unitData[i].attackNum > 0 ? turnBattlePlayer.unitData[i].attackNum : 1;
					m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_UNIT_ATTACK_SET;
					break;
				}
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_UNIT_ATTACK_SET:
				// The target is picked again on every hit, so follow-up hits move to another enemy
				// when the first one's pending damage already covers its HP.
				m_playerAttackTarget = getPlayerAttackTarget();
				if (m_playerAttackTarget == -1)
				{
					// 攻撃できる相手がいない
					turnBattlePlayer.unitData[m_playerAttackUnit].setActionEnd();
					m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_UNIT_ATTACK_INIT;
					break;
				}
				if (checkEnemyPlayerBattle())
				{
					// In battles against an enemy player, the chosen target is also recorded on
					// that side.
					setPlayerAttackTarget(ref turnBattleEnemyPlayer, m_playerAttackTarget);
				}
				unitNormalAttack(m_playerAttackUnit, m_playerAttackTarget);
				// Set even when unitNormalAttack returns early on invalid damage, so the EFFECT
				// and damage steps still run.
				m_playerAttackHit = true;
				m_playerAttackCount--;
				// attackBreathInterval spaces the hits of multi-hit units.
				m_seqEffectWait = attackBreathInterval;
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_UNIT_ATTACK;
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_UNIT_ATTACK:
				if (waitSeqEffect())
				{
					// With hits left, the same unit attacks again; otherwise it is marked as done
					// and the scan goes on from the next index.
					if (m_playerAttackCount > 0)
					{
						m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_UNIT_ATTACK_SET;
					}
					else
					{
						turnBattlePlayer.unitData[m_playerAttackUnit].setActionEnd();
						m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_UNIT_ATTACK_INIT;
					}
				}
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_EFFECT:
				if (waitSeqEffect())
				{
					m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_ENEMY_DAMAGE;
				}
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_ENEMY_DAMAGE:
				// たまったダメージを敵のHPに反映する(倒れた敵は倒れるアニメーションへ)
				if (!checkEnemyPlayerBattle())
				{
					enemyDamageHit();
				}
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_ENEMY_DEAD_CHECK;
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_ENEMY_DEAD_CHECK:
				// 倒れるアニメーションの終了待ち
				if (checkEnemyState(gb2Enemy._ENEMY_STATE._ENEMY_STATE_DEAD) == 0)
				{
					m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_ENEMY_DEAD_END;
				}
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_ENEMY_DEAD_END:
				// 倒れ終わった敵の表示を片付けてリストから外す(残すと次の攻撃のenemyDamageHitが片付いた敵をもう一度倒す)
				for (int i = enemyList.Count - 1; i >= 0; i--)
				{
					if (enemyList[i].state == gb2Enemy._ENEMY_STATE._ENEMY_STATE_NONE && enemyList[i].hp <= 0 && enemyList[i].enemyPrefab != null)
					{
						enemyDelete(i);
						enemyList.RemoveAt(i);
					}
				}
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_END_CHECK;
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_END_CHECK:
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_END;
				break;
			case _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_END:
				for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
				{
					// Attack-up bonuses only last for this attack phase.
					turnBattlePlayer.unitData[i].clearAttackUpPercent();
				}
				m_bfDropFlg = false;
				m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_INIT;
				return true;
		}
		return false;
	}

	// 通常攻撃するか(生きていて行動前で、自分の色か相棒の色のコマを消した・狂戦士)
	private bool checkUnitNormalAttack(gb2PlayerUnit _unit)
	{
		if (_unit.checkDead() || _unit.actionEnd)
		{
			return false;
		}
		// Clearing puzzle pieces of the unit's own colour or its partner's colour is enough.
		// Otherwise abilityBerserk needs pieces of some other colour, and abilityBerserkTrue
		// attacks with no pieces at all.
		if (_unit.attackPzl > 0 || _unit.subAttackPzl > 0)
		{
			return true;
		}
		if (_unit.skillData.abilityBerserk)
		{
			return _unit.anotherAttackPzl > 0;
		}
		return _unit.skillData.abilityBerserkTrue;
	}

	// 攻撃対象(指定した相手が生きていればその相手、いなければ生きている相手から1体)
	private int getPlayerAttackTarget()
	{
		if (checkEnemyPlayerBattle())
		{
			// Against an enemy player, only a live unit marked as the target is taken here; if
			// there is none, a random live enemy is chosen.
			for (int i = 0; i < BattleEnemyPlayer.unitData.Length; i++)
			{
				if (BattleEnemyPlayer.unitData[i].attackTarget && checkEnemyLive(i))
				{
					return i;
				}
			}
		}
		else
		{
			for (int i = 0; i < enemyList.Count; i++)
			{
				// A marked target is only kept while checkEnemyTotalDamageLive holds for it, which
				// keeps normal hits from piling onto an enemy whose pending damage may already
				// finish it.
				if (enemyList[i].attackTarget && checkEnemyLive(i) && enemyList[i].checkEnemyTotalDamageLive())
				{
					return i;
				}
			}
			// まだ倒れていない敵を優先する
			for (int i = 0; i < enemyList.Count; i++)
			{
				if (checkEnemyLive(i) && enemyList[i].checkEnemyTotalDamageLive())
				{
					return i;
				}
			}
		}
		// The result can be -1; UNIT_ATTACK_SET treats -1 as having no target.
		return getRandomLiveEnemy();
	}

	// 通常攻撃: 攻撃力(コンボの上昇込み)に通常攻撃アップを足し、属性の相性を掛けて与える
	private void unitNormalAttack(int _unit, int _target)
	{
		gb2PlayerUnit unit = turnBattlePlayer.unitData[_unit];
		// Worked case: attack 1000 plus getSkillParam(1000, normalAttackUp) when that ability is
		// above zero; getUnitSkillDamage then applies the target's modifiers.
		int damage = unit.getAttackPower();
		int normalAttackUp = getAbilityNormalAttackUp(ref turnBattlePlayer, _unit);
		if (normalAttackUp > 0)
		{
			damage += getSkillParam(damage, normalAttackUp);
		}
		if (checkDamageInvalid(_unit, _target))
		{
			// If the damage is invalid, no score, damage or hit sound is recorded, but the caller
			// still counts the hit.
			return;
		}
		// 最大ダメージのスコアは通常攻撃をスキルID 0として数える
		setScoreUnitAttackInfo(_unit, 0);
		setEnemyDamage(_unit, _target, getUnitSkillDamage(_unit, _target, damage), 1, true);
		updateScoreUnitAttack();
		setAttackHitSe(_unit);
	}

	/**************************************************************
	 * カウンター(敵の攻撃を受けた後)
	 **************************************************************/

	// 状態異常カウンター、反撃、スキルカウンター、パーティカウンターの順に、攻撃してきた敵へ返す
	private bool playerCounterMain()
	{
		switch (m_seqPlayerCounter)
		{
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_INIT:
				m_playerCounterHit = false;
				// Each later stage checks again that actEnemy is alive and skips itself if it is
				// not.
				m_seqPlayerCounter = checkAbnormalStateCounter(ref turnBattlePlayer) ? _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_ABNORMAL_STATE_INIT : _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_DAMAGE_INIT;
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_ABNORMAL_STATE_INIT:
				if (checkEnemyLive(actEnemy) && enemyAbnormalStateCounter(ref turnBattlePlayer, actEnemy))
				{
					m_seqEffectWait = SEQ_EFFECT_WAIT;
					m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_ABNORMAL_STATE;
				}
				else
				{
					m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_DAMAGE_INIT;
				}
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_ABNORMAL_STATE:
				if (waitSeqEffect())
				{
					m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_DAMAGE_INIT;
				}
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_DAMAGE_INIT:
				m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_SKILL_INIT;
				// Both this step and SKILL_INIT set their next state before any early break, so a
				// skipped stage falls through to the following one.
				if (!checkEnemyLive(actEnemy) || !checkAttackCounter(ref turnBattlePlayer))
				{
					break;
				}
				// 反撃: 攻撃を受けたユニットが、攻撃力の効果値%で攻撃してきた敵に返す(1ターンに1回)
				for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
				{
					if (!checkUnitAttackCounter(ref turnBattlePlayer, i))
					{
						continue;
					}
					gb2PlayerUnit unit = turnBattlePlayer.unitData[i];
					enemyDamageCounter(actEnemy, getSkillParam(unit.getAttackPower(), unit.skillData.getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ATTACK_COUNTER)));
					// Marks this unit's counter as used after it is applied.
					unit.skillData.abilityUseAttackCounter = true;
					m_playerCounterHit = true;
				}
				// This wait runs even when no unit qualified.
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_DAMAGE;
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_DAMAGE:
				if (waitSeqEffect())
				{
					m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_SKILL_INIT;
				}
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_SKILL_INIT:
				m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_PARTY;
				if (!checkEnemyLive(actEnemy) || !checkSkillCounter(ref turnBattlePlayer))
				{
					break;
				}
				// Only one skill counter is started per pass. SKILL_WAIT then returns here, and
				// the scan starts again from index 0.
				for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
				{
					if (!checkUnitSkillCounter(ref turnBattlePlayer, i))
					{
						continue;
					}
					// スキルカウンターは1ターンに1回、ラストスキルは倒れた時の1回だけ
					setUnitSkillCounterData(i, actEnemy);
					if (turnBattlePlayer.unitData[i].skillData.abilityLastSkill)
					{
						turnBattlePlayer.unitData[i].skillData.abilityUseLastSkill = true;
					}
					else
					{
						turnBattlePlayer.unitData[i].skillData.abilityUseSkillCounter = true;
					}
					m_playerCounterUnit = i;
					m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_SKILL;
					break;
				}
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_SKILL:
				{
					gb2PlayerUnitSkillData skill = turnBattlePlayer.unitData[m_playerCounterUnit].skillData;
					useActionSkillEffect(m_playerCounterUnit, skill.actionSkillSelect, actEnemy);
					m_playerCounterHit = true;
					m_seqEffectWait = SEQ_EFFECT_WAIT;
					m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_SKILL_WAIT;
				}
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_SKILL_WAIT:
				if (waitSeqEffect())
				{
					// カウンターの前に選んでいたスキルに戻す
					gb2PlayerUnitSkillData skill = turnBattlePlayer.unitData[m_playerCounterUnit].skillData;
					int select = skill.actionSkillSelect;
					// Restores the skill that was selected before the counter swapped it in, and
					// clears abilitySkillCounter for that unit.
					skill.actionSkillSelect = skill.abilitySkillCounterBackUpSkillSelect;
					skill.abilitySkillCounter = false;
					// スキルの間に後ろへ下げた敵の表示順を戻す
					if (!skill.checkSkillTypeChangeColor(select, true))
					{
						if (checkEnemyPlayerBattle())
						{
							for (int i = 0; i < battleEnemyPlayer.unitData.Length; i++)
							{
								battleEnemyPlayer.unitData[i].addDepth(0);
							}
						}
						else
						{
							for (int i = 0; i < enemyList.Count; i++)
							{
								enemyList[i].addDepth(0);
							}
						}
					}
					// Removes this unit's pending skill entries so they are not processed a second
					// time.
					battleSkillDataList.RemoveAll(data => data.m_unit == m_playerCounterUnit);
					m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_SKILL_INIT;
				}
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_PARTY:
				m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_ENEMY_DAMAGE_INIT;
				// Starts from a zero wait, so that when this stage is skipped, ENEMY_DAMAGE_INIT
				// does not wait on a leftover value.
				m_seqEffectWait = 0.0f;
				if (!checkEnemyLive(actEnemy) || !checkPartyCounter(ref turnBattlePlayer))
				{
					break;
				}
				// パーティカウンター: 対象の属性・種族の仲間が、アビリティの効果値%の攻撃力で返す
				for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
				{
					if (!checkUnitPartyCounter(ref turnBattlePlayer, i))
					{
						continue;
					}
					// The percentage comes from the triggering unit i, but it is applied to the
					// attack power of each marked member j.
					int point = turnBattlePlayer.unitData[i].skillData.getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_PARTY_COUNTER);
					if (!setUnitPartyCounterData(i, actEnemy))
					{
						continue;
					}
					for (int j = 0; j < turnBattlePlayer.unitData.Length; j++)
					{
						// setUnitPartyCounterData appears to mark the members that take part. Each
						// flag is cleared after its hit, so a later triggering unit does not count
						// the same member again.
						if (turnBattlePlayer.unitData[j].skillData.abilityPartyCounter)
						{
							enemyDamageCounter(actEnemy, getSkillParam(turnBattlePlayer.unitData[j].getAttackPower(), point));
							turnBattlePlayer.unitData[j].skillData.abilityPartyCounter = false;
							m_playerCounterHit = true;
						}
					}
				}
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_ENEMY_DAMAGE_INIT:
				// パーティカウンターの演出を待ってから、たまったダメージを敵のHPに反映する
				if (!waitSeqEffect())
				{
					break;
				}
				// If nothing countered, the sequence ends without applying damage or waiting for
				// deaths.
				if (!m_playerCounterHit)
				{
					m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_END;
					break;
				}
				if (!checkEnemyPlayerBattle())
				{
					enemyDamageHit();
				}
				m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_ENEMY_DAMAGE;
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_ENEMY_DAMAGE:
				// 倒れるアニメーションの終了待ち
				if (checkEnemyState(gb2Enemy._ENEMY_STATE._ENEMY_STATE_DEAD) == 0)
				{
					m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_END;
				}
				break;
			case _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_END:
				m_seqPlayerCounter = _SEQ_PLAYER_COUNTER._SEQ_PLAYER_COUNTER_INIT;
				return true;
		}
		return false;
	}

	/**************************************************************
	 * コアの効果(敵のターンの終わり)
	 **************************************************************/

	// 敵のコア: 盤面のコアの数を敵に反映し、回復コアの効果値%だけ持ち主の敵を回復する
	private bool enemyCoreEffectMain()
	{
		switch (m_seqEnemyCoreEffect)
		{
			case _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_INIT:
				// Updates the enemies' core state from the board before any healing.
				updateEnemyCore();
				m_seqEnemyCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_HEAL_INIT;
				break;
			case _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_HEAL_INIT:
				m_seqEnemyCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_END;
				// Core healing only applies to enemyList battles; enemy-player battles go straight
				// to END.
				if (checkEnemyPlayerBattle())
				{
					break;
				}
				for (int i = 0; i < enemyList.Count; i++)
				{
					if (enemyList[i].coreHealNum <= 0 || !checkEnemyLive(i))
					{
						continue;
					}
					// Each live enemy that has heal cores recovers getSkillParam(maxHp, point),
					// where point is the sum of its own heal cores on the board. For example, two
					// of its cores worth 10 and 5 give a point of 15.
					enemyList[i].hpRecover(getSkillParam(enemyList[i].maxHp, getBoardCorePoint(gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL, i, false)));
					enemyList[i].updateHealEffect();
					// All healed enemies share a single effect wait, which is loaded again for
					// each one.
					m_seqEffectWait = SEQ_EFFECT_WAIT;
					m_seqEnemyCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_HEAL;
				}
				break;
			case _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_HEAL:
				if (waitSeqEffect())
				{
					m_seqEnemyCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_END;
				}
				break;
			case _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_END:
				m_seqEnemyCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_INIT;
				return true;
		}
		return false;
	}

	// プレイヤーのコア: 盤面のコアを数え、回復コアの効果値%だけパーティを回復する
	private bool playerCoreEffectMain()
	{
		switch (m_seqPlayerCoreEffect)
		{
			case _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_INIT:
				updatePlayerCore(ref turnBattlePlayer);
				m_seqPlayerCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_HEAL_INIT;
				break;
			case _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_HEAL_INIT:
				{
					// Sums only the heal cores that belong to this side's playerFlag; the -1 enemy
					// id is not used for player cores.
					int point = getBoardCorePoint(gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_HEAL, -1, turnBattlePlayer.playerFlag);
					if (point > 0)
					{
						unitActionSkillRatioRecover(ref turnBattlePlayer, 0, point, false, 1);
						m_seqEffectWait = SEQ_EFFECT_WAIT;
						m_seqPlayerCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_HEAL;
					}
					else
					{
						// With no heal cores on the board, the step skips the heal and its wait
						// and goes straight to END.
						m_seqPlayerCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_END;
					}
				}
				break;
			case _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_HEAL:
				if (waitSeqEffect())
				{
					m_seqPlayerCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_END;
				}
				break;
			case _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_END:
				m_seqPlayerCoreEffect = _SEQ_PLAYER_CORE_EFFECT._SEQ_PLAYER_CORE_EFFECT_INIT;
				return true;
		}
		return false;
	}

	// 盤面にある指定の種類のコアの効果値の合計(敵のコアは_enemyの物、プレイヤーのコアは_playerの物)
	private int getBoardCorePoint(gb2Puzzle._PZL_TYPE _type, int _enemy, bool _player)
	{
		int point = 0;
		for (int x = 0; x < pzlMas.Length; x++)
		{
			for (int y = 0; y < pzlMas[x].Length; y++)
			{
				int p = pzlMas[x][y].pzl;
				// An empty cell holds -1 and is skipped before pzl is indexed.
				if (p == -1 || pzl[p].type != _type)
				{
					continue;
				}
				// checkEnemyCore(_type) decides whether ownership is matched by coreEnemyId or by
				// corePlayerFlag, so only one of _enemy and _player matters for each call.
				if (checkEnemyCore(_type) ? pzl[p].coreEnemyId == _enemy : pzl[p].corePlayerFlag == _player)
				{
					point += pzl[p].corePoint;
				}
			}
		}
		return point;
	}
}
