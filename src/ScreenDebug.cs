/*
 * Debug screen built on UIScreen whose handlers open overlays and modals through UIManager. The
 * two movie-streaming handlers set ConnectionLock and show a spinner overlay. Success and Fail
 * clear that lock and show a titled message modal. While the lock is set, OnBack does nothing, so
 * the screen stays put until one of those two runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScreenDebug : UIScreen
{
    [SerializeField] private UILabel debugTimeOffLabel;
    [SerializeField] private UILabel debugForceWinLabel;
    [SerializeField] private UILabel debugColorChangeLabel;
    [SerializeField] private UILabel debugBlueScreenLabel;
    [SerializeField] private UILabel debugForceBeatLabel;
    [SerializeField] private UILabel debugChampionshipLabel;
    [SerializeField] private GameObject m_debugList;

    private WindowIndicator Indicator;
    /// <summary>
    /// Set by the streaming handlers and cleared only by Success and Fail; while it is true,
    /// further streaming taps and back navigation are ignored.
    /// </summary>
    private bool ConnectionLock;


    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
    }

    public void BtnArtifactGachaTop()
    {
    }

    public void ArtifactGachaSuccess()
    {
    }

    public void BtnRecoverAllLife()
    {
    }

    public void BtnWorldMapAllClear()
    {
    }

    public void BtnAquireSoul()
    {
    }

    public void BtnAcuireAllMonster()
    {
    }

    public void GetAllMonsterMaxStat()
    {
    }

    public void MonsterSuccess()
    {
    }

    public void BtnPuzzleSelectTimeOff()
    {
    }

    public void BtnBattleForceWin()
    {
    }

    public void BtnBattleColorChange()
    {
    }

    public void BtnBlueScreenOff()
    {
    }

    public void BtnBattleForceBeat()
    {
    }

    public void BtnChampionshipDebug()
    {
    }

    public void BtnCloudClear()
    {
    }

    public void BtnMovieTestSD_Streaming()
    {
        // A second tap while the lock is set returns early, so the spinner overlay is not opened
        // again.
        if (ConnectionLock)
        {
            return;
        }

        ConnectionLock = true;
        UIManager.ShowOverlay("Spinner", null, null);
    }

    public void BtnMovieTestHD_Streaming()
    {
        if (ConnectionLock)
        {
            return;
        }

        ConnectionLock = true;
        UIManager.ShowOverlay("Spinner", null, null);
    }

    public void BtnMovieClearCache()
    {
        MoviePlayer.ClearVideoCache();
    }

    public void BtnSelectableRedl()
    {
    }

    public void BtnResetSubTutorial()
    {
    }

    public void BtnInputDebug()
    {
    }

    public void BtnLocationCacheClear()
    {
    }

    public void BtnTeldevoPrefsJsonClear()
    {
    }

    //成功
    public void Success()
    {
        // Clearing the lock before showing the modal lets back navigation and the streaming
        // buttons work again.
        ConnectionLock = false;

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("Title", "DEBUG-API");
        d.Add("Message", "成功しました！");
        UIManager.ShowModal("ModalMessage", d, null, false);

    }

    //失敗
    public void Fail()
    {
        ConnectionLock = false;

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("Title", "DEBUG-API");
        d.Add("Message", "失敗しました！");
        UIManager.ShowModal("ModalMessage", d, null, false);

    }

    public override void OnBack()
    {
        // Back navigation is swallowed while the lock is set, keeping the spinner in place until
        // Success or Fail runs.
        if (ConnectionLock == true)
        {
            return;
        }
        base.OnBack();
    }


    public void OnTapDev()
    {
    }

    public void OnTapDevDevdevelop()
    {
    }

    public void OnTapStable()
    {
    }

    public void OnTapDeviceCacheDelete()
    {
    }

    /**
    * チャットオーバーレイ表示
    */
    public void ShowChatOverlay()
    {
        UIManager.ShowOverlay("OverlayChat", null, null);
    }

    private void ClearAll()
    {
    }
}
