/*
 * Evaluates the passive abilities of party units during battle: rolled bonuses, attack-up values,
 * stat boosts for matching monsters, arena-only effects and board effects that recolor, convert or
 * erase puzzle pieces. Most methods take a battlePlayerData by ref, loop over its unitData, and
 * match each unit's skillData.abilityList entries by AUTO_SKILL_EFFECT type through
 * checkAbilitySingle or checkAbility, then read getAbilityEffectValue, getAbilityTypeEffectValue
 * or autoSkillData fields. Methods that cover both sides call a per-player helper for the player
 * data and, only when checkEnemyPlayerBattle is true, for the enemy player too. Board methods read
 * the shared pzlMas grid and pzl array and skip empty, broken, gimmick, enemy-core and excluded
 * cells. Many return a busy flag that is true when something changed or an effect was played, and
 * playerBattleStartAbilityMain is a per-frame sequence that returns true only once it reaches END.
 */
using UnityEngine;
using System.Collections.Generic;
using static masterDataManager;

public partial class battleMain : MonoBehaviour {
    // メンバーのダメージ吸収参照(救世主)
    private int getAbilityDamageRefrection(ref battlePlayerData _battlePlayer, int _unit)
    {
        // Sums rather than takes the maximum: every matching entry on this one unit rolls on its
        // own, and each passing entry adds its effect value, so two entries of 10 and 20 that both
        // pass give 30, while no match or no pass gives 0.
        int res = 0;
        for(int i = 0; i < _battlePlayer.unitData[_unit].skillData.abilityList.Count; i++)
        {
            if(_battlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_RANDOM_REFLECTION_DAMAGE_COUNTER))
            {
                // The roll passes when it is not above OptionValue, so with an OptionValue of 30 a
                // roll of 30 passes and a roll of 31 fails; a fresh roll is made on every call.
                int rate = random(0, 100);
                if(rate <= _battlePlayer.unitData[_unit].skillData.abilityList[i].autoSkillData.OptionValue)
                {
                    res += _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(i);
                }
            }
        }
        return res;
    }

    // 石削り必要値を再設定
    void checkAbilityRockReduceNum()
    {
        // The enemy player's value is only recalculated in a battle against another player;
        // otherwise battleEnemyPlayer keeps whatever value it already had.
        checkPlayerAbilityRockReduceNum(ref battlePlayer);
        if(checkEnemyPlayerBattle())
        {
            checkPlayerAbilityRockReduceNum(ref battleEnemyPlayer);
        }
    }
    void checkPlayerAbilityRockReduceNum(ref battlePlayerData _battlePlayer)
    {
        // Reset to 0 first because the loop only adds, and every call rolls again, so the value
        // can change from one call to the next.
        _battlePlayer.abilityRockReduceNum = 0;
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
	        // Units are not filtered by checkDead here, so every unit's matching entries get a
	        // roll.
	        for(int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++)
            {
                if (_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_RANDOM_STONE_BREAK))
                {
			        int _rate = random(0, 100);
                    if(_rate <= _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.OptionValue)
                    {
                        // Effect values of all passing entries across all units add together, e.g.
                        // two passing entries of 1 each give 2.
                        _battlePlayer.abilityRockReduceNum += _battlePlayer.unitData[i].skillData.getAbilityEffectValue(j);

                    }
                }
            }
        }
    }

    // 武器攻撃を全体攻撃に(変更)するか
    bool checkAbilityWeaponAttackAll(ref battlePlayerData _battlePlayer, int _unit)
    {
        // Either of the two weapon damage-up ability types is enough; checkAbility looks at the
        // unit's whole ability list, not one entry.
        if (_battlePlayer.unitData[_unit].skillData.checkAbility(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_WEAPON_DAMAGE_UP_ALL_ATTACK))
        {
            return true;
        }
        if (_battlePlayer.unitData[_unit].skillData.checkAbility(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_WEAPON_DAMAGE_UP_ALL_ATTACK_NORMAL_ALL_ATTACK))
        {
            return true;
        }
        
        // A unit without an equipped weapon can still return true through its abilities above; the
        // null check only guards the weapon skill lookup.
        if (_battlePlayer.unitData[_unit].equipWeaponData != null)
        {
            // The weapon skill type is read as an int and compared with the WEAPON_SKILL value, so
            // only that one weapon skill turns attacks into all-target attacks.
            if(_battlePlayer.unitData[_unit].equipWeaponData.getEquipSkillType() == (int)masterDataManager.WEAPON_SKILL.WEAPON_SKILL_ATKUP_ATTACK_BOARD)
            {
                return true;
            }
        }
        return false;
    }

    // 武器攻撃力アップ
    int checkAbilityWeaponAttackUp(ref battlePlayerData _battlePlayer, int _unit)
    {
        // Adds the summed effect value of each of the two ability types the unit has; the weapon
        // skill that checkAbilityWeaponAttackAll also accepts adds nothing here, so such a unit
        // returns 0.
        int res = 0;
        if (_battlePlayer.unitData[_unit].skillData.checkAbility(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_WEAPON_DAMAGE_UP_ALL_ATTACK))
        {
            res += _battlePlayer.unitData[_unit].skillData.getAbilityTypeEffectValue(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_WEAPON_DAMAGE_UP_ALL_ATTACK);
        }
        if (_battlePlayer.unitData[_unit].skillData.checkAbility(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_WEAPON_DAMAGE_UP_ALL_ATTACK_NORMAL_ALL_ATTACK))
        {
            res += _battlePlayer.unitData[_unit].skillData.getAbilityTypeEffectValue(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_WEAPON_DAMAGE_UP_ALL_ATTACK_NORMAL_ALL_ATTACK);
        }
        return res;
    }

    // コンボスキルの発動コンボ数が減るか
    int getEnemyAbilityComboSkillAddComboNum(ref battlePlayerData _abilityPlayer)
    {
        // Returns the largest matching effect value among living opposing units, not their sum,
        // and 0 when there are none.
        int res = 0;
        int tmp = 0;
        // Outside a battle against another player, or with no player data, no opposing units exist
        // to read, so the method returns 0 early.
        if (!checkEnemyPlayerBattle())
        {
            return res;
        }
        if (_abilityPlayer == null)
        {
            return res;
        }
        // The opposing side is looked up by this player's user id; its result is used without a
        // null check.
        battlePlayerData _enemyPlayer = getBattleEnemyPlayer(_abilityPlayer.playerUserId);
        for (int i = 0; i < _enemyPlayer.unitData.Length; i++)
        {
            if (_enemyPlayer.unitData[i].checkDead())
            {
                continue;
            }
	        for(int j = 0; j < _enemyPlayer.unitData[i].skillData.abilityList.Count; j++)
            {
                if (_enemyPlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ENEMY_COMBO_SKILL_NUM_UP))
                {
                    tmp = _enemyPlayer.unitData[i].skillData.getAbilityEffectValue(j);
                    // Keeps the maximum, so entries of 2 and 3 spread over two living units give
                    // 3, not 5.
                    if (res < tmp)
                    {
                        res = tmp;
                    }
                }
            }
        }
        return res;
    }

    // 序盤に盤面をフラットに
    void checkAbilityStartBoardFlat()
    {
        // Both sides are checked with separate ifs, so the enemy side is still looked at after the
        // player side is found, and the board is flattened once at most.
        bool busy = false;
        if(checkAbilityPlayerStartBoardFlat(ref turnBattlePlayer))
        {
            busy = true;
        }
        if(checkEnemyPlayerBattle())
        {
	        if(checkAbilityPlayerStartBoardFlat(ref turnBattleEnemyPlayer))
            {
                busy = true;
            }
        }
        if(busy)
        {
            setAbilityStartBoardFlat();
        }
    }
    bool checkAbilityPlayerStartBoardFlat(ref battlePlayerData _battlePlayer)
    {
        // True as soon as any unit, living or dead, has the ability; the effect value is not read.
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            if (_battlePlayer.unitData[i].skillData.checkAbility(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_START_BOARD_FLAT))
            {
                return true;
            }
        }
        return false;
    }
    void setAbilityStartBoardFlat()
    {
        // Builds the list of piece indices that may be recolored; empty cells (-1), broken spaces,
        // gimmick pieces, enemy cores and pieces rejected by checkNotTargetPieceCondition stay as
        // they are.
        List<int> targetPieceList = new List<int>();
        targetPieceList.Clear();
        for(int y = 0; y < (int)GAMECOMMON._PZL_PZL_NUM._MAX_Y; y++)
        {
            for(int x = 0; x < (int)GAMECOMMON._PZL_PZL_NUM._MAX_X; x++)
            {
                int i = pzlMas[y][x].pzl;
                if(i == -1)
                {
                    continue;
                }
                if(checkBrokenSpace(i))
                {
                    continue;
                }
                if(checkGimmickPiece(i))
                {
                    continue;
                }
                if(checkEnemyCore(pzl[i].type, true))
                {
                    continue;
                }
                if (checkNotTargetPieceCondition(i))
                {
                    continue;
                }
                targetPieceList.Add(i);
            }
        }
        // Each of the five colors gets the same quota, the eligible count divided by _MAX_X with
        // integer division; for example, 30 pieces with a _MAX_X of 6 would give 5 of each color,
        // and 23 pieces would give 3 each, 15 in all, leaving 8 for the random branch below.
        int red = targetPieceList.Count / (int)GAMECOMMON._PZL_PZL_NUM._MAX_X;
        int blue = targetPieceList.Count / (int)GAMECOMMON._PZL_PZL_NUM._MAX_X;
        int green = targetPieceList.Count / (int)GAMECOMMON._PZL_PZL_NUM._MAX_X;
        int yellow = targetPieceList.Count / (int)GAMECOMMON._PZL_PZL_NUM._MAX_X;
        int purple = targetPieceList.Count / (int)GAMECOMMON._PZL_PZL_NUM._MAX_X;
        gb2Puzzle._PZL_TYPE changeType;
        while((targetPieceList.Count > 0))
        {
            // The piece is picked at random while the color follows the fixed order red, blue,
            // green, yellow, purple, so which cells get which color is random even though the
            // counts are set.
            int p = random(0, targetPieceList.Count);
            int i = targetPieceList[p];
            if (red > 0)
            {
                changeType = gb2Puzzle._PZL_TYPE._PZL_TYPE_RED;
                red--;
            }
            else if (blue > 0)
            {
                changeType = gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE;
                blue--;
            }
            else if (green > 0)
            {
                changeType = gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN;
                green--;
            }
            else if (yellow > 0)
            {
                changeType = gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW;
                yellow--;
            }
            else if (purple > 0)
            {
                changeType = gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;
                purple--;
            }
            else
            {
                // Pieces left over after all quotas run out get a type cast from random(0, 5), so
                // their colors are not balanced.
                changeType = (gb2Puzzle._PZL_TYPE)random(0, 5);
            }
            
            pzl[i].setPuzzleType(changeType);
            // Removing the picked index ensures each piece is recolored exactly once and that the
            // loop ends when the list is empty.
            targetPieceList.RemoveAt(p);
        }
    }

    // アリーナで対象変更
    void checkAbilityAttackTargetChangeArena(ref battlePlayerData _battlePlayer)
    {
        // Only runs in battles against another player; elsewhere the targeting flags are left
        // unchanged.
        if (!checkEnemyPlayerBattle())
        {
            return;
        }
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            if (_battlePlayer.unitData[i].checkDead())
            {
                continue;
            }
            // A unit that is already targeted can only lose the mark through the charm roll, and
            // an untargeted unit can only gain it through the targeted roll, so each living unit
            // rolls at most one of the two per call.
            if(_battlePlayer.unitData[i].attackTarget)
            {
                if(checkAbilityCharmArena(ref _battlePlayer,i))
                {
                    if(_battlePlayer.unitData[i].attackTargetObj != null)
                    {
                        // The marker object is hidden before the flag is cleared so the display
                        // matches the state; a missing marker object is tolerated.
                        _battlePlayer.unitData[i].attackTargetObj.SetActive(false);
                    }
                    _battlePlayer.unitData[i].attackTarget = false;
                }
            }
            else
            {
                if (checkAbilityTargetedArena(ref _battlePlayer,i))
                {
                    setPlayerAttackTarget(ref _battlePlayer, i);
                }
            }
        }
    }
    // 挑発
    bool checkAbilityCharmArena(ref battlePlayerData _battlePlayer, int _unit)
    {
        if (_battlePlayer.unitData[_unit].skillData.checkAbility(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_CHARM))
        {
            // Unlike the rolls above, the chance here is the type's effect value, not OptionValue:
            // with an effect value of 40, a roll up to 40 passes.
            int rate = random(0, 100);
            if (rate <= _battlePlayer.unitData[_unit].skillData.getAbilityTypeEffectValue(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_CHARM))
            {
                return true;
            }
        }
        return false;
    }
    // 名指し
    bool checkAbilityTargetedArena(ref battlePlayerData _battlePlayer, int _unit)
    {
        if (_battlePlayer.unitData[_unit].skillData.checkAbility(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TARGETED))
        {
            // Same rule as the charm check: a roll not above the TARGETED effect value passes, and
            // a unit without the ability always returns false.
            int rate = random(0, 100);
            if(rate <= _battlePlayer.unitData[_unit].skillData.getAbilityTypeEffectValue(AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TARGETED))
            {
                return true;
            }
        }
        return false;
    }

    // 通常攻撃力アップ
    int getAbilityNormalAttackUp(ref battlePlayerData _battlePlayer, int _unit)
    {
        // The result is the single largest bonus found, not a sum, and 0 when nothing matches.
        int res = 0;
        int tmp = 0;
        // Living party members, the unit itself included, grant their
        // TARGET_ATTRIBUTE_NORMAL_ATTACK_UP bonus only when the entry's Attribute equals this
        // unit's attribute.
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            if(_battlePlayer.unitData[i].checkDead())
            {
                continue;
            }
            for(int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++)
            {
                if(_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TARGET_ATTRIBUTE_NORMAL_ATTACK_UP))
                {
                    if(_battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.Attribute == (int)_battlePlayer.unitData[_unit].attribute)
                    {
                        tmp = _battlePlayer.unitData[i].skillData.getAbilityEffectValue(j);
                        if(res < tmp)
                        {
                            res = tmp;
                        }
                    }
                }
            }
        }
        // The unit's own NORMAL_ATTACK_UP entries compete with the attribute bonuses above; for
        // example, an ally bonus of 15 and an own bonus of 10 give 15. These entries are read
        // without a checkDead test.
        for(int i = 0; i < _battlePlayer.unitData[_unit].skillData.abilityList.Count; i++)
        {
	        if(_battlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_NORMAL_ATTACK_UP))
            {
                tmp = _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(i);
                if(res < tmp)
                {
                    res = tmp;
                }
            }
        }
        return res;
    }

    // スキルの攻撃力アップ
    int getAbilitySkillAttackUp(ref battlePlayerData _battlePlayer, int _unit)
    {
        int res = 0;
        int tmp = 0;
        // Only the unit's own SKILL_ATTACK_UP entries count, and the largest one wins, so entries
        // of 5 and 8 give 8.
        for(int i = 0; i < _battlePlayer.unitData[_unit].skillData.abilityList.Count; i++)
        {
            if(_battlePlayer.unitData[_unit].skillData.checkAbilitySingle(i, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_ATTACK_UP))
            {
                tmp = _battlePlayer.unitData[_unit].skillData.getAbilityEffectValue(i);
                if(res < tmp)
                {
                    res = tmp;
                }
            }
        }
        return res;
    }

    // 特定モンスターのステータス上昇
    void setAbilityTargetMonsterStatusUpUpdate(ref battlePlayerData _battlePlayer)
    {
        // All four working values are cleared first because the passes below only raise them
        // through maximum comparisons starting from 0.
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            _battlePlayer.unitData[i].skillData.calcHpUpValue = 0;
            _battlePlayer.unitData[i].skillData.calcAtkUpValue = 0;
            _battlePlayer.unitData[i].skillData.calcHpUpAllValue = 0;
            _battlePlayer.unitData[i].skillData.calcAtkUpAllValue = 0;
        }

        int targetMonsterCategoryId;
        int conditionType;
        int effectTmp;
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            for(int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++)
            {
                if(_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_STATUS_UP_TARGET_MONSTER))
                {
                    // For this type OptionValue is read as the monster category id to match and
                    // ConditionType picks HP, attack, or both.
                    targetMonsterCategoryId = _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.OptionValue;
                    effectTmp = _battlePlayer.unitData[i].skillData.getAbilityEffectValue(j);
                    conditionType = _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.ConditionType;
                    // The boost goes to every unit whose monsterCategoryID matches, the holder and
                    // dead units included, into the All values; from several sources only the
                    // largest effect survives, so 10 and 15 give 15.
                    for (int m = 0; m < _battlePlayer.unitData.Length; m++)
                    {
                        if(_battlePlayer.unitData[m].monsterCategoryID == targetMonsterCategoryId)
                        {
                            if( conditionType == (int)monsterMasterData.ABILITY_CONDITION_TYPE.CONDITION_TYPE_HPANDATK )
                            {
                                if(_battlePlayer.unitData[m].skillData.calcHpUpAllValue < effectTmp)
                                {
                                    _battlePlayer.unitData[m].skillData.calcHpUpAllValue = effectTmp;
                                }
                                if(_battlePlayer.unitData[m].skillData.calcAtkUpAllValue < effectTmp)
                                {
                                    _battlePlayer.unitData[m].skillData.calcAtkUpAllValue = effectTmp;
                                }
                            }
                            else if(conditionType == (int)monsterMasterData.ABILITY_CONDITION_TYPE.CONDITION_TYPE_HP)
                            {
                                if(_battlePlayer.unitData[m].skillData.calcHpUpAllValue < effectTmp)
                                {
                                    _battlePlayer.unitData[m].skillData.calcHpUpAllValue = effectTmp;
                                }
                            }
                            else if(conditionType == (int)monsterMasterData.ABILITY_CONDITION_TYPE.CONDITION_TYPE_ATTACK)
                            {
                                if(_battlePlayer.unitData[m].skillData.calcAtkUpAllValue < effectTmp)
                                {
                                    _battlePlayer.unitData[m].skillData.calcAtkUpAllValue = effectTmp;
                                }
                            }
                        }
                    }
                }
                if(_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TAMER_TARGET_MONSTER_NUM))
                {
                    targetMonsterCategoryId = _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.OptionValue;
                    // This boost scales with party size: with 3 matching monsters and an effect
                    // value of 5, effectTmp is 15, and it only raises the holder's own values, not
                    // those of other units.
                    int monsterNum = getPartyTargetMonsterNum(ref _battlePlayer, targetMonsterCategoryId);
                    effectTmp = monsterNum * _battlePlayer.unitData[i].skillData.getAbilityEffectValue(j);
                    conditionType = _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.ConditionType;
                    if( conditionType == (int)monsterMasterData.ABILITY_CONDITION_TYPE.CONDITION_TYPE_HPANDATK )
                    {
                        if(_battlePlayer.unitData[i].skillData.calcHpUpValue < effectTmp)
                        {
                            _battlePlayer.unitData[i].skillData.calcHpUpValue = effectTmp;
                        }
                        if(_battlePlayer.unitData[i].skillData.calcAtkUpValue < effectTmp)
                        {
                            _battlePlayer.unitData[i].skillData.calcAtkUpValue = effectTmp;
                        }
                    }
                    else if(conditionType == (int)monsterMasterData.ABILITY_CONDITION_TYPE.CONDITION_TYPE_HP)
                    {
                        if(_battlePlayer.unitData[i].skillData.calcHpUpValue < effectTmp)
                        {
                            _battlePlayer.unitData[i].skillData.calcHpUpValue = effectTmp;
                        }
                    }
                    else if(conditionType == (int)monsterMasterData.ABILITY_CONDITION_TYPE.CONDITION_TYPE_ATTACK)
                    {
                        if(_battlePlayer.unitData[i].skillData.calcAtkUpValue < effectTmp)
                        {
                            _battlePlayer.unitData[i].skillData.calcAtkUpValue = effectTmp;
                        }
                    }
                }
            }
        }

        // Final values are the All part plus the holder-only part, each added only when above 0;
        // for example, an All attack value of 15 and an own value of 15 give
        // abilityAtkUpTargetMonster 30.
        for (int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            _battlePlayer.unitData[i].skillData.abilityHpUpTargetMonster = 0;
            _battlePlayer.unitData[i].skillData.abilityAtkUpTargetMonster = 0;
            if(_battlePlayer.unitData[i].skillData.calcHpUpAllValue > 0)
            {
                _battlePlayer.unitData[i].skillData.abilityHpUpTargetMonster += _battlePlayer.unitData[i].skillData.calcHpUpAllValue;
            }
            if(_battlePlayer.unitData[i].skillData.calcAtkUpAllValue > 0)
            {
                _battlePlayer.unitData[i].skillData.abilityAtkUpTargetMonster += _battlePlayer.unitData[i].skillData.calcAtkUpAllValue;
            }
            if(_battlePlayer.unitData[i].skillData.calcHpUpValue > 0)
            {
                _battlePlayer.unitData[i].skillData.abilityHpUpTargetMonster += _battlePlayer.unitData[i].skillData.calcHpUpValue;
            }
            if(_battlePlayer.unitData[i].skillData.calcAtkUpValue > 0)
            {
                _battlePlayer.unitData[i].skillData.abilityAtkUpTargetMonster += _battlePlayer.unitData[i].skillData.calcAtkUpValue;
            }
            // unitMaxHp is refreshed from getHp for every unit, so this method has to run again
            // whenever the boosts change for the new maximum to be used.
            _battlePlayer.unitData[i].unitMaxHp = _battlePlayer.unitData[i].getHp();
            _battlePlayer.unitData[i].updateHpGaugeScale();
        }

    }

    // アリーナ反転能力
    void checkAbilityArenaReversal(ref battlePlayerData _battlePlayer)
    {
        bool reviveBusy = false;
        bool effectBusy = false;
        // Needs both a battle against another player and the pvpReversal flag on this player;
        // otherwise nothing is revived or raised.
        if (!checkEnemyPlayerBattle())
        {
            return;
        }
        if(!_battlePlayer.pvpReversal)
        {
            return;
        }
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            for(int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++)
            {
                if(_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ARENA_REVERSAL_CHANCE_REVIVE_ATKUP))
                {
                    if(_battlePlayer.unitData[i].checkDead())
                    {
						// Only dead units with a positive OptionValue are revived, and OptionValue
						// is passed to revive together with false after refreshHpLimitLower runs.
						if (_battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.OptionValue > 0)
						{
							_battlePlayer.unitData[i].refreshHpLimitLower();
                            _battlePlayer.unitData[i].revive(_battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.OptionValue, false);
                            loadEffectDataParticle(reviveEffectPrefab, _battlePlayer.unitData[i].getWorldPos().x, _battlePlayer.unitData[i].getWorldPos().y, 2.0f);
                            reviveBusy = true;
						}
                    }
                    // The attack bonus is set for every matching entry whether or not the unit was
                    // dead, so living holders get it too.
                    _battlePlayer.unitData[i].skillData.setActionSkillAttackUp(_battlePlayer.unitData[i].skillData.getAbilityEffectValue(j));
                    effectBusy = true;
                }
            }
        }
        // Each sound plays once after the loop, however many units were revived or raised.
        if(reviveBusy)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_REVIVE);
        }
        if(effectBusy)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STATUSUP);
        }
    }

    // ターン終了時点で特定属性のピースを指定個数消去するとダメージ
    bool checkAbilityTargetAttributePieceDeleteDamage(ref battlePlayerData _battlePlayer)
    {
        // Only plays the curse effect and reports busy; the damage itself is dealt by
        // setAbilityTargetAttributePieceDeleteDamage, which counts the same deleted pieces again.
        bool busy = false;
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            if(_battlePlayer.unitData[i].checkDead())
            {
                continue;
            }
            for(int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++)
            {
                if(_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_PIECE_DELETE_NUM_DAMAGE))
                {
                    int attributePieceDeleteNum = getDeletePieceTargetAttributeNum(ref _battlePlayer, _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.Attribute);
                    // Unlike the damage step, this also needs a positive effect value, so an entry
                    // with pieces deleted but effect 0 shows nothing here.
                    if((attributePieceDeleteNum > 0) && (_battlePlayer.unitData[i].skillData.getAbilityEffectValue(j) > 0))
                    {
                        // The effect object is loaded before each particle spawn at the unit's
                        // world position, once per qualifying entry.
                        loadFloorBoardGimmickUnitCurseEffect();
                        loadEffectDataParticle(m_floorBoardGimmickUnitCurseOnEffectObject, _battlePlayer.unitData[i].getWorldPos().x, _battlePlayer.unitData[i].getWorldPos().y, 2.0f);
                        busy = true;
                    }
                }
            }
        }
        return busy;
    }

    bool setAbilityTargetAttributePieceDeleteDamage(ref battlePlayerData _battlePlayer)
    {
        bool busy = false;
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            // Damage for each living unit is summed over all its matching entries: 4 deleted
            // pieces of the entry's attribute with an effect of 5 give 20, and another entry
            // adding 2 × 3 makes the total 26.
            int total = 0;
            if(_battlePlayer.unitData[i].checkDead())
            {
                continue;
            }
            for(int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++)
            {
                if(_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_PIECE_DELETE_NUM_DAMAGE))
                {
                    int attributePieceDeleteNum = getDeletePieceTargetAttributeNum(ref _battlePlayer, _battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.Attribute);
                    if(attributePieceDeleteNum > 0)
                    {
                        total += attributePieceDeleteNum * _battlePlayer.unitData[i].skillData.getAbilityEffectValue(j);
                    }
                }
            }
            if(total > 0)
            {
                // getSkillParam turns the unit's own unitMaxHp and the total into the damage
                // amount, so units with different maximum HP take different damage from the same
                // total.
                int damage = getSkillParam(_battlePlayer.unitData[i].unitMaxHp, total);
                setUnitFixedDamageUnit(ref _battlePlayer, i, damage);
                busy = true;
            }
        }
        // Called on every pass, with or without damage, so units brought to death here are handled
        // before the method returns.
        setAbilityUnitDead(ref _battlePlayer, -1, -1);
        if(busy)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HIT_ENEMY_NOMAL);
        }
        return busy;
    }

    // 任意ターン経過でピース変換
    bool abilityPieceSelectEndChangePiece(ref battlePlayerData _battlePlayer)
    {
        bool busy = false;
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            if(_battlePlayer.unitData[i].checkDead())
            {
                continue;
            }
            for (int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++)
            {
                if (_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SELECT_PIECE_TRANS))
                {
                    // Every matching entry scans the whole board for pieces whose m_selectMoveFlag
                    // is set, applying the same exclusions as the board flattening.
                    for (int y = 0; y < (int)GAMECOMMON._PZL_PZL_NUM._MAX_Y; y++)
                    {
                        for (int x = 0; x < (int)GAMECOMMON._PZL_PZL_NUM._MAX_X; x++)
                        {
                            int k = pzlMas[y][x].pzl;
                            if (k == -1)
                            {
                                continue;
                            }
                            if (!pzl[k].m_selectMoveFlag)
                            {
                                continue;
                            }
                            if(checkBrokenSpace(k))
                            {
                                continue;
                            }
                            if(checkGimmickPiece(k))
                            {
                                continue;
                            }
                            if (checkEnemyCore(pzl[k].type, true))
                            {
                                continue;
                            }
                            if (checkNotTargetPieceCondition(k))
                            {
                                continue;
                            }
                            // The target type comes from the entry's Attribute through
                            // getMonsterAttributeEggType, so each piece turns into that
                            // attribute's egg type.
                            gb2Puzzle._PZL_TYPE changeType = getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)_battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.Attribute);
                            skillChangePuzzle(k, changeType, false);
                            // Clearing the flag stops later entries or units from converting the
                            // same piece again, so the first matching living unit in unit order
                            // decides its type.
                            pzl[k].m_selectMoveFlag = false;
                            busy = true;
                        }
                    }
                }
            }
        }
        if(busy)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_COLOR_CHANGE);
        }
        return busy;
    }

    // ターン終了時に指定したピースを消す
    bool turnEndTargetPieceDelete()
    {
        bool busy = false;
        // Both sides are checked, the enemy side only in a battle against another player; either
        // one deleting pieces makes the result true.
        if(checkAbilityTurnEndTargetPieceDelete(ref turnBattlePlayer))
        {
            busy = true;
        }
        if (checkEnemyPlayerBattle())
        {
            if(checkAbilityTurnEndTargetPieceDelete(ref turnBattleEnemyPlayer))
            {
                busy = true;
            }
        }
        return busy;
    }
    bool checkAbilityTurnEndTargetPieceDelete(ref battlePlayerData _battlePlayer)
    {
        bool busy = false;
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            if(_battlePlayer.unitData[i].checkDead())
            {
                continue;
            }
            for(int j = 0; j < _battlePlayer.unitData[i].skillData.abilityList.Count; j++)
            {
                if(_battlePlayer.unitData[i].skillData.checkAbilitySingle(j, AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TURN_END_TARGET_PIECE_DELETE_MAX_HP))
                {
                    // Only living units at full HP trigger the deletion, so any damage taken stops
                    // the effect until HP is full again.
                    if(_battlePlayer.unitData[i].checkHpMax())
                    {
                        // Passes the entry's Attribute, two zeros, the effect value and false to
                        // actionSkillPieceErase, and counts as busy only when that call returns
                        // true.
                        if(actionSkillPieceErase(_battlePlayer.unitData[i].skillData.abilityList[j].autoSkillData.Attribute, 0, 0, _battlePlayer.unitData[i].skillData.getAbilityEffectValue(j), false))
                        {
                            busy = true;
                        }
                    }
                }
            }
        }
        return busy;
    }

    bool playerBattleStartAbilityMain()
    {
        bool isEnd = false;
        // Meant to be called every frame until it returns true; the state lives in
        // m_seqPlayerBattleStartAbility and m_playerBattleStartAbilityWait.
        switch (m_seqPlayerBattleStartAbility)
        {
            case _SEQ_PLAYER_BATTLE_START_ABILITY.INIT:
                // プレイヤー
                checkAbilityBattleStart(ref turnBattlePlayer);
                // エネミー
                if (checkEnemyPlayerBattle())
                {
                    checkAbilityBattleStart(ref turnBattleEnemyPlayer);
                }

                // バトル開始時に表示する演出がある場合は演出処理
                if (checkAbilityBattleStartDamage())
                {
                    m_playerBattleStartAbilityWait = 1.0f;
                    m_seqPlayerBattleStartAbility = _SEQ_PLAYER_BATTLE_START_ABILITY.EFFECT;
                }
                else
                {
                    m_seqPlayerBattleStartAbility = _SEQ_PLAYER_BATTLE_START_ABILITY.END;
                }
                break;
            case _SEQ_PLAYER_BATTLE_START_ABILITY.EFFECT:
                // The wait is tested before it is reduced, so after it reaches 0 one more frame
                // passes before END; at 60 frames per second the hold lasts about 61 frames.
                if (m_playerBattleStartAbilityWait <= 0.0f)
                {
                    m_seqPlayerBattleStartAbility = _SEQ_PLAYER_BATTLE_START_ABILITY.END;
                }
                m_playerBattleStartAbilityWait -= Time.deltaTime;
                break;
            case _SEQ_PLAYER_BATTLE_START_ABILITY.END:
                // END keeps returning true on every later call until the sequence value is
                // changed.
                isEnd = true;
                break;
            default:
                break;
        }

        return isEnd;
    }

    void setPlayerAbilityBattleStartDamagePercent(ref battlePlayerData _battlePlayer, int _targetAttribute, int _point)
    {
        for(int i = 0; i < _battlePlayer.unitData.Length; i++)
        {
            // A KIND_NONE target attribute hits every unit; any other value hits only units whose
            // attribute differs from it.
            if(_targetAttribute == (int)GAMECOMMON._PZL_TYPE._PZL_TYPE_KIND_NONE || _targetAttribute != (int)_battlePlayer.unitData[i].attribute)
            {
                // Keeps the highest percent from several sources: an existing 30 stays when 20 is
                // offered, and 40 replaces it.
                if(_battlePlayer.unitData[i].skillData.abilityBattleStartDamagePercent < _point)
                {
                    _battlePlayer.unitData[i].skillData.abilityBattleStartDamagePercent = _point;
                }
            }
        }
    }
    void setEnemyAbilityBattleStartDamagePercent(int _targetAttribute, int _point)
    {
        // Same rule as the player version, applied to each entry of enemyList and its own
        // abilityBattleStartDamagePercent.
        for(int i = 0; i < enemyList.Count; i++)
        {
            if(_targetAttribute == (int)GAMECOMMON._PZL_TYPE._PZL_TYPE_KIND_NONE || _targetAttribute != (int)enemyList[i].attribute)
            {
                if(enemyList[i].abilityBattleStartDamagePercent < _point)
                {
                    enemyList[i].abilityBattleStartDamagePercent = _point;
                }
            }
        }
    }
}
