/*
 * The enemy turn runs as state machines stepped one call at a time, each keeping its position in
 * its own sequence field between calls. enemyTurnAttackMain and enemyAttackMain share actEnemy,
 * m_enemyAttackTarget and their sub-sequence fields: the act sequence pauses at its ATTACK step
 * while the attack sequence runs, then resumes. Damage to units starts in getEnemyAttackPower, is
 * scaled by an attribute rate, and then passes through enemyAttackUnitDamage, which applies the
 * party's increases and reductions in a fixed order.
 */
using UnityEngine;

// battleMain's enemy-side turn states: the start of the enemies' turn after the party's attack
// (ENEMY_BREAK_END), the search for the next enemy whose countdown runs out (ENEMY_TERN), its
// action (ENEMY_TERN_ATTACK) and its attack on the party (ENEMY_TERN_ATTACK_MAIN), the enemies'
// first strike before the first turn (ENEMY_FIRST_ATTACK_CHECK) and the escape of enemies whose
// escape turns run out (ENEMY_ESCAPE). Each handler steps its own sequence and returns true when
// done, leaving its sequence at INIT for the next time.
public partial class battleMain : MonoBehaviour
{
	/// <summary>
	/// Current step of enemyTurnAttackMain; it stays at ATTACK between that method's two true
	/// returns, so the next call resumes after the attack.
	/// </summary>
	private _SUB_SEQ_ENEMY_ACT m_seqEnemyAct;
	/// <summary>
	/// Current step of enemyAttackMain; enemyTurnAttackMain resets it to INIT before each attack,
	/// and enemyAttackMain resets it again when it finishes.
	/// </summary>
	private _SUB_SEQ_ENEMY_ATTACK m_seqEnemyAttack;

	private bool m_enemyTurnAction;					// 行動する敵がいた
	private bool m_enemyActAttack;					// 行動が攻撃だった(反撃の対象になる)
	private bool m_enemyFirstAttack;				// 先制攻撃中
	private DungeonFloorMonsterAISkill m_enemyActSkill;	// 今回のスキル
	private int m_enemyAttackTarget = -1;			// 攻撃対象のユニット(-1はパーティ全体)
	private bool m_enemyEscape;						// 逃げる敵がいた

	/**************************************************************
	 * 敵のターンの始め・終わり
	 **************************************************************/

	// 敵のターンの始め: ブレイクのターンを進め、生きている敵を未行動に戻す(倒れた敵は行動済みのまま: 表示は片付いている)
	private bool enemyBreakEndMain()
	{
		for (int i = 0; i < enemyList.Count; i++)
		{
			if (checkEnemyLive(i))
			{
				enemyList[i].checkBreakStateRefresh();
				enemyList[i].turnEndBreakInfo();
			}
			enemyList[i].actionTurnFlag = !checkEnemyLive(i);
		}
		return true;
	}

	// 次に行動する敵を探す(攻撃までのターンを1つ進め、0になった敵の行動を抽選する)
	private bool enemyTurnMain()
	{
		// setEnemyAttack is reached only when checkEnemyPlayerBattle and checkEnemyDead both
		// return false; in either of those cases the enemy turn ends without touching the
		// countdowns.
		m_enemyTurnAction = !checkEnemyPlayerBattle() && !checkEnemyDead() && setEnemyAttack();
		if (!m_enemyTurnAction)
		{
			// 全ての敵が行動を終えた: ターン中だけの状態を戻す
			for (int i = 0; i < enemyList.Count; i++)
			{
				// These per-turn flags are cleared only once no enemy is left to act, so they hold
				// for the whole enemy turn.
				enemyList[i].turnNotAttackFlag = false;
				enemyList[i].turnCancel = false;
				enemyList[i].turnTransformFlag = false;
			}
		}
		return true;
	}

	// 先制攻撃: 戦闘開始時に攻撃までのターンが残っていない敵は、最初のターンの前に行動する
	private bool enemyFirstAttackCheckMain()
	{
		m_enemyFirstAttack = false;
		for (int i = 0; i < enemyList.Count; i++)
		{
			gb2Enemy enemy = enemyList[i];
			// aiFirstAttackCheck makes the test run once per enemy; an enemy that was already
			// tested is simply marked as having acted.
			if (enemy.aiFirstAttackCheck)
			{
				enemy.actionTurnFlag = true;
				continue;
			}
			enemy.aiFirstAttackCheck = true;
			// 先制する敵だけが行動する(setEnemyAttackがターンを1つ減らすので1にしておく)
			enemy.actionTurnFlag = !checkEnemyLive(i) || enemy.attackTurn > 0 || autoSaveController.interruptionLoad;
			if (!enemy.actionTurnFlag)
			{
				enemy.attackTurn = 1;
				m_enemyFirstAttack = true;
			}
		}
		return true;
	}

	/**************************************************************
	 * 敵の行動
	 **************************************************************/

	// 行動する敵のスキル名の表示、攻撃(ENEMY_TERN_ATTACK_MAINが行う)、行動後のトラップまで。
	// 攻撃の前で一度trueを返し(m_seqEnemyActがATTACKのまま)、攻撃の後にATTACKから続ける
	private bool enemyTurnAttackMain()
	{
		switch (m_seqEnemyAct)
		{
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_INIT:
				m_enemyActSkill = null;
				m_enemyActAttack = false;
				// 変身した敵はこのターン変身だけを行う
				m_seqEnemyAct = changeEnemyIndex != -1 ? _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_TRANSFORM : _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_CHECK;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_CHECK:
				m_enemyActSkill = getEnemyActSkill(enemyList[actEnemy]);
				// The skill-name steps run only for a matched skill whose SkillNameViewFlg is
				// positive; plain attacks and hidden skill names go straight to ACTION.
				m_seqEnemyAct = m_enemyActSkill != null && m_enemyActSkill.SkillNameViewFlg > 0 ? _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_SKILL_NAME_INIT : _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ACTION;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_SKILL_NAME_INIT:
				// スキル名は敵のトーストに出す
				enemyList[actEnemy].unitToast.SetUnitToast(m_enemyActSkill.Name, gb2PlayerUnitToast._PRIORITY._NONE);
				enemyList[actEnemy].unitToast.ShowUnitToast();
				enemyList[actEnemy].setAnime(gb2Enemy._ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_SKILL_NAME);
				// m_seqEffectWait is the counter that waitSeqEffect works on; the next step polls
				// it until it reports done.
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_SKILL_NAME;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_SKILL_NAME:
				if (waitSeqEffect())
				{
					m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_SKILL_START_INIT;
				}
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_SKILL_START_INIT:
				enemyList[actEnemy].setAnime(gb2Enemy._ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_IDLE);
				// attackBreathInterval inserts a pause between the name display and the action.
				m_seqEffectWait = attackBreathInterval;
				m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_SKILL_START;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_SKILL_START:
				if (waitSeqEffect())
				{
					m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ACTION;
				}
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ACTION:
				// 攻撃の対象: 行動パターンの指定(なければ敵の指定)が0なら1体、それ以外はパーティ全体
				{
					gb2Enemy enemy = enemyList[actEnemy];
					// The lotted pattern's target type is used when it is positive, otherwise the
					// enemy's own setting. Only 0 picks a single random live unit. If no unit is
					// alive, getRandomLiveUnit returns -1, which the attack treats as the whole
					// party; with no living units, nothing is hit.
					int targetType = enemy.attackLotAiData != null && enemy.attackLotAiData.AttackTargetType > 0 ? enemy.attackLotAiData.AttackTargetType : enemy.battleEnemyList.AttackTargetType;
					m_enemyAttackTarget = targetType == 0 ? getRandomLiveUnit(ref turnBattlePlayer) : -1;
				}
				m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ATTACK_INIT;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ATTACK_INIT:
				// m_enemyActAttack marks this action as an attack, and m_seqEnemyAttack is reset
				// so the attack always starts from its first step.
				m_enemyActAttack = true;
				m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_INIT;
				m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ATTACK;
				return true;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ATTACK:
				// 攻撃が終わった: 次の攻撃までのターンに戻す
				enemyList[actEnemy].attackTurn = enemyList[actEnemy].battleEnemyList.AttackTern;
				enemyList[actEnemy].updateAttackTurn();
				m_seqEffectWait = attackBreathInterval;
				m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_END_WAIT;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_TRANSFORM:
				// 変身した敵は攻撃までのターンを表示し直して行動を終える
				enemyList[changeEnemyIndex].updateAttackTurn();
				// actEnemy is pointed at the transformed enemy so that END_CHECK and the trap
				// steps act on it.
				actEnemy = changeEnemyIndex;
				changeEnemyIndex = -1;
				m_seqEffectWait = attackBreathInterval;
				m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_END_WAIT;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_END_WAIT:
				if (waitSeqEffect())
				{
					m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_END_CHECK;
				}
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_END_CHECK:
				// An actor that is no longer alive skips the trap check and ends the action.
				m_seqEnemyAct = checkEnemyLive(actEnemy) ? _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_DAMAGE_CHECK : _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_END;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_DAMAGE_CHECK:
				// 行動した敵に仕掛けられたトラップが発動する
				m_seqEnemyAct = enemyList[actEnemy].checkTrapState() ? _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_TRAP_INIT : _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_END;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_TRAP_INIT:
				// Trap damage is first counted onto the acting enemy and the trap state is then
				// reduced; enemyDamageHit runs only after the effect wait.
				enemyDamageCounter(actEnemy, enemyList[actEnemy].getTrapPoint());
				enemyList[actEnemy].subtractionTrapState();
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_TRAP;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_TRAP:
				if (waitSeqEffect())
				{
					m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_DAMAGE_INIT;
				}
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_DAMAGE_INIT:
				enemyDamageHit();
				m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_DAMAGE;
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ENEMY_DAMAGE:
				// 倒れるアニメーションの終了待ち
				if (checkEnemyState(gb2Enemy._ENEMY_STATE._ENEMY_STATE_DEAD) == 0)
				{
					m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_END;
				}
				break;
			case _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_END:
				// Back to INIT so the next acting enemy starts from the beginning.
				m_seqEnemyAct = _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_INIT;
				return true;
		}
		return false;
	}

	// 抽選した行動パターンのスキル(なければ通常攻撃でnull)
	private DungeonFloorMonsterAISkill getEnemyActSkill(gb2Enemy _enemy)
	{
		// Returns null, meaning a plain attack, when there is no lotted pattern or no skill list,
		// or when no skill's WorldEnemyAiSkillId matches; ID 0 never matches.
		if (_enemy.attackLotAiData == null || _enemy.aiData == null || _enemy.aiData.Skills == null)
		{
			return null;
		}
		foreach (DungeonFloorMonsterAISkill skill in _enemy.aiData.Skills)
		{
			if (skill.WorldEnemyAiSkillId != 0 && skill.WorldEnemyAiSkillId == _enemy.attackLotAiData.WorldEnemyAiSkillId)
			{
				return skill;
			}
		}
		return null;
	}

	// 生きているユニットから1体
	private int getRandomLiveUnit(ref battlePlayerData _battlePlayer)
	{
		// lot selects the n-th living unit. Dead units are skipped before lot is decremented, so
		// with units [alive, dead, alive] and lot 1, index 0 uses up the count and index 2 is
		// returned.
		int live = _battlePlayer.unitData.Length - getPlayerUnitDeadNum(ref _battlePlayer);
		if (live <= 0)
		{
			return -1;
		}
		int lot = random(0, live);
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			if (!_battlePlayer.unitData[i].checkDead() && lot-- == 0)
			{
				return i;
			}
		}
		return -1;
	}

	/**************************************************************
	 * 敵の攻撃
	 **************************************************************/

	// 前へ出て、対象のユニット(またはパーティ全体)にダメージを与え、元の位置へ戻る
	private bool enemyAttackMain()
	{
		// The enemy is looked up from actEnemy on every call, so actEnemy must not change while
		// this sequence runs.
		gb2Enemy enemy = enemyList[actEnemy];
		switch (m_seqEnemyAttack)
		{
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_INIT:
				m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_MOVE_INIT;
				break;
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_MOVE_INIT:
				enemy.setAnime(gb2Enemy._ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_ATTACK_FORWARD);
				enemy.state = gb2Enemy._ENEMY_STATE._ENEMY_STATE_ATTACK_FORWARD;
				m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_MOVE;
				break;
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_MOVE:
				// This method only sets ATTACK_FORWARD; it waits until the enemy's state has
				// changed to something else.
				if (enemy.state != gb2Enemy._ENEMY_STATE._ENEMY_STATE_ATTACK_FORWARD)
				{
					m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_CHECK;
				}
				break;
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_CHECK:
				m_seqEnemyAttack = m_enemyAttackTarget == -1 ? _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_PARTY : _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_PLAYER;
				break;
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_PLAYER:
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_PARTY:
				{
					// Power is computed once per attack and scaled for each unit by the rate
					// between the enemy's attribute and that unit's attribute; for example 1000
					// with a rate of 1.5 gives 1500 before the unit's own reductions. Dead units
					// are skipped.
					int damage = getEnemyAttackPower(actEnemy);
					bool all = m_seqEnemyAttack == _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_PARTY;
					for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
					{
						if ((all || i == m_enemyAttackTarget) && !turnBattlePlayer.unitData[i].checkDead())
						{
							enemyAttackUnitDamage(ref turnBattlePlayer, i, (int)(damage * getAttributeRate(enemy.attribute, turnBattlePlayer.unitData[i].attribute)), all);
						}
					}
					setAbilityUnitDead(ref turnBattlePlayer, actEnemy);
				}
				enemy.setAnime(gb2Enemy._ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_ATTACK);
				enemy.state = gb2Enemy._ENEMY_STATE._ENEMY_STATE_ATTACK;
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK;
				break;
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK:
				if (waitSeqEffect())
				{
					m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_BACK_INIT;
				}
				break;
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_BACK_INIT:
				enemy.setAnime(gb2Enemy._ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_ATTACK_BACK);
				enemy.state = gb2Enemy._ENEMY_STATE._ENEMY_STATE_ATTACK_BACK;
				m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_BACK;
				break;
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_BACK:
				if (enemy.state != gb2Enemy._ENEMY_STATE._ENEMY_STATE_ATTACK_BACK)
				{
					m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_ANIMATION_WAIT;
				}
				break;
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_ANIMATION_WAIT:
				// Waits for NORMAL after the move back; any other state keeps this step waiting
				// before the enemy goes idle.
				if (enemy.state == gb2Enemy._ENEMY_STATE._ENEMY_STATE_NORMAL)
				{
					enemy.setAnime(gb2Enemy._ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_IDLE);
					m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_END;
				}
				break;
			case _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_END:
				// 攻撃回数で切れる攻撃アップ・ダウンを1回分減らす
				enemy.attackSubstraction();
				m_seqEnemyAttack = _SUB_SEQ_ENEMY_ATTACK._SUB_SEQ_ENEMY_ATTACK_INIT;
				return true;
		}
		return false;
	}

	// 敵の攻撃力: 火傷で下がった攻撃力に攻撃アップ・ダウンを掛け、攻撃コアと洗脳コマの効果値%を足す
	private int getEnemyAttackPower(int _enemy)
	{
		gb2Enemy enemy = enemyList[_enemy];
		int brainwashing = 0;
		// pieceBrainwashingNum is recounted from zero on every call, so it matches the board at
		// the time of this attack.
		enemy.pieceBrainwashingNum = 0;
		for (int i = 0; i < _PUZZLE_MAX; i++)
		{
			if (pzl[i].conditionType == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_BRAINWASHING)
			{
				enemy.pieceBrainwashingNum++;
				brainwashing += pzl[i].conditionPoint;
			}
		}
		// Example: if calcPowerDownAttack returns 900 and the attack-up factor is 1.2, damage is
		// 1080; a core total plus brainwashing total of 20 then adds getSkillParam(1080, 20) on
		// top.
		int damage = (int)(enemy.calcPowerDownAttack(enemy.battleEnemyList.Attack) * enemy.getSkillAttackUp());
		return damage + getSkillParam(damage, getBoardCorePoint(gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ATTACK, _enemy, false) + brainwashing);
	}

	// ユニットが敵の攻撃を受ける: 被ダメージアップ、防御アップ・ダンス・ワールドオブプロテクトの軽減、
	// 固定の防御、受け流し、バリア、がんばりを通してHPを減らす(_allはパーティ全体への攻撃)
	private void enemyAttackUnitDamage(ref battlePlayerData _battlePlayer, int _unit, int _damage, bool _all)
	{
		gb2PlayerUnit unit = _battlePlayer.unitData[_unit];
		gb2PlayerUnitSkillData skill = unit.skillData;
		// Tribe immunity returns before anything else, so nothing is shown, counted or scored for
		// that unit.
		if (checkAbilityTargetTribeNoDamage(ref _battlePlayer, _unit, (int)enemyList[actEnemy].getMonsterTribe()))
		{
			return;
		}
		// かばう: 倒れるダメージなら、かばうを持つ仲間が受ける
		int cover = getAvilityDamageReceiveUnit(ref _battlePlayer, _unit, _damage);
		if (cover != -1)
		{
			_unit = cover;
			unit = _battlePlayer.unitData[_unit];
			skill = unit.skillData;
		}
		// The order is increases first, then the HP-range check that can zero the damage, then
		// percentage cuts, then flat cuts. Each percentage cut is computed from the damage left
		// after the previous one.
		int damage = (int)(_damage * skill.getDamageUp(true));
		if (skill.getWeaponSkillReceiveDamageUp() > 0)
		{
			damage += getSkillParam(damage, skill.getWeaponSkillReceiveDamageUp());
		}
		if (checkAbilityHpRangeDamageDisable(ref _battlePlayer, _unit, damage))
		{
			damage = 0;
		}
		if (skill.getActionSkillDefenseUp(_all) > 0)
		{
			damage -= getSkillParam(damage, skill.getActionSkillDefenseUp(_all));
			// The one-shot defence-up is used up by this hit; the turn-based and dance cuts are
			// not cleared here.
			skill.clearActionSkillDefenseUp(_all);
		}
		damage -= getSkillParam(damage, skill.getActionSkillTurnDefenseUp());
		damage -= getSkillParam(damage, getActionSkillDancePointPartyAll(ref _battlePlayer, gb2PlayerUnitSkillData._DANCE_TYPE.DAMAGE_CUT, false));
		int protect = getAbilityWorldOfProtect(ref _battlePlayer, _unit, damage);
		if (protect > 0)
		{
			damage -= getSkillParam(damage, protect);
			// A World of Protect reduction also sets parryFlag on the unit's skill data.
			skill.parryFlag = true;
		}
		if (skill.getActionSkillFixedDefenseUp() > 0)
		{
			damage -= skill.getActionSkillFixedDefenseUp();
			skill.clearActionSkillFixedDefenseUp();
		}
		damage -= skill.getActionSkillFixingGuard();
		// Flat cuts can push damage below zero, so it is clamped to 0 here; the under-damage
		// ability check can also zero it.
		if (damage < 0 || checkAbilityTargetUnderDamageDisable(ref _battlePlayer, _unit, damage))
		{
			damage = 0;
		}
		// The same final value drives the barrier reduction, both score totals and the HP loss.
		skill.subTractionActionSkillFixingBarrier(damage);
		addScoreEventDataDamagePoint(damage);
		addScoreUnitTotalDamage(damage);
		// hpDamage's result selects the follow-up: death updates the dead state, while endure or
		// invincible shows the invincible effect.
		switch (unit.hpDamage(damage, getAbilityPatience(ref _battlePlayer, _unit, damage)))
		{
			case gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_DEAD:
				updateUnitDead();
				break;
			case gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_ENDURE:
			case gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_INVINCIBLE:
				setInvincibleEffect(ref _battlePlayer, _unit);
				break;
		}
		setEffectDataParticle(damageEffectData, unit.getWorldPos().x + notSeedRandom(-0.075f, 0.075f), unit.getWorldPos().y + notSeedRandom(-0.075f, 0.075f), 1.0f);
		checkAbilityDamageRecover(ref _battlePlayer, _unit);
		unit.attackLabel.setDamageLabel(damage, unit.getWorldPos().x, unit.getWorldPos().y);
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ATTACK, false, false, GameSoundManager._SEPLAYHELP_PRIORITY._SEPLAYHELP_PRIORITY_PUZZLE);
	}

	/**************************************************************
	 * 敵の逃走(ターンの終わり)
	 **************************************************************/

	// 逃げる敵の逃げるまでのターンを進め、0になった敵は逃げる(setEscape: 倒したことにはならずドロップもない)
	private bool enemyEscapeMain()
	{
		if (!m_enemyEscape)
		{
			for (int i = 0; i < enemyList.Count; i++)
			{
				gb2Enemy enemy = enemyList[i];
				// Only live escaping enemies count down, and the check uses the value after the
				// decrement: escapeTurn 1 becomes 0 and the enemy escapes this turn, while
				// escapeTurn 2 becomes 1 and it waits.
				if (!enemy.escapeFlag || !checkEnemyLive(i) || --enemy.escapeTurn > 0)
				{
					continue;
				}
				enemy.deadEscapeFlag = true;
				// 階層の敵が残っているかはダメージの合計で数えるので、逃げた敵は残りに数えない
				enemy.totalDamage = enemy.hp;
				enemy.setEscape();
				enemyEscapeList.Add(enemy.id);
				m_enemyEscape = true;
			}
			// When no enemy escapes, the handler finishes in one call; otherwise m_enemyEscape
			// stops later calls from counting turns again while the animation plays.
			if (!m_enemyEscape)
			{
				return true;
			}
		}
		// 逃げるアニメーションの終了待ち
		if (checkEnemyState(gb2Enemy._ENEMY_STATE._ENEMY_STATE_ESCAPE) > 0)
		{
			return false;
		}
		// Only enemies flagged deadEscapeFlag that still have a prefab are deleted.
		for (int i = 0; i < enemyList.Count; i++)
		{
			if (enemyList[i].deadEscapeFlag && enemyList[i].enemyPrefab != null)
			{
				enemyDelete(i);
			}
		}
		m_enemyEscape = false;
		return true;
	}
}
