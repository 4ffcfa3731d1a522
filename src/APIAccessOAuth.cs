/*
 * Runs an OAuth status check as a per-frame state machine on top of APIAccessBase. SetAccess
 * clears state and picks the first step: a forced dummy error starts at CHECK_OAUTH_STATUS,
 * otherwise the check waits in WAIT_LAUNCH_START until LaunchProcessStarted is called. Update then
 * polls NpOAuthController while online, or decides directly when offline. Success fires the
 * success callback and ends at once; an error shows a maintenance modal or an error dialog and
 * waits until the user's response calls ActionForEnd, which notifies the client and resets to
 * INVALID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class APIAccessOAuth : APIAccessBase
{
    /// <summary>操作段階 </summary>
    private STEP m_eStep = STEP.INVALID;
    /// <summary>
    /// Forces the error branch on the online path even when NpOAuthController reports no
    /// initialization error.
    /// </summary>
    private bool m_bDummyError = false;
    private string m_errorMsg = null;
    /// <summary>
    /// The type selects the maintenance title and the status decides between the maintenance modal
    /// and the generic dialog; both are written only on the online error path.
    /// </summary>
    private int m_errorType;
    private int m_errorStatus;

    /// <summary>メンバーイニシャライズ </summary>
    public APIAccessOAuth()
    {
        Reset();
    }

    /// <summary>WWW通信用メンバークリア </summary>
    public override void Reset()
    {
        base.Reset();

        m_eStep = STEP.INVALID;
        m_bDummyError = false;
        m_errorMsg = null;
    }

    /// <summary>通信の準備を開始する、ブロック指示 </summary>
    public override void SetAccess(Component client, string strSuccessCB, string strErrorCB)
    {
        // Reset runs before base.SetAccess so the step, dummy flag and message from a previous run
        // are cleared before the new callbacks are stored.
        Reset();
        base.SetAccess(client, strSuccessCB, strErrorCB);

        // Cleared at every start; only the maintenance branch of the ERROR step sets it back to
        // true.
        APIAgent.Instance.IsMaintenance = false;
        if (APIAgent.Instance.IsDummyOAuthError == true)
        {
            //強制エラー処理
            m_bDummyError = true;
            m_eStep = STEP.CHECK_OAUTH_STATUS;
        }
        else
        {
            //起動途中なら起動終了の処理を待つ
            //起動中でなければ初期化状況の確認処理に進む
            m_eStep = STEP.WAIT_LAUNCH_START;
        }
    }

    /// <summary> 処理が有効化チェック </summary>
    public override bool IsValid()
    {
        return m_eStep != STEP.INVALID;
    }

    /// <summary> 起動開始待ち状態中 </summary>
    public bool IsWaitLaunchStart()
    {
        return m_eStep == STEP.WAIT_LAUNCH_START;
    }

    /// <summary> 処理中はブロック中 </summary>
    public override bool IsBlockUI()
    {
        // SUCCESS, ERROR and WAIT_FOR_ERROR return false, so the UI is unblocked while an error
        // dialog is shown.
        return m_eStep == STEP.WAIT_LAUNCH_START || m_eStep == STEP.CHECK_OAUTH_STATUS;
    }

    public void LaunchProcessStarted()
    {
        // The guard keeps a late or repeated call from pulling a running check or a finished state
        // back to CHECK_OAUTH_STATUS.
        if (m_eStep == STEP.WAIT_LAUNCH_START)
        {
            m_eStep = STEP.CHECK_OAUTH_STATUS;
        }
    }

    /// <summary>毎フレーム更新 </summary>
    public override IEnumerator Update()
    {
        switch (m_eStep)
        {
            case STEP.WAIT_LAUNCH_START:
                break;
            case STEP.CHECK_OAUTH_STATUS:
                // Online, if NpOAuthController reports neither an error nor initialization, the
                // step stays unchanged and is polled again next frame.
                if (APIAgent.Instance.IsOnline)
                {
                    if (m_bDummyError || NpOAuthController.isInitializedErr())
                    {
                        m_errorType = NpOAuthController.getInitializedErrType();
                        m_errorMsg = NpOAuthController.getInitializedErrMsg();
                        m_errorStatus = NpOAuthController.getInitializedErrStatus();
                        SetOAuthError();
                    }
                    else if (NpOAuthController.isInitialized())
                    {
                        SetOAuthSuccess(NpOAuthController.getUserId());
                        UIUtil.reportGeneralLogByLogStack();
                    }
                }
                else if (APIAgent.Instance.IsDummyOAuthError == true)
                {
                    SetOAuthError();
                }
                else
                {
                    // Offline without the dummy flag, the check succeeds with the fixed id 99999.
                    SetOAuthSuccess(99999);
                }
                break;
            case STEP.SUCCESS:
                // ActionForEnd resets the step to INVALID, so the success callback fires once.
                SetCallbackForSuccess();
                ActionForEnd(null);
                break;
            case STEP.ERROR:
                // Status 3 takes the maintenance path; for example type 4 gives the title " ",
                // which is not empty, so a one-space Title is added, while an unknown type leaves
                // title null and no Title key.
                if (m_errorStatus == 3)
                {
                    Dictionary<string, object> args = new Dictionary<string, object>();
                    args.Add("Message", m_errorMsg);
                    string title = null;
                    switch (m_errorType)
                    {
                        case (int)OAUTH_MAINTENANCE_TYPE.TYPE_EXPECTED_TEMPORARY:
                            title = UIManager.LocalizeKey("MAINTENANCE_POPUP_TITLE_TEMP", "緊急メンテナンス中");
                            break;
                        case (int)OAUTH_MAINTENANCE_TYPE.TYPE_EXPECTED_LONG_TERM:
                            title = UIManager.LocalizeKey("MAINTENANCE_POPUP_TITLE", "定期メンテナンス中");
                            break;
                        case (int)OAUTH_MAINTENANCE_TYPE.TYPE_UNEXPECTED:
                            title = UIManager.LocalizeKey("MAINTENANCE_POPUP_TITLE_UNEXPECTED", "緊急メンテナンス中");
                            break;
                        case (int)OAUTH_MAINTENANCE_TYPE.TYPE_NO_TITLE:
                            title = " ";
                            break;
                        default:
                            break;
                    }
                    if (string.IsNullOrEmpty(title) == false)
                    {
                        args.Add("Title", title);
                    }
                    APIAgent.Instance.IsMaintenance = true;
                    // The bottom-left spinner overlay is closed before the maintenance modal
                    // opens.
                    UIManager.CloseOverlay("SpinnerBottomLeft");
                    UIManager.ShowModal("ModalMaintenance", args, ActionForEnd, false);
                }
                else
                {
                    //OAuth処理エラー
                    string strTitle;
                    string strDetail;
                    if (UIUtil.isNetworkDead())
                    {
                        strTitle = UIManager.LocalizeTitleKey("ERROR_WEAK_SIGNAL_USER", "電波状況を\n確認してください");
                        strDetail = UIManager.LocalizeKey("ERROR_WEAK_SIGNAL_USER", m_errorMsg);
                    }
                    else
                    {
                        strTitle = UIManager.LocalizeTitleKey("ERROR_ACCESS_LIMIT", "通信エラー");
                        strDetail = UIManager.LocalizeKey("ERROR_ACCESS_LIMIT", m_errorMsg);
                    }
                    SetDialog(strTitle, strDetail, "E-CL110", ActionForEnd, true, false, false);
                }
                // Moving on right after showing the dialog keeps the next frame from opening a
                // second one; the dialog's ActionForEnd callback ends the wait.
                m_eStep = STEP.WAIT_FOR_ERROR;
                break;
            case STEP.WAIT_FOR_ERROR:
                break;
        }
        return null;
    }
    #region 結果パターン発生用メソッド群

    /// <summary> OAuth処理成功時処理 </summary>
    private void SetOAuthSuccess(int userId)
    {
        APIAgent.Instance.SetUserId(userId);
        m_eStep = STEP.SUCCESS;
    }

    /// <summary> OAuth処理失敗時処理 </summary>
    private void SetOAuthError()
    {
        m_eStep = STEP.ERROR;
    }

    /// <summary>処理終了</summary>
    private void ActionForEnd(Dictionary<string, object> select)
    {
        // The client is notified before Reset, since Reset returns the step to INVALID.
        CallbackForClient();
        Reset();
    }

    #endregion 結果パターン発生用メソッド群
    /// <summary>
    /// Values match the integer held in m_errorType when the error status is 3.
    /// </summary>
    public enum OAUTH_MAINTENANCE_TYPE
    {
        TYPE_EXPECTED_TEMPORARY = 1,
        TYPE_EXPECTED_LONG_TERM = 2,
        TYPE_UNEXPECTED = 3,
        TYPE_NO_TITLE = 4,
    }

    /// <summary>状態</summary>
    private enum STEP
    {
        /// <summary>
        /// INVALID is the idle state in which IsValid returns false.
        /// </summary>
        INVALID = 0,
        WAIT_LAUNCH_START,         //! ネイティブ起動開始待ち
        CHECK_OAUTH_STATUS,         //! OAuth処理状態確認

        SUCCESS,                    // 通信成功(必ずここ経由)
        ERROR,                      // 通信失敗（必ずここ経由）

        WAIT_FOR_ERROR,             // 通信失敗-ユーザー応答待ち
    }
}
