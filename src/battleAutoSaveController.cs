/*
 * Captures a running battle into a string-keyed dictionary of plain structs and arrays, hands it
 * to LocalQuestMgr for storage, and later reads it back into this object's fields. setSaveData
 * walks the live battleMain state in a fixed order: global keys, stage counters, event data, a 6
 * by 5 puzzle board, player units and enemies. It copies each value and flattens lists of small
 * records into parallel arrays. loadSaveData resets its flags, goes on only when GameManager
 * reports a resume and auto-save is on, then restores the same keys, accepting each collection
 * either as a typed array or as a generic sequence. The seed pin, loadCount and the snapshot
 * fields carry state from one save or load to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the last snapshot this object wrote or read. setSaveData and loadSaveData both overwrite
/// stageData, eventData, puzzleData, unitData and enemyData, so a reader of those fields sees
/// whichever of the two ran last. Neither method writes the restored values back into a battleMain;
/// this class only fills its own fields and a few globals.
/// </summary>
public class battleAutoSaveController
{
    /// <summary>
    /// 戦闘データ保存ポイント
    /// </summary>
    public enum AUTO_SAVE_POINT
    {
        /// <summary>
        /// NONE is the constructor default. Only loadSaveData assigns the savePoint field, from the
        /// stored "savePoint" entry; setSaveData writes its argument into the dictionary and leaves
        /// the field alone.
        /// </summary>
        NONE = 0,   // 設定なし
        SELECT_STATRT,   // ターン開始時
        SELECT_END,   // ターン終了時
    }

    /// <summary>
    /// マルチ用保存リソース
    /// </summary>
    public struct MULTI_SAVE_DATA
    {
        public int LobbyID;
        public int HostID;
        public int StageID;
        public bool isHost;
        public string SocketURL;
        public string HostName;
        public bool IsBeginner;
    }

    // 保存ポイント
    public AUTO_SAVE_POINT savePoint;

    // オートセーブフラグ
    public bool autoSaveFlag;
    // オートロードフラグ
    public bool useAutoLoad;

    // オートロードフラグ(バトルが割り込んだか判定)
    public bool interruptionLoad;

    // 保存シード値
    public int saveSeed;

    // ロード回数
    public int loadCount;

    // マルチ復帰用
    public bool multiGuestCostPayment; // マルチゲスト時復帰が必要な場合

    /// <summary>
    /// シード値再設定
    /// </summary>
    public bool replaceSeedFlag;
    /// <summary>
    /// 再設定シード値
    /// </summary>
    public int replaceSeedValue;

    /// <summary>
    /// ステージ情報.
    /// </summary>
    public STAGE_SAVE_DATA stageData;

    /// <summary>
    /// イベントバトル.
    /// </summary>
    public EVENT_SAVE_DATA eventData;

    /// <summary>
    /// パズル盤面情報.
    /// </summary>
    public PUZZLE_SAVE_DATA[][] puzzleData;

    /// <summary>
    /// プレイヤーユニット情報.
    /// </summary>
    public UNIT_SAVE_DATA[] unitData;

    /// <summary>
    /// 敵情報.
    /// </summary>
    public ENEMY_SAVE_DATA[] enemyData;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public battleAutoSaveController()
    {
        // The constructor leaves saveSeed, multiGuestCostPayment and all snapshot fields at their
        // language defaults: zero, false, zeroed structs and null arrays. With autoSaveFlag false,
        // setSaveData returns without writing until a caller turns the flag on.
        savePoint = AUTO_SAVE_POINT.NONE;
        autoSaveFlag = false;
        useAutoLoad = false;
        interruptionLoad = false;
        replaceSeedFlag = false;
        replaceSeedValue = 0;
        loadCount = 0;
    }

    /// <summary>
    /// 戦闘データ保存
    /// </summary>
    public void setSaveData(battleMain _data, AUTO_SAVE_POINT _savePoint, int _seed)
    {
        // The dictionary is built fresh on every call. Its keys must match the literal strings
        // loadSaveData reads back by indexer, so renaming a key here without renaming it there
        // breaks resuming. The one optional key is "multiGuestCostPayment", which the load side
        // checks with ContainsKey.
        Dictionary<string, object> saveData = new Dictionary<string, object>();
        int seed = _seed;

        // With auto-save off the method returns before touching any field. The seed pin, loadCount
        // and the previous snapshot therefore stay exactly as they were, and LocalQuestMgr
        // receives nothing.
        if (!autoSaveFlag)
        {
            return;
        }

        // Seed pinning makes every save after the first reuse the first stored seed. For example,
        // a first call with _seed 123 and no pin stores 123 and pins it. A later call with _seed
        // 456 finds replaceSeedFlag set and stores 123 again. Only loadSaveData clears the pin, so
        // a resumed battle starts unpinned and its next save stores its own argument.
        if (replaceSeedFlag)
        {
            seed = replaceSeedValue;
        }

        // The save point is stored as a boxed AUTO_SAVE_POINT. The load side unboxes it as int
        // before casting back to the enum, which the runtime allows for an enum with an int
        // underlying type.
        saveData.Add("savePoint", _savePoint);
        // Game mode and tutorial sequence are global states. loadSaveData writes both straight
        // back onto GameManager and TutorialManager, so a resume changes them before anything
        // reads the rest of the snapshot.
        saveData.Add("gameMode", GameManager.instance.GameMode);
        saveData.Add("tutorialSequence", TutorialManager.Instance.Sequence);
        saveData.Add("seed", seed);
        // Only multi-player battles get this key. A single-player save omits it, and on load the
        // multiGuestCostPayment field then keeps whatever value it already had.
        if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI)
        {
            saveData.Add("multiGuestCostPayment", _data.BattleMultiData.multiGuestCostPayment);
        }

        // 保存したシード値を次回以降も使用する
        replaceSeedFlag = true;
        replaceSeedValue = seed;

        // loadCount is stored as it stands, before any increment. loadSaveData reads it back and
        // adds one only after a complete load, so the counter grows across resumes. Example: a
        // first save stores 0, a resume makes it 1, the next save stores 1, and a second resume
        // makes it 2.
        saveData.Add("loadCount", loadCount);

        // ステージ情報
        stageData.stageNo = _data.StageNo;
        // These scalar counters and flags are copied one to one from battleMain properties with
        // matching names. The order of assignments carries no meaning. Every member of stageData
        // is reassigned on each save, so no value survives from a previous call.
        stageData.dropUserExp = _data.DropUserExp;
        stageData.dropMana = _data.DropMana;
        stageData.dropMonsterExp = _data.DropMonsterExp;
        stageData.continueCount = _data.ContinueCount;
        stageData.turnCount = _data.TurnCount;
        stageData.skillTurnCount = _data.SkillTurnCount;
        stageData.deadCount = _data.DeadCount;
        stageData.maxDamage = _data.MaxDamage;
        stageData.battleTotalDamage = _data.BattleTotalDamage;
        stageData.maxCombo = _data.MaxCombo;
        stageData.autoCount = _data.AutoCount;
        stageData.totalCombo = _data.TotalCombo;
        stageData.unitSkillAllFlag = _data.UnitSkillAllFlag;
        stageData.unitSkillMaxPieceCount = _data.UnitSkillMaxPieceCount;
        stageData.coreBreakMaxPieceCount = _data.CoreBreakMaxPieceCount;
        stageData.refreshMaxPieceCount = _data.RefreshMaxPieceCount;
        stageData.poisonDeletePieceCount = _data.PoisonDeletePieceCount;
        stageData.paralysisNumDeletePieceCount = _data.ParalysisNumDeletePieceCount;
        stageData.brainwashingNumDeletePieceCount = _data.BrainwashingNumDeletePieceCount;
        stageData.finalWaveTurnCount = _data.FinalWaveTurnCount;
        stageData.waveTurnCount = _data.WaveTurnCount;
        stageData.recoverSkillCount = _data.RecoverSkillCount;
        stageData.allCoreBreakPieceCount = _data.AllCoreBreakPieceCount;
        stageData.allRefreshPieceCount = _data.AllRefreshPieceCount;
        stageData.pieceAllDeleteFlag = _data.PieceAllDeleteFlag;
        stageData.setBossLastBgmFlag = _data.SetBossLastBgmFlag;

        // 階層コンティニュー
        stageData.floorContinueNum = new int[_data.FloorContinueNum.Length];
        // Every array in the snapshot is reallocated at the source's current length on each save.
        // An empty source therefore gives a zero-length array rather than null, and arrays
        // referenced by an earlier boxed copy in a previous dictionary are never overwritten in
        // place.
        for (int i = 0; i < stageData.floorContinueNum.Length; i++)
        {
            stageData.floorContinueNum[i] = _data.FloorContinueNum[i];
        }

        // 逃げ情報
        stageData.enemyEscapeList = new int[_data.EnemyEscapeList.Count];
        // EnemyEscapeList is read through Count and an indexer, so it is a list-like collection.
        // Its elements are copied in order into a plain int array of the same length.
        for (int i = 0; i < stageData.enemyEscapeList.Length; i++)
        {
            stageData.enemyEscapeList[i] = _data.EnemyEscapeList[i];
        }

        // 撤退敵情報
        var deadEnemyList = _data.DeadEnemyList;
        // Each dead-enemy record is split across four parallel arrays that share one index and one
        // length, deadEnemyNum. Rebuilding a record means reading the same slot from all four.
        // Example: the second record in DeadEnemyList becomes slot 1 of deadEnemyDataIndex,
        // deadEnemyPositionId, deadEnemyLocalX and deadEnemyLocalY.
        int deadEnemyNum = deadEnemyList.Count;
        stageData.deadEnemyDataIndex = new int[deadEnemyNum];
        stageData.deadEnemyPositionId = new int[deadEnemyNum];
        stageData.deadEnemyLocalX = new float[deadEnemyNum];
        stageData.deadEnemyLocalY = new float[deadEnemyNum];
        for (int i = 0; i < deadEnemyNum; i++)
        {
            var deadEnemy = deadEnemyList[i];
            stageData.deadEnemyDataIndex[i] = deadEnemy.dataIndex;
            stageData.deadEnemyPositionId[i] = deadEnemy.positionId;
            stageData.deadEnemyLocalX[i] = deadEnemy.localX;
            stageData.deadEnemyLocalY[i] = deadEnemy.localY;
        }

        // スコアイベント
        stageData.scoreEventUnitTotalHp = _data.ScoreEventUnitTotalHp;
        var scoreEventList = _data.scoreEventDataList;
        // Seven parallel arrays each get one slot per entry of scoreEventDataList. Six are int and
        // the piece operation time is float. An event at list position i is spread over slot i of
        // every array, and all seven have the same length, scoreEventNum.
        int scoreEventNum = scoreEventList.Count;
        stageData.scoreEventDataOverKillPoint = new int[scoreEventNum];
        stageData.scoreEventDataOverKillEnemyHp = new int[scoreEventNum];
        stageData.scoreEventDataTurnNum = new int[scoreEventNum];
        stageData.scoreEventDataDamagePoint = new int[scoreEventNum];
        stageData.scoreEventDataComboNum = new int[scoreEventNum];
        stageData.scoreEventDataPieceMoveCount = new int[scoreEventNum];
        stageData.scoreEventDataPieceOperationTime = new float[scoreEventNum];
        for (int i = 0; i < scoreEventNum; i++)
        {
            var scoreEvent = scoreEventList[i];
            stageData.scoreEventDataOverKillPoint[i] = scoreEvent.overKillPoint;
            stageData.scoreEventDataOverKillEnemyHp[i] = scoreEvent.overKillEnemyHp;
            stageData.scoreEventDataTurnNum[i] = scoreEvent.turnNum;
            stageData.scoreEventDataDamagePoint[i] = scoreEvent.damagePoint;
            stageData.scoreEventDataComboNum[i] = scoreEvent.comboNum;
            stageData.scoreEventDataPieceMoveCount[i] = scoreEvent.pieceMoveCount;
            stageData.scoreEventDataPieceOperationTime[i] = scoreEvent.pieceOperationTime;
        }

        stageData.scoreUnitTotalDamage = _data.ScoreUnitTotalDamage;

        // バトルスコア
        stageData.scoreBreakCoreCount = new int[_data.m_ScoreBreakCoreCount.Length];
        for (int i = 0; i < stageData.scoreBreakCoreCount.Length; i++)
        {
            stageData.scoreBreakCoreCount[i] = _data.m_ScoreBreakCoreCount[i];
        }
        stageData.scorePieceStatusGuard = new int[_data.m_ScorePieceStatusGuard.Length];
        for (int i = 0; i < stageData.scorePieceStatusGuard.Length; i++)
        {
            stageData.scorePieceStatusGuard[i] = _data.m_ScorePieceStatusGuard[i];
        }
        stageData.scorePieceStatusRefresh = new int[_data.m_ScorePieceStatusRefresh.Length];
        for (int i = 0; i < stageData.scorePieceStatusRefresh.Length; i++)
        {
            stageData.scorePieceStatusRefresh[i] = _data.m_ScorePieceStatusRefresh[i];
        }

        stageData.coreLvParamMaxHp = _data.CoreLvParamMaxHp;
        stageData.coreLvParamMaxAtk = _data.CoreLvParamMaxAtk;
        // StageWeather is cast to int before storing. The snapshot structs likewise hold unit
        // state, tribe, piece type, condition type, sealed attribute type and break state as ints,
        // so they contain only ints, bools, floats and arrays. Anything that restores from them
        // has to cast back to the matching enum.
        stageData.stageWeather = (int)_data.StageWeather;
        stageData.stageWeatherLv = _data.StageWeatherLv;
        stageData.gimmickTurnLimitCount = _data.GimmickTurnLimitCount;
        stageData.stageSaveStartBossHp = _data.StageSaveStartBossHp;

        // 装備関連
        var battlePlayer = _data.BattlePlayer;
        stageData.playerWeaponCallLot = new int[battlePlayer.m_weaponCallLot.Length];
        for (int i = 0; i < stageData.playerWeaponCallLot.Length; i++)
        {
            stageData.playerWeaponCallLot[i] = battlePlayer.m_weaponCallLot[i];
        }
        stageData.playerAbilityPartyTribeCallLot = new int[battlePlayer.m_abilityPartyTribeCallLot.Length];
        for (int i = 0; i < stageData.playerAbilityPartyTribeCallLot.Length; i++)
        {
            stageData.playerAbilityPartyTribeCallLot[i] = battlePlayer.m_abilityPartyTribeCallLot[i];
        }
        stageData.playExtraEpisodeMonsterCategoryId = _data.PlayExtraEpisodeMonsterCategoryId;

        // 武器情報
        var pieceStatusGuard = _data.WeaponFieldEffectPieceStatusGuard;
        stageData.weaponFieldEffectPieceStatusGuardAttribute = pieceStatusGuard.attribute;
        stageData.weaponFieldEffectPieceStatusGuardTurn = pieceStatusGuard.turn;
        var boardRefreshInfo = battlePlayer.WeaponBoardRefreshInfo;
        stageData.weaponBoardRefreshInfoAttribute = boardRefreshInfo.attribute;
        stageData.weaponBoardRefreshInfoBorderNum = boardRefreshInfo.borderNum;
        stageData.weaponBoardRefreshInfoReserveNum = boardRefreshInfo.reserveNum;
        stageData.weaponBoardRefreshInfoTurn = boardRefreshInfo.turn;

        // ギルドレイド
        stageData.guildRaidTurn = _data.GuildRaidTurn;
        stageData.guildRaidDamage = _data.GuildRaidDamage;
        stageData.guildRaidServerHistoryId = _data.GuildRaidServerHistoryId;
        stageData.guildRaidSendHistoryNum = _data.GuildRaidSendHistoryNum;
        stageData.guildRaidJoinNum = _data.GuildRaidJoinNum;
        // Guild raid history entries are flattened into two parallel arrays, turn and damage, both
        // sized by the history list's Count. Entry i of the list maps to slot i of both.
        var guildRaidHistoryList = _data.m_guildRaidHistoryList;
        stageData.guildRaidHistoryListTurn = new int[guildRaidHistoryList.Count];
        stageData.guildRaidHistoryListDamage = new int[guildRaidHistoryList.Count];
        for (int i = 0; i < guildRaidHistoryList.Count; i++)
        {
            var history = guildRaidHistoryList[i];
            stageData.guildRaidHistoryListTurn[i] = history.turn;
            stageData.guildRaidHistoryListDamage[i] = history.damage;
        }

        stageData.playerAbilityRockReduceNum = battlePlayer.abilityRockReduceNum;

        // ステージミッション
        stageData.floorMissionComboNumMax = _data.FloorMissionComboNumMax;
        stageData.floorMissionNoDropComboNumMax = _data.FloorMissionNoDropComboNumMax;
        stageData.floorMissionTurnNum = _data.FloorMissionTurnNum;
        stageData.floorMissionMaxDamage = _data.FloorMissionMaxDamage;
        // FloorMissionBreakCoreCount is an array, sized through Length, unlike the list-based
        // sources around it. It is copied element by element so the snapshot does not share the
        // live array.
        stageData.floorMissionBreakCoreCount = new int[_data.FloorMissionBreakCoreCount.Length];
        for (int i = 0; i < stageData.floorMissionBreakCoreCount.Length; i++)
        {
            stageData.floorMissionBreakCoreCount[i] = _data.FloorMissionBreakCoreCount[i];
        }
        stageData.floorMissionPoint = _data.FloorMissionPoint;
        // Each floor-mission success entry gives its mission1 and mission2 flags to the same index
        // of two bool arrays, so both arrays always have the list's length.
        var missionSuccessList = _data.FloorMissionSuccessInfoList;
        stageData.floorMission1SuccessInfo = new bool[missionSuccessList.Count];
        stageData.floorMission2SuccessInfo = new bool[missionSuccessList.Count];
        for (int i = 0; i < missionSuccessList.Count; i++)
        {
            var missionSuccess = missionSuccessList[i];
            stageData.floorMission1SuccessInfo[i] = missionSuccess.mission1;
            stageData.floorMission2SuccessInfo[i] = missionSuccess.mission2;
        }

        // ブレイクチャンス
        stageData.breakChanceMode = _data.BreakChanceMode;
        stageData.breakChancePieceCallAttribute = _data.BreakChancePieceCallAttribute;
        // The board state kept for break chance is flattened per entry into three parallel int
        // arrays: piece X, piece Y and piece type. Entry i of BreakChanceBeforeBoardInfoList lands
        // in slot i of all three.
        var beforeBoardList = _data.BreakChanceBeforeBoardInfoList;
        stageData.breakChanceBeforeBoardInfoPieceX = new int[beforeBoardList.Count];
        stageData.breakChanceBeforeBoardInfoPieceY = new int[beforeBoardList.Count];
        stageData.breakChanceBeforeBoardInfoPieceType = new int[beforeBoardList.Count];
        for (int i = 0; i < beforeBoardList.Count; i++)
        {
            var beforeBoard = beforeBoardList[i];
            stageData.breakChanceBeforeBoardInfoPieceX[i] = beforeBoard.pieceX;
            stageData.breakChanceBeforeBoardInfoPieceY[i] = beforeBoard.pieceY;
            stageData.breakChanceBeforeBoardInfoPieceType[i] = beforeBoard.pieceType;
        }

        stageData.floorBoardGimmickTurn = _data.FloorBoardGimmickTurn;

        // コラボイベント
        stageData.collaboScoreMaxCombo = _data.MaxComboNum;
        stageData.collaboScoreNum = new int[_data.CollaboScoreNum.Length];
        for (int i = 0; i < stageData.collaboScoreNum.Length; i++)
        {
            stageData.collaboScoreNum[i] = _data.CollaboScoreNum[i];
        }

        // Only the point and num members of SkillWorldOfProsperityTurn are kept, each in its own
        // scalar field.
        var worldOfProsperityTurn = _data.SkillWorldOfProsperityTurn;
        stageData.skillWorldOfProsperityTurnPoint = worldOfProsperityTurn.point;
        stageData.skillWorldOfProsperityTurnNum = worldOfProsperityTurn.num;
        // stageData is added only after every member is filled. STAGE_SAVE_DATA is a struct, so
        // Add stores a boxed copy. Later writes to the stageData field do not change the
        // dictionary entry, though the copy shares array references with the field until the next
        // save allocates new arrays.
        saveData.Add("stageData", stageData);

        // イベントバトル情報
        eventData.eventSkillPatternSkillIdList = new int[_data.eventSkillPatternSkillIdList.Count];
        for (int i = 0; i < eventData.eventSkillPatternSkillIdList.Length; i++)
        {
            eventData.eventSkillPatternSkillIdList[i] = _data.eventSkillPatternSkillIdList[i];
        }
        eventData.skillEventBonusPoint = _data.skillEventBonusPoint;
        saveData.Add("eventData", eventData);

        // パズル盤面情報
        int puzzleLineNum = 6;
        int puzzleColumnNum = 5;
        puzzleData = new PUZZLE_SAVE_DATA[puzzleLineNum][];
        for (int line = 0; line < puzzleLineNum; line++)
        {
            puzzleData[line] = new PUZZLE_SAVE_DATA[puzzleColumnNum];
            for (int column = 0; column < puzzleColumnNum; column++)
            {
                // Each cell merges two sources. PzlMas[line][column] gives the cell's gimmick and
                // board data and an index, pzl, into the _data.Pzl collection, which gives the
                // piece's own state. Example: a cell at [2][3] whose pzl is 14 takes gimmick and
                // board fields from that cell and core, condition and freeze fields from Pzl[14].
                var mas = _data.PzlMas[line][column];
                int puzzleIndex = mas.pzl;
                PUZZLE_SAVE_DATA puzzle = new PUZZLE_SAVE_DATA();

                // The piece index itself is also stored. Restoring a cell can therefore reconnect
                // it to a piece slot as well as rebuild the piece's fields from the copy.
                puzzle.puzzleIndex = puzzleIndex;
                puzzle.gimmickType = mas.gimmickType;
                puzzle.gimmickValue = mas.gimmickValue;
                puzzle.gimmickSubValue = mas.gimmickSubValue;
                puzzle.gimmickUserId = mas.gimmickUserId;
                puzzle.gimmickPlayerCreate = mas.gimmickPlayerCreate;
                puzzle.boardType = mas.boardType;
                puzzle.boardUserId = mas.boardUserId;
                // Board parameters are split into two parallel arrays, turn and point, each sized
                // by boardParam.Count. Entry i becomes slot i of both, and a cell with no
                // parameters gets two zero-length arrays.
                puzzle.boardTurn = new int[mas.boardParam.Count];
                puzzle.boardPoint = new int[mas.boardParam.Count];
                for (int i = 0; i < mas.boardParam.Count; i++)
                {
                    puzzle.boardTurn[i] = mas.boardParam[i].turn;
                    puzzle.boardPoint[i] = mas.boardParam[i].point;
                }

                var pzl = _data.Pzl[puzzleIndex];
                // Piece type, condition type and sealed attribute type are enums cast to int. The
                // other piece values are copied as they are.
                puzzle.type = (int)pzl.type;
                puzzle.conditionType = (int)pzl.conditionType;
                puzzle.conditionPoint = pzl.conditionPoint;
                puzzle.conditionTurn = pzl.conditionTurn;
                puzzle.coreEnemyId = pzl.coreEnemyId;
                puzzle.coreLife = pzl.coreLife;
                puzzle.coreLifeMax = pzl.coreLifeMax;
                puzzle.corePoint = pzl.corePoint;
                puzzle.coreAttribute = pzl.coreAttribute;
                puzzle.coreSealedAttributeType = (int)pzl.coreSealedAttributeType;
                puzzle.coreChangeAttributeBaseType = pzl.coreChangeAttributeBaseType;
                puzzle.coreChangeAttributeType = pzl.coreChangeAttributeType;
                puzzle.coreFirstFlag = pzl.coreFirstFlag;
                puzzle.corePlayerFlag = pzl.corePlayerFlag;
                puzzle.freezeUserId = pzl.m_freezeUserId;
                puzzle.freezeAttribute = pzl.m_freezeAttribute;
                puzzle.stateDarkness = pzl.stateDarkness;
                // The floor board gimmick record on the piece is flattened into six scalar fields.
                // val and subVal become the Value and SubValue fields.
                puzzle.floorBoardGimmickInfoType = pzl.m_floorBoardGimmickInfo.type;
                puzzle.floorBoardGimmickInfoTurn = pzl.m_floorBoardGimmickInfo.turn;
                puzzle.floorBoardGimmickInfoMaxTurn = pzl.m_floorBoardGimmickInfo.maxTurn;
                puzzle.floorBoardGimmickInfoResultAttribute = pzl.m_floorBoardGimmickInfo.resultAttribute;
                puzzle.floorBoardGimmickInfoValue = pzl.m_floorBoardGimmickInfo.val;
                puzzle.floorBoardGimmickInfoSubValue = pzl.m_floorBoardGimmickInfo.subVal;
                puzzle.selectMoveFlag = pzl.m_selectMoveFlag;

                // PUZZLE_SAVE_DATA is a struct, so this assignment copies the finished value into
                // the row array. Later changes to the local variable would not reach puzzleData.
                puzzleData[line][column] = puzzle;
            }
        }
        // The jagged array is stored by reference. The next save assigns a new array to puzzleData
        // instead of reusing this one, so the object in the dictionary is not altered by later
        // saves.
        saveData.Add("puzzleData", puzzleData);

        // プレイヤーユニット情報
        unitData = new UNIT_SAVE_DATA[_data.UnitData.Length];
        for (int i = 0; i < unitData.Length; i++)
        {
            var unit = _data.UnitData[i];
            // Most unit values come from skillData. State, HP, recovery, damage totals,
            // transformation, bind turn and score max damage come from the unit itself. The
            // weapon-skill values come from method calls on equipWeaponData.
            var skill = unit.skillData;
            UNIT_SAVE_DATA save = new UNIT_SAVE_DATA();

            save.state = (int)unit.state;
            save.unitHp = unit.unitHp;
            save.unitTurnRecover = unit.unitTurnRecover;
            save.unitTotalDamage = unit.unitTotalDamage;
            save.actionSkillUseNum = unit.actionSkillUseNum;
            save.actionSkillEventNum = unit.actionSkillEventNum;
            save.limitLowerHp = unit.limitLowerHp;
            save.deadTurnCount = unit.deadTurnCount;
            save.extraPlayerBuffAttack = skill.extraPlayerBuffAttack;
            save.changeMonsterId = unit.changeMonsterId;
            save.changeMonsterSimple = unit.changeMonsterSimple;
            save.changeTribe = (int)unit.changeTribe;
            save.bindTurn = unit.bindTurn;

            // 覚醒アビリティ
            save.arousalAbilityLearn = skill.arousalAbilityLearn;
            save.arousalAbilityStepLog = skill.arousalAbilityStepLog;
            save.arousalAbilityEventSkillId = skill.arousalAbilityEventSkillId;
            save.arousalAbilityEventTurn = skill.arousalAbilityEventTurn;
            save.arousalAbilityEventSuccess = skill.arousalAbilityEventSuccess;

            // アビリティスキル
            save.abilityUseRevive = skill.abilityUseRevive;
            // abilityUseCount keeps one use count per ability, by position. Slot j pairs with
            // abilityList[j] as it was ordered at save time.
            save.abilityUseCount = new int[skill.abilityList.Count];
            for (int j = 0; j < skill.abilityList.Count; j++)
            {
                save.abilityUseCount[j] = skill.abilityList[j].abilityUseCount;
            }
            save.actionParamUpAtk = skill.actionParamUpAtk;
            save.actionParamUpBaseAtk = skill.actionParamUpBaseAtk;
            save.actionParamUpAtkSkillSealed = skill.actionParamUpAtkSkillSealed;
            save.actionParamUpChangeMonster = skill.actionParamUpChangeMonster;
            save.actionParamDownAtk = skill.actionParamDownAtk;
            // Turn-limited effects are stored as two scalars, the effect's point and its turn
            // member, in fields ending in TurnPoint and TurnNum. The same pairing recurs below for
            // several turn-based buffs with Turn and TurnPoint fields.
            save.actionParamDownAtkTurnPoint = skill.actionParamDownAtkTurn.point;
            save.actionParamDownAtkTurnNum = skill.actionParamDownAtkTurn.turn;
            save.actionParamAtkWeakening = skill.actionParamAtkWeakening;
            save.actionParamUpDef = skill.actionParamUpDef;
            save.actionParamUpFixedDef = skill.actionParamUpFixedDef;
            save.actionParamUpBaseDef = skill.actionParamUpBaseDef;
            save.actionParamUpDefAttackAll = skill.actionParamUpDefAttackAll;
            save.actionParamUpDamageReverse = skill.actionParamUpDamageReverse;
            save.actionParamParry = skill.actionParamParry;
            save.actionParamSkillUsedParry = skill.actionParamSkillUsedParry;
            save.actionParamContinueAttackNumUp = skill.actionParamContinueAttackNumUp;
            save.actionSkillContinueId = skill.actionSkillContinueId;
            save.actionSkillContinueNum = skill.actionSkillContinueNum;
            save.actionSkillPatienceNum = skill.actionSkillPatienceNum;
            save.actionSKillChargePoint = skill.actionSKillChargePoint;
            save.actionSkillSealedTurn = skill.actionSkillSealedTurn;
            save.actionSkillTargetedTurn = skill.actionSkillTargetedTurn;
            save.actionParamParryNum = skill.actionParamParryNum;
            save.actionParamStatusUpAtkSkillSealed = skill.actionParamStatusUpAtkSkillSealed;
            save.actionBeforeTurnSkillSelect = skill.actionBeforeTurnSkillSelect;
            save.actionSKillSinEngraved = skill.actionSKillSinEngraved;
            save.actionSkillPermanentSkillSealed = skill.actionSkillPermanentSkillSealed;
            save.floorBoardGimmickParamUpAtk = skill.floorBoardGimmickParamUpAtk;
            save.floorBoardGimmickParamDownAtk = skill.floorBoardGimmickParamDownAtk;
            save.abilitySkillLvInfoLv = skill.abilitySkillLvInfo.lv;
            save.abilityAttackHalf = skill.abilityAttackHalf;
            save.actionParamUpDefAttackAllTurn = skill.actionParamUpDefAttackAllTurn.turn;
            save.actionParamUpDefAttackAllTurnPoint = skill.actionParamUpDefAttackAllTurn.point;
            save.actionParamUpWeaponAttackUpTurn = skill.actionParamUpWeaponAttackUpTurn.turn;
            save.actionParamUpWeaponAttackUpTurnPoint = skill.actionParamUpWeaponAttackUpTurn.point;
            save.actionSkillRegenerationGrantTurn = skill.actionSkillRegenerationGrantTurn.turn;
            save.actionSkillRegenerationGrantTurnPoint = skill.actionSkillRegenerationGrantTurn.point;

            // 特定属性ガード
            var attributeGuardList = skill.actionSkillTargetAttributeGuardTurn;
            save.actionSkillTargetAttributeGuardTurn = new int[attributeGuardList.Count];
            save.actionSkillTargetAttributeGuardTurnPoint = new int[attributeGuardList.Count];
            save.actionSkillTargetAttributeGuardTurnAttribute = new int[attributeGuardList.Count];
            for (int j = 0; j < attributeGuardList.Count; j++)
            {
                save.actionSkillTargetAttributeGuardTurn[j] = attributeGuardList[j].turn;
                save.actionSkillTargetAttributeGuardTurnPoint[j] = attributeGuardList[j].point;
                save.actionSkillTargetAttributeGuardTurnAttribute[j] = attributeGuardList[j].attribute;
            }

            // アクションスキル
            var actionSkillList = skill.actionSkillList;
            // Five parallel arrays get one slot per entry of actionSkillList. Slot j in each
            // describes actionSkillList[j]: remaining count, limit, use count, activated count and
            // damage-up use count.
            save.actionSkillRestNum = new int[actionSkillList.Count];
            save.actionSkillLimit = new int[actionSkillList.Count];
            save.actionSkillUseCount = new int[actionSkillList.Count];
            save.actionSkillActivatedCount = new int[actionSkillList.Count];
            save.actionSKillDamageUpUseCount = new int[actionSkillList.Count];
            for (int j = 0; j < actionSkillList.Count; j++)
            {
                var actionSkill = actionSkillList[j];
                save.actionSkillRestNum[j] = actionSkill.actionSkillRestNum;
                // The limit flag is a bool on the skill but is stored as an int. A limited skill
                // becomes 1 and any other becomes 0, so reading it back means treating nonzero as
                // true.
                save.actionSkillLimit[j] = actionSkill.actionSkillLimit ? 1 : 0;
                save.actionSkillUseCount[j] = actionSkill.actionSkillUseCount;
                save.actionSkillActivatedCount[j] = actionSkill.actionSkillActivatedCount;
                save.actionSKillDamageUpUseCount[j] = actionSkill.actionSKillDamageUpUseCount;
            }

            // エンチャントスキル
            var attributeEnchantList = skill.attributeEnchant;
            // Attribute enchantments are split into parallel type and turn arrays. The source's
            // attribute member becomes attributeEnchantType at the same index as its turn.
            save.attributeEnchantType = new int[attributeEnchantList.Count];
            save.attributeEnchantTurn = new int[attributeEnchantList.Count];
            for (int j = 0; j < attributeEnchantList.Count; j++)
            {
                save.attributeEnchantType[j] = attributeEnchantList[j].attribute;
                save.attributeEnchantTurn[j] = attributeEnchantList[j].turn;
            }

            // チャージスキル
            var chargeData = skill.actionSkillChargeData;
            // Charge state is four scalars from actionSkillChargeData. skillSelect becomes
            // chargeSkillSelect, and addPieceNum becomes chargeAddPieceNum.
            save.chargeFlag = chargeData.chargeFlag;
            save.chargeTurn = chargeData.chargeTurn;
            save.chargeSkillSelect = chargeData.skillSelect;
            save.chargeAddPieceNum = chargeData.addPieceNum;

            // ダンス効果スキル
            var danceData = skill.actionSkillDanceData;
            // Dance state is five scalars taken from actionSkillDanceData under the same member
            // names with a dance prefix.
            save.danceFlag = danceData.danceFlag;
            save.danceType = danceData.danceType;
            save.dancePoint = danceData.dancePoint;
            save.danceTargetRand = danceData.danceTargetRand;
            save.danceAttribute = danceData.danceAttribute;

            save.pieceGuardPoint = skill.pieceGuard.point;
            save.pieceGuardTurn = skill.pieceGuard.turn;
            save.actionSkillDamageTargetTurn = skill.actionSkillDamageTargetTurn;
            save.actionSkillTurnEndMagicSkillIndex = skill.actionSkillTurnEndMagic.skillIndex;
            save.actionSkillTurnEndMagicPoint = skill.actionSkillTurnEndMagic.point;
            save.actionSkillTurnEndMagicOptionPoint = skill.actionSkillTurnEndMagic.optionPoint;
            save.actionSkillAttackSkillGroupUpFlag = skill.actionSkillAttackSkillGroupUp.flag;
            save.actionSkillAttackSkillGroupUpGroupId = skill.actionSkillAttackSkillGroupUp.groupId;
            save.actionSkillAttackSkillGroupUpPoint = skill.actionSkillAttackSkillGroupUp.point;
            save.actionSKillFixingBarrierFixingPoint = skill.actionSKillFixingBarrier.fixingPoint;
            save.actionSKillFixingBarrierDefPoint = skill.actionSKillFixingBarrier.defPoint;
            save.actionSKillChangeTribeTurnTribe = skill.actionSKillChangeTribeTurn.tribe;
            save.actionSKillChangeTribeTurnNum = skill.actionSKillChangeTribeTurn.num;
            save.actionSKillChangeTribeCountTribe = skill.actionSKillChangeTribeCount.tribe;
            save.actionSKillChangeTribeCountNum = skill.actionSKillChangeTribeCount.num;
            // The two score max-damage values come from the unit, not from skillData, unlike the
            // skill counters around them.
            save.scoreMaxDamageValue = unit.scoreMaxDamageValue;
            save.scoreMaxDamageSkillId = unit.scoreMaxDamageSkillId;
            save.actionSkillCoreDamageNum = skill.actionSkillCoreDamageNum;
            save.actionSkillPieceGuardNum = skill.actionSkillPieceGuardNum;
            save.actionSkillPieceRefreshNum = skill.actionSkillPieceRefreshNum;

            // メタモルフォーゼスキル
            save.actionSkillMetamorphoseMonsterId = skill.actionSkillMetamorphoseMonsterId;
            // The metamorphose skill ID list is copied element by element at its current Count,
            // next to the scalar monster ID stored just above.
            save.actionSkillMetamorphoseSkillIdList = new int[skill.actionSkillMetamorphoseSkillIdList.Count];
            for (int j = 0; j < save.actionSkillMetamorphoseSkillIdList.Length; j++)
            {
                save.actionSkillMetamorphoseSkillIdList[j] = skill.actionSkillMetamorphoseSkillIdList[j];
            }

            save.actionSkillParamAtkUpTurn = skill.actionSkillParamAtkUpTurn.turn;
            save.actionSkillParamAtkUpTurnPoint = skill.actionSkillParamAtkUpTurn.point;
            save.actionSkillParamDefUpTurn = skill.actionSkillParamDefUpTurn.turn;
            save.actionSkillParamDefUpTurnPoint = skill.actionSkillParamDefUpTurn.point;
            // The AtkUpNum and DefUpNum records are stored like the Turn variants above them. The
            // record's turn member goes into the unsuffixed field and its point member into the
            // Point field.
            save.actionSkillParamAtkUpNum = skill.actionSkillParamAtkUpNum.turn;
            save.actionSkillParamAtkUpNumPoint = skill.actionSkillParamAtkUpNum.point;
            save.actionSkillParamDefUpNum = skill.actionSkillParamDefUpNum.turn;
            save.actionSkillParamDefUpNumPoint = skill.actionSkillParamDefUpNum.point;
            save.destructPowerUpTurn = skill.destructPowerUp.turn;
            save.destructPowerUpPoint = skill.destructPowerUp.point;

            // 連鎖ガード特性
            save.attributeProtection = new int[skill.attributeProtectionList.Count];
            for (int j = 0; j < save.attributeProtection.Length; j++)
            {
                save.attributeProtection[j] = skill.attributeProtectionList[j];
            }
            save.tribeProtection = new int[skill.tribeProtectionList.Count];
            for (int j = 0; j < save.tribeProtection.Length; j++)
            {
                save.tribeProtection[j] = skill.tribeProtectionList[j];
            }
            var genderProtectionList = skill.genderTurnProtectionList;
            save.genderTurnProtectionTargetType = new int[genderProtectionList.Count];
            save.genderTurnProtectionTurn = new int[genderProtectionList.Count];
            for (int j = 0; j < genderProtectionList.Count; j++)
            {
                save.genderTurnProtectionTargetType[j] = genderProtectionList[j].targetType;
                save.genderTurnProtectionTurn[j] = genderProtectionList[j].turn;
            }

            save.skillTurnParryTurn = skill.skillTurnParry.turn;
            save.skillTurnParryPoint = skill.skillTurnParry.point;
            save.actionSkillNormalAttackUpTurn = skill.actionSkillNormalAttackUp.turn;
            save.actionSkillNormalAttackUpPoint = skill.actionSkillNormalAttackUp.point;
            save.actionSkillSkillAttackUpTurn = skill.actionSkillSkillAttackUp.turn;
            save.actionSkillSkillAttackUpPoint = skill.actionSkillSkillAttackUp.point;
            save.actionSkillTargetSkillAttackUpTurn = skill.actionSkillTargetSkillAttackUp.turn;
            save.actionSkillTargetSkillAttackUpPoint = skill.actionSkillTargetSkillAttackUp.point;
            save.actionSkillTargetSkillAttackUpSkillId = skill.actionSkillTargetSkillAttackUp.attribute;
            save.actionSkillSkillAttackUpCharge = skill.actionSkillSkillAttackUpCharge;
            save.abilityDamageProtection = skill.abilityDamageProtection;
            save.abilitySingleAttackParryNum = skill.abilitySingleAttackParryNum;
            save.abilityGrantInvincibleTurn = skill.abilityGrantInvincible.turn;
            save.abilityGrantInvinciblePoint = skill.abilityGrantInvincible.point;
            // The invincibility grant's optionValue member is stored in the MonsterId field. The
            // other two members keep their turn and point names.
            save.abilityGrantInvincibleMonsterId = skill.abilityGrantInvincible.optionValue;
            save.abilityInvincibleTurn = skill.abilityInvincibleTurn;
            save.abilityInvincibleChangeMonsterId = skill.abilityInvincibleChangeMonsterId;

            // 武器スキル
            save.weaponSkillDamageUpAttackPoint = skill.weaponSkillDamageUp.attackPoint;
            save.weaponSkillDamageUpReceivePoint = skill.weaponSkillDamageUp.receivePoint;
            save.weaponSkillFixingGuardTurn = skill.weaponSkillFixingGuard.turn;
            save.weaponSkillFixingGuardPoint = skill.weaponSkillFixingGuard.point;
            save.weaponEveryTurnAtkUpAdd = skill.weaponEveryTurnAtkUp.add;
            save.weaponEveryTurnAtkUpAttack = skill.weaponEveryTurnAtkUp.attack;
            save.weaponEveryTurnAtkUpMax = skill.weaponEveryTurnAtkUp.max;
            save.weaponSkillGrantHpDrainPoint = skill.weaponSkillGrantHpDrain.point;
            save.weaponSkillGrantHpDrainTurn = skill.weaponSkillGrantHpDrain.turn;
            save.weaponSkillCoefficientBadAddPoint = skill.weaponSkillCoefficientBadAddPoint;
            // Weapon-skill state is read through five calls on equipWeaponData rather than field
            // access. The values stored are whatever those calls return at the moment of saving.
            save.weaponSkillRestNum = unit.equipWeaponData.getEquipSkillRestNum();
            save.weaponSkillChargeTurn = unit.equipWeaponData.getEquipNowSkillChargeTurn();
            save.weaponSkillChargeTurnReduceFlg = unit.equipWeaponData.checkEquipSkillChargeTurnReduceFlag();
            save.weaponSkillLimit = unit.equipWeaponData.checkEquipSkillLimit();
            save.weaponSkillUseNum = unit.equipWeaponData.getEquipSkillUseNum();

            save.attackAnimationId = skill.attackAnimationId;
            save.sealedSkillRelease = skill.sealedSkillRelease;

            // UNIT_SAVE_DATA is a struct, so this copies the filled local into the array slot.
            // Each loop pass starts from a new zeroed struct.
            unitData[i] = save;
        }
        // The finished unit array is added by reference after every slot is filled. loadSaveData
        // accepts it back either as this typed array or as a generic sequence of boxed structs.
        saveData.Add("unitData", unitData);

        // 敵情報
        enemyData = new ENEMY_SAVE_DATA[_data.EnemyList.Count];
        for (int i = 0; i < enemyData.Length; i++)
        {
            var enemy = _data.EnemyList[i];
            ENEMY_SAVE_DATA save = new ENEMY_SAVE_DATA();

            // Identity, HP, timing and AI-priority values are copied one to one. The old-prefixed
            // fields keep the last targeting range and options stored on the enemy.
            save.id = enemy.id;
            save.positionId = enemy.positionId;
            save.hp = enemy.hp;
            save.bossStartHp = enemy.bossStartHp;
            save.attackTurn = enemy.attackTurn;
            save.attackTurnDelayCount = enemy.attackTurnDelayCount;
            save.escapeTurn = enemy.escapeTurn;
            save.aiBeforeTurnDamage = enemy.aiBeforeTurnDamage;
            save.attackTarget = enemy.attackTarget;
            save.reviveFlag = enemy.reviveFlag;
            save.callFlag = enemy.callFlag;
            save.actionTurnFlag = enemy.actionTurnFlag;
            save.aiTurnPriority = enemy.aiTurnPriority;
            save.aiCounterPriority = enemy.aiCounterPriority;
            save.aiFirstPriority = enemy.aiFirstPriority;
            save.aiFirstCounterPriority = enemy.aiFirstCounterPriority;
            save.aiFirstAttackCheck = enemy.aiFirstAttackCheck;
            save.aiContinue = enemy.aiContinue;
            save.aiFinalAction = enemy.aiFinalAction;
            save.oldMaxRange = enemy.oldMaxRange;
            save.oldMinRange = enemy.oldMinRange;
            save.oldOptionType = enemy.oldOptionType;
            save.oldOptionNum = enemy.oldOptionNum;
            save.oldPartyNum = enemy.oldPartyNum;
            save.oldEnemyNum = enemy.oldEnemyNum;
            save.oldTargetMonsterId = enemy.oldTargetMonsterId;
            save.oldTargetMonsterCategoryId = enemy.oldTargetMonsterCategoryId;
            save.oldTargetWorldEnemyId = enemy.oldTargetWorldEnemyId;
            save.oldNotTargetWorldEnemyId = enemy.oldNotTargetWorldEnemyId;

            // AI実行済みデータ
            save.aiActionUsedList = new int[enemy.aiActionUsedList.Count];
            for (int j = 0; j < save.aiActionUsedList.Length; j++)
            {
                save.aiActionUsedList[j] = enemy.aiActionUsedList[j];
            }

            // 自己バフ効果
            save.attackUpPoint = new int[enemy.attackUp.Count];
            save.attackUpTurn = new int[enemy.attackUp.Count];
            save.attackUpAttribute = new int[enemy.attackUp.Count];
            save.attackUpTribe = new int[enemy.attackUp.Count];
            for (int j = 0; j < enemy.attackUp.Count; j++)
            {
                save.attackUpPoint[j] = enemy.attackUp[j].point;
                save.attackUpTurn[j] = enemy.attackUp[j].turn;
                save.attackUpAttribute[j] = enemy.attackUp[j].attribute;
                save.attackUpTribe[j] = enemy.attackUp[j].tribe;
            }

            save.defenseUpPoint = new int[enemy.defenseUp.Count];
            save.defenseUpTurn = new int[enemy.defenseUp.Count];
            save.defenseUpAttribute = new int[enemy.defenseUp.Count];
            save.defenseUpTribe = new int[enemy.defenseUp.Count];
            for (int j = 0; j < enemy.defenseUp.Count; j++)
            {
                save.defenseUpPoint[j] = enemy.defenseUp[j].point;
                save.defenseUpTurn[j] = enemy.defenseUp[j].turn;
                save.defenseUpAttribute[j] = enemy.defenseUp[j].attribute;
                save.defenseUpTribe[j] = enemy.defenseUp[j].tribe;
            }

            save.defenseFixingUpPoint = new int[enemy.defenseFixingUp.Count];
            save.defenseFixingUpTurn = new int[enemy.defenseFixingUp.Count];
            for (int j = 0; j < enemy.defenseFixingUp.Count; j++)
            {
                save.defenseFixingUpPoint[j] = enemy.defenseFixingUp[j].point;
                save.defenseFixingUpTurn[j] = enemy.defenseFixingUp[j].turn;
            }

            save.damageUpPoint = new int[enemy.damageUp.Count];
            save.damageUpTurn = new int[enemy.damageUp.Count];
            save.damageUpAttribute = new int[enemy.damageUp.Count];
            save.damageUpTribe = new int[enemy.damageUp.Count];
            for (int j = 0; j < enemy.damageUp.Count; j++)
            {
                save.damageUpPoint[j] = enemy.damageUp[j].point;
                save.damageUpTurn[j] = enemy.damageUp[j].turn;
                save.damageUpAttribute[j] = enemy.damageUp[j].attribute;
                save.damageUpTribe[j] = enemy.damageUp[j].tribe;
            }

            save.countDefenseUpPoint = new int[enemy.countDefenseUp.Count];
            save.countDefenseUpTurn = new int[enemy.countDefenseUp.Count];
            for (int j = 0; j < enemy.countDefenseUp.Count; j++)
            {
                save.countDefenseUpPoint[j] = enemy.countDefenseUp[j].point;
                save.countDefenseUpTurn[j] = enemy.countDefenseUp[j].turn;
            }

            // Count-based attribute and tribe defense buffs each keep three parallel arrays:
            // point, turn and the attribute or tribe, all sized by their own list's Count.
            save.countAttributeDefenseUpPoint = new int[enemy.countAttributeDefenseUp.Count];
            save.countAttributeDefenseUpTurn = new int[enemy.countAttributeDefenseUp.Count];
            save.countAttributeDefenseUpAttribute = new int[enemy.countAttributeDefenseUp.Count];
            for (int j = 0; j < enemy.countAttributeDefenseUp.Count; j++)
            {
                save.countAttributeDefenseUpPoint[j] = enemy.countAttributeDefenseUp[j].point;
                save.countAttributeDefenseUpTurn[j] = enemy.countAttributeDefenseUp[j].turn;
                save.countAttributeDefenseUpAttribute[j] = enemy.countAttributeDefenseUp[j].attribute;
            }

            save.countTribeDefenseUpPoint = new int[enemy.countTribeDefenseUp.Count];
            save.countTribeDefenseUpTurn = new int[enemy.countTribeDefenseUp.Count];
            save.countTribeDefenseUpTribe = new int[enemy.countTribeDefenseUp.Count];
            for (int j = 0; j < enemy.countTribeDefenseUp.Count; j++)
            {
                save.countTribeDefenseUpPoint[j] = enemy.countTribeDefenseUp[j].point;
                save.countTribeDefenseUpTurn[j] = enemy.countTribeDefenseUp[j].turn;
                save.countTribeDefenseUpTribe[j] = enemy.countTribeDefenseUp[j].tribe;
            }

            save.guardComboPoint = new int[enemy.guardCombo.Count];
            save.guardComboTurn = new int[enemy.guardCombo.Count];
            for (int j = 0; j < enemy.guardCombo.Count; j++)
            {
                save.guardComboPoint[j] = enemy.guardCombo[j].point;
                save.guardComboTurn[j] = enemy.guardCombo[j].turn;
            }

            // コンボバリア
            save.comboBarrierPoint = new int[enemy.comboBarrier.Count];
            save.comboBarrierTurn = new int[enemy.comboBarrier.Count];
            save.comboBarrierOptionValue = new int[enemy.comboBarrier.Count];
            for (int j = 0; j < enemy.comboBarrier.Count; j++)
            {
                save.comboBarrierPoint[j] = enemy.comboBarrier[j].point;
                save.comboBarrierTurn[j] = enemy.comboBarrier[j].turn;
                save.comboBarrierOptionValue[j] = enemy.comboBarrier[j].optionValue;
            }

            // 操作妨害効果
            save.meteorDamage = new int[enemy.continueDamage.Count];
            save.meteorTurn = new int[enemy.continueDamage.Count];
            save.meteorAnimationId = new int[enemy.continueDamage.Count];
            save.meteorAttribute = new int[enemy.continueDamage.Count];
            save.meteorTribe = new int[enemy.continueDamage.Count];
            save.meteorGender = new int[enemy.continueDamage.Count];
            for (int j = 0; j < enemy.continueDamage.Count; j++)
            {
                save.meteorDamage[j] = enemy.continueDamage[j].damage;
                save.meteorTurn[j] = enemy.continueDamage[j].turn;
                save.meteorAnimationId[j] = enemy.continueDamage[j].animationId;
                save.meteorAttribute[j] = enemy.continueDamage[j].attribute;
                save.meteorTribe[j] = enemy.continueDamage[j].tribe;
                save.meteorGender[j] = enemy.continueDamage[j].gender;
            }

            // Piece-call effects keep point, turn and attribute at matching indices of three
            // arrays.
            save.pieceCallPoint = new int[enemy.pieceCall.Count];
            save.pieceCallTurn = new int[enemy.pieceCall.Count];
            save.pieceCallAttribute = new int[enemy.pieceCall.Count];
            for (int j = 0; j < enemy.pieceCall.Count; j++)
            {
                save.pieceCallPoint[j] = enemy.pieceCall[j].point;
                save.pieceCallTurn[j] = enemy.pieceCall[j].turn;
                save.pieceCallAttribute[j] = enemy.pieceCall[j].attribute;
            }

            // These three single records become scalar pairs. The attackDownTurn record's point
            // and turn members go to attackDownTurnPoint and attackDownTurnNum, which are separate
            // from the attackDownTurn array filled further down.
            save.attackUpNumPoint = enemy.attackUpNum.point;
            save.attackUpNumTurn = enemy.attackUpNum.turn;
            save.attackDownNumPoint = enemy.attackDownNum.point;
            save.attackDownNumTurn = enemy.attackDownNum.turn;
            save.attackDownTurnPoint = enemy.attackDownTurn.point;
            save.attackDownTurnNum = enemy.attackDownTurn.turn;

            // 猛毒
            save.poisonStatePoint = new int[enemy.poisonState.Count];
            save.poisonStateTurn = new int[enemy.poisonState.Count];
            for (int j = 0; j < enemy.poisonState.Count; j++)
            {
                save.poisonStatePoint[j] = enemy.poisonState[j].damage;
                save.poisonStateTurn[j] = enemy.poisonState[j].turn;
            }

            // Permanent poison, heal protect, burn and turn-end fixed damage are single values,
            // unlike the per-entry poison list above.
            save.poisonPermanentState = enemy.poisonPermanentState;
            save.healProtectStateTurn = enemy.healProtectStateTurn;
            save.burnDamageStateTurn = enemy.burnDamageStateTurn;
            save.turnEndFixationDamage = enemy.turnEndFixationDamage;

            // 相手に対して行ったデバフ
            save.attackDownPoint = new int[enemy.attackDown.Count];
            save.attackDownTurn = new int[enemy.attackDown.Count];
            for (int j = 0; j < enemy.attackDown.Count; j++)
            {
                save.attackDownPoint[j] = enemy.attackDown[j].point;
                save.attackDownTurn[j] = enemy.attackDown[j].turn;
            }

            save.defenseDownPoint = new int[enemy.defenseDown.Count];
            save.defenseDownTurn = new int[enemy.defenseDown.Count];
            for (int j = 0; j < enemy.defenseDown.Count; j++)
            {
                save.defenseDownPoint[j] = enemy.defenseDown[j].point;
                save.defenseDownTurn[j] = enemy.defenseDown[j].turn;
            }

            save.attackWeakeningTurn = enemy.attackWeakeningTurn;
            save.counterTurn = enemy.counterTurn;
            save.counterNum = enemy.counterNum;
            save.changeTribeTurnTribe = enemy.changeTribeTurn.tribe;
            save.changeTribeTurnNum = enemy.changeTribeTurn.num;
            save.actionSKillSinEngraved = enemy.actionSKillSinEngraved;
            save.delayGuardTurn = enemy.delayGuardTurn;
            save.attackGuardTurn = enemy.attackGuardTurn;
            // The m_ prefixed enemy members are copied under names without the prefix.
            save.extraDebuffFlag = enemy.m_extraDebuffFlag;
            save.extraDebuffAtkDownValue = enemy.m_extraDebuffAtkDownValue;
            save.extraDebuffDefDownValue = enemy.m_extraDebuffDefDownValue;
            save.resistDeath = enemy.m_resistDeath;
            save.resistRatioDamage = enemy.m_resistRatioDamage;
            save.immortality = enemy.m_immortality;
            save.counterAttackTurn = enemy.m_counterAttackTurn;

            // 罠ステート
            save.trapStatePoint = new int[enemy.trapState.Count];
            save.trapStateTurn = new int[enemy.trapState.Count];
            for (int j = 0; j < enemy.trapState.Count; j++)
            {
                save.trapStatePoint[j] = enemy.trapState[j].damage;
                save.trapStateTurn[j] = enemy.trapState[j].turn;
            }

            // ブレイク
            save.breakInfoState = (int)enemy.m_breakInfo.state;
            save.breakInfoIndex = enemy.m_breakInfo.index;
            save.breakInfoTurn = enemy.m_breakInfo.turn;
            save.breakInfoPoint = enemy.m_breakInfo.point;
            save.breakInfoCount = enemy.m_breakInfo.count;

            enemyData[i] = save;
        }
        // The enemy array is added last, after every enemy slot is filled, like the unit array.
        saveData.Add("enemyData", enemyData);

        // The storage call comes after every key is in place. LocalQuestMgr receives one
        // dictionary holding the whole battle in a single call.
        LocalQuestMgr.Save_GAME_DATA(saveData);
    }

    /// <summary>
    /// 戦闘データ読み込み
    /// </summary>
    public void loadSaveData()
    {
        // These resets run before any early return. A call that finds no resume request still ends
        // with auto-load flags off, the seed pin cleared and loadCount at zero, so a new battle
        // does not inherit the previous battle's pin.
        useAutoLoad = false;
        interruptionLoad = false;
        replaceSeedFlag = false;
        replaceSeedValue = 0;
        loadCount = 0;

        // Only a pending resume request lets loading continue. The request is cleared straight
        // away, before the auto-save check and before reading any data, so a second call returns
        // early even if this one stops partway.
        if (!GameManager.instance.Resume)
        {
            return;
        }
        GameManager.instance.Resume = false;

        // With auto-save off, the resume request has still been used up, and nothing is read.
        if (!autoSaveFlag)
        {
            return;
        }
        // useAutoLoad is set before the read is attempted. When no data exists it stays true while
        // interruptionLoad stays false, so callers can tell "loading was attempted" apart from
        // "loading finished".
        useAutoLoad = true;

        Dictionary<string, object> loadData = LocalQuestMgr.Load_GAME_DATA();
        // A null result means LocalQuestMgr had nothing stored. The method returns without
        // touching the snapshot fields or the global mode and tutorial state.
        if (loadData == null)
        {
            Debug.Log("セーブデータ無し");
            return;
        }

        // Each required entry is read with the dictionary indexer, so a stored dictionary lacking
        // one of these keys throws. Enum values are unboxed as int first and then cast to their
        // enum types.
        savePoint = (AUTO_SAVE_POINT)(int)loadData["savePoint"];
        GameManager.instance.GameMode = (GameManager.GAME_MODE)(int)loadData["gameMode"];
        TutorialManager.Instance.Sequence = (TutorialManager._SEQ_TUTORIAL)(int)loadData["tutorialSequence"];
        // The stored seed goes into saveSeed, not into replaceSeedValue, and the pin stays
        // cleared. Example: a save that stored 123 restores saveSeed as 123, and the next
        // setSaveData call stores whatever seed it is given unless something sets the pin first.
        saveSeed = (int)loadData["seed"];
        loadCount = (int)loadData["loadCount"];
        // This key exists only in multi-player saves. Without it the field keeps its previous
        // value.
        if (loadData.ContainsKey("multiGuestCostPayment"))
        {
            multiGuestCostPayment = (bool)loadData["multiGuestCostPayment"];
        }

        // eventData and stageData are cast straight back to their struct types, so each stored
        // object must be a boxed instance of that exact struct.
        eventData = (EVENT_SAVE_DATA)loadData["eventData"];

        // ステージ情報
        stageData = (STAGE_SAVE_DATA)loadData["stageData"];
        // The logging from here to the end of the stage block only reports values. It changes no
        // state.
        Debug.Log("stageData.stageNo         = " + stageData.stageNo);
        Debug.Log("stageData.dropUserExp     = " + stageData.dropUserExp);
        Debug.Log("stageData.dropMana        = " + stageData.dropMana);
        Debug.Log("stageData.dropMonsterExp  = " + stageData.dropMonsterExp);
        Debug.Log("stageData.continueCount   = " + stageData.continueCount);
        Debug.Log("stageData.turnCount       = " + stageData.turnCount);
        Debug.Log("stageData.deadCount       = " + stageData.deadCount);
        Debug.Log("stageData.maxDamage       = " + stageData.maxDamage);
        Debug.Log("stageData.battleTotalDamage = " + stageData.battleTotalDamage);
        Debug.Log("stageData.maxCombo        = " + stageData.maxCombo);
        Debug.Log("stageData.autoCount       = " + stageData.autoCount);
        Debug.Log("stageData.totalCombo       = " + stageData.totalCombo);
        Debug.Log("stageData.unitSkillAllFlag = " + stageData.unitSkillAllFlag);
        Debug.Log("stageData.pieceAllDeleteFlag = " + stageData.pieceAllDeleteFlag);
        Debug.Log("stageData.finalWaveTurnCount = " + stageData.finalWaveTurnCount);
        for (int i = 0; i < stageData.floorContinueNum.Length; i++)
        {
            Debug.Log("stageData.floorContinueNum[" + i + "]         = " + stageData.floorContinueNum[i]);
        }
        for (int i = 0; i < stageData.enemyEscapeList.Length; i++)
        {
            Debug.Log("stageData.enemyEscapeList[" + i + "]         = " + stageData.enemyEscapeList[i]);
        }
        // The dead-enemy arrays are null-checked before logging. Stored data that lacks them
        // leaves these fields null, while data written by setSaveData always has them, possibly
        // empty.
        if (stageData.deadEnemyDataIndex != null)
        {
            for (int i = 0; i < stageData.deadEnemyDataIndex.Length; i++)
            {
                Debug.Log("stageData.deadEnemyDataIndex[" + i + "] = " + stageData.deadEnemyDataIndex[i]);
            }
        }
        if (stageData.deadEnemyPositionId != null)
        {
            for (int i = 0; i < stageData.deadEnemyPositionId.Length; i++)
            {
                Debug.Log("stageData.deadEnemyPositionId[" + i + "] = " + stageData.deadEnemyPositionId[i]);
            }
        }
        if (stageData.deadEnemyLocalX != null)
        {
            for (int i = 0; i < stageData.deadEnemyLocalX.Length; i++)
            {
                Debug.Log("stageData.deadEnemyLocalX[" + i + "] = " + stageData.deadEnemyLocalX[i]);
            }
        }
        if (stageData.deadEnemyLocalY != null)
        {
            for (int i = 0; i < stageData.deadEnemyLocalY.Length; i++)
            {
                Debug.Log("stageData.deadEnemyLocalY[" + i + "] = " + stageData.deadEnemyLocalY[i]);
            }
        }

        // パズル盤面情報
        if (loadData["puzzleData"] is PUZZLE_SAVE_DATA[][])
        {
            puzzleData = (PUZZLE_SAVE_DATA[][])loadData["puzzleData"];
        }
        else
        {
            IEnumerable puzzleLines = loadData["puzzleData"] as IEnumerable;
            // The rebuilt grid uses the same 6 by 5 dimensions as the save side. Row and column
            // counters advance with each element read, and each cell object must be a boxed
            // PUZZLE_SAVE_DATA for the cast to succeed.
            int puzzleLineNum = 6;
            int puzzleColumnNum = 5;
            puzzleData = new PUZZLE_SAVE_DATA[puzzleLineNum][];
            int line = 0;
            foreach (object lineObject in puzzleLines)
            {
                IEnumerable puzzleColumns = lineObject as IEnumerable;
                puzzleData[line] = new PUZZLE_SAVE_DATA[puzzleColumnNum];
                int column = 0;
                foreach (object puzzleObject in puzzleColumns)
                {
                    puzzleData[line][column] = (PUZZLE_SAVE_DATA)puzzleObject;
                    column++;
                }
                line++;
            }
        }
        // Logging walks every row by its own length and prints only the piece and core fields of
        // each cell.
        for (int i = 0; i < puzzleData.Length; i++)
        {
            for (int j = 0; j < puzzleData[i].Length; j++)
            {
                string head = "puzzleData[" + i + "][" + j + "]";
                PUZZLE_SAVE_DATA puzzle = puzzleData[i][j];
                Debug.Log(head + ".puzzleIndex    = " + puzzle.puzzleIndex);
                Debug.Log(head + ".type           = " + puzzle.type);
                Debug.Log(head + ".conditionType  = " + puzzle.conditionType);
                Debug.Log(head + ".conditionPoint = " + puzzle.conditionPoint);
                Debug.Log(head + ".conditionTurn  = " + puzzle.conditionTurn);
                Debug.Log(head + ".coreEnemyId    = " + puzzle.coreEnemyId);
                Debug.Log(head + ".coreLife       = " + puzzle.coreLife);
                Debug.Log(head + ".coreLifeMax    = " + puzzle.coreLifeMax);
                Debug.Log(head + ".corePoint      = " + puzzle.corePoint);
                Debug.Log(head + ".coreAttribute  = " + puzzle.coreAttribute);
                Debug.Log(head + ".coreSealedAttributeType     = " + puzzle.coreSealedAttributeType);
                Debug.Log(head + ".coreChangeAttributeBaseType = " + puzzle.coreChangeAttributeBaseType);
                Debug.Log(head + ".coreChangeAttributeType     = " + puzzle.coreChangeAttributeType);
                Debug.Log(head + ".coreFirstFlag  = " + puzzle.coreFirstFlag);
                Debug.Log(head + ".corePlayerFlag = " + puzzle.corePlayerFlag);
            }
        }

        // プレイヤーユニット情報
        if (loadData["unitData"] == null)
        {
            Debug.LogError("no --------------------");
            return;
        }
        // A typed unit array is used directly. Any other value goes through the generic sequence
        // path below.
        if (loadData["unitData"] is UNIT_SAVE_DATA[])
        {
            Debug.Log("okokokokookokokokoko");
            unitData = loadData["unitData"] as UNIT_SAVE_DATA[];
        }
        else
        {
            // The sequence is walked twice: once to count the elements so the array can be sized,
            // and once to copy them. Example: three stored units give a count of 3, then slots 0
            // to 2 are filled in order.
            IEnumerable unitList = loadData["unitData"] as IEnumerable;
            int unitNum = 0;
            foreach (object unitObject in unitList)
            {
                unitNum++;
            }
            unitData = new UNIT_SAVE_DATA[unitNum];
            unitNum = 0;
            foreach (object unitObject in unitList)
            {
                unitData[unitNum] = (UNIT_SAVE_DATA)unitObject;
                unitNum++;
            }
        }
        // Unit logging prints selected scalars and, when present, the per-skill and enchantment
        // arrays. It only reports and changes nothing.
        for (int i = 0; i < unitData.Length; i++)
        {
            string head = "unitData[" + i + "]";
            UNIT_SAVE_DATA unit = unitData[i];
            Debug.Log(head + ".state               = " + unit.state);
            Debug.Log(head + ".unitHp              = " + unit.unitHp);
            Debug.Log(head + ".unitTotalDamage     = " + unit.unitTotalDamage);
            Debug.Log(head + ".actionSkillUseNum   = " + unit.actionSkillUseNum);
            Debug.Log(head + ".actionSkillEventNum = " + unit.actionSkillEventNum);
            Debug.Log(head + ".limitLowerHp        = " + unit.limitLowerHp);
            Debug.Log(head + ".bindTurn            = " + unit.bindTurn);
            Debug.Log(head + ".arousalAbilityLearn = " + unit.arousalAbilityLearn);
            Debug.Log(head + ".arousalAbilityStepLog = " + unit.arousalAbilityStepLog);
            Debug.Log(head + ".actionParamUpAtk    = " + unit.actionParamUpAtk);
            Debug.Log(head + ".actionParamUpBaseAtk= " + unit.actionParamUpBaseAtk);
            Debug.Log(head + ".actionParamUpAtkSkillSealed= " + unit.actionParamUpAtkSkillSealed);
            Debug.Log(head + ".actionParamUpChangeMonster= " + unit.actionParamUpChangeMonster);
            Debug.Log(head + ".actionParamUpDef    = " + unit.actionParamUpDef);
            Debug.Log(head + ".actionParamUpDefAttackAll = " + unit.actionParamUpDefAttackAll);
            Debug.Log(head + ".actionParamParry          = " + unit.actionParamParry);
            Debug.Log(head + ".actionSkillContinueId  = " + unit.actionSkillContinueId);
            Debug.Log(head + ".actionSkillContinueNum = " + unit.actionSkillContinueNum);
            // Each array is null-checked before logging because stored unit data may lack it.
            if (unit.actionSkillRestNum != null)
            {
                for (int j = 0; j < unit.actionSkillRestNum.Length; j++)
                {
                    Debug.Log(head + ".actionSkillRestNum[" + j + "] = " + unit.actionSkillRestNum[j]);
                }
            }
            if (unit.actionSkillLimit != null)
            {
                for (int j = 0; j < unit.actionSkillLimit.Length; j++)
                {
                    Debug.Log(head + ".actionSkillLimit[" + j + "]   = " + unit.actionSkillLimit[j]);
                }
            }
            if (unit.actionSkillUseCount != null)
            {
                for (int j = 0; j < unit.actionSkillUseCount.Length; j++)
                {
                    Debug.Log(head + ".actionSkillUseCount[" + j + "] = " + unit.actionSkillUseCount[j]);
                }
            }
            if (unit.attributeEnchantType != null)
            {
                for (int j = 0; j < unit.attributeEnchantType.Length; j++)
                {
                    Debug.Log(head + ".attributeEnchantType[" + j + "] = " + unit.attributeEnchantType[j]);
                }
            }
            if (unit.attributeEnchantTurn != null)
            {
                for (int j = 0; j < unit.attributeEnchantTurn.Length; j++)
                {
                    Debug.Log(head + ".attributeEnchantTurn[" + j + "] = " + unit.attributeEnchantTurn[j]);
                }
            }
        }

        // 敵情報
        if (loadData["enemyData"] is ENEMY_SAVE_DATA[])
        {
            enemyData = (ENEMY_SAVE_DATA[])loadData["enemyData"];
        }
        else
        {
            IEnumerable enemyList = loadData["enemyData"] as IEnumerable;
            int enemyNum = 0;
            foreach (object enemyObject in enemyList)
            {
                enemyNum++;
            }
            enemyData = new ENEMY_SAVE_DATA[enemyNum];
            enemyNum = 0;
            foreach (object enemyObject in enemyList)
            {
                // The runtime type of each element is logged before the cast. When the cast to
                // ENEMY_SAVE_DATA fails, the logged type shows what the storage layer actually
                // returned.
                Debug.Log(" enemyData element " + enemyNum + " type = " + enemyObject.GetType());
                enemyData[enemyNum] = (ENEMY_SAVE_DATA)enemyObject;
                enemyNum++;
            }
        }
        // Enemy logging prints scalars and the buff and debuff arrays that are not null. It
        // changes no state.
        for (int i = 0; i < enemyData.Length; i++)
        {
            string head = "enemyData[" + i + "]";
            ENEMY_SAVE_DATA enemy = enemyData[i];
            Debug.Log(head + ".id                   = " + enemy.id);
            Debug.Log(head + ".positionId           = " + enemy.positionId);
            Debug.Log(head + ".hp                   = " + enemy.hp);
            Debug.Log(head + ".attackTurn           = " + enemy.attackTurn);
            Debug.Log(head + ".attackTurnDelayCount = " + enemy.attackTurnDelayCount);
            Debug.Log(head + ".escapeTurn           = " + enemy.escapeTurn);
            Debug.Log(head + ".attackTarget         = " + enemy.attackTarget);
            Debug.Log(head + ".reviveFlag           = " + enemy.reviveFlag);
            Debug.Log(head + ".callFlag             = " + enemy.callFlag);
            Debug.Log(head + ".actionTurnFlag       = " + enemy.actionTurnFlag);
            Debug.Log(head + ".aiTurnPriority       = " + enemy.aiTurnPriority);
            Debug.Log(head + ".aiCounterPriority    = " + enemy.aiCounterPriority);
            Debug.Log(head + ".aiFirstPriority      = " + enemy.aiFirstPriority);
            Debug.Log(head + ".aiFirstCounterPriority = " + enemy.aiFirstCounterPriority);
            Debug.Log(head + ".aiFirstAttackCheck   = " + enemy.aiFirstAttackCheck);
            Debug.Log(head + ".aiContinue           = " + enemy.aiContinue);
            Debug.Log(head + ".oldMaxRange          = " + enemy.oldMaxRange);
            Debug.Log(head + ".oldMinRange          = " + enemy.oldMinRange);
            Debug.Log(head + ".oldOptionType        = " + enemy.oldOptionType);
            Debug.Log(head + ".oldOptionNum         = " + enemy.oldOptionNum);
            Debug.Log(head + ".oldPartyNum          = " + enemy.oldPartyNum);
            Debug.Log(head + ".oldEnemyNum          = " + enemy.oldEnemyNum);
            Debug.Log(head + ".oldTargetMonsterId   = " + enemy.oldTargetMonsterId);
            Debug.Log(head + ".oldTargetMonsterCategoryId   = " + enemy.oldTargetMonsterCategoryId);
            if (enemy.aiActionUsedList != null)
            {
                for (int j = 0; j < enemy.aiActionUsedList.Length; j++)
                {
                    Debug.Log(head + ".aiActionUsedList[" + j + "].point      = " + enemy.aiActionUsedList[j]);
                }
            }
            if (enemy.attackUpPoint != null)
            {
                for (int j = 0; j < enemy.attackUpPoint.Length; j++)
                {
                    Debug.Log(head + ".attackUpPoint[" + j + "].point         = " + enemy.attackUpPoint[j]);
                    Debug.Log(head + ".attackUpTurn[" + j + "].turn           = " + enemy.attackUpTurn[j]);
                    Debug.Log(head + ".attackUpAttribute[" + j + "].attribute = " + enemy.attackUpAttribute[j]);
                    Debug.Log(head + ".attackUpAttribute[" + j + "].tribe     = " + enemy.attackUpTribe[j]);
                }
            }
            if (enemy.defenseUpPoint != null)
            {
                for (int j = 0; j < enemy.defenseUpPoint.Length; j++)
                {
                    Debug.Log(head + ".defenseUpPoint[" + j + "]     = " + enemy.defenseUpPoint[j]);
                    Debug.Log(head + ".defenseUpTurn[" + j + "]      = " + enemy.defenseUpTurn[j]);
                    Debug.Log(head + ".defenseUpAttribute[" + j + "] = " + enemy.defenseUpAttribute[j]);
                    Debug.Log(head + ".defenseUpTribe[" + j + "]     = " + enemy.defenseUpTribe[j]);
                }
            }
            if (enemy.damageUpPoint != null)
            {
                for (int j = 0; j < enemy.damageUpPoint.Length; j++)
                {
                    Debug.Log(head + ".damageUpPoint[" + j + "]     = " + enemy.damageUpPoint[j]);
                    Debug.Log(head + ".damageUpTurn[" + j + "]      = " + enemy.damageUpTurn[j]);
                    Debug.Log(head + ".damageUpAttribute[" + j + "] = " + enemy.damageUpAttribute[j]);
                    Debug.Log(head + ".damageUpTribe[" + j + "]     = " + enemy.damageUpTribe[j]);
                }
            }
            if (enemy.countDefenseUpPoint != null)
            {
                for (int j = 0; j < enemy.countDefenseUpPoint.Length; j++)
                {
                    Debug.Log(head + ".countDefenseUpPoint[" + j + "]     = " + enemy.countDefenseUpPoint[j]);
                    Debug.Log(head + ".countDefenseUpTurn[" + j + "]      = " + enemy.countDefenseUpTurn[j]);
                }
            }
            if (enemy.countAttributeDefenseUpPoint != null)
            {
                for (int j = 0; j < enemy.countAttributeDefenseUpPoint.Length; j++)
                {
                    Debug.Log(head + ".countAttributeDefenseUpPoint[" + j + "]     = " + enemy.countAttributeDefenseUpPoint[j]);
                    Debug.Log(head + ".countAttributeDefenseUpTurn[" + j + "]      = " + enemy.countAttributeDefenseUpTurn[j]);
                    Debug.Log(head + ".countAttributeDefenseUpAttribute[" + j + "] = " + enemy.countAttributeDefenseUpAttribute[j]);
                }
            }
            if (enemy.countTribeDefenseUpPoint != null)
            {
                for (int j = 0; j < enemy.countTribeDefenseUpPoint.Length; j++)
                {
                    Debug.Log(head + ".countTribeDefenseUpPoint[" + j + "] = " + enemy.countTribeDefenseUpPoint[j]);
                    Debug.Log(head + ".countTribeDefenseUpTurn[" + j + "]  = " + enemy.countTribeDefenseUpTurn[j]);
                    Debug.Log(head + ".countTribeDefenseUpTribe[" + j + "] = " + enemy.countTribeDefenseUpTribe[j]);
                }
            }
            if (enemy.guardComboPoint != null)
            {
                for (int j = 0; j < enemy.guardComboPoint.Length; j++)
                {
                    Debug.Log(head + ".guardComboPoint[" + j + "] = " + enemy.guardComboPoint[j]);
                    Debug.Log(head + ".guardComboTurn[" + j + "]  = " + enemy.guardComboTurn[j]);
                }
            }
            if (enemy.meteorDamage != null)
            {
                for (int j = 0; j < enemy.meteorDamage.Length; j++)
                {
                    Debug.Log(head + ".meteorDamage[" + j + "]      = " + enemy.meteorDamage[j]);
                    Debug.Log(head + ".meteorTurn[" + j + "]        = " + enemy.meteorTurn[j]);
                    Debug.Log(head + ".meteorAnimationId[" + j + "] = " + enemy.meteorAnimationId[j]);
                    Debug.Log(head + ".meteorAttribute[" + j + "]   = " + enemy.meteorAttribute[j]);
                    Debug.Log(head + ".meteorTribe[" + j + "]       = " + enemy.meteorTribe[j]);
                }
            }
            if (enemy.pieceCallPoint != null)
            {
                for (int j = 0; j < enemy.pieceCallPoint.Length; j++)
                {
                    Debug.Log(head + ".pieceCallPoint[" + j + "]     = " + enemy.pieceCallPoint[j]);
                    Debug.Log(head + ".pieceCallTurn[" + j + "]      = " + enemy.pieceCallTurn[j]);
                    Debug.Log(head + ".pieceCallAttribute[" + j + "] = " + enemy.pieceCallAttribute[j]);
                }
            }
        }

        // This point is reached only when every section has been restored. interruptionLoad then
        // marks a finished load, and loadCount moves one past the stored value. Example: stored 2
        // becomes 3.
        interruptionLoad = true;
        loadCount++;
    }

    /// <summary>
    /// ステージ情報
    /// </summary>
    public struct STAGE_SAVE_DATA
    {
        /// <summary>
        /// Every STAGE_SAVE_DATA member is filled from a battleMain or player property of a similar
        /// name, apart from those whose source name differs, such as collaboScoreMaxCombo.
        /// </summary>
        public int stageNo;
        public int dropUserExp;
        public int dropMana;
        public int dropMonsterExp;
        public int continueCount;
        public int turnCount;
        public int skillTurnCount;
        public int deadCount;
        public int maxDamage;
        public int battleTotalDamage;
        public int maxCombo;
        public int autoCount;
        public int totalCombo;
        public bool unitSkillAllFlag;
        public int unitSkillMaxPieceCount;
        public int coreBreakMaxPieceCount;
        public int refreshMaxPieceCount;
        public int poisonDeletePieceCount;
        public int paralysisNumDeletePieceCount;
        public int brainwashingNumDeletePieceCount;
        public int finalWaveTurnCount;
        public int waveTurnCount;
        public int recoverSkillCount;
        public int allCoreBreakPieceCount;
        public int allRefreshPieceCount;
        public bool pieceAllDeleteFlag;
        public bool setBossLastBgmFlag;

        // 階層コンティニュー保存情報
        public int[] floorContinueNum;

        // セーブデータ用逃げ情報
        public int[] enemyEscapeList;

        // セーブ用撤退敵情報
        public int[] deadEnemyDataIndex;
        /// <summary>
        /// Parallel with deadEnemyDataIndex: slot i here and in the two local-coordinate arrays
        /// belongs to the same dead-enemy record.
        /// </summary>
        public int[] deadEnemyPositionId;
        public float[] deadEnemyLocalX;
        public float[] deadEnemyLocalY;

        // スコアイベント保存情報
        public int scoreEventUnitTotalHp;
        /// <summary>
        /// The seven scoreEventData arrays have the same length, one slot per score event. Slot i
        /// of each describes the same event.
        /// </summary>
        public int[] scoreEventDataOverKillPoint;
        public int[] scoreEventDataOverKillEnemyHp;
        public int[] scoreEventDataTurnNum;
        public int[] scoreEventDataDamagePoint;
        public int[] scoreEventDataComboNum;
        public int[] scoreEventDataPieceMoveCount;
        public float[] scoreEventDataPieceOperationTime;

        // ユニット保存情報
        public int scoreUnitTotalDamage;

        // バトルスコア保存情報
        public int[] scoreBreakCoreCount;
        /// <summary>
        /// Copied at its source's length, independently of scoreBreakCoreCount and
        /// scorePieceStatusRefresh.
        /// </summary>
        public int[] scorePieceStatusGuard;
        public int[] scorePieceStatusRefresh;

        // コアLV取得情報
        public int coreLvParamMaxHp;
        public int coreLvParamMaxAtk;

        // 天候情報
        public int stageWeather;    // 天候種類
        public int stageWeatherLv;    // 天候レベル

        // ギミック保存情報
        public int gimmickTurnLimitCount;   // 制限ターンギミック

        // ステージスタート時のボスHP
        public int stageSaveStartBossHp;

        // 装備関連
        public int[] playerWeaponCallLot;   // 武器の落成する重み情報
        public int[] playerAbilityPartyTribeCallLot;    // パーティ構成によるコアテイマの落成する重み情報
        public int playExtraEpisodeMonsterCategoryId;    // エピソードII第二部リンクパーティの発動モンスターカテゴリID

        // 武器情報
        public int weaponFieldEffectPieceStatusGuardAttribute;
        public int weaponFieldEffectPieceStatusGuardTurn;
        public int weaponBoardRefreshInfoAttribute;
        public int weaponBoardRefreshInfoBorderNum;
        public int weaponBoardRefreshInfoReserveNum;
        public int weaponBoardRefreshInfoTurn;

        // ギルドレイド(ボス)情報
        public int guildRaidTurn;
        public int guildRaidDamage;
        public int guildRaidServerHistoryId;
        public int guildRaidSendHistoryNum;
        public int guildRaidJoinNum;
        /// <summary>
        /// Turn and damage arrays for guild raid history run in parallel: slot i of both comes from
        /// one history entry.
        /// </summary>
        public int[] guildRaidHistoryListTurn;
        public int[] guildRaidHistoryListDamage;

        // アビリティ関連
        public int playerAbilityRockReduceNum;

        // ステージミッション情報
        public int floorMissionComboNumMax;
        public int floorMissionNoDropComboNumMax;
        public int floorMissionTurnNum;
        public int floorMissionMaxDamage;
        public int[] floorMissionBreakCoreCount;
        public int floorMissionPoint;
        /// <summary>
        /// Both mission success arrays have the same length. Slot i of each comes from one entry's
        /// mission1 and mission2 flags.
        /// </summary>
        public bool[] floorMission1SuccessInfo;
        public bool[] floorMission2SuccessInfo;

        // ブレイクチャンスギミック情報
        public bool breakChanceMode;
        public int breakChancePieceCallAttribute;
        /// <summary>
        /// The break chance X, Y and type arrays run in parallel, one slot per recorded board
        /// piece.
        /// </summary>
        public int[] breakChanceBeforeBoardInfoPieceX;
        public int[] breakChanceBeforeBoardInfoPieceY;
        public int[] breakChanceBeforeBoardInfoPieceType;

        // 回廊ボードギミック制限ターン数
        public int floorBoardGimmickTurn;   // 回廊情報

        // コラボイベント情報
        public int collaboScoreMaxCombo;
        public int[] collaboScoreNum;
        
        // スキル効果情報

        public int skillWorldOfProsperityTurnPoint;
        public int skillWorldOfProsperityTurnNum;
    }

    /// <summary>
    /// イベントバトル情報
    /// </summary>
    public struct EVENT_SAVE_DATA
    {
        /// <summary>
        /// Filled in list order from battleMain's event skill pattern list at save time.
        /// </summary>
        public int[] eventSkillPatternSkillIdList;   // スキルポイントを保有しているイベントバトルスキルのスキルIDリスト

        // スキルイベント情報
        public int skillEventBonusPoint;
    }

    /// <summary>
    /// パズル盤面の情報を保存するstruct
    /// </summary>
    public struct PUZZLE_SAVE_DATA
    {
        /// <summary>
        /// The index into battleMain's Pzl collection that this cell pointed to when saved. The
        /// piece fields below come from that entry.
        /// </summary>
        public int puzzleIndex;

        // マスのギミック情報
        public int gimmickType;
        public int gimmickValue;
        public int gimmickSubValue;
        public int gimmickUserId;
        public bool gimmickPlayerCreate;

        // マスのボード情報
        public int boardType;
        public int boardUserId;
        /// <summary>
        /// boardTurn and boardPoint run in parallel, one slot per board parameter of the cell.
        /// </summary>
        public int[] boardTurn;
        public int[] boardPoint;

        // ピース情報
        public int type;
        /// <summary>
        /// Like the preceding piece type, holds an enum value cast to int.
        /// </summary>
        public int conditionType;
        public int conditionPoint;
        public int conditionTurn;

        // コア情報
        public int coreEnemyId;
        public int coreLife;
        public int coreLifeMax;
        public int corePoint;
        public int coreAttribute;
        /// <summary>
        /// Holds the sealed attribute type enum cast to int. The other core attribute fields are
        /// copied without a cast.
        /// </summary>
        public int coreSealedAttributeType;
        public int coreChangeAttributeBaseType;
        public int coreChangeAttributeType;
        public bool coreFirstFlag;
        public bool corePlayerFlag;

        // 凍結情報
        public int freezeUserId;
        public int freezeAttribute;

        public bool stateDarkness;

        // 回廊ボードギミック情報
        public int floorBoardGimmickInfoType;
        public int floorBoardGimmickInfoTurn;
        public int floorBoardGimmickInfoMaxTurn;
        public int floorBoardGimmickInfoResultAttribute;
        public int floorBoardGimmickInfoValue;
        public int floorBoardGimmickInfoSubValue;

        public bool selectMoveFlag;
    }

    /// <summary>
    /// ユニットの情報を保存するstruct
    /// </summary>
    public struct UNIT_SAVE_DATA
    {
        /// <summary>
        /// Holds the unit state enum cast to int.
        /// </summary>
        public int state;
        public int unitHp;

        public int unitTurnRecover;
        public int unitTotalDamage;

        public int actionSkillUseNum;
        public int actionSkillEventNum;

        public int limitLowerHp;

        public int deadTurnCount;

        // プレイヤーパッシブバフ：デフォルトステータス設定用攻撃力
        public int extraPlayerBuffAttack;

        public int changeMonsterId;     // 変身時モンスターID
        public bool changeMonsterSimple;     // 変身時モンスターの判定簡略化フラグ
        /// <summary>
        /// Holds the tribe enum cast to int.
        /// </summary>
        public int changeTribe;     // 変身時モンスターの種族
        public int bindTurn;        // パーティINユニット：貢献度ペナルティ拘束残りターン

        // 覚醒トレーニングダンジョン
        public bool arousalAbilityLearn;    // 覚醒アビリティ 習得済かどうか
        public int arousalAbilityStepLog;   // 覚醒アビリティ習得時の次Step
        public int arousalAbilityEventSkillId;      // 対象スキルID（イベントバトルスキルのみ）
        public int arousalAbilityEventTurn;     // 効果ターン数
        public bool arousalAbilityEventSuccess;

        // アビリティスキル
        public bool abilityUseRevive;
        /// <summary>
        /// Slot j holds the use count of the ability at position j of the unit's ability list at
        /// save time.
        /// </summary>
        public int[] abilityUseCount;
        public int actionParamUpAtk;
        public int actionParamUpBaseAtk;
        public int actionParamUpAtkSkillSealed;
        public int actionParamUpChangeMonster;
        public int actionParamDownAtk;
        public int actionParamDownAtkTurnPoint;
        public int actionParamDownAtkTurnNum;
        public int actionParamAtkWeakening;
        public int actionParamUpDef;
        public int actionParamUpFixedDef;
        public int actionParamUpBaseDef;
        public int actionParamUpDefAttackAll;
        public int actionParamUpDamageReverse;
        public int actionParamParry;
        public int actionParamSkillUsedParry;
        public int actionParamContinueAttackNumUp;
        public int actionSkillContinueId;
        public int actionSkillContinueNum;
        public int actionSkillPatienceNum;
        public int actionSKillChargePoint;
        public int actionSkillSealedTurn;
        public int actionSkillTargetedTurn;
        public int actionParamParryNum;
        public int actionParamStatusUpAtkSkillSealed;
        public int actionBeforeTurnSkillSelect; // 発動時点のスキル選択
        public bool actionSKillSinEngraved;         // 刻まれし者
        public bool actionSkillPermanentSkillSealed;    // 隷属状態

        // アクションスキル
        public int[] actionSkillRestNum;
        /// <summary>
        /// Stores 1 for a limited action skill and 0 otherwise, indexed like the other action skill
        /// arrays.
        /// </summary>
        public int[] actionSkillLimit;
        public int[] actionSkillUseCount;
        public int[] actionSkillActivatedCount;
        public int[] actionSKillDamageUpUseCount;

        // エンチャントスキル
        public int[] attributeEnchantType;      // 付与する属性タイプ
        /// <summary>
        /// Runs in parallel with attributeEnchantType: slot j of both comes from one enchantment.
        /// </summary>
        public int[] attributeEnchantTurn;  // 付与継続ターン数

        // チャージスキル用
        public bool chargeFlag;
        public int chargeTurn;
        public int chargeSkillSelect;
        public int chargeAddPieceNum;

        // デフェンスフォーメーション
        public int actionParamUpDefAttackAllTurn;
        public int actionParamUpDefAttackAllTurnPoint;

        // 武器強化カテゴリアップ
        public int actionParamUpWeaponAttackUpTurn;
        public int actionParamUpWeaponAttackUpTurnPoint;

        // ダンス効果スキル
        public bool danceFlag;
        public int danceType; // 0:プラスポイント、1:マイナスポイント
        public int dancePoint; //バフ値
        public int danceTargetRand; // 対象の取り方
        public int danceAttribute; // 属性バフの場合の対象属性

        // 献身効果
        public int pieceGuardPoint;
        public int pieceGuardTurn;

        // 特攻スキル
        public int actionSkillDamageTargetTurn;

        // ターン終了時魔法カウントスキル
        public int actionSkillTurnEndMagicSkillIndex;
        public int actionSkillTurnEndMagicPoint;
        public int actionSkillTurnEndMagicOptionPoint;

        // 魂の連撃
        public int actionSkillRegenerationGrantTurn;
        public int actionSkillRegenerationGrantTurnPoint;

        // 特定属性ガードターン数
        public int[] actionSkillTargetAttributeGuardTurn;
        /// <summary>
        /// The three target-attribute guard arrays have the same length, one slot per guard entry.
        /// </summary>
        public int[] actionSkillTargetAttributeGuardTurnPoint;
        public int[] actionSkillTargetAttributeGuardTurnAttribute;

        // 特定攻撃スキルGroupIDアップ
        public bool actionSkillAttackSkillGroupUpFlag;
        public int actionSkillAttackSkillGroupUpGroupId;
        public int actionSkillAttackSkillGroupUpPoint;

        // 固定値バリア
        public int actionSKillFixingBarrierFixingPoint;
        public int actionSKillFixingBarrierDefPoint;

        // 種族変化
        public int actionSKillChangeTribeTurnTribe;
        public int actionSKillChangeTribeTurnNum;
        public int actionSKillChangeTribeCountTribe;
        public int actionSKillChangeTribeCountNum;

        // スコア用最大ダメージ
        public int scoreMaxDamageValue;
        public int scoreMaxDamageSkillId;

        // 実行前スキル選択
        public int actionSkillCoreDamageNum;

        // 実行前スキル選択
        public int actionSkillPieceGuardNum;

        // 実行前スキル選択
        public int actionSkillPieceRefreshNum;

        // メタモルフォーゼスキル
        public int actionSkillMetamorphoseMonsterId;
        /// <summary>
        /// Copied in order from the skill's metamorphose skill ID list.
        /// </summary>
        public int[] actionSkillMetamorphoseSkillIdList;

        // 一定ターン攻撃力アップ
        public int actionSkillParamAtkUpTurn;
        /// <summary>
        /// Holds the point member of the turn-limited attack-up record. The turn member sits in
        /// actionSkillParamAtkUpTurn.
        /// </summary>
        public int actionSkillParamAtkUpTurnPoint;

        // 一定ターン防御力アップ
        public int actionSkillParamDefUpTurn;
        public int actionSkillParamDefUpTurnPoint;

        // 攻撃系スキルを使った回数
        public int actionSkillParamAtkUpNum;
        /// <summary>
        /// Holds the point member. The record's turn member is stored in actionSkillParamAtkUpNum.
        /// </summary>
        public int actionSkillParamAtkUpNumPoint;

        // 回復系スキルを使った回数
        public int actionSkillParamDefUpNum;
        public int actionSkillParamDefUpNumPoint;

        // 破壊力アップ特性
        public int destructPowerUpTurn;
        public int destructPowerUpPoint;

        // 属性連鎖ガード特性
        public int[] attributeProtection;

        // 種族連鎖ガード特性
        public int[] tribeProtection;

        // 性別継続ガード特性
        public int[] genderTurnProtectionTargetType;
        /// <summary>
        /// Runs in parallel with genderTurnProtectionTargetType, one slot per gender guard entry.
        /// </summary>
        public int[] genderTurnProtectionTurn;

        // 一定ターン行動攻撃パリィ
        public int skillTurnParryTurn;
        public int skillTurnParryPoint;

        // 一定ターン行動通常攻撃アップ
        public int actionSkillNormalAttackUpTurn;
        public int actionSkillNormalAttackUpPoint;

        // 一定ターン行動アクションスキルアップ
        public int actionSkillSkillAttackUpTurn;
        public int actionSkillSkillAttackUpPoint;

        // スキル対象攻撃スキルアップ
        public int actionSkillTargetSkillAttackUpTurn;
        public int actionSkillTargetSkillAttackUpPoint;
        public int actionSkillTargetSkillAttackUpSkillId;

        // スキル攻撃ターンアップ効果チャージ
        public int actionSkillSkillAttackUpCharge;

        // ダメージプロテクション
        public int abilityDamageProtection;

        // 属性ガード導入
        public int abilitySingleAttackParryNum;

        // 一定ターン無敵付与
        public int abilityGrantInvincibleTurn;
        public int abilityGrantInvinciblePoint;
        public int abilityGrantInvincibleMonsterId;

        // 一定ターン無敵変身
        public int abilityInvincibleTurn;       // 無敵ターン数
        public int abilityInvincibleChangeMonsterId;        // 変身モンスター

        // 武器スキル発動の確率反転
        public int weaponSkillCoefficientBadAddPoint;

        // 武器スキルダメージ増
        public int weaponSkillDamageUpAttackPoint;
        public int weaponSkillDamageUpReceivePoint;

        // 武器スキル固定ガード
        public int weaponSkillFixingGuardTurn;
        public int weaponSkillFixingGuardPoint;

        // 武器ターン終了時攻撃力アップ
        public int weaponEveryTurnAtkUpMax;
        public int weaponEveryTurnAtkUpAdd;
        public int weaponEveryTurnAtkUpAttack;

        // 武器スキルHP回復バフ付与
        public int weaponSkillGrantHpDrainPoint;
        public int weaponSkillGrantHpDrainTurn;

        /// <summary>
        /// This field and the four below are filled from method calls on the unit's equipped weapon
        /// data, not from skillData.
        /// </summary>
        public int weaponSkillRestNum;
        public int weaponSkillChargeTurn;
        public bool weaponSkillChargeTurnReduceFlg;
        public bool weaponSkillLimit;
        public int weaponSkillUseNum;

        // 回廊ギミック時攻撃力UP
        public int floorBoardGimmickParamUpAtk;
        // 回廊ギミック時攻撃力DOWN
        public int floorBoardGimmickParamDownAtk;

        // 経験値スキル情報
        public int abilitySkillLvInfoLv;

        // 特攻200%カット
        public bool abilityAttackHalf;

        // アニメーションID
        public int attackAnimationId;

        // スキル封印解除（アビリティスキル）
        public bool sealedSkillRelease;

    }

    /// <summary>
    /// 敵保存情報
    /// </summary>
    public struct ENEMY_SAVE_DATA
    {
        // battleEnemyInfoStruct
        public int id;
        /// <summary>
        /// Copied from the enemy's positionId together with id. Stored enemies keep EnemyList
        /// order.
        /// </summary>
        public int positionId;
        public int hp;
        public int bossStartHp;

        public int attackTurn;
        public int attackTurnDelayCount;
        public int escapeTurn;
        public int aiBeforeTurnDamage;

        public bool attackTarget;

        public bool reviveFlag;
        public bool callFlag;
        public bool actionTurnFlag;

        public int aiTurnPriority;
        public int aiCounterPriority;
        public int aiFirstPriority;
        public int aiFirstCounterPriority;
        public bool aiFirstAttackCheck;

        public bool aiContinue;

        public bool aiFinalAction;

        public int oldMaxRange;
        public int oldMinRange;
        public int oldOptionType;
        public int oldOptionNum;
        public int oldPartyNum;
        public int oldEnemyNum;

        public int oldTargetMonsterId;
        public int oldTargetMonsterCategoryId;
        public int oldTargetWorldEnemyId;
        public int oldNotTargetWorldEnemyId;

        // AI実行済みデータ.
        public int[] aiActionUsedList;

        // 自己バフ効果.
        public int[] attackUpPoint;
        /// <summary>
        /// The attackUp arrays run in parallel: slot j of point, turn, attribute and tribe comes
        /// from one buff.
        /// </summary>
        public int[] attackUpTurn;
        public int[] attackUpAttribute;
        public int[] attackUpTribe;

        public int[] defenseUpPoint;
        public int[] defenseUpTurn;
        public int[] defenseUpAttribute;
        public int[] defenseUpTribe;

        public int[] defenseFixingUpPoint;
        public int[] defenseFixingUpTurn;

        public int[] damageUpPoint;
        public int[] damageUpTurn;
        public int[] damageUpAttribute;
        public int[] damageUpTribe;

        public int[] countDefenseUpPoint;
        public int[] countDefenseUpTurn;

        public int[] countAttributeDefenseUpPoint;
        public int[] countAttributeDefenseUpTurn;
        public int[] countAttributeDefenseUpAttribute;

        public int[] countTribeDefenseUpPoint;
        public int[] countTribeDefenseUpTurn;
        public int[] countTribeDefenseUpTribe;

        public int[] guardComboPoint;
        public int[] guardComboTurn;

        // コンボバリア
        public int[] comboBarrierPoint;
        public int[] comboBarrierTurn;
        public int[] comboBarrierOptionValue;

        // 操作妨害効果.
        public int[] meteorDamage;
        /// <summary>
        /// The meteor arrays are filled from the enemy's continueDamage list, and all six share one
        /// index per entry.
        /// </summary>
        public int[] meteorTurn;
        public int[] meteorAnimationId;
        public int[] meteorAttribute;
        public int[] meteorTribe;
        public int[] meteorGender;

        public int[] pieceCallPoint;
        public int[] pieceCallTurn;
        public int[] pieceCallAttribute;

        public int attackUpNumPoint;
        public int attackUpNumTurn;

        public int attackDownNumPoint;
        public int attackDownNumTurn;

        public int attackDownTurnPoint;
        public int attackDownTurnNum;

        // 猛毒
        public int[] poisonStatePoint;
        /// <summary>
        /// Runs in parallel with poisonStatePoint, which holds each entry's damage.
        /// </summary>
        public int[] poisonStateTurn;

        // 永続猛毒
        public int poisonPermanentState;

        public int healProtectStateTurn;

        // 火傷
        public int burnDamageStateTurn;

        public int turnEndFixationDamage;

        // 相手に対して行ったデバフ.
        public int[] attackDownPoint;
        /// <summary>
        /// An array of turns for applied attack debuffs, separate from the scalar
        /// attackDownTurnPoint and attackDownTurnNum pair above.
        /// </summary>
        public int[] attackDownTurn;

        public int[] defenseDownPoint;
        public int[] defenseDownTurn;

        public int attackWeakeningTurn;

        public int counterTurn;
        public int counterNum;

        public int changeTribeTurnTribe;
        public int changeTribeTurnNum;

        public bool actionSKillSinEngraved;

        public int delayGuardTurn;

        public int attackGuardTurn;

        // 追加デバフ.
        public bool extraDebuffFlag;
        public int extraDebuffAtkDownValue;
        public int extraDebuffDefDownValue;

        // 死亡回避.
        public bool resistDeath;

        // 割合カットダメージ.
        public bool resistRatioDamage;

        // 不死身.
        public bool immortality;

        // 反撃ターン.
        public int counterAttackTurn;

        // 罠ステート
        public int[] trapStatePoint;
        public int[] trapStateTurn;

        // ブレイク
        public int breakInfoState;
        /// <summary>
        /// Together with the state field above and the three fields below, these hold the flattened
        /// break info record. State is stored as an int.
        /// </summary>
        public int breakInfoIndex;
        public int breakInfoTurn;
        public int breakInfoPoint;
        public int breakInfoCount;
    }

}
