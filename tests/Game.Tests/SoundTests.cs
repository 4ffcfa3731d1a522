using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SoundTests
{
    static OptionsDialog ShowOptions()
    {
        return (OptionsDialog)UIManager.ShowModal("PopupOptions");
    }

    static AudioSource BgmSource()
    {
        return GameSoundManager.Instance.GetComponents<AudioSource>()[0];
    }

    [Fact]
    public void VolumesSetOnTheOptionDialogAreSavedAndPlayAfterARestart()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "SoundTests-" + Guid.NewGuid().ToString("N"));
        string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        try
        {
            ClientDataMgr.ResetAll();
            GameScene.Start();
            OptionsDialog dialog = ShowOptions();
            Assert.Equal(1f, dialog.m_sliderBGM.GetComponent<UISlider>().value);

            dialog.m_sliderBGM.GetComponent<UISlider>().value = 0.4f;
            dialog.But_BGM();
            dialog.m_sliderSE.GetComponent<UISlider>().value = 0f;
            dialog.But_SE();
            Assert.Equal(GameSoundManager.Instance.getNowVolume() * 0.4f, BgmSource().volume, 3);
            dialog.Hide();
            Application.Quit();

            // A new start: the engine reads the preferences file again and the client data is the defaults'.
            ClientDataMgr.ResetAll();
            GameScene.Start();

            Assert.Equal(40, ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.OPTION_BGM));
            Assert.Equal(GameSoundManager.Instance.getNowVolume() * 0.4f, BgmSource().volume, 3);
            Assert.True(Array.TrueForAll(GameSoundManager.Instance.GetComponents<AudioSource>()[2..], s => s.mute));
            dialog = ShowOptions();
            Assert.Equal(0.4f, dialog.m_sliderBGM.GetComponent<UISlider>().value, 3);
            Assert.Equal(0f, dialog.m_sliderSE.GetComponent<UISlider>().value);
        }
        finally
        {
            EngineHost.Reset();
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
