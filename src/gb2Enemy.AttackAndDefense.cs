public partial class gb2Enemy
{
	/// <summary>
	/// Puts an enemy straight into its shown-in-battle look without the entrance sequence. It shows
	/// the gauge parts through setEnemyBattleStartInfo, then clearAnimation stops clips and resets
	/// position and scale. It then sets the HP bar scale directly to the current HP ratio and makes
	/// the texture fully opaque.
	/// </summary>
	public void setEnemyBettleAlreadyInfo()
	{
		enemyThumTex.SetActive(true);
		setEnemyBattleStartInfo();
		clearAnimation(true);
		// The float casts are needed because integer division would truncate. For example, hpGauge
		// 750 over maxHp 1000 gives 0.75 for both hpPresentValue and the bar's x scale, where ints
		// would give 0.
		float num = (float)hpGauge / (float)maxHp;
        hpPresentValue = num;
		enemyHpBarVec.x = num;
		enemyHpBarObj.transform.localScale = enemyHpBarVec;
		enemyThumTex.GetComponent<UITexture>().alpha = 1f;
		enemyAttackTurnLabel.SetActive(true);
	}

	/// <summary>
	/// Turns on the HP gauge, frames, attribute icons, shadow and break info. The fill amount
	/// starts at 0, so the gauge is shown empty here.
	/// </summary>
	public void setEnemyBattleStartInfo()
	{
		hpGaugeObj.SetActive(true);
		enemyHpBarSprite.fillAmount = 0f;
		enemyHpBarObj.SetActive(true);
		enemyHpFrameObj.SetActive(true);
		// The front and background frames are optional and null-checked. The other objects are
		// used without a check.
		if (enemyHpFrameFrontObj != null)
		{
			enemyHpFrameFrontObj.SetActive(true);
		}
		if (enemyHpFrameBgObj != null)
		{
			enemyHpFrameBgObj.SetActive(true);
		}
		enemyAttributeIconObj.SetActive(true);
		enemySubAttributeIconObj.SetActive(true);
		enemyShadow.SetActive(true);
		// When startMaterial is null, the texture keeps whatever material it already has.
		if (startMaterial != null)
		{
			enemyThumTex.GetComponent<UITexture>().material = startMaterial;
		}
		startActiveBreakInfoObject(true);
	}

	/// <summary>
	/// Per-call update for the enemy's state machine. Most states wait for one named animation clip
	/// to stop, then fall back to NORMAL or NONE. After the switch, the gauge, break, damage,
	/// turn-label and danger-mode helpers run on every call whatever the state is.
	/// </summary>
	public void manager()
	{
		switch (state)
		{
		case _ENEMY_STATE._ENEMY_STATE_NORMAL:
			break;
		case _ENEMY_STATE._ENEMY_STATE_APPEARANCE:
			// Waits until both the normal appear clip and the boss appear clip (played for
			// APPEAR_BOSS) have stopped. Only then does it show the gauge and switch to idle.
			if (!animation.IsPlaying("Motion_Appear_Enemy") && !animation.IsPlaying("Motion_Rust_Enemy"))
			{
				setEnemyBattleStartInfo();
				setAnime(_ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_IDLE);
                state = _ENEMY_STATE._ENEMY_STATE_APPEARANCE_HP_ANIM;
			}
			break;
		// This switch makes no transition out of this state.
		case _ENEMY_STATE._ENEMY_STATE_APPEARANCE_HP_ANIM:
			break;
		// Counts aiDangerTime down by frame time. When it reaches zero, the lock-on marker plays
		// only if the danger animation percent has reached its target. Otherwise the timer is
		// pinned at 0 and the check repeats on the next call.
		case _ENEMY_STATE._ENEMY_STATE_APPEARANCE_DANGER_HP_ANIME:
			aiDangerTime -= UnityEngine.Time.deltaTime;
			if (!(aiDangerTime <= 0f))
			{
				break;
			}
			aiDangerTime = 0f;
			if (aiDangerGaugeDangerAnimePercent >= aiDangerGaugeDangerAnimeTargetPercent)
			{
				aiDangerTargetObject.SetActive(true);
				float x = enemyHpBarObj.GetComponent<UISprite>().localSize.x;
				// The marker sits at the midpoint between the surface and danger percentages of
				// the bar width. For example, width 400, surface 50 and danger 80 give num 200 and
				// num2 320, so x2 = barX + 200 + 60 = barX + 260.
				float num = x * aiDangerGaugeSurfacePercent / 100f;
				float num2 = x * aiDangerGaugeDangerPercent / 100f;
				float x2 = enemyHpBarObj.transform.localPosition.x + num + (num2 - num) / 2f;
				Util.SetLocalX(aiDangerTargetObject.transform, x2);
				aiDangerTargetObject.GetComponent<UnityEngine.Animation>().Play("BossGaugeDanger");
				// This 2-second timer is consumed by the APPEARANCE_DANGER case below.
				aiDangerTime = 2f;
				GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENEMY_DANGEER_LOCKON, false, false, 3);
				state = _ENEMY_STATE._ENEMY_STATE_APPEARANCE_DANGER;
			}
			break;
		case _ENEMY_STATE._ENEMY_STATE_APPEARANCE_DANGER:
			// The check runs before the decrement, so the state ends on the first call after the
			// timer has gone to zero or below. The marker is hidden only if it exists.
			if (aiDangerTime <= 0f)
			{
				aiDangerTime = 0f;
				if (aiDangerTargetObject != null)
				{
					aiDangerTargetObject.SetActive(false);
				}
				state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
			}
			aiDangerTime -= UnityEngine.Time.deltaTime;
			break;
		case _ENEMY_STATE._ENEMY_STATE_DEAD:
			// Waits for any clip to stop, not a specific one. It then clears simulateDead and ends
			// in NONE.
			if (!animation.isPlaying)
			{
				simulateDead = false;
				state = _ENEMY_STATE._ENEMY_STATE_NONE;
			}
			break;
		case _ENEMY_STATE._ENEMY_STATE_ESCAPE:
			if (!animation.IsPlaying("Motion_Escape_Enemy"))
			{
				state = _ENEMY_STATE._ENEMY_STATE_NONE;
			}
			break;
		case _ENEMY_STATE._ENEMY_STATE_ATTACK:
			// The attack, forward and back states each return to NORMAL once their own clip stops.
			if (!animation.IsPlaying("Motion_Attack_Enemy"))
			{
				state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
			}
			break;
		case _ENEMY_STATE._ENEMY_STATE_ATTACK_FORWARD:
			if (!animation.IsPlaying("Motion_Forward_Enemy"))
			{
				state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
			}
			break;
		case _ENEMY_STATE._ENEMY_STATE_ATTACK_BACK:
			if (!animation.IsPlaying("Motion_Back_Enemy"))
			{
				state = _ENEMY_STATE._ENEMY_STATE_NORMAL;
			}
			break;
		}
		// These helpers run after the switch, so they see any state set during this call.
		hpGaugeAnim();
		updateBreakGauge();
		damageFadeOutAnime();
		appearanceHpGaugeAnim();
		updateTotalDamageCountUp();
		turnFlashAnime();
		checkDangerModeWait();
		checkDangerModeEndWait();
	}

	/// <summary>
	/// While attackTurnFlashFlag is set, flips the attack-turn label between red and white once
	/// every 30 calls. On a flip the counter is set to 30 and then decremented to 29 in the same
	/// call, so it takes 30 calls to reach 0 again. The counter keeps running even when the label
	/// is null.
	/// </summary>
	private void turnFlashAnime()
	{
		if (attackTurnFlashFlag)
		{
			if (attackTurnFlashCount <= 0)
			{
				if (enemyAttackTurnLabel != null)
				{
					if (attackTurnFlashChange)
					{
						enemyAttackTurnLabel.GetComponent<UILabel>().color = Util.convertColor(255f, 0f, 0f, 255f);
						attackTurnFlashChange = false;
					}
					else
					{
						enemyAttackTurnLabel.GetComponent<UILabel>().color = Util.convertColor(255f, 255f, 255f, 255f);
						attackTurnFlashChange = true;
					}
				}
				attackTurnFlashCount = 30;
			}
			attackTurnFlashCount--;
		}
	}

	/// <summary>
	/// Hides the gauge, target, shadow, poison effect and break visuals, then plays the defeat
	/// clip. manager moves the enemy from DEAD to NONE once no clip is playing.
	/// </summary>
	public void setDeadEffect()
	{
		hpGaugeObj.SetActive(false);
		attackTargetObj.SetActive(false);
		enemyShadow.SetActive(false);
		poisonStateEffectObj.SetActive(false);
		setActiveBreakInfoObject(false);
		setActiveBreakStatusEffect(false);
		setAnime(_ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_DEFEATED);
		state = _ENEMY_STATE._ENEMY_STATE_DEAD;
	}

	/// <summary>
	/// Like setDeadEffect, but it leaves the poison effect and the break status effect as they are.
	/// It enters ESCAPE, which ends when the escape clip stops.
	/// </summary>
	public void setEscape()
	{
		hpGaugeObj.SetActive(false);
		attackTargetObj.SetActive(false);
		enemyShadow.SetActive(false);
		setActiveBreakInfoObject(false);
		setAnime(_ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_ESCAPE);
		state = _ENEMY_STATE._ENEMY_STATE_ESCAPE;
	}

	public UnityEngine.Vector2 getLocalPos()
	{
		// The conversion to Vector2 drops z, here and in getWorldPos.
		return enemyPrefab.transform.localPosition;
	}

	public UnityEngine.Vector2 getWorldPos()
	{
		return enemyPrefab.transform.position;
	}

	/// <summary>
	/// Builds the attack multiplier as 1 + (up − down) / 100. Up is the highest active attackUp
	/// point, replaced by attackUpNum if that is higher, plus aiDangerAtkUp in danger mode. Down is
	/// the highest active attackDown point plus getAttackDown(). Boosts within a source do not
	/// stack; only the maximum counts.
	/// </summary>
	public float getSkillAttackUp()
	{
		float num = 1f;
		int num2 = 0;
		int num3 = 0;
		for (int i = 0; i < attackUp.Count; i++)
		{
			if (attackUp[i].turn <= 0)
			{
				continue;
			}
			if (attackUp[i].point > num2)
			{
				num2 = attackUp[i].point;
			}
		}
		if (attackUpNum.turn > 0 && attackUpNum.point > num2)
		{
			num2 = attackUpNum.point;
		}
		if (aiDangerMode)
		{
			num2 += aiDangerAtkUp;
		}
		for (int j = 0; j < attackDown.Count; j++)
		{
			if (attackDown[j].turn <= 0)
			{
				continue;
			}
			if (attackDown[j].point > num3)
			{
				num3 = attackDown[j].point;
			}
		}
		int num4 = getAttackDown();
		if (num4 > 0)
		{
			num3 += num4;
		}
		if (num3 > 0)
		{
			num2 -= num3;
		}
		// Example: attackUp max 30 plus danger 20 gives 50. attackDown max 10 plus getAttackDown
		// 15 gives 25. The result is 1 + 25/100 = 1.25.
		num += (float)num2 / 100f;
		// Any remaining attack-weakening turn forces 0 whatever the buffs. The result is never
		// negative.
		if (attackWeakeningTurn > 0)
		{
			num = 0f;
		}
		if (num < 0f)
		{
			num = 0f;
		}
		Debug.Log("getSkillAttackUp====================" + num);
		return num;
	}

	/// <summary>
	/// While burning, 20% of the base is subtracted, truncated by the int cast. For example, 157
	/// becomes 157 − 31 = 126. Negative input is clamped to 0.
	/// </summary>
	public int calcPowerDownAttack(int _baseAttack)
	{
		int num = _baseAttack;
		if (checkBurnDamageState())
		{
			num -= (int)((float)_baseAttack * 20f / 100f);
		}
		if (num < 0)
		{
			num = 0;
		}
		return num;
	}

	/// <summary>
	/// Clearing first means at most one entry exists, so a new call replaces the old one. The icon
	/// label shows the remaining turns. The attribute and tribe variants below also swap their icon
	/// sprite.
	/// </summary>
	public void setCountDefenseUp(int _point, int _turn)
	{
		countDefenseUp.Clear();
		ENEMY_PARAMUP item = default(ENEMY_PARAMUP);
		item.point = _point;
		item.turn = _turn;
		countDefenseUp.Add(item);
		countDefUpIconLabel.text = _turn.ToString();
	}

	public void setCountAttributeDefenseUp(int _point, int _turn, int _attribute)
	{
		countAttributeDefenseUp.Clear();
		ENEMY_PARAMUP item = default(ENEMY_PARAMUP);
		item.point = _point;
		item.turn = _turn;
		item.attribute = _attribute;
		countAttributeDefenseUp.Add(item);
		countAttributeDefUpIconLabel.text = _turn.ToString();
		countAttributeDefUpIconSprite.spriteName = GameBattle2Constant.instance.getAttributeDefenseSpriteName(_attribute);
	}

	public void setCountTribeDefenseUp(int _point, int _turn, int _tribe)
	{
		countTribeDefenseUp.Clear();
		ENEMY_PARAMUP item = default(ENEMY_PARAMUP);
		item.point = _point;
		item.turn = _turn;
		item.tribe = _tribe;
		countTribeDefenseUp.Add(item);
		countTribeDefUpIconLabel.text = _turn.ToString();
		countTribeDefUpIconSprite.spriteName = GameBattle2Constant.instance.getTribeDefenseSpriteName(_tribe);
	}

	/// <summary>
	/// Returns true if any defense effect with turns left applies against this attacker. In
	/// defenseUp, attribute or tribe 0 acts as a wildcard. Any active defenseFixingUp or
	/// countDefenseUp entry counts with no filter. The count attribute and tribe entries must match
	/// the target exactly.
	/// </summary>
	public bool checkDefenseUp(monsterMasterData.MONSTER_ATTRIBUTE _targetAttribute, monsterMasterData.MONSTER_TRIBE _targetTribe)
	{
		for (int i = 0; i < defenseUp.Count; i++)
		{
			if (defenseUp[i].turn <= 0)
			{
				continue;
			}
			if (defenseUp[i].attribute != 0 && defenseUp[i].attribute != (int)_targetAttribute)
			{
				continue;
			}
			if (defenseUp[i].tribe != 0 && defenseUp[i].tribe != (int)_targetTribe)
			{
				continue;
			}
			return true;
		}
		for (int j = 0; j < defenseFixingUp.Count; j++)
		{
			if (defenseFixingUp[j].turn > 0)
			{
				return true;
			}
		}
		for (int k = 0; k < countDefenseUp.Count; k++)
		{
			if (countDefenseUp[k].turn > 0)
			{
				return true;
			}
		}
		for (int l = 0; l < countAttributeDefenseUp.Count; l++)
		{
			if (countAttributeDefenseUp[l].turn <= 0)
			{
				continue;
			}
			if (countAttributeDefenseUp[l].attribute != (int)_targetAttribute)
			{
				continue;
			}
			return true;
		}
		for (int m = 0; m < countTribeDefenseUp.Count; m++)
		{
			if (countTribeDefenseUp[m].turn <= 0)
			{
				continue;
			}
			if (countTribeDefenseUp[m].tribe != (int)_targetTribe)
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the incoming-damage multiplier. It is 1 minus the sum of the largest active point
	/// from each of the four defense-up sources, the danger-mode cut and the combo barrier, plus
	/// the largest defenseDown. Every point is divided by 100. Within a source only the maximum
	/// counts; across sources they add. The result is clamped at 0 but has no upper bound.
	/// </summary>
	public float getSkillDefenseUp(monsterMasterData.MONSTER_ATTRIBUTE _targetAttribute, monsterMasterData.MONSTER_TRIBE _targetTribe, bool _penetrate, int _comboNum)
	{
		float num = 1f;
		int num2 = 0;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		// guardFlag is reset here and set only when a defense-up source gives a point above 0.
		// Barrier, danger cut and defense-down do not set it.
		guardFlag = false;
		num2 = 0;
		for (int i = 0; i < defenseUp.Count; i++)
		{
			if (defenseUp[i].turn <= 0)
			{
				continue;
			}
			if (defenseUp[i].attribute != 0 && defenseUp[i].attribute != (int)_targetAttribute)
			{
				continue;
			}
			if (defenseUp[i].tribe != 0 && defenseUp[i].tribe != (int)_targetTribe)
			{
				continue;
			}
			if (defenseUp[i].point > num2)
			{
				num2 = defenseUp[i].point;
				guardFlag = true;
			}
		}
		num3 = (float)num2 / 100f;
		num2 = 0;
		for (int j = 0; j < countDefenseUp.Count; j++)
		{
			if (countDefenseUp[j].turn <= 0)
			{
				continue;
			}
			if (countDefenseUp[j].point > num2)
			{
				num2 = countDefenseUp[j].point;
				guardFlag = true;
			}
		}
		num4 = (float)num2 / 100f;
		num2 = 0;
		for (int k = 0; k < countAttributeDefenseUp.Count; k++)
		{
			if (countAttributeDefenseUp[k].turn <= 0)
			{
				continue;
			}
			if (countAttributeDefenseUp[k].attribute != (int)_targetAttribute)
			{
				continue;
			}
			if (countAttributeDefenseUp[k].point > num2)
			{
				num2 = countAttributeDefenseUp[k].point;
				guardFlag = true;
			}
		}
		num5 = (float)num2 / 100f;
		num2 = 0;
		for (int l = 0; l < countTribeDefenseUp.Count; l++)
		{
			if (countTribeDefenseUp[l].turn <= 0)
			{
				continue;
			}
			if (countTribeDefenseUp[l].tribe != (int)_targetTribe)
			{
				continue;
			}
			if (countTribeDefenseUp[l].point > num2)
			{
				num2 = countTribeDefenseUp[l].point;
				guardFlag = true;
			}
		}
		num6 = (float)num2 / 100f;
		num2 = 0;
		for (int m = 0; m < defenseDown.Count; m++)
		{
			if (defenseDown[m].turn <= 0)
			{
				continue;
			}
			if (defenseDown[m].point > num2)
			{
				num2 = defenseDown[m].point;
			}
		}
		num7 = (float)num2 / 100f;
		// Example without penetration: defenseUp 30, countDefenseUp 20 and defenseDown 10 give 1 −
		// (0.3 + 0.2 − 0.1) = 0.6.
		if (aiDangerMode)
		{
			num8 = (float)aiDangerDamageCut / 100f;
		}
		// A negative combo count skips the barrier. checkComboBarrier also returns 0 during BREAK.
		if (_comboNum >= 0)
		{
			int num10 = checkComboBarrier(_comboNum);
			if (num10 > 0)
			{
				num9 = (float)num10 / 100f;
			}
		}
		// Penetration ignores all four defense-up sources. The danger cut, combo barrier and
		// defense-down still apply.
		if (_penetrate)
		{
			num -= num8 + num9 - num7;
		}
		else
		{
			num -= num3 + num4 + num5 + num6 + num8 + num9 - num7;
		}
		if (num < 0f)
		{
			num = 0f;
		}
		return num;
	}

	/// <summary>
	/// Replaces any previous guard. The icon label shows the combo threshold, not the turns.
	/// </summary>
	public void setGuardCombo(int _point, int _turn)
	{
		guardCombo.Clear();
		ENEMY_PARAMUP item = default(ENEMY_PARAMUP);
		item.point = _point;
		item.turn = _turn;
		guardCombo.Add(item);
		comboGuardIconLabel.text = _point.ToString();
	}

	/// <summary>
	/// True when an active guard's point is at least the combo count; never true during BREAK. With
	/// point 5, a 5-combo is guarded and a 6-combo is not.
	/// </summary>
	public bool checkGuardCombo(int _comboNum)
	{
		if (checkBreakState(BREAK_STATE.BREAK))
		{
			return false;
		}
		for (int i = 0; i < guardCombo.Count; i++)
		{
			if (guardCombo[i].turn > 0 && guardCombo[i].point >= _comboNum)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// point holds the combo threshold and optionValue the amount by which each extra combo shrinks
	/// the cut. A new call replaces the old barrier.
	/// </summary>
	public void setComboBarrier(int _comboNum, int _turn, int _damageCutVal)
	{
		comboBarrier.Clear();
		ENEMY_PARAMUP item = default(ENEMY_PARAMUP);
		item.point = _comboNum;
		item.turn = _turn;
		item.optionValue = _damageCutVal;
		comboBarrier.Add(item);
		comboBarrierIconLabel.text = _comboNum.ToString();
	}

	/// <summary>
	/// For a combo below the threshold, the cut is 100 − (combo − 1) × optionValue, floored at 0.
	/// The largest value across entries is returned. A combo at or above the threshold gives 0.
	/// </summary>
	public int checkComboBarrier(int _comboNum)
	{
		int result = 0;
		int num = 0;
		int num2 = 0;
		if (checkBreakState(BREAK_STATE.BREAK))
		{
			return 0;
		}
		for (int i = 0; i < comboBarrier.Count; i++)
		{
			if (comboBarrier[i].turn > 0 && comboBarrier[i].point > _comboNum)
			{
				num2 = _comboNum - 1;
				if (num2 < 0)
				{
					num2 = 0;
				}
				// Example: threshold 10, optionValue 15 and combo 4 give 100 − 3 × 15 = 55. Combo
				// 0 or 1 gives the full 100.
				num = 100 - num2 * comboBarrier[i].optionValue;
				if (num < 0)
				{
					num = 0;
				}
				if (result < num)
				{
					result = num;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// turn holds the number of uses (_num), not battle turns. A new call replaces the old entry.
	/// </summary>
	public void setDamageUp(int _attribute, int _num, int _point)
	{
		damageUp.Clear();
		ENEMY_PARAMUP item = default(ENEMY_PARAMUP);
		item.point = _point;
		item.turn = _num;
		item.attribute = _attribute;
		damageUp.Add(item);
		paramUpIconUpdate();
	}

	/// <summary>
	/// Returns 1 + Σ(point − 100)/100 over active entries, floored at 1. For example, point 150
	/// gives 1.5. The multiplier is computed before any use is consumed, so the consuming call
	/// still gets the boost.
	/// </summary>
	public float getDamageUp(bool _damageUpUse)
	{
		float num = 1f;
		int num2 = 0;
		for (int i = 0; i < damageUp.Count; i++)
		{
			if (damageUp[i].turn > 0)
			{
				num2 += damageUp[i].point - 100;
			}
		}
		num += (float)num2 / 100f;
		if (num < 1f)
		{
			num = 1f;
		}
		if (_damageUpUse)
		{
			// Each entry loses one use and is removed at 0. The loop runs backwards so RemoveAt
			// never shifts entries not yet visited. The entry is copied, changed and written back
			// because ENEMY_PARAMUP is a struct.
			for (int num3 = damageUp.Count - 1; num3 >= 0; num3--)
			{
				ENEMY_PARAMUP value = damageUp[num3];
				value.turn--;
				damageUp[num3] = value;
				if (damageUp[num3].turn <= 0)
				{
					damageUp.RemoveAt(num3);
				}
			}
			paramUpIconUpdate();
		}
		Debug.Log("getDamageUp====================" + num);
		return num;
	}

	public bool checkDamageUp()
	{
		for (int i = 0; i < damageUp.Count; i++)
		{
			if (damageUp[i].turn > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears first, so only the newest continuous-damage effect is kept.
	/// </summary>
	public void setContinueDamage(int _damage, int _attribute, int _tribe, int _gender, int _turn, int _animationId)
	{
		continueDamage.Clear();
		CONTINUE_DAMAGE item = default(CONTINUE_DAMAGE);
		item.damage = _damage;
		item.turn = _turn;
		item.animationId = _animationId;
		item.attribute = _attribute;
		item.tribe = _tribe;
		item.gender = _gender;
		continueDamage.Add(item);
		paramUpIconUpdate();
	}

	/// <summary>
	/// Stops every clip and resets scale, and also local position when _clearPos is true. The
	/// attack, back and skill-name animations pass false so the enemy keeps its current offset.
	/// </summary>
	private void clearAnimation(bool _clearPos)
	{
		animation.Stop();
		if (_clearPos)
		{
			enemyObj.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
		}
		enemyObj.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
		if (viewBossFlag)
		{
			enemyThumTex.GetComponent<UITexture>().color = Util.convertColor(0f, 0f, 255f, 255f);
		}
		else
		{
			enemyThumTex.GetComponent<UITexture>().color = Util.convertColor(0f, 0f, 255f, 255f);
		}
	}

	/// <summary>
	/// Unlike the other setters, this one appends, so several entries can be active at once.
	/// getPieceCallValue sums the points of active entries with a matching attribute.
	/// </summary>
	public void setPieceCall(int _point, int _turn, int _attribute)
	{
		ENEMY_PARAMUP item = default(ENEMY_PARAMUP);
		item.point = _point;
		item.turn = _turn;
		item.attribute = _attribute;
		pieceCall.Add(item);
	}

	public int getPieceCallValue(int _attribute)
	{
		int result = 0;
		for (int i = 0; i < pieceCall.Count; i++)
		{
			if (pieceCall[i].turn <= 0)
			{
				continue;
			}
			if (pieceCall[i].attribute == _attribute)
			{
				result += pieceCall[i].point;
			}
		}
		return result;
	}

	/// <summary>
	/// This value is read by getSkillAttackUp and counted down in attackSubstraction.
	/// </summary>
	public void setAttackUpNum(int _point, int _turn)
	{
		attackUpNum.point = _point;
		attackUpNum.turn = _turn;
	}

	public void setAttackDownNum(int _point, int _turn)
	{
		attackDownNum.point = _point;
		attackDownNum.turn = _turn;
		paramUpIconUpdate();
	}

	public void setAttackDownTurn(int _point, int _turn)
	{
		attackDownTurn.point = _point;
		attackDownTurn.turn = _turn;
		paramUpIconUpdate();
	}

	/// <summary>
	/// Returns the larger of the two active attack-down points, or 0 if neither has turns left.
	/// </summary>
	public int getAttackDown()
	{
		int result = 0;
		if (attackDownNum.turn > 0 && result < attackDownNum.point)
		{
			result = attackDownNum.point;
		}
		if (attackDownTurn.turn > 0 && result < attackDownTurn.point)
		{
			result = attackDownTurn.point;
		}
		return result;
	}

	/// <summary>
	/// This countdown is separate from attackSubstraction, which only ticks attackUpNum and
	/// attackDownNum. The point is reset and the icons refreshed only on the call where it expires.
	/// </summary>
	public void substractionAttackDownTurn()
	{
		if (attackDownTurn.turn > 0)
		{
			attackDownTurn.turn--;
			if (attackDownTurn.turn <= 0)
			{
				attackDownTurn.point = 0;
				attackDownTurn.turn = 0;
				paramUpIconUpdate();
			}
		}
	}

	/// <summary>
	/// Keeps the longer of the current and new durations, so a shorter call never cuts an existing
	/// weakening short.
	/// </summary>
	public void setAttackWeakening(int _turn)
	{
		if (attackWeakeningTurn < _turn)
		{
			attackWeakeningTurn = _turn;
		}
		paramUpIconUpdate();
	}

	/// <summary>
	/// Ticks one turn off each timed attack modifier. It zeroes the point when the turns run out,
	/// so stale values cannot leak into getSkillAttackUp.
	/// </summary>
	public void attackSubstraction()
	{
		if (attackUpNum.turn > 0)
		{
			attackUpNum.turn--;
			if (attackUpNum.turn <= 0)
			{
				attackUpNum.point = 0;
				attackUpNum.turn = 0;
			}
		}
		if (attackDownNum.turn > 0)
		{
			attackDownNum.turn--;
			if (attackDownNum.turn <= 0)
			{
				attackDownNum.point = 0;
				attackDownNum.turn = 0;
			}
		}
		updateParamUpEffect();
		paramUpIconUpdate();
	}

	/// <summary>
	/// Chooses the clip and wrap mode for the requested animation. IDLE loops the brainwash clip
	/// during BREAK and the idle clip otherwise, and does nothing if that clip is already playing.
	/// Every other type always restarts its clip.
	/// </summary>
	public void setAnime(_ENEMY_ANIME_TYPE _anime)
	{
		if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_IDLE)
		{
			if (checkBreakState(BREAK_STATE.BREAK))
			{
				if (!animation.IsPlaying("Motion_BrainWash"))
				{
					clearAnimation(true);
					animation.Play("Motion_BrainWash");
					animation.wrapMode = UnityEngine.WrapMode.Loop;
				}
			}
			else if (!animation.IsPlaying("Motion_Idle"))
			{
				clearAnimation(true);
				animation.Play("Motion_Idle");
				animation.wrapMode = UnityEngine.WrapMode.Loop;
			}
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_APPEAR)
		{
			clearAnimation(true);
			animation.Play("Motion_Appear_Enemy");
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_DAMAGE)
		{
			clearAnimation(true);
			animation.Play("Motion_Damage_Enemy");
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_DAMAGE_WEAK)
		{
			clearAnimation(true);
			animation.Play("Motion_DamageWeakPoint_Enemy");
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_DEFEATED)
		{
			clearAnimation(true);
			// For the defeat clip, deadEscapeFlag is checked before viewBossFlag, so it wins when
			// both are set.
			if (deadEscapeFlag)
			{
				animation.Play("Motion_Defeated2_Enemy");
			}
			else if (viewBossFlag)
			{
				animation.Play("Motion_Defeated_Boss");
			}
			else
			{
				animation.Play("Motion_Defeated_Enemy");
			}
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_ESCAPE)
		{
			clearAnimation(true);
			animation.Play("Motion_Escape_Enemy");
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_ATTACK)
		{
			clearAnimation(false);
			animation.Play("Motion_Attack_Enemy");
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_ATTACK_FORWARD)
		{
			clearAnimation(true);
			animation.Play("Motion_Forward_Enemy");
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_ATTACK_BACK)
		{
			clearAnimation(false);
			animation.Play("Motion_Back_Enemy");
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_SKILL_NAME)
		{
			clearAnimation(false);
			animation.Play("Motion_Say_Enemy");
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
		else if (_anime == _ENEMY_ANIME_TYPE._ENEMY_ANIME_TYPE_APPEAR_BOSS)
		{
			clearAnimation(true);
			// This colour is set after clearAnimation so it overrides the colour clearAnimation
			// just applied.
			enemyThumTex.GetComponent<UITexture>().color = Util.convertColor(0f, 255f, 255f, 255f);
			animation.Play("Motion_Rust_Enemy");
			animation.wrapMode = UnityEngine.WrapMode.Once;
		}
	}

	/// <summary>
	/// Caches each widget's depth as a base value. addDepth can then set depths as base plus offset
	/// instead of adding onto the current value. It must run before addDepth. Bases of optional
	/// objects that are null stay at their field defaults.
	/// </summary>
	private void setBaseDepth()
	{
		depthMonster = enemyThumTex.GetComponent<UITexture>().depth;
		depthHpTurnNum = enemyAttackTurnLabel.GetComponent<UILabel>().depth;
		depthHpBar = enemyHpBarObj.GetComponent<UISprite>().depth;
		depthHpFrame = enemyHpFrameObj.GetComponent<UISprite>().depth;
		if (enemyHpFrameFrontObj != null)
		{
			depthHpFrameFront = enemyHpFrameFrontObj.GetComponent<UISprite>().depth;
		}
		if (enemyHpFrameBgObj != null)
		{
			depthHpFrameBg = enemyHpFrameBgObj.GetComponent<UISprite>().depth;
		}
		depthHpAttribute = enemyAttributeIconObj.GetComponent<UISprite>().depth;
		depthHpSubAttribute = enemySubAttributeIconObj.GetComponent<UISprite>().depth;
		if (enemyAttributeIconFrameObj != null)
		{
			depthHpAttributeFrame = enemyAttributeIconFrameObj.GetComponent<UISprite>().depth;
		}
		depthShadow = enemyShadow.GetComponent<UISprite>().depth;
		depthDamageLabel = totalDamageObj.GetComponent<UILabel>().depth;
		depthTarget = attackTargetObj.GetComponent<UISprite>().depth;
		if (aiDangerHpBarDangerObject != null)
		{
			depthHpBarDanger = aiDangerHpBarDangerObject.GetComponent<UISprite>().depth;
		}
		if (aiDangerHpBarSurfaceObject != null)
		{
			depthHpBarSurface = aiDangerHpBarSurfaceObject.GetComponent<UISprite>().depth;
		}
		if (aiDangerFrame1Object != null)
		{
			depthAngerFrame1 = aiDangerFrame1Object.GetComponent<UISprite>().depth;
		}
		if (aiDangerFrame2Object != null)
		{
			depthAngerFrame2 = aiDangerFrame2Object.GetComponent<UISprite>().depth;
		}
	}

	/// <summary>
	/// Sets each depth to its cached base plus _depth, so repeated calls do not accumulate and
	/// addDepth(0) restores the originals. Break-related objects are handled by
	/// addDepthBreakObject.
	/// </summary>
	public void addDepth(int _depth)
	{
		enemyThumTex.GetComponent<UITexture>().depth = depthMonster + _depth;
		enemyAttackTurnLabel.GetComponent<UILabel>().depth = depthHpTurnNum + _depth;
		enemyHpBarObj.GetComponent<UISprite>().depth = depthHpBar + _depth;
		enemyHpFrameObj.GetComponent<UISprite>().depth = depthHpFrame + _depth;
		if (enemyHpFrameFrontObj != null)
		{
			enemyHpFrameFrontObj.GetComponent<UISprite>().depth = depthHpFrameFront + _depth;
		}
		if (enemyHpFrameBgObj != null)
		{
			enemyHpFrameBgObj.GetComponent<UISprite>().depth = depthHpFrameBg + _depth;
		}
		enemyAttributeIconObj.GetComponent<UISprite>().depth = depthHpAttribute + _depth;
		enemySubAttributeIconObj.GetComponent<UISprite>().depth = depthHpSubAttribute + _depth;
		if (enemyAttributeIconFrameObj != null)
		{
			enemyAttributeIconFrameObj.GetComponent<UISprite>().depth = depthHpAttributeFrame + _depth;
		}
		enemyShadow.GetComponent<UISprite>().depth = depthShadow + _depth;
		totalDamageObj.GetComponent<UILabel>().depth = depthDamageLabel + _depth;
		attackTargetObj.GetComponent<UISprite>().depth = depthTarget + _depth;
		if (aiDangerHpBarDangerObject != null)
		{
			aiDangerHpBarDangerObject.GetComponent<UISprite>().depth = depthHpBarDanger + _depth;
		}
		if (aiDangerHpBarSurfaceObject != null)
		{
			aiDangerHpBarSurfaceObject.GetComponent<UISprite>().depth = depthHpBarSurface + _depth;
		}
		if (aiDangerFrame1Object != null)
		{
			aiDangerFrame1Object.GetComponent<UISprite>().depth = depthAngerFrame1 + _depth;
		}
		if (aiDangerFrame2Object != null)
		{
			aiDangerFrame2Object.GetComponent<UISprite>().depth = depthAngerFrame2 + _depth;
		}
		addDepthBreakObject(_depth);
	}
}
