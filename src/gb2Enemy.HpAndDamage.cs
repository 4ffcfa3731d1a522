/*
 * Tracks an enemy's HP and drives its HP gauge and status-icon display. The setup methods find
 * child objects under enemyPrefab, keep references to them and hide them. A battle flow that runs
 * them first then shows parts again through initRevival, initCall, initTransform or setSaveState.
 * Damage builds up in totalDamage apart from hp, while setHpGaugeDamage lowers only the shown
 * hpGauge. damageHit later subtracts the pending total from hp. hpGaugeAnim,
 * appearanceHpGaugeAnim, damageFadeOutAnime and updateTotalDamageCountUp advance one step per
 * call, using Time.deltaTime or frame counts. Each method that changes HP ends by calling
 * checkDangerMode, except damageHit when the enemy is defeated.
 */
using UnityEngine;

public partial class gb2Enemy {

	//----------------------
	// ヘルスゲージ用
	//----------------------
	private void setHpGauge()
	{
		// The required children found in this method are read with .gameObject straight away, so
		// the prefab must contain every one of them or a NullReferenceException is thrown. The
		// optional ones below are null-checked, and their fields are left unassigned when the
		// child is missing.
		hpGaugeObj = enemyPrefab.transform.FindChild("EnemyHpGauge").gameObject;
		hpGaugeObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		// The whole gauge starts hidden; initRevival, initTransform and setSaveState turn it on,
		// while initCall keeps it off.
		hpGaugeObj.SetActive(false);
		enemyAttributeIconObj = hpGaugeObj.transform.FindChild("AttributeBg").gameObject;
		enemyAttributeIconSprite = enemyAttributeIconObj.GetComponent<UISprite>();
		
		enemySubAttributeIconObj = hpGaugeObj.transform.FindChild("SubAttributeBg").gameObject;
		enemySubAttributeIconSprite = enemySubAttributeIconObj.GetComponent<UISprite>();
		// Both attribute values are cast to int and passed with their two sprites, so the icons
		// are set once here from the enemy's attribute and sub attribute.
		MonsterManager.SetAttributeSprite( (int)attribute , enemyAttributeIconSprite , (int)subAttribute , enemySubAttributeIconSprite );
		Transform attrFrameTransform = hpGaugeObj.transform.FindChild( "AttributeFrame" );
		if( attrFrameTransform != null ){
			enemyAttributeIconFrameObj = attrFrameTransform.gameObject;
			// The attribute frame is hidden whenever a sub attribute is set, and left as the
			// prefab has it when the sub attribute is ATTRIBUTE_NONE.
			if( subAttribute != monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE ){
				enemyAttributeIconFrameObj.SetActive(false);
			}
		}
		
		enemyHpBarObj = hpGaugeObj.transform.FindChild("EnemyHpBar").gameObject;
		enemyHpBarSprite = enemyHpBarObj.GetComponent<UISprite>();
		
		enemyHpFrameObj = hpGaugeObj.transform.FindChild("EnemyHpFrame").gameObject;
		
		Transform hpFrameFrontTransform = hpGaugeObj.transform.FindChild( "EnemyHpFrameFront" );
		if( hpFrameFrontTransform != null ){
			enemyHpFrameFrontObj = hpFrameFrontTransform.gameObject;
		}
		
		// Unlike its neighbours, this child is searched under enemyHpFrameObj, not under
		// hpGaugeObj.
		Transform hpFrontBgTransform = enemyHpFrameObj.transform.FindChild( "EnemyHpFrameBG" );
		if( hpFrontBgTransform != null ){
			enemyHpFrameBgObj = hpFrontBgTransform.gameObject;
		}
		
		// 攻撃ターン数
		enemyAttackTurnLabel = hpGaugeObj.transform.FindChild("AttackTurnNum").gameObject;
		// The attack-turn label is shown again by the init methods, by setSaveState and by
		// appearanceHpGaugeAnim.
		enemyAttackTurnLabel.SetActive(false);
		
		// 攻撃力アップ状態表示
		atkUpIconObject = hpGaugeObj.transform.FindChild("AtkUpIcon").gameObject;
		atkUpIconObject.SetActive(false);
		
		// 防御力アップ状態表示
		defUpIconObject = hpGaugeObj.transform.FindChild("DefUpIcon").gameObject;
		defUpIconObject.SetActive(false);

		//カウント防御ダウン状態表示
		countDefUpIconObject = hpGaugeObj.transform.FindChild("CountDefUpIcon").gameObject;
		// Each counted status icon needs both an "iconImage" child with a UISprite and a
		// "numLanel" child with a UILabel, spelled exactly so, because neither lookup is
		// null-checked.
		countDefUpIconSprite = countDefUpIconObject.transform.FindChild("iconImage").gameObject.GetComponent<UISprite>();
		countDefUpIconLabel = countDefUpIconObject.transform.FindChild("numLanel").gameObject.GetComponent<UILabel>();
		countDefUpIconObject.SetActive(false);

		//属性カウント防御ダウン状態表示
		countAttributeDefUpIconObject = hpGaugeObj.transform.FindChild("AttributeCountDefUpIcon").gameObject;
		countAttributeDefUpIconSprite = countAttributeDefUpIconObject.transform.FindChild("iconImage").gameObject.GetComponent<UISprite>();
		countAttributeDefUpIconLabel = countAttributeDefUpIconObject.transform.FindChild("numLanel").gameObject.GetComponent<UILabel>();
		countAttributeDefUpIconObject.SetActive(false);

		//種族カウント防御ダウン状態表示
		countTribeDefUpIconObject = hpGaugeObj.transform.FindChild("TribeCountDefUpIcon").gameObject;
		countTribeDefUpIconSprite = countTribeDefUpIconObject.transform.FindChild("iconImage").gameObject.GetComponent<UISprite>();
		countTribeDefUpIconLabel = countTribeDefUpIconObject.transform.FindChild("numLanel").gameObject.GetComponent<UILabel>();
		countTribeDefUpIconObject.SetActive(false);

		//cb防御ダウン状態表示
		comboGuardIconObject = hpGaugeObj.transform.FindChild("ComboGuardIcon").gameObject;
		comboGuardIconSprite = comboGuardIconObject.transform.FindChild("iconImage").gameObject.GetComponent<UISprite>();
		comboGuardIconLabel = comboGuardIconObject.transform.FindChild("numLanel").gameObject.GetComponent<UILabel>();
		comboGuardIconObject.SetActive(false);
		
		// 与ダメージダウン状態表示
		damageIconObject = hpGaugeObj.transform.FindChild("DamageIcon").gameObject;
		damageIconObject.SetActive(false);
		
		// 攻撃力ダウン状態表示
		atkDownIconObject = hpGaugeObj.transform.FindChild("AtkDownIcon").gameObject;
		atkDownIconObject.SetActive(false);
		
		// 守備力ダウン状態表示
		defDownIconObject = hpGaugeObj.transform.FindChild("DefDownIcon").gameObject;
		defDownIconObject.SetActive(false);
		
		// 怒り状態表示
		angerIconObject = hpGaugeObj.transform.FindChild("BossAnger").gameObject;
		angerIconObject.SetActive(false);
		
		// 行動封印状態表示
		actionSkillSinMarkIconObject = hpGaugeObj.transform.FindChild("SkillIconSinMarkIcon").gameObject;
		actionSkillSinMarkIconObject.SetActive(false);
		
		// 行動封印状態表示
		actionSkillAndyMarkIconObject = hpGaugeObj.transform.FindChild("SkillIconAndyMarkIcon").gameObject;
		actionSkillAndyMarkIconObject.SetActive(false);
		
		// 遅延防御状態表示
		delayGuardIconObject = hpGaugeObj.transform.FindChild("DelayGuardIcon").gameObject;
		delayGuardIconObject.SetActive(false);
		
		// 攻撃された時防御状態表示
		attackGuardIconObject = hpGaugeObj.transform.FindChild("AttackGuardIcon").gameObject;
		attackGuardIconObject.SetActive(false);
		
		// ExtraDebuff状態表示
		m_extraDebuffIconObject = hpGaugeObj.transform.FindChild("ExtraDebuffIcon").gameObject;
		m_extraDebuffIconObject.SetActive(false);
		
		// From here on, each icon is optional: when the child is absent its field is not assigned
		// here.
		Transform resistDeathTransform = hpGaugeObj.transform.FindChild( "ResistDeathIcon" );
		if( resistDeathTransform != null ){
			resistDeathIconObject = resistDeathTransform.gameObject;
			if( resistDeathIconObject != null ){
				resistDeathIconObject.SetActive(false);
			}
		}
		
		Transform resistRatioDamageTransform = hpGaugeObj.transform.FindChild( "ResistRatioDamageIcon" );
		if( resistRatioDamageTransform != null ){
			resistRatioDamageIconObject = resistRatioDamageTransform.gameObject;
			if( resistRatioDamageIconObject != null ){
				resistRatioDamageIconObject.SetActive(false);
			}
		}
		
		Transform counterAttackTransform = hpGaugeObj.transform.FindChild( "CounterAttackIcon" );
		if( counterAttackTransform != null ){
			counterAttackIconObject = counterAttackTransform.gameObject;
			if( counterAttackIconObject != null ){
				counterAttackIconObject.SetActive(false);
			}
		}
		
		Transform trapDamageTransform = hpGaugeObj.transform.FindChild( "TrapDamageIcon" );
		if( trapDamageTransform != null ){
			trapDamageIconObject = trapDamageTransform.gameObject;
			if( trapDamageIconObject != null ){
				trapDamageIconObject.SetActive(false);
			}
		}

		Transform healProtection = hpGaugeObj.transform.FindChild("HealProtectionIcon");
		if (healProtection != null) {
			healProtectIconObject = healProtection.gameObject;
			if (healProtectIconObject != null) {
				healProtectIconObject.SetActive (false);
			}
		}

		Transform burnDamage = hpGaugeObj.transform.FindChild("BurnDamageIcon");
		if (burnDamage != null) {
			burnDamageIconObject = burnDamage.gameObject;
			if (burnDamageIconObject != null) {
				burnDamageIconObject.SetActive (false);
			}
		}

		Transform poisonDamage = hpGaugeObj.transform.FindChild("PoisonDamageIcon");
		if (poisonDamage != null) {
			poisonDamageIconObject = poisonDamage.gameObject;
			if (poisonDamageIconObject != null) {
				poisonDamageIconObject.SetActive (false);
			}
		}

		//ターン継続cb防御状態表示
		Transform comboBarrier = hpGaugeObj.transform.FindChild("ComboBarrierIcon");
		if( comboBarrier != null ){
			comboBarrierIconObject = comboBarrier.gameObject;
			
			if( comboBarrierIconObject != null ){
				// Once ComboBarrierIcon exists, its iconImage and numLanel children are still
				// required, as with the counted icons above.
				comboBarrierIconSprite = comboBarrierIconObject.transform.FindChild("iconImage").gameObject.GetComponent<UISprite>();
				comboBarrierIconLabel = comboBarrierIconObject.transform.FindChild("numLanel").gameObject.GetComponent<UILabel>();
				comboBarrierIconObject.SetActive(false);
			}
			
		}
		// AIdanger用のHPバー

		Transform AIdanger = hpGaugeObj.transform.FindChild("EnemyHpBar_Danger");
		// The AI danger bars and frames are optional; hpGaugeAnim updates each bar only when its
		// field is non-null.
		if (AIdanger != null)
		{
			aiDangerHpBarDangerObject = AIdanger.gameObject;
			if (aiDangerHpBarDangerObject != null)
				aiDangerHpBarDangerObject.SetActive(false);
		}
		Transform AIdangersurface = hpGaugeObj.transform.FindChild("EnemyHpBar_surface");
		if (AIdangersurface != null)
		{
			aiDangerHpBarSurfaceObject = AIdangersurface.gameObject;
			if (aiDangerHpBarSurfaceObject != null)
				aiDangerHpBarSurfaceObject.SetActive(false);
		}
		Transform aianger_frame1 = hpGaugeObj.transform.FindChild("AngerFrame_01");
		if (aianger_frame1 != null)
		{
			aiDangerFrame1Object = aianger_frame1.gameObject;
			if (aiDangerFrame1Object != null)
				aiDangerFrame1Object.SetActive(false);
		}
		Transform aianger_frame2 = hpGaugeObj.transform.FindChild("AngerFrame_02");
		if (aianger_frame2 != null)
		{
			aiDangerFrame2Object = aianger_frame2.gameObject;
			if (aiDangerFrame2Object != null)
				aiDangerFrame2Object.SetActive(false);
		}
		// The danger target is searched under enemyPrefab itself, not under the gauge.
		Transform aianger_target = enemyPrefab.transform.FindChild("Danger");
		if (aianger_target != null)
		{
			aiDangerTargetObject = aianger_target.gameObject;
			if (aiDangerTargetObject != null)
				aiDangerTargetObject.SetActive(false);
		}
	}


	public void setTotalDamage()
	{
		totalDamageObj = enemyPrefab.transform.FindChild("TotalEnemyDamageLabel").gameObject;
		// Alpha is reset to fully opaque and depth to 40 before hiding, which matches the state
		// damageFadeOutAnime leaves the label in when it finishes.
		totalDamageObj.GetComponent<UILabel>().alpha = 1.0f;
		totalDamageObj.GetComponent<UILabel>().depth = 40;
		totalDamageObj.SetActive(false);
	}
	public void setEnemyShadow()
	{
		enemyShadow = enemyPrefab.transform.FindChild("EnemyShadow").gameObject;
		
		// Scale 3 gives a shadow scale of 1.5 and scale 2 gives 1.3; any other value, including 1
		// or 0, gives 1.0.
		if( battleEnemyList.Scale == 3 ){
			enemyShadow.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}else if( battleEnemyList.Scale == 2 ){
			enemyShadow.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		}else{
			enemyShadow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		
		enemyShadow.SetActive(false);
	}
	
	/// <summary>
	/// enemyのトースト設定
	/// </summary>
	public void setEnemyUnitToast()
	{
		Transform transform = enemyPrefab.transform.FindChild( "UnitToastObject" );
		// unitToast is built in both branches, taking null when the child is missing, so the field
		// is never left unset by this method, while unitToastObj is assigned only when the child
		// is found.
		if( transform != null ){
			unitToastObj = transform.gameObject;
			unitToast = new gb2PlayerUnitToast( unitToastObj );
		}else{
			unitToast = new gb2PlayerUnitToast( null );
		}
	}
	public void setEnemyAttackUpEffect(GameObject _effectObj,GameObject _root)
	{
		// Each effect setter keeps the given object, reparents it under _root and hides it;
		// neither argument is null-checked.
		enemyAtkUpEffectObject = _effectObj;
		enemyAtkUpEffectObject.transform.parent = _root.transform;
		enemyAtkUpEffectObject.SetActive(false);
	}
	
	public void setEnemyCoreAttackEffect(GameObject _effectObj,GameObject _root)
	{
		enemyCoreAttackEffectObject = _effectObj;
		enemyCoreAttackEffectObject.transform.parent = _root.transform;
		enemyCoreAttackEffectObject.SetActive(false);
	}
	
	public void setEnemyCoreDefenseEffect(GameObject _effectObj,GameObject _root)
	{
		enemyCoreDefenseEffectObject = _effectObj;
		enemyCoreDefenseEffectObject.transform.parent = _root.transform;
		enemyCoreDefenseEffectObject.SetActive(false);
	}
	
	public void setEnemyCoreHealEffect(GameObject _effectObj,GameObject _root)
	{
		enemyCoreHealEffectObject = _effectObj;
		enemyCoreHealEffectObject.transform.parent = _root.transform;
		enemyCoreHealEffectObject.SetActive(false);
	}
		
	
	public void setEnemyAngryEffect(GameObject _effectObj,GameObject _root)
	{
		aiDangerEffect = _effectObj;
		aiDangerEffect.transform.parent = _root.transform;
		// The particle colour is changed only when a ParticleColorChange component is present,
		// using the enemy's attribute and ATTRIBUTE_NONE as the second attribute.
		if (aiDangerEffect.GetComponent<ParticleColorChange>() != null)
		{
			aiDangerEffect.GetComponent<ParticleColorChange>().changeColor(attribute, monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_NONE);
		}
		aiDangerEffect.SetActive(false);
	}
	public void setEnemyAngryClearEffect(GameObject _effectObj, GameObject _root)
	{
		aiDangerClearEffect = _effectObj;
		aiDangerClearEffect.transform.parent = _root.transform;
		aiDangerClearEffect.SetActive(false);
	}
	public void setEnemyTarget()
	{
		attackTargetObj = enemyPrefab.transform.FindChild("AttackTarget").gameObject;
		// The target marker spins about its local z axis to 720 degrees over 5 seconds, looping at
		// linear speed; the tween is set up before the object is hidden.
		iTween.RotateTo(attackTargetObj,iTween.Hash("z",720f,"time",5.0f,"delay",0.0f,"islocal",true,"looptype",iTween.LoopType.loop 	,"easetype",iTween.EaseType.linear));
		attackTargetObj.SetActive(false);
	}

	public void addAttackTurn( int _add, bool _addCount )
	{
		// attackTurnDelayCount grows by one per call with _addCount set, however large _add is.
		attackTurn += _add;
		if( _addCount == true ){
			attackTurnDelayCount++;
		}
		
		updateAttackTurn();
	}
	public void updateAttackTurn()
	{
		UILabel num = enemyAttackTurnLabel.GetComponent<UILabel>();
		num.text = attackTurn.ToString();

		// Only a count of exactly 1 starts the flash state with a count of 30. Any other count
		// stops flashing and resets the label colour to white at full alpha.
		if (attackTurn == 1) {
			attackTurnFlashFlag = true;
			attackTurnFlashChange = false;
			attackTurnFlashCount = 30;
		}
		else {
			attackTurnFlashFlag = false;
			attackTurnFlashChange = false;
			attackTurnFlashCount = 0;
			enemyAttackTurnLabel.GetComponent<UILabel> ().color = Util.convertColor (255.0f, 255.0f, 255.0f, 255.0f);
		}

	}
	public void hpGaugeAnim()
	{
		float value;
		
		// Example: hpGauge 10 of maxHp 1000 gives 0.01, which is raised to 0.02 so a living enemy
		// keeps a visible sliver; hpGauge 0 stays at 0.
		value = ( (float)hpGauge / (float)maxHp );
		
		if( ( hpGauge > 0 ) && ( value < 0.02f )){
			value = 0.02f;
		}
		
		// The bar moves toward the target by deltaTime × hpGuageSpeed per call and snaps when it
		// crosses it. At speed 1.5 and 60 fps that is 0.025 per frame, about 0.67 s for a full
		// bar. Reaching the target resets the speed to 1.5, undoing the 2.0 set by
		// setHpGaugeDamage for large hits.
		if( hpPresentValue > value ){
			hpPresentValue -= ( 1.0f * ( Time.deltaTime * hpGuageSpeed ) );
			
			if( hpPresentValue <= value ){
				hpPresentValue = value;
				hpGuageSpeed = 1.5f;
			}
			
			enemyHpBarVec.x = hpPresentValue;
			enemyHpBarObj.transform.localScale = enemyHpBarVec;
		}else	if( hpPresentValue < value ){
			hpPresentValue += ( 1.0f * ( Time.deltaTime * hpGuageSpeed ) );
			
			if( hpPresentValue >= value ){
				hpPresentValue = value;
				hpGuageSpeed = 1.5f;
			}
			
			enemyHpBarVec.x = hpPresentValue;
			enemyHpBarObj.transform.localScale = enemyHpBarVec;
		}
		// aiDangerGaugeDangerPercent is in 0–100 units while hpPresentValue is a 0–1 fraction,
		// hence the division. Example: a percent of 30 with the bar at 0.5 takes the else branch,
		// where the danger bar grows at a quarter of the bar speed up to
		// aiDangerGaugeDangerAnimeTargetPercent. At or below the threshold, the danger bar copies
		// the main bar's scale.
		if (aiDangerGauge)
		{
			if (aiDangerHpBarDangerObject != null)
			{
				if (aiDangerGaugeDangerPercent / 100.0f >= hpPresentValue)
				{
					aiDangerHpBarDangerObject.transform.localScale = enemyHpBarVec;
					aiDangerGaugeDangerAnimePercent = enemyHpBarVec.x;
				}
				else
				{
					aiDangerGaugeDangerAnimePercent += (1.0f * (Time.deltaTime * (hpGuageSpeed / 4.0f)));
					if (aiDangerGaugeDangerAnimePercent >= aiDangerGaugeDangerAnimeTargetPercent)
						aiDangerGaugeDangerAnimePercent = aiDangerGaugeDangerAnimeTargetPercent;
					aiDangerGaugeDangerBaseVec.x = aiDangerGaugeDangerAnimePercent;
					aiDangerHpBarDangerObject.transform.localScale = aiDangerGaugeDangerBaseVec;
				}
			}
			if (aiDangerHpBarSurfaceObject != null)
			{
				// The surface bar follows the main bar once it is at or below the surface
				// threshold, and otherwise shows its stored base scale.
				if (aiDangerGaugeSurfacePercent / 100.0f >= hpPresentValue)
				{
					aiDangerHpBarSurfaceObject.transform.localScale = enemyHpBarVec;
				}
				else
				{
					aiDangerHpBarSurfaceObject.transform.localScale = aiDangerGaugeSurfaceBaseVec;
				}
			}
		}
	}
	/// <summary>
	/// ﾍﾙｽﾊﾞｰにﾀﾞﾒｰｼﾞを反映
	/// </summary>
	public void setHpGaugeDamage( int _damage , bool _weak , bool _damageInvalid, int _minHp = 0 )
	{	
		// Only the shown hpGauge changes here; hp itself is changed by damageHit. The clamps run
		// in order: clamp at 0, then raise to 1 under immortality, then raise to _minHp. Example:
		// hpGauge 500, damage 480 and _minHp 50 give 50.
		hpGauge -= _damage;
		
		if(hpGauge < 0)
		{
			hpGauge = 0;
		}
		
		if( ( checkImmortality() == true ) && ( hpGauge <= 0 ) ){
			hpGauge = 1;
		}
		
		if (_minHp > 0)
		{
			if (_minHp > hpGauge)
			{
				hpGauge = _minHp;
			}
		}
		
		// This compares the raw damage with maxHp, not with the remaining HP, so only a hit of at
		// least a full bar raises the gauge speed to 2.0.
		if (maxHp <= _damage)
		{
			hpGuageSpeed = 2.0f;
		}
		
		// The damage animation is skipped while guarding or when the damage is marked invalid; the
		// HP change above applies either way.
		if( ( guardFlag == false ) && ( _damageInvalid == false ) )
		{
			// バトルアニメ：ダメージ
			if( _weak == true ){
				setAnime(_ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_DAMAGE_WEAK);
			}else{
				setAnime(_ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_DAMAGE);
			}
		}
		
		checkDangerMode(false);
	}

	/// <summary>
	/// HP回復
	/// </summary>
	public void hpRecover(int _recover)
	{
		// Recovery first cancels pending damage. Example with hp 800 and totalDamage 300:
		// recovering 200 leaves hp 800, totalDamage 100 and hpGauge 700. Recovering 500 clears
		// totalDamage, raises hp by the 200 left over, and runs checkHpMaxOver.
		if(totalDamage > 0)
		{
			if(totalDamage >= _recover)
			{
				totalDamage = totalDamage - _recover;
				if(totalDamage <= 0)
				{
					totalDamage = 0;
				}
			}
			else
			{
				hp = hp + ( _recover - (int)totalDamage );
				totalDamage = 0;
				checkHpMaxOver();
			}
			
			// hpGauge is rebuilt from hp minus the remaining pending damage, replacing whatever
			// earlier setHpGaugeDamage calls had left in it.
			hpGauge = hp - (int)totalDamage;

			if(hpGauge < 0)
			{
				hpGauge = 0;
			}
		}
		else
		{
			// With no pending damage, all of the recovery goes to hp, and checkHpMaxOver runs
			// before the gauge copies it.
			hp = hp + _recover;
			checkHpMaxOver();
			hpGauge = hp;
		}
		
		checkDangerMode(false);
	}
	
	/// <summary>
	/// ダメージ量フェードアウト設定
	/// </summary>
	public void setFadeOutDamage()
	{
		// damageFadeOutAnime does nothing until this counter is set above zero.
		fadeOutDamageCnt = _ENEMY_DAMAGE_FADE_COUNT;
	}
	
	/// <summary>
	/// ダメージ量フェードアウト
	/// </summary>
	public void damageFadeOutAnime()
	{
		if(fadeOutDamageCnt <= 0)
		{
			return;
		}
		if (totalDamageObj == null)
			return;
		
		// Each step lowers alpha by 0.0125, so a full fade from 1 takes 80 steps; a counter above
		// _ENEMY_DAMAGE_FADE_COUNT waits without fading.
		if(fadeOutDamageCnt <= _ENEMY_DAMAGE_FADE_COUNT)
		{
			totalDamageObj.GetComponent<UILabel>().alpha -= 0.0125f;
			if(totalDamageObj.GetComponent<UILabel>().alpha < 0 )
			{
				totalDamageObj.GetComponent<UILabel>().alpha = 0;
			}
		}
		fadeOutDamageCnt--;
		
		// When the count ends, the count-up values are cleared and the label is hidden at full
		// alpha, ready for the next damage display.
		if(fadeOutDamageCnt <= 0)
		{
			totalDamageCountUpTarget = 0;
			totalDamageCountUp = 0;
			totalDamageObj.GetComponent<UILabel>().alpha = 1.0f;
			totalDamageObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// ダメージ量カウントアップ更新
	/// </summary>
	public void updateTotalDamageCountUp()
	{
		if( totalDamageCountUpTarget > totalDamageCountUp )
		{
			// The step is proportional to the target, so any total reaches its target in about 0.4
			// s. Example: a target of 1000 at 60 fps adds about 41.7 per frame. The label is
			// written only while it is still below the target.
			float add = (float)totalDamageCountUpTarget * Time.deltaTime * 2.5f;
			
			totalDamageCountUp = totalDamageCountUp + add;
			
			if(totalDamageCountUpTarget < totalDamageCountUp)
			{
				totalDamageCountUp = totalDamageCountUpTarget;
			}
			
			// Values up to 1.0 show "1", so the first frames never show 0.
			if(totalDamageCountUp <= 1.0f)
			{
				totalDamageObj.GetComponent<UILabel>().text = "1";
			}
			else
			{
				totalDamageObj.GetComponent<UILabel>().text = ((int)totalDamageCountUp).ToString();
			}
		}
	}
	
	/// <summary>
	/// 反撃用のダメージ値設定（実処理はフェーズ終了後）
	/// </summary>
	public void setCounterDamage( int _damage , int _target)
	{
		// Counter damage adds up across calls until it is processed; a _target of -1 keeps the
		// previous attackUnitIndex.
		aiBeforeTurnDamage += _damage;
		
		counterFlag = true;
		
		if(_target != -1)
		{
			attackUnitIndex = _target;
		}
	}
	/// <summary>
	/// ダメージ量を反映する
	/// </summary>
	public bool damageHit( bool _endure , int _minHp = 0)
	{
		// Pending damage is committed to hp and clamped at 0. The floor of 1 and the _minHp floor
		// apply only when enduring or immortal, whereas setHpGaugeDamage applies _minHp at all
		// times.
		hp = hp - (int)totalDamage;
		
		if(hp <= 0)
		{
			hp = 0;
		}
		
		if( ( _endure == true ) || ( checkImmortality() == true ) )
		{
			if(hp <= 0)
			{
				hp = 1;
			}
			if (_minHp > 0)
			{
				if (_minHp > hp)
				{
					hp = _minHp;
				}
			}
		}
		// Pending and simulated damage are cleared and the gauge is synced to hp, so repeat calls
		// do not subtract the same damage twice.
		totalDamage = 0;
		simulateDamage = 0f;
		
		hpGauge = hp;
		
		// true means the enemy is defeated; in that case checkDangerMode is not called.
		if(hp <= 0)
		{
			return true;
		}
		
		checkDangerMode(false);
		
		return false;
	}
	
	/// <summary>
	/// HP瀕死チェック
	/// </summary>
	public bool checkDying( int _border )
	{
		// Returns true only when the predicted HP after pending damage is above 0% and at or below
		// _border percent. Example: hp 1000, totalDamage 850, maxHp 1000 gives 15, which is true
		// for a border of 20. The cast truncates, so 5 HP of 1000 counts as 0% and returns false.
		if(hp <= 0)
		{
			return false;
		}
		
		int percent = (int)( ( hp - totalDamage ) * 100f / maxHp );
		
		if( percent <= 0)
		{
			return false;
		}
		
		if(percent <= _border)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// ダメージ量を反映したスキル死亡瀕死チェック(戻り値 どちらかの条件を満たしているなら true）
	/// </summary>
	public bool checkSkillDeathDying( int _border )
	{
		// Because getTotalDamageHp clamps at 0, a predicted death gives 0% and returns true for
		// any border of 0 or more.
		int percent = (int)( getTotalDamageHp() * 100f / maxHp );
		
		if(percent <= _border)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// 実際に反映された時のＨＰを取得する
	/// </summary>
	public int getTotalDamageHp()
	{
		int			returnHp = 0;
		
		returnHp = hp - (int)totalDamage;
		
		// Immortality is checked before the clamp, so an immortal enemy is predicted at 1 HP,
		// never 0.
		if( ( checkImmortality() == true ) && ( returnHp <= 0 ) ){
			returnHp = 1;
		}
		
		if( returnHp <= 0 ){
			returnHp = 0;
		}
		
		return returnHp;
	}
	
	/// <summary>
	/// 強制ＨＰ回復
	/// </summary>
	public void setRevivalHp(int _percent)
	{
		int setPer = _percent;
		// A percent of 0 or less means a full restore.
		if(setPer <= 0)
		{
			setPer = 100;
		}
		// Example: maxHp 1234 at 50 gives (int)617.0 = 617; checkHpMaxOver runs after.
		hp = (int)( maxHp * ( setPer / 100.0f ) );
		
		checkHpMaxOver();
		
		hpGauge = hp;
		
		checkDangerMode(false);
	}
	/// <summary>
	/// 蘇生時・残存身
	/// </summary>
	public void initRevival( int _hpPercent)
	{
		setRevivalHp(_hpPercent);
		
		float value;
		
		// The bar is snapped to the new HP rather than animated, with the same 0.02 minimum as
		// hpGaugeAnim. hpPresentValue is not updated here, so the next hpGaugeAnim call moves the
		// bar from its old value.
		value = ( (float)hpGauge / (float)maxHp ); 
		
		if( ( hpGauge > 0 ) && ( value < 0.02f )){
			value = 0.02f;
		}

		enemyHpBarSprite.fillAmount = 1;
		enemyHpBarVec.x = value;
		enemyHpBarObj.transform.localScale = enemyHpBarVec;
		
		enemyThumTex.GetComponent<UITexture>().alpha = 1.0f;
		
		// Drops and escape state are cleared, and reviveFlag is set, which setSaveState and
		// setAgainState read to clear drops again.
		dropMonster = 0;
		dropMana = 0;
		dropExp = 0;
		
		escapeFlag = false;
		escapeTurn = 0;
		
		simulateDead = false;
		
		turnNotAttackFlag = true;
		
		reviveFlag = true;
		
		enemyThumTex.SetActive(true);
		hpGaugeObj.SetActive(true);
		enemyHpBarObj.SetActive(true);
		enemyHpFrameObj.SetActive(true);
		// The front frame and frame background are optional in setHpGauge, so they are
		// null-checked here.
		if( enemyHpFrameFrontObj != null ){
			enemyHpFrameFrontObj.SetActive(true);
		}
		if( enemyHpFrameBgObj != null ){
			enemyHpFrameBgObj.SetActive(true);
		}
		
		enemyAttributeIconObj.SetActive(true);
		
		enemySubAttributeIconObj.SetActive(true);
		
		enemyShadow.SetActive(true);
		enemyAttackTurnLabel.SetActive(true);
		setActiveBreakInfoObject( true );
		setAnime(_ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_IDLE);
		
		state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
	}
	/// <summary>
	/// 初期化(呼び出し)
	/// </summary>
	public void initCall()
	{
		// A called enemy starts with its gauge hidden and the APPEAR animation. The state is set
		// to APPEARANCE, and callFlag marks it for drop clearing in setSaveState and
		// setAgainState.
		enemyHpBarSprite.fillAmount = 0;
		enemyHpBarVec.x = 1;
		enemyHpBarObj.transform.localScale = enemyHpBarVec;
		
		enemyThumTex.GetComponent<UITexture>().alpha = 1.0f;
		
		dropMonster = 0;
		dropMana = 0;
		dropExp = 0;
		
		simulateDead = false;
		
		turnNotAttackFlag = true;
		
		callFlag = true;
		
		enemyThumTex.SetActive(true);
		hpGaugeObj.SetActive(false);
		enemyHpBarObj.SetActive(false);
		enemyHpFrameObj.SetActive(false);
		if( enemyHpFrameFrontObj != null ){
			enemyHpFrameFrontObj.SetActive(false);
		}
		if( enemyHpFrameBgObj != null ){
			enemyHpFrameBgObj.SetActive(false);
		}
		enemyAttributeIconObj.SetActive(false);
		
		enemySubAttributeIconObj.SetActive(false);
		
		enemyShadow.SetActive(false);
		enemyAttackTurnLabel.SetActive(true);
		setActiveBreakInfoObject( false );
		setAnime(_ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_APPEAR);
		
		state = _ENEMY_STATE._ENEMY_STATE_APPEARANCE;
	}
	
	
	/// <summary>
	/// 初期化(変身)
	/// </summary>
	public void initTransform( int _hpPercent)
	{
		// Same HP and bar setup as initRevival, but drops and escape state are kept, and the
		// transform flags are set instead of reviveFlag.
		setRevivalHp(_hpPercent);
		
		float value;
		
		value = ( (float)hpGauge / (float)maxHp ); 
		
		if( ( hpGauge > 0 ) && ( value < 0.02f )){
			value = 0.02f;
		}
		
		enemyHpBarSprite.fillAmount = 1;
		enemyHpBarVec.x = value;
		enemyHpBarObj.transform.localScale = enemyHpBarVec;
		
		enemyThumTex.GetComponent<UITexture>().alpha = 1.0f;
		
		simulateDead = false;
		
		turnNotAttackFlag = true;
		turnTransformFlag = true;
		turnTransformActionFlag = false;
		
		enemyThumTex.SetActive(true);
		hpGaugeObj.SetActive(true);
		enemyHpBarObj.SetActive(true);
		enemyHpFrameObj.SetActive(true);
		if( enemyHpFrameFrontObj != null ){
			enemyHpFrameFrontObj.SetActive(true);
		}
		if( enemyHpFrameBgObj != null ){
			enemyHpFrameBgObj.SetActive(true);
		}
		enemyAttributeIconObj.SetActive(true);
		
		enemySubAttributeIconObj.SetActive(true);
		
		enemyShadow.SetActive(true);
		enemyAttackTurnLabel.SetActive(true);
		setActiveBreakInfoObject( true );
		setAnime(_ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_IDLE);
		
		state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
	}
	
	/// <summary>
	/// バトル開始時のHPゲージアニメ
	/// </summary>
	private void appearanceHpGaugeAnim()
	{
		// Runs only in the APPEARANCE_HP_ANIM state. The bar is snapped to the HP fraction, and
		// since enemyHpBarVec.x was just set to value, the inner branch is taken on the same call.
		if( state == _ENEMY_STATE._ENEMY_STATE_APPEARANCE_HP_ANIM )
		{
			float value;
			value = ( (float)hpGauge / (float)maxHp ); 
			
			hpPresentValue = value;
			enemyHpBarVec.x = value;
			enemyHpBarObj.transform.localScale = enemyHpBarVec;
			
			if(value <= enemyHpBarVec.x)
			{
				enemyThumTex.GetComponent<UITexture>().alpha = 1.0f;
				enemyAttackTurnLabel.SetActive(true);
				checkDangerMode(true);
				// The danger intro runs only when the AI data lists dangers, the danger gauge is
				// on and the target object exists. If the HP fraction is already at or under the
				// target percent, the enemy goes straight to NORMAL; otherwise aiDangerTime starts
				// at 1.0 and the state moves on to the danger animation.
				if (aiData.Dangers.Length > 0 && aiDangerGauge)
				{
					if (aiDangerTargetObject != null)
					{
						if (hpPresentValue <= aiDangerGaugeDangerAnimeTargetPercent)
						{
							state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
						}
						else
						{
							aiDangerTime = 1.0f;
							state = _ENEMY_STATE._ENEMY_STATE_APPEARANCE_DANGER_HP_ANIME;
						}
					}
					else
					{
						state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
					}
				}
				else
				{
					state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
				}
			}
		}
	}
	

	#region セーブデータ関連
	/// <summary>
	/// セーブ状態へ
	/// </summary>
	public void setSaveState()
	{
		// Restores the shown parts for a resumed battle. The bar scale is set to 1 before hpGauge
		// is synced to hp, and hpPresentValue is left as it was.
		enemyHpBarSprite.fillAmount = 1;
		enemyHpBarVec.x = 1;
		enemyHpBarObj.transform.localScale = enemyHpBarVec;
		
		enemyThumTex.GetComponent<UITexture>().alpha = 1.0f;
		
		enemyThumTex.SetActive(true);
		hpGaugeObj.SetActive(true);
		enemyHpBarObj.SetActive(true);
		enemyHpFrameObj.SetActive(true);
		if( enemyHpFrameFrontObj != null ){
			enemyHpFrameFrontObj.SetActive(true);
		}
		if( enemyHpFrameBgObj != null ){
			enemyHpFrameBgObj.SetActive(true);
		}
		enemyAttributeIconObj.SetActive(true);
		
		enemySubAttributeIconObj.SetActive(true);
		
		enemyShadow.SetActive(true);
		enemyAttackTurnLabel.SetActive(true);
		setActiveBreakInfoObject( true );
		updateAttackTurn();
		
		hpGauge = hp;
		
		checkDangerMode(false);
		
		//セーブ再開構成時
		if(reviveFlag)
		{
			//体力を残して復帰
			dropMonster = 0;
			dropMana = 0;
			dropExp = 0;
			escapeFlag = false;
			escapeTurn = 0;
		}
		
		if(callFlag)
		{
			//呼び出し構成時はドロップ物は無しにしておく
			dropMonster = 0;
			dropMana = 0;
			dropExp = 0;
		}
		setAnime(_ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_IDLE);
		
		state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
	}
	
	/// <summary>
	/// 再編成
	/// </summary>
	public void setAgainState()
	{
		//救出に行った時用のHPを再度残したライフに更新
		hpGauge = hp;
		//体力を残して復帰
		if(reviveFlag)
		{
			//体力を残して復帰
			dropMonster = 0;
			dropMana = 0;
			dropExp = 0;
			escapeFlag = false;
			escapeTurn = 0;
		}
		
		if(callFlag)
		{
			//呼び出し構成時はドロップ物は無しにしておく
			dropMonster = 0;
			dropMana = 0;
			dropExp = 0;
		}
	}
	#endregion
}
