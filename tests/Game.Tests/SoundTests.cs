using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SoundTests
{
    static AudioSource BgmSource()
    {
        return GameSoundManager.Instance.GetComponents<AudioSource>()[0];
    }

    // The footer's "other" tab, then the other menu's options entry (OtherScreenController.GoOptions).
    static OptionsDialog ShowOptions(UIManager manager)
    {
        TestScene.Tap(manager, "Footer OnTapOther\nModalOther GoOptions\n");
        return (OptionsDialog)UIManager.GetTopModal();
    }

    // From the world map (a user past the tutorial, on the stand-in server): the volumes that the options dialog's
    // sliders are dragged to play at once and are saved as it closes, a push setting turned off is sent (020301) and kept; at the next start the music
    // plays at the saved volume, SE muted, and the dialogs show what was set.
    [Fact]
    public void VolumesAndPushSettingsSetFromTheWorldMapAreSavedAndHoldAfterARestart()
    {
        string dataDir = Directory.CreateTempSubdirectory("SoundTests-").FullName;
        string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        try
        {
            using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
            using ServerHost host = new ServerHost(server.Port);
            ClientDataMgr.ResetAll();
            UIManager manager = TestScene.Load();
            TestScene.Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n");
            Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);
            UIManager.HideAllModals();
            OptionsDialog dialog = ShowOptions(manager);
            Assert.Equal(1f, dialog.m_sliderBGM.GetComponent<UISlider>().value);

            TestScene.Tap(manager, "BGM OnDragTo 0.4\nSE OnDragTo 0\n");
            Assert.Equal(GameSoundManager.Instance.getNowVolume() * 0.4f, BgmSource().volume, 3);
            TestScene.Tap(manager, "PopupOptions OnBack\nModalOther GoPushOptions\nPopupOptionsPush But_LIFE\nPopupOptionsPush But_Decide\n");
            Assert.IsType<OtherScreenController>(UIManager.GetTopModal());

            // A new start: the engine reads the preferences file again and the client data is the defaults'.
            Application.Quit();
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            ClientDataMgr.ResetAll();
            manager = TestScene.Load();
            TestScene.Tap(manager, "ScreenDownloadTitle OnTapStart\n");

            Assert.Equal(40, ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.OPTION_BGM));
            Assert.Equal(GameSoundManager.Instance.getNowVolume() * 0.4f, BgmSource().volume, 3);
            Assert.True(Array.TrueForAll(GameSoundManager.Instance.GetComponents<AudioSource>()[2..], s => s.mute));
            Assert.False(ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_LIFE));
            Assert.True(ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.PUSH_EVENT));
            UIManager.HideAllModals();
            dialog = ShowOptions(manager);
            Assert.Equal(0.4f, dialog.m_sliderBGM.GetComponent<UISlider>().value, 3);
            Assert.Equal(0f, dialog.m_sliderSE.GetComponent<UISlider>().value);
        }
        finally
        {
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
            ClientDataMgr.ResetAll();
            Directory.Delete(dataDir, true);
        }
    }

    [Fact]
    public void TheMusicFallsToHalfWhileAModalIsOpenAndComesBackWhenTheLastOneCloses()
    {
        GameScene.Start();
        UIBase first = UIManager.ShowModal("PopupCredit");
        UIBase second = UIManager.ShowModalNoBgmFade("ModalPassConfirm");
        EngineHost.RunFrame(2f);
        Assert.Equal(UIManager.BGM_FADE_ON_POPUP, GameSoundManager.Instance.getNowVolume());

        second.Hide();
        EngineHost.RunFrame(2f);
        Assert.Equal(UIManager.BGM_FADE_ON_POPUP, GameSoundManager.Instance.getNowVolume());
        first.Hide();
        EngineHost.RunFrame(2f);

        Assert.Equal(0, UIManager.GetModalCount());
        Assert.Equal(1f, GameSoundManager.Instance.getNowVolume());
        EngineHost.Reset();
    }
}
