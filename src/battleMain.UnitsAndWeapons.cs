/*
 * Helpers that read and change the units of one battle side (a battlePlayerData passed by ref) or
 * of both sides, plus the weapon sequences run at battle start and at the start of each board
 * turn. The sequence methods are step machines: each call looks at one m_seq field, does at most
 * one step, moves the field on, and returns true only once the field is at END. They stay at END
 * until something sets the field back to INIT. weaponPuzzleStartMain resets each sub-sequence to
 * INIT just before entering it, so field effect, board refresh, freeze change and darkness always
 * run in that order. Loaded effect objects are kept in fields so destroyWeapon can release them.
 */
using UnityEngine;
using UnityEngine.UI;



public partial class battleMain : MonoBehaviour
{
	/// <summary>
	/// Sets actionBeforeTurnSkillSelect to -1 on every unit of the given side, dead units included.
	/// </summary>
	private void clearPlayerInfoPieceSelectEnd(ref battlePlayerData _battlePlayer)
	{
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			_battlePlayer.unitData[i].skillData.actionBeforeTurnSkillSelect = -1;
		}
	}


	/*
	 * ユニット情報
	 */
	private bool checkUnitSkillAvailable(ref battlePlayerData _battlePlayer, int _unit)
	{
		// Returns true only when all three checks are false: no action-skill silence, no seal, and
		// no weather seal for this unit. Any one of them being true blocks the skill.
		if (!_battlePlayer.unitData[_unit].skillData.checkActionSkillSilent() &&
			!_battlePlayer.unitData[_unit].skillData.checkSkillSealed() &&
			!checkAbilitySkillSealedForWeather(ref _battlePlayer, _unit)) {
			return true;
		}
		
		return false;
	}

	/*
	 * スキル発動
	 */
	private void setUnitEnemyExtraBuffAtkUp(ref battlePlayerData _battlePlayer, int _atkUp)
	{
		// Gives the same _atkUp value to every unit through setExtraPlayerBuffAttack, dead units
		// included. setUnitEnemyExtraBuffAtkUpEffect and checkUnitEnemyExtraBuffAtkUp then look
		// only at units whose extraPlayerBuffAttack ended up above 0.
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			
			// スキル発動（攻撃力アップ）
			_battlePlayer.unitData[i].skillData.setExtraPlayerBuffAttack(_atkUp);
		}
	}

	/*
	 * スキル発動（攻撃力アップエフェクト）
	 */
	private void setUnitEnemyExtraBuffAtkUpEffect(ref battlePlayerData _battlePlayer)
	{
		// bSe records whether any unit showed the effect, so the status-up sound plays once per
		// call and not once per unit. For example, three buffed units give three effects and one
		// sound, and zero buffed units give no sound.
		bool bSe = false;
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			if( _battlePlayer.unitData[i].skillData.extraPlayerBuffAttack > 0 ){
				// The power-up effect is placed at the x and y of the unit's thumbnail world
				// position, not at getWorldPos.
				_battlePlayer.unitData[i].skillData.setStageGimmickPowerUpEffect(_battlePlayer.unitData[i].getWorldPosThumTex().x, _battlePlayer.unitData[i].getWorldPosThumTex().y);
				// アビリティアイコン表示
				_battlePlayer.unitData[i].skillData.updateActionSKillParamUpIcon();	
				bSe = true;
			}
		}
		if( bSe == true ){
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STATUSUP, false, false, GameSoundManager._SEPLAYHELP_PRIORITY._SEPLAYHELP_PRIORITY_PUZZLE);
		}
	}
	
	/*
	 * スキル発動（攻撃力アップエフェクト消去）
	 */
	private void clearUnitEnemyExtraBuffAtkUpEffect(ref battlePlayerData _battlePlayer)
	{
		// Clears the effect on every unit, whatever its buff value is.
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			_battlePlayer.unitData[i].skillData.clearStageGimmickPowerUpEffect();
		}
	}

	/*
	 * スキル発動（攻撃力アップチェック）
	 */
	private bool checkUnitEnemyExtraBuffAtkUp(ref battlePlayerData _battlePlayer)
	{
		// Stops at the first unit with a buff above 0. It returns false for an empty array or when
		// every unit's value is 0 or less.
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			
			// スキル発動（攻撃力アップ）
			if( _battlePlayer.unitData[i].skillData.extraPlayerBuffAttack > 0 ){
				return true;
			}
		}
		return false;
	}



	private void setInvincibleEffect(ref battlePlayerData _battlePlayer, int _unit)
	{
		// Places reviveEffectPrefab at the unit's world position, then plays the life-recover
		// sound and the revive sound one after the other.
		GameObject obj1 = loadEffectDataParticle(reviveEffectPrefab, _battlePlayer.unitData[_unit].getWorldPos().x, _battlePlayer.unitData[_unit].getWorldPos().y, 2.0f, false);		
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_LIFE_RECOVER, false, false, GameSoundManager._SEPLAYHELP_PRIORITY._SEPLAYHELP_PRIORITY_PUZZLE);
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_REVIVE, false, false, GameSoundManager._SEPLAYHELP_PRIORITY._SEPLAYHELP_PRIORITY_PUZZLE);				
	}

	private void setDamageInfo(int _damage)
	{
		// 最大ダメージ記録
		if( maxDamage < _damage ){
			maxDamage = _damage;	
		}
		
		// 合計ダメージ記録
		battleTotalDamage += _damage;
		
		// フロアミッション（最大ダメージ）
		checkFloorMissionMaxDamage(_damage);
		
	}

	private monsterMasterData.MONSTER_ATTRIBUTE getPartyMonsterManyAttribute(ref battlePlayerData _battlePlayer)
	{
		// Returns the attribute of the living unit whose getUnitTargetAttributeNum count is
		// strictly the highest. Ties keep the earliest unit, because the compare uses <. For
		// example, living units fire, water, fire give fire a count of 2 at unit 0, and water's 1
		// does not replace it. If all units are dead, or every count is 0, the result stays
		// ATTRIBUTE_NONE.
		monsterMasterData.MONSTER_ATTRIBUTE type = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE;
		int ret = 0;
		int tmp = 0;
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			if( _battlePlayer.unitData[i].checkDead() ){
				continue;
			}
			ret = getUnitTargetAttributeNum(ref _battlePlayer, _battlePlayer.unitData[i].attribute, true);
			if( tmp < ret ){
				type = _battlePlayer.unitData[i].attribute;		
				tmp = ret;			
			}
		}
		return type;
	}

	private int getPlayerUnitTargetGenderNum(ref battlePlayerData _battlePlayer, int _gender, bool _deadCheck = false)
	{
		int ret = 0;
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			// Dead units are skipped only when _deadCheck is true; by default they are counted.
			if ( _deadCheck && _battlePlayer.unitData[i].checkDead() ){
				continue;
			}
			// The match is decided by skillData.checkGender, with _gender cast to MONSTER_GENDER,
			// not by direct equality.
			if( _battlePlayer.unitData[i].skillData.checkGender((monsterMasterData.MONSTER_GENDER)_gender, _battlePlayer.unitData[i].gender) ){
				ret++;
			}
		}
		return ret;
	}
	
	private int getPlayerUnitTargetGenderNumNotBoth(ref battlePlayerData _battlePlayer, int _gender)
	{
		int ret = 0;
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			// Unlike getPlayerUnitTargetGenderNum, this compares the unit's gender value directly
			// with _gender and also counts dead units.
			if( (int)_battlePlayer.unitData[i].gender == _gender ){
				ret++;
			}
		}
		return ret;
	}

	private bool checkPlayerUnitInvincibleExpire(ref battlePlayerData _battlePlayer)
	{
		bool ret = false;
		// The loop keeps going after a match, so checkInvincibleExpire is called on every unit,
		// not only up to the first one that returns true.
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			if( _battlePlayer.unitData[i].checkInvincibleExpire() ) {
				ret = true;
			}
		}
		return ret;
	}


	/*
	 * アビリティ発動条件（モンスターが持つアビリティのトリガーをチェックし、発動リストから除外）
	 */
	public void checkPlayerUnitAbilityTrigger(ref battlePlayerData _battlePlayer)
	{
		// ユニット分ループ
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			// 発動アビリティ分ループ
			for (int a = 0; a < _battlePlayer.unitData[i].skillData.abilityList.Count; a++) {
				// トリガータイプ
				int triggerType = _battlePlayer.unitData[i].skillData.abilityList[a].autoSkillData.TriggerType;
				// Each ability on each unit is checked against its trigger type. The only change
				// made is setAbilityTrigger(a, false), so this pass can drop abilities from the
				// active list but never adds one back.
				int triggerId = _battlePlayer.unitData[i].skillData.abilityList[a].autoSkillData.TriggerId;
				// Trigger type 0, and any type not listed below, leaves the ability as it is.
				if (triggerType == 0) {
					// 無し 
				} else if (triggerType == (int)_ABILITY_TRIGGER_TYPE._ABILITY_TRIGGER_TYPE_MONSTERTYPE) {
					// モンスタータイプ
					if (!_battlePlayer.checkUnitMonsterCategoryIdList(triggerId)) {
						// 発動リストから除外
						_battlePlayer.unitData[i].skillData.setAbilityTrigger(a, false);
					}
				} else if (triggerType == (int)_ABILITY_TRIGGER_TYPE._ABILITY_TRIGGER_TYPE_WEAPON) {
					// 武器かスキル武器
					int equipWeaponId = _battlePlayer.unitData[i].equipWeaponData.getEquipWeaponId();
					// A weapon trigger keeps the ability only when the equipped weapon id equals
					// triggerId exactly.
					if (equipWeaponId != triggerId) {
						// 発動リストから除外
						_battlePlayer.unitData[i].skillData.setAbilityTrigger(a, false);
					}
				} else if (triggerType == (int)_ABILITY_TRIGGER_TYPE._ABILITY_TRIGGER_TYPE_WEAPON_NOT) {
					// 武器無し
					if (!_battlePlayer.unitData[i].equipWeaponData.checkEquip()) {
						// 発動リストから除外
						_battlePlayer.unitData[i].skillData.setAbilityTrigger(a, false);
					}
				} else if (triggerType == (int)_ABILITY_TRIGGER_TYPE._ABILITY_TRIGGER_TYPE_WEAPON_GROWTH) {
					// 育成ID
					int equipWeaponGrowthId = _battlePlayer.unitData[i].equipWeaponData.getEquipWeaponGrowthId();
					// A growth trigger keeps the ability only when the equipped weapon's growth id
					// equals triggerId.
					if (equipWeaponGrowthId != triggerId) {
						// 発動リストから除外
						_battlePlayer.unitData[i].skillData.setAbilityTrigger(a, false);
					}
				}
			}
		}
	}
	
	private int getPlayerUnitLiveNum(ref battlePlayerData _battlePlayer)
	{
		// Counts units that are not dead. Together with getPlayerUnitDeadNum, the two counts
		// always add up to unitData.Length.
		int ret = 0;
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			if( _battlePlayer.unitData[i].checkDead() ){
				continue;
			}
			ret++;
		}
		return ret;
	}

	private int getPlayerUnitDeadNum(ref battlePlayerData _battlePlayer)
	{
		int ret = 0;
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			if( !_battlePlayer.unitData[i].checkDead() ){
				continue;
			}
			ret++;
		}
		return ret;
	}

	private bool checkPlayerTrapDamage(ref battlePlayerData _battlePlayer, int _unit)
	{
		// プレイヤーが起爆
		if( _unit < 0 ){
			return false;
		}

		// getTrapPoint supplies the damage. A value of 0 or less ends the method with no damage
		// and no sound.
		int damage = _battlePlayer.unitData[_unit].skillData.getTrapPoint();		  
		if( damage <= 0 ){
			return false;
		}

		// Fixed damage goes to this unit. After that, setAbilityUnitDead runs with -1 for both
		// arguments and the enemy-hit sound plays. Every path of the method returns false.
		setUnitFixedDamageUnit( ref _battlePlayer, _unit, damage );
		setAbilityUnitDead( ref _battlePlayer, -1, -1 );

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HIT_ENEMY_NOMAL, false, false, GameSoundManager._SEPLAYHELP_PRIORITY._SEPLAYHELP_PRIORITY_PUZZLE);

		return false;
	}

	private void setPlayerAttackTarget( ref battlePlayerData _battlePlayer, int _unit){
		
		// Clears the flag and hides the marker on every unit first, so only _unit ends up marked
		// as the attack target. _unit must be a valid index, because nothing checks its range.
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			if( _battlePlayer.unitData[i].attackTargetObj != null ){
				_battlePlayer.unitData[i].attackTargetObj.SetActive(false);
			}
			_battlePlayer.unitData[i].attackTarget = false;
		}		
		if( _battlePlayer.unitData[_unit].attackTargetObj != null ){
			_battlePlayer.unitData[_unit].attackTargetObj.SetActive(true);
		}
		_battlePlayer.unitData[_unit].attackTarget = true;
	}



	///////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////
	/// 武器（使用モンスター）
	///////////////////////////////////////////////////////////////////

	public battleMain.WEAPON_FIELD_EFFECT WeaponFieldEffectPieceStatusGuard{
		get{ return m_weaponFieldEffectPieceStatusGuard; }
	}
	
	/*
	 * 初期化
	 */
	private void initWeapon(){
		
		// 状態初期化
		m_seqWeapon = SEQ_WEAPON.INIT;

		// パズル開始
		m_weaponDarknessPieceUsed 	= false;

		// フィールド状態
		m_weaponFieldEffectPieceStatusGuard.attribute = 0;							// 挑戦してきた属性
		// Both the attribute and the turn count of the guard field state start at 0. The sequence
		// state goes back to INIT and the darkness-piece flag is cleared.
		m_weaponFieldEffectPieceStatusGuard.turn = 0;								// 継続ターン数
	}	

	/*
	 * 終了
	 */
	private void destroyWeapon()
	{
		
		// Each object is destroyed and then its reference set to null. Because every block checks
		// for null first, running this more than once only destroys what is still held. The slash
		// effect list is cleared last.
		if (pieceFireEffectPrefab != null) {
			Destroy(pieceFireEffectPrefab);
			pieceFireEffectPrefab = null;
		}
		
		if (pieceFreezeEffectPrefab != null) {
			Destroy(pieceFreezeEffectPrefab);
			pieceFreezeEffectPrefab = null;
		}
		
		if (pieceFreezingEffectPrefab != null) {
			Destroy(pieceFreezingEffectPrefab);
			pieceFreezingEffectPrefab = null;
		}
		
		if (pieceFreezeEndEffectPrefab != null) {
			Destroy(pieceFreezeEndEffectPrefab);
			pieceFreezeEndEffectPrefab = null;
		}

		if (unitQuickBuffEffectPrefab != null) {
			Destroy(unitQuickBuffEffectPrefab);
			unitQuickBuffEffectPrefab = null;
		}

		if (pieceHealBoardPrefab != null) {
			Destroy(pieceHealBoardPrefab);
			pieceHealBoardPrefab = null;
		}

		if (pieceHealBoardEnemyPrefab != null) {
			Destroy(pieceHealBoardEnemyPrefab);
			pieceHealBoardEnemyPrefab = null;
		}

		if (pieceHealBoardEffectPrefab != null) {
			Destroy(pieceHealBoardEffectPrefab);
			pieceHealBoardEffectPrefab = null;
		}

		if (pieceBlindnessEffectPrefab != null) {
			Destroy(pieceBlindnessEffectPrefab);
			pieceBlindnessEffectPrefab = null;
		}

		if (pieceWhirlWindEffectPrefab != null) {
			Destroy(pieceWhirlWindEffectPrefab);
			pieceWhirlWindEffectPrefab = null;
		}

		if (pieceWhirlWindEnemyEffectPrefab != null) {
			Destroy(pieceWhirlWindEnemyEffectPrefab);
			pieceWhirlWindEnemyEffectPrefab = null;
		}
		
		if (m_weaponSkillEffectObject != null) {
			Destroy(m_weaponSkillEffectObject);
			m_weaponSkillEffectObject = null;
		}

		if (m_pieceDarknessEffectObject != null) {
			Destroy(m_pieceDarknessEffectObject);
			m_pieceDarknessEffectObject = null;
		}
		
		if (pieceDoubleBoardPrefab != null) {
			Destroy(pieceDoubleBoardPrefab);
			pieceDoubleBoardPrefab = null;
		}
		
		if (pieceDoubleBoardEffectPrefab != null) {
			Destroy(pieceDoubleBoardEffectPrefab);
			pieceDoubleBoardEffectPrefab = null;
		}
		
		if (pieceRefreshBoardPrefab != null) {
			Destroy(pieceRefreshBoardPrefab);
			pieceRefreshBoardPrefab = null;
		}

		clearWeaponSlashEffectList();
	}	

	/*
	 * 武器装備による各種処理が必要か
	 */
	private bool checkWeaponEquipMonster()
	{
		// True when any player unit has a weapon equipped, or any enemy unit does in an
		// enemy-player battle. weaponStartMain uses this to choose between the start sequence and
		// going straight to END.
		bool ret = false;

		for (int i = 0; i < battlePlayer.unitData.Length; i++) {
			if( battlePlayer.unitData[i].equipWeaponData.checkEquip() ){
				ret = true;
			}
		}

		if (checkEnemyPlayerBattle()) {
			for (int i = 0; i < battleEnemyPlayer.unitData.Length; i++) {
				if( battleEnemyPlayer.unitData[i].equipWeaponData.checkEquip() ){
					ret = true;
				}
			}
		}
		
		return ret;
	}

	/*
	 * バトル開始武器　ユニット関連
	 */
	private void setBattleStartPlayerWeaponInfo(ref battlePlayerData _battlePlayer)
	{
		// スキル状態反映
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			_battlePlayer.unitData[i].setStartWeapon();
		}		
	}
	
	/*
	 * バトル開始武器　バトル関連
	 */
	private void setBattleStartWeaponInfo()
	{
		// The enemy side is set up only in enemy-player battles. The sign sound plays once for the
		// whole call.
		setBattleStartPlayerWeaponInfo(ref battlePlayer);
		if (checkEnemyPlayerBattle()) {
			setBattleStartPlayerWeaponInfo(ref battleEnemyPlayer);
		}
		
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_KIN, false, false, GameSoundManager._SEPLAYHELP_PRIORITY._SEPLAYHELP_PRIORITY_PUZZLE);
	}

	/*
	 * バトル開始武器アニメーション終了確認
	 */
	private bool checkBattleStartWeaponAnimationEnd()
	{
		// Returns false at the first unit whose start animation has not finished. The enemy side
		// is checked only in enemy-player battles, and dead units count too.
		for (int i = 0; i < battlePlayer.unitData.Length; i++) {
			if (!battlePlayer.unitData[i].checkWeaponStartAnimationEnd()) {
				return false;
			}
		}
		if (checkEnemyPlayerBattle()) {
			for (int i = 0; i < battleEnemyPlayer.unitData.Length; i++) {
				if (!battleEnemyPlayer.unitData[i].checkWeaponStartAnimationEnd()) {
					return false;
				}
			}
		}
		return true;
	}
	
	/*
	 * バトル開始武器終了
	 */
	private void	setBattleStartWeaponEnd()
	{
		// Must run after checkBattleStartWeaponAnimationEnd returns true. It covers the same units
		// on both sides.
		for (int i = 0; i < battlePlayer.unitData.Length; i++) {
			battlePlayer.unitData[i].setStartWeaponEnd();
		}
		if (checkEnemyPlayerBattle()) {
			for (int i = 0; i < battleEnemyPlayer.unitData.Length; i++) {
				battleEnemyPlayer.unitData[i].setStartWeaponEnd();
			}
		}
	}





	/*
	 * ボード配置　プレイヤー
	 */
	private void pieceSelectStartPlayerUnitWeapon(ref battlePlayerData _battlePlayer)
	{
		// スキル状態反映
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			// Calls pieceSelectStart on each unit of the side to apply its skill state.
			_battlePlayer.unitData[i].pieceSelectStart();
		}
	}

	/*
	 * 武器スキル発動条件（指定コンボ数）
	 */
	private void checkWeaponSkillConditionTypeCombo(ref battlePlayerData _battlePlayer)
	{
		// ユニット分ループ
		for (int i = 0; i < _battlePlayer.unitData.Length; i++) {
			// Passes the side's pzlMatch to each unit's weapon so it can test its combo-count
			// condition.
			_battlePlayer.unitData[i].equipWeaponData.checkSkillConditionTypeComboNum(_battlePlayer.pzlMatch);
		}
	}

	

	// ユニットの武器解放
	private void destroyPlayerUnitWeaponData(ref battlePlayerData _battlePlayer, int _unit)
	{
		// A null weapon returns at once. Otherwise the weapon's data and its three effect objects
		// are destroyed, and the unit's reference is set to null. Methods such as
		// checkUnitWeaponSkillReady and checkWeaponEquipMonster use equipWeaponData with no null
		// check, so they must not be reached for a unit after this.
		if (_battlePlayer.unitData[_unit].equipWeaponData == null) {
			return;
		}
		_battlePlayer.unitData[_unit].equipWeaponData.destroyData();
		if (_battlePlayer.unitData[_unit].equipWeaponData.m_weaponChargeEffectObj != null) {
			Destroy(_battlePlayer.unitData[_unit].equipWeaponData.m_weaponChargeEffectObj);
			_battlePlayer.unitData[_unit].equipWeaponData.m_weaponChargeEffectObj = null;
		}
		if(_battlePlayer.unitData[_unit].equipWeaponData.m_weaponActivatedEffectObj != null) {
			Destroy(_battlePlayer.unitData[_unit].equipWeaponData.m_weaponActivatedEffectObj);
			_battlePlayer.unitData[_unit].equipWeaponData.m_weaponActivatedEffectObj = null;
		}
		if (_battlePlayer.unitData[_unit].equipWeaponData.m_weaponSkillQuickEffectObj != null) {
			Destroy(_battlePlayer.unitData[_unit].equipWeaponData.m_weaponSkillQuickEffectObj);
			_battlePlayer.unitData[_unit].equipWeaponData.m_weaponSkillQuickEffectObj = null;
		}
		_battlePlayer.unitData[_unit].equipWeaponData = null;
	}

	/*
	 * ユニットスキル発動待機
	 */
	private void checkUnitWeaponSkillReady(ref battlePlayerData _battlePlayer, int _unit)
	{
		// Nothing happens when no skill is selected (index below 0), when the unit is dead, or
		// when the weapon's charge is not done.
		int skillIndex = _battlePlayer.unitData[_unit].skillData.actionSkillSelect;
		if (skillIndex < 0) {
			return;
		}
		//死んでたらOUT
		if (_battlePlayer.unitData[_unit].checkDead()) {
			return;
		}
		// チャージ完了済み？
		if (!_battlePlayer.unitData[_unit].equipWeaponData.checkSkillChargeTurn()) {
			return;
		}
		// 装備しているスキルの場合
		if (_battlePlayer.unitData[_unit].equipWeaponData.checkEquipSkillIndex(skillIndex)) {
			// スキル発動待機
			_battlePlayer.unitData[_unit].equipWeaponData.setSkillReady();
			// 位置初期化
			_battlePlayer.unitData[_unit].equipWeaponData.clearSkillTargetBoardPositionList();

			for (int i = 0; i < _battlePlayer.unitData[_unit].actionSkillPieceIndexList.Count; i++) {
				SELECT_MAS_INDEX index = searchPuzzleMas(_battlePlayer.unitData[_unit].actionSkillPieceIndexList[i]);
				// searchPuzzleMas gives -1 for a coordinate when a piece index is not found on the
				// board, and such pieces are left out of the target list.
				if (index.indexX != -1 && index.indexY != -1) {
					_battlePlayer.unitData[_unit].equipWeaponData.addSkillTargetBoardPositionList(index.indexX, index.indexY);
				}
			}
		}
	}



	/*
	 * バトル開始武器
	 */
	private bool weaponStartMain()
	{
		bool ret = false;
		
		// With no weapons equipped, the first call goes from INIT to END and returns false, and
		// the second call returns true. With weapons, EFFECT is checked once per call until every
		// start animation has ended.
		switch (m_seqWeaponStart) {
		case _SEQ_WEAPON_START.INIT:	// 初期化
			if( checkWeaponEquipMonster() ){
				// 武器情報を使用
				setBattleStartWeaponInfo();
				m_seqWeaponStart = _SEQ_WEAPON_START.EFFECT;
			}else{
				m_seqWeaponStart = _SEQ_WEAPON_START.END;
			}
			break;
		case _SEQ_WEAPON_START.EFFECT:	// バトル開始武器エフェクト
			if (checkBattleStartWeaponAnimationEnd()) {
				// 武器情報を終了
				setBattleStartWeaponEnd();
				m_seqWeaponStart = _SEQ_WEAPON_START.END;
			}
			break;
		case _SEQ_WEAPON_START.END:	// 終了
			ret = true;
			break;
		}
		
		return ret;
	}

	/*
	 * ボード操作開始
	 */
	private bool weaponPuzzleStartMain(ref battlePlayerData _battlePlayer)
	{
		bool ret = false;
		
		// The INIT call only resets the field-effect state, so the first call always returns
		// false. Each later stage starts only after the stage before it reports true.
		switch (m_seqWeaponPuzzleStart) {
		case _SEQ_WEAPON_PUZZLE_START.INIT:	// 初期化
			m_seqWeaponFieldEffect = _SEQ_WEAPON_FIELD_EFFECT.INIT;
			m_seqWeaponPuzzleStart = _SEQ_WEAPON_PUZZLE_START.FIELD_EFFECT;
			break;
		case _SEQ_WEAPON_PUZZLE_START.FIELD_EFFECT:	
			// フィールドエフェクト
			if( weaponFieldEffectMain( ref _battlePlayer ) ){
				// ボードリフレッシュ
				m_seqWeaponBoardRefresh = _SEQ_WEAPON_BOARD_REFRESH.INIT;
				m_seqWeaponPuzzleStart = _SEQ_WEAPON_PUZZLE_START.BOARD_REFRESH;
			}
			break;
		case _SEQ_WEAPON_PUZZLE_START.BOARD_REFRESH:	
			// ボードリフレッシュ
			if( weaponBoardRefreshMain( ref _battlePlayer ) ){
				m_seqPlayerPieceFreezeTrans	= _SEQ_PLAYER_PIECE_FREEZE_TRANS.INIT;
				m_seqWeaponPuzzleStart = _SEQ_WEAPON_PUZZLE_START.FREEZE_TRANS;
			}
			break;
		case _SEQ_WEAPON_PUZZLE_START.FREEZE_TRANS:	// プレイヤー固定玉変化
			if( playerPieceFreezeTransMain( ref _battlePlayer ) ){
				m_seqPlayerPieceDarkness = _SEQ_PLAYER_PIECE_DARKNESS.INIT;
				m_seqWeaponPuzzleStart = _SEQ_WEAPON_PUZZLE_START.PIECE_DARKNESS;
			}
			break;
		case _SEQ_WEAPON_PUZZLE_START.PIECE_DARKNESS:	// プレイヤー闇玉
			if( playerPieceDarknessMain( ref _battlePlayer ) ){
				m_seqWeaponPuzzleStart = _SEQ_WEAPON_PUZZLE_START.END;
			}
			break;
		case _SEQ_WEAPON_PUZZLE_START.END:	// 終了
			ret = true;
			break;
		}
		return ret;
	}

	/*
	 * ボードリフレッシュ
	 */
	private bool checkWeaponBoardRefresh(ref battlePlayerData _battlePlayer)
	{
		int ret = 0;
		
		// ボードリフレッシュ回数無い
		if( _battlePlayer.WeaponBoardRefreshInfo.turn <= 0 ){
			return false;
		}
		// 属性指定無し
		if( _battlePlayer.WeaponBoardRefreshInfo.attribute == 0 ){
			return false;
		}
		// 指定ボード数以上
		ret = getPieceTypeNum( getMonsterAttributeEggType( (monsterMasterData.MONSTER_ATTRIBUTE)_battlePlayer.WeaponBoardRefreshInfo.attribute ) );
		if( ret > _battlePlayer.WeaponBoardRefreshInfo.borderNum ){
			return false;
		}
		return true;
	}	
	
	/*
	 * ボードリフレッシュ
	 */
	private bool weaponBoardRefreshMain(ref battlePlayerData _battlePlayer)
	{
		bool ret = false;
		
		// When no refresh is needed, INIT goes straight to END. The turn is still subtracted on
		// that path.
		switch (m_seqWeaponBoardRefresh) {
		case _SEQ_WEAPON_BOARD_REFRESH.INIT:	// 初期化
			if( checkWeaponBoardRefresh( ref _battlePlayer ) ){
				m_seqWeaponBoardRefresh = _SEQ_WEAPON_BOARD_REFRESH.PIECE_REFRESH;
			}else{
				m_seqWeaponBoardRefresh = _SEQ_WEAPON_BOARD_REFRESH.END;
			}
			break;
		case _SEQ_WEAPON_BOARD_REFRESH.PIECE_REFRESH:	
			// リフレッシュ
			pvpBoardRefresh(false);
			m_seqWeaponBoardRefresh = _SEQ_WEAPON_BOARD_REFRESH.PIECE_DELETE;
			break;
		case _SEQ_WEAPON_BOARD_REFRESH.PIECE_DELETE:	
			// 消し後処理
			if (allCheckPzlStateNum(gb2Puzzle._PZL_STATE._PZL_STATE_DELETE) == 0) {
				// リフレッシュ玉復活
				pvpRefreshSettingPiece(battlePlayer.playerUserId, (monsterMasterData.MONSTER_ATTRIBUTE)_battlePlayer.WeaponBoardRefreshInfo.attribute, _battlePlayer.WeaponBoardRefreshInfo.reserveNum, false);
				m_seqWeaponBoardRefresh = _SEQ_WEAPON_BOARD_REFRESH.PIECE_DROP;
			}
			break;
		case _SEQ_WEAPON_BOARD_REFRESH.PIECE_DROP:	
			// リフレッシュ玉復帰待ち	
			if( allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE) ){	// ボードは稼動状態
				m_seqWeaponBoardRefresh = _SEQ_WEAPON_BOARD_REFRESH.END;
			}
			break;
		case _SEQ_WEAPON_BOARD_REFRESH.END:	
			// ターン経過
			_battlePlayer.subtractionWeaponBoardRefresh();
			// 終了
			ret = true;
			break;
		}
		return ret;
	}
		

	// プレイヤーフィールド効果
	private bool weaponFieldEffectMain(ref battlePlayerData _battlePlayer){

		bool ret = false;
		
		// INIT reads the guard attribute, and ATTRIBUTE_NONE skips straight to END.
		switch (m_seqWeaponFieldEffect) {
		case _SEQ_WEAPON_FIELD_EFFECT.INIT:	// 初期化
			m_weaponFieldEffectAttribute = getWeaponFieldEffectPieceStatusGuardAttribute();
			if( m_weaponFieldEffectAttribute != (int)monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE ){
				// エフェクト発動
				m_seqWeaponFieldEffect = _SEQ_WEAPON_FIELD_EFFECT.EFFECT_INIT;
			}else{
				m_seqWeaponFieldEffect = _SEQ_WEAPON_FIELD_EFFECT.END;
			}
			break;
		case _SEQ_WEAPON_FIELD_EFFECT.EFFECT_INIT:
			if( m_weaponSkillEffectObject != null ){
				Destroy( m_weaponSkillEffectObject );
				m_weaponSkillEffectObject = null;
			}
			// The state is set to EFFECT_LOAD before the asynchronous load. No case handles
			// EFFECT_LOAD, so calls return false until the load callback sets EFFECT or END.
			m_seqWeaponFieldEffect = _SEQ_WEAPON_FIELD_EFFECT.EFFECT_LOAD;
			
			string filepath = "BoardProtectEffect";
			// On success the callback creates the effect under unitSkillEffectParent, at the
			// center panel's x and y, recolors it for the attribute, restarts its particles and
			// plays the guard sound. A null result or an exception during setup sends the state to
			// END instead.
			AssetManager.LoadGameObjectAsync("Quest/effect/"+filepath, filepath, typeof(GameObject), (obj) => {
				if (obj != null) {
					try {
						// エフェクト
						m_weaponSkillEffectObject = (GameObject)Instantiate(obj);
						m_weaponSkillEffectObject.transform.parent = unitSkillEffectParent.transform;
						m_weaponSkillEffectObject.SetActive(false);
						Util.SetX(m_weaponSkillEffectObject.transform, centerPanel.transform.position.x);
						Util.SetY(m_weaponSkillEffectObject.transform, centerPanel.transform.position.y);
						// 属性の色を変える
						if (m_weaponSkillEffectObject.GetComponent<ParticleColorChange>() != null) {
							m_weaponSkillEffectObject.GetComponent<ParticleColorChange>().changeColor((monsterMasterData.MONSTER_ATTRIBUTE)m_weaponFieldEffectAttribute, monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE);
						}
						m_weaponSkillEffectObject.SetActive(true);
						m_weaponSkillEffectObject.particleSystem.Stop();
						m_weaponSkillEffectObject.particleSystem.Clear();
						m_weaponSkillEffectObject.particleSystem.Play();
						GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_GUARD, false, false, GameSoundManager._SEPLAYHELP_PRIORITY._SEPLAYHELP_PRIORITY_PUZZLE);
						m_seqWeaponFieldEffect = _SEQ_WEAPON_FIELD_EFFECT.EFFECT;
					}
					catch {
						// 読み込み失敗は飛ばす
						if( m_weaponSkillEffectObject != null ){
							Destroy( m_weaponSkillEffectObject );
							m_weaponSkillEffectObject = null;
						}
						m_seqWeaponFieldEffect = _SEQ_WEAPON_FIELD_EFFECT.END;
					}
				}else{
					//ロード失敗は飛ばす
					m_seqWeaponFieldEffect = _SEQ_WEAPON_FIELD_EFFECT.END;
				}
			}, true, null, null, false, true, null);
			break;
		case _SEQ_WEAPON_FIELD_EFFECT.EFFECT:
			// Once the particles stop, the object is destroyed after 3 seconds and the sequence
			// ends. If the object is already gone, for example released by destroyWeapon, the
			// sequence ends without waiting.
			if( m_weaponSkillEffectObject != null ){
				if (!m_weaponSkillEffectObject.particleSystem.isPlaying) {
					Destroy( m_weaponSkillEffectObject, 3);
					m_seqWeaponFieldEffect = _SEQ_WEAPON_FIELD_EFFECT.END;
				}
			}else{
				// ロードしてたけど、リリースとかしちゃってたら
				m_seqWeaponFieldEffect = _SEQ_WEAPON_FIELD_EFFECT.END;
			}
			break;
		case _SEQ_WEAPON_FIELD_EFFECT.END:	// 終了
			ret = true;
			break;		
		}		
		return ret;		
	}
}
