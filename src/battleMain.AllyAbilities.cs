/*
 * Applies a party's automatic abilities during battle: passive stat boosts, a skill-multiplier
 * boost, turn-start enemy delays, attack-count changes and the chain of effects that runs when
 * units die. The status-up helpers choose target units from one source unit's ability data and
 * pass each match to setAbilityStatusUpSingle or its OverLap twin, which record the boost in the
 * target's skillData lists. updateAbilityStatusUpAll later adds those list entries onto the ATK/HP
 * totals and refreshes max HP. setAbilityUnitDead works in a fixed order and relies on each unit's
 * justDead flag to know who has just fallen. Sound effects are gathered in flags and each one
 * plays at most once per pass.
 */
using UnityEngine;

public partial class battleMain : MonoBehaviour {
  // ------------------------------------------------
  // 味方関連-アビリティ-計算系
  // ------------------------------------------------

  // 全員対象系(全員)
  private void setAbilityStatusUpAll(ref battlePlayerData _battlePlayer, masterDataManager.AUTO_SKILL_EFFECT _type, int _unit, int _ability) {
    // The source unit's skillData decides, for each party member's attribute and tribe, whether
    // ability _ability covers it; the source unit can match itself, since the loop includes index
    // _unit.
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      if (_battlePlayer.unitData[_unit].skillData.checkAbilityStatusUpAll(_ability, _type, _battlePlayer.unitData[i].attribute, _battlePlayer.unitData[i].getAbilityMonsterTribe())) {
        // Ability id and second attribute are passed as 0, so the recorded entry carries only
        // condition type, attribute, tribe and the effect value.
        setAbilityStatusUpSingle(ref _battlePlayer, i, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.ConditionType, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Attribute, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Tribe, 0, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
      }
    }
  }

  // 全員対象系((条件属性を持つ)全員)
  private void setAbilityStatusUpMultiAttribute(ref battlePlayerData _battlePlayer, int _unit, int _ability) {
    // A member qualifies if its attribute equals either the ability's Attribute or its
    // OptionValue, which acts as a second accepted attribute here.
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      if ((_battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Attribute != (int)_battlePlayer.unitData[i].attribute)
        && (_battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue != (int)_battlePlayer.unitData[i].attribute)) {
        // A member that matches neither attribute gets no boost.
        continue;
      }
      // OptionValue is forwarded as the second attribute, so the recorded entry keeps both
      // accepted attributes.
      setAbilityStatusUpSingle(ref _battlePlayer, i, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.ConditionType, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Attribute, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue, 0, 0, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
    }
  }

  // 全員対象系((条件性別を持つ)全員)
  private void setAbilityStatusUpAllTargetGender(ref battlePlayerData _battlePlayer, int _unit, int _ability) {
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      // OptionValue is read as the required gender and compared with each member's gender through
      // the source unit's checkGender.
      if (_battlePlayer.unitData[_unit].skillData.checkGender((monsterMasterData.MONSTER_GENDER)_battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue, _battlePlayer.unitData[i].gender)) {
        // Only the gender condition is passed on, again through OptionValue; attribute and tribe
        // are left as 0.
        setAbilityStatusUpSingle(ref _battlePlayer, i, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.ConditionType, 0, 0, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
      }
    }
  }

  // 全員対象系(特定アビリティを習得している対象)
  private void setAbilityStatusUpLearnAbility(ref battlePlayerData _battlePlayer, int _unit, int _ability) {
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      // Here OptionValue is an ability id, and a member is boosted only if its own skillData
      // already lists that ability.
      if (_battlePlayer.unitData[i].skillData.checkAbilityId(_battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue)) {
        // Unlike setAbilityStatusUpAll, this path passes the ability's AbilityId on to the
        // target's list.
        setAbilityStatusUpSingle(ref _battlePlayer, i, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.AbilityId, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.ConditionType, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Attribute, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Tribe, 0, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
      }
    }
  }

  // 全員対象系(特定アビリティを習得している対象)(上書き)
  private void setAbilityStatusUpLearnAbilityOverLap(ref battlePlayerData _battlePlayer, int _unit, int _ability) {
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      // Same target rule as setAbilityStatusUpLearnAbility, but no ability id is passed, and the
      // boost goes through the OverLap list setter.
      if (_battlePlayer.unitData[i].skillData.checkAbilityId(_battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue)) {
        setAbilityStatusUpSingleOverLap(ref _battlePlayer, i, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.ConditionType, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Attribute, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Tribe, 0, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));      
      }
    }
  }

  // 全員対象系(指定したモンスター図鑑IDを持つ対象)
  private void setAbilityStatusUpTargetMonsterCategoryId(ref battlePlayerData _battlePlayer, int _unit, int _ability) {
    // Here OptionValue is compared with each member's monsterCategoryID, so only members of that
    // category are boosted.
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      if (_battlePlayer.unitData[i].monsterCategoryID == _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue) {
        setAbilityStatusUpSingle(ref _battlePlayer, i, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.AbilityId, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.ConditionType, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Attribute, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Tribe, 0, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
      }
    }
  }

  // 全員対象系(指定したモンスター図鑑IDを持つ対象)(上書き)
  private void setAbilityStatusUpTargetMonsterCategoryIdOverLap(ref battlePlayerData _battlePlayer, int _unit, int _ability) {
    // Same category match as the method above, but the boost goes through the OverLap setter,
    // which takes no ability id.
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      if (_battlePlayer.unitData[i].monsterCategoryID == _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue) {
        setAbilityStatusUpSingleOverLap(ref _battlePlayer, i, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.ConditionType, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Attribute, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Tribe, 0, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
      }
    }
  }

  // ステータス上昇(条件属性タイプ(場にいる時))
  private void setAbilityStatusUpAttributeNumAbilitySingle(ref battlePlayerData _battlePlayer, int _unit, int _ability, int _attributeNum) {
    // OptionValue is a minimum count: with OptionValue 3 and _attributeNum 4 the boost applies,
    // and with _attributeNum 2 it does not. Only the source unit itself receives it.
    if (_battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue <= _attributeNum) {
      setAbilityStatusUpSingle(ref _battlePlayer, _unit, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.AbilityId, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.ConditionType, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Attribute, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Tribe, 0, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
    }
  }

  // 全員対象系(条件属性タイプ(場にいる時))
  private void setAbilityStatusUpAttributeNumAbility(ref battlePlayerData _battlePlayer, int _unit, int _ability, int _attributeNum) {
    // Same threshold test as the single version, but once it passes, every party member is
    // boosted, with no attribute or tribe filter at this level.
    if (_battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue <= _attributeNum) {
      for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
        setAbilityStatusUpSingle(ref _battlePlayer, i, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.AbilityId, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.ConditionType, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Attribute, 0, _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.Tribe, 0, _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability));
      }
    }
  }

  /// <summary>
  /// Shared end point for the non-overlap helpers: it records one boost entry on unit _unit, and
  /// any filtering by attribute, tribe or gender is left to the skillData list.
  /// </summary>
  private void setAbilityStatusUpSingle(ref battlePlayerData _battlePlayer, int _unit, int _abilityId, int _conditionType, int _attribute, int _secondAttribute, int _tribe, int _gender, int _effectValue) {
    _battlePlayer.unitData[_unit].skillData.setAbilityStatusUpAllList(_abilityId, _conditionType, _attribute, _secondAttribute, _tribe, _gender, _effectValue);
  }

  /// <summary>
  /// Counterpart of setAbilityStatusUpSingle for the OverLap helpers. It has no ability id argument
  /// and writes through setAbilityStatusUpAllListOverLap instead.
  /// </summary>
  private void setAbilityStatusUpSingleOverLap(ref battlePlayerData _battlePlayer, int _unit, int _conditionType, int _attribute, int _secondAttribute, int _tribe, int _gender, int _effectValue) {
    _battlePlayer.unitData[_unit].skillData.setAbilityStatusUpAllListOverLap(_conditionType, _attribute, _secondAttribute, _tribe, _gender, _effectValue);
  }

  // 全体強化
  private void updateAbilityStatusUpAll(ref battlePlayerData _battlePlayer) {
    // Each entry in a unit's abilityStatusUpAllList is added onto that unit's existing totals;
    // nothing here sets the totals back to zero first, so the entries are summed on every call.
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      for (int j = 0; j < _battlePlayer.unitData[i].skillData.abilityStatusUpAllList.Count; j++) {
        // Condition types 2, 1, 12 and 18 are handled; an entry with any other type adds nothing,
        // but it still causes max HP to be recomputed below.
        if (_battlePlayer.unitData[i].skillData.abilityStatusUpAllList[j].conditionType == 2) {
          // ATK
          _battlePlayer.unitData[i].skillData.abilityAtkUpAll += _battlePlayer.unitData[i].skillData.abilityStatusUpAllList[j].point;
        } else if (_battlePlayer.unitData[i].skillData.abilityStatusUpAllList[j].conditionType == 1) {
          // HP
          _battlePlayer.unitData[i].skillData.abilityHpUpAll += _battlePlayer.unitData[i].skillData.abilityStatusUpAllList[j].point;
        } else if (_battlePlayer.unitData[i].skillData.abilityStatusUpAllList[j].conditionType == 12) {
          // 攻撃&HP
          _battlePlayer.unitData[i].skillData.abilityAtkUpAll += _battlePlayer.unitData[i].skillData.abilityStatusUpAllList[j].point;
          // Type 12 adds the same point value to both totals, so an entry of 10 adds 10 ATK and 10
          // HP.
          _battlePlayer.unitData[i].skillData.abilityHpUpAll += _battlePlayer.unitData[i].skillData.abilityStatusUpAllList[j].point;
        } else if (_battlePlayer.unitData[i].skillData.abilityStatusUpAllList[j].conditionType == 18) {
          // HP%
          _battlePlayer.unitData[i].skillData.abilityHpPercentUpAll += _battlePlayer.unitData[i].skillData.abilityStatusUpAllList[j].point;
        }

        // Max HP is recomputed after each entry so it reflects the totals just changed; a unit
        // with an empty list keeps its current unitMaxHp.
        _battlePlayer.unitData[i].unitMaxHp = _battlePlayer.unitData[i].getHp();
      }
    }
  }

  // スキル倍率上昇
  private void setAbilitySkillEffectValueUp(ref battlePlayerData _battlePlayer, int _unit, int _ability) {
    // The boost is applied to every party member whatever its attribute, with OptionValue and the
    // ability's effect value passed to each one.
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      _battlePlayer.unitData[i].skillData.setAbilitySkillEffectValueUp(
        _battlePlayer.unitData[_unit].skillData.abilityList[_ability].autoSkillData.OptionValue,
        _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(_ability)
      );
    }
  }

  // ターン開始時のアビリティ
  private bool setAbilityTurnStart(ref battlePlayerData _battlePlayer) {
    // Returns true if any delay took effect this turn, so the caller can tell whether something
    // happened.
    bool _result = false;
    int _rand, _rateData;
    bool _effectSound = false;
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      // The threat check comes before the dead check, so on the first turn after a floor move a
      // unit with this ability can trigger it even while dead.
      if (m_floorMoveFirstTurn && _battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_THREAT)) {
        _rand = random(0, 100);
        // One roll per unit with the threat ability: with a threat value of 30, a roll of 30 or
        // less delays every enemy by 1 turn.
        if (_rand <= _battlePlayer.unitData[i].skillData.getAbilityThreatValue()) {
          for (int j = 0; j < enemyList.Count; j++) {
            unitActionSKillEnemyDelay(j, 1, false, true);
            _effectSound = true;
          }
          _result = true;
        }
      }

      // Dead units skip the per-turn delay abilities below.
      if (_battlePlayer.unitData[i].checkDead()) {
        continue; // DEAD
      }

      for (int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++) {
        // These random delays apply only outside battles against another player.
        if (!checkEnemyPlayerBattle() && _battlePlayer.unitData[i].skillData.checkAbilitySingle(j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ENEMY_EVERY_TURN_RANDOM_DELAY)) {
          for (int k = 0; k < enemyList.Count; k++) {
            _rand = random(0, 100);
            // Each enemy gets its own roll, and the success rate comes from the ability's effect
            // value together with how many times that enemy has already been delayed.
            _rateData = getActionSkillEnemyDelayRate(_battlePlayer.unitData[i].skillData.getAbilityEffectValue(j), enemyList[k].attackTurnDelayCount);
            if (_rand <= _rateData) {
              // OptionValue sets how many turns a successful roll adds.
              unitActionSKillEnemyDelay(k, _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.OptionValue, true, true);
              _effectSound = true;
              _result = true;
            }
          }
        }
      }
    }

    // The slow sound plays once, however many enemies were delayed.
    if (_effectSound) {
      GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_SLOW);
    }

    return _result;
  }

  private void setAbilityAttack(ref battlePlayerData _battlePlayer, int _unit) {
    int _value = 0;
    // The continuous-attack count depends on the party's pzlMatch value; a result of 0 or less
    // leaves attackNum as it was.
    if (_battlePlayer.unitData[_unit].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_CONTINUOUS_ATTACK)) {
      _value = _battlePlayer.unitData[_unit].skillData.getAbilityContinuousAttackValue(_battlePlayer.pzlMatch);
      if (_value > 0) {
        _battlePlayer.unitData[_unit].attackNum = _value;
      }
    }
    // Each twice-attack ability with a positive value overwrites attackNum, so the last one in the
    // list wins over both earlier ones and the continuous-attack count.
    for (int i = 0; i < _battlePlayer.unitData[_unit].skillData.abilityList.Count; i++) {
      if (_battlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TWICE_ATTACK)) {
        _value = _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(i);
        if (_value > 0) {
          _battlePlayer.unitData[_unit].attackNum = _value;
        }
      }
    }
  }

  /// <summary>
  /// _enemy is the index of the enemy that gets the on-death debuffs, and -1 means there is none.
  /// </summary>
  private void setAbilityUnitDead(ref battlePlayerData _battlePlayer, int _enemy, int _changeEnemy = -1) {
    int _enemyDelay = 0;
    int _enemyAtkWeakening= 0;
    int _recoverValue;
    int _hp;
    int _enemyTarget,_attribute, _tribe;
    // Holds the largest inheritance attack-up among the units that have just died, applied later
    // to every living unit.
    int _result = 0;
    bool _recoverEffect = false;
    bool _damageUpEffect = false;
    bool _ojamaEffect = false;
    bool _slowEffect = false;
    bool _heal = false;
    bool _revive = false;

    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      // The heal accumulators are cleared first, because the dead-party-recover step adds onto
      // them and the final loop reads them.
      _battlePlayer.unitData[i].skillData.abilityRecoverValue = 0;
      _battlePlayer.unitData[i].skillData.abilityRecoverFixedValue = 0;
      _battlePlayer.unitData[i].skillData.abilityRecoverEffectLarge = false;
    }

    // When on-death abilities are sealed, every justDead flag is cleared and nothing else happens,
    // so these deaths never trigger their abilities later.
    if (checkAbilityUnitDeadSealed(ref _battlePlayer)) {
      for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
        _battlePlayer.unitData[i].justDead = false;
      }
      return;
    }

    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      if (!_battlePlayer.unitData[i].checkDead()) {
        continue; // LIVE
      }
      // A newly dead unit with the shared-fate ability hands everything to abilityCommonDestiny
      // and returns at once, so the steps below, including clearing justDead, are skipped.
      if (_battlePlayer.unitData[i].justDead && _battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_COMMON_DESTINY)) {
        abilityCommonDestiny(ref _battlePlayer);
        return;
      }
    }
    // Party damage from dying units comes before the revive step, so it lands before anyone is
    // brought back.
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      if (!_battlePlayer.unitData[i].checkDead()) {
        continue; // LIVE
      }
      if (_battlePlayer.unitData[i].justDead && _battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_PARTY_DAMAGE)) {
        int _damage = _battlePlayer.unitData[i].skillData.getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_PARTY_DAMAGE);
        if (_damage > 0) {
          abilityDeadPartyDamage(ref _battlePlayer, _damage);
        }
      }
    }

    // 味方リザレクション
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      if (!_battlePlayer.unitData[i].checkDead()) {
        continue; // LIVE
      }
      // Only a unit that has just died can use its revive abilities; a unit that died earlier does
      // not trigger them again.
      if (_battlePlayer.unitData[i].justDead) {
        for (int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++) {
          if (_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_ALL_REVIVE)) {
            // With a use limit of 1 for each ability slot, a revive ability that has already fired
            // is skipped.
            if (!_battlePlayer.unitData[i].skillData.checkAbilityUse(j, 1)) {
              continue;
            }
            _recoverValue = _battlePlayer.unitData[i].skillData.getAbilityEffectValue(j);
            if (_recoverValue > 0) {
              _attribute = _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.Attribute;
              _tribe = _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.Tribe;
              // Every dead unit that matches the ability's attribute and tribe is revived, and
              // this can include the unit that carries the ability.
              for (int k = 0; k < _battlePlayer.unitData.Length; k++) {
                if (!_battlePlayer.unitData[k].checkDead()) {
                  continue; // LIVE
                }
                if (!checkSkillTarget((int)_battlePlayer.unitData[k].attribute, (int)_battlePlayer.unitData[k].getMonsterTribe(), _attribute, _tribe)) {
                  continue;
                }
                // The HP floor is refreshed before HP is derived from unitMaxHp, and the revived
                // unit gets getSkillParam of that max and the ability's value.
                _battlePlayer.unitData[k].refreshHpLimitLower();
                _hp = getSkillParam(_battlePlayer.unitData[k].unitMaxHp, _recoverValue);
                _battlePlayer.unitData[k].revive(_hp);
                loadEffectDataParticle(reviveEffectPrefab, _battlePlayer.unitData[k].getWorldPos().x, _battlePlayer.unitData[k].getWorldPos().y, 2f);
                _revive = true;
                // Clearing justDead keeps a revived unit from triggering its own on-death
                // abilities later in this call.
                _battlePlayer.unitData[k].justDead = false;
              }
              // The use count goes up once per ability, not once per unit revived.
              _battlePlayer.unitData[i].skillData.addAbilityUseCount(j);
            }
          }
          // This ability revives only the unit that carries it, then turns it into the monster
          // given by OptionValue.
          if (_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_REVIVE_CHANGE_MONSTER_POWER_DOWN)) {
            if (!_battlePlayer.unitData[i].skillData.checkAbilityUse(j, 1)) {
              continue;
            }
            _recoverValue = _battlePlayer.unitData[i].skillData.getAbilityEffectValue(j);
            if (_recoverValue > 0) {
              _battlePlayer.unitData[i].refreshHpLimitLower();
              _hp = getSkillParam(_battlePlayer.unitData[i].unitMaxHp, _recoverValue);
              _battlePlayer.unitData[i].revive(_hp);
              loadEffectDataParticle(reviveEffectPrefab, _battlePlayer.unitData[i].getWorldPos().x, _battlePlayer.unitData[i].getWorldPos().y, 2f);
              _revive = true;
              _battlePlayer.unitData[i].changeMonster(_battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.OptionValue, false);
              // Target-monster status boosts are recalculated because the party now holds a
              // different monster.
              setAbilityTargetMonsterStatusUpUpdate(ref _battlePlayer);

              // The cost of this revival is a halved attack on the changed unit.
              _battlePlayer.unitData[i].skillData.setAbilityAttackHalf();
              _battlePlayer.unitData[i].justDead = false;
              _battlePlayer.unitData[i].skillData.addAbilityUseCount(j);
            }
          }
        }
      }
    }

    // Units revived above are no longer dead and skip this loop, so only units still dead can
    // trigger these on-death effects.
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      if (!_battlePlayer.unitData[i].checkDead()) {
        continue; // LIVE
      }

      if (_battlePlayer.unitData[i].justDead) {
        if (_battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_INHERITANCE)) {
          // Example: soul 20 and level 49 with max level 99 give a soul value of 21, a power of
          // 100 + 50 + 21 = 171 and a cap of 300, so an inheritance value of 60 becomes 60 × 171 /
          // 300 = 34.2, truncated to 34.
          int _soulValue = 1 + _battlePlayer.unitData[i].soul;
          if (_soulValue > 100) {
            _soulValue = 100;
          }
          // The soul term is capped at 100 and the power at its max, so the scale factor never
          // goes above 1.
          int _monsterPowerLevel = 100 + (1 + _battlePlayer.unitData[i].monsterLv) + (int)_soulValue;
          int _monsterPowerLevelMax = 200 + (1 + _battlePlayer.unitData[i].monsterMaxLv);
          if (_monsterPowerLevel > _monsterPowerLevelMax) {
            _monsterPowerLevel = _monsterPowerLevelMax;
          }
          _recoverValue = (int)((float)_battlePlayer.unitData[i].skillData.getAbilityInheritanceValue() * (float)_monsterPowerLevel / _monsterPowerLevelMax);
          // With several inheritance units dying at once, only the largest value is kept; the
          // values are not added together.
          if (_result < _recoverValue) {
            _result = _recoverValue;
          }
        }
        if (_battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_PARTY_RECOVER)) {
          _recoverValue = _battlePlayer.unitData[i].skillData.getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_PARTY_RECOVER);
          if (_recoverValue > 0) {
            // An animation level above 1 marks the heal on each recipient as the large effect and
            // picks the large heal sound.
            int _effectLevel = _battlePlayer.unitData[i].skillData.getAbilityAnimationLevel(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_PARTY_RECOVER);
            for (int j = 0; j < _battlePlayer.unitData.Length; j++) {
              // Every living unit adds the value to its heal total, so two recover abilities dying
              // together stack.
              if (_battlePlayer.unitData[j].checkDead()) {
                continue; // DEAD
              }
              if (_effectLevel > 1) {
                _recoverEffect = true;
                _battlePlayer.unitData[j].skillData.abilityRecoverEffectLarge = true;
              }
              _battlePlayer.unitData[j].skillData.abilityRecoverValue += _recoverValue;
            }
          }
        }

        _enemyTarget = _enemy;
        // The debuffs below need a target enemy; with _enemy at -1 they are skipped.
        if (_enemyTarget != -1) {
          if (_battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_ENEMY_DELAY)) {
            _enemyDelay = _battlePlayer.unitData[i].skillData.getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_ENEMY_DELAY);
            if (_enemyDelay > 0) {
              if (!checkEnemyPlayerBattle()) {
                // (エネミー側はアビリティ発動ができない)
                unitActionSKillEnemyDelay(_enemyTarget, _enemyDelay, false, true);
                // The slow sound is only flagged when the delay really happens, which is never in
                // a player battle.
                _slowEffect = true;
              }
            }
          }
          if (_battlePlayer.unitData[i].skillData.checkAbility(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_ENEMY_ATK_WEAKENING)) {
            _enemyAtkWeakening = _battlePlayer.unitData[i].skillData.getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_ENEMY_ATK_WEAKENING);
            if (_enemyAtkWeakening > 0) {
              // In a player battle the target index refers to the opposing player's units, so the
              // weakening goes to BattlePlayer instead of enemyList.
              if(checkEnemyPlayerBattle()) {
                // 対人戦
                BattlePlayer.unitData[_enemyTarget].skillData.setActionSkillAttackWeakening(_enemyAtkWeakening);
                loadEffectDataParticle(damageUpEffectPrefab, BattlePlayer.unitData[_enemyTarget].getWorldPos().x, BattlePlayer.unitData[_enemyTarget].getWorldPos().y, 2f);
              } else {
                // (エネミー側はアビリティ発動ができない)
                enemyList[_enemyTarget].setAttackWeakening(_enemyAtkWeakening);
                loadEffectDataParticle(damageUpEffectPrefab, enemyList[_enemyTarget].getWorldPos().x, enemyList[_enemyTarget].getWorldPos().y, 2f);
                // The ojama sound is flagged only when an enemy-list target is weakened.
                _ojamaEffect = true;
              }
            }
          }
        }
      }
      // justDead is cleared for each unit still dead, whether or not it had any ability, so none
      // of these deaths is processed again.
      _battlePlayer.unitData[i].justDead = false;
    }

    // 全体回復
    for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
      // Living units, including those revived above, receive the combined attack-up and healing.
      if (_battlePlayer.unitData[i].checkDead()) {
        continue; // DEAD
      }
      if (_result > 0) {
        // 遺志効果(攻撃力上昇)
        _battlePlayer.unitData[i].skillData.setActionSkillAttackUp(_result, false);
        _damageUpEffect = true;
      }
      if (_battlePlayer.unitData[i].skillData.abilityRecoverValue > 0) {
        // アビリティ回復
        unitActionSkillRatioRecover(ref _battlePlayer, i, _battlePlayer.unitData[i].skillData.abilityRecoverValue, _battlePlayer.unitData[i].skillData.abilityRecoverEffectLarge);
        _heal = true;
      }
    }

    // Each kind of sound plays at most once, however many units triggered it.
    if (_damageUpEffect) {
      GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STATUSUP);
    }
    if (_slowEffect) {
      GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_SLOW);
    }
    if (_ojamaEffect) {
      GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_OJAMA_DAMAGE);
    }
    if (_heal) {
      // The large heal sound plays if any recover ability had animation level above 1; otherwise
      // the small one plays.
      if (_recoverEffect) {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_LARGE);
      } else {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_SMALL);
      }
    }
    if (_revive) {
      GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_REVIVE);
    }
  }
}
