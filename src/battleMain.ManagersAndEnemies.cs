/*
 * Drives part of the battle scene: it routes the end-of-quest result flow, runs the per-frame
 * managers for the map, units, puzzle pieces, enemies and item drops, and resolves enemy
 * targeting, deletion, attack choice and damage. enemyDamageHit turns enemy deaths into rewards
 * and gb2EnemyDropData entries in itemDropList. itemDropManager then animates each entry through a
 * small state machine into the mana or exp counters. setEnemyAttack walks enemyList one attacker
 * per call, using per-enemy flags that persist between calls. Most methods share enemyList, the
 * BattlePlayer and BattleEnemyPlayer unit arrays, and the mSubSeq state that picks the next step
 * of the game-end sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using JsonFx.Json;

using System;
using System.Linq;

public partial class battleMain : MonoBehaviour
{
    // GAME_END : 終了サブシークエンス

    // QUEST_RESULT_CONNECT_SUCCESS : エントリ通信報酬取得成功時

    private void resultConnectSuccess()
    {
        // Save data is cleared first, before the branch, so every successful result path leaves no
        // resumable battle behind.
        clearSaveData();

        // A retire result with gameOverFlag set goes to the score-drop screen or the tips screen.
        // A retire without game over skips result screens and goes straight to _GAME_END.
        if (resultState == _RESULT_STATE._RESULT_STATE_RETIRE)
        {
            if (gameOverFlag)
            {
                // checkScoreGameOverResult decides whether a game over still has a score result to
                // show. Otherwise the tips screen follows.
                if (checkScoreGameOverResult())
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_SCORE_DROP_INIT;
                }
                else
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_TIPS_INIT;
                }
            }
            else
            {
                mSubSeq = _SUB_SEQ_GAME_END._GAME_END;
            }
        }
        else
        {
            // A clear during the tutorial records tutorial step 23 before the result flow
            // continues.
            if (tutorialController.tutorialFlag)
            {
                TutorialManager.Instance.UpdateTutorialStep(23, true);
            }

            // A positive AnimationType sends the flow through the story fade-out. Zero or below
            // goes to the connect wait.
            if (masterDataManager.Instance.battleData.battleInfo.AnimationType > 0)
            {
                //ストーリーがある場合はフェードアウト
                mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_STORY_FADEOUT_INIT;
            }
            else
            {
                //ストーリーがない場合はそのまま
                resultWaitTime = 0.5f;
                // resultWaitTime is set before the switch, so the wait sub-sequence starts with
                // half a second to count down.
                mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_WAIT;
            }
        }
    }

    // QUEST_RESULT_CONNECT_ERROR : エントリ通信報酬取得失敗時

    private void resultConnectError()
    {
        // QUEST_RESULT_CONNECT_RETRY:再通信リトライ

        mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_RETRY;
    }

    // MAP : マップ制御

    private void mapManager()
    {
        // The map controller may be absent in this battle, and then nothing is driven.
        if (mapController != null)
        {
            mapController.manager();
        }
    }
    // player unit : プレイヤーキャラクターイベント処理

    void playerUnitManager()
    {
        // Own units are updated on every call. Enemy-player units are updated only in
        // player-versus-player battles, where BattleEnemyPlayer holds the opposing side.
        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            BattlePlayer.unitData[i].manager();
        }

        if (checkEnemyPlayerBattle())
        {
            for (int i = 0; i < BattleEnemyPlayer.unitData.Length; i++)
            {
                BattleEnemyPlayer.unitData[i].manager();
            }
        }
    }

    /// <summary>
    /// Builds a square hit area for each occupied cell of the 6 by 5 board, with side
    /// TIME_EFFECT_PARTICLE_REACH, centred on the world position of the piece in that cell.
    /// </summary>
    private void setTouchPosition()
    {
        for (int x = 0; x < 6; x++)
        {
            for (int y = 0; y < 5; y++)
            {
                // A cell's pzl holds an index into pzl, with -1 for an empty cell. Empty cells
                // keep whatever touch area they had before.
                if (pzlMas[x][y].pzl != -1) //pzlにコマが存在してる時
                {
                    pzlMas[x][y].touchWidth = TIME_EFFECT_PARTICLE_REACH;
                    pzlMas[x][y].touchHeight = TIME_EFFECT_PARTICLE_REACH;
                    // Half the size is subtracted so touchX and touchY mark the minimum corner.
                    // For example, a piece at x = 1.0 with a reach of 0.4 gets touchX = 0.8, and
                    // the area spans 0.8 to 1.2.
                    pzlMas[x][y].touchX = pzl[pzlMas[x][y].pzl].obj.transform.position.x - pzlMas[x][y].touchWidth / 2;
                    pzlMas[x][y].touchY = pzl[pzlMas[x][y].pzl].obj.transform.position.y - pzlMas[x][y].touchHeight / 2;
                }
            }
        }
    }

    /**************************************************************
	 * パズル
	 **************************************************************/

    private void initPuzzle(int _index)
    {
        //piece global initializ

        pzl[_index].puzzleObj = (GameObject)GameObject.Instantiate(puzzlePrefab);
        // The instance is parented under eggPanel. Its local scale is then forced to 1, because
        // assigning transform.parent keeps the world scale and would otherwise carry the panel's
        // scale into the piece.
        pzl[_index].puzzleObj.transform.parent = eggPanel.transform;
        pzl[_index].puzzleObj.transform.localScale = new Vector3(1, 1, 1);

        // FindChild returns null for a missing child, and .gameObject on it then throws. The
        // prefab must contain each child name looked up here, under the node named here.
        pzl[_index].animeObj = pzl[_index].puzzleObj.transform.FindChild("Puzzle").gameObject as GameObject;
        pzl[_index].animationManager = pzl[_index].animeObj.GetComponent<PieceAnimationManager>();
        pzl[_index].obj = pzl[_index].animeObj.transform.FindChild("puzzlePiece").gameObject as GameObject;
        pzl[_index].sprite = pzl[_index].obj.GetComponent<UISprite>();
        // Every visual layer starts inactive. The piece becomes visible only when other code
        // activates these objects.
        pzl[_index].obj.SetActive(false);
        pzl[_index].pieceCoverObj = pzl[_index].animeObj.transform.FindChild("puzzleCover").gameObject as GameObject;
        pzl[_index].pieceCoverSprite = pzl[_index].pieceCoverObj.GetComponent<UISprite>();
        pzl[_index].pieceCoverObj.SetActive(false);
        pzl[_index].shadowObj = pzl[_index].puzzleObj.transform.FindChild("pieceShadow").gameObject as GameObject;
        pzl[_index].shadowObj.SetActive(false);
        pzl[_index].silenceObj = pzl[_index].puzzleObj.transform.FindChild("pieceSilence").gameObject as GameObject;
        pzl[_index].silenceObj.SetActive(false);
        pzl[_index].hpGaugeObj = pzl[_index].puzzleObj.transform.FindChild("pieceGauge").gameObject as GameObject;
        pzl[_index].hpGaugeObj.SetActive(false);
        pzl[_index].hpGaugeBarObj = pzl[_index].hpGaugeObj.transform.FindChild("gaugeBar").gameObject as GameObject;
        pzl[_index].changeColorBaseObj = pzl[_index].animeObj.transform.FindChild("changeColorBase").gameObject as GameObject;
        pzl[_index].changeColorBaseSprite = pzl[_index].changeColorBaseObj.GetComponent<UISprite>();
        pzl[_index].changeColorBaseObj.SetActive(false);
        pzl[_index].changeColorObj = pzl[_index].animeObj.transform.FindChild("changeColor").gameObject as GameObject;
        pzl[_index].changeColorSprite = pzl[_index].changeColorObj.GetComponent<UISprite>();
        pzl[_index].changeColorObj.SetActive(false);

        //puzzle sealed state initializ

        pzl[_index].sealedColorObj = pzl[_index].animeObj.transform.FindChild("sealedColor").gameObject as GameObject;
        pzl[_index].sealedColorSprite = pzl[_index].sealedColorObj.GetComponent<UISprite>();
        pzl[_index].sealedColorObj.SetActive(false);
        pzl[_index].bookOpenColorObj = pzl[_index].animeObj.transform.FindChild("bookOpenColor").gameObject as GameObject;
        pzl[_index].bookOpenColorSprite = pzl[_index].bookOpenColorObj.GetComponent<UISprite>();
        pzl[_index].bookOpenColorObj.SetActive(false);
        pzl[_index].bookCloseColorObj = pzl[_index].animeObj.transform.FindChild("bookCloseColor").gameObject as GameObject;
        pzl[_index].bookCloseColorSprite = pzl[_index].bookCloseColorObj.GetComponent<UISprite>();
        pzl[_index].bookCloseColorObj.SetActive(false);

        pzl[_index].coreLvParentObj = pzl[_index].puzzleObj.transform.FindChild("pieceLevel").gameObject as GameObject;
        pzl[_index].coreLvParentObj.SetActive(false);
        // Fills coreLvObj[0] to [4] from the children iconLv1 to iconLv5. The array must already
        // hold at least five slots.
        for (int i1 = 0; i1 < 5; ++i1)
        {
            pzl[_index].coreLvObj[i1] = pzl[_index].coreLvParentObj.transform.FindChild("iconLv" + (i1 + 1)).gameObject as GameObject;
        }

        pzl[_index].coreLvAuraObj = pzl[_index].puzzleObj.transform.FindChild("pieceAura").gameObject as GameObject;
        pzl[_index].coreLvAuraObj.SetActive(false);

        // Each piece gets its own instance of both effect prefabs, handed over together with
        // puzzleDeleteEffectRoot.
        pzl[_index].setPieceMagicSquareEffect((GameObject)GameObject.Instantiate(pieceMagicSquarePrefab), puzzleDeleteEffectRoot);
        pzl[_index].setSkillMatchEffect((GameObject)GameObject.Instantiate(puzzleSkillMatchEffectPrefab), puzzleDeleteEffectRoot);

    }

    private void puzzleManager()
    {
        // All _PUZZLE_MAX pieces are updated, including pieces whose objects are currently
        // inactive.
        for (int i = 0; i < _PUZZLE_MAX; i++)
        {
            pzl[i].manager();
        }
    }

    // ステージの属性取得


    private int getFloorBossAttribute(int _stage)
    {
        // Stays 0 when no boss is listed for the floor, so callers cannot tell "no boss" from an
        // attribute value of 0.
        int ret = 0;

        for (int i = 0; i < masterDataManager.Instance.battleData.battleEnemyLists.Length; ++i)
        {
            // _stage counts from zero while Floor counts from one, so stage 0 matches Floor 1. The
            // first boss entry found for the floor wins.
            if (masterDataManager.Instance.battleData.battleEnemyLists[i].Floor == _stage + 1 && masterDataManager.Instance.battleData.battleEnemyLists[i].Boss)
            {
                ret = masterDataManager.Instance.battleData.battleEnemyLists[i].Attribute;

                break;
            }
        }

        return (ret);
    }

    // enemyTapEvent : 敵タップ時イベント


    private void enemyTapEvent(string param)
    {
        // param carries the enemy's id as text. A non-numeric string makes int.Parse throw
        // FormatException.
        int selectId = int.Parse(param);

        Debug.Log("enemyTapEvent enemyId=" + selectId);

        // Taps count only in the puzzle select sub-sequence and only before the select timer has
        // started. All other taps are ignored.
        if (mSeq == _SEQ_PUZZLE._SEQ_PUZZLE_MAIN && mSeqPlay == _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT && !m_bSelectTimeStart)
        {
            // In multiplayer and player-versus-player battles, only the user whose turn it is can
            // set a target. Other users' taps do nothing, with no sound.
            if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI || checkEnemyPlayerBattle())
            {
                if (battleMultiData.multiUserId == battleMultiData.multiTurnUserId)
                {
                    //マルチのターゲットを送信する
                    battleMultiData.MULTI_SELECT_HISTORY	srokeMultiData;
                    // The target is recorded as an ENEMY_TARGET history entry, with the tapped id
                    // stored in pieceX. It is then sent through the multiplayer or versus history
                    // path, whichever matches the mode.
                    srokeMultiData = new battleMultiData.MULTI_SELECT_HISTORY ();
                    srokeMultiData.state = global::battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_ENEMY_TARGET;
                    srokeMultiData.pieceX = selectId;
                    battleMultiData.multiSelectHistoryList.Add (srokeMultiData);
                    Debug.Log ("send================enemyTapEvent enemyId=" + selectId);
                    if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI) {
                        multiActiveUserSetHistory ();
                    } else if (checkEnemyPlayerBattle()) {
                        pvpActiveUserSetHistory ();
                    }

                    // The local target is applied only after the history entry is queued, so the
                    // sender and the other side end up with the same selection.
                    setEnemyTarget(selectId);
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_LOCKON, false, false, GameSoundManager._SOUND_CHANNEL._SOUND_CH_PUZZLE);

                }
            }
            else
            {
                // In single-player battles the target is applied directly, with no history entry.
                setEnemyTarget(selectId);
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_LOCKON, false, false, GameSoundManager._SOUND_CHANNEL._SOUND_CH_PUZZLE);
            }
        }
    }

    // setPlayerTarget : プレイヤーターゲット指定


    private void setPlayerTarget(int _selectId)
    {
        // A negative id is ignored and every unit keeps its current flag.
        if (_selectId < 0)
        {
            return;
        }

        // Dead units are skipped and keep their flag. Selecting the same living unit again toggles
        // it, and every other living unit is cleared. For example, selecting unit 2 twice sets and
        // then clears it.
        for (int i = 0; i < battlePlayer.unitData.Length; i++)
        {
            if (battlePlayer.unitData[i].checkDead() == true)
            {
                continue;
            }

            if (i == _selectId)
            {
                if (battlePlayer.unitData[i].attackTarget == false)
                {
                    battlePlayer.unitData[i].attackTarget = true;
                }
                else
                {
                    battlePlayer.unitData[i].attackTarget = false;
                }
            }
            else
            {
                battlePlayer.unitData[i].attackTarget = false;
            }

        }
    }

    // setEnemyTarget : 敵ターゲット指定


    private void setEnemyTarget(int _selectId)
    {
        // In versus battles, units are matched by touchId, not by array index. Units with
        // playerFlag set, and dead units, are skipped and keep their marker state.
        if (checkEnemyPlayerBattle())
        {
            for (int i = 0; i < BattleEnemyPlayer.unitData.Length; i++)
            {
                if (BattleEnemyPlayer.unitData[i].playerFlag == true)
                {
                    continue;
                }

                if (BattleEnemyPlayer.unitData[i].checkDead() == true)
                {
                    continue;
                }

                if (BattleEnemyPlayer.unitData[i].touchId == _selectId)
                {
                    if (BattleEnemyPlayer.unitData[i].attackTarget == false)
                    {
                        BattleEnemyPlayer.unitData[i].attackTargetObj.SetActive(true);
                        BattleEnemyPlayer.unitData[i].attackTarget = true;
                    }
                    else
                    {
                        BattleEnemyPlayer.unitData[i].attackTargetObj.SetActive(false);
                        BattleEnemyPlayer.unitData[i].attackTarget = false;
                    }
                }
                else
                {
                    BattleEnemyPlayer.unitData[i].attackTargetObj.SetActive(false);
                    BattleEnemyPlayer.unitData[i].attackTarget = false;
                }
            }
        }
        else
        {
            // Enemies are matched by id rather than list position. If two enemies share id 5, one
            // tap on id 5 toggles both of them.
            for (int i = 0; i < enemyList.Count; i++)
            {
                if (enemyList[i].id == _selectId)
                {
                    if (enemyList[i].attackTarget == false)
                    {
                        enemyList[i].attackTargetObj.SetActive(true);
                        enemyList[i].attackTarget = true;
                    }
                    else
                    {
                        enemyList[i].attackTargetObj.SetActive(false);
                        enemyList[i].attackTarget = false;
                    }
                }
                else
                {
                    enemyList[i].attackTargetObj.SetActive(false);
                    enemyList[i].attackTarget = false;
                }
            }
        }
    }

    // 敵削除


    private void enemyDelete(int _enemy)
    {
        // Enemies with the same id share a thumbnail material, so the material is released only
        // when no other entry in enemyList has this id. For example, with ids [3, 3, 7], deleting
        // index 0 keeps the material because index 1 still uses id 3.
        bool deleteMaterialFlag = true;

        for (int i = 0; i < enemyList.Count; i++)
        {
            if (i != _enemy)
            {
                if (enemyList[i].id == enemyList[_enemy].id)
                {
                    deleteMaterialFlag = false;
                }
            }
        }

        // The thumbnail texture is cleared in every case, while the material is kept for any
        // remaining enemies with the same id.
        enemyList[_enemy].enemyThumTex.GetComponent<UITexture>().mainTexture = null;

        if (deleteMaterialFlag == true)
        {
            enemyList[_enemy].enemyThumTex.GetComponent<UITexture>().material = null;
            enemyList[_enemy].startMaterial = null;
        }

        // Each owned object is destroyed and its field set to null, so a second call skips it. The
        // entry itself stays in enemyList.
        if (enemyList[_enemy].enemyPrefab != null)
        {
            GameObject.Destroy(enemyList[_enemy].enemyPrefab);

            enemyList[_enemy].enemyPrefab = null;
        }

        if (enemyList[_enemy].enemyAtkUpEffectObject != null)
        {
            GameObject.Destroy(enemyList[_enemy].enemyAtkUpEffectObject);

            enemyList[_enemy].enemyAtkUpEffectObject = null;
        }

        if (enemyList[_enemy].enemyCoreAttackEffectObject != null)
        {
            GameObject.Destroy(enemyList[_enemy].enemyCoreAttackEffectObject);

            enemyList[_enemy].enemyCoreAttackEffectObject = null;
        }

        if (enemyList[_enemy].enemyCoreDefenseEffectObject != null)
        {
            GameObject.Destroy(enemyList[_enemy].enemyCoreDefenseEffectObject);

            enemyList[_enemy].enemyCoreDefenseEffectObject = null;
        }

        if (enemyList[_enemy].enemyCoreHealEffectObject != null)
        {
            GameObject.Destroy(enemyList[_enemy].enemyCoreHealEffectObject);

            enemyList[_enemy].enemyCoreHealEffectObject = null;
        }

        if (enemyList[_enemy].poisonStateEffectObj != null)
        {
            GameObject.Destroy(enemyList[_enemy].poisonStateEffectObj);

            enemyList[_enemy].poisonStateEffectObj = null;
        }

        if (enemyList[_enemy].aiDangerEffect != null)
        {
            GameObject.Destroy(enemyList[_enemy].aiDangerEffect);

            enemyList[_enemy].aiDangerEffect = null;
        }

        if (enemyList[_enemy].aiDangerClearEffect != null)
        {
            GameObject.Destroy(enemyList[_enemy].aiDangerClearEffect);

            enemyList[_enemy].aiDangerClearEffect = null;
        }
        if (enemyList[_enemy].m_breakStatusEffectObject != null)
        {
            GameObject.Destroy(enemyList[_enemy].m_breakStatusEffectObject);

            enemyList[_enemy].m_breakStatusEffectObject = null;
        }
    }

    //enemyの状態数
    private int checkEnemyState(gb2Enemy._ENEMY_STATE _state)
    {
        // Counts the enemies whose state equals _state. An empty list gives 0.
        int size = 0;

        for (int i = 0; i < enemyList.Count(); i++)
        {
            if (enemyList[i].state == _state)
            {
                size++;
            }
        }

        return (size);
    }

    private void itemDropManager()
    {
        // A null list means no drops have been created yet.
        if (itemDropList == null)
        {
            return;
        }

        // The loop runs backward so that removing entry i does not shift the entries still to be
        // visited.
        for (int i = itemDropList.Count - 1; i >= 0; --i)
        {
            float fX, fY;

            // Each drop moves through INIT, then ANIME1, then ANIME2, then DESTROY, and is then
            // removed. A drop of any other item type stays in INIT.
            if (itemDropList[i].state == gb2EnemyDropData._DROP_STATE._DROP_STATE_INIT)
            {
                if (itemDropList[i].itemType == gb2EnemyDropData._DROP_ITEM_TYPE._DROP_ITEM_TYPE_MANA)
                {
                    fX = itemDropList[i].position.x;
                    fY = itemDropList[i].position.y;

                    // The effect appears at the enemy's world position under
                    // puzzleDeleteEffectRoot. Stopping and clearing the particles before Play
                    // restarts the emission cleanly.
                    itemDropList[i].obj = (GameObject)GameObject.Instantiate(manaEffectPrefab);
                    itemDropList[i].obj.transform.parent = puzzleDeleteEffectRoot.transform;
                    Util.SetX(itemDropList[i].obj.transform, fX);
                    Util.SetY(itemDropList[i].obj.transform, fY);
					itemDropList [i].obj.SetActive (true);
                    itemDropList[i].obj.particleSystem.Stop();
                    itemDropList[i].obj.particleSystem.Clear();
                    itemDropList[i].obj.particleSystem.Play();
                    // The drop stays in place for 0.5 s before it starts flying to the counter.
                    itemDropList[i].wait = 0.5f;
                    itemDropList[i].state = gb2EnemyDropData._DROP_STATE._DROP_STATE_ANIME1;
                }
                else if (itemDropList[i].itemType == gb2EnemyDropData._DROP_ITEM_TYPE._DROP_ITEM_TYPE_EXP)
                {
                    fX = itemDropList[i].position.x;
                    fY = itemDropList[i].position.y;

                    // Exp above expBigBattlePoint uses the large effect, and the same check later
                    // pulses the exp window on arrival.
                    if (itemDropList[i].expNum > expBigBattlePoint) {
                        itemDropList[i].obj = (GameObject)GameObject.Instantiate (getExpLargePrefab);
                    } else {
                        itemDropList[i].obj = (GameObject)GameObject.Instantiate (getExpPrefab);
                    }
                    itemDropList[i].obj.transform.parent = puzzleDeleteEffectRoot.transform;
                    Util.SetX(itemDropList[i].obj.transform, fX);
                    Util.SetY(itemDropList[i].obj.transform, fY);
                    itemDropList[i].obj.SetActive(true);
                    itemDropList[i].obj.particleSystem.Stop();
                    itemDropList[i].obj.particleSystem.Clear();
                    itemDropList[i].obj.particleSystem.Play();
                    itemDropList[i].wait = 0.5f;
                    itemDropList[i].state = gb2EnemyDropData._DROP_STATE._DROP_STATE_ANIME1;
                }
            }
            else if (itemDropList[i].state == gb2EnemyDropData._DROP_STATE._DROP_STATE_ANIME1)
            {
                if (itemDropList[i].itemType == gb2EnemyDropData._DROP_ITEM_TYPE._DROP_ITEM_TYPE_MANA)
                {
                    // Time runs down after the check. On the frame the flight starts, the new 0.25
                    // s wait is already reduced by that frame's delta.
                    if (itemDropList[i].wait <= 0)
                    {
                        itemDropList[i].wait = 0.25f;
                        // The 0.25 s tween matches the 0.25 s wait set above, so the amount is
                        // added about when the effect reaches the mana icon.
                        iTween.MoveTo(itemDropList[i].obj, iTween.Hash("x", manaIconObject.transform.position.x, "y", manaIconObject.transform.position.y, "time", 0.25f, "easetype", iTween.EaseType.easeOutCubic));
                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_MANA_DROP, false, false, GameSoundManager._SOUND_CHANNEL._SOUND_CH_PUZZLE);
                        itemDropList[i].state = gb2EnemyDropData._DROP_STATE._DROP_STATE_ANIME2;
                    }

                    itemDropList[i].wait -= Time.deltaTime;
                }
                else if (itemDropList[i].itemType == gb2EnemyDropData._DROP_ITEM_TYPE._DROP_ITEM_TYPE_EXP)
                {
                    // Same timing as the mana branch, but the effect flies toward the exp icon.
                    if (itemDropList[i].wait <= 0)
                    {
                        itemDropList[i].wait = 0.25f;
                        iTween.MoveTo(itemDropList[i].obj, iTween.Hash("x", expIconObject.transform.position.x, "y", expIconObject.transform.position.y, "time", 0.25f, "easetype", iTween.EaseType.easeOutCubic));
                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_MANA_DROP, false, false, GameSoundManager._SOUND_CHANNEL._SOUND_CH_PUZZLE);
                        itemDropList[i].state = gb2EnemyDropData._DROP_STATE._DROP_STATE_ANIME2;
                    }
                    
                    itemDropList[i].wait -= Time.deltaTime;
                }
            }
            else if (itemDropList[i].state == gb2EnemyDropData._DROP_STATE._DROP_STATE_ANIME2)
            {
                if (itemDropList[i].itemType == gb2EnemyDropData._DROP_ITEM_TYPE._DROP_ITEM_TYPE_MANA || itemDropList[i].itemType == gb2EnemyDropData._DROP_ITEM_TYPE._DROP_ITEM_TYPE_EXP)
                {
                    if (itemDropList[i].wait <= 0)
                    {
                        if (itemDropList[i].itemType == gb2EnemyDropData._DROP_ITEM_TYPE._DROP_ITEM_TYPE_MANA)
                        {
                            // Counters grow only when a drop arrives, not when it is created.
                            // {0:n0} adds group separators in the current culture, so 12345 shows
                            // as 12,345 under an English culture.
                            manaNum += itemDropList[i].manaNum;
                            manaNumLabel.text = string.Format("{0:n0}", manaNum);
                        }
                        else if (itemDropList[i].itemType == gb2EnemyDropData._DROP_ITEM_TYPE._DROP_ITEM_TYPE_EXP)
                        {
                            expNum += itemDropList[i].expNum;
                            expNumLabel.text = string.Format("{0:n0}", expNum);

                            // Only a large exp drop replays the window's TweenScale from its
                            // start.
                            if (itemDropList[i].expNum > expBigBattlePoint) {
                                TweenScale twScale = expWindowObject.GetComponent<TweenScale>();
                                twScale.ResetToBeginning();
                                twScale.enabled = true;
                                twScale.PlayForward();
                            }
                        }

                        // Emission is turned off so the remaining particles fade during the 0.5 s
                        // DESTROY wait, instead of vanishing at once.
                        changeEnableEmission(itemDropList[i].obj, false);

                        itemDropList[i].wait = 0.5f;
                        itemDropList[i].state = gb2EnemyDropData._DROP_STATE._DROP_STATE_DESTROY;
                    }

                    itemDropList[i].wait -= Time.deltaTime;
                }
            }
            else if (itemDropList[i].state == gb2EnemyDropData._DROP_STATE._DROP_STATE_DESTROY)
            {
                // Here time runs down before the check, unlike in the earlier states.
                itemDropList[i].wait -= Time.deltaTime;

                if (itemDropList[i].wait <= 0)
                {
                    itemDropList[i].obj.SetActive(false);
                    GameObject.Destroy(itemDropList[i].obj);

                    itemDropList[i].obj = null;
                    itemDropList[i].state = gb2EnemyDropData._DROP_STATE._DROP_STATE_INIT;

                    // The state is reset to INIT before removal, and the object field is already
                    // null.
                    itemDropList.Remove(itemDropList[i]);
                }
            }
        }
    }

    // enemyManager


    private void enemyManager()
    {
        // On every call, each enemy runs its own update and then its HP gauge animation.
        for (int i = 0; i < enemyList.Count(); i++)
        {
            enemyList[i].manager();
            enemyList[i].hpGaugeAnim();
        }
    }

    // checkUnitState ユニットの状態確認


    public int checkUnitState(gb2PlayerUnit._UNIT_STATE _state)
    {
        // Counts own player units in _state. Enemy-player units are not included.
        int size = 0;

        foreach (gb2PlayerUnit player in BattlePlayer.unitData)
        {
            if (player.state == _state)
            {
                size++;
            }
        }

        return (size);
    }

    // setEnemyAttack


    private bool setEnemyAttack()
    {
        // A pending transform action takes priority. It returns at once without advancing any
        // enemy's turn counter.
        if (setEnemyTransformAction())
        {
            return (true);        // 即抜け
        }

        // actionTurnFlag persists between calls, so each call resumes with the first enemy not yet
        // handled this turn. At most one attacker is chosen per call.
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemyList[i].actionTurnFlag == true)
            {
                continue;
            }

            // The flag is set before the skip checks, so enemies that cannot attack, or are
            // sealed, still count as handled for this turn.
            enemyList[i].actionTurnFlag = true;

            if (enemyList[i].turnNotAttackFlag == true)
            {
                continue;
            }

            if (enemyList[i].turnCancel == true)
            { // 封印処理
                continue;
            }

            // The countdown runs once per handled enemy. An enemy at 1 drops to 0 and attacks now,
            // while an enemy at 3 drops to 2 and waits.
            enemyList[i].attackTurn--;

            enemyList[i].updateAttackTurn();

            // 攻撃キャラクター抽選

            if (enemyList[i].attackTurn <= 0)
            {
                // エネミーの攻撃パターンを取得する

                setEnemyAiPatterInfo(i);

                // アタックパターンリストの設定

                enemyList[i].setAiPatternLotList();

                // パターンの内からアタックパターンを決める
                int lotRange = enemyList[i].getAttackLotRange();
                // The attack pattern is picked at random within the range that the enemy's lot
                // list reports. The result is handed to getAttackLot.
                int lot = random(0, lotRange);

                // パターンが決まったのでパターン情報を設定する
                enemyList[i].getAttackLot(lot);

                // actEnemy records the attacker's index for later steps, and changeEnemyIndex is
                // reset to -1.
                actEnemy = i;
                changeEnemyIndex = -1;
                enemyList[i].substractionCounterAttackTurn();

                return (true);
            }
        }

        return (false);
    }

    // updateEnemyCore


    private void updateEnemyCore()
    {
        // 全プレイヤーのサイレンス無効状態

        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            // Silence is cleared on every player first, so a silence from an earlier turn stays
            // only if the following updates set it again.
            BattlePlayer.unitData[i].skillData.actionSkillSilenceState = false;
        }

        // 状態異常スキルをアクティブにする

        if (checkEnemyPlayerBattle())
        {

        }
        else
        {
            // Enemy core counters are updated only in normal battles. The versus branch does
            // nothing here.
            for (int i = 0; i < enemyList.Count; i++)
            {
                updateEnemyCoreNum(i);
            }
        }

        for (int i = 0; i < BattlePlayer.unitData.Length; i++)
        {
            BattlePlayer.unitData[i].skillData.updateActionSKillParamUpIcon();
        }

        // Own player cores are always updated. The enemy player's cores are updated only in versus
        // battles.
        updatePlayerCore(ref turnBattlePlayer);

        if (checkEnemyPlayerBattle())
        {
            updatePlayerCore(ref turnBattleEnemyPlayer);
        }
    }

    //対戦終了時のHPが0かどうか
    private bool checkEnemyDead()
    {
        // In versus battles the enemy side counts as dead only when every enemy-player unit is
        // dead. An empty array counts as dead.
        if (checkEnemyPlayerBattle())
        {
            for (int i = 0; i < BattleEnemyPlayer.unitData.Length; i++)
            {
                if (!BattleEnemyPlayer.unitData[i].checkDead())
                {
                    return false;
                }
            }
        }
        else
        {
            // When the tutorial's endure setting is active, enemies never count as dead.
            if (tutorialController.tutorialFlag && tutorialController.enemyEndure)
            {
                return false;
            }

            // Enemies are checked against accumulated total damage rather than current HP. An
            // empty enemyList counts as all dead.
            for (int i = 0; i < enemyList.Count(); i++)
            {
                if (enemyList[i].checkEnemyTotalDamageLive())
                {
                    return false;
                }
            }
        }

        return true;
    }

    // enemyDamageHit

    private void enemyDamageHit(bool _guildMemberAttack = false)
    {
        // These flags collect whether any mana or exp drop happened, so each counter window is
        // shown once after the loop.
        bool manaGetFlag = false;
        bool expGetFlag = false;
        int overDamage;

        int iHp = 0;

        for (int i = 0; i < enemyList.Count(); i++)
        {
            bool endureFlag = false;
            // Attacks by guild members skip the endure rules, the overkill score and the raid
            // damage tally.
            if (!_guildMemberAttack)
            {
                if (tutorialController.tutorialFlag && tutorialController.enemyEndure)
                {
                    endureFlag = true;
                    // In tutorial endure, iHp = 6 is passed to damageHit together with the endure
                    // flag. iHp is declared outside the loop, so the value carries on to later
                    // enemies.
                    iHp = 6;
                }
                if (APIAgent.Instance.IsEnsureEnemy)
                {
                    endureFlag = true;
                }
                if (enemyList[i].bossFlag)
                {
                    // For bosses, damage beyond HP is scored. With hp 1000 and totalDamage 1300,
                    // overDamage is -300, so 300 is passed along with maxHp.
                    overDamage = enemyList[i].hp - (int)enemyList[i].totalDamage;
                    if (overDamage <= 0)
                    {
                        setScoreEventDataOverKillPoint(overDamage * -1, enemyList[i].maxHp);
                    }
                }
                if (checkGuildRaid())
                {
                    // In guild raids, each enemy's total damage is added to the player's tally,
                    // cut down to an int.
                    setGuildRaidPlayerDamage((int)enemyList[i].totalDamage);
                }
            }
            // damageHit returns true when this hit killed the enemy, and rewards follow. Otherwise
            // changeBossLastBgm gets a chance to switch the music.
            if (enemyList[i].damageHit(endureFlag, iHp) == true)
            {
                if (enemyList[i].dropMonster > 0)
                {
                    getMonster(enemyList[i].dropMonster);
                }

                if (enemyList[i].dropMana > 0)
                {
                    // Mana is always credited. An animated drop that flies to the mana counter is
                    // also queued.
                    getMana(enemyList[i].dropMana);
                    gb2EnemyDropData wEnemyDrop = new gb2EnemyDropData();
                    wEnemyDrop.setManaDrop(enemyList[i].dropMana, enemyList[i].getWorldPos().x, enemyList[i].getWorldPos().y);
                    itemDropList.Add(wEnemyDrop);
                    manaGetFlag = true;
                }

                if (enemyList[i].dropExp > 0)
                {
                    // Exp is always credited, but the animated drop and the window appear only
                    // when expViewFlag is set.
                    getMonsterExp(enemyList[i].dropExp);
                    if (expViewFlag)
                    {
                        gb2EnemyDropData wEnemyDrop = new gb2EnemyDropData();
                        wEnemyDrop.setExpDrop(enemyList[i].dropExp, enemyList[i].getWorldPos().x, enemyList[i].getWorldPos().y);
                        itemDropList.Add(wEnemyDrop);
                        expGetFlag = true;
                    }
                }

                // An enemy that escapes on death gets the small-enemy sound even if it is a boss.
                // Only viewBossFlag selects the boss sound.
                if (enemyList[i].deadEscapeFlag == true)
                {
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_MONSTER_DEAD_ZAKO, false, false, GameSoundManager._SOUND_CHANNEL._SOUND_CH_PUZZLE);
                }
                else if (enemyList[i].viewBossFlag)
                {
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_MONSTER_DEAD_BOSS, false, false, GameSoundManager._SOUND_CHANNEL._SOUND_CH_PUZZLE);
                }
                else
                {
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_MONSTER_DEAD_ZAKO, false, false, GameSoundManager._SOUND_CHANNEL._SOUND_CH_PUZZLE);
                }
                enemyList[i].setDeadEffect();

                // Enemies with callFlag set are not recorded in deadEnemyList. Only the others are
                // stored, with their id, position id and base position.
                if (!enemyList[i].callFlag)
                {
                    DEAD_ENEMY now = new DEAD_ENEMY();
                    now.dataIndex = enemyList[i].id;
                    now.positionId = enemyList[i].positionId;
                    now.localX = enemyList[i].basePosition.x;
                    now.localY = enemyList[i].basePosition.y;
                    deadEnemyList.Add(now);
                }

                // At the tutorial's end-of-puzzle step, the caution and next prompts are hidden
                // when an enemy dies.
                if (tutorialController.tutorialFlag && TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_END == TutorialManager.Instance.Sequence)
                {
                    if (tutorialBattleCautionObject != null)
                        tutorialBattleCautionObject.SetActive(false);
                    UIUtil.SetActive(tutorialBattleNextObject, false);
                }
            }
            else
            {
                changeBossLastBgm(i);
            }

        }

        if (manaGetFlag)
        {
            // The window starts 100 units above its base, slides down over 0.5 s, then after a 2 s
            // delay slides back up. For example, with a base y of -200, it starts at -100, rests
            // at -200, and returns to -100.
            manaWindowBasePositionY = manaWindowObjectBasePosition.transform.localPosition.y;
            Util.SetLocalY(manaWindowObject.transform, manaWindowBasePositionY + 100f);
            manaNumLabel.text = string.Format("{0:n0}", manaNum);
            manaWindowObject.SetActive(true);
            iTween.MoveTo(manaWindowObject, iTween.Hash("y", manaWindowBasePositionY, "islocal", true, "time", 0.5f, "delay", 0.0f, "easetype", iTween.EaseType.linear));
            iTween.MoveTo(manaWindowObject, iTween.Hash("y", manaWindowBasePositionY + 100f, "islocal", true, "time", 0.5f, "delay", 2.0f, "easetype", iTween.EaseType.linear));
        }

        if (expGetFlag)
        {
            // The exp window uses the same slide-in, hold and slide-out timing as the mana window.
            expWindowBasePositionY = expWindowObjectBasePosition.transform.localPosition.y;
            Util.SetLocalY(expWindowObject.transform, expWindowBasePositionY + 100f);
            expNumLabel.text = string.Format("{0:n0}", expNum);
            expWindowObject.SetActive(true);
            iTween.MoveTo(expWindowObject, iTween.Hash("y", expWindowBasePositionY, "islocal", true, "time", 0.5f, "delay", 0.0f, "easetype", iTween.EaseType.linear));
            iTween.MoveTo(expWindowObject, iTween.Hash("y", expWindowBasePositionY + 100f, "islocal", true, "time", 0.5f, "delay", 2.0f, "easetype", iTween.EaseType.linear));
        }
        if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI)
        {
            // In multiplayer, the emotion is reset to normal on every call and set to win only
            // when checkEmotionWinMode agrees.
            multiWinEmotionMode = _EMOTION_STATE._NORMAL;
            if (checkEmotionWinMode())
            {
                multiWinEmotionMode = _EMOTION_STATE._WIN;
            }
        }
    }

    //勝利エモーションモードかどうかを確認する
    private bool checkEmotionWinMode()
    {
        // Only the last floor qualifies. With FloorMax 5, stageNo must be 4 or more.
        if (stageNo < masterDataManager.Instance.battleData.battleInfo.FloorMax - 1)
        {
            return (false);
        }

        // The floor must also have type 3 or 4.
        if (masterDataManager.Instance.battleData.battleFloorLists[stageNo].FloorType != 3 && masterDataManager.Instance.battleData.battleFloorLists[stageNo].FloorType != 4)
        {
            return (false);
        }

        for (int i = 0; i < enemyList.Count(); i++)
        {
            // Any enemy still in the normal state means the battle is not won yet. An empty list
            // passes this check.
            if (enemyList[i].state == gb2Enemy._ENEMY_STATE._ENEMY_STATE_NORMAL)
            {
                return (false);
            }
        }

        return (true);
    }
}
