/*
 * Runs the startup splash. It lowers the frame rate, creates the StartUp prefab and checks for a
 * writable data path, quitting through an error modal if there is none. With a path, it performs
 * cleanups guarded by PlayerPrefs flags. The startup coroutine then waits for the SDK, loads the
 * message table, rejects non-genuine builds, loads client data and the sound and performance
 * settings, and moves to the download title screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScreenSplash : UIScreen
{
    #region メンバーデータ

    /// <summary>
    /// A stored MessageForceVer below this deletes the cached MessageTable; e.g. a stored 0 deletes
    /// it and stores 190, so later launches skip the deletion.
    /// </summary>
    private const int MESSAGE_FORCE_VER = 190; // メッセージテーブルを毎回DBから取得するVer.

    private static Action<Dictionary<string, object>> dbd;

    /// <summary>
    /// When false, the write path check is skipped and startup always continues.
    /// </summary>
    private static bool CHECK_WRITE_PATH = true;

    #endregion


    /// <summary>
    /// Empty, so back input does nothing on the splash.
    /// </summary>
    override public void OnBack()
    {
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb); // コールバックを登録

        UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW, UIUtil.eFrameRateType.SUPER_LOW);
        UIUtil.clampResolution();

        // On Android Init runs inside a coroutine. Because AndAppWait has no yield before Init, it
        // still runs during the StartCoroutine call.
        if (DeviceBridge.Platfortm == DeviceBridge.PLATFORM.ANDROID)
        {
            StartCoroutine(AndAppWait());
        }
        else
        {
            Init();
        }
    }

    private IEnumerator AndAppWait()
    {
        Init();
        yield break;
    }

    private void Init()
    {
        UnityEngine.Object.Instantiate(Resources.Load("StartUp/StartUp"));

        // True means there is no usable write path. Only the message table is loaded, for the
        // error text, and no cleanup or startup follows.
        if (CheckMobileDataPath())
        {
            StartCoroutine(NoPath());
        }
        else
        {
            // Wipes all downloaded assets once; later launches skip it while the flag is 1.
            if (PlayerPrefs.GetInt("ResetAssetsv102", 0) == 0)
            {
                AssetManager.DeleteAllAssets();
                PlayerPrefs.SetInt("ResetAssetsv102", 1);
            }

            // ストレージアクセス権限設定時のダウンロードしたファイル消失問題対応
            string oldWritableExternalFilesDir = string.Empty;
            // If reading the external files dir fails, it stays empty, which makes the check below
            // record SAME.
            try
            {
                oldWritableExternalFilesDir = NpDeviceInfoController.GetExternalFilesDir();
            }
            catch
            {
            }

            // Android8.0以上でストレージアクセス権限設定OFF状態でダウンロードしたファイルをONにした時、ファイルが消失していることがある。
            // 対処法：ストレージアクセス権限設定OFF状態でダウンロードしたファイルを明示的に消す
            // チェック方法：端末のストレージアクセス権限設定OFF状態のパスと端末のストレージアクセス権限設定ON状態のパスが異なることを利用して、アプリのバージョンアップ時だけチェックし、場合によってキャッシュファイルを削除する。
            try
            {
                // Runs only when the old dir is known, differs case-insensitively from the current
                // save path, and no result is stored yet. Folder contents are deleted only if
                // either marker file exists there.
                if (!string.IsNullOrEmpty(oldWritableExternalFilesDir) && !oldWritableExternalFilesDir.Equals(AssetManager.SavPath(), StringComparison.OrdinalIgnoreCase) && PlayerPrefs.GetInt("ClrAssetsByChgPermi", 0) == 0)
                {
                    if (System.IO.File.Exists(oldWritableExternalFilesDir + "/ab_version.dat") || System.IO.File.Exists(oldWritableExternalFilesDir + "/notifylist.dat"))
                    {
                        UIUtil.DeleteFolderContents(oldWritableExternalFilesDir + "/");
                        UIUtil.chgWritePermiResult = UIUtil.CHG_WRITE_PERMI_RESULT.DIFF_DEL;
                    }
                    else
                    {
                        UIUtil.chgWritePermiResult = UIUtil.CHG_WRITE_PERMI_RESULT.DIFF_BUT_SKIP;
                    }
                    // Stores the result's int value under the flag, so later launches skip this
                    // branch while that value is non-zero.
                    PlayerPrefs.SetInt("ClrAssetsByChgPermi", (int)UIUtil.chgWritePermiResult);
                    PlayerPrefs.Save();
                }
                else
                {
                    UIUtil.chgWritePermiResult = UIUtil.CHG_WRITE_PERMI_RESULT.SAME;
                }
            }
            catch(System.Exception e)
            {
                // Errors are logged and startup continues; chgWritePermiResult keeps its previous
                // value.
                Debug.LogError("ClrAssets Failed " + e.GetType().FullName + ":" + e.Message);
            }

            if (PlayerPrefs.GetInt("MessageForceVer", 0) < MESSAGE_FORCE_VER)
            {
                DataAssetManager.Instance.DeleteTable("MessageTable");
                PlayerPrefs.SetInt("MessageForceVer", MESSAGE_FORCE_VER);
            }

            StartCoroutine(startup());
        }
    }

    /// <summary>
    /// True marks the error case: checking is enabled and DeviceBridge.WriteDataPath is null or
    /// empty.
    /// </summary>
    private bool CheckMobileDataPath()
    {
        if (!CHECK_WRITE_PATH)
        {
            return false;
        }
        Debug.Log("Checking write path: "+DeviceBridge.WriteDataPath);
        if(string.IsNullOrEmpty(DeviceBridge.WriteDataPath)) {
            return true; //データのある場所にアクセスできない状態
        }
        return false;
    }

    private IEnumerator NoPath()
    {
        yield return StartCoroutine(DataAssetManager.Instance.LoadTable_Async("MessageTable"));
        ShowNoPathModal();
    }

    /// <summary>
    /// The button text is the fixed string Close, and closing the modal quits the app.
    /// </summary>
    public void ShowNoPathModal()
    {
        var data = new Dictionary<string, object>();
        data.Add("Title", UIManager.LocalizeKey("ERROR_OTHER_TITLE2", "Error"));
        data.Add("Message", UIManager.LocalizeKey("ERROR_OTHER_MESSAGE2", "An unexpected error has occured.  Rebooting device may solve this issue."));
        data.Add("ConfirmText", "Close");
        UIManager.ShowModal("ModalMessage", data, x => 
            { Application.Quit(); });
    }
    /// <summary>
    /// The order matters: the SDK is initialized first, the message table loads before any
    /// localized modal, and ClientDataMgr.LoadAll runs before option values are read from it.
    /// </summary>
    private IEnumerator startup()
    {
        while (!AndAppManager.IsSdkInitialized)
        {
            yield return new WaitForEndOfFrame();
        }

        // ロード
        yield return StartCoroutine(DataAssetManager.Instance.LoadTable_Async("MessageTable"));

        // Acts only where the genuine check is available. A failed check shows a quitting modal
        // and ends startup without changing screen.
        if (Application.genuineCheckAvailable && !Application.genuine)
        {
            Debug.LogWarning(
                "Application.genuine=" + Application.genuine +
                "  :  Application.genuineCheckAvailable=" + Application.genuineCheckAvailable
             );
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Title", UIManager.LocalizeTitleKey("ERROR_GENUINE", "整合性エラー"));
            param.Add("Message", UIManager.LocalizeKey("ERROR_GENUINE", "不正なアクセスを検知しました。\nお客様の端末ではアプリを遊ぶ事が出来ません。"));
            UIManager.ShowModal("ModalMessage", param, x => { Application.Quit(); });

            yield break;
        }
        yield return new WaitForSeconds(0.1f);

        // データロード
        ClientDataMgr.LoadAll();

        // サウンドの設定読み込み
        GameSoundManager.Instance.updateBGMSetting();
        GameSoundManager.Instance.updateSESetting();
        GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_TITLE, -1, 0.0f, 0.0f, true, true );


        // UIFrameRate
        UIUtil.maximumFrameRate = (UIUtil.eFrameRateType)ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.OPTION_PERFORMANCE, 4);
        Debug.LogWarning("Maximum frame rate set to: " + UIUtil.maximumFrameRate);

        masterDataManager.Instance.isSafeMode = ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.OPTION_SAFEMODE, 0);

        // Two frames pass before the fade to the download title screen.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        UIManager.ChangeScreen("ScreenDownloadTitle", null, "FadeBlack");
    }
}
