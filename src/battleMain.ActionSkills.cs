/*
 * Carries out the action skills in battle. Each method takes the casting party unit's index and
 * skill parameters, then changes party units in BattlePlayer.unitData, enemies, or the puzzle
 * board (pzl, pzlMas), and plays sound effects. Enemies come from BattleEnemyPlayer.unitData when
 * checkEnemyPlayerBattle() holds, and from enemyList otherwise. The damage skills share one
 * pipeline: a base value from getSkillParam, a powerUp factor set by actionSkillAddPieceNum, then
 * getUnitSkillDamage, checkDamageInvalid and setEnemyDamage for each target, with the summed
 * result passed to abilityAttackDrain. Finally clearActionSkillAttackUp resets the caster's skill
 * attack-up state.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public partial class battleMain : MonoBehaviour {

    /// <summary>
    /// Raises the continuous attack count by _point for the caster alone when _targetType is 1. Any
    /// other value gives it to every living party unit, with no attribute or tribe filter.
    /// </summary>
    private void actionSkillContinueAttackNumUp(int _unit, int _targetType, int _point)
    {
        bool getOk = false;
        if (_targetType == 1)
        {
            BattlePlayer.unitData[_unit].skillData.setActionSkillContinueAttackNumUp(_point);
            getOk = true;
        }
        else
        {
            for (int i = 0; i < BattlePlayer.unitData.Length; i++)
            {
                if (BattlePlayer.unitData[i].checkDead()) continue;
                BattlePlayer.unitData[i].skillData.setActionSkillContinueAttackNumUp(_point);
                getOk = true;
            }
        }

        // The status-up sound plays only if at least one unit received the effect, so a party with
        // every unit dead stays silent.
        if (getOk)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STATUSUP);
        }
    }
    /// <summary>
    /// Stores the dance settings on the caster's skill data and always plays the status-up sound.
    /// </summary>
    private void actionSkillDance(int _unit, gb2PlayerUnitSkillData._DANCE_TYPE _type, int _point, int _targetRand, int _attribute)
    {
        BattlePlayer.unitData[_unit].skillData.setSkillDance(_type, _point, _targetRand, _attribute);
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STATUSUP);
    }
    /// <summary>
    /// Deals a flat skill hit plus a share of each target's HP given by _optionPoint as a percent.
    /// _targetType 5 hits every enemy and any other value hits _enemy. All damage dealt is summed
    /// for life drain.
    /// </summary>
    private void actionSkillMagicPercentageGuarantee(int _unit, int _enemy, int _targetType, int _point, int _optionPoint)
    {
        int damage, tmpDamage;
        int point = 0;
        int powerUp = 1;
        int drainDamage = 0;
        bool drain = false;

        // Flat part of the hit, derived from the caster's current attack power and _point.
        damage = getSkillParam(BattlePlayer.unitData[_unit].getAttackPower(), _point);
        // Damage multiplier from the pieces added to the skill: 0 pieces gives 1, 1 to 5 pieces
        // give 2, and 6 or more give 3. For example, 4 added pieces make powerUp 2.
        if (BattlePlayer.unitData[_unit].skillData.actionSkillAddPieceNum >= 6)
        {
            powerUp = 3;
        }
        else if (BattlePlayer.unitData[_unit].skillData.actionSkillAddPieceNum >= 1)
        {
            powerUp = 2;
        }

        // With no live enemy the method returns before clearActionSkillAttackUp, so the caster
        // keeps its attack-up state and no sound plays.
        if (!checkEnemyLive(0)) return;

        if (_targetType == 5)
        {
            // Records the all-target attack on the caster before the hits are applied.
            BattlePlayer.unitData[_unit].setActionSkillAllAttackInfo();

            if (checkEnemyPlayerBattle())
            {
                // drainDamage serves here as the number of enemy slots to visit.
                drainDamage = BattleEnemyPlayer.unitData.Length;
            }
            else
            {
                drainDamage = enemyList.Count;
            }
            for (int i = 0; i < drainDamage; i++)
            {
                if (checkEnemyPlayerBattle())
                {
                    if (BattleEnemyPlayer.unitData[i].checkDead()) continue;
                    // Ratio part for an enemy player unit, truncated to int. For example, unitHp
                    // 5000 with _optionPoint 20 gives 1000.
                    tmpDamage = (int)((float)BattleEnemyPlayer.unitData[i].unitHp * _optionPoint / 100);
                }
                else
                {
                    // A resisting enemy loses only the percentage part. The flat part is still
                    // added below.
                    if (enemyList[i].checkResistRatioDamage())
                    {
                        tmpDamage = 0;
                    }
                    else
                    {
                        tmpDamage = (int)((float)enemyList[i].getTotalDamageHp() * _optionPoint / 100);
                    }
                }
                // Adds the flat skill damage to the ratio part, so the percentage stacks on top of
                // the normal skill hit.
                tmpDamage += getUnitSkillDamage(_unit, i, damage);
                // An invalid hit zeroes the whole amount, both the ratio part and the flat part.
                if (checkDamageInvalid(_unit, i)) tmpDamage = 0;
                // setEnemyDamage applies the hit with the powerUp factor, and its return value is
                // what counts toward the drain total.
                tmpDamage = setEnemyDamage(_unit, i, tmpDamage, powerUp);
                setAttackHitSe(_unit);
                point += tmpDamage;
            }

            // Drain is based on the total dealt across all targets, not on each hit.
            if (abilityAttackDrain(ref turnBattlePlayer, _unit, point))
            {
                drain = true;
            }
        }
        else
        {
            // Single target. Unlike the all-target loop, this path has no dead check for enemy
            // player units.
            if (checkEnemyPlayerBattle())
            {
                tmpDamage = (int)((float)BattleEnemyPlayer.unitData[_enemy].unitHp * _optionPoint / 100);
            }
            else
            {
                if (enemyList[_enemy].checkResistRatioDamage())
                {
                    tmpDamage = 0;
                }
                else
                {
                    tmpDamage = (int)((float)enemyList[_enemy].getTotalDamageHp() * _optionPoint / 100);
                }
            }
            tmpDamage += getUnitSkillDamage(_unit, _enemy, damage);
            if (checkDamageInvalid(_unit, _enemy)) tmpDamage = 0;
            tmpDamage = setEnemyDamage(_unit, _enemy, tmpDamage, powerUp);
            setAttackHitSe(_unit);

            if (abilityAttackDrain(ref turnBattlePlayer, _unit, tmpDamage))
            {
                drain = true;
            }
        }
        // Reached on both branches, so any used skill attack-up is consumed once per cast.
        BattlePlayer.unitData[_unit].skillData.clearActionSkillAttackUp();

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HIT_SKILL);
        // The two heal sounds follow the hit sound only when abilityAttackDrain reported a drain.
        if(drain){
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_SMALL);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER);
        }
    }
    /// <summary>
    /// Recolours up to getAbilityPieceChangeNum(_point) randomly picked pieces from
    /// skillPieceTargetList. The new colour is the piece type mapped from _resultAttribute. Only
    /// pieces whose condition is not normal are actually changed.
    /// </summary>
    private void actionSkillPieceRefreshChangeColor(int _targetType, int _resultAttribute, int _point, bool _stateRefresh)
    {
        bool itemGet = false;
        int rand, p;
        gb2Puzzle._PZL_TYPE type = getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)_resultAttribute);

        // Fills skillPieceTargetList with the candidate board indices for this target type. The
        // list is shared state and is consumed below.
        setSkillPieceTargetList(_targetType);
        for (int i = 0; i < getAbilityPieceChangeNum(_point); i++)
        {
            // Stops early once every candidate has been drawn, so a small board can yield fewer
            // changes than requested.
            if (skillPieceTargetList.Count <= 0) break;
            rand = random(0, skillPieceTargetList.Count);
            p = skillPieceTargetList[rand];
            // An entry of -1 uses up this iteration and is left in the list.
            if (p == -1) continue;
            // Pieces in the normal condition are not recoloured but are still removed from the
            // list and counted below.
            if (pzl[p].conditionType != gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL)
            {
                // With _stateRefresh the piece object is deleted and its condition cleared before
                // the recolour, and a refresh particle plays at its position.
                if (_stateRefresh)
                {
                    deletePieceObject(p);
                    pzl[p].statusRefresh();
                    skillChangePuzzle(p, type, true);
                    loadEffectDataParticle(pieceRefreshEffectParticlePrefab, pzl[p].getWorldPos().x, pzl[p].getWorldPos().y, 1, false);
                }
                else
                {
                    skillChangePuzzle(p, type, true);
                }
            }
            // Removing the drawn index keeps the same piece from being picked twice in one cast.
            skillPieceTargetList.RemoveAt(rand);
            itemGet = true;
        }

        // The extra recovery sound marks the condition refresh, and the colour change sound plays
        // for either mode.
        if (itemGet)
        {
            if (_stateRefresh)
            {
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER);
            }
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_COLOR_CHANGE);
        }
    }
    /// <summary>
    /// Cancels enemy skills, and only in enemy-player battles. Outside them, both branches do
    /// nothing.
    /// </summary>
    private void actionSkillSkillCancel(int _unit, int _enemy, int _targetType, int _rate)
    {
        int n;
        if (_targetType == 5)
        {
            if (checkEnemyPlayerBattle())
            {
                int len = BattleEnemyPlayer.unitData.Length;
                for (int i = 0; i < len; i++)
                {
                    if (BattleEnemyPlayer.unitData[i].checkDead()) continue;
                    if (!BattleEnemyPlayer.unitData[i].skillData.checkSilentGuard())
                    {
                        n = random(0, 100);
                        // A unit is cancelled when the roll n is at most _rate. For example, _rate
                        // 30 cancels on rolls 0 to 30, and _rate 0 always cancels. Units with
                        // silent guard are never rolled.
                        if (n <= _rate || _rate == 0)
                        {
                            unitSkillCancel(ref turnBattleEnemyPlayer, i);
                        }
                    }
                }
            }
        }
        else
        {
            // Single target. Here the dead check is not applied before the silent-guard check.
            if (checkEnemyPlayerBattle())
            {
                if (!BattleEnemyPlayer.unitData[_enemy].skillData.checkSilentGuard())
                {
                    n = random(0, 100);
                    if (n <= _rate || _rate == 0)
                    {
                        unitSkillCancel(ref turnBattleEnemyPlayer, _enemy);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Only stores the turn-end magic parameters on the caster. The effect is resolved later from
    /// skillData.
    /// </summary>
    private void actionSkillTurnEndMagic(int _unit, int _skillIndex, int _point, int _optionPoint)
    {
        BattlePlayer.unitData[_unit].skillData.setSkillTurnEndMagic(_skillIndex, _point, _optionPoint);
    }
    /// <summary>
    /// Stores the piece guard for _turn turns on the caster.
    /// </summary>
    private void actionSkillPieceGuard(int _unit, int _turn, int _point)
    {
        BattlePlayer.unitData[_unit].skillData.setSkillPieceGuard(_turn, _point);
    }
    /// <summary>
    /// Marks the caster as the damage target for _turn turns.
    /// </summary>
    private void actionSkillDamageTarget(int _unit, int _turn)
    {
        BattlePlayer.unitData[_unit].skillData.setSkillDamageTarget(_turn);
    }
    /// <summary>
    /// Magic that, with _targetType 5, hits every enemy and then every other party unit. Otherwise
    /// it hits _enemy on the side chosen by _target, where 1 redirects the hit to the caster's own
    /// party. While turnBattleEnemyPlayer points at turnBattlePlayer, backUpPlayer holds the real
    /// enemy side.
    /// </summary>
    private void actionSkillRandomTargetMagic(int _unit, int _target, int _enemy, int _targetType, int _point)
    {
        int damage, tmpDamage;
        int point = 0;
        int powerUp = 1;
        int drainDamage = 0;
        bool targetSet = false;
        bool drain = false;

        damage = getSkillParam(BattlePlayer.unitData[_unit].getAttackPower(), _point);
        if (BattlePlayer.unitData[_unit].skillData.actionSkillAddPieceNum >= 6)
        {
            powerUp = 3;
        }
        else if (BattlePlayer.unitData[_unit].skillData.actionSkillAddPieceNum >= 1)
        {
            powerUp = 2;
        }

        // The live check uses _target, so a self-side cast tests that side instead of the enemy
        // side.
        if (!checkEnemyLive(_target)) return;

        if (_targetType == 5)
        {
            BattlePlayer.unitData[_unit].setActionSkillAllAttackInfo();

            if (checkEnemyPlayerBattle())
            {
                drainDamage = BattleEnemyPlayer.unitData.Length;
            }
            else
            {
                drainDamage = enemyList.Count;
            }
            // First pass hits the enemy side with the default target arguments.
            for (int i = 0; i < drainDamage; i++)
            {
                // Dead units are skipped only in enemy-player battles. In monster battles every
                // enemyList entry is visited.
                if (checkEnemyPlayerBattle() && BattleEnemyPlayer.unitData[i].checkDead()) continue;
                tmpDamage = getUnitSkillDamage(_unit, i, damage);
                if (checkDamageInvalid(_unit, i)) tmpDamage = 0;
                tmpDamage = setEnemyDamage(_unit, i, tmpDamage, powerUp);
                setAttackHitSe(_unit);
                point += tmpDamage;
            }

            // Points the enemy-side reference at the caster's own side, so the second pass lands
            // on party units.
            backUpPlayer = turnBattleEnemyPlayer;
            turnBattleEnemyPlayer = turnBattlePlayer;
            targetSet = true;

            drainDamage = BattleEnemyPlayer.unitData.Length;
            for (int i = 0; i < drainDamage; i++)
            {
                // The caster is excluded from its own area hit.
                if (i == _unit) continue;
                if (BattleEnemyPlayer.unitData[i].checkDead()) continue;
                // The trailing 1 passes the self-side target to the damage, invalid check and
                // apply calls, matching the redirected reference.
                tmpDamage = getUnitSkillDamage(_unit, i, damage, 0, 1);
                if (checkDamageInvalid(_unit, i, 1)) tmpDamage = 0;
                tmpDamage = setEnemyDamage(_unit, i, tmpDamage, powerUp, false, 1);
                setAttackHitSe(_unit);
                point += tmpDamage;
            }
            // The drain uses damage from both passes combined.
            if (abilityAttackDrain(ref turnBattlePlayer, _unit, point))
            {
                drain = true;
            }
        }
        else
        {
            // A _target of 1 uses the same swap as the all-target branch before hitting unit
            // _enemy.
            if (_target == 1)
            {
                backUpPlayer = turnBattleEnemyPlayer;
                turnBattleEnemyPlayer = turnBattlePlayer;
                targetSet = true;
            }

            // _target is forwarded so the damage calls handle the chosen side.
            tmpDamage = getUnitSkillDamage(_unit, _enemy, damage, 0, _target);
            if (checkDamageInvalid(_unit, _enemy, _target)) tmpDamage = 0;
            tmpDamage = setEnemyDamage(_unit, _enemy, tmpDamage, powerUp, false, _target);
            setAttackHitSe(_unit);

            if (abilityAttackDrain(ref turnBattlePlayer, _unit, tmpDamage))
            {
                drain = true;
            }
        }
        BattlePlayer.unitData[_unit].skillData.clearActionSkillAttackUp();

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HIT_SKILL);
        if (drain)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_SMALL);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER);
        }
        // Puts the enemy-side reference back after the sounds, but only when
        // checkEnemyPlayerBattle() holds.
        if (targetSet)
        {
            if (checkEnemyPlayerBattle()) turnBattleEnemyPlayer = backUpPlayer;
        }
    }
    /// <summary>
    /// Grants the sealed attack-up to the caster when _targetType is 1. Otherwise it goes to each
    /// living party unit that passes checkSkillTarget for the type, attribute and tribe. Each
    /// recipient shows its own particle.
    /// </summary>
    private void actionSkillAttackUpSkillSealed(int _unit, int _attribute, int _tribe, int _targetType, int _point)
    {
        bool getOk = false;
        if (_targetType == 1)
        {
            BattlePlayer.unitData[_unit].skillData.setActionSkillAttackUpSkillSealed(_point);
            loadEffectDataParticle(skillKyojinNoChikaraPrefab, BattlePlayer.unitData[_unit].getWorldPos().x, BattlePlayer.unitData[_unit].getWorldPos().y, 3, false);
            getOk = true;
        }
        else
        {
            for (int i = 0; i < BattlePlayer.unitData.Length; i++)
            {
                if (BattlePlayer.unitData[i].checkDead()) continue;
                // The caster is not exempt here, so it receives the buff only if it matches the
                // filter.
                if (checkSkillTargetUnit(i, _targetType, _attribute, _tribe))
                {
                    BattlePlayer.unitData[i].skillData.setActionSkillAttackUpSkillSealed(_point);
                    loadEffectDataParticle(skillKyojinNoChikaraPrefab, BattlePlayer.unitData[i].getWorldPos().x, BattlePlayer.unitData[i].getWorldPos().y, 3, false);
                    getOk = true;
                }
            }
        }

        if (getOk)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_KYOJIN_NO_CHIKARA);
        }
    }
    /// <summary>
    /// Heals every living party unit from the caster's attack power. Units of _tribe get
    /// _optionPoint added to _point, and the ability recover boost scales every amount.
    /// </summary>
    private void actionSkillAllRecoverTargetUp(int _unit, int _baseRecover, int _point, int _animationId, int _tribe, int _optionPoint)
    {
        bool voice = false;
        bool se = false;
        int recover;
        // An _animationId above 1 is passed as the voice flag for each recovery and also selects
        // the small heal sound below.
        if (_animationId > 1) voice = true;
        int recoverPoint;
        // The boost is read once for the caster and applied to every unit.
        float boostUp = getAbilityRecoverBoost(ref turnBattlePlayer, _unit);
        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            if (BattlePlayer.unitData[i].checkDead()) continue;
            // For example, with _point 100 and _optionPoint 50, a matching-tribe unit is healed by
            // getSkillParam at 150 and the others at 100, plus _baseRecover in both cases.
            if ((int)BattlePlayer.unitData[i].getMonsterTribe() == _tribe)
            {
                recoverPoint = _baseRecover + getSkillParam(BattlePlayer.unitData[_unit].getAttackPower(), _point + _optionPoint);
            }
            else
            {
                recoverPoint = _baseRecover + getSkillParam(BattlePlayer.unitData[_unit].getAttackPower(), _point);
            }
            // Truncated after scaling. For example, recoverPoint 1201 with boostUp 1.5 gives 1801.
            recover = (int)(recoverPoint * boostUp);
            unitActionSkillRecover(ref turnBattlePlayer, i, recover, voice);
            se = true;
        }

        // The large-heal sound is used when no voice was requested.
        if (se)
        {
            if (voice)
            {
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_SMALL);
            }
            else
            {
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_LARGE);
            }
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER);
        }

        // Counted on every call, even if every unit was dead and nobody was healed.
        recoverSkillCount++;
    }
    /// <summary>
    /// Magic whose power comes from the strongest other party unit of _tribe instead of the caster.
    /// Returns that unit's index, or -1 when none matched or no enemy was alive.
    /// </summary>
    private int actionSkillMagicPartyStrong(int _unit, int _enemy, int _targetType, int _tribe, int _point, bool _strongMonsterLive = false)
    {
        int damage, tmpDamage;
        int point = 0;
        int powerUp = 1;
        int drainDamage = 0;
        int attackPower = 0;
        int attackUnit = -1;
        bool drain = false;
        // Searches every party unit except the caster for the highest attack power within the
        // tribe.
        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            if (i == _unit) continue;
            // Dead units count as candidates unless _strongMonsterLive is set.
            if (_strongMonsterLive && BattlePlayer.unitData[i].checkDead()) continue;
            if (_tribe == (int)BattlePlayer.unitData[i].getMonsterTribe())
            {
                // The strict comparison keeps the earlier index on ties. For example, attacks of
                // 800 at index 1 and 1200 at indexes 3 and 4 select 3.
                if (BattlePlayer.unitData[i].getAttackPower() > attackPower)
                {
                    attackPower = BattlePlayer.unitData[i].getAttackPower();
                    attackUnit = i;
                }
            }
        }

        // With no match, attackPower stays 0 and the damage is getSkillParam of 0. The powerUp
        // factor still comes from the caster.
        damage = getSkillParam(attackPower, _point);
        if (BattlePlayer.unitData[_unit].skillData.actionSkillAddPieceNum >= 6)
        {
            powerUp = 3;
        }
        else if (BattlePlayer.unitData[_unit].skillData.actionSkillAddPieceNum >= 1)
        {
            powerUp = 2;
        }

        // Returns before any damage or attack-up clearing, with the same -1 used for no matching
        // unit.
        if (!checkEnemyLive(0)) return -1;

        if (_targetType == 5)
        {
            BattlePlayer.unitData[_unit].setActionSkillAllAttackInfo();

            if (checkEnemyPlayerBattle())
            {
                drainDamage = BattleEnemyPlayer.unitData.Length;
            }
            else
            {
                drainDamage = enemyList.Count;
            }
            for (int i = 0; i < drainDamage; i++)
            {
                if (checkEnemyPlayerBattle() && BattleEnemyPlayer.unitData[i].checkDead()) continue;
                tmpDamage = getUnitSkillDamage(_unit, i, damage);
                if (checkDamageInvalid(_unit, i)) tmpDamage = 0;
                tmpDamage = setEnemyDamage(_unit, i, tmpDamage, powerUp);
                setAttackHitSe(_unit);
                point += tmpDamage;
            }

            if (abilityAttackDrain(ref turnBattlePlayer, _unit, point))
            {
                drain = true;
            }
        }
        else
        {
            tmpDamage = getUnitSkillDamage(_unit, _enemy, damage);
            if (checkDamageInvalid(_unit, _enemy)) tmpDamage = 0;
            tmpDamage = setEnemyDamage(_unit, _enemy, tmpDamage, powerUp);
            setAttackHitSe(_unit);

            if (abilityAttackDrain(ref turnBattlePlayer, _unit, tmpDamage))
            {
                drain = true;
            }
        }
        BattlePlayer.unitData[_unit].skillData.clearActionSkillAttackUp();

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HIT_SKILL);
        if (drain)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_SMALL);
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER);
        }

        // Index of the unit whose attack was used, for the caller to act on.
        return attackUnit;
    }
    /// <summary>
    /// Revives dead party units to a share of max HP set by _point, then binds each one for _turn
    /// turns unless its bind guard succeeds. _targetType 5 revives all of them, and any other value
    /// revives the one from getDeadUnitIndex. Returns whether anyone was revived.
    /// </summary>
    private bool actionSkillRevivalBind(int _unit, int _targetType, int _point, int _turn)
    {
        int reviveHp, reviveUnit;
        bool reviveOk = false;
        if (_targetType == 5)
        {
            for (int i = 0; i < BattlePlayer.unitData.Length; i++)
            {
                if (!BattlePlayer.unitData[i].checkDead()) continue;
                // Clears the HP lower limit before reviving, so the revive HP is applied to the
                // restored limit.
                BattlePlayer.unitData[i].refreshHpLimitLower();
                reviveHp = getSkillParam(BattlePlayer.unitData[i].unitMaxHp, _point);
                BattlePlayer.unitData[i].revive(reviveHp);
                loadEffectDataParticle(reviveEffectPrefab, BattlePlayer.unitData[i].getWorldPos().x, BattlePlayer.unitData[i].getWorldPos().y, 2, false);
                reviveOk = true;
                // The guard is rolled per revived unit. On success the unit shows the guard
                // particle and sound instead of the bind.
                if (lotAbilityStateGuard(ref battlePlayer, i, ABILITY_STATE_GUARD.ABILITY_STATE_GUARD_BIND))
                {
                    loadEffectDataParticle(guardEffectParticlePrefab, BattlePlayer.unitData[i].getWorldPos().x, BattlePlayer.unitData[i].getWorldPos().y, 1, false);
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_GUARD);
                }
                else
                {
                    BattlePlayer.unitData[i].setBind(_turn);
                }
            }
        }
        else
        {
            // getDeadUnitIndex returns -1 when nobody is dead, and then nothing happens.
            reviveUnit = getDeadUnitIndex();
            if (reviveUnit != -1)
            {
                BattlePlayer.unitData[reviveUnit].refreshHpLimitLower();
                reviveHp = getSkillParam(BattlePlayer.unitData[reviveUnit].unitMaxHp, _point);
                BattlePlayer.unitData[reviveUnit].revive(reviveHp);
                loadEffectDataParticle(reviveEffectPrefab, BattlePlayer.unitData[reviveUnit].getWorldPos().x, BattlePlayer.unitData[reviveUnit].getWorldPos().y, 2, false);
                reviveOk = true;
                if (lotAbilityStateGuard(ref battlePlayer, reviveUnit, ABILITY_STATE_GUARD.ABILITY_STATE_GUARD_BIND))
                {
                    loadEffectDataParticle(guardEffectParticlePrefab, BattlePlayer.unitData[reviveUnit].getWorldPos().x, BattlePlayer.unitData[reviveUnit].getWorldPos().y, 1, false);
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_GUARD);
                }
                else
                {
                    BattlePlayer.unitData[reviveUnit].setBind(_turn);
                }
            }
        }

        // The revive sound plays once however many units returned.
        if (reviveOk)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_REVIVE);
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Turns every living party unit except the caster into monster _id. It clears their pending
    /// monster-change state and, when _skillSealed is set, seals their skills permanently.
    /// </summary>
    private void actionSkillChangeMonster(int _unit, int _id, bool _skillSealed)
    {
        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            if (i == _unit) continue;
            if (BattlePlayer.unitData[i].checkDead()) continue;
            BattlePlayer.unitData[i].changeMonster(_id);
            BattlePlayer.unitData[i].skillData.clearActionSkillChangeMonster();
            if (_skillSealed)
            {
                BattlePlayer.unitData[i].skillData.setActionSkillPermanentSkillSealed();
            }
        }
        // Status-up abilities tied to target monsters are recalculated once after all changes.
        setAbilityTargetMonsterStatusUpUpdate(ref turnBattlePlayer);
    }
    /// <summary>
    /// Converts board pieces of each targeted enemy's attribute into _resultAttribute. It makes
    /// getAbilityPieceChangeNum(_point) attempts per enemy through replacePiece.
    /// </summary>
    private void actionSkillTargetEnemyAttributePieceChange(int _unit, int _enemy, int _targetType, int _resultAttribute, int _point)
    {
        int eAttribute;
        bool itemGet = false;
        // Builds the attribute list that the replacePiece calls below draw from.
        setPieceAttributeList();
        if (_targetType == 5)
        {
            int loop;
            if (checkEnemyPlayerBattle())
            {
                loop = BattleEnemyPlayer.unitData.Length;
            }
            else
            {
                loop = enemyList.Count;
            }
            for (int i = 0; i < loop; i++)
            {
                if (checkEnemyPlayerBattle())
                {
                    if (BattleEnemyPlayer.unitData[i].checkDead()) continue;
                    eAttribute = (int)BattleEnemyPlayer.unitData[i].attribute;
                }
                else
                {
                    // Monster enemies are not checked for death here, so every enemyList entry
                    // drives its own attempts.
                    eAttribute = (int)enemyList[i].attribute;
                }
                // Enemies sharing an attribute each run a full set of attempts, so two enemies of
                // one attribute double the conversions.
                for (int j = 0; j < getAbilityPieceChangeNum(_point); j++)
                {
                    if (replacePiece(eAttribute, _resultAttribute))
                    {
                        itemGet = true;
                    }
                }
            }
        }
        else
        {
            // Single target. A dead enemy player unit converts nothing.
            if (checkEnemyPlayerBattle())
            {
                if (!BattleEnemyPlayer.unitData[_enemy].checkDead())
                {
                    eAttribute = (int)BattleEnemyPlayer.unitData[_enemy].attribute;
                    for (int j = 0; j < getAbilityPieceChangeNum(_point); j++)
                    {
                        if (replacePiece(eAttribute, _resultAttribute))
                        {
                            itemGet = true;
                        }
                    }
                }
            }
            else
            {
                eAttribute = (int)enemyList[_enemy].attribute;
                for (int j = 0; j < getAbilityPieceChangeNum(_point); j++)
                {
                    if (replacePiece(eAttribute, _resultAttribute))
                    {
                        itemGet = true;
                    }
                }
            }
        }

        // The colour change sound plays only if at least one replacement succeeded.
        if (itemGet)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_COLOR_CHANGE);
        }
    }
    /// <summary>
    /// Gives the damage reverse barrier to the caster alone when _targetType is 1. Otherwise it
    /// goes to living party units passing checkSkillTarget. Unlike the sealed attack-up, no
    /// particle is shown.
    /// </summary>
    private void actionSkillDamageReverseBarrier(int _unit, int _attribute, int _tribe, int _targetType, int _point)
    {
        bool getOk = false;
        if (_targetType == 1)
        {
            BattlePlayer.unitData[_unit].skillData.setActionSkillDamageReverseBarrier(_point);

            getOk = true;
        }
        else
        {
            for (int i = 0; i < BattlePlayer.unitData.Length; i++)
            {
                if (BattlePlayer.unitData[i].checkDead()) continue;
                if (checkSkillTargetUnit(i, _targetType, _attribute, _tribe))
                {
                    BattlePlayer.unitData[i].skillData.setActionSkillDamageReverseBarrier(_point);
                    getOk = true;
                }
            }
        }

        if (getOk)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STATUSUP);
        }
    }
    /// <summary>
    /// Reorders the 6 by 5 board by piece type value. pzlMas is indexed [column j 0..5][row i
    /// 0..4], and rows are visited from 4 down to 0. Empty, broken, gimmick, enemy-core and
    /// excluded-condition cells are left where they are.
    /// </summary>
    private void actionSkillBoardPieceSorting()
    {
        int pz, pz2, attributeValue, attributeValue2, x, y;
        bool itemGet = false;
        for (int i = 4; i >= 0; i--)
        {
            for (int j = 0; j < 6; j++)
            {
                pz = pzlMas[j][i].pzl;
                if (pz == -1) continue;
                if (checkBrokenSpace(pz)) continue;
                if (checkGimmickPiece(pz)) continue;
                if (checkEnemyCore(pzl[pz].type)) continue;
                if (checkNotTargetPieceCondition(pz)) continue;
                // Each eligible cell shows a colour-change particle and marks the skill as having
                // acted.
                setEffectDataParticle(pieceChangeColorEffectData, pzl[pz].getWorldPos().x, pzl[pz].getWorldPos().y, 2);
                itemGet = true;
                attributeValue = (int)pzl[pz].type;
                x = j;
                // Scans forward from cell (j, i) to column 5 on that row, then through columns 0
                // to 5 of each lower-numbered row, because x is reset after the first row.
                for (int di = i; di >= 0; di--)
                {
                    for (int dj = x; dj < 6; dj++)
                    {
                        // Re-read every step, so the comparison uses whichever piece currently
                        // sits at (j, i) after earlier swaps. The pz == pz2 check skips the cell
                        // itself.
                        pz = pzlMas[j][i].pzl;
                        pz2 = pzlMas[dj][di].pzl;
                        if (pz2 == -1) continue;
                        if (pz == pz2) continue;
                        if (checkBrokenSpace(pz2)) continue;
                        if (checkGimmickPiece(pz2)) continue;
                        if (checkEnemyCore(pzl[pz2].type)) continue;
                        if (checkNotTargetPieceCondition(pz2)) continue;

                        attributeValue = (int)pzl[pz].type;
                        attributeValue2 = (int)pzl[pz2].type;

                        // Whenever the piece at (j, i) has a greater type value than a later
                        // eligible piece, the two positions are exchanged through
                        // changePositionPiece.
                        if (attributeValue > attributeValue2)
                        {
                            changePositionPiece(j, i, dj, di);
                        }
                    }
                    x = 0;
                }
            }
        }

        if (itemGet)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_COLOR_CHANGE);
        }
    }
    private void actionSkillBoardEqualityRefresh()
    {
        int pz;
        int rand;
        int redNum, blueNum, greenNum, yellowNum, purpleNum;
        List<int> tmpList = new List<int>();
        tmpList.Clear();
        gb2Puzzle._PZL_TYPE type;
        for (int j = 0; j < 6; j++)
        {
            for (int i = 0; i < 5; i++)
            {
                // Collects every eligible cell. Skipped cells keep their piece and colour.
                pz = pzlMas[j][i].pzl;
                if (pz == -1) continue;
                if (checkBrokenSpace(pz)) continue;
                if (checkGimmickPiece(pz)) continue;
                if (checkEnemyCore(pzl[pz].type)) continue;
                if (checkNotTargetPieceCondition(pz)) continue;
                // Removes the piece object and shows the cell background fully opaque before the
                // cell gets a new colour.
                deletePieceObject(pz);
                pzlMas[j][i].bgObjSprite.alpha = 1;
                tmpList.Add(pz);
            }
        }

        // 色個数算出
        redNum = tmpList.Count / 5;
        // Each of the five colours gets an equal share by integer division. For example, 28
        // eligible pieces give 5 of each colour, and the 3 left over are handled by the final
        // else.
        blueNum = tmpList.Count / 5;
        greenNum = tmpList.Count / 5;
        yellowNum = tmpList.Count / 5;
        purpleNum = tmpList.Count / 5;

        // Runs until every collected cell has been recoloured, removing one per pass.
        while (true)
        {
            if (tmpList.Count <= 0) break;
            // Colours are handed out in a fixed order but to randomly drawn cells, which scatters
            // them across the board.
            rand = random(0, tmpList.Count);
            pz = tmpList[rand];
            if (redNum > 0)
            {
                type = gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
                redNum--;
            }
            else if (blueNum > 0)
            {
                type = gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
                blueNum--;
            }
            else if (greenNum > 0)
            {
                type = gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
                greenNum--;
            }
            else if (yellowNum > 0)
            {
                type = gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
                yellowNum--;
            }
            else if (purpleNum > 0)
            {
                type = gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
                purpleNum--;
            }
            else
            {
                // Leftover cells get a type drawn from random(0, 5) cast to the piece type.
                type = (gb2Puzzle._PZL_TYPE)random(0, 5);
            }
            pzl[pz].setRefresh(type);
            setEffectDataParticle(pieceChangeColorEffectData, pzl[pz].getWorldPos().x, pzl[pz].getWorldPos().y, 2);
            tmpList.RemoveAt(rand);
        }
        // Enemy cores are updated after the whole board is reassigned.
        updateEnemyCore();

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_COLOR_CHANGE);
    }
    /// <summary>
    /// Lowers the attack of enemies that pass checkSkillTarget for the given attribute and tribe.
    /// _targetType 5 covers every enemy, and any other value covers _enemy.
    /// </summary>
    private void actionSkillEnemyAttackDown(int _unit, int _enemy, int _targetType, int _targetAttribute, int _targetTribe, int _point)
    {
        // No enemy alive means no effect and no sound.
        if (!checkEnemyLive(0)) return;
        int attribute, tribeType;
        if (_targetType == 5)
        {
            int len;
            if (checkEnemyPlayerBattle())
            {
                len = BattleEnemyPlayer.unitData.Length;
            }
            else
            {
                len = enemyList.Count;
            }

            for (int i = 0; i < len; i++)
            {
                if (checkEnemyPlayerBattle())
                {
                    if (BattleEnemyPlayer.unitData[i].checkDead()) continue;
                    attribute = (int)BattleEnemyPlayer.unitData[i].attribute;
                    tribeType = (int)BattleEnemyPlayer.unitData[i].getMonsterTribe();
                }
                else
                {
                    attribute = (int)enemyList[i].attribute;
                    tribeType = (int)enemyList[i].getMonsterTribe();
                }
                // Enemies failing the attribute or tribe filter are skipped without a particle.
                if (checkSkillTarget(attribute, tribeType, _targetAttribute, _targetTribe))
                {
                    if (checkEnemyPlayerBattle())
                    {
                        BattleEnemyPlayer.unitData[i].skillData.setActionSkillAttackDown(_point);
                        loadEffectDataParticle(damageUpEffectPrefab, BattleEnemyPlayer.unitData[i].getWorldPos().x, BattleEnemyPlayer.unitData[i].getWorldPos().y, 2, false);
                    }
                    else
                    {
                        // Monster enemies take the reduction through setAttackDownNum. Enemy
                        // player units store it in their skill data instead.
                        enemyList[i].setAttackDownNum(_point, 1);
                        loadEffectDataParticle(damageUpEffectPrefab, enemyList[i].getWorldPos().x, enemyList[i].getWorldPos().y, 2, false);
                    }
                }
            }
        }
        else
        {
            if (checkEnemyPlayerBattle())
            {
                attribute = (int)BattleEnemyPlayer.unitData[_enemy].attribute;
                tribeType = (int)BattleEnemyPlayer.unitData[_enemy].getMonsterTribe();
            }
            else
            {
                attribute = (int)enemyList[_enemy].attribute;
                tribeType = (int)enemyList[_enemy].getMonsterTribe();
            }
            if (checkSkillTarget(attribute, tribeType, _targetAttribute, _targetTribe))
            {
                if (checkEnemyPlayerBattle())
                {
                    BattleEnemyPlayer.unitData[_enemy].skillData.setActionSkillAttackDown(_point);
                    loadEffectDataParticle(damageUpEffectPrefab, BattleEnemyPlayer.unitData[_enemy].getWorldPos().x, BattleEnemyPlayer.unitData[_enemy].getWorldPos().y, 2, false);
                }
                else
                {
                    enemyList[_enemy].setAttackDownNum(_point, 1);
                    loadEffectDataParticle(damageUpEffectPrefab, enemyList[_enemy].getWorldPos().x, enemyList[_enemy].getWorldPos().y, 2, false);
                }
            }
        }

        // The sound plays once the live check passes, even if no enemy matched the filter.
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_OJAMA_DAMAGE);
    }
}
