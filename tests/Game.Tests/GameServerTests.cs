using UnityEngine;
using Xunit;

// The program's start against the stand-in game server (stubs/GameServer) with its own data.
public class GameServerTests : IDisposable
{
    public void Dispose()
    {
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
    }

    // The title signs in; its tap sends the LOGIN batch, whose whole reply the game takes in (a user past the
    // tutorial, on the server's clock) before the title goes on to its bundle check, which marks the
    // install's friend referral as seen.
    [Fact]
    public void TheStartSignsInAndTakesTheLoginBatchsReply()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = TestScene.Load();
        PlayerPrefs.DeleteKey("FriendReferal");
        Assert.True(LocalServer.RunUntil(() => APIAgent.Instance.userId == 100001));
        ScreenDownloadTitle title = (ScreenDownloadTitle)manager.m_ActiveScreen;

        // A tap counts once the title waits for it.
        Assert.True(LocalServer.RunUntil(() => { title.OnTapStart(); return PlayerPrefs.GetInt("FriendReferal") == 1; }, 20000));
        Assert.InRange(masterDataManager.Instance.ServerUnixTime, UIUtil.DeviceUtcNowTimeDouble - 60, UIUtil.DeviceUtcNowTimeDouble);
        Assert.Equal(TutorialData.STATUS.FINISH, masterDataManager.Instance.tutorialData.Status);
    }
}
