/*
 * Displays a multiplayer passcode and copies it to the Android clipboard. Initialize registers
 * Hide with the lobby so the lobby can close this popup, and fills the label from the "code"
 * entry. CopyCode works once per opening: copyFlag is set before the empty-code check and is
 * cleared only in Hide. After a copy, a balloon confirms it, and tapping the balloon closes the
 * overlay and the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class PopupMultiCode : UIWindow{
	[SerializeField]private GameObject m_code;

	private UILabel code;
	
	bool copyFlag;


	private string m_passcode = string.Empty;

	// Initialize
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);



		Action hideCallback = new Action(this.Hide);
		MultiplayerSystem.Lobby.RegisterCloseCode(hideCallback);


		// A missing code leaves an empty passcode, which makes CopyCode return without copying.
		m_passcode = (data.ContainsKey("code")) ? (string)data["code"] : string.Empty;

		if(m_code != null)
		{
			code = m_code.GetComponent<UILabel>();
			code.text = m_passcode;
		}
		copyFlag = false;
	}

	//コードの閉じる
	public override void Hide()
	{
		try
		{
			copyFlag = false;
			base.Hide();
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
	}

	public void Close(){
		Hide();
	}

	public void CopyCode()
	{
		Debug.Log("copy code called!!!!!!!!");
		if(copyFlag)
		{
			return;
		}
		
		if(!copyFlag)
		{
			copyFlag = true;
		}

		if(string.IsNullOrEmpty(m_passcode))
		{
			return;
		}

		string messenger = string.Format(UIManager.LocalizeKey("MULTI_ID_COPY_MESSAGE", "{0}"),m_passcode);
		
		CopyClipBoard(messenger);

		TutorialOverlayManager balloonResultMng = UIManager.ShowOverlay("TutorialOverlay",null, null).GetComponent<TutorialOverlayManager>();
		balloonResultMng.ShowMessage(UIManager.LocalizeKey("CLIPBOARD_COPY_MULTI", "クリップボードにコピーしました"), TutorialOverlayManager.Middle, true);
		balloonResultMng.OnTap = () => {
			UIManager.CloseOverlay("TutorialOverlay");
			Hide();
		};

	}

	private void CopyClipBoard(string userCode){
		
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

		string osString = iPhoneSettings.systemVersion;
		string[] osStrSplit = osString.Split('.');
		// Only the part before the first dot is parsed; for example, "2.3.6" gives 2 and takes the
		// older clipboard path, and a non-numeric prefix makes int.Parse throw.
		int intOsVer = int.Parse(osStrSplit[0]);

		if( intOsVer < 3 )
		{
			// Clipboard calls run on the activity's UI thread: below version 3 the legacy setText
			// call is used, otherwise a plain-text ClipData is set as the primary clip.
			currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
				// clipboardを生成する.
				AndroidJavaObject clipboard = currentActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
				clipboard.Call("setText",userCode);

			}));
		}
		else
		{
			currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
				// clipboardを生成する.
				AndroidJavaObject clipboard = currentActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
				
				AndroidJavaClass ClipData = new AndroidJavaClass("android.content.ClipData");

				AndroidJavaObject clipData = ClipData.CallStatic<AndroidJavaObject>("newPlainText","simple text",userCode);
				
				clipboard.Call("setPrimaryClip",clipData);

			}));
		}
		
	}
}
