using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The footer's menu on the world map, tapped as the user taps it (example/'s input lines), against the stand-in server.
public class FooterTests : IDisposable
{
    readonly string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
    readonly string dataDir = Directory.CreateTempSubdirectory("footer-").FullName;

    public FooterTests()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
        Directory.Delete(dataDir, true);
    }

    static void Tap(UIManager manager, string lines)
    {
        Taps taps = new Taps(new StringReader(lines));
        Assert.True(LocalServer.RunUntil(() => taps.Step(manager) != null && !taps.Pending, 60000));
    }

    static T Open<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
    }

    // From the world map the "other" tab opens the other menu, whose options entry (its button) opens the options
    // dialog; with both closed by the back key, the gacha tab changes to the gacha top.
    [Fact]
    public void TheOtherTabLeadsToTheOptionsAndTheGachaTabToTheGachaTop()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = TestScene.Load();
        Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n");
        Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);

        Tap(manager, "Footer OnTapOther\n");
        OtherScreenController other = Open<OtherScreenController>();
        Assert.NotNull(other);
        ListPartOther options = other.GetComponentsInChildren<ListPartOther>()
            .Single(part => part.GetComponentInChildren<UILabel>().text == UIManager.LocalizeKey("OPTION_TITLE"));
        options.transform.Find("Button").SendMessage("OnClick");
        Assert.True(LocalServer.RunUntil(() => Open<OptionsDialog>() != null));

        manager.AndroidBackButton();
        Assert.True(LocalServer.RunUntil(() => Open<OptionsDialog>() == null));
        manager.AndroidBackButton();
        Assert.True(LocalServer.RunUntil(() => Open<OtherScreenController>() == null));
        Taps gacha = new Taps(new StringReader("Footer OnTapGacha\n"));
        Assert.True(LocalServer.RunUntil(() => gacha.Step(manager) == null && manager.m_ActiveScreen is ScreenGachaTop, 60000));
    }
}
