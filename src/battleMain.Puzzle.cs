/*
 * Runs the puzzle phase of a battle turn as a frame-by-frame state machine kept in mSeqPlay. Each
 * call runs one state. A state that wraps a sub-sequence polls that sub-main until it returns
 * true, then resets the next sub-sequence to INIT and moves on. The phase goes through
 * start-of-turn effects, piece selection, skills, a delete/drop loop that removes one match group
 * per pass, bonuses and weather, and combo evaluation. The board is a 6-by-5 grid, pzlMas[x][y],
 * whose cells hold indexes into pzl or -1. The helpers share scratch flags (checkPzlHor/Var),
 * delete marks (checkPzlDeleteHor/Var) and the counters pzlDelCountHor/Var.
 */
using UnityEngine;

using static MultiplayerSystem;


public partial class battleMain : MonoBehaviour
{
    //pzl
    private bool puzzleMain ()
    {
        // Only the END state sets this to true, so the method returns false on every call until
        // the whole phase has finished.
        bool ret = false;
        // Each call runs exactly one case. A new mSeqPlay value takes effect on the next call, and
        // every timed state subtracts Time.deltaTime once per call.
        switch (mSeqPlay)
        {
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_INIT:
                if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI)
                {
                    // SetSkipButton runs before the skip check, so a player who has already
                    // skipped still gets it.
                    SetSkipButton();
                    // In multiplayer, a player who has already skipped goes straight to piece
                    // selection. This bypasses every start-of-turn effect: turn limit, break mode,
                    // weapon, floor gimmick and ability.
                    if (MultiplayerSystem.Game.IsAlreadySkip)
                    {
                        mSeqPuzzleSelect = _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_INIT;
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT;
                        break;
                    }
                }

                // The turn-limit step runs only on stages with that gimmick. Both branches then
                // reach the break-mode start, so that step is never bypassed.
                if (m_gimmickTurnLimit) {
                    // Each sub-sequence is reset to INIT before its state is entered, so its main
                    // starts from the first step. Without the reset it would resume wherever it
                    // stopped last time.
                    m_seqLimitTurnStart = _SEQ_LIMIT_TURN_START.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_LIMIT_TURN;
                }
                else {
                    m_seqBreakModePuzzleStart = _SEQ_BREAK_MODE_PUZZLE_START.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_BREAK_MODE_START;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_LIMIT_TURN:
                // The state stays here, calling limitTurnStartMain on every call, until it reports
                // that it is done.
                if (limitTurnStartMain()) {
                    m_seqBreakModePuzzleStart = _SEQ_BREAK_MODE_PUZZLE_START.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_BREAK_MODE_START;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_BREAK_MODE_START:
                if (breakModePuzzleStartMain())
                {
                    m_seqWeaponPuzzleStart = _SEQ_WEAPON_PUZZLE_START.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_WEAPON_PUZZLE_START;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_WEAPON_PUZZLE_START:
                // turnBattlePlayer is passed by ref, so the changes that weaponPuzzleStartMain
                // makes are seen by every later state that takes the same player.
                if (weaponPuzzleStartMain (ref turnBattlePlayer))
                {
                    m_seqFloorBoardGimmick = _SEQ_FLOOR_BOARD_GIMMICK.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_FLOOR_BOARD_GIMMICK;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_FLOOR_BOARD_GIMMICK:
                // The floor gimmick gets the current stageNo and is polled until it finishes. The
                // turn-start abilities follow it.
                if (floorBoardGimmickMain (stageNo))
                {
                    m_seqPlayerTurnStartAbility = _SEQ_PLAYER_TURN_START_ABILITY.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_ABILITY_PUZZLE_START;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_ABILITY_PUZZLE_START:
                if (playerTurnStartAbilityMain (ref turnBattlePlayer))
                {
                    mSeqPuzzleSelect = _SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT:
                // Piece selection is the player's input step. The silence check runs only after
                // puzzleSelectMain reports that it is finished.
                if (puzzleSelectMain ())
                {
                    mSeqUnitSilence = _SEQ_UNIT_SILENCE._SEQ_UNIT_SILENCE_INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SILENCE_CHECK;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SILENCE_CHECK:
                // unitSilenceMain is polled until done. Color-changing action skills come next.
                if (unitSilenceMain ())
                {
                    mSeqActionSkillChangeColor = _SEQ_ACTION_SKILL_CHANGE_COLOR._SEQ_ACTION_SKILL_CHANGE_COLOR_INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SKILL_CHANGE_COLOR;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SKILL_CHANGE_COLOR:
                if (actionSkillChangeColorMain ())
                {
                    // The tutorial skill step runs only on the first turn while the tutorial
                    // transition flag is set. On every other turn it is skipped.
                    if (tutorialController.tutorialTransFlag && turnCount == 1)
                    {
                        m_seqTutorialTransSkill = _SUB_SEQ_TUTORIAL_TRANS_SKILL.INIT;
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_TUTORIAL_TRANS;
                    }
                    else
                    {
                        mSeqActionSkillCheck = _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_INIT;
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SKILL_CHECK;
                    }
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_TUTORIAL_TRANS:
                if (tutorialTransSkillMain ())
                {
                    mSeqActionSkillCheck = _SEQ_ACTION_SKILL_CHECK._SEQ_ACTION_SKILL_CHECK_INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SKILL_CHECK;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SKILL_CHECK:
                if (actionSkillCheckMain ())
                {
                    // The max-combo intro is shown only on stages for which checkCollaboScoreStage
                    // returns true. On other stages the flow goes directly to match deletion.
                    if (checkCollaboScoreStage ())
                    {
                        m_seqMaxComboStart = _SEQ_MAX_COMBO_START.INIT;
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_MAX_COMBO_IN;
                    }
                    else
                    {
                        // DELETE_CHECK has no sub-sequence of its own, so no INIT value is reset
                        // here.
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_CHECK;
                    }
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_MAX_COMBO_IN:
                if (maxComboStartMain ())
                {
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_CHECK;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_CHECK:
                // deletePuzzle returns true after the first match group it finds. This state loops
                // through DELETE and back until no group is left, so each group is counted and
                // animated on its own.
                if (deletePuzzle ())
                {
                    //アニメ終了待ち
                    pzlSeqWaitTime = 0.05f;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE;
                }
                else
                {
                    //21個のときは、補充不要
                    if (checkBlankPanel () == false)
                    {
                        // When checkBlankPanel reports no blank cell, nothing has to be refilled
                        // and the delete/drop loop ends here. Otherwise the drop runs and leads
                        // back to another delete check.
                        m_seqPlayerHealBoardRecover = _SEQ_PLAYER_HEAL_BOARD_RECOVER.INIT;
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_HEAL_BOARD_RECOVER;
                    }
                    else
                    {
                        // DROP_INIT lasts one call. It sets the after-drop flag and resets the
                        // drop sub-sequence.
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DROP_INIT;
                    }
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE:
                {
                    // This consumes the checkPzlDeleteHor/Var marks that deletePuzzle set for the
                    // current group.
                    deleteCheckPuzzleDelete();
                    // The per-cell delete marks are cleared only after deleteCheckPuzzleDelete has
                    // consumed them. Clearing them earlier would lose the marked cells, and
                    // leaving them set would delete the same cells again on the next pass. The
                    // board is 6 columns by 5 rows, indexed [x][y].
                    for (int i = 0; i < 6; i++)
                    {
                        for (int o = 0; o < 5; o++)
                        {
                            checkPzlDeleteHor[i][o] = false;
                            checkPzlDeleteVar[i][o] = false;
                        }
                    }
                    // The 0.15 s is a lower bound on the pause after deletion. The next state also
                    // waits for every piece to leave the DELETE state.
                    pzlSeqWaitTime = 0.15f;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_ANIME_END_CHECK;

                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_ANIME_END_CHECK:
                // Both conditions must hold: the minimum wait keeps short animations from being
                // cut off, and the DELETE-state count keeps the next match check from seeing
                // pieces that are still vanishing.
                if (pzlSeqWaitTime <= 0 && allCheckPzlStateNum(gb2Puzzle._PZL_STATE._PZL_STATE_DELETE) == 0 )
                {
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_CHECK;
                }

                // The timer is decremented after the check, so it reaches the check one frame
                // later and may go below zero; every timed state here checks with <= 0 for that
                // reason.
                pzlSeqWaitTime -= Time.deltaTime;

                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DROP_INIT:
                // ここから先の消去は落下後の連鎖
                m_bfDropFlg = true;
                // m_bfDropFlg is set before the drop starts, so every group that a later delete
                // check finds passes true to addMatchCout.
                mSeqPuzzleDrop = _SUB_SEQ_PUZZLE_DROP._SUB_SEQ_PUZZLE_DROP_INIT;
                mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DROP;
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DROP:
                // puzzleDropMain is polled until it reports the fall finished. The DROP_CHECK
                // state then waits for every piece to be LIVE.
                if (puzzleDropMain ())
                {
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DROP_CHECK;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DROP_CHECK:
                //落下終了後に2回目の消し判定
                if (allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
                {
                    deletePuzzleForecast();
                    // Pieces still mid-fall fail this check, so the chain re-check runs only once
                    // every piece has settled. Match highlights are recomputed here for the
                    // settled board, then the delete check runs again, which is how chained
                    // matches are found.
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_CHECK;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_HEAL_BOARD_RECOVER:
                // This is the only way out of the delete/drop loop. The heal-board recovery runs
                // once no more groups are found and no cell is blank.
                if (playerHealBoardRecoverMain (ref turnBattlePlayer))
                {
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_CHECK_NO_PIECE_SKILL;
                }
                break;
			case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_CHECK_NO_PIECE_SKILL:
                // When checkSkillReady is true, the flow waits TIME_EFFECT_PARTICLE_REACH seconds
                // before the combo-plus step. Otherwise it goes straight on.
                if( checkSkillReady( ref turnBattlePlayer ) )
                {
                    pzlSeqWaitTime = TIME_EFFECT_PARTICLE_REACH;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_CHECK_NO_PIECE_SKILL_WAIT;
                }
                else
                {
        		    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_ABILITY_COMBO_PLUS_INIT;
        		}
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_CHECK_NO_PIECE_SKILL_WAIT:
                // The wait state checks before it decrements, like the other timed states, so the
                // move happens on the first call at or below zero.
                if( pzlSeqWaitTime <= 0 )
                {
    		        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_ABILITY_COMBO_PLUS_INIT;
    		    }

                pzlSeqWaitTime -= Time.deltaTime;
                break;
			case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_ABILITY_COMBO_PLUS_INIT:
                // The bonus is read on every turn, but it is applied only under the guard below.
                // For example, pzlMatch 0 with a bonus of 2 goes straight to the wind storm, while
                // pzlMatch 3 with a bonus of 2 adds 2.
                var checkComboPlus = getAbilityComboPlusNum(ref turnBattlePlayer);
			    // Combo-plus is added only when at least one match was made this turn. Zero
			    // matches give no bonus, even when an ability grants one.
			    if (BattlePlayer.pzlMatch > 0 && checkComboPlus > 0)
			    {
            		// This adds the bonus to the match count before the animation, so later combo
            		// steps see the raised total. The 1.0 s wait that follows covers the
            		// animation.
            		addMatchCout(checkComboPlus, false);
                    // The animation gets the same count that was just added. false is passed as
                    // the drop flag, so the bonus is never recorded as an after-drop match, even
                    // when m_bfDropFlg is set.
                    abilityComboPlusAnimation(checkComboPlus);
            		
                    //次に進む
                    pzlSeqWaitTime = 1.0f;
            		mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_ABILITY_COMBO_PLUS;
            	}
		        else
		        {
		        	// Both branches reset the wind-storm sub-sequence, so it always starts from
		        	// INIT whether or not a bonus was shown.
		        	m_seqFloorBoardGimmickWindStorm = _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM.INIT;
            		mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_FLOOR_BOARD_GIMMICK_WIND_STORM;
            	}
			    break;
			case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_ABILITY_COMBO_PLUS:
		        if( pzlSeqWaitTime <= 0 )
		        {
		            m_seqFloorBoardGimmickWindStorm = _SEQ_FLOOR_BOARD_GIMMICK_WIND_STORM.INIT;
		            mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_FLOOR_BOARD_GIMMICK_WIND_STORM;
		        }

                pzlSeqWaitTime -= Time.deltaTime;
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_FLOOR_BOARD_GIMMICK_WIND_STORM:
                // The wind-storm gimmick gets stageNo and is polled until done. After it, the
                // weapon step starts from INIT.
                if (floorBoardGimmickWindStormMain (stageNo))
                {
                    m_seqWeapon = SEQ_WEAPON.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_WEAPON;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_WEAPON:
                // weaponMain takes the same turnBattlePlayer by ref. The enemy break-mode skill
                // runs only after it finishes.
                if (weaponMain (ref turnBattlePlayer))
                {
                    m_seqBreakModePuzzleSkill = _SEQ_BREAK_MODE_PUZZLE_SKILL.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_ENEMY_BREAK_SKILL;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_ENEMY_BREAK_SKILL:
                // After the enemy break skill, the select-end ability step runs. It has no
                // sub-sequence and decides its own wait.
                if (breakModePuzzleSkillMain())
                {
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT_END_ABILITY_INIT;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT_END_ABILITY_INIT:

                // Select-move flags are cleared whether or not the ability changed any pieces. The
                // 0.5 s wait is used only when pieces changed.
                var check = abilityPieceSelectEndChangePiece(ref turnBattlePlayer);
                clearBoardPieceSelectMoveFlag();
                if (check) {

                    pzlSeqWaitTime = 0.5f;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT_END_ABILITY;
                } else {
                    m_seqFieldSnow = _SEQ_FIELD_SNOW.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT_END_WEATHER_SNOW;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT_END_ABILITY:
                if( pzlSeqWaitTime <= 0 ) {
                    m_seqFieldSnow = _SEQ_FIELD_SNOW.INIT;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT_END_WEATHER_SNOW;
                }

                pzlSeqWaitTime -= Time.deltaTime;
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT_END_WEATHER_SNOW:
                // The snow weather step runs on both paths out of the select-end ability. Combo
                // evaluation follows.
                if (fieldSnowtMain(ref turnBattlePlayer))
                {
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_INIT;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_INIT:
                // The PvP send happens only when checkEnemyPlayerBattle is true.
                if (checkEnemyPlayerBattle())
                {
                	// The PvP combo count is sent before the combo list is checked, so the
                	// opponent receives it even when the count is zero.
                	setPvpPlayerCombo( BattlePlayer.playerUserId, BattlePlayer.pzlMatch );
                }

                //コンボ数が0以上なら、実行
                if (comboInfoList.Count > 0)
                {
                    // The select-end combo animation starts, and a 0.25 s pause follows before the
                    // evaluation. An empty combo list skips every evaluation state and goes to
                    // END_CHECK.
                    setComboSelectEndAnimation();

                    //次に進む
                    pzlSeqWaitTime = 0.25f;
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION;
                }
                else
                {
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_END_CHECK;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION:
                if (pzlSeqWaitTime <= 0)
                {
                    bool isSkill = false;
                    // isSkill stays false when the list is empty or when no unit qualifies below.
                    // Both cases lead to the END state rather than ADD_POINT.
                    if (comboInfoList.Count > 0) {
                        // Only the last combo entry drives the effect position. It stays at (0,0)
                        // when that entry has no display object (index -1).
                        int index = comboInfoList.Count - 1;
                        // Only the last entry is animated here, and its effect position is looked
                        // up just after.
                        setComboDeleteAnime(index);

                        // These keep the effect at (0,0) unless the last entry has a display
                        // object.
                        float worldX = 0;
                        float worldY = 0;

                        //エフェクト表示位置
                        if (comboInfoList[index].index != -1)
                        {
                            //ワールド座標系
                            worldX = comboObjectData[comboInfoList[index].index].effectObj.transform.position.x;

                            worldY = comboObjectData[comboInfoList[index].index].effectObj.transform.position.y;
                        }
                        
                        //発動したユニットにコンボエフェクト
                        for (int unitNum = 0; unitNum < BattlePlayer.unitData.Length; unitNum++) {
                            // Only units that gained main or sub attack pieces get the charge
                            // effect. If none did, the add-point step is skipped and the flow goes
                            // straight to the end.
                            if (BattlePlayer.unitData[unitNum].totalAttackPiece > 0 || BattlePlayer.unitData[unitNum].totalSubAttackPiece > 0) {
                                
                                //存在したら、エフェクトを出す
                                StartCoroutine ( setComboChargeEffect(0.0f, comboChargeEffectData, worldX, worldY,
                                                                      unitNum, getMonsterAttributeEggType(BattlePlayer.unitData[unitNum].attribute)));

                                //攻撃力上昇の表示を準備する
                                BattlePlayer.unitData[unitNum].comboAttackUpPercentPreparation();

                                // For example, with three units where only unit 1 has
                                // totalAttackPiece 2, one charge coroutine starts, unit 1 prepares
                                // its attack-up display, and isSkill becomes true.
                                isSkill = true;
                            }
                        }
                    }
                    //攻撃力上昇の表示アニメーション
                    if (isSkill) {
                        // Both branches wait the same 0.30 s. Only the next state differs.
                        pzlSeqWaitTime = 0.30f;
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_ADD_POINT;
                    } else {
                        pzlSeqWaitTime = 0.30f;
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_END;
                    }
                }

                pzlSeqWaitTime -= Time.deltaTime;
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_ADD_POINT:
                if (pzlSeqWaitTime <= 0)
                {
                    //ポイント加算
                    for (int i = 0; i < BattlePlayer.unitData.Length; i++)
                    {
                        // setAttackUpLabel is called for every unit, not only for the units that
                        // got the charge effect above.
                        setAttackUpLabel(i, true);
                    }

                    //SE
                    GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_ENERGY_IN, false, false, 3);

                    //攻撃力上昇バーの表示を待つ
                    pzlSeqWaitTime = attackBreathInterval;
                    // The end state waits attackBreathInterval seconds before it clears the combo
                    // list.
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_END;

                }

                pzlSeqWaitTime -= Time.deltaTime;
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_END:
                if (pzlSeqWaitTime <= 0)
                {
                    //ポイント表示削除
                    clearComboInfoList();

                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_END_CHECK;

                    // This overrides the END_CHECK set just above, but only during tutorial step
                    // 4_1.
                    if (tutorialController.tutorialFlag && TutorialManager.Instance.Sequence == TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_4_1) {
                        // In tutorial step 4_1 the combo tutorial sub-sequence starts from INIT,
                        // and END_CHECK follows only when it finishes.
                        m_seqPuzzleTutorialCombo = _SUB_SEQ_PUZZLE_TUTORIAL_COMBO._SUB_SEQ_PUZZLE_TUTORIAL_COMBO_INIT;
                        mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_TUTORIAL;
                    }
                }

                pzlSeqWaitTime -= Time.deltaTime;
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_TUTORIAL:
                // puzzleTutorialComboMain is polled until done, and the flow then rejoins the
                // normal end path.
                if (puzzleTutorialComboMain()) {
                    mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_END_CHECK;
                }
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_END_CHECK:
                // END_CHECK does no work here. It only moves to END on the next call.
                mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_END;
                break;
            case _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_END:
                // hideMaxCombo is called whether or not the max-combo intro was shown this turn.
                hideMaxCombo();
                // The piece-not-select object is re-enabled here, which blocks piece input again
                // once the puzzle phase ends.
                pieceNotSelectObject.SetActive(true);
                ret = true;
                break;
        }

        // The caller gets true only on the call that ran the END state.
        return ret;
    }


    /// <summary>
    /// Returns true if any living unit will act. Units that will not act are marked action-ended.
    /// Dead units are skipped and are not marked.
    /// </summary>
    private bool checkUnitAttack (ref battlePlayerData _battlePlayer)
    {
        // ret becomes true as soon as any living unit qualifies. The loop never stops early, so
        // every living unit is still either flagged or marked action-ended.
        bool ret = false;
        bool isCooperation = false;

        for (int num = 0; num < _battlePlayer.unitData.Length; num++)
        {
            // This is reset for each unit, so one unit's result never carries over to the next.
            isCooperation = false;
            //死んでいるモンスターは対象外
            if (_battlePlayer.unitData[num].checkDead())
            {
                continue;
            }

            //攻撃力が1以上
            if (_battlePlayer.unitData[num].attackPzl > 0 || _battlePlayer.unitData[num].subAttackPzl > 0)
            {
                ret = true;
                isCooperation = true;
                // Units that act because of attack pieces get cooperationFlag, which the
                // action-skill branch below does not set.
                _battlePlayer.unitData[num].skillData.cooperationFlag = true;
            }

            //相棒モンスターの攻撃力が1以上
            if (_battlePlayer.unitData[num].skillData.abilityBerserk)
            {
                // anotherAttackPzl counts only when abilityBerserk is set. abilityBerserkTrue is
                // checked only when abilityBerserk is false, and it makes the unit act
                // unconditionally. For example, a unit with all attack values 0, abilityBerserk
                // true and no pending skill is marked action-ended.
                if (_battlePlayer.unitData[num].anotherAttackPzl > 0)
                {
                    ret = true;
                    isCooperation = true;
                    _battlePlayer.unitData[num].skillData.cooperationFlag = true;
                }
            }
            else if (_battlePlayer.unitData[num].skillData.abilityBerserkTrue)
            {
                ret = true;
                isCooperation = true;
                _battlePlayer.unitData[num].skillData.cooperationFlag = true;
            }

            // A pending action skill makes the unit act, but unlike the other branches it does not
            // set cooperationFlag.
            if (_battlePlayer.unitData[num].skillData.actionSkillTrigger)
            {
                ret = true;
                isCooperation = true;
            }

            if (!isCooperation)
            {
                // A unit reaches this point only when none of the four conditions held, and it is
                // then marked as having ended its action.
                _battlePlayer.unitData[num].setActionEnd();
            }
        }
        return ret;
    }

    /// <summary>
    /// Looks for a single match group. Rows are scanned from y 0 to 4, and within each row x goes
    /// from 0 to 5. The first LIVE piece whose horizontal or vertical run reaches 3 becomes the
    /// group. Its cells are added to the persistent delete marks, its gather position is set and
    /// one match is counted. puzzleMain calls it again after each deletion until it returns false.
    /// </summary>
    private bool deletePuzzle ()
    {
        bool searchFlag = false;

        //横から判定
        for (int yCnt = 0; yCnt < 5; yCnt++)
        {
            // A cell can start a group only when it holds a piece and that piece is LIVE. Cells
            // for which pzlDeleteDirection returns true are never used as a start.
            for (int xCnt = 0; xCnt < 6; xCnt++)
            {
                //生存チェック
                if (pzlMas[xCnt][yCnt].pzl != -1 && pzl[pzlMas[xCnt][yCnt].pzl].state == gb2Puzzle._PZL_STATE._PZL_STATE_LIVE)
                {
                    //端だったらカウントしない
                    if( pzlDeleteDirection( xCnt, yCnt ) == false )
                    {
                        //初期化
                        for (int checkCount = 0; checkCount < 6; checkCount++)
                        {
                            // The scratch flags are cleared for each start cell, because
                            // deletePzlCheckHor/Var fill them with the cells of the run they
                            // follow from that start.
                            for (int checkCount2 = 0; checkCount2 < 5; checkCount2++)
                            {
                                checkPzlHor[checkCount][checkCount2] = false;
                                checkPzlVar[checkCount][checkCount2] = false;
                            }
                        }
                        // The counters start at 0, and the runs that the calls below follow set
                        // them. They are read right after the horizontal and vertical calls.
                        pzlDelCountHor = 0;
                        pzlDelCountVar = 0;

                        //しらべる
                        deletePzlCheckHor (xCnt, yCnt, true);

                        //3個以上だったら消す印を入れる
                        if (pzlDelCountHor >= 3)
                        {
                            // The scratch cells are copied into the persistent horizontal marks,
                            // which build up until the DELETE state clears them. For example,
                            // three same pieces at x 0, 1 and 2 in row 0 give a count of 3, and
                            // those three cells are marked.
                            for (int checkCount = 0; checkCount < 6; checkCount++)
                            {
                                for (int checkCount2 = 0; checkCount2 < 5; checkCount2++)
                                {
                                    if (checkPzlHor[checkCount][checkCount2])
                                    {
                                        if (!checkPzlDeleteHor[checkCount][checkCount2])
                                        {
                                            checkPzlDeleteHor[checkCount][checkCount2] = true;
                                        }
                                    }
                                }
                            }
                        }
                        //縦もしらべる
                        deletePzlCheckVar (xCnt, yCnt, true);
                        // The vertical run starts from the same cell, so a piece at a crossing can
                        // end up in both mark sets. A count below 3 leaves the vertical marks
                        // untouched.
                        if (pzlDelCountVar >= 3)
                        {
                            for (int checkCount = 0; checkCount < 6; checkCount++)
                            {
                                for (int checkCount2 = 0; checkCount2 < 5; checkCount2++)
                                {
                                    if (checkPzlVar[checkCount][checkCount2])
                                    {
                                        if (!checkPzlDeleteVar[checkCount][checkCount2])
                                        {
                                            checkPzlDeleteVar[checkCount][checkCount2] = true;
                                        }
                                    }
                                }
                            }
                        }

                        //合計が3個以上だったら
                        if (pzlDelCountHor >= 3 || pzlDelCountVar >= 3)
                        {
                            // The order matters here: connected groups are merged first, and then
                            // the gather position is taken from the final delete marks.
                            checkConnectPzlDelete();
											  //それぞれの消えるパズルのポジションからマスを特定
											  //特定したマスの削除フラグをONにする
											  setPieceDeletePosition();

										  // Each group found adds exactly 1 to the match count.
										  // m_bfDropFlg tells addMatchCout whether the match came
										  // after a drop.
										  addMatchCout(1, m_bfDropFlg);
                            // The search stops at the first group. Any other groups are found on
                            // later passes, after this group's marks have been consumed and
                            // cleared.
                            return true;
                        }
                    }
                }
            }
        }
        // The method gets here only when no start cell produced a run of 3 or more. That return
        // sends puzzleMain to the blank-panel check.
        return searchFlag;
    }

    //位置の特定
    void setPieceDeletePosition ()
    {
        // The gather position starts at -1 and is then set from the bounding box of every cell
        // that has either delete mark.
        pieceGatherX = -1;
        pieceGatherY = -1;
        pieceGatherWorldX = -1;
        pieceGatherWorldY = -1;
        // These are the extreme grid coordinates, and the P variables hold the pzl index of the
        // piece found at each extreme.
        int maxX = -1;
        int minX = -1;
        int maxY = -1;
        int minY = -1;
        int maxXP = -1;
        int minXP = -1;
        int maxYP = -1;
        int minYP = -1;

        for (int xCnt = 0; xCnt < 6; xCnt++) {
            for (int yCnt = 0; yCnt < 5; yCnt++) {
                if (pzlMas[xCnt][yCnt].pzl != -1) {
                    if (checkPzlDeleteHor[xCnt][yCnt] || checkPzlDeleteVar[xCnt][yCnt]) {
                        // The -1 test lets the first marked cell set each bound. Strict
                        // comparisons keep the first piece found when cells tie. The scan runs x
                        // in the outer loop and y in the inner loop, so, for example, minXP is the
                        // lowest-y piece in the leftmost marked column.
                        if (minX > xCnt || minX == -1) {
                            minXP = pzlMas[xCnt][yCnt].pzl;
                            minX = xCnt;
                        }
                        if (maxX < xCnt || maxX == -1) {
                            maxXP = pzlMas[xCnt][yCnt].pzl;
                            maxX = xCnt;
                        }
                        if (minY > yCnt || minY == -1) {
                            minYP = pzlMas[xCnt][yCnt].pzl;
                            minY = yCnt;
                        }
                        if (maxY < yCnt || maxY == -1) {
                            maxYP = pzlMas[xCnt][yCnt].pzl;
                            maxY = yCnt;
                        }
                    }
                }
            }
        }
        // Each gather value is the midpoint of the two extreme pieces. For example, with marks at
        // x 1 to 3 in row 2, gatherX averages the pieces at (1,2) and (3,2). minYP and maxYP are
        // then the same piece, so gatherY is that piece's own y.
        pieceGatherX = (pzl[maxXP].getLocalPos().x + pzl[minXP].getLocalPos().x) / 2;
        pieceGatherY = (pzl[maxYP].getLocalPos().y + pzl[minYP].getLocalPos().y) / 2;
        pieceGatherWorldX = (pzl[maxXP].getWorldPos().x + pzl[minXP].getWorldPos().x) / 2;
        pieceGatherWorldY = (pzl[maxYP].getWorldPos().y + pzl[minYP].getWorldPos().y) / 2;
    }

    /// <summary>
    /// Recomputes match highlights for the whole board. Every flag is cleared first, so no
    /// highlight from the previous board state is left behind.
    /// </summary>
    private void deletePuzzleForecast ()
    {
        // The first pass clears every highlight, so the second pass starts from a board with no
        // highlighted pieces.
        for (int xCnt = 0; xCnt < 6; xCnt++)
        {
            for (int yCnt = 0; yCnt < 5; yCnt++)
            {
                if (pzlMas[xCnt][yCnt].pzl != -1)
                {
                    if (pzl[pzlMas[xCnt][yCnt].pzl].puzzleMatch == true)
                    {
                        pzl[pzlMas[xCnt][yCnt].pzl].changeMatch(false);
                    }
                }
            }
        }

        // Unlike deletePuzzle, every occupied cell is used as a start, whatever its state or
        // pzlDeleteDirection. The persistent delete marks are never touched, so this pass only
        // changes the highlights.
        for (int xCnt = 0; xCnt < 6; xCnt++)
        {
            for (int yCnt = 0; yCnt < 5; yCnt++)
            {
                if (pzlMas[xCnt][yCnt].pzl != -1)
                {
                    //すでに確認済みの場所だった
                    if (pzl[pzlMas[xCnt][yCnt].pzl].puzzleMatch == true)
                    {
                        // A piece that an earlier start has already highlighted is not used as a
                        // new start. This keeps a group from being traced again from each of its
                        // cells.
                        continue;
                    }

                    //初期化
                    for (int checkCount = 0; checkCount < 6; checkCount++)
                    {
                        for (int checkCount2 = 0; checkCount2 < 5; checkCount2++)
                        {
                            // The same scratch arrays and counters as deletePuzzle are reused
                            // here, so they are cleared for each start.
                            checkPzlHor[checkCount][checkCount2] = false;
                            checkPzlVar[checkCount][checkCount2] = false;
                        }
                    }
                    pzlDelCountHor = 0;
                    pzlDelCountVar = 0;

                    //しらべる
                    deletePzlCheckHor (xCnt, yCnt, true);

                    //3個以上だったら消す印を入れる
                    if (pzlDelCountHor >= 3)
                    {
                        for (int checkCount = 0; checkCount < 6; checkCount++)
                        {
                            for (int checkCount2 = 0; checkCount2 < 5; checkCount2++)
                            {
                                if (checkPzlHor[checkCount][checkCount2])
                                {
                                    // Every cell of a run of 3 or more is highlighted directly
                                    // through changeMatch. Cells already highlighted are set
                                    // again, which changes nothing.
                                    pzl[pzlMas[checkCount][checkCount2].pzl].changeMatch(true);
                                }
                            }
                        }
                    }
                    //縦もしらべる
                    deletePzlCheckVar (xCnt, yCnt, true);
                    if (pzlDelCountVar >= 3)
                    {
                        for (int checkCount = 0; checkCount < 6; checkCount++)
                        {
                            for (int checkCount2 = 0; checkCount2 < 5; checkCount2++)
                            {
                                if (checkPzlVar[checkCount][checkCount2])
                                {
                                    // The vertical run from the same start is highlighted the same
                                    // way, so both arms of a cross-shaped group get highlighted.
                                    pzl[pzlMas[checkCount][checkCount2].pzl].changeMatch(true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts the highlighted pieces for each type, 0 to 4. Pieces whose type is outside that range
    /// are not counted.
    /// </summary>
    private void unitAttackForecast ()
    {
        //攻撃力上昇の参照をクリア
        for (int countPzlForecast = 0; countPzlForecast < puzzleChargeForecastNum.Length; countPzlForecast++)
        {
            // Every entry of puzzleChargeForecastNum is zeroed, whatever its length. Counts from
            // the last forecast never add to the new one.
            puzzleChargeForecastNum[countPzlForecast] = 0;
        }

        //攻撃力の上昇率も参照を更新
        for (int xCnt = 0; xCnt < 6; xCnt++)
        {
            for (int yCnt = 0; yCnt < 5; yCnt++)
            {
                if (pzlMas[xCnt][yCnt].pzl != -1)
                {
                    if (pzl[pzlMas[xCnt][yCnt].pzl].puzzleMatch == true)
                    {
                        if ((int)pzl[pzlMas[xCnt][yCnt].pzl].type > -1 && (int)pzl[pzlMas[xCnt][yCnt].pzl].type < 5)
                        {
                            // The counts come from the highlights that deletePuzzleForecast last
                            // set. For example, four highlighted pieces of type 2 give
                            // puzzleChargeForecastNum[2] = 4.
                            puzzleChargeForecastNum[(int)pzl[pzlMas[xCnt][yCnt].pzl].type] += 1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the board in a separate state machine kept in mSeqBoardRelocation. It chooses
    /// between the retry rock replacement and the normal relocation, waits until every piece is
    /// LIVE, updates the enemy core and then reports done.
    /// </summary>
    private bool boardRelocationMain ()
    {
        bool ret = false;

        switch (mSeqBoardRelocation) {
            case _SUB_SEQ_BOARD_RELOCATION._SUB_SEQ_BOARD_RELOCATION_INIT:
                // INIT does no work and lasts one call before the piece setup runs.
                mSeqBoardRelocation = _SUB_SEQ_BOARD_RELOCATION._SUB_SEQ_BOARD_RELOCATION_PIECE_BLOCK_INIT;
                break;
            case _SUB_SEQ_BOARD_RELOCATION._SUB_SEQ_BOARD_RELOCATION_PIECE_BLOCK_INIT:
                // On a stage retry with rock replacement, this replacement is used instead of the
                // normal relocation.
                if (checkStageAgainRockReplace()) {
                    // Exactly one of the two board setups runs, in this one call. Both are
                    // followed by the same wait for LIVE pieces.
                    setStageAgainBoardRockReplace();
                }
                else {
                    setBoardRelocation();
                }

                mSeqBoardRelocation = _SUB_SEQ_BOARD_RELOCATION._SUB_SEQ_BOARD_RELOCATION_PIECE_BLOCK;
                break;
            case _SUB_SEQ_BOARD_RELOCATION._SUB_SEQ_BOARD_RELOCATION_PIECE_BLOCK:
                //消滅待ち
                if (allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
                {
                    //引き続き
                    updateEnemyCore();
                    // updateEnemyCore runs only once every piece is LIVE, so it sees the rebuilt
                    // board.
                    mSeqBoardRelocation = _SUB_SEQ_BOARD_RELOCATION._SUB_SEQ_BOARD_RELOCATION_END;
                }
                break;
            case _SUB_SEQ_BOARD_RELOCATION._SUB_SEQ_BOARD_RELOCATION_END:
                // Nothing in this method moves the state out of END, so further calls keep
                // returning true until mSeqBoardRelocation is set back to INIT.
                ret = true;
                break;
        }

        return ret;
    }
}
