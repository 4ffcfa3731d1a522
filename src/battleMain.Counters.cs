/*
 * Resolves counter-phase damage and decides which counter and combo abilities fire for a party.
 * enemyDamageCounter applies counter damage either to a unit of the opposing player party or to a
 * monster in enemyList, depending on checkEnemyPlayerBattle. It then triggers the matching HP,
 * effect, label and sound updates. The check* methods scan battlePlayerData.unitData for units hit
 * this turn that own an unused counter ability. The set* methods then mark those abilities as
 * used, queue a battleSkillData or change actionSkillSelect, so a check should run before its set*
 * pair. setAbilityPieceTurnEnd works from the turn's pzlMatch count to pick or lower each unit's
 * action skill before skills resolve.
 */
using System;
using UnityEngine;

public partial class battleMain : MonoBehaviour
{
	/// <summary>
	/// Applies incoming counter damage to target _enemy, taking the opposing-party path when
	/// checkEnemyPlayerBattle is true and the monster path otherwise. Both paths end by showing a
	/// damage label and playing the attack sound.
	/// </summary>
	private void enemyDamageCounter(int _enemy, int _damage)
	{
		int num = 0;
		int num2 = 0;
		float num3 = 0f;
		float num4 = 0f;
		int num5 = 0;
		bool flag = false;
		if (this.checkEnemyPlayerBattle())
		{
			num3 = 1f;
			// The multiplier num3 is fixed at 1, so the base damage is _damage scaled only by the
			// target's getDamageUp value.
			num4 = this.BattleEnemyPlayer.unitData[_enemy].skillData.getDamageUp(true);
			num5 = this.BattleEnemyPlayer.unitData[_enemy].skillData.getWeaponSkillReceiveDamageUp();
			num = (int)((float)_damage * num3 * num4);
			if (num5 > 0)
			{
				// Each later reduction works on the running value, so a cut sees damage already
				// raised or lowered by the steps before it and the order of these blocks changes
				// the result.
				num += this.getSkillParam(num, num5);
			}
			if (this.checkAbilityHpRangeDamageDisable(ref this.turnBattleEnemyPlayer, _enemy, num))
			{
				num = 0;
			}
			int num6 = this.BattleEnemyPlayer.unitData[_enemy].skillData.getActionSkillDefenseUp(false);
			if (num6 > 0)
			{
				num -= this.getSkillParam(num, num6);
				// This defense-up is consumed on use and cleared after one hit, while the turn
				// defense-up below is read but not cleared here.
				this.BattleEnemyPlayer.unitData[_enemy].skillData.clearActionSkillDefenseUp(false);
			}
			num6 = this.BattleEnemyPlayer.unitData[_enemy].skillData.getActionSkillTurnDefenseUp();
			if (num6 > 0)
			{
				num -= this.getSkillParam(num, num6);
			}
			num6 = this.getActionSkillDancePointPartyAll(ref this.turnBattleEnemyPlayer, gb2PlayerUnitSkillData._DANCE_TYPE.DAMAGE_CUT, false);
			if (num6 > 0)
			{
				num -= this.getSkillParam(num, num6);
			}
			int num7 = this.getAbilityWorldOfProtect(ref this.turnBattleEnemyPlayer, _enemy, num);
			if (num7 > 0)
			{
				num -= this.getSkillParam(num, num7);
				// parryFlag is set whenever the protect ability returns a positive cut.
				this.BattleEnemyPlayer.unitData[_enemy].skillData.parryFlag = true;
			}
			int actionSkillFixedDefenseUp = this.BattleEnemyPlayer.unitData[_enemy].skillData.getActionSkillFixedDefenseUp();
			if (actionSkillFixedDefenseUp > 0)
			{
				// A flat reduction applied after the rate cuts, clamped at 0. For example, damage
				// 30 against a fixed defense of 50 gives -20, which becomes 0. Like the first
				// defense-up, it is cleared once used.
				num -= actionSkillFixedDefenseUp;
				if (num < 0)
				{
					num = 0;
				}
				this.BattleEnemyPlayer.unitData[_enemy].skillData.clearActionSkillFixedDefenseUp();
			}
			int actionSkillFixingGuard = this.BattleEnemyPlayer.unitData[_enemy].skillData.getActionSkillFixingGuard();
			if (actionSkillFixingGuard > 0)
			{
				// The fixing guard is also a flat reduction but is not cleared here. It lasts
				// until something else resets it.
				num -= actionSkillFixingGuard;
				if (num <= 0)
				{
					num = 0;
				}
			}
			if (this.checkAbilityTargetUnderDamageDisable(ref this.turnBattleEnemyPlayer, _enemy, num))
			{
				num = 0;
			}
			// Makes the opposing-player path floor damage at 0, so a hit can be fully blocked. The
			// monster path below floors at 1 instead.
			if (num <= 0)
			{
				num = 0;
			}
			// The barrier is reduced by the final damage after all cuts, not by the raw _damage.
			this.BattleEnemyPlayer.unitData[_enemy].skillData.subTractionActionSkillFixingBarrier(num);
			flag = this.getAbilityPatience(ref this.turnBattleEnemyPlayer, _enemy, num);
			// In the arena tutorial, a player-flagged opposing party always gets the patience
			// flag, whatever getAbilityPatience returned.
			if (this.tutorialController.tutoriarArena && this.BattleEnemyPlayer.playerFlag)
			{
				flag = true;
			}
			// hpDamage returns the outcome. Death triggers updateUnitDead, endure plays the revive
			// effect and two sounds, and invincible shows its effect. Any other state falls
			// through to the common hit effects.
			gb2PlayerUnit._UNIT_DAMAGE_STATE battle_DAMAGE_STATE = this.BattleEnemyPlayer.unitData[_enemy].hpDamage(num, flag);
			if (battle_DAMAGE_STATE == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_DEAD)
			{
				this.updateUnitDead();
			}
			else if (battle_DAMAGE_STATE == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_ENDURE)
			{
				this.loadEffectDataParticle(this.reviveEffectPrefab, this.BattleEnemyPlayer.unitData[_enemy].getWorldPos().x, this.BattleEnemyPlayer.unitData[_enemy].getWorldPos().y, 2f, false);
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER, false, false, 3);
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_REVIVE, false, false, 3);
			}
			else if (battle_DAMAGE_STATE == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_INVINCIBLE)
			{
				this.setInvincibleEffect(ref this.turnBattleEnemyPlayer, _enemy);
			}
			// The hit particle is jittered by up to 0.075 on each axis so repeated hits do not
			// stack exactly.
			this.setEffectDataParticle(this.damageEffectData, this.BattleEnemyPlayer.unitData[_enemy].getWorldPos().x + this.notSeedRandom(-0.075f, 0.075f), this.BattleEnemyPlayer.unitData[_enemy].getWorldPos().y + this.notSeedRandom(-0.075f, 0.075f), 1f);
			this.checkAbilityDamageRecover(ref this.turnBattleEnemyPlayer, _enemy);
			// Player-flagged units draw damage on their own attackLabel at world position. Others
			// use the shared label at local position, 110 units lower.
			if (this.BattleEnemyPlayer.unitData[_enemy].playerFlag)
			{
				this.BattleEnemyPlayer.unitData[_enemy].attackLabel.setDamageLabel(num, this.BattleEnemyPlayer.unitData[_enemy].getWorldPos().x, this.BattleEnemyPlayer.unitData[_enemy].getWorldPos().y);
			}
			else
			{
				this.setSingleDamageLabel(this.BattleEnemyPlayer.unitData[_enemy].getLocalPos().x, this.BattleEnemyPlayer.unitData[_enemy].getLocalPos().y - 110f, num, GameBattle2Constant._ATK_EVALUATION._ATK_EVALUATION_NONE, battleMain._DMG_VIEW_TYPE._NORMAL);
			}
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ATTACK, false, false, 3);
		}
		else
		{
			float skillDefenseUp = this.enemyList[_enemy].getSkillDefenseUp(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE, monsterMasterData.MONSTER_TRIBE.TRIBE_NONE, false, -1);
			float damageUp = this.enemyList[_enemy].getDamageUp(true);
			// Monster path: damage is scaled by defense and damage-up factors. For example, 100 ×
			// 0.8 × 1.5 gives 120 after the int cast.
			num2 = (int)((float)_damage * skillDefenseUp * damageUp);
			if (this.enemyList[_enemy].coreBarrierNum > 0)
			{
				// The core barrier cut applies only while coreBarrierNum is above zero and uses
				// coreBarrierPoint as its amount.
				num2 -= this.getSkillParam(num2, this.enemyList[_enemy].coreBarrierPoint);
			}
			num2 -= this.enemyList[_enemy].getTurnDefense();
			// Turn defense can push damage to zero or below, but a monster always takes at least
			// 1. For example, 120 minus 150 gives -30, which becomes 1.
			if (num2 <= 0)
			{
				num2 = 1;
			}
			this.setDamageInfo(num2);
			// The final damage feeds the damage info, the monster's accumulated totalDamage, its
			// counter damage and the collabo score before the visual updates.
			this.enemyList[_enemy].totalDamage += num2;
			this.enemyList[_enemy].setCounterDamage(num2, -1);
			this.setEnemyCollaboScore(num2, this.enemyList[_enemy].getLocalPos().x, this.enemyList[_enemy].getLocalPos().y);
			this.enemyList[_enemy].skillNumSubstraction();
			this.setEffectDataParticle(this.damageEffectData, this.enemyList[_enemy].getWorldPos().x + this.notSeedRandom(-0.075f, 0.075f), this.enemyList[_enemy].getWorldPos().y + this.notSeedRandom(-0.075f, 0.075f), 1f);
			this.enemyList[_enemy].setHpGaugeDamage(num2, false, false, 0);
			// Called after the HP gauge update so the boss BGM check sees the new damage.
			this.changeBossLastBgm(_enemy);
			this.setSingleDamageLabel(this.enemyList[_enemy].getLocalPos().x, this.enemyList[_enemy].getLocalPos().y - 110f, num2, GameBattle2Constant._ATK_EVALUATION._ATK_EVALUATION_NONE, battleMain._DMG_VIEW_TYPE._NORMAL);
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ATTACK, false, false, 3);
		}
	}

	/// <summary>
	/// Returns true as soon as any unit in the party qualifies for a skill counter. An empty party
	/// yields false.
	/// </summary>
	private bool checkSkillCounter(ref battlePlayerData _battlePlayer)
	{
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			if (this.checkUnitSkillCounter(ref _battlePlayer, i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only units hit this turn can counter. Dead units can still qualify through the last-skill
	/// ability, and living units through a skill or random-skill counter.
	/// </summary>
	private bool checkUnitSkillCounter(ref battlePlayerData _battlePlayer, int _unit)
	{
		if (!_battlePlayer.unitData[_unit].turnDamageHit)
		{
			return false;
		}
		if (_battlePlayer.unitData[_unit].checkDead())
		{
			// A dead unit's last skill fires at most once, since abilityUseLastSkill blocks
			// repeats, and never while checkAbilityUnitDeadSealed holds for the party.
			if (_battlePlayer.unitData[_unit].skillData.abilityUseLastSkill)
			{
				return false;
			}
			if (this.checkAbilityUnitDeadSealed(ref _battlePlayer))
			{
				return false;
			}
			// Needs at least three action skills and an unlimited skill 0, because
			// setUnitSkillCounterData forces index 0 for a dead unit.
			if (_battlePlayer.unitData[_unit].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_LAST_SKILL) && _battlePlayer.unitData[_unit].skillData.actionSkillList.Count >= 3 && !_battlePlayer.unitData[_unit].skillData.actionSkillList[0].actionSkillLimit)
			{
				return true;
			}
		}
		else
		{
			// A living unit that already used its counter this round cannot counter again.
			if (_battlePlayer.unitData[_unit].skillData.abilityUseSkillCounter)
			{
				return false;
			}
			if (_battlePlayer.unitData[_unit].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_COUNTER))
			{
				return true;
			}
			if (_battlePlayer.unitData[_unit].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_RANDOM_SKILL_COUNTER))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the largest killer-up value among all units. The result starts at 0, so an empty
	/// party or only negative values gives 0.
	/// </summary>
	public int getAbilityKillerUpValueParty(ref battlePlayerData _battlePlayer, monsterMasterData.MONSTER_ATTRIBUTE _monsterAttribute, monsterMasterData.MONSTER_TRIBE _monsterTribe, monsterMasterData.MONSTER_ATTRIBUTE _killerAttribute, monsterMasterData.MONSTER_TRIBE _killerTribe)
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			num2 = _battlePlayer.unitData[i].skillData.getAbilityKillerUpValue(_monsterAttribute, _monsterTribe, _killerAttribute, _killerTribe);
			if (num < num2)
			{
				num = num2;
			}
		}
		return num;
	}

	/// <summary>
	/// The source ability's OptionValue is used as an ability id. Only units that own an ability
	/// with that id receive the source's effect value.
	/// </summary>
	private void setAbilitySkillEffectValueUpAll(ref battlePlayerData _battlePlayer, int _unit, int _ability)
	{
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			if (_battlePlayer.unitData[i].skillData.checkAbilityId(_battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue))
			{
				_battlePlayer.unitData[i].skillData.setAbilitySkillEffectValueUpAll(_battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
			}
		}
	}

	/// <summary>
	/// Every unit receives the source ability's OptionValue and effect value. Which units the boost
	/// actually applies to is decided by the callee.
	/// </summary>
	private void setAbilitySkillEffectValueUpGroup(ref battlePlayerData _battlePlayer, int _unit, int _ability)
	{
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			_battlePlayer.unitData[i].skillData.setAbilitySkillEffectValueUpGroup(_battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
		}
	}

	/// <summary>
	/// Counts cells in the pzlMas grid (indices 0–5 by 0–4, 30 cells) whose piece type matches
	/// _attribute. Cells holding -1 have no piece and are skipped.
	/// </summary>
	private int getTargetPieceAttributeNum(int _attribute)
	{
		int num2;
		int num = num2 = 0;
		while (num2 < 6)
		{
			for (int i = 0; i < 5; i++)
			{
				int pzl = this.pzlMas[num2][i].pzl;
				if (pzl != -1)
				{
					if (this.equalAttribute(this.pzl[pzl].type, (monsterMasterData.MONSTER_ATTRIBUTE)_attribute))
					{
						num++;
					}
				}
			}
			num2++;
		}
		return num;
	}

	/// <summary>
	/// Runs per unit after matching and uses the party's pzlMatch count. It sets combo attack-up,
	/// triggers or re-selects action skills from combo abilities, then adjusts the choice with
	/// skill-master, burst, next-turn-same and final-skill abilities.
	/// </summary>
	private void setAbilityPieceTurnEnd(ref battlePlayerData _battlePlayer)
	{
		int pzlMatch = _battlePlayer.pzlMatch;
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			int num = 0;
			// Reset for every unit, dead ones included, before the dead check, so a stale bonus
			// never carries into the next turn.
			_battlePlayer.unitData[i].skillData.actionSkillAddPieceNumAbilityUp = 0;
			if (!_battlePlayer.unitData[i].checkDead())
			{
				for (int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++)
				{
					if (_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_COMBO_ATK_UP))
					{
						int autoSkillData = _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.OptionValue;
						// Each combo attack-up ability counts only if its OptionValue threshold is
						// at most pzlMatch. For example, with pzlMatch 5, abilities needing 3 and
						// 6 with values 10 and 20 add just 10.
						if (autoSkillData <= pzlMatch)
						{
							num += _battlePlayer.unitData[i].skillData.getAbilityEffectValue(j);
						}
					}
				}
				// With no qualifying combo, abilityTurnAtkUp is left as it was, not set to 0.
				if (num > 0)
				{
					_battlePlayer.unitData[i].skillData.abilityTurnAtkUp = this.getSkillParam(_battlePlayer.unitData[i].getAttackPower(), num);
				}
				for (int k = 0; k < _battlePlayer.unitData[i].skillData.abilityList.Count; k++)
				{
					if (!_battlePlayer.unitData[i].checkActionImpossible() && _battlePlayer.unitData[i].skillData.checkAbilitySingle(k, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_COMBO_SKILL) && !_battlePlayer.unitData[i].skillData.checkActionSkillSilent() && !_battlePlayer.unitData[i].skillData.checkSkillSealed() && !this.checkAbilitySkillSealedForWeather(ref _battlePlayer, i))
					{
						// The enemy's combo-skill modifier raises both thresholds by the same
						// amount.
						int enemyAbilityComboSkillAddComboNum = this.getEnemyAbilityComboSkillAddComboNum(ref _battlePlayer);
						int autoSkillData2 = _battlePlayer.unitData[i].skillData.abilityList[k].autoSkillData.OptionValue + enemyAbilityComboSkillAddComboNum;
						int num2 = _battlePlayer.unitData[i].skillData.getAbilityEffectValue(k) + enemyAbilityComboSkillAddComboNum;
						bool flag = false;
						// The effect value acts as the threshold for skill 0 and OptionValue as
						// the threshold for skill 1. For example, with OptionValue 4, effect value
						// 7 and modifier 1, the thresholds are 5 and 8. A pzlMatch of 6 reaches
						// only skill 1.
						if (num2 <= pzlMatch)
						{
							_battlePlayer.unitData[i].skillData.actionSkillSelect = 0;
							flag = true;
						}
						else if (autoSkillData2 <= pzlMatch)
						{
							// With three or more skills, skill 1 is picked if the unit was not yet
							// triggering, or if its current pick is above 1. An already-triggering
							// unit on skill 0 keeps it, because flag stays false.
							if (_battlePlayer.unitData[i].skillData.actionSkillList.Count >= 3)
							{
								if (!_battlePlayer.unitData[i].actionSkillTriggeringPossible)
								{
									_battlePlayer.unitData[i].skillData.actionSkillSelect = 1;
									flag = true;
								}
								else if (_battlePlayer.unitData[i].skillData.actionSkillSelect > 0)
								{
									_battlePlayer.unitData[i].skillData.actionSkillSelect = 1;
									flag = true;
								}
							}
							else
							{
								// A unit with fewer than three skills falls back to skill 0 once
								// the lower threshold is met.
								_battlePlayer.unitData[i].skillData.actionSkillSelect = 0;
								flag = true;
							}
						}
						if (flag)
						{
							this.updateSkillAddPieceNum(ref _battlePlayer, i);
							// Triggering state is set only once. Later combo abilities in this
							// loop see actionSkillTriggeringPossible already true and take the
							// keep-or-lower branch.
							if (!_battlePlayer.unitData[i].actionSkillTriggeringPossible)
							{
								_battlePlayer.unitData[i].actionSkillTriggeringPossible = true;
								_battlePlayer.unitData[i].skillData.actionSkillTrigger = true;
								this.updateUnitSkillState(ref _battlePlayer, i);
							}
						}
					}
				}
				if (_battlePlayer.unitData[i].actionSkillTriggeringPossible)
				{
					if (_battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_MASTER))
					{
						int num3 = this.random(0, 100);
						// The skill-master effect value is the percentage chance compared against
						// the roll. On success, the selection drops by one index, clamped at 0.
						if (num3 <= _battlePlayer.unitData[i].skillData.getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_MASTER))
						{
							_battlePlayer.unitData[i].skillData.actionSkillSelect--;
							if (_battlePlayer.unitData[i].skillData.actionSkillSelect < 0)
							{
								_battlePlayer.unitData[i].skillData.actionSkillSelect = 0;
							}
							this.updateSkillAddPieceNum(ref _battlePlayer, i);
						}
					}
					for (int l = 0; l < _battlePlayer.unitData[i].skillData.abilityList.Count; l++)
					{
						if (_battlePlayer.unitData[i].skillData.checkAbilitySingle(l, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_PIECE_NUM_POINT_UP))
						{
							int deletePieceTargetAttributeNum = this.getDeletePieceTargetAttributeNum(ref _battlePlayer, _battlePlayer.unitData[i].skillData.abilityList[l].autoSkillData.Attribute);
							// Keeps the largest piece-count bonus among this unit's piece-num
							// abilities, not their sum.
							if (_battlePlayer.unitData[i].skillData.actionSkillAddPieceNumAbilityUp < deletePieceTargetAttributeNum)
							{
								_battlePlayer.unitData[i].skillData.actionSkillAddPieceNumAbilityUp = deletePieceTargetAttributeNum;
							}
						}
						if (_battlePlayer.unitData[i].skillData.checkAbilitySingle(l, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_COMBO_BURST))
						{
							int autoSkillData3 = _battlePlayer.unitData[i].skillData.abilityList[l].autoSkillData.OptionValue;
							// Each qualifying combo burst lowers the selection by one, so they
							// stack. For example, selection 2 with two bursts ends at 0, and a
							// third burst stays at 0.
							if (autoSkillData3 <= pzlMatch)
							{
								_battlePlayer.unitData[i].skillData.actionSkillSelect--;
								if (_battlePlayer.unitData[i].skillData.actionSkillSelect < 0)
								{
									_battlePlayer.unitData[i].skillData.actionSkillSelect = 0;
								}
								this.updateSkillAddPieceNum(ref _battlePlayer, i);
							}
						}
					}
				}
				else if (!_battlePlayer.unitData[i].checkActionImpossible())
				{
					// actionBeforeTurnSkillSelect of -1 means no skill was used last turn, so
					// nothing is repeated.
					if (_battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_NEXT_TURN_SAME_SKILL) && this.checkUnitSkillAvailable(ref _battlePlayer, i) && _battlePlayer.unitData[i].skillData.actionBeforeTurnSkillSelect != -1 && _battlePlayer.unitData[i].attackReady)
					{
						int actionBeforeTurnSkillSelect = _battlePlayer.unitData[i].skillData.actionBeforeTurnSkillSelect;
						if (this.checkAvailableSkill(ref _battlePlayer, i, actionBeforeTurnSkillSelect) && !_battlePlayer.unitData[i].skillData.actionSkillList[actionBeforeTurnSkillSelect].actionSkillLimit)
						{
							_battlePlayer.unitData[i].skillData.actionSkillSelect = actionBeforeTurnSkillSelect;
							this.updateSkillAddPieceNum(ref _battlePlayer, i);
							_battlePlayer.unitData[i].actionSkillTriggeringPossible = true;
							_battlePlayer.unitData[i].skillData.actionSkillTrigger = true;
							this.updateUnitSkillState(ref _battlePlayer, i);
						}
					}
					// Runs after the next-turn-same check and can overwrite its choice with skill
					// 0 when both abilities are present.
					if (_battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_NOT_USE_SKILL_SET_FINAL_SKILL) && this.checkUnitSkillAvailable(ref _battlePlayer, i) && _battlePlayer.unitData[i].attackReady && _battlePlayer.unitData[i].skillData.actionSkillList.Count >= 3)
					{
						int num4 = 0;
						if (this.checkAvailableSkill(ref _battlePlayer, i, num4))
						{
							if (!_battlePlayer.unitData[i].skillData.actionSkillList[num4].actionSkillLimit)
							{
								_battlePlayer.unitData[i].skillData.actionSkillSelect = num4;
								this.updateSkillAddPieceNum(ref _battlePlayer, i);
								_battlePlayer.unitData[i].actionSkillTriggeringPossible = true;
								_battlePlayer.unitData[i].skillData.actionSkillTrigger = true;
								this.updateUnitSkillState(ref _battlePlayer, i);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Forces skill 0 for a triggering unit whose current pick is above 0 when a surprise-attack or
	/// attack-up rank-up ability applies. It returns true on the first change and false if nothing
	/// changed.
	/// </summary>
	private bool checkAbilitySkillCgange(ref battlePlayerData _battlePlayer, int _unit)
	{
		if (_battlePlayer.unitData[_unit].actionSkillTriggeringPossible)
		{
			for (int i = 0; i < _battlePlayer.unitData[_unit].skillData.abilityList.Count; i++)
			{
				if (_battlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SURPRISE_ATTACK) && _battlePlayer.unitData[_unit].skillData.actionSkillSelect > 0)
				{
					// The ability's Attribute is mapped to an egg piece type. The switch happens
					// when that piece's count is at or below OptionValue.
					int pieceTypeNum = this.getPieceTypeNum(this.getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)_battlePlayer.unitData[_unit].skillData.abilityList[i].autoSkillData.Attribute));
					if (pieceTypeNum <= _battlePlayer.unitData[_unit].skillData.abilityList[i].autoSkillData.OptionValue)
					{
						_battlePlayer.unitData[_unit].skillData.actionSkillSelect = 0;
						this.updateSkillAddPieceNum(ref _battlePlayer, _unit);
						return true;
					}
				}
				if (_battlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ATK_UP_STATE_SKILL_RANK_UP) && _battlePlayer.unitData[_unit].skillData.actionSkillSelect > 0 && _battlePlayer.unitData[_unit].skillData.checkActionSkillAttackUp())
				{
					_battlePlayer.unitData[_unit].skillData.actionSkillSelect = 0;
					this.updateSkillAddPieceNum(ref _battlePlayer, _unit);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Counts units whose attribute matches. When _deadCheck is true, dead units are excluded;
	/// otherwise they are counted too.
	/// </summary>
	private int getUnitTargetAttributeNum(ref battlePlayerData _battlePlayer, monsterMasterData.MONSTER_ATTRIBUTE _attribute, bool _deadCheck)
	{
		int num = 0;
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			if (!_deadCheck || !_battlePlayer.unitData[i].checkDead())
			{
				if (_battlePlayer.unitData[i].attribute == _attribute)
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// True if any unit can start a party counter this turn.
	/// </summary>
	private bool checkPartyCounter(ref battlePlayerData _battlePlayer)
	{
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			if (this.checkUnitPartyCounter(ref _battlePlayer, i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Requires a living unit that was hit this turn, has not used its party counter, and owns the
	/// party-counter ability.
	/// </summary>
	private bool checkUnitPartyCounter(ref battlePlayerData _battlePlayer, int _unit)
	{
		return !_battlePlayer.unitData[_unit].checkDead() && _battlePlayer.unitData[_unit].turnDamageHit && !_battlePlayer.unitData[_unit].skillData.abilityUsePartyCounter && _battlePlayer.unitData[_unit].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_PARTY_COUNTER);
	}

	/// <summary>
	/// Works on this.BattlePlayer rather than a passed party. It returns whether any other living
	/// ally was marked to join the counter.
	/// </summary>
	private bool setUnitPartyCounterData(int _unit, int _enemy)
	{
		bool result = false;
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < this.BattlePlayer.unitData[_unit].skillData.abilityList.Count; i++)
		{
			// Attribute and tribe come from the first party-counter ability found. If there is
			// none, both stay 0 and are compared as such.
			if (this.BattlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_PARTY_COUNTER))
			{
				num = this.BattlePlayer.unitData[_unit].skillData.abilityList[i].autoSkillData.Attribute;
				num2 = this.BattlePlayer.unitData[_unit].skillData.abilityList[i].autoSkillData.Tribe;
				break;
			}
		}
		for (int j = 0; j < this.BattlePlayer.unitData.Length; j++)
		{
			// The flag is cleared on every unit, the source included, so only allies matching this
			// call stay marked.
			this.BattlePlayer.unitData[j].skillData.abilityPartyCounter = false;
			if (_unit != j)
			{
				if (!this.BattlePlayer.unitData[j].checkDead())
				{
					// An ally joins if either its attribute or its tribe matches; both are not
					// required.
					if ((int)this.BattlePlayer.unitData[j].attribute == num || (int)this.BattlePlayer.unitData[j].getMonsterTribe() == num2)
					{
						this.BattlePlayer.unitData[j].skillData.abilityPartyCounter = true;
						result = true;
					}
				}
			}
		}
		// The source is marked as used even when no ally joined, so checkUnitPartyCounter will not
		// select it again.
		this.BattlePlayer.unitData[_unit].skillData.abilityUsePartyCounter = true;
		return result;
	}

	/// <summary>
	/// True if any unit can start an attack counter this turn.
	/// </summary>
	private bool checkAttackCounter(ref battlePlayerData _battlePlayer)
	{
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			if (this.checkUnitAttackCounter(ref _battlePlayer, i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same gating as the party counter but for the attack-counter ability and its own used flag.
	/// </summary>
	private bool checkUnitAttackCounter(ref battlePlayerData _battlePlayer, int _unit)
	{
		return !_battlePlayer.unitData[_unit].checkDead() && _battlePlayer.unitData[_unit].turnDamageHit && !_battlePlayer.unitData[_unit].skillData.abilityUseAttackCounter && _battlePlayer.unitData[_unit].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ATTACK_COUNTER);
	}

	/// <summary>
	/// Queues a counter skill for _unit against _enemy and switches the unit's selection to that
	/// skill, keeping the old selection in a backup field.
	/// </summary>
	private void setUnitSkillCounterData(int _unit, int _enemy)
	{
		// The last skill in the list is the default for a counter.
		int num = this.BattlePlayer.unitData[_unit].skillData.actionSkillList.Count - 1;
		if (!this.BattlePlayer.unitData[_unit].checkDead() && this.BattlePlayer.unitData[_unit].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_RANDOM_SKILL_COUNTER))
		{
			// A living unit with the random counter picks an index at random from the skill list.
			num = this.random(0, this.BattlePlayer.unitData[_unit].skillData.actionSkillList.Count);
		}
		this.BattlePlayer.unitData[_unit].skillData.abilityLastSkill = false;
		// A dead unit's last-skill ability overrides any earlier choice with skill 0 and records
		// abilityLastSkill.
		if (this.BattlePlayer.unitData[_unit].checkDead() && this.BattlePlayer.unitData[_unit].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_LAST_SKILL))
		{
			num = 0;
			this.BattlePlayer.unitData[_unit].skillData.abilityLastSkill = true;
		}
		battleSkillData battleSkillData = new battleSkillData();
		battleSkillData.m_unit = _unit;
		battleSkillData.m_enemy = _enemy;
		battleSkillData.m_fTime = 0f;
		// The entry starts in the order-wait sequence with no cut-in type or skill id. Its cut-in
		// name is the first matching counter or last-skill ability.
		battleSkillData.m_seq = battleSkillData.SEQ_SKILL.SEQ_SKILL_ORDER_WAIT;
		battleSkillData.m_cutinType = 0;
		battleSkillData.m_cutinSkillId = 0;
		for (int i = 0; i < this.BattlePlayer.unitData[_unit].skillData.abilityList.Count; i++)
		{
			if ((!this.BattlePlayer.unitData[_unit].checkDead() && this.BattlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_COUNTER)) || (!this.BattlePlayer.unitData[_unit].checkDead() && this.BattlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_RANDOM_SKILL_COUNTER)) || (this.BattlePlayer.unitData[_unit].checkDead() && this.BattlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_LAST_SKILL)))
			{
				battleSkillData.m_cutinSkillNameText = this.BattlePlayer.unitData[_unit].skillData.abilityList[i].autoSkillData.Name;
				break;
			}
		}
		this.battleSkillDataList.Add(battleSkillData);
		// When the chosen skill does not change colour, every enemy, from the opposing party or
		// enemyList, is pushed back by playerSkillEnemyAddDepth.
		if (!this.BattlePlayer.unitData[_unit].skillData.checkSkillTypeChangeColor(num, true))
		{
			if (this.checkEnemyPlayerBattle())
			{
				for (int j = 0; j < this.battleEnemyPlayer.unitData.Length; j++)
				{
					this.battleEnemyPlayer.unitData[j].addDepth(playerSkillEnemyAddDepth);
				}
			}
			else
			{
				for (int k = 0; k < this.enemyList.Count; k++)
				{
					this.enemyList[k].addDepth(playerSkillEnemyAddDepth);
				}
			}
		}
		this.BattlePlayer.unitData[_unit].actionSkillUseNum++;
		// The entry is read, its use count raised, and then stored back into the list so the
		// updated count is kept.
		gb2PlayerUnitSkillData.ACTIONSKILL_DATA actionSkillData = this.BattlePlayer.unitData[_unit].skillData.actionSkillList[num];
		actionSkillData.actionSkillUseCount++;
		this.BattlePlayer.unitData[_unit].skillData.actionSkillList[num] = actionSkillData;
		this.BattlePlayer.unitData[_unit].skillData.abilitySkillCounter = true;
		// The current selection is saved before being replaced by the counter skill.
		this.BattlePlayer.unitData[_unit].skillData.abilitySkillCounterBackUpSkillSelect = this.BattlePlayer.unitData[_unit].skillData.actionSkillSelect;
		this.BattlePlayer.unitData[_unit].skillData.actionSkillSelect = num;
	}
}
