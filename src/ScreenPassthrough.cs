/*
 * Waits for any running screen transition to finish, then forwards to the screen named in the init
 * data under "ChangeToScreen". With no name given it goes to login instead. Initialize reads the
 * target and starts a coroutine that polls UIManager every frame until the transition ends. The
 * gacha top screen first needs a successful gacha-list request, while every other target changes
 * screen at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Pass through to another screen.
public class ScreenPassthrough : UIScreen {
	#region Members.
	
	/// <summary>
	/// Target screen name, which stays null when the key is absent; a null or empty value sends
	/// ConnectToScreen to login.
	/// </summary>
	string m_goToScreen = null;
	
	#endregion
	
	#region Methods.
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public ScreenPassthrough() {
	}

    /// <summary>
    /// Back button callback.
    /// </summary>
    public override void OnBack() {
    }
    
    /// <summary>
    /// UIのスクリーン初期化.
    /// </summary>
    /// <param name="data">遷移にあたって必要な引数情報</param>
    /// <param name="cb">スクリーン初期化時に、初期化終了時に実行するコールバック</param>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object> > cb) {
        base.Initialize(data, cb);

        if (data != null) {
            if (data.ContainsKey("ChangeToScreen")) {
                m_goToScreen = (string)data["ChangeToScreen"];
            }
        }
        
        StartCoroutine(WaitForTransition());
    }

    /// <summary>
    /// Checks once per frame, so the forward happens on the first frame after the transition ends.
    /// </summary>
    IEnumerator WaitForTransition() {
        while (UIManager.IsInTransition()) {
            yield return null;
        }

        ConnectToScreen();
    }

    public void ConnectToScreen() {
        if (string.IsNullOrEmpty(m_goToScreen)) {
            APIAgent.Instance.CallScreenForLogin();
            return;
        }
        //ガチャ画面の場合はガチャリストをチェックする
        if (m_goToScreen == "ScreenGachaTop") {
            APIAgent.Instance.Access(APIAccessId.ID.GACHA_GET_LIST, this, "OnSuccess", "OnFail");
        }
        else {
            OnSuccess();
        }
    }

    public void OnSuccess() { 
        UIManager.ChangeScreen(m_goToScreen);
    }

    public void OnFail() { 
        // Retries from the start, reissuing the gacha-list request with no limit on attempts.
        ConnectToScreen();
    }

    #endregion
}
