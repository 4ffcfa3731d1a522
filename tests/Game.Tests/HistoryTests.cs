using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HistoryTests
{
    // From the world map: the other menu's history entry (GoHistory) lists a link for each kind of history, in
    // ListPartHistory's order; the crystal's link opens PopupHistory on its crystal view once the record reply came.
    [Fact]
    public void TheOtherMenusHistoryListsEachKindAndItsLinkOpensThatHistory()
    {
        string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("HistoryTests-").FullName);
        try
        {
            using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
            using ServerHost host = new ServerHost(server.Port);
            ClientDataMgr.ResetAll();
            UIManager manager = TestScene.Load();
            TestScene.Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n");
            UIManager.HideAllModals();
            TestScene.Tap(manager, "Footer OnTapOther\nModalOther GoHistory\n");

            PopupHistoryListView list = Assert.IsType<PopupHistoryListView>(UIManager.GetTopModal());
            ListPartHistory[] links = list.GetComponentsInChildren<ListPartHistory>();
            Assert.Equal(Enum.GetValues(typeof(ListPartHistory.LIST_ID)).Length, links.Length);
            links[(int)ListPartHistory.LIST_ID.ID_CRYSTAL].OnTap();
            Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is HistoryDialogManager dialog && dialog.HistoryDataOk));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            ClientDataMgr.ResetAll();
        }
    }
}
