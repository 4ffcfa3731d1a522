/*
 * A one-button message dialog set up from its data: optional Title, Message, ConfirmText, Layout,
 * LockClose, BrowseUrl and OpenSType. By default the return data carries Response "cancel". The
 * confirm button opens the app's OS settings page, or opens BrowseUrl, or records "success" and
 * closes. When LockClose is set, Hide never closes the window; it calls the callback with the
 * current return data instead.
 */
using Neptune.Setting;
using System;
using System.Collections.Generic;
using UnityEngine;


public class ModalBrowsableMessage : UIWindow {

  public enum Layout {
    ONE_BUTTON,
  }
  public enum OPEN_SETTING_TYPE {
    NONE,
    APP,
  }

  string	m_browseUrl;
  OPEN_SETTING_TYPE m_openSettingType;
  bool LockClose;

	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
    
		base.Initialize (data, cb);
    LockClose = false;
    Layout layout = Layout.ONE_BUTTON;
      // Stays "cancel" unless NextButton takes its success path.
      AddToReturnData ("Response", "cancel");
      string btn_txt_confirm = null;
      if (null != m_data) {
        if (m_data.ContainsKey ("Title")) {
          UILabel label = transform.Find ("wrap/Title").GetComponent<UILabel> ();
          label.text = (string)m_data ["Title"];
        }
        if (m_data.ContainsKey ("Message")) {
          UILabel label = transform.Find ("wrap/Message").GetComponent<UILabel> ();
          label.text = UIUtil.ReplaceLine( (string)m_data ["Message"] );
        }
        if (m_data.ContainsKey ("Layout")) {
          // Stored as an int and cast; ONE_BUTTON is the only member, and any other value leaves
          // every button untouched.
          layout = (Layout)(int)m_data ["Layout"];
        }
        if (m_data.ContainsKey ("ConfirmText")) {
          btn_txt_confirm = (string)m_data ["ConfirmText"];
        }
        if (m_data.ContainsKey ("LockClose"))
        {
          LockClose = (bool)m_data ["LockClose"];
        }
			if(m_data.ContainsKey("BrowseUrl")){
				m_browseUrl = (string)m_data["BrowseUrl"];
			}
            if (m_data.ContainsKey("OpenSType")) {
                // Also read as an int; values other than APP fall through to the URL or success
                // handling.
                m_openSettingType = (OPEN_SETTING_TYPE)(int)m_data["OpenSType"];
            }
      }
      GameObject BTN_1 = null;
      switch (layout) {
        case Layout.ONE_BUTTON:
          BTN_1 = transform.Find ("wrap/Btn_Yes_Single").gameObject;
          BTN_1.SetActive(true);
          BTN_1 = null;    // こうすることで、警告を無くす。
          if(null != btn_txt_confirm){
            transform.Find ("wrap/Btn_Yes_Single/Text").GetComponent<UILabel>().text = btn_txt_confirm;
          }
          // 決定ボタンのみ
          break;
      }
  }

  /// <summary>
  /// ダイアログを閉じる処理.
  /// </summary>
  public override void Hide()
  {
    // The window stays open, and the callback runs again on each Hide call.
    if (LockClose )
    {
      // Hideさせない.
       if (null != m_callback) {
         m_callback (m_returnData);
       }
    }
    else
    {
      base.Hide();
    }
  }

    public void NextButton(string success)
    {
        switch (m_openSettingType)
        {
            case OPEN_SETTING_TYPE.APP:
                // OSの通知設定を開く
                NpSetting.OpenAppSettingView("tw.telbetix.es");
                break;
            default:
                if (!string.IsNullOrEmpty(m_browseUrl))
                {
                    // The URL opens but the dialog stays open and Response stays "cancel".
                    Application.OpenURL(m_browseUrl);
                }
                else
                {
                    //履歴が１つしかないのでDESTROY推奨です。
                    AddToReturnData("Response", "success");
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false, false, 3);
                    Hide();
                }
                break;
        }
    }

  public void BackButton(string failed){
    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL,false,false,3);
    // Leaves Response as "cancel" before closing, or before calling the callback when LockClose is
    // set.
    Hide();
  }
}
