/*
 * Runs the battle's end-of-turn and floor-change states as per-frame step machines. Each handler
 * advances its own sequence field by at most one step per call and returns false until its last
 * step. Steps that play an effect reset the shared m_seqEffectWait before polling waitSeqEffect.
 * Steps that hand off to another sequence (puzzle drop, weapon start, board relocation, tutorial)
 * reset that sequence to INIT first. Auto-save is made at turn end only while enemies remain; when
 * a floor is cleared, the save waits until NEXT_FLOOR_MAIN has set up the next floor.
 */
using UnityEngine;

// battleMain's turn-end and floor states: the abilities at the end of a turn (PLAYER_ABILITY_TURN_END), the stage's
// turn limit (GIMMICK_TURN_END), the guild raid's turn (GUILD_RAID_MEMBER_DAMAGE_MAIN), the turn's end with its
// auto-save (TURN_END), the check for a next floor once a floor's enemies are all down (NEXT_STAGE_CHECK), the
// score-event and floor-mission results, and the move to the next floor with its enemies (NEXT_FLOOR_MAIN). Each
// handler steps its own sequence and returns true when done, leaving its sequence at INIT for the next time.
public partial class battleMain : MonoBehaviour
{
	/// <summary>
	/// Seconds of map scrolling. MAP_MOVE subtracts Time.deltaTime each frame, so at 60 fps this
	/// lasts about 60 frames.
	/// </summary>
	private const float NEXT_FLOOR_MAP_MOVE_TIME = 1.0f;	// 次の部屋までマップをスクロールする時間

	/// <summary>
	/// Current step of playerAbilityTurnEndMain. It goes back to INIT on completion, so each turn
	/// end starts from the revive check.
	/// </summary>
	private _SEQ_PLAYER_ABILITY_TURN_END m_seqPlayerAbilityTurnEnd;
	/// <summary>
	/// Current step of nextFloorMain. It is reset to INIT in its END step.
	/// </summary>
	private _SUB_SEQ_NEXT_FLOOR m_seqNextFloor;
	private _SEQ_SCORE_EVENT_RESULT m_seqScoreEventResult;
	/// <summary>
	/// Remaining map-scroll time in seconds, counted down in the MAP_MOVE step.
	/// </summary>
	private float m_nextFloorMoveTime;

	/**************************************************************
	 * ターン終了時のアビリティ
	 **************************************************************/

	// ターン終了時のアビリティ: 蘇生、ボード生成、マスの状態変化・治癒、指定コマの消去と補充、コアの移動、犠牲、無敵の終わり
	private bool playerAbilityTurnEndMain()
	{
		// Each ability has an INIT step and a wait step. The INIT step applies the ability and
		// picks the wait step only when something happened, otherwise it skips straight to the
		// next ability's INIT.
		switch (m_seqPlayerAbilityTurnEnd)
		{
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_INIT:
				// 死亡してからのターン数を進め、ターン終了時の蘇生を確認する
				countDeadTurn(ref turnBattlePlayer);
				// The dead-turn count is advanced before the revive check, so the check already
				// sees this turn counted.
				bool revive = abilityTurnEndRevive(ref turnBattlePlayer);
				if (checkEnemyPlayerBattle())
				{
					countDeadTurn(ref turnBattleEnemyPlayer);
					// The OR means a revive on either side is enough to play the wait step.
					revive |= abilityTurnEndRevive(ref turnBattleEnemyPlayer);
				}
				// The wait counter is reset even when the wait step is skipped; this is harmless
				// because every waiting step resets it again first.
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPlayerAbilityTurnEnd = revive ? _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_EFFECT : _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_BOARD_REFRESH_INIT;
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_EFFECT:
				if (waitSeqEffect())
				{
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_BOARD_REFRESH_INIT;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_BOARD_REFRESH_INIT:
				// ボード生成特性(指定属性のコマが指定数以下なら盤面を引き直し、その属性を指定数置く)
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPlayerAbilityTurnEnd = allCheckAbilityBoardRefresh() ? _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_BOARD_REFRESH : _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_CHANGE_INIT;
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_BOARD_REFRESH:
				// Waits for both the effect and every piece to return to LIVE, so the redrawn
				// board is settled before piece states change.
				if (waitSeqEffect() && allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
				{
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_CHANGE_INIT;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_CHANGE_INIT:
				// マスの状態変化(ピースガード、毒マスの生成)
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPlayerAbilityTurnEnd = turnEndStateChangePiece() ? _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_CHANGE : _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_REFRESH_INIT;
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_CHANGE:
				if (waitSeqEffect())
				{
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_REFRESH_INIT;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_REFRESH_INIT:
				// マスの状態異常の治癒
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPlayerAbilityTurnEnd = turnEndPieceRefresh() ? _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_REFRESH : _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_INIT;
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_REFRESH:
				if (waitSeqEffect())
				{
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_INIT;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_INIT:
				// 指定したコマを消して(消えたら)補充する
				m_seqPlayerAbilityTurnEnd = turnEndTargetPieceDelete() ? _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_END_CHECK : _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_MOVE_INIT;
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_END_CHECK:
				if (allCheckPzlStateNum(gb2Puzzle._PZL_STATE._PZL_STATE_DELETE) == 0)
				{
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_PIECE_DROP;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_PIECE_DROP:
				// The drop-check state is set first and then overridden when there are no blank
				// cells, so the drop is skipped entirely.
				m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_PIECE_DROP_END_CHECK;
				if (checkBlankPanel())
				{
					// Restarts the drop sub-sequence so that puzzleDropMain runs from its first
					// step on the next call.
					mSeqPuzzleDrop = _SUB_SEQ_PUZZLE_DROP._SUB_SEQ_PUZZLE_DROP_INIT;
				}
				else
				{
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_MOVE_INIT;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_PIECE_DROP_END_CHECK:
				// puzzleDropMain is driven here every frame. The && means the LIVE check only runs
				// once the drop reports done.
				if (puzzleDropMain() && allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
				{
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_MOVE_INIT;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_MOVE_INIT:
				// コアのランダム移動
				m_seqPlayerAbilityTurnEnd = turnEndMovePiece() ? _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_MOVE : _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_SACRIFICE_INIT;
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_PIECE_MOVE:
				if (allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
				{
					// Refreshed after the pieces settle because the move may have relocated cores.
					updateEnemyCore();
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_SACRIFICE_INIT;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_SACRIFICE_INIT:
				// スキルを発動した仲間の犠牲
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPlayerAbilityTurnEnd = checkTurnEndSacrifice() ? _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_SACRIFICE : _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_UNIT_INVINCIBLE_EXPIRE_INIT;
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_SACRIFICE:
				if (waitSeqEffect())
				{
					// Applied only after the sacrifice effect has finished playing.
					updateUnitDead();
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_UNIT_INVINCIBLE_EXPIRE_INIT;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_UNIT_INVINCIBLE_EXPIRE_INIT:
				// 無敵の期限切れ
				bool expire = checkPlayerUnitInvincibleExpire(ref turnBattlePlayer);
				if (checkEnemyPlayerBattle())
				{
					// Invincibility on both sides ticks down once per turn end. Either expiring
					// triggers the wait.
					expire |= checkPlayerUnitInvincibleExpire(ref turnBattleEnemyPlayer);
				}
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqPlayerAbilityTurnEnd = expire ? _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_UNIT_INVINCIBLE_EXPIRE : _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_END;
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_UNIT_INVINCIBLE_EXPIRE:
				if (waitSeqEffect())
				{
					m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_END;
				}
				break;
			case _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_END:
				// Reset before returning true so the next turn end starts fresh.
				m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_INIT;
				return true;
		}
		return false;
	}

	// 倒れているユニットの、死亡してからのターン数を進める
	private void countDeadTurn(ref battlePlayerData _battlePlayer)
	{
		// Only units that are currently dead count up. hpDamage and revive reset the counter to 0.
		for (int i = 0; i < _battlePlayer.unitData.Length; i++)
		{
			if (_battlePlayer.unitData[i].checkDead())
			{
				_battlePlayer.unitData[i].deadTurnCount++;
			}
		}
	}

	/**************************************************************
	 * ターンの終わり
	 **************************************************************/

	// ターン制限ギミック: 制限のターンを使い切って敵が残っていればゲームオーバー。続くならtrue
	private bool gimmickTurnEndMain()
	{
		// All three conditions are needed. For example, with StageLimitTurn 10, the count at 10
		// and an enemy alive, the game is over. Returns true either way, and the caller reads
		// gameOverFlag.
		if (m_gimmickTurnLimit && !checkEnemyDead() && m_gimmickTurnLimitCount >= masterDataManager.Instance.battleData.battleInfo.StageLimitTurn)
		{
			gameOverFlag = true;
		}
		return true;
	}

	// ギルドレイド: レイドのターンを数える
	private bool guildRaidMemberDamageMain()
	{
		m_guildRaidTurn++;
		return true;
	}

	// ターンの終わり: ターン中だけのデータを戻し、階層のターンを数え、敵が残っていればオートセーブする
	private bool turnEndMain()
	{
		// Clears per-turn data on the player side, on each of its units' weapons, and on every
		// puzzle.
		turnBattlePlayer.turnEnd();
		for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
		{
			turnBattlePlayer.unitData[i].equipWeaponData.turnEnd();
		}
		for (int i = 0; i < pzl.Length; i++)
		{
			pzl[i].turnEnd();
		}
		// waveTurnCount counts turns on the current floor and is zeroed in setNextFloor.
		// finalWaveTurnCount only counts once a boss floor has been reached.
		waveTurnCount++;
		if (bossFloor)
		{
			finalWaveTurnCount++;
		}
		// 階層を抜けるときは次の階層に入ってからセーブする
		if (!checkEnemyDead())
		{
			setSaveData(battleAutoSaveController.AUTO_SAVE_POINT.SELECT_END);
		}
		return true;
	}

	/**************************************************************
	 * 階層の移動
	 **************************************************************/

	// 次の階層があるか(無ければクリア)
	private bool nextStageCheckMain()
	{
		// stageNo is zero-based. With FloorMax 3, stageNo 1 gives 2 < 3 (a next floor exists), and
		// stageNo 2 gives false (the stage is cleared).
		return stageNo + 1 < masterDataManager.Instance.battleData.battleInfo.FloorMax;
	}

	// スコアイベント: 階層ごとのスコア情報を締め、次の階層の分を始める
	private bool scoreEventResultMain()
	{
		// Stamps the finished floor's turn count, waits for the effect, then appends an entry for
		// the next floor.
		switch (m_seqScoreEventResult)
		{
			case _SEQ_SCORE_EVENT_RESULT._SEQ_SCORE_EVENT_RESULT_INIT:
				m_seqScoreEventResult = _SEQ_SCORE_EVENT_RESULT._SEQ_SCORE_EVENT_RESULT_SCORE_INIT;
				break;
			case _SEQ_SCORE_EVENT_RESULT._SEQ_SCORE_EVENT_RESULT_SCORE_INIT:
				setScoreEventDataTurnNum();
				m_seqEffectWait = SEQ_EFFECT_WAIT;
				m_seqScoreEventResult = _SEQ_SCORE_EVENT_RESULT._SEQ_SCORE_EVENT_RESULT_SCORE;
				break;
			case _SEQ_SCORE_EVENT_RESULT._SEQ_SCORE_EVENT_RESULT_SCORE:
				if (waitSeqEffect())
				{
					m_seqScoreEventResult = _SEQ_SCORE_EVENT_RESULT._SEQ_SCORE_EVENT_RESULT_END;
				}
				break;
			case _SEQ_SCORE_EVENT_RESULT._SEQ_SCORE_EVENT_RESULT_END:
				// The new entry becomes the last one, so the next setScoreEventDataTurnNum writes
				// into it.
				scoreEventDataList.Add(new SCORE_EVENT_DATA());
				m_seqScoreEventResult = _SEQ_SCORE_EVENT_RESULT._SEQ_SCORE_EVENT_RESULT_INIT;
				return true;
		}
		return false;
	}

	// スコアイベント: 最後の階層のスコア情報を締める
	private bool scoreEventLastResultMain()
	{
		setScoreEventDataTurnNum();
		return true;
	}

	// 今の階層のスコア情報に、階層でかかったターン数を入れる
	private void setScoreEventDataTurnNum()
	{
		// With an empty list nothing is stamped.
		if (scoreEventDataList.Count > 0)
		{
			scoreEventDataList[scoreEventDataList.Count - 1].turnNum = waveTurnCount;
		}
	}

	// フロアミッション: 次の階層の分を数え直す
	private bool floorMissionResultMain()
	{
		// Resets all floor-mission counters so the next floor is measured from zero.
		m_floorMissionComboNumMax = 0;
		m_floorMissionNoDropComboNumMax = 0;
		m_floorMissionTurnNum = 0;
		m_floorMissionMaxDamage = 0;
		// A new zero-filled array with one slot per core type.
		m_floorMissionBreakCoreCount = new int[(int)SCORE_CORE_TYPE.MAX];
		return true;
	}

	// 階層の結果の次: 階層にミッションがあればその結果へ、無ければ次の階層へ
	private _SEQ_PUZZLE getFloorResultNextSeq()
	{
		BattleFloorList[] floors = masterDataManager.Instance.battleData.battleFloorLists;
		// Checks the bounds and null before reading Count, so a floor without mission data goes
		// straight on.
		if (stageNo < floors.Length && floors[stageNo].BattleFloorMissionList != null && floors[stageNo].BattleFloorMissionList.Count > 0)
		{
			return _SEQ_PUZZLE._SEQ_PUZZLE_FLOOR_MISSION_RESULT_MAIN;
		}
		return getNextFloorSeq();
	}

	// 次の階層へ(チュートリアルでは階層の終わりの説明から)
	private _SEQ_PUZZLE getNextFloorSeq()
	{
		// Tutorial floors 0 and 1 each play their end-of-floor explanation first, with its
		// sub-sequence reset to INIT.
		if (tutorialController.tutorialTransFlag && stageNo == 0)
		{
			m_seqTutorialTransFloor1End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END.INIT;
			return _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TRANS_FLOOR1_END;
		}
		if (tutorialController.tutorialTransFlag && stageNo == 1)
		{
			m_seqTutorialTransFloor2End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.INIT;
			return _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TRANS_FLOOR2_END;
		}
		return _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_FLOOR_MAIN;
	}

	// 次の階層へ: マップを進め、次の階層の敵を配置し、武器の開始演出、盤面の再配置をしてから戦闘に戻る
	private bool nextFloorMain()
	{
		switch (m_seqNextFloor)
		{
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_INIT:
				// 倒した階層の敵を片付ける
				for (int i = 0; i < enemyList.Count; i++)
				{
					// Only enemies that still have a prefab are deleted by index; the list is then
					// cleared for setFloorEnemy.
					if (enemyList[i].enemyPrefab != null)
					{
						enemyDelete(i);
					}
				}
				enemyList.Clear();
				m_seqNextFloor = _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_MAP_MOVE_INIT;
				break;
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_MAP_MOVE_INIT:
				mapController.startAnime();
				m_nextFloorMoveTime = NEXT_FLOOR_MAP_MOVE_TIME;
				m_seqNextFloor = _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_MAP_MOVE;
				break;
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_MAP_MOVE:
				// Counts down from NEXT_FLOOR_MAP_MOVE_TIME. For example, 1.0 s at a 0.016 s frame
				// time stops after about 63 frames.
				m_nextFloorMoveTime -= Time.deltaTime;
				if (m_nextFloorMoveTime <= 0.0f)
				{
					// Asks the map to stop, then waits for checkEndMoveAnime before the floor is
					// set up.
					mapController.stopAnime(false);
					m_seqNextFloor = _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_MAP_MOVE_STOP_WAIT;
				}
				break;
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_MAP_MOVE_STOP_WAIT:
				if (mapController.checkEndMoveAnime())
				{
					m_seqNextFloor = _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_SETTING;
				}
				break;
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_SETTING:
				// The new floor is set up first, then the weapon start sequence is restarted so
				// weaponStartMain runs on the new floor's units.
				setNextFloor();
				m_seqWeaponStart = _SEQ_WEAPON_START.INIT;
				m_seqNextFloor = _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_WEAPON_START;
				break;
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_WEAPON_START:
				if (weaponStartMain())
				{
					// The board relocation sequence restarts from INIT before it is polled.
					mSeqBoardRelocation = _SUB_SEQ_BOARD_RELOCATION._SUB_SEQ_BOARD_RELOCATION_INIT;
					m_seqNextFloor = _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_BOARD_RELOCATION;
				}
				break;
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_BOARD_RELOCATION:
				if (boardRelocationMain())
				{
					m_seqNextFloor = _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_CLEAR_MOVE_INIT;
				}
				break;
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_CLEAR_MOVE_INIT:
				// チュートリアルでは2階層目の説明
				m_seqTutorialTransFloor2Start = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START.INIT;
				m_seqNextFloor = tutorialController.tutorialTransFlag && stageNo == 1 ? _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_CLEAR_MOVE : _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_END;
				break;
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_CLEAR_MOVE:
				if (tutorialTransFloor2StartMain())
				{
					m_seqNextFloor = _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_END;
				}
				break;
			case _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_END:
				// This is the save that turnEndMain skipped when the floor was cleared. It runs
				// only after the new enemies are placed.
				setSaveData(battleAutoSaveController.AUTO_SAVE_POINT.SELECT_END);
				m_seqNextFloor = _SUB_SEQ_NEXT_FLOOR._SUB_SEQ_NEXT_FLOOR_INIT;
				return true;
		}
		return false;
	}

	// 次の階層の設定: 階層を進め、敵を配置し、床ギミック・進行ゲージ・ボス階層のマップとBGMを合わせる
	private void setNextFloor()
	{
		BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
		// Increments first so every following call works on the new floor. The per-floor turn
		// count restarts.
		stageNo++;
		waveTurnCount = 0;
		m_floorMoveFirstTurn = true;
		setFloorEnemy(stageNo);
		updateEnemyCore();
		loadFloorBoardGimmickEffect(getFloorBoardGimmickType(stageNo));
		BattleFloorList[] floors = masterDataManager.Instance.battleData.battleFloorLists;
		// Bounds-checked. bossFloor is only ever OR-ed, so once a boss floor is reached it stays
		// true on later floors.
		if (stageNo < floors.Length)
		{
			progressValueTarget = floors[stageNo].FloorProgress;
			bossFloor |= floors[stageNo].FloorType == 3 || floors[stageNo].FloorType == 4;
		}
		if (bossFloor)
		{
			// Collaboration score stages keep their current map, but the boss BGM still plays.
			if (!checkCollaboScoreStage())
			{
				mapController.setBossMap();
			}
			GameSoundManager.Instance.queueBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_BOSS, info.BossBgmId, info.BossBgmLoop, info.BossBgmStart, false);
		}
	}
}
