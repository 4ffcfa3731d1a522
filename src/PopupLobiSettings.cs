/*
 * Lets the player toggle recording and microphone options backed by RecWrapper. Initialize copies
 * RecWrapper's current flags into local state and check marks. The toggles change only that local
 * state until Hide writes both flags back. Turning the mic on requests RECORD_AUDIO permission; if
 * the system will no longer prompt, a modal offers to open the app settings, and
 * OnApplicationPause requests again when the app resumes. The mic depends on recording: granting
 * the mic turns recording on, and turning recording off turns the mic off.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Neptune.Common;
using Neptune.Setting;

public class PopupLobiSettings : UIWindow
{
	#region シリアライズフィールド
    
	[SerializeField]
    private GameObject m_videoCheckObject;

    [SerializeField]
    private GameObject m_micCheckObject;

    /// <summary>
    /// Local copies of RecWrapper's flags, written back only in Hide.
    /// </summary>
    private bool m_isLobiRec = false;
    private bool m_isLobiMic = false;
    
    /// <summary>
    /// Set only when the player chooses to open the app settings, and cleared on the next resume.
    /// </summary>
    private bool SetOnBackGround = false;
    
    #endregion

	#region Virtual Method
    /// <summary>
    /// 初期表示
    /// </summary>
    /// <param name='data'>Data.</param>
    /// <param name='cb'>Callback path.</param>
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        
        m_isLobiRec = RecWrapper.Instance.IsLobiRec;
        m_isLobiMic = RecWrapper.Instance.IsLobiMic;
        
        m_videoCheckObject.SetActive(m_isLobiRec);
        m_micCheckObject.SetActive(m_isLobiMic);
    }

    /// <summary>
    /// 　実況のチェックボタンのオンオフ
    /// </summary>
    public void OnVideoCheck(){
        
        // Flips recording. Turning it off also forces the mic off, while turning it on leaves the
        // mic unchanged.
        m_isLobiRec = (m_isLobiRec)? false: true;
        m_videoCheckObject.SetActive(m_isLobiRec);
        if(!m_isLobiRec){
            m_isLobiMic = m_isLobiRec;
            m_micCheckObject.SetActive(m_isLobiMic);
        }
    }

    /// <summary>
    /// マイクのチェックボタンのオンオフ
    /// </summary>
    public void OnMicCheck()
    {
        // The flag flips before permission is known. When turning on, the check mark appears only
        // after CbMicPermission confirms, and a denial resets the flag to false.
        m_isLobiMic = (m_isLobiMic)? false: true;

        if(m_isLobiMic){
            RequestPermissionForAndroid();
        } else {
            m_micCheckObject.SetActive(false);
        }
    }

    /// <summary>
    /// Androidのパミーション要求
    /// </summary>
    private void RequestPermissionForAndroid()
    {
        NpSingleton<NpPermission>.Instance.RequestPermissions(
            ManifestPermission.RECORD_AUDIO,
            delegate(ManifestPermission permission, PermisionState state)
        {
            // Three outcomes: granted enables the mic, "never ask again" explains the settings
            // path in a dialog, and any other state turns the mic back off.
            if (state == PermisionState.GRANTED)
            {
                CbMicPermission("true");
            }
            else if(state == PermisionState.NEVER_ASK_AGAIN)
            {
                string message = UIManager.LocalizeTitleKey("LEC_SETTING_INFO", "権限確認@設定@閉じる");
                // The localized title text is split on '@' into title, yes-button and no-button
                // texts. Any missing part is simply not set in the modal data.
                string[] titles = message.Split('@');

                Dictionary<string, object> json = new Dictionary<string, object>();
                json["Message"] = UIManager.LocalizeKey("LEC_SETTING_INFO", "実況をするためには端末設定より変更が必要となります。\n設定方法\n音声付きで実況する　＞　設定画面　＞　許可　＞　マイクのチェックをONにする");
                json["Layout"] = ModalMessage.Layout.TWO_BUTTON_TEXT;
                if (titles.Length > 0) 
                {
                    json["Title"] = titles[0];
                }
                if (titles.Length > 1) 
                {
                    json["YesBtnText"] = titles[1];
                }
                if (titles.Length > 2) 
                {
                    json["NoBtnText"] = titles[2];
                }
                UIManager.ShowModal("ModalMessage", json, x => {
                    // A "success" response opens the app settings and arms the resume check. Any
                    // other response, including a missing one, turns the mic back off.
                    if (UIUtil.GetData<string>(x, "Response", string.Empty).Equals("success")) 
                    {
                        SetOnBackGround = true;
                        NpSetting.OpenAppSettingView("com.example.app");
                    }
                    else
                    {
                        CbMicPermission("false");
                    }
                });
            }
            else
            {
                CbMicPermission("false");
            }
        }); 
    }

    public void CbMicPermission(string res)
    {
        // Only the string "true" counts as granted, and it also turns recording on. Anything else,
        // including null, turns the mic off and leaves recording as it was.
        if (res != null  && res.Equals("true") )
        {
            m_micCheckObject.SetActive(true);
            m_isLobiRec = true;
            m_videoCheckObject.SetActive(m_isLobiRec);
        }
        else
        {
            m_isLobiMic = false;
            m_micCheckObject.SetActive(m_isLobiMic);
        }
    }

    public override void Hide()
    {
        // Local flags are written back only here. MicEnable is then read from RecWrapper's
        // IsLobiMic after the write, not from the local field.
        RecWrapper.Instance.SetUseLobiRec(m_isLobiRec);
        RecWrapper.Instance.SetUseLobiMic(m_isLobiMic);

        RecWrapper.Instance.MicEnable = RecWrapper.Instance.IsLobiMic;

        base.Hide();
    }


    #endregion
    
    #region Android Method
    /// <summary>
    /// Acts only on resume (pauseStatus false) and only after the player was sent to the app
    /// settings.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if( pauseStatus )
        {}
        else
        {
            if( SetOnBackGround )
            {
                SetOnBackGround = false;
                // Requests permission again without the settings dialog. Any state other than
                // GRANTED turns the mic back off.
                NpSingleton<NpPermission>.Instance.RequestPermissions(
                    ManifestPermission.RECORD_AUDIO,
                    delegate(ManifestPermission permission, PermisionState state)
                {
                    if (state == PermisionState.GRANTED)
                    {
                        CbMicPermission("true");
                    }
                    else
                    {
                        CbMicPermission("false");
                    }
                });
            }
        }
    }
    #endregion
}
