/*
 * Rebuilds an interrupted battle from autoSaveController by copying its saved stage, event, board,
 * party and enemy data back into the running battle, then restoring the visuals, music and
 * multiplayer state that depend on that data. The saved data is mostly flat arrays that are zipped
 * by index into list entries, or copied element by element into arrays the battle already owns.
 * Order matters throughout: stageNo and the core level params come before the board, each unit's
 * fields come before its max HP and ability setup, form changes come before the action skill
 * counters, and the enemy roster is rebuilt before any saved enemy is placed. Last, the saved seed
 * is queued so that random draws continue from the save.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class battleMain : MonoBehaviour {
    /// <summary>
    /// Nothing here returns a value or reports a failure. A saved array that is shorter than its
    /// partners, or longer than the array it is copied into, throws partway through the method and
    /// leaves the battle only partly restored.
    /// </summary>
    private void setLoadSaveData() {
        // Runs only on an interrupted-battle resume; a normal stage start leaves every field as
        // initialised elsewhere.
        if (!autoSaveController.interruptionLoad) return;

        // stageNo comes first because the floor master lookups, the gimmick effects and the enemy
        // filter further down all index by it.
        stageNo = autoSaveController.stageData.stageNo;
        // The drop totals restored here are read again near the end, where manaNum, expNum and
        // their labels are set from dropMana and dropMonsterExp.
        dropUserExp = autoSaveController.stageData.dropUserExp;
        dropMana = autoSaveController.stageData.dropMana;
        dropMonsterExp = autoSaveController.stageData.dropMonsterExp;
        // continueCount is the same counter that continueEndMain raises on each continue, so a
        // resumed battle keeps counting from the saved number.
        continueCount = autoSaveController.stageData.continueCount;
        turnCount = autoSaveController.stageData.turnCount;
        skillTurnCount = autoSaveController.stageData.skillTurnCount;
        deadCount = autoSaveController.stageData.deadCount;
        maxDamage = autoSaveController.stageData.maxDamage;
        battleTotalDamage = autoSaveController.stageData.battleTotalDamage;
        maxCombo = autoSaveController.stageData.maxCombo;
        autoCount = autoSaveController.stageData.autoCount;
        totalCombo = autoSaveController.stageData.totalCombo;
        unitSkillAllFlag = autoSaveController.stageData.unitSkillAllFlag;
        pieceAllDeleteFlag = autoSaveController.stageData.pieceAllDeleteFlag;
        // Read again when a boss floor is restored. If it is true, playBossLastBgm runs in place
        // of the boss map and the boss BGM.
        setBossLastBgmFlag = autoSaveController.stageData.setBossLastBgmFlag;
        unitSkillMaxPieceCount = autoSaveController.stageData.unitSkillMaxPieceCount;
        coreBreakMaxPieceCount = autoSaveController.stageData.coreBreakMaxPieceCount;
        refreshMaxPieceCount = autoSaveController.stageData.refreshMaxPieceCount;
        poisonDeletePieceCount = autoSaveController.stageData.poisonDeletePieceCount;
        paralysisNumDeletePieceCount = autoSaveController.stageData.paralysisNumDeletePieceCount;
        brainwashingNumDeletePieceCount = autoSaveController.stageData.brainwashingNumDeletePieceCount;
        finalWaveTurnCount = autoSaveController.stageData.finalWaveTurnCount;
        waveTurnCount = autoSaveController.stageData.waveTurnCount;
        recoverSkillCount = autoSaveController.stageData.recoverSkillCount;
        allCoreBreakPieceCount = autoSaveController.stageData.allCoreBreakPieceCount;
        allRefreshPieceCount = autoSaveController.stageData.allRefreshPieceCount;

        // These locals are declared once and rewritten on each pass of the board and enemy loops
        // below.
        int pzlIndex;
        int monsterId;
        int posId;
        Vector2 spPos;

        // Saved values are copied into the existing array rather than replacing it, so the saved
        // length must not exceed the length floorContinueNum already has. A null saved array
        // leaves the current contents untouched.
        if (autoSaveController.stageData.floorContinueNum != null) {
            for (int i = 0; i < autoSaveController.stageData.floorContinueNum.Length; i++) {
                // Entries past the saved length keep their current values. For example, saved {0,
                // 1} copied into an existing {0, 0, 5} gives {0, 1, 5}. This is the same per-floor
                // array that continueEndMain increments at stageNo.
                floorContinueNum[i] = autoSaveController.stageData.floorContinueNum[i];
            }
        }

        // Cleared before refilling so a resume never appends saved escapes to entries already in
        // the list.
        enemyEscapeList.Clear();
        if (autoSaveController.stageData.enemyEscapeList != null) {
            for (int i = 0; i < autoSaveController.stageData.enemyEscapeList.Length; i++) {
                // Entries are added in saved order, so the list ends up holding exactly the saved
                // escapes, or nothing when none were saved.
                enemyEscapeList.Add(autoSaveController.stageData.enemyEscapeList[i]);
            }
        }

        // The four dead-enemy arrays are parallel. Entry i of each describes one enemy, and the
        // count is taken from deadEnemyDataIndex. If any of the four is null the list stays empty
        // rather than half-built.
        deadEnemyList.Clear();
        if (autoSaveController.stageData.deadEnemyDataIndex != null && autoSaveController.stageData.deadEnemyPositionId != null
            && autoSaveController.stageData.deadEnemyLocalX != null && autoSaveController.stageData.deadEnemyLocalY != null) {

            // Each entry keeps both dataIndex and positionId, because the enemy loop below matches
            // on the pair. Two enemies with the same id at different positions are told apart this
            // way.
            for (int i = 0; i < autoSaveController.stageData.deadEnemyDataIndex.Length; i++) {
                DEAD_ENEMY addDeadEnemyData = new DEAD_ENEMY();
                addDeadEnemyData.dataIndex = autoSaveController.stageData.deadEnemyDataIndex[i];
                addDeadEnemyData.positionId = autoSaveController.stageData.deadEnemyPositionId[i];
                addDeadEnemyData.localX = autoSaveController.stageData.deadEnemyLocalX[i];
                addDeadEnemyData.localY = autoSaveController.stageData.deadEnemyLocalY[i];
                deadEnemyList.Add(addDeadEnemyData);
            }
        }

        scoreEventUnitTotalHp = autoSaveController.stageData.scoreEventUnitTotalHp;
        // The seven score-event arrays are parallel and all must be present. The row count follows
        // scoreEventDataOverKillPoint, so the other arrays need at least that many entries.
        if (autoSaveController.stageData.scoreEventDataOverKillPoint != null && autoSaveController.stageData.scoreEventDataOverKillEnemyHp != null
            && autoSaveController.stageData.scoreEventDataTurnNum != null && autoSaveController.stageData.scoreEventDataDamagePoint != null
            && autoSaveController.stageData.scoreEventDataComboNum != null && autoSaveController.stageData.scoreEventDataPieceMoveCount != null && autoSaveController.stageData.scoreEventDataPieceOperationTime != null) {

            // Rows are appended in saved order. At a clear, gameEndMain passes row i to the solo
            // tower as floor i + 1, so row order is floor order.
            for (int i = 0; i < autoSaveController.stageData.scoreEventDataOverKillPoint.Length; i++) {
                SCORE_EVENT_DATA addScoreEventData = new SCORE_EVENT_DATA();
                addScoreEventData.overKillPoint = autoSaveController.stageData.scoreEventDataOverKillPoint[i];
                addScoreEventData.overKillEnemyHp = autoSaveController.stageData.scoreEventDataOverKillEnemyHp[i];
                addScoreEventData.turnNum = autoSaveController.stageData.scoreEventDataTurnNum[i];
                addScoreEventData.damagePoint = autoSaveController.stageData.scoreEventDataDamagePoint[i];
                addScoreEventData.comboNum = autoSaveController.stageData.scoreEventDataComboNum[i];
                addScoreEventData.pieceMoveCount = autoSaveController.stageData.scoreEventDataPieceMoveCount[i];
                addScoreEventData.pieceOperationTime = autoSaveController.stageData.scoreEventDataPieceOperationTime[i];
                scoreEventDataList.Add(addScoreEventData);
            }
        }
        // Runs after scoreEventDataList is filled, so the score info is derived from the restored
        // events.
        checkScoreInfoSet();

        m_ScoreUnitTotalDamage = autoSaveController.stageData.scoreUnitTotalDamage;
        // The score counters are copied element by element into arrays that already exist, so each
        // saved array must fit the target. A null saved array keeps the current values.
        if (autoSaveController.stageData.scoreBreakCoreCount != null) {
            // As with floorContinueNum, entries of the three score arrays past the saved length
            // keep their current values.
            for (int i = 0; i < autoSaveController.stageData.scoreBreakCoreCount.Length; i++) {
                m_ScoreBreakCoreCount[i] = autoSaveController.stageData.scoreBreakCoreCount[i];
            }
        }
        if (autoSaveController.stageData.scorePieceStatusGuard != null) {
            for (int i = 0; i < autoSaveController.stageData.scorePieceStatusGuard.Length; i++) {
                m_ScorePieceStatusGuard[i] = autoSaveController.stageData.scorePieceStatusGuard[i];
            }
        }
        if (autoSaveController.stageData.scorePieceStatusRefresh != null) {
            for (int i = 0; i < autoSaveController.stageData.scorePieceStatusRefresh.Length; i++) {
                m_ScorePieceStatusRefresh[i] = autoSaveController.stageData.scorePieceStatusRefresh[i];
            }
        }
        
        // Both core level params are restored before the board loop, which passes them to
        // setCoreLevelIcon: the max attack value for drop-max and barrier cores, and the max HP
        // value for heal cores.
        coreLvParamMaxHp = autoSaveController.stageData.coreLvParamMaxHp;
        coreLvParamMaxAtk = autoSaveController.stageData.coreLvParamMaxAtk;

        // The weather is stored as an int and cast back to the WEATHER enum. A value outside the
        // enum still casts without error.
        m_stageWeather = (masterDataManager.WEATHER)autoSaveController.stageData.stageWeather;
        // The weather level and the gimmick turn-limit count are plain copies. The weather display
        // is only refreshed at the end, by updateWeatherParam and setWeatherIcon.
        m_stageWeatherLv = autoSaveController.stageData.stageWeatherLv;
        m_gimmickTurnLimitCount = autoSaveController.stageData.gimmickTurnLimitCount;

        m_stageSaveStartBossHp = autoSaveController.stageData.stageSaveStartBossHp;
        // These call-lot tables live on BattlePlayer and are overwritten in place, index by index,
        // from the save.
        for (int i = 0; i < autoSaveController.stageData.playerWeaponCallLot.Length; i++) {
            BattlePlayer.m_weaponCallLot[i] = autoSaveController.stageData.playerWeaponCallLot[i];
        }
        // The party tribe call-lot table on BattlePlayer gets the same in-place copy, and entries
        // past the saved length keep their values.
        for (int i = 0; i < autoSaveController.stageData.playerAbilityPartyTribeCallLot.Length; i++) {
            BattlePlayer.m_abilityPartyTribeCallLot[i] = autoSaveController.stageData.playerAbilityPartyTribeCallLot[i];
        }
        m_playExtraEpisodeMonsterCategoryId = autoSaveController.stageData.playExtraEpisodeMonsterCategoryId;

        // The field-effect guard is restored as a plain attribute and turn pair, with no setter
        // call.
        m_weaponFieldEffectPieceStatusGuard.attribute = autoSaveController.stageData.weaponFieldEffectPieceStatusGuardAttribute;
        m_weaponFieldEffectPieceStatusGuard.turn = autoSaveController.stageData.weaponFieldEffectPieceStatusGuardTurn;
        // The weapon board refresh state is restored through its setter rather than by field
        // writes, so whatever the setter derives is rebuilt too.
        BattlePlayer.setWeaponBoardRefresh(autoSaveController.stageData.weaponBoardRefreshInfoAttribute, autoSaveController.stageData.weaponBoardRefreshInfoBorderNum, autoSaveController.stageData.weaponBoardRefreshInfoReserveNum, autoSaveController.stageData.weaponBoardRefreshInfoTurn);

        // The guild raid scalars are copied first. The history list after them is rebuilt from
        // scratch.
        m_guildRaidTurn = autoSaveController.stageData.guildRaidTurn;
        m_guildRaidDamage = autoSaveController.stageData.guildRaidDamage;
        m_guildRaidServerHistoryId = autoSaveController.stageData.guildRaidServerHistoryId;
        m_guildRaidSendHistoryNum = autoSaveController.stageData.guildRaidSendHistoryNum;
        m_guildRaidJoinNum = autoSaveController.stageData.guildRaidJoinNum;
        // Cleared first, then rebuilt from the parallel turn and damage arrays. Entry i pairs
        // guildRaidHistoryListTurn[i] with guildRaidHistoryListDamage[i].
        m_guildRaidHistoryList.Clear();
        for (int i = 0; i < autoSaveController.stageData.guildRaidHistoryListTurn.Length; i++) {
            GUILD_RAID_HISTORY saveHistory = new GUILD_RAID_HISTORY();
            saveHistory.turn = autoSaveController.stageData.guildRaidHistoryListTurn[i];
            saveHistory.damage = autoSaveController.stageData.guildRaidHistoryListDamage[i];
            m_guildRaidHistoryList.Add(saveHistory);
        }
        BattlePlayer.abilityRockReduceNum = autoSaveController.stageData.playerAbilityRockReduceNum;

        // The floor mission records are plain copies, except the break-core counts. Those go into
        // the existing array element by element and leave entries past the saved length unchanged.
        m_floorMissionComboNumMax = autoSaveController.stageData.floorMissionComboNumMax;
        m_floorMissionNoDropComboNumMax = autoSaveController.stageData.floorMissionNoDropComboNumMax;
        m_floorMissionTurnNum = autoSaveController.stageData.floorMissionTurnNum;
        m_floorMissionMaxDamage = autoSaveController.stageData.floorMissionMaxDamage;
        if (autoSaveController.stageData.floorMissionBreakCoreCount != null) {
            for (int i = 0; i < autoSaveController.stageData.floorMissionBreakCoreCount.Length; i++) {
                m_floorMissionBreakCoreCount[i] = autoSaveController.stageData.floorMissionBreakCoreCount[i];
            }
        }
        m_floorMissionPoint = autoSaveController.stageData.floorMissionPoint;
        // Cleared even when the saved arrays are null, so a resume with no saved mission results
        // starts with an empty list.
        m_floorMissionSuccessInfoList.Clear();
        // Both mission arrays must be present. Entry i of each forms one
        // FLOOR_MISSION_SUCCESS_INFO, and the count follows floorMission1SuccessInfo.
        if (autoSaveController.stageData.floorMission1SuccessInfo != null && autoSaveController.stageData.floorMission2SuccessInfo != null) {
            for (int i = 0; i < autoSaveController.stageData.floorMission1SuccessInfo.Length; i++) {
                FLOOR_MISSION_SUCCESS_INFO addFloorMissionSuccessInfo = new FLOOR_MISSION_SUCCESS_INFO();
                addFloorMissionSuccessInfo.mission1 = autoSaveController.stageData.floorMission1SuccessInfo[i];
                addFloorMissionSuccessInfo.mission2 = autoSaveController.stageData.floorMission2SuccessInfo[i];
                m_floorMissionSuccessInfoList.Add(addFloorMissionSuccessInfo);
            }
        }

        // The mode flag is restored here, but its visuals are applied only at the end, where a
        // true flag runs setCreateEggColorLot and setBreakChanceBgEffect.
        m_breakChanceMode = autoSaveController.stageData.breakChanceMode;
        m_breakChancePieceCallAttribute = autoSaveController.stageData.breakChancePieceCallAttribute;
        // The board snapshot from before break chance is rebuilt from three parallel arrays of
        // piece x, piece y and piece type. It is used later if break chance mode is restored as
        // active.
        m_breakChanceBeforeBoardInfoList.Clear();
        if (autoSaveController.stageData.breakChanceBeforeBoardInfoPieceX != null && autoSaveController.stageData.breakChanceBeforeBoardInfoPieceY != null && autoSaveController.stageData.breakChanceBeforeBoardInfoPieceType != null) {
            for (int i = 0; i < autoSaveController.stageData.breakChanceBeforeBoardInfoPieceX.Length; i++) {
                BREAK_CHANCE_BEFORE_BOARD_INFO addBreakChanceBoardInfo = new BREAK_CHANCE_BEFORE_BOARD_INFO();
                addBreakChanceBoardInfo.pieceX = autoSaveController.stageData.breakChanceBeforeBoardInfoPieceX[i];
                addBreakChanceBoardInfo.pieceY = autoSaveController.stageData.breakChanceBeforeBoardInfoPieceY[i];
                addBreakChanceBoardInfo.pieceType = autoSaveController.stageData.breakChanceBeforeBoardInfoPieceType[i];
                m_breakChanceBeforeBoardInfoList.Add(addBreakChanceBoardInfo);
            }
        }

        m_floorBoardGimmickTurn = autoSaveController.stageData.floorBoardGimmickTurn;

        // m_maxComboNum takes the saved collabo max combo. The collabo score counts follow and are
        // copied in place into m_collaboScoreNum, so entries past the saved length keep their
        // values.
        m_maxComboNum = autoSaveController.stageData.collaboScoreMaxCombo;
        if (autoSaveController.stageData.collaboScoreNum != null) {
            for (int i = 0; i < autoSaveController.stageData.collaboScoreNum.Length; i++) {
                m_collaboScoreNum[i] = autoSaveController.stageData.collaboScoreNum[i];
            }
        }
        // Called after m_maxComboNum and m_collaboScoreNum are restored, so the collabo score
        // display reflects the saved counts.
        updateCollaboStageScore(true);

        // The prosperity skill's point and count are restored as a pair.
        skillWorldOfProsperityTurn.point = autoSaveController.stageData.skillWorldOfProsperityTurnPoint;
        skillWorldOfProsperityTurn.num = autoSaveController.stageData.skillWorldOfProsperityTurnNum;

        // Loads the gimmick effect for the restored stage before the board loop. Cells reached in
        // that loop can depend on it being present.
        loadFloorBoardGimmickEffect(getFloorBoardGimmickType(stageNo));
        // The skill id list is only replaced when the save holds one. A null saved list keeps
        // whatever the list already contains.
        if (autoSaveController.eventData.eventSkillPatternSkillIdList != null) {
            eventSkillPatternSkillIdList.Clear();
            for (int i = 0; i < autoSaveController.eventData.eventSkillPatternSkillIdList.Length; i++) {
                eventSkillPatternSkillIdList.Add(autoSaveController.eventData.eventSkillPatternSkillIdList[i]);
            }
        }
        // The bonus point is copied even when no skill id list was saved.
        skillEventBonusPoint = autoSaveController.eventData.skillEventBonusPoint;
        // FloorType 3 or 4 marks a boss floor here. The enemy scan below can also set bossFloor
        // from a Boss enemy, but never clears it.
        if (masterDataManager.Instance.battleData.battleFloorLists[stageNo].FloorType == 3 || masterDataManager.Instance.battleData.battleFloorLists[stageNo].FloorType == 4) {
            // Settled from the floor type before any enemy is placed. On FloorType 3 or 4 it
            // starts true; on any other type it starts false until a listed Boss entry turns it
            // on.
            bossFloor = true;
        } else {
            bossFloor = false;
        }

        // パネル情報を復帰する
        for (int i = 0; i < autoSaveController.puzzleData.Length; i++) {
            // puzzleData is indexed [i][j] exactly like pzlMas, so the saved grid must be no
            // larger than the board in either direction.
            for (int j = 0; j < autoSaveController.puzzleData[i].Length; j++) {
                // puzzleIndex names which entry of pzl sits in this cell. Pieces are reattached to
                // cells by that index, not by their position in pzl.
                pzlIndex = autoSaveController.puzzleData[i][j].puzzleIndex;
                // A puzzleIndex of -1 marks a cell with no piece, so no board, gimmick or piece
                // state is restored for it.
                if (pzlIndex == -1) continue;

                // Cell data is restored before the piece, because the sprite name and the mirror
                // checks below read the cell's gimmickType.
                pzlMas[i][j].pzl = pzlIndex;
                // The cell's gimmick type, value, sub-value, owner and creator flag are copied as
                // saved.
                pzlMas[i][j].gimmickType = autoSaveController.puzzleData[i][j].gimmickType;
                pzlMas[i][j].gimmickValue = autoSaveController.puzzleData[i][j].gimmickValue;
                pzlMas[i][j].gimmickSubValue = autoSaveController.puzzleData[i][j].gimmickSubValue;
                pzlMas[i][j].gimmickUserId = autoSaveController.puzzleData[i][j].gimmickUserId;
                pzlMas[i][j].gimmickPlayerCreate = autoSaveController.puzzleData[i][j].gimmickPlayerCreate;
                // The floor sprite is derived from gimmickType, which is why gimmickType is
                // assigned before it.
                pzlMas[i][j].bgObjSprite.spriteName = getFloorGimmickSpriteName(pzlMas[i][j].gimmickType);
                // The mirror check runs for each cell, and the mirror effect is loaded again for
                // every mirror cell found.
                if (checkFloorBoardGimmickMirrorFloor(i, j)) {
                    loadFloorBoardGimmickMirrorEffect();
                }
                // Runs for every restored cell, mirror or not.
                setBreakFloorBoardGimmickMirrorFloor(i, j);

                // 回復ボードチェック
                if (autoSaveController.puzzleData[i][j].boardType == 1 && autoSaveController.puzzleData[i][j].boardTurn != null) {
                    // Only one of the three board checks can match, because boardType holds a
                    // single value. A cell can carry several heal entries, one per boardTurn
                    // element, and boardPoint[k] gives the point for the same k, so boardPoint
                    // must be at least as long as boardTurn.
                    loadHealBoardObject();

                    for (int k = 0; k < autoSaveController.puzzleData[i][j].boardTurn.Length; k++) {
                        setHealBoard(i, j, autoSaveController.puzzleData[i][j].boardTurn[k], autoSaveController.puzzleData[i][j].boardPoint[k], autoSaveController.puzzleData[i][j].boardUserId, BattlePlayer.playerFlag);
                    }
                }

                // 2倍ボードチェック
                if (autoSaveController.puzzleData[i][j].boardType == 2 && autoSaveController.puzzleData[i][j].boardTurn != null) {
                    // The double board takes turns and the owner only, with no point array.
                    loadPieceDoubleBoardObject();

                    for (int k = 0; k < autoSaveController.puzzleData[i][j].boardTurn.Length; k++) {
                        setPieceDoubleBoard(i, j, autoSaveController.puzzleData[i][j].boardTurn[k], autoSaveController.puzzleData[i][j].boardUserId);
                    }
                }

                // リフレッシュボードチェック
                if (autoSaveController.puzzleData[i][j].boardType == 3 && autoSaveController.puzzleData[i][j].boardTurn != null) {
                    // The refresh board takes turns and the owner, like the double board.
                    loadRefreshBoardObject();

                    for (int k = 0; k < autoSaveController.puzzleData[i][j].boardTurn.Length; k++) {
                        setRefreshBoard(i, j, autoSaveController.puzzleData[i][j].boardTurn[k], autoSaveController.puzzleData[i][j].boardUserId);
                    }
                }

                // Piece fields are written before any visual update below, since those updates
                // read type, conditionType and the core values.
                pzl[pzlIndex].type = (gb2Puzzle._PZL_TYPE)autoSaveController.puzzleData[i][j].type;
                // The condition branches below test conditionType, so it is written before any of
                // them run.
                pzl[pzlIndex].conditionType = (gb2Puzzle._PIECE_CONDITION)autoSaveController.puzzleData[i][j].conditionType;
                pzl[pzlIndex].conditionPoint = autoSaveController.puzzleData[i][j].conditionPoint;
                pzl[pzlIndex].conditionTurn = autoSaveController.puzzleData[i][j].conditionTurn;
                // The core values are copied raw. coreLife and coreLifeMax also set the gauge
                // width further down.
                pzl[pzlIndex].coreEnemyId = autoSaveController.puzzleData[i][j].coreEnemyId;
                pzl[pzlIndex].coreLife = autoSaveController.puzzleData[i][j].coreLife;
                pzl[pzlIndex].coreLifeMax = autoSaveController.puzzleData[i][j].coreLifeMax;
                pzl[pzlIndex].corePoint = autoSaveController.puzzleData[i][j].corePoint;
                pzl[pzlIndex].coreAttribute = autoSaveController.puzzleData[i][j].coreAttribute;
                // The sealed colour is cast back to a piece type. Later its int value picks the
                // sealed sprite.
                pzl[pzlIndex].coreSealedAttributeType = (gb2Puzzle._PZL_TYPE)autoSaveController.puzzleData[i][j].coreSealedAttributeType;
                pzl[pzlIndex].coreChangeAttributeBaseType = autoSaveController.puzzleData[i][j].coreChangeAttributeBaseType;
                pzl[pzlIndex].coreChangeAttributeType = autoSaveController.puzzleData[i][j].coreChangeAttributeType;
                pzl[pzlIndex].coreFirstFlag = autoSaveController.puzzleData[i][j].coreFirstFlag;
                pzl[pzlIndex].corePlayerFlag = autoSaveController.puzzleData[i][j].corePlayerFlag;
                // The freeze owner and attribute are stored on the piece, and the freeze and
                // whirlwind branches below read them back from there.
                pzl[pzlIndex].m_freezeUserId = autoSaveController.puzzleData[i][j].freezeUserId;
                pzl[pzlIndex].m_freezeAttribute = autoSaveController.puzzleData[i][j].freezeAttribute;
                pzl[pzlIndex].stateDarkness = autoSaveController.puzzleData[i][j].stateDarkness;
                // Moves the piece onto the cell's stored x, y and scale, so the piece sits where
                // its cell is.
                pzl[pzlIndex].updatePuzzleAutoSaveData(pzlMas[i][j].x, pzlMas[i][j].y, pzlMas[i][j].scale);
                // These gimmick info fields feed the volcano sign turn, the curse values and the
                // book call below.
                pzl[pzlIndex].m_floorBoardGimmickInfo.type = autoSaveController.puzzleData[i][j].floorBoardGimmickInfoType;
                pzl[pzlIndex].m_floorBoardGimmickInfo.turn = autoSaveController.puzzleData[i][j].floorBoardGimmickInfoTurn;
                pzl[pzlIndex].m_floorBoardGimmickInfo.maxTurn = autoSaveController.puzzleData[i][j].floorBoardGimmickInfoMaxTurn;
                pzl[pzlIndex].m_floorBoardGimmickInfo.resultAttribute = autoSaveController.puzzleData[i][j].floorBoardGimmickInfoResultAttribute;
                pzl[pzlIndex].m_floorBoardGimmickInfo.val = autoSaveController.puzzleData[i][j].floorBoardGimmickInfoValue;
                pzl[pzlIndex].m_floorBoardGimmickInfo.subVal = autoSaveController.puzzleData[i][j].floorBoardGimmickInfoSubValue;

                // Core and mushroom pieces show an HP gauge.
                if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX ||
                    pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_BARRIER || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_SILENCE ||
                    pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_SEALED || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_CHANGE || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK ||
                    pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_BARRIER || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_HEAL ||
                    pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_MUSHROOM) {
                    // Volcano and book pieces are not in this list, so they do not get the gauge
                    // here.
                    pzl[pzlIndex].hpGaugeObj.SetActive(true);
                    // The gauge is only scaled when coreLifeMax is positive, which avoids a
                    // division by zero. For example, coreLife 30 and coreLifeMax 120 give a rate
                    // of 0.25, so the bar is drawn at a quarter width. With a max of 0 the bar
                    // keeps its current scale.
                    if (pzl[pzlIndex].coreLifeMax > 0){
                        float rate = (float)pzl[pzlIndex].coreLife / (float)pzl[pzlIndex].coreLifeMax;
                        pzl[pzlIndex].hpGaugeBarObj.transform.localScale = new Vector3(rate, 1f, 1f);
                    }
                }

                // Poison, paralysis and brainwashing share one setter that takes point and turn.
                if (pzl[pzlIndex].conditionType == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_POISON ||
                    pzl[pzlIndex].conditionType == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_PARALYSIS ||
                    pzl[pzlIndex].conditionType == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_BRAINWASHING) {
                    // These three share one call because each needs only a point and a turn.
                    // Freeze, whirlwind and curse need other values and have their own branches.
                    setPieceCondition(pzlIndex, pzl[pzlIndex].conditionType, pzl[pzlIndex].conditionPoint, pzl[pzlIndex].conditionTurn);
                }

                // The freeze object is loaded before the condition is applied. The final false is
                // passed as shown.
                if (pzl[pzlIndex].conditionType == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_FREEZE) {
                    loadWeaponFreezeObject();
                    setPieceFreezeCondition(pzlIndex, pzl[pzlIndex].m_freezeAttribute, pzl[pzlIndex].m_freezeUserId, false);
                }
                // Whirlwind reuses the freeze attribute and user id fields for its owner and
                // attribute.
                if (pzl[pzlIndex].conditionType == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_WHIRLWIND) {
                    loadWeaponWhirlWindObject();
                    setPieceWhirlWindCondition(pzlIndex, pzl[pzlIndex].conditionPoint, pzl[pzlIndex].m_freezeAttribute, pzl[pzlIndex].m_freezeUserId, BattlePlayer.playerFlag);
                }

                if (pzl[pzlIndex].stateDarkness) {
                    // Applied from the restored stateDarkness flag. A false flag leaves the piece
                    // as it is.
                    pzl[pzlIndex].setDarkness();
                }

                // Enemy and player colour-sealed cores both show the sealed colour, chosen from
                // coreSealedAttributeType.
                if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_SEALED || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED) {
                    pzl[pzlIndex].sealedColorSprite.spriteName = GameBattle2Constant.instance.getCoreSealedColorSpriteName((int)pzl[pzlIndex].coreSealedAttributeType);
                    pzl[pzlIndex].sealedColorObj.SetActive(true);
                }

                // A colour-change core shows two colours: the base attribute and the target
                // attribute. Each is mapped through the egg type.
                if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_CHANGE) {
                    pzl[pzlIndex].changeColorBaseSprite.color = GameBattle2Constant.instance.getAttributeColor(getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)pzl[pzlIndex].coreChangeAttributeBaseType), 255f);
                    pzl[pzlIndex].changeColorBaseObj.SetActive(true);

                    pzl[pzlIndex].changeColorSprite.color = GameBattle2Constant.instance.getAttributeColor(getMonsterAttributeEggType((monsterMasterData.MONSTER_ATTRIBUTE)pzl[pzlIndex].coreChangeAttributeType), 255f);
                    pzl[pzlIndex].changeColorObj.SetActive(true);
                }

                // The drop-max and barrier cores show the attack level icon, and the heal core
                // shows the HP level icon. Every other core type has its level icon cleared.
                if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX) {
                    pzl[pzlIndex].setCoreLevelIcon(coreLvParamMaxAtk);
                } else if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_BARRIER) {
                    pzl[pzlIndex].setCoreLevelIcon(coreLvParamMaxAtk);
                } else if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_HEAL) {
                    pzl[pzlIndex].setCoreLevelIcon(coreLvParamMaxHp);
                } else if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_SILENCE ||
                    pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_SEALED || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_COLOR_CHANGE || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_ENEMY_CORE_ROCK ||
                    pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_ATTACK || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_BARRIER || pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_HEAL ||
                    pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_PLAYER_CORE_COLOR_SEALED) {
                    // Pieces that match no branch, such as the mushroom and ordinary pieces, keep
                    // their level icon state unchanged.
                    pzl[pzlIndex].setCoreLevelIconClear();
                }

                // A volcano piece gets its effect loaded and its warning sign set from the
                // remaining gimmick turn.
                if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_VOLCANO) {
                    // The sign shows the remaining gimmick turn restored above, not maxTurn.
                    loadFloorBoardGimmickVolcanoEffect();
                    setPieceFloorBoardGimmickVolcanoSignEffect(pzlIndex, pzl[pzlIndex].m_floorBoardGimmickInfo.turn);
                }
                // The curse condition is built from the gimmick val and subVal, not from
                // conditionPoint and conditionTurn.
                if (pzl[pzlIndex].conditionType == gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_CURSE) {
                    setPieceCurseCondition(pzlIndex, pzl[pzlIndex].m_floorBoardGimmickInfo.val, pzl[pzlIndex].m_floorBoardGimmickInfo.subVal);
                }
                if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_MUSHROOM) {
                    // The mushroom only needs its effect loaded here, because its gauge was
                    // already set up with the core types.
                    loadFloorBoardGimmickMushroomEffect();
                }
                if (pzl[pzlIndex].type == gb2Puzzle._PZL_TYPE._PZL_TYPE_BOOK) {
                    // The book gets coreLife, coreLifeMax and the gimmick resultAttribute exactly
                    // as they were saved.
                    pzl[pzlIndex].setGimmickBook(pzl[pzlIndex].coreLife, pzl[pzlIndex].coreLifeMax, pzl[pzlIndex].m_floorBoardGimmickInfo.resultAttribute);
                }

                // The move flag is set last, after all visual setup for the piece.
                pzl[pzlIndex].m_selectMoveFlag = autoSaveController.puzzleData[i][j].selectMoveFlag;
            }
        }

        // プレイヤーユニット情報を復帰する
        for (int i = 0; i < autoSaveController.unitData.Length; i++) {
            // Units are restored by index, so the saved unit order must match
            // BattlePlayer.unitData.
            BattlePlayer.unitData[i].state = (gb2PlayerUnit._UNIT_STATE)autoSaveController.unitData[i].state;
            // unitHp is restored as saved. unitMaxHp is not read from the save; it is recomputed
            // from getHp after the buff fields below are set.
            BattlePlayer.unitData[i].unitHp = autoSaveController.unitData[i].unitHp;
            BattlePlayer.unitData[i].unitTurnRecover = autoSaveController.unitData[i].unitTurnRecover;
            BattlePlayer.unitData[i].unitTotalDamage = autoSaveController.unitData[i].unitTotalDamage;
            BattlePlayer.unitData[i].actionSkillUseNum = autoSaveController.unitData[i].actionSkillUseNum;
            BattlePlayer.unitData[i].actionSkillEventNum = autoSaveController.unitData[i].actionSkillEventNum;
            // limitLowerHp and deadTurnCount are plain copies.
            BattlePlayer.unitData[i].limitLowerHp = autoSaveController.unitData[i].limitLowerHp;
            BattlePlayer.unitData[i].deadTurnCount = autoSaveController.unitData[i].deadTurnCount;

            BattlePlayer.unitData[i].skillData.extraPlayerBuffAttack = autoSaveController.unitData[i].extraPlayerBuffAttack;

            // Only the change target id and flag are stored here. changeMonster is called with
            // them in the second unit pass, after the ability setup.
            BattlePlayer.unitData[i].changeMonsterId = autoSaveController.unitData[i].changeMonsterId;
            BattlePlayer.unitData[i].changeMonsterSimple = autoSaveController.unitData[i].changeMonsterSimple;
            // changeTribe comes back from the saved int through an enum cast.
            BattlePlayer.unitData[i].changeTribe = (monsterMasterData.MONSTER_TRIBE)autoSaveController.unitData[i].changeTribe;

            BattlePlayer.unitData[i].bindTurn = autoSaveController.unitData[i].bindTurn;

            // arousalAbilityLearn is read later in this same pass. A true value reapplies the
            // arousal ability and rewrites the third ability slot.
            BattlePlayer.unitData[i].skillData.arousalAbilityLearn = autoSaveController.unitData[i].arousalAbilityLearn;
            BattlePlayer.unitData[i].skillData.arousalAbilityStepLog = autoSaveController.unitData[i].arousalAbilityStepLog;
            BattlePlayer.unitData[i].skillData.arousalAbilityEventSkillId = autoSaveController.unitData[i].arousalAbilityEventSkillId;
            BattlePlayer.unitData[i].skillData.arousalAbilityEventTurn = autoSaveController.unitData[i].arousalAbilityEventTurn;
            BattlePlayer.unitData[i].skillData.arousalAbilityEventSuccess = autoSaveController.unitData[i].arousalAbilityEventSuccess;
            BattlePlayer.unitData[i].skillData.abilityUseRevive = autoSaveController.unitData[i].abilityUseRevive;
            BattlePlayer.unitData[i].skillData.actionParamUpAtk = autoSaveController.unitData[i].actionParamUpAtk;
            BattlePlayer.unitData[i].skillData.actionParamUpBaseAtk = autoSaveController.unitData[i].actionParamUpBaseAtk;
            BattlePlayer.unitData[i].skillData.actionParamUpAtkSkillSealed = autoSaveController.unitData[i].actionParamUpAtkSkillSealed;
            BattlePlayer.unitData[i].skillData.actionParamUpChangeMonster = autoSaveController.unitData[i].actionParamUpChangeMonster;
            BattlePlayer.unitData[i].skillData.actionParamDownAtk = autoSaveController.unitData[i].actionParamDownAtk;

            // The turn-limited attack down is a point and turn pair, and the turn field takes the
            // saved TurnNum value.
            BattlePlayer.unitData[i].skillData.actionParamDownAtkTurn.point = autoSaveController.unitData[i].actionParamDownAtkTurnPoint;
            BattlePlayer.unitData[i].skillData.actionParamDownAtkTurn.turn = autoSaveController.unitData[i].actionParamDownAtkTurnNum;

            BattlePlayer.unitData[i].skillData.actionParamAtkWeakening = autoSaveController.unitData[i].actionParamAtkWeakening;
            BattlePlayer.unitData[i].skillData.actionParamUpDef = autoSaveController.unitData[i].actionParamUpDef;
            BattlePlayer.unitData[i].skillData.actionParamUpFixedDef = autoSaveController.unitData[i].actionParamUpFixedDef;
            BattlePlayer.unitData[i].skillData.actionParamUpBaseDef = autoSaveController.unitData[i].actionParamUpBaseDef;
            BattlePlayer.unitData[i].skillData.actionParamUpDefAttackAll = autoSaveController.unitData[i].actionParamUpDefAttackAll;
            BattlePlayer.unitData[i].skillData.actionParamUpDamageReverse = autoSaveController.unitData[i].actionParamUpDamageReverse;
            BattlePlayer.unitData[i].skillData.actionParamParry = autoSaveController.unitData[i].actionParamParry;
            BattlePlayer.unitData[i].skillData.actionParamSkillUsedParry = autoSaveController.unitData[i].actionParamSkillUsedParry;
            BattlePlayer.unitData[i].skillData.actionParamContinueAttackNumUp = autoSaveController.unitData[i].actionParamContinueAttackNumUp;

            // The action skill continuation, patience, charge point and sealed-turn fields are
            // plain copies.
            BattlePlayer.unitData[i].skillData.actionSkillContinueId = autoSaveController.unitData[i].actionSkillContinueId;
            BattlePlayer.unitData[i].skillData.actionSkillContinueNum = autoSaveController.unitData[i].actionSkillContinueNum;
            BattlePlayer.unitData[i].skillData.actionSkillPatienceNum = autoSaveController.unitData[i].actionSkillPatienceNum;
            BattlePlayer.unitData[i].skillData.actionSKillChargePoint = autoSaveController.unitData[i].actionSKillChargePoint;
            BattlePlayer.unitData[i].skillData.actionSkillSealedTurn = autoSaveController.unitData[i].actionSkillSealedTurn;
            BattlePlayer.unitData[i].skillData.actionSkillTargetedTurn = autoSaveController.unitData[i].actionSkillTargetedTurn;
            BattlePlayer.unitData[i].skillData.actionParamParryNum = autoSaveController.unitData[i].actionParamParryNum;
            BattlePlayer.unitData[i].skillData.actionParamStatusUpAtkSkillSealed = autoSaveController.unitData[i].actionParamStatusUpAtkSkillSealed;
            BattlePlayer.unitData[i].skillData.actionBeforeTurnSkillSelect = autoSaveController.unitData[i].actionBeforeTurnSkillSelect;
            BattlePlayer.unitData[i].skillData.actionSKillSinEngraved = autoSaveController.unitData[i].actionSKillSinEngraved;
            BattlePlayer.unitData[i].skillData.actionSkillPermanentSkillSealed = autoSaveController.unitData[i].actionSkillPermanentSkillSealed;

            // The fixing barrier keeps two values, a fixing point and a defence point.
            BattlePlayer.unitData[i].skillData.actionSKillFixingBarrier.fixingPoint = autoSaveController.unitData[i].actionSKillFixingBarrierFixingPoint;
            BattlePlayer.unitData[i].skillData.actionSKillFixingBarrier.defPoint = autoSaveController.unitData[i].actionSKillFixingBarrierDefPoint;

            // Tribe changes come in two forms, one by turn and one by count. Each stores a tribe
            // and a number.
            BattlePlayer.unitData[i].skillData.actionSKillChangeTribeTurn.tribe = autoSaveController.unitData[i].actionSKillChangeTribeTurnTribe;
            BattlePlayer.unitData[i].skillData.actionSKillChangeTribeTurn.num = autoSaveController.unitData[i].actionSKillChangeTribeTurnNum;
            BattlePlayer.unitData[i].skillData.actionSKillChangeTribeCount.tribe = autoSaveController.unitData[i].actionSKillChangeTribeCountTribe;
            BattlePlayer.unitData[i].skillData.actionSKillChangeTribeCount.num = autoSaveController.unitData[i].actionSKillChangeTribeCountNum;
            // The unit's max damage value and the skill id recorded with it are restored as a
            // pair.
            BattlePlayer.unitData[i].scoreMaxDamageValue = autoSaveController.unitData[i].scoreMaxDamageValue;
            BattlePlayer.unitData[i].scoreMaxDamageSkillId = autoSaveController.unitData[i].scoreMaxDamageSkillId;
            BattlePlayer.unitData[i].skillData.actionSkillCoreDamageNum = autoSaveController.unitData[i].actionSkillCoreDamageNum;
            BattlePlayer.unitData[i].skillData.actionSkillPieceGuardNum = autoSaveController.unitData[i].actionSkillPieceGuardNum;
            BattlePlayer.unitData[i].skillData.actionSkillPieceRefreshNum = autoSaveController.unitData[i].actionSkillPieceRefreshNum;
            // A value above 0 here makes the second pass call setActionSkillMetamorphose and then
            // remove the equipped weapon.
            BattlePlayer.unitData[i].skillData.actionSkillMetamorphoseMonsterId = autoSaveController.unitData[i].actionSkillMetamorphoseMonsterId;

            // The timed attack and defence ups map their turn and point fields one to one.
            BattlePlayer.unitData[i].skillData.actionSkillParamAtkUpTurn.turn = autoSaveController.unitData[i].actionSkillParamAtkUpTurn;
            BattlePlayer.unitData[i].skillData.actionSkillParamAtkUpTurn.point = autoSaveController.unitData[i].actionSkillParamAtkUpTurnPoint;

            BattlePlayer.unitData[i].skillData.actionSkillParamDefUpTurn.turn = autoSaveController.unitData[i].actionSkillParamDefUpTurn;
            BattlePlayer.unitData[i].skillData.actionSkillParamDefUpTurn.point = autoSaveController.unitData[i].actionSkillParamDefUpTurnPoint;

            // For the count-based ups, the saved count is written into the turn field and the
            // point goes beside it.
            BattlePlayer.unitData[i].skillData.actionSkillParamAtkUpNum.turn = autoSaveController.unitData[i].actionSkillParamAtkUpNum;
            BattlePlayer.unitData[i].skillData.actionSkillParamAtkUpNum.point = autoSaveController.unitData[i].actionSkillParamAtkUpNumPoint;

            BattlePlayer.unitData[i].skillData.actionSkillParamDefUpNum.turn = autoSaveController.unitData[i].actionSkillParamDefUpNum;
            BattlePlayer.unitData[i].skillData.actionSkillParamDefUpNum.point = autoSaveController.unitData[i].actionSkillParamDefUpNumPoint;

            // destructPowerUp and skillTurnParry use the same turn and point pair.
            BattlePlayer.unitData[i].skillData.destructPowerUp.turn = autoSaveController.unitData[i].destructPowerUpTurn;
            BattlePlayer.unitData[i].skillData.destructPowerUp.point = autoSaveController.unitData[i].destructPowerUpPoint;

            BattlePlayer.unitData[i].skillData.skillTurnParry.turn = autoSaveController.unitData[i].skillTurnParryTurn;
            BattlePlayer.unitData[i].skillData.skillTurnParry.point = autoSaveController.unitData[i].skillTurnParryPoint;

            BattlePlayer.unitData[i].skillData.actionSkillNormalAttackUp.turn = autoSaveController.unitData[i].actionSkillNormalAttackUpTurn;
            BattlePlayer.unitData[i].skillData.actionSkillNormalAttackUp.point = autoSaveController.unitData[i].actionSkillNormalAttackUpPoint;

            BattlePlayer.unitData[i].skillData.actionSkillSkillAttackUp.turn = autoSaveController.unitData[i].actionSkillSkillAttackUpTurn;
            BattlePlayer.unitData[i].skillData.actionSkillSkillAttackUp.point = autoSaveController.unitData[i].actionSkillSkillAttackUpPoint;

            BattlePlayer.unitData[i].skillData.actionSkillTargetSkillAttackUp.turn = autoSaveController.unitData[i].actionSkillTargetSkillAttackUpTurn;
            BattlePlayer.unitData[i].skillData.actionSkillTargetSkillAttackUp.point = autoSaveController.unitData[i].actionSkillTargetSkillAttackUpPoint;
            // The target skill attack up stores the saved skill id in its attribute field.
            BattlePlayer.unitData[i].skillData.actionSkillTargetSkillAttackUp.attribute = autoSaveController.unitData[i].actionSkillTargetSkillAttackUpSkillId;

            BattlePlayer.unitData[i].skillData.actionSkillSkillAttackUpCharge = autoSaveController.unitData[i].actionSkillSkillAttackUpCharge;

            BattlePlayer.unitData[i].skillData.abilityDamageProtection = autoSaveController.unitData[i].abilityDamageProtection;
            BattlePlayer.unitData[i].skillData.abilitySingleAttackParryNum = autoSaveController.unitData[i].abilitySingleAttackParryNum;

            // The invincibility grant stores the saved monster id in optionValue.
            BattlePlayer.unitData[i].skillData.abilityGrantInvincible.turn = autoSaveController.unitData[i].abilityGrantInvincibleTurn;
            BattlePlayer.unitData[i].skillData.abilityGrantInvincible.point = autoSaveController.unitData[i].abilityGrantInvinciblePoint;
            BattlePlayer.unitData[i].skillData.abilityGrantInvincible.optionValue = autoSaveController.unitData[i].abilityGrantInvincibleMonsterId;

            BattlePlayer.unitData[i].skillData.abilityInvincibleTurn = autoSaveController.unitData[i].abilityInvincibleTurn;
            BattlePlayer.unitData[i].skillData.abilityInvincibleChangeMonsterId = autoSaveController.unitData[i].abilityInvincibleChangeMonsterId;

            // Weapon damage up keeps separate attack and receive points.
            BattlePlayer.unitData[i].skillData.weaponSkillDamageUp.attackPoint = autoSaveController.unitData[i].weaponSkillDamageUpAttackPoint;
            BattlePlayer.unitData[i].skillData.weaponSkillDamageUp.receivePoint = autoSaveController.unitData[i].weaponSkillDamageUpReceivePoint;

            BattlePlayer.unitData[i].skillData.weaponSkillFixingGuard.turn = autoSaveController.unitData[i].weaponSkillFixingGuardTurn;
            BattlePlayer.unitData[i].skillData.weaponSkillFixingGuard.point = autoSaveController.unitData[i].weaponSkillFixingGuardPoint;

            // The every-turn attack up keeps its increment, its current attack and its cap.
            BattlePlayer.unitData[i].skillData.weaponEveryTurnAtkUp.add = autoSaveController.unitData[i].weaponEveryTurnAtkUpAdd;
            BattlePlayer.unitData[i].skillData.weaponEveryTurnAtkUp.attack = autoSaveController.unitData[i].weaponEveryTurnAtkUpAttack;
            BattlePlayer.unitData[i].skillData.weaponEveryTurnAtkUp.max = autoSaveController.unitData[i].weaponEveryTurnAtkUpMax;

            BattlePlayer.unitData[i].skillData.weaponSkillGrantHpDrain.point = autoSaveController.unitData[i].weaponSkillGrantHpDrainPoint;
            BattlePlayer.unitData[i].skillData.weaponSkillGrantHpDrain.turn = autoSaveController.unitData[i].weaponSkillGrantHpDrainTurn;

            BattlePlayer.unitData[i].skillData.weaponSkillCoefficientBadAddPoint = autoSaveController.unitData[i].weaponSkillCoefficientBadAddPoint;

            // Floor gimmick attack up and attack down are restored as separate values.
            BattlePlayer.unitData[i].skillData.floorBoardGimmickParamUpAtk = autoSaveController.unitData[i].floorBoardGimmickParamUpAtk;
            BattlePlayer.unitData[i].skillData.floorBoardGimmickParamDownAtk = autoSaveController.unitData[i].floorBoardGimmickParamDownAtk;
            // Only the level of abilitySkillLvInfo is restored.
            BattlePlayer.unitData[i].skillData.abilitySkillLvInfo.lv = autoSaveController.unitData[i].abilitySkillLvInfoLv;
            BattlePlayer.unitData[i].skillData.abilityAttackHalf = autoSaveController.unitData[i].abilityAttackHalf;
            BattlePlayer.unitData[i].skillData.actionParamUpDefAttackAllTurn.turn = autoSaveController.unitData[i].actionParamUpDefAttackAllTurn;
            BattlePlayer.unitData[i].skillData.actionParamUpDefAttackAllTurn.point = autoSaveController.unitData[i].actionParamUpDefAttackAllTurnPoint;
            BattlePlayer.unitData[i].skillData.actionParamUpWeaponAttackUpTurn.turn = autoSaveController.unitData[i].actionParamUpWeaponAttackUpTurn;
            BattlePlayer.unitData[i].skillData.actionParamUpWeaponAttackUpTurn.point = autoSaveController.unitData[i].actionParamUpWeaponAttackUpTurnPoint;
            BattlePlayer.unitData[i].skillData.actionSkillRegenerationGrantTurn.turn = autoSaveController.unitData[i].actionSkillRegenerationGrantTurn;
            BattlePlayer.unitData[i].skillData.actionSkillRegenerationGrantTurn.point = autoSaveController.unitData[i].actionSkillRegenerationGrantTurnPoint;
            BattlePlayer.unitData[i].skillData.sealedSkillRelease = autoSaveController.unitData[i].sealedSkillRelease;

            // Max HP is recomputed from getHp after the buffs and form fields above are restored,
            // so it reflects them. The gauge is then rescaled to match.
            BattlePlayer.unitData[i].unitMaxHp = BattlePlayer.unitData[i].getHp();
            BattlePlayer.unitData[i].updateHpGaugeScale();
            // A unit whose arousal ability was learned gets the ability applied again. Its lottery
            // steps are reset to NONE so the lottery does not run again, and its thumbnail frame
            // is rebuilt.
            if (BattlePlayer.unitData[i].skillData.arousalAbilityLearn) {
                BattlePlayer.unitData[i].skillData.setAbilitySkill(BattlePlayer.unitData[i].skillData.arousalAbilityId, true);
                BattlePlayer.unitData[i].skillData.arousalAbilityLotStep1 = false;
                BattlePlayer.unitData[i].skillData.arousalAbilityLotStep2 = false;
                BattlePlayer.unitData[i].skillData.arousalAbilityLotType = gb2PlayerUnitSkillData._ABILITY_AROUSAL_LOT_TYPE._ABILITY_AROUSAL_LOT_TYPE_NONE;

                // The frame texture is dropped first so that setThumFrame below builds it afresh.
                BattlePlayer.unitData[i].thumUnitFrameTexture = null;
                // Slot 2, the third ability, is only overwritten when the unit has at least three
                // abilities. This avoids an out-of-range index.
                if (BattlePlayer.unitData[i].unitAbilitys.Count >= 3) {
                    // With abilities {a, b, c} the list becomes {a, b, arousal}. With only two
                    // abilities it stays {a, b}.
                    BattlePlayer.unitData[i].unitAbilitys[2] = BattlePlayer.unitData[i].skillData.arousalAbilityId;
                }
                BattlePlayer.unitData[i].setThumFrame();
            }
            if (autoSaveController.unitData[i].abilityUseCount != null) {
                // Index j runs over the saved counts, so abilityList must have at least that many
                // entries. Entries past the saved length keep their counts.
                for (int j = 0; j < autoSaveController.unitData[i].abilityUseCount.Length; j++) {
                    // Each entry is read, changed and stored back, so the change reaches the list
                    // even if the entries are value-type copies.
                    gb2PlayerUnitSkillData.ABILITY_DATA data = BattlePlayer.unitData[i].skillData.abilityList[j];
                    data.abilityUseCount = autoSaveController.unitData[i].abilityUseCount[j];
                    BattlePlayer.unitData[i].skillData.abilityList[j] = data;
                }
            }

            // The guard turn, point and attribute arrays are parallel, and the count follows the
            // turn array. They are re-added through the setter rather than by assignment.
            if (autoSaveController.unitData[i].actionSkillTargetAttributeGuardTurn != null && autoSaveController.unitData[i].actionSkillTargetAttributeGuardTurnPoint != null && autoSaveController.unitData[i].actionSkillTargetAttributeGuardTurnAttribute != null) {
                for (int j = 0; j < autoSaveController.unitData[i].actionSkillTargetAttributeGuardTurn.Length; j++) {
                    // setActionSkillTargetAttributeGuardTurn is called once per entry, with the
                    // turn, point and attribute taken at the same j.
                    BattlePlayer.unitData[i].skillData.setActionSkillTargetAttributeGuardTurn(autoSaveController.unitData[i].actionSkillTargetAttributeGuardTurn[j], autoSaveController.unitData[i].actionSkillTargetAttributeGuardTurnPoint[j], autoSaveController.unitData[i].actionSkillTargetAttributeGuardTurnAttribute[j]);
                }
            }

            // Enchant type and turn are paired by index and re-added through the setter.
            if (autoSaveController.unitData[i].attributeEnchantType != null && autoSaveController.unitData[i].attributeEnchantTurn != null) {
                for (int j = 0; j < autoSaveController.unitData[i].attributeEnchantType.Length; j++) {
                    BattlePlayer.unitData[i].skillData.setAttributeEnchant(autoSaveController.unitData[i].attributeEnchantType[j], autoSaveController.unitData[i].attributeEnchantTurn[j]);
                }
            }
            if (autoSaveController.unitData[i].attributeProtection != null) {
                for (int j = 0; j < autoSaveController.unitData[i].attributeProtection.Length; j++) {
                    // Attribute and tribe protections are single-value lists, and each entry is
                    // re-added with its own setter call.
                    BattlePlayer.unitData[i].skillData.setAttributeProtection(autoSaveController.unitData[i].attributeProtection[j]);
                }
            }
            if (autoSaveController.unitData[i].tribeProtection != null) {
                for (int j = 0; j < autoSaveController.unitData[i].tribeProtection.Length; j++) {
                    BattlePlayer.unitData[i].skillData.setTribeProtection(autoSaveController.unitData[i].tribeProtection[j]);
                }
            }
            if (autoSaveController.unitData[i].genderTurnProtectionTargetType != null && autoSaveController.unitData[i].genderTurnProtectionTurn != null) {
                for (int j = 0; j < autoSaveController.unitData[i].genderTurnProtectionTargetType.Length; j++) {
                    // Gender protections pair a target type with a turn. The count follows the
                    // target type array.
                    BattlePlayer.unitData[i].skillData.setGenderTurnProtection(autoSaveController.unitData[i].genderTurnProtectionTargetType[j], autoSaveController.unitData[i].genderTurnProtectionTurn[j]);
                }
            }
            // The weapon charge state is restored in one call, so all five values must come from
            // the same save.
            BattlePlayer.unitData[i].equipWeaponData.loadEquipWeaponInfo(autoSaveController.unitData[i].weaponSkillRestNum, autoSaveController.unitData[i].weaponSkillChargeTurn, autoSaveController.unitData[i].weaponSkillChargeTurnReduceFlg, autoSaveController.unitData[i].weaponSkillLimit, autoSaveController.unitData[i].weaponSkillUseNum);

            // The charge state is restored before the charge count and the effect choice below
            // read chargeFlag and addPieceNum.
            BattlePlayer.unitData[i].skillData.actionSkillChargeData.chargeFlag = autoSaveController.unitData[i].chargeFlag;
            BattlePlayer.unitData[i].skillData.actionSkillChargeData.chargeTurn = autoSaveController.unitData[i].chargeTurn;
            BattlePlayer.unitData[i].skillData.actionSkillChargeData.skillSelect = autoSaveController.unitData[i].chargeSkillSelect;
            BattlePlayer.unitData[i].skillData.actionSkillChargeData.addPieceNum = autoSaveController.unitData[i].chargeAddPieceNum;
            // The charge count is only set when the unit is charging.
            if (BattlePlayer.unitData[i].skillData.actionSkillChargeData.chargeFlag) {
                BattlePlayer.unitData[i].setChargeSkillCount();
            }

            if (BattlePlayer.unitData[i].skillData.actionSkillChargeData.chargeFlag) {
                // The effect size follows addPieceNum. 6 or more uses Large2, 1 to 5 uses Large,
                // and 0 or less uses the normal effect. Each starts with zero delay.
                if (BattlePlayer.unitData[i].skillData.actionSkillChargeData.addPieceNum >= 6) {
                    StartCoroutine(setUnitSkillEffectLarge2(0.0f, i));
                } else if (BattlePlayer.unitData[i].skillData.actionSkillChargeData.addPieceNum >= 1) {
                    StartCoroutine(setUnitSkillEffectLarge(0.0f, i));
                } else {
                    StartCoroutine(setUnitSkillEffect(0.0f, i));
                }
            }

            BattlePlayer.unitData[i].skillData.actionSkillDanceData.danceFlag = autoSaveController.unitData[i].danceFlag;
            BattlePlayer.unitData[i].skillData.actionSkillDanceData.danceType = autoSaveController.unitData[i].danceType;
            BattlePlayer.unitData[i].skillData.actionSkillDanceData.dancePoint = autoSaveController.unitData[i].dancePoint;
            BattlePlayer.unitData[i].skillData.actionSkillDanceData.danceTargetRand = autoSaveController.unitData[i].danceTargetRand;
            BattlePlayer.unitData[i].skillData.actionSkillDanceData.danceAttribute = autoSaveController.unitData[i].danceAttribute;
            // The dance effect is refreshed after all five dance fields are restored.
            BattlePlayer.unitData[i].skillData.updateSkillDanceEffect();

            // The buff icons are refreshed once the skill fields above are in place.
            BattlePlayer.unitData[i].skillData.updateActionSKillParamUpIcon();

            // A unit that restores as dead is put into the saved dead state here.
            if (BattlePlayer.unitData[i].checkDead()) {
                BattlePlayer.unitData[i].saveDead();
            }

            BattlePlayer.unitData[i].skillData.pieceGuard.point = autoSaveController.unitData[i].pieceGuardPoint;
            BattlePlayer.unitData[i].skillData.pieceGuard.turn = autoSaveController.unitData[i].pieceGuardTurn;

            // Turn-end magic keeps a skill index, a point and an option point.
            BattlePlayer.unitData[i].skillData.actionSkillDamageTargetTurn = autoSaveController.unitData[i].actionSkillDamageTargetTurn;
            BattlePlayer.unitData[i].skillData.actionSkillTurnEndMagic.skillIndex = autoSaveController.unitData[i].actionSkillTurnEndMagicSkillIndex;
            BattlePlayer.unitData[i].skillData.actionSkillTurnEndMagic.point = autoSaveController.unitData[i].actionSkillTurnEndMagicPoint;
            BattlePlayer.unitData[i].skillData.actionSkillTurnEndMagic.optionPoint = autoSaveController.unitData[i].actionSkillTurnEndMagicOptionPoint;

            // The skill group attack up keeps a flag, a group id and a point.
            BattlePlayer.unitData[i].skillData.actionSkillAttackSkillGroupUp.flag = autoSaveController.unitData[i].actionSkillAttackSkillGroupUpFlag;
            BattlePlayer.unitData[i].skillData.actionSkillAttackSkillGroupUp.groupId = autoSaveController.unitData[i].actionSkillAttackSkillGroupUpGroupId;
            BattlePlayer.unitData[i].skillData.actionSkillAttackSkillGroupUp.point = autoSaveController.unitData[i].actionSkillAttackSkillGroupUpPoint;

            BattlePlayer.unitData[i].skillData.attackAnimationId = autoSaveController.unitData[i].attackAnimationId;
            // The attack animation is only swapped when an id above 0 was saved.
            if (BattlePlayer.unitData[i].skillData.attackAnimationId > 0) {
                actionSkillAttackEffectChange(ref turnBattlePlayer, i, BattlePlayer.unitData[i].skillData.attackAnimationId);
            }
            // Each unit's load state is finalised only after all of its fields are set.
            BattlePlayer.unitData[i].setLoadState();
        }

        // Ability triggers, ability start and HP-changing abilities run after every unit is
        // restored, since they take the whole party.
        checkPlayerUnitAbilityTrigger(ref battlePlayer);
        // setAbilityStart runs after the trigger check, and checkAbilityChangeHp runs after both.
        // All three take battlePlayer by reference.
        setAbilityStart(ref battlePlayer);
        checkAbilityChangeHp(ref battlePlayer);

        // A second pass over the units, run after the ability setup. Form changes are applied
        // first, and the saved action skill values are then written onto the skill list as it
        // stands after those changes.
        for (int i = 0; i < autoSaveController.unitData.Length; i++) {
            // Each unit starts from an empty id list, so a null saved list passes an empty list to
            // setActionSkillMetamorphose.
            List<int> MetamorphoseSkillIdList = new List<int>();
            MetamorphoseSkillIdList.Clear();
            if (autoSaveController.unitData[i].actionSkillMetamorphoseSkillIdList != null) {
                for (int j = 0; j < autoSaveController.unitData[i].actionSkillMetamorphoseSkillIdList.Length; j++) {
                    MetamorphoseSkillIdList.Add(autoSaveController.unitData[i].actionSkillMetamorphoseSkillIdList[j]);
                }
            }
            // 形態変化モンスターのIDがセットされていて、形態変化しているなら
            if (BattlePlayer.unitData[i].skillData.actionSkillMetamorphoseMonsterId > 0) {
                // Called with the saved form id, the restored skill id list and true.
                BattlePlayer.unitData[i].setActionSkillMetamorphose(BattlePlayer.unitData[i].skillData.actionSkillMetamorphoseMonsterId, MetamorphoseSkillIdList, true);
                // 装備武器を外す
                BattlePlayer.unitData[i].equipWeaponData.removeEquip();
            }

            // Called for every unit with the saved id and flag, whether or not a change was saved.
            BattlePlayer.unitData[i].changeMonster(BattlePlayer.unitData[i].changeMonsterId, BattlePlayer.unitData[i].changeMonsterSimple);
            // These four counters are written by index into actionSkillList as it stands after the
            // form change. The list must be at least as long as each saved array.
            if (autoSaveController.unitData[i].actionSkillRestNum != null) {
                for (int j = 0; j < autoSaveController.unitData[i].actionSkillRestNum.Length; j++) {
                    // Uses the same read, change and store-back step as the ability counts, once
                    // per counter.
                    gb2PlayerUnitSkillData.ACTIONSKILL_DATA data = BattlePlayer.unitData[i].skillData.actionSkillList[j];
                    data.actionSkillRestNum = autoSaveController.unitData[i].actionSkillRestNum[j];
                    BattlePlayer.unitData[i].skillData.actionSkillList[j] = data;
                }
            }
            if (autoSaveController.unitData[i].actionSkillLimit != null) {
                for (int j = 0; j < autoSaveController.unitData[i].actionSkillLimit.Length; j++) {
                    gb2PlayerUnitSkillData.ACTIONSKILL_DATA data = BattlePlayer.unitData[i].skillData.actionSkillList[j];
                    // A saved value of 1 means true. Any other value, including 0, means false.
                    if (autoSaveController.unitData[i].actionSkillLimit[j] == 1) {
                        // For example, saved values {1, 0, 2} give true, false and false.
                        data.actionSkillLimit = true;
                    } else {
                        data.actionSkillLimit = false;
                    }
                    BattlePlayer.unitData[i].skillData.actionSkillList[j] = data;
                }
            }

            if (autoSaveController.unitData[i].actionSkillUseCount != null) {
                for (int j = 0; j < autoSaveController.unitData[i].actionSkillUseCount.Length; j++) {
                    gb2PlayerUnitSkillData.ACTIONSKILL_DATA data = BattlePlayer.unitData[i].skillData.actionSkillList[j];
                    data.actionSkillUseCount = autoSaveController.unitData[i].actionSkillUseCount[j];
                    BattlePlayer.unitData[i].skillData.actionSkillList[j] = data;
                }
            }
            if (autoSaveController.unitData[i].actionSkillActivatedCount != null) {
                for (int j = 0; j < autoSaveController.unitData[i].actionSkillActivatedCount.Length; j++) {
                    gb2PlayerUnitSkillData.ACTIONSKILL_DATA data = BattlePlayer.unitData[i].skillData.actionSkillList[j];
                    data.actionSkillActivatedCount = autoSaveController.unitData[i].actionSkillActivatedCount[j];
                    BattlePlayer.unitData[i].skillData.actionSkillList[j] = data;
                }
            }
            if (autoSaveController.unitData[i].actionSKillDamageUpUseCount != null) {
                for (int j = 0; j < autoSaveController.unitData[i].actionSKillDamageUpUseCount.Length; j++) {
                    gb2PlayerUnitSkillData.ACTIONSKILL_DATA data = BattlePlayer.unitData[i].skillData.actionSkillList[j];
                    data.actionSKillDamageUpUseCount = autoSaveController.unitData[i].actionSKillDamageUpUseCount[j];
                    BattlePlayer.unitData[i].skillData.actionSkillList[j] = data;
                }
            }

        }

        // These updates run after the second unit pass, so they see the final forms and skill
        // lists.
        setAbilityStartUpdate(ref battlePlayer);
        // Both take battlePlayer by reference and run once for the whole party.
        setAbilityTargetMonsterStatusUpUpdate(ref battlePlayer);

        // Rebuilds the enemy roster for this floor from master data. Floor numbers there are
        // 1-based, hence stageNo + 1. Entries with MonsterType 1 are skipped, and the scan stops
        // once 4 enemies are listed.
        floorEnemyList.Clear();
        // floorEnemyMax counts the listed enemies and is later passed to getEnemyPosition and
        // setEnemy.
        floorEnemyMax = 0;
        for (int i = 0; i < masterDataManager.Instance.battleData.battleEnemyLists.Length; i++) {
            // For example, with stageNo 2 only master entries with Floor 3 qualify.
            if (masterDataManager.Instance.battleData.battleEnemyLists[i].Floor == stageNo + 1 && masterDataManager.Instance.battleData.battleEnemyLists[i].MonsterType != 1) {
                floorEnemyList.Add(i);
                floorEnemyMax++;
                // Only listed entries can turn bossFloor on. A Boss entry that falls past the cap
                // of 4 does not.
                if (masterDataManager.Instance.battleData.battleEnemyLists[i].Boss) {
                    bossFloor = true;
                }
            }
            // The cap is checked after each master entry. With matches at indexes 2, 5, 7, 9 and
            // 11, the list becomes {2, 5, 7, 9} and the scan stops at index 9.
            if (floorEnemyList.Count >= 4) break;
        }

        // Saved enemies are visited in saved order, and each one that is kept becomes a fresh
        // setEnemy call.
        for (int i = 0; i < autoSaveController.enemyData.Length; i++) {
            // monsterId is the method-level local that the Exists lambda below reads. Exists runs
            // the lambda immediately, so it sees the current index.
            monsterId = i;
            // 保存時に倒れていた敵(倒れた敵の一覧 deadEnemyList にある敵)は戦闘中と同じく一覧に戻さない
            if (deadEnemyList.Exists(dead => dead.dataIndex == autoSaveController.enemyData[monsterId].id && dead.positionId == autoSaveController.enemyData[monsterId].positionId)) continue;
            // The saved enemy id is the index into the master battleEnemyLists.
            BattleEnemyList enemyBattleInfo = masterDataManager.Instance.battleData.battleEnemyLists[autoSaveController.enemyData[monsterId].id];

            // The screen position depends on the position id, the floor's enemy count and whether
            // this is a boss floor. This is why floorEnemyMax and bossFloor are settled first.
            spPos = getEnemyPosition(autoSaveController.enemyData[monsterId].positionId, floorEnemyMax, bossFloor);
            // setEnemy returns the slot in enemyList. Every field below is written to that slot
            // rather than to index i.
            posId = setEnemy(autoSaveController.enemyData[monsterId].id, autoSaveController.enemyData[monsterId].positionId, spPos.x, spPos.y, 1.0f, 1.0f, enemyBattleInfo, floorEnemyMax);
            // The saved id and positionId are written again into the slot setEnemy chose, followed
            // by the saved HP and turn counters.
            enemyList[posId].id = autoSaveController.enemyData[monsterId].id;
            enemyList[posId].positionId = autoSaveController.enemyData[monsterId].positionId;
            enemyList[posId].hp = autoSaveController.enemyData[monsterId].hp;
            enemyList[posId].bossStartHp = autoSaveController.enemyData[monsterId].bossStartHp;
            // The attack target, flags and AI priority fields are copied as saved.
            enemyList[posId].attackTurn = autoSaveController.enemyData[monsterId].attackTurn;
            enemyList[posId].attackTurnDelayCount = autoSaveController.enemyData[monsterId].attackTurnDelayCount;
            enemyList[posId].escapeTurn = autoSaveController.enemyData[monsterId].escapeTurn;
            enemyList[posId].aiBeforeTurnDamage = autoSaveController.enemyData[monsterId].aiBeforeTurnDamage;
            enemyList[posId].attackTarget = autoSaveController.enemyData[monsterId].attackTarget;
            enemyList[posId].reviveFlag = autoSaveController.enemyData[monsterId].reviveFlag;
            enemyList[posId].callFlag = autoSaveController.enemyData[monsterId].callFlag;
            enemyList[posId].actionTurnFlag = autoSaveController.enemyData[monsterId].actionTurnFlag;
            enemyList[posId].aiTurnPriority = autoSaveController.enemyData[monsterId].aiTurnPriority;
            enemyList[posId].aiCounterPriority = autoSaveController.enemyData[monsterId].aiCounterPriority;
            enemyList[posId].aiFirstPriority = autoSaveController.enemyData[monsterId].aiFirstPriority;
            enemyList[posId].aiFirstCounterPriority = autoSaveController.enemyData[monsterId].aiFirstCounterPriority;
            enemyList[posId].aiFirstAttackCheck = autoSaveController.enemyData[monsterId].aiFirstAttackCheck;
            enemyList[posId].aiContinue = autoSaveController.enemyData[monsterId].aiContinue;
            enemyList[posId].aiFinalAction = autoSaveController.enemyData[monsterId].aiFinalAction;
            // The old range, option, party, enemy and target fields are copied as saved.
            enemyList[posId].oldMaxRange = autoSaveController.enemyData[monsterId].oldMaxRange;
            enemyList[posId].oldMinRange = autoSaveController.enemyData[monsterId].oldMinRange;
            enemyList[posId].oldOptionType = autoSaveController.enemyData[monsterId].oldOptionType;
            enemyList[posId].oldOptionNum = autoSaveController.enemyData[monsterId].oldOptionNum;
            enemyList[posId].oldPartyNum = autoSaveController.enemyData[monsterId].oldPartyNum;
            enemyList[posId].oldEnemyNum = autoSaveController.enemyData[monsterId].oldEnemyNum;
            enemyList[posId].oldTargetMonsterId = autoSaveController.enemyData[monsterId].oldTargetMonsterId;
            enemyList[posId].oldTargetMonsterCategoryId = autoSaveController.enemyData[monsterId].oldTargetMonsterCategoryId;
            enemyList[posId].oldTargetWorldEnemyId = autoSaveController.enemyData[monsterId].oldTargetWorldEnemyId;
            enemyList[posId].oldNotTargetWorldEnemyId = autoSaveController.enemyData[monsterId].oldNotTargetWorldEnemyId;

            if (autoSaveController.enemyData[monsterId].aiActionUsedList != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].aiActionUsedList.Length; j++) {
                    // Used-action records are loaded one by one, before setSaveState finalises the
                    // enemy's state.
                    enemyList[posId].loadActionUsedData(autoSaveController.enemyData[monsterId].aiActionUsedList[j]);
                }
            }
            enemyList[posId].setSaveState();

            // Attack-up buffs use four parallel arrays and are appended to the list. The four must
            // be present together, or none is restored.
            if (autoSaveController.enemyData[monsterId].attackUpPoint != null && autoSaveController.enemyData[monsterId].attackUpTurn != null
                && autoSaveController.enemyData[monsterId].attackUpAttribute != null && autoSaveController.enemyData[monsterId].attackUpTribe != null) {

                for (int j = 0; j < autoSaveController.enemyData[monsterId].attackUpPoint.Length; j++) {
                    gb2Enemy.ENEMY_PARAMUP addData;
                    addData = new gb2Enemy.ENEMY_PARAMUP();
                    addData.point = autoSaveController.enemyData[monsterId].attackUpPoint[j];
                    addData.turn = autoSaveController.enemyData[monsterId].attackUpTurn[j];
                    addData.attribute = autoSaveController.enemyData[monsterId].attackUpAttribute[j];
                    addData.tribe = autoSaveController.enemyData[monsterId].attackUpTribe[j];
                    enemyList[posId].attackUp.Add(addData);
                }
            }

            if (autoSaveController.enemyData[monsterId].defenseUpPoint != null && autoSaveController.enemyData[monsterId].defenseUpTurn != null
                && autoSaveController.enemyData[monsterId].defenseUpAttribute != null && autoSaveController.enemyData[monsterId].defenseUpTribe != null) {

                // defenseUp follows the same four-array pattern as attackUp, and so does damageUp
                // below.
                for (int j = 0; j < autoSaveController.enemyData[monsterId].defenseUpPoint.Length; j++) {
                    gb2Enemy.ENEMY_PARAMUP addData;
                    addData = new gb2Enemy.ENEMY_PARAMUP();
                    addData.point = autoSaveController.enemyData[monsterId].defenseUpPoint[j];
                    addData.turn = autoSaveController.enemyData[monsterId].defenseUpTurn[j];
                    addData.attribute = autoSaveController.enemyData[monsterId].defenseUpAttribute[j];
                    addData.tribe = autoSaveController.enemyData[monsterId].defenseUpTribe[j];
                    enemyList[posId].defenseUp.Add(addData);
                }
            }
            // Fixed defence ups carry only a point and a turn.
            if (autoSaveController.enemyData[monsterId].defenseFixingUpPoint != null && autoSaveController.enemyData[monsterId].defenseFixingUpTurn != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].defenseFixingUpPoint.Length; j++) {
                    gb2Enemy.ENEMY_PARAMUP addData;
                    addData = new gb2Enemy.ENEMY_PARAMUP();
                    addData.point = autoSaveController.enemyData[monsterId].defenseFixingUpPoint[j];
                    addData.turn = autoSaveController.enemyData[monsterId].defenseFixingUpTurn[j];
                    enemyList[posId].defenseFixingUp.Add(addData);
                }
            }
            if (autoSaveController.enemyData[monsterId].damageUpPoint != null && autoSaveController.enemyData[monsterId].damageUpTurn != null
                && autoSaveController.enemyData[monsterId].damageUpAttribute != null && autoSaveController.enemyData[monsterId].damageUpTribe != null) {

                for (int j = 0; j < autoSaveController.enemyData[monsterId].damageUpPoint.Length; j++) {
                    gb2Enemy.ENEMY_PARAMUP addData;
                    addData = new gb2Enemy.ENEMY_PARAMUP();
                    addData.point = autoSaveController.enemyData[monsterId].damageUpPoint[j];
                    addData.turn = autoSaveController.enemyData[monsterId].damageUpTurn[j];
                    addData.attribute = autoSaveController.enemyData[monsterId].damageUpAttribute[j];
                    addData.tribe = autoSaveController.enemyData[monsterId].damageUpTribe[j];
                    enemyList[posId].damageUp.Add(addData);
                }
            }

            // Count-based and later timed states are re-added through their setters, so each
            // setter's side effects run. Each group is paired by index.
            if (autoSaveController.enemyData[monsterId].countDefenseUpPoint != null && autoSaveController.enemyData[monsterId].countDefenseUpTurn != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].countDefenseUpPoint.Length; j++) {
                    enemyList[posId].setCountDefenseUp(autoSaveController.enemyData[monsterId].countDefenseUpPoint[j], autoSaveController.enemyData[monsterId].countDefenseUpTurn[j]);
                }
            }

            if (autoSaveController.enemyData[monsterId].countAttributeDefenseUpPoint != null && autoSaveController.enemyData[monsterId].countAttributeDefenseUpTurn != null
                && autoSaveController.enemyData[monsterId].countAttributeDefenseUpAttribute != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].countAttributeDefenseUpPoint.Length; j++) {
                    enemyList[posId].setCountAttributeDefenseUp(autoSaveController.enemyData[monsterId].countAttributeDefenseUpPoint[j], autoSaveController.enemyData[monsterId].countAttributeDefenseUpTurn[j], autoSaveController.enemyData[monsterId].countAttributeDefenseUpAttribute[j]);
                }
            }

            if (autoSaveController.enemyData[monsterId].countTribeDefenseUpPoint != null && autoSaveController.enemyData[monsterId].countTribeDefenseUpTurn != null
                && autoSaveController.enemyData[monsterId].countTribeDefenseUpTribe != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].countTribeDefenseUpPoint.Length; j++) {
                    enemyList[posId].setCountTribeDefenseUp(autoSaveController.enemyData[monsterId].countTribeDefenseUpPoint[j], autoSaveController.enemyData[monsterId].countTribeDefenseUpTurn[j], autoSaveController.enemyData[monsterId].countTribeDefenseUpTribe[j]);
                }
            }

            if (autoSaveController.enemyData[monsterId].guardComboPoint != null && autoSaveController.enemyData[monsterId].guardComboTurn != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].guardComboPoint.Length; j++) {
                    // Combo guard pairs a point with a turn. The combo barrier below also carries
                    // an option value.
                    enemyList[posId].setGuardCombo(autoSaveController.enemyData[monsterId].guardComboPoint[j], autoSaveController.enemyData[monsterId].guardComboTurn[j]);
                }
            }
            if (autoSaveController.enemyData[monsterId].comboBarrierPoint != null && autoSaveController.enemyData[monsterId].comboBarrierTurn != null
                && autoSaveController.enemyData[monsterId].comboBarrierOptionValue != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].comboBarrierPoint.Length; j++) {
                    enemyList[posId].setComboBarrier(autoSaveController.enemyData[monsterId].comboBarrierPoint[j], autoSaveController.enemyData[monsterId].comboBarrierTurn[j], autoSaveController.enemyData[monsterId].comboBarrierOptionValue[j]);
                }
            }
            // All six meteor arrays must be present. Each entry becomes a continuous damage with
            // its own attribute, tribe, gender, turn and animation.
            if (autoSaveController.enemyData[monsterId].meteorDamage != null && autoSaveController.enemyData[monsterId].meteorTurn != null && autoSaveController.enemyData[monsterId].meteorAnimationId != null && autoSaveController.enemyData[monsterId].meteorAttribute != null
                && autoSaveController.enemyData[monsterId].meteorTribe != null && autoSaveController.enemyData[monsterId].meteorGender != null)
            {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].meteorDamage.Length; j++)
                {
                    // The setter takes damage, attribute, tribe, gender, turn and animation id in
                    // that order, which differs from the order in which the arrays are checked
                    // above.
                    enemyList[posId].setContinueDamage(autoSaveController.enemyData[monsterId].meteorDamage[j], autoSaveController.enemyData[monsterId].meteorAttribute[j], autoSaveController.enemyData[monsterId].meteorTribe[j], autoSaveController.enemyData[monsterId].meteorGender[j], autoSaveController.enemyData[monsterId].meteorTurn[j], autoSaveController.enemyData[monsterId].meteorAnimationId[j]);
                }
            }

            if (autoSaveController.enemyData[monsterId].pieceCallPoint != null && autoSaveController.enemyData[monsterId].pieceCallTurn != null
                && autoSaveController.enemyData[monsterId].pieceCallAttribute != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].pieceCallPoint.Length; j++) {
                    // Each piece call entry carries a point, a turn and an attribute, and is
                    // re-added through setPieceCall.
                    enemyList[posId].setPieceCall(autoSaveController.enemyData[monsterId].pieceCallPoint[j], autoSaveController.enemyData[monsterId].pieceCallTurn[j], autoSaveController.enemyData[monsterId].pieceCallAttribute[j]);
                }
            }

            // These single-value buffs are always applied through their setters, even when the
            // saved values are zero.
            enemyList[posId].setAttackUpNum(autoSaveController.enemyData[monsterId].attackUpNumPoint, autoSaveController.enemyData[monsterId].attackUpNumTurn);
            // setAttackDownTurn takes the point first and the turn count second.
            enemyList[posId].setAttackDownNum(autoSaveController.enemyData[monsterId].attackDownNumPoint, autoSaveController.enemyData[monsterId].attackDownNumTurn);
            enemyList[posId].setAttackDownTurn(autoSaveController.enemyData[monsterId].attackDownTurnPoint, autoSaveController.enemyData[monsterId].attackDownTurnNum);

            if (autoSaveController.enemyData[monsterId].poisonStatePoint != null && autoSaveController.enemyData[monsterId].poisonStateTurn != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].poisonStatePoint.Length; j++) {
                    // Each poison entry is re-added through setPoisonState. The permanent poison
                    // below is kept separately.
                    enemyList[posId].setPoisonState(autoSaveController.enemyData[monsterId].poisonStatePoint[j], autoSaveController.enemyData[monsterId].poisonStateTurn[j]);
                }
            }

            enemyList[posId].poisonPermanentState = autoSaveController.enemyData[monsterId].poisonPermanentState;
            // The poison visual is only refreshed when a permanent poison above 0 was saved.
            if (enemyList[posId].poisonPermanentState > 0) {
                enemyList[posId].updatePoisonEffect();
            }

            // These three turn and damage values are plain copies with no setter.
            enemyList[posId].healProtectStateTurn = autoSaveController.enemyData[monsterId].healProtectStateTurn;
            enemyList[posId].burnDamageStateTurn = autoSaveController.enemyData[monsterId].burnDamageStateTurn;
            enemyList[posId].turnEndFixationDamage = autoSaveController.enemyData[monsterId].turnEndFixationDamage;

            if (autoSaveController.enemyData[monsterId].attackDownPoint != null && autoSaveController.enemyData[monsterId].attackDownTurn != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].attackDownPoint.Length; j++) {
                    gb2Enemy.ENEMY_PARAMUP addData;
                    addData = new gb2Enemy.ENEMY_PARAMUP();
                    addData.point = autoSaveController.enemyData[monsterId].attackDownPoint[j];
                    addData.turn = autoSaveController.enemyData[monsterId].attackDownTurn[j];
                    // attackDown and defenseDown keep only a point and a turn, and are appended
                    // like the up lists.
                    enemyList[posId].attackDown.Add(addData);
                }
            }

            if (autoSaveController.enemyData[monsterId].defenseDownPoint != null && autoSaveController.enemyData[monsterId].defenseDownTurn != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].defenseDownPoint.Length; j++) {
                    gb2Enemy.ENEMY_PARAMUP addData;
                    addData = new gb2Enemy.ENEMY_PARAMUP();
                    addData.point = autoSaveController.enemyData[monsterId].defenseDownPoint[j];
                    addData.turn = autoSaveController.enemyData[monsterId].defenseDownTurn[j];
                    enemyList[posId].defenseDown.Add(addData);
                }
            }

            // The weakening, counter, tribe change, sin engraved and guard turn fields are plain
            // copies.
            enemyList[posId].attackWeakeningTurn = autoSaveController.enemyData[monsterId].attackWeakeningTurn;
            enemyList[posId].counterTurn = autoSaveController.enemyData[monsterId].counterTurn;
            enemyList[posId].counterNum = autoSaveController.enemyData[monsterId].counterNum;
            enemyList[posId].changeTribeTurn.tribe = autoSaveController.enemyData[monsterId].changeTribeTurnTribe;
            enemyList[posId].changeTribeTurn.num = autoSaveController.enemyData[monsterId].changeTribeTurnNum;
            enemyList[posId].actionSKillSinEngraved = autoSaveController.enemyData[monsterId].actionSKillSinEngraved;
            enemyList[posId].delayGuardTurn = autoSaveController.enemyData[monsterId].delayGuardTurn;
            enemyList[posId].attackGuardTurn = autoSaveController.enemyData[monsterId].attackGuardTurn;

            enemyList[posId].m_extraDebuffFlag = autoSaveController.enemyData[monsterId].extraDebuffFlag;
            enemyList[posId].m_extraDebuffAtkDownValue = autoSaveController.enemyData[monsterId].extraDebuffAtkDownValue;
            enemyList[posId].m_extraDebuffDefDownValue = autoSaveController.enemyData[monsterId].extraDebuffDefDownValue;
            // The debuff display is refreshed after its flag and both values are restored.
            enemyList[posId].updateExtraDebuff();

            // The resist, immortality and counter attack fields are plain copies.
            enemyList[posId].m_resistDeath = autoSaveController.enemyData[monsterId].resistDeath;
            enemyList[posId].m_resistRatioDamage = autoSaveController.enemyData[monsterId].resistRatioDamage;

            enemyList[posId].m_immortality = autoSaveController.enemyData[monsterId].immortality;
            enemyList[posId].m_counterAttackTurn = autoSaveController.enemyData[monsterId].counterAttackTurn;

            if (autoSaveController.enemyData[monsterId].trapStatePoint != null && autoSaveController.enemyData[monsterId].trapStateTurn != null) {
                for (int j = 0; j < autoSaveController.enemyData[monsterId].trapStatePoint.Length; j++) {
                    // Each trap entry pairs a point with a turn and is re-added through
                    // setTrapState.
                    enemyList[posId].setTrapState(autoSaveController.enemyData[monsterId].trapStatePoint[j], autoSaveController.enemyData[monsterId].trapStateTurn[j]);
                }
            }

            // The break state comes back from the saved int through an enum cast.
            enemyList[posId].m_breakInfo.state = (gb2Enemy.BREAK_STATE)autoSaveController.enemyData[monsterId].breakInfoState;
            enemyList[posId].m_breakInfo.index = autoSaveController.enemyData[monsterId].breakInfoIndex;
            enemyList[posId].m_breakInfo.turn = autoSaveController.enemyData[monsterId].breakInfoTurn;
            enemyList[posId].m_breakInfo.point = autoSaveController.enemyData[monsterId].breakInfoPoint;
            enemyList[posId].m_breakInfo.count = autoSaveController.enemyData[monsterId].breakInfoCount;
            // The break status is applied after all five break fields are set.
            enemyList[posId].setLoadBreakStatus();

            // The buff icons are refreshed last, after every buff list for the enemy is filled.
            enemyList[posId].paramUpIconUpdate();
        }
        // Runs once, after all enemies exist, so enemy-core links can resolve.
        updateEnemyCore();

        // Reset here and set again below only for an extra boss battle.
        episodeBossFloor = false;

        // ボス戦闘のビジュアルの復元
        if (masterDataManager.Instance.battleData.battleFloorLists[stageNo].FloorType == 3 || masterDataManager.Instance.battleData.battleFloorLists[stageNo].FloorType == 4) {
            // The boss effect is instantiated only if it does not already exist; otherwise the
            // existing one is reused.
            if (bossEffectObject == null) {
                // A newly created effect is coloured from the floor's boss attribute. An effect
                // that already exists keeps its colour.
                bossEffectObject = (GameObject)Instantiate(bossEffectPrefab);
                bossEffectObject.GetComponent<ParticleColorChange>().changeColor((masterDataManager.SKILL_TARGET_ATTRIBUTE)getFloorBossAttribute(stageNo));
            }
            // FloorType 4 is the awakened form of the boss visual.
            bool awaken = (masterDataManager.Instance.battleData.battleFloorLists[stageNo].FloorType == 4);
            BossEffect be = bossEffectObject.GetComponent<BossEffect>();
            // SetAwaken gets true only on FloorType 4, and false on FloorType 3.
            be.SetAwaken(awaken);

            // Emission is enabled, then the effect is parented under puzzleDeleteEffectRoot and
            // moved to centerPanel's x and y. Its z is not changed here.
            changeEnableEmission(bossEffectObject, true);
            bossEffectObject.transform.parent = puzzleDeleteEffectRoot.transform;
            Util.SetX(bossEffectObject.transform, centerPanel.transform.position.x);
            Util.SetY(bossEffectObject.transform, centerPanel.transform.position.y);
            bossEffectObject.SetActive(true);

            // When the final boss music was already playing, it is restarted. The boss map and the
            // normal boss music are skipped.
            if (setBossLastBgmFlag) {
                playBossLastBgm();
            } else {
                // Collabo score stages keep their map instead of switching to the boss map.
                if (!checkCollaboScoreStage()) {
                    mapController.setBossMap();
                }
                if (checkExtraBossBattle(stageNo)) {
                    // episodeBossFloor is raised only on this path, and the boss music then comes
                    // from the episode boss settings.
                    episodeBossFloor = true;
                    GameSoundManager.Instance.queueBGM(
                        GameSoundManager._SOUND_BGM._SOUND_BGM_BOSS,
                        masterDataManager.Instance.battleData.battleInfo.EpisodeBossBgmId,
                        masterDataManager.Instance.battleData.battleInfo.EpisodeBossBgmLoop,
                        masterDataManager.Instance.battleData.battleInfo.EpisodeBossBgmStart,
                        false
                    );
                } else {
                    // On other boss floors, the regular boss BGM id, loop and start values are
                    // queued.
                    GameSoundManager.Instance.queueBGM(
                        GameSoundManager._SOUND_BGM._SOUND_BGM_BOSS,
                        masterDataManager.Instance.battleData.battleInfo.BossBgmId,
                        masterDataManager.Instance.battleData.battleInfo.BossBgmLoop,
                        masterDataManager.Instance.battleData.battleInfo.BossBgmStart,
                        false
                    );
                }
            }
        } else {
            // A non-boss floor queues the normal battle BGM, and episodeBossFloor stays false.
            GameSoundManager.Instance.queueBGM(
                GameSoundManager._SOUND_BGM._SOUND_BGM_BATTLE,
                masterDataManager.Instance.battleData.battleInfo.BgmId,
                masterDataManager.Instance.battleData.battleInfo.BgmLoop,
                masterDataManager.Instance.battleData.battleInfo.BgmStart,
                false
            );
        }

        // The progress value is set to its target directly, so the gauge shows the saved floor
        // without animating.
        progressValueTarget = masterDataManager.Instance.battleData.battleFloorLists[stageNo].FloorProgress;
        // Both values take the same FloorProgress, so there is no gap left to close.
        progressValue = progressValueTarget;

        // manaNum and expNum are set from the drop totals restored at the top of the method.
        manaNum = dropMana;
        // The "{0:n0}" format groups thousands. For example, 12345 shows as "12,345"; the
        // separator follows the current culture.
        manaNumLabel.text = string.Format("{0:n0}", manaNum);

        expNum = dropMonsterExp;
        expNumLabel.text = string.Format("{0:n0}", dropMonsterExp);
        pieceStartStop();

        updateWeatherParam();
        setWeatherIcon();

        if (m_breakChanceMode) {
            setCreateEggColorLot();
            setBreakChanceBgEffect();
        }

        // A resumed multiplayer battle continues offline. The turn passes to the local user, every
        // other member is marked disconnected with a grey name, and offline mode is switched on.
        if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI) {
            battleMultiData.multiTurnUserId = battleMultiData.multiUserId;
            for (int i = 0; i < battleMultiData.multiMemberInfoList.Count; i++) {
                if (battleMultiData.multiUserId != battleMultiData.multiMemberInfoList[i].id) {
                    // Each entry is copied out, changed and written back, the same way the ability
                    // counts are. Index i also picks the matching name label in
                    // multiPlayerInfoName.
                    battleMultiData.MULTI_MEMBER_INFO addData = battleMultiData.multiMemberInfoList[i];
                    addData.connect = false;
                    multiPlayerInfoName[i].GetComponent<UILabel>().color = Util.convertColor(128f, 128f, 128f, 255f);
                    battleMultiData.multiMemberInfoList[i] = addData;
                }
            }

            // The guest cost payment is taken from the save.
            battleMultiData.multiGuestCostPayment = autoSaveController.multiGuestCostPayment;
            battleMultiData.multiOffLineMode = true;

            // Called with false after offline mode has been switched on.
            setBrotherAbilityInfo(false);
        }

        // loadCount is restored near the end, after the steps above have run.
        loadCount = autoSaveController.loadCount;
        // Called with false once the whole board and every unit and enemy have been restored.
        dispOutPieceConditionEffectAll(false);

        // The saved seed is queued to replace the random seed, so random draws resume from the
        // state saved with this battle.
        autoSaveController.replaceSeedFlag = true;
        autoSaveController.replaceSeedValue = autoSaveController.saveSeed;
    }
}
