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

    // The setting goes back first, so the engine's reset reloads the player prefs from the usual folder.
    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
        ForgetQuestSaveData();
        Directory.Delete(dataDir, true);
    }

    // What a new process forgets: LocalQuestMgr keeps the quest's save data it wrote and read in statics.
    static void ForgetQuestSaveData()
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
}
