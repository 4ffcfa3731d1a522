/*
 * Holds one player unit's battle-time skill state: its abilities, its action skills, and many
 * per-unit buff, debuff, status and effect fields, with methods that set, count down, query and
 * clear them. Most effects follow a set, per-turn subtraction, get and clear pattern on plain
 * fields or small records, and the getters treat a turn or count of zero or less as inactive.
 * Setters that change what is shown call updateActionSKillParamUpIcon, and attack or defence buffs
 * also call updateActiveParamUpEffect, which switches particle renderers through
 * changeRenderEnable and the shared targetParticles buffer. Most ability queries go through
 * checkAbilitySingle and getAbilityEffectValue, so an ability's trigger flag and the PVP game mode
 * decide whether it counts and how much.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class gb2PlayerUnitSkillData
{
	// アクションスキルの特殊条件(0は条件無し)
	public static class SKILL_SPECIAL_TYPE
	{
		public const int ACTIVE_SKILL_IDS_ACTIVATED = 1;	// 指定スキル発動済み
		public const int USE_ABILITYSKILL_LV = 2;			// 魔力を消費
		public const int CHECK_ABILITYSKILL_LV = 3;		// 魔力を確認
		public const int RECOVER_ABILITYSKILL_LV = 4;		// 魔力を回復
		public const int SPLIT_ABILITYSKILL_LV = 5;		// 魔力を分割
		public const int USE_ABILITYSKILL_PARTY_NUM = 6;	// パーティ数分の魔力を消費
		public const int SEALED_SKILL_RELEASE = 7;		// 封印解除
		public const int SEALED_SKILL_CHECK = 8;			// 封印確認
		public const int SEALED_SKILL_CHECK_SEAL = 9;		// 封印中確認
		public const int ARENA_TRANSFER = 10;				// アリーナ転移
	}

	// スキル
	public List<ABILITY_DATA> abilityList = new List<ABILITY_DATA>();					//	アビリティ
	public List<ACTIONSKILL_DATA> actionSkillList = new List<ACTIONSKILL_DATA>();		//	アクションスキル
	/// <summary>
	/// Index into actionSkillList. A negative value means no skill is selected, and setSkillCharge
	/// refuses to start a charge in that case.
	/// </summary>
	public int actionSkillSelect;			//	選択中のアクションスキル
	public int actionSkillAddPieceNum;		//	アクションスキルの追加コマ数
	public int attackAnimationId;			//	攻撃演出
	/// <summary>
	/// Filled by setSkillCharge from the current selection and read back by setSkillChargeData when
	/// the charge completes. clearSkillCharge resets it.
	/// </summary>
	public CHARGE_SKILL_DATA actionSkillChargeData;		//	チャージスキル
	/// <summary>
	/// Written by setSkillDance. It is read by checkSkillDance, getSkillDanceTargetRand,
	/// getActionSKillDanceCallLot and addActionSkillPieceGuard, and its danceFlag drives
	/// danceEffectObject.
	/// </summary>
	public DANCE_SKILL_DATA actionSkillDanceData;		//	ダンス効果スキル
	public ABILITY_SKILL_LV_INFO abilitySkillLvInfo;	//	魔力
	public List<int> attackTargetEnemyList = new List<int>();	//	攻撃対象の敵

	/// <summary>
	/// Starts at -1, the same "none" marker that actionSkillSelect uses.
	/// </summary>
	public int actionBeforeTurnSkillSelect = -1;	//	前のターンに選んだアクションスキル
	public bool actionSkillTrigger;			//	アクションスキル発動
	public bool cooperationFlag;			//	連携
	public bool parryFlag;					//	受け流し発動
	public int actionSkillMetamorphoseMonsterId;	//	形態変化先モンスターID
	public List<int> actionSkillMetamorphoseSkillIdList = new List<int>();	//	形態変化後のスキルID
	public int actionSkillAddPieceNumAbilityUp;	//	アビリティによる追加コマ数

	// アクションスキル効果
	public int actionParamUpAtk;
	public int actionParamUpBaseAtk;
	public int actionParamUpAtkSkillSealed;
	public int actionParamStatusUpAtkSkillSealed;
	public int actionParamUpChangeMonster;
	public int actionParamDownAtk;
	public int actionParamAtkWeakening;
	public int actionParamUpDef;
	public int actionParamUpFixedDef;
	public int actionParamUpBaseDef;
	public int actionParamUpDefAttackAll;
	public int actionParamUpDamageReverse;
	public int actionParamParry;
	public int actionParamParryNum;
	public int actionParamSkillUsedParry;
	public int actionParamContinueAttackNumUp;
	public int actionSkillContinueId;
	public int actionSkillContinueNum;
	public int actionSkillPatienceNum;
	public int actionSKillChargePoint;
	public int actionSkillSealedTurn;
	public int actionSkillTargetedTurn;
	public int actionSkillDamageTargetTurn;
	public int actionSkillCoreDamageNum;
	public int actionSkillPieceGuardNum;
	public int actionSkillPieceRefreshNum;
	public int actionSkillSkillAttackUpCharge;
	public int actionSkillGrantPoisonPoint;
	public bool actionSKillSinEngraved;
	public bool actionSKillAndySinEngraved;
	public bool actionSkillPermanentSkillSealed;
	public bool actionSkillQuickSkill;
	public bool actionSkillSilenceState;
	public bool sealedSkillRelease;
	public int extraPlayerBuffAttack;
	public int floorBoardGimmickParamUpAtk;
	public int floorBoardGimmickParamDownAtk;
	public int pvpReversalParamUpAtk;
	/// <summary>
	/// Each UNIT_TURN_PARAMUP pairs a point value with a turn count. Getters in this class count
	/// the point only while turn is above zero.
	/// </summary>
	public UNIT_TURN_PARAMUP actionParamUpDefAttackAllTurn;
	public UNIT_TURN_PARAMUP actionParamUpWeaponAttackUpTurn;
	public UNIT_TURN_PARAMUP actionSkillParamAtkUpTurn;
	public UNIT_TURN_PARAMUP actionSkillParamAtkUpNum;
	public UNIT_TURN_PARAMUP actionSkillParamDefUpTurn;
	public UNIT_TURN_PARAMUP actionSkillParamDefUpNum;
	public UNIT_TURN_PARAMUP actionSkillNormalAttackUp;
	public UNIT_TURN_PARAMUP actionSkillSkillAttackUp;
	public UNIT_TURN_PARAMUP actionSkillTargetSkillAttackUp;
	public UNIT_TURN_PARAMUP actionSkillRegenerationGrantTurn;
	public UNIT_TURN_PARAMUP skillTurnParry;
	/// <summary>
	/// Set by setDestructPowerUp and counted down by subtractionDestructPowerUp.
	/// getDestructPowerUpAtk reads it as an attack bonus.
	/// </summary>
	public UNIT_TURN_PARAMUP destructPowerUp;
	/// <summary>
	/// Point value guarded by the holy-shield skill. getSkillPieceGuard reports it only while turn
	/// is above zero, and the turn also enables addActionSkillPieceGuard.
	/// </summary>
	public UNIT_TURN_PARAMUP pieceGuard;
	public List<UNIT_TURN_PARAMUP> actionSkillTargetAttributeGuardTurn = new List<UNIT_TURN_PARAMUP>();
	public UNIT_CHANGE_TRIBE actionSKillChangeTribeTurn;
	public UNIT_CHANGE_TRIBE actionSKillChangeTribeCount;
	public UNIT_SKILL_GROUP_UP actionSkillAttackSkillGroupUp;
	/// <summary>
	/// skillIndex is set to -1 by clearSkillTurnEndMagic, which marks that no turn-end skill is
	/// stored.
	/// </summary>
	public UNIT_SKILL_CONTINUE actionSkillTurnEndMagic;
	/// <summary>
	/// fixingPoint works as the barrier's durability and defPoint as the reduction it grants. Both
	/// drop to zero together in subTractionActionSkillFixingBarrier.
	/// </summary>
	public UNIT_FIXING_BARRIER actionSKillFixingBarrier;

	// 武器スキル効果
	public UNIT_TURN_PARAMUP weaponSkillFixingGuard;
	public UNIT_TURN_PARAMUP weaponSkillGrantHpDrain;
	public WEAPON_EVERY_TURN_ATK_UP weaponEveryTurnAtkUp;
	public WEAPON_SKILL_DAMAGE_UP weaponSkillDamageUp;
	public int weaponSkillGrantPoisonPoint;
	public int weaponSkillCoefficientBadAddPoint;

	// アビリティ効果
	public bool abilityUseRevive;
	public bool abilityAttackHalf;
	public bool abilityFrontEnemySkillSealed;
	public bool abilitySilentGuard;
	public int abilityDamageProtection;
	public int abilityInvincibleTurn;
	public int abilityInvincibleChangeMonsterId;
	public int abilitySingleAttackParryNum;
	public int abilityArenaReverseSkillAttackUp;
	public int abilityComboWinParamUpAtk;
	public int abilityComboWinParamUpDef;
	public int abilityGrantFervor;
	public int abilityMaxHpOverHealPercent;
	public UNIT_SKILL_SUPPORT abilityGrantInvincible;
	/// <summary>
	/// setAbilityCoreBreaker fills slots 0 to 6 in the order given here. checkCoreBreaker rejects
	/// any type outside 0 to 6, so its bounds must match this size.
	/// </summary>
	public bool[] abilityCoreBreaker = new bool[7];		//	コアブレイカー(硬化・毒・暗闇・詠唱・闇・水・光)
	/// <summary>
	/// setAbilityPieceGuard fills slot 0 for water, 1 for earth and 2 for fire. checkPieceGuard
	/// accepts only types 0 to 2.
	/// </summary>
	public bool[] abilityPieceGuard = new bool[3];		//	コマガード

	/// <summary>
	/// Entries added by setAbilityStatusUpAllList are unique per abilityId. Entries added by
	/// setAbilityStatusUpAllListOverLap all carry abilityId 0 and may repeat.
	/// </summary>
	public List<ABILITY_STATUS_UP_ALL> abilityStatusUpAllList = new List<ABILITY_STATUS_UP_ALL>();	//	全体ステータスアップ
	public int abilityAtkUpAll;
	public int abilityHpUpAll;
	public int abilityHpPercentUpAll;
	public int abilityAtkUpTargetMonster;
	public int abilityHpUpTargetMonster;
	public int calcAtkUpValue;
	public int calcHpUpValue;
	public int calcAtkUpAllValue;
	public int calcHpUpAllValue;
	public int abilityAtkUpRevenger;
	public int abilityTurnAtkUp;
	public int abilityBattleStartDamagePercent;
	public int abilityRecoverValue;
	public int abilityRecoverFixedValue;
	public bool abilityRecoverEffectLarge;
	public bool abilityBerserk;
	public bool abilityBerserkTrue;
	public bool abilityPartyCounter;
	public bool abilityUsePartyCounter;
	public bool abilityUseAttackCounter;
	public bool abilitySkillCounter;
	public bool abilityUseSkillCounter;
	public int abilitySkillCounterBackUpSkillSelect;
	public bool abilityLastSkill;
	public bool abilityUseLastSkill;
	public bool abilityUseSkillSealedCounter;
	public bool abilityUseDamageUpCounter;
	public UNIT_TURN_PARAMUP actionParamDownAtkTurn;

	/// <summary>
	/// Each entry's point is a percentage where 100 is neutral. getDamageUp turns the sum of (point
	/// - 100) over active entries into a multiplier.
	/// </summary>
	public List<UNIT_TURN_PARAMUP> damageUp = new List<UNIT_TURN_PARAMUP>();			//	被ダメージ上昇
	/// <summary>
	/// At most one entry per attribute. setAttributeEnchant extends an existing entry's turn count
	/// rather than adding a second entry.
	/// </summary>
	public List<UNIT_TURN_PARAMUP> attributeEnchant = new List<UNIT_TURN_PARAMUP>();	//	属性エンチャント

	// 覚醒アビリティ
	public bool arousalAbilityLearn;
	public int arousalAbilityStepLog;
	public int arousalAbilityEventSkillId;
	public int arousalAbilityEventTurn;
	public bool arousalAbilityEventSuccess;
	public int arousalAbilityId;				//	覚醒アビリティID
	public bool arousalAbilityLotStep1;
	public bool arousalAbilityLotStep2;
	public _ABILITY_AROUSAL_LOT_TYPE arousalAbilityLotType;

	// 状態異常
	public List<CONTINUE_DAMAGE> continueDamage = new List<CONTINUE_DAMAGE>();
	/// <summary>
	/// setPoisonState only ever adds one entry and afterwards merges into poisonState[0].
	/// subtractionPoison removes entries whose turn reaches zero.
	/// </summary>
	public List<CONTINUE_DAMAGE> poisonState = new List<CONTINUE_DAMAGE>();
	public List<CONTINUE_DAMAGE> trapState = new List<CONTINUE_DAMAGE>();
	/// <summary>
	/// Poison that never expires. It is added on top of timed poison in getPoisonPoint and is only
	/// reset by refreshPoisonStatus or clearDeadParam.
	/// </summary>
	public int poisonPermanentState;
	public int healProtectStateTurn;
	public int burnDamageStateTurn;
	public int turnEndFixationDamage;
	public int pieceConfusePoint;

	// 部族・属性・性別ガード
	public List<int> tribeProtectionList = new List<int>();
	public bool[] tribeProtectionFlag = new bool[(int)monsterMasterData.MONSTER_TRIBE.TRIBE_NATURE];
	public int tribeProtectionIconIndex;
	public float tribeProtectionChangeWait;
	public UISprite tribeProtectionIconSprite;
	public List<int> attributeProtectionList = new List<int>();
	/// <summary>
	/// Attribute values are 1-based. Attribute a maps to flag index a-1, and values outside the
	/// array are ignored by setAttributeProtectionFlag.
	/// </summary>
	public bool[] attributeProtectionFlag = new bool[(int)monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_MAX];
	/// <summary>
	/// Zero-based position of the attribute whose icon is shown.
	/// getAttributeProtectionIconSpriteName advances it cyclically.
	/// </summary>
	public int attributeProtectionIconIndex;
	/// <summary>
	/// Countdown in seconds, decremented by Time.deltaTime. When it reaches zero the shown
	/// attribute icon rotates and the countdown is reset to 3.0.
	/// </summary>
	public float attributeProtectionChangeWait;
	public UISprite attributeProtectionIconSprite;
	public List<TURN_PROTECTION> genderTurnProtectionList = new List<TURN_PROTECTION>();

	// エフェクト
	public GameObject atkUpEffectObject;
	public GameObject defUpEffectObject;
	public GameObject atkDefUpEffectObject;
	public GameObject healEffectObject;
	public GameObject danceEffectObject;
	public GameObject vacuumEffectObject;
	public GameObject arousalEffectObject;
	public Transform arousalEffectTransform;
	/// <summary>
	/// Vertical offset added in updateArousalEffect. setAttackEffect sets it to 0.15 and
	/// clearAttackEffect resets it to 0.
	/// </summary>
	public float arousalPositionY;
	public bool arousalFlag;
	public bool atkUpEffectFlag;
	public bool defUpEffectFlag;
	public bool atkDefUpEffectFlag;
	public bool healEffectFlag;
	/// <summary>
	/// Scratch buffer shared by changeRenderEnable and setParticleChildrens. It is cleared before
	/// and after each use, so it holds nothing between calls.
	/// </summary>
	public List<ParticleSystem> targetParticles = new List<ParticleSystem>();
	public GameObject abilitySkillLvIconObject;
	public GameObject abilitySkillLvNumObject;
	public UILabel abilitySkillLvNumLabel;
	public GameObject abilitySkillLvNumEffectObject;
	public GameObject abilitySkillLvMaxObject;
	public GameObject abilitySkillLvMaxEffectObject;

	//戦闘で発生する、自動スキルの発動状態を示すフラグ
	//見た目が上下するだけで効果がないスキルもあるため、別扱いとする。
	public bool checkStrength()
	{
		// Broader than checkDispActionSkillAttackUp: it also counts defence, barrier, weapon
		// guard, skill attack up and attribute guard effects. The result is true as soon as any
		// one of them is active.
		if (0 < actionParamUpAtk ||
			0 < actionParamUpBaseAtk ||
			0 < actionParamUpAtkSkillSealed ||
			0 < actionParamUpChangeMonster ||
			0 < actionParamUpDef ||
			0 < actionParamUpFixedDef ||
			0 < actionParamUpBaseDef ||
			0 < actionParamUpDefAttackAll ||
			0 < actionParamUpDamageReverse ||
			0 < destructPowerUp.turn ||
			0 < actionSkillParamDefUpTurn.turn ||
			0 < getActionSkillDefenseUpNumPoint() ||
			0 < actionSKillFixingBarrier.fixingPoint ||
			0 < getWeaponSkillAttackDamageUp() ||
			0 < getWeaponSkillFixingGuard() ||
			0 < getActionSkillNormalAttackUp() ||
			checkActionSkillSkillAttackUp() ||
			0 < floorBoardGimmickParamUpAtk ||
			0 < getActionSkillDefenseUpAttackAllTurnPoint() ||
			0 < actionParamStatusUpAtkSkillSealed ||
			0 < getActionSkillWeaponAttackUpTurnPoint() ||
			0 < getActionSkillAttackUpTurnPoint() ||
			0 < getActionSkillAttackUpNumPoint() ||
			checkActionSkillTargetAttributeGuardTurn())
		{
			return true;
		}

		return false;
	}

	//アイコン表示用のスキルデータを取得する
	public actionSkillMasterData getIconActionSKillData()
	{
		// Only the first action skill is used for the icon. An empty list yields null, so callers
		// must handle a missing icon.
		int num = actionSkillList.Count;
		if (num <= 0) {
			return null;
		}

		return actionSkillList[0].actionSkillData;
	}



	//--------------------------


	//パラメータ上昇系のエフェクトが再生中なら全て切る
	public void paramUpEffectClear()
	{
		// The attack, defence, combined and heal effects keep their GameObjects active and only
		// switch off their particle renderers. Dance and vacuum below are deactivated outright.
		if (atkUpEffectObject != null && atkUpEffectObject.activeSelf) {
			changeRenderEnable(atkUpEffectObject, false);
		}

		if (defUpEffectObject != null && defUpEffectObject.activeSelf) {
			changeRenderEnable(defUpEffectObject, false);
		}

		if (atkDefUpEffectObject != null && atkDefUpEffectObject.activeSelf) {
			changeRenderEnable(atkDefUpEffectObject, false);
		}

		if (healEffectObject != null && healEffectObject.activeSelf) {
			changeRenderEnable(healEffectObject, false);
		}

		if (danceEffectObject != null && danceEffectObject.activeSelf) {
			danceEffectObject.SetActive(false);
		}

		if (vacuumEffectObject != null && vacuumEffectObject.activeSelf) {
			vacuumEffectObject.SetActive(false);
		}

		// The flags are cleared even for objects that were missing or already hidden, so they
		// always read false after this call.
		atkUpEffectFlag = false;
		defUpEffectFlag = false;
		atkDefUpEffectFlag = false;
		healEffectFlag = false;
	}

	//================================================================================
	// 破壊の力
	//================================================================================
	public void setDestructPowerUp(int _turn, int _point)
	{
		// Overwrites any running destruct power. It does not take the larger value, unlike the
		// setActionSkill*Up setters.
		destructPowerUp.turn = _turn;
		destructPowerUp.point = _point;

		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}

	//ターン減算を行う。ゼロ以下になったらtrue
	public bool subtractionDestructPowerUp()
	{
		// Already expired, so this call is a no-op and does not report expiry a second time.
		if(destructPowerUp.turn <= 0){
			return false;
		}

		// Returns true only on the call that moves turn from 1 to 0. For example, a turn of 2
		// gives false and then true, and every later call gives false.
		destructPowerUp.turn--;
		if(destructPowerUp.turn <= 0){
			return true;
		}

		return false;
	}

	//攻撃力取得
	public int getDestructPowerUpAtk()
	{
		if(destructPowerUp.turn <= 0){
			return 0;
		}

		return destructPowerUp.point;
	}

	//================================================================================
	// メテオイントルード
	//================================================================================
	public void setContinueDamage(int _damage, int _attribute, int _tribe, int _gender, int _turn, int _animationId)
	{
		// Only one meteor effect exists at a time. A new cast replaces the previous one instead of
		// stacking with it.
		continueDamage.Clear();

		CONTINUE_DAMAGE d;
		d = new CONTINUE_DAMAGE();
		d.damage = _damage;
		d.turn = _turn;
		d.animationId = _animationId;
		d.attribute = _attribute;
		d.tribe = _tribe;
		d.gender = _gender;

		continueDamage.Add(d);

		updateActionSKillParamUpIcon();
	}

	public void subtractionMeteor()
	{
		// Iterates backwards so that RemoveAt(i) does not shift entries that have not been visited
		// yet. Each entry is read, its turn decremented, and stored back at index i; an entry at
		// turn 1 is removed on this call.
		for(int i=continueDamage.Count-1; i>=0; i--){
			CONTINUE_DAMAGE d = continueDamage[i];
			d.turn--;
			continueDamage[i] = d;
			if(continueDamage[i].turn <= 0){
				continueDamage.RemoveAt(i);
			}
		}

		updateActionSKillParamUpIcon();
	}

	//================================================================================
	// 毒状態
	//================================================================================
	//毒効果をもっているならtrue
	public bool checkPoisonState()
	{
		// Timed entries count only while turn is above zero. The permanent value is checked
		// separately, so either source alone makes the unit poisoned.
		for(int i=0; i<poisonState.Count; i++){
			if(poisonState[i].turn > 0){
				return true;
			}
		}

		if(poisonPermanentState > 0){
			return true;
		}

		return false;
	}

	public void setPoisonState(int _point, int _turn)
	{
		// Merges into the first entry: damage accumulates and turn is replaced. For example, an
		// existing 10 damage for 3 turns plus a call with 5 and 2 gives 15 damage for 2 turns.
		if(poisonState.Count > 0){
			CONTINUE_DAMAGE d = poisonState[0];
			d.damage += _point;
			d.turn = _turn;
			poisonState[0] = d;
		}else{
			CONTINUE_DAMAGE d;
			d = new CONTINUE_DAMAGE();
			d.damage = _point;
			d.turn = _turn;
			poisonState.Add(d);
		}
	}

	public void setPoisonPermanentState(int _point)
	{
		// Accumulates with no upper clamp. Each call adds on top of the previous total.
		poisonPermanentState += _point;
	}

	//毒数値取得
	public int getPoisonPoint()
	{
		// Sums the damage of active timed entries plus the permanent value. For example, one
		// active entry of 15 with a permanent value of 4 gives 19.
		int point = 0;
		for(int i=0; i<poisonState.Count; i++){
			if(poisonState[i].turn <= 0){
				continue;
			}
			point += poisonState[i].damage;
		}

		if(poisonPermanentState > 0){
			point += poisonPermanentState;
		}

		return point;
	}

	//統括のターン減算
	public void subtractionPoison()
	{
		// Reverse loop for the same reason as subtractionMeteor. An entry whose turn falls to zero
		// is removed together with its accumulated damage.
		for(int i=poisonState.Count-1; i>=0; i--){
			CONTINUE_DAMAGE d = poisonState[i];
			d.turn--;
			poisonState[i] = d;
			if(poisonState[i].turn <= 0){
				poisonState.RemoveAt(i);
			}
		}
	}

	public void refreshPoisonStatus()
	{
		poisonState.Clear();
		poisonPermanentState=0;
	}

	//================================================================================
	// ターン終了時に発生する固定ダメージ
	//================================================================================

	public bool checkTurnEndFixationDamage()
	{
		// Damage stays pending until clearTurnEndFixationDamage or clearDeadParam resets it.
		// Checking it does not consume it.
		if(turnEndFixationDamage > 0){
			return true;
		}

		return false;
	}

	public void setTurnEndFixationDamage(int _damage)
	{
		// Adds to any pending amount, so several sources applied in the same turn stack.
		turnEndFixationDamage += _damage;
	}

	public int getTurnEndFixationDamage()
	{
		return turnEndFixationDamage;
	}

	public void clearTurnEndFixationDamage()
	{
		turnEndFixationDamage = 0;
	}

	//================================================================================
	// 死亡時にスキル効果をクリア
	//================================================================================
	public void clearDeadParam()
	{
		// Resets the statuses that must not outlive the unit. Buff fields such as actionParamUpAtk
		// are not touched here, and the ability list is left unchanged.
		continueDamage.Clear();
		poisonState.Clear();
		clearTurnEndFixationDamage();
		poisonPermanentState = 0;
		trapState.Clear();
		actionParamUpAtkSkillSealed = 0;
		actionSkillDamageTargetTurn = 0;
		pieceConfusePoint = 0;
		actionSkillSealedTurn = 0;
		actionSkillTargetedTurn = 0;
		actionParamStatusUpAtkSkillSealed = 0;
		// Refreshes the icons after the sealing and targeting fields are cleared. The later clear
		// calls below refresh again on their own where they need to.
		updateActionSKillParamUpIcon();
		actionSkillContinueId = 0;
		actionSkillContinueNum = 0;
		clearSkillCharge();
		clearSkillDance();
		clearActionSkillSinEngraved();
		clearHealProtectState();
		clearBurnDamageState();
		attackAnimationId = 0;
	}

	//--------

	//指定したＧＯ内のパーティクルシステムのレンダラをON/OFFする
	public void changeRenderEnable(GameObject _obj, bool _enable)
	{
		// Does nothing for a null object. Otherwise every ParticleSystem found under _obj has its
		// renderer toggled, while the GameObjects' active state stays unchanged.
		if(_obj == null){
			return;
		}

		targetParticles.Clear();

		setParticleChildrens(_obj.transform);
		for(int i=0; i<targetParticles.Count; i++){
			targetParticles[i].renderer.enabled = _enable;
		}

		targetParticles.Clear();
	}

	private void setParticleChildrens(Transform parent)
	{
		// Recursive collector. A child that has children is handled by recursing into it, and that
		// call adds the child's own particle system at its start. A leaf child is checked
		// directly, so every particle system in the hierarchy is collected once.
		if(parent.particleSystem != null){
			targetParticles.Add(parent.particleSystem);
		}

		for(int i=0; i<parent.childCount; i++){
			Transform t = parent.GetChild(i);
			if(t.childCount > 0){
				setParticleChildrens(t);
				continue;
			}

			if(t.particleSystem == null){
				continue;
			}

			targetParticles.Add(t.particleSystem);
		}
	}

	//ステージギミック攻撃力上昇エフェクトセット
	public void setStageGimmickPowerUpEffect(float _x, float _y)
	{
		// Places the attack-up effect at the given position, restarts its root particle system
		// from empty, and then turns on the renderers of all nested particle systems.
		if(this.atkUpEffectObject != null){
			Util.SetX(atkUpEffectObject.transform, _x);
			Util.SetY(atkUpEffectObject.transform, _y);

			atkUpEffectObject.SetActive(true);
			// Stop and Clear before Play make the effect restart from the beginning, even if it
			// was still playing from an earlier trigger.
			atkUpEffectObject.particleSystem.Stop();
			atkUpEffectObject.particleSystem.Clear();
			atkUpEffectObject.particleSystem.Play();

			changeRenderEnable(atkUpEffectObject, true);
		}
	}

	//ステージギミック攻撃力上昇エフェクトクリア
	public void clearStageGimmickPowerUpEffect()
	{
		if(this.atkUpEffectObject != null){
			atkUpEffectObject.SetActive(false);
		}
	}

	//================================================================================
	// 発現モンスター用演出
	//================================================================================
	//発現モンスターエフェクトセット
	public void setArousalEffect()
	{
		// Only units with arousalFlag set use this effect. For other units both set and clear
		// return at once.
		if(!arousalFlag){
			return;
		}

		if(this.arousalEffectObject != null){
			arousalEffectObject.SetActive(true);
			arousalEffectObject.particleSystem.Stop();
			arousalEffectObject.particleSystem.Clear();
			arousalEffectObject.particleSystem.Play();
		}
	}

	//発現モンスターエフェクト更新
	public void updateArousalEffect(float _x, float _y)
	{
		if(this.arousalEffectObject != null){
			// Follows the unit only while the effect is shown. The Y offset comes from
			// arousalPositionY, which the attack effect methods switch between 0 and 0.15.
			if(arousalEffectObject.activeSelf){
				Util.SetLocalX(arousalEffectTransform, _x);
				Util.SetLocalY(arousalEffectTransform, _y+arousalPositionY);
			}
		}
	}

	//発現モンスターエフェクトクリア
	public void clearArousalEffect()
	{
		if(!arousalFlag){
			return;
		}

		if(this.arousalEffectObject != null){
			arousalEffectObject.SetActive(false);
		}
	}

	//================================================================================
	// スキルの使用回数を減らす
	//================================================================================
	public void subtractSkillUseLimit(int _skillIndex)
	{
		// Skills marked limitless are never counted down.
		if(actionSkillList[_skillIndex].actionSkillLimitless){
			return;
		}

		// Reads the entry, decrements it and stores it back at the same index. When the remaining
		// count reaches zero it is clamped to 0 and actionSkillLimit is set, so 1 remaining
		// becomes 0 with the limit flag on.
		ACTIONSKILL_DATA data = actionSkillList[_skillIndex];
		data.actionSkillRestNum--;
		if(data.actionSkillRestNum <= 0){
			data.actionSkillRestNum = 0;
			data.actionSkillLimit = true;
		}

		actionSkillList[_skillIndex] = data;
	}

	//============================================================
	//攻撃演出周りのエフェクト
	//============================================================
	public void setAttackEffect()
	{
		// The effect is shown only for plain attack-up states; skill attack up is excluded because
		// false is passed. The renderers are enabled before the restart so a previously hidden
		// effect becomes visible.
		if(checkDispActionSkillAttackUp(false) && (this.atkUpEffectObject != null)){
			changeRenderEnable(atkUpEffectObject, true);
			atkUpEffectObject.SetActive(true);
			atkUpEffectObject.particleSystem.Stop();
			atkUpEffectObject.particleSystem.Clear();
			atkUpEffectObject.particleSystem.Play();

		}

		arousalPositionY = 0.15f;
	}

	public void clearAttackEffect()
	{
		if (atkUpEffectObject != null && atkUpEffectObject.activeSelf) {
			changeRenderEnable(atkUpEffectObject, false);
		}

		arousalPositionY = 0.0f;
	}

	//------------------------------

	//スキルチャージ：演出追加したのでアクティブスキルからコピーしてくる
	public bool setSkillCharge()
	{
		// A charge starts only when a skill is selected, no charge is already running, and the
		// selected skill has a positive ChargeTurn. The selection and the added piece count are
		// stored so they can be restored later by setSkillChargeData.
		if(actionSkillSelect <  0){
			return false;
		}

		if(actionSkillChargeData.chargeFlag){
			return false;
		}

		if(actionSkillList[actionSkillSelect].actionSkillData.ChargeTurn <= 0){
			return false;
		}

		actionSkillChargeData.chargeFlag = true;
		actionSkillChargeData.chargeTurn = actionSkillList[actionSkillSelect].actionSkillData.ChargeTurn;
		actionSkillChargeData.skillSelect = actionSkillSelect;
		actionSkillChargeData.addPieceNum = actionSkillAddPieceNum;

		return true;
	}

	public bool checkSkillCharge()
	{
		if(actionSkillChargeData.chargeFlag){
			return true;
		}

		return false;
	}

	//チャージの処理が終わったか
	public bool checkSkillChargeTrigger()
	{
		// The charge is ready once it is flagged and its turn count has reached zero. The usual
		// sequence is setSkillCharge, subtractionSkillChargeTurn once per turn, this check,
		// setSkillChargeData, and then clearSkillCharge.
		if(actionSkillChargeData.chargeFlag == false){
			return false;
		}
		if(actionSkillChargeData.chargeTurn > 0){
			return false;
		}

		return true;
	}

	public bool subtractionSkillChargeTurn()
	{
		// Returns true only when a turn was actually taken off. With chargeTurn 2 the first call
		// leaves 1 and the second leaves 0; both return true, and after that the calls return
		// false.
		if(actionSkillChargeData.chargeFlag == false){
			return false;
		}
		if(actionSkillChargeData.chargeTurn <= 0){
			return false;
		}

		actionSkillChargeData.chargeTurn--;
		if(actionSkillChargeData.chargeTurn < 0){
			actionSkillChargeData.chargeTurn = 0;
		}

		return true;
	}

	public void clearSkillCharge()
	{
		actionSkillChargeData.chargeFlag = false;
		actionSkillChargeData.chargeTurn = 0;
		// skillSelect is reset to 0, a valid index, not -1. checkSkillCharge must therefore be
		// consulted before the stored selection is trusted.
		actionSkillChargeData.skillSelect = 0;
		actionSkillChargeData.addPieceNum = 0;
	}

	//	チャージされたデータを、発動で使うデータにセットしなおしておくか

	public void setSkillChargeData()
	{
		// Overwrites the current selection with the one saved when charging began. This must run
		// before the skill resolves and before clearSkillCharge, which would reset the saved
		// values.
		actionSkillSelect = actionSkillChargeData.skillSelect;
		actionSkillAddPieceNum = actionSkillChargeData.addPieceNum;
	}

	//------------------------------------------------------------

	public void setActionSkillContinueAttackNumUp(int _val)
	{
		// Keeps the largest value applied so far. A smaller value does not lower it; only
		// clearActionSkillContinueAttackNumUp resets it.
		if(actionParamContinueAttackNumUp < _val){
			actionParamContinueAttackNumUp = _val;
		}

		updateActionSKillParamUpIcon();
	}

	public void clearActionSkillContinueAttackNumUp()
	{
		actionParamContinueAttackNumUp = 0;

		updateActionSKillParamUpIcon();
	}

	//============================================================
	//踊る輝き：ドーンスパーク
	//============================================================
	public bool checkSkillDance()
	{
		if(actionSkillDanceData.danceFlag){
			return true;
		}

		return false;
	}

	public int getSkillDanceTargetRand()
	{
		return actionSkillDanceData.danceTargetRand;
	}

	public void clearSkillDance()
	{
		actionSkillDanceData.danceFlag = false;
		actionSkillDanceData.danceType = 0;
		actionSkillDanceData.dancePoint = 0;
		actionSkillDanceData.danceTargetRand = 0;
		actionSkillDanceData.danceAttribute = 0;
	}

	//エフェクト表示切り替え：踊るパネルの表示切り替えで全員に呼ばれる

	public void updateSkillDanceEffect()
	{
		if(this.danceEffectObject == null){
			return;
		}

		// Activates the object only when it is inactive, so an effect that is already playing is
		// not restarted. Turning the effect off always calls SetActive(false).
		if(actionSkillDanceData.danceFlag){
			if(!danceEffectObject.activeSelf){
				danceEffectObject.SetActive(true);
			}
		}else{
			danceEffectObject.SetActive(false);
		}
	}

	public void setSkillDance(_DANCE_TYPE _type, int _point, int _targetRand, int _attribute)
	{
		// NONE is ignored, so the existing dance state stays as it was. Any other type overwrites
		// the previous dance completely.
		if(_type == _DANCE_TYPE.NONE){
			return;
		}

		actionSkillDanceData.danceFlag = true;
		actionSkillDanceData.danceType = (int)_type;
		actionSkillDanceData.dancePoint = _point;
		actionSkillDanceData.danceTargetRand = _targetRand;
		actionSkillDanceData.danceAttribute = _attribute;

		updateSkillDanceEffect();
	}

	//============================================================
	//聖盾：ピースガード
	//============================================================
	public void setSkillPieceGuard(int _turn, int _point)
	{
		pieceGuard.turn = _turn;
		pieceGuard.point = _point;
	}

	//ターンごとにターン減算をする
	public void subtractionSkillPieceGuard()
	{
		// An expired guard is left untouched. On the call where turn reaches zero the point is
		// also zeroed, so the two fields expire together.
		if(pieceGuard.turn <= 0){
			return;
		}

		pieceGuard.turn--;
		if(pieceGuard.turn <= 0){
			pieceGuard.turn = 0;
			pieceGuard.point = 0;
		}
	}

	public int getSkillPieceGuard()
	{
		if(pieceGuard.turn <= 0){
			return 0;
		}

		return pieceGuard.point;
	}

	//============================================================
	//スキル封印
	//============================================================

	public bool checkSkillSealed()
	{
		// Any single source seals the unit's skills, including the permanent and the ability-based
		// seals, which do not count down.
		if(	actionParamUpAtkSkillSealed > 0 ||
			actionParamUpChangeMonster > 0 ||
			0 < actionSkillSealedTurn ||
			abilityFrontEnemySkillSealed ||
			actionSkillPermanentSkillSealed ||
			actionParamStatusUpAtkSkillSealed > 0)
		{
			return true;
		}

		return false;
	}

	//アクションスキルのダメージ対象ターン
	public void setSkillDamageTarget(int _turn)
	{
		// Replaces the turn count rather than adding to it, and refreshes the vacuum effect at
		// once.
		actionSkillDamageTargetTurn = _turn;

		updateSkillDamageTargetEffect();
	}

	//ターン経過に連れてターン数を減らす
	public void substractionSkillDamageTarget()
	{
		// Stops at zero, so extra calls neither go negative nor refresh the effect again.
		if(actionSkillDamageTargetTurn <= 0){
			return;
		}

		actionSkillDamageTargetTurn--;
		if(actionSkillDamageTargetTurn < 0){
			actionSkillDamageTargetTurn = 0;
		}

		updateSkillDamageTargetEffect();
	}
	//エフェクト表示切り替え：全員に呼ばれる

	public void updateSkillDamageTargetEffect()
	{
		if(this.vacuumEffectObject == null){
			return;
		}

		// Same show and hide rule as updateSkillDanceEffect: show without restarting, hide
		// unconditionally.
		if(actionSkillDamageTargetTurn > 0){
			if(!vacuumEffectObject.activeSelf){
				vacuumEffectObject.SetActive(true);
			}
		}else{
			vacuumEffectObject.SetActive(false);
		}
	}

	//============================================================
	//夜に咲く月：ツキヨミ
	//============================================================

	public void setSkillTurnEndMagic(int _index, int _point, int _optionPoint)
	{
		actionSkillTurnEndMagic.skillIndex = _index;
		actionSkillTurnEndMagic.point = _point;
		actionSkillTurnEndMagic.optionPoint = _optionPoint;
	}

	public void clearSkillTurnEndMagic()
	{
		actionSkillTurnEndMagic.skillIndex = -1;
		actionSkillTurnEndMagic.point = 0;
		actionSkillTurnEndMagic.optionPoint = 0;
	}

	//============================================================
	//アビリティ関連
	//============================================================

	public void setAbilityUseRevive()
	{
		abilityUseRevive = true;
	}

	public void setPvpReversalAttackUp(int _val)
	{
		pvpReversalParamUpAtk = _val;

		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}


	//熟練の立ち回り
	public void setAttackSKillGroupUp(int _group, int _point)
	{
		// Only one group bonus is held at a time. A new call replaces the previous group and
		// point.
		actionSkillAttackSkillGroupUp.flag = true;
		actionSkillAttackSkillGroupUp.groupId = _group;
		actionSkillAttackSkillGroupUp.point = _point;

		updateActionSKillParamUpIcon();
	}

	//熟練の立ち回り取得

	public int getAttackSkillGroupUp(int _group)
	{
		int val = 0;

		// Single use: the point is returned only for the matching group, and that also consumes
		// the bonus. For example, with group 3 and point 20 stored, asking for group 3 returns 20
		// once; asking for another group returns 0 and keeps the bonus.
		if(!actionSkillAttackSkillGroupUp.flag){
			return val;
		}

		if(actionSkillAttackSkillGroupUp.groupId == _group){
			val = actionSkillAttackSkillGroupUp.point;

			actionSkillAttackSkillGroupUp.groupId = 0;
			actionSkillAttackSkillGroupUp.flag = false;

			updateActionSKillParamUpIcon();
		}

		return val;
	}

	public bool checkLearningAbilityType(int _type)
	{
		for(int i=0; i<abilityList.Count; i++){
			// Casts the raw int to the effect enum and checks each ability in turn, so only
			// abilities whose trigger flag is set count.
			if(checkAbilitySingle(i, (masterDataManager.AUTO_SKILL_EFFECT)_type)){
				return true;
			}
		}

		return false;
	}

	//ランダムスキルか調べる
	public bool checkRandomSkill(int _index)
	{
		// Rejects a negative index, an empty skill slot (id 0 or less) and missing master data
		// before checking the type.
		if(_index < 0){
			return false;
		}

		if(actionSkillList[_index].actionSkillId <= 0){
			return false;
		}

		if(actionSkillList[_index].actionSkillData == null){
			return false;
		}

		if(actionSkillList[_index].actionSkillData.Type == 135){
			return true;
		}

		return false;
	}

	//異種族変化
	public void setActionSkillChangeTribeTurn(int _tribe, int _num)
	{
		this.actionSKillChangeTribeTurn.tribe = _tribe;
		this.actionSKillChangeTribeTurn.num = _num;
	}

	public void substractionActionSkillChangeTribeTurn()
	{
		// The turn-based tribe change is counted down here. When num reaches zero,
		// clearActionSkillChangeTribeTurn also resets the tribe to 0.
		if(this.actionSKillChangeTribeTurn.num <= 0){
			return;
		}

		this.actionSKillChangeTribeTurn.num--;
		if(this.actionSKillChangeTribeTurn.num <= 0){
			clearActionSkillChangeTribeTurn();
		}
	}

	public void clearActionSkillChangeTribeTurn()
	{
		this.actionSKillChangeTribeTurn.num = 0;
		this.actionSKillChangeTribeTurn.tribe = 0;
	}

	public monsterMasterData.MONSTER_TRIBE getActionSkillChangeTribeTurn()
	{
		// TRIBE_NONE tells callers that no change is active, so the unit's own tribe applies.
		if(this.actionSKillChangeTribeTurn.num <= 0){
			return monsterMasterData.MONSTER_TRIBE.TRIBE_NONE;
		}

		return (monsterMasterData.MONSTER_TRIBE)this.actionSKillChangeTribeTurn.tribe;
	}

	public void setActionSkillChangeTribeCount(int _tribe, int _num)
	{
		this.actionSKillChangeTribeCount.tribe = _tribe;
		this.actionSKillChangeTribeCount.num = _num;
	}

	/// <summary>
	/// Same countdown as the turn-based change, kept in a separate record so both kinds can run
	/// side by side.
	/// </summary>
	public void substractionActionSkillChangeTribeCount()
	{
		if(this.actionSKillChangeTribeCount.num <= 0){
			return;
		}

		this.actionSKillChangeTribeCount.num--;
		if(this.actionSKillChangeTribeCount.num <= 0){
			clearActionSkillChangeTribeCount();
		}
	}

	public void clearActionSkillChangeTribeCount()
	{
		this.actionSKillChangeTribeCount.num = 0;
		this.actionSKillChangeTribeCount.tribe = 0;
	}

	public monsterMasterData.MONSTER_TRIBE getActionSkillChangeTribeCount()
	{
		if(this.actionSKillChangeTribeCount.num <= 0){
			return monsterMasterData.MONSTER_TRIBE.TRIBE_NONE;
		}

		return (monsterMasterData.MONSTER_TRIBE)this.actionSKillChangeTribeCount.tribe;
	}

	//============================================================
	//☆コアブレイカー
	private void setAbilityCoreBreaker(int _type)
	{
		// Maps each core-breaker effect type to its fixed slot in abilityCoreBreaker. Other types
		// fall through and leave the array unchanged, and slots are only ever set to true, never
		// cleared here.
		if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.CORE_BREAKER_HARD){
			abilityCoreBreaker[0] = true;
		}else if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.CORE_BREAKER_POISON){
			abilityCoreBreaker[1] = true;
		}else if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.CORE_BREAKER_DARKNESS){
			abilityCoreBreaker[2] = true;
		}else if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.CORE_BREAKER_SKILLCHARGE){
			abilityCoreBreaker[3] = true;
		}else if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.CORE_BREAKER_DARK){
			abilityCoreBreaker[4] = true;
		}else if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.CORE_BREAKER_WATER){
			abilityCoreBreaker[5] = true;
		}else if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.CORE_BREAKER_LIGHT){
			abilityCoreBreaker[6] = true;
		}
	}

	//★ピースガード
	private void setAbilityPieceGuard(int _type)
	{
		// Slot order here must match the _type index that callers pass to checkPieceGuard.
		if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.PIECE_GUARD_WATER){
			abilityPieceGuard[0] = true;
		}else if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.PIECE_GUARD_EARTH){
			abilityPieceGuard[1] = true;
		}else if(_type == (int)masterDataManager.AUTO_SKILL_EFFECT.PIECE_GUARD_FIRE){
			abilityPieceGuard[2] = true;
		}
	}

	//★コアブレイカー追加
	public void addActionSkillCoreDamage(int _num)
	{
		this.actionSkillCoreDamageNum += _num;
	}

	//★ピースガード追加
	public void addActionSkillPieceGuard(int _num)
	{
		//アクティブスキル：聖盾：ピースガード
		if(pieceGuard.turn > 0){
			// Counts are added only while the holy-shield skill is active or a REFLECT dance is
			// running. Otherwise _num is dropped.
			actionSkillPieceGuardNum += _num;
		}
		//アクティブスキル：踊る輝きリフレクト
		else if(checkSkillDance() && actionSkillDanceData.danceType == (int)_DANCE_TYPE.REFLECT){
			actionSkillPieceGuardNum += _num;
		}
	}

	//★ピースリフレッシュ追加
	public void addActionSkillPieceRefresh(int _num)
	{
		this.actionSkillPieceRefreshNum += _num;
	}

	//★コアブレイカー
	public bool checkCoreBreaker(int _type)
	{
		// Out-of-range types are rejected before the array is indexed. Inside the range, a
		// positive active-skill core damage count covers every type, while an ability covers only
		// its own slot.
		if(_type < 0){
			return false;
		}

		if(_type >= 7){
			return false;
		}

		if(this.actionSkillCoreDamageNum > 0){
			return true;
		}

		if(abilityCoreBreaker[_type]){
			return true;
		}

		return false;
	}

	//★ピースガード
	public bool checkPieceGuard(int _type)
	{
		// Same bound pattern as checkCoreBreaker for the three-slot array. Either active-skill
		// counter covers all three types.
		if(_type < 0){
			return false;
		}

		if(_type >= 3){
			return false;
		}

		//アクティブスキル
		if(actionSkillPieceGuardNum > 0){
			return true;
		}

		//アクティブスキル
		if(actionSkillPieceRefreshNum > 0){
			return true;
		}

		//リーダー持ちのどれか
		if(abilityPieceGuard[_type]){
			return true;
		}

		return false;
	}

	//============================================================
	//堪え忍ぶ攻撃系

	public bool checkActionSkillPatience()
	{
		if(0 < actionSkillPatienceNum){
			return true;
		}

		return false;
	}

	public void setActionSkillPatience()
	{
		// Sets the count to exactly 1 rather than adding, so repeated casts do not stack.
		actionSkillPatienceNum = 1;

		updateActionSKillParamUpIcon();
	}

	public void substractionActionSkillPatience()
	{
		// Clamped at zero, so calls made while the effect is not active keep it at 0.
		actionSkillPatienceNum--;
		if(actionSkillPatienceNum < 0){
			actionSkillPatienceNum = 0;
		}

		updateActionSKillParamUpIcon();
	}

	//＝＝＝＝＝＝＝＝＝＝＝＝＝

	//罪科を見抜く眼
	public bool checkActionSkillSinEngraved()
	{
		if(actionSKillSinEngraved){
			return true;
		}

		return false;
	}

	public void setActionSkillSinEngraved()
	{
		actionSKillSinEngraved = true;

		updateActionSKillParamUpIcon();
	}

	public void clearActionSkillSinEngraved()
	{
		actionSKillSinEngraved = false;

		updateActionSKillParamUpIcon();
	}

	//＝＝＝＝＝＝＝＝＝＝＝＝＝
	//アクティブスキル封印状態
	public bool checkActionSkillSilent()
	{
		// Resistance from the ability takes precedence: with abilitySilentGuard set, the unit is
		// never reported as silenced.
		if(checkSilentGuard()){
			return false;
		}

		if(actionSkillSilenceState){
			return true;
		}

		return false;
	}

	//＝＝＝＝＝＝＝＝＝＝＝＝＝
	//アビリティによるアクティブスキル封印への耐性
	public bool checkSilentGuard()
	{
		if(abilitySilentGuard){
			return true;
		}

		return false;
	}

	//============================================================
	//混迷のパネル：コンフュージョンピース

	public void updateConfusePieceAttackUpEffect()
	{
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}

	//混迷のパネル：攻撃力増減値クリア
	public void clearConfusePieceAttackUp()
	{
		bool flag = false;

		// The flag records whether a value was present, so the icon and effect refresh runs only
		// when something was actually cleared.
		if(pieceConfusePoint > 0){
			flag = true;
		}

		pieceConfusePoint = 0;

		if(flag){
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(false);
		}
	}

	//============================================================
	//発現モンスターのアビリティ発生イベント

	public void setArousalAbilityEvent(int _skillId, int _turn)
	{
		// Opens a window of _turn turns in which learning the given skill counts as success. The
		// success flag is reset for each new event.
		arousalAbilityEventSkillId = _skillId;
		arousalAbilityEventTurn = _turn;
		arousalAbilityEventSuccess = false;
	}

	//ターンを減算する
	public void substractionArousalAbilityEventTurn()
	{
		// Stops at zero, and at zero checkArousalAbilityEventLearn ignores further learning.
		if(arousalAbilityEventTurn <= 0){
			return;
		}

		arousalAbilityEventTurn--;
		if(arousalAbilityEventTurn < 0){
			arousalAbilityEventTurn = 0;
		}
	}

	//アビリティ習得時に呼ばれる
	public void checkArousalAbilityEventLearn(int _index)
	{
		if(_index < 0){
			return;
		}

		// Empty slots and learning outside the open window are ignored. Success requires the
		// learned skill's id to equal the event's skill id.
		if(actionSkillList[_index].actionSkillId <= 0){
			return;
		}

		if(arousalAbilityEventTurn <= 0){
			return;
		}

		if(actionSkillList[_index].actionSkillId == arousalAbilityEventSkillId){
			arousalAbilityEventSuccess = true;
		}
	}

	//============================================================
	//アクティブスキルのオート可否

	public void setActionSKillAutoPossible(int _skillIndex, bool _possible)
	{
		// Reads the entry, changes it and stores it back at _skillIndex.
		ACTIONSKILL_DATA data = actionSkillList[_skillIndex];
		data.actionSkillAutoPossible = _possible;

		actionSkillList[_skillIndex] = data;
	}

	public void setActionSkillAutoSupportInfo(int _skillIndex, int _supportUnit, int _supportSkill)
	{
		ACTIONSKILL_DATA data = actionSkillList[_skillIndex];
		data.actionSkillAutoSupportUnitIndex = _supportUnit;
		data.actionSkillAutoSupportSkillIndex = _supportSkill;

		actionSkillList[_skillIndex] = data;
	}

	public bool checkSkillTypeRecoverOnly(int _index)
	{
		// Same guard sequence as checkRandomSkill. The type values checked below each carry their
		// own label.
		if(_index < 0){
			return false;
		}

		if(actionSkillList[_index].actionSkillId <= 0){
			return false;
		}

		if(actionSkillList[_index].actionSkillData == null){
			return false;
		}

		//ＨＰ回復
		if(actionSkillList[_index].actionSkillData.Type == 2){
			return true;
		}

		//フルメンテナンス
		if(actionSkillList[_index].actionSkillData.Type == 106){
			return true;
		}

		//魔石変化
		if(actionSkillList[_index].actionSkillData.Type == 140){
			return true;
		}

		return false;
	}

	//============================================================
	//性別指定対象判定処理
	public bool checkGender(monsterMasterData.MONSTER_GENDER _targetGender, monsterMasterData.MONSTER_GENDER _unitGender)
	{
		// BOTH as the target matches a MALE, FEMALE or BOTH unit. A MALE or FEMALE target matches
		// that gender or a BOTH unit. For example, target FEMALE with unit MALE falls through to
		// false, and any other enum value also gives false.
		if(_targetGender == monsterMasterData.MONSTER_GENDER.BOTH){
			if(_unitGender == monsterMasterData.MONSTER_GENDER.MALE){
				return true;
			}else if(_unitGender == monsterMasterData.MONSTER_GENDER.FEMALE){
				return true;
			}else if(_unitGender == monsterMasterData.MONSTER_GENDER.BOTH){
				return true;
			}
		}else if(_targetGender == monsterMasterData.MONSTER_GENDER.MALE){
			if(_unitGender == monsterMasterData.MONSTER_GENDER.MALE){
				return true;
			}else if(_unitGender == monsterMasterData.MONSTER_GENDER.BOTH){
				return true;
			}
		}else if(_targetGender == monsterMasterData.MONSTER_GENDER.FEMALE){
			if(_unitGender == monsterMasterData.MONSTER_GENDER.FEMALE){
				return true;
			}else if(_unitGender == monsterMasterData.MONSTER_GENDER.BOTH){
				return true;
			}
		}

		return false;
	}

	//============================================================
	//輝晶の濃度ドーンコール

	public int getAbilityPieceAntiCall(int _index, monsterMasterData.MONSTER_ATTRIBUTE _attribute)
	{
		int defCount = 0;

		//単属性指定
		if( abilityList[_index].autoSkillData.Attribute == (int)_attribute ||
			abilityList[_index].autoSkillData.Tribe == (int)_attribute ||
			abilityList[_index].autoSkillData.OptionValue == (int)_attribute ){
			defCount = getAbilityEffectValue(_index);
		}

		return defCount;
	}

	//輝晶の濃度：ドーンコールがセットされている数値を取得
	public int getActionSKillDanceCallLot(int _attribute)
	{
		int skillLot = 0;

		// Returns the dance point only while a CALL dance is active for exactly this attribute;
		// every other case gives 0.
		if(!actionSkillDanceData.danceFlag){
			return skillLot;
		}

		if(actionSkillDanceData.danceType != (int)_DANCE_TYPE.CALL){
			return skillLot;
		}

		if(actionSkillDanceData.danceAttribute != _attribute){
			return skillLot;
		}

		skillLot = actionSkillDanceData.dancePoint;

		return skillLot;
	}

	public void subtractionActionSkillDefUpTurn()
	{
		bool dispEffectFlag = false;

		// Counted down only while running. On expiry the point is cleared as well, and the icon
		// and effect refresh only on that call.
		if(actionSkillParamDefUpTurn.turn > 0){
			actionSkillParamDefUpTurn.turn--;
			if(actionSkillParamDefUpTurn.turn <= 0){
				actionSkillParamDefUpTurn.turn = 0;
				actionSkillParamDefUpTurn.point = 0;
				dispEffectFlag = true;
			}
		}

		if(dispEffectFlag){
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(false);
		}
	}

	/// <summary>
	/// Negative indices are ignored. The usage counter has no upper clamp.
	/// </summary>
	public void addActionSkillDamageUpUseCount(int _skillIndex)
	{
		if(_skillIndex < 0){
			return;
		}

		ACTIONSKILL_DATA data = actionSkillList[_skillIndex];
		data.actionSKillDamageUpUseCount++;

		actionSkillList[_skillIndex] = data;
	}

	//============================================================
	//属性防御

	//属性防御有効をセット
	public void setAttributeProtection(int _attribute)
	{
		// Each attribute is stored at most once, so a second set for the same attribute changes
		// nothing.
		if(attributeProtectionList.Contains(_attribute) == true){
			return;
		}

		attributeProtectionList.Add(_attribute);

		//防御アイコンフラグセット
		setAttributeProtectionFlag();

		//アイコンを変更する
		if(_attribute > 0){
			// Attribute values of 0 or less are still stored in the list but do not change the
			// icon. For attribute 3 the icon index becomes 2 and the sprite for attribute 3 is
			// shown.
			attributeProtectionIconIndex = _attribute-1;
			if(attributeProtectionIconSprite != null){
				attributeProtectionIconSprite.spriteName = GameBattle2Constant.instance.getAttributeDefenseSpriteName(attributeProtectionIconIndex+1);
				attributeProtectionChangeWait = 3.0f;
			}
		}

		updateActionSKillParamUpIcon();
	}

	//属性防御の消費チェック
	public bool checkAttributeProtection(int _attribute)
	{
		// Consumes one stored protection. Because the setter keeps attributes unique, one use
		// removes the attribute entirely, and the icon moves on to the next protected attribute.
		int index = attributeProtectionList.IndexOf(_attribute);
		if(index != -1){
			//消費
			attributeProtectionList.RemoveAt(index);

			//フラグ再設定
			setAttributeProtectionFlag();

			//アイコンを変更する
			if(attributeProtectionIconSprite != null){
				attributeProtectionIconSprite.spriteName = getAttributeProtectionIconSpriteName();
				attributeProtectionChangeWait = 3.0f;
			}

			updateActionSKillParamUpIcon();
			return true;
		}

		return false;
	}

	//属性防御のフラグをセット
	private void setAttributeProtectionFlag()
	{
		//一度全フラグをクリア
		for(int i=0; i<attributeProtectionFlag.Length; i++){
			attributeProtectionFlag[i] = false;
		}

		//有効フラグをオン
		for(int i=0; i<attributeProtectionList.Count; i++){
			int index = attributeProtectionList[i]-1;
			if(index >= 0 && index < attributeProtectionFlag.Length){
				attributeProtectionFlag[index] = true;
			}
		}
	}

	//表示する属性アイコンスプライトネームを取得
	private string getAttributeProtectionIconSpriteName()
	{
		// Advances the index at least once and cycles through all slots. For example, with 4
		// slots, flags true at 1 and 3, and a current index of 1, the search checks 2 and then 3
		// and returns the sprite for attribute 4. If no flag is set after a full cycle it returns
		// string.Empty.
		for(int i=0; i<attributeProtectionFlag.Length; i++){
			//増やす
			attributeProtectionIconIndex = (attributeProtectionIconIndex+1)%attributeProtectionFlag.Length;

			//対象が見つかったら値を返す
			if(attributeProtectionFlag[attributeProtectionIconIndex] == true){
				return GameBattle2Constant.instance.getAttributeDefenseSpriteName(attributeProtectionIconIndex+1);
			}
		}

		return string.Empty;
	}

	//属性防御有効アイコン表示切替処理

	public void updateAttributeProtectionIconSprite()
	{
		// Does nothing with no protections. Otherwise it rotates the icon every 3 seconds; each
		// call subtracts one Time.deltaTime, so calling it more than once per frame shortens the
		// interval.
		if(attributeProtectionList.Count <= 0){
			return;
		}

		attributeProtectionChangeWait -= Time.deltaTime;
		if(attributeProtectionChangeWait <= 0.0f){
			if(attributeProtectionIconSprite != null){
				attributeProtectionIconSprite.spriteName = getAttributeProtectionIconSpriteName();
				attributeProtectionChangeWait = 3.0f;
			}
		}
	}
	//================================================================================
	// アビリティ
	//================================================================================
	// アビリティを追加する(覚醒アビリティは覚醒済みとして持つ)
	public void setAbilitySkill(int _abilityId, bool _arousal)
	{
		// An unknown ability id adds nothing. The same id can be added more than once, and each
		// copy then counts separately in the sum queries.
		AbilityTable.AbilityData record = MasterDataAssets.GetAbilityRecord(_abilityId);
		if(record == null){
			return;
		}
		ABILITY_DATA data = new ABILITY_DATA();
		data.autoSkillId = _abilityId;
		data.autoSkillData = record;
		data.abilityUseCount = 0;
		data.arousalAbility = _arousal;
		data.abilityTrigger = true;
		abilityList.Add(data);
		// Core breaker, piece guard and the three passive flags are set once here, when the
		// ability is added. Later changes to abilityTrigger do not undo them.
		setAbilityCoreBreaker(record.Type);
		setAbilityPieceGuard(record.Type);
		// 持っているだけで効くアビリティ(狂戦士・真狂戦士・封印無効)
		if(record.Type == (int)masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_BERSERK){
			abilityBerserk = true;
		}else if(record.Type == (int)masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_BERSERK_TRUE){
			abilityBerserkTrue = true;
		}else if(record.Type == (int)masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SILENT_GUARD){
			abilitySilentGuard = true;
		}
	}

	// 発動条件で使えるかを切り替える
	public void setAbilityTrigger(int _index, bool _trigger)
	{
		// Out-of-range indices are ignored. A disabled ability stays in the list but is skipped by
		// checkAbilitySingle and everything built on it.
		if(_index < 0 || _index >= abilityList.Count){
			return;
		}
		ABILITY_DATA data = abilityList[_index];
		data.abilityTrigger = _trigger;
		abilityList[_index] = data;
	}

	// 指定番号のアビリティが指定の効果か(発動条件を満たしているもののみ)
	public bool checkAbilitySingle(int _index, masterDataManager.AUTO_SKILL_EFFECT _type)
	{
		if(_index < 0 || _index >= abilityList.Count){
			return false;
		}
		// An ability counts only while its trigger flag is set and it has master data.
		if(!abilityList[_index].abilityTrigger || abilityList[_index].autoSkillData == null){
			return false;
		}
		return abilityList[_index].autoSkillData.Type == (int)_type;
	}

	// 指定の効果のアビリティを持っているか
	public bool checkAbility(masterDataManager.AUTO_SKILL_EFFECT _type)
	{
		for(int i=0; i<abilityList.Count; i++){
			if(checkAbilitySingle(i, _type)){
				return true;
			}
		}
		return false;
	}

	// 指定IDのアビリティを持っているか
	public bool checkAbilityId(int _abilityId)
	{
		for(int i=0; i<abilityList.Count; i++){
			// Compares ids directly rather than going through checkAbilitySingle; it still honours
			// the trigger flag.
			if(abilityList[i].abilityTrigger && abilityList[i].autoSkillId == _abilityId){
				return true;
			}
		}
		return false;
	}

	// アビリティの効果量(対人戦はアリーナ用の値があればそちら)
	public int getAbilityEffectValue(int _index)
	{
		if(_index < 0 || _index >= abilityList.Count || abilityList[_index].autoSkillData == null){
			return 0;
		}
		AbilityTable.AbilityData data = abilityList[_index].autoSkillData;
		// In PVP a nonzero ArenaEffectValue replaces EffectValue. A zero arena value falls back to
		// the normal value, so the arena value cannot be used to set an effect to zero.
		if(GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_PVP && data.ArenaEffectValue != 0){
			return data.ArenaEffectValue;
		}
		return data.EffectValue;
	}

	// 指定の効果のアビリティの効果量の合計
	public int getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT _type)
	{
		int value = 0;
		// Adds up the values of all enabled abilities of the type, so duplicate abilities stack.
		// For example, two with value 10 give 20.
		for(int i=0; i<abilityList.Count; i++){
			if(checkAbilitySingle(i, _type)){
				value += getAbilityEffectValue(i);
			}
		}
		return value;
	}

	// 指定の効果のアビリティの演出レベル(一番高いもの)
	public int getAbilityAnimationLevel(masterDataManager.AUTO_SKILL_EFFECT _type)
	{
		int level = 0;
		for(int i=0; i<abilityList.Count; i++){
			// Takes the highest AnimationLevel among matching abilities instead of a sum; with no
			// match the result is 0.
			if(checkAbilitySingle(i, _type) && level < abilityList[i].autoSkillData.AnimationLevel){
				level = abilityList[i].autoSkillData.AnimationLevel;
			}
		}
		return level;
	}

	// 使用回数が上限未満か
	public bool checkAbilityUse(int _index, int _limit)
	{
		if(_index < 0 || _index >= abilityList.Count){
			return false;
		}
		// Compares the running use count with the caller's limit; an invalid index counts as
		// unusable.
		return abilityList[_index].abilityUseCount < _limit;
	}

	public void addAbilityUseCount(int _index)
	{
		if(_index < 0 || _index >= abilityList.Count){
			return;
		}
		ABILITY_DATA data = abilityList[_index];
		data.abilityUseCount++;
		abilityList[_index] = data;
	}

	// 威圧(敵の攻撃を遅らせる確率)
	public int getAbilityThreatValue()
	{
		return getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_THREAT);
	}

	// 継承(死亡時に仲間を回復する基本量)
	public int getAbilityInheritanceValue()
	{
		return getAbilityTypeEffectValue(masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_INHERITANCE);
	}

	// 連続攻撃(消したコマ数が効果量以上なら攻撃回数が増える)
	public int getAbilityContinuousAttackValue(int _match)
	{
		int num = 0;
		for(int i=0; i<abilityList.Count; i++){
			// OptionValue is the minimum match count for each ability. For example, abilities
			// (OptionValue 4, value 1) and (6, 2) with _match 5 give 1, and with _match 6 they
			// give 3.
			if(checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_CONTINUOUS_ATTACK) && abilityList[i].autoSkillData.OptionValue <= _match){
				num += getAbilityEffectValue(i);
			}
		}
		return num;
	}

	// キラー(属性・部族が合う相手への攻撃力上昇)
	public int getAbilityKillerUpValue(monsterMasterData.MONSTER_ATTRIBUTE _monsterAttribute, monsterMasterData.MONSTER_TRIBE _monsterTribe, monsterMasterData.MONSTER_ATTRIBUTE _killerAttribute, monsterMasterData.MONSTER_TRIBE _killerTribe)
	{
		int value = 0;
		for(int i=0; i<abilityList.Count; i++){
			if(!checkAbilitySingle(i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_KILLER)){
				continue;
			}
			AbilityTable.AbilityData data = abilityList[i].autoSkillData;
			// A field value of 0 acts as a wildcard. Otherwise the attribute may match either the
			// target's own attribute or the killer attribute passed in, and the tribe follows the
			// same rule; both must match for the value to be added.
			bool attribute = data.Attribute == 0 || data.Attribute == (int)_monsterAttribute || data.Attribute == (int)_killerAttribute;
			bool tribe = data.Tribe == 0 || data.Tribe == (int)_monsterTribe || data.Tribe == (int)_killerTribe;
			if(attribute && tribe){
				value += getAbilityEffectValue(i);
			}
		}
		return value;
	}

	// 全体ステータスアップの対象か
	public bool checkAbilityStatusUpAll(int _index, masterDataManager.AUTO_SKILL_EFFECT _type, monsterMasterData.MONSTER_ATTRIBUTE _attribute, monsterMasterData.MONSTER_TRIBE _tribe)
	{
		if(!checkAbilitySingle(_index, _type)){
			return false;
		}
		AbilityTable.AbilityData data = abilityList[_index].autoSkillData;
		// Again 0 means any. An ability restricted to attribute 2 passes only for attribute 2,
		// whatever its tribe setting.
		if(data.Attribute != 0 && data.Attribute != (int)_attribute){
			return false;
		}
		if(data.Tribe != 0 && data.Tribe != (int)_tribe){
			return false;
		}
		return true;
	}

	// 全体ステータスアップを登録する(同じアビリティは1つだけ)
	public void setAbilityStatusUpAllList(int _abilityId, int _conditionType, int _attribute, int _secondAttribute, int _tribe, int _gender, int _point)
	{
		// An existing entry with the same abilityId blocks the new one, so repeated activations of
		// one ability do not stack. Entries from the overlap variant have id 0, so they also block
		// a call here with id 0.
		for(int i=0; i<abilityStatusUpAllList.Count; i++){
			if(abilityStatusUpAllList[i].abilityId == _abilityId){
				return;
			}
		}
		ABILITY_STATUS_UP_ALL data = new ABILITY_STATUS_UP_ALL();
		data.abilityId = _abilityId;
		data.conditionType = _conditionType;
		data.attribute = _attribute;
		data.secondAttribute = _secondAttribute;
		data.tribe = _tribe;
		data.gender = _gender;
		data.point = _point;
		abilityStatusUpAllList.Add(data);
	}

	// 全体ステータスアップを重ねて登録する
	public void setAbilityStatusUpAllListOverLap(int _conditionType, int _attribute, int _secondAttribute, int _tribe, int _gender, int _point)
	{
		ABILITY_STATUS_UP_ALL data = new ABILITY_STATUS_UP_ALL();
		data.abilityId = 0;
		data.conditionType = _conditionType;
		data.attribute = _attribute;
		data.secondAttribute = _secondAttribute;
		data.tribe = _tribe;
		data.gender = _gender;
		data.point = _point;
		abilityStatusUpAllList.Add(data);
	}

	// アクションスキルの効果量アップ(全スキル)
	public void setAbilitySkillEffectValueUpAll(int _point)
	{
		for(int i=0; i<actionSkillList.Count; i++){
			ACTIONSKILL_DATA par = actionSkillList[i];
			// Adds the bonus to every skill, including empty slots, and calls stack additively.
			par.actionSkillEffectValueUp += _point;
			actionSkillList[i] = par;
		}
	}

	// アクションスキルの効果量アップ(スキルグループ)
	public void setAbilitySkillEffectValueUpGroup(int _group, int _point)
	{
		for(int i=0; i<actionSkillList.Count; i++){
			// Skills without master data are skipped because their group cannot be read.
			if(actionSkillList[i].actionSkillData == null || actionSkillList[i].actionSkillData.SkillGroupID != _group){
				continue;
			}
			ACTIONSKILL_DATA par = actionSkillList[i];
			par.actionSkillEffectValueUp += _point;
			actionSkillList[i] = par;
		}
	}

	//================================================================================
	// アクションスキル効果
	//================================================================================
	public void setActionSkillAttackUp(int _point, bool _icon = true)
	{
		// Keeps the strongest attack up rather than stacking: with 20 stored, a call with 15 keeps
		// 20 and a call with 30 raises it to 30. Pass _icon false to skip the icon and effect
		// refresh.
		if(actionParamUpAtk < _point){
			actionParamUpAtk = _point;
		}
		if(_icon){
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(true);
		}
	}

	public void clearActionSkillAttackUp()
	{
		actionParamUpAtk = 0;
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}

	public void setActionSkillAttackUpSkillSealed(int _point)
	{
		// The same keep-the-maximum rule applies to the other setters below.
		if(actionParamUpAtkSkillSealed < _point){
			actionParamUpAtkSkillSealed = _point;
		}
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}

	public void setActionSkillAttackDown(int _point)
	{
		if(actionParamDownAtk < _point){
			actionParamDownAtk = _point;
		}
		updateActionSKillParamUpIcon();
	}

	public void setActionSkillAttackWeakening(int _point)
	{
		if(actionParamAtkWeakening < _point){
			actionParamAtkWeakening = _point;
		}
		updateActionSKillParamUpIcon();
	}

	public void setActionSkillDamageReverseBarrier(int _point)
	{
		if(actionParamUpDamageReverse < _point){
			actionParamUpDamageReverse = _point;
		}
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}

	public void clearActionSkillChangeMonster()
	{
		actionParamUpChangeMonster = 0;
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}

	// 1回分の防御アップ(全体攻撃用を含むか)
	public int getActionSkillDefenseUp(bool _attackAll)
	{
		// Base defence always counts. The attack-all part is added only for all-target attacks,
		// and clearing with _attackAll false keeps that part.
		int point = actionParamUpDef + actionParamUpBaseDef;
		if(_attackAll){
			point += actionParamUpDefAttackAll;
		}
		return point;
	}

	public void clearActionSkillDefenseUp(bool _attackAll)
	{
		actionParamUpDef = 0;
		if(_attackAll){
			actionParamUpDefAttackAll = 0;
		}
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}

	// ターン中の防御アップ
	public int getActionSkillTurnDefenseUp()
	{
		// Combines the count-based and turn-based defence sources. The turn-based point counts
		// only while its turn is above zero.
		int point = getActionSkillDefenseUpNumPoint() + getActionSkillDefenseUpAttackAllTurnPoint();
		if(actionSkillParamDefUpTurn.turn > 0){
			point += actionSkillParamDefUpTurn.point;
		}
		return point;
	}

	public int getActionSkillFixedDefenseUp()
	{
		return actionParamUpFixedDef;
	}

	public void clearActionSkillFixedDefenseUp()
	{
		actionParamUpFixedDef = 0;
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}

	// 固定ダメージ軽減(武器とバリア)
	public int getActionSkillFixingGuard()
	{
		int point = getWeaponSkillFixingGuard();
		// The barrier's reduction applies only while it still has durability. Weapon guard is
		// always added.
		if(actionSKillFixingBarrier.fixingPoint > 0){
			point += actionSKillFixingBarrier.defPoint;
		}
		return point;
	}

	// バリアの耐久をダメージ分減らす
	public void subTractionActionSkillFixingBarrier(int _damage)
	{
		if(actionSKillFixingBarrier.fixingPoint <= 0){
			return;
		}
		// Durability drops by the damage taken. For example, 100 durability after 30 damage leaves
		// 70; a further 80 goes to -10, which is clamped to 0, the reduction is removed and the
		// display refreshes.
		actionSKillFixingBarrier.fixingPoint -= _damage;
		if(actionSKillFixingBarrier.fixingPoint <= 0){
			actionSKillFixingBarrier.fixingPoint = 0;
			actionSKillFixingBarrier.defPoint = 0;
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(false);
		}
	}

	// 被ダメージ上昇(属性・ターン数・倍率%)
	public void setDamageUp(int _attribute, int _num, int _point)
	{
		// Clears the list first, so only the latest damage-up applies and earlier ones do not
		// stack through this setter.
		damageUp.Clear();
		UNIT_TURN_PARAMUP item = default(UNIT_TURN_PARAMUP);
		item.point = _point;
		item.turn = _num;
		item.attribute = _attribute;
		damageUp.Add(item);
		updateActionSKillParamUpIcon();
	}

	public float getDamageUp(bool _damageUpUse)
	{
		float num = 1f;
		int num2 = 0;
		// Only entries with turns left count. For example, points 150 and 120 give a total of 70
		// and a multiplier of 1.7. A single point of 80 gives 0.8, which is raised to 1, so this
		// never reduces damage.
		for(int i=0; i<damageUp.Count; i++){
			if(damageUp[i].turn > 0){
				num2 += damageUp[i].point - 100;
			}
		}
		num += (float)num2 / 100f;
		if(num < 1f){
			num = 1f;
		}
		// Passing true also uses up one turn of every entry and removes those that reach zero,
		// after the multiplier has already been computed.
		if(_damageUpUse){
			for(int i=damageUp.Count-1; i>=0; i--){
				UNIT_TURN_PARAMUP value = damageUp[i];
				value.turn--;
				damageUp[i] = value;
				if(damageUp[i].turn <= 0){
					damageUp.RemoveAt(i);
				}
			}
			updateActionSKillParamUpIcon();
		}
		return num;
	}

	// 属性エンチャント
	public void setAttributeEnchant(int _attribute, int _turn)
	{
		for(int i=0; i<attributeEnchant.Count; i++){
			if(attributeEnchant[i].attribute == _attribute){
				UNIT_TURN_PARAMUP item = attributeEnchant[i];
				// An existing attribute keeps the longer of the two durations. This path returns
				// without refreshing the icons; only a newly added attribute refreshes them.
				if(item.turn < _turn){
					item.turn = _turn;
				}
				attributeEnchant[i] = item;
				return;
			}
		}
		UNIT_TURN_PARAMUP add = default(UNIT_TURN_PARAMUP);
		add.attribute = _attribute;
		add.turn = _turn;
		attributeEnchant.Add(add);
		updateActionSKillParamUpIcon();
	}

	// 色変えスキルか(コマの色を変えるアクションスキル)
	public bool checkSkillTypeChangeColor(int _skillIndex, bool _onlyChangeColor)
	{
		if(_skillIndex < 0 || _skillIndex >= actionSkillList.Count || actionSkillList[_skillIndex].actionSkillData == null){
			return false;
		}
		// 色変えスキルはコマを変える先の属性を持つ。色変えだけのものは攻撃しない
		actionSkillMasterData data = actionSkillList[_skillIndex].actionSkillData;
		// A positive Result_attribute marks a colour change. With _onlyChangeColor the skill must
		// also have no Point, so colour changes that also attack are excluded.
		bool change = data.Result_attribute > 0;
		if(_onlyChangeColor){
			return change && data.Point <= 0;
		}
		return change;
	}

	//================================================================================
	// 表示
	//================================================================================
	// 攻撃力アップを表示するか(スキル攻撃アップを含むか)
	public bool checkDispActionSkillAttackUp(bool _skillAttack)
	{
		// Any one of these plain attack sources is enough. Skill attack up is counted only when
		// _skillAttack is true, which is the case in updateActiveParamUpEffect but not in
		// setAttackEffect.
		if (0 < actionParamUpAtk ||
			0 < actionParamUpBaseAtk ||
			0 < actionParamUpAtkSkillSealed ||
			0 < actionParamStatusUpAtkSkillSealed ||
			0 < actionParamUpChangeMonster ||
			0 < getDestructPowerUpAtk() ||
			0 < getActionSkillNormalAttackUp() ||
			0 < floorBoardGimmickParamUpAtk ||
			0 < getActionSkillWeaponAttackUpTurnPoint() ||
			0 < getActionSkillAttackUpTurnPoint() ||
			0 < getActionSkillAttackUpNumPoint() ||
			0 < getWeaponSkillAttackDamageUp()) {
			return true;
		}
		return _skillAttack && checkActionSkillSkillAttackUp();
	}

	// 防御アップを表示するか
	private bool checkDispActionSkillDefenseUp()
	{
		return 0 < getActionSkillDefenseUp(true) ||
			0 < actionParamUpFixedDef ||
			0 < actionParamUpDamageReverse ||
			0 < getActionSkillTurnDefenseUp() ||
			0 < getActionSkillFixingGuard();
	}

	// 状態アイコンを更新する
	public void updateActionSKillParamUpIcon()
	{
		// Both protection icons are rebuilt on each refresh. The attribute step also advances the
		// icon rotation timer by one frame.
		setTribeProtectionFlag();
		updateTribeProtectionIconSprite();
		setAttributeProtectionFlag();
		updateAttributeProtectionIconSprite();
	}

	// 攻撃・防御アップのエフェクトを状態に合わせる(_playなら再生し直す)
	public void updateActiveParamUpEffect(bool _play)
	{
		bool atk = checkDispActionSkillAttackUp(true);
		bool def = checkDispActionSkillDefenseUp();
		// The three flags are mutually exclusive: attack only, defence only, or both. Both states
		// at once use the combined effect, so the separate objects are hidden.
		atkUpEffectFlag = atk && !def;
		defUpEffectFlag = def && !atk;
		atkDefUpEffectFlag = atk && def;
		setParamUpEffectActive(atkUpEffectObject, atkUpEffectFlag, _play);
		setParamUpEffectActive(defUpEffectObject, defUpEffectFlag, _play);
		setParamUpEffectActive(atkDefUpEffectObject, atkDefUpEffectFlag, _play);
	}

	private void setParamUpEffectActive(GameObject _obj, bool _active, bool _play)
	{
		if(_obj == null){
			return;
		}
		// Hiding only switches off the renderers and leaves the object active; showing turns the
		// renderers on, activates the object, and restarts the root particle system only when
		// _play is true.
		if(!_active){
			if(_obj.activeSelf){
				changeRenderEnable(_obj, false);
			}
			return;
		}
		changeRenderEnable(_obj, true);
		_obj.SetActive(true);
		if(_play && _obj.particleSystem != null){
			_obj.particleSystem.Stop();
			_obj.particleSystem.Clear();
			_obj.particleSystem.Play();
		}
	}
	// アクションスキルの効果量アップ(指定スキル)
	public void setAbilitySkillEffectValueUp(int _skillId, int _point)
	{
		// Matches on skill id, so every slot holding that skill gets the bonus, and repeated calls
		// add up.
		for(int i=0; i<actionSkillList.Count; i++){
			if(actionSkillList[i].actionSkillId != _skillId){
				continue;
			}
			ACTIONSKILL_DATA par = actionSkillList[i];
			par.actionSkillEffectValueUp += _point;
			actionSkillList[i] = par;
		}
	}

	// 攻撃力アップ状態か
	public bool checkActionSkillAttackUp()
	{
		// Excludes skill attack up, the same way setAttackEffect does.
		return checkDispActionSkillAttackUp(false);
	}
}
