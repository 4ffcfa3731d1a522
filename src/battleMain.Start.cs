/*
 * Builds a battle and then drives it frame by frame. Start updates the shared battleData for the
 * current game mode, creates the player party (and, in PvP and guild war, the enemy party) from
 * monster lists, and lays out the board cells with their background sprites. It then either
 * restores an interrupted battle from the autosave or seeds the random generator and deals a fresh
 * board. Update ticks every per-frame manager and then advances the mSeq state machine. Each state
 * calls a handler that returns true once its own sub-sequence field reaches END, and Update resets
 * the next handler's field to INIT before switching mSeq to it.
 */
using UnityEngine;

// battleMain's top level: Start sets the battle up, Update runs the per-frame managers and the
// state machine over mSeq. Each state calls its handler and moves on once the handler is done.
public partial class battleMain : MonoBehaviour
{
    /// <summary>
    /// Distance between neighbouring cells in eggPanel local units, used for both axes when Start
    /// centres the grid.
    /// </summary>
    private const float PIECE_INTERVAL = 106.0f;    // 盤面のマスの間隔

    [SerializeField]
    private GameObject pieceBgPrefab;                // マスの背景
    [SerializeField]
    private GameObject mapObject;                    // 背景マップ

    // バトル開始: 開始データからバトルを組み立てる(中断からの再開なら保存データから戻す)
    void Start()
    {
        // Every mode calls one Update* method on battleData before battleInfo is read below; any
        // mode not listed falls to UpdateForQuest.
        BattleData battleData = masterDataManager.Instance.battleData;
        switch (GameManager.instance.GameMode)
        {
            case GameManager.GAME_MODE.GAME_MODE_MULTI:
                // Multi quests run the quest update first and then setMultiBattleData, so that
                // call sees the already updated battleData.
                battleData.UpdateForMultiQuest();
                setMultiBattleData();
                break;
            case GameManager.GAME_MODE.GAME_MODE_PVP:
                battleData.UpdateForPvP();
                break;
            case GameManager.GAME_MODE.GAME_MODE_GUILD_WAR:
                battleData.UpdateForGuildWar();
                break;
            default:
                battleData.UpdateForQuest();
                break;
        }
        BattleInfo info = battleData.battleInfo;
        // The tutorial sequence is passed as its int value; later code branches on
        // tutorialController.tutorialFlag, not on this number.
        tutorialController.setTutorial((int)TutorialManager.Instance.Sequence);
        // Floors are counted from 0 here, while BattleEnemyList.Floor counts from 1 (see
        // setFloorEnemy).
        stageNo = 0;
        // One continue counter per floor, so FloorMax sets its length; a FloorMax of 0 gives an
        // empty array.
        floorContinueNum = new int[info.FloorMax];
        // Both flags are true only for strictly positive values; 0 or a negative value turns the
        // feature off.
        m_gimmickTurnLimit = info.StageLimitTurn > 0;
        expViewFlag = info.ExpView > 0;

        // パーティ
        battlePlayer = createBattlePlayer(battleData.battlePlayerMonsterLists, true);
        // Turn-based code works through turnBattlePlayer and turnBattleEnemyPlayer, so both start
        // as the parties built here.
        turnBattlePlayer = battlePlayer;
        if (checkEnemyPlayerBattle())
        {
            // ギルド戦は最初の相手から
            bool guildWar = GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR;
            // Guild war starts against entry 0 of battleGuildWarEnemyPlayerMonsterLists, so that
            // array must hold at least one list; later opponents are taken up after pvpBattleMain
            // through setGuildWarNextEnemy.
            battleEnemyPlayer = createBattlePlayer(guildWar ? battleData.battleGuildWarEnemyPlayerMonsterLists[0] : battleData.battleEnemyPlayerMonsterLists, false);
            turnBattleEnemyPlayer = battleEnemyPlayer;
        }

        // 盤面
        for (int i = 0; i < _PUZZLE_MAX; i++)
        {
            // All _PUZZLE_MAX pieces are initialised before the cell loop below, which refers to
            // them by index through mas.pzl.
            initPuzzle(i);
        }
        for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
        {
            for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
            {
                PUZZLE_MAS mas = pzlMas[x][y];
                // Row-major piece index. For example, with 6 columns the cell x = 2, y = 3 gets 2
                // * 6 + 3 = 15, so _PUZZLE_MAX must be at least _PUZZLE_MAS_LINE *
                // _PUZZLE_MAS_COLUMN.
                mas.pzl = x * _PUZZLE_MAS_COLUMN + y;
                // Centres the grid on x = 0. For example, with 5 lines, x = 0 gives (0 - 2) * 106
                // = -212 and x = 4 gives +212.
                mas.x = (x - (_PUZZLE_MAS_LINE - 1) / 2.0f) * PIECE_INTERVAL;
                // The y axis is flipped so that y = 0 is the top row. For example, with 6 columns,
                // y = 0 gives 2.5 * 106 = 265 and y = 5 gives -265.
                mas.y = ((_PUZZLE_MAS_COLUMN - 1) / 2.0f - y) * PIECE_INTERVAL;
                GameObject bg = (GameObject)Instantiate(pieceBgPrefab);
                // The background is parented to eggPanel first, so the localPosition set next is
                // relative to the panel and matches the piece coordinates.
                bg.transform.parent = eggPanel.transform;
                bg.transform.localPosition = new Vector3(mas.x, mas.y, 0.0f);
                // Only the sprite is kept per cell; setPieceBgFadeIn in stageTitleMain later works
                // on these backgrounds.
                mas.bgObjSprite = bg.GetComponent<UISprite>();
            }
        }
        initWeapon();
        initScoreData();

        mapController = new battleMapController();
        // The map is built from the serialized mapObject under this GameObject before the tutorial
        // cursor and any save data are set up.
        mapController.createMapObject(mapObject, gameObject);
        tutorialController.setTutorialCursor(tutorialCursorObject, eggPanel);

        // 中断からの再開
        autoSaveController.autoSaveFlag = true;
        autoSaveController.loadSaveData();
        if (autoSaveController.interruptionLoad)
        {
            // Restoring the saved seed before setLoadSaveData means that random() calls after
            // resuming continue from the saved generator state, not from battleInfo's seed.
            setRandomSeed(autoSaveController.saveSeed);
            loadCount = autoSaveController.loadCount;
            setLoadSaveData();
            // A resumed battle skips the ability setup, enemy placement and board deal of the
            // other branch; those come from the save. Several handlers also check interruptionLoad
            // to skip their effects.
            pieceMoveEnd();
        }
        else
        {
            // The seed is set before any random() call below, so the first board and every later
            // roll follow from info.RandomSeed.
            setRandomSeed(info.RandomSeed);
            // Ability checks run in this order on the fresh party, before the floor-0 enemies are
            // placed by setFloorEnemy.
            checkPlayerUnitAbilityTrigger(ref battlePlayer);
            setAbilityStart(ref battlePlayer);
            checkAbilityChangeHp(ref battlePlayer);
            setFloorEnemy(stageNo);
            for (int x = 0; x < _PUZZLE_MAS_LINE; x++)
            {
                for (int y = 0; y < _PUZZLE_MAS_COLUMN; y++)
                {
                    PUZZLE_MAS mas = pzlMas[x][y];
                    // (チュートリアルの戦闘は決まった盤面から)
                    pzl[mas.pzl].setPuzzleDrop(tutorialController.tutorialFlag ? tutorialController.getTutorialPieceColor(x, y, 0) : (gb2Puzzle._PZL_TYPE)random(0, (int)gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX), mas.x, mas.y, mas.scale, 0);
                }
            }
        }
        // Both branches end here, so the first Update always starts in RESOURCES_LOAD.
        setTouchPosition();
        mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_RESOURCES_LOAD;
    }

    // デッキのモンスターからプレイヤー(のユニット)を作る
    private battlePlayerData createBattlePlayer(BattlePlayerMonsterList[] _monsters, bool _player)
    {
        // playerFlag is stored both on the party and on each unit below.
        battlePlayerData player = new battlePlayerData();
        player.playerFlag = _player;
        // The array has exactly one slot per monster; an empty input gives an empty unitData and
        // leaves playerUserId unset.
        player.unitData = new gb2PlayerUnit[_monsters.Length];
        for (int i = 0; i < _monsters.Length; i++)
        {
            BattlePlayerMonsterList monster = _monsters[i];
            gb2PlayerUnit unit = new gb2PlayerUnit();
            unit.userMonsterID = monster.UserMonsterId;
            unit.monsterID = monster.MonsterId;
            unit.monsterSkinID = monster.SkinId;
            // The texture ids start equal to the monster and skin ids but are separate fields from
            // them.
            unit.textureMonsterId = monster.MonsterId;
            unit.textureSkinId = monster.SkinId;
            unit.monsterLv = monster.Level;
            unit.soul = monster.Soul;
            unit.attribute = (monsterMasterData.MONSTER_ATTRIBUTE)monster.Attribute;
            unit.tribe = (monsterMasterData.MONSTER_TRIBE)monster.Tribe;
            unit.gender = (monsterMasterData.MONSTER_GENDER)monster.Gender;
            // Base, current and maximum HP all start from the same list value, so every unit
            // enters battle at full HP.
            unit.unitBaseHp = monster.Hp;
            unit.unitHp = monster.Hp;
            unit.unitMaxHp = monster.Hp;
            unit.unitAttack = monster.Attack;
            unit.playerFlag = _player;
            // touchId is the unit's index in unitData.
            unit.touchId = i;
            monsterMasterData master = masterDataManager.Instance.getMonsterMasterData(monster.MonsterId);
            // When no master data exists for the MonsterId, monsterCategoryID keeps its default,
            // and that default is what is passed to setUnitMonsterCategoryIdList below.
            if (master != null)
            {
                unit.monsterCategoryID = master.MonsterCategoryId;
            }
            userMonsterData own = masterDataManager.Instance.userMonster.getMonsterData(monster.UserMonsterId);
            // Unlock and ExUnlock are copied only for the player side and only when the user owns
            // that UserMonsterId; enemy parties keep the defaults.
            if (_player && own != null)
            {
                unit.arousal = own.Unlock;
                unit.learnExAbility = own.ExUnlock;
            }
            // A null ability list is skipped; each ability id is both recorded in unitAbilitys and
            // registered with the skill data.
            if (monster.AbilitySkillId != null)
            {
                foreach (int ability in monster.AbilitySkillId)
                {
                    unit.unitAbilitys.Add(ability);
                    unit.skillData.setAbilitySkill(ability, false);
                }
            }
            unit.skillData.arousalAbilityId = monster.ArousalSkillId;
            // Each battle skill id becomes an ACTIONSKILL_DATA holding the id and its master data,
            // appended in list order.
            if (monster.BattleSkillIdList != null)
            {
                foreach (int skill in monster.BattleSkillIdList)
                {
                    gb2PlayerUnitSkillData.ACTIONSKILL_DATA data = new gb2PlayerUnitSkillData.ACTIONSKILL_DATA();
                    data.actionSkillId = skill;
                    data.actionSkillData = masterDataManager.Instance.getActionSkillMasterData(skill);
                    unit.skillData.actionSkillList.Add(data);
                }
            }
            unit.equipWeaponData.setEquip(monster.WeaponData);
            // Called once per unit in deck order, including units whose category was left at the
            // default.
            player.setUnitMonsterCategoryIdList(unit.monsterCategoryID);
            player.unitData[i] = unit;
        }
        if (_monsters.Length > 0)
        {
            // The owner id is taken only from the first monster, so every monster in one list is
            // treated as belonging to that user.
            player.playerUserId = _monsters[0].OwnerUserId;
        }
        return player;
    }

    // 階層の敵を配置する(ボスの階層なら bossFloor)
    private void setFloorEnemy(int _stage)
    {
        BattleEnemyList[] enemies = masterDataManager.Instance.battleData.battleEnemyLists;
        // The floor state is reset first, so enemies from the previous floor never carry over.
        floorEnemyList.Clear();
        floorEnemyMax = 0;
        bossFloor = false;
        // Scans enemies in list order and stops once 4 are collected, so at most 4 enemies are
        // placed per floor and later matches are ignored.
        for (int i = 0; i < enemies.Length && floorEnemyList.Count < 4; i++)
        {
            // _stage counts from 0 and Floor from 1: stage 0 takes the Floor 1 entries. Entries
            // with MonsterType 1 are never placed here.
            if (enemies[i].Floor == _stage + 1 && enemies[i].MonsterType != 1)
            {
                floorEnemyList.Add(i);
                floorEnemyMax++;
                // One Boss entry among the chosen enemies is enough to make the whole floor a boss
                // floor.
                bossFloor |= enemies[i].Boss;
            }
        }
        // Placement is a second pass because getEnemyPosition needs the final count and the
        // bossFloor flag. For example, 3 matches are placed as slots 0 to 2 of 3.
        for (int i = 0; i < floorEnemyList.Count; i++)
        {
            Vector2 pos = getEnemyPosition(i, floorEnemyMax, bossFloor);
            // setEnemy returns the slot it used, and the break info is set on that slot in
            // enemyList, not on index i.
            int posId = setEnemy(floorEnemyList[i], i, pos.x, pos.y, 1.0f, 1.0f, enemies[floorEnemyList[i]], floorEnemyMax);
            enemyList[posId].setStartBreakInfo();
        }
    }

    void Update()
    {
        // The managers run every frame, whatever the state, including states with no case such as
        // _SEQ_PUZZLE_NONE.
        puzzleManager();
        enemyManager();
        playerUnitManager();
        mapManager();
        itemDropManager();
        floorProgressMain();
        pieceBgFadeMain();
        fpsController.fpsControlMain();
        tutorialController.cursorAnimeMain();
        tutorialController.pieceGrowAnimeMain();

        switch (mSeq)
        {
            // resourcesLoadMain always returns true, so this state lasts exactly one frame.
            case _SEQ_PUZZLE._SEQ_PUZZLE_RESOURCES_LOAD:
                if (resourcesLoadMain())
                {
                    m_seqStageTitle = _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_STAGE_TITLE;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_STAGE_TITLE:
                if (stageTitleMain())
                {
                    // 対人戦・ギルド戦はカットインから
                    m_seqPvpCutin = _SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_INIT;
                    // Quests go straight to the weather effect. PvP and guild war take their own
                    // cutin and then the board refresh in place of the weather step.
                    mSeq = !checkEnemyPlayerBattle() ? _SEQ_PUZZLE._SEQ_PUZZLE_WEATHER_EFFECT : GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR ? _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_CUTIN : _SEQ_PUZZLE._SEQ_PUZZLE_PVP_CUTIN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_CUTIN:
            case _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_CUTIN:
                // Both cutin states share pvpCutinMain; this is also where setGuildWarNextEnemy
                // sends the battle for each new guild war opponent.
                if (pvpCutinMain())
                {
                    m_seqPvpBoardRefresh = _SEQ_PVP_BOARD_REFRESH._SEQ_PVP_BOARD_REFRESH_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_PVP_FIRST_BOARD_REFRESH;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_STAGE_CHECK:
                // 次の階層があれば階層の結果から次の階層へ、無ければ(スコアイベントの結果から)ゲームの終わりへ
                if (nextStageCheckMain())
                {
                    // checkScoreGameOverResult is asked on both paths. It decides whether the
                    // score event result is shown before the floor result or as the last result
                    // before the clear.
                    mSeq = checkScoreGameOverResult() ? _SEQ_PUZZLE._SEQ_PUZZLE_SCORE_EVENT_RESULT_MAIN : getFloorResultNextSeq();
                }
                else if (checkScoreGameOverResult())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_SCORE_EVENT_LAST_RESULT_MAIN;
                }
                else
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_CLEAR_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SCORE_EVENT_RESULT_MAIN:
                if (scoreEventResultMain())
                {
                    // After the per-floor score result, the flow rejoins the normal floor result
                    // path.
                    mSeq = getFloorResultNextSeq();
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SCORE_EVENT_LAST_RESULT_MAIN:
                if (scoreEventLastResultMain())
                {
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_CLEAR_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_FLOOR_MISSION_RESULT_MAIN:
                if (floorMissionResultMain())
                {
                    mSeq = getNextFloorSeq();
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_FLOOR_MAIN:
                if (nextFloorMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_WEATHER_EFFECT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_WEATHER_EFFECT:
                if (weatherEffectMain())
                {
                    // チュートリアルの戦闘は説明から(説明は一度だけ: 次の階層では済んでいる)
                    m_seqPlayerBattleStartAbility = _SEQ_PLAYER_BATTLE_START_ABILITY.INIT;
                    // m_seqPlayerBattleStartAbility is reset here for both targets, so TUTORIAL1
                    // can go on to the start ability check without resetting it again.
                    mSeq = tutorialController.tutorialFlag ? _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL1 : _SEQ_PUZZLE._SEQ_UNIT_BATTLE_START_ABILITY_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL1:
                // (TUTORIAL2 の攻撃領域の説明はチュートリアルを終わらせるので、チュートリアルの戦闘は通らない)
                if (puzzleTutorial1Main())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_UNIT_BATTLE_START_ABILITY_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL2:
                if (puzzleTutorial2Main())
                {
                    // TUTORIAL2 resets the start ability sub-sequence itself, since it is not
                    // entered through the weather effect.
                    m_seqPlayerBattleStartAbility = _SEQ_PLAYER_BATTLE_START_ABILITY.INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_UNIT_BATTLE_START_ABILITY_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_UNIT_BATTLE_START_ABILITY_CHECK:
                if (playerBattleStartAbilityMain())
                {
                    // The first-ability, first-attack and enemy first-attack steps run in a fixed
                    // order, each resetting the next handler before handing over.
                    m_seqPlayerFirstAbility = _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_UNIT_FIRST_ABILITY_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_UNIT_FIRST_ABILITY_CHECK:
                if (playerFirstAbilityMain())
                {
                    m_seqUnitFirstAttack = _SEQ_UNIT_FIRST_ATTACK.INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_UNIT_FIRST_ATTACK_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_UNIT_FIRST_ATTACK_CHECK:
                if (unitFirstAttackMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_ENEMY_FIRST_ATTACK_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_ENEMY_FIRST_ATTACK_CHECK:
                if (enemyFirstAttackCheckMain())
                {
                    // 先制する敵がいれば敵の行動へ(終われば覚醒へ)、いなければ覚醒へ
                    m_seqUnitArousal = _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_INIT;
                    // m_enemyFirstAttack is decided by enemyFirstAttackCheckMain. The arousal
                    // sub-sequence is reset on both paths because it is the next handler after the
                    // enemy's first turn as well.
                    mSeq = m_enemyFirstAttack ? _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN : getTurnStartSeq();
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_DECISION:
                if (multiTurnDecisionMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_DECISION_WAIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_DECISION_WAIT:
                if (multiTurnDecisionWaitMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_GUEST_COST_PAYMENT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_GUEST_COST_PAYMENT:
                // ひとり残されたゲストは、ソロモードが許されていればひとりで続け、でなければ部屋を出る
                if (checkMultiGuestAlone())
                {
                    // A lone guest leaves the room when the guest solo mode is off. The break
                    // skips the move to TURN_START_INIT below.
                    if (!MultiplayerSystem.Instance.EnableGuestSingleMode)
                    {
                        mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_ROOM_OUT_WAIT;
                        break;
                    }
                    setMultiGuestSingleMode();
                }
                // This state always lasts one frame: it either reaches the room exit state or the
                // turn start.
                mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_START_INIT;
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_START_INIT:
                // 手番が替わればスキップの印を戻す
                if (!battleMultiData.multiOffLineMode)
                {
                    // The skip reset is a network call and is left out in offline multi mode.
                    MultiplayerSystem.Game.ResetTurnPlayerSkip();
                }
                mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_START;
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_START:
                // A one-frame state that only resets the arousal sub-sequence before handing over.
                m_seqUnitArousal = _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_INIT;
                mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_AROUSAL;
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_AROUSAL:
                if (unitArousalMain())
                {
                    m_seqPlayerAbilityTurnStart = _SEQ_PLAYER_ABILITY_TURN_START._SEQ_PLAYER_ABILITY_TURN_START_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_ABILITY_TURN_START;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_ABILITY_TURN_START:
                if (playerAbilityTurnStartMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_SELECT_INIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_EVALUATION:
                if (pvpTurnEvaluationMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_PVP_FINAL_TURN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_FINAL_TURN:
                // 制限ターンを使い切れば結果へ
                if (pvpFinalTurnMain())
                {
                    // Only a LIMIT_TURN reason ends the match here; any other reason hands the
                    // turn to the next player.
                    mSeq = m_pvpReason == APIAccessParameter.PVP_REASON_TYPE.LIMIT_TURN ? (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR ? _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_RESULT : _SEQ_PUZZLE._SEQ_PUZZLE_PVP_RESULT) : _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_PLAYER_SET;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_PLAYER_SET:
                // A one-frame state: the turn player is set and the disconnect check follows on
                // the next frame.
                pvpTurnPlayerSet();
                mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_START_CHECK;
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_START_CHECK:
                // 相手との接続が切れていれば切断の知らせへ
                m_seqPvpDisconnect = _SEQ_PVP_DISCONNECT._SEQ_PVP_DISCONNECT_INIT;
                mSeq = checkPvpDisconnect() ? _SEQ_PUZZLE._SEQ_PUZZLE_PVP_DISCONNECT : _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_START_INIT;
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_START_INIT:
                pvpTurnStartInit();
                mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_START;
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_START:
                // 相手もターンを終えたら、覚醒(ターン開始時のアビリティ)を経てコマ選択へ
                if (pvpTurnStartMain())
                {
                    m_seqUnitArousal = _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_AROUSAL;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SELECT_INIT:
                // ターン制限は puzzleMain の中で数える
                pieceSelectStartPlayerUnitWeapon(ref turnBattlePlayer);
                // The puzzle play sub-sequence is reset on every entry, so each selection phase
                // starts from INIT, also after LIMIT_TURN_START.
                mSeqPlay = _SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_INIT;
                mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MAIN;
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_LIMIT_TURN_START:
                if (limitTurnStartMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_SELECT_INIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_FIRST_BOARD_REFRESH:
                if (pvpFirstBoardRefreshMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_ARENA_FIRST_ABILITY_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ARENA_FIRST_ABILITY_CHECK:
                if (arenaFirstAbilityMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_PVP_STAGE_GIMMICK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_STAGE_GIMMICK:
                // 天候の後は通常のバトル開始のアビリティから
                if (pvpStageGimmickMain())
                {
                    m_seqPlayerBattleStartAbility = _SEQ_PLAYER_BATTLE_START_ABILITY.INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_UNIT_BATTLE_START_ABILITY_CHECK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MAIN:
                // マルチで手番のプレイヤーがスキップすれば手番を飛ばす
                if (checkMultiTurnSkip())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_SKIP_WAIT;
                    break;
                }
                if (puzzleMain())
                {
                    // 対人戦は手番のパーティの攻撃へ
                    m_seqPvpBattle = _SEQ_PVP_BATTLE._SEQ_PVP_BATTLE_INIT;
                    mSeq = checkEnemyPlayerBattle() ? _SEQ_PUZZLE._SEQ_PUZZLE_PVP_BATTLE_MAIN : _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_TERN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_TERN:
                if (playerAttackMain())
                {
                    // 敵が残っていれば敵のターンへ、全滅していれば敵のターンを飛ばしてターンの終わりへ
                    mSeq = checkEnemyDead() ? _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END : _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_BREAK_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_BATTLE_MAIN:
                // ギルド戦で次の相手がいればそのカットインへ。勝負がつけば結果へ、でなければターンの終わりへ
                if (pvpBattleMain())
                {
                    m_seqPlayerAbilityTurnEnd = _SEQ_PLAYER_ABILITY_TURN_END._SEQ_PLAYER_ABILITY_TURN_END_INIT;
                    // The checks run in order. A guild war opponent change comes first, so it
                    // happens before checkPvpDecision. Only a decided match goes to a result
                    // state, chosen by game mode.
                    mSeq = setGuildWarNextEnemy() ? _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_CUTIN : !checkPvpDecision() ? _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END : GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR ? _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_RESULT : _SEQ_PUZZLE._SEQ_PUZZLE_PVP_RESULT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_BREAK_END:
                if (enemyBreakEndMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN:
                if (enemyTurnMain())
                {
                    // 行動する敵がいればその行動へ。全ての敵が終えたらコアの効果へ(先制攻撃なら覚醒へ)
                    if (m_enemyTurnAction)
                    {
                        mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN_ATTACK;
                    }
                    else if (m_enemyFirstAttack)
                    {
                        // The flag is cleared so that the next time all enemies finish acting, the
                        // flow goes to the core effects rather than back to turn start.
                        m_enemyFirstAttack = false;
                        mSeq = getTurnStartSeq();
                    }
                    else
                    {
                        mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_CORE_EFFECT;
                    }
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN_ATTACK:
                if (enemyTurnAttackMain())
                {
                    // 攻撃の前なら攻撃へ。行動を終えたら攻撃を受けたユニットの反撃へ(攻撃しなかったなら次の敵へ)
                    if (m_seqEnemyAct == _SUB_SEQ_ENEMY_ACT._SUB_SEQ_ENEMY_ACT_ATTACK)
                    {
                        mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN_ATTACK_MAIN;
                    }
                    else
                    {
                        mSeq = m_enemyActAttack ? _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_COUNTER : _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN;
                    }
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN_ATTACK_MAIN:
                if (enemyAttackMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN_ATTACK;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_COUNTER:
                if (playerCounterMain())
                {
                    // 次の敵の行動へ(パーティが全滅していればゲームオーバーの確認へ)
                    mSeq = checkUnitState(gb2PlayerUnit._UNIT_STATE._UNIT_STATE_LIVE) == 0 ? _SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_CHECK : _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_CORE_EFFECT:
                if (enemyCoreEffectMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_CORE_EFFECT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_CORE_EFFECT:
                if (playerCoreEffectMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END:
                if (playerAbilityTurnEndMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_ESCAPE;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_ESCAPE:
                if (enemyEscapeMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_GIMMICK_TURN_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GIMMICK_TURN_END:
                if (gimmickTurnEndMain())
                {
                    // 制限ターンを使い切ればゲームオーバーの確認へ
                    mSeq = gameOverFlag ? _SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_CHECK : checkGuildRaid() ? _SEQ_PUZZLE._SEQ_GUILD_RAID_MEMBER_DAMAGE_MAIN : _SEQ_PUZZLE._SEQ_PUZZLE_TURN_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_GUILD_RAID_MEMBER_DAMAGE_MAIN:
                if (guildRaidMemberDamageMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_TURN_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TURN_END:
                if (turnEndMain())
                {
                    // 階層の敵が全滅していれば次の階層の確認へ、残っていれば次のターン(覚醒からコマ選択)へ
                    m_seqUnitArousal = _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_INIT;
                    // (対人戦はターンの評価から手番の交代へ)
                    // (チュートリアルの戦闘はターンの終わりの説明から)
                    mSeq = checkEnemyDead() ? _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_STAGE_CHECK : checkEnemyPlayerBattle() ? _SEQ_PUZZLE._SEQ_PUZZLE_PVP_TURN_EVALUATION : tutorialController.tutorialFlag ? _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TURNEND1 : getTurnStartSeq();
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TURNEND1:
                // (TURNEND2 のオートボタンの説明はチュートリアルを終わらせるので、チュートリアルの戦闘は通らない)
                if (puzzleTutorial3Main())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_AROUSAL;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TURNEND2:
                if (puzzleTutorial5Main())
                {
                    m_seqUnitArousal = _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_UNIT_AROUSAL;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TRANS_FLOOR1_END:
                if (tutorialTransFloor1EndMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_FLOOR_MAIN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_TUTORIAL_TRANS_FLOOR2_END:
                if (tutorialTransFloor2EndMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_NEXT_FLOOR_MAIN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END:
                if (gameEndMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END_FADE_OUT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_RESULT:
            case _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_RESULT:
                if (pvpResultMain())
                {
                    // アリーナ・チャンピオンシップは結果から来た画面へ戻っている。ギルド戦は終わりのフェードへ
                    mSeq = mSeq == _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_RESULT ? _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END_FADE_OUT : _SEQ_PUZZLE._SEQ_PUZZLE_NONE;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END_FADE_OUT:
                if (gameEndFadeOutMain())
                {
                    // After the fade out both sequences are NONE; from then on Update only runs
                    // the managers.
                    mSubSeq = _SUB_SEQ_GAME_END._NONE;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_NONE;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MENU_INIT:
                if (menuInitMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MENU;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MENU:
                if (menuMain())
                {
                    // リタイアなら結果へ、でなければメニューを開く前へ
                    if (resultState == _RESULT_STATE._RESULT_STATE_RETIRE)
                    {
                        mSubSeq = _SUB_SEQ_GAME_END._RETIRE;
                        mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END;
                    }
                    else
                    {
                        // m_seqBeforeMenu is not set in this method; the menu goes back to
                        // whatever it holds.
                        mSeq = m_seqBeforeMenu;
                    }
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_CHECK:
                if (gameOverCheckMain())
                {
                    // 全滅ならコンティニューの確認へ(できなければ負けの演出へ)、でなければ次の敵の行動へ
                    // (マルチのゲストはホストのコンティニューを待つ)
                    mSeq = !gameOverFlag ? _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN : !checkContinue() ? _SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_EFFECT :
                           GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI && !battleMultiData.multiHost && !battleMultiData.multiOffLineMode ? _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_MULTI_STAND_BY : _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_INIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_INIT:
                if (continueInitMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE:
                if (continueMain())
                {
                    // コンティニュー: クリスタルが足りなければショップへ。リタイアなら負けの演出へ
                    mSeq = m_continueAnswer != 0 ? _SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_EFFECT : checkContinueCrystal() ? _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_CONECT : _SEQ_PUZZLE._SEQ_PUZZLE_SHOP_INIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_CONECT:
                if (continueConnectMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_CONECT_WAIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_CONECT_WAIT:
                if (continueConnectWaitMain())
                {
                    // 送れなければダイアログからやり直す
                    mSeq = m_continueAnswer == 0 ? _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_END : _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_INIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_END:
                if (continueEndMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_PIECE_REFRESH_INIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_MULTI_STAND_BY:
                if (multiContinueStandByMain())
                {
                    // The multi guest path joins the host path at CONTINUE_END, so both refresh
                    // the board the same way.
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_PIECE_REFRESH_INIT:
                if (continuePieceRefreshInitMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_PIECE_REFRESH;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_PIECE_REFRESH:
                if (continuePieceRefreshMain())
                {
                    // 残りの敵の行動から続ける
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SKIP_WAIT:
                if (skipWaitMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_SKIP;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SKIP:
                // 手番を飛ばしたら、攻撃の後と同じく敵のターンへ
                if (skipMain())
                {
                    // A skipped turn joins the normal path at ENEMY_BREAK_END, the same step that
                    // follows a player attack with enemies left.
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_BREAK_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_EFFECT:
                if (gameOverEffectMain())
                {
                    // A loss enters GAME_END at the result connect step, while clears and
                    // retirements enter at their own sub-steps.
                    mSubSeq = _SUB_SEQ_GAME_END._GAME_RESULT_CONNECT_INIT;
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SHOP_INIT:
                if (shopInitMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_SHOP;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_SHOP:
                if (shopMain())
                {
                    // The shop always returns to the continue dialog, which checks the crystals
                    // again.
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_CONTINUE_INIT;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_ROOM_OUT_WAIT:
                if (multiRoomOutWaitMain())
                {
                    mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_ROOM_OUT_END;
                }
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_MULTI_ROOM_OUT_END:
                // A one-frame state that sends the exit to the common fade out.
                mSeq = _SEQ_PUZZLE._SEQ_PUZZLE_GAME_END_FADE_OUT;
                break;
            case _SEQ_PUZZLE._SEQ_PUZZLE_PVP_DISCONNECT:
                if (pvpDisconnectMain())
                {
                    // A disconnect ends in the result screen for its game mode.
                    mSeq = GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR ? _SEQ_PUZZLE._SEQ_PUZZLE_GUILD_WAR_RESULT : _SEQ_PUZZLE._SEQ_PUZZLE_PVP_RESULT;
                }
                break;
        }
    }

    /// <summary>
    /// Sub-sequence fields of the handlers below. Update sets each one to its INIT value before
    /// entering its state, and the handler returns true once the field reaches END.
    /// </summary>
    private _SEQ_STAGE_TITLE m_seqStageTitle;
    private _SEQ_PLAYER_FIRST_ABILITY m_seqPlayerFirstAbility;
    private _SEQ_UNIT_FIRST_ATTACK m_seqUnitFirstAttack;
    private _SEQ_UNIT_AROUSAL m_seqUnitArousal;
    private _SEQ_PLAYER_ABILITY_TURN_START m_seqPlayerAbilityTurnStart;

    // 階層のリソース(床ギミックのエフェクト、BGM)を読み込む。再開なら setLoadSaveData が済ませている
    private bool resourcesLoadMain()
    {
        // On a resume these loads are skipped, and the state still finishes in the same frame.
        if (!autoSaveController.interruptionLoad)
        {
            BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
            loadFloorBoardGimmickEffect(getFloorBoardGimmickType(stageNo));
            // The battle BGM id, loop, start and flag come from battleInfo, and it is queued, not
            // started on the spot.
            GameSoundManager.Instance.queueBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_BATTLE, info.BgmId, info.BgmLoop, info.BgmStart, false);
        }
        return true;
    }

    // ステージタイトル表示
    private bool stageTitleMain()
    {
        switch (m_seqStageTitle)
        {
            case _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE_INIT:
                // The backgrounds start fading in, and m_seqEffectWait is loaded so that
                // waitSeqEffect can time the title. The whole title takes at least three frames.
                setPieceBgFadeIn();
                m_seqEffectWait = SEQ_EFFECT_WAIT;
                m_seqStageTitle = _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE;
                break;
            case _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE:
                if (waitSeqEffect())
                {
                    m_seqStageTitle = _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE_END;
                }
                break;
            case _SEQ_STAGE_TITLE._SEQ_STAGE_TITLE_END:
                return true;
        }
        return false;
    }

    // 天候演出
    private bool weatherEffectMain()
    {
        BattleInfo info = masterDataManager.Instance.battleData.battleInfo;
        // Boss floors use BossWeatherType and all other floors use WeatherType; this is read after
        // setFloorEnemy has set bossFloor.
        int weather = bossFloor ? info.BossWeatherType : info.WeatherType;
        // A weather value of 0 or less, or a resumed battle, changes nothing, and the state
        // finishes in the same frame either way.
        if (!autoSaveController.interruptionLoad && weather > 0)
        {
            changeWeather(weather);
        }
        return true;
    }

    // 最初のアビリティ
    private bool playerFirstAbilityMain()
    {
        switch (m_seqPlayerFirstAbility)
        {
            case _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_INIT:
                // 序盤に盤面をフラットにする特性と、ボード生成特性(少ない属性のコマを置き換える)
                m_seqEffectWait = 0.0f;
                m_seqPlayerFirstAbility = _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_PIECE_CHANGE;
                if (!autoSaveController.interruptionLoad)
                {
                    checkAbilityStartBoardFlat();
                    // Only when a board refresh happened does the full SEQ_EFFECT_WAIT apply,
                    // through PIECE_CHANGE_INIT.
                    if (allCheckAbilityBoardRefresh())
                    {
                        m_seqPlayerFirstAbility = _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_PIECE_CHANGE_INIT;
                    }
                }
                break;
            case _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_PIECE_CHANGE_INIT:
                m_seqEffectWait = SEQ_EFFECT_WAIT;
                m_seqPlayerFirstAbility = _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_PIECE_CHANGE;
                break;
            case _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_PIECE_CHANGE:
                // Both conditions must hold on the same frame: the effect wait is over and every
                // piece is back in the LIVE state.
                if (waitSeqEffect() && allCheckPzlState(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE))
                {
                    m_seqPlayerFirstAbility = _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_END;
                }
                break;
            case _SEQ_PLAYER_FIRST_ABILITY._SEQ_PLAYER_FIRST_ABILITY_END:
                return true;
        }
        return false;
    }

    // 先制攻撃
    private bool unitFirstAttackMain()
    {
        switch (m_seqUnitFirstAttack)
        {
            case _SEQ_UNIT_FIRST_ATTACK.INIT:
                m_seqUnitFirstAttack = _SEQ_UNIT_FIRST_ATTACK.FIRST_ATTACK_CHECK;
                break;
            case _SEQ_UNIT_FIRST_ATTACK.FIRST_ATTACK_CHECK:
                // 先制攻撃のアビリティを持つユニットに攻撃の権利を持たせる
                m_seqUnitFirstAttack = _SEQ_UNIT_FIRST_ATTACK.END;
                if (autoSaveController.interruptionLoad)
                {
                    break;
                }
                for (int i = 0; i < turnBattlePlayer.unitData.Length; i++)
                {
                    if (!turnBattlePlayer.unitData[i].checkDead() && checkAbilityFirstAttack(ref turnBattlePlayer, i))
                    {
                        // Every live unit whose first-attack ability passes gets attackPzl = 1, so
                        // several units can strike in the same first attack.
                        turnBattlePlayer.unitData[i].attackPzl = 1;
                        m_seqUnitFirstAttack = _SEQ_UNIT_FIRST_ATTACK.ATTACK_INIT;
                    }
                }
                break;
            case _SEQ_UNIT_FIRST_ATTACK.ATTACK_INIT:
                // The player attack sub-sequence is reset here because playerAttackMain is shared
                // with the normal PLAYER_TERN state.
                m_seqPlayerAttack = _SEQ_PLAYER_ATTACK._SEQ_PLAYER_ATTACK_INIT;
                m_seqUnitFirstAttack = _SEQ_UNIT_FIRST_ATTACK.ATTACK;
                break;
            case _SEQ_UNIT_FIRST_ATTACK.ATTACK:
                if (playerAttackMain())
                {
                    m_seqUnitFirstAttack = _SEQ_UNIT_FIRST_ATTACK.END;
                }
                break;
            case _SEQ_UNIT_FIRST_ATTACK.END:
                return true;
        }
        return false;
    }

    // 覚醒
    private bool unitArousalMain()
    {
        switch (m_seqUnitArousal)
        {
            case _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_INIT:
                // Arousal only moves from INIT to END, so it takes exactly two frames and does
                // nothing else here.
                m_seqUnitArousal = _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_END;
                break;
            case _SEQ_UNIT_AROUSAL._SEQ_UNIT_AROUSAL_END:
                return true;
        }
        return false;
    }

    // ターン開始時のアビリティ
    private bool playerAbilityTurnStartMain()
    {
        switch (m_seqPlayerAbilityTurnStart)
        {
            case _SEQ_PLAYER_ABILITY_TURN_START._SEQ_PLAYER_ABILITY_TURN_START_INIT:
                // アリーナ: 正面の敵のスキル封印(両方のパーティ)
                checkAbilityArenaTurnStart(ref turnBattlePlayer);
                // The enemy party is checked only when checkEnemyPlayerBattle() is true, since
                // turnBattleEnemyPlayer is only set up for those battles.
                if (checkEnemyPlayerBattle())
                {
                    checkAbilityArenaTurnStart(ref turnBattleEnemyPlayer);
                }
                m_seqPlayerAbilityTurnStart = _SEQ_PLAYER_ABILITY_TURN_START._SEQ_PLAYER_ABILITY_TURN_START_END;
                break;
            case _SEQ_PLAYER_ABILITY_TURN_START._SEQ_PLAYER_ABILITY_TURN_START_END:
                return true;
        }
        return false;
    }
}
