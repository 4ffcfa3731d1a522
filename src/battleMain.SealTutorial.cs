/*
 * Runs the seal tutorial steps inside a battle. The several *Main step methods are each called
 * repeatedly by the battle loop. Each one moves its own m_seq… field by at most one state per call
 * and returns true once that field reaches END. Most steps show a board on the tutorial overlay,
 * and the board's tap handler is what moves the sequence to END. The checkSkillMatch methods test
 * fixed board cells for a colour and pop up a one-time balloon. The two search methods pick pieces
 * for the tutorial's automatic swap, judged by tutorialController.checkAutoPlayPieceColor.
 * setTutorialTransSelectInfo places the cursors, cover sprites and description panel for the
 * forced swap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class battleMain : MonoBehaviour
{
	#region PUZZLE 封印チュートリアル中の味方スキルタップ時説明用 処理
	/// <summary>
	/// チュートリアル用 パズルタップ時のスキル名等の説明表示制御用
	/// </summary>
	/// <returns><c>true</c> 終了 / <c>false</c> まだやっている</returns>
	private bool puzzleTutorialSkillMain()
	{
		// Only the END state sets ret to true, so the caller keeps calling this method every frame
		// until it reports completion.
		bool ret = false;

		switch (m_seqPuzzleTutorialSkill)
		{
			// INIT only advances the state, so the board appears on the next call. Finishing takes
			// at least three calls plus one tap.
			case _SUB_SEQ_PUZZLE_TUTORIAL_SKILL._SUB_SEQ_PUZZLE_TUTORIAL_SKILL_INIT:
				m_seqPuzzleTutorialSkill = _SUB_SEQ_PUZZLE_TUTORIAL_SKILL._SUB_SEQ_PUZZLE_TUTORIAL_SKILL_DESCRIPTION_INIT;
				break;

			// 説明ボードの表示開始
			case _SUB_SEQ_PUZZLE_TUTORIAL_SKILL._SUB_SEQ_PUZZLE_TUTORIAL_SKILL_DESCRIPTION_INIT:
				
				closeUintSkillInfo();
					
				// The overlay is looked up by name and its TutorialOverlayManager is used
				// directly. Cursors and any previous board are hidden before the battle board
				// pattern is shown.
				TutorialOverlayManager TOM = UIManager.ShowOverlay( "TutorialOverlay" ) .GetComponent<TutorialOverlayManager>();
				TOM.HideCursors();						// 指カーソル非表示
				TOM.HideBoard();						// 吹き出しボード非表示
				// バトル画面用ボード表示
				TOM.ShowCommonBoardForBattle( TutorialOverlayManager.BATTLE_PATTERN.PATTERN_9 );
				// The tap handler is the only thing that moves the sequence from DESCRIPTION to
				// END. It writes the field from outside this method, so the change is seen on the
				// next call.
				TOM.OnTap = () => {
					TOM.HideBoard();						// 吹き出しボード非表示
					m_seqPuzzleTutorialSkill = _SUB_SEQ_PUZZLE_TUTORIAL_SKILL._SUB_SEQ_PUZZLE_TUTORIAL_SKILL_END;
				};
				// The wait state is set after the handler is registered. DESCRIPTION does nothing,
				// so the step stays here until the player taps.
				m_seqPuzzleTutorialSkill = _SUB_SEQ_PUZZLE_TUTORIAL_SKILL._SUB_SEQ_PUZZLE_TUTORIAL_SKILL_DESCRIPTION;
				break;

			// 説明メッセージ表示中
			case _SUB_SEQ_PUZZLE_TUTORIAL_SKILL._SUB_SEQ_PUZZLE_TUTORIAL_SKILL_DESCRIPTION:
				break;

			// 終了
			case _SUB_SEQ_PUZZLE_TUTORIAL_SKILL._SUB_SEQ_PUZZLE_TUTORIAL_SKILL_END:
				// END returns true on every call while the field stays END. Nothing in this method
				// sets it back to INIT, so a rerun needs the field reset from outside.
				ret = true;
				break;
		}

		return ret;
	}
	#endregion

	#region PUZZLE 封印チュートリアル中の同色コンボ数でのスキル強化タップ時説明用 処理
	/// <summary>
	/// チュートリアル用 パズルタップ時のスキル名等の説明表示制御用
	/// </summary>
	/// <returns><c>true</c> 終了 / <c>false</c> まだやっている</returns>
	private bool puzzleTutorialComboMain()
	{
		bool ret = false;
		// Unlike the skill step, this sequence shows its board straight from INIT with no extra
		// hop, so it can finish one call sooner.
		switch (m_seqPuzzleTutorialCombo)
		{
			// 説明ボードの表示開始
			case _SUB_SEQ_PUZZLE_TUTORIAL_COMBO._SUB_SEQ_PUZZLE_TUTORIAL_COMBO_INIT:

				closeUintSkillInfo();
					
				TutorialOverlayManager TOM = UIManager.ShowOverlay( "TutorialOverlay" ).GetComponent<TutorialOverlayManager>();
				TOM.HideCursors();						// 指カーソル非表示
				TOM.HideBoard();						// 吹き出しボード非表示
				TOM.ShowCommonBoardForBattle( TutorialOverlayManager.BATTLE_PATTERN.PATTERN_12 );
				// Besides ending the step, the tap turns the puzzle delete effects back on, which
				// were switched off while the board is shown.
				TOM.OnTap = () => {
					TOM.HideBoard();						// 吹き出しボード非表示
					if (puzzleDeleteEffectRoot != null)
					{
						puzzleDeleteEffectRoot.SetActive(true);
					}
					m_seqPuzzleTutorialCombo = _SUB_SEQ_PUZZLE_TUTORIAL_COMBO._SUB_SEQ_PUZZLE_TUTORIAL_COMBO_END;
				};
				// The delete effect root is hidden while the board is displayed. The tap handler
				// above restores it.
				puzzleDeleteEffectRoot.SetActive(false);
				// The plain _SUB_SEQ_PUZZLE_TUTORIAL_COMBO value is the wait state. It idles until
				// the tap handler sets END.
				m_seqPuzzleTutorialCombo = _SUB_SEQ_PUZZLE_TUTORIAL_COMBO._SUB_SEQ_PUZZLE_TUTORIAL_COMBO;
				break;

			// 説明メッセージ表示中
			case _SUB_SEQ_PUZZLE_TUTORIAL_COMBO._SUB_SEQ_PUZZLE_TUTORIAL_COMBO:
				break;

			// 終了
			case _SUB_SEQ_PUZZLE_TUTORIAL_COMBO._SUB_SEQ_PUZZLE_TUTORIAL_COMBO_END:
				ret = true;
				break;
		}
		return ret;
	}
	#endregion

	#region 封印チュートリアルスキル発動状況チェック用（強化スキル01）
	/// <summary>
	/// チュートリアル用のスキル封印成立チェック：強化スキル「01」用
	/// </summary>
	/// <returns><c>true</c> 成立 / <c>false</c> 不成立</returns>
	private bool checkSkillMatch1()
	{
		int puzzleIndex;
		float x = 0, y = 0;

		//一度条件をみたしていればチェックしない
		if(tutorialController.tutorialSkillFlag == true)
		{
			return false;
		}

		//特定パズルならOK
		puzzleIndex = pzlMas[0][2].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW) {	return false;	}
		puzzleIndex = pzlMas[1][2].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW) {	return false;	}
		puzzleIndex = pzlMas[2][2].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW) {	return false;	}
		puzzleIndex = pzlMas[1][3].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW) {	return false;	}
		puzzleIndex = pzlMas[1][4].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW) {	return false;	}

		//バルーンの表示位置設定
		x = pzl[puzzleIndex].getLocalPos().x;
		y = pzl[puzzleIndex].getLocalPos().y + 20f;

		//一度スキルの条件を満たしたら複数回ノーチェックになるようにする
		tutorialController.tutorialSkillFlag = true;
		const int index = 0;
		// Unit index 0 pairs with this pattern. checkSkillMatch2 uses 1, checkSkillMatch3 uses 2,
		// and checkSkillMatch4 flags no unit.
		BattlePlayer.unitData[index].tutorialSkillEffectFlag = true;

		// The balloon is cloned from tutorialPieceBallonObject and parented under eggPanel. It
		// starts at zero scale so the tweens below can grow it into view.
		tutorialController.tutorialBallon1Obj = (GameObject)Instantiate(tutorialPieceBallonObject);
		tutorialController.tutorialBallon1Obj.transform.parent = eggPanel.transform;
		tutorialController.tutorialBallon1Obj.transform.localPosition = new Vector3( x, y, 0f );
		tutorialController.tutorialBallon1Obj.transform.localScale = new Vector3( 0, 0, 0 );

		//テキスト情報を取得
		GameObject textObj1 = (tutorialController.tutorialBallon1Obj.transform.FindChild("Text_NomalAttack")).gameObject;
		textObj1.SetActive(false);

		GameObject textObj2 = (tutorialController.tutorialBallon1Obj.transform.FindChild("Skill")).gameObject;
		textObj2.SetActive(false);

		// The skill pattern icon is filled only when the unit has icon skill data. Otherwise the
		// Skill group is shown with whatever icon the prefab already holds.
		actionSkillMasterData iconSkillData = BattlePlayer.unitData[index].skillData.getIconActionSKillData();
		if (iconSkillData != null)
		{
			GameObject skillPatternIconObj = (textObj2.transform.FindChild("SkillPatternIcon")).gameObject;
			MonsterManager.SetSkillPatternIconTexture(iconSkillData.SkillID, skillPatternIconObj.GetComponent<UITexture>());
		}

		textObj2.SetActive(true);
		tutorialController.tutorialBallon1Obj.SetActive(true);

		// The first tween grows the balloon to 1.3 over TIME_EFFECT_PARTICLE_DELAY. The second
		// starts after that same delay and settles it to 1.0 in 0.05 seconds, giving a short
		// overshoot pop.
		iTween.ScaleTo (tutorialController.tutorialBallon1Obj, iTween.Hash ("x", 1.3f, "y", 1.3f, "time", TIME_EFFECT_PARTICLE_DELAY, "islocal", true, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo (tutorialController.tutorialBallon1Obj, iTween.Hash ("x", 1.0f, "y", 1.0f, "time", 0.05f, "delay", TIME_EFFECT_PARTICLE_DELAY, "islocal", true, "easetype", iTween.EaseType.linear));

		// Returns true only on the call that created the balloon.
		return true;
	}
	#endregion

	#region 封印チュートリアルスキル発動状況チェック用（強化スキル02）
	/// <summary>
	/// チュートリアル用のスキル封印成立チェック：強化スキル「02」用
	/// </summary>
	/// <returns><c>true</c> 成立 / <c>false</c> 不成立</returns>
	private bool checkSkillMatch2()
	{
		int puzzleIndex;
		float x = 0,y = 0;

		//一度条件をみたしていればチェックしない
		if(tutorialController.tutorialSkill2Flag == true)
		{
			return false;
		}

		//特定パズルならOK
		puzzleIndex = pzlMas[3][2].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE) {	return false;}
		puzzleIndex = pzlMas[2][3].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE) {	return false;}
		puzzleIndex = pzlMas[3][3].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE) {	return false;}
		puzzleIndex = pzlMas[4][3].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE) {	return false;}
		puzzleIndex = pzlMas[3][4].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE) {	return false;}

		x = pzl[puzzleIndex].getLocalPos().x;
		y = pzl[puzzleIndex].getLocalPos().y + 20f;

		//一度スキルの条件を満たしたら複数回ノーチェックになるようにする
		tutorialController.tutorialSkill2Flag = true;
		// This pattern flags unit 1 and stores its balloon in tutorialBallon2Obj.
		const int index = 1;
		BattlePlayer.unitData[index].tutorialSkillEffectFlag = true;
	
		tutorialController.tutorialBallon2Obj = (GameObject)Instantiate(tutorialPieceBallonObject);
		tutorialController.tutorialBallon2Obj.transform.parent = eggPanel.transform;
		tutorialController.tutorialBallon2Obj.transform.localPosition = new Vector3( x, y, 0f );
		tutorialController.tutorialBallon2Obj.transform.localScale = new Vector3( 0, 0, 0 );

		//テキスト情報を取得
		GameObject textObj1 = (tutorialController.tutorialBallon2Obj.transform.FindChild("Text_NomalAttack")).gameObject;
		textObj1.SetActive(false);
		GameObject textObj2 = (tutorialController.tutorialBallon2Obj.transform.FindChild("Skill")).gameObject;
		textObj2.SetActive(false);

		actionSkillMasterData iconSkillData = BattlePlayer.unitData[index].skillData.getIconActionSKillData();
		if (iconSkillData != null)
		{
			GameObject skillPatternIconObj = (textObj2.transform.FindChild("SkillPatternIcon")).gameObject;
			MonsterManager.SetSkillPatternIconTexture(iconSkillData.SkillID, skillPatternIconObj.GetComponent<UITexture>());
		}

		textObj2.SetActive(true);
		tutorialController.tutorialBallon2Obj.SetActive(true);

		// Same grow-then-settle scale pop as the other balloons.
		iTween.ScaleTo (tutorialController.tutorialBallon2Obj, iTween.Hash ("x", 1.3f, "y", 1.3f, "time", TIME_EFFECT_PARTICLE_DELAY, "islocal", true, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo (tutorialController.tutorialBallon2Obj, iTween.Hash ("x", 1.0f, "y", 1.0f, "time", 0.05f, "delay", TIME_EFFECT_PARTICLE_DELAY, "islocal", true, "easetype", iTween.EaseType.linear));

		return true;
	}
	#endregion

	#region 封印チュートリアルスキル発動状況チェック用（強化スキル03）
	/// <summary>
	/// チュートリアル用のスキル封印成立チェック：強化スキル「03」用
	/// </summary>
	/// <returns><c>true</c> 成立 / <c>false</c> 不成立</returns>
	private bool checkSkillMatch3()
	{
		int puzzleIndex;
		float x = 0, y = 0;

		//一度条件をみたしていればチェックしない
		if(tutorialController.tutorialSkill3Flag == true)
		{	return false;	}

		//特定パズルならOK
		puzzleIndex = pzlMas[5][1].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN) {return false;}
		puzzleIndex = pzlMas[5][2].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN) {return false;}
		puzzleIndex = pzlMas[5][3].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN) {return false;}
		puzzleIndex = pzlMas[5][4].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN) {return false;}

		x = pzl[puzzleIndex].getLocalPos().x;
		y = pzl[puzzleIndex].getLocalPos().y + 20f;

		//一度スキルの条件を満たしたら複数回ノーチェックになるようにする
		tutorialController.tutorialSkill3Flag = true;
		// This pattern flags unit 2 and uses tutorialBallon3Obj.
		const int index = 2;
		BattlePlayer.unitData[index].tutorialSkillEffectFlag = true;

		tutorialController.tutorialBallon3Obj = (GameObject)Instantiate(tutorialPieceBallonObject);
		tutorialController.tutorialBallon3Obj.transform.parent = eggPanel.transform;
		tutorialController.tutorialBallon3Obj.transform.localPosition = new Vector3( x, y, 0f );
		tutorialController.tutorialBallon3Obj.transform.localScale = new Vector3( 0, 0, 0 );

		//テキスト情報を取得
		GameObject textObj1 = (tutorialController.tutorialBallon3Obj.transform.FindChild("Text_NomalAttack")).gameObject;
		textObj1.SetActive(false);
		GameObject textObj2 = (tutorialController.tutorialBallon3Obj.transform.FindChild("Skill")).gameObject;
		textObj2.SetActive(false);

		actionSkillMasterData iconSkillData = BattlePlayer.unitData[index].skillData.getIconActionSKillData();
		if (iconSkillData != null)
		{
			GameObject skillPatternIconObj = (textObj2.transform.FindChild("SkillPatternIcon")).gameObject;
			MonsterManager.SetSkillPatternIconTexture(iconSkillData.SkillID, skillPatternIconObj.GetComponent<UITexture>());
		}

		textObj2.SetActive(true);

		tutorialController.tutorialBallon3Obj.SetActive(true);

		// Same scale pop as the other balloons, on this pattern's balloon.
		iTween.ScaleTo (tutorialController.tutorialBallon3Obj, iTween.Hash ("x", 1.3f, "y", 1.3f, "time", TIME_EFFECT_PARTICLE_DELAY, "islocal", true, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo (tutorialController.tutorialBallon3Obj, iTween.Hash ("x", 1.0f, "y", 1.0f, "time", 0.05f, "delay", TIME_EFFECT_PARTICLE_DELAY, "islocal", true, "easetype", iTween.EaseType.linear));

		return true;
	}
	#endregion

	#region 封印チュートリアルスキル発動状況チェック用（強化スキル04）
	/// <summary>
	/// チュートリアル用のスキル封印成立チェック：強化スキル「04」用
	/// </summary>
	/// <returns><c>true</c> 成立 / <c>false</c> 不成立</returns>
	private bool checkSkillMatch4()
	{
		int puzzleIndex;
		float x = 0, y = 0;

		//一度条件をみたしていればチェックしない
		if(tutorialController.tutorialSkill4Flag == true)
		{
			return false;
		}

		//特定パズルならOK
		puzzleIndex = pzlMas[2][0].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW) {return false;}
		puzzleIndex = pzlMas[3][0].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW) {return false;}

		// The position is read after the second check, so this balloon sits above (3,0), the
		// middle cell, not the last one checked.
		x = pzl[puzzleIndex].getLocalPos().x;
		y = pzl[puzzleIndex].getLocalPos().y + 20f;

		puzzleIndex = pzlMas[4][0].pzl;
		if(pzl[puzzleIndex].type != gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW) {	return false;}

		//一度スキルの条件を満たしたら複数回ノーチェックになるようにする
		tutorialController.tutorialSkill4Flag = true;
	
		tutorialController.tutorialBallon4Obj = (GameObject)Instantiate(tutorialPieceBallonObject);
		tutorialController.tutorialBallon4Obj.transform.parent = eggPanel.transform;
		tutorialController.tutorialBallon4Obj.transform.localPosition = new Vector3( x, y, 0f );
		tutorialController.tutorialBallon4Obj.transform.localScale = new Vector3( 0, 0, 0 );

		//テキスト情報を取得
		GameObject textObj1 = (tutorialController.tutorialBallon4Obj.transform.FindChild("Text_NomalAttack")).gameObject;
		// This balloon shows Text_NomalAttack and keeps the Skill group hidden, so it needs no
		// skill icon lookup.
		textObj1.SetActive(true);
		GameObject textObj2 = (tutorialController.tutorialBallon4Obj.transform.FindChild("Skill")).gameObject;
		textObj2.SetActive(false);

		tutorialController.tutorialBallon4Obj.SetActive(true);

		iTween.ScaleTo (tutorialController.tutorialBallon4Obj, iTween.Hash ("x", 1.3f, "y", 1.3f, "time", TIME_EFFECT_PARTICLE_DELAY, "islocal", true, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo (tutorialController.tutorialBallon4Obj, iTween.Hash ("x", 1.0f, "y", 1.0f, "time", 0.05f, "delay", TIME_EFFECT_PARTICLE_DELAY, "islocal", true, "easetype", iTween.EaseType.linear));

		return true;
	}
	#endregion

	#region 封印チュートリアルパズルタップ状態での自動選択パズル検索
	/// <summary>
	/// チュートリアルの「ぷよの入れ替え処理」を行うために値を求める：1回目の入れ替え対象は乗り越えないので下バーと同色以外
	/// </summary>
	/// <returns>The tutorial auto select piece.</returns>
	private SELECT_MAS_INDEX getTutorialAutoSelectPiece()
	{
		// The result stays (-1,-1) when no cell qualifies. getTutorialAutoDropPiece treats that
		// value as "nothing selected".
		SELECT_MAS_INDEX selectMasIndex;

		List<int> autoSelectList = new List<int>();
		selectMasIndex.indexX = -1;
		selectMasIndex.indexY = -1;
		autoSelectList.Clear();

		int index;
		SELECT_MAS_INDEX tmpMas;
		
		// Scans the 6 by 5 board, x from 0 to 5 and y from 0 to 4. Empty cells (pzl of -1) and
		// cells checkUnmovable rejects are skipped.
		for(int i = 0; i < 6; i++)
		{
			for(int j = 0; j < 5; j++)
			{
				index = pzlMas[i][j].pzl;				// 現在位置の盤面番号取得
				tmpMas.indexX = i;
				tmpMas.indexY = j;
				
				if (index == -1)
				{
					continue;
				}
				
				if (checkUnmovable(tmpMas))
				{
					continue;										// 移動不可かのチェック
				}
				// A piece becomes a candidate when checkAutoPlayPieceColor returns false for its
				// type at its own cell. The list stores pzl indices, not coordinates.
				if (tutorialController.checkAutoPlayPieceColor(pzl[index].type, i, j) == false)
				{
					autoSelectList.Add(index);
				}
			}
		}
		if (autoSelectList.Count > 0)
		{
			// random picks a position in the candidate list. searchPuzzleMas turns that piece
			// index back into board coordinates. For example, with three candidates one of them is
			// returned, chosen at random.
			index = random(0, autoSelectList.Count);
			selectMasIndex = searchPuzzleMas(autoSelectList[index]);
		}

		return selectMasIndex;
	}
	#endregion

	#region 封印チュートリアルパズルタップ状態での自動入替ぷよ検索
	/// <summary>
	/// パズルの入替：「ぷよの入れ替え処理」を行うために値を求める：１回目の入れ替え対象と２回目の入れ替えが条件以外
	/// </summary>
	/// <returns>The tutorial auto drop piece.</returns>
	/// <param name="_x">ぷよ選択情報：X</param>
	/// <param name="_y">ぷよ選択情報：Y</param>
	private SELECT_MAS_INDEX getTutorialAutoDropPiece(int _x, int _y)
	{
		SELECT_MAS_INDEX selectMasIndex;
		selectMasIndex.indexX = -1;
		selectMasIndex.indexY = -1;

		// A -1 in either coordinate means the select search found nothing, so (-1,-1) is returned
		// without scanning.
		if (_x == -1 || _y == -1)
		{
			return selectMasIndex;
		}

		int index;
		int autoPlayType;
		SELECT_MAS_INDEX tmpMas;

		// autoPlayType holds the selected piece's index into pzl. Its colour is read below through
		// pzl[autoPlayType].type.
		autoPlayType = pzlMas[_x][_y].pzl;			// 対象パズルの盤面番号取得

		// The scan runs in the same x-then-y order as the select search. The first qualifying cell
		// is returned, so unlike the select step the result is deterministic for a given board.
		for(int i = 0; i < 6; i++)
		{
			for(int j = 0; j < 5; j++)
			{
				// The selected cell itself is never chosen as its own swap partner.
				if (_x == i && _y == j)
				{
					continue;							// ぷよ選択中と同位置のキャンセル
				}
				index = pzlMas[i][j].pzl;				// 現在位置の盤面番号取得
				tmpMas.indexX = i;
				tmpMas.indexY = j;
				
				if (index == -1)
				{
					continue;
				}
				
				if (checkUnmovable(tmpMas))
				{
					continue;										// 移動不可かのチェック
				}
				// A cell qualifies when its current piece fails the colour check there but the
				// selected piece's colour passes it there. Swapping the two therefore puts a
				// passing colour into that cell.
				if (tutorialController.checkAutoPlayPieceColor(pzl[index].type, i, j) == false)
				{
					if (tutorialController.checkAutoPlayPieceColor(pzl[autoPlayType].type, i, j))
					{
						selectMasIndex.indexX = i;
						selectMasIndex.indexY = j;
						return selectMasIndex;
					}
				}
			}
		}
		return selectMasIndex;
	}
	#endregion

	#region スキル伝承前用のプレイヤー行動処理
	/// <summary>
	/// スキル伝承：伝説乗り越え用の説明開始処理
	/// </summary>
	private bool tutorialTransStartMain()
	{
		bool ret = false;

		switch (m_seqTutorialTransStart)
		{
			// Same INIT, DESCRIPTION_INIT, DESCRIPTION, END flow as the puzzle skill step, using
			// board PATTERN_16.
			case _SUB_SEQ_TUTORIAL_TRANS_START.INIT:
				m_seqTutorialTransStart = _SUB_SEQ_TUTORIAL_TRANS_START.DESCRIPTION_INIT;
				break;

			// 説明ボードの表示開始
			case _SUB_SEQ_TUTORIAL_TRANS_START.DESCRIPTION_INIT:
				
				closeUintSkillInfo();
					
				TutorialOverlayManager TOM = UIManager.ShowOverlay( "TutorialOverlay" ).GetComponent<TutorialOverlayManager>();
				TOM.HideCursors();						// 指カーソル非表示
				TOM.HideBoard();						// 吹き出しボード非表示
				TOM.ShowCommonBoardForBattle( TutorialOverlayManager.BATTLE_PATTERN.PATTERN_16 );
				// The tap restores the delete effects, with the same null check used when hiding
				// them, and ends the step.
				TOM.OnTap = () => {
					TOM.HideBoard();						// 吹き出しボード非表示
					if (puzzleDeleteEffectRoot != null)
					{
						puzzleDeleteEffectRoot.SetActive(true);
					}
					m_seqTutorialTransStart = _SUB_SEQ_TUTORIAL_TRANS_START.END;
				};
				if (puzzleDeleteEffectRoot != null)
				{
					puzzleDeleteEffectRoot.SetActive(false);
				}
				m_seqTutorialTransStart = _SUB_SEQ_TUTORIAL_TRANS_START.DESCRIPTION;
				break;
				
			// メッセージ終了待ち
			case _SUB_SEQ_TUTORIAL_TRANS_START.DESCRIPTION:
				break;

			// 終了
			case _SUB_SEQ_TUTORIAL_TRANS_START.END:
				ret = true;
				break;
		}

		return ret;
	}
	#endregion

	#region スキル伝承：封印を乗り越える場合の入れ替え情報をセット

	/// <summary>
	/// スキル伝承用：「封印乗り越え」に対する値をセット
	/// </summary>
	private void setTutorialTransSelectInfo()
	{
		// setTransSelectPieceList fills selectPieceList. Only entry 0 is used here, so the list
		// must hold at least one entry after this call.
		tutorialController.setTransSelectPieceList();
		// The selected and target cells are converted to pzl indices so that their piece positions
		// can be read.
		int selectPieceIndex = pzlMas[tutorialController.selectPieceList[0].selectPieceX][tutorialController.selectPieceList[0].selectPieceY].pzl;
		int targetPieceIndex = pzlMas[tutorialController.selectPieceList[0].targetPieceX][tutorialController.selectPieceList[0].targetPieceY].pzl;
		// The drag cursor moves from the selected piece to the target, with both points 90 units
		// below the pieces. Its frame counts come from fpsController.
		tutorialController.setTutorialCursorAnime( pzl[selectPieceIndex].getLocalPos().x, pzl[selectPieceIndex].getLocalPos().y - 90, pzl[targetPieceIndex].getLocalPos().x, pzl[targetPieceIndex].getLocalPos().y - 90, 0f, fpsController.m_puzzleTutorialPieceMoveFrame, fpsController.m_puzzleTutorialPieceMoveStartFrame, fpsController.m_puzzleTutorialPieceMoveEndFrame, false, string.Empty );

		// Two more cursors are set, one above the target and one above the selected piece. Each
		// animates from 80 to 60 units above its piece.
		tutorialController.setTutorialPieceCursorAnime( pzl[targetPieceIndex].getLocalPos().x, pzl[targetPieceIndex].getLocalPos().y + 80, pzl[targetPieceIndex].getLocalPos().x, pzl[targetPieceIndex].getLocalPos().y + 60, 180f, fpsController.m_puzzleTutorialPieceMoveCursorFrame );
		tutorialController.setTutorialPieceCursor2Anime( pzl[selectPieceIndex].getLocalPos().x, pzl[selectPieceIndex].getLocalPos().y + 80, pzl[selectPieceIndex].getLocalPos().x, pzl[selectPieceIndex].getLocalPos().y + 60, 180f, fpsController.m_puzzleTutorialPieceMoveCursorFrame );

		tutorialController.pieceSelectLimitFlag = true;

		// Cover sprites 0 to 4 go on the fixed cells (4,4), (3,3), (4,3), (5,3) and (4,2), offset
		// by +0.5 in x and -2 in y. Any sprite beyond index 4 keeps the default (0,0) cell.
		for(int i = 0; i < tutorialPieceCoverSprite.Length; i++)
		{
			int mass_x = 0;
			int mass_y = 0;
			if (i == 0)	{	mass_x = 4;	mass_y = 4;	}
			else if (i == 1) {	mass_x = 3;	mass_y = 3;	}
			else if (i == 2) {	mass_x = 4;	mass_y = 3;	}
			else if (i == 3) {	mass_x = 5;	mass_y = 3;	}
			else if (i == 4) {	mass_x = 4;	mass_y = 2;	}

			tutorialPieceCoverSprite[i].transform.localPosition = new Vector3(pzlMas[mass_x][mass_y].x + 0.5f, pzlMas[mass_x][mass_y].y - 2f, 0f);
			// Every cover gets the same colour, passed as 0, 255, 0, 128 to Util.convertColor.
			tutorialPieceCoverSprite[i].color = Util.convertColor (0, 255, 0, 128);
		}

		tutorialPieceCoverObject.SetActive(true);

		//スキル条件成立オブジェクトを操作
		GameObject textIconObj1 = (tutorialSkillDescriptionObject.transform.FindChild("Skill")).gameObject;
		// tutorialForceSelectSkillUnitIndex chooses which party unit supplies the icon here and
		// the x position below.
		actionSkillMasterData iconSkillData = BattlePlayer.unitData[tutorialController.tutorialForceSelectSkillUnitIndex].skillData.getIconActionSKillData();
		if (iconSkillData != null)
		{
			GameObject skillPatternIconObj = (textIconObj1.transform.FindChild("SkillPatternIcon")).gameObject;
			MonsterManager.SetSkillPatternIconTexture(iconSkillData.SkillID, skillPatternIconObj.GetComponent<UITexture>());
		}

		GameObject effectObj2 = (tutorialSkillDescriptionObject.transform.FindChild("Down")).gameObject;
		// Util.SetX moves the Down object to the world x of that unit's skill icon background,
		// lining it up over that unit.
		Util.SetX(effectObj2.transform, BattlePlayer.unitData[tutorialController.tutorialForceSelectSkillUnitIndex].skillIconBgObj.transform.position.x);

		UILabel label = (tutorialSkillDescriptionObject.transform.FindChild("Text")).gameObject.GetComponent<UILabel>();
		// The description text comes from the localisation key BATTLE_TRANSTUTO_S04.
		label.text = UIManager.LocalizeKey("BATTLE_TRANSTUTO_S04");

		tutorialSkillDescriptionObject.SetActive(true);

		// pieceCoverGrowFlag is set last, after the covers are positioned and their parent object
		// is active.
		tutorialController.pieceCoverGrowFlag = true;
	}
	#endregion

	#region スキル伝承説明用の処理

	/// <summary>
	/// スキル伝承前の説明実行
	/// </summary>
	private bool tutorialTransSkillMain()
	{
		bool ret = false;

		switch (m_seqTutorialTransSkill)
		{
			// This step uses no overlay and no tap. It reuses the description panel, swaps the
			// Skill icon and Text for Text2 with key BATTLE_TRANSTUTO_S05, and ends on a timer.
			case _SUB_SEQ_TUTORIAL_TRANS_SKILL.INIT:

				GameObject textIconObj1 = (tutorialSkillDescriptionObject.transform.FindChild("Skill")).gameObject;
				textIconObj1.SetActive(false);
				tutorialSkillIconEffect.SetActive(false);

				GameObject textObj1 = (tutorialSkillDescriptionObject.transform.FindChild("Text")).gameObject;
				GameObject textObj2 = (tutorialSkillDescriptionObject.transform.FindChild("Text2")).gameObject;
				UILabel label = textObj2.GetComponent<UILabel>();
				label.text = UIManager.LocalizeKey("BATTLE_TRANSTUTO_S05");

				textObj1.SetActive(false);
				textObj2.SetActive(true);

				tutorialSkillDescriptionObject.SetActive(true);

				// A 5 second display time, counted down with Time.deltaTime in the next state.
				m_tutorialTransSkillTime = 5.0f;
				m_seqTutorialTransSkill = _SUB_SEQ_TUTORIAL_TRANS_SKILL.TRANS_DESCRIPTION;
				break;

			case _SUB_SEQ_TUTORIAL_TRANS_SKILL.TRANS_DESCRIPTION:
				// The check runs before the decrement, so the panel hides on the first call where
				// the remaining time is at most 0. At 60 frames per second that is about 300 calls
				// after INIT. END then returns true on the following call.
				if (m_tutorialTransSkillTime <= 0)
				{
					tutorialSkillDescriptionObject.SetActive(false);
					m_seqTutorialTransSkill = _SUB_SEQ_TUTORIAL_TRANS_SKILL.END;
				}
				m_tutorialTransSkillTime -= Time.deltaTime;

				break;

			case _SUB_SEQ_TUTORIAL_TRANS_SKILL.END:
				ret = true;
				break;
		}

		return ret;
	}
	#endregion

	#region スキル伝承1階壁説明用の処理

	/// <summary>
	/// スキル伝承 1階ボス、2回目の敵攻撃後の説明開始
	/// </summary>
	private bool tutorialTransFloor1EndMain()
	{
		bool ret = false;

		switch (m_seqTutorialTransFloor1End)
		{
			// Same flow as the other board steps, using PATTERN_17.
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END.INIT:
				m_seqTutorialTransFloor1End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END.DESCRIPTION_INIT;
				break;

			// 説明ボードの表示開始
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END.DESCRIPTION_INIT:
				
				closeUintSkillInfo();
					
				TutorialOverlayManager TOM = UIManager.ShowOverlay( "TutorialOverlay" ).GetComponent<TutorialOverlayManager>();
				TOM.HideCursors();						// 指カーソル非表示
				TOM.HideBoard();						// 吹き出しボード非表示
				TOM.ShowCommonBoardForBattle( TutorialOverlayManager.BATTLE_PATTERN.PATTERN_17 );
				// Besides restoring the delete effects and ending the step, this tap sends the
				// TUTO_GUIDE_END tracking event with the user's code through TWFoxtrack.sendEvent.
				TOM.OnTap = () => {
					TOM.HideBoard();						// 吹き出しボード非表示
					if (puzzleDeleteEffectRoot != null)
					{
						puzzleDeleteEffectRoot.SetActive(true);
					}
					m_seqTutorialTransFloor1End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END.END;
					TWFoxtrack.sendEvent(
						FOX_TRACKING_EVENT.TUTO_GUIDE_END,
						masterDataManager.Instance.userDataInfo.UserCode
					);
				};
				if (puzzleDeleteEffectRoot != null)
				{
					puzzleDeleteEffectRoot.SetActive(false);
				}
				m_seqTutorialTransFloor1End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END.DESCRIPTION;
				break;

			// メッセージ終了待ち
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END.DESCRIPTION_INIT2:
				break;
				
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END.DESCRIPTION:
				break;
				
			// 終了
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END.END:
				ret = true;
				break;
		}

		return ret;
	}
	#endregion

	#region スキル伝承2階開始説明用の処理

	/// <summary>
	/// スキル伝承 2階の敵出現前に説明
	/// </summary>
	private bool tutorialTransFloor2StartMain()
	{
		bool ret = false;

		switch (m_seqTutorialTransFloor2Start)
		{
			// Same flow again, with board PATTERN_18 shown before the floor 2 enemies.
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START.INIT:
				m_seqTutorialTransFloor2Start = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START.DESCRIPTION_INIT;
				break;

			// 説明ボードの表示開始
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START.DESCRIPTION_INIT:
				
				closeUintSkillInfo();
					
				TutorialOverlayManager TOM = UIManager.ShowOverlay( "TutorialOverlay" ).GetComponent<TutorialOverlayManager>();
				TOM.HideCursors();						// 指カーソル非表示
				TOM.HideBoard();						// 吹き出しボード非表示
				TOM.ShowCommonBoardForBattle( TutorialOverlayManager.BATTLE_PATTERN.PATTERN_18 );
				TOM.OnTap = () => {
					TOM.HideBoard();						// 吹き出しボード非表示
					if (puzzleDeleteEffectRoot != null)
					{
						puzzleDeleteEffectRoot.SetActive(true);
					}
					m_seqTutorialTransFloor2Start = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START.END;
				};
				if (puzzleDeleteEffectRoot != null)
				{
					puzzleDeleteEffectRoot.SetActive(false);
				}
				m_seqTutorialTransFloor2Start = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START.DESCRIPTION;
				break;

			// メッセージ終了待ち
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START.DESCRIPTION:
				break;

			// 終了
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START.END:
				ret = true;
				break;
		}

		return ret;
	}
	#endregion

	#region スキル伝承2階終了説明用の処理

	/// <summary>
	/// スキル伝承 2階ボス、2回目の敵攻撃後の説明開始
	/// </summary>
	private bool tutorialTransFloor2EndMain()
	{
		bool ret = false;

		switch (m_seqTutorialTransFloor2End)
		{
			// This step chains two boards. The first tap moves to DESCRIPTION_INIT2 instead of
			// END.
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.INIT:
				m_seqTutorialTransFloor2End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.DESCRIPTION_INIT;
				break;

			// 説明ボードの表示開始
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.DESCRIPTION_INIT:
				
				closeUintSkillInfo();
					
				TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
				TOM.HideCursors();						// 指カーソル非表示
				TOM.HideBoard();						// 吹き出しボード非表示
				TOM.ShowCommonBoardForBattle(TutorialOverlayManager.BATTLE_PATTERN.PATTERN_19);
				// The first handler does not restore the delete effects, so they stay hidden
				// across both boards until the second tap.
				TOM.OnTap = () => {
					TOM.HideBoard();						// 吹き出しボード非表示
					m_seqTutorialTransFloor2End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.DESCRIPTION_INIT2;
				};
				if (puzzleDeleteEffectRoot != null)
				{
					puzzleDeleteEffectRoot.SetActive(false);
				}
				m_seqTutorialTransFloor2End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.DESCRIPTION;
				break;

			// メッセージ終了待ち
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.DESCRIPTION:
				break;

			// ここから追加表示用
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.DESCRIPTION_INIT2:
				
				closeUintSkillInfo();
					
				// C# switch sections share one declaration scope, so the second overlay reference
				// needs its own name, TOM_02.
				TutorialOverlayManager TOM_02 = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
				TOM_02.HideCursors();						// 指カーソル非表示
				TOM_02.HideBoard();						// 吹き出しボード非表示
				TOM_02.ShowCommonBoardForBattle(TutorialOverlayManager.BATTLE_PATTERN.PATTERN_20);
				// The handler is assigned with =, so on the returned component it replaces the
				// previous one. This tap restores the delete effects and finally ends the step.
				TOM_02.OnTap = () => {
					TOM_02.HideBoard();						// 吹き出しボード非表示
					if (puzzleDeleteEffectRoot != null)
					{
						puzzleDeleteEffectRoot.SetActive(true);
					}
					m_seqTutorialTransFloor2End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.END;
				};
				if (puzzleDeleteEffectRoot != null)
				{
					puzzleDeleteEffectRoot.SetActive(false);
				}
				// The second board reuses DESCRIPTION as its wait state. From there only the new
				// tap handler can move the sequence to END.
				m_seqTutorialTransFloor2End = _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.DESCRIPTION;
				break;

			// 終了
			case _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END.END:
				ret = true;
				break;
		}

		return ret;
	}
	#endregion
}
