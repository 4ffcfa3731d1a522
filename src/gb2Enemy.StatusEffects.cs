/*
 * Tracks an enemy's battle status and its on-screen feedback. Buff, poison and danger counters
 * drive particle objects, and each is restarted only when it goes from hidden to shown. Poison and
 * trap damage live in lists of turn-limited entries that are summed and then counted down one turn
 * at a time. Danger mode compares remaining HP, which is hp minus totalDamage, against the
 * percentage bands in aiData.Dangers. Two private timers, stepped by Time.deltaTime, stage its
 * entry and exit animations. The break gauge's widgets and their prefab depths are looked up by
 * child name in initBreakInfo, which sets settingPossible for later checks.
 */
using UnityEngine;
using System;

public partial class gb2Enemy
{
	/// <summary>
	/// Puts every enemy widget back to its stored depth value. The front and back HP frames, the
	/// attribute frame and the four danger-gauge widgets are null-checked because they may be
	/// absent. The other widgets are dereferenced directly, so they must exist.
	/// </summary>
	public void clearDepth() {

		enemyThumTex.GetComponent<UITexture>().depth = depthMonster;

		enemyAttackTurnLabel.GetComponent<UILabel>().depth = depthHpTurnNum;

		enemyHpBarObj.GetComponent<UISprite>().depth = depthHpBar;

		enemyHpFrameObj.GetComponent<UISprite>().depth = depthHpFrame;

		if (enemyHpFrameFrontObj != null) {
			enemyHpFrameFrontObj.GetComponent<UISprite>().depth = depthHpFrameFront;
		}
		if (enemyHpFrameBgObj != null) {
			enemyHpFrameBgObj.GetComponent<UISprite>().depth = depthHpFrameBg;
		}

		enemyAttributeIconObj.GetComponent<UISprite>().depth = depthHpAttribute;

		enemySubAttributeIconObj.GetComponent<UISprite>().depth = depthHpSubAttribute;

		if (enemyAttributeIconFrameObj != null) {
			enemyAttributeIconFrameObj.GetComponent<UISprite>().depth = depthHpAttributeFrame;
		}
		enemyShadow.GetComponent<UISprite>().depth = depthShadow;

		totalDamageObj.GetComponent<UILabel>().depth = depthDamageLabel;

		attackTargetObj.GetComponent<UISprite>().depth = depthTarget;

		if (aiDangerHpBarDangerObject != null) {
			aiDangerHpBarDangerObject.GetComponent<UISprite>().depth = depthHpBarDanger;
		}
		if (aiDangerHpBarSurfaceObject != null) {
			aiDangerHpBarSurfaceObject.GetComponent<UISprite>().depth = depthHpBarSurface;
		}
		if (aiDangerFrame1Object != null) {
			aiDangerFrame1Object.GetComponent<UISprite>().depth = depthAngerFrame1;
		}
		if (aiDangerFrame2Object != null) {
			aiDangerFrame2Object.GetComponent<UISprite>().depth = depthAngerFrame2;
		}

		// Break-gauge widgets get their depths back through a separate helper.
		clearDepthBreakObject();
	}

	/// <summary>
	/// One object, enemyCoreAttackEffectObject, shows both the core-attack buff and brainwashing.
	/// It is activated while coreAttackNum is positive.
	/// </summary>
	public void updateAttackEffect() {

		if (coreAttackNum > 0) {
			// Position, particle restart and sound happen only when the object was hidden, so
			// calling this every turn does not restart the effect.
			if (!enemyCoreAttackEffectObject.activeSelf) {

				// Only x and y are copied from the enemy's world position; z stays where it was.
				Util.SetX(enemyCoreAttackEffectObject.transform,getWorldPos().x);
				Util.SetY(enemyCoreAttackEffectObject.transform,getWorldPos().y);

				enemyCoreAttackEffectObject.SetActive(true);
				// Stop, Clear and then Play restarts the system empty, so particles left over from
				// an earlier showing are discarded.
				enemyCoreAttackEffectObject.particleSystem.Stop();
				enemyCoreAttackEffectObject.particleSystem.Clear();
				enemyCoreAttackEffectObject.particleSystem.Play();

				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENEMY_BUFF_ATTACK, false, false, 3);
			}
		} else {
			// The shared object is hidden only when the brainwashing count is also zero, so
			// clearing the attack buff does not hide a brainwashing display.
			if ((coreAttackNum <= 0) && (pieceBrainwashingNum <= 0)) {
				enemyCoreAttackEffectObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Mirror of updateAttackEffect driven by pieceBrainwashingNum, using the same shared object.
	/// It also refreshes the parameter icons.
	/// </summary>
	public void updateAttackEffectBrainwashing() {
		
		if (pieceBrainwashingNum > 0) {
			if (!enemyCoreAttackEffectObject.activeSelf) {
				Util.SetX(enemyCoreAttackEffectObject.transform,getWorldPos().x);
				Util.SetY(enemyCoreAttackEffectObject.transform,getWorldPos().y);

				enemyCoreAttackEffectObject.SetActive(true);
				enemyCoreAttackEffectObject.particleSystem.Stop();
				enemyCoreAttackEffectObject.particleSystem.Clear();
				enemyCoreAttackEffectObject.particleSystem.Play();

				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENEMY_BUFF_ATTACK, false, false, 3);
			}
		} else {
			if ((coreAttackNum <= 0) && (pieceBrainwashingNum <= 0)) {
				enemyCoreAttackEffectObject.SetActive(false);
			}
		}

		paramUpIconUpdate();
	}

	/// <summary>
	/// The defense effect object serves only coreBarrierNum, so it is hidden outright once the
	/// count drops to zero or below.
	/// </summary>
	public void updateDefenseEffect() {
		
		if (coreBarrierNum > 0) {

			if (!enemyCoreDefenseEffectObject.activeSelf) {
				Util.SetX(enemyCoreDefenseEffectObject.transform,getWorldPos().x);
				Util.SetY(enemyCoreDefenseEffectObject.transform,getWorldPos().y);

				enemyCoreDefenseEffectObject.SetActive(true);
				enemyCoreDefenseEffectObject.particleSystem.Stop();
				enemyCoreDefenseEffectObject.particleSystem.Clear();
				enemyCoreDefenseEffectObject.particleSystem.Play();

				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENEMY_BUFF_DEFENCE, false, false, 3);
			}

		} else {
			enemyCoreDefenseEffectObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same pattern as the defense effect, driven by coreHealNum with its own object and sound.
	/// </summary>
	public void updateHealEffect() {

		if (coreHealNum > 0) {

			if (!enemyCoreHealEffectObject.activeSelf) {
				Util.SetX(enemyCoreHealEffectObject.transform,getWorldPos().x);
				Util.SetY(enemyCoreHealEffectObject.transform,getWorldPos().y);

				enemyCoreHealEffectObject.SetActive(true);
				enemyCoreHealEffectObject.particleSystem.Stop();
				enemyCoreHealEffectObject.particleSystem.Clear();
				enemyCoreHealEffectObject.particleSystem.Play();

				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENEMY_BUFF_HEAL, false, false, 3);
			}

		} else {
			enemyCoreHealEffectObject.SetActive(false);
		}
	}

	/// <summary>
	/// Poison is the only condition tested, so this returns exactly what checkPoisonState returns.
	/// </summary>
	public bool checkStateAbnormal() {

		if (checkPoisonState()) {		//	毒
			return true;
		}

		return false;
	}

	/// <summary>
	/// Poisoned if any timed entry still has turns left or the permanent amount is positive.
	/// Entries with turn 0 or less do not count.
	/// </summary>
	public bool checkPoisonState() {
		for (int i = 0; i < poisonState.Count; ++i) {
			if (poisonState[i].turn > 0) {
				return true;
			}
		}
		if (poisonPermanentState > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only index 0 is read or written, and a new entry is added only when the list is empty. A
	/// repeat application adds to the damage and replaces the turn count rather than extending it.
	/// For example, an entry of damage 10 with 3 turns, followed by setPoisonState(5, 2), becomes
	/// damage 15 with 2 turns.
	/// </summary>
	public void setPoisonState(int _point, int _turn) {
		
		if (poisonState.Count > 0) {
			// The entry is modified in a local and then stored back into the list.
			CONTINUE_DAMAGE update = poisonState[0];
			update.damage += _point;
			update.turn = _turn;
			poisonState[0] = update;
		} else {
			CONTINUE_DAMAGE v;
			v = new CONTINUE_DAMAGE();
			v.damage = _point;
			v.turn = _turn;
			poisonState.Add(v);
		}
		
		updatePoisonEffect();
	}

	/// <summary>
	/// Permanent poison only accumulates and has no turn limit; it is never counted down in this
	/// class.
	/// </summary>
	public void setPoisonPermanentState(int _point) {

		poisonPermanentState += _point;
		updatePoisonEffect();
	}

	/// <summary>
	/// Per-turn poison damage is the sum of timed entries that still have turns left, plus
	/// permanent poison if it is positive. For example, one entry of 15 with 2 turns and a
	/// permanent amount of 4 gives 19.
	/// </summary>
	public int getPoisonPoint() {
		int point = 0;

		for (int i = 0; i < poisonState.Count; ++i) {
			if (poisonState[i].turn <= 0) {
				continue;
			}
			point += poisonState[i].damage;
		}
		if (poisonPermanentState > 0) {
			point += poisonPermanentState;
		}
		return point;
	}

	/// <summary>
	/// Each timed entry loses one turn, and entries that reach zero or below are removed. The loop
	/// runs backwards so RemoveAt does not shift an entry that has not been visited yet.
	/// </summary>
	public void poisonStateSubstraction() {

		for (int i = poisonState.Count-1; i >= 0; --i) {
			CONTINUE_DAMAGE update = poisonState[i];
			update.turn --;
			poisonState[i] = update;
			if (poisonState[i].turn <= 0) {
				poisonState.RemoveAt(i);
			}
		}

		// The effect refresh hides the poison particles once the list is empty and the permanent
		// amount is zero.
		updatePoisonEffect();
	}

	/// <summary>
	/// Must run before any poison call, because updatePoisonEffect dereferences
	/// poisonStateEffectObj. The object is reparented under _root and starts hidden.
	/// </summary>
	public void setEnemyStatePoisonEffect(GameObject _effectObj,GameObject _root) {
		poisonStateEffectObj = _effectObj;
		poisonStateEffectObj.transform.parent = _root.transform;
		poisonStateEffectObj.SetActive(false);
	}

	public void updatePoisonEffect() {
		
		// Visibility depends on the list being non-empty, not on remaining turns, which differs
		// from the test in checkPoisonState.
		if ((poisonState.Count > 0) || (poisonPermanentState > 0)) {
			if (!poisonStateEffectObj.activeSelf) {
				Util.SetX(poisonStateEffectObj.transform, getWorldPos().x);
				Util.SetY(poisonStateEffectObj.transform, getWorldPos().y);
				
				poisonStateEffectObj.SetActive(true);
				poisonStateEffectObj.particleSystem.Stop();
				poisonStateEffectObj.particleSystem.Clear();
				poisonStateEffectObj.particleSystem.Play();
				
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_BAD_POISON, false, false, 3);
			}
		} else {
			poisonStateEffectObj.SetActive(false);
		}
	}

	/*	ターン終了固定ダメージ		*/
	public bool checkTurnEndFixationDamage() {
		// Damage added through setTurnEndFixationDamage stacks until clearTurnEndFixationDamage
		// resets it to zero.
		if (turnEndFixationDamage > 0) {
			return true;
		}
		return false;
	}
	public void setTurnEndFixationDamage(int _damage) {
		turnEndFixationDamage += _damage;
	}
	public int getTurnEndFixationDamage() {
		return turnEndFixationDamage;
	}
	public void clearTurnEndFixationDamage() {
		turnEndFixationDamage = 0;
	}

	/*	ピンチモードチェック	*/
	public void checkDangerMode(bool _start) {

		int _index;
		int hp = this.hp - (int)totalDamage;
		if (hp < 0) {			hp = 0;		}

		_index = getDangerModeIndexHpRange(hp);
		if (_index != -1) {
			// setDangerMode runs only when the band changes, so staying inside one band does not
			// restart its entry animation.
			if (aiDangerModeIndex != _index) {
				setDangerMode(_index);
			}
		}
		else {
			// No band contains the current percentage, so any active danger mode is ended.
			clearDangerMode();
		}


		_index = getDangerModeIndexHpNearRange(hp);
		if (_index != -1) {
			// The gauge is rebuilt only when the nearest band changes.
			if (aiDangerGaugeIndex != _index) {

				// Band limits are percentages of the HP bar. MinHpRange is the lower edge, called
				// the surface, and MaxHpRange is the danger edge.
				aiDangerGaugeDangerPercent = aiData.Dangers[_index].MaxHpRange;
				aiDangerGaugeSurfacePercent = aiData.Dangers[_index].MinHpRange;

				// Edges are converted to pixel offsets along the bar's width. With a width of 200
				// and a band of 30 to 50, the offsets are 60 and 100.
				float _max = enemyHpBarObj.GetComponent<UISprite>().localSize.x;
				float _surfacePosX = (_max * aiDangerGaugeSurfacePercent) / 100.0f;
				float _dangerPosX = (_max * aiDangerGaugeDangerPercent) / 100.0f;
				
				// The lock-on marker plays only when moving from one band to another, not when the
				// gauge first appears at index -1.
				if ((aiDangerGaugeIndex != -1) && (aiDangerTargetObject != null) ) {
					aiDangerTargetObject.SetActive(true);

					// The marker is centred between the two edges. With the numbers above it sits
					// at bar x + 60 + (100 − 60) / 2, which is bar x + 80.
					float _x = enemyHpBarObj.transform.localPosition.x + _surfacePosX + ((_dangerPosX - _surfacePosX) / 2.0f);
					Util.SetLocalX(aiDangerTargetObject.transform,_x);

					aiDangerTargetObject.GetComponent<Animation>().Play("BossGaugeDanger");

					// The lock-on sets a 2 second end wait through the same flag the clear effect
					// uses, and checkDangerModeEndWait counts it down.
					aiDangerEndWaitTime = 2.0f;
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENEMY_DANGEER_LOCKON, false, false, 3);
					aiDangerModeEndWait = true;
				}

				aiDangerGauge = true;
				aiDangerGaugeIndex = _index;
				// These two fields hold fractions from 0 to 1. The danger bar starts at the
				// surface fraction, and the target fraction is kept alongside it.
				aiDangerGaugeDangerAnimePercent = aiDangerGaugeSurfacePercent / 100.0f;
				aiDangerGaugeDangerAnimeTargetPercent = aiDangerGaugeDangerPercent / 100.0f;

				if (aiDangerHpBarDangerObject != null) {
					aiDangerHpBarDangerObject.SetActive(true);

					// The vector is built with the target fraction and then x is overwritten with
					// the start fraction, leaving the scale as (start, 1, 1).
					aiDangerGaugeDangerBaseVec = new Vector3(aiDangerGaugeDangerAnimeTargetPercent,1.0f,1.0f);
					aiDangerGaugeDangerBaseVec.x = aiDangerGaugeDangerAnimePercent;
					aiDangerHpBarDangerObject.transform.localScale = aiDangerGaugeDangerBaseVec;
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENEMY_ANGER_GAUGE, false, false, 3);
				}

				if (aiDangerHpBarSurfaceObject != null) {
					aiDangerHpBarSurfaceObject.SetActive(true);

					aiDangerGaugeSurfaceBaseVec = new Vector3(aiDangerGaugeDangerAnimePercent,1.0f,1.0f);
					aiDangerHpBarSurfaceObject.transform.localScale = aiDangerGaugeSurfaceBaseVec;
				}

				// The two frame markers sit at the surface edge and the danger edge of the band.
				if (aiDangerFrame1Object != null) {
					aiDangerFrame1Object.SetActive(true);

					Util.SetLocalX(aiDangerFrame1Object.transform,enemyHpBarObj.transform.localPosition.x + _surfacePosX);
				}
				if (aiDangerFrame2Object != null) {
					aiDangerFrame2Object.SetActive(true);

					Util.SetLocalX(aiDangerFrame2Object.transform,enemyHpBarObj.transform.localPosition.x + _dangerPosX);
				}
			}
		}
		else {
			// The percentage is below every band's MinHpRange, so the gauge state is reset and all
			// of its widgets are hidden.
			aiDangerGauge = false;
			aiDangerGaugeIndex = -1;
			aiDangerGaugeDangerPercent = 0;
			aiDangerGaugeSurfacePercent = 0;

			if (aiDangerHpBarDangerObject != null) {
				aiDangerHpBarDangerObject.SetActive(false);
			}
			if (aiDangerHpBarSurfaceObject != null) {
				aiDangerHpBarSurfaceObject.SetActive(false);
			}

			if (aiDangerFrame1Object != null) {
				aiDangerFrame1Object.SetActive(false);
			}
			if (aiDangerFrame2Object != null) {
				aiDangerFrame2Object.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns the first band, in array order, whose inclusive Min to Max range holds the HP
	/// percentage, or -1 if none does. The percentage is a float capped at 100, and overlapping
	/// bands resolve to the earlier entry. For example, hp 450 against maxHp 1000 gives 45.0, which
	/// matches a band of 40 to 60.
	/// </summary>
	private int getDangerModeIndexHpRange(int _hp) {
		int _index = -1;

		if (aiData.Dangers.Length <= 0) {
			return _index;
		}

		float _hpPer = (float)((_hp * 100.0f) / maxHp);
		if (_hpPer >= 100.0f) {
			_hpPer = 100.0f;
		}

		for (int cnt=0; cnt < aiData.Dangers.Length; cnt++) {

			if (aiData.Dangers[cnt].MinHpRange <= _hpPer) {
				if (_hpPer <= aiData.Dangers[cnt].MaxHpRange) {
					_index = cnt;
					break;
				}
			}
		}
		return _index;
	}

	/// <summary>
	/// Picks the band with the highest MinHpRange that does not exceed the HP percentage; ties keep
	/// the earlier band. Here the percentage is truncated to an int and not capped. For example,
	/// 45.9 becomes 45, and with minimums of 20, 40 and 70 the band with minimum 40 is chosen.
	/// </summary>
	private int getDangerModeIndexHpNearRange(int _hp) {
		int _index = -1;
		
		if (aiData.Dangers.Length <= 0) {
			return _index;
		}
		
		int _hpPer = (int)((_hp * 100.0f) / maxHp);

		for (int cnt=0; cnt < aiData.Dangers.Length; cnt++) {
			if (aiData.Dangers[cnt].MinHpRange > _hpPer) {
				continue;
			}
			if (_index == -1) {
				_index = cnt;
			}
			else {
				if (aiData.Dangers[cnt].MinHpRange > aiData.Dangers[_index].MinHpRange) {
					_index = cnt;
				}
			}
		}
		return _index;
	}

	/// <summary>
	/// Starts the staged entry. checkDangerModeWait waits 0.5 seconds before showing the effects.
	/// </summary>
	private void setDangerMode(int _index) {
		aiDangerMode = true;
		aiDangerModeWait = true;
		aiDangerModeAnimeStep = 0;

		aiDangerModeIndex = _index;
		aiDangerWaitTime = 0.5f;

		// All three buffs are zeroed first, so only the one matching the band's Type carries its
		// Point. Any other Type leaves all three at zero.
		aiDangerAtkUp = 0;
		aiDangerDefUp = 0;
		aiDangerDamageCut = 0;

		if (aiData.Dangers[_index].Type == (int)AI_BUFF_TYPE.ATK_UP) {
			aiDangerAtkUp = aiData.Dangers[_index].Point;
		}
		if (aiData.Dangers[_index].Type == (int)AI_BUFF_TYPE.DEF_UP) {
			aiDangerDefUp = aiData.Dangers[_index].Point;
		}
		if (aiData.Dangers[_index].Type == (int)AI_BUFF_TYPE.DAMAGE_CUT) {
			aiDangerDamageCut = aiData.Dangers[_index].Point;
		}
	}

	/// <summary>
	/// Ends danger mode. The clear effect and its sound play only if a mode was actually active.
	/// </summary>
	private void clearDangerMode() {

		if (aiDangerMode && (aiDangerClearEffect != null)) {

			Util.SetX(aiDangerClearEffect.transform,getWorldPos().x);
			Util.SetY(aiDangerClearEffect.transform,getWorldPos().y);
			
			aiDangerClearEffect.SetActive(true);
			aiDangerClearEffect.particleSystem.Stop();
			aiDangerClearEffect.particleSystem.Play();

			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_EFFECTRESET, false, false, 3);

			// An end wait that is already running, such as the 2 second lock-on, is kept rather
			// than shortened to 1 second.
			if (!aiDangerModeEndWait) {
				aiDangerEndWaitTime = 1.0f;
				aiDangerModeEndWait = true;
			}
		}

		aiDangerMode = false;
		aiDangerModeWait = false;
		aiDangerModeAnimeStep = 0;

		aiDangerModeIndex = -1;
		aiDangerWaitTime = 0.0f;

		aiDangerAtkUp = 0;
		aiDangerDefUp = 0;
		aiDangerDamageCut = 0;

		if (aiDangerEffect != null) {
			aiDangerEffect.SetActive(false);
		}

		// The icons are refreshed after the buffs are zeroed so they stop showing the danger
		// bonuses.
		paramUpIconUpdate();
	}

	/// <summary>
	/// Per-frame two-step timer. In step 0, after the 0.5 seconds set by setDangerMode, it shows
	/// the danger effect, attack-up particles, sound and icons, then waits 1 second. In step 1 it
	/// ends the wait and lets updateParamUpEffect hide the particles if nothing else needs them.
	/// </summary>
	private void checkDangerModeWait() {

		if (!aiDangerModeWait) {
			return;
		}

		if (aiDangerModeAnimeStep == 0) {

			if (aiDangerWaitTime <= 0.0f) {

				aiDangerWaitTime = 1.0f;
				aiDangerModeAnimeStep = 1;

				if (aiDangerEffect != null) {
					Util.SetX(aiDangerEffect.transform,getWorldPos().x);
					Util.SetY(aiDangerEffect.transform,getWorldPos().y);

					aiDangerEffect.SetActive(true);
				}

				setAttackEffect();
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_STATUSUP, false, false, 3);

				paramUpIconUpdate();
			}
		}
		else if (aiDangerModeAnimeStep == 1) {

			if (aiDangerWaitTime <= 0.0f) {
				aiDangerModeAnimeStep = 0;
				aiDangerWaitTime = 0.0f;
				aiDangerModeWait = false;
				updateParamUpEffect();
			}
		}

		// The decrement comes after the checks, so a step that finishes this frame leaves the
		// timer slightly below zero. That has no effect once the wait flag is false.
		aiDangerWaitTime -= Time.deltaTime;
	}

	/// <summary>
	/// Per-frame countdown that hides the clear effect once the end wait expires. It is shared by
	/// the lock-on and clear-effect waits.
	/// </summary>
	private void checkDangerModeEndWait() {

		if (!aiDangerModeEndWait) {
			return;
		}

		if (aiDangerEndWaitTime <= 0.0f) {
			aiDangerEndWaitTime = 0.0f;
			aiDangerModeEndWait = false;
			if (aiDangerClearEffect != null) {
				aiDangerClearEffect.SetActive(false);
			}
		}

		aiDangerEndWaitTime -= Time.deltaTime;
	}

	/*
	*  パラメータアップエフェクト設定
	*
	*/
	public void setAttackEffect() {
		
		Util.SetX(enemyAtkUpEffectObject.transform,getWorldPos().x);
		Util.SetY(enemyAtkUpEffectObject.transform,getWorldPos().y - 0.1f);
		
		enemyAtkUpEffectObject.SetActive(true);
		enemyAtkUpEffectObject.particleSystem.Stop();
		enemyAtkUpEffectObject.particleSystem.Clear();
		enemyAtkUpEffectObject.particleSystem.Play();
	}

	/*
	*  パラメータアップエフェクト表示変更
	*
	*/
	public void updateParamUpEffect() {
		
		if ((attackUp.Count <= 0) && (attackUpNum.turn <= 0) && !checkCounter()) {
			enemyAtkUpEffectObject.SetActive(false);
		}
	}

	/*
	*  反撃するかチェック
	*
	*/
	public bool checkCounter() {
		if (counterTurn > 0) {
			return true;
		}
		if (counterNum > 0) {
			return true;
		}
		return false;
	}

	/*
	*  反撃クリア
	*
	*/
	public void clearCounter() {
		counterTurn = 0;
		counterNum = 0;
		updateParamUpEffect();
	}

	/*
	*  変更する種族ターン
	*
	*/
	public void setChangeTribeTurn(int _tribe,int _num) {
		
		changeTribeTurn.tribe = _tribe;
		changeTribeTurn.num = _num;
	}

	/*
	*  変更する種族ターン減算
	*
	*/
	public void substractionChangeTribeTurn() {
		
		if (changeTribeTurn.num <= 0) {
			return;
		}
		changeTribeTurn.num--;

		if (changeTribeTurn.num <= 0) {
			clearChangeTribeTurn();
		}
	}
	
	/*
	*  変更する種族クリア
	*
	*/
	public void clearChangeTribeTurn() {
		
		changeTribeTurn.num = 0;
		changeTribeTurn.tribe = 0;
	}

	/// <summary>
	/// Returns TRIBE_NONE when no turns remain, even if a tribe value is stored. Otherwise the
	/// stored int is cast to the tribe enum.
	/// </summary>
	public monsterMasterData.MONSTER_TRIBE getChangeTribeTurn() {
		
		if (changeTribeTurn.num <= 0) {
			return monsterMasterData.MONSTER_TRIBE.TRIBE_NONE;
		}
		return ((monsterMasterData.MONSTER_TRIBE)changeTribeTurn.tribe);
	}

	public bool checkActionSkillSinEngraved() {
		
		if (actionSKillSinEngraved) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Each change to this flag refreshes the status icons.
	/// </summary>
	public void setActionSkillSinEngraved() {
		actionSKillSinEngraved = true;
		paramUpIconUpdate();
	}
	public void clearActionSkillSinEngraved() {
		actionSKillSinEngraved = false;
		paramUpIconUpdate();
	}

	/*		アビリティエフェクト		*/
	public int getKillerEffectAbilityId() {
		int abilityId = 0;
		if (killerAbilityIdList.Count > 0) {
			abilityId = killerAbilityIdList[killerAbilityIdList.Count-1];
		}
		return abilityId;
	}
	/// <summary>
	/// Same as the killer lookup, using the guard list.
	/// </summary>
	public int getGuardEffectAbilityId() {
		int abilityId = 0;
		if (guardAbilityIdList.Count > 0) {
			abilityId = guardAbilityIdList[guardAbilityIdList.Count-1];
		}
		return abilityId;
	}
	public void clearEffectAbilityIdList() {
		killerAbilityIdList.Clear();
		guardAbilityIdList.Clear();
	}

	//	発動遅延ガード
	public void setDelayGuard(int _turn) {
		delayGuardTurn = _turn;
		paramUpIconUpdate();
	}
	public bool checkDelayGuard() {
		if (delayGuardTurn>0) {
			return true;
		}
		return false;
	}

	//	強攻の構え
	public void setAttackGuard(int _turn) {
		attackGuardTurn = _turn;
		paramUpIconUpdate();
	}
	public bool checkAttackGuard() {
		if (attackGuardTurn>0) {
			return true;
		}
		return false;
	}

	//	コマ効果を強制終了
	public void setTurnCancel() {
		turnCancel = true;
	}

	/// <summary>
	/// Caps hp at bossStartHp when that is positive, otherwise at maxHp. Lower values are left
	/// unchanged.
	/// </summary>
	public void checkHpMaxOver() {
		
		if (bossStartHp > 0) {
			if (hp > bossStartHp) {
				hp = bossStartHp;
			}
		} else {
			if (hp > maxHp) {
				hp = maxHp;
			}
		}
	}

	//	死の刻印効果中	怨の刻印
	public bool checkActionSkillAndySinEngraved() {
		
		if (actionSKillAndySinEngraved) {
			return true;
		}
		return false;
	}

	//	死の刻印効果をON
	public void setActionSkillAndySinEngraved() {
		actionSKillAndySinEngraved = true;
		paramUpIconUpdate();
	}

	//	死の刻印効果をOFF
	public void clearActionSkillAndySinEngraved() {
		actionSKillAndySinEngraved = false;
		paramUpIconUpdate();
	}

	//	生存耐性	死呪反応	覚醒・イベント	復活者専用
	public bool checkResistDeath() {
		return m_resistDeath;
	}
	//	割合耐性	病毒反応		覚醒・イベント	射殺専用
	public bool checkResistRatioDamage() {
		return m_resistRatioDamage;
	}
	//	完全耐性	カース				不死する
	public bool checkImmortality() {
		return m_immortality;
	}

	//	反撃開始ターン
	public void setCounterAttack(int _turn) {
		m_counterAttackTurn = _turn;
		aiBeforeTurnDamage = 0;
		
		paramUpIconUpdate();
	}
	//	反撃開始ターン減算
	public void substractionCounterAttackTurn() {
		
		if (m_counterAttackTurn <= 0) {
			return;
		}
		
		--m_counterAttackTurn;
		
		if (m_counterAttackTurn <= 0) {
			m_counterAttackTurn = 0;
			
			paramUpIconUpdate();
		}
	}

	//	トラップ確認
	public bool checkTrapState() {
		for (int i = 0; i < trapState.Count; ++i) {
			if (trapState[i].turn > 0) {
				return true;
			}
		}
		return false;
	}
	//	トラップをセットする	既に発動しているならダメージ量を加算する
	public void setTrapState(int _point, int _turn) {
		
		bool _add = false;

		//	トラップを検索する	ターン数が一致するなら	ダメージ量を加算し終了
		for (int i = 0; i < trapState.Count; ++i) {
			if (trapState[i].turn == _turn) {
				//	ダメージ量を加算
				CONTINUE_DAMAGE update = trapState[i];
				update.damage += _point;
				trapState[i] = update;
				_add = true;
				break;
			}
		}
		if (!_add) {
			//	トラップを新規で追加
			CONTINUE_DAMAGE v;
			v = new CONTINUE_DAMAGE();
			v.damage = _point;
			v.turn = _turn;
			trapState.Add(v);
		}
		paramUpIconUpdate();
	}
	//	トラップを実行する必要があるダメージ量を取得する
	public int getTrapPoint() {
		
		int point = 0;
		
		for (int i = 0; i < trapState.Count; ++i) {
			if (trapState[i].turn <= 0) {
				continue;
			}
			//	ダメージ量を加算
			point += trapState[i].damage;
		}
		return point;
	}
	//	実行したトラップを一コマ消費する	実行が終わったトラップを削除する
	public void subtractionTrapState() {
		
		bool _renew = false;
		
		for (int i = trapState.Count-1; i >= 0; --i) {
			//	コマを一つ消費する
			CONTINUE_DAMAGE update = trapState[i];
			update.turn --;
			trapState[i] = update;
			if (trapState[i].turn <= 0) {
				//	ターン終了したトラップを削除
				trapState.RemoveAt(i);
				_renew = true;
			}
		}
		if (_renew) {
			paramUpIconUpdate();
		}
	}

	//	治療妨害
	public void setHealProtectState(int _turn) {
		if (healProtectStateTurn < _turn) {
			healProtectStateTurn = _turn;
			paramUpIconUpdate();
		}
	}
	public bool checkHealProtectState() {
		if (healProtectStateTurn <= 0) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Counts down one turn, and the icons refresh on the turn it reaches zero.
	/// </summary>
	public void subtractionHealProtectState() {
		if (healProtectStateTurn <= 0) {
			return;
		}
		healProtectStateTurn --;
		if (healProtectStateTurn <= 0) {
			healProtectStateTurn = 0;
			paramUpIconUpdate();
		}
	}
	public void clearHealProtectState() {
		if (healProtectStateTurn <= 0) {
			return;
		}
		healProtectStateTurn = 0;
		paramUpIconUpdate();
	}

	//	回復反転　敵専用
	public void setBurnDamageState(int _turn) {
		if (burnDamageStateTurn < _turn) {
			burnDamageStateTurn = _turn;
			paramUpIconUpdate();
		}
	}
	public bool checkBurnDamageState() {
		if (burnDamageStateTurn <= 0) {
			return false;
		}
		return true;
	}
	public void subtractionBurnDamageState() {
		if (burnDamageStateTurn <= 0) {
			return;
		}
		burnDamageStateTurn --;
		if (burnDamageStateTurn <= 0) {
			burnDamageStateTurn = 0;
			paramUpIconUpdate();
		}
	}
	public void clearBurnDamageState() {
		if (burnDamageStateTurn <= 0) {
			return;
		}
		burnDamageStateTurn = 0;
		paramUpIconUpdate();
	}

	//	敵総ダメージが - なら生存
	public bool checkEnemyTotalDamageLive() {

		if (hp > totalDamage) {
			return true;
		}

		//	カース状態	不死すなら	生存
		if (checkImmortality()) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// The int cast truncates, so 45.9 percent is reported as 45.
	/// </summary>
	public int getHpPercent() {
		int _percent = (int)((getTotalDamageHp() * 100.0f) / maxHp);
		return _percent;
	}

	/*//////////////////////////////////////////////////////////////////
	 * 
	 *		ブレイク 関連
	 * 
	 * *///////////////////////////////////////////////////////////////

	/**
	 * 
	 * 		各種情報初期化
	 * 
	 **/
	private void initBreakInfo() {

		m_breakInfo.flag = false;
		m_breakInfo.state = BREAK_STATE.NORMAL;
		m_breakInfo.index = -1;
		m_breakInfo.turn = 0;
		m_breakInfo.point = 0;
		m_breakInfo.maxPoint = 0;
		m_breakInfo.count = 0;
		m_breakInfo.settingPossible = false;

		m_breakObj = null;
		m_breakWrapObj = null;
		m_breakGaugeAnimation = null;
		m_breakSkillIconObj = null;
		m_breakGaugeObj = null;
		m_breakGaugeSprite = null;
		m_breakGaugePercent = 0.0f;
		m_breakGaugeTargetPercent = 0.0f;
		m_breakWeakSkillFormPieceIndexList.Clear();

		m_breakGaugeDamage = 0;

		m_breakSkillIconDepth = 0;
		m_breakGaugeDepth = 0;
		m_breakGaugeCoverDepth = 0;
		m_breakGaugeBgDepth = 0;
		m_brealGaugeTextDefaultDepth = 0;
		m_brealGaugeTextBreakDepth = 0;
		m_brealGaugeTextBreakChanceDepth = 0;
		
		if (enemyPrefab != null) {
			Transform _parent = enemyPrefab.transform.FindChild("EnemyBreakGauge");
			if (_parent != null) {

				m_breakObj = _parent.gameObject;
				
				if (m_breakObj != null) {
					m_breakGaugeAnimation = m_breakObj.GetComponent<Animation>();
					Transform _wrapParent = m_breakObj.transform.FindChild("wrap");
					if (_wrapParent != null) {
						m_breakWrapObj = _wrapParent.gameObject;
					}
					
					if (m_breakWrapObj != null) {
						Transform _iconParent = m_breakWrapObj.transform.FindChild("WeakSkillPattern");
						if (_iconParent != null) {
							m_breakSkillIconObj = _iconParent.gameObject;
							m_breakSkillIconDepth = m_breakSkillIconObj.GetComponent<UITexture>().depth;
						}
						Transform _gaugeParent = m_breakWrapObj.transform.FindChild("BreakGauge");
						if (_gaugeParent != null) {
							m_breakGaugeObj = _gaugeParent.gameObject;
							m_breakGaugeSprite = m_breakGaugeObj.GetComponent<UISprite>();
							m_breakGaugeDepth = m_breakGaugeObj.GetComponent<UISprite>().depth;
						}
						Transform _gaugeCoverParent = m_breakWrapObj.transform.FindChild("BreakGaugeCover");
						if (_gaugeCoverParent != null) {
							m_breakGaugeCoverObj = _gaugeCoverParent.gameObject;
							m_breakGaugeCoverDepth = m_breakGaugeCoverObj.GetComponent<UISprite>().depth;
						}

						Transform _gaugeBgParent = m_breakWrapObj.transform.FindChild("BreakGaugeBack");
						if (_gaugeBgParent != null) {
							m_breakGaugeBgObj = _gaugeBgParent.gameObject;
							m_breakGaugeBgDepth = m_breakGaugeBgObj.GetComponent<UISprite>().depth;
						}
						
						Transform _gaugeTextParent = m_breakWrapObj.transform.FindChild("BreakGaugeText");
						if (_gaugeTextParent != null) {
							m_breakGaugeTextObj = _gaugeTextParent.gameObject;
							if (m_breakGaugeTextObj != null) {
								Transform _defaultParent = m_breakGaugeTextObj.transform.FindChild("Default");
								if (_defaultParent != null) {
									m_breakGaugeTextDefaultObj = _defaultParent.gameObject;
									m_brealGaugeTextDefaultDepth = m_breakGaugeTextDefaultObj.GetComponent<UILabel>().depth;
								}
								Transform _breakParent = m_breakGaugeTextObj.transform.FindChild("Break");
								if (_breakParent != null) {
									m_breakGaugeTextBreakObj = _breakParent.gameObject;
									m_brealGaugeTextBreakDepth = m_breakGaugeTextBreakObj.GetComponent<UILabel>().depth;
								}
								Transform _chanceParent = m_breakGaugeTextObj.transform.FindChild("BreakChance");
								if (_chanceParent != null) {
									m_breakGaugeTextBreakChanceObj = _chanceParent.gameObject;
									m_brealGaugeTextBreakChanceDepth = m_breakGaugeTextBreakChanceObj.GetComponent<UILabel>().depth;
								}
							}
						}
						
						// The gauge starts hidden.
						UIUtil.SetActive(m_breakObj,false);
						
						// Setup counts as possible once the wrap child exists, even if some of the
						// named children under it were missing.
						m_breakInfo.settingPossible = true;
					}
				}
			}
		}
	}
	
	/**
	 * 
	 * 		各種情報が残っているかチェック
	 * 			ゲージ以外
	 * 
	 **/
	private bool checkBreakInfo() {
		//	無効フラグ
		if (battleEnemyList.AiData.Breaks == null) {
			return false;
		}
		if (battleEnemyList.AiData.Breaks.Length <= 0) {
			return false;
		}
		if (!m_breakInfo.settingPossible) {
			return false;
		}
		return true;
	}

	/**
	 * 
	 * 		ブレイク状態になってるか
	 * 
	 **/
	public bool checkBreakMode() {
		return m_breakInfo.flag;
	}
	/// <summary>
	/// When not in break mode this returns false for every state, including NORMAL.
	/// </summary>
	public bool checkBreakState(BREAK_STATE _state) {
		if (!checkBreakMode()) {
			//	ブレイクしていない
			return false;
		}
		
		if (m_breakInfo.state == _state) {
			return true;
		}
		return false;
	}
}
