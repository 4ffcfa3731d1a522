/*
 * Implements the battle controller's passive "auto skill" abilities as private helpers. Some only
 * report a flag or a unit index for the caller to act on; others apply damage, buffs or seals
 * directly. Most scan a battlePlayerData's unitData array, skip dead units, and test each entry of
 * a unit's skillData.abilityList against one AUTO_SKILL_EFFECT value, reading OptionValue,
 * Attribute, Tribe or the entry's effect value as parameters. Several act only when
 * checkEnemyPlayerBattle() is true, reaching the opposing party through getBattleEnemyPlayer or
 * BattleEnemyPlayer and otherwise using enemyList. Sacrifice damage runs from
 * checkTurnEndSacrifice through checkAbilityTurnEndSacrifice into
 * checkAbilityTargetUnitHpRatioSacrifice, which deals lethal damage and then re-runs
 * checkAbilityDamageRecover on the target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class battleMain : MonoBehaviour {

	//----------------------------------------------------------------------------------
	//ターンが始まった直後にランダムでターゲットを変える(狂怨)
	private bool abilityTargetRandom( ref battlePlayerData _battlePlayer, int _unit )
	{
		//ターンが始まった直後にランダムでターゲットを変えるチェック
		if ( _battlePlayer.unitData[ _unit ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TARGET_RANDOM ) ) {
			// Only reports that the unit has the random-target ability; choosing the new target is
			// left to the caller.
			return true;
		}
		return false;
	}

	//----------------------------------------------------------------------------------
	private bool checkPlayerMonsterAwaken()
	{
		// Reads the BattlePlayer field rather than a parameter, and stops at the first unit with
		// arousalAbilityLearn set; an empty party gives false.
		for ( int i = 0; i < BattlePlayer.unitData.Length; i++ ) {
			if ( BattlePlayer.unitData[ i ].skillData.arousalAbilityLearn == true ) {
				return true;
			}
		}

		return false;
	}


	//HP回復(メリュジーヌ子供)
	//カウント3以上消滅で発動(前世の誓い)
	//HPが基準以下で回復(覚悟回復)
	//========================================
	//HP回復チェック
	private void checkAbilityDamageRecover( ref battlePlayerData _battlePlayer, int _unit )
	{
		//死んでいたら回復しない
		if ( _battlePlayer.unitData[ _unit ].checkDead() == true ) {
			// Returning before the scan means a unit that died from the triggering damage can
			// never be revived by the below-HP recovery.
			return;
		}

		//スキルデータ1つ毎に個別の効果(パラメータ)を持つため、リストにしています
		for ( int i = 0; i < _battlePlayer.unitData[ _unit ].skillData.abilityList.Count; i++ ) {
			// Each list entry is tested on its own because each carries its own threshold and
			// effect value, so a unit with two matching entries can heal twice in one call.
			if ( _battlePlayer.unitData[ _unit ].skillData.checkAbilitySingle( i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TARGET_HP_BELOW_ONCE_RECOVER ) ) {
				//スキル使用チェック
				if ( _battlePlayer.unitData[ _unit ].skillData.checkAbilityUse( i, 1 ) == false ) {
					// The entry is skipped when checkAbilityUse(i, 1) rejects it;
					// addAbilityUseCount at the end of a successful heal is what moves the entry
					// toward that limit.
					continue;
				}

				// Integer truncation of the HP ratio: 299 of 1000 HP gives 29.9, stored as 29, so
				// an OptionValue of 30 fires and 29 also fires because the test below is
				// inclusive.
				int _hpPercent = ( int )( ( float )_battlePlayer.unitData[ _unit ].unitHp * 100.0f / ( float )_battlePlayer.unitData[ _unit ].unitMaxHp );
				if ( _hpPercent <= _battlePlayer.unitData[ _unit ].skillData.abilityList[ i ].autoSkillData.OptionValue ) {
					//自動回復スキル発動
					_battlePlayer.unitData[ _unit ].skillData.abilityRecoverEffectLarge = false;
					// The flag is cleared first so a large effect from an earlier entry or call
					// does not carry over; AnimationLevel 2 or higher selects the large version.
					if ( _battlePlayer.unitData[ _unit ].skillData.abilityList[ i ].autoSkillData.AnimationLevel > 1 ) {
						//レアリティに応じて演出を変更
						_battlePlayer.unitData[ _unit ].skillData.abilityRecoverEffectLarge = true;
					}

					// The heal amount comes from getAbilityEffectValue for this entry, and the
					// same large/small flag picks both the visual passed here and the sound below.
					unitActionSkillRatioRecover( ref _battlePlayer, _unit, _battlePlayer.unitData[ _unit ].skillData.getAbilityEffectValue( i ), _battlePlayer.unitData[ _unit ].skillData.abilityRecoverEffectLarge, 0 );

					//効果音
					if ( _battlePlayer.unitData[ _unit ].skillData.abilityRecoverEffectLarge == true ) {
						GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_LARGE );
					} else {
						GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HEAL_ALL_SMALL );
					}
					//使用カウント加算
					_battlePlayer.unitData[ _unit ].skillData.addAbilityUseCount( i );
				}
			}
		}
	}

	//----------------------------------------------------------------------------------
	//条件未達成の単発ダメージを受けキャラ非死亡時、かばうを持つ仲間が発動(ヘイニャン)
	//単発ダメージを受け非死亡時かばう持ちに肩代わり
	//条件(_targetUnit)=かばうを持つキャラ自身
	//条件(_damage)=かばうで肩代わりする可能性のあるダメージ
	private int getAvilityDamageReceiveUnit( ref battlePlayerData _battlePlayer, int _targetUnit, int _damage )
	{
		// Only lethal hits are redirected: with 500 HP a 500 damage hit goes on to the search,
		// while 501 HP returns -1 at once.
		if ( _battlePlayer.unitData[ _targetUnit ].unitHp > _damage ) {
			return -1;
		}
		// The first living ally in array order that has the receive ability is returned, so with
		// two such allies the lower slot always takes the hit.
		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			if ( i == _targetUnit ) {
				continue;
			}
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}
			if ( _battlePlayer.unitData[ i ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_OVER_DAMAGE_RECEIVE ) ) {
				return i;
			}
		}
		return -1;
	}

	//----------------------------------------------------------------------------------
	//ターン終了時、自分以外の条件にあうキャラの残りHPを即死ダメージにする(アポロン)
	//スキルを発動して生存条件(対象・性別)のキャラが死亡した跡に一度だけ発動(ツクヨミ)
	//性別をスキル側に指定
	//ターン終了時、スキルを発動した仲間の性別条件に合うキャラを即死ダメージ
	//スキルを発動して生存の条件(対象・性別)のキャラが死亡後、一度だけHPが1残る(興国の礎)
	private bool checkTurnEndSacrifice()
	{
		// Both sides are checked even if the first one fires, so the result is true when either
		// side used a sacrifice ability.
		bool usedAbility = false;

		if ( checkAbilityTurnEndSacrifice( ref turnBattlePlayer ) == true ) {
			usedAbility = true;
		}

		if ( checkEnemyPlayerBattle() == true ) {
			if ( checkAbilityTurnEndSacrifice( ref turnBattleEnemyPlayer ) == true ) {
				usedAbility = true;
			}
		}

		return usedAbility;
	}
	private bool checkAbilityTurnEndSacrifice( ref battlePlayerData _battlePlayer )
	{
		// Filled only by the gender branch, and reused there for both the offset and the
		// enemy-side damage.
		bool usedAbility = false;
		battlePlayerData targetBattlePlayer = null;

		//パーティ全員確認
		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら戦えない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			for ( int j = 0; j < _battlePlayer.unitData[ i ].skillData.abilityList.Count; j++ ) {
				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TURN_END_OTHER_UNIT_SACRIFICE ) ) {
					// OptionValue is the number of draws; each draw picks a fresh random living
					// ally other than the caster, and a draw that finds no one (-1) does nothing.
					for ( int k = 0; k < _battlePlayer.unitData[ i ].skillData.abilityList[ j ].autoSkillData.OptionValue; k++ ) {
						//ターン終了時、自分以外の残りHPを即死ダメージにする
						int _targetAbilityUnitIndex = getPartyLiveOtherUnitIndex( ref _battlePlayer, i );

						if ( _targetAbilityUnitIndex != -1 ) {
							if ( checkAbilityTargetUnitHpRatioSacrifice( ref _battlePlayer, _targetAbilityUnitIndex, false ) == true ) {
								usedAbility = true;
							}
						}
					}
				}

				// The gender sacrifice is applied only in battles against an enemy player, and it
				// can hit units on either side.
				if ( checkEnemyPlayerBattle() == true ) {
					//一度限り使用可能なスキルのため、使用チェックを省いています
					if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TURN_END_TARGET_GENDER_SACRIFICE ) ) {
						List<int> _customPartyCharacterList = new List<int>();
						// OptionValue is read as a gender value here, not as a count as in the
						// branch above.
						monsterMasterData.MONSTER_GENDER _gender = ( monsterMasterData.MONSTER_GENDER )_battlePlayer.unitData[ i ].skillData.abilityList[ j ].autoSkillData.OptionValue;
						// A count of 1 makes the selection loop below run exactly once.
						int _targetCount = 1;
						
						_customPartyCharacterList.Clear();
						//抽出スキルをもつキャラから見たパーティを参照して対象の性別がいた場合はパーティ0+キャラ位置を入れる
						for ( int k = 0; k < _battlePlayer.unitData.Length; k++ ) {
							//死んでいたらこの処理には入れない
							if ( _battlePlayer.unitData[ k ].checkDead() ) {
								continue;
							}
							// Only living units that pass checkGender join the pool, so dead units
							// can never be drawn.
							if ( _battlePlayer.unitData[ k ].skillData.checkGender( _gender, _battlePlayer.unitData[ k ].gender ) ) {
								_customPartyCharacterList.Add( k );
							}
						}
						//アリーナの相手も抽出スキルをもつキャラから見たパーティを参照して対象の性別がいた場合はパーティ1+キャラ位置を入れる
						targetBattlePlayer = getBattleEnemyPlayer( _battlePlayer.playerUserId );
						// The offset is the sum of both party sizes, which is still larger than
						// every own slot and every enemy slot, so a modulo by it gives back the
						// plain slot for either side.
						int _enemyIndexOffset = _battlePlayer.unitData.Length + ( ( targetBattlePlayer != null ) ? targetBattlePlayer.unitData.Length : 0 );
						if ( targetBattlePlayer != null ) {
							for ( int l = 0; l < targetBattlePlayer.unitData.Length; l++ ) {
								if ( targetBattlePlayer.unitData[ l ].checkDead() ) {
									continue;
								}
								if ( targetBattlePlayer.unitData[ l ].skillData.checkGender( _gender, targetBattlePlayer.unitData[ l ].gender ) ) {
									// Enemy units are stored with _enemyIndexOffset added
									// to their slot, so own and enemy entries can share one list
									// of ints. Values below the offset are own slots, and values
									// at or above it are enemy slots.
									int _customPartyPlayerIndex = _enemyIndexOffset + l;
									_customPartyCharacterList.Add( _customPartyPlayerIndex );
								}	
							}
						}

						//対象の性別キャラを1(一度限り使用のため)ランダムで選んで即死ダメージ処理
						for ( int i2 = 0; i2 < _targetCount; i2++ ) {
							if ( _customPartyCharacterList.Count > 0 ) {
								int selectRandomPlayerIndex;
								int targetCharaIndex;
								// The result is used directly as an index into the pool, so each
								// living candidate of either side has an equal chance.
								selectRandomPlayerIndex = random( 0, _customPartyCharacterList.Count );
								// Example with 5 own and 5 enemy units: the offset is 10, own slot
								// 3 is stored as 3 and enemy slot 2 as 12, and 12 % 10 gives 2
								// while 3 % 10 gives 3.
								targetCharaIndex = ( _customPartyCharacterList[ selectRandomPlayerIndex ] % _enemyIndexOffset );
								if ( targetCharaIndex < 0 ) {
									//指定キャラがいない(通常はあり得ない)
									continue;
								}

								// Both branches re-check the slot against that party's length and
								// pass true, so the target's patience ability may let it survive.
								if ( _customPartyCharacterList[ selectRandomPlayerIndex ] < _enemyIndexOffset ) {
									//自分パーティ
									if ( ( _battlePlayer.unitData.Length - 1 >= targetCharaIndex ) && ( checkAbilityTargetUnitHpRatioSacrifice( ref _battlePlayer, targetCharaIndex, true ) == true ) ) {
										usedAbility = true;
									}
								} else {
									//敵パーティ
									if ( targetBattlePlayer != null ) {
										//十分に安全チェックしたが、念のため
										if ( ( targetBattlePlayer.unitData.Length - 1 >= targetCharaIndex ) && ( checkAbilityTargetUnitHpRatioSacrifice( ref targetBattlePlayer, targetCharaIndex, true ) == true ) ) {
											usedAbility = true;
										}	
									}
								}
								//同一範囲を参照しないよう使い終わった数値は配列から削除しておく
								_customPartyCharacterList.RemoveAt( selectRandomPlayerIndex );
							}
						}
					}
				}
			}
		}

		return usedAbility;
	}

	//----------------------------------------------------------------------------------
	private int getPartyLiveOtherUnitIndex( ref battlePlayerData _battlePlayer, int _selfIndex )
	{
		// A party of one, or one whose other members are all dead, leaves the list empty and
		// returns -1.
		int targetAbilityUnitIndex = -1;
		System.Collections.Generic.List<int> selectIndexList = new System.Collections.Generic.List<int>();

		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			if ( _selfIndex == i ) {
				//自分自身は参照しない
				continue;
			}

			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			selectIndexList.Add( i );
		}

		if ( selectIndexList.Count > 0 ) {
			//ランダム抽選
			int selectIndex = random( 0, selectIndexList.Count );
			targetAbilityUnitIndex = selectIndexList[ selectIndex ];
		}

		return targetAbilityUnitIndex;
	}

	//----------------------------------------------------------------------------------
	//残りHP分の即死ダメージ
	private bool checkAbilityTargetUnitHpRatioSacrifice( ref battlePlayerData _battlePlayer, int _unitIndex, bool _checkPatience )
	{
		// Accepting -1 lets callers pass the result of getPartyLiveOtherUnitIndex straight in
		// without checking it first.
		if ( _unitIndex == -1 ) {
			return( false );
		}

		if ( _battlePlayer.unitData[ _unitIndex ].checkDead() ) {
			return( false );
		}

		// Score and total damage are credited with the full current HP before the hit, even if the
		// unit then survives it.
		addScoreEventDataDamagePoint( _battlePlayer.unitData[ _unitIndex ].unitHp );
		addScoreUnitTotalDamage( _battlePlayer.unitData[ _unitIndex ].unitHp );

		bool skillActivate = false;		
		if ( _checkPatience ) {
			// The patience check runs only when the caller asks for it; its result becomes the
			// survive flag given to hpDamage.
			skillActivate = getAbilityPatience( ref _battlePlayer, _unitIndex, _battlePlayer.unitData[ _unitIndex ].unitHp );
		}

		// In the arena tutorial the player's side always gets the survive flag, overriding the
		// patience result.
		if ( ( tutorialController.tutoriarArena == true ) && ( _battlePlayer.playerFlag == true ) ) {
			//チュートリアルではプレイヤー側は死なない
			skillActivate = true;
		}

		// The damage equals the current HP, so it is exactly lethal unless the flag or an
		// invincible state prevents it.
		gb2PlayerUnit._UNIT_DAMAGE_STATE _damageState = _battlePlayer.unitData[ _unitIndex ].hpDamage( _battlePlayer.unitData[ _unitIndex ].unitHp, skillActivate );
		if ( _damageState == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_DEAD ) {
			updateUnitDead();
		} else {
			// A unit that is neither dead nor invincible gets no extra handling here beyond the
			// recovery check below.
			if ( _damageState == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_INVINCIBLE ) {
				setInvincibleEffect( ref _battlePlayer, _unitIndex );
			}
		}
		//効果で死んだ場合当然回復スキルは発動しないが、死なないスキルの可能性があるためチェック
		checkAbilityDamageRecover( ref _battlePlayer, _unitIndex );

		//演出
		List<string> autoRemoveExcludeEffectsNameList = new List<string>();
		autoRemoveExcludeEffectsNameList.Add( "Text" );
		// Entries named "Text" are passed in the exclude list for the effect's automatic removal.
		loadEffectDataParticleOffObject( deathDamageEffectPrefab, _battlePlayer.unitData[_unitIndex].getWorldPos().x, _battlePlayer.unitData[_unitIndex].getWorldPos().y, 1.0f, false, autoRemoveExcludeEffectsNameList );
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_HIT_ENEMY_NOMAL );  //インパクト音
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_MIKATA_DEAD );  //ミカタ死亡
		
		//すぐに即死ダメージを反映させたいので実行
		setAbilityUnitDead( ref _battlePlayer, -1, -1 );

		// True is returned whenever the guards were passed, even if the unit survived, so callers
		// learn that the effect was performed, not that a unit died.
		return( true );
	}

	//----------------------------------------------------------------------------------
	private void setAbilityStartUpdate( ref battlePlayerData _battlePlayer )
	{
		// All values are cleared on every unit before any are set again, because the All and Group
		// variants can write to units other than the owner; clearing inside the second loop would
		// erase buffs already given.
		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			_battlePlayer.unitData[ i ].skillData.clearAbilitySkillEffectValueUp();
		}

		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			for ( int j = 0; j < _battlePlayer.unitData[ i ].skillData.abilityList.Count; j++ ) {
				// The three variants are tested independently, so one entry could match more than
				// one of them.
				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_EFFECT_VALUE_UP ) ) {
					setAbilitySkillEffectValueUp( ref _battlePlayer, i, j );
				}

				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_EFFECT_VALUE_UP_ALL ) ) {
					setAbilitySkillEffectValueUpAll( ref _battlePlayer, i, j );
				}

				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_EFFECT_VALUE_UP_GROUP ) ) {
					setAbilitySkillEffectValueUpGroup( ref _battlePlayer, i, j );
				}
			}
		}
	}

	//----------------------------------------------------------------------------------
	//攻撃を受けた時に敵へ状態異常を与えるカウンタースキル
	private bool checkAbnormalStateCounter( ref battlePlayerData _battlePlayer )
	{
		// Only decides whether any living, hit unit has an unused counter;
		// enemyAbnormalStateCounter is what applies it.
		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			if ( checkUnitAbnormalStateCounter( ref _battlePlayer, i ) ) {
				return true;
			}
		}

		return false;
	}

	//----------------------------------------------------------------------------------
	private bool checkUnitAbnormalStateCounter( ref battlePlayerData _battlePlayer, int _unit )
	{
		//死んでいたら発動しない
		if ( _battlePlayer.unitData[ _unit ].checkDead() ) {
			// Mirrors the per-unit conditions of enemyAbnormalStateCounter (alive, hit this turn,
			// use flag still false) so the two stay consistent.
			return false;
		}

		//攻撃を受けていなかったら発動しない
		if ( _battlePlayer.unitData[ _unit ].turnDamageHit == false ) {
			return false;
		}

		//スキルシール(モルガン3世限定スキル)
		if ( _battlePlayer.unitData[ _unit ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_SEALED_COUNTER ) ) {
			// The seal counter counts only in battles against an enemy player, while the damage-up
			// counter below counts in any battle.
			if ( checkEnemyPlayerBattle() == true ) {
				if ( _battlePlayer.unitData[ _unit ].skillData.abilityUseSkillSealedCounter == false ) {
					return true;
				}
			}
		}

		//カウント3ダメージアップ
		if ( _battlePlayer.unitData[ _unit ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DAMAGE_UP_COUNTER ) ) {
			if ( _battlePlayer.unitData[ _unit ].skillData.abilityUseDamageUpCounter == false ) {
				return true;
			}
		}

		return false;
	}

	//----------------------------------------------------------------------------------
	private bool enemyAbnormalStateCounter( ref battlePlayerData _battlePlayer, int _targetEnemy )
	{
		bool useAbility = false;

		//相手がいなかったら発動しない
		if ( _targetEnemy == -1 ) {
			// With no target the method returns before any use flag is set, so the counters stay
			// available.
			return( useAbility );
		}

		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら発動しない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			//攻撃を受けていなかったら発動しない
			if ( _battlePlayer.unitData[ i ].turnDamageHit == false ) {
				continue;
			}

			for ( int j = 0; j < _battlePlayer.unitData[ i ].skillData.abilityList.Count; j++ ) {
				//スキルシール(モルガン3世限定スキル)
				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle(j,  masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_SEALED_COUNTER ) ) {
					if ( _battlePlayer.unitData[ i ].skillData.abilityUseSkillSealedCounter == false ) {
						// OptionValue is the number of turns the target's skills stay sealed.
						int sealedCount = _battlePlayer.unitData[ i ].skillData.abilityList[ j ].autoSkillData.OptionValue;

						// Outside enemy-player battles the seal does nothing, yet the use flag
						// below is still set, which consumes the counter.
						if ( checkEnemyPlayerBattle() == true ) {
							// A silent guard blocks the seal, but useAbility and the use flag are
							// still set, so the counter is consumed and its effect still plays.
							if ( BattleEnemyPlayer.unitData[ _targetEnemy ].skillData.checkSilentGuard() == false ) {
								BattleEnemyPlayer.unitData[ _targetEnemy ].skillData.setSkillSealedTurn( sealedCount );
							}
							useAbility = true;
						} else {
						}

						//使用フラグはここで立てる。戦闘前もここを通るが、毎ターン処理なので問題ないと思う。
						_battlePlayer.unitData[ i ].skillData.abilityUseSkillSealedCounter = true;
					}
				}

				//カウンター3ダメージアップ
				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DAMAGE_UP_COUNTER ) ) {
					if ( _battlePlayer.unitData[ i ].skillData.abilityUseDamageUpCounter == false ) {
						// Attribute gives the damage-up type, OptionValue its duration in turns,
						// and the effect value its size.
						int damageUpType = _battlePlayer.unitData[ i ].skillData.abilityList[ j ].autoSkillData.Attribute;
						int damageUpTurnCount = _battlePlayer.unitData[ i ].skillData.abilityList[ j ].autoSkillData.OptionValue;
						int damageUpValue = _battlePlayer.unitData[ i ].skillData.getAbilityEffectValue( j );

						// The target index refers to the BattleEnemyPlayer party in enemy-player
						// battles and to enemyList otherwise.
						if ( checkEnemyPlayerBattle() == true ) {
							BattleEnemyPlayer.unitData[ _targetEnemy ].skillData.setDamageUp( damageUpType, damageUpTurnCount, damageUpValue );
							useAbility = true;
						} else {
							enemyList[ _targetEnemy ].setDamageUp( damageUpType, damageUpTurnCount, damageUpValue );
							useAbility = true;
						}

						//使用フラグはここで立てる。戦闘前もここを通るが、毎ターン処理なので問題ないと思う。
						_battlePlayer.unitData[ i ].skillData.abilityUseDamageUpCounter = true;
					}
				}
			}
		}

		// One effect and one sound play at the target per call, however many counters fired.
		if ( useAbility == true ) {
			//演出
			if ( checkEnemyPlayerBattle() == true ) {
				loadEffectDataParticle( damageUpEffectPrefab, BattleEnemyPlayer.unitData[ _targetEnemy ].getWorldPos().x, BattleEnemyPlayer.unitData[ _targetEnemy ].getWorldPos().y, 2.0f, false );
			} else {
				loadEffectDataParticle( damageUpEffectPrefab, enemyList[ _targetEnemy ].getWorldPos().x, enemyList[ _targetEnemy ].getWorldPos().y, 2.0f, false );
			}
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_OJAMA_DAMAGE ); //デバフ音
		}
		return useAbility;
	}

	//----------------------------------------------------------------------------------
	//お邪魔マリー(スキルシール)スキル使用不可対象を取得
	private int getAbilityCounterSealedUnitIndex( ref battlePlayerData _battlePlayer )
	{
		//アリーナ(エネミーあり)でしかこの処理は入れない
		if ( checkEnemyPlayerBattle() == false ) {
			// Returns the first living unit in array order with the counter-seal ability, or -1
			// outside enemy-player battles, for a null party, or when none has it.
			return( -1 );
		}

		if ( _battlePlayer == null ) {
			//おそらく通常はあり得ない
			return( -1 );
		}

		//パーティ全員確認
		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら戦えない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			if ( _battlePlayer.unitData[ i ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_COUNTER_SEALED ) ) {
				return( i );
			}
		}

		//無効
		return( -1 );
	}

	//----------------------------------------------------------------------------------
	//裏ワザ(コンボ数増加)
	//ピンクシュガーマウス
	//シニストラ盤(コンボ数増加)
	//テラスティ盤(コンボ数増加)
	//デネブ(コンボ数増加)
	private int getAbilityComboPlusNum( ref battlePlayerData _battlePlayer )
	{
		// Sums over living units, so two living units with +1 each give +2; a party with none
		// gives 0.
		int _plusNum = 0;

		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら戦えない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			if ( _battlePlayer.unitData[ i ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_COMBO_PLUS ) ) {
				_plusNum += _battlePlayer.unitData[ i ].skillData.getAbilityTypeEffectValue( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_COMBO_PLUS );
			}
		}
		return( _plusNum );
	}

	//----------------------------------------------------------------------------------
	//最後の咆哮・アリーナ(コンボ勝利)
	private void setAbilityComboWin( ref battlePlayerData _battlePlayer )
	{
		// Both bonuses are reset on every unit, dead ones included, before being rebuilt, so
		// bonuses from a previous call do not remain.
		int _upParam;

		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			_battlePlayer.unitData[ i ].skillData.abilityComboWinParamUpAtk = 0;
			_battlePlayer.unitData[ i ].skillData.abilityComboWinParamUpDef = 0;
		}

		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら戦えない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			for ( int j = 0; j < _battlePlayer.unitData[ i ].skillData.abilityList.Count; j++ ) {
				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_COMBO_WIN_GUARD_UP_ALL_ARENA ) ) {
					// The defence bonus is the plain effect value, given to every living member of
					// the owner's party.
					_upParam = _battlePlayer.unitData[ i ].skillData.getAbilityEffectValue( j );

					for ( int k = 0; k < _battlePlayer.unitData.Length; k++ ) {
						//死んでいたら戦えない
						if ( _battlePlayer.unitData[ k ].checkDead() ) {
							continue;
						}
						_battlePlayer.unitData[ k ].skillData.setAbilityComboWinParamUpDef( _upParam );
					}
				}
				
				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_COMBO_WIN_ATTACK_UP_ALL_ARENA ) ) {
					// The attack bonus scales with the party's pzlMatch: an effect value of 10
					// with pzlMatch 3 gives 30.
					_upParam = _battlePlayer.unitData[ i ].skillData.getAbilityEffectValue( j ) * _battlePlayer.pzlMatch;

					for ( int k = 0; k < _battlePlayer.unitData.Length; k++ ) {
						//死んでいたら戦えない
						if ( _battlePlayer.unitData[ k ].checkDead() ) {
							continue;
						}
						_battlePlayer.unitData[ k ].skillData.setAbilityComboWinParamUpAtk( _upParam );
					}
				}
			}
		}
	}

	//----------------------------------------------------------------------------------
	//母へ捧げる歌・アリーナ(コンボ敗北)
	private void setAbilityComboLose( ref battlePlayerData _battlePlayer )
	{
		// Unlike the combo-win bonus, the reverse skill attack-up goes only to the unit that owns
		// the ability, and nothing is reset first.
		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら戦えない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			for ( int j = 0; j < _battlePlayer.unitData[ i ].skillData.abilityList.Count; j++ ) {
				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ARENA_AFTER_ATTACK_SKILL_DAMAGE_UP ) ) {
					_battlePlayer.unitData[ i ].skillData.setAbilityArenaReverseSkillAttackUp( _battlePlayer.unitData[ i ].skillData.getAbilityEffectValue( j ) );
				}
			}
		}
	}

	//----------------------------------------------------------------------------------
	//陽虚ノ身体(アリーナ) 敵の死亡処理を逆向きで使用
	private bool checkAbilityUnitDeadSealed( ref battlePlayerData _abilityPlayer )
	{
		//アリーナ(エネミーあり)でしかこの処理は入れない
		if ( checkEnemyPlayerBattle() == false ) {
			// Looks at the party opposing _abilityPlayer and reports whether any living member has
			// the dead-ability-seal ability.
			return( false );
		}

		if ( _abilityPlayer == null ) {
			//おそらく通常はあり得ない
			return( false );
		}

		battlePlayerData _battlePlayer = getBattleEnemyPlayer( _abilityPlayer.playerUserId );

		//敵パーティ全員確認
		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら発動しない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			//敵のスキルを確認
			//発動済みでも発動する
			if ( _battlePlayer.unitData[ i ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_DEAD_ABILITY_SEALED ) ) {
				return( true );
			}
		}

		return( false );
	}

	//----------------------------------------------------------------------------------
	private void updateUnitSkillState( ref battlePlayerData _battlePlayer, int _unit )
	{
		// Restarts the unit's attack charge before its skill aura effect and per-turn bonuses are
		// refreshed.
		_battlePlayer.unitData[ _unit ].attackChargeStart( false );

		//SKILL_AURAエフェクトをキャラの変わった位置に再生し直す
		if ( _battlePlayer.unitData[ _unit ].unitSkillEffect != null ) {
			// An inactive aura is stopped, cleared and moved before it is shown again, so old
			// particles do not appear at the previous position; an active one is only moved.
			if ( _battlePlayer.unitData[ _unit ].unitSkillEffect.activeSelf == false ) {
				iTween.Stop( _battlePlayer.unitData[ _unit ].unitSkillEffect );

				_battlePlayer.unitData[ _unit ].unitSkillEffect.transform.particleSystem.Stop( true );
				_battlePlayer.unitData[ _unit ].unitSkillEffect.transform.particleSystem.Clear();

				Util.SetX( _battlePlayer.unitData[ _unit ].unitSkillEffect.transform, _battlePlayer.unitData[ _unit ].getWorldPosThumTex().x );
				Util.SetY( _battlePlayer.unitData[ _unit ].unitSkillEffect.transform, _battlePlayer.unitData[ _unit ].getWorldPosThumTex().y );
				changeEnableEmission( _battlePlayer.unitData[ _unit ].unitSkillEffect, true );
				_battlePlayer.unitData[ _unit ].unitSkillEffect.SetActive( true );
			} else {
				Util.SetX( _battlePlayer.unitData[ _unit ].unitSkillEffect.transform, _battlePlayer.unitData[ _unit ].getWorldPosThumTex().x );
				Util.SetY( _battlePlayer.unitData[ _unit ].unitSkillEffect.transform, _battlePlayer.unitData[ _unit ].getWorldPosThumTex().y );
			}
		}

		_battlePlayer.unitData[ _unit ].equipWeaponData.updateActivatedSkillEffect();
		//攻撃アップ％スキルがあれば解除(効果は毎ターン初期化)
		_battlePlayer.unitData[ _unit ].clearAttackUpPercent();

		// The shared playSkillAuraSe flag makes only the first call play the aura sound; later
		// calls stay silent until something clears the flag.
		if ( playSkillAuraSe == false ){
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_SKILL_AURA, true);
			playSkillAuraSe = true;
		}
	}

	//----------------------------------------------------------------------------------
	//皐之冕(変換パネルの属性を変化させる)
	private int getAbilityConversionOperationAttribute( ref battlePlayerData _battlePlayer )
	{
		// 0 means no ability applies; the last matching non-zero Attribute in scan order wins, so
		// a later unit overrides an earlier one.
		int abilityAttribute = 0;

		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら戦えない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			for ( int j = 0; j < _battlePlayer.unitData[ i ].skillData.abilityList.Count; j++ ) {
				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_CHANGE_COLOR_CONVERSION_OPERATION ) ) {
					//不正値は使われないと思うが、それでも念のため
					if ( _battlePlayer.unitData[ i ].skillData.abilityList[ j ].autoSkillData.Attribute != 0 ) {
						abilityAttribute = _battlePlayer.unitData[ i ].skillData.abilityList[ j ].autoSkillData.Attribute;
					}
				}
			}
		}

		return( abilityAttribute );
	}

	//天気に合わせて、相手のスキルが使用できなくなる（冬の装いに戻れ)
	private bool checkAbilitySkillSealedForWeather( ref battlePlayerData _battlePlayer, int _unit )
	{
		for ( int i = 0; i < _battlePlayer.unitData[ _unit ].skillData.abilityList.Count; i++ ) {
			if ( _battlePlayer.unitData[ _unit ].skillData.checkAbilitySingle( i, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_WEATHER_GOOD_SKILL_UP_BAD_SKILL_SEALED ) ) {
				// The stage weather, cast to int, is compared with OptionValue; a single matching
				// entry is enough.
				if ( ( int )m_stageWeather == _battlePlayer.unitData[ _unit ].skillData.abilityList[ i ].autoSkillData.OptionValue ) {
					return true;
				}
			}
		}
		return false;
	}

	//----------------------------------------------------------------------------------
	//手足のボディーガード(アリーナ)
	private void checkAbilityArenaTurnStart( ref battlePlayerData _abilityPlayer )
	{
		//アリーナ(エネミーあり)でしかこの処理は入れない
		if ( checkEnemyPlayerBattle() == false ) {
			// Works only in battles against an enemy player.
			return;
		}

		if ( _abilityPlayer == null ) {
			//おそらく通常はあり得ない
			return;
		}

		//発動したアリーナのスキル持ちを識別して敵のスキル封印チェック
		battlePlayerData _battlePlayer = getBattleEnemyPlayer( _abilityPlayer.playerUserId );
		if ( _battlePlayer != null ) {
			//敵プレイヤーのスキルシールを初期化
			for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
				// Every enemy unit's seal is cleared first so the seal is rebuilt each turn from
				// the abilities that are currently active.
				_battlePlayer.unitData[ i ].skillData.clearAbilityFrontEnemySkillSealed();
			}
		}

		//自分側のスキルチェック
		for ( int i = 0; i < _abilityPlayer.unitData.Length; i++ ) {
			//死んでいたら発動しない
			if ( _abilityPlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			// An own unit in slot i seals the enemy unit in the same slot i, but only if that slot
			// exists and the enemy lacks a silent guard.
			if ( _abilityPlayer.unitData[ i ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ARENA_FRONT_ENEMY_SKILL_SEALED ) ) {
				//狂気のブーケカーラ(手足のボディーガード)
				if ( ( _battlePlayer != null ) && ( _battlePlayer.unitData.Length - 1 >= i ) && ( _battlePlayer.unitData[ i ].skillData.checkSilentGuard() == false ) ) {
					_battlePlayer.unitData[ i ].skillData.setAbilityFrontEnemySkillSealed();
				}
			}
		}
	}

	//----------------------------------------------------------------------------------
	//グリップ(アリーナ)
	//敵が回復スキルとレイジを使用したら、パーティが回復スキルを使用した割合の回復数値を減らす
	private int getAbilityArenaEnemyRecoverReduce( ref battlePlayerData _recoverPlayer )
	{
		// Returns 0 outside enemy-player battles or for a null party.
		int retRecoverReduceValue = 0;

		//アリーナ(エネミーあり)でしかこの処理は入れない
		if ( checkEnemyPlayerBattle() == false ) {
			return( retRecoverReduceValue );
		}

		if ( _recoverPlayer == null ) {
			//おそらく通常はあり得ない
			return( retRecoverReduceValue );
		}

		//回復スキルとレイジを使用したキャラの敵を見る
		battlePlayerData _battlePlayer = getBattleEnemyPlayer( _recoverPlayer.playerUserId );
		//敵パーティ全員確認
		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら発動しない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			for ( int j = 0; j < _battlePlayer.unitData[ i ].skillData.abilityList.Count; j++ ) {
				if ( _battlePlayer.unitData[ i ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ARENA_RECOVER_REDUCE ) ) {
					//回復割合を減らすが、複数いたら大きい方を採用
					int recoverReduceValue = _battlePlayer.unitData[ i ].skillData.getAbilityEffectValue( j );
					// Reductions are not added together: opposing holders with 20 and 30 give 30.
					if ( retRecoverReduceValue < recoverReduceValue ) {
						retRecoverReduceValue = recoverReduceValue;
					}
				}
			}
		}

		return( retRecoverReduceValue );
	}

	//----------------------------------------------------------------------------------
	//変わり身の断絶キリムト(属性変化無効)
	private bool checkAbilityNoChangeTribe()
	{
		bool ret = false;
		// The check passes if either side has the ability, because the own side is always checked
		// and the enemy side is checked in enemy-player battles.
		if ( checkAbilityPlayerNoChangeTribe( ref turnBattlePlayer ) ) {
			ret = true;
		}

		if ( checkEnemyPlayerBattle() == true ) {
			//敵側にスキルが存在しても関係なく属性は変化しない
			if ( checkAbilityPlayerNoChangeTribe( ref turnBattleEnemyPlayer ) ) {
				ret = true;
			}
		}

		return ret;
	}
	//バトラ・敵チェック
	private bool checkAbilityPlayerNoChangeTribe( ref battlePlayerData _battlePlayer )
	{
		//パーティ全員確認
		for ( int i = 0; i < _battlePlayer.unitData.Length; i++ ) {
			//死んでいたら戦えない
			if ( _battlePlayer.unitData[ i ].checkDead() ) {
				continue;
			}

			if ( _battlePlayer.unitData[ i ].skillData.checkAbility( masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_SKILL_TRIBE_CHANGE_NO_EFFECT ) ) {
				// Any one living holder is enough to block attribute changes.
				return true;
			}
		}
		return false;
	}

	//----------------------------------------------------------------------------------
	//生存している全キャラに残りHP分のダメージ（死亡しているキャラはダメージなし）
	private void abilityCommonDestiny( ref battlePlayerData _battlePlayer )
	{
		//UIのみのダメージ表示ラベル表示値
		int uiDamageDispValue;

		//パーティ全員確認
		for ( int j = 0; j < _battlePlayer.unitData.Length; j++ ) {
			//死んでいたら戦えない
			if ( _battlePlayer.unitData[ j ].checkDead() ) {
				// Each living unit takes damage equal to its current HP with no survive flag, so
				// only an invincible state can save it.
				continue;
			}

			//対象キャラの残りHP
			uiDamageDispValue = _battlePlayer.unitData[ j ].unitHp;
			//ワールドスコア加算
			addScoreEventDataDamagePoint( uiDamageDispValue );
			//総ダメージ計算
			addScoreUnitTotalDamage( uiDamageDispValue );

			gb2PlayerUnit._UNIT_DAMAGE_STATE _damageState = _battlePlayer.unitData[ j ].hpDamage( uiDamageDispValue, false );
			if ( _damageState == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_DEAD ) {
				updateUnitDead();
				// justDead is cleared right after the death update for this damage.
				_battlePlayer.unitData[ j ].justDead = false;
			} else {
				if ( _damageState == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_INVINCIBLE ) {
					setInvincibleEffect( ref _battlePlayer, j );
				}
			}

			// The player's own units reuse their attack label, which starts a one-second delayed
			// fade if it is visible; other units get a separate label 110 units below their local
			// position.
			if ( _battlePlayer.unitData[ j ].playerFlag == true ) {
				//ダメージ量表示
				_battlePlayer.unitData[ j ].attackLabel.setDamageLabel( uiDamageDispValue, _battlePlayer.unitData[ j ].getWorldPos().x, _battlePlayer.unitData[ j ].getWorldPos().y );
				if ( _battlePlayer.unitData[ j ].attackLabel.UnitAttackLabel.activeSelf == true ) {
					_battlePlayer.unitData[ j ].attackLabel.UnitAttackLabel.GetComponent<SpriteAnimCont>().Delay = 1.0f;
					_battlePlayer.unitData[ j ].attackLabel.UnitAttackLabel.GetComponent<SpriteAnimCont>().fadeOutStart(false);
				}
			} else {
				//自分側以外はダメージ表示ラベルを個別に表示
				setSingleDamageLabel( _battlePlayer.unitData[ j ].getLocalPos().x, _battlePlayer.unitData[ j ].getLocalPos().y - 110.0f,
									uiDamageDispValue, GameBattle2Constant._ATK_EVALUATION._ATK_EVALUATION_NORMAL, battleMain._DMG_VIEW_TYPE._NORMAL );
			}

			//演出
			setEffectDataParticle( damageEffectData, _battlePlayer.unitData[ j ].getWorldPos().x + notSeedRandom( -0.075f, 0.075f ), _battlePlayer.unitData[ j ].getWorldPos().y + notSeedRandom( -0.075f, 0.075f ), 1.0f );
		}
	}

	//----------------------------------------------------------------------------------
	//生存している全キャラに最大HPの割合でダメージ（死亡しているキャラはダメージなし）
	private void abilityDeadPartyDamage( ref battlePlayerData _battlePlayer, int _hpPercent )
	{
		// The damage is getSkillParam applied to each living unit's own max HP and _hpPercent, so
		// units with different max HP take different amounts.
		int _damage;

		//パーティ全員確認
		for ( int j = 0; j < _battlePlayer.unitData.Length; j++ ) {
			//死んでいたら戦えない
			if ( _battlePlayer.unitData[ j ].checkDead() ) {
				continue;
			}

			//最大HPの割合ダメージ値を取得
			_damage = getSkillParam( _battlePlayer.unitData[ j ].unitMaxHp, _hpPercent );
			//ワールドスコア加算
			addScoreEventDataDamagePoint( _damage );
			//総ダメージ計算
			addScoreUnitTotalDamage( _damage );

			// Unlike abilityCommonDestiny, justDead is left as hpDamage set it when the unit dies.
			gb2PlayerUnit._UNIT_DAMAGE_STATE _damageState = _battlePlayer.unitData[ j ].hpDamage( _damage, false );
			if ( _damageState == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_DEAD ) {
				updateUnitDead();
			} else {
				if ( _damageState == gb2PlayerUnit._UNIT_DAMAGE_STATE._UNIT_DAMAGE_STATE_INVINCIBLE ) {
					setInvincibleEffect( ref _battlePlayer, j );
				}
			}

			if ( _battlePlayer.unitData[ j ].playerFlag == true ) {
				//ダメージ量表示
				_battlePlayer.unitData[ j ].attackLabel.setDamageLabel( _damage, _battlePlayer.unitData[ j ].getWorldPos().x, _battlePlayer.unitData[ j ].getWorldPos().y );
				if ( _battlePlayer.unitData[ j ].attackLabel.UnitAttackLabel.activeSelf == true ) {
					_battlePlayer.unitData[ j ].attackLabel.UnitAttackLabel.GetComponent<SpriteAnimCont>().Delay = 1.0f;
					_battlePlayer.unitData[ j ].attackLabel.UnitAttackLabel.GetComponent<SpriteAnimCont>().fadeOutStart(false);
				}
			} else {
				//自分側以外はダメージ表示ラベルを個別に表示
				setSingleDamageLabel( _battlePlayer.unitData[ j ].getLocalPos().x, _battlePlayer.unitData[ j ].getLocalPos().y - 110.0f,
									_damage, GameBattle2Constant._ATK_EVALUATION._ATK_EVALUATION_NORMAL, battleMain._DMG_VIEW_TYPE._NORMAL );
			}

			//演出
			setEffectDataParticle( damageEffectData, _battlePlayer.unitData[ j ].getWorldPos().x + notSeedRandom( -0.075f, 0.075f ), _battlePlayer.unitData[ j ].getWorldPos().y + notSeedRandom( -0.075f, 0.075f ), 1.0f );
		}
	}

	//----------------------------------------------------------------------------------
	//指定種族からのダメージ無効
	private bool checkAbilityTargetTribeNoDamage( ref battlePlayerData _battlePlayer, int _unit, int _targetTribe )
	{
		bool useAbility = false;

		// The loop scans every entry even after a match, but the result is true as soon as any
		// entry's Tribe equals _targetTribe.
		for ( int j = 0; j < _battlePlayer.unitData[ _unit ].skillData.abilityList.Count; j++ ) {
			if ( _battlePlayer.unitData[ _unit ].skillData.checkAbilitySingle( j, masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_TARGET_TRIBE_NO_DAMAGE ) ) {
				if ( _battlePlayer.unitData[ _unit ].skillData.abilityList[ j ].autoSkillData.Tribe == _targetTribe ) {
					//該当者のダメージ無効
					useAbility = true;
				}
			}
		}

		return useAbility;
	}
}
