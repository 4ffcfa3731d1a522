using System.IO;
using UnityEngine;
using Xunit;

// The master tables of the stand-in server's bundle list, downloaded by the title and loaded from their files,
// into a data folder of the test's own (the downloads stay there).
public class MasterTableTests : IDisposable
{
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "MasterTableTests-" + Guid.NewGuid().ToString("N"));
    readonly string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");

    public MasterTableTests()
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

    // After the tap the title downloads the listed table bundles and loads each one: the monster table then holds
    // the server's monsters, and the message lookup its messages.
    [Fact]
    public void AfterTheStartTheMasterTablesHoldTheServersRows()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = TestScene.Load();
        Assert.True(LocalServer.RunUntil(() => APIAgent.Instance.userId == 100001, 20000));
        ScreenDownloadTitle title = (ScreenDownloadTitle)manager.m_ActiveScreen;

        Assert.True(LocalServer.RunUntil(() => { title.OnTapStart(); return Monsters().Length > 0; }, 60000));
        Assert.Equal(new[] { 1001, 1002, 1003, 2001, 2002, 2003, 1004, 1005 }, System.Array.ConvertAll(Monsters(), m => m.monster_id_));
        Assert.Equal("リトライ", UIManager.LocalizeKey("RETRY_BTN"));
    }

    static MonsterTable.MonsterData[] Monsters()
    {
        MonsterTable table = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
        return table != null ? table.GetAllData : new MonsterTable.MonsterData[0];
    }
}
