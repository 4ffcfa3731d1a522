using UnityEngine;
using Xunit;

// The engine stand-in is one static scene: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A run of the tests keeps its data (saves, preferences, downloaded bundles such as the master tables) in a folder
// of its own, removed when it ends, unless GAME_DATA_DIR names one.
static class TestData
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR"))) return;
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(dir)) Directory.Delete(dir, true); };
    }
}

public class StartTests
{
    [Fact]
    public void TheFirstSceneRunsFromTheSplashIntoTheDownloadTitle()
    {
        EngineHost.Reset();
        UIManager manager = FirstScene.Load();
        EngineHost.Run(60, 1f / 30f);

        Assert.Equal("ScreenDownloadTitle", manager.m_ActiveScreen.name);
        EngineHost.Reset();
    }

    // The overlays that the scene lists are shown by name (the title's tap shows SpinnerBottomLeft), the
    // announcement banner with its script.
    [Fact]
    public void TheScenesOverlaysAreShownByName()
    {
        TestScene.Load();
        foreach (string name in new[] { "BlackSheet", "BrickSheet", "Spinner", "SpinnerBottomLeft" })
        {
            Assert.True(UIManager.ShowOverlay(name).activeSelf);
        }
        Assert.NotNull(UIManager.Internal.GetOverlay("GlobalAnnouncement").GetComponent<OverlayGlobalAnnouncement>());
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
    }

    // A new install's start as the user runs it (the README's two input lines): the title's tap signs in
    // and logs in, the terms are agreed to, and the game starts into the world map.
    [Fact]
    public void TheTitlesTapAndTheAgreementLeadANewInstallIntoTheWorldMap()
    {
        string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        string dataDir = Directory.CreateTempSubdirectory("new-install-").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        try
        {
            using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
            using ServerHost host = new ServerHost(server.Port);
            UIManager manager = TestScene.Load();
            Taps taps = new Taps(new StringReader("ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n"));

            Assert.True(LocalServer.RunUntil(() => taps.Step(manager) != null && !taps.Pending, 60000));
            Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);
            Assert.True(ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.SYSTEM_AGREEMENT));
        }
        finally
        {
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
            Directory.Delete(dataDir, true);
        }
    }

    // A new install that declines the terms is shown the policy; once that is closed, the title's tap asks for the
    // terms again, and agreeing to them starts the game into the world map.
    [Fact]
    public void TermsDeclinedShowThePolicyAndOnceItIsClosedTheTitlesTapAsksAgain()
    {
        string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        string dataDir = Directory.CreateTempSubdirectory("new-install-").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        ClientDataMgr.ResetAll();
        try
        {
            using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
            using ServerHost host = new ServerHost(server.Port);
            UIManager manager = TestScene.Load();
            TestScene.Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnCancel\nPopupTopPolicy BackButton\n"
                + "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n");

            Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);
        }
        finally
        {
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
            Directory.Delete(dataDir, true);
        }
    }

    // A new user's tutorial (data-new-user: LOGIN's tutorial status 0) as the README runs it: the first battle's steps
    // ask for their boards' taps (its start, its turn's end, its combos), the first drag is the one its cursor shows,
    // and its end goes on to the tutorial's next step, the world map, with that step kept for the next start; the
    // second quest's battle leads to the tutorial's gacha, whose end (TUTORIAL_END) takes the user, the tutorial done,
    // back to the world map.
    [Fact]
    public void ANewUsersTutorialBattleRunsItsStepsAndGoesOnToTheWorldMap()
    {
        string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("new-user-").FullName);
        try
        {
            string data = GameServer.DefaultDataDir;
            using GameServer server = new GameServer(GameServer.FreePort(), Path.Combine(data, "..", "data-new-user") + Path.PathSeparator + data);
            using ServerHost host = new ServerHost(server.Port);
            UIManager manager = TestScene.Load();
            Taps start = new Taps(new StringReader("ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n"));
            Assert.True(LocalServer.RunUntil(() => start.Step(manager) != null && !start.Pending, 60000));
            string board = "TutorialOverlay/CommonBoard OnClick\n";
            TestScene.Tap(manager, board + "drag 5 1 1 2\n" + board + "drag 3 2 2 2\n" + board + "drag 0 2 1 1\n" + board
                + string.Concat(Enumerable.Repeat("ModalStageClear DialogTapped\n", 5)));

            Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenWorldMap", 10000));
            Assert.Equal(TutorialManager._SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_SECOND_QUEST, TutorialManager.Instance.Sequence);
            Assert.Equal((int)TutorialManager._SEQ_TUTORIAL._SEQ_SHOW_TAP_ARROW_ON_SECOND_QUEST, TutorialManager.Instance.CheckPoint);

            TestScene.Tap(manager, "touch 2\nPopupQuestConfirm StartSinglePlay\ndrag 5 2 4 2\ndrag 2 2 1 2\ndrag 3 2 3 1\ndrag 4 1 4 0\n"
                + "drag 5 1 5 0\ndrag 2 3 1 3\ndrag 1 2 4 2\n" + string.Concat(Enumerable.Repeat("ModalStageClear DialogTapped\n", 5)) + board
                + "ShopResult OnTapClose\nListPartGachaDetailRun OnPushRunSingle\nPopupGachaConfirm OnOK\nModalMonsterGetAnimation OnPress\n"
                + "TutorialOverlay/CommonBoardSmall OnClick\nTutorialOverlay/CommonBoardSmall OnClick\nModalMonsterInformation OnBack\n"
                + "ModalGachaResultList/CloseButton OnClick\nPopupTutorialGachaRetry/RetryEndButton OnClick\n", maxMs: 180000);
            Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);
            Assert.Equal(TutorialManager._SEQ_TUTORIAL._SEQ_TUTORIAL_END, TutorialManager.Instance.Sequence);
            Assert.Equal(TutorialData.STATUS.FINISH, masterDataManager.Instance.tutorialData.Status);
        }
        finally
        {
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            Directory.Delete(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), true);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
        }
    }

    // A request that outlives its timeouts is told apart from other failures (its dialog's code is E-CL198).
    [Fact]
    public void ARequestPastItsTimeoutsIsReportedAsTimedOut()
    {
        using LocalServer server = new LocalServer(call => (200, "{}", 3000));
        TestScene.Load();
        masterDataManager.Instance.connectTimeout = 0;
        masterDataManager.Instance.sendTimeout = 0;
        masterDataManager.Instance.receiveTimeout = 1;
        APIRequest request = new APIRequest();
        request.SetDictRequest(new Dictionary<string, string> { { "000503", "{}" } });
        System.Collections.IEnumerator send = request.CheckThenStartRequest(true, true, true).send();

        Assert.True(LocalServer.RunUntil(() => !send.MoveNext()));
        request.FinishRequest();
        Assert.True(request.IsError());
        Assert.True(request.IsTimeOut());
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
    }
}
