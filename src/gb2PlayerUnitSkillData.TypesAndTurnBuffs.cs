public partial class gb2PlayerUnitSkillData
{
    public struct ABILITY_DATA
    {
        public int autoSkillId;
        public AbilityTable.AbilityData autoSkillData;
        public int abilityUseCount;
        public bool arousalAbility;
        public bool abilityTrigger;
    }
    public struct ABILITY_SKILL_LV_INFO
    {
        public int type;
        public int lv;
        public int maxLv;
        public int addLv;
        public bool startSetLv;
    }
    public struct ABILITY_STATUS_UP_ALL
    {
        public int conditionType;
        public int attribute;
        public int secondAttribute;
        public int tribe;
        public int gender;
        public int point;
        public int abilityId;
    }
    public struct ACTIONSKILL_CHANGE_PIECE
    {
        public int attributeBefore;
        public int attributeAfter;
        public int num;
    }
    public struct ACTIONSKILL_DATA
    {
        public int actionSkillId;
        public actionSkillMasterData actionSkillData;
        public int actionSkillPieceNum;
        public int actionSkillCommandX;
        public int actionSkillCommandY;
        public int[][] actionSkillCommandInfo;
        public int actionSkillBefId;
        public int actionSkillRestNum;
        public bool actionSkillLimitless;
        public bool actionSkillLimit;
        public int actionSkillUseCount;
        public int actionSkillActivatedCount;
        public int actionSkillEffectValueUp;
        public bool actionSkillAutoPossible;
        public int actionSkillAutoSupportUnitIndex;
        public int actionSkillAutoSupportSkillIndex;
        public int actionSKillDamageUpUseCount;
    }
    public struct CHARGE_SKILL_DATA
    {
        public bool chargeFlag;
        public int chargeTurn;
        public int skillSelect;
        public int addPieceNum;
    }
    /// <summary>
    /// Used for trapState entries; setTrapState fills only damage and turn.
    /// </summary>
    public struct CONTINUE_DAMAGE
    {
        public int damage;
        public int turn;
        public int animationId;
        public int attribute;
        public int tribe;
        public int gender;
    }
    public struct DANCE_SKILL_DATA
    {
        public bool danceFlag;
        public int danceType;
        public int dancePoint;
        public int danceTargetRand;
        public int danceAttribute;
    }
    public struct TURN_PROTECTION
    {
        public int targetType;
        public int turn;
    }
    public struct UNIT_CHANGE_TRIBE
    {
        public int tribe;
        public int num;
    }
    public struct UNIT_FIXING_BARRIER
    {
        public int fixingPoint;
        public int defPoint;
    }
    public struct UNIT_SKILL_CONTINUE
    {
        public int skillIndex;
        public int point;
        public int optionPoint;
    }
    public struct UNIT_SKILL_GROUP_UP
    {
        public bool flag;
        public int groupId;
        public int point;
    }
    public struct UNIT_SKILL_SUPPORT
    {
        public int point;
        public int turn;
        public int optionValue;
    }
    /// <summary>
    /// Used for the target-attribute guard list, where each entry is one guard with its own turns,
    /// point and attribute.
    /// </summary>
    public struct UNIT_TURN_PARAMUP
    {
        public int point;
        public int turn;
        public int attribute;
    }
    public struct WEAPON_EVERY_TURN_ATK_UP
    {
        public int add;
        public int attack;
        public int max;
    }
    public struct WEAPON_SKILL_DAMAGE_UP
    {
        public int attackPoint;
        public int receivePoint;
    }


    public enum _ABILITY_AROUSAL_LOT_TYPE : int
    {
        _ABILITY_AROUSAL_LOT_TYPE_NONE = 0,
        _ABILITY_AROUSAL_LOT_TYPE_LV1 = 1,
        _ABILITY_AROUSAL_LOT_TYPE_LV2 = 2,
        _ABILITY_AROUSAL_LOT_TYPE_LV3 = 3,
        _ABILITY_AROUSAL_LOT_TYPE_LV4 = 4,
        _ABILITY_AROUSAL_LOT_TYPE_LV5 = 5,
        _ABILITY_AROUSAL_LOT_TYPE_LV6 = 6,
        _ABILITY_AROUSAL_LOT_TYPE_LV7 = 7,
        _ABILITY_AROUSAL_LOT_TYPE_EVENT = 8,
        _ABILITY_AROUSAL_LOT_TYPE_BATTLE_STATE = 9,
    }
    public enum _AROUSAL_STEP_LOG : int
    {
        _AROUSAL_STEP_LOG_NONE = 0,
        _AROUSAL_STEP_LOG_NOTICE = 1,
        _AROUSAL_STEP_LOG_LEARN = 2,
        _AROUSAL_STEP_LOG_END = 3,
    }
    public enum _DANCE_TYPE : int
    {
        NONE = 0,
        POWER_UP = 1,
        PIECE_STATUS_GUARD = 2,
        DAMAGE_CUT = 3,
        PIECE_CALL = 4,
        /// <summary>
        /// REFLECT and CALL are aliases of PIECE_STATUS_GUARD (2) and PIECE_CALL (4), so a stored
        /// value matches either name and the two cannot be told apart at run time.
        /// </summary>
        REFLECT = PIECE_STATUS_GUARD, // 踊る輝きリフレクト(コマ状態ガード)
        CALL = PIECE_CALL, // ドーンコール(コマ召喚)
    }


    /// <summary>
    /// A regeneration grant counts only while its turn counter is positive; once expired it reads
    /// as 0, even if point still holds a value.
    /// </summary>
    public int getActionSkillRegenerationGrantTurnPoint()
    {
        if (actionSkillRegenerationGrantTurn.turn <= 0)
        {
            return 0;
        }
        return actionSkillRegenerationGrantTurn.point;
    }

    /// <summary>
    /// Overwrites any running attack-up outright instead of keeping the larger value, as the
    /// heal-protect and burn setters do. Every call refreshes the icon and calls
    /// updateActiveParamUpEffect with true.
    /// </summary>
    public void setActionSkillAttackUpTurn(int _turn, int _point)
    {
        actionSkillParamAtkUpTurn.turn = _turn;
        actionSkillParamAtkUpTurn.point = _point;

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(true);
    }

    /// <summary>
    /// Ticks the counter down. On the tick that reaches zero it also clears point and refreshes the
    /// icon and effect with false. Example: turn 2 → 1 changes nothing else; the next call, 1 → 0,
    /// clears and refreshes. At zero, further calls do nothing.
    /// </summary>
    public void subtractionActionSkillAttackUpTurn()
    {
        if (actionSkillParamAtkUpTurn.turn <= 0)
        {
            return;
        }
        actionSkillParamAtkUpTurn.turn--;
        if (actionSkillParamAtkUpTurn.turn <= 0)
        {
            actionSkillParamAtkUpTurn.turn = 0;
            actionSkillParamAtkUpTurn.point = 0;

            updateActionSKillParamUpIcon();
            updateActiveParamUpEffect(false);
        }
    }

    /// <summary>
    /// Ends the buff early. It refreshes only when the buff was active, so clearing twice refreshes
    /// once.
    /// </summary>
    public void clearActionSkillAttackUpTurn()
    {
        if (actionSkillParamAtkUpTurn.turn <= 0)
        {
            return;
        }
        actionSkillParamAtkUpTurn.turn = 0;
        actionSkillParamAtkUpTurn.point = 0;

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(false);
    }

    public int getActionSkillAttackUpTurnPoint()
    {
        if (actionSkillParamAtkUpTurn.turn <= 0)
        {
            return 0;
        }
        return actionSkillParamAtkUpTurn.point;
    }

    /// <summary>
    /// Same countdown as the turn version, but the count arrives as _num and is stored in the turn
    /// field, so subtractionActionSkillAttackUpNum lowers it by one per call.
    /// </summary>
    public void setActionSkillAttackUpNum(int _num, int _point)
    {
        actionSkillParamAtkUpNum.turn = _num;
        actionSkillParamAtkUpNum.point = _point;

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(true);
    }

    public void subtractionActionSkillAttackUpNum()
    {
        if (actionSkillParamAtkUpNum.turn <= 0)
        {
            return;
        }
        actionSkillParamAtkUpNum.turn--;
        if (actionSkillParamAtkUpNum.turn <= 0)
        {
            actionSkillParamAtkUpNum.turn = 0;
            actionSkillParamAtkUpNum.point = 0;

            updateActionSKillParamUpIcon();
            updateActiveParamUpEffect(false);
        }
    }

    public void clearActionSkillAttackUpNum()
    {
        if (actionSkillParamAtkUpNum.turn <= 0)
        {
            return;
        }
        actionSkillParamAtkUpNum.turn = 0;
        actionSkillParamAtkUpNum.point = 0;

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(false);
    }

    public int getActionSkillAttackUpNumPoint()
    {
        if (actionSkillParamAtkUpNum.turn <= 0)
        {
            return 0;
        }
        return actionSkillParamAtkUpNum.point;
    }

    /// <summary>
    /// Appends rather than replaces, so several guards with different attributes and durations can
    /// run at once. getActionSkillTargetAttributeGuardTurn later picks the strongest one that
    /// matches.
    /// </summary>
    public void setActionSkillTargetAttributeGuardTurn(int _turn, int _point, int _attribute)
    {
        UNIT_TURN_PARAMUP work = new UNIT_TURN_PARAMUP();
        work.turn = _turn;
        work.point = _point;
        work.attribute = _attribute;
        actionSkillTargetAttributeGuardTurn.Add(work);

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(true);
    }

    private void subtractionActionSkillTargetAttributeGuardTurn()
    {
        bool _updateFlag = false;
        // Walks backwards so that RemoveAt does not shift entries not yet visited.
        for (int i = actionSkillTargetAttributeGuardTurn.Count - 1; i >= 0; i--)
        {
            // The list indexer returns a copy of the struct, so the decremented value must be
            // written back before the expiry check.
            var work_ActionSkillTargetAttributeGuardTurn = actionSkillTargetAttributeGuardTurn[i];
            work_ActionSkillTargetAttributeGuardTurn.turn--;
            actionSkillTargetAttributeGuardTurn[i] = work_ActionSkillTargetAttributeGuardTurn;

            if (actionSkillTargetAttributeGuardTurn[i].turn <= 0)
            {
                actionSkillTargetAttributeGuardTurn.RemoveAt(i);
                _updateFlag = true;
            }
        }

        // Icon and effect refresh only when at least one guard expired on this tick.
        if (_updateFlag == true)
        {
            updateActionSKillParamUpIcon();
            updateActiveParamUpEffect(false);
        }
    }

    public void clearActionSkillTargetAttributeGuardTurn()
    {
        if (actionSkillTargetAttributeGuardTurn.Count <= 0)
        {
            return;
        }
        actionSkillTargetAttributeGuardTurn.Clear();

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(false);
    }

    public bool checkActionSkillTargetAttributeGuardTurn()
    {
        if (actionSkillTargetAttributeGuardTurn.Count <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Guards do not stack: the result is the largest point among live entries for the requested
    /// attribute. Example: entries (attribute 2, point 10), (2, 30) and (3, 50) give 30 for
    /// attribute 2, 50 for 3, and 0 for any other. Starting from 0 means a negative point never
    /// wins.
    /// </summary>
    public int getActionSkillTargetAttributeGuardTurn(int _targetAttribute)
    {
        int _point = 0;

        if (actionSkillTargetAttributeGuardTurn.Count <= 0)
        {
            return 0;
        }

        for (int i = 0; i < actionSkillTargetAttributeGuardTurn.Count; i++)
        {
            if (actionSkillTargetAttributeGuardTurn[i].turn <= 0)
            {
                continue;
            }

            if (actionSkillTargetAttributeGuardTurn[i].attribute != _targetAttribute)
            {
                continue;
            }


            if (_point < actionSkillTargetAttributeGuardTurn[i].point)
            {
                _point = actionSkillTargetAttributeGuardTurn[i].point;
            }
        }
        return _point;
    }

    /// <summary>
    /// True when any trap entry still has turns left.
    /// </summary>
    public bool checkTrapState()
    {
        for (int i = 0; i < trapState.Count; i++)
        {
            if (trapState[i].turn > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Entries are keyed by remaining turns. A new trap with the same turn count adds its damage to
    /// that entry; otherwise a new entry starts. Example: with (damage 100, turn 3),
    /// setTrapState(50, 3) gives (150, 3), while setTrapState(50, 2) adds a second entry (50, 2).
    /// Only the first matching entry is merged.
    /// </summary>
    public void setTrapState(int _point, int _turn)
    {
        bool _updateFlag = false;
        for (int i = 0; i < trapState.Count; i++)
        {
            if (trapState[i].turn == _turn)
            {
                var work_DetectionTrapState = trapState[i];
                work_DetectionTrapState.damage += _point;
                trapState[i] = work_DetectionTrapState;
                _updateFlag = true;
                break;
            }
        }

        if (_updateFlag == false)
        {
            CONTINUE_DAMAGE work_Damage = new CONTINUE_DAMAGE();
            work_Damage.damage = _point;
            work_Damage.turn = _turn;
            trapState.Add(work_Damage);
        }
        // Unlike the param-up setters, trap changes refresh only the icon and do not call
        // updateActiveParamUpEffect.
        updateActionSKillParamUpIcon();
    }

    /// <summary>
    /// Sums the damage of all live entries: (150, 3) plus (50, 2) gives 200.
    /// </summary>
    public int getTrapPoint()
    {
        int _point = 0;

        for (int i = 0; i < trapState.Count; i++)
        {
            if (trapState[i].turn <= 0)
            {
                continue;
            }
            _point += trapState[i].damage;
        }
        return _point;
    }

    public void subtractionTrapState()
    {
        bool _updateFlag = false;

        // Same reverse walk and write-back as the guard tick. Entries that reach zero are removed
        // rather than kept at zero.
        for (int i = trapState.Count - 1; i >= 0; i--)
        {
            var work_Damage = trapState[i];
            work_Damage.turn--;
            trapState[i] = work_Damage;

            if (trapState[i].turn <= 0)
            {
                trapState.RemoveAt(i);
                _updateFlag = true;
            }
        }

        if (_updateFlag == true)
        {
            updateActionSKillParamUpIcon();
        }
    }

    /// <summary>
    /// Plain overwrite of the boost that applies to every skill. The targeted boost below keeps a
    /// skill id in its attribute field.
    /// </summary>
    public void setActionSkillSkillAttackUp(int _point, int _turn)
    {
        actionSkillSkillAttackUp.turn = _turn;
        actionSkillSkillAttackUp.point = _point;

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(true);
    }
    /// <summary>
    /// Only one targeted boost is held; a new call replaces the previous skill id, point and turns.
    /// </summary>
    public void setActionSKillTargetSkillAttackUp(int _point, int _turn, int _skillId)
    {
        actionSkillTargetSkillAttackUp.turn = _turn;
        actionSkillTargetSkillAttackUp.point = _point;
        actionSkillTargetSkillAttackUp.attribute = _skillId;

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(true);
    }

    /// <summary>
    /// Builds up with no turn limit, up to _max. Example: charge 40, point 30 and max 50 give 70,
    /// clamped to 50; a later call with the same max returns early without a refresh. A charge
    /// already above a smaller _max is left as it is, not reduced.
    /// </summary>
    public void setActionSkillSkillAttackUpCharge(int _point, int _max)
    {
        if (actionSkillSkillAttackUpCharge >= _max)
        {
            return;
        }

        actionSkillSkillAttackUpCharge += _point;
        if (actionSkillSkillAttackUpCharge > _max)
        {
            actionSkillSkillAttackUpCharge = _max;
        }

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(true);
    }

    /// <summary>
    /// Keeps the highest value offered. A lower or equal point changes nothing and skips the
    /// refresh.
    /// </summary>
    public void setAbilityArenaReverseSkillAttackUp(int _point)
    {
        if (abilityArenaReverseSkillAttackUp >= _point)
        {
            return;
        }
        abilityArenaReverseSkillAttackUp = _point;
        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(true);
    }

    /// <summary>
    /// True when any of the four boost sources is live, even if its point is zero.
    /// </summary>
    public bool checkActionSkillSkillAttackUp()
    {
        if (actionSkillSkillAttackUp.turn > 0)
        {
            return true;
        }

        if (actionSkillTargetSkillAttackUp.turn > 0)
        {
            return true;
        }

        if (actionSkillSkillAttackUpCharge > 0)
        {
            return true;
        }

        if (abilityArenaReverseSkillAttackUp > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Takes the larger of the general and the matching targeted boost, then adds the charge and
    /// the arena-reverse value. Example: general 20, targeted 30 for skill 5, charge 10, arena 15:
    /// skill 5 gets 30 + 10 + 15 = 55, and any other skill gets 20 + 10 + 15 = 45.
    /// </summary>
    public int getActionSkillSkillAttackUp(int _skillId)
    {
        int _point = 0;

        if (actionSkillSkillAttackUp.turn > 0)
        {
            _point = actionSkillSkillAttackUp.point;
        }

        if (actionSkillTargetSkillAttackUp.turn > 0)
        {
            if (actionSkillTargetSkillAttackUp.attribute == _skillId)
            {
                if (_point < actionSkillTargetSkillAttackUp.point)
                {
                    _point = actionSkillTargetSkillAttackUp.point;
                }
            }
        }

        if (actionSkillSkillAttackUpCharge > 0)
        {
            _point += actionSkillSkillAttackUpCharge;
        }

        if (abilityArenaReverseSkillAttackUp > 0)
        {
            _point += abilityArenaReverseSkillAttackUp;
        }
        return _point;
    }

    /// <summary>
    /// Ticks both turn-based boosts and ends the arena-reverse boost on the first call, so that
    /// boost lasts a single tick. The charge is untouched here and in
    /// clearActionSkillSkillAttackUp, so it carries over between turns. Only the icon is refreshed.
    /// </summary>
    public void subtractionActionSkillSkillAttackUp()
    {
        bool _updateFlag = false;

        if (actionSkillSkillAttackUp.turn > 0)
        {
            actionSkillSkillAttackUp.turn--;
            if (actionSkillSkillAttackUp.turn <= 0)
            {
                actionSkillSkillAttackUp.turn = 0;
                actionSkillSkillAttackUp.point = 0;
                _updateFlag = true;
            }
        }

        if (actionSkillTargetSkillAttackUp.turn > 0)
        {
            actionSkillTargetSkillAttackUp.turn--;
            if (actionSkillTargetSkillAttackUp.turn <= 0)
            {
                actionSkillTargetSkillAttackUp.turn = 0;
                actionSkillTargetSkillAttackUp.point = 0;
                actionSkillTargetSkillAttackUp.attribute = 0;
                _updateFlag = true;
            }
        }

        if (abilityArenaReverseSkillAttackUp > 0)
        {
            abilityArenaReverseSkillAttackUp = 0;
            _updateFlag = true;
        }


        if (_updateFlag == true)
        {
            updateActionSKillParamUpIcon();
        }
    }

    /// <summary>
    /// Ends the turn-based and arena boosts at once; the charge is kept.
    /// </summary>
    public void clearActionSkillSkillAttackUp()
    {
        bool _updateFlag = false;

        if (actionSkillSkillAttackUp.turn > 0)
        {
            actionSkillSkillAttackUp.turn = 0;
            actionSkillSkillAttackUp.point = 0;
            _updateFlag = true;
        }

        if (actionSkillTargetSkillAttackUp.turn > 0)
        {
            actionSkillTargetSkillAttackUp.turn = 0;
            actionSkillTargetSkillAttackUp.point = 0;
            actionSkillTargetSkillAttackUp.attribute = 0;
            _updateFlag = true;
        }

        if (abilityArenaReverseSkillAttackUp > 0)
        {
            abilityArenaReverseSkillAttackUp = 0;
            _updateFlag = true;
        }

        if (_updateFlag == true)
        {
            updateActionSKillParamUpIcon();
        }
    }

    /// <summary>
    /// Counts from the end of actionSkillList. Level 1, and any level not listed, maps to the last
    /// index, level 2 to the one before it, and level 3 to the one before that. Example: with 3
    /// skills, lv1 → 2, lv2 → 1, lv3 → 0; with 2 skills, lv3 gives -1.
    /// </summary>
    public int getSkillIndexForSkillLv(int _skillLv)
    {
        int _index = -1;

        if (_skillLv == 1)
        {
            _index = actionSkillList.Count - 1;
        }
        else if (_skillLv == 2)
        {
            _index = actionSkillList.Count - 2;
        }
        else if (_skillLv == 3)
        {
            _index = actionSkillList.Count - 3;
        }
        else
        {
            _index = actionSkillList.Count - 1;
        }

        // Any negative result, such as -2 for lv3 with one skill or any level with an empty list,
        // becomes -1, so callers check a single sentinel.
        if (_index < 0)
        {
            _index = -1;
        }

        return _index;
    }

    /// <summary>
    /// Keeps the longer duration. A shorter or equal turn count neither shortens the state nor
    /// refreshes the icon.
    /// </summary>
    public void setHealProtectState(int _turn)
    {
        if (healProtectStateTurn < _turn)
        {
            healProtectStateTurn = _turn;
            updateActionSKillParamUpIcon();
        }
    }

    public bool checkHealProtectState()
    {
        if (healProtectStateTurn <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Counts down one turn and refreshes the icon only on the tick that ends the state.
    /// </summary>
    public void subtractionHealProtectState()
    {
        if (healProtectStateTurn <= 0)
        {
            return;
        }
        healProtectStateTurn--;
        if (healProtectStateTurn <= 0)
        {
            healProtectStateTurn = 0;
            updateActionSKillParamUpIcon();
        }
    }

    public void clearHealProtectState()
    {
        if (healProtectStateTurn <= 0)
        {
            return;
        }
        healProtectStateTurn = 0;
        updateActionSKillParamUpIcon();
    }

    /// <summary>
    /// Same keep-the-longer rule as the heal-protect state.
    /// </summary>
    public void setBurnDamageState(int _turn)
    {
        if (burnDamageStateTurn < _turn)
        {
            burnDamageStateTurn = _turn;
            updateActionSKillParamUpIcon();
        }
    }

    public bool checkBurnDamageState()
    {
        if (burnDamageStateTurn <= 0)
        {
            return false;
        }
        return true;
    }

    public void subtractionBurnDamageState()
    {
        if (burnDamageStateTurn <= 0)
        {
            return;
        }
        burnDamageStateTurn--;
        if (burnDamageStateTurn <= 0)
        {
            burnDamageStateTurn = 0;
            updateActionSKillParamUpIcon();
        }
    }

    public void clearBurnDamageState()
    {
        if (burnDamageStateTurn <= 0)
        {
            return;
        }
        burnDamageStateTurn = 0;
        updateActionSKillParamUpIcon();
    }


    /// <summary>
    /// Defense counterpart of setActionSkillAttackUpNum: it overwrites both count and point.
    /// </summary>
    public void setActionSkillDefenseUpNum(int _num, int _point)
    {
        actionSkillParamDefUpNum.turn = _num;
        actionSkillParamDefUpNum.point = _point;

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(true);
    }

    public void subtractionActionSkillDefenseUpNum()
    {
        if (actionSkillParamDefUpNum.turn <= 0)
        {
            return;
        }
        actionSkillParamDefUpNum.turn--;
        if (actionSkillParamDefUpNum.turn <= 0)
        {

            actionSkillParamDefUpNum.turn = 0;
            actionSkillParamDefUpNum.point = 0;

            updateActionSKillParamUpIcon();
            updateActiveParamUpEffect(false);
        }
    }

    public void clearActionSkillDefenseUpNum()
    {
        if (actionSkillParamDefUpNum.turn <= 0)
        {
            return;
        }

        actionSkillParamDefUpNum.turn = 0;
        actionSkillParamDefUpNum.point = 0;

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(false);
    }

    public int getActionSkillDefenseUpNumPoint()
    {
        if (actionSkillParamDefUpNum.turn <= 0)
        {
            return 0;
        }
        return actionSkillParamDefUpNum.point;
    }

    /// <summary>
    /// Keeps the higher count, but refreshes the icon and calls updateActiveParamUpEffect with
    /// false on every call, even when the count did not change.
    /// </summary>
    public void setSingleAttackParryNum(int _num)
    {
        if (abilitySingleAttackParryNum < _num)
        {
            abilitySingleAttackParryNum = _num;
        }

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(false);
    }

    public bool checkSingleAttackParryNum()
    {
        if (abilitySingleAttackParryNum > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Used up one at a time; the refresh runs when the last one is spent.
    /// </summary>
    public void subtractionSingleAttackParryNum()
    {
        if (abilitySingleAttackParryNum <= 0)
        {
            return;
        }
        abilitySingleAttackParryNum--;
        if (abilitySingleAttackParryNum <= 0)
        {
            abilitySingleAttackParryNum = 0;

            updateActionSKillParamUpIcon();
            updateActiveParamUpEffect(false);
        }
    }

    public void clearSingleAttackParryNum()
    {
        if (abilitySingleAttackParryNum <= 0)
        {
            return;
        }
        abilitySingleAttackParryNum = 0;

        updateActionSKillParamUpIcon();
        updateActiveParamUpEffect(false);
    }

    public bool checkAbilityGrantFervor()
    {
        if(abilityGrantFervor <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Keeps the largest value. Unlike the other setters here, it refreshes no icon.
    /// </summary>
    public void setAbilityGrantFervor(int _point)
    {
        if (abilityGrantFervor < _point)
        {
            abilityGrantFervor = _point;
        }
    }

    /// <summary>
    /// Stored exactly as given, so passing false turns the release off; the icon refreshes either
    /// way.
    /// </summary>
    public void setSealedSkillRelease(bool _release)
    {
        sealedSkillRelease = _release;
        updateActionSKillParamUpIcon();
    }

    public bool checkSealedSkillRelease()
    {
        return sealedSkillRelease;
    }
}
