using System;
using System.IO;
using UnityEngine;
using Xunit;

// The world map's jobs from the start, against the stand-in server: a stage's quest, an event mode, a new user's
// tutorial.
public class WorldMapTests : IDisposable
{
    readonly string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
    readonly string dataDir = Directory.CreateTempSubdirectory("world-map-").FullName;

    public WorldMapTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
        Directory.Delete(dataDir, true);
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
    // battle, at its first puzzle step.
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
        Assert.Equal(TutorialManager._SEQ_TUTORIAL._SEQ_PUZZLE_STEP_1_1, TutorialManager.Instance.Sequence);
    }
}
