using System;
using System.IO;
using UnityEngine;
using Xunit;

// The world map's jobs from the start, against the stand-in server: a stage's quest, an event mode, a new user's
// tutorial.
public class WorldMapTests : NewDataFolderTest
{
    public WorldMapTests() : base("world-map-")
    {
    }

    public override void Dispose()
    {
        base.Dispose();
        ForgetQuestSaveData();
    }

    // What a new process forgets: LocalQuestMgr keeps the quest's save data it wrote and read in statics.
    internal static void ForgetQuestSaveData()
    {
        foreach (string name in new[] { "SaveOtherData", "LoadOtherData" })
        {
            typeof(LocalQuestMgr).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        }
    }

    // The README's two input lines: the title's tap and the agreement.
    static UIManager Start(GameServer server)
    {
        UIManager manager = TestScene.Load();
        Taps taps = new Taps(new StringReader("ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n"));
        Assert.True(LocalServer.RunUntil(() => taps.Step(manager) != null && !taps.Pending, 60000));
        return manager;
    }

    // A new user (LOGIN's tutorial status 0) goes from the title's tap and the agreement into the tutorial's first
    // battle, at its first puzzle step (its first board).
    [Fact]
    public void ANewUserGoesFromTheTitleIntoTheTutorialsFirstBattle()
    {
        string data = GameServer.DefaultDataDir;
        using GameServer server = new GameServer(GameServer.FreePort(), Path.Combine(data, "..", "data-new-user") + Path.PathSeparator + data);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start(server);

        bool ok = LocalServer.RunUntil(() => manager.m_ActiveScreen.name == "ScreenBattle", 60000);
        Assert.True(ok, manager.m_ActiveScreen.name + " " + manager.m_ActiveScreen.CurrentState + " " + UIManager.GetTopModal()?.name + " " + TutorialManager.Instance.Sequence + " " + masterDataManager.Instance.tutorialData.Status);
        Assert.Equal(TutorialData.STATUS.NOT_FINISH, masterDataManager.Instance.tutorialData.Status);
        Assert.InRange(TutorialManager.Instance.Sequence, TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_1, TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_3);
    }

    // A quest cut short (the tutorial's first battle, its start saved by QuestManager.QuestStart) resumes at the next
    // start: LOGIN says resume, the title asks whether to go on with it, and yes opens the battle of the same dungeon.
    [Fact]
    public void AQuestCutShortResumesIntoItsBattleAtTheNextStart()
    {
        string data = GameServer.DefaultDataDir;
        int dungeonId;
        using (GameServer server = new GameServer(GameServer.FreePort(), Path.Combine(data, "..", "data-new-user") + Path.PathSeparator + data))
        using (ServerHost host = new ServerHost(server.Port))
        {
            UIManager first = Start(server);
            Assert.True(LocalServer.RunUntil(() => first.m_ActiveScreen.name == "ScreenBattle", 60000));
            dungeonId = GameManager.instance.SelectDungeonId;
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            ForgetQuestSaveData();
        }
        Assert.True(LocalQuestMgr.isExistSaveFile());

        using (GameServer server = new GameServer(GameServer.FreePort(), Path.Combine(data, "..", "data-resume") + Path.PathSeparator + data))
        using (ServerHost host = new ServerHost(server.Port))
        {
            UIManager manager = TestScene.Load();
            Taps taps = new Taps(new StringReader("ScreenDownloadTitle OnTapStart\nModalMessage NextButton\n"));
            Assert.True(LocalServer.RunUntil(() => taps.Step(manager) != null && !taps.Pending && manager.m_ActiveScreen.name == "ScreenBattle", 60000));
            Assert.Equal(dungeonId, GameManager.instance.SelectDungeonId);
            Assert.True(MultiplayerSystem.Instance.isResume);
        }
    }

    // From the world map a user touches a stage (example's touch line: a finger down and up at the stage's point on the
    // map's camera, which the map's gestures take as a tap): its quest popup opens, the popup's single play starts the
    // quest (WORLD_DUNGEON_START) and the battle's screen opens on the server's dungeon (its seed).
    [Fact]
    public void AStagesQuestPopupStartsTheQuestAndTheBattleOpens()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start(server);
        Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);

        TestScene.Tap(manager, "touch 2\nPopupQuestConfirm StartSinglePlay\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle", 60000));
        Assert.Equal(2, GameManager.instance.SelectDungeonId);
        Assert.Equal(12345, masterDataManager.Instance.worldQuestData.dungeonStartData.RandomSeed);
    }

    // The solo tower's map object (its event from the world event reply) changes to its screen, which fetches the running
    // event from the server and, the event being open and its how-to not yet seen, shows its first view; past it, the
    // battle start's confirm (PopupSoloTowerConfirm) starts the tower's stage into its battle.
    [Fact]
    public void TheSoloTowersMapObjectOpensItsScreenAndItsConfirmStartsTheBattle()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start(server);

        TestScene.Tap(manager, "touch SoloTower\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenSoloTower" && manager.m_ActiveScreen.transform.Find("First").gameObject.activeSelf, 60000));
        SoloTowerInfo tower = Assert.Single(masterDataManager.Instance.worldQuestData.soloTowerInfoList);
        Assert.Equal(1, tower.worldScoreEventId);
        Assert.True(tower.IsValid);
        Assert.False(manager.m_ActiveScreen.transform.Find("Normal").gameObject.activeSelf);

        TestScene.Tap(manager, "First/Next OnClick\nModalWebWindow Hide\nNormal/Start OnClick\nPopupSoloTowerConfirm/Start OnClick\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle", 60000));
        Assert.Equal(tower.worldStageId, GameManager.instance.SelectDungeonId);
    }

    // The tower's entrance on the world map enters the tower: the tower map reply, the server's map progress for the tower
    // world, fills the tower's event, whose background theme picks the map's art and text; ScreenTowerMap opens on it.
    [Fact]
    public void TheTowersEntranceOpensTheTowersMapWithTheServersTowerEvent()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start(server);

        TestScene.Tap(manager, "touch TowerEventMarker\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenTowerMap" && manager.m_ActiveScreen.CurrentState == UIBase.UIState.READY, 60000));
        Assert.Equal("Fire", masterDataManager.Instance.worldQuestData.towerEventInfo.BackgroundTheme);
        Assert.NotNull(TowerMapDataManager.Instance.TowerMap.GetComponent<TowerMap>().GetMapObjectFromStageId(901));
    }

    // The tower's event ends (its remaining time runs out) while the world map is open: a touch on the tower's entrance
    // refreshes the marker and stays on the world map; it does not enter the tower.
    [Fact]
    public void AnEndedTowerEventsEntranceDoesNotEnterTheTower()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start(server);

        masterDataManager.Instance.worldQuestData.towerEventInfo.RemainingSecond = 0;
        TestScene.Tap(manager, "touch TowerEventMarker\n");
        Assert.False(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name != "ScreenWorldMap", 10000));
    }

    // The encounter's gate (the world event reply's encounter event at its position) changes to ScreenEncounter, which
    // reads the event's top info from the server (WORLD_ENCOUNTER_INFO); past its first help, the level select's stage
    // opens the boss quest's confirm (PopupRebirthQuestConfirm), whose start begins that level's stage.
    [Fact]
    public void TheEncountersGateOpensItsScreenAndItsLevelsQuestStartsTheBattle()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start(server);

        TestScene.Tap(manager, "touch EncounterMarker\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenEncounter" && UIManager.GetTopModal() != null, 60000));
        TreasureEventInfo encounter = masterDataManager.Instance.worldQuestData.GetTreasureEventByType(EventData.EVENT_TYPE.ENCOUNTER);
        Assert.Equal(1001, encounter.GetTopInfo<EncounterInfo>().MainMonsterCategory);

        TestScene.Tap(manager, "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container0/WidgetTipsSlide OnTapRightButton\n"
            + "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightNegaButton\nPopupSlideHelp/Container1/WidgetTipsSlide OnTapRightNegaButton\n"
            + "ScreenEncounter OnTapEnter\nModalEncounterLevelSelect/Select/SelectButton OnClick\nPopupRebirthQuestConfirm/StartButton OnClick\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle", 60000));
        Assert.Equal(encounter.GetTopInfo<EncounterInfo>().StageList[0].StageId, GameManager.instance.SelectDungeonId);
    }

    // The underground's entrance (its gate open and cleared in the world event reply) fades into ModalUnderground on the
    // gate's layer (a first entry shows its help slides and page over it); a stage's row opens its quest popup, whose
    // single play starts that stage.
    [Fact]
    public void TheUndergroundsEntranceOpensItsWindowAndAStagesRowStartsTheBattle()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start(server);

        TestScene.Tap(manager, "touch UndergroundMarker_Fire\n");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ModalUnderground>());
        Assert.Equal(1, masterDataManager.Instance.worldQuestData.UndergroundGateDic[1].NowLayerId);
        Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);

        TestScene.Tap(manager, "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container0/WidgetTipsSlide OnTapRightNegaButton\n"
            + "ModalWebWindow Hide\nListPartUnderground OnClick\nPopupQuestConfirm StartSinglePlay\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle", 60000));
        Assert.Equal(masterDataManager.Instance.worldQuestData.UndergroundStageDic[1][1][0].StageId, GameManager.instance.SelectDungeonId);
    }

    // A gate's confirm and modal kinds are its own, not its list kind: a FieldEvent-listed gate (list type 2) with no
    // modal and no confirm has neither.
    [Fact]
    public void AGatesConfirmAndModalKindsAreItsOwnNotItsListKind()
    {
        UndergroundGateInfo gate = new UndergroundGateInfo(new JSONObject("{\"gateStageId\":3,\"listType\":2,\"confirmType\":1,\"modalType\":0}"));
        Assert.Equal(2, gate.ListPartType);
        Assert.Equal(1, gate.ConfirmType);
        Assert.Equal(0, gate.ModalType);
    }

    // The divine palace (open in the world event reply, the astral world not yet reached) enters ScreenDivinePalaceTop
    // on the server's completion data; its first visit's gift and help closed, it is free: the ranking opens, and the
    // open events' challenge jumps to the event's level on the world map, whose quest popup starts its stage.
    [Fact]
    public void TheDivinePalacesChallengeStartsItsEventsBattle()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start(server);

        TestScene.Tap(manager, "touch DivinePalaceMarker\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenDivinePalaceTop", 60000));
        Assert.True(masterDataManager.Instance.userCompletionData.IsOpen);

        TestScene.Tap(manager, "ModalStageClearItemGet OnPress\nModalWebWindow Hide\nRanking OnClick\n");
        Assert.Equal(ScreenDivinePalace.State.FREE, manager.m_ActiveScreen.GetComponent<ScreenDivinePalace>().GetState());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupRankingList>());

        TestScene.Tap(manager, "PopupRankingList OnBack\nQuickEvent OnClick\nPopupDivinePalaceOrdealDetail/Buttons/Challenge OnClick\n"
            + "PopupQuestPublicity/Wrap/Difficulty/2 OnClick\nPopupQuestConfirm StartSinglePlay\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle", 60000));
        Assert.Equal(masterDataManager.Instance.userCompletionData.GetMonsterData().GetMonsterItemData(2003).GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY.NORMAL).StageId, GameManager.instance.SelectDungeonId);
    }

    // With the user's trophies up to the astral's need (data-astral's world event reply), the divine palace opens the
    // astral selector (ASTRAL_TOP for world 3), whose beast point's button changes to the astral world's ScreenAstralMap;
    // its closed stage shows its arrow and PopupNoEntry's hint until the popup closes; its open stage's quest popup starts
    // that stage.
    [Fact]
    public void TheDivinePalaceOpensTheAstralMapAndItsStagesQuestStartsTheBattle()
    {
        string data = GameServer.DefaultDataDir;
        using GameServer server = new GameServer(GameServer.FreePort(), Path.Combine(data, "..", "data-astral") + Path.PathSeparator + data);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start(server);

        TestScene.Tap(manager, "touch DivinePalaceMarker\nPoints/Beast OnClick\n");
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenAstralMap" && manager.m_ActiveScreen.CurrentState == UIBase.UIState.READY, 60000), manager.m_ActiveScreen?.name);
        Assert.True(masterDataManager.Instance.userCompletionData.AstralIsOpen);
        Assert.Equal(AstralMapDataManager.ASTRAL_TYPE.BEAST, manager.m_ActiveScreen.GetComponent<ScreenAstralMap>().GetAstralType());

        TestScene.Tap(manager, "ModalWebWindow Hide\ntouch 952\n");
        Assert.Equal("NO_ENTRY_HINT_CHALLENGE", UnityEngine.Object.FindObjectOfType<PopupNoEntry>()?.transform.Find("Default/Text").GetComponent<UILabel>().text);
        Assert.NotNull(GameObject.Find("StageArrow"));

        TestScene.Tap(manager, "PopupNoEntry/Default/Close OnClick\ntouch 951\nPopupQuestConfirm StartSinglePlay\n");
        Assert.Null(GameObject.Find("StageArrow"));
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle", 60000));
        Assert.Equal(951, GameManager.instance.SelectDungeonId);
    }

    // An astral top reply with both the image and the data bundle keeps each in its own slot of the area's info.
    [Fact]
    public void TheAstralTopKeepsTheImageAndTheDataBundlesApart()
    {
        TestScene.Load();
        AstralMapDataManager.Instance.SetupAstralTopFromJson(new JSONObject("{\"astralList\":{\"1\":{\"worldAreaId\":25}},"
            + "\"assetbundleImage\":{\"version\":1,\"assetbundlePath\":\"astral_image\"},\"assetbundleData\":{\"version\":2,\"assetbundlePath\":\"astral_data\"}}"));
        AstralAreaInfo info = masterDataManager.Instance.worldQuestData.astralAreaInfoDic[1];
        Assert.Equal("astral_image", info.AssetBundleInfoImage.CreateAssetBundleVersionInfo().FileName);
        Assert.Equal("astral_data", info.AssetBundleInfoData.CreateAssetBundleVersionInfo().FileName);
    }

    // Right after a cold start no tower map reply has filled the tower's events, yet a tower stage is known as the
    // tower world's by its master (so a resumed tower quest fetches the tower's data first); a normal stage stays in
    // the world map's world.
    [Fact]
    public void ATowerStageIsTheTowerWorldsBeforeAnyTowerReply()
    {
        TestScene.Load();
        foreach ((int id, WorldStageMasterData.STAGE_TYPE type) in new[] { (801, WorldStageMasterData.STAGE_TYPE.TOWER), (802, WorldStageMasterData.STAGE_TYPE.NORMAL) })
        {
            WorldStageTable.WorldStageData row = new WorldStageTable.WorldStageData { world_stage_id_ = id, world_area_id_ = 1, type_ = (int)type };
            masterDataManager.Instance.addWorldStageMasterList(WorldStageMasterData.makeInstance(row));
        }
        Assert.Null(masterDataManager.Instance.worldQuestData.worldEventInfoInTower);

        Assert.Equal(WorldQuestData.TOWER_WORLD_ID, WorldMapManager.GetWorldId(801));
        Assert.Equal(WorldQuestData.MAIN_WORLD_ID, WorldMapManager.GetWorldId(802));
    }
}
