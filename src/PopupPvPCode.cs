/*
 * Shows the current lobby pass key in a label and, on tap, copies it inside a localized message to
 * the Android clipboard. Initialize and Hide both clear copyFlag, so CopyCode acts once per
 * opening. After copying, a confirmation overlay appears, and tapping it closes both the overlay
 * and this window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupPvPCode : UIWindow
{
	#region UnityEditor member field
	[SerializeField]
	private GameObject m_code;
	#endregion


	#region user define member field
	private UILabel code;
	private string m_passcode = String.Empty;
	private bool copyFlag;
	#endregion
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize(data, cb );
		m_passcode = PvPSystem.LobbyInfo.LobbyPassKey;
		if (m_code != null)
		{
			code = m_code.GetComponent<UILabel>();
			code.text = m_passcode;
		}
		copyFlag = false;
	}

	public override void Hide()
	{
		try
		{
			copyFlag = false;
			base.Hide();
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	public void Close()
	{
		Hide();
	}

	public void CopyCode()
	{
		Debug.Log("copy code called!!!!!!!!");

		// The flag is set before the empty-key check, so a tap with no pass key still blocks later
		// taps until the window is reopened.
		if (copyFlag)
		{
			return;
		}
		if (!copyFlag)
		{
			copyFlag = true;
		}
		if (string.IsNullOrEmpty(m_passcode))
		{
			return;
		}
		// If the localized template has no text, it falls back to "{0}", which formats to the bare
		// pass key.
		string copyMessage = string.Format(UIManager.LocalizeKey("PVP_ID_COPY_MESSAGE", "{0}"), m_passcode);
		CopyClipBoard(copyMessage);
		TutorialOverlayManager overlayTrophyManager = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		overlayTrophyManager.ShowMessage(UIManager.LocalizeKey("CLIPBOARD_COPY_MULTI", "クリップボードにコピーしました"), TutorialOverlayManager.Middle, true);
		overlayTrophyManager.OnTap = (() =>
		{
			UIManager.CloseOverlay("TutorialOverlay");
			this.Hide();
		});
	}

	#region androidClipboard
	private void CopyClipBoard(string userCode)
	{
		var clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");

		string ss = UnityEngine.iPhoneSettings.systemVersion;
		// Takes the integer before the first dot, so "4.2" gives 4; int.Parse throws if that part
		// is not numeric. Versions below 3 call setText on the clipboard, and later ones call
		// setPrimaryClip with a plain-text ClipData.
		int systemVersion = int.Parse(ss.Split('.')[0]);

		if (systemVersion < 3)
		{
			// Both branches post the clipboard work to the activity's UI thread through
			// runOnUiThread instead of running it on the calling thread.
			objActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate ()
			{
				var clsClipboard = objActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
				clsClipboard.Call("setText", userCode);
			}));
		}
		else
		{
			objActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate ()
			{
				var clsClipboard = objActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
				var clsClipData = new AndroidJavaClass("android.content.ClipData");
				var objClipData = clsClipData.CallStatic<AndroidJavaObject>("newPlainText", "simple text", userCode);
				clsClipboard.Call("setPrimaryClip", objClipData);
			}));
		}
	}
	#endregion
}
