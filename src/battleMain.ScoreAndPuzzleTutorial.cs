/*
 * Picks puzzle sound effects by stage kind, gathers score statistics during score stages, builds
 * the score result dictionary, and runs several battle tutorial steps as state machines. Score
 * counting follows a fixed order of calls. initScoreData clears the counters. checkScoreInfoSet
 * then decides whether m_ScoreInfoSetFlag is on, and every add/set/update method after that does
 * nothing while the flag is off. Per-attack damage is bracketed: setScoreUnitAttackInfo opens it,
 * addScoreEnemyDamage accumulates it, and updateScoreUnitAttack folds it into the unit's best.
 * Each tutorial main moves at most one state per call and returns true only in its END state. Its
 * waiting states do nothing, so progress there comes only from TutorialManager's sequence or from
 * overlay tap callbacks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

// バトルシーン [ battle_main ]
public partial class battleMain : MonoBehaviour {

	// パズルの状態による効果音の切り替え
	private void playSePieceSelect()
	{
		// Collabo score stages get their own select sound and other stages get the normal move
		// sound. The two sibling methods below split on the same check and pass the same trailing
		// arguments.
		if (checkCollaboScoreStage()) 
		{
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_COLLABO_PIECE_SELECT, false, false, 3);
		}
		else 
		{
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_MOVE, false, false, 3);				
		}

	}

	private void playSePieceMatch()
	{
		if (checkCollaboScoreStage()) 
		{
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_COLLABO_PIECE_MATCH, false, false, 3);
		} 
		else 
		{
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_DELETE1, false, false, 3);
		}
	}
		
	private void playSePieceMatchDisabled()
	{
		if (checkCollaboScoreStage ()) 
		{
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_COLLABO_PIECE_MATCH_DISABLE, false, false, 3);
		} else 
		{
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_MATCH_NOPARTY, false, false, 3);
		}
	}

	#region スコア

	/// <summary>
	/// Exposes the boss damage total that addScoreUnitTotalDamage accumulates. It stays 0 unless
	/// scoring was enabled for the stage.
	/// </summary>
	public int ScoreUnitTotalDamage {
		get {
			return m_ScoreUnitTotalDamage;
		}
	}

	/// <summary>
	/// Clears every per-battle counter and turns scoring off. Nothing is counted until
	/// checkScoreInfoSet turns it back on. An attack index of -1 means no attack is open, and
	/// updateScoreUnitAttack skips in that case.
	/// </summary>
	private void initScoreData()
	{
		// 初期化
		for(int i=0; i<m_ScoreBreakCoreCount.Length; i++)
		{
			m_ScoreBreakCoreCount[i] = 0;
		}
		for(int i=0; i<m_ScorePieceStatusGuard.Length; i++)
		{
			m_ScorePieceStatusGuard[i] = 0;
		}
		for(int i=0; i<m_ScorePieceStatusRefresh.Length; i++)
		{
			m_ScorePieceStatusRefresh[i] = 0;
		}
		m_ScoreAttackUnitIndex = -1;
		m_ScoreAttackUnitSkillId = 0;
		m_ScoreUnitTotalDamage = 0;
		m_ScoreEnemyDamage = 0;
		m_ScoreInfoSetFlag = false;
	}

	private void checkScoreInfoSet()
	{
		// The flag is cleared first so every early return below leaves scoring disabled, even if
		// an earlier stage had it on.
		m_ScoreInfoSetFlag = false;
		if(checkEnemyPlayerBattle())
		{
			return;
		}

		// 最終ウェーブのみ
		if(stageNo < (masterDataManager.Instance.battleData.battleInfo.FloorMax - 1))
		{
			return;
		}

		// This point is reached only from the last floor index onward. With FloorMax 5, stages 0
		// to 3 return early and stage 4 continues. Only floor types 3 and 4 enable scoring; every
		// other type leaves the flag false.
		int _floorType = masterDataManager.Instance.battleData.battleFloorLists[stageNo].FloorType;
		if (_floorType == 3 ||
		    _floorType == 4
		) {
			m_ScoreInfoSetFlag = true;
		}
	}
	
	private void addScoreBreakCoreCount(SCORE_CORE_TYPE _type)
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// The enum value is the array index, and getScoreResultData reads these counts back per
		// core type.
		m_ScoreBreakCoreCount[(int)_type]++;
	}

	private void addScoreActionSkillCoreDamageCount(int _unit)
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// Credits the given unit's skill data directly rather than a shared counter, so _unit must
		// be a valid index into BattlePlayer.unitData.
		BattlePlayer.unitData[_unit].skillData.addActionSkillCoreDamage(1);
	}

	private void addScorePieceStatusGuardCount(SCORE_PIECE_STATUS_TYPE _type, bool _skillFlag)
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// Guard counts are kept apart from refresh counts, but getScoreResultData adds the two
		// together per status type.
		m_ScorePieceStatusGuard[(int)_type]++;
		if(_skillFlag)
		{
			// When a skill caused the guard, every unit is also credited through
			// addScoreActionSkillPieceGuardCount.
			addScoreActionSkillPieceGuardCount();
		}
	}

	private void addScoreActionSkillPieceGuardCount()
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// どのパズルを★に反映させいるのか確認できていないが
		// ★に反映させているのは味方のみのようなので
		// ★が付与されているユニットを判別できていないため全員に加算
		for(int i=0; i<BattlePlayer.unitData.Length; i++)
		{
			BattlePlayer.unitData[i].skillData.addActionSkillPieceGuard(1);
		}
	}

	private void addScorePieceStatusRefreshCount(SCORE_PIECE_STATUS_TYPE _type)
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// Refresh count per status type; see the sum in getScoreResultData.
		m_ScorePieceStatusRefresh[(int)_type]++;
	}

	private void addScoreBreakCoreCountPieceCondition(gb2Puzzle._PIECE_CONDITION _condition)
	{
		// Maps only poison, brainwashing and paralysis onto score status types, and any other
		// condition is ignored. There is no flag check here because
		// addScorePieceStatusRefreshCount does its own.
		if(_condition == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_POISON)
		{
			// 毒
			addScorePieceStatusRefreshCount(SCORE_PIECE_STATUS_TYPE.POISON);
		}
		else if(_condition == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_BRAINWASHING)
		{
			// 混乱
			addScorePieceStatusRefreshCount(SCORE_PIECE_STATUS_TYPE.CONFU);
		}
		else if(_condition == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_PARALYSIS)
		{
			// 麻痺
			addScorePieceStatusRefreshCount(SCORE_PIECE_STATUS_TYPE.PARALYSIS);
		}
		// ※このタイミングでは「闇」と「火傷」はチェックしない
	}

	private void addScoreActionSkillPieceRefreshCount(int _unit)
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// Per-unit credit like the core damage counter above; _unit must index
		// BattlePlayer.unitData.
		BattlePlayer.unitData[_unit].skillData.addActionSkillPieceRefresh(1);
	}

	private void addScoreUnitTotalDamage(int _damage)
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// Running sum of every damage value passed in, reported as bossReceivedDamage in the
		// result.
		m_ScoreUnitTotalDamage += _damage;
	}
	
	private void setScoreUnitAttackInfo(int _unit, int _skillId)
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// Opens one attack's tracking. Zeroing the enemy damage makes the next addScoreEnemyDamage
		// calls sum only this attack.
		m_ScoreAttackUnitIndex = _unit;
		m_ScoreAttackUnitSkillId = _skillId;
		m_ScoreEnemyDamage = 0;
	}
	
	private void updateScoreUnitAttack()
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// No attack is open, because setScoreUnitAttackInfo was not called or this method already
		// closed it.
		if(m_ScoreAttackUnitIndex < 0)
		{
			return;
		}
		// 最大ダメージスコア設定
		if(BattlePlayer.unitData[m_ScoreAttackUnitIndex].scoreMaxDamageValue < m_ScoreEnemyDamage)
		{
			// Only a strictly larger total replaces the unit's best. For example, a best of 800
			// and this attack's 1200 give a best of 1200 with this skill id, while an equal 800
			// keeps the older skill id.
			BattlePlayer.unitData[m_ScoreAttackUnitIndex].scoreMaxDamageValue = m_ScoreEnemyDamage;
			BattlePlayer.unitData[m_ScoreAttackUnitIndex].scoreMaxDamageSkillId = m_ScoreAttackUnitSkillId;
		}
		// 初期化
		m_ScoreAttackUnitIndex = -1;
		// Closing the attack makes a second call without a new setScoreUnitAttackInfo a no-op.
		m_ScoreAttackUnitSkillId = 0;
		m_ScoreEnemyDamage = 0;
	}
	
	private void addScoreEnemyDamage(int _damage)
	{
		if(!m_ScoreInfoSetFlag)
		{
			return;
		}
		// Adds to the open attack's total. The value only reaches a unit's best when
		// updateScoreUnitAttack runs.
		m_ScoreEnemyDamage += _damage;
	}

	// ゲームオーバー時のスコア結果
	private Dictionary<string, object> getScoreResultData()
	{
		// 最終ＨＰ取得［％計算して丸める］
		for(int i=0; i<BattlePlayer.unitData.Length; i++)
		{
			// The value is rounded up, so any remaining HP above zero reports at least 1. For
			// example, 37 of 120 HP gives 30.83, which becomes 31. Values above 100 are capped
			// just below.
			BattlePlayer.unitData[i].unitHpPercent = (int)System.Math.Ceiling ((float)(BattlePlayer.unitData[i].unitHp * 100f / BattlePlayer.unitData[i].unitMaxHp));
			if(BattlePlayer.unitData[i].unitHpPercent > 100)
			{
				BattlePlayer.unitData[i].unitHpPercent = 100;
			}
		}
		// 最大ダメージスコアのコスト判別
		int _costIndex = 0;
		// Finds the unit with the highest best-damage score. The comparison is strict, so ties
		// keep the earlier unit, and when every value is 0 unit 0 is chosen. This assumes unitData
		// is not empty.
		for(int i=0; i<BattlePlayer.unitData.Length; i++)
		{
			if(BattlePlayer.unitData[i].scoreMaxDamageValue > BattlePlayer.unitData[_costIndex].scoreMaxDamageValue)
			{
				_costIndex = i;
			}
		}
		
		// The key names below are the field names of the result payload, so renaming them changes
		// what the receiver sees.
		Dictionary<string, object> body = new Dictionary<string, object>();
		body.Add ("bigDamageMonster", BattlePlayer.unitData [_costIndex].userMonsterID);
		body.Add ("bigDamageValue", BattlePlayer.unitData [_costIndex].scoreMaxDamageValue);
		body.Add ("bigDamageSkillId", BattlePlayer.unitData [_costIndex].scoreMaxDamageSkillId);
		body.Add ("bossReceivedDamage", m_ScoreUnitTotalDamage);
		body.Add ("bossTurns", finalWaveTurnCount);
		Dictionary<string, object> _hpList = new Dictionary<string, object> ();
		for(int i=0; i<BattlePlayer.unitData.Length; i++)
		{
			// Keyed by userMonsterID text. Dictionary.Add throws if two units share the same ID.
			_hpList.Add (BattlePlayer.unitData [i].userMonsterID.ToString (), BattlePlayer.unitData [i].unitHpPercent);
		}
		body.Add ("hpList", _hpList);
		// 核破壊数
		Dictionary<string, object> _breakCoreList = new Dictionary<string, object> ();
		Dictionary<string, object> _breakCoreMonsterList = new Dictionary<string, object> ();
		// Every core type except MAX gets an entry keyed by its numeric value as text, even when
		// its count is 0.
		foreach (SCORE_CORE_TYPE type in System.Enum.GetValues(typeof(SCORE_CORE_TYPE))) 
		{
			if(type != SCORE_CORE_TYPE.MAX)
			{
				_breakCoreList.Add (((int)type).ToString(), m_ScoreBreakCoreCount[(int)type]);
				if(m_ScoreBreakCoreCount[(int)type] > 0)
				{
					// いずれかが0以上ならキャラ分データを作る（必要個数分）
					for(int i=0; i<BattlePlayer.unitData.Length; i++)
					{
						// Lists, with value 0, each unit whose skill data reports a breaker for a
						// type broken at least once. The ContainsKey check stops a duplicate Add
						// when one unit matches several types.
						if(BattlePlayer.unitData[i].skillData.checkCoreBreaker((int)type))
						{
							if(!_breakCoreMonsterList.ContainsKey (BattlePlayer.unitData[i].userMonsterID.ToString ()))
							{
								_breakCoreMonsterList.Add(BattlePlayer.unitData[i].userMonsterID.ToString(), 0);
							}
						}
					}
				}
			}
		}
		body.Add ("coreBreakList", _breakCoreList);
		body.Add ("coreBreakMonsterList", _breakCoreMonsterList);
		
		// ブロック状態数
		Dictionary<string, object> _statusBlockList = new Dictionary<string, object> ();
		Dictionary<string, object> _statusBlockMonsterList = new Dictionary<string, object> ();
		int _count = 0;
		foreach (SCORE_PIECE_STATUS_TYPE type in System.Enum.GetValues(typeof(SCORE_PIECE_STATUS_TYPE))) 
		{
			if(type != SCORE_PIECE_STATUS_TYPE.MAX)
			{
				// ブロックの状態は扱いが違うので「無効化」と「状態異常回復」を合成して表示
				_count = m_ScorePieceStatusGuard[(int)type] + m_ScorePieceStatusRefresh[(int)type];
				_statusBlockList.Add (((int)type).ToString(), _count);
				if(_count > 0)
				{
					// いずれかが0以上ならキャラ分データを作る（必要個数分）
					for(int i=0; i<BattlePlayer.unitData.Length; i++)
					{
						// Same pattern as the core list, using checkPieceGuard and applied only to
						// statuses with a nonzero combined count.
						if(BattlePlayer.unitData[i].skillData.checkPieceGuard((int)type))
						{
							if(!_statusBlockMonsterList.ContainsKey (BattlePlayer.unitData[i].userMonsterID.ToString ()))
							{
								_statusBlockMonsterList.Add(BattlePlayer.unitData[i].userMonsterID.ToString(), 0);
							}
						}
					}
				}
			}
		}
		body.Add ("statusBlockList", _statusBlockList);
		body.Add ("statusBlockMonsterList", _statusBlockMonsterList);

		// 協力者数
		if(MultiplayerSystem.Instance.BrotherInfo != null)
		{
			// The friendCount key is present only when BrotherInfo exists; otherwise the payload
			// has no such key.
			body.Add ("friendCount", MultiplayerSystem.Instance.BrotherInfo.MyBrotherNum);
		}
		return body;
	}

	// スコア用、ゲームオーバー結果を送信しないチェック
	private bool checkScoreGameOverResult()
	{
		// Returns true whenever the quest data carries an event ranking score, and false
		// otherwise.
		if(masterDataManager.Instance.worldQuestData.eventRankingScore != null)
		{
			return true;
		}
		return false;
	}

	#endregion

	#region パズルチュートリアル

    // パズルチュートリアル１メイン
    private bool puzzleTutorial1Main()
    {
        bool _result = false;

        // The path is INIT, then the skill tutorial init, then a wait until TutorialManager
        // reaches STEP_2_1, then END. That takes at least four calls before true is returned.
        switch (m_seqPuzzleTutorial1)
        {
            case _SUB_SEQ_PUZZLE_TUTORIAL1._SUB_SEQ_PUZZLE_TUTORIAL1_INIT:
                {
                    m_seqPuzzleTutorial1 = _SUB_SEQ_PUZZLE_TUTORIAL1._SUB_SEQ_PUZZLE_TUTORIAL1_SKILL_TUTORIAL_INIT;
                }
                break;

            case _SUB_SEQ_PUZZLE_TUTORIAL1._SUB_SEQ_PUZZLE_TUTORIAL1_SKILL_TUTORIAL_INIT:
                {
                    // NextSequence runs once, in the init state, so repeated calls while waiting
                    // do not advance TutorialManager again.
                    TutorialManager.Instance.NextSequence();

                    m_seqPuzzleTutorial1 = _SUB_SEQ_PUZZLE_TUTORIAL1._SUB_SEQ_PUZZLE_TUTORIAL1_SKILL_TUTORIAL;
                }
                break;

            case _SUB_SEQ_PUZZLE_TUTORIAL1._SUB_SEQ_PUZZLE_TUTORIAL1_SKILL_TUTORIAL:
                {
                    if (TutorialManager.Instance.Sequence == TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_2_1)
                    {
                        m_seqPuzzleTutorial1 = _SUB_SEQ_PUZZLE_TUTORIAL1._SUB_SEQ_PUZZLE_TUTORIAL1_END;
                    }
                }
                break;

            case _SUB_SEQ_PUZZLE_TUTORIAL1._SUB_SEQ_PUZZLE_TUTORIAL1_END:
                {
                    _result = true;
                }
                break;
        }

        return _result;
    }

	// パズルチュートリアル２メイン
    private bool puzzleTutorial2Main()
	{
		bool _result = false;
		
		switch (m_seqPuzzleTutorial2) {
		case _SUB_SEQ_PUZZLE_TUTORIAL2._SUB_SEQ_PUZZLE_TUTORIAL2_INIT:
			{
				m_seqPuzzleTutorial2 = _SUB_SEQ_PUZZLE_TUTORIAL2._SUB_SEQ_PUZZLE_TUTORIAL2_ATTACK_BUTTON_TUTORIAL_INIT;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL2._SUB_SEQ_PUZZLE_TUTORIAL2_ATTACK_BUTTON_TUTORIAL_INIT:
			{
				// Shows overlay board pattern 7 and parks the state in an empty wait state. Only
				// the tap callback moves to END.
				closeUintSkillInfo();

				TutorialOverlayManager TOM = UIManager.ShowOverlay ("TutorialOverlay").GetComponent<TutorialOverlayManager>();
				TOM.HideCursors ();
				TOM.HideBoard (true);
				TOM.ShowCommonBoardForBattle (TutorialOverlayManager.BATTLE_PATTERN.PATTERN_7, false);

				// The callback runs later, after this case has already set the wait state, so its
				// END assignment is the one that sticks. It restores the delete effect root hidden
				// below and saves the attack-area flag before ending the tutorial.
				TOM.OnTap = delegate {

					TOM.HideBoard (true);

                    if (puzzleDeleteEffectRoot != null) {	puzzleDeleteEffectRoot.SetActive (true);	}

                    ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.TUTORIAL_BATTLE_ATTACK_AREA, true);
					ClientDataMgr.SaveAll ();

                    TutorialManager.Instance.SetTutorialEnd();

					m_seqPuzzleTutorial2 = _SUB_SEQ_PUZZLE_TUTORIAL2._SUB_SEQ_PUZZLE_TUTORIAL2_END;
				};

				puzzleDeleteEffectRoot.SetActive (false);

				m_seqPuzzleTutorial2 = _SUB_SEQ_PUZZLE_TUTORIAL2._SUB_SEQ_PUZZLE_TUTORIAL2_ATTACK_BUTTON_TUTORIAL;
			}
			break;
		// Intentionally idle; the overlay tap drives progress.
		case _SUB_SEQ_PUZZLE_TUTORIAL2._SUB_SEQ_PUZZLE_TUTORIAL2_ATTACK_BUTTON_TUTORIAL:
			{
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL2._SUB_SEQ_PUZZLE_TUTORIAL2_END:
			{
				_result = true;
			}
			break;
		}
		
		return _result;
	}
	
	// パズルチュートリアル３メイン
    private bool puzzleTutorial3Main()
	{
		bool _result = false;
		
		// Two rounds of NextSequence-then-wait: first until STEP_3_1, then until STEP_4_1, then
		// END.
		switch (m_seqPuzzleTutorial3) {
		case _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_INIT:
			{
				m_seqPuzzleTutorial3 = _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_SKILL_END_TUTORIAL_INIT;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_SKILL_END_TUTORIAL_INIT:
			{
				// Init states call NextSequence once each, and wait states only compare
				// TutorialManager's sequence.
				TutorialManager.Instance.NextSequence();

				m_seqPuzzleTutorial3 = _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_SKILL_END_TUTORIAL;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_SKILL_END_TUTORIAL:
			{
				if (TutorialManager.Instance.Sequence == TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_3_1)
				{
					m_seqPuzzleTutorial3 = _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_AUTO_TUTORIAL_INIT;
				}
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_AUTO_TUTORIAL_INIT:
			{
				TutorialManager.Instance.NextSequence();

				m_seqPuzzleTutorial3 = _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_AUTO_TUTORIAL;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_AUTO_TUTORIAL:
			{
				if (TutorialManager.Instance.Sequence == TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_4_1)
				{
					m_seqPuzzleTutorial3 = _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_END;
				}
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL3._SUB_SEQ_PUZZLE_TUTORIAL3_END:
			{
				_result = true;
			}
			break;
		}
		
		return _result;
	}
	
	
	// パズルチュートリアル４メイン
    private bool puzzleTutorial4Main()
	{
		bool _result = false;
		
		switch (m_seqPuzzleTutorial4) {
		case _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_INIT:
			{
				m_seqPuzzleTutorial4 = _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TUTORIAL_INIT;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TUTORIAL_INIT:
			{
				TutorialManager.Instance.NextSequence();

				m_seqPuzzleTutorial4 = _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TUTORIAL;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TUTORIAL:
			{
				if (TutorialManager.Instance.Sequence == TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_S2_2_1)
				{
					m_seqPuzzleTutorial4 = _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TOUCH_INIT;
				}
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TOUCH_INIT:
			{
				// Resets touch objects, then re-enables unit 0's alone, so only the first unit can
				// be pressed during this step.
				changeActiveUnitTouchObject (false, true, true);
				BattlePlayer.unitData [0].unitTouchObject.SetActive (true);

				// The cursor animates at unit 0's x, from 140 down to 100 above its local y.
				tutorialController.setTutorialCursorAnime (BattlePlayer.unitData [0].getLocalPos ().x, BattlePlayer.unitData [0].getLocalPos ().y + 140f, 
				                                                BattlePlayer.unitData [0].getLocalPos ().x, BattlePlayer.unitData [0].getLocalPos ().y + 100f, 
				                                                180f, fpsController.m_puzzleTutorialMonsterInfoFrame, 
				                                                0, 0, true, "長按");

				// The tap-info flags are reset so tutorialController starts this step from a known
				// state. Only unitTapInfoEndFlag is read back here.
				tutorialController.unitTapInfoFlag = true;
				tutorialController.unitTapInfoStartFlag = false;
				tutorialController.unitTapInfoCloseFlag = false;
				tutorialController.unitInfoTime = 0f;
				tutorialController.unitTapInfoEndFlag = false;

				m_seqPuzzleTutorial4 = _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TOUCH;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TOUCH:
			{
				// When the controller reports the end, touch is restored for all units, monster
				// info is allowed, the cursor is stopped and the state moves to END.
				if (tutorialController.unitTapInfoEndFlag) {

					changeActiveUnitTouchObject (true, true, true);
					m_canViewMonsterInfoFlg = true;
					tutorialController.unitTapInfoFlag = false;

					tutorialController.endTutorialCursorAnime ();

					m_seqPuzzleTutorial4 = _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_END;
				}
				// The two checks are independent, so unitInfoTime still adds this frame's delta in
				// the same call that sees the end flag.
				if (tutorialController.unitTapInfoStartFlag) {
					tutorialController.unitInfoTime += Time.deltaTime;
				}
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL4._SUB_SEQ_PUZZLE_TUTORIAL4_END:
			{
				_result = true;
			}
			break;
		}
		
		return _result;
	}
	
	
	// パズルチュートリアル５メイン
    private bool puzzleTutorial5Main()
	{
		bool _result = false;
		
		switch (m_seqPuzzleTutorial5) {
		case _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_INIT:
			{
				m_seqPuzzleTutorial5 = _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL_INIT;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL_INIT:
			{
				closeUintSkillInfo();

				TutorialOverlayManager TOM = UIManager.ShowOverlay ("TutorialOverlay").GetComponent<TutorialOverlayManager> ();
				
				TOM.HideCursors ();				
				TOM.HideBoard (true);				
				TOM.ShowCommonBoardForBattle (TutorialOverlayManager.BATTLE_PATTERN.PATTERN_8, false);
				
				// The first tap normally leads to the second board. If the auto-battle-select
				// disable switch is set, the tap instead finishes the whole tutorial right away
				// and overrides the state with END.
				TOM.OnTap = delegate {
					
					TOM.HideBoard (true);	
					
					UIBridgeCode.PlayDefaultCloseModalSound ();
					
					m_seqPuzzleTutorial5 = _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL2_INIT;

                    if (TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableAutoBattleSelect]) {

                        if (puzzleDeleteEffectRoot != null) { puzzleDeleteEffectRoot.SetActive(true); }

                        ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.TUTORIAL_BATTLE_AUTO_BUTTON, true);
                        ClientDataMgr.SaveAll();

                        TutorialManager.Instance.SetTutorialEnd();

                        UIBridgeCode.PlayDefaultCloseModalSound();

                        m_seqPuzzleTutorial5 = _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_END;
                    }
				};
				
				// The delete effect root stays hidden through both boards and is re-shown only by
				// the tap that finishes the tutorial.
				puzzleDeleteEffectRoot.SetActive (false);
				
				UIBridgeCode.PlayDefaultOpenModalSound ();
				
				m_seqPuzzleTutorial5 = _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL:
			{
			}
			break;

		// The second board uses pattern 14. It does not hide the delete effect root again, because
		// the first board left it hidden.
		case _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL2_INIT:
			{
				closeUintSkillInfo();
				
				TutorialOverlayManager TOM = UIManager.ShowOverlay ("TutorialOverlay").GetComponent<TutorialOverlayManager> ();
				
				TOM.HideCursors ();
				TOM.HideBoard (true);
				TOM.ShowCommonBoardForBattle (TutorialOverlayManager.BATTLE_PATTERN.PATTERN_14, false);
				
				TOM.OnTap = delegate {
					
					TOM.HideBoard (true);	
					
					if (puzzleDeleteEffectRoot != null) {
						puzzleDeleteEffectRoot.SetActive (true);
					}
					
					// The auto-button flag is saved here and on the early-finish path, so either
					// route records the tutorial as seen.
					ClientDataMgr.SetClientFlag (ClientDataMgr.DATA_ID.TUTORIAL_BATTLE_AUTO_BUTTON, true);
					ClientDataMgr.SaveAll ();
					
					TutorialManager.Instance.SetTutorialEnd ();
					
					UIBridgeCode.PlayDefaultCloseModalSound ();
					
					m_seqPuzzleTutorial5 = _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_END;
				};

				UIBridgeCode.PlayDefaultOpenModalSound ();
				
				m_seqPuzzleTutorial5 = _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL2;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL2:
			{
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL5._SUB_SEQ_PUZZLE_TUTORIAL5_END:
			{

				_result = true;
			}
			break;
		}
		
		return _result;
	}	

	// チュートリアル用オートオフ処理メイン
    private bool puzzleTutorialAutoOffMain()
	{
		bool _result = false;

		switch(m_seqPuzzleTutorialAutoOff){
		case _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.INIT:
			{
				m_seqPuzzleTutorialAutoOff = _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.AUTO_BUTTON_TUTORIAL_INIT;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.AUTO_BUTTON_TUTORIAL_INIT:
			{
                closeUintSkillInfo();

				TutorialOverlayManager TOM = UIManager.ShowOverlay ("TutorialOverlay").GetComponent<TutorialOverlayManager> ();

				TOM.HideCursors ();
				TOM.HideBoard (true);
				TOM.ShowCommonBoardForBattle (TutorialOverlayManager.BATTLE_PATTERN.PATTERN_15, false);

				// The first tap only hides the board and moves to the attack-area board; nothing
				// is saved yet.
				TOM.OnTap = delegate {
					
					TOM.HideBoard (true);	
					
					UIBridgeCode.PlayDefaultCloseModalSound ();
					
					m_seqPuzzleTutorialAutoOff = _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.ATTACK_EREA_TUTORIAL_INIT;
				};

				puzzleDeleteEffectRoot.SetActive (false);
				
				UIBridgeCode.PlayDefaultOpenModalSound ();
				
				m_seqPuzzleTutorialAutoOff = _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.AUTO_BUTTON_TUTORIAL;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.AUTO_BUTTON_TUTORIAL:
			{
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.ATTACK_EREA_TUTORIAL_INIT:
			{

				closeUintSkillInfo();

				TutorialOverlayManager TOM = UIManager.ShowOverlay ("TutorialOverlay").GetComponent<TutorialOverlayManager> ();
				
				TOM.HideCursors ();				
				TOM.HideBoard (true);				
				TOM.ShowCommonBoardForBattle (TutorialOverlayManager.BATTLE_PATTERN.PATTERN_7, false);
				
				// The second tap restores the delete effect root, saves the auto-off flag and ends
				// the tutorial.
				TOM.OnTap = delegate {

					TOM.HideBoard (true);

					if (puzzleDeleteEffectRoot != null) {	puzzleDeleteEffectRoot.SetActive (true);	}

					ClientDataMgr.SetClientFlag(ClientDataMgr.DATA_ID.TUTORIAL_BATTLE_AUTO_BUTTON_OFF, true);
					ClientDataMgr.SaveAll ();

                    TutorialManager.Instance.SetTutorialEnd();

					UIBridgeCode.PlayDefaultCloseModalSound ();


					m_seqPuzzleTutorialAutoOff = _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.END;
				};

				UIBridgeCode.PlayDefaultOpenModalSound ();

				m_seqPuzzleTutorialAutoOff = _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.ATTACK_EREA_TUTORIAL;
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.ATTACK_EREA_TUTORIAL:
			{
			}
			break;
		case _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF.END:
			{
				// モンスター情報のタッチを開始する
				if(m_puzzleAutoFlag)
				{
					changeActiveUnitTouchObject (true, true, true);
					m_canViewMonsterInfoFlg = true;
					m_puzzleAutoFlag = false;
					// GameManager's auto flag is kept in step with the local one before the button
					// is refreshed.
					GameManager.instance.AutoButtonFlag = m_puzzleAutoFlag;

					setAutoButton();

					tutorialController.tutorialAutoFlag = false;
				}
				
				_result = true;
			}
			break;
		}
		return _result;
	}
	#endregion

}
