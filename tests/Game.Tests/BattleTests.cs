using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The puzzle battle's rules, computed by its pieces when called on a battle set up as they read it (battleMain
// has no main sequence that would set it up itself).
public class BattleTests
{
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    // The first scene, its sign-in left out, with a one-floor stage in the master data.
    static void Scene()
    {
        GameScene.Start();
        masterDataManager.Instance.battleData.battleInfo.FloorMax = 1;
        masterDataManager.Instance.battleData.battleFloorLists = new[] { new BattleFloorList() };
    }

    // The battle screen's battle object as its prefab gives it.
    static battleMain BattleObject()
    {
        GameObject screen = Resources.Load<GameObject>("UIPrefabs/ScreenBattle");
        return UnityEngine.Object.Instantiate(screen.GetComponent<ScreenBattle>().m_battleMainObject).GetComponent<battleMain>();
    }

    // A battle with its board of pieces (initPuzzle) laid out cell by cell, and the player's party of the given
    // units on the turn's side.
    static battleMain Battle(params gb2PlayerUnit[] units)
    {
        battleMain battle = BattleObject();
        for (int i = 0; i < battle.Pzl.Length; i++)
        {
            Call(battle, "initPuzzle", i);
        }
        battlePlayerData player = new battlePlayerData();
        player.unitData = units;
        Set(battle, "battlePlayer", player);
        Set(battle, "turnBattlePlayer", player);
        for (int x = 0; x < battle.PzlMas.Length; x++)
        {
            for (int y = 0; y < battle.PzlMas[x].Length; y++)
            {
                battle.PzlMas[x][y].pzl = x * battle.PzlMas[x].Length + y;
                battle.PzlMas[x][y].bgObjSprite = new GameObject("mas").AddComponent<UISprite>();
            }
        }
        return battle;
    }

    [Fact]
    public void AnAutoSaveAtTheEndOfATurnComesBackOnResume()
    {
        Scene();
        battleMain battle = Battle(new gb2PlayerUnit { unitHp = 321 });
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NORMAL;
        battleAutoSaveController saving = Get<battleAutoSaveController>(battle, "autoSaveController");
        saving.autoSaveFlag = true;
        battle.EnemyList.Add(new gb2Enemy { hp = 900, attackTurn = 2 });
        Set(battle, "turnCount", 7);
        battle.Pzl[battle.PzlMas[2][3].pzl].type = gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE;

        Call(battle, "setSaveData", battleAutoSaveController.AUTO_SAVE_POINT.SELECT_END);

        battleAutoSaveController loading = new battleAutoSaveController { autoSaveFlag = true };
        GameManager.instance.Resume = true;
        loading.loadSaveData();

        Assert.True(loading.interruptionLoad);
        Assert.False(GameManager.instance.Resume);
        Assert.Equal(battleAutoSaveController.AUTO_SAVE_POINT.SELECT_END, loading.savePoint);
        Assert.Equal(7, loading.stageData.turnCount);
        Assert.Empty(loading.stageData.enemyEscapeList);
        Assert.Equal((int)gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE, loading.puzzleData[2][3].type);
        Assert.Equal(321, loading.unitData[0].unitHp);
        Assert.Equal(900, loading.enemyData[0].hp);
        Assert.Equal(2, loading.enemyData[0].attackTurn);
        Assert.Equal(1, loading.loadCount);
        EngineHost.Reset();
    }

    // The board with no two alike side by side and no red, but for the cells given ("x,y x,y ..."): red. Every
    // piece is live.
    static void Board(battleMain battle, string redCells)
    {
        List<(int, int)> cells = new List<(int, int)>();
        foreach (string cell in redCells.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] xy = cell.Split(',');
            cells.Add((int.Parse(xy[0]), int.Parse(xy[1])));
        }
        for (int x = 0; x < battle.PzlMas.Length; x++)
        {
            for (int y = 0; y < battle.PzlMas[x].Length; y++)
            {
                gb2Puzzle piece = battle.Pzl[battle.PzlMas[x][y].pzl];
                gb2Puzzle._PZL_TYPE type = cells.Contains((x, y)) ? gb2Puzzle._PZL_TYPE._PZL_TYPE_RED : (gb2Puzzle._PZL_TYPE)(1 + (x + 2 * y) % 4);
                piece.setPuzzle(type, x * 100f, y * 100f, 1f);
                piece.state = gb2Puzzle._PZL_STATE._PZL_STATE_LIVE;
            }
        }
    }

    static List<(int, int)> Marked(battleMain battle)
    {
        bool[][] hor = Get<bool[][]>(battle, "checkPzlDeleteHor");
        bool[][] ver = Get<bool[][]>(battle, "checkPzlDeleteVar");
        List<(int, int)> marked = new List<(int, int)>();
        for (int x = 0; x < hor.Length; x++)
        {
            for (int y = 0; y < hor[x].Length; y++)
            {
                if (hor[x][y] || ver[x][y]) marked.Add((x, y));
            }
        }
        return marked;
    }

    [Theory]
    [InlineData("1,2 2,2 3,2", 1, 3)]
    [InlineData("5,0 5,1 5,2 5,3", 1, 4)]
    [InlineData("0,0 1,0 2,0 0,1 0,2", 1, 5)]
    [InlineData("0,0 1,0 2,0 3,3 4,3 5,3", 2, 6)]
    [InlineData("0,0 1,0 0,1 3,3 3,4", 0, 0)]
    public void EachGroupOfThreeOrMoreAlikeInALineIsMarkedToGoAndCountsAsOneMatch(string redCells, int matches, int marked)
    {
        Scene();
        battleMain battle = Battle(new gb2PlayerUnit());
        Board(battle, redCells);

        int found = 0;
        while ((bool)Call(battle, "deletePuzzle")) found++;

        Assert.Equal(matches, found);
        Assert.Equal(matches, battle.BattlePlayer.pzlMatch);
        Assert.Equal(marked, Marked(battle).Count);
        EngineHost.Reset();
    }

    // An enemy as the battle holds it, with the turn counter that its health gauge shows.
    static gb2Enemy Enemy(int attackTurn, int attribute = 0, int hp = 0)
    {
        gb2Enemy enemy = new gb2Enemy();
        enemy.setEnemyData(new BattleEnemyList { AttackTern = attackTurn, Attribute = attribute, Hp = hp, AiData = new DungeonFloorMonsterAI() }, 0, 0);
        GameObject shown = new GameObject("Enemy");
        GameObject picture = new GameObject("EnemyTexture");
        picture.AddComponent<UITexture>();
        Set(enemy, "enemyPrefab", shown);
        Set(enemy, "enemyObj", shown);
        Set(enemy, "enemyThumTex", picture);
        enemy.animation = shown.AddComponent<Animation>();
        enemy.enemyAttackTurnLabel = new GameObject("AttackTurnNum");
        enemy.enemyAttackTurnLabel.AddComponent<UILabel>();
        return enemy;
    }

    [Fact]
    public void OnTheEnemiesTurnEachEnemyCountsDownOnceButASealedOrIdleOneDoesNot()
    {
        Scene();
        battleMain battle = Battle(new gb2PlayerUnit());
        gb2Enemy acting = Enemy(3);
        gb2Enemy sealedOne = Enemy(2);
        sealedOne.turnCancel = true;
        gb2Enemy idle = Enemy(4);
        idle.turnNotAttackFlag = true;
        battle.EnemyList.AddRange(new[] { acting, sealedOne, idle });

        Assert.False((bool)Call(battle, "setEnemyAttack"));
        Assert.False((bool)Call(battle, "setEnemyAttack"));

        Assert.Equal(new[] { 2, 2, 4 }, battle.EnemyList.ConvertAll(e => e.attackTurn));
        Assert.Equal("2", acting.enemyAttackTurnLabel.GetComponent<UILabel>().text);
        Assert.All(battle.EnemyList, e => Assert.True(e.actionTurnFlag));
        EngineHost.Reset();
    }

    [Theory]
    [InlineData(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN, 2000)]
    [InlineData(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE, 500)]
    [InlineData(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW, 1000)]
    [InlineData(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW, monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE, 2000)]
    [InlineData(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE, monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW, 2000)]
    public void AMagicSkillsDamageIsDoubledOnTheAttributeItBeatsAndHalvedOnTheOneThatBeatsIt(monsterMasterData.MONSTER_ATTRIBUTE attacker, monsterMasterData.MONSTER_ATTRIBUTE target, int damage)
    {
        Scene();
        battleMain battle = Battle(new gb2PlayerUnit { attribute = attacker, unitAttack = 1000 });
        gb2Enemy enemy = Enemy(3, (int)target, 50000);
        battle.EnemyList.Add(enemy);

        Call(battle, "actionSkillMagicPercentageGuarantee", 0, 0, 1, 100, 0);

        Assert.Equal(damage, (int)enemy.totalDamage);
        EngineHost.Reset();
    }

    [Theory]
    [InlineData(false, 6000)]
    [InlineData(true, 1000)]
    public void AMagicSkillWithAGuaranteedShareAddsThatShareOfTheEnemysHpUnlessTheEnemyResistsIt(bool resists, int damage)
    {
        Scene();
        battleMain battle = Battle(new gb2PlayerUnit { attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, unitAttack = 1000 });
        gb2Enemy enemy = Enemy(3, (int)monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW, 50000);
        enemy.m_resistRatioDamage = resists;
        battle.EnemyList.Add(enemy);

        Call(battle, "actionSkillMagicPercentageGuarantee", 0, 0, 1, 100, 10);

        Assert.Equal(damage, (int)enemy.totalDamage);
        EngineHost.Reset();
    }

    // The API agent, which the battle asks whether enemies endure, with its sign-in stopped.
    static void IdleAgent()
    {
        new GameObject("APIAgent").AddComponent<APIAgent>().enabled = false;
    }

    // Runs frames with the battle's own Update while its state is at or before the given one. The battle is set up
    // here as the tests above do, so its Start (the quest's set-up from the server's reply) is kept from running.
    static battleMain._SEQ_PUZZLE RunThrough(battleMain battle, battleMain._SEQ_PUZZLE last)
    {
        battle.enabled = false;
        for (int frame = 0; frame < 1000 && Get<battleMain._SEQ_PUZZLE>(battle, "mSeq") <= last; frame++)
        {
            EngineHost.RunFrame(0.05f);
            Call(battle, "Update");
        }
        return Get<battleMain._SEQ_PUZZLE>(battle, "mSeq");
    }

    [Fact]
    public void AMatchIsFollowedByThePartysAttackAndThenTheEnemiesTurn()
    {
        Scene();
        battleMain battle = Battle(new gb2PlayerUnit { attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, unitAttack = 1000, unitHp = 500, unitMaxHp = 500 });
        Board(battle, "1,2 2,2 3,2");
        gb2Enemy enemy = Enemy(3, (int)monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW, 50000);
        Set(enemy, "enemyHpBarObj", new GameObject("EnemyHpBar"));
        battle.EnemyList.Add(enemy);
        Set(battle, "pieceNotSelectObject", new GameObject("pieceNotSelect"));
        IdleAgent();
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN);
        Set(battle, "mSeqPlay", battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_CHECK);

        battleMain._SEQ_PUZZLE next = RunThrough(battle, battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_TERN);

        // Each red piece gone (three, more if the refill chains) raises the red unit's attack by 10%; yellow
        // neither resists red nor is weak to it.
        gb2PlayerUnit unit = battle.BattlePlayer.unitData[0];
        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_BREAK_END, next);
        Assert.True(unit.totalAttackPiece >= 3);
        Assert.Equal(50000 - 1000 * (100 + 10 * unit.totalAttackPiece) / 100, enemy.hp);
        Assert.True(battle.BattlePlayer.unitData[0].actionEnd);
        EngineHost.Reset();
    }

    [Fact]
    public void AUnitHitOnTheEnemiesTurnCountersTheEnemyThatHitItOncePerTurn()
    {
        Scene();
        DataAssetManager.Instance.LoadTableSync("AbilityTable");
        ((AbilityTable)DataAssetManager.Instance.GetTable("AbilityTable")).AddData(new AbilityTable.AbilityData { ability_id_ = 41, type_ = (int)masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_ATTACK_COUNTER, effect_value_ = 50 });
        gb2PlayerUnit unit = new gb2PlayerUnit { attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, unitAttack = 1000, unitHp = 500, unitMaxHp = 500, turnDamageHit = true };
        unit.skillData.setAbilitySkill(41, false);
        battleMain battle = Battle(unit, new gb2PlayerUnit { unitAttack = 1000, unitHp = 500, unitMaxHp = 500 });
        gb2Enemy enemy = Enemy(3, (int)monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW, 50000);
        Set(enemy, "enemyHpBarObj", new GameObject("EnemyHpBar"));
        battle.EnemyList.Add(enemy);
        IdleAgent();
        Set(battle, "actEnemy", 0);
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_COUNTER);

        // On to the next enemy's turn, where no enemy is due, so on to the cores' effects.
        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_CORE_EFFECT, RunThrough(battle, battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_COUNTER));
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_COUNTER);
        RunThrough(battle, battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_COUNTER);

        // Half the unit's attack, once; the unit that has no counter does nothing.
        Assert.Equal(50000 - 500, enemy.hp);
        EngineHost.Reset();
    }

    [Fact]
    public void WhenThePartysAttackDefeatsEveryEnemyTheEnemiesTurnIsSkipped()
    {
        Scene();
        battleMain battle = Battle(new gb2PlayerUnit { attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, unitAttack = 1000, unitHp = 500, unitMaxHp = 500 });
        Board(battle, "1,2 2,2 3,2");
        gb2Enemy enemy = Enemy(3, (int)monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW, 1000);
        foreach (string part in new[] { "enemyHpBarObj", "hpGaugeObj", "attackTargetObj", "enemyShadow", "poisonStateEffectObj" })
        {
            Set(enemy, part, new GameObject(part));
        }
        battle.EnemyList.Add(enemy);
        Set(battle, "pieceNotSelectObject", new GameObject("pieceNotSelect"));
        IdleAgent();
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN);
        Set(battle, "mSeqPlay", battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_CHECK);

        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END, RunThrough(battle, battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_TERN));
        Assert.Equal(0, enemy.hp);
        Assert.Null(enemy.enemyPrefab);
        EngineHost.Reset();
    }

    // The stand-in server's dungeon start reply (090002) as the quest's start stores it.
    static void DungeonStartReply(string replace = "", string with = "")
    {
        string reply = System.IO.File.ReadAllText(System.IO.Path.Combine(GameServer.DefaultDataDir, "090002.json"));
        if (replace != "") reply = reply.Replace(replace, with);
        masterDataManager.Instance.worldQuestData.dungeonStartData = new response_WORLD_START_DUNGEON(new JSONObject(reply)).CreateDungeonStartData();
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NORMAL;
    }

    // Runs the battle's own frames until the player can select pieces (or 300 frames have gone).
    static void RunToSelection(battleMain battle)
    {
        for (int i = 0; i < 300 && Get<battleMain._SUB_SEQ_PLAY_PUZZLE>(battle, "mSeqPlay") != battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT; i++)
        {
            GameScene.Frames(1);
        }
    }

    [Fact]
    public void AQuestBattleStartedFromTheDungeonStartReplyRunsIntoThePlayersPieceSelection()
    {
        UIManager manager = GameScene.Start();
        DungeonStartReply();

        UIManager.ChangeScreen("ScreenBattle", null, "", false);
        GameScene.Frames(5);
        battleMain battle = ((ScreenBattle)manager.m_ActiveScreen).m_battleMainObject.GetComponent<battleMain>();
        RunToSelection(battle);

        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN, Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        Assert.Equal(battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT, Get<battleMain._SUB_SEQ_PLAY_PUZZLE>(battle, "mSeqPlay"));
        Assert.Equal(new[] { 1200, 900, 700 }, System.Array.ConvertAll(battle.BattlePlayer.unitData, u => u.unitHp));
        Assert.Equal(new[] { 300, 250, 200 }, System.Array.ConvertAll(battle.BattlePlayer.unitData, u => u.unitAttack));
        Assert.Equal(new[] { 800, 600 }, battle.EnemyList.ConvertAll(e => e.hp));
        Assert.All(battle.Pzl, p => Assert.Equal(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE, p.state));
        EngineHost.Reset();
    }

    // A quest played from the start by the user's drags: stage 2's battle, a drag a turn that lines up three alike pieces
    // as the user reads the board, over both floors (the first floor's fallen enemies are not hit again) into the
    // result, whose taps (its bonus step) lead back to the world map.
    [Fact]
    public void AQuestPlayedByDragsFromTheStartRunsToItsResultAndBackToTheWorldMap()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, "touch 2\nPopupQuestConfirm StartSinglePlay\n");
        battleMain battle = ((ScreenBattle)manager.m_ActiveScreen).m_battleMainObject.GetComponent<battleMain>();
        for (int turn = 0; turn < 30 && !(UIManager.GetTopModal() is ModalStageClear); turn++)
        {
            Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalStageClear
                || Get<battleMain._SUB_SEQ_PUZZLE_SELECT>(battle, "mSeqPuzzleSelect") == battleMain._SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_SELECT, 60000));
            if (!(UIManager.GetTopModal() is ModalStageClear)) TestScene.Tap(manager, LineUp(battle));
        }
        for (int tap = 0; tap < 10 && UIManager.GetTopModal() is ModalStageClear; tap++) TestScene.Tap(manager, "ModalStageClear DialogTapped\n");
        Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);
    }

    // A quest cut short on its boss floor (the first floor's two enemies down by two drags, the boss floor's start
    // saved) resumes at the next start into the boss floor (its boss effect shown) and plays to its result.
    [Fact]
    public void AQuestCutShortOnItsBossFloorResumesAndPlaysToItsResult()
    {
        static battleMain AtBoard(UIManager manager)
        {
            battleMain battle = ((ScreenBattle)manager.m_ActiveScreen).m_battleMainObject.GetComponent<battleMain>();
            Assert.True(LocalServer.RunUntil(() => Get<battleMain._SUB_SEQ_PUZZLE_SELECT>(battle, "mSeqPuzzleSelect") == battleMain._SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_SELECT_SELECT, 60000));
            return battle;
        }
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager first = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(first, "touch 2\nPopupQuestConfirm StartSinglePlay\ndrag 5 2 4 2\ndrag 5 2 1 2\n");
        Assert.Equal(1, Get<int>(AtBoard(first), "stageNo"));
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
        WorldMapTests.ForgetQuestSaveData();
        string data = GameServer.DefaultDataDir;
        using GameServer server = new GameServer(GameServer.FreePort(), System.IO.Path.Combine(data, "..", "data-resume") + System.IO.Path.PathSeparator + data);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = TestScene.Load();
        TestScene.Tap(manager, "ScreenDownloadTitle OnTapStart\nModalMessage NextButton\n");
        Assert.Equal(new[] { 3000 }, AtBoard(manager).EnemyList.ConvertAll(e => e.hp));
        TestScene.Tap(manager, "drag 2 4 2 3\ndrag 4 3 3 3\ndrag 0 3 1 3\ndrag 3 2 3 3\ndrag 3 1 5 1\ndrag 4 0 1 0\n");
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalStageClear, 60000));
        TestScene.Tap(manager, string.Concat(Enumerable.Repeat("ModalStageClear DialogTapped\n", 5)));
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenWorldMap", 10000));
    }

    // The drag of a piece to a neighbouring cell (the two swap) that lines up three alike, else any.
    static string LineUp(battleMain battle)
    {
        int[,] board = new int[6, 5];
        for (int x = 0; x < 6; x++) for (int y = 0; y < 5; y++) board[x, y] = (int)battle.Pzl[battle.PzlMas[x][y].pzl].type;
        for (int x = 0; x < 6; x++)
            for (int y = 0; y < 5; y++)
                foreach ((int tx, int ty) in new[] { (x + 1, y), (x, y + 1), (x + 1, y + 1), (x + 1, y - 1) })
                {
                    if (tx > 5 || ty < 0 || ty > 4) continue;
                    (board[x, y], board[tx, ty]) = (board[tx, ty], board[x, y]);
                    bool lined = Lined(board, x, y) || Lined(board, tx, ty);
                    (board[x, y], board[tx, ty]) = (board[tx, ty], board[x, y]);
                    if (lined) return "drag " + x + " " + y + " " + tx + " " + ty + "\n";
                }
        return "drag 0 0 0 1\n";
    }

    static bool Lined(int[,] board, int x, int y)
    {
        int Run(int dx, int dy)
        {
            int n = 0;
            for (int i = 1; x + i * dx >= 0 && x + i * dx < 6 && y + i * dy >= 0 && y + i * dy < 5 && board[x + i * dx, y + i * dy] == board[x, y]; i++) n++;
            return n;
        }
        return Run(-1, 0) + Run(1, 0) >= 2 || Run(0, -1) + Run(0, 1) >= 2;
    }

    // The second enemy falls as by a counter (no attack's end takes it off the list), so the save holds it dead.
    [Fact]
    public void AResumedBattleStartsFromItsAutoSaveInsteadOfTheReplyWithoutItsDeadEnemies()
    {
        GameScene.Start();
        DungeonStartReply();
        battleMain first = BattleObject();
        RunToSelection(first);
        first.BattlePlayer.unitData[1].unitHp = 450;
        first.EnemyList[0].hp = 123;
        IdleAgent();
        first.EnemyList[1].totalDamage = 600;
        Call(first, "enemyDamageHit", false);
        Set(first, "turnCount", 4);
        Call(first, "setSaveData", battleAutoSaveController.AUTO_SAVE_POINT.SELECT_END);
        UnityEngine.Object.Destroy(first.gameObject);

        GameManager.instance.Resume = true;
        battleMain resumed = BattleObject();
        RunToSelection(resumed);

        Assert.Equal(battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT, Get<battleMain._SUB_SEQ_PLAY_PUZZLE>(resumed, "mSeqPlay"));
        Assert.Equal(new[] { 1200, 450, 700 }, System.Array.ConvertAll(resumed.BattlePlayer.unitData, u => u.unitHp));
        Assert.Equal(new[] { 123 }, resumed.EnemyList.ConvertAll(e => e.hp));
        Assert.Equal(4, Get<int>(resumed, "turnCount"));
        Assert.All(resumed.Pzl, p => Assert.Equal(gb2Puzzle._PZL_STATE._PZL_STATE_LIVE, p.state));
        Assert.Equal(1, Get<int>(resumed, "loadCount"));
        EngineHost.Reset();
    }

    // The quest battle of the dungeon start reply (with a text of it replaced), run by the engine into the player's
    // piece selection.
    static battleMain QuestBattle(string replace = "", string with = "")
    {
        GameScene.Start();
        DungeonStartReply(replace, with);
        battleMain battle = BattleObject();
        RunToSelection(battle);
        return battle;
    }

    [Fact]
    public void InAQuestBattleTheEnemyWhoseCountdownRunsOutHitsThePartyByAttributeAndTheTurnGoesOn()
    {
        battleMain battle = QuestBattle();
        gb2Enemy enemy = battle.EnemyList[0];
        enemy.attackTurn = 1;
        enemy.battleEnemyList.AttackTargetType = 1;
        enemy.attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE;
        battle.BattlePlayer.unitData[0].attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED;
        battle.BattlePlayer.unitData[1].attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN;
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_BREAK_END);

        for (int i = 0; i < 600 && Get<battleMain._SEQ_PUZZLE>(battle, "mSeq") < battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END; i++)
        {
            GameScene.Frames(1);
        }

        // The blue enemy (attack 100) hits the whole party: twice on red, half on green, plain on no attribute; both
        // enemies count down, the first from its interval again.
        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END, Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        Assert.Equal(new[] { 1000, 850, 600 }, System.Array.ConvertAll(battle.BattlePlayer.unitData, u => u.unitHp));
        Assert.Equal(new[] { 2, 2 }, battle.EnemyList.ConvertAll(e => e.attackTurn));
        EngineHost.Reset();
    }

    // A stage that shows experience (090002's expView): an enemy down drops its experience, whose window slides in
    // and counts it once the drop has flown to its icon; the experience goes into the battle's gains at once.
    [Fact]
    public void InAStageThatShowsExperienceAnEnemysDropIsCountedInTheExpWindow()
    {
        battleMain battle = QuestBattle();
        IdleAgent();
        gb2Enemy enemy = battle.EnemyList[0];
        enemy.dropExp = 25;
        enemy.totalDamage = enemy.hp;
        Call(battle, "enemyDamageHit", false);
        GameObject window = Get<GameObject>(battle, "expWindowObject");
        UILabel count = Get<UILabel>(battle, "expNumLabel");

        Assert.True(window.activeSelf);
        Assert.Equal("0", count.text);
        Assert.Equal(25, Get<int>(battle, "dropMonsterExp"));
        GameScene.Frames(60);
        Assert.Equal("25", count.text);
        EngineHost.Reset();
    }

    // One of the floor's two enemies is down and cleared away: the enemies' turn counts down the one left and passes
    // over the fallen one (whose turn count, cleared away with it, threw).
    [Fact]
    public void TheEnemiesTurnPassesOverAnEnemyAlreadyDefeated()
    {
        battleMain battle = QuestBattle();
        IdleAgent();
        battle.EnemyList[0].totalDamage = battle.EnemyList[0].hp;
        Call(battle, "enemyDamageHit", false);
        Call(battle, "enemyDelete", 0);
        int fallen = battle.EnemyList[0].attackTurn;
        int countdown = battle.EnemyList[1].attackTurn;
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_BREAK_END);

        for (int i = 0; i < 600 && Get<battleMain._SEQ_PUZZLE>(battle, "mSeq") < battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END; i++)
        {
            GameScene.Frames(1);
        }

        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END, Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        Assert.Equal((fallen, countdown - 1), (battle.EnemyList[0].attackTurn, battle.EnemyList[1].attackTurn));
        EngineHost.Reset();
    }

    [Fact]
    public void AtAQuestTurnsEndAnEnemyWhoseEscapeTurnsRunOutLeaves()
    {
        battleMain battle = QuestBattle("\"attackInterval\":3,", "\"attackInterval\":3,\"escape\":1,\"escapeTurn\":1,");
        IdleAgent();
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_ESCAPE);

        for (int i = 0; i < 600 && Get<battleMain._SEQ_PUZZLE>(battle, "mSeq") == battleMain._SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_ESCAPE; i++)
        {
            GameScene.Frames(1);
        }

        gb2Enemy leaving = battle.EnemyList[1];
        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_GIMMICK_TURN_END, Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        Assert.True(leaving.deadEscapeFlag);
        Assert.Null(leaving.enemyPrefab);
        Assert.Equal(gb2Enemy._ENEMY_STATE._ENEMY_STATE_NONE, leaving.state);
        Assert.NotNull(battle.EnemyList[0].enemyPrefab);
        Assert.Equal(800, battle.EnemyList[0].hp);
        Assert.Single(battle.EnemyEscapeList);
        EngineHost.Reset();
    }

    [Fact]
    public void WhenAFloorsLastEnemyIsDownTheTurnEndsIntoTheNextFloorWhoseSaveAResumeReads()
    {
        battleMain battle = QuestBattle();
        IdleAgent();
        battle.EnemyList[0].totalDamage = battle.EnemyList[0].hp;
        battle.EnemyList[1].totalDamage = battle.EnemyList[1].hp;
        Call(battle, "enemyDamageHit", false);
        Set(battle, "mSeqPlay", battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_INIT);
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END);

        // Through the turn's end, the map's move and the second floor's opening into its piece selection.
        for (int i = 0; i < 900 && Get<battleMain._SUB_SEQ_PLAY_PUZZLE>(battle, "mSeqPlay") != battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT; i++)
        {
            GameScene.Frames(1);
        }

        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN, Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        Assert.Equal(1, Get<int>(battle, "stageNo"));
        Assert.Equal(new[] { 3000 }, battle.EnemyList.ConvertAll(e => e.hp));
        Assert.True(Get<bool>(battle, "bossFloor"));
        UnityEngine.Object.Destroy(battle.gameObject);

        GameManager.instance.Resume = true;
        battleMain resumed = BattleObject();
        RunToSelection(resumed);

        Assert.Equal(1, Get<int>(resumed, "stageNo"));
        Assert.Equal(new[] { 3000 }, resumed.EnemyList.ConvertAll(e => e.hp));
        EngineHost.Reset();
    }

    [Fact]
    public void ATurnWhoseEnemiesRemainEndsWithASaveAndComesBackToThePiecesSelection()
    {
        battleMain battle = QuestBattle();
        battle.EnemyList[0].hp = 123;
        Set(battle, "mSeqPlay", battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_INIT);
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END);
        RunToSelection(battle);
        UnityEngine.Object.Destroy(battle.gameObject);

        GameManager.instance.Resume = true;
        battleMain resumed = BattleObject();
        RunToSelection(resumed);

        Assert.Equal(0, Get<int>(resumed, "stageNo"));
        Assert.Equal(new[] { 123, 600 }, resumed.EnemyList.ConvertAll(e => e.hp));
        EngineHost.Reset();
    }

    // A board-making ability (20 red): a turn that ends with 20 red pieces or fewer on the board redraws it with 20.
    [Fact]
    public void AtATurnsEndABoardMakingAbilityRedrawsTheBoardWithItsCountOfItsColour()
    {
        battleMain battle = QuestBattle();
        DataAssetManager.Instance.LoadTableSync("AbilityTable");
        ((AbilityTable)DataAssetManager.Instance.GetTable("AbilityTable")).AddData(new AbilityTable.AbilityData { ability_id_ = 42, type_ = (int)masterDataManager.AUTO_SKILL_EFFECT.AUTO_SKILL_EFFECT_PIECE_NUM_BORDER_REFRESH, attribute_ = 1, effect_value_ = 20 });
        battle.BattlePlayer.unitData[0].skillData.setAbilitySkill(42, false);
        gb2Puzzle._PZL_TYPE red = battle.getMonsterAttributeEggType(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED);
        Set(battle, "mSeqPlay", battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_INIT);
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END);
        RunToSelection(battle);

        Assert.True(System.Array.FindAll(battle.Pzl, p => p.type == red).Length >= 20);
        EngineHost.Reset();
    }

    [Fact]
    public void WhenTheStagesLimitTurnsAreUsedUpWithEnemiesLeftTheTurnEndsInAGameOver()
    {
        battleMain battle = QuestBattle("\"clearBorderTurn\":10,", "\"clearBorderTurn\":10,\"stageLimitTurn\":1,");
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END);

        for (int i = 0; i < 300 && Get<battleMain._SEQ_PUZZLE>(battle, "mSeq") >= battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END && Get<battleMain._SEQ_PUZZLE>(battle, "mSeq") <= battleMain._SEQ_PUZZLE._SEQ_PUZZLE_TURN_END; i++)
        {
            GameScene.Frames(1);
        }

        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_CHECK, Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        Assert.True(Get<bool>(battle, "gameOverFlag"));
        EngineHost.Reset();
    }

    // Runs the battle's own frames (the engine's with it) until a side may select pieces again or the battle leaves
    // the board for its end.
    static battleMain._SEQ_PUZZLE RunPvPTurn(battleMain battle)
    {
        battle.enabled = false;
        for (int i = 0; i < 600; i++)
        {
            GameScene.Frames(1);
            Call(battle, "Update");
            battleMain._SEQ_PUZZLE seq = Get<battleMain._SEQ_PUZZLE>(battle, "mSeq");
            if (seq == battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN && Get<battleMain._SUB_SEQ_PLAY_PUZZLE>(battle, "mSeqPlay") == battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT) return seq;
            if (seq == battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PVP_RESULT && UIManager.GetTopModal() is ModalPvPResult) return seq;
        }
        return Get<battleMain._SEQ_PUZZLE>(battle, "mSeq");
    }

    // A match on the board, as the side whose turn it is makes it.
    static void Match(battleMain battle)
    {
        Board(battle, "1,2 2,2 3,2");
        Set(battle, "mSeqPlay", battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_DELETE_CHECK);
    }

    // An arena battle against the stand-in server: my match hits the rival's unit and the turn passes to the rival,
    // whose match hits mine and passes it back; my next match downs the rival's last unit, which ends the battle in
    // the PvP result, sent (110501) and shown as a win.
    [Fact]
    public void APvPBattlesTurnPassesToTheOtherSideAndItsEndOpensThePvPResult()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        Scene();
        GameObject agent = new GameObject("APIAgent");
        agent.SetActive(false);
        agent.AddComponent<APIAgent>();
        agent.AddComponent<APIAccessCallbackChecker>();
        agent.SetActive(true);
        masterDataManager.Instance.IsUserDataValid = true;
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_PVP;
        gb2PlayerUnit mine = new gb2PlayerUnit { attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, unitAttack = 1000, unitHp = 500, unitMaxHp = 500, playerFlag = true };
        gb2PlayerUnit theirs = new gb2PlayerUnit { attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, unitAttack = 100, unitHp = 2500, unitMaxHp = 2500 };
        battleMain battle = Battle(mine);
        battle.BattlePlayer.playerUserId = 1;
        battlePlayerData rival = new battlePlayerData { playerUserId = 2, unitData = new[] { theirs } };
        Set(battle, "battleEnemyPlayer", rival);
        Set(battle, "turnBattleEnemyPlayer", rival);
        Set(battle, "pieceNotSelectObject", new GameObject("pieceNotSelect"));
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN);
        masterDataManager.Instance.worldQuestData.dungeonResultData = null;

        Match(battle);
        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN, RunPvPTurn(battle));
        Assert.Same(rival, battle.BattlePlayer);
        Assert.Equal(2, battle.BattleMultiData.multiTurnUserId);
        Assert.InRange(theirs.unitHp, 1, 2500 - 1300);
        Assert.Equal(500, mine.unitHp);

        Match(battle);
        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN, RunPvPTurn(battle));
        Assert.Equal(1, battle.BattleMultiData.multiTurnUserId);
        Assert.InRange(mine.unitHp, 1, 500 - 130);

        Match(battle);
        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PVP_RESULT, RunPvPTurn(battle));
        Assert.True(theirs.checkDead());
        Assert.NotNull(masterDataManager.Instance.worldQuestData.dungeonResultData);
        Assert.True(Get<bool>(UIManager.GetTopModal(), "m_isWin"));
        // The championship's result, opened with the same result data, runs its count through to its end.
        UIManager.ShowModal("ModalChampionshipResult", new Dictionary<string, object> { { "IsWin", true }, { "EnemyData", rival } });
        ModalChampionshipResult championship = Assert.IsType<ModalChampionshipResult>(UIManager.GetTopModal());
        Assert.True(LocalServer.RunUntil(() => Get<ModalChampionshipResult.seqResult>(championship, "m_seqResult") == ModalChampionshipResult.seqResult._END));
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NORMAL;
        EngineHost.Reset();
    }

    // A multiplayer battle that goes on alone (its guest's single mode): the turn's end decides the next turn before
    // the arousal, which falls to the player left alone, on a new seed, with the last turn's
    // moves dropped.
    [Fact]
    public void AMultiplayerTurnEndDecidesTheNextTurnsPlayerAndSeedBeforeThePiecesSelection()
    {
        battleMain battle = QuestBattle();
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_MULTI;
        battleMultiData multi = battle.BattleMultiData;
        multi.multiOffLineMode = true;
        multi.multiUserId = 7;
        multi.multiTurnUserId = 3;
        multi.multiRandSeed = 5;
        multi.multiMemberInfoList.Add(new battleMultiData.MULTI_MEMBER_INFO { id = 3 });
        multi.multiMemberInfoList.Add(new battleMultiData.MULTI_MEMBER_INFO { id = 7, connect = true });
        multi.multiSelectHistoryList.Add(new battleMultiData.MULTI_SELECT_HISTORY());
        Set(battle, "mSeqPlay", battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_INIT);
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_TURN_END);

        List<battleMain._SEQ_PUZZLE> seen = new List<battleMain._SEQ_PUZZLE>();
        for (int i = 0; i < 300 && Get<battleMain._SUB_SEQ_PLAY_PUZZLE>(battle, "mSeqPlay") != battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT; i++)
        {
            GameScene.Frames(1);
            seen.Add(Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        }

        Assert.Contains(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_DECISION_WAIT, seen);
        Assert.True(seen.IndexOf(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MULTI_TURN_START) < seen.IndexOf(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_UNIT_AROUSAL));
        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN, Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        Assert.Equal((7, 1), (multi.multiTurnUserId, multi.multiTurnOrder));
        Assert.NotEqual(5, multi.multiRandSeed);
        Assert.Empty(multi.multiSelectHistoryList);
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NORMAL;
        EngineHost.Reset();
    }
    // A guild war against two parties: when my attack downs the first one, the second comes in (from the guild war's
    // list of opponents) with its cut-in, and the battle goes on to a piece selection instead of the result.
    [Fact]
    public void InAGuildWarTheNextOpponentsPartyComesInWhenOneIsDefeated()
    {
        Scene();
        IdleAgent();
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_GUILD_WAR;
        masterDataManager.Instance.battleData.battleGuildWarEnemyPlayerMonsterLists = new[]
        {
            new[] { new BattlePlayerMonsterList() },
            new[] { new BattlePlayerMonsterList { OwnerUserId = 9, Hp = 3000, Attack = 100 } },
        };
        battleMain battle = Battle(new gb2PlayerUnit { attribute = monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED, unitAttack = 1000, unitHp = 500, unitMaxHp = 500, playerFlag = true });
        battlePlayerData first = new battlePlayerData { playerUserId = 8, unitData = new[] { new gb2PlayerUnit { unitHp = 100, unitMaxHp = 100 } } };
        Set(battle, "battleEnemyPlayer", first);
        Set(battle, "turnBattleEnemyPlayer", first);
        Set(battle, "pieceNotSelectObject", new GameObject("pieceNotSelect"));
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN);
        Match(battle);

        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN, RunPvPTurn(battle));
        Assert.Equal(battleMain._SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_END, Get<battleMain._SEQ_PVP_CUTIN>(battle, "m_seqPvpCutin"));
        battlePlayerData second = Get<battlePlayerData>(battle, "battleEnemyPlayer");
        Assert.Equal(9, second.playerUserId);
        Assert.Equal(3000, second.unitData[0].unitHp);
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NORMAL;
        EngineHost.Reset();
    }
    // An arena battle started from its start data (the rival's deck beside the player's) opens with the cut-in and
    // runs into the first side's piece selection, both parties built from the decks.
    [Fact]
    public void AnArenaBattleOpensWithItsCutInIntoTheFirstSidesPieceSelection()
    {
        GameScene.Start();
        DungeonStartReply();
        DungeonStartData start = masterDataManager.Instance.worldQuestData.dungeonStartData;
        start.EnemyDeckMonsters = start.DeckMonsters;
        start.GimmickData ??= new DungeonGimmickData[0];
        start.puzzleBoardForm ??= string.Empty;
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_PVP;
        battleMain battle = BattleObject();
        RunToSelection(battle);

        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN, Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        Assert.Equal(battleMain._SEQ_PVP_CUTIN._SEQ_PVP_CUTIN_END, Get<battleMain._SEQ_PVP_CUTIN>(battle, "m_seqPvpCutin"));
        Assert.Equal(new[] { 1200, 900, 700 }, System.Array.ConvertAll(Get<battlePlayerData>(battle, "battleEnemyPlayer").unitData, u => u.unitHp));
        Assert.Equal(battle.BattlePlayer.playerUserId, battle.BattleMultiData.multiTurnUserId);
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NORMAL;
        EngineHost.Reset();
    }

    // The solo tower's score popup (as the result opens it) totals every score of the dungeon's result, also those past
    // its rows of bonus scores (the popup without its prefab has none).
    [Fact]
    public void TheSoloTowersScoreTotalsEveryScoreOfTheResult()
    {
        GameScene.Start();
        masterDataManager.Instance.worldQuestData.dungeonResultData = new DungeonResultData
            { scoreDataList = new List<ScoreData> { new ScoreData { Score = 1200 }, new ScoreData { Score = 300 } } };

        UIManager.ShowModal("PopupSoloTowerScore", null, null);
        PopupSoloTowerScore score = Assert.IsType<PopupSoloTowerScore>(UIManager.GetTopModal());

        Assert.True(LocalServer.RunUntil(() => Get<GameObject>(score, "GO_NEXT_BUTTON").activeSelf));
        Assert.True(Get<GameObject>(score, "GO_BEST_SCORE").activeSelf);
        Assert.True(LocalServer.RunUntil(() => Get<UILabel>(score, "L_SCORE").text == "1,500"));
        EngineHost.Reset();
    }
}

// The end of a quest battle against a server that answers the dungeon result (090003) as the stand-in server does.
public class BattleEndTests : IDisposable
{
    readonly List<string> results = new List<string>();
    readonly LocalServer server;
    string rankingScore;    // a score event's score in the dungeon result's reply

    // Each activity asked is answered with the stand-in server's data/<id>.json ({} if none); the results are kept.
    public BattleEndTests()
    {
        server = new LocalServer(call =>
        {
            if (call.Path == "/app/LaunchController") return (200, "{\"userId\":42}", 0);
            string asked = (call.Body.Split('&').FirstOrDefault(p => p.StartsWith("activityList=")) ?? "activityList={}").Substring(13);
            System.Text.Json.Nodes.JsonObject replies = new System.Text.Json.Nodes.JsonObject();
            foreach (var activity in System.Text.Json.Nodes.JsonNode.Parse(asked).AsObject())
            {
                string file = System.IO.Path.Combine(GameServer.DefaultDataDir, activity.Key + ".json");
                replies[activity.Key] = System.IO.File.Exists(file) ? System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(file)) : new System.Text.Json.Nodes.JsonObject();
            }
            if (replies.ContainsKey("090003")) lock (results) results.Add(asked);
            if (replies.ContainsKey("090003") && rankingScore != null) replies["090003"]["rankingScore"] = System.Text.Json.Nodes.JsonNode.Parse(rankingScore);
            return (200, "{\"venus_status\":1,\"resData\":" + replies.ToJsonString() + ",\"reqData\":" + asked + "}", 0);
        });
    }

    public void Dispose()
    {
        server.Dispose();
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
    }

    static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // The quest battle of the stand-in server's start reply, signed in, run into its piece selection.
    static (UIManager, battleMain) QuestBattle()
    {
        UIManager manager = TestScene.Load();
        Assert.True(LocalServer.RunUntil(() => APIAgent.Instance.userId == 42 && !APIAgent.Instance.IsActive()));
        // The party's monsters in the master data, as the start's download gives it.
        DataAssetManager.Instance.LoadTableSync("MonsterTable");
        MonsterTable table = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
        foreach (int id in new[] { 1001, 1002, 1003 }) table.AddData(new MonsterTable.MonsterData { monster_id_ = id, max_level_ = 10, experience_type_ = 1 });
        MasterDataAssets.LoadMonsterData();
        string start = System.IO.File.ReadAllText(System.IO.Path.Combine(GameServer.DefaultDataDir, "090002.json"));
        masterDataManager.Instance.worldQuestData.dungeonStartData = new response_WORLD_START_DUNGEON(new JSONObject(start)).CreateDungeonStartData();
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NORMAL;
        UIManager.ChangeScreen("ScreenBattle", null, "", false);
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen is ScreenBattle));
        battleMain battle = ((ScreenBattle)manager.m_ActiveScreen).m_battleMainObject.GetComponent<battleMain>();
        Assert.True(LocalServer.RunUntil(() => Get<battleMain._SUB_SEQ_PLAY_PUZZLE>(battle, "mSeqPlay") == battleMain._SUB_SEQ_PLAY_PUZZLE._SUB_SEQ_PLAY_PUZZLE_SELECT, 20000));
        return (manager, battle);
    }

    [Fact]
    public void TheLastFloorsLastEnemyDownSendsTheResultAndItsScreenLeadsBackToTheWorldMap()
    {
        (UIManager manager, battleMain battle) = QuestBattle();
        Set(battle, "stageNo", 1);
        Set(battle, "turnCount", 3);
        Set(battle, "maxCombo", 4);
        battle.BattlePlayer.unitData[1].unitHp = 450;
        foreach (gb2Enemy enemy in battle.EnemyList) enemy.totalDamage = enemy.hp;
        battle.GetType().GetMethod("enemyDamageHit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(battle, new object[] { false });
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END);

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalStageClear, 20000));
        string sent = results.Single();
        Assert.Contains("\"clear\":1", sent);
        Assert.Contains("\"waveNum\":2", sent);
        Assert.Contains("\"maxCombo\":4", sent);
        Assert.Contains("\"unitHpList\":{\"0\":1200,\"1\":450,\"2\":700}", sent);
        Assert.Equal(120, masterDataManager.Instance.worldQuestData.dungeonResultData.totalMoney);

        ModalStageClear result = (ModalStageClear)UIManager.GetTopModal();
        Assert.True(LocalServer.RunUntil(() => { result.DialogTapped(); return manager.m_ActiveScreen != null && manager.m_ActiveScreen.name == "ScreenWorldMap"; }, 20000));
        Assert.False(LocalQuestMgr.isExistSaveFile());
    }

    [Fact]
    public void APartyWipedOutIsOfferedAContinueAndARetireSendsTheLossAndGoesBackToTheWorldMap()
    {
        (UIManager manager, battleMain battle) = QuestBattle();
        foreach (gb2PlayerUnit unit in battle.BattlePlayer.unitData)
        {
            unit.unitHp = 0;
            unit.state = gb2PlayerUnit._UNIT_STATE._UNIT_STATE_DEAD;
        }
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_CHECK);

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalGameOver, 20000));
        ((ModalGameOver)UIManager.GetTopModal()).RetireButtonPressed();
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen != null && manager.m_ActiveScreen.name == "ScreenWorldMap", 20000));

        string sent = results.Single();
        Assert.Contains("\"clear\":2", sent);
        Assert.Contains("\"waveNum\":1", sent);
        Assert.Contains("\"unitHpList\":{\"0\":0,\"1\":0,\"2\":0}", sent);
    }

    // The back button in the piece selection opens the battle's option; its retire, confirmed, sends the retire (no
    // result of the battle) and goes back to the world map.
    [Fact]
    public void TheOptionsRetireSendsTheRetireAndGoesBackToTheWorldMap()
    {
        (UIManager manager, battleMain battle) = QuestBattle();
        battle.onBackMenuButton();
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalGameOption, 20000));
        UIManager.GetTopModal().transform.Find("Wrap/RetireBtn").SendMessage("OnClick");
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalRetireConfirmation, 20000));
        UIManager.GetTopModal().transform.Find("Wrap/RetireBtn").SendMessage("OnClick");

        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen != null && manager.m_ActiveScreen.name == "ScreenWorldMap", 20000));
        Assert.Contains("\"clear\":3", results.Single());
        Assert.False(LocalQuestMgr.isExistSaveFile());
    }

    // A stage whose start brought a story (090010's worldStoryFlg and worldStoryInfo): once the result is sent, the story
    // plays, its message moved on by taps, and closes into the result.
    [Fact]
    public void AClearOfAStageWithAStoryPlaysItBeforeTheResult()
    {
        (UIManager manager, battleMain battle) = QuestBattle();
        masterDataManager.Instance.battleData.battleInfo.AnimationType = 1;
        masterDataManager.Instance.worldQuestData.worldStoryInfo = new List<WorldStoryInfo> { new WorldStoryInfo(1, 0, 0, 0, 0, false, false, "STORY_TEST", 0, 0) };
        foreach (gb2Enemy enemy in battle.EnemyList) enemy.totalDamage = enemy.hp;
        battle.GetType().GetMethod("enemyDamageHit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(battle, new object[] { false });
        Set(battle, "stageNo", 1);
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END);

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is WindowStoryAnimation, 20000));
        Assert.Single(results);
        WindowStoryAnimation story = (WindowStoryAnimation)UIManager.GetTopModal();
        Transform tap = story.transform.Find("Tap");
        UILabel message = story.transform.Find("Message/Text").GetComponent<UILabel>();
        Assert.True(LocalServer.RunUntil(() => { tap.SendMessage("OnClick"); return message.text == "..."; }, 20000));
        Assert.True(LocalServer.RunUntil(() => { tap.SendMessage("OnClick"); return UIManager.GetTopModal() is ModalStageClear; }, 20000));
    }

    // A story whose message types out by itself: the tap after it ends that step only; a tap during the next step (the
    // monster moving in, no message) doesn't cut that step short.
    [Fact]
    public void ATapAfterAMessageTypedOutEndsOnlyItsStep()
    {
        (UIManager manager, battleMain battle) = QuestBattle();
        masterDataManager.Instance.battleData.battleInfo.AnimationType = 1;
        masterDataManager.Instance.worldQuestData.worldStoryInfo = new List<WorldStoryInfo> {
            new WorldStoryInfo(1, 0, 0, 0, 0, false, false, "STORY_TEST", 0, 0), new WorldStoryInfo(1, 0, 0, 0, 2, false, false, "", 0, 0) };
        foreach (gb2Enemy enemy in battle.EnemyList) enemy.totalDamage = enemy.hp;
        battle.GetType().GetMethod("enemyDamageHit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(battle, new object[] { false });
        Set(battle, "stageNo", 1);
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_ABILITY_TURN_END);

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is WindowStoryAnimation, 20000));
        WindowStoryAnimation story = (WindowStoryAnimation)UIManager.GetTopModal();
        Transform tap = story.transform.Find("Tap");
        tap.SendMessage("OnClick");
        Assert.True(LocalServer.RunUntil(() => Get<bool>(story, "IsMessageComplete"), 20000));
        tap.SendMessage("OnClick");
        Assert.True(LocalServer.RunUntil(() => Get<int>(story, "CurrentComma") == 1 && Get<int>(story, "WaitingCount") == 1, 20000));
        tap.SendMessage("OnClick");
        EngineHost.Run(3, 1f / 30f);
        Assert.Equal(1, Get<int>(story, "CurrentComma"));
    }

    // A score event's battle: the party wiped out, no continue is offered; the loss sent, its reply's score is shown
    // before the way back.
    [Fact]
    public void AScoreEventsGameOverShowsTheScoreOfItsResultBeforeTheWayBack()
    {
        rankingScore = "{\"stageId\":1,\"score\":500,\"totalScore\":0}";
        (UIManager manager, battleMain battle) = QuestBattle();
        masterDataManager.Instance.worldQuestData.eventRankingScore = EventRankingScore.response_WORLD_END_DUNGEON(new JSONObject("{\"rankingScore\":" + rankingScore + "}"));
        foreach (gb2PlayerUnit unit in battle.BattlePlayer.unitData)
        {
            unit.unitHp = 0;
            unit.state = gb2PlayerUnit._UNIT_STATE._UNIT_STATE_DEAD;
        }
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_CHECK);

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is PopupScore, 20000));
        Assert.Contains("\"clear\":2", results.Single());
        Assert.Equal(500, masterDataManager.Instance.worldQuestData.eventRankingScore.totalScore);
        PopupScore score = (PopupScore)UIManager.GetTopModal();
        Assert.True(LocalServer.RunUntil(() => { score.Hide(); return manager.m_ActiveScreen != null && manager.m_ActiveScreen.name == "ScreenWorldMap"; }, 20000));
        // A total score opens the drop bonus's score instead: its score panel goes above the modal's own.
        UIManager.ShowModal("ModalScoreDropBonus", new Dictionary<string, object>());
        UIBase dropBonus = Assert.IsType<ModalScoreDropBonus>(UIManager.GetTopModal());
        Assert.True(LocalServer.RunUntil(() => Get<bool>(dropBonus, "m_isDepthSet"), 3000));
    }

    [Fact]
    public void AContinueBringsTheWholePartyBackAtFullHpAndTheEnemiesTurnGoesOn()
    {
        (UIManager manager, battleMain battle) = QuestBattle();
        foreach (gb2PlayerUnit unit in battle.BattlePlayer.unitData)
        {
            unit.unitHp = 0;
            unit.state = gb2PlayerUnit._UNIT_STATE._UNIT_STATE_DEAD;
        }
        Set(battle, "mSeq", battleMain._SEQ_PUZZLE._SEQ_PUZZLE_GAMEOVER_CHECK);

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalGameOver, 20000));
        ((ModalGameOver)UIManager.GetTopModal()).ContinueButtonPressed();
        Assert.True(LocalServer.RunUntil(() => Get<battleMain._SEQ_PUZZLE>(battle, "mSeq") < battleMain._SEQ_PUZZLE._SEQ_PUZZLE_GAME_END, 20000));

        Assert.Equal(new[] { 1200, 900, 700 }, System.Array.ConvertAll(battle.BattlePlayer.unitData, u => u.unitHp));
        Assert.Equal(1, battle.ContinueCount);
        Assert.Equal(new[] { 1, 0 }, battle.FloorContinueNum);
        Assert.Empty(results);
    }
}

// Battles against live players: a second client on the stand-in server's socket (MatchingTests' second player), in the
// room that the game's own lobby made or matched, sending what the other player's game sends.
public class LiveBattleTests
{
    static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    // A message of the other player's to the game's user, of the given data.
    static void Say(SocketSystem from, int to, SOCKET_INDEX_TYPE type, SendCategory category, params (string, object)[] data)
    {
        Message message = new Message(category, null, null, from.playerID, type);
        message.socketAddToList(to);
        foreach ((string key, object value) in data) message.socketAddDataList(key, value);
        from.AddMessage(message);
    }

    // An arena battle, the rival matched through the game's lobby. The rival (first to enter, so first to play) says
    // it has loaded, then drags a piece one cell right and lets go: the game replays the move on its board, tells the
    // rival it has all of it, and goes on to the rival's attack.
    [Fact]
    public void TheRivalsMovesComeFromTheSocketAndAreReplayedOnTheBoardInItsTurn()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        List<JSONObject> heard = new List<JSONObject>();
        SocketSystem rival = MatchingTests.Other(heard, SOCKET_INDEX_TYPE.FOR_PVP);
        int rivalRoom = MatchingTests.Ask(rival, heard, "110202", new Dictionary<string, object> { { "deckNum", 0 } }).GetInt("roomId", 0);
        MatchingTests.Ask(rival, heard, "110301", new Dictionary<string, object> { { "roomId", rivalRoom } });
        PvPSystem.PvPInfo.InitializeData(PvPInfomation.PvPType.BATTLE_ARENA);
        bool matched = false;
        PvPSystem.PvPLobby.CreateLobby(0, () => PvPSystem.PvPLobby.EntryPvP(() => matched = true, (t, m) => { }, () => { }, (go, stop) => { }), (t, m) => { }, () => { });
        Assert.True(LocalServer.RunUntil(() => matched, 10000));

        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_PVP;
        UIManager.ChangeScreen("ScreenBattle", null, "", false);
        Assert.True(LocalServer.RunUntil(() => UIManager.CurrentScreen() is ScreenBattle));
        battleMain battle = ((ScreenBattle)UIManager.CurrentScreen()).m_battleMainObject.GetComponent<battleMain>();
        Say(rival, PvPSystem.Instance.UserID, SOCKET_INDEX_TYPE.FOR_PVP, SendCategory.SEND_ONCE, ("m", (int)PvPInfomation.GameState.WAIT_OTHER));
        Assert.True(LocalServer.RunUntil(() => Get<battleMain._SUB_SEQ_PUZZLE_SELECT>(battle, "mSeqPuzzleSelect") == battleMain._SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_MULTI_STAND_BY, 20000));
        Assert.Equal(2, battle.BattleMultiData.multiTurnUserId);

        Say(rival, PvPSystem.Instance.UserID, SOCKET_INDEX_TYPE.FOR_PVP, SendCategory.SEND_ONCE, ("g", 0), ("I", 3), ("G", 0), ("s", new List<int> { 0, 0, 2, 4 }), ("x", new List<int> { 1, 2, 2, 2 }), ("y", new List<int> { 2, 2, 2, 2 }),
            ("X", new List<int> { 0, 0, 0, 0 }), ("Y", new List<int> { 0, 0, 0, 0 }));

        // The piece in hand ends on the cell the rival let it go; the turn's one move is counted and the rival's
        // party attacks.
        Assert.True(LocalServer.RunUntil(() => Get<battleMain._SEQ_PUZZLE>(battle, "mSeq") != battleMain._SEQ_PUZZLE._SEQ_PUZZLE_MAIN, 20000));
        object held = battle.GetType().GetField("m_selectMas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(battle);
        Assert.Equal((2, 2), ((int)held.GetType().GetField("indexX").GetValue(held), (int)held.GetType().GetField("indexY").GetValue(held)));
        Assert.Equal(1, Get<int>(battle, "turnCount"));
        Assert.Equal(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PVP_BATTLE_MAIN, Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
        Assert.Equal(2, Get<battlePlayerData>(battle, "turnBattlePlayer").playerUserId);
        Assert.True(LocalServer.RunUntil(() => heard.Any(m => m["f"] != null)));

        // Both go on to the next turn, the game's: its move (the user's drag) is sent to the rival, and once the rival
        // has it all, the game's party attacks.
        Say(rival, PvPSystem.Instance.UserID, SOCKET_INDEX_TYPE.FOR_PVP, SendCategory.SEND_ONCE, ("u", (int)PvPInfomation.GameState.OTHER_TURN_FINISH));
        TestScene.Tap(UnityEngine.Object.FindObjectOfType<UIManager>(), "drag 0 0 1 0\n");
        Assert.True(LocalServer.RunUntil(() => heard.Any(m => m["g"] != null), 20000));
        int[] moves = heard.Last(m => m["g"] != null).GetIntArray("s");
        Assert.Equal((int)battleMultiData.MULTI_ACTION_STATE.MULTI_ACTION_STATE_END, moves[^1]);
        Assert.True(LocalServer.RunUntil(() => Get<battleMain._SUB_SEQ_PUZZLE_SELECT>(battle, "mSeqPuzzleSelect") == battleMain._SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_PVP_STAND_BY, 20000));
        LocalServer.RunUntil(() => false, 300);
        Assert.Equal(battleMain._SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_PVP_STAND_BY, Get<battleMain._SUB_SEQ_PUZZLE_SELECT>(battle, "mSeqPuzzleSelect"));
        Say(rival, PvPSystem.Instance.UserID, SOCKET_INDEX_TYPE.FOR_PVP, SendCategory.SEND_ONCE, ("f", 1));
        Assert.True(LocalServer.RunUntil(() => Get<battleMain._SEQ_PUZZLE>(battle, "mSeq") == battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PVP_BATTLE_MAIN, 20000));
        Assert.Equal(PvPSystem.Instance.UserID, Get<battlePlayerData>(battle, "turnBattlePlayer").playerUserId);
        GameManager.instance.GameMode = GameManager.GAME_MODE.GAME_MODE_NORMAL;
    }

    // A multiplayer battle that the game hosts: its quest popup, the guild room, a guest who joins, the play button (as
    // MatchingTests starts it).
    [Fact]
    public void TheHostDecidesEachTurnForTheRoomAndATurnSkippedPassesToTheEnemies()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, "touch 2\n");
        PopupQuestConfirm popup = Assert.IsType<PopupQuestConfirm>(UIManager.GetTopModal());
        popup.StartMultiPlay();
        ModalMultiSelect select = null;
        Assert.True(LocalServer.RunUntil(() => (select = UnityEngine.Object.FindObjectOfType<ModalMultiSelect>()) != null && select.CurrentState == UIBase.UIState.READY, 10000), UIManager.GetTopModal()?.name);
        select.BtnSelectGuild();
        Assert.True(LocalServer.RunUntil(() => MultiplayerSystem.Lobby.isCreateLobbySuccess, 30000));
        List<JSONObject> heard = new List<JSONObject>();
        SocketSystem guest = MatchingTests.Other(heard, SOCKET_INDEX_TYPE.FOR_MULTI);
        MatchingTests.Ask(guest, heard, "120103", new Dictionary<string, object> { { "roomId", MultiplayerSystem.Lobby.GetLobbyID().ToString() }, { "deckNum", "0" } });
        Assert.True(LocalServer.RunUntil(() => MultiplayerSystem.Lobby.GetUserIDList().Contains(2)));
        // Each picks two monsters into the shared party (the guest as its lobby says its picks); then the host plays.
        TestScene.Tap(manager, "PopupMultiPlayerLobby/Rows/Row2/Monster1 UserSelect\nPopupMultiPlayerLobby/Rows/Row2/Monster2 UserSelect\n");
        Say(guest, MultiplayerSystem.Lobby.GetHostID(), SOCKET_INDEX_TYPE.FOR_MULTI, SendCategory.SEND_ONCE, ("sd", 1),
            ("No0", new Dictionary<string, int> { { "ui", 2 }, { "um", 1001 }, { "pi", 2 } }), ("No1", new Dictionary<string, int> { { "ui", 2 }, { "um", 1002 }, { "pi", 3 } }));
        TestScene.Tap(manager, "PlayBtn OnClick\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle", 30000));
        battleMain battle = ((ScreenBattle)manager.m_ActiveScreen).m_battleMainObject.GetComponent<battleMain>();

        // The guest answers the host's turn messages and says every so often (as a guest's game does) that it has
        // finished its part of the turn.
        int host = MultiplayerSystem.Lobby.GetHostID();
        guest.setCheckUserIDList(new List<int> { host });
        guest.addCheckResponse();
        int frames = 0;
        List<battleMain._SEQ_PUZZLE> seen = new List<battleMain._SEQ_PUZZLE>();
        bool Until(System.Func<bool> done)
        {
            if (frames++ % 30 == 0) Say(guest, host, SOCKET_INDEX_TYPE.FOR_MULTI, SendCategory.SEND_ONCE, ("m", (int)MultiplayerSystem.MultiGameState.FINISHED_TURN));
            seen.Add(Get<battleMain._SEQ_PUZZLE>(battle, "mSeq"));
            return done();
        }

        // The host decides the first turn: the member after it, the guest, with a seed, sent to the guest; the host
        // waits for the guest's moves.
        Assert.True(LocalServer.RunUntil(() => Until(() => Get<battleMain._SUB_SEQ_PUZZLE_SELECT>(battle, "mSeqPuzzleSelect") == battleMain._SUB_SEQ_PUZZLE_SELECT._SUB_SEQ_PUZZLE_MULTI_STAND_BY), 30000));
        JSONObject turn = heard.Last(m => m["n"] != null);
        Assert.Equal(2, turn.GetInt("n", 0));
        Assert.Equal((2, turn.GetInt("t", 0)), (battle.BattleMultiData.multiTurnUserId, battle.BattleMultiData.multiRandSeed));

        // The guest skips its turn: the host tells the room, and the turn passes to the enemies with no move made,
        // then to the next member, the host.
        int moves = Get<int>(battle, "turnCount");
        seen.Clear();
        Say(guest, host, SOCKET_INDEX_TYPE.FOR_MULTI, SendCategory.FROM_SENDER, ("sk", 2));
        Assert.True(LocalServer.RunUntil(() => Until(() => heard.Last(m => m["n"] != null).GetInt("n", 0) == host), 30000));
        Assert.True(seen.IndexOf(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_SKIP) < seen.IndexOf(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_ENEMY_TERN));
        Assert.DoesNotContain(battleMain._SEQ_PUZZLE._SEQ_PUZZLE_PLAYER_TERN, seen);
        Assert.Contains(heard, m => m.GetInt("sk", 0) == 2 && m.GetInt("from", 0) == host);
        Assert.True(MultiplayerSystem.Game.IsAlreadySkip);
        Assert.Equal(moves, Get<int>(battle, "turnCount"));
    }
}
