using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TransferTests
{
    // Starts the install whose data is in the folder, against the running server, into the world map, and opens the
    // transfer menu: the footer's "other" tab, then the other menu's data transfer entry (GoTransfer).
    static UIManager StartInto(string dataDir)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        ClientDataMgr.ResetAll();
        UIManager manager = TestScene.Load();
        TestScene.Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n");
        UIManager.HideAllModals();
        TestScene.Tap(manager, "Footer OnTapOther\nModalOther GoTransfer\n");
        return manager;
    }

    // One install issues a transfer code on the print dialog (000102); another types the first one's id and code into
    // the input dialog (000103), is sent back to the title, and its next start is the first one's user.
    [Fact]
    public void ACodeIssuedOnOneInstallMovesAnotherToItsUserThroughTheTitle()
    {
        string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        string first = Directory.CreateTempSubdirectory("transfer-from-").FullName;
        string second = Directory.CreateTempSubdirectory("transfer-to-").FullName;
        try
        {
            using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
            using ServerHost host = new ServerHost(server.Port);
            UIManager manager = StartInto(first);
            long user = APIAgent.Instance.userId;
            TestScene.Tap(manager, "PopupTransferPlatformSelect TransferOutId\nPopupTransferPrint ButtonTransfer\n");
            string id = GameObject.Find("V_ID").GetComponent<UILabel>().text;
            string code = GameObject.Find("V_CODE").GetComponent<UILabel>().text;
            Assert.True(ClientDataMgr.LoadTransferInfo(out string kept, out _));
            Assert.Equal(code, kept);
            Application.Quit();

            manager = StartInto(second);
            Assert.NotEqual(user, APIAgent.Instance.userId);
            TestScene.Tap(manager, "PopupTransferPlatformSelect TransferInId\nBox_ID Insert " + id + "\nBox_Code Insert " + code + "\n"
                + "PopupTransferInput InputButton\nPopupTransferIdComplete CloseButton\nScreenDownloadTitle OnTapStart\n");

            Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);
            Assert.Equal(user, APIAgent.Instance.userId);
        }
        finally
        {
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
            ClientDataMgr.ResetAll();
            Directory.Delete(first, true);
            Directory.Delete(second, true);
        }
    }
}
