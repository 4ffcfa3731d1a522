/*
 * Holds one unit's battle-time skill state: tribe and gender guards, timed buffs stored as
 * turn/point pairs, one-shot flags and a skill-level gauge. Most setters store a value, sometimes
 * keeping the larger of old and new, then call updateActionSKillParamUpIcon and often
 * updateActiveParamUpEffect so the shown icons follow the data. Timed effects share one pattern: a
 * subtraction method removes one turn per call and zeroes both turn and point when it reaches
 * zero, while the getters report 0 once turn is not positive. Tribe guards keep a list, a flag
 * array rebuilt from that list, and an icon that updateTribeProtectionIconSprite rotates every 3
 * seconds. The checkAvailableSpecialType methods read a skill's SpecialConditionType and
 * SpecialConditionValue from actionSkillList, then either gate the skill or change the gauge or
 * the sealed-release state.
 */
using UnityEngine;

public partial class gb2PlayerUnitSkillData
{
	/// <summary>
	/// 特定の部族への防御判定をつける
	/// </summary>
	/// <param name="_tribe">部族番号</param>
	public void setTribeProtection( int _tribe )
	{
		//already set check
		if( tribeProtectionList.Contains( _tribe ) )
		{
			// Duplicate tribe numbers are ignored, so each tribe appears at most once and one
			// successful checkTribeProtection removes it completely.
			return;
		}
		// The list is what checkTribeProtection matches against; the flag array is only rebuilt
		// from it next and drives the icon rotation.
		tribeProtectionList.Add( _tribe );
		
		//set tribe protection flag
		setTribeProtectionFlag();
		
		//set tribe protection icon.
		if( _tribe > 0 )
		{
			// Tribe numbers are 1-based while the icon index and flag array are 0-based: tribe 3
			// gives index 2, and the sprite lookup passes 2 + 1 = 3 back. A tribe of 0 or below
			// still enters the list but changes no icon.
			tribeProtectionIconIndex = _tribe - 1;
			if( tribeProtectionIconSprite != null )
			{
				tribeProtectionIconSprite.spriteName = GameBattle2Constant.instance.getTribeProtectionSpriteName( tribeProtectionIconIndex + 1 );
				// Restarts the 3-second countdown so the newly added tribe stays visible for a
				// full interval before updateTribeProtectionIconSprite rotates away from it.
				tribeProtectionChangeWait = 3.0f;
			}
		}
		
		updateActionSKillParamUpIcon();
	}
	
	/// <summary>
	/// 特性 対象部族防御判定チェック
	/// </summary>
	/// <returns>
	/// 防御成功時は true を返します。
	/// </returns>
	/// <param name='_tribe'>部族番号</param>
	public bool checkTribeProtection( int _tribe )
	{
		// A match consumes the guard: the entry is removed, so one setTribeProtection call blocks
		// that tribe only once.
		int index = tribeProtectionList.IndexOf( _tribe );
		if( index != -1 )
		{
			tribeProtectionList.RemoveAt( index );
			setTribeProtectionFlag();
			
			//set tribe protection icon.
			if( tribeProtectionIconSprite != null )
			{
				// After removal the rotation advances to the next tribe still flagged; if none
				// remain the sprite name becomes string.Empty.
				tribeProtectionIconSprite.spriteName = getTribeProtectionIconSpriteName();
				tribeProtectionChangeWait = 3.0f;
			}
			
			updateActionSKillParamUpIcon();
			return true;
		}
		
		return false;
	}
	
	//set tribeProtectionFlag
	private void setTribeProtectionFlag()
	{
		// Every flag is cleared first so tribes no longer in the list stop being flagged.
		for( int i=0; i<tribeProtectionFlag.Length; i++ )
		{
			tribeProtectionFlag[i] = false;
		}
		
		for( int i=0; i<tribeProtectionList.Count; i++ )
		{
			int index = tribeProtectionList[i] - 1;
			// Tribe numbers outside 1..Length stay in the list and still match in
			// checkTribeProtection, but never get a flag and so never appear in the icon rotation.
			if( index >= 0 && index < tribeProtectionFlag.Length )
			{
				tribeProtectionFlag[index] = true;
			}
		}
	}
	
	private string getTribeProtectionIconSpriteName()
	{
		for( int i=0; i<tribeProtectionFlag.Length; i++ )
		{
			// Starts at the slot after the current icon and wraps: with Length 5 and current index
			// 4 it checks 0,1,2,3,4 in that order. The loop runs Length times, so a single flagged
			// tribe is found again on the last step.
			tribeProtectionIconIndex = (tribeProtectionIconIndex + 1) % tribeProtectionFlag.Length;
			if( tribeProtectionFlag[tribeProtectionIconIndex] )
			{
				return GameBattle2Constant.instance.getTribeProtectionSpriteName( tribeProtectionIconIndex + 1 );
			}
		}
		
		return string.Empty;
	}
	
	public void updateTribeProtectionIconSprite()
	{
		// With no guards left there is nothing to rotate; the countdown is left as it is rather
		// than reset.
		if( tribeProtectionList.Count <= 0 )
		{
			return;
		}
		
		// Meant to be called every frame: frame time is subtracted, and once 3 seconds have passed
		// the icon moves to the next flagged tribe and the timer restarts.
		tribeProtectionChangeWait -= Time.deltaTime;
		if( tribeProtectionChangeWait <= 0.0f && tribeProtectionIconSprite != null )
		{
			tribeProtectionIconSprite.spriteName = getTribeProtectionIconSpriteName();
			tribeProtectionChangeWait = 3.0f;			
		}
	}
	
	/// <summary>
	/// 性別指定ガード付与
	/// </summary>
	/// <param name="gender"></param>
	/// <param name="turn"></param>
	public void setGenderTurnProtection( int _gender, int _turn )
	{
		//皆伝ガード達人のような性別と残りTurnを持つスキルガードは、
		//複数個設定できないものとして考慮し、
		//ここでの共通の処理とする。
		//すでにある場合は長い方を優先

		bool newFlag = true;
		// Entries are matched on exact targetType; setGenderTurnProtection itself only adds when
		// no entry matches, so it keeps at most one per gender value.
		for(int i = 0; i < genderTurnProtectionList.Count; i++){
			if( genderTurnProtectionList[i].targetType == _gender ){
				//すでにあれば設定ターンを確認してより長いほうを有効とする。
				if(genderTurnProtectionList[i].turn < _turn){
					var data = genderTurnProtectionList[i];
					data.turn = _turn;
					genderTurnProtectionList[i] = data;
				}
				newFlag = false;
			}
		}
		
		// newFlag stays true only if no entry matched the gender, so this is the only place new
		// entries are added.
		if( newFlag ){
			//まだなかったので新規に追加する
			var protection = new TURN_PROTECTION();
			protection.targetType = _gender;
			protection.turn = _turn;
			
			genderTurnProtectionList.Add( protection );
		}		

		updateActionSKillParamUpIcon();
	}
	
	/// <summary>
	/// 性別指定ガード 状態チェック
	/// </summary>
	/// <param name="gender"></param>
	/// <returns>対象性別が保護対象なら trueを返します。</returns>
	public bool checkGenderTurnProtection( int _gender )
	{
		for( int i=0; i<genderTurnProtectionList.Count; i++ )
		{
			// Entries with no turns left are skipped even if they have not yet been removed from
			// the list.
			if( genderTurnProtectionList[i].turn <= 0 )
			{
				continue;
			}
			
			// Both the stored target and the queried gender are cast to MONSTER_GENDER and passed
			// to checkGender, so matching follows checkGender rather than plain integer equality.
			if( checkGender( (monsterMasterData.MONSTER_GENDER)genderTurnProtectionList[i].targetType, (monsterMasterData.MONSTER_GENDER)_gender ) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 性別指定ガード ターン減算
	/// </summary>
	private void subtractionGenderTurnProtectionTurn()
	{
		bool updateFlag = false;
		// Walks backwards so RemoveAt(i) cannot shift an entry that has not been visited yet.
		for( int i=genderTurnProtectionList.Count-1; i>=0; i-- )
		{
			var	protection = genderTurnProtectionList[i];
			protection.turn--;
			
			genderTurnProtectionList[i] = protection;
			
			// An entry set with 1 turn is removed on the first call; one stored with 0 drops to -1
			// and is removed as well.
			if( genderTurnProtectionList[i].turn <= 0 )
			{
				genderTurnProtectionList.RemoveAt( i );
				updateFlag = true;
			}
		}
		
		// The icon is refreshed only when at least one entry expired this call.
		if( updateFlag )
		{
			updateActionSKillParamUpIcon();
		}
	}
	
	/// <summary>
	/// 特性 スキル発動率アップ数値クリア
	/// 戦闘終了後に呼ばないと、戦闘中(ターン終了時)にスキル発動率の表示が
	/// 変わる可能性が出てくるので、「clear」は、戦闘終了時に特性/スキルの組み合わせを
	/// 考慮して行っています。
	/// </summary>
	public void clearAbilitySkillEffectValueUp()
	{
		// Sets actionSkillEffectValueUp to 0 on each skill entry, reading the element, changing it
		// and storing it back into the list.
		for( int i=0; i<actionSkillList.Count; i++ )
		{
			var par = actionSkillList[i];
			par.actionSkillEffectValueUp = 0;
			
			actionSkillList[i] = par;
		}
	}

	/// <summary>
	//スキル封印ターン 数値設定
	/// </summary>
	/// <param name="_turn">スキル封印ターン</param>
	public void setSkillSealedTurn( int _turn )
	{
		// Overwrites instead of keeping the larger value, so a shorter seal replaces a longer one.
		actionSkillSealedTurn = _turn;
		
		updateActionSKillParamUpIcon();
	}
	
	/// <summary>
	/// スキル封印ターン 数値減算
	/// </summary>
	public void substractionSkillSealedTurn()
	{
		// Once the seal is at 0 the method returns before the icon refresh, so extra calls after
		// expiry change nothing.
		if( actionSkillSealedTurn <= 0 )
		{
			return;
		}
		// Each call removes one turn and refreshes the icon: 2 becomes 1, then 0 on the next call.
		actionSkillSealedTurn--;
		
		//マイナス対応
		if( actionSkillSealedTurn < 0 )
		{
			actionSkillSealedTurn = 0;
		}
		
		updateActionSKillParamUpIcon();
	}
	
	/// <summary>
	/// (スキル)AP回復時の残りHp割合
	/// </summary>
	/// <param name="_percent">Percent.</param>
	public void setAbilityMaxHpOverHealPercent( int _percent )
	{		
		//値が大きいほうに更新する
		if( abilityMaxHpOverHealPercent < _percent )
		{
			// Keeps the largest percent seen; smaller values are ignored and no icon refresh is
			// done.
			abilityMaxHpOverHealPercent = _percent;
		}
	}
	
	/// <summary>
	/// (スキル)コンボ後攻撃力上昇
	/// </summary>
	/// <param name="_point"></param>
	public void setAbilityComboWinParamUpAtk( int _point )
	{
		//値が大きいほうに更新する
		if( abilityComboWinParamUpAtk < _point )
		{
			// The icon and effect are refreshed only when the value actually rises; equal or lower
			// values leave everything untouched.
			abilityComboWinParamUpAtk = _point;
			
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(true);
		}
	}
	public void clearAbilityComboWinParamUpAtk()
	{
		// Clearing a value that is already 0 or below skips the refresh calls.
		if( abilityComboWinParamUpAtk > 0 )
		{
			abilityComboWinParamUpAtk = 0;
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(false);
		}
	}
	
	/// <summary>
	/// (スキル)コンボ後防御力上昇
	/// </summary>
	/// <param name="_point"></param>
	public void setAbilityComboWinParamUpDef( int _point )
	{
		//値が大きいほうに更新する
		if( abilityComboWinParamUpDef < _point )
		{
			abilityComboWinParamUpDef = _point;
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(true);
		}
	}
	public void clearAbilityComboWinParamUpDef()
	{
		if( abilityComboWinParamUpDef > 0 )
		{
			abilityComboWinParamUpDef = 0;
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(false);
		}
	}
	
	/// <summary>
	/// (スキル)早撃ち
	/// </summary>
	public void setQuickSkill()
	{
		// The flag stays set until clearQuickSkill; calling this twice has no extra effect and
		// refreshes no icon.
		actionSkillQuickSkill = true;
	}
	
	/// <summary>
	/// (スキル)早撃ち 状態チェック
	/// </summary>
	/// <returns><c>true</c></returns>
	/// <c>false</c>
	public bool checkQuickSkill()
	{
		return actionSkillQuickSkill;
	}
	
	public void clearQuickSkill()
	{
		actionSkillQuickSkill = false;
	}
	
	/// <summary>
	/// スキルスペシャルタイプ 条件チェック
	/// </summary>
	/// <returns><c>true</c>, if available for skill specialtype was checked, <c>false</c> otherwise.</returns>
	/// <param name="_skillIndex">Skill index.</param>
	public bool checkAvailableForSkillSpecialType( int _skillIndex )
	{
		// _skillIndex is used directly as an index with no range check, so callers must pass a
		// valid index into actionSkillList.
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		int specialValue = actionSkillList[_skillIndex].actionSkillData.SpecialConditionValue;
		
		// Skills of any other special type pass at once; only ACTIVE_SKILL_IDS_ACTIVATED skills
		// need a listed skill whose id equals SpecialConditionValue and whose
		// actionSkillActivatedCount is above 0.
		if( specialType != SKILL_SPECIAL_TYPE.ACTIVE_SKILL_IDS_ACTIVATED )
		{
			//発動可能
			return true;
		}
		
		//条件チェック
		for( int i=0; i<actionSkillList.Count; i++ )
		{
			//スキルIDが対象スキル
			if( actionSkillList[i].actionSkillId == specialValue )
			{
				//一回以上発動しているか
				if( actionSkillList[i].actionSkillActivatedCount > 0 )
				{
					//発動可能
					return true;
				}
			}
		}
		
		//発動不可
		return false;
	}
	
	/// <summary>
	///  (スキル)全体スキル封印設定
	/// </summary>
	public void setAbilityFrontEnemySkillSealed()
	{
		// Only sets the flag and refreshes the icon; clearAbilityFrontEnemySkillSealed undoes
		// both.
		abilityFrontEnemySkillSealed = true;
		updateActionSKillParamUpIcon();
	}
	
	public void clearAbilityFrontEnemySkillSealed()
	{
		abilityFrontEnemySkillSealed = false;
		updateActionSKillParamUpIcon();
	}
	
	public void setSkillTurnParry( int _turn, int _point )
	{
		// Both values are overwritten; subtractionSkillTurnParry counts the turn down and
		// getSkillTurnParry reports point only while turns remain.
		skillTurnParry.turn = _turn;
		skillTurnParry.point = _point;
		updateActionSKillParamUpIcon();
	}
	
	public void subtractionSkillTurnParry()
	{
		// An unset or expired parry is left alone without an icon refresh.
		if( skillTurnParry.turn <= 0 )
		{
			return;
		}
		
		// With turn 1 this reaches 0, zeroes point and refreshes the icon; with turn 3 it only
		// becomes 2 and nothing is refreshed.
		skillTurnParry.turn--;
		if( skillTurnParry.turn <= 0 )
		{
			skillTurnParry.turn = 0;
			skillTurnParry.point = 0;
			updateActionSKillParamUpIcon();
		}
	}
	
	public int getSkillTurnParry()
	{
		// A point left over with no turns is not reported.
		if( skillTurnParry.turn <= 0 )
		{
			return 0;
		}
		
		return skillTurnParry.point;
	}
	
	public void clearSkillTurnParry()
	{
		// Nothing to clear when no turns remain, so no icon refresh happens.
		if( skillTurnParry.turn <= 0 )
		{
			return;
		}
		
		skillTurnParry.turn = 0;
		skillTurnParry.point = 0;
		updateActionSKillParamUpIcon();
	}
	
	public void setExtraPlayerBuffAttack( int _attack )
	{
		//上書きではなくMAX値に更新する
		if( extraPlayerBuffAttack < _attack )
		{
			// Keeps the largest attack value set so far and refreshes no icon.
			extraPlayerBuffAttack = _attack;
		}
	}
	
	public void addActionSkillActivatedCount( int _skillIndex )
	{
		// A negative index such as -1 is ignored, but larger indexes are not checked.
		if( _skillIndex < 0 )
		{
			return;
		}
		
		//発動回数++
		var par = actionSkillList[_skillIndex];
		// This count is what checkAvailableForSkillSpecialType reads to unlock
		// ACTIVE_SKILL_IDS_ACTIVATED skills; the changed entry is stored back into the list.
		par.actionSkillActivatedCount++;
		actionSkillList[_skillIndex] = par;
	}
	
	/// <summary>
	/// 武器スキル ダメージアップ レベル設定(残りターン無し)
	/// </summary>
	/// <param name="_attackPoint"></param>
	/// <param name="_receivePoint"></param>
	public void setWeaponSkillDamageUp( int _attackPoint, int _receivePoint )
	{
		//ターン制限無しなので値で判定
		weaponSkillDamageUp.attackPoint = _attackPoint;
		// With no turn limit both values stay until clearWeaponSkillDamageUp, and the two getters
		// below return them unchanged.
		weaponSkillDamageUp.receivePoint = _receivePoint;
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}
	public int getWeaponSkillAttackDamageUp()
	{
		return weaponSkillDamageUp.attackPoint;
	}
	
	public int getWeaponSkillReceiveDamageUp()
	{
		return weaponSkillDamageUp.receivePoint;
	}
	
	public void clearWeaponSkillDamageUp()
	{
		// The early return happens only when both values are 0 or below; if either is positive,
		// both are zeroed and the icon and effect refreshed.
		if( weaponSkillDamageUp.attackPoint <= 0 && weaponSkillDamageUp.receivePoint <= 0)
		{
			return;
		}
		
		weaponSkillDamageUp.attackPoint = 0;
		weaponSkillDamageUp.receivePoint = 0;
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}
	
	/// <summary>
	/// 武器スキル 与ダメージ減少
	/// </summary>
	/// <param name="_point">ダメージ減少値</param>
	/// <param name="_turn">残りターン</param>
	public void setWeaponSkillFixingGuard( int _point, int _turn )
	{
		// Overwrites any earlier guard; getWeaponSkillFixingGuard returns point only while turn is
		// positive.
		weaponSkillFixingGuard.point = _point;
		weaponSkillFixingGuard.turn = _turn;
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}
	
	public int getWeaponSkillFixingGuard()
	{
		if( weaponSkillFixingGuard.turn <= 0 )
		{
			return 0;
		}
		
		return weaponSkillFixingGuard.point;
	}
	
	public void subtractionWeaponSkillFixingGuard()
	{
		// An expired guard needs no countdown and gets no refresh.
		if( weaponSkillFixingGuard.turn <= 0 )
		{
			return;
		}
		
		//減算
		weaponSkillFixingGuard.turn--;
		
		//残りターンがゼロ以下の場合は、クリア処理を行う
		if( weaponSkillFixingGuard.turn <= 0 )
		{
			// On expiry both fields are zeroed so a later getter call returns 0 even if turn were
			// read directly.
			weaponSkillFixingGuard.turn = 0;
			weaponSkillFixingGuard.point = 0;
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(false);
		}
	}
	
	/// <summary>
	/// 武器スキル与ダメージ減少待機のクリア
	/// </summary>
	public void clearWeaponSkillFixingGuard()
	{
		// Clearing an already expired guard skips the refresh calls.
		if( weaponSkillFixingGuard.turn <= 0 )
		{
			return;
		}
		
		//クリア
		weaponSkillFixingGuard.turn = 0;
		weaponSkillFixingGuard.point = 0;
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}
	
	
	
	/// <summary>
	/// スキル 通常攻撃ダメージアップ設定(残りターン指定)
	/// </summary>
	/// <param name="_turn"></param>
	/// <param name="_point"></param>
	public void setActionSkillNormalAttackUp( int _point, int _turn )
	{
		// Takes (point, turn), the reverse parameter order of setSkillTurnParry and
		// setActionSkillDefenseUpAttackAllTurn.
		actionSkillNormalAttackUp.turn = _turn;
		actionSkillNormalAttackUp.point = _point;
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}
	
	public int getActionSkillNormalAttackUp()
	{
		// The bonus counts only while turns remain.
		if( actionSkillNormalAttackUp.turn <= 0 )
		{
			return 0;
		}
		
		return actionSkillNormalAttackUp.point;
	}
	
	public void subtractionActionSkillNormalAttackUp()
	{
		if( actionSkillNormalAttackUp.turn <= 0 )
		{
			return;
		}
		
		//減算
		actionSkillNormalAttackUp.turn--;
		
		//残りターンがゼロ以下の場合は、クリア処理を行う
		if( actionSkillNormalAttackUp.turn <= 0 )
		{
			// Turn 1 reaches 0 here, so both fields are reset and the icon and effect switched
			// off.
			actionSkillNormalAttackUp.turn = 0;
			actionSkillNormalAttackUp.point = 0;
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(false);
		}
	}
	
	public void clearActionSkillNormalAttackUp()
	{
		// Already expired, so there is nothing to clear or refresh.
		if( actionSkillNormalAttackUp.turn <= 0 )
		{
			return;
		}
		
		//クリア
		actionSkillNormalAttackUp.turn = 0;
		actionSkillNormalAttackUp.point = 0;
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}
	
	/// <summary>
	/// (特性)被ダメージ軽減
	/// </summary>
	/// <param name="_point"></param>
	public void setDamageProtection(int _point)
	{
		//加算
		abilityDamageProtection += _point;
		// Unlike the max-keeping setters this adds up: two calls with 10 give 20. The effect
		// refresh is passed false.
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}
	
	/// <summary>
	/// (特性) 無敵状態付与予約
	/// </summary>
	/// <param name="_num"></param>
	/// <param name="_turn"></param>
	/// <param name="_changeMonsterId"></param>
	public void setAbilityGrantInvincible(int _num, int _turn, int _changeMonsterId)
	{
		// Only reserves the effect: point is the number of activations left, turn the length of
		// each activation, optionValue the monster id used while active. Nothing activates until
		// checkUseAbilityInvincible.
		abilityGrantInvincible.point = _num;
		abilityGrantInvincible.turn = _turn;
		abilityGrantInvincible.optionValue = _changeMonsterId;
	}
	
	/// <summary>
	/// 特性無敵状態 発動チェック
	/// </summary>
	/// <returns><c>true</c></returns>
	/// <c>false</c>
	public bool checkUseAbilityInvincible()
	{
		//残り発動回数、残りターン数が無い場合は発動しない
		if( abilityGrantInvincible.point <= 0 || abilityGrantInvincible.turn <= 0 )
		{
			// Needs both activations and a duration left; otherwise the reservation is not used.
			return false;
		}
		
		// Copies duration and monster id into the running state, which checkAbilityInvincible and
		// checkTurnEndAbilityInvincibleExpire use separately from the reservation.
		abilityInvincibleTurn = abilityGrantInvincible.turn;
		abilityInvincibleChangeMonsterId = abilityGrantInvincible.optionValue;
		
		//発動するので、发动残り回数--;
		abilityGrantInvincible.point--;
		// With point 2 the first call leaves 1 and keeps turn; the second drops to 0 and wipes the
		// reservation, so a third call returns false.
		if( abilityGrantInvincible.point <= 0 )
		{
			abilityGrantInvincible.point = 0;
			abilityGrantInvincible.turn = 0;
			abilityGrantInvincible.optionValue = 0;
		}
		
		return true;
	}
	
	/// <summary>
	/// Abilities the invincible.
	/// </summary>
	/// <returns><c>true</c>, if invincible was abilitied, <c>false</c> otherwise.</returns>
	public bool checkAbilityInvincible()
	{
		if( abilityInvincibleTurn <= 0 )
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns true only on the call where the timer runs out, so the caller can react once: with 2
	/// turns the calls return false, true, then false because it is no longer active.
	/// </summary>
	public bool checkTurnEndAbilityInvincibleExpire()
	{
		if( !checkAbilityInvincible() )
		{
			return false;
		}
		
		//ターン終了時 残りターン更新
		abilityInvincibleTurn--;
		if( abilityInvincibleTurn <= 0 )
		{
			abilityInvincibleTurn = 0;
			abilityInvincibleChangeMonsterId = 0;
			return true;
		}
		return false;
	}
	
	public void setWeaponEveryTurnAtkUp( int _add, int _max )
	{
		weaponEveryTurnAtkUp.add = _add;
		// Every set restarts the accumulated attack at 0.
		weaponEveryTurnAtkUp.attack = 0;
		weaponEveryTurnAtkUp.max = _max;
	}
	
	/// <summary>
	/// ターン毎に攻撃力UP値アップ
	/// </summary>
	public void addWeaponEveryTurnAtkUp()
	{
		//最大値に達している場合は計算しない
		if( weaponEveryTurnAtkUp.attack >= weaponEveryTurnAtkUp.max )
		{
			// Once capped nothing is added and no refresh happens.
			return;
		}
		
		//加算する
		weaponEveryTurnAtkUp.attack += weaponEveryTurnAtkUp.add;
		
		//最大値を超えている場合は、最大値までに抑える
		if( weaponEveryTurnAtkUp.attack >= weaponEveryTurnAtkUp.max )
		{
			// Caps the running total: add 30 with max 100 gives 30, 60, 90, then 100.
			weaponEveryTurnAtkUp.attack = weaponEveryTurnAtkUp.max;
		}
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}
	
	/// <summary>
	/// ターン毎攻撃力UP値取得
	/// </summary>
	public int getWeaponEveryTurnAtkUp()
	{
		return weaponEveryTurnAtkUp.attack;
	}
	
	/// <summary>
	/// ギミック 攻撃力アップ
	/// </summary>
	/// <param name="val"></param>
	public void setFloorBoardGimmickAttackUp( int _val )
	{
		// Zero or negative amounts are ignored; positive ones add to the running total.
		if( _val <= 0 )
		{
			return;
		}
		
		//加算
		floorBoardGimmickParamUpAtk += _val;
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}
	public void clearFloorBoardGimmickAttackUp()
	{
		if( floorBoardGimmickParamUpAtk <= 0 )
		{
			return;
		}
		
		floorBoardGimmickParamUpAtk = 0;
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}
	
	/// <summary>
	/// ギミック 攻撃力ダウン
	/// </summary>
	/// <param name="val"></param>
	public void setFloorBoardGimmickAttackDown( int _val )
	{
		// Same as the attack-up gimmick, but only the icon is refreshed, not the active effect.
		if( _val <= 0 )
		{
			return;
		}
		
		//加算
		floorBoardGimmickParamDownAtk += _val;
		
		updateActionSKillParamUpIcon();
	}
	public void clearFloorBoardGimmickAttackDown()
	{
		if( floorBoardGimmickParamDownAtk <= 0 )
		{
			return;
		}
		
		floorBoardGimmickParamDownAtk = 0;
		
		updateActionSKillParamUpIcon();
	}

	public void setWeaponGrantPoison( int _point )
	{
		// Overwrites the poison value and then empties attackTargetEnemyList through
		// clearAttackTargetEnemy.
		weaponSkillGrantPoisonPoint = _point;
		
		//被らない味方に使うため、攻撃可能状態変更
		clearAttackTargetEnemy();
	}
	
	public void setActionSkillGrantPoison(int _point)
	{
		actionSkillGrantPoisonPoint = _point;
		
		//被らない味方に使うため、攻撃可能状態変更
		clearAttackTargetEnemy();
	}
	
	/// <summary>
	/// 武器スキル中毒付与クリア
	/// </summary>
	public void clearWeaponGrantPoison()
	{
		weaponSkillGrantPoisonPoint = 0;
	}
	
	/// <summary>
	/// スキル中毒付与クリア
	/// </summary>
	public void clearActionSkillGrantPoison()
	{
		actionSkillGrantPoisonPoint = 0;
	}
	
	public void setAttackTargetEnemy( int _enemyIndex )
	{
		// -1 is ignored and duplicates are rejected, so the list holds distinct enemy indexes in
		// the order added.
		if( _enemyIndex == -1 )
		{
			return;
		}
		
		if( attackTargetEnemyList.Contains( _enemyIndex ) )
		{
			return;
		}
		
		attackTargetEnemyList.Add( _enemyIndex );
	}
	
	public void clearAttackTargetEnemy()
	{
		attackTargetEnemyList.Clear();
	}
	
	public void checkAvailableSpecialTypeForUseSkillLv( int _skillIndex )
	{
		// A negative index is ignored; valid indexes are read without further range checks.
		if( _skillIndex < 0 ){
			return;
		}
		
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		int specialValue = actionSkillList[_skillIndex].actionSkillData.SpecialConditionValue;
				
		//Skill Lv Infoがない場合は何もしない
		if( abilitySkillLvInfo.type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE ){
			return;
		}
		
		//スペシャルタイプのチェックを行い、消費が必要な条件であればスキルLvを消費する
		if( specialType != SKILL_SPECIAL_TYPE.USE_ABILITYSKILL_LV )
		{
			return;
		}
		
		if( specialValue <= 0 )
		{
			return;
		}
		
		// Takes SpecialConditionValue off the gauge; useAbilitySkillLv keeps the level from
		// dropping below 0.
		useAbilitySkillLv( specialValue );
	}
	
	public bool checkAvailableSpecialTypeForSkillLv( int _skillIndex )
	{
		// Unlike the other checkAvailableSpecialType methods there is no guard for a negative
		// index, so callers must pass a valid one.
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		int specialValue = actionSkillList[_skillIndex].actionSkillData.SpecialConditionValue;
		
		//特殊条件なしであれば実行可能
		if( specialType != SKILL_SPECIAL_TYPE.CHECK_ABILITYSKILL_LV )
		{
			return true;
		}
		
		//スキルLvゲージがない場合はスキルを使わない
		if( abilitySkillLvInfo.type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE )
		{
			// A CHECK_ABILITYSKILL_LV skill cannot be used by a unit without a gauge.
			return false;
		}
		
		//スキルLvが指定値以上であるかをチェックする
		if( specialValue <= abilitySkillLvInfo.lv )
		{
			// Passes when the level is at least the required value: requirement 3 with level 3
			// passes, with level 2 fails.
			return true;
		}
		
		return false;
	}
	
	public void checkAvailableSpecialTypeForRecoverSkillLv( int _skillIndex )
	{
		if( _skillIndex < 0 )
		{
			return;
		}
		
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		int specialValue = actionSkillList[_skillIndex].actionSkillData.SpecialConditionValue;
				
		//Skill Lv Infoがない場合は何もしない
		if( abilitySkillLvInfo.type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE )
		{
			return;
		}
		
		//スペシャルタイプのチェックを行い、回復が必要な条件であればスキルLvを回復する
		if( specialType != SKILL_SPECIAL_TYPE.RECOVER_ABILITYSKILL_LV )
		{
			return;
		}
		
		if( specialValue <= 0 )
		{
			return;
		}
		
		// addAbilitySkillLv caps the gain at maxLv and plays the charge effects and sound.
		addAbilitySkillLv( specialValue );
	}
	
	public void checkAvailableSpecialTypeForSplitSkillLv( int _skillIndex )
	{
		if( _skillIndex < 0 )
		{
			return;
		}
		
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		int specialValue = actionSkillList[_skillIndex].actionSkillData.SpecialConditionValue;
				
		//Skill Lv Infoがない場合は何もしない
		if( abilitySkillLvInfo.type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE )
		{
			return;
		}
		
		//スペシャルタイプのチェックを行い、分割が必要な条件であればスキルLvを指定割合にする
		if( specialType != SKILL_SPECIAL_TYPE.SPLIT_ABILITYSKILL_LV )
		{
			return;
		}
		
		// A negative percent is treated as 0, which empties the gauge.
		if( specialValue < 0 )
		{
			specialValue = 0;
		}
		
		// Scales the level by a percentage and truncates: level 7 at 50 gives 3.5, stored as 3;
		// level 10 at 150 gives 15 with no cap at maxLv here.
		abilitySkillLvInfo.lv = (int)((float)abilitySkillLvInfo.lv*(float)specialValue/100.0f);
		
		updateAbilitySkillLvIconInfo();
	}
	
	public bool checkAvailableSpecialTypeForPartyNum( int _skillIndex, int _partyNum )
	{
		if( _skillIndex < 0 )
		{
			// A negative index counts as no condition, so the skill is allowed.
			return true;
		}
		
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		int specialValue = actionSkillList[_skillIndex].actionSkillData.SpecialConditionValue;

		if( specialType != SKILL_SPECIAL_TYPE.USE_ABILITYSKILL_PARTY_NUM )
		{
			return true;
		}
		
		// The party must have at least the required count: value 3 passes with 3 members and fails
		// with 2.
		if( specialValue <= _partyNum )
		{
			return true;
		}
		return false;
	}
	
	public void checkAvailableSpecialTypeForSealedSkillRelease( int _skillIndex )
	{
		if( _skillIndex < 0 )
		{
			return;
		}
		
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		
		if( specialType != SKILL_SPECIAL_TYPE.SEALED_SKILL_RELEASE )
		{
			return;
		}
		
		// Marks sealed skills as released, which checkAvailableSpecialTypeForSealedSkillUse later
		// tests through checkSealedSkillRelease.
		setSealedSkillRelease( true );
	}
	
	public bool checkAvailableSpecialTypeForSealedSkillUse( int _skillIndex )
	{	
		if( _skillIndex < 0 )
		{
			return true;
		}
		
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		
		// Both sealed-check types need the released state; any other type is allowed at once.
		if( specialType != SKILL_SPECIAL_TYPE.SEALED_SKILL_CHECK &&
			specialType != SKILL_SPECIAL_TYPE.SEALED_SKILL_CHECK_SEAL )
		{
			return true;
		}
		
		if( checkSealedSkillRelease() )
		{
			return true;
		}
		
		return false;
	}
	
	public void checkAvailableSpecialTypeForSealedSkillSeal( int _skillIndex )
	{
		if( _skillIndex < 0 )
		{
			return;
		}
		
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		
		if( specialType != SKILL_SPECIAL_TYPE.SEALED_SKILL_CHECK_SEAL )
		{
			return;
		}
		
		// Resets the released state, so a SEALED_SKILL_CHECK_SEAL skill needs another release
		// before it passes the use check again.
		setSealedSkillRelease( false );
	}
	
	public bool checkAvailableSpecialTypeForArena( int _skillIndex, bool _arena )
	{
		if( _skillIndex < 0 )
		{
			return true;
		}
		
		int specialType = actionSkillList[_skillIndex].actionSkillData.SpecialConditionType;
		
		// Only ARENA_TRANSFER skills depend on the arena flag.
		if ( specialType != SKILL_SPECIAL_TYPE.ARENA_TRANSFER ){
			return true;
		}
		
		//アリーナ中はスキルスロットはいらない
		if( _arena == true ){
			// ARENA_TRANSFER skills are allowed only when _arena is true.
			return true;
		}
		
		return false;
	}

	//---------------------------------------------
	// ステータス変動条件 API
	//========================================================

	//スキルLvのピース増加数計算
	private int getAddPieceNumAbilitySkillLv()
	{
		// Returns half the current level by integer division, so level 7 gives 3, or 0 when there
		// is no gauge.
		int addLv = 0;
		
		//スキルLvゲージの情報がない場合は、0を返す
		if( abilitySkillLvInfo.type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE ){
			return 0;
		}
		
		//今のLvを2で割った値を返す
		addLv = abilitySkillLvInfo.lv / 2;
		return addLv;
	}
		     
	//スキルLvの設定を行う
	public void setAbilitySkillLv( int _maxLv, int _addLv, int _type, int _startLv )
	{	
		// Any type other than ARENA, including NONE, is stored as NORMAL, so a call here always
		// turns the gauge on.
		if( _type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.ARENA ){
			abilitySkillLvInfo.type = (int)GameDefine.eABILITY_SKILL_LV_TYPE.ARENA;
			if( abilitySkillLvIconObject != null )
			{
				// Only the arena gauge changes the icon sprite; a normal gauge keeps whatever
				// sprite it already has.
				abilitySkillLvIconObject.GetComponent<UISprite>().spriteName = "icon_pazzle_magic_power";
			}
		}else{
			abilitySkillLvInfo.type = (int)GameDefine.eABILITY_SKILL_LV_TYPE.NORMAL;
		}
		
		//スキルLV情報のセット
		abilitySkillLvInfo.maxLv = _maxLv;
		abilitySkillLvInfo.addLv = _addLv;
		
		// startSetLv lets the start level apply once: a first call with 5 sets level 5, later
		// calls keep the current level. A first call with 0 also sets the flag, so a later start
		// level is ignored.
		if( _startLv > 0 && abilitySkillLvInfo.startSetLv == false ){
			abilitySkillLvInfo.lv = _startLv;
		}
		abilitySkillLvInfo.startSetLv = true;
		
		updateAbilitySkillLvIconInfo();
	}
	
	public int getAbilitySkillLv()
	{
		//スキルLvゲージの情報がない場合は、NONEを返して考慮しない
		if( abilitySkillLvInfo.type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE ){
			// Without a gauge the NONE enum value is returned as an int instead of a level.
			return (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE;
		}
		
		return abilitySkillLvInfo.lv;
	}
	
	//スキルLvの数値を増やす
	public void addAbilitySkillLv( int _addLv )
	{
		//スキルLvゲージの情報がない場合は考慮しない
		if( abilitySkillLvInfo.type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE ){
			return;
		}

		if( _addLv <= 0 ){
			return;
		}
		
		//現在の値が最大値の場合は加算しない
		if( abilitySkillLvInfo.lv >= abilitySkillLvInfo.maxLv )
		{
			// A full gauge gets no increase, effect, sound or icon change.
			return;	
		}
		
		abilitySkillLvInfo.lv += _addLv;
		// The gain is clamped to the maximum: max 10 and level 8 plus 5 gives 10 and the max
		// effect; level 3 plus 2 gives 5 and the number effect.
		if( abilitySkillLvInfo.lv >= abilitySkillLvInfo.maxLv )
		{
			abilitySkillLvInfo.lv = abilitySkillLvInfo.maxLv;
			UIUtil.SetActive( abilitySkillLvNumEffectObject, false );
			UIUtil.SetActive( abilitySkillLvMaxEffectObject, true );
			
			if( abilitySkillLvMaxEffectObject != null ){
				// Stop, Clear and Play restart the particle from the beginning even if it was
				// still playing.
				abilitySkillLvMaxEffectObject.particleSystem.Stop();
				abilitySkillLvMaxEffectObject.particleSystem.Clear();
				abilitySkillLvMaxEffectObject.particleSystem.Play();
			}
			//チャージしたタイミングでSE鳴らす
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_COMMON_CHARGE, false, false, 3 );
		}else{
			UIUtil.SetActive( abilitySkillLvNumEffectObject, true );
			UIUtil.SetActive( abilitySkillLvMaxEffectObject, false );
			
			//NoMaxの場合はエフェクト出す
			if( abilitySkillLvNumEffectObject != null ){
				// The number effect is restarted the same way on each charge that does not reach
				// the maximum.
				abilitySkillLvNumEffectObject.particleSystem.Stop();
				abilitySkillLvNumEffectObject.particleSystem.Clear();
				abilitySkillLvNumEffectObject.particleSystem.Play();
			}
			//チャージしたタイミングでSE鳴らす
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_COMMON_CHARGE, false, false, 3 );
		}
		
		updateAbilitySkillLvIconInfo();
	}
	
	//スキルLvの数値を使う
	public void useAbilitySkillLv( int _useLv )
	{
		//スキルLvゲージの情報がない場合は考慮しない
		if( abilitySkillLvInfo.type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE ){
			return;
		}

		if( _useLv <= 0 ){
			return;
		}
		
		// Takes the amount off with a floor of 0: level 3 using 5 becomes 0.
		abilitySkillLvInfo.lv -= _useLv;
		
		//LVがマイナスの場合は0にもどす
		if( abilitySkillLvInfo.lv < 0 )
		{
			abilitySkillLvInfo.lv = 0;
		}
		
		updateAbilitySkillLvIconInfo();
	}
	
	//スキルLVが最大値かどうかを返す
	public bool checkAbilitySkillLvMax()
	{
		//スキルLvゲージの情報がない場合は考慮しない
		if( abilitySkillLvInfo.type == (int)GameDefine.eABILITY_SKILL_LV_TYPE.NONE ){
			return false;
		}
		
		// Levels at or above maxLv count as full, so the max object is shown.
		if( abilitySkillLvInfo.lv >= abilitySkillLvInfo.maxLv ){
			return true;
		}
		
		return false;
	}
	
	//スキルLv画像表示の更新
	private void updateAbilitySkillLvIconInfo()
	{
		// A full gauge shows the max object; otherwise the number object is shown and its label
		// set to the current level.
		if( checkAbilitySkillLvMax() ){
			UIUtil.SetActive( abilitySkillLvNumObject, false );
			UIUtil.SetActive( abilitySkillLvMaxObject, true );
		}else{
			UIUtil.SetActive( abilitySkillLvNumObject, true );
			UIUtil.SetActive( abilitySkillLvMaxObject, false );
			
			if( abilitySkillLvNumLabel != null ){
				abilitySkillLvNumLabel.text = abilitySkillLvInfo.lv.ToString();
			}
		}
	}
	
	/// <summary>
	/// スキルパリィ値 MAX値更新
	/// </summary>
	/// <param name="_point"></param>
	public void setSkillUsedParry( int _point )
	{		
		//値が大きいほうに更新する
		if( actionParamSkillUsedParry < _point )
		{
			// Keeps the largest parry value, but the icon is refreshed even when the value did not
			// change.
			actionParamSkillUsedParry = _point;
		}
		
		updateActionSKillParamUpIcon();
	}
	
	public int getSkillUsedParry()
	{
		return actionParamSkillUsedParry;
	}
	
	/// <summary>
	/// スキルパリィ値 クリア
	/// </summary>
	private void clearSkillUsedParry()
	{
		// Nothing to clear, so no refresh.
		if( actionParamSkillUsedParry <= 0 )
		{
			return;
		}
		
		actionParamSkillUsedParry = 0;
		
		updateActionSKillParamUpIcon();
	}
	
	/// <summary>
	/// スキル発動開始時の情報クリア
	/// </summary>
	public void clearSkillInfoStartSkill()
	{
		// At skill start only the used-skill parry value is cleared.
		clearSkillUsedParry();
	}

	/// <summary>
	/// 敵ターゲット情報 残りターン数設定
	/// </summary>
	/// <param name="_turn"></param>
	public void setSkillTargetedTurn( int _turn )
	{
		//値を上書き
		actionSkillTargetedTurn = _turn;
	}
	
	private void subtractionActionSkillTargetedTurn()
	{
		// Counts down once per call and stops at 0; checkEnemyTargeted is true only while turns
		// remain.
		if( actionSkillTargetedTurn <= 0 )
		{
			return;
		}
		
		actionSkillTargetedTurn--;
		
		if( actionSkillTargetedTurn <= 0 )
		{
			actionSkillTargetedTurn = 0;
		}
	}
	
	/// <summary>
	/// 敵の対象になっているかどうか残りターン数で判定する
	/// </summary>
	/// <returns><c>true</c>, if enemy was targeted, <c>false</c> otherwise.</returns>
	public bool checkEnemyTargeted()
	{
		if( actionSkillTargetedTurn > 0 )
		{
			return true;	
		}
		
		return false;
	}
	
	/// <summary>
	/// 武器スキル HPドレイン付与(ターン指定) 設定
	/// </summary>
	/// <param name="_turn"></param>
	/// <param name="_point"></param>
	public void setWeaponSkillGrantHpDrainTurn( int _turn, int _point )
	{
		// Overwrites both values and refreshes no icon; the point is reported only while turns
		// remain.
		weaponSkillGrantHpDrain.turn = _turn;
		weaponSkillGrantHpDrain.point = _point;
	}
	
	private void subtractionWeaponSkillGrantHpDrainTurn()
	{
		// At 0 turns there is nothing to count down.
		if( weaponSkillGrantHpDrain.turn <= 0 )
		{
			return;
		}
		
		weaponSkillGrantHpDrain.turn--;

		// Expiry zeroes point as well as turn.
		if( weaponSkillGrantHpDrain.turn <= 0 )
		{
			weaponSkillGrantHpDrain.turn = 0;
			weaponSkillGrantHpDrain.point = 0;
		}
	}
	
	public int getWeaponSkillGrantHpDrainPoint()
	{
		int point = 0;

		//ターンが0の場合は計算しない
		if( weaponSkillGrantHpDrain.turn <= 0 )
		{
			// No drain is reported once turns run out, even if a point is stored.
			return 0;
		}
		
		//0以上の場合は、残りターンも%も有効として数値を返す
		if( weaponSkillGrantHpDrain.turn > 0 )
		{
			point = weaponSkillGrantHpDrain.point;
		}
		
		return point;
	}
	
	/// <summary>
	/// 「入力された整数」をそのまま保管し、取得時に「整数/100」の割合として返す。
	/// </summary>
	/// <param name="_point"></param>
	public void setWeaponSkillCoefficientBadAddPoint( int _point )
	{
		// Stored as a raw integer and turned into a fraction only when read.
		weaponSkillCoefficientBadAddPoint = _point;
	}
	
	public float getWeaponSkillCoefficientBadAddPoint()
	{
		float point = 0.0f;

		// Zero or negative values read as 0.0f; otherwise division by 100.0f is done in float, so
		// 25 gives 0.25 rather than integer 0.
		if( weaponSkillCoefficientBadAddPoint <= 0 )
		{
			return 0.0f;
		}
		
		//割合を出しておく
		point = weaponSkillCoefficientBadAddPoint/100.0f;
		return point;
	}
	
	private void clearWeaponSkillCoefficientBadAddPoint()
	{
		weaponSkillCoefficientBadAddPoint = 0;
	}
	
	/// <summary>
	/// 回復スキル決着防止
	/// </summary>
	/// <returns><c>true</c>, if skill heal resistance was actioned, <c>false</c> otherwise.</returns>
	public bool checkActionSkillAndySinEngraved()
	{
		if( actionSKillAndySinEngraved == true ){
			return true;
		}
		return false;
	}
	
	public void setActionSkillAndySinEngraved()
	{
		// Sets the flag and refreshes the icon; clearActionSkillAndySinEngraved reverses both.
		actionSKillAndySinEngraved = true;
		updateActionSKillParamUpIcon();
	}
	
	public void clearActionSkillAndySinEngraved()
	{
		actionSKillAndySinEngraved = false;
		updateActionSKillParamUpIcon();
	}

	/// <summary>
	/// (スキル)永続効果スキル不可設定
	/// </summary>
	public void setActionSkillPermanentSkillSealed()
	{
		// Sets the flag and refreshes the icon so the sealed state shows.
		actionSkillPermanentSkillSealed = true;
		updateActionSKillParamUpIcon();
	}
	
	/// <summary>
	/// (スキル)攻撃力半減 設定
	/// </summary>
	public void setAbilityAttackHalf()
	{
		// Sets the flag and refreshes the icon.
		abilityAttackHalf = true;
		updateActionSKillParamUpIcon();
	}
	
	/// <summary>
	/// スキル パリィ回数 設定
	/// </summary>
	/// <param name="_val"></param>
	public void setParryNum( int _val )
	{
		// Keeps the larger parry count, but refreshes the icon even when nothing changed.
		if( actionParamParryNum < _val )
		{
			actionParamParryNum = _val;
		}
		updateActionSKillParamUpIcon();
	}

	public void subtractionParryNum()
	{
		if( actionParamParryNum <= 0 )
		{
			return;
		}
		
		// Each call uses one parry and refreshes the icon, stopping at 0.
		actionParamParryNum--;
		
		if( actionParamParryNum <= 0 )
		{
			actionParamParryNum = 0;
		}
		updateActionSKillParamUpIcon();
	}
	
	/// <summary>
	/// スキル 被ダメージダウンアタック(ターン指定) 設定
	/// </summary>
	/// <param name="_turn"></param>
	/// <param name="_point"></param>
	public void setActionSkillDefenseUpAttackAllTurn( int _turn, int _point )
	{
		// Both values are overwritten; getActionSkillDefenseUpAttackAllTurnPoint reports point
		// only while turn is positive.
		actionParamUpDefAttackAllTurn.turn = _turn;
		actionParamUpDefAttackAllTurn.point = _point;
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}
	
	public int getActionSkillDefenseUpAttackAllTurnPoint()
	{
		if( actionParamUpDefAttackAllTurn.turn <= 0 )
		{
			return 0;
		}
		
		return actionParamUpDefAttackAllTurn.point;
	}
	
	public void subtractionActionSkillDefenseUpAttackAllTurn()
	{
		// An expired effect needs no countdown and gets no refresh.
		if( actionParamUpDefAttackAllTurn.turn <= 0 )
		{
			return;
		}
		
		//減算
		actionParamUpDefAttackAllTurn.turn--;
		
		//残りターンがゼロ以下の場合は、クリア処理を行う
		if( actionParamUpDefAttackAllTurn.turn <= 0 )
		{
			// Reaching 0 turns zeroes the point and switches the icon and effect off.
			actionParamUpDefAttackAllTurn.turn = 0;
			actionParamUpDefAttackAllTurn.point = 0;
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(false);
		}
	}
	
	public void clearActionSkillDefenseUpAttackAllTurn()
	{
		// Already expired, so there is nothing to clear or refresh.
		if( actionParamUpDefAttackAllTurn.turn <= 0 )
		{
			return;
		}
		
		actionParamUpDefAttackAllTurn.turn = 0;
		actionParamUpDefAttackAllTurn.point = 0;
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}
	
	/// <summary>
	/// ステータス異常 攻撃力アップ(全体)スキル封印 設定
	/// これは条件発動で他のスキルの条件的にcheckが面倒なので、
	/// スキル発動時にクリアする)
	/// </summary>
	/// <param name="_val"></param>
	public void setActionSkillStatusAttackUpSkillSealed( int _val )
	{
		// Keeps the larger value; icon and effect are refreshed even when it did not change.
		if( actionParamStatusUpAtkSkillSealed < _val )
		{
			actionParamStatusUpAtkSkillSealed = _val;
		}
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}
	
	/// <summary>
	/// スキル 武器攻撃力アップ(ターン指定) 設定
	/// </summary>
	/// <param name="_turn"></param>
	/// <param name="_point"></param>
	public void setActionSkillWeaponAttackUpTurn( int _turn, int _point )
	{
		// Both values are overwritten; the point is reported only while turn is positive.
		actionParamUpWeaponAttackUpTurn.turn = _turn;
		actionParamUpWeaponAttackUpTurn.point = _point;
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(true);
	}
		
	public void subtractionActionSkillWeaponAttackUpTurn()
	{
		if( actionParamUpWeaponAttackUpTurn.turn <= 0 )
		{
			return;
		}
		
		//減算
		actionParamUpWeaponAttackUpTurn.turn--;
		
		//残りターンがゼロ以下の場合は、クリア処理を行う
		if( actionParamUpWeaponAttackUpTurn.turn <= 0 )
		{
			// Expiry zeroes the point as well so getters return 0.
			actionParamUpWeaponAttackUpTurn.turn = 0;
			actionParamUpWeaponAttackUpTurn.point = 0;
			updateActionSKillParamUpIcon();
			updateActiveParamUpEffect(false);
		}
	}

	public void clearActionSkillWeaponAttackUpTurn()
	{
		if( actionParamUpWeaponAttackUpTurn.turn <= 0 )
		{
			// Already expired, so clearing skips the refresh calls.
			return;
		}
		
		actionParamUpWeaponAttackUpTurn.turn = 0;
		actionParamUpWeaponAttackUpTurn.point = 0;
		
		updateActionSKillParamUpIcon();
		updateActiveParamUpEffect(false);
	}
	
	/// <summary>
	/// スキル武器攻撃力UP値取得API
	/// </summary>
	/// <returns></returns>
	public int getActionSkillWeaponAttackUpTurnPoint()
	{
		if( actionParamUpWeaponAttackUpTurn.turn <= 0 )
		{
			return 0;
		}
		
		return actionParamUpWeaponAttackUpTurn.point;
	}
	
	/// <summary>
	/// 武器攻撃力アップスキルの攻撃力値を返すAPI
	/// </summary>
	/// <returns>The action skill weapon attack up.</returns>
	public int getActionSkillWeaponAttackUp()
	{
		// Goes through the turn-checked getter, so it returns 0 once the effect has expired.
		int	value = getActionSkillWeaponAttackUpTurnPoint();
		return value;
	}
	
	/// <summary>
	/// 指定したターンだけ、リジェネアップ
	/// </summary>
	/// <param name="_turn">残りターン数</param>
	/// <param name="_point">付与点数</param>
	public void setActionSkillRegenerationGrantTurn( int _turn, int _point )
	{
		//付与ターン更新
		actionSkillRegenerationGrantTurn.turn = _turn;
		// Overwrites both values; only the active effect is refreshed, passed false, and the icon
		// is left alone.
		actionSkillRegenerationGrantTurn.point = _point;
		
		updateActiveParamUpEffect(false);
	}
	
	public void subtractionActionSkillRegenerationGrantTurn()
	{
		if( actionSkillRegenerationGrantTurn.turn <= 0 )
		{
			// An expired regeneration needs no countdown.
			return;
		}
		
		//ターン数アップデート
		actionSkillRegenerationGrantTurn.turn--;
		
		//残りターン数がなくなったときは処理のクリアを行う
		if( actionSkillRegenerationGrantTurn.turn <= 0 )
		{
			// On expiry both fields are zeroed before the effect refresh.
			actionSkillRegenerationGrantTurn.turn = 0;
			actionSkillRegenerationGrantTurn.point = 0;
			updateActiveParamUpEffect(false);
		}
	}
}
